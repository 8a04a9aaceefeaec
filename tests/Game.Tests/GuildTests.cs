using System;
using FenviDex;
using JEvtSys;
using Server;
using UnityEngine.SceneManagement;
using Xunit;

// Job "guild": the gate's Guild building -> scene "Guild" (PageGuildInfo): create a guild, donate,
// level the lobby up; join another player's guild from the list; send a member a gift.
[CleanLog]
public class GuildTests
{
	const string Root = "PageGuildInfo/Board/";

	/// <summary>From the gate, taps the Guild building and waits for the guild page with the server's reply.</summary>
	internal static void OpenGuild()
	{
		Lobby.Enter("Guild", "Guild", () => PageGuildInfo.obj != null && PageWaiting.obj == null);
		// The notice board opens by itself until it was read once.
		if (PageGuildNotice.obj != null)
			GameSession.Click("PopupGuildNotice/Board/BtnClose");
	}

	/// <summary>Back to the gate with the page's Back button.</summary>
	internal static void BackToGate()
	{
		Popups.CloseAll();
		if (PageGuildInfo.obj != null)
			GameSession.Click("PageGuildInfo/BtnBack");
		Assert.True(GameSession.RunUntil(() => GameSession.AtGate, 15f), GameSession.Screen());
	}

	/// <summary>The session's player starts without a guild (and the other players' guilds stay).</summary>
	internal static void LeaveGuild()
	{
		GameSession.EnsureAtGate();
		lock (Accounts.Sync)
			Guild.Leave(Popups.ServerAccount);
	}

	/// <summary>Another account, made on the server, that creates a guild open to everyone.</summary>
	internal static Account OtherWithGuild(string name)
	{
		Account o;
		lock (Accounts.Sync)
		{
			o = Accounts.Login(name + "@guild", 1);
			o.Data.m_strNick = name;
		}
		JEvent req = new JEvent(EEventID.eGuildCreate_REQ);
		req.Write().Put(name);
		Assert.Equal(JError.eFRET_OK, GameClient.Request(Ports.Game, req, o.UID, (short)o.Data.m_sAuthCode).m_eRetValue);
		return o;
	}

	[Fact]
	public void CreateDonateAndLevelTheLobbyUp()
	{
		LeaveGuild();
		OpenGuild();
		try
		{
			int gold = Info.jAccountInfo.m_nGold;
			string name = "Knights" + Environment.TickCount % 10000;
			GameSession.Click(Root + "BoardFreelancer/InfoPanel/BtnCreate");
			GameSession.Type("PopupGuildCreate/Board/Input", name);
			GameSession.Click("PopupGuildCreate/Board/BtnCreate");
			Assert.True(GameSession.RunUntil(() => Info.myGuild.guildUID != -1, 5f), GameSession.Screen());
			Assert.Equal(gold - Info.Statics.m_nGuildCreateReqGold, Info.jAccountInfo.m_nGold);
			Assert.True(Info.myGuild.isMaster);
			Assert.Contains("GuildTitle/GuildName = \"" + name + "\"", GameSession.Screen());
			if (PageGuildNotice.obj != null)
				GameSession.Click("PopupGuildNotice/Board/BtnClose");

			// A donation of type 1 turns 1000 gold into 10 guild points and 10 of the player's.
			GameSession.Click(Root + "BoardGuildInfo/GuildInfo/BtnGroup/Donate");
			GameSession.Click("PopupGuildDonate/Board/BtnDonate");
			Assert.True(GameSession.RunUntil(() => Info.myGuild.guildPt == 10, 5f), GameSession.Screen());
			Assert.Equal(10, Info.jAccountInfo.m_nUserDonatePoint);
			Assert.Contains("MyGuildPt/Val = \"10\"", GameSession.Screen());

			// The lobby's level 2 costs 1000 guild points (GuildLv GuildReqPoint of level 2): the
			// guild is given them, the player comes back and levels up from the settings.
			lock (Accounts.Sync)
				Guild.Of(Popups.ServerAccount).m_nDonatePoint = 1010;
			BackToGate();
			OpenGuild();
			GameSession.Click(Root + "BoardGuildInfo/GuildInfo/GuildTitle/BtnSetting");
			GameSession.Click("PopupGuildSetting/Board/Lobby/BtnLvUp");
			GameSession.Click("PopupGuildLevelUp/Board/BtnLevelup");
			Assert.True(GameSession.RunUntil(() => Info.myGuild.guildLv == 2, 5f), GameSession.Screen());
			Assert.Equal(10, Info.myGuild.guildPt);
			Assert.Contains("PersonList/PersonCnt = \"1 / 30\"", GameSession.Screen());
		}
		finally
		{
			BackToGate();
		}
	}

	[Fact]
	public void JoinAnOpenGuildFromTheListAndSendAMemberAGift()
	{
		string name = "Open" + Environment.TickCount % 10000;
		Account other = OtherWithGuild(name);
		LeaveGuild();
		OpenGuild();
		try
		{
			// The list shows the guilds with room; a tap opens the guild, Join joins it at once.
			string row = null;
			foreach (string line in GameSession.Screen().Split('\n'))
				if (line.Contains("/Name = \"" + name + "\"") && line.Contains("GuildRecommendElt_"))
					row = line.Trim().Substring(5, line.Trim().IndexOf("/Name = ") - 5);
			Assert.NotNull(row);
			GameSession.Click(row);
			GameSession.Click("PopupGuildJoin/Board/btnGuildJoin");
			Assert.True(GameSession.RunUntil(() => Info.myGuild.guildName == name, 5f), GameSession.Screen());
			Assert.False(Info.myGuild.isMaster);
			Assert.Equal(2, Info.myGuild.userCnt);
			if (PageGuildNotice.obj != null)
				GameSession.Click("PopupGuildNotice/Board/BtnClose");

			// A gift to the master: the sender gets GuildGiftRewardGogi gogi, the master a gift of gold.
			short gogi = Info.jAccountInfo.m_sGogi;
			string masterRow = null;
			foreach (string line in GameSession.Screen().Split('\n'))
				if (line.Contains("GuildPersonElt_") && line.Contains("/Name = \"" + name + "\""))
					masterRow = line.Trim().Substring(5, line.Trim().IndexOf("/Name = ") - 5);
			Assert.NotNull(masterRow);
			GameSession.Click(masterRow + "/btnGift");
			GameSession.Click("PopupSendGuildGift/Board/BtnSend");
			Assert.True(GameSession.RunUntil(() => Info.jAccountInfo.m_sGogi == gogi + Info.Statics.m_sGuildGiftRewardGogi, 5f), GameSession.Screen());
			lock (Accounts.Sync)
				Assert.Equal(Info.Statics.m_nGuildGiftRewardGold, other.GuildGifts[0].m_nGiftGold);
		}
		finally
		{
			BackToGate();
		}
	}
}
