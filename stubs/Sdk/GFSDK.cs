// Stand-in for the GF365 launcher SDK (GFSDK): no game registration exists; getGameRegId answers with an empty id.
using System;

namespace GFSDK
{
	public enum GFZoneType
	{
		LIVE,
	}

	public enum GFStoreType
	{
		GooglePlay,
	}

	public class GFResult
	{
		public bool success;
	}

	public delegate void GFGameRegIdDelegate(GFResult result, string gameRegId);

	public static class GFEnvironment
	{
		public static GFZoneType zone { get; private set; }

		public static void setZone(GFZoneType zoneType)
		{
			zone = zoneType;
		}
	}

	public static class GFLauncher
	{
		/// <summary>The launcher app is not installed: the callback gets a failed result and an empty id.</summary>
		public static void getGameRegId(GFStoreType storeType, int eventId, GFGameRegIdDelegate callback)
		{
			if (callback != null)
				callback(new GFResult { success = false }, string.Empty);
		}
	}
}
