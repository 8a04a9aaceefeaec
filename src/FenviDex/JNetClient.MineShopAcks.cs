/*
 * Applies server replies for the mine, rob, abyss, lenus, attendance, shop, quest, event,
 * item-sale, purchase, dimension-pull and guild-war features to the client. Each handler reads a
 * fixed sequence of fields from the event payload with chained Get calls, and that order must
 * match the order the payload was written in. The values then go into the shared Info state and
 * account info. Last, the handler refreshes whichever pages are open, found through each page's
 * static obj. Several handlers close the top page first, expecting the request to have come from a
 * popup, and every handler here returns eFRET_OK.
 */
using System.Collections.Generic;
using JEvtSys;
using JDict;
using UtilSys;
using JClass;

namespace FenviDex
{
    partial class JNetClient : UtilSys.JEvtMapper
    {
        /// <summary>
        /// Applies a harvest reply: the account gets either a new gold total or an inserted item,
        /// the held cubic may be updated, and the result then goes to whichever gather page is
        /// showing.
        /// </summary>
        protected JError OnMineGatherHarvest_ACK(JEvent jEvt)
        {
            long seatID = -1L;
            int nodeId = 0;
            int gold = 0;
            JConsumeItemInfo jItemInfo = new JConsumeItemInfo();
            int cubic = 0;
            int goldholding = 0;

            // Read order is seat, node, gold, item, cubic, holding total; moving any Get call
            // shifts every value after it into the wrong variable.
            jEvt.Read().Get(ref seatID).Get(ref nodeId).Get(ref gold).Get(ref jItemInfo).Get(ref cubic).Get(ref goldholding);

            // A consume-item UID of -1 marks a gold reward, so the received gold total replaces
            // the local gold. Any other UID means an item dropped; the item is inserted and gold
            // is left untouched.
            if (jItemInfo.m_nConsumeItemUID == -1)
            {
                Info.jAccountInfo.m_nGold = gold;
            }
            else
            {
                Info.jAccountInfo.InsertItem(jItemInfo);
            }

            // The held cubic total is written only when the reward included cubic. With cubic 0 or
            // less the stored value stays as it was, and the value assigned is the sixth field
            // read.
            if (cubic > 0)
            {
                Info.jAccountInfo.m_nCubic = goldholding;
            }

            // Any open message box is removed before the result is delivered, so the reward view
            // is not left under it.
            if (PageMsgBox.obj)
                PageMgr.RemoveTop(PageMsgBox.obj);
            // The gather-all page takes priority when open. Otherwise the dwarven mine page's obj
            // is called with no null check, so that page must be open whenever the gather-all page
            // is not.
            if (PageAllGather.obj != null)
                PageAllGather.obj.GetReward(seatID, nodeId, jItemInfo, cubic);
            else
                PageDwarvenMine.obj.OnHarvest(seatID, nodeId, jItemInfo, cubic);

            VBPlugin.Obj.IgaActivity("mine_havert");
            return JError.eFRET_OK;
        }

        /// <summary>
        /// Handles a rob search result by storing gold and the target's type and nick, then feeding
        /// the search page and, in auto mode, the auto page.
        /// </summary>
        protected JError OnMineRobSearch_ACK(JEvent jEvt)
        {
            JMineGatherInfo gatherInfo = new JMineGatherInfo();
            List<JUnitMinInfo> unitList = new List<JUnitMinInfo>();
            int gold = 0;
            string nick = string.Empty;

            jEvt.Read().Get(ref gatherInfo).Get(ref unitList).Get(ref gold).Get(ref nick);

            // The received gold replaces the local value outright rather than being adjusted by a
            // delta.
            Info.jAccountInfo.m_nGold = gold;
            Info.mineRobEnemyType = gatherInfo.m_byType;
            Info.mineRobEnemyNick = nick;

            if(PageGatherRobInfo.obj)
                PageGatherRobInfo.obj.SetSearchResult(nick, gatherInfo, unitList);
            
            // The auto page hears about the result only while auto mode is on, so a manual search
            // never drives the auto loop even if that page exists.
            if(Info.mineRobAutoInfo.m_bAuto && PageResearchMineAuto.obj)
                PageResearchMineAuto.obj.RobSearchResult(gatherInfo);

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Stores the party, candle count, guild skill, account mine skills and unit scores for a
        /// rob battle, then starts a battle of the DwarvenRob party type.
        /// </summary>
        protected JError OnMineRobStart_ACK(JEvent jEvt)
        {
            long partyUID = -1L;
            List<JUnitInfo> unitUIDList = new List<JUnitInfo>();
            short candleCount = -1;
            JGuildSkillInfo jGuildSkillInfo = new JGuildSkillInfo();
            Dictionary<JShort, JByte> dicMineSkill = new Dictionary<JShort, JByte>();
            Dictionary<short, float> unitScoreList = new Dictionary<short, float>();
            Dictionary<long, JSpiritInfo> spiritInfoDic = new Dictionary<long, JSpiritInfo>();

            jEvt.Read().Get(ref partyUID).Get(ref unitUIDList).Get(ref candleCount).Get(ref jGuildSkillInfo).Get(ref dicMineSkill).Get(ref unitScoreList).Get(ref spiritInfoDic);

            // These Info fields are all assigned before StartBattle is called at the end of this
            // method.
            Info.jAccountInfo.m_sCandleCnt = candleCount;
            Info.mineRobUnitList = unitUIDList;
            Info.mineRobGuildSkillInfo = jGuildSkillInfo;
            Info.mineRobAccountSkill = dicMineSkill;
            Info.mineRobUnitScore = unitScoreList;

            // When the auto page is open, its coroutines are stopped before it is removed, so no
            // pending auto step runs after the battle begins. The try counter rises once per
            // battle started this way; a start without that page leaves it unchanged.
            if (PageResearchMineAuto.obj)
            {
                PageResearchMineAuto.obj.StopAllCoroutines();
                PageMgr.RemoveTop(PageResearchMineAuto.obj);

                Info.mineRobAutoInfo.m_sTryCount++;
            }
            Info.StartBattle(PartyType.DwarvenRob);
            return JError.eFRET_OK;
        }

        /// <summary>
        /// Closes a rob battle: reports the finish to the world, shows the result popup, then
        /// applies rewards, the success count and the candle count to the account.
        /// </summary>
        protected JError OnMineRobFinish_ACK(JEvent jEvt)
        {
            bool bSuccess = false;
            int nGold = 0;
            int nGuildAddPoint = 0;
            JConsumeItemInfo jConsumeItemInfo = new JConsumeItemInfo();
            short candleCnt = 0;
            int cubic = 0;
            int cubicholding = 0;

            // Read order is success flag, gold, guild points, item, candles, cubic, cubic holding.
            jEvt.Read().Get(ref bSuccess).Get(ref nGold).Get(ref nGuildAddPoint).Get(ref jConsumeItemInfo).Get(ref candleCnt).Get(ref cubic).Get(ref cubicholding);

            // The finish report is skipped when no world instance exists.
            if(World.single != null)
                World.single.ReportFinishResult(true);

            // A success with zero gold counts as the no-reward case: the cubic passed on is forced
            // to 0 and money is set to 2 for the popup. Example: bSuccess true, nGold 0, cubic 5
            // gives a popup with cubic 0 and money 2, and no account reward below.
            bool bNotSuccessReward = bSuccess && nGold == 0;
            int money = 0;
            if (bNotSuccessReward)
            {
                cubic = 0;
                money = 2;
            }

            // The popup is filled before the account changes, from the values as adjusted above.
            PageBattleTitle popup = (PageBattleTitle)PageMgr.Add("PopupBattleTitle");
            popup.SetMineRobReward(bSuccess, bNotSuccessReward, nGold, cubic, jConsumeItemInfo, money);

            // The condition reduces to a success with nonzero gold; only then do gold, items,
            // cubic and auto totals reach the account.
            if (bSuccess && !bNotSuccessReward)
            {
                // With positive gold and an item ID of -1, account gold is set from
                // nGuildAddPoint, the third field read. Any real item ID inserts the item instead,
                // and gold is not touched on that branch.
                if (nGold > 0 && jConsumeItemInfo.m_sConsumeItemID == -1)
                {
                    Info.jAccountInfo.m_nGold = nGuildAddPoint;
                }
                else if(jConsumeItemInfo.m_sConsumeItemID != -1)
                {
                    Info.jAccountInfo.InsertItem(jConsumeItemInfo,false);
                }

                // This holding total is written only when cubic is above 0. In the no-reward case
                // cubic was already zeroed, but that case never reaches this block.
                if (cubic > 0)
                {
                    Info.jAccountInfo.m_nCubic = cubicholding;
                }

                // In auto mode each rewarded finish adds its gold, cubic and item to the running
                // auto totals.
                if (Info.mineRobAutoInfo.m_bAuto)
                {
                    Info.mineRobAutoInfo.GetAddRewardInfo(nGold, cubic, jConsumeItemInfo);
                }
            }

            // The success count includes the zero-gold case, which gave no reward, so it can
            // exceed the number of rewarded runs.
            if(bSuccess)
            {
                Info.mineRobAutoInfo.m_sSuccessCount++;
            }

            // The candle count is updated on every finish, success or not.
            Info.jAccountInfo.m_sCandleCnt = candleCnt;

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Passes the received rob history list straight to the history page, whose obj is used
        /// without a check, so that page must be open.
        /// </summary>
        protected JError OnMineRobHistoryGet_ACK(JEvent jEvt)
        {
            List<JMineRobHistory> list = new List<JMineRobHistory>();

            jEvt.Read().Get(ref list);

            PageGatherRobHistory.obj.SetHistoryList(list);
            return JError.eFRET_OK;
        }

        /// <summary>
        /// Sets the account candle total from the reply and tells the history page which seat's
        /// candle was collected; the page must be open.
        /// </summary>
        protected JError OnMineRobCandleGet_ACK(JEvent jEvt)
        {
            long seatId = -1L;
            short candleAmount = 0;

            jEvt.Read()
                .Get(ref seatId)
                .Get(ref candleAmount);

            Info.jAccountInfo.m_sCandleCnt = candleAmount;
            PageGatherRobHistory.obj.RecvCandle(seatId);
            return JError.eFRET_OK;
        }

        /// <summary>
        /// Loads abyss state: remaining unit HP, the abyss info list, points, reset count, helper
        /// unit and the defense-deck flag. It then enters the abyss content scene.
        /// </summary>
        protected JError OnAbyssList_ACK(JEvent jEvt)
        {
            Dictionary<long, float> dictAbyssUnitRemainHP = new Dictionary<long, float>();
            Dictionary<byte, JAbyssInfo> dictAbyssInfo = new Dictionary<byte, JAbyssInfo>();
            int abysspoint = 0;
            byte abyssResetCnt = 0;
            JHelperUnitInfo helperUnit = new JHelperUnitInfo();
            bool isDefenseDeckSetted = false;

            jEvt.Read().Get(ref dictAbyssUnitRemainHP).Get(ref dictAbyssInfo)
                .Get(ref abysspoint).Get(ref abyssResetCnt)
                .Get(ref helperUnit).Get(ref isDefenseDeckSetted);

            Info.jAccountInfo.m_nAbyssPoint = abysspoint;
            // Clears the current run info; OnAbyssStart_ACK sets it again when a run starts.
            Info.jAbyssInfo = null;
            Info.dictAbyssRemainHP = dictAbyssUnitRemainHP;
            Info.dictOtherAbyssInfo = dictAbyssInfo;
            Info.abyssResetCnt = abyssResetCnt;
            Info.jHelperUnit = helperUnit;

            // The scene is entered only after all abyss state above has been stored.
            Info.EnterContentScene(EContentType.eAbyss);

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Stores the started run's info, which must be in place before StartBattle is called.
        /// </summary>
        protected JError OnAbyssStart_ACK(JEvent jEvt)
        {
            JAbyssInfo jAbyssInfo = new JAbyssInfo();

            jEvt.Read().Get(ref jAbyssInfo);

            Info.jAbyssInfo = jAbyssInfo;
            Info.StartBattle(PartyType.Abyss);

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Shows the abyss result popup and applies rewards when the server confirms the action
        /// log.
        /// </summary>
        protected JError OnAbyssFinish_ACK(JEvent jEvt)
        {
            // star defaults to 1 here, but the Get call below replaces it with the value in the
            // payload.
            byte star = 1;
            bool isActionLogSuccess = false;
            int nGold = 0;
            JDropInfo dropInfo = new JDropInfo();
            int ap = 0;

            jEvt.Read().Get(ref star).Get(ref isActionLogSuccess).Get(ref nGold).Get(ref dropInfo).Get(ref ap);

            if(World.single != null)
                World.single.ReportFinishResult(true);

            PageBattleTitle popup = (PageBattleTitle)PageMgr.Add("PopupBattleTitle");
            popup.SetAbyssReward(isActionLogSuccess, star, nGold, ap, dropInfo);

            // Gold, drops and the event mark with the star count are applied only when
            // isActionLogSuccess is true; otherwise the popup is the only effect.
            if (isActionLogSuccess)
            {
                Info.jAccountInfo.m_nGold = nGold;
                Info.jAccountInfo.InsertItem(dropInfo);
                Info.SetMATEvent(EDunType.eAbyss, star, 0);
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Closes the top page and requests the abyss list again, so the reset is reflected by the
        /// list reply instead of by local edits.
        /// </summary>
        protected JError OnAbyssReset_ACK(JEvent jEvt)
        {
            byte cnt = 0;
            jEvt.Read().Get(ref cnt);

            PageMgr.RemoveTop();

            AbyssList_REQ();
            return JError.eFRET_OK;
        }

        /// <summary>
        /// Stores the lenus rank, points, remaining plays, buy count, team, open timer and win/loss
        /// record, then enters the lenus scene.
        /// </summary>
        protected JError OnLenusList_ACK(JEvent jEvt)
        {
            JLenusMyRankInfo jMyRankInfo = new JLenusMyRankInfo();
            int lenusPoint = 0;
            short playRemaint = 0;
            byte byBuyCnt = 0;
            List<long> lenusTeam = new List<long>();
            int remainOpenSec = -1;
            int creation_win = 0, creation_lose = 0;
            short todayHeroUnitID = 0;

            jEvt.Read().Get(ref jMyRankInfo).Get(ref lenusPoint).Get(ref playRemaint).Get(ref byBuyCnt).Get(ref lenusTeam).Get(ref remainOpenSec).Get(ref creation_win).Get(ref creation_lose).Get(ref todayHeroUnitID);
            Info.jAccountInfo.m_nLenusPoint = lenusPoint;
            // The top league is clamped to at least 1. Example: 0 becomes 1 and 3 stays 3.
            jMyRankInfo.m_byTopLeague = System.Math.Max(jMyRankInfo.m_byTopLeague, (byte)1);
            // The previous top league and rank are seeded only while they are still 0, so they
            // keep the first values seen. Because the league is clamped to 1 or more, it stays
            // unchanged by later lenus list replies handled here; a rank of 0 can still be
            // replaced later.
            if (Info.preLenusTopLeague == 0)
                Info.preLenusTopLeague = jMyRankInfo.m_byTopLeague;
            if (Info.preLenusTopRank == 0)
                Info.preLenusTopRank = jMyRankInfo.m_nTopRank;

            Info.lenusMyRankInfo = jMyRankInfo;
            Info.lenusPlayRemain = playRemaint;
            Info.jAccountInfo.m_byBuyLenusPlayCnt = byBuyCnt;
            Info.listLenusTeam = lenusTeam;
            Info.lenusRemainOpenSec = remainOpenSec;
            // Index 0 holds wins and index 1 holds losses.
            Info.lenusRecord[0] = creation_win;
            Info.lenusRecord[1] = creation_lose;
            Info.lenusTodayHeroUnitID = todayHeroUnitID;

            // The leave flag is reset before the scene is entered.
            Info.leaveLenusBattle = false;

            Info.EnterContentScene(EContentType.eLenus);

            KochavaTracker.BuyLenus();

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Replaces the stored lenus team with the server's list, refreshes the lenus and
        /// lenus-auto pages if open, and closes the party-setup page.
        /// </summary>
        protected JError OnLenusTeamSet_ACK(JEvent jEvt)
        {
            List<long> lenusTeam = new List<long>();
            jEvt.Read().Get(ref lenusTeam);

            Info.listLenusTeam = lenusTeam;

            if (PageLenus.obj != null)
                PageLenus.obj.RefreshPartyInfo();
            if (PageLenusAuto.obj != null)
                PageLenusAuto.obj.RefreshList();

            if (PageSetParty.obj != null)
                PageMgr.RemoveTop(PageSetParty.obj);

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Sends the rank list to the lenus page if it is open; otherwise the list is dropped.
        /// </summary>
        protected JError OnLenusRank_ACK(JEvent jEvt)
        {
            List<JLenusRankInfo> rankList = new List<JLenusRankInfo>();

            jEvt.Read().Get(ref rankList);

            if (PageLenus.obj != null)
            {
                PageLenus.obj.SetRankList(rankList);
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Applies a play purchase: it closes the top page, adds the money change, and stores the
        /// remaining plays and the buy count.
        /// </summary>
        protected JError OnLenusPlayBuy_ACK(JEvent jEvt)
        {
            byte cnt = 0;
            short remain = 0;
            byte moneyType = 0;
            int quantity = 0;

            jEvt.Read().Get(ref cnt).Get(ref remain).Get(ref moneyType).Get(ref quantity);

            PageMgr.RemoveTop();

            // The return of InsertMoney is kept for the auto-battle record below.
            int money = Info.jAccountInfo.InsertMoney((EMoneyType)moneyType, quantity);

            Info.lenusPlayRemain = remain;
            Info.jAccountInfo.m_byBuyLenusPlayCnt = cnt;

            if (PageLenus.obj != null)
                PageLenus.obj.RefreshLenusInfo();

            // In auto battle that return is recorded negated as cubic. Example: a return of 50
            // records -50.
            if (Info.autoBattleInfo.m_bAuto)
                Info.autoBattleInfo.SetReward(EMoneyType.eCubic, -money);

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Marks today's attendance reward as taken and stores the day, adds the money and drops,
        /// and shows them in the multiple-reward popup.
        /// </summary>
        protected JError OnAttend_ACK(JEvent jEvt)
        {
            byte day = 0;
            JDropInfo dropInfo = new JDropInfo();
            List<JMoneyInfo> listMoneyInfo = new List<JMoneyInfo>();

            jEvt.Read().Get(ref day).Get(ref dropInfo).Get(ref listMoneyInfo);

            Info.jAccountInfo.m_jAttendinfo.m_bIsReward = true;
            Info.jAccountInfo.m_jAttendinfo.m_byAttendDay = day;
            Info.jAccountInfo.InsertMoney(listMoneyInfo);
            Info.jAccountInfo.InsertItem(dropInfo);

            if (PageAttend.obj)
                PageAttend.obj.AttendNewDay();

            PageMgr.Add("PopupMultipleReward");
            // The reward page's obj is used straight after Add with no check, so this relies on
            // Add having created that page.
            PageMultipleReward.obj.SetReward(dropInfo, listMoneyInfo, false);

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Fills the shop page for the given shop type if the page is open.
        /// </summary>
        protected JError OnShopList_ACK(JEvent jEvt)
        {
            byte type = 0;
            Dictionary<byte, JShopInfo> shopInfo = new Dictionary<byte, JShopInfo>();

            jEvt.Read().Get(ref type).Get(ref shopInfo);
            if (PageShop.obj)
                PageShop.obj.SetItemList((EShopType)type, shopInfo);
            
            return JError.eFRET_OK;
        }

        /// <summary>
        /// Applies a shop purchase: the money and drop changes go to the account, the slot is
        /// marked sold out, and the money display refreshes.
        /// </summary>
        protected JError OnShopBuy_ACK(JEvent jEvt)
        {
            byte type = 0, index = 0;
            List<JMoneyInfo> listMoneyInfo = new List<JMoneyInfo>();
            JDropInfo dropInfo = new JDropInfo();
            jEvt.Read().Get(ref type).Get(ref index).Get(ref listMoneyInfo).Get(ref dropInfo);

            Info.jAccountInfo.InsertMoney(listMoneyInfo);
            Info.jAccountInfo.InsertItem(dropInfo);

            // PageShop.obj is used without a check, so the shop page must be open when this reply
            // arrives.
            PageShop.obj.SoldOut((EShopType)type, index);
            PageShop.obj.RefreshMoney(); //구입한 비용뺀 재화 갱신 

            // When the unit info page is open, the unit list page's obj is also used without a
            // check.
            if (PageUnitInfo.obj)
            {
                PageUnitInfo.obj.RefreshUnitInfo(true, false, false);

                // A negative selected UID means a unit viewed only by ID, so the list is rebuilt
                // for that ID; otherwise only that unit's entry refreshes.
                if (Info.curSelViewUnitUID < 0)
                    PageUnitList.obj.SetUnitList(Info.curSelOnlyViewUnitID);
                else
                    PageUnitList.obj.RefreshUnitElt(Info.curSelViewUnitUID);
            }

            return JError.eFRET_OK;
        }

        protected JError OnQuestList_ACK(JEvent jEvt)
        {
            Dictionary<short, JQuestInfo> dicQuest = new Dictionary<short, JQuestInfo>();

            jEvt.Read().Get(ref dicQuest);

            if (PageQuestList.obj)
                PageQuestList.obj.SetList(dicQuest);

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Applies a quest reward: money, drops, a possible level-up, daily pack counters for two
        /// quest IDs, page refresh, and a counting event for daily quests.
        /// </summary>
        protected JError OnQuestReward_ACK(JEvent jEvt)
        {
            JDropInfo dropInfo = new JDropInfo();
            List<JMoneyInfo> listMoneyInfo = new List<JMoneyInfo>();
            bool bLvUp = false;
            short gogi = 0;
            short questId = -1;

            jEvt.Read().Get(ref dropInfo).Get(ref listMoneyInfo).Get(ref bLvUp).Get(ref gogi).Get(ref questId);

            Info.jAccountInfo.InsertMoney(listMoneyInfo);
            Info.jAccountInfo.InsertItem(dropInfo);

            // During a claim-all pass the per-quest popup is skipped; the reward goes to
            // GetQuestReward below instead.
            if (PageQuestList.obj != null && !PageQuestList.isGetAllDailiyReward)
            {
                PageMgr.Add("PopupMultipleReward");
                PageMultipleReward.obj.SetReward(dropInfo, listMoneyInfo, false);
            }

            // The gogi value is stored only on level-up, and the flag lets the level-up page be
            // shown later.
            if (bLvUp)
            {
                Info.jAccountInfo.m_sGogi = gogi;
                PageLevelUp.showLevelUpPage = true;
            }

            // Quest IDs 25 and 29 each decrement one of two remaining counters on the daily pack,
            // followed by a floor check at 0.
            if (questId == 25)
            {
                Info.jAccountInfo.m_jChargeDailyPack.m_byRemainCount1--;
                if (Info.jAccountInfo.m_jChargeDailyPack.m_byRemainCount1 < 0)
                    Info.jAccountInfo.m_jChargeDailyPack.m_byRemainCount1 = 0;
            }

            if (questId == 29)
            {
                Info.jAccountInfo.m_jChargeDailyPack.m_byRemainCount2--;
                if (Info.jAccountInfo.m_jChargeDailyPack.m_byRemainCount2 < 0)
                    Info.jAccountInfo.m_jChargeDailyPack.m_byRemainCount2 = 0;
            }

            if (PageQuestList.obj != null)
            {
                // In a claim-all pass the page collects the rewards itself, and no new list
                // request is sent.
                if (PageQuestList.isGetAllDailiyReward)
                {
                    PageQuestList.obj.GetQuestReward(dropInfo, listMoneyInfo);
                }
                else
                {
                    QuestList_REQ(Info.bShowDailyQuest);    //리스트 스크롤때문에 갱신시킨다.
                }
            }


            // The counting event fires only when the quest is known and marked daily; an unknown
            // ID gives null and is skipped.
            var questInfo = Info.Quest.GetQuestInfo(questId);
            if (questInfo != null && questInfo.m_bDailyQuest)
                VBPlugin.Obj.IgaCountingEvent("DayMission", 0);


            return JError.eFRET_OK;
        }

        /// <summary>
        /// Stores the event list and per-account event data, then opens one of two popups depending
        /// on how the list was opened.
        /// </summary>
        protected JError OnEventList_ACK(JEvent jEvt)
        {
            List<JEventInfo> eventInfo = new List<JEventInfo>();
            Dictionary<short, JEventAccountInfo> dicEventInfo = new Dictionary<short, JEventAccountInfo>();

            jEvt.Read().Get(ref eventInfo).Get(ref dicEventInfo);

            PageEventList.SetEvent(eventInfo, dicEventInfo);

            Page p = null;
            // Opened from the accrued-connect path, the accrue popup is shown and the event-read
            // flag is left unchanged. Otherwise the flag is set and the event list popup is shown.
            if (PageEventList.bOpenFromAccrueConnect)
            {
                p = PageMgr.Add("PopupEventAccrueConnect");
            }
            else
            {
                Info.jAccountInfo.m_bEventRead = true;
                p = PageMgr.Add("PopupEventList");
            }

            // The blur fade is applied only when Add returned a page.
            if(p != null)
                BackgroundCapture.BlurFading(p);

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Applies an item sale: it updates the item count and gold, refreshes open pages, and
        /// reports the gold gained.
        /// </summary>
        protected JError OnItemSell_ACK(JEvent jEvt)
        {
            JResultInfo resultInfo = new JResultInfo();
            int gold = 0;

            jEvt.Read()
                .Get(ref resultInfo)
                .Get(ref gold);

            // The gain is the new total minus the local gold, so it must be worked out before gold
            // is overwritten below. Example: local 1000, received 1250, so sellGold is 250.
            int sellGold = gold - Info.jAccountInfo.m_nGold;
            Info.jAccountInfo.InsertItem(resultInfo, true);
            Info.jAccountInfo.m_nGold = gold;

            if (PageInven.obj)
            {
                PageInven.obj.RefreshItemList(resultInfo.m_byRewardType, resultInfo.m_sID, resultInfo.m_nCurCount);
            }

            if (PageItemSell.obj)
                PageMgr.RemoveTop(PageItemSell.obj);

            // In a multi-sell, the page is flagged to send the next sale and adds up the gain,
            // with no message per item. A single sale shows the gain in a system message instead.
            if (PageMultipleSell.obj)
            {
                PageMultipleSell.obj.sendNext = true;
                PageMultipleSell.obj.gainGold += sellGold;
            }
            else
                PageMgr.AddSystemMessage("UI0503", sellGold.ToString());

            if (PageGuildTribute.obj)   //헌납칸에서 아이템판매했을시 
            {
                PageGuildTribute.obj.RefreshUI();
            }

            //도움 칸
            if (PageGuildTributeHelpList.obj)
            {
                PageGuildTributeHelpList.obj.RefreshList();
            }


            return JError.eFRET_OK;
        }

        /// <summary>
        /// Applies a gogi purchase: it closes the top page, stores the buy count, money change and
        /// new gogi, shows a message, and refreshes the quest list and money pages.
        /// </summary>
        protected JError OnGogiBuy_ACK(JEvent jEvt)
        {
            byte cnt = 0, type = 0;
            int gold = 0;
            short gogi = 0;

            jEvt.Read().Get(ref cnt).Get(ref type).Get(ref gold).Get(ref gogi);

            PageMgr.RemoveTop();

            Info.jAccountInfo.m_byBuyGogiCnt = cnt;
            Info.jAccountInfo.InsertMoney((EMoneyType)type, gold);
            Info.jAccountInfo.m_sGogi = gogi;

            PageMgr.AddSystemMessage("UI0562");

            // Quest state is rechecked after the purchase, because gogi has changed.
            Info.CheckRefreshQuestList();

            if (PageMoneyList.obj)
                PageMoneyList.obj.Refresh();

            KochavaTracker.BuyGogi();

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Applies a gold purchase: it stores the buy count, applies the money change, and sets
        /// gold to the received total.
        /// </summary>
        protected JError OnGoldBuy_ACK(JEvent jEvt)
        {
            byte cnt = 0, type = 0;
            int gold = 0;
            int prevGold = 0;
            int getPerTime = 1;

            jEvt.Read().Get(ref cnt).Get(ref type).Get(ref gold).Get(ref prevGold).Get(ref getPerTime);

            Info.jAccountInfo.m_byBuyGoldCnt = cnt;

            // The return of InsertMoney is passed to the buy-gold page as refundCubic.
            int refundCubic = Info.jAccountInfo.InsertMoney((EMoneyType)type, gold);

            // The gained gold is prevGold minus the local gold before the overwrite on the next
            // line. Example: local 500, prevGold 1500, so the gain is 1000.
            int sellGold = prevGold - Info.jAccountInfo.m_nGold;
            Info.jAccountInfo.m_nGold = prevGold;

            if(PageBuyGold.obj)
                PageBuyGold.obj.RefreshList(refundCubic, sellGold, getPerTime);

            if (PageMoneyList.obj)
                PageMoneyList.obj.Refresh();

            KochavaTracker.BuyGold();

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Applies an elite-dungeon entry reset purchase: it closes the top page, sets the
        /// remaining count and the refresh buy count, applies the money change, and refreshes the
        /// pages that show entry or sweep counts.
        /// </summary>
        protected JError OnEliteDunInitBuy_ACK(JEvent jEvt)
        {
            short cnt = -1;
            byte refreshBuyCnt = 0;
            byte usemoneytype = 0;
            int quantity = 0;

            jEvt.Read().Get(ref cnt).Get(ref refreshBuyCnt).Get(ref usemoneytype).Get(ref quantity);

            PageMgr.RemoveTop();

            // The elite clear count from the statics is cast to byte before being passed.
            Info.SetDungeonRemainCount(EDunType.eDunElite, cnt, (byte)Info.Statics.m_sEliteClearCount);
            Info.SetVIPRefreshCount(ERefreshBuyType.eBuyEliteDunCnt, refreshBuyCnt, cnt);
            Info.jAccountInfo.InsertMoney((EMoneyType)usemoneytype, quantity);

            if (PageSelectZone.obj)
                PageSelectZone.obj.RefreshEnterCount();
            if (PageDunInfo.obj)
                PageDunInfo.obj.RefreshTotSweepCnt();

            JUnitInfo unitInfo;
            
            if (PageUnitInfo.obj)
            {
				// The unit ID comes from the selected UID when that is not -1, or else from the
				// view-only ID when that is not -1; if both are -1, no list is refreshed. The
				// GetUnitInfo result is used without a null check.
				if (Info.curSelViewUnitUID != -1L)
				{
					unitInfo = Info.GetUnitInfo(Info.curSelViewUnitUID, false);
					PageUnitInfo.obj.RefreshGainDunList((short)unitInfo.m_sUnitID);
				}
				else if (Info.curSelOnlyViewUnitID != -1)
				{
					PageUnitInfo.obj.RefreshGainDunList(Info.curSelOnlyViewUnitID);
				}
            }
            if (PageItemUpgrade.obj)
                PageItemUpgrade.obj.RefreshGainSweep();
            if (PageGainPlace.obj)
                PageGainPlace.obj.RefreshGainInfo();

            PageMgr.AddSystemMessage("UI1753");


            return JError.eFRET_OK;
        }

        /// <summary>
        /// Applies a shop refresh purchase: the money change and refresh count are stored, a
        /// message is shown, and the open shop page reloads the given shop type.
        /// </summary>
        protected JError OnShopRefreshBuy_ACK(JEvent jEvt)
        {
            byte shopType = 0;
            byte refreshBuyCnt = 0;
            byte usemoneytype = 0;
            int quantity = 0;

            jEvt.Read().Get(ref shopType).Get(ref refreshBuyCnt).Get(ref usemoneytype).Get(ref quantity);

            Info.jAccountInfo.InsertMoney((EMoneyType)usemoneytype, quantity);
            Info.SetShopRefreshCount(shopType, refreshBuyCnt);
            PageMgr.AddSystemMessage("UI0548");
            
            if(PageShop.obj)
            {
                PageShop.obj.RefreshMoney();
                PageShop.obj.SetType((EShopType)shopType);
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Adds the chapter reward's money and drops to the account, shows them, stores the reward
        /// state, and refreshes the zone page's chapter display.
        /// </summary>
        protected JError OnChapterReward_ACK(JEvent jEvt)
        {
            JChapterRewardinfo rewardinfo = new JChapterRewardinfo();
            JDropInfo dropInfo = new JDropInfo();
            List<JMoneyInfo> listMoneyInfo = new List<JMoneyInfo>();

            jEvt.Read().Get(ref rewardinfo).Get(ref dropInfo).Get(ref listMoneyInfo);

            Info.jAccountInfo.InsertMoney(listMoneyInfo);
            Info.jAccountInfo.InsertItem(dropInfo);

            PageMgr.Add("PopupMultipleReward");
            PageMultipleReward.obj.SetReward(dropInfo, listMoneyInfo, false);

            Info.SetChapterReward(rewardinfo);
            
            if(PageSelectZone.obj)
                PageSelectZone.obj.RefreshChapterReward();

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Applies a dimension pull: it closes its pages, adds money and items, stores free-pull
        /// counts and timers, shows the dice reward, and records achievement, tracker and
        /// continuous-use progress.
        /// </summary>
        protected JError OnDimensionPull_ACK(JEvent jEvt)
        {
            byte pullType = 0;
            JDropInfo dropInfo = new JDropInfo();
            JMoneyInfo moneyInfo = new JMoneyInfo();
            byte remainDailyFreeCount = 0;
            int freeGoldRemainTime = 0;
            int freeCubicRemainTime = 0;
            JResultInfo itemInfo = new JResultInfo();    //DR 뽑기시 배급되는 아이템들
            bool first = false;
            int freePremiumCubicRemainTime = 0;
            byte tutorialid = 0;

            // Note that moneyInfo is read before dropInfo here, the reverse of the declaration
            // order.
            jEvt.Read().Get(ref pullType).Get(ref moneyInfo).Get(ref dropInfo).Get(ref remainDailyFreeCount).Get(ref freeGoldRemainTime).Get(ref freeCubicRemainTime).Get(ref itemInfo).Get(ref first).Get(ref freePremiumCubicRemainTime).Get(ref tutorialid);

            // The continuous-use page is removed if open, and then one more top page is removed.
            if(PageContinuousUsing.obj != null)
                PageMgr.RemoveTop(PageContinuousUsing.obj);
            PageMgr.RemoveTop();

            Info.jAccountInfo.InsertMoney(moneyInfo);
            Info.jAccountInfo.InsertItem(dropInfo);
            // The extra items from itemInfo are inserted with true as the second argument,
            // separately from the dropInfo items.
            Info.jAccountInfo.InsertItem(itemInfo, true);
            Info.jAccountInfo.m_byDailyFreeGoldPullCnt = remainDailyFreeCount;
            Info.jAccountInfo.m_bFreePremiumCubic = first;
            Info.jAccountInfo.SetFreeCubicRemainTime(freeCubicRemainTime);
            Info.jAccountInfo.SetFreePremiumCubicRemainTime(freePremiumCubicRemainTime);

            Info.jAccountInfo.SetFreeGoldRemainTime(freeGoldRemainTime);
            // The two first-pull flags are set once, on pull types 5 and 8, and are never cleared
            // here.
            if(pullType == 5 && false == Info.jAccountInfo.m_bDimenCubicTenFirst)
            {
                Info.jAccountInfo.m_bDimenCubicTenFirst = true;
            }

            if(pullType == 8 && false == Info.jAccountInfo.m_bDimenPremCubicTenFirst)
            {
                Info.jAccountInfo.m_bDimenPremCubicTenFirst = true;
            }

            if (PageDimension.obj)
            {
                PageDimension.obj.RefreshPurchase(tutorialid);
                // The dice reward runs as a coroutine on the dimension page, so it finishes after
                // this handler returns.
                PageDimension.obj.StartCoroutine(PageDimension.obj.ShowDiceReward(dropInfo));
            }

            // Single pulls add 1 and ten pulls add 10 to achievement progress. The cash ten-pull
            // cases also fire a tracker event: the cubic event for the plain and first ten-pulls,
            // the premium event for the premium ten-pull. Types not listed add nothing.
            switch((JDict.JDictDimensionInfo.Type)pullType)
            {
            case JDict.JDictDimensionInfo.Type.eGoldOne:
                {
                    Info.UpdateGoogleAchieve(JDict.EGSAchieve.eDimensionPull, 1, -1);
                    break;
                }
            case JDict.JDictDimensionInfo.Type.eCashOne:
                {
                    Info.UpdateGoogleAchieve(JDict.EGSAchieve.eDimensionPull, 1, -1);
                    break;
                }
            case JDict.JDictDimensionInfo.Type.eCashPremiumOne:
                {
                    Info.UpdateGoogleAchieve(JDict.EGSAchieve.eDimensionPull, 1, -1);
                    break;
                }
            case JDict.JDictDimensionInfo.Type.eGoldTen:
                {
                    Info.UpdateGoogleAchieve(JDict.EGSAchieve.eDimensionPull, 10, -1);
                    break;
                }
            case JDict.JDictDimensionInfo.Type.eCashTen:
                {
                    Info.UpdateGoogleAchieve(JDict.EGSAchieve.eDimensionPull, 10, -1);

                    if (pullType == (byte)JDict.JDictDimensionInfo.Type.eCashTen
                        || pullType == (byte)JDict.JDictDimensionInfo.Type.eCashTenFirst)
                    {
                        KochavaTracker.CubicGacha();
                    }
                    else if (pullType == (byte)JDict.JDictDimensionInfo.Type.eCashPremiumTen)
                    {
                        KochavaTracker.PrimiumGacha();
                    }
                    break;
                }
            case JDict.JDictDimensionInfo.Type.eCashTenFirst:
                {
                    Info.UpdateGoogleAchieve(JDict.EGSAchieve.eDimensionPull, 10, -1);

                    if (pullType == (byte)JDict.JDictDimensionInfo.Type.eCashTen
                        || pullType == (byte)JDict.JDictDimensionInfo.Type.eCashTenFirst)
                    {
                        KochavaTracker.CubicGacha();
                    }
                    else if (pullType == (byte)JDict.JDictDimensionInfo.Type.eCashPremiumTen)
                    {
                        KochavaTracker.PrimiumGacha();
                    }

                    break;
                }
            case JDict.JDictDimensionInfo.Type.eCashPremiumTen:
                {
                    Info.UpdateGoogleAchieve(JDict.EGSAchieve.eDimensionPull, 10, -1);

                    if (pullType == (byte)JDict.JDictDimensionInfo.Type.eCashTen
                        || pullType == (byte)JDict.JDictDimensionInfo.Type.eCashTenFirst)
                    {
                        KochavaTracker.CubicGacha();
                    }
                    else if (pullType == (byte)JDict.JDictDimensionInfo.Type.eCashPremiumTen)
                    {
                        KochavaTracker.PrimiumGacha();
                    }
                    break;
                }
            }


            // The purchase measurement runs only when the pull granted a positive amount. If no
            // case matches, eventName stays empty and nothing is measured.
            if(moneyInfo.m_nGetValue > 0)
            {

                TuneSDK.Tune.SetUserId(Info.jAccountInfo.m_strMail);
                string eventName = string.Empty;

                switch (pullType)
                {
                case (byte)JDictDimensionInfo.Type.eCashOne:
                    {
                        eventName = "daltar1";
                        break;
                    }
                case (byte)JDictDimensionInfo.Type.eCashTen:
                case (byte)JDictDimensionInfo.Type.eCashTenFirst:
                    {
                        eventName = "daltar10";
                        break;
                    }
                case (byte)JDictDimensionInfo.Type.eCashPremiumOne:
                    {
                        eventName = "highdaltar1";
                        break;
                    }
                case (byte)JDictDimensionInfo.Type.eCashPremiumTen:
                    {
                        eventName = "highdaltar10";
                        break;
                    }
                default:
                    break;
                }

                if(eventName.Length > 1)
                {
                    // The measured item carries the granted amount as its quantity.
                    TuneSDK.TuneItem tuneItem = new TuneSDK.TuneItem("cubic");
                    tuneItem.quantity = moneyInfo.m_nGetValue;
                    TuneSDK.TuneItem[] tuneItems = new TuneSDK.TuneItem[] { tuneItem };
                    TuneSDK.Tune.MeasureEvent(new TuneSDK.TuneEvent(eventName) { eventItems = tuneItems });
                }
            }


            // In continuous-use mode each pull raises the count and merges its drops into the
            // running total.
            if (Info.continuousUseItem.m_bAuto)
            {
                Info.continuousUseItem.m_nCurCount++;
                Info.continuousUseItem.MergeDrop(dropInfo);
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Replaces the guild war team, refreshes the guild war page if open, and closes the top
        /// page.
        /// </summary>
        protected JError OnGWarTeamSet_ACK(JEvent jEvt)
        {
            List<long> guildWarTeam = new List<long>();
            jEvt.Read().Get(ref guildWarTeam);

            Info.listGuildWarTeam = guildWarTeam;

            if (PageGuildWar.obj != null)
                PageGuildWar.obj.RefreshPartyInfo();

            PageMgr.RemoveTop();

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Opens the guild war buff popup and fills it through its obj, which is used straight
        /// after Add with no check.
        /// </summary>
        protected JError OnGWarDonateList_ACK(JEvent jEvt)
        {
            List<JGWarDonateInfo> gWarDonateList = new List<JGWarDonateInfo>();
            byte cubicPickerRefreshCnt = 0;
            JGWarDonateInfo jGWarDonateInfo = new JGWarDonateInfo();

            jEvt.Read().Get(ref gWarDonateList).Get(ref cubicPickerRefreshCnt).Get(ref jGWarDonateInfo);

            PageMgr.Add("PopupGuildWarBuffConfirm");
            PageGuildWarBuffConfirm.obj.SetInfo(cubicPickerRefreshCnt, gWarDonateList, jGWarDonateInfo);

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Passes the job list to the guild war page if it is open.
        /// </summary>
        protected JError OnGWarJobList_ACK(JEvent jEvt)
        {
            List<JGWarJobInfo> gWarJobInfoList = new List<JGWarJobInfo>();
            jEvt.Read().Get(ref gWarJobInfoList);

            if (PageGuildWar.obj)
                PageGuildWar.obj.RefreshPositionList(gWarJobInfoList);

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Passes the moved-in seat, its new position and the moved-out seat to the guild war page
        /// if it is open.
        /// </summary>
        protected JError OnGWarJobChange_ACK(JEvent jEvt)
        {
            int binSeatID = -1;
            byte binGWarPos = 0;
            int boutSeatID = -1;

            jEvt.Read().Get(ref binSeatID).Get(ref binGWarPos).Get(ref boutSeatID);

            if (PageGuildWar.obj)
                PageGuildWar.obj.ChangePosition(binSeatID, binGWarPos, boutSeatID);

            return JError.eFRET_OK;
        }
    }
}
