/*
 * Prepares and runs the pre-level screen for one stage. It shows star progress or a roadblock
 * view, the stage goal, the energy cost and two powerup toggles, then starts the match-3 scene.
 * ShowMenu writes the chosen stage into GameState.Instance.currentDay and clears the per-level
 * powerup flags, and OnStartClick reads that stage back, so ShowMenu must run first. tempPowerups
 * records powerups bought with diamonds while the menu is open; PowerupItem writes to it, and
 * OnCloseClick reads it to refund those purchases. Init creates that dictionary, so it must run
 * before ShowMenu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using HutongGames.PlayMaker;

public class DayMenu : Menu
{
	public GameObject scoreBg;

	public Text dayLabel;

	public Image roadblockSprite;

	public Image star1;
	public Image star2;
	public Image star3;

	public Image star1Arrow;
	public Image star2Arrow;
	public Image star3Arrow;

	public Text targetAmountLabel;
	public Text scoreAmountLabel;

	public Button startButton;

	public Image dayGoalSprite;
	public Text dayGoalAmount;

	public Text targetLabel;
    public Text yourScoreLabel;
    public Text goalLabel;
	public Text selectPowerupsLabel;

	public Text playButtonText;
	public Image energyIcon;
	public GameObject purchasePowerupContent;

	public PowerupItem bombPowerupButton;
	public PowerupItem threePowerupButton;

	/// <summary>
	/// Counts of powerups bought with diamonds during this menu session, keyed by powerup. It is
	/// cleared on every ShowMenu, and absent keys read as zero.
	/// </summary>
	public Dictionary<PowerupConfigId, int> tempPowerups;

    public override void Init()
	{
		base.Init();
		tempPowerups = new Dictionary<PowerupConfigId, int>();
	}

	public void OnStartClick()
	{
        DayConfig dayConfig = DayCollection.dayConfigs[GameState.Instance.currentDay];
        // A stage can start when energy remains, or for free on its first play unless it is a
        // roadblock. For example, zero energy on an unplayed normal stage still starts.
        if (GameState.Instance.me.energy > 0 ||
            (!GameState.Instance.me.HasPlayedLevel(GameState.Instance.currentDay) &&
            dayConfig.dayMode != DayMode.Roadblock))
		{
			// A selected powerup is flagged for the level and one is taken from the player's
			// stock; the flag is set even when the stock is already zero.
			if (bombPowerupButton.isSelected) 
			{
				GameState.Instance.levelPowerups[bombPowerupButton.powerupConfigId] = true;
				int powerupCount = GameState.Instance.me.GetPowerup(bombPowerupButton.powerupConfigId);
				if (powerupCount > 0)
				{
					GameState.Instance.me.SetPowerup(bombPowerupButton.powerupConfigId, powerupCount - 1);
				}
			}
			if (threePowerupButton.isSelected) 
			{
				GameState.Instance.levelPowerups[threePowerupButton.powerupConfigId] = true;
				int powerupCount = GameState.Instance.me.GetPowerup(threePowerupButton.powerupConfigId);
				if (powerupCount > 0)
				{
					GameState.Instance.me.SetPowerup(threePowerupButton.powerupConfigId, powerupCount - 1);
				}
			}

            // The first play of a non-roadblock stage is recorded instead of costing energy, while
            // replays and roadblocks cost one energy. The earlier check guarantees energy is
            // positive whenever this branch subtracts.
            if (GameState.Instance.me.HasPlayedLevel(GameState.Instance.currentDay) ||
                dayConfig.dayMode == DayMode.Roadblock)
            {
                GameState.Instance.me.SetEnergy(GameState.Instance.me.energy - 1);
            }
            else
            {
                GameState.Instance.me.AddPlayedLevel(GameState.Instance.currentDay);
            }
			GameState.Instance.SaveDataToServer(SaveDataType.USER, true);

			// Time.timeScale is global and survives scene loads, so it is reset to 1 to keep any
			// slowed or paused value set elsewhere from carrying into the level.
			Time.timeScale = 1f;
			GameState.Instance.GoToScene(GameState.Instance.match3Scene);
		}
		else
		{
			// Without the energy needed for a replay or roadblock, the energy purchase menu opens
			// instead and nothing is spent.
			MenuManager.Instance.purchaseEnergyMenu.ShowMenu();
		}
	}

	/// <summary>
	/// Refunds diamonds for each powerup bought this session before closing. The session count and
	/// the player's stock are both set to one less than the session count, and one diamond cost is
	/// returned, so each close refunds at most one purchase per powerup. For example, a session
	/// count of 1 with cost 20 sets stock to 0 and adds 20 diamonds.
	/// </summary>
	public void OnCloseClick()
	{
		PowerupConfigId powerupConfigId = PowerupConfigId.BentoBomb;
        PowerupConfig powerupConfig = PowerupCollection.powerupConfigs[powerupConfigId];
		int powerupCount = GetTempPowerup(powerupConfigId);
		if (powerupCount > 0)
		{
			MenuManager.Instance.dayMenu.SetTempPowerup(powerupConfigId, powerupCount - 1);
			GameState.Instance.me.SetPowerup(powerupConfigId, powerupCount - 1);
			GameState.Instance.me.SetDiamond(GameState.Instance.me.diamond + powerupConfig.diamondCost);
		}

		powerupConfigId = PowerupConfigId.ThreePowerup;
		powerupConfig = PowerupCollection.powerupConfigs[powerupConfigId];
		powerupCount = GetTempPowerup(powerupConfigId);
		if (powerupCount > 0)
		{
			MenuManager.Instance.dayMenu.SetTempPowerup(powerupConfigId, powerupCount - 1);
			GameState.Instance.me.SetPowerup(powerupConfigId, powerupCount - 1);
			GameState.Instance.me.SetDiamond(GameState.Instance.me.diamond + powerupConfig.diamondCost);
		}

		CloseMenu();
	}

	public void ShowMenu(int currentDay)
	{
		startButton.interactable = true;
		// The per-level powerup flags are reset to false rather than removed, so keys already
		// present stay in levelPowerups.
		tempPowerups.Clear();
		// The keys are copied first so the loop can write entries without enumerating the
		// dictionary it changes.
		List<PowerupConfigId> keys = new List<PowerupConfigId>(GameState.Instance.levelPowerups.Keys);
		for (int i = 0, amount = keys.Count; i < amount; i++)
		{
			GameState.Instance.levelPowerups[keys[i]] = false;
		}
		GameState.Instance.currentDay = currentDay;

		// All three arrows are hidden first, so only the one picked below ends up visible.
		star1Arrow.gameObject.SetActive(false);
		star2Arrow.gameObject.SetActive(false);
		star3Arrow.gameObject.SetActive(false);

		DayConfig dayConfig = DayCollection.dayConfigs[currentDay];

		dayLabel.gameObject.SetActive(true);

		// Frenzy and Normal stages show stars and a score, and roadblocks hide both. Any other
		// mode leaves those widgets and the stage label as the previous stage left them.
		if (dayConfig.dayMode == DayMode.Frenzy ||
			dayConfig.dayMode == DayMode.Normal)
		{
			star1.gameObject.SetActive(true);
			star2.gameObject.SetActive(true);
			star3.gameObject.SetActive(true);

			scoreBg.SetActive(true);

			dayLabel.text = string.Format(Language.Get("STAGE_NUMBER"), currentDay + 1);
			roadblockSprite.gameObject.SetActive(false);

			int dayScore = GameState.Instance.me.GetDayScore(currentDay);
			int starsEarned = DayCollection.GetDayStarRating(currentDay, dayScore);

			// The star count decides which stars are filled, which arrow points at the next target
			// and which threshold appears as the target. For example, 1 star fills star1, points
			// at star2 and shows starScores[1]; at 3 stars the target stays starScores[2].
			switch (starsEarned)
			{
				case 0:
					star1.sprite = GameState.Instance.loadSprite("Materials/Icons/star_empty");
					star2.sprite = GameState.Instance.loadSprite("Materials/Icons/star_empty");
					star3.sprite = GameState.Instance.loadSprite("Materials/Icons/star_empty");
					star1Arrow.gameObject.SetActive(true);
					targetAmountLabel.text = GameUtil.FormatInteger(dayConfig.starScores[0]);
					break;
				case 1:
					star1.sprite = GameState.Instance.loadSprite("Materials/Icons/star_filled");
					star2.sprite = GameState.Instance.loadSprite("Materials/Icons/star_empty");
					star3.sprite = GameState.Instance.loadSprite("Materials/Icons/star_empty");
					star2Arrow.gameObject.SetActive(true);
					targetAmountLabel.text = GameUtil.FormatInteger(dayConfig.starScores[1]);
					break;
				case 2:
					star1.sprite = GameState.Instance.loadSprite("Materials/Icons/star_filled");
					star2.sprite = GameState.Instance.loadSprite("Materials/Icons/star_filled");
					star3.sprite = GameState.Instance.loadSprite("Materials/Icons/star_empty");
					star3Arrow.gameObject.SetActive(true);
					targetAmountLabel.text = GameUtil.FormatInteger(dayConfig.starScores[2]);
					break;
				case 3:
					star1.sprite = GameState.Instance.loadSprite("Materials/Icons/star_filled");
					star2.sprite = GameState.Instance.loadSprite("Materials/Icons/star_filled");
					star3.sprite = GameState.Instance.loadSprite("Materials/Icons/star_filled");
					star3Arrow.gameObject.SetActive(true);
					targetAmountLabel.text = GameUtil.FormatInteger(dayConfig.starScores[2]);
					break;
			}

			scoreAmountLabel.text = GameUtil.FormatInteger(dayScore);
		}
		else if (dayConfig.dayMode == DayMode.Roadblock)
		{
			star1.gameObject.SetActive(false);
			star2.gameObject.SetActive(false);
			star3.gameObject.SetActive(false);

			dayLabel.text = string.Format(Language.Get("UNLOCK_STAGES"));

			roadblockSprite.gameObject.SetActive(true);

			scoreBg.SetActive(false);
		}

		GoalConfig goalConfig = dayConfig.goalConfig;
		dayGoalSprite.sprite = GameState.Instance.loadSprite(DayCollection.GetGoalSpriteUrl(goalConfig));
		dayGoalAmount.text = "x" + GameUtil.FormatInteger(goalConfig.amount);

		// Centres the goal icon and amount as one group under the goal label. pivot is the label's
		// anchored x plus half its width, and total is the icon width plus the text width plus a
		// 15-unit gap. The icon starts at pivot minus half of total, and the amount sits 15 units
		// past the icon's right edge. For example, pivot 100, icon 40 and text 30 give a total of
		// 85, an icon x of 57.5 and an amount x of 112.5.
		float pivot = goalLabel.GetComponent<RectTransform>().anchoredPosition.x + goalLabel.GetComponent<RectTransform>().sizeDelta.x/2;
		float total = dayGoalSprite.GetComponent<RectTransform>().sizeDelta.x + dayGoalAmount.preferredWidth + 15;
		// The amount's width is set to its preferred width so the measured total matches what is
		// drawn.
		dayGoalAmount.GetComponent<RectTransform>().sizeDelta = new Vector2(dayGoalAmount.preferredWidth, dayGoalAmount.GetComponent<RectTransform>().sizeDelta.y);
		dayGoalSprite.GetComponent<RectTransform>().anchoredPosition = new Vector2(pivot - total/2, dayGoalSprite.GetComponent<RectTransform>().anchoredPosition.y);
		dayGoalAmount.GetComponent<RectTransform>().anchoredPosition = new Vector2(dayGoalSprite.GetComponent<RectTransform>().anchoredPosition.x + dayGoalSprite.GetComponent<RectTransform>().sizeDelta.x + 15, dayGoalAmount.GetComponent<RectTransform>().anchoredPosition.y);

		// The energy icon appears exactly when starting will cost energy, which matches the charge
		// rule in OnStartClick.
		if (GameState.Instance.me.HasPlayedLevel(currentDay) ||
			dayConfig.dayMode == DayMode.Roadblock)
		{
			energyIcon.gameObject.SetActive(true);
		}
		else
		{
			energyIcon.gameObject.SetActive(false);
		}

		// Powerup buying is hidden at two tutorial points: stage 0 at tutorial stage 0, and stage
		// 1 at tutorial stage 8.
		if ((currentDay == 0 && GameState.Instance.me.tutorialStage == 0) || (currentDay == 1 && GameState.Instance.me.tutorialStage == 8))
		{
			purchasePowerupContent.SetActive(false);
		}
		else 
		{
			purchasePowerupContent.SetActive(true);
			// Empty matches neither button, so neither is forced on, though Setup keeps a button's
			// existing selection while stock remains.
			SetupPowerups(PowerupConfigId.Empty);
		}

		base.ShowMenu();
	}

	public void SetupPowerups(PowerupConfigId powerupConfigId)
	{
		bool bombSelected = false;
		if (powerupConfigId == PowerupConfigId.BentoBomb)
		{
			bombSelected = true;
		}
		bombPowerupButton.Setup(bombSelected);

		bool threeRowColumnSelected = false;
		if (powerupConfigId == PowerupConfigId.ThreePowerup)
		{
			threeRowColumnSelected = true;
		}
		threePowerupButton.Setup(threeRowColumnSelected);
	}

	public int GetTempPowerup(PowerupConfigId powerupConfigId)
	{
		if (tempPowerups.ContainsKey(powerupConfigId))
		{
			return tempPowerups[powerupConfigId];
		}

		return 0;
	}

	/// <summary>
	/// The count replaces any previous value for that powerup rather than adding to it.
	/// </summary>
	public void SetTempPowerup(PowerupConfigId powerupConfigId, int count)
	{
		if (!tempPowerups.ContainsKey(powerupConfigId))
		{
			tempPowerups.Add(powerupConfigId, count);
		}
		else 
		{
			tempPowerups[powerupConfigId] = count;
		}
	}

	public void UpdateLocale()
	{
		targetLabel.text = Language.Get("TARGET");
        yourScoreLabel.text = Language.Get("STAGE_EARNINGS");
        goalLabel.text = Language.Get("GOAL");
		selectPowerupsLabel.text = Language.Get("SELECT_POWERUPS");
		playButtonText.text = Language.Get("PLAY") + "!";
	}
}
