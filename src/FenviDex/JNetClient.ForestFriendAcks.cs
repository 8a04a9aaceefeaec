/*
 * Handles server replies for many game features and builds a few outgoing requests, all as members
 * of the shared network client. Each reply handler reads its payload fields in a fixed order,
 * writes the results into the global account and page state, and refreshes whichever pages are
 * open. Each request method writes its arguments in order into a new event and queues it with
 * PushSendEvt. Reward popups that show a gain compute it as the new server total minus the locally
 * stored value, so that difference must be taken before the local value is overwritten.
 */
using UnityEngine;
using System.Collections.Generic;

using JEvtSys;

using JClass;
using UtilSys;

namespace FenviDex
{
	partial class JNetClient : JEvtMapper
	{
        /// <summary>
        /// Stores the forest grade table, remaining enemy HP by ID and the two flags in static
        /// fields of the forest page, then enters the forest scene. The static fields are filled
        /// before EnterContentScene so they already hold this reply's data when the scene change
        /// starts.
        /// </summary>
        protected JError OnEternityForestList_ACK(JEvent jEvt)
        {
            var infoDicEternityForest = new Dictionary<byte, JEternityForestInfo>();
            var infoDicRemainHP = new Dictionary<long, float>();
            var isTotalReward = false;
            var isFirstEnterBattle = false;

            // The chained Get calls must follow the exact order in which the server writes the
            // fields; swapping two would misread every field after them.
            jEvt.Read().Get(ref infoDicEternityForest)
                       .Get(ref infoDicRemainHP)
                       .Get(ref isTotalReward)
                       .Get(ref isFirstEnterBattle);

            PageEternityForest.dictRemainHP = infoDicRemainHP;
            PageEternityForest.dictInfo = infoDicEternityForest;
            PageEternityForest.isGetTotalReward = isTotalReward;
            PageEternityForest.isFirstEnter = isFirstEnterBattle;

            Info.EnterContentScene(EContentType.eEternityForest);
            return JError.eFRET_OK;
        }

        protected JError OnEternityForestStart_ACK(JEvent jEvt)
        {
            Info.StartBattle(PartyType.EternityForest);
            return JError.eFRET_OK;
        }

        protected JError OnEternityForestFinish_ACK(JEvent jEvt)
        {
            bool isSuccess = false;
            bool isAlarm = false;

            int money = 0;
            int point = 0;

            // Wire order is success flag, alarm flag, gold total, then forest point total.
            jEvt.Read().Get(ref isSuccess)
                       .Get(ref isAlarm)
                       .Get(ref money)
                       .Get(ref point);

            // The all-reward alarm flag is updated whether or not the run succeeded.
            AlarmIcon.jAlarm.m_bAlramEternityForestAllReward = isAlarm;

            if (isSuccess == true)
            {
                // The gain is taken before the stored point is overwritten below, e.g. 120 stored
                // and 150 received gives 30 in the popup.
                int increasePoint = point - Info.jAccountInfo.m_nEternityForestPoint;

                PageBattleTitle page = PageMgr.Add("PopupBattleTitle") as PageBattleTitle;
                // The gold value passed here is the new total, not a difference; only the point
                // value is a delta.
                page.SetEternityForestReward(isSuccess, money, increasePoint);

                Info.jAccountInfo.m_nGold = money;
                Info.jAccountInfo.m_nEternityForestPoint = point;
            }
            else
            {
                // On failure no reward is shown and the forest list is requested again.
                Obj.EternityForestList_REQ();
            }

            return JError.eFRET_OK;
        }

        protected JError OnEternityForestAllReward_ACK(JEvent jEvt)
        {
            int money = 0;
            int point = 0;

            // Both values are new account totals, not amounts gained.
            jEvt.Read().Get(ref money)
                       .Get(ref point);

            var listRewadInfo = new List<JRewardInfo>();

            // Each reward amount is the difference from the stored total, e.g. 1000 gold stored
            // and 1500 received shows 500; the -1 is passed as the reward ID argument.
            var infoMoney = new JRewardInfo(EMoneyType.eGold, -1, money - Info.jAccountInfo.m_nGold);
            var infoPoint = new JRewardInfo(EMoneyType.eEternityForestPoint, -1, point - Info.jAccountInfo.m_nEternityForestPoint);

            listRewadInfo.Add(infoMoney);
            listRewadInfo.Add(infoPoint);

            PageMgr.Add("PopupMultipleReward");
            PageMultipleReward.obj.SetReward(listRewadInfo);

            // Totals are written only after both differences above have been computed from the old
            // values.
            Info.jAccountInfo.m_nGold = money;
            Info.jAccountInfo.m_nEternityForestPoint = point;

            AlarmIcon.jAlarm.m_bAlramEternityForestAllReward = false;
            // Marks the total reward as taken so the forest page's reward button can refresh to
            // match.
            PageEternityForest.isGetTotalReward = true;

            PageEternityForest.obj.RefreshBtnReward();
            return JError.eFRET_OK;
        }

		protected JError OnTowerBuffRefresh_ACK(JEvent jEvt)
        {
			short sToday = 0;
			short sTryCount = 0;
			List<JTowerShopBuffInfo> infoShopBuffList = new List<JTowerShopBuffInfo>();

			// The wire order is today's money, the buff list, then the try count, which differs
			// from the order of the declarations above.
			jEvt.Read().Get(ref sToday)
			           .Get(ref infoShopBuffList)
			           .Get(ref sTryCount)
			           ;

			// The refresh count and today's money are stored only while the tower page is open; if
			// it is closed these values from the reply are not kept.
			if(PageTower.obj != null)
			{
				PageTower.infoCurFloor.m_sShopBuffRefreshCount = sTryCount;
                PageTower.infoToday.m_sTodayMoney = sToday;
				PageTower.obj.RefreshTowerMoney();
			}

			if(PageTowerShop.obj != null)
			{
				PageTowerShop.obj.SetList(infoShopBuffList);
				PageTowerShop.obj.RefreshUI();
			}

			// Removes the open message box, if any, once the refresh reply has been handled.
			if(PageMsgBox.obj != null)
				PageMgr.RemoveTop(PageMsgBox.obj);

			return JError.eFRET_OK;
        }

		protected JError OnRouletteAccountPoint_ACK(JEvent jEvt)
        {
			int nPoint = 0;
			
			jEvt.Read().Get(ref nPoint);
			
			// The roulette popup is added first, and its point is set only when the page object
			// exists after that.
			PageMgr.Add("PopupRoulette");
			
			if(PageRoulette.obj != null)
				PageRoulette.obj.SetRoulettePoint(nPoint);
			
            return JError.eFRET_OK;
        }

		protected JError OnRoulettePull_ACK(JEvent jEvt)
        {
			int nPoint = 0;
			JDropInfo dropInfo = new JDropInfo();
			
			jEvt.Read().Get(ref nPoint)
					   .Get(ref dropInfo);
			
			// The won item goes into the account before the roulette page is told which item to
			// land on.
			Info.jAccountInfo.InsertItem(dropInfo);
			
			if(PageRoulette.obj != null)
			{
				PageRoulette.obj.SetRoulettePoint(nPoint);
				PageRoulette.obj.SetTargetRouletteItem(dropInfo);
			}
			
            return JError.eFRET_OK;
        }

		protected JError OnDecompose_ACK(JEvent jEvt)
        {
			JResultInfo resultInfo = new JResultInfo();
			JDropInfo dropInfo = new JDropInfo();
			JDropInfo dropRareInfo = new JDropInfo();
			
			jEvt.Read().Get(ref resultInfo)
					   .Get(ref dropInfo)
					   .Get(ref dropRareInfo);
			
			// The decomposed item's result is inserted with the true flag, while both drops use
			// the default overload.
			Info.jAccountInfo.InsertItem(resultInfo, true);
			Info.jAccountInfo.InsertItem(dropInfo);
			Info.jAccountInfo.InsertItem(dropRareInfo);
			
			if(PageInven.obj)
			{
				// The inventory list is refreshed with the decomposed item's type, ID and current
				// count from the reply.
				PageInven.obj.RefreshItemList(resultInfo.m_byRewardType, resultInfo.m_sID, resultInfo.m_nCurCount);
				PageInven.obj.RefreshChildPopupClose();
			}
			
			if(PageItemDecompose.obj)
				PageItemDecompose.obj.SetResult(dropInfo, dropRareInfo, (resultInfo.m_nCurCount == 0));
			
            return JError.eFRET_OK;
        }

		protected JError OnMaking_ACK(JEvent jEvt)
        {
			short sID = -1;
			List<JResultInfo> infoMatList = new List<JResultInfo>();
			JDropInfo infoDropItem = new JDropInfo();
			int nMakingTimesLimit = -1;
			int nMakingTimes = -1;
			
			// On the wire the done count comes before the limit, the reverse of the declaration
			// order above.
			jEvt.Read().Get(ref sID)
			           .Get(ref infoMatList)
			           .Get(ref infoDropItem)
			           .Get(ref nMakingTimes)
			           .Get(ref nMakingTimesLimit);
			
			// Gold and cubic materials carry the remaining totals and overwrite the account values
			// directly; every other material type goes through InsertItem with the true flag.
			for(int i = 0; i < infoMatList.Count; i++)
			{
				switch((JClass.EMoneyType)infoMatList[i].m_byRewardType)
				{
				case JClass.EMoneyType.eGold:
					Info.jAccountInfo.m_nGold = infoMatList[i].m_nCurCount;
					break;
					
				case JClass.EMoneyType.eCubic:
					Info.jAccountInfo.m_nCubic = infoMatList[i].m_nCurCount;
					break;
					
				default:
					Info.jAccountInfo.InsertItem(infoMatList[i], true);
					break;
				}
			}
			
			Info.jAccountInfo.InsertItem(infoDropItem);
			
			// Adds this reply's count to the per-recipe counter, e.g. a stored 3 and nMakingTimes
			// of 2 gives 5; the first making of a recipe creates the entry. Both paths cast the
			// int count to short.
			if(Info.jAccountInfo.m_dictMakingTimesLimitInfo.ContainsKey(sID))
				Info.jAccountInfo.m_dictMakingTimesLimitInfo[sID] += (short)nMakingTimes;
			else
				Info.jAccountInfo.m_dictMakingTimesLimitInfo.Add(sID, (short)nMakingTimes);
			
			JDict.JDictMakingInfo jMakingInfo = Info.Making.GetMakingInfo(sID);
			
			// The inventory making view is refreshed only when the recipe exists in the making
			// dictionary and the inventory page is open.
			if(jMakingInfo != null && PageInven.obj)
			{
				PageInven.obj.RefreshChildPopupClose();
				PageInven.obj.RefreshMakingItemInfo(jMakingInfo);
				PageInven.obj.RefreshMakingAddMatItemAmount();
			}
			
			// The animation popup receives the made item together with the done count and the
			// limit read from the reply.
			PageAnimMakingItem page = PageMgr.Add("PopupAnimMakingItem") as PageAnimMakingItem;
			page.SetInfo(infoDropItem, nMakingTimes, nMakingTimesLimit);
			
            return JError.eFRET_OK;
        }

		protected JError OnTrainingFreeTicket_ACK(JEvent jEvt)
		{
			long nCriticalTotalAddAbil = -1;
			Dictionary<int, JTrainingResult> dictTrainingResultInfo = new Dictionary<int, JTrainingResult>();
			Dictionary<UtilSys.JByte, UtilSys.JShort> dictUnitAbilAdd = new Dictionary<UtilSys.JByte, UtilSys.JShort>();
			JResultInfo jConsume = new JResultInfo();
			
			jEvt.Read().Get(ref nCriticalTotalAddAbil)
					   .Get(ref dictTrainingResultInfo)
			           .Get(ref dictUnitAbilAdd)
			           .Get(ref jConsume)
			           ;
			
			// The consumed ticket is applied before the result popup opens, so the inventory
			// refresh below shows the reduced count.
			Info.jAccountInfo.InsertItem(jConsume, true);
			
			PageTrainingResult page = PageMgr.Add("PopupTrainingResult") as PageTrainingResult;
			page.SetResult(nCriticalTotalAddAbil,
			               dictTrainingResultInfo,
			               dictUnitAbilAdd
			              );
			
			if(PageAutoTraining.obj)
				PageAutoTraining.obj.RefreshAutoTrainingInfo();

            if (PageInven.obj)
                PageInven.obj.RefreshItemList(jConsume.m_byRewardType,
                    jConsume.m_sID,
                    jConsume.m_nCurCount);

			return JError.eFRET_OK;
		}

		protected JError OnEternityForestGradeChange_ACK(JEvent jEvt)
		{
			byte grade = 0;
			byte curRound = 0;

			jEvt.Read().Get(ref grade)
					   .Get(ref curRound)
					   ;

			// The grade change popup is closed before the forest page is told the new grade and
			// current round.
			if(PageEternityForestChangeGrade.obj)
				PageMgr.RemoveTop(PageEternityForestChangeGrade.obj);

			if(PageEternityForest.obj)
				PageEternityForest.obj.ChangeGrade(grade, curRound);

			return JError.eFRET_OK;
		}

        protected JError OnConsumeItemEquipPromotionUp_ACK(JEvent jEvt)
        {
			long nUnitUID = 0;
			short sTypeIdx = 0;
			JEquipmentInfo jInfo = new JEquipmentInfo();
			JResultInfo jConsume = new JResultInfo();

			jEvt.Read().Get(ref nUnitUID)
					   .Get(ref sTypeIdx)
					   .Get(ref jInfo)
					   .Get(ref jConsume)
					   ;
			
			Info.jAccountInfo.InsertItem(jConsume, true);
			// Replaces the unit's equipment entry with the promoted one from the reply, after the
			// consumed item has been applied.
			Info.jAccountInfo.InsertEquipItem(nUnitUID, jInfo, false, false, true);
			
			if(PageUseConsumeItem.obj != null)
			{
				// The equipment slot index is cast to byte for the upgrade completion call.
				PageUseConsumeItem.obj.UpgradeEquipComplete((byte)jInfo.m_byIdx);
				PageUseConsumeItem.obj.RefreshInfo(nUnitUID, jConsume.m_sID);
			}
			
			if(PageInven.obj != null)
				PageInven.obj.RefreshItemList(jConsume.m_byRewardType, jConsume.m_sID, jConsume.m_nCurCount);

            return JError.eFRET_OK;
        }

        protected JError OnConsumeItemAccountLvUp_ACK(JEvent jEvt)
        {
			bool isLevelUp = false;
			JAccountExpGogiInfo jInfo = new JAccountExpGogiInfo();
			int nDonatePoint = 0;
			JResultInfo jConsume = new JResultInfo();

			jEvt.Read().Get(ref isLevelUp)
					   .Get(ref jInfo)
					   .Get(ref nDonatePoint)
					   .Get(ref jConsume)
					   ;
			
			// The consumed item is always applied; account experience, level value and donate point
			// are written only when the server reports a level up.
			Info.jAccountInfo.InsertItem(jConsume, true);
			if(isLevelUp == true)
			{
				// Sets a static flag on the level-up page instead of opening it here.
				PageLevelUp.showLevelUpPage = true;
				Info.jAccountInfo.m_nExp = jInfo.m_nAccountExp;
				Info.jAccountInfo.m_sGogi = jInfo.m_sGogi;
				Info.jAccountInfo.m_nUserDonatePoint = nDonatePoint;
			}
			
			if(PageInven.obj != null)
				PageInven.obj.RefreshItemList(jConsume.m_byRewardType, jConsume.m_sID, jConsume.m_nCurCount);

            return JError.eFRET_OK;
        }

        protected JError OnConsumeItemAbilityUp_ACK(JEvent jEvt)
        {
			long nUnitUID = 0;
			Dictionary<UtilSys.JByte, UtilSys.JShort> dictUnitAbilAdd = new Dictionary<JByte, JShort>();
			JResultInfo jConsume = new JResultInfo();

			jEvt.Read().Get(ref nUnitUID)
					   .Get(ref dictUnitAbilAdd)
					   .Get(ref jConsume);
			
			Info.jAccountInfo.InsertItem(jConsume, true);
			// Applies the per-ability additions from the reply to the given unit.
			Info.jAccountInfo.SetUnitAbilityBook(nUnitUID, dictUnitAbilAdd);
			
			if(PageUseConsumeItem.obj != null)
				PageUseConsumeItem.obj.RefreshInfo(nUnitUID, jConsume.m_sID);

			if(PageInven.obj != null)
				PageInven.obj.RefreshItemList(jConsume.m_byRewardType, jConsume.m_sID, jConsume.m_nCurCount);
			
            return JError.eFRET_OK;
        }

        protected JError OnAnotherUnitInfo_ACK(JEvent jEvt)
        {
			int nAccountLevel = -1;
			Dictionary<long, JClass.JUnitInfo> dictUnitInfo = new Dictionary<long, JUnitInfo>();
			Dictionary<long, JClass.JSpiritInfo> dictSpiritInfo = new Dictionary<long, JSpiritInfo>();
			
			jEvt.Read().Get(ref nAccountLevel)
					   .Get(ref dictUnitInfo)
					   .Get(ref dictSpiritInfo);
			
			// Loads the other account's level, units and spirits into the shared viewer state and
			// then opens the viewer; the friend unit reply below uses the same steps.
			Info.anotherInfo.SetAccountInfo(nAccountLevel, dictUnitInfo, dictSpiritInfo);
			
			Info.OpenAnotherUnitInfo();
			
            return JError.eFRET_OK;
        }

        protected JError OnUnitInfoOpenStateChange_ACK(JEvent jEvt)
        {
            byte byState = 0;

            jEvt.Read().Get(ref byState);

            // The open state is stored only when account info exists.
            if (Info.jAccountInfo != null)
                Info.jAccountInfo.m_byUnitInfoOpenState = byState;

            return JError.eFRET_OK;
        }

        protected JError OnContentsOnOffCheck_ACK(JEvent jEvt)
        {
			byte bybtn = 0;
			bool bCheck = false;
			
			jEvt.Read().Get(ref bybtn)
						.Get(ref bCheck)
						;
			
            return JError.eFRET_OK;
        }

		protected JError OnServerTransferList_ACK(JEvent jEvt)
		{
			List<short> listServerUID = new List<short>();
			int nCurServerOut = 0;

			jEvt.Read().Get(ref listServerUID)
					   .Get(ref nCurServerOut);

			// An empty server list shows a system message instead of the transfer popup.
			if(listServerUID.Count > 0)
			{
				PageServerTransfer page = PageMgr.Add("PopupServerTransfer") as PageServerTransfer;
				page.SetServerList(listServerUID);
			}
			else
			{
				PageMgr.AddSystemMessage("UI2231", string.Empty, string.Empty, string.Empty);
			}

			return JError.eFRET_OK;
		}

		protected JError OnServerTransfer_ACK(JEvent jEvt)
		{
			short sServerUID = 0;
			int ret = 0;

			jEvt.Read().Get(ref sServerUID)
			           .Get(ref ret);
			
			// The popup finishes the transfer only when it is open.
			if(PageServerTransfer.obj != null)
                PageServerTransfer.obj.CompleteTransServer();

			return JError.eFRET_OK;
		}

		protected JError OnServerTransferAccountNickCreate_ACK(JEvent jEvt)
		{
			string strNick = string.Empty;
			
			jEvt.Read().Get(ref strNick);
			
			// The new nickname is stored first, then the nickname input page is closed if open,
			// and the flow continues through the tutorial and contents gate check.
			Info.jAccountInfo.m_strNick = strNick;

            if ((bool)PageInputNick.obj)
                PageMgr.RemoveTop(PageInputNick.obj);

            CheckTutorialAndEnterContentsGate();
            return JError.eFRET_OK;
		}

		protected JError OnArenaRevengeStart_ACK(JEvent jEvt)
		{
			int nAccountUID = -1;

			jEvt.Read().Get(ref nAccountUID);

			// The saved revenge target is copied into the arena enemy slot after InitArenaInfo and
			// before InitArenaRevengeInfo, then the arena battle starts.
			Info.InitArenaInfo();
            Info.jArenaEnemyInfo = Info.jArenaRevengeEnemyInfo;
            Info.InitArenaRevengeInfo();

            Info.StartBattle(PartyType.Arena_1);

			return JError.eFRET_OK;
		}

        protected JError OnArenaRevengeInfo_ACK(JEvent jEvt)
		{
			int nAccountUID = -1;
			List<JArenaOtherInfo> listInfo = new List<JArenaOtherInfo>();
			
			jEvt.Read().Get(ref nAccountUID)
					   .Get(ref listInfo);

            // Clears the revenge target before searching, so it stays null when the arena page is
            // closed or no listed account matches the requested UID.
            Info.jArenaRevengeEnemyInfo = null;
			if(PageArena.obj != null)
			{
				// Takes the first entry whose account UID equals the requested one.
				foreach(JArenaOtherInfo ele in listInfo)
				{
					if(ele.m_nAccountUID != nAccountUID)
						continue;

                    Info.jArenaRevengeEnemyInfo = ele;
					break;
				}
			}

            // Opens party setup only when it is not already open; the last argument is true only
            // when a revenge target was found.
            if (PageArenaSetParty.obj == null)
                PageArenaSetParty.OpenSetParty(PartyType.Arena_1, false, Info.jArenaRevengeEnemyInfo != null);

			return JError.eFRET_OK;
		}

		protected JError OnGF365_Join_ACK(JEvent jEvt)
		{
			string strGFGameRegID = string.Empty;
			string strErrMsg = string.Empty;

			jEvt.Read().Get(ref strGFGameRegID)
					   .Get(ref strErrMsg);

			if(PageAdvertiseGF365.obj)
				PageMgr.RemoveTop(PageAdvertiseGF365.obj);
			
			// A non-empty error message shows the error box with the registration ID; otherwise a
			// confirmation box opens and the registration ID is stored on the account.
			if(strErrMsg.Length > 0)
			{
				Info.ErrorMsgBoxGF365(strErrMsg, strGFGameRegID);
			}
			else
			{
				PageMsgBox msgbox = PageMgr.AddMsgBox();
				msgbox.SetTitle("UI0000");
				msgbox.SetText("UI2239");
				msgbox.SetBtnYes("UI0003", null);
				
				Info.jAccountInfo.m_strGFGameRegId = strGFGameRegID;
			}

			return JError.eFRET_OK;
		}

		protected JError OnGF365_Lenus_Finish_ACK(JEvent jEvt)
		{
			return JError.eFRET_OK;
		}

		protected JError OnFacebookFriend_List_ACK(JEvent jEvt)
		{
			Dictionary<string, JFriend> infoFacebookFriends = new Dictionary<string, JFriend>();
			
			jEvt.Read().Get(ref infoFacebookFriends);
			
			Info.SetFBFreindList(infoFacebookFriends);
			
			return JError.eFRET_OK;
		}

		protected JError OnFriendGiftSend_ACK(JEvent jEvt)
		{
			JFriend friend = new JFriend();
			
			jEvt.Read().Get(ref friend);
			
			// The system message text is built from a localized string key with the friend's
			// nickname inserted.
			PageMgr.AddSystemMessage(STR.Get("UI2265", friend.m_strNick), string.Empty, string.Empty, string.Empty);
			
			if(PageFriendList.obj != null)
				PageFriendList.obj.RefreshFriendInfo(friend);

			return JError.eFRET_OK;
		}

		protected JError OnFriendGiftReceive_ACK(JEvent jEvt)
		{
			int nMoney = -1;
			JFriend friend = new JFriend();
			
			jEvt.Read().Get(ref nMoney)
					   .Get(ref friend);
			
			PageMgr.Add("PopupMultipleReward");
			// nMoney is the new gold total, so the popup shows the gain, e.g. 800 stored and 1000
			// received shows 200; the total is written only after that difference is taken.
			PageMultipleReward.obj.SetReward(new JClass.JRewardInfo(EMoneyType.eGold, -1, nMoney - Info.jAccountInfo.m_nGold));
			Info.jAccountInfo.m_nGold = nMoney;
			
			if(PageFriendList.obj != null)
				PageFriendList.obj.RefreshFriendInfo(friend);
			
			return JError.eFRET_OK;
		}

		protected JError OnFacebook_Linkage_ACK(JEvent jEvt)
		{
			string strFacebook_ID = string.Empty;
			
			jEvt.Read().Get(ref strFacebook_ID);
			
			Info.jAccountInfo.m_strFacebookID = strFacebook_ID;
			
			// The friend page switches to its Facebook friend view once the linked ID is stored.
			if(PageFriendList.obj)
				PageFriendList.obj.FBFriend();

			return JError.eFRET_OK;
		}

		protected JError OnFriendUnitInfo_ACK(JEvent jEvt)
		{
			int nAccountLevel = -1;
			Dictionary<long, JClass.JUnitInfo> dictUnitInfo = new Dictionary<long, JUnitInfo>();
			Dictionary<long, JClass.JSpiritInfo> dictSpiritInfo = new Dictionary<long, JSpiritInfo>();
			
			jEvt.Read().Get(ref nAccountLevel)
					   .Get(ref dictUnitInfo)
					   .Get(ref dictSpiritInfo);
			
			Info.anotherInfo.SetAccountInfo(nAccountLevel, dictUnitInfo, dictSpiritInfo);
			
			Info.OpenAnotherUnitInfo();

			return JError.eFRET_OK;
		}

        protected JError OnChoiceReward_ACK(JEvent jEvt)
        {
			JDropInfo jDrobInfo = new JDropInfo();
			JResultInfo jChoice = new JResultInfo();
			
			jEvt.Read().Get(ref jDrobInfo)
					   .Get(ref jChoice);

			// The selection popup is closed before the chosen reward is applied and shown.
			if(PageSelectRewardUnit.obj)
				PageMgr.RemoveTop(PageSelectRewardUnit.obj);
			
			Info.jAccountInfo.InsertItem(jDrobInfo);
			// The drop uses the default InsertItem overload, and the consumed choice entry is
			// inserted with the true flag.
			Info.jAccountInfo.InsertItem(jChoice, true);
			
			PageMgr.Add("PopupMultipleReward");
			PageMultipleReward.obj.SetReward(jDrobInfo, new List<JMoneyInfo>(), true);
			
			if(PageInven.obj)
			{
				PageInven.obj.RefreshItemList(jChoice.m_byRewardType, jChoice.m_sID, jChoice.m_nCurCount);
				PageInven.obj.RefreshChildPopupClose();
                // Alarms are checked only when the inventory page is open.
                AlarmIcon.CheckAlarms();
			}
            return JError.eFRET_OK;
        }

        protected JError OnChargePeriodPackStart_ACK(JEvent jEvt)
        {
			int nTrID = -1;
			string strProductID = string.Empty;

			jEvt.Read().Get(ref nTrID)
                       .Get(ref strProductID);

            // When the market type reads 2 the product is looked up in the charge dictionary and
            // paid through IapManager using that entry's store ID; any other value goes through
            // VBPlugin with the product ID. The transaction ID is sent as a string in both cases.
            if (BundleHelper.GetMarketType() == 2)
            {
                JDict.JDictChargeInfo infoCharge = new JDict.JDictChargeInfo();
                // If the product ID is not in the charge dictionary, an error is logged and the
                // handler returns failure without starting any purchase.
                if (Info.Charge.GetProductInfo(strProductID, ref infoCharge) == false)
                {
                    UnityEngine.Debug.LogError("OnChargePackStart_ACK GetProductInfo : " + strProductID);
                    return JError.eFRET_FAILED;
                }

                IapManager.Obj.RequestPaymenet(infoCharge.m_strOneStoreID, nTrID.ToString());
            }
            else
            {
                VBPlugin.Obj.GS_IAPPurchase(strProductID, nTrID.ToString());
            }

            return JError.eFRET_OK;
        }

        protected JError OnChargePeriodPackFinish_ACK(JEvent jEvt)
        {
			int nMoney = 0;
			string strProductID = string.Empty;
            string strMarketOrderID = string.Empty;
			
			jEvt.Read().Get(ref nMoney)
					   .Get(ref strProductID)
                       .Get(ref strMarketOrderID);

            if (PageWaiting.obj)
                PageWaiting.obj.received = true;

            BillingTracking(strProductID, strMarketOrderID);

            // The old cubic total is saved before the overwrite so the popup can show the gain,
            // e.g. 200 before and 500 received shows 300.
            int lastMoney = Info.jAccountInfo.m_nCubic;
            Info.jAccountInfo.m_nCubic = nMoney;
            // Marks this product as bought as a period pack.
            Info.jAccountInfo.SetPeriodPackBuy(strProductID);

            PageMgr.Add("PopupMultipleReward");
            PageMultipleReward.obj.SetReward(new JClass.JRewardInfo(EMoneyType.eCubic, -1, nMoney - lastMoney));

            if (PageAdvertise.obj != null)
                PageAdvertise.obj.ExcuteCommand("close_page");

            return JError.eFRET_OK;
        }

        protected JError OnChargePeriodPackOpen_ACK(JEvent jEvt)
        {
            byte byOpenCondition = 0;
            List<JChargePeriodPack> chargePeriodPackDataList = new List<JChargePeriodPack>();

            jEvt.Read().Get(ref byOpenCondition)
                       .Get(ref chargePeriodPackDataList);

            // The whole period pack list is replaced by the server's list before the remaining
            // data is recalculated and the top bar buttons are placed again.
            Info.jAccountInfo.m_listPeriodPackList = chargePeriodPackDataList;
            Info.jAccountInfo.UpdatePeriodPackageRemain();

            if (TopBar.obj)
                TopBar.obj.RefreshButtonPos();

            // The advertisement popup opens only when none is already open and at least one pack
            // was sent; the open condition byte is cast to the charge type enum.
            if (PageAdvertise.obj == null && chargePeriodPackDataList.Count > 0)
            {
                PageAdvertise.SetPeriodPackAdInfo(Info.jAccountInfo.m_listPeriodPackList, (JDict.EChargeType)byOpenCondition);

                PageAdvertise page = PageMgr.Add("PopupAdvertisePack") as PageAdvertise;
                page.ShowAd();
            }

            return JError.eFRET_OK;
        }

        protected JError OnReviewReward_ACK(JEvent jEvt)
        {
            return JError.eFRET_OK;
        }
        
        protected JError OnMicroChargeEventGet_ACK(JEvent jEvt)
        {
            JMicroChargeEventInfo info = new JMicroChargeEventInfo();

            jEvt.Read().Get(ref info);

            // The event info is stored on the page class first, then the popup is added.
            PageEventBuyCubicRepeat.SetEventInfo(info);

            PageMgr.Add("PopupEventBuyCubicRepeat");

            return JError.eFRET_OK;
        }

        protected JError OnRollMicroChargeEvent_ACK(JEvent jEvt)
        {
            JMicroChargeEventInfo info = new JMicroChargeEventInfo();
            JDropInfo jDrobInfo = new JDropInfo();
            List<JMoneyInfo> listMoneyInfo = new List<JMoneyInfo>();

            jEvt.Read().Get(ref info)
                       .Get(ref jDrobInfo)
                       .Get(ref listMoneyInfo);

            // The event info is stored on the page class whether or not the page is open, and an
            // open page is refreshed.
            PageEventBuyCubicRepeat.SetEventInfo(info);

            if (PageEventBuyCubicRepeat.obj)
                PageEventBuyCubicRepeat.obj.Refresh();

            return JError.eFRET_OK;
        }
        #region -Send

        //찾은 Object에 맞는 Gate로 Connect 해 주는 요청 -> OnAccountLogin_ACK
        public void AccountLogin_REQ(string strMail, JClass.ELoginType eLoginType, string strAccessToken)
        {
            // The login type enum is sent as a single byte.
            byte byType = (byte)eLoginType;
            string strDesiceModel = SystemInfo.deviceModel;

            byte byMarketKind = BundleHelper.GetMarketType();
            string strAdID = VBPlugin.Obj.GetAdvertID();

            //PreventTools 여부 체크 값 전송
            string isPresto = "-";
            // The plugin value replaces the default "-", and a null or empty result falls back to
            // "-", so the field sent is never empty.
            isPresto = VBPluginAndroid.Obj.AN_PrestoCOSGet();
            if(isPresto == null || isPresto.Length == 0)
            {
                isPresto = "-";
            }

			JEvent jEvt = new JEvent(EEventID.eAccountLogin_REQ);
			// Field order is mail, login type, access token, device model, market type,
			// advertising ID, then the check value; the receiving side must read them in this
			// order.
			jEvt.Write().Put(strMail)
				        .Put(byType)
				        .Put(strAccessToken)
				        .Put(strDesiceModel)
                        .Put(byMarketKind)
                        .Put(strAdID)
                        .Put(isPresto);
			PushSendEvt(jEvt);
        }

        public void DunAdvStart_REQ(short sDunID, int nHelperAccountUID, short sHelperUnitID)
        {
            JEvent jEvt = new JEvent(EEventID.eDunAdvStart_REQ);
            // Dungeon ID, then helper account UID and helper unit ID; the elite and hell start
            // requests use the same layout.
            jEvt.Write().Put(sDunID)
                        .Put(nHelperAccountUID)
                        .Put(sHelperUnitID);
            PushSendEvt(jEvt);
        }

        //Normal Dungeon Clear -> OnDunAdvFinish_ACK
        public void DunAdvFinish_REQ(short sDunID, bool bSuccess, byte byStarCnt, List<long> listUnitUID, float Elapsed)
        {
            JEvent jEvt = new JEvent(EEventID.eDunAdvFinish_REQ);
            // Dungeon ID, success flag, star count, unit UID list, then elapsed time as a float;
            // the elite and hell finish requests write the same layout.
            jEvt.Write().Put(sDunID)
                        .Put(bSuccess)
                        .Put(byStarCnt)
                        .Put(listUnitUID)
                        .Put(Elapsed);
            PushSendEvt(jEvt);
        }

        public void UnitExpPotion_REQ(long nUnitUID, short sConsumeItemID, int nUseCnt)
        {
            JEvent jEvt = new JEvent(EEventID.eUnitExpPotion_REQ);
            jEvt.Write().Put(nUnitUID)
                        .Put(sConsumeItemID)
                        .Put(nUseCnt);
            PushSendEvt(jEvt);
        }

        public void DunEliteStart_REQ(short sDunID, int nHelperAccountUID, short sHelperUnitID)
        {
            JEvent jEvt = new JEvent(EEventID.eDunEliteStart_REQ);
            jEvt.Write().Put(sDunID)
                        .Put(nHelperAccountUID)
                        .Put(sHelperUnitID);
            PushSendEvt(jEvt);
        }

        //Elite Dungeon Clear -> OnDunEliteFinish_ACK
        public void DunEliteFinish_REQ(short sDunID, bool bSuccess, byte byStarCnt, List<long> listUnitUID, float Elapsed)
        {
            JEvent jEvt = new JEvent(EEventID.eDunEliteFinish_REQ);
            jEvt.Write().Put(sDunID)
                        .Put(bSuccess)
                        .Put(byStarCnt)
                        .Put(listUnitUID)
                        .Put(Elapsed);
            PushSendEvt(jEvt);
        }

        public void DunHellStart_REQ(short sDunID, int nHelperAccountUID, short sHelperUnitID)
        {
            JEvent jEvt = new JEvent(EEventID.eDunHellStart_REQ);
            jEvt.Write().Put(sDunID)
                        .Put(nHelperAccountUID)
                        .Put(sHelperUnitID);
            PushSendEvt(jEvt);
        }

        //Hell Dungeon Clear -> OnDunHellFinish_ACK
        public void DunHellFinish_REQ(short sDunID, bool bSuccess, byte byStarCnt, List<long> listUnitUID, float Elapsed)
        {
            JEvent jEvt = new JEvent(EEventID.eDunHellFinish_REQ);
            jEvt.Write().Put(sDunID)
                        .Put(bSuccess)
                        .Put(byStarCnt)
                        .Put(listUnitUID)
                        .Put(Elapsed);
            PushSendEvt(jEvt);
        }

        public void SweepDunHellFinish_REQ(short sDunID, short sUseSweep)
        {
            JEvent jEvt = new JEvent(EEventID.eSweepDunHellFinish_REQ);
            // Dungeon ID followed by the sweep value.
            jEvt.Write().Put(sDunID)
                        .Put(sUseSweep);
            PushSendEvt(jEvt);
        }

        public void HellDunInitBuy_REQ(short sDunID)
        {
            JEvent jEvt = new JEvent(EEventID.eDunHellInitBuy_REQ);
            jEvt.Write().Put(sDunID);
            PushSendEvt(jEvt);
        }

        //Equip LVUP -> OnEquipItemLvUp_ACK
        public void EquipItemLvUp_REQ(long nUnitUID, byte byEquipIdx)
        {
            JEvent jEvt = new JEvent(EEventID.eEquipItemLvUp_REQ);
            // Unit UID followed by the equipment slot index as a byte; the max level request
            // writes the same two fields.
            jEvt.Write().Put(nUnitUID)
                        .Put(byEquipIdx);

            PushSendEvt(jEvt);
        }

        public void EquipItemLvUpMax_REQ(long nUnitUID, byte byEquipIdx)
        {
            JEvent jEvt = new JEvent(EEventID.eEquipItemLvUpMax_REQ);
            jEvt.Write().Put(nUnitUID)
                        .Put(byEquipIdx);
            PushSendEvt(jEvt);
        }

        public void EquipItemLvUpMaxFull_REQ(long nUnitUID)
        {
            JEvent jEvt = new JEvent(EEventID.eEquipItemLvUpMaxFull_REQ);
            // Only the unit UID is sent, with no slot index.
            jEvt.Write().Put(nUnitUID);
            PushSendEvt(jEvt);
        }

        public void ItemCompose_REQ(short sItemID)
        {
            JEvent jEvt = new JEvent(EEventID.eItemCompose_REQ);
            jEvt.Write().Put(sItemID);
            PushSendEvt(jEvt);
        }

        // Request Unit Create append mon animation
        public void UnitCreate_REQ(short sUnitPieceID)
        {
            JEvent jEvt = new JEvent(EEventID.eUnitCreate_REQ);
            // Sends only the unit piece ID.
            jEvt.Write().Put(sUnitPieceID);
            PushSendEvt(jEvt);
        }
        #endregion
    }
}
