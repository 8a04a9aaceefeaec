/*
 * These tests drive the game client's mailbox while changing the in-process server account
 * directly. Each test locks Accounts.Sync, clears the server account's Posts, seeds letters with
 * Posts.Send, Ranking.TurnDay or a real guild mail, and then opens the gate's Mail popup. Each
 * test then checks the client (screen text, PagePostList.listPost, Info.jAccountInfo) against the
 * server's copy. Every flow closes its popups or goes back to the gate in a finally block, so the
 * next test starts from the gate.
 */
using System.Collections.Generic;
using FenviDex;
using JClass;
using JEvtSys;
using Server;
using Xunit;

// Job "mail": the gate's Mail -> PopupPostList (PostList_REQ) -> a letter (PostDetail_REQ) ->
// Receive (PostListReceipt_REQ), or Receive all; the letters come from a guild master's mail (the
// guild page's Mail -> PopupPostSend -> GuildMailSend_REQ) and from the stand-in's day turn (the
// daily rank rewards).
[CleanLog]
public class MailTests
{
	/// <summary>
	/// Path of the list's first row; the tests reach the second row with Replace("_0", "_1"), which
	/// works because "_0" occurs only once in this path.
	/// </summary>
	const string ROW = "PopupPostList/PostList/List/ScrollGroup/ScrollRect/PostElt_0";

	[Fact]
	public void LetterIsReadAndItsAttachmentReceivedThenItLeavesTheMailbox()
	{
		GameSession.EnsureAtGate();
		// Server account state is shared with the server's request handling, so it is cleared and
		// seeded only under Accounts.Sync.
		lock (Accounts.Sync)
		{
			Account a = Popups.ServerAccount;
			a.Posts.Clear();
			// One rank letter carrying 777 gold, so the receipt below can be checked as an exact
			// difference.
			Posts.Send(a, JDict.EPostTitle.eDailyRanking, "1", new List<JRewardInfo> { new JRewardInfo(EMoneyType.eGold, 0, 777) });
		}
		Popups.Open("PageGate/Menu/Mail", () => GameSession.Screen().Contains("text " + ROW + "/PostTitle = \"POST_TITLE_10\""));
		try
		{
			Assert.Contains("text " + ROW + "/Sender = \"POST_SENDER_10\"", GameSession.Screen());
			GameSession.Click(ROW);
			// Opening the row requests the letter's detail; the server then marks its copy of the
			// post as read.
			Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains("text PopupPostList/PostContent/Title/Text = \"POST_TITLE_10\""), 10f));
			Assert.Contains("text PopupPostList/PostContent/Content/AttendList/Reward_0/Amount = \"777\"", GameSession.Screen());
			lock (Accounts.Sync)
				Assert.True(Popups.ServerAccount.Posts[0].m_bRead);

			// Gold is read before the receipt so the assert can expect exactly gold + 777.
			int gold = Info.jAccountInfo.m_nGold;
			GameSession.Click("PopupPostList/PostContent/BtnReceive");
			Assert.True(GameSession.RunUntil(() => PageMultipleReward.obj != null, 10f));
			Assert.Equal(gold + 777, Info.jAccountInfo.m_nGold);
			// A received letter leaves both the client list and the server's Posts.
			Assert.Empty(PagePostList.listPost);
			lock (Accounts.Sync)
				Assert.Empty(Popups.ServerAccount.Posts);
		}
		finally
		{
			Popups.CloseAll();
		}
	}

	[Fact]
	public void AGuildLetterOpenedAfterARankLetterShowsItsOwnText()
	{
		GameSession.EnsureAtGate();
		lock (Accounts.Sync)
		{
			Account a = Popups.ServerAccount;
			a.Posts.Clear();
			// A rank letter without attachments and a guild letter from "Master" are seeded; the
			// list may show them in either order.
			Posts.Send(a, JDict.EPostTitle.eDailyRanking, "1", null);
			Posts.Send(a, JDict.EPostTitle.eNone, "Raid at nine", null, "Master");
		}
		Popups.Open("PageGate/Menu/Mail", () => PagePostList.listPost != null && PagePostList.listPost.Count == 2 && GameSession.Screen().Contains("text " + ROW + "/Sender"));
		try
		{
			// The sender of row 0 tells which row holds the guild letter, so the rank letter is
			// always opened first.
			bool guildFirst = GameSession.Screen().Contains("text " + ROW + "/Sender = \"Master\"");
			GameSession.Click(guildFirst ? ROW.Replace("_0", "_1") : ROW);
			Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains("text PopupPostList/PostContent/Title/Text = \"POST_TITLE_10\""), 10f), GameSession.Screen());
			GameSession.Click(guildFirst ? ROW : ROW.Replace("_0", "_1"));
			// The second opening must show the guild letter's own content, not the text left from
			// the rank letter.
			Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains("text PopupPostList/PostContent/Content/Text = \"Raid at nine\""), 10f), GameSession.Screen());
		}
		finally
		{
			Popups.CloseAll();
		}
	}

	[Fact]
	public void GuildMastersMailReachesEveryMemberAndIsRead()
	{
		GuildTests.LeaveGuild();
		GuildTests.OpenGuild();
		Account member;
		try
		{
			GameSession.Click("PageGuildInfo/Board/BoardFreelancer/InfoPanel/BtnCreate");
			// TickCount % 10000 keeps the guild name different between runs.
			GameSession.Type("PopupGuildCreate/Board/Input", "Mail" + System.Environment.TickCount % 10000);
			GameSession.Click("PopupGuildCreate/Board/BtnCreate");
			Assert.True(GameSession.RunUntil(() => Info.myGuild.isMaster, 5f), GameSession.Screen());
			if (PageGuildNotice.obj != null)
				GameSession.Click("PopupGuildNotice/Board/BtnClose");
			lock (Accounts.Sync)
			{
				// A second server account is logged in; only the server sees it, and it joins
				// through a raw request rather than the UI.
				member = Accounts.Login("member" + System.Environment.TickCount + "@mail", 1);
				member.Data.m_strNick = "Member" + System.Environment.TickCount % 10000;
				// The master's Posts are cleared so that, after he mails his guild, the mailbox's
				// first row is his own letter.
				Popups.ServerAccount.Posts.Clear();
			}
			JEvent join = new JEvent(EEventID.eGuildJoinReq_REQ);
			join.Write().Put(Info.myGuild.guildUID);
			Assert.Equal(JError.eFRET_OK, GameClient.Request(Ports.Game, join, member.UID, (short)member.Data.m_sAuthCode).m_eRetValue);

			GameSession.Click("PageGuildInfo/Board/BoardGuildInfo/GuildInfo/GuildTitle/BtnMail");
			Assert.NotNull(PagePostSend.obj);
			GameSession.Wait(0.5f);
			Assert.Contains("PopupPostSend/Board/Receive/Text = \"UI0336\"", GameSession.Screen());
			// An empty letter is refused.
			GameSession.Click("PopupPostSend/Board/BtnSend");
			// Sending with no text shows a system message and keeps the popup open.
			Assert.True(GameSession.Screen().Contains("/Frame/Text = \"UI1001\""), GameSession.Screen());
			GameSession.Type("PopupPostSend/Board/Input", "Raid at nine");
			GameSession.Click("PopupPostSend/Board/BtnSend");
			// The popup closing is the sign that the send went through.
			Assert.True(GameSession.RunUntil(() => PagePostSend.obj == null, 5f), GameSession.Screen());
			lock (Accounts.Sync)
			{
				Assert.Equal("Raid at nine", member.Posts[0].m_strPostContent);
				Assert.Equal(Info.jAccountInfo.m_strNick, member.Posts[0].m_strSenderNick);
			}
		}
		finally
		{
			// BackToGate runs whether or not the guild steps passed, so the mailbox part below
			// starts from the gate.
			GuildTests.BackToGate();
		}

		// The master is a member too: his letter is read, then removed (it has no attachment).
		Popups.Open("PageGate/Menu/Mail", () => GameSession.Screen().Contains("text " + ROW + "/Sender = \"" + Info.jAccountInfo.m_strNick + "\""));
		try
		{
			GameSession.Click(ROW);
			Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains("text PopupPostList/PostContent/Content/Text = \"Raid at nine\""), 10f), GameSession.Screen());
			GameSession.Click("PopupPostList/PostContent/BtnDelete");
			// The letter has no attachment, so it is removed with Delete rather than Receive.
			Assert.True(GameSession.RunUntil(() => PagePostList.listPost.Count == 0, 10f), GameSession.Screen());
		}
		finally
		{
			Popups.CloseAll();
		}
	}

	[Fact]
	public void DayTurnPostsTheDailyRankRewardsReceivedOneByOneAndAllAtOnceGoingPastAGuildLetter()
	{
		GameSession.EnsureAtGate();
		// cubic and arenaPoint collect every reward the server posted, to compare with the client
		// after everything is received.
		int cubic = 0, arenaPoint = 0, letters;
		lock (Accounts.Sync)
		{
			Account a = Popups.ServerAccount;
			a.Posts.Clear();
			// A guild master's letter first: title 0, nothing attached (its receipt reply holds no reward).
			Posts.Send(a, JDict.EPostTitle.eNone, "Raid at nine", null, "Master");
			// ArenaScore is raised to at least 20 before the day turn; the next lines assert that
			// an arena letter is among the posts.
			a.ArenaScore = System.Math.Max(a.ArenaScore, 20);
			Ranking.TurnDay(true);
			// letters counts the guild letter too; for example, two day-turn letters plus the
			// guild letter give 3.
			letters = a.Posts.Count;
			Assert.Contains(a.Posts, p => p.m_byPostTitle == (byte)JDict.EPostTitle.eDailyRanking);
			Assert.Contains(a.Posts, p => p.m_byPostTitle == (byte)JDict.EPostTitle.eArena);
			foreach (JPostInfo p in a.Posts)
				foreach (JRewardInfo r in p.m_listPostRewardInfo)
				{
					cubic += r.m_eMoneyType == EMoneyType.eCubic ? r.m_nRewardValue : 0;
					arenaPoint += r.m_eMoneyType == EMoneyType.eArenaPoint ? r.m_nRewardValue : 0;
				}
		}
		int cubicBefore = Info.jAccountInfo.m_nCubic, arenaBefore = Info.jAccountInfo.GetMoneyVal(EMoneyType.eArenaPoint);
		Popups.Open("PageGate/Menu/Mail", () => PagePostList.listPost != null && PagePostList.listPost.Count == letters && GameSession.Screen().Contains("text " + ROW + "/Sender"));
		try
		{
			// Row _1 is opened, and the wait needs a reward amount, so the letter shown there must
			// carry an attachment.
			GameSession.Click(ROW.Replace("_0", "_1"));
			Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains("PopupPostList/PostContent/Content/AttendList/Reward_0/Amount"), 10f), GameSession.Screen());
			GameSession.Click("PopupPostList/PostContent/BtnReceive");
			// Receiving one letter leaves letters - 1 rows; with 3 letters, 2 remain.
			Assert.True(GameSession.RunUntil(() => PageMultipleReward.obj != null && PagePostList.listPost.Count == letters - 1, 10f), GameSession.Screen());
			GameSession.Wait(0.5f);
			GameSession.Click("PopupMultipleReward/Board/BtnClose");
			Assert.True(GameSession.RunUntil(() => PageMultipleReward.obj == null, 5f), GameSession.Screen());

			// Receive all takes the remaining letters, the guild letter with no reward among them.
			GameSession.Click("PopupPostList/PostList/BtnReceiveAll");
			Assert.True(GameSession.RunUntil(() => PageMultipleReward.obj != null && PagePostList.listPost.Count == 0, 15f), GameSession.Screen());
			// One letter received alone plus the rest received together must add up to the sums
			// taken on the server.
			Assert.Equal(cubicBefore + cubic, Info.jAccountInfo.m_nCubic);
			Assert.Equal(arenaBefore + arenaPoint, Info.jAccountInfo.GetMoneyVal(EMoneyType.eArenaPoint));
			lock (Accounts.Sync)
				Assert.Empty(Popups.ServerAccount.Posts);
			GameSession.Wait(0.5f);
			GameSession.Click("PopupMultipleReward/Board/BtnClose");
			Assert.True(GameSession.RunUntil(() => PageMultipleReward.obj == null, 5f), GameSession.Screen());
			GameSession.Click("PopupPostList/BtnX");
			Assert.True(GameSession.RunUntil(() => PagePostList.obj == null, 5f), GameSession.Screen());

			// The next day's letters, all at once: each title's count starts again at one.
			lock (Accounts.Sync)
			{
				Ranking.TurnDay(true);
				letters = Popups.ServerAccount.Posts.Count;
			}
			Popups.Open("PageGate/Menu/Mail", () => PagePostList.listPost != null && PagePostList.listPost.Count == letters && GameSession.Screen().Contains("text " + ROW + "/Sender"));
			GameSession.Click("PopupPostList/PostList/BtnReceiveAll");
			Assert.True(GameSession.RunUntil(() => PageMultipleReward.obj != null && PagePostList.listPost.Count == 0, 15f), GameSession.Screen());
			// The receive-all summary rows are looked up with inactive children included; each row
			// must show a count of one.
			PostRecvAllElt[] rows = PagePostList.obj.rtRecvListScroll.GetComponentsInChildren<PostRecvAllElt>(true);
			Assert.NotEmpty(rows);
			foreach (PostRecvAllElt row in rows)
				Assert.Equal("(1)", row.txtCount.text);
		}
		finally
		{
			Popups.CloseAll();
		}
	}
}
