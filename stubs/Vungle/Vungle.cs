/*
 * Stands in for the Vungle video ad plugin: an ad is always available, and a played ad ends as a
 * completed view on the frame loop.
 */
using System;
using UnityEngine;

public class AdFinishedEventArgs : EventArgs
{
	public bool IsCompletedView { get; set; }
}

public static class Vungle
{
	public static event Action<AdFinishedEventArgs> onAdFinishedEvent;

	public static void init(string android, string ios)
	{
		Debug.Log("Vungle: initialised for " + android);
	}

	public static bool isAdvertAvailable()
	{
		return true;
	}

	public static void playAd()
	{
		Debug.Log("Vungle: playing video");
		ServiceLoop.Later(() => {
			Debug.Log("Vungle: video finished");
			if (onAdFinishedEvent != null) onAdFinishedEvent(new AdFinishedEventArgs { IsCompletedView = true });
		});
	}
}
