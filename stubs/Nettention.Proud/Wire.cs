// Stand-in for the Nettention ProudNet library (Nettention.Proud): the frames NetClient and NetServer exchange over TCP.
using System;
using System.IO;
using System.Net.Sockets;

namespace Nettention.Proud
{
	/// <summary>
	/// One frame = Int32 little-endian length of the rest, then a kind byte and its fields
	/// (Int32 little-endian host ids):
	///   Hello        client->server  Guid protocol version (16 bytes)
	///   JoinResult   server->client  Int32 ErrorType, Int32 the client's HostID
	///   RmiToHosts   client->server  Int32 n, n x Int32 target HostID, byte EncryptMode, byte CompressMode, message bytes
	///   RmiFromHost  server->client  Int32 sender HostID, bool relayed, byte EncryptMode, byte CompressMode, message bytes
	///   MemberJoin   server->client  Int32 member, Int32 group, Int32 member count
	///   MemberLeave  server->client  Int32 member, Int32 group, Int32 member count
	///   Ping         client->server  Int64 client time (ms)
	///   Pong         server->client  the Ping's Int64, echoed
	/// The message bytes start with the RmiID (UInt16) as the proxy wrote them.
	/// </summary>
	internal enum FrameKind : byte
	{
		Hello = 1,
		JoinResult = 2,
		RmiToHosts = 3,
		RmiFromHost = 4,
		MemberJoin = 5,
		MemberLeave = 6,
		Ping = 7,
		Pong = 8,
	}

	internal static class Wire
	{
		/// <summary>Writes one frame; the caller holds the stream's lock.</summary>
		public static void WriteFrame(Stream stream, MemoryStream body)
		{
			byte[] head = BitConverter.GetBytes((int)body.Length);
			stream.Write(head, 0, 4);
			stream.Write(body.GetBuffer(), 0, (int)body.Length);
			stream.Flush();
		}

		/// <summary>Reads one frame's body; null at the end of the stream.</summary>
		public static byte[] ReadFrame(Stream stream)
		{
			byte[] head = new byte[4];
			if (!ReadExactly(stream, head, 4))
				return null;
			int length = BitConverter.ToInt32(head, 0);
			if (length < 1)
				throw new InvalidDataException("bad frame length " + length);
			byte[] body = new byte[length];
			if (!ReadExactly(stream, body, length))
				return null;
			return body;
		}

		static bool ReadExactly(Stream stream, byte[] buffer, int count)
		{
			int got = 0;
			while (got < count)
			{
				int n = stream.Read(buffer, got, count - got);
				if (n <= 0)
					return false;
				got += n;
			}
			return true;
		}

		public static MemoryStream Begin(FrameKind kind)
		{
			MemoryStream ms = new MemoryStream();
			ms.WriteByte((byte)kind);
			return ms;
		}

		public static void PutInt(MemoryStream ms, int value)
		{
			ms.Write(BitConverter.GetBytes(value), 0, 4);
		}

		public static int GetInt(byte[] body, ref int pos)
		{
			int v = BitConverter.ToInt32(body, pos);
			pos += 4;
			return v;
		}
	}
}
