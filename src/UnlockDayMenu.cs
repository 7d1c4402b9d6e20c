/*
 * Roadblock dialog for unlocking a group of stages, by spending diamonds, playing a stage or
 * asking friends for help. Up to three friend avatars show the ids stored for this roadblock.
 * Asking for help first checks connectivity, then opens a Facebook app request that takes the
 * stored ids as filters. Its callback sends an inbox message through the game server to each
 * recipient. Without a Facebook login, the help button is swapped for a connect button.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using Facebook;
using SimpleJSON;

public class UnlockDayMenu : Menu {

	public Button unlockButton;
	public Button playButton;
	public Button getHelpButton;
	public Button connectButton;
	public Button continueButton;

	public Text getHelpButtonText;
	public Text connectButtonText;
	public Text continueButtonText;
	public Text titleLabel;
	public Text descriptionLabel;
	public Text unlockLabel;
	public Text playLabel;

	public RawImage[] sprites;

	/// <summary>
	/// Roadblock id set by ShowMenu; every later button action reads it, so ShowMenu must run
	/// before any of them.
	/// </summary>
	private int friendRoadBlockId;

	public void ShowMenu(int friendRoadBlockId) {
		this.friendRoadBlockId = friendRoadBlockId;

		UpdateMenu ();

		base.ShowMenu ();
	}

	public void UpdateMenu() {
		continueButton.gameObject.SetActive (false);

		if (FB.IsLoggedIn) {
			getHelpButton.gameObject.SetActive (true);
			connectButton.gameObject.SetActive (false);
		} else {
			getHelpButton.gameObject.SetActive (false);
			connectButton.gameObject.SetActive (true);
		}

		List<string> friendIds = GameState.Instance.me.GetRoadBlockData (friendRoadBlockId);

		// There are exactly three avatar slots: slot i shows friendIds[i] when that entry exists
		// and is hidden otherwise, so two ids hide the third slot.
		for (int i = 0; i < 3; i++) {
			RawImage s = sprites [i];

			if (friendIds != null && i >= 0 && i < friendIds.Count) {
				// A cached texture lets the picture show at once. Otherwise a placeholder is set
				// and, when logged in, the remote picture is requested. Entries equal to "pass"
				// that have no cached texture get no picture load.
				if (GameState.Instance.textures.ContainsKey (friendIds [i])) {
					s.gameObject.SetActive (true);
					GameState.Instance.loadTexture (s, GameState.Instance.installedFriends [friendIds [i]].pictureURL, false);
				} else if(!friendIds [i].Equals("pass")) {
					GameState.Instance.loadTexture (s, "Materials/Panels/fbimage", true);

					if (FB.IsLoggedIn) {
						GameState.Instance.loadTexture (s, GameState.Instance.installedFriends [friendIds [i]].pictureURL, false);
					}
				}
			} else {
				s.gameObject.SetActive (false);
			}
		}
	}

	public void OnUnlockClick() {
		// A player below the unlock cost is sent to buy diamonds; otherwise confirmation is
		// requested with the roadblock id.
		if (GameState.Instance.me.diamond < GameState.UNLOCK_DAY_DIAMOND_COST) {
			MenuManager.Instance.purchaseDiamondMenu.ShowMenu ();
		} else {
			MenuManager.Instance.confirmMenu.ShowMenu (ConfirmMenuType.ConfirmUnlockDay, friendRoadBlockId, true);
		}
	}

	public void OnPlayClick() {
		MenuManager.Instance.dayMenu.ShowMenu (DayCollection.roadblockUnlockDays [friendRoadBlockId]);
	}

	public void OnCloseClick() {
		CloseMenu ();
	}

	public void OnConnectClick() {
		MenuManager.Instance.BlockerHideAll (true, true);
		GameState.Instance.LoginToFacebook (null);
	}

	public void UpdateLocale() {
		titleLabel.text = Language.Get ("UNLOCK_STAGES");
		descriptionLabel.text = Language.Get ("THINGS_GETTING_BUSIER");
		getHelpButtonText.text = Language.Get ("GET_HELP");
		connectButtonText.text = Language.Get ("CONNECT");
		continueButtonText.text = Language.Get ("NEXT");
		unlockLabel.text = Language.Get ("UNLOCK");
		playLabel.text = Language.Get ("PLAY");
	}

	public void OnGetHelpClick() {
		GameState.Instance.CheckInternetConnection (DoGetHelpClick, null, null, GameState.Instance.OnNoInternet);
	}

	public void DoGetHelpClick() {
		List<string> friendIds = GameState.Instance.me.GetRoadBlockData (friendRoadBlockId);
		// The stored ids are passed as the request's filters argument; with no roadblock data, an
		// empty array is passed.
		string[] filters = new string[0];

		if (friendIds != null) {
			filters = friendIds.ToArray ();
		}

		// Exceptions from the SDK call are shown in the error menu rather than escaping the click
		// handler.
		try {
			FB.AppRequest(
				Language.Get ("HELP_UNLOCK_STAGE"),
				null,
				null,
				filters,
				null,
				null,
				Language.Get ("I_NEED_YOUR_HELP"),
				OnRequestRoadBlockHelpCB);
		} catch(System.Exception ex) {
			MenuManager.Instance.errorMenu.ShowMenu (ErrorMsgType.FacebookError, ex.Message);
		}
	}

	private void OnRequestRoadBlockHelpCB(FBResult result) {
		JSONNode data = JSON.Parse(result.Text);

		// The response text is parsed as JSON. An error key is ignored, and each recipient id
		// listed under "to" gets its own help message.
		if (data ["error"] != null) {
			//error
		} else if (data ["to"] != null) {
			JSONArray friendIds = data ["to"].AsArray;
			int len = friendIds.Count;

			for (var i = 0; i < len; i++) {
				SendRequestHelpMessage ((string) friendIds[i]);
			}
		}
	}

	public void OnNoInternet() {
		MenuManager.Instance.errorMenu.ShowMenu (ErrorMsgType.ConnectionTimeout, null);
	}

    private void SendRequestHelpMessage(string friendId) {
        WWWForm requestForm = new WWWForm ();

        requestForm.AddField ("sender_id", GameState.Instance.me.portalId);
        requestForm.AddField ("receiver_id", friendId);
        requestForm.AddField ("message_type", (int)MessageType.RequestUnlockDay);
        // The current unlockedDay is sent as the message data.
        requestForm.AddField ("data", GameState.Instance.me.unlockedDay);

        NetworkManager.CallServerPost ("inbox/send", requestForm, SendRequestHelpMessageCB, null);
    }

    private void SendRequestHelpMessageCB(string res) {
        // BlockerHideAll(false, true) is called on every reply before the error check, so with
        // several recipients it runs once per reply.
        MenuManager.Instance.BlockerHideAll (false, true);

        JSONNode data = JSON.Parse(res);

        string error = NetworkManager.CheckError (data);

        if (error != null) {
            MenuManager.Instance.errorMenu.ShowMenu (ErrorMsgType.ServerError, error);
        }
    }
}
