/*
 * Builds the Easter event menu, where egg counts unlock fixed characters, with one panel per item.
 * On its first call, Init fills a table of five items with their point thresholds and creates the
 * panels, using the prefab object itself as the first panel and cloning it for the rest; later
 * calls only refresh the panels. ShowMenu refreshes every panel, shows the egg count and the time
 * left, and records and saves when the menu was last shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using HutongGames.PlayMaker;

public class EasterItemConfig
{
	public int id;
	public GachaConfigId gachaConfigId;

	/// <summary>
	/// The egg count at which the item becomes redeemable, and also the full length of the panel's
	/// progress bar; every value set in Init is positive.
	/// </summary>
	public int pointsNeeded;

	public EasterItemConfig(int id, GachaConfigId gachaConfigId, int pointsNeeded)
	{
		this.id = id;
		this.gachaConfigId = gachaConfigId;
		this.pointsNeeded = pointsNeeded;
	}
}

public class EasterEventMenu : Menu
{
	public GameObject panelHolder;

	public Text menuLabel;
	public Text descriptionLabel;
	public Text pointsTitleLabel;
	public Text pointsAmountLabel;

	public Text countdownLabel;

	public GameObject easterPanelPrefab;

	public Dictionary<int, EasterEventPanel> easterEventPanels;
	public Dictionary<int, EasterItemConfig> easterEventItems;
	public List<int> easterEventItemIds;

	public void Init()
	{
		// A null easterEventPanels marks the first call. This gate keeps repeated Init calls from
		// adding duplicate keys, which Add would reject, or cloning more panels.
		if (easterEventPanels == null)
		{
			base.Init();

			isAppearFromTop = false;

			easterEventItems = new Dictionary<int, EasterItemConfig>();
			easterEventItems.Add(1, new EasterItemConfig(1, GachaConfigId.Alice, 50));
			easterEventItems.Add(2, new EasterItemConfig(2, GachaConfigId.MadHatter, 100));
			easterEventItems.Add(3, new EasterItemConfig(3, GachaConfigId.EasterBunny, 250));
			easterEventItems.Add(4, new EasterItemConfig(4, GachaConfigId.RedQueen, 500));
			easterEventItems.Add(5, new EasterItemConfig(5, GachaConfigId.WhiteRabbit, 1000));

			// This list fixes the panel order, and panels are created in this order.
			easterEventItemIds = new List<int>();
			easterEventItemIds.Add(1);
			easterEventItemIds.Add(2);
			easterEventItemIds.Add(3);
			easterEventItemIds.Add(4);
			easterEventItemIds.Add(5);

			easterEventPanels = new Dictionary<int, EasterEventPanel>();
			for (int i = 0, amount = easterEventItemIds.Count; i < amount; i++)
			{
				EasterEventPanel easterEventPanel;
				// The prefab reference itself serves as the first panel, so four clones are made
				// for five items. Only the clones are parented under panelHolder.
				if (i == 0)
				{
					easterEventPanel = easterPanelPrefab.GetComponent<EasterEventPanel>();
				}
				else
				{
					GameObject easterEventPanelObj = Instantiate(easterPanelPrefab);
					easterEventPanel = easterEventPanelObj.GetComponent<EasterEventPanel>();
					easterEventPanel.transform.SetParent(panelHolder.transform);
				}
				EasterItemConfig easterItemConfig = easterEventItems[easterEventItemIds[i]];
				easterEventPanel.Init(easterItemConfig);
				easterEventPanels.Add(easterEventItemIds[i], easterEventPanel);
			}
		}
		else
		{
			foreach (KeyValuePair<int, EasterEventPanel> easterEventPanel in easterEventPanels)
			{
				easterEventPanel.Value.UpdatePanel();
			}
		}
	}

	public override void ShowMenu()
	{
		// Depends on Init having built easterEventPanels; before Init, this dictionary is null.
		foreach (KeyValuePair<int, EasterEventPanel> easterEventPanel in easterEventPanels)
		{
			easterEventPanel.Value.UpdatePanel();
		}

		pointsAmountLabel.text = GameUtil.FormatInteger(GameState.Instance.me.easterEgg2017Count);

		// A negative time left leaves the countdown text as it was.
		if (GameState.Instance.tempEasterTimeLeft >= 0)
		{
			countdownLabel.text = string.Format(Language.Get("TIME_LEFT"), GameUtil.GetTimeLeft(GameState.Instance.tempEasterTimeLeft));
		}

		// Every opening stores the current timestamp and saves user data to the server.
		GameState.Instance.me.SetLastShownEasterTime(GameUtil.CurrentTimestamp());
		GameState.Instance.SaveDataToServer(SaveDataType.USER, true);

		base.ShowMenu();
	}

	public void OnCloseClick()
	{
		CloseMenu();
	}

	public override void UpdateLocale()
	{
		menuLabel.text = Language.Get("EASTER_EVENT_TITLE");
		descriptionLabel.text = string.Format(Language.Get("COLLECT_ITEM_EVENT_DESC"), Language.Get("EASTER"), 
			Language.Get("EASTER_EGGS"), Language.Get("EASTER_EGGS"));
		pointsTitleLabel.text = Language.Get("EASTER_EGGS");
		// The null check lets locale updates run before Init has created the panels.
		if (easterEventPanels != null)
		{
			foreach (KeyValuePair<int, EasterEventPanel> easterEventPanel in easterEventPanels)
			{
				easterEventPanel.Value.UpdateLocale();
			}
		}
	}
}
