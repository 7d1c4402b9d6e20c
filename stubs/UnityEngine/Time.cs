// Stands in for the Unity engine: Time (fixed game-time step per frame), Debug (prints lines), Application, Screen, SystemInfo.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static double timeD, unscaledD;
		public static float timeScale = 1f;
		public static float time { get { return (float)timeD; } }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get { return (float)unscaledD; } }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// Advances only with the stepped frames and so equals unscaledTime; Unity's value reads
		/// the real clock, even between frames.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)unscaledD; } }
		/// <summary>
		/// Never resets here and equals time; in Unity it restarts at each scene load.
		/// </summary>
		public static float timeSinceLevelLoad { get { return (float)timeD; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		/// <summary>
		/// Returns the raw deltaTime; Unity smooths it over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static int frameCount { get; private set; }

		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			deltaTime = step * timeScale;
			timeD += deltaTime;
			unscaledD += step;
		}
		internal static void Reset()
		{
			timeD = unscaledD = 0;
			deltaTime = unscaledDeltaTime = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public static class Debug
	{
		static void Write(string s) { var log = Engine.Log; if (log != null) log(s); }
		static string Str(object m) { return m == null ? "Null" : m.ToString(); }
		public static void Log(object message) { Write(Str(message)); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { Write(string.Format(format, args)); }
		public static void LogWarning(object message) { Write("[warning] " + Str(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Write("[error] " + Str(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogException(Exception e)
		{
			var trace = (e.StackTrace ?? "").Split('\n');
			var at = trace.Length > 0 ? trace[0].Trim() : "";
			Write("[exception] " + e.GetType().Name + ": " + e.Message + " " + at);
		}
		public static void LogException(Exception e, Object context) { LogException(e); }
		public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
		public static bool isDebugBuild { get { return false; } }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Icelandic = 19, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
	}

	public static class Application
	{
		static string dataPath;
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string version = "1.0";
		public static string bundleIdentifier = "com.example.game";
		public static int targetFrameRate = -1;
		public static bool runInBackground;
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// Resolved once from the GAME_DATA_DIR environment variable, or run/data under the current
		/// directory, and settable, unlike Unity's read-only per-platform folder.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null)
				{
					var env = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
					dataPath = Path.GetFullPath(string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), "run", "data") : env);
				}
				return dataPath;
			}
			set { dataPath = value; }
		}
		public static string temporaryCachePath { get { return Path.Combine(persistentDataPath, "cache"); } }
		/// <summary>
		/// Only logs the URL; Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		/// <summary>
		/// Sends OnApplicationQuit and saves prefs on the first call but leaves the process
		/// running; a Unity player closes.
		/// </summary>
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			if (Engine.QuitRequested) return;
			Engine.QuitRequested = true;
			Engine.SendToAll("OnApplicationQuit");
			PlayerPrefs.Save();
		}
	}

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }

	public static class Screen
	{
		public static int width = 640, height = 1136;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		public static float dpi = 320f;
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
		public static bool fullScreen = true;
	}

	public static class SystemInfo
	{
		public static string deviceModel = "Generic Android Phone";
		public static string deviceName = "android";
		public static string deviceUniqueIdentifier = "0123456789abcdef0123456789abcdef";
		public static string operatingSystem = "Android OS 8.0.0 / API-26";
		public static int systemMemorySize = 2048;
	}
}
