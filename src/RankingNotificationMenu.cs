/*
 * Pops up a notice when the player's ranking drops or rises. It fills the title and description
 * from localized templates, using the name of the friend or NPC involved. It then clears the
 * matching GameState flag so the notice is not raised again. A caller can set OnMenuCloseFunc to
 * run after the close animation finishes. SetPicture loads the avatar separately: installed
 * friends get their Graph profile picture, and NPCs get a local sprite resource.
 */
using Mathos.Parser;
using UnityEngine;
using UnityEngine.UI;
using System.Numerics;
using Facebook;
using SimpleJSON;

public class RankingNotificationMenu : Menu {
	/// <summary>
	/// Optional callback invoked once the close animation completes; when null, nothing extra runs.
	/// </summary>
	public OnMenuClose OnMenuCloseFunc = null;

	public Text menuLabel;
	public Text descriptionLabel;
	public Text nextButtonText;
	public Button nextButton;

	public RawImage spriteTexture;

	public delegate void OnMenuClose();

	/// <summary>
	/// An id that matches neither an installed friend nor an NPC config leaves the current texture
	/// as it was.
	/// </summary>
	public void SetPicture(string friendId) {
		if (GameState.Instance.installedFriends.ContainsKey (friendId)) {
			GameState.Instance.loadTexture (this.spriteTexture, "https://graph.facebook.com/" + friendId + "/picture?width=331&height=331", false);
		} else if(NpcCollection.npcConfigs.ContainsKey(friendId)) {
			NpcConfig npcConfig = NpcCollection.npcConfigs [friendId];

			GameState.Instance.loadTexture (this.spriteTexture, npcConfig.spriteName, true);
		}
	}

	public void ShowMenu(RankingNotificationType rankingNotificationType) {
		if (rankingNotificationType == RankingNotificationType.RankingDropped) {
			GameState.Instance.isRankingDropped = false;

			if(GameState.Instance.overtookByFriendId != null && GameState.Instance.overtookByFriendId != string.Empty) {
				menuLabel.text = Language.Get ("RANKING_DROPPED") + "!";
				// The overtaking id is looked up only in installedFriends here, so it is expected
				// to be a friend key rather than an NPC.
				descriptionLabel.text = string.Format (Language.Get ("RANKING_DROPPED_DESCRIPTION"), GameState.Instance.installedFriends[GameState.Instance.overtookByFriendId].name);
			}
		} else {
			GameState.Instance.isRankingIncreased = false;

			//could be friend or NPC
			if(GameState.Instance.playerOvertakeFriendId != null && GameState.Instance.playerOvertakeFriendId != string.Empty) {
				menuLabel.text = Language.Get ("RANKING_INCREASED") + "!";

				string name = string.Empty;

				// Friends are checked before NPCs. If neither has the id, the name stays empty and
				// the template is formatted with an empty string.
				if(GameState.Instance.installedFriends.ContainsKey (GameState.Instance.playerOvertakeFriendId)) {
					name = GameState.Instance.installedFriends[GameState.Instance.playerOvertakeFriendId].name;
				} else if(NpcCollection.npcConfigs.ContainsKey(GameState.Instance.playerOvertakeFriendId)) {
					name = NpcCollection.npcConfigs[GameState.Instance.playerOvertakeFriendId].name;
				}

				descriptionLabel.text = string.Format (Language.Get ("RANKING_INCREASED_DESCRIPTION"), name);
			}
		}

		base.ShowMenu ();
	}

	public void OnCloseClick() {
		CloseMenu ();
	}

	override protected void onCloseMenuAnimationComplete () {
		base.onCloseMenuAnimationComplete ();

		if (OnMenuCloseFunc != null) {
			OnMenuCloseFunc ();
		}
	}

	public void UpdateLocale() {
		nextButtonText.text = Language.Get ("NEXT");
	}
}
