/*
 * Menu for a holiday event where candy canes are exchanged for characters. The first call to Init
 * builds five item configs and one panel per item, and later calls only refresh the panels.
 * ShowMenu refreshes them again, shows the player's candy cane total and the countdown, records
 * when the menu was shown and saves user data. UpdateLocale rewrites the fixed labels and passes
 * the call on to each panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CandyCaneEventMenu : Menu {

	public GameObject panelHolder;
	public Text menuLabel, descriptionLabel, pointsTitleLabel, pointsAmountLabel, countdownLabel;
	public GameObject candyCanePanelPrefab;
	public Dictionary<int, CandyCaneEventPanel> candyCaneEventPanels;
	public Dictionary<int, CandyCaneItemConfig> candyCaneEventItems;
	public List<int> candyCaneEventItemIds;


	public void Init () {
		// A null panel dictionary marks the first call. ShowMenu iterates this dictionary, so Init
		// must run before the menu is shown.
		if (candyCaneEventPanels == null) {
			base.Init();
			isAppearFromTop = false;
			candyCaneEventItems = new Dictionary<int, CandyCaneItemConfig>();
			candyCaneEventItems.Add(1, new CandyCaneItemConfig(1, GachaConfigId.SantaSuitGuy, 50));
			candyCaneEventItems.Add(2, new CandyCaneItemConfig(2, GachaConfigId.SantaSuitGirl, 100));
			candyCaneEventItems.Add(3, new CandyCaneItemConfig(3, GachaConfigId.Penguin, 250));
			candyCaneEventItems.Add(4, new CandyCaneItemConfig(4, GachaConfigId.ICE_SKATER, 500));
			candyCaneEventItems.Add(5, new CandyCaneItemConfig(5, GachaConfigId.ICE_QUEEN, 1000));
			candyCaneEventItemIds = new List<int> {1, 2, 3, 4, 5};
			candyCaneEventPanels = new Dictionary<int, CandyCaneEventPanel>();
			int count = candyCaneEventItemIds.Count;
			for (int i = 0; i < count; i++) {
				CandyCaneEventPanel panel;
				// The prefab object already in the scene serves as the first panel; the other four
				// are clones parented under panelHolder.
				if (i == 0) {
					panel = candyCanePanelPrefab.GetComponent<CandyCaneEventPanel>();
				} else {
					GameObject go = Instantiate(candyCanePanelPrefab);
					panel = go.GetComponent<CandyCaneEventPanel>();
					panel.transform.SetParent(panelHolder.transform);
				}
				// Panel order follows candyCaneEventItemIds, and each panel is stored under the
				// same id used for its config.
				CandyCaneItemConfig candyCaneItemConfig = candyCaneEventItems[candyCaneEventItemIds[i]];
				panel.Init(candyCaneItemConfig);
				candyCaneEventPanels.Add(candyCaneEventItemIds[i], panel);
			}
		} else {
			foreach (KeyValuePair<int, CandyCaneEventPanel> kvp in candyCaneEventPanels) {
				kvp.Value.UpdatePanel();
			}
		}
	}

	public override void ShowMenu () {
		foreach (KeyValuePair<int, CandyCaneEventPanel> kvp in candyCaneEventPanels) {
			kvp.Value.UpdatePanel();
		}

		pointsAmountLabel.text = GameUtil.FormatInteger(GameState.Instance.me.candyCane2016Count);

		// A negative time left skips the countdown update and leaves the label's previous text in
		// place.
		if (GameState.Instance.tempCandyCaneTimeLeft >= 0) {
			countdownLabel.text = string.Format(Language.Get("TIME_LEFT"), GameUtil.GetTimeLeft(GameState.Instance.tempCandyCaneTimeLeft));
		}

		GameState.Instance.me.SetLastShownCandyCaneTime(GameUtil.CurrentTimestamp());
		GameState.Instance.SaveDataToServer(SaveDataType.USER, true);

		base.ShowMenu();
	}

	public void OnCloseClick () {
		CloseMenu();
	}

	public override void UpdateLocale () {
		menuLabel.text = Language.Get("XMAS_EVENT_TITLE");
		descriptionLabel.text = string.Format(Language.Get("COLLECT_ITEM_EVENT_DESC"), Language.Get("XMAS"), Language.Get("CANDY_CANES"), Language.Get("CANDY_CANES"));
		pointsTitleLabel.text = Language.Get("CANDY_CANES");

		if (candyCaneEventPanels != null) {
			foreach (KeyValuePair<int, CandyCaneEventPanel> kvp in candyCaneEventPanels) {
				kvp.Value.UpdateLocale();
			}
		}
	}
}
