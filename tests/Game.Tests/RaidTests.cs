using UnityEngine.SceneManagement;
using Xunit;

// Job "boss and world raid": the gate's raid building -> BossList_REQ -> scene "Raid" (PageRaid:
// the raid of the day, plays, party); the party (PopupSetParty -> BossTeamSet_REQ); Find party ->
// JBossClient on the boss stand-in (the party closes after BossWaitSeconds) ->
// PopupRaidMatchingInfo -> the host starts the raid -> battle. The world raid tab.
[CleanLog]
public class RaidTests
{
	[Fact]
	public void BossRaidPartyIsFormedOnTheBossServerAndTheRaidStarts()
	{
		int wait = Server.BossServer.BossWaitSeconds;
		Server.BossServer.BossWaitSeconds = 0;
		Lobby.Enter("Raid", "Raid", () => PageRaid.obj != null);
		try
		{
			Assert.Equal(new short[] { 1 }, PageRaid.todayRaidIDs.ToArray());
			Assert.Contains("text PageRaid/Board/RaidBossInfo/RaidLevelInfo/RaidLevel/CurLv = \"RAID_GRADE_NAME_1\"", GameSession.Screen());
			short plays = PageRaid.remainPlayCnt;

			GameSession.Click("PageRaid/Board/RaidInfo/RaidParty/BtnSetParty");
			Assert.True(GameSession.RunUntil(() => PageSetParty.obj != null, 5f));
			for (int i = 0; i < 3; i++)
				GameSession.Click("PopupSetParty/Board/Inven/Scroll/Content/Elt00" + i);
			GameSession.Click("PopupSetParty/Board/BtnStart");
			Assert.True(GameSession.RunUntil(() => PageSetParty.obj == null && Info.raidPartyInfo.m_nUnitUID3 != -1, 10f), GameSession.Screen());

			GameSession.Click("PageRaid/Board/RaidInfo/PanelStart/BtnStart");
			Assert.True(GameSession.RunUntil(() => PageRaidMatchingInfo.obj != null, 60f), GameSession.Screen());
			GameSession.Step();
			Assert.Single(Info.raidUsers);
			Assert.Contains("text PopupRaidMatchingInfo/Board/UserInfo0/Name = \"" + GameSession.Nick + "\"", GameSession.Screen());

			Assert.True(GameSession.RunUntil(() => SceneManager.GetActiveScene().name == "Battle" && World.single != null, 60f), GameSession.Screen());
			Assert.Equal(World.Type.Raid, World.single.m_eWorldType);
			Server.Account a;
			lock (Server.Accounts.Sync)
				a = Server.Accounts.Get(Info.jAccountInfo.m_nAccountUID);
			Assert.Equal(plays - 1, a.RaidPlays);
		}
		finally
		{
			Server.BossServer.BossWaitSeconds = wait;
			if (SceneManager.GetActiveScene().name == "Raid")
				Lobby.Back();
		}
	}
}
