/*
 * Stands in for the Facebook SDK 6.x static API (FB, FBResult and its delegates): a plain local
 * sign-in. Init and Login succeed and call back on the frame loop; the login is kept in PlayerPrefs
 * like the SDK's cached token. API("/me?fields=...") answers the requested fields in the Graph
 * shape from facebook-profile.json; AppRequest answers with the ids it was sent to (or, with no
 * ids, the installed friends not excluded).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;
using UnityEngine;

public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isGameShown);
public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
	public FBResult(string text, string error = null)
	{
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
}

public static class FB
{
	const string TokenKey = "FB.AccessToken";
	static JsonObject profile;

	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get { return AccessToken != null; } }
	public static string UserId { get { return IsLoggedIn ? (string) Profile["id"] : null; } }
	public static string AccessToken { get; private set; }

	static JsonObject Profile
	{
		get {
			if (profile == null) {
				profile = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Facebook", "facebook-profile.json"))).AsObject();
			}
			return profile;
		}
	}

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		ServiceLoop.Later(() => {
			IsInitialized = true;
			string token = PlayerPrefs.GetString(TokenKey, "");
			AccessToken = token == "" ? null : token;
			Debug.Log("FB: initialised" + (IsLoggedIn ? ", logged in as " + UserId : ""));
			if (onInitComplete != null) onInitComplete();
		});
	}

	public static void Login(string scope = "", FacebookDelegate callback = null)
	{
		ServiceLoop.Later(() => {
			AccessToken = "local-" + (string) Profile["id"] + "-" + Guid.NewGuid().ToString("N");
			PlayerPrefs.SetString(TokenKey, AccessToken);
			PlayerPrefs.Save();
			Debug.Log("FB: logged in as " + UserId + " (" + scope + ")");
			JsonObject result = new JsonObject { ["is_logged_in"] = true, ["user_id"] = UserId, ["access_token"] = AccessToken };
			if (callback != null) callback(new FBResult(result.ToJsonString()));
		});
	}

	// Only the profile of the signed-in user ("/me") is known here.
	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
	{
		string[] parts = query.Split('?');
		FBResult result;
		if (!IsLoggedIn) {
			result = Failure("An active access token must be used to query information about the current user.");
		} else if (parts[0].Trim('/') != "me") {
			result = Failure("Unsupported get request: " + parts[0]);
		} else {
			string fields = "id,name";
			foreach (string pair in parts.Length > 1 ? parts[1].Split('&') : new string[0]) {
				if (pair.StartsWith("fields=")) fields = WebUtility.UrlDecode(pair.Substring(7));
			}
			JsonObject answer = new JsonObject();
			foreach (string field in TopLevel(fields)) {
				if (Profile[field] != null) answer[field] = Profile[field].DeepClone();
			}
			result = new FBResult(answer.ToJsonString());
		}
		Debug.Log("FB: API " + query);
		ServiceLoop.Later(() => { if (callback != null) callback(result); });
	}

	// Names of the top-level fields of a Graph fields list, e.g. "id,friends{name},invitable_friends.limit(250)".
	static IEnumerable<string> TopLevel(string fields)
	{
		int depth = 0;
		string current = "";
		foreach (char c in fields + ",") {
			if (c == '{' || c == '(') depth++;
			if (c == '}' || c == ')') depth--;
			if (c == ',' && depth == 0) {
				yield return current.Split('{', '.')[0].Trim();
				current = "";
			} else {
				current += c;
			}
		}
	}

	static FBResult Failure(string message)
	{
		JsonObject error = new JsonObject { ["error"] = new JsonObject { ["message"] = message } };
		return new FBResult(error.ToJsonString(), message);
	}

	public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients, string data, string title, FacebookDelegate callback)
	{
		IEnumerable<string> ids = to;
		if (ids == null) {
			ids = ((JsonArray) Profile["friends"]["data"]).Select(f => (string) f["id"]).Where(id => excludeIds == null || !excludeIds.Contains(id));
			if (maxRecipients.HasValue) ids = ids.Take(maxRecipients.Value);
		}
		JsonObject answer = new JsonObject { ["request"] = Guid.NewGuid().ToString("N"), ["to"] = new JsonArray(ids.Select(id => (JsonNode) id).ToArray()) };
		Debug.Log("FB: app request \"" + title + "\" to " + string.Join(",", ids));
		ServiceLoop.Later(() => { if (callback != null) callback(new FBResult(answer.ToJsonString())); });
	}

	public abstract class CompiledFacebookLoader : MonoBehaviour
	{
		protected abstract Facebook.IFacebook fb { get; }
	}
}
