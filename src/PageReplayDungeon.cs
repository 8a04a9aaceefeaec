using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Root page of the BattleReplay scene: plays back a recorded dungeon-style battle (a Lenus match
/// shared or picked from the records). listReplay queues the recordings; each scene load plays the
/// first. The two nicks are shown once the world has placed the units; when the recording ends a
/// box offers the next recording, if any, or the way back.
/// </summary>
public class PageReplayDungeon : PagePlayDungeon
{
	public static List<List<byte>> listReplay = new List<List<byte>>();
	public static new PageReplayDungeon obj;

	public Text textNickFriendly;
	public Text textNickEnemy;

	bool start_to_exit = false;
	bool ended = false;

	protected override void OnEnable()
	{
		base.OnEnable();
		obj = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this)
			obj = null;
	}

	protected override void Awake()
	{
		base.Awake();

		// The page runs purely from the recording: no live record or network client.
		Watcher.record = null;
		Watcher.client = null;
		if (listReplay.Count == 0)
		{
			start_to_exit = true;
			return;
		}

		Watcher.replay = new RecordInfo(listReplay[0].ToArray());
		listReplay.RemoveAt(0);
	}

	protected override void Start()
	{
		if (start_to_exit)
		{
			ExcuteCommand("back_scene");
			return;
		}
		base.Start();
	}

	static string _nick(string nick)
	{
		// PVP recordings keep "nick,league,score"; only the nick is shown.
		if (string.IsNullOrEmpty(nick))
			return string.Empty;
		int idx = nick.IndexOf(',');
		return idx < 0 ? nick : nick.Substring(0, idx);
	}

	public void SetReplayInfo()
	{
		if (Watcher.replay == null)
			return;
		if (textNickFriendly) textNickFriendly.text = _nick(Watcher.replay.nickFriendly);
		if (textNickEnemy) textNickEnemy.text = _nick(Watcher.replay.nickEnemy);
	}

	protected override void Update()
	{
		base.Update();

		if (ended || !PageMgr.onlyRootPage || Watcher.replay == null)
			return;
		if (!Watcher.replay.IsEndPlay())
			return;

		ended = true;
		PageMsgBox msgBox = PageMgr.AddMsgBox();
		msgBox.SetTitle(STR.Get("UI1322"));
		msgBox.SetText(STR.Get("UI1325"));
		if (listReplay.Count > 0)
		{
			msgBox.SetBtnYes(STR.Get("UI1330"), ">BattleReplay");
			msgBox.SetBtnNo(STR.Get("UI1427"), "back_scene");
		}
		else
			msgBox.SetBtnYes(STR.Get("UI0003"), "back_scene");
	}
}
