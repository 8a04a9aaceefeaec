/*
 * Maps each request event ID to the ID of the reply that answers it, so code holding a request can
 * find which acknowledgement belongs to it. The static constructor fills one shared dictionary the
 * first time the class is touched, and GetAckID reads that same dictionary on every call. Every
 * key added is a _REQ member, so looking up an _ACK ID, or any ID never added, yields
 * EEventID.eDefault. Some requests share one reply ID, so the table works in one direction only: a
 * reply cannot be turned back into a single request from it.
 */
using System.Collections.Generic;

namespace JEvtSys
{
    /// <summary>
    /// Holds no instance state. The dictionary below is its only data, and every caller in the
    /// process shares it.
    /// </summary>
    public static class JEventAck
    {
        /// <summary>
        /// Public and writable, so code elsewhere can read the whole table, or add and replace
        /// entries after construction. GetAckID sees such changes because it reads this same
        /// instance each time. Keys are unique by Dictionary rules, but values are not: the
        /// link-chat and lower joker conversion entries near the end reuse reply IDs that earlier
        /// requests already map to.
        /// </summary>
        public static Dictionary<EEventID, EEventID> m_dicEventPair;

        /// <summary>
        /// The runtime runs this once, before the first access to m_dicEventPair or GetAckID, and
        /// lets only one thread run it. If any Add here throws, the type fails to initialize, and
        /// every later use of JEventAck throws TypeInitializationException, not just the first one.
        /// A single bad entry therefore disables all reply lookups for the life of the process.
        /// </summary>
        static JEventAck()
        {

            // Created before any Add so the calls below have a target. It uses the default
            // equality for the enum, which compares underlying numeric values. Two differently
            // named EEventID members that share a value would therefore count as the same key, and
            // the second Add would throw.
            m_dicEventPair = new Dictionary<EEventID, EEventID>();

            // Dictionary.Add throws ArgumentException when the key is already present, whereas the
            // indexer setter would silently overwrite the earlier pairing. With Add, a repeated
            // request ID fails loudly at type initialization instead of quietly replacing a
            // mapping. Insertion order has no effect on lookups, so the blocks and blank lines in
            // this constructor only group entries for reading.
            m_dicEventPair.Add(EEventID.eAccountLogin_REQ, EEventID.eAccountLogin_ACK);
            m_dicEventPair.Add(EEventID.eDunAdvStart_REQ, EEventID.eDunAdvStart_ACK);
            m_dicEventPair.Add(EEventID.eDunAdvFinish_REQ, EEventID.eDunAdvFinish_ACK);
            // Each line pairs one request with its reply by name, for example eUnitExpPotion_REQ
            // with eUnitExpPotion_ACK. GetAckID returns the right-hand value exactly as written,
            // so a wrong right-hand member would be handed to callers unchecked.
            m_dicEventPair.Add(EEventID.eUnitExpPotion_REQ, EEventID.eUnitExpPotion_ACK);
            m_dicEventPair.Add(EEventID.eEquipItemLvUp_REQ, EEventID.eEquipItemLvUp_ACK);
            m_dicEventPair.Add(EEventID.eEquipItemLvUpMax_REQ, EEventID.eEquipItemLvUpMax_ACK);
            m_dicEventPair.Add(EEventID.eEquipItemLvUpMaxFull_REQ, EEventID.eEquipItemLvUpMaxFull_ACK);
            m_dicEventPair.Add(EEventID.eDunEliteStart_REQ, EEventID.eDunEliteStart_ACK);
            m_dicEventPair.Add(EEventID.eDunEliteFinish_REQ, EEventID.eDunEliteFinish_ACK);
            m_dicEventPair.Add(EEventID.eItemCompose_REQ, EEventID.eItemCompose_ACK);
            m_dicEventPair.Add(EEventID.eUnitCreate_REQ, EEventID.eUnitCreate_ACK);
            m_dicEventPair.Add(EEventID.eUnitGrowth_REQ, EEventID.eUnitGrowth_ACK);
            m_dicEventPair.Add(EEventID.eSweepDunAdvFinish_REQ, EEventID.eSweepDunAdvFinish_ACK);
            m_dicEventPair.Add(EEventID.eUnitPromotion_REQ, EEventID.eUnitPromotion_ACK);
            m_dicEventPair.Add(EEventID.eLabyrinthStart_REQ, EEventID.eLabyrinthStart_ACK);
            m_dicEventPair.Add(EEventID.eEquipPromotion_REQ, EEventID.eEquipPromotion_ACK);

            // Arena pairs. eArenaRank, eArenaTeamSwap, eArenaReplayGet and the revenge pairs are
            // added further down, so check the whole constructor before adding an arena ID,
            // because a repeated key throws.
            m_dicEventPair.Add(EEventID.eArenaList_REQ, EEventID.eArenaList_ACK);
            m_dicEventPair.Add(EEventID.eArenaTeamSet_REQ, EEventID.eArenaTeamSet_ACK);
            m_dicEventPair.Add(EEventID.eArenaStart_REQ, EEventID.eArenaStart_ACK);
            m_dicEventPair.Add(EEventID.eArenaFinish_REQ, EEventID.eArenaFinish_ACK);
            m_dicEventPair.Add(EEventID.eArenaRecord_REQ, EEventID.eArenaRecord_ACK);
            m_dicEventPair.Add(EEventID.eArenaRefresh_REQ, EEventID.eArenaRefresh_ACK);
            m_dicEventPair.Add(EEventID.eArenaPlayBuy_REQ, EEventID.eArenaPlayBuy_ACK);
            m_dicEventPair.Add(EEventID.eArenaCooltimeBuy_REQ, EEventID.eArenaCooltimeBuy_ACK);
            // eDynamicDataUpdate sits among the arena pairs. Only the key-value pair matters to a
            // lookup; where a line sits does not.
            m_dicEventPair.Add(EEventID.eDynamicDataUpdate_REQ, EEventID.eDynamicDataUpdate_ACK);
            m_dicEventPair.Add(EEventID.eLabyrinthFinish_REQ, EEventID.eLabyrinthFinish_ACK);
            m_dicEventPair.Add(EEventID.eLabyrinthBuffGet_REQ, EEventID.eLabyrinthBuffGet_ACK);
            m_dicEventPair.Add(EEventID.eLabyrinthDunFinish_REQ, EEventID.eLabyrinthDunFinish_ACK);
            m_dicEventPair.Add(EEventID.eSkill_LevelUp_REQ, EEventID.eSkill_LevelUp_ACK);
            m_dicEventPair.Add(EEventID.eSkillPointBuy_REQ, EEventID.eSkillPointBuy_ACK);

            m_dicEventPair.Add(EEventID.eLabyrinthGiveup_REQ, EEventID.eLabyrinthGiveup_ACK);

            // The sweep pairs are spread across the constructor: eSweepDunAdvFinish above,
            // eSweepDunEliteFinish here, and eSweepLabyrinthFinish and eSweepDunHellFinish later.
            // Each has its own key and its own reply.
            m_dicEventPair.Add(EEventID.eSweepDunEliteFinish_REQ, EEventID.eSweepDunEliteFinish_ACK);
            m_dicEventPair.Add(EEventID.ePostList_REQ, EEventID.ePostList_ACK);
            m_dicEventPair.Add(EEventID.ePostDetail_REQ, EEventID.ePostDetail_ACK);
            m_dicEventPair.Add(EEventID.ePostListReceipt_REQ, EEventID.ePostListReceipt_ACK);

            m_dicEventPair.Add(EEventID.eArenaRank_REQ, EEventID.eArenaRank_ACK);
            m_dicEventPair.Add(EEventID.eArenaTeamSwap_REQ, EEventID.eArenaTeamSwap_ACK);

            // Guild pairs. More guild requests (master delegate, gifts, rank, raid, tribute,
            // sub-master, long notice) are added in later blocks, so a new guild ID must be
            // checked against the whole constructor before it is added.
            m_dicEventPair.Add(EEventID.eGuildCreate_REQ, EEventID.eGuildCreate_ACK);
            m_dicEventPair.Add(EEventID.eGuildList_REQ, EEventID.eGuildList_ACK);

            m_dicEventPair.Add(EEventID.eGuildWithdrawal_REQ, EEventID.eGuildWithdrawal_ACK);
            m_dicEventPair.Add(EEventID.eGuildKick_REQ, EEventID.eGuildKick_ACK);
            m_dicEventPair.Add(EEventID.eGuildDisperse_REQ, EEventID.eGuildDisperse_ACK);
            m_dicEventPair.Add(EEventID.eGuildDonate_REQ, EEventID.eGuildDonate_ACK);
            m_dicEventPair.Add(EEventID.eGuildNotice_REQ, EEventID.eGuildNotice_ACK);
            m_dicEventPair.Add(EEventID.eGuildLvUp_REQ, EEventID.eGuildLvUp_ACK);
            m_dicEventPair.Add(EEventID.eGuildGongbangLvUp_REQ, EEventID.eGuildGongbangLvUp_ACK);
            m_dicEventPair.Add(EEventID.eGuildGongbangSkillLvUp_REQ, EEventID.eGuildGongbangSkillLvUp_ACK);
            m_dicEventPair.Add(EEventID.eGuildMailSend_REQ, EEventID.eGuildMailSend_ACK);
            m_dicEventPair.Add(EEventID.eGuildSkillIdxSel_REQ, EEventID.eGuildSkillIdxSel_ACK);
            m_dicEventPair.Add(EEventID.eGuildJoinStateChange_REQ, EEventID.eGuildJoinStateChange_ACK);
            m_dicEventPair.Add(EEventID.eGuildJoinReq_REQ, EEventID.eGuildJoinReq_ACK);
            m_dicEventPair.Add(EEventID.eGuildJoinMasterList_REQ, EEventID.eGuildJoinMasterList_ACK);
            m_dicEventPair.Add(EEventID.eGuildJoinAccept_REQ, EEventID.eGuildJoinAccept_ACK);
            m_dicEventPair.Add(EEventID.eGuildJoinReject_REQ, EEventID.eGuildJoinReject_ACK);
            m_dicEventPair.Add(EEventID.eGuildSearch_REQ, EEventID.eGuildSearch_ACK);

            // eLeaderUnitChange sits between mine gather entries. Its reply is still looked up
            // only by its own key, independent of its neighbours.
            m_dicEventPair.Add(EEventID.eMineGatherChangeUnit_REQ, EEventID.eMineGatherChangeUnit_ACK);
            m_dicEventPair.Add(EEventID.eLeaderUnitChange_REQ, EEventID.eLeaderUnitChange_ACK);

            m_dicEventPair.Add(EEventID.eMineGatherStateGet_REQ, EEventID.eMineGatherStateGet_ACK);
            m_dicEventPair.Add(EEventID.eMineGatherDelete_REQ, EEventID.eMineGatherDelete_ACK);
            m_dicEventPair.Add(EEventID.eMineGatherHarvest_REQ, EEventID.eMineGatherHarvest_ACK);

            // Abyss pairs. eAbyssExplore is added much later and gets its own reply, distinct from
            // the four here.
            m_dicEventPair.Add(EEventID.eAbyssList_REQ, EEventID.eAbyssList_ACK);
            m_dicEventPair.Add(EEventID.eAbyssStart_REQ, EEventID.eAbyssStart_ACK);
            m_dicEventPair.Add(EEventID.eAbyssFinish_REQ, EEventID.eAbyssFinish_ACK);
            m_dicEventPair.Add(EEventID.eAbyssReset_REQ, EEventID.eAbyssReset_ACK);

            // Mine rob pairs. eMineRobReplayGet is added in a later block, so this block alone
            // does not list every mine rob request.
            m_dicEventPair.Add(EEventID.eMineRobSearch_REQ, EEventID.eMineRobSearch_ACK);
            m_dicEventPair.Add(EEventID.eMineRobStart_REQ, EEventID.eMineRobStart_ACK);
            m_dicEventPair.Add(EEventID.eMineRobFinish_REQ, EEventID.eMineRobFinish_ACK);
            m_dicEventPair.Add(EEventID.eMineRobHistoryGet_REQ, EEventID.eMineRobHistoryGet_ACK);
            m_dicEventPair.Add(EEventID.eMineRobCandleGet_REQ, EEventID.eMineRobCandleGet_ACK);

            // Lenus pairs. eLenusRecord, eLenusReplayGet and the _ThisWeek_ pairs come later, as
            // does eGF365_Lenus_Finish, which is a separate key with its own reply.
            m_dicEventPair.Add(EEventID.eLenusList_REQ, EEventID.eLenusList_ACK);
            m_dicEventPair.Add(EEventID.eLenusTeamSet_REQ, EEventID.eLenusTeamSet_ACK);
            m_dicEventPair.Add(EEventID.eLenusSearch_REQ, EEventID.eLenusSearch_ACK);
            m_dicEventPair.Add(EEventID.eLenusRank_REQ, EEventID.eLenusRank_ACK);
            m_dicEventPair.Add(EEventID.eLenusFinish_REQ, EEventID.eLenusFinish_ACK);
            m_dicEventPair.Add(EEventID.eLenusPlayBuy_REQ, EEventID.eLenusPlayBuy_ACK);

            // P2P entries here, together with eP2P_PVPLeave, eP2P_PVPFinish, eP2P_PVP_BotInfo and
            // the friend-match pairs further down, all follow the same REQ-to-ACK pattern. Any
            // event ID not added as a key, including every _ACK ID, gets eDefault from GetAckID.
            m_dicEventPair.Add(EEventID.eP2P_PVPMatchStart_REQ, EEventID.eP2P_PVPMatchStart_ACK);

            m_dicEventPair.Add(EEventID.eQuestList_REQ, EEventID.eQuestList_ACK);
            m_dicEventPair.Add(EEventID.eQuestReward_REQ, EEventID.eQuestReward_ACK);

            // Shop pairs. The various _Buy requests below (gold, elite dungeon init, shop refresh,
            // and later consume item and VIP product) are each separate keys with their own
            // replies.
            m_dicEventPair.Add(EEventID.eShopList_REQ, EEventID.eShopList_ACK);
            m_dicEventPair.Add(EEventID.eShopBuy_REQ, EEventID.eShopBuy_ACK);
            m_dicEventPair.Add(EEventID.eP2P_PVPLeave_REQ, EEventID.eP2P_PVPLeave_ACK);
            m_dicEventPair.Add(EEventID.eP2P_PVPFinish_REQ, EEventID.eP2P_PVPFinish_ACK);

            m_dicEventPair.Add(EEventID.eP2P_PVP_BotInfo_REQ, EEventID.eP2P_PVP_BotInfo_ACK);

            // This block mixes unrelated requests. None depends on another, and each Add only has
            // to keep its key unique.
            m_dicEventPair.Add(EEventID.eAttend_REQ, EEventID.eAttend_ACK);
            m_dicEventPair.Add(EEventID.eEventList_REQ, EEventID.eEventList_ACK);
            m_dicEventPair.Add(EEventID.eItemSell_REQ, EEventID.eItemSell_ACK);
            m_dicEventPair.Add(EEventID.eGogiBuy_REQ, EEventID.eGogiBuy_ACK);
            m_dicEventPair.Add(EEventID.eGoldBuy_REQ, EEventID.eGoldBuy_ACK);
            m_dicEventPair.Add(EEventID.eEliteDunInitBuy_REQ, EEventID.eEliteDunInitBuy_ACK);
            m_dicEventPair.Add(EEventID.eShopRefreshBuy_REQ, EEventID.eShopRefreshBuy_ACK);

            // eCHS_Chat_ACK added here is reused near the end as the value for eCHS_Chat_Link_REQ.
            // After construction, one reply ID answers two different requests.
            m_dicEventPair.Add(EEventID.eCHS_Login_REQ, EEventID.eCHS_Login_ACK);
            m_dicEventPair.Add(EEventID.eCHS_Chat_REQ, EEventID.eCHS_Chat_ACK);

            m_dicEventPair.Add(EEventID.eChapterReward_REQ, EEventID.eChapterReward_ACK);

            // eCHS_ChatGuild_ACK is likewise reused as the value for eCHS_ChatGuild_Link_REQ. The
            // eCHS_ guild requests in this block each still map to their own reply.
            m_dicEventPair.Add(EEventID.eCHS_ChatGuild_REQ, EEventID.eCHS_ChatGuild_ACK);
            m_dicEventPair.Add(EEventID.eCHS_GuildJoin_REQ, EEventID.eCHS_GuildJoin_ACK);
            m_dicEventPair.Add(EEventID.eCHS_GuildJoinAccept_REQ, EEventID.eCHS_GuildJoinAccept_ACK);
            m_dicEventPair.Add(EEventID.eCHS_GuildWithdrawal_REQ, EEventID.eCHS_GuildWithdrawal_ACK);
            m_dicEventPair.Add(EEventID.eCHS_GuildKick_REQ, EEventID.eCHS_GuildKick_ACK);
            m_dicEventPair.Add(EEventID.eCHS_GuildDisperse_REQ, EEventID.eCHS_GuildDisperse_ACK);
            m_dicEventPair.Add(EEventID.eCHS_ChatOperNotice_REQ, EEventID.eCHS_ChatOperNotice_ACK);
            m_dicEventPair.Add(EEventID.eDimensionPull_REQ, EEventID.eDimensionPull_ACK);

            // eGWS_ pairs are spread over several blocks: here, after eStory_Update, and later
            // eGWS_ToolUpdate, eGWS_MatchListRankGet, eGWS_StatusBoard and eGWS_SkillKnockback.
            // Search all of them before adding a new eGWS_ key.
            m_dicEventPair.Add(EEventID.eGWS_Login_REQ, EEventID.eGWS_Login_ACK);
            m_dicEventPair.Add(EEventID.eGWS_MatchApply_REQ, EEventID.eGWS_MatchApply_ACK);
            m_dicEventPair.Add(EEventID.eGWS_MatchListGet_REQ, EEventID.eGWS_MatchListGet_ACK);
            m_dicEventPair.Add(EEventID.eGWS_GuildListGet_REQ, EEventID.eGWS_GuildListGet_ACK);
            m_dicEventPair.Add(EEventID.eGWS_MatchOK_REQ, EEventID.eGWS_MatchOK_ACK);
            // The eGWar pairs are distinct members from the eGWS_ pairs around them. Lookup is by
            // exact enum value, so a request sent under one prefix never picks up the other's
            // reply.
            m_dicEventPair.Add(EEventID.eGWarTeamSet_REQ, EEventID.eGWarTeamSet_ACK);
            m_dicEventPair.Add(EEventID.eGWarDonateList_REQ, EEventID.eGWarDonateList_ACK);
            m_dicEventPair.Add(EEventID.eGWarJobList_REQ, EEventID.eGWarJobList_ACK);
            m_dicEventPair.Add(EEventID.eGWarJobChange_REQ, EEventID.eGWarJobChange_ACK);
            m_dicEventPair.Add(EEventID.eGWS_BuffDonate_REQ, EEventID.eGWS_BuffDonate_ACK);

            m_dicEventPair.Add(EEventID.eStory_Update_REQ, EEventID.eStory_Update_ACK);



            // Second eGWS_ block. It is separate from the first only by placement; it changes
            // nothing about how these keys are looked up.
            m_dicEventPair.Add(EEventID.eGWS_WarListGet_REQ, EEventID.eGWS_WarListGet_ACK);
            m_dicEventPair.Add(EEventID.eGWS_MatchCancel_REQ, EEventID.eGWS_MatchCancel_ACK);
            m_dicEventPair.Add(EEventID.eGWS_WarJoin_REQ, EEventID.eGWS_WarJoin_ACK);
            m_dicEventPair.Add(EEventID.eGWS_WarMove_REQ, EEventID.eGWS_WarMove_ACK);
            m_dicEventPair.Add(EEventID.eGWS_PVPFinish_REQ, EEventID.eGWS_PVPFinish_ACK);
            m_dicEventPair.Add(EEventID.eGWS_SkillMagicEye_REQ, EEventID.eGWS_SkillMagicEye_ACK);
            m_dicEventPair.Add(EEventID.eGWS_SkillMeteo_REQ, EEventID.eGWS_SkillMeteo_ACK);
            m_dicEventPair.Add(EEventID.eGWS_WarLeave_REQ, EEventID.eGWS_WarLeave_ACK);
            m_dicEventPair.Add(EEventID.eGWS_WarFinish_REQ, EEventID.eGWS_WarFinish_ACK);
            m_dicEventPair.Add(EEventID.eGWS_WarStart_REQ, EEventID.eGWS_WarStart_ACK);
            m_dicEventPair.Add(EEventID.eGWS_ToolCheck_REQ, EEventID.eGWS_ToolCheck_ACK);
            m_dicEventPair.Add(EEventID.eGWS_SoldierHPRecovery_REQ, EEventID.eGWS_SoldierHPRecovery_ACK);
            m_dicEventPair.Add(EEventID.eGWS_ScoutHeist_REQ, EEventID.eGWS_ScoutHeist_ACK);
            m_dicEventPair.Add(EEventID.eGWS_Ping_REQ, EEventID.eGWS_Ping_ACK);
            m_dicEventPair.Add(EEventID.eGWS_User_History_REQ, EEventID.eGWS_User_History_ACK);


            // Single pairs placed on their own. Each is as complete as the grouped ones: one key,
            // one reply value.
            m_dicEventPair.Add(EEventID.eAccountSkill_LevelUp_REQ, EEventID.eAccountSkill_LevelUp_ACK);

            m_dicEventPair.Add(EEventID.eAccountNickCreate_REQ, EEventID.eAccountNickCreate_ACK);

            m_dicEventPair.Add(EEventID.eGWS_ToolUpdate_REQ, EEventID.eGWS_ToolUpdate_ACK);

            // The charge pairs come as start and finish requests, each with its own reply. The
            // later charge pack and charge period pack blocks follow the same start/finish layout.
            m_dicEventPair.Add(EEventID.eChargeCubicStart_REQ, EEventID.eChargeCubicStart_ACK);
            m_dicEventPair.Add(EEventID.eChargeCubicFinish_REQ, EEventID.eChargeCubicFinish_ACK);
            m_dicEventPair.Add(EEventID.eChargeGrowthPackStart_REQ, EEventID.eChargeGrowthPackStart_ACK);
            m_dicEventPair.Add(EEventID.eChargeGrowthPackFinish_REQ, EEventID.eChargeGrowthPackFinish_ACK);

            m_dicEventPair.Add(EEventID.ePremDimPullList_REQ, EEventID.ePremDimPullList_ACK);

            m_dicEventPair.Add(EEventID.eVIPProductBuy_REQ, EEventID.eVIPProductBuy_ACK);

            m_dicEventPair.Add(EEventID.eCHS_ChatChannelChange_REQ, EEventID.eCHS_ChatChannelChange_ACK);

            // The key and value are plain enum members like the rest. Nothing in this table calls
            // the outside service named in the member; the entry only pairs the two IDs.
            m_dicEventPair.Add(EEventID.eCB_Google_AccessToken_REQ, EEventID.eCB_Google_AccessToken_ACK);
            m_dicEventPair.Add(EEventID.eConsumeItemBuy_REQ, EEventID.eConsumeItemBuy_ACK);

            m_dicEventPair.Add(EEventID.eNoticeGet_REQ, EEventID.eNoticeGet_ACK);
            m_dicEventPair.Add(EEventID.eEventCarnival_REQ, EEventID.eEventCarnival_ACK);
            m_dicEventPair.Add(EEventID.eEventRewardRecipt_REQ, EEventID.eEventRewardRecipt_ACK);

            m_dicEventPair.Add(EEventID.eAccountChange_REQ, EEventID.eAccountChange_ACK);

            m_dicEventPair.Add(EEventID.eCouponEnter_REQ, EEventID.eCouponEnter_ACK);

            m_dicEventPair.Add(EEventID.eHelperList_REQ, EEventID.eHelperList_ACK);

            m_dicEventPair.Add(EEventID.eSweepLabyrinthFinish_REQ, EEventID.eSweepLabyrinthFinish_ACK);
            m_dicEventPair.Add(EEventID.eAccountWithdraw_REQ, EEventID.eAccountWithdraw_ACK);
            m_dicEventPair.Add(EEventID.eTopbarNewCheck_REQ, EEventID.eTopbarNewCheck_ACK);

            m_dicEventPair.Add(EEventID.eEventRead_REQ, EEventID.eEventRead_ACK);

            m_dicEventPair.Add(EEventID.eGuildMasterDelegate_REQ, EEventID.eGuildMasterDelegate_ACK);

            // eBOSS_ and eBoss members differ in capitalization and are distinct enum members.
            // Each is looked up only by its own value, so the two spellings do not share pairings.
            m_dicEventPair.Add(EEventID.eBOSS_MatchStart_REQ, EEventID.eBOSS_MatchStart_ACK);
            m_dicEventPair.Add(EEventID.eBOSS_RaidFinish_REQ, EEventID.eBOSS_RaidFinish_ACK);

            m_dicEventPair.Add(EEventID.eBossList_REQ, EEventID.eBossList_ACK);
            m_dicEventPair.Add(EEventID.eBossTeamSet_REQ, EEventID.eBossTeamSet_ACK);

            m_dicEventPair.Add(EEventID.eBOSS_RaidRevival_REQ, EEventID.eBOSS_RaidRevival_ACK);
            m_dicEventPair.Add(EEventID.eBOSS_RaidStart_REQ, EEventID.eBOSS_RaidStart_ACK);
            m_dicEventPair.Add(EEventID.eGuildGiftSend_REQ, EEventID.eGuildGiftSend_ACK);
            m_dicEventPair.Add(EEventID.eGuildGiftReceive_REQ, EEventID.eGuildGiftReceive_ACK);
            m_dicEventPair.Add(EEventID.eFrontADList_REQ, EEventID.eFrontADList_ACK);
            m_dicEventPair.Add(EEventID.eTraining_REQ, EEventID.eTraining_ACK);
            m_dicEventPair.Add(EEventID.eTrainingStepUp_REQ, EEventID.eTrainingStepUp_ACK);
            m_dicEventPair.Add(EEventID.eTraingingSave_REQ, EEventID.eTraingingSave_ACK);
            m_dicEventPair.Add(EEventID.eTraingingAuto_REQ, EEventID.eTraingingAuto_ACK);
            m_dicEventPair.Add(EEventID.eBossPlayBuy_REQ, EEventID.eBossPlayBuy_ACK);
            m_dicEventPair.Add(EEventID.eTranscend_REQ, EEventID.eTranscend_ACK);
            m_dicEventPair.Add(EEventID.eCostumeBuy_REQ, EEventID.eCostumeBuy_ACK);
            m_dicEventPair.Add(EEventID.eCostumeChange_REQ, EEventID.eCostumeChange_ACK);
            m_dicEventPair.Add(EEventID.eCostumeSellList_REQ, EEventID.eCostumeSellList_ACK);
            // eUnitJokerConversion_ACK here is also the value for eUnitLowerJokerConversion_REQ
            // added later. GetAckID returns it for both requests.
            m_dicEventPair.Add(EEventID.eUnitJokerConversion_REQ, EEventID.eUnitJokerConversion_ACK);
            m_dicEventPair.Add(EEventID.eMineRobReplayGet_REQ, EEventID.eMineRobReplayGet_ACK);
            m_dicEventPair.Add(EEventID.eChargePackStart_REQ, EEventID.eChargePackStart_ACK);
            m_dicEventPair.Add(EEventID.eChargePackFinish_REQ, EEventID.eChargePackFinish_ACK);
            m_dicEventPair.Add(EEventID.eChargePackNoShowUpdate_REQ, EEventID.eChargePackNoShowUpdate_ACK);
            m_dicEventPair.Add(EEventID.eRandomBoxUse_REQ, EEventID.eRandomBoxUse_ACK);
            m_dicEventPair.Add(EEventID.eRandomBoxBuy_REQ, EEventID.eRandomBoxBuy_ACK);
            m_dicEventPair.Add(EEventID.eArenaReplayGet_REQ, EEventID.eArenaReplayGet_ACK);
            // Tower pairs. eTower_Shop_Floor_Finish and eTower_Buff_Refresh are added in later
            // blocks, and eTower_Floor_Skip has its own reply separate from eTower_Floor_Finish.
            m_dicEventPair.Add(EEventID.eTower_Floor_Enter_REQ, EEventID.eTower_Floor_Enter_ACK);
            m_dicEventPair.Add(EEventID.eTower_Floor_Start_REQ, EEventID.eTower_Floor_Start_ACK);
            m_dicEventPair.Add(EEventID.eTower_Floor_Finish_REQ, EEventID.eTower_Floor_Finish_ACK);
            m_dicEventPair.Add(EEventID.eTower_Floor_Skip_REQ, EEventID.eTower_Floor_Skip_ACK);
            m_dicEventPair.Add(EEventID.eTower_PlayBuy_REQ, EEventID.eTower_PlayBuy_ACK);
            m_dicEventPair.Add(EEventID.eTower_Enter_REQ, EEventID.eTower_Enter_ACK);
            m_dicEventPair.Add(EEventID.eTower_Reward_Open_REQ, EEventID.eTower_Reward_Open_ACK);
            m_dicEventPair.Add(EEventID.eTower_Buff_List_REQ, EEventID.eTower_Buff_List_ACK);
            m_dicEventPair.Add(EEventID.eTower_Buff_Buy_REQ, EEventID.eTower_Buff_Buy_ACK);
            m_dicEventPair.Add(EEventID.eTower_Rank_REQ, EEventID.eTower_Rank_ACK);
            m_dicEventPair.Add(EEventID.eTower_My_All_Record_REQ, EEventID.eTower_My_All_Record_ACK);
            // eGuildGiftList and eGuildGiftReceiveAll sit after the tower entries, away from
            // eGuildGiftSend and eGuildGiftReceive above. All four are independent keys.
            m_dicEventPair.Add(EEventID.eGuildGiftList_REQ, EEventID.eGuildGiftList_ACK);
            m_dicEventPair.Add(EEventID.eGuildGiftReceiveAll_REQ, EEventID.eGuildGiftReceiveAll_ACK);
            m_dicEventPair.Add(EEventID.eSmeltingStepUp_REQ, EEventID.eSmeltingStepUp_ACK);
            m_dicEventPair.Add(EEventID.eSmeltingGradeUp_REQ, EEventID.eSmeltingGradeUp_ACK);
            m_dicEventPair.Add(EEventID.eTower_Shop_Floor_Finish_REQ, EEventID.eTower_Shop_Floor_Finish_ACK);
            m_dicEventPair.Add(EEventID.eTutorial_Complete_REQ, EEventID.eTutorial_Complete_ACK);
            m_dicEventPair.Add(EEventID.eRandomBoxList_REQ, EEventID.eRandomBoxList_ACK);
            m_dicEventPair.Add(EEventID.eP2P_PVPFriendMatchStart_REQ, EEventID.eP2P_PVPFriendMatchStart_ACK);
            m_dicEventPair.Add(EEventID.eP2P_PVPFriendFinish_REQ, EEventID.eP2P_PVPFriendFinish_ACK);
            m_dicEventPair.Add(EEventID.eRollLuckyEvent_REQ, EEventID.eRollLuckyEvent_ACK);
            // Guild rank pairs, with eGWS_MatchListRankGet placed among them. eGuildRankReward and
            // eGuildRankLastSeasonUpdate have their own replies, just like the rank queries.
            m_dicEventPair.Add(EEventID.eGuildRank_REQ, EEventID.eGuildRank_ACK);
            m_dicEventPair.Add(EEventID.eGuildRankDetail_REQ, EEventID.eGuildRankDetail_ACK);
            m_dicEventPair.Add(EEventID.eGuildInitDateGet_REQ, EEventID.eGuildInitDateGet_ACK);
            m_dicEventPair.Add(EEventID.eGuildInitDateUpdate_REQ, EEventID.eGuildInitDateUpdate_ACK);
            m_dicEventPair.Add(EEventID.eGuildRankUserBattleScore_REQ, EEventID.eGuildRankUserBattleScore_ACK);
            m_dicEventPair.Add(EEventID.eGuildRankUpdate_REQ, EEventID.eGuildRankUpdate_ACK);
            m_dicEventPair.Add(EEventID.eGWS_MatchListRankGet_REQ, EEventID.eGWS_MatchListRankGet_ACK);
            m_dicEventPair.Add(EEventID.eGuildRankReward_REQ, EEventID.eGuildRankReward_ACK);
            m_dicEventPair.Add(EEventID.eGuildRankLastSeasonUpdate_REQ, EEventID.eGuildRankLastSeasonUpdate_ACK);
            m_dicEventPair.Add(EEventID.eLuckyEventGet_REQ, EEventID.eLuckyEventGet_ACK);
            m_dicEventPair.Add(EEventID.eReturnAttend_REQ, EEventID.eReturnAttend_ACK);
            m_dicEventPair.Add(EEventID.eAlramArenaRead_REQ, EEventID.eAlramArenaRead_ACK);
            m_dicEventPair.Add(EEventID.eAlramCostumeRead_REQ, EEventID.eAlramCostumeRead_ACK);

            m_dicEventPair.Add(EEventID.eCHS_GuildChatReadUpdate_REQ, EEventID.eCHS_GuildChatReadUpdate_ACK);

            m_dicEventPair.Add(EEventID.eAbyssExplore_REQ, EEventID.eAbyssExplore_ACK);

            m_dicEventPair.Add(EEventID.eGWS_StatusBoard_REQ, EEventID.eGWS_StatusBoard_ACK);

            m_dicEventPair.Add(EEventID.eCHS_UserNotice_REQ, EEventID.eCHS_UserNotice_ACK);
            m_dicEventPair.Add(EEventID.eCHS_UserNotice_MaxUID_REQ, EEventID.eCHS_UserNotice_MaxUID_ACK);

            // eLettiArena_ pairs are separate enum members from the eArena pairs above. Their
            // start, finish, play buy and rank requests do not resolve to the arena replies.
            m_dicEventPair.Add(EEventID.eLettiArena_List_REQ, EEventID.eLettiArena_List_ACK);
            m_dicEventPair.Add(EEventID.eLettiArena_Start_REQ, EEventID.eLettiArena_Start_ACK);
            m_dicEventPair.Add(EEventID.eLettiArena_Finish_REQ, EEventID.eLettiArena_Finish_ACK);
            m_dicEventPair.Add(EEventID.eLettiArena_PlayBuy_REQ, EEventID.eLettiArena_PlayBuy_ACK);
            m_dicEventPair.Add(EEventID.eLettiArena_Rank_REQ, EEventID.eLettiArena_Rank_ACK);

            // eGuildWarSkirmishTeamSet uses a different prefix from the eGWarSkirmish entries
            // after it, but it is only another key. Its reply is whatever value this line gives
            // it.
            m_dicEventPair.Add(EEventID.eGuildWarSkirmishTeamSet_REQ, EEventID.eGuildWarSkirmishTeamSet_ACK);
            m_dicEventPair.Add(EEventID.eGWarSkirmishEnemyList_REQ, EEventID.eGWarSkirmishEnemyList_ACK);
            m_dicEventPair.Add(EEventID.eGWarSkirmishStart_REQ, EEventID.eGWarSkirmishStart_ACK);
            m_dicEventPair.Add(EEventID.eGWarSkirmishFinish_REQ, EEventID.eGWarSkirmishFinish_ACK);
            m_dicEventPair.Add(EEventID.eGWarSkirmishRecord_REQ, EEventID.eGWarSkirmishRecord_ACK);
            m_dicEventPair.Add(EEventID.eGWarSkirmishEnemyFinish_REQ, EEventID.eGWarSkirmishEnemyFinish_ACK);
            m_dicEventPair.Add(EEventID.eGWarSkirmishJoinCheck_REQ, EEventID.eGWarSkirmishJoinCheck_ACK);
            m_dicEventPair.Add(EEventID.eGWarSkirmishEnemyRecord_REQ, EEventID.eGWarSkirmishEnemyRecord_ACK);
            m_dicEventPair.Add(EEventID.eGWarSkirmishReplayGet_REQ, EEventID.eGWarSkirmishReplayGet_ACK);

            // Awaken start, complete and give-up each map to their own reply, so callers waiting
            // on one of them get a distinct ID back for each.
            m_dicEventPair.Add(EEventID.eUnit_Awaken_Start_REQ, EEventID.eUnit_Awaken_Start_ACK);
            m_dicEventPair.Add(EEventID.eUnit_Awaken_Complete_REQ, EEventID.eUnit_Awaken_Complete_ACK);
            m_dicEventPair.Add(EEventID.eUnit_Awaken_Giveup_REQ, EEventID.eUnit_Awaken_Giveup_ACK);

            // The eDunHell pairs repeat the eDunAdv/eDunElite layout of start, finish, sweep
            // finish and init buy, each with its own reply.
            m_dicEventPair.Add(EEventID.eDunHellStart_REQ, EEventID.eDunHellStart_ACK);
            m_dicEventPair.Add(EEventID.eDunHellFinish_REQ, EEventID.eDunHellFinish_ACK);
            m_dicEventPair.Add(EEventID.eSweepDunHellFinish_REQ, EEventID.eSweepDunHellFinish_ACK);
            m_dicEventPair.Add(EEventID.eDunHellInitBuy_REQ, EEventID.eDunHellInitBuy_ACK);

            // Guild raid pairs. As with the world raid block below, the buy-play-count request is
            // mapped like any other key.
            m_dicEventPair.Add(EEventID.eGuildRaidList_REQ, EEventID.eGuildRaidList_ACK);
            m_dicEventPair.Add(EEventID.eGuildRaidTeamSet_REQ, EEventID.eGuildRaidTeamSet_ACK);
            m_dicEventPair.Add(EEventID.eGuildRaidOpen_REQ, EEventID.eGuildRaidOpen_ACK);
            m_dicEventPair.Add(EEventID.eGuildRaidDun_REQ, EEventID.eGuildRaidDun_ACK);
            m_dicEventPair.Add(EEventID.eGuildRaidStart_REQ, EEventID.eGuildRaidStart_ACK);
            m_dicEventPair.Add(EEventID.eGuildRaidFinish_REQ, EEventID.eGuildRaidFinish_ACK);
            m_dicEventPair.Add(EEventID.eGuildRaidRewardList_REQ, EEventID.eGuildRaidRewardList_ACK);
            m_dicEventPair.Add(EEventID.eGuildRaidRewardReceipt_REQ, EEventID.eGuildRaidRewardReceipt_ACK);
            m_dicEventPair.Add(EEventID.eGuildRaidUserDamageList_REQ, EEventID.eGuildRaidUserDamageList_ACK);
            m_dicEventPair.Add(EEventID.eGuildRaidBuyPlayCnt_REQ, EEventID.eGuildRaidBuyPlayCnt_ACK);

            m_dicEventPair.Add(EEventID.eCostumeUpgrade_REQ, EEventID.eCostumeUpgrade_ACK);

            m_dicEventPair.Add(EEventID.eAchieveList_REQ, EEventID.eAchieveList_ACK);
            m_dicEventPair.Add(EEventID.eAchieveReward_REQ, EEventID.eAchieveReward_ACK);

            // eAchieve_ClientDecision sits among the spirit entries. eSpiritActiveSetting is added
            // further down as its own key.
            m_dicEventPair.Add(EEventID.eSpiritCreate_REQ, EEventID.eSpiritCreate_ACK);
            m_dicEventPair.Add(EEventID.eSpiritGrowth_REQ, EEventID.eSpiritGrowth_ACK);
            m_dicEventPair.Add(EEventID.eSpirit_PassiveLvup_REQ, EEventID.eSpirit_PassiveLvup_ACK);
            m_dicEventPair.Add(EEventID.eAchieve_ClientDecision_REQ, EEventID.eAchieve_ClientDecision_ACK);

            // World raid pairs, including separate rank and donate-rank requests with different
            // replies.
            m_dicEventPair.Add(EEventID.eWorldRaidDonate_REQ, EEventID.eWorldRaidDonate_ACK);
            m_dicEventPair.Add(EEventID.eWorldRaidStart_REQ, EEventID.eWorldRaidStart_ACK);
            m_dicEventPair.Add(EEventID.eWorldRaidFinish_REQ, EEventID.eWorldRaidFinish_ACK);
            m_dicEventPair.Add(EEventID.eWorldRaidRank_REQ, EEventID.eWorldRaidRank_ACK);
            m_dicEventPair.Add(EEventID.eWorldRaidDonateRank_REQ, EEventID.eWorldRaidDonateRank_ACK);
            m_dicEventPair.Add(EEventID.eWorldRaidBuyPlayCnt_REQ, EEventID.eWorldRaidBuyPlayCnt_ACK);

            m_dicEventPair.Add(EEventID.eGuildNoticeLong_REQ, EEventID.eGuildNoticeLong_ACK);
            m_dicEventPair.Add(EEventID.eSpiritActiveSetting_REQ, EEventID.eSpiritActiveSetting_ACK);

            // Guild tribute pairs. eGuildTribute_REQ itself is a key distinct from the _List,
            // _Help and _Reward variants.
            m_dicEventPair.Add(EEventID.eGuildTribute_List_REQ, EEventID.eGuildTribute_List_ACK);
            m_dicEventPair.Add(EEventID.eGuildTribute_HelpRequest_REQ, EEventID.eGuildTribute_HelpRequest_ACK);
            m_dicEventPair.Add(EEventID.eGuildTribute_HelpList_REQ, EEventID.eGuildTribute_HelpList_ACK);
            m_dicEventPair.Add(EEventID.eGuildTribute_HelpCancel_REQ, EEventID.eGuildTribute_HelpCancel_ACK);
            m_dicEventPair.Add(EEventID.eGuildTribute_REQ, EEventID.eGuildTribute_ACK);
            m_dicEventPair.Add(EEventID.eGuildTribute_DailyReward_REQ, EEventID.eGuildTribute_DailyReward_ACK);
            m_dicEventPair.Add(EEventID.eGuildTribute_StackReward_REQ, EEventID.eGuildTribute_StackReward_ACK);

            // eHeltantDef pairs, from list through reward receipt and entry user list, each mapped
            // one to one.
            m_dicEventPair.Add(EEventID.eHeltantDefList_REQ, EEventID.eHeltantDefList_ACK);
            m_dicEventPair.Add(EEventID.eHeltantDefMove_REQ, EEventID.eHeltantDefMove_ACK);
            m_dicEventPair.Add(EEventID.eHeltantDefCooltimeInit_REQ, EEventID.eHeltantDefCooltimeInit_ACK);
            m_dicEventPair.Add(EEventID.eHeltantDefStart_REQ, EEventID.eHeltantDefStart_ACK);
            m_dicEventPair.Add(EEventID.eHeltantDefFinish_REQ, EEventID.eHeltantDefFinish_ACK);
            m_dicEventPair.Add(EEventID.eHeltantDefRank_REQ, EEventID.eHeltantDefRank_ACK);
            m_dicEventPair.Add(EEventID.eHeltantDefRewardList_REQ, EEventID.eHeltantDefRewardList_ACK);
            m_dicEventPair.Add(EEventID.eHeltantDefRewardReceipt_REQ, EEventID.eHeltantDefRewardReceipt_ACK);
            m_dicEventPair.Add(EEventID.eHeltantDefEnterUserList_REQ, EEventID.eHeltantDefEnterUserList_ACK);

            // eLenusRecord and eLenusReplayGet are separate keys from the _ThisWeek_ variants on
            // the following lines, and each gets its own reply.
            m_dicEventPair.Add(EEventID.eLenusRecord_REQ, EEventID.eLenusRecord_ACK);
            m_dicEventPair.Add(EEventID.eLenusReplayGet_REQ, EEventID.eLenusReplayGet_ACK);

            m_dicEventPair.Add(EEventID.eLenus_ThisWeek_Record_REQ, EEventID.eLenus_ThisWeek_Record_ACK);
            m_dicEventPair.Add(EEventID.eLenus_ThisWeek_ReplayGet_REQ, EEventID.eLenus_ThisWeek_ReplayGet_ACK);
            // Link chat requests map to the ordinary chat replies. GetAckID(eCHS_Chat_Link_REQ)
            // returns eCHS_Chat_ACK, the same value as GetAckID(eCHS_Chat_REQ). Code matching an
            // incoming eCHS_Chat_ACK cannot tell from this table which of the two requests was
            // sent.
            m_dicEventPair.Add(EEventID.eCHS_Chat_Link_REQ, EEventID.eCHS_Chat_ACK);
            m_dicEventPair.Add(EEventID.eCHS_ChatGuild_Link_REQ, EEventID.eCHS_ChatGuild_ACK);

            m_dicEventPair.Add(EEventID.eEquipEnchantLevelUp_REQ, EEventID.eEquipEnchantLevelUp_ACK);

            // eUnitLowerJokerConversion_REQ resolves to eUnitJokerConversion_ACK, which
            // eUnitJokerConversion_REQ already maps to. Values may repeat; only keys must be
            // unique.
            m_dicEventPair.Add(EEventID.eUnitLowerJokerConversion_REQ, EEventID.eUnitJokerConversion_ACK);
            m_dicEventPair.Add(EEventID.eGuildSubMasterAppoint_REQ, EEventID.eGuildSubMasterAppoint_ACK);
            m_dicEventPair.Add(EEventID.eGuildSubMasterCancel_REQ, EEventID.eGuildSubMasterCancel_ACK);
            m_dicEventPair.Add(EEventID.eRankingList_REQ, EEventID.eRankingList_ACK);

            // Eternity forest pairs. eEternityForestGradeChange is added a few blocks later and
            // needs no special order relative to these.
            m_dicEventPair.Add(EEventID.eEternityForestList_REQ, EEventID.eEternityForestList_ACK);
            m_dicEventPair.Add(EEventID.eEternityForestStart_REQ, EEventID.eEternityForestStart_ACK);
            m_dicEventPair.Add(EEventID.eEternityForestFinish_REQ, EEventID.eEternityForestFinish_ACK);
            m_dicEventPair.Add(EEventID.eEternityForestAllReward_REQ, EEventID.eEternityForestAllReward_ACK);

            m_dicEventPair.Add(EEventID.eTower_Buff_Refresh_REQ, EEventID.eTower_Buff_Refresh_ACK);
            m_dicEventPair.Add(EEventID.eRouletteAccountPoint_REQ, EEventID.eRouletteAccountPoint_ACK);
            m_dicEventPair.Add(EEventID.eRoulettePull_REQ, EEventID.eRoulettePull_ACK);

            m_dicEventPair.Add(EEventID.eGWS_SkillKnockback_REQ, EEventID.eGWS_SkillKnockback_ACK);
            m_dicEventPair.Add(EEventID.eDecompose_REQ, EEventID.eDecompose_ACK);
            m_dicEventPair.Add(EEventID.eMaking_REQ, EEventID.eMaking_ACK);

            m_dicEventPair.Add(EEventID.eTrainingFreeTicket_REQ, EEventID.eTrainingFreeTicket_ACK);

            m_dicEventPair.Add(EEventID.eEternityForestGradeChange_REQ, EEventID.eEternityForestGradeChange_ACK);

            // eConsumeItem pairs. eConsumeItemBuy was added much earlier and is a separate key
            // from these three.
            m_dicEventPair.Add(EEventID.eConsumeItemEquipPromotionUp_REQ, EEventID.eConsumeItemEquipPromotionUp_ACK);
            m_dicEventPair.Add(EEventID.eConsumeItemAccountLvUp_REQ, EEventID.eConsumeItemAccountLvUp_ACK);
            m_dicEventPair.Add(EEventID.eConsumeItemAbilityUp_REQ, EEventID.eConsumeItemAbilityUp_ACK);

            m_dicEventPair.Add(EEventID.eAnotherUnitInfo_REQ, EEventID.eAnotherUnitInfo_ACK);
            m_dicEventPair.Add(EEventID.eUnitInfoOpenStateChange_REQ, EEventID.eUnitInfoOpenStateChange_ACK);

            m_dicEventPair.Add(EEventID.eContentsOnOffCheck_REQ, EEventID.eContentsOnOffCheck_ACK);

            // Server transfer pairs. eServerTransferAccountNickCreate is distinct from
            // eAccountNickCreate above and gets its own reply.
            m_dicEventPair.Add(EEventID.eServerTransferList_REQ, EEventID.eServerTransferList_ACK);
            m_dicEventPair.Add(EEventID.eServerTransfer_REQ, EEventID.eServerTransfer_ACK);
            m_dicEventPair.Add(EEventID.eServerTransferAccountNickCreate_REQ, EEventID.eServerTransferAccountNickCreate_ACK);
            m_dicEventPair.Add(EEventID.eArenaRevengeStart_REQ, EEventID.eArenaRevengeStart_ACK);
            m_dicEventPair.Add(EEventID.eArenaRevengeInfo_REQ, EEventID.eArenaRevengeInfo_ACK);

            // eGF365_ pairs. eGF365_Lenus_Finish is a separate key from eLenusFinish and does not
            // resolve to that reply.
            m_dicEventPair.Add(EEventID.eGF365_Join_REQ, EEventID.eGF365_Join_ACK);
            m_dicEventPair.Add(EEventID.eGF365_Lenus_Finish_REQ, EEventID.eGF365_Lenus_Finish_ACK);

            // Friend pairs. Gift send and receive here are separate members from the guild gift
            // pairs and map to their own replies.
            m_dicEventPair.Add(EEventID.eFacebookFriend_List_REQ, EEventID.eFacebookFriend_List_ACK);
            m_dicEventPair.Add(EEventID.eFriendGiftSend_REQ, EEventID.eFriendGiftSend_ACK);
            m_dicEventPair.Add(EEventID.eFriendGiftReceive_REQ, EEventID.eFriendGiftReceive_ACK);
            m_dicEventPair.Add(EEventID.eFacebook_Linkage_REQ, EEventID.eFacebook_Linkage_ACK);
            m_dicEventPair.Add(EEventID.eFriendUnitInfo_REQ, EEventID.eFriendUnitInfo_ACK);

            m_dicEventPair.Add(EEventID.eChoiceReward_REQ, EEventID.eChoiceReward_ACK);

            m_dicEventPair.Add(EEventID.eChargePeriodPackStart_REQ, EEventID.eChargePeriodPackStart_ACK);
            m_dicEventPair.Add(EEventID.eChargePeriodPackFinish_REQ, EEventID.eChargePeriodPackFinish_REQ);
            m_dicEventPair.Add(EEventID.eChargePeriodPackOpen_REQ, EEventID.eChargePeriodPackOpen_ACK);

            m_dicEventPair.Add(EEventID.eReviewReward_REQ, EEventID.eReviewReward_ACK);

            // Final pairs. A new pair behaves the same appended here or anywhere else in the
            // constructor, provided its key has not already been added.
            m_dicEventPair.Add(EEventID.eMicroChargeEventGet_REQ, EEventID.eMicroChargeEventGet_ACK);
            m_dicEventPair.Add(EEventID.eRollMicroChargeEvent_REQ, EEventID.eRollMicroChargeEvent_ACK);
        }

        /// <summary>
        /// Returns the reply ID paired with the given request, or EEventID.eDefault when the ID has
        /// no entry. Example: GetAckID(EEventID.eArenaStart_REQ) returns eArenaStart_ACK, while
        /// GetAckID(EEventID.eArenaStart_ACK) returns eDefault because replies are never keys.
        /// Callers must check for eDefault before using the result as a real reply ID.
        /// </summary>
        public static EEventID GetAckID(EEventID eEventID)
        {
            // Checking first keeps the indexer below from throwing KeyNotFoundException for an
            // unmapped ID. Because the field is public, the check reflects any entries other code
            // added after construction.
            if (m_dicEventPair.ContainsKey(eEventID))
            {
                // Reached only after the key check succeeds. The value returned is whatever the
                // constructor, or later code writing to the public field, stored for that key.
                return m_dicEventPair[eEventID];
            }
            // Fallback for every ID without an entry. Passing eDefault itself also returns
            // eDefault, since it is never added as a key, so eDefault cannot be told apart from
            // "not found".
            return EEventID.eDefault;
        }
    }
}
