using System;
using FenviDex;
using Nettention.Proud;
using Server;
using UnityEngine;
using Xunit;

// The chat client against the chat stand-in.
[CleanLog]
public class ChatTests
{
	[Fact]
	public void ChatLineGoesToTheChatServerAndComesBackThroughChatS2CStub()
	{
		Engine.Reset();
		int chatPort = Ports.Chat;	// the session's chat server (the server list names it) stays the one to use
		ChatServer server = ChatServer.Start(0);
		try
		{
			Account a;
			lock (Accounts.Sync)
				a = Accounts.Login("x1@chat", 1);
			Info.jAccountInfo = a.Data;
			Info._dictDBInfo[Info._sSelectServerUID] = new Info.DBInfo { ChatIP = "127.0.0.1", ChatPort = (ushort)server.Port };
			Info.sCurChatChannel = 0;
			Assert.True(JChatClient.Obj.Connect());
			NetLibraryTests.Until(() => { JChatClient.Obj.FrameMove(); return Info.sCurChatChannel == 1; });
			Assert.True(JChatClient.Obj.ChatREQ("hello"));
			NetLibraryTests.Until(() => { JChatClient.Obj.FrameMove(); return Info.listChatContent.Count > 0 && Info.listChatContent[^1].text.Contains("hello"); });
		}
		finally
		{
			JChatClient.Clear();
			server.Stop();
			Ports.Chat = chatPort;
		}
	}

	// Job "chat": from the gate the top bar's Chat button opens PopupChat; a line typed into its
	// input goes through JChatClient to the chat server and comes back as the player's own line.
	// Chat needs account level 5 (PageChat.CHAT_LEVEL_LIMIT): the test gives the account the exp.
	[Fact]
	public void ALineTypedOnTheChatPageComesBackAsOwnLine()
	{
		int exp = OpenChat();
		try
		{
		GameSession.Type("PopupChat/Board/BottomBar/Input", "hello guild");
		Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains("/Echo/Balloon/Desc = \"\\nhello guild\""), 5f), GameSession.Screen());
		Assert.Equal(Info.ChatFrom.Echo, Info.listChatContent[^1].from);

		GameSession.Click("PopupChat/Shadow");
		Assert.True(GameSession.RunUntil(() => PageChat.obj == null, 3f));
		}
		finally { Info.jAccountInfo.m_nExp = exp; }
	}

	// Job "chat": another player's line carries his level (Lv.5 on the server); the channel button
	// opens PopupChangeChannel, whose change moves the chat to the new channel (its lines only, the
	// old channel's no longer arrive) and back; the channel already joined is refused there.
	[Fact]
	public void AnotherPlayersLineShowsHisLevelAndAChannelChangeMovesTheChat()
	{
		int exp = OpenChat();
		NetClient other = new NetClient();
		try
		{
			ChatC2S.Proxy say = new ChatC2S.Proxy();
			other.AttachProxy(say);
			ErrorInfo joined = null;
			other.JoinServerCompleteHandler = (info, reply) => joined = info;
			Account a;
			lock (Accounts.Sync)
			{
				a = Accounts.Login("lv5@chat", (byte)JClass.ELoginType.eGuest);
				a.Data.m_strNick = "Fifth05";
				a.Data.m_nExp = Info.Account.GetAccountMaxExp(4);
			}
			other.Connect(new NetConnectionParam { serverIP = "127.0.0.1", serverPort = (ushort)Ports.Chat, protocolVersion = new Nettention.Proud.Guid(JP2P.Vars.m_Version) });
			Assert.True(GameSession.RunUntil(() => { other.FrameMove(); return joined != null; }, 5f));
			say.Login_REQ(HostID.HostID_Server, RmiContext.ReliableSend, a.UID, (short)a.Data.m_sAuthCode, false);
			say.Chat_REQ(HostID.HostID_Server, RmiContext.ReliableSend, "hello from five");
			string line = "/Other/Balloon/Desc = \"" + STR.Get("UI0135", "5") + " Fifth05 : \\nhello from five\"";
			Assert.True(GameSession.RunUntil(() => GameSession.Screen().Contains(line), 5f), GameSession.Screen());

			GameSession.Click("PopupChat/Board/BottomBar/BtnChangeChannel");
			Assert.NotNull(PageChangeChannel.obj);
			GameSession.Click("PopupChangeChannel/Board/BtnOK");
			Assert.Contains(STR.Get("UI0721"), GameSession.Screen());
			GameSession.Type("PopupChangeChannel/Board/Input", "3");
			GameSession.Click("PopupChangeChannel/Board/BtnOK");
			Assert.True(GameSession.RunUntil(() => PageChangeChannel.obj == null && Info.sCurChatChannel == 3, 5f), GameSession.Screen());
			say.Chat_REQ(HostID.HostID_Server, RmiContext.ReliableSend, "still on one");
			GameSession.Wait(1f);
			Assert.DoesNotContain("hello from five", GameSession.Screen());
			Assert.DoesNotContain("still on one", GameSession.Screen());

			GameSession.Click("PopupChat/Board/BottomBar/BtnChangeChannel");
			GameSession.Type("PopupChangeChannel/Board/Input", "1");
			GameSession.Click("PopupChangeChannel/Board/BtnOK");
			Assert.True(GameSession.RunUntil(() => Info.sCurChatChannel == 1 && GameSession.Screen().Contains("still on one"), 5f), GameSession.Screen());
			GameSession.Click("PopupChat/Shadow");
			Assert.True(GameSession.RunUntil(() => PageChat.obj == null, 3f));
		}
		finally
		{
			other.Disconnect();
			Info.jAccountInfo.m_nExp = exp;
		}
	}

	// Opens the chat page at account level 5 (the exp that ends level 4, on the client only);
	// returns the exp to put back, since later tests scale their battles by the account level.
	static int OpenChat()
	{
		GameSession.EnsureAtGate();
		int exp = Info.jAccountInfo.m_nExp;
		Info.jAccountInfo.m_nExp = Math.Max(exp, Info.Account.GetAccountMaxExp(4));
		GameSession.Click("TopBar/Menu/Chat");
		Assert.True(GameSession.RunUntil(() => PageChat.obj != null && JChatClient.Obj.IsConnected(), 5f));
		return exp;
	}

	// Job "voice clips": holding the chat page's Talk button records (the microphone stand-in
	// gives silence), VoiceChatRecorder encodes it with Opus and sends it as a link line; tapping
	// the line's link fetches the clip (ChatVoiceGet_REQ) and VoiceChatPlayer plays it.
	[Fact]
	public void AHeldTalkButtonSendsAVoiceClipThatPlaysFromItsLink()
	{
		int exp = OpenChat();
		try
		{
		int lines = Info.listChatContent.Count;

		Engine.Execute("press PopupChat/Board/BottomBar/BtnPushToTalk");
		GameSession.Wait(3f);
		// The music dims to its minimum while the button is held, not to silence.
		Assert.Equal(0.1f, ContainerSys.MusicContainer.single.GetComponent<UnityEngine.AudioSource>().volume, 3);
		Engine.Execute("release PopupChat/Board/BottomBar/BtnPushToTalk");
		Assert.True(GameSession.RunUntil(() => Info.listChatContent.Count > lines && Info.listChatContent[^1].contType == JClass.JChatMsg.ContentType.eVoice, 5f), GameSession.Screen());
		long link = Info.listChatContent[^1].link_uid;
		Assert.True(link > 0);

		// The newest line's link (the last link word the page lists).
		string row = null;
		foreach (string l in GameSession.Screen().Split('\n'))
			if (l.Trim().StartsWith("button ") && l.Contains("/Echo/Balloon/linkWord"))
				row = l.Trim().Substring(7);
		GameSession.Click(row);
		Assert.True(GameSession.RunUntil(() => VoiceChatPlayer.obj != null && VoiceChatPlayer.obj.IsActivePlay, 5f), GameSession.Screen());
		Assert.Contains("/Echo/Balloon/linkWord = \"[Playing]\"", GameSession.Screen());
		Assert.True(GameSession.RunUntil(() => !VoiceChatPlayer.obj.IsActivePlay, 10f));

		GameSession.Click("PopupChat/Shadow");
		Assert.True(GameSession.RunUntil(() => PageChat.obj == null, 3f));
		}
		finally { Info.jAccountInfo.m_nExp = exp; }
	}
}
