/*
 * Handles server replies for the arena mode, guild skirmish defence, unit awakening, hell dungeon
 * runs and sweeps, guild raids, costume upgrades, spirits, the long guild notice and world raid
 * donations. Each handler reads its fields with chained Get calls in a fixed order, which must
 * match the order the packet was written in. It then copies the values into the shared Info,
 * jAccountInfo and page statics, and refreshes only the pages whose static obj reference is
 * currently set. Start handlers set battle state before calling Info.StartBattle. The arena, hell
 * dungeon and guild raid finish handlers report to World.single before opening the result popup.
 * Every handler returns eFRET_OK.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UtilSys;
using JEvtSys;
using JClass;
using JDict;


namespace FenviDex
{
    // Raty 아레나 ACK
    internal partial class JNetClient : global::UtilSys.JEvtMapper
    {

        /// <summary>
        /// Starts an arena battle. The remaining play count is stored as a short, and -1 is the
        /// default before reading.
        /// </summary>
        protected JError OnLettiArena_Start_ACK(JEvent jEvt)
        {
            //남은 플레이 갯수
            short playCount = -1;

            //데이터 읽기
            jEvt.Read()
                .Get(ref playCount);

            // The count lives in a static on PageLettiArena, so it is kept even when the arena
            // page is not open.
            PageLettiArena.remainPlay = playCount;

            // The auto-battle page is removed before StartBattle, so it is already closed when the
            // battle party starts.
            if (PageAutoBattle.obj)  //오토 중이면
                PageMgr.RemoveTop(PageAutoBattle.obj);

            //전파 교체
            Info.StartBattle(PartyType.LettiArena);

            VBPlugin.Obj.IgaCountingEvent("RatyTest", 0);

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Applies an arena result. It updates arena info and money, reports the finish to the
        /// world, opens the result popup and, in auto-battle, feeds the auto-battle counters.
        /// </summary>
        protected JError OnLettiArena_Finish_ACK(JEvent jEvt)
        {
            // The defaults are overwritten by the Get chain below, in the order the fields are
            // listed.
            int resultMoneyValue = -1;
            JLettiArenaInfo jNewInfo = new JLettiArenaInfo();
            JScoreInfo jScoreInfo = new JScoreInfo();
            bool isRankInSuccess = false;
            List<JLettiHistory> listLettiHistory = new List<JLettiHistory>();

            //데이터 읽기
            jEvt.Read()
                .Get(ref resultMoneyValue)
                .Get(ref jNewInfo)
                .Get(ref jScoreInfo)
                .Get(ref isRankInSuccess)
                .Get(ref listLettiHistory);

            // The previous top score must be captured before SetInfo replaces the arena info, so
            // the popup can compare the old and new scores.
            JScoreInfo oldInfo = PageLettiArena.jTopScore;
            PageLettiArena.SetInfo(jNewInfo, listLettiHistory);
            // The value returned by InsertMoney, not the raw packet value, is used for the popup
            // and for the auto-battle reward. The money type is passed as its byte code.
            int realResultMoneyValue = Info.jAccountInfo.InsertMoney((byte)EMoneyType.eLettiMoney, resultMoneyValue);
            if (World.single != null)
                World.single.ReportFinishResult(true);


            {
                // The popup is added by its resource name and cast to PageBattleTitle. The cast
                // throws if the page added is of another type.
                var page = (PageBattleTitle)PageMgr.Add("PopupBattleTitle");
                page.SetLettiArenaReward(isRankInSuccess, realResultMoneyValue, oldInfo, jScoreInfo);
            }
            // Only in auto-battle mode are the reward and total score passed to autoBattleInfo and
            // the run counter advanced, for example from 3 to 4 after this finish.
            if (Info.autoBattleInfo.m_bAuto)
            {
                Info.autoBattleInfo.SetReward(EMoneyType.eLettiMoney, realResultMoneyValue);
                Info.autoBattleInfo.SetScore(EScoreType.eLettiScore, jScoreInfo.m_nTotalScore);
                ++Info.autoBattleInfo.m_nCurCount;
            }


            return JError.eFRET_OK;
        }
        /// <summary>
        /// Completes a purchase of extra arena plays. It stores the purchase and refresh counts,
        /// applies the currency by the type code the server sent, and closes the purchase popup.
        /// </summary>
        protected JError OnLettiArena_PlayBuy_ACK(JEvent jEvt)
        {
            byte playCountBuyCount = 0;
            short refreshCnt = -1;
            byte byMoneyType = 0;
            int resultMoneyValue = 0;

            //데이터 읽기
            jEvt.Read()
                .Get(ref playCountBuyCount)
                .Get(ref refreshCnt)
                .Get(ref byMoneyType)
                .Get(ref resultMoneyValue);

            // PlayCountBuy is static, so the counts are stored even when the arena page is closed.
            // The page refresh below runs only if the page is open.
            PageLettiArena.PlayCountBuy(playCountBuyCount, refreshCnt);
            int realResultMoneyValue = Info.jAccountInfo.InsertMoney(byMoneyType, resultMoneyValue);

            //구입 팝업 닫기
            if (PageMsgBox.obj)
                PageMgr.RemoveTop(PageMsgBox.obj);

            if (PageLettiArena.obj)
                PageLettiArena.obj.RefreshMyInfo();

            // In auto-battle the returned value is recorded negated as an eCubic reward. A result
            // of 50 becomes -50.
            if (Info.autoBattleInfo.m_bAuto)
                Info.autoBattleInfo.SetReward(EMoneyType.eCubic, -realResultMoneyValue);

            return JError.eFRET_OK;
        }
        // Raty Rank List
        protected JError OnLettiArena_Rank_ACK(JEvent jEvt)
        {
            // The rank list is used only by the open arena page. If no arena page is open, the
            // list is discarded.
            List<JLettiRankInfo> listLettiRank = new List<JLettiRankInfo>();

            //데이터 읽기
            jEvt.Read()
                .Get(ref listLettiRank);

            if (PageLettiArena.obj)
                PageLettiArena.obj.SetRankList(listLettiRank);

            return JError.eFRET_OK;
        }


        // 길드 방어 팀 세팅
        protected JError OnGuildWarSkirmishTeamSet_ACK(JEvent jEvt)
        {
            // The defence teams arrive as a dictionary keyed by a byte. The whole dictionary is
            // handed to the guild war page after the party setup page closes.
            Dictionary<byte, JArenaTeamInfo> dicGuildSkirmishTeam = new Dictionary<byte, JArenaTeamInfo>();

            //데이터 읽기
            jEvt.Read()
                .Get(ref dicGuildSkirmishTeam);

            if (PageArenaSetParty.obj)
                PageMgr.RemoveTop(PageArenaSetParty.obj);

            if (PageGuildWar.obj)
                PageGuildWar.obj.RefreshSkirmishDefenceInfo(dicGuildSkirmishTeam);

            return JError.eFRET_OK;
        }


        // 유닛 각성 시작
        protected JError OnUnit_Awaken_Start_ACK(JEvent jEvt)
        {
            // Marks a unit as being awakened. The awaken grade is read to keep the packet order
            // but is not used here.
            Int64 unitUID = -1;
            byte awakenGrade = 0;

            //데이터 읽기
            jEvt.Read()
                .Get(ref unitUID)
                .Get(ref awakenGrade);

            //인벤 정보 변경
            JUnitInfo jUnitInfo = Info.GetUnitInfo(unitUID);
            // The unit's ID, not its UID, is stored as the awaken attempt marker, narrowed to
            // short. GetUnitInfo must find the unit, because its result is used without a null
            // check.
            Info.jAccountInfo.m_sAwakenTryUnitID = (short)jUnitInfo.m_sUnitID;

            if (PageUnitPieceInfo.obj)
                PageUnitPieceInfo.obj.RefreshAwakenInfo();

            if (PageUnitInfo.obj)
                PageUnitInfo.obj.RefreshUnitInfo(true, refreshAwakenButton: true);

            if (PageUnitList.obj)
                PageUnitList.obj.RefreshUnitElt(unitUID);

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Finishes an awakening. It writes the new grade onto the unit, clears the attempt marker,
        /// applies gold and items, refreshes the pages and plays the awaken effect.
        /// </summary>
        protected JError OnUnit_Awaken_Complete_ACK(JEvent jEvt)
        {
            Int64 unitUID = -1;
            byte awakenGrade = 0;
            int goldValue = -1;
            JUnitPieceInfo jPieceInfo = new JUnitPieceInfo();
            JResultInfo jResultInfo = new JResultInfo();

            //데이터 읽기
            jEvt.Read()
                .Get(ref unitUID)
                .Get(ref awakenGrade)
                .Get(ref goldValue)
                .Get(ref jPieceInfo)
                .Get(ref jResultInfo);

            //인벤 정보 변경
            var jUnit = Info.GetUnitInfo(unitUID);
            jUnit.m_byAwakenGrade = awakenGrade;
            // Resetting the marker to -1 matches what Giveup writes, so both paths leave no unit
            // marked as awakening.
            Info.jAccountInfo.m_sAwakenTryUnitID = -1;
            // Gold goes through InsertMoney, while the piece and result info go through
            // InsertItem. The three account changes are applied before any page refresh.
            Info.jAccountInfo.InsertMoney((byte)EMoneyType.eGold, goldValue);
            Info.jAccountInfo.InsertItem(jPieceInfo);
            Info.jAccountInfo.InsertItem(jResultInfo);

            //UI 갱신
            if (PageUnitInfo.obj)
            {
                PageUnitInfo.obj.RefreshUnitInfo(true, refreshAwakenButton: true);
                // The skill info is refreshed with the unit object already updated above, so it
                // sees the new awaken grade.
                PageUnitInfo.obj.RefreshSkillInfo(jUnit);
            }

            if (PageUnitList.obj)
                PageUnitList.obj.RefreshUnitElt(unitUID);

            //연출
            var go = GameObject.Instantiate(UIContainer.single.Get("UnitEvolutionEffect")) as GameObject;
            // The effect prefab is fetched from UIContainer and instantiated. The cast with as
            // gives null if the object is not a GameObject, and then GetComponent would throw.
            go.GetComponent<UnitEvolutionEffect>().ShowAwakenEffect();

            return JError.eFRET_OK;
        }
        /// <summary>
        /// Cancels an awakening attempt. Only the attempt marker changes; no grade, money or item
        /// is touched.
        /// </summary>
        protected JError OnUnit_Awaken_Giveup_ACK(JEvent jEvt)
        {
            Int64 unitUID = -1;

            //데이터 읽기
            jEvt.Read()
                .Get(ref unitUID);

            Info.jAccountInfo.m_sAwakenTryUnitID = -1;
            //UI 재지정
            if (PageUnitPieceInfo.obj)
            {
                PageUnitPieceInfo.obj.RefreshAwakenInfo();
                // CheckAfterAwakeCancel runs after RefreshAwakenInfo, so it works on the info that
                // has already been refreshed.
                PageUnitPieceInfo.obj.CheckAfterAwakeCancel();  //각성 시도후 취소했을때 다른 각성 아이템 필요여부 체크하여 갱신
            }

            if (PageUnitList.obj)
                PageUnitList.obj.RefreshUnitElt(unitUID);

            return JError.eFRET_OK;
        }

        // 지옥 던젼 시작
        protected JError OnDunHellStart_ACK(JEvent jEvt)
        {
            // Starts a hell dungeon run. The first two fields are read straight into World's
            // static totals, so they are in place before StartBattle runs.
            short newGogi = -1;

            //데이터 읽기
            jEvt.Read()
                .Get(ref World.totalItemPut)
                .Get(ref World.totalGoldPut)
                .Get(ref newGogi)
                ;

            // The new gogi value replaces the stored one instead of being added to it.
            Info.jAccountInfo.m_sGogi = newGogi;

            Info.StartBattle(PartyType.Battle);
            return JError.eFRET_OK;
        }
        // 지옥 던젼 종료
        protected JError OnDunHellFinish_ACK(JEvent jEvt)
        {
            // Applies the outcome of a hell dungeon run. Ten fields are read in order, and a clear
            // and a failure update different parts of the account.
            bool isClear = false;
            JDropInfo jItemDrop = new JDropInfo();
            int totalGold = 0;
            int totalExp = 0;
            short newGogi = 0;
            bool isLevelUp = false;
            Dictionary<Int64, int> dicLevelUp = new Dictionary<Int64, int>();
            JDunLimitInfo jDunLimitInfo = new JDunLimitInfo();
            int remainTimeForBlackMarket = 0;
            int resultMoneyValue = 0;

            //데이터 읽기
            jEvt.Read()
                .Get(ref isClear)
                .Get(ref jItemDrop)
                .Get(ref totalGold)
                .Get(ref totalExp)
                .Get(ref newGogi)
                .Get(ref isLevelUp)
                .Get(ref dicLevelUp)
                .Get(ref jDunLimitInfo)
                .Get(ref remainTimeForBlackMarket)
                .Get(ref resultMoneyValue)
                ;

            // The world is told the battle finished before the result popup opens.
            if (World.single != null)
                World.single.ReportFinishResult(true);

            // The popup receives the packet values directly, so it does not depend on the account
            // updates that follow.
            PageBattleTitle page = (PageBattleTitle)PageMgr.Add("PopupBattleTitle");
            page.SetDunReward(isClear, jDunLimitInfo.m_byStar, totalExp, totalGold, jItemDrop, dicLevelUp);

            // 클리어 성공 시
            if (isClear)
            {
                //획득 보상 갱신
                Info.jAccountInfo.m_sGogi = newGogi;
                // On a clear, gold and exp are replaced with the server's totals rather than added
                // to. Drops, unit exp, clear info, the black market timer and the MAT event are
                // also applied.
                Info.jAccountInfo.m_nGold = totalGold;
                Info.jAccountInfo.m_nExp = totalExp;
                Info.jAccountInfo.InsertItem(jItemDrop);
                Info.jAccountInfo.SetUnitExp(dicLevelUp);
                Info.jAccountInfo.UpdateDunClearInfo(EDunType.eDunHell, jDunLimitInfo);
                Info.jAccountInfo.SetBlackMarketRemainTime(remainTimeForBlackMarket);
                Info.SetMATEvent(EDunType.eDunHell, jDunLimitInfo.m_sDunID);
            }
            else
            {
                // On a failure only gogi and exp are replaced. Gold, drops, unit exp and clear
                // info are left as they were.
                Info.jAccountInfo.m_sGogi = newGogi;
                Info.jAccountInfo.m_nExp = totalExp;
            }

            // The cubic result is applied whether or not the run was cleared.
            Info.jAccountInfo.InsertMoney((byte)EMoneyType.eCubic, resultMoneyValue);

            //레벨업 팝업용 플래그 변경
            if (isLevelUp)
                PageLevelUp.showLevelUpPage = true;

            // CheckAddButtonEx runs last, after the account state above has been updated.
            page.CheckAddButtonEx(isClear);
            return JError.eFRET_OK;
        }

        // 지옥 소탕 종료
        protected JError OnSweepDunHellFinish_ACK(JEvent jEvt)
        {
            // Applies a hell dungeon sweep. The sweep result comes as a list of drop entries, one
            // per sweep.
            var jItemList = new List<JDropInfo>();
            int totalGold = 0;
            int totalExp = 0;
            short newGogi = 0;
            bool isLevelUp = false;
            short curLv = 0;
            var jDunLimitInfo = new JDunLimitInfo();
            List<JConsumeItemInfo> listReturnSweepTicket = new List<JConsumeItemInfo>();
            int remainTimeForBlackMarket = 0;
            int resultMoneyValue = 0;
            short dunID = -1;

            //데이터 읽기
            jEvt.Read()
                .Get(ref jItemList)
                .Get(ref totalGold)
                .Get(ref totalExp)
                .Get(ref newGogi)
                .Get(ref isLevelUp)
                .Get(ref curLv)
                .Get(ref jDunLimitInfo)
                .Get(ref listReturnSweepTicket)
                .Get(ref remainTimeForBlackMarket)
                .Get(ref resultMoneyValue)
                .Get(ref dunID)
                ;

            // Clear info, cubic and the black market timer are applied here. The remaining values
            // go to the shared SweepFinish helper.
            Info.jAccountInfo.UpdateDunClearInfo(EDunType.eDunHell, jDunLimitInfo);
            Info.jAccountInfo.InsertMoney((byte)EMoneyType.eCubic, resultMoneyValue);
            Info.jAccountInfo.SetBlackMarketRemainTime(remainTimeForBlackMarket);

            // SweepFinish receives the dungeon ID read last from the packet, together with the
            // drop list, totals, level flag, current level and returned tickets.
            SweepFinish(dunID, jItemList, totalGold, totalExp, newGogi, isLevelUp, curLv, listReturnSweepTicket);

            if (PageGuildInfo.obj)
                PageGuildInfo.obj.RefreshPoint();   //지옥 던전의 동맹 정보 부분만 갱신

            if (PageShop.obj)
                PageShop.obj.RefreshMoney();     //상점에서 상인의 깃폭 확인하는 부분이 있기 때문에 갱신하는걸로..

            // The MAT event is given the number of drop entries. For example, three entries from a
            // three-time sweep pass 3.
            Info.SetMATEvent(EDunType.eDunHell, dunID, jItemList.Count);
            return JError.eFRET_OK;
        }

        // 지옥 구매 시작
        protected JError OnDunHellInitBuy_ACK(JEvent jEvt)
        {
            // Completes the purchase of extra hell dungeon entries. It updates the remaining and
            // VIP refresh counts, charges the currency, and refreshes every open page that shows
            // entry counts.
            short refreashCount = -1;
            byte purchaseCount = 0;
            byte tryItemType = 0;
            int resultMoneyValue = 0;

            //데이터 읽기
            jEvt.Read()
                .Get(ref refreashCount)
                .Get(ref purchaseCount)
                .Get(ref tryItemType)
                .Get(ref resultMoneyValue);

            //구입 교섭중 팝업 닫기
            PageMgr.RemoveTop();

            //던전 도전 횟수 갱신
            Info.SetDungeonRemainCount(EDunType.eDunHell, refreashCount, (byte)Info.Statics.m_sHellClearCount);
            // The same refresh count is written both as the remaining entries above and as the VIP
            // refresh count here.
            Info.SetVIPRefreshCount(ERefreshBuyType.eBuyHellDunCnt, purchaseCount, refreashCount);
            Info.jAccountInfo.InsertMoney(tryItemType, resultMoneyValue);

            // 던전 선택 페이지 횟수 갱신
            if (PageSelectZone.obj)
                PageSelectZone.obj.RefreshEnterCount();

            // 던전 정보 횟수 갱신
            if (PageDunInfo.obj)
                PageDunInfo.obj.RefreshTotSweepCnt();

            // 유닛 획득 정보 갱신
            if (PageUnitInfo.obj)
            {
                // The gain list uses the viewed unit's UID when one is set. Otherwise it uses the
                // view-only unit ID. If both are -1, neither refresh runs.
                if (Info.curSelViewUnitUID != -1L)
                    PageUnitInfo.obj.RefreshGainDunList(Info.GetUnitInfo(Info.curSelViewUnitUID).m_sUnitID);
                else if (Info.curSelOnlyViewUnitID != -1)
                    PageUnitInfo.obj.RefreshGainDunList(Info.curSelOnlyViewUnitID);
            }

            // 장비 획득 정보 갱신
            if (PageItemUpgrade.obj)
                PageItemUpgrade.obj.RefreshGainSweep();

            // 획득처 정보 갱신
            if (PageGainPlace.obj)
                PageGainPlace.obj.RefreshGainInfo();

            PageMgr.AddSystemMessage("UI0563");

            return JError.eFRET_OK;
        }


        // 길드 레이드 목록
        protected JError OnGuildRaidList_ACK(JEvent jEvt)
        {
            // Receives the guild raid list, with the helper party, the open raids and the reward
            // alarm flag, in that order.
            JArenaTeamInfo helperParty = new JArenaTeamInfo();
            List<JGuildRaidInfo> listOpenRaidInfo = new List<JGuildRaidInfo>();
            bool isShowRewardAlarm = false;
            //데이터 읽기
            jEvt.Read()
                .Get(ref helperParty)
                .Get(ref listOpenRaidInfo)
                .Get(ref isShowRewardAlarm)
                ;
            // The statics are set before the branch below, so they are in place whether the zone
            // page refreshes in place or the content scene is entered.
            Info.guildRaidHelperPartyInfo = helperParty;
            PageSelectZone.listOpenRaidInfo = listOpenRaidInfo;
            PageSelectZone.RefreshRewardAlarmIcon(isShowRewardAlarm);
            // The guild raid list entry timer is set to 0.
            RemainTime.Set(RemainTime.EType.eGuildRaidListEnterTime, 0);

            if (PageSelectZone.obj)
            {
                // If the zone page is already open, any message box is closed and the raid info is
                // refreshed in place. Otherwise the guild raid content scene is entered.
                if (PageMsgBox.obj)
                    PageMgr.RemoveTop(PageMsgBox.obj);
                PageMgr.AddSystemMessage("UI1840");
                PageSelectZone.obj.RefreshRaidInfo(PageSelectZone.playGuildRaidLv, false, true);   // 동맹 레이드 정보 갱신
            }
            else
                Info.EnterContentScene(EContentType.eGuildRaid);

            return JError.eFRET_OK;
        }

        // 길드 레이드 파티 변경 결과
        protected JError OnGuildRaidTeamSet_ACK(JEvent jEvt)
        {
            // Stores the guild raid helper party after a change. The party setup page closes and a
            // system message shows before the zone page refresh.
            JArenaTeamInfo guildRaidHelperPartyInfo = new JArenaTeamInfo();
            //데이터 읽기
            jEvt.Read()
                .Get(ref guildRaidHelperPartyInfo);

            if (PageSetParty.obj)
                PageMgr.RemoveTop(PageSetParty.obj);
            PageMgr.AddSystemMessage("UI1453");

            Info.guildRaidHelperPartyInfo = guildRaidHelperPartyInfo;
            if (PageSelectZone.obj)
                PageSelectZone.obj.RefreshGuildRaidHelperParty(guildRaidHelperPartyInfo);

            return JError.eFRET_OK;
        }

        // 길드 레이드 보스 오픈
        protected JError OnGuildRaidOpen_ACK(JEvent jEvt)
        {
            // Opens a guild raid boss. The guild point total from the packet replaces the stored
            // value.
            JGuildRaidInfo openRaidInfo = new JGuildRaidInfo();
            int guildPoint = 0;
            //데이터 읽기
            jEvt.Read()
                .Get(ref openRaidInfo)
                .Get(ref guildPoint);

            if (PageMsgBox.obj)
                PageMgr.RemoveTop(PageMsgBox.obj);

            Info.myGuild.guildPt = guildPoint;

            if (PageSelectZone.obj)
                PageSelectZone.obj.OpenGuildRaidInfo(openRaidInfo);

            return JError.eFRET_OK;
        }

        // 길드 레이드 보스 던전 진행
        protected JError OnGuildRaidDun_ACK(JEvent jEvt)
        {
            // Shows the users joining a raid dungeon in a popup created by its resource name.
            List<JGuildRaidHelperInfo> userInfo = new List<JGuildRaidHelperInfo>();
            //데이터 읽기
            jEvt.Read()
                .Get(ref userInfo);

            PageGuildRaidJoinUser page = (PageGuildRaidJoinUser)PageMgr.Add("PopupGuildRaidJoinUser");
            page.SetInfo(userInfo);

            return JError.eFRET_OK;
        }

        // 길드 레이드 시작
        protected JError OnGuildRaidStart_ACK(JEvent jEvt)
        {
            // Starts a guild raid. A start index of -1 selects the boss fight; any other value is
            // an index into the raid's dungeon ID list.
            List<JGuildRaidUserInfo> raidUsers = new List<JGuildRaidUserInfo>();
            short startGuildRaidDunIdx = 0;
            //데이터 읽기
            jEvt.Read()
                .Get(ref raidUsers)
                .Get(ref startGuildRaidDunIdx);

            // The index is stored before isStartGuildRaidBoss is derived from it, and both are set
            // before StartBattle.
            Info.startGuildRaidDunIdx = startGuildRaidDunIdx;
            Info.isStartGuildRaidBoss = startGuildRaidDunIdx == -1;

            if (Info.isStartGuildRaidBoss)
            {   //레이드 보스는 레이드 보스 던전전에서 확인하는 유저 정보가 달라서.. 최대한 비슷하게 맞춰줌.
                // A boss user list is built in the format used by the boss dungeon. The local
                // player comes first, then each raid user, all tagged with the selected server UID
                // and the guild name as title.
                List<JBossUserInfo> bossUserList = new List<JBossUserInfo>();
                string guildName = Info.myGuild.guildName;
                var userInfo = new JBossUserInfo(Info.jAccountInfo);
                userInfo.m_sDBIdx = Info._sSelectServerUID;
                userInfo.m_strNickTitle = guildName;
                userInfo.m_sAccountLv = (short)Info.accountLv;
                userInfo.m_listUnitList = new List<JUnitInfo>();
                var listPartyUID = Info.partyList.GetPartyAsList();
                for (int j = 0; j < listPartyUID.Count; j++)
                {
                    // Party UIDs with no matching unit are skipped, so the local user's unit list
                    // can be shorter than the party.
                    var jUnitInfo = Info.GetUnitInfo(listPartyUID[j]);
                    if (jUnitInfo == null)
                        continue;
                    userInfo.m_listUnitList.Add(jUnitInfo);
                }
                bossUserList.Add(userInfo);

                for (int i = 0; i < raidUsers.Count; i++)
                {
                    var bossUser = new JBossUserInfo(raidUsers[i]);
                    bossUser.m_sDBIdx = Info._sSelectServerUID;
                    bossUser.m_strNickTitle = guildName;
                    bossUserList.Add(bossUser);
                }
                Info.raidUsers = bossUserList;
            }
            else
            {
                // This picks the dungeon ID at the start index. With IDs [10, 11, 12] and index 2
                // it selects 12. If the index is past the end, curSelectedDunID keeps its previous
                // value.
                List<short> dunIdList = Info.Raid.GetlistRaidDunID(PageSelectZone.playGuildRaidID);
                for (int i = 0; i < dunIdList.Count; i++)
                {
                    if (i != startGuildRaidDunIdx)
                        continue;
                    Info.curSelectedDunID = dunIdList[i];
                    break;
                }
            }

            //전파 교체
            Info.StartBattle(PartyType.GuildRaid);

            return JError.eFRET_OK;
        }

        // 길드 레이드 진행 종료
        protected JError OnGuildRaidFinish_ACK(JEvent jEvt)
        {
            // Ends a guild raid. It reports to the world, hides the damage meter, shows the reward
            // popup and clears the start index.
            bool isClear = false;
            short payCub = 0;
            bool bIsNewRecord = false;
            byte nEarned = 0;
            //데이터 읽기
            jEvt.Read()
                .Get(ref isClear)
                .Get(ref payCub)
                .Get(ref bIsNewRecord)
                .Get(ref nEarned);

            if (World.single != null)
                World.single.ReportFinishResult(true);

            if (PagePlayDungeon.obj)
                PagePlayDungeon.obj.ActiveRaidDmgMeter(false);

            PageBattleTitle page = (PageBattleTitle)PageMgr.Add("PopupBattleTitle");
            page.SetGuildRaidReward(payCub, isClear, bIsNewRecord, nEarned);

            // The start index is reset to -1 after the popup has been set up.
            Info.startGuildRaidDunIdx = -1;

            return JError.eFRET_OK;
        }

        // 길드 레이드 보상 확인
        protected JError OnGuildRaidRewardList_ACK(JEvent jEvt)
        {
            // Shows the guild raid rewards that can be claimed.
            List<JGuildRaidRewardInfo> listGuildRaidRewardInfo = new List<JGuildRaidRewardInfo>();
            //데이터 읽기
            jEvt.Read()
                .Get(ref listGuildRaidRewardInfo);

            // An empty list shows a system message instead of opening an empty popup.
            if (listGuildRaidRewardInfo.Count == 0)
                PageMgr.AddSystemMessage("UI1797");
            else
            {
                PageList page = (PageList)PageMgr.Add("PopupList");
                page.SetGuildRaidRewardList(listGuildRaidRewardInfo);
            }

            return JError.eFRET_OK;
        }

        // 길드 레이드 보상 수령
        protected JError OnGuildRaidRewardReceipt_ACK(JEvent jEvt)
        {
            // Claims a raid reward. The packet carries the new guild war point total, not the
            // amount gained.
            Int64 raidUID = -1;
            int guildWarPoint = 0;
            //데이터 읽기
            jEvt.Read()
                .Get(ref raidUID)
                .Get(ref guildWarPoint);

            {
                PageMgr.Add("PopupMultipleReward");
                // The gain shown is the new total minus the stored value, so this must run before
                // the store below. A stored 100 and a received 130 show 30.
                PageMultipleReward.obj.SetReward(new JRewardInfo(EMoneyType.eGuildWarPoint, -1, guildWarPoint - Info.jAccountInfo.m_nGuildWarPoint));
            }
            
            Info.jAccountInfo.m_nGuildWarPoint = guildWarPoint;
            
            // The claimed raid is removed from the open list by its UID.
            if (PageList.obj)
                PageList.obj.RemoveGuildRaidReward(raidUID);

            return JError.eFRET_OK;
        }

        // 길드 레이드 유저 딜량 리스트
        protected JError OnGuildRaidUserDamageList_ACK(JEvent jEvt)
        {
            // Shows each user's raid damage. An empty list gives a system message instead of a
            // popup.
            List<JRaidUserDamageInfo> listRaidUserDamageInfo = new List<JRaidUserDamageInfo>();
            //데이터 읽기
            jEvt.Read()
                .Get(ref listRaidUserDamageInfo);

            if (listRaidUserDamageInfo.Count == 0)
                PageMgr.AddSystemMessage("UI1835");
            else
            {
                PageList page = (PageList)PageMgr.Add("PopupList");
                page.SetGuildRaidRewardDetailList(listRaidUserDamageInfo);
            }

            return JError.eFRET_OK;
        }

        // 길드 레이드 플레이 구매
        protected JError OnGuildRaidBuyPlayCnt_ACK(JEvent jEvt)
        {
            // Completes a raid play purchase. The cubic balance from the packet replaces the
            // stored value.
            Int64 raidUID = -1;
            short remainPlayCnt = 0;
            short cubItemCnt = 0;
            int cubValue = 0;
            //데이터 읽기
            jEvt.Read()
                .Get(ref raidUID)
                .Get(ref remainPlayCnt)
                .Get(ref cubItemCnt)
                .Get(ref cubValue);                

            if (PageMsgBox.obj)
                PageMgr.RemoveTop(PageMsgBox.obj);
            Info.jAccountInfo.m_nCubic = cubValue;

            // Only the remaining count and cubic item count are updated on the zone page.
            if (PageSelectZone.obj)
                PageSelectZone.obj.RefreshRaidRemainInfo(raidUID, remainPlayCnt, cubItemCnt);   // 남은 횟수만 변경

            PageMgr.AddSystemMessage("UI1808");

            return JError.eFRET_OK;
        }
        // 의상 강화 
        protected JError OnCostumeUpgrade_ACK(JEvent jEvt)
        {
            // Applies a costume upgrade. It replaces the account's costume list, applies money,
            // updates the unit that owns the costume and refreshes the costume shop.
            List<short> listCostume = new List<short>();
            JMoneyInfo jMoneyInfo = new JMoneyInfo();
            short upgradedCostumeID = -1;
            //데이터 읽기

            jEvt.Read()
                .Get(ref listCostume)
                .Get(ref jMoneyInfo)
                .Get(ref upgradedCostumeID);

            // The full costume list from the server replaces the stored list.
            Info.jAccountInfo.m_listCostume = listCostume;
            Info.jAccountInfo.InsertMoney(jMoneyInfo);
            
            // 유닛의 의상정보도 바꿔줘서 조건 체크 될수 있도록..
            var upgradeUnitID = Info.Costume.GetCostumeUnitID(upgradedCostumeID);
            // The unit is looked up by its ID. If the player has no such unit, only the account
            // data changes.
            var unitInfo = Info.GetUnitInfoByID(upgradeUnitID);
            if (unitInfo != null)
            {
                // The upgraded ID is added and the previous tier is removed. If the unit wore the
                // previous tier, it now wears the new one; for example, wearing 301 with 301
                // upgraded to 302 leaves it wearing 302.
                unitInfo.m_listCostumeID.Add(upgradedCostumeID);
                var costumeInfo = Info.Costume.GetCostumeInfo(upgradedCostumeID);
                unitInfo.m_listCostumeID.Remove(costumeInfo.m_sPrevCostumeID);
                if(unitInfo.m_sCostumeID == costumeInfo.m_sPrevCostumeID)
                    unitInfo.m_sCostumeID = costumeInfo.m_sCostumeID;
            }

            // 강화 완료 메세지
            PageMgr.RemoveTop(PageMsgBox.obj);

            // The costume shop reselects the upgraded costume for its unit after rebuilding its
            // list.
            if (PageShopCostume.obj)
            {
                PageShopCostume.obj.RefreshCostumeList();
                PageShopCostume.obj.SelectCostume(upgradeUnitID, upgradedCostumeID);
            }

            return JError.eFRET_OK;
        }

        // 정령 생성
        protected JError OnSpiritCreate_ACK(JEvent jEvt)
        {
            // Adds a newly created spirit and the spirit stone change to the account, then selects
            // the new spirit and plays the creation effect.
            JSpiritInfo spiritInfo = new JSpiritInfo();
            JSpiritStoneInfo spiritStoneInfo = new JSpiritStoneInfo();
            //데이터 읽기
            jEvt.Read()
                .Get(ref spiritInfo)
                .Get(ref spiritStoneInfo);

            Info.jAccountInfo.InsertItem(spiritInfo);
            Info.jAccountInfo.InsertItem(spiritStoneInfo);

            if (PageMsgBox.obj)
                PageMgr.RemoveTop(PageMsgBox.obj);
            if (PageSpiritList.obj != null)
                PageSpiritList.obj.RefreshList();
            if (PageSetPartySpirit.obj != null)
                PageSetPartySpirit.obj.SetInvenSlot();

            // The viewed spirit is set to the new UID and the view-only ID is cleared to -1, so
            // the spirit info refresh shows the new spirit.
            Info.curSelViewSpiritUID = spiritInfo.m_nSpiritUID;
            Info.curSelOnlyViewSpiritID = -1;

            if (PageSpiritInfo.obj)
                PageSpiritInfo.obj.RefreshSpiritInfo(true);

            var go = GameObject.Instantiate(UIContainer.single.Get("UnitEvolutionEffect")) as GameObject;
            go.GetComponent<UnitEvolutionEffect>().ShowSpiritCreateEffect();

            // The achievement is updated with the count of the account's unit dictionary.
            Info.UpdateGoogleAchieve(EGSAchieve.eUnitCount, Info.jAccountInfo.m_dictUnit.Count);
            return JError.eFRET_OK;
        }

        // 정령 초월
        protected JError OnSpiritGrowth_ACK(JEvent jEvt)
        {
            // Applies a spirit grade increase. Gold is replaced with the packet total and the
            // stone change is inserted before the grade is set.
            Int64 spiritUID = -1;
            byte spiritGrade = 0;
            JSpiritStoneInfo spiritStoneInfo = new JSpiritStoneInfo();
            int goldValue = 0;
            //데이터 읽기
            jEvt.Read()
                .Get(ref spiritUID)
                .Get(ref spiritGrade)
                .Get(ref spiritStoneInfo)
                .Get(ref goldValue);

            //초월 성공 팝업
            if (PageMsgBox.obj)
                PageMgr.RemoveTop(PageMsgBox.obj);

            Info.jAccountInfo.m_nGold = goldValue;
            Info.jAccountInfo.InsertItem(spiritStoneInfo);

            Info.jAccountInfo.SetSpiritGrade(spiritUID, spiritGrade);

            if (PageSpiritInfo.obj)
                PageSpiritInfo.obj.RefreshSpiritInfo(true);
            if (PageSpiritList.obj)
                PageSpiritList.obj.RefreshList();

            var go = GameObject.Instantiate(UIContainer.single.Get("UnitEvolutionEffect")) as GameObject;
            go.GetComponent<UnitEvolutionEffect>().ShowSpiritGrowthEffect();
            return JError.eFRET_OK;
        }

        // 정령 스킬 레벨업 활성화
        protected JError OnSpirit_PassiveLvup_ACK(JEvent jEvt)
        {
            // Applies a spirit passive skill level increase. Gold is replaced with the packet
            // total, and the account and the open info page get the same level.
            Int64 spiritUID = -1;
            int skillID = -1;
            byte upgradedLevel = 0;
            int goldValue = -1;

            //데이터 읽기
            jEvt.Read()
                .Get(ref spiritUID)
                .Get(ref skillID)
                .Get(ref upgradedLevel)
                .Get(ref goldValue);

            //데이터 갱신

            Info.jAccountInfo.m_nGold = goldValue;
            Info.jAccountInfo.SetSpiritSkillLevel(spiritUID, skillID, upgradedLevel);

            if (PageSpiritInfo.obj)
                PageSpiritInfo.obj.SetSpiritSkillLevel(spiritUID, skillID, upgradedLevel);

            return JError.eFRET_OK;
        }

        // 길드 긴급 공지
        protected JError OnGuildNoticeLong_ACK(JEvent jEvt)
        {
            // No fields are read. The new notice text comes from the static set on
            // PageGuildNoticeChange.
            Info.myGuild.guildNoticeLong = PageGuildNoticeChange.strNewNotice;

            if (PageGuildNoticeChange.obj)
                PageMgr.RemoveTop(PageGuildNoticeChange.obj);

            if (PageGuildInfo.obj)
                PageGuildInfo.obj.RefreshGuildInfo();
            return JError.eFRET_OK;
        }

        // 길드 월드 레이드 특별지원
        protected JError OnWorldRaidDonate_ACK(JEvent jEvt)
        {
            // Applies a world raid donation. It handles the rewards, closes the buff upgrade page,
            // stores the extra info and refreshes the open raid page.
            Int64 worldRaidUID = 0;
            Int64 totalDonateAmount = 0;
            
            var listReward = new List<JResultInfo>();

            var extraInfo = new JWorldRaidExtraInfo();
            var rankInfo = new JWorldRaidRankInfo();
            //데이터 읽기
            jEvt.Read()
                .Get(ref worldRaidUID)
                .Get(ref totalDonateAmount)
                .Get(ref listReward)
                .Get(ref extraInfo)
                .Get(ref rankInfo);

            // Money and token rewards are also applied through InsertMoney, using their current
            // count as the value. The whole list is then passed to InsertItem.
            for(int i = 0; i < listReward.Count; ++i)
            {
                if (listReward[i].m_byRewardType == (byte)ERewardType.eMoney || listReward[i].m_byRewardType == (byte)ERewardType.eToken)
                {
                    var jMoneyInfo = new JMoneyInfo();
                    jMoneyInfo.m_byRewardType = listReward[i].m_byRewardType;
                    jMoneyInfo.m_nRewardValue = listReward[i].m_nCurCount;

                    Info.jAccountInfo.InsertMoney(jMoneyInfo);
                }
            }

            Info.jAccountInfo.InsertItem(listReward);

            if (PageWorldRaidBuffUpgrade.obj)
                PageMgr.RemoveTop(PageWorldRaidBuffUpgrade.obj);

            // The extra info is stored statically, so it is kept even when the raid page is
            // closed.
            PageRaid.jWorldRaidExtraInfo = extraInfo;

            if (PageRaid.obj)
            {
                PageRaid.obj.RefreshWorldRaidBuffInfo(totalDonateAmount);
                PageRaid.obj.RefreshWorldRaidRewardSlot(rankInfo.m_nRank);
                PageRaid.obj.RefreshBestDonate();
            }

            // The donation alarm flag is cleared after the donation completes.
            AlarmIcon.jAlarm.m_bAlramWorldRaidDonate = false;
            return JError.eFRET_OK;
        }
    }
}
