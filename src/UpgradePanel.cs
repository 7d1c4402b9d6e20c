using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of UpgradeMenu: one food tile with its level and value. A locked tile offers the unlock
/// button with its coin cost, an unlocked one the upgrade button until its last level; both open
/// ConfirmUpgradeMenu through DaysScene.
/// </summary>
public class UpgradePanel : MonoBehaviour {
	public TileConfigId tileConfigId;

	// UI
	public Image iconSprite;
	public Text nameLabel;
	public Text levelLabel;
	public Text scoreLabel;

	public Button upgradeButton;
	public Text upgradeButtonText;
	public Button unlockButton;
	public Text unlockButtonText;

	public void Init(TileConfigId tileConfigId)
	{
		this.tileConfigId = tileConfigId;
		this.transform.GetComponent<RectTransform>().localScale = Vector3.one;
		this.gameObject.SetActive(true);

		iconSprite.sprite = TileCollection.tileConfigs[tileConfigId].sprite;

		this.UpdatePanel();
	}

	public void OnUpgradeButtonClick()
	{
		GameState.Instance.daysScene.ShowConfirmUpgrade(this);
	}

	public void OnUnlockButtonClick()
	{
		GameState.Instance.daysScene.ShowConfirmUnlock(this);
	}

	public void UpdatePanel()
	{
		TileConfig tileConfig = TileCollection.tileConfigs[tileConfigId];
		int level = GameState.Instance.me.GetTileLevel(tileConfigId);

		nameLabel.text = tileConfig.name;

		if(level == -1)
		{
			levelLabel.text = "-";
			scoreLabel.text = tileConfig.score.ToString();
			unlockButtonText.text = GameUtil.FormatInteger(tileConfig.zenyCost);
			unlockButton.gameObject.SetActive(true);
			upgradeButton.gameObject.SetActive(false);
		}
		else
		{
			levelLabel.text = level + "/" + tileConfig.maxUpgrade;
			scoreLabel.text = (tileConfig.score + level - 1).ToString();
			upgradeButtonText.text = GameUtil.FormatInteger(level * tileConfig.upgradeCost);
			unlockButton.gameObject.SetActive(false);
			upgradeButton.gameObject.SetActive(level < tileConfig.maxUpgrade);
		}
	}
}
