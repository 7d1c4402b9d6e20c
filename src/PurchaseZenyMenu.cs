/*
 * Sells coin packs for diamonds. Init lists the packs in the order of ZenyCollection's keys and
 * fills the amount and cost labels at the same index, so a buy button's index picks its pack.
 * Enough diamonds opens the confirm menu; otherwise the diamond shop opens.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class PurchaseZenyMenu : Menu {
	public Text menuLabel;
	public Text[] zenyAmountLabels;		// one per coin pack, in ZenyCollection order
	public Text[] diamondCostLabels;

	private List<ZenyConfigId> zenyConfigIds;

	public override void Init() {
		zenyConfigIds = new List<ZenyConfigId> (ZenyCollection.zenyConfigs.Keys);

		// The loop is bounded only by zenyAmountLabels, so diamondCostLabels must be at least as
		// long.
		for (int i = 0; i < zenyConfigIds.Count && i < zenyAmountLabels.Length; i++) {
			ZenyConfig zenyConfig = ZenyCollection.zenyConfigs [zenyConfigIds [i]];
			zenyAmountLabels [i].text = GameUtil.FormatInteger (zenyConfig.zenyValue);
			diamondCostLabels [i].text = GameUtil.FormatInteger (zenyConfig.diamondCost);
		}

		base.Init ();
	}

	// index: the pack's place in the list (0 = first)
	public void OnBuyClick(int index) {
		ZenyConfigId zenyConfigId = zenyConfigIds [index];

		if (GameState.Instance.me.diamond >= ZenyCollection.zenyConfigs [zenyConfigId].diamondCost) {
			MenuManager.Instance.confirmMenu.ShowMenu (ConfirmMenuType.ConfirmPurchaseZeny, (int)zenyConfigId, true);
		} else {
			MenuManager.Instance.purchaseDiamondMenu.ShowMenu ();
		}
	}

	public void OnCloseClick() {
		CloseMenu ();
	}

	public override void UpdateLocale() {
		menuLabel.text = Language.Get ("PURCHASE_COINS");
	}
}
