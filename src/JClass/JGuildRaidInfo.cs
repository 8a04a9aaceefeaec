/*
 * Describes guild raid data: the raid's ID, level, remaining HP, four clear counters and matching
 * remaining-time values, per-user damage and contribution rows, a reward key, and snapshots of a
 * member's or helper's units. Each class only holds data. Constructors set zeros for raid
 * counters, -1 for account UIDs and 1 for leader unit or level, and they create empty collections
 * so callers can add to them without null checks. No code links the classes; they share the raid
 * UID, ID and level only as matching field values.
 */
using System.Collections.Generic;
using UtilSys;

namespace JClass
{
    public class JGuildRaidInfo
    {
        public long m_nGuildRaidUID;
        public short m_sGuildRaidID;
        public short m_sGuildRaidLv;
        public float m_fRemainHP;           // 0 ~ 10000 (0.0% ~ 100.0%)
        public short m_sClearCnt1;
        public short m_sClearCnt2;
        public short m_sClearCnt3;
        public short m_sClearCnt4;
        public int m_nInitRemainTime;
        public int m_nInitRemainTime1;
        public int m_nInitRemainTime2;
        public int m_nInitRemainTime3;
        public int m_nInitRemainTime4;
        public short m_sPlayCnt;
        public short m_sBuyCnt;

        public JGuildRaidInfo()
        {
            m_nGuildRaidUID = 0;
            m_sGuildRaidID = 0;
            m_sGuildRaidLv = 0;
            m_fRemainHP = 0.0f;
            m_sClearCnt1 = 0;
            m_sClearCnt2 = 0;
            m_sClearCnt3 = 0;
            m_sClearCnt4 = 0;
            m_nInitRemainTime = 0;
            m_nInitRemainTime1 = 0;
            m_nInitRemainTime2 = 0;
            m_nInitRemainTime3 = 0;
            m_nInitRemainTime4 = 0;
            m_sPlayCnt = 0;
            m_sBuyCnt = 0;
        }
    }

    /// <summary>
    /// One user's raid damage row; here the leader unit defaults to 1 rather than -1.
    /// </summary>
    public class JRaidUserDamageInfo
    {
        public int m_nAccountUID;
        public string m_strNick;
        public int m_nAccountExp;
        public short m_sLeaderUnitID;
        public short m_sPlayCnt;
        public float m_fDamage;
        public short m_sDunClearCnt;
        public int m_nContribute;

        public JRaidUserDamageInfo()
        {
            m_nAccountUID = -1;
            m_strNick = string.Empty;
            m_nAccountExp = 0;
            m_sLeaderUnitID = 1;
            m_sPlayCnt = 0;
            m_fDamage = 0.0f;
            m_sDunClearCnt = 0;
            m_nContribute = 0;
        }
    }


    /// <summary>
    /// Carries only the UID, ID and level that identify a raid, matching the same fields in
    /// JGuildRaidInfo.
    /// </summary>
    public class JGuildRaidRewardInfo
    {
        public long m_nGuildRaidUID;
        public short m_sGuildRaidID;
        public short m_sGuildRaidLv;

        public JGuildRaidRewardInfo()
        {
            m_nGuildRaidUID = 0;
            m_sGuildRaidID = 0;
            m_sGuildRaidLv = 0;
        }
    }

    /// <summary>
    /// Bundles what is needed to rebuild a member's party: the unit list, guild skills, account
    /// skills as JShort to JByte pairs, unit scores under short keys, and active spirits by long
    /// UID.
    /// </summary>
    public class JGuildRaidUserInfo
    {
        public int m_nAccountUID;
        public string m_strNick;
        public short m_sAccountLv;
        public List<JUnitInfo> m_listUnitList;
        public JGuildSkillInfo m_jGuildSkillInfo;
        public Dictionary<JShort, JByte> m_dictAccountSkill;
        public Dictionary<short, float> m_dictUnitScore;
        public Dictionary<long, JSpiritInfo> m_dictSpiritActive;

        public JGuildRaidUserInfo()
        {
            m_nAccountUID = -1;
            m_strNick = string.Empty;
            m_sAccountLv = 1;
            m_listUnitList = new List<JUnitInfo>();
            m_jGuildSkillInfo = new JGuildSkillInfo();
            m_dictAccountSkill = new Dictionary<JShort, JByte>();
            m_dictUnitScore = new Dictionary<short, float>();
            m_dictSpiritActive = new Dictionary<long, JSpiritInfo>();
        }
    }

    /// <summary>
    /// A lighter helper record that lists JUnitMinInfo summaries instead of full units.
    /// </summary>
    public class JGuildRaidHelperInfo
    {
        public int m_nAccountUID;
        public string m_strNick;
        public int m_nAccountExp;
        public List<JUnitMinInfo> m_listUnitMinInfo;

        public JGuildRaidHelperInfo()
        {
            m_nAccountUID = -1;
            m_strNick = string.Empty;
            m_nAccountExp = 0;
            m_listUnitMinInfo = new List<JUnitMinInfo>();
        }
    }
}
