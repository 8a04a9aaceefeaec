/*
 * Holds arena data: a player's rank, best score breakdown, bought and remaining plays and open
 * deck; ranking rows; and past match records with compact party units. Total scores are read
 * through to JScoreInfo rather than stored.
 */
using System.Collections.Generic;

namespace JClass
{
    public class JLettiArenaInfo
    {
        public int m_nRank;
        public JScoreInfo m_jTopScore;
        public byte m_byBuyPlayCnt;
        public short m_sRemainPlay;
        public byte m_byOpenDeckIndex;

        public JLettiArenaInfo()
        {
            m_nRank = -1;
            m_jTopScore = new JScoreInfo();
            m_byBuyPlayCnt = 0;
            m_sRemainPlay = -1;
            m_byOpenDeckIndex = 0;
        }

        /// <summary>
        /// Sums the top score's five parts each time it is read.
        /// </summary>
        public int m_nTotalScore
        {
            get { return m_jTopScore.m_nTotalScore; }
        }
    }

    public class JLettiRankInfo
    {
        public int m_nRank;
        public int m_nAccountUID;
        public short m_sLeaderUnitID;
        public string m_strNick;
        public int m_nAccountExp;
        public int m_nScore;

        public JLettiRankInfo()
        {
            m_nRank = 0;
            m_sLeaderUnitID = -1;
            m_strNick = string.Empty;
            m_nScore = 0;
            m_nAccountUID = -1;
            m_nAccountExp = -1;
        }
    }

    public class JLettiHistory
    {
        public long m_nUID;
        public byte m_byRemainHero;
        public byte m_byRemainEnemy;
        public byte m_byEnemyIdx;
        /// <summary>
        /// Each party unit is packed into one int by JUnitCompact.
        /// </summary>
        public List<JUnitCompact> m_listPartyInfo;
        public JScoreInfo m_jScoreInfo;
        public int m_nLastRegDate;

        public JLettiHistory()
        {
            m_nUID = -1;
            m_byRemainHero = 0;
            m_byRemainEnemy = 0;
            m_byEnemyIdx = 0;
            m_listPartyInfo = new List<JUnitCompact>();
            m_jScoreInfo = new JScoreInfo();
        }

        /// <summary>
        /// Counts as a win only when more heroes than enemies remain, so a 2 to 2 tie is not a win.
        /// </summary>
        public bool isWin
        {
            get { return m_byRemainHero > m_byRemainEnemy; }
        }
    }
}
