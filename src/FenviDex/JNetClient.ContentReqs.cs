/*
 * Builds outgoing client-to-server requests for many game features. Each public method creates a
 * JEvent tagged with one EEventID, writes its arguments into the event through a chained
 * Write().Put(...) sequence, and hands the event to PushSendEvt from the rest of the JNetClient
 * class. No method here waits for or reads a reply. Apart from arguments, only two outside values
 * are read: the market type from BundleHelper in the two charge-pack requests, and the season
 * index from PageTower in the tower buff purchase. The sequence of Put calls is the payload
 * layout, so the receiving side must read fields in that same sequence; methods that never call
 * Write hand over an event with nothing written to it.
 */
using System.Collections.Generic;
using UnityEngine;
using JEvent = JEvtSys.JEvent;
using EEventID = JEvtSys.EEventID;
using JUnitCompact = JClass.JUnitCompact;
using JClass;
using JEnum;
using UtilSys;

namespace FenviDex
{
    internal partial class JNetClient : JEvtMapper
    {
        #region charge
        /// <summary>
        /// Starts a charge pack purchase. The payload is product ID, market type, pack UID, then
        /// pack type, so the market type sits second even though the caller never supplies it.
        /// </summary>
        public void ChargePackStart_REQ(string strProductID, int nPackUID, byte byPackType)
        {
            // The market type is read from BundleHelper at call time rather than passed in, so the
            // caller cannot choose it; ChargePackFinish_REQ reads it the same way.
            byte byMarketType = BundleHelper.GetMarketType();

            JEvent jEvt = new JEvent(EEventID.eChargePackStart_REQ);
            jEvt.Write().Put(strProductID)
                        .Put(byMarketType)
                        .Put(nPackUID)
                        .Put(byPackType);
            PushSendEvt(jEvt);
        }
        /// <summary>
        /// Finishes a charge pack purchase. The written order differs from the parameter order:
        /// product ID, auth number, token, ID, then the market type, then transaction ID, pack UID
        /// and pack type.
        /// </summary>
        public void ChargePackFinish_REQ(string strProductID, string strAuthNum, string strToken, string strID, string strTransactionId, int nPackUID, byte byPackType)
        {
            byte byMarketType = BundleHelper.GetMarketType();

            JEvent jEvt = new JEvent(EEventID.eChargePackFinish_REQ);
            // When adding or moving a field, keep this sequence. Putting the market type anywhere
            // else shifts every later field the receiver reads.
            jEvt.Write().Put(strProductID)
                        .Put(strAuthNum)
                        .Put(strToken)
                        .Put(strID)
                        .Put(byMarketType)
                        .Put(strTransactionId)
                        .Put(nPackUID)
                        .Put(byPackType);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Carries one int pack UID, the same kind of value written as the third field of the
        /// charge start request.
        /// </summary>
        public void ChargePackNoShowUpdate_REQ(int nPackUID)
        {
            JEvent jEvt = new JEvent(EEventID.eChargePackNoShowUpdate_REQ);
            jEvt.Write().Put(nPackUID);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Unlike the charge pack requests, writes only the product ID, with no market type and no
        /// pack UID or type.
        /// </summary>
        public void RandomBoxBuy_REQ(string strProductID)
        {
            JEvent jEvt = new JEvent(EEventID.eRandomBoxBuy_REQ);
            jEvt.Write().Put(strProductID);
            PushSendEvt(jEvt);
        }
        #endregion

        #region Vila

        /// <summary>
        /// Sends the long UID of one arena history entry. LenusReplayGet_REQ and
        /// LenusThisWeekReplayGet_REQ use the same one-long payload under other event IDs.
        /// </summary>
        public void ArenaReplayGet_REQ(long nHistoryUID)
        {
            JEvent jEvt = new JEvent(EEventID.eArenaReplayGet_REQ);
            jEvt.Write().Put(nHistoryUID);
            PushSendEvt(jEvt);
        }

        #endregion

        #region Tower

        /// <summary>
        /// Tower floor requests name the floor with a single byte, so a floor above 255 cannot be
        /// expressed in these payloads.
        /// </summary>
        public void TowerFloorEnter(byte byFloor)
        {
            JEvent jEvt = new JEvent(EEventID.eTower_Floor_Enter_REQ);
            jEvt.Write().Put(byFloor);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Same one-byte payload as TowerFloorEnter; only the event ID tells the two apart.
        /// </summary>
        public void TowerFloorStart(byte byFloor)
        {
            JEvent jEvt = new JEvent(EEventID.eTower_Floor_Start_REQ);
            jEvt.Write().Put(byFloor);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Reports a finished tower battle. The payload is floor, win flag, unit HP map, bot HP
        /// map, remaining time rate, then season index. Both maps are keyed by long UID and written
        /// back to back, so swapping the two arguments still produces a well-formed payload but
        /// with each side's HP in the other's place.
        /// </summary>
        public void TowerFloorFinish(byte byFloor, bool bWin, Dictionary<long, float> dictUnitHP, Dictionary<long, float> dictBotHP, float fRemainTimeRate, short sSeasonIdx)
        {
            JEvent jEvt = new JEvent(EEventID.eTower_Floor_Finish_REQ);
            jEvt.Write().Put(byFloor)
                        .Put(bWin)
                        .Put(dictUnitHP)
                        .Put(dictBotHP)
                        .Put(fRemainTimeRate)
                        .Put(sSeasonIdx);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Unlike TowerFloorEnter and TowerFloorStart, this skip request also writes the season
        /// index after the floor byte.
        /// </summary>
        public void TowerSkip(byte byFloor, short sSeasonIdx)
        {
            JEvent jEvt = new JEvent(EEventID.eTower_Floor_Skip_REQ);
            jEvt.Write().Put(byFloor)
                        .Put(sSeasonIdx);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Takes no arguments and writes nothing, so the event ID is all it carries.
        /// </summary>
        public void TowerPlayBuy()
        {
            JEvent jEvt = new JEvent(EEventID.eTower_PlayBuy_REQ);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Payload-free like TowerPlayBuy. TowerRank and TowerMyAllRecord below follow the same
        /// pattern.
        /// </summary>
        public void TowerEnter()
        {
            JEvent jEvt = new JEvent(EEventID.eTower_Enter_REQ);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// The season index is written as a short here and in every other tower request that
        /// carries one.
        /// </summary>
        public void TowerRewardOpen(short sSeasonIdx)
        {
            JEvent jEvt = new JEvent(EEventID.eTower_Reward_Open_REQ);
            jEvt.Write().Put(sSeasonIdx);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Takes the season from the caller. TowerShopBuffBuy instead reads it from PageTower.
        /// </summary>
        public void TowerShopBuffList(short sSeasonIdx)
        {
            JEvent jEvt = new JEvent(EEventID.eTower_Buff_List_REQ);
            jEvt.Write().Put(sSeasonIdx);
            PushSendEvt(jEvt);
        }

        public void TowerShopBuffBuy(short sBuffID)
        {
            // The season is read from PageTower.seasonIdx at call time, so that value must already
            // be set before this runs; whatever it holds is sent unchanged after the buff ID.
            short sSeasonIdx = PageTower.seasonIdx;

            JEvent jEvt = new JEvent(EEventID.eTower_Buff_Buy_REQ);
            jEvt.Write().Put(sBuffID).Put(sSeasonIdx);
            PushSendEvt(jEvt);
        }

        public void TowerRank()
        {
            JEvent jEvt = new JEvent(EEventID.eTower_Rank_REQ);
            PushSendEvt(jEvt);
        }

        public void TowerMyAllRecord()
        {
            JEvent jEvt = new JEvent(EEventID.eTower_My_All_Record_REQ);
            PushSendEvt(jEvt);
        }

        #endregion

        /// <summary>
        /// No gift IDs are written, so which gifts are received is decided by the receiving side,
        /// not by this request.
        /// </summary>
        public void GuildGiftReceiveAll_REQ()
        {
            JEvent jEvt = new JEvent(EEventID.eGuildGiftReceiveAll_REQ);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// The payload is unit UID, equipment slot index, then step count. The count is a byte, so
        /// one request can ask for at most 255 steps, for example 10 steps writes the byte 10 after
        /// the slot.
        /// </summary>
        public void SmeltingStepUp_REQ(long nUnitUID, byte byEquipIdx, byte bySmeltingStepCnt)
        {
            JEvent jEvt = new JEvent(EEventID.eSmeltingStepUp_REQ);
            jEvt.Write().Put(nUnitUID).Put(byEquipIdx).Put(bySmeltingStepCnt);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Same unit UID and slot pair as SmeltingStepUp_REQ, without a count.
        /// </summary>
        public void SmeltingGradeUp_REQ(long nUnitUID, byte byEquipIdx)
        {
            JEvent jEvt = new JEvent(EEventID.eSmeltingGradeUp_REQ);
            jEvt.Write().Put(nUnitUID).Put(byEquipIdx);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Carries only the floor byte. TowerFloorFinish, by contrast, also reports the win flag,
        /// HP maps, time rate and season.
        /// </summary>
        public void TowerShopFloorFinish(byte byFloor)
        {
            JEvent jEvt = new JEvent(EEventID.eTower_Shop_Floor_Finish_REQ);
            jEvt.Write().Put(byFloor);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Hires a helper by its long unit UID; no floor or season is written with it.
        /// </summary>
        public void TowerHelperEmploy(long nUnitUID)
        {
            JEvent jEvt = new JEvent(EEventID.eTower_Helper_Employ_REQ);
            jEvt.Write().Put(nUnitUID);
            PushSendEvt(jEvt);
        }

        public void TutorialComplete()
        {
            JEvent jEvt = new JEvent(EEventID.eTutorial_Complete_REQ);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// The VIP level is written as a byte, and the event sent is eRandomBoxList_REQ.
        /// </summary>
        public void LimitRandomBoxList(byte targetVIP)
        {
            JEvent jEvt = new JEvent(EEventID.eRandomBoxList_REQ);
            jEvt.Write().Put(targetVIP);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Fetches one lucky event by its int UID.
        /// </summary>
        public void LuckyEventGet(int nLuckyEventUID)
        {
            JEvent jEvt = new JEvent(EEventID.eLuckyEventGet_REQ);
            jEvt.Write().Put(nLuckyEventUID);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Writes the same int UID that LuckyEventGet sends, followed by a step byte.
        /// </summary>
        public void RollLuckEvent(int nLuckyEventUID, byte byStep)
        {
            JEvent jEvt = new JEvent(EEventID.eRollLuckyEvent_REQ);
            jEvt.Write().Put(nLuckyEventUID).Put(byStep);
            PushSendEvt(jEvt);
        }

        public void ReturnAttend_REQ()
        {
            JEvent jEvt = new JEvent(EEventID.eReturnAttend_REQ);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// The guild UID is written as an int.
        /// </summary>
        public void GuildRank_REQ(int nGuildUID)
        {
            JEvent jEvt = new JEvent(EEventID.eGuildRank_REQ);
            jEvt.Write().Put(nGuildUID);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Only the bCurSeason flag is written. Unlike GuildRank_REQ, no guild UID is sent.
        /// </summary>
        public void GuildRankDetail_REQ(bool bCurSeason)
        {
            JEvent jEvt = new JEvent(EEventID.eGuildRankDetail_REQ);
            jEvt.Write().Put(bCurSeason);
            PushSendEvt(jEvt);
        }

        #region AbyssDungeon
        /// <summary>
        /// The payload is the total battle score followed by the unit UID list. The score comes
        /// from the caller; nothing here derives it from the list.
        /// </summary>
        public void AbyssExplore_REQ(int nTotalBattleScore, List<long> listUnit)
        {
            JEvent jEvt = new JEvent(EEventID.eAbyssExplore_REQ);
            jEvt.Write().Put(nTotalBattleScore).Put(listUnit);
            PushSendEvt(jEvt);
        }
        #endregion

        #region Alram
        /// <summary>
        /// Payload-free read mark for the arena alarm.
        /// </summary>
        public void AlramArenaRead_REQ()
        {
            JEvent jEvt = new JEvent(EEventID.eAlramArenaRead_REQ);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Same kind of read mark, but it carries the short costume ID it applies to.
        /// </summary>
        public void AlramCostumeRead_REQ(short sCostumeID)
        {
            JEvent jEvt = new JEvent(EEventID.eAlramCostumeRead_REQ);
            jEvt.Write().Put(sCostumeID);
            PushSendEvt(jEvt);
        }
        #endregion

        #region Letti

        /// <summary>
        /// Letti list and start requests carry no payload; only the finish request writes data.
        /// </summary>
        public void LettiArena_List_REQ()
        {
            JEvent jEvt = new JEvent(EEventID.eLettiArena_List_REQ);
            PushSendEvt(jEvt);
        }

        public void LettiArena_Start_REQ()
        {
            JEvent jEvt = new JEvent(EEventID.eLettiArena_Start_REQ);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// The payload is open index, win flag, hero HP map, enemy HP map, remaining time rate,
        /// then the compact hero list. Compared with TowerFloorFinish, there is no season index,
        /// and the JUnitCompact list comes last.
        /// </summary>
        public void LettiArena_Finish_REQ(byte byOpenIndex, bool bWin, Dictionary<long, float> dicHeroesHP, Dictionary<long, float> dicEnemiesHP, float fRemainTimeRate, List<JUnitCompact> listHeroesComp)
        {
            JEvent jEvt = new JEvent(EEventID.eLettiArena_Finish_REQ);
            jEvt.Write().Put(byOpenIndex).Put(bWin).Put(dicHeroesHP).Put(dicEnemiesHP).Put(fRemainTimeRate).Put(listHeroesComp);
            PushSendEvt(jEvt);
        }

        public void LettiArenaPlayBuy()
        {
            JEvent jEvt = new JEvent(EEventID.eLettiArena_PlayBuy_REQ);
            PushSendEvt(jEvt);
        }

        public void LettiArenaRank()
        {
            JEvent jEvt = new JEvent(EEventID.eLettiArena_Rank_REQ);
            PushSendEvt(jEvt);
        }
        #endregion

        /// <summary>
        /// Writes the whole byte-keyed dictionary of team infos in one Put. GuildRaidTeamSet_REQ
        /// sends a single JArenaTeamInfo instead.
        /// </summary>
        public void GuildWarSkirmishTeamSet_REQ(Dictionary<byte, JArenaTeamInfo> dictTeamInfo)
        {
            JEvent jEvt = new JEvent(EEventID.eGuildWarSkirmishTeamSet_REQ);
            jEvt.Write().Put(dictTeamInfo);
            PushSendEvt(jEvt);
        }

        #region Awaken

        /// <summary>
        /// The three awaken requests share one payload, the long unit UID, and differ only by event
        /// ID.
        /// </summary>
        public void UnitAwakenStart_REQ(long nUnitUID)
        {
            JEvent jEvt = new JEvent(EEventID.eUnit_Awaken_Start_REQ);
            jEvt.Write().Put(nUnitUID);
            PushSendEvt(jEvt);
        }

        public void UnitAwakenComplete_REQ(long nUnitUID)
        {
            JEvent jEvt = new JEvent(EEventID.eUnit_Awaken_Complete_REQ);
            jEvt.Write().Put(nUnitUID);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// The give-up request carries the same unit UID as the start request.
        /// </summary>
        public void UnitAwakenGiveup_REQ(long nUnitUID)
        {
            JEvent jEvt = new JEvent(EEventID.eUnit_Awaken_Giveup_REQ);
            jEvt.Write().Put(nUnitUID);
            PushSendEvt(jEvt);
        }

        #endregion

        #region GuildRair

        /// <summary>
        /// Payload-free list request for guild raids.
        /// </summary>
        public void GuildRaidList_REQ()
        {
            JEvent jEvt = new JEvent(EEventID.eGuildRaidList_REQ);
            PushSendEvt(jEvt);
        }

        public void GuildRaidTeamSet_REQ(JArenaTeamInfo jTeamInfo)
        {
            JEvent jEvt = new JEvent(EEventID.eGuildRaidTeamSet_REQ);
            jEvt.Write().Put(jTeamInfo);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Raid ID, then level, both written as shorts.
        /// </summary>
        public void GuildRaidOpen_REQ(short sGuildRaidID, short sGuildRaidLv)
        {
            JEvent jEvt = new JEvent(EEventID.eGuildRaidOpen_REQ);
            jEvt.Write().Put(sGuildRaidID).Put(sGuildRaidLv);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Requests one raid's dungeon data by its long raid UID.
        /// </summary>
        public void GuildRaidDun_REQ(long nGuildRaidUID)
        {
            JEvent jEvt = new JEvent(EEventID.eGuildRaidDun_REQ);
            jEvt.Write().Put(nGuildRaidUID);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// The payload is raid UID, the list of int account UIDs, then the short dungeon index,
        /// which is written last.
        /// </summary>
        public void GuildRaidStart_REQ(long nGuildRaidUID, List<int> listAccountUID, short sDunIdx)
        {
            JEvent jEvt = new JEvent(EEventID.eGuildRaidStart_REQ);
            jEvt.Write().Put(nGuildRaidUID).Put(listAccountUID).Put(sDunIdx);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Start from the helper-selection popup, which GuildRaidDun_REQ opens for the boss stage:
        /// the dungeon index is -1, the value the start reply uses for the boss.
        /// </summary>
        public void GuildRaidStart_REQ(long nGuildRaidUID, List<int> listAccountUID)
        {
            // The constant -1 fits in a short and converts implicitly, so this call binds to the
            // three-argument overload rather than to itself.
            GuildRaidStart_REQ(nGuildRaidUID, listAccountUID, -1);
        }

        /// <summary>
        /// The payload is raid UID, damage rate as a float, dungeon index, success flag, then a
        /// byte star count. The index is the same short that GuildRaidStart_REQ writes.
        /// </summary>
        public void GuildRaidFinish_REQ(long nGuildRaidUID, float fDamageRate, short sDunIdx, bool bDunSuccess, byte byStar)
        {
            JEvent jEvt = new JEvent(EEventID.eGuildRaidFinish_REQ);
            jEvt.Write().Put(nGuildRaidUID).Put(fDamageRate).Put(sDunIdx).Put(bDunSuccess).Put(byStar);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Payload-free, unlike the receipt request below, which names one raid.
        /// </summary>
        public void GuildRaidRewardList_REQ()
        {
            JEvent jEvt = new JEvent(EEventID.eGuildRaidRewardList_REQ);
            PushSendEvt(jEvt);
        }

        public void GuildRaidRewardReceipt_REQ(long nGuildRaidUID)
        {
            JEvent jEvt = new JEvent(EEventID.eGuildRaidRewardReceipt_REQ);
            jEvt.Write().Put(nGuildRaidUID);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Asks for per-user damage of one raid by its long UID.
        /// </summary>
        public void GuildRaidUserDamageList_REQ(long nGuildRaidUID)
        {
            JEvent jEvt = new JEvent(EEventID.eGuildRaidUserDamageList_REQ);
            jEvt.Write().Put(nGuildRaidUID);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Buys play count for one raid. WorldRaid's counterpart below writes no UID.
        /// </summary>
        public void GuildRaidBuyPlayCnt_REQ(long nGuildRaidUID)
        {
            JEvent jEvt = new JEvent(EEventID.eGuildRaidBuyPlayCnt_REQ);
            jEvt.Write().Put(nGuildRaidUID);
            PushSendEvt(jEvt);
        }

        #endregion

        #region Costume

        /// <summary>
        /// Upgrades one costume identified by a short ID.
        /// </summary>
        public void CostumeUpgrade_REQ(short sCostumeID)
        {
            JEvent jEvent = new JEvent(EEventID.eCostumeUpgrade_REQ);
            jEvent.Write().Put(sCostumeID);
            PushSendEvt(jEvent);
        }

        #endregion

        #region Spirit

        /// <summary>
        /// Creation takes a short spirit stone ID, while growth and passive level-up take the long
        /// UID of an existing spirit.
        /// </summary>
        public void SpiritCreate_REQ(short sSpiritStoneID)
        {
            JEvent jEvent = new JEvent(EEventID.eSpiritCreate_REQ);
            jEvent.Write().Put(sSpiritStoneID);
            PushSendEvt(jEvent);
        }

        public void SpiritGrowth_REQ(long nSpiritUID)
        {
            JEvent jEvent = new JEvent(EEventID.eSpiritGrowth_REQ);
            jEvent.Write().Put(nSpiritUID);
            PushSendEvt(jEvent);
        }

        /// <summary>
        /// The passive index is written as an int after the spirit UID.
        /// </summary>
        public void Spirit_PassiveLvup_REQ(long nSpiritUID, int nPassiveIndex)
        {
            JEvent jEvent = new JEvent(EEventID.eSpirit_PassiveLvup_REQ);
            jEvent.Write().Put(nSpiritUID).Put(nPassiveIndex);
            PushSendEvt(jEvent);
        }

        #endregion

        /// <summary>
        /// The notice string is written as given; no length or content check happens here.
        /// </summary>
        public void GuildNoticeLong_REQ(string strNotice)
        {
            JEvent jEvent = new JEvent(EEventID.eGuildNoticeLong_REQ);
            jEvent.Write().Put(strNotice);
            PushSendEvt(jEvent);
        }

        #region WorldRaid

        /// <summary>
        /// Sends the whole list of JRewardInfo materials in one event.
        /// </summary>
        public void WorldRaidDonate_REQ(List<JRewardInfo> listMaterial)
        {
            JEvent jEvent = new JEvent(EEventID.eWorldRaidDonate_REQ);
            jEvent.Write().Put(listMaterial);
            PushSendEvt(jEvent);
        }

        public void WorldRaidStart_REQ()
        {
            JEvent jEvent = new JEvent(EEventID.eWorldRaidStart_REQ);
            PushSendEvt(jEvent);
        }

        /// <summary>
        /// Reported damage is written as a long.
        /// </summary>
        public void WorldRaidFinish_REQ(long nDamage)
        {
            JEvent jEvent = new JEvent(EEventID.eWorldRaidFinish_REQ);
            jEvent.Write().Put(nDamage);
            PushSendEvt(jEvent);
        }

        /// <summary>
        /// Only the bCurWorldRaid flag is written.
        /// </summary>
        public void WorldRaidRank_REQ(bool bCurWorldRaid)
        {
            JEvent jEvent = new JEvent(EEventID.eWorldRaidRank_REQ);
            jEvent.Write().Put(bCurWorldRaid);
            PushSendEvt(jEvent);
        }

        public void WorldRaidDonateRank_REQ()
        {
            JEvent jEvent = new JEvent(EEventID.eWorldRaidDonateRank_REQ);
            PushSendEvt(jEvent);
        }

        /// <summary>
        /// Sends the world raid play-count purchase with an empty payload, like
        /// GuildRaidBuyPlayCnt_REQ but without a raid UID.
        /// </summary>
        public void OnWorldRaidBuyPlayCnt_REQ()
        {
            JEvent jEvent = new JEvent(EEventID.eWorldRaidBuyPlayCnt_REQ);
            PushSendEvt(jEvent);
        }
        #endregion

        /// <summary>
        /// Sends the full list of spirit UIDs in one request, not one spirit at a time.
        /// </summary>
        public void SpiritActiveSetting_REQ(List<long> listSpirit)
        {
            JEvent jEvent = new JEvent(EEventID.eSpiritActiveSetting_REQ);
            jEvent.Write().Put(listSpirit);
            PushSendEvt(jEvent);
        }

        #region Achieve
        public void AchieveList_REQ()
        {
            JEvent jEvent = new JEvent(EEventID.eAchieveList_REQ);
            PushSendEvt(jEvent);
        }
        /// <summary>
        /// Reward and client-decision requests both carry just the short achievement ID.
        /// </summary>
        public void AchieveReward_REQ(short sAchieveID)
        {
            JEvent jEvent = new JEvent(EEventID.eAchieveReward_REQ);
            jEvent.Write().Put(sAchieveID);
            PushSendEvt(jEvent);
        }
        public void AchieveClientDecision_REQ(short sAchieveID)
        {
            JEvent jEvent = new JEvent(EEventID.eAchieve_ClientDecision_REQ);
            jEvent.Write().Put(sAchieveID);
            PushSendEvt(jEvent);
        }
        #endregion
        #region GuildTribute
        public void GuildTribute_List_REQ()
        {
            JEvent jEvent = new JEvent(EEventID.eGuildTribute_List_REQ);
            PushSendEvt(jEvent);
        }
        /// <summary>
        /// Help request and cancel identify the tribute slot by a byte index. GuildTribute_REQ
        /// writes the target account UID before that index.
        /// </summary>
        public void GuildTribute_HelpRequest_REQ(byte byIdx)
        {
            JEvent jEvent = new JEvent(EEventID.eGuildTribute_HelpRequest_REQ);
            jEvent.Write().Put(byIdx);
            PushSendEvt(jEvent);
        }
        public void GuildTribute_HelpList_REQ()
        {
            JEvent jEvent = new JEvent(EEventID.eGuildTribute_HelpList_REQ);
            PushSendEvt(jEvent);
        }
        public void GuildTribute_HelpCancel_REQ(byte byIdx)
        {
            JEvent jEvent = new JEvent(EEventID.eGuildTribute_HelpCancel_REQ);
            jEvent.Write().Put(byIdx);
            PushSendEvt(jEvent);
        }
        public void GuildTribute_REQ(int nAccountUID, byte byIdx)
        {
            JEvent jEvent = new JEvent(EEventID.eGuildTribute_REQ);
            jEvent.Write().Put(nAccountUID).Put(byIdx);
            PushSendEvt(jEvent);
        }
        /// <summary>
        /// Daily and stack rewards are payload-free.
        /// </summary>
        public void GuildTribute_DailyReward_REQ()
        {
            JEvent jEvent = new JEvent(EEventID.eGuildTribute_DailyReward_REQ);
            PushSendEvt(jEvent);
        }
        public void GuildTribute_StackReward_REQ()
        {
            JEvent jEvent = new JEvent(EEventID.eGuildTribute_StackReward_REQ);
            PushSendEvt(jEvent);
        }
        #endregion

        /// <summary>
        /// Same shape as SmeltingStepUp_REQ: unit UID, slot byte, then a byte count capped at 255.
        /// </summary>
        public void EquipEnchantLevelUp_REQ(long nUnitUID, byte byEquipIdx, byte byEnchantLevelUpCnt)
        {
            JEvent jEvt = new JEvent(EEventID.eEquipEnchantLevelUp_REQ);
            jEvt.Write().Put(nUnitUID).Put(byEquipIdx).Put(byEnchantLevelUpCnt);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// The record requests carry no payload; the replay requests below carry one history UID
        /// each.
        /// </summary>
        public void LenusRecord_REQ()
        {
            JEvent jEvt = new JEvent(EEventID.eLenusRecord_REQ);
            PushSendEvt(jEvt);
        }

        public void LenusReplayGet_REQ(long nHistoryUID)
        {
            JEvent jEvt = new JEvent(EEventID.eLenusReplayGet_REQ);
            jEvt.Write().Put(nHistoryUID);
            PushSendEvt(jEvt);
        }

        public void LenusThisWeekRecord_REQ()
        {
            JEvent jEvt = new JEvent(EEventID.eLenus_ThisWeek_Record_REQ);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Same one-long payload as LenusReplayGet_REQ, under the this-week event ID.
        /// </summary>
        public void LenusThisWeekReplayGet_REQ(long nHistoryUID)
        {
            JEvent jEvt = new JEvent(EEventID.eLenus_ThisWeek_ReplayGet_REQ);
            jEvt.Write().Put(nHistoryUID);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Fetches one voice chat entry by its long UID.
        /// </summary>
        public void ChatVoiceGet_REQ(long nVoiceUID)
        {
            JEvent jEvt = new JEvent(EEventID.eChatVoiceGet_REQ);
            jEvt.Write().Put(nVoiceUID);
            PushSendEvt(jEvt);
        }

        #region HeltantDef

        /// <summary>
        /// Payload-free list request.
        /// </summary>
        public void HeltantDefList_REQ()
        {
            JEvent jEvt = new JEvent(EEventID.eHeltantDefList_REQ);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// The area index is written as a short, as in the start, finish and user-list requests
        /// below.
        /// </summary>
        public void HeltantDefMove_REQ(short sMoveAreaIdx)
        {
            JEvent jEvt = new JEvent(EEventID.eHeltantDefMove_REQ);
            jEvt.Write().Put(sMoveAreaIdx);
            PushSendEvt(jEvt);
        }

        public void HeltantDefCooltimeInit_REQ()
        {
            JEvent jEvt = new JEvent(EEventID.eHeltantDefCooltimeInit_REQ);
            PushSendEvt(jEvt);
        }

        public void HeltantDefStart_REQ(short sAttackAreaIdx)
        {
            JEvent jEvt = new JEvent(EEventID.eHeltantDefStart_REQ);
            jEvt.Write().Put(sAttackAreaIdx);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// The success flag is written before the area index.
        /// </summary>
        public void HeltantDefFinish_REQ(bool bSuccess, short sAttackAreaIdx)
        {
            JEvent jEvt = new JEvent(EEventID.eHeltantDefFinish_REQ);
            jEvt.Write().Put(bSuccess).Put(sAttackAreaIdx);
            PushSendEvt(jEvt);
        }

        public void HeltantDefRank_REQ()
        {
            JEvent jEvt = new JEvent(EEventID.eHeltantDefRank_REQ);
            PushSendEvt(jEvt);
        }

        public void HeltantDefRewardList_REQ()
        {
            JEvent jEvt = new JEvent(EEventID.eHeltantDefRewardList_REQ);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Claims one reward by the long UID of that reward entry.
        /// </summary>
        public void HeltantDefRewardReceipt_REQ(long nHelDefRewardUID)
        {
            JEvent jEvt = new JEvent(EEventID.eHeltantDefRewardReceipt_REQ);
            jEvt.Write().Put(nHelDefRewardUID);
            PushSendEvt(jEvt);
        }

        public void HeltantDefEnterUserList_REQ(short sAreaIdx)
        {
            JEvent jEvt = new JEvent(EEventID.eHeltantDefEnterUserList_REQ);
            jEvt.Write().Put(sAreaIdx);
            PushSendEvt(jEvt);
        }
        #endregion
        /// <summary>
        /// Unit UID, then an int count.
        /// </summary>
        public void UnitLowerJokerConversion_REQ(long nUnitUID, int nCount)
        {
            JEvent jEvt = new JEvent(EEventID.eUnitLowerJokerConversion_REQ);
            jEvt.Write().Put(nUnitUID).Put(nCount);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Appoint and cancel share one payload, the target account UID as an int.
        /// </summary>
        public void GuildSubMasterAppoint_REQ(int nTargetAccountUID)
        {
            JEvent jEvt = new JEvent(EEventID.eGuildSubMasterAppoint_REQ);
            jEvt.Write().Put(nTargetAccountUID);
            PushSendEvt(jEvt);
        }

        public void GuildSubMasterCancel_REQ(int nTargetAccountUID)
        {
            JEvent jEvt = new JEvent(EEventID.eGuildSubMasterCancel_REQ);
            jEvt.Write().Put(nTargetAccountUID);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// The ranking ID is written as a short.
        /// </summary>
        public void RankingList_REQ(short sRankingID)
        {
            JEvent jEvt = new JEvent(EEventID.eRankingList_REQ);
            jEvt.Write().Put(sRankingID);
            PushSendEvt(jEvt);
        }

        #region EternityForest

        public void EternityForestList_REQ()
        {
            JEvent jEvt = new JEvent(EEventID.eEternityForestList_REQ);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// The forest number is written as a byte.
        /// </summary>
        public void EternityForestStart_REQ(byte tiForestNum)
        {
            JEvent jEvt = new JEvent(EEventID.eEternityForestStart_REQ);
            jEvt.Write().Put(tiForestNum);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Writes the forest info object, then the remaining HP map keyed by long unit UID.
        /// </summary>
        public void EternityForestFinish_REQ(JEternityForestInfo jEternityForestInfo, Dictionary<long, float> dictEternityForestRemainUnitHP)
        {
            JEvent jEvt = new JEvent(EEventID.eEternityForestFinish_REQ);
            jEvt.Write().Put(jEternityForestInfo)
                        .Put(dictEternityForestRemainUnitHP);
            PushSendEvt(jEvt);
        }

        public void EternityForestAllReward_REQ()
        {
            JEvent jEvt = new JEvent(EEventID.eEternityForestAllReward_REQ);
            PushSendEvt(jEvt);
        }

        #endregion

        /// <summary>
        /// The floor is written as a byte, matching the other tower floor requests.
        /// </summary>
        public void TowerBuffRefresh_REQ(byte byFloor)
        {
            JEvent jEvt = new JEvent(EEventID.eTower_Buff_Refresh_REQ);
            jEvt.Write().Put(byFloor);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Both roulette requests are payload-free.
        /// </summary>
        public void RouletteAccountPoint_REQ()
        {
            JEvent jEvt = new JEvent(EEventID.eRouletteAccountPoint_REQ);
            PushSendEvt(jEvt);
        }

        public void RoulettePull_REQ()
        {
            JEvent jEvt = new JEvent(EEventID.eRoulettePull_REQ);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Sends a single JRewardInfo, whereas WorldRaidDonate_REQ sends a list of them.
        /// </summary>
        public void Decompose_REQ(JRewardInfo jDecomposeItem)
        {
            JEvent jEvt = new JEvent(EEventID.eDecompose_REQ);
            jEvt.Write().Put(jDecomposeItem);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// The written order matches the parameters: making UID, assist item ID, assist item count,
        /// making count. The IDs are shorts and the counts are ints.
        /// </summary>
        public void Making_REQ(short sMakingUID,short sAssistItemID,int nAssistItemCount, int nMakingCount)
        {
            JEvent jEvt = new JEvent(EEventID.eMaking_REQ);
            jEvt.Write().Put(sMakingUID).Put(sAssistItemID).Put(nAssistItemCount).Put(nMakingCount);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Unit UID, train type byte, int count, then the byte-to-bool option dictionary last.
        /// </summary>
        public void TrainingFreeTicket_REQ(long nUnitUID, byte byTrainType, int nCount, Dictionary<byte, bool> dictOption)
        {
            JEvent jEvt = new JEvent(EEventID.eTrainingFreeTicket_REQ);
            jEvt.Write().Put(nUnitUID).Put(byTrainType).Put(nCount).Put(dictOption);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Forest number and grade, both as bytes.
        /// </summary>
        public void EternityForestGradeChange_REQ(byte byForestNum, byte byForestGrade)
        {
            JEvent jEvt = new JEvent(EEventID.eEternityForestGradeChange_REQ);
            jEvt.Write().Put(byForestNum).Put(byForestGrade);
            PushSendEvt(jEvt);
        }
        /// <summary>
        /// Unit UID, equipment ID, then the consumed item ID.
        /// </summary>
        public void ConsumeItemEquipPromotionUp_REQ(long nUnitUID, short sEquipID, short sConsumeItemID)
        {
            JEvent jEvt = new JEvent(EEventID.eConsumeItemEquipPromotionUp_REQ);
            jEvt.Write().Put(nUnitUID).Put(sEquipID).Put(sConsumeItemID);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Only the consumed item ID is written; no unit is named.
        /// </summary>
        public void ConsumeItemAccountLvUp_REQ(short sConsumeItemID)
        {
            JEvent jEvt = new JEvent(EEventID.eConsumeItemAccountLvUp_REQ);
            jEvt.Write().Put(sConsumeItemID);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Unit UID, then the consumed item ID.
        /// </summary>
        public void ConsumeItemAbilityUp_REQ(long nUnitUID, short sConsumeItemID)
        {
            JEvent jEvt = new JEvent(EEventID.eConsumeItemAbilityUp_REQ);
            jEvt.Write().Put(nUnitUID).Put(sConsumeItemID);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Another account's unit: the account UID as an int, then the unit ID as a short.
        /// </summary>
        public void AnotherUnitInfo_REQ(int nAccountUID, short sUnitID)
        {
            JEvent jEvt = new JEvent(EEventID.eAnotherUnitInfo_REQ);
            jEvt.Write().Put(nAccountUID).Put(sUnitID);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// A single byte argument selects this overload, which sends eUnitInfoOpenStateChange_REQ
        /// rather than the unit lookup. Passing an int account UID with a short unit ID selects the
        /// other overload.
        /// </summary>
        public void AnotherUnitInfo_REQ(byte byOpenState)
        {
            JEvent jEvt = new JEvent(EEventID.eUnitInfoOpenStateChange_REQ);
            jEvt.Write().Put(byOpenState);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// The contents ID is written as a byte.
        /// </summary>
        public void ContentsOnOffCheck_REQ(byte byContentsID)
        {
            JEvent jEvt = new JEvent(EEventID.eContentsOnOffCheck_REQ);
            jEvt.Write().Put(byContentsID);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Payload-free list request.
        /// </summary>
        public void ServerTransferList_REQ()
        {
            JEvent jEvt = new JEvent(EEventID.eServerTransferList_REQ);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// The target server index is written as a short.
        /// </summary>
        public void ServerTransfer_REQ(short sChangeServerDBIdx)
        {
            JEvent jEvt = new JEvent(EEventID.eServerTransfer_REQ);
            jEvt.Write().Put(sChangeServerDBIdx);
            PushSendEvt(jEvt);
        }

        /// <summary>
        /// Writes the nickname string as given; nothing here checks it.
        /// </summary>
        public void ServerTransferAccountNickCreate_REQ(string strNick)
        {
            JEvent jEvt = new JEvent(EEventID.eServerTransferAccountNickCreate_REQ);
            jEvt.Write().Put(strNick);
            PushSendEvt(jEvt);
        }
    }
}
