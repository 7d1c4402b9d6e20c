/*
 * Describes a goal by id and amount, with an optional item and level; -1 marks an item or level
 * that was not given.
 */
using UnityEngine;

public class GoalConfig {
	
	public GoalConfigId goalConfigId;
	public int item;
	public int amount;
	public int level;
	
	public GoalConfig(GoalConfigId goalConfigId, int amount) {
		this.goalConfigId = goalConfigId;
		this.item = -1;
		this.amount = amount;
		this.level = -1;
	}
	
	public GoalConfig(GoalConfigId goalConfigId, int item, int amount) {
		this.goalConfigId = goalConfigId;
		this.item = item;
		this.amount = amount;
		this.level = -1;
	}
	
	/// <summary>
	/// The order here is item, level, amount: GoalConfig(id, 3, 2, 10) gives item 3, level 2 and
	/// amount 10, whereas the three-argument form takes item then amount.
	/// </summary>
	public GoalConfig(GoalConfigId goalConfigId, int item, int level, int amount) {
		this.goalConfigId = goalConfigId;
		this.item = item;
		this.level = level;
		this.amount = amount;
	}
	
}
