/*
 * Offers ad removal for 500 diamonds. Showing the menu records that it was shown and saves user
 * data. A successful purchase deducts the diamonds, sets the no-ads flag and saves it as
 * irreplaceable data. It also refreshes the purchase menu's button and the Days scene, then shows
 * a thanks message.
 */
using UnityEngine.UI;
using UnityEngine;

public class RemoveAdsMenu : Menu {
	public Text menuLabel;
	public Text descriptionLabel;

	public override void ShowMenu() {
		GameState.Instance.me.SetHasShownRemoveAdsMenu (true);
		GameState.Instance.SaveDataToServer (SaveDataType.USER, true);

		base.ShowMenu ();
	}

	public void OnRemoveAdsClick() {
		// Exactly 500 diamonds is enough. With fewer, nothing is deducted and an
		// insufficient-diamonds message appears while this menu stays open.
		if (GameState.Instance.me.diamond >= 500) {
			GameState.Instance.me.SetDiamond (GameState.Instance.me.diamond - 500);
			GameState.Instance.me.SetHasRemovedAds (true);
			GameState.Instance.SaveDataToServer (SaveDataType.IRREPLACEABLE, true);

			MenuManager.Instance.purchaseDiamondMenu.UpdateRemoveAdsButton ();
			MenuManager.Instance.thanksMenu.ShowMenu (ThanksEnum.RemoveAds, -1);

			if (GameState.Instance.currentScene.sceneName == "Days") {
				GameState.Instance.daysScene.OnRemoveAds ();
			}

			CloseMenu();
		} else {
			MenuManager.Instance.thanksMenu.ShowMenu (ThanksEnum.InsufficientDiamonds, -1);
		}
	}

	public void OnCloseClick() {
		CloseMenu ();
	}

	public void UpdateLocale() {
		menuLabel.text = Language.Get ("REMOVE_ADS");
		descriptionLabel.text = Language.Get ("REMOVE_ADS_DESC");
	}
}
