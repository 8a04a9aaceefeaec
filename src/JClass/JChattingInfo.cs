/*
 * Carries chat notices about rewards a user obtained. JChatUserNoticeMsg is the full message, with
 * nickname, level, unit and time. JChatUserNoticeInfo holds only the source and reward part and
 * can be built straight from a random-box result. The Type enum names where the reward came from.
 */
using System;

namespace JClass
{
	public class JChatUserNoticeMsg
	{
		public enum Type
		{
			eDimensionPull = 0,
			eRandombox,
			eRollLuckyEvent,
			eTower,
            eRoulette,
		}

		public string m_strNick;
		public short m_sAccountLv;
		public short m_sUnitID;
		public Type m_eSourceType;
		public short m_sSourceID;
		public byte	m_byRewardType;
		public short m_sRewardID;
		public int m_nRewardValue;
		public DateTime m_dTime;

		public JChatUserNoticeMsg()
		{
			m_strNick = string.Empty;
			m_sAccountLv = -1;
			m_sUnitID = -1;
			m_eSourceType = Type.eDimensionPull;
			m_sSourceID = -1;
			m_byRewardType = 0;
			m_sRewardID = -1;
			m_nRewardValue = -1;
			// The message is stamped with the local time at construction.
			m_dTime = DateTime.Now;
		}
	}

	public class JChatUserNoticeInfo
	{
        public JChatUserNoticeMsg.Type m_eSourceType;
        public short m_sSourceID;
        public byte m_byRewardType;
        public short m_sRewardID;
        public int m_nRewardValue;

		public JChatUserNoticeInfo()
		{
			m_eSourceType = JChatUserNoticeMsg.Type.eDimensionPull;
			m_sSourceID = -1;
			m_byRewardType = 0;
			m_sRewardID = -1;
			m_nRewardValue = -1;
		}

		/// <summary>
		/// Copies the reward type, ID and count from jReward, with the count going into
		/// m_nRewardValue; a null jReward throws.
		/// </summary>
		public JChatUserNoticeInfo(JChatUserNoticeMsg.Type eSourceType, short sSourceID, JResultRandomBoxInfo jReward)
		{
			m_eSourceType = eSourceType;
			m_sSourceID = sSourceID;
			m_byRewardType = jReward.m_byRewardType;
			m_sRewardID = jReward.m_sRewardID;
			m_nRewardValue = jReward.m_nCount;
		}
	}
}
