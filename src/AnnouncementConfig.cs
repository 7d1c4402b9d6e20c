/*
 * Reads an announcement's Id, Name, Attachment and Link from a SimpleJSON node. Any absent key
 * leaves its field at 0 or null.
 */
using SimpleJSON;

public class AnnouncementConfig {
	public int id;
	public string name;
	public string attachmentUrl;
	public string link;

	public AnnouncementConfig(JSONNode json) {
		if(json["Id"] != null) {
			id = json["Id"].AsInt;
		}
		if(json["Name"] != null) {
			name = (string) json["Name"];
		}
		if(json["Attachment"] != null) {
			attachmentUrl = (string) json["Attachment"];
		}
		if(json["Link"] != null) {
			link = (string) json["Link"];
		}
	}
}
