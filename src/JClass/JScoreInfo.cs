/*
 * Stores a score split into five parts and derives the total by summing them.
 */
using UtilSys;

namespace JClass
{
    public class JScoreInfo
    {
        public int m_nBaseScore;
        public int m_nClearScore;
        public int m_nHPScore;
        public int m_nTimeScore;
        public int m_nDamageScore;

        public JScoreInfo()
        {
            m_nBaseScore = 0;
            m_nClearScore = 0;
            m_nHPScore = 0;
            m_nTimeScore = 0;
            m_nDamageScore = 0;
        }


        /// <summary>
        /// Recomputed on each read; for parts 100, 50, 30, 20 and 0 it returns 200.
        /// </summary>
        public int m_nTotalScore
        {
            get { return m_nBaseScore + m_nClearScore + m_nHPScore + m_nTimeScore + m_nDamageScore; }
        }

        /// <summary> 인덱스로 점수 얻기 </summary>
        public int GetScore(int index)
        {
            // Indices 0 to 4 pick the parts in declaration order and 5 picks the total; any other
            // index returns 0.
            switch (index)
            {
                case 0: return m_nBaseScore;
                case 1: return m_nClearScore;
                case 2: return m_nHPScore;
                case 3: return m_nTimeScore;
                case 4: return m_nDamageScore;
                case 5: return m_nTotalScore;
                default: return 0;
            }
        }
    }
}
