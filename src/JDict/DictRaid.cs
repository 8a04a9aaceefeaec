/*
 * Plain data records for raid content: a raid entry with its scaling ratios, boss and reward data,
 * and a guild raid made of a list of dungeon entries. Also guild raid level scaling and a world
 * raid buff. None of them load or validate anything, and fields the other types don't set keep the
 * language defaults: zero, or null for strings.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JDict
{
    /// <summary>
    /// Has no constructor, so its strings stay null until something assigns them.
    /// </summary>
    public class JDictRaidInfo
    {
        public short m_sRaidID;

        public string m_strGradeName;
        public byte m_byRaidGrade;
        public byte m_byRaidLv;

        /// <summary>
        /// Attack, max-HP, cooldown and abnormal-state scaling are kept as separate floats per raid
        /// level.
        /// </summary>
        public float m_fAtkRatio;
        public float m_fMaxHPRatio;
        public float m_fCooltimeRatio;

        // 상태 이상 강화 배율
        public float m_fAbStateRatio;

        public short m_sDunID;
        public short m_sBossID;
        public short m_sRewardRandomBoxID;

        public int m_nRewardGold;

        public string m_strBossType;
        public string m_strBossHint;
        public string m_strBossImage;

        // min, max id by grade
        public short m_sMinRaidID;
        public short m_sMaxRaidID;
    }

    /// <summary>
    /// One entry of a guild raid's m_listDunInfo, pairing a dungeon ID with a play count and field
    /// effect IDs.
    /// </summary>
    public class JDictGuildRaidDunInfo
    {
        public short m_sDunID;

        public byte m_byPlayCnt;

        public short m_sFieldEffID;
        public short m_sBossFieldEffID;
    }

    public class JDictGuildRaidInfo
    {
        public short m_sRaidID;

        public byte m_byRaidPattern;
        /// <summary>
        /// Casts the stored byte with no range check, so a byte that matches no ERaidPattern member
        /// gives an unnamed enum value.
        /// </summary>
        public ERaidPattern m_eRaidPattern
        {
            get { return (ERaidPattern)m_byRaidPattern; }
        }

        public short m_sDunProgressTime;

        public int m_nContributionPt_Dun;
        public int m_nContributionPt_Boss;

        /// <summary>
        /// Created in the constructor, so it is never null on a new instance, though it starts
        /// empty.
        /// </summary>
        public List<JDictGuildRaidDunInfo> m_listDunInfo;

        public short m_sBossID;
        public short m_sBossDunID;
        public short m_sBossFieldEffID;

        public int m_nOpenDonatePt;
        public int m_nRewardGuildWarPt;

        public string m_strDesc;

        public string m_strBossType;
        public string m_strBossHint;
        public string m_strBossImg;

        public JDictGuildRaidInfo()
        {
            m_listDunInfo = new List<JDictGuildRaidDunInfo>();
        }
    }

    /// <summary>
    /// Scaling data for one guild raid level, keyed by m_sLv; beside the combat ratios it carries
    /// guild level and dungeon limits.
    /// </summary>
    public class JDictGuildRaidLvInfo
    {
        public short m_sLv;
        public string m_strName;
        public float m_fAtkRatio;
        public float m_fMaxHPRatio;
        public float m_fCooltimeRatio;

        public int m_nHPLines;

        public float m_fAbStateRatio;

        public float m_fMaxDunCntRatio;
        public float m_fMaxOpenRatio;
        public float m_fMaxRewardRatio;

        public byte m_byLimitGuildLv;

        public byte m_byDunType;

        public float m_fOnePlayMaxBossDmgRate;
    }

    public class JDictWorldRaidBuffInfo
    {
        public float m_fAddRatio;
        /// <summary>
        /// Held as a long, unlike the int point fields elsewhere in these records.
        /// </summary>
        public long m_nMaxDonate;
        public string m_strName;
        public string m_strDesc;
        public string m_strEffDesc;
    }
}
