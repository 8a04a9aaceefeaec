/*
 * Runs the guild-war client as a lazily created singleton on top of JP2PClient. The constructor
 * only sets the server address and port. _SetEventSink builds the server-bound and peer-to-peer
 * proxies and the event sink, and attaches them with the matching stubs to m_jClient. Most request
 * methods forward their arguments to the server proxy addressed to HostID_Server. Some pass values
 * directly, and others first pack them into a JEventBuff in call order. The peer proxy carries
 * control reports, action broadcasts and auto-mode broadcasts to other members.
 */
namespace FenviDex
{
    using JEvtSys;
    using JRmiSet;
    using Nettention.Proud;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class JGuildClient : JP2PClient
    {
        /// <summary>
        /// Server-bound proxy, null until _SetEventSink runs; the request methods other than
        /// HeartBeat_NOT call it without a null check, so that setup must come first.
        /// </summary>
        private GuildC2S.Proxy m_jGuildC2Sproxy = null;
        /// <summary>
        /// Peer proxy used by _ReportControl, _BroadCastAction and BroadCastAuto.
        /// </summary>
        private GuildC2C.Proxy m_jGuildC2Cproxy = null;

        public JGuildClient()
        {
            m_strIP = "203.0.113.10";
            m_usPort = 10256;
        }

        #region Singleton
        private static JGuildClient m_jInstance = null;
        /// <summary>
        /// The instance is built on the first read; after Clear, the next read builds a fresh one
        /// whose proxies are again null until setup.
        /// </summary>
        public static JGuildClient Obj
        {
            get
            {
                if (m_jInstance == null)
                    m_jInstance = new JGuildClient();

                return m_jInstance;
            }
        }

        /// <summary>
        /// Shuts the instance down before dropping the reference; with no instance it does nothing.
        /// </summary>
        public static void Clear()
        {
            if (m_jInstance == null)
                return;
            m_jInstance.Shutdown();
            m_jInstance = null;
        }
        #endregion

        /// <summary>
        /// m_jClient must already exist here, since it is handed to the sink and receives both
        /// proxies and both stubs.
        /// </summary>
        protected override void _SetEventSink()
        {
            m_jGuildC2Sproxy = new GuildC2S.Proxy();
            m_jGuildC2Cproxy = new GuildC2C.Proxy();
            m_jEventSink = new GuildClientEventSink(m_jClient);

            m_jClient.AttachProxy(m_jGuildC2Sproxy);
            m_jClient.AttachProxy(m_jGuildC2Cproxy);
            m_jClient.AttachStub(new GuildS2CStub().stub);
            m_jClient.AttachStub(new GuildC2CStub().stub);
        }

        public bool GWarLogin_REQ(short sDBIdx)
        {
            // The account UID and auth code are read from Info.jAccountInfo at call time, so that
            // data must be filled before login.
            return m_jGuildC2Sproxy.GWarLogin_REQ(HostID.HostID_Server, RmiContext.SecureReliableSend, Info.jAccountInfo.m_nAccountUID, (short)Info.jAccountInfo.m_sAuthCode, sDBIdx);
        }

        public bool GWarMatchApply_REQ(byte byMatchHour, byte byMatchMinute)
        {
            // The match time travels as separate hour and minute bytes.
            return m_jGuildC2Sproxy.GWarMatchApply_REQ(HostID.HostID_Server, RmiContext.SecureReliableSend, byMatchHour, byMatchMinute);
        }
        public bool GWarBuffDonate_REQ(byte byBuffIdx, int nGWarDonate, bool bIsGuildPoint)
        {
            return m_jGuildC2Sproxy.GWarBuffDonate_REQ(HostID.HostID_Server, RmiContext.SecureReliableSend, byBuffIdx, nGWarDonate, bIsGuildPoint);
        }

        public bool GWarMatchCancel_REQ()
        {
            return m_jGuildC2Sproxy.GWarMatchCancel_REQ(HostID.HostID_Server, RmiContext.SecureReliableSend);
        }

        public bool GWarBattleJoin_REQ()
        {
            return m_jGuildC2Sproxy.GWarBattleJoin_REQ(HostID.HostID_Server, RmiContext.SecureReliableSend);
        }
        public bool GWarBattleLeave_REQ()
        {
            return m_jGuildC2Sproxy.GWarBattleLeave_REQ(HostID.HostID_Server, RmiContext.SecureReliableSend);
        }

        public bool GWarBattleMove_REQ(byte byPosX, byte byPosY)
        {
            // Coordinates are bytes, so each axis is limited to 0–255.
            return m_jGuildC2Sproxy.GWarBattleMove_REQ(HostID.HostID_Server, RmiContext.SecureReliableSend, byPosX, byPosY);
        }

        public override bool HeartBeat_NOT()
        {
            // Returns false without sending if the sink is unset, the client is not connected or
            // the proxy is missing; otherwise it returns the send result.
            if (m_jEventSink == null)
                return false;
            if (IsConnected() == false || m_jGuildC2Sproxy == null)
                return false;

            return m_jGuildC2Sproxy.HeartBeat_NOT(HostID.HostID_Server, RmiContext.SecureReliableSend);
        }

        public bool GWarBattlePVPFinish_REQ(Dictionary<long, float> dictWinUnitHP)
        {
            Debug.Log("Report PVPFinish_REQ to Server");
            // The dictionary is serialized into the buffer, and only its byte list m_listBuff is
            // sent.
            JEventBuff jBuff = new JEventBuff();
            jBuff.Put(dictWinUnitHP);
            return m_jGuildC2Sproxy.GWarBattlePVPFinish_REQ(HostID.HostID_Server, RmiContext.SecureReliableSend, jBuff.m_listBuff);

        }

        public bool GWarBattleSkillCast_REQ(byte byBuffIdx, byte byPosX, byte byPosY)
        {
            return m_jGuildC2Sproxy.GWarBattleSkillCast_REQ(HostID.HostID_Server, RmiContext.SecureReliableSend, byBuffIdx, byPosX, byPosY);
        }

        //길드전 기록 보기  
        public bool GWarUserHistory_REQ(short sDBIdx, int nGuildUID, DateTime dt)
        {
            JEventBuff jBuff = new JEventBuff();
            // The order of the Put calls fixes the payload layout: DB index, guild UID, then date.
            jBuff.Put(sDBIdx).Put(nGuildUID).Put(dt);
            return m_jGuildC2Sproxy.GWarUserHistory_REQ(HostID.HostID_Server, RmiContext.SecureReliableSend, jBuff.m_listBuff);
        }

        public bool GWarUnitSelect_REQ(List<long> listUnitUID)
        {
            JEventBuff jBuff = new JEventBuff();
            jBuff.Put(listUnitUID);
            // Unlike the history request, this passes the whole JEventBuff rather than m_listBuff,
            // and uses plain ReliableSend.
            return m_jGuildC2Sproxy.GWarUnitSelect_REQ(HostID.HostID_Server, RmiContext.ReliableSend, jBuff);

        }

        public override bool LoadingFinish()
        {
            return m_jGuildC2Sproxy.GWarBattlePVPLoadingFinish_NOT(HostID.HostID_Server, RmiContext.ReliableSend);
        }

        public bool GWarStatusBoard_REQ()
        {
            return m_jGuildC2Sproxy.GWarStatusBoard_REQ(HostID.HostID_Server, RmiContext.ReliableSend);
        }

        public bool GWarSkirmishEnemyList_REQ(short sOtherDBIdx, int nOtherGuildUID)
        {
            JEventBuff jBuff = new JEventBuff();
            jBuff.Put(sOtherDBIdx).Put(nOtherGuildUID);
            return m_jGuildC2Sproxy.GWarSkirmishEnemyList_REQ(HostID.HostID_Server, RmiContext.ReliableSend, jBuff);
        }

        public bool GWarSkirmishStart_REQ(short sOtherDBIdx, int nOtherGuildUID, int nOtherAccountUID, string strNick, int nRank)
        {
            JEventBuff jBuff = new JEventBuff();
            // The five fields are packed in this order: DB index, guild UID, account UID,
            // nickname, rank.
            jBuff.Put(sOtherDBIdx).Put(nOtherGuildUID).Put(nOtherAccountUID).Put(strNick).Put(nRank);
            return m_jGuildC2Sproxy.GWarSkirmishStart_REQ(HostID.HostID_Server, RmiContext.ReliableSend, jBuff);
        }
        public bool GWarSkirmishRecord_REQ(short sDBIdx, int nGuildUID)
        {
            JEventBuff jBuff = new JEventBuff();
            jBuff.Put(sDBIdx).Put(nGuildUID);
            return m_jGuildC2Sproxy.GWarSkirmishRecord_REQ(HostID.HostID_Server, RmiContext.ReliableSend, jBuff);
        }
        public bool GWarSkirmishFinish_REQ(short sOtherDBIdx, int nOtherGuildUID, int nOtherAccountUID, short sStar, string strOtherNick, int nOtherRank, List<byte> listReplay1, List<byte> listReplay2, List<byte> listReplay3)
        {
            JEventBuff jBuff = new JEventBuff();
            // Nine fields are packed in fixed order, ending with the three replay byte lists.
            jBuff.Put(sOtherDBIdx).Put(nOtherGuildUID).Put(nOtherAccountUID).Put(sStar).Put(strOtherNick).Put(nOtherRank).Put(listReplay1).Put(listReplay2).Put(listReplay3);
            return m_jGuildC2Sproxy.GWarSkirmishFinish_REQ(HostID.HostID_Server, RmiContext.ReliableSend, jBuff);
        }
        public bool GWarSkirmishReplayGet_REQ(short sDBIdx, int nGuildUID, int nAccountUID)
        {
            JEventBuff jBuff = new JEventBuff();
            jBuff.Put(sDBIdx).Put(nGuildUID).Put(nAccountUID);
            return m_jGuildC2Sproxy.GWarSkirmishReplayGet_REQ(HostID.HostID_Server, RmiContext.ReliableSend, jBuff);
        }
        public bool GWarAllChat_REQ(string strMsg)
        {
            // The chat text goes unpacked as a single string argument.
            return m_jGuildC2Sproxy.GWarAllChat_REQ(HostID.HostID_Server, RmiContext.ReliableSend, strMsg);
        }

        protected override bool _ReportControl(HostID nHostID, RmiContext rc, long uidChar, byte btn, byte angle, byte ping)
        {
            // Routes the base class's control reports through the guild peer proxy with the
            // caller's target and send context.
            return m_jGuildC2Cproxy.ReportControl(nHostID, rc, uidChar, btn, angle, ping);
        }
        protected override bool _BroadCastAction(HostID[] remotes, RmiContext rc, List<byte> list)
        {
            return m_jGuildC2Cproxy.BroadCastAction(remotes, rc, list);
        }
        /// <summary>
        /// Sends the auto-mode flag to every entry of m_listMember except the local host. For
        /// example, members {A, B, local} give a two-host target array {A, B}.
        /// </summary>
        public bool BroadCastAuto(int uidAcc, bool isAuto)
        {
            if (m_jEventSink == null)
                return false;

            var _rmt = new List<HostID>();
            foreach (var itimHost in m_listMember)
            {
                if (itimHost == m_jClient.GetLocalHostID()) continue;
                _rmt.Add(itimHost);
            }
            // With no other members nothing is sent, and this counts as success.
            if (_rmt.Count == 0)
                return true;

            if (m_jGuildC2Cproxy.BroadCastAuto(_rmt.ToArray(), RmiContext.ReliableSend, uidAcc, isAuto) == false)
            {
                // A failed send is logged as FATAL with the target count and reported as false.
                JLog.FATAL("[P2P] BroadCastAuto to others(" + _rmt.Count + ")");
                return false;
            }
            return true;
        }
    }
}
