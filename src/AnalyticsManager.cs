/*
 * Static pass-throughs to Unity Analytics: one forwards a custom event name with its data
 * dictionary, the other a purchase whose currency defaults to USD, with optional receipt and
 * signature.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class AnalyticsManager
{
	public static void SendCustomEvent(string customEventName, Dictionary<string, object> eventData)
	{
		// Send
		Analytics.CustomEvent(customEventName, eventData);
	}

	public static void SendTransactionData(string productId, decimal amount, string currency = "USD", string receiptPurchaseData = null, string signature = null)
	{
		// Send
		Analytics.Transaction(productId, amount, currency, receiptPurchaseData, signature);
	}
}
