using System;

namespace UtilSys
{
	/// <summary>
	/// Holds one short for data tables, network buffers and account data. It converts to and from
	/// short implicitly, compares and hashes by value (so it works as a dictionary key), and prints
	/// like the short it holds.
	/// </summary>
	public struct JShort : IEquatable<JShort>
	{
		short m_value;

		public JShort(short value)
		{
			m_value = value;
		}

		public static implicit operator short(JShort value)
		{
			return value.m_value;
		}

		public static implicit operator JShort(short value)
		{
			return new JShort(value);
		}

		public bool Equals(JShort other)
		{
			return m_value == other.m_value;
		}

		public override bool Equals(object obj)
		{
			return obj is JShort && Equals((JShort)obj);
		}

		public override int GetHashCode()
		{
			return m_value.GetHashCode();
		}

		public override string ToString()
		{
			return m_value.ToString();
		}

		public string ToString(string format)
		{
			return m_value.ToString(format);
		}
	}
}
