namespace JRmiSet
{
    using FenviDex;
    using JClass;
    using JEvtSys;
    using Nettention.Proud;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Binds the guild-war server-to-client messages to the game: the lobby (PageGuildWar), the
    /// war map (Info.GuildWarManager, which forwards to GuildWarWorld and PagePlayGuildWar), the
    /// PVP battles on the map and the skirmish. Byte-list payloads are JEventBuff contents; the
    /// field order each handler reads is given in its summary. Every handler returns true.
    /// </summary>
    public class GuildS2CStub
    {
        public GuildS2C.Stub stub = new GuildS2C.Stub();

        public GuildS2CStub()
        {
            stub.GWarLogin_ACK = GWarLogin_ACK;
            stub.GWarMatchApply_ACK = GWarMatchApply_ACK;
            stub.GWarBuffDonate_ACK = GWarBuffDonate_ACK;
            stub.GWarMatchCancel_ACK = GWarMatchCancel_ACK;
            stub.GWarBattleJoin_ACK = GWarBattleJoin_ACK;
            stub.GWarBattleJoin_NOT = GWarBattleJoin_NOT;
            stub.GWarBattleMove_NOT = GWarBattleMove_NOT;
            stub.GWarBattlePVPStart_NOT = GWarBattlePVPStart_NOT;
            stub.GWarBattlePVPFinish_NOT = GWarBattlePVPFinish_NOT;
            stub.GWarBattleSkillMagicEye_NOT = GWarBattleSkillMagicEye_NOT;
            stub.GWarBattleSkillMeteo_NOT = GWarBattleSkillMeteo_NOT;
            stub.GWarBattleFinish_NOT = GWarBattleFinish_NOT;
            stub.GWarBattleLeave_ACK = GWarBattleLeave_ACK;
            stub.GWarBattleLeave_NOT = GWarBattleLeave_NOT;
            stub.GWarBattlePVPFinishUserUpdate_NOT = GWarBattlePVPFinishUserUpdate_NOT;
            stub.GWarBattleScore_NOT = GWarBattleScore_NOT;
            stub.GWarBattleSkillMagicEyeFinish_NOT = GWarBattleSkillMagicEyeFinish_NOT;
            stub.GWarBattleSkillSoldierRecovery_NOT = GWarBattleSkillSoldierRecovery_NOT;
            stub.GWarBattlePing_NOT = GWarBattlePing_NOT;
            stub.GWarBattleSkillHaste_ACK = GWarBattleSkillHaste_ACK;
            stub.GWarUserHistory_ACK = GWarUserHistory_ACK;
            stub.GWarBattlePVPAllLoadingFinish_NOT = GWarBattlePVPAllLoadingFinish_NOT;
            stub.GWarBattleSkillMagicEye_ACK = GWarBattleSkillMagicEye_ACK;
            stub.GWarBattleSkillMeteo_ACK = GWarBattleSkillMeteo_ACK;
            stub.GWarLoginDualConnect_NOT = GWarLoginDualConnect_NOT;
            stub.GWarUnitSelect_ACK = GWarUnitSelect_ACK;
            stub.GWarStatusBoard_ACK = GWarStatusBoard_ACK;
            stub.GWarSkirmishEnemyList_ACK = GWarSkirmishEnemyList_ACK;
            stub.GWarSkirmishStart_ACK = GWarSkirmishStart_ACK;
            stub.GWarSkirmishFinish_ACK = GWarSkirmishFinish_ACK;
            stub.GWarSkirmishRecord_ACK = GWarSkirmishRecord_ACK;
            stub.GWarSkirmishReplayGet_ACK = GWarSkirmishReplayGet_ACK;
            stub.GWarAllChat_NOT = GWarAllChat_NOT;
            stub.GWarBattleSkillKnockback_NOT = GWarBattleSkillKnockback_NOT;
            stub.GWarBattleSkillKnockback_ACK = GWarBattleSkillKnockback_ACK;
        }

        static JEventBuff _buff(List<byte> list)
        {
            JEventBuff jBuff = new JEventBuff();
            jBuff.m_listBuff = list;
            return jBuff;
        }

        static bool _ok(int nRet)
        {
            return nRet == (int)JError.PROTOCOL_RET_SUCCESS;
        }

        static void _error(int nRet)
        {
            PageMgr.AddSystemMessage(STR.Get(((JError)nRet).ToString()), string.Empty, string.Empty, string.Empty);
            Debug.Log("[Guild] Error: " + (JError)nRet);
        }

        static void _remove_waiting()
        {
            if (PageWaiting.obj)
                PageMgr.RemoveTop(PageWaiting.obj);
        }

        static bool _is_guild_war_pvp()
        {
            return World.single && World.single.m_eWorldType == World.Type.GuildWarPVP;
        }

        #region Lobby
        /// <summary>
        /// jInfo: List&lt;JGWarRecord&gt; records, JGWarResultInfo own guild, JGWarResultInfo enemy
        /// guild, byte EGWarstate, int start time, int remain seconds, byte job, bool joined,
        /// JGuildWarBuffDonate own, JGuildWarBuffDonate enemy, JGuildWarSkirmishInfo,
        /// Dictionary&lt;byte, JArenaTeamInfo&gt; skirmish defence teams. In the matching state the
        /// remain seconds run to the match.
        /// </summary>
        protected bool GWarLogin_ACK(HostID remote, RmiContext rmiContext, int nRet, List<byte> jInfo)
        {
            if (!_ok(nRet))
            {
                if ((JError)nRet == JError.PROTOCOL_RET_DUPLECONNECTION)
                {
                    PageMgr.AddDoubleConnecMsgBox();
                    return true;
                }
                PageMsgBox msg = PageMgr.AddMsgBox();
                msg.SetConfirm(((JError)nRet).ToString(), ">Guild");
                return true;
            }

            List<JGWarRecord> listRecord = new List<JGWarRecord>();
            JGWarResultInfo jMy = new JGWarResultInfo();
            JGWarResultInfo jOther = new JGWarResultInfo();
            byte byState = 0;
            int nStartTime = 0;
            int nRemainTime = 0;
            byte byJob = 0;
            bool bJoin = false;
            JGuildWarBuffDonate jMyBuff = new JGuildWarBuffDonate();
            JGuildWarBuffDonate jOtherBuff = new JGuildWarBuffDonate();
            JGuildWarSkirmishInfo jSkirmish = new JGuildWarSkirmishInfo();
            Dictionary<byte, JArenaTeamInfo> dictTeam = new Dictionary<byte, JArenaTeamInfo>();
            _buff(jInfo).Get(ref listRecord).Get(ref jMy).Get(ref jOther).Get(ref byState).Get(ref nStartTime).Get(ref nRemainTime)
                .Get(ref byJob).Get(ref bJoin).Get(ref jMyBuff).Get(ref jOtherBuff).Get(ref jSkirmish).Get(ref dictTeam);

            JDict.EGWarstate eState = (JDict.EGWarstate)byState;
            if (eState == JDict.EGWarstate.eMatching)
                RemainTime.Set(RemainTime.EType.eGuildWarMatchRemainTime, nRemainTime);

            Info.GuildWarManager.SetBasicInfo(jMy, jOther);
            if (PageGuildWar.obj == null)
                return true;

            PageGuildWar.obj.SetInfo(listRecord, jMy, jOther, eState, nStartTime, nRemainTime, byJob, bJoin);
            PageGuildWar.obj.SetBuffInfo(jMyBuff, jOtherBuff);
            PageGuildWar.obj.SetSkirmishInfo(jSkirmish, dictTeam);
            return true;
        }

        /// <summary>
        /// The guild paid the request price (nGuildDonatePoint is what is left); the lobby is
        /// reloaded with GWarLogin_REQ, whose reply carries the matching state and time.
        /// </summary>
        protected bool GWarMatchApply_ACK(HostID remote, RmiContext rmiContext, int nRet, int nGuildDonatePoint)
        {
            _remove_waiting();
            // The confirmation box ("guild_war_match_start" / "_cancel") stays under the waiting page until the reply.
            if (PageMsgBox.obj)
                PageMgr.RemoveTop(PageMsgBox.obj);
            if (!_ok(nRet))
            {
                _error(nRet);
                return true;
            }

            Info.myGuild.guildPt = nGuildDonatePoint;
            JGuildClient.Obj.GWarLogin_REQ(Info._sSelectServerUID);
            return true;
        }

        protected bool GWarMatchCancel_ACK(HostID remote, RmiContext rmiContext, int nRet, int nGuildDonatePoint)
        {
            _remove_waiting();
            // The confirmation box ("guild_war_match_start" / "_cancel") stays under the waiting page until the reply.
            if (PageMsgBox.obj)
                PageMgr.RemoveTop(PageMsgBox.obj);
            if (!_ok(nRet))
            {
                _error(nRet);
                return true;
            }

            Info.myGuild.guildPt = nGuildDonatePoint;
            if (PageGuildWar.obj)
                PageGuildWar.obj.RefreshState(JDict.EGWarstate.eNone);
            return true;
        }

        /// <summary>
        /// Gold and guild points left after the donation, and the guild's four buff totals.
        /// </summary>
        protected bool GWarBuffDonate_ACK(HostID remote, RmiContext rmiContext, int nRet, byte byBuffIdx, int nCurGWarDonate, int nCurUserDonate, int nCurGold, int nCurGPoint, int nBuffDonate1, int nBuffDonate2, int nBuffDonate3, int nBuffDonate4)
        {
            _remove_waiting();
            if (!_ok(nRet))
            {
                _error(nRet);
                return true;
            }

            Info.jAccountInfo.m_nGold = nCurGold;
            Info.myGuild.guildPt = nCurGPoint;

            if (PageGuildWarBuffUpgrade.obj)
                PageMgr.RemoveTop(PageGuildWarBuffUpgrade.obj);
            if (PageGuildWar.obj)
                PageGuildWar.obj.RefreshBuffInfo(nBuffDonate1, nBuffDonate2, nBuffDonate3, nBuffDonate4, byBuffIdx);
            return true;
        }

        /// <summary>
        /// jBuff: List&lt;JGuildWarStatusBoard&gt; red team, List&lt;JGuildWarStatusBoard&gt; blue team.
        /// </summary>
        protected bool GWarStatusBoard_ACK(HostID remote, RmiContext rmiContext, JEventBuff jBuff)
        {
            List<JGuildWarStatusBoard> listRed = new List<JGuildWarStatusBoard>();
            List<JGuildWarStatusBoard> listBlue = new List<JGuildWarStatusBoard>();
            jBuff.Get(ref listRed).Get(ref listBlue);

            if (PageGuildWarStatusBoard.obj)
                PageGuildWarStatusBoard.obj.SetInfo(listRed, listBlue);
            return true;
        }

        protected bool GWarUserHistory_ACK(HostID remote, RmiContext rmiContext, int nRet, List<byte> jInfo)
        {
            // Nothing in the client requests or shows the history.
            Debug.Log("[Guild] GWarUserHistory_ACK " + (JError)nRet);
            return true;
        }

        /// <summary>
        /// Another login took over this account: the link is closed and the guild scene shows the
        /// double-connection box (PageGuildInfo reads isDoubleConnect).
        /// </summary>
        protected bool GWarLoginDualConnect_NOT(HostID remote, RmiContext rmiContext)
        {
            JGuildWarManager.isDoubleConnect = true;
            JGuildClient.Obj.Shutdown();
            PageMgr.LoadScene("Guild");
            return true;
        }
        #endregion

        #region War map
        /// <summary>
        /// jInfo: JGuildWarMapInfo (tiles and the own team's users). The map scene is loaded next.
        /// </summary>
        protected bool GWarBattleJoin_ACK(HostID remote, RmiContext rmiContext, int nRet, List<byte> jInfo)
        {
            _remove_waiting();
            if (!_ok(nRet))
            {
                _error(nRet);
                return true;
            }

            JGuildWarMapInfo jMapInfo = new JGuildWarMapInfo();
            _buff(jInfo).Get(ref jMapInfo);
            Info.GuildWarManager.SetMapInfo(jMapInfo);

            PageMgr.LoadScene("BattleGuildWar");
            return true;
        }

        /// <summary>
        /// jInfo: JGuildWarUser who entered the map.
        /// </summary>
        protected bool GWarBattleJoin_NOT(HostID remote, RmiContext rmiContext, List<byte> jInfo)
        {
            JGuildWarUser jUser = new JGuildWarUser();
            _buff(jInfo).Get(ref jUser);
            Info.GuildWarManager.AddUser(jUser);
            return true;
        }

        /// <summary>
        /// jInfo: JGuildWarUser after the move, List&lt;JGuildWarMapTile&gt; tiles that changed for
        /// the user's team.
        /// </summary>
        protected bool GWarBattleMove_NOT(HostID remote, RmiContext rmiContext, List<byte> jInfo)
        {
            JGuildWarUser jUser = new JGuildWarUser();
            List<JGuildWarMapTile> listTile = new List<JGuildWarMapTile>();
            _buff(jInfo).Get(ref jUser).Get(ref listTile);

            Info.GuildWarManager.UpdateUnitInfo(jUser);
            Info.GuildWarManager.AllUpdateTileInfo(listTile, jUser.m_byTeam);
            return true;
        }

        protected bool GWarBattleLeave_ACK(HostID remote, RmiContext rmiContext, int nRet)
        {
            // The client shuts the link down right after GWarBattleLeave_REQ.
            return true;
        }

        protected bool GWarBattleLeave_NOT(HostID remote, RmiContext rmiContext, byte byTeam, int nAccountUID, byte byPosX, byte byPosY)
        {
            Info.GuildWarManager.RemoveUser(byTeam, nAccountUID);
            return true;
        }

        protected bool GWarBattleScore_NOT(HostID remote, RmiContext rmiContext, int nRedScore, int nBlueScore)
        {
            Info.GuildWarManager.SetScore(nRedScore, nBlueScore);
            if (PagePlayGuildWar.obj)
                PagePlayGuildWar.obj.RefreshInfo();
            return true;
        }

        /// <summary>
        /// jInfo: List&lt;JContributeExtend&gt; red team, List&lt;JContributeExtend&gt; blue team. On
        /// the map the result shows at once; from a battle it shows when the map is entered again
        /// (GuildWarWorld.Start reads the finish info).
        /// </summary>
        protected bool GWarBattleFinish_NOT(HostID remote, RmiContext rmiContext, byte byResult, List<byte> jInfo)
        {
            List<JContributeExtend> listRed = new List<JContributeExtend>();
            List<JContributeExtend> listBlue = new List<JContributeExtend>();
            _buff(jInfo).Get(ref listRed).Get(ref listBlue);

            Info.GuildWarManager.SetFinishInfo(byResult, listRed, listBlue);

            if (GuildWarWorld.obj && PageBattleTitle.obj == null && PageLoading.obj == null)
            {
                PageBattleTitle page = PageMgr.Add("PopupBattleTitle") as PageBattleTitle;
                page.SetGuildWarReward(byResult, listRed, listBlue);
                GuildWarWorld.obj.FinishGuildWar();
            }
            return true;
        }

        /// <summary>
        /// jInfo: JGuildWarUser of the own account with the chosen units.
        /// </summary>
        protected bool GWarUnitSelect_ACK(HostID remote, RmiContext rmiContext, int nRet, JEventBuff jBuff)
        {
            _remove_waiting();
            if (!_ok(nRet))
            {
                _error(nRet);
                return true;
            }

            JGuildWarUser jUser = new JGuildWarUser();
            jBuff.Get(ref jUser);
            Info.GuildWarManager.UpdateUnitInfo(jUser, false);

            if (PageGuildWarPVPUserInfo.obj)
                PageMgr.RemoveTop(PageGuildWarPVPUserInfo.obj);
            return true;
        }

        /// <summary>
        /// jBuff: byte team, string nick, string message.
        /// </summary>
        protected bool GWarAllChat_NOT(HostID remote, RmiContext rmiContext, JEventBuff jBuff)
        {
            byte byTeam = 0;
            string strNick = string.Empty;
            string strMsg = string.Empty;
            jBuff.Get(ref byTeam).Get(ref strNick).Get(ref strMsg);

            if (PagePlayGuildWar.obj)
            {
                PagePlayGuildWar.obj.AddAllChatMsg(byTeam, strNick, strMsg, false);
                PagePlayGuildWar.obj.RefreshChatBox();
            }
            return true;
        }
        #endregion

        #region Skills
        protected bool GWarBattlePing_NOT(HostID remote, RmiContext rmiContext, byte byPosX, byte byPosY)
        {
            Info.GuildWarManager.UseSkillPoint(GuildWarSkillButton.Type.Ping, byPosX, byPosY, false);
            return true;
        }

        /// <summary>
        /// jInfo: byte team, byte x, byte y, List&lt;JGuildWarMapTile&gt; tiles the magic eye reveals
        /// (and holds: the pieces on them freeze until it finishes).
        /// </summary>
        protected bool GWarBattleSkillMagicEye_NOT(HostID remote, RmiContext rmiContext, List<byte> jInfo)
        {
            byte byTeam = 0, byPosX = 0, byPosY = 0;
            List<JGuildWarMapTile> listTile = new List<JGuildWarMapTile>();
            _buff(jInfo).Get(ref byTeam).Get(ref byPosX).Get(ref byPosY).Get(ref listTile);

            Info.GuildWarManager.UseSkillRange(GuildWarSkillButton.Type.Detect, byPosX, byPosY, byTeam);
            Info.GuildWarManager.AllUpdateTileInfo(listTile, byTeam);
            if (GuildWarWorld.obj)
                GuildWarWorld.obj.UpdateFreezing(listTile, byTeam, false);
            return true;
        }

        /// <summary>
        /// jInfo: byte team, List&lt;JGuildWarMapTile&gt; tiles hidden again.
        /// </summary>
        protected bool GWarBattleSkillMagicEyeFinish_NOT(HostID remote, RmiContext rmiContext, List<byte> jInfo)
        {
            byte byTeam = 0;
            List<JGuildWarMapTile> listTile = new List<JGuildWarMapTile>();
            _buff(jInfo).Get(ref byTeam).Get(ref listTile);

            Info.GuildWarManager.AllUpdateTileInfo(listTile, byTeam);
            if (GuildWarWorld.obj)
            {
                GuildWarWorld.obj.UpdateFreezing(listTile, byTeam, true);
                GuildWarWorld.obj.RemoveScanLight(byTeam);
            }
            return true;
        }

        protected bool GWarBattleSkillMagicEye_ACK(HostID remote, RmiContext rmiContext, int nRet, int nCooltime)
        {
            if (!_ok(nRet))
            {
                _error(nRet);
                return true;
            }
            if (Info.GuildWarManager.ownUser != null)
                Info.GuildWarManager.ownUser.m_nRemainSkillCoolTime1 = nCooltime;
            return true;
        }

        protected bool GWarBattleSkillMeteo_NOT(HostID remote, RmiContext rmiContext, byte byPosX, byte byPosY, byte byTeam)
        {
            Info.GuildWarManager.ActivateMeteo(byTeam, byPosX, byPosY);
            return true;
        }

        protected bool GWarBattleSkillMeteo_ACK(HostID remote, RmiContext rmiContext, int nRet, int nCooltime)
        {
            if (!_ok(nRet))
            {
                _error(nRet);
                return true;
            }
            if (Info.GuildWarManager.ownUser != null)
                Info.GuildWarManager.ownUser.m_nRemainSkillCoolTime2 = nCooltime;
            return true;
        }

        protected bool GWarBattleSkillKnockback_NOT(HostID remote, RmiContext rmiContext, byte byPosX, byte byPosY, byte byTeam)
        {
            Info.GuildWarManager.ActivateKnockBack(byTeam, byPosX, byPosY);
            return true;
        }

        protected bool GWarBattleSkillKnockback_ACK(HostID remote, RmiContext rmiContext, int nRet, int nCooltime)
        {
            if (!_ok(nRet))
            {
                _error(nRet);
                return true;
            }
            if (Info.GuildWarManager.ownUser != null)
                Info.GuildWarManager.ownUser.m_nRemainSkillCoolTime3 = nCooltime;
            return true;
        }

        protected bool GWarBattleSkillHaste_ACK(HostID remote, RmiContext rmiContext, int nRet)
        {
            if (!_ok(nRet))
            {
                _error(nRet);
                return true;
            }
            Info.GuildWarManager.UseSkillHaste(true);
            return true;
        }

        /// <summary>
        /// jInfo: byte team, int account UID, List&lt;float&gt; unit HP after the recovery.
        /// </summary>
        protected bool GWarBattleSkillSoldierRecovery_NOT(HostID remote, RmiContext rmiContext, List<byte> jInfo)
        {
            byte byTeam = 0;
            int nUID = -1;
            List<float> listHP = new List<float>();
            _buff(jInfo).Get(ref byTeam).Get(ref nUID).Get(ref listHP);

            Info.GuildWarManager.UseSkillRecovery(byTeam, nUID, listHP);
            return true;
        }
        #endregion

        #region PVP on the map
        /// <summary>
        /// jTargetInfo: JGWarPVPUserInfo of the opponent. The enemy popup counts down and starts
        /// the battle; if the map is still loading it opens once loaded.
        /// </summary>
        protected bool GWarBattlePVPStart_NOT(HostID remote, RmiContext rmiContext, int nRoomUID, List<byte> jTargetInfo, int nAdminHostID)
        {
            JGWarPVPUserInfo jEnemy = new JGWarPVPUserInfo();
            _buff(jTargetInfo).Get(ref jEnemy);
            jEnemy.m_nRoomUID = nRoomUID;
            Info.guildwarPVPEnemyInfo = jEnemy;

            JGuildClient.Obj.SetAdminID(nAdminHostID);
            JGuildClient.Obj.isAllLoading = false;
            Info.GuildWarManager.isMatchPVPalreadyFinish = false;
            Info.GuildWarManager.isMatchPVPalreadyResult = false;

            if (GuildWarWorld.obj && PageLoading.obj == null)
                PageMgr.Add("PopupGuildWarPVPEnemyInfo");
            else
                Info.GuildWarManager.isReserveMatchPVP = true;
            return true;
        }

        protected bool GWarBattlePVPAllLoadingFinish_NOT(HostID remote, RmiContext rmiContext)
        {
            JGuildClient.Obj.isAllLoading = true;
            return true;
        }

        /// <summary>
        /// jInfo: List&lt;float&gt; HP of the own units after the battle, applied when the map is
        /// entered again. A result that arrives before the battle is up is shown by
        /// CheckPVPFinish once it is.
        /// </summary>
        protected bool GWarBattlePVPFinish_NOT(HostID remote, RmiContext rmiContext, bool bWin, List<byte> jInfo)
        {
            List<float> listHP = new List<float>();
            _buff(jInfo).Get(ref listHP);
            Info.GuildWarManager.listHP = listHP;
            if (World.single != null)
                World.single.ReportFinishResult();

            if (_is_guild_war_pvp() && PageLoading.obj == null)
            {
                // The battle's start title may still be up when the rival leaves at once: the result takes its place.
                if (PageBattleTitle.obj != null)
                    PageMgr.RemoveTop(PageBattleTitle.obj);
                PageBattleTitle page = (PageBattleTitle)PageMgr.Add("PopupBattleTitle");
                page.SetGuildWarPVPReward(bWin);
            }
            else
            {
                Info.GuildWarManager.isMatchPVPalreadyFinish = true;
                Info.GuildWarManager.isMatchPVPalreadyResult = bWin;
            }
            return true;
        }

        /// <summary>
        /// jInfo: string winner nick, byte winner team, JGuildWarUser loser, JGuildWarUser winner (a
        /// meteo's victim is both; its caster's nick and team win). The kill goes to the history;
        /// both users are refreshed, the dead one in place (back at its camp, dying).
        /// </summary>
        protected bool GWarBattlePVPFinishUserUpdate_NOT(HostID remote, RmiContext rmiContext, List<byte> jInfo)
        {
            string strKillNick = string.Empty;
            byte byKillTeam = 0;
            JGuildWarUser jDieUser = new JGuildWarUser();
            JGuildWarUser jWinUser = new JGuildWarUser();
            _buff(jInfo).Get(ref strKillNick).Get(ref byKillTeam).Get(ref jDieUser).Get(ref jWinUser);

            Info.GuildWarManager.UpdateHistoryInfo(strKillNick, byKillTeam, jDieUser, jDieUser.m_nUID != jWinUser.m_nUID);
            Info.GuildWarManager.UpdateUnitInfo(jDieUser, false);
            Info.GuildWarManager.UpdateUnitInfo(jWinUser);
            return true;
        }
        #endregion

        #region Skirmish
        /// <summary>
        /// jBuff: JGuildWarSkirmishInfo, List&lt;JGuildWarSkirmishEnemyInfo&gt;. Entering from the
        /// lobby or coming back from a skirmish battle loads the skirmish scene.
        /// </summary>
        protected bool GWarSkirmishEnemyList_ACK(HostID remote, RmiContext rmiContext, int nRet, JEventBuff jBuff)
        {
            _remove_waiting();
            Info.sendSkirmishList = false;
            if (!_ok(nRet))
            {
                _error(nRet);
                return true;
            }

            JGuildWarSkirmishInfo jInfo = new JGuildWarSkirmishInfo();
            List<JGuildWarSkirmishEnemyInfo> listEnemy = new List<JGuildWarSkirmishEnemyInfo>();
            jBuff.Get(ref jInfo).Get(ref listEnemy);

            PageSkirmish.jInfo = jInfo;
            PageSkirmish.listEnemyInfo = listEnemy;

            if (PageSkirmish.obj == null)
                PageMgr.LoadScene("Skirmish");
            return true;
        }

        /// <summary>
        /// byPlayCnt: skirmish plays left; the battle against Info.jSkirmishEnemyInfo starts.
        /// </summary>
        protected bool GWarSkirmishStart_ACK(HostID remote, RmiContext rmiContext, int nRet, byte byPlayCnt)
        {
            _remove_waiting();
            if (!_ok(nRet))
            {
                _error(nRet);
                return true;
            }

            PageSkirmish.PlayCnt = byPlayCnt;
            Info.StartBattle(PartyType.Skirmish_1);
            return true;
        }

        /// <summary>
        /// jBuff: short stars gained. The result title shows both sides' round counts.
        /// </summary>
        protected bool GWarSkirmishFinish_ACK(HostID remote, RmiContext rmiContext, int nRet, JEventBuff jBuff)
        {
            _remove_waiting();
            if (World.single != null)
                World.single.ReportFinishResult(_ok(nRet));
            if (!_ok(nRet))
            {
                _error(nRet);
                return true;
            }

            short sStar = 0;
            jBuff.Get(ref sStar);
            // Back in the skirmish ring, WorldSkirmish turns to this rival and shows the new stars.
            Info.skirmish_final_battle_enemy_uid = Info.jSkirmishEnemyInfo.m_nAccountUID;
            Info.skirmish_final_battle_get_star = sStar;

            int nWin = Info.skirmishResult.winCount;
            int nLose = Info.skirmishResult.loseCount;
            PageBattleTitle page = (PageBattleTitle)PageMgr.Add("PopupBattleTitle");
            page.AddRewardArena(Info.GetCurrentLeader(), nWin, nLose, 0f, Info.jAccountInfo.m_strNick, true);
            page.AddRewardArena(Info.jSkirmishEnemyInfo.m_sLeaderUnitID, nLose, nWin, 0f, Info.jSkirmishEnemyInfo.m_strNick, false);
            page.SetSkirmishReward(nWin >= 2, false, sStar);
            return true;
        }

        /// <summary>
        /// jBuff: List&lt;JGuildWarSkirmishRecordInfo&gt;.
        /// </summary>
        protected bool GWarSkirmishRecord_ACK(HostID remote, RmiContext rmiContext, int nRet, JEventBuff jBuff)
        {
            _remove_waiting();
            if (!_ok(nRet))
            {
                _error(nRet);
                return true;
            }

            List<JGuildWarSkirmishRecordInfo> list = new List<JGuildWarSkirmishRecordInfo>();
            jBuff.Get(ref list);
            if (list.Count == 0)
                PageMgr.AddSystemMessage("UI1000");
            else
                ((PageSkirmishRecord)PageMgr.Add("PopupSkirmishRecord")).SetInfo(list);
            return true;
        }

        /// <summary>
        /// jBuff: three List&lt;byte&gt; round logs, played like an arena replay.
        /// </summary>
        protected bool GWarSkirmishReplayGet_ACK(HostID remote, RmiContext rmiContext, int nRet, JEventBuff jBuff)
        {
            _remove_waiting();
            if (!_ok(nRet))
            {
                _error(nRet);
                return true;
            }

            List<byte> listLog1 = new List<byte>();
            List<byte> listLog2 = new List<byte>();
            List<byte> listLog3 = new List<byte>();
            jBuff.Get(ref listLog1).Get(ref listLog2).Get(ref listLog3);

            PageReplayTeam.listReplay.Clear();
            PageReplayTeam.listReplay.Add(listLog1);
            PageReplayTeam.listReplay.Add(listLog2);
            if (listLog3.Count > 16)
                PageReplayTeam.listReplay.Add(listLog3);

            PageMgr.LoadScene("BattleTeamReplay");
            return true;
        }
        #endregion
    }
}
