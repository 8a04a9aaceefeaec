using FenviDex;
using Server;
using UnityEngine;
using Xunit;

// Issue 9: the chat client against the chat stand-in.
public class ChatTests
{
	[Fact]
	public void ChatLineGoesToTheChatServerAndComesBackThroughChatS2CStub()
	{
		Engine.Reset();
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
		}
	}
}
