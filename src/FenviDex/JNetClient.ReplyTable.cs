/*
 * Builds the client's reply dispatch table by filling m_jevtMapper with one entry per server
 * acknowledgement code. Each NetProtocol ACK member is cast to int and paired with the JNetClient
 * method that handles that reply, so the table is keyed by the enum's numeric value rather than by
 * the enum type. Nothing is sent or received here. The method only records code-to-handler pairs
 * in the listed order, and a reply code that is not listed gets no entry from this method.
 */
using UnityEngine;
using UtilSys;

namespace FenviDex
{
	internal partial class JNetClient : JEvtMapper
	{
		/// <summary>
		/// Because this is an override, it runs whenever the base JEvtMapper calls
		/// InitializeJEvtMapper through virtual dispatch, not at a point chosen here. Every Add
		/// call passes a method group, which the compiler must convert to the handler type Add
		/// accepts, so a handler with a mismatched signature fails to build rather than failing at
		/// run time.
		/// </summary>
		override protected void InitializeJEvtMapper()
		{
			// The int cast turns the enum member into the key, so anything looking up this handler
			// must use the same numeric value, for example a reply whose code equals
			// (int)NetProtocol.NP2_ACCOUNT_LOGIN_ACK.
			m_jevtMapper.Add ((int)NetProtocol.NP2_ACCOUNT_LOGIN_ACK, OnAccountLogin_ACK);
			// Adventure and elite dungeon runs register start and finish replies as separate
			// entries, so each half of a run has its own handler, and a mode registered with only
			// one of the two would have a handler for that reply alone.
			m_jevtMapper.Add ((int)NetProtocol.NP2_DUN_ADV_START_ACK, OnDunAdvStart_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_DUN_ADV_FINISH_ACK, OnDunAdvFinish_ACK);
			// NP2_UNIT_EXP_POT_ACK maps to OnUnitExpPotion_ACK. Here and below, the handler name
			// is not always the enum name spelled out, so trace a reply by its NetProtocol member
			// rather than by the handler's name.
			m_jevtMapper.Add ((int)NetProtocol.NP2_UNIT_EXP_POT_ACK, OnUnitExpPotion_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_DUN_ELITE_START_ACK, OnDunEliteStart_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_DUN_ELITE_FINISH_ACK, OnDunEliteFinish_ACK);
			// The single, max and max-full equipment level-up replies each get their own handler
			// rather than sharing one, so a change to level-up handling may have to be made in all
			// three.
			m_jevtMapper.Add ((int)NetProtocol.NP2_EQUIP_LVUP_ACK, OnEquipItemLvUp_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_EQUIP_LVUP_MAX_ACK, OnEquipItemLvUpMax_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_EQUIP_LVUP_MAX_FULL_ACK, OnEquipItemLvUpMaxFull_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_ITEM_COMPOSE_ACK, OnItemCompose_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_UNIT_CREATE_ACK, OnUnitCreate_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_UNIT_GROWTH_ACK, OnUnitGrowth_ACK);
			// The adventure sweep reply goes to a handler named as a finish variant,
			// OnSweepDunAdvFinish_ACK. The same pairing repeats for the elite, hell and labyrinth
			// sweeps further down.
			m_jevtMapper.Add ((int)NetProtocol.NP2_DUN_ADV_SWEEP_ACK, OnSweepDunAdvFinish_ACK);
			// Both promotion replies, and the skill level-up reply below, use handlers whose names
			// begin with One, so a search for the On prefix will not match them.
			m_jevtMapper.Add ((int)NetProtocol.NP2_UNIT_PROMOTION_ACK, OneUnitPromotion_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_EQUIP_PROMOTION_ACK, OneEquipPromotion_ACK);
			// The labyrinth registers start, a mid-run dynamic update, buff pickup, per-dungeon
			// finish and overall finish as five separate codes. The dynamic update is handled by
			// OnDynamicDataUpdate_ACK, whose name leaves out the labyrinth. Give-up is registered
			// on its own line a little further down.
			m_jevtMapper.Add ((int)NetProtocol.NP2_LABYRINTH_START_ACK, OnLabyrinthStart_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_LABYRINTH_DYNAMIC_UPDATE_ACK, OnDynamicDataUpdate_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_LABYRINTH_FINISH_ACK, OnLabyrinthFinish_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_LABYRINTH_BUFF_GET_ACK, OnLabyrinthBuffGet_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_LABYRINTH_DUN_FINISH_ACK, OnLabyrinthDunFinish_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_SKILL_LEVELUP_ACK, OneSkill_LevelUp_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_LABYRINTH_GIVE_UP_ACK, OnLabyrinthGiveup_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_DUN_ELITE_SWEEP_ACK, OnSweepDunEliteFinish_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_SKILL_POINT_ACK, OnSkillPointBuy_ACK);
			// The receipt code NP2_POST_LIST__RECEIPT_ACK contains a doubled underscore, so a
			// search for it must match the member exactly.
			m_jevtMapper.Add ((int)NetProtocol.NP2_POST_LIST_ACK, OnPostList_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_POST_DETAIL_ACK, OnPostDetail_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_POST_LIST__RECEIPT_ACK, OnPostListReceipt_ACK);
			// NP2_ARENA_BUY_PLAY_ACK goes to OnArenaPlayBuy_ACK, with the words in the other
			// order. The arena revenge and replay codes are registered much later in the table,
			// not in this block.
			m_jevtMapper.Add ((int)NetProtocol.NP2_ARENA_LIST_ACK, OnArenaList_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_ARENA_TEAM_SET_ACK, OnArenaTeamSet_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_ARENA_START_ACK, OnArenaStart_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_ARENA_FINISH_ACK, OnArenaFinish_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_ARENA_RECORD_ACK, OnArenaRecord_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_ARENA_REFRESH_ACK, OnArenaRefresh_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_ARENA_BUY_PLAY_ACK, OnArenaPlayBuy_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_ARENA_RANK_ACK, OnArenaRank_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_ARENA_TEAM_SWAP_ACK, OnArenaTeamSwap_ACK);
			// Guild management replies fill this block. Further guild codes (master delegate,
			// gifts, rank, raid, tribute and sub-master) are registered in later blocks, so a full
			// list of guild handlers means reading the whole method.
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_CREATE_ACK, OnGuildCreate_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_LIST_ACK, OnGuildList_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_WITHDRAWAL_ACK, OnGuildWithdrawal_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_KICK_ACK, OnGuildKick_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_DISPERSE_ACK, OnGuildDisperse_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_DONATE_ACK, OnGuildDonate_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_NOTICE_ACK, OnGuildNotice_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_LEVELUP_ACK, OnGuildLvUp_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_GONGBANG_LEVELUP_ACK, OnGuildGongbangLvUp_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_GONGBANG_SKILL_LEVELUP_ACK, OnGuildGongbangSkillLvUp_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_MAIL_SEND_ACK, OnGuildMailSend_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_SKILL_IDX_SEL_ACK, OnGuildSkillIdxSel_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_JOIN_STATE_CHANGE_ACK, OnGuildJoinStateChange_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_JOIN_REQ_ACK, OnGuildJoinReq_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_JOIN_MASTERLIST_ACK, OnGuildJoinMasterList_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_JOIN_ACCEPT_ACK, OnGuildJoinAccept_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_JOIN_REJECT_ACK, OnGuildJoinReject_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_SEARCH_ACK, OnGuildSearch_ACK);
			// This block covers the leader unit change and the mine gather and mine rob flows. The
			// mine rob replay code is registered separately further down.
			m_jevtMapper.Add ((int)NetProtocol.NP2_LEADERUNIT_CHANGE_ACK, OnLeaderUnitChange_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_MINEGATHER_CHANGE_UNIT_ACK, OnMineGatherChangeUnit_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_MINEGATHER_STATE_GET_ACK, OnMineGatherStateGet_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_MINEGATHER_HARVEST_ACK, OnMineGatherHarvest_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_MINEROB_SEARCH_ACK, OnMineRobSearch_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_MINEROB_START_ACK, OnMineRobStart_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_MINEROB_FINISH_ACK, OnMineRobFinish_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_MINEROB_HISTORYGET_ACK, OnMineRobHistoryGet_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_MINEROB_CANDLEGET_ACK, OnMineRobCandleGet_ACK);
			// This block covers abyss list, start, finish and reset. Abyss explore is registered
			// later with its own handler.
			m_jevtMapper.Add ((int)NetProtocol.NP2_ABYSS_LIST_ACK, OnAbyssList_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_ABYSS_START_ACK, OnAbyssStart_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_ABYSS_FINISH_ACK, OnAbyssFinish_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_ABYSS_RESET_ACK, OnAbyssReset_ACK);
			// This block covers Lenus list, team set, rank and play purchase. Its record and
			// replay codes, including the this-week variants, are added near the end.
			m_jevtMapper.Add ((int)NetProtocol.NP2_LENUS_LIST_ACK, OnLenusList_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_LENUS_TEAM_SET_ACK, OnLenusTeamSet_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_LENUS_RANK_ACK, OnLenusRank_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_LENUS_PLAY_BUY_ACK, OnLenusPlayBuy_ACK);
			// This block covers attendance, shop, quest and event replies. NP2_RETURN_ATTEND_ACK,
			// further down, has its own handler distinct from OnAttend_ACK.
			m_jevtMapper.Add ((int)NetProtocol.NP2_ATTEND_ACK, OnAttend_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_SHOP_LIST_ACK, OnShopList_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_SHOP_BUY_ACK, OnShopBuy_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_QUEST_LIST_ACK, OnQuestList_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_QUEST_REWARD_ACK, OnQuestReward_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_EVENT_LIST_ACK, OnEventList_ACK);
			// Each purchase or sale reply in this run maps to exactly one handler. The shop
			// refresh purchase is kept apart from the shop buy code registered just above.
			m_jevtMapper.Add ((int)NetProtocol.NP2_ITEM_SELL_ACK, OnItemSell_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GOGI_BUY_ACK, OnGogiBuy_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GOLD_BUY_ACK, OnGoldBuy_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_ELITEDUNINIT_BUY_ACK, OnEliteDunInitBuy_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_SHOP_REFRESH_BUY_ACK, OnShopRefreshBuy_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_CHAPTER_REWARD_ACK, OnChapterReward_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_DIMENSION_PULL_ACK, OnDimensionPull_ACK);
			// NP2_GWAR_SKIRMISH_TEAM_SET_ACK maps to OnGWarTeamSet_ACK. The similarly named
			// NP2_GWAR_SKIRMISH_TEAMSET_ACK further down maps to OnGuildWarSkirmishTeamSet_ACK.
			// They are two distinct enum members with two handlers, so keep them apart when
			// editing either.
			m_jevtMapper.Add ((int)NetProtocol.NP2_GWAR_SKIRMISH_TEAM_SET_ACK, OnGWarTeamSet_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GWAR_DONATE_LIST_ACK, OnGWarDonateList_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GWAR_JOB_LIST_ACK, OnGWarJobList_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GWAR_JOB_CHANGE_ACK, OnGWarJobChange_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_ACCOUNT_SKILL_LEVELUP_ACK, OnAccountSkill_LevelUp_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_STORY_UPDATE_ACK, OnStory_Update_ACK);
			// Nickname creation here has a separate counterpart for server transfer,
			// NP2_SERVER_TRANSFER_ACCOUNT_NICK_CREATE_ACK, which is registered near the end with
			// its own handler.
			m_jevtMapper.Add ((int)NetProtocol.NP2_ACCOUNT_NICK_CREATE_ACK, OnAccountNickCreate_ACK);
			// Cubic and growth-pack charges register their start and finish codes separately. The
			// pack and period-pack charges below follow the same split, and period packs add an
			// open code.
			m_jevtMapper.Add ((int)NetProtocol.NP2_CHARGE_CUBIC_START_ACK, OnChargeCubicStart_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_CHARGE_CUBIC_FINISH_ACK, OnChargeCubicFinish_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_CHARGE_GROWTHPACK_START_ACK, OnChargeGrowthPackStart_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_CHARGE_GROWTHPACK_FINISH_ACK, OnChargeGrowthPackFinish_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_PREM_DIM_PULL_LIST_ACK, OnPremDimPullList_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_VIPPRODUCT_BUY_ACK, OnVIPProductBuy_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_CONSUME_ITEM_BUY_ACK, OnConsumeItemBuy_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_NOTICE_GET_ACK, OnNoticeGet_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_EVENT_CARNIVAL_ACK, OnEventCarnival_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_EVENT_REWARDRECIPT_ACK, OnEventRewardRecipt_ACK);
			// Account change, coupon entry, helper list, labyrinth sweep and account withdrawal
			// each get one handler. The labyrinth sweep goes to OnSweepLabyrinthFinish_ACK,
			// matching the sweep pattern above.
			m_jevtMapper.Add ((int)NetProtocol.NP2_ACCOUNT_CHANGE_ACK, OnAccountChange_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_COUPON_ENTER_ACK, OnCouponEnter_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_HELPER_LIST_ACK, OnHelperList_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_LABYRINTH_SWEEP_ACK, OnSweepLabyrinthFinish_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_ACCOUNT_WITHDRAW_ACK, OnAccountWithdraw_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_TOPBAR_NEW_CHECK_ACK, OnTopbarNewCheck_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_EVENT_READ_ACK, OnEventRead_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_MASTER_DELEGATE_ACK, OnGuildMasterDelegate_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_FRONT_AD_LIST_ACK, OnFrontADList_ACK);
			// The world boss codes go to handlers without the world prefix: OnBossList_ACK,
			// OnBossTeamSet_ACK and OnBossPlayBuy_ACK.
			m_jevtMapper.Add ((int)NetProtocol.NP2_WORLD_BOSS_LIST_ACK, OnBossList_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_WORLD_BOSS_TEAM_SET_ACK, OnBossTeamSet_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_WORLD_BOSS_BUY_PLAY_ACK, OnBossPlayBuy_ACK);
			// The training save and auto codes go to OnTraingingSave_ACK and OnTraingingAuto_ACK
			// as named. The training free-ticket code is registered later.
			m_jevtMapper.Add ((int)NetProtocol.NP2_TRAINING_ACK, OnTraining_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_TRAINING_STEP_UP_ACK, OnTrainingStepUp_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_TRAINING_SAVE_ACK, OnTraingingSave_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_TRAINING_AUTO_ACK, OnTraingingAuto_ACK);
			// Transcend, the costume codes, joker conversion and the guild gift send and receive
			// replies sit together in this block. Costume upgrade is registered further down.
			m_jevtMapper.Add ((int)NetProtocol.NP2_TRANSCEND_ACK, OnTranscend_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_COSTUME_BUY_ACK, OnCostumeBuy_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_COSTUME_CHANGE_ACK, OnCostumeChange_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_COSTUME_SELL_LIST_ACK, OnCostumeSellList_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_UNIT_JOKERCONVERSION_ACK, OnUnitJokerConversion_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_GIFT_SEND_ACK, OnGuildGiftSend_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_GIFT_RECEIVE_ACK, OnGuildGiftReceive_ACK);
			// The random box use, buy and list codes are spread across three separate lines of the
			// table rather than grouped together.
			m_jevtMapper.Add ((int)NetProtocol.NP2_RANDOM_BOX_USE_ACK, OnRandomBoxUse_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_MINEROB_REPLAYGET_ACK, OnMineRobReplayGet_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_CHARGE_PACK_START_ACK, OnChargePackStart_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_CHARGE_PACK_FINISH_ACK, OnChargePackFinish_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_CHARGE_PACK_NOSHOW_UPDATE_ACK, OnChargePackNoShowUpdate_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_RANDOM_BOX_BUY_ACK, OnRandomBoxBuy_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_ARENA_REPLAYGET_ACK, OnArenaReplayGet_ACK);
			// Tower entries separate the floor enter, start, finish and skip codes from the
			// tower-level enter, play purchase, reward, buff, rank and record codes. Later tower
			// lines add shop floor finish, helper employ and buff refresh.
			m_jevtMapper.Add ((int)NetProtocol.NP2_TOWER_FLOOR_ENTER_ACK, OnTower_Floor_Enter_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_TOWER_FLOOR_START_ACK, OnTower_Floor_Start_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_TOWER_FLOOR_FINISH_ACK, OnTower_Floor_Finish_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_TOWER_FLOOR_SKIP_ACK, OnTower_Floor_Skip_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_TOWER_BUY_PLAY_ACK, OnTower_PlayBuy_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_TOWER_ENTER_ACK, OnTower_Enter_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_TOWER_REWARD_OPEN_ACK, OnTower_Reward_Open_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_TOWER_BUFF_LIST_ACK, OnTower_Buff_List_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_TOWER_BUFF_BUY_ACK, OnTower_Buff_Buy_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_TOWER_RANK_ACK, OnTower_Rank_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_TOWER_MY_ALL_RECORD_ACK, OnTower_My_All_Record_ACK);
			// Guild gift list and receive-all are registered apart from the gift send and receive
			// codes above, each with its own handler.
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_GIFT_LIST_ACK, OnGuildGiftList_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_GIFT_RECEIVE_ALL_ACK, OnGuildGiftReceiveAll_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_SMELTING_STEP_UP_ACK, OnSmeltingStepUp_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_SMELTING_GRADE_UP_ACK, OnSmeltingGradeUp_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_TOWER_SHOP_FLOOR_FINISH_ACK, OnTower_Shop_Floor_Finish_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_TOWER_HELPER_EMPLOY_ACK, OnTower_Helper_Employ_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_TUTORIAL_COMPLETE_ACK, OnTutorial_Complete_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_RANDOM_BOX_LIST_ACK, OnRandomBoxList_ACK);
			// Lucky event roll and get, return attendance, guild rank and rank detail, abyss
			// explore and the two ALRAM read codes each map to a single handler.
			m_jevtMapper.Add ((int)NetProtocol.NP2_ROLL_LUCKYEVENT_ACK, OnRollLuckyEvent_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_LUCKYEVENT_GET_ACK, OnLuckyEventGet_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_RETURN_ATTEND_ACK, OnReturnAttend_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_RANK_ACK, OnGuildRank_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_RANK_DETAIL_ACK, OnGuildRankDetail_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_ABYSS_EXPLORE_ACK, OnAbyssExplore_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_ALRAM_ARENA_READ_ACK, OnAlramArenaRead_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_ALRAM_COSTUME_READ_ACK, OnAlramCostumeRead_ACK);
			// Letti arena uses its own list, start, finish, play purchase and rank handlers,
			// separate from the arena block above.
			m_jevtMapper.Add ((int)NetProtocol.NP2_LETTIARENA_LIST_ACK, OnLettiArena_List_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_LETTIARENA_START_ACK, OnLettiArena_Start_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_LETTIARENA_FINISH_ACK, OnLettiArena_Finish_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_LETTIARENA_BUY_PLAY_ACK, OnLettiArena_PlayBuy_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_LETTIARENA_RANK_ACK, OnLettiArena_Rank_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GWAR_SKIRMISH_TEAMSET_ACK, OnGuildWarSkirmishTeamSet_ACK);
			// Unit awakening registers its start, complete and give-up replies as three separate
			// entries.
			m_jevtMapper.Add ((int)NetProtocol.NP2_UNIT_AWAKEN_START_ACK, OnUnit_Awaken_Start_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_UNIT_AWAKEN_COMPLETE_ACK, OnUnit_Awaken_Complete_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_UNIT_AWAKEN_GIVEUP_ACK, OnUnit_Awaken_Giveup_ACK);
			// Hell dungeon codes follow the adventure and elite pattern: start, finish, a sweep
			// handled by OnSweepDunHellFinish_ACK, and an init purchase.
			m_jevtMapper.Add ((int)NetProtocol.NP2_DUN_HELL_START_ACK, OnDunHellStart_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_DUN_HELL_FINISH_ACK, OnDunHellFinish_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_DUN_HELL_SWEEP_ACK, OnSweepDunHellFinish_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_DUN_HELL_INIT_BUY_ACK, OnDunHellInitBuy_ACK);
			// Guild raid replies take ten consecutive entries. The play purchase code
			// NP2_GUILD_RAID_BUY_PLAY_ACK maps to OnGuildRaidBuyPlayCnt_ACK.
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_RAID_LIST_ACK, OnGuildRaidList_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_RAID_TEAM_SET_ACK, OnGuildRaidTeamSet_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_RAID_OPEN_ACK, OnGuildRaidOpen_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_RAID_DUN_ACK, OnGuildRaidDun_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_RAID_START_ACK, OnGuildRaidStart_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_RAID_FINISH_ACK, OnGuildRaidFinish_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_RAID_REWARD_LIST_ACK, OnGuildRaidRewardList_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_RAID_REWARD_RECEIPT_ACK, OnGuildRaidRewardReceipt_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_RAID_USERDAMAGE_LIST_ACK, OnGuildRaidUserDamageList_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_RAID_BUY_PLAY_ACK, OnGuildRaidBuyPlayCnt_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_COSTUME_UPGRADE_ACK, OnCostumeUpgrade_ACK);
			// This block covers spirit creation, growth and passive level-up. The spirit
			// active-setting code is registered a few lines later.
			m_jevtMapper.Add ((int)NetProtocol.NP2_SPIRIT_CREATE_ACK, OnSpiritCreate_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_SPIRIT_GROWTH_ACK, OnSpiritGrowth_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_SPIRIT_PASSIVE_LVUP_ACK, OnSpirit_PassiveLvup_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_NOTICE_LONG_ACK, OnGuildNoticeLong_ACK);
			// World raid donate, start, finish, rank, donate rank and play purchase take six
			// entries, with the purchase going to OnWorldRaidBuyPlayCnt_ACK.
			m_jevtMapper.Add ((int)NetProtocol.NP2_WORLD_RAID_DONATE_ACK, OnWorldRaidDonate_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_WORLD_RAID_START_ACK, OnWorldRaidStart_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_WORLD_RAID_FINISH_ACK, OnWorldRaidFinish_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_WORLD_RAID_RANK_ACK, OnWorldRaidRank_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_WORLD_RAID_DONATE_RANK_ACK, OnWorldRaidDonateRank_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_WORLD_RAID_BUY_PLAY_ACK, OnWorldRaidBuyPlayCnt_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_SPIRIT_ACTIVESETTING_ACK, OnSpiritActiveSetting_ACK);
			// Achievement list, reward and the client decision reply each get their own handler.
			m_jevtMapper.Add ((int)NetProtocol.NP2_ACHIEVE_LIST_ACK, OnAchieveList_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_ACHIEVE_REWARD_ACK, OnAchieveReward_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_ACHIEVE_CLIENT_DECISION_ACK, OnAchieve_ClientDecision_ACK);
			// The guild tribute codes cover the list, help request, help list, help cancel, the
			// tribute itself and two reward kinds, seven entries in all.
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_TRIBUTE_LIST_ACK, OnGuildTribute_List_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_TRIBUTE_HELP_REQUEST_ACK, OnGuildTribute_HelpRequest_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_TRIBUTE_HELP_LIST_ACK, OnGuildTribute_HelpList_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_TRIBUTE_HELP_CANCEL_ACK, OnGuildTribute_HelpCancel_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_TRIBUTE_ACK, OnGuildTribute_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_TRIBUTE_DAILYREWARD_ACK, OnGuildTribute_DailyReward_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_TRIBUTE_STACKREWARD_ACK, OnGuildTribute_StackReward_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_EQUIP_ENCHANT_LEVELUP_ACK, OnEquipEnchantLevelUp_ACK);
			// Lenus record and replay codes come in plain and this-week pairs, four entries
			// handled by four different methods.
			m_jevtMapper.Add ((int)NetProtocol.NP2_LENUS_RECORD_ACK, OnLenusRecord_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_LENUS_REPLAYGET_ACK, OnLenusReplayGet_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_LENUS_THIS_WEEK_RECORD_ACK, OnLenus_ThisWeek_Record_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_LENUS_THIS_WEEK_REPLAYGET_ACK, OnLenus_ThisWeek_ReplayGet_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_CHAT_VOICE_GET_ACK, OnChatVoiceGet_ACK);
			// The HELTANTDEF codes take nine consecutive entries, from the list through the
			// entered-user list.
			m_jevtMapper.Add ((int)NetProtocol.NP2_HELTANTDEF_LIST_ACK, OnHeltantDefList_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_HELTANTDEF_MOVE_ACK, OnHeltantDefMove_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_HELTANTDEF_COOLTIME_INIT_ACK, OnHeltantDefCooltimeInit_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_HELTANTDEF_START_ACK, OnHeltantDefStart_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_HELTANTDEF_FINISH_ACK, OnHeltantDefFinish_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_HELTANTDEF_RANK_ACK, OnHeltantDefRank_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_HELTANTDEF_REWARD_LIST_ACK, OnHeltantDefRewardList_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_HELTANTDEF_REWARD_RECEIPT_ACK, OnHeltantDefRewardReceipt_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_HELTANTDEF_ENTER_USER_LIST_ACK, OnHeltantDefEnterUserList_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_SUBMASTER_APPOINT_ACK, OnGuildSubMasterAppoint_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GUILD_SUBMASTER_CANCEL_ACK, OnGuildSubMasterCancel_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_RANKING_LIST_ACK, OnRankingList_ACK);
			// This block covers eternity forest list, start, finish and all-reward. Its grade
			// change code is registered a few lines below.
			m_jevtMapper.Add ((int)NetProtocol.NP2_ETERNITY_FOREST_LIST_ACK, OnEternityForestList_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_ETERNITY_FOREST_START_ACK, OnEternityForestStart_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_ETERNITY_FOREST_FINISH_ACK, OnEternityForestFinish_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_ETERNITY_FOREST_ALL_REWARD_ACK, OnEternityForestAllReward_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_TOWER_BUFF_REFRESH_ACK, OnTowerBuffRefresh_ACK);
			// Roulette point and pull, decompose, making and the training free ticket each map to
			// one handler.
			m_jevtMapper.Add ((int)NetProtocol.NP2_ROULETTE_ACCOUNT_POINT_ACK, OnRouletteAccountPoint_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_ROULETTE_PULL_ACK, OnRoulettePull_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_DECOMPOSE_ACK, OnDecompose_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_MAKING_ACK, OnMaking_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_TRAINING_FREETICKET_ACK, OnTrainingFreeTicket_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_ETERNITY_FOREST_GRADE_CHANGE_ACK, OnEternityForestGradeChange_ACK);
			// The three consume-item codes for equipment promotion, account level and ability each
			// have their own handler, separate from NP2_CONSUME_ITEM_BUY_ACK above.
			m_jevtMapper.Add ((int)NetProtocol.NP2_CONSUME_ITEM_EQUIP_PROMOTION_UP_ACK, OnConsumeItemEquipPromotionUp_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_CONSUME_ITEM_ACCOUNT_LV_UP_ACK, OnConsumeItemAccountLvUp_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_CONSUME_ITEM_ABILITY_UP_ACK, OnConsumeItemAbilityUp_ACK);
			// Another unit's info, the unit info open-state change and the contents on/off check
			// are registered here, each with a single handler.
			m_jevtMapper.Add ((int)NetProtocol.NP2_ANOTHER_UNIT_INFO_ACK, OnAnotherUnitInfo_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_UNIT_INFO_OPENSTATE_CHANGE_ACK, OnUnitInfoOpenStateChange_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_CONTENTS_ON_OFF_CHECK_ACK, OnContentsOnOffCheck_ACK);
			// Server transfer registers the list, the transfer itself and the transfer-time
			// nickname creation as three entries.
			m_jevtMapper.Add ((int)NetProtocol.NP2_SERVER_TRANSFER_LIST_ACK, OnServerTransferList_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_SERVER_TRANSFER_ACK, OnServerTransfer_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_SERVER_TRANSFER_ACCOUNT_NICK_CREATE_ACK, OnServerTransferAccountNickCreate_ACK);
			// Arena revenge start and info are registered here, apart from the main arena block
			// near the top.
			m_jevtMapper.Add ((int)NetProtocol.NP2_ARENA_REVENGE_START_ACK, OnArenaRevengeStart_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_ARENA_REVENGE_INFO_ACK, OnArenaRevengeInfo_ACK);
			// GF365 join and its Lenus finish code each have a handler of their own.
			m_jevtMapper.Add ((int)NetProtocol.NP2_GF365_JOIN_ACK, OnGF365_Join_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_GF365_LENUS_FINISH_ACK, OnGF365_Lenus_Finish_ACK);
			// The Facebook friend list and linkage codes are interleaved with the friend gift
			// send, friend gift receive and friend unit info codes.
			m_jevtMapper.Add ((int)NetProtocol.NP2_FACEBOOK_FRIEND_LIST_ACK, OnFacebookFriend_List_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_FRIEND_GIFT_SEND_ACK, OnFriendGiftSend_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_FRIEND_GIFT_RECEIVE_ACK, OnFriendGiftReceive_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_FACEBOOK_LINKAGE_ACK, OnFacebook_Linkage_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_FRIEND_UNIT_INFO_ACK, OnFriendUnitInfo_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_CHOICE_REWARD_ACK, OnChoiceReward_ACK);
			// Period packs add an open reply on top of the start and finish pair that the other
			// charge flows use.
			m_jevtMapper.Add ((int)NetProtocol.NP2_CHARGE_PERIOD_PACK_START_ACK, OnChargePeriodPackStart_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_CHARGE_PERIOD_PACK_FINISH_ACK, OnChargePeriodPackFinish_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_CHARGE_PERIOD_PACK_OPEN_ACK, OnChargePeriodPackOpen_ACK);
			// The review reward and the two micro-charge event codes close the table.
			m_jevtMapper.Add ((int)NetProtocol.NP2_REVIEW_REWARD_ACK, OnReviewReward_ACK);
			m_jevtMapper.Add ((int)NetProtocol.NP2_MICRO_CHARGE_EVENT_GET_ACK, OnMicroChargeEventGet_ACK);
			// This is the last entry. Any NetProtocol ACK member not listed above has no handler
			// registered by this method.
			m_jevtMapper.Add ((int)NetProtocol.NP2_ROLL_MICRO_CHARGE_EVENT_ACK, OnRollMicroChargeEvent_ACK);
		}
	}
}
