/*
 * Builds and sends outgoing remote-call messages for eight PVP events through the Nettention.Proud
 * RMI layer. Common holds the numeric message IDs 4001 to 4008 and a list of them, which Proxy
 * reports back through GetRmiIDList. Each event has two Proxy overloads, one for a single HostID
 * and one for an array, and both build the same message. A send creates a Message, copies the
 * core's simple-packet mode into it, writes the ID, writes the arguments in a fixed order, and
 * hands the result to the inherited RmiSend. The caller gets back RmiSend's bool.
 */
using Nettention.Proud;

namespace S2C
{
    /// <summary>
    /// Shared ID table. Proxy reads only RmiIDList from it, through GetRmiIDList. Each send method
    /// writes its own numeric literal rather than these constants.
    /// </summary>
    public class Common
    {
        /// <summary>
        /// The IDs are contiguous, from 4001 to 4008. If one is renumbered here, the matching
        /// literals in Proxy must change too. Otherwise the ID written into a message and the ID in
        /// this table will no longer agree.
        /// </summary>
        public const Nettention.Proud.RmiID PVPMatchResult_NOT = (RmiID)(4001);
        public const Nettention.Proud.RmiID PVPFinish_ACK = (RmiID)(4002);
        public const Nettention.Proud.RmiID PVPAllLoadingFinish_NOT = (RmiID)(4003);
        public const Nettention.Proud.RmiID PVPAdminChange_NOT = (RmiID)(4004);
        public const Nettention.Proud.RmiID PVPAllUnitSelectFinish_NOT = (RmiID)(4005);
        public const Nettention.Proud.RmiID PVPFriendFinish_ACK = (RmiID)(4006);
        public const Nettention.Proud.RmiID PVPHBPause_NOT = (RmiID)(4007);
        public const Nettention.Proud.RmiID PVPHBResume_NOT = (RmiID)(4008);

        /// <summary>
        /// Holds one entry per constant above, in the same order. GetRmiIDList returns this same
        /// array instance, so a write to an element is seen by every caller.
        /// </summary>
        public static RmiID[] RmiIDList = new RmiID[]
		{
			PVPMatchResult_NOT,
			PVPFinish_ACK,
			PVPAllLoadingFinish_NOT,
			PVPAdminChange_NOT,
			PVPAllUnitSelectFinish_NOT,
			PVPFriendFinish_ACK,
            PVPHBPause_NOT,
            PVPHBResume_NOT,
		};
    }

    /// <summary>
    /// Inherits RmiSend and the core field from RmiProxy. Each public method only packs its
    /// arguments into a Message and forwards it, so the class keeps no per-call state of its own.
    /// </summary>
    public class Proxy : Nettention.Proud.RmiProxy
    {
        /// <summary>
        /// Text labels for each call. Each one is passed to RmiSend together with that call's
        /// numeric ID.
        /// </summary>
        private const string RmiName_PVPMatchResult_NOT = "PVPMatchResult_NOT";
        private const string RmiName_PVPFinish_ACK = "PVPFinish_ACK";
        private const string RmiName_PVPAllLoadingFinish_NOT = "PVPAllLoadingFinish_NOT";
        private const string RmiName_PVPAdminChange_NOT = "PVPAdminChange_NOT";
        private const string RmiName_PVPAllUnitSelectFinish_NOT = "PVPAllUnitSelectFinish_NOT";
        private const string RmiName_PVPFriendFinish_ACK = "PVPFriendFinish_ACK";
        private const string RmiName_PVPHBPause_NOT = "PVPHBPause_NOT";
        private const string RmiName_PVPHBResume_NOT = "PVPHBResume_NOT";
        /// <summary>
        /// Holds the same text as the 4001 label.
        /// </summary>
        private const string RmiName_First = "PVPMatchResult_NOT";

        /// <summary>
        /// Single-remote form. The payload order is bSuccess, nRoomUID, jTargetInfo, nAdminHostID,
        /// bBotMatch, nRemainTimeSec, bAdwaysOn. Any reader of ID 4001 must read the same fields in
        /// the same order and with the same types, because nothing in the message marks where one
        /// field ends.
        /// </summary>
        public bool PVPMatchResult_NOT(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, bool bSuccess, int nRoomUID, JEvtSys.JEventBuff jTargetInfo, int nAdminHostID, bool bBotMatch, int nRemainTimeSec, bool bAdwaysOn)
        {
            Nettention.Proud.Message msg_ = new Nettention.Proud.Message();
            // The mode is set before anything is written. The ID and every argument are therefore
            // written under the core's current setting.
            msg_.SimplePacketMode = core.IsSimplePacketMode();
            Nettention.Proud.RmiID id_ = (RmiID)(4001);
            // The ID goes first, ahead of all arguments, so it is the first value a reader of the
            // message encounters.
            msg_.Write(id_);
                        Nettention.Proud.Marshaler.Write(msg_, bSuccess);
            Nettention.Proud.Marshaler.Write(msg_, nRoomUID);
            // jTargetInfo is written through JP2P.JMarshaler rather than the Proud Marshaler. Its
            // wire form is therefore fixed by that class, and any reader must decode it the same
            // way.
            JP2P.JMarshaler.Write(msg_, jTargetInfo);
            Nettention.Proud.Marshaler.Write(msg_, nAdminHostID);
            Nettention.Proud.Marshaler.Write(msg_, bBotMatch);
            Nettention.Proud.Marshaler.Write(msg_, nRemainTimeSec);
            Nettention.Proud.Marshaler.Write(msg_, bAdwaysOn);
            // The lone remote is wrapped in a one-element array. This lets both overloads reach
            // the same array-taking RmiSend.
            Nettention.Proud.HostID[] remoteArray_ = new Nettention.Proud.HostID[1] { remote, };
            // RmiSend's result is returned unchanged. The bool comes entirely from the library.
            return RmiSend(remoteArray_, rmiContext, msg_, RmiName_PVPMatchResult_NOT, (RmiID)(4001));
        }
        /// <summary>
        /// Array form. It builds one message and passes the whole remotes array to a single RmiSend
        /// call, instead of building one message per host.
        /// </summary>
        public bool PVPMatchResult_NOT(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, bool bSuccess, int nRoomUID, JEvtSys.JEventBuff jTargetInfo, int nAdminHostID, bool bBotMatch, int nRemainTimeSec, bool bAdwaysOn)
        {
            Nettention.Proud.Message msg_ = new Nettention.Proud.Message();
            msg_.SimplePacketMode = core.IsSimplePacketMode();
            Nettention.Proud.RmiID id_ = (RmiID)(4001);
            msg_.Write(id_);
                        Nettention.Proud.Marshaler.Write(msg_, bSuccess);
            Nettention.Proud.Marshaler.Write(msg_, nRoomUID);
            JP2P.JMarshaler.Write(msg_, jTargetInfo);
            Nettention.Proud.Marshaler.Write(msg_, nAdminHostID);
            Nettention.Proud.Marshaler.Write(msg_, bBotMatch);
            Nettention.Proud.Marshaler.Write(msg_, nRemainTimeSec);
            Nettention.Proud.Marshaler.Write(msg_, bAdwaysOn);
            return RmiSend(remotes, rmiContext, msg_, RmiName_PVPMatchResult_NOT, (RmiID)(4001));
        }

        /// <summary>
        /// The payload order is bSuccess, bWin, byLeague, nScore, nGetScore, nBonusScore,
        /// nCurLenusPoint. byLeague is a byte, so the byte overload of Marshaler.Write is chosen.
        /// Changing its C# type would select a different overload and shift the layout every reader
        /// expects.
        /// </summary>
        public bool PVPFinish_ACK(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, bool bSuccess, bool bWin, byte byLeague, int nScore, int nGetScore, int nBonusScore, int nCurLenusPoint)
        {
            Nettention.Proud.Message msg_ = new Nettention.Proud.Message();
            msg_.SimplePacketMode = core.IsSimplePacketMode();
            Nettention.Proud.RmiID id_ = (RmiID)(4002);
            msg_.Write(id_);
                        Nettention.Proud.Marshaler.Write(msg_, bSuccess);
            Nettention.Proud.Marshaler.Write(msg_, bWin);
            Nettention.Proud.Marshaler.Write(msg_, byLeague);
            Nettention.Proud.Marshaler.Write(msg_, nScore);
            Nettention.Proud.Marshaler.Write(msg_, nGetScore);
            Nettention.Proud.Marshaler.Write(msg_, nBonusScore);
            Nettention.Proud.Marshaler.Write(msg_, nCurLenusPoint);
            Nettention.Proud.HostID[] remoteArray_ = new Nettention.Proud.HostID[1] { remote, };
            return RmiSend(remoteArray_, rmiContext, msg_, RmiName_PVPFinish_ACK, (RmiID)(4002));
        }
        /// <summary>
        /// Same seven fields in the same order as the single-remote form, sent to every host in
        /// remotes.
        /// </summary>
        public bool PVPFinish_ACK(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, bool bSuccess, bool bWin, byte byLeague, int nScore, int nGetScore, int nBonusScore, int nCurLenusPoint)
        {
            Nettention.Proud.Message msg_ = new Nettention.Proud.Message();
            msg_.SimplePacketMode = core.IsSimplePacketMode();
            Nettention.Proud.RmiID id_ = (RmiID)(4002);
            msg_.Write(id_);
                        Nettention.Proud.Marshaler.Write(msg_, bSuccess);
            Nettention.Proud.Marshaler.Write(msg_, bWin);
            Nettention.Proud.Marshaler.Write(msg_, byLeague);
            Nettention.Proud.Marshaler.Write(msg_, nScore);
            Nettention.Proud.Marshaler.Write(msg_, nGetScore);
            Nettention.Proud.Marshaler.Write(msg_, nBonusScore);
            Nettention.Proud.Marshaler.Write(msg_, nCurLenusPoint);
            return RmiSend(remotes, rmiContext, msg_, RmiName_PVPFinish_ACK, (RmiID)(4002));
        }

        /// <summary>
        /// Takes no data arguments, so the message holds only the ID 4003.
        /// </summary>
        public bool PVPAllLoadingFinish_NOT(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext)
        {
            Nettention.Proud.Message msg_ = new Nettention.Proud.Message();
            msg_.SimplePacketMode = core.IsSimplePacketMode();
            Nettention.Proud.RmiID id_ = (RmiID)(4003);
            msg_.Write(id_);
                        // The single remote is wrapped in an array here as in the other overloads.
                        // The only difference is that nothing is written between the ID and the
                        // send.
                        Nettention.Proud.HostID[] remoteArray_ = new Nettention.Proud.HostID[1] { remote, };
            return RmiSend(remoteArray_, rmiContext, msg_, RmiName_PVPAllLoadingFinish_NOT, (RmiID)(4003));
        }
        /// <summary>
        /// Array form of the ID-only message.
        /// </summary>
        public bool PVPAllLoadingFinish_NOT(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext)
        {
            Nettention.Proud.Message msg_ = new Nettention.Proud.Message();
            msg_.SimplePacketMode = core.IsSimplePacketMode();
            Nettention.Proud.RmiID id_ = (RmiID)(4003);
            msg_.Write(id_);
                        return RmiSend(remotes, rmiContext, msg_, RmiName_PVPAllLoadingFinish_NOT, (RmiID)(4003));
        }

        /// <summary>
        /// The payload is a single int, nAdminHostID, written after ID 4004.
        /// </summary>
        public bool PVPAdminChange_NOT(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int nAdminHostID)
        {
            Nettention.Proud.Message msg_ = new Nettention.Proud.Message();
            msg_.SimplePacketMode = core.IsSimplePacketMode();
            Nettention.Proud.RmiID id_ = (RmiID)(4004);
            msg_.Write(id_);
                        Nettention.Proud.Marshaler.Write(msg_, nAdminHostID);
            Nettention.Proud.HostID[] remoteArray_ = new Nettention.Proud.HostID[1] { remote, };
            return RmiSend(remoteArray_, rmiContext, msg_, RmiName_PVPAdminChange_NOT, (RmiID)(4004));
        }
        /// <summary>
        /// Same one-int payload, sent to every host in remotes.
        /// </summary>
        public bool PVPAdminChange_NOT(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, int nAdminHostID)
        {
            Nettention.Proud.Message msg_ = new Nettention.Proud.Message();
            msg_.SimplePacketMode = core.IsSimplePacketMode();
            Nettention.Proud.RmiID id_ = (RmiID)(4004);
            msg_.Write(id_);
                        Nettention.Proud.Marshaler.Write(msg_, nAdminHostID);
            return RmiSend(remotes, rmiContext, msg_, RmiName_PVPAdminChange_NOT, (RmiID)(4004));
        }

        /// <summary>
        /// The payload is a single JEventBuff. It is written through JP2P.JMarshaler, as
        /// jTargetInfo is in PVPMatchResult_NOT.
        /// </summary>
        public bool PVPAllUnitSelectFinish_NOT(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, JEvtSys.JEventBuff jBuff)
        {
            Nettention.Proud.Message msg_ = new Nettention.Proud.Message();
            msg_.SimplePacketMode = core.IsSimplePacketMode();
            Nettention.Proud.RmiID id_ = (RmiID)(4005);
            msg_.Write(id_);
            JP2P.JMarshaler.Write(msg_, jBuff);
            Nettention.Proud.HostID[] remoteArray_ = new Nettention.Proud.HostID[1] { remote, };
            return RmiSend(remoteArray_, rmiContext, msg_, RmiName_PVPAllUnitSelectFinish_NOT, (RmiID)(4005));
        }
        /// <summary>
        /// Array form. It uses the same JMarshaler encoding of jBuff.
        /// </summary>
        public bool PVPAllUnitSelectFinish_NOT(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, JEvtSys.JEventBuff jBuff)
        {
            Nettention.Proud.Message msg_ = new Nettention.Proud.Message();
            msg_.SimplePacketMode = core.IsSimplePacketMode();
            Nettention.Proud.RmiID id_ = (RmiID)(4005);
            msg_.Write(id_);
            JP2P.JMarshaler.Write(msg_, jBuff);
            return RmiSend(remotes, rmiContext, msg_, RmiName_PVPAllUnitSelectFinish_NOT, (RmiID)(4005));
        }

        /// <summary>
        /// The payload order is bSuccess, bWin, nWin, nLose. The two ints are written after the two
        /// bools, so a reader must take the bools first.
        /// </summary>
        public bool PVPFriendFinish_ACK(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, bool bSuccess, bool bWin, int nWin, int nLose)
        {
            Nettention.Proud.Message msg_ = new Nettention.Proud.Message();
            msg_.SimplePacketMode = core.IsSimplePacketMode();
            Nettention.Proud.RmiID id_ = (RmiID)(4006);
            msg_.Write(id_);
                        Nettention.Proud.Marshaler.Write(msg_, bSuccess);
            Nettention.Proud.Marshaler.Write(msg_, bWin);
            Nettention.Proud.Marshaler.Write(msg_, nWin);
            Nettention.Proud.Marshaler.Write(msg_, nLose);
            Nettention.Proud.HostID[] remoteArray_ = new Nettention.Proud.HostID[1] { remote, };
            return RmiSend(remoteArray_, rmiContext, msg_, RmiName_PVPFriendFinish_ACK, (RmiID)(4006));
        }
        /// <summary>
        /// Same four fields, sent to every host in remotes.
        /// </summary>
        public bool PVPFriendFinish_ACK(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, bool bSuccess, bool bWin, int nWin, int nLose)
        {
            Nettention.Proud.Message msg_ = new Nettention.Proud.Message();
            msg_.SimplePacketMode = core.IsSimplePacketMode();
            Nettention.Proud.RmiID id_ = (RmiID)(4006);
            msg_.Write(id_);
                        Nettention.Proud.Marshaler.Write(msg_, bSuccess);
            Nettention.Proud.Marshaler.Write(msg_, bWin);
            Nettention.Proud.Marshaler.Write(msg_, nWin);
            Nettention.Proud.Marshaler.Write(msg_, nLose);
            return RmiSend(remotes, rmiContext, msg_, RmiName_PVPFriendFinish_ACK, (RmiID)(4006));
        }

        /// <summary>
        /// The payload is an int, nAccountUID, followed by two shorts, sDBIdx and sDisconnectCnt.
        /// Because these are short rather than int, the short overload of Write is chosen for them.
        /// </summary>
        public bool PVPHBPause_NOT(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int nAccountUID, short sDBIdx, short sDisconnectCnt)
        {
            Nettention.Proud.Message msg_ = new Nettention.Proud.Message();
            msg_.SimplePacketMode = core.IsSimplePacketMode();
            Nettention.Proud.RmiID id_ = (RmiID)(4007);
            msg_.Write(id_);
            Nettention.Proud.Marshaler.Write(msg_, nAccountUID);
            Nettention.Proud.Marshaler.Write(msg_, sDBIdx);
            Nettention.Proud.Marshaler.Write(msg_, sDisconnectCnt);
            Nettention.Proud.HostID[] remoteArray_ = new Nettention.Proud.HostID[1] { remote, };
            return RmiSend(remoteArray_, rmiContext, msg_, RmiName_PVPHBPause_NOT, (RmiID)(4007));
        }
        /// <summary>
        /// Same int-short-short payload, sent to every host in remotes.
        /// </summary>
        public bool PVPHBPause_NOT(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, int nAccountUID, short sDBIdx, short sDisconnectCnt)
        {
            Nettention.Proud.Message msg_ = new Nettention.Proud.Message();
            msg_.SimplePacketMode = core.IsSimplePacketMode();
            Nettention.Proud.RmiID id_ = (RmiID)(4007);
            msg_.Write(id_);
            Nettention.Proud.Marshaler.Write(msg_, nAccountUID);
            Nettention.Proud.Marshaler.Write(msg_, sDBIdx);
            Nettention.Proud.Marshaler.Write(msg_, sDisconnectCnt);
            return RmiSend(remotes, rmiContext, msg_, RmiName_PVPHBPause_NOT, (RmiID)(4007));
        }

        /// <summary>
        /// The payload matches the first two fields of PVPHBPause_NOT, nAccountUID then sDBIdx,
        /// without the disconnect count. A reader tells the two apart only by the leading ID, 4008
        /// versus 4007.
        /// </summary>
        public bool PVPHBResume_NOT(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int nAccountUID, short sDBIdx)
        {
            Nettention.Proud.Message msg_ = new Nettention.Proud.Message();
            msg_.SimplePacketMode = core.IsSimplePacketMode();
            Nettention.Proud.RmiID id_ = (RmiID)(4008);
            msg_.Write(id_);
            Nettention.Proud.Marshaler.Write(msg_, nAccountUID);
            Nettention.Proud.Marshaler.Write(msg_, sDBIdx);
            Nettention.Proud.HostID[] remoteArray_ = new Nettention.Proud.HostID[1] { remote, };
            return RmiSend(remoteArray_, rmiContext, msg_, RmiName_PVPHBResume_NOT, (RmiID)(4008));
        }
        /// <summary>
        /// Same two-field payload, sent to every host in remotes.
        /// </summary>
        public bool PVPHBResume_NOT(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, int nAccountUID, short sDBIdx)
        {
            Nettention.Proud.Message msg_ = new Nettention.Proud.Message();
            msg_.SimplePacketMode = core.IsSimplePacketMode();
            Nettention.Proud.RmiID id_ = (RmiID)(4008);
            msg_.Write(id_);
            Nettention.Proud.Marshaler.Write(msg_, nAccountUID);
            Nettention.Proud.Marshaler.Write(msg_, sDBIdx);
            return RmiSend(remotes, rmiContext, msg_, RmiName_PVPHBResume_NOT, (RmiID)(4008));
        }

        /// <summary>
        /// Returns the shared Common table instead of a copy. It must contain every ID that the
        /// methods above write.
        /// </summary>
        public override Nettention.Proud.RmiID[] GetRmiIDList()
        {
            return Common.RmiIDList;
        }
    }
}
