/*
 * Dialog for unlocking or upgrading a food tile. ShowMenu reads the tile's config and current
 * level through the given upgrade panel, fills the level and value before and after, and stores
 * the cost of the chosen action. OnUnlockClick and OnUpgradeClick spend that cost in zeny, change
 * the level, refresh the panel, call the matching hook, close and save. Without enough zeny they
 * open the zeny purchase menu and leave this dialog open.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmUpgradeMenu : Menu {
	public delegate void OnConfirmUpgradeTile ();
	public delegate void OnConfirmUnlockTile (TileConfigId tileConfigId);
	public OnConfirmUpgradeTile OnConfirmUpgradeTileFunc;
	public OnConfirmUnlockTile OnConfirmUnlockTileFunc;
	public Text menuLabel, nameLabel, levelTitleLabel, levelBeforeLabel, levelAfterLabel, scoreTitleLabel, scoreBeforeLabel, scoreAfterLabel;
	public Image normalSpriteIcon, match4SpriteIcon;
	public GameObject levelArrowIcon, scoreArrowIcon;
	public Button closeButton;
	public Text unlockButtonText, upgradeButtonText;
	public Button unlockButton, upgradeButton;

	private TileConfigId currentTileConfigId;
	private UpgradePanel currentUpgradePanel;
	/// <summary>
	/// The last ShowMenu sets this cost, and both click handlers check it against zeny.
	/// </summary>
	private int actionCost;

	public void ShowMenu (FoodConfirmType foodConfirmType, UpgradePanel upgradePanel, bool isPlayTween) {
		currentUpgradePanel = upgradePanel;
		currentTileConfigId = upgradePanel.tileConfigId;

		TileConfig tileConfig = TileCollection.tileConfigs[currentTileConfigId];
		normalSpriteIcon.sprite = GameState.Instance.loadSprite("Materials/tiles/" + tileConfig.spriteName);
		match4SpriteIcon.sprite = GameState.Instance.loadSprite("Materials/tiles/" + tileConfig.spriteMatch4Name);
		nameLabel.text = tileConfig.name;

		int currentTileLevel = GameState.Instance.me.GetTileLevel(currentTileConfigId);

		int levelBefore;
		// A level of -1 is displayed as level 1.
		if (currentTileLevel == -1) {
			levelBefore = 1;
		} else {
			levelBefore = currentTileLevel;
		}
		levelBeforeLabel.text = levelBefore.ToString();
		levelAfterLabel.text = (levelBefore + 1).ToString();

		// Value grows by one for each level above 1: a base score of 10 at level 3 shows 12 before
		// and 13 after.
		int scoreBefore = tileConfig.score + (levelBefore - 1);
		scoreBeforeLabel.text = scoreBefore.ToString();
		scoreAfterLabel.text = (scoreBefore + 1).ToString();

		if (foodConfirmType == FoodConfirmType.Unlock) {
			menuLabel.text = Language.Get("UNLOCK_ITEM");
			levelAfterLabel.gameObject.SetActive(false);
			levelArrowIcon.SetActive(false);
			scoreAfterLabel.gameObject.SetActive(false);
			scoreArrowIcon.SetActive(false);
			unlockButton.gameObject.SetActive(true);
			upgradeButton.gameObject.SetActive(false);

			actionCost = tileConfig.zenyCost;
			unlockButtonText.text = GameUtil.FormatInteger(actionCost);
		} else if (foodConfirmType == FoodConfirmType.Upgrade) {
			menuLabel.text = Language.Get("UPGRADE_ITEM");
			levelAfterLabel.gameObject.SetActive(true);
			levelArrowIcon.SetActive(true);
			scoreAfterLabel.gameObject.SetActive(true);
			scoreArrowIcon.SetActive(true);
			unlockButton.gameObject.SetActive(false);
			upgradeButton.gameObject.SetActive(true);

			// Upgrade cost scales with the current level: level 3 with an upgradeCost of 100 costs
			// 300.
			actionCost = GameState.Instance.me.GetTileLevel(currentTileConfigId) * tileConfig.upgradeCost;
			upgradeButtonText.text = GameUtil.FormatInteger(actionCost);
		}

		// Without the tween, the animator is disabled and the dialog pinned at the anchor origin.
		// CloseMenu turns the animator back on so a later show can animate.
		if (!isPlayTween) {
			animator.enabled = false;
			GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
		}

		base.ShowMenu();
	}

	public void OnUpgradeClick () {
		if (GameState.Instance.me.zeny >= actionCost) {
			GameState.Instance.me.SetZeny(GameState.Instance.me.zeny - actionCost);
			GameState.Instance.me.SetTileLevel(currentTileConfigId, GameState.Instance.me.GetTileLevel(currentTileConfigId) + 1);

			if (currentUpgradePanel != null) {
				currentUpgradePanel.UpdatePanel();
			}

			if (OnConfirmUpgradeTileFunc != null) {
				OnConfirmUpgradeTileFunc();
			}

			CloseMenu();
			GameState.Instance.SaveDataToServer(SaveDataType.USER, true);
		} else {
			// With too little zeny, nothing is spent and the zeny purchase menu opens.
			MenuManager.Instance.purchaseZenyMenu.ShowMenu();
		}
	}

	public void OnUnlockClick () {
		if (GameState.Instance.me.zeny >= actionCost) {
			GameState.Instance.me.SetZeny(GameState.Instance.me.zeny - actionCost);
			// Unlocking always sets level 1, whatever level was stored.
			GameState.Instance.me.SetTileLevel(currentTileConfigId, 1);

			if (currentUpgradePanel != null) {
				currentUpgradePanel.UpdatePanel();
			}


			if (OnConfirmUnlockTileFunc != null) {
				OnConfirmUnlockTileFunc(currentTileConfigId);
			}
			CloseMenu();
			GameState.Instance.SaveDataToServer(SaveDataType.USER, true);
		} else {
			MenuManager.Instance.purchaseZenyMenu.ShowMenu();
		}
	}

	public void OnCloseClick () {
		CloseMenu();
	}

	public override void CloseMenu () {
		animator.enabled = true;
		base.CloseMenu();
	}

	public void UpdateLocale () {
		levelTitleLabel.text = Language.Get("LEVEL");
		scoreTitleLabel.text = Language.Get("VALUE");
	}
}
