/*
 * Stands in for the legacy Unity Analytics SDK (UnityEngine.Cloud.Analytics): events are logged.
 */
using System.Collections.Generic;

namespace UnityEngine.Cloud.Analytics
{
	public static class UnityAnalytics
	{
		public static void StartSDK(string projectId)
		{
			Debug.Log("Unity Analytics: started for " + projectId);
		}

		/// <summary>
		/// Unlike the SDK, nothing is sent to Unity's analytics service.
		/// </summary>
		public static void CustomEvent(string eventName, IDictionary<string, object> eventData)
		{
			Debug.Log("Unity Analytics: event " + eventName + " (" + eventData.Count + " values)");
		}

		public static void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
		{
			Debug.Log("Unity Analytics: transaction " + productId + " " + amount + " " + currency + " " + receiptPurchaseData);
		}
	}
}
