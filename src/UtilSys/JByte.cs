using System;

namespace UtilSys
{
	/// <summary>
	/// Holds one byte for data tables, network buffers and account data. It converts to and from
	/// byte implicitly, compares and hashes by value (so it works as a dictionary key), and prints
	/// like the byte it holds.
	/// </summary>
	public struct JByte : IEquatable<JByte>
	{
		byte m_value;

		public JByte(byte value)
		{
			m_value = value;
		}

		public static implicit operator byte(JByte value)
		{
			return value.m_value;
		}

		public static implicit operator JByte(byte value)
		{
			return new JByte(value);
		}

		/// <summary>
		/// Table cells that hold a base stat (unit special stat, training stat) are JBytes.
		/// </summary>
		public static explicit operator JDict.BaseStatType(JByte value)
		{
			return (JDict.BaseStatType)value.m_value;
		}

		public bool Equals(JByte other)
		{
			return m_value == other.m_value;
		}

		public override bool Equals(object obj)
		{
			return obj is JByte && Equals((JByte)obj);
		}

		public override int GetHashCode()
		{
			return m_value.GetHashCode();
		}

		public override string ToString()
		{
			return m_value.ToString();
		}
	}
}
