/*
 * Takes one server event per Dispatch call from a receive queue, locking the queue only while it
 * dequeues. An event with an error code becomes UI feedback chosen by its event type. A successful
 * event goes to the handler registered for its ID, and the alarm icons are then rechecked. The
 * same code picks a random server endpoint and offers a one-shot check for failed sends. It also
 * binds the peer and server RMI stubs and a connection event sink to handlers. Those handlers read
 * and write shared static state (Info, PageMgr pages, JP2PClient.Obj, World.single), which
 * Dispatch and the pages also use.
 */
using JClass;
using JEvtSys;
using Nettention.Proud;
using System;
using System.Collections.Generic;
using System.Net;
using UnityEngine;
using UnityEngine.SceneManagement;
using UtilSys;

namespace FenviDex
{
    internal partial class JNetClient : JEvtMapper
    {
        /// <summary>
        /// Handles at most one queued event per call, so a caller must keep polling to drain the
        /// queue; an empty queue returns before any lock or UI work.
        /// </summary>
        public void Dispatch()
        {
            // The count is read without the lock as a cheap early exit; only the dequeue below
            // runs under the lock.
            if (m_queReceiveEvt.Count == 0)
                return;

            JEvent evt;

            lock (m_queReceiveEvt)
            {
                evt = m_queReceiveEvt.Dequeue();
            }
            // Any received event, success or error, closes the waiting page this client opened and
            // clears the reference so the page is removed once.
            if (pageWating != null)
            {
                PageMgr.RemoveTop(pageWating);
                pageWating = null;
                Debug.Log("PageWaiting Removed");
            }
            if (m_bShowEvtLog)
            {
                Debug.Log("[RECV] " + evt.m_eEventID);
            }
            // A non-success code is handled inside this block, which then returns, so for failed
            // replies the registered handler never runs and alarm icons are not rechecked.
            if (evt.m_eRetValue != JError.eSUCCESS)
            {
                Debug.LogError("Dispatch Error: " + evt.m_eRetValue + " " + evt.m_eEventID);

                // A wrong auth code takes precedence over every event-specific case: whatever the
                // event ID, only the double-connection box is shown.
                if (evt.m_eRetValue == JError.eFRET_WRONG_AUTH_CODE)
                {
                    PageMgr.AddDoubleConnecMsgBox();
                }
                else
                {
                    switch (evt.m_eEventID)
                    {
                        case EEventID.eAccountChange_ACK:
                            // The option page receives the result through these two fields rather
                            // than a call; when the page is not open the error is dropped.
                            if (PageSystemOption.obj != null)
                            {
                                PageSystemOption.obj.recieveAck = true;
                                PageSystemOption.obj.recieveError = evt.m_eRetValue;
                            }
                            break;
                        case JEvtSys.EEventID.eAccountNickCreate_ACK:
                            if (PageInputNick.obj != null)
                                PageInputNick.obj.ErrorMessage(evt.m_eRetValue);
                            break;
                        case JEvtSys.EEventID.eGuildCreate_ACK:
                            if (PageGuildCreate.obj != null)
                                PageGuildCreate.obj.ErrorMessage(evt.m_eRetValue);
                            break;
                        case EEventID.eCouponEnter_ACK:
                            if (PageCoupon.obj != null)
                                PageCoupon.obj.ErrorMessage(evt.m_eRetValue);
                            break;
                        case JEvtSys.EEventID.eAccountLogin_ACK:
                            if(PageHome.obj != null)
                            {
                                //차단계정인 경우 텍스트 변경하고 버전체크우회해서 서버창으로 이동
                                if(evt.m_eRetValue == JError.eFRET_ACCOUNT_BLOCK)
                                {
                                    PageHome.obj.LoginFail(true, evt.m_eRetValue.ToString());
                                }
                                else
                                {
                                    PageHome.obj.LoginFail(true);
                                }
                            }
                            break;
                        // Every battle-finish failure reports a failed result to the running
                        // world, if one exists, instead of showing a message here.
                        case EEventID.eDunAdvFinish_ACK:
                        case EEventID.eDunEliteFinish_ACK:
                        case EEventID.eLabyrinthDunFinish_ACK:
                        case EEventID.eArenaFinish_ACK:
                        case EEventID.eAbyssFinish_ACK:
                        case EEventID.eMineRobFinish_ACK:
                            if (World.single != null)
                                World.single.ReportFinishResult(false);
                            break;
                        case EEventID.eArenaList_ACK:
                        case EEventID.eMineGatherStateGet_ACK:
                        case EEventID.eAbyssList_ACK:
                        case EEventID.eLenusList_ACK:
                        case EEventID.eBossList_ACK:
                            // Only the server-operating code shows a message, but the scene change
                            // to ContentsGate below runs for any error on these list requests
                            // while a world exists.
                            if (evt.m_eRetValue == JError.eFRER_NOT_PERMITTED_SERVER_OPERATING)
                            {
                                PageMgr.AddSystemMessage(evt.m_eRetValue.ToString());
                            }

                            //서버 점검 메시지일 경우 컨텐츠 선택창으로 이동
                            if (World.single != null)
                            {
                                PageMgr.LoadScene("ContentsGate");
                            }
                            break;
                        case JEvtSys.EEventID.eChargeCubicStart_ACK:
                        case JEvtSys.EEventID.eChargeGrowthPackStart_ACK:
                        case JEvtSys.EEventID.eChargePackStart_ACK:
                            // The waiting page is flagged as answered and given a fixed text
                            // looked up by key; when no waiting page exists the failure passes
                            // without feedback.
                            if ((bool)PageWaiting.obj)
                            {
                                PageWaiting.obj.received = true;
                                PageWaiting.obj.received_msg = STR.Get("UI0983");
                            }
                            break;

                        // Unlike the case above, the text key is the error enum's name as returned
                        // by ToString, so each code can show its own text.
                        case JEvtSys.EEventID.eChargePeriodPackStart_ACK:
                        case JEvtSys.EEventID.eChargePeriodPackFinish_ACK:
                            if ((bool)PageWaiting.obj)
                            {
                                PageWaiting.obj.received = true;
                                PageWaiting.obj.received_msg = STR.Get(evt.m_eRetValue.ToString());
                            }
                            break;
                        case JEvtSys.EEventID.eChargeCubicFinish_ACK:
                        case JEvtSys.EEventID.eChargeGrowthPackFinish_ACK:
                        case JEvtSys.EEventID.eChargePackFinish_ACK:
                            // The help message box appears only when a waiting page exists; its
                            // yes button carries the open_help_url action and the close button is
                            // cleared.
                            if ((bool)PageWaiting.obj)
                            {
                                PageWaiting.obj.received = true;

                                PageMsgBox msgbox = PageMgr.AddMsgBox();
                                msgbox.SetTitle("UI0116");
                                msgbox.SetText("UI1337");
                                msgbox.SetBtnYes("UI0940", "open_help_url");
                                msgbox.SetBtnX(null);
                            }
                            break;

                        case JEvtSys.EEventID.eTower_Floor_Start_ACK:
                        case EEventID.eTower_Floor_Finish_ACK:
                        case EEventID.eTower_Floor_Skip_ACK:
                            // The message box below is added even when no waiting page exists, so
                            // each tower failure produces one box whose confirm action is the
                            // ContentsGate string.
                            if ((bool)PageWaiting.obj)
                            {
                                PageWaiting.obj.received = true;
                            }
                            PageMsgBox msg_tower_fail = PageMgr.AddMsgBox();
                            msg_tower_fail.SetTitle("UI0116");
                            msg_tower_fail.SetConfirm(STR.Get(evt.m_eRetValue.ToString()), ">ContentsGate");
                            break;

                        case EEventID.eGuildRaidStart_ACK:
                            if ((bool)PageWaiting.obj)
                            {
                                PageWaiting.obj.received = true;
                            }
                            PageMsgBox msg_raid_fail = PageMgr.AddMsgBox();
                            msg_raid_fail.SetTitle("UI0116");
                            msg_raid_fail.SetConfirm(STR.Get(evt.m_eRetValue.ToString()), "init_guild_raid");
                            break;

                        case EEventID.eWorldRaidDonate_ACK:
                            if ((bool)PageWaiting.obj)
                            {
                                PageWaiting.obj.received = true;
                            }
                            // Reaching the donation cap marks the raid page's buff as maxed and
                            // closes the upgrade popup before showing a fixed message; any other
                            // code shows its own name.
                            if (evt.m_eRetValue == JError.eFRET_WORLD_RAID_DONATE_MAX)
                            {
                                if ((bool)PageRaid.obj)
                                {
                                    PageRaid.obj.SetWorldRaidBuffMax();
                                }
                                if ((bool)PageWorldRaidBuffUpgrade.obj)
                                {
                                    PageMgr.RemoveTop(PageWorldRaidBuffUpgrade.obj);
                                }
                                PageMgr.AddSystemMessage("UI1768");
                            }
                            else
                            {
                                PageMgr.AddSystemMessage(evt.m_eRetValue.ToString());
                            }
                            break;

                        case EEventID.eWorldRaidFinish_ACK:
                            if ((bool)PageWaiting.obj)
                            {
                                PageWaiting.obj.received = true;
                            }
                            // A play-time error shows a confirm box carrying the back_scene
                            // action; other errors only show their code name as a system message.
                            if (evt.m_eRetValue == JError.eFRET_WORLD_RAID_PLAY_TIME_NOT)
                            {
                                PageMsgBox msg = PageMgr.AddMsgBox();
                                msg.SetTitle("UI0116");
                                msg.SetConfirm(STR.Get(evt.m_eRetValue.ToString()), "back_scene");
                            }
                            else
                            {
                                PageMgr.AddSystemMessage(evt.m_eRetValue.ToString());
                            }
                            break;

                        case EEventID.eUnitJokerConversion_ACK:
                            // Only this one code gives feedback; any other error on joker
                            // conversion passes with no message.
                            if (evt.m_eRetValue == JError.eFRET_LOWER_JOKER_NOT_USE_EPIC)
                            {
                                PageMgr.AddSystemMessage(evt.m_eRetValue.ToString());
                            }
                            break;

                        // These three events share one path: the waiting page is released, the
                        // info and party pages are closed, and the path finder is told a packet
                        // came back.
                        case EEventID.eHeltantDefStart_ACK:
                        case EEventID.eHeltantDefFinish_ACK:
                        case EEventID.eHeltantDefMove_ACK:
                            if ((bool)PageWaiting.obj)
                            {
                                PageWaiting.obj.received = true;
                            }
                            //sender fail 나면 뜬 채로 남아있으므로 init해줌
                            if (PageHeltantDefDunInfo.obj)
                            {
                                PageMgr.RemoveTop(PageHeltantDefDunInfo.obj);
                            }

                            if (PageSetParty.obj)
                            {
                                PageMgr.RemoveTop(PageSetParty.obj);
                            }

                            HeltantDefPathFinder.ReceivePacket(true);

                            // During an auto battle of this content the error is shown briefly and
                            // the list is requested again at once; otherwise a confirm box
                            // requests it through its send_heltant_def_list action.
                            if (Info.autoBattleInfo.m_bAuto && Info.autoBattleInfo.m_eType == EContentType.eHeltantDef)
                            {
                                PageMgr.AddSystemMessage(STR.Get(evt.m_eRetValue.ToString()));
                                JNetClient.Obj.HeltantDefList_REQ();
                                
                                //혹시 컨텐츠 시작 직후 문제가 발생해서 취소해버리면 자동팝업을 죽임.
                                if (null != PageAutoBattle.obj)
                                {
                                    // The auto battle popup is replaced with a newly added one
                                    // rather than only closed.
                                    PageMgr.RemoveTop(PageAutoBattle.obj);
                                    PageMgr.Add("PopupAutoBattle");
                                }
                                
                            }
                            else
                            {
                                PageMsgBox msg = PageMgr.AddMsgBox();
                                msg.SetTitle("UI0116");
                                msg.SetConfirm(STR.Get(evt.m_eRetValue.ToString()), "send_heltant_def_list");
                            }
                            
                            break;
                        // A failed receive-all calls the mailbox page's CancelRecvAll and shows no
                        // message.
                        case EEventID.ePostListReceipt_ACK:
                            if ((bool)PagePostList.obj)
                            {
                                PagePostList.obj.CancelRecvAll();
                            }
                            break;
                        // This notification is handled here only when it carries an error code;
                        // the confirm box then carries the back_scene action.
                        case EEventID.eLogEternityForestFinish_NOT:
                            if ((bool)PageWaiting.obj)
                            {
                                PageWaiting.obj.received = true;
                            }
                            PageMsgBox msgBox = PageMgr.AddMsgBox();
                            msgBox.SetTitle("UI0116");
                            msgBox.SetConfirm(STR.Get(evt.m_eRetValue.ToString()), "back_scene");
                            break;
                        case EEventID.eAnotherUnitInfo_ACK:
                            // This case removes the waiting page outright instead of flagging it
                            // as answered.
                            if (PageWaiting.obj != null)
                            {
                                PageMgr.RemoveTop(PageWaiting.obj);
                            }
                            if (PageAnotherUnitInfo.obj != null)
                            {
                                PageMgr.RemoveTop(PageAnotherUnitInfo.obj);
                            }
                            
                            PageMgr.AddSystemMessage("UI2196");
                            break;
                        case EEventID.eRoulettePull_ACK:
                            //와우룰렛 오류메세지 뿌리고 패킷 리턴 왔음을 알려줌
                            if ((bool)PageRoulette.obj)
                            {
                                PageRoulette.obj.isError = true;
                            }
                            PageMgr.AddSystemMessage(STR.Get(evt.m_eRetValue.ToString()));
                            break;
                        case EEventID.eServerTransfer_ACK:
                            if (PageServerTransfer.obj != null)
                            {
                                PageServerTransfer.obj.ServerTransferError(evt.m_eRetValue);
                            }
                            break;
                        case JEvtSys.EEventID.eServerTransferAccountNickCreate_ACK:
                            if (PageInputNick.obj != null)
                                PageInputNick.obj.ErrorMessage(evt.m_eRetValue);
                            break;
                        case JEvtSys.EEventID.eFacebookFriend_List_ACK:
                            if (PageFriendList.obj != null)
                            {
                                PageMgr.RemoveTop(PageFriendList.obj);
                            }
                            PageMgr.AddSystemMessage(STR.Get(evt.m_eRetValue.ToString()));
                            break;
                        // Any event ID without its own case shows its code name, and an open unit
                        // info page gets sendNext set even if the failed event was unrelated to
                        // it.
                        default:
                            PageMgr.AddSystemMessage(evt.m_eRetValue.ToString());
                            if (PageUnitInfo.obj != null)
                            {
                                PageUnitInfo.obj.sendNext = true;
                            }
                            break;
                    }
                }
                return;
            }

            // Successful events go to the handler registered for the numeric event ID; the alarm
            // icons are rechecked only after a handler has run.
            EvtFun fun = GetEvtHandler((int)evt.m_eEventID);
            if (fun != null)
            {
                fun(evt);
                AlarmIcon.CheckAlarms();
                AlarmIcon.CheckAlarms_Time();
            }
            else
            {
                // An unregistered ID is logged and the event is dropped with no handler and no
                // alarm check.
                Debug.LogError("DispatchEvent Error : " + evt.m_eEventID);
                return;
            }
        }

		
        /// <summary>
        /// Write-only switch for the per-event receive log printed by Dispatch; each change is
        /// itself logged as a warning.
        /// </summary>
        public bool showEvtLog
        {
            set
            {
                m_bShowEvtLog = value;
                Debug.LogWarning("Show Network Event Log " + (value ? "On" : "Off"));
            }
        }

        /// <summary>
        /// Builds the connect endpoint from a random server: first a random key of
        /// Info._dictServers, which is also stored as the selected server UID, then a random entry
        /// in that key's list. It needs at least one key with at least one server. Example: keys
        /// gathered as {1, 2, 5} with Next(3) = 2 select key 5.
        /// </summary>
        protected void SetRandomServerSelect()
        {
            List<short> keys = new List<short>();
            foreach (KeyValuePair<short, List<Info.ServerInfo>> var in Info._dictServers)
            {
                keys.Add(var.Key);
            }

            var rnd = new System.Random();
            int remap = rnd.Next(keys.Count);

            if(remap <0 || remap >= keys.Count)
            {
                remap = 0;
            }

            Info._sSelectServerUID = keys[remap];
            
            // The server index is drawn within the chosen key's list, so a list of 4 servers gives
            // an index from 0 to 3.
            int remap2 = rnd.Next(Info._dictServers[keys[remap]].Count);
            if(remap2 < 0 || remap2 >= Info._dictServers[keys[remap]].Count)
            {
                remap2 = 0;
            }
            Info.ServerInfo server = Info._dictServers[keys[remap]][remap2];

            Debug.Log(String.Format("Connect with Bundlehelper settings. {0}:{1}", server.IP, server.Port));
            // IPAddress.Parse accepts only a literal IPv4 or IPv6 address and throws
            // FormatException for a host name, so server.IP must be numeric.
            System.Net.IPAddress address = System.Net.IPAddress.Parse(server.IP);
            m_ipEndPoint = new IPEndPoint(address, server.Port);
        }

        /// <summary>
        /// One-shot check: returns true if a send failure was recorded for this event ID and clears
        /// that record, so a second call for the same ID returns false until another failure is
        /// recorded.
        /// </summary>
        public bool CheckSendFailed(EEventID eventID)
        {
            bool result = m_setSendFailed.Contains(eventID);

            if (result)
                m_setSendFailed.Remove(eventID);

            return result;
        }
    }

    /// <summary>
    /// Binds the peer-to-peer stub's three message delegates to static handlers that pass input,
    /// actions and auto-play state to Watcher or the world; every handler returns true.
    /// </summary>
    class C2CStub
    {
        public C2C.Stub stub = new C2C.Stub();

        public C2CStub()
        {
            stub.ReportControl = new C2C.Stub.ReportControlDelegate(ReportControl);
            stub.BroadCastAction = new C2C.Stub.BroadCastActionDelegate(BroadCastAction);
            stub.BroadCastAuto = new C2C.Stub.BroadCastAutoDelegate(BroadCastAuto);
        }

        /// <summary>
        /// Applies one peer's button and angle bytes to that character through Watcher, then
        /// records the ping that peer reported.
        /// </summary>
        public static bool ReportControl(HostID nHostID, RmiContext rmiContext, long uidChar, byte btn, byte angle, byte ping)
        {
            Watcher.RecvInput(uidChar, btn, angle);
            Watcher.SetPing(uidChar, ping);
            return true;
        }

        public static bool BroadCastAction(HostID nHostID, RmiContext rmiContext, List<byte> list)
        {
            // With no RMI context the action is treated as relayed.
            Watcher.RecvAction(list, rmiContext == null ? true : rmiContext.relayed);
            return true;
        }

        /// <summary>
        /// Auto-play changes that arrive while no world is loaded are dropped, yet the handler
        /// still returns true.
        /// </summary>
        public static bool BroadCastAuto(HostID nHostID, RmiContext rmiContext, int uidAcc, bool isAuto)
        {
            if (!World.single)
                return true;

            World.single.RecvAutoState(uidAcc, isAuto);
            return true;
        }
    }

    /// <summary>
    /// Binds the server stub's eight PVP messages to this instance's handlers when the object is
    /// constructed.
    /// </summary>
    class S2CStub
    {
        public S2C.Stub stub = new S2C.Stub();
        public S2CStub()
        {
            stub.PVPMatchResult_NOT = new S2C.Stub.PVPMatchResult_NOTDelegate(PVPMatchResult_NOT);
            stub.PVPFinish_ACK = new S2C.Stub.PVPFinish_ACKDelegate(PVPFinish_ACK);
            stub.PVPAllLoadingFinish_NOT = new S2C.Stub.PVPAllLoadingFinish_NOTDelegate(PVPAllLoadingFinish_NOT);
            stub.PVPAdminChange_NOT = new S2C.Stub.PVPAdminChange_NOTDelegate(PVPAdminChange_NOT);
            stub.PVPAllUnitSelectFinish_NOT = new S2C.Stub.PVPAllUnitSelectFinish_NOTDelegate(PVPAllUnitSelectFinish_NOT);
            stub.PVPFriendFinish_ACK = new S2C.Stub.PVPFriendFinish_ACKDelegate(PVPFriendFinish_ACK);

            stub.PVPHBPause_NOT = new S2C.Stub.PVPHBPause_NOTDelegate(PVPHBPause_NOT);
            stub.PVPHBResume_NOT = new S2C.Stub.PVPHBResume_NOTDelegate(PVPHBResume_NOT);
        }

        /// <summary>
        /// Shows the P2P pause popup when a peer's heartbeat lapses, unless the popup is already
        /// open. The count passed to WaitFor is (10 - sDisconnectCnt) * 2: 3 disconnects give 14
        /// and 10 give 0, and counts above 10 give a negative value.
        /// </summary>
        protected bool PVPHBPause_NOT(HostID remote, RmiContext rmiContext, int nAccountUID, short sDBIdx, short sDisconnectCnt)
        {
            Debug.Log(String.Format("Receive Pause Msg #{0}", sDisconnectCnt));

            if (PagePauseP2P.obj != null) return true;

            // The current top page is removed before the popup is pushed, whatever that page is.
            PageMgr.RemoveTop();
            PageMgr.Add("popuppausep2p");

            // The name shown is the local nick unless the paused account is the matched opponent.
            string name = Info.jAccountInfo.m_strNick;
            if (Info.lenusMatchingInfo.m_nAccountUID == nAccountUID)
            {
                name = Info.lenusMatchingInfo.GetName();
            }

            PagePauseP2P.obj.WaitFor(name, (10 - sDisconnectCnt) * 2);

            return true;
        }

        protected bool PVPHBResume_NOT(HostID remote, RmiContext rmiContext, int nAccountUID, short sDBIdx)
        {
            Debug.Log("Receive Resume Msg");
            // A resume closes the pause popup opened by PVPHBPause_NOT.
            PageMgr.RemoveTop(PagePauseP2P.obj);

            return true;
        }

        /// <summary>
        /// Handles the matching reply. A positive remaining time means the matching window has
        /// closed: the time is stored and a message shown, and the other fields are not read.
        /// Otherwise the reply matters only while the matching page is open: a failure sets its
        /// failed text, and a success loads the admin and opponent before flagging the page
        /// complete.
        /// </summary>
        protected bool PVPMatchResult_NOT(HostID remote, RmiContext rmiContext, bool bSuccess, int nRoomUID, JEventBuff jTargetInfoBuff, int nAdminHostID, bool bBotMatch, int nRemainTimeSec, bool bAdwaysOn)
        {
            //매칭 응답이 왔다.(매칭 성공 또는 실패)
            JLog.P2P("<color='#ffff00'>[P2P] Recv match result</color>" + (bBotMatch ? " It's Bot!'" : String.Empty));
            
            if(0 < nRemainTimeSec)
            {
                //시간 다됐다!
                Info.lenusRemainOpenSec = nRemainTimeSec;
                if(PageMgr.focused == PageLenusMatching.obj) // pagewaiting이었는데 여기서 팝업 처리를 안하고 다른 요청이 왔을시 팝업하면 안되서 수정
                {
                    PageMgr.RemoveTop(); 
                }
                PageMgr.AddSystemMessage("UI0831");
                return true;
            }
            else
            {
                if (PageLenusMatching.obj == null)
                {
                    return true;
                }

                if (!bSuccess)
                {
                    PageLenusMatching.obj.failed = STR.Get("UI0470");
                    return true;
                }

                JP2PClient.Obj.SetAdminID(nAdminHostID);
                Info.isBotPVP = bBotMatch;
                // A new object is created before the buffer is read into it by reference, so no
                // field of the previous opponent carries over.
                Info.lenusMatchingInfo = new JPVPUserInfo();
                
                JP2PClient.Obj.isAllLoading = bBotMatch; //봇전이 아닌경우 우선 로딩 초기화만 시켜두고, 이후에 게스트 입장시 방장도 그 사실 인지하고 + 방장 로딩 끝나면 게스트도 인지 하도록 수정
                PageLenusPVPUserInfo.isAdwaysMatch = bAdwaysOn;
                jTargetInfoBuff.Get(ref Info.lenusMatchingInfo);

                Debug.Log(Info.lenusMatchingInfo.log);

                //완료((게스트의 경우 매칭페이지를 그대로 유지하면서 대기))
                PageLenusMatching.obj.complete_matching = true;

                Info.leaveLenusBattle = false;
                
                if (Info.JoinGF365())
                {
                    //서버에 이 유저가 가입한 gf365 정보를 보낸다.
                    JNetClient.Obj.GF365LenusFinishREQ();
                }
                VBPlugin.Obj.IgaCountingEvent("PK", 0);
            }

            return true;
        }


        /// <summary>
        /// Applies a ranked PVP result. The deltas are computed from the old cached values first.
        /// The cache, streak and remaining plays are then updated and any auto battle totals
        /// accumulated. Finally it shows either the in-world result title or a lobby refresh, and
        /// on both paths it submits the leaderboard score.
        /// </summary>
        protected bool PVPFinish_ACK(HostID remote, RmiContext rmiContext, bool bSuccess, bool bWin, byte byLeague, int nScore, int nGetScore, int nBonusScore, int nCurLenusPoint)
        {
            // Clearing the loading page's callback leaves it nothing to run once the result has
            // arrived.
            if (PageLoading.obj)
            {
                PageLoading.obj.callback_func = null;
            }
            if (PagePauseP2P.obj)
            {
                PageMgr.RemoveTop(PagePauseP2P.obj);
            }
            JP2PClient.Obj.isAllLoading = true;
            // The point gain is never negative: current 120 against cached 100 gives 20, and
            // current 90 gives 0. Both deltas must be taken before the cache is overwritten below,
            // or they would come out as zero.
            int tmpLenusPoint = Math.Max(0, (int)nCurLenusPoint - Info.jAccountInfo.m_nLenusPoint);
            // The score delta keeps its sign: cached 1500 and new 1480 give -20.
            int tmpScore = nScore - (int)Info.lenusMyRankInfo.m_nScore;

            Debug.Log("[PVP] <color='#00ff00'>Finish Recv..</color> " + (bWin ? "Win" : "Lose"));
            Info.lenusMyRankInfo.m_byLeague = byLeague;
            Info.lenusMyRankInfo.m_nScore = nScore;

            Info.jAccountInfo.m_nLenusPoint = (short)nCurLenusPoint;
            // Remaining plays drop by one but not below zero.
            Info.lenusPlayRemain = (short)Mathf.Max(0, Info.lenusPlayRemain - 1);
            if (bWin)
            {
                ++Info.lenusMyRankInfo.m_byStreakWin;
            }
            else
            {
                Info.lenusMyRankInfo.m_byStreakWin = 0;
            }

            // Only an auto run of this content records the point and score deltas and counts the
            // run.
            if (Info.autoBattleInfo.m_bAuto && Info.autoBattleInfo.m_eType == JClass.EContentType.eLenus)
            {
                Info.autoBattleInfo.SetReward(EMoneyType.eLenusPoint, tmpLenusPoint, -1);
                Info.autoBattleInfo.SetScore(EScoreType.eLenusScore, tmpScore);
                Info.autoBattleInfo.m_nCurCount ++;
            }

            if (World.single)
            {
                // A player who left the battle gets a new list request instead of the result
                // title.
                if (Info.leaveLenusBattle)
                {
                    JNetClient.Obj.LenusList_REQ();
                }
                else
                {
                    //타이틀 추가
                    PageBattleTitle title = (PageBattleTitle)PageMgr.Add("PopupBattleTitle");
                    title.AddRewardLenusScore(Info.GetCurrentLeader(), bWin ? nGetScore : -nGetScore, nBonusScore, Info.jAccountInfo.m_strNick, isMe: true);
                    Int16 uidenemy = Info.lenusMatchingInfo.m_sLeaderUnitID;
                    // The opponent's entry mirrors the score change. Its bonus is zero when the
                    // local player won and otherwise the opponent's win streak capped at 5, so a
                    // streak of 7 shows 5.
                    title.AddRewardLenusScore(uidenemy, bWin ? -nGetScore : nGetScore, bWin ? 0 : Mathf.Min(Info.lenusMatchingInfo.m_byStreakWin, 5), Info.lenusMatchingInfo.m_strNick);
                    title.SetLenusReward(bWin, tmpLenusPoint);
                    World.single.CheckLenusAchieve(bWin);
                    World.single.FinishPVP(bWin);
                }
            }
            else
            {
                // Outside a world, the user info and matching pages are closed and the lobby page
                // is refreshed.
                Debug.Log("TTTTTT");
                if (PageLenusPVPUserInfo.obj)
                {
                    PageMgr.RemoveTop(PageLenusPVPUserInfo.obj);
                }
                if (PageLenusMatching.obj)
                {
                    PageMgr.RemoveTop(PageLenusMatching.obj);
                }
                if (PageLenus.obj)
                {
                    PageLenus.obj.RefreshLenusInfo();
                }

                // An open auto battle popup is refreshed while auto mode is still on, and closed
                // otherwise.
                if (PageAutoBattle.obj)
                {
                    if (Info.autoBattleInfo.m_bAuto)
                    {
                        PageAutoBattle.obj.RefreshAutoRoutine();
                    }
                    else
                    {
                        PageMgr.RemoveTop(PageAutoBattle.obj);
                    }
                }
                
                PageMgr.AddSystemMessage("UI1055");
                ContainerSys.MusicContainer.single.Play("quantum");
			}
			//one's stack score post
			Info.SubmitScoreLeaderBoard(nScore);

            return true;
        }

        /// <summary>
        /// Sets the P2P client's all-loading flag, which PVPMatchResult_NOT left false for matches
        /// that are not bot matches.
        /// </summary>
        protected bool PVPAllLoadingFinish_NOT(HostID remote, RmiContext rmiContext)
        {
            //게스트의 로딩이 끝난다
            if (JP2PClient.Obj != null)
            {
                JP2PClient.Obj.isAllLoading = true;
            }

            Debug.Log("Recv All Loadiing from Server");
            return true;
        }

        /// <summary>
        /// Hands the admin role to the host named by the server; the message is ignored when there
        /// is no P2P client.
        /// </summary>
        protected bool PVPAdminChange_NOT(HostID remote, RmiContext rmiContext, int nAdminHostID)
        {
            //방장이 변경되었다고 본사는 알려 주었다.
            if (JP2PClient.Obj == null)
            {
                return true;
            }

            JP2PClient.Obj.ChangeHost(nAdminHostID);
            return true;
        }

        /// <summary>
        /// Reads own unit UIDs first and then enemy unit UIDs, in the order the buffer holds them.
        /// The enemy list replaces Info.listRealEnemyUnitUID, and the Clear empties the old list
        /// object for any code still holding it.
        /// </summary>
        protected bool PVPAllUnitSelectFinish_NOT(HostID remote, RmiContext rmiContext, JEventBuff jBuff)
        {
            if (JP2PClient.Obj == null)
            {
                return true;
            }

            List<long> UnitsBuff = new List<long>(), UnitsEnemyBuff = new List<long>();
            jBuff.Get(ref UnitsBuff).Get(ref UnitsEnemyBuff);

            Info.listRealEnemyUnitUID.Clear();
            Info.listRealEnemyUnitUID = UnitsEnemyBuff;

            if (PageLenusPVPUserInfo.obj)
            {
                PageLenusPVPUserInfo.obj.LenusStartCounting(UnitsBuff, UnitsEnemyBuff);
            }

            return true;
        }


        /// <summary>
        /// Unranked friend match result: the page handling matches PVPFinish_ACK, but no score,
        /// point, streak or leaderboard value changes and the title shows zero changes.
        /// </summary>
        protected bool PVPFriendFinish_ACK(HostID remote, RmiContext rmiContext, bool bSuccess, bool bWin, int nWin, int nLose)
        {
            if (PageLoading.obj)
            {
                PageLoading.obj.callback_func = null;
			}
            if (PagePauseP2P.obj)
            {
                PageMgr.RemoveTop(PagePauseP2P.obj);
            }
            
            JP2PClient.Obj.isAllLoading = true;
            Debug.Log("[PVP] <color='#00ff00'>Finish Recv..</color> " + (bWin ? "Win" : "Lose"));

            if (World.single)
            {
                if (Info.leaveLenusBattle)
                {
                    JNetClient.Obj.LenusList_REQ();
                }
                else
                {
					//타이틀 추가
					PageBattleTitle title = (PageBattleTitle)PageMgr.Add("PopupBattleTitle");
					title.AddRewardLenusScore(Info.GetCurrentLeader(), 0, 0, Info.jAccountInfo.m_strNick, isMe: true);
					Int16 uidenemy = Info.lenusMatchingInfo.m_sLeaderUnitID;
					title.AddRewardLenusScore(uidenemy, 0, 0, Info.lenusMatchingInfo.m_strNick);

					title.SetLenusReward(bWin, 0, true);
					World.single.FinishPVP(bWin);
				}
            }
            else
            {
                // Outside a world, every page above the root is removed with one RemoveTop(true)
                // per pass until only the root remains.
                while (!PageMgr.onlyRootPage)
                {
                    PageMgr.RemoveTop(true);
                }
                if (PageLenus.obj)
                {
                    PageLenus.obj.RefreshLenusInfo();
                }
                PageMgr.AddSystemMessage("UI1055");
                ContainerSys.MusicContainer.single.Play("quantum");
			}
			return true;
        }
    }

    /// <summary>
    /// Receives the connection and P2P group callbacks of one NetClient and tracks connect state in
    /// two flags; the constructor registers all four handlers on the client.
    /// </summary>
    public class ClientEventSink
    {
        public NetClient m_Client = null;
        public C2C.Proxy m_C2CProxy;

        public bool m_IsConnectWaiting;
        public bool m_IsConnected;

        /// <summary>
        /// Host ID of the P2P admin. It stays 0 until assigned, and IsAdmin is true only when the
        /// local host ID equals it.
        /// </summary>
        public HostID idAdmin = 0;

        public ClientEventSink(NetClient Client)
        {
            m_Client = Client;
            m_Client.JoinServerCompleteHandler = new NetClient.JoinServerCompleteDelegate(this.OnJoinServerComplete);
            m_Client.LeaveServerHandler = new NetClient.LeaveServerDelegate(this.OnLeaveServer);
            m_Client.P2PMemberJoinHandler = new NetClient.P2PMemberJoinDelegate(this.OnP2PMemberJoin);
            m_Client.P2PMemberLeaveHandler = new NetClient.P2PMemberLeaveDelegate(this.OnP2PMemberLeave);
        }

        public bool IsConnectWating()
        {
            return m_IsConnectWaiting;
        }

        public bool IsConnected()
        {
            return m_IsConnected;
        }

        public bool IsAdmin()
        {
            return idAdmin == m_Client.GetLocalHostID();
        }

        // 서버에 접속 시도 한 후 그 결과가 서버로부터 도착한 경우 이 핸들러가 다른 쓰레드에 의해 호출된다.
        //
        // 주의: 이 핸들러 안에서 긴 처리 (DB접근 등 암튼 몇 십ms가 걸릴 만한 것들 다)를 해서는 안된다.
        // 서버로부터 패킷을 받아 처리하는 Net client의 I/O스레드는 프레임 동기화 구간을 제외할 경우 모든 핸들러에서 처리하므로 
        // 이 핸들러가 다른 핸들러의 처리를 막지 않도록 주의해서 작성해야 한다.
        // 특히 패킷을 받아 처리를 하는 부분도 있는 만큼, 이 핸들러에서 오래 시간이 걸리는 처리를
        // 하는 경우 패킷의 올바른 처리나 랙에 영향을 줄 수 있다.
        public virtual void OnJoinServerComplete(ErrorInfo info, ByteArray replyFromServer)
        {
            // The waiting flag is cleared on both success and failure, before the result is
            // checked.
            m_IsConnectWaiting = false;

            // An error type of zero is the success case; any other value is logged with its detail
            // type.
            if (info.errorType == 0)
            {
                JLog.P2P(String.Concat("[P2P] Succeed to connet server. My HostID = "
                            , this.m_Client.GetLocalHostID()));
                m_IsConnected = true;
            }
            else
            {
                //69. 룸에 들어가는걸 실패하면(아무도 없었던 경우) 룸이 파괴되었으나 해당 정보가 느림.
                JLog.FATAL("[P2P] Failed to connect server.\n" + info.errorType + " / " + info.detailType);
                if (PageMgr.obj != null)
                {
                    // If the matching page is open, the top page is removed before the failure box
                    // is shown.
                    if (PageLenusMatching.obj != null)
                    {
                        PageMgr.RemoveTop();
                    }
                    PageMsgBox msg = PageMgr.AddMsgBox();
                    msg.SetConfirm("UI0418");
                    msg.SetBtnYes("UI0848");
                }
            }
        }

        // 서버와의 접속이 끊어졌을 때 호출되는 핸들러.
        //
        // 주의: 이 핸들러 안에서 긴 처리 (DB접근 등 암튼 몇 십ms가 걸릴 만한 것들 다)를 해서는 안된다.
        // 서버로부터 패킷을 받아 처리하는 Net client의 I/O스레드는 프레임 동기화 구간을 제외할 경우 모든 핸들러에서 처리하므로 
        // 이 핸들러가 다른 핸들러의 처리를 막지 않도록 주의해서 작성해야 한다.
        // 특히 패킷을 받아 처리를 하는 부분도 있는 만큼, 이 핸들러에서 오래 시간이 걸리는 처리를
        // 하는 경우 패킷의 올바른 처리나 랙에 영향을 줄 수 있다.
        public virtual void OnLeaveServer(ErrorInfo errorInfo)
        {
            JLog.P2P("[P2P] Leave Server");
            // Both flags are reset so IsConnected and IsConnectWating report false after a
            // disconnect.
            m_IsConnected = false;
            m_IsConnectWaiting = false;
        }

        //그룹 참가에 따른 이벤트 핸들러
        public void OnP2PMemberJoin(HostID memberHostID, HostID groupHostID, int memberCount, ByteArray customField)
        {
            //길드 임시 방장에 따른 join, leave
            JLog.P2P("[P2P] <color='#ffffff'>Member(" + memberHostID.ToString() + ") enters</color> this group("
                                                + groupHostID.ToString() + ")\n" + memberCount
                                                + " of member(s) exists..");
            //본사가 Sttub & sink 관리가 귀찬차나서, ClientEventSink를 Override한 Class를 따로 적용했으므로
            //Override된 대상이 길드 클래스인지를 체크할 수 있게 추가.
            if (this.GetType() == typeof(GuildClientEventSink))
            {
                // The exact runtime type chooses which singleton client receives the member. A
                // subclass of the guild or boss sink falls through to JP2PClient, because the test
                // is type equality rather than inheritance.
                JGuildClient.Obj.AddP2PGroupMemeber(memberHostID);
            }
            else if (this.GetType() == typeof(BossClientEventSink))
            {
                JBossClient.Obj.AddP2PGroupMemeber(memberHostID);
            }
            else
            {
                JP2PClient.Obj.AddP2PGroupMemeber(memberHostID);
            }
        }

        public void OnP2PMemberLeave(HostID memberHostID, HostID groupHostID, int memberCount)
        {
            JLog.P2P("[P2P] <color='#ffffff'>Member(" + memberHostID.ToString() + ") leaves</color> this group("
                                                + groupHostID.ToString() + ")\n" + memberCount
                                                + " of member(s) left..");

            //길드 임시 방장에 따른 join, leave
            if (this.GetType() == typeof(GuildClientEventSink))
            {
                // Uses the same exact-type routing as OnP2PMemberJoin, so a member is removed from
                // the same client it was added to.
                JGuildClient.Obj.RemoveP2PGroupMemeber(memberHostID);
            }
            else if (this.GetType() == typeof(BossClientEventSink))
            {
                JBossClient.Obj.RemoveP2PGroupMemeber(memberHostID);
            }
            else
            {
                JP2PClient.Obj.RemoveP2PGroupMemeber(memberHostID);
            }
        }
    }
}
