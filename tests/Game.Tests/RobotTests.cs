using System;
using System.Collections.Generic;
using System.Diagnostics;
using FenviDex;
using UnityEngine;
using UnityEngine.SceneManagement;
using UtilSys;
using Xunit;

// Job "the stress-test robot (JNetRobot)": `./start Robot` starts the player from the scene "Robot"
// (the data tables and RobotMgr, on the game server of the GAME_PORT setting). RobotMgr starts its
// JNetRobots; each logs its account in on the game server (nickname and top bar check follow), then
// sends its requests in its loop (dungeons started and finished, potions, equipment, compose, units,
// dimension pulls) until RobotMgr is destroyed.
[CleanLog]
public class RobotTests
{
	[Fact]
	public void RobotsLogTheirAccountsInAndTheirRequestsAreAnswered()
	{
		GameSession.Start();
		// The scene's RobotMgr set as for a short run: this process's game server (GAME_PORT), three robots logging in within 2 s.
		RobotMgr mgr = ViewLoader.Load("Scenes/Robot/RobotMgr.view").GetComponent<RobotMgr>();
		Environment.SetEnvironmentVariable("GAME_PORT", Server.Ports.Game.ToString());
		mgr.robotCount = 3;
		mgr.timeToAllLogin = 2f;

		// The robots log each reply they dispatch ("[RECV] <id>") and each refused one ("Dispatch Error: ...").
		List<string> recv = new List<string>(), refused = new List<string>();
		Action<LogType, string> log = (type, text) =>
		{
			lock (recv)
			{
				if (text.StartsWith("[RECV] "))
					recv.Add(text.Substring(7));
				else if (text.StartsWith("Dispatch Error"))
					refused.Add(text);
			}
		};
		Func<string, int> count = id => { lock (recv) return recv.FindAll(r => r == id).Count; };
		Func<int> others = () => { lock (recv) return recv.FindAll(r => r != "eAccountLogin_ACK" && r != "eAccountNickCreate_ACK" && r != "eTopbarNewCheck_ACK").Count; };

		Engine.LogReceived += log;
		try
		{
			Engine.Reset();
			SceneManager.LoadScene("Robot");
			Assert.True(GameSession.RunUntil(() => JNetRobot.numLogined == 3 && count("eAccountNickCreate_ACK") == 3 && count("eTopbarNewCheck_ACK") >= 3 && others() >= 3, 120f),
				"logins " + JNetRobot.numLogined + ", replies: " + string.Join(" ", recv));
			// A dungeon started is finished 40 to 80 s later (without the elapsed time the game's client sends).
			Assert.True(GameSession.RunUntil(() => count("eDunAdvFinish_ACK") > 0, 300f), "replies: " + string.Join(" ", recv));
			lock (recv)
				Assert.DoesNotContain(refused, r => r.Contains("Login") || r.Contains("Nick") || r.Contains("Topbar") || r.Contains("DunAdv"));
			lock (Server.Accounts.Sync)
				Assert.NotNull(Server.Accounts.FindByNick("BOT00002"));
		}
		finally
		{
			Engine.LogReceived -= log;
			// RobotMgr.OnDestroy shuts each robot down: its loop ends on m_bLoopRun at once, not
			// after Shutdown's 5 s join.
			Stopwatch sw = Stopwatch.StartNew();
			Engine.Reset();
			Assert.True(sw.Elapsed.TotalSeconds < 4, "shutdown took " + sw.Elapsed.TotalSeconds + " s");
		}
	}
}
