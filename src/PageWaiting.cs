using UnityEngine;

/// <summary>
/// "PopupWaiting": blocks input while a reply is awaited. JNetClient opens and closes it around
/// requests that show the indicator; pages that open it themselves wait until a handler sets
/// received (received_msg, when set, is shown as it closes). With use_time_limit it closes after
/// TIME_LIMIT seconds from the last ResetTimeToStart and runs timeout_cmd.
/// A purchase waits here without a time limit for the store's answer: an unpaid answer
/// (VBPlugin.IAPPurchaseResult / IapManager.PaymentResult) closes it, as the push service's answer
/// (VBPlugin.PushServiceResult) does.
/// </summary>
public class PageWaiting : Page
{
	public const float TIME_LIMIT = 30f;		// as long as the game connection's send/receive timeout

	public static PageWaiting obj;

	[HideInInspector] public bool received = false;
	[HideInInspector] public string received_msg = string.Empty;
	[HideInInspector] public string timeout_cmd = "nothing";
	[HideInInspector] public bool use_time_limit = true;

	float timeToStart;
	bool closed;

	static bool s_storeHooked;

	// The push service's answer to the option change (SelectOption.ChangeOption opens the wait first).
	static void OnPushAnswer(bool enabled)
	{
		if (obj != null)
			obj.received = true;
	}

	static void OnStoreAnswer(string productID, string payload, bool paid)
	{
		if (paid || obj == null)
			return;
		obj.received = true;
		obj.received_msg = "Purchase cancelled.";
	}

	protected override void Awake()
	{
		if (!s_storeHooked)
		{
			s_storeHooked = true;
			VBPlugin.IAPPurchaseResult += OnStoreAnswer;
			IapManager.PaymentResult += OnStoreAnswer;
			VBPlugin.PushServiceResult += OnPushAnswer;
		}
		obj = this;
		cmdEscape = "nothing";
		base.Awake();
		ResetTimeToStart();
	}

	protected override void OnDestroy()
	{
		if (obj == this)
			obj = null;
		base.OnDestroy();
	}

	public void ResetTimeToStart()
	{
		timeToStart = Time.unscaledTime;
	}

	void Update()
	{
		if (closed)
			return;

		if (received)
		{
			closed = true;
			PageMgr.RemoveTop(this);
			if (!string.IsNullOrEmpty(received_msg))
				PageMgr.AddSystemMessage(received_msg);
			return;
		}

		if (use_time_limit && Time.unscaledTime - timeToStart >= TIME_LIMIT)
		{
			closed = true;
			PageMgr.RemoveTop(this);
			if (!string.IsNullOrEmpty(timeout_cmd) && timeout_cmd != "nothing")
				PageMgr.obj.ExcuteCommand(timeout_cmd);
		}
	}
}
