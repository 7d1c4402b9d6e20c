/*
 * Describes one tile type: a localised name, a TileType, purchase and upgrade numbers, an unlock
 * day, and a sprite name and score for both the plain and the match4 appearance. Sprite names are
 * stored bare. Each read of sprite or spriteMatch4 prefixes the Materials/tiles/ folder and asks
 * GameState's singleton to load the asset, so no Sprite reference is held here.
 */
using System;
using UnityEngine;

[Serializable]
public class TileConfig
{
	#region Properties
	/// <summary>
	/// Stores the untranslated key and returns Language.Get of it on every read, so the text
	/// follows the language active when it is read.
	/// </summary>
	public string name
	{
		get { return Language.Get(this._name); }
		set { _name = value; }
	}

	public Sprite sprite
	{
		get { return GameState.Instance.loadSprite ("Materials/tiles/" + this.spriteName); }
	}

	public Sprite spriteMatch4
	{
		get { return GameState.Instance.loadSprite ("Materials/tiles/" + this.spriteMatch4Name); }
	}
	#endregion

	#region Members
	public TileType tileType;

	private string _name;
	public int zenyCost;
	public int maxUpgrade;
	public int upgradeCost;
	public int unlockableDay;
	public string spriteName;
	public int score;
	public string spriteMatch4Name;
	public int scoreMatch4;
	#endregion

	public TileConfig (string name, TileType tileType, int zenyCost, int maxUpgrade,
		int upgradeCost, int unlockableDay, string spriteName, int score, string spriteMatch4Name, int scoreMatch4)
	{
		_name = name;
		this.tileType = tileType;
		this.zenyCost = zenyCost;
		this.maxUpgrade = maxUpgrade;
		this.upgradeCost = upgradeCost;
		this.unlockableDay = unlockableDay;
		this.spriteName = spriteName;
		this.score = score;
		this.spriteMatch4Name = spriteMatch4Name;
		this.scoreMatch4 = scoreMatch4;
	}

	/// <summary>
	/// Constructor for special tile
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="tileType">Tile type.</param>
	/// <param name="spriteName">Sprite name.</param>
	/// <param name="score">Score.</param>
	public TileConfig (string name, TileType tileType, string spriteName, int score)
	{
		// Fields this constructor does not set keep their defaults: zenyCost, maxUpgrade,
		// upgradeCost, unlockableDay and scoreMatch4 are 0, and spriteMatch4Name is null.
		this.tileType = tileType;
		_name = name;
		this.spriteName = spriteName;
		this.score = score;
	}
}
