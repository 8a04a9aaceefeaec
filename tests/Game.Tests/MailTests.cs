using System.Collections.Generic;
using JClass;
using Server;
using Xunit;

// Job "mail": a letter with an attachment in the server's mailbox; the gate's Mail -> PopupPostList
// (PostList_REQ) -> the letter (PostDetail_REQ) -> Receive (PostListReceipt_REQ).
[CleanLog]
public class MailTests
{
	[Fact]
	public void LetterIsReadAndItsAttachmentReceivedThenItLeavesTheMailbox()
	{
		GameSession.EnsureAtGate();
		lock (Accounts.Sync)
		{
			Account a = Popups.ServerAccount;
			a.Posts.Clear();
			Posts.Send(a, JDict.EPostTitle.eDailyRanking, "1", new List<JRewardInfo> { new JRewardInfo(EMoneyType.eGold, 0, 777) });
		}
		const string ROW = "PopupPostList/PostList/List/ScrollGroup/ScrollRect/PostElt_0";
		Popups.Open("PageGate/Menu/Mail", () => GameSession.Screen().Contains("text " + ROW + "/PostTitle = \"POST_TITLE_10\""));
		try
		{
			Assert.Contains("text " + ROW + "/Sender = \"POST_SENDER_10\"", GameSession.Screen());
			GameSession.Click(ROW);
			Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains("text PopupPostList/PostContent/Title/Text = \"POST_TITLE_10\""), 10f));
			Assert.Contains("text PopupPostList/PostContent/Content/AttendList/Reward_0/Amount = \"777\"", GameSession.Screen());
			lock (Accounts.Sync)
				Assert.True(Popups.ServerAccount.Posts[0].m_bRead);

			int gold = Info.jAccountInfo.m_nGold;
			GameSession.Click("PopupPostList/PostContent/BtnReceive");
			Assert.True(GameSession.RunUntil(() => PageMultipleReward.obj != null, 10f));
			Assert.Equal(gold + 777, Info.jAccountInfo.m_nGold);
			Assert.Empty(PagePostList.listPost);
			lock (Accounts.Sync)
				Assert.Empty(Popups.ServerAccount.Posts);
		}
		finally
		{
			Popups.CloseAll();
		}
	}
}
