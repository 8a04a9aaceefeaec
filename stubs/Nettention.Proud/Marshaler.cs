// Stand-in for the Nettention ProudNet library (Nettention.Proud): Marshaler, the static writers and readers the generated RMI code calls.
using System;

namespace Nettention.Proud
{
	/// <summary>
	/// Writes and reads RMI arguments through Message. Each Read assigns a default value when the
	/// message runs short (the stub's PostCheckReadMessage then reports it). The project's own
	/// types (JEventBuff, lists) go through its JP2P.JMarshaler, which derives from this class.
	/// </summary>
	public class Marshaler
	{
		public static void Write(Message msg, bool value) { msg.Write(value); }
		public static void Write(Message msg, byte value) { msg.Write(value); }
		public static void Write(Message msg, sbyte value) { msg.Write(value); }
		public static void Write(Message msg, short value) { msg.Write(value); }
		public static void Write(Message msg, ushort value) { msg.Write(value); }
		public static void Write(Message msg, int value) { msg.Write(value); }
		public static void Write(Message msg, uint value) { msg.Write(value); }
		public static void Write(Message msg, long value) { msg.Write(value); }
		public static void Write(Message msg, ulong value) { msg.Write(value); }
		public static void Write(Message msg, float value) { msg.Write(value); }
		public static void Write(Message msg, double value) { msg.Write(value); }
		public static void Write(Message msg, string value) { msg.Write(value); }
		public static void Write(Message msg, HostID value) { msg.Write(value); }

		/// <summary>A scalar count, then the bytes.</summary>
		public static void Write(Message msg, byte[] value)
		{
			value = value ?? new byte[0];
			msg.WriteScalar(value.Length);
			msg.Write(value);
		}

		public static void Write(Message msg, ByteArray value)
		{
			Write(msg, value == null ? null : value.data);
		}

		public static bool Read(Message msg, out bool value) { return msg.Read(out value); }
		public static bool Read(Message msg, out byte value) { return msg.Read(out value); }
		public static bool Read(Message msg, out sbyte value) { return msg.Read(out value); }
		public static bool Read(Message msg, out short value) { return msg.Read(out value); }
		public static bool Read(Message msg, out ushort value) { return msg.Read(out value); }
		public static bool Read(Message msg, out int value) { return msg.Read(out value); }
		public static bool Read(Message msg, out uint value) { return msg.Read(out value); }
		public static bool Read(Message msg, out long value) { return msg.Read(out value); }
		public static bool Read(Message msg, out ulong value) { return msg.Read(out value); }
		public static bool Read(Message msg, out float value) { return msg.Read(out value); }
		public static bool Read(Message msg, out double value) { return msg.Read(out value); }
		public static bool Read(Message msg, out string value) { return msg.Read(out value); }
		public static bool Read(Message msg, out HostID value) { return msg.Read(out value); }

		public static bool Read(Message msg, out byte[] value)
		{
			int start = msg.ReadOffset;
			int count = 0;
			if (!msg.ReadScalar(ref count) || !msg.Read(out value, count))
			{
				msg.ReadOffset = start;
				value = new byte[0];
				return false;
			}
			return true;
		}

		public static bool Read(Message msg, out ByteArray value)
		{
			byte[] data;
			bool ok = Read(msg, out data);
			value = new ByteArray(data);
			return ok;
		}
	}
}
