/*
 * Stands in for the Calbevia ("Gn") portal SDK: a plain local portal. Open shows the portal and,
 * with no token yet, logs in the local account (env CALBEVIA_ACCOUNT, default "player"; the token is
 * derived from it) and calls OnLoginFunc on the frame loop. RetrieveServerData loads the portal
 * data (notify count = rewards waiting) and calls OnRetrieveServerData. The free-gcoins page lets
 * the player claim the rewards the game set redeemable (OnClaimRewardFunc per reward). While the
 * portal is open, its screen takes a promo code (checked against promo-codes.json, each code's amount
 * and unit go to OnClaimPromoCodeFunc) and logs in with Facebook through the Facebook stand-in
 * (OnCalbeviaFBLoginFunc). Its purchases stay unpaid: OnPurchaseFunc is never called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;

public enum GnDisplayMode
{
	Portrait,
	Landscape
}

public enum GnLanguageId
{
	EN,
	JA,
	ZH_TW,
	ZH_CN,
	ES,
	ID
}

public enum GnLoadDataStatus
{
	NotLoaded,
	Loaded
}

public class Calbevia : MonoBehaviour
{
	static Calbevia instance;

	public Action OnLoginFunc;
	public Action OnRetrieveServerData;
	public Action OnCloseFunc;
	public Action OnUserNotFoundErrorFunc;
	public Action OnCalbeviaFBLoginFunc;
	public Action<int> OnClaimRewardFunc;
	public Action<int> OnNotifyCountUpdateFunc;
	public Action<int, string> OnPurchaseFunc;
	public Action<int, string> OnClaimPromoCodeFunc;

	public string token;
	public bool isOpen;
	public bool isLoginThisSession;
	public int notifyCount;
	public GnLoadDataStatus loadServerDataStatus;
	public GnPanelMain pnlMain;
	public GnPanelMessage pnlMessage;

	readonly List<int> redeemableRewards = new List<int>();

	public static Calbevia Instance
	{
		get {
			if (instance == null) {
				GameObject go = new GameObject("Calbevia");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<Calbevia>();
				instance.pnlMain = new GnPanelMain(instance);
				instance.pnlMessage = new GnPanelMessage();
			}
			return instance;
		}
	}

	public void Init(GnDisplayMode mode, string version)
	{
		Debug.Log("Calbevia: init " + mode + ", game version " + version);
	}

	public void UpdateLocale(GnLanguageId languageId)
	{
		Debug.Log("Calbevia: language " + languageId);
	}

	public void Open()
	{
		isOpen = true;
		Debug.Log("Calbevia: portal open");
		if (string.IsNullOrEmpty(token)) {
			ServiceLoop.Later(() => {
				string account = Environment.GetEnvironmentVariable("CALBEVIA_ACCOUNT");
				token = "local-" + (string.IsNullOrEmpty(account) ? "player" : account);
				isLoginThisSession = true;
				Debug.Log("Calbevia: logged in, token " + token);
				if (OnLoginFunc != null) OnLoginFunc();
			});
		}
	}

	public void Close()
	{
		isOpen = false;
		Debug.Log("Calbevia: portal closed");
		if (OnCloseFunc != null) OnCloseFunc();
	}

	public void RetrieveServerData(Action onRetrieved)
	{
		ServiceLoop.Later(() => {
			loadServerDataStatus = GnLoadDataStatus.Loaded;
			UpdateNotifyCount();
			if (onRetrieved != null) onRetrieved();
			if (OnRetrieveServerData != null) OnRetrieveServerData();
		});
	}

	public void SetRedeemableReward(List<int> rewardIds)
	{
		foreach (int id in rewardIds) {
			if (!redeemableRewards.Contains(id)) redeemableRewards.Add(id);
		}
		UpdateNotifyCount();
	}

	void UpdateNotifyCount()
	{
		notifyCount = redeemableRewards.Count;
		if (OnNotifyCountUpdateFunc != null) OnNotifyCountUpdateFunc(notifyCount);
	}

	// The free-gcoins page: a logged-in player claims every reward waiting there.
	internal void ClaimRewards()
	{
		if (string.IsNullOrEmpty(token)) {
			return;
		}
		List<int> claimed = new List<int>(redeemableRewards);
		redeemableRewards.Clear();
		UpdateNotifyCount();
		ServiceLoop.Later(() => {
			foreach (int id in claimed) {
				Debug.Log("Calbevia: reward " + id + " claimed");
				if (OnClaimRewardFunc != null) OnClaimRewardFunc(id);
			}
		});
	}

	// The portal screen's promo code box (a logged-in player).
	public void ClaimPromoCode(string code)
	{
		if (!isOpen || string.IsNullOrEmpty(token)) {
			Debug.Log("Calbevia: the portal is not open");
			return;
		}
		JsonObject codes = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Calbevia", "promo-codes.json"))).AsObject();
		JsonNode promo = codes[code];
		if (promo == null) {
			Debug.Log("Calbevia: promo code " + code + " is not valid");
			return;
		}
		Debug.Log("Calbevia: promo code " + code + " gives " + promo["amount"] + " " + promo["unit"]);
		ServiceLoop.Later(() => {
			if (OnClaimPromoCodeFunc != null) OnClaimPromoCodeFunc((int) promo["amount"], (string) promo["unit"]);
		});
	}

	// The portal screen's Facebook button.
	public void LoginWithFacebook()
	{
		if (!isOpen) {
			Debug.Log("Calbevia: the portal is not open");
			return;
		}
		FB.Login("public_profile,user_friends", result => {
			if (OnCalbeviaFBLoginFunc != null) OnCalbeviaFBLoginFunc();
		});
	}
}

public class GnPanelMain
{
	readonly Calbevia portal;

	public GnPanelMain(Calbevia portal)
	{
		this.portal = portal;
	}

	public void DisplayGames()
	{
		Debug.Log("Calbevia: games page");
	}

	public void DisplayFreeGcoins()
	{
		Debug.Log("Calbevia: free gcoins page");
		portal.ClaimRewards();
	}
}

public class GnPanelMessage
{
	public void DisplayLoginSuccessMessage()
	{
		Debug.Log("Calbevia: login success message");
	}
}
