using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Job "replays": a battle recorded by Watcher (as arena, skirmish, mine rob and Lenus PVP battles
// are: World._ShowTitleAndRecord -> Watcher.BeginRecord, the finish takes Watcher's buffer) is
// queued like the *ReplayGet ACKs queue a stored one (PageReplayDungeon.listReplay, scene
// "BattleReplay"); the replay world (World type Replay, _start_replay) rebuilds the recorded units
// from the log, plays it, and its end box goes back.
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
}
