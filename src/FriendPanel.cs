/*
 * One row of the friends list: it shows a friend's name, cut to 15 characters, and their picture,
 * plus an invite button. The button's text depends on whether the friend was already invited and
 * whether the invite reward limit is reached. Clicking sends a Facebook app request, and the
 * callback parses the JSON reply. When the reply lists at least one recipient, the callback
 * records the invite, saves irreplaceable data to the server and tells FriendsMenu so it can
 * refresh. Failures go to the shared ErrorMenu as FacebookError.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Facebook.MiniJSON;
using System.Linq;

public class FriendPanel : MonoBehaviour {
	private int index;
	public FBFriend fbFriend;

	// UI
	public RawImage iconSprite;
	public Text nameLabel, inviteButtonText;
	public Button inviteButton;

	public GameObject zenyIcon;

	/// <summary>
	/// The message is a localized format string with "&amp;#39;" turned into an apostrophe and the
	/// Update219 achievement's reward amount inserted; only exceptions thrown synchronously by
	/// AppRequest are caught here.
	/// </summary>
	public void OnInviteButtonClick()
	{
		AchievementConfig achievementConfig = AchievementCollection.achievementConfigs[AchievementConfigId.Update219];

		string[] recipientTostringArray = new string[] { fbFriend.id };

		try {
			FB.AppRequest(
				string.Format(Language.Get("SENT_COINS_DONT_WASTE").Replace("&#39;", "'"), GameUtil.FormatInteger(achievementConfig.zenyAmount)),
				recipientTostringArray,
				null,
				null,
				null,
				"",
				Language.Get("JOIN_ME_KONBINI_STORY"),
				OnInviteFriendCB
				);
		} catch(System.Exception exception) {
			MenuManager.Instance.errorMenu.ShowMenu(ErrorMsgType.FacebookError, exception.Message);
		}
	}

	/// <summary>
	/// A reply with an "error" key shows the raw reply text; a reply with neither "error" nor "to",
	/// or with an empty "to" list, changes nothing.
	/// </summary>
	void OnInviteFriendCB(FBResult result)
	{
		var dict = Json.Deserialize (result.Text) as Dictionary<string, object>;
		object data;

		if (dict.TryGetValue ("error", out data))
		{
			MenuManager.Instance.errorMenu.ShowMenu(ErrorMsgType.FacebookError, result.Text);
		}
		else if (dict.TryGetValue ("to", out data))
		{
			IEnumerable<object> invitedFriends = (IEnumerable<object>)data;

			if(invitedFriends.Count() > 0)
			{
				GameState.Instance.me.OnInvitedFriend(this.fbFriend.name);
				GameState.Instance.askedToOverwriteData = false;
				GameState.Instance.SaveDataToServer(SaveDataType.IRREPLACEABLE, true);
				MenuManager.Instance.friendsMenu.OnInvitedFriend(this.fbFriend.id);
			}
		}
	}

	/// <summary>
	/// The friend's name is the key into invitedFriends here and in UpdateLocale, so invited status
	/// is tracked by name, not by id.
	/// </summary>
	public void Init(FBFriend fbFriend)
	{
		this.fbFriend = fbFriend;
		this.transform.GetComponent<RectTransform>().localScale = new Vector3(1.0f, 1.0f, 1.0f);

		string name = string.Empty;

		if(fbFriend != null)
		{
			int length = fbFriend.name.Length;

			// The name is cut at 15 characters, e.g. a 20-character name keeps characters 0 to 14,
			// while a shorter name is shown whole.
			if(length > 15)
				length = 15;

			name = fbFriend.name.Substring(0, length);
		}

		nameLabel.text = name;

		if(GameState.Instance.me.invitedFriends.ContainsKey(fbFriend.name))
		{
			zenyIcon.SetActive(false);
			inviteButtonText.text = Language.Get("INVITED");
			inviteButtonText.GetComponent<RectTransform>().offsetMin = new Vector2(1f, 7.8f);
			inviteButtonText.alignment = TextAnchor.MiddleCenter;
		}
		else
		{
			// Not invited yet: under the reward limit the button shows "+reward" left-aligned
			// beside the zeny icon, its text pushed right to clear the icon; at the limit it shows
			// a centered "INVITE" with no icon.
			if(GameState.Instance.me.invitedFriends.Count < GameState.INVITE_FRIEND_REWARD_LIMIT)
			{
				zenyIcon.SetActive(true);
				inviteButtonText.text = "+" + GameState.INVITE_FRIEND_DIAMOND_REWARD;
				inviteButtonText.GetComponent<RectTransform>().offsetMin = new Vector2(35.8f, 7.8f);
				inviteButtonText.alignment = TextAnchor.MiddleLeft;
			}
			else
			{
				zenyIcon.SetActive(false);
				inviteButtonText.text = Language.Get("INVITE");
				inviteButtonText.GetComponent<RectTransform>().offsetMin = new Vector2(1f, 7.8f);
				inviteButtonText.alignment = TextAnchor.MiddleCenter;
			}
		}

		// Both loads target the same iconSprite, the fixed panel texture first and then the
		// friend's picture from pictureURL.
		GameState.Instance.loadTexture(iconSprite, "Materials/Panels/fbimage", true);
		GameState.Instance.loadTexture(iconSprite, fbFriend.pictureURL, false);
	}

	/// <summary>
	/// Only the localized states are rewritten; the "+reward" text is a number and needs no update.
	/// </summary>
	public void UpdateLocale()
	{
		if(GameState.Instance.me.invitedFriends.ContainsKey(fbFriend.name))
		{
			inviteButtonText.text = Language.Get("INVITED");
		}
		else if(GameState.Instance.me.invitedFriends.Count >= GameState.INVITE_FRIEND_REWARD_LIMIT)
		{
			inviteButtonText.text = Language.Get("INVITE");
		}
	}
}
