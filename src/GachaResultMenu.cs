/*
 * Shows the result of a gacha draw. ShowMenu stores the config id, the origin flag and the hire
 * delegate. It then fills in the name, the picture and the rarity stars, picks which hire-again
 * button appears, and shows the menu with a sound. Once the show animation completes, the stored
 * delegate is called with the same id and flag. Closing first grants any gacha-count achievements
 * the player has newly reached, then runs the base close. Sharing sends a screenshot through an
 * Android share intent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GachaResultMenu : Menu
{
	public Image gachaTexture;
	public Text gachaNameLabel;
	public Text shareButtonText;
	public Text claimButtonText;
	public Button shareButton;
	public Button claimButton;
	public Button diamondGachaButton;
	public Button zenyGachaButton;
	public Image[] starRatings;

	/// <summary>
	/// Receives the gacha id and whether the draw came from the gacha menu; it is invoked from
	/// onShowMenuAnimationComplete, not from ShowMenu itself.
	/// </summary>
	public delegate void OnHireGachaDelegate(GachaConfigId gachaConfigId, bool isByGachaMenu);
	public OnHireGachaDelegate onHireGachaDelegate;

	/// <summary>
	/// Stored by ShowMenu so the delegate call and the share caption lookup can use them later.
	/// </summary>
	private GachaConfigId gachaConfigId;
	private bool isByGachaMenu;

	public override void Init()
	{
		base.Init();
		// This menu is not moved 2000 units up before being shown; see Menu.ShowMenu.
		isAppearFromTop = false;
	}

	public void ShowMenu(GachaConfigId gachaConfigId, bool isByGachaMenu, OnHireGachaDelegate onHireGachaDelegate, ConfirmMenuType confirmMenuType)
	{
		this.gachaConfigId = gachaConfigId;
		this.isByGachaMenu = isByGachaMenu;
		this.onHireGachaDelegate = onHireGachaDelegate;

		GachaConfig gachaConfig = GachaCollection.gachaConfigs[gachaConfigId];
		gachaNameLabel.text = gachaConfig.name;
		gachaTexture.sprite = GameState.Instance.loadSprite(gachaConfig.textureUrl);

		// Stars are laid out edge to edge and centred on x = 0. For example, with a star width of
		// 100 and rarity 3, totalWidth is 300 and currentX starts at (100 - 300) / 2 = -100, so
		// the stars land at -100, 0 and 100.
		float starSize = starRatings[0].GetComponent<RectTransform>().sizeDelta.x;
		float totalWidth = starSize * gachaConfig.rarity;
		float currentX = (starSize - totalWidth) / 2;
		// Always walks five slots, so starRatings needs at least five entries. A rarity above five
		// still shows only five stars, and rarity 0 hides them all.
		for (int i = 0; i < 5; i++)
		{
			if (i < gachaConfig.rarity)
			{
				starRatings[i].gameObject.SetActive(true);
				starRatings[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(currentX, -1497);
				currentX += starSize;
			}
			else
			{
				starRatings[i].gameObject.SetActive(false);
			}
		}

		shareButton.interactable = true;
		// During tutorial step 21, sharing is disabled and the confirm type is forced to None.
		// That falls into the default branch, which leaves the Zeny button visible but not
		// clickable.
		if (TutorialManager.Instance.currentTutorial == 21)
		{
			shareButton.interactable = false;
			confirmMenuType = ConfirmMenuType.None;
		}

		// ConfirmRegularHire offers a clickable Zeny button, ConfirmSpecialHire a clickable
		// diamond button, and Event neither; any other value shows the Zeny button disabled.
		switch (confirmMenuType)
		{
			case ConfirmMenuType.ConfirmRegularHire:
				zenyGachaButton.gameObject.SetActive(true);
				zenyGachaButton.interactable = true;
				diamondGachaButton.gameObject.SetActive(false);
				break;
			case ConfirmMenuType.ConfirmSpecialHire:
				zenyGachaButton.gameObject.SetActive(false);
				diamondGachaButton.gameObject.SetActive(true);
				diamondGachaButton.interactable = true;
				break;
			case ConfirmMenuType.Event:
				zenyGachaButton.gameObject.SetActive(false);
				diamondGachaButton.gameObject.SetActive(false);
				diamondGachaButton.interactable = false;
				break;
			default:
				zenyGachaButton.gameObject.SetActive(true);
				zenyGachaButton.interactable = false;
				diamondGachaButton.gameObject.SetActive(false);
				break;
		}

		// Read before base.ShowMenu activates the object. If the menu was already active,
		// activating it again changes nothing, so the show clip is restarted from frame 0
		// explicitly.
		bool isShowing = gameObject.activeSelf;
		base.ShowMenu();
		if (isShowing)
		{
			animator.Play("GachaResultMenuShow", -1, 0.0f);
		}
		AudioManager.Instance.PlaySfx("gacha_sound", false);

		// Only draws made from the gacha menu schedule an interstitial, and only for players who
		// have not removed ads and have unlocked day 5 or later.
		if (isByGachaMenu && !GameState.Instance.me.hasRemovedAds && GameState.Instance.me.unlockedDay >= 5)
		{
			StartCoroutine("ShowInterstitial");
		}
	}

	public void OnClaimClick()
	{
		CloseMenu();
	}

	public void OnShareClick()
	{
		StartCoroutine(doShareClick());
	}

	protected override void onShowMenuAnimationComplete()
	{
		base.onShowMenuAnimationComplete();
		// A null delegate is skipped, so the menu still works with no hire callback.
		if (onHireGachaDelegate != null)
		{
			onHireGachaDelegate(gachaConfigId, isByGachaMenu);
		}
	}

	private IEnumerator doShareClick()
	{
		// Waiting for the end of the frame lets the frame finish rendering before ReadPixels
		// copies the screen into the texture.
		yield return new WaitForEndOfFrame();
		Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		// Apply uploads the read pixels so the texture holds the captured image.
		tex.Apply();

		Resources.UnloadUnusedAssets();

		GachaConfig gachaConfig = GachaCollection.gachaConfigs[gachaConfigId];
		// The gacha name is looked up again from the stored id and used as the share text, along
		// with the screenshot.
		AndroidSocialGate.StartShareIntent(Language.Get("SHARE"), gachaConfig.name, tex, string.Empty);

		// The screenshot texture is destroyed right after the share call returns.
		Destroy(tex);
	}

	public void OnSpecialHireClick()
	{
		MenuManager.Instance.gachaMenu.OnSpecialHireClick();
	}

	public void OnRegularHireClick()
	{
		MenuManager.Instance.gachaMenu.OnRegularHireClick();
	}

	public override void CloseMenu()
	{
		// When canClose is false the whole close is ignored, including the achievement checks
		// below.
		if (canClose)
		{
			// Players who have not removed ads and have reached unlocked day 5 get an interstitial
			// requested on every close.
			if (!GameState.Instance.me.hasRemovedAds && GameState.Instance.me.unlockedDay >= 5)
			{
				GameState.Instance.RequestInterstitialAd();
			}

			// Check google achievement
			int count = AchievementCollection.googleAchievements.Count;
			// A GACHA achievement is granted once the unlocked gacha count reaches requireValue
			// (for example, 10 unlocked against requireValue 10). Achievements already held are
			// skipped, so reopening the menu never grants one twice.
			for (int i = 0; i < count; i++)
			{
				AchievementConfigId configId = AchievementCollection.googleAchievements[i];
				AchievementConfig config = AchievementCollection.achievementConfigs[configId];

				if (config.requireKey == AchievementRequireKey.GACHA)
				{
					if (GameState.Instance.me.GetGachaUnlockedCount() >= config.requireValue && !GameState.Instance.me.HasAchievement(configId))
					{
						GameState.Instance.me.SetAchievement(configId, false);
						Debug.Log("NEW ACHIEVEMENTTTT: " + configId);
						// The local grant and the server save happen even when the player is not
						// logged in to Google Play or not connected; only the Google unlock call
						// is skipped.
						if (GameState.Instance.me.hasLoginToGoogle)
						{
							if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
							{
								GooglePlayManager.instance.UnlockAchievementById(config.achievementKey);
							}
						}
						GameState.Instance.SaveDataToServer(SaveDataType.USER, true);
					}
				}
			}

			// Check Syderex achievement
			bool isUnlockedNewAchievement = false;
			count = AchievementCollection.syderexAchievements.Count;
			for (int i = 0; i < count; i++)
			{
				AchievementConfigId configId = AchievementCollection.syderexAchievements[i];
				AchievementConfig config = AchievementCollection.achievementConfigs[configId];

				if (config.requireKey == AchievementRequireKey.GACHA)
				{
					// Same rule as the Google loop, plus CanClaimOnThisPlatform. Each grant saves
					// and sets a flag rather than notifying anything per achievement.
					if (AchievementCollection.CanClaimOnThisPlatform(configId)
						&& GameState.Instance.me.GetGachaUnlockedCount() >= config.requireValue && !GameState.Instance.me.HasAchievement(configId))
					{
						GameState.Instance.me.SetAchievement(configId, false);
						GameState.Instance.SaveDataToServer(SaveDataType.USER, true);
						isUnlockedNewAchievement = true;
					}
				}
			}

			// The days scene is asked to check these achievements only when it is the current
			// scene.
			if (isUnlockedNewAchievement && GameState.Instance.currentScene.sceneName == "Days")
			{
				GameState.Instance.daysScene.CheckSyderexAchievement();
			}

			// The hide animation starts only after both achievement passes have finished.
			base.CloseMenu();
		}
	}

	public void UpdateLocale()
	{
		claimButtonText.text = Language.Get("NEXT");
		shareButtonText.text = Language.Get("SHARE");
	}

	/// <summary>
	/// Started by name from ShowMenu; it waits one second after the menu opens before showing the
	/// interstitial.
	/// </summary>
	private IEnumerator ShowInterstitial()
	{
		yield return new WaitForSeconds(1f);
		GameState.Instance.ShowInterstitialAd();
	}
}
