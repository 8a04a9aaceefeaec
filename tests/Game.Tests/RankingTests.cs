using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using JClass;
using JEvtSys;
using Server;
using Xunit;

// Job "ranking": the gate's Ranking -> PopupRanking: its category -> RankingList_REQ -> the ranked
// players; a row's detail (AnotherUnitInfo_REQ -> PopupAnotherUnitInfo); the daily rewards popup.
[CleanLog]
public class RankingTests
{
	const string LIST = "PopupRanking/Board/Ranking/ScrollGroup/List/";
	const string MAIN = "PopupRanking/Board/Category/ScrollGroup/List/RankingMainCategoryElt(Clone)";

	/// <summary>The path of the ranked row that shows nick (null when none does).</summary>
	static string Row(string nick)
	{
		foreach (string raw in GameSession.Screen().Split('\n'))
		{
			string line = raw.Trim();
			if (line.StartsWith("text " + LIST) && line.EndsWith("/Name = \"" + nick + "\""))
				return line.Substring(5, line.IndexOf("/Name =") - 5);
		}
		return null;
	}

	/// <summary>Pages on (BtnNext, ten ranks a page) until nick's row shows; its path.</summary>
	static string ShowRow(string nick)
	{
		for (int i = 0; i < 9 && Row(nick) == null; i++)
			GameSession.Click("PopupRanking/Board/Ranking/BtnNext");
		Assert.True(Row(nick) != null, nick + " is not ranked:\n" + GameSession.Screen());
		return Row(nick);
	}

	/// <summary>The rank the list shows for nick.</summary>
	static int RankOf(string nick)
	{
		string screen = GameSession.Screen(), row = Row(nick);
		Assert.True(row != null, nick + " is not ranked:\n" + screen);
		int at = screen.IndexOf("text " + row + "/Ranking = \"Rank ") + ("text " + row + "/Ranking = \"Rank ").Length;
		return int.Parse(screen.Substring(at, screen.IndexOf('"', at) - at));
	}

	/// <summary>Taps a main category: its first ranking opens (the list's title names it) and shows nick's value as value.</summary>
	static void OpenCategory(int main, short rankingID, string nick, string value)
	{
		GameSession.Click(MAIN + "[" + main + "]");
		Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains("Ranking/Title = \"RANKING_NAME_" + rankingID + "\"")
			&& Row(nick) != null && GameSession.Screen().Contains("text " + Row(nick) + "/RankingPoint = \"" + value + "\""), 10f), GameSession.Screen());
	}

	[Fact]
	public void RankingCenterListsThePlayerByBattleScoreAndOpensHisDetail()
	{
		GameSession.EnsureAtGate();
		lock (Accounts.Sync)
			Popups.ServerAccount.Data.m_byUnitInfoOpenState = (byte)EUnitInfoOpenState.eAllOpen;
		Popups.Open("PageGate/Menu/Ranking", () => GameSession.Screen().Contains("text " + LIST + "RankingListElt(Clone)"));
		try
		{
			Assert.Contains("text PopupRanking/Board/Ranking/Title = \"RANKING_NAME_1\"", GameSession.Screen());
			// Ranking 1 is the battle score of all the player's units.
			int score = 0;
			foreach (JUnitInfo u in Info.jAccountInfo.m_dictUnit.Values)
				score += Mine.UnitScore(u);
			string row = ShowRow(Info.jAccountInfo.m_strNick);
			Assert.Contains("text " + row + "/RankingPoint = \"UI0111: " + score + "\"", GameSession.Screen());

			GameSession.Click(row + "/BtnDetailInfo");
			Assert.True(GameSession.RunUntil(() => PageAnotherUnitInfo.obj != null, 10f), GameSession.Screen());
			GameSession.Wait(0.5f);
			Assert.Equal(Info.jAccountInfo.m_dictUnit.Count, Info.anotherInfo.m_dictUnitInfo.Count);
			Assert.Contains("PopupAnotherUnitInfo/Board/SelectInfo/UnitInfo/TitleBack/UnitName = \"UNIT_NAME_", GameSession.Screen());
			GameSession.Click("PopupAnotherUnitInfo/BtnX");
			Assert.True(GameSession.RunUntil(() => PageAnotherUnitInfo.obj == null, 5f));

			GameSession.Click("PopupRanking/Board/BtnReward");
			Assert.Contains("text PopupRankingReward/Board/Elt0/Gold = \"10\"", GameSession.Screen());
		}
		finally
		{
			Popups.CloseAll();
		}
	}

	/// <summary>first is listed on the page, above second unless second is not on it.</summary>
	static void Above(string first, string second)
	{
		Assert.True(Row(first) != null && (Row(second) == null || RankOf(first) < RankOf(second)), GameSession.Screen());
	}

	[Fact]
	public void EachTabRanksByItsOwnValueAndAGuildOnlyPlayerRefusesHisDetail()
	{
		GameSession.EnsureAtGate();
		string strong = "Strong" + Environment.TickCount % 10000, wise = "Wise" + Environment.TickCount % 10000;
		lock (Accounts.Sync)
		{
			// Strong: top units, little exp, the slower clear; Wise: the other way round.
			Account s = Accounts.Login(strong + "@rank", 1), w = Accounts.Login(wise + "@rank", 1);
			s.Data.m_strNick = strong;
			w.Data.m_strNick = wise;
			foreach (JUnitInfo u in s.Data.m_dictUnit.Values)
			{
				u.m_nUnitExp = 10000000;
				u.m_byUnitGrade = 6;
			}
			s.Data.m_nExp = 1;
			w.Data.m_nExp = 10000000;
			s.ClearTimes[28] = 50;
			w.ClearTimes[28] = 1;
			s.Data.m_byUnitInfoOpenState = (byte)EUnitInfoOpenState.eGuildOpen;
		}
		Popups.Open("PageGate/Menu/Ranking", () => Row(strong) != null);
		try
		{
			Above(strong, wise);
			// Strong shows his units to his guild only: the detail is refused.
			GameSession.Click(Row(strong) + "/BtnDetailInfo");
			Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains("/Frame/Text = \"UI2196\""), 10f), GameSession.Screen());
			Assert.Null(PageAnotherUnitInfo.obj);

			OpenCategory(2, 84, wise, 10000000.ToString("n0") + " " + STR.Get("UI0101"));
			Above(wise, strong);

			// A clear time ranks the shortest first.
			OpenCategory(1, 28, wise, "1" + STR.Get("UI0174"));
			Above(wise, strong);
		}
		finally
		{
			Popups.CloseAll();
		}
	}

	// The arena's ranking (87, the first of main category 4) is of wins in a row (UI0908): a loss
	// starts the count again.
	[Fact]
	public void TheArenaRankingShowsTheWinsInARow()
	{
		GameSession.EnsureAtGate();
		string nick = "Streak" + Environment.TickCount % 10000;
		Account a;
		lock (Accounts.Sync)
		{
			a = Accounts.Login(nick + "@rank", 1);
			a.Data.m_strNick = nick;
		}
		try
		{
			foreach (bool win in new[] { true, true, true, false, true, true })
				Assert.Equal(JError.eFRET_OK, UnitsTests.Ask(a, EEventID.eArenaFinish_REQ, w => w.Put(0).Put(win).Put(new List<byte>()).Put(new List<byte>()).Put(new List<byte>())));
			Popups.Open("PageGate/Menu/Ranking", () => GameSession.Screen().Contains("text " + LIST + "RankingListElt(Clone)"));
			OpenCategory(3, 87, nick, STR.Get("UI0908", "2"));
		}
		finally
		{
			Popups.CloseAll();
			lock (Accounts.Sync)
				a.ArenaScore = 0;
		}
	}

	// The servers start again on the accounts' file, twice, in a process of their own as ./start
	// runs them, with a day of under a second: at each start the day turns and the daily rank
	// letters are posted. Every letter of the account keeps an id of its own.
	[Fact]
	public void LettersKeepIdsOfTheirOwnWhenTheServersStartAgain()
	{
		GameSession.EnsureAtGate();
		string file = Path.Combine(Path.GetTempPath(), "game-tests-restart-" + Environment.ProcessId + ".json");
		int uid;
		short auth;
		lock (Accounts.Sync)
		{
			Accounts.Save();
			File.Copy(Accounts.File, file, true);
			uid = Popups.ServerAccount.UID;
			auth = (short)Popups.ServerAccount.Data.m_sAuthCode;
		}
		try
		{
			List<JPostMainInfo> first = LettersAfterAStart(file, uid, auth), letters = LettersAfterAStart(file, uid, auth);
			Assert.True(letters.Count > first.Count, "no letters at the second start");
			Assert.Equal(letters.Count, new HashSet<long>(letters.ConvertAll(p => p.m_nPostUID)).Count);
		}
		finally
		{
			File.Delete(file);
		}
	}

	/// <summary>Starts the servers on the accounts of file, lets their day turn, lists the account's letters, waits until the file is saved (a second after) and stops them.</summary>
	static List<JPostMainInfo> LettersAfterAStart(string file, int uid, short auth)
	{
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + typeof(Server.Program).Assembly.Location + "\" 0") { RedirectStandardOutput = true };
		start.Environment["ACCOUNTS_FILE"] = file;
		start.Environment["DAY_MINUTES"] = "0.01";
		foreach (string port in new[] { "GAME_PORT", "CHAT_PORT", "PVP_PORT", "GW_PORT", "BOSS_PORT" })
			start.Environment[port] = "0";
		using (Process servers = Process.Start(start))
			try
			{
				// "web N, game N, ..." once they are up.
				int game = int.Parse(Regex.Match(servers.StandardOutput.ReadLine() ?? string.Empty, @"game (\d+)").Groups[1].Value);
				GameClient.Request(game, new JEvent(EEventID.ePostList_REQ), uid, auth);
				Thread.Sleep(1000);
				JEvent ack = GameClient.Request(game, new JEvent(EEventID.ePostList_REQ), uid, auth);
				DateTime saved = File.GetLastWriteTimeUtc(file);
				List<JPostMainInfo> letters = new List<JPostMainInfo>();
				ack.Read().Get(ref letters);
				for (int i = 0; i < 30 && File.GetLastWriteTimeUtc(file) == saved; i++)
					Thread.Sleep(100);
				return letters;
			}
			finally
			{
				servers.Kill();
			}
	}
}
