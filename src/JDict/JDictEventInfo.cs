/*
 * Holds one event record as public fields, with defaults set by the constructor so that all four
 * strings start empty rather than null and the reward list exists but is empty.
 */
using System.Collections.Generic;


namespace JDict
{
	public class JDictEventInfo
	{
		public short m_sGroupID;
		public byte m_byEventType;
		public short m_siPrecedeGroupID;
		public byte m_byStartDate;
		public short m_sLimitAccountLv;
		public int m_nProgressPeriod;
		public bool m_bGMTool;
		public short m_sCarnivalOpenDay;
		public string m_strMainTitle;
		public string m_strTapTitle;
		public string m_strDesc;
		public string m_strIcon;
		public byte m_byStep;
		public int m_nGoalValue1;
		public int m_nGoalValue2;		
		public List<JClass.JRewardInfo> m_listItem;
		public short m_sSpecialBonusGogi;

		// Event types (m_byEventType) that the event list treats by name; ELocalEvent holds 1..13.
		public enum EType { LoginAccrue = 14, EventCubicPopin = 15 }
		
		public JDictEventInfo() 
		{
			m_sGroupID			= -1;
			m_byEventType		= 0;
			m_siPrecedeGroupID  = 0;
			// Start date, account level limit, progress period and carnival open day default to 1,
			// not 0.
			m_byStartDate		= 1;
			m_sLimitAccountLv	= 1;	
			m_nProgressPeriod	= 1;		
			m_bGMTool			= false;
			m_sCarnivalOpenDay	= 1;
			m_strMainTitle		= string.Empty;
			m_strTapTitle		= string.Empty;
			m_strDesc			= string.Empty;
			m_strIcon			= string.Empty;
			m_byStep			= 0;
			m_nGoalValue1 		= 0;
			m_nGoalValue2 		= 0;
			// The list is created here so callers can add rewards to it without a null check.
			m_listItem     		= new List<JClass.JRewardInfo> ();		
			m_sSpecialBonusGogi = 0;
		}
	}

}
