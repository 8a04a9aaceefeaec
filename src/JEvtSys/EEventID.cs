/*
 * Gives every event identifier in the program one int value, with all of them held in a single
 * enum and laid out in numeric bands. An implicitly numbered block runs upward from 0, right after
 * the eDefault value of -1. Bands that start at 5000, 10000, 15000, 20000, 25000, 30000, 35000 and
 * 40000 follow it, and eEventMAX closes the list. Many identifiers form _REQ/_ACK pairs that sit
 * side by side, and _NOT members mostly stand alone. The enum holds no state and has no methods:
 * each name's number is its whole contract, so no two members share a value and any code that
 * stores or compares the numbers depends on members keeping their place.
 */
namespace JEvtSys
{
    /// <summary>
    /// No base type is declared, so the underlying type is int. Casting any int to EEventID
    /// succeeds even when no member has that value, so Enum.IsDefined is the way to check a number
    /// that came from outside. ToString on such a value gives the digits instead of a name.
    /// Enum.GetValues orders members by unsigned magnitude, which puts eDefault (-1) after
    /// eEventMAX rather than first. The bands leave wide gaps; for example, no member has a value
    /// from 525 to 4999.
    /// </summary>
    public enum EEventID
    {
        //! Package ID
        eDefault = -1,
        /// <summary>
        /// This is the first member after eDefault, so it takes 0, and each later line in the block
        /// adds one: eAccountLogin_ACK is 1 and eDeviceConfirm_REQ is 2. Because 0 is the default
        /// for any enum, an unset EEventID field or default(EEventID) equals eAccountLogin_REQ, not
        /// eDefault. Code that needs an "unset" marker must assign eDefault explicitly.
        /// </summary>
        eAccountLogin_REQ,
        /// <summary>
        /// Inserting, removing or reordering a member anywhere in this block shifts the value of
        /// every member after it, up to eRollMicroChargeEvent_ACK. That changes the numbers any
        /// other code relies on. Adding new members at the end of the block is the only change that
        /// leaves all earlier values as they are.
        /// </summary>
        eAccountLogin_ACK,
        eDeviceConfirm_REQ,
        eDeviceConfirm_ACK,
        /// <summary>
        /// Here each _REQ sits directly before its _ACK, so while that pairing holds, the _ACK
        /// value is the _REQ value plus one. For example, eDunAdvStart_REQ is 4 and
        /// eDunAdvStart_ACK is 5, and eDunAdvFinish_REQ continues at 6.
        /// </summary>
        eDunAdvStart_REQ,
        eDunAdvStart_ACK,
        eDunAdvFinish_REQ,
        eDunAdvFinish_ACK,
        eUnitExpPotion_REQ,
        eUnitExpPotion_ACK,
        eEquipItemLvUp_REQ,
        eEquipItemLvUp_ACK,
        eEquipItemLvUpMax_REQ,
        eEquipItemLvUpMax_ACK,
        eEquipItemLvUpMaxFull_REQ,
        eEquipItemLvUpMaxFull_ACK,
        eDunEliteStart_REQ,
        eDunEliteStart_ACK,
        eDunEliteFinish_REQ,
        eDunEliteFinish_ACK,
        eItemCompose_REQ,
        eItemCompose_ACK,
        eUnitCreate_REQ,
        eUnitCreate_ACK,
        eUnitGrowth_REQ,
        eUnitGrowth_ACK,
        eSweepDunAdvFinish_REQ,
        eSweepDunAdvFinish_ACK,
        eUnitPromotion_REQ,
        eUnitPromotion_ACK,
        eLabyrinthStart_REQ,
        eLabyrinthStart_ACK,
        eLabyrinthFinish_REQ,
        eLabyrinthFinish_ACK,
        eLabyrinthBuffGet_REQ,
        eLabyrinthBuffGet_ACK,
        eLabyrinthDunFinish_REQ,
        eLabyrinthDunFinish_ACK,
        eLabyrinthGiveup_REQ,
        eLabyrinthGiveup_ACK,
        eEquipPromotion_REQ,
        eEquipPromotion_ACK,
        /// <summary>
        /// Counting from eAccountLogin_REQ at 0, this is the forty-third entry, so it equals 42 and
        /// eArenaList_ACK equals 43. Any member's value in this block can be found the same way, by
        /// counting the entries above it.
        /// </summary>
        eArenaList_REQ,
        eArenaList_ACK,
        eArenaTeamSet_REQ,
        eArenaTeamSet_ACK,
        /// <summary>
        /// No arithmetic links a member here to its log counterpart in the 5000 band.
        /// eArenaStart_REQ is 46, while eLogArenaStart_NOT is fixed at 5017. A lookup between the
        /// two needs an explicit mapping, not an offset.
        /// </summary>
        eArenaStart_REQ,
        eArenaStart_ACK,
        eArenaFinish_REQ,
        eArenaFinish_ACK,
        eArenaRecord_REQ,
        eArenaRecord_ACK,
        eArenaRefresh_REQ,
        eArenaRefresh_ACK,
        eArenaPlayBuy_REQ,
        eArenaPlayBuy_ACK,
        eArenaCooltimeBuy_REQ,
        eArenaCooltimeBuy_ACK,
        eDynamicDataUpdate_REQ,
        eDynamicDataUpdate_ACK,
        eSkill_LevelUp_REQ,
        eSkill_LevelUp_ACK,
        eSkillPointBuy_REQ,
        eSkillPointBuy_ACK,
        eSweepDunEliteFinish_REQ,
        eSweepDunEliteFinish_ACK,
        ePostList_REQ,
        ePostList_ACK,
        ePostDetail_REQ,
        ePostDetail_ACK,
        ePostListReceipt_REQ,
        ePostListReceipt_ACK,
        eArenaRank_REQ,
        eArenaRank_ACK,
        eArenaTeamSwap_REQ,
        eArenaTeamSwap_ACK,
        eGuildCreate_REQ,
        eGuildCreate_ACK,
        eGuildList_REQ,
        eGuildList_ACK,
        eGuildWithdrawal_REQ,
        eGuildWithdrawal_ACK,
        eGuildKick_REQ,
        eGuildKick_ACK,
        eGuildDisperse_REQ,
        eGuildDisperse_ACK,
        eGuildDonate_REQ,
        eGuildDonate_ACK,
        eGuildNotice_REQ,
        eGuildNotice_ACK,
        eGuildLvUp_REQ,
        eGuildLvUp_ACK,
        eGuildGongbangLvUp_REQ,
        eGuildGongbangLvUp_ACK,
        eGuildGongbangSkillLvUp_REQ,
        eGuildGongbangSkillLvUp_ACK,
        eGuildMailSend_REQ,
        eGuildMailSend_ACK,
        eGuildSkillIdxSel_REQ,
        eGuildSkillIdxSel_ACK,
        eGuildJoinStateChange_REQ,
        eGuildJoinStateChange_ACK,
        eGuildJoinReq_REQ,
        eGuildJoinReq_ACK,
        eGuildJoinMasterList_REQ,
        eGuildJoinMasterList_ACK,
        eGuildJoinAccept_REQ,
        eGuildJoinAccept_ACK,
        eGuildJoinReject_REQ,
        eGuildJoinReject_ACK,
        eGuildSearch_REQ,
        eGuildSearch_ACK,
        eMineGatherChangeUnit_REQ,
        eMineGatherChangeUnit_ACK,
        eMineGatherStateGet_REQ,
        eMineGatherStateGet_ACK,
        eMineGatherDelete_REQ,
        eMineGatherDelete_ACK,
        eMineGatherHarvest_REQ,
        eMineGatherHarvest_ACK,
        eLeaderUnitChange_REQ,
        eLeaderUnitChange_ACK,
        eAbyssList_REQ,
        eAbyssList_ACK,
        eAbyssStart_REQ,
        eAbyssStart_ACK,
        eAbyssFinish_REQ,
        eAbyssFinish_ACK,
        eAbyssReset_REQ,
        eAbyssReset_ACK,
        eMineRobSearch_REQ,
        eMineRobSearch_ACK,
        eMineRobStart_REQ,
        eMineRobStart_ACK,
        eMineRobFinish_REQ,
        eMineRobFinish_ACK,
        eMineRobHistoryGet_REQ,
        eMineRobHistoryGet_ACK,
        eMineRobCandleGet_REQ,
        eMineRobCandleGet_ACK,
        eLenusList_REQ,
        eLenusList_ACK,
        eLenusTeamSet_REQ,
        eLenusTeamSet_ACK,
        eLenusSearch_REQ,
        eLenusSearch_ACK,
        eLenusRank_REQ,
        eLenusRank_ACK,
        eLenusFinish_REQ,
        eLenusFinish_ACK,
        eLenusPlayBuy_REQ,
        eLenusPlayBuy_ACK,
        eQuestList_REQ,
        eQuestList_ACK,
        eQuestReward_REQ,
        eQuestReward_ACK,
        eShopList_REQ,
        eShopList_ACK,
        eShopBuy_REQ,
        eShopBuy_ACK,
        eAttend_REQ,
        eAttend_ACK,
        eEventList_REQ,
        eEventList_ACK,
        eItemSell_REQ,
        eItemSell_ACK,
        eGogiBuy_REQ,
        eGogiBuy_ACK,
        eGoldBuy_REQ,
        eGoldBuy_ACK,
        eEliteDunInitBuy_REQ,
        eEliteDunInitBuy_ACK,
        eShopRefreshBuy_REQ,
        eShopRefreshBuy_ACK,
        eChapterReward_REQ,
        eChapterReward_ACK,
        eDimensionPull_REQ,
        eDimensionPull_ACK,
        eGWarTeamSet_REQ,
        eGWarTeamSet_ACK,
        eGWarDonateList_REQ,
        eGWarDonateList_ACK,
        eGWarJobList_REQ,
        eGWarJobList_ACK,
        eGWarJobChange_REQ,
        eGWarJobChange_ACK,
        eStory_Update_REQ,
        eStory_Update_ACK,
        eAccountSkill_LevelUp_REQ,
        eAccountSkill_LevelUp_ACK,
        eAccountNickCreate_REQ,
        eAccountNickCreate_ACK,
        eChargeCubicStart_REQ,
        eChargeCubicStart_ACK,
        eChargeCubicFinish_REQ,
        eChargeCubicFinish_ACK,
        eChargeGrowthPackStart_REQ,
        eChargeGrowthPackStart_ACK,
        eChargeGrowthPackFinish_REQ,
        eChargeGrowthPackFinish_ACK,
        ePremDimPullList_REQ,
        ePremDimPullList_ACK,
        eVIPProductBuy_REQ,
        eVIPProductBuy_ACK,
        eConsumeItemBuy_REQ,
        eConsumeItemBuy_ACK,
        eNoticeGet_REQ,
        eNoticeGet_ACK,
        eEventCarnival_REQ,
        eEventCarnival_ACK,
        eEventRewardRecipt_REQ,
        eEventRewardRecipt_ACK,
        eAccountChange_REQ,
        eAccountChange_ACK,
        eCouponEnter_REQ,
        eCouponEnter_ACK,
        eHelperList_REQ,
        eHelperList_ACK,
        eSweepLabyrinthFinish_REQ,
        eSweepLabyrinthFinish_ACK,
        eAccountWithdraw_REQ,
        eAccountWithdraw_ACK,
        eTopbarNewCheck_REQ,
        eTopbarNewCheck_ACK,
        eEventRead_REQ,
        eEventRead_ACK,
        eGuildMasterDelegate_REQ,
        eGuildMasterDelegate_ACK,
        eBossList_REQ,
        eBossList_ACK,
        eFrontADList_REQ,
        eFrontADList_ACK,
        eBossTeamSet_REQ,
        eBossTeamSet_ACK,
        eTraining_REQ,
        eTraining_ACK,
        eTrainingStepUp_REQ,
        eTrainingStepUp_ACK,
        /// <summary>
        /// Members must be used exactly as they are spelled. Enum.Parse is case-sensitive by
        /// default and matches the name as written, so eTraingingSave_REQ (value 238) is found only
        /// under that spelling. The same spelling appears in eLogTraingingSave_NOT and
        /// eLogTraingingAuto_NOT.
        /// </summary>
        eTraingingSave_REQ,
        eTraingingSave_ACK,
        eTraingingAuto_REQ,
        eTraingingAuto_ACK,
        eBossPlayBuy_REQ,
        eBossPlayBuy_ACK,
        eTranscend_REQ,
        eTranscend_ACK,
        eCostumeBuy_REQ,
        eCostumeBuy_ACK,
        eCostumeChange_REQ,
        eCostumeChange_ACK,
        eCostumeSellList_REQ,
        eCostumeSellList_ACK,
        eUnitJokerConversion_REQ,
        eUnitJokerConversion_ACK,
        /// <summary>
        /// Members are not grouped by feature. eGuildGiftSend_REQ is 254, while eGuildGiftList_REQ
        /// further down is 292, so no single numeric range picks out all events of one feature.
        /// </summary>
        eGuildGiftSend_REQ,
        eGuildGiftSend_ACK,
        eGuildGiftReceive_REQ,
        eGuildGiftReceive_ACK,
        eMineRobReplayGet_REQ,
        eMineRobReplayGet_ACK,
        eRandomBoxUse_REQ,
        eRandomBoxUse_ACK,
        eChargePackStart_REQ,
        eChargePackStart_ACK,
        eChargePackFinish_REQ,
        eChargePackFinish_ACK,
        eChargePackNoShowUpdate_REQ,
        eChargePackNoShowUpdate_ACK,
        eRandomBoxBuy_REQ,
        eRandomBoxBuy_ACK,
        eArenaReplayGet_REQ,
        eArenaReplayGet_ACK,
        eTower_Floor_Enter_REQ,
        eTower_Floor_Enter_ACK,
        eTower_Floor_Start_REQ,
        eTower_Floor_Start_ACK,
        eTower_Floor_Finish_REQ,
        eTower_Floor_Finish_ACK,
        eTower_Floor_Skip_REQ,
        eTower_Floor_Skip_ACK,
        eTower_PlayBuy_REQ,
        eTower_PlayBuy_ACK,
        eTower_Enter_REQ,
        eTower_Enter_ACK,
        eTower_Reward_Open_REQ,
        eTower_Reward_Open_ACK,
        eTower_Buff_List_REQ,
        eTower_Buff_List_ACK,
        eTower_Buff_Buy_REQ,
        eTower_Buff_Buy_ACK,
        eTower_Rank_REQ,
        eTower_Rank_ACK,
        /// <summary>
        /// eGuildGiftList_REQ takes 292 and eGuildGiftReceiveAll_REQ takes 294. Both come from
        /// their position below the earlier gift members, not from anything in their names.
        /// </summary>
        eGuildGiftList_REQ,
        eGuildGiftList_ACK,
        eGuildGiftReceiveAll_REQ,
        eGuildGiftReceiveAll_ACK,
        eSmeltingStepUp_REQ,
        eSmeltingStepUp_ACK,
        eSmeltingGradeUp_REQ,
        eSmeltingGradeUp_ACK,
        eTower_My_All_Record_REQ,
        eTower_My_All_Record_ACK,
        eTower_Shop_Floor_Finish_REQ,
        eTower_Shop_Floor_Finish_ACK,
        eTower_Helper_Employ_REQ,
        eTower_Helper_Employ_ACK,
        eTutorial_Complete_REQ,
        eTutorial_Complete_ACK,
        eRandomBoxList_REQ,
        eRandomBoxList_ACK,
        eRollLuckyEvent_REQ,
        eRollLuckyEvent_ACK,
        eLuckyEventGet_REQ,
        eLuckyEventGet_ACK,
        eReturnAttend_REQ,
        eReturnAttend_ACK,
        eGuildRank_REQ,
        eGuildRank_ACK,
        eGuildRankDetail_REQ,
        eGuildRankDetail_ACK,
        eAbyssExplore_REQ,
        eAbyssExplore_ACK,
        eAlramArenaRead_REQ,
        eAlramArenaRead_ACK,
        eAlramCostumeRead_REQ,
        eAlramCostumeRead_ACK,
        eLettiArena_List_REQ,
        eLettiArena_List_ACK,
        eLettiArena_Start_REQ,
        eLettiArena_Start_ACK,
        eLettiArena_Finish_REQ,
        eLettiArena_Finish_ACK,
        eLettiArena_PlayBuy_REQ,
        eLettiArena_PlayBuy_ACK,
        eLettiArena_Rank_REQ,
        eLettiArena_Rank_ACK,
        eGuildWarSkirmishTeamSet_REQ,
        eGuildWarSkirmishTeamSet_ACK,
        eUnit_Awaken_Start_REQ,
        eUnit_Awaken_Start_ACK,
        eUnit_Awaken_Complete_REQ,
        eUnit_Awaken_Complete_ACK,
        eUnit_Awaken_Giveup_REQ,
        eUnit_Awaken_Giveup_ACK,
        eDunHellStart_REQ,
        eDunHellStart_ACK,
        eDunHellFinish_REQ,
        eDunHellFinish_ACK,
        eSweepDunHellFinish_REQ,
        eSweepDunHellFinish_ACK,
        eDunHellInitBuy_REQ,
        eDunHellInitBuy_ACK,
        eGuildRaidList_REQ,
        eGuildRaidList_ACK,
        eGuildRaidTeamSet_REQ,
        eGuildRaidTeamSet_ACK,
        eGuildRaidOpen_REQ,
        eGuildRaidOpen_ACK,
        eGuildRaidDun_REQ,
        eGuildRaidDun_ACK,
        eGuildRaidStart_REQ,
        eGuildRaidStart_ACK,
        eGuildRaidFinish_REQ,
        eGuildRaidFinish_ACK,
        eGuildRaidRewardList_REQ,
        eGuildRaidRewardList_ACK,
        eGuildRaidRewardReceipt_REQ,
        eGuildRaidRewardReceipt_ACK,
        eGuildRaidUserDamageList_REQ,
        eGuildRaidUserDamageList_ACK,
        eGuildRaidBuyPlayCnt_REQ,
        eGuildRaidBuyPlayCnt_ACK,
        eCostumeUpgrade_REQ,
        eCostumeUpgrade_ACK,
        eAchieveList_REQ,
        eAchieveList_ACK,
        eAchieveReward_REQ,
        eAchieveReward_ACK,
        eSpiritCreate_REQ,
        eSpiritCreate_ACK,
        eSpiritGrowth_REQ,
        eSpiritGrowth_ACK,
        eSpirit_PassiveLvup_REQ,
        eSpirit_PassiveLvup_ACK,
        eAchieve_ClientDecision_REQ,
        eAchieve_ClientDecision_ACK,
        eWorldRaidDonate_REQ,
        eWorldRaidDonate_ACK,
        eWorldRaidStart_REQ,
        eWorldRaidStart_ACK,
        eWorldRaidFinish_REQ,
        eWorldRaidFinish_ACK,
        eWorldRaidRank_REQ,
        eWorldRaidRank_ACK,
        eWorldRaidDonateRank_REQ,
        eWorldRaidDonateRank_ACK,
        eWorldRaidBuyPlayCnt_REQ,
        eWorldRaidBuyPlayCnt_ACK,
        eGuildNoticeLong_REQ,
        eGuildNoticeLong_ACK,
        eSpiritActiveSetting_REQ,
        eSpiritActiveSetting_ACK,
        eGuildTribute_List_REQ,
        eGuildTribute_List_ACK,
        eGuildTribute_HelpRequest_REQ,
        eGuildTribute_HelpRequest_ACK,
        eGuildTribute_HelpList_REQ,
        eGuildTribute_HelpList_ACK,
        eGuildTribute_HelpCancel_REQ,
        eGuildTribute_HelpCancel_ACK,
        eGuildTribute_REQ,
        eGuildTribute_ACK,
        eGuildTribute_DailyReward_REQ,
        eGuildTribute_DailyReward_ACK,
        eGuildTribute_StackReward_REQ,
        eGuildTribute_StackReward_ACK,
        eEquipEnchantLevelUp_REQ,
        eEquipEnchantLevelUp_ACK,
        eHeltantDefList_REQ,
        eHeltantDefList_ACK,
        eHeltantDefMove_REQ,
        eHeltantDefMove_ACK,
        eHeltantDefCooltimeInit_REQ,
        eHeltantDefCooltimeInit_ACK,
        eHeltantDefStart_REQ,
        eHeltantDefStart_ACK,
        eHeltantDefFinish_REQ,
        eHeltantDefFinish_ACK,
        eLenusRecord_REQ,
        eLenusRecord_ACK,
        eLenusReplayGet_REQ,
        eLenusReplayGet_ACK,
        eLenus_ThisWeek_Record_REQ,
        eLenus_ThisWeek_Record_ACK,
        eLenus_ThisWeek_ReplayGet_REQ,
        eLenus_ThisWeek_ReplayGet_ACK,
        eChatVoiceGet_REQ,
        eChatVoiceGet_ACK,
        eHeltantDefRank_REQ,
        eHeltantDefRank_ACK,
        eHeltantDefRewardList_REQ,
        eHeltantDefRewardList_ACK,
        eHeltantDefRewardReceipt_REQ,
        eHeltantDefRewardReceipt_ACK,
        eHeltantDefEnterUserList_REQ,
        eHeltantDefEnterUserList_ACK,
        /// <summary>
        /// eUnitLowerJokerConversion_REQ has no _ACK member next to it. It takes 446, and
        /// eGuildSubMasterAppoint_REQ on the next line takes 447. Above this point every _REQ in
        /// the block is even and every _ACK odd; from here on that parity is reversed. Code must
        /// therefore not infer whether a member is a _REQ or an _ACK from whether its value is
        /// even.
        /// </summary>
        eUnitLowerJokerConversion_REQ,
        /// <summary>
        /// Value 447. From here every _REQ in the rest of the block is odd: eRankingList_REQ is 451
        /// and eRollMicroChargeEvent_REQ is 523.
        /// </summary>
        eGuildSubMasterAppoint_REQ,
        eGuildSubMasterAppoint_ACK,
        eGuildSubMasterCancel_REQ,
        eGuildSubMasterCancel_ACK,
        eRankingList_REQ,
        eRankingList_ACK,
        eEternityForestList_REQ,
        eEternityForestList_ACK,
        eEternityForestStart_REQ,
        eEternityForestStart_ACK,
        eEternityForestFinish_REQ,
        eEternityForestFinish_ACK,
        eEternityForestAllReward_REQ,
        eEternityForestAllReward_ACK,
        eTower_Buff_Refresh_REQ,
        eTower_Buff_Refresh_ACK,
        eRouletteAccountPoint_REQ,
        eRouletteAccountPoint_ACK,
        eRoulettePull_REQ,
        eRoulettePull_ACK,
        eDecompose_REQ,
        eDecompose_ACK,
        eMaking_REQ,
        eMaking_ACK,
        eTrainingFreeTicket_REQ,
        eTrainingFreeTicket_ACK,
        eEternityForestGradeChange_REQ,
        eEternityForestGradeChange_ACK,
        eConsumeItemEquipPromotionUp_REQ,
        eConsumeItemEquipPromotionUp_ACK,
        eConsumeItemAccountLvUp_REQ,
        eConsumeItemAccountLvUp_ACK,
        eConsumeItemAbilityUp_REQ,
        eConsumeItemAbilityUp_ACK,
        eAnotherUnitInfo_REQ,
        eAnotherUnitInfo_ACK,
        eUnitInfoOpenStateChange_REQ,
        eUnitInfoOpenStateChange_ACK,
        eContentsOnOffCheck_REQ,
        eContentsOnOffCheck_ACK,
        eServerTransferList_REQ,
        eServerTransferList_ACK,
        eServerTransfer_REQ,
        eServerTransfer_ACK,
        eServerTransferAccountNickCreate_REQ,
        eServerTransferAccountNickCreate_ACK,
        eArenaRevengeStart_REQ,
        eArenaRevengeStart_ACK,
        eArenaRevengeInfo_REQ,
        eArenaRevengeInfo_ACK,
        eGF365_Join_REQ,
        eGF365_Join_ACK,
        eGF365_Lenus_Finish_REQ,
        eGF365_Lenus_Finish_ACK,
        eFacebookFriend_List_REQ,
        eFacebookFriend_List_ACK,
        eFriendGiftSend_REQ,
        eFriendGiftSend_ACK,
        eFriendGiftReceive_REQ,
        eFriendGiftReceive_ACK,
        eFacebook_Linkage_REQ,
        eFacebook_Linkage_ACK,
        eFriendUnitInfo_REQ,
        eFriendUnitInfo_ACK,
        eChoiceReward_REQ,
        eChoiceReward_ACK,
        eChargePeriodPackStart_REQ,
        eChargePeriodPackStart_ACK,
        eChargePeriodPackFinish_REQ,
        eChargePeriodPackFinish_ACK,
        eChargePeriodPackOpen_REQ,
        eChargePeriodPackOpen_ACK,
        eReviewReward_REQ,
        eReviewReward_ACK,
        eMicroChargeEventGet_REQ,
        eMicroChargeEventGet_ACK,
        eRollMicroChargeEvent_REQ,
        /// <summary>
        /// This is the last member of the implicit block, and it equals 524. Values 525 to 4999 are
        /// free before the log band starts. The compiler does not reject duplicate enum values, so
        /// if the block grew past 4999 two names would silently share one number.
        /// </summary>
        eRollMicroChargeEvent_ACK,

        //! Log ID
        eLogAccountConnect_NOT = 5000,
        /// <summary>
        /// Every log member has an explicit value, one higher than the member before, running
        /// without gaps from 5000 to 5170. Moving lines here changes no values. A new member does
        /// not get a number automatically unless it is written last in the band, and the next free
        /// value is 5171.
        /// </summary>
        eLogAccountLvUP_NOT = 5001,
        eLogDunStart_NOT = 5002,
        eLogDunFinish_NOT = 5003,
        eLogPayItem_NOT = 5004,
        eLogPayUnit_NOT = 5005,
        eLogPayMoney_NOT = 5006,
        eLogUnitExpPotion_NOT = 5007,
        eLogEquipItemLvUP_NOT = 5008,
        eLogEliteStart_NOT = 5009,
        eLogEliteFinish_NOT = 5010,
        eLogItemCompose_NOT = 5011,
        eLogUnitCreate_NOT = 5012,
        eLogUnitGrowth_NOT = 5013,
        eLogDunSweep_NOT = 5014,
        eLogEliteSweep_NOT = 5015,
        eLogArenaTeamSet_NOT = 5016,
        eLogArenaStart_NOT = 5017,
        eLogArenaFinish_NOT = 5018,
        eLogTopRankRenew_NOT = 5019,
        eLogBuyPlayCount_NOT = 5020,
        eLogBuyCooltime_NOT = 5021,
        eLogUnitPromotion_NOT = 5022,
        eLogEquipPromotion_NOT = 5023,
        eLogLabyrinthStart_NOT = 5024,
        eLogLabyrinthFinish_NOT = 5025,
        eLogLabyrinthDunFinish_NOT = 5026,
        eLogLabyrinthGiveup_NOT = 5027,
        eLogSkillLvUP_NOT = 5028,
        eLogSkillPointBuy_NOT = 5029,
        eLogPostReceipt_NOT = 5030,
        eLogRestPointAdd_NOT = 5031,
        /// <summary>
        /// Log values follow their own order, not the order of the package block. For example,
        /// eLogGuild_NOT is 5032 and eLogGuildDonate_NOT is 5033, while the matching package
        /// members eGuildCreate_REQ and eGuildDonate_REQ are 76 and 86.
        /// </summary>
        eLogGuild_NOT = 5032,
        eLogGuildDonate_NOT = 5033,
        eLogGuildGongbang_NOT = 5034,
        eLogMineChangeUnit_NOT = 5035,
        eLogMineHarvest_NOT = 5036,
        eLogMineRobStart_NOT = 5037,
        eLogMineRobFinish_NOT = 5038,
        eLogLeaderUnitChange_NOT = 5039,
        eLogAbyssStart_NOT = 5040,
        eLogAbyssFinish_NOT = 5041,
        eLogAbyssReset_NOT = 5042,
        eLogLenusTeamSet_NOT = 5043,
        eLogShopBuy_NOT = 5044,
        eLogShopRefreshBuy_NOT = 5045,
        eLogAttend_NOT = 5046,
        eLogItemSell_NOT = 5047,
        eLogBuyMoney_NOT = 5048,
        eLogEliteEnterInitBuy_NOT = 5049,
        eLogChapterReward_NOT = 5050,
        eLogAccountSkillLvUp_NOT = 5051,
        eLogDimensionPull_NOT = 5052,
        eLogQuestReward_NOT = 5053,
        eLogItemDelete_NOT = 5054,
        eLogCubicCharge_NOT = 5055,
        eLogGWarMatchApply_NOT = 5056,
        eLogGWarMatchOK_NOT = 5057,
        eLogGWarMatchCancel_NOT = 5058,
        eLogGWarBuffDonate_NOT = 5059,
        eLogGWarJoin_NOT = 5060,
        eLogGWarFinish_NOT = 5061,
        eLogGWarStart_NOT = 5062,
        eLogGWarLeave_NOT = 5063,
        eLogGWarSkillCast_NOT = 5064,
        eLogGWarPVPFinish_NOT = 5065,
        eLogP2PPVPMatchStart_NOT = 5066,
        eLogP2PPVPFinish_NOT = 5067,
        eLogP2PPVPStat_NOT = 5068,
        eLogGWarP2PStat_NOT = 5069,
        eLogCashCubic_NOT = 5070,
        eLogLabyrinthSweep_NOT = 5071,
        eLogVIPProductBuy_NOT = 5072,
        eLogConsumeItemBuy_NOT = 5073,
        eLogEventRewardRecipt_NOT = 5074,
        eLogGWarTeamSet_NOT = 5075,
        eLogGWarJobChange_NOT = 5076,
        eLogAccountChange_NOT = 5077,
        eLogCouponEnter_NOT = 5078,
        eLogAccountWithdraw_NOT = 5079,
        eLogTraining_NOT = 5080,
        eLogTrainingStepUp_NOT = 5081,
        eLogTraingingSave_NOT = 5082,
        eLogTraingingAuto_NOT = 5083,
        eLogBossTeamSet_NOT = 5084,
        eLogBossLeave_NOT = 5085,
        eLogBossMatch_NOT = 5086,
        eLogBossRaidStart_NOT = 5087,
        eLogBossRaidFinish_NOT = 5088,
        eLogBossRaidRevival_NOT = 5089,
        eLogBossRaidLoadingFinish_NOT = 5090,
        /// <summary>
        /// eLogTranscend_NOT keeps its written value, 5091, even though it sits between boss raid
        /// log members. In this band the explicit number, not the line's position, decides the
        /// value.
        /// </summary>
        eLogTranscend_NOT = 5091,
        eLogBossRaidDie_NOT = 5092,
        eLogCostumeBuy_NOT = 5093,
        eLogCostumeChange_NOT = 5094,
        eLogUnitJokerConversion_NOT = 5095,
        eLogGuildGiftSend_NOT = 5096,
        eLogRandomBoxUse_NOT = 5097,
        eLogRandomBoxBuy_NOT = 5098,
        eLogP2PPVPLoadingFinish_NOT = 5099,
        eLogGWarPVPLoadingFinish_NOT = 5100,
        eLogGWarMove_NOT = 5101,
        eLogSmeltingStepUp_NOT = 5102,
        eLogSmeltingGradeUp_NOT = 5103,
        eLogP2PPVPSelectFinish_NOT = 5104,
        eLogTowerStart_NOT = 5105,
        eLogTowerFinish_NOT = 5106,
        eLogTowerRewardOpen_NOT = 5107,
        eLogTowerBuffBuy_NOT = 5108,
        eLogBossP2PStat_NOT = 5109,
        eLogP2PPVPLeave_NOT = 5110,
        eLogLuckyEventRoll_NOT = 5111,
        eLogLettiArenaStart_NOT = 5112,
        eLogLettiArenaFinish_NOT = 5113,
        eLogGWarSkirmishStart_NOT = 5114,
        eLogGWarSkirmishFinish_NOT = 5115,
        eLogUnitAwakenStart_NOT = 5116,
        eLogUnitAwakenComplete_NOT = 5117,
        eLogUnitAwakenGiveup_NOT = 5118,
        eLogDunHellStart_NOT = 5119,
        eLogDunHellFinish_NOT = 5120,
        eLogDunHellSweep_NOT = 5121,
        eLogDunHellEnterInitBuy_NOT = 5122,
        eLogAchieveReward_NOT = 5123,
        eLogGuildRaidOpen_NOT = 5124,
        eLogGuildRaidStart_NOT = 5125,
        eLogGuildRaidFinish_NOT = 5126,
        eLogGuildRaidRewardReceipt_NOT = 5127,
        eLogGuildRaidPlayCntBuy_NOT = 5128,
        eLogCostumeUpgrade_NOT = 5129,
        eLogSpiritCreate_NOT = 5130,
        eLogSpiritGrowth_NOT = 5131,
        eLogSpiritPassiveLvUP_NOT = 5132,
        eLogSpiritActiveSetting_NOT = 5133,
        eLogWorldRaidPlayCntBuy_NOT = 5134,
        eLogWorldRaidFinish_NOT = 5135,
        eLogWorldRaidStart_NOT = 5136,
        eLogWorldRaidDonate_NOT = 5137,
        eLogGuildTributeUpdate_NOT = 5138,
        eLogGuildTributeHelpRequest_NOT = 5139,
        eLogGuildTributeHelpCancel_NOT = 5140,
        eLogGuildTribute_NOT = 5141,
        eLogGuildTributeDailyReward_NOT = 5142,
        eLogGuildTributeStackReward_NOT = 5143,
        eLogEquipEnchantLevelUp_NOT = 5144,
        eLogHeltantDefMove_NOT = 5145,
        eLogHeltantDefCooltimeInit_NOT = 5146,
        eLogHeltantDefStart_NOT = 5147,
        eLogHeltantDefFinish_NOT = 5148,
        eLogHeltantDefRewardReceipt_NOT = 5149,
        eLogEternityForestStart_NOT = 5150,
        eLogEternityForestFinish_NOT = 5151,
        eLogEternityForestAllReward_NOT = 5152,
        eLogTowerBuffRefresh_NOT = 5153,
        eLogRoulettePull_NOT = 5154,
        eLogTrainingFreeTicket_NOT = 5155,
        eLogEternityForestGradeChange_NOT = 5156,
        eLogConsumeItemEquipPromotionUp_NOT = 5157,
        eLogConsumeItemAccountLvUp_NOT = 5158,
        eLogConsumeItemAbilityUp_NOT = 5159,
        eLogDecompose_NOT = 5160,
        eLogMaking_NOT = 5161,
        eLogServerTransfer_NOT = 5162,
        eLogGF365Score_NOT = 5163,
        eLogChoiceRewardUse_NOT = 5164,
        eLogCubicChargeFirst_NOT = 5165,
        eLogChargePeriodOpen_NOT = 5166,
        eLogFriendGiftSend_NOT = 5167,
        eLogFriendGiftReceive_NOT = 5168,
        eLogReviewReward_NOT = 5169,
        /// <summary>
        /// This is the highest log value, 5170. The band can grow to 9999 before it would reach the
        /// 10000 band below.
        /// </summary>
        eLogMicroChargeEventRoll_NOT = 5170,

        //! Proud Call Back _ NOT
		eEIT_USER_DELETE_NOT = 10000,
        /// <summary>
        /// Fixed at 10001, right after the 10000 of the member above. These two are the only
        /// members in the 10000 band.
        /// </summary>
        eHeartBeat_NOT = 10001,

        // Chat Server
        eCHS_Login_REQ = 15000,
        eCHS_Login_ACK = 15001,
        /// <summary>
        /// From here the chat server band returns to implicit numbering. eCHS_Leave_NOT becomes
        /// 15002, and each later line adds one, ending with eCHS_PVPFriendMatch_NOT at 15034. As in
        /// the first block, inserting a line here moves every later chat value.
        /// </summary>
        eCHS_Leave_NOT,
        eCHS_Chat_REQ,
        eCHS_Chat_ACK,
        eCHS_ChatGuild_REQ,
        eCHS_ChatGuild_ACK,
        /// <summary>
        /// eCHS_GuildJoin_REQ counts to 15007 and its _ACK to 15008. The guild pairs after it keep
        /// that step of two until eCHS_ChatOperNotice_ACK at 15020.
        /// </summary>
        eCHS_GuildJoin_REQ,
        eCHS_GuildJoin_ACK,          //!< guild join accept message
        eCHS_GuildJoinAccept_REQ,
        eCHS_GuildJoinAccept_ACK,    //!< guild join accept answer
        eCHS_GuildWithdrawal_REQ,
        eCHS_GuildWithdrawal_ACK,    //!< guild withdrawal answer
        eCHS_GuildKick_REQ,
        eCHS_GuildKick_ACK,          //!< guild kick answer
        eCHS_GuildDisperse_REQ,
        eCHS_GuildDisperse_ACK,      //!< guild disperse answer
        eCHS_ChatChannelChange_REQ,
        eCHS_ChatChannelChange_ACK,
        eCHS_ChatOperNotice_REQ,
        eCHS_ChatOperNotice_ACK,
        /// <summary>
        /// eCHS_CCU_NOT (15021) and eCHS_TEST (15022) are single entries between pairs. Because of
        /// them, the pairs after them start on an odd number: eCHS_GuildChatReadUpdate_REQ is
        /// 15023.
        /// </summary>
        eCHS_CCU_NOT,
        eCHS_TEST,
        eCHS_GuildChatReadUpdate_REQ, //!< 길드 채팅 읽음 갱신 요청
        eCHS_GuildChatReadUpdate_ACK, //!< 길드 채팅 읽은넘버 갱신 응답
        eCHS_UserNotice_REQ,          //!< 유저 노티 가져오기 요청
        eCHS_UserNotice_ACK,          //!< 유저 노티 가져오기 응답
        eCHS_UserNotice_MaxUID_REQ,		//!< 유저 마지막 메시지 UID 요청
        eCHS_UserNotice_MaxUID_ACK,		//!< 유저 마지막 메시지 UID 응답
        /// <summary>
        /// eCHS_Chat_Link_REQ (15029) and eCHS_ChatGuild_Link_REQ (15030) have no matching _ACK
        /// members, and eCHS_ChatAchieve_ACK (15031) has no _REQ. Pairing by adjacent values does
        /// not hold in this part of the band.
        /// </summary>
        eCHS_Chat_Link_REQ,
        eCHS_ChatGuild_Link_REQ,
        eCHS_ChatAchieve_ACK,			//!< 챗채널로 날라가는 업적 종류 
        eCHS_PVPFriendMatch_REQ,		//!< PVP친구에게 대진표 요청
        eCHS_PVPFriendMatch_ACK,		//!< PVP친구에게 대진표 준것을 응답
        eCHS_PVPFriendMatch_NOT,		//!< PVP친구에게 대전 초대장을 보낸다

        //! P2P Server
        eP2P_PVPMatchStart_REQ = 20000,
        /// <summary>
        /// Every member of the P2P band is written with its explicit value, running without gaps
        /// from 20000 to 20025. None of them depends on its neighbour, so reordering lines here
        /// changes no numbers.
        /// </summary>
        eP2P_PVPMatchStart_ACK = 20001,
        eP2P_PVPLeave_REQ = 20002,
        eP2P_PVPLeave_ACK = 20003,
        eP2P_PVPFinish_REQ = 20004,
        eP2P_PVPFinish_ACK = 20005,
        /// <summary>
        /// A single _NOT at 20006 comes before the eP2P_PVP_BotInfo pair, so that pair lands on
        /// 20007 and 20008. In this band the _REQ members are odd there instead of even.
        /// </summary>
        eP2P_PVP_TestJoin_NOT = 20006,
        eP2P_PVP_BotInfo_REQ = 20007,
        eP2P_PVP_BotInfo_ACK = 20008,
        eP2P_PVPBotFinish_NOT = 20009,
        eP2P_User_P2PStat_NOT = 20010,
        eP2P_PVPLoading_Finish_NOT = 20011,
        eP2P_PVP_StrangeWin_NOT = 20012,
        eP2P_HB_User_Join_NOT = 20013,
        eP2P_HB_User_Leave_NOT = 20014,
        eP2P_PVPUnitSelect_Finish_NOT = 20015,
        /// <summary>
        /// Seven single members from 20009 to 20015 come before this pair.
        /// eP2P_PVPFriendMatchStart_REQ therefore lands on the even 20016, and
        /// eP2P_PVPFriendFinish_REQ on 20018.
        /// </summary>
        eP2P_PVPFriendMatchStart_REQ = 20016,	//!< 친구 대결 서버들어가기 REQ
        eP2P_PVPFriendMatchStart_ACK = 20017,	//!< 친구 대결 서버들어가기 ACK
        eP2P_PVPFriendFinish_REQ = 20018,  		//!< 친구 대결 결과 보고 REQ
        eP2P_PVPFriendFinish_ACK = 20019,       //!< 친구 대결 결과 보고 ACK
        eP2P_HB_PVPLoading_Finish_NOT = 20020,	//!< 하트비트 전용 대기
        eP2P_HB_Pause_NOT = 20021,				//!< 하트비트 전용 강제 정지
        eP2P_HB_Resume_NOT = 20022,				//!< 하트비트 전용 강제 정지 해제
        eP2P_PVP_Host_Change_NOT = 20023,		//!< P2P 서버 PVP 중 호스트 변경 
        eP2P_PVP_Replay_Save_NOT = 20024,		//!< P2P 서버 PVP 리플레이 저장 NOT
        /// <summary>
        /// This is the last P2P value, 20025. The next free number in the band is 20026, far below
        /// the 25000 band.
        /// </summary>
        eP2P_PVP_ThisWeek_Insert_NOT = 20025,	//!< P2P 서버 DB 적재열에 이번주 랭킹 추가

        //! GuildWar Server
        eGWS_Leave_NOT = 25000,
        /// <summary>
        /// eGWS_Leave_NOT takes 25000 ahead of the login pair. Because of that, each _REQ up to
        /// eGWS_ToolUpdate_REQ is odd and its _ACK even: eGWS_Login_REQ is 25001, eGWS_Login_ACK is
        /// 25002, and eGWS_Ping_REQ is 25039.
        /// </summary>
        eGWS_Login_REQ = 25001,
        eGWS_Login_ACK = 25002,
        eGWS_MatchListGet_REQ = 25003,
        eGWS_MatchListGet_ACK = 25004,
        eGWS_GuildListGet_REQ = 25005,
        eGWS_GuildListGet_ACK = 25006,
        eGWS_MatchApply_REQ = 25007,
        eGWS_MatchApply_ACK = 25008,
        eGWS_MatchOK_REQ = 25009,
        eGWS_MatchOK_ACK = 25010,
        eGWS_BuffDonate_REQ = 25011,
        eGWS_BuffDonate_ACK = 25012,
        eGWS_WarListGet_REQ = 25013,
        eGWS_WarListGet_ACK = 25014,
        eGWS_MatchCancel_REQ = 25015,
        eGWS_MatchCancel_ACK = 25016,
        eGWS_WarJoin_REQ = 25017,
        eGWS_WarJoin_ACK = 25018,
        eGWS_WarMove_REQ = 25019,
        eGWS_WarMove_ACK = 25020,
        eGWS_PVPFinish_REQ = 25021,
        eGWS_PVPFinish_ACK = 25022,
        eGWS_SkillMagicEye_REQ = 25023,
        eGWS_SkillMagicEye_ACK = 25024,
        eGWS_SkillMeteo_REQ = 25025,
        eGWS_SkillMeteo_ACK = 25026,
        eGWS_WarLeave_REQ = 25027,
        eGWS_WarLeave_ACK = 25028,
        eGWS_WarFinish_REQ = 25029,
        eGWS_WarFinish_ACK = 25030,
        eGWS_WarStart_REQ = 25031,
        eGWS_WarStart_ACK = 25032,
        eGWS_ToolCheck_REQ = 25033,
        eGWS_ToolCheck_ACK = 25034,
        eGWS_SoldierHPRecovery_REQ = 25035,
        eGWS_SoldierHPRecovery_ACK = 25036,
        eGWS_ScoutHeist_REQ = 25037,
        eGWS_ScoutHeist_ACK = 25038,
        eGWS_Ping_REQ = 25039,
        eGWS_Ping_ACK = 25040,
        eGWS_User_History_REQ = 25041,
        eGWS_User_History_ACK = 25042,
        eGWS_ToolUpdate_REQ = 25043,
        eGWS_ToolUpdate_ACK = 25044,
        eGWS_User_P2PStat_NOT = 25045,
        eGWS_PVPLoadingFinish_NOT = 25046,
        eGWS_HB_User_Join_NOT = 25047,
        eGWS_HB_User_Leave_NOT = 25048,
        /// <summary>
        /// Five single members from 25045 to 25049 end with eGWS_Tick, which has none of the _REQ,
        /// _ACK or _NOT suffixes. After them, eGWS_UnitSelect_REQ lands on the even 25050 and the
        /// pairs that follow keep an even _REQ.
        /// </summary>
        eGWS_Tick = 25049,
        eGWS_UnitSelect_REQ = 25050,
        eGWS_UnitSelect_ACK = 25051,
        /// <summary>
        /// These members belong to the 25000 band by value, even though their names lack the eGWS_
        /// prefix. A band is defined by number, so code that sorts events by prefix would miss
        /// them, while a range check from 25000 to 25087 includes them.
        /// </summary>
        eGuildInitDateGet_REQ = 25052,		//!< 길드 이니시에이션 데이터 취득 REQ //GWS
        eGuildInitDateGet_ACK = 25053,		//!< 길드 이니시에이션 데이터 취득 ACK //GWS
        eGuildInitDateUpdate_REQ = 25054,	//!< 길드 이니시에이션 데이터 저장 REQ //GWS
        eGuildInitDateUpdate_ACK = 25055,	//!< 길드 이니시에이션 데이터 저장 ACK //GWS
        eGuildRankUserBattleScore_REQ = 25056,	//!< 길드 랭크 유저 점수 갱신 REQ //GWS
        eGuildRankUserBattleScore_ACK = 25057,	//!< 길드 랭크 유저 점수 갱신 ACK //GWS
        eGuildRankUpdate_REQ = 25058,	//!< 길드 랭킹 갱신 REQ
        eGuildRankUpdate_ACK = 25059,	//!< 길드 랭킹 갱신 ACK
        eGWS_MatchListRankGet_REQ = 25060,	//!< 순위 로비 리스트 REQ
        eGWS_MatchListRankGet_ACK = 25061,	//!< 순위 로비 리스트 ACK
        eGuildRankReward_REQ = 25062,                //!< 랭크 보상 REQ
        eGuildRankReward_ACK = 25063,                //!< 랭크 보상 ACK
        eGuildRankLastSeasonUpdate_REQ = 25064,		//!< 랭크 매칭 마지막 시즌 갱신 REQ
        eGuildRankLastSeasonUpdate_ACK = 25065,		//!< 랭크 매칭 마지막 시즌 갱신 ACK
        eGWS_StatusBoard_REQ = 25066,		//!< 스테이터스 보드 REQ
        eGWS_StatusBoard_ACK = 25067,		//!< 스테이터스 보드 ACK
        eGWarSkirmishEnemyList_REQ = 25068,	//!< 길드 교류전 적군 정보 REQ
        eGWarSkirmishEnemyList_ACK = 25069,	//!< 길드 교류전 적군 정보 ACK
        eGWarSkirmishStart_REQ = 25070,     //!< 길드 교류전 전투 시작 REQ
        eGWarSkirmishStart_ACK = 25071,     //!< 길드 교류전 전투 시작 ACK
        eGWarSkirmishFinish_REQ = 25072,     //!< 길드 교류전 전투 종료 REQ
        eGWarSkirmishFinish_ACK = 25073,     //!< 길드 교류전 전투 종료 ACK
        eGWarSkirmishEnemyFinish_REQ = 25074,    //!< 길드 교류전 적군 종료 REQ
        eGWarSkirmishEnemyFinish_ACK = 25075,    //!< 길드 교류전 적군 종료 ACK
        eGWarSkirmishRecord_REQ = 25076,     //!< 길드 교류전 전체 정보 가져오기 REQ
        eGWarSkirmishRecord_ACK = 25077,     //!< 길드 교류전 전체 정보 가져오기 ACK
        eGWarSkirmishJoinCheck_REQ = 25078,  //!< 길드 교류전 전투 진입시 체크 REQ
        eGWarSkirmishJoinCheck_ACK = 25079,  //!< 길드 교류전 전투 진입시 체크 ACK
        eGWarSkirmishEnemyRecord_REQ = 25080,//!< 길드 교류전 적군 전체 정보 가져오기 REQ
        eGWarSkirmishEnemyRecord_ACK = 25081,//!< 길드 교류전 적군 전체 정보 가져오기 ACK
        eGWarSkirmishReplayGet_REQ = 25082,  //!< 길드 교류전 재생할 리플레이 받기 REQ
        eGWarSkirmishReplayGet_ACK = 25083,  //!< 길드 교류전 재생할 리플레이 받기 ACK
        /// <summary>
        /// eGWarAllChat_NOT is a single member at 25084. It shifts the parity once more, so
        /// eGWS_SkillKnockback_REQ is odd at 25085 and its _ACK is even at 25086.
        /// </summary>
        eGWarAllChat_NOT = 25084,			//!< 길드전 전체 채팅 공지
        eGWS_SkillKnockback_REQ = 25085,			//!< 길드전 넉 백기 스킬 사용
        eGWS_SkillKnockback_ACK = 25086,
        /// <summary>
        /// This is the last value in this band, 25087, so the next free number is 25088.
        /// </summary>
        eGWS_WarMismatch_Reward_NOT = 25087,

        //! Charging Call Back _ NOT
        eCB_Login_NOT = 30000,
        /// <summary>
        /// Implicit numbering again: this member is 30001, eCB_Google_AccessToken_REQ is 30002, its
        /// _ACK is 30003, and eCB_Account_Change_NOT ends the band at 30004.
        /// </summary>
        eCB_Create_Nick_NOT,
        eCB_Google_AccessToken_REQ,
        eCB_Google_AccessToken_ACK,
        eCB_Account_Change_NOT,
        
        // BOSS Server
        eBOSS_Leave_NOT = 35000,            //!< 보스 레이드 나가기 NOT
        /// <summary>
        /// Explicit values from 35001 to 35013 follow eBOSS_Leave_NOT at 35000, with pairs up to
        /// 35008 and single _NOT members after them. The eBoss_ members are capitalised differently
        /// from the eBOSS_ ones, and C# names are case-sensitive, so each must be spelled exactly
        /// as shown.
        /// </summary>
        eBOSS_MatchStart_REQ = 35001,       //!< 보스 레이드 매칭 시작 REQ
        eBOSS_MatchStart_ACK = 35002,       //!< 보스 레이드 매칭 시작 ACK
        eBOSS_RaidStart_REQ = 35003,        //!< 보스 레이드 전투 시작 REQ
        eBOSS_RaidStart_ACK = 35004,        //!< 보스 레이드 전투 시작 ACK
        eBOSS_RaidFinish_REQ = 35005,       //!< 보스 레이드 전투 종료 REQ
        eBOSS_RaidFinish_ACK = 35006,       //!< 보스 레이드 전투 종료 ACK
        eBOSS_RaidRevival_REQ = 35007,      //!< 보스 레이드 자원하기 REQ
        eBOSS_RaidRevival_ACK = 35008,      //!< 보스 레이드 자원하기 ACK
        eBOSS_RaidLoadingFinish_NOT = 35009,//!< 보스 레이드 로딩 끝 NOT
        /// <summary>
        /// From this member to 35013 the band has only single _NOT members, five in all. The next
        /// free number in the band is 35014.
        /// </summary>
        eBoss_RaidDie_NOT = 35010,          //!< 보스 레이드 체력 0 NOT
        eBoss_RaidFPS_NOT = 35011,          //!< 보스 레이드 FPS 체크
        eBoss_HB_User_Join_NOT = 35012,     //!< 보스 하트비트 입장
        eBoss_HB_User_Leave_NOT = 35013,    //!< 보스 하트비트 퇴장
        
        //! Developing Server
        eTrans_Login_NOT = 40000,
        /// <summary>
        /// Takes 40001 implicitly, the highest value of any member before eEventMAX. eEventMAX is
        /// written as 40002 rather than derived. It is one past the last value only while this
        /// member stays last, because a member added after this line without a value would also get
        /// 40002. Since values are sparse, eEventMAX bounds the values, not the number of members.
        /// </summary>
        eTrans_Create_Nick_NOT,

        //!< MAX 나와선 안되는 값.
        eEventMAX = 40002
    };
}
