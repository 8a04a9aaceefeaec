using System;

namespace UtilSys
{
	/// <summary>
	/// Holds one int for data tables, network buffers and account data. It converts to and from
	/// int implicitly, compares and hashes by value (so it works as a dictionary key), and prints
	/// like the int it holds.
	/// </summary>
	public struct JInt : IEquatable<JInt>
	{
		int m_value;

		public JInt(int value)
		{
			m_value = value;
		}

		public static implicit operator int(JInt value)
		{
			return value.m_value;
		}

		public static implicit operator JInt(int value)
		{
			return new JInt(value);
		}

		public bool Equals(JInt other)
		{
			return m_value == other.m_value;
		}

		public override bool Equals(object obj)
		{
			return obj is JInt && Equals((JInt)obj);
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
