/*
 * Offers five energies for diamonds, or energy for watching a video. Buying first checks the
 * diamond balance: enough diamonds opens the confirm menu for the FiveEnergies powerup, and too
 * few opens the diamond shop.
 */
using UnityEngine.UI;
using UnityEngine;

public class PurchaseEnergyMenu : Menu {
	public Text menuLabel;
	public Text descriptionLabel;
	public Text diamondCostLabel;
	public Text watchVideoButtonText;

	public override void ShowMenu() {
		diamondCostLabel.text = GameUtil.FormatInteger (PowerupCollection.powerupConfigs [PowerupConfigId.FiveEnergies].diamondCost);

		base.ShowMenu ();
	}

	public void OnBuyClick() {
		if (GameState.Instance.me.diamond >= PowerupCollection.powerupConfigs [PowerupConfigId.FiveEnergies].diamondCost) {
			MenuManager.Instance.confirmMenu.ShowMenu (ConfirmMenuType.ConfirmPurchasePowerup, (int)PowerupConfigId.FiveEnergies, true);
		} else {
			MenuManager.Instance.purchaseDiamondMenu.ShowMenu ();
		}
	}

	public void OnWatchVideoClick() {
		// The video path runs only when either ad network has an ad ready. Otherwise a no-reward
		// thanks message is shown and the blocker is not raised.
		if (VideoAdManager.Instance.IsUnityAdAvailable () || VideoAdManager.Instance.IsVungleAdAvailable ()) {
			MenuManager.Instance.BlockerHideAll (true, true);
			GameState.Instance.ShowVideoAdForEnergy ();
		} else {
			MenuManager.Instance.thanksMenu.ShowMenu (ThanksEnum.NoVideoReward, -1);
		}
	}

	public void OnCloseClick() {
		CloseMenu ();
	}

	public override void UpdateLocale() {
		menuLabel.text = PowerupCollection.powerupConfigs [PowerupConfigId.FiveEnergies].name;
		descriptionLabel.text = PowerupCollection.powerupConfigs [PowerupConfigId.FiveEnergies].description;
		watchVideoButtonText.text = Language.Get ("WATCH_VIDEO_FOR_ENERGY");
	}
}
