/*
 * Tracks a guild's daily tribute: five needed items, each with a state, the contributing user and
 * point values, plus the day's rewards. The day counts as done once every slot is complete.
 */
namespace JClass
{
	public class JGuildTributeItem
	{
		public enum EState
		{
			eReady,
			eComplete,
			eRequest,
			eRequestComplete,
		}

		public JGuildTributeItem()
		{
			m_byIdx = 0;
			m_jNeedItem = new JRewardInfo();
			m_byState = 0;
			m_sTributeUserUnitID = -1;
			m_strTributeUserNick = string.Empty;
			m_sTributePoint = 0;
			m_sHelpTributePoint = 0;
		}

		public JGuildTributeItem(byte idx, JRewardInfo rew, short point, short helpPoint)
		{
			m_byIdx = idx;
			m_jNeedItem = rew;
			m_byState = 0;
			m_sTributeUserUnitID = -1;
			m_strTributeUserNick = string.Empty;
			m_sTributePoint = point;
			m_sHelpTributePoint = helpPoint;
		}

		/// <summary>
		/// Converts between the enum and the stored JByte through byte casts, so a default 0 reads
		/// as eReady.
		/// </summary>
		public EState m_eState
		{
			get { return (EState)(byte)m_byState; }
			set { m_byState = (UtilSys.JByte)(byte)value; }
		}

		public bool isComplete
		{
			// Both the plain and the request variant of completion count as complete, so eReady
			// and eRequest items are still open.
			get { return m_eState == EState.eComplete || m_eState == EState.eRequestComplete; }
		}

		public byte m_byIdx;
		public JRewardInfo m_jNeedItem;
		public UtilSys.JByte m_byState;
		public short m_sTributeUserUnitID;
		public string m_strTributeUserNick;
		public short m_sTributePoint;
		public short m_sHelpTributePoint;
	}

	public class JGuildTributeTodayInfo
	{
		public JGuildTributeItem[] m_arNeedItem;
		public JRewardInfo m_jDailyReward;
		public JRewardInfo m_jTributeReward;
		public bool m_bDailyRewardGet;
		public short m_sStackPoint;

		public JGuildTributeTodayInfo()
		{
			m_arNeedItem = new JGuildTributeItem[5];

			for (int loop = 0; loop < m_arNeedItem.Length; ++loop)
			{
				m_arNeedItem[loop] = new JGuildTributeItem();
			}

			m_jDailyReward = new JRewardInfo();
			m_jTributeReward = new JRewardInfo();
			m_bDailyRewardGet = false;
			m_sStackPoint = -1;
		}

		public bool isComplete
		{
			get { return GetRemainCount() == 0; }
		}

		/// <summary>
		/// Counts the slots that are not yet complete. A fresh instance returns 5; with two
		/// complete slots it returns 3.
		/// </summary>
		public short GetRemainCount()
		{
			short sRet = 0;

			for (int loop = 0; loop < m_arNeedItem.Length; ++loop )
			{
				if (m_arNeedItem[loop].isComplete == false)
				{
					sRet++;
				}
			}
			
			return sRet;
		}
	}
}
