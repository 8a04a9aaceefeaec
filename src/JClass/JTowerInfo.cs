/*
 * Models tower mode state: ranking rows, the player's per-floor info with best score and shop buff
 * refreshes, daily and season totals, unit HP by UID, today's shop buffs, helpers by UID, and
 * per-floor best records. Score totals come from JScoreInfo sums, and helper lookups go through
 * m_dictHelperInfo.
 */
using System.Collections.Generic;

using UnityEngine;

namespace JClass
{
    public class JTowerFloorRankInfo
    {
        public int m_nRank;
        public int m_nAccountUID;
        public short m_sLeaderUnitID;
        public string m_strNick;
        public int m_nAccountExp;
        public int m_nScore;
        public byte m_byTopFloor;

        public JTowerFloorRankInfo()
        {
            m_nRank = 0;
            m_sLeaderUnitID = -1;
            m_strNick = string.Empty;
            m_nScore = 0;
            m_nAccountUID = -1;
            m_nAccountExp = -1;
            m_byTopFloor = 1;
        }
    }

    public class JTowerFloorMyInfo
    {
        public byte m_byFloor;
        public JScoreInfo m_jTopScore;
        public byte m_byRewardOpenCnt;
        public bool m_bUseSkip;
        public List<JUnitHPInfo> m_listBot;
        public short m_sShopBuffRefreshCount;
        public JTowerFloorMyInfo()
        {
            m_byFloor = 0;
            m_jTopScore = new JScoreInfo();
            m_byRewardOpenCnt = 0;
            m_listBot = new List<JUnitHPInfo>();
            m_bUseSkip = false;
            m_sShopBuffRefreshCount = 0;
        }

        /// <summary>
        /// Reads the live total of m_jTopScore, so changing its parts changes this value.
        /// </summary>
        public int m_nTopScore
        {
            get { return m_jTopScore.m_nTotalScore; }
        }
    }

    public class JTowerMyInfo
    {
        public int m_nTodayScore;
        public byte m_byTodayTopFloor;
        public short m_sTodayMoney;
        public short m_sRemainEnterCnt;
        public byte m_byBuyEnterCnt;
        public byte m_byLastFloor;               

        public Dictionary<long, float> m_dicUnitHP;

        public JTowerSeasonInfo m_jSeasonoinfo;

        public List<JTowerShopBuffInfo> m_listTodayBuff;
        //도전자들 정보 
        public Dictionary<long, JTowerHelperInfo> m_dictHelperInfo;

        /// <summary>
        /// Sets only the collections, the season object and m_byLastFloor (1); today's counters
        /// keep the C# default of 0.
        /// </summary>
        public JTowerMyInfo()
        {
            m_dicUnitHP = new Dictionary<long, float>();
            m_jSeasonoinfo = new JTowerSeasonInfo();
            m_listTodayBuff = new List<JTowerShopBuffInfo>();
            m_byLastFloor = 1;
            m_dictHelperInfo = new Dictionary<long, JTowerHelperInfo>();
        }

        /// <summary>
        /// True for any UID present in the map, whether employed or not.
        /// </summary>
        public bool IsHelper(long nHelperUID)
        {
            return m_dictHelperInfo.ContainsKey(nHelperUID);
        }

        /// <summary>
        /// Returns false when the UID is absent and otherwise the stored flag, so an unknown UID
        /// and an unemployed helper give the same answer.
        /// </summary>
        public bool IsHelperEmployed(long nHelperUID)
        {
            JTowerHelperInfo jHelperInfo;
            if (!m_dictHelperInfo.TryGetValue(nHelperUID, out jHelperInfo))
            {
                return false;
            }

            return jHelperInfo.m_bIsEmploy;
        }
    }

    /// <summary>
    /// Season totals and remaining seconds; the index stays -1 until set and the top floor starts
    /// at 1.
    /// </summary>
    public class JTowerSeasonInfo
    {
        public short m_sSeasonIdx;
        public int m_nBestRank;
        public int m_nBestScore;
        public int m_nTotalScore;
        public byte m_byTopFloor;
        public int m_nSnRemainSec;

        public JTowerSeasonInfo()
        {
            m_sSeasonIdx = -1;
            m_nBestRank = 0;
            m_nBestScore = 0;
            m_nTotalScore = 0;
            m_byTopFloor = 1;
            m_nSnRemainSec = 0;
        }
    }

    /// <summary>
    /// One buff offered on a floor and whether it was bought; a buff ID of -1 means unset.
    /// </summary>
    public class JTowerShopBuffInfo
    {
        public byte m_byFloor;
        public short m_sBuffID;
        public bool m_bIsBuy;

        public JTowerShopBuffInfo()
        {
            m_byFloor = 0;
            m_sBuffID = -1;
            m_bIsBuy = false;
        }
    }
    public class JTowerFloorRecord
    {
        public byte m_byFloor;
        public JScoreInfo m_jBestScore;

        public JTowerFloorRecord()
        {
            m_byFloor = 0;
            m_jBestScore = new JScoreInfo();
        }

        /// <summary>
        /// Starts a record for the given floor with every score part at zero, so m_nBestScore is 0.
        /// </summary>
        public JTowerFloorRecord(byte byFloor)
        {
            m_byFloor = byFloor;
            m_jBestScore = new JScoreInfo();
        }

        public int m_nBestScore
        {
            get { return m_jBestScore.m_nTotalScore; }
        }
    }
}
