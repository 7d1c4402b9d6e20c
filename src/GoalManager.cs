/*
 * Tracks the level's single goal (tile, customer or score) and drives the goal and briefing UI.
 * Init must run first, because it creates the three per-type progress tables that every other
 * method indexes. SetGoal empties those tables, registers one GoalProgress and lays out the goal
 * row. The Check*Goal methods then raise the matching progress and refresh the amount label.
 * CheckCompletedGoals and GetGoalProgress read the same tables. ShowGoalBriefing fills the
 * briefing panel, and OnHideTweenCompleted hands control back to the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GoalManager : MonoBehaviour {
	public Match3Scene match3Scene;

	/// <summary>
	/// Outer key is the goal type and inner key is the goal's item id. Score goals are looked up
	/// under item -1, and customer keys are cast to CustomerConfigId.
	/// </summary>
	Dictionary<GoalConfigId, Dictionary<int, GoalProgress>> goalProgresses;

	public Text dialogueLabel;
	public GameObject briefingPanel;
	public Text briefingGoalAmount;
	public Image briefingGoalSprite;

	public GameObject normalGoalPanel;
	public GameObject match4GoalPanel;
	public Image match4Sprite1;
	public Image match4Sprite2;
	public Image match4Sprite3;
	public Image match4Sprite4;
	public Image match4OtherSprite;
	public Image match4ResultSprite;

	public Text goalTitleLabel;
	public Text goalAmountLabel;
	public Image goalSprite;
	
	// Use this for initialization
	public void Init () {
		briefingPanel.gameObject.SetActive(false);

		goalProgresses = new Dictionary<GoalConfigId, Dictionary<int, GoalProgress>>();
		goalProgresses.Add(GoalConfigId.Tile, new Dictionary<int, GoalProgress>());
		goalProgresses.Add(GoalConfigId.Customer, new Dictionary<int, GoalProgress>());
		goalProgresses.Add(GoalConfigId.Score, new Dictionary<int, GoalProgress>());

		UpdateLocale();
	}

	/// <summary>
	/// Clears every table before adding, so only the goal passed here is tracked and the single Add
	/// below can't hit a duplicate key.
	/// </summary>
	public void SetGoal(GoalConfig goal) {
		goalProgresses[GoalConfigId.Tile].Clear();
		goalProgresses[GoalConfigId.Customer].Clear();
		goalProgresses[GoalConfigId.Score].Clear();

		goalTitleLabel.gameObject.SetActive(true);
		goalSprite.gameObject.SetActive(true);
		goalSprite.sprite = GameState.Instance.loadSprite(DayCollection.GetGoalSpriteUrl(goal));
		goalAmountLabel.gameObject.SetActive(true);
		// This temporary text, with goal.amount + 1000 as the first number, is the text that
		// preferredWidth measures below. For amount 30 the width comes from the text for 1030 over
		// 30, not from the final 0 over 30.
		goalAmountLabel.text = GameUtil.FormatInteger(goal.amount + 1000) + "/" + GameUtil.FormatInteger(goal.amount);

		float infoPanelOffset, infoRowWidth;
		// The row is centred on half the title's width. With a title width of 200, a sprite width
		// of 40 and a label width of 60, the offset is 100 and the row width is 115. The sprite
		// then starts at x 42.5 and the label at 97.5, which is 15 past the sprite's right edge.
		infoPanelOffset = goalTitleLabel.GetComponent<RectTransform>().sizeDelta.x / 2;
		infoRowWidth = goalSprite.GetComponent<RectTransform>().sizeDelta.x + goalAmountLabel.preferredWidth + 15;

		goalAmountLabel.GetComponent<RectTransform>().sizeDelta = new Vector2(goalAmountLabel.preferredWidth, goalAmountLabel.GetComponent<RectTransform>().sizeDelta.y);
		goalSprite.GetComponent<RectTransform>().anchoredPosition = new Vector2(infoPanelOffset - infoRowWidth/2, goalSprite.GetComponent<RectTransform>().anchoredPosition.y);
		goalAmountLabel.GetComponent<RectTransform>().anchoredPosition = new Vector2(goalSprite.GetComponent<RectTransform>().anchoredPosition.x + goalSprite.GetComponent<RectTransform>().sizeDelta.x + 15, goalAmountLabel.GetComponent<RectTransform>().anchoredPosition.y);

		// The real starting text replaces the placeholder only after the size and positions have
		// been fixed.
		goalAmountLabel.text = "0/" + GameUtil.FormatInteger(goal.amount);

		// goal.level is stored so that CheckTileGoal can tell plain matches (level 1) from match-4
		// creations (level 2).
		goalProgresses[goal.goalConfigId].Add(goal.item, new GoalProgress(goal.amount, goal.level));
	}

	/// <summary>
	/// Every branch ends by showing the briefing panel, and OnHideTweenCompleted later closes it. A
	/// null goalConfig produces the ranking briefing with no goal panels or title.
	/// </summary>
	public void ShowGoalBriefing(DayConfig dayConfig) {
		GoalConfig goal = dayConfig.goalConfig;
		if (goal != null) {			
			goalTitleLabel.gameObject.SetActive(true);
			
			bool isNormal = true;
			string goalAmount = GameUtil.FormatInteger(goal.amount);
			switch (goal.goalConfigId) {
				// score goal
				case GoalConfigId.Score:
					if (dayConfig.dayMode == DayMode.Normal) {
						dialogueLabel.text = string.Format(Language.Get("EARN_COINS_TO_CLEAR_STAGE"), goalAmount);
					}
					else {
						dialogueLabel.text = string.Format(Language.Get("EARN_COINS_IN_TIME_LIMIT"), goalAmount);
					}
					
					briefingGoalAmount.text = "x" + goalAmount;
					briefingGoalSprite.sprite = GameState.Instance.loadSprite("Materials/Icons/ico_silver_coin1_256");
					normalGoalPanel.gameObject.SetActive(true);
					break;
				// tile goal
				case GoalConfigId.Tile:
					TileConfig tileConfig = TileCollection.tileConfigs[(TileConfigId)goal.item];
					briefingGoalAmount.text = "x" + goalAmount;

					// Only level 1 uses the normal panel. Any other level switches to the match-4
					// panel, which shows four base tiles, the other tile and the resulting tile.
					if (goal.level == 1) {
						briefingGoalSprite.sprite = GameState.Instance.loadSprite("Materials/tiles/" + tileConfig.spriteName);

						if (tileConfig.tileType == TileType.Bomb) {
							dialogueLabel.text = string.Format(Language.Get("CREATE_TILE_TO_CLEAR_STAGE"), goalAmount, tileConfig.name);
						}
						else {
							dialogueLabel.text = string.Format(Language.Get("MATCH_TILE_TO_CLEAR_STAGE"), goalAmount, tileConfig.name);
						}
					}
					else {
						isNormal = false;
						
						dialogueLabel.text = string.Format(Language.Get("MATCH_4_TILE_NEEDED_TO_CLEAR_STAGE"), goalAmount, tileConfig.name);
						briefingGoalSprite.sprite = GameState.Instance.loadSprite("Materials/tiles/" + tileConfig.spriteMatch4Name);						
						match4Sprite1.sprite = GameState.Instance.loadSprite("Materials/tiles/" + tileConfig.spriteName);
						match4Sprite2.sprite = GameState.Instance.loadSprite("Materials/tiles/" + tileConfig.spriteName);
						match4Sprite3.sprite = GameState.Instance.loadSprite("Materials/tiles/" + tileConfig.spriteName);
						match4Sprite4.sprite = GameState.Instance.loadSprite("Materials/tiles/" + tileConfig.spriteName);
						match4ResultSprite.sprite = GameState.Instance.loadSprite("Materials/tiles/" + tileConfig.spriteMatch4Name);

						// When goal.item is 1 the extra sprite comes from the Onigiri config; for
						// any other item it comes from Coffee.
						if (goal.item == 1) {
							match4OtherSprite.sprite = GameState.Instance.loadSprite("Materials/tiles/" + TileCollection.tileConfigs[TileConfigId.Onigiri].spriteName);
						}
						else {
							match4OtherSprite.sprite = GameState.Instance.loadSprite("Materials/tiles/" + TileCollection.tileConfigs[TileConfigId.Coffee].spriteName);
						}
					}
					break;
				// customer goal 
				case GoalConfigId.Customer:
					dialogueLabel.text = string.Format(Language.Get("SERVE_CUSTOMERS_TO_CLEAR_STAGE"), goalAmount);
					briefingGoalAmount.text = "x" + goalAmount;
					briefingGoalSprite.sprite = GameState.Instance.loadSprite("Materials/Icons/ico_customers");

					break;						
			}

			// Score and customer goals leave isNormal true, so they always show the normal panel
			// and hide the match-4 one.
			if (isNormal) {
				normalGoalPanel.gameObject.SetActive(true);
				match4GoalPanel.gameObject.SetActive(false);
			}
			else {
				match4GoalPanel.gameObject.SetActive(true);
				normalGoalPanel.gameObject.SetActive(false);
			}
		}
		else {
			// This is the no-goal path, so the goal title is hidden as well as both goal panels.
			dialogueLabel.text = Language.Get("RANKING_BRIEFING");
			match4GoalPanel.gameObject.SetActive(false);
			normalGoalPanel.gameObject.SetActive(false);
			goalTitleLabel.gameObject.SetActive(false);
		}

		briefingPanel.gameObject.SetActive(true);
	}

	/// <summary>
	/// The scene is notified before the panel is deactivated.
	/// </summary>
	public void OnHideTweenCompleted() {
		match3Scene.OnBriefingEnded();
		briefingPanel.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// A tile goal stored under key 16 is treated as the bomb goal and takes priority. When it
	/// exists it is used for every call, whatever tileConfigId is passed.
	/// </summary>
	public void CheckTileGoal(TileConfigId tileConfigId, TileLevel level, TileLevel newTileLevel, TileType newTileType) {
		GoalProgress goalProgress = null;
		bool isBombGoal = true;

		// check for the bento bomb goal
		goalProgresses[GoalConfigId.Tile].TryGetValue(16, out goalProgress);
		
		// if the bento bomb goal wasn't found, locate base tile
		if (goalProgress == null) {
			isBombGoal = false;
			// Otherwise the goal is looked up by the matched tile's id. When none matches, nothing
			// is counted.
			goalProgresses[GoalConfigId.Tile].TryGetValue((int)tileConfigId, out goalProgress);
		}
		
		if (goalProgress != null) {
			// A level 1 tile goal counts matches of normal-level tiles. A level 2 goal counts
			// matches that create a Match4 tile. A level 1 bomb goal counts matches that create a
			// Bomb-type tile. Each qualifying call adds exactly 1.
			if ((!isBombGoal && level == TileLevel.Normal && goalProgress.level == 1) || 
			    (!isBombGoal && newTileLevel == TileLevel.Match4 && goalProgress.level == 2)  ||
			    (isBombGoal && newTileType == TileType.Bomb && goalProgress.level == 1)			    
			    ) 
			{
				goalProgress.current++;
				goalAmountLabel.text = GameUtil.FormatInteger(goalProgress.current) + "/" + GameUtil.FormatInteger(goalProgress.final);
			}
		}
	}

	public void CheckCustomerGoal(CustomerConfigId customerConfigId) {
		if (goalProgresses[GoalConfigId.Customer].Count > 0) {
			foreach (KeyValuePair<int, GoalProgress> goalProgressEntry in goalProgresses[GoalConfigId.Customer]) {
				// A goal keyed by CustomerConfigId.Empty counts every served customer, while any
				// other key counts only that customer type.
				if (((CustomerConfigId)goalProgressEntry.Key) == CustomerConfigId.Empty || ((CustomerConfigId)goalProgressEntry.Key) == customerConfigId) {
					goalProgressEntry.Value.current ++;
					goalAmountLabel.text = GameUtil.FormatInteger(goalProgressEntry.Value.current) + "/" + GameUtil.FormatInteger(goalProgressEntry.Value.final);
				}				
			}
		}
	}

	public void CheckScoreGoal(int currentScore) {
		GoalProgress goalProgress = null;
		goalProgresses[GoalConfigId.Score].TryGetValue(-1, out goalProgress);
		
		if (goalProgress != null) {
			// Progress is stored immediately, so CheckCompletedGoals sees the new score at once,
			// even though the label changes only later.
			goalProgress.current = currentScore;

			// The coroutine holds the same GoalProgress object, so after 0.8 s it shows whatever
			// current is by then. Several quick calls therefore all end up showing the latest
			// score.
			StartCoroutine("DisplayScoreGoal", goalProgress);
		}
	}

	IEnumerator DisplayScoreGoal(GoalProgress goalProgress) {
		yield return new WaitForSeconds(0.8f);
		goalAmountLabel.text = GameUtil.FormatInteger(goalProgress.current) + "/" + GameUtil.FormatInteger(goalProgress.final);
	}

	/// <summary>
	/// Returns true when no goals are registered at all. Otherwise any goal with current below
	/// final makes it false.
	/// </summary>
	public bool CheckCompletedGoals() {
		bool goalCompleted = true;
		foreach (KeyValuePair<GoalConfigId, Dictionary<int, GoalProgress>> goalProgressEntry in goalProgresses) {
			foreach (KeyValuePair<int, GoalProgress> goalProgress in goalProgressEntry.Value) {				
				if (goalProgress.Value.current < goalProgress.Value.final) {
					goalCompleted = false;
				}
			}
		}
		
		return goalCompleted;
	}
	
	public int GetGoalProgress(GoalConfigId goalConfigId, int item) {
		GoalProgress goalProgress = null;
		goalProgresses[goalConfigId].TryGetValue(item, out goalProgress);

		if (goalProgress != null) {
			return goalProgress.current;
		}

		// Returns -1 when no goal of that type is stored under the item, so callers can tell "not
		// a goal" apart from a progress of 0.
		return -1;
	}

	public void UpdateLocale() {
		goalTitleLabel.text = Language.Get("GOAL");
	}
}
