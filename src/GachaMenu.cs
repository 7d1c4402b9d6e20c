/*
 * Staff-selection menu built on GachaConfig entries. The first Init creates one GachaPanel per id
 * in GachaCollection.gachaConfigIds; later calls only repaint those panels. SelectGacha records
 * the chosen id, repaints the old and new panels and fills the detail area from the config and the
 * player's owned count. The equip, dismiss and hire buttons act on currentSelectedGacha. Each hire
 * button is handed on through HireGachaFunc when the player can afford it, and otherwise opens a
 * purchase menu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GachaMenu : Menu {
	/// <summary>
	/// Used for the bonus labels: green for a positive bonus, red for a negative one, dark for
	/// zero.
	/// </summary>
	private Color32 greenColor, redColor, blackColor;

	// UI
	public ScrollRect scrollRect;
	public GameObject scrollPanel;
	public Text titleLabel, zenyLabel, diamondLabel;
	public Text sellButtonText, equipButtonText, regularHireButtonText, specialHireButtonText;
	public Button sellButton, equipButton, regularHireButton, specialHireButton;
	public Text gachaNameLabel, moveBonusTitleLabel, moveBonusAmountLabel, timeBonusTitleLabel,
				timeBonusAmountLabel, zenyBonusTitleLabel, zenyBonusAmountLabel, eventAvailableLabel;
	public GameObject[] stars;
	public Button closeButton;

	public AvatarSprite avatarSprite;
	public GameObject gachaPanelPrefab;
	
	public Dictionary<GachaConfigId, GachaPanel> gachaPanels;
	public GachaConfigId currentSelectedGacha;

	public delegate void HireGacha(ConfirmMenuType confirmMenuType);
	public HireGacha HireGachaFunc;
	public delegate void UpdateAvatar();
	public UpdateAvatar UpdateAvatarFunc;

	public void Init()
	{
		// A null gachaPanels marks the menu as not yet built, so base.Init and panel creation run
		// only once.
		if(null == this.gachaPanels)
		{
			base.Init();

			this.isAppearFromTop = false;
			currentSelectedGacha = GachaConfigId.Empty;
			greenColor = new Color32(104, 188, 58, 255);
			redColor = new Color32(238, 55, 79, 255);
			blackColor = new Color32(60, 67, 67, 255);
			gachaPanels = new Dictionary<GachaConfigId, GachaPanel>();

			for(int i = 0, listSize = GachaCollection.gachaConfigIds.Count; i < listSize; i ++)
			{
				GachaConfigId configId = GachaCollection.gachaConfigIds[i];

				GachaPanel gachaPanel;
				
				// As in the friends list, the first id reuses the prefab object and the others are
				// clones parented to scrollPanel.
				if(i == 0)
				{
					gachaPanel = this.gachaPanelPrefab.GetComponent<GachaPanel>();
				}
				else
				{
					GameObject gachaPanelObj = Object.Instantiate(this.gachaPanelPrefab);
					gachaPanel = gachaPanelObj.GetComponent<GachaPanel>();
					gachaPanel.transform.SetParent(this.scrollPanel.transform);
				}
				
				gachaPanel.Init(configId);
				gachaPanels.Add(configId, gachaPanel);
			}
		}
		else // If init already
		{
			foreach(KeyValuePair<GachaConfigId, GachaPanel> gachaPanelPair in gachaPanels)
			{
				gachaPanelPair.Value.UpdatePanel();
			}
		}
	}

	public void SelectGacha(GachaConfigId gachaConfigId)
	{
		GachaConfigId lastSelectedGacha = currentSelectedGacha;
		currentSelectedGacha = gachaConfigId;

		// The previous panel is repainted so it loses its selected base; Empty, set in Init, means
		// nothing was selected yet and skips a lookup that would throw.
		if(lastSelectedGacha != GachaConfigId.Empty && lastSelectedGacha != currentSelectedGacha)
		{
			gachaPanels[lastSelectedGacha].UpdatePanel();
		}

		gachaPanels[currentSelectedGacha].UpdatePanel();

		GachaConfig gachaConfig = GachaCollection.gachaConfigs[gachaConfigId];
		int count = GameState.Instance.me.GetGachaCount(gachaConfigId);
		
		// Owned staff show equip unless already equipped. Dismiss offers count minus one copies,
		// e.g. owning 3 shows "x2", so one copy is always kept. Unowned staff show the event label
		// only when the config cannot be obtained by hiring.
		if(count > 0)
		{
			eventAvailableLabel.gameObject.SetActive(false);

			if(GameState.Instance.me.EquippedGacha(gachaConfigId))
			{
				equipButton.gameObject.SetActive(false);
			}
			else
			{
				equipButton.gameObject.SetActive(true);
			}

			if(count > 1)
			{
				sellButtonText.text = Language.Get("DISMISS") + " x" + (count - 1);
				sellButton.gameObject.SetActive(true);
			}
			else
			{
				sellButton.gameObject.SetActive(false);
			}
		}
		else
		{
			if(gachaConfig.canGacha)
			{
				eventAvailableLabel.gameObject.SetActive(false);
			}
			else
			{
				eventAvailableLabel.gameObject.SetActive(true);
			}

			sellButton.gameObject.SetActive(false);
			equipButton.gameObject.SetActive(false);
		}

		gachaNameLabel.text = gachaConfig.name;

		// Negative values already carry their minus sign, so only positive ones get a "+" prefix.
		if(gachaConfig.moveBonus > 0)
		{
			moveBonusAmountLabel.text = "+" + gachaConfig.moveBonus;
			moveBonusAmountLabel.color = greenColor;
		}
		else if(gachaConfig.moveBonus < 0)
		{
			moveBonusAmountLabel.text = gachaConfig.moveBonus.ToString();
			moveBonusAmountLabel.color = redColor;
		}
		else
		{
			moveBonusAmountLabel.text = "-";
			moveBonusAmountLabel.color = blackColor;
		}

		if(gachaConfig.timeBonus > 0)
		{
			timeBonusAmountLabel.text = "+" + gachaConfig.timeBonus + Language.Get("SECONDS_SHORT");
			timeBonusAmountLabel.color = greenColor;
		}
		else if(gachaConfig.timeBonus < 0)
		{
			timeBonusAmountLabel.text = gachaConfig.timeBonus + Language.Get("SECONDS_SHORT");
			timeBonusAmountLabel.color = redColor;
		}
		else
		{
			timeBonusAmountLabel.text = "-";
			timeBonusAmountLabel.color = blackColor;
		}

		// zenyBonus is a fraction shown as a percent, e.g. 0.25 becomes "+25%" and -0.1 becomes
		// "-10%".
		if(gachaConfig.zenyBonus > 0)
		{
			zenyBonusAmountLabel.text = "+" + (gachaConfig.zenyBonus * 100f) + "%";
			zenyBonusAmountLabel.color = greenColor;
		}
		else if(gachaConfig.zenyBonus < 0)
		{
			zenyBonusAmountLabel.text = (gachaConfig.zenyBonus * 100f) + "%";
			zenyBonusAmountLabel.color = redColor;
		}
		else
		{
			zenyBonusAmountLabel.text = "-";
			zenyBonusAmountLabel.color = blackColor;
		}

		// Rarity 3 lights stars[0] to stars[2] and hides stars[3] and stars[4]; the stars array
		// needs five entries.
		for(int i = 1; i <= 5; i ++)
		{
			if(gachaConfig.rarity >= i)
			{
				stars[i - 1].SetActive(true);
			}
			else
			{
				stars[i - 1].SetActive(false);
			}
		}

		avatarSprite.Equip(gachaConfigId);

		// A yPos of 0 selects the default outfit position (13, 235); otherwise both coordinates
		// come from the config.
		if(gachaConfig.yPos == 0f)
		{
			avatarSprite.outfitSprite.GetComponent<RectTransform>().localPosition = new Vector2(13f, 235f);
		}
		else
		{
			avatarSprite.outfitSprite.GetComponent<RectTransform>().localPosition = new Vector2(gachaConfig.xPos, gachaConfig.yPos);
		}
	}

	public void OnSellClick()
	{
		MenuManager.Instance.confirmMenu.ShowMenu(ConfirmMenuType.ConfirmSellGacha, (int) currentSelectedGacha, true);
	}

	public void OnEquipClick()
	{
		// The previously equipped id is read before equipping so its panel can be repainted to
		// drop its tick; SelectGacha repaints the new one.
		GachaConfigId lastSelectedGacha = GameState.Instance.me.GetCurrentGacha();
		GameState.Instance.me.EquipGacha(currentSelectedGacha);
		GameState.Instance.SaveDataToServer(SaveDataType.USER, true);
		SelectGacha(currentSelectedGacha);
		gachaPanels[lastSelectedGacha].UpdatePanel();

		if(this.UpdateAvatarFunc != null)
		{
			this.UpdateAvatarFunc();
		}
	}

	public void OnRegularHireClick()
	{
		// This only checks the balance; nothing is spent here, and no action follows if
		// HireGachaFunc is unset.
		if(GameState.Instance.me.zeny >= GameState.REGULAR_HIRE_ZENY_COST)
		{
			if(this.HireGachaFunc != null)
			{
				this.HireGachaFunc(ConfirmMenuType.ConfirmRegularHire);
			}
		}
		else
		{
			MenuManager.Instance.purchaseZenyMenu.ShowMenu();
		}
	}

	public void OnSpecialHireClick()
	{
		if(GameState.Instance.me.diamond >= GameState.SPECIAL_HIRE_DIAMOND_COST)
		{
			if(this.HireGachaFunc != null)
			{
				this.HireGachaFunc(ConfirmMenuType.ConfirmSpecialHire);
			}
		}
		else
		{
			MenuManager.Instance.purchaseDiamondMenu.ShowMenu();
		}
	}

	public override void ShowMenu()
	{
		// Selecting the equipped staff first makes the detail area match the current outfit each
		// time the menu opens.
		SelectGacha(GameState.Instance.me.GetCurrentGacha());
		zenyLabel.text = GameUtil.FormatInteger(GameState.Instance.me.zeny);
		diamondLabel.text = GameUtil.FormatInteger(GameState.Instance.me.diamond);

		base.ShowMenu();
	}

	public void OnCloseClick()
	{
		CloseMenu();
	}
	
	public void UpdateLocale()
	{
		// The dismiss button text is not set here because SelectGacha builds it together with the
		// copy count.
		this.titleLabel.text = Language.Get("CHOOSE_A_STAFF");
		this.moveBonusTitleLabel.text = Language.Get("MOVE_BONUS");
		this.timeBonusTitleLabel.text = Language.Get("TIME_BONUS");
		this.zenyBonusTitleLabel.text = Language.Get("COIN_BONUS");
		this.regularHireButtonText.text = Language.Get("REGULAR_HIRE");
		this.specialHireButtonText.text = Language.Get("SPECIAL_HIRE");
		this.equipButtonText.text = Language.Get("USE");
		this.eventAvailableLabel.text = Language.Get("EVENT_CHARACTER");
	}
}
