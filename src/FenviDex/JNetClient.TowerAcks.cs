/*
 * Applies server acknowledgement events to the client's shared state and screens, covering
 * costumes, guild gifts, random boxes, replays, paid packs, the tower, smelting, the lucky event,
 * return attendance, guild ranks, abyss exploration and the Letti arena. Each handler reads its
 * payload with one chained Get sequence, so the field order in that chain must match the order the
 * server writes. It then overwrites or merges values in static holders such as Info,
 * Info.jAccountInfo, PageTower and PageVIP. Last, it refreshes, opens or closes pages through
 * their static obj, and most steps are guarded on that obj being set. The tower handlers call one
 * another by sending new floor-entry requests. Every handler returns eFRET_OK except the
 * pack-start handler when its product lookup fails.
 */
using UnityEngine;
using JEvtSys;
using FenviDex;
using JClass;
using UtilSys;

using System.Collections.Generic;

namespace FenviDex
{
    partial class JNetClient : JEvtMapper     // 싱글톤이 꼭 필요한것은 아니다 - 필요하면 걸면 된다 - 인터페이스를 기초로 한 유지관리가 우선
    {
        /// <summary>
        /// Reads the unit key and the new costume id. When the unit is known locally, it shows the
        /// confirmation message, stores the costume on the unit, and resyncs an open costume shop.
        /// An unknown unit key changes nothing, and the handler still reports success.
        /// </summary>
        protected JError OnCostumeChange_ACK(JEvent jEvt)
        {
            long nUnitID = -1;
            short sCostumeID = -1;

            jEvt.Read().Get(ref nUnitID).Get(ref sCostumeID);

            JUnitInfo jUnitInfo = Info.GetUnitInfo(nUnitID);
            if (jUnitInfo != null)
            {
                PageMgr.AddSystemMessage("UI1272", string.Empty, string.Empty, string.Empty);
                jUnitInfo.m_sCostumeID = sCostumeID;

                if (PageShopCostume.obj)
                {
                    // 갱신
                    PageShopCostume.obj.RefreshCostumeList();
                    // The shop is reselected by the unit's short m_sUnitID, not by the long key
                    // that came in the packet.
                    PageShopCostume.obj.SelectCostume(jUnitInfo.m_sUnitID, sCostumeID);
                }
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Opens the costume shop popup over a blurred background and hands it the sale list
        /// together with the per-item buy counts.
        /// </summary>
        protected JError OnCostumeSellList_ACK(JEvtSys.JEvent jEvt)
        {
            List<JCostumeSellInfo> listCostumeSellInfo = new List<JCostumeSellInfo>();
            List<short> listBuyItemCnt = new List<short>();
            jEvt.Read().Get(ref listCostumeSellInfo).Get(ref listBuyItemCnt);

            // Each entry's timeExpireOnClient is stamped with Unity's real-time clock at the
            // moment the list arrives, so every entry gets the same receipt time.
            for (int i = 0; i < listCostumeSellInfo.Count; ++i)
                listCostumeSellInfo[i].timeExpireOnClient = Time.realtimeSinceStartup;

            PageShopCostume pageShopCostume = (PageShopCostume)PageMgr.Add("PopupShopCostume");
            BackgroundCapture.BlurFading(pageShopCostume);
            PageShopCostume.obj.SetSellList(listCostumeSellInfo, listBuyItemCnt);

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Applies the material spent (the result info) and the unit pieces gained to the account.
        /// It then announces the unit's name, closes the message box and the joker piece page, and
        /// refreshes the unit-info and inventory pages if they are open.
        /// </summary>
        protected JError OnUnitJokerConversion_ACK(JEvent jEvt)
        {
            JResultInfo jResultInfo = new JResultInfo();
            JUnitPieceInfo jUnitPieceInfo = new JUnitPieceInfo();

            jEvt.Read().Get(ref jResultInfo).Get(ref jUnitPieceInfo);

            Info.jAccountInfo.InsertItem(jResultInfo, true);
            Info.jAccountInfo.InsertItem(jUnitPieceInfo);

            string strName = string.Empty;
            // The display name comes from the unit dictionary, keyed by the piece id. When there
            // is no entry, an empty name is passed to the message.
            JDict.DictUnitInfo dictUnitInfo = Info.Unit.GetUnit(jUnitPieceInfo.m_sUnitPieceID);
            if (dictUnitInfo != null) strName = dictUnitInfo.m_strName;

            PageMgr.AddSystemMessage(STR.Get("UI1300"), strName, string.Empty, string.Empty);

            // The message box is closed before the joker piece page, because both sit on the page
            // stack.
            PageMgr.RemoveTop(PageMsgBox.obj);
            if (PageJokerUnitPiece.obj)
                PageMgr.RemoveTop(PageJokerUnitPiece.obj);

            {
                // 유닛인포 갱신
                if (PageUnitInfo.obj)
                    PageUnitInfo.obj.RefreshUnitInfo(false, false, true);
            }
            {
                // 인벤토리 갱신
                if (PageInven.obj)
                    PageInven.obj.RefreshItemList(jResultInfo.m_byRewardType, jResultInfo.m_sID, jResultInfo.m_nCurCount);
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Reads the target user's id, the sender's meat total after sending, and the remaining
        /// gift count. It closes the send window, shows the reward popup, stores both counters, and
        /// marks that user as already gifted in the guild data and in any open gift or guild page.
        /// </summary>
        protected JError OnGuildGiftSend_ACK(JEvent jEvt)
        {
            int nUserAuthorityUID = -1;
            short sGogiAfter = 0;
            byte byGiftCntAfter = 0;
            jEvt.Read().Get(ref nUserAuthorityUID).Get(ref sGogiAfter).Get(ref byGiftCntAfter);

            if (PageSendGuildGift.obj)
            {
                // 보내기 성공했을때 그냥 하면 보내기 창도 닫음 left stack에 있어서 안열림
                PageMgr.RemoveTop(PageSendGuildGift.obj);
            }

            PageMgr.AddSystemMessage("UI1301");

            {
                // 고기 받음
                PageMgr.Add("PopupMultipleReward");
                // The amount shown in the reward popup is the fixed value from Info.Statics, not a
                // value from this packet.
                PageMultipleReward.obj.SetReward(new JRewardInfo(EMoneyType.eGogi, -1, (int)Info.Statics.m_sGuildGiftRewardGogi));
            }

            // 고기
            Info.jAccountInfo.m_sGogi = sGogiAfter;
            Info.myGuild.giftCnt = byGiftCntAfter;
            // After this call, the guild data records that a gift has already been sent to
            // nUserAuthorityUID.
            Info.myGuild.SetDisableGift(nUserAuthorityUID);

            if (PageGetGuildGift.obj)
            {
                // 이 유저한테 선물을 보낸 상태로 보낸사람 리스트 갱신
                PageGetGuildGift.obj.OnSendGift(nUserAuthorityUID);
            }

            if (PageGuildInfo.obj)
            {
                // 서버에서 응답 받으면 명예의전당 갱신 
                PageGuildInfo.obj.RefreshGuildPerson();
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// The gold total is read before the gift UID, which is the reverse of the order in which
        /// the locals are declared.
        /// </summary>
        protected JError OnGuildGiftReceive_ACK(JEvent jEvt)
        {
            long nGiftUID = -1;
            int nGold = 0;
            jEvt.Read().Get(ref nGold).Get(ref nGiftUID);

            {
                PageMgr.Add("PopupMultipleReward");
                // The popup shows the gain as the new total minus the stored total, so this step
                // must run before the stored gold is overwritten. For example, 1000 stored and
                // 1250 received shows 250.
                PageMultipleReward.obj.SetReward(new JRewardInfo(JClass.EMoneyType.eGold, -1, (int)nGold - Info.jAccountInfo.m_nGold));
            }

            Info.jAccountInfo.m_nGold = nGold;

            if (PageGetGuildGift.obj)
            {
                // 이 선물을 삭제하고, 리스트 갱신
                PageGetGuildGift.obj.OnReceiveGift(nGiftUID);
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Applies the opened box (result info) and its drops to the account, closes the use
        /// dialog, and shows the drops. If the inventory is open, it also updates that box's count
        /// there, closes its child popup, and rechecks the alarm icons.
        /// </summary>
        protected JError OnRandomBoxUse_ACK(JEvent jEvt)
        {
            JDropInfo jDropInfo = new JDropInfo();
            JResultInfo jResultInfo = new JResultInfo();

            jEvt.Read().Get(ref jDropInfo).Get(ref jResultInfo);

            Info.jAccountInfo.InsertItem(jResultInfo, true);
            Info.jAccountInfo.InsertItem(jDropInfo);

            // 메시지 박스 닫기
            PageMgr.RemoveTop(PageRandomBoxUse.obj);

            // 화면 보여주는 팝업 처리
            PageMgr.Add("PopupMultipleReward");
            // No money is passed here: the popup gets an empty money list, so only the items in
            // jDropInfo are shown.
            PageMultipleReward.obj.SetReward(jDropInfo, new List<JMoneyInfo>(), true);

            // 인벤토리에서 사용했다면, 화면 갱신
            if (PageInven.obj)
            {
                PageInven.obj.RefreshItemList(jResultInfo.m_byRewardType, jResultInfo.m_sID, jResultInfo.m_nCurCount);
                PageInven.obj.RefreshChildPopupClose();
                AlarmIcon.CheckAlarms();
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Loads the single battle log as the only entry in the shared replay list, then switches
        /// to the team replay scene. The scene reads the log from PageReplayTeam.listReplay.
        /// </summary>
        protected JError OnMineRobReplayGet_ACK(JEvent jEvt)
        {
            List<byte> listBattleLog = new List<byte>();
            jEvt.Read().Get(ref listBattleLog);

            // The list is cleared first, so no log from an earlier replay is played.
            PageReplayTeam.listReplay.Clear();
            PageReplayTeam.listReplay.Add(listBattleLog);

            PageMgr.LoadScene("BattleTeamReplay");
            return JError.eFRET_OK;
        }

        /// <summary>
        /// Starts a store purchase for the pack the server has opened. The server's purchase id
        /// (nPID) is passed as text, so the later finish step can be matched to it.
        /// </summary>
        protected JError OnChargePackStart_ACK(JEvtSys.JEvent jEvt)
        {
            int nPID = -1;
            string strItemName = string.Empty;
            jEvt.Read().Get(ref nPID).Get(ref strItemName);

            // Market type 2 is paid through IapManager using that store's own product id. Every
            // other market type goes through VBPlugin using the item name directly.
            if ((BundleHelper.GetMarketType() == 2))
            {
                // 원스토어 인앱 결제 IapManager.cs
                JDict.JDictChargeInfo info = new JDict.JDictChargeInfo();
                // If the item name is not in the charge dictionary, the error is logged and
                // eFRET_FAILED is returned, and no payment request is sent.
                if (Info.Charge.GetProductInfo(strItemName, ref info) == false)
                {
                    Debug.LogError("OnChargePackStart_ACK GetProductInfo : " + strItemName);
                    return JError.eFRET_FAILED;
                }

                IapManager.Obj.RequestPaymenet(info.m_strOneStoreID, nPID.ToString());
            }
            else
            {
                // 마켓 인앱 결제 (구글 and 애플)
                VBPlugin.Obj.GS_IAPPurchase(strItemName, nPID.ToString());
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Completes a paid pack: it marks the waiting screen as answered, records the billing,
        /// stores the new cubic total and the pack state, and shows how many cubics were gained.
        /// </summary>
        protected JError OnChargePackFinish_ACK(JEvent jEvt)
        {
            int nCubic = 0;
            string strItemName = string.Empty;
            string strItemPrice = string.Empty;
            int nPackID = -1;
            jEvt.Read().Get(ref nCubic).Get(ref strItemName).Get(ref strItemPrice).Get(ref nPackID);

            // 화면에도 알려준다
            if (PageWaiting.obj)
                PageWaiting.obj.received = true;

            BillingTracking(strItemName, strItemPrice);

            // The old total is saved before it is overwritten. For example, 500 before and 800
            // received shows a gain of 300.
            int nCubicPrev = Info.jAccountInfo.m_nCubic;
            Info.jAccountInfo.m_nCubic = nCubic;
            Info.jAccountInfo.SetPackAd(nPackID, strItemName, true);
            
            PageMgr.Add("PopupMultipleReward");
            PageMultipleReward.obj.SetReward(new JRewardInfo(JClass.EMoneyType.eCubic, -1, (int)nCubic - nCubicPrev));

            return JError.eFRET_OK;
        }

        protected JError OnChargePackNoShowUpdate_ACK(JEvtSys.JEvent jEvt)
        {
            int nPackID = -1;
            jEvt.Read().Get(ref nPackID);

            // Updates the pack's state with an empty name and the flags false and true, then
            // closes the pack ad popup if it is open.
            Info.jAccountInfo.SetPackAd(nPackID, string.Empty, false, true);

            if (PageAdvertise.obj)
            {
                PageAdvertise.obj.ClosePopupPackAd();
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Stores the new cubic total and the bought consumable. When the item name is found in the
        /// consume product dictionary, it also shows the reward and updates the limited-box
        /// purchase count.
        /// </summary>
        protected JError OnRandomBoxBuy_ACK(JEvtSys.JEvent jEvt)
        {
            int nCubic = -1;
            JConsumeItemInfo jConsumeInfo = new JConsumeItemInfo();
            string strItemName = string.Empty;
            short sCurBuyCount = -1;

            jEvt.Read().Get(ref nCubic).Get(ref jConsumeInfo).Get(ref strItemName).Get(ref sCurBuyCount);

            Info.jAccountInfo.m_nCubic = nCubic;
            Info.jAccountInfo.InsertItem(jConsumeInfo);

            JDict.JDictConsumeProductInfo jDictInfo = new JDict.JDictConsumeProductInfo();
            if (Info.Charge.GetConsumeProductInfo(strItemName, ref jDictInfo))
            {
                // 보상으로 얻은것으로 팝업 연출
                PageMgr.Add("PopupMultipleReward");
                // The amount shown comes from the dictionary entry's m_nAmount, not from the
                // packet.
                PageMultipleReward.obj.SetReward(new JRewardInfo(EMoneyType.eConsumeItem, jDictInfo.m_sConsumeItemID, (int)jDictInfo.m_nAmount));

                // 구입가능 남은갯수는 따로 보내준다. 다시 열때
                if (sCurBuyCount >= 0)
                {
                    JLimitRandomBoxInfo jLimBoxInfo;
                    // Only boxes already present in PageVIP.dicLimRandomBoxes, which
                    // OnRandomBoxList_ACK fills, get their count updated.
                    if (PageVIP.dicLimRandomBoxes.TryGetValue(jDictInfo.m_sConsumeItemID, out jLimBoxInfo))
                        jLimBoxInfo.m_sCurBuyCount = sCurBuyCount;

                    if (PageRandomBoxBuy.obj)
                        PageRandomBoxBuy.obj.RefreshBuyCount();
                }
            }

            // These two closes run whether or not the dictionary lookup succeeded.
            if (PageInven.obj) PageInven.obj.RefreshChildPopupClose();

            if (PageMsgBox.obj)
                PageMgr.RemoveTop(PageMsgBox.obj);

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Reads up to three battle logs, resets the arena info, rebuilds the shared replay list,
        /// and loads the team replay scene.
        /// </summary>
        protected JError OnArenaReplayGet_ACK(JEvent jEvt)
        {
            List<byte> listLog1 = new List<byte>();
            List<byte> listLog2 = new List<byte>();
            List<byte> listLog3 = new List<byte>();
            jEvt.Read().Get(ref listLog1).Get(ref listLog2).Get(ref listLog3);

            Info.InitArenaInfo();

            PageReplayTeam.listReplay.Clear();
            PageReplayTeam.listReplay.Add(listLog1);
            PageReplayTeam.listReplay.Add(listLog2);
            // The third log is added only when it holds more than 16 bytes, so the replay list
            // ends up with either two or three entries.
            if (listLog3.Count > 16)
                PageReplayTeam.listReplay.Add(listLog3);

            PageMgr.LoadScene("BattleTeamReplay");
            return JError.eFRET_OK;
        }

        /// <summary>
        /// Stores the entered floor as the current floor. If the tower page is not open, it
        /// reserves that floor and enters the tower scene. Otherwise it either continues a skip or
        /// moves the page to the floor.
        /// </summary>
        protected JError OnTower_Floor_Enter_ACK(JEvtSys.JEvent jEvt)
        {
            byte byFloor = 0;
            JClass.JTowerFloorMyInfo jTowerFloorMyInfo = new JClass.JTowerFloorMyInfo();

            jEvt.Read().Get(ref byFloor).Get(ref jTowerFloorMyInfo);

            // This uses the floor number inside jTowerFloorMyInfo, not the separately read
            // byFloor.
            PageTower.infoCurFloor = jTowerFloorMyInfo;

            if (PageTower.obj == null)
            {
                PageTower.ReserveFloor(jTowerFloorMyInfo.m_byFloor);
                Info.EnterContentScene(JClass.EContentType.eTower);
            }
            else
            {
                // While curFloor is below the page's skipFloorTo, a skip is requested.
                // OnTower_Floor_Skip_ACK then asks to enter PageTower.nextFloor, which brings
                // control back here, so the cycle repeats until the condition no longer holds.
                if (PageTower.curFloor < PageTower.obj.skipFloorTo)
                    TowerSkip(PageTower.curFloor, PageTower.seasonIdx);
                else
                    PageTower.obj.MoveFloorTo(jTowerFloorMyInfo.m_byFloor);
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Stores the remaining entry count from the server and refreshes the tower page, then
        /// starts the battle using the floor's party type.
        /// </summary>
        protected JError OnTower_Floor_Start_ACK(JEvtSys.JEvent jEvt)
        {
            byte byFloor = 0;
            short sRemainEnterCnt = -1;
            jEvt.Read().Get(ref byFloor).Get(ref sRemainEnterCnt);

            PageTower.infoToday.m_sRemainEnterCnt = sRemainEnterCnt;

            if (PageTower.obj)
                PageTower.obj.RefreshUI();

            JDict.JDictTowerFloorInfo floorInfo = Info.Tower.GetFloorInfo(byFloor);
            // A floor number that is not in the tower dictionary starts no battle.
            if (floorInfo != null)
                Info.StartBattle(floorInfo.floorPartyType);

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Replaces today's tower info with the server's copy, reports a finished result to the
        /// running world, and opens the battle title popup with the rank-reward flag and both
        /// scores.
        /// </summary>
        protected JError OnTower_Floor_Finish_ACK(JEvtSys.JEvent jEvt)
        {
            byte byFloor = 0;
            JTowerMyInfo jTowerMyInfo = new JTowerMyInfo();
            bool bIsRankReward = false;
            JScoreInfo jScoreInfo = new JScoreInfo();

            jEvt.Read().Get(ref byFloor).Get(ref jTowerMyInfo).Get(ref bIsRankReward).Get(ref jScoreInfo);

            // The previous top score is read before infoToday is replaced. It is passed next to
            // the new score from the packet.
            JScoreInfo prevScoreInfo = PageTower.floorTopScore;

            PageTower.infoToday = jTowerMyInfo;
            if (World.single != null)
                World.single.ReportFinishResult(true);

            PageBattleTitle pageBattle = (PageBattleTitle)PageMgr.Add("PopupBattleTitle");
            pageBattle.SetTowerReward(bIsRankReward, byFloor, prevScoreInfo, jScoreInfo);

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Replaces today's tower info, refreshes the season display, announces the skip, and
        /// requests entry to the next floor. That request lands in OnTower_Floor_Enter_ACK.
        /// </summary>
        protected JError OnTower_Floor_Skip_ACK(JEvtSys.JEvent jEvt)
        {
            byte byFloor = 0;
            JClass.JTowerMyInfo jTowerMyInfo = new JClass.JTowerMyInfo();

            jEvt.Read().Get(ref byFloor).Get(ref jTowerMyInfo);

            PageTower.infoToday = jTowerMyInfo;

            if (PageTower.obj)
                PageTower.obj.RefreshSeasonInfo();

            PageMgr.AddSystemMessage(STR.Get("UI1424"));

            Obj.TowerFloorEnter(PageTower.nextFloor);
            return JError.eFRET_OK;
        }

        /// <summary>
        /// Records the new remaining and bought entry counts, and applies the cost through
        /// InsertMoney using the type and price from the packet. It then shows the confirmation,
        /// closes the message box and refreshes the tower page.
        /// </summary>
        protected JError OnTower_PlayBuy_ACK(JEvtSys.JEvent jEvt)
        {
            byte byBuyCnt = 0;
            short sRemainEnterCnt = -1;
            byte byCostType = 0;
            int nPrice = 0;
            jEvt.Read().Get(ref byBuyCnt).Get(ref sRemainEnterCnt).Get(ref byCostType).Get(ref nPrice);

            PageTower.infoToday.m_sRemainEnterCnt = sRemainEnterCnt;
            PageTower.infoToday.m_byBuyEnterCnt = byBuyCnt;
            Info.jAccountInfo.InsertMoney(byCostType, nPrice);

            PageMgr.AddSystemMessage(STR.Get("UI1410"));

            if (PageMsgBox.obj)
                PageMgr.RemoveTop(PageMsgBox.obj);
            if (PageTower.obj)
                PageTower.obj.RefreshUI();

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Replaces today's tower info, resets the tower page state for a fresh entry, and requests
        /// the floor above today's top floor.
        /// </summary>
        protected JError OnTower_Enter_ACK(JEvtSys.JEvent jEvt)
        {
            JClass.JTowerMyInfo jTowerMyInfo = new JClass.JTowerMyInfo();
            JClass.JTowerFloorMyInfo jTowerFloorMyInfo = new JClass.JTowerFloorMyInfo();

            jEvt.Read().Get(ref jTowerMyInfo).Get(ref jTowerFloorMyInfo);

            PageTower.infoToday = jTowerMyInfo;

            // InitForEnter runs before the floor request, so the following OnTower_Floor_Enter_ACK
            // starts from reset state.
            PageTower.InitForEnter();

            // 1층부터 마지막으로 enter한 층까지 보여준다
            TowerFloorEnter( (byte)(jTowerMyInfo.m_byTodayTopFloor + 1) );

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Stores how many reward slots on the current floor are now open and adds the drops. It
        /// then closes the message box, refreshes the tower page, and shows the new drops.
        /// </summary>
        protected JError OnTower_Reward_Open_ACK(JEvtSys.JEvent jEvt)
        {
            byte byRewardTicketCeil = 0;
            byte byOpenCnt = 0;
            int nResetGold = 0;
            JDropInfo jDropInfo = new JDropInfo();

            jEvt.Read().Get(ref byRewardTicketCeil).Get(ref byOpenCnt).Get(ref nResetGold).Get(ref jDropInfo);

            PageTower.infoCurFloor.m_byRewardOpenCnt = byOpenCnt;

            Info.jAccountInfo.InsertItem(jDropInfo);
            // nResetGold is applied as eCubic money, and only when it is positive. A value of zero
            // or less adds nothing.
            if (nResetGold > 0)
                Info.jAccountInfo.InsertMoney((byte)EMoneyType.eCubic, nResetGold);

            if (PageMsgBox.obj)
                PageMgr.RemoveTop(PageMsgBox.obj);

            if (PageTower.obj)
                PageTower.obj.RefreshUI();

            // 새로운 보상 
            PageMgr.Add("PopupMultipleReward");
            PageMultipleReward.obj.SetReward(jDropInfo, new List<JMoneyInfo>(), false);

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Opens the tower shop popup and fills it with the buff list from the server.
        /// </summary>
        protected JError OnTower_Buff_List_ACK(JEvtSys.JEvent jEvt)
        {
            List<JTowerShopBuffInfo> shopBuffInfo = new List<JTowerShopBuffInfo>();

            jEvt.Read().Get(ref shopBuffInfo);

            PageMgr.Add("PopupTowerShop");

            PageTowerShop.obj.SetList(shopBuffInfo);
            return JError.eFRET_OK;
        }

        /// <summary>
        /// Replaces today's tower money, the bought buff list and the per-unit HP dictionary with
        /// the server's copies, not merges. It then marks the buff as bought in the shop and
        /// refreshes the shop and the tower money display.
        /// </summary>
        protected JError OnTower_Buff_Buy_ACK(JEvtSys.JEvent jEvt)
        {
            short sBuyBuffID = -1;
            short sTodayMoney = 0;
            List<JTowerShopBuffInfo> listTodayBuff = new List<JTowerShopBuffInfo>();
            Dictionary<long, float> dicUnitHP = new Dictionary<long, float>();

            jEvt.Read().Get(ref sBuyBuffID).Get(ref sTodayMoney).Get(ref listTodayBuff).Get(ref dicUnitHP);

            PageTower.infoToday.m_sTodayMoney = sTodayMoney;
            PageTower.infoToday.m_listTodayBuff = listTodayBuff;
            PageTower.infoToday.m_dicUnitHP = dicUnitHP;

            // Unlike most handlers here, these calls are not guarded on the pages being open.
            PageTowerShop.obj.BuffBuy(sBuyBuffID);
            PageTowerShop.obj.RefreshUI();
            PageTower.obj.RefreshTowerMoney();

            if (PageMsgBox.obj)
                PageMgr.RemoveTop(PageMsgBox.obj);

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Opens the tower rank popup with the ranking list, and closes the content reward list if
        /// it is open.
        /// </summary>
        protected JError OnTower_Rank_ACK(JEvtSys.JEvent jEvt)
        {
            List<JTowerFloorRankInfo> rankInfo = new List<JTowerFloorRankInfo>();

            jEvt.Read().Get(ref rankInfo);

            PageMgr.Add("PopupTowerRank");

            PageTowerRank.obj.SetRankList(rankInfo);

            if (PageContentsRewardList.obj)
                PageMgr.RemoveTop(PageContentsRewardList.obj);

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Opens the record list popup and passes the per-floor records through SetRankList.
        /// </summary>
        protected JError OnTower_My_All_Record_ACK(JEvtSys.JEvent jEvt)
        {
            List<JTowerFloorRecord> floorRecord = new List<JTowerFloorRecord>();

            jEvt.Read().Get(ref floorRecord);

            PageMgr.Add("PopupTowerRecordList");
            PageTowerRecordList.obj.SetRankList(floorRecord);

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Stores the received gift list in the static PageGetGuildGift.listGift before the popup
        /// is added, instead of handing the list to the page afterwards.
        /// </summary>
        protected JError OnGuildGiftList_ACK(JEvtSys.JEvent jEvt)
        {
            List<JGuildGift> listGift = new List<JGuildGift>();
            jEvt.Read().Get(ref listGift);

            PageGetGuildGift.listGift = listGift;
            PageMgr.Add("PopupGetGuildGift");
            return JError.eFRET_OK;
        }

        /// <summary>
        /// Works like OnGuildGiftReceive_ACK, but for several gifts at once: it shows the gold gain
        /// as the new total minus the stored total, then stores the total. It then removes every
        /// listed gift UID from an open gift page.
        /// </summary>
        protected JError OnGuildGiftReceiveAll_ACK(JEvtSys.JEvent jEvt)
        {
            int nGold = 0;
            List<long> listReceivedGiftUID = new List<long>();
            jEvt.Read().Get(ref nGold).Get(ref listReceivedGiftUID);

            PageMgr.Add("PopupMultipleReward");
            // This runs before the gold is overwritten. For example, 300 stored and 900 received
            // shows 600.
            PageMultipleReward.obj.SetReward(new JRewardInfo(JClass.EMoneyType.eGold, -1, (int)nGold - Info.jAccountInfo.m_nGold));

            Info.jAccountInfo.m_nGold = nGold;

            if (PageGetGuildGift.obj)
            {
                // 이 선물을 삭제하고, 리스트 갱신
                PageGetGuildGift.obj.OnReceiveGift(listReceivedGiftUID);
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Stores the new gold total, applies the consumed material, and saves the upgraded
        /// equipment under its inventory key. It then refreshes the upgrade page and flags the
        /// unit-info page with sendNext.
        /// </summary>
        protected JError OnSmeltingStepUp_ACK(JEvtSys.JEvent jEvt)
        {
            long nInvenKey = -1;
            byte byEquipPos = 0;
            JEquipmentInfo jEquipInfo = new JEquipmentInfo();
            JResultInfo jResultInfo = new JResultInfo();
            int nGold = 0;
            jEvt.Read().Get(ref nInvenKey).Get(ref byEquipPos).Get(ref jEquipInfo).Get(ref jResultInfo).Get(ref nGold);

            Info.jAccountInfo.m_nGold = nGold;
            Info.jAccountInfo.InsertItem(jResultInfo, true);
            
            Info.jAccountInfo.InsertEquipItem(nInvenKey, jEquipInfo);

            // 갱신
            if (PageItemUpgrade.obj)
            {
                PageItemUpgrade.obj.RefreshUnitInfo(nInvenKey);
                // The last argument here is false. The grade-up handler below is identical except
                // that it passes true.
                PageItemUpgrade.obj.RefreshSmeltInfo(byEquipPos, jEquipInfo, true, false);
            }

            if (PageUnitInfo.obj)
                PageUnitInfo.obj.sendNext = true;

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Same steps as OnSmeltingStepUp_ACK, with the grade-up flag passed to RefreshSmeltInfo.
        /// </summary>
        protected JError OnSmeltingGradeUp_ACK(JEvtSys.JEvent jEvt)
        {
            long nInvenKey = -1;
            byte byEquipPos = 0;
            JEquipmentInfo jEquipInfo = new JEquipmentInfo();
            JResultInfo jResultInfo = new JResultInfo();
            int nGold = 0;
            jEvt.Read().Get(ref nInvenKey).Get(ref byEquipPos).Get(ref jEquipInfo).Get(ref jResultInfo).Get(ref nGold);

            Info.jAccountInfo.m_nGold = nGold;
            Info.jAccountInfo.InsertItem(jResultInfo, true);

            Info.jAccountInfo.InsertEquipItem(nInvenKey, jEquipInfo);

            // 갱신
            if (PageItemUpgrade.obj)
            {
                PageItemUpgrade.obj.RefreshUnitInfo(nInvenKey);
                PageItemUpgrade.obj.RefreshSmeltInfo(byEquipPos, jEquipInfo, true, true);
            }

            if (PageUnitInfo.obj)
                PageUnitInfo.obj.sendNext = true;

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Replaces today's tower info once a shop floor is done, then requests entry to
        /// PageTower.nextFloor. The answer arrives in OnTower_Floor_Enter_ACK.
        /// </summary>
        protected JError OnTower_Shop_Floor_Finish_ACK(JEvtSys.JEvent jEvt)
        {
            byte byFloor = 0;
            JTowerMyInfo jTowerMyInfo = new JTowerMyInfo();

            jEvt.Read().Get(ref byFloor).Get(ref jTowerMyInfo);
            
            PageTower.infoToday = jTowerMyInfo;

            TowerFloorEnter(PageTower.nextFloor);

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Applies the helper's cost as eCubic money. It records the hired unit only when today's
        /// tower info exists, and refreshes the helper slot in whichever party setup pages are
        /// open.
        /// </summary>
        protected JError OnTower_Helper_Employ_ACK(JEvtSys.JEvent jEvt)
        {
            long unitKey = -1L;
            int nCost = -1;
            jEvt.Read().Get(ref unitKey).Get(ref nCost);
            Info.jAccountInfo.InsertMoney((byte)EMoneyType.eCubic, nCost);

            if (PageTower.infoToday != null)
                PageTower.HelperEmploy(unitKey);

            if (PageSetParty.obj)
                PageSetParty.obj.SetTowerHelperInvenSlot();
            if (PageArenaSetParty.obj)
                PageArenaSetParty.obj.SetTowerHelperInvenSlot();
            return JError.eFRET_OK;
        }

        /// <summary>
        /// Stores the new meat total from the server. The popup amount is the fixed tutorial reward
        /// from Info.Statics, not a difference between totals.
        /// </summary>
        protected JError OnTutorial_Complete_ACK(JEvtSys.JEvent jEvt)
        {
            short sCurGogi = -1;
            
            jEvt.Read().Get(ref sCurGogi);
            Info.jAccountInfo.m_sGogi = sCurGogi;

            PageMgr.Add("PopupMultipleReward");
            PageMultipleReward.obj.SetReward(new JRewardInfo(EMoneyType.eGogi, -1, (int)Info.Statics.m_sTutorialCompleteGogi));


            return JError.eFRET_OK;
        }

        /// <summary>
        /// Rebuilds PageVIP.dicLimRandomBoxes from scratch, keyed by consume item id, then opens
        /// the VIP popup over a blurred background and refreshes an open box-buy page.
        /// </summary>
        protected JError OnRandomBoxList_ACK(JEvtSys.JEvent jEvt)
        {
            List<JLimitRandomBoxInfo> list = new List<JLimitRandomBoxInfo>();
            byte byPiggyBankBuyCnt = 0;
            jEvt.Read().Get(ref list).Get(ref byPiggyBankBuyCnt);

            PageVIP.dicLimRandomBoxes.Clear();
            foreach (JLimitRandomBoxInfo item in list)
            {
                JLimitRandomBoxInfo prevItem;
                // The first entry with a given id is stored. A later entry with the same id has
                // its m_sCurBuyCount added to the count of the entry fetched for that id.
                if (PageVIP.dicLimRandomBoxes.TryGetValue(item.m_sConsumeItemID, out prevItem) == false)
                {
                    prevItem = item;
                    PageVIP.dicLimRandomBoxes.Add(item.m_sConsumeItemID, prevItem);
                }
                else
                {
                    prevItem.m_sCurBuyCount += item.m_sCurBuyCount;
                }
            }

            PageVIP pageVip = (PageVIP)PageMgr.Add("PopupVIP");
            // ChangeInfo is called only when at least one piggy bank has been bought.
            if(byPiggyBankBuyCnt > 0)
                pageVip.ChangeInfo(byPiggyBankBuyCnt);
            BackgroundCapture.BlurFading(pageVip);

            if (PageRandomBoxBuy.obj)
                PageRandomBoxBuy.obj.RefreshBuyCount();

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Applies nPointCnt as eCubic money and passes the event state and the bet amount to an
        /// open lucky event page. The cell index is read so that the fields after it are read in
        /// the right order.
        /// </summary>
        protected JError OnRollLuckyEvent_ACK(JEvtSys.JEvent jEvt)
        {
            byte byCellIdx = 0;
            int nBetGold = -1;
            int nPointCnt = -1;
            JLuckyEventInfo luckyEvtInfo = new JLuckyEventInfo();
            jEvt.Read().Get(ref byCellIdx).Get(ref nBetGold).Get(ref nPointCnt).Get(ref luckyEvtInfo);

            Info.jAccountInfo.InsertMoney((byte)EMoneyType.eCubic, nPointCnt);

            if (PageLuckyEvent.obj)
                PageLuckyEvent.obj.SetResult(luckyEvtInfo, nBetGold);

            return JError.eFRET_OK;
        }

        protected JError OnLuckyEventGet_ACK(JEvtSys.JEvent jEvt)
        {
            JLuckyEventInfo luckyEvtInfo = new JLuckyEventInfo();
            jEvt.Read().Get(ref luckyEvtInfo);

            // The popup is added only when it is not already open. In both cases the step is then
            // set on PageLuckyEvent.obj.
            if (PageLuckyEvent.obj == null)
            {
                PageMgr.Add("PopupLuckyEvent");
            }
            PageLuckyEvent.obj.SetStep(luckyEvtInfo);

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Marks the return attendance as rewarded for the day it reports, adds the money and
        /// items, refreshes an open attendance page, and shows both the items and the money.
        /// </summary>
        protected JError OnReturnAttend_ACK(JEvtSys.JEvent jEvt)
        {
            byte byAttendDay = 0;
            JDropInfo jDropInfo = new JDropInfo();
            List<JMoneyInfo> listMoney = new List<JMoneyInfo>();
            jEvt.Read().Get(ref byAttendDay).Get(ref jDropInfo).Get(ref listMoney);

            // 최신 출석일은 최신값으로 업데이트
            Info.jAccountInfo.m_jReturnAttendinfo.m_bIsReward = true;
            Info.jAccountInfo.m_jReturnAttendinfo.m_byAttendDay = byAttendDay;

            // 획득재화 처리
            Info.jAccountInfo.InsertMoney(listMoney);
            // 획득아이템 처리
            Info.jAccountInfo.InsertItem(jDropInfo);

            // 조각아이템 등에 의해 갯수가 변경되었다면 리프레쉬
            if (PageAttendReturn.obj)
                PageAttendReturn.obj.AttendNewDay();

            // 출석 보상 받기
            PageMgr.Add("PopupMultipleReward");
            PageMultipleReward.obj.SetReward(jDropInfo, listMoney, false);

            return JError.eFRET_OK;
        }

        /// <summary>
        /// The B ranking set is read before the A set, but SetRankInfo takes the lists, scores and
        /// ranks in A, B order for each pair. Keep that mapping if either side changes.
        /// </summary>
        protected JError OnGuildRank_ACK(JEvtSys.JEvent jEvt)
        {
            List<JGuildRankScore> listRankB = new List<JGuildRankScore>();
            int nScoreB = 0;
            int nRankB = 0;
            List<JGuildRankScore> listRankA = new List<JGuildRankScore>();
            int nScoreA = 0;
            int nRankA = 0;
            jEvt.Read().Get(ref listRankB).Get(ref nScoreB).Get(ref nRankB).Get(ref listRankA).Get(ref nScoreA).Get(ref nRankA);

            PageGuildInfo.obj.SetRankInfo(listRankB, listRankA, nScoreA, nScoreB, nRankA, nRankB);

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Opens the guild rank detail popup and fills it with the per-user scores.
        /// </summary>
        protected JError OnGuildRankDetail_ACK(JEvtSys.JEvent jEvt)
        {
            List<JGuildRankUserScore> listRankDetail = new List<JGuildRankUserScore>();
            jEvt.Read().Get(ref listRankDetail);

            PageGuildRankDetail pageGuildRankDetail = (PageGuildRankDetail)PageMgr.Add("PopupGuildRankDetail");
            pageGuildRankDetail.SetInfo(listRankDetail);

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Applies an abyss run, whether it succeeded or failed: it credits nResetGold as gold and
        /// stores the abyss points. It replaces the remaining unit HP, the other abyss info, the
        /// reset count and the helper unit with the server's values.
        /// </summary>
        protected JError OnAbyssExplore_ACK(JEvtSys.JEvent jEvt)
        {
            byte byClearStage = 0;    // 클리어한 스테이지. 0이면 실패. 1부터 클리어한 스테이지. 3이면 3스테이지까지 클리어한것.
            int nResetGold = -1;
            JDropInfo jDropInfo = new JDropInfo();
            List<JAbyssRewardInfo> listAbyssReward = new List<JAbyssRewardInfo>();
            Dictionary<long, float> dicUnitHp = new Dictionary<long,float>();
            Dictionary<byte, JAbyssInfo> dicAbyssInfo = new Dictionary<byte, JAbyssInfo>();
            int nAbyssPoint = 0;
            byte abyssResetCnt = 0;
            JHelperUnitInfo helperUnit = new JHelperUnitInfo();
            jEvt.Read().Get(ref byClearStage).Get(ref nResetGold).Get(ref jDropInfo).Get(ref listAbyssReward).Get(ref dicUnitHp).Get(ref dicAbyssInfo).Get(ref nAbyssPoint).Get(ref abyssResetCnt).Get(ref helperUnit);
            Info.jAccountInfo.InsertMoney((byte)EMoneyType.eGold, nResetGold);

            Info.jAccountInfo.m_nAbyssPoint = nAbyssPoint;
            // The current abyss info is cleared here. Screens that need it must rely on the data
            // stored on the following lines.
            Info.jAbyssInfo = null;   // 탐험에 성공하건 실패하건 초기화

            Info.dictAbyssRemainHP = dicUnitHp;
            Info.dictOtherAbyssInfo = dicAbyssInfo;
            Info.abyssResetCnt = abyssResetCnt;
            Info.jHelperUnit = helperUnit;

            // Refreshes the zone view, closes the party and enemy info pages if they are open, and
            // then opens the result popup with the reward list.
            if (PageSelectZone.obj)
                PageSelectZone.obj.RefreshAbyssAll();
            if (PageSetParty.obj)
                PageMgr.RemoveTop(PageSetParty.obj);
            if (PageAbyssEnemyInfo.obj)
                PageMgr.RemoveTop(PageAbyssEnemyInfo.obj);

            // 결과
            PageMgr.Add("PopupAbyssExploreResult");
            PageAbyssExploreResult.obj.SetResult(listAbyssReward);

            return JError.eFRET_OK;
        }

        protected JError OnAlramArenaRead_ACK(JEvtSys.JEvent jEvt)
        {
            // This acknowledgement has no payload. It only clears the arena alarm flag.
            AlarmIcon.jAlarm.m_bAlramArena = false;
            return JError.eFRET_OK;
        }

        protected JError OnAlramCostumeRead_ACK(JEvtSys.JEvent jEvt)
        {
            short sUnitID = -1;
            jEvt.Read().Get(ref sUnitID);

            {
                // Passes the unit id to an open costume shop so it can mark that unit's limited
                // costume as read.
                if (PageShopCostume.obj) PageShopCostume.obj.ReadLimitSellCostume(sUnitID);
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Stores the arena info, history and enemy units in static PageLettiArena state before
        /// entering the Letti arena scene.
        /// </summary>
        protected JError OnLettiArena_List_ACK(JEvtSys.JEvent jEvt)
        {
            JLettiArenaInfo info = new JLettiArenaInfo();
            Dictionary<byte, JUnitInfo> dicEnemy = new Dictionary<byte, JUnitInfo>();
            List<JLettiHistory> listHistory = new List<JLettiHistory>();

            jEvt.Read().Get(ref info).Get(ref dicEnemy).Get(ref listHistory);

            PageLettiArena.SetInfo(info, listHistory);
            PageLettiArena.SetEnemy(dicEnemy);

            Info.EnterContentScene(EContentType.eLettiArena);

            return JError.eFRET_OK;
        }
    }
}
