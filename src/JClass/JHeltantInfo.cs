/*
 * Data holders for the Heltant defense mode: per-area state (defense counts, recovery and attack
 * timers, guild name, reward flag), entry summaries with the player's own row plus other users'
 * rows, the player's play counters, ranking rows and pending rewards. Constructors set area
 * indices to -1, counts and timers to 0, strings empty and lists empty, while leader unit ID and
 * account level in user and rank rows start at 1.
 */
using System.Collections.Generic;

namespace JClass
{
	public class JHeltantDefAreaInfo
	{
		public short m_sAreaIdx;
		public bool m_bUserArea;
		public byte m_byAreaState;
		public short m_sMaxDefCnt;
		public short m_sRemainDefCnt;
		public int m_nRecoveryRemainTime;
		public short m_sAttackAreaIdx;
		public int m_nAttackRemainTime;
		public short m_sUserDefRemainCnt;
		public string m_strGuildName;
		public bool m_bReward;


		public JHeltantDefAreaInfo()
		{
			m_sAreaIdx = -1;
			m_bUserArea = false;
			m_byAreaState = 0;
			m_sMaxDefCnt = 0;
			m_sRemainDefCnt = 0;
			m_nRecoveryRemainTime = 0;

			m_sAttackAreaIdx = -1;
			m_nAttackRemainTime = 0;

			m_sUserDefRemainCnt = 0;

			m_strGuildName = string.Empty;

			m_bReward = false;
        }
    }

	public class JHeltantDefEnterUserInfo
	{
		public string m_strNick;
		public short m_sLeaderUnitID;
		public short m_sAccountLv;
		public string m_strGuildName;
		public short m_sAttackDefCnt;

		public JHeltantDefEnterUserInfo()
		{
			m_strNick = string.Empty;
			m_sLeaderUnitID = 1;
			m_sAccountLv = 1;
			m_strGuildName = string.Empty;
			m_sAttackDefCnt = 0;
        }
    }

	public class JHeltantDefEnterInfo
	{
		public int nTotAttackCnt;
		public int nTotJoinUserCnt;
		public int nTopGuildAttackCnt;
		public string strTopGuildName;
		public JHeltantDefEnterUserInfo jMyInfo;
		public List<JHeltantDefEnterUserInfo> listUserInfo;

        public JHeltantDefEnterInfo()
		{
			nTotAttackCnt = 0;
			nTotJoinUserCnt = 0;
			nTopGuildAttackCnt = 0;
			strTopGuildName = string.Empty;
			// Created in the constructor so jMyInfo is never null after construction, even before
			// any user rows are added to listUserInfo.
			jMyInfo = new JHeltantDefEnterUserInfo();
			listUserInfo = new List<JHeltantDefEnterUserInfo>();
		}
    }

	public class JHeltantDefUserInfo
    {
		public short m_sCurAreaIdx;
		public int m_nRecoveryRemainTime;
		public short m_sPlayRemainCnt;
		public byte m_byBuyPlayCnt;

		public JHeltantDefUserInfo()
        {
			m_sCurAreaIdx = -1;
			m_nRecoveryRemainTime = 0;
			m_sPlayRemainCnt = 0;
			m_byBuyPlayCnt = 0;
        }
	}

	public class JHeltantDefRankInfo
	{
		public int m_nRank;
		public string m_strNick;
		public short m_sLeaderUnitID;
		public short m_sAccountLv;
		public string m_strGuildName;
		public int m_nAttackScore;
		public int m_nDefScore;
		/// <summary>
		/// Kept as its own field; nothing here derives it from the attack and defense scores.
		/// </summary>
		public int m_nTotScore;

		public JHeltantDefRankInfo()
		{
			m_nRank = 0;
			m_strNick = string.Empty;
			m_sLeaderUnitID = 1;
			m_sAccountLv = 1;
			m_strGuildName = string.Empty;

			m_nAttackScore = 0;
			m_nDefScore = 0;
			m_nTotScore = 0;
        }
    }

	public class JHeltantDefRewardInfo
    {
		/// <summary>
		/// Uses field initializers instead of a constructor, giving a UID and area index of -1,
		/// zero time and an empty reward list.
		/// </summary>
		public long m_nHelDefRewardUID = -1;
		public short m_sAreaIdx = -1;
		public int m_nRemainTime = 0;
		public List<JRewardInfo> m_listRewardInfo = new List<JRewardInfo>();
    }
}
