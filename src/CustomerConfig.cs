/*
 * Holds one customer's settings and loads its half-body sprite by name on request.
 */
using UnityEngine;

public class CustomerConfig {
	
	public string spriteName;
	public int multiplier;
	public float appearChance;
	public int unlockDay;
	
	public CustomerConfig(string spriteName, int multiplier, float appearChance, int unlockDay) {
		this.spriteName = spriteName;
		this.multiplier = multiplier;
		this.appearChance = appearChance;
		this.unlockDay = unlockDay;
	}
	
	/// <summary>
	/// Builds the path and calls GameState.Instance.loadSprite on every read; this class keeps no
	/// copy of the sprite.
	/// </summary>
	public Sprite sprite {
		get {
			return GameState.Instance.loadSprite("Materials/Customers/halfbody/" + spriteName);
		}
	}
	
}
