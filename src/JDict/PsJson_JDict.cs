/*
 * Declares the integer code sets used across the game's data and logic: training levels,
 * world-raid state, ranking ids, types and sub-categories, shops, skills, monsters, crafting,
 * quest goals, refresh purchases, magic-effect elements, random-box rewards, raids, talk-box
 * actions and tower floors. None of the types holds state or has methods. Each enum only binds
 * names to numbers. Several enums add a second name for an existing value, so differently named
 * members can compare equal. Others count up implicitly, so moving or inserting a member changes
 * the numbers of every member after it.
 */
using System;



using UnityEngine;
using Object = UnityEngine.Object;
using LitJson;

namespace JDict
{
    /// <summary>
    /// Values start at 1, so a default or zero-initialized field of this type holds 0, which
    /// matches no named level.
    /// </summary>
    public enum ETrainingType
    {
        eEasy = 0x1,
        eNormal = 0x2,
        eHard = 0x3,
        eHell = 0x4,
    }

    public enum EWorldRaidState
    {
        eNone = 0,
        eWRDonate = 1,
        eWRPlay = 2,
        /// <summary>
        /// eDonate and eOpen are aliases equal to eWRDonate (1) and eWRPlay (2). Either name
        /// matches the same stored value, and .NET does not define which of two names sharing a
        /// value ToString returns.
        /// </summary>
        eDonate = eWRDonate, eOpen = eWRPlay,
    }

    /// <summary>
    /// Ids are laid out in blocks with fixed formulas. BattleScore for UnitN is N+1, so Unit26 is
    /// 0x1B (27). BossRaidN is 0x1B+N. AdvN is 0x20+N, so Adv1 is 0x21 and Adv17 is 0x31. EliteN is
    /// 0x31+N. HellN is 0x42+N, ending at Hell17 = 0x53.
    /// </summary>
    public enum ERankingID
    {
        eNone = 0x0000,

        eBattle_AllUnit_BattleScore = 0x0001,

        eBattle_Unit1_BattleScore = 0x0002,
        eBattle_Unit2_BattleScore = 0x0003,
        eBattle_Unit3_BattleScore = 0x0004,
        eBattle_Unit4_BattleScore = 0x0005,
        eBattle_Unit5_BattleScore = 0x0006,
        eBattle_Unit6_BattleScore = 0x0007,
        eBattle_Unit7_BattleScore = 0x0008,
        eBattle_Unit8_BattleScore = 0x0009,
        eBattle_Unit9_BattleScore = 0x000A,
        eBattle_Unit10_BattleScore = 0x000B,
        eBattle_Unit11_BattleScore = 0x000C,
        eBattle_Unit12_BattleScore = 0x000D,
        eBattle_Unit13_BattleScore = 0x000E,
        eBattle_Unit14_BattleScore = 0x000F,
        eBattle_Unit15_BattleScore = 0x0010,
        eBattle_Unit16_BattleScore = 0x0011,
        eBattle_Unit17_BattleScore = 0x0012,
        eBattle_Unit18_BattleScore = 0x0013,
        eBattle_Unit19_BattleScore = 0x0014,
        eBattle_Unit20_BattleScore = 0x0015,
        eBattle_Unit21_BattleScore = 0x0016,
        eBattle_Unit22_BattleScore = 0x0017,
        eBattle_Unit23_BattleScore = 0x0018,
        eBattle_Unit24_BattleScore = 0x0019,
        eBattle_Unit25_BattleScore = 0x001A,
        eBattle_Unit26_BattleScore = 0x001B,

        eClear_BossRaid1_time = 0x001C,
        eClear_BossRaid2_time = 0x001D,
        eClear_BossRaid3_time = 0x001E,
        eClear_BossRaid4_time = 0x001F,
        eClear_BossRaid5_time = 0x0020,

        eClear_Adv1_time = 0x0021,
        eClear_Adv2_time = 0x0022,
        eClear_Adv3_time = 0x0023,
        eClear_Adv4_time = 0x0024,
        eClear_Adv5_time = 0x0025,
        eClear_Adv6_time = 0x0026,
        eClear_Adv7_time = 0x0027,
        eClear_Adv8_time = 0x0028,
        eClear_Adv9_time = 0x0029,
        eClear_Adv10_time = 0x002A,
        eClear_Adv11_time = 0x002B,
        eClear_Adv12_time = 0x002C,
        eClear_Adv13_time = 0x002D,
        eClear_Adv14_time = 0x002E,
        eClear_Adv15_time = 0x002F,
        eClear_Adv16_time = 0x0030,
        eClear_Adv17_time = 0x0031,

        eClear_Elite1_time = 0x0032,
        eClear_Elite2_time = 0x0033,
        eClear_Elite3_time = 0x0034,
        eClear_Elite4_time = 0x0035,
        eClear_Elite5_time = 0x0036,
        eClear_Elite6_time = 0x0037,
        eClear_Elite7_time = 0x0038,
        eClear_Elite8_time = 0x0039,
        eClear_Elite9_time = 0x003A,
        eClear_Elite10_time = 0x003B,
        eClear_Elite11_time = 0x003C,
        eClear_Elite12_time = 0x003D,
        eClear_Elite13_time = 0x003E,
        eClear_Elite14_time = 0x003F,
        eClear_Elite15_time = 0x0040,
        eClear_Elite16_time = 0x0041,
        eClear_Elite17_time = 0x0042,

        eClear_Hell1_time = 0x0043,
        eClear_Hell2_time = 0x0044,
        eClear_Hell3_time = 0x0045,
        eClear_Hell4_time = 0x0046,
        eClear_Hell5_time = 0x0047,
        eClear_Hell6_time = 0x0048,
        eClear_Hell7_time = 0x0049,
        eClear_Hell8_time = 0x004A,
        eClear_Hell9_time = 0x004B,
        eClear_Hell10_time = 0x004C,
        eClear_Hell11_time = 0x004D,
        eClear_Hell12_time = 0x004E,
        eClear_Hell13_time = 0x004F,
        eClear_Hell14_time = 0x0050,
        eClear_Hell15_time = 0x0051,
        eClear_Hell16_time = 0x0052,
        eClear_Hell17_time = 0x0053,

        /// <summary>
        /// Values 0x54 to 0x58 (84 to 88) sit between Hell17 and this block and have no name, so a
        /// number in that range converts to an unnamed ERankingID.
        /// </summary>
        ePlay_Adv_contents = 0x0059,
        ePlay_Elite_contents = 0x005A,
        ePlay_Hell_contents = 0x005B,
        ePlay_Abyss_contents = 0x005C,
        ePlay_Labyrinth_contents = 0x005D,
        ePlay_Arena_contents = 0x005E,
        ePlay_Tower_contents = 0x005F,
        ePlay_Heldent_contents = 0x0060,
        ePlay_Lenus_contents = 0x0061,
        ePlay_BossRaid_contents = 0x0062,
        ePlay_Letti_contents = 0x0063,
        ePlay_Mine_contents = 0x0064,

        eLenus_MaxVictory = 0x0065,
        eMineGather_Gold = 0x0066,
        eMineGather_Exp = 0x0067,

        eHighScore_Letti = 0x0068,
        eHighScore_Tower = 0x0069,

        eGeneral_Oneday_score = 0x006A,
    }

    /// <summary>
    /// Numbering jumps from eClearTime (2) to eContentPlay (5); 3 and 4 have no name here.
    /// </summary>
    public enum ERankingType
    {
        eNone = 0x0000,
        eBattleScore = 1,
        eClearTime = 2,
        eContentPlay = 5,

        eLenus = 6,
        eMineGather = 7,

        eHighScore = 8,

        eGeneralScore = 9,

    }

    /// <summary>
    /// Values run without gaps from 0 to 11, so each number in that range has exactly one name.
    /// </summary>
    public enum ERankSubCategory
    {
        eNone = 0x0000,
        eAllBattleScore = 1,
        eUnitBattleScore = 2,

        eRaidGarde = 3,
        eDun = 4,
        eDunElite = 5,
        eDunHell = 6,

        eContents = 7,

        eMaximumLenusWin = 8,

        eMaximumMineRob = 9,

        eMaximumDunScore = 10,

        eDailyTotalScore = 11,
    }

    public enum EShopType
    {
        /// <summary>
        /// The shop types after eNone count up implicitly: eShop is 1, eShopAbyss is 2, and so on
        /// up to eMassPurchase at 14. eMax is therefore 15, and a new shop placed in the middle moves
        /// all later numbers.
        /// </summary>
        eNone = 0,
        eShop,
        eShopAbyss,
        eShopLabyrinth,
        eShopGuild,
        eShopArena,
        eShopLenus,
        eShopRest,
        eShopBlackMarket,
        eShopGuildWar,
        eShopLetti,
        eShopHeltantDef,
        eShopEternityForest,
        eShopPeriod,
        eMassPurchase,

        eMax,
    }

    /// <summary>
    /// Values run from 0 to 5, with None as the default for an unset field.
    /// </summary>
    public enum SkillRangeType
    {
        None = 0,
        Near = 1,
        Shoot = 2,
        Character = 3,
        Party = 4,
        CharParty = 5
    }

    /// <summary>
    /// No member is 0, so a default-initialized SkillType holds a value outside the named set.
    /// </summary>
    public enum SkillType
    {
        Active = 1,
        Buff = 2,
        Passive = 3,
        Tag = 4
    }

    public enum SkillAttrType
    {
        None = 0,
        Physic = 1,
        Magic = 2
    }

    /// <summary>
    /// Weak is 0, so a MonType field that is never assigned reads as Weak, not as an empty value.
    /// </summary>
    public enum MonType
    {
        Weak = 0,        
        Strong = 1,
        Boss = 2,
        BossAssistant = 3,
    }

    /// <summary>
    /// Max is 4, one past eEtc, which equals the count of members before it, eNone included, so it
    /// can size an array indexed by category.
    /// </summary>
    public enum MakingCategory
    {
        eNone = 0,
        eConsume = 1,
        eItem = 2,
        eEtc = 3,
        Max = 4,
    }

    public enum MakingTimesLimitType
    {
        eNone = 0,
        eDaily = 1,
        eWeekly = 2,
        eMonthly = 3
    }

    /// <summary>
    /// eCount is 0 and therefore the value an unassigned progress type takes.
    /// </summary>
    public enum EQuestProgType
    {
        eCount = 0,
        eClear = 1,
    }

    /// <summary>
    /// 퀘스트 이름으로 쓰지 말것! (SkillGoal과 공유함,tb_quest.col_QuestGoalType에 들어가는 값)
    /// </summary>
    public enum EQuestGoalType
    {
        /// <summary>
        /// Every member after eNone counts up implicitly. eDaily_adv_dun_clear_count is 1,
        /// eQuest_account_lv is 13, eQuest_growth_pack is 30 and eQuest_growth_pack3_vip is 48.
        /// Inserting a name anywhere shifts all later values.
        /// </summary>
        eNone = 0,

        eDaily_adv_dun_clear_count,  
                                                            //하루_{0}던전 {1}회 클리어.  (던전종류) - 1: 전체던전, 2: 일반, 3: 정예, 4: 지옥
        eDaily_elite_dun_clear_count,               
        eDaily_equip_updgrade_count,                     
                                     
        eDaily_skill_level_up_count,                
        eDaily_labyrinth_join_count,                 
        eDaily_lenus_play_count,                           
      
        eDaily_guild_donate_count,                        
        eDaily_random_buy_count,                     
       
        eDaily_abyss_play_count,                       
        eDaily_arena_paly_count,               
       
        eDaily_mine_harvest_count,    
        eDaily_gold_by_cubic,
     
        eQuest_account_lv,	
        eQuest_elite_dun_clear,	                           //전설의 전장
        
        eQuest_elite_chap_clear,	                       //전설의 전장 _ 
        
        eQuest_elite_dun_star_clear,	                   //전설의 전장 _  _
        
        eQuest_elite_chap_star_clear,	                   //전설의 전장 _  _ _
        
        eQuest_adv_dun_clear,	                           //모험의 서 _
       
        eQuest_adv_chap_clear,	                           //모험의 서 _ _
       
        eQuest_adv_dun_star_clear,	                      //모험의 서 _ _ 
       
        eQuest_adv_chap_star_clear,	            
       
        eQuest_keep_unit_count,	                          //유닛 {1}개 보유
       
        eQuest_cubic_charge,	                            //GC_보유량 {1}개 이상인 계정

        eDaily_time_pay,
        eDaily_pack_cubic1,

        eQuest_promotion_unit,
        eQuest_promotion_equip,

        eQuest_sweep_pay,
        eDaily_pack_cubic2,

        eQuest_growth_pack,
        eDaily_consume_cubic,
        eDaily_gogi_buy,
        eDaily_raid_dun_clear_count,
        
        eDaily_training_count,

        eQuest_growth_pack2, //0.6.99

        eDaily_tower_play_count,

        eDaily_guild_rank_reward, //0.6.110

        eDaily_Letti_play_count,  //0.6.112
        eQuest_hell_dun_clear,
        eQuest_hell_chap_clear,
        eQuest_hell_dun_star_clear,
        eQuest_hell_chap_star_clear,
        eDaily_HeltantDef_play_count,
        eDaily_EternityForest_play_count, //0.6.122
        eQuest_growth_pack3,

        eQuest_growth_pack_vip, //0.6.135
        eQuest_growth_pack2_vip,
        eQuest_growth_pack3_vip,
        /// <summary>
        /// These aliases reuse existing numbers, so ChargeGrowthPack equals eQuest_growth_pack (30)
        /// and ChargeGrowthPack3_E equals eQuest_growth_pack3_vip (48). Because the last alias on
        /// this line is 48, the next implicit member, eDaily_ticket_sweep_count, becomes 49.
        /// Reordering the aliases would change the values below.
        /// </summary>
        ChargeGrowthPack = eQuest_growth_pack, ChargeGrowthPack_E = eQuest_growth_pack_vip, ChargeGrowthPack2 = eQuest_growth_pack2, ChargeGrowthPack2_E = eQuest_growth_pack2_vip, ChargeGrowthPack3 = eQuest_growth_pack3, ChargeGrowthPack3_E = eQuest_growth_pack3_vip,
        eDaily_ticket_sweep_count,
        eDaily_min_tower_floor_overtime,
        /// <summary>
        /// Following the implicit count, eDaily_min_tower_floor_overtime is 50 and eMax is 51, one
        /// above the last real goal.
        /// </summary>
        eMax
    }

    /// <summary>
    /// Members count up implicitly from eNone = 0: eBuyGogiCnt is 1, eBuyRaidPlayCnt is 16 and
    /// eBuyEternityForestShopCnt is 23. That makes eMax 24, which can size an array with one slot
    /// per value from 0 to 23.
    /// </summary>
    public enum ERefreshBuyType
    {
        eNone = 0,
        eBuyGogiCnt,
        eBuyGoldCnt,
        eBuyEliteDunCnt,
        eBuyLenusPlayCnt,
        eBuyArenaPlayCnt,
        eBuySkillPointCnt,
        eBuyNormalShopCnt,
        eBuyLenusShopCnt,
        eBuyLabyrinthShopCnt,
        eBuyGuildShopCnt,        
        eBuyAbyssShopCnt,
        eBuyArenaShopCnt,
        eBuyRestShopCnt,
        eBuyBlackMarketShopCnt,
        eBuyGuildWarShopCnt,
        eBuyRaidPlayCnt,
        eBuyTowerPlayCnt,
        eBuyLettiArenaPlayCnt,
        eBuyLettiShopCnt,
        eBuyHellDunCnt,
        eBuyWorldRaidPlayCnt,
        eBuyHeltantDefShopCnt,//0.6.122
        eBuyEternityForestShopCnt,
        eMax,
    }

    /// <summary>
    /// Primary members are explicit and run from 1 to 61 without gaps, so a new primary effect
    /// would take 62, which is the current Max.
    /// </summary>
    public enum MagicEffectEltType
    {
        ImmuneFear = 1,
        ImmuneFreeze = 2,
        ImmuneShocked = 3,
        ImmuneRope = 4,
        ImmuneParalyzed = 5,
        ImmuneStun = 6,
        ImmuneDisease = 7,
        ImmuneBurn = 8,
        ImmunePoison = 9,
        ImmuneBleeding = 10,
        ImmuneConfus = 11,

        Str = 12,
        Dex = 13,
        Wis = 14,
        Dur = 15,

        AtkAll = 16,
        AtkPhysic = 17,
        AtkMagic = 18,
        AtkNear = 19,
        AtkShoot = 20,
       
        SkEnergyReco = 21,
        SkEnergyChange = 22,

        CriticalPoint = 23,
        AtkCritical = 24,

        DodgePoint = 25,
        HitPoint = 26,

        DmgRecvChangeAll = 27,
        DmgRecvChangePhy = 28,
        DmgRecvChangeMag = 29,

        DrainDmg = 30,

        ReflectDmg = 31,

        ChangeHP = 32,

        ReducePhysic = 33,
        ReduceMagic = 34,
        ReduceDmg = 35,

        RegistAbnormal = 36,

        MaxHP = 37,

        DisableAttack = 38,
        DisableTag = 39,

        StopMotion = 40,
        ChangeMoveSpeed = 41,

        StunDown = 42,

        ManReduce = 43,
        Hiding = 44,

        ImmuneControl = 45,
        Tuff = 46,

        ImmuneRichmondDummy = 47,
        RichmondDummy = 48,
        JereintTagout = 49,
        GranHasslerTagin = 50,
        ChangeSheep = 51,

        CoolByCnt = 52,

        TyburnTagout = 53,
        NoDamage = 54,

        HalsutailTagout = 55,
        Fortress = 56,

        ElysiaTagout = 57,
        AtkAllRate = 58,
        HitChangeHP = 59,
        HitStopMotion = 60,
        TodayHero = 61,
        /// <summary>
        /// Many names here share one value. HpChange and HealPer both equal ChangeHP (32),
        /// ForceMelee and CantUseElt both equal DisableAttack (38), and IgnoreHate and KeepingCast
        /// both equal StunDown (42). GhostAttack and IgnoreFakePos are 0, a value no primary effect
        /// uses.
        /// </summary>
        Stat_STR = Str, Stat_DEX = Dex, Stat_WIS = Wis, Stat_DUR = Dur, Critical = CriticalPoint, Dodge = DodgePoint, Hit = HitPoint, MaxHpIncrease = MaxHP, HpChange = ChangeHP, HealPer = ChangeHP, DmgPerReduce = DmgRecvChangeAll, ImmunePhysicDmg = ReducePhysic, ImmuneMagicDmg = ReduceMagic, ImmuneAllDmg = ReduceDmg, ImmuneNoWomanDmg = ManReduce, IgnoreAblnormalImmune = RegistAbnormal, IgnoreDebuffImmune = ImmuneControl, Invincible = NoDamage, Unattackable = Tuff, AddHate = RichmondDummy, Sheep = ChangeSheep, CantBeTarget = Hiding, ForceMelee = DisableAttack, CantUseElt = DisableAttack, TagOutSkill = DisableTag, ForbidMove = StopMotion, IgnoreHate = StunDown, KeepingCast = StunDown, GhostAttack = 0, IgnoreFakePos = 0,
        /// <summary>
        /// Sleep is given 12 directly, the same value as Str and Stat_STR, so a stored 12 compares
        /// equal to all three names. The other names on this line alias primary immunity values
        /// from 2 to 11.
        /// </summary>
        Freeze = ImmuneFreeze, Electric = ImmuneShocked, Stone = ImmuneRope, Paralysis = ImmuneParalyzed, Stun = ImmuneStun, PoisonousDrug = ImmunePoison, Attraction = ImmuneConfus, Sleep = 12,  // abnormal-state slots (UnitBattle.abnormal[14], indexed like AbnormalState)
        /// <summary>
        /// 62 is one above TodayHero (61), the highest named effect, so an array of length Max has
        /// a slot for every value from 0 to 61.
        /// </summary>
        Max = 62,   //맥스값으로 사용하는 것이니 이것보다 큰 숫자로 사용하지 말것.
    }

    /// <summary>
    /// eNone through eSpiritStone count up implicitly from 0 to 6, making eMax 7. eGroupBox is set
    /// to 255, outside that range, so a loop bounded by eMax never reaches it.
    /// </summary>
    public enum ERandomBoxRewardType
    {
        eNone = 0,
        eUnit,
        eUnitPiece,
        eItem,
        eItemPiece,
        eConsumeItem,
        eSpiritStone,
        eMax,
        eGroupBox = 255,
        /// <summary>
        /// eGold takes its number from JClass.EMoneyType.eGold instead of counting on from
        /// eGroupBox, and eRaidGold is an alias sharing that same number.
        /// </summary>
        eGold = JClass.EMoneyType.eGold, eRaidGold = eGold,   // gold rows that pages add to a box's list; shown as money
    }

    /// <summary>
    /// Numbering starts at 1, so 0 is not a valid class. eEpic (4) sorts numerically above eLegend
    /// (3).
    /// </summary>
    public enum ESpiritClass
    {
        eCommon = 1,
        eRare = 2,
        eLegend = 3,
        eEpic = 4,
    }

    /// <summary>
    /// eNormal is 0 and is the value of an unset sell type.
    /// </summary>
    public enum ERProdSellType
    {
        eNormal = 0,
        eLimit = 1,
        eDailyLimit = 2,
    }

    /// <summary>
    /// eNone is 0, so an unassigned pattern reads as eNone, not as eContinuous or eInParallel.
    /// </summary>
    public enum ERaidPattern
    {
        eNone = 0,
        eContinuous = 1,
        eInParallel = 2,
    }

    /// <summary>
    /// Raid types run from 0 to 3, and eRaidA is the default for an unset field.
    /// </summary>
    public enum ERaidType
    {
        eRaidA = 0,
        eRaidB = 1,
        eRaidC = 2,
        eRaidD = 3,
    }

    /// <summary>
    /// eAllUnit is 0 and therefore the range an unset field takes.
    /// </summary>
    public enum ERelationShipEffRange
    {
        eAllUnit = 0,
        eCollaborationUnit = 1,
    }

    /// <summary>
    /// The numbers are explicit and continuous from 0 to 25, so a new action takes 26 and the
    /// existing values stay fixed.
    /// </summary>
    public enum ETalkBoxAction
    {
        eNone = 0,
        eStartTalkBox = 1,
        eEnterLeft = 2,
        eEnterRight = 3,
        eExit = 4,
        eTalk = 5,
        eDisableSkip = 6,
        eEnableSkip = 7,
        eStopBattle = 8,
        eStartBattle = 9,
        eCurtainClick = 10,
        eWait_Sec = 11,
        eWait_TagExist = 12,
        eShake = 13,
        eAddSkillEnergy = 14,
        eShowUI = 15,
        eHideUI = 16,
        eMainHeroAngle = 17,
        eCurtainClickForStartDun = 18,
        eFlashScreen = 19,
        eBgImageOn = 20,
        eBgImageOff = 21,
        ePauseAI = 22,
        eBlackOn = 23,
        eBlackOff = 24,
        eSetEmotion = 25,
    }

    /// <summary>
    /// MAX is 6, one past Shop (5), which equals the number of members before it, None included.
    /// </summary>
    public enum ETwrFloorType
    {
        None = 0,
        Adv = 1,
        Abyss = 2,
        Mine = 3,
        Arena = 4,
        Shop = 5,
        MAX = 6,
    }
}
