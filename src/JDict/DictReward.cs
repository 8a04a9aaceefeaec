/*
 * Data holders for post text, arena rewards, abyss rewards and league data. The arena and league
 * holders keep four fixed reward slots as separate type, ID and value fields. GetRewards and
 * getCommon turn those slots into JClass.JRewardInfo lists in slot order 1 to 4, and getCommon
 * also adds a default arena point reward and a colour triplet chosen by league ID.
 */
using UnityEngine;
using System.Collections.Generic;

namespace JDict
{
    /// <summary>
    /// 우편 타이틀 정보
    /// </summary>
    public class JDictPostStrings
    {
        public EPostTitle m_ePostTitle;     // Title 정보
        public string m_strTitle;           // 우편 제목
        public string m_strSender;          // 발신인
        public string m_strContents;        // 우편 내용

        /// <summary>
        ///  생성자
        /// </summary>
        public JDictPostStrings()
        {
        }
    }

    /// <summary>
    /// 투기장 보상 정보
    /// </summary>
    public class JDictRewardArenaInfo
    {
        public int m_nRankMin;
        public int m_nRankMax;
        public int m_nDefaultRewardPoint;
        // first reward
        public byte m_byRewardType1;
        public short m_sRewardID1;
        public int m_nRewardValue1;
        // second reward 1day after
        public byte m_byRewardType2;
        public short m_sRewardID2;
        public int m_nRewardValue2;
        // second reward 2day after
        public byte m_byRewardType3;
        public short m_sRewardID3;
        public int m_nRewardValue3;
        // second reward 3day after
        public byte m_byRewardType4;
        public short m_sRewardID4;
        public int m_nRewardValue4;

        /// <summary>
        /// 생성자
        /// </summary>
        public JDictRewardArenaInfo()
        {
        }
        /// <summary>
        /// 획득 보상 목록 리턴
        /// </summary>
        public List<JClass.JRewardInfo> GetRewards()
        {
            // Builds a new list on every call, containing all four slots in order, including slots
            // left at zero.
            List<JClass.JRewardInfo> jRewards = new List<JClass.JRewardInfo>();
            jRewards.Add(new JClass.JRewardInfo(m_byRewardType1, m_sRewardID1, m_nRewardValue1));
            jRewards.Add(new JClass.JRewardInfo(m_byRewardType2, m_sRewardID2, m_nRewardValue2));
            jRewards.Add(new JClass.JRewardInfo(m_byRewardType3, m_sRewardID3, m_nRewardValue3));
            jRewards.Add(new JClass.JRewardInfo(m_byRewardType4, m_sRewardID4, m_nRewardValue4));
            return jRewards;
        }
    }

    /// <summary>
    /// 투기장 보상 정보
    /// </summary>
    public class JDictRewardArenaTopRankInfo
    {
        public int m_nRank;
        public int m_nCubic;
        
        // first reward
        public bool m_bRank;

        /// <summary>
        /// 생성자
        /// </summary>
        public JDictRewardArenaTopRankInfo()
        {
        }
    }

    /// <summary>
    /// 심연의 던전 정보
    /// </summary>
    public class JDictRewardAbyss
    {
        public byte m_byAccountLv;
        public byte m_byStep;

        public int m_nGetGold;
        public int m_nGetAbyssPoint;
        public short m_sRandomBoxID;

        /// <summary>
        /// 생성자
        /// </summary>
        public JDictRewardAbyss()
        {
        } 
    }

    /// <summary>
    /// 에레누스 리그 곩통 정보
    /// </summary>
    public class JDictLenusLeagueCommon
    {
        public byte m_byLeagueID;
        public byte m_byLeagueStep;

        public string m_strLeagueName;
        public string m_strLeagueIcon;

        public List<JClass.JRewardInfo> m_listReward;
        public JClass.JRewardInfo m_jDefaultReward;
        /// <summary>
        /// getCommon keeps this starting triplet when the league ID is outside 1–12.
        /// </summary>
        public byte[] m_byRGB = { 255, 255, 255 };
        public JDictLenusLeagueCommon()
        {
            m_listReward = new List<JClass.JRewardInfo>();
        }
    }

    /// <summary>
    /// 에레누스 리그 전체 정보
    /// </summary>
    public class JDictLenusLeagueInfo
    {
        public byte m_byLeagueID;
        public byte m_byLeagueStep;
        public int m_nScoreMin;
        public int m_nScoreMax;
        public int m_nDemotionScore;
        public int m_nTopLeagueCubic;
        public int m_nDefaultRewardPoint;
        public byte m_byRewardType1;
        public short m_sRewardID1;
        public int m_nRewardValue1;
        public byte m_byRewardType2;
        public short m_sRewardID2;
        public int m_nRewardValue2;
        public byte m_byRewardType3;
        public short m_sRewardID3;
        public int m_nRewardValue3;
        public byte m_byRewardType4;
        public short m_sRewardID4;
        public int m_nRewardValue4;
        public string m_strLeagueName;
        public string m_strLeagueIcon;

        /// <summary>
        /// 생성자
        /// </summary>
        public JDictLenusLeagueInfo()
        {
        }

        /// <summary>
        /// 에레누스 리그 공통 정보 리턴
        /// </summary>
        public JDictLenusLeagueCommon getCommon
        {
            // Each read builds a new JDictLenusLeagueCommon, so changes to the returned object are
            // not seen by later reads.
            get
            {
                JDictLenusLeagueCommon info = new JDictLenusLeagueCommon();

                info.m_byLeagueID = m_byLeagueID;
                info.m_byLeagueStep = m_byLeagueStep;
                info.m_strLeagueName = m_strLeagueName;
                info.m_strLeagueIcon = m_strLeagueIcon;
                info.m_listReward.Add(new JClass.JRewardInfo(m_byRewardType1, m_sRewardID1, m_nRewardValue1));
                info.m_listReward.Add(new JClass.JRewardInfo(m_byRewardType2, m_sRewardID2, m_nRewardValue2));
                info.m_listReward.Add(new JClass.JRewardInfo(m_byRewardType3, m_sRewardID3, m_nRewardValue3));
                info.m_listReward.Add(new JClass.JRewardInfo(m_byRewardType4, m_sRewardID4, m_nRewardValue4));
                // The default reward uses the arena point reward type, reward ID 0 and
                // DefaultRewardPoint as its value.
                info.m_jDefaultReward = new JClass.JRewardInfo((byte)ERewardType.RewardArenaPointType, (short)0, m_nDefaultRewardPoint);

                // League IDs map in groups of three: 1–3, 4–6, 7–9 and 10–12 each select one
                // triplet. Any other ID falls through with no default case and keeps the field's
                // initial triplet.
                switch (m_byLeagueID)
                {
                    case 1:
                    case 2:
                    case 3:
                        info.m_byRGB = new byte[]{ 210, 210, 210 };
                        break;
                    case 4:
                    case 5:
                    case 6:
                        info.m_byRGB = new byte[] { 255, 194, 84 };
                        break;
                    case 7:
                    case 8:
                    case 9:
                        info.m_byRGB = new byte[]{ 255, 255, 255 };
                        break;
                    case 10:
                    case 11:
                    case 12:
                        info.m_byRGB = new byte[] { 255, 196, 70 };
                        break;
                }
                return info;
            }
        }
    }
}
