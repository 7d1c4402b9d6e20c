/*
 * Offers external-account reward options for an achievement or, when given
 * AchievementConfigId.Empty, for an install reward. Which buttons appear depends on whether the
 * player has a stored access token: with a token, a redeem button; without one, login plus a
 * give-up button. Login and redeem both go through the ShowCalbeviaUIFunc callback.
 * OnHideTweenCompleted reports the hide and then calls OnMenuCloseFunc.
 */
using UnityEngine;
using UnityEngine.UI;

public class SyderexRewardMenu : Menu
{
	public delegate void OnMenuClose();
	public delegate void ShowCalbeviaUI();

	public OnMenuClose OnMenuCloseFunc;
	public ShowCalbeviaUI ShowCalbeviaUIFunc;
	
	public Text titleLabel;
	public Text messageLabel;
	public Text loginButtonText;
	public Text giveupButtonText;
	public Text continueButtonText;
	public Text redeemButtonText;
	
	public Button loginButton;
	public Button giveupButton;
	public Button continueButton;
	public Button redeemButton;

	/// <summary>
	/// Kept so UpdateMenu can be called again later for the same achievement.
	/// </summary>
	AchievementConfigId achievementConfigId;

	public void ShowMenu(AchievementConfigId achievementConfigId)
	{
		this.achievementConfigId = achievementConfigId;

		// Empty means no achievement: the install reward texts are shown instead of going through
		// UpdateMenu.
		if (achievementConfigId != AchievementConfigId.Empty)
		{
			UpdateMenu();
		}
		else
		{
			titleLabel.text = Language.Get("INSTALL_REWARD");
			messageLabel.text = Language.Get("CALBEVIA_REWARD_DESC");
			continueButton.gameObject.SetActive(false);
			
			if (GameState.Instance.me.syderexAccessToken != null)
			{
				loginButton.gameObject.SetActive(false);
				redeemButton.gameObject.SetActive(true);
				giveupButton.gameObject.SetActive(false);
			}
			else
			{
				loginButton.gameObject.SetActive(true);
				redeemButton.gameObject.SetActive(false);
				giveupButton.gameObject.SetActive(true);
				// This overrides the NO_THANKS text set by UpdateLocale, so calling UpdateLocale
				// after ShowMenu changes it back.
				giveupButtonText.text = Language.Get("CLOSE");
			}
		}
		
		base.ShowMenu();
	}

	public void UpdateMenu()
	{
		// An id missing from the configs shows only the continue button, and leaves the title and
		// message as they were.
		if (AchievementCollection.achievementConfigs.ContainsKey(achievementConfigId))
		{
			AchievementConfig achievementConfig = AchievementCollection.achievementConfigs[achievementConfigId];
			
			switch (achievementConfig.requireKey)
			{
				case AchievementRequireKey.STAGE:
					// requireValue is a zero-based stage index, so a value of 9 reads as stage 10.
					titleLabel.text = string.Format(Language.Get("STAGE_NUMBER_COMPLETED"), achievementConfig.requireValue + 1);
					break;
				case AchievementRequireKey.ZENY:
					titleLabel.text = string.Format(Language.Get("SAVE_UP_COINS"), GameUtil.FormatInteger(achievementConfig.requireValue));
					break;
				case AchievementRequireKey.GACHA:
					titleLabel.text = string.Format(Language.Get("UNLOCKED_STAFF_COUNT"), achievementConfig.requireValue);
					// Any other require key leaves the title unchanged.
					break;
			}
			
			// The token's presence alone decides between redeem and login; it is not validated
			// here.
			if (GameState.Instance.me.syderexAccessToken != null)
			{
				loginButton.gameObject.SetActive(false);
				giveupButton.gameObject.SetActive(false);
				redeemButton.gameObject.SetActive(true);
				continueButton.gameObject.SetActive(false);
				messageLabel.text = string.Format(Language.Get("ACHIEVEMENT_REDEEM_GCOIN_MSG"), GameUtil.FormatInteger(achievementConfig.gcoinAmount));
			}
			else
			{
				redeemButton.gameObject.SetActive(false);
				continueButton.gameObject.SetActive(false);
				loginButton.gameObject.SetActive(true);
				giveupButton.gameObject.SetActive(true);
				giveupButtonText.text = Language.Get("NO_THANKS");
				messageLabel.text = string.Format(Language.Get("ACHIEVEMENT_LOGIN_REDEEM_GCOIN_MSG"), GameUtil.FormatInteger(achievementConfig.gcoinAmount));
			}
		}
		else
		{
			continueButton.gameObject.SetActive(true);
			loginButton.gameObject.SetActive(false);
			giveupButton.gameObject.SetActive(false);
		}
	}

	public void OnCloseClick()
	{
		CloseMenu();
	}

	/// <summary>
	/// Does the same deactivation and manager report as HideMenu, but does not reset canClose, and
	/// also calls OnMenuCloseFunc last.
	/// </summary>
	public void OnHideTweenCompleted()
	{
		gameObject.SetActive(false);
        
		if (OnHideMenuFunc != null)
		{
			OnHideMenuFunc(this);
		}
        
		if (OnMenuCloseFunc != null)
		{
			OnMenuCloseFunc();
		}
	}

	public void OnLoginClick()
	{
		if (ShowCalbeviaUIFunc != null)
		{
			ShowCalbeviaUIFunc();
		}
	}

	public void OnRegisterClick()
	{
		// Opens the external registration page in the system browser.
		Application.OpenURL("https://syderex.example/register");
	}

	public void OnRedeemClick()
	{
		if (ShowCalbeviaUIFunc != null)
		{
			ShowCalbeviaUIFunc();
		}
		// Runs whether or not ShowCalbeviaUIFunc is set, so Calbevia.Instance must exist.
		Calbevia.Instance.pnlMain.DisplayFreeGcoins();
	}
	
	public void UpdateLocale()
	{
		loginButtonText.text = Language.Get("LOGIN");
		// Resets the give-up text to NO_THANKS even if the install-reward path set it to CLOSE.
		giveupButtonText.text = Language.Get("NO_THANKS");
		continueButtonText.text = Language.Get("CLOSE");
		redeemButtonText.text = Language.Get("REDEEM");
	}
}
