/*
 * Shows one powerup's name, description, cost and icon, and sells it for diamonds. ShowMenu must
 * be called first, because it stores the powerup that OnBuyClick checks the balance against. A
 * short balance opens the diamond shop instead.
 */
using UnityEngine.UI;
using UnityEngine;

public class PurchasePowerupMenu : Menu {
	public Text menuLabel;
	public Text nameLabel;
	public Text descriptionLabel;
	public Text diamondCostLabel;
	public Image powerupIcon;

	private PowerupConfigId powerupConfigId;

	public void ShowMenu(PowerupConfigId powerupConfigId) {
		this.powerupConfigId = powerupConfigId;

		PowerupConfig powerupConfig = PowerupCollection.powerupConfigs [powerupConfigId];
		nameLabel.text = powerupConfig.name;
		descriptionLabel.text = powerupConfig.description;
		diamondCostLabel.text = GameUtil.FormatInteger (powerupConfig.diamondCost);
		powerupIcon.sprite = GameState.Instance.loadSprite ("Materials/Icons/" + powerupConfig.spriteName);

		base.ShowMenu ();
	}

	public void OnBuyClick() {
		if (GameState.Instance.me.diamond >= PowerupCollection.powerupConfigs [powerupConfigId].diamondCost) {
			MenuManager.Instance.confirmMenu.ShowMenu (ConfirmMenuType.ConfirmPurchasePowerup, (int)powerupConfigId, true);
		} else {
			MenuManager.Instance.purchaseDiamondMenu.ShowMenu ();
		}
	}

	// ConfirmMenu bought the powerup (through the scene's OnPurchasePowerup)
	public void OnPurchased() {
		// Closes only when the menu is still up, so the purchase callback can run whether or not
		// this menu is showing.
		if (gameObject.activeSelf) {
			CloseMenu ();
		}
	}

	public void OnCloseClick() {
		CloseMenu ();
	}

	public override void UpdateLocale() {
		menuLabel.text = Language.Get ("PURCHASE_POWERUPS");
	}
}
