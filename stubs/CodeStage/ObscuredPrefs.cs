// Stands in for CodeStage Anti-Cheat Toolkit's ObscuredPrefs: plain PlayerPrefs, no encryption.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
		public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }
		public static void Save() { PlayerPrefs.Save(); }

		public static int GetInt(string key) { return PlayerPrefs.GetInt(key, 0); }
		public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }

		public static bool GetBool(string key) { return PlayerPrefs.GetInt(key, 0) != 0; }
		public static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }

		public static float GetFloat(string key) { return PlayerPrefs.GetFloat(key, 0f); }
		public static void SetFloat(string key, float value) { PlayerPrefs.SetFloat(key, value); }

		public static string GetString(string key) { return PlayerPrefs.GetString(key, ""); }
		// Storing null forgets the key, so a cleared value reads back as never set.
		public static void SetString(string key, string value)
		{
			if (value == null) PlayerPrefs.DeleteKey(key); else PlayerPrefs.SetString(key, value);
		}
	}
}
