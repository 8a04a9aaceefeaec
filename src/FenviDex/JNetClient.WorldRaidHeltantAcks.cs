/*
 * Handles server acknowledgement packets for world raid, achievements, spirit settings, guild
 * tribute, equipment enchant, Lenus records and replays, voice chat, Heltant defence, guild
 * sub-master changes and account ranking. Each handler reads its fields from the event with
 * chained Get calls in a fixed order, writes the results into static state on Info, the page
 * classes or RemainTime, then refreshes whichever pages are open by checking their static obj.
 * Some handlers send a follow-up request (AchieveList_REQ, HeltantDefRewardList_REQ,
 * GuildList_REQ) so the screen is rebuilt from fresh server data. Guild tribute handlers depend on
 * PageGuildTribute.todayInfo and stackPoint having been filled by the tribute list acknowledgement
 * first. The Heltant defence finish handler reads the area list cached by the list and move
 * handlers.
 */
using UnityEngine;
using System.Collections.Generic;

using UtilSys;
using JEvtSys;
using JClass;
using JEnum;
using JDict;

namespace FenviDex
{
    partial class JNetClient : JEvtMapper
    {
        /// <summary>
        /// Reads nothing from the event; builds three raid user entries from the player's own
        /// account, one for each of the WorldRaid_1, WorldRaid_2 and WorldRaid_3 parties, stores
        /// them in Info.raidUsers and starts the battle.
        /// </summary>
        protected JError OnWorldRaidStart_ACK(JEvent jEvt) // 월드레이드 시작
        {
            // The current party type is set before GetPartyAsList, which takes no party type
            // argument, and StartBattle below uses the same WorldRaid_1 type.
            Info.partyList.SetCurPartyType(PartyType.WorldRaid_1);

            var listUsers = new List<JBossUserInfo>();
            // 나
            JBossUserInfo jMe = new JBossUserInfo(Info.jAccountInfo);             
            jMe.m_sDBIdx = Info._sSelectServerUID;
            jMe.m_strNickTitle = Info.jAccountInfo.m_strNick;
            // The display nick becomes a localized label built with "1" (the other entries use "2"
            // and "3"), while the real account nick is kept in m_strNickTitle.
            jMe.m_strNick = STR.Get("UI0207", "1");
            jMe.m_sAccountLv = (short)Info.accountLv;
            jMe.m_listUnitList = new List<JUnitInfo>();
            // listParty is reused as a scratch buffer for all three entries; any party member
            // whose GetUnitInfo lookup returns null is skipped, so an entry can hold fewer units
            // than its party.
            var listParty = Info.partyList.GetPartyAsList(false);
            for (int i = 0; i < listParty.Count; ++i)
            {
                var jUnit = Info.GetUnitInfo(listParty[i], false);
                if (jUnit == null) continue;
                jMe.m_listUnitList.Add(jUnit);
            }
            listUsers.Add(jMe);

            // 파티원1
            JBossUserInfo jFriend1 = new JBossUserInfo(Info.jAccountInfo);
            // The second and third entries get account UIDs 1 and 2, while the first keeps
            // whatever UID the constructor gave it from the account info.
            jFriend1.m_nAccountUID = 1;
            jFriend1.m_sDBIdx = Info._sSelectServerUID;
            jFriend1.m_strNickTitle = Info.jAccountInfo.m_strNick;
            jFriend1.m_strNick = STR.Get("UI0207", "2");
            jFriend1.m_sAccountLv = (short)Info.accountLv;
            jFriend1.m_listUnitList = new List<JUnitInfo>();
            // Clearing first is required; otherwise the WorldRaid_1 units would be counted again
            // in this entry's unit list.
            listParty.Clear();
            listParty.AddRange(Info.partyList.GetFromPlayerPrabs(PartyType.WorldRaid_2).Values);
            for (int i = 0; i < listParty.Count; ++i)
            {
                var jUnit = Info.GetUnitInfo(listParty[i], false);
                if (jUnit == null) continue;
                jFriend1.m_listUnitList.Add(jUnit);
            }
            // Only the second and third entries get a unit score dictionary here.
            jFriend1.m_dictUnitScore = Info.GetDictUnitScore();
            listUsers.Add(jFriend1);

            // 파티원2
            JBossUserInfo jFriend2 = new JBossUserInfo(Info.jAccountInfo);
            jFriend2.m_nAccountUID = 2;
            jFriend2.m_sDBIdx = Info._sSelectServerUID;
            jFriend2.m_strNickTitle = Info.jAccountInfo.m_strNick;
            jFriend2.m_strNick = STR.Get("UI0207", "3");
            jFriend2.m_sAccountLv = (short)Info.accountLv;
            jFriend2.m_listUnitList = new List<JUnitInfo>();
            listParty.Clear();
            listParty.AddRange(Info.partyList.GetFromPlayerPrabs(PartyType.WorldRaid_3).Values);
            for (int i = 0; i < listParty.Count; ++i)
            {
                var jUnit = Info.GetUnitInfo(listParty[i], false);
                if (jUnit == null) continue;
                jFriend2.m_listUnitList.Add(jUnit);
            }
            jFriend2.m_dictUnitScore = Info.GetDictUnitScore();
            listUsers.Add(jFriend2);

            // Order of the list is the player's WorldRaid_1 entry, then WorldRaid_2, then
            // WorldRaid_3.
            Info.raidUsers = listUsers;
            
            Info.StartBattle(PartyType.WorldRaid_1);
            PageRaid.lastEnterRaidType = PageRaid.ERaidType.WorldRaid;
            // The attack alarm stays on only while more than one play remains, e.g. m_sPlayCnt 2
            // gives true and 1 gives false.
            AlarmIcon.jAlarm.m_bAlramWorldRaidAttack = (PageRaid.jWorldRaidInfo.m_sPlayCnt > 1);

            VBPlugin.Obj.IgaCountingEvent("mountainboss", 0);

            return JError.eFRET_OK;
        }
        protected JError OnWorldRaidFinish_ACK(JEvent jEvt) // 월드레이드 종료
        {
            long nTotDmg = 0;
            jEvt.Read().Get(ref nTotDmg);

            // The battle world may already be gone, so the finish report runs only when
            // World.single exists.
            if (World.single != null)
            {
                World.single.ReportFinishResult();
            }

            if (PagePlayDungeon.obj)
                PagePlayDungeon.obj.ActiveRaidDmgMeter(false);

            // The popup returned by PageMgr.Add is cast directly to PageBattleTitle and set up to
            // show the world raid reward.
            PageBattleTitle jPage = (PageBattleTitle)PageMgr.Add("PopupBattleTitle");
            jPage.SetWorldRaidReward();
            
            return JError.eFRET_OK;
        }
        protected JError OnWorldRaidRank_ACK(JEvent jEvt) // 월드레이드 랭킹 정보
        {
            List<JWorldRaidRankInfo> listInfo = new List<JWorldRaidRankInfo>();
            JWorldRaidRankInfo jMyInfo = new JWorldRaidRankInfo();
            // Field order on the wire is the rank list, then the player's own rank entry.
            jEvt.Read().Get(ref listInfo).Get(ref jMyInfo);

            // An empty ranking shows a system message instead of opening the record popup.
            if (listInfo.Count > 0)
            {
                var jPage = (PageWorldRaidRecordList)PageMgr.Add("PopupWorldRaidRecordList");
                jPage.SetInfo(listInfo, jMyInfo);
            }
            else
            {
                PageMgr.AddSystemMessage("UI1552"); // 랭킹 정보가 없습니다
            }

            return JError.eFRET_OK;
        }
        protected JError OnWorldRaidDonateRank_ACK(JEvent jEvt) // 월드레이드 드 랭킹 정보
        {
            List<JWorldRaidDonateRankInfo> listInfo = new List<JWorldRaidDonateRankInfo>();
            JWorldRaidExtraInfo jWorldRaidExtraInfo = new JWorldRaidExtraInfo();
            // Field order is the donation rank list, then the extra raid info.
            jEvt.Read().Get(ref listInfo).Get(ref jWorldRaidExtraInfo);
            // The extra info is stored, and the best-donate view refreshed, even when the rank
            // list turns out to be empty.
            PageRaid.jWorldRaidExtraInfo = jWorldRaidExtraInfo;

            if (PageRaid.obj != null)
            {
                PageRaid.obj.RefreshBestDonate();
            }
            
            if (listInfo.Count > 0)
            {
                PageList jPage = (PageList)PageMgr.Add("PopupList");
                jPage.SetWorldRaidBuffConfirmList(listInfo);
            }
            else
            {
                PageMgr.AddSystemMessage("UI1552"); // 랭킹 정보가 없습니다
            }

            return JError.eFRET_OK;
        }
        protected JError OnWorldRaidBuyPlayCnt_ACK(JEvent jEvt) // 월드레이드 횟수 충전 (구매)
        {
            byte byMoneyType = 0;
            int nMoney = 0;
            int nRecoveryPlayCnt = 0;
            // Wire order is money type, recovered play count, then money amount, which differs
            // from the order of the local declarations.
            jEvt.Read().Get(ref byMoneyType).Get(ref nRecoveryPlayCnt).Get(ref nMoney);

            // Closes the confirmation message box if one is open before applying the purchase.
            if (PageMsgBox.obj != null) PageMgr.RemoveTop(PageMsgBox.obj);

            // The paid money is applied to the account through its money type.
            Info.jAccountInfo.InsertMoney(byMoneyType, nMoney);
            if (PageRaid.obj != null) PageRaid.obj.BuyWorldRaidPlayCnt();

            PageMgr.AddSystemMessage("UI1914"); // 도전횟수가 회복되었습니다.
            // After a purchase the attack alarm is switched on without checking the remaining play
            // count.
            AlarmIcon.jAlarm.m_bAlramWorldRaidAttack = true;
            return JError.eFRET_OK;
        }

        protected JError OnSpiritActiveSetting_ACK(JEvent jEvt)
        {
            Dictionary<long, JSpiritInfo> dictSpiritActive = new Dictionary<long, JSpiritInfo>();
            jEvt.Read().Get(ref dictSpiritActive);

            // The whole active-spirit dictionary is replaced by the server's copy, not merged.
            Info.jAccountInfo.m_dictSpiritActive = dictSpiritActive;

            if (PageSpiritList.obj != null) PageSpiritList.obj.RefreshList();
            // The party spirit setup page is closed once the new setting has been applied.
            if (PageSetPartySpirit.obj != null) PageMgr.RemoveTop(PageSetPartySpirit.obj);

            return JError.eFRET_OK;
        }

        protected JError OnAchieveList_ACK(JEvent jEvt)
        {
            Dictionary<short, bool> dictQuestPossible = new Dictionary<short, bool>();
            Dictionary<short, JAchieveInfo> dictAchieveInfo = new Dictionary<short, JAchieveInfo>();
            Dictionary<short, JAchieveTypeCountInfo> dictAchieveTypeCountInfo = new Dictionary<short, JAchieveTypeCountInfo>();
            jEvt.Read().Get(ref dictQuestPossible).Get(ref dictAchieveInfo).Get(ref dictAchieveTypeCountInfo);

            // The achievement data is only forwarded when the quest list page is open; otherwise
            // it is dropped.
            if (PageQuestList.obj != null)
                PageQuestList.obj.SetAchievementList(dictQuestPossible, dictAchieveInfo, dictAchieveTypeCountInfo);
            
            return JError.eFRET_OK;
        }

        protected JError OnAchieveReward_ACK(JEvent jEvt)
        {
            JDropInfo jDrop = new JDropInfo();
            List<JMoneyInfo> listMone = new List<JMoneyInfo>();
            bool bGogi = false;
            short nLevel = 0;
            short nLevelAchv = -1;
            // Wire order is drop info, money list, level-up flag, level, then a second level
            // value.
            jEvt.Read().Get(ref jDrop).Get(ref listMone).Get(ref bGogi).Get(ref nLevel).Get(ref nLevelAchv);

            // Money and items go into the account before the reward popup is shown.
            Info.jAccountInfo.InsertMoney(listMone);
            Info.jAccountInfo.InsertItem(jDrop);

            PageMgr.Add("PopupMultipleReward");
            // PageMultipleReward.obj is read right after PageMgr.Add, so this relies on that
            // page's obj being set by the time Add returns.
            PageMultipleReward.obj.SetReward(jDrop, listMone);

            // When the flag is set the account level is replaced by the received level and the
            // level-up page is flagged for display.
            if (bGogi)
            {
                Info.jAccountInfo.m_sGogi = nLevel;
                PageLevelUp.showLevelUpPage = true;
            }

            // Requests the achievement list again so the claimed reward shows its new state.
            AchieveList_REQ();
            return JError.eFRET_OK;
        }

        protected JError OnAchieve_ClientDecision_ACK(JEvent jEvt)
        {
            // Re-requests the achievement list only when the quest list page is open on the
            // achievement tab.
            if (PageQuestList.obj && PageQuestList.obj.CurQuestType == EQuestTypeList.eAchievementList)
            {
                AchieveList_REQ();
            }

            return JError.eFRET_OK;
        }

        protected JError OnGuildTribute_List_ACK(JEvent jEvt) // 가디 제물 재료 리스트 받기
        {
            JGuildTributeTodayInfo jTodayInfo = new JGuildTributeTodayInfo();
            jEvt.Read().Get(ref jTodayInfo);

            // Both values are cached statically; stackPoint is the baseline that
            // OnGuildTribute_ACK later subtracts from to work out the points gained.
            PageGuildTribute.todayInfo = jTodayInfo;
            PageGuildTribute.stackPoint = jTodayInfo.m_sStackPoint;
            PageMgr.Add("PopupGuildTribute");
            return JError.eFRET_OK;
        }
        protected JError OnGuildTribute_HelpRequest_ACK(JEvent jEvt) // 재료 지원 요청 보내고 받기
        {
            byte byIdx = 0;
            jEvt.Read().Get(ref byIdx);

            // byIdx indexes m_arNeedItem of the cached today info, so this requires
            // OnGuildTribute_List_ACK to have run first.
            PageGuildTribute.todayInfo.m_arNeedItem[byIdx].m_eState = JGuildTributeItem.EState.eRequest;

            if (PageGuildTribute.obj)
                PageGuildTribute.obj.RefreshUI();
            
            // A fixed system message confirms that the help request was sent.
            PageMgr.AddSystemMessage("UI1921");
            return JError.eFRET_OK;
        }
        protected JError OnGuildTribute_HelpList_ACK(JEvent jEvt) // 도와주기 요청 리스트 받기
        {
            List<JGuildTributeReqInfo> listInfo = new List<JGuildTributeReqInfo>();
            jEvt.Read().Get(ref listInfo);

            PageMgr.Add("PopupGuildTributeHelpList");
            // The help list page's obj is used right after PageMgr.Add, the same pattern as the
            // reward popups.
            PageGuildTributeHelpList.obj.SetInfo(listInfo);

            return JError.eFRET_OK;
        }
        protected JError OnGuildTribute_HelpCancel_ACK(JEvent jEvt) // 도와주기 요청 취소 
        {
            byte byItemIdx = 0;
            jEvt.Read().Get(ref byItemIdx);

            // Cancelling a help request puts the item back into the eReady state.
            PageGuildTribute.todayInfo.m_arNeedItem[byItemIdx].m_eState = JGuildTributeItem.EState.eReady;

            if (PageGuildTribute.obj)
                PageGuildTribute.obj.RefreshUI();

            return JError.eFRET_OK;
        }
        protected JError OnGuildTribute_ACK(JEvent jEvt) // 가디 제물(본인,도와주기)
        {
            int nTargetUid = -1;
            byte byItemIdx = 0;
            short sStackPoint = 0;
            List<JResultInfo> listResult = new List<JResultInfo>();
            string sUserNick = string.Empty;
            // Wire order is target UID, item index, result items, new stack point, then the nick
            // of the user who gave the item.
            jEvt.Read().Get(ref nTargetUid).Get(ref byItemIdx).Get(ref listResult).Get(ref sStackPoint).Get(ref sUserNick);

            Info.jAccountInfo.InsertItem(listResult);

            // Gained points are the new total minus the cached one, e.g. a cached 10 and a
            // received 13 give 3.
            int nAddStackPoint = (int)sStackPoint - PageGuildTribute.stackPoint;
            PageGuildTribute.stackPoint = sStackPoint;

            // Closes the confirmation message box before updating the tribute views.
            if (PageMsgBox.obj != null) PageMgr.RemoveTop(PageMsgBox.obj); // 팝업 제거

            JGuildTributeItem jItem = null;
            // A target UID equal to the player's own means the player's own item was filled; any
            // other UID means the player helped another user's request.
            if (nTargetUid == Info.jAccountInfo.m_nAccountUID)
            {
                jItem = PageGuildTribute.todayInfo.m_arNeedItem[byItemIdx];
                jItem.m_eState = JGuildTributeItem.EState.eComplete;
                jItem.m_strTributeUserNick = sUserNick;
            }
            else
            {
                // The other user's request item is looked up by target UID and item index through
                // the help list page.
                jItem = PageGuildTributeHelpList.GetReqItemInfo(nTargetUid, byItemIdx);
                jItem.m_eState = JGuildTributeItem.EState.eRequestComplete;
                jItem.m_strTributeUserNick = sUserNick;
            }

            if (PageGuildTribute.obj)
            {
                PageGuildTribute.obj.RefreshUI();
                PageGuildTribute.obj.RefreshTrbtRewardInfo();
            }

            if (PageGuildTributeHelpList.obj)
            {
                // Only the help list row for the target user is redrawn.
                PageGuildTributeHelpList.obj.RefreshElt(nTargetUid);
            }

            // A positive gain shows the message with the gained amount; zero or a negative
            // difference shows the plain tribute message.
            if (nAddStackPoint > 0)
                PageMgr.AddSystemMessage("UI1922", nAddStackPoint.ToString());
            else
                PageMgr.AddSystemMessage("UI1930"); // "재료를 바쳤습니다."
            
            return JError.eFRET_OK;
        }
        protected JError OnGuildTribute_DailyReward_ACK(JEvent jEvt) // 일일 보상
        {
            JDropInfo jDrop = new JDropInfo();
            List<JMoneyInfo> listMoney = new List<JMoneyInfo>();
            jEvt.Read().Get(ref jDrop).Get(ref listMoney);

            Info.jAccountInfo.InsertMoney(listMoney);
            Info.jAccountInfo.InsertItem(jDrop);

            PageMgr.Add("PopupMultipleReward");
            PageMultipleReward.obj.SetReward(jDrop, listMoney);

            // Marks the daily reward as taken in the cached info so the page no longer offers it.
            PageGuildTribute.todayInfo.m_bDailyRewardGet = true;

            if (PageGuildTribute.obj)
            {
                PageGuildTribute.obj.RefreshUI();
                PageGuildTribute.obj.RefreshTrbtRewardInfo();
            }
            return JError.eFRET_OK;
        }
        protected JError OnGuildTribute_StackReward_ACK(JEvent jEvt) // 누적 보상
        {
            JDropInfo jDrop = new JDropInfo();
            List<JMoneyInfo> listMoney = new List<JMoneyInfo>();
            JRewardInfo jNextReward = new JRewardInfo();
            short sStackPoint = 0;
            jEvt.Read().Get(ref jDrop).Get(ref listMoney).Get(ref jNextReward).Get(ref sStackPoint);

            // The stack point total and the next stacked reward are both replaced from the server.
            PageGuildTribute.stackPoint = sStackPoint;
            PageGuildTribute.todayInfo.m_jTributeReward = jNextReward;

            Info.jAccountInfo.InsertMoney(listMoney);
            Info.jAccountInfo.InsertItem(jDrop);

            PageMgr.Add("PopupMultipleReward");
            PageMultipleReward.obj.SetReward(jDrop, listMoney);

            PageGuildTribute.obj.RefreshTrbtRewardInfo();
            return JError.eFRET_OK;
        }
        protected JError OnEquipEnchantLevelUp_ACK(JEvent jEvt) // 장비 인챈트 업그레이드
        {
            long lPartyID = -1;
            byte byEquipIdx = 0;
            JEquipmentInfo jItemSmith = new JEquipmentInfo();
            JResultInfo jResult = new JResultInfo();
            int nExpGold = 0;
            jEvt.Read().Get(ref lPartyID).Get(ref byEquipIdx).Get(ref jItemSmith).Get(ref jResult).Get(ref nExpGold);

            // Gold is overwritten with the server's value rather than adjusted by a difference.
            Info.jAccountInfo.m_nGold = nExpGold;
            Info.jAccountInfo.InsertItem(jResult);
            // The upgraded equipment is written back to the unit identified by the party ID.
            Info.jAccountInfo.InsertEquipItem(lPartyID, jItemSmith);

            if (PageItemUpgrade.obj)
            {
                PageItemUpgrade.obj.RefreshUnitInfo(lPartyID);
                // The enchant view is updated for the same equipment slot index that was read from
                // the event.
                PageItemUpgrade.obj.RefreshEnchantInfo(byEquipIdx, jItemSmith);
            }

            if (PageUnitInfo.obj)
            {
                // Sets sendNext on the unit info page if it is open.
                PageUnitInfo.obj.sendNext = true;
            }

            return JError.eFRET_OK;
        }
        protected JError OnLenusRecord_ACK(JEvent jEvt) // 레누스의 기록(전 서버 랭킹)
        {
            List<JLenusRecordInfo> listInfo = new List<JLenusRecordInfo>();
            jEvt.Read().Get(ref listInfo);

            PageList jPage = (PageList)PageMgr.Add("PopupList");
            // Unlike the other ranking handlers, this opens the list popup without checking for an
            // empty list.
            jPage.SetLenusRecordList(listInfo);
            return JError.eFRET_OK;
        }
        protected JError OnLenusReplayGet_ACK(JEvent jEvt)
        {
            List<byte> listReplayInfo = new List<byte>();
            jEvt.Read().Get(ref listReplayInfo);

            // An empty replay buffer shows a message and returns before any scene change.
            if (listReplayInfo.Count <= 0)
            {
                PageMgr.AddSystemMessage("UI1970"); // 리플레이 정보가 없습니다.
                return JError.eFRET_OK;
            }

            // The replay list is cleared so it holds only this one replay.
            PageReplayDungeon.listReplay.Clear();
            PageReplayDungeon.listReplay.Add(listReplayInfo);

            // After starting the replay scene the current Lenus tab is remembered, and if a list
            // popup was open a reopen of the replay popup is reserved.
            PageMgr.LoadScene("BattleReplay");

            if (PageLenus.obj)
            {
                Info.lenusTab = PageLenus.obj.GetLenusTabType();

                if (PageList.obj)
                {
                    Info.ReservePopupLenusReplay = true;
                } 
            }

            return JError.eFRET_OK;
        }
        protected JError OnLenus_ThisWeek_Record_ACK(JEvent jEvt) // 이번 주 레누스의 기록(개인 랭킹)
        {
            List<JLenusRecordInfo> listInfo = new List<JLenusRecordInfo>();
            jEvt.Read().Get(ref listInfo);

            if (PageLenus.obj != null)
            {
                PageLenus.obj.SetReplayList(listInfo);
            }
            
            return JError.eFRET_OK;
        }
        /// <summary>
        /// Same flow as OnLenusReplayGet_ACK, used for this week's personal records.
        /// </summary>
        protected JError OnLenus_ThisWeek_ReplayGet_ACK(JEvent jEvt)
        {
            List<byte> listReplayInfo = new List<byte>();
            jEvt.Read().Get(ref listReplayInfo);

            if (listReplayInfo.Count <= 0)
            {
                PageMgr.AddSystemMessage("UI1970"); // 리플레이 정보가 없습니다.
                return JError.eFRET_OK;
            }

            PageReplayDungeon.listReplay.Clear();
            PageReplayDungeon.listReplay.Add(listReplayInfo);

            PageMgr.LoadScene("BattleReplay");

            if (PageLenus.obj)
            {
                Info.lenusTab = PageLenus.obj.GetLenusTabType();

                if (PageList.obj)
                {
                    Info.ReservePopupLenusReplay = true;
                }
            }

            return JError.eFRET_OK;
        }

        protected JError OnChatVoiceGet_ACK(JEvent jEvt) // 음성 채팅 가져오기 패킷
        {
            List<byte> listVoiceInfo = new List<byte>();
            List<byte> listVoiceBuffer = new List<byte>();
            jEvt.Read().Get(ref listVoiceInfo).Get(ref listVoiceBuffer);

            // A voice clip is saved and played only when the player exists and is not already
            // playing; otherwise it is dropped, while ackPlayVoice still runs in both cases.
            if (null != VoiceChatPlayer.obj && false == VoiceChatPlayer.obj.IsActivePlay)
            {
                VoiceChatPlayer.obj.saveVoice(listVoiceInfo, listVoiceBuffer);
                VoiceChatPlayer.obj.playSavedVoice();
            }
            Info.ackPlayVoice();
            return JError.eFRET_OK;
        }

        protected JError OnHeltantDefList_ACK(JEvent jEvt) // 헬탄트 수호기 영역 정보 리스트
        {
            List<JHeltantDefAreaInfo> listHeltantDefAreaInfo = new List<JHeltantDefAreaInfo>();
            JHeltantDefUserInfo jHeltantDefUserInfo = new JHeltantDefUserInfo();
            int nRank = 0;
            bool bReward = false;
            int nRemainTime = 0;
            // Wire order is area list, player info, rank, reward flag, then remaining time in
            // minutes.
            jEvt.Read().Get(ref listHeltantDefAreaInfo).Get(ref jHeltantDefUserInfo).Get(ref nRank).Get(ref bReward).Get(ref nRemainTime);

            if (PageMsgBox.obj != null) PageMgr.RemoveTop(PageMsgBox.obj);//팝업 제거

            PageHeltantDefence.nRank = nRank;

            _heltant_def_refresh_info(listHeltantDefAreaInfo, jHeltantDefUserInfo);

            // The list refresh timer repeats every 180 seconds, and the remaining play time is
            // turned from minutes into seconds, e.g. 5 becomes 300.
            RemainTime.Set(RemainTime.EType.eRpeat_HeltantDefList, 3 * 60); // repeat : 3min
            RemainTime.Set(RemainTime.EType.eHeltantDefPlayRemainTime, (60 * nRemainTime)); // 남은시간계산(분->초)
            // The reward alarm follows the reward flag sent with the list.
            PageHeltantDefence.RefreshHeltantDefAlarm(bReward);

            return JError.eFRET_OK;
        }
        protected JError OnHeltantDefMove_ACK(JEvent jEvt) // 같은 그룹에 있을 때 영역 이동
        {
            byte byGroupMoveSuccess = 0;
            short sBeforeAccessAreaIdx = -1;
            List<JHeltantDefAreaInfo> listHeltantDefAreaInfo = new List<JHeltantDefAreaInfo>();
            JHeltantDefUserInfo jHeltantDefUserInfo = new JHeltantDefUserInfo();
            jEvt.Read().Get(ref byGroupMoveSuccess).Get(ref sBeforeAccessAreaIdx).Get(ref listHeltantDefAreaInfo).Get(ref jHeltantDefUserInfo);

            // The path finder is told a packet has arrived before the area data is refreshed.
            HeltantDefPathFinder.ReceivePacket(false);

            _heltant_def_refresh_info(listHeltantDefAreaInfo, jHeltantDefUserInfo);
            return JError.eFRET_OK;
        }
        /// <summary>
        /// Shared by the list and move acknowledgements: stores area and player info, restarts the
        /// timers and refreshes or opens the defence page.
        /// </summary>
        private void _heltant_def_refresh_info(List<JHeltantDefAreaInfo> listHeltantDefAreaInfo, JHeltantDefUserInfo jHeltantDefUserInfo)
        {
            PageHeltantDefence.listAreaInfo = listHeltantDefAreaInfo; // 곰팡이 정보
            PageHeltantDefence.jMyInfo = jHeltantDefUserInfo; // 나의 정보
            // Received recovery time is raised by one, e.g. 59 becomes 60, to match the server, as
            // the existing comment notes.
            PageHeltantDefence.jMyInfo.m_nRecoveryRemainTime = (jHeltantDefUserInfo.m_nRecoveryRemainTime + 1); // 서버꺼 받고보니 1씩 느림

            // 받기 성공하면 다시 타이머 작동
            RemainTime.Set(RemainTime.EType.eHeltantDefListTime, 0);
            // The play count loop timer starts from the player's remaining recovery time and
            // repeats every m_sHelDefUserRecoveryTime minutes converted to seconds, e.g. 10 gives
            // 600.
            RemainTime.SetLoop(RemainTime.EType.eLoop_HeltantDefPlayCnt, jHeltantDefUserInfo.m_nRecoveryRemainTime, (Info.Statics.m_sHelDefUserRecoveryTime * 60));

            // 페이지 새로고침
            if (PageHeltantDefence.obj) PageHeltantDefence.obj.RefreshInfo();
            else Info.EnterContentScene(EContentType.eHeltantDef);

            if (PageHeltantDefDunInfo.obj) PageHeltantDefDunInfo.obj.RefreshInfo();
        }
        protected JError OnHeltantDefCooltimeInit_ACK(JEvent jEvt) // 시간 초기화 요청
        {
            int nCubic = 0;
            jEvt.Read().Get(ref nCubic);

            if (PageMsgBox.obj != null) PageMgr.RemoveTop(PageMsgBox.obj);//팝업 제거

            Info.jAccountInfo.m_nCubic = nCubic;

            // The remaining play count goes up by one but never above the max attack count from
            // the static data.
            if (PageHeltantDefence.jMyInfo.m_sPlayRemainCnt < Info.Statics.m_sHelDefMaxUserAttackCnt) PageHeltantDefence.jMyInfo.m_sPlayRemainCnt++;

            if (PageHeltantDefence.obj) PageHeltantDefence.obj.RefreshPlayCnt();

            // 알람 체크
            PageHeltantDefence.RefreshHeltantDefAlarm(Info.isHeltantDefReward);

            PageMgr.AddSystemMessage("UI0670"); // 하퍼의 시간이 가속 되었습니다.

            if (Info.autoBattleInfo.m_bAuto)
            {
                // While auto battle runs, the cubic cost from the static data is recorded as an
                // auto battle reward entry.
                Info.autoBattleInfo.SetReward(EMoneyType.eCubic, Info.Statics.m_nHelDefCooltimeInitCubic);
            }

            return JError.eFRET_OK;
        }
        protected JError OnHeltantDefStart_ACK(JEvent jEvt) // DM 서버에 "곰팡이 공격 시작" request
        {
            short sAttackAreaIdx = -1;
            jEvt.Read().Get(ref sAttackAreaIdx);

            if (PageAutoBattle.obj != null) PageMgr.RemoveTop(PageAutoBattle.obj);//팝업 제거
            
            // When the chat channel matches the Heltant defence entry channel, the entered zone's
            // area text is sent to chat before the battle starts.
            if (Info.sCurChatChannel == Info.HeltantDefEnterChatChannel)
            {
                string strSend = string.Empty;
                Info.AddStringHeltantDefArea(ref strSend, PageHeltantDefence.enterZoneIdx);
                JChatClient.Obj.ChatREQ(strSend);
            }

            Info.StartBattle(PartyType.HeltantDef);

            VBPlugin.Obj.IgaCountingEvent("Protect", 0);

            return JError.eFRET_OK;
        }
        protected JError OnHeltantDefFinish_ACK(JEvent jEvt) // DM 서버에 "곰팡이 공격 결과" ansser
        {
            bool bSuccess = false;
            short sAttackAreaIdx = -1;
            jEvt.Read().Get(ref bSuccess).Get(ref sAttackAreaIdx); // 승리 여부.

            PageBattleTitle jPage = (PageBattleTitle)PageMgr.Add("PopupBattleTitle");
            jPage.SetHeltantDefReward(bSuccess);

            // 자동전투
            if (Info.autoBattleInfo.m_bAuto && bSuccess)
            {
                // The area is looked up in the cached area list and the static table by the
                // attacked area index.
                var jArea = PageHeltantDefence.listAreaInfo.Find(x => x.m_sAreaIdx == sAttackAreaIdx); // old
                var jBase = Info.HeltantDef.m_dictHeltantDefAreaInfo[sAttackAreaIdx];

                byte bUserArea = System.Convert.ToByte(jArea.m_bUserArea);
                // Packs the area number into the upper bits and the user-area flag into the lowest
                // bit, e.g. area number 3 with a user area gives 3 << 8 | 1 = 769.
                int nCombineScore = (jBase.m_sAreaNum << 8 | bUserArea);
                // Attack score is used for a non-user area, defence score for a user area.
                int nScore = (!jArea.m_bUserArea ? jBase.m_nAttackScore : jBase.m_nDefScore);
                Info.autoBattleInfo.SetScore(EScoreType.eHeltanDefCombine, nCombineScore);
                Info.autoBattleInfo.SetScore(EScoreType.eHeltantDefScore, nScore);

                ++Info.autoBattleInfo.m_nCurCount;
            }

            return JError.eFRET_OK;
        }
        protected JError OnHeltantDefRank_ACK(JEvent jEvt) // 랭킹 정보
        {
            List<JHeltantDefRankInfo> listInfo = new List<JHeltantDefRankInfo>();
            JHeltantDefRankInfo jMyInfo = new JHeltantDefRankInfo();
            jEvt.Read().Get(ref listInfo).Get(ref jMyInfo);

            // An empty ranking shows a message instead of opening the list popup.
            if (listInfo.Count == 0)
            {
                PageMgr.AddSystemMessage("UI2016"); // 순위가 존재하지 않습니다.
            }
            else
            {
                PageList jPageInfo = (PageList)PageMgr.Add("PopupList");
                jPageInfo.SetHeltantDefRankList(listInfo);
            }

            return JError.eFRET_OK;
        }
        protected JError OnHeltantDefRewardList_ACK(JEvent jEvt) // 하퍼의 시간 보상 리스트
        {
            List<JHeltantDefRewardInfo> listInfo = new List<JHeltantDefRewardInfo>();
            jEvt.Read().Get(ref listInfo);

            // An already open list page is updated in place even with an empty list; otherwise an
            // empty list shows a message and a non-empty one opens the popup.
            if (PageList.obj != null)
            {
                PageList.obj.SetHeltantDefRewardList(listInfo);
            }
            else
            {
                if (listInfo.Count == 0)
                {
                    PageMgr.AddSystemMessage("UI1010"); //보상이 존재하지 않습니다.
                }
                else
                {
                    PageList jPageInfo = (PageList)PageMgr.Add("PopupList");
                    jPageInfo.SetHeltantDefRewardList(listInfo);
                }
            }

            // Request할 때마다 Check
            PageHeltantDefence.RefreshHeltantDefAlarm((listInfo.Count > 0));

            return JError.eFRET_OK;
        }
        protected JError OnHeltantDefRewardReceipt_ACK(JEvent jEvt) // 하퍼의 시간 보상 요청 수령
        {
            JDropInfo jDrop = new JDropInfo();
            List<JMoneyInfo> listMoney = new List<JMoneyInfo>();
            jEvt.Read().Get(ref jDrop).Get(ref listMoney);

            // Account updates and the popup happen only when something dropped or money was paid;
            // the reward list is requested again in either case.
            if (jDrop.isDrop || listMoney.Count > 0)            
            {
                Info.jAccountInfo.InsertMoney(listMoney);
                Info.jAccountInfo.InsertItem(jDrop);

                PageMgr.Add("PopupMultipleReward");
                PageMultipleReward.obj.SetReward(jDrop, listMoney);
            }

            HeltantDefRewardList_REQ();
            return JError.eFRET_OK;
        }
        protected JError OnHeltantDefEnterUserList_ACK(JEvent jEvt)
        {
            List<JHeltantDefEnterUserInfo> listUserInfo = new List<JHeltantDefEnterUserInfo>();
            JHeltantDefEnterUserInfo jMyInfo = new JHeltantDefEnterUserInfo();
            int nTotJoinUserCnt = 0;
            string strTopGuildName = string.Empty;
            int nTopGuildAttackCnt = 0;
            int nTotAttackCnt = 0;
            jEvt.Read().Get(ref listUserInfo).Get(ref jMyInfo).Get(ref nTotJoinUserCnt).Get(ref strTopGuildName).Get(ref nTopGuildAttackCnt).Get(ref nTotAttackCnt);

            // The separate fields are bundled into one object for the dungeon info page, which
            // only receives it while open.
            var jInfo = new JHeltantDefEnterInfo();
            jInfo.nTotAttackCnt = nTotAttackCnt;
            jInfo.nTotJoinUserCnt = nTotJoinUserCnt;
            jInfo.nTopGuildAttackCnt = nTopGuildAttackCnt;
            jInfo.strTopGuildName = strTopGuildName;
            jInfo.jMyInfo = jMyInfo;
            jInfo.listUserInfo = listUserInfo;

            if (PageHeltantDefDunInfo.obj)
            {
                PageHeltantDefDunInfo.obj.SetUserList(jInfo);
            }

            return JError.eFRET_OK;
        }

        protected JError OnGuildSubMasterAppoint_ACK(JEvent jEvt) //부길마 임명하기
        {
            int nTargetUID = -1;
            jEvt.Read().Get(ref nTargetUID);

            // Both the message box and the member info popup are closed before the guild list is
            // requested again.
            if (PageMsgBox.obj != null) PageMgr.RemoveTop(PageMsgBox.obj);//팝업 제거
            if (PageGuildPersonInfo.obj != null) PageMgr.RemoveTop(PageGuildPersonInfo.obj);//팝업 제거
            
            GuildList_REQ();

            return JError.eFRET_OK;
        }
        protected JError OnGuildSubMasterCancel_ACK(JEvent jEvt) //부길마 직위 박탈
        {
            int nTargetUID = -1;
            jEvt.Read().Get(ref nTargetUID);

            // Same closing and refresh steps as the appoint acknowledgement.
            if (PageMsgBox.obj != null) PageMgr.RemoveTop(PageMsgBox.obj);//팝업 제거
            if (PageGuildPersonInfo.obj != null) PageMgr.RemoveTop(PageGuildPersonInfo.obj);//팝업 제거

            GuildList_REQ();
            return JError.eFRET_OK;
        }

        protected JError OnRankingList_ACK(JEvent jEvt)
        {
            Dictionary<int, JAccountRankingInfo> dictInfos = new Dictionary<int, JAccountRankingInfo>();
            int nMyRankingPos = 0;
            long nLastRotationDate = 0;
            jEvt.Read().Get(ref dictInfos).Get(ref nMyRankingPos).Get(ref nLastRotationDate);

            // Only the ranking dictionary goes to the page, and only when it is open.
            if (PageRanking.obj != null)
                PageRanking.obj.SetRanking(dictInfos);
            
            return JError.eFRET_OK;
        }
    }
}
