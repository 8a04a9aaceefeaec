/*
 * Binds boss-raid network messages to client handlers. BossC2CStub routes three peer messages to
 * static C2CStub methods. BossS2CStub routes ten server messages to its own methods. Those methods
 * update shared state in Info, PageRaid and JBossClient.Obj and open or close pages. Every handler
 * returns true. Most failure paths, and the end of a raid, call JBossClient.Obj.BossLeave_NOT.
 */
using Nettention.Proud;
using UnityEngine;
using EvtSys = JEvtSys;

namespace FenviDex
{
	class BossC2CStub
	{
		public	BossC2C.Stub	stub = new BossC2C.Stub();

		public BossC2CStub()
		{
			stub.ReportControl = new BossC2C.Stub.ReportControlDelegate(C2CStub.ReportControl);
			stub.BroadCastAction = new BossC2C.Stub.BroadCastActionDelegate(C2CStub.BroadCastAction);
			stub.BroadCastAuto = new BossC2C.Stub.BroadCastAutoDelegate(C2CStub.BroadCastAuto);
		}
		
	}

	class BossS2CStub
	{
		public	BossS2C.Stub	stub = new BossS2C.Stub();
			
		public	BossS2CStub()
		{
			stub.BossMatchResult_NOT = new BossS2C.Stub.BossMatchResult_NOTDelegate(BossMatchResult_NOT);
			stub.BossRaidStart_NOT = new BossS2C.Stub.BossRaidStart_NOTDelegate(BossRaidStart_NOT);																							
			stub.BossPartyLeave_NOT = new BossS2C.Stub.BossPartyLeave_NOTDelegate(BossPartyLeave_NOT);			
			stub.BossRaidFinish_ACK = new BossS2C.Stub.BossRaidFinish_ACKDelegate(BossRaidFinish_ACK);				
			stub.BossRaidRevial_ACK = new BossS2C.Stub.BossRaidRevial_ACKDelegate(BossRaidRevial_ACK);
			stub.BossRaidRevial_NOT = new BossS2C.Stub.BossRaidRevial_NOTDelegate(BossRaidRevial_NOT);			
			stub.BossAllLoadingFinish_NOT = new BossS2C.Stub.BossAllLoadingFinish_NOTDelegate(BossAllLoadingFinish_NOT);	
			stub.BossMatchStart_ACK = new BossS2C.Stub.BossMatchStart_ACKDelegate(BossMatchStart_ACK);	
			stub.BossLoadingFinishError_ACK = new BossS2C.Stub.BossLoadingFinishError_ACKDelegate(BossLoadingFinishError_ACK);			
			stub.BossRaidAdminHostChange_NOT = new BossS2C.Stub.BossRaidAdminHostChange_NOTDelegate(BossRaidAdminHostChange_NOT);						
		}
		
		/// <summary>
		/// On success, copies the user list from the buffer into a fresh Info.raidUsers and records
		/// the admin host and room UID. It then flags the matching page complete. On failure it
		/// only sets that page's failed text, when the page exists.
		/// </summary>
		protected bool BossMatchResult_NOT(HostID remote, RmiContext rmiContext, int nRet, int nRoomUID, EvtSys.JEventBuff jBuff, int nAdminHostID)
		{
			Debug.Log("<color='#ffff00'>[Boss] Recv match result " + (EvtSys.JError)nRet + "</color>");			
			if ( nRet == (int)EvtSys.JError.PROTOCOL_RET_SUCCESS )
			{
				var raidUsers = new System.Collections.Generic.List<JClass.JBossUserInfo>();
				jBuff.Get(ref raidUsers);
				Info.raidUsers = new System.Collections.Generic.List<JClass.JBossUserInfo>();
				Info.raidUsers.AddRange(raidUsers);

				int nRemainOpenMs = 0;
				if ( nRemainOpenMs > 0 )
				{
					Info.raidRemainOpenSec = nRemainOpenMs;
					PageMgr.RemoveTop (PageRaidMatching.obj);

					PageMgr.AddSystemMessage("UI0831", string.Empty, string.Empty, string.Empty);
					return true;				
				}
				
				
				// The admin host ID decides the result of JBossClient.Obj.IsAdmin, which
				// BossRaidStart_NOT checks later.
				JBossClient.Obj.SetAdminID(nAdminHostID);
				Debug.Log("nAdminHostID" + nAdminHostID);
				
				PageRaid.roomUID = nRoomUID;
				JLog.LOG(nRoomUID.ToString());

				PageRaidMatching.obj.complete_matching = true;
			} 
			else
			{
				if ( PageRaidMatching.obj != null )		PageRaidMatching.obj.failed = STR.Get("UI0470");
				return true;
			}
			return true;
		}
		
		protected bool BossRaidStart_NOT(HostID remote, RmiContext rmiContext, int nRet, short sRaidID)
		{
			Debug.Log("BossRaidStart_NOT sRaidID: " + sRaidID + ", nRet: " + nRet);
			
			if ( nRet == (int)EvtSys.JError.PROTOCOL_RET_SUCCESS )
			{				
				if ( JBossClient.Obj.IsAdmin() )
					JLog.WHITE("I`m Host~!");					
				
				PageRaid.Start_NOT(sRaidID);
				// Resets the all-loaded flag for the new raid. BossAllLoadingFinish_NOT sets it
				// back to true.
				if ( JBossClient.Obj != null )		JBossClient.Obj.isAllLoading = false;
				JLog.WHITE("BossRaid - Start()");
				
				if ( PageAutoBattle.obj != null )		PageMgr.RemoveTop(PageAutoBattle.obj);
				
				Info.StartBattle(PartyType.Raid);
				
				PageRaid.lastEnterRaidType = PageRaid.ERaidType.Raid;

				if ( PageChangeScene.obj )			PageChangeScene.obj.fade_music = false;
				
				VBPlugin.Obj.IgaCountingEvent("mountain", 0);
			}
			else
			{
				Debug.Log("BossRaidStart_NOT Error: " + nRet);
				// A failed start leaves the boss session and closes the matching info page.
				JBossClient.Obj.BossLeave_NOT();
				PageMgr.RemoveTop (PageRaidMatchingInfo.obj);	
			}
			return true;
		}

		/// <summary>
		/// Picks one of three cases by what is on screen. In the matching info screen, it clears
		/// the room UID and returns to the matching popup with a message. In a running world, the
		/// world handles the leave. Otherwise the user is removed from Info.raidUsers when both the
		/// DB index and the account UID match.
		/// </summary>
		protected bool BossPartyLeave_NOT(HostID remote, RmiContext rmiContext, short sDBIdx, int nAccountUID, int nAdminHostID)
		{
			Debug.Log("BossPartyLeave_NOT");
			
			// An admin host ID of zero means no host change.
			if ( nAdminHostID != 0 && JBossClient.Obj != null )
				JBossClient.Obj.ChangeHost(nAdminHostID);
			
			if ( PageRaidMatchingInfo.obj )
			{
				PageRaid.roomUID = -1;
				PageMgr.RemoveTop ( PageRaidMatchingInfo.obj );
				PageMgr.Add("PopupRaidMatching");
				PageMgr.AddSystemMessage(STR.Get("UI1225"), string.Empty, string.Empty, string.Empty);
			}
			else if ( World.single )
			{
				World.single.AddLeaveRaidUser(sDBIdx, nAccountUID);
			}
			else
			{
				for ( int i=0 ; i<Info.raidUsers.Count ; ++i )
				{
					if ( Info.raidUsers[i].m_sDBIdx == sDBIdx && Info.raidUsers[i].m_nAccountUID == nAccountUID )
					{
						Info.raidUsers.RemoveAt(i);
					}
				}
			}
			return true;
		}
		
		protected bool BossRaidAdminHostChange_NOT(HostID remote, RmiContext rmiContext, int nAdminHostID)
		{
			if ( JBossClient.Obj == null )		return true;
			JBossClient.Obj.ChangeHost(nAdminHostID);
			
			return true;
		}

		protected bool BossRaidFinish_ACK(HostID remote, RmiContext rmiContext, int nRet, EvtSys.JEventBuff jBuff)
		{
			bool	isClear=true;
			int		nGold=0;
			JClass.JDropInfo		drop = new JClass.JDropInfo();

			bool bIsHell=false;

			// 다이아 보상 관련
			System.Collections.Generic.List<JClass.JBossUserDmgInfo> UserDmgRewardList = new System.Collections.Generic.List<JClass.JBossUserDmgInfo>();

			// Reads the buffer before checking nRet, in the fixed order drop, gold, clear flag,
			// hell flag, damage reward list. That order must match the order the values were
			// written.
			jBuff.Get(ref drop).Get(ref nGold).Get(ref isClear).Get(ref bIsHell).Get(ref UserDmgRewardList);
			if ( nRet == (int)EvtSys.JError.PROTOCOL_RET_SUCCESS )
			{
				if ( PageRessurection.obj )		PageMgr.RemoveTop (PageRessurection.obj);
				if ( PagePlayDungeon.obj )		PagePlayDungeon.obj.ActiveRaidDmgMeter(false);

				PageBattleTitle	pageRes = (PageBattleTitle)PageMgr.Add("PopupBattleTitle");
				// 결과창 보여주고
				pageRes.SetBossRaidReward(isClear, bIsHell, nGold, drop, UserDmgRewardList);				
				
				// 리스트 얻은 아이템 더해주고
				int nDiffGold=0;
				if ( isClear )
				{		
					// 오토 보상 관련
					nDiffGold = nGold - Info.jAccountInfo.m_nGold;
					Info.jAccountInfo.m_nGold = nGold;
					Info.jAccountInfo.InsertItem(drop);
				}
				
				// 자동전투중이면 통계를 낸다.
				if ( Info.autoBattleInfo.m_bAuto && Info.autoBattleInfo.m_eType == JClass.EContentType.eRaid )
				{
					Info.autoBattleInfo.SetReward(JClass.EMoneyType.eGold, nDiffGold, -1);

					System.Collections.Generic.List<JClass.JResultRandomBoxInfo> itemLists = new System.Collections.Generic.List<JClass.JResultRandomBoxInfo>();
					
					Info.ArrangeItemList(ref itemLists, drop, false);

					for ( int i=0; i<itemLists.Count; ++i)
					{
						Info.autoBattleInfo.SetReward((JClass.EMoneyType)(itemLists[i].m_byRewardType), itemLists[i].m_nCount, itemLists[i].m_sRewardID);
					}

					Info.autoBattleInfo.m_nCurCount++;
				}			
			}
			else
			{
				Debug.Log("BossRaidFinish_ACK Error: " + nRet);
				var msg = PageMgr.AddMsgBox();
				msg. SetConfirm( STR.Get( 
				                         ( (EvtSys.JError)nRet) .ToString() ), "back_scene");
			}

			JLog.WHITE("BossRaidFinish_ACK");
			// Runs on both success and failure, so the session is always left once the raid ends.
			if ( JBossClient.Obj != null )			JBossClient.Obj.BossLeave_NOT();


			return true;
		}
		
		protected bool BossRaidRevial_ACK(HostID remote, RmiContext rmiContext, int nRet, int nCurCubic, short sRevivalCnt)
		{
			// Clears the waiting flag and removes the countdown before checking the result, so
			// either outcome unblocks the resurrection page.
			if ( PageRessurection.obj )		PageRessurection.obj.wait_ACK = false;
			if ( CountDown.obj )			GameObject.Destroy(CountDown.obj.gameObject);
			if ( nRet == (int)EvtSys.JError.PROTOCOL_RET_SUCCESS )
			{		
				if ( PageRessurection.obj )		PageMgr.RemoveTop (PageRessurection.obj);
				
				// Computed before m_nCubic is overwritten, so it is the amount spent. For example,
				// 500 before and 450 after give 50.
				int nDiffCubic = Info.jAccountInfo.m_nCubic - nCurCubic;

				if ( World.single && World.single.is_auto_raid_revial )
				{
					PageMgr.AddSystemMessage("UI1490", sRevivalCnt.ToString(), nDiffCubic.ToString(), string.Empty);
				}

				World.single.SetRessurectionCounting(World.single.DBIdx, Info.jAccountInfo.m_nAccountUID, sRevivalCnt);

				if ( Info.jAccountInfo != null )		Info.jAccountInfo.m_nCubic = nCurCubic;

				if ( Info.autoBattleInfo.m_bAuto && Info.autoBattleInfo.m_eType == JClass.EContentType.eRaid )
				{
					Info.autoBattleInfo.SetReward(JClass.EMoneyType.eCubic, nDiffCubic, -1);
				}
				
				ContainerSys.MusicContainer.single.Play("ambush", true);
			}
			else
			{	
				PageMgr.AddSystemMessage(STR.Get(((EvtSys.JError)nRet).ToString()), string.Empty, string.Empty, string.Empty);
				Debug.Log("BossRaidRevial_ACK Error: " + ((EvtSys.JError)nRet));
			}
			
			return true;
		}
		
		protected bool BossRaidRevial_NOT(HostID remote, RmiContext rmiContext, short sDBIdx, int nAccountUID)
		{
			if ( !World.single )		return true;
			
			World.single.Ressurection(sDBIdx, nAccountUID);
			
			return true;
		}
		
		protected bool BossAllLoadingFinish_NOT(HostID remote, RmiContext rmiContext)
		{
			// Marks that every party member has finished loading.
			if ( JBossClient.Obj != null )		JBossClient.Obj.isAllLoading = true;
			Debug.Log("Recv All Loadiing from Server");			
			
			return true;
		}
		
		protected bool BossMatchStart_ACK(HostID remote, RmiContext rmiContext, int nRet)
		{
			// This ACK is only handled as a failure; every path leaves the boss session.
			Debug.LogWarning("BossMatchStart_ACK Error: " + (EvtSys.JError)nRet);

			// A duplicate connection shows its own dialog and skips the matching-page cleanup.
			if ( (EvtSys.JError)nRet == EvtSys.JError.PROTOCOL_RET_DUPLECONNECTION )
			{
				JBossClient.Obj.BossLeave_NOT();

				PageMgr.AddDoubleConnecMsgBox();
				return true;
			}

			JBossClient.Obj.BossLeave_NOT();

			if ( PageRaidMatching.obj )		PageMgr.RemoveTop(PageRaidMatching.obj);
			var msg = PageMgr.AddMsgBox();
			msg.SetConfirm(STR.Get(((EvtSys.JError)nRet).ToString()), null);
			
			return true;
		}

        protected bool BossLoadingFinishError_ACK(HostID remote, RmiContext rmiContext)
        {
            Debug.Log("BossLoadingFinishError_ACK Error: eFRET_FAILED");
        
			// 유저가 false를 보냈고, 서버에서 검사했을때 이상이 있을 경우...
			// 로딩 인터럽션 검사

			JBossClient.Obj.BossLeave_NOT();
			// Steps back only if the loading page is still open.
			if ( PageLoading.obj != null )
			{
				PageMgr.Back(true);
			}			
			
            return true;
        }
		
	}
}
