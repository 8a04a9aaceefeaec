/*
 * Holds guild ranking rows. JGuildRankScore is one per guild, with an overall score, rank and four
 * per-content scores. JGuildRankUserScore is one per member, with a total and the same four
 * scores.
 */
using UtilSys;

namespace JClass
{
	public class JGuildRankScore
	{
		public short m_sDBIdx;
		public int m_nGuildUID;
		public string m_strGuildName;
		public byte  m_byGuildLv;
		public int m_nScore;
		public int	m_nGuildWarScore;
		public int	m_nUnitBattleScore;
		public int	m_nLenusScore;
		public int	m_nRank;
		public int	m_nHelDefScore;

		public JGuildRankScore()
		{
			m_sDBIdx = -1;
			m_nGuildUID = -1;
			m_strGuildName = string.Empty;
			m_byGuildLv = 1;
			m_nScore = 0;
			m_nGuildWarScore = 0;
			m_nUnitBattleScore = 0;
			m_nLenusScore = 0;
			m_nRank = 0;
			m_nHelDefScore = 0;
		}
	}

	public class JGuildRankUserScore
	{
		public string m_strNick;
		public short m_sAccountLv;
		public short m_sLeaderUnitID;
		/// <summary>
		/// The total is stored as received and is not computed from the four scores here.
		/// </summary>
		public int m_nTotalScore;
		public int	m_nGuildWarScore;
		public int	m_nUnitBattleScore;
		public int	m_nLenusScore;
		public int	m_nHelDefScore;

		public JGuildRankUserScore()
		{
			m_strNick = string.Empty;
			m_sAccountLv = 1;
			m_sLeaderUnitID = 1;
			m_nTotalScore = 0;
			m_nGuildWarScore = 0;
			m_nUnitBattleScore = 0;
			m_nLenusScore = 0;
			m_nHelDefScore = 0;
		}
	}

}
