using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Shared helpers: Unix time in seconds, number and time formatting, random ids, MD5 hashes and
/// the device model check.
/// </summary>
public static class GameUtil {
	private const string RANDOM_CHARS = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
	private static System.Random random = new System.Random();

	public static int CurrentTimestamp() {
		return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	// 1234567 -> "1,234,567"
	public static string FormatInteger(int value) {
		return value.ToString("#,0", CultureInfo.InvariantCulture);
	}

	// seconds -> "hh:mm:ss", with the days in front when there are any ("2d 03:04:05")
	public static string GetTimeLeft(long seconds) {
		TimeSpan timeSpan = TimeSpan.FromSeconds(Math.Max(seconds, 0));
		string time = string.Format("{0:00}:{1:00}:{2:00}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
		if (timeSpan.Days > 0) {
			return timeSpan.Days + "d " + time;
		}
		return time;
	}

	// Unix seconds -> local date and time
	public static string ConvertTimestampToString(int timestamp) {
		return DateTimeOffset.FromUnixTimeSeconds(timestamp).ToLocalTime().ToString("yyyy/MM/dd HH:mm", CultureInfo.InvariantCulture);
	}

	public static string GenerateRandomString(int length) {
		StringBuilder result = new StringBuilder(length);
		for (int i = 0; i < length; i++) {
			result.Append(RANDOM_CHARS[random.Next(RANDOM_CHARS.Length)]);
		}
		return result.ToString();
	}

	// lowercase hex MD5 of the UTF-8 text
	public static string md5Sum(string text) {
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text));
		return Convert.ToHexString(hash).ToLowerInvariant();
	}

	public static bool IsDeviceType(string deviceType) {
		return SystemInfo.deviceModel != null && SystemInfo.deviceModel.IndexOf(deviceType, StringComparison.OrdinalIgnoreCase) >= 0;
	}
}
