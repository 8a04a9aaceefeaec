/*
 * Loads one key/value configuration table into typed public fields and derives a few costs from
 * them. LoadData asks the base class for the rows of "xls.StaticInfo" and collects each row's Type
 * and Value strings into dicConvert. It then copies the entry for each known Type into its
 * matching field through the base GetData overloads, one call per field. Until LoadData has run,
 * every field holds its initializer value, or zero where there is none. The cost helpers at the
 * end read those fields, so their results depend on whether loading has happened.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;

namespace JDict
{
    public class DictStatic : Dict
    {
        /// <summary>
        /// These unit IDs have no initializer, so they stay 0 until LoadData copies the table
        /// entries into them.
        /// </summary>
        public short m_sDefaultUnitID_1;
        public short m_sDefaultUnitID_2;
        public short m_sDefaultUnitID_3;
        public short m_sEliteClearCount;
        public short m_sHellClearCount;
        public UtilSys.JFloat m_fMinDamageRatio;
        public UtilSys.JFloat m_fCriticalDamageRatio;
        public short m_sArenaPlay;
        public int m_nArenaUserSearchRange1;
        public int m_nArenaUserSearchRange2;
        public short m_sGogiRecTime;
        public int m_nMaxSkillPoint;
        public short m_sSkillPointRecTime;
        public UtilSys.JFloat m_fResultStar3;
        public UtilSys.JFloat m_fResultStar2;
        public byte m_byGuildMaxLv;
        public int m_nGuildCreateReqGold;
        public int m_nDailyDonateMax;
        /// <summary>
        /// The two mine timers start at 30 and are overwritten by the "MineGoldRecTime" and
        /// "MineExpRecTime" table entries. The same holds for every field below that has an
        /// initializer.
        /// </summary>
        public short m_sMineGoldRecTime = 30;
        public short m_sMineExpRecTime = 30;
        public byte m_byMineInitCount;
        /// <summary>
        /// Starts at -1 rather than 0, so a value that the table never set can be told apart from
        /// item ID 0.
        /// </summary>
        public short m_sMineExpItemID = -1;
        public UtilSys.JFloat m_fSkillEnergyHit;
        public UtilSys.JFloat m_fSkillEnergyHitted;
        public UtilSys.JFloat m_fSkillEnergySkillA;
        public UtilSys.JFloat m_fSkillEnergySkillB;
        public UtilSys.JFloat m_fSkillEnergySkillC;
        public UtilSys.JFloat m_fSkillEnergyDodge;
        public UtilSys.JFloat m_fSkillEnergyStartDefence;
        public UtilSys.JFloat m_fSkillEnergyDefence;
        public UtilSys.JFloat m_fSkillEnergyTag;
        public short m_sNickNameLimit = 8;
        public short m_sGuildNameLimit = 12;
        public short m_sMineCandleRecTime = 60;
        public float m_fMineRobRate = 0.1f;
        /// <summary>
        /// The HP ratio fields all start at 1 and take their table values from the "HP_*" keys. The
        /// abyss key is spelled "HP_Avyss", so that key string must match the table's Type column
        /// exactly.
        /// </summary>
        public UtilSys.JFloat m_fHP_PVP = 1;
        public UtilSys.JFloat m_fHP_Abyss = 1;
        public UtilSys.JFloat m_fHP_GuildWar = 1;
        public UtilSys.JFloat m_fHP_DwarvenMine = 1;
        public UtilSys.JFloat m_fHP_Arena = 1;
        public UtilSys.JFloat m_fHP_LettiArena = 1;
        public UtilSys.JFloat m_fHP_LegendSkill = 1;
        public UtilSys.JFloat m_fHP_LabirynthMonster = 1;
        public UtilSys.JFloat m_fHP_HeltantDef = 1;
        public UtilSys.JFloat m_fHP_EternityForest = 1;
        public short m_sLenusPlay = 5;
        public int m_nUnitPieceSellPrice = 5000;
        public short m_sBuyGogi;
        public int m_nBuyGold;
        public byte m_byBuyMaxCnt;
        public byte m_byDailyFreeGoldCnt;
        public short m_sFreeGoldCooltime;
        public short m_sFreeCashCooltime;
        public int m_nGWarDonateGold;
        public int m_nGWarDonatePoint;
        /// <summary>
        /// The required-level fields use the UtilSys.JByte type and have their own initializers,
        /// for example 10 here and 60 for EternityForest. Each one is read from the matching
        /// "ReqLevel_*" key.
        /// </summary>
        public UtilSys.JByte m_byReqLevel_Lenus = 10;
        public UtilSys.JByte m_byReqLevel_Labirynth = 15;
        public UtilSys.JByte m_byReqLevel_Abyss = 20;
        public UtilSys.JByte m_byReqLevel_AbyssExplore = 20;
        public UtilSys.JByte m_byReqLevel_Guild = 25;
        public UtilSys.JByte m_byReqLevel_Raid = 30;
        public UtilSys.JByte m_byReqLevel_DwarvenMine = 35;
        public UtilSys.JByte m_byReqLevel_Arena = 40;
        public UtilSys.JByte m_byReqLevel_Tower = 45;
        public UtilSys.JByte m_byReqLevel_Letti = 50;
        public UtilSys.JByte m_byReqLevel_GuildRaid = 40;
        public UtilSys.JByte m_byReqLevel_GuildTribute = 30;     //길드공물 제단
        public UtilSys.JByte m_byReqLevel_WorldRaid = 55;
        public UtilSys.JByte m_byReqLevel_HeltantDef = 40;
        public UtilSys.JByte m_byReqLevel_Ranking = 10;
        public UtilSys.JByte m_byReqLevel_EternityForest = 60;
        public byte m_byScoutMoveCooltime;
        public byte m_bySoldierMoveCooltime;
        public short m_sContribution_Conqure;
        public short m_sContribution_Battle;
        public short m_sContribution_BattleWin;
        public short m_sContribution_Donate;
        public short m_sContribution_UseScan;
        public short m_sContribution_MeteoKill;
        public short m_sContribution_Knockback;
        public float m_fGuildWarLoseRewardRate;
        public short m_sGuildWarResurrectionCooltimeMax;
        public short m_sGuildWarResurrectionCooltimeMin;
        public short m_sGuildWarBattleConquerScore;
        /// <summary>
        /// The min/max pair starts at 19 and 23 and is reloaded from "GuildwarTimeRangeMin" and
        /// "GuildwarTimeRangeMax". Nothing here checks that min stays at or below max.
        /// </summary>
        public byte m_byGuildwarTimeRangeMin = 19;
        public byte m_byGuildwarTimeRangeMax = 23;
        public byte m_byGuildWarFinishTime;
        public int m_nGuildWarFinishScore;
        public byte m_byGuildWarReqLevel;
        public byte m_byGuildWarCooltimeHour;
        /// <summary>
        /// The Start/End pair is read from "LenusOpenTime_Start" and "LenusOpenTime_End". The raid
        /// pair further down works the same way, also starting at 12 and 24.
        /// </summary>
        public byte m_byLenusOpenTime_Start = 12;
        public byte m_byLenusOpenTime_End = 24;
        public UtilSys.JFloat m_fScoutHPRatio = 1;
        public UtilSys.JFloat m_fScoutAttackRatio = 1;
        public float m_fMineGoldRecRate = 1.5f;
        public float m_fMineExpRecRate = 0.01f;
        public UtilSys.JFloat m_fMonsterSkillDamageRateFactor = 1;
        public UtilSys.JFloat m_fHeroMonsterNormalAttackDamageRate = 1;
        public UtilSys.JFloat m_fHeroMonsterNormalAttackCooltime = 9;
        public UtilSys.JFloat m_fHeroMonsterRollCooltime = 12;
        public UtilSys.JFloat m_fHeroMonsterSkillCooltimeRate = 1.2f;
        /// <summary>
        /// The initializers are written as products: 5 × 60 = 300 here, and 7.5 × 60 = 450 for
        /// LettiArena. Each limit time is replaced by its "LimitTime_*" table entry.
        /// </summary>
        public UtilSys.JFloat m_fLimitTime_Raid = 5 * 60;
        public UtilSys.JFloat m_fLimitTime_Lenus = 90;
        public UtilSys.JFloat m_fLimitTime_Abyss = 90f;
        public UtilSys.JFloat m_fLimitTime_GuildWar = 90f;
        public UtilSys.JFloat m_fLimitTime_DwarvenMine = 90f;
        public UtilSys.JFloat m_fLimitTime_Jaipern = 90f;
        public UtilSys.JFloat m_fLimitTime_LettiArena = 7.5f * 60;
        public UtilSys.JFloat m_fLimitTime_GreateMaze = 90;
        public UtilSys.JFloat m_fLimitTime_GuildRaid = 3 * 60;  // 길드 레이드 보스 전투 : 180
        public UtilSys.JFloat m_fLimitTime_GuildRaidDun = 90;  // 길드 레이드 던전 전투 : 90
        public UtilSys.JFloat m_fLimitTime_WorldRaid = 180;  // 월드 레이드 전투 : 180초
        public UtilSys.JFloat m_fLimitTime_EternityForest = 120;  // 영원의 숲 전투 : 120초
        public int m_nChargeDailyPack1;
        public int m_nChargeDailyPack2;
        public short m_sChargeGrowthPackLv;
        public float m_fBlackMarketProb;
        public byte m_byBlackMarketOpenLevel = 20;
        public short m_sDimPremPullUnitID = 1;        
        public UtilSys.JFloat m_fDamageReduce_PierceToNormal = 0.25f;
        public UtilSys.JFloat m_fPierceUnitHPRate = 0.8f;
        public UtilSys.JFloat m_fImmuneUnitHPRate = 0.5f;
        /// <summary>
        /// This UtilSys.JByte field starts at 6 and is loaded from "PassiveSkillUpgStep".
        /// </summary>
        public UtilSys.JByte m_byPassiveSkillUpgStep = 6;
        public int m_nRaidPlayInitCubic = 10;
        public byte m_byRaidPlayBuyCnt = 3;
        public byte m_byRaidOpenTime_Start = 12;
        public byte m_byRaidOpenTime_End = 24;
        /// <summary>
        /// This is the base amount in GetRevivalCubic, 50 by default. It is loaded from
        /// "RaidRevialCubic".
        /// </summary>
        public int m_nRaidRevialCubic = 50;
        /// <summary>
        /// This is the per-revival increment factor in GetRevivalCubic, 1.5 by default. Each extra
        /// revival adds 1.5 × base to the cost.
        /// </summary>
        public float m_fRaidRevialRate = 1.5f;
        public short m_sRaidPlay = 3;
        public short m_sTranscendPrice = 5;
        public short m_sTranscendPriceIncLevel = 5;
        public short m_sTranscendMaxLevel = 50;
        public float m_fRaidRewardRate_Rank1 = 1.1f;
        public float m_fRaidRewardRate_Rank2 = 1.05f;
        public short m_sGuildGiftRewardGogi = 20;
        public int m_nGuildGiftRewardGold = 20000;
        public short m_sChargeGrowthPack2Lv_Min;
        public short m_sChargeGrowthPack2Lv_Max;
        public short m_sTutorialCompleteGogi;
        public bool m_bSpecialRewardForNewUser;
        public int m_nAttendReturnRequireDay1 = 15;
        public int m_nAttendReturnRequireDay2 = 30;
        public int m_nAttendReturnRequireDay3 = 60;
        public int m_nAttendReturnLimitDay = 35;
        public int m_nGuildRankLenusWinScore = 100;
        public int m_nGuildRankLenusLoseScore = 10;
        public float m_fGuildRankGuildWarWinRate1 = 3.0f;
        public float m_fGuildRankGuildWarLoseRate1 = 1.5f;
        public float m_fGuildRankGuildWarWinRate2 = 0.6f;
        public float m_fGuildRankGuildWarLoseRate2 = 0.3f;
        public float m_fGuildRankUnitBattleScoreRate = 0.1f;
        public byte m_byDimPremiumUnitFixCnt = 3;
        /// <summary>
        /// The two guild war point steps are floats: 14000 and 42000 by default. They are loaded
        /// from "GuildWarPointStep1" and "GuildWarPointStep2".
        /// </summary>
        public float m_fGuildWarPointStep1 = 14000;
        public float m_fGuildWarPointStep2 = 42000;
        public byte m_byGuildWarMatchingDiffCount;
        public UtilSys.JFloat m_fLettiArenaBossHPRatio = 2.0f;
        public short m_sLettiArenaDailyEnter = 3;
        public byte m_byLettiArenaMaxBuyEnterCount = 5;
        public float m_fLabyrinthExtraFloorProb;
        public short m_sGuildWarSkirmishMaxStar = 3;
        public byte m_byGuildWarSkirmishMaxPlay = 2;
        public int m_nGuildWarSkirmishGetPoint = 10;
        public int m_nGuildWarSkirmishBonusRatio = 100;
        public UtilSys.JFloat m_fRelationScoreRatio_Have = 1;
        public UtilSys.JFloat m_fRelationScoreRatio_Grade = 0.6f;
        public UtilSys.JFloat m_fRelationScoreRatio_UpgStep = 0.5f;
        public UtilSys.JFloat m_fRelationScoreRatio_Transcend = 0.05f;
        public UtilSys.JFloat m_fRelationScoreRatio_Training = 0.0125f;
        public UtilSys.JByte m_byAwakenSkillLvBonus = 10;
        public UtilSys.JFloat m_fAwakenStatBonusNormal = 3;
        public UtilSys.JFloat m_fAwakenStatBonusEpic = 1.5f;
        /// <summary>
        /// Starts as an empty list and is filled by the list overload of GetData under the
        /// "LbyWeek" key.
        /// </summary>
        public List<short> m_listLbyWeek = new List<short>();
        public byte m_byGuildRaidDailyPlay = 2;
        /// <summary>
        /// This is the base amount in GetGuildRaidPlayCntBuyCubic, 10 by default.
        /// </summary>
        public int m_nGuildRaidPlayChargeCubic = 10;
        /// <summary>
        /// This is the per-purchase increment factor in GetGuildRaidPlayCntBuyCubic. At 0.5, each
        /// extra purchase adds half of the base.
        /// </summary>
        public float m_fGuildRaidPlayChargeRate = 0.5f;
        public float m_fGuildRaidRewardUserRate = 0.3f;
        public UtilSys.JFloat m_fGuildRaidAITeamHPRatio = 1f;
        public int m_nWorldRaidOpenPeriod = 10;
        /// <summary>
        /// This is the only long field, so its table value goes through the long overload of
        /// GetData. The default is 1000000.
        /// </summary>
        public long m_nWorldRaidOnePlayMaxDmg = 1000000;
        public int m_nWorldRaidDonateUnit_Gold = 10000;
        public int m_nWorldRaidDonatePoint_Gold = 10000;
        public int m_nWorldRaidDonateUnit_Cubic = 10;
        public int m_nWorldRaidDonatePoint_Cubic = 20000;
        public short m_sWorldRaidEnterMaxBuy = 1;
        public short m_sWorldRaidPlayCnt = 2;
        public short m_sWorldRaidDunID = 6001;
        public short m_sWorldRaidBossID = 1215;
        public float m_fRaidMinLevelAtkRatio = 1.0f;
        public float m_fRaidMinLevelHpRatio = 1.0f;
        public float m_fRaidMinLevelAbStateRatio = 1.0f;
        public float m_fRaidMinLevelCooltimeRatio = 1.0f;
        public UtilSys.JFloat m_fWorldRaidAITeamHPRatio = 1;
        public int m_nSpiritStoneSellPrice = 5000;
        /// <summary>
        /// The gold exponent and gold ratio drive GetEnchantReqGold. The defaults 0.5 and 100 make
        /// the gold cost 100 × √level before rounding.
        /// </summary>
        public float m_fEnchantGoldExp = 0.5f;
        public float m_fEnchantGoldRatio = 100f;
        /// <summary>
        /// The material exponent and material ratio drive GetEnchantReqMat. The defaults 0.5 and 1
        /// give √level, with a floor of 1.
        /// </summary>
        public float m_fEnchantMaterialExp = 0.5f;
        public float m_fEnchantMaterialRatio = 1f;
        /// <summary>
        /// Starts at 120 and is loaded from "EnchantMaxLevel". The enchant cost helpers do not
        /// clamp their input to this value.
        /// </summary>
        public short m_sEnchantMaxLevel = 120;        
        public short m_sHelDefMoveCooltime = 3; 
        public int m_nHelDefCooltimeInitCubic = 10;
        public float m_fHelDefNormalMonAtkRatio = 2.1f;
        public float m_fHelDefNormalMonHPRatio = 3.2f;
        public float m_fHelDefRewardConquerMinRate = 0.3f;
        public float m_fHelDefRewardBonusMaxRate = 0.5f;
        public short m_sHelDefMaxUserAttackCnt = 3;
        public short m_sHelDefUserRecoveryTime = 10;
        public UtilSys.JFloat m_fAdjustRageModeUnitHPRate = 0.3f;
        public short m_sChargeGrowthPack3Lv_Min = 81;
        public short m_sChargeGrowthPack3Lv_Max = 90;
        public int m_nEternityForestAllClearRewardPoint = 200;
        public int m_nEternityForestAllClearRewardGold = 300000;
        /// <summary>
        /// This is the base cost in GetTowerBuffRefreshPoint, 30 by default. It is loaded from
        /// "TowerShopRefreshCost".
        /// </summary>
        public short m_sTowerShopRefreshCost = 30;
        /// <summary>
        /// Both roulette values start with initializers, 100 and 549. GetRouletteCost returns the
        /// cost field directly.
        /// </summary>
        public int m_nRouletteCost = 100;
        public short m_sRouletteRandomBoxID = 549;
        /// <summary>
        /// Loaded from "AbilityBookMaxValue" and returned unchanged by GetAbilityBookMaxValue.
        /// </summary>
        public short m_sAbilityBookMaxValue = 50;
        /// <summary>
        /// Maps each row's Type string to its raw Value string. LoadData fills it, every GetData
        /// call reads from it, and its Count is what GetNumElement reports.
        /// </summary>
        Dictionary<string, string> dicConvert = new Dictionary<string, string>();

        /// <summary>
        /// The constructor does no work. All initial state comes from field initializers, and the
        /// table values arrive only when LoadData runs.
        /// </summary>
        public DictStatic()
        {
        }

        /// <summary>
        /// Reports how many distinct Type keys were loaded. This is 0 before LoadData runs, or if
        /// it stops early.
        /// </summary>
        protected override int GetNumElement() { return dicConvert.Count; }
        /// <summary>
        /// This coroutine fills dicConvert from the table and then sets every field from it.
        /// success is set only when the final line is reached, so any early exit or exception
        /// leaves it unset by this method.
        /// </summary>
        protected override IEnumerator LoadData()
        {
            // The outer list is built with one entry per requested file name. Only one name is
            // requested, so the rows are read from index 0.
            List<List<Dictionary<string, string>>> dicRowData = new List<List<Dictionary<string, string>>>();
            List<string> listFileName = new List<string>();
            listFileName.Add("xls.StaticInfo");
            // If the base class cannot supply the rows, the coroutine ends here without filling
            // dicConvert or setting any field.
            if (!GetDictRowData(listFileName, ref dicRowData)) yield break;
            // Every row must have both "Type" and "Value" columns. A missing column makes the
            // indexer throw KeyNotFoundException and ends the load.
            foreach (Dictionary<string, string> row in dicRowData[0])
            {
                // Dictionary.Add throws ArgumentException when a Type value is already present. A
                // table with the same Type twice therefore stops the load before success is set.
                dicConvert.Add(row["Type"], row["Value"]);
                // When YieldTick returns true, the coroutine yields null so that a large table is
                // read across several resumptions rather than all at once.
                if (YieldTick()) yield return null;
            }

            // All GetData calls below run in one resumption with no yields, after dicConvert is
            // complete. Each call reads its own key into its own field, so their order does not
            // affect the results.
            GetData(dicConvert, "DefaultUnitID_1", ref m_sDefaultUnitID_1);
            GetData(dicConvert, "DefaultUnitID_2", ref m_sDefaultUnitID_2);
            GetData(dicConvert, "DefaultUnitID_3", ref m_sDefaultUnitID_3);
            GetData(dicConvert, "EliteClearCount", ref m_sEliteClearCount);
            GetData(dicConvert, "HellClearCount", ref m_sHellClearCount);
            GetData(dicConvert, "MinDamageRatio", ref m_fMinDamageRatio);
            GetData(dicConvert, "CriticalDamageRatio", ref m_fCriticalDamageRatio);
            // The key string "ArenaPaly" is what the table's Type column must contain. It is
            // spelled differently from the field name, so renaming either side would break the
            // lookup.
            GetData(dicConvert, "ArenaPaly", ref m_sArenaPlay);
            GetData(dicConvert, "GogiRecTime", ref m_sGogiRecTime);
            GetData(dicConvert, "MaxSkillPoint", ref m_nMaxSkillPoint);
            // The key here is "SkillPointCooltime", while the field is named for a recovery time.
            // The mapping follows the key string, not the field name.
            GetData(dicConvert, "SkillPointCooltime", ref m_sSkillPointRecTime);
            GetData(dicConvert, "ResultStar3", ref m_fResultStar3);
            GetData(dicConvert, "ResultStar2", ref m_fResultStar2);
            GetData(dicConvert, "ArenaUserSearchRange1", ref m_nArenaUserSearchRange1);
            GetData(dicConvert, "ArenaUserSearchRange2", ref m_nArenaUserSearchRange2);
            GetData(dicConvert, "GuildMaxLv", ref m_byGuildMaxLv);
            GetData(dicConvert, "GuildCreateReqGold", ref m_nGuildCreateReqGold);
            GetData(dicConvert, "DailyDonateMax", ref m_nDailyDonateMax);
            GetData(dicConvert, "MineGoldRecTime", ref m_sMineGoldRecTime);
            GetData(dicConvert, "MineExpRecTime", ref m_sMineExpRecTime);
            GetData(dicConvert, "MineInitCount", ref m_byMineInitCount);
            GetData(dicConvert, "MineExpItemID", ref m_sMineExpItemID);
            GetData(dicConvert, "SkillEnergyHit", ref m_fSkillEnergyHit);
            GetData(dicConvert, "SkillEnergyHitted", ref m_fSkillEnergyHitted);
            GetData(dicConvert, "SkillEnergySkillA", ref m_fSkillEnergySkillA);
            GetData(dicConvert, "SkillEnergySkillB", ref m_fSkillEnergySkillB);
            GetData(dicConvert, "SkillEnergySkillC", ref m_fSkillEnergySkillC);
            GetData(dicConvert, "SkillEnergyDodge", ref m_fSkillEnergyDodge);
            GetData(dicConvert, "SkillEnergyStartDefence", ref m_fSkillEnergyStartDefence);
            GetData(dicConvert, "SkillEnergyDefence", ref m_fSkillEnergyDefence);
            GetData(dicConvert, "SkillEnergyTag", ref m_fSkillEnergyTag);
            GetData(dicConvert, "NickNameLimit", ref m_sNickNameLimit);
            GetData(dicConvert, "GuildNameLimit", ref m_sGuildNameLimit);
            GetData(dicConvert, "MineCandleRecTime", ref m_sMineCandleRecTime);
            GetData(dicConvert, "MineRobRate", ref m_fMineRobRate);
            GetData(dicConvert, "HP_PvP", ref m_fHP_PVP);
            GetData(dicConvert, "HP_Avyss", ref m_fHP_Abyss);
            GetData(dicConvert, "HP_GuildWar", ref m_fHP_GuildWar);
            GetData(dicConvert, "HP_DwarvenMine", ref m_fHP_DwarvenMine);
            GetData(dicConvert, "HP_Arena", ref m_fHP_Arena);
            GetData(dicConvert, "HP_LettiArena", ref m_fHP_LettiArena);
            GetData(dicConvert, "HP_LegendSkill", ref m_fHP_LegendSkill);            
            GetData(dicConvert, "HP_LabirynthMonster", ref m_fHP_LabirynthMonster);
            GetData(dicConvert, "HP_HeltantDef", ref m_fHP_HeltantDef);
            GetData(dicConvert, "HP_EternityForest", ref m_fHP_EternityForest); 
            GetData(dicConvert, "LenusPlay", ref m_sLenusPlay);
            GetData(dicConvert, "UnitPieceSellPrice", ref m_nUnitPieceSellPrice);
            GetData(dicConvert, "BuyGogi", ref m_sBuyGogi);
            GetData(dicConvert, "BuyGold", ref m_nBuyGold);
            GetData(dicConvert, "BuyMaxCnt", ref m_byBuyMaxCnt);
            GetData(dicConvert, "DailyFreeGoldCnt", ref m_byDailyFreeGoldCnt);
            GetData(dicConvert, "FreeGoldCooltime", ref m_sFreeGoldCooltime);
            GetData(dicConvert, "FreeCashCooltime", ref m_sFreeCashCooltime);
            GetData(dicConvert, "GWarDonateGold", ref m_nGWarDonateGold);
            GetData(dicConvert, "GWarDonatePoint", ref m_nGWarDonatePoint);
            // The UtilSys.JByte fields go through their own GetData overload. Their initializer
            // values, such as 10 for Lenus, apply until this runs.
            GetData(dicConvert, "ReqLevel_Lenus", ref m_byReqLevel_Lenus);
            GetData(dicConvert, "ReqLevel_Labirynth", ref m_byReqLevel_Labirynth);
            GetData(dicConvert, "ReqLevel_Abyss", ref m_byReqLevel_Abyss);
            GetData(dicConvert, "ReqLevel_AbyssExplore", ref m_byReqLevel_AbyssExplore);
            GetData(dicConvert, "ReqLevel_Guild", ref m_byReqLevel_Guild);
            GetData(dicConvert, "ReqLevel_Raid", ref m_byReqLevel_Raid);
            GetData(dicConvert, "ReqLevel_DwarvenMine", ref m_byReqLevel_DwarvenMine);
            GetData(dicConvert, "ReqLevel_Arena", ref m_byReqLevel_Arena);
            GetData(dicConvert, "ReqLevel_Tower", ref m_byReqLevel_Tower);
            GetData(dicConvert, "ReqLevel_Letti", ref m_byReqLevel_Letti);
            GetData(dicConvert, "ReqLevel_GuildRaid", ref m_byReqLevel_GuildRaid);
            GetData(dicConvert, "ReqLevel_GuildTribute", ref m_byReqLevel_GuildTribute);
            GetData(dicConvert, "ReqLevel_WorldRaid", ref m_byReqLevel_WorldRaid);
            GetData(dicConvert, "ReqLevel_HeltantDef", ref m_byReqLevel_HeltantDef);
            GetData(dicConvert, "ReqLevel_Ranking", ref m_byReqLevel_Ranking);
            GetData(dicConvert, "ReqLevel_EternityForest", ref m_byReqLevel_EternityForest);
            GetData(dicConvert, "GuildwarTimeRangeMin", ref m_byGuildwarTimeRangeMin);
            GetData(dicConvert, "GuildwarTimeRangeMax", ref m_byGuildwarTimeRangeMax);
            GetData(dicConvert, "LenusOpenTime_Start", ref m_byLenusOpenTime_Start);
            GetData(dicConvert, "LenusOpenTime_End", ref m_byLenusOpenTime_End);
            GetData(dicConvert, "ScoutHPRatio", ref m_fScoutHPRatio);
            GetData(dicConvert, "ScoutAttackRatio", ref m_fScoutAttackRatio);
            GetData(dicConvert, "ScoutMoveCooltime", ref m_byScoutMoveCooltime);
            GetData(dicConvert, "SoldierMoveCooltime", ref m_bySoldierMoveCooltime);
            GetData(dicConvert, "Contribution_Conqure", ref m_sContribution_Conqure);
            GetData(dicConvert, "Contribution_Battle", ref m_sContribution_Battle);
            GetData(dicConvert, "Contribution_BattleWin", ref m_sContribution_BattleWin);
            GetData(dicConvert, "Contribution_Donate", ref m_sContribution_Donate);
            GetData(dicConvert, "Contribution_UseScan", ref m_sContribution_UseScan);
            GetData(dicConvert, "Contribution_MeteoKill", ref m_sContribution_MeteoKill);
            // The key carries "Use" ("Contribution_UseKnockback") but the field does not. The
            // table must use the key string exactly as written here.
            GetData(dicConvert, "Contribution_UseKnockback", ref m_sContribution_Knockback);
            GetData(dicConvert, "GuildWarLoseRewardRate", ref m_fGuildWarLoseRewardRate);
            GetData(dicConvert, "GuildWarResurrectionCooltimeMax", ref m_sGuildWarResurrectionCooltimeMax);
            GetData(dicConvert, "GuildWarResurrectionCooltimeMIn", ref m_sGuildWarResurrectionCooltimeMin);
            GetData(dicConvert, "GuildWarBattleConquerScore", ref m_sGuildWarBattleConquerScore);
            GetData(dicConvert, "GuildWarFinishTime", ref m_byGuildWarFinishTime);
            GetData(dicConvert, "GuildWarFinishScore", ref m_nGuildWarFinishScore);
            GetData(dicConvert, "GuildWarReqLevel", ref m_byGuildWarReqLevel);
            GetData(dicConvert, "MineGoldRecRate", ref m_fMineGoldRecRate);
            GetData(dicConvert, "MineExpRecRate", ref m_fMineExpRecRate);
            GetData(dicConvert, "GuildWarCooltimeHour", ref m_byGuildWarCooltimeHour);
            GetData(dicConvert, "MonsterSkillDamageRateFactor", ref m_fMonsterSkillDamageRateFactor);
            GetData(dicConvert, "HeroMonsterNormalAttackDamageRate", ref m_fHeroMonsterNormalAttackDamageRate);
            GetData(dicConvert, "HeroMonsterNormalAttackCooltime", ref m_fHeroMonsterNormalAttackCooltime);
            GetData(dicConvert, "HeroMonsterRollCooltime", ref m_fHeroMonsterRollCooltime);
            GetData(dicConvert, "HeroMonsterSkillCooltimeRate", ref m_fHeroMonsterSkillCooltimeRate);
            GetData(dicConvert, "LimitTime_Raid", ref m_fLimitTime_Raid);
            GetData(dicConvert, "LimitTime_Lenus", ref m_fLimitTime_Lenus);
            GetData(dicConvert, "LimitTime_Abyss", ref m_fLimitTime_Abyss);
            GetData(dicConvert, "LimitTime_GuildWar", ref m_fLimitTime_GuildWar);
            GetData(dicConvert, "LimitTime_DwarvenMine", ref m_fLimitTime_DwarvenMine);
            GetData(dicConvert, "LimitTime_Jaipern", ref m_fLimitTime_Jaipern);
            GetData(dicConvert, "LimitTime_LettiArena", ref m_fLimitTime_LettiArena);
            GetData(dicConvert, "LimitTime_GreateMaze", ref m_fLimitTime_GreateMaze);
            GetData(dicConvert, "LimitTime_GuildRaid", ref m_fLimitTime_GuildRaid);
            GetData(dicConvert, "LimitTime_GuildRaidDun", ref m_fLimitTime_GuildRaidDun);
            GetData(dicConvert, "LimitTime_WorldRaid", ref m_fLimitTime_WorldRaid);
            GetData(dicConvert, "LimitTime_EternityForest", ref m_fLimitTime_EternityForest);
            GetData(dicConvert, "ChargeDailyPack1", ref m_nChargeDailyPack1);
            GetData(dicConvert, "ChargeDailyPack2", ref m_nChargeDailyPack2);
            GetData(dicConvert, "ChargeGrowthPackLv", ref m_sChargeGrowthPackLv);
            GetData(dicConvert, "BlackMarketProb", ref m_fBlackMarketProb);
            GetData(dicConvert, "BlackMarketOpenLevel", ref m_byBlackMarketOpenLevel);
            GetData(dicConvert, "DimPremPullUnitID", ref m_sDimPremPullUnitID);
            GetData(dicConvert, "DamageReduce_PierceToNormal", ref m_fDamageReduce_PierceToNormal);
            GetData(dicConvert, "PierceUnitHPRate", ref m_fPierceUnitHPRate);
            GetData(dicConvert, "ImmuneUnitHPRate", ref m_fImmuneUnitHPRate);
            GetData(dicConvert, "PassiveSkillUpgStep", ref m_byPassiveSkillUpgStep);
            GetData(dicConvert, "RaidOpenTime_Start", ref m_byRaidOpenTime_Start);
            GetData(dicConvert, "RaidOpenTime_End", ref m_byRaidOpenTime_End);
            GetData(dicConvert, "RaidRevialCubic", ref m_nRaidRevialCubic);
            GetData(dicConvert, "RaidRevialRate", ref m_fRaidRevialRate);
            GetData(dicConvert, "RaidPlay", ref m_sRaidPlay);
            GetData(dicConvert, "TranscendPrice", ref m_sTranscendPrice);
            GetData(dicConvert, "TranscendPriceIncLevel", ref m_sTranscendPriceIncLevel);
            GetData(dicConvert, "TranscendMaxLevel", ref m_sTranscendMaxLevel);
            GetData(dicConvert, "RaidRewardRate_Rank1", ref m_fRaidRewardRate_Rank1);
            GetData(dicConvert, "RaidRewardRate_Rank2", ref m_fRaidRewardRate_Rank2);
            GetData(dicConvert, "GuildGiftRewardGogi", ref m_sGuildGiftRewardGogi);
            GetData(dicConvert, "GuildGiftRewardGold", ref m_nGuildGiftRewardGold);
            GetData(dicConvert, "ChargeGrowthPack2Lv_Min", ref m_sChargeGrowthPack2Lv_Min);
            GetData(dicConvert, "ChargeGrowthPack2Lv_Max", ref m_sChargeGrowthPack2Lv_Max);
            GetData(dicConvert, "TutorialCompleteGogi", ref m_sTutorialCompleteGogi);
            // This is the only bool field, so it is read through the bool overload of GetData.
            GetData(dicConvert, "SpecialRewardForNewUser", ref m_bSpecialRewardForNewUser);
            // The keys include "User" ("AttendReturnUserRequireDay1" to "Day3"), which the field
            // names leave out. The default thresholds are 15, 30 and 60.
            GetData(dicConvert, "AttendReturnUserRequireDay1", ref m_nAttendReturnRequireDay1);
            GetData(dicConvert, "AttendReturnUserRequireDay2", ref m_nAttendReturnRequireDay2);
            GetData(dicConvert, "AttendReturnUserRequireDay3", ref m_nAttendReturnRequireDay3);
            GetData(dicConvert, "AttendReturnLimitDay", ref m_nAttendReturnLimitDay);
            GetData(dicConvert, "GuildRankLenusWinScore", ref m_nGuildRankLenusWinScore);
            GetData(dicConvert, "GuildRankLenusLoseScore", ref m_nGuildRankLenusLoseScore);
            GetData(dicConvert, "GuildRankGuildWarWinRate1", ref m_fGuildRankGuildWarWinRate1);
            GetData(dicConvert, "GuildRankGuildWarLoseRate1", ref m_fGuildRankGuildWarLoseRate1);
            GetData(dicConvert, "GuildRankGuildWarWinRate2", ref m_fGuildRankGuildWarWinRate2);
            GetData(dicConvert, "GuildRankGuildWarLoseRate2", ref m_fGuildRankGuildWarLoseRate2);
            GetData(dicConvert, "GuildRankUnitBattleScoreRate", ref m_fGuildRankUnitBattleScoreRate);
            GetData(dicConvert, "DimPremiumUnitFixCnt", ref m_byDimPremiumUnitFixCnt);
            GetData(dicConvert, "GuildWarPointStep1", ref m_fGuildWarPointStep1);
            GetData(dicConvert, "GuildWarPointStep2", ref m_fGuildWarPointStep2);
            GetData(dicConvert, "GuildWarMatchingDiffCount", ref m_byGuildWarMatchingDiffCount);
            GetData(dicConvert, "LettiArenaBossHPRatio", ref m_fLettiArenaBossHPRatio);
            GetData(dicConvert, "LettiArenaDailyEnter", ref m_sLettiArenaDailyEnter);
            // The key "LettiArenaEnterMaxBuy" fills a field whose name orders the words
            // differently.
            GetData(dicConvert, "LettiArenaEnterMaxBuy", ref m_byLettiArenaMaxBuyEnterCount);
            GetData(dicConvert, "GuildWarSkirmishMaxStar", ref m_sGuildWarSkirmishMaxStar);
            GetData(dicConvert, "GuildWarSkirmishMaxPlay", ref m_byGuildWarSkirmishMaxPlay);
            GetData(dicConvert, "GuildWarSkirmishGetPoint", ref m_nGuildWarSkirmishGetPoint);
            GetData(dicConvert, "GuildWarSkirmishBonusRatio", ref m_nGuildWarSkirmishBonusRatio);
            GetData(dicConvert, "RelationScoreRatio_Have", ref m_fRelationScoreRatio_Have);
            GetData(dicConvert, "RelationScoreRatio_Grade", ref m_fRelationScoreRatio_Grade);
            GetData(dicConvert, "RelationScoreRatio_UpgStep", ref m_fRelationScoreRatio_UpgStep);
            GetData(dicConvert, "RelationScoreRatio_Transcend", ref m_fRelationScoreRatio_Transcend);
            GetData(dicConvert, "RelationScoreRatio_Training", ref m_fRelationScoreRatio_Training);
            GetData(dicConvert, "AwakenSkillLvBonus", ref m_byAwakenSkillLvBonus);
            GetData(dicConvert, "AwakenStatBonusNormal", ref m_fAwakenStatBonusNormal);
            GetData(dicConvert, "AwakenStatBonusEpic", ref m_fAwakenStatBonusEpic);            
            // This is the only list-valued entry. The extra trailing argument is passed straight
            // to that GetData overload, and the result fills m_listLbyWeek.
            GetData(dicConvert, "LbyWeek", ref m_listLbyWeek, 0);
            GetData(dicConvert, "LabyrinthExtraFloorProb", ref m_fLabyrinthExtraFloorProb);
            GetData(dicConvert, "GuildRaidDailyPlay", ref m_byGuildRaidDailyPlay);
            GetData(dicConvert, "GuildRaidPlayChargeCubic", ref m_nGuildRaidPlayChargeCubic);
            GetData(dicConvert, "GuildRaidPlayChargeRate", ref m_fGuildRaidPlayChargeRate);
            GetData(dicConvert, "GuildRaidRewardUserRate", ref m_fGuildRaidRewardUserRate);
            GetData(dicConvert, "GuildRaidAITeamHPRatio", ref m_fGuildRaidAITeamHPRatio);
            GetData(dicConvert, "WorldRaidOpenPeriod", ref m_nWorldRaidOpenPeriod);
            // Goes through the long overload so that damage caps above the int range can be
            // stored.
            GetData(dicConvert, "WorldRaidOnePlayMaxDmg", ref m_nWorldRaidOnePlayMaxDmg);
            GetData(dicConvert, "WorldRaidDonateUnit_Gold", ref m_nWorldRaidDonateUnit_Gold);
            GetData(dicConvert, "WorldRaidDonatePoint_Gold", ref m_nWorldRaidDonatePoint_Gold);
            GetData(dicConvert, "WorldRaidDonateUnit_Cubic", ref m_nWorldRaidDonateUnit_Cubic);
            GetData(dicConvert, "WorldRaidDonatePoint_Cubic", ref m_nWorldRaidDonatePoint_Cubic);
            GetData(dicConvert, "WorldRaidEnterMaxBuy", ref m_sWorldRaidEnterMaxBuy);
            GetData(dicConvert, "WorldRaidPlayCnt", ref m_sWorldRaidPlayCnt);
            GetData(dicConvert, "WorldRaidDunID", ref m_sWorldRaidDunID);
            GetData(dicConvert, "WorldRaidBossID", ref m_sWorldRaidBossID);
            GetData(dicConvert, "RaidMinLevelAtkRatio", ref m_fRaidMinLevelAtkRatio);
            GetData(dicConvert, "RaidMinLevelHpRatio", ref m_fRaidMinLevelHpRatio);
            GetData(dicConvert, "RaidMinLevelAbStateRatio", ref m_fRaidMinLevelAbStateRatio);
            GetData(dicConvert, "RaidMinLevelCooltimeRatio", ref m_fRaidMinLevelCooltimeRatio);
            GetData(dicConvert, "WorldRaidAITeamHPRatio", ref m_fWorldRaidAITeamHPRatio);
            GetData(dicConvert, "SpiritStoneSellPrice", ref m_nSpiritStoneSellPrice);            
            GetData(dicConvert, "EnchantGoldExp", ref m_fEnchantGoldExp);
            GetData(dicConvert, "EnchantGoldRatio", ref m_fEnchantGoldRatio);
            GetData(dicConvert, "EnchantMaterialExp", ref m_fEnchantMaterialExp);
            GetData(dicConvert, "EnchantMaterialRatio", ref m_fEnchantMaterialRatio);
            GetData(dicConvert, "EnchantMaxLevel", ref m_sEnchantMaxLevel);
            GetData(dicConvert, "HelDefMoveCooltime", ref m_sHelDefMoveCooltime);
            GetData(dicConvert, "HelDefCooltimeInitCubic", ref m_nHelDefCooltimeInitCubic);
            GetData(dicConvert, "HelDefNormalMonAtkRatio", ref m_fHelDefNormalMonAtkRatio);
            GetData(dicConvert, "HelDefNormalMonHPRatio", ref m_fHelDefNormalMonHPRatio);
            GetData(dicConvert, "HelDefRewardConquerMinRate", ref m_fHelDefRewardConquerMinRate);
            GetData(dicConvert, "HelDefRewardBonusMaxRate", ref m_fHelDefRewardBonusMaxRate);
            GetData(dicConvert, "HelDefMaxUserAttackCnt", ref m_sHelDefMaxUserAttackCnt);
            GetData(dicConvert, "HelDefUserRecoveryTime", ref m_sHelDefUserRecoveryTime);
            GetData(dicConvert, "AdjustRageModeUnitHPRate", ref m_fAdjustRageModeUnitHPRate);
            // The all-clear reward fields are read here, and the two EternityForest getters return
            // them unchanged.
            GetData(dicConvert, "EternityForestAllClearRewardPoint", ref m_nEternityForestAllClearRewardPoint);     // 영원의 숲 보너스 보상 포인트.
            GetData(dicConvert, "EternityForestAllClearRewardGold", ref m_nEternityForestAllClearRewardGold);       // 영원의 숲 보너스 보상 골드.
            GetData(dicConvert, "ChargeGrowthPack3Lv_Min", ref m_sChargeGrowthPack3Lv_Min);
            GetData(dicConvert, "ChargeGrowthPack3Lv_Max", ref m_sChargeGrowthPack3Lv_Max);
            GetData(dicConvert, "TowerShopRefreshCost", ref m_sTowerShopRefreshCost);
            GetData(dicConvert, "RouletteCost", ref m_nRouletteCost);
            GetData(dicConvert, "RouletteRandomBoxID", ref m_sRouletteRandomBoxID);
            GetData(dicConvert, "AbilityBookMaxValue", ref m_sAbilityBookMaxValue);
            // Reached only after every GetData call has returned. This is the single place in this
            // class where the load is marked successful.
            success = true;
        }

        // 재시도 코스트 계산식.
        // 기본_큐빅 x (1 + 재시도_계수 x 재시도_횟수) = 소비 큐빅.
        public int GetRevivalCubic(short sRevivalCnt)
        {
            // Example with the defaults 50 and 1.5: count 0 gives 50 × 1 = 50, and count 2 gives
            // 50 × (1 + 3) = 200. The cast to int truncates any fractional part. For instance, a
            // base of 10 with rate 0.25 and count 1 gives 12.5, which becomes 12.
            return (int)(m_nRaidRevialCubic * (1f + m_fRaidRevialRate * sRevivalCnt));
        }

        // 길드레이드 던전 입장 횟수 구매.
        public int GetGuildRaidPlayCntBuyCubic(short sBuyCnt)
        {
            // Example with the defaults 10 and 0.5: count 1 gives 10 × 1.5 = 15, and count 3 gives
            // 10 × 2.5 = 25. Fractions are truncated by the int cast.
            return (int)(m_nGuildRaidPlayChargeCubic * (1f + m_fGuildRaidPlayChargeRate * sBuyCnt));
        }               

        /// <summary>
        /// Computes the gold cost as level raised to m_fEnchantGoldExp, times m_fEnchantGoldRatio.
        /// The result is then rounded down to a multiple of 1000.
        /// </summary>
        public int GetEnchantReqGold(short sEnchantLevel)
        {
            // The float exponent is widened to double for Math.Pow. With the defaults, level 100
            // gives √100 × 100 = 1000, and level 50 gives 7.07 × 100 = 707.
            int nReqGold = (int)(Math.Pow(sEnchantLevel, m_fEnchantGoldExp) * m_fEnchantGoldRatio);
            // Dividing by 1000, truncating, and multiplying back floors the cost to whole
            // thousands. So 707 becomes 0, 1000 stays 1000, and level 120's 1095 becomes 1000.
            // With the defaults, every level below 100 therefore costs 0 gold.
            nReqGold = (int)(nReqGold / 1000.0f) * 1000;
            return nReqGold;
        }

        /// <summary>
        /// Computes the material count as level raised to m_fEnchantMaterialExp, times
        /// m_fEnchantMaterialRatio. The result is truncated and has a floor of 1.
        /// </summary>
        public int GetEnchantReqMat(short sEnchantLevel)
        {
            // Math.Max guarantees at least 1 material, even for level 0, where Pow gives 0. With
            // the defaults, level 50 gives √50 = 7.07, which becomes 7.
            return Math.Max(1, (int)(Math.Pow(sEnchantLevel, m_fEnchantMaterialExp) * m_fEnchantMaterialRatio));
        }

        /// <summary>
        /// Before LoadData has run, this returns the initializer value 300000.
        /// </summary>
        public int GetEternityForestAllRewardGold()
        {
            return m_nEternityForestAllClearRewardGold;
        }

        /// <summary>
        /// Before LoadData has run, this returns the initializer value 200.
        /// </summary>
        public int GetEternityForestAllRewardPoint()
        {
            return m_nEternityForestAllClearRewardPoint;
        }

        /// <summary>
        /// The cost grows linearly with the refresh count. The factor 4 is fixed in code, unlike
        /// the base, which comes from the table.
        /// </summary>
        public short GetTowerBuffRefreshPoint( short sRefreshCount )
        {
            // With base 30: count 0 gives 30, and count 2 gives 30 × 9 = 270. The product is
            // computed as int and cast to short, which wraps above 32767. With base 30 this first
            // happens at count 273, where 30 × 1093 = 32790.
            return (short)(m_sTowerShopRefreshCost * ( 1 + 4 * sRefreshCount ));
        }

        /// <summary>
        /// Returns the loaded cost unchanged. Before loading, this is the initializer value 100.
        /// </summary>
        public int GetRouletteCost()
        {
            return m_nRouletteCost;
        }

        /// <summary>
        /// Returns the loaded value unchanged. Before loading, this is the initializer value 50.
        /// </summary>
        public short GetAbilityBookMaxValue()
        {
            return m_sAbilityBookMaxValue;
        }
    }
}
