/*
 * Loads sixteen reward spreadsheet tables into in-memory lookups and answers reward queries for
 * arena, tower, guild, Letti, world raid, Heltant defence, Lenus league, abyss, dimension and
 * event content. LoadData runs as a coroutine. It fetches every sheet in one call, parses them in
 * a fixed order into the public dictionaries and lists, yields whenever YieldTick says so, and
 * sets success only after the last sheet. Most rank tables are keyed by their lowest rank, and the
 * Get methods scan them linearly for the first entry with RankMin ≤ rank ≤ RankMax. Some values
 * are derived during loading, such as the Lenus cut-line rank and the per-group event lists. The
 * lookups read them, so queries are only meaningful after LoadData has finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using JClass;

namespace JDict
{
    public class DictReward : Dict
    {
        /// <summary>
        /// Arena rank brackets keyed by each row's RankMin. _get_arena_rank pairs each key with the
        /// entry's RankMax to test membership.
        /// </summary>
        public Dictionary<int, JDictRewardArenaInfo> m_dictRewardArena = new Dictionary<int, JDictRewardArenaInfo>();
        /// <summary>
        /// Keyed by the single rank in each row, so a duplicate Rank value makes LoadData throw on
        /// Add.
        /// </summary>
        public Dictionary<int, JDictRewardArenaTopRankInfo> m_dictRewardArenaTopRank = new Dictionary<int, JDictRewardArenaTopRankInfo>();
        /// <summary>
        /// Keyed by the EPostTitle cast from the row's byte, so two rows with the same
        /// PostTitleType collide on Add.
        /// </summary>
        public Dictionary<EPostTitle, JDictPostStrings> m_dictRewardPostString = new Dictionary<EPostTitle, JDictPostStrings>();
        /// <summary>
        /// Kept in row order. The same rows also feed m_dicAbyssExploreScore.
        /// </summary>
        public List<JDictRewardAbyss> m_listRewardAbyss = new List<JDictRewardAbyss>();
        /// <summary>
        /// Holds only the RewardLenus rows with IsScore equal to 1, keyed by LenusID.
        /// </summary>
        public Dictionary<byte, JDictLenusLeagueInfo> m_dictLenusLeagueInfo = new Dictionary<byte, JDictLenusLeagueInfo>();
        /// <summary>
        /// Holds the RewardLenus rows whose IsScore is not 1. They are keyed by the rank read from
        /// the ScoreMin column.
        /// </summary>
        public Dictionary<int, JDictLenusRankInfo> m_dictLenusRankInfo = new Dictionary<int, JDictLenusRankInfo>();
        public Dictionary<byte, JDictDimensionInfo> m_dictDimensionInfo = new Dictionary<byte, JDictDimensionInfo>();
        public Dictionary<byte, JDictDimensionPremiumInfo> m_dictDimensionPremiumInfo = new Dictionary<byte, JDictDimensionPremiumInfo>();
        /// <summary>
        /// GroupID to the rows of that group, in sheet order. Built from consecutive runs of equal
        /// GroupID, so one group's rows must be adjacent in the sheet.
        /// </summary>
        public Dictionary<short, List<JDictEventInfo>> m_dictEventInfo = new Dictionary<short, List<JDictEventInfo>>();
        /// <summary>
        /// Flat list of every loaded event row. GetNumElement counts events through this list
        /// rather than m_dictEventInfo.
        /// </summary>
        public List<JDictEventInfo> m_listEventInfo = new List<JDictEventInfo>();
        /// <summary>
        /// Highest ScoreMin among the score-based Lenus league rows. It stays at -1 when there are
        /// none.
        /// </summary>
        public int m_nLenusTopRankerMinScore = -1;
        public Dictionary<int, JDictRewardTowerInfo> m_dictRewardTower = new Dictionary<int, JDictRewardTowerInfo>();
        public Dictionary<int, JDictRewardGuildRankInfo> m_dictRewardGuildRank = new Dictionary<int, JDictRewardGuildRankInfo>();
        public Dictionary<int, JDictRewardLettiInfo> m_dicRewardLetti = new Dictionary<int, JDictRewardLettiInfo>();
        public Dictionary<int, JDictRewardWorldRaidInfo> m_dicRewardWorldRaid = new Dictionary<int, JDictRewardWorldRaidInfo>();
        public Dictionary<short, JDictRewardHelDefConquerInfo> m_dicRewardHelDefConquer = new Dictionary<short, JDictRewardHelDefConquerInfo>();
        public Dictionary<int, JDictRewardHelDefDailyInfo> m_dicRewardHelDef = new Dictionary<int, JDictRewardHelDefDailyInfo>();
        /// <summary>
        /// Damage brackets keyed by DamageMin. GetWorldRaidRewardRate checks each bracket
        /// inclusively at both ends.
        /// </summary>
        public Dictionary<long, JDictRewardWorldRaidRateInfo> m_dicRewardWorldRaidRate = new Dictionary<long, JDictRewardWorldRaidRateInfo>();
        /// <summary>
        /// Largest rank among the top-rank rows whose isRank flag equals the first row's flag. It
        /// is -1 when the sheet is empty.
        /// </summary>
        public int m_nRewardArenaCutLineRank = -1;
        /// <summary>
        /// Largest rank in m_dictLenusRankInfo, or -1 when empty. GetLenusLeague(byte, int) uses it
        /// as the upper bound for rank-based lookups.
        /// </summary>
        public int m_nRewardLenusCutLineRank = -1;
        public Dictionary<int, JDictRewardRankingDailyInfo> m_dicRewardRankingDailyInfo = new Dictionary<int, JDictRewardRankingDailyInfo>();

        /// <summary>
        /// Account level to (step to minimum battle score). GetAbyssExploreStep walks both levels
        /// in enumeration order, so the sheet is expected to list levels and steps ascending.
        /// </summary>
        private Dictionary<byte, Dictionary<byte, int>> m_dicAbyssExploreScore = new Dictionary<byte, Dictionary<byte, int>>();

        /// <summary>
        /// Registers two text table names on the base class's list, alongside the sheets requested
        /// in LoadData.
        /// </summary>
        public DictReward()
        {
            m_listTextFileName.Add("Text_RewardStatic_loc_Kor");
            m_listTextFileName.Add("Text_Event_loc_Kor");
        }

        /// <summary>
        /// Sums the sizes of the loaded collections. m_dictEventInfo and m_dicAbyssExploreScore are
        /// left out because they regroup rows already counted in m_listEventInfo and
        /// m_listRewardAbyss.
        /// </summary>
        protected override int GetNumElement()
        {
            return m_dictRewardArena.Count + m_dictRewardArenaTopRank.Count + m_dictRewardPostString.Count + m_listRewardAbyss.Count + m_dictLenusLeagueInfo.Count + m_dictLenusRankInfo.Count + m_dictDimensionInfo.Count + m_dictDimensionPremiumInfo.Count
                + m_listEventInfo.Count + m_dictRewardTower.Count + m_dictRewardGuildRank.Count + m_dicRewardLetti.Count + m_dicRewardWorldRaid.Count + m_dicRewardHelDefConquer.Count + m_dicRewardHelDef.Count
                + m_dicRewardWorldRaidRate.Count + m_dicRewardRankingDailyInfo.Count;
        }

        /// <summary>
        /// Coroutine that fills every table. If any sheet fails to load it stops at once and leaves
        /// success unset. Each section indexes dicRowData by the position of its sheet in
        /// listFileName, so adding, removing or reordering a file name shifts every later section.
        /// </summary>
        protected override IEnumerator LoadData()
        {
            // One list of rows per requested sheet, in request order. Each row maps column name to
            // raw cell text.
            List<List<Dictionary<string, string>>> dicRowData = new List<List<Dictionary<string, string>>>();
            List<string> listFileName = new List<string>();
            listFileName.Add("xls.RewardArena");
            listFileName.Add("xls.RewardArenaTopRank");
            listFileName.Add("xls.RewardStatic");
            listFileName.Add("xls.RewardAbyss");
            listFileName.Add("xls.RewardLenus");
            listFileName.Add("xls.Dimension");
            listFileName.Add("xls.DimensionPremium");
            listFileName.Add("xls.Event");
            listFileName.Add("xls.RewardTower");
            listFileName.Add("xls.RewardGuildRank");
            listFileName.Add("xls.LettiArenaRankReward");
            listFileName.Add("xls.WorldRaidRankReward");
            listFileName.Add("xls.HeltantDefConquerReward");
            listFileName.Add("xls.HeltantDefDailyReward");
            listFileName.Add("xls.WorldRaidRewardRate");
            listFileName.Add("xls.RankingDailyReward");
            // A single failure aborts the whole load before any table is touched, so the
            // collections stay empty.
            if (GetDictRowData(listFileName, ref dicRowData) == false)
                yield break;

            // RewardArena
            foreach (Dictionary<string, string> row in dicRowData[0])
            {
                // Up to four reward slots per bracket, each a type, ID and value triple, plus a
                // default reward point amount.
                JDictRewardArenaInfo info = new JDictRewardArenaInfo();

                GetData(row, "RankMin", ref info.m_nRankMin);
                GetData(row, "RankMax", ref info.m_nRankMax);
                GetData(row, "DefaultReward", ref info.m_nDefaultRewardPoint);
                GetData(row, "RewardType1", ref info.m_byRewardType1);
                GetData(row, "RewardID1", ref info.m_sRewardID1);
                GetData(row, "RewardValue1", ref info.m_nRewardValue1);
                GetData(row, "RewardType2", ref info.m_byRewardType2);
                GetData(row, "RewardID2", ref info.m_sRewardID2);
                GetData(row, "RewardValue2", ref info.m_nRewardValue2);
                GetData(row, "RewardType3", ref info.m_byRewardType3);
                GetData(row, "RewardID3", ref info.m_sRewardID3);
                GetData(row, "RewardValue3", ref info.m_nRewardValue3);
                GetData(row, "RewardType4", ref info.m_byRewardType4);
                GetData(row, "RewardID4", ref info.m_sRewardID4);
                GetData(row, "RewardValue4", ref info.m_nRewardValue4);

                // Dictionary.Add throws on a repeated RankMin, which ends the coroutine with an
                // exception.
                m_dictRewardArena.Add(info.m_nRankMin, info);

                // YieldTick decides when to give up the frame, so long sheets are spread over
                // several frames.
                if (YieldTick())
                    yield return null;
            }

            // RewardArenaTopRank
            bool m_bPrevRankRewardArena = false;
            // Cut-line rule. The first row fixes the reference isRank flag and the starting cut
            // line. Later rows move the cut line up only when their flag matches that first flag.
            // The flag is never updated after the first row. Example: rows (1, true), (2, true),
            // (3, false), (10, true) give a cut line of 10.
            foreach (Dictionary<string, string> row in dicRowData[1])
            {
                JDictRewardArenaTopRankInfo info = new JDictRewardArenaTopRankInfo();
                GetData(row, "Rank", ref info.m_nRank);
                GetData(row, "Cubic", ref info.m_nCubic);
                GetData(row, "isRank", ref info.m_bRank);
                
                m_dictRewardArenaTopRank.Add(info.m_nRank, info);
                if (m_dictRewardArenaTopRank.Count == 1)
                {
                    m_bPrevRankRewardArena = info.m_bRank;
                    m_nRewardArenaCutLineRank = info.m_nRank;
                }
                else if (m_bPrevRankRewardArena == info.m_bRank && m_nRewardArenaCutLineRank < info.m_nRank)
                {
                    m_nRewardArenaCutLineRank = info.m_nRank;
                }

                if (YieldTick())
                    yield return null;
            }

            // RewardStatic
            foreach (Dictionary<string, string> row in dicRowData[2])
            {
                JDictPostStrings infoPost = new JDictPostStrings();
                byte byPostTitleType = 0;
                GetData(row, "PostTitleType", ref byPostTitleType);
                // The byte is cast straight to the enum with no range check, so values outside
                // EPostTitle's members are still stored.
                infoPost.m_ePostTitle = (EPostTitle)byPostTitleType;
                // The trailing true on the string fields is passed to GetData for these display
                // texts. The icon and file-name fields elsewhere pass false.
                GetData(row, "PostTitle", ref infoPost.m_strTitle, true);
                GetData(row, "PostSender", ref infoPost.m_strSender, true);
                GetData(row, "PostContents", ref infoPost.m_strContents, true);

                m_dictRewardPostString.Add(infoPost.m_ePostTitle, infoPost);

                if (YieldTick())
                    yield return null;
            }

            // RewardAbyss
            foreach (Dictionary<string, string> row in dicRowData[3])
            {
                JDictRewardAbyss info = new JDictRewardAbyss();

                GetData(row, "AccountLv", ref info.m_byAccountLv);
                GetData(row, "Step", ref info.m_byStep);
                GetData(row, "Gold", ref info.m_nGetGold);
                GetData(row, "AbyssPoint", ref info.m_nGetAbyssPoint);
                GetData(row, "RandomBoxID", ref info.m_sRandomBoxID);

                // Every abyss row is kept in the flat list regardless of whether the score table
                // below accepts it.
                m_listRewardAbyss.Add(info);

                //Explore Battle Score
                Dictionary<byte, int> dicAbyssExploreStep = null;
                // Creates the inner step table the first time an account level appears, so steps
                // of the same level accumulate under one key.
                if (!m_dicAbyssExploreScore.TryGetValue(info.m_byAccountLv, out dicAbyssExploreStep))
                {
                    dicAbyssExploreStep = new Dictionary<byte, int>();
                    m_dicAbyssExploreScore.Add(info.m_byAccountLv, dicAbyssExploreStep);
                }

                // Starts at int.MaxValue. If GetData leaves it unchanged, no battle score can
                // reach this step in GetAbyssExploreStep.
                int nExploreBattleScore = int.MaxValue;
                GetData(row, "ExploreBattleScore", ref nExploreBattleScore);

                // A repeated (AccountLv, Step) pair throws here.
                dicAbyssExploreStep.Add(info.m_byStep, nExploreBattleScore);

                if (YieldTick())
                    yield return null;
            }

            // RewardLenus
            foreach (Dictionary<string, string> row in dicRowData[4])
            {
                byte byIsScore = 0;
                GetData(row, "IsScore", ref byIsScore);

                // IsScore equal to 1 marks a score-range league row. Any other value, including a
                // missing column that leaves 0, is read as a fixed-rank row.
                if (byIsScore == 1)
                {
                    JDictLenusLeagueInfo info = new JDictLenusLeagueInfo();

                    GetData(row, "LenusID", ref info.m_byLeagueID);
                    GetData(row, "ScoreMin", ref info.m_nScoreMin);
                    GetData(row, "ScoreMax", ref info.m_nScoreMax);
                    GetData(row, "DemotionScore", ref info.m_nDemotionScore);
                    GetData(row, "TopRewardCubic", ref info.m_nTopLeagueCubic);
                    GetData(row, "DefaultReward", ref info.m_nDefaultRewardPoint);
                    GetData(row, "RewardType1", ref info.m_byRewardType1);
                    GetData(row, "RewardID1", ref info.m_sRewardID1);
                    GetData(row, "Value1", ref info.m_nRewardValue1);
                    GetData(row, "RewardType2", ref info.m_byRewardType2);
                    GetData(row, "RewardID2", ref info.m_sRewardID2);
                    GetData(row, "Value2", ref info.m_nRewardValue2);

                    GetData(row, "RewardType3", ref info.m_byRewardType3);
                    GetData(row, "RewardID3", ref info.m_sRewardID3);
                    GetData(row, "Value3", ref info.m_nRewardValue3);
                    GetData(row, "RewardType4", ref info.m_byRewardType4);
                    GetData(row, "RewardID4", ref info.m_sRewardID4);
                    GetData(row, "Value4", ref info.m_nRewardValue4);

                    GetData(row, "LeagueName", ref info.m_strLeagueName, true);
                    GetData(row, "LeagueStep", ref info.m_byLeagueStep);
                    GetData(row, "LeagueIcon", ref info.m_strLeagueIcon, false);

                    // Keyed by league ID, so each league may appear only once among score rows.
                    m_dictLenusLeagueInfo.Add(info.m_byLeagueID, info);

                    // Keeps the largest ScoreMin seen. Example: leagues starting at 0, 1000 and
                    // 2500 leave 2500.
                    if (m_nLenusTopRankerMinScore < info.m_nScoreMin)
                        m_nLenusTopRankerMinScore = info.m_nScoreMin;
                }
                else
                {
                    JDictLenusRankInfo info = new JDictLenusRankInfo();

                    GetData(row, "LenusID", ref info.m_byLeagueID);
                    // For rank rows the ScoreMin column carries the rank, which becomes the
                    // dictionary key and the cut-line candidate.
                    GetData(row, "ScoreMin", ref info.m_nRank);
                    GetData(row, "TopRewardCubic", ref info.m_nTopLeagueCubic);
                    GetData(row, "DefaultReward", ref info.m_nDefaultRewardPoint);
                    GetData(row, "RewardType1", ref info.m_byRewardType1);
                    GetData(row, "RewardID1", ref info.m_sRewardID1);
                    GetData(row, "Value1", ref info.m_nRewardValue1);
                    GetData(row, "RewardType2", ref info.m_byRewardType2);
                    GetData(row, "RewardID2", ref info.m_sRewardID2);
                    GetData(row, "Value2", ref info.m_nRewardValue2);

                    GetData(row, "RewardType3", ref info.m_byRewardType3);
                    GetData(row, "RewardID3", ref info.m_sRewardID3);
                    GetData(row, "Value3", ref info.m_nRewardValue3);
                    GetData(row, "RewardType4", ref info.m_byRewardType4);
                    GetData(row, "RewardID4", ref info.m_sRewardID4);
                    GetData(row, "Value4", ref info.m_nRewardValue4);

                    GetData(row, "LeagueName", ref info.m_strLeagueName, true);
                    GetData(row, "LeagueIcon", ref info.m_strLeagueIcon, false);

                    m_dictLenusRankInfo.Add(info.m_nRank, info);
                    // The cut line is the largest rank key. Example: rank rows 1 and 2 give 2.
                    if (m_nRewardLenusCutLineRank < info.m_nRank)
                        m_nRewardLenusCutLineRank = info.m_nRank;
                }

                if (YieldTick())
                    yield return null;
            }

            // Dimension
            foreach (Dictionary<string, string> row in dicRowData[5])
            {
                JDictDimensionInfo info = new JDictDimensionInfo();

                // Keyed by Index, the value GetDimensioninfo expects as its pull index.
                GetData(row, "Index", ref info.m_byIdx);
                GetData(row, "MoneyType", ref info.m_byMoneyType);
                GetData(row, "Cost", ref info.m_nPrice);
                GetData(row, "RandomBoxID1", ref info.m_sBoxID1);
                GetData(row, "Count1", ref info.m_byBoxCount1);
                GetData(row, "RandomBoxID2", ref info.m_sBoxID2);
                GetData(row, "Count2", ref info.m_byBoxCount2);

                m_dictDimensionInfo.Add(info.m_byIdx, info);

                if (YieldTick())
                    yield return null;
            }

            // DimensionPremium
            foreach (Dictionary<string, string> row in dicRowData[6])
            {
                JDictDimensionPremiumInfo info = new JDictDimensionPremiumInfo();

                GetData(row, "DayOfWee", ref info.m_byDayOfWeek);
                // The column is parsed into a list. The extra argument 1 is passed through to
                // GetData unchanged.
                GetData(row, "UnitID", ref info.m_listUnitID, 1);
                if (info.m_listUnitID.Count != 3)
                    yield return null;

                // One entry per DayOfWee value, so a repeated day throws on Add.
                m_dictDimensionPremiumInfo.Add(info.m_byDayOfWeek, info);

                if (YieldTick())
                    yield return null;
            }

            // Event.xls
            short sGroupID = -1;
            // sGroupID is -1 before the first row, which marks that no group is open yet.
            List<JDictEventInfo> listInfo = new List<JDictEventInfo>();
            foreach (Dictionary<string, string> row in dicRowData[7])
            {
                // Outside development builds, rows with Release false are dropped. totalProgress
                // is lowered for each one so the progress total still matches the rows actually
                // processed.
                if (Dict.isDevelopmentVersion == false)
                {
                    bool release = false;
                    GetData(row, "Release", ref release);
                    if (release == false)
                    {
                        --totalProgress;
                        continue;
                    }
                }
                JDictEventInfo info = new JDictEventInfo();

                GetData(row, "GroupID", ref info.m_sGroupID);
                GetData(row, "EventType", ref info.m_byEventType);
                GetData(row, "PrecedeGroupID", ref info.m_siPrecedeGroupID);
                GetData(row, "StartDate", ref info.m_byStartDate);
                GetData(row, "LimitLv", ref info.m_sLimitAccountLv);
                GetData(row, "ProgressPeriod", ref info.m_nProgressPeriod);
                GetData(row, "GMTool", ref info.m_bGMTool);
                GetData(row, "CarnivalOpenDay", ref info.m_sCarnivalOpenDay);
                GetData(row, "MainTitle", ref info.m_strMainTitle, true);
                GetData(row, "TapTitle", ref info.m_strTapTitle, true);
                GetData(row, "Desc", ref info.m_strDesc, true);
                GetData(row, "Icon", ref info.m_strIcon, false);
                GetData(row, "Step", ref info.m_byStep);
                GetData(row, "GoalValue1", ref info.m_nGoalValue1);
                GetData(row, "GoalValue2", ref info.m_nGoalValue2);
                // Always creates four reward slots, even when a slot's columns are blank, so
                // m_listItem has four entries per event row.
                int idx = 1;
                while (idx <= 4)
                {
                    JClass.JRewardInfo jInfo = new JClass.JRewardInfo();
                    GetData(row, "RewardType" + idx.ToString(), ref jInfo.m_byRewardType);
                    GetData(row, "RewardID" + idx.ToString(), ref jInfo.m_sRewardID);
                    GetData(row, "RewardValue" + idx.ToString(), ref jInfo.m_nRewardValue);
                    info.m_listItem.Add(jInfo);
                    ++idx;
                }
                GetData(row, "SpecialBonusGogi", ref info.m_sSpecialBonusGogi);

                // When the GroupID changes, the list collected so far is stored under the previous
                // ID and a fresh list is started. A group whose rows reappear after another
                // group's would be added twice and throw.
                if (sGroupID != info.m_sGroupID)
                {
                    if (sGroupID != -1)
                        m_dictEventInfo.Add(sGroupID, listInfo);
                    sGroupID = info.m_sGroupID;
                    listInfo = new List<JDictEventInfo>();
                }
                listInfo.Add(info);
                m_listEventInfo.Add(info);

                if (YieldTick())
                    yield return null;
            }
            // Stores the last open group after the loop. If no event rows survived, this stores an
            // empty list under key -1.
            m_dictEventInfo.Add(sGroupID, listInfo);

            // RewardTower
            foreach (Dictionary<string, string> row in dicRowData[8])
            {
                JDictRewardTowerInfo info = new JDictRewardTowerInfo();

                GetData(row, "RankMin", ref info.m_nRankMin);
                GetData(row, "RankMax", ref info.m_nRankMax);
                GetData(row, "RewardType1", ref info.m_byRewardType1);
                GetData(row, "RewardID1", ref info.m_sRewardID1);
                GetData(row, "RewardValue1", ref info.m_nRewardValue1);
                GetData(row, "RewardType2", ref info.m_byRewardType2);
                GetData(row, "RewardID2", ref info.m_sRewardID2);
                GetData(row, "RewardValue2", ref info.m_nRewardValue2);
                GetData(row, "RewardType3", ref info.m_byRewardType3);
                GetData(row, "RewardID3", ref info.m_sRewardID3);
                GetData(row, "RewardValue3", ref info.m_nRewardValue3);
                GetData(row, "RewardType4", ref info.m_byRewardType4);
                GetData(row, "RewardID4", ref info.m_sRewardID4);
                GetData(row, "RewardValue4", ref info.m_nRewardValue4);

                // Keyed by RankMin like the arena table. _get_tower_rank relies on the key being
                // the bracket's lower bound.
                m_dictRewardTower.Add(info.m_nRankMin, info);

                if (YieldTick())
                    yield return null;
            }
            
            // RewardGuildRank
            foreach (Dictionary<string, string> row in dicRowData[9])
            {
                JDictRewardGuildRankInfo info = new JDictRewardGuildRankInfo();

                GetData(row, "RankMin", ref info.m_nRankMin);
                GetData(row, "RankMax", ref info.m_nRankMax);
                GetData(row, "RewardType1", ref info.m_byRewardType1);
                GetData(row, "RewardID1", ref info.m_sRewardID1);
                GetData(row, "RewardValue1", ref info.m_nRewardValue1);
                GetData(row, "RewardType2", ref info.m_byRewardType2);
                GetData(row, "RewardID2", ref info.m_sRewardID2);
                GetData(row, "RewardValue2", ref info.m_nRewardValue2);
                // Four benefit values beside the two reward slots. GetGuildRankBenefits returns
                // them through GetBenefits.
                GetData(row, "Benefit1", ref info.m_nBenefitValue1);
                GetData(row, "Benefit2", ref info.m_nBenefitValue2);
                GetData(row, "Benefit3", ref info.m_nBenefitValue3);
                GetData(row, "Benefit4", ref info.m_nBenefitValue4);

                m_dictRewardGuildRank.Add(info.m_nRankMin, info);

                if (YieldTick())
                    yield return null;
            }

            // LettiArenaRankReward
            foreach (Dictionary<string, string> row in dicRowData[10])
            {
                JDictRewardLettiInfo info = new JDictRewardLettiInfo();

                GetData(row, "RankMin", ref info.m_nRankMin);
                GetData(row, "RankMax", ref info.m_nRankMax);
                GetData(row, "RewardType1", ref info.m_byRewardType1);
                GetData(row, "RewardID1", ref info.m_sRewardID1);
                GetData(row, "RewardValue1", ref info.m_nRewardValue1);
                GetData(row, "RewardType2", ref info.m_byRewardType2);
                GetData(row, "RewardID2", ref info.m_sRewardID2);
                GetData(row, "RewardValue2", ref info.m_nRewardValue2);
                GetData(row, "RewardType3", ref info.m_byRewardType3);
                GetData(row, "RewardID3", ref info.m_sRewardID3);
                GetData(row, "RewardValue3", ref info.m_nRewardValue3);
                GetData(row, "RewardType4", ref info.m_byRewardType4);
                GetData(row, "RewardID4", ref info.m_sRewardID4);
                GetData(row, "RewardValue4", ref info.m_nRewardValue4);

                // Keyed by RankMin. GetLettiRewardRange compares keys against a start rank.
                m_dicRewardLetti.Add(info.m_nRankMin, info);

                if (YieldTick())
                    yield return null;
            }
            // WorldRaidRankReward
            foreach (Dictionary<string, string> row in dicRowData[11])
            {
                JDictRewardWorldRaidInfo info = new JDictRewardWorldRaidInfo();
                
                GetData(row, "RankMin", ref info.m_nRankMin);
                GetData(row, "RankMax", ref info.m_nRankMax);
                GetData(row, "RewardType1", ref info.m_byRewardType1);
                GetData(row, "RewardID1", ref info.m_sRewardID1);
                GetData(row, "RewardValue1", ref info.m_nRewardValue1);
                GetData(row, "RewardType2", ref info.m_byRewardType2);
                GetData(row, "RewardID2", ref info.m_sRewardID2);
                GetData(row, "RewardValue2", ref info.m_nRewardValue2);
                GetData(row, "RewardType3", ref info.m_byRewardType3);
                GetData(row, "RewardID3", ref info.m_sRewardID3);
                GetData(row, "RewardValue3", ref info.m_nRewardValue3);
                GetData(row, "RewardType4", ref info.m_byRewardType4);
                GetData(row, "RewardID4", ref info.m_sRewardID4);
                GetData(row, "RewardValue4", ref info.m_nRewardValue4);

                // Keyed by RankMin. Both GetWorldRaidRewards and _get_world_raid_rank treat the
                // key as the bracket's lower bound.
                m_dicRewardWorldRaid.Add(info.m_nRankMin, info);

                if (YieldTick())
                    yield return null;
            }
            // HeltantDefConquerReward
            foreach (Dictionary<string, string> row in dicRowData[12])
            {
                JDictRewardHelDefConquerInfo info = new JDictRewardHelDefConquerInfo();

                // Each conquer reward row has an area key plus a second reward triple read from
                // the columns prefixed with G.
                GetData(row, "AreaIdx", ref info.m_sAreaIdx);
                GetData(row, "RewardType", ref info.m_byRewardType);
                GetData(row, "RewardID", ref info.m_sRewardID);
                GetData(row, "RewardValue", ref info.m_nRewardValue);
                GetData(row, "GRewardType", ref info.m_byGRewardType);
                GetData(row, "GRewardID", ref info.m_sGRewardID);
                GetData(row, "GRewardValue", ref info.m_nGRewardValue);

                m_dicRewardHelDefConquer.Add(info.m_sAreaIdx, info);

                if (YieldTick())
                    yield return null;
            }

            // HeltantDefDailyReward
            foreach (Dictionary<string, string> row in dicRowData[13])
            {
                JDictRewardHelDefDailyInfo info = new JDictRewardHelDefDailyInfo();

                GetData(row, "RankMin", ref info.m_nRankMin);
                GetData(row, "RankMax", ref info.m_nRankMax);
                GetData(row, "RewardType1", ref info.m_byRewardType1);
                GetData(row, "RewardID1", ref info.m_sRewardID1);
                GetData(row, "RewardValue1", ref info.m_nRewardValue1);
                GetData(row, "RewardType2", ref info.m_byRewardType2);
                GetData(row, "RewardID2", ref info.m_sRewardID2);
                GetData(row, "RewardValue2", ref info.m_nRewardValue2);
                GetData(row, "RewardType3", ref info.m_byRewardType3);
                GetData(row, "RewardID3", ref info.m_sRewardID3);
                GetData(row, "RewardValue3", ref info.m_nRewardValue3);
                GetData(row, "RewardType4", ref info.m_byRewardType4);
                GetData(row, "RewardID4", ref info.m_sRewardID4);
                GetData(row, "RewardValue4", ref info.m_nRewardValue4);

                // Keyed by RankMin. GetHeltantDefRewards and _get_heltant_def_rank scan the table
                // by bracket.
                m_dicRewardHelDef.Add(info.m_nRankMin, info);

                if (YieldTick())
                    yield return null;
            }

            // WorldRaidRewardRate
            foreach (Dictionary<string, string> row in dicRowData[14])
            {
                JDictRewardWorldRaidRateInfo info = new JDictRewardWorldRaidRateInfo();

                GetData(row, "DamageMin", ref info.m_nDamageMin);
                GetData(row, "DamageMax", ref info.m_nDamageMax);
                // The sheet column is named Ratio while the field is m_fRate.
                GetData(row, "Ratio",     ref info.m_fRate);

                m_dicRewardWorldRaidRate.Add(info.m_nDamageMin, info);

                if (YieldTick())
                    yield return null;
            }

            // RankingDailyReward
            foreach (Dictionary<string, string> row in dicRowData[15])
            {
                JDictRewardRankingDailyInfo info = new JDictRewardRankingDailyInfo();

                GetData(row, "RankMin", ref info.m_nRankMin);
                GetData(row, "RankMax", ref info.m_nRankMax);
                GetData(row, "RewardType", ref info.m_byRewardType);
                GetData(row, "RewardID", ref info.m_sRewardID);
                GetData(row, "RewardValue", ref info.m_nRewardValue);

                // Keyed by RankMin. No lookup method in this class reads this table.
                m_dicRewardRankingDailyInfo.Add(info.m_nRankMin, info);

                if (YieldTick())
                    yield return null;
            }

            // Only reached when every sheet parsed without an exception.
            success = true;
        }

        /// <summary>
        /// Returns the post texts for a title type, or null when the sheet had no row for it.
        /// </summary>
        public JDictPostStrings GetRewardPostString(EPostTitle ePostTitleType)
        {
            JDictPostStrings info = null;
            if (m_dictRewardPostString.TryGetValue(ePostTitleType, out info))
                return info;
            return null;
        }

        /// <summary>
        /// Prefers a fixed-rank Lenus row with this league ID and returns the first one met in
        /// enumeration order. Only if none exists does it fall back to the score-based league
        /// table. Returns null if neither has the ID.
        /// </summary>
        public JDictLenusLeagueCommon GetLenusLeague(byte byLeagueID)
        {
            foreach (var dictpair in m_dictLenusRankInfo)
            {
                if (dictpair.Value.m_byLeagueID != byLeagueID)
                    continue;
                return dictpair.Value.getCommon;
            }

            JDictLenusLeagueInfo info;
            if (m_dictLenusLeagueInfo.TryGetValue(byLeagueID, out info))
                return info.getCommon;

            return null;
        }

        /// <summary>
        /// Looks only in the score-based league table, unlike GetLenusLeague(byte). Returns null
        /// when absent.
        /// </summary>
        public JDictLenusLeagueInfo GetLenusLeagueInfo(byte byLeagueID)
        {
            JDictLenusLeagueInfo info;
            if (m_dictLenusLeagueInfo.TryGetValue(byLeagueID, out info))
                return info;

            return null;
        }

        public JDictLenusLeagueCommon GetLenusLeague(byte byLeagueID, int nRank)
        {
            if (byLeagueID >= 12 && nRank > 0 && nRank <= m_nRewardLenusCutLineRank)
            {
                JDictLenusRankInfo info;
                if (m_dictLenusRankInfo.TryGetValue(nRank, out info))
                    return info.getCommon;
            }
            else
            {
                JDictLenusLeagueInfo info;
                if (m_dictLenusLeagueInfo.TryGetValue(byLeagueID, out info))
                    return info.getCommon;
            }

            return null;
        }

        /// <summary>
        /// Returns an empty list when no league matches. Otherwise it hands back the league's own
        /// m_listReward instance, so changes made by callers affect the stored data.
        /// </summary>
        public List<JRewardInfo> GetLenusRewards(byte byLeagueID, int nRank)
        {
            var league = GetLenusLeague(byLeagueID, nRank);
            if (league == null) return new List<JRewardInfo>();
            return league.m_listReward;
        }

        /// <summary>
        /// Builds a fresh map of league ID to display order on every read. Rank rows 1 and 2, if
        /// present, map IDs 13 and 14 to orders 1 and 2. Score leagues follow in descending ID
        /// order from 101. Example: leagues 1, 2, 3 give 3→101, 2→102, 1→103. A score league with
        /// ID 13 or 14 would collide with the rank entries and throw.
        /// </summary>
        public Dictionary<byte, int> dicLenusLeagueGroup
        {
            get
            {
                Dictionary<byte, int> output = new Dictionary<byte, int>();

                JDictLenusRankInfo info1;
                if (m_dictLenusRankInfo.TryGetValue(1, out info1))
                    output.Add((byte)13, 1);

                JDictLenusRankInfo info2;
                if (m_dictLenusRankInfo.TryGetValue(2, out info2))
                    output.Add((byte)14, 2);

                //IOrderedEnumerable(with sort) result is distinct from Enumerable(result is same with the reference)
                IOrderedEnumerable<KeyValuePair<byte, JDictLenusLeagueInfo>> sortedPair;

                // The LINQ query is evaluated lazily when the foreach below enumerates it.
                sortedPair = from pair in m_dictLenusLeagueInfo orderby pair.Key descending select pair;

                int orderKey = 101;
                foreach (var outputPair in sortedPair)
                {
                    output.Add(outputPair.Key, orderKey);
                    orderKey++;
                }

                sortedPair = from pair in m_dictLenusLeagueInfo orderby pair.Key select pair;

                return output;
            }
        }

        /// <summary>
        /// Returns null when the index is absent, because TryGetValue leaves the out value at its
        /// default.
        /// </summary>
        public JDictDimensionInfo GetDimensioninfo(byte byPullIdx)
        {
            JDictDimensionInfo info;
            m_dictDimensionInfo.TryGetValue(byPullIdx, out info);
            return info;
        }

        /// <summary>
        /// Returns the first score league whose range contains the points, with ScoreMin inclusive
        /// and ScoreMax exclusive. Example: a league spanning 1000 to 2000 matches 1999 but not
        /// 2000. Points outside every range return 13.
        /// </summary>
        public byte GetLeagueIDByPoint(int nLenusPoint)
        {
            foreach (var pair in m_dictLenusLeagueInfo)
            {
                if (nLenusPoint >= pair.Value.m_nScoreMin && nLenusPoint < pair.Value.m_nScoreMax)
                    return pair.Key;
            }

            return 13;
        }

        /// <summary>
        /// Returns the stored list itself, or a new empty list for an unknown group, so callers
        /// never receive null.
        /// </summary>
        public List<JDictEventInfo> GetEventList(short sGroupID)
        {
            List<JDictEventInfo> list;
            if (m_dictEventInfo.TryGetValue(sGroupID, out list) == false)
                list = new List<JDictEventInfo>();

            return list;
        }

        /// <summary>
        /// Finds the first row in the group with both the event type and the step, and returns its
        /// four-slot reward list. Returns null for an unknown group or when nothing matches.
        /// </summary>
        public List<JRewardInfo> GetEventRewardInfo(short sGroupID, byte byEventType, byte byStep)
        {
            List<JDictEventInfo> list;
            if (m_dictEventInfo.TryGetValue(sGroupID, out list) == false)
                return null;

            foreach (var info in list)
            {
                if (info.m_byEventType == byEventType && info.m_byStep == byStep)
                    return info.m_listItem;
            }
            return null;
        }

        /// <summary>
        /// Linear scan for the bracket containing the rank, inclusive at both ends. Example: a
        /// bracket keyed 11 with RankMax 20 matches ranks 11 through 20. Overlapping brackets
        /// resolve to whichever is enumerated first.
        /// </summary>
        JDictRewardArenaInfo _get_arena_rank(int nMyRank)
        {
            foreach (var pair in m_dictRewardArena)
            {
                if (nMyRank >= pair.Key && nMyRank <= pair.Value.m_nRankMax)
                {
                    return pair.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// Empty list when no bracket matches. Otherwise it returns whatever GetRewards produces
        /// for the bracket.
        /// </summary>
        public List<JRewardInfo> GetArenaRewards(int nMyRank)
        {
            JDictRewardArenaInfo info = _get_arena_rank(nMyRank);
            if (info == null) return new List<JRewardInfo>();
            return info.GetRewards();
        }

        /// <summary>
        /// -1 signals that the rank falls in no bracket.
        /// </summary>
        public int GetArenaMaxRank(int nMyRank)
        {
            JDictRewardArenaInfo info = _get_arena_rank(nMyRank);
            if (info == null) return -1;
            return info.m_nRankMax;
        }

        /// <summary>
        /// 0 is returned for ranks outside every bracket.
        /// </summary>
        public int GetArenaDefaultReward(int nMyRank)
        {
            JDictRewardArenaInfo info = _get_arena_rank(nMyRank);
            if (info == null) return 0;
            return info.m_nDefaultRewardPoint;
        }

        /// <summary>
        /// Same inclusive bracket scan as the arena version, over the tower table.
        /// </summary>
        JDictRewardTowerInfo _get_tower_rank(int nMyRank)
        {
            foreach (var pair in m_dictRewardTower)
            {
                if (nMyRank >= pair.Key && nMyRank <= pair.Value.m_nRankMax)
                {
                    return pair.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// Delegates unchanged to GetTowerRewards.
        /// </summary>
        public List<JRewardInfo> GetTowerReward(int nMyRank)
        {
            return GetTowerRewards(nMyRank);
        }

        public List<JRewardInfo> GetTowerRewards(int nMyRank)
        {
            JDictRewardTowerInfo info = _get_tower_rank(nMyRank);
            if (info == null) return new List<JRewardInfo>();
            return info.GetRewards();
        }

        public int GetTowerMaxRank(int nMyRank)
        {
            JDictRewardTowerInfo info = _get_tower_rank(nMyRank);
            if (info == null) return -1;
            return info.m_nRankMax;
        }

        /// <summary>
        /// Inclusive bracket scan over the guild table, shared by the rewards, benefits and
        /// max-rank queries.
        /// </summary>
        JDictRewardGuildRankInfo _get_guild_rank(int nMyRank)
        {
            foreach (var pair in m_dictRewardGuildRank)
            {
                if (nMyRank >= pair.Key && nMyRank <= pair.Value.m_nRankMax)
                {
                    return pair.Value;
                }
            }

            return null;
        }

        public List<JRewardInfo> GetGuildRankRewards(int nMyRank)
        {
            JDictRewardGuildRankInfo info = _get_guild_rank(nMyRank);
            if (info == null) return new List<JRewardInfo>();
            return info.GetRewards();
        }

        /// <summary>
        /// Performs the same scan as _get_letti_rank inline and returns an empty list on a miss.
        /// </summary>
        public List<JRewardInfo> GetLettiRewards(int nMyRank)
        {
            foreach (var info in m_dicRewardLetti)
            {
                if (nMyRank >= info.Key && nMyRank <= info.Value.m_nRankMax)
                    return info.Value.GetRewards();
            }
            return new List<JRewardInfo>();
        }

        /// <summary>
        /// -1 when the rank falls in no Letti bracket.
        /// </summary>
        public int GetLettiMaxRank(int nMyRank)
        {
            JDictRewardLettiInfo info = _get_letti_rank(nMyRank);
            if (info == null) return -1;
            return info.m_nRankMax;
        }

        /// <summary>
        /// Dispatches to the per-content reward lookup. Guild rank has no case here. Unlisted types
        /// return null, while the listed lookups return empty lists on a miss.
        /// </summary>
        public List<JRewardInfo> GetRewardInfoBasedOnType(int nMyRank, JClass.EContentType type)
        {
            switch (type)
            {
                case EContentType.eTower:
                    {
                        return GetTowerRewards(nMyRank);
                    }
                case EContentType.eArena:
                    {
                        return GetArenaRewards(nMyRank);
                    }
                case EContentType.eLettiArena:
                    {
                        return GetLettiRewards(nMyRank);
                    }
                case EContentType.eWorldRaid:
                    {
                        return GetWorldRaidRewards(nMyRank);
                    }
                case EContentType.eHeltantDef:
                    {
                        return GetHeltantDefRewards(nMyRank);
                    }
                default:
                    {
                        return null;
                    }
            }
        }

        /// <summary>
        /// Dispatches to the per-content max-rank lookup. Unlisted types return 0, whereas the
        /// listed lookups return -1 when the rank is outside every bracket.
        /// </summary>
        public int GetMaxRankBasedOnType(int nMyRank, JClass.EContentType type)
        {
            switch (type)
            {
                case EContentType.eTower:
                    {
                        return GetTowerMaxRank(nMyRank);
                    }
                case EContentType.eArena:
                    {
                        return GetArenaMaxRank(nMyRank);
                    }
                case EContentType.eLettiArena:
                    {
                        return GetLettiMaxRank(nMyRank);
                    }
                case EContentType.eWorldRaid:
                    {
                        return GetWorldRaidMaxRank(nMyRank);
                    }
                case EContentType.eHeltantDef:
                    {
                        return GetHeltantDefMaxRank(nMyRank);
                    }
                default:
                    {
                        return 0;
                    }
            }
        }

        /// <summary>
        /// Empty list when the rank is outside every guild bracket.
        /// </summary>
        public List<int> GetGuildRankBenefits(int nMyRank)
        {
            JDictRewardGuildRankInfo info = _get_guild_rank(nMyRank);
            if (info == null) return new List<int>();
            return info.GetBenefits();
        }

        public int GetGuildMaxRank(int nMyRank)
        {
            JDictRewardGuildRankInfo info = _get_guild_rank(nMyRank);
            if (info == null) return -1;
            return info.m_nRankMax;
        }

        /// <summary>
        /// Same match rule as GetEventRewardInfo, but returns the row's SpecialBonusGogi value, or
        /// -1 when the group or the type and step pair is missing.
        /// </summary>
        public short GetSpecialEventRewardInfo(short sGroupID, byte byEventType, byte byStep)
        {
            List<JDictEventInfo> list;
            if (m_dictEventInfo.TryGetValue(sGroupID, out list) == false)
                return -1;

            foreach (var info in list)
            {
                if (info.m_byEventType == byEventType && info.m_byStep == byStep)
                    return info.m_sSpecialBonusGogi;
            }
            return -1;
        }

        /// <summary>
        /// Returns the largest RankMax in the guild table, or 0 when the table is empty.
        /// </summary>
        public int MaxGuildRankRewardCount()
        {
            int nCount = 0;
            foreach (var info in m_dictRewardGuildRank)
            {
                if (info.Value.m_nRankMax > nCount) nCount = info.Value.m_nRankMax;
            }
            return nCount;
        }

        /// <summary>
        /// First picks the step table of the highest account level not above nAccountLv, stopping
        /// at the first larger key in enumeration order. It then returns the last step whose
        /// minimum score is ≤ nBattleScore, stopping at the first higher one. Example: levels 10,
        /// 20, 30 with account 25 pick level 20. Steps {1:100, 2:200, 3:300} with a score of 250
        /// give 2. A score below 100, or an account below every level, gives 0.
        /// </summary>
        public byte GetAbyssExploreStep(int nAccountLv, int nBattleScore)
        {
            Dictionary<byte, int> dicAbyssExploreStep = null;

            foreach (var pair in m_dicAbyssExploreScore)
            {
                if (pair.Key > nAccountLv) break;
                dicAbyssExploreStep = pair.Value;
            }

            if (dicAbyssExploreStep == null)
                dicAbyssExploreStep = new Dictionary<byte, int>();

            byte byResult = 0;

            foreach (var pair in dicAbyssExploreStep)
            {
                if (nBattleScore < pair.Value) break;
                byResult = pair.Key;
            }

            return byResult;
        }

        public bool IsLettiRewardExist(int nRank)
        {
            // Evaluates as (lookup == null) == false, which is true when a bracket contains the
            // rank.
            return _get_letti_rank(nRank) == null == false;
        }

        /// <summary>
        /// Inclusive bracket scan over the Letti table.
        /// </summary>
        JDictRewardLettiInfo _get_letti_rank(int nMyRank)
        {
            foreach (var pair in m_dicRewardLetti)
            {
                if (nMyRank >= pair.Key && nMyRank <= pair.Value.m_nRankMax)
                {
                    return pair.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// Collects entries whose RankMin key is ≥ nStartRank, in enumeration order, until nAmount
        /// are gathered. The count is checked after each add, so an nAmount of 0 or less still
        /// returns the first qualifying entry if it is met first.
        /// </summary>
        public List<JDictRewardLettiInfo> GetLettiRewardRange(int nStartRank, int nAmount)
        {
            List<JDictRewardLettiInfo> lisLettiRankingInfo = new List<JDictRewardLettiInfo>();
            foreach (var pair in m_dicRewardLetti)
            {
                if (pair.Key >= nStartRank)
                    lisLettiRankingInfo.Add(pair.Value);

                if (lisLettiRankingInfo.Count >= nAmount)
                    break;
            }

            return lisLettiRankingInfo;
        }

        /// <summary>
        /// Goes through the single-argument GetLenusLeague, so a fixed-rank row with this league ID
        /// takes priority over the score league. Returns null when neither exists.
        /// </summary>
        public JRewardInfo GetLenusDefaultReward(byte byLeagueID)
        {
            JDictLenusLeagueCommon jInfo = GetLenusLeague(byLeagueID);
            if (jInfo == null)
                return null;
            return jInfo.m_jDefaultReward;
        }

        /// <summary>
        /// Inclusive bracket scan over the world raid table. Returns an empty list on a miss.
        /// </summary>
        public List<JRewardInfo> GetWorldRaidRewards(int nMyRank)
        {
            foreach (var pair in m_dicRewardWorldRaid)
            {
                if (nMyRank >= pair.Key && nMyRank <= pair.Value.m_nRankMax)
                {
                    return pair.Value.GetRewards();
                }
            }

            return new List<JRewardInfo>();
        }

        /// <summary>
        /// -1 when the rank falls in no world raid bracket.
        /// </summary>
        public int GetWorldRaidMaxRank(int nMyRank)
        {
            JDictRewardWorldRaidInfo info = _get_world_raid_rank(nMyRank);
            if (info == null)
                return -1;
            return info.m_nRankMax;
        }

        /// <summary>
        /// Same scan as GetWorldRaidRewards, returning the bracket itself.
        /// </summary>
        JDictRewardWorldRaidInfo _get_world_raid_rank(int nMyRank)
        {
            foreach (var pair in m_dicRewardWorldRaid)
            {
                if (nMyRank >= pair.Key && nMyRank <= pair.Value.m_nRankMax)
                {
                    return pair.Value;
                }
            }

            return null;
        }
        /// <summary>
        /// Inclusive bracket scan over the Heltant defence daily table. Returns an empty list on a
        /// miss.
        /// </summary>
        public List<JRewardInfo> GetHeltantDefRewards(int nMyRank)
        {
            foreach (var pair in m_dicRewardHelDef)
            {
                if (nMyRank >= pair.Key && nMyRank <= pair.Value.m_nRankMax)
                {
                    return pair.Value.GetRewards();
                }
            }

            return new List<JRewardInfo>();
        }
        /// <summary>
        /// -1 when the rank falls in no Heltant defence bracket.
        /// </summary>
        public int GetHeltantDefMaxRank(int nMyRank)
        {
            JDictRewardHelDefDailyInfo info = _get_heltant_def_rank(nMyRank);
            if (info == null)
                return -1;
            return info.m_nRankMax;
        }
        /// <summary>
        /// Same scan as GetHeltantDefRewards, returning the bracket itself.
        /// </summary>
        JDictRewardHelDefDailyInfo _get_heltant_def_rank(int nMyRank)
        {
            foreach (var pair in m_dicRewardHelDef)
            {
                if (nMyRank >= pair.Key && nMyRank <= pair.Value.m_nRankMax)
                {
                    return pair.Value;
                }
            }

            return null;
        }
        /// <summary>
        /// Finds the damage bracket containing totalDamage, inclusive at both ends. With nextStep
        /// it looks up the bracket starting one past the current DamageMax and falls back to the
        /// current one when none exists. The recursive call passes false, so it goes at most one
        /// step ahead. Example: brackets [0, 999] and [1000, 4999]. Damage 500 with nextStep gives
        /// [1000, 4999]. Damage 3000 with nextStep finds nothing at 5000 and returns [1000, 4999].
        /// </summary>
        public JDictRewardWorldRaidRateInfo GetWorldRaidRewardRate(long totalDamage, bool nextStep)
        {
            foreach (JDictRewardWorldRaidRateInfo info in m_dicRewardWorldRaidRate.Values)
            {
                if (totalDamage >= info.m_nDamageMin && totalDamage <= info.m_nDamageMax)
                {
                    if (nextStep)
                    {
                        JDictRewardWorldRaidRateInfo infoNext = GetWorldRaidRewardRate(info.m_nDamageMax + 1, false);
                        if (infoNext != null)
                            return infoNext;
                    }
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the conquer reward for the area, or null when the area index was not in the
        /// sheet.
        /// </summary>
        public JDictRewardHelDefConquerInfo GetRewardHelDefConquer(short areaIdx)
        {
            if (!m_dicRewardHelDefConquer.ContainsKey(areaIdx))
                return null;
            return m_dicRewardHelDefConquer[areaIdx];
        }
    }
}
