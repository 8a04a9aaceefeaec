// Stand-in for the phone's native plugin bridge (VBPlugin): analytics and ads record nothing, local pushes are kept in a list, purchases answer unpaid, restart relaunches the app (Engine.Relaunch).
using System;
using System.Collections.Generic;
using UnityEngine;

public class VBPlugin
{
	static VBPlugin s_obj;

	public static VBPlugin Obj
	{
		get
		{
			if (s_obj == null)
				s_obj = new VBPlugin();
			return s_obj;
		}
	}

	public static void Clear()
	{
		s_obj = null;
	}

	/// <summary>A local notification the game scheduled: shown after delaySec unless cancelled.</summary>
	public class LocalPushEntry
	{
		public int id;
		public long delaySec;
		public string message;
		public float scheduledAt;
	}

	/// <summary>The notifications scheduled and not cancelled, as the phone would hold them.</summary>
	public static readonly List<LocalPushEntry> localPushes = new List<LocalPushEntry>();

	/// <summary>Whether the player allows push notifications (IgaEnablePushService).</summary>
	public static bool pushServiceEnabled = true;

	public delegate void IAPPurchaseResultDelegate(string productID, string payload, bool paid);

	/// <summary>
	/// Where the store's answer to GS_IAPPurchase goes (on the phone: the plugin's callback
	/// message). The stand-in answers every purchase unpaid.
	/// </summary>
	public static event IAPPurchaseResultDelegate IAPPurchaseResult;

	/// <summary>
	/// Where the push service's answer to IgaEnablePushService goes (on the phone: the plugin's
	/// callback message once the device is (un)registered); the stand-in answers at once.
	/// </summary>
	public static event Action<bool> PushServiceResult;

	static void Log(string text)
	{
		Debug.Log("[VBPlugin] " + text);
	}

	// ---- app ----
	/// <summary>Restarts the app as the phone does: its process ends and starts again from the first scene (Engine.Relaunch).</summary>
	public void AppRestart()
	{
		Log("AppRestart");
		Engine.Relaunch();
	}

	public void AppRestartWithSavePlayerPrefs()
	{
		PlayerPrefs.Save();
		AppRestart();
	}

	/// <summary>No advertising id on this host.</summary>
	public string GetAdvertID()
	{
		return string.Empty;
	}

	/// <summary>No GF365 registration handed over by a launcher.</summary>
	public string GF365GameRegId()
	{
		return string.Empty;
	}

	// ---- billing ----
	public void GS_IAPInit()
	{
	}

	/// <summary>The store sells nothing here: the purchase is answered unpaid.</summary>
	public void GS_IAPPurchase(string productID, string payload)
	{
		Log("GS_IAPPurchase " + productID + " -> unpaid");
		if (IAPPurchaseResult != null)
			IAPPurchaseResult(productID, payload, false);
	}

	// ---- analytics (recorded nowhere) ----
	public void GoogleAnalyticsStart() { }
	public void GoogleAnalyticsSendView(string screen) { }
	public void IgaSetUserID(string userID) { }
	public void IgaActivity(string name) { Log("IgaActivity " + name); }
	public void IgaBuy(string productID) { Log("IgaBuy " + productID); }
	public void IgaEvent(string name) { Log("IgaEvent " + name); }
	public void IgaFirstTimeExp(string name) { Log("IgaFirstTimeExp " + name); }
	public void IgaCountingEvent(string name, int value) { Log("IgaCountingEvent " + name + " " + value); }
	public void IgaDungeonTracking(int dungeonID) { Log("IgaDungeonTracking " + dungeonID); }

	// ---- local push ----
	public void IgaEnablePushService(bool enable)
	{
		pushServiceEnabled = enable;
		Log("IgaEnablePushService " + enable);
		if (PushServiceResult != null) PushServiceResult(enable);
	}

	public void IgaLocalPush(long delaySec, string message, int id)
	{
		localPushes.RemoveAll(p => p.id == id);
		localPushes.Add(new LocalPushEntry { id = id, delaySec = delaySec, message = message, scheduledAt = Time.realtimeSinceStartup });
		Log("IgaLocalPush #" + id + " in " + delaySec + " s: " + message);
	}

	public void IgaCancelLocalPush(int id)
	{
		if (localPushes.RemoveAll(p => p.id == id) > 0)
			Log("IgaCancelLocalPush #" + id);
	}
}
