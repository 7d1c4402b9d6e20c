/*
 * Stands in for Stan's Assets Android Native plugin (old API, lowercase instance/state): Google
 * Play connects and answers achievement unlocks with STATUS_OK on the frame loop; Google Analytics,
 * local notifications and the share intent are logged.
 */
using System;
using UnityEngine;

public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T _instance;

	public static T instance
	{
		get {
			if (_instance == null) {
				GameObject go = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<T>();
			}
			return _instance;
		}
	}
}

public enum GPConnectionState
{
	STATE_DISCONNECTED,
	STATE_CONNECTING,
	STATE_CONNECTED
}

public class GooglePlayConnectionResult
{
	public bool IsSuccess { get; set; }
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	public static Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

	public static GPConnectionState state { get; private set; }

	public void connect()
	{
		state = GPConnectionState.STATE_CONNECTING;
		Debug.Log("Google Play: connecting");
		ServiceLoop.Later(() => {
			state = GPConnectionState.STATE_CONNECTED;
			Debug.Log("Google Play: connected");
			if (ActionConnectionResultReceived != null) ActionConnectionResultReceived(new GooglePlayConnectionResult { IsSuccess = true });
		});
	}
}

public enum GP_GamesStatusCodes
{
	STATUS_OK
}

public class GP_AchievementResult
{
	public GP_GamesStatusCodes response;
	public string achievementId;
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	public static Action<GP_AchievementResult> ActionAchievementUpdated;

	public void ShowAchievementsUI()
	{
		Debug.Log("Google Play: achievements shown");
	}

	public void UnlockAchievementById(string achievementId)
	{
		Debug.Log("Google Play: unlocking achievement " + achievementId);
		ServiceLoop.Later(() => {
			if (ActionAchievementUpdated != null) ActionAchievementUpdated(new GP_AchievementResult { response = GP_GamesStatusCodes.STATUS_OK, achievementId = achievementId });
		});
	}
}

public class AndroidGoogleAnalytics : SA_Singleton<AndroidGoogleAnalytics>
{
	public void StartTracking()
	{
		Debug.Log("Google Analytics: tracking started");
	}

	public void EnableAdvertisingIdCollection(bool enabled)
	{
		Debug.Log("Google Analytics: advertising id collection " + enabled);
	}

	public void SendEvent(string category, string action, string label)
	{
		Debug.Log("Google Analytics: event " + category + "/" + action + "/" + label);
	}

	public void SendEvent(string category, string action, string label, long value)
	{
		Debug.Log("Google Analytics: event " + category + "/" + action + "/" + label + " = " + value);
	}

	public void CreateTransaction(string transactionId, string affiliation, float revenue, float tax, float shipping, string currencyCode)
	{
		Debug.Log("Google Analytics: transaction " + transactionId + " " + affiliation + " " + revenue + " " + currencyCode);
	}

	public void CreateItem(string transactionId, string name, string sku, string category, float price, int quantity, string currencyCode)
	{
		Debug.Log("Google Analytics: item " + transactionId + " " + sku + " x" + quantity + " " + price + " " + currencyCode);
	}
}

public class AndroidNotificationManager : SA_Singleton<AndroidNotificationManager>
{
	int lastId;

	public void CancelAllLocalNotifications()
	{
		Debug.Log("Notifications: all cancelled");
	}

	public int ScheduleLocalNotification(string title, string message, int seconds)
	{
		lastId++;
		Debug.Log("Notifications: #" + lastId + " \"" + title + "\" - " + message + " in " + seconds + " s");
		return lastId;
	}
}

public static class AndroidSocialGate
{
	public static void StartShareIntent(string caption, string message, Texture2D texture, string packageNamePattern)
	{
		Debug.Log("Share: " + caption + " - " + message);
	}
}
