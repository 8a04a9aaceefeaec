/*
 * Holds world raid data: the player's play and buy counts, state, remaining seconds, buff, rank
 * and donation; ranking rows by damage and rank score; donation ranking rows; and an extra summary
 * mixing personal, guild and overall totals. Donation and damage values are long. Defaults are
 * zero, with -1 account UIDs and leader unit 1.
 */
using UtilSys;

namespace JClass
{
	public class JWorldRaidInfo
	{
		public short m_sPlayCnt;
		public short m_sBuyCnt;
		public byte	m_byState;
		public int m_nRemainSec;
		public int m_nBuffID;
		public int m_nRank;
		public long m_nDonate;

		public JWorldRaidInfo()
		{
			m_sPlayCnt = 0;
			m_sBuyCnt = 0;
			m_byState = 0;
			m_nRemainSec = 0;
			m_nBuffID = 0;
			m_nRank = 0;
			m_nDonate = 0L;
		}
	}

	public class JWorldRaidRankInfo
	{
		public int m_nAccountUID;
		public string m_strNick;
		public int m_nAccountExp;
		public short m_sLeaderUnitID;
		public short m_sTotPlayCnt;
		public int m_nRank;
		public long m_nDamage;
		public long m_nRankScore;
		public long m_nDonate;

		public JWorldRaidRankInfo()
		{
			m_nAccountUID = -1;
			m_strNick = string.Empty;
			m_nAccountExp = 0;
			m_sLeaderUnitID = 1;
			m_sTotPlayCnt = 0;
			m_nRank = 0;
			m_nDamage = 0L;
			m_nRankScore = 0L;
			m_nDonate = 0L;
		}
	}

	public class JWorldRaidDonateRankInfo
	{
		public int m_nAccountUID;
		public string m_strNick;
		public int m_nAccountExp;
		public short m_sLeaderUnitID;
		public long m_nDonate;

		public JWorldRaidDonateRankInfo()
		{
			m_nAccountUID = -1;
			m_strNick = string.Empty;
			m_nAccountExp = 0;
			m_sLeaderUnitID = 1;
			m_nDonate = 0L;
		}
	}

	/// <summary>
	/// Combines the player's nick, exp and donation with the guild's name, level and donation, plus
	/// overall damage and donation totals.
	/// </summary>
	public class JWorldRaidExtraInfo
	{
		public string m_strNick;
		public int m_nExp;
		public short m_sLeaderUnitID;
		public long m_nDonate;
		public string m_strGuildName;
		public long m_nGuildDonate;
		public byte m_byGuildLv;
		public long m_nTotDamage;
		public long m_nTotDonate;

		public JWorldRaidExtraInfo()
		{
			m_strNick = string.Empty;
			m_nExp = 0;
			m_sLeaderUnitID = 1;
			m_nDonate = 0L;
			m_strGuildName = string.Empty;
			m_nGuildDonate = 0L;
			m_nTotDamage = 0L;
			m_byGuildLv = 1;
			m_nTotDonate = 0L;
		}
	}
}
