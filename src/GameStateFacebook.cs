/*
 * Handles the reply to the Graph request for the player's profile and friends. A reply that comes
 * after the timeout is ignored, and a failed reply shows an error menu. Otherwise the reply fills
 * the player's portal fields and the two friend tables, moves the ranking entry to the new id, and
 * calls the login and friends callbacks. It shares isCallingFBApi with the timeout path, whose
 * pending onFBApiTimeout call it cancels first.
 */
using SimpleJSON;

public partial class GameState
{
	// reply of the Graph request of RetrieveFBDataAndFriends: the player's profile, friends who play, friends to invite
	private void RetrieveFBDataAndFriendsCB(FBResult result)
	{
		CancelInvoke("onFBApiTimeout");
		if (!isCallingFBApi) {	// already timed out
			return;
		}
		isCallingFBApi = false;

		MenuManager.Instance.BlockerHideAll(false, true);

		// On an error the method stops here, so the player fields, friend tables, ranking and
		// isLoadedFBData stay as they were.
		if (result.Error != null) {
			MenuManager.Instance.errorMenu.ShowMenu(ErrorMsgType.FacebookError, result.Error);
			return;
		}

		JSONNode jsonData = JSON.Parse(result.Text);

		me.portalId = jsonData["id"];
		me.portalName = jsonData["name"];
		me.portalGender = jsonData["gender"];
		me.portalEmail = jsonData["email"];
		me.portalPictureURL = jsonData["picture"]["data"]["url"];
		me.businessToken = jsonData["token_for_business"];

		installedFriends.Clear();
		if (jsonData["friends"]["data"] != null) {
			JSONArray friends = jsonData["friends"]["data"].AsArray;
			for (int a = 0, length = friends.Count; a < length; a++) {
				if (friends[a]["installed"].AsBool) {
					installedFriends[friends[a]["id"]] = new FBFriend(friends[a]);
				}
			}
		}

		invitableFriends.Clear();
		if (jsonData["invitable_friends"]["data"] != null) {
			JSONArray invitables = jsonData["invitable_friends"]["data"].AsArray;
			for (int a = 0, length = invitables.Count; a < length; a++) {
				invitableFriends[invitables[a]["id"]] = new FBFriend(invitables[a]);
			}
		}

		// the ranking moves from the temporary id to the Facebook id
		if (me.rankingPortalId != me.portalId) {
			me.DeleteRankingData(me.rankingPortalId);
			me.SetRankingPortalId(me.portalId);
			me.UpdateRankingData(me.portalId, me.rankingScore);
			me.SortRanking();
		}

		// Set before InitRanking and the two callbacks run.
		isLoadedFBData = true;

		InitRanking(installedFriends, MenuManager.Instance.rankingMenu.DisplayRankingStatus);

		if (OnFacebookLoginSuccessFunc != null) {
			OnFacebookLoginSuccessFunc();
		}

		if (OnRetrieveFBFriendsFunc != null) {
			OnRetrieveFBFriendsFunc();
		}
	}
}
