/*
 * Exercises the network library, JEventBuff compression and the Opus codec directly, with no game
 * UI. The RMI test starts a NetServer on port 0 and reads the bound LocalPort, then joins a
 * NetClient with the same protocol version. It pumps the client with FrameMove inside Until until
 * the join callback fires, and always disconnects and stops in finally. The other two tests
 * round-trip data in memory and check it against the input.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using JEvtSys;
using Nettention.Proud;
using Xunit;

// The network library, QuickLZ and Opus as the first commit's code uses them.
[CleanLog]
public class NetLibraryTests
{
	// Polls until done (5 s), so a broken job fails instead of hanging.
	internal static void Until(Func<bool> done)
	{
		Stopwatch sw = Stopwatch.StartNew();
		while (!done())
		{
			// Fails once 5 s pass, and sleeps 5 ms between polls so the loop does not spin.
			Assert.True(sw.ElapsedMilliseconds < 5000, "timed out");
			System.Threading.Thread.Sleep(5);
		}
	}

	[Fact]
	public void ProxyCallIsDispatchedIntoTheServerStubWithTheSameValues()
	{
		ChatC2S.Stub stub = new ChatC2S.Stub();
		object[] got = null;
		stub.Chat_Link_REQ = (remote, ctx, msg, type, link, data, lengths) => { got = new object[] { msg, type, link, data, lengths }; return true; };
		NetServer server = new NetServer();
		server.AttachStub(stub);
		server.Start(new StartServerParameter { tcpPort = 0, protocolVersion = new Nettention.Proud.Guid(JP2P.Vars.m_Version) });
		NetClient client = new NetClient();
		ChatC2S.Proxy proxy = new ChatC2S.Proxy();
		client.AttachProxy(proxy);
		ErrorInfo joined = null;
		client.JoinServerCompleteHandler = (info, reply) => joined = info;
		try
		{
			client.Connect(new NetConnectionParam { serverIP = "127.0.0.1", serverPort = (ushort)server.LocalPort, protocolVersion = new Nettention.Proud.Guid(JP2P.Vars.m_Version) });
			Until(() => { client.FrameMove(); return joined != null; });
			Assert.Equal(ErrorType.Ok, joined.errorType);
			// The values probe encoding edges: non-ASCII text, a byte above 127, a long below the
			// int range (-5000000000 < -2147483648), bytes 0 and 255, and an empty list.
			proxy.Chat_Link_REQ(HostID.HostID_Server, RmiContext.ReliableSend, "말 hi", (byte)200, -5000000000L, new List<byte> { 0, 255, 7 }, new List<byte>());
			Until(() => got != null);
			// xUnit compares the arrays element by element and the lists by contents, so each
			// value must arrive unchanged.
			Assert.Equal(new object[] { "말 hi", (byte)200, -5000000000L, new List<byte> { 0, 255, 7 }, new List<byte>() }, got);
		}
		finally
		{
			client.Disconnect();
			server.Stop();
		}
	}

	[Fact]
	public void JEventBuffCompressesThroughQuickLZOnlyWhenSmallerAndRestores()
	{
		// A 17-character phrase repeated 20 times gives 340 very repetitive characters, so QuickLZ
		// output is shorter and Compress returns true.
		JEventBuff body = new JEventBuff().Put(new StringBuilder().Insert(0, "unit 1001 lv 30; ", 20).ToString());
		byte[] plain = body.m_listBuff.ToArray();
		Assert.True(body.Compress(false));
		Assert.True(body.m_listBuff.Count < plain.Length);
		// Putting the compressed body into another buffer and reading it back with Get mimics a
		// frame; the read buffer must keep the compressed flag so Decompress restores the plain
		// bytes.
		JEventBuff frame = new JEventBuff(new JEventBuff().Put(body).m_listBuff.ToArray());
		JEventBuff back = new JEventBuff();
		frame.Get(ref back);
		Assert.True(back.m_bIsCompress && back.Decompress());
		Assert.Equal(plain, back.m_listBuff.ToArray());

		// 150 random bytes from a fixed seed do not shrink, so Compress must return false and
		// leave the bytes as they were.
		byte[] noise = new byte[150];
		new Random(1).NextBytes(noise);
		JEventBuff raw = new JEventBuff(noise);
		Assert.False(raw.Compress(false));
		Assert.Equal(noise, raw.m_listBuff.ToArray());
	}

	[Fact]
	public void ToneEncodedWithOpusDecodesAtTheSameLevelAndPitch()
	{
		// 320 samples at 16000 Hz is a 20 ms frame; 50 frames make one second of a 440 Hz sine at
		// amplitude 0.5.
		const int rate = 16000, n = 320;
		OpusEncoder enc = new OpusEncoder(rate, eOpusChannel.Mono, eOpusApplication.Voip);
		OpusDecoder dec = new OpusDecoder(rate, eOpusChannel.Mono);
		List<float> output = new List<float>();
		for (int f = 0; f < 50; f++)
		{
			float[] pcm = new float[n];
			for (int i = 0; i < n; i++)
				pcm[i] = 0.5f * (float)Math.Sin(2 * Math.PI * 440 * (f * n + i) / rate);
			byte[] packet;
			Assert.True(enc.encode(pcm, out packet) > 0);
			float[] o = dec.decode(new List<byte>(packet));
			Assert.Equal(n, o.Length);
			// Only the last 25 frames are measured, skipping the codec's start-up.
			if (f >= 25) output.AddRange(o);
		}
		enc.Dispose();
		dec.Dispose();
		double sum = 0;
		int crossings = 0;
		for (int i = 0; i < output.Count; i++)
		{
			sum += output[i] * output[i];
			if (i > 0 && output[i - 1] < 0 != output[i] < 0) crossings++;
		}
		// An ideal 0.5 sine has RMS 0.5/√2 ≈ 0.354. The 25 frames × 320 = 8000 samples are 0.5 s,
		// in which 440 Hz makes 220 cycles and 440 crossings, and 440 / 2 / 0.5 gives 440 Hz.
		double rms = Math.Sqrt(sum / output.Count), hz = crossings / 2.0 / (output.Count / (double)rate);
		Assert.InRange(rms, 0.2, 0.5);
		Assert.InRange(hz, 400, 480);
	}
}
