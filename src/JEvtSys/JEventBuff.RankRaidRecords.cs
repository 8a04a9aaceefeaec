/*
 * Converts game records (tower helpers, random boxes, lucky events, guild ranks and wars, raids,
 * arena, achievements, spirits, friends and charge products) to and from the JEventBuff stream.
 * Every record type here has a Get that fills a ref argument and a Put that writes the same
 * members. Both chain the class's single-value overloads and return the buffer, so a caller can go
 * on reading or writing after the record. This code adds no tags or separators between members, so
 * a record's wire form is just its members in call order. Reading is correct only when Get visits
 * members in exactly the order Put wrote them. Nested lists, dictionaries and records go through
 * their own overloads, and a byte-to-byte dictionary reader at the end takes a count followed by
 * key/value pairs.
 */
using UnityEngine;
using System.Collections.Generic;
using JClass;

namespace JEvtSys{
    public partial class JEventBuff  {
        
        /// <summary>
        /// Reads unit UID, unit ID, level, grade, employ flag and HP. Each value is read by
        /// whichever overload matches that member's declared type, so changing a member's type
        /// changes what this step takes from the stream. ref lets the filled values reach the
        /// caller's own variable.
        /// </summary>
        public JEventBuff Get( ref JTowerHelperInfo obj)
        {
            return Get(ref obj.m_nUnitUID)
                   .Get(ref obj.m_sUnitID)
                   .Get(ref obj.m_sUnitLv)
                   .Get(ref obj.m_byGrade)
                   .Get(ref obj.m_bIsEmploy)
                   .Get(ref obj.m_fHP);
        }
        
        
        
        /// <summary>
        /// Writes the same six members in the order Get reads them. Inserting or moving a member
        /// here without the same change in Get shifts every later value the reader sees.
        /// </summary>
        public JEventBuff Put( JTowerHelperInfo obj )
        {
            return Put(obj.m_nUnitUID)
                   .Put(obj.m_sUnitID)
                   .Put(obj.m_sUnitLv)
                   .Put(obj.m_byGrade)
                   .Put(obj.m_bIsEmploy)
                   .Put(obj.m_fHP);
        }
        /// <summary>
        /// Reads the consume item ID, the remaining seconds, the limit buy count and the current
        /// buy count, then the buy type. The two counts are separate members of the same kind, so
        /// swapping their order on one side would silently exchange the limit and the progress.
        /// </summary>
        public JEventBuff Get( ref JLimitRandomBoxInfo obj)
        {
            return Get(ref obj.m_sConsumeItemID)
                   .Get(ref obj.m_nRemainSec)
                   .Get(ref obj.m_sLimitBuyCount)
                   .Get(ref obj.m_sCurBuyCount)
                   .Get(ref obj.m_byBuyType);
        }
        
        
        
        /// <summary>
        /// Mirrors the random box Get member for member. All five values go out in the sequence Get
        /// expects.
        /// </summary>
        public JEventBuff Put( JLimitRandomBoxInfo obj )
        {
            return Put(obj.m_sConsumeItemID)
                   .Put(obj.m_nRemainSec)
                   .Put(obj.m_sLimitBuyCount)
                   .Put(obj.m_sCurBuyCount)
                   .Put(obj.m_byBuyType);
        }
        /// <summary>
        /// A lucky event result is only a nickname followed by a cubic amount. The nickname must be
        /// read before the amount because that is the order Put uses.
        /// </summary>
        public JEventBuff Get( ref JLuckyEventResultInfo obj)
        {
            return Get(ref obj.m_strNick)
                   .Get(ref obj.m_sGetCubic);
        }
        
        
        
        /// <summary>
        /// Writes the nickname and then the amount, matching the lucky event result Get.
        /// </summary>
        public JEventBuff Put( JLuckyEventResultInfo obj )
        {
            return Put(obj.m_strNick)
                   .Put(obj.m_sGetCubic);
        }
        /// <summary>
        /// The event UID, remaining seconds and current step come first, and m_listResult comes
        /// last, read through the overload for its own type. A member appended after the list has
        /// to be appended after it in Put as well.
        /// </summary>
        public JEventBuff Get( ref JLuckyEventInfo obj)
        {
            return Get(ref obj.m_nLuckyEventUID)
                   .Get(ref obj.m_nRemainSec)
                   .Get(ref obj.m_byCurStep)
                   .Get(ref obj.m_listResult);
        }
        
        
        
        /// <summary>
        /// Writes the three scalar members and then the result list, in the order the lucky event
        /// Get reads them.
        /// </summary>
        public JEventBuff Put( JLuckyEventInfo obj )
        {
            return Put(obj.m_nLuckyEventUID)
                   .Put(obj.m_nRemainSec)
                   .Put(obj.m_byCurStep)
                   .Put(obj.m_listResult);
        }
        /// <summary>
        /// Reads ten guild score members, from the DB index through guild level, total score and
        /// the content scores to the rank. m_nHelDefScore is read last, after m_nRank, rather than
        /// next to the other content scores, and that trailing position must hold on both sides.
        /// </summary>
        public JEventBuff Get( ref JGuildRankScore obj)
        {
            return Get(ref obj.m_sDBIdx)
                   .Get(ref obj.m_nGuildUID)
                   .Get(ref obj.m_strGuildName)
                   .Get(ref obj.m_byGuildLv)
                   .Get(ref obj.m_nScore)
                   .Get(ref obj.m_nGuildWarScore)
                   .Get(ref obj.m_nUnitBattleScore)
                   .Get(ref obj.m_nLenusScore)
                   .Get(ref obj.m_nRank)
                   .Get(ref obj.m_nHelDefScore);
        }
        
        
        
        /// <summary>
        /// Writes in the same order as the guild score Get, including m_nHelDefScore after m_nRank.
        /// </summary>
        public JEventBuff Put( JGuildRankScore obj )
        {
            return Put(obj.m_sDBIdx)
                   .Put(obj.m_nGuildUID)
                   .Put(obj.m_strGuildName)
                   .Put(obj.m_byGuildLv)
                   .Put(obj.m_nScore)
                   .Put(obj.m_nGuildWarScore)
                   .Put(obj.m_nUnitBattleScore)
                   .Put(obj.m_nLenusScore)
                   .Put(obj.m_nRank)
                   .Put(obj.m_nHelDefScore);
        }
        /// <summary>
        /// Reads the user version of the rank score: nickname, account level and leader unit, then
        /// the same four content scores with m_nHelDefScore last. It carries no rank and its
        /// leading members differ from the guild record, so the two records cannot be read with
        /// each other's method.
        /// </summary>
        public JEventBuff Get( ref JGuildRankUserScore obj)
        {
            return Get(ref obj.m_strNick)
                   .Get(ref obj.m_sAccountLv)
                   .Get(ref obj.m_sLeaderUnitID)
                   .Get(ref obj.m_nGuildWarScore)
                   .Get(ref obj.m_nUnitBattleScore)
                   .Get(ref obj.m_nLenusScore)
                   .Get(ref obj.m_nHelDefScore);
        }
        
        
        
        /// <summary>
        /// Writes the user score members in the order the user score Get reads them.
        /// </summary>
        public JEventBuff Put( JGuildRankUserScore obj )
        {
            return Put(obj.m_strNick)
                   .Put(obj.m_sAccountLv)
                   .Put(obj.m_sLeaderUnitID)
                   .Put(obj.m_nGuildWarScore)
                   .Put(obj.m_nUnitBattleScore)
                   .Put(obj.m_nLenusScore)
                   .Put(obj.m_nHelDefScore);
        }
        /// <summary>
        /// Reads ten flags in a fixed sequence. A flag's position in the stream is the only thing
        /// that identifies it, so a new flag must be added at the same point in both this method
        /// and Put.
        /// </summary>
        public JEventBuff Get( ref JAlram obj)
        {
            return Get(ref obj.m_bAlramMine)
                   .Get(ref obj.m_bAlramArena)
                   .Get(ref obj.m_bAlramCostume)
                   .Get(ref obj.m_bAlramGuildGift)
                   .Get(ref obj.m_bAlramGuildWarSkirmish)
                   .Get(ref obj.m_bAlramGuildRaid)
                   .Get(ref obj.m_bAlramGuildTribute)
                   .Get(ref obj.m_bAlramWorldRaidDonate)
                   .Get(ref obj.m_bAlramWorldRaidAttack)
                   .Get(ref obj.m_bAlramEternityForestAllReward);
        }
        
        
        
        /// <summary>
        /// Writes the flags in the same ten-step order. Moving one flag here makes every later flag
        /// land in the wrong member on the reading side.
        /// </summary>
        public JEventBuff Put( JAlram obj )
        {
            return Put(obj.m_bAlramMine)
                   .Put(obj.m_bAlramArena)
                   .Put(obj.m_bAlramCostume)
                   .Put(obj.m_bAlramGuildGift)
                   .Put(obj.m_bAlramGuildWarSkirmish)
                   .Put(obj.m_bAlramGuildRaid)
                   .Put(obj.m_bAlramGuildTribute)
                   .Put(obj.m_bAlramWorldRaidDonate)
                   .Put(obj.m_bAlramWorldRaidAttack)
                   .Put(obj.m_bAlramEternityForestAllReward);
        }
        /// <summary>
        /// Reads the step, gold and abyss point as scalars, then m_jDropInfo through the overload
        /// for its own type. Any members the nested record carries follow directly after the abyss
        /// point.
        /// </summary>
        public JEventBuff Get( ref JAbyssRewardInfo obj)
        {
            return Get(ref obj.m_byStep)
                   .Get(ref obj.m_nGold)
                   .Get(ref obj.m_nAbyssPoint)
                   .Get(ref obj.m_jDropInfo);
        }
        
        
        
        /// <summary>
        /// Writes the scalars and then the drop info, in the order the abyss reward Get reads them.
        /// </summary>
        public JEventBuff Put( JAbyssRewardInfo obj )
        {
            return Put(obj.m_byStep)
                   .Put(obj.m_nGold)
                   .Put(obj.m_nAbyssPoint)
                   .Put(obj.m_jDropInfo);
        }
        /// <summary>
        /// Reads the source type first, as a single byte, followed by the nickname, account level,
        /// unit and source IDs, the reward fields and the time.
        /// </summary>
        public JEventBuff Get( ref JChatUserNoticeMsg obj)
        {
            // The enum field cannot be passed to the byte overload by ref, so the byte is read
            // into a local and then cast. Initialising the local to 0 gives it a definite value
            // before it is passed by ref.
            byte temp = 0;
            // The returned buffer is discarded here, but the byte has already been taken from the
            // stream, so the chain on the next line starts at the nickname. A byte of 2 becomes
            // (JChatUserNoticeMsg.Type)2 whether or not the enum names that value, because C# enum
            // casts do no range check.
            Get(ref temp); obj.m_eSourceType = (JChatUserNoticeMsg.Type)temp;

            // Reads the eight remaining members, with m_dTime last, through their own overloads.
            return Get(ref obj.m_strNick)
                   .Get(ref obj.m_sAccountLv)
                   .Get(ref obj.m_sUnitID)
                   .Get(ref obj.m_sSourceID)
                   .Get(ref obj.m_byRewardType)
                   .Get(ref obj.m_sRewardID)
                   .Get(ref obj.m_nRewardValue)
                   .Get(ref obj.m_dTime);
        }
        
        
        
        /// <summary>
        /// Writes the source type as the leading byte, then the same eight members in Get's order.
        /// </summary>
        public JEventBuff Put( JChatUserNoticeMsg obj )
        {
            // The cast to byte matches Get's one-byte read. A value of 3 goes out as byte 3 and
            // comes back as 3, so the round trip returns the same value only for enum values that
            // fit in a byte.
            return Put((byte)obj.m_eSourceType)
                   .Put(obj.m_strNick)
                   .Put(obj.m_sAccountLv)
                   .Put(obj.m_sUnitID)
                   .Put(obj.m_sSourceID)
                   .Put(obj.m_byRewardType)
                   .Put(obj.m_sRewardID)
                   .Put(obj.m_nRewardValue)
                   .Put(obj.m_dTime);
        }
        /// <summary>
        /// Reads the four donate counters in numeric order, 1 through 4. They are separate named
        /// members rather than an array, so each one is read explicitly.
        /// </summary>
        public JEventBuff Get( ref JGuildWarBuffDonate obj)
        {
            return Get(ref obj.m_nBuffDonate1)
                   .Get(ref obj.m_nBuffDonate2)
                   .Get(ref obj.m_nBuffDonate3)
                   .Get(ref obj.m_nBuffDonate4);
        }
        
        
        
        /// <summary>
        /// Writes counters 1 to 4 in the same order as the donate Get.
        /// </summary>
        public JEventBuff Put( JGuildWarBuffDonate obj )
        {
            return Put(obj.m_nBuffDonate1)
                   .Put(obj.m_nBuffDonate2)
                   .Put(obj.m_nBuffDonate3)
                   .Put(obj.m_nBuffDonate4);
        }
        /// <summary>
        /// Reads a status board row: team, nickname, job, conquest value, then battle count and
        /// battle win count.
        /// </summary>
        public JEventBuff Get( ref JGuildWarStatusBoard obj)
        {
            return Get(ref obj.m_byTeam)
                   .Get(ref obj.m_strNick)
                   .Get(ref obj.m_byJob)
                   .Get(ref obj.m_nConqure)
                   .Get(ref obj.m_sBattleCnt)
                   .Get(ref obj.m_sBattleWinCnt);
        }
        
        
        
        /// <summary>
        /// Writes the status board row in the order the status board Get reads it.
        /// </summary>
        public JEventBuff Put( JGuildWarStatusBoard obj )
        {
            return Put(obj.m_byTeam)
                   .Put(obj.m_strNick)
                   .Put(obj.m_byJob)
                   .Put(obj.m_nConqure)
                   .Put(obj.m_sBattleCnt)
                   .Put(obj.m_sBattleWinCnt);
        }
        /// <summary>
        /// Reads the values as interleaved pairs: my star and my play count, then the other guild's
        /// star and play count, then the two user counts. Reordering to group by kind would break
        /// compatibility with Put.
        /// </summary>
        public JEventBuff Get( ref JGuildWarSkirmishInfo obj)
        {
            return Get(ref obj.m_sMyGuildStar)
                   .Get(ref obj.m_byMyGuildPlayCnt)
                   .Get(ref obj.m_sOtherGuildStar)
                   .Get(ref obj.m_byOtherGuildPlayCnt)
                   .Get(ref obj.m_byMyGuildUserCnt)
                   .Get(ref obj.m_byOtherGuildUserCnt);
        }
        
        
        
        /// <summary>
        /// Writes the skirmish values in the order the skirmish Get reads them.
        /// </summary>
        public JEventBuff Put( JGuildWarSkirmishInfo obj )
        {
            return Put(obj.m_sMyGuildStar)
                   .Put(obj.m_byMyGuildPlayCnt)
                   .Put(obj.m_sOtherGuildStar)
                   .Put(obj.m_byOtherGuildPlayCnt)
                   .Put(obj.m_byMyGuildUserCnt)
                   .Put(obj.m_byOtherGuildUserCnt);
        }
        /// <summary>
        /// Reads seventeen members: twelve plain values from the guild UID to the costume ID, then
        /// m_dictUnitInfo, m_jGuildSkillInfo, m_dictAccountSkill, m_dictUnitScore and finally
        /// m_dictSpiritActive. Each of the last five goes through its own type's overload.
        /// </summary>
        public JEventBuff Get( ref JGuildWarSkirmishEnemyInfo obj)
        {
            return Get(ref obj.m_nGuildUID)
                   .Get(ref obj.m_nAccountUID)
                   .Get(ref obj.m_strNick)
                   .Get(ref obj.m_nAccountExp)
                   .Get(ref obj.m_sLeaderUnitID)
                   .Get(ref obj.m_nRank)
                   .Get(ref obj.m_sStar)
                   .Get(ref obj.m_bHide)
                   .Get(ref obj.m_bIsReplay)
                   .Get(ref obj.m_strBestNick)
                   .Get(ref obj.m_byUnitUpgStep)
                   .Get(ref obj.m_sCostumeID)
                   .Get(ref obj.m_dictUnitInfo)
                   .Get(ref obj.m_jGuildSkillInfo)
                   .Get(ref obj.m_dictAccountSkill)
                   .Get(ref obj.m_dictUnitScore)
                   .Get( ref obj.m_dictSpiritActive);
        }
        
        
        
        /// <summary>
        /// Writes the same seventeen members in Get's order. Any mismatch in the nested overloads
        /// would also misalign everything after them.
        /// </summary>
        public JEventBuff Put( JGuildWarSkirmishEnemyInfo obj )
        {
            return Put(obj.m_nGuildUID)
                   .Put(obj.m_nAccountUID)
                   .Put(obj.m_strNick)
                   .Put(obj.m_nAccountExp)
                   .Put(obj.m_sLeaderUnitID)
                   .Put(obj.m_nRank)
                   .Put(obj.m_sStar)
                   .Put(obj.m_bHide)
                   .Put(obj.m_bIsReplay)
                   .Put(obj.m_strBestNick)
                   .Put(obj.m_byUnitUpgStep)
                   .Put(obj.m_sCostumeID)
                   .Put(obj.m_dictUnitInfo)
                   .Put(obj.m_jGuildSkillInfo)
                   .Put(obj.m_dictAccountSkill)
                   .Put(obj.m_dictUnitScore)
                   .Put(obj.m_dictSpiritActive);
        }
        /// <summary>
        /// Reads a skirmish record. Here the leader unit ID comes before the nickname, the reverse
        /// of the enemy record, so each record type keeps its own order and the two cannot share
        /// code.
        /// </summary>
        public JEventBuff Get( ref JGuildWarSkirmishRecordInfo obj)
        {
            return Get(ref obj.m_nGuildUID)
                   .Get(ref obj.m_nAccountUID)
                   .Get(ref obj.m_sLeaderUnitID)
                   .Get(ref obj.m_strNick)
                   .Get(ref obj.m_nRank)
                   .Get(ref obj.m_sStar)
                   .Get(ref obj.m_strOtherNick)
                   .Get(ref obj.m_nOtherRank);
        }
        
        
        
        /// <summary>
        /// Writes the skirmish record members in the order the record Get reads them.
        /// </summary>
        public JEventBuff Put( JGuildWarSkirmishRecordInfo obj )
        {
            return Put(obj.m_nGuildUID)
                   .Put(obj.m_nAccountUID)
                   .Put(obj.m_sLeaderUnitID)
                   .Put(obj.m_strNick)
                   .Put(obj.m_nRank)
                   .Put(obj.m_sStar)
                   .Put(obj.m_strOtherNick)
                   .Put(obj.m_nOtherRank);
        }
        /// <summary>
        /// Reads the rank, then m_jTopScore through its own overload, then the bought play count,
        /// remaining plays and open deck index.
        /// </summary>
        public JEventBuff Get( ref JLettiArenaInfo obj)
        {
            return Get(ref obj.m_nRank)
                   .Get(ref obj.m_jTopScore)
                   .Get(ref obj.m_byBuyPlayCnt)
                   .Get(ref obj.m_sRemainPlay)
                   .Get(ref obj.m_byOpenDeckIndex);
        }
        
        
        
        /// <summary>
        /// Writes the arena info members in the order the arena Get reads them.
        /// </summary>
        public JEventBuff Put( JLettiArenaInfo obj )
        {
            return Put(obj.m_nRank)
                   .Put(obj.m_jTopScore)
                   .Put(obj.m_byBuyPlayCnt)
                   .Put(obj.m_sRemainPlay)
                   .Put(obj.m_byOpenDeckIndex);
        }
        /// <summary>
        /// Reads a rank row: rank, account UID, leader unit, nickname, account experience and
        /// score.
        /// </summary>
        public JEventBuff Get( ref JLettiRankInfo obj)
        {
            return Get(ref obj.m_nRank)
                  .Get(ref obj.m_nAccountUID)
                  .Get(ref obj.m_sLeaderUnitID)
                  .Get(ref obj.m_strNick)
                  .Get(ref obj.m_nAccountExp)
                  .Get(ref obj.m_nScore);
        }
        /// <summary>
        /// Writes the rank row members in the order the rank row Get reads them.
        /// </summary>
        public JEventBuff Put( JLettiRankInfo obj )
        {
            return Put(obj.m_nRank)
                  .Put(obj.m_nAccountUID)
                  .Put(obj.m_sLeaderUnitID)
                  .Put(obj.m_strNick)
                  .Put(obj.m_nAccountExp)
                  .Put(obj.m_nScore);
        }
        /// <summary>
        /// On the wire this record is m_nData alone. Whatever is packed into that member is read
        /// whole, with no unpacking here.
        /// </summary>
        public JEventBuff Get( ref JUnitCompact obj)
        {
            return Get(ref obj.m_nData);
        }
        
        
        
        /// <summary>
        /// Writes m_nData and nothing else, matching the Get above.
        /// </summary>
        public JEventBuff Put( JUnitCompact obj )
        {
            return Put(obj.m_nData);
        }
        /// <summary>
        /// Reads the UID and three counters, then m_listPartyInfo and m_jScoreInfo through their
        /// own overloads, and m_nLastRegDate last.
        /// </summary>
        public JEventBuff Get( ref JLettiHistory obj)
        {
            return Get(ref obj.m_nUID)
                .Get(ref obj.m_byRemainHero)
                .Get(ref obj.m_byRemainEnemy)
                .Get(ref obj.m_byEnemyIdx)
                .Get(ref obj.m_listPartyInfo)
                .Get(ref obj.m_jScoreInfo)
                .Get(ref obj.m_nLastRegDate);
        }
        /// <summary>
        /// Writes the history members in the order the history Get reads them.
        /// </summary>
        public JEventBuff Put( JLettiHistory obj )
        {
            return Put(obj.m_nUID)
                .Put(obj.m_byRemainHero)
                .Put(obj.m_byRemainEnemy)
                .Put(obj.m_byEnemyIdx)
                .Put(obj.m_listPartyInfo)
                .Put(obj.m_jScoreInfo)
                .Put(obj.m_nLastRegDate);
        }
        /// <summary>
        /// Reads fifteen members. m_nInitRemainTime sits between the four clear counts and the play
        /// and buy counts, while the numbered remaining times 1 to 4 come at the very end. Both Get
        /// and Put keep that split placement.
        /// </summary>
        public JEventBuff Get( ref JGuildRaidInfo obj)
        {
            return Get(ref obj.m_nGuildRaidUID)
                .Get(ref obj.m_sGuildRaidID)
                .Get(ref obj.m_sGuildRaidLv)
                .Get(ref obj.m_fRemainHP)
                .Get(ref obj.m_sClearCnt1)                                
                .Get(ref obj.m_sClearCnt2)
                .Get(ref obj.m_sClearCnt3)
                .Get(ref obj.m_sClearCnt4)
                .Get(ref obj.m_nInitRemainTime)
                .Get(ref obj.m_sPlayCnt)
                .Get(ref obj.m_sBuyCnt)
                .Get(ref obj.m_nInitRemainTime1)
                .Get(ref obj.m_nInitRemainTime2)
                .Get(ref obj.m_nInitRemainTime3)
                .Get(ref obj.m_nInitRemainTime4);
        }
        
        
        
        /// <summary>
        /// Writes the raid info in the same order, including the split placement of
        /// m_nInitRemainTime.
        /// </summary>
        public JEventBuff Put( JGuildRaidInfo obj )
        {
            return Put(obj.m_nGuildRaidUID)
                .Put(obj.m_sGuildRaidID)
                .Put(obj.m_sGuildRaidLv)
                .Put(obj.m_fRemainHP)
                .Put(obj.m_sClearCnt1)                
                .Put(obj.m_sClearCnt2)
                .Put(obj.m_sClearCnt3)
                .Put(obj.m_sClearCnt4)
                .Put(obj.m_nInitRemainTime)
                .Put(obj.m_sPlayCnt)
                .Put(obj.m_sBuyCnt)
                .Put(obj.m_nInitRemainTime1)
                .Put(obj.m_nInitRemainTime2)
                .Put(obj.m_nInitRemainTime3)
                .Put(obj.m_nInitRemainTime4);
        }
        /// <summary>
        /// Reads the raid UID, raid ID and raid level. These are the first three members of the
        /// raid info record in the same order, but they form a separate, shorter record.
        /// </summary>
        public JEventBuff Get( ref JGuildRaidRewardInfo obj)
        {
            return Get(ref obj.m_nGuildRaidUID)
                .Get(ref obj.m_sGuildRaidID)
                .Get(ref obj.m_sGuildRaidLv);
        }
        
        
        
        /// <summary>
        /// Writes the three raid reward members in the same order.
        /// </summary>
        public JEventBuff Put( JGuildRaidRewardInfo obj )
        {
            return Put(obj.m_nGuildRaidUID)
                .Put(obj.m_sGuildRaidID)
                .Put(obj.m_sGuildRaidLv);
        }
        /// <summary>
        /// Reads the account UID, nickname and level, then the unit list, guild skill info and
        /// three m_dict members, each through its own overload, ending with m_dictSpiritActive.
        /// </summary>
        public JEventBuff Get( ref JGuildRaidUserInfo obj)
        {
            return Get(ref obj.m_nAccountUID)
                .Get(ref obj.m_strNick)
                .Get(ref obj.m_sAccountLv)
                .Get(ref obj.m_listUnitList)
                .Get(ref obj.m_jGuildSkillInfo)
                .Get(ref obj.m_dictAccountSkill)
                .Get(ref obj.m_dictUnitScore)
                .Get( ref obj.m_dictSpiritActive);
        }
        
        
        
        /// <summary>
        /// Writes the raid user members in the order the raid user Get reads them.
        /// </summary>
        public JEventBuff Put( JGuildRaidUserInfo obj )
        {
            return Put(obj.m_nAccountUID)
                .Put(obj.m_strNick)
                .Put(obj.m_sAccountLv)
                .Put(obj.m_listUnitList)
                .Put(obj.m_jGuildSkillInfo)
                .Put(obj.m_dictAccountSkill)
                .Put(obj.m_dictUnitScore)
                .Put(obj.m_dictSpiritActive);
        }
        /// <summary>
        /// Reads the account UID, nickname and experience, then m_listUnitMinInfo through its own
        /// overload.
        /// </summary>
        public JEventBuff Get( ref JGuildRaidHelperInfo obj)
        {
            return Get(ref obj.m_nAccountUID)
                .Get(ref obj.m_strNick)
                .Get(ref obj.m_nAccountExp)
                .Get(ref obj.m_listUnitMinInfo);
        }
        
        
        
        /// <summary>
        /// Writes the raid helper members in the order the raid helper Get reads them.
        /// </summary>
        public JEventBuff Put( JGuildRaidHelperInfo obj )
        {
            return Put(obj.m_nAccountUID)
                .Put(obj.m_strNick)
                .Put(obj.m_nAccountExp)
                .Put(obj.m_listUnitMinInfo);
        }
        /// <summary>
        /// Reads eight members. m_fDamage falls between the play count and the dungeon clear count,
        /// and m_nContribute comes last.
        /// </summary>
        public JEventBuff Get( ref JRaidUserDamageInfo obj)
        {
            return Get(ref obj.m_nAccountUID)
                .Get(ref obj.m_strNick)
                .Get(ref obj.m_nAccountExp)
                .Get(ref obj.m_sLeaderUnitID)
                .Get(ref obj.m_sPlayCnt)
                .Get(ref obj.m_fDamage)
                .Get(ref obj.m_sDunClearCnt)
                .Get(ref obj.m_nContribute);
        }
        
        
        
        /// <summary>
        /// Writes the damage record in the order the damage Get reads it.
        /// </summary>
        public JEventBuff Put( JRaidUserDamageInfo obj )
        {
            return Put(obj.m_nAccountUID)
                .Put(obj.m_strNick)
                .Put(obj.m_nAccountExp)
                .Put(obj.m_sLeaderUnitID)
                .Put(obj.m_sPlayCnt)
                .Put(obj.m_fDamage)
                .Put(obj.m_sDunClearCnt)
                .Put(obj.m_nContribute);
        }

        /// <summary>
        /// Reads the play and buy counts, state, remaining seconds, buff ID, rank and donation.
        /// </summary>
        public JEventBuff Get( ref JWorldRaidInfo obj )
        {
            return Get( ref obj.m_sPlayCnt )
                   .Get( ref obj.m_sBuyCnt )
                   .Get( ref obj.m_byState )
                   .Get( ref obj.m_nRemainSec )
                   .Get( ref obj.m_nBuffID )
                   .Get( ref obj.m_nRank )
                   .Get( ref obj.m_nDonate );
        }
        /// <summary>
        /// Writes the world raid info members in the order the world raid Get reads them.
        /// </summary>
        public JEventBuff Put( JWorldRaidInfo obj )
        {
            return Put( obj.m_sPlayCnt )
                   .Put( obj.m_sBuyCnt )
                   .Put( obj.m_byState )
                   .Put( obj.m_nRemainSec )
                   .Put( obj.m_nBuffID )
                   .Put( obj.m_nRank )
                   .Put( obj.m_nDonate );
        }
        /// <summary>
        /// Reads the account fields, the total play count, rank, damage, rank score and donation,
        /// in that order.
        /// </summary>
        public JEventBuff Get( ref JWorldRaidRankInfo obj )
        {
            return Get( ref obj.m_nAccountUID )
                   .Get( ref obj.m_strNick )
                   .Get( ref obj.m_nAccountExp )
                   .Get( ref obj.m_sLeaderUnitID )
                   .Get( ref obj.m_sTotPlayCnt )
                   .Get( ref obj.m_nRank )
                   .Get( ref obj.m_nDamage )
                   .Get( ref obj.m_nRankScore )
                   .Get( ref obj.m_nDonate );
        }
        /// <summary>
        /// Writes the rank record members in the order the rank record Get reads them.
        /// </summary>
        public JEventBuff Put( JWorldRaidRankInfo obj )
        {
            return Put( obj.m_nAccountUID )
                   .Put( obj.m_strNick )
                   .Put( obj.m_nAccountExp )
                   .Put( obj.m_sLeaderUnitID )
                   .Put( obj.m_sTotPlayCnt )
                   .Put( obj.m_nRank )
                   .Put( obj.m_nDamage )
                   .Put( obj.m_nRankScore )
                   .Put( obj.m_nDonate );
        }
        /// <summary>
        /// Reads the same first four members as the world raid rank record, followed directly by
        /// the donation, with none of that record's rank or damage members.
        /// </summary>
        public JEventBuff Get( ref JWorldRaidDonateRankInfo obj )
        {
            return Get( ref obj.m_nAccountUID )
                   .Get( ref obj.m_strNick )
                   .Get( ref obj.m_nAccountExp )
                   .Get( ref obj.m_sLeaderUnitID )
                   .Get( ref obj.m_nDonate );
        }

        /// <summary>
        /// Writes the five donation rank members in the order Get reads them.
        /// </summary>
        public JEventBuff Put( JWorldRaidDonateRankInfo obj )
        {
            return Put( obj.m_nAccountUID )
                   .Put( obj.m_strNick )
                   .Put( obj.m_nAccountExp )
                   .Put( obj.m_sLeaderUnitID )
                   .Put( obj.m_nDonate );
        }

        /// <summary>
        /// Reads the user's nickname, experience, leader unit and donation, then the guild name,
        /// guild donation, total damage, guild level and total donation.
        /// </summary>
        public JEventBuff Get( ref JWorldRaidExtraInfo obj )
        {
            return Get( ref obj.m_strNick )
                   .Get( ref obj.m_nExp )
                   .Get( ref obj.m_sLeaderUnitID )
                   .Get( ref obj.m_nDonate )
                   .Get( ref obj.m_strGuildName )
                   .Get( ref obj.m_nGuildDonate )
                   .Get( ref obj.m_nTotDamage )
                   .Get( ref obj.m_byGuildLv )
                   .Get( ref obj.m_nTotDonate );
        }

        /// <summary>
        /// Writes the nine extra info members in the order the extra info Get reads them.
        /// </summary>
        public JEventBuff Put( JWorldRaidExtraInfo obj )
        {
            return Put( obj.m_strNick )
                   .Put( obj.m_nExp )
                   .Put( obj.m_sLeaderUnitID )
                   .Put( obj.m_nDonate )
                   .Put( obj.m_strGuildName )
                   .Put( obj.m_nGuildDonate )
                   .Put( obj.m_nTotDamage )
                   .Put( obj.m_byGuildLv )
                   .Put( obj.m_nTotDonate );
        }
        /// <summary>
        /// Reads eleven members, from the area index and flags through the defense counts, timers
        /// and attack area, to the guild name and reward flag.
        /// </summary>
        public JEventBuff Get( ref JHeltantDefAreaInfo obj)
        {
            return Get(ref obj.m_sAreaIdx)
                   .Get(ref obj.m_bUserArea)
                   .Get(ref obj.m_byAreaState)
                   .Get(ref obj.m_sMaxDefCnt)
                   .Get(ref obj.m_sRemainDefCnt)
                   .Get(ref obj.m_nRecoveryRemainTime)
                   .Get(ref obj.m_sAttackAreaIdx)
                   .Get(ref obj.m_nAttackRemainTime)
                   .Get(ref obj.m_sUserDefRemainCnt)
                   .Get(ref obj.m_strGuildName)
                   .Get(ref obj.m_bReward);
        }
        /// <summary>
        /// Writes the eleven area members in the order the area Get reads them.
        /// </summary>
        public JEventBuff Put( JHeltantDefAreaInfo obj )
        {
            return Put(obj.m_sAreaIdx)
                   .Put(obj.m_bUserArea)
                   .Put(obj.m_byAreaState)
                   .Put(obj.m_sMaxDefCnt)
                   .Put(obj.m_sRemainDefCnt)
                   .Put(obj.m_nRecoveryRemainTime)
                   .Put(obj.m_sAttackAreaIdx)
                   .Put(obj.m_nAttackRemainTime)
                   .Put(obj.m_sUserDefRemainCnt)
                   .Put(obj.m_strGuildName)
                   .Put(obj.m_bReward);
        }
        /// <summary>
        /// Reads the current area index, the recovery remaining time and the remaining play count.
        /// </summary>
        public JEventBuff Get( ref JHeltantDefUserInfo obj)
        {
            return Get(ref obj.m_sCurAreaIdx)
                   .Get(ref obj.m_nRecoveryRemainTime)
                   .Get(ref obj.m_sPlayRemainCnt);
        }
        public JEventBuff Put( JHeltantDefUserInfo obj )
        {
            return Put(obj.m_sCurAreaIdx)
                   .Put(obj.m_nRecoveryRemainTime)
                   .Put(obj.m_sPlayRemainCnt);
        }
        /// <summary>
        /// Reads rank, nickname, leader unit, level and guild name, then the attack, defense and
        /// total scores.
        /// </summary>
        public JEventBuff Get( ref JHeltantDefRankInfo obj)
        {
            return Get(ref obj.m_nRank)
                   .Get(ref obj.m_strNick)
                   .Get(ref obj.m_sLeaderUnitID)
                   .Get(ref obj.m_sAccountLv)
                   .Get(ref obj.m_strGuildName)
                   .Get(ref obj.m_nAttackScore)
                   .Get(ref obj.m_nDefScore)
                   .Get(ref obj.m_nTotScore);
        }
        public JEventBuff Put( JHeltantDefRankInfo obj )
        {
            return Put(obj.m_nRank)
                   .Put(obj.m_strNick)
                   .Put(obj.m_sLeaderUnitID)
                   .Put(obj.m_sAccountLv)
                   .Put(obj.m_strGuildName)
                   .Put(obj.m_nAttackScore)
                   .Put(obj.m_nDefScore)
                   .Put(obj.m_nTotScore);
        }
        /// <summary>
        /// Reads the reward UID, area index and remaining time, then m_listRewardInfo through its
        /// own overload.
        /// </summary>
        public JEventBuff Get( ref JHeltantDefRewardInfo obj)
        {
            return Get(ref obj.m_nHelDefRewardUID)
                   .Get(ref obj.m_sAreaIdx)
                   .Get(ref obj.m_nRemainTime)
                   .Get(ref obj.m_listRewardInfo);
        }
        public JEventBuff Put( JHeltantDefRewardInfo obj )
        {
            return Put(obj.m_nHelDefRewardUID)
                   .Put(obj.m_sAreaIdx)
                   .Put(obj.m_nRemainTime)
                   .Put(obj.m_listRewardInfo);
        }
        /// <summary>
        /// Reads nickname, leader unit, level and guild name, then m_sAttackDefCnt.
        /// </summary>
        public JEventBuff Get( ref JHeltantDefEnterUserInfo obj)
        {
            return Get(ref obj.m_strNick)
                   .Get(ref obj.m_sLeaderUnitID)
                   .Get(ref obj.m_sAccountLv)
                   .Get(ref obj.m_strGuildName)
                   .Get(ref obj.m_sAttackDefCnt);
        }
        public JEventBuff Put( JHeltantDefEnterUserInfo obj )
        {
            return Put(obj.m_strNick)
                   .Put(obj.m_sLeaderUnitID)
                   .Put(obj.m_sAccountLv)
                   .Put(obj.m_strGuildName)
                   .Put(obj.m_sAttackDefCnt);
        }
        /// <summary>
        /// Reads the achievement ID followed by its completion flag.
        /// </summary>
        public JEventBuff Get( ref JAchieveInfo obj)
        {
            return Get(ref obj.m_sAchieveID)
                   .Get(ref obj.m_bComplete);
        }
        public JEventBuff Put( JAchieveInfo obj )
        {
            return Put(obj.m_sAchieveID)
                   .Put(obj.m_bComplete);
        }
        /// <summary>
        /// Reads the UID, ID and count for a spirit stone.
        /// </summary>
        public JEventBuff Get( ref JSpiritStoneInfo obj)
        {
            return Get(ref obj.m_nSpiritStoneUID)
                   .Get(ref obj.m_sSpiritStoneID)
                   .Get(ref obj.m_nSpiritStoneCnt);
        }
        public JEventBuff Put( JSpiritStoneInfo obj )
        {
            return Put(obj.m_nSpiritStoneUID)
                   .Put(obj.m_sSpiritStoneID)
                   .Put(obj.m_nSpiritStoneCnt);
        }
        /// <summary>
        /// Reads the UID, ID and grade, then m_listPassiveLv through its own overload.
        /// </summary>
        public JEventBuff Get( ref JSpiritInfo obj)
        {
            return Get(ref obj.m_nSpiritUID)
                   .Get(ref obj.m_sSpiritID)
                   .Get(ref obj.m_bySpiritGrade)
                   .Get(ref obj.m_listPassiveLv);
        }
        public JEventBuff Put( JSpiritInfo obj )
        {
            return Put(obj.m_nSpiritUID)
                   .Put(obj.m_sSpiritID)
                   .Put(obj.m_bySpiritGrade)
                   .Put(obj.m_listPassiveLv);
        }
        /// <summary>
        /// Reads the slot index, then m_jNeedItem through its own overload, then state, tributing
        /// user's unit and nickname, and the two point values.
        /// </summary>
        public JEventBuff Get( ref JGuildTributeItem obj)
        {
            return Get(ref obj.m_byIdx)
                   .Get(ref obj.m_jNeedItem)
                   .Get(ref obj.m_byState)
                   .Get(ref obj.m_sTributeUserUnitID)
                   .Get(ref obj.m_strTributeUserNick)
                   .Get(ref obj.m_sTributePoint)
                   .Get(ref obj.m_sHelpTributePoint);
        }
        /// <summary>
        /// Writes the tribute item members in the order the tribute item Get reads them.
        /// </summary>
        public JEventBuff Put( JGuildTributeItem obj )
        {
            return Put(obj.m_byIdx)
                   .Put(obj.m_jNeedItem)
                   .Put(obj.m_byState)
                   .Put(obj.m_sTributeUserUnitID)
                   .Put(obj.m_strTributeUserNick)
                   .Put(obj.m_sTributePoint)
                   .Put(obj.m_sHelpTributePoint);
        }
	   /// <summary>
	   /// The array length is not read from the stream, so this reads exactly as many elements as
	   /// m_arNeedItem already holds. The array must be allocated before the call with the writer's
	   /// length. If the writer sent 3 elements and the reader's array has 4, the fourth read
	   /// consumes the start of m_jDailyReward and every later value shifts.
	   /// </summary>
	   public JEventBuff Get( ref JGuildTributeTodayInfo obj)
	    {
		 // If m_arNeedItem is null, accessing Length throws NullReferenceException before anything
		 // is read.
		 for(int i = 0; i< obj.m_arNeedItem.Length; i++)
		 {
			 // Passing an array element by ref hands the overload the slot itself, so the read
			 // value lands in the array and not in a copy.
			 Get(ref obj.m_arNeedItem[i]);
		 }
            // After the elements come the two nested reward records, the daily-reward flag and the
            // stack point.
            return Get(ref obj.m_jDailyReward)
                   .Get(ref obj.m_jTributeReward)
                   .Get(ref obj.m_bDailyRewardGet)
                   .Get(ref obj.m_sStackPoint);
        }
        
        
        
        /// <summary>
        /// Writes one element per array slot with no count in front. Reader and writer therefore
        /// depend on agreeing on the array length.
        /// </summary>
        public JEventBuff Put( JGuildTributeTodayInfo obj )
        {
		 // A null m_arNeedItem throws here before anything is written.
		 for(int i = 0; i< obj.m_arNeedItem.Length; i++)
		 {
			 // Each element's return value is discarded. The chain starts fresh after the loop.
			 Put(obj.m_arNeedItem[i]);
		 }
            // Writes the rewards, flag and stack point in the order the Get above resumes with.
            return Put(obj.m_jDailyReward)
                   .Put(obj.m_jTributeReward)
                   .Put(obj.m_bDailyRewardGet)
                   .Put(obj.m_sStackPoint);
        }
        /// <summary>
        /// Reads the account UID, nickname, unit ID and account level, then m_listReqItems through
        /// its own overload.
        /// </summary>
        public JEventBuff Get( ref JGuildTributeReqInfo obj)
        {
            return Get(ref obj.m_nAccountUID)
                   .Get(ref obj.m_strNick)
                   .Get(ref obj.m_sUserUnitID)
                   .Get(ref obj.m_nAccountLv)
                   .Get(ref obj.m_listReqItems);
        }
        
        
        
        public JEventBuff Put( JGuildTributeReqInfo obj )
        {
            return Put(obj.m_nAccountUID)
                   .Put(obj.m_strNick)
                   .Put(obj.m_sUserUnitID)
                   .Put(obj.m_nAccountLv)
                   .Put(obj.m_listReqItems);
        }
        /// <summary>
        /// Reads the achievement type followed by its current value.
        /// </summary>
        public JEventBuff Get( ref JAchieveTypeCountInfo obj)
        {
            return Get(ref obj.m_sAchieveType)
                    .Get(ref obj.m_nCurValue);
        }
        public JEventBuff Put( JAchieveTypeCountInfo obj )
        {
            return Put(obj.m_sAchieveType)
                   .Put(obj.m_nCurValue);
        }
        /// <summary>
        /// Reads the account UID, nickname and rank, then m_lValue, unit ID, account level and the
        /// open-state byte.
        /// </summary>
        public JEventBuff Get( ref JAccountRankingInfo obj)
        {
            return Get(ref obj.m_nAccountUID)
                    .Get(ref obj.m_strNick)
                    .Get(ref obj.m_nRank)
                    .Get(ref obj.m_lValue)
                    .Get(ref obj.m_sUnitID)
                    .Get(ref obj.m_sAccountLevel)
                    .Get(ref obj.m_byUnitInfoOpenState);
        }
        /// <summary>
        /// Writes the ranking members in the order the ranking Get reads them.
        /// </summary>
        public JEventBuff Put( JAccountRankingInfo obj )
        {
            return Put(obj.m_nAccountUID)
                   .Put(obj.m_strNick)
                   .Put(obj.m_nRank)
                   .Put(obj.m_lValue)
                   .Put(obj.m_sUnitID)
                   .Put(obj.m_sAccountLevel)
                   .Put(obj.m_byUnitInfoOpenState);
        }
        /// <summary>
        /// m_byBotUnitCount is read as its own member, separately from m_dicBotUnitHPInfo. Nothing
        /// here checks that the count matches the dictionary.
        /// </summary>
        public JEventBuff Get( ref JEternityForestInfo obj)
        {
            return Get(ref obj.m_byForestNum)
                    .Get(ref obj.m_byGrade)
                    .Get(ref obj.m_byBotUnitCount)
                    .Get(ref obj.m_siUnitID)
                    .Get(ref obj.m_dicBotUnitHPInfo)
                    .Get(ref obj.m_bIsVictory);
        }
        public JEventBuff Put( JEternityForestInfo obj )
        {
            return Put(obj.m_byForestNum)
                   .Put(obj.m_byGrade)
                   .Put(obj.m_byBotUnitCount)
                   .Put(obj.m_siUnitID)
                   .Put(obj.m_dicBotUnitHPInfo)
                   .Put(obj.m_bIsVictory);
        }
        /// <summary>
        /// Reads the unit UID followed by its HP.
        /// </summary>
        public JEventBuff Get( ref JEternityForestMyUnitInfo obj)
        {
            return Get(ref obj.m_nUnitUID)
                    .Get(ref obj.m_fHP);
        }
        public JEventBuff Put( JEternityForestMyUnitInfo obj )
        {
            return Put(obj.m_nUnitUID)
                   .Put(obj.m_fHP);
        }
        /// <summary>
        /// Reads the content ID followed by its on/off flag.
        /// </summary>
        public JEventBuff Get( ref JContentsOnOffInfo obj )
        {
            return Get(ref obj.m_byContentsID)
                    .Get(ref obj.m_bIsContentsOn);
        }
        public JEventBuff Put( JContentsOnOffInfo obj )
        {
            return Put(obj.m_byContentsID)
                   .Put(obj.m_bIsContentsOn);
        }
        /// <summary>
        /// Reads the mail string first, then the DB index, account UID, nickname, last connect
        /// time, gift flag and gift remaining time.
        /// </summary>
        public JEventBuff Get( ref JFriend obj)
        {
            return Get(ref obj.m_strMail)
                   .Get(ref obj.m_sDBIdx)
                   .Get(ref obj.m_nAccountUID)
                   .Get(ref obj.m_strNick)
                   .Get(ref obj.m_sLastConnectTime)
                   .Get(ref obj.m_bGiftRecieve)
                   .Get(ref obj.m_nGiftRemainTime);
        }
        public JEventBuff Put( JFriend obj )
        {
            return Put(obj.m_strMail)
                   .Put(obj.m_sDBIdx)
                   .Put(obj.m_nAccountUID)
                   .Put(obj.m_strNick)
                   .Put(obj.m_sLastConnectTime)
                   .Put(obj.m_bGiftRecieve)
                   .Put(obj.m_nGiftRemainTime);
        }
        /// <summary>
        /// Reads the product ID, bought flag, remaining time, pack type and image string.
        /// </summary>
        public JEventBuff Get( ref JChargePeriodPack obj)
        {
            return Get(ref obj.m_strProductID)
                   .Get(ref obj.m_bIsBuy)
                   .Get(ref obj.m_nRemainTime)
                   .Get(ref obj.m_byPackType)
                   .Get(ref obj.m_strImgURL);
        }
      

        public JEventBuff Put( JChargePeriodPack obj )
        {
            return Put(obj.m_strProductID)
                   .Put(obj.m_bIsBuy)
                   .Put(obj.m_nRemainTime)
                   .Put(obj.m_byPackType)
                   .Put(obj.m_strImgURL);
        }
        /// <summary>
        /// Reads the product type, product ID, value and jackpot flag.
        /// </summary>
        public JEventBuff Get( ref JMicroChargeProductInfo obj)
        {
            return Get(ref obj.m_byProductType)
                   .Get(ref obj.m_sProductID)
                   .Get(ref obj.m_nProductValue)
                   .Get(ref obj.m_bIsJackPot);
        }
        public JEventBuff Put( JMicroChargeProductInfo obj )
        {
            return Put(obj.m_byProductType)
                   .Put(obj.m_sProductID)
                   .Put(obj.m_nProductValue)
                   .Put(obj.m_bIsJackPot);
        }
        /// <summary>
        /// Reads the event UID, remaining seconds, jackpot probability and cost, then m_listProduct
        /// through its own overload, then the times count and accrued cubic.
        /// </summary>
        public JEventBuff Get( ref JMicroChargeEventInfo obj)
        {
            return Get(ref obj.m_nEventUID)
                   .Get(ref obj.m_nRemainSec)
                   .Get(ref obj.m_fJackpotProb)
                   .Get(ref obj.m_nCost)
                   .Get(ref obj.m_listProduct)
                   .Get(ref obj.m_nTimes)
                   .Get(ref obj.m_nAccrueCubic);
        }
        /// <summary>
        /// Writes the event members in the same order, with the product list between cost and
        /// times.
        /// </summary>
        public JEventBuff Put( JMicroChargeEventInfo obj )
        {
            return Put(obj.m_nEventUID)
                   .Put(obj.m_nRemainSec)
                   .Put(obj.m_fJackpotProb)
                   .Put(obj.m_nCost)
                   .Put(obj.m_listProduct)
                   .Put(obj.m_nTimes)
                   .Put(obj.m_nAccrueCubic);
        }

        /// <summary>
        /// Reads a count and then that many key/value byte pairs into outbuff. outbuff must be
        /// non-null, and it is not cleared first, so existing entries stay. A count of 2 followed
        /// by the bytes 3, 7, 5, 1 adds 3→7 and 5→1.
        /// </summary>
        public JEventBuff Get( ref Dictionary<byte,byte> outbuff)
        {
            // The count starts at -1. Any count of zero or less skips the loop and adds nothing.
            short count = -1;
            Get(ref count);
            // The loop variable is a short like the count, and the count's maximum of 32767 keeps
            // i from overflowing.
            for( short i = 0;i < count;++i )
            {
                // Each key and value is reset to 0 before its read.
                byte key = 0;
                byte value = 0;
                // The key is read before the value, so the stream alternates key, value for each
                // entry.
                Get(ref key);
                Get(ref value);
                // Add throws ArgumentException if the key is already present, whether it repeats
                // in the stream or was in outbuff before the call. Pairs added before the repeat
                // stay in the dictionary.
                outbuff.Add(key,value);
            }
            
            // Returns the buffer so this reader chains like the other overloads.
            return this;
        }

        
    }

}
