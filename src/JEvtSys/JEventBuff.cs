/*
 * Converts game data records to and from a growable byte list, using a fluent pair of Get and Put
 * overloads for each record type. Put appends a record's fields in a fixed order, and the matching
 * Get reads them back in the same order into the fields of an object passed by ref. Nested
 * records, lists and dictionaries are handled by calling other overloads, so a record is written
 * as its fields laid end to end. Neither side writes field names or a per-record length, so the
 * order of calls in each pair is the format. Any field added to one method has to be added at the
 * same position in its partner.
 */
using System.Collections.Generic;
using JDefine;
using JDict;
using JClass;

namespace JEvtSys
{
	public partial class JEventBuff
	{
		/// <summary>
		/// Holds the encoded bytes, which Put calls add to and Get calls read from; the byte[]
		/// constructors fill it with a copy of the caller's array, so later changes to that array
		/// do not reach the buffer.
		/// </summary>
		public List<byte> m_listBuff;
		/// <summary>
		/// Every constructor sets this to 0, so reading starts at the first byte of m_listBuff.
		/// </summary>
		int m_nReadIdx;
		/// <summary>
		/// Only the (byte[], bool) constructor sets this from the caller; the other constructors
		/// leave it false.
		/// </summary>
		public bool m_bIsCompress;
		/// <summary>
		/// Starts at 1 and is changed only by the int constructor; the byte[] constructors keep the
		/// 1.
		/// </summary>
		public int lvCompress = 1;
		/// <summary>
		/// Empty buffer for writing; m_bIsCompress keeps its default of false and lvCompress keeps
		/// 1.
		/// </summary>
		public JEventBuff()
		{
			m_listBuff = new List<byte>();
			m_nReadIdx = 0;
		}
		/// <summary>
		/// Empty buffer for writing that stores the given level in lvCompress and leaves
		/// m_bIsCompress false.
		/// </summary>
		public JEventBuff(int lvCompressTo)
		{
			m_listBuff = new List<byte>();
			m_nReadIdx = 0;
			m_bIsCompress = false;
			lvCompress = lvCompressTo;
		}
		/// <summary>
		/// Wraps received bytes for reading, copied into a new list; a null array makes the List
		/// constructor throw ArgumentNullException.
		/// </summary>
		public JEventBuff(byte[] arBuff)
		{
			m_listBuff = new List<byte>(arBuff);
			m_nReadIdx = 0;
			m_bIsCompress = false;
		}
		/// <summary>
		/// Same as the byte[] constructor, but also records whether the bytes are flagged as
		/// compressed.
		/// </summary>
		public JEventBuff(byte[] arBuff, bool bIsCompress)
		{
			m_listBuff = new List<byte>(arBuff);
			m_nReadIdx = 0;
			m_bIsCompress = bIsCompress;
		}

		/// <summary>
		/// Reads a whole account in the exact order Put(JAccountInfo) writes it: identity and
		/// currencies, then collections of units, items, pieces and dungeon lists, then many
		/// counters, timers and flags, and last the review-reward flag. Each call returns a
		/// JEventBuff that the next call continues on. If one field's type or position differs from
		/// the writer's, every later field is decoded from the wrong bytes.
		/// </summary>
		public JEventBuff Get(ref JAccountInfo obj)
		{
			return	Get(ref obj.m_nAccountUID)
					.Get(ref obj.m_strMail)
					.Get(ref obj.m_strNick)
					.Get(ref obj.m_nExp)
					.Get(ref obj.m_nGold)
					.Get(ref obj.m_nCubic)
					.Get(ref obj.m_sGogi)
					.Get(ref obj.m_dictUnit)
					.Get(ref obj.m_dictItem)
					.Get(ref obj.m_dictUnitPiece)
					.Get(ref obj.m_dictItemPiece)
					.Get(ref obj.m_dictComsumeItem)
					.Get(ref obj.m_dicEliteList)
					.Get(ref obj.m_dicHellList)
					.Get(ref obj.m_dictDunList)
					.Get(ref obj.m_jLabyUpdateInfo)
					.Get(ref obj.m_listLabyHistory)
					.Get(ref obj.m_nGogiRemainSec)
					.Get(ref obj.m_nSkillPoint)
					.Get(ref obj.m_byBuySkillPointCnt)
					.Get(ref obj.m_nSkillPointRemainSec)
					.Get(ref obj.m_sUnitID)
					.Get(ref obj.m_jGuildSkillInfo)
					.Get(ref obj.m_sCandleCnt)
					.Get(ref obj.m_nCandleRemainSec)
					.Get(ref obj.m_sAuthCode)
					.Get(ref obj.m_jAttendinfo)
					.Get(ref obj.m_nLabyrinthPoint)
					.Get(ref obj.m_bEventRead)
					.Get(ref obj.m_byVIPStep)
					.Get(ref obj.m_nVIPCubic)
					.Get(ref obj.m_byBuyLenusPlayCnt)
					.Get(ref obj.m_byBuyArenaPlayCnt)
					.Get(ref obj.m_byBuyGogiCnt)
					.Get(ref obj.m_byBuyGoldCnt)
					.Get(ref obj.m_byBuyNormalShopCnt)
					.Get(ref obj.m_byBuyLenusShopCnt)
					.Get(ref obj.m_byBuyLabyrinthShopCnt)
					.Get(ref obj.m_byBuyGuildShopCnt)
					.Get(ref obj.m_byBuyAbyssShopCnt)
					.Get(ref obj.m_byBuyArenaShopCnt)
					.Get(ref obj.m_byBuyRestShopCnt)
					.Get(ref obj.m_listChapterReward)
					.Get(ref obj.m_byDailyFreeGoldPullCnt)
					.Get(ref obj.m_nFreeGoldRemainSec)
					.Get(ref obj.m_nFreeCubicRemainSec)
					.Get(ref obj.m_dictAccountSkill)
					.Get(ref obj.m_nStoryHistory0)
					.Get(ref obj.m_nStoryHistory64)
					.Get(ref obj.m_nStoryHistory128)
					.Get(ref obj.m_jChargeDailyPack)
					.Get(ref obj.m_bDimenCubicTenFirst)
					.Get(ref obj.m_bChargeGrowthPack)
					.Get(ref obj.m_byBuyBlackmarketShopCnt)
					.Get(ref obj.m_nBlackmarketRemainSec)
					.Get(ref obj.m_dictVIPProductBuyInfo)
					.Get(ref obj.m_byBuyGuildWarShopCnt)
					.Get(ref obj.m_nCurRestPoint)
					.Get(ref obj.m_nArenaPoint)
					.Get(ref obj.m_nUserDonatePoint)
					.Get(ref obj.m_nAbyssPoint)
					.Get(ref obj.m_nLenusPoint)
					.Get(ref obj.m_nGuildWarPoint)
					.Get(ref obj.m_bDimenPremCubicTenFirst)
					.Get(ref obj.m_bIsExistFrontAd)
					.Get(ref obj.m_listCostume)
					.Get(ref obj.m_listNonCharge)
					.Get(ref obj.m_bChargeFirst)
					.Get(ref obj.m_bChargeGrowthPack2)
					.Get(ref obj.m_listPackAdInfo)
					.Get(ref obj.m_jReturnAttendinfo)
					.Get(ref obj.m_nReturnRemainSec)
					.Get(ref obj.m_byReturnRewardType)
					.Get(ref obj.m_bFreeTraning)
					.Get(ref obj.m_bFreePremiumCubic)
					.Get(ref obj.m_nFreePremiumCubicRemainSec)
					.Get(ref obj.m_nGuildRank)
					.Get(ref obj.m_nLettiMoney)
					.Get(ref obj.m_byBuyLettiShopCnt)
					.Get(ref obj.m_sAwakenTryUnitID)
					.Get(ref obj.m_dictSpirit)
					.Get(ref obj.m_dictSpiritStone)
					.Get(ref obj.m_dictSpiritActive)
					.Get(ref obj.m_dictAchieveTypeCom)
					.Get(ref obj.m_byBuyHeltantDefShopCnt)
					.Get(ref obj.m_nHeltantDefPoint)
					.Get(ref obj.m_nEternityForestPoint)
					.Get(ref obj.m_bChargeGrowthPack3)
					.Get(ref obj.m_byBuyEternityForestShopCnt)
					.Get(ref obj.m_bBattleScoreCheck)
					.Get(ref obj.m_dictMakingTimesLimitInfo)
					.Get(ref obj.m_byUnitInfoOpenState)
					.Get(ref obj.m_byGF365Round)
					.Get(ref obj.m_strGFGameRegId)
					.Get(ref obj.m_strFacebookID)
					.Get(ref obj.m_listPeriodPackList)
					.Get(ref obj.m_bReviewReward)
					;
		}
		/// <summary>
		/// Writes the account in the order Get(ref JAccountInfo) reads it. The nested collections
		/// and records (m_dictUnit, m_jLabyUpdateInfo, m_jGuildSkillInfo and so on) are encoded by
		/// their own overloads at this point in the sequence. When a field is added, it must go at
		/// the same position in both methods.
		/// </summary>
		public JEventBuff Put(JAccountInfo obj)
		{
			return	Put(obj.m_nAccountUID)
				.Put(obj.m_strMail)
				.Put(obj.m_strNick)
				.Put(obj.m_nExp)
				.Put(obj.m_nGold)
				.Put(obj.m_nCubic)
				.Put(obj.m_sGogi)
				.Put(obj.m_dictUnit)
				.Put(obj.m_dictItem)
				.Put(obj.m_dictUnitPiece)
				.Put(obj.m_dictItemPiece)
				.Put(obj.m_dictComsumeItem)
				.Put(obj.m_dicEliteList)
				.Put(obj.m_dicHellList)
				.Put(obj.m_dictDunList)
				.Put(obj.m_jLabyUpdateInfo)
				.Put(obj.m_listLabyHistory)
				.Put(obj.m_nGogiRemainSec)
				.Put(obj.m_nSkillPoint)
				.Put(obj.m_byBuySkillPointCnt)
				.Put(obj.m_nSkillPointRemainSec)
				.Put(obj.m_sUnitID)
				.Put(obj.m_jGuildSkillInfo)
				.Put(obj.m_sCandleCnt)
				.Put(obj.m_nCandleRemainSec)
				.Put(obj.m_sAuthCode)
				.Put(obj.m_jAttendinfo)
				.Put(obj.m_nLabyrinthPoint)
				.Put(obj.m_bEventRead)
				.Put(obj.m_byVIPStep)
				.Put(obj.m_nVIPCubic)
				.Put(obj.m_byBuyLenusPlayCnt)
				.Put(obj.m_byBuyArenaPlayCnt)
				.Put(obj.m_byBuyGogiCnt)
				.Put(obj.m_byBuyGoldCnt)
				.Put(obj.m_byBuyNormalShopCnt)
				.Put(obj.m_byBuyLenusShopCnt)
				.Put(obj.m_byBuyLabyrinthShopCnt)
				.Put(obj.m_byBuyGuildShopCnt)
				.Put(obj.m_byBuyAbyssShopCnt)
				.Put(obj.m_byBuyArenaShopCnt)
				.Put(obj.m_byBuyRestShopCnt)
				.Put(obj.m_listChapterReward)
				.Put(obj.m_byDailyFreeGoldPullCnt)
				.Put(obj.m_nFreeGoldRemainSec)
				.Put(obj.m_nFreeCubicRemainSec)
				.Put(obj.m_dictAccountSkill)
				.Put(obj.m_nStoryHistory0)
				.Put(obj.m_nStoryHistory64)
				.Put(obj.m_nStoryHistory128)
				.Put(obj.m_jChargeDailyPack)
				.Put(obj.m_bDimenCubicTenFirst)
				.Put(obj.m_bChargeGrowthPack)
				.Put(obj.m_byBuyBlackmarketShopCnt)
				.Put(obj.m_nBlackmarketRemainSec)
				.Put(obj.m_dictVIPProductBuyInfo)
				.Put(obj.m_byBuyGuildWarShopCnt)
				.Put(obj.m_nCurRestPoint)
				.Put(obj.m_nArenaPoint)
				.Put(obj.m_nUserDonatePoint)
				.Put(obj.m_nAbyssPoint)
				.Put(obj.m_nLenusPoint)
				.Put(obj.m_nGuildWarPoint)
				.Put(obj.m_bDimenPremCubicTenFirst)
				.Put(obj.m_bIsExistFrontAd)
				.Put(obj.m_listCostume)
				.Put(obj.m_listNonCharge)
				.Put(obj.m_bChargeFirst)
				.Put(obj.m_bChargeGrowthPack2)
				.Put(obj.m_listPackAdInfo)
				.Put(obj.m_jReturnAttendinfo)
				.Put(obj.m_nReturnRemainSec)
				.Put(obj.m_byReturnRewardType)
				.Put(obj.m_bFreeTraning)
				.Put(obj.m_bFreePremiumCubic)
				.Put(obj.m_nFreePremiumCubicRemainSec)
				.Put(obj.m_nGuildRank)
				.Put(obj.m_nLettiMoney)
				.Put(obj.m_byBuyLettiShopCnt)
				.Put(obj.m_sAwakenTryUnitID)
				.Put(obj.m_dictSpirit)
				.Put(obj.m_dictSpiritStone)
				.Put(obj.m_dictSpiritActive)
				.Put(obj.m_dictAchieveTypeCom)
				.Put(obj.m_byBuyHeltantDefShopCnt)
				.Put(obj.m_nHeltantDefPoint)
				.Put(obj.m_nEternityForestPoint)
				.Put(obj.m_bChargeGrowthPack3)
				.Put(obj.m_byBuyEternityForestShopCnt)
				.Put(obj.m_bBattleScoreCheck)
				.Put(obj.m_dictMakingTimesLimitInfo)
				.Put(obj.m_byUnitInfoOpenState)
				.Put(obj.m_byGF365Round)
				.Put(obj.m_strGFGameRegId)
				.Put(obj.m_strFacebookID)
				.Put(obj.m_listPeriodPackList)
				.Put(obj.m_bReviewReward)
				;
		}
		/// <summary>
		/// Reads the six summary fields of a unit; Get(ref JUnitInfo) also uses this to read the
		/// first part of a full unit record.
		/// </summary>
		public JEventBuff Get(ref JUnitMinInfo obj)
		{
			return	Get(ref obj.m_nUnitUID)
					.Get(ref obj.m_sUnitID)
					.Get(ref obj.m_nUnitExp)
					.Get(ref obj.m_byUnitGrade)
					.Get(ref obj.m_byUpgStep)
					.Get(ref obj.m_byAwakenGrade);
		}
		/// <summary>
		/// Writes the unit summary; Put(JUnitInfo) sends its leading fields through this overload.
		/// </summary>
		public JEventBuff Put(JUnitMinInfo obj)
		{
			return	Put(obj.m_nUnitUID)
					.Put(obj.m_sUnitID)
					.Put(obj.m_nUnitExp)
					.Put(obj.m_byUnitGrade)
					.Put(obj.m_byUpgStep)
					.Put(obj.m_byAwakenGrade);
		}
		/// <summary>
		/// Reads a full unit as its summary part followed by equipment, skill levels, training,
		/// transcend levels, costumes and ability books, in the order Put(JUnitInfo) writes them.
		/// </summary>
		public JEventBuff Get(ref JUnitInfo obj)
		{
			// A ref argument must have exactly the parameter's type, so the summary part is read
			// through a local of type JUnitMinInfo that is assigned from obj.
			JUnitMinInfo minInfo = obj;
			return	Get(ref minInfo)
					.Get(ref obj.m_dictEquipment)
					.Get(ref obj.m_listSkillLv)
					.Get(ref obj.m_byTrainingStep)
					.Get(ref obj.m_dictTrainingStatVal)
					.Get(ref obj.m_listTranscendLv)
					.Get(ref obj.m_sCostumeID)
					.Get(ref obj.m_listCostumeID)
					.Get(ref obj.m_dictAbilityBook)
					;
		}
		/// <summary>
		/// The cast selects the JUnitMinInfo overload, so the summary fields are written first, in
		/// the order Get(ref JUnitInfo) expects them.
		/// </summary>
		public JEventBuff Put(JUnitInfo obj)
		{
			return	Put((JUnitMinInfo)obj)
					.Put(obj.m_dictEquipment)
					.Put(obj.m_listSkillLv)
					.Put(obj.m_byTrainingStep)
					.Put(obj.m_dictTrainingStatVal)
					.Put(obj.m_listTranscendLv)
					.Put(obj.m_sCostumeID)
					.Put(obj.m_listCostumeID)
					.Put(obj.m_dictAbilityBook)
					;
		}
		/// <summary>
		/// Reads an item as its UID, ID and count, in the order Put(JItemInfo) writes them.
		/// </summary>
		public JEventBuff Get(ref JItemInfo obj)
		{
			return	Get(ref obj.m_nItemUID)
					.Get(ref obj.m_sItemID)
					.Get(ref obj.m_nItemCnt);
		}
		public JEventBuff Put(JItemInfo obj)
		{
			return	Put(obj.m_nItemUID)
					.Put(obj.m_sItemID)
					.Put(obj.m_nItemCnt);
		}
		/// <summary>
		/// Reads a unit piece record, ending with its m_bUnit flag, in the same order as
		/// Put(JUnitPieceInfo).
		/// </summary>
		public JEventBuff Get(ref JUnitPieceInfo obj)
		{
			return	Get(ref obj.m_nUnitPieceUID)
					.Get(ref obj.m_sUnitPieceID)
					.Get(ref obj.m_nUnitPieceCnt)
					.Get(ref obj.m_bUnit)
					;
		}
		public JEventBuff Put(JUnitPieceInfo obj)
		{
			return	Put(obj.m_nUnitPieceUID)
					.Put(obj.m_sUnitPieceID)
					.Put(obj.m_nUnitPieceCnt)
					.Put(obj.m_bUnit)
					;
		}
		/// <summary>
		/// Reads an item piece as its UID, ID and count, mirroring Put(JItemPieceInfo).
		/// </summary>
		public JEventBuff Get(ref JItemPieceInfo obj)
		{
			return	Get(ref obj.m_nItemPieceUID)
					.Get(ref obj.m_sItemPieceID)
					.Get(ref obj.m_nItemPieceCnt);
		}
		public JEventBuff Put(JItemPieceInfo obj)
		{
			return	Put(obj.m_nItemPieceUID)
					.Put(obj.m_sItemPieceID)
					.Put(obj.m_nItemPieceCnt);
		}
		/// <summary>
		/// Reads a consumable item as its UID, ID and count, mirroring Put(JConsumeItemInfo).
		/// </summary>
		public JEventBuff Get(ref JConsumeItemInfo obj)
		{
			return	Get(ref obj.m_nConsumeItemUID)
					.Get(ref obj.m_sConsumeItemID)
					.Get(ref obj.m_nConsumeItemCnt);
		}
		public JEventBuff Put(JConsumeItemInfo obj)
		{
			return	Put(obj.m_nConsumeItemUID)
					.Put(obj.m_sConsumeItemID)
					.Put(obj.m_nConsumeItemCnt);
		}
		/// <summary>
		/// Reads a drop result as six lists in a fixed order (units, unit pieces, items, item
		/// pieces, consumables, spirit stones); the list overloads handle each list's own encoding.
		/// </summary>
		public JEventBuff Get(ref JDropInfo obj)
		{
			return	Get(ref obj.m_listUnitInfo)
					.Get(ref obj.m_listUnitPieceInfo)
					.Get(ref obj.m_listItemInfo)
					.Get(ref obj.m_listItemPieceInfo)
					.Get(ref obj.m_listConsumeItemInfo)
					.Get(ref obj.m_listSpiritStoneInfo)
					;
		}
		/// <summary>
		/// Writes the six drop lists in the order Get(ref JDropInfo) reads them.
		/// </summary>
		public JEventBuff Put(JDropInfo obj)
		{
			return	Put(obj.m_listUnitInfo)
					.Put(obj.m_listUnitPieceInfo)
					.Put(obj.m_listItemInfo)
					.Put(obj.m_listItemPieceInfo)
					.Put(obj.m_listConsumeItemInfo)
					.Put(obj.m_listSpiritStoneInfo)
					;
		}
		/// <summary>
		/// Reads a result as reward type, UID, ID and current count.
		/// </summary>
		public JEventBuff Get(ref JResultInfo obj)
		{
			return Get(ref obj.m_byRewardType).Get(ref obj.m_nUID).Get(ref obj.m_sID).Get(ref obj.m_nCurCount);
		}
		public JEventBuff Put(JResultInfo obj)
		{
			return Put(obj.m_byRewardType).Put(obj.m_nUID).Put(obj.m_sID).Put(obj.m_nCurCount);
		}
		/// <summary>
		/// Reads one equipment slot's six fields, from index and level through the smelting fields
		/// to the enchant level.
		/// </summary>
		public JEventBuff Get(ref JEquipmentInfo obj)
		{
			return	Get(ref obj.m_byIdx)
					.Get(ref obj.m_byLv)
					.Get(ref obj.m_byUpgStep)
					.Get(ref obj.m_bySmeltingStep)
					.Get(ref obj.m_bySmeltingGrade)
					.Get(ref obj.m_sEnchantLevel)
					;
		}
		public JEventBuff Put(JEquipmentInfo obj)
		{
			return	Put(obj.m_byIdx)
					.Put(obj.m_byLv)
					.Put(obj.m_byUpgStep)
					.Put(obj.m_bySmeltingStep)
					.Put(obj.m_bySmeltingGrade)
					.Put(obj.m_sEnchantLevel)
					;
		}
		/// <summary>
		/// Reads a dungeon limit as dungeon ID, remaining clear count, star and init count.
		/// </summary>
		public JEventBuff Get(ref JDunLimitInfo obj)
		{
			return Get(ref obj.m_sDunID).Get(ref obj.m_sRemainClearCount).Get(ref obj.m_byStar).Get(ref obj.m_byInitCount);
		}
		public JEventBuff Put(JDunLimitInfo obj)
		{
			return Put(obj.m_sDunID).Put(obj.m_sRemainClearCount).Put(obj.m_byStar).Put(obj.m_byInitCount);
		}

		/// <summary>
		/// Reads the player's own arena rank and score, then the team dictionary, whose entries are
		/// handled by the dictionary overloads.
		/// </summary>
		public JEventBuff Get(ref JArenaMyInfo obj)
		{
			return Get(ref obj.m_nRank).Get(ref obj.m_nScore).Get(ref obj.m_dictArenaTeam);
		}
		public JEventBuff Put(JArenaMyInfo obj)
		{
			return Put(obj.m_nRank).Put(obj.m_nScore).Put(obj.m_dictArenaTeam);
		}
		/// <summary>
		/// Reads the three team member unit UIDs in slot order 1, 2, 3.
		/// </summary>
		public JEventBuff Get(ref JArenaTeamInfo obj)
		{
			return Get(ref obj.m_nUnitUID1).Get(ref obj.m_nUnitUID2).Get(ref obj.m_nUnitUID3);
		}
		public JEventBuff Put(JArenaTeamInfo obj)
		{
			return Put(obj.m_nUnitUID1).Put(obj.m_nUnitUID2).Put(obj.m_nUnitUID3);
		}
		/// <summary>
		/// Reads another player's arena profile: account data, leader unit, unit infos, guild
		/// skill, account skills, unit scores and active spirits, in the order Put(JArenaOtherInfo)
		/// writes them.
		/// </summary>
		public JEventBuff Get(ref JArenaOtherInfo obj)
		{
			return Get(ref obj.m_nAccountUID).Get(ref obj.m_strNick).Get(ref obj.m_nAccountExp).Get(ref obj.m_nScore).Get(ref obj.m_sUnitID).Get(ref obj.m_dictUnitInfo).Get(ref obj.m_jGuildSkillInfo).Get(ref obj.m_dictAccountSkill).Get(ref obj.m_dictUnitScore).Get(ref obj.m_dictSpiritActive);
		}
		public JEventBuff Put(JArenaOtherInfo obj)
		{
			return Put(obj.m_nAccountUID).Put(obj.m_strNick).Put(obj.m_nAccountExp).Put(obj.m_nScore).Put(obj.m_sUnitID).Put(obj.m_dictUnitInfo).Put(obj.m_jGuildSkillInfo).Put(obj.m_dictAccountSkill).Put(obj.m_dictUnitScore).Put(obj.m_dictSpiritActive);
		}
		/// <summary>
		/// Reads one arena history entry; field order matches Put(JArenaRecordInfo), with the
		/// revenge flag last.
		/// </summary>
		public JEventBuff Get(ref JArenaRecordInfo obj)
		{
			return Get(ref obj.m_strNick).Get(ref obj.m_nAccountExp).Get(ref obj.m_bWin).Get(ref obj.m_sLastArenaMinute).Get(ref obj.m_sUnitID).Get(ref obj.m_bIsReplay).Get(ref obj.m_nUID).Get(ref obj.m_nGetScore).Get(ref obj.m_bRevenge);
		}
		public JEventBuff Put(JArenaRecordInfo obj)
		{
			return Put(obj.m_strNick).Put(obj.m_nAccountExp).Put(obj.m_bWin).Put(obj.m_sLastArenaMinute).Put(obj.m_sUnitID).Put(obj.m_bIsReplay).Put(obj.m_nUID).Put(obj.m_nGetScore).Put(obj.m_bRevenge);
		}
		/// <summary>
		/// Reads one side of a Lenus record: server index, account, nick, level, leader unit,
		/// league, score, then the unit list.
		/// </summary>
		public JEventBuff Get(ref JLenusRecordUser obj)
		{
			return Get(ref obj.m_sServerIdx).Get(ref obj.m_nAccountUID).Get(ref obj.m_strNick).Get(ref obj.m_sAccountLv).Get(ref obj.m_sLeaderUnitID).Get(ref obj.m_byLenusLeague).Get(ref obj.m_nLenusScore).Get(ref obj.m_listUnits);
		}
		public JEventBuff Put(JLenusRecordUser obj)
		{
			return Put(obj.m_sServerIdx).Put(obj.m_nAccountUID).Put(obj.m_strNick).Put(obj.m_sAccountLv).Put(obj.m_sLeaderUnitID).Put(obj.m_byLenusLeague).Put(obj.m_nLenusScore).Put(obj.m_listUnits);
		}
		/// <summary>
		/// Reads a Lenus record, with both nested user records decoded in full by Get(ref
		/// JLenusRecordUser), user 1 before user 2.
		/// </summary>
		public JEventBuff Get(ref JLenusRecordInfo obj)
		{
			return Get(ref obj.m_nUID).Get(ref obj.m_jUser1).Get(ref obj.m_jUser2).Get(ref obj.m_byResult).Get(ref obj.m_bIsFriend).Get(ref obj.m_sLastArenaMinute).Get(ref obj.m_bIsReplay);
		}
		public JEventBuff Put(JLenusRecordInfo obj)
		{
			return Put(obj.m_nUID).Put(obj.m_jUser1).Put(obj.m_jUser2).Put(obj.m_byResult).Put(obj.m_bIsFriend).Put(obj.m_sLastArenaMinute).Put(obj.m_bIsReplay);
		}

		/// <summary>
		/// The two arrays are read element by element with no count in the stream, so obj must
		/// already hold arrays of the same lengths the writer used. For example, if the writer sent
		/// 3 dungeon IDs and the reader's array has 4, the fourth read takes the first buff value
		/// and every field after it shifts.
		/// </summary>
		public JEventBuff Get(ref JLabyrinthProgInfo obj)
		{
			for(int i=0; i<obj.m_anRemainDunID.Length; i++)
				Get(ref obj.m_anRemainDunID[i]);
			for(int i=0; i<obj.m_anRemainBuff.Length; i++)
				Get(ref obj.m_anRemainBuff[i]);
			// The scalar and collection fields come after both arrays, in the same order
			// Put(JLabyrinthProgInfo) uses.
			return Get(ref obj.m_sLbyID).Get(ref obj.m_sLastLbyID).Get(ref obj.m_sCurFieldID)
				.Get(ref obj.m_listCurBuff).Get(ref obj.m_dictRemainUnitHP).Get(ref obj.m_bMidBossKill).Get(ref obj.m_byMaxFloor);
		}
		/// <summary>
		/// Writes the two arrays first, one element per Put with no length prefix, then the
		/// remaining fields; the reader depends on matching array lengths.
		/// </summary>
		public JEventBuff Put(JLabyrinthProgInfo obj)
		{
			for(int i=0; i<obj.m_anRemainDunID.Length; i++)
				Put(obj.m_anRemainDunID[i]);
			for(int i=0; i<obj.m_anRemainBuff.Length; i++)
				Put(obj.m_anRemainBuff[i]);
			return Put(obj.m_sLbyID).Put(obj.m_sLastLbyID).Put(obj.m_sCurFieldID)
				.Put(obj.m_listCurBuff).Put(obj.m_dictRemainUnitHP).Put(obj.m_bMidBossKill).Put(obj.m_byMaxFloor);
		}
		/// <summary>
		/// Reads the labyrinth type as a single byte and casts it to ELbyType, then the remaining
		/// fields in the order Put(JLabyrinthUpdateInfo) writes them.
		/// </summary>
		public JEventBuff Get(ref JLabyrinthUpdateInfo obj)
		{
			{
				// Enum fields cannot be passed to the byte overload by ref, so the byte is read
				// into a local and then cast.
				byte k = 0;
				Get(ref k);
				obj.m_eLbyType = (ELbyType)k;
			}
			return Get(ref obj.m_sLbyID).Get(ref obj.m_sLastLbyID).Get(ref obj.m_byLbyType0Cnt).Get(ref obj.m_byLbyType1Cnt).Get(ref obj.m_byLbyType2Cnt).Get(ref obj.m_bIsCurDay).Get(ref obj.m_byMaxFloor);
		}
		public JEventBuff Put(JLabyrinthUpdateInfo obj)
		{
			// The enum is narrowed to one byte, so only values from 0 to 255 come back unchanged;
			// for example, type 2 is written as the byte 2 and read back as (ELbyType)2.
			return Put((byte)obj.m_eLbyType).Put(obj.m_sLbyID).Put(obj.m_sLastLbyID).Put(obj.m_byLbyType0Cnt).Put(obj.m_byLbyType1Cnt).Put(obj.m_byLbyType2Cnt).Put(obj.m_bIsCurDay).Put(obj.m_byMaxFloor);
		}
		/// <summary>
		/// Reads account experience followed by the Gogi value, mirroring Put(JAccountExpGogiInfo).
		/// </summary>
		public JEventBuff Get(ref JAccountExpGogiInfo obj)
		{
			return Get(ref obj.m_nAccountExp).Get(ref obj.m_sGogi);
		}
		public JEventBuff Put(JAccountExpGogiInfo obj)
		{
			return Put(obj.m_nAccountExp).Put(obj.m_sGogi);
		}
		/// <summary>
		/// Reads a mail summary without body or rewards. JPostInfo uses the same leading fields,
		/// then adds the content after the title and the reward list at the end.
		/// </summary>
		public JEventBuff Get(ref JPostMainInfo obj)
		{
			return Get(ref obj.m_nPostUID).Get(ref obj.m_strSenderNick).Get(ref obj.m_byPostTitle).Get(ref obj.m_strPostTitle).Get(ref obj.m_bRead).Get(ref obj.m_nRemainTime);
		}
		public JEventBuff Put(JPostMainInfo obj)
		{
			return Put(obj.m_nPostUID).Put(obj.m_strSenderNick).Put(obj.m_byPostTitle).Put(obj.m_strPostTitle).Put(obj.m_bRead).Put(obj.m_nRemainTime);
		}
		/// <summary>
		/// Reads a full mail: the summary fields, with m_strPostContent placed between the title
		/// and the read flag, and the reward list last.
		/// </summary>
		public JEventBuff Get(ref JPostInfo obj)
		{
			return Get(ref obj.m_nPostUID).Get(ref obj.m_strSenderNick).Get(ref obj.m_byPostTitle).Get(ref obj.m_strPostTitle).Get(ref obj.m_strPostContent).Get(ref obj.m_bRead).Get(ref obj.m_nRemainTime).Get(ref obj.m_listPostRewardInfo);
		}
		public JEventBuff Put(JPostInfo obj)
		{
			return Put(obj.m_nPostUID).Put(obj.m_strSenderNick).Put(obj.m_byPostTitle).Put(obj.m_strPostTitle).Put(obj.m_strPostContent).Put(obj.m_bRead).Put(obj.m_nRemainTime).Put(obj.m_listPostRewardInfo);
		}
		/// <summary>
		/// Reads a reward as type, ID and value.
		/// </summary>
		public JEventBuff Get(ref JRewardInfo obj)
		{
			return Get(ref obj.m_byRewardType).Get(ref obj.m_sRewardID).Get(ref obj.m_nRewardValue);
		}
		public JEventBuff Put(JRewardInfo obj)
		{
			return Put(obj.m_byRewardType).Put(obj.m_sRewardID).Put(obj.m_nRewardValue);
		}
		/// <summary>
		/// Reads a money change as type, value and amount gained, in the same order as
		/// Put(JMoneyInfo).
		/// </summary>
		public JEventBuff Get(ref JMoneyInfo obj)
		{
			return Get(ref obj.m_byRewardType).Get(ref obj.m_nRewardValue).Get(ref obj.m_nGetValue);
		}
		public JEventBuff Put(JMoneyInfo obj)
		{
			return Put(obj.m_byRewardType).Put(obj.m_nRewardValue).Put(obj.m_nGetValue);
		}


		/// <summary>
		/// Reads one ranking row; the rank comes second, after the account UID, in both this and
		/// Put(JArenaRankInfo).
		/// </summary>
		public JEventBuff Get(ref JArenaRankInfo obj)
		{
			return Get(ref obj.m_nAccountUID).Get(ref obj.m_nRank).Get(ref obj.m_strNick).Get(ref obj.m_sUnitID).Get(ref obj.m_nAccountExp).Get(ref obj.m_nScore);
		}
		public JEventBuff Put(JArenaRankInfo obj)
		{
			return Put(obj.m_nAccountUID).Put(obj.m_nRank).Put(obj.m_strNick).Put(obj.m_sUnitID).Put(obj.m_nAccountExp).Put(obj.m_nScore);
		}
		/// <summary>
		/// Reads a mine gathering entry: mine UID, the list of unit UIDs, points, total battle
		/// score, then type.
		/// </summary>
		public JEventBuff Get(ref JMineGatherInfo obj)
		{
			return Get(ref obj.m_nMineUID).Get(ref obj.m_listUnitUID).Get(ref obj.m_nGetPoint).Get(ref obj.m_nTotalBattleScore).Get(ref obj.m_byType);
		}
		public JEventBuff Put(JMineGatherInfo obj)
		{
			return Put(obj.m_nMineUID).Put(obj.m_listUnitUID).Put(obj.m_nGetPoint).Put(obj.m_nTotalBattleScore).Put(obj.m_byType);
		}

		/// <summary>
		/// Reads a guild: identity and notices, member counts, donation points, workshop level and
		/// grade, skill levels, member dictionary and settings, war point, gifts, and the two
		/// tribute counters. The nested members and setting are decoded by their own overloads.
		/// </summary>
		public JEventBuff Get(ref JGuildInfo obj)
		{
			return Get(ref obj.m_nGuildUID).Get(ref obj.m_byGuildLv).Get(ref obj.m_strGuildName)
				.Get(ref obj.m_strNotice).Get(ref obj.m_strNoticeLong).Get(ref obj.m_byUserCnt).Get(ref obj.m_byUserMaxCnt).Get(ref obj.m_nDonatePoint)
				.Get(ref obj.m_nTodayMyDonatePoint).Get(ref obj.m_nMyDonatePoint).Get(ref obj.m_byGongbangLv).Get(ref obj.m_byGrade)
				.Get(ref obj.m_dictGuildSkillLv).Get(ref obj.m_bySelGuildSkillIdx).Get(ref obj.m_dictGuildUserInfo).Get(ref obj.m_jSetting)
				.Get(ref obj.m_byReqCnt).Get(ref obj.m_nGuildWarPoint).Get(ref obj.m_byGiftCnt).Get(ref obj.m_nGiftGold)
				.Get(ref obj.m_sTributeCount).Get(ref obj.m_sTributeHelpCount)
				;
		}
		public JEventBuff Put(JGuildInfo obj)
		{
			return Put(obj.m_nGuildUID).Put(obj.m_byGuildLv).Put(obj.m_strGuildName)
				.Put(obj.m_strNotice).Put(obj.m_strNoticeLong).Put(obj.m_byUserCnt).Put(obj.m_byUserMaxCnt).Put(obj.m_nDonatePoint)
				.Put(obj.m_nTodayMyDonatePoint).Put(obj.m_nMyDonatePoint).Put(obj.m_byGongbangLv).Put(obj.m_byGrade)
				.Put(obj.m_dictGuildSkillLv).Put(obj.m_bySelGuildSkillIdx).Put(obj.m_dictGuildUserInfo).Put(obj.m_jSetting)
				.Put(obj.m_byReqCnt).Put(obj.m_nGuildWarPoint).Put(obj.m_byGiftCnt).Put(obj.m_nGiftGold)
				.Put(obj.m_sTributeCount).Put(obj.m_sTributeHelpCount)
				;
		}
		/// <summary>
		/// Reads guild join settings: the open-join flag, then the level limit.
		/// </summary>
		public JEventBuff Get(ref JGuildSetting obj)
		{
			return Get(ref obj.m_bAllJoin).Get(ref obj.m_byLimitLv);
		}
		public JEventBuff Put(JGuildSetting obj)
		{
			return Put(obj.m_bAllJoin).Put(obj.m_byLimitLv);
		}
		/// <summary>
		/// Reads one guild member row, ending with the unit info open state, in the order
		/// Put(JGuildUserInfo) writes it.
		/// </summary>
		public JEventBuff Get(ref JGuildUserInfo obj)
		{
			return Get(ref obj.m_nAccountUID).Get(ref obj.m_nAccountExp).Get(ref obj.m_strNick).Get(ref obj.m_sUnitID).Get(ref obj.m_byGrade)
				.Get(ref obj.m_sLastConnectTime).Get(ref obj.m_nTodayDonatePoint).Get(ref obj.m_bGift).Get(ref obj.m_nRank).Get(ref obj.m_byUnitInfoOpenState);
		}
		public JEventBuff Put(JGuildUserInfo obj)
		{
			return Put(obj.m_nAccountUID).Put(obj.m_nAccountExp).Put(obj.m_strNick).Put(obj.m_sUnitID).Put(obj.m_byGrade)
				.Put(obj.m_sLastConnectTime).Put(obj.m_nTodayDonatePoint).Put(obj.m_bGift).Put(obj.m_nRank).Put(obj.m_byUnitInfoOpenState);
		}
		/// <summary>
		/// Reads a recommended guild entry, with the nested settings record decoded last.
		/// </summary>
		public JEventBuff Get(ref JGuildRecommendInfo obj)
		{
			return Get(ref obj.m_nGuildUID).Get(ref obj.m_byGuildLv).Get(ref obj.m_sUnitID).Get(ref obj.m_strGuildName)
				.Get(ref obj.m_strGuildNotice).Get(ref obj.m_byUserCnt).Get(ref obj.m_byUserMaxCnt).Get(ref obj.m_jSetting);
		}
		public JEventBuff Put(JGuildRecommendInfo obj)
		{
			return Put(obj.m_nGuildUID).Put(obj.m_byGuildLv).Put(obj.m_sUnitID).Put(obj.m_strGuildName)
				.Put(obj.m_strGuildNotice).Put(obj.m_byUserCnt).Put(obj.m_byUserMaxCnt).Put(obj.m_jSetting);
		}
		/// <summary>
		/// Reads a guild skill as guild UID, skill index and skill level.
		/// </summary>
		public JEventBuff Get(ref JGuildSkillInfo obj)
		{
			return Get(ref obj.m_nGuildUID).Get(ref obj.m_byGuildSkillIdx).Get(ref obj.m_byGuildSkillLv);
		}
		public JEventBuff Put(JGuildSkillInfo obj)
		{
			return Put(obj.m_nGuildUID).Put(obj.m_byGuildSkillIdx).Put(obj.m_byGuildSkillLv);
		}
		
		/// <summary>
		/// Reads a join request as account UID, experience, nick, leader unit and last connect
		/// time.
		/// </summary>
		public JEventBuff Get(ref JGuildJoinReqInfo obj)
		{
			return Get(ref obj.m_nAccountUID).Get(ref obj.m_nAccountExp).Get(ref obj.m_strNick).Get(ref obj.m_sUnitID).Get(ref obj.m_sLastConnectTime);
		}
		public JEventBuff Put(JGuildJoinReqInfo obj)
		{
			return Put(obj.m_nAccountUID).Put(obj.m_nAccountExp).Put(obj.m_strNick).Put(obj.m_sUnitID).Put(obj.m_sLastConnectTime);
		}

		/// <summary>
		/// Reads an abyss unit as its HP followed by the full unit record, which is decoded by
		/// Get(ref JUnitInfo).
		/// </summary>
		public JEventBuff Get(ref JAbyssUnitInfo obj)
		{
			return Get(ref obj.m_fHP).Get(ref obj.m_jUnitInfo);
		}
		public JEventBuff Put(JAbyssUnitInfo obj)
		{
			return Put(obj.m_fHP).Put(obj.m_jUnitInfo);
		}
		/// <summary>
		/// Reads an abyss entry, with the list of abyss units last; each element uses Get(ref
		/// JAbyssUnitInfo) through the list overload.
		/// </summary>
		public JEventBuff Get(ref JAbyssInfo obj)
		{
			return Get(ref obj.m_nAbyssUID).Get(ref obj.m_nAccountExp).Get(ref obj.m_sLeaderUnitID).Get(ref obj.m_strNick).Get(ref obj.m_byStep).Get(ref obj.m_bReward).Get(ref obj.m_listAbyssUnitInfo);
		}
		/// <summary>
		/// Writes the abyss entry in the order Get(ref JAbyssInfo) reads it; the unit list goes
		/// last, so any new field must be placed the same way in both methods.
		/// </summary>
		public JEventBuff Put(JAbyssInfo obj)
		{
			return Put(obj.m_nAbyssUID).Put(obj.m_nAccountExp).Put(obj.m_sLeaderUnitID).Put(obj.m_strNick).Put(obj.m_byStep).Put(obj.m_bReward).Put(obj.m_listAbyssUnitInfo);
		}
	}
}
