/*
 * Keeps one on/off flag per game feature. The constructor clears every flag, so readers see false
 * until something sets one.
 */
namespace JClass
{
    public class JAlram
    {
        public bool m_bAlramMine;
        public bool m_bAlramArena;
        public bool m_bAlramCostume;
        public bool m_bAlramGuildGift;
        public bool m_bAlramGuildWarSkirmish;
        public bool m_bAlramGuildRaid;
		public bool m_bAlramGuildTribute;
        public bool m_bAlramWorldRaidDonate;
        public bool m_bAlramWorldRaidAttack;
        public bool m_bAlramEternityForestAllReward;

        /// <summary>
        /// A new instance reports false for all ten flags.
        /// </summary>
        public JAlram()
        {
            m_bAlramMine = false;
            m_bAlramArena = false;
            m_bAlramCostume = false;
            m_bAlramGuildGift = false;
            m_bAlramGuildWarSkirmish = false;
            m_bAlramGuildRaid = false;
			m_bAlramGuildTribute = false;
            m_bAlramWorldRaidDonate = false;
            m_bAlramWorldRaidAttack = false;
            m_bAlramEternityForestAllReward = false;
        }
    }
}
