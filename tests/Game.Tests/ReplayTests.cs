using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Job "replays": a battle recorded by Watcher (as arena, skirmish, mine rob and Lenus PVP battles
// are: World._ShowTitleAndRecord -> Watcher.BeginRecord, the finish takes Watcher's buffer) is
// queued like the *ReplayGet ACKs queue a stored one (PageReplayDungeon.listReplay, scene
// "BattleReplay"); the replay world (World type Replay, _start_replay) rebuilds the recorded units
// from the log, plays it, and its end box goes back. A team battle's replay (scene "BattleTeamReplay",
// PageReplayTeam.listReplay, as the arena, mine and skirmish replays queue theirs) plays at the speed
// its slider is dragged to (SlideSpd).
[CleanLog]
public class ReplayTests
{
	[Fact]
	public void ARecordedBattleIsReplayedWithItsUnitsAndItsEndBoxGoesBack()
	{
		Adventure.StartDungeon1();
		try
		{
			List<short> units = new List<short>();
			foreach (UnitBattle u in World.single.dicCharUID.Values)
				units.Add((short)u.info.m_sUnitID);
			Watcher.BeginRecord();
			Adventure.SetAuto();
			GameSession.Wait(5f);
			List<byte> log = Watcher.GetReplayBuff();
			Assert.NotEmpty(log);

			PageReplayDungeon.listReplay.Clear();
			PageReplayDungeon.listReplay.Add(log);
			PageMgr.LoadScene("BattleReplay");
			Adventure.Expect(() => SceneManager.GetActiveScene().name == "BattleReplay" && World.single != null
				&& World.single.m_eWorldType == World.Type.Replay && World.single.dicCharUID.Count == units.Count, "the replay");
			List<short> replayed = new List<short>();
			foreach (UnitBattle u in World.single.dicCharUID.Values)
				replayed.Add((short)u.info.m_sUnitID);
			units.Sort();
			replayed.Sort();
			Assert.Equal(units, replayed);
			Assert.Empty(PageReplayDungeon.listReplay);

			// With no more replays queued the end box has one button, back to the zone map.
			Adventure.Expect(() => GameSession.Buttons().Contains("MsgBox/Board/BtnYes"), "the replay's end box", 60f);
			GameSession.Click("MsgBox/Board/BtnYes");
			Adventure.Expect(() => SceneManager.GetActiveScene().name == "SelectZone" && PageSelectZone.obj != null, "the zone map");
		}
		finally
		{
			Adventure.BackToGate();
		}
	}

	[Fact]
	public void ATeamReplayRunsAtTheSpeedItsSliderIsDraggedTo()
	{
		// An arena fight, recorded from its first round's title (World._ShowTitleAndRecord); the
		// play it takes is given back.
		GameSession.EnsureAtGate();
		Server.Account a = Popups.ServerAccount;
		short plays = a.ArenaPlays;
		lock (Server.Accounts.Sync)
			a.ArenaPlays = System.Math.Max(plays, (short)1);
		try
		{
			Lobby.Enter("TopWar", "Arena", () => PageArena.obj != null);
			GameSession.Click("PageArena/Board/EnemyInfo/PanelEnemy0/BtnStart");
			Adventure.Expect(() => PageArenaSetParty.obj != null, "PopupArenaSetParty");
			ArenaTests.StartThreeTeams();
			Adventure.Expect(() => SceneManager.GetActiveScene().name == "BattleTeam" && World.single != null && Watcher.record != null, "the arena battle", 60f);
			GameSession.Wait(8f);
			PageReplayTeam.listReplay.Clear();
			PageReplayTeam.listReplay.Add(Watcher.GetReplayBuff());
			PageMgr.LoadScene("BattleTeamReplay");
			// The speed is set once the opening title has gone (PageReplayTeam._InitSpd).
			bool title = false;
			Adventure.Expect(() => (title |= PageReplayTeam.obj != null && PageBattleTitle.obj != null) && PageBattleTitle.obj == null, "the team replay");
			GameSession.Wait(0.5f);
			Assert.Equal(1f, Time.timeScale);
			Assert.Contains("text PageReplayTeam/Replay/SpeedText = \"100%\"", GameSession.Screen());

			// A finger down on the slider (0.5 .. 3 over 300 px) sets its middle, 1.75 (shown in
			// tenths, 180%); moved 45 px right it is at 0.65 of its width: 2.125, 210%.
			Engine.Execute("drag PageReplayTeam/Replay/Speed 45 0");
			GameSession.Wait(1f);
			Assert.Contains("text PageReplayTeam/Replay/SpeedText = \"210%\"", GameSession.Screen());
			// The world's scale is the replay's speed times the lowest of its other timer events
			// (World.OrganizeTimeScale), and a replayed hit's stop (World.ReadHit: 0 for 0.05 s, then
			// back to 1 over 0.05 s) lowers it for a few frames: it is read once no stop holds it down.
			GameSession.RunUntil(() => Time.timeScale >= 2.1f - 0.001f, 1f);
			Assert.Equal(2.1f, Time.timeScale, 3);
		}
		finally
		{
			lock (Server.Accounts.Sync)
				a.ArenaPlays = plays;
			Adventure.BackToGate();
			if (SceneManager.GetActiveScene().name == "Arena")
				Lobby.Back();
		}
	}
}
