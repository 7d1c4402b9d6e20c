/*
 * Friends menu that builds one FriendPanel per invitable friend, up to 120, and keeps an "invited
 * n/limit" header. Init must run first: it creates the panel dictionary and shows the loading
 * label. InitInvitableFriendsPanel then fills the panels once. After a successful invite,
 * FriendPanel calls OnInvitedFriend, which refreshes one panel, or all of them when the reward
 * limit is first reached, and then fires OnInvitedFriendCBFunc.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Facebook.MiniJSON;

public class FriendsMenu : Menu {
	private const int DISPLAY_FRIEND_LIMIT = 120;
	/// <summary>
	/// Capped invited count as of the last refresh, compared in OnInvitedFriend to detect the
	/// moment the limit is reached.
	/// </summary>
	private int currentlyInvitedFriend;

	// UI
	public GameObject inviteScrollPanel, friendPanelPrefab;
	public Text inviteFriendsLabel, loadingInviteLabel, titleLabel;
	public InputField searchFriendInput;
	public Text searchFriendLabel;

	private Dictionary<string, FriendPanel> friendPanels;

	public delegate void OnInvitedFriendCB();
	public OnInvitedFriendCB OnInvitedFriendCBFunc;
	
	public class FriendPanelData
	{
		public FBFriend fbFriend;
	}

	public void Init()
	{
		friendPanels = new Dictionary<string, FriendPanel>();

		inviteScrollPanel.SetActive(false);
		inviteFriendsLabel.gameObject.SetActive(false);
		loadingInviteLabel.gameObject.SetActive(true);

		base.Init();
	}

	public void InitInvitableFriendsPanel(Dictionary<string, FBFriend> invitableFriends)
	{
		// A second call is ignored even with a different friend list; an empty list leaves Count
		// at 0, so a later call can still fill the panels.
		if(friendPanels.Count > 0)
		{
			// Already has data, skip populating data
			return;
		}

		inviteScrollPanel.SetActive(true);
		inviteFriendsLabel.gameObject.SetActive(true);
		loadingInviteLabel.gameObject.SetActive(false);

		int index = 0;

		foreach(KeyValuePair<string, FBFriend> fbFriendPair in invitableFriends)
		{
			FriendPanel friendPanel;

			// The first friend reuses the prefab object itself, which is already under the scroll
			// panel, so the prefab becomes a live row; later friends are cloned and parented to
			// the scroll panel.
			if(index == 0)
			{
				friendPanel = friendPanelPrefab.GetComponent<FriendPanel>();
			}
			else
			{
				GameObject obj = Object.Instantiate(friendPanelPrefab);
				friendPanel = obj.GetComponent<FriendPanel>();
				friendPanel.transform.SetParent(inviteScrollPanel.transform);
			}

			friendPanel.Init(fbFriendPair.Value);
			friendPanels.Add(fbFriendPair.Key, friendPanel);

			index++;

			// index counts panels added, so the loop stops after the 120th friend, and the rest
			// are never shown or searchable.
			if(index >= DISPLAY_FRIEND_LIMIT)
			{
				break;
			}
		}

		int invitedFriendCount = GameState.Instance.me.invitedFriends.Count;

		// The shown count is capped, e.g. with a limit of 10 and 12 invites the header reads
		// "(10/10)".
		if(invitedFriendCount > GameState.INVITE_FRIEND_REWARD_LIMIT)
			invitedFriendCount = GameState.INVITE_FRIEND_REWARD_LIMIT;

		currentlyInvitedFriend = invitedFriendCount;
		this.inviteFriendsLabel.text = Language.Get("INVITE_FRIENDS") + " (" + invitedFriendCount + "/" + GameState.INVITE_FRIEND_REWARD_LIMIT + ")";
	}

	/// <summary>
	/// friendId must be a key of friendPanels, and FriendPanel passes fbFriend.id, so the
	/// invitableFriends keys must be friend ids.
	/// </summary>
	public void OnInvitedFriend(string friendId)
	{
		int invitedFriendCount = GameState.Instance.me.invitedFriends.Count;

		if(invitedFriendCount > GameState.INVITE_FRIEND_REWARD_LIMIT)
			invitedFriendCount = GameState.INVITE_FRIEND_REWARD_LIMIT;

		this.inviteFriendsLabel.text = Language.Get("INVITE_FRIENDS") + " (" + invitedFriendCount + "/" + GameState.INVITE_FRIEND_REWARD_LIMIT + ")";

		// Reaching the limit switches every uninvited panel from "+reward" to "INVITE", so all
		// panels are rebuilt. With a limit of 10, going from 9 to 10 refreshes all panels, while
		// going from 10 to 10 refreshes only the invited one.
		if(currentlyInvitedFriend < invitedFriendCount && invitedFriendCount == GameState.INVITE_FRIEND_REWARD_LIMIT)
		{
			// Update all friend panels
			foreach(KeyValuePair<string, FriendPanel> fbFriendPair in friendPanels)
			{
				fbFriendPair.Value.Init(fbFriendPair.Value.fbFriend);
			}
		}
		else
		{
			friendPanels[friendId].Init(friendPanels[friendId].fbFriend);
		}

		currentlyInvitedFriend = invitedFriendCount;

		if(OnInvitedFriendCBFunc != null)
			OnInvitedFriendCBFunc();
	}

	public void OnCloseClick()
	{
		CloseMenu();
	}

	public void OnSearchFriendTextChanged()
	{
		// The match is a case-insensitive substring test; an empty or all-space query matches at
		// index 0, so every panel is shown.
		string searchName = searchFriendInput.text.Trim().ToLower();

		foreach(KeyValuePair<string, FriendPanel> fbFriendPair in friendPanels)
		{
			int index = fbFriendPair.Value.fbFriend.name.ToLower().IndexOf(searchName);

			if(index > -1)
			{
				fbFriendPair.Value.gameObject.SetActive(true);
			}
			else
			{
				fbFriendPair.Value.gameObject.SetActive(false);
			}
		}
	}

	public void UpdateLocale()
	{
		this.loadingInviteLabel.text = Language.Get("LOADING") + "...";
		this.titleLabel.text = Language.Get("FRIENDS");
		
		// friendPanels is null until Init runs, so before that only the plain labels are
		// localized.
		if(null != this.friendPanels)
		{
			foreach(KeyValuePair<string, FriendPanel> fbFriendPair in friendPanels)
			{
				fbFriendPair.Value.UpdateLocale();
			}

			int invitedFriendCount = GameState.Instance.me.invitedFriends.Count;

			if(invitedFriendCount > GameState.INVITE_FRIEND_REWARD_LIMIT)
				invitedFriendCount = GameState.INVITE_FRIEND_REWARD_LIMIT;
			
			this.inviteFriendsLabel.text = Language.Get("INVITE_FRIENDS") + " (" + invitedFriendCount + "/" + GameState.INVITE_FRIEND_REWARD_LIMIT + ")";
		}

		searchFriendLabel.text = Language.Get("ENTER_A_NAME");
	}
}
