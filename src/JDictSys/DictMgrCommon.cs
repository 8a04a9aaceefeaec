/*
 * Holds one instance of each game data table and turns unit records plus table entries into
 * derived numbers: ability totals, battle and relation scores, mining yield, sell prices, skill
 * energy and world raid donate points. Bot generators for the abyss, arena, tower, Letti arena and
 * eternity forest modes fill JUnitInfo or JUnitHPInfo objects that the caller supplies.
 * GetBotPartyForAbyss and GetBotPartyForArena first work out a target score or flatten parties,
 * then hand off to GetBotParty, which makes weighted random picks. The only state shared between
 * methods is the set of dictionary fields, and the methods read them as already populated.
 * AddDunDrop_For_Chuseok is the one method that writes into table data: it appends rewards to
 * dungeon random boxes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JCommon;
using JClass;
using JDict;
using UtilSys;

namespace JDictSys
{
	/// <summary>
	/// Facade over every dictionary table. Callers reach both the raw tables (public fields) and
	/// the cross-table calculations through one object.
	/// </summary>
	public class DictMgrCommon
    {
        /// <summary>
        /// Each table is created empty here. jDataStatics holds the scalar constants used for HP
        /// rates, mining, skill energy, relation score and donations, and jDataUnit holds unit, bot
        /// and promotion data.
        /// </summary>
        public DictStatic           jDataStatics = new DictStatic();
        public DictAccount          jDataAccount = new DictAccount();
        public DictSkill            jDataSkill = new DictSkill();
        public DictUnit             jDataUnit = new DictUnit();
        public DictDungeon          jDataDungeon = new DictDungeon();
		public DictRandomBox 		jDataRandomBox = new DictRandomBox();
		public DictGroupBox 		jDataGroupBox = new DictGroupBox();
        public DictLabyrinth        jDataLabyrinth = new DictLabyrinth();
        public DictItem             jDataItem = new DictItem();
		public DictConsumeItem jDataConsumeItem = new DictConsumeItem();
        public DictArena            jDataArena = new DictArena();
        public DictReward           jDataReward = new DictReward();
        public DictGuild            jDataGuild = new DictGuild();
		public DictAbyss			jDataAbyss = new DictAbyss();
        public DictMine             jDataMine = new DictMine();
        public DictMagicEffect      jDataMagicEff = new DictMagicEffect();
        public DictQuest            jDataQuest = new DictQuest();
        public DictShop             jDataShop = new DictShop();
        public DictAttend           jDataAttend = new DictAttend();
        public DictRest             jDataRest = new DictRest();
        public DictVIP              jDataVIP = new DictVIP();
        public DictTalkBox          jDataTalkBox = new DictTalkBox();
        public DictHelp             jDataHelp = new DictHelp();
        public DictCharge           jDataCharge = new DictCharge();
        public DictGoogleService    jDataGoogleService = new DictGoogleService();
        public DictRaid             jDataRaid = new DictRaid();
        public DictTraining         jDataTraining = new DictTraining();
        public DictTranscend        jDataTranscend = new DictTranscend();
        public DictCostume          jDataCostume = new DictCostume();
        public DictTower            jDataTower = new DictTower();
		public DictLuckyEvent       jDataLuckyEvent = new DictLuckyEvent();
		public DictRelationShip		jDataRelationShip = new DictRelationShip();
		public DictLettiArena		jDataLettiArena = new DictLettiArena();
		public DictAchieve			jDataAchieve = new DictAchieve();
		public DictSpirit			jDataSpirit = new DictSpirit();
		public DictHeltantDef		jDataHeltantDef = new DictHeltantDef();
		public DictRanking			jDataRanking = new DictRanking();
		public DictEternityForest	jDataEternityForest = new DictEternityForest();
		public DictMaking			jDataMaking = new DictMaking();
		public DictRoulette			jDataRoulette = new DictRoulette();
		public DictTodayHeroBuff	jDataTodayHeroBuff = new DictTodayHeroBuff();

        public DictMgrCommon()
        {
        }

        public bool CheckDataValid()
        {
            return true;
        }

        /// <summary>
        /// Mode 1 adds base stats and additional sources, mode 2 adds base stats only, and mode 3
        /// adds additional sources (equipment, transcend, training) only. Any other mode leaves the
        /// sum at 0. buffVal is passed through unchanged to GetUnitBaseStat.
        /// </summary>
        public int GetUnitAbility(JUnitInfo unitInfo, AbilityType type, int oneAll_twoOnlyUnit_threeAdditional = 1, JFloat[] buffVal = null)
        {
            // m_sUnitID must have an entry in jDataUnit, because dictUnitInfo is read for Attack
            // in the stat loop and again for MaxHP scaling.
            DictUnitInfo dictUnitInfo = jDataUnit.Get((short)unitInfo.m_sUnitID);

            float fAbility = 0f;

            if (oneAll_twoOnlyUnit_threeAdditional == 1 || // all
                oneAll_twoOnlyUnit_threeAdditional == 2) // 유닛만
            {
                // Stat indices run from 1 to statCount inclusive. This visits every BaseStatType
                // only if the enum values are numbered consecutively from 1.
                int statCount = Enum.GetValues(typeof(BaseStatType)).Length;
                for (int i = 1; i <= statCount; ++i)
                {
                    // Attack comes only from the unit's special stat. For example, with special
                    // stat 2, stats 1 and 3 and up are skipped and only stat 2 times its Attack
                    // factor counts.
                    if (type == AbilityType.Attack)
                    {
                        if (i != (byte)dictUnitInfo.m_bySpecialStat)
                            continue;
                    }
					
                    // Each base stat (with buffs) is multiplied by the table factor that converts
                    // that stat into the requested ability, and the products are summed.
                    fAbility += jDataUnit.GetUnitBaseStat(unitInfo, (BaseStatType)i, buffVal, true) * jDataUnit.GetStatToAbility((BaseStatType)i, type);
                }
            }

            if (oneAll_twoOnlyUnit_threeAdditional == 1 || // all
                oneAll_twoOnlyUnit_threeAdditional == 3) // 부가능력만
            {
                // Equipment definitions for this unit are keyed by slot index. Every slot in
                // m_dictEquipment must exist here, because the lookups below index the dictionary
                // directly and would throw KeyNotFoundException otherwise.
                Dictionary<byte, JDictEquipInfo> listDictEquipInfo = jDataItem.GetEquipInfo((short)unitInfo.m_sUnitID);

                if (unitInfo.m_dictEquipment != null)
                {
                    foreach (JClass.JEquipmentInfo equipInfo in unitInfo.m_dictEquipment.Values)
                    {
                        // 강화/제련 수치
                        float fRatio = jDataItem.GetEquipAbilityRatio((byte)equipInfo.m_byLv, (byte)equipInfo.m_byUpgStep);

                        // 장비 효과
                        List<JDictEquipEffectInfo> listEffectInfo = listDictEquipInfo[(byte)equipInfo.m_byIdx].m_listEquipEffectInfo;
                        for (int i = 0; i < listEffectInfo.Count; ++i)
                        {
                            if (listEffectInfo[i].m_sEffectIdx == (short)type)
                            {
                                fAbility += listEffectInfo[i].m_fEffectValue * fRatio;
                            }
                        }

                        // 장비 제련 효과 (추가)
                        List<JDictEquipEffectInfo> listSmeltEffectInfo = listDictEquipInfo[(byte)equipInfo.m_byIdx].m_listEquipSmeltEffectInfo;
                        // Smelting effects whose index matches the ability take a value looked up
                        // from the slot's current smelting step and grade, not from
                        // m_fEffectValue.
                        for (int i = 0; i < listSmeltEffectInfo.Count; ++i)
                        {
                            if (listSmeltEffectInfo[i].m_sEffectIdx == (short)type)
                            {
                                float fSmeltingVal = jDataItem.GetEquipSmeltVal((short)unitInfo.m_sUnitID, (byte)equipInfo.m_byIdx, listSmeltEffectInfo[i].m_sEffectIdx, (byte)equipInfo.m_bySmeltingStep, (byte)equipInfo.m_bySmeltingGrade);
                                fAbility += fSmeltingVal;
                            }
                        }

                        // Each slot has a single enchant effect. It adds the table value for the
                        // current enchant level when its effect index matches the ability.
                        JDictEquipEffectInfo enchantEffectInfo = listDictEquipInfo[(byte)equipInfo.m_byIdx].m_equipEnchantEffectInfo;
                        if (enchantEffectInfo.m_sEffectIdx == (short)type)
                        {
                            fAbility += jDataItem.GetEquipEnchantValue((short)unitInfo.m_sUnitID, (byte)equipInfo.m_byIdx, (short)equipInfo.m_sEnchantLevel);
                        }
                    }
                }
                // List position i holds the transcend level of part i + 1. A level of 0 adds
                // nothing, and parts with no table entry are skipped.
                if (unitInfo.m_listTranscendLv != null)
                {
                    for (int transcendLvIdx = 0; transcendLvIdx < unitInfo.m_listTranscendLv.Count; ++transcendLvIdx)
                    {
                        int transcendLv = (byte)unitInfo.m_listTranscendLv[transcendLvIdx];
                        byte byPart = (byte)(transcendLvIdx + 1);
                        JDictTranscendInfo dictTranscendInfo = jDataTranscend.GetTranscendInfo(byPart);

                        if (dictTranscendInfo == null)
                            continue;

                        for (int i = 0; i < dictTranscendInfo.m_listEffectInfo.Count; ++i)
                        {
                            if (dictTranscendInfo.m_listEffectInfo[i].m_sEffectIdx == (short)type)
                            {
                                // The effect is linear in level, e.g. effect value 5 at transcend
                                // level 3 adds 15.
                                fAbility += (float)dictTranscendInfo.m_listEffectInfo[i].m_fEffectValue * transcendLv;
                            }
                        }
                    }
                }

                // 훈련치 달성 효과
                JDictTrainingAchEffInfo EffectInfo = jDataTraining.GetTrainingAchEffInfo((short)unitInfo.m_sUnitID);
                // Training achievement effects for this unit. Each element counts once its base
                // stat's trained value reaches m_sGoalVal.
                if (EffectInfo != null)
                {
                    for (int i = 0; i < EffectInfo.m_listElt.Count; i++)
                    {
                        JShort statVal = (short)0;
                        // With no training dictionary, every element is skipped, so this source
                        // adds nothing.
                        if (unitInfo.m_dictTrainingStatVal == null)
                            continue;
                        bool byTrain = unitInfo.m_dictTrainingStatVal.TryGetValue(EffectInfo.m_listElt[i].m_byBaseStat, out statVal);
                        if (byTrain == false)
                            continue;
                        // The goal is inclusive. A trained value equal to m_sGoalVal already
                        // unlocks the effect.
                        if((short)statVal < (short)EffectInfo.m_listElt[i].m_sGoalVal)
                            continue;;
                      
                        if (EffectInfo.m_listElt[i].m_sEffectIdx == (short)type)
                        {
                            fAbility += (float)EffectInfo.m_listElt[i].m_fEffectValue;
                        }
                    }
                }
            }

            // MaxHP scaling runs after every source has been summed, so equipment, transcend and
            // training HP are multiplied too.
            if (type == AbilityType.MaxHP)
            {
                fAbility *= GetUnitHPRate(dictUnitInfo, (byte)unitInfo.m_byUpgStep);
            }

            // Rounds up, e.g. 102.1 becomes 103, and 102.0 stays 102.
            return (int)Math.Ceiling((double)fAbility);
        }
        /// <summary>
        /// Non-heroes always get 1. Heroes get a pierce or immune bonus, with pierce checked first
        /// when both flags are set. Below the passive-skill upgrade step they get only half of the
        /// bonus above 1.
        /// </summary>
        public float GetUnitHPRate(DictUnitInfo info, byte upgStep)
        {
            if (info.isHero == false)
                return 1f;

            float bonusRate = 1.0f;
            if (info.m_bPierceUnit)
            {
                bonusRate = (float)jDataStatics.m_fPierceUnitHPRate;
            }
            else if (info.m_bImmuneUnit)
            {
                bonusRate = (float)jDataStatics.m_fImmuneUnitHPRate;
            }

            // Example: a bonus of 1.4 below the threshold step gives (1.4 + 1) * 0.5 = 1.2. A hero
            // with neither flag gets (1 + 1) * 0.5 = 1 either way.
            if (upgStep < (byte)jDataStatics.m_byPassiveSkillUpgStep)
                return (bonusRate + 1f) * 0.5f;

            return bonusRate;
        }

        /// <summary>
        /// Weighted point total over stats, equipment, skills, transcend and costumes. It returns 0
        /// for a null unit or an unknown unit ID. m_dictEquipment, m_listSkillLv, m_listTranscendLv
        /// and m_listCostumeID must all be non-null.
        /// </summary>
        public int GetUnitBattleScore(JUnitInfo unitInfo, bool forMine = false)
        {
            if (unitInfo == null)
                return 0;

            DictUnitInfo dictUnitInfo = jDataUnit.Get((short)unitInfo.m_sUnitID);
            if (dictUnitInfo == null)
                return 0; 

            float fPoint = 0;

            // 기본능력치
            int statCount = Enum.GetValues(typeof(BaseStatType)).Length;
            // Stat weights start at 1. DUR gets 0.75 and DEX gets 1.25, and the special stat gets
            // a further +1, so a DEX special stat weighs 2.25.
            for (int i = 1; i <= statCount; ++i)
            {
                BaseStatType baseStatType = (BaseStatType)i;
                float coefficient = 1f;

                if (baseStatType == BaseStatType.DUR)
                    coefficient -= 0.25f;

                if (baseStatType == BaseStatType.DEX)
                    coefficient += 0.25f;

				if ((int)baseStatType == (byte)dictUnitInfo.m_bySpecialStat)
                    coefficient += 1f;
                
				fPoint += jDataUnit.GetUnitBaseStat(unitInfo, baseStatType, null, true) * coefficient;
            }

            // 장비
            foreach (JClass.JEquipmentInfo equipInfo in unitInfo.m_dictEquipment.Values)
            {
                // Two points per equipment level.
                fPoint += (byte)equipInfo.m_byLv * 2;

                // Walks smelting grades 0 through the current grade. Grades already passed count
                // their full table step count, the current grade counts the unit's step, and each
                // is weighted by 2 times the grade ratio. Example: at grade 1 step 3, with grade 0
                // (5 steps, ratio 1) and grade 1 (ratio 1.5), the total is 5*2*1 + 3*2*1.5 = 19.
                for (int i = 0; i <= (byte)equipInfo.m_bySmeltingGrade; ++i)
                {
                    JDictEquipSmeltingInfo dictSmeltingInfo = jDataItem.GetEquipSmeltingInfo((byte)i);
                    if (dictSmeltingInfo == null)
                        continue;

                    if ((byte)equipInfo.m_bySmeltingGrade == i)
                        fPoint += (byte)equipInfo.m_bySmeltingStep * 2 * (float)dictSmeltingInfo.m_fRatio;
                    else
                        fPoint += dictSmeltingInfo.m_byStep * 2 * (float)dictSmeltingInfo.m_fRatio;
                }

                // Half a point per enchant level.
                fPoint += (short)equipInfo.m_sEnchantLevel * 0.5f;
            }

            // 스킬
			for (int i = 0; i < unitInfo.m_listSkillLv.Count; ++i)
            {
                // Skill levels pair by index with the unit's table skill list, so m_listSkillLv
                // must be no longer than m_listSkill. Skill IDs missing from jDataSkill are
                // skipped.
                DictSkillInfo dictSkillInfo = jDataSkill.Get((short)dictUnitInfo.m_listSkill[i]);
                if (dictSkillInfo == null)
                    continue;

                float coefficient = 1.0f;

                // Points per skill level by type: Active 4, Buff 3, Tag 3, Passive 2, and any
                // other type keeps 1.
                switch (dictSkillInfo.m_eType)
                {
                case SkillType.Active: coefficient = 4f; break;
                case SkillType.Buff: coefficient = 3f; break;
                case SkillType.Passive: coefficient = 2f; break;
                case SkillType.Tag: coefficient = 3f; break;
                }

                fPoint += (byte)unitInfo.m_listSkillLv[i] * coefficient;      
            }

            // 진화
			for (int i = 0; i < unitInfo.m_listTranscendLv.Count; ++i)
                fPoint += (byte)unitInfo.m_listTranscendLv[i] * 2;

            // 코스츔
            for (int i = 0; i < unitInfo.m_listCostumeID.Count; ++i)
            {
                // Costume IDs missing from the table add nothing. The default costume adds 5, one
                // sold for gold adds 10, and any other sell type adds 20.
                var dictCostumeInfo = jDataCostume.GetCostumeInfo((short)unitInfo.m_listCostumeID[i]);
                if (dictCostumeInfo == null)
                    continue;

                if (dictCostumeInfo.IsDefaultCostume() == true)
                    fPoint += 5;
                else
                {
                    if (dictCostumeInfo.m_eSellType == SellType.Gold)
                        fPoint += 10;
                    else
                        fPoint += 20;
                }
            }

            // 채굴캐릭터 가중치
            if (forMine == true)
            {
                // The mining weight is applied to the whole total before rounding up.
                fPoint = fPoint * dictUnitInfo.m_fMineRatio;
            }

            return (int)Math.Ceiling(fPoint);
        }

        /// <summary>
        /// 지금 채굴하면 1시간 후 보상 양이 얼마인지
        /// </summary>
        public float Mine_GainPerHour(byte type, int totalBattleScore)
        {
            // 60 divided by the recovery time gives recoveries per hour. Example: score 1000, time
            // 10, rate 0.5 gives 1000 * 6 * 0.5 = 3000. Type 0 uses the gold constants, type 1 the
            // exp constants, and any other type yields 0.
            switch (type)
            {
            case 0: // 골드
                return totalBattleScore * (60 / jDataStatics.m_sMineGoldRecTime) * jDataStatics.m_fMineGoldRecRate;

            case 1: // 경험치
                return totalBattleScore * (60 / jDataStatics.m_sMineExpRecTime) * jDataStatics.m_fMineExpRecRate;
            }

            return 0;
        }

        /// <summary>
        /// 지금 채굴하고 12시간 후 보상 양이 얼마인지
        /// </summary>
        public float Mine_MaxGain(byte type, int totalBattleScore)
        {
            // Twelve times the hourly yield, e.g. 3000 per hour gives 36000.
            return Mine_GainPerHour(type, totalBattleScore) * 12;
        }
        /// <summary>
        /// Derives a target score from the dungeon step and rewrites unitList in place. The list
        /// must already hold one JUnitInfo per bot slot. The result of GetBotParty is not passed
        /// on, so true only means the level has bot ability data.
        /// </summary>
        public bool GetBotPartyForAbyss(short sAccountLv, int nStep, ref List<JUnitInfo> unitList)
        {
            if (jDataUnit.dicBotAbilityInfo.ContainsKey(sAccountLv) == false)
            {
                Debug.Log("Not exist sAccountLv in jDataUnit.dicBotAbilityInfo");
                return false;
            }

            var botInfo = jDataUnit.dicBotAbilityInfo[sAccountLv];
            // The divisor grows with the step, so the score climbs toward the max. With min 1000
            // and max 2000: step 20 gives 2000 - 1000/1.0 = 1000, step 70 gives 2000 - 1000/2.0 =
            // 1500, and step 0 gives 333. A score below min is later clamped to ratio 0 in
            // GetBotParty.
            int nScore = (int)(botInfo.m_nScoreRangeMax - (botInfo.m_nScoreRangeMax - botInfo.m_nScoreRangeMin) / (((float)nStep / 10f * 0.2f) + 0.6f));
            this.GetBotParty(sAccountLv, nScore, ref unitList);

            return true;
        }
        /// <summary>
        /// Needs exactly three parties. It flattens them, regenerates every unit through
        /// GetBotParty, and then puts units back into the same parties with the same sizes.
        /// </summary>
        public bool GetBotPartyForArena(short sAccountLv, int nScore, ref JArenaOtherInfo info)
        {
            if (info.m_dictUnitInfo.Count != 3)
                return false;

            info.m_sAccountLv = sAccountLv;
            // Account exp is taken from jDataAccount for level sAccountLv - 1.
            info.m_nAccountExp = jDataAccount.GetAccountMaxExp((byte)(sAccountLv - 1));

            List<int> partySizeList = new List<int>();
            List<JUnitInfo> totalUnitList = new List<JUnitInfo>();

            // Party sizes are recorded in dictionary enumeration order. The second loop below
            // relies on enumerating the same unchanged dictionary in the same order.
            foreach (List<JUnitInfo> unitList in info.m_dictUnitInfo.Values)
            {
                partySizeList.Add(unitList.Count);
                totalUnitList.AddRange(unitList.ToArray());
            }

            if (jDataUnit.dicBotAbilityInfo.ContainsKey(sAccountLv) == false)
            {
                Debug.Log("Not exist sAccountLv in jDataUnit.dicBotAbilityInfo");
                return false;
            }

            // GetBotParty rewrites the same JUnitInfo objects in place, and its return value is
            // not checked here.
            this.GetBotParty(sAccountLv, nScore, ref totalUnitList);

            // Divide
            int partyIdx = 0;
            int totalUnitListIdx = 0;
            // Refills each party with consecutive slices of the flat list. For example, sizes [3,
            // 2, 4] take indices 0-2, 3-4 and 5-8. The objects are the same references that were
            // there before Clear.
            foreach (List<JUnitInfo> unitList in info.m_dictUnitInfo.Values)
            {
                unitList.Clear();

                for (int i = 0; i < partySizeList[partyIdx]; ++i)
                {
                    unitList.Add(totalUnitList[totalUnitListIdx]);
                    totalUnitListIdx++;
                }

                partyIdx++;
            }

            return true;
        }

        /// <summary>
        /// Rewrites every existing element of unitList with a randomly chosen bot unit. The list's
        /// count sets how many units are made. Weighted picks are drawn without replacement, and
        /// grade, level, equipment and skills are scaled by where nScore falls in the level's score
        /// range.
        /// </summary>
        public bool GetBotParty(short sAccountLv, int nScore, ref List<JUnitInfo> unitList)
        {
            Debug.Log("<Color=#ff0000>GetBotParty (AccountLv: " + sAccountLv + ", Score: " + nScore + ")</Color>");
            if (unitList == null)
            {
                Debug.Log("Invalid List<JUnitInfo> unitList is null");
                return false;
            }
            Debug.Log("unitList.Count : " + unitList.Count);

            System.Random rand = new System.Random();

            // Make Weight TotalSum
            Dictionary<short, short> botPartyWithWeightMap = new Dictionary<short, short>();
            int iWeightTotalSum = 0;
            // Each candidate's weight is its per-level weight times m_fRatio, rounded up, e.g. 7 *
            // 0.5 = 3.5 becomes 4. Any candidate whose weight list is shorter than sAccountLv
            // makes the whole call fail.
            foreach (JDictBotPartyInfo info in jDataUnit.dicBotPartyInfo.Values)
            {
                if (sAccountLv < 1 || sAccountLv > info.listWeight.Count)
                {
                    Debug.Log("Not exist sAccountLv in info.listWeight");
                    return false;
                }

                short sWeight = (short)Math.Ceiling((double)((float)info.listWeight[sAccountLv - 1] * info.m_fRatio));
                if (sWeight > 0)
                {
                    // Candidates with weight 0 or less are left out. m_sUnitID must be unique
                    // across dicBotPartyInfo values, since Add throws on a duplicate key.
                    botPartyWithWeightMap.Add(info.m_sUnitID, sWeight);
                    iWeightTotalSum += sWeight;
                }
            }

            if (jDataUnit.dicBotAbilityInfo.ContainsKey(sAccountLv) == false)
            {
                Debug.Log("Not exist sAccountLv in jDataUnit.dicBotAbilityInfo");
                return false;
            }

            var ability = jDataUnit.dicBotAbilityInfo[sAccountLv];

            for (int i = 0; i < unitList.Count; ++i)
            {
                // Pick Unit
                var weightPickNum = rand.Next(0, iWeightTotalSum);
                int weightSum = 0;
                short pickUnitID = 0;

                foreach (KeyValuePair<short, short> item in botPartyWithWeightMap)
                {
                    weightSum += item.Value;
                    if (weightPickNum < weightSum)
                    {
                        pickUnitID = item.Key;
                        // The chosen unit is removed and its weight subtracted, so no unit appears
                        // twice in one party.
                        iWeightTotalSum -= item.Value;

                        botPartyWithWeightMap.Remove(item.Key);
                        // The break is needed right after Remove, because continuing a foreach
                        // over a modified Dictionary throws InvalidOperationException.
                        break;
                    }
                }

                // When more units are requested than there are candidates, the map is empty,
                // Next(0, 0) returns 0, nothing matches, and the call fails partway with earlier
                // elements already rewritten.
                if (pickUnitID == 0)
                {
                    Debug.Log("pickUnitID == 0");
                    return false;
                }

                // Position of nScore in the level's range, clamped to 0..1. With min 1000 and max
                // 2000, a score of 1500 gives 0.5.
                float scoreRatio = (float)(nScore - ability.m_nScoreRangeMin) / (float)(ability.m_nScoreRangeMax - ability.m_nScoreRangeMin);

                scoreRatio = Math.Max(0, Math.Min(1, scoreRatio));

                // Grade is interpolated and truncated by the byte cast. Min 2 and max 5 at ratio
                // 0.5 give 3.5, which becomes 3.
                byte unitGradeRevise = (byte)(ability.m_byUnitGradeMin + (ability.m_byUnitGradeMax - ability.m_byUnitGradeMin) * scoreRatio);
                // Random level reduction from 0 to floor(diff * (1 - ratio)) inclusive. Diff 10 at
                // ratio 0.5 allows 0..5, and ratio 1 always gives 0.
                int unitLevelRevise = rand.Next(0, (int)(ability.m_byDiffUnitLevel * (1 - scoreRatio)) + 1);

                // Caps the reduction so the bot's level stays at least 1.
                unitLevelRevise = Math.Min(unitLevelRevise, (int)sAccountLv - 1);

                DictUnitInfo dictUnit = jDataUnit.Get((short)pickUnitID);

                // Random 0..2 offset used only to lower the level threshold when choosing a
                // promotion.
                int pickUnitPromotion = rand.Next(0, 3);

                JDictUnitPromotion promotionInfo = null;
                // Get UnitPromotionInfo
                foreach (JDictUnitPromotion info in jDataUnit.dicUnitPromotion.Values)
                {
                    if (info.GetDemandLv(dictUnit) <= (sAccountLv - unitLevelRevise - pickUnitPromotion))
                    {
                        promotionInfo = info;
                    }
                }

                if (promotionInfo == null)
                {
                    Debug.Log("Can not found promotionInfo");
                    return false;
                }

                unitList[i].m_sUnitID = (short)pickUnitID;
                // Grade never drops below the unit's creation grade.
                unitList[i].m_byUnitGrade = (byte)Math.Max((double)dictUnit.m_byCreateGrade, (double)unitGradeRevise);
                // Exp is set one below GetUnitMaxExp for the bot's level.
                unitList[i].m_nUnitExp = jDataUnit.GetUnitMaxExp(sAccountLv - unitLevelRevise) - 1;
                unitList[i].m_byUpgStep = promotionInfo.m_byUpgStep;
                // Equipment is replaced with nine fresh slots 0-8. Each slot's level drops from
                // the bot level by a random amount bounded by m_byDiffEquipLevel * (1 - ratio),
                // with a floor of 1, and takes the promotion's upgrade step.
                unitList[i].m_dictEquipment.Clear();

                for (int j = 0; j < 9; ++j)
                {
                    JClass.JEquipmentInfo info = new JClass.JEquipmentInfo();
                    info.m_byIdx = (byte)j;
                    info.m_byLv = (byte)Math.Max(1, (int)sAccountLv - unitLevelRevise - rand.Next(0, (int)(ability.m_byDiffEquipLevel * (1 - scoreRatio)) + 1));
                    info.m_byUpgStep = promotionInfo.m_byUpgStep;
                    unitList[i].m_dictEquipment.Add((byte)info.m_byIdx, info);
                }

                // Five skill levels are generated the same way as equipment, bounded by
                // m_byDiffSkillLevel.
                unitList[i].m_listSkillLv.Clear();
                for (int j = 0; j < 5; ++j)
                {
                    unitList[i].m_listSkillLv.Add((byte)Math.Max(1, (int)sAccountLv - unitLevelRevise - rand.Next(0, (int)(ability.m_byDiffSkillLevel * (1 - scoreRatio)) + 1)));
                }

                // log
                string szEquip = "\nEquip: ";
                foreach (var eq in unitList[i].m_dictEquipment.Values)
                {
                    szEquip += eq.m_byLv + ", ";
                }
                szEquip += "/ Skill: ";
                for (int j = 0; j < unitList[i].m_listSkillLv.Count; ++j)
                {
                    szEquip += unitList[i].m_listSkillLv[j] + ", ";
                }
                Debug.Log("Unit: Lv." + (sAccountLv - unitLevelRevise) + " " + dictUnit.m_strName + " (" + pickUnitID + ")" +
                    " / Grade: " + unitGradeRevise + " / UpgStep: " + promotionInfo.m_byUpgStep + szEquip);
            }

            return true;
        }

        /// <summary>
        /// Appends one new JUnitHPInfo per dictBot entry (UID to HP), pairing entries with
        /// m_listEnemyIDs by position and stopping when enemy IDs run out. unitList is not cleared
        /// first. Bot ability data is only checked for existence.
        /// </summary>
        public bool GetTowerBotParty(short sAccountLv, short sGrade, List<JShort> m_listEnemyIDs, Dictionary<long, float> dictBot, ref List<JUnitHPInfo> unitList)
        {
            if (unitList == null)
            {
                Debug.Log("Invalid List<JUnitInfo> unitList is null");
                return false;
            }
        
            if (jDataUnit.dicBotAbilityInfo.ContainsKey(sAccountLv) == false)
            {
                Debug.Log("Not exist sAccountLv in jDataUnit.dicBotAbilityInfo");
                return false;
            }
            int i = 0;
            // Pairing follows dictBot's enumeration order. With three entries and two enemy IDs,
            // only the first two entries produce units.
            foreach (var item in dictBot)
            {
                JUnitHPInfo jUnit = new JUnitHPInfo();
                jUnit.m_nUnitUID = item.Key;
                jUnit.m_fHP = item.Value;
                if(m_listEnemyIDs.Count > i)
                {
                    jUnit.m_sUnitID = m_listEnemyIDs[i];
                    byte byPromotion = 1;
                    // byPromotion starts at 1 and is passed by ref to GetUnitPromotion for this
                    // account level.
                    jDataUnit.GetUnitPromotion((int)sAccountLv, ref byPromotion);
                    jUnit.m_byUnitGrade = (byte)sGrade;
                    jUnit.m_nUnitExp = jDataUnit.GetUnitMaxExp(sAccountLv) - 1;
                    jUnit.m_byUpgStep = (byte)byPromotion;
                    jUnit.m_dictEquipment.Clear();
                        
                    // Tower bots get no random spread: all nine slots and all five skills sit at
                    // the account level.
                    for (int j = 0; j < 9; ++j)
                    {
                        JClass.JEquipmentInfo info = new JClass.JEquipmentInfo();
                        info.m_byIdx = (byte)j;
                        info.m_byLv = (byte)sAccountLv;
                        info.m_byUpgStep = byPromotion;
                        jUnit.m_dictEquipment.Add((byte)info.m_byIdx, info);
                    }

                    jUnit.m_listSkillLv.Clear();
                    for (int j = 0; j < 5; ++j)
                    {
                        jUnit.m_listSkillLv.Add((byte)sAccountLv);
                    }
                    unitList.Add(jUnit);
                }
                else
                {
                    break;
                }
                ++i;
            }
        
            return true;
        }

        /// <summary>
        /// Fills one caller-supplied JUnitHPInfo with the same fixed stats as the list version,
        /// using the given ID, UID and HP. The object is overwritten only after the ability-data
        /// check passes.
        /// </summary>
        public bool GetTowerBotParty(short sAccountLv, byte byGrade, short sUnitID, long nUnitUID, float fHP, ref JUnitHPInfo jUnit)
        {
            if (jDataUnit.dicBotAbilityInfo.ContainsKey(sAccountLv) == false)
            {
                Debug.Log("Not exist sAccountLv in jDataUnit.dicBotAbilityInfo");
                return false;
            }

            jUnit.m_nUnitUID = nUnitUID;
            jUnit.m_fHP = fHP;

            jUnit.m_sUnitID = (short)sUnitID;
            byte byPromotion = 1;
            jDataUnit.GetUnitPromotion((int)sAccountLv, ref byPromotion);
            jUnit.m_byUnitGrade = (byte)byGrade;
            jUnit.m_nUnitExp = jDataUnit.GetUnitMaxExp(sAccountLv) - 1;
            jUnit.m_byUpgStep = (byte)byPromotion;

            jUnit.m_dictEquipment.Clear();
            for (int i = 0; i < 9; ++i)
            {
                JClass.JEquipmentInfo info = new JClass.JEquipmentInfo();
                info.m_byIdx = (byte)i;
                info.m_byLv = (byte)sAccountLv;
                info.m_byUpgStep = byPromotion;
                jUnit.m_dictEquipment.Add((byte)info.m_byIdx, info);
            }

            jUnit.m_listSkillLv.Clear();
            for (int i = 0; i < 5; ++i)
            {
                jUnit.m_listSkillLv.Add((byte)sAccountLv);
            }
            return true;
        }

        public bool GetTowerBotPartyForMine()
        {
            return true;
        }

        public bool GetTowerBotPartyForArena()
        {
            return true;
        }
        
        /// <summary>
        /// Per-type sell price. Items and item pieces read different fields of the same item entry,
        /// and consume items read their own table. Unit pieces and spirit stones use one static
        /// price and ignore id. An unknown id or any other type returns 0.
        /// </summary>
        public int GetSellPrice(EMoneyType type, short id)
        {
            switch (type) 
            {
            case EMoneyType.eItem: // 장비
                {
                    if (jDataItem.m_dictItemInfo.ContainsKey (id))
						return (int)jDataItem.m_dictItemInfo [id].m_nSellPrice;
                } 
                break;
            case EMoneyType.eItemPiece:
                {
                    if (jDataItem.m_dictItemInfo.ContainsKey (id))
						return (int)jDataItem.m_dictItemInfo [id].m_nPiecePrice;
                } 
                break;
			case EMoneyType.eConsumeItem: // 소모 아이템
				{
					if (jDataConsumeItem.m_dictConsumeItemInfo.ContainsKey (id))
						return (int)jDataConsumeItem.m_dictConsumeItemInfo [id].m_nSellPrice;
				} 
				break;
			case EMoneyType.eUnitPiece:
				return jDataStatics.m_nUnitPieceSellPrice;
			case EMoneyType.eSpiritStone:
				return jDataStatics.m_nSpiritStoneSellPrice;
            }

            return 0;
        }

        /// <summary>
        /// Energy depends on the skill's rank among a unit's Active and Buff skills. The scan uses
        /// the first unit, in dicUnit order, whose list holds the skill. First gives A, second B,
        /// third C, and later ranks, other skill types or no match give 0.
        /// </summary>
        public float GetSkillEnergy(DictSkillInfo info)
        {
            if (info.m_eType == SkillType.Active || info.m_eType == SkillType.Buff)
            {   
                foreach (DictUnitInfo dictInfo in jDataUnit.dicUnit.Values)
                {
                    int cnt = 0;
                    for (int i = 0; i < dictInfo.m_listSkill.Count; ++i)
                    {
                        DictSkillInfo skillInfo = jDataSkill.Get((short)dictInfo.m_listSkill[i]);
                        // Every skill ID scanned before the match must resolve in jDataSkill,
                        // since skillInfo is read without a null check. Example: for skills
                        // [Passive, Active, Buff] with the Buff as target, cnt reaches 2, giving
                        // B.
                        if (skillInfo.m_eType == SkillType.Buff || skillInfo.m_eType == SkillType.Active)
                        {
                            cnt++;
                        }
                        if (skillInfo.m_sID == info.m_sID)
                        {
                            switch (cnt)
                            {
                                case 1: return (float)jDataStatics.m_fSkillEnergySkillA;
                                case 2: return (float)jDataStatics.m_fSkillEnergySkillB;
                                case 3: return (float)jDataStatics.m_fSkillEnergySkillC;
                                default:
                                    return 0;
                            }
                        }
                    }
                }
            }
        
            return 0;
        }

        /// <summary>
        /// Type 0 sums every component, and types 1-5 return a single one. A null unit scores 0.
        /// For types 0 and 5, m_dictTrainingStatVal must be non-null.
        /// </summary>
        public float GetUnitScore(JUnitInfo unitInfo, int type = 0)
        {
            float fPoint = 0;

            if (unitInfo == null)
                return fPoint;

            // 보유
            if (type == 0 || type == 1)
                fPoint += (float)jDataStatics.m_fRelationScoreRatio_Have;

            // 등급
            if (type == 0 || type == 2)
                fPoint += ((byte)unitInfo.m_byUnitGrade - 1) * (float)jDataStatics.m_fRelationScoreRatio_Grade;

            // 승급단계
            if (type == 0 || type == 3)
                fPoint += ((byte)unitInfo.m_byUpgStep - 1) * (float)jDataStatics.m_fRelationScoreRatio_UpgStep;

            // 진화
            if (type == 0 || type == 4)
            {
                int sum = 0;
                for (int i = 0; i < unitInfo.m_listTranscendLv.Count; ++i)
                    sum += (byte)unitInfo.m_listTranscendLv[i];
                
                fPoint += sum * (float)jDataStatics.m_fRelationScoreRatio_Transcend;
            }

            // 수련
            if (type == 0 || type == 5)
            {
                int sum = 0;
                // Training points are summed over every trained stat.
                foreach (JShort value in unitInfo.m_dictTrainingStatVal.Values)
                    sum += (short)value;
                fPoint += sum * (float)jDataStatics.m_fRelationScoreRatio_Training;
            }

            // Rounds down to one decimal, with a small nudge against float error. 12.345 gives
            // floor(123.46)/10 = 12.3, and 2.9999 gives floor(30.009)/10 = 3.0.
            fPoint = (float)(System.Math.Floor((double)fPoint * 10 + 0.01f) / 10.0);

            return fPoint;
        }
		/// <summary>
		/// Fills a caller-supplied unit with fixed stats at the account level, like the tower bots,
		/// after checking that bot ability data exists.
		/// </summary>
		public bool GetLettiArenaBotParty(short sAccountLv, byte byGrade,short sUnitID, ref JUnitInfo jUnit)
		{
			if (jDataUnit.dicBotAbilityInfo.ContainsKey(sAccountLv) == false)
			{
				Debug.Log("Not exist sAccountLv in jDataUnit.dicBotAbilityInfo");
				return false;
			}
		
			jUnit.m_sUnitID = (short)sUnitID;
		    // UID is -10 times the unit ID, e.g. ID 105 gives -1050.
		    jUnit.m_nUnitUID = -10 * (short) jUnit.m_sUnitID;
			byte byPromotion = 1;
			jDataUnit.GetUnitPromotion((int)sAccountLv, ref byPromotion);
			jUnit.m_byUnitGrade = (byte)byGrade;
			jUnit.m_nUnitExp = jDataUnit.GetUnitMaxExp(sAccountLv) - 1;
			jUnit.m_byUpgStep = (byte)byPromotion;
		
			jUnit.m_dictEquipment.Clear();
			for (int i = 0; i < 9; ++i)
			{
				JClass.JEquipmentInfo info = new JClass.JEquipmentInfo();
				info.m_byIdx = (byte)i;
				info.m_byLv = (byte)sAccountLv;
				info.m_byUpgStep = byPromotion;
				jUnit.m_dictEquipment.Add((byte)info.m_byIdx, info);
			}
		
			jUnit.m_listSkillLv.Clear();
			for (int i = 0; i < 5; ++i)
			{
				jUnit.m_listSkillLv.Add((byte)sAccountLv);
			}
			return true;
		}
		/// <summary>
		/// Like the other fixed bots, but only the unit's exp level is raised by the forest grade's
		/// m_sReviseLv, capped at the max unit level. Equipment and skills stay at the unrevised
		/// account level, and UID and HP are not set.
		/// </summary>
		public bool GetEternityForestBotParty(short sAccountLv, byte byGrade,short sUnitID, byte byForestGrade, ref JUnitHPInfo jUnitHPInfo)
		{
			if (jDataUnit.dicBotAbilityInfo.ContainsKey(sAccountLv) == false)
			{
				Debug.Log("Not exist sAccountLv in jDataUnit.dicBotAbilityInfo");
				return false;
			}

			jUnitHPInfo.m_sUnitID = (short)sUnitID;
			byte byPromotion = 1;
			jDataUnit.GetUnitPromotion((int)sAccountLv, ref byPromotion);
			jUnitHPInfo.m_byUnitGrade = (byte)byGrade;
			jUnitHPInfo.m_byUpgStep = (byte)byPromotion;
			// Example: account level 50 with revise 5 and max 60 gives 55. Revise 15 would give
			// 65, which is capped to 60. A missing forest entry leaves 50.
			short sCalculLv = sAccountLv;
			JDictEternityForestInfo dictEternityForestInfo = jDataEternityForest.GetEternityForestInfo(byForestGrade);
			if (dictEternityForestInfo != null)
			{
				sCalculLv += dictEternityForestInfo.m_sReviseLv;
			}
			if (sCalculLv > jDataUnit.GetMaxLevel())
				sCalculLv = jDataUnit.GetMaxLevel();
			jUnitHPInfo.m_nUnitExp = jDataUnit.GetUnitMaxExp(sCalculLv) - 1;

			jUnitHPInfo.m_dictEquipment.Clear();
			for (int i = 0; i < 9; ++i)
			{
				JClass.JEquipmentInfo info = new JClass.JEquipmentInfo();
				info.m_byIdx = (byte)i;
				info.m_byLv = (byte)sAccountLv;
				info.m_byUpgStep = byPromotion;
				jUnitHPInfo.m_dictEquipment.Add((byte)info.m_byIdx, info);
			}

			jUnitHPInfo.m_listSkillLv.Clear();
			for (int i = 0; i < 5; ++i)
			{
				jUnitHPInfo.m_listSkillLv.Add((byte)sAccountLv);
			}

			return true;
		}

        /// <summary>
        /// A null reward counts 0. Otherwise it is scored as a one-element list.
        /// </summary>
        public long GetWorldraidDonate(JRewardInfo rewardInfo)
        {
            if (rewardInfo == null)
                return 0;

            List<JRewardInfo> list = new List<JRewardInfo>();
            list.Add(rewardInfo);

            return GetWorldraidDonate(list);
        }
        
        public long GetWorldraidDonate(List<JRewardInfo> listMaterial)
        {
            long donateCount = 0;

            // Each reward adds its group-box donate point times its count. Gold and cubic also add
            // m_nWorldRaidDonatePoint for every m_nWorldRaidDonateUnit of value, on top of any
            // group-box point.
            foreach (JRewardInfo info in listMaterial)
            {
                donateCount += jDataGroupBox.GetWorldRaidDonatePoint(info.m_byRewardType, info.m_sRewardID) * info.m_nRewardValue;

                switch ((EMoneyType)info.m_byRewardType)
                {
                case EMoneyType.eGold:  donateCount += info.m_nRewardValue / jDataStatics.m_nWorldRaidDonateUnit_Gold * jDataStatics.m_nWorldRaidDonatePoint_Gold; break;
                case EMoneyType.eCubic: donateCount += info.m_nRewardValue / jDataStatics.m_nWorldRaidDonateUnit_Cubic * jDataStatics.m_nWorldRaidDonatePoint_Cubic; break;
                }
            }

            return donateCount;
        }
        
        /// <summary>
        /// Adds extra drops to every normal and elite dungeon's random box. Each call appends a
        /// fresh set, so calling it twice doubles the entries.
        /// </summary>
        public void AddDunDrop_For_Chuseok() 
        {
            // 유닛 조각 추가 드랍
            List<short> normalDunHeroes = new List<short>();
            List<short> eliteDunHeroes = new List<short>();
            foreach (DictUnitInfo unitInfo in jDataUnit.dicUnit.Values)
            {
                if (unitInfo.isHero == false)
                    continue;

                // Heroes of creation grade up to 2 go to both lists, and grade 3 heroes go to the
                // elite list only.
                if (unitInfo.m_byCreateGrade <= 2)
                    normalDunHeroes.Add((short)unitInfo.m_sUnitID);

                if (unitInfo.m_byCreateGrade <= 3)
                    eliteDunHeroes.Add((short)unitInfo.m_sUnitID);
            }

            foreach (JDictDungeonInfo info in jDataDungeon.m_dictDunInfo.Values)
            {
                if (info.m_eDunType != EDunType.eDunNomal && info.m_eDunType != EDunType.eDunElite)
                    continue;

                if (info.m_eDunType == EDunType.eDunNomal)
                {
                    for (int i = 0; i < normalDunHeroes.Count; ++i)
                    {
                        // Spreads a total daily count of 10 evenly over the eligible heroes, e.g.
                        // 20 heroes get 0.5 each. An empty list adds nothing.
                        AddDunDrop(info, ERandomBoxRewardType.eUnitPiece, normalDunHeroes[i], 1, 10f / (float)normalDunHeroes.Count);
                    }
                }
                else
                {
                    for (int i = 0; i < eliteDunHeroes.Count; ++i)
                    {
                        AddDunDrop(info, ERandomBoxRewardType.eUnitPiece, eliteDunHeroes[i], 1, 10f / (float)eliteDunHeroes.Count);
                    }
                }

                
                // Three consume items are added to each dungeon with the fixed IDs and daily
                // counts shown.
                AddDunDrop(info, ERandomBoxRewardType.eConsumeItem, 14, 1, 50f);
                AddDunDrop(info, ERandomBoxRewardType.eConsumeItem, 23, 1, 50f);
                AddDunDrop(info, ERandomBoxRewardType.eConsumeItem, 24, 1, 10f);
            }

        }
        
        /// <summary>
        /// Appends one fixed-count reward (min = max = value) to the random box that
        /// GetRandomBoxInfo leaves in boxInfo for this dungeon's box ID.
        /// </summary>
        private void AddDunDrop(JDictDungeonInfo dunInfo, ERandomBoxRewardType type, short id, int value, float daily_count)
        {
            JDictRandomBoxInfo boxInfo = new JDictRandomBoxInfo();
            jDataRandomBox.GetRandomBoxInfo(dunInfo.m_sRandomBoxID, ref boxInfo);

            JDictRandomBoxRewardInfo rInfo = new JDictRandomBoxRewardInfo();
            rInfo.m_byRewardType = (byte)type;
            rInfo.m_sRewardID = id;
            rInfo.m_nMinCnt = value;
            rInfo.m_nMaxCnt = value;
            // Probability is m_sGogi / 1000 times the daily count. m_sGogi 200 with daily count 10
            // gives 2.0, and with 50 gives 10.0.
            rInfo.m_fProb = dunInfo.m_sGogi / 1000f * daily_count;
            rInfo.m_bIsNotify = false;
            boxInfo.m_listRandomBoxRewardInfo.Add(rInfo);
        }
    }
}
