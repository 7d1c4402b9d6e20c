/*
 * Drives one powerup toggle on the pre-level menu. A click on an unselected button with no stock
 * buys one with diamonds and records it as a session purchase in DayMenu, while a click with stock
 * simply selects it. A click on a selected button refunds a session purchase or simply deselects.
 * Setup reads the player's stock and redraws the count and the selection, and SetIsSelected swaps
 * the sprite and icons.
 */
using UnityEngine;
using UnityEngine.UI;
using HutongGames.PlayMaker;

public class PowerupItem : MonoBehaviour
{
	public PowerupConfigId powerupConfigId;
	public bool isSelected;

	public Image buttonBg;
	public GameObject tickSprite;
	public GameObject addIcon;
	public GameObject amountBg;
	public Text amountLabel;

	/// <summary>
	/// Stock cached by Setup. SetIsSelected reads it to decide whether to show the add icon, so it
	/// is only as current as the last Setup call.
	/// </summary>
	int powerupCount;

	public void OnPowerupClick()
	{
		PowerupConfig powerupConfig = PowerupCollection.powerupConfigs[powerupConfigId];
		if (isSelected)
		{
			// This local hides the field of the same name and holds the session purchase count,
			// not the stock.
			int powerupCount = MenuManager.Instance.dayMenu.GetTempPowerup(powerupConfigId);
			if (powerupCount > 0)
			{
				MenuManager.Instance.dayMenu.SetTempPowerup(powerupConfigId, powerupCount - 1);
				GameState.Instance.me.SetPowerup(powerupConfigId, powerupCount - 1);
				// A refund returns one diamond cost and sets the stock to one less than the
				// session count. For example, one bought at cost 20 leaves the stock at 0 and
				// returns 20 diamonds.
				GameState.Instance.me.SetDiamond(GameState.Instance.me.diamond + powerupConfig.diamondCost);
                Setup(false);
			}
			else
			{
				SetIsSelected(false);
			}
		}
		else
		{
			int powerupCount = GameState.Instance.me.GetPowerup(powerupConfigId);
			// Only an empty stock triggers a purchase. Buying sets both the stock and the session
			// count to exactly 1, then Setup auto-selects the button.
			if (powerupCount == 0)
			{
				if (GameState.Instance.me.diamond >= powerupConfig.diamondCost)
				{
					MenuManager.Instance.dayMenu.SetTempPowerup(powerupConfigId, 1);
					GameState.Instance.me.SetPowerup(powerupConfigId, 1);
					GameState.Instance.me.SetDiamond(GameState.Instance.me.diamond - powerupConfig.diamondCost);
                    Setup(true);
				}
				else
				{
					// With too few diamonds, the diamond shop opens and the selection stays
					// unchanged.
					MenuManager.Instance.purchaseDiamondMenu.ShowMenu();
				}
			}
			else
			{
				SetIsSelected(true);
			}
		}
	}

	public void SetIsSelected(bool isSelected)
	{
		this.isSelected = isSelected;
		if (isSelected)
		{
			buttonBg.sprite = GameState.Instance.loadSprite("Materials/Icons/btn_powerup_selected");
			tickSprite.SetActive(true);
			addIcon.SetActive(false);
		}
		else 
		{
			buttonBg.sprite = GameState.Instance.loadSprite("Materials/Icons/btn_powerup");
			tickSprite.SetActive(false);
			if (powerupCount > 0)
			{
				addIcon.SetActive(false);
			}
			else
			{
				addIcon.SetActive(true);
			}
		}
	}

    public void Setup(bool autoSelect)
	{
		powerupCount = GameState.Instance.me.GetPowerup(powerupConfigId);
		if (powerupCount > 0)
		{
			amountBg.SetActive(true);
			amountLabel.text = powerupCount.ToString();
		}
		else
		{
			amountBg.SetActive(false);
		}

		if (powerupCount > 0)
		{
            // An existing selection survives a refresh while stock remains, and an empty stock
            // always deselects.
            if (isSelected || autoSelect)
            {
                SetIsSelected(true);
            }
            else
            {
                SetIsSelected(false);
            }
		}
		else
		{
			SetIsSelected(false);
		}
	}

    public void ToggleSelected()
    {
        SetIsSelected(!isSelected);
    }
}
