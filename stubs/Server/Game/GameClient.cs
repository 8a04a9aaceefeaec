// Stand-in for the game server: a one-call client of JNetClient's protocol, for tests and tools.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using JEvtSys;
using UtilSys;

namespace Server
{
	public static class GameClient
	{
		/// <summary>
		/// Sends one request as JNetClient.Send frames it and returns the reply event (result in
		/// m_eRetValue, body decompressed and ready to Read()).
		/// </summary>
		public static JEvent Request(int port, JEvent req, int accountUID = 0, short authCode = 0)
		{
			JEventBuff o = new JEventBuff();
			o.Put((short)req.m_eEventID).Put(accountUID).Put((JShort)authCode).Put(req.m_jBuff);
			byte[] enc = JUtil.EncryptData(o.m_listBuff.ToArray());
			using (TcpClient tcp = new TcpClient(Ports.Host, port))
			{
				NetworkStream s = tcp.GetStream();
				s.Write(BitConverter.GetBytes(enc.Length + 2), 0, 4);
				s.Write(enc, 0, enc.Length);
				MemoryStream all = new MemoryStream();
				s.CopyTo(all);
				byte[] frame = all.ToArray();
				byte[] plain;
				byte[] body = new byte[frame.Length - 4];
				Buffer.BlockCopy(frame, 4, body, 0, body.Length);
				JUtil.DecryptData(body, out plain);
				JEventBuff r = new JEventBuff(plain);
				short id = 0, result = 0;
				Dictionary<short, byte> quests = new Dictionary<short, byte>();
				List<short> achieves = new List<short>();
				r.Get(ref id).Get(ref result).Get(ref quests).Get(ref achieves);
				JEvent ack = new JEvent((EEventID)id);
				ack.m_eRetValue = (JError)result;
				r.Get(ref ack.m_jBuff);
				if (ack.m_jBuff.m_bIsCompress)
					ack.m_jBuff.Decompress();
				return ack;
			}
		}
	}
}
