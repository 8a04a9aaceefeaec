/*
 * Handles server acknowledgements for labyrinth runs, skill upgrades, elite sweeps, skill point
 * purchases, mail, arena matches, guild management, leader unit changes and mine gathering. Most
 * handlers read their payload with one chained Get sequence whose order must match the packet
 * layout. They then write the results into shared state: Info.jAccountInfo, Info.myGuild, other
 * Info fields, and static fields on page classes such as PageArena and PagePostList. After that
 * they close or refresh whichever UI pages are open through their static obj fields, and every
 * handler returns eFRET_OK. Several handlers also send follow-up requests, such as GuildList_REQ,
 * AlramArenaRead_REQ and JChatClient calls, which carry the change on to other systems.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using JEvtSys;		// commonScript
using FenviDex;		// commonScript
using UtilSys;		// commonScript
using JClass;		// commonScript
using JDict;		// commonScript
using Cache;

namespace FenviDex {
	partial class JNetClient : JEvtMapper {
		#region 라비린스(최상위 던전)		
		// 라비린스 완전 종료
		protected JError OnLabyrinthFinish_ACK(JEvent jEvt)
		{
			// Fields arrive as drop info, floor, field, gold and continue-point flag; the Get
			// chain must read them in exactly this order or later values are misassigned.
			JDropInfo dropInfo = new JDropInfo();
			short sFloor = -1;
			short sField = -1;
			int nGold = 0;
			byte byGetContinuePoint = 0;
			jEvt.Read().Get(ref dropInfo).Get(ref sFloor).Get(ref sField).Get(ref nGold).Get(ref byGetContinuePoint);

			// The popup below is given the amount InsertMoney returns, not the raw nGold from the
			// packet.
			int insertedGold = Info.jAccountInfo.InsertMoney((byte)EPayType.Labyrinth, nGold);
			Info.jAccountInfo.InsertItem(dropInfo);
			// The party setup page is closed before the reward popup is added, so the popup is not
			// stacked over it.
			if (PageSetParty.obj)
				PageMgr.RemoveTop(	PageSetParty.obj);
			
			PageBattleTitle pbat = (PageBattleTitle)PageMgr.Add("PopupBattleTitle");
			pbat.SetLabyrinthReward(
				true,
				false,
				false, dropInfo, insertedGold);
			// The history list holds each field once; the Contains check keeps a repeated finish
			// of the same field from adding a duplicate.
			if(!Info.jAccountInfo.m_listLabyHistory.Contains(sField))
				Info.jAccountInfo.m_listLabyHistory.Add(sField);
			Info.labyrinthProg.Finish(sFloor, sField, byGetContinuePoint);

			{ // 미연시 파괴 2016.8.11
				VBPlugin.Obj.IgaActivity("labyrinth");
			}
			// The third argument is 0 here, while the elite sweep handler passes its drop count in
			// that slot.
			Info.SetMATEvent(JDict.EDunType.eDunLabyrinth, sField, 0);
			return JError.eFRET_OK;
		}

		// 라비린스 버프 획득
		protected JError OnLabyrinthBuffGet_ACK(JEvent jEvt){
			byte attr = 0;
			short val = -1;
			// The value is read before the attribute, the reverse of the declaration order,
			// because the packet sends them in that order.
			jEvt.Read().Get(ref val).Get(ref attr);

			World.single.LbyBuffGet(attr, val);
			return JError.eFRET_OK;
		}

		// 라비린스 던전 종료
		protected JError OnLabyrinthDunFinish_ACK(JEvent jEvt){
			bool bSuccess = false;
			short sNewRecentDungeonID = -1;
			byte byDunType = 0;
			jEvt.Read().Get(ref bSuccess).Get(ref sNewRecentDungeonID).Get(ref byDunType);

			// The world is told the battle finished only when a world instance exists.
			if (World.single != null) {
				World.single.ReportFinishResult(true);
			}

			bool alert_skip = false;
			
			// An open skip page means the encounter took the skip path. alert_skip records this
			// for the reward popup, and the success flag chooses between skipping and cancelling
			// the encounter.
			if (PageLabyrinthBattleSkip.obj) {//라비린스 진행 시간 부족
				alert_skip = true;

				PageMgr.RemoveTop(PageLabyrinthBattleSkip.obj);

				if (bSuccess) {
					World.single.LbySkipEncount();
				}
				else {
					World.single.LbyCancelEncount();
				}
			}

			if (PageSetParty.obj)
				PageMgr.RemoveTop(PageSetParty.obj);

			PageBattleTitle pbat = (PageBattleTitle)PageMgr.Add("PopupBattleTitle");
			pbat.SetLabyrinthReward(
				bSuccess,
				true,
				alert_skip);

			// On success, the loop clears the remaining-dungeon slot whose index equals byDunType.
			// For example, with length 3 and byDunType 1, slot 1 becomes -1. With byDunType 5, no
			// slot matches and nothing changes.
			if (bSuccess)
			{
				for (int i = 0; i < Info.lbyFieldProg.m_anRemainDunID.Length; ++i)
				{
					if (i == byDunType)
					{
						Info.lbyFieldProg.m_anRemainDunID[i] = -1;
						break;						
					}
				}
				//미드보스 클리어 처리
				if (Info.curLbyBattle.isMidBoss)
				{
					Info.lbyFieldProg.m_bMidBossKill = true;
				}

				//보스 클리어 
				if (Info.curLbyBattle.isBoss)
				{
					Info.isLbyFloorClear = true;
				}
			}
			return JError.eFRET_OK;
		}
		#endregion
		#region 스킬
		// 스킬 레벨업
		protected JError OneSkill_LevelUp_ACK(JEvent jEvt) {
			long accountUnitUID = -1;
			short unitID = 0;
			byte skillIdx = 0;
			int skillPoint = 0;
			int gold = -1;
			int skillChargeRemainTm = 0;

			jEvt.Read().Get(ref accountUnitUID).Get(ref unitID).Get(ref skillIdx).Get(ref skillPoint).Get(ref gold)
				.Get(ref skillChargeRemainTm);

			// The server sends absolute gold and skill point totals, so they overwrite the local
			// values instead of being added to them.
			Info.jAccountInfo.m_nGold = gold;
			Info.jAccountInfo.m_nSkillPoint = skillPoint;
			Info.jAccountInfo.SetSkillPointRemainTime(skillChargeRemainTm);
			// Unit info is only updated when that page is open; otherwise the new level is not
			// pushed to any page here.
			if (PageUnitInfo.obj)
			{
				PageUnitInfo.obj.SetSkillLevel(accountUnitUID, unitID, skillIdx);
				PageUnitInfo.obj.RefreshUnitInfo();
			}
			return JError.eFRET_OK;
		}
		#endregion
		#region 라비린스 포기
		protected JError OnLabyrinthGiveup_ACK(JEvent jEvt)
		{
			JLabyrinthUpdateInfo updateInfo = new JLabyrinthUpdateInfo();
			jEvt.Read().Get(ref updateInfo);
			// The server's update replaces the labyrinth progress before the labyrinth UI state is
			// rebuilt and the page redrawn, so the page shows the post-giveup state.
			Info.labyrinthProg.SetUpdate(updateInfo);
			Info.LabyrinthUIInit();
			PageLabyrinth.obj.RefreshUI();
			return JError.eFRET_OK;
		}
		#endregion
		#region 던전 소탕
		//최상위  소탕 완료
		protected JError OnSweepDunEliteFinish_ACK(JEvent jEvt) {
			List<JDropInfo> listDrop = new List<JDropInfo>();
			int nDropCubic = 0;
			int nAddExp = 0;
			short sNewRecentDungeonID = 0;
			bool bChangeTeam = false;
			short sNewPartyCnt = 0;
			JDunLimitInfo jLimitInfo = new JDunLimitInfo();
			List<JConsumeItemInfo> listConsume = new List<JConsumeItemInfo>();
			int nBlackMak = 0;
			int nBuff = 0;
			short sDunID = -1;

			// Eleven fields in fixed packet order; the two list reads consume variable-length
			// data, so every field after them depends on those reads being correct.
			jEvt.Read()
				.Get(ref listDrop)
				.Get(ref nDropCubic)
				.Get(ref nAddExp)
				.Get(ref sNewRecentDungeonID)
				.Get(ref bChangeTeam)
				.Get(ref sNewPartyCnt)
				.Get(ref jLimitInfo)
				.Get(ref listConsume)
				.Get(ref nBlackMak)
				.Get(ref nBuff)
				.Get(ref sDunID);

			// Elite clear limits are updated before SweepFinish runs, so anything it shows reads
			// the new limits.
			Info.jAccountInfo.UpdateDunClearInfo(JDict.EDunType.eDunElite, jLimitInfo);
			// The nBuff amount is credited under the Dun_Guild pay type, and the guild and shop
			// pages are refreshed further down to show it.
			Info.jAccountInfo.InsertMoney((byte)EPayType.Dun_Guild, nBuff);
			Info.jAccountInfo.SetBlackMarketRemainTime(nBlackMak);
			// Drops, cubic, experience, recent dungeon, team change, party count and consumed
			// items are all passed on to SweepFinish.
			SweepFinish(sDunID, listDrop, nDropCubic, nAddExp, sNewRecentDungeonID, bChangeTeam, sNewPartyCnt, listConsume);
			if (PageGuildInfo.obj)
				PageGuildInfo.obj.RefreshPoint();
			if ( PageShop.obj )
				PageShop.obj.RefreshMoney();
			Info.SetMATEvent(JDict.EDunType.eDunElite, sDunID, listDrop.Count);
			return JError.eFRET_OK;
		}
		#endregion
		#region 스킬포인트 구매
		protected JError OnSkillPointBuy_ACK(JEvent jEvt)
		{
			byte byCnt = 0;
			int skillPoint = 0;
			byte byPayType = 0;
			int nCash = 0;
			// The pay type byte from the packet selects which currency nCash is credited to.
			jEvt.Read().Get(ref byCnt).Get(ref skillPoint).Get(ref byPayType).Get(ref nCash);

			// Whatever page is on top is removed before the account values change.
			PageMgr.RemoveTop();

			Info.jAccountInfo.InsertMoney(byPayType, nCash);
			Info.jAccountInfo.m_nSkillPoint = skillPoint;
			// Skill points and purchase count are absolute values from the server, not increments.
			Info.jAccountInfo.m_byBuySkillPointCnt = byCnt;

			PageUnitInfo.obj.RefreshSkillPt();
			return JError.eFRET_OK;
		}
		#endregion
		#region 우편 리스트
		// 우편 리스트
		protected JError OnPostList_ACK(JEvent jEvt){
			List<JPostMainInfo> value = new List<JPostMainInfo>();
			jEvt.Read().Get(ref value);
			// The list is stored in a static field even when the mail page is closed, so the page
			// can use it when opened later.
			PagePostList.listPost = value;
			PagePostList.RefreshPostState();
			if (PagePostList.obj != null) {
				PagePostList.obj.UpdatePostList();
			}
			return JError.eFRET_OK;
		}

		// 우편 아이템 정보
		protected JError OnPostDetail_ACK(JEvent jEvt){
			JPostInfo info = new JPostInfo();
			jEvt.Read().Get(ref info);
			if (PagePostList.obj != null) {
				// Post details are only shown if the mail list page is open; otherwise they are
				// dropped.
				PagePostList.obj.ReadPost(info);
			}
			return JError.eFRET_OK;
		}
		
		//우편 아이템 수령
		protected JError OnPostListReceipt_ACK(JEvent jEvt)
		{
			JDropInfo dropInfo = new JDropInfo();
			List<JMoneyInfo> listMoneyInfo = new List<JMoneyInfo>();
			byte byVIPStep = 0;
			jEvt.Read().Get(ref dropInfo)
				.Get(ref listMoneyInfo)
				.Get(ref byVIPStep);

			// Money and items are inserted only when there is a drop or at least one money entry,
			// but ReceiveCurItem below runs in every case.
			if (dropInfo.isDrop || listMoneyInfo.Count > 0)
			{
				Info.jAccountInfo.InsertMoney(listMoneyInfo);				
				Info.jAccountInfo.InsertItem(dropInfo);

				if (PagePostList.obj != null)
				{
					PagePostList.obj.OnReceiveACK(dropInfo, listMoneyInfo);
				}				
			}

			// A VIP step of 0 leaves the stored step unchanged; only positive values replace it.
			if (byVIPStep > 0)
			{
				Info.jAccountInfo.m_byVIPStep = byVIPStep;
			}

			if (PagePostList.obj != null)
			{
				PagePostList.obj.ReceiveCurItem();	
			}

			if (PageGuildInfo.obj)
				PageGuildInfo.obj.RefreshPoint();
			if (PageShop.obj)
				PageShop.obj.RefreshMoney();
			return JError.eFRET_OK;
		}
		#endregion


		#region 당직시스템
		// 당직 인포 요청
		protected JError OnArenaList_ACK(JEvent jEvt) {
			JArenaMyInfo myInfo = new JArenaMyInfo();
			List<JArenaOtherInfo> otherInfo = new List<JArenaOtherInfo>();
			short playCnt = 0;
			byte byBuyPlayCnt = 0;
			int nArenaPoint = 0;
			jEvt.Read().Get(ref myInfo).Get(ref otherInfo).Get(ref playCnt).Get(ref byBuyPlayCnt).Get(ref nArenaPoint);

			Info.jAccountInfo.m_nArenaPoint = nArenaPoint;
			Info.jAccountInfo.m_byBuyArenaPlayCnt = byBuyPlayCnt;
			// The arena data goes into static PageArena fields before the scene is entered, so the
			// arena page can read it when it loads.
			PageArena.jMyInfo = myInfo;
			PageArena.listArenaOtherInfo = otherInfo;
			PageArena.sCurPlayCnt = playCnt;
			Info.EnterContentScene(JClass.EContentType.eArena);
			return JError.eFRET_OK;
		}

		// 당직 세팅
		protected JError OnArenaTeamSet_ACK(JEvent jEvt){
			Dictionary<byte, JArenaTeamInfo> dicTeamInfo = new Dictionary<byte, JArenaTeamInfo>();
			jEvt.Read().Get(ref dicTeamInfo);
			
			// The change-team and set-party pages are closed, if open, before the defence info is
			// redrawn on the arena page.
			if (PageArenaChangeTeam.obj != null) {
				PageMgr.RemoveTop(PageArenaChangeTeam.obj);
			}
			
			if (PageArenaSetParty.obj != null) {
				PageMgr.RemoveTop(PageArenaSetParty.obj);
			}
			PageArena.obj.RefreshDefenceInfo(dicTeamInfo);
			if(PageArenaAuto.obj!=null)
			{
				PageArenaAuto.obj.RefreshUnitList();
			}			
			return JError.eFRET_OK;
		}

		// 당직 시작
		protected JError OnArenaStart_ACK(JEvent jEvt){
			int nEnemyAccountUID = -1;
			jEvt.Read().Get(ref nEnemyAccountUID);

			if(PageAutoBattle.obj)
			{
				PageMgr.RemoveTop(PageAutoBattle.obj);
			}

			// The arena info is reset first, and the enemy is then taken from the cached opponent
			// list filled by the list and refresh handlers. If no entry matches the UID,
			// jArenaEnemyInfo is not assigned here.
			Info.InitArenaInfo();
			foreach(JArenaOtherInfo otherInfo in PageArena.listArenaOtherInfo)
			{
				if (otherInfo.m_nAccountUID == nEnemyAccountUID)
				{
					Info.jArenaEnemyInfo = otherInfo;
					break;
				}
			}
			Info.StartBattle(PartyType.Arena_1);
			return JError.eFRET_OK;
		}

		// 당직 종료
		protected JError OnArenaFinish_ACK(JEvent jEvt){
			int preTopRank = 0;
			int nNowTopRank = 0;
			int isRewardTopRank = 0;
			bool bWinMultiReward = false;
			int nArenaPoint = 0;
			int nPreArenaTopScore = 0;
			int nCurArenaTopScore = 0;
			int gainScore = 0;
			jEvt.Read()
				.Get(ref preTopRank)
				.Get(ref nNowTopRank)
				.Get(ref isRewardTopRank)
				.Get(ref bWinMultiReward)
				.Get(ref nArenaPoint)
				.Get(ref nPreArenaTopScore)
				.Get(ref nCurArenaTopScore)
				.Get(ref gainScore);

			if (World.single != null) {
				World.single.ReportFinishResult(true);
			}

			Info.preArenaTopRank = preTopRank;
			Info.curArenaTopRank = nNowTopRank;
			Info.preArenaTopScore = nPreArenaTopScore;
			Info.curArenaTopScore = nCurArenaTopScore;
			Info.rewardArenaTopRank = isRewardTopRank;

			// The point gain is the new total minus the stored total, clamped at zero. It must be
			// computed before the stored total is overwritten on the next line. For example,
			// stored 120 and new 150 give 30; new 100 gives 0.
			int aRNP = Math.Max(0, nArenaPoint - Info.jAccountInfo.m_nArenaPoint);
			Info.jAccountInfo.m_nArenaPoint = nArenaPoint;
			
			int nMyWinCount = Info.arenaResult.winCount;
			int nMyLoseCount = Info.arenaResult.loseCount;
			
			// Results are only shown when the match is complete. The enemy's row swaps the win and
			// loss counts and negates the score gain, so the popup shows both sides.
			if (Info.arenaResult.isComplete)
			{
				PageBattleTitle pbat = (PageBattleTitle)PageMgr.Add("PopupBattleTitle");
				pbat.AddRewardArena(
					Info.GetCurrentLeader(), nMyWinCount, nMyLoseCount, gainScore, Info.jAccountInfo.m_strNick, true);
				pbat.AddRewardArena(Info.jArenaEnemyInfo.m_sUnitID, nMyLoseCount, nMyWinCount, -gainScore, Info.jArenaEnemyInfo.m_strNick, false);
				pbat.SetArenaReward(bWinMultiReward, false, aRNP);
			}

			// In auto battle, the point gain and score are added to the run's totals and its match
			// counter goes up by one.
			if (Info.autoBattleInfo.m_bAuto)
			{
				Info.autoBattleInfo.SetReward(EMoneyType.eArenaPoint, aRNP);
				Info.autoBattleInfo.SetScore(EScoreType.eAreanScore, gainScore);
				Info.autoBattleInfo.m_nCurCount++;
			}

			// Arena info is reset again after the results have been read from it.
			Info.InitArenaInfo();
			return JError.eFRET_OK;
		}

		// 당직 전적 확인
		protected JError OnArenaRecord_ACK(JEvent jEvt){
			List<JArenaRecordInfo> list = new List<JArenaRecordInfo>();
			jEvt.Read().Get(ref list);
			// An empty history shows a system message instead of the list popup.
			if(list.Count == 0)
			{
				PageMgr.AddSystemMessage("UI1000");
			}
			else
			{
				PageList pList = (PageList)PageMgr.Add("PopupList");
				pList.SetRecordList(list);
			}

			// A pending arena alarm is cleared by sending the read request once the history has
			// been shown.
			if(AlarmIcon.jAlarm.m_bAlramArena)
			{
				JNetClient.Obj.AlramArenaRead_REQ();
			}
			return JError.eFRET_OK;
		}

		// 당직 대상 리프레시
		protected JError OnArenaRefresh_ACK(JEvent jEvt){
			List<JArenaOtherInfo> otherInfo = new List<JArenaOtherInfo>();
			jEvt.Read().Get(ref otherInfo);
			// This replaces the cached opponent list that the start handler searches by account
			// UID.
			PageArena.listArenaOtherInfo = otherInfo;
			PageArena.obj.RefreshEnemyInfo(otherInfo);
			return JError.eFRET_OK;
		}

		// 도전권 추가 구매
		protected JError OnArenaPlayBuy_ACK(JEvent jEvt){
			byte byBuyPlayCnt = 0;
			short playCnt = 0;
			byte byPayType = 0;
			int nCost = 0;
			jEvt.Read().Get(ref byBuyPlayCnt).Get(ref playCnt).Get(ref byPayType).Get(ref nCost);
			if (PageMsgBox.obj)
			{
				PageMgr.RemoveTop(PageMsgBox.obj);
			}

			Info.jAccountInfo.m_byBuyArenaPlayCnt = byBuyPlayCnt;
			// In auto battle, the returned amount is recorded as a negative cubic reward. For
			// example, a return of 50 records -50.
			int insertedMoney = Info.jAccountInfo.InsertMoney(byPayType, nCost);
			PageArena.sCurPlayCnt = playCnt;
			if (PageArena.obj)
			{
				PageArena.obj.RefreshArenaPlayCnt();
			}

			if (Info.autoBattleInfo.m_bAuto)
			{
				Info.autoBattleInfo.SetReward(EMoneyType.eCubic, -insertedMoney);
			}
			return JError.eFRET_OK;
		}

		// 당직 랭킹
		protected JError OnArenaRank_ACK(JEvent jEvt){
			List<JArenaRankInfo> list = new List<JArenaRankInfo>();
			jEvt.Read().Get(ref list);
			
			if(PageArena.obj)
			{
				PageArena.obj.SetList(list);
			}
			
			
			return JError.eFRET_OK;
		}
		protected JError OnArenaTeamSwap_ACK(JEvent jEvt){
			Dictionary<byte, JArenaTeamInfo> dicTeamInfo = new Dictionary<byte, JArenaTeamInfo>();
			jEvt.Read().Get(ref dicTeamInfo);
			
			// The top page is closed unconditionally before the defence teams are redrawn.
			PageMgr.RemoveTop();;
			PageArena.obj.RefreshDefenceInfo(dicTeamInfo);
			return JError.eFRET_OK;
		}
		#endregion
		#region guild
		//길드 생성
		protected JError OnGuildCreate_ACK(JEvent jEvt)
		{
			int nGold = 0;
			JGuildInfo info = new JGuildInfo();
			// Gold arrives as an absolute total and replaces the stored value.
			jEvt.Read().Get(ref nGold).Get(ref info);
			if (PageGuildCreate.obj)
				PageMgr.RemoveTop(PageGuildCreate.obj);
			Info.jAccountInfo.m_nGold = nGold;

			// The creator is added to the member list as a grade 1 entry with zero connect time
			// and donation, unless the server's list already holds this account.
			JGuildUserInfo userInfo = new JGuildUserInfo();
			userInfo.m_nAccountUID = Info.jAccountInfo.m_nAccountUID;
			userInfo.m_nAccountExp = Info.jAccountInfo.m_nExp;
			userInfo.m_strNick = Info.jAccountInfo.m_strNick;
			userInfo.m_sUnitID = Info.jAccountInfo.m_sUnitID;
			userInfo.m_byGrade = 1;
			userInfo.m_sLastConnectTime = 0;
			userInfo.m_nTodayDonatePoint = 0;
			if (!info.m_dictGuildUserInfo.ContainsKey(userInfo.m_nAccountUID))
				info.m_dictGuildUserInfo.Add(userInfo.m_nAccountUID, userInfo);

			Info.myGuild.SetGuildInfo(info);
			PageGuildInfo.obj.SetPageGuild();
			PageMgr.AddSystemMessage("UI0328");
			// The chat client joins the new guild's channel using the UID the server assigned.
			JChatClient.Obj.GuildJoin_REQ(info.m_nGuildUID);

			return JError.eFRET_OK;
		}
		//길드 리스트(recommend)
		protected JError OnGuildList_ACK(JEvent jEvt)
		{
			JGuildInfo info = new JGuildInfo();
			List<JGuildRecommendInfo> listRecommends = new List<JGuildRecommendInfo>();
			jEvt.Read().Get(ref info).Get(ref listRecommends);
			Info.myGuild.SetGuildInfo(info);
			Info.myGuild.listRecommends = listRecommends;

			// The guild-war flag is used once: it is cleared before connecting, so a later guild
			// list reply takes the normal page path.
			if (Info.auto_move_guildwar)
			{
				Info.auto_move_guildwar = false;
				Info.ConnectGuildWar();
			}
			else {
				if (PageGuildInfo.obj)
					PageGuildInfo.obj.SetPageGuild();
				else
				{
					Info.EnterContentScene(JClass.EContentType.eGuild);
				}
			}
			// A guild UID of -1 means no guild, which hides the guild chat tab.
			Info.bShowChatGuildTab = (info.m_nGuildUID != -1);
			
			return JError.eFRET_OK;
		}
		//길드탈퇴
		protected JError OnGuildWithdrawal_ACK(JEvent jEvt){
			
			if(PageConfirmWithdraw.obj)
				PageMgr.RemoveTop(PageConfirmWithdraw.obj);
			
			if(PageGuildSetting.obj)
				PageMgr.RemoveTop(PageGuildSetting.obj);
			
			// A fresh guild list is requested; its acknowledgement rebuilds the guild state and
			// pages after the withdrawal.
			GuildList_REQ();
            JChatClient.Obj.GuildWithdrawal_REQ();
			Info.sNotReadGuildChatCnt = 0;
			return JError.eFRET_OK;
		}
		//길드 추방
		protected JError OnGuildKick_ACK(JEvent jEvt){
            int accountUID = -1;
            jEvt.Read().Get(ref accountUID);
            // The member is removed locally first, so the refreshed member list below no longer
            // shows them before chat is notified.
            Info.myGuild.dicUser.Remove(accountUID);
            
            if(PageMsgBox.obj)
				PageMgr.RemoveTop(PageMsgBox.obj);
            
            if (PageGuildPersonInfo.obj)
                PageMgr.RemoveTop(PageGuildPersonInfo.obj);
            
            PageGuildInfo.obj.RefreshGuildPerson();
            JChatClient.Obj.GuildKick_REQ(accountUID);
			
			return JError.eFRET_OK;
		}
		//길드해산
		protected JError OnGuildDisperse_ACK(JEvent jEvt){
			if(PageConfirmWithdraw.obj)
				PageMgr.RemoveTop(PageConfirmWithdraw.obj);
			
			if(PageMsgBox.obj)
				PageMgr.RemoveTop(PageMsgBox.obj);

			if (PageGuildSetting.obj)
				PageMgr.RemoveTop(PageGuildSetting.obj);

			// As with withdrawal, the guild list is requested again so its acknowledgement shows
			// the no-guild state.
			GuildList_REQ();
            JChatClient.Obj.GuildDisperse_REQ();
			return JError.eFRET_OK;
		}
		//길드공헌
		protected JError OnGuildDonate_ACK(JEvent jEvt){
			int nGold = 0, nGuildPt =0, nUserDonatePt = 0;
			jEvt.Read().Get(ref nGold).Get(ref nGuildPt).Get(ref nUserDonatePt);
			// The amount used is the new donate total minus the stored total, read before the
			// InsertMoney call below. A negative difference falls back to the new total: stored 40
			// and new 70 give 30, while stored 80 and new 70 give 70.
			int nUsedCubic = nUserDonatePt - Info.jAccountInfo.GetMoneyVal(EMoneyType.eUserDonatePoint);
			if (nUsedCubic < 0)
				nUsedCubic = nUserDonatePt;
			Info.jAccountInfo.m_nGold = nGold;
			Info.myGuild.guildPt = nGuildPt;
			Info.jAccountInfo.InsertMoney((byte)EPayType.Dun_Guild, nUserDonatePt);
			// Today's donation is capped at the daily maximum. For example, with a max of 100,
			// today at 90 and 30 used, the result is 100.
			Info.myGuild.todayDonatePt = Mathf.Min(Info.Statics.m_nDailyDonateMax,
				Info.myGuild.todayDonatePt + nUsedCubic);
			PageGuildInfo.obj.RefreshGuildInfo();
			PageGuildInfo.obj.RefreshMyPersonEltDailyPt();
			PageMgr.RemoveTop();
			PageMgr.AddSystemMessage("UI0323");
			return JError.eFRET_OK;
		}
		//길드 공지사항 등록
		protected JError OnGuildNotice_ACK(JEvent jEvt){
            PageMgr.AddSystemMessage("UI1862");
			// The packet carries no text; the greeting is copied from the static field set on the
			// settings page before the request was sent.
			Info.myGuild.guildGreeting = PageGuildSetting.strNewGreeting;
			PageGuildSetting.obj.RefreshGreeting();
			return JError.eFRET_OK;
		}
		//길드 레벨 up
		protected JError OnGuildLvUp_ACK(JEvent jEvt){
			int nGuildPt = 0;
			byte byGuildGrade = 0;
			jEvt.Read().Get(ref nGuildPt).Get(ref byGuildGrade);
			// Guild points and grade are passed to GuildLevelup, and the settings page is then
			// refreshed for the lobby building.
			Info.myGuild.GuildLevelup(nGuildPt, byGuildGrade);
			if(PageGuildLevelup.obj)
				PageMgr.RemoveTop(PageGuildLevelup.obj);
			PageGuildInfo.obj.RefreshGuildInfo();
			if (PageGuildSetting.obj)
			{
				PageGuildSetting.obj.RefreshUI(PageGuildLevelup.EBuildType.Lobby);
			}
			return JError.eFRET_OK;
		}
		//길드공방 레벨 업
		protected JError OnGuildGongbangLvUp_ACK(JEvent jEvt){
			int nGuildPt = 0;
			jEvt.Read().Get(ref nGuildPt);
			// The same flow as the guild level-up, for the workshop: the settings page refreshes
			// the blacksmith building, and the blacksmith page is redrawn with -1.
			Info.myGuild.GongbangLevelup(nGuildPt);
			if(PageGuildLevelup.obj)
				PageMgr.RemoveTop(PageGuildLevelup.obj);
			PageGuildInfo.obj.RefreshGuildInfo();
			if (PageGuildSetting.obj)
			{
				PageGuildSetting.obj.RefreshUI(PageGuildLevelup.EBuildType.BlackSmith);
			}
			if (PageGuildBlackSmith.obj)
			{
				PageGuildBlackSmith.obj.RefreshBlackSmithInfo(-1);
			}
			return JError.eFRET_OK;
		}
		//공방스킬 레벨업
		protected JError OnGuildGongbangSkillLvUp_ACK(JEvent jEvt){
			int nGuildPt = 0;
			byte byLevel = 0;
			jEvt.Read().Get(ref nGuildPt).Get(ref byLevel);
            if (PageGuildSkillInfo.obj)
                PageMgr.RemoveTop(PageGuildSkillInfo.obj);
            // Guild points are only updated, and the blacksmith page only refreshed, when
            // GongbangSkillLvup returns true.
            if (Info.myGuild.GongbangSkillLvup(byLevel))
			{
			    Info.myGuild.guildPt = nGuildPt;
                if (PageGuildBlackSmith.obj)
                {
                    PageGuildBlackSmith.obj.RefreshBlackSmithInfo(byLevel);
                }
            }
			return JError.eFRET_OK;
		}
        //길드 메일 발송
		protected JError OnGuildMailSend_ACK(JEvent jEvt){
			// There is no payload; the handler only confirms the send and closes the compose page.
			PageMgr.AddSystemMessage("UI0337");
			if(PagePostSend.obj)
				PageMgr.RemoveTop(PagePostSend.obj);
			return JError.eFRET_OK;
		}
		//길드 스킬 인덱스 선택
		protected JError OnGuildSkillIdxSel_ACK(JEvent jEvt){
			byte byIdx = 0;
			jEvt.Read().Get(ref byIdx);
			Info.myGuild.curSkill = byIdx;
			// The top page is removed first, then the skill info page is removed too if it has
			// become the focused page. The message then names the selected skill from the guild
			// dictionary.
			PageMgr.RemoveTop();
			if(PageGuildBlackSmith.obj)
				PageGuildBlackSmith.obj.RefreshBlackSmithInfo(-1);

			if(PageMgr.focused == PageGuildSkillInfo.obj)
				PageMgr.RemoveTop();
			JDictGuildSkillInfo info = Info.Guild.GetGuildSkill(byIdx);

			PageMgr.AddSystemMessage("UI0340", info.m_strName);
			
			return JError.eFRET_OK;
		}
		
		//길드 설정변경
		protected JError OnGuildJoinStateChange_ACK(JEvent jEvt)
		{
			JGuildSetting setting = new JGuildSetting();
			jEvt.Read().Get(ref setting);
			// The whole setting object from the server replaces the stored one.
			Info.myGuild.setting = setting;
			PageMgr.RemoveTop();
			PageGuildInfo.obj.RefreshGuildInfo();
			PageMgr.AddSystemMessage("UI0339");
			return JError.eFRET_OK;
		}

		//길드 가입 요청 
		protected JError OnGuildJoinReq_ACK(JEvent jEvt)
		{
			bool bJoinMsg = false;
			JGuildInfo guildInfo = new JGuildInfo();
			jEvt.Read().Get(ref bJoinMsg).Get(ref guildInfo);

			PageMgr.RemoveTop();
			// A missing guild or a UID of -1 means the join did not happen and shows the failure
			// message. Otherwise the local user is added as in guild creation, and the
			// recommendations are cleared.
			if (guildInfo != null && guildInfo.m_nGuildUID != -1)
			{
				JGuildUserInfo userInfo = new JGuildUserInfo();
				userInfo.m_nAccountUID = Info.jAccountInfo.m_nAccountUID;
				userInfo.m_nAccountExp = Info.jAccountInfo.m_nExp;
				userInfo.m_strNick = Info.jAccountInfo.m_strNick;
				userInfo.m_sUnitID = Info.jAccountInfo.m_sUnitID;
				userInfo.m_byGrade = 1;
				userInfo.m_sLastConnectTime = 0;
				userInfo.m_nTodayDonatePoint = 0;
				if (!guildInfo.m_dictGuildUserInfo.ContainsKey(userInfo.m_nAccountUID))
					guildInfo.m_dictGuildUserInfo.Add(userInfo.m_nAccountUID, userInfo);

				Info.myGuild.SetGuildInfo(guildInfo);
				Info.myGuild.listRecommends.Clear();
				PageGuildInfo.obj.SetPageGuild();
				PageMgr.AddSystemMessage("UI0325");

			}
			else
				PageMgr.AddSystemMessage("UI0326");

			// The chat join is driven only by bJoinMsg, separate from the success check above.
			if (bJoinMsg)
			{
				JChatClient.Obj.GuildJoin_REQ(guildInfo.m_nGuildUID);
			}
			return JError.eFRET_OK;
		}
		//길드 가입 요청 리스트 (master) 
		protected JError OnGuildJoinMasterList_ACK(JEvent jEvt)
		{
			List<JGuildJoinReqInfo> listJoinReq = new List<JGuildJoinReqInfo>();
			jEvt.Read().Get(ref listJoinReq);
			// The request count is kept as a byte on the guild.
			Info.myGuild.joinReqCnt = (byte)listJoinReq.Count;
			PageGuildInfo.obj.SetRequestList(listJoinReq);
			return JError.eFRET_OK;
		}
		//길드가입 승인
		protected JError OnGuildJoinAccept_ACK(JEvent jEvt)
		{
			JGuildUserInfo jGuildUserInfo = new JGuildUserInfo();
			jEvt.Read().Get(ref jGuildUserInfo);
			Info.myGuild.JoinUser(jGuildUserInfo);
			// When giftCnt is 0, the new member's gift is disabled.
			if (Info.myGuild.giftCnt == 0)
				Info.myGuild.SetDisableGift(jGuildUserInfo.m_nAccountUID);
            PageGuildInfo.obj.RefreshGuildPerson();
			PageGuildInfo.obj.RemoveRequestUser(jGuildUserInfo.m_nAccountUID);
			// Chat is told about the accepted member after the local list and request list are
			// updated.
			JChatClient.Obj.GuildJoinAccept_REQ(jGuildUserInfo.m_nAccountUID);
			return JError.eFRET_OK;
		}
		//길드가입 거부
		protected JError OnGuildJoinReject_ACK(JEvent jEvt)
		{
			int accountUID = -1;
			jEvt.Read().Get(ref accountUID);
			PageGuildInfo.obj.RemoveRequestUser(accountUID);
			return JError.eFRET_OK;
		}
		//길드 검색
		protected JError OnGuildSearch_ACK(JEvent jEvt)
		{
			List<JGuildRecommendInfo> list = new List<JGuildRecommendInfo>();
			jEvt.Read().Get(ref list);
			// An empty result shows a message, but the empty list is still passed to the page so
			// stale results are cleared.
			if(list.Count==0)
			{
				PageMgr.AddSystemMessage("UI1702");
			}
			PageGuildInfo.obj.OnGuildSearckACK(list);
			return JError.eFRET_OK;
		}
		#endregion
		#region Change Leader Unit
		// 유닛 변경 요청
		protected JError OnLeaderUnitChange_ACK(JEvent jEvt){
			short unitID = -1;
			
			jEvt.Read().Get(ref unitID);
			
			PageMgr.RemoveTop();
			Info.jAccountInfo.m_sUnitID = unitID;
			// After the top page closes, account info is redrawn only if the newly focused page is
			// PopupAccountInfo.
			if(PageMgr.focused.name == "PopupAccountInfo")
			{
				PageAccountInfo.obj.SetInfo();
			}
			
			return JError.eFRET_OK;
		}
		#endregion
		#region 던전 채굴
		protected JError OnMineGatherChangeUnit_ACK(JEvent jEvt)
		{
			JMineGatherInfo info = new JMineGatherInfo();
			jEvt.Read().Get(ref info);
			// The mine page is assumed open; the party setup page is closed after the refresh if
			// present.
			PageDwarvenMine.obj.RefreshGatherInfo(info);
			if (PageSetParty.obj != null)
				PageMgr.RemoveTop(PageSetParty.obj);
			return JError.eFRET_OK;
		}

		// 채광 상태 요청
		protected JError OnMineGatherStateGet_ACK(JEvent jEvt){
			Dictionary<long, JMineGatherInfo> dict = new Dictionary<long, JMineGatherInfo>();
			bool bGetHistoryReward = false;
			jEvt.Read().Get(ref dict).Get(ref bGetHistoryReward);
			// The state goes into static fields first. An open mine page just refreshes; otherwise
			// the mine scene is entered and reads these fields.
			PageDwarvenMine.dictMine = dict;
			PageDwarvenMine.bGetHistoryReward = bGetHistoryReward;
			if (PageDwarvenMine.obj != null) {
				PageDwarvenMine.obj.RefreshGatherState();
			}
			else {//컨텐츠에서 들어옴
				Info.EnterContentScene(JClass.EContentType.eMine);
			}

			return JError.eFRET_OK;
		}
		#endregion
	}
}
