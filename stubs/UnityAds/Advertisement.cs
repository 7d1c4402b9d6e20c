/*
 * Stands in for Unity Ads (UnityEngine.Advertisements): the ad is always ready, and a shown ad
 * ends Finished on the frame loop.
 */
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static void Initialize(string appId)
		{
			Debug.Log("Unity Ads: initialised for " + appId);
		}

		public static bool IsReady(string zoneId = null)
		{
			return true;
		}

		public static void Show(string zoneId = null, ShowOptions options = null)
		{
			Debug.Log("Unity Ads: showing video " + zoneId);
			ServiceLoop.Later(() => {
				Debug.Log("Unity Ads: video finished");
				if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
			});
		}
	}
}
