/*
 * Handles server acknowledgements for the network client. Each On..._ACK method reads its payload
 * fields in a fixed order through chained Get calls. It writes them into shared client state
 * (mostly Info.jAccountInfo, plus static fields on page classes) and then refreshes, opens or
 * closes whichever UI pages currently exist through their static obj references. Purchases come in
 * two steps: Start handlers pass a server payment ID to the market's purchase API, and Finish
 * handlers apply the new cubic balance, show a reward popup and report through BillingTracking.
 * Every handler returns eFRET_OK except the two Start handlers, which return eFRET_FAILED when a
 * product lookup fails.
 */
using UnityEngine;
using UtilSys;
using JDefine;
using JDict;
using JEvtSys;
using JClass;
using FenviDex;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace FenviDex
{
    internal partial class JNetClient : JEvtMapper
    {
        /// <summary>
        /// Applies an account skill level-up. The reads must follow the server's write order (skill
        /// ID, level, gold) because Get consumes the payload sequentially. Gold is overwritten with
        /// the server's total rather than adjusted, and only the changed skill is refreshed on the
        /// account page, and only if that page is open.
        /// </summary>
        protected JError OnAccountSkill_LevelUp_ACK(JEvent jEvt)
        {
            short nAccountSkillID = 0;
            byte byLevel = 0;
            int nChangeGold = 0;
            jEvt.Read().Get(ref nAccountSkillID).Get(ref byLevel).Get(ref nChangeGold);

            Info.jAccountInfo.SetAccountSkillLevel(nAccountSkillID, byLevel);
            Info.jAccountInfo.m_nGold = nChangeGold;

            if (PageAccountInfo.obj != null)
                PageAccountInfo.obj.RefreshAccountSkill(nAccountSkillID);

            return JError.eFRET_OK;
        }

        protected JError OnStory_Update_ACK(JEvent jEvt)
        {
            long nStroyProg0 = 0;
            long nStroyProg64 = 0;
            long nStroyProg128 = 0;
            // The three long values are copied unchanged into the matching account fields; nothing
            // here merges them with the values already held.
            jEvt.Read().Get(ref nStroyProg0).Get(ref nStroyProg64).Get(ref nStroyProg128);

            Info.jAccountInfo.m_nStoryHistory0 = nStroyProg0;
            Info.jAccountInfo.m_nStoryHistory64 = nStroyProg64;
            Info.jAccountInfo.m_nStoryHistory128 = nStroyProg128;
            return JError.eFRET_OK;
        }

        /// <summary>
        /// Stores the confirmed nickname, closes the nickname input page if it is still open, and
        /// then continues into the tutorial check and contents gate before sending the tracking
        /// call.
        /// </summary>
        protected JError OnAccountNickCreate_ACK(JEvent jEvt)
        {
            string strNickName = string.Empty;

            jEvt.Read().Get(ref strNickName);

            Info.jAccountInfo.m_strNick = strNickName;

            // The bool conversion of a Unity object is false both for null and for an object that
            // has already been destroyed, so the page is removed only while it is live.
            if ((bool)PageInputNick.obj)
            {
                PageMgr.RemoveTop(PageInputNick.obj);
            }

            CheckTutorialAndEnterContentsGate();

            KochavaTracker.CreateNick();

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Hands the payment ID created by the server to the platform purchase call as a string, so
        /// the store transaction can be matched to that record. On the ONE_STORE market, the server
        /// product ID is first mapped to the store's own ID through the charge dictionary. If the
        /// mapping is missing, the error is logged, no purchase starts, and the handler returns
        /// eFRET_FAILED. Other markets receive the server product ID directly.
        /// </summary>
        protected JError OnChargeCubicStart_ACK(JEvent jEvt)
        {
            int nPaymentID = -1;
            string strProductID = string.Empty;

            jEvt.Read().Get(ref nPaymentID).Get(ref strProductID);

            if (BundleHelper.GetMarketType() == (int)EMarket.ONE_STORE)
            {
                JDictChargeInfo tInfo = new JDictChargeInfo();
                if (!Info.Charge.GetProductInfo(strProductID, ref tInfo))
                {
                    UnityEngine.Debug.LogError("OnChargeCubicStart_ACK GetProductInfo : " + strProductID);
                    return JError.eFRET_FAILED;
                }
                IapManager.Obj.RequestPaymenet(tInfo.m_strOneStoreID, nPaymentID.ToString());
            }
            else
            {
                VBPlugin.Obj.GS_IAPPurchase(strProductID, nPaymentID.ToString());
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Completes a cubic purchase. It overwrites the cubic, VIP step, VIP cubic and daily pack
        /// values with the server's figures, then updates every open page that shows them. Finally
        /// it shows the reward popup and sends the billing and tracking events.
        /// </summary>
        protected JError OnChargeCubicFinish_ACK(JEvent jEvt)
        {
            int nCubicCount = 0;
            byte byVIPStep = 0;
            int nVIPCubicCount = 0;
            JChargeDailyPackInfo jChargeDailyPack = new JChargeDailyPackInfo();
            string strProductID = string.Empty;
            string strTranID = string.Empty;

            jEvt.Read().Get(ref nCubicCount).Get(ref byVIPStep).Get(ref nVIPCubicCount).Get(ref jChargeDailyPack).Get(ref strProductID).Get(ref strTranID);

            // Must be computed before the VIP step is overwritten below. For example, an old step
            // of 2 and a received step of 3 give true, while an unchanged step gives false.
            bool vipLevelUp = Info.jAccountInfo.m_byVIPStep < byVIPStep;

            Info.jAccountInfo.m_nCubic = nCubicCount;
            Info.jAccountInfo.m_byVIPStep = byVIPStep;
            Info.jAccountInfo.m_nVIPCubic = nVIPCubicCount;
            Info.jAccountInfo.m_jChargeDailyPack = jChargeDailyPack;

            //퍼스트 패키지를 사면 환영패키지 퀘스트를 들고 있어도 1회만 지급하는 보너스 성JEWL지급
            bool bFirstPayBonus = false;
            // A product still present in the non-charge list earns the doubled display amount on
            // this purchase only. Removing it here means the next purchase of the same product
            // shows the normal amount. The balance itself always comes from nCubicCount, not from
            // this flag.
            if (Info.jAccountInfo.m_listNonCharge.Contains(strProductID))
            {
                bFirstPayBonus = true;
                Info.jAccountInfo.m_listNonCharge.Remove(strProductID);
            }

            // Marked on every completed cubic purchase, so from here on the account counts as
            // having charged at least once.
            if (Info.jAccountInfo.m_bChargeFirst == false)
                Info.jAccountInfo.m_bChargeFirst = true;

            if (PageVIP.obj)
            {
                PageVIP.obj.RefreshVIPInfo();
                PageVIP.obj.RefreshChargeInfo();

                // The level-up refresh, counting event and tracker call run only inside the VIP
                // page branch, so they happen only when that page exists at this moment.
                if (vipLevelUp)
                {
                    PageVIP.obj.ChangeInfo();

                    VBPlugin.Obj.IgaCountingEvent("VIP", (short)byVIPStep);
                    KochavaTracker.VIPLevel(byVIPStep);
                }
            }

            // Re-evaluates quests after the balance and VIP values above have been updated,
            // because quest state may depend on them.
            Info.CheckRefreshQuestList();

            if (PageEventList.obj != null)
                PageEventList.obj.RefreshEventDailyCubic();

            if (PageEventFirstPay.obj != null)
                PageEventFirstPay.obj.RefreshButton();

            if (PageEventBuyCubicRepeat.obj != null)
                PageEventBuyCubicRepeat.obj.Refresh();

            if (PageConfirmCharge.obj)
                PageMgr.RemoveTop(PageConfirmCharge.obj);

            // Tells the waiting page that the response has arrived.
            if (PageWaiting.obj)
                PageWaiting.obj.received = true;

            // BillingTracking does its own product lookup and returns without reporting when the
            // product is unknown.
            BillingTracking(strProductID, strTranID);

            JDictChargeInfo tInfo = new JDictChargeInfo();
            // When the lookup succeeds, the popup shows m_nPayCubic, doubled for a first-pay bonus
            // (300 becomes 600), and the tracker receives m_fCash. When it fails, no popup is
            // shown, and the tracker gets an amount of 0 with the transaction ID prefixed by
            // "(FAILED)".
            if (Info.Charge.GetProductInfo(strProductID, ref tInfo))
            {
                PageMgr.Add("PopupMultipleReward");
                // SetReward goes through the static obj immediately after the popup is added, so
                // the Add call has to come first.
                PageMultipleReward.obj.SetReward(new JRewardInfo(EMoneyType.eCubic, (short)-1, tInfo.m_nPayCubic * (bFirstPayBonus ? 2 : 1)));

                VBPlugin.Obj.IgaEvent("FirstPay" + tInfo.m_nPayCubic);

                KochavaTracker.Purchase(tInfo.m_fCash, "USD", strProductID, strTranID);
            }
            else
            {
                KochavaTracker.Purchase(0, "USD", strProductID, string.Format("(FAILED){0}", strTranID));
            }

            // Sent whether or not the product lookup succeeded.
            VBPlugin.Obj.IgaEvent("firstpay");

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Same flow as the cubic Start handler, using the growth pack's payment UID. It fails with
        /// eFRET_FAILED only on ONE_STORE when the product has no dictionary entry.
        /// </summary>
        protected JError OnChargeGrowthPackStart_ACK(JEvent jEvt)
        {
            int iPaymentInfoUID = -1;
            string strProductID = string.Empty;

            jEvt.Read().Get(ref iPaymentInfoUID).Get(ref strProductID);

            if (BundleHelper.GetMarketType() == (int)EMarket.ONE_STORE)
            {
                JDictChargeInfo tInfo = new JDictChargeInfo();
                if (!Info.Charge.GetProductInfo(strProductID, ref tInfo))
                {
                    UnityEngine.Debug.LogError("OnChargeGrowthPackStart_ACK GetProductInfo : " + strProductID);
                    return JError.eFRET_FAILED;
                }
                IapManager.Obj.RequestPaymenet(tInfo.m_strOneStoreID, iPaymentInfoUID.ToString());
            }
            else
            {
                VBPlugin.Obj.GS_IAPPurchase(strProductID, iPaymentInfoUID.ToString());
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Completes a growth pack purchase. The cubic balance is overwritten, and then the product
        /// ID selects which of three purchased-pack flags to set along with its event name. Any
        /// other product ID sets no flag but still runs the refresh, popup and tracking steps. The
        /// popup amount here is never doubled.
        /// </summary>
        protected JError OnChargeGrowthPackFinish_ACK(JEvent jEvt)
        {
            int iCubicCount = 0;
            string strProductID = string.Empty;
            string strTranID = string.Empty;

            jEvt.Read().Get(ref iCubicCount).Get(ref strProductID).Get(ref strTranID);

            Info.jAccountInfo.m_nCubic = iCubicCount;

            if (strProductID == "ChargeCubic_7")
            {
                Info.jAccountInfo.m_bChargeGrowthPack = true;

                VBPlugin.Obj.IgaEvent("PayGrowthPackage1");
            }
            else if (strProductID == "ChargeCubic_8")
            {
                Info.jAccountInfo.m_bChargeGrowthPack2 = true;

                VBPlugin.Obj.IgaEvent("PayGrowthPackage51");
            }
            else if (strProductID == "ChargeCubic_9")
            {
                Info.jAccountInfo.m_bChargeGrowthPack3 = true;

                VBPlugin.Obj.IgaEvent("PayGrowthPackage81");
            }

            if (PageVIP.obj)
                PageVIP.obj.RefreshChargeInfo();

            Info.CheckRefreshQuestList();

            if (PageEventGrowthPack.obj)
            {
                PageMgr.RemoveTop(PageEventGrowthPack.obj);
            }

            // Tells the waiting page that the response has arrived.
            if (PageWaiting.obj) PageWaiting.obj.received = true;

            BillingTracking(strProductID, strTranID);

            // If the product is unknown, no reward popup appears, but the "firstpay" event below
            // is still sent.
            JDictChargeInfo tInfo = new JDictChargeInfo();
            if (Info.Charge.GetProductInfo(strProductID, ref tInfo))
            {
                PageMgr.Add("PopupMultipleReward");
                PageMultipleReward.obj.SetReward(new JRewardInfo(EMoneyType.eCubic, (short)-1, tInfo.m_nPayCubic));
            }

            VBPlugin.Obj.IgaEvent("firstpay");

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Receives the premium unit list for a dimension. If the dimension page is not open, the
        /// random box content scene is entered first. The data is then handed to a static setter,
        /// so it is stored whether or not the page instance exists yet.
        /// </summary>
        protected JError OnPremDimPullList_ACK(JEvent jEvt)
        {
            short sDimID = -1;
            List<short> listPremUnit = new List<short>();
            bool EventOn = false;
            int iEventSec = 0;
            byte byTicket = 0;

            jEvt.Read().Get(ref sDimID).Get(ref listPremUnit).Get(ref EventOn).Get(ref iEventSec).Get(ref byTicket);

            if (PageDimension.obj == null)
                Info.EnterContentScene(EContentType.eRandomBox);

            PageDimension.SetPremUnit(sDimID, listPremUnit, iEventSec, byTicket);

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Completes a VIP product purchase. It sets the cubic balance, adds the returned money and
        /// drop, and records the VIP step as bought, storing true whether or not the dictionary
        /// already had an entry for that step.
        /// </summary>
        protected JError OnVIPProductBuy_ACK(JEvent jEvt)
        {
            byte byVIPStep = 0;
            int nCubic = 0;
            JDropInfo jDrop = new JDropInfo();
            List<JMoneyInfo> listMoney = new List<JMoneyInfo>();

            jEvt.Read().Get(ref byVIPStep).Get(ref nCubic).Get(ref jDrop).Get(ref listMoney);

            Info.jAccountInfo.m_nCubic = nCubic;
            Info.jAccountInfo.InsertMoney(listMoney);
            Info.jAccountInfo.InsertItem(jDrop);

            if (Info.jAccountInfo.m_dictVIPProductBuyInfo.ContainsKey(byVIPStep))
                Info.jAccountInfo.m_dictVIPProductBuyInfo[byVIPStep] = true;
            else
                Info.jAccountInfo.m_dictVIPProductBuyInfo.Add(byVIPStep, true);

            // Closes the confirmation message box before the reward popup is added further down.
            if (PageMsgBox.obj)
            {
                PageMgr.RemoveTop(PageMsgBox.obj);
            }

            if (TopBar.obj)
                TopBar.obj.RefreshButtonPos();

            if (PageEventFirstPay.obj != null)
                PageEventFirstPay.obj.RefreshButton();

            // The popup shows both the item drop and the money list received in this
            // acknowledgement.
            PageMgr.Add("PopupMultipleReward");
            PageMultipleReward.obj.SetReward(jDrop, listMoney);

            if (PageVIP.obj)
                PageVIP.obj.RefreshVIPInfo();

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Completes a consumable item purchase. It sets the cubic balance, inserts the item, and
        /// then refreshes every open page that shows consumable counts or sweep availability.
        /// </summary>
        protected JError OnConsumeItemBuy_ACK(JEvent jEvt)
        {
            int nCubic = 0;
            JConsumeItemInfo jConsumeItem = new JConsumeItemInfo();

            jEvt.Read().Get(ref nCubic).Get(ref jConsumeItem);

            Info.jAccountInfo.m_nCubic = nCubic;
            Info.jAccountInfo.InsertItem(jConsumeItem);


            if (PageMsgBox.obj)
            {
                PageMgr.RemoveTop(PageMsgBox.obj);
            }

            if (PageDunInfo.obj)
            {
                PageDunInfo.obj.RefreshTotSweepCnt();
            }

            if (PageInven.obj)
            {
                // Reads the current count from the account's consumable dictionary by the item's
                // UID. This relies on InsertItem above having stored that UID; the dictionary
                // indexer throws if the key is absent.
                PageInven.obj.RefreshItemList((byte)ERewardType.eConsumeItem, jConsumeItem.m_sConsumeItemID, Info.jAccountInfo.m_dictComsumeItem[jConsumeItem.m_nConsumeItemUID].m_nConsumeItemCnt);
            }

            if (PageUnitLevelUp.obj)
            {
                PageUnitLevelUp.obj.RefreshElt();
            }

            if (PageUnitInfo.obj)
            {
                // A selected owned unit takes precedence over a view-only unit ID. A value of -1
                // in either field means nothing is selected, so when both are -1 the list is not
                // refreshed.
                if (Info.curSelViewUnitUID != -1)
                {
                    JUnitInfo tUnitInfo = Info.GetUnitInfo(Info.curSelViewUnitUID);
                    PageUnitInfo.obj.RefreshGainDunList((short)tUnitInfo.m_sUnitID);
                }
                else if (Info.curSelOnlyViewUnitID != -1)
                {
                    PageUnitInfo.obj.RefreshGainDunList(Info.curSelOnlyViewUnitID);
                }
            }

            if (PageItemUpgrade.obj)
            {
                PageItemUpgrade.obj.RefreshGainSweep();
            }

            if (PageGainPlace.obj)
            {
                PageGainPlace.obj.RefreshGainInfo();
            }

            if (PageItemBuy.obj)
            {
                PageMgr.RemoveTop(PageItemBuy.obj);
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// The notice text is delivered only to an open notice page; if none is open, the text is
        /// discarded.
        /// </summary>
        protected JError OnNoticeGet_ACK(JEvent jEvt)
        {
            string strNotice = string.Empty;

            jEvt.Read().Get(ref strNotice);

            if (PageNotice.obj != null)
                PageNotice.obj.SetData(strNotice);

            return JError.eFRET_OK;

        }

        /// <summary>
        /// Opens the daily event popup, fills it with the carnival data and blurs the background
        /// behind it. The page is obtained with an as cast, so SetInfo depends on Add returning
        /// that page type.
        /// </summary>
        protected JError OnEventCarnival_ACK(JEvent jEvt)
        {
            JEventCarnivalInfo jEventCarnival = new JEventCarnivalInfo();

            jEvt.Read().Get(ref jEventCarnival);

            var item = PageMgr.Add("PopupDailyEventList") as PageDailyEventList;
            item.SetInfo(jEventCarnival);
            BackgroundCapture.BlurFading(item);

            return JError.eFRET_OK;
        }        

        /// <summary>
        /// Applies an event reward by adding its money and items, showing them in the reward popup,
        /// and passing the event ID, slot and result byte to whichever event list pages are open.
        /// </summary>
        protected JError OnEventRewardRecipt_ACK(JEvent jEvt)
        {
            short sEventID = -1;
            byte byRewardSlot = 0;
            byte byResult = 0;
            JDropInfo jDropInfo = new JDropInfo();
            List<JMoneyInfo> listMoneyInfo = new List<JMoneyInfo>();
            jEvt.Read().Get(ref sEventID).Get(ref byRewardSlot).Get(ref byResult).Get(ref jDropInfo).Get(ref listMoneyInfo);

            Info.jAccountInfo.InsertMoney(listMoneyInfo);
            Info.jAccountInfo.InsertItem(jDropInfo);

            PageMgr.Add("PopupMultipleReward");
            PageMultipleReward.obj.SetReward(jDropInfo, listMoneyInfo);


            if (PageEventList.obj)
            {
                PageEventList.obj.RefreshRewardBtn(sEventID, byRewardSlot, byResult);
            }

            if (PageDailyEventList.obj)
            {
                PageDailyEventList.obj.RefreshRewardBtn(sEventID, byRewardSlot, byResult);
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Only flags the system option page, if it is open, that its request was acknowledged with
        /// eFRET_OK. The page reads these fields itself.
        /// </summary>
        protected JError OnAccountChange_ACK(JEvent jEvt)
        {
            string strCode = string.Empty;
            byte byResult = 0;

            jEvt.Read().Get(ref strCode).Get(ref byResult);

            if (PageSystemOption.obj != null)
            {
                PageSystemOption.obj.recieveAck = true;
                PageSystemOption.obj.recieveError = JError.eFRET_OK;
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// This acknowledgement carries no payload. It closes the coupon page and shows a message
        /// box built from localization keys.
        /// </summary>
        protected JError OnCouponEnter_ACK(JEvent jEvt)
        {
            if (PageCoupon.obj != null)
            {
                PageMgr.RemoveTop(PageCoupon.obj);
            }

            PageMsgBox messageBox = PageMgr.AddMsgBox();

            messageBox.SetTitle("UI0937");
            messageBox.SetText("UI0980");
            messageBox.SetBtnYes("UI0003");

            // With the post list open, the list is requested from the server immediately.
            // Otherwise bPostNew is set so the post list page can act on it later.
            if (PagePostList.obj != null)
            {
                PostList_REQ();
            }
            else
            {
                PagePostList.bPostNew = true;
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Replaces the helper unit data with the received dictionary and helper unit, then fills
        /// the party setup page's guild helper slots if that page is open.
        /// </summary>
        protected JError OnHelperList_ACK(JEvent jEvt)
        {
            Dictionary<int, JHelperUnitInfo> dictHelperUnit = new Dictionary<int, JHelperUnitInfo>();
            List<int> listExceptionHelper = new List<int>();
            JHelperUnitInfo jHelperUnit = new JHelperUnitInfo();
            jEvt.Read().Get(ref dictHelperUnit).Get(ref listExceptionHelper).Get(ref jHelperUnit);

            // Clear empties the old dictionary object before the field is pointed at the new one,
            // so any other code still holding the old reference sees it empty.
            Info.dictHelperUnit.Clear();
            Info.dictHelperUnit = dictHelperUnit;
            Info.jHelperUnit = jHelperUnit;


            if (PageSetParty.obj)
            {
                PageSetParty.obj.SetGuildHelperInvenSlot(dictHelperUnit, listExceptionHelper);
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Completes a labyrinth sweep. It builds a point reward entry, adds the points, ticket
        /// value and items to the account, records the finished floor and loop count, closes the
        /// labyrinth detail pages, and shows the reward popup.
        /// </summary>
        protected JError OnSweepLabyrinthFinish_ACK(JEvent jEvt)
        {
            JDropInfo jDropInfo = new JDropInfo();
            short tmpDunID = -1;
            short tmpFloorID = -1;

            int sweepScore = 0;
            int lastScore = 0;
            byte loopCount = 0;

            jEvt.Read().Get(ref jDropInfo).Get(ref tmpDunID).Get(ref tmpFloorID).Get(ref sweepScore).Get(ref lastScore).Get(ref loopCount);

            ///보상 캐쉬 : 미궁 포인트
            JMoneyInfo tLabyrinthMoneyInfo = new JMoneyInfo();
            tLabyrinthMoneyInfo.m_byRewardType = (byte)ERewardType.eLabyrinthPoint;
            // Computed before the InsertMoney call below, so it uses the point value held before
            // this acknowledgement. For example, a held value of 120 and a sweepScore of 150 give
            // a get value of 30 and a reward value of 150.
            tLabyrinthMoneyInfo.m_nGetValue = sweepScore - Info.jAccountInfo.m_nLabyrinthPoint;
            tLabyrinthMoneyInfo.m_nRewardValue = sweepScore;
            List<JMoneyInfo> listReward = new List<JMoneyInfo>();
            listReward.Add(tLabyrinthMoneyInfo);

            // lastScore is inserted under the elite ticket reward type.
            Info.jAccountInfo.InsertMoney((byte)ERewardType.eEliteTicket, lastScore);
            //포인트 지급
            Info.jAccountInfo.InsertMoney((byte)ERewardType.eLabyrinthPoint, sweepScore);

            //아이템 지급
            Info.jAccountInfo.InsertItem(jDropInfo);

            Info.labyrinthProg.Finish(tmpDunID, tmpFloorID, loopCount);

            // Each labyrinth page is removed only if it is the focused top page. The floor page is
            // checked first, so if it sits on top of the labyrinth info page, removing it can
            // leave the info page focused for the next check.
            if (PageLabyrinthFloorInfo.obj != null)
            {
                if (PageMgr.focused == PageLabyrinthFloorInfo.obj)
                    PageMgr.RemoveTop();
            }

            if (PageLabyrinthInfo.obj != null)
            {
                if (PageMgr.focused == PageLabyrinthInfo.obj)
                    PageMgr.RemoveTop();
            }

            PageMgr.Add("PopupMultipleReward");
            PageMultipleReward.obj.SetReward(jDropInfo, listReward);

            if (PageLabyrinth.obj != null)
            {
                PageLabyrinth.obj.RefreshUI();
            }

            VBPlugin.Obj.IgaActivity("labyrinth");

            // Reports the labyrinth dungeon type with the swept floor ID.
            Info.SetMATEvent(EDunType.eDunLabyrinth, tmpFloorID);
            return JError.eFRET_OK;
        }

        /// <summary>
        /// This acknowledgement carries no payload. It closes the withdrawal confirmation page and
        /// shows a confirm box whose action argument is "logout".
        /// </summary>
        protected JError OnAccountWithdraw_ACK(JEvent jEvt)
        {
            if (PageConfirmWithdraw.obj)
            {
                PageMgr.RemoveTop(PageConfirmWithdraw.obj);
            }

            PageMsgBox messageBox = PageMgr.AddMsgBox();

            messageBox.SetConfirm("UI1083", "logout");

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Reports a completed purchase to the tracking SDKs. Returns without reporting when the
        /// product is not in the charge dictionary.
        /// </summary>
        public void BillingTracking(string strProductID, string strTranID)
        {
            JDictChargeInfo tInfo = new JDictChargeInfo();
            if (!Info.Charge.GetProductInfo(strProductID, ref tInfo))
            {
                return;
            }
            // This initial value is replaced by the store's price below and comes back only in the
            // fallback branch.
            double changeCurrency = tInfo.m_fCash / 1.1;
            string strItemName = string.Empty;
            string strCurrencyCode = "USD";

            //유니버설 마켓 일 경우
            UM_InAppProduct product = UltimateMobileSettings.Instance.GetProductById(strProductID);
            strItemName = product.template.id;
            strCurrencyCode = product.CurrencyCode;
            changeCurrency = product.ActualPriceValue;
            // When the store reports no positive price, the name, currency and amount fall back to
            // the charge dictionary: the product ID, "KRW", and m_fCash divided by 1.1. For
            // example, an m_fCash of 11000 gives 10000.
            if (changeCurrency <= 0.0)
            {
                strItemName = tInfo.m_strProductID;
                strCurrencyCode = "KRW";
                changeCurrency = tInfo.m_fCash / 1.1;
            }

            TuneSDK.Tune.SetUserId(Info.jAccountInfo.m_strMail);

            TuneSDK.TuneItem[] items = new TuneSDK.TuneItem[1];
            items[0].name = tInfo.m_strName;
            // The unit price is set only when the cubic count is positive, which avoids a division
            // by zero; otherwise it keeps its default. For example, 10000 divided by 500 cubics
            // gives 20.
            if (tInfo.m_nPayCubic > 0)
                items[0].unitPrice = (double)(changeCurrency / tInfo.m_nPayCubic);
            items[0].quantity = tInfo.m_nPayCubic;
            items[0].revenue = (double)changeCurrency;
            items[0].attribute1 = strItemName;

            // The purchase event carries the same revenue and currency as the item, and uses the
            // server transaction ID as its reference.
            var tAction = new TuneSDK.TuneEvent("purchase");
            tAction.eventItems = items;
            tAction.revenue = (double)changeCurrency;
            tAction.currencyCode = strCurrencyCode;
            tAction.advertiserRefId = strTranID;
            TuneSDK.Tune.MeasureEvent(tAction);
            VBPlugin.Obj.IgaBuy(strProductID);

            // The extra parameter carries the resolved item name chosen above.
            var parameters = new Dictionary<string, object>();
            parameters["mygame_packagename"] = strItemName;
            Facebook.Unity.FB.LogPurchase((float)tInfo.m_nPayCubic, strCurrencyCode, parameters);

            UnityEngine.Debug.Log("BillingTracking : " + tInfo.m_strName + "|" + changeCurrency + "|" + strItemName + "|" + strCurrencyCode + "|" + strTranID);
        }

        /// <summary>
        /// Marks the event as read on the event list page, if that page is open.
        /// </summary>
        protected JError OnEventRead_ACK(JEvent jEvt)
        {
            short sID = -1;
            bool bEventRead = false;

            jEvt.Read().Get(ref sID).Get(ref bEventRead);

            if (PageEventList.obj)
            {
                PageEventList.obj.ReadEvent(sID);
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Closes the message box and the member info page, then requests the guild list again so
        /// the page reflects the new master from the server.
        /// </summary>
        protected JError OnGuildMasterDelegate_ACK(JEvent jEvt)
        {
            int iAccountNewMasterUID = -1;

            jEvt.Read().Get(ref iAccountNewMasterUID);

            if (PageMsgBox.obj)
            {
                PageMgr.RemoveTop(PageMsgBox.obj);
            }

            if (PageGuildPersonInfo.obj)
            {
                PageMgr.RemoveTop(PageGuildPersonInfo.obj);
            }

            GuildList_REQ();

            return JError.eFRET_OK;
        }

        /// <summary>
        /// With at least one ad, the static ad data is stored before the popup is added and shown,
        /// so the popup can read it. An empty list only clears the show flag.
        /// </summary>
        protected JError OnFrontADList_ACK(JEvent jEvt)
        {
            Dictionary<int, JFrontAdInfo> adList = new Dictionary<int, JFrontAdInfo>();

            jEvt.Read().Get(ref adList);

            if (adList.Count > 0)
            {
                PageAdvertise.SetAdInfo(adList);

                PageAdvertise page = PageMgr.Add("PopupAdvertise") as PageAdvertise;

                page.ShowAd();
            }
            else
            {
                PageAdvertise.show_ad = false;
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Stores raid data received from the server. Most of it goes into static PageRaid fields,
        /// so it is kept even when the raid page is closed. The handler then either refreshes the
        /// open raid page or enters the raid content scene.
        /// </summary>
        protected JError OnBossList_ACK(JEvent jEvt)
        {
            JArenaTeamInfo tBossPartyInfo = new JArenaTeamInfo();
            List<short> bossIDs = new List<short>();
            short remainPlayCnt = 0;
            byte buyPlayCnt = 0;
            int remainOpenSec = -1;
            int fieldRand = -1;
            JWorldRaidInfo jWorldRaidInfo = new JWorldRaidInfo();
            JWorldRaidExtraInfo jWorldRaidExtraInfo = new JWorldRaidExtraInfo();

            jEvt.Read().Get(ref tBossPartyInfo).Get(ref bossIDs).Get(ref remainPlayCnt).Get(ref buyPlayCnt).Get(ref remainOpenSec).Get(ref fieldRand).Get(ref jWorldRaidInfo).Get(ref jWorldRaidExtraInfo);

            Info.raidPartyInfo = tBossPartyInfo;

            Info.jAccountInfo.m_byBuyRaidPlayCnt = buyPlayCnt;

            // Maps the random value into the range 1 to the field buff count. For example, -7 with
            // a count of 5 gives 7 % 5 + 1 = 3. The count must be non-zero, or the modulo throws.
            PageRaid.fieldBuffID = (short)(Mathf.Abs(fieldRand) % Info.MagicEff.GetFieldBuffCount() + 1);
            PageRaid.remainPlayCnt = remainPlayCnt;
            PageRaid.remainOpenSec = remainOpenSec;
            Info.stateWorldRaid = (EWorldRaidState)jWorldRaidInfo.m_byState;

            // Clearing and refilling the list keeps the same list object instead of replacing it.
            PageRaid.todayRaidIDs.Clear();
            PageRaid.todayRaidIDs.AddRange(bossIDs);

            PageRaid.jWorldRaidInfo = jWorldRaidInfo;
            PageRaid.jWorldRaidExtraInfo = jWorldRaidExtraInfo;

            // The donate alarm is set only while the raid is in the donate state and nothing has
            // been donated. The attack alarm is set only while the raid is open and the play count
            // is above zero.
            AlarmIcon.jAlarm.m_bAlramWorldRaidDonate = (jWorldRaidInfo.m_byState == (byte)EWorldRaidState.eDonate) &&
                                                        jWorldRaidInfo.m_nDonate == 0;

            AlarmIcon.jAlarm.m_bAlramWorldRaidAttack = (jWorldRaidInfo.m_byState == (byte)EWorldRaidState.eOpen) &&
                                                        jWorldRaidInfo.m_sPlayCnt > 0;

            if (PageRaid.obj != null)
            {
                PageRaid.obj.RefreshUI();
            }
            else
            {
                Info.EnterContentScene(EContentType.eRaid);
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Stores the confirmed raid party, refreshes the party display on the raid page, and
        /// closes the party setup page if it is open.
        /// </summary>
        protected JError OnBossTeamSet_ACK(JEvent jEvt)
        {
            JArenaTeamInfo tArenaTeamInfo = new JArenaTeamInfo();

            jEvt.Read().Get(ref tArenaTeamInfo);

            Info.raidPartyInfo = tArenaTeamInfo;

            if (PageRaid.obj != null)
            {
                PageRaid.obj.RefreshPartyInfo();
            }

            if (PageSetParty.obj != null)
            {
                PageMgr.RemoveTop(PageSetParty.obj);
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Applies a purchase of extra raid plays. It charges the returned money, updates the
        /// remaining and bought play counts, and refreshes the raid page.
        /// </summary>
        protected JError OnBossPlayBuy_ACK(JEvent jEvt)
        {
            byte byPlayCnt = 0;
            short sRemainPlayCnt = 0;
            byte byMoneyType = 0;
            int nByMoneyValue = 0;

            jEvt.Read().Get(ref byPlayCnt).Get(ref sRemainPlayCnt).Get(ref byMoneyType).Get(ref nByMoneyValue);
            PageMgr.RemoveTop(PageMsgBox.obj);

            // The value returned by InsertMoney is kept for the auto battle record below.
            int insertVal = Info.jAccountInfo.InsertMoney(byMoneyType, nByMoneyValue);

            PageRaid.remainPlayCnt = sRemainPlayCnt;
            Info.jAccountInfo.m_byBuyRaidPlayCnt = byPlayCnt;

            if (PageRaid.obj != null)
            {
                PageRaid.obj.RefreshStartInfo();
                PageRaid.obj.RefreshTodayRaidIDs();
            }

            // During an automatic raid, the cost is recorded as a negated cubic amount; a returned
            // 50 becomes -50.
            if (Info.autoBattleInfo.m_bAuto && Info.autoBattleInfo.m_eType == EContentType.eRaid)
                Info.autoBattleInfo.SetReward(JClass.EMoneyType.eCubic, -insertVal, -1);

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Applies one training run. It adds the returned money and result item, clears the free
        /// training flag, passes the new stats to the training page, and refreshes the inventory
        /// entry with the result's current count.
        /// </summary>
        protected JError OnTraining_ACK(JEvent jEvt)
        {
            long unitUID = -1;
            Dictionary<JByte, JShort> dicStat = new Dictionary<JByte, JShort>();
            JMoneyInfo jMoney = new JMoneyInfo();
            JResultInfo jResult = new JResultInfo();

            jEvt.Read().Get(ref unitUID).Get(ref dicStat).Get(ref jMoney).Get(ref jResult);

            Info.jAccountInfo.InsertMoney(jMoney);
            Info.jAccountInfo.InsertItem(jResult, true);

            if (Info.jAccountInfo.m_bFreeTraning)
                Info.jAccountInfo.m_bFreeTraning = false;

            if (PageTraining.obj)
            {
                PageTraining.obj.FinishTrainingInfo(dicStat);
            }

            if (PageInven.obj)
                PageInven.obj.RefreshItemList(jResult.m_byRewardType, jResult.m_sID, jResult.m_nCurCount);

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Adds the step-up result item, records the new training step on the unit, and opens the
        /// step-up result popup with that step.
        /// </summary>
        protected JError OnTrainingStepUp_ACK(JEvent jEvt)
        {
            long unitUID = -1;
            byte stepUpID = 0;
            JResultInfo jResult = new JResultInfo();

            jEvt.Read().Get(ref unitUID).Get(ref stepUpID).Get(ref jResult);

            Info.jAccountInfo.InsertItem(jResult, true);        //아이템 지급
            Info.jAccountInfo.SetUnitTrainingStep(unitUID, stepUpID);       //성장돌파 단계 셋팅

            PageTrainingCenterLvUpResult page = PageMgr.Add("PopupTrainingCenterLvUpResult") as PageTrainingCenterLvUpResult;
            page.SetResult(stepUpID);

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Writes the saved stats onto the unit and then passes the same stats to the training
        /// page, if it is open.
        /// </summary>
        protected JError OnTraingingSave_ACK(JEvent jEvt)
        {
            long iUnitUID = -1;
            Dictionary<JByte, JShort> dictStat = new Dictionary<JByte, JShort>();

            jEvt.Read().Get(ref iUnitUID).Get(ref dictStat);

            Info.jAccountInfo.SetUnitTrainingStat(iUnitUID, dictStat);

            if (PageTraining.obj)
            {
                PageTraining.obj.FinishSaveChangeInfo(dictStat, true);
            }

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Applies an automatic training batch. It adds the money and item results, then opens the
        /// result popup with the unit UID, the per-run results and the final stats.
        /// </summary>
        protected JError OnTraingingAuto_ACK(JEvent jEvt)
        {
            long iUnitUID = -1;
            Dictionary<int, JTrainingResult> dictTrainingResult = new Dictionary<int,JTrainingResult>();
            Dictionary<JByte, JShort> dictStat = new Dictionary<JByte, JShort>();
            JMoneyInfo jMoney = new JMoneyInfo();
            JResultInfo jResult = new JResultInfo();
            jEvt.Read().Get(ref iUnitUID).Get(ref dictTrainingResult).Get(ref dictStat).Get(ref jMoney).Get(ref jResult);

            Info.jAccountInfo.InsertMoney(jMoney);
            Info.jAccountInfo.InsertItem(jResult, true);

            PageTrainingResult page = PageMgr.Add("PopupTrainingResult") as PageTrainingResult;
            page.SetResult(iUnitUID, dictTrainingResult, dictStat);

            return JError.eFRET_OK;
        }

        /// <summary>
        /// Adds the returned unit piece info, stores the new transcend value and result byte on the
        /// unit, and refreshes three sections of the unit piece page if it is open.
        /// </summary>
        protected JError OnTranscend_ACK(JEvent jEvt)
        {
            long iUnitUID = -1;
            byte byCurTranscend = 0;
            byte byResultValue = 0;
            JUnitPieceInfo jUnitPieceInfo = new JUnitPieceInfo();
            jEvt.Read().Get(ref iUnitUID).Get(ref byCurTranscend).Get(ref byResultValue).Get(ref jUnitPieceInfo);

            Info.jAccountInfo.InsertItem(jUnitPieceInfo, true);

            Info.jAccountInfo.SetUnitTranscend(iUnitUID, byCurTranscend, byResultValue);

            if (PageUnitPieceInfo.obj)
            {
                PageUnitPieceInfo.obj.RefreshTranscendInfo(byCurTranscend);
                PageUnitPieceInfo.obj.RefreshUnitInfo();
                PageUnitPieceInfo.obj.RefreshAwakenInfo();
            }

            return JError.eFRET_OK;
        }

        protected JError OnCostumeBuy_ACK(JEvent jEvt)
        {
            short shCostumeID = -1;
            List<short> listCostume = new List<short>();
            JMoneyInfo jMoney = new JMoneyInfo();

            // The read order here (costume list, money, costume ID) differs from the declaration
            // order, and it must match the payload.
            jEvt.Read().Get(ref listCostume).Get(ref jMoney).Get(ref shCostumeID);

            // The owned costume list is replaced wholesale by the server's list.
            Info.jAccountInfo.m_listCostume = listCostume;
            Info.jAccountInfo.InsertMoney(jMoney);

            short shUnitID = Info.Costume.GetCostumeUnitID(shCostumeID);
            // The costume is added to the unit's own list only when the account owns that unit;
            // when the lookup returns null, nothing is added.
            JUnitInfo tUnitInfo = Info.GetUnitInfoByID(shUnitID);
            if (tUnitInfo != null)
            {
                tUnitInfo.m_listCostumeID.Add(shCostumeID);
            }

            // Closes the confirmation box and then shows the purchase system message.
            PageMgr.RemoveTop(PageMsgBox.obj);
            PageMgr.AddSystemMessage("UI1271");

            if (PageShopCostume.obj)
            {
                PageShopCostume.obj.BuyCostume(shUnitID, shCostumeID);
                PageShopCostume.obj.ReadLimitSellCostume(shCostumeID);
            }

            // BackEnd 획득 의상 로그
            VBPlugin.Obj.IgaCountingEvent("GetFashion", 0);

            return JError.eFRET_OK;
        }
    }
}
