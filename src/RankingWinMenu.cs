/*
 * Announces the player's final ranking place by inserting the localized first, second or third
 * place text into a template. It marks the announcement as shown for this session and clears the
 * pending place. OnMenuCloseFunc, if set, runs after the close animation ends.
 */
using Mathos.Parser;
using UnityEngine;
using UnityEngine.UI;
using System.Numerics;
using Facebook;
using System;
using SimpleJSON;

public class RankingWinMenu : Menu {
	public OnMenuClose OnMenuCloseFunc = null;

	public Text menuLabel;
	public Text descriptionLabel;
	public Text closeButtonText;
	public Button closeButton;

	public delegate void OnMenuClose();

	public void ShowMenu(int rankPosition) {
		// Positions are zero-based, so 0 means first place. Any other value leaves the description
		// from the previous showing. Replace turns the apostrophe HTML entity in the translation
		// into a real apostrophe.
		switch (rankPosition) {
			case 0:
				descriptionLabel.text = string.Format (Language.Get ("YOU_GOT_RANKING_PLACE").Replace("&#39;","\'"), Language.Get ("FIRST_PLACE"));
				break;
			case 1:
				descriptionLabel.text = string.Format (Language.Get ("YOU_GOT_RANKING_PLACE").Replace("&#39;","\'"), Language.Get ("SECOND_PLACE"));
				break;
			case 2:
				descriptionLabel.text = string.Format (Language.Get ("YOU_GOT_RANKING_PLACE").Replace("&#39;","\'"), Language.Get ("THIRD_PLACE"));
				break;
		}

		// Setting -1 clears the pending place so this menu is not triggered again for it.
		GameState.Instance.rankingPlace = -1;
		GameState.Instance.hasShownRankingThisSession = true;

		base.ShowMenu ();
	}

	public void OnCloseClick() {
		CloseMenu ();
	}

	override protected void onCloseMenuAnimationComplete () {
		base.onCloseMenuAnimationComplete ();

		if (OnMenuCloseFunc != null) {
			OnMenuCloseFunc ();
		}
	}

	public void UpdateLocale() {
		menuLabel.text = Language.Get ("CONGRATULATIONS") + "!";
		closeButtonText.text = Language.Get ("CLOSE");
	}
}
