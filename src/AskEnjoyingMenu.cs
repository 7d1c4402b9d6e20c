/*
 * Asks whether the player enjoys the game. Yes sets the ask-rating flag, adds the rating diamond
 * reward, hides the menu and saves, then after one second opens the store page and shows the
 * thanks menu. No hides this menu and shows the feedback menu. An explicit close also sets the
 * flag and saves user data.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AskEnjoyingMenu : Menu {
	public Text titleLabel;
	public Text descriptionLabel;

	public Text yesButtonText;
	public Text noButtonText;

	public void OnYesButtonClicks(){
		// The coroutine runs on GameState rather than on this menu, so hiding the menu does not
		// stop the delayed steps.
		GameState.Instance.StartCoroutine (doShowRatingPage ());
	}
	
	IEnumerator doShowRatingPage(){
		GameState.Instance.me.SetIsAskRating(1);		
		//Add 100 diamonds to reward the rating
		GameState.Instance.me.SetDiamond(GameState.Instance.me.diamond + GameState.GIVE_RATING_DIAMOND_REWARD);
		
		// HideMenu is used instead of CloseMenu, so the overridden close and its extra USER save
		// are not triggered on this path.
		HideMenu();

		GameState.Instance.askedToOverwriteData = false;
		GameState.Instance.SaveDataToServer(SaveDataType.IRREPLACEABLE, true);
		
		yield return new WaitForSeconds(1.0f);
		Application.OpenURL("market://details?id=com.syderex.konbini");
		
		GameState.Instance.me.SetShowRewardMsgForRating(GameState.SHOW_REWARD_MSG_FOR_RATING);
		MenuManager.Instance.thanksMenu.ShowMenu(ThanksEnum.GiveRatingDiamonds, GameState.GIVE_RATING_DIAMOND_REWARD);
	}

	public void OnNoButtonClick(){
		// The flag is not set here, and the feedback menu's own close sets it and saves.
		HideMenu();
		MenuManager.Instance.askFeedbackMenu.ShowMenu();
	}

	public override void CloseMenu(){
		base.CloseMenu();

		GameState.Instance.me.SetIsAskRating(1);
		GameState.Instance.SaveDataToServer(SaveDataType.USER, true);
	}

	public void UpdateLocale(){
		titleLabel.text = Language.Get("ENJOYING_APP");
		descriptionLabel.text = Language.Get("ASK_ENJOYING_DESCRIPTION_NEW");
		yesButtonText.text = Language.Get("YES") + "!";
		noButtonText.text = Language.Get("NOT_REALLY");
	}
}
