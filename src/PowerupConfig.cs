/*
 * Holds one powerup's icon name, diamond cost and untranslated title and description keys. The
 * constructor stores the keys through the setters, and each getter passes its key through
 * Language.Get on every read, so the text follows the language active at that moment.
 */
using UnityEngine;

public class PowerupConfig
{
	#region Properties
	public string name
	{
		get { return Language.Get(this._name); }
		set { _name = value; }
	}

	public string description
	{
		get { return Language.Get(this._description); }
		set { _description = value; }
	}
	#endregion

	#region Members
	public string spriteName;
	
	private string _name;
	private string _description;
	public int diamondCost;
	#endregion
	
	public PowerupConfig (string spriteName, string name, string description, int diamondCost)
	{
		this.spriteName = spriteName;
		this.name = name;
		this.description = description;
		this.diamondCost = diamondCost;
	}
}
