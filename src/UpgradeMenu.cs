/*
 * The food tile upgrade list. On its first call Init builds one UpgradePanel per normal tile;
 * every call then shows only the tiles the player's unlocked day has reached and refreshes them.
 * ShowMenu scrolls to a chosen tile. Without the tween it also locks scrolling, enables only that
 * tile's buttons and places the menu directly; CloseMenu turns the animator back on.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UpgradeMenu : Menu {
	// UI
	public ScrollRect scrollRect;
	public GameObject scrollPanel;
	public Text titleLabel;
	public Button closeButton;

	public GameObject upgradePanelPrefab;

	public Dictionary<TileConfigId, UpgradePanel> upgradePanels;

	public override void Init()
	{
		if(null == this.upgradePanels)
		{
			base.Init();

			upgradePanels = new Dictionary<TileConfigId, UpgradePanel>();

			// The first panel is the prefab object itself; the others are copies parented to the
			// scroll panel.
			for(int i = 0, listSize = TileCollection.normalTileConfigIds.Count; i < listSize; i ++)
			{
				TileConfigId configId = TileCollection.normalTileConfigIds[i];

				UpgradePanel upgradePanel;

				if(i == 0)
				{
					upgradePanel = this.upgradePanelPrefab.GetComponent<UpgradePanel>();
				}
				else
				{
					GameObject upgradePanelObj = Object.Instantiate(this.upgradePanelPrefab);
					upgradePanel = upgradePanelObj.GetComponent<UpgradePanel>();
					upgradePanel.transform.SetParent(this.scrollPanel.transform);
				}

				upgradePanel.Init(configId);
				upgradePanels.Add(configId, upgradePanel);
			}
		}

		// Only the tiles of the areas reached so far are shown (new ones from stage 100 and 200)
		foreach(KeyValuePair<TileConfigId, UpgradePanel> upgradePanelPair in upgradePanels)
		{
			upgradePanelPair.Value.gameObject.SetActive(TileCollection.tileConfigs[upgradePanelPair.Key].unlockableDay <= GameState.Instance.me.unlockedDay);
			upgradePanelPair.Value.UpdatePanel();
		}
	}

	public void ShowMenu(TileConfigId focusTile, bool isPlayTween)
	{
		Init();

		// Scroll to the focused tile; in a tutorial only its buttons can be used
		int shownCount = 0, focusIndex = 0;
		foreach(KeyValuePair<TileConfigId, UpgradePanel> upgradePanelPair in upgradePanels)
		{
			// Without the tween only the focused tile's buttons work. Hidden panels get this
			// setting too, but they are left out of the count.
			bool isEnabled = isPlayTween || upgradePanelPair.Key == focusTile;
			upgradePanelPair.Value.upgradeButton.interactable = isEnabled;
			upgradePanelPair.Value.unlockButton.interactable = isEnabled;

			if(upgradePanelPair.Value.gameObject.activeSelf)
			{
				if(upgradePanelPair.Key == focusTile)
				{
					focusIndex = shownCount;
				}
				shownCount ++;
			}
		}

		scrollRect.vertical = isPlayTween;
		if(shownCount > 1)
		{
			// Maps the focus to a scroll position, from 1 at the top to 0 at the bottom. The third
			// of five shown rows (index 2) gives 1 - 2/4 = 0.5. With one row or none the position
			// is left as it was, which avoids dividing by zero.
			scrollRect.verticalNormalizedPosition = 1f - (float) focusIndex / (shownCount - 1);
		}

		if(!isPlayTween)
		{
			animator.enabled = false;
			GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
		}

		base.ShowMenu();
	}

	public void OnCloseClick()
	{
		CloseMenu();
	}

	public override void CloseMenu()
	{
		animator.enabled = true;
		base.CloseMenu();
	}

	public override void UpdateLocale()
	{
		this.titleLabel.text = Language.Get("UPGRADES");
	}
}
