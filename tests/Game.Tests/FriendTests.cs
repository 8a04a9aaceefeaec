using System;
using FenviDex;
using JEvtSys;
using Server;
using Xunit;

// Job "friends": the gate's Friends -> PopupFriendList: the Facebook button logs in as the user
// FB_USER names (unset: cancelled) and links the account (Facebook_Linkage_REQ); the Graph friend
// query lists the other linked players (FacebookFriend_List_REQ); a row sends or receives a gift
// (FriendGiftSend_REQ / FriendGiftReceive_REQ) and opens the friend's detail and heroes
// (FriendUnitInfo_REQ).
[CleanLog]
public class FriendTests
{
	const string LIST = "PopupFriendList/Board/List/ScrollGroup/ScrollRect/";

	/// <summary>The row of the friend with nick (null when none shows him).</summary>
	static string Row(string nick)
	{
		foreach (string raw in GameSession.Screen().Split('\n'))
		{
			string line = raw.Trim();
			if (line.StartsWith("text " + LIST) && line.Contains("/Nick = \"" + nick + "\\n"))
				return line.Substring(5, line.IndexOf("/Nick =") - 5);
		}
		return null;
	}

	[Fact]
	public void FacebookLoginLinksThePlayerAndTwoLinkedPlayersExchangeGifts()
	{
		GameSession.EnsureAtGate();
		string other = "Pal" + Environment.TickCount % 10000;
		Account pal;
		lock (Accounts.Sync)
		{
			pal = Accounts.Login(other + "@friend", 1);
			pal.Data.m_strNick = other;
		}
		JEvent link = new JEvent(EEventID.eFacebook_Linkage_REQ);
		link.Write().Put("fb-" + other);
		Assert.Equal(JError.eFRET_OK, GameClient.Request(Ports.Game, link, pal.UID, (short)pal.Data.m_sAuthCode).m_eRetValue);

		if (!Facebook.Unity.FB.IsLoggedIn)
		{
			// Without the setting the login dialog is cancelled and the list stays empty.
			Environment.SetEnvironmentVariable("FB_USER", null);
			Popups.Open("PageGate/Menu/Friends", () => PageFriendList.obj != null);
			Assert.Contains("text PopupFriendList/Board/List/Empty = \"UI2262\"", GameSession.Screen());
			Assert.Contains("text PopupFriendList/Board/BtnFacebook/Text = \"UI2252\"", GameSession.Screen());
			GameSession.Click("PopupFriendList/Board/BtnFacebook");
			Assert.Contains("text PopupFriendList/Board/List/Empty = \"UI2263\"", GameSession.Screen());
			Assert.Null(Row(other));
			Environment.SetEnvironmentVariable("FB_USER", "fb-" + GameSession.Nick);
			GameSession.Click("PopupFriendList/Board/BtnFacebook");
		}
		else
			Popups.Open("PageGate/Menu/Friends", () => PageFriendList.obj != null);
		try
		{
			Assert.True(GameSession.RunUntil(() => Row(other) != null, 10f), GameSession.Screen());
			Assert.Equal("fb-" + GameSession.Nick, Info.jAccountInfo.m_strFacebookID);
			string row = Row(other);
			GameSession.Click(row + "/BtnSendGift");
			Assert.True(GameSession.RunUntil(() => GameSession.Buttons().Contains(row + "/BtnSendGift/Wait"), 10f), GameSession.Screen());
			lock (Accounts.Sync)
				Assert.Contains(Info.jAccountInfo.m_nAccountUID, pal.GiftsWaiting);
			// The next gift to him must wait.
			GameSession.Click(row + "/BtnSendGift/Wait");
			Assert.Contains("/Frame/Text = \"UI2257\"", GameSession.Screen());

			// He sends one back: the list opened again lets the player receive it.
			JEvent gift = new JEvent(EEventID.eFriendGiftSend_REQ);
			gift.Write().Put(Popups.ServerAccount.Mail);
			Assert.Equal(JError.eFRET_OK, GameClient.Request(Ports.Game, gift, pal.UID, (short)pal.Data.m_sAuthCode).m_eRetValue);
			Popups.Open("PageGate/Menu/Friends", () => Row(other) != null && GameSession.Buttons().Contains(Row(other) + "/BtnGetGift"));
			int gold = Info.jAccountInfo.m_nGold;
			GameSession.Click(Row(other) + "/BtnGetGift");
			Assert.True(GameSession.RunUntil(() => PageMultipleReward.obj != null, 10f), GameSession.Screen());
			Assert.Equal(gold + Friend.GIFT_GOLD, Info.jAccountInfo.m_nGold);
			GameSession.Wait(0.5f);
			GameSession.Click("PopupMultipleReward/Board/BtnClose");
			Assert.True(GameSession.RunUntil(() => PageMultipleReward.obj == null, 5f), GameSession.Screen());

			// His detail and his heroes.
			GameSession.Click(Row(other));
			Assert.True(GameSession.RunUntil(() => PageFriendDetailInfo.obj != null, 5f), GameSession.Screen());
			GameSession.Wait(0.5f);
			Assert.Contains("PopupFriendDetailInfo/Board/Nick = \"" + other + " ", GameSession.Screen());
			GameSession.Click("PopupFriendDetailInfo/Board/BtnInfo");
			Assert.True(GameSession.RunUntil(() => PageAnotherUnitInfo.obj != null, 10f), GameSession.Screen());
			lock (Accounts.Sync)
				Assert.Equal(pal.Data.m_dictUnit.Count, Info.anotherInfo.m_dictUnitInfo.Count);
		}
		finally
		{
			Popups.CloseAll();
		}
	}
}
