/*
 * Shows a one-off reward dialog after a stage or event and, for some reward kinds, pays the reward
 * when the dialog closes. Either ShowMenu overload stores the reward kind, the achievement key and
 * the stage index in fields, and UpdateMenu then reads those fields to choose which widgets are
 * visible and what they say. UpdateMenu shows either the collect button or the next button, and
 * CloseMenu later checks which one is active to decide whether CollectReward runs. After the close
 * animation finishes, the optional OnMenuCloseFunc callback runs.
 */
using UnityEngine;
using UnityEngine.UI;
using HutongGames.PlayMaker;

public class DayCompletedRewardMenu : Menu
{
	public delegate void OnMenuClose ();
	/// <summary>
	/// Optional callback run after the close animation completes; if it is left null, closing does
	/// nothing extra.
	/// </summary>
	public OnMenuClose OnMenuCloseFunc;

	public Text menuLabel;
	public Text descriptionLabel;
	public Text bigMessageLabel;
	public Text collectButtonText;

	public Text nextButtonText;

	public Button collectButton;
	public Button nextButton;

	public Image candySprite;
	public Image bigRewardSprite;
	public Image rewardSprite;

	/// <summary>
	/// Chooses which branch of UpdateMenu builds the view; both ShowMenu overloads set it before
	/// UpdateMenu runs.
	/// </summary>
	public DayCompletedRewardType dayCompletedRewardType;

	/// <summary>
	/// Key into AchievementCollection.achievementConfigs. Only the achievement overload of ShowMenu
	/// sets it, so after the stage overload it keeps whatever value it last had.
	/// </summary>
	AchievementConfigId achievementConfigId;
	/// <summary>
	/// Zero-based stage index; the labels display it plus one.
	/// </summary>
	int dayId;

	public void ShowMenu(int dayId)
	{
		// The stage overload always builds the three-star view, which hides the collect button, so
		// closing it never calls CollectReward.
		dayCompletedRewardType = DayCompletedRewardType.FIRST_THREE_STAR;

		this.dayId = dayId;
		UpdateMenu();
		base.ShowMenu();
	}

	public void ShowMenu(AchievementConfigId achievementConfigId, DayCompletedRewardType dayCompletedRewardType)
	{
		this.dayCompletedRewardType = dayCompletedRewardType;
		this.achievementConfigId = achievementConfigId;
		if (dayCompletedRewardType == DayCompletedRewardType.STAGE_COMPLETED)
		{
			// For stage-completion achievements, the stage index comes from the config's
			// requireValue rather than from the caller; other kinds leave dayId as it was.
			this.dayId = AchievementCollection.achievementConfigs[achievementConfigId].requireValue;
		}

		UpdateMenu();
		base.ShowMenu();
	}

	void UpdateMenu()
	{
		// Each branch sets the four visibility toggles, the title, the body text and the icon,
		// then activates exactly one of the collect and next buttons. A reward type that matches
		// no branch leaves the previous view unchanged.
		if (dayCompletedRewardType == DayCompletedRewardType.STAGE_COMPLETED)
		{
			AchievementConfig achievementConfig = AchievementCollection.achievementConfigs[achievementConfigId];

			candySprite.gameObject.SetActive(true);
			bigRewardSprite.gameObject.SetActive(false);
			descriptionLabel.gameObject.SetActive(true);
			bigMessageLabel.gameObject.SetActive(false);

			// For example, dayId 4 is shown as stage 5.
			menuLabel.text = string.Format(Language.Get("STAGE_NUMBER_COMPLETED"), dayId + 1);
			// Only coin and diamond rewards set the description and the icon; any other reward
			// type keeps the previous text and sprite.
			switch (achievementConfig.achievementRewardType)
			{
				case AchievementRewardType.ZenyReward:
					descriptionLabel.text = string.Format(Language.Get("CONGRATULATIONS_SYDEREX_SENT_GIFT"), GameUtil.FormatInteger(achievementConfig.zenyAmount), Language.Get("COIN"));
					rewardSprite.sprite = GameState.Instance.loadSprite("Materials/Icons/ico_silver_coin1_256");
					break;
				case AchievementRewardType.DiamondReward:
					descriptionLabel.text = string.Format(Language.Get("CONGRATULATIONS_SYDEREX_SENT_GIFT"), GameUtil.FormatInteger(achievementConfig.diamondAmount), Language.Get("DIAMOND"));
					rewardSprite.sprite = GameState.Instance.loadSprite("Materials/Icons/ico_diamond1_300");
					break;
			}
			// Showing collect marks this view as payable, because CloseMenu calls CollectReward
			// only while this button is active.
			collectButton.gameObject.SetActive(true);
			nextButton.gameObject.SetActive(false);
		}
		else if (dayCompletedRewardType == DayCompletedRewardType.FIRST_THREE_STAR)
		{
			candySprite.gameObject.SetActive(true);
			bigRewardSprite.gameObject.SetActive(false);
			descriptionLabel.gameObject.SetActive(true);
			bigMessageLabel.gameObject.SetActive(false);

			menuLabel.text = string.Format(Language.Get("STAGE_NUMBER_COMPLETED"), dayId + 1);

			rewardSprite.sprite = GameState.Instance.loadSprite("Materials/Icons/ico_diamond1_300");
			descriptionLabel.text = string.Format(Language.Get("CONGRATULATIONS_REACH_THREE_STAR"), GameUtil.FormatInteger(GameState.THREE_STAR_DIAMOND_REWARD));
			collectButton.gameObject.SetActive(false);
			nextButton.gameObject.SetActive(true);
		}
		else if (dayCompletedRewardType == DayCompletedRewardType.UPDATE_REWARD)
		{
			AchievementConfig achievementConfig = AchievementCollection.achievementConfigs[achievementConfigId];
			// Only these two keys have a layout. Any other UPDATE_REWARD key keeps the previous
			// labels but still shows the collect button.
			if (achievementConfigId == AchievementConfigId.Update219)
			{
				candySprite.gameObject.SetActive(true);
				bigRewardSprite.gameObject.SetActive(false);
				descriptionLabel.gameObject.SetActive(true);
				bigMessageLabel.gameObject.SetActive(false);

				menuLabel.text = Language.Get("CONGRATULATIONS") + "!";
				descriptionLabel.text = string.Format(Language.Get("CONGRATULATIONS_RECEIVED_COIN_FROM_FRIEND"), GameUtil.FormatInteger(achievementConfig.zenyAmount));
				rewardSprite.sprite = GameState.Instance.loadSprite("Materials/Icons/ico_silver_coin1_256");
			} else if (achievementConfigId == AchievementConfigId.Update316)
			{
				// This layout swaps the small icon and description for the big sprite and the big
				// message.
				candySprite.gameObject.SetActive(false);
				bigRewardSprite.gameObject.SetActive(true);
				descriptionLabel.gameObject.SetActive(false);
				bigMessageLabel.gameObject.SetActive(true);

				menuLabel.text = Language.Get("EXTRA_MOVE_BUG_COMPENSATION_TITLE");
				bigMessageLabel.text =
					string.Format(Language.Get("EXTRA_MOVE_BUG_COMPENSATION_DESC"));
				rewardSprite.sprite = GameState.Instance.loadSprite("Materials/Icons/ico_diamond1_300");
			}
			collectButton.gameObject.SetActive(true);
			nextButton.gameObject.SetActive(false);
		}
		else if (dayCompletedRewardType == DayCompletedRewardType.INVITED_FRIEND)
		{
			candySprite.gameObject.SetActive(true);
			bigRewardSprite.gameObject.SetActive(false);
			descriptionLabel.gameObject.SetActive(true);
			bigMessageLabel.gameObject.SetActive(false);

			menuLabel.text = Language.Get("CONGRATULATIONS") + "!";
			descriptionLabel.text = string.Format(Language.Get("CONGRATULATIONS_INVITED_FRIEND_REWARD"), GameState.INVITE_FRIEND_DIAMOND_REWARD, Language.Get("DIAMOND"));
			rewardSprite.sprite = GameState.Instance.loadSprite("Materials/Icons/ico_diamond1_300");
			collectButton.gameObject.SetActive(false);
			nextButton.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Adds each positive amount from the current achievement config to the player's balances, then
	/// marks the achievement and saves. Coin rewards save as USER data and diamond rewards as
	/// IRREPLACEABLE. Any other reward type still credits its amounts but neither marks the
	/// achievement nor saves here. For example, zenyAmount 500 with 1200 zeny held sets zeny to
	/// 1700.
	/// </summary>
	void CollectReward()
	{
		AchievementConfig achievementConfig = AchievementCollection.achievementConfigs[achievementConfigId];
		if (achievementConfig.zenyAmount > 0)
		{
			GameState.Instance.me.SetZeny(GameState.Instance.me.zeny + achievementConfig.zenyAmount);
		}

		if (achievementConfig.pumpkinAmount > 0)
		{
			GameState.Instance.me.SetPumpkin2016Count(GameState.Instance.me.pumpkin2016Count + achievementConfig.pumpkinAmount);
		}

		if (achievementConfig.diamondAmount > 0)
		{
			GameState.Instance.me.SetDiamond(GameState.Instance.me.diamond + achievementConfig.diamondAmount);
		}

		if (achievementConfig.achievementRewardType == AchievementRewardType.ZenyReward)
		{
			GameState.Instance.me.SetAchievement(achievementConfigId, true);
			GameState.Instance.SaveDataToServer(SaveDataType.USER, true);
		}
		else if (achievementConfig.achievementRewardType == AchievementRewardType.DiamondReward)
		{
			GameState.Instance.me.SetAchievement(achievementConfigId, true);
			GameState.Instance.SaveDataToServer(SaveDataType.IRREPLACEABLE, true);
		}
    }

	/// <summary>
	/// Payment happens before the base close starts, and only when closing is allowed; if canClose
	/// is false, nothing is collected.
	/// </summary>
	public override void CloseMenu()
	{
		if (canClose)
		{
			if (collectButton.gameObject.activeSelf)
			{
				CollectReward();
			}

			base.CloseMenu();
		}
	}

	protected override void onCloseMenuAnimationComplete()
	{
		base.onCloseMenuAnimationComplete();
		if (OnMenuCloseFunc != null)
		{
			OnMenuCloseFunc();
		}

	}

	/// <summary>
	/// Refreshes the button captions and rebuilds the body from the stored fields, so it depends on
	/// a ShowMenu call having set them.
	/// </summary>
	public void UpdateLocale()
	{
		collectButtonText.text = Language.Get("COLLECT");
		nextButtonText.text = Language.Get("NEXT");
		UpdateMenu();
	}
}
