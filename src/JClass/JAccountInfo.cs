/*
 * Holds one account's client-side state and the methods that apply server results to it. That
 * state covers currencies, purchase counters, timers, and per-UID collections of units, items,
 * pieces, spirits and dungeon progress. Drop and reward results are routed by type into the
 * matching dictionary, where they either stack onto the stored count (capped through
 * GetCalcMaxAmount) or replace the entry. Unit, spirit and equipment updates then call
 * DynamicSlot.RefreshSlot so the displayed slot matches the new data. InsertMoney takes new
 * absolute values and returns the change, while the timer setters store seconds in fields and also
 * hand them to RemainTime.
 */
using UnityEngine;
using System.Collections.Generic;
using JClass;
using UtilSys;

namespace JClass
{
	/// <summary>
	/// Plain mutable container whose fields are all public, so any caller can read or write them
	/// directly; the methods below only wrap the updates that need merging, capping, a refresh or a
	/// timer.
	/// </summary>
	public class JAccountInfo
	{
		/// <summary>
		/// Starts at -1 so an account that has not been filled in can be told apart from a real
		/// UID.
		/// </summary>
		public int m_nAccountUID;
		public string m_strMail;
		public string m_strNick;
		public int m_nExp;
		public int m_nGold;
		public int m_nCubic;
		/// <summary>
		/// Stored as short; InsertMoney casts to short after GetCalcMaxAmount caps eGogi at 9999,
		/// so the cast cannot overflow for values from that path.
		/// </summary>
		public short m_sGogi;
		public short m_sCandleCnt;
		/// <summary>
		/// Keyed by unit UID; InsertItem(JUnitInfo) replaces whole entries, and the Set* methods
		/// edit entries in place.
		/// </summary>
		public Dictionary<long, JUnitInfo> m_dictUnit;
		public Dictionary<long, JItemInfo> m_dictItem;
		/// <summary>
		/// Keyed by piece UID, not by template id; GetAmount scans the values to look a count up by
		/// template id.
		/// </summary>
		public Dictionary<long, JUnitPieceInfo> m_dictUnitPiece;
		public Dictionary<long, JItemPieceInfo> m_dictItemPiece;
		public Dictionary<long, JConsumeItemInfo> m_dictComsumeItem;
		// <ID, 스테이지별진행상태 >
		public Dictionary<short, JDunLimitInfo> m_dicEliteList;
		/// <summary>
		/// Same shape as m_dicEliteList; UpdateDunClearInfo picks which of the two dictionaries to
		/// write from the dungeon type.
		/// </summary>
		public Dictionary<short, JDunLimitInfo> m_dicHellList;
		/// <summary>
		/// Dungeon id to the best star count; SetDunResultStar only ever raises a stored value, and
		/// m_sTopAdvDunID reads the largest key.
		/// </summary>
		public Dictionary<short, byte> m_dictDunList;
		public JLabyrinthUpdateInfo m_jLabyUpdateInfo;
		public List<short> m_listLabyHistory;
		/// <summary>
		/// The three setters for this field and the candle and skill point timers store the
		/// server's value plus one, while RemainTime receives the raw value.
		/// </summary>
		public int m_nGogiRemainSec;
		public int m_nCandleRemainSec;
		public int m_nSkillPoint;
		public byte m_byBuySkillPointCnt;
		public int m_nSkillPointRemainSec;
		public short m_sUnitID;
		public JGuildSkillInfo m_jGuildSkillInfo;
		public JShort m_sAuthCode;
		public JAttendInfo m_jAttendinfo;
		public int m_nLabyrinthPoint;
		public bool m_bEventRead;
		public byte m_byVIPStep;
		public int m_nVIPCubic;
		public byte m_byBuyLenusPlayCnt;
		public byte m_byBuyArenaPlayCnt;
		public byte m_byBuyGogiCnt ;
		public byte m_byBuyGoldCnt ;
		public byte m_byBuyNormalShopCnt ;
		public byte m_byBuyLenusShopCnt ;
		public byte m_byBuyLabyrinthShopCnt ;
		public byte m_byBuyGuildShopCnt ;
		public byte m_byBuyAbyssShopCnt ;
		public byte m_byBuyArenaShopCnt ;
		public byte m_byBuyRestShopCnt ;
		public List<JChapterRewardinfo> m_listChapterReward;
		public byte m_byDailyFreeGoldPullCnt ;
		public int m_nFreeGoldRemainSec ;
		public int m_nFreeCubicRemainSec;
		/// <summary>
		/// Keyed by JShort with JByte values; SetAccountSkillLevel and GetAccountSkillLevel pass
		/// plain short and byte, which relies on implicit conversions on those types.
		/// </summary>
		public Dictionary<JShort, JByte> m_dictAccountSkill;
		public long m_nStoryHistory0;
		public long m_nStoryHistory64;
		public long m_nStoryHistory128;
		public JChargeDailyPackInfo m_jChargeDailyPack;
		public bool m_bDimenCubicTenFirst;
		public bool m_bChargeGrowthPack;
		public byte m_byBuyBlackmarketShopCnt;
		public int m_nBlackmarketRemainSec;
		public byte m_byBuyGuildWarShopCnt;
		public Dictionary<byte, bool> m_dictVIPProductBuyInfo;
		public int m_nCurRestPoint;
		public int m_nArenaPoint;
		public int m_nUserDonatePoint;
		public int m_nAbyssPoint;
		public int m_nLenusPoint;
		public int m_nGuildWarPoint;
		public bool m_bDimenPremCubicTenFirst;
		public bool m_bIsExistFrontAd;
		public byte m_byBuyRaidPlayCnt;
		public List<short> m_listCostume;
		public List<string> m_listNonCharge;
		public bool m_bChargeFirst;
		public bool m_bChargeGrowthPack2;
		public List<JPackAdInfo> m_listPackAdInfo;
		public JAttendInfo m_jReturnAttendinfo;
		public int m_nReturnRemainSec;
		public byte m_byReturnRewardType;
		public bool m_bFreeTraning;
		public bool m_bFreePremiumCubic;
		public int m_nFreePremiumCubicRemainSec;
		public int m_nGuildRank;
		/// <summary>
		/// Defaults to -1, unlike the other currencies which start at 0, so an unset value reads as
		/// -1 through GetMoneyVal.
		/// </summary>
		public int m_nLettiMoney;
		public byte m_byBuyLettiShopCnt;
		public short m_sAwakenTryUnitID;
		/// <summary>
		/// SetSpiritGrade and SetSpiritSkillLevel look a UID up in both this dictionary and
		/// m_dictSpiritActive, so one spirit may be held in both.
		/// </summary>
		public Dictionary <long, JSpiritInfo> m_dictSpirit;
		public Dictionary <long, JSpiritStoneInfo> m_dictSpiritStone;
		public Dictionary <long, JSpiritInfo> m_dictSpiritActive;
		public bool m_bIsTodayOnceConnected = false;

		public Dictionary<short,bool> m_dictAchieveTypeCom;
		public byte m_byBuyHeltantDefShopCnt;
		public int m_nHeltantDefPoint;
		public bool m_bChargeGrowthPack3;
		public int m_nEternityForestPoint;
		public byte m_byBuyEternityForestShopCnt;
		public bool m_bBattleScoreCheck;
		public Dictionary <short, short> m_dictMakingTimesLimitInfo;
		public byte m_byUnitInfoOpenState;
		public byte m_byGF365Round;
		public string m_strGFGameRegId;
		public string m_strFacebookID;
		public bool m_bReviewReward;
		public List<JChargePeriodPack> m_listPeriodPackList;
		
		/// <summary>
		/// Gives every collection and nested info object an empty instance so callers can add or
		/// enumerate without null checks. Ids meaning "none" (account UID, unit id, awaken unit id)
		/// and Letti money start at -1.
		/// </summary>
		public JAccountInfo()
		{
			m_nAccountUID = -1;
			m_strMail = string.Empty;
			m_strNick = string.Empty;
			m_nExp = 0;
			m_nGold = 0;
			m_nCubic = 0;
			m_sGogi = 0;
			m_sCandleCnt = 0;
			m_dictUnit = new Dictionary<long, JUnitInfo> ();
			m_dictItem = new Dictionary<long, JItemInfo> ();
			m_dictUnitPiece = new Dictionary<long, JUnitPieceInfo> ();
			m_dictItemPiece = new Dictionary<long, JItemPieceInfo> ();
			m_dictComsumeItem = new Dictionary<long, JConsumeItemInfo>();
			m_dicEliteList = new Dictionary<short, JDunLimitInfo> ();
			m_dicHellList = new Dictionary<short, JDunLimitInfo> ();
			m_dictDunList = new Dictionary<short, byte> ();
			m_jLabyUpdateInfo = new JLabyrinthUpdateInfo ();
			m_nGogiRemainSec = 0;
			m_nCandleRemainSec = 0;
			m_nSkillPoint = 0;
			m_byBuySkillPointCnt = 0;
			m_nSkillPointRemainSec = 0;
			m_sUnitID = -1;
			m_jGuildSkillInfo = new JGuildSkillInfo ();
			m_sAuthCode = 0;
			m_jAttendinfo = new JAttendInfo ();
			m_nLabyrinthPoint = 0;
			m_bEventRead = false;
			m_byVIPStep = 0;
			m_nVIPCubic = 0;
			m_byBuyLenusPlayCnt = 0;
			m_byBuyArenaPlayCnt = 0;
			m_byBuyGogiCnt = 0;
			m_byBuyGoldCnt = 0;
			m_byBuyNormalShopCnt = 0;
			m_byBuyLenusShopCnt = 0;
			m_byBuyLabyrinthShopCnt = 0;
			m_byBuyGuildShopCnt = 0;
			m_byBuyAbyssShopCnt = 0;
			m_byBuyArenaShopCnt = 0;
			m_byBuyRestShopCnt = 0;
			m_listChapterReward = new List<JChapterRewardinfo>();
			m_byDailyFreeGoldPullCnt = 0;
			m_nFreeGoldRemainSec = 0;
			m_nFreeCubicRemainSec = 0;
			m_dictAccountSkill = new Dictionary<JShort, JByte> ();
			m_nStoryHistory0 = 0;
			m_nStoryHistory64 = 0;
			m_nStoryHistory128 = 0;
			m_jChargeDailyPack = new JChargeDailyPackInfo ();
			m_bDimenCubicTenFirst = false;
			m_bChargeGrowthPack = false;
			m_byBuyBlackmarketShopCnt = 0;
			m_nBlackmarketRemainSec = 0;
			m_dictVIPProductBuyInfo = new Dictionary<byte, bool> ();
			m_listLabyHistory = new List<short>();
			m_byBuyGuildWarShopCnt = 0;
			m_nCurRestPoint = 0;
			m_nArenaPoint = 0;
			m_nUserDonatePoint = 0;
			m_nAbyssPoint = 0;
			m_nLenusPoint = 0;
			m_nGuildWarPoint = 0;
			m_bDimenPremCubicTenFirst = false;
			m_bIsExistFrontAd = false;
			m_byBuyRaidPlayCnt = 0;
			m_listCostume = new List<short>();
			m_listNonCharge = new List<string>();
			m_bChargeFirst = false;
			m_bChargeGrowthPack2 = false;
			m_listPackAdInfo = new List<JPackAdInfo>();
			m_jReturnAttendinfo = new JAttendInfo();
			m_bFreeTraning = false;
			m_bFreePremiumCubic = false;
			m_nFreePremiumCubicRemainSec = 0;
			m_nGuildRank = 0;
			m_nLettiMoney = -1;
			m_byBuyLettiShopCnt = 0;
			m_sAwakenTryUnitID = -1;
			m_dictSpirit = new Dictionary <long, JSpiritInfo>();
			m_dictSpiritStone = new Dictionary <long, JSpiritStoneInfo>();
			m_dictSpiritActive = new Dictionary <long, JSpiritInfo>();
			m_bIsTodayOnceConnected = false;
			m_dictAchieveTypeCom = new Dictionary<short, bool> ();
			m_byBuyHeltantDefShopCnt = 0;
			m_nHeltantDefPoint = 0;
			m_bChargeGrowthPack3 = false;
			m_nEternityForestPoint = 0;
			m_byBuyEternityForestShopCnt = 0;
			m_bBattleScoreCheck = false;
			m_dictMakingTimesLimitInfo = new Dictionary<short, short> ();
			m_byUnitInfoOpenState = 0;
			m_byGF365Round = 0;
			m_strGFGameRegId = string.Empty;
			m_strFacebookID = string.Empty;
			m_listPeriodPackList = new List<JChargePeriodPack>();
			m_bReviewReward = false;
		}

		/// <summary>
		/// Largest dungeon id in m_dictDunList, or -1 when it is empty; for keys {3, 10, 7} the
		/// loop returns 10. The scan runs on every read, so cost grows with the number of dungeons.
		/// </summary>
		public short m_sTopAdvDunID {
			get {
				short sMaxID = -1;
				foreach( short sID in m_dictDunList.Keys ) {
					if( sMaxID < sID )
						sMaxID = sID;
				}
				return sMaxID;
			}
		}

		/// <summary>
		/// Same scan as m_sTopAdvDunID but over m_dicEliteList keys; -1 when no elite dungeon is
		/// recorded.
		/// </summary>
		public short m_sTopEliteDunID {
			get {
				short sMaxID = -1;
				foreach( short sID in m_dicEliteList.Keys ) {
					if( sMaxID < sID )
						sMaxID = sID;
				}
				return sMaxID;
			}
		}

		/// <summary>
		/// Same scan over m_dicHellList keys; -1 when no hell dungeon is recorded.
		/// </summary>
		public short m_sTopHellDunID {
			get {
				short sMaxID = -1;
				foreach( short sID in m_dicHellList.Keys ) {
					if( sMaxID < sID )
						sMaxID = sID;
				}
				return sMaxID;
			}
		}

		/// <summary>
		/// Unknown UIDs are ignored; for a known unit the grade is set and its slot is refreshed so
		/// the shown grade updates.
		/// </summary>
		public void SetUnitGrade(long unitUID, byte grade)
		{
			if (m_dictUnit.ContainsKey (unitUID)) 
			{
				m_dictUnit[unitUID].m_byUnitGrade = grade;
				DynamicSlot.RefreshSlot( m_dictUnit[unitUID] );
			}
		}

		/// <summary>
		/// Same pattern as SetUnitGrade for the upgrade step: no-op for an unknown UID, then set
		/// and refresh.
		/// </summary>
		public void SetUnitUpgStep(long unitUID, byte upgStep)
		{
			if (m_dictUnit.ContainsKey (unitUID)) 
			{
				m_dictUnit[unitUID].m_byUpgStep = upgStep;
				DynamicSlot.RefreshSlot( m_dictUnit[unitUID] );
			}
		}
		
		/// <summary>
		/// Writes the grade into both spirit dictionaries, but refreshes only from the m_dictSpirit
		/// entry; a UID held only in m_dictSpiritActive is updated without a slot refresh.
		/// </summary>
		public void SetSpiritGrade(long spiritUID, byte grade)
		{
			if(m_dictSpirit.ContainsKey(spiritUID)) {
				m_dictSpirit[spiritUID].m_bySpiritGrade = grade;
			}
			if(m_dictSpiritActive.ContainsKey(spiritUID)) {
				m_dictSpiritActive[spiritUID].m_bySpiritGrade=grade;
			}
			if(m_dictSpirit.ContainsKey(spiritUID)) {
				DynamicSlot.RefreshSlot(m_dictSpirit[spiritUID]);
			}
		}

		/// <summary>
		/// skillIdx must be a valid index into each found spirit's m_listPassiveLv. Unlike
		/// SetSpiritGrade, no slot refresh follows.
		/// </summary>
		public void SetSpiritSkillLevel(long spiritUID, int skillIdx, byte skillLv)
		{
			if (m_dictSpirit.ContainsKey (spiritUID)) {
				m_dictSpirit[spiritUID].m_listPassiveLv[skillIdx] =  skillLv;
			}
			if (m_dictSpiritActive.ContainsKey (spiritUID)) {
				m_dictSpiritActive[spiritUID].m_listPassiveLv[skillIdx] = skillLv;
			}
		}

		/// <summary>
		/// Adds the skill on first set and overwrites afterwards, so the level stored is always the
		/// last one passed.
		/// </summary>
		public void SetAccountSkillLevel( short skillID, byte level )
		{
			if( !m_dictAccountSkill.ContainsKey( skillID ) )
			{
				m_dictAccountSkill.Add( skillID, level );
			}
			else
			{
				m_dictAccountSkill[skillID] = level;
			}
		}

		/// <summary>
		/// Failed runs change nothing. A new dungeon is added with whatever stars were earned, and
		/// a known one keeps its maximum. With 2 stored, byStar 3 gives 3, while byStar 1 leaves 2.
		/// </summary>
		public void SetDunResultStar( bool bSuccess, short sDunID, byte byStar )
		{
			if( !bSuccess )
				return;
			
			if( m_dictDunList.ContainsKey(sDunID) )
			{
				if(m_dictDunList[sDunID] < byStar)
				{
					m_dictDunList[sDunID] = byStar;
				}
			}
			else
			{
				m_dictDunList.Add(sDunID, byStar);
			}
		}

		/// <summary>
		/// Values are absolute experience totals, not gains; UIDs missing from m_dictUnit are
		/// skipped without error.
		/// </summary>
		public void SetUnitExp( Dictionary<long, int> dictUnitExp )
		{			
			foreach( KeyValuePair<long, int>kVal in dictUnitExp )
			{
				if (m_dictUnit.ContainsKey (kVal.Key)) {
					m_dictUnit[kVal.Key].m_nUnitExp = kVal.Value;
					DynamicSlot.RefreshSlot (m_dictUnit[kVal.Key]);
				}
			}
		}

		/// <summary>
		/// Only stat keys the unit already has are overwritten; keys present only in the argument
		/// are dropped rather than added.
		/// </summary>
		public void SetUnitTrainingStat( long unitUID, Dictionary<JByte, JShort> dictTrainingStatVal )
		{
			if( !m_dictUnit.ContainsKey( unitUID ) )
				return;
			
			foreach( KeyValuePair<JByte, JShort> kVal in dictTrainingStatVal )
			{
				if( m_dictUnit[unitUID].m_dictTrainingStatVal.ContainsKey( kVal.Key ) )
				{
					m_dictUnit[unitUID].m_dictTrainingStatVal[kVal.Key] = kVal.Value;
				}
			}
		}
		
		public void SetUnitTrainingStep( long unitUID, byte byStep )
		{
			if( !m_dictUnit.ContainsKey( unitUID ) )
				return;

			m_dictUnit[unitUID].m_byTrainingStep = byStep;
		}

		/// <summary>
		/// The loop writes only the element whose index equals byIdx. A byIdx at or past the list's
		/// Count leaves the list unchanged.
		/// </summary>
		public void SetUnitTranscend( long unitUID, byte byIdx, byte byLv )
		{
			if( !m_dictUnit.ContainsKey( unitUID ) )
				return;
			
			for( int i = 0; i < m_dictUnit[unitUID].m_listTranscendLv.Count; i ++)
			{
				if( i == byIdx )
				{
					m_dictUnit[unitUID].m_listTranscendLv[i] = byLv;
				}
			}
		}

		/// <summary>
		/// Acts on the first pack with a matching UID and then stops. On a purchase it increments
		/// the product's count if the product is known. The pack stays shown while any product is
		/// still below m_byLimitCnt: with limit 3 and counts {A:3, B:1} it stays shown, and once B
		/// reaches 3 it is hidden. A pack with no products is hidden. bForce_hide then hides the
		/// pack regardless of counts.
		/// </summary>
		public void SetPackAd( int nUID, string strProductId, bool bBuyPackAd, bool bForce_hide = false)
		{
			for(int i = 0; i < m_listPackAdInfo.Count; i++) {
				
				if(m_listPackAdInfo[i].m_nUID != nUID) continue;
				
				// Runs before the force-hide step, so a forced hide always wins over the
				// recomputed visibility.
				if( bBuyPackAd )
				{
					// 지금 갖고 있는 product_id가 구매횟수 가져야 함.
					if(m_listPackAdInfo[i].m_dictProduct.ContainsKey(strProductId))
					{
						m_listPackAdInfo[i].m_dictProduct[strProductId] +=1;
					}
					
					// 모든 상품이 제한 횟수에 도달했으면 더 이상 보이지 않게 하기 위해
					// m_bShow 변경
					bool bCanShow = false;
					foreach( var kVal in m_listPackAdInfo[i].m_dictProduct )
					{
						if( kVal.Value >= m_listPackAdInfo[i].m_byLimitCnt )
							continue;

						bCanShow = true;
						break;
					}
					
					m_listPackAdInfo[i].m_bShow = bCanShow;
				}
				
				if( bForce_hide )
				{
					m_listPackAdInfo[i].m_bShow = !bForce_hide;
				}
				
				break;
			}
		}
		
		/// <summary>
		/// Marks every pack whose product id matches, since the loop has no break; unmatched ids
		/// change nothing.
		/// </summary>
		public void SetPeriodPackBuy( string productID )
		{
			for(int i = 0; i < m_listPeriodPackList.Count; ++i) {
				
				if(m_listPeriodPackList[i].m_strProductID != productID ) continue;
				
				m_listPeriodPackList[i].m_bIsBuy = true;
			}
		}

		/// <summary>
		/// The field and the eBlackMarketOpen timer both take the raw value. When it equals 3600
		/// exactly, PageMgr.BlackMarketOpen is also called; any other value only updates the timer.
		/// </summary>
		public void SetBlackMarketRemainTime( int nRemainSec )
		{
			m_nBlackmarketRemainSec = nRemainSec;
			RemainTime.Set( RemainTime.EType.eBlackMarketOpen, nRemainSec );
			if( nRemainSec == 3600 ) {
				PageMgr.BlackMarketOpen();
			}
		}

		/// <summary>
		/// With nRemainSec 59 the field stores 60 and RemainTime gets 59. The loop period passed is
		/// Info.Statics.m_sGogiRecTime multiplied by 60.
		/// </summary>
		public void SetGogiRemainTime( int nRemainSec )
		{
			m_nGogiRemainSec = nRemainSec + 1;
			RemainTime.SetLoop( RemainTime.EType.eLoop_Gogi, nRemainSec, Info.Statics.m_sGogiRecTime * 60 );
		}

		/// <summary>
		/// Unlike the looping timers, the field stores the value unchanged and RemainTime.Set is
		/// used with no period.
		/// </summary>
		public void SetFreeCubicRemainTime( int nRemainSec )
		{
			m_nFreeCubicRemainSec = nRemainSec;
			RemainTime.Set( RemainTime.EType.eFreeGacha_Cash, nRemainSec );
		}
		
		public void SetFreePremiumCubicRemainTime( int nRemainSec )
		{
			m_nFreePremiumCubicRemainSec = nRemainSec;
			RemainTime.Set( RemainTime.EType.eFreeGacha_PremiumCash, nRemainSec );
		}

		public void SetFreeGoldRemainTime( int nRemainSec )
		{
			m_nFreeGoldRemainSec = nRemainSec;
			RemainTime.Set( RemainTime.EType.eFreeGacha_Gold, nRemainSec );
		}

		/// <summary>
		/// Same shape as SetGogiRemainTime, but the period comes from Info.sVIPCandleRecTime rather
		/// than Info.Statics.
		/// </summary>
		public void SetCandleRemainTime( int nRemainSec )
		{
			m_nCandleRemainSec = nRemainSec + 1;
			RemainTime.SetLoop( RemainTime.EType.eLoop_MineCandle, nRemainSec, Info.sVIPCandleRecTime * 60 );
		}

		/// <summary>
		/// Same shape again, with the period from Info.Statics.m_sSkillPointRecTime times 60.
		/// </summary>
		public void SetSkillPointRemainTime( int nRemainSec )
		{
			m_nSkillPointRemainSec = nRemainSec + 1;
			RemainTime.SetLoop( RemainTime.EType.eLoop_SkillPoint, nRemainSec, Info.Statics.m_sSkillPointRecTime * 60 );
		}

		/// <summary>
		/// Only stamps Info.tLastPeriodPackUpdate with a new TimeStamp; m_listPeriodPackList itself
		/// is not touched.
		/// </summary>
		public void UpdatePeriodPackageRemain()
		{
			Info.tLastPeriodPackUpdate = new TimeStamp();
		}

		/// <summary>
		/// Applies each equipment entry through the single-item overload with bNextGrade false,
		/// bShowGrade true and simpleInfo false; the dictionary's keys are not used.
		/// </summary>
		public void InsertEquipItem( long unitUID, Dictionary<byte, JEquipmentInfo> dicEquipInfo )
		{
			foreach( JEquipmentInfo info in dicEquipInfo.Values)
			InsertEquipItem(unitUID, info, false, true, false);

		}

		/// <summary>
		/// Nothing happens for an unknown unit, not even a refresh. Otherwise the slot keyed by
		/// m_byIdx is replaced or added, and the refresh receives the display flags.
		/// </summary>
		public void InsertEquipItem( long unitUID, JEquipmentInfo equipInfo,bool bNextGrade = false, bool bShowGrade = true , bool simpleInfo = false)
		{
			if( !m_dictUnit.ContainsKey( unitUID ) )
				return;
			
			if (m_dictUnit[unitUID].m_dictEquipment.ContainsKey ((byte)equipInfo.m_byIdx)) {
				m_dictUnit [unitUID].m_dictEquipment [(byte)equipInfo.m_byIdx] = equipInfo;
			} else {
				m_dictUnit [unitUID].m_dictEquipment.Add ((byte)equipInfo.m_byIdx, equipInfo);
			}

			DynamicSlot.RefreshSlot(equipInfo, unitUID, bNextGrade, bShowGrade, simpleInfo);
		}

		/// <summary>
		/// Applies a drop in a fixed order: units, unit pieces, items, item pieces, consumables,
		/// spirit stones. Every stackable type goes in with overWrite false, so its count is added
		/// to any existing stack.
		/// </summary>
		public void InsertItem( JDropInfo info )
		{
			foreach( JUnitInfo uInfo in info.m_listUnitInfo )
			{
				InsertItem(uInfo);
			}
			
			foreach( JUnitPieceInfo upInfo in info.m_listUnitPieceInfo )
			{
				InsertItem(upInfo);
			}
			
			foreach( JItemInfo iInfo in info.m_listItemInfo )
			{
				InsertItem(iInfo);
			}
			
			foreach( JItemPieceInfo ipInfo in info.m_listItemPieceInfo )
			{
				InsertItem(ipInfo);
			}
			
			foreach( JConsumeItemInfo ciInfo in info.m_listConsumeItemInfo )
			{
				InsertItem(ciInfo);
			}
			
			foreach( JSpiritStoneInfo sInfo in info.m_listSpiritStoneInfo )
			{
				InsertItem(sInfo);
			}
		}

		/// <summary>
		/// Stores the passed object itself, replacing any existing unit with that UID, then
		/// refreshes the slot; there is no count stacking for units.
		/// </summary>
		public void InsertItem( JUnitInfo info )
		{
			if( m_dictUnit.ContainsKey( info.m_nUnitUID ) )
			{
				m_dictUnit[info.m_nUnitUID] = info;
			}
			else
			{
				m_dictUnit.Add( info.m_nUnitUID, info );
			}
			DynamicSlot.RefreshSlot( m_dictUnit[info.m_nUnitUID] );
		}

		/// <summary>
		/// An existing entry is either replaced (overWrite) or has the incoming count added and
		/// capped. A new UID stores a new JUnitPieceInfo built from info, not info itself. Example:
		/// 9990 stored plus 20 gives 10010, capped to 9999. A new or overwritten entry is stored
		/// without capping.
		/// </summary>
		public void InsertItem( JUnitPieceInfo info, bool overWrite = false )
		{
			if( m_dictUnitPiece.ContainsKey( info.m_nUnitPieceUID ) )
			{
				if( overWrite )
				{
					m_dictUnitPiece[info.m_nUnitPieceUID] = new JUnitPieceInfo( info );
				}
				else
				{
					int amount = m_dictUnitPiece[info.m_nUnitPieceUID].m_nUnitPieceCnt + info.m_nUnitPieceCnt;
					m_dictUnitPiece[info.m_nUnitPieceUID].m_nUnitPieceCnt = GetCalcMaxAmount( EMoneyType.eUnitPiece, amount );
				}
			}
			else
			{
				m_dictUnitPiece.Add( info.m_nUnitPieceUID, new JUnitPieceInfo(info) );
			}
		}

		/// <summary>
		/// Applies each item with the same overWrite flag, in list order.
		/// </summary>
		public void InsertItem( List<JItemInfo> listInfo, bool overWrite = false )
		{
			foreach( JItemInfo info in listInfo )
			{
				InsertItem( info, overWrite );
			}
		}
		
		/// <summary>
		/// Same merge rule as unit pieces. A sum above 9999 is cut to 9999 by GetCalcMaxAmount for
		/// eItem.
		/// </summary>
		public void InsertItem( JItemInfo info, bool overWrite = false  )
		{
			if( m_dictItem.ContainsKey( info.m_nItemUID ) )
			{
				if( overWrite )
				{
					m_dictItem[info.m_nItemUID] = new JItemInfo(info);
				}
				else
				{
					int amount = m_dictItem[info.m_nItemUID].m_nItemCnt + info.m_nItemCnt;
					m_dictItem[info.m_nItemUID].m_nItemCnt = GetCalcMaxAmount( EMoneyType.eItem, amount);
				}
			}
			else
			{
				m_dictItem.Add( info.m_nItemUID, new JItemInfo(info) );
			}
		}

		/// <summary>
		/// Same merge rule, capped under eItemPiece.
		/// </summary>
		public void InsertItem( JItemPieceInfo info, bool overWrite = false  )
		{
			if( m_dictItemPiece.ContainsKey( info.m_nItemPieceUID ) )
			{
				if( overWrite )
				{
					m_dictItemPiece[info.m_nItemPieceUID] = new JItemPieceInfo(info);;
				}
				else
				{
					int amount = m_dictItemPiece[info.m_nItemPieceUID].m_nItemPieceCnt + info.m_nItemPieceCnt;
					m_dictItemPiece[info.m_nItemPieceUID].m_nItemPieceCnt = GetCalcMaxAmount( EMoneyType.eItemPiece, amount);
				}
			}
			else
			{
				m_dictItemPiece.Add( info.m_nItemPieceUID, new JItemPieceInfo(info) );
			}
		}

		/// <summary>
		/// Same merge rule for consumables, capped under eConsumeItem.
		/// </summary>
		public void InsertItem( JConsumeItemInfo info, bool overWrite = false )
		{
			if( m_dictComsumeItem.ContainsKey( info.m_nConsumeItemUID ) )
			{
				if( overWrite )
				{
					m_dictComsumeItem[info.m_nConsumeItemUID] = new JConsumeItemInfo(info);
				}
				else
				{
					int amount = m_dictComsumeItem[info.m_nConsumeItemUID].m_nConsumeItemCnt + info.m_nConsumeItemCnt;
					m_dictComsumeItem[info.m_nConsumeItemUID].m_nConsumeItemCnt = GetCalcMaxAmount( EMoneyType.eConsumeItem, amount);
				}
			}
			else
			{
				m_dictComsumeItem.Add( info.m_nConsumeItemUID, new JConsumeItemInfo(info) );
			}
		}

		/// <summary>
		/// Each result goes through the single-result overload with the shared overWrite flag.
		/// </summary>
		public void InsertItem( List<JResultInfo> listInfo, bool overWrite = false  )
		{
			foreach(JResultInfo info in listInfo)
			{
				InsertItem( info, overWrite );
			}
		}
		
		/// <summary>
		/// Builds a typed info from m_nUID, m_sID and m_nCurCount and merges it. With overWrite
		/// false, m_nCurCount is added to the stored count, so passing true is what makes it the
		/// new total. Reward types without a case are ignored.
		/// </summary>
		public void InsertItem( JResultInfo info, bool overWrite = false  )
		{
			switch((JConst.RewardType)info.m_byRewardType)
			{
			case JConst.RewardType.eUNIT_PIECE:
				JUnitPieceInfo upInfo = new JUnitPieceInfo();
				upInfo.m_nUnitPieceUID = info.m_nUID;
				upInfo.m_sUnitPieceID = info.m_sID;
				upInfo.m_nUnitPieceCnt = info.m_nCurCount;
				InsertItem( upInfo, overWrite );
				break;
				
			case JConst.RewardType.eITEM:
				JItemInfo iInfo = new JItemInfo();
				iInfo.m_nItemUID = info.m_nUID;
				iInfo.m_sItemID = info.m_sID;
				iInfo.m_nItemCnt = info.m_nCurCount;
				InsertItem( iInfo, overWrite );
				break;
				
			case JConst.RewardType.eITEM_PIECE:
				JItemPieceInfo ipInfo = new JItemPieceInfo();
				ipInfo.m_nItemPieceUID = info.m_nUID;
				ipInfo.m_sItemPieceID = info.m_sID;
				ipInfo.m_nItemPieceCnt = info.m_nCurCount;
				InsertItem( ipInfo, overWrite );
				break;
				
			case JConst.RewardType.eCONSUME_ITEM:
				JConsumeItemInfo ciInfo = new JConsumeItemInfo();
				ciInfo.m_nConsumeItemUID = info.m_nUID;
				ciInfo.m_sConsumeItemID = info.m_sID;
				ciInfo.m_nConsumeItemCnt = info.m_nCurCount;
				InsertItem( ciInfo, overWrite );
				break;
				
			case JConst.RewardType.eSPIRIT_STONE:
				JSpiritStoneInfo spInfo = new JSpiritStoneInfo();
				spInfo.m_nSpiritStoneUID = info.m_nUID;
				spInfo.m_sSpiritStoneID = info.m_sID;
				spInfo.m_nSpiritStoneCnt = info.m_nCurCount;
				InsertItem( spInfo, overWrite );
				break;
			}
		}
		
		/// <summary>
		/// Stores the passed object into m_dictSpirit only, replacing any entry with the same UID;
		/// m_dictSpiritActive is not touched here.
		/// </summary>
		public void InsertItem( JSpiritInfo info )
		{
			if( m_dictSpirit.ContainsKey( info.m_nSpiritUID ) )
			{
				m_dictSpirit[info.m_nSpiritUID] = info;
			}
			else
			{
				m_dictSpirit.Add( info.m_nSpiritUID, info );
			}
			DynamicSlot.RefreshSlot( m_dictSpirit[info.m_nSpiritUID] );
		}
		
		/// <summary>
		/// Same merge rule as the other stackable types, passing eSpiritStone to GetCalcMaxAmount.
		/// </summary>
		public void InsertItem( JSpiritStoneInfo info, bool overWrite = false )
		{
			if( m_dictSpiritStone.ContainsKey( info.m_nSpiritStoneUID ) )
			{
				if( overWrite ) 
				{
					m_dictSpiritStone[info.m_nSpiritStoneUID] = new JSpiritStoneInfo( info );
				} 
				else 
				{
					int amount = m_dictSpiritStone[info.m_nSpiritStoneUID].m_nSpiritStoneCnt + info.m_nSpiritStoneCnt;
					m_dictSpiritStone[info.m_nSpiritStoneUID].m_nSpiritStoneCnt = GetCalcMaxAmount( EMoneyType.eSpiritStone, amount);
				}
			}
			else
			{
				m_dictSpiritStone.Add( info.m_nSpiritStoneUID, new JSpiritStoneInfo(info) );
			}
		}

		/// <summary>
		/// Stores the whole record for the dungeon, replacing any earlier one; types other than
		/// elite and hell are ignored.
		/// </summary>
		public void UpdateDunClearInfo( JDict.EDunType type, JDunLimitInfo infoDun )
		{
			if( type == JDict.EDunType.eDunElite )
			{
				if( !m_dicEliteList.ContainsKey( infoDun.m_sDunID ) )
				{
					m_dicEliteList.Add( infoDun.m_sDunID, infoDun );
				}
				else
				{
					m_dicEliteList[infoDun.m_sDunID] = infoDun;
				}
			}
			else if( type == JDict.EDunType.eDunHell )
			{
				if( !m_dicHellList.ContainsKey( infoDun.m_sDunID ) )
				{
					m_dicHellList.Add( infoDun.m_sDunID, infoDun );
				}
				else
				{
					m_dicHellList[infoDun.m_sDunID] = infoDun;
				}
			}
		}

		/// <summary>
		/// Applies each entry in order; the changes returned per entry are discarded.
		/// </summary>
		public void InsertMoney( List<JMoneyInfo> listMoneyInfo )
		{
			for( int i = 0; i < listMoneyInfo.Count; i++ )
			{
				InsertMoney( listMoneyInfo[i] );
			}
		}
		
		public int InsertMoney( EMoneyType eType, int nValue )
		{
			return InsertMoney( (byte)eType, nValue );
		}

		public void InsertMoney( JMoneyInfo jMoneyInfo )
		{	
			InsertMoney( jMoneyInfo.m_byRewardType, jMoneyInfo.m_nRewardValue );
		}

		/// <summary>
		/// nValue is the new total, not a delta. It is capped first, which for these currency types
		/// only lowers eGogi, then written, and the return is new minus old. With gold 500 and
		/// nValue 800, m_nGold becomes 800 and 300 is returned. Unhandled types change nothing and
		/// return 0.
		/// </summary>
		public int InsertMoney( byte byType, int nValue )
		{
			int changedValue = 0;
			
			nValue = GetCalcMaxAmount( (EMoneyType)byType, nValue);
			
			switch( (EMoneyType) byType )
			{
			case EMoneyType.eGold:
				changedValue = nValue - m_nGold;
				m_nGold = nValue;
				break;
			case EMoneyType.eCubic:
				changedValue = nValue - m_nCubic;
				m_nCubic = nValue;
				break;
			case EMoneyType.eGogi:
				changedValue = nValue - m_sGogi;
				m_sGogi = (short)nValue;
				break;
			case EMoneyType.eExp:
				changedValue = nValue - m_nExp;
				m_nExp = nValue;
				break;
			case EMoneyType.eLabyrinthPoint:
				changedValue = nValue - m_nLabyrinthPoint;
				m_nLabyrinthPoint = nValue;
				break;
			case EMoneyType.eArenaPoint:
				changedValue = nValue - m_nArenaPoint;
				m_nArenaPoint = nValue;
				break;
			case EMoneyType.eUserDonatePoint:
				changedValue = nValue - m_nUserDonatePoint;
				m_nUserDonatePoint = nValue;
				break;
			case EMoneyType.eAbyssPoint:
				changedValue = nValue - m_nAbyssPoint;
				m_nAbyssPoint = nValue;
				break;
			case EMoneyType.eLenusPoint:
				changedValue = nValue - m_nLenusPoint;
				m_nLenusPoint = nValue;
				break;
			case EMoneyType.eRestPoint:
				changedValue = nValue - m_nCurRestPoint;
				m_nCurRestPoint = nValue;
				break;
			case EMoneyType.eGuildWarPoint:
				changedValue = nValue - m_nGuildWarPoint;
				m_nGuildWarPoint = nValue;
				break;
			case EMoneyType.eLettiMoney:
				changedValue = nValue - m_nLettiMoney;
				m_nLettiMoney = nValue;
				break;
			case EMoneyType.eHeltantDefPoint:
				changedValue = nValue - m_nHeltantDefPoint;
				m_nHeltantDefPoint = nValue;
				break;
			// Guild points live on Info.myGuild, not on this object.
			case EMoneyType.eGuildDonatePoint:
				changedValue = nValue - Info.myGuild.guildPt;
				Info.myGuild.guildPt = nValue;
				break;
			// Reads and writes Info.jAccountInfo.m_nVIPCubic rather than this instance's own
			// field.
			case EMoneyType.eVIPPoint:
				changedValue = nValue - Info.jAccountInfo.m_nVIPCubic;
				Info.jAccountInfo.m_nVIPCubic = nValue;
				break;
            case EMoneyType.eEternityForestPoint:
                changedValue = nValue - m_nEternityForestPoint;
                m_nEternityForestPoint = nValue;
                break;
			}
			
			return changedValue;
		}

		public int GetCurAmount(JRewardInfo jRew )
		{
			return GetCurAmount(jRew.m_eMoneyType, jRew.m_sRewardID);
		}
		
		/// <summary>
		/// Types strictly between eStart and eMoneyMax in the enum are treated as currencies and
		/// ignore id; every other type is looked up by template id, so the enum's ordering decides
		/// the path.
		/// </summary>
		public int GetCurAmount( EMoneyType eType , short id = -1)
		{
			if( (int)eType > (int)EMoneyType.eStart && (int)eType < (int)EMoneyType.eMoneyMax)
				return GetMoneyVal(eType);
			else
				return GetAmount(eType, id);
		}

		/// <summary>
		/// Types without a case, such as eExp and eVIPPoint, return 0. eGogi goes through
		/// GetAmount, which returns m_sGogi.
		/// </summary>
		public int GetMoneyVal( EMoneyType eType)
		{
			switch((EMoneyType)eType)
			{
			case EMoneyType.eGold:
				return m_nGold;
				
			case EMoneyType.eCubic:
				return m_nCubic;
				
			case EMoneyType.eArenaPoint:
				return m_nArenaPoint;
				
			case EMoneyType.eUserDonatePoint:
				return m_nUserDonatePoint;
				
			case EMoneyType.eAbyssPoint:
				return m_nAbyssPoint;
				
			case EMoneyType.eLenusPoint:
				return m_nLenusPoint;
				
			case EMoneyType.eLabyrinthPoint:
				return m_nLabyrinthPoint;
				
			case EMoneyType.eRestPoint:
				return m_nCurRestPoint;
				
			case EMoneyType.eGuildWarPoint:
				return m_nGuildWarPoint;
				
			case EMoneyType.eLettiMoney:
				return m_nLettiMoney;
				
			case EMoneyType.eHeltantDefPoint:
				return m_nHeltantDefPoint;
				
			case EMoneyType.eEternityForestPoint:
				return m_nEternityForestPoint;
				
			case EMoneyType.eGogi:
				return GetAmount(EMoneyType.eGogi, -1);
				
			default:
				return 0;
			}
		}

		/// <summary>
		/// Scans the type's dictionary for the first entry whose template id equals id. If several
		/// UIDs share an id, only the first one found is counted. A missing id or an unhandled type
		/// returns 0.
		/// </summary>
		public int GetAmount( EMoneyType type, short id )
		{
			switch((EMoneyType)type)
			{
			case EMoneyType.eUnitPiece:
				foreach( JUnitPieceInfo pInfo in m_dictUnitPiece.Values)
				{
					if( pInfo.m_sUnitPieceID == id)
					{
						return pInfo.m_nUnitPieceCnt;
					}
				}
				break;
				
			case EMoneyType.eItem:
				foreach( JItemInfo iInfo in m_dictItem.Values)
				{
					if( iInfo.m_sItemID == id)
					{
						return iInfo.m_nItemCnt;
					}
				}
				break;
				
			case EMoneyType.eItemPiece:
				foreach( JItemPieceInfo iInfo in m_dictItemPiece.Values)
				{
					if( iInfo.m_sItemPieceID == id)
					{
						return iInfo.m_nItemPieceCnt;
					}
				}
				break;
				
			case EMoneyType.eConsumeItem:
				foreach( JConsumeItemInfo iInfo in m_dictComsumeItem.Values)
				{
					if( iInfo.m_sConsumeItemID == id)
					{
						return iInfo.m_nConsumeItemCnt;
					}
				}
				break;
				
			case EMoneyType.eGogi:
				return m_sGogi;
			
			case EMoneyType.eSpiritStone:
				foreach( JSpiritStoneInfo iInfo in m_dictSpiritStone.Values)
				{
					if( iInfo.m_sSpiritStoneID == id)
					{
						return iInfo.m_nSpiritStoneCnt;
					}
				}
				break;
			}
			
			return 0;
		}

		/// <summary>
		/// Returns 0 for a skill never set, so callers need no ContainsKey check.
		/// </summary>
		public byte GetAccountSkillLevel( short skillID )
		{
			if( !m_dictAccountSkill.ContainsKey( skillID ) )
			{
				return (byte)0;
			}

			return m_dictAccountSkill[skillID];
		}


		/// <summary>
		/// Lowers curVal to the type's maximum only for the types listed and never raises it, so
		/// negative values pass through unchanged; all other types are returned as given.
		/// </summary>
		public int GetCalcMaxAmount( EMoneyType type, int curVal)
		{
			int maxValue = curVal;
			switch( type )
			{
			case EMoneyType.eUnitPiece:
			case EMoneyType.eItem:
			case EMoneyType.eItemPiece:
			case EMoneyType.eConsumeItem:
			case EMoneyType.eGogi:
				if( maxValue > GetMaxAmount(type) )
					maxValue = GetMaxAmount(type);
				break;
			default:
				break;
			}
			
			return maxValue;
		}

		/// <summary>
		/// 9999 for the stackable types and gogi, 0 for everything else; 0 here means no limit is
		/// defined rather than a cap of zero.
		/// </summary>
		public int GetMaxAmount ( EMoneyType type )
		{
			int maxValue = 0;
			switch( type )
			{
			case EMoneyType.eUnitPiece:
			case EMoneyType.eItem:
			case EMoneyType.eItemPiece:
			case EMoneyType.eConsumeItem:
			case EMoneyType.eSpiritStone:
			case EMoneyType.eGogi:
				maxValue = 9999;
				break;
			default:
				break;
			}
			
			return maxValue;
		}

		/// <summary>
		/// While m_nReturnRemainSec is positive the returning-player attendance decides the result;
		/// otherwise the regular attendance does.
		/// </summary>
		public bool isAttendReward
		{
			get
			{
				if( m_nReturnRemainSec > 0 )
					return m_jReturnAttendinfo.m_bIsReward;

				return m_jAttendinfo.m_bIsReward;
			}
		}

		/// <summary>
		/// As with training stats, only ability-book keys the unit already has are overwritten;
		/// unknown units and new keys are ignored.
		/// </summary>
		public void SetUnitAbilityBook( long unitUID, Dictionary<JByte, JShort> dictAbilityBook )
		{
			if( !m_dictUnit.ContainsKey( unitUID ) )
				return;
			
			foreach( var kVal in dictAbilityBook )
			{
				if( m_dictUnit[unitUID].m_dictAbilityBook.ContainsKey( kVal.Key ) )
				{
					m_dictUnit[unitUID].m_dictAbilityBook[kVal.Key] = kVal.Value;
				}
			}
		}
		
		/// <summary>
		/// True as soon as any period pack of the given charge type exists, whether or not it has
		/// been bought.
		/// </summary>
		public bool CheckExistPeriodPack( JDict.EChargeType eType )
		{
			for( int i = 0; i < m_listPeriodPackList.Count; ++i)
			{
				if( m_listPeriodPackList[i].m_ePackType == eType )
					return true;
			}
			
			return false;
		}
	}
}
