/*
 * Holds one day's goal, mode, move limit, three star thresholds, a required tile id and a
 * roadblock id. All three constructors pass their values through _init.
 */
using UnityEngine;

public class DayConfig {
	
	public GoalConfig goalConfig;
	public DayMode dayMode;
	public int moveLimit;
	public int[] starScores;
	public TileConfigId requiredTileConfigId;
	public int roadblockId;
	
	/// <summary>
	/// Only this constructor sets roadblockId; the other two leave it at the int default of 0. This
	/// one and the six-score one both set TileConfigId.Empty.
	/// </summary>
	public DayConfig(GoalConfig goalConfig, DayMode dayMode, int moveLimit, int oneStarScore, int twoStarScore, int threeStarScore, int roadblockId) {
		this.roadblockId = roadblockId;
		
		_init(goalConfig, dayMode, moveLimit, oneStarScore, twoStarScore, threeStarScore, TileConfigId.Empty);
	}
	
	public DayConfig(GoalConfig goalConfig, DayMode dayMode, int moveLimit, int oneStarScore, int twoStarScore, int threeStarScore) {
		_init(goalConfig, dayMode, moveLimit, oneStarScore, twoStarScore, threeStarScore, TileConfigId.Empty);
	}
	
	public DayConfig(GoalConfig goalConfig, DayMode dayMode, int moveLimit, int oneStarScore, int twoStarScore, int threeStarScore, TileConfigId requiredTileConfigId) {
		_init(goalConfig, dayMode, moveLimit, oneStarScore, twoStarScore, threeStarScore, requiredTileConfigId);
	}
	
	private void _init(GoalConfig goalConfig, DayMode dayMode, int moveLimit, int oneStarScore, int twoStarScore, int threeStarScore, TileConfigId requiredTileConfigId) {
		this.goalConfig = goalConfig;
		this.dayMode = dayMode;
		this.moveLimit = moveLimit;
		// Index 0 holds the one-star score and index 2 the three-star score, e.g. scores 1000,
		// 2000 and 3000 give starScores[1] == 2000. Their order is not checked.
		this.starScores = new int[] { oneStarScore, twoStarScore, threeStarScore };
		this.requiredTileConfigId = requiredTileConfigId;
	}
	
}
