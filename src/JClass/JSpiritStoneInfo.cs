/*
 * Holds a spirit stone's UID, ID and count.
 */
namespace JClass
{
	public class JSpiritStoneInfo
	{			
		public long		m_nSpiritStoneUID;			// 영혼석 UID
		public short	m_sSpiritStoneID;			// 영혼석 ID
		public int		m_nSpiritStoneCnt;			// 영혼석 갯수

		public JSpiritStoneInfo()
		{
			m_nSpiritStoneUID = -1;
            m_sSpiritStoneID = -1;
			m_nSpiritStoneCnt = 0;
		}

		/// <summary>
		/// Copies the three fields from info; a null info throws.
		/// </summary>
		public JSpiritStoneInfo(JSpiritStoneInfo info)
		{
			m_nSpiritStoneUID = info.m_nSpiritStoneUID;
			m_sSpiritStoneID = info.m_sSpiritStoneID;
			m_nSpiritStoneCnt = info.m_nSpiritStoneCnt;
		}

    }
	
}
