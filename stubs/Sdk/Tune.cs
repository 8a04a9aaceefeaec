// Stand-in for the Tune (MobileAppTracking) Unity SDK (TuneSDK): measures nothing; events are only logged.
using System;

namespace TuneSDK
{
	public struct TuneItem
	{
		public string name;
		public int? quantity;
		public double? unitPrice;
		public double? revenue;
		public string attribute1;

		public TuneItem(string name) : this()
		{
			this.name = name;
		}
	}

	public struct TuneEvent
	{
		public string name;
		public double? revenue;
		public string currencyCode;
		public string advertiserRefId;
		public TuneItem[] eventItems;
		public string attribute1;

		public TuneEvent(string name) : this()
		{
			this.name = name;
		}
	}

	public static class Tune
	{
		/// <summary>
		/// These setters have empty bodies here, so no ID is kept; the Tune SDK attaches the set
		/// IDs to later measured events.
		/// </summary>
		public static void SetUserId(string userId) { }
		public static void SetGoogleUserId(string googleUserId) { }
		public static void SetFacebookUserId(string facebookUserId) { }

		public static void MeasureEvent(string eventName)
		{
			UnityEngine.Debug.Log("[Tune] " + eventName);
		}

		public static void MeasureEvent(TuneEvent tuneEvent)
		{
			UnityEngine.Debug.Log("[Tune] " + tuneEvent.name);
		}
	}
}
