/*
 * Holds the settings for one tutorial step: whether a tutorial shows at all, the blocker overlay
 * and arrow pointer, dialogue and tip text keys, and the board state. That state is made of
 * current tiles, clickable positions, tiles to spawn by position and optional customer tiles. The
 * parameterless constructor leaves isShowTutorial false and every other field at its default. The
 * full constructor sets it true and fills every field.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialConfig 
{
	#region Members
	public bool isShowTutorial;
	public bool showNextButton;
	public string blockerTextureName;
	public float blockerOpacity;
	public Color32 blockerColor;
	public string candyTextureName;
	public ArrowPointType arrowPointType;
	public ArrowPointDirection arrowPointDirection;
	/// <summary>
	/// Typed object, so whoever reads it has to cast it back to whatever type was stored.
	/// </summary>
	public object pointData;
	public int dialogueBgPosition;
	/// <summary>
	/// Public raw key behind dialogueText; writing it directly has the same effect as the setter.
	/// </summary>
	public string _dialogueText;
	public string _tipText;
	public int[,] currentTiles;
	public TilePoint[] clickableTiles;
	public Dictionary <TilePoint, TileConfigId> spawnTiles;
	public TileConfigId[] customerTiles;
	#endregion

	#region Properties
	/// <summary>
	/// Returns null when no key is set. Otherwise it translates the key with Language.Get and turns
	/// each "&amp;#39;" HTML entity into a plain apostrophe, so translated text holding that escape
	/// still shows an apostrophe.
	/// </summary>
	public string dialogueText 
	{
		get
		{
			if (_dialogueText != null)
				return Language.Get(_dialogueText).Replace("&#39;", "'");
			else
				return null;
		}

		set { this._dialogueText = value; }
	}

	public string tipText 
	{
		get
		{
			if (_tipText != null)
				return Language.Get(_tipText).Replace("&#39;", "'");
			else
				return null;
		}

		set { this._tipText = value; }
	}
	#endregion
	
	public TutorialConfig () 
	{
		this.isShowTutorial = false;
	}

	public TutorialConfig (bool showNextButton, string blockerTextureName, float blockerOpacity, 
		Color32 blockerColor, string candyTextureName, ArrowPointType arrowPointType, 
		ArrowPointDirection arrowPointDirection, object pointData, int dialogueBgPosition,
		string dialogueText, string tipText, int[,] currentTiles,
		TilePoint[] clickableTiles, Dictionary <TilePoint, TileConfigId> spawnTiles, TileConfigId[] customerTiles = null)
	{
		this.isShowTutorial = true;
		this.showNextButton = showNextButton;
		this.blockerTextureName = blockerTextureName;
		this.blockerOpacity = blockerOpacity;
		this.blockerColor = blockerColor;
		this.candyTextureName = candyTextureName;
		this.arrowPointType = arrowPointType;
		this.arrowPointDirection = arrowPointDirection;
		this.pointData = pointData;
		this.dialogueBgPosition = dialogueBgPosition;
		this._dialogueText = dialogueText;
		this._tipText = tipText;
		this.currentTiles = currentTiles;
		this.clickableTiles = clickableTiles;
		this.spawnTiles = spawnTiles;
		// Stays null when the caller omits the last argument, so readers must allow for a missing
		// array.
		this.customerTiles = customerTiles;
	}
}
