/*
 * The results screen after a won stage. ShowMenu fills in the score, customers and event items,
 * starts filling the stars one by one and returns how long that takes. Until EnableButtons runs,
 * the buttons are off and CloseMenu does nothing. Closing returns to the days map. Sharing takes a
 * screenshot and sends it through the Android share sheet, logging into Facebook first when
 * needed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WinMenu : Menu
{
	private const float STAR_DELAY = 0.5f;		// seconds between two stars filling

	public Text dayLabel;
	public Text scoreTitleLabel;
	public Text scoreLabel;
	public Text customersTitleLabel;
	public Text customersLabel;
	public GameObject eventItemPanel;
	public Text eventItemAmountLabel;
	public GameObject newHighScoreLabel;
	public Image[] stars;
	public Text nextButtonText;
	public Text retryButtonText;
	public Text shareButtonText;
	public Button nextButton;
	public Button retryButton;
	public Button shareButton;

	private int score;

	public float ShowMenu(int score, int customersServed, int eventItemCount)
	{
		this.score = score;
		int currentDay = GameState.Instance.currentDay;
		DayConfig dayConfig = DayCollection.dayConfigs[currentDay];

		scoreLabel.text = GameUtil.FormatInteger(score);
		customersLabel.text = GameUtil.FormatInteger(customersServed);
		eventItemPanel.SetActive(eventItemCount > 0);
		eventItemAmountLabel.text = "x" + GameUtil.FormatInteger(eventItemCount);

		// Called before the score is saved, so the old best score is still there
		newHighScoreLabel.SetActive(score > GameState.Instance.me.GetDayScore(currentDay));

		// Only Normal and Frenzy stages earn stars and show a stage number; other modes get the
		// unlock-stages title. Of those, only Roadblock hides the stars.
		int starsEarned = 0;
		if (dayConfig.dayMode == DayMode.Normal || dayConfig.dayMode == DayMode.Frenzy)
		{
			dayLabel.text = string.Format(Language.Get("STAGE_NUMBER"), currentDay + 1);
			starsEarned = DayCollection.GetDayStarRating(currentDay, score);
		}
		else
		{
			dayLabel.text = Language.Get("UNLOCK_STAGES");
		}

		for (int i = 0; i < stars.Length; i++)
		{
			stars[i].gameObject.SetActive(dayConfig.dayMode != DayMode.Roadblock);
			stars[i].sprite = GameState.Instance.loadSprite("Materials/Icons/star_empty");
		}

		nextButton.interactable = false;
		retryButton.interactable = false;
		shareButton.interactable = false;

		base.ShowMenu();
		// Blocks CloseMenu until EnableButtons sets it back.
		this.canClose = false;

		StartCoroutine(ShowStars(starsEarned));

		// The time until the last star fills plus one more delay: 3 stars give (3 + 1) * 0.5 = 2
		// seconds, and 0 stars give 0.5.
		return (starsEarned + 1) * STAR_DELAY;
	}

	private IEnumerator ShowStars(int starsEarned)
	{
		// Never fills more stars than there are images, and waits STAR_DELAY before each one.
		for (int i = 0; i < starsEarned && i < stars.Length; i++)
		{
			yield return new WaitForSeconds(STAR_DELAY);
			stars[i].sprite = GameState.Instance.loadSprite("Materials/Icons/star_filled");
		}
	}

	public void EnableButtons()
	{
		nextButton.interactable = true;
		retryButton.interactable = true;
		shareButton.interactable = true;

		this.canClose = true;
	}

	public void OnNextClick()
	{
		CloseMenu();
	}

	public void OnRetryClick()
	{
		MenuManager.Instance.dayMenu.ShowMenu(GameState.Instance.currentDay);
	}

	public void ShareHighScoreClick()
	{
		if (FB.IsLoggedIn && GameState.Instance.isLoadedFBData)
		{
			StartCoroutine(doShareClick());
		}
		else
		{
			// Match3Scene.RetrieveFBFriendsCB comes back here once the Facebook data is loaded
			MenuManager.Instance.BlockerHideAll(true, true);
			GameState.Instance.LoginToFacebook(null);
		}
	}

	private IEnumerator doShareClick()
	{
		// Waits for the end of the frame so ReadPixels copies the finished screen, this menu
		// included.
		yield return new WaitForEndOfFrame();
		Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		tex.Apply();

		Resources.UnloadUnusedAssets();

		// The share text is the stage number (the day index plus one) followed by the score stored
		// by ShowMenu.
		string text = string.Format(Language.Get("STAGE_NUMBER"), GameState.Instance.currentDay + 1) + ": " + GameUtil.FormatInteger(score);
		AndroidSocialGate.StartShareIntent(Language.Get("SHARE"), text, tex, string.Empty);

		Destroy(tex);
	}

	public override void CloseMenu()
	{
		// Ignored while the stars are still filling, matching the disabled Next button.
		if (!canClose)
		{
			return;
		}

		base.CloseMenu();
		GameState.Instance.GoToScene(GameState.Instance.daysScene);
	}

	public override void UpdateLocale()
	{
		scoreTitleLabel.text = Language.Get("STAGE_EARNINGS");
		customersTitleLabel.text = Language.Get("CUSTOMERS_SERVED");
		nextButtonText.text = Language.Get("NEXT");
		retryButtonText.text = Language.Get("RETRY");
		shareButtonText.text = Language.Get("SHARE");
	}
}
