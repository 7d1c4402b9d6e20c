/*
 * Runs the end-of-round screen for the match-3 scene. ShowMenu picks the continue powerup from the
 * day mode (five moves for Normal, fifteen seconds otherwise), fills in the goal progress row and
 * labels, then shows the menu. The retry, continue and video buttons stay locked until
 * EnableButtons runs, one second later when video ads are allowed and at once otherwise. Continue
 * spends one owned powerup and resumes the game; with none owned it opens the purchase menu.
 * Closing returns to the days scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameOverMenu : Menu
{
	public Image addIcon;
	public GameObject amountBg;
	public Text goalAmountLabel;
	public Text powerupAmountLabel;
	public Text noMovesLeftLabel;
	public Text watchVideoButtonText;
	public Text retryButtonText;
	public Text continueButtonText;
	public Button retryButton;
	public Button continueButton;
	public Button watchVideoButton;
	public Image continuePowerupIcon;
	public Text goalLabel;
	public Text dayLabel;
	public Image goalSprite;

	/// <summary>
	/// Chosen in ShowMenu; OnContinueClick and UpdateContinueButton both read it, so ShowMenu must
	/// run before either.
	/// </summary>
	private PowerupConfigId continuePowerup;
	private bool canShowVideoAds;

	public void ShowMenu(bool canShowVideoAds)
	{
		this.canShowVideoAds = canShowVideoAds;

		// Get continue powerup info
		this.continuePowerup = PowerupConfigId.Empty;
		DayConfig currentDayConfig = DayCollection.dayConfigs[GameState.Instance.currentDay];

		if (currentDayConfig.dayMode == DayMode.Normal)
		{
			this.continuePowerup = PowerupConfigId.FiveMoves;
		}
		else
		{
			// Every mode other than Normal continues with extra time, not extra moves.
			this.continuePowerup = PowerupConfigId.FifteenSeconds;
		}
		continuePowerupIcon.sprite = GameState.Instance.loadSprite("Materials/Icons/" + PowerupCollection.powerupConfigs[this.continuePowerup].spriteName);

		// currentDay is a zero-based index, so day 0 is shown as stage 1. Modes other than Frenzy
		// and Normal show the unlock-stages text instead.
		if (currentDayConfig.dayMode == DayMode.Frenzy || currentDayConfig.dayMode == DayMode.Normal)
		{
			dayLabel.text = string.Format(Language.Get("STAGE_NUMBER"), GameState.Instance.currentDay + 1);
		}
		else
		{
			dayLabel.text = string.Format(Language.Get("UNLOCK_STAGES"));
		}

		GoalConfig goalConfig = currentDayConfig.goalConfig;
		goalSprite.sprite = GameState.Instance.loadSprite(DayCollection.GetGoalSpriteUrl(goalConfig));
		// Shows progress as current over target, for example 3/10.
		goalAmountLabel.text = GameUtil.FormatInteger(GameState.Instance.match3Scene.goalManager.GetGoalProgress(goalConfig.goalConfigId, goalConfig.item)) + "/" + GameUtil.FormatInteger(goalConfig.amount);

		// Centres the icon and amount as one group under the goal label. For a label at x 0 with
		// width 400, the centre is 200. An icon 60 wide and an amount 100 wide give a total of
		// 175, so the icon goes to 112.5 and the amount to 112.5 + 60 + 15 = 187.5.
		float iconAreaCenter = goalLabel.GetComponent<RectTransform>().anchoredPosition.x + goalLabel.GetComponent<RectTransform>().sizeDelta.x / 2;
		float totalIconAreaWidth = goalSprite.GetComponent<RectTransform>().sizeDelta.x + 15 + goalAmountLabel.preferredWidth; // icon's width + space between icon and label + label' width
		goalAmountLabel.GetComponent<RectTransform>().sizeDelta = new Vector2(goalAmountLabel.preferredWidth, goalAmountLabel.GetComponent<RectTransform>().sizeDelta.y); // fix width for label
		goalSprite.GetComponent<RectTransform>().anchoredPosition = new Vector2(iconAreaCenter - (totalIconAreaWidth / 2), goalSprite.GetComponent<RectTransform>().anchoredPosition.y); // center icon horizontally
		goalAmountLabel.GetComponent<RectTransform>().anchoredPosition = new Vector2(goalSprite.GetComponent<RectTransform>().anchoredPosition.x + goalSprite.GetComponent<RectTransform>().sizeDelta.x + 15, goalAmountLabel.GetComponent<RectTransform>().anchoredPosition.y);

		UpdateContinueButton();

		if (DayCollection.dayConfigs[GameState.Instance.currentDay].dayMode == DayMode.Normal)
		{
			noMovesLeftLabel.text = Language.Get("NO_MOVES_LEFT") + "!";
		}
		else
		{
			// The localized text may contain the HTML apostrophe entity, so it is turned back into
			// a plain apostrophe.
			noMovesLeftLabel.text = Language.Get("TIMES_UP").Replace("&#39;", "'") + "!";
		}

		// Made visible here and hidden again by OnContinueClick when play resumes.
		GameState.Instance.match3Scene.resourcePanel.gameObject.SetActive(true);

		if (DayCollection.dayConfigs[GameState.Instance.currentDay].dayMode == DayMode.Normal)
		{
			watchVideoButtonText.text = Language.Get("WATCH_VIDEO_FOR_EXTRA_MOVES");
		}
		else
		{
			watchVideoButtonText.text = Language.Get("WATCH_VIDEO_FOR_EXTRA_TIME");
		}

		// The video button stays disabled until EnableButtons runs, even when ads are allowed.
		watchVideoButton.interactable = false;
		base.ShowMenu();

		// With video ads possible, retry and continue are also locked for one second; otherwise
		// EnableButtons runs after a zero wait.
		if (canShowVideoAds)
		{
			continueButton.interactable = false;
			retryButton.interactable = false;
			StartCoroutine(EnableButtons(1.0f));
		}
		else
		{
			StartCoroutine(EnableButtons(0.0f));
		}
	}

	private IEnumerator EnableButtons(float delay)
	{
		yield return new WaitForSeconds(delay);

		// Continue is unlocked only while the scene still has continues left.
		if (GameState.Instance.match3Scene.continueMovesCount > 0)
		{
			continueButton.interactable = true;
		}
		retryButton.interactable = true;

		if (canShowVideoAds)
		{
			watchVideoButton.interactable = true;
		}

		this.canClose = true;
	}

	private void OnShowTweenCompleted()
	{
		// For players who have not removed ads and have reached unlocked day 5, the flag flips on
		// each call, so the interstitial shows every other time this runs.
		if (!GameState.Instance.me.hasRemovedAds && GameState.Instance.me.unlockedDay >= 5)
		{
			if (GameState.Instance.isShowInterstitialWhenGameEnds)
			{
				GameState.Instance.ShowInterstitialAd();
			}
			GameState.Instance.isShowInterstitialWhenGameEnds = !GameState.Instance.isShowInterstitialWhenGameEnds;
		}
	}

	public void OnWatchVideoAdClick()
	{
		// With no ad ready from either network, the player sees the no-reward thanks screen
		// instead.
		if (VideoAdManager.Instance.IsUnityAdAvailable() || VideoAdManager.Instance.IsVungleAdAvailable())
		{
			GameState.Instance.match3Scene.ShowVideoAdToContinueGame();
		}
		else
		{
			MenuManager.Instance.thanksMenu.ShowMenu(ThanksEnum.NoVideoReward, -1);
		}
	}

	public void OnRetryClick()
	{
		// Retry reopens the day menu for the same day.
		MenuManager.Instance.dayMenu.ShowMenu(GameState.Instance.currentDay);
	}

	public void OnContinueClick()
	{
		int powAmount = GameState.Instance.me.GetPowerup(this.continuePowerup);
		if (powAmount > 0)
		{
			// Spends exactly one powerup of the kind chosen in ShowMenu.
			GameState.Instance.me.SetPowerup(this.continuePowerup, powAmount - 1);

			if (this.continuePowerup == PowerupConfigId.FiveMoves)
			{
				GameState.Instance.match3Scene.UpdateMovesLeft(5);
			}
			else
			{
				// The frenzy clock restarts at fifteen seconds, both as the initial time and as
				// the time left.
				GameState.Instance.match3Scene.initialFrenzyTime = 15.0f;
				GameState.Instance.match3Scene.UpdateFrenzyTimeLeft(15.0f);
			}

			// Each continue uses up one of the scene's allowed continues; EnableButtons and
			// UpdateContinueButton lock the button at zero.
			GameState.Instance.match3Scene.continueMovesCount--;
			GameState.Instance.match3Scene.resourcePanel.gameObject.SetActive(false);

			// Hides at once without the hide animation, so the game can resume.
			HideMenu();

			GameState.Instance.match3Scene.OnGameOverContinue();
			// Saves the spent powerup to the server.
			GameState.Instance.SaveDataToServer(SaveDataType.USER, true);

			if (!GameState.Instance.me.hasRemovedAds && GameState.Instance.me.unlockedDay >= 5)
			{
				GameState.Instance.RequestInterstitialAd();
			}
		}
		else
		{
			// With none owned, the purchase menu opens for the same powerup; UpdateContinueButton
			// can then refresh the count.
			MenuManager.Instance.purchasePowerupMenu.ShowMenu(this.continuePowerup);
		}
	}

	public void OnExitClick()
	{
		CloseMenu();
	}

	public override void CloseMenu()
	{
		base.CloseMenu();
		// The scene change is requested right after the hide starts, without waiting for the
		// animation.
		GameState.Instance.GoToScene(GameState.Instance.daysScene);
	}

	public void UpdateContinueButton()
	{
		// A positive count shows its number badge; otherwise an add icon is shown.
		int powAmount = GameState.Instance.me.GetPowerup(this.continuePowerup);
		if (powAmount > 0)
		{
			this.amountBg.SetActive(true);
			powerupAmountLabel.text = powAmount.ToString();
			addIcon.gameObject.SetActive(false);
		}
		else
		{
			this.amountBg.SetActive(false);
			addIcon.gameObject.SetActive(true);
		}

		if (GameState.Instance.match3Scene.continueMovesCount > 0)
		{
			continueButton.interactable = true;
		}
		else
		{
			continueButton.interactable = false;
		}
	}

	public void UpdateLocale()
	{
		continueButtonText.text = Language.Get("NEXT");
		retryButtonText.text = Language.Get("RETRY");
		goalLabel.text = Language.Get("GOAL");
	}
}
