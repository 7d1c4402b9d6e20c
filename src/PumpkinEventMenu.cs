/*
 * Holds the Halloween event reward menu. PumpkinItemConfig pairs an item id with a gacha reward
 * and the pumpkin points needed for it, and PumpkinEventMenu builds one PumpkinEventPanel per
 * item. Init creates the configs and panels on its first call and only refreshes the panels on
 * later calls. ShowMenu refreshes them again, shows the player's pumpkin count and countdown, and
 * saves the time the menu was last shown. ShowMenu enumerates pumpkinEventPanels without a null
 * check, so Init must run first.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PumpkinItemConfig
{
    public int id;
    public GachaConfigId gachaConfigId;
    public int pointsNeeded;

    public PumpkinItemConfig(int id, GachaConfigId gachaConfigId, int pointsNeeded)
    {
        this.id = id;
        this.gachaConfigId = gachaConfigId;
        this.pointsNeeded = pointsNeeded;
    }
}

public class PumpkinEventMenu : Menu
{
    public GameObject panelHolder;
    public Text menuLabel;

    public Text descriptionLabel;

    public Text pointsTitleLabel;
    public Text pointsAmountLabel;

    public Text countdownLabel;

    public GameObject pumpkinPanelPrefab;

    public Dictionary<int, PumpkinEventPanel> pumpkinEventPanels;
    public Dictionary<int, PumpkinItemConfig> pumpkinEventItems;
    public List<int> pumpkinEventItemIds;

    public PumpkinEventMenu()
    {

    }

    public void Init()
    {
        // A null panel dictionary marks the first call; base.Init also runs only then.
        if (pumpkinEventPanels == null)
        {
            base.Init();

            isAppearFromTop = false;

            pumpkinEventItems = new Dictionary<int, PumpkinItemConfig>();
            // Point thresholds rise from 50 to 1000 across the five items.
            pumpkinEventItems.Add(1, new PumpkinItemConfig(1, GachaConfigId.BunnyGirl, 50));
            pumpkinEventItems.Add(2, new PumpkinItemConfig(2, GachaConfigId.BlueOni, 100));
            pumpkinEventItems.Add(3, new PumpkinItemConfig(3, GachaConfigId.Angel, 250));
            pumpkinEventItems.Add(4, new PumpkinItemConfig(4, GachaConfigId.PumpkinWitch, 500));
            pumpkinEventItems.Add(5, new PumpkinItemConfig(5, GachaConfigId.NineTailFox, 1000));

            // This id list fixes the panel order, because panels are created by walking it.
            pumpkinEventItemIds = new List<int>();
            pumpkinEventItemIds.Add(1);
            pumpkinEventItemIds.Add(2);
            pumpkinEventItemIds.Add(3);
            pumpkinEventItemIds.Add(4);
            pumpkinEventItemIds.Add(5);

            pumpkinEventPanels = new Dictionary<int, PumpkinEventPanel>();

            int panelCount = pumpkinEventItemIds.Count;
            for (int i = 0; i < panelCount; i++)
            {
                PumpkinEventPanel panel;

                // The prefab object itself becomes the first panel and is used without
                // re-parenting; clones are placed under panelHolder.
                if (i == 0)
                {
                    panel = pumpkinPanelPrefab.GetComponent<PumpkinEventPanel>();
                } else
                {
                    GameObject panelObject = Instantiate(pumpkinPanelPrefab);
                    panel = panelObject.GetComponent<PumpkinEventPanel>();
                    panel.transform.SetParent(panelHolder.transform);
                }

                panel.Init(pumpkinEventItems[pumpkinEventItemIds[i]]);
                pumpkinEventPanels.Add(pumpkinEventItemIds[i], panel);
            }
        } else
        {
            foreach (KeyValuePair<int, PumpkinEventPanel> panel in pumpkinEventPanels)
            {
                panel.Value.UpdatePanel();
            }
        }

    }

    public override void ShowMenu()
    {
        foreach (KeyValuePair<int, PumpkinEventPanel> panel in pumpkinEventPanels)
        {
            panel.Value.UpdatePanel();
        }

        pointsAmountLabel.text = GameUtil.FormatInteger(GameState.Instance.me.pumpkin2016Count);

        // A negative time left leaves the countdown label's earlier text unchanged.
        if (GameState.Instance.tempPumpkinTimeLeft >= 0)
        {
            countdownLabel.text = string.Format(Language.Get("TIME_LEFT"), GameUtil.GetTimeLeft(GameState.Instance.tempPumpkinTimeLeft));
        }

        // Opening the menu stamps the current time and saves the user data.
        GameState.Instance.me.SetLastShownPumpkinTime(GameUtil.CurrentTimestamp());
        GameState.Instance.SaveDataToServer(SaveDataType.USER);

        base.ShowMenu();
    }

    public void OnCloseClick()
    {
        CloseMenu();
    }

    // *** LANGUAGE METHODS ***

    public override void UpdateLocale()
    {
        menuLabel.text = Language.Get("HALLOWEEN_EVENT_TITLE");
        // COLLECT_ITEM_EVENT_DESC is formatted with the event name and the item name twice.
        descriptionLabel.text = string.Format(Language.Get("COLLECT_ITEM_EVENT_DESC"),
                                              Language.Get("HALLOWEEN"), 
                                              Language.Get("PUMPKINS"),
                                              Language.Get("PUMPKINS"));
        pointsTitleLabel.text = Language.Get("PUMPKINS");

        // Panels are updated only once Init has built them.
        if (pumpkinEventPanels != null)
        {
            foreach (KeyValuePair<int, PumpkinEventPanel> panel in pumpkinEventPanels)
            {
                panel.Value.UpdateLocale();
            }
        }
    }
}
