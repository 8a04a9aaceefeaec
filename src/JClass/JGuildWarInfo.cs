/*
 * Holds guild war data: four buff donation totals, the skirmish tally of stars, plays and users
 * for both guilds, an enemy's profile with its party setup, per-fight records and status board
 * rows. Each class only stores fields. Constructors set zeros, -1 UIDs or empty strings and create
 * empty collections.
 */
using System.Collections.Generic;
using UtilSys;

namespace JClass
{
	public class JGuildWarBuffDonate
	{
		public int m_nBuffDonate1;
		public int m_nBuffDonate2;
		public int m_nBuffDonate3;
		public int m_nBuffDonate4;

		public JGuildWarBuffDonate()
		{
			m_nBuffDonate1 = 0;
			m_nBuffDonate2 = 0;
			m_nBuffDonate3 = 0;
			m_nBuffDonate4 = 0;
		}
	}

	/// <summary>
	/// The My and Other fields mirror each other, one set for each of the two guilds.
	/// </summary>
	public class JGuildWarSkirmishInfo
	{
		public short	m_sMyGuildStar;
		public byte		m_byMyGuildPlayCnt;
		public byte		m_byMyGuildUserCnt;

		public short	m_sOtherGuildStar;
		public byte		m_byOtherGuildPlayCnt;
		public byte		m_byOtherGuildUserCnt;

		public JGuildWarSkirmishInfo()
		{
			m_sMyGuildStar = 0;
			m_byMyGuildPlayCnt = 0;
			m_byMyGuildUserCnt = 0;

			m_sOtherGuildStar = 0;
			m_byOtherGuildPlayCnt = 0;
			m_byOtherGuildUserCnt = 0;
		}
	}

	/// <summary>
	/// Describes an opponent plus the party data needed to field it: units grouped under a byte
	/// key, guild and account skills, unit scores and active spirits.
	/// </summary>
	public class JGuildWarSkirmishEnemyInfo
	{
		public int			m_nGuildUID;
		public int			m_nAccountUID;
		public string		m_strNick;
		public int			m_nAccountExp;
		public short		m_sLeaderUnitID;
		public int			m_nRank;
		public short		m_sStar;
		public bool			m_bHide;
		public bool			m_bIsReplay;

		public string		m_strBestNick;

		// 파티 정보
		public byte m_byUnitUpgStep;
		public short m_sCostumeID;
		public Dictionary<byte, List<JUnitInfo>> m_dictUnitInfo;
		public JGuildSkillInfo m_jGuildSkillInfo;
		public Dictionary<JShort, JByte> m_dictAccountSkill;
		public Dictionary<short, float> m_dictUnitScore;
        public Dictionary<long, JSpiritInfo> m_dictSpiritActive;

		public JGuildWarSkirmishEnemyInfo()
		{
			m_nGuildUID = -1;
			m_nAccountUID = -1;
			m_strNick = string.Empty;
			m_nAccountExp = 0;
			m_sLeaderUnitID = -1;
			m_nRank = 0;
			m_sStar = 0;
			// A new enemy entry starts hidden, with upgrade step 1 and costume -1.
			m_bHide = true;
			m_bIsReplay = false;

			m_strBestNick = string.Empty;

			m_byUnitUpgStep = 1;
			m_sCostumeID = -1;
			m_dictUnitInfo = new Dictionary<byte, List<JUnitInfo>>();
			m_jGuildSkillInfo = new JGuildSkillInfo();
			m_dictAccountSkill = new Dictionary<JShort, JByte>();
			m_dictUnitScore = new Dictionary<short, float>();

		    m_dictSpiritActive = new Dictionary<long, JSpiritInfo>();
		}
	}
	/// <summary>
	/// One skirmish result that pairs a player's nick and rank with the other side's nick and rank,
	/// plus stars.
	/// </summary>
	public class JGuildWarSkirmishRecordInfo
	{
		public int m_nGuildUID;
		public int m_nAccountUID;
		public short m_sLeaderUnitID;
		public string m_strNick;
		public int m_nRank;
		public short m_sStar;

		public string m_strOtherNick;
		public int m_nOtherRank;

		public JGuildWarSkirmishRecordInfo()
		{
			m_nGuildUID = -1;
			m_nAccountUID = -1;
			m_sLeaderUnitID = -1;
			m_strNick = string.Empty;
			m_nRank = 0;
			m_sStar = 0;

			m_strOtherNick = string.Empty;
			m_nOtherRank = 0;
		}
	}

	/// <summary>
	/// A per-player status row with team, job, conquest value, and battle and win counts.
	/// </summary>
	public class JGuildWarStatusBoard
	{
		public byte m_byTeam;
		public string m_strNick;
		public byte m_byJob;
		public int m_nConqure;
		public short m_sBattleCnt;
		public short m_sBattleWinCnt;

		public JGuildWarStatusBoard()
		{
			m_byTeam = 0;
			m_strNick = string.Empty;
			m_byJob = 0;
			m_nConqure = 0;
			m_sBattleCnt = 0;
			m_sBattleWinCnt = 0;
		}
	}
}
