/*
 * Runs the boss-raid network session as one lazily created shared instance on top of JP2PClient.
 * _SetEventSink builds the server proxy, the peer proxy and the event sink, and attaches them with
 * the server and peer stubs to m_jClient. The C2S methods check the connection and the server
 * proxy, then send a secure reliable message to the server using state read from Info and
 * PageRaid. The C2C part tracks which peer is host, hands AI control between host and guests, and
 * relays control, action and auto-mode messages to the other group members.
 */
using UnityEngine;
using System.Collections.Generic;
using Nettention.Proud;
using JEvtSys;
using JClass;
using JCommon;

namespace FenviDex
{
    public class JBossClient : JP2PClient
    {
        /// <summary>
        /// Sends client-to-server boss messages; it stays null until _SetEventSink runs, and the
        /// C2S methods treat null as not ready.
        /// </summary>
        private BossC2S.Proxy m_jBossC2Sproxy;
        /// <summary>
        /// Peer-to-peer proxy; _ReportControl, _BroadCastAction and BroadCastAuto use it without a
        /// null check, so _SetEventSink must have run first.
        /// </summary>
        private BossC2C.Proxy m_jBossC2Cproxy;

        #region Singleton

        private static JBossClient m_jInstance = null;
        /// <summary>
        /// Creates the instance on first read; after Clear, the next read builds a fresh one.
        /// </summary>
        public static JBossClient Obj
        {
            get
            {
                if (null == m_jInstance)
                {
                    m_jInstance = new JBossClient();
                }
                return m_jInstance;
            }
        }
        /// <summary>
        /// Shuts the current instance down before dropping it, so the old connection ends; does
        /// nothing if no instance was created.
        /// </summary>
        public static void Clear()
        {
            if (null == m_jInstance)
                return;

            m_jInstance.Shutdown();
            m_jInstance = null;
        }
        public JBossClient()
        {
            // Sets the address and port fields that the base class keeps for this client.
            m_strIP = "203.0.113.10";
            m_usPort = 10257;
        }
        #endregion

        #region Setter
        protected override void _SetEventSink()
        {
			// The sink is built from m_jClient and the proxies are attached to it, so m_jClient
			// must already exist when this runs.
			m_jBossC2Sproxy = new BossC2S.Proxy();
			m_jBossC2Cproxy = new BossC2C.Proxy();

            m_jEventSink = new BossClientEventSink(m_jClient);
			m_jClient.AttachProxy(m_jBossC2Sproxy);
			m_jClient.AttachProxy(m_jBossC2Cproxy);

            m_jClient.AttachStub(new BossS2CStub().stub);
            m_jClient.AttachStub(new BossC2CStub().stub);
        }
        #endregion

        #region P2PEvent
        #region OverrideEvent From JP2PClient
        public override void AddP2PGroupMemeber(HostID nHostID)
        {
            // The base call runs first so m_listMember.Count already reflects the change when
            // copied; the matching page is updated only while it exists.
            base.AddP2PGroupMemeber(nHostID);
            if (PageRaidMatching.obj != null)
            {
                PageRaidMatching.obj.curPartyNum = m_listMember.Count;
            }
        }
        public override void RemoveP2PGroupMemeber(HostID nHostID)
        {
            base.RemoveP2PGroupMemeber(nHostID);
            if (PageRaidMatching.obj != null)
            {
                PageRaidMatching.obj.curPartyNum = m_listMember.Count;
            }
        }
        #endregion OverrideEvent from JP2PClient
		#endregion P2PEvent

		#region C2S
		public bool BossLeave_NOT()
		{
			// Returns true rather than false when there is no connection or proxy, so callers
			// treat leaving as done when there is no session.
			if (!IsConnected()) return true;
			if (null == m_jBossC2Sproxy) return true;

			return m_jBossC2Sproxy.BossLeave_NOT(HostID.HostID_Server, RmiContext.SecureReliableSend);
		}
        public bool BossMatchStart_REQ( short sBossLv, string strNickTitle, List<long> listUnitUID, bool isGuild)
        {
			if (!IsConnected()) return false;
            if (null == m_jBossC2Sproxy) return false;

            JEventBuff jParam = new JEventBuff();
            // The unit UID list and the guild flag go into one buffer in that order; server and
            // account values come from Info, with the auth code narrowed to short.
            jParam.Put(listUnitUID).Put(isGuild);
            
            return m_jBossC2Sproxy.BossMatchStart_REQ(HostID.HostID_Server, RmiContext.SecureReliableSend, Info._sSelectServerUID ,Info.jAccountInfo.m_nAccountUID, (short)(Info.jAccountInfo.m_sAuthCode), sBossLv, strNickTitle, jParam);
        }
		public bool BossRaidStart_REQ(int nRoomUID )
		{
            JLog.WHITE("BossRaidStart_REQ sRaidID: " + PageRaid.playRaidID.ToString());
			if (!IsConnected()) return false;
			if (null == m_jBossC2Sproxy) return false;
			
			return m_jBossC2Sproxy.BossRaidStart_REQ(HostID.HostID_Server, RmiContext.SecureReliableSend, nRoomUID, PageRaid.playRaidID );
		}

		public bool BossRaidFinish_REQ(bool bSuccess 
			, float fElapsedSecond 
			, List<JClass.JBossUserDmgInfo> listInfo
			)
		{
            // Builds the state log before any early return, so every call is logged even when
            // nothing is sent.
            string strDevice = "isConnected: "+IsConnected().ToString() +
                "\nAdmin: "+(m_jEventSink != null ? m_jEventSink.IsAdmin().ToString() : "null") +
                "\nBattleTitle: "+(PageBattleTitle.obj!=null).ToString() ;
            JLog.WHITE("BossRaidFinish_REQ\n" + strDevice );
            
            /// 배틀타이틀 넘어가면서 오류 발생
            if (PageBattleTitle.obj)
			{
                return true;
			}

			if (!IsConnected()) return false;
			if (null == m_jBossC2Sproxy) return false;
			// Only the admin peer reports the result; other peers return true without sending.
			if (!m_jEventSink.IsAdmin()) return true;
			
			JEventBuff jParam = new JEventBuff();
			// Room and raid IDs are read from PageRaid rather than passed in.
			jParam.Put(listInfo) ;
			
			return m_jBossC2Sproxy.BossRaidFinish_REQ( HostID.HostID_Server, RmiContext.SecureReliableSend
			                                          , PageRaid.roomUID, PageRaid.playRaidID, bSuccess, fElapsedSecond, jParam);
		}

		public bool BossRaidRevial_REQ()
		{
			if (!IsConnected()) return false;
			if (null == m_jBossC2Sproxy) return false;
			
			return m_jBossC2Sproxy.BossRaidRevial_REQ( HostID.HostID_Server, RmiContext.SecureReliableSend );
		}


		public override bool LoadingFinish()
		{

			if (!IsConnected()) return false;
			if (null == m_jBossC2Sproxy) return false;

			return m_jBossC2Sproxy.BossLoadingFinish_NOT(HostID.HostID_Server, RmiContext.SecureReliableSend);
		}


		//본인의 죽음
		public bool BossRaidDie_NOT()
		{
			// Unlike the server calls above it, this one also requires the event sink to exist.
			if (m_jEventSink == null)									return false ;
			if (!IsConnected()) return false;
			if (null == m_jBossC2Sproxy) return false;
			
			return m_jBossC2Sproxy.BossRaidDie_NOT(HostID.HostID_Server, RmiContext.SecureReliableSend);
		}
        public bool BossRaidFPS_NOT(float fFPS)
        {
            if (m_jEventSink == null) return false;
            if (!IsConnected()) return false;
            if (null == m_jBossC2Sproxy) return false;

            return m_jBossC2Sproxy.BossRaidFPS_NOT(HostID.HostID_Server, RmiContext.SecureReliableSend, fFPS);
        }


		public override bool HeartBeat_NOT ()
		{
			if (m_jEventSink == null) return false;
			if (!IsConnected()) return false;
			if (null == m_jBossC2Sproxy) return false;
			
			return m_jBossC2Sproxy.HeartBeat_NOT (HostID.HostID_Server, RmiContext.SecureReliableSend);
		}
		#endregion C2S


        #region C2C
        public override void ChangeHost(int idHost)
        {
            // A repeated notice naming the current host does nothing, so AI control is not toggled
            // twice.
            if (GetAdminID() == idHost) return;

            SetAdminID(idHost);
            bool isHost = IsAdmin();
            Watcher.isHost = isHost;

            // Runs only when a world exists with at least one enemy: a new host toggles the first
            // enemy if it is AI-controlled, while a guest toggles every non-null AI-controlled
            // character in dicCharUID.
            if (World.single && World.single.listEnemy.Count > 0)
            {
                if (isHost)
                {
                    if (World.single.listEnemy[0].control_by == UnitBattle.ControlBy.AI)
                        World.single.listEnemy[0].ToggleAuto();
                }
                else
                {
                    foreach (var battle in World.single.dicCharUID.Values)
                    {
                        if (battle == null) continue;

                        if (battle.control_by == UnitBattle.ControlBy.AI)
                            battle.ToggleAuto();
                    }
                }
            }

            string dd = "<color='#ff00ff'>I'm Host = " + isHost.ToString() + "</color>";
            JLog.WHITE(dd);
        }
        
        /// <summary>
        /// Routes the base class's control and action sends through the boss peer proxy.
        /// </summary>
        protected override bool _ReportControl(HostID nHostID, RmiContext rc, long uidChar, byte btn, byte angle, byte ping)
        {
            return m_jBossC2Cproxy.ReportControl(nHostID, rc, uidChar, btn, angle, ping);
        }
        protected override bool _BroadCastAction(HostID[] remotes, RmiContext rc, List<byte> list)
        {
            return m_jBossC2Cproxy.BroadCastAction(remotes, rc, list);
        }
        
        public bool BroadCastAuto(int uidAcc, bool isAuto)
        {
            if (m_jEventSink == null) return false;
            List<HostID> listRemote = new List<Nettention.Proud.HostID>();
            // Example: members [A, local, B] give remotes [A, B]; if the local host is the only
            // member, nothing is sent and true is returned.
            for (int i = 0; i < m_listMember.Count; ++i)
            {
                HostID host = m_listMember[i];
                if (host == m_jClient.GetLocalHostID()) continue;
                listRemote.Add(host);
            }

            if (listRemote.Count == 0) return true;
            // Uses plain reliable delivery, unlike the secure sends to the server; on failure the
            // number of targets is logged.
            if (!m_jBossC2Cproxy.BroadCastAuto(listRemote.ToArray(), RmiContext.ReliableSend, uidAcc, isAuto))
            {
                JLog.FATAL("[P2P] BroadCastAuto to others(" + listRemote.Count + ")");
                return false;
            }
            return true;
        }
        #endregion C2C
    }
}
