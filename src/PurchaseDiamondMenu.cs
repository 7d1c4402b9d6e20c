/*
 * The diamond shop. Init lists the packs in the order of IAPCollection's keys and writes each
 * pack's amount and price at the same index, so a buy button's index picks its pack. ShowMenu
 * shows the invited-friends count and the remove-ads offer, which is hidden once ads are removed.
 * The invite button hands off to a callback set from outside.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class PurchaseDiamondMenu : Menu {
	public delegate void DoFriendsButtonClick();
	public DoFriendsButtonClick DoFriendsButtonClickFunc;

	public Text menuLabel;
	public Text[] diamondAmountLabels;		// one per diamond pack, in IAPCollection order
	public Text[] priceLabels;
	public Text adsLabel;
	public Button removeAdsButton;
	public Text removeAdsButtonText;
	public Text inviteFriendsButtonText;
	public Text invitedFriendsCountLabel;

	/// <summary>
	/// Pack ids in the order Init read them. OnBuyClick indexes this list, so it must match the
	/// label order.
	/// </summary>
	private List<IAPConfigId> iapConfigIds;

	public override void Init() {
		iapConfigIds = new List<IAPConfigId> (IAPCollection.iapConfigs.Keys);

		// Stops at the shorter of the pack list and the amount labels.
		for (int i = 0; i < iapConfigIds.Count && i < diamondAmountLabels.Length; i++) {
			IAPConfig iapConfig = IAPCollection.iapConfigs [iapConfigIds [i]];
			diamondAmountLabels [i].text = GameUtil.FormatInteger (iapConfig.diamondValue);
			priceLabels [i].text = "USD " + iapConfig.usdPrice;
		}

		base.Init ();
	}

	public override void ShowMenu() {
		// Caps the shown count at the reward limit: with a limit of 5, 7 invited friends show as
		// (5/5).
		int invitedFriendCount = GameState.Instance.me.invitedFriends.Count;
		if (invitedFriendCount > GameState.INVITE_FRIEND_REWARD_LIMIT)
			invitedFriendCount = GameState.INVITE_FRIEND_REWARD_LIMIT;
		invitedFriendsCountLabel.text = "(" + invitedFriendCount + "/" + GameState.INVITE_FRIEND_REWARD_LIMIT + ")";
		UpdateRemoveAdsButton ();

		base.ShowMenu ();
	}

	// index: the pack's place in the list (0 = first); the store answers through IAPManager.OnPurchasedFunc
	public void OnBuyClick(int index) {
		IAPManager.Instance.PurchaseItem (IAPCollection.iapConfigs [iapConfigIds [index]].itemId);
	}

	public void OnRemoveAdsClick() {
		MenuManager.Instance.removeAdsMenu.ShowMenu ();
	}

	public void OnInviteFriendsClick() {
		// Does nothing when no callback is set. Otherwise the blocker goes up before the callback
		// runs.
		if (DoFriendsButtonClickFunc != null) {
			MenuManager.Instance.BlockerHideAll (true, true);
			DoFriendsButtonClickFunc ();
		}
	}

	public void OnCloseClick() {
		CloseMenu ();
	}

	public void UpdateRemoveAdsButton() {
		removeAdsButton.gameObject.SetActive (!GameState.Instance.me.hasRemovedAds);
		UpdateAdsLabel ();
	}

	public void UpdateAdsLabel() {
		adsLabel.gameObject.SetActive (!GameState.Instance.me.hasRemovedAds);
	}

	public override void UpdateLocale() {
		menuLabel.text = Language.Get ("DIAMOND");
		adsLabel.text = Language.Get ("REMOVE_ADS_DESC");
		removeAdsButtonText.text = Language.Get ("REMOVE_ADS");
		inviteFriendsButtonText.text = Language.Get ("INVITE_FRIENDS");
	}
}
