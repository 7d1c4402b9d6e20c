/*
 * Copies a friend's id and name, and reads the picture URL through the nested picture, data and
 * url keys.
 */
using SimpleJSON;

public class FBFriend {
	public string id;
	public string name;
	public string pictureURL;

	public FBFriend(JSONNode data) {
		this.id = (string) data["id"];
		this.name = (string) data["name"];
		this.pictureURL = (string) data["picture"]["data"]["url"];
	}
}
