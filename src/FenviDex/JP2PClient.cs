namespace FenviDex
{
    using JEvtSys;
    using Nettention.Proud;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// PVP (Lenus) client of the P2P server and the base of the guild-war and boss clients: it owns
    /// the network client, the event sink, the P2P member list and the host (admin) of the group.
    /// Requests to the server go through the C2S proxy, peer messages through the C2C proxy;
    /// JGuildClient and JBossClient swap in their own proxies by overriding the protected hooks.
    /// </summary>
    public class JP2PClient
    {
        /// <summary>
        /// Ping reported when nothing was measured (not connected); also the cap of GetPing.
        /// </summary>
        public const byte MAX_PING_MS = byte.MaxValue;

        /// <summary>
        /// Seconds (unscaled) between two HeartBeat_NOT sends while connected.
        /// </summary>
        public const float HEARTBEAT_GAP = 1f;

        protected NetClient m_jClient = null;
        protected ClientEventSink m_jEventSink = null;

        protected string m_strIP = "203.0.113.10";
        protected ushort m_usPort = 10255;

        /// <summary>
        /// Host IDs of the P2P group members, the local host included.
        /// </summary>
        public List<HostID> m_listMember = new List<HostID>();

        /// <summary>
        /// Set when the server reports that every member finished loading (or at once for a bot
        /// match); World waits on it before the battle starts.
        /// </summary>
        public bool isAllLoading = false;

        private C2S.Proxy m_jC2Sproxy = null;
        private C2C.Proxy m_jC2Cproxy = null;

        private float m_fTimeToHeartBeat = 0f;

        #region Singleton
        private static JP2PClient m_jInstance = null;
        public static JP2PClient Obj
        {
            get
            {
                if (m_jInstance == null)
                    m_jInstance = new JP2PClient();

                return m_jInstance;
            }
        }

        /// <summary>
        /// Shuts the connection down before dropping the instance; the next access to Obj builds a
        /// fresh client.
        /// </summary>
        public static void Clear()
        {
            if (m_jInstance == null)
                return;

            m_jInstance.Shutdown();
            m_jInstance = null;
        }
        #endregion

        #region Connection
        /// <summary>
        /// Attaches the PVP proxies and stubs to m_jClient and builds the event sink. Derived
        /// clients attach their own instead.
        /// </summary>
        protected virtual void _SetEventSink()
        {
            m_jC2Sproxy = new C2S.Proxy();
            m_jC2Cproxy = new C2C.Proxy();
            m_jEventSink = new ClientEventSink(m_jClient);

            m_jClient.AttachProxy(m_jC2Sproxy);
            m_jClient.AttachProxy(m_jC2Cproxy);
            m_jClient.AttachStub(new S2CStub().stub);
            m_jClient.AttachStub(new C2CStub().stub);
        }

        /// <summary>
        /// Starts connecting with a new network client. The address comes from the server list's
        /// DBList entry of the selected server when there is one. The result arrives later in the
        /// event sink (OnJoinServerComplete); while a connect is pending or the link is up, this
        /// does nothing and returns true.
        /// </summary>
        public bool Connect()
        {
            if (m_jEventSink != null && (m_jEventSink.IsConnected() || m_jEventSink.IsConnectWating()))
                return true;

            Shutdown();

            Info.DBInfo db;
            if (Info._dictDBInfo.TryGetValue(Info._sSelectServerUID, out db))
            {
                if (this is JGuildClient) { m_strIP = db.GWIP; m_usPort = db.GWPort; }
                else if (this is JBossClient) { m_strIP = db.BossIP; m_usPort = db.BossPort; }
                else { m_strIP = db.PVPIP; m_usPort = db.PVPPort; }
            }

            m_jClient = new NetClient();
            m_listMember.Clear();
            _SetEventSink();

            NetConnectionParam param = new NetConnectionParam();
            param.serverIP = m_strIP;
            param.serverPort = m_usPort;
            param.protocolVersion = new Nettention.Proud.Guid(JP2P.Vars.m_Version);

            m_jEventSink.m_IsConnectWaiting = true;
            JLog.P2P("[P2P] Connect " + m_strIP + ":" + m_usPort);
            if (m_jClient.Connect(param) == false)
            {
                m_jEventSink.m_IsConnectWaiting = false;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Pumps the network client (received messages and sink events run here, on the caller's
        /// thread) and sends the heartbeat every HEARTBEAT_GAP seconds while connected.
        /// </summary>
        public void FrameMove()
        {
            if (m_jClient == null)
                return;

            m_jClient.FrameMove();

            if (IsConnected() && Time.unscaledTime >= m_fTimeToHeartBeat)
            {
                m_fTimeToHeartBeat = Time.unscaledTime + HEARTBEAT_GAP;
                HeartBeat_NOT();
            }
        }

        public bool IsConnected()
        {
            if (m_jEventSink == null)
                return false;

            return m_jEventSink.IsConnected();
        }

        /// <summary>
        /// Closes the connection at once: IsConnected is false right after the call and the member
        /// list is emptied.
        /// </summary>
        public void Shutdown()
        {
            if (m_jClient != null)
                m_jClient.Disconnect();

            if (m_jEventSink != null)
            {
                m_jEventSink.m_IsConnected = false;
                m_jEventSink.m_IsConnectWaiting = false;
            }
            m_listMember.Clear();
        }

        /// <summary>
        /// Ping to the server in milliseconds, MAX_PING_MS when unknown or larger.
        /// </summary>
        public byte GetPing()
        {
            if (!IsConnected())
                return MAX_PING_MS;

            int ms = m_jClient.GetLastUnreliablePingMs(HostID.HostID_Server);
            if (ms < 0 || ms > MAX_PING_MS)
                return MAX_PING_MS;

            return (byte)ms;
        }
        #endregion

        #region Host
        public bool IsAdmin()
        {
            if (m_jEventSink == null)
                return false;

            return m_jEventSink.IsAdmin();
        }

        public void SetAdminID(int idAdmin)
        {
            if (m_jEventSink == null)
                return;

            m_jEventSink.idAdmin = (HostID)idAdmin;
        }

        public int GetAdminID()
        {
            if (m_jEventSink == null)
                return 0;

            return (int)m_jEventSink.idAdmin;
        }

        /// <summary>
        /// The server named a new host: the admin ID and Watcher.isHost follow it. Repeated notices
        /// for the same host are ignored.
        /// </summary>
        public virtual void ChangeHost(int idHost)
        {
            if (GetAdminID() == idHost) return;

            SetAdminID(idHost);
            Watcher.isHost = IsAdmin();
            JLog.P2P("[P2P] Host changed, I'm Host = " + Watcher.isHost.ToString());
        }
        #endregion

        #region P2P group
        public virtual void AddP2PGroupMemeber(HostID nHostID)
        {
            if (!m_listMember.Contains(nHostID))
                m_listMember.Add(nHostID);
        }

        public virtual void RemoveP2PGroupMemeber(HostID nHostID)
        {
            m_listMember.Remove(nHostID);
        }

        /// <summary>
        /// Every member except the local host.
        /// </summary>
        protected HostID[] _GetOthers()
        {
            List<HostID> listRemote = new List<HostID>();
            for (int i = 0; i < m_listMember.Count; ++i)
            {
                if (m_listMember[i] == m_jClient.GetLocalHostID()) continue;
                listRemote.Add(m_listMember[i]);
            }
            return listRemote.ToArray();
        }
        #endregion

        #region C2S
        public virtual bool LoadingFinish()
        {
            if (!IsConnected() || m_jC2Sproxy == null) return false;

            return m_jC2Sproxy.PVPLoadingFinish_NOT(HostID.HostID_Server, RmiContext.ReliableSend);
        }

        public virtual bool HeartBeat_NOT()
        {
            if (m_jEventSink == null) return false;
            if (!IsConnected() || m_jC2Sproxy == null) return false;

            return m_jC2Sproxy.HeartBeat_NOT(HostID.HostID_Server, RmiContext.ReliableSend);
        }

        /// <summary>
        /// Buffer layout: DB index, account UID, auth code, unit UIDs, high-ping flag.
        /// </summary>
        public bool PVPMatchStart(List<long> listUnitUID, bool isHighPing)
        {
            if (!IsConnected() || m_jC2Sproxy == null) return false;

            JEventBuff jBuff = new JEventBuff();
            jBuff.Put(Info._sSelectServerUID).Put(Info.jAccountInfo.m_nAccountUID).Put((short)Info.jAccountInfo.m_sAuthCode).Put(listUnitUID).Put(isHighPing);
            return m_jC2Sproxy.PVPMatchStart(HostID.HostID_Server, RmiContext.SecureReliableSend, jBuff);
        }

        /// <summary>
        /// Buffer layout: DB index, account UID, auth code, unit UIDs, friendly code.
        /// </summary>
        public bool PVPFriendMatchStart(List<long> listUnitUID, string strCode)
        {
            if (!IsConnected() || m_jC2Sproxy == null) return false;

            JEventBuff jBuff = new JEventBuff();
            jBuff.Put(Info._sSelectServerUID).Put(Info.jAccountInfo.m_nAccountUID).Put((short)Info.jAccountInfo.m_sAuthCode).Put(listUnitUID).Put(strCode);
            return m_jC2Sproxy.PVPFriendMatchStart_NOT(HostID.HostID_Server, RmiContext.SecureReliableSend, jBuff);
        }

        /// <summary>
        /// Buffer layout: the chosen unit UIDs.
        /// </summary>
        public bool PVPUnitSelect(List<long> listUnitUID)
        {
            if (!IsConnected() || m_jC2Sproxy == null) return false;

            JEventBuff jBuff = new JEventBuff();
            jBuff.Put(listUnitUID);
            return m_jC2Sproxy.PVPUnitSelect_NOT(HostID.HostID_Server, RmiContext.ReliableSend, jBuff);
        }

        /// <summary>
        /// Reported by the losing side of a match between players.
        /// </summary>
        public bool PVPFinish(int replayPoint, List<byte> listReplay)
        {
            if (!IsConnected() || m_jC2Sproxy == null) return false;

            return m_jC2Sproxy.PVPFinish_REQ(HostID.HostID_Server, RmiContext.ReliableSend, false, replayPoint, listReplay);
        }

        /// <summary>
        /// Buffer layout: the hero unit UIDs, then the bot opponent's record.
        /// </summary>
        public bool PVPBotFinish(bool bWin, int replayPoint, List<long> listHeroesUID, JClass.JLenusRecordUser jRecUser, List<byte> listReplay)
        {
            if (!IsConnected() || m_jC2Sproxy == null) return false;

            JEventBuff jBuff = new JEventBuff();
            jBuff.Put(listHeroesUID).Put(jRecUser);
            return m_jC2Sproxy.PVPBotFinish_REQ(HostID.HostID_Server, RmiContext.ReliableSend, bWin, replayPoint, listReplay, jBuff);
        }

        public bool PVP_TestJoin()
        {
            if (!IsConnected() || m_jC2Sproxy == null) return false;

            return m_jC2Sproxy.PVP_TestJoin(HostID.HostID_Server, RmiContext.ReliableSend);
        }

        /// <summary>
        /// Asks the server to hand the host role to the other player (sent by a host resuming from
        /// pause).
        /// </summary>
        public bool HostChange()
        {
            if (!IsConnected() || m_jC2Sproxy == null) return false;

            return m_jC2Sproxy.P2P_PVP_Host_Change_NOT(HostID.HostID_Server, RmiContext.ReliableSend);
        }
        #endregion

        #region C2C
        protected virtual bool _ReportControl(HostID nHostID, RmiContext rc, long uidChar, byte btn, byte angle, byte ping)
        {
            return m_jC2Cproxy.ReportControl(nHostID, rc, uidChar, btn, angle, ping);
        }

        protected virtual bool _BroadCastAction(HostID[] remotes, RmiContext rc, List<byte> list)
        {
            return m_jC2Cproxy.BroadCastAction(remotes, rc, list);
        }

        /// <summary>
        /// Sends the local input to the host.
        /// </summary>
        public bool ReportControl(long uidChar, byte btn, byte angle, byte ping, bool reliable)
        {
            if (m_jEventSink == null) return false;

            return _ReportControl(m_jEventSink.idAdmin, reliable ? RmiContext.ReliableSend : RmiContext.UnreliableSend, uidChar, btn, angle, ping);
        }

        /// <summary>
        /// Sends an action buffer to every other member. With assurance a second copy goes out
        /// unreliably with the action code (first ushort) raised by 5: Watcher.RecvAction keeps the
        /// first copy of a send ID to arrive and maps both codes to the same kind.
        /// </summary>
        public bool BroadCastAction2(List<byte> list, bool reliable, bool assurance)
        {
            if (m_jEventSink == null) return false;

            HostID[] remotes = _GetOthers();
            if (remotes.Length == 0) return true;

            bool ret = _BroadCastAction(remotes, reliable ? RmiContext.ReliableSend : RmiContext.UnreliableSend, list);
            if (assurance && list.Count >= 2)
            {
                List<byte> copy = new List<byte>(list);
                ushort code = (ushort)(copy[0] | (copy[1] << 8));
                code += 5;
                copy[0] = (byte)(code & 0xff);
                copy[1] = (byte)(code >> 8);
                _BroadCastAction(remotes, RmiContext.UnreliableSend, copy);
            }
            return ret;
        }

        /// <summary>
        /// Sends the auto-play state to every other member; with nobody else it counts as success.
        /// </summary>
        public bool BroadCastAuto(int uidAcc, bool isAuto)
        {
            if (m_jEventSink == null) return false;

            HostID[] remotes = _GetOthers();
            if (remotes.Length == 0) return true;

            if (!m_jC2Cproxy.BroadCastAuto(remotes, RmiContext.ReliableSend, uidAcc, isAuto))
            {
                JLog.FATAL("[P2P] BroadCastAuto to others(" + remotes.Length + ")");
                return false;
            }
            return true;
        }
        #endregion
    }
}
