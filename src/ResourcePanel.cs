using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bar with the player's coins, diamonds, energy and the countdown to the next energy.
/// </summary>
public class ResourcePanel : MonoBehaviour
{
	public GameObject panel;

	public Text zenyLabel;
	public Text diamondLabel;
	public Text energyLabel;
	public Text energyTickLabel;

	public void Init()
	{
		UpdateZenyAmountDisplay();
		UpdateDiamondAmountDisplay();
		UpdateEnergyAmountDisplay();

		int timeLeftToNextRegen = -1;
		if (GameState.Instance.nextEnergyRegenTimestamp > 0)
		{
			timeLeftToNextRegen = GameState.Instance.nextEnergyRegenTimestamp - GameUtil.CurrentTimestamp();
		}
		UpdateEnergyTickDisplay(timeLeftToNextRegen);
	}

	public void UpdateZenyAmountDisplay()
	{
		zenyLabel.text = GameUtil.FormatInteger(GameState.Instance.me.zeny);
	}

	public void UpdateDiamondAmountDisplay()
	{
		diamondLabel.text = GameUtil.FormatInteger(GameState.Instance.me.diamond);
	}

	public void UpdateEnergyAmountDisplay()
	{
		energyLabel.text = GameState.Instance.me.energy + "/" + GameState.Instance.me.energyCapacity;
	}

	// -1: no energy on the way (full, or the timer stopped)
	public void UpdateEnergyTickDisplay(int timeLeftToNextRegen)
	{
		if (timeLeftToNextRegen < 0)
		{
			energyTickLabel.gameObject.SetActive(false);
		}
		else
		{
			energyTickLabel.gameObject.SetActive(true);
			energyTickLabel.text = string.Format("{0:00}:{1:00}", timeLeftToNextRegen / 60, timeLeftToNextRegen % 60);
		}
	}
}
