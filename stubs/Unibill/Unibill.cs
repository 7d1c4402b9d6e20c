/*
 * Stands in for Unibill (in-app billing). It answers unpaid: Initialise makes the biller ready,
 * every purchase fails (onPurchaseFailed on the frame loop) and purchase counts are 0. Nothing
 * here completes a purchase.
 */
using System;
using UnityEngine;

public enum UnibillState
{
	SUCCESS
}

public class PurchasableItem
{
	public PurchasableItem(string id)
	{
		Id = id;
		name = id;
	}

	public string Id { get; private set; }
	public string name { get; private set; }
}

public class PurchaseEvent
{
	public PurchasableItem PurchasedItem { get; private set; }
	public string Receipt { get; private set; }
}

public static class Unibiller
{
	public static event Action<UnibillState> onBillerReady;
	public static event Action<bool> onTransactionsRestored;
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;

	public static bool Initialised { get; private set; }

	public static void Initialise()
	{
		ServiceLoop.Later(() => {
			Initialised = true;
			Debug.Log("Unibill: ready (no payments here)");
			if (onBillerReady != null) onBillerReady(UnibillState.SUCCESS);
		});
	}

	public static void initiatePurchase(string itemId, string developerPayload)
	{
		Debug.Log("Unibill: purchase of " + itemId + " failed: no billing here");
		ServiceLoop.Later(() => {
			if (onPurchaseFailed != null) onPurchaseFailed(new PurchasableItem(itemId));
		});
	}

	public static int GetPurchaseCount(string itemId)
	{
		return 0;
	}
}
