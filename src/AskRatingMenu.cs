/*
 * Asks the player to rate the game for a diamond reward. Rating sets the ask-rating flag, adds the
 * reward, closes the menu, saves, opens the store page and shows the thanks menu, all in one call
 * with no delay. Close and no-thanks both set the flag and save user data.
 */
using UnityEngine;
using UnityEngine.UI;

public class AskRatingMenu : Menu {
	public Text titleLabel;
	public Text descriptionLabel;

	public Text rateButtonText;
	public Text noThanksButtonText;

	public void OnRateClick(){
		GameState.Instance.me.SetIsAskRating(1);

		//Add 100 diamonds to award the user who made feedback
		GameState.Instance.me.SetDiamond(GameState.Instance.me.diamond + GameState.GIVE_RATING_DIAMOND_REWARD);

		// When canClose is true, this close saves USER data first, and the IRREPLACEABLE save with
		// the new diamond total follows.
		CloseMenu();

		GameState.Instance.askedToOverwriteData = false;
		GameState.Instance.SaveDataToServer(SaveDataType.IRREPLACEABLE, true);

		Application.OpenURL("market://details?id=com.syderex.konbini");

		GameState.Instance.me.SetShowRewardMsgForRating(GameState.SHOW_REWARD_MSG_FOR_RATING);
		MenuManager.Instance.thanksMenu.ShowMenu(ThanksEnum.GiveRatingDiamonds, GameState.GIVE_RATING_DIAMOND_REWARD);
	}

	public void OnCloseClick(){
		CloseMenu();
	}

	/// <summary>
	/// The flag and save happen only while canClose is true, so a close attempt before then changes
	/// nothing.
	/// </summary>
	public override void CloseMenu(){
		if(canClose) {
			base.CloseMenu();

			GameState.Instance.me.SetIsAskRating(1);
			GameState.Instance.SaveDataToServer(SaveDataType.USER, true);
		}
	}

	public void OnNoThanksClick(){
		GameState.Instance.me.SetIsAskRating(1);
		// This calls the base close directly, so this path skips the canClose check that the
		// override applies.
		base.CloseMenu();
		GameState.Instance.SaveDataToServer(SaveDataType.USER, true);
	}

	public void UpdateLocale(){
		titleLabel.text = Language.Get("ENJOYING_APP") + "?";
		descriptionLabel.text = string.Format(Language.Get("IF_ENJOY_PLEASE_RATE_RECEIVE_DIAMOND"), "\n\n");
		rateButtonText.text = Language.Get("RATE_NOW");
		noThanksButtonText.text = Language.Get("NO_THANKS");
	}
}
