using System;
using System.Collections.Generic;
using System.Linq;
using FenviDex;
using JEvtSys;
using Nettention.Proud;
using Server;
using UnityEngine.SceneManagement;
using Xunit;

// Job "friends": the gate's Friends -> PopupFriendList: the Facebook button logs in as the user
// FB_USER names (unset: cancelled) and links the account (Facebook_Linkage_REQ); the Graph friend
// query lists the other linked players (FacebookFriend_List_REQ); a row sends or receives a gift
// (FriendGiftSend_REQ / FriendGiftReceive_REQ) and opens the friend's detail and heroes
// (FriendUnitInfo_REQ). The detail's Duel (PVPFriendMatch_REQ on chat) takes both to a friendly
// Lenus match with the code the chat server gives, where a tap on a unit opens the emoticon
// picker (Emoticons) aimed at it and a face picked flies on both screens (Watcher.ShotEmoticon).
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

	/// <summary>
	/// The friend as the second player, driven through the network library's clients: on chat he
	/// gets the Duel's code (FriendPVP_NOT); on the PVP server he joins the match with it, picks
	/// his three units, loads, and sends faces and keeps those the match's peers send (C2C).
	/// </summary>
	sealed class Pal : IDisposable
	{
		static readonly RmiContext Rc = RmiContext.ReliableSend;
		readonly NetClient m_chat = new NetClient(), m_pvp = new NetClient();
		readonly C2S.Proxy m_send = new C2S.Proxy();
		readonly C2C.Proxy m_peer = new C2C.Proxy();
		public readonly Account Account;
		public readonly List<long> Units;
		public string Code;
		public bool Matched, Selected, Loaded;
		public HostID Other = HostID.HostID_None;
		/// <summary>The faces the peers sent him, with the unit each is aimed at.</summary>
		public readonly List<KeyValuePair<long, Emoticon.FACE>> Faces = new List<KeyValuePair<long, Emoticon.FACE>>();

		public Pal(Account a)
		{
			Account = a;
			lock (Accounts.Sync)
				Units = a.Data.m_dictUnit.Keys.Take(3).ToList();
			ChatC2S.Proxy say = new ChatC2S.Proxy();
			ChatS2C.Stub heard = new ChatS2C.Stub();
			heard.FriendPVP_NOT = (r, c, nick, code) => { Code = code; return true; };
			m_chat.AttachProxy(say);
			m_chat.AttachStub(heard);
			S2C.Stub got = new S2C.Stub();
			got.PVPMatchResult_NOT = (r, c, ok, room, info, admin, bot, remain, ads) => { Matched = ok; return true; };
			got.PVPAllUnitSelectFinish_NOT = (r, c, buff) => { Selected = true; return true; };
			got.PVPAllLoadingFinish_NOT = (r, c) => { Loaded = true; return true; };
			C2C.Stub peers = new C2C.Stub();
			peers.BroadCastAction = (r, c, list) =>
			{
				JEventBuff b = new JEventBuff { m_listBuff = list };
				ushort action = 0;
				long from = 0, to = 0;
				byte face = 0;
				if (b.Get(ref action) != null && action == Watcher.action_emoticon)
				{
					b.Get(ref from).Get(ref to).Get(ref face);
					Faces.Add(new KeyValuePair<long, Emoticon.FACE>(to, (Emoticon.FACE)face));
				}
				return true;
			};
			m_pvp.AttachProxy(m_send);
			m_pvp.AttachProxy(m_peer);
			m_pvp.AttachStub(got);
			m_pvp.AttachStub(peers);
			m_pvp.P2PMemberJoinHandler = (member, group, count, field) => { if (member != m_pvp.GetLocalHostID()) Other = member; };
			Connect(m_chat, Ports.Chat);
			say.Login_REQ(HostID.HostID_Server, Rc, a.UID, (short)a.Data.m_sAuthCode, false);
			Connect(m_pvp, Ports.Pvp);
		}

		void Connect(NetClient net, int port)
		{
			net.Connect(new NetConnectionParam { serverIP = "127.0.0.1", serverPort = (ushort)port, protocolVersion = new Nettention.Proud.Guid(JP2P.Vars.m_Version) });
			Until(() => net.GetLocalHostID() != HostID.HostID_None);
		}

		/// <summary>Runs game frames (the game player goes on) until done, handling what the friend was sent.</summary>
		public void Until(Func<bool> done, float maxSeconds = 60f)
		{
			Assert.True(GameSession.RunUntil(() => { m_chat.FrameMove(); m_pvp.FrameMove(); return done(); }, maxSeconds), GameSession.Screen());
		}

		/// <summary>Joins the friendly match with the code, then picks his units and loads once the match is made.</summary>
		public void Join()
		{
			Until(() => Code != null);
			m_send.PVPFriendMatchStart_NOT(HostID.HostID_Server, Rc, new JEventBuff().Put((short)1).Put(Account.UID).Put((short)Account.Data.m_sAuthCode).Put(Units).Put(Code));
			Until(() => Matched && Other != HostID.HostID_None);
			m_send.PVPUnitSelect_NOT(HostID.HostID_Server, Rc, new JEventBuff().Put(Units));
			Until(() => Selected, 120f);
			m_send.PVPLoadingFinish_NOT(HostID.HostID_Server, Rc);
		}

		/// <summary>Sends a face from his unit to another (Watcher's emoticon action).</summary>
		public void Shoot(long from, long to, Emoticon.FACE face)
		{
			m_peer.BroadCastAction(Other, Rc, new JEventBuff().Put(Watcher.action_emoticon).Put(from).Put(to).Put((byte)face).m_listBuff);
		}

		public void Dispose()
		{
			m_pvp.Disconnect();
			m_chat.Disconnect();
		}
	}

	/// <summary>The faces flying on the screen now (their sprites' names).</summary>
	static List<string> Flying()
	{
		return UnityEngine.Object.FindObjectsOfType<EmoticonFly>().Select(f => f.GetComponent<UnityEngine.UI.Image>().sprite.name).ToList();
	}

	[Fact]
	public void ADuelWithAFriendReachesTheMatchWhereAFacePickedFliesOnBothScreens()
	{
		GameSession.EnsureAtGate();
		Account a;
		List<long> team;
		lock (Accounts.Sync)
		{
			team = Popups.ServerAccount.LenusTeam;
			a = Accounts.Login("Duel" + Environment.TickCount % 10000 + "@friend", 1);
			a.Data.m_strNick = a.Mail.Substring(0, a.Mail.IndexOf('@'));
			Popups.ServerAccount.LenusTeam = Popups.ServerAccount.Data.m_dictUnit.Keys.Take(3).ToList();
		}
		JEvent link = new JEvent(EEventID.eFacebook_Linkage_REQ);
		link.Write().Put("fb-" + a.Data.m_strNick);
		Assert.Equal(JError.eFRET_OK, GameClient.Request(Ports.Game, link, a.UID, (short)a.Data.m_sAuthCode).m_eRetValue);
		Pal pal = new Pal(a);
		try
		{
			if (!Facebook.Unity.FB.IsLoggedIn)
				Environment.SetEnvironmentVariable("FB_USER", "fb-" + GameSession.Nick);
			Popups.Open("PageGate/Menu/Friends", () => PageFriendList.obj != null);
			if (!Facebook.Unity.FB.IsLoggedIn)
				GameSession.Click("PopupFriendList/Board/BtnFacebook");
			pal.Until(() => Row(a.Data.m_strNick) != null, 10f);
			GameSession.Click(Row(a.Data.m_strNick));
			pal.Until(() => PageFriendDetailInfo.obj != null, 5f);
			GameSession.Click("PopupFriendDetailInfo/Board/BtnPVP");

			// The Duel: Lenus opens on its friendly tab and matches with the code (the league's
			// name stands in the empty input, which must be 2-10 characters).
			pal.Join();
			pal.Until(() => PageLenusPVPUserInfo.obj != null, 30f);
			Assert.Contains("text PopupLenusPVPUserInfo/Board/PVPUserInfo/Name = \"" + a.Data.m_strNick + "\"", GameSession.Screen());
			for (int i = 1; i <= 3; i++)
				GameSession.Click("PopupLenusPVPUserInfo/Board/UserInfo/PartyInfo/Slot" + i);
			GameSession.Click("PopupLenusPVPUserInfo/Board/UserInfo/BtnSelect");
			pal.Until(() => SceneManager.GetActiveScene().name == "Battle" && JP2PClient.Obj.isAllLoading && Watcher.record != null && PageBattleTitle.obj == null, 120f);

			// A tap on the friend's unit on the field opens the picker aimed at it (the unit's root
			// path as `screen` prints it: Name[k] among the units of one name).
			UnitBattle his = World.single.dicCharUID.Values.First(u => !u.friendly && u.gameObject.activeSelf);
			UnitBattle mine = World.single.dicCharUID.Values.First(u => u.friendly && u.gameObject.activeSelf);
			foreach (string root in GameSession.Screen().Split('\n').Where(l => l.StartsWith("root " + his.name)).Select(l => l.Substring(5)))
			{
				GameSession.Click(root);
				if (Emoticons.obj != null && Emoticons.obj.uidTo == his.GetNetCharUID())
					break;
			}
			Assert.True(Emoticons.obj != null && Emoticons.obj.uidTo == his.GetNetCharUID(), GameSession.Screen());

			// Laugh flies here and reaches him as the emoticon action aimed at his unit.
			GameSession.Click("PagePlayDungeon/Emoticons/Laugh");
			Assert.Contains("EMT_Laugh", Flying());
			pal.Until(() => pal.Faces.Contains(new KeyValuePair<long, Emoticon.FACE>(his.GetNetCharUID(), Emoticon.FACE.Laugh)), 5f);

			// His Love flies here from his unit to the player's.
			pal.Shoot(his.GetNetCharUID(), mine.GetNetCharUID(), Emoticon.FACE.Love);
			pal.Until(() => Flying().Contains("EMT_Love"), 5f);
		}
		finally
		{
			// He leaves: the match ends with the player's win, and Back goes to Lenus.
			pal.Dispose();
			if (SceneManager.GetActiveScene().name == "Battle")
			{
				Adventure.Expect(() => GameSession.Buttons().Contains("PopupBattleTitle/PageBattleTitle/BtnCommand0"), "the match's title", 120f);
				GameSession.Click("PopupBattleTitle/PageBattleTitle/BtnCommand0");
				Adventure.Expect(() => SceneManager.GetActiveScene().name == "Lenus" && PageLenus.obj != null, "Lenus again", 60f);
			}
			if (SceneManager.GetActiveScene().name == "Lenus")
				Lobby.Back();
			Popups.CloseAll();
			lock (Accounts.Sync)
				Popups.ServerAccount.LenusTeam = team;
		}
	}
}
