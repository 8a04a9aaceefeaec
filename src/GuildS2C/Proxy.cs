/*
 * Serializes guild-war results and events into Proud messages and sends each one to one client
 * host or to several. Every public method builds a new Message and copies the core's simple-packet
 * setting onto it. It then writes a fixed numeric RMI ID, writes its arguments one after another
 * through Marshaler (integers, bytes, booleans) or JP2P.JMarshaler (byte lists and
 * JEvtSys.JEventBuff), and hands the message, the RMI name and the same ID to RmiSend. Each call
 * comes as a pair of overloads: one for a single HostID and one for a HostID array. No state is
 * shared between calls beyond what the RmiProxy base holds, and GetRmiIDList reports the ID list
 * kept in Common.
 */
namespace GuildS2C
{
    using System;
    using Nettention.Proud;
    using System.Collections.Generic;

    /// <summary>
    /// Proxy relies on the inherited core and RmiSend from RmiProxy and declares no instance fields
    /// of its own, so concurrent calls share nothing here. The IDs run from 6001 to 6035 in the
    /// order the methods are declared. Whatever decodes these messages has to use the same ID and
    /// read fields in the same order and type as written here.
    /// </summary>
    public class Proxy : RmiProxy
    {
        /// <summary>
        /// Each name constant spells out the method that uses it and goes to RmiSend alongside the
        /// numeric ID. Only the numeric ID is written into the message body itself. If a method is
        /// renamed, its constant should be renamed with it so the two stay matched.
        /// </summary>
        const String RmiName_GWarLogin_ACK = "GWarLogin_ACK";
        const String RmiName_GWarMatchApply_ACK = "GWarMatchApply_ACK";
        const String RmiName_GWarBuffDonate_ACK = "GWarBuffDonate_ACK";
        const String RmiName_GWarMatchCancel_ACK = "GWarMatchCancel_ACK";
        const String RmiName_GWarBattleJoin_ACK = "GWarBattleJoin_ACK";
        const String RmiName_GWarBattleJoin_NOT = "GWarBattleJoin_NOT";
        const String RmiName_GWarBattleMove_NOT = "GWarBattleMove_NOT";
        const String RmiName_GWarBattlePVPStart_NOT = "GWarBattlePVPStart_NOT";
        const String RmiName_GWarBattlePVPFinish_NOT = "GWarBattlePVPFinish_NOT";
        const String RmiName_GWarBattleSkillMagicEye_NOT = "GWarBattleSkillMagicEye_NOT";
        const String RmiName_GWarBattleSkillMeteo_NOT = "GWarBattleSkillMeteo_NOT";
        const String RmiName_GWarBattleFinish_NOT = "GWarBattleFinish_NOT";
        const String RmiName_GWarBattleLeave_ACK = "GWarBattleLeave_ACK";
        const String RmiName_GWarBattleLeave_NOT = "GWarBattleLeave_NOT";
        const String RmiName_GWarBattlePVPFinishUserUpdate_NOT = "GWarBattlePVPFinishUserUpdate_NOT";
        const String RmiName_GWarBattleScore_NOT = "GWarBattleScore_NOT";
        const String RmiName_GWarBattleSkillMagicEyeFinish_NOT = "GWarBattleSkillMagicEyeFinish_NOT";
        const String RmiName_GWarBattleSkillSoldierRecovery_NOT = "GWarBattleSkillSoldierRecovery_NOT";
        const String RmiName_GWarBattlePing_NOT = "GWarBattlePing_NOT";
        const String RmiName_GWarBattleSkillHaste_ACK = "GWarBattleSkillHaste_ACK";
        const String RmiName_GWarUserHistory_ACK = "GWarUserHistory_ACK";
        const String RmiName_GWarBattlePVPAllLoadingFinish_NOT = "GWarBattlePVPAllLoadingFinish_NOT";
        const String RmiName_GWarBattleSkillMagicEye_ACK = "GWarBattleSkillMagicEye_ACK";
        const String RmiName_GWarBattleSkillMeteo_ACK = "GWarBattleSkillMeteo_ACK";
        const String RmiName_GWarLoginDualConnect_NOT = "GWarLoginDualConnect_NOT";
        const String RmiName_GWarUnitSelect_ACK = "GWarUnitSelect_ACK";
        const String RmiName_GWarStatusBoard_ACK = "GWarStatusBoard_ACK";
        const String RmiName_GWarSkirmishEnemyList_ACK = "GWarSkirmishEnemyList_ACK";
        const String RmiName_GWarSkirmishStart_ACK = "GWarSkirmishStart_ACK";
        const String RmiName_GWarSkirmishFinish_ACK = "GWarSkirmishFinish_ACK";
        const String RmiName_GWarSkirmishRecord_ACK = "GWarSkirmishRecord_ACK";
        const String RmiName_GWarSkirmishReplayGet_ACK = "GWarSkirmishReplayGet_ACK";
        const String RmiName_GWarAllChat_NOT = "GWarAllChat_NOT";
        const String RmiName_GWarBattleSkillKnockback_NOT = "GWarBattleSkillKnockback_NOT";
        const String RmiName_GWarBattleSkillKnockback_ACK = "GWarBattleSkillKnockback_ACK";
        /// <summary>
        /// RmiName_First holds the same string as RmiName_GWarLogin_ACK, which belongs to the
        /// method with the lowest ID in this class, 6001.
        /// </summary>
        const String RmiName_First = RmiName_GWarLogin_ACK;

        //
        // stub functions
        //
        public Boolean GWarLogin_ACK(HostID remote, RmiContext rmiContext, Int32 nRet, List<byte> jInfo)        // S2C
        {
            // A new Message is built on every call, so no buffer is reused between sends or
            // between the two overloads.
            Message __msg = new Message();
            // The simple-packet mode is read from core at call time and set before the first
            // Write. Every message in this class follows this same step.
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            // The ID goes into the body first, ahead of any argument, and the same literal is
            // passed to RmiSend at the end. If only one of the two copies is changed, the body and
            // the send call disagree. For example, 6001 written here and 6002 passed below would
            // mislabel the message.
            RmiID __rmiID = (RmiID)6001;
            __msg.Write(__rmiID);
            // nRet is written as an Int32 before jInfo. The receiver therefore reads four bytes of
            // result code before the byte list, and swapping these two Write calls changes the
            // wire layout.
            Marshaler.Write(__msg, nRet);
            // The byte list goes through JP2P.JMarshaler rather than Marshaler, so its encoding
            // comes from that class and not from Proud's built-in overloads.
            JP2P.JMarshaler.Write(__msg, jInfo);
            // The single remote is wrapped in a new one-element array so both overloads can use
            // RmiSend's array form. The Boolean result is whatever RmiSend returns.
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarLogin_ACK, (RmiID)6001);
        }
        public Boolean GWarLogin_ACK(HostID[] remotes, RmiContext rmiContext, Int32 nRet, List<byte> jInfo)        // S2C
        {
            // This array overload writes exactly the same bytes as the single-host version above.
            // Only the list of targets handed to RmiSend differs.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6001;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRet);
            JP2P.JMarshaler.Write(__msg, jInfo);
            // remotes is passed to RmiSend as given, so a caller can reach every host in the array
            // with one message and one serialization pass.
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarLogin_ACK, (RmiID)6001);
        }

        //
        // stub functions
        //
        public Boolean GWarMatchApply_ACK(HostID remote, RmiContext rmiContext, Int32 nRet, Int32 nGuildDonatePoint)        // S2C
        {
            // GWarMatchApply_ACK writes two Int32 values in a row, nRet then nGuildDonatePoint.
            // Because both have the same type, swapping them would still encode and decode without
            // error but would swap their meanings.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6002;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRet);
            Marshaler.Write(__msg, nGuildDonatePoint);
            // The ID 6002 passed here must match the literal written at the start of the body.
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarMatchApply_ACK, (RmiID)6002);
        }
        public Boolean GWarMatchApply_ACK(HostID[] remotes, RmiContext rmiContext, Int32 nRet, Int32 nGuildDonatePoint)        // S2C
        {
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6002;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRet);
            Marshaler.Write(__msg, nGuildDonatePoint);
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarMatchApply_ACK, (RmiID)6002);
        }

        //
        // stub functions
        //
        public Boolean GWarBuffDonate_ACK(HostID remote, RmiContext rmiContext, Int32 nRet, Byte byBuffIdx, Int32 nCurGWarDonate, Int32 nCurUserDonate, Int32 nCurGold, Int32 nCurGPoint, Int32 nBuffDonate1, Int32 nBuffDonate2, Int32 nBuffDonate3, Int32 nBuffDonate4)        // S2C
        {
            // GWarBuffDonate_ACK has the longest payload in this class: one Int32, one Byte, then
            // eight Int32 values. The body is 1 + 4 + 4 + 4 + 4 + 4 + 4 + 4 + 4 + 4 = 37 bytes
            // after the ID, assuming Marshaler writes fixed-width values.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6003;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRet);
            // byBuffIdx is declared as Byte, so Marshaler's byte overload is chosen and only 0 to
            // 255 can be sent. A caller holding an int index has to cast it, and a value such as
            // 300 cannot be passed without first being narrowed.
            Marshaler.Write(__msg, byBuffIdx);
            Marshaler.Write(__msg, nCurGWarDonate);
            Marshaler.Write(__msg, nCurUserDonate);
            Marshaler.Write(__msg, nCurGold);
            Marshaler.Write(__msg, nCurGPoint);
            // The four nBuffDonate values are written in order 1 through 4 with nothing between
            // them to mark which is which. Their position alone tells the reader which slot each
            // value belongs to.
            Marshaler.Write(__msg, nBuffDonate1);
            Marshaler.Write(__msg, nBuffDonate2);
            Marshaler.Write(__msg, nBuffDonate3);
            Marshaler.Write(__msg, nBuffDonate4);
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarBuffDonate_ACK, (RmiID)6003);
        }
        public Boolean GWarBuffDonate_ACK(HostID[] remotes, RmiContext rmiContext, Int32 nRet, Byte byBuffIdx, Int32 nCurGWarDonate, Int32 nCurUserDonate, Int32 nCurGold, Int32 nCurGPoint, Int32 nBuffDonate1, Int32 nBuffDonate2, Int32 nBuffDonate3, Int32 nBuffDonate4)        // S2C
        {
            // The array overload repeats the same ten writes in the same order, so a change to the
            // field list has to be made in both overloads.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6003;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRet);
            Marshaler.Write(__msg, byBuffIdx);
            Marshaler.Write(__msg, nCurGWarDonate);
            Marshaler.Write(__msg, nCurUserDonate);
            Marshaler.Write(__msg, nCurGold);
            Marshaler.Write(__msg, nCurGPoint);
            Marshaler.Write(__msg, nBuffDonate1);
            Marshaler.Write(__msg, nBuffDonate2);
            Marshaler.Write(__msg, nBuffDonate3);
            Marshaler.Write(__msg, nBuffDonate4);
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarBuffDonate_ACK, (RmiID)6003);
        }

        //
        // stub functions
        //
        public Boolean GWarMatchCancel_ACK(HostID remote, RmiContext rmiContext, Int32 nRet, Int32 nGuildDonatePoint)        // S2C
        {
            // GWarMatchCancel_ACK has the same layout as GWarMatchApply_ACK, two Int32 fields.
            // Only the ID, 6004 instead of 6002, lets the reader tell the two messages apart.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6004;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRet);
            Marshaler.Write(__msg, nGuildDonatePoint);
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarMatchCancel_ACK, (RmiID)6004);
        }
        public Boolean GWarMatchCancel_ACK(HostID[] remotes, RmiContext rmiContext, Int32 nRet, Int32 nGuildDonatePoint)        // S2C
        {
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6004;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRet);
            Marshaler.Write(__msg, nGuildDonatePoint);
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarMatchCancel_ACK, (RmiID)6004);
        }

        //
        // stub functions
        //
        public Boolean GWarBattleJoin_ACK(HostID remote, RmiContext rmiContext, Int32 nRet, List<byte> jInfo)        // S2C
        {
            // GWarBattleJoin_ACK uses the same field sequence as GWarLogin_ACK, an Int32 result
            // followed by a byte list, and differs from it only in its ID, 6005.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6005;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRet);
            JP2P.JMarshaler.Write(__msg, jInfo);
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarBattleJoin_ACK, (RmiID)6005);
        }
        public Boolean GWarBattleJoin_ACK(HostID[] remotes, RmiContext rmiContext, Int32 nRet, List<byte> jInfo)        // S2C
        {
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6005;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRet);
            JP2P.JMarshaler.Write(__msg, jInfo);
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarBattleJoin_ACK, (RmiID)6005);
        }

        //
        // stub functions
        //
        public Boolean GWarBattleJoin_NOT(HostID remote, RmiContext rmiContext, List<byte> jInfo)        // S2C
        {
            // GWarBattleJoin_NOT carries only a byte list and no result code, so the whole payload
            // after the ID is whatever JP2P.JMarshaler writes for jInfo.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6006;
            __msg.Write(__rmiID);
            JP2P.JMarshaler.Write(__msg, jInfo);
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarBattleJoin_NOT, (RmiID)6006);
        }
        public Boolean GWarBattleJoin_NOT(HostID[] remotes, RmiContext rmiContext, List<byte> jInfo)        // S2C
        {
            // This array overload lets one join notice, serialized once, be sent to several hosts.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6006;
            __msg.Write(__rmiID);
            JP2P.JMarshaler.Write(__msg, jInfo);
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarBattleJoin_NOT, (RmiID)6006);
        }

        //
        // stub functions
        //
        public Boolean GWarBattleMove_NOT(HostID remote, RmiContext rmiContext, List<byte> jInfo)        // S2C
        {
            // GWarBattleMove_NOT has the same single-list layout as GWarBattleJoin_NOT under ID
            // 6007. Any meaning of the list content is left to whoever builds jInfo.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6007;
            __msg.Write(__rmiID);
            JP2P.JMarshaler.Write(__msg, jInfo);
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarBattleMove_NOT, (RmiID)6007);
        }
        public Boolean GWarBattleMove_NOT(HostID[] remotes, RmiContext rmiContext, List<byte> jInfo)        // S2C
        {
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6007;
            __msg.Write(__rmiID);
            JP2P.JMarshaler.Write(__msg, jInfo);
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarBattleMove_NOT, (RmiID)6007);
        }

        //
        // stub functions
        //
        public Boolean GWarBattlePVPStart_NOT(HostID remote, RmiContext rmiContext, Int32 nRoomUID, List<byte> jTargetInfo, Int32 nAdminHostID)        // S2C
        {
            // GWarBattlePVPStart_NOT places the byte list between two Int32 values. A reader
            // therefore has to consume the whole jTargetInfo list before it can reach
            // nAdminHostID.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6008;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRoomUID);
            JP2P.JMarshaler.Write(__msg, jTargetInfo);
            // nAdminHostID is written as a plain Int32 through Marshaler, not as a HostID value,
            // so a caller must convert any HostID to Int32 before calling.
            Marshaler.Write(__msg, nAdminHostID);
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarBattlePVPStart_NOT, (RmiID)6008);
        }
        public Boolean GWarBattlePVPStart_NOT(HostID[] remotes, RmiContext rmiContext, Int32 nRoomUID, List<byte> jTargetInfo, Int32 nAdminHostID)        // S2C
        {
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6008;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRoomUID);
            JP2P.JMarshaler.Write(__msg, jTargetInfo);
            Marshaler.Write(__msg, nAdminHostID);
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarBattlePVPStart_NOT, (RmiID)6008);
        }

        //
        // stub functions
        //
        public Boolean GWarBattlePVPFinish_NOT(HostID remote, RmiContext rmiContext, Boolean bWin, List<byte> jInfo)        // S2C
        {
            // GWarBattlePVPFinish_NOT starts its payload with a Boolean, the only Boolean field in
            // this class, written through Marshaler's bool overload.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6009;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, bWin);
            // jInfo follows bWin, so the list starts right after the Boolean's encoded width.
            JP2P.JMarshaler.Write(__msg, jInfo);
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarBattlePVPFinish_NOT, (RmiID)6009);
        }
        public Boolean GWarBattlePVPFinish_NOT(HostID[] remotes, RmiContext rmiContext, Boolean bWin, List<byte> jInfo)        // S2C
        {
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6009;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, bWin);
            JP2P.JMarshaler.Write(__msg, jInfo);
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarBattlePVPFinish_NOT, (RmiID)6009);
        }

        //
        // stub functions
        //
        public Boolean GWarBattleSkillMagicEye_NOT(HostID remote, RmiContext rmiContext, List<byte> jInfo)        // S2C
        {
            // GWarBattleSkillMagicEye_NOT sends only a byte list under ID 6010.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6010;
            __msg.Write(__rmiID);
            JP2P.JMarshaler.Write(__msg, jInfo);
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarBattleSkillMagicEye_NOT, (RmiID)6010);
        }
        public Boolean GWarBattleSkillMagicEye_NOT(HostID[] remotes, RmiContext rmiContext, List<byte> jInfo)        // S2C
        {
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6010;
            __msg.Write(__rmiID);
            JP2P.JMarshaler.Write(__msg, jInfo);
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarBattleSkillMagicEye_NOT, (RmiID)6010);
        }

        //
        // stub functions
        //
        public Boolean GWarBattleSkillMeteo_NOT(HostID remote, RmiContext rmiContext, Byte byPosX, Byte byPosY, Byte byTeam)        // S2C
        {
            // GWarBattleSkillMeteo_NOT writes three Bytes and nothing else. For example, byPosX =
            // 12, byPosY = 7 and byTeam = 1 produce ID 6011 followed by the bytes 12, 7 and 1.
            // Coordinates outside 0 to 255 cannot be expressed in this message.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6011;
            __msg.Write(__rmiID);
            // X is written before Y. Both are Byte, so exchanging the arguments at a call site
            // would silently mirror the position rather than fail.
            Marshaler.Write(__msg, byPosX);
            Marshaler.Write(__msg, byPosY);
            Marshaler.Write(__msg, byTeam);
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarBattleSkillMeteo_NOT, (RmiID)6011);
        }
        public Boolean GWarBattleSkillMeteo_NOT(HostID[] remotes, RmiContext rmiContext, Byte byPosX, Byte byPosY, Byte byTeam)        // S2C
        {
            // The array overload sends the same three bytes to every listed host.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6011;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, byPosX);
            Marshaler.Write(__msg, byPosY);
            Marshaler.Write(__msg, byTeam);
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarBattleSkillMeteo_NOT, (RmiID)6011);
        }

        //
        // stub functions
        //
        public Boolean GWarBattleFinish_NOT(HostID remote, RmiContext rmiContext, Byte byResult, List<byte> jInfo)        // S2C
        {
            // GWarBattleFinish_NOT writes byResult as a single Byte ahead of jInfo, so the result
            // is limited to 0 to 255.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6012;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, byResult);
            JP2P.JMarshaler.Write(__msg, jInfo);
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarBattleFinish_NOT, (RmiID)6012);
        }
        public Boolean GWarBattleFinish_NOT(HostID[] remotes, RmiContext rmiContext, Byte byResult, List<byte> jInfo)        // S2C
        {
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6012;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, byResult);
            JP2P.JMarshaler.Write(__msg, jInfo);
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarBattleFinish_NOT, (RmiID)6012);
        }

        //
        // stub functions
        //
        public Boolean GWarBattleLeave_ACK(HostID remote, RmiContext rmiContext, Int32 nRet)        // S2C
        {
            // GWarBattleLeave_ACK carries only an Int32 result code after ID 6013.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6013;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRet);
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarBattleLeave_ACK, (RmiID)6013);
        }
        public Boolean GWarBattleLeave_ACK(HostID[] remotes, RmiContext rmiContext, Int32 nRet)        // S2C
        {
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6013;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRet);
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarBattleLeave_ACK, (RmiID)6013);
        }

        //
        // stub functions
        //
        public Boolean GWarBattleLeave_NOT(HostID remote, RmiContext rmiContext, Byte byTeam, Int32 nAccountUID, Byte byPosX, Byte byPosY)        // S2C
        {
            // GWarBattleLeave_NOT mixes widths: Byte, Int32, Byte, Byte. With fixed-width
            // encoding, nAccountUID starts one byte after byTeam and the two position bytes follow
            // it.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6014;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, byTeam);
            // nAccountUID is Int32, so account identifiers above Int32.MaxValue cannot be carried
            // in this message.
            Marshaler.Write(__msg, nAccountUID);
            Marshaler.Write(__msg, byPosX);
            Marshaler.Write(__msg, byPosY);
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarBattleLeave_NOT, (RmiID)6014);
        }
        public Boolean GWarBattleLeave_NOT(HostID[] remotes, RmiContext rmiContext, Byte byTeam, Int32 nAccountUID, Byte byPosX, Byte byPosY)        // S2C
        {
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6014;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, byTeam);
            Marshaler.Write(__msg, nAccountUID);
            Marshaler.Write(__msg, byPosX);
            Marshaler.Write(__msg, byPosY);
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarBattleLeave_NOT, (RmiID)6014);
        }

        //
        // stub functions
        //
        public Boolean GWarBattlePVPFinishUserUpdate_NOT(HostID remote, RmiContext rmiContext, List<byte> jInfo)        // S2C
        {
            // GWarBattlePVPFinishUserUpdate_NOT sends one byte list under ID 6015, with the same
            // layout as the other list-only notices here.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6015;
            __msg.Write(__rmiID);
            JP2P.JMarshaler.Write(__msg, jInfo);
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarBattlePVPFinishUserUpdate_NOT, (RmiID)6015);
        }
        public Boolean GWarBattlePVPFinishUserUpdate_NOT(HostID[] remotes, RmiContext rmiContext, List<byte> jInfo)        // S2C
        {
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6015;
            __msg.Write(__rmiID);
            JP2P.JMarshaler.Write(__msg, jInfo);
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarBattlePVPFinishUserUpdate_NOT, (RmiID)6015);
        }

        //
        // stub functions
        //
        public Boolean GWarBattleScore_NOT(HostID remote, RmiContext rmiContext, Int32 nRedScore, Int32 nBlueScore)        // S2C
        {
            // GWarBattleScore_NOT writes the red score first and the blue score second. For
            // example, nRedScore = 3 and nBlueScore = 5 are sent as ID 6016, then 3, then 5, so
            // passing the arguments in the wrong order swaps the teams' scores without any error.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6016;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRedScore);
            Marshaler.Write(__msg, nBlueScore);
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarBattleScore_NOT, (RmiID)6016);
        }
        public Boolean GWarBattleScore_NOT(HostID[] remotes, RmiContext rmiContext, Int32 nRedScore, Int32 nBlueScore)        // S2C
        {
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6016;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRedScore);
            Marshaler.Write(__msg, nBlueScore);
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarBattleScore_NOT, (RmiID)6016);
        }

        //
        // stub functions
        //
        public Boolean GWarBattleSkillMagicEyeFinish_NOT(HostID remote, RmiContext rmiContext, List<byte> jInfo)        // S2C
        {
            // GWarBattleSkillMagicEyeFinish_NOT, ID 6017, has the same one-list layout as
            // GWarBattleSkillMagicEye_NOT, ID 6010.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6017;
            __msg.Write(__rmiID);
            JP2P.JMarshaler.Write(__msg, jInfo);
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarBattleSkillMagicEyeFinish_NOT, (RmiID)6017);
        }
        public Boolean GWarBattleSkillMagicEyeFinish_NOT(HostID[] remotes, RmiContext rmiContext, List<byte> jInfo)        // S2C
        {
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6017;
            __msg.Write(__rmiID);
            JP2P.JMarshaler.Write(__msg, jInfo);
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarBattleSkillMagicEyeFinish_NOT, (RmiID)6017);
        }

        //
        // stub functions
        //
        public Boolean GWarBattleSkillSoldierRecovery_NOT(HostID remote, RmiContext rmiContext, List<byte> jInfo)        // S2C
        {
            // GWarBattleSkillSoldierRecovery_NOT sends one byte list under ID 6018.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6018;
            __msg.Write(__rmiID);
            JP2P.JMarshaler.Write(__msg, jInfo);
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarBattleSkillSoldierRecovery_NOT, (RmiID)6018);
        }
        public Boolean GWarBattleSkillSoldierRecovery_NOT(HostID[] remotes, RmiContext rmiContext, List<byte> jInfo)        // S2C
        {
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6018;
            __msg.Write(__rmiID);
            JP2P.JMarshaler.Write(__msg, jInfo);
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarBattleSkillSoldierRecovery_NOT, (RmiID)6018);
        }

        //
        // stub functions
        //
        public Boolean GWarBattlePing_NOT(HostID remote, RmiContext rmiContext, Byte byPosX, Byte byPosY)        // S2C
        {
            // GWarBattlePing_NOT writes two position Bytes, X then Y. This matches the first two
            // fields of GWarBattleSkillMeteo_NOT but has no team byte.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6019;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, byPosX);
            Marshaler.Write(__msg, byPosY);
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarBattlePing_NOT, (RmiID)6019);
        }
        public Boolean GWarBattlePing_NOT(HostID[] remotes, RmiContext rmiContext, Byte byPosX, Byte byPosY)        // S2C
        {
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6019;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, byPosX);
            Marshaler.Write(__msg, byPosY);
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarBattlePing_NOT, (RmiID)6019);
        }

        //
        // stub functions
        //
        public Boolean GWarBattleSkillHaste_ACK(HostID remote, RmiContext rmiContext, Int32 nRet)        // S2C
        {
            // GWarBattleSkillHaste_ACK carries only nRet. Unlike the MagicEye, Meteo and Knockback
            // skill replies, it has no nCooltime field.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6020;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRet);
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarBattleSkillHaste_ACK, (RmiID)6020);
        }
        public Boolean GWarBattleSkillHaste_ACK(HostID[] remotes, RmiContext rmiContext, Int32 nRet)        // S2C
        {
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6020;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRet);
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarBattleSkillHaste_ACK, (RmiID)6020);
        }

        //
        // stub functions
        //
        public Boolean GWarUserHistory_ACK(HostID remote, RmiContext rmiContext, Int32 nRet, List<byte> jInfo)        // S2C
        {
            // GWarUserHistory_ACK pairs an Int32 result with a byte list, the same sequence as
            // GWarLogin_ACK, under ID 6021.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6021;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRet);
            JP2P.JMarshaler.Write(__msg, jInfo);
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarUserHistory_ACK, (RmiID)6021);
        }
        public Boolean GWarUserHistory_ACK(HostID[] remotes, RmiContext rmiContext, Int32 nRet, List<byte> jInfo)        // S2C
        {
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6021;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRet);
            JP2P.JMarshaler.Write(__msg, jInfo);
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarUserHistory_ACK, (RmiID)6021);
        }

        //
        // stub functions
        //
        public Boolean GWarBattlePVPAllLoadingFinish_NOT(HostID remote, RmiContext rmiContext)        // S2C
        {
            // GWarBattlePVPAllLoadingFinish_NOT has no arguments, so its message holds only the ID
            // 6022 and the ID alone conveys the event.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6022;
            __msg.Write(__rmiID);
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarBattlePVPAllLoadingFinish_NOT, (RmiID)6022);
        }
        public Boolean GWarBattlePVPAllLoadingFinish_NOT(HostID[] remotes, RmiContext rmiContext)        // S2C
        {
            // Even with an empty payload, the simple-packet mode is still set and the ID is still
            // written before the message is sent.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6022;
            __msg.Write(__rmiID);
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarBattlePVPAllLoadingFinish_NOT, (RmiID)6022);
        }

        //
        // stub functions
        //
        public Boolean GWarBattleSkillMagicEye_ACK(HostID remote, RmiContext rmiContext, Int32 nRet, Int32 nCooltime)        // S2C
        {
            // GWarBattleSkillMagicEye_ACK writes nRet then nCooltime, both Int32.
            // GWarBattleSkillMeteo_ACK (6024) and GWarBattleSkillKnockback_ACK (6035) use the same
            // layout, so their IDs are the only thing that tells the three apart.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6023;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRet);
            Marshaler.Write(__msg, nCooltime);
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarBattleSkillMagicEye_ACK, (RmiID)6023);
        }
        public Boolean GWarBattleSkillMagicEye_ACK(HostID[] remotes, RmiContext rmiContext, Int32 nRet, Int32 nCooltime)        // S2C
        {
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6023;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRet);
            Marshaler.Write(__msg, nCooltime);
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarBattleSkillMagicEye_ACK, (RmiID)6023);
        }

        //
        // stub functions
        //
        public Boolean GWarBattleSkillMeteo_ACK(HostID remote, RmiContext rmiContext, Int32 nRet, Int32 nCooltime)        // S2C
        {
            // GWarBattleSkillMeteo_ACK has the same two-Int32 layout under ID 6024.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6024;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRet);
            Marshaler.Write(__msg, nCooltime);
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarBattleSkillMeteo_ACK, (RmiID)6024);
        }
        public Boolean GWarBattleSkillMeteo_ACK(HostID[] remotes, RmiContext rmiContext, Int32 nRet, Int32 nCooltime)        // S2C
        {
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6024;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRet);
            Marshaler.Write(__msg, nCooltime);
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarBattleSkillMeteo_ACK, (RmiID)6024);
        }

        //
        // stub functions
        //
        public Boolean GWarLoginDualConnect_NOT(HostID remote, RmiContext rmiContext)        // S2C
        {
            // GWarLoginDualConnect_NOT also has no payload. The message is just ID 6025.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6025;
            __msg.Write(__rmiID);
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarLoginDualConnect_NOT, (RmiID)6025);
        }
        public Boolean GWarLoginDualConnect_NOT(HostID[] remotes, RmiContext rmiContext)        // S2C
        {
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6025;
            __msg.Write(__rmiID);
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarLoginDualConnect_NOT, (RmiID)6025);
        }

        //
        // stub functions
        //
        public Boolean GWarUnitSelect_ACK(HostID remote, RmiContext rmiContext, Int32 nRet, JEvtSys.JEventBuff jBuff)        // S2C
        {
            // GWarUnitSelect_ACK writes nRet and then a JEvtSys.JEventBuff rather than a byte
            // list. JP2P.JMarshaler is chosen by argument type, so this call resolves to a
            // different overload from the list-based methods.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6026;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRet);
            JP2P.JMarshaler.Write(__msg, jBuff);
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarUnitSelect_ACK, (RmiID)6026);
        }
        public Boolean GWarUnitSelect_ACK(HostID[] remotes, RmiContext rmiContext, Int32 nRet, JEvtSys.JEventBuff jBuff)        // S2C
        {
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6026;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRet);
            JP2P.JMarshaler.Write(__msg, jBuff);
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarUnitSelect_ACK, (RmiID)6026);
        }

        //
        // stub functions
        //
        public Boolean GWarStatusBoard_ACK(HostID remote, RmiContext rmiContext, JEvtSys.JEventBuff jBuff)        // S2C
        {
            // GWarStatusBoard_ACK carries only the JEventBuff, with no result code ahead of it.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6027;
            __msg.Write(__rmiID);
            JP2P.JMarshaler.Write(__msg, jBuff);
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarStatusBoard_ACK, (RmiID)6027);
        }
        public Boolean GWarStatusBoard_ACK(HostID[] remotes, RmiContext rmiContext, JEvtSys.JEventBuff jBuff)        // S2C
        {
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6027;
            __msg.Write(__rmiID);
            JP2P.JMarshaler.Write(__msg, jBuff);
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarStatusBoard_ACK, (RmiID)6027);
        }

        //
        // stub functions
        //
        public Boolean GWarSkirmishEnemyList_ACK(HostID remote, RmiContext rmiContext, Int32 nRet, JEvtSys.JEventBuff jBuff)        // S2C
        {
            // GWarSkirmishEnemyList_ACK uses the Int32-then-JEventBuff layout under ID 6028.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6028;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRet);
            JP2P.JMarshaler.Write(__msg, jBuff);
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarSkirmishEnemyList_ACK, (RmiID)6028);
        }
        public Boolean GWarSkirmishEnemyList_ACK(HostID[] remotes, RmiContext rmiContext, Int32 nRet, JEvtSys.JEventBuff jBuff)        // S2C
        {
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6028;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRet);
            JP2P.JMarshaler.Write(__msg, jBuff);
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarSkirmishEnemyList_ACK, (RmiID)6028);
        }

        //
        // stub functions
        //
        public Boolean GWarSkirmishStart_ACK(HostID remote, RmiContext rmiContext, Int32 nRet, Byte byPlayCnt)        // S2C
        {
            // GWarSkirmishStart_ACK follows nRet with byPlayCnt as a single Byte, so the count it
            // carries ranges from 0 to 255.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6029;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRet);
            Marshaler.Write(__msg, byPlayCnt);
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarSkirmishStart_ACK, (RmiID)6029);
        }
        public Boolean GWarSkirmishStart_ACK(HostID[] remotes, RmiContext rmiContext, Int32 nRet, Byte byPlayCnt)        // S2C
        {
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6029;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRet);
            Marshaler.Write(__msg, byPlayCnt);
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarSkirmishStart_ACK, (RmiID)6029);
        }

        //
        // stub functions
        //
        public Boolean GWarSkirmishFinish_ACK(HostID remote, RmiContext rmiContext, Int32 nRet, JEvtSys.JEventBuff jBuff)        // S2C
        {
            // GWarSkirmishFinish_ACK, ID 6030, shares the Int32-then-JEventBuff layout with 6028,
            // 6031 and 6032.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6030;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRet);
            JP2P.JMarshaler.Write(__msg, jBuff);
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarSkirmishFinish_ACK, (RmiID)6030);
        }
        public Boolean GWarSkirmishFinish_ACK(HostID[] remotes, RmiContext rmiContext, Int32 nRet, JEvtSys.JEventBuff jBuff)        // S2C
        {
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6030;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRet);
            JP2P.JMarshaler.Write(__msg, jBuff);
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarSkirmishFinish_ACK, (RmiID)6030);
        }

        //
        // stub functions
        //
        public Boolean GWarSkirmishRecord_ACK(HostID remote, RmiContext rmiContext, Int32 nRet, JEvtSys.JEventBuff jBuff)        // S2C
        {
            // GWarSkirmishRecord_ACK writes the same two fields under ID 6031.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6031;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRet);
            JP2P.JMarshaler.Write(__msg, jBuff);
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarSkirmishRecord_ACK, (RmiID)6031);
        }
        public Boolean GWarSkirmishRecord_ACK(HostID[] remotes, RmiContext rmiContext, Int32 nRet, JEvtSys.JEventBuff jBuff)        // S2C
        {
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6031;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRet);
            JP2P.JMarshaler.Write(__msg, jBuff);
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarSkirmishRecord_ACK, (RmiID)6031);
        }

        //
        // stub functions
        //
        public Boolean GWarSkirmishReplayGet_ACK(HostID remote, RmiContext rmiContext, Int32 nRet, JEvtSys.JEventBuff jBuff)        // S2C
        {
            // GWarSkirmishReplayGet_ACK writes the same two fields under ID 6032.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6032;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRet);
            JP2P.JMarshaler.Write(__msg, jBuff);
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarSkirmishReplayGet_ACK, (RmiID)6032);
        }
        public Boolean GWarSkirmishReplayGet_ACK(HostID[] remotes, RmiContext rmiContext, Int32 nRet, JEvtSys.JEventBuff jBuff)        // S2C
        {
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6032;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRet);
            JP2P.JMarshaler.Write(__msg, jBuff);
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarSkirmishReplayGet_ACK, (RmiID)6032);
        }

        //
        // stub functions
        //
        public Boolean GWarAllChat_NOT(HostID remote, RmiContext rmiContext, JEvtSys.JEventBuff jBuff)        // S2C
        {
            // GWarAllChat_NOT writes only a JEventBuff. The array overload below lets one
            // serialized message reach many hosts at once.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6033;
            __msg.Write(__rmiID);
            JP2P.JMarshaler.Write(__msg, jBuff);
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarAllChat_NOT, (RmiID)6033);
        }
        public Boolean GWarAllChat_NOT(HostID[] remotes, RmiContext rmiContext, JEvtSys.JEventBuff jBuff)        // S2C
        {
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6033;
            __msg.Write(__rmiID);
            JP2P.JMarshaler.Write(__msg, jBuff);
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarAllChat_NOT, (RmiID)6033);
        }

        //
        // stub functions
        //
        public Boolean GWarBattleSkillKnockback_NOT(HostID remote, RmiContext rmiContext, Byte byPosX, Byte byPosY, Byte byTeam)        // S2C
        {
            // GWarBattleSkillKnockback_NOT has the same three-Byte layout as
            // GWarBattleSkillMeteo_NOT, X, Y and team, under ID 6034 instead of 6011.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6034;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, byPosX);
            Marshaler.Write(__msg, byPosY);
            Marshaler.Write(__msg, byTeam);
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarBattleSkillKnockback_NOT, (RmiID)6034);
        }
        public Boolean GWarBattleSkillKnockback_NOT(HostID[] remotes, RmiContext rmiContext, Byte byPosX, Byte byPosY, Byte byTeam)        // S2C
        {
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6034;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, byPosX);
            Marshaler.Write(__msg, byPosY);
            Marshaler.Write(__msg, byTeam);
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarBattleSkillKnockback_NOT, (RmiID)6034);
        }

        //
        // stub functions
        //
        public Boolean GWarBattleSkillKnockback_ACK(HostID remote, RmiContext rmiContext, Int32 nRet, Int32 nCooltime)        // S2C
        {
            // GWarBattleSkillKnockback_ACK, ID 6035, has the highest ID in this class and uses the
            // nRet-then-nCooltime layout.
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6035;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRet);
            Marshaler.Write(__msg, nCooltime);
            return RmiSend(new HostID[1] { remote }, rmiContext, __msg, RmiName_GWarBattleSkillKnockback_ACK, (RmiID)6035);
        }
        public Boolean GWarBattleSkillKnockback_ACK(HostID[] remotes, RmiContext rmiContext, Int32 nRet, Int32 nCooltime)        // S2C
        {
            Message __msg = new Message();
            __msg.SimplePacketMode = core.IsSimplePacketMode();
            RmiID __rmiID = (RmiID)6035;
            __msg.Write(__rmiID);
            Marshaler.Write(__msg, nRet);
            Marshaler.Write(__msg, nCooltime);
            return RmiSend(remotes, rmiContext, __msg, RmiName_GWarBattleSkillKnockback_ACK, (RmiID)6035);
        }
        /// <summary>
        /// The override returns Common.RmiIDList as it is and does not build a list from the
        /// literals used above. What it reports therefore depends only on Common, and a new message
        /// ID added here is not included unless Common includes it.
        /// </summary>
        public override RmiID[] GetRmiIDList()
        {
            return Common.RmiIDList;
        }

    }
}
