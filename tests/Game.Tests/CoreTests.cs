using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JDict;
using JDictSys;
using JEvtSys;
using UnityEngine;
using UtilSys;
using Xunit;

// The wire format, the game TCP frame and the tab-separated tables.
[CleanLog]
public class CoreTests
{
	// JNetClient is internal: its public methods are called by name (Clear is static).
	static void Net(string method, params object[] args)
	{
		Type t = typeof(Info).Assembly.GetType("FenviDex.JNetClient");
		t.GetMethod(method).Invoke(method == "Clear" ? null : t.GetProperty("Obj").GetValue(null), args);
	}

	[Fact]
	public void JEventIsWrittenInTheWireFormatAndReadBack()
	{
		DateTime t = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc);
		JEvent e = new JEvent(EEventID.eAccountLogin_REQ);
		e.Write().Put((short)0x0102).Put("가").Put(t).Put(new List<byte> { 9 }).Put((JShort)(short)-2);
		byte[] b = e.m_jBuff.m_listBuff.ToArray();
		Assert.Equal(new byte[] { 2, 1, 3, 0, 0xEA, 0xB0, 0x80 }, b.Take(7));
		Assert.Equal(BitConverter.GetBytes(t.ToBinary()), b.Skip(7).Take(8));
		Assert.Equal(new byte[] { 1, 0, 0, 0, 9, 0xFE, 0xFF }, b.Skip(15));

		JEvent r = new JEvent(e.m_eEventID) { m_jBuff = new JEventBuff(b) };
		short s = 0; string str = null; DateTime d = default; List<byte> list = new List<byte>(); JShort js = 0;
		r.Read().Get(ref s).Get(ref str).Get(ref d).Get(ref list).Get(ref js);
		Assert.Equal((0x0102, "가", t, DateTimeKind.Utc, 9, (short)-2), (s, str, d, d.Kind, (int)list.Single(), (short)js));
	}

	[Fact]
	public void AccountLoginGoesThroughJNetClientsEncryptedFrameAndIsDispatched()
	{
		Engine.Reset();
		int gamePort = Server.Ports.Game;	// the session's game server (the server list names it) stays the one to use
		DictMgrUnity tables = DictMgrUnity.single;
		Server.GameServer server = Server.GameServer.Start(0);
		try
		{
			Info.jAccountInfo = null;
			// The game logs in only once Home has loaded the tables; the nick popup the handler opens
			// reads the static table (its defaults here).
			GameObject holder = new GameObject("Dict");
			holder.SetActive(false);
			DictMgrUnity.single = holder.AddComponent<DictMgrUnity>();
			Net("SetServerIPPort", "127.0.0.1", (ushort)server.Port);
			Net("AccountLogin_REQ", "x1@core", JClass.ELoginType.eGuest, "token");
			// The game calls Dispatch from PageMgr.Update; after storing the account the handler opens the nick popup.
			NetLibraryTests.Until(() => { try { Net("Dispatch"); } catch (TargetInvocationException) { } return Info.jAccountInfo != null; });
			Assert.Equal("x1@core", Info.jAccountInfo.m_strMail);
			Server.Account a = Server.Accounts.Get(Info.jAccountInfo.m_nAccountUID);
			Assert.Equal((short)a.Data.m_sAuthCode, (short)Info.jAccountInfo.m_sAuthCode);
		}
		finally
		{
			Net("Clear");
			server.Stop();
			Server.Ports.Game = gamePort;
			DictMgrUnity.single = tables;
		}
	}

	[Fact]
	public void ReadTabTxtFeedsDictRestFromATextAsset()
	{
		Engine.Reset();
		GameObject holder = new GameObject("Dict");
		holder.SetActive(false);
		DictMgrUnity mgr = holder.AddComponent<DictMgrUnity>();
		mgr.tas = new[] { new TextAsset("Hour\tPoint\r\n1\t10\r\n\r\n4\t\r\n6\t30\r\n") { name = "XLS.Rest" } };
		DictMgrUnity.single = mgr;
		DictRest rest = new DictRest();
		rest.LoadInfo(new GameObject("Owner").AddComponent<WaitRoll>());
		Engine.RunFrames(3);
		DictMgrUnity.single = null;
		Assert.Equal(1f, rest.GetProgress());
		Assert.Equal(new[] { 0, 10, 0, 30 }, new[] { 0, 3, 5, 7 }.Select(rest.GetRestPoint));
	}
}
