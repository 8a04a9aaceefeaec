using System;

namespace UtilSys
{
	/// <summary>
	/// Holds one float for data tables, network buffers and account data. It converts to and from
	/// float implicitly, compares and hashes by value (so it works as a dictionary key), and prints
	/// like the float it holds.
	/// </summary>
	public struct JFloat : IEquatable<JFloat>
	{
		float m_value;

		public JFloat(float value)
		{
			m_value = value;
		}

		public static implicit operator float(JFloat value)
		{
			return value.m_value;
		}

		public static implicit operator JFloat(float value)
		{
			return new JFloat(value);
		}

		public bool Equals(JFloat other)
		{
			return m_value == other.m_value;
		}

		public override bool Equals(object obj)
		{
			return obj is JFloat && Equals((JFloat)obj);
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
