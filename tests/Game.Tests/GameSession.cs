using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The shared harness of the job tests: one game session per test process, driven like the
/// player from the first scene. Start() (once) runs the stand-in servers in this process on free
/// ports, points the engine's HTTP at the web stand-in, gives the process its own PlayerPrefs
/// folder and fills the scene table as the player does. EnsureAtGate() (re)launches the app from
/// "Introduce" (Engine.Relaunch, as a phone restarts it, when no session is up, e.g. after
/// Engine.Reset) and answers the boot path's prompts with typed commands, as a player would:
/// data permission, download, service terms, guest login, Start, nickname, credits, until the
/// hub ("ContentsGate") is up. Frames advance 1/30 s each with a short real pause, so replies
/// of the servers (other threads) arrive within a few frames of game time.
/// </summary>
public static class GameSession
{
	public const float FRAME = 1f / 30f;

	static bool s_Started;
	static int s_NickTyped;
	static int s_CreditSkipped;

	/// <summary>The nickname the session's account gets at its first login (the servers are new in each process).</summary>
	public const string Nick = "Tester01";

	/// <summary>Starts the servers, sets the proxy and PlayerPrefs folder, fills the scene table (once per process).</summary>
	public static void Start()
	{
		if (s_Started)
			return;
		s_Started = true;

		string prefs = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
		if (Directory.Exists(prefs))
			Directory.Delete(prefs, true);
		Directory.CreateDirectory(prefs);
		// The accounts' file of this process (a test run starts with none).
		Server.Accounts.File = Path.Combine(prefs, "accounts.json");
		Server.Program.StartAll(0, 0, 0, 0, 0, 0);
		// WWW's HttpClient follows the default proxy: every host the game names reaches the web stand-in.
		string proxy = "http://127.0.0.1:" + Server.Ports.Web;
		Environment.SetEnvironmentVariable("http_proxy", proxy);
		HttpClient.DefaultProxy = new WebProxy(proxy);

		Engine.PersistentDataPath = prefs;
		Engine.QuitOnEndOfInput = false;
		Engine.FirstScene = "Introduce";

		global::Program.FillSceneTable();
	}

	/// <summary>True when the hub is up with a logged-in account.</summary>
	public static bool AtGate
	{
		get
		{
			return SceneManager.GetActiveScene().name == "ContentsGate" && PageGate.obj != null
				&& Info.jAccountInfo != null && Info.jAccountInfo.m_nAccountUID != -1;
		}
	}

	/// <summary>Boots (or restarts) the game and logs in until the hub is up; throws with the last screen if it is not within maxSeconds of game time.</summary>
	public static void EnsureAtGate(float maxSeconds = 180f)
	{
		Start();
		if (AtGate)
			return;

		Engine.Reset();
		Engine.Relaunch();

		if (!RunUntil(() => { AnswerPrompt(); return AtGate; }, maxSeconds))
			throw new Exception("The boot did not reach ContentsGate in " + maxSeconds + " s. Last screen:\n" + Screen());
		// Let the gate's own requests (TopbarNewCheck, chat) come back.
		Wait(1f);
	}

	// The boot path's prompts and the button that answers each. An open message box is answered
	// first: the page under it keeps its buttons but takes no input until the box closes.
	static readonly string[] s_Answers =
	{
		"MsgBox/Board/BtnYes",							// play as a guest? (or any notice on the way)
		"Launcher/MsgBoxGooglePermission/Board/BtnOK",	// keep data on the device
		"Launcher/MsgBoxDownloadAgree/Board/BtnOK",		// download the packs
		"Launcher/MsgBoxRestart/Board/BtnOK",			// packs replaced: restart
		"PopupServiceTerms/Board/Terms/BtnAgree",
		"PopupServiceTerms/Board/Privacy/BtnAgree",
		"PopupSelectLoginType/Board/Guest",
		"PageHome/After/BtnStart",
	};

	static int s_Frame;

	/// <summary>Answers the prompt on screen (read every fifth call), as EnsureAtGate does: for tests that drive a login themselves.</summary>
	public static void AnswerPrompt()
	{
		// The screen is read every fifth frame, enough for prompts that wait for a player.
		if (++s_Frame % 5 != 0)
			return;

		if (PageInputNick.obj != null && s_NickTyped != PageInputNick.obj.GetInstanceID())
		{
			s_NickTyped = PageInputNick.obj.GetInstanceID();
			Wait(0.3f);
			Engine.Execute("type PopupInputNick/Board/Input " + Nick);
			Click("PopupInputNick/Board/BtnOK");
			return;
		}

		// The first login's credits: skipped once (the screen then fades to black and moves on).
		if (PageCredit.obj != null && s_CreditSkipped != PageCredit.obj.GetInstanceID())
		{
			s_CreditSkipped = PageCredit.obj.GetInstanceID();
			Click("PageCredit/BtnExit");
			return;
		}

		HashSet<string> buttons = Buttons();
		foreach (string path in s_Answers)
		{
			// Nothing under an open message box is answered.
			if (PageMsgBox.obj != null && !path.StartsWith("MsgBox/"))
				return;
			if (!buttons.Contains(path))
				continue;
			Click(path);
			return;
		}
	}

	/// <summary>The paths of the buttons `screen` lists as clickable (active, enabled, interactable).</summary>
	public static HashSet<string> Buttons()
	{
		HashSet<string> set = new HashSet<string>();
		foreach (string raw in Screen().Split('\n'))
		{
			string line = raw.Trim();
			if (line.StartsWith("button ") && !line.EndsWith("(not interactable)"))
				set.Add(line.Substring(7));
		}
		return set;
	}

	/// <summary>Taps the active object at path (`click`), then lets a few frames pass.</summary>
	public static void Click(string path)
	{
		Engine.Execute("click " + path);
		Wait(0.3f);
	}

	/// <summary>Types text into the InputField at path (`type`).</summary>
	public static void Type(string path, string text)
	{
		Engine.Execute("type " + path + " " + text);
		Step();
	}

	/// <summary>What the `screen` command prints: the open pages and their texts, buttons and fields.</summary>
	public static string Screen()
	{
		return Engine.Screen();
	}

	/// <summary>One frame of FRAME seconds, after a short real pause for the servers' threads.</summary>
	public static void Step()
	{
		Thread.Sleep(2);
		Engine.Step(FRAME);
	}

	/// <summary>Runs frames for seconds of game time.</summary>
	public static void Wait(float seconds)
	{
		for (float t = 0f; t < seconds - 1e-4f; t += FRAME)
			Step();
	}

	/// <summary>Runs frames until cond holds (checked before each frame) or maxSeconds of game time pass.</summary>
	public static bool RunUntil(Func<bool> cond, float maxSeconds)
	{
		for (float t = 0f; t < maxSeconds; t += FRAME)
		{
			if (cond())
				return true;
			Step();
		}
		return cond();
	}
}
