/*
 * Handles the server's replies for login, dungeon start and finish, sweeps, unit and equipment
 * upgrades, labyrinth entry and periodic status refreshes. Each handler reads the event payload
 * with one chained Get sequence, whose order must match the packet field order. It then copies the
 * values into the shared Info.jAccountInfo and other static state, and refreshes only the UI pages
 * whose static obj reference currently exists. A successful login passes control to
 * CheckTutorialAndEnterContentsGate, which either starts the tutorial battle or calls
 * EnterContentsGate, where account timers are set up, a top-bar check is requested and chat
 * connects. Every handler returns eFRET_OK, including the login-failure path.
 */
using JEvtSys;
using JClass;
using UtilSys;
using JDefine;
using JDict;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace FenviDex{
	partial class JNetClient : JEvtMapper{
		/// <summary>
		/// Handles the login reply. A non-empty error code means failure and nothing in Info is
		/// touched. On success the account and server flags are stored, the UID and auth code are
		/// kept on this client, and analytics are reported. An account with no nickname stops at
		/// the nickname flow; any other account goes straight to the tutorial check.
		/// </summary>
		protected JError OnAccountLogin_ACK(JEvent jEvt){
			JAccountInfo jAccountInfo = new JAccountInfo();
			bool showCouponBtn_IOS = false;
			List<JContentsOnOffInfo> listContentsOnOffData = new List<JContentsOnOffInfo>();
			// These defaults are overwritten by the Get chain below; the only thing the code
			// checks for is a non-empty strErrorCode.
			DateTime dtServerCloseTime = DateTime.Now;
			string strErrorCode = string.Empty;

			// Field order must match the server packet exactly: account, iOS coupon flag, content
			// on/off list, server close time, error code.
			jEvt.Read().Get(ref jAccountInfo).Get(ref showCouponBtn_IOS).Get(ref listContentsOnOffData).Get(ref dtServerCloseTime).Get(ref strErrorCode);

			if(strErrorCode.Length>0){
				// 로그인 실패
				if(PageHome.obj!=null){
					// Builds the failure text, for example with code "E12" and reg id "abc": the
					// UI2236 string, then "\nError_code: E12", then "\n[abc]". The bracketed line
					// is added only when the reg id is non-empty.
					string strFail = STR.Get("UI2236");
					strFail += string.Format("\nError_code: {0}", strErrorCode);
					if(jAccountInfo.m_strGFGameRegId.Length>0){
						strFail += string.Format("\n[{0}]", jAccountInfo.m_strGFGameRegId);
					}
					// If PageHome.obj is null the failure is dropped silently, but the handler
					// still returns eFRET_OK.
					PageHome.obj.LoginFail(true, strFail);
				}
				return JError.eFRET_OK;
			}

			// 로그인 성공
			Info.jAccountInfo = jAccountInfo;
			// A fresh TimeStamp marks the moment the period-pack data was last synced with this
			// login.
			Info.tLastPeriodPackUpdate = new TimeStamp();
			Info.showCouponBtn_IOS = showCouponBtn_IOS;
			Info.SetContentOnOff(listContentsOnOffData);
			Info.ServerCloseTime = dtServerCloseTime;

			// 신규 유저인지 확인
			if(Info.storyHistory.IsNewUser()){
				// The new-user branch runs before m_nAccountUID is assigned and clears local
				// PlayerPrefs. Its registration event is sent before the login event below, so a
				// new user reports both.
				Info.storyHistory.DeletePlayerPrefs();

				// 회원가입
				TuneSDK.Tune.SetUserId(jAccountInfo.m_strMail);
				if(Info.eLoginType==JClass.ELoginType.eGoogle){
					TuneSDK.Tune.SetGoogleUserId(jAccountInfo.m_strMail);
				}
				else if(Info.eLoginType==JClass.ELoginType.eFacebook){
					// On the Facebook path this reads the SDK's current access token, so it
					// depends on that token being set for this login.
					TuneSDK.Tune.SetFacebookUserId(Facebook.Unity.AccessToken.CurrentAccessToken.UserId);
				}
				TuneSDK.Tune.MeasureEvent("registration");
			}

			// These two values stay on the client for later requests. They are assigned only on
			// the success path.
			m_nAccountUID = jAccountInfo.m_nAccountUID;// 계정 UID
			m_sAuthCode = jAccountInfo.m_sAuthCode;	// 인증 코드

			// 로그인
			TuneSDK.Tune.SetUserId(jAccountInfo.m_strMail);
			if(Info.eLoginType==JClass.ELoginType.eGoogle){
				TuneSDK.Tune.SetGoogleUserId(jAccountInfo.m_strMail);
				VBPlugin.Obj.IgaEvent("LoginFromGP");
			}
			else if(Info.eLoginType==JClass.ELoginType.eFacebook){
				TuneSDK.Tune.SetFacebookUserId(Facebook.Unity.AccessToken.CurrentAccessToken.UserId);
				VBPlugin.Obj.IgaEvent("LoginFromFB");
			}
			else if(Info.eLoginType==JClass.ELoginType.eIOS){
				VBPlugin.Obj.IgaEvent("LoginFromGC");
			}
			else if(Info.eLoginType==JClass.ELoginType.eGuest){
				VBPlugin.Obj.IgaEvent("LoginFromGuest");
			}
			TuneSDK.Tune.MeasureEvent("login");

			// Analytics and IAP initialisation run for every successful login, whether or not a
			// nickname still has to be chosen.
			VBPlugin.Obj.IgaSetUserID(jAccountInfo.m_strMail);
			VBPlugin.Obj.GS_IAPInit();
			VBPlugin.Obj.IgaFirstTimeExp("3_login_finsh");
			VBPlugin.Obj.IgaActivity("login");

			// 닉네임 갯수 1개 생긴 걸 확인했다.
			if(string.IsNullOrEmpty(Info.jAccountInfo.m_strNick)){
				// 처음 로그인 하거나 닉네임을 지운 유저는 닉네임을 설정해야 한다.
				VBPlugin.Obj.IgaEvent("LoginGet");

				// The nickname popup opens directly when a transfer server is set or the chosen
				// server is the recommended one. Otherwise a confirmation box lets the user go on
				// to "+PopupInputNick" or choose "cancel_login".
				if(Info._sTransferServer>0 || Info._sSelectServerUID==Info._sRecommendServerUID){
					PageMgr.Add("PopupInputNick");
				}else{
					PageMsgBox msgbox = PageMgr.AddMsgBox();
					msgbox.SetTitle("UI0000");
					msgbox.SetText("UI0992");
					msgbox.SetBtnYes("UI0004", "+PopupInputNick");
					msgbox.SetBtnNo("UI0005", "cancel_login");
				}

				// Returns early, so this handler does not run the tutorial and gate check while
				// the nickname is missing.
				return JError.eFRET_OK;
			}

			// Reached only when a nickname is already set.
			CheckTutorialAndEnterContentsGate();
			return JError.eFRET_OK;
		}

		/// <summary>
		/// Picks where the player goes after login. Tutorial2 done leads to the contents gate.
		/// Story1 done, checked with false as the second argument, leads to a choice box. Anything
		/// else starts the tutorial battle at once.
		/// </summary>
		public void CheckTutorialAndEnterContentsGate() {
			Debug.Log("Your nickname is <color=#ffff00>'"+Info.jAccountInfo.m_strNick+"'</color>");
			// 튜토리얼 체크
			if (Info.storyHistory.AlreadyDone((int)EStoryHistoryBit.Tutorial2)) {
				EnterContentsGate();
			}else{
				// 처음부터 플레이 해본 경우 자동으로 게이트로 이동통합
				if(Info.storyHistory.AlreadyDone((int)EStoryHistoryBit.Story1, false)){
					// The yes and no buttons carry the action keys "start_tutorial_battle" and
					// "enter_contents_gate", which lead to this class's two public entry points.
					PageMsgBox msgbox = PageMgr.AddMsgBox();
					msgbox.SetTitle("UI0000");
					msgbox.SetText("UI1095");
					msgbox.SetBtnYes(STR.Get("UI0128"), "start_tutorial_battle");
					msgbox.SetBtnNo(STR.Get("UI1096"), "enter_contents_gate");
				}else{
					StartTutorialBattle();
				}
			}
		}

		public void StartTutorialBattle() {
			// The selected dungeon is set before StartBattle, which is called with no dungeon
			// argument.
			Info.curSelectedDunID = 8001;
			Info.StartBattle(PartyType.Battle);
		}

		/// <summary>
		/// Shows the credit scene once per account history, then sets up the account-driven timers.
		/// Chat connects in every case.
		/// </summary>
		public void EnterContentsGate() {
			bool bAlreadyShow = Info.storyHistory.CheckAutoShowCredit();
			Debug.Log("Already Show Credit = " + bAlreadyShow);
			// First time: the credit is marked as done before the scene loads, and
			// PageCredit.returnScene sends the player on to ContentsGate afterwards. Later calls
			// load ContentsGate directly.
			if (!bAlreadyShow) {
				Info.storyHistory.CompleteAutoShowCredit();
				PageCredit.returnScene = "ContentsGate";
				PageMgr.LoadScene("Credit");
			} else {
				PageMgr.LoadScene("ContentsGate");
			}

			// 로그인 했을 때,
			if (Info.jAccountInfo != null) {
				// 다중 조건 체크  ///////////////
				Info.labyrinthProg.SetUpdate(Info.jAccountInfo.m_jLabyUpdateInfo);
				PageLevelUp.InitAccountLv(Info.accountLv);
				RemainTime.InitRepeatTpye();// eTimeDailyReset 모두 초기화. (eTimeDailyReset_Goblin 만 초기화 안됨)
				// Each Set*RemainTime call receives the seconds the login packet carried. They are
				// applied after RemainTime.InitRepeatTpye so the reset does not overwrite them.
				Info.jAccountInfo.SetGogiRemainTime(Info.jAccountInfo.m_nGogiRemainSec);
				Info.jAccountInfo.SetBlackMarketRemainTime(Info.jAccountInfo.m_nBlackmarketRemainSec);
				Info.jAccountInfo.SetFreeGoldRemainTime(Info.jAccountInfo.m_nFreeGoldRemainSec);
				Info.jAccountInfo.SetFreeCubicRemainTime(Info.jAccountInfo.m_nFreeCubicRemainSec);
				Info.jAccountInfo.SetFreePremiumCubicRemainTime(Info.jAccountInfo.m_nFreePremiumCubicRemainSec);
				Info.jAccountInfo.SetCandleRemainTime(Info.jAccountInfo.m_nCandleRemainSec);
				Info.jAccountInfo.SetSkillPointRemainTime(Info.jAccountInfo.m_nSkillPointRemainSec);
				TopbarNewCheck_REQ();// 서버에 보낼때 Info.tDailyReset_Goblin 에서 세팅한 값을 사용. TopbarNewCheck_REQ 로 갱신.
	
				// 로그인 성공에 대한 츄트 코드
				VBPlugin.Obj.IgaEvent("IntoGame");

				// KOCHAVER TUTORIAL COMPLETE
				KochavaTracker.TutorialComplete();
			}

			// Removes the stored "CheckRestPoint" key on every gate entry.
			PlayerPrefs.DeleteKey("CheckRestPoint");

			// 채팅서버 접속
			JChatClient.Obj.Connect();
		}

		/// <summary>
		/// Starts a normal dungeon run. The two World counters are filled straight from the packet,
		/// before the battle starts.
		/// </summary>
		protected JError OnDunAdvStart_ACK(JEvent jEvt){
			// 모험(일반) 던전 시작 (Start Normal Dungeon Adventure)
			short info_sUseGogi = 0;

			// 인벤에 꽉찬 아이템갯수, 골드가 가득차서 못드랍된 갯수 받기
			jEvt.Read().Get(ref World.totalItemPut).Get(ref World.totalGoldPut).Get(ref info_sUseGogi);

			// write player blackboard
			Info.jAccountInfo.m_sGogi = info_sUseGogi;

			// The value read into info_sUseGogi replaces m_sGogi outright instead of being
			// subtracted, and only then does the battle start.
			Info.StartBattle(PartyType.Battle);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// Finishes a normal dungeon run. The reward popup always gets the full packet, but account
		/// state is updated in full only when the run was cleared.
		/// </summary>
		protected JError OnDunAdvFinish_ACK(JEvent jEvt){
			// 모험(일반) 던전 종료 (Normal Dungeon Adventure)
			// 클리어결과에따라 서버로 전송되는 정보가 조금 다름.
			bool info_bCleared = false;// 클리어했는지		// 1
			JDropInfo info_sJItemInfo = new JDropInfo();	// 획득 아이템 정보	// 2
			int info_nGold = 0;								// 획득 골드		// 3
			int info_nExp = 0;								// 획득 경험치		// 4
			short info_sUseGogi = 0;						// 사용 고기		// 5 or 3
			bool info_bLvUp = false;						// 계정레벨업 하는지	// 6
			Dictionary<long, int> info_dicAcquireExp = new Dictionary<long, int>();		// 5 or 7

			short info_sRecordDunID = -1;
			byte info_byStar = 0;
			int info_nCurBlackMarketSec = 0;
			int info_nCurMoneyCoupon = 0;

			// A continued Get chain; the last four fields are the record dungeon, stars, black
			// market seconds and coupon money, in that order.
			jEvt.Read().Get(ref info_bCleared).Get(ref info_sJItemInfo).Get(ref info_nGold).Get(ref info_nExp).Get(ref info_sUseGogi).Get(ref info_bLvUp).Get(ref info_dicAcquireExp)
				.Get(ref info_sRecordDunID).Get(ref info_byStar).Get(ref info_nCurBlackMarketSec).Get(ref info_nCurMoneyCoupon);

			if (World.single != null) {
				// The world is told the run has finished before the result popup is added.
				World.single.ReportFinishResult(true);
			}

			PageBattleTitle popup = (PageBattleTitle)PageMgr.Add("PopupBattleTitle");
			popup.SetDunReward(info_bCleared, info_byStar, info_nExp, info_nGold, info_sJItemInfo, info_dicAcquireExp);

			if(info_bCleared){
				// 서버 데이터 세팅.
				Info.jAccountInfo.m_sGogi = info_sUseGogi;
				// Gold and exp are stored as absolute values from the server, not added to the
				// local totals.
				Info.jAccountInfo.m_nGold = info_nGold;
				Info.jAccountInfo.m_nExp = info_nExp;
				Info.jAccountInfo.InsertItem(info_sJItemInfo);
				Info.jAccountInfo.SetUnitExp(info_dicAcquireExp);
				// The clear flag is passed here even though it is always true in this branch.
				Info.jAccountInfo.SetDunResultStar(info_bCleared, info_sRecordDunID, info_byStar);
				Info.jAccountInfo.SetBlackMarketRemainTime(info_nCurBlackMarketSec);
				Info.SetMATEvent(EDunType.eDunNomal, info_sRecordDunID, 0);
			}else{
				// write player blackboard
				Info.jAccountInfo.m_sGogi = info_sUseGogi;
				Info.jAccountInfo.m_nExp = info_nExp;
			}
			// Coupon money is applied whether or not the run was cleared.
			Info.jAccountInfo.InsertMoney( (byte)EMoneyAccessType.MatID_Coupon, info_nCurMoneyCoupon);

			// 계정 경험치 획득으로 레벨갱신 됬다면, 레벨업 UI 보여줘야 한다.
			if(info_bLvUp){
				// This only sets a static flag; the level-up page itself is shown elsewhere.
				PageLevelUp.showLevelUpPage = true;
			}

			// Called last, after the account state above has been updated.
			popup.CheckAddButtonEx(info_bCleared);

			return JError.eFRET_OK;
		}

		/// <summary>
		/// Applies an exp potion. Unit exp comes as a dictionary keyed by unit UID, and the
		/// consumed items come in the result info.
		/// </summary>
		protected JError OnUnitExpPotion_ACK(JEvent jEvt){
			// 경험치 포션 사용 완료
			// 사용한 포션 갯수, 사용하고 남은 포션 갯수
			
			// 던전에서 획득한 유닛경험치 받기
			Dictionary<long, int> info_dicAcquireExp = new Dictionary<long, int>();
			JResultInfo info_jResultInfo = new JResultInfo();
			jEvt.Read().Get(ref info_dicAcquireExp).Get(ref info_jResultInfo);

			// The second argument true is the same flag the other handlers pass for consumed
			// materials and pieces.
			Info.jAccountInfo.InsertItem(info_jResultInfo, true);
			Info.jAccountInfo.SetUnitExp(info_dicAcquireExp);

			// 유닛리스트 갱신 : UI 방식 변경(선별적 갱신으로)
			if(PageUnitList.obj.gameObject.activeSelf){
				PageUnitList.obj.ChangeUnitExpInfo(info_dicAcquireExp);
			}else{
				foreach(long unitUID in info_dicAcquireExp.Keys){
					PageUnitList.obj.RefreshUnitElt(unitUID);
				}
			}

			// 유닛정보
			if(PageUnitInfo.obj){
				PageUnitInfo.obj.RefreshUnitInfo(true, false, true);
			}

			// 유닛레벨업
			if(PageUnitLevelUp.obj){
				PageUnitLevelUp.obj.RefreshUnitExp(info_dicAcquireExp);
			}

			return JError.eFRET_OK;
		}

		/// <summary>
		/// Starts an elite dungeon run. Its packet layout matches the normal start: two World
		/// counters, then the gogi value.
		/// </summary>
		protected JError OnDunEliteStart_ACK(JEvent jEvt){
			// 엘리트던전 시작 (Start / Elite Dungeon)
			// 입장시 고기 소모

			// 인벤에 꽉찬 아이템갯수, 골드가 가득차서 못드랍된 갯수 받기
			short info_sUseGogi = 0;
			jEvt.Read().Get(ref World.totalItemPut).Get(ref World.totalGoldPut).Get(ref info_sUseGogi);

			// write player blackboard
			Info.jAccountInfo.m_sGogi = info_sUseGogi;

			Info.StartBattle(PartyType.Battle);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// Finishes an elite dungeon run. It matches OnDunAdvFinish_ACK, except that the stars and
		/// dungeon ID come from a JDunLimitInfo instead of separate fields.
		/// </summary>
		protected JError OnDunEliteFinish_ACK(JEvent jEvt){
			// 엘리트 던전 종료 (Elite Dungeon Adventure)

			// 서버에서 클리어 여부 받기
			bool info_bCleared = false;
			JDropInfo info_sJItemInfo = new JDropInfo();
			int info_nGold = 0;
			int info_nExp = 0;
			short info_sUseGogi = 0;
			bool info_bLvUp = false;
			Dictionary<long, int> info_dicAcquireExp = new Dictionary<long, int>();
			JDunLimitInfo info_jDunLimitInfo = new JDunLimitInfo();
			int info_nCurBlackMarketSec = 0;
			int info_nCurMoneyCoupon = 0;

			// Order: cleared, drop, gold, exp, gogi, level-up flag, unit exp, dungeon limit info,
			// black market seconds, coupon money.
			jEvt.Read().Get(ref info_bCleared).Get(ref info_sJItemInfo).Get(ref info_nGold).Get(ref info_nExp).Get(ref info_sUseGogi).Get(ref info_bLvUp).Get(ref info_dicAcquireExp).Get(ref info_jDunLimitInfo).Get(ref info_nCurBlackMarketSec).Get(ref info_nCurMoneyCoupon);

			if(World.single!=null)World.single.ReportFinishResult(true);

			PageBattleTitle popup = (PageBattleTitle)PageMgr.Add("PopupBattleTitle");
			// The star count shown in the popup is taken from the limit info.
			popup.SetDunReward(info_bCleared, info_jDunLimitInfo.m_byStar, info_nExp, info_nGold, info_sJItemInfo, info_dicAcquireExp);

			if(info_bCleared){
				// 서버 데이터 세팅.
				Info.jAccountInfo.m_sGogi = info_sUseGogi;
				Info.jAccountInfo.m_nGold = info_nGold;
				Info.jAccountInfo.m_nExp = info_nExp;
				Info.jAccountInfo.InsertItem(info_sJItemInfo);
				Info.jAccountInfo.SetUnitExp(info_dicAcquireExp);
				// Clear data goes through UpdateDunClearInfo with the whole limit info, where the
				// normal dungeon uses SetDunResultStar.
				Info.jAccountInfo.UpdateDunClearInfo(EDunType.eDunElite, info_jDunLimitInfo);
				Info.jAccountInfo.SetBlackMarketRemainTime(info_nCurBlackMarketSec);
				Info.SetMATEvent(EDunType.eDunElite, info_jDunLimitInfo.m_sDunID, 0);
			}else{
				// write player blackboard
				Info.jAccountInfo.m_sGogi = info_sUseGogi;
				Info.jAccountInfo.m_nExp = info_nExp;
			}
			Info.jAccountInfo.InsertMoney( (byte)EMoneyAccessType.MatID_Coupon, info_nCurMoneyCoupon);

			// 계정 경험치 획득으로 레벨갱신 됬다면, 레벨업 UI 보여줘야 한다.
			if(info_bLvUp){
				PageLevelUp.showLevelUpPage = true;
			}

			popup.CheckAddButtonEx(info_bCleared);

			return JError.eFRET_OK;
		}

		/// <summary>
		/// Reads an item UID, a gold value and a JEquipmentInfo, in that order.
		/// </summary>
		protected JError OnEquipItemLvUp_ACK(JEvent jEvt){
			long			info_nItemUID		= -1;
			int				info_nGold			= 0;
			JEquipmentInfo	info_jEquipmentInfo	= new JEquipmentInfo();
			jEvt.Read().Get(ref info_nItemUID).Get(ref info_nGold).Get(ref info_jEquipmentInfo);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// Applies a single equipment level-up. The remaining gold replaces the local value, and
		/// the equipment is stored under its item UID.
		/// </summary>
		protected JError OnEquipItemLvUpMax_ACK(JEvent jEvt){
			long			info_nItemUID		= -1;
			int				info_nGold			= 0;
			JEquipmentInfo	info_jEquipmentInfo	= new JEquipmentInfo();
			jEvt.Read().Get(ref info_nItemUID).Get(ref info_nGold).Get(ref info_jEquipmentInfo);

			Info.jAccountInfo.m_nGold = info_nGold;
			Info.jAccountInfo.InsertEquipItem(info_nItemUID, info_jEquipmentInfo, false, true);

			// 조각 장비 업그레이드화면으로 갔을 때
			if(PageItemUpgrade.obj){
				// m_byIdx picks which slot on the upgrade page is refreshed and shows the "LvUp"
				// effect.
				PageItemUpgrade.obj.RefreshItemLvUpInfo( info_jEquipmentInfo.m_byIdx, info_jEquipmentInfo );
				PageItemUpgrade.obj.ShowEffect(info_jEquipmentInfo.m_byIdx, "LvUpIcon", "LvUp", 1f);
			}

			// 유닛정보화면으로 갔을 때(LevelUp packet)
			if(PageUnitInfo.obj){
				// Sets sendNext on the unit info page if it exists.
				PageUnitInfo.obj.sendNext = true;
			}

			return JError.eFRET_OK;
		}

		/// <summary>
		/// Applies a level-up to several equipment slots at once. The dictionary maps a byte key to
		/// the resulting equipment.
		/// </summary>
		protected JError OnEquipItemLvUpMaxFull_ACK(JEvent jEvt){
			long											info_nItemUID			= -1;// 장비의 UID
			int												info_nGold				= 0;// 사용하고 남은 골드
			Dictionary<byte, JEquipmentInfo>				info_dicJEquipmentInfo	= new Dictionary<byte, JEquipmentInfo>();// 강화 결과 장비
			jEvt.Read().Get(ref info_nItemUID).Get(ref info_nGold).Get(ref info_dicJEquipmentInfo);

			Info.jAccountInfo.m_nGold = info_nGold;
			Info.jAccountInfo.InsertEquipItem(info_nItemUID, info_dicJEquipmentInfo);

			// 조각 장비 업그레이드화면으로 갔을 때
			if(PageItemUpgrade.obj){
				PageItemUpgrade.obj.RefreshItemLvUpInfo(info_dicJEquipmentInfo);
				List<byte> equiplist = new List<byte>();
				// The keys are copied into a List because this ShowEffect overload takes a
				// List<byte>. An empty dictionary plays no effects.
				equiplist.AddRange(info_dicJEquipmentInfo.Keys);
				PageItemUpgrade.obj.ShowEffect(equiplist, "LvUpIcon", "LvUp", 1f);
			}

			// 유닛정보화면으로 갔을 때(LevelUp packet)
			if(PageUnitInfo.obj){
				PageUnitInfo.obj.sendNext = true;
			}

			return JError.eFRET_OK;
		}

		
		/// <summary>
		/// Applies an item compose. The materials and the piece come back as updated records, and
		/// the result item is inserted without the true flag.
		/// </summary>
		protected JError OnItemCompose_ACK(JEvent jEvt){
			// 아이템 합성 완료
			int nCurGold = 0;
			List<JItemInfo> listMaterial = new List<JItemInfo>();
			JItemPieceInfo pieceInfo = new JItemPieceInfo();
			JItemInfo itemInfo = new JItemInfo();

			jEvt.Read().Get(ref nCurGold).Get(ref listMaterial).Get(ref pieceInfo).Get(ref itemInfo);

			Info.jAccountInfo.m_nGold = nCurGold;
			// The order of the three InsertItem calls follows the payload: materials, then the
			// piece, then the new item.
			Info.jAccountInfo.InsertItem(listMaterial, true);
			Info.jAccountInfo.InsertItem(pieceInfo, true);
			Info.jAccountInfo.InsertItem(itemInfo);

			if(PageItemCompose.obj != null){
				PageItemCompose.obj.RefreshInfo(pieceInfo);
				PageItemCompose.obj.ShowEffect();

				PageItemCompose.obj.sendNext = true;
			}
			else if(PageMgr.focused.name == "PopupItemUpgrade"){
				PageItemUpgrade.obj.RefreshComposeResult();

				// 아이템 합성 이펙트 재생용
				PageItemUpgrade.obj.ShowEffect(itemInfo);
			}

			// 유닛 정보창
			if(PageUnitInfo.obj){
				PageUnitInfo.obj.sendNext = true;
			}

			// 가방 변경
			if(PageInven.obj){
				// The inventory is refreshed twice, once for the item count and once for the piece
				// count, each with the server's value.
				PageInven.obj.RefreshItemList((byte)EItemType.Item, itemInfo.m_sItemID, itemInfo.m_nItemCnt);
				PageInven.obj.RefreshItemList((byte)EItemType.ItemPiece, pieceInfo.m_sItemPieceID, pieceInfo.m_nItemPieceCnt);
			}

			// 길드 조공 화면으로 갔을 때
			if(PageGuildTribute.obj && PageItemCompose.obj){
				PageGuildTribute.obj.RefreshUI();
			}

			// 길드 조공 요청 리스트 화면으로 갔을 때 
			if(PageGuildTributeHelpList.obj && PageItemCompose.obj){
				PageGuildTributeHelpList.obj.RefreshList();
			}

			return JError.eFRET_OK;
		}

		/// <summary>
		/// Adds a newly created unit and the updated unit-piece record, then shows the result popup
		/// and the effect.
		/// </summary>
		protected JError OnUnitCreate_ACK(JEvent jEvt){

			JUnitInfo info_jUnitInfo = new JUnitInfo();
			JUnitPieceInfo info_jUnitPieceInfo = new JUnitPieceInfo();
			jEvt.Read().Get(ref info_jUnitInfo).Get(ref info_jUnitPieceInfo);

			Info.jAccountInfo.InsertItem(info_jUnitInfo);
			Info.jAccountInfo.InsertItem(info_jUnitPieceInfo, true);

			// 유닛 리스트 갱신
			if(PageUnitList.obj != null){
				PageUnitList.obj.RefreshUnitElt( info_jUnitInfo.m_nUnitUID );
			}

			// 파티편성 리스트 갱신
			if(PageSetParty.obj != null){
				PageSetParty.obj.SetInvenSlot(false);
			}

			// 내가 막뽑은 유닛이 무슨 유닛인지 보여주는 팝업창
			Info.curSelViewUnitUID = info_jUnitInfo.m_nUnitUID;
			PageMgr.Add("PopupUnitInfo");

			// 유닛 이펙트
			GameObject unitEffectPrefeb = UnityEngine.Object.Instantiate(UIContainer.single.Get("UnitEvolutionEffect"));
			UnitEvolutionEffect evolutionEffect = unitEffectPrefeb.GetComponent<UnitEvolutionEffect>();
			evolutionEffect.ShowCreateEffect();

			// 업적 체크
			Info.UpdateGoogleAchieve(EGSAchieve.eUnitCount, Info.jAccountInfo.m_dictUnit.Count);

			// 여자 유닛 생성시 이벤트
			if (info_jUnitInfo.m_sUnitID == 5) {
				VBPlugin.Obj.IgaEvent("SummonWoman");
			}

			VBPlugin.Obj.IgaCountingEvent("GetHero", 0);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// Applies a unit grade-up. The reply carries the remaining gold, the unit UID, its new
		/// grade and the updated piece record.
		/// </summary>
		protected JError OnUnitGrowth_ACK(JEvent jEvt) {
			int nCurGold = 0;
			long nUnitUID = -1;
			byte byNextGrade = 0;
			JUnitPieceInfo jUnpOut = new JUnitPieceInfo();
			jEvt.Read().Get(ref nCurGold).Get(ref nUnitUID).Get(ref byNextGrade).Get(ref jUnpOut);

			// 성급성 창이 넘어가는 시점에 팝업창이 자동으로 닫히도록
			PageMgr.RemoveTop();

			Info.jAccountInfo.m_nGold = nCurGold;
			Info.jAccountInfo.InsertItem(jUnpOut, true);
			Info.jAccountInfo.SetUnitGrade(nUnitUID, byNextGrade);
			// Unlike most handlers, this dereferences PageUnitInfo.obj and PageUnitList.obj
			// without checking for null.
			PageUnitInfo.obj.RefreshUnitInfo(true);
			PageUnitList.obj.RefreshUnitElt(nUnitUID);

			// 유닛 이펙트
			GameObject unitEffectPrefeb = UnityEngine.Object.Instantiate(UIContainer.single.Get("UnitEvolutionEffect"));
			UnitEvolutionEffect evolutionEffect = unitEffectPrefeb.GetComponent<UnitEvolutionEffect>();
			evolutionEffect.ShowGrowthEffect();

			return JError.eFRET_OK;
		}

		/// <summary>
		/// Handles a normal-dungeon sweep. Timer and coupon updates come first, SweepFinish applies
		/// the drops and shows the popup, and then the guild and shop pages are refreshed.
		/// </summary>
		protected JError OnSweepDunAdvFinish_ACK(JEvent jEvt) {
			List<JDropInfo> info_listSweepDropInfo = new List<JDropInfo>();
			int info_nSweepGold = 0;
			int info_nSweepExp = 0;
			short info_sCurGogi = 0;
			bool info_bLvUp = false;
			short info_sUseSweep = 0;
			List<JConsumeItemInfo> info_listConsumeItemAddReward = new List<JConsumeItemInfo>();
			int info_nCurBlackMarketSec = 0;
			int info_nCurMoneyCoupon = 0;
			short info_sRecordDunID = -1;

			// The record dungeon ID is the last field here, where the normal finish packet has it
			// in the middle.
			jEvt.Read().Get(ref info_listSweepDropInfo).Get(ref info_nSweepGold).Get(ref info_nSweepExp).Get(ref info_sCurGogi).Get(ref info_bLvUp).Get(ref info_sUseSweep).Get(ref info_listConsumeItemAddReward).Get(ref info_nCurBlackMarketSec).Get(ref info_nCurMoneyCoupon).Get(ref info_sRecordDunID);

			Info.jAccountInfo.SetBlackMarketRemainTime(info_nCurBlackMarketSec);
			Info.jAccountInfo.InsertMoney( (byte)EMoneyAccessType.MatID_Coupon, info_nCurMoneyCoupon);
			// The sweep gold and exp go to SweepFinish only for display; neither is written to the
			// account here or in SweepFinish.
			SweepFinish(info_sRecordDunID, info_listSweepDropInfo, info_nSweepGold, info_nSweepExp, info_sCurGogi, info_bLvUp, info_sUseSweep, info_listConsumeItemAddReward);

			if (PageGuildInfo.obj) {
				PageGuildInfo.obj.RefreshPoint();
			}

			if (PageShop.obj) {
				PageShop.obj.RefreshMoney();
			}

			// The third argument is the number of drop entries, so a reply with three JDropInfo
			// entries passes 3.
			Info.SetMATEvent(EDunType.eDunNomal, info_sRecordDunID, info_listSweepDropInfo.Count);
			return JError.eFRET_OK;
		}

		/// <summary>
		/// Applies a sweep's results and refreshes every open page that shows counts a sweep can
		/// change. At the end it clears GainElt.sweepREQ.
		/// </summary>
		private void SweepFinish(short sDunID, List<JDropInfo> listResultDrop, int nCurGold, int nCurAccountExp, short sCurGogi, bool bLvUp, short sUseSweep, List<JConsumeItemInfo> listConsumeItemAddReward) {
			// 소탕 정보
			Info.jAccountInfo.m_sGogi = sCurGogi;
			// Gogi is replaced with the server value, and the used sweep count goes to
			// Info.UseSweepItem.
			Info.UseSweepItem(sUseSweep);

			// 소탕한 결과
			for (int i = 0; i < listResultDrop.Count; ++i) {
				// Each drop entry is inserted separately; an empty list inserts nothing.
				Info.jAccountInfo.InsertItem(listResultDrop[i]);
			}

			// 추가 소탕
			for(int i=0;i<listConsumeItemAddReward.Count;++i){
				// Extra consumable rewards are inserted with false, unlike the consumed materials
				// elsewhere, which use true.
				Info.jAccountInfo.InsertItem(listConsumeItemAddReward[i], false);
			}

			// 팝업창으로 결과 알려주기
			PageSweepResult page = (PageSweepResult)PageMgr.Add("PopupSweepResult");
			// nCurGold and nCurAccountExp go only to the result popup.
			page.SetResult(sDunID, listResultDrop, nCurGold, nCurAccountExp, sUseSweep, listConsumeItemAddReward);

			// 계정레벨업 했다.
			if(bLvUp){
				PageLevelUp.showLevelUpPage = true;
			}

			// 획득 골드량과 획득 계정경험치에 따라 갱신해준다

			// 1. 유닛정보
			if(PageUnitInfo.obj){
				PageUnitInfo.obj.RefreshUnitInfo(true);
				// A negative curSelViewUnitUID means no single unit is selected, so the whole list
				// is rebuilt for curSelOnlyViewUnitID. Otherwise only that unit's element is
				// redrawn.
				if(Info.curSelViewUnitUID < 0){
					PageUnitList.obj.SetUnitList(Info.curSelOnlyViewUnitID);
				}else{
					PageUnitList.obj.RefreshUnitElt( Info.curSelViewUnitUID );
				}
			}

			// 2.아이템 강화화면
			if(PageItemUpgrade.obj){
				PageItemUpgrade.obj.RefreshGainSweep();
			}

            // 획득 방법 화면
            if(PageGainPlace.obj){
                PageGainPlace.obj.RefreshGainInfo();
            }

			if(PageUnitPieceInfo.obj){
				PageUnitPieceInfo.obj.RefreshUnitInfo();
				PageUnitPieceInfo.obj.RefreshAwakenInfo();// 재화 갯수 갱신
			}

			if(PageSpiritList.obj){
				PageSpiritList.obj.RefreshSpiritList();
			}

			if(PageSpiritInfo.obj){
				PageSpiritInfo.obj.RefreshSpiritInfo(true);
			}

			// 길드 조공 화면으로 갔을 때
			if(PageGuildTribute.obj){
				PageGuildTribute.obj.RefreshUI();
			}

			// 길드 조공 요청 리스트 화면으로 갔을 때 
			if(PageGuildTributeHelpList.obj ){
				PageGuildTributeHelpList.obj.RefreshList();
			}

			// Cleared as the last step, after all refreshes.
			GainElt.sweepREQ = false;
		}


		/// <summary>
		/// Applies a unit promotion: the unit's new upgrade step and the remaining gold.
		/// </summary>
		protected JError OneUnitPromotion_ACK(JEvent jEvt){
			// 유닛 업그레이드 전직
			// 사용한 골드 : 사용하고 남은 골드
			// 전직한 유닛(유닛 UID, 다음 업그레이드 단계)

			// 서버에서 데이터 받기
			long info_nUnitUID = -1;
			byte info_byNextUpgStep = 0;
			// Starts at -1, but the Get chain always overwrites it.
			int info_nCurGold = -1;

			jEvt.Read().Get(ref info_nUnitUID).Get(ref info_byNextUpgStep).Get(ref info_nCurGold);
			
			// 성급성 창이 넘어가는 시점에 팝업창이 자동으로 닫히도록
			PageMgr.RemoveTop();

			Info.jAccountInfo.m_nGold = info_nCurGold;
			Info.jAccountInfo.SetUnitUpgStep(info_nUnitUID, info_byNextUpgStep);

			// 유닛정보
			PageUnitInfo.obj.RefreshUnitInfo(true);

			// 엘리트원 화면으로 갔을 때
			{
				// 유닛리스트 갱신 : 한칸을 날리고 새로 그리는 방식으로
				PageUnitList.obj.RefreshUnitElt(info_nUnitUID);
			}

			// 유닛 이펙트
			GameObject unitEffectPrefeb = UnityEngine.Object.Instantiate(UIContainer.single.Get("UnitEvolutionEffect"));
			UnitEvolutionEffect evolutionEffect = unitEffectPrefeb.GetComponent<UnitEvolutionEffect>();
			evolutionEffect.ShowPromotionEffect();

			return JError.eFRET_OK;
		}

		/// <summary>
		/// Reads the item UID, next item ID, updated equipment, remaining gold and used items, in
		/// that order.
		/// </summary>
		protected JError OneEquipPromotion_ACK(JEvent jEvt){// 장비 승급
			long			info_nItemUID			= 0;
			short			info_sNextItemID		= -1;
			JEquipmentInfo	info_jEquipmentInfo		= new JEquipmentInfo();
			int				info_nGold				= -1;
			List<JItemInfo>	info_listUsedItemInfo	= new List<JItemInfo>();

			jEvt.Read().Get(ref info_nItemUID).Get(ref info_sNextItemID).Get(ref info_jEquipmentInfo).Get(ref info_nGold).Get(ref info_listUsedItemInfo);

			Info.jAccountInfo.m_nGold = info_nGold;
			// The used items are applied before the promoted equipment is stored.
			Info.jAccountInfo.InsertItem(info_listUsedItemInfo, true);
			Info.jAccountInfo.InsertEquipItem(info_nItemUID, info_jEquipmentInfo, false, true);

			// 조각 장비 업그레이드화면으로 갔을 때
			if(PageItemUpgrade.obj){
				PageItemUpgrade.obj.RefreshUnitInfo(info_nItemUID);
				// The slot effect uses the "UpgradeIcon" and "Upgrade" keys where the level-up
				// handlers use "LvUpIcon" and "LvUp".
				PageItemUpgrade.obj.ShowEffect(info_jEquipmentInfo.m_byIdx, "UpgradeIcon", "Upgrade", 1f);
			}

			// 유닛정보화면으로 갔을 때(LevelUp packet)
			if(PageUnitInfo.obj){
				PageUnitInfo.obj.sendNext = true;
			}

			return JError.eFRET_OK;
		}

		/// <summary>
		/// Enters the labyrinth. The progress info is stored, the GreatMazeField scene loads, and
		/// then the labyrinth progress object is updated.
		/// </summary>
		protected JError OnLabyrinthStart_ACK(JEvent jEvt){
			JLabyrinthProgInfo info_jProg = new JLabyrinthProgInfo();

			jEvt.Read().Get(ref info_jProg);

			Debug.Log("OnLabyrinthStart_ACK" + info_jProg.log);

			// 미궁 진행 정보 업데이트
			Info.lbyFieldProg = info_jProg;

			// 미궁 first 던전으로 이동
			PageMgr.LoadScene("GreatMazeField");

			if (PageChangeScene.obj) {
				// The fade_music flag is set only when the PageChangeScene page exists at this
				// point.
				PageChangeScene.obj.fade_music = false;
			}

			// 사용자의 데이터 업데이트
			Info.labyrinthProg.SetFieldProg(info_jProg);
			// StartFloor gets the labyrinth ID, the last labyrinth ID and the max floor from the
			// same packet.
			Info.labyrinthProg.StartFloor(info_jProg.m_sLbyID, info_jProg.m_sLastLbyID, info_jProg.m_byMaxFloor);

			return JError.eFRET_OK;
		}

		/// <summary>
		/// Applies the periodic status refresh: current counts, timers for resources, free pulls,
		/// the black market and the guild rank.
		/// </summary>
		protected JError OnDynamicDataUpdate_ACK(JEvent jEvt){

			short info_sGogi = 0;
			int info_nNextGogiSec = 0;
			JLabyrinthUpdateInfo info_jLabyUpdateInfo = new JLabyrinthUpdateInfo();
			int info_nSkillPoint = 0;
			int info_nNextSkillPointSec = 0;
			short info_sCandleCnt = 0;
			int info_nNextCandleSec = 0;
			byte info_byFreeGoldPullCnt = 0;
			int info_nNextFreeGoldSec = 0;
			int info_nNextFreeCubicSec = 0;
			int info_nCurBlackMarketSec = 0;
			int info_nCurMoneyRestPoint = 0;
			bool showCouponBtn_IOS = false;
			bool info_bFreePremiumCubic = false;
			int info_nNextFreePremiumCubicSec = 0;
			int info_nGuildRank = 0;
			// 1. 다중갱신 정보
			jEvt.Read().Get(ref info_sGogi).Get(ref info_nNextGogiSec).Get(ref info_jLabyUpdateInfo).Get(ref info_nSkillPoint).Get(ref info_nNextSkillPointSec).
				Get(ref info_sCandleCnt).Get(ref info_nNextCandleSec).Get(ref info_byFreeGoldPullCnt).Get(ref info_nNextFreeGoldSec).Get(ref info_nNextFreeCubicSec).
				Get(ref info_nCurBlackMarketSec).Get(ref info_nCurMoneyRestPoint).Get(ref showCouponBtn_IOS).Get(ref info_bFreePremiumCubic).
				Get(ref info_nNextFreePremiumCubicSec).Get(ref info_nGuildRank);

			// 2. 다중갱신 미궁 정보 업데이트
			if(Info.labyrinthProg.isCurDay && !info_jLabyUpdateInfo.m_bIsCurDay){
				Info.LabyrinthUIInit();
			}
			Info.labyrinthProg.SetUpdate(info_jLabyUpdateInfo);
			Info.showCouponBtn_IOS = showCouponBtn_IOS;

			// 3. 다중갱신을 토대로 UI정보를 수정한다.
			Info.jAccountInfo.m_sGogi = info_sGogi;
			Info.jAccountInfo.m_nSkillPoint = info_nSkillPoint;
			Info.jAccountInfo.m_byDailyFreeGoldPullCnt = info_byFreeGoldPullCnt;
			Info.jAccountInfo.m_sCandleCnt = info_sCandleCnt;
			Info.jAccountInfo.m_nCurRestPoint = info_nCurMoneyRestPoint;
			Info.jAccountInfo.m_bFreePremiumCubic = info_bFreePremiumCubic;
			Info.jAccountInfo.m_nGuildRank = info_nGuildRank;


			// 4. 각종 남은시간 갱신한다
			Info.jAccountInfo.SetGogiRemainTime(info_nNextGogiSec);
			Info.jAccountInfo.SetBlackMarketRemainTime(info_nCurBlackMarketSec);
			Info.jAccountInfo.SetFreeCubicRemainTime(info_nNextFreeCubicSec);
			Info.jAccountInfo.SetFreePremiumCubicRemainTime(info_nNextFreePremiumCubicSec);
			Info.jAccountInfo.SetFreeGoldRemainTime(info_nNextFreeGoldSec);
			Info.jAccountInfo.SetCandleRemainTime(info_nNextCandleSec);
			Info.jAccountInfo.SetSkillPointRemainTime(info_nNextSkillPointSec);
			Info.jAccountInfo.UpdatePeriodPackageRemain();

			return JError.eFRET_OK;
		}

		/// <summary>
		/// Applies the top-bar status: notification flags, guild war and world raid timers, event
		/// states and remaining period-package times. Each call increments topbarNewCheckCount.
		/// </summary>
		protected JError OnTopbarNewCheck_ACK(JEvent jEvt){
			bool info_bPostNew = false;
			bool info_bIsGetRewardByAccount = false;
			bool info_bIsGetRewardQuest = false;
			bool info_bIsGetRewardDaily = false;
			bool info_bCarnivalOpen = false;
			bool info_bIsGetRewardByGoal = false;
			bool info_bIsGetRewardByEvent = false;
			bool info_bAccrueConnectOpen = false;
			bool info_bIsGetRewardByAccrueConnect = false;
			bool info_bAccountEventRead = false;
			// 길드전 알림
			int info_nGuildWarRemainTime = 0;
			bool info_bIsStartGuildWar = false;
			// 런키 유니크 번호
			int info_nLuckyUID = -1;
			byte info_byLuckyCurStep = 0;
			JClass.JAlram info_jAlram = new JAlram();
			// 월드 레이드 상태
			byte info_byWorldRaidState = 0;
			// 신탁소원 획득 확인
			bool info_bIsGetRewardByAchievement = false;
			// IGA 승리 팰스
			bool info_bWinSpecialGuildHeltant = false;
			// 월드 레이드 종료까지 남은 시간
			int info_nWorldRaidFinishRemainTime = 0;

			// VIP 7 할인권 구매 이미지 변경
			string vip7PopupImg = string.Empty;

			// 패키지 남은 시간 목록
			Dictionary<string, int> buff_dict = new Dictionary<string, int>();

			// VIP 7 무료 할인권 뽑기권 Repeat Event
			int myVip7EventUID = -1;

			// A 22-field chain. Any change to the server layout must be matched here field by
			// field, because every later value depends on the ones before it.
			jEvt.Read()
				.Get(ref info_bPostNew)
				.Get(ref info_bIsGetRewardByAccount)
				.Get(ref info_bIsGetRewardQuest)
				.Get(ref info_bIsGetRewardDaily)
				.Get(ref info_bCarnivalOpen)
				.Get(ref info_bIsGetRewardByGoal)
				.Get(ref info_bIsGetRewardByEvent)
				.Get(ref info_bAccrueConnectOpen)
				.Get(ref info_bIsGetRewardByAccrueConnect)
				.Get(ref info_bAccountEventRead)
				.Get(ref info_nGuildWarRemainTime)
				.Get(ref info_bIsStartGuildWar)
				.Get(ref info_nLuckyUID)
				.Get(ref info_byLuckyCurStep)
				.Get(ref info_jAlram)
				.Get(ref info_byWorldRaidState)
				.Get(ref info_bIsGetRewardByAchievement)
			 	.Get(ref info_bWinSpecialGuildHeltant)
			 	.Get(ref info_nWorldRaidFinishRemainTime)
			 	.Get(ref vip7PopupImg)
			 	.Get(ref buff_dict)
			 	.Get(ref myVip7EventUID);

			PagePostList.bPostNew = info_bPostNew;
			// The post list is reloaded only when there is new mail and its page is open. The
			// static flag is set either way.
			if(info_bPostNew && PagePostList.obj != null){
				PostList_REQ(); // 우편함이 활성화 상태라면 자동 새로고침
			}

			Info.isGetRewardQuest = info_bIsGetRewardQuest;				// 업적 미션 - 보상받기 가능
			Info.isGetRewardDaily = info_bIsGetRewardDaily;				// 일일 미션 - 보상받기 가능

			// Carnival Event
			Info.bCarnivalOpen = info_bCarnivalOpen;					// 이벤트 여부
			Info.bCarnivalAchieve = info_bIsGetRewardByGoal;			// 이벤트 (목표) - 보상받기 가능
			Info.bEventAchieve = info_bIsGetRewardByEvent;				// 이벤트 - 보상받기 가능

			Info.bAccrueConnectOpen = info_bAccrueConnectOpen;			// 연속 보상 이벤트
			Info.bAccrueConnectAchieve = info_bIsGetRewardByAccrueConnect;// 연속 보상 - 보상받기 가능

			Info.bAccountEventRead = info_bAccountEventRead;			// 계정 이벤트 - 미확인

			// 라키박스
			Info.nLuckyEventUID = info_nLuckyUID;
			Info.byLuckyCurStep = info_byLuckyCurStep;

			// 월드 레이드
			Info.stateWorldRaid = (EWorldRaidState)info_byWorldRaidState;
			Info.isHeltantDefAlarm = info_bWinSpecialGuildHeltant;

			// VIP 7 할인권
			PageVIP7Benefit.ImgURL = vip7PopupImg;
			PageEventBuyCubicRepeat.eventUID = myVip7EventUID;

			// The alarm object replaces AlarmIcon.jAlarm wholesale.
			AlarmIcon.jAlarm = info_jAlram;
			// 월드레이드 종료까지 남은 시간초 갱신
			RemainTime.Set(RemainTime.EType.eWorldRaidRemainTime, info_nWorldRaidFinishRemainTime);

			// 길드전
			_set_guild_war_remain_info(info_bIsStartGuildWar, info_nGuildWarRemainTime);

			Info.isGetRewardAchieve = info_bIsGetRewardByAchievement;	// 신탁소원 버튼 - 보상받기 가능

			// 패키지 남은 시간 초기화
			if (buff_dict.Count > 0) {
				// Runs only when the dictionary has entries. It walks backwards so that removing
				// an entry does not shift entries not yet visited.
				for (int i = Info.jAccountInfo.m_listPeriodPackList.Count - 1; i >= 0; i--) {
					JClass.JChargePeriodPack package = Info.jAccountInfo.m_listPeriodPackList[i];
					int remainTime;
					// A product ID missing from the dictionary leaves remainTime at 0, so that
					// pack is removed. For example, {"A":3600} with packs [A, B] keeps A with 3600
					// seconds and removes B.
					buff_dict.TryGetValue(package.m_strProductID, out remainTime);
					if (remainTime == 0) {
						// Remove deletes the first list entry equal to this package.
						Info.jAccountInfo.m_listPeriodPackList.Remove(package);
					} else {
						package.m_nRemainTime = remainTime;
					}
				}
			}

			// The top bar redraws only after every flag and timer above has been set.
			if(TopBar.obj!=null)TopBar.obj.UpdateNewCheck();

			topbarNewCheckCount++;
			return JError.eFRET_OK;
		}

		/// <summary>
		/// Writes the same remaining seconds into three places: the RemainTime timer, the TopBar
		/// static field and the guild war local push. The start flag goes to Info.
		/// </summary>
		private void _set_guild_war_remain_info(bool state, int remain_sec){
			Info.isStartGuildWar = state;
			RemainTime.Set(RemainTime.EType.eGuildWarRemainTime, remain_sec);
			TopBar.prev_guild_war_remain_time = remain_sec;
			LocalPush.SetPush(LocalPush.EPushType.eGuildWar, remain_sec);
		}


	}

}
