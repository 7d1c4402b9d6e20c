/*
 * Wraps Unibiller purchasing in a scene-persistent singleton that reports readiness and purchases
 * through two assignable callbacks. Init either subscribes to the biller events and starts
 * initialisation, or calls the ready callback directly when the biller is already set up. For each
 * completed purchase the item id goes to OnPurchasedFunc first. Some receipts are then parsed,
 * logged to analytics and posted to the server by SaveTransaction, whose reply is handled in
 * SaveTransactionCB.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class IAPManager : MonoBehaviour {
	private static IAPManager _instance;

	public delegate void OnBillerReadyCB();
	public OnBillerReadyCB OnBillerReadyCBFunc;

	public delegate void OnPurchased(string itemId);
	public OnPurchased OnPurchasedFunc;

	/// <summary>
	/// Only the first instance to wake becomes the static instance and is kept across scene loads.
	/// </summary>
	void Awake() {
		if (_instance == null) {
			_instance = this;
			DontDestroyOnLoad(this);
		}
	}

	/// <summary>
	/// OnBillerReadyCBFunc should be assigned before calling this, because on both paths it is the
	/// only way readiness is reported. If the inventory resource is missing, this object is
	/// disabled and nothing is subscribed.
	/// </summary>
	public void Init() {		
		if (!Unibiller.Initialised) {
			if (Resources.Load("unibillInventory.json") == null) {
				Debug.LogError("You must define your purchasable inventory within the inventory editor!");
				gameObject.SetActive(false);
				return;
			}

			Unibiller.onBillerReady += onBillerReady;
			Unibiller.onTransactionsRestored += onTransactionsRestored;
			Unibiller.onPurchaseCancelled += onCancelled;
			Unibiller.onPurchaseFailed += onFailed;
			Unibiller.onPurchaseCompleteEvent += onPurchased;
			Unibiller.Initialise();
		}
		else {
			// if already initialized
			if (OnBillerReadyCBFunc != null) {
				OnBillerReadyCBFunc();
			}			
		}
	}

	/// <summary>
	/// If Awake hasn't set the instance yet, it is found in the scene and marked to persist. It
	/// returns null when no IAPManager exists.
	/// </summary>
	public static IAPManager Instance {
		get {
			if (_instance == null) {
				_instance = GameObject.FindObjectOfType<IAPManager> ();
				
				//Tell unity not to destroy this object when loading a new scene!
				if (_instance != null) {
					DontDestroyOnLoad(_instance.gameObject);
				}
			}
			
			return _instance;
		}
	}

	public void PurchaseItem(string itemId) {		
		Unibiller.initiatePurchase(itemId, string.Empty);
	}

	/// <summary>
	/// Returns true as soon as any configured item has a purchase count above zero.
	/// </summary>
	public bool HasMadePurchase() {
		foreach (KeyValuePair<IAPConfigId, IAPConfig> iapConfigEntry in IAPCollection.iapConfigs) {
			if (Unibiller.GetPurchaseCount(iapConfigEntry.Value.itemId) > 0) {
				return true;
			}
		}

		return false;
	}

	private void onBillerReady(UnibillState state) {
		if (OnBillerReadyCBFunc != null) {
			OnBillerReadyCBFunc ();
		}
	}

	private void onTransactionsRestored(bool success) {
	}

	/// <summary>
	/// OnPurchasedFunc runs before the receipt is examined, so the item is reported even when the
	/// steps below are skipped.
	/// </summary>
	private void onPurchased(PurchaseEvent e) {
		Debug.Log ("PURCHASED: " + e.PurchasedItem.Id);

		if (OnPurchasedFunc != null) {
			OnPurchasedFunc (e.PurchasedItem.Id);
		}

		JSONNode receiptObj = JSON.Parse(e.Receipt);

		// The server and analytics steps run only for receipts with a "json" field, a non-null
		// access token, and when not running as the Amazon build.
		if (receiptObj["json"] != null && GameState.Instance.me.syderexAccessToken != null && !GameState.Instance.isAmazon) {
			JSONNode receiptJsonObj = JSON.Parse((string)receiptObj["json"]);
			string orderId = (string)receiptJsonObj["orderId"];
			string packageName = (string)receiptJsonObj["packageName"];
			string productId = e.PurchasedItem.Id;
			string purchaseState = (string)receiptJsonObj["purchaseState"];
			string purchaseTime = (string)receiptJsonObj["purchaseTime"];
			string purchaseToken = (string)receiptJsonObj["purchaseToken"];

			IAPConfigId iapConfigId = IAPCollection.GetIAPConfigId(productId);
			IAPConfig iapConfig = IAPCollection.iapConfigs[iapConfigId];
			SA_Singleton<AndroidGoogleAnalytics>.instance.CreateTransaction(orderId, "Google App Store", (float)iapConfig.usdPrice, 0f, 0f, "USD");			
			SA_Singleton<AndroidGoogleAnalytics>.instance.CreateItem(orderId, e.PurchasedItem.name, e.PurchasedItem.Id, "Diamonds", (float)iapConfig.usdPrice, 1, "USD");

			SaveTransaction(orderId, packageName, productId, purchaseState, purchaseTime, purchaseToken);

			// The user flag is set and pushed to the server only for the first recorded purchase.
			if (!GameState.Instance.me.hasMadePurchase) {
				GameState.Instance.me.SetHasMadePurchase(true);
				GameState.Instance.SaveDataToServer(SaveDataType.USER, true);
			}
		}
	}

	public void SaveTransaction(string orderId, string packageName, string productId, string purchaseState, string purchaseTime, string purchaseToken) {
		// When the link platform isn't "facebook", an empty or null access token cancels the post.
		// When it is "facebook", the post goes ahead and simply omits the token field.
		if (GameState.Instance.linkPlatform != "facebook") {		
			if (GameState.Instance.me.syderexAccessToken == null || GameState.Instance.me.syderexAccessToken == string.Empty) {
				return;
			}
		}		

		WWWForm form = new WWWForm();

		form.AddField("link_platform", GameState.Instance.linkPlatform);
		form.AddField("link_id", GameState.Instance.linkId);
		if (GameState.Instance.me.syderexAccessToken != null && GameState.Instance.me.syderexAccessToken != string.Empty) {
			form.AddField("token", GameState.Instance.me.syderexAccessToken);
		}
		form.AddField("OrderId", orderId);		
		form.AddField("PackageName", packageName);
		form.AddField("ProductId", productId);
		form.AddField("PurchaseStatus", purchaseState);
		form.AddField("PurchaseTime", purchaseTime);
		form.AddField("PurchaseToken", purchaseToken);

		// The request is asynchronous, so the Unity Analytics transaction below is recorded
		// without waiting for the server's reply.
		NetworkManager.CallServerPost("transaction", form, SaveTransactionCB, null);

		IAPConfigId iapConfigId = IAPCollection.GetIAPConfigId(productId);
		IAPConfig iapConfig = IAPCollection.iapConfigs[iapConfigId];
		UnityEngine.Cloud.Analytics.UnityAnalytics.Transaction(iapConfig.itemId,
		                                                       iapConfig.usdPrice,
		                                                       "USD",
		                                                       orderId,
		                                                       null
		                                                       );
	}
	
	/// <summary>
	/// Hides all menu blockers before parsing, so the UI is released even when the reply contains
	/// an error.
	/// </summary>
	private void SaveTransactionCB(string res) {
		MenuManager.Instance.BlockerHideAll(false, true);
		
		JSONNode resJsonObj = JSON.Parse(res);
		NetworkManager.CheckError(resJsonObj);
	}
	
	private void onCancelled(PurchasableItem item) {
	}

	private void onFailed(PurchasableItem item) {
	}
}
