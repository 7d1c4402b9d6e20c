/*
 * Plain data that pairs an event item id with the character it grants and the candy canes needed.
 */
using UnityEngine;

public class CandyCaneItemConfig {
	public int id;
	public GachaConfigId gachaConfigId;
	public int pointsNeeded;
	
	public CandyCaneItemConfig (int id, GachaConfigId gachaConfigId, int pointsNeeded) {
		this.id = id;
		this.gachaConfigId = gachaConfigId;
		this.pointsNeeded = pointsNeeded;
	}
}
