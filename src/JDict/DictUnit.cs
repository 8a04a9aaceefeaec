/*
 * Loads the unit tables from ten spreadsheet exports in one coroutine and answers lookups on them.
 * LoadData fetches every row set first, then fills the lookup maps table by table. It counts each
 * row in m_nLoaded and yields now and then, so loading spreads over frames, and success is set
 * only after the last table. Heroes and monsters share one row reader, ReadUnit, which attaches
 * action info only when ActionInfo.single already knows the unit's action ID. The query methods
 * only read the filled maps. Level lookups rely on listUnitLevel being sorted, and the stat
 * methods chain the level, grade, promotion and awaken tables into one value.
 */
using System.Collections;
using System.Collections.Generic;
using UtilSys;

namespace JDict
{
    /// <summary>
    /// Heroes (xls.Unit), monsters (xls.Monster), the unit level, grade, promotion and awaken
    /// tables, monster groups, the stat-to-ability factors and the bot tables.
    /// </summary>
    public class DictUnit : Dict
    {
        /// <summary>
        /// Keyed by UnitID. Add in LoadData throws on a repeated hero ID, so IDs must be unique
        /// within xls.Unit.
        /// </summary>
        public Dictionary<JShort, DictUnitInfo> dicUnit = new Dictionary<JShort, DictUnitInfo>();              // heroes
        /// <summary>
        /// Monsters by UnitID, kept apart from dicUnit, so one ID may exist in both maps; Get then
        /// returns the hero.
        /// </summary>
        private Dictionary<JShort, DictUnitInfo> dicMonster = new Dictionary<JShort, DictUnitInfo>();
        /// <summary>
        /// Only the first hero read for an action ID is kept here; later heroes sharing it are
        /// reachable only by UnitID. Monsters never enter this map.
        /// </summary>
        private Dictionary<string, DictUnitInfo> dicUnitByAction = new Dictionary<string, DictUnitInfo>();   // heroes by action id
        /// <summary>
        /// Level number to row for exact lookups; listUnitLevel holds the same rows for ordered
        /// scans.
        /// </summary>
        private Dictionary<int, JDictUnitLevel> dicUnitLevel = new Dictionary<int, JDictUnitLevel>();
        /// <summary>
        /// Sorted once after loading. GetUnitLv and GetMaxLevel depend on this order, so any row
        /// added later must keep the list sorted.
        /// </summary>
        private List<JDictUnitLevel> listUnitLevel = new List<JDictUnitLevel>();                             // by level, ascending
        private Dictionary<byte, JDictUnitGrade> dicUnitGrade = new Dictionary<byte, JDictUnitGrade>();
        public Dictionary<byte, JDictUnitPromotion> dicUnitPromotion = new Dictionary<byte, JDictUnitPromotion>();
        private Dictionary<byte, JDictUnitAwaken> dicUnitAwaken = new Dictionary<byte, JDictUnitAwaken>();
        /// <summary>
        /// GroupID, then MonType as a byte, then the monster IDs in column order, with -1 slots
        /// kept.
        /// </summary>
        private Dictionary<short, Dictionary<JByte, List<JShort>>> dicMonGroup = new Dictionary<short, Dictionary<JByte, List<JShort>>>();
        /// <summary>
        /// Base stat as a byte, mapped to a factor for every AbilityType. Each ability gets an
        /// entry even when its column is absent.
        /// </summary>
        private Dictionary<byte, Dictionary<AbilityType, float>> dicStatToAbility = new Dictionary<byte, Dictionary<AbilityType, float>>();
        public Dictionary<short, JDictBotAbilityInfo> dicBotAbilityInfo = new Dictionary<short, JDictBotAbilityInfo>();
        public Dictionary<short, JDictBotPartyInfo> dicBotPartyInfo = new Dictionary<short, JDictBotPartyInfo>();
        /// <summary>
        /// Rows consumed so far across all ten tables. GetNumElement reports it, so it rises during
        /// loading rather than being set once at the end.
        /// </summary>
        private int m_nLoaded = 0;

        protected override int GetNumElement()
        {
            return m_nLoaded;
        }

        protected override IEnumerator LoadData()
        {
            // dicRowData[i] holds the rows of listFileName[i]. The indices used below (0 for Unit
            // through 9 for BotParty) therefore depend on this list's order, and adding or moving
            // a file shifts every later index.
            List<List<Dictionary<string, string>>> dicRowData = new List<List<Dictionary<string, string>>>();
            List<string> listFileName = new List<string>();
            listFileName.Add("xls.Unit");
            listFileName.Add("xls.Monster");
            listFileName.Add("xls.UnitLevel");
            listFileName.Add("xls.UnitGrade");
            listFileName.Add("xls.UnitPromotion");
            listFileName.Add("xls.UnitAwaken");
            listFileName.Add("xls.MonsterGroup");
            listFileName.Add("xls.StatToAbility");
            listFileName.Add("xls.BotAbility");
            listFileName.Add("xls.BotParty");

            // If the files cannot be read, loading stops before any map is filled and success is
            // never set.
            if (!GetDictRowData(listFileName, ref dicRowData))
                yield break;

            // Pass 0 reads heroes and pass 1 reads monsters with the same row reader; isHero is
            // true only on pass 0.
            for (int i = 0; i < 2; ++i)
            {
                foreach (Dictionary<string, string> row in dicRowData[i])
                {
                    DictUnitInfo info = ReadUnit(row, i == 0);
                    if (i == 0)
                    {
                        // Add throws ArgumentException on a repeated UnitID, which ends loading
                        // before success is set.
                        dicUnit.Add(info.m_sUnitID, info);
                        if (!dicUnitByAction.ContainsKey(info.m_strActionID))
                            dicUnitByAction.Add(info.m_strActionID, info);
                    }
                    else
                    {
                        dicMonster.Add(info.m_sUnitID, info);
                    }
                    m_nLoaded++;
                    // Yielding null pauses the coroutine for a frame when YieldTick says so. The
                    // maps stay partly filled until LoadData ends, so lookups made before success
                    // may miss rows.
                    if (YieldTick())
                        yield return null;
                }
            }

            foreach (Dictionary<string, string> row in dicRowData[2])
            {
                JDictUnitLevel info = new JDictUnitLevel();
                GetData(row, "Level", ref info.m_nLevel);
                GetData(row, "TotalExp", ref info.m_nTotalExp);
                GetData(row, "EffPoint", ref info.m_nEffPoint);
                GetData(row, "AvgBattlePoint", ref info.m_fAvgBattlePoint);
                GetData(row, "AvgAttack", ref info.m_fAvgAttack);
                GetData(row, "AvgHP", ref info.m_fAvgHP);
                GetData(row, "RecommendGrade", ref info.m_byRecommendGrade);
                // A repeated Level throws here, before the row reaches the list.
                dicUnitLevel.Add(info.m_nLevel, info);
                listUnitLevel.Add(info);
                m_nLoaded++;
                if (YieldTick())
                    yield return null;
            }
            // Sorting by level lets GetUnitLv and GetMaxLevel scan correctly whatever row order
            // the sheet uses; the dictionary needs no order.
            listUnitLevel.Sort((a, b) => ((int)a.m_nLevel).CompareTo((int)b.m_nLevel));

            foreach (Dictionary<string, string> row in dicRowData[3])
            {
                JDictUnitGrade info = new JDictUnitGrade();
                // Both ratios start at 1 before the row is read. 1 is the neutral factor for the
                // multiplication in GetUnitGrowthStat.
                info.m_fBaseStatGrowthRatio = 1f;
                info.m_fSkillDamageRatio = 1f;
                GetData(row, "Grade", ref info.m_byGrade);
                GetData(row, "ReqPieceCnt", ref info.m_nReqPieceCnt);
                GetData(row, "TotReqPieceCnt", ref info.m_nTotReqPieceCnt);
                GetData(row, "ReqGold", ref info.m_nReqGold);
                GetData(row, "TotReqGold", ref info.m_nTotReqGold);
                GetData(row, "CreateUnitReturnCnt", ref info.m_nCreateUnitRetunCnt);
                GetData(row, "BaseStatGrowthRatio", ref info.m_fBaseStatGrowthRatio);
                GetData(row, "SkillDamageRatio", ref info.m_fSkillDamageRatio);
                dicUnitGrade.Add(info.m_byGrade, info);
                m_nLoaded++;
                if (YieldTick())
                    yield return null;
            }

            foreach (Dictionary<string, string> row in dicRowData[4])
            {
                JDictUnitPromotion info = new JDictUnitPromotion();
                // Starts at 1 before the row is read, the neutral factor that GetUnitBaseStat
                // multiplies by.
                info.m_fBaseStatRatio = 1f;
                GetData(row, "UpgStep", ref info.m_byUpgStep);
                GetData(row, "Name", ref info.m_strName, true);
                GetData(row, "ColorType", ref info.m_byColorType);
                GetData(row, "ColorStep", ref info.m_byColorStep);
                GetData(row, "DemandLv", ref info.m_nDemandLv);
                GetData(row, "DemandGold", ref info.m_nDemandGold);
                GetData(row, "SkillCnt", ref info.m_bySkillCnt);
                GetData(row, "BaseStatRatio", ref info.m_fBaseStatRatio);
                GetData(row, "ModelStep", ref info.m_by3DModelStep);
                // Keyed by UpgStep. The promotion searches below scan all values, so they do not
                // depend on map order.
                dicUnitPromotion.Add(info.m_byUpgStep, info);
                m_nLoaded++;
                if (YieldTick())
                    yield return null;
            }

            foreach (Dictionary<string, string> row in dicRowData[5])
            {
                JDictUnitAwaken info = new JDictUnitAwaken();
                GetData(row, "Grade", ref info.m_byGrade);
                GetData(row, "ReqPieceCnt", ref info.m_nReqPieceCnt);
                GetData(row, "ReqStoneCnt", ref info.m_nReqStoneCnt);
                GetData(row, "ReqGold", ref info.m_nReqGold);
                GetData(row, "AddSkillLv", ref info.m_byAddSkillLv);
                GetData(row, "BonusStatRatio_Normal", ref info.m_fBonusStatRatio_Normal);
                GetData(row, "BonusStatRatio_Epic", ref info.m_fBonusStatRatio_Epic);
                // A unit whose m_byAwakenGrade has no row here gets no awaken bonus in
                // GetUnitGrowthStat or GetUnitAwakenBonusLv.
                dicUnitAwaken.Add(info.m_byGrade, info);
                m_nLoaded++;
                if (YieldTick())
                    yield return null;
            }

            // One row per group and monster kind (MonType): MonID1, MonID2, ... (-1 = empty slot).
            foreach (Dictionary<string, string> row in dicRowData[6])
            {
                short groupID = -1;
                byte monType = 0;
                GetData(row, "GroupID", ref groupID);
                GetData(row, "MonType", ref monType);
                Dictionary<JByte, List<JShort>> group;
                // Rows sharing GroupID and MonType append to the same list, so one group kind can
                // be split over several rows. Its IDs then follow row order.
                if (!dicMonGroup.TryGetValue(groupID, out group))
                {
                    group = new Dictionary<JByte, List<JShort>>();
                    dicMonGroup.Add(groupID, group);
                }
                List<JShort> listMon;
                if (!group.TryGetValue(monType, out listMon))
                {
                    listMon = new List<JShort>();
                    group.Add(monType, listMon);
                }
                // Reads MonID1, MonID2 and so on until GetData reports the column missing, so the
                // slot count follows the sheet's columns. Example: MonID1=301, MonID2=-1 and no
                // MonID3 give [301, -1]; the -1 stays in the list and is skipped later by
                // GetMonList and GetBossMonInfo.
                for (int i = 1; ; ++i)
                {
                    short monID = -1;
                    if (!GetData(row, "MonID" + i, ref monID))
                        break;
                    listMon.Add(monID);
                }
                m_nLoaded++;
                if (YieldTick())
                    yield return null;
            }

            // One row per base stat (Stat = BaseStatType), one column per AbilityType name.
            foreach (Dictionary<string, string> row in dicRowData[7])
            {
                byte stat = 0;
                GetData(row, "Stat", ref stat);
                Dictionary<AbilityType, float> factors = new Dictionary<AbilityType, float>();
                // Columns are matched by enum member names, so renaming an AbilityType member
                // changes which column it reads.
                foreach (AbilityType type in System.Enum.GetValues(typeof(AbilityType)))
                {
                    float factor = 0f;
                    GetData(row, type.ToString(), ref factor);
                    factors[type] = factor;
                }
                // The indexer is used, so a repeated Stat row replaces the earlier one instead of
                // throwing.
                dicStatToAbility[stat] = factors;
                m_nLoaded++;
                if (YieldTick())
                    yield return null;
            }

            foreach (Dictionary<string, string> row in dicRowData[8])
            {
                JDictBotAbilityInfo info = new JDictBotAbilityInfo();
                GetData(row, "AccountLevel", ref info.m_sAccountLevel);
                GetData(row, "ScoreRangeMin", ref info.m_nScoreRangeMin);
                GetData(row, "ScoreRangeMax", ref info.m_nScoreRangeMax);
                GetData(row, "UnitGradeMin", ref info.m_byUnitGradeMin);
                GetData(row, "UnitGradeMax", ref info.m_byUnitGradeMax);
                GetData(row, "DiffUnitLevel", ref info.m_byDiffUnitLevel);
                GetData(row, "DiffEquipLevel", ref info.m_byDiffEquipLevel);
                GetData(row, "DiffSkillLevel", ref info.m_byDiffSkillLevel);
                // Add throws on a repeated AccountLevel.
                dicBotAbilityInfo.Add(info.m_sAccountLevel, info);
                m_nLoaded++;
                if (YieldTick())
                    yield return null;
            }

            // Weight<n> is the weight of the unit for a bot of account level n.
            foreach (Dictionary<string, string> row in dicRowData[9])
            {
                JDictBotPartyInfo info = new JDictBotPartyInfo();
                GetData(row, "UnitID", ref info.m_sUnitID);
                GetData(row, "Ratio", ref info.m_fRatio);
                GetData(row, "Weight", ref info.listWeight);
                // Add throws on a repeated UnitID.
                dicBotPartyInfo.Add(info.m_sUnitID, info);
                m_nLoaded++;
                if (YieldTick())
                    yield return null;
            }

            // Reached only when all ten tables were read without an exception.
            success = true;
        }

        /// <summary>
        /// Builds one hero or monster from a row of xls.Unit or xls.Monster. Both sheets use the
        /// same column names, and the caller decides which map the result goes to.
        /// </summary>
        private DictUnitInfo ReadUnit(Dictionary<string, string> row, bool isHero)
        {
            DictUnitInfo info = new DictUnitInfo();
            info.isHero = isHero;
            GetData(row, "UnitID", ref info.m_sUnitID);
            GetData(row, "Nick", ref info.m_strNick, true);
            GetData(row, "Name", ref info.m_strName, true);
            GetData(row, "Desc", ref info.m_strDesc, true);
            GetData(row, "PierceUnit", ref info.m_byPierceUnit);
            GetData(row, "ImmuneUnit", ref info.m_byImmuneUnit);
            GetData(row, "Skill", ref info.m_listSkill);
            GetData(row, "ActionID", ref info.m_strActionID);
            GetData(row, "Resource", ref info.m_strResource);
            GetData(row, "BodyType", ref info.m_strBodyType);
            GetData(row, "Icon", ref info.m_strIcon);
            GetData(row, "CreateGrade", ref info.m_byCreateGrade);
            GetData(row, "SpecialStat", ref info.m_bySpecialStat);
            // Growth columns are named Growth followed by the BaseStatType name. Only columns that
            // are actually read create an entry, so a missing column leaves that stat out of
            // m_dicGrowthStat.
            foreach (BaseStatType stat in System.Enum.GetValues(typeof(BaseStatType)))
            {
                float growth = 0f;
                if (GetData(row, "Growth" + stat.ToString(), ref growth))
                    info.m_dicGrowthStat[(byte)stat] = growth;
            }
            GetData(row, "CooltimeRatio", ref info.m_fCooltimeRatio);
            GetData(row, "AnormalReduce", ref info.m_fAnormalReduce);
            GetData(row, "HeroTypeMon", ref info.isHeroTypeMon);
            GetData(row, "Woman", ref info.m_byWoman);
            GetData(row, "MineRatio", ref info.m_fMineRatio);
            GetData(row, "SpecialEff", ref info.m_listSpecialEff);
            GetData(row, "EpicHero", ref info.m_bEpicHero);
            GetData(row, "Concentrate", ref info.m_bConcentrate);
            GetData(row, "NorAttrType", ref info.m_norAttrType);
            GetData(row, "NorRangeType", ref info.m_norRangeType);
            GetData(row, "TaginSkillEnergy", ref info.m_fTaginSkillEnergy);
            GetData(row, "TagoutSkillEnergy", ref info.m_fTagoutSkillEnergy);
            GetData(row, "NearestAttack", ref info.m_bNearestAttack);
            GetData(row, "DistForWorldGUI", ref info.m_fDistForWorldGUI);
            GetData(row, "AddPromotionReqLevel", ref info.m_sAddPromotionReqLevel);
            // The action info (move speed, size, bounds) comes from the unit XML that
            // DictMgrUnity reads before the tables.
            ActionUnitInfo action = (ActionInfo.single != null) ? ActionInfo.single.GetUnit(info.m_strActionID) : null;
            if (action != null)
                info.m_jActionInfo = action;
            return info;
        }

        //============================================================//
        // Units
        //============================================================//
        public DictUnitInfo GetUnit(short sUnitID)
        {
            DictUnitInfo info;
            // Heroes only. An unknown ID returns null, since TryGetValue leaves the out value at
            // its default.
            dicUnit.TryGetValue(sUnitID, out info);
            return info;
        }

        public DictUnitInfo GetMonster(short sMonID)
        {
            DictUnitInfo info;
            // Monsters only; an unknown ID returns null.
            dicMonster.TryGetValue(sMonID, out info);
            return info;
        }

        /// <summary>
        /// A hero or, failing that, a monster.
        /// </summary>
        public DictUnitInfo Get(short sUnitID)
        {
            DictUnitInfo info = GetUnit(sUnitID);
            // The hero entry wins whenever an ID is present in both maps.
            return (info != null) ? info : GetMonster(sUnitID);
        }

        /// <summary>
        /// A hero by its action id (the names of the unit XML).
        /// </summary>
        public DictUnitInfo Get(string strActionID)
        {
            DictUnitInfo info;
            // Null for an unknown action ID. Only the first hero loaded with that action ID can be
            // found.
            dicUnitByAction.TryGetValue(strActionID, out info);
            return info;
        }

        /// <summary>
        /// The heroes by action id.
        /// </summary>
        public Dictionary<string, DictUnitInfo> GetAllList()
        {
            // Returns the map itself, not a copy, so a caller that adds or removes entries changes
            // what Get(string) finds.
            return dicUnitByAction;
        }

        //============================================================//
        // Levels
        //============================================================//
        public byte GetMaxLevel()
        {
            // The last entry of the sorted list is the highest level, narrowed to byte; an empty
            // table gives 1.
            return (listUnitLevel.Count > 0) ? (byte)(int)listUnitLevel[listUnitLevel.Count - 1].m_nLevel : (byte)1;
        }

        /// <summary>
        /// The level whose cumulative bracket holds nExp: level L spans from the total exp of
        /// level L-1 up to (not including) its own total; past the last bracket, the max level.
        /// </summary>
        public int GetUnitLv(int nExp)
        {
            // The first row whose total exceeds nExp wins. Example with totals 100 (level 1) and
            // 250 (level 2): nExp 0 gives 1, 100 gives 2, 249 gives 2, and 250 passes every row
            // and gets GetMaxLevel. Negative exp gives the first level.
            for (int i = 0; i < listUnitLevel.Count; ++i)
            {
                if (nExp < (int)listUnitLevel[i].m_nTotalExp)
                    return listUnitLevel[i].m_nLevel;
            }
            return GetMaxLevel();
        }

        /// <summary>
        /// Total exp that ends level nLv (the next level starts there); 0 below level 1, and the
        /// last level's total above the max level.
        /// </summary>
        public int GetUnitMaxExp(int nLv)
        {
            // A level absent from the table, including a gap inside it, also falls through to the
            // last row's total.
            if (nLv < 1 || listUnitLevel.Count == 0)
                return 0;
            JDictUnitLevel info;
            if (dicUnitLevel.TryGetValue(nLv, out info))
                return info.m_nTotalExp;
            return listUnitLevel[listUnitLevel.Count - 1].m_nTotalExp;
        }

        /// <summary>
        /// Effect point of a level: the rating that stands for 100% (GetMagicEffRatio). Levels
        /// past the table use the last row.
        /// </summary>
        public float GetEffPointVal(int nLv)
        {
            // An empty table gives 1, so GetMagicEffRatio then passes a rating through unchanged.
            if (listUnitLevel.Count == 0)
                return 1f;
            JDictUnitLevel info;
            if (!dicUnitLevel.TryGetValue(nLv, out info))
                info = (nLv < (int)listUnitLevel[0].m_nLevel) ? listUnitLevel[0] : listUnitLevel[listUnitLevel.Count - 1];
            return (int)info.m_nEffPoint;
        }

        /// <summary>
        /// A rating (critical, dodge, immunity points ...) as a ratio for a unit of nExp: the
        /// rating over the effect point of its level, so a rating equal to it is 1.
        /// </summary>
        public float GetMagicEffRatio(int nExp, float value)
        {
            float point = GetEffPointVal(GetUnitLv(nExp));
            // Example: an effect point of 500 and a rating of 250 give 0.5. A point of 0 or less
            // returns 0 instead of dividing.
            return (point > 0f) ? value / point : 0f;
        }

        /// <summary>
        /// Unit grade recommended for monsters of a level, at most byMaxGrade.
        /// </summary>
        public byte GetRecommendGrade(int nLv, byte byMaxGrade)
        {
            JDictUnitLevel info;
            byte grade = 1;
            // A missing level, or a recommend grade of 0, falls back to 1. Example: recommend 5
            // with byMaxGrade 3 returns 3, and a byMaxGrade of 0 always returns 0.
            if (dicUnitLevel.TryGetValue(nLv, out info) && (byte)info.m_byRecommendGrade > 0)
                grade = info.m_byRecommendGrade;
            return (grade > byMaxGrade) ? byMaxGrade : grade;
        }

        //============================================================//
        // Grade, promotion, awaken
        //============================================================//
        public JDictUnitGrade GetUnitGrade(byte byGrade)
        {
            JDictUnitGrade info;
            dicUnitGrade.TryGetValue(byGrade, out info);
            return info;
        }

        public byte GetUnitMaxGrade()
        {
            byte max = 0;
            // Scans every key, so a result of 0 means the grade table is empty.
            foreach (byte grade in dicUnitGrade.Keys)
                if (grade > max)
                    max = grade;
            return max;
        }

        public JDictUnitPromotion GetUnitPromotion(byte byUpgStep)
        {
            JDictUnitPromotion info;
            // Null for a step with no row.
            dicUnitPromotion.TryGetValue(byUpgStep, out info);
            return info;
        }

        /// <summary>
        /// The highest promotion step whose demand level nLv reaches (bots); byUpgStep is left as
        /// it was when none does.
        /// </summary>
        public bool GetUnitPromotion(int nLv, ref byte byUpgStep)
        {
            bool found = false;
            foreach (JDictUnitPromotion info in dicUnitPromotion.Values)
            {
                // Skips steps above the level and, once one is found, any step no higher than the
                // best so far. Because found starts false, the incoming byUpgStep never acts as a
                // floor: the result is the highest qualifying step even if it is lower than that
                // value. Example: steps 1, 2 and 3 needing levels 1, 10 and 20, with nLv 15, give
                // 2.
                if (info.m_nDemandLv > nLv || (found && (byte)info.m_byUpgStep <= byUpgStep))
                    continue;
                byUpgStep = info.m_byUpgStep;
                found = true;
            }
            return found;
        }

        /// <summary>
        /// The highest promotion step a unit of this level can have (for monsters built at a level).
        /// </summary>
        public byte GetMaxUpgStep(int nLv, short sUnitID)
        {
            DictUnitInfo unit = Get(sUnitID);
            // Starts at 1, so the result is at least 1 even when no step qualifies. unit is null
            // for an unknown ID and is passed to GetDemandLv as is.
            byte step = 1;
            foreach (JDictUnitPromotion info in dicUnitPromotion.Values)
            {
                if (info.GetDemandLv(unit) <= nLv && (byte)info.m_byUpgStep > step)
                    step = info.m_byUpgStep;
            }
            return step;
        }

        /// <summary>
        /// The first promotion step that opens skill slot nSkillCnt (1-based).
        /// </summary>
        public JDictUnitPromotion GetSkillOpenStep(int nSkillCnt)
        {
            JDictUnitPromotion found = null;
            foreach (JDictUnitPromotion info in dicUnitPromotion.Values)
            {
                if (info.m_bySkillCnt < nSkillCnt)
                    continue;
                // Keeps the lowest step among those with at least nSkillCnt slots, so map order
                // does not matter. Example: SkillCnt 1, 2, 2 and 3 at steps 1 to 4 with nSkillCnt
                // 2 give step 2; with no match the result is null.
                if (found == null || (byte)info.m_byUpgStep < (byte)found.m_byUpgStep)
                    found = info;
            }
            return found;
        }

        public JDictUnitAwaken GetUnitAwaken(byte byGrade)
        {
            JDictUnitAwaken info;
            dicUnitAwaken.TryGetValue(byGrade, out info);
            return info;
        }

        /// <summary>
        /// Skill levels an awaken grade adds (0 without awakening).
        /// </summary>
        public int GetUnitAwakenBonusLv(byte byGrade)
        {
            JDictUnitAwaken info = GetUnitAwaken(byGrade);
            // An awaken grade with no row gives 0.
            return (info != null) ? (byte)info.m_byAddSkillLv : 0;
        }

        //============================================================//
        // Stats
        //============================================================//
        /// <summary>
        /// A stat's growth per level: the unit's growth, times its grade's growth ratio, plus the
        /// awaken bonus ratio.
        /// </summary>
        public float GetUnitGrowthStat(JClass.JUnitInfo unitInfo, BaseStatType type)
        {
            // Uses Get, so monster IDs fall back to xls.Monster rows; an unknown ID gives 0.
            DictUnitInfo dict = Get((short)unitInfo.m_sUnitID);
            if (dict == null)
                return 0f;
            float growth = dict.GetGrowthStat(type);
            JDictUnitGrade grade = GetUnitGrade(unitInfo.m_byUnitGrade);
            // A grade or awaken grade with no row leaves growth unscaled by that factor.
            if (grade != null)
                growth *= (float)grade.m_fBaseStatGrowthRatio;
            JDictUnitAwaken awaken = GetUnitAwaken(unitInfo.m_byAwakenGrade);
            // The awaken ratio is applied as 1 plus the ratio, picked by isEpicHero. Example:
            // growth 2, grade ratio 1.5 and awaken ratio 0.2 give 2 * 1.5 * 1.2 = 3.6.
            if (awaken != null)
                growth *= 1f + (float)(dict.isEpicHero ? awaken.m_fBonusStatRatio_Epic : awaken.m_fBonusStatRatio_Normal);
            return growth;
        }

        /// <summary>
        /// A base stat: growth times level times the promotion's stat ratio, plus trained points
        /// and ability books; with applyBuff, plus the matching stat buff of buffVal.
        /// </summary>
        public float GetUnitBaseStat(JClass.JUnitInfo unitInfo, BaseStatType type, JFloat[] buffVal = null, bool applyBuff = false)
        {
            // The level comes from the unit's exp through GetUnitLv, not from a stored level.
            // Example: growth 3.6 at level 10 gives 36, a promotion ratio of 1.2 makes 43.2, and
            // training of 5 then gives 48.2.
            float stat = GetUnitGrowthStat(unitInfo, type) * GetUnitLv(unitInfo.m_nUnitExp);
            JDictUnitPromotion promotion = GetUnitPromotion(unitInfo.m_byUpgStep);
            if (promotion != null)
                stat *= (float)promotion.m_fBaseStatRatio;

            JShort add;
            // Training and ability book values are added after the promotion ratio, so that ratio
            // never scales them. Either map may be null and is then skipped.
            if (unitInfo.m_dictTrainingStatVal != null && unitInfo.m_dictTrainingStatVal.TryGetValue((byte)type, out add))
                stat += (short)add;
            if (unitInfo.m_dictAbilityBook != null && unitInfo.m_dictAbilityBook.TryGetValue((byte)type, out add))
                stat += (short)add;

            if (applyBuff && buffVal != null)
            {
                // STR, and any stat the switch does not list, uses Stat_STR. buffVal is indexed by
                // the enum value, so it must be long enough to hold the chosen element.
                MagicEffectEltType buff = MagicEffectEltType.Stat_STR;
                switch (type)
                {
                    case BaseStatType.DEX: buff = MagicEffectEltType.Stat_DEX; break;
                    case BaseStatType.WIS: buff = MagicEffectEltType.Stat_WIS; break;
                    case BaseStatType.DUR: buff = MagicEffectEltType.Stat_DUR; break;
                }
                stat += (float)buffVal[(int)buff];
            }
            return stat;
        }

        /// <summary>
        /// How much one point of a base stat gives of an ability.
        /// </summary>
        public float GetStatToAbility(BaseStatType stat, AbilityType ability)
        {
            Dictionary<AbilityType, float> factors;
            float factor;
            // Returns 0 for a stat row or ability that was never loaded.
            if (dicStatToAbility.TryGetValue((byte)stat, out factors) && factors.TryGetValue(ability, out factor))
                return factor;
            return 0f;
        }

        //============================================================//
        // Monster groups
        //============================================================//
        /// <summary>
        /// Monster ids of a group by kind (MonType), or null for an unknown group.
        /// </summary>
        public Dictionary<JByte, List<JShort>> GetMonGroup(short sGroupID)
        {
            Dictionary<JByte, List<JShort>> group;
            // Null for a group with no rows.
            dicMonGroup.TryGetValue(sGroupID, out group);
            return group;
        }

        /// <summary>
        /// Every monster id of a group, kinds in MonType order, without empty slots.
        /// </summary>
        public List<short> GetMonList(short sGroupID)
        {
            List<short> list = new List<short>();
            Dictionary<JByte, List<JShort>> group = GetMonGroup(sGroupID);
            if (group == null)
                return list;
            // Walks kinds by number from Weak to BossAssistant, so kinds keyed outside that range
            // are left out.
            for (byte type = (byte)MonType.Weak; type <= (byte)MonType.BossAssistant; ++type)
            {
                List<JShort> ids;
                if (!group.TryGetValue(type, out ids))
                    continue;
                foreach (JShort id in ids)
                    if ((short)id != -1)
                        list.Add(id);
            }
            return list;
        }

        /// <summary>
        /// The boss of a group (its last boss entry), or null.
        /// </summary>
        public DictUnitInfo GetBossMonInfo(short sGroupID)
        {
            Dictionary<JByte, List<JShort>> group = GetMonGroup(sGroupID);
            List<JShort> ids;
            if (group == null || !group.TryGetValue((byte)MonType.Boss, out ids))
                return null;
            // Scans from the end, so the last non-empty boss slot wins. Get tries heroes first,
            // and an ID found in neither map gives null.
            for (int i = ids.Count - 1; i >= 0; --i)
                if ((short)ids[i] != -1)
                    return Get(ids[i]);
            return null;
        }
    }
}
