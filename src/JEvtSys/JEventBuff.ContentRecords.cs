/*
 * Gives JEventBuff a read and a write method for each of many JClass record types, so those
 * records can travel through the buffer alongside plain values. Each Put writes the record's
 * fields one after another through the other Put overloads and returns the buffer, so calls chain.
 * Each matching Get reads the same fields back, in the same order, into the object passed by ref.
 * The stream carries no field names or type tags, so a record comes back intact only if the reader
 * calls Get for the same type at the same point where the writer called Put. Fields that are
 * themselves lists, dictionaries or records go to whichever overload matches their declared type,
 * so those overloads also shape each record's layout.
 */
using System;

namespace JEvtSys
{
	public partial class JEventBuff
    {


        /// <summary>
        /// Reads nine values in exactly the order the Put below writes them. If a field is added,
        /// removed or moved on only one side, every later read in the stream lands on the wrong
        /// value.
        /// </summary>
        public JEventBuff Get(ref JClass.JMineRobHistory obj)
        {
            return Get(ref obj.m_nUID).Get(ref obj.m_strNick).Get(ref obj.m_sUnitID)
                .Get(ref obj.m_byType).Get(ref obj.m_nGetPoint).Get(ref obj.m_bWin)
                .Get(ref obj.m_bIsGetCandle).Get(ref obj.m_nLastRegTime).Get(ref obj.m_bIsReplay);
        }
        /// <summary>
        /// This field order is the layout the reader depends on. Keep it identical to the Get above
        /// whenever a member changes.
        /// </summary>
        public JEventBuff Put(JClass.JMineRobHistory obj)
        {
            return Put(obj.m_nUID).Put(obj.m_strNick).Put(obj.m_sUnitID)
                .Put(obj.m_byType).Put(obj.m_nGetPoint).Put(obj.m_bWin)
                .Put(obj.m_bIsGetCandle).Put(obj.m_nLastRegTime).Put(obj.m_bIsReplay);
        }


        /// <summary>
        /// A rank entry starts with rank and leader unit id, then nickname, score, league and exp.
        /// The Put below keeps the same sequence.
        /// </summary>
        public JEventBuff Get(ref JClass.JLenusRankInfo obj)
        {
            return Get(ref obj.m_nRank).Get(ref obj.m_sLeaderUnitID).Get(ref obj.m_strNick).Get(ref obj.m_nScore).Get(ref obj.m_byLeague).Get(ref obj.m_nExp);
        }
        public JEventBuff Put(JClass.JLenusRankInfo obj)
        {
            return Put(obj.m_nRank).Put(obj.m_sLeaderUnitID).Put(obj.m_strNick).Put(obj.m_nScore).Put(obj.m_byLeague).Put(obj.m_nExp);
        }
        /// <summary>
        /// Starts with rank and score like JLenusRankInfo, but carries top league, top rank and
        /// streak instead of nickname or leader id. The two types therefore cannot be read with
        /// each other's overload, even though their first values look alike.
        /// </summary>
        public JEventBuff Get(ref JClass.JLenusMyRankInfo obj)
        {
            return Get(ref obj.m_nRank).Get(ref obj.m_nScore).Get(ref obj.m_byLeague).Get(ref obj.m_byTopLeague).Get(ref obj.m_nTopRank).Get(ref obj.m_byStreakWin);
        }
        public JEventBuff Put(JClass.JLenusMyRankInfo obj)
        {
            return Put(obj.m_nRank).Put(obj.m_nScore).Put(obj.m_byLeague).Put(obj.m_byTopLeague).Put(obj.m_nTopRank).Put(obj.m_byStreakWin);
        }

		/// <summary>
		/// Quest id, current value, step, then reward step. Both steps are bytes read as separate
		/// values.
		/// </summary>
		public JEventBuff Get(ref JClass.JQuestInfo obj)
		{
			return Get(ref obj.m_sQuestID).Get(ref obj.m_nCurValue).Get(ref obj.m_byStep).Get(ref obj.m_byRewardStep);
		}
		public JEventBuff Put(JClass.JQuestInfo obj)
		{
			return Put(obj.m_sQuestID).Put(obj.m_nCurValue).Put(obj.m_byStep).Put(obj.m_byRewardStep);
		}
		/// <summary>
		/// Reads fourteen values. The list and dictionary members are read in the middle of the
		/// chain by the overloads for their own types, so everything after m_listUnitList is found
		/// only once that list has been fully consumed.
		/// </summary>
		public JEventBuff Get(ref JClass.JPVPUserInfo obj)
		{
			return Get(ref obj.m_nAccountUID).Get(ref obj.m_sAccountLv)
                .Get(ref obj.m_byLeague).Get(ref obj.m_nScore).Get(ref obj.m_listUnitList)
                .Get(ref obj.m_nRoomUID).Get(ref obj.m_strNick).Get(ref obj.m_byStreakWin).Get(ref obj.m_jGuildSkillInfo)
                .Get(ref obj.m_dictAccountSkill).Get(ref obj.m_sLeaderUnitID).Get(ref obj.m_dictUnitScore).Get(ref obj.m_nRank)
                .Get(ref obj.m_dictSpiritActive);
        }
		/// <summary>
		/// Writes the same fourteen values in the same order as the Get above, including the three
		/// dictionaries that close the record.
		/// </summary>
		public JEventBuff Put(JClass.JPVPUserInfo obj)
        {
			return Put(obj.m_nAccountUID).Put(obj.m_sAccountLv)
				.Put(obj.m_byLeague).Put(obj.m_nScore).Put(obj.m_listUnitList)
				.Put(obj.m_nRoomUID).Put(obj.m_strNick).Put(obj.m_byStreakWin).Put(obj.m_jGuildSkillInfo)
                .Put(obj.m_dictAccountSkill).Put(obj.m_sLeaderUnitID).Put(obj.m_dictUnitScore)
                .Put(obj.m_nRank).Put(obj.m_dictSpiritActive);
        }

        /// <summary>
        /// Attendance day and reward flag come first, then the hero id and the year and month
        /// values.
        /// </summary>
        public JEventBuff Get(ref JClass.JAttendInfo obj)
        {
            return Get(ref obj.m_byAttendDay).Get(ref obj.m_bIsReward).Get(ref obj.m_sAttendHero).Get(ref obj.m_sYear).Get(ref obj.m_sMonth);
        }
        public JEventBuff Put(JClass.JAttendInfo obj)
        {
            return Put(obj.m_byAttendDay).Put(obj.m_bIsReward).Put(obj.m_sAttendHero).Put(obj.m_sYear).Put(obj.m_sMonth);
        }

        /// <summary>
        /// Eight values: shop and product type, product id and count, requirement type and value,
        /// bought flag, then required VIP step.
        /// </summary>
        public JEventBuff Get(ref JClass.JShopInfo obj)
        {
            return Get(ref obj.m_byShopType).Get(ref obj.m_byProductType).Get(ref obj.m_sProductID).Get(ref obj.m_nProductCount)
                .Get(ref obj.m_byReqType).Get(ref obj.m_nReqValue).Get(ref obj.m_bIsBuy).Get(ref obj.m_byReqVIPStep);
        }
        public JEventBuff Put(JClass.JShopInfo obj)
        {
            return Put(obj.m_byShopType).Put(obj.m_byProductType).Put(obj.m_sProductID).Put(obj.m_nProductCount)
                .Put(obj.m_byReqType).Put(obj.m_nReqValue).Put(obj.m_bIsBuy).Put(obj.m_byReqVIPStep);
        }

		/// <summary>
		/// Event id, then title and content strings, then start and finish values, with start
		/// always before finish.
		/// </summary>
		public JEventBuff Get(ref JClass.JEventInfo obj)
		{
			return Get(ref obj.m_byEventID).Get(ref obj.m_strTitle).Get(ref obj.m_strContent).Get(ref obj.m_dStart).Get(ref obj.m_dFinish);
		}
		public JEventBuff Put(JClass.JEventInfo obj)
		{
			return Put(obj.m_byEventID).Put(obj.m_strTitle).Put(obj.m_strContent).Put(obj.m_dStart).Put(obj.m_dFinish);
		}

		/// <summary>
		/// The two enum fields travel as one byte each. They are read first, ahead of all other
		/// fields.
		/// </summary>
		public JEventBuff Get(ref JClass.JChatMsg obj)
		{
            // Initialised because C# requires a local to be definitely assigned before it is
            // passed by ref. The read then overwrites it.
            byte byType = 0;
			Get(ref byType);
            // A ref argument must be a variable of the parameter's exact type, so the enum field
            // cannot bind to Get(ref byte) directly; the byte is cast here instead. A byte that
            // names no member still casts without error, e.g. 7 leaves m_eType holding (Type)7.
            obj.m_eType = (JClass.JChatMsg.Type)byType;
            byte byContType = 0;
            Get(ref byContType);
            obj.m_eContType = (JClass.JChatMsg.ContentType)byContType;
            // The remaining nine values follow the two type bytes, ending with the two voice
            // lists.
            return Get(ref obj.m_strNick).Get(ref obj.m_sAccountLv)
                .Get(ref obj.m_sUnitID).Get(ref obj.m_strMsg).Get(ref obj.m_dTime).Get(ref obj.m_nGuildChatCnt).Get(ref obj.m_nLinkUID)
                .Get(ref obj.m_listVoiceData).Get(ref obj.m_listVoiceLength);
        }
		/// <summary>
		/// Writes each enum as a byte, type before content type, to match the two byte reads at the
		/// start of Get.
		/// </summary>
		public JEventBuff Put(JClass.JChatMsg obj)
		{
			return Put((byte)obj.m_eType).Put((byte)obj.m_eContType).Put(obj.m_strNick).Put(obj.m_sAccountLv)
                .Put(obj.m_sUnitID).Put(obj.m_strMsg).Put(obj.m_dTime).Put(obj.m_nGuildChatCnt).Put(obj.m_nLinkUID)
                .Put(obj.m_listVoiceData).Put(obj.m_listVoiceLength);
		}

        /// <summary>
        /// Chapter id, dungeon type and reward index, in that order.
        /// </summary>
        public JEventBuff Get(ref JClass.JChapterRewardinfo obj)
        {
            return Get(ref obj.m_sChapter).Get(ref obj.m_byDunType).Get(ref obj.m_byRewardIndex);
        }
        public JEventBuff Put(JClass.JChapterRewardinfo obj)
        {
            return Put(obj.m_sChapter).Put(obj.m_byDunType).Put(obj.m_byRewardIndex);
        }

        /// <summary>
        /// Reward type, reward id and count; the reader gets them by position only.
        /// </summary>
        public JEventBuff Get(ref JClass.JResultRandomBoxInfo obj)
        {
            return Get(ref obj.m_byRewardType).Get(ref obj.m_sRewardID).Get(ref obj.m_nCount);
        }
        public JEventBuff Put(JClass.JResultRandomBoxInfo obj)
        {
            return Put(obj.m_byRewardType).Put(obj.m_sRewardID).Put(obj.m_nCount);
        }

        /// <summary>
        /// Account id, unit id, nickname, account exp, then the job byte last.
        /// </summary>
        public JEventBuff Get(ref JClass.JGWarJobInfo obj)
        {
            return Get(ref obj.m_nAccountUID).Get(ref obj.m_sUnitID).Get(ref obj.m_strNick).Get(ref obj.m_nAccountExp).Get(ref obj.m_byJob);
        }
        public JEventBuff Put(JClass.JGWarJobInfo obj)
        {
            return Put(obj.m_nAccountUID).Put(obj.m_sUnitID).Put(obj.m_strNick).Put(obj.m_nAccountExp).Put(obj.m_byJob);
        }

        /// <summary>
        /// The four donation counters are written as separate values in fixed order 1 to 4, so the
        /// reader matches them by position, not by name.
        /// </summary>
        public JEventBuff Get(ref JClass.JGWarDonateInfo obj)
        {
            return Get(ref obj.m_sUnitID).Get(ref obj.m_strNick).Get(ref obj.m_nAccountExp)
                .Get(ref obj.m_nGWarDonate1).Get(ref obj.m_nGWarDonate2).Get(ref obj.m_nGWarDonate3).Get(ref obj.m_nGWarDonate4);
        }
        public JEventBuff Put(JClass.JGWarDonateInfo obj)
        {
            return Put(obj.m_sUnitID).Put(obj.m_strNick).Put(obj.m_nAccountExp)
                .Put(obj.m_nGWarDonate1).Put(obj.m_nGWarDonate2).Put(obj.m_nGWarDonate3).Put(obj.m_nGWarDonate4);
        }

        /// <summary>
        /// Result byte first, then the other guild's name, level, registration date, DB index and
        /// guild UID.
        /// </summary>
        public JEventBuff Get(ref JClass.JGWarRecord obj)
        {
            return Get(ref obj.m_byResult).Get(ref obj.m_strOtherGuildName).Get(ref obj.m_byOtherGuildLv).Get(ref obj.m_dtRegDate)
                .Get(ref obj.m_sOtherDBIdx).Get(ref obj.m_nOtherGuildUID);
        }
        public JEventBuff Put(JClass.JGWarRecord obj)
        {
            return Put(obj.m_byResult).Put(obj.m_strOtherGuildName).Put(obj.m_byOtherGuildLv).Put(obj.m_dtRegDate)
                .Put(obj.m_sOtherDBIdx).Put(obj.m_nOtherGuildUID);
        }

        /// <summary>
        /// Win, draw and lose counts sit between the guild level and the DB index.
        /// </summary>
        public JEventBuff Get(ref JClass.JGWarResultInfo obj)
        {
            return Get(ref obj.m_nGuildUID).Get(ref obj.m_strGuildName).Get(ref obj.m_byGuildLv)
                .Get(ref obj.m_sWin).Get(ref obj.m_sDraw).Get(ref obj.m_sLose).Get(ref obj.m_sDBIdx);
        }
        public JEventBuff Put(JClass.JGWarResultInfo obj)
        {
            return Put(obj.m_nGuildUID).Put(obj.m_strGuildName).Put(obj.m_byGuildLv)
                .Put(obj.m_sWin).Put(obj.m_sDraw).Put(obj.m_sLose).Put(obj.m_sDBIdx);
        }

        /// <summary>
        /// Close to JPVPUserInfo, but with no league, score, streak, leader id or rank, and with
        /// job and m_nBuffDonate_1 added. It is a distinct layout and must be read with this
        /// overload, not the PVP one.
        /// </summary>
        public JEventBuff Get(ref JClass.JGWarPVPUserInfo obj)
        {
			return Get(ref obj.m_nAccountUID).Get(ref obj.m_sAccountLv)
                .Get(ref obj.m_nRoomUID).Get(ref obj.m_strNick).Get(ref obj.m_byJob).Get(ref obj.m_listUnitList)
                .Get(ref obj.m_jGuildSkillInfo).Get(ref obj.m_dictAccountSkill).Get(ref obj.m_nBuffDonate_1).Get(ref obj.m_dictUnitScore)
                .Get(ref obj.m_dictSpiritActive);
        }
        /// <summary>
        /// Writes the same eleven values, in the same order, that Get reads.
        /// </summary>
        public JEventBuff Put(JClass.JGWarPVPUserInfo obj)
        {
			return Put(obj.m_nAccountUID).Put(obj.m_sAccountLv)
                .Put(obj.m_nRoomUID).Put(obj.m_strNick).Put(obj.m_byJob).Put(obj.m_listUnitList)
                .Put(obj.m_jGuildSkillInfo).Put(obj.m_dictAccountSkill).Put(obj.m_nBuffDonate_1).Put(obj.m_dictUnitScore)
                .Put(obj.m_dictSpiritActive);
        }

        /// <summary>
        /// The inherited JUnitInfo part is read first, through a local of type JUnitInfo, so that
        /// the JUnitInfo overload is chosen. A ref argument must match the parameter type exactly,
        /// so obj itself cannot be passed there. m_fHP is the one value after it.
        /// </summary>
        public JEventBuff Get(ref JClass.JUnitHPInfo obj)
        {
            JClass.JUnitInfo jUnitInfo = (JClass.JUnitInfo)obj;
            return Get(ref jUnitInfo).Get(ref obj.m_fHP);
        }
        /// <summary>
        /// Casting to JUnitInfo picks the base overload for the shared fields, then m_fHP is
        /// appended, mirroring Get.
        /// </summary>
        public JEventBuff Put(JClass.JUnitHPInfo obj)
        {
            return Put((JClass.JUnitInfo)obj).Put(obj.m_fHP);
        }

        /// <summary>
        /// Same pattern as JUnitHPInfo, with the nickname as the trailing value instead of HP. The
        /// two types share the JUnitInfo prefix and differ only in what follows it.
        /// </summary>
        public JEventBuff Get(ref JClass.JHelperUnitInfo obj)
        {
            JClass.JUnitInfo jUnitInfo = (JClass.JUnitInfo)obj;
            return Get(ref jUnitInfo).Get(ref obj.m_strNick);
        }
        public JEventBuff Put(JClass.JHelperUnitInfo obj)
        {
            return Put((JClass.JUnitInfo)obj).Put(obj.m_strNick);
        }

        /// <summary>
        /// Two byte coordinates, X before Y.
        /// </summary>
        public JEventBuff Get(ref JClass.JGWarPosInfo obj)
        {
            return Get(ref obj.m_byPosX).Get(ref obj.m_byPosY);
        }
        public JEventBuff Put(JClass.JGWarPosInfo obj)
        {
            return Put(obj.m_byPosX).Put(obj.m_byPosY);
        }

        /// <summary>
        /// Nine values: coordinates, tile value, team, two flags, ally and enemy counts, then the
        /// enemy list last.
        /// </summary>
        public JEventBuff Get(ref JClass.JGuildWarMapTile obj)
        {
            return Get(ref obj.m_byPosX).Get(ref obj.m_byPosY).Get(ref obj.m_sValue).Get(ref obj.m_byTeam)
                .Get(ref obj.m_bBattle).Get(ref obj.m_bMagiceye).Get(ref obj.m_byAllyCount).Get(ref obj.m_byEnemyCount)
                .Get(ref obj.m_listEnemyInfo);
        }
        public JEventBuff Put(JClass.JGuildWarMapTile obj)
        {
            return Put(obj.m_byPosX).Put(obj.m_byPosY).Put(obj.m_sValue).Put(obj.m_byTeam)
                .Put(obj.m_bBattle).Put(obj.m_bMagiceye).Put(obj.m_byAllyCount).Put(obj.m_byEnemyCount)
                .Put(obj.m_listEnemyInfo);
        }

        /// <summary>
        /// Reads twenty-one values: identity and state, position, cool times, unit lists, guild
        /// buffs and skills, then rank and active spirits. The Put below writes the same count in
        /// the same order.
        /// </summary>
        public JEventBuff Get(ref JClass.JGuildWarUser obj)
        {
            return Get(ref obj.m_nUID).Get(ref obj.m_sUnitID).Get(ref obj.m_byJob).Get(ref obj.m_byState).Get(ref obj.m_byTeam)
                .Get(ref obj.m_sLv).Get(ref obj.m_strNick).Get(ref obj.m_byPosX).Get(ref obj.m_byPosY).Get(ref obj.m_nCoolTime)
                .Get(ref obj.m_nRemainSkillCoolTime1).Get(ref obj.m_nRemainSkillCoolTime2).Get(ref obj.m_nRemainSkillCoolTime3).Get(ref obj.m_byScoutSkillMoveCnt)
                .Get(ref obj.m_listAllUnitInfo).Get(ref obj.m_listUnitInfo).Get(ref obj.m_nBuffDonate_1).Get(ref obj.m_jGuildSkillInfo).Get(ref obj.m_dictAccountSkill)
                .Get(ref obj.m_nRank).Get(ref obj.m_dictSpiritActive);
        }
        /// <summary>
        /// Keep this order in step with the Get above. A single missing value shifts every field
        /// read after it.
        /// </summary>
        public JEventBuff Put(JClass.JGuildWarUser obj)
        {
            return Put(obj.m_nUID).Put(obj.m_sUnitID).Put(obj.m_byJob).Put(obj.m_byState).Put(obj.m_byTeam)
                .Put(obj.m_sLv).Put(obj.m_strNick).Put(obj.m_byPosX).Put(obj.m_byPosY).Put(obj.m_nCoolTime)
                .Put(obj.m_nRemainSkillCoolTime1).Put(obj.m_nRemainSkillCoolTime2).Put(obj.m_nRemainSkillCoolTime3).Put(obj.m_byScoutSkillMoveCnt)
                .Put(obj.m_listAllUnitInfo).Put(obj.m_listUnitInfo).Put(obj.m_nBuffDonate_1).Put(obj.m_jGuildSkillInfo).Put(obj.m_dictAccountSkill)
                .Put(obj.m_nRank).Put(obj.m_dictSpiritActive);
        }

        /// <summary>
        /// Server id, then the user dictionary, which is read whole by the dictionary overload for
        /// its type.
        /// </summary>
        public JEventBuff Get(ref JClass.JGuildWarTeam obj)
        {
			return Get(ref obj.m_nServerID)
                .Get(ref obj.m_dicUsers);
        }
        public JEventBuff Put(JClass.JGuildWarTeam obj)
        {
            return Put(obj.m_nServerID)
                .Put(obj.m_dicUsers);
        }

        /// <summary>
        /// The map dictionary is read before the team dictionary, and the writer uses the same
        /// order.
        /// </summary>
        public JEventBuff Get(ref JClass.JGuildWarMapInfo obj)
        {
            return Get(ref obj.m_dicMap).Get(ref obj.m_dicTeam);
        }
        public JEventBuff Put(JClass.JGuildWarMapInfo obj)
        {
            return Put(obj.m_dicMap).Put(obj.m_dicTeam);
        }

        /// <summary>
        /// Team and account id come first, then the delete position before the new position. The
        /// Put below writes them in that same order.
        /// </summary>
        public JEventBuff Get(ref JClass.JGWarUserUpdate obj)
        {
            return Get(ref obj.m_byTeam).Get(ref obj.m_nAccountUID)
                .Get(ref obj.m_jDelPosInfo).Get(ref obj.m_jNewPosInfo);
        }
        public JEventBuff Put(JClass.JGWarUserUpdate obj)
        {
            return Put(obj.m_byTeam).Put(obj.m_nAccountUID)
                .Put(obj.m_jDelPosInfo).Put(obj.m_jNewPosInfo);
        }

        /// <summary>
        /// Seven values from account id to DB index, with mail, nickname, login type, level and
        /// model string between.
        /// </summary>
        public JEventBuff Get(ref JClass.JLogUniversalInfo obj)
        {
            return Get(ref obj.m_nAccountUID).Get(ref obj.m_strMail).Get(ref obj.m_strNick)
                .Get(ref obj.m_byLoginType).Get(ref obj.m_nLevel).Get(ref obj.m_strModel).Get(ref obj.m_sDBIdx);
        }
        public JEventBuff Put(JClass.JLogUniversalInfo obj)
        {
            return Put(obj.m_nAccountUID).Put(obj.m_strMail).Put(obj.m_strNick)
                .Put(obj.m_byLoginType).Put(obj.m_nLevel).Put(obj.m_strModel).Put(obj.m_sDBIdx);
        }

        /// <summary>
        /// Pay type, pay id, count, then active id.
        /// </summary>
        public JEventBuff Get(ref JClass.JLogPayinfo obj)
        {
            return Get(ref obj.m_byPayType).Get(ref obj.m_sPayID).Get(ref obj.m_nCnt).Get(ref obj.m_byActiveID);
        }
        public JEventBuff Put(JClass.JLogPayinfo obj)
        {
            return Put(obj.m_byPayType).Put(obj.m_sPayID).Put(obj.m_nCnt).Put(obj.m_byActiveID);
        }

        /// <summary>
        /// Reads eleven statistics in a fixed sequence, from contribution and conquest through
        /// battle counts, skill uses and play time to skirmish stars.
        /// </summary>
        public JEventBuff Get(ref JClass.JContribute obj)
        {
            return Get(ref obj.m_nContribute).Get(ref obj.m_nConqure).Get(ref obj.m_sBattleCnt).Get(ref obj.m_sBattleWinCnt).Get(ref obj.m_nDonateRate)
                .Get(ref obj.m_sUseScan).Get(ref obj.m_sUseKnockback).Get(ref obj.m_sMeteoEnemyKill).Get(ref obj.m_nPlayTimeMin).Get(ref obj.m_nPlayTimeSec)
                .Get(ref obj.m_sSkirmishStar);
        }
        public JEventBuff Put(JClass.JContribute obj)
        {
            return Put(obj.m_nContribute).Put(obj.m_nConqure).Put(obj.m_sBattleCnt).Put(obj.m_sBattleWinCnt).Put(obj.m_nDonateRate)
                .Put(obj.m_sUseScan).Put(obj.m_sUseKnockback).Put(obj.m_sMeteoEnemyKill).Put(obj.m_nPlayTimeMin).Put(obj.m_nPlayTimeSec)
                .Put(obj.m_sSkirmishStar);
        }

        /// <summary>
        /// The eleven JContribute values come first, read through a JContribute local because a ref
        /// argument needs an exact type match. Six extra identity fields follow, from guild UID to
        /// team.
        /// </summary>
        public JEventBuff Get(ref JClass.JContributeExtend obj)
        {
            JClass.JContribute jContribute = (JClass.JContribute)obj;
            return Get(ref jContribute).Get(ref obj.m_nGuildUID).Get(ref obj.m_nAccountUID).Get(ref obj.m_strNick)
                .Get(ref obj.m_sDBIdx).Get(ref obj.m_sUnitID).Get(ref obj.m_byTeam);

        }
        /// <summary>
        /// The cast selects the JContribute overload for the shared prefix, then the same six extra
        /// fields are written in Get's order.
        /// </summary>
        public JEventBuff Put(JClass.JContributeExtend obj)
        {
            return Put((JClass.JContribute)obj).Put(obj.m_nGuildUID).Put(obj.m_nAccountUID).Put(obj.m_strNick).Put(obj.m_sDBIdx)
                .Put(obj.m_sUnitID).Put(obj.m_byTeam);
        }


        /// <summary>
        /// m_listHP sits in the middle, so rank and nickname after it can only be read once the
        /// whole list has been consumed.
        /// </summary>
        public JEventBuff Get(ref JClass.JGuildWarEnemyInfo obj)
        {
            return Get(ref obj.m_nEnemyUID).Get(ref obj.m_sEnemyUnitID).Get(ref obj.m_byJob).Get(ref obj.m_listHP).Get(ref obj.m_nRank).Get(ref obj.m_strNick);
        }
        public JEventBuff Put(JClass.JGuildWarEnemyInfo obj)
        {
            return Put(obj.m_nEnemyUID).Put(obj.m_sEnemyUnitID).Put(obj.m_byJob).Put(obj.m_listHP).Put(obj.m_nRank).Put(obj.m_strNick);
        }

        /// <summary>
        /// Values are grouped by kind, not by pack: both flags, then both charge values, then both
        /// remaining counts.
        /// </summary>
        public JEventBuff Get(ref JClass.JChargeDailyPackInfo obj)
        {
			return Get(ref obj.m_bChargeValue1).Get(ref obj.m_bChargeValue2).Get(ref obj.m_nChargeValue1).Get(ref obj.m_nChargeValue2)
			                .Get(ref obj.m_byRemainCount1).Get(ref obj.m_byRemainCount2);
        }
        public JEventBuff Put(JClass.JChargeDailyPackInfo obj)
        {
			return Put(obj.m_bChargeValue1).Put(obj.m_bChargeValue2).Put(obj.m_nChargeValue1).Put(obj.m_nChargeValue2)
				.Put (obj.m_byRemainCount1).Put(obj.m_byRemainCount2);
        }

		/// <summary>
		/// Group id, event type, step, value, then the achieved and rewarded flags.
		/// </summary>
		public JEventBuff Get(ref JClass.JEventBaseInfo obj)
		{
			return Get(ref obj.m_sGroupID).Get(ref obj.m_byEventType).Get(ref obj.m_byStep).Get(ref obj.m_nValue).Get(ref obj.m_bAchieve).Get(ref obj.m_bReward);
		}
		public JEventBuff Put(JClass.JEventBaseInfo obj)
		{
			return Put(obj.m_sGroupID).Put(obj.m_byEventType).Put(obj.m_byStep).Put(obj.m_nValue).Put(obj.m_bAchieve).Put(obj.m_bReward);
		}

		/// <summary>
		/// The event list leads, followed by start and finish dates, remaining time, current step
		/// and the read flag.
		/// </summary>
		public JEventBuff Get(ref JClass.JEventAccountInfo obj)
		{
			return Get(ref obj.m_listEventInfo).Get(ref obj.m_dtStartDate).Get(ref obj.m_dtFinishDate).Get(ref obj.m_nFinishReaminTime)
				.Get(ref obj.m_byCurStep).Get(ref obj.m_bRead);
		}
		public JEventBuff Put(JClass.JEventAccountInfo obj)
		{
			return Put(obj.m_listEventInfo).Put(obj.m_dtStartDate).Put(obj.m_dtFinishDate).Put(obj.m_nFinishReaminTime)
				.Put(obj.m_byCurStep).Put(obj.m_bRead);
		}

		/// <summary>
		/// Event list, last day, then the finish and receipt remaining times in that order.
		/// </summary>
		public JEventBuff Get(ref JClass.JEventCarnivalInfo obj)
		{
			return Get(ref obj.m_listEventInfo).Get(ref obj.m_byLastDay).Get(ref obj.m_nFinishReaminTime).Get(ref obj.m_nReceiptRemainTime);
		}
		public JEventBuff Put(JClass.JEventCarnivalInfo obj)
		{
			return Put(obj.m_listEventInfo).Put(obj.m_byLastDay).Put(obj.m_nFinishReaminTime).Put(obj.m_nReceiptRemainTime);
		}

		/// <summary>
		/// Cash cubic pair first, then bonus cubic pair, each as the used or got value followed by
		/// the current value.
		/// </summary>
		public JEventBuff Get(ref JClass.JCashCubicInfo obj)
		{
			return Get(ref obj.m_nGetUseCashCubic).Get(ref obj.m_nCurCashCubic).Get(ref obj.m_nGetUseBonusCubic).Get(ref obj.m_nCurBonusCubic);
		}
		public JEventBuff Put(JClass.JCashCubicInfo obj)
		{
			return Put(obj.m_nGetUseCashCubic).Put(obj.m_nCurCashCubic).Put(obj.m_nGetUseBonusCubic).Put(obj.m_nCurBonusCubic);
		}

		/// <summary>
		/// Reads fourteen values. The nickname title comes before the nickname, and since both are
		/// separate values, swapping the two on one side would exchange the strings without any
		/// error.
		/// </summary>
		public JEventBuff Get(ref JClass.JBossUserInfo obj)
        {
            return Get(ref obj.m_sDBIdx).Get(ref obj.m_nAccountUID).Get(ref obj.m_strNickTitle).Get(ref obj.m_strNick).Get(ref obj.m_sAccountLv)
                .Get(ref obj.m_listUnitList).Get(ref obj.m_nRoomUID).Get(ref obj.m_sBossLv).Get(ref obj.m_nAdminHostID)
                .Get(ref obj.m_sRevivalCnt).Get(ref obj.m_jGuildSkillInfo).Get(ref obj.m_dictAccountSkill).Get(ref obj.m_dictUnitScore)
                .Get(ref obj.m_dictSpiritActive);
        }
		/// <summary>
		/// Writes the same fourteen values as Get, in the same order.
		/// </summary>
		public JEventBuff Put(JClass.JBossUserInfo obj)
        {
            return Put(obj.m_sDBIdx).Put(obj.m_nAccountUID).Put(obj.m_strNickTitle).Put(obj.m_strNick).Put(obj.m_sAccountLv)
                .Put(obj.m_listUnitList).Put(obj.m_nRoomUID).Put(obj.m_sBossLv).Put(obj.m_nAdminHostID).Put(obj.m_sRevivalCnt)
                .Put(obj.m_jGuildSkillInfo).Put(obj.m_dictAccountSkill).Put(obj.m_dictUnitScore).Put(obj.m_dictSpiritActive);
        }

        /// <summary>
        /// UID, image URL string and link string.
        /// </summary>
        public JEventBuff Get(ref JClass.JFrontAdInfo obj)
        {
            return Get(ref obj.m_nUID).Get(ref obj.m_strImgURL).Get(ref obj.m_strLink);
        }
        public JEventBuff Put(JClass.JFrontAdInfo obj)
        {
            return Put(obj.m_nUID).Put(obj.m_strImgURL).Put(obj.m_strLink);
        }

		/// <summary>
		/// The stat dictionary comes first, then the save flag after it.
		/// </summary>
		public JEventBuff Get(ref JClass.JTrainingResult obj)
		{
			return Get(ref obj.m_dictStatVal).Get(ref obj.m_bIsSave);
		}
		public JEventBuff Put(JClass.JTrainingResult obj)
		{
			return Put(obj.m_dictStatVal).Put(obj.m_bIsSave);
		}

		/// <summary>
		/// Costume id, always-sell flag, start time, remaining seconds, money type and price, with
		/// the float discount rate last.
		/// </summary>
		public JEventBuff Get(ref JClass.JCostumeSellInfo obj)
		{
			return Get(ref obj.m_sCostumeID).Get(ref obj.m_bIsAlwaysSell).Get(ref obj.m_dtStartTime).Get(ref obj.m_nRemainSec)
				.Get(ref obj.m_bySellMoneyType).Get(ref obj.m_nSellPrice).Get(ref obj.m_fDiscountRate);
		}
		public JEventBuff Put(JClass.JCostumeSellInfo obj)
		{
			return Put(obj.m_sCostumeID).Put(obj.m_bIsAlwaysSell).Put(obj.m_dtStartTime).Put(obj.m_nRemainSec)
				.Put(obj.m_bySellMoneyType).Put(obj.m_nSellPrice).Put(obj.m_fDiscountRate);
		}

		/// <summary>
		/// Header values and the image URL come before m_byPackType, and the product dictionary
		/// closes the record.
		/// </summary>
		public JEventBuff Get(ref JClass.JPackAdInfo obj)
		{
			return Get(ref obj.m_nUID).Get(ref obj.m_bShow).Get(ref obj.m_byType).Get(ref obj.m_byLimitCnt).Get(ref obj.m_dtStart).Get(ref obj.m_dtFinish)
				.Get(ref obj.m_strImgURL).Get(ref obj.m_byPackType).Get(ref obj.m_dictProduct);
		}
		public JEventBuff Put(JClass.JPackAdInfo obj)
		{
			return Put(obj.m_nUID).Put(obj.m_bShow).Put(obj.m_byType).Put(obj.m_byLimitCnt).Put(obj.m_dtStart).Put(obj.m_dtFinish)
				.Put(obj.m_strImgURL).Put(obj.m_byPackType).Put(obj.m_dictProduct);
		}

		/// <summary>
		/// DB index, account id, level, nickname and rank byte, then damage and damage rate.
		/// </summary>
		public JEventBuff Get(ref JClass.JBossUserDmgInfo obj)
		{
			return Get(ref obj.m_sDBIdx).Get(ref obj.m_nAccountUID).Get(ref obj.m_sAccountLv).Get(ref obj.m_strNick).Get(ref obj.m_byRank)
				.Get(ref obj.m_fDmg).Get(ref obj.m_fDmgRate);
		}
		public JEventBuff Put(JClass.JBossUserDmgInfo obj)
		{
			return Put(obj.m_sDBIdx).Put(obj.m_nAccountUID).Put(obj.m_sAccountLv).Put(obj.m_strNick).Put(obj.m_byRank)
				.Put(obj.m_fDmg).Put(obj.m_fDmgRate);
		}

		/// <summary>
		/// DB index and account id, then time, then the loading-finished flag.
		/// </summary>
		public JEventBuff Get(ref JClass.JHeartBeatInfo obj)
		{
			return Get(ref obj.m_sDBIdx).Get(ref obj.m_nAccountUID).Get(ref obj.m_dtTime).Get(ref obj.m_bLoadingFinish);
		}
		public JEventBuff Put(JClass.JHeartBeatInfo obj)
		{
			return Put(obj.m_sDBIdx).Put(obj.m_nAccountUID).Put(obj.m_dtTime).Put(obj.m_bLoadingFinish);
		}

		public JEventBuff Get(ref JClass.JTowerFloorRankInfo obj)
		{
			return Get(ref obj.m_nRank).Get(ref obj.m_nScore).Get(ref obj.m_sLeaderUnitID).Get(ref obj.m_strNick).Get(ref obj.m_nAccountExp)
				.Get(ref obj.m_nScore).Get(ref obj.m_byTopFloor);
		}
		public JEventBuff Put(JClass.JTowerFloorRankInfo obj)
		{
			return Put(obj.m_nRank).Put(obj.m_nScore).Put(obj.m_sLeaderUnitID).Put(obj.m_strNick).Put(obj.m_nAccountExp)
				.Put(obj.m_nScore).Put(obj.m_byTopFloor);
		}

		/// <summary>
		/// Floor byte, then the best score, read by the overload that matches its type.
		/// </summary>
		public JEventBuff Get(ref JClass.JTowerFloorRecord obj)
		{
			return Get(ref obj.m_byFloor).Get(ref obj.m_jBestScore);
		}
		public JEventBuff Put(JClass.JTowerFloorRecord obj)
		{
			return Put(obj.m_byFloor).Put(obj.m_jBestScore);
		}

		/// <summary>
		/// Floor, top score and reward open count come before the bot list; the skip flag and
		/// refresh count follow it.
		/// </summary>
		public JEventBuff Get(ref JClass.JTowerFloorMyInfo obj)
		{
			return Get(ref obj.m_byFloor).Get(ref obj.m_jTopScore).Get(ref obj.m_byRewardOpenCnt).Get(ref obj.m_listBot)
				.Get(ref obj.m_bUseSkip).Get(ref obj.m_sShopBuffRefreshCount);
		}
		public JEventBuff Put(JClass.JTowerFloorMyInfo obj)
		{
			return Put(obj.m_byFloor).Put(obj.m_jTopScore).Put(obj.m_byRewardOpenCnt).Put(obj.m_listBot)
				.Put(obj.m_bUseSkip).Put(obj.m_sShopBuffRefreshCount);
		}

		/// <summary>
		/// Six season values, from season index to seconds remaining in the season.
		/// </summary>
		public JEventBuff Get(ref JClass.JTowerSeasonInfo obj)
		{
			return Get(ref obj.m_sSeasonIdx).Get(ref obj.m_nBestRank).Get(ref obj.m_nBestScore).Get(ref obj.m_nTotalScore).Get(ref obj.m_byTopFloor).Get(ref obj.m_nSnRemainSec);
		}
		public JEventBuff Put(JClass.JTowerSeasonInfo obj)
		{
			return Put(obj.m_sSeasonIdx).Put(obj.m_nBestRank).Put(obj.m_nBestScore).Put(obj.m_nTotalScore).Put(obj.m_byTopFloor).Put(obj.m_nSnRemainSec);
		}

		/// <summary>
		/// Reads ten values. The unit HP dictionary, season info, buff list and helper dictionary
		/// are each read whole by their own overloads, between the plain counters.
		/// </summary>
		public JEventBuff Get(ref JClass.JTowerMyInfo obj)
		{
			return Get(ref obj.m_nTodayScore).Get(ref obj.m_sTodayMoney).Get(ref obj.m_sRemainEnterCnt).Get(ref obj.m_byBuyEnterCnt).Get(ref obj.m_byLastFloor)
				.Get(ref obj.m_dicUnitHP).Get(ref obj.m_jSeasonoinfo).Get(ref obj.m_byTodayTopFloor).Get(ref obj.m_listTodayBuff).Get(ref obj.m_dictHelperInfo);
		}
		public JEventBuff Put(JClass.JTowerMyInfo obj)
		{
			return Put(obj.m_nTodayScore).Put(obj.m_sTodayMoney).Put(obj.m_sRemainEnterCnt).Put(obj.m_byBuyEnterCnt).Put(obj.m_byLastFloor)
				.Put(obj.m_dicUnitHP).Put(obj.m_jSeasonoinfo).Put(obj.m_byTodayTopFloor).Put(obj.m_listTodayBuff).Put(obj.m_dictHelperInfo);
		}

		/// <summary>
		/// UID, nickname, gift gold, then last registration time.
		/// </summary>
		public JEventBuff Get(ref JClass.JGuildGift obj)
		{
			return Get(ref obj.m_nUID).Get(ref obj.m_strNick).Get(ref obj.m_nGiftGold).Get(ref obj.m_sLastRegTime);
		}
		public JEventBuff Put(JClass.JGuildGift obj)
		{
			return Put(obj.m_nUID).Put(obj.m_strNick).Put(obj.m_nGiftGold).Put(obj.m_sLastRegTime);
		}

		/// <summary>
		/// Floor, buff id, then bought flag.
		/// </summary>
		public JEventBuff Get(ref JClass.JTowerShopBuffInfo obj)
		{
			return Get(ref obj.m_byFloor).Get(ref obj.m_sBuffID).Get(ref obj.m_bIsBuy);
		}
		public JEventBuff Put(JClass.JTowerShopBuffInfo obj)
		{
			return Put(obj.m_byFloor).Put(obj.m_sBuffID).Put(obj.m_bIsBuy);
		}

		/// <summary>
		/// Five score parts, from base score to damage score. No total travels in the stream, so
		/// only these parts come back.
		/// </summary>
		public JEventBuff Get(ref JClass.JScoreInfo obj)
		{
			return Get(ref obj.m_nBaseScore).Get(ref obj.m_nClearScore).Get(ref obj.m_nHPScore).Get(ref obj.m_nTimeScore).Get(ref obj.m_nDamageScore);
		}
		public JEventBuff Put(JClass.JScoreInfo obj)
		{
			return Put(obj.m_nBaseScore).Put(obj.m_nClearScore).Put(obj.m_nHPScore).Put(obj.m_nTimeScore).Put(obj.m_nDamageScore);
		}

    }
}
