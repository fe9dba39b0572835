// Part of the stand-in for the Unity engine: Analytics, DataPrivacy and RemoteSettings. Nothing leaves the process: calls are recorded, answers are the defaults.
using System;
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok,
		NotInitialized,
		AnalyticsDisabled,
		TooManyItems,
		SizeLimitReached,
		TooManyRequests,
		InvalidData,
		UnsupportedPlatform
	}

	public static class Analytics
	{
		/// <summary>Stand-in only: each call, as "Name: details", in order.</summary>
		public static readonly List<string> RecordedCalls = new List<string>();

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			List<string> pairs = new List<string>();
			if (eventData != null)
			{
				foreach (KeyValuePair<string, object> pair in eventData)
				{
					pairs.Add(pair.Key + "=" + pair.Value);
				}
			}
			RecordedCalls.Add("CustomEvent: " + customEventName + " {" + string.Join(", ", pairs) + "}");
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
		{
			RecordedCalls.Add("Transaction: " + productId + " " + amount + " " + currency);
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult SetUserId(string userId)
		{
			RecordedCalls.Add("SetUserId: " + userId);
			return AnalyticsResult.Ok;
		}
	}

	public static class DataPrivacy
	{
		/// <summary>The privacy service cannot be reached here: the failure callback gets the error.</summary>
		public static void FetchPrivacyUrl(Action<string> success, Action<string> failure = null)
		{
			failure?.Invoke("Cannot resolve destination host");
		}
	}
}

namespace UnityEngine
{
	public static class RemoteSettings
	{
		public delegate void UpdatedEventHandler();

		public static event UpdatedEventHandler Updated;

		/// <summary>wasUpdatedFromServer, settingsChanged, serverResponse.</summary>
		public static event Action<bool, bool, int> Completed;

		/// <summary>There is no server: every key answers its default.</summary>
		public static bool GetBool(string key, bool defaultValue = false)
		{
			return defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return defaultValue;
		}

		/// <summary>The update ends at once, not from the server and with nothing changed.</summary>
		public static void ForceUpdate()
		{
			Completed?.Invoke(false, false, 0);
		}
	}
}
