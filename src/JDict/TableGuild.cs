/*
 * Loads nine guild tables in one pass into per-table dictionaries and a list, in the order the
 * file names are listed, and answers lookups on them. The level table is read before the skill
 * table because each skill appends its index to the learn list of the level it requires. Guild war
 * map rows are split into 15-row maps and stored by column, then by row. The tribute methods first
 * choose the tier whose required level is the highest one not above the account level. They then
 * draw five boxes from the level-eligible groups by cumulative weight and size each draw from the
 * tier's total worth.
 */
using System.Collections;
using System.Collections.Generic;
using System;

namespace JDict
{
    public class JDictGuildLvInfo
    {
        public byte m_byGuildLv = 0;
        public byte m_byUserMaxCnt = 0;
        public byte m_byGiftCnt = 0;
        public int m_nGuildReqPoint = 0;
        public int m_nGongbangReqPoint = 0;
        public int m_nGongbangSkillReqPoint = 0;
        /// <summary>
        /// Created empty for each level row, then filled while the skill table loads with the
        /// indices of skills whose ReqLevel equals this level.
        /// </summary>
        public List<int> m_listNewGuildSkillLearn;
        public string m_strGuildMark;
        public int m_nGuildWarReqPoint = 0;
        public float m_fGuildWarGoldRewardRatio = 0;
        public byte m_byGuildWarMapIndex = 0;
        public float m_fGuildWarPointRatio1 = 1.0f;
        public float m_fGuildWarPointRatio2 = 1.0f;
        public float m_fGuildWarPointRatio3 = 1.0f;
        public float m_fGuildWarScoreRate = 1.0f;
    }

    #region Guild Donate
    public class JDictGuildDonateInfo
    {
        public byte m_byType = 0;
        public int m_nReqGold = 0;
        public int m_nDonatePoint = 0;
    }
    #endregion Guild Donate

    #region Guild Skill
    public class JDictGuildSkillInfo
    {
        public byte byIdx = 0;
        public byte m_byReqLevel = 0;
        public string m_strName;
        public string m_strIcon;
        public short m_sBuffID = 0;
    }
    #endregion Guild Skill

    #region GuildWarBuff
    public class JDictGuildWarBuffInfo
    {
        public byte byIdx = 0;
        public byte m_byGWarJob = 0;
        public short m_sMinVal = 0;
        public short m_sMaxVal = 0;
        public int m_nMaxDonate = 0;
        public int m_nCoolTime = 0;
        public int m_nMaintainTime = 0;
        public string m_strName;
        public string m_strDesc;
        public string m_strIcon;
    }
    #endregion GuildWarBuff

    #region GuildWarReward
    public class JDictGuildWarRewardInfo
    {
        public short m_sID = 0;
        public int m_nContributionPoint = 0;
        public byte m_byRewardType1 = 0;
        public short m_sRewardID1 = 0;
        public int m_nRewardValue1 = 0;
        public byte m_byRewardType2 = 0;
        public short m_sRewardID2 = 0;
        public int m_nRewardValue2 = 0;
        public byte m_byRewardType3 = 0;
        public short m_sRewardID3 = 0;
        public int m_nRewardValue3 = 0;
    }
    #endregion GuildWarReward

    public class JDictGuildWarMatchingInfo
    {
        public int m_nHour = 0;
        public int m_nDiffBattleScore = 0;
        public int m_nDiffUserCount = 0;
    }

    #region GuildWarMap
    public class JDictGuildWarMap
    {
        public byte idx = 0;
        /// <summary>
        /// Column number to (row number to cell value), both counted from 1; DictGuild.LoadData
        /// builds it from the GuildWarMap rows.
        /// </summary>
        public Dictionary<byte, Dictionary<byte, short>> m_dictMapData = new Dictionary<byte, Dictionary<byte, short>>();
        public JDictGuildWarMap() { }
    }
    #endregion GuildWarMap

    #region Tribute
    /// <summary>
    /// xls.GuildTribute
    /// </summary>
    public class JDictGuildTributeInfo
    {
        /// <summary>
        /// Key of m_dicGuildTributeInfo; the tier used at runtime is picked by m_sReqLevel, not by
        /// this ID.
        /// </summary>
        public short m_sDistributeID;
        public short m_sReqLevel;
        /// <summary>
        /// Base worth for tribute draws; each draw takes a random worth from 75% up to 150% of
        /// this.
        /// </summary>
        public int m_nTotalWorth;
        public JClass.JRewardInfo m_jDailyReward;
        /// <summary>
        /// Handed out by GetGuildTributePoint and GetGuildTributeStackRewardPoint as the point
        /// total for the stack reward.
        /// </summary>
        public short m_sStackRewardPoint;
        public JClass.JRewardInfo m_jStackReward;

        /// <summary>
        /// Reads through m_jStackReward, which LoadData assigns for every row it loads.
        /// </summary>
        public byte m_byStackRewardType
        {
            get { return m_jStackReward.m_byRewardType; }
        }

        public int m_nStackRewardValue
        {
            get { return m_jStackReward.m_nRewardValue; }
        }
    }

    /// <summary>
    /// xls.GuildTributeGroup
    /// </summary>
    public class JDictGuildTributeGroup
    {
        public short m_sGroupID;
        public short m_sGroupBoxID;
        /// <summary>
        /// With m_sMaxLevel, an inclusive account level range in which the group can be drawn.
        /// </summary>
        public short m_sMinLevel;
        public short m_sMaxLevel;
        /// <summary>
        /// Relative chance against the other eligible groups; a weight of 0 adds nothing to the
        /// running total.
        /// </summary>
        public short m_sPickWeight;
        /// <summary>
        /// Worth of one box; a draw's box count is the random worth divided by this, then rounded.
        /// </summary>
        public int m_nWorth;
        public short m_sTributePoint;
        public short m_sHelpTributePoint;
    }

    #endregion Tribute

    public class DictGuild : Dict
    {
        /// <summary>
        /// Largest number of columns in any map row read.
        /// </summary>
        public byte m_byGuildWarMapSizeX = 0;
        /// <summary>
        /// Largest in-map row number, 1 to 15, after rows are folded into maps.
        /// </summary>
        public byte m_byGuildWarMapSizeY = 0;

        /// <summary>
        /// 길드 레벨별로 전달해야 할 주어진 혜택 정보들
        /// </summary>
        public Dictionary<byte, JDictGuildLvInfo> m_dictGuildLvInfo = new Dictionary<byte, JDictGuildLvInfo>();

        /// <summary>
        /// 길드원들이 기부하는 재화의 혜택 정보
        /// </summary>
        public Dictionary<byte, JDictGuildDonateInfo> m_dictGuildDonateInfo = new Dictionary<byte, JDictGuildDonateInfo>();

        /// <summary>
        /// 길드 스킬 정보들
        /// </summary>
        public Dictionary<byte, JDictGuildSkillInfo> m_dictGuildSkillInfo = new Dictionary<byte, JDictGuildSkillInfo>();

        /// <summary>
        /// 길드 버프 정보들
        /// </summary>
        public Dictionary<byte, JDictGuildWarBuffInfo> m_dictGuildWarBuffInfo = new Dictionary<byte, JDictGuildWarBuffInfo>();

        /// <summary>
        /// 길드 전장 맵 정보들
        /// </summary>
        public Dictionary<byte, JDictGuildWarMap> m_dictGuildWarMap = new Dictionary<byte, JDictGuildWarMap>();

        /// <summary>
        /// 길드 전장 혜택 정보들
        /// </summary>
        public Dictionary<short, JDictGuildWarRewardInfo> m_dictGuildWarReward = new Dictionary<short, JDictGuildWarRewardInfo>();

        /// <summary>
        /// Kept in table order; GetGuildWarMatchingRange takes the first row whose hour is not
        /// below the given hour.
        /// </summary>
        public List<JDictGuildWarMatchingInfo> m_listGuildWarMatching = new List<JDictGuildWarMatchingInfo>();

        /// <summary>
        /// 길드 공물 혜택 정보들
        /// </summary>
        public Dictionary<short, JDictGuildTributeInfo> m_dicGuildTributeInfo = new Dictionary<short, JDictGuildTributeInfo>();

        /// <summary>
        /// 길드 공물 보상 상자들
        /// </summary>
        public Dictionary<short, JDictGuildTributeGroup> m_dicGuildTributeGroup = new Dictionary<short, JDictGuildTributeGroup>();

        /// <summary>
        /// Both values are fixed here and not read from any of the tables loaded below.
        /// </summary>
        private byte m_bySkillDailyFreeCount = 2;
        private short m_sSkillChangePoint = 200;

        public byte GetSkillDailyFreeChange
        {
            get { return m_bySkillDailyFreeCount; }
        }

        public short GetSkillChangePoint
        {
            get { return m_sSkillChangePoint; }
        }

        protected override int GetNumElement()
        {
            // War maps add one element per column per map, not per cell, so a 10 by 15 map adds
            // 10.
            int nNumElement = 0;
            foreach (JDictGuildWarMap info in m_dictGuildWarMap.Values)
                nNumElement += info.m_dictMapData.Count;

            return m_dictGuildLvInfo.Count + m_dictGuildDonateInfo.Count + m_dictGuildSkillInfo.Count + m_dictGuildWarBuffInfo.Count + nNumElement
                + m_dictGuildWarReward.Count + m_listGuildWarMatching.Count
                + m_dicGuildTributeInfo.Count + m_dicGuildTributeGroup.Count;
        }

        protected override IEnumerator LoadData()
        {
            // CSV로딩
            List<List<Dictionary<string, string>>> dicRowData = new List<List<Dictionary<string, string>>>();
            List<string> listFileName = new List<string>();

            listFileName.Add("xls.GuildLv");
            listFileName.Add("xls.GuildDonate");
            listFileName.Add("xls.GuildSkill");
            listFileName.Add("xls.GuildWarMap");
            listFileName.Add("xls.GuildWarBuff");
            listFileName.Add("xls.GuildWarReward");
            listFileName.Add("xls.GuildWarMatching");
            listFileName.Add("xls.GuildTribute");
            listFileName.Add("xls.GuildTributeGroup");


            // Each list in dicRowData lines up with listFileName by position, so index 0 is
            // GuildLv and index 8 is GuildTributeGroup. Reordering the names would shift every
            // loop below.
            if (!GetDictRowData(listFileName, ref dicRowData))
                yield break;

            // 데이터 추출
            foreach (var row in dicRowData[0])
            {
                JDictGuildLvInfo info = new JDictGuildLvInfo();
                GetData(row, "GuildLv", ref info.m_byGuildLv);
                GetData(row, "UserMaxCnt", ref info.m_byUserMaxCnt);
                GetData(row, "GiftCnt", ref info.m_byGiftCnt);
                GetData(row, "GuildReqPoint", ref info.m_nGuildReqPoint);
                GetData(row, "GongbangReqPoint", ref info.m_nGongbangReqPoint);
                GetData(row, "GongbangSkillReqPoint", ref info.m_nGongbangSkillReqPoint);
                GetData(row, "GuildMark", ref info.m_strGuildMark, false);
                GetData(row, "GuildWarReqPoint", ref info.m_nGuildWarReqPoint);
                GetData(row, "GuildWarGoldRewardRatio", ref info.m_fGuildWarGoldRewardRatio);
                GetData(row, "GuildWarMapIndex", ref info.m_byGuildWarMapIndex);
                GetData(row, "GuildWarPointRatio1", ref info.m_fGuildWarPointRatio1);
                GetData(row, "GuildWarPointRatio2", ref info.m_fGuildWarPointRatio2);
                GetData(row, "GuildWarPointRatio3", ref info.m_fGuildWarPointRatio3);
                GetData(row, "GuildWarScoreRate", ref info.m_fGuildWarScoreRate);
                info.m_listNewGuildSkillLearn = new List<int>();
                // Keyed by level, so a duplicated level throws. The level lookups below find the
                // next level as the current one plus one, so levels are expected to be
                // consecutive.
                m_dictGuildLvInfo.Add(info.m_byGuildLv, info);
                if (YieldTick())
                    yield return null;
            }

            foreach (var row in dicRowData[1])
            {
                JDictGuildDonateInfo info = new JDictGuildDonateInfo();
                GetData(row, "Type", ref info.m_byType);
                GetData(row, "ReqGold", ref info.m_nReqGold);
                GetData(row, "DonatePoint", ref info.m_nDonatePoint);
                m_dictGuildDonateInfo.Add(info.m_byType, info);
                if (YieldTick())
                    yield return null;
            }

            foreach (var row in dicRowData[2])
            {
                JDictGuildSkillInfo info = new JDictGuildSkillInfo();
                GetData(row, "Index", ref info.byIdx);
                GetData(row, "ReqLevel", ref info.m_byReqLevel);
                GetData(row, "SkillName", ref info.m_strName, true);
                GetData(row, "BuffID", ref info.m_sBuffID);
                GetData(row, "SkillIcon", ref info.m_strIcon, false);
                m_dictGuildSkillInfo.Add(info.byIdx, info);
                JDictGuildLvInfo GuildLvInfo;
                // Needs the level table already loaded; a skill whose required level has no row
                // stays in the skill table but is linked to no level.
                if (m_dictGuildLvInfo.TryGetValue(info.m_byReqLevel, out GuildLvInfo))
                    GuildLvInfo.m_listNewGuildSkillLearn.Add(info.byIdx);
                if (YieldTick())
                    yield return null;
            }

            // Unlike the level, donate and skill loops, this loop and the three after it never
            // call YieldTick, so each runs to its end without pausing.
            foreach (var row in dicRowData[3])
            {
                byte rowIndex = 0;
                List<short> mapRow = new List<short>();
                GetData(row, "R", ref rowIndex);
                GetData(row, "C", ref mapRow, 1);

                // Each block of 15 rows is one map: R 1 to 15 is map 1 and R 16 to 30 is map 2, so
                // R 17 becomes map 2, row 2.
                byte mapIndex = (byte)Math.Ceiling(rowIndex / 15f);
                // The remainder is 0 on the last row of a block, so it is set to 15; R 30 gives
                // map 2, row 15.
                rowIndex %= 15;
                if (rowIndex == 0)
                    rowIndex = 15;

                for (int i = 0; i < mapRow.Count; i++)
                {
                    // Columns count from 1, following the order of the C values.
                    byte columnIndex = (byte)(i + 1);

                    if (!m_dictGuildWarMap.ContainsKey(mapIndex))
                        m_dictGuildWarMap.Add(mapIndex, new JDictGuildWarMap());
                    if (!m_dictGuildWarMap[mapIndex].m_dictMapData.ContainsKey(columnIndex))
                        m_dictGuildWarMap[mapIndex].m_dictMapData.Add(columnIndex, new Dictionary<byte, short>());

                    // A repeated R value adds the same row twice, and Add throws.
                    m_dictGuildWarMap[mapIndex].m_dictMapData[columnIndex].Add(rowIndex, mapRow[i]);
                }

                m_byGuildWarMapSizeX = (byte)Math.Max(m_byGuildWarMapSizeX, mapRow.Count);
                m_byGuildWarMapSizeY = Math.Max(m_byGuildWarMapSizeY, rowIndex);
            }

            foreach (var row in dicRowData[4])
            {
                JDictGuildWarBuffInfo info = new JDictGuildWarBuffInfo();
                GetData(row, "Index", ref info.byIdx);
                GetData(row, "GWarJob", ref info.m_byGWarJob);
                GetData(row, "MinVal", ref info.m_sMinVal);
                GetData(row, "MaxVal", ref info.m_sMaxVal);
                GetData(row, "MaxDonate", ref info.m_nMaxDonate);
                GetData(row, "CoolTime", ref info.m_nCoolTime);
                GetData(row, "MaintainTime", ref info.m_nMaintainTime);
                GetData(row, "Name", ref info.m_strName, true);
                GetData(row, "Desc", ref info.m_strDesc, true);
                GetData(row, "BuffIcon", ref info.m_strIcon, false);
                m_dictGuildWarBuffInfo.Add(info.byIdx, info);
            }

            foreach (var row in dicRowData[5])
            {
                JDictGuildWarRewardInfo info = new JDictGuildWarRewardInfo();
                GetData(row, "ID", ref info.m_sID);
                GetData(row, "ContributionPoint", ref info.m_nContributionPoint);

                GetData(row, "RewardType1", ref info.m_byRewardType1);
                GetData(row, "RewardID1", ref info.m_sRewardID1);
                GetData(row, "RewardValue1", ref info.m_nRewardValue1);

                GetData(row, "RewardType2", ref info.m_byRewardType2);
                GetData(row, "RewardID2", ref info.m_sRewardID2);
                GetData(row, "RewardValue2", ref info.m_nRewardValue2);

                GetData(row, "RewardType3", ref info.m_byRewardType3);
                GetData(row, "RewardID3", ref info.m_sRewardID3);
                GetData(row, "RewardValue3", ref info.m_nRewardValue3);

                m_dictGuildWarReward.Add(info.m_sID, info);
            }

            foreach (var row in dicRowData[6])
            {
                JDictGuildWarMatchingInfo info = new JDictGuildWarMatchingInfo();
                GetData(row, "Hour", ref info.m_nHour);
                GetData(row, "DiffBattleScore", ref info.m_nDiffBattleScore);
                GetData(row, "DiffUserCount", ref info.m_nDiffUserCount);
                // Stored in table order with no sorting; GetGuildWarMatchingRange depends on that
                // order.
                m_listGuildWarMatching.Add(info);
            }

            foreach (var row in dicRowData[7])
            {
                JDictGuildTributeInfo info = new JDictGuildTributeInfo();

                GetData(row, "DistributeID", ref info.m_sDistributeID);
                GetData(row, "ReqLevel", ref info.m_sReqLevel);
                GetData(row, "TotalWorth", ref info.m_nTotalWorth);

                GetData(row, "StackRewardPoint", ref info.m_sStackRewardPoint);

                // A new reward object per row, so daily and stack rewards of different tiers never
                // share an instance.
                info.m_jDailyReward = new JClass.JRewardInfo();
                GetData(row, "DailyRewardType", ref info.m_jDailyReward.m_byRewardType);
                GetData(row, "DailyRewardID", ref info.m_jDailyReward.m_sRewardID);
                GetData(row, "DailyRewardValue", ref info.m_jDailyReward.m_nRewardValue);

                info.m_jStackReward = new JClass.JRewardInfo();
                GetData(row, "StackRewardType", ref info.m_jStackReward.m_byRewardType);
                GetData(row, "StackRewardID", ref info.m_jStackReward.m_sRewardID);
                GetData(row, "StackRewardValue", ref info.m_jStackReward.m_nRewardValue);

                m_dicGuildTributeInfo.Add(info.m_sDistributeID, info);
                if (YieldTick())
                    yield return null;
            }

            foreach (var row in dicRowData[8])
            {
                JDictGuildTributeGroup info = new JDictGuildTributeGroup();

                GetData(row, "GroupID", ref info.m_sGroupID);
                GetData(row, "GroupBoxID", ref info.m_sGroupBoxID);
                GetData(row, "MinLevel", ref info.m_sMinLevel);
                GetData(row, "MaxLevel", ref info.m_sMaxLevel);
                GetData(row, "PickWeight", ref info.m_sPickWeight);
                GetData(row, "Worth", ref info.m_nWorth);
                GetData(row, "TributePoint", ref info.m_sTributePoint);
                GetData(row, "HelpTributePoint", ref info.m_sHelpTributePoint);

                // A duplicate GroupID throws here.
                m_dicGuildTributeGroup.Add(info.m_sGroupID, info);
                if (YieldTick())
                    yield return null;
            }

            success = true;
        }

        public void GetGuildWarMatchingRange(int hour, ref int diffBattleScore, ref int diffUserCount)
        {
            // Returns the values of the first row whose hour is at least the given one; with hours
            // 6, 12 and 24, hour 8 gets the 12 row. If the hour is above every row, both refs keep
            // whatever the caller passed.
            for (int i = 0; i < m_listGuildWarMatching.Count; ++i)
            {
                JDictGuildWarMatchingInfo info = m_listGuildWarMatching[i];
                if (hour <= info.m_nHour)
                {
                    diffBattleScore = info.m_nDiffBattleScore;
                    diffUserCount = info.m_nDiffUserCount;
                    break;
                }
            }
        }

        /// <summary>
        /// 길드 레벨별로 현재 최대 인원 수를 반환해줍니다.
        /// </summary>
        public byte GetGuildMaxUserCnt(byte byGuildLv)
        {
            JDictGuildLvInfo info;
            // An unknown level gives 0 users.
            if (m_dictGuildLvInfo.TryGetValue(byGuildLv, out info) == false)
                return 0;
            return info.m_byUserMaxCnt;
        }

        /// <summary>
        /// 길드원들에게 제공해야할 혜택 정보를 반환해줍니다.
        /// </summary>      
        public JDictGuildDonateInfo GetGuildDonate(byte byType)
        {
            JDictGuildDonateInfo info;
            // TryGetValue leaves info null for a missing key, so an unknown type returns null.
            // GetInfoByGuildLv, GetGuildSkill and GetGuildWarBuff(byte) behave the same way.
            m_dictGuildDonateInfo.TryGetValue(byType, out info);
            return info;
        }

        public JDictGuildLvInfo GetInfoByGuildLv(byte byGuildLv)
        {
            JDictGuildLvInfo info;
            m_dictGuildLvInfo.TryGetValue(byGuildLv, out info);
            return info;
        }

        public JDictGuildSkillInfo GetGuildSkill(byte byIdx)
        {
            JDictGuildSkillInfo info;
            m_dictGuildSkillInfo.TryGetValue(byIdx, out info);
            return info;
        }

        public Dictionary<byte, Dictionary<byte, short>> GetGuildWarMap(byte mapIndex)
        {
            // An unknown map gives a new empty dictionary. A known map returns the stored
            // dictionary itself, so changes the caller makes alter the loaded data.
            if (!m_dictGuildWarMap.ContainsKey(mapIndex))
                return new Dictionary<byte, Dictionary<byte, short>>();

            return m_dictGuildWarMap[mapIndex].m_dictMapData;
        }

        public byte GetMapSizeX()
        {
            return m_byGuildWarMapSizeX;
        }

        public byte GetMapSizeY()
        {
            return m_byGuildWarMapSizeY;
        }

        public string GetGuildMark(byte byCurLv)
        {
            JDictGuildLvInfo info;
            if (m_dictGuildLvInfo.TryGetValue(byCurLv, out info) == false)
                return "matGuildPt";
            return info.m_strGuildMark;
        }

        public bool isMaxLevel(byte byLevel)
        {
            byte byNextLV = (byte)(byLevel + 1);
            JDictGuildLvInfo info;
            // Max means no row exists for the level plus one; a gap in the levels makes the level
            // before the gap count as max.
            if (m_dictGuildLvInfo.TryGetValue(byNextLV, out info) == false)
                return true; // 다음레벨이 없기에 Max라는 뜻.

            return false;
        }

        /// <summary>
        /// 다음 레벨로 레벨업 할 수 있는 포인트를 갖고 올 수 있다. -1은 레벨이 MAX에 도달했음.
        /// </summary>
        public int GetGuildLvUpPoint(byte byCurLv)
        {
            byte byNextLV = (byte)(byCurLv + 1);
            JDictGuildLvInfo info;
            // The cost to reach a level is stored on that level's row, so current level 3 returns
            // level 4's GuildReqPoint.
            if (m_dictGuildLvInfo.TryGetValue(byNextLV, out info) == false)
                return -1;

            return info.m_nGuildReqPoint;
        }

        /// <summary>
        /// 다음 레벨로 레벨업 할 수 있는 포인트를 갖고 올 수 있다. -1은 레벨이 MAX에 도달했음.
        /// </summary>
        public int GetGongbangLvUpPoint(byte byCurLv)
        {
            byte byNextLV = (byte)(byCurLv + 1);
            JDictGuildLvInfo info;
            // Same next-level rule as GetGuildLvUpPoint, reading GongbangReqPoint.
            if (m_dictGuildLvInfo.TryGetValue(byNextLV, out info) == false)
                return -1;

            return info.m_nGongbangReqPoint;
        }

        /// <summary>
        /// 다음 레벨로 레벨업 할 수 있는 포인트를 갖고 올 수 있다. -1은 레벨이 MAX에 도달했음.
        /// </summary>
        public int GetSkillLvUpPoint(byte byCurLv)
        {
            byte byNextLV = (byte)(byCurLv + 1);
            JDictGuildLvInfo info;
            // Same next-level rule, reading GongbangSkillReqPoint.
            if (m_dictGuildLvInfo.TryGetValue(byNextLV, out info) == false)
                return -1;

            return info.m_nGongbangSkillReqPoint;
        }

        public JDictGuildWarBuffInfo GetGuildWarBuff(byte byIdx)
        {
            JDictGuildWarBuffInfo info;
            m_dictGuildWarBuffInfo.TryGetValue(byIdx, out info);
            return info;
        }

        public Dictionary<byte, JDictGuildWarBuffInfo> GetGuildWarBuff()
        {
            // Returns the stored dictionary itself, not a copy.
            return m_dictGuildWarBuffInfo;
        }

        public List<JDictGuildWarMatchingInfo> GetGuildWarMatchingInfo()
        {
            // Returns the stored list itself, in table order.
            return m_listGuildWarMatching;
        }

        public float GetGuildWarBuffCalcVal(byte byIdx, int nDonate)
        {
            float fValue = 0;
            JDictGuildWarBuffInfo info = GetGuildWarBuff(byIdx);
            if (info == null)
                return fValue;

            // A value of -1 in the minimum, the maximum or the max donation disables the buff,
            // which gives 0.
            if (info.m_sMinVal == -1 || info.m_sMaxVal == -1 || info.m_nMaxDonate == -1)
                return fValue;

            // Donation as a fraction of the max. It is not clamped, so donating past the max
            // carries the value beyond MaxVal or MinVal.
            float fSlope = (float)nDonate / (float)info.m_nMaxDonate;
            // Index 1 rises from MinVal to MaxVal as donation grows, and every other index falls
            // from MaxVal to MinVal. With MinVal 10, MaxVal 50, MaxDonate 200 and a donation of
            // 50, the slope is 0.25, so index 1 gives 20 and the others give 40.
            if (byIdx == 1)
                fValue = (float)(info.m_sMinVal + (info.m_sMaxVal - info.m_sMinVal) * fSlope);
            else
                fValue = (float)(info.m_sMaxVal - (info.m_sMaxVal - info.m_sMinVal) * fSlope);

            // Positive results under 0.0001 are raised to 0.0001; zero and negative results pass
            // through unchanged.
            if (fValue > 0 && fValue < 0.0001f)
                fValue = 0.0001f;

            return fValue;
        }

        public JDictGuildTributeInfo GetTributeInfoByLevel(short sLevel)
        {
            short sSelectedLevel = -1;
            JDictGuildTributeInfo info = null;
            foreach (var db in m_dicGuildTributeInfo.Values)
            {
                // Keeps the row with the highest ReqLevel not above sLevel. With ReqLevels 1, 20
                // and 40, level 25 gets the 20 row and level 0 gets null. Among equal ReqLevels,
                // the first one enumerated wins.
                if (sLevel >= db.m_sReqLevel && db.m_sReqLevel > sSelectedLevel)
                {
                    info = db;
                    sSelectedLevel = db.m_sReqLevel;
                }
            }

            return info;
        }

        public bool GetGuildTributeUpdateInfo(System.Random ran, short sAccountLv, ref Dictionary<int, KeyValuePair<JDictGuildTributeGroup, KeyValuePair<int, int>>> dictRanGroupBox,
            ref JClass.JRewardInfo jDailyReward, ref JClass.JRewardInfo jStackReward)
        {
            // 레벨에 따른 보상테이블 로드
            JDictGuildTributeInfo db = GetTributeInfoByLevel(sAccountLv);
            // The result is false when the account level is below every tier, and then no ref is
            // touched.
            if (db == null)
                return false;

            // 일일보상정보
            jDailyReward = db.m_jDailyReward;

            // 스택보상정보
            jStackReward = db.m_jStackReward;

            // 공물 상자팩 정보
            int nTotalWeight = 0;
            // Each entry holds the running weight total through its group, so weights 10, 30 and
            // 60 give keys 10, 40 and 100 and a total of 100.
            List<KeyValuePair<int, JDictGuildTributeGroup>> dictGroup = new List<KeyValuePair<int, JDictGuildTributeGroup>>();
            foreach(JDictGuildTributeGroup group in m_dicGuildTributeGroup.Values)
            {
                // Only groups whose level range includes the account level, both ends inclusive,
                // can be drawn.
                if (sAccountLv < group.m_sMinLevel || sAccountLv > group.m_sMaxLevel)
                    continue;

                nTotalWeight += group.m_sPickWeight;
                dictGroup.Add(new KeyValuePair<int, JDictGuildTributeGroup>(nTotalWeight, group));
            }

            // 상자 5개 뽑기
            for (int i = 0; i < 5; ++i)
            {
                // 랜덤으로 N개 뽑기
                int nRanWeight = ran.Next(nTotalWeight);

                // 랜덤 숫자에 해당하는 상자 선정
                int nRanIndex = -1;
                // The first key above the random value picks the group: with keys 10, 40 and 100,
                // a value of 25 picks the second. If no key is above it, the last group is kept.
                for (int j = 0; j < dictGroup.Count; ++j)
                {
                    nRanIndex = j;
                    if (nRanWeight < dictGroup[j].Key)
                        break;
                }

                // Reached only when no group is eligible and the index stays -1; nothing has been
                // added to dictRanGroupBox at that point.
                if (nRanIndex < 0 || nRanIndex >= dictGroup.Count)
                    return false;

                // 선정된 상자
                JDictGuildTributeGroup group = dictGroup[nRanIndex].Value;

                // 나올수 있는 상자 개수
                int nMin = (int)(db.m_nTotalWorth * 0.75f);
                // The random worth runs from 75% of the tier worth up to, but not including, 150%.
                int nMax = (int)(db.m_nTotalWorth * 1.5f);
                int nRanTotalWorth = ran.Next(nMin, nMax);
                // Count is the random worth measured in units of the group's worth, at least 1. A
                // tier worth of 1000 draws from 750 to 1499, and a draw of 1100 over a group worth
                // of 300 is 3.67, which rounds to 4 for a worth of 1200. Math.Round sends halves
                // to even, so 2.5 becomes 2.
                int nCount = Math.Max(1, (int)Math.Round((float)nRanTotalWorth / (float)group.m_nWorth));
                int nWorth = nCount * group.m_nWorth;

                // Keys 0 to 4 are added with Add, so the caller must pass a dictionary without
                // those keys; the same group can be drawn more than once.
                dictRanGroupBox.Add(i, new KeyValuePair<JDictGuildTributeGroup, KeyValuePair<int, int>>(group, new KeyValuePair<int, int>(nCount, nWorth)));
            }

            return true;
        }

        public bool GetGuildTributePoint(short sAccountLv, ref short sMaxTributePoint)
        {
            // 레벨에 따른 보상테이블 로드
            JDictGuildTributeInfo db = GetTributeInfoByLevel(sAccountLv);
            if (db == null)
                return false;

            // The tier's StackRewardPoint serves as the maximum tribute point.
            sMaxTributePoint = db.m_sStackRewardPoint;
            return true;
        }

        public bool GetGuildTributeStackRewardPoint(short sAccountLv, ref short sStackRewardPoint, ref JClass.JRewardInfo jNewStackReward)
        {
            // 레벨에 따른 보상테이블 로드
            JDictGuildTributeInfo db = GetTributeInfoByLevel(sAccountLv);
            if (db == null)
                return false;

            sStackRewardPoint = db.m_sStackRewardPoint;
            // Hands back the tier's stored reward object, the same instance on every call for that
            // tier.
            jNewStackReward = db.m_jStackReward;

            return true;
        }
    }
}
