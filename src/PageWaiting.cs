using UnityEngine;

/// <summary>
/// "PopupWaiting": blocks input while a reply is awaited. JNetClient opens and closes it around
/// requests that show the indicator; pages that open it themselves wait until a handler sets
/// received (received_msg, when set, is shown as it closes). With use_time_limit it closes after
/// TIME_LIMIT seconds from the last ResetTimeToStart and runs timeout_cmd.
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

	protected override void Awake()
	{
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
