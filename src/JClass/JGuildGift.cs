/*
 * Records a guild gift's UID, gold amount, nickname and registration time, all starting unset or
 * zero.
 */
using UtilSys;

namespace JClass
{
	public class JGuildGift
	{
		public long	m_nUID;
		public int	m_nGiftGold;
		public string m_strNick;
        public short  m_sLastRegTime;

		public JGuildGift()
		{
            m_nUID = -1;
			m_nGiftGold = 0;
			m_strNick = string.Empty;
			m_sLastRegTime = 0;
		}
	}
}
