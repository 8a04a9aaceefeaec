// Stand-in for the Nettention ProudNet library (Nettention.Proud): Message, the byte buffer an RMI is written into and read from.
using System;
using System.Text;

namespace Nettention.Proud
{
	/// <summary>
	/// A growable little-endian byte buffer with a read position. Fixed-size numbers are written
	/// as their bytes; WriteScalar writes a variable-length (zigzag LEB128) integer; a string is a
	/// scalar byte count and UTF-8 bytes; Write(byte[]) writes the bytes alone (the caller writes
	/// the count). Every Read returns false, and leaves the read position, when too few bytes remain.
	/// </summary>
	public class Message
	{
		byte[] m_data;
		int m_length;
		int m_readOffset;

		public Message()
		{
			m_data = new byte[64];
		}

		/// <summary>A message holding a copy of the given bytes, read from the start.</summary>
		public Message(byte[] data) : this(data, 0, data.Length) { }

		public Message(byte[] data, int offset, int count)
		{
			m_data = new byte[Math.Max(count, 1)];
			Buffer.BlockCopy(data, offset, m_data, 0, count);
			m_length = count;
		}

		/// <summary>Carried from the core; the replacement has one packet format.</summary>
		public bool SimplePacketMode { get; set; }

		public int ReadOffset
		{
			get { return m_readOffset; }
			set { m_readOffset = value < 0 ? 0 : (value > m_length ? m_length : value); }
		}

		public int Length { get { return m_length; } }

		/// <summary>A copy of the written bytes.</summary>
		public byte[] Data
		{
			get
			{
				byte[] a = new byte[m_length];
				Buffer.BlockCopy(m_data, 0, a, 0, m_length);
				return a;
			}
		}

		void Reserve(int more)
		{
			if (m_length + more <= m_data.Length)
				return;
			int size = m_data.Length * 2;
			while (size < m_length + more)
				size *= 2;
			Array.Resize(ref m_data, size);
		}

		void Put(ReadOnlySpan<byte> bytes)
		{
			Reserve(bytes.Length);
			bytes.CopyTo(new Span<byte>(m_data, m_length, bytes.Length));
			m_length += bytes.Length;
		}

		bool Take(int count, out ReadOnlySpan<byte> bytes)
		{
			if (count < 0 || m_length - m_readOffset < count)
			{
				bytes = default;
				return false;
			}
			bytes = new ReadOnlySpan<byte>(m_data, m_readOffset, count);
			m_readOffset += count;
			return true;
		}

		// ---- writing ----
		public void Write(bool value) { Write(value ? (byte)1 : (byte)0); }
		public void Write(byte value) { Reserve(1); m_data[m_length++] = value; }
		public void Write(sbyte value) { Write((byte)value); }
		public void Write(short value) { Span<byte> b = stackalloc byte[2]; BitConverter.TryWriteBytes(b, value); Put(b); }
		public void Write(ushort value) { Span<byte> b = stackalloc byte[2]; BitConverter.TryWriteBytes(b, value); Put(b); }
		public void Write(int value) { Span<byte> b = stackalloc byte[4]; BitConverter.TryWriteBytes(b, value); Put(b); }
		public void Write(uint value) { Span<byte> b = stackalloc byte[4]; BitConverter.TryWriteBytes(b, value); Put(b); }
		public void Write(long value) { Span<byte> b = stackalloc byte[8]; BitConverter.TryWriteBytes(b, value); Put(b); }
		public void Write(ulong value) { Span<byte> b = stackalloc byte[8]; BitConverter.TryWriteBytes(b, value); Put(b); }
		public void Write(float value) { Span<byte> b = stackalloc byte[4]; BitConverter.TryWriteBytes(b, value); Put(b); }
		public void Write(double value) { Span<byte> b = stackalloc byte[8]; BitConverter.TryWriteBytes(b, value); Put(b); }
		public void Write(RmiID value) { Write((ushort)value); }
		public void Write(HostID value) { Write((int)value); }

		/// <summary>The bytes alone, without a count.</summary>
		public void Write(byte[] value)
		{
			if (value != null)
				Put(value);
		}

		public void Write(string value)
		{
			byte[] b = Encoding.UTF8.GetBytes(value ?? string.Empty);
			WriteScalar(b.Length);
			Put(b);
		}

		public void WriteScalar(long value)
		{
			ulong v = (ulong)((value << 1) ^ (value >> 63));
			while (v >= 0x80)
			{
				Write((byte)(v | 0x80));
				v >>= 7;
			}
			Write((byte)v);
		}

		// ---- reading ----
		public bool Read(out bool value)
		{
			byte b;
			bool ok = Read(out b);
			value = b != 0;
			return ok;
		}

		public bool Read(out byte value)
		{
			value = 0;
			if (m_readOffset >= m_length)
				return false;
			value = m_data[m_readOffset++];
			return true;
		}

		public bool Read(out sbyte value) { byte b; bool ok = Read(out b); value = (sbyte)b; return ok; }
		public bool Read(out short value) { ReadOnlySpan<byte> b; bool ok = Take(2, out b); value = ok ? BitConverter.ToInt16(b) : (short)0; return ok; }
		public bool Read(out ushort value) { ReadOnlySpan<byte> b; bool ok = Take(2, out b); value = ok ? BitConverter.ToUInt16(b) : (ushort)0; return ok; }
		public bool Read(out int value) { ReadOnlySpan<byte> b; bool ok = Take(4, out b); value = ok ? BitConverter.ToInt32(b) : 0; return ok; }
		public bool Read(out uint value) { ReadOnlySpan<byte> b; bool ok = Take(4, out b); value = ok ? BitConverter.ToUInt32(b) : 0u; return ok; }
		public bool Read(out long value) { ReadOnlySpan<byte> b; bool ok = Take(8, out b); value = ok ? BitConverter.ToInt64(b) : 0L; return ok; }
		public bool Read(out ulong value) { ReadOnlySpan<byte> b; bool ok = Take(8, out b); value = ok ? BitConverter.ToUInt64(b) : 0UL; return ok; }
		public bool Read(out float value) { ReadOnlySpan<byte> b; bool ok = Take(4, out b); value = ok ? BitConverter.ToSingle(b) : 0f; return ok; }
		public bool Read(out double value) { ReadOnlySpan<byte> b; bool ok = Take(8, out b); value = ok ? BitConverter.ToDouble(b) : 0d; return ok; }
		public bool Read(out RmiID value) { ushort v; bool ok = Read(out v); value = (RmiID)v; return ok; }
		public bool Read(out HostID value) { int v; bool ok = Read(out v); value = (HostID)v; return ok; }

		/// <summary>Reads count bytes; null and false when fewer remain.</summary>
		public bool Read(out byte[] value, int count)
		{
			ReadOnlySpan<byte> b;
			if (!Take(count, out b))
			{
				value = null;
				return false;
			}
			value = b.ToArray();
			return true;
		}

		public bool Read(out string value)
		{
			int start = m_readOffset;
			long count = 0;
			ReadOnlySpan<byte> b;
			if (!ReadScalar(ref count) || count < 0 || count > int.MaxValue || !Take((int)count, out b))
			{
				m_readOffset = start;
				value = string.Empty;
				return false;
			}
			value = Encoding.UTF8.GetString(b);
			return true;
		}

		public bool ReadScalar(ref long value)
		{
			int start = m_readOffset;
			ulong v = 0;
			for (int shift = 0; shift < 70; shift += 7)
			{
				byte b;
				if (!Read(out b))
				{
					m_readOffset = start;
					return false;
				}
				v |= (ulong)(b & 0x7f) << shift;
				if ((b & 0x80) == 0)
				{
					value = (long)(v >> 1) ^ -(long)(v & 1);
					return true;
				}
			}
			m_readOffset = start;
			return false;
		}

		public bool ReadScalar(ref int value)
		{
			long v = 0;
			if (!ReadScalar(ref v) || v < int.MinValue || v > int.MaxValue)
				return false;
			value = (int)v;
			return true;
		}
	}
}
