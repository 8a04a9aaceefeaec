using System;
using FenviDex;
using JEvtSys;
using Nettention.Proud;
using Server;
using UnityEngine.SceneManagement;
using Xunit;

// Job "guild": the gate's Guild building -> scene "Guild" (PageGuildInfo): create a guild, donate,
// level the lobby up; join another player's guild from the list; send a member a gift and take one;
// the ranking tab (detail, rewards, help); a member's leaving seen by the master.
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
		lock (Accounts.Sync)
			Popups.ServerAccount.Data.m_nGold = Info.jAccountInfo.m_nGold = 10000;	// the guild and three donations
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

			// A donation of type 1 turns 1000 gold into 10 guild points and 10 of the player's; the
			// day allows DailyDonateMax (30) points: three donations, the fourth is refused.
			for (int n = 1; n <= 4; n++)
			{
				GameSession.Click(Root + "BoardGuildInfo/GuildInfo/BtnGroup/Donate");
				GameSession.Click("PopupGuildDonate/Board/BtnDonate");
				GameSession.RunUntil(() => Info.myGuild.guildPt == 10 * n, 3f);
			}
			Assert.Equal(30, Info.myGuild.guildPt);
			Assert.Equal(30, Info.jAccountInfo.m_nUserDonatePoint);
			Assert.NotNull(PageGuildDonate.obj);
			Assert.Contains("DailyGuildPt/Val = \"30/30\"", GameSession.Screen());
			GameSession.Click("PopupGuildDonate/Board/BtnClose");

			// The lobby's level 2 costs 1000 guild points (GuildLv GuildReqPoint of level 2): the
			// guild is given them, the player comes back and levels up from the settings.
			lock (Accounts.Sync)
				Guild.Of(Popups.ServerAccount).m_nDonatePoint = 1030;
			BackToGate();
			OpenGuild();
			GameSession.Click(Root + "BoardGuildInfo/GuildInfo/GuildTitle/BtnSetting");
			GameSession.Click("PopupGuildSetting/Board/Lobby/BtnLvUp");
			GameSession.Click("PopupGuildLevelUp/Board/BtnLevelup");
			Assert.True(GameSession.RunUntil(() => Info.myGuild.guildLv == 2, 5f), GameSession.Screen());
			Assert.Equal(30, Info.myGuild.guildPt);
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

			// The master gifts back: the gifts popup lists the gift over at least four rows (the
			// rest blank), and Take all turns it into gold.
			JEvent send = new JEvent(EEventID.eGuildGiftSend_REQ);
			send.Write().Put(Info.jAccountInfo.m_nAccountUID);
			Assert.Equal(JError.eFRET_OK, GameClient.Request(Ports.Game, send, other.UID, (short)other.Data.m_sAuthCode).m_eRetValue);
			int gold = Info.jAccountInfo.m_nGold;
			Popups.CloseAll();
			GameSession.Click(Root + "BoardGuildInfo/GuildInfo/GuildPoint/BtnGift");
			Assert.True(GameSession.RunUntil(() => PageGetGuildGift.obj != null, 5f), GameSession.Screen());
			string gifts = GameSession.Screen();
			Assert.Contains("ScrollRect/GiftElt1/Board/Name = \"" + name + "\"", gifts);
			Assert.NotNull(PageGetGuildGift.obj.rtScrollRect.FindChild("GiftElt4"));
			Assert.Equal(Info.Statics.m_nGuildGiftRewardGold, Info.myGuild.giftGold);
			GameSession.Click("PopupGetGuildGift/Board/BtnGetAll");
			Assert.True(GameSession.RunUntil(() => Info.jAccountInfo.m_nGold == gold + Info.Statics.m_nGuildGiftRewardGold, 5f), GameSession.Screen());
		}
		finally
		{
			BackToGate();
		}
	}

	[Fact]
	public void TheRankingTabRanksTheGuildsByTheirMembersScoresWithDetailRewardAndHelp()
	{
		string rank = Root + "BoardGuildInfo/GuildPerson/RankList/";
		LeaveGuild();
		OtherWithGuild("Rival" + Environment.TickCount % 10000);
		OpenGuild();
		int arena;
		lock (Accounts.Sync)
			arena = Popups.ServerAccount.ArenaScore;
		try
		{
			string name = "Ranked" + Environment.TickCount % 10000;
			GameSession.Click(Root + "BoardFreelancer/InfoPanel/BtnCreate");
			GameSession.Type("PopupGuildCreate/Board/Input", name);
			GameSession.Click("PopupGuildCreate/Board/BtnCreate");
			Assert.True(GameSession.RunUntil(() => Info.myGuild.guildUID != -1, 5f), GameSession.Screen());
			if (PageGuildNotice.obj != null)
				GameSession.Click("PopupGuildNotice/Board/BtnClose");

			// A guild scores what its members hold in the arena (unit battle), Lenus and the
			// Heltant defence: the player's arena score puts his guild first.
			lock (Accounts.Sync)
				Popups.ServerAccount.ArenaScore = 100000;
			GameSession.Click(Root + "BoardGuildInfo/GuildPerson/TabRank");
			Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains("GuildRankElt/Rank = \"" + STR.Get("UI0474", "1") + "\""), 5f), GameSession.Screen());
			string screen = GameSession.Screen();
			Assert.Contains("ScrollRect/RankElt_0/Name = \"" + name + "\"", screen);

			// The own row's detail: the members and their scores.
			GameSession.Click(rank + "GuildRankElt/BtnDetail");
			Assert.True(GameSession.RunUntil(() => PageGuildRankDetail.obj != null, 5f), GameSession.Screen());
			Assert.Contains("GuildRankDetailElt0/UnitBattle = \"100000\"", GameSession.Screen());
			GameSession.Click("PopupGuildRankDetail/Board/BtnClose");

			// Another guild's row: its totals.
			string other = null;
			foreach (string line in screen.Split('\n'))
				if (line.Contains("ScrollRect/RankElt_1/Name = "))
					other = line.Substring(line.IndexOf(" = ") + 3);
			Assert.NotNull(other);
			GameSession.Click(rank + "ScrollGroup/ScrollRect/RankElt_1");
			Assert.Contains("PopupGuildRankDetail/Board/Title = " + other, GameSession.Screen());
			GameSession.Click("PopupGuildRankDetail/Board/BtnClose");

			// The rewards of the guild's place (RewardGuildRank: places 1-100 get 1000 gold, 10 cubic) and the help.
			GameSession.Click(rank + "BtnReward");
			string rewards = GameSession.Screen();
			Assert.Contains("PopupGuildRankReward/Board/MyReward/Rank = \"" + STR.Get("UI0474", "1") + "\"", rewards);
			Assert.Contains("PopupGuildRankReward/Board/MyReward/RewardList/Reward2/Text = \"10\"", rewards);
			Assert.Contains("GuildRankRewardElt0/RankMax = \"~" + STR.Get("UI0474", "100") + "\"", rewards);
			GameSession.Click("PopupGuildRankReward/Board/BtnClose");
			GameSession.Click(rank + "BtnHelp");
			Assert.Contains("HelpSimpleTextElt(Clone)/Text = \"" + STR.Get("HELP_DESC_16") + "\"", GameSession.Screen());
		}
		finally
		{
			lock (Accounts.Sync)
				Popups.ServerAccount.ArenaScore = arena;
			BackToGate();
		}
	}

	[Fact]
	public void TodaysTributeOfAMaterialIsGivenForItsPointsAndThePopupClosesWithItsButton()
	{
		LeaveGuild();
		JClass.JDropInfo drop = new JClass.JDropInfo();
		int exp = Info.jAccountInfo.m_nExp;
		lock (Accounts.Sync)
		{
			Popups.ServerAccount.Data.m_nExp = Info.jAccountInfo.m_nExp = Info.Account.GetAccountMaxExp(49);	// level 50: GuildTributeGroup's levels 1-50
			Popups.ServerAccount.Tribute = null;	// today's asks rolled afresh
			Popups.ServerAccount.Data.m_nGold = Info.jAccountInfo.m_nGold = Math.Max(Info.jAccountInfo.m_nGold, 1000);	// the guild
			Rewards.Give(Popups.ServerAccount, (byte)JClass.EMoneyType.eItem, 1, 1, drop, null);	// the material paid
		}
		Info.jAccountInfo.InsertItem(drop);
		OpenGuild();
		try
		{
			GameSession.Click(Root + "BoardFreelancer/InfoPanel/BtnCreate");
			GameSession.Type("PopupGuildCreate/Board/Input", "Tithe" + Environment.TickCount % 10000);
			GameSession.Click("PopupGuildCreate/Board/BtnCreate");
			Assert.True(GameSession.RunUntil(() => Info.myGuild.guildUID != -1, 5f), GameSession.Screen());
			if (PageGuildNotice.obj != null)
				GameSession.Click("PopupGuildNotice/Board/BtnClose");

			// Each of the five asks wants one of item 1 (GuildTribute's TotalWorth, 10, is one item's
			// Worth in GuildTributeGroup) and gives its TributePoint (1) toward the stack reward at 10.
			GameSession.Click(Root + "BoardGuildInfo/GuildInfo/BtnGroup/Tribute");
			Assert.True(GameSession.RunUntil(() => PageGuildTribute.obj != null, 5f), GameSession.Screen());
			GameSession.Wait(0.5f);
			int material = Info.jAccountInfo.GetAmount(JClass.EMoneyType.eItem, 1);
			GameSession.Click("PopupGuildTribute/Board/Left/Group/TributeItemElt1/BtnTribute");
			Assert.True(GameSession.RunUntil(() => PageMsgBox.obj != null, 5f), GameSession.Screen());
			GameSession.Click("MsgBox/Board/BtnYes");
			Assert.True(GameSession.RunUntil(() => PageGuildTribute.todayInfo.m_arNeedItem[0].isComplete, 5f), GameSession.Screen());
			Assert.Equal(material - 1, Info.jAccountInfo.GetAmount(JClass.EMoneyType.eItem, 1));
			Assert.Contains("PopupGuildTribute/Board/Right/StackReward/Point = \"1 / 10\"", GameSession.Screen());

			GameSession.Click("PopupGuildTribute/Board/BtnClose");
			Assert.True(GameSession.RunUntil(() => PageGuildTribute.obj == null, 5f), GameSession.Screen());
		}
		finally
		{
			lock (Accounts.Sync)
				Popups.ServerAccount.Data.m_nExp = Info.jAccountInfo.m_nExp = exp;
			BackToGate();
		}
	}

	[Fact]
	public void AMemberWhoLeavesIsGoneFromTheMastersOpenList()
	{
		LeaveGuild();
		OpenGuild();
		NetClient chat = new NetClient();
		ChatC2S.Proxy proxy = new ChatC2S.Proxy();
		chat.AttachProxy(proxy);
		try
		{
			string tick = (Environment.TickCount % 10000).ToString();
			GameSession.Click(Root + "BoardFreelancer/InfoPanel/BtnCreate");
			GameSession.Type("PopupGuildCreate/Board/Input", "Stay" + tick);
			GameSession.Click("PopupGuildCreate/Board/BtnCreate");
			Assert.True(GameSession.RunUntil(() => Info.myGuild.guildUID != -1, 5f), GameSession.Screen());
			// The master's chat client is on the chat server (ChatTests' first test points it at one of its own).
			if (Info._dictDBInfo[Info._sSelectServerUID].ChatPort != Ports.Chat)
			{
				Info._dictDBInfo[Info._sSelectServerUID].ChatPort = (ushort)Ports.Chat;
				JChatClient.Clear();
			}
			Assert.True(GameSession.RunUntil(() => JChatClient.Obj.IsConnected(), 15f));

			// Another player joins and is online: his chat client logs in.
			Account o;
			lock (Accounts.Sync)
			{
				o = Accounts.Login("Goer" + tick + "@guild", 1);
				o.Data.m_strNick = "Goer" + tick;
			}
			JEvent join = new JEvent(EEventID.eGuildJoinReq_REQ);
			join.Write().Put(Info.myGuild.guildUID);
			Assert.Equal(JError.eFRET_OK, GameClient.Request(Ports.Game, join, o.UID, (short)o.Data.m_sAuthCode).m_eRetValue);
			ErrorInfo joined = null;
			chat.JoinServerCompleteHandler = (info, reply) => joined = info;
			chat.Connect(new NetConnectionParam { serverIP = "127.0.0.1", serverPort = (ushort)Ports.Chat, protocolVersion = new Nettention.Proud.Guid(JP2P.Vars.m_Version) });
			Assert.True(GameSession.RunUntil(() => { chat.FrameMove(); return joined != null; }, 5f));
			proxy.Login_REQ(HostID.HostID_Server, RmiContext.ReliableSend, o.UID, (short)o.Data.m_sAuthCode, false);
			BackToGate();
			OpenGuild();
			Assert.Contains("/Name = \"Goer" + tick + "\"", GameSession.Screen());

			// He leaves, as his game does: the game server, then the chat server; the master's open
			// page lists the guild again.
			JEvent leave = new JEvent(EEventID.eGuildWithdrawal_REQ);
			Assert.Equal(JError.eFRET_OK, GameClient.Request(Ports.Game, leave, o.UID, (short)o.Data.m_sAuthCode).m_eRetValue);
			proxy.GuildWithdrawal_REQ(HostID.HostID_Server, RmiContext.ReliableSend);
			Assert.True(GameSession.RunUntil(() => Info.myGuild.userCnt == 1 && !GameSession.Screen().Contains("Goer" + tick), 5f), GameSession.Screen());
		}
		finally
		{
			chat.Disconnect();
			BackToGate();
		}
	}
}
