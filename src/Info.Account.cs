/*
 * Answers gameplay questions about the signed-in account by joining its live state in jAccountInfo
 * with the static data tables reached through the manager properties such as Dungeon, Shop, VIP
 * and Spirit. Each of those properties reads DictMgrUnity.single on every access. Most methods are
 * lookups or checks. A few write back into jAccountInfo, the private switch and purchase-count
 * dictionaries, or PlayerPrefs. Several checkers take a showMessage flag and show a string key
 * before returning 0 or false. Network requests go out from CheckChargeCubicFinish and
 * CheckRefreshQuestList, and analytics events from SetMATEvent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JDict;
using JDictSys;
using TuneSDK;
using UtilSys;

public partial class Info
{
	/// <summary>
	/// Collects into dictDun every dungeon whose reward box can drop the reward (byType,
	/// sRewardID), searching the kinds in the order normal, elite, hell, raid. Unless getAllDun is
	/// set, it returns true right after the first kind that added at least one new dungeon. Keys
	/// already in dictDun are skipped and do not count as a hit, so one dictionary can be reused
	/// across calls.
	/// </summary>
	public static bool GetGainList( byte byType, Int16 sRewardID, ref Dictionary<Int16, JDictDungeonInfo> dictDun, bool getAllDun = false )
	{
		bool bRetNomal = false;
		bool bRetElite = false;
		bool bRetHell = false;
		bool bRetRaid = false;

		// 일반 던전에 있는지 검사
		foreach( KeyValuePair<UtilSys.JShort, JDictDungeonInfo> kvp in Dungeon.m_dictDunInfo ) {
			// Normal dungeons are filtered by the enum field m_eDunType; the elite, hell and raid
			// passes below compare the byte field m_byDunType.
			if( kvp.Value.m_eDunType != EDunType.eDunNomal ) continue;
			if(_IsContain( kvp.Value.m_sRandomBoxID, byType, sRewardID )==false){
				continue;
			}
			// Checking first avoids the exception Dictionary.Add throws on a duplicate key. It
			// also means the result flag is set only for dungeons newly added by this call.
			if( !dictDun.ContainsKey( ( short )kvp.Key ) ) {
				dictDun.Add( ( short )kvp.Key, kvp.Value );
				bRetNomal = true;
			}
		}

		// With getAllDun false, a reward found in any normal dungeon hides the elite, hell and
		// raid dungeons that also drop it.
		if(bRetNomal && !getAllDun)
			return bRetNomal;

		// 엘리트 던전에 있는지 검사
		foreach( KeyValuePair<UtilSys.JShort, JDictDungeonInfo> kvp in Dungeon.m_dictDunInfo )
		{
			if(kvp.Value.m_byDunType != (byte)EDunType.eDunElite)
				continue;

			if(_IsContain(kvp.Value.m_sRandomBoxID, byType, sRewardID)==false)
			{
				continue;
			}

			if(dictDun.ContainsKey((Int16)(kvp.Key)) == false)
			{
				dictDun.Add((Int16)(kvp.Key), kvp.Value);
				bRetElite = true;
			}
		}

		if(bRetElite && !getAllDun)
			return bRetElite;


		// 지옥 던전에 있는지 검사
		foreach( KeyValuePair<UtilSys.JShort, JDictDungeonInfo> kvp in Dungeon.m_dictDunInfo )
		{
			if(kvp.Value.m_byDunType != (byte)EDunType.eDunHell)
				continue;

			if(_IsContain(kvp.Value.m_sRandomBoxID, byType, sRewardID)==false)
			{
				continue;
			}

			if(dictDun.ContainsKey((Int16)(kvp.Key)) == false)
			{
				dictDun.Add((Int16)(kvp.Key), kvp.Value);
				bRetHell = true;
			}
		}

		if(bRetHell && !getAllDun)
			return bRetHell;
		
		// 공략 던전인지 체크하면서 검사
		foreach( KeyValuePair<UtilSys.JShort, JDictDungeonInfo> kvp in Dungeon.m_dictDunInfo )
		{
			if(kvp.Value.m_byDunType != (byte)EDunType.eDunRaid)
				continue;

		    JDictRaidInfo DunData = null;
		    // Raid dungeons are matched through the raid table. This is a linear search for the
		    // raid entry with the same dungeon id, and a dungeon with no raid entry is skipped.
		    foreach( JDictRaidInfo raidInfo in Raid.m_dictRaidList.Values )
		    {
		        if( kvp.Value.m_sDunID == raidInfo.m_sDunID )
		        {
		            DunData = raidInfo;
		            break;
		        }
		    }

		    if( DunData == null )
		        continue;

		    // For raids, the reward box tested is the raid entry's m_sRewardRandomBoxID, not the
		    // dungeon's own m_sRandomBoxID used by the other three passes.
		    if(_IsContain(DunData.m_sRewardRandomBoxID, byType, sRewardID)==false)
            {
                continue;
            }

		    if(dictDun.ContainsKey((Int16)(kvp.Key)) == false)
		    {
		        dictDun.Add((Int16)(kvp.Key), kvp.Value);
		        bRetRaid = true;
		        // Leaves the raid pass after the first newly added dungeon, so one call adds at
		        // most one raid dungeon.
		        break;
		    }
		}

		if(bRetRaid && !getAllDun)
			return bRetRaid;

		return bRetRaid;
	}

	/// <summary>
	/// For each fixed shop, adds to dictShop the first product whose type and id match the reward,
	/// keyed by shop type. Returns true if any shop was added by this call.
	/// </summary>
	public static bool GetGainList( byte byType, Int16 sRewardID, ref Dictionary<byte, JDictShopInfo> dictShop )
	{
		bool bRet = false;
		foreach( var kvp in Shop.m_dictShopFix ) {
			for(int i = 0 ; i < kvp.Value.Count ; ++ i)
			{
	   			// A shop already in dictShop, whether from an earlier call or an earlier match, is
	   			// skipped at its first item, so its existing entry is kept.
	   			if(dictShop.ContainsKey(kvp.Key))
				{
					break;
				}
					
				if(kvp.Value[i].m_byProductType == byType && kvp.Value[i].m_sProductID == sRewardID)
				{
					bRet = true;
					dictShop.Add(kvp.Key, kvp.Value[i]);
					break;
				}
			};
		}
		return bRet;
	}

	/// <summary>
	/// True when the reward box sRandomBoxID is found and one of its reward rows has exactly this
	/// reward type and id. An unknown box id gives false.
	/// </summary>
	private static bool _IsContain( Int16 sRandomBoxID, byte byType, Int16 sRewardID )
	{
		JDictRandomBoxInfo randomInfo = new JDictRandomBoxInfo();
		if( RandomBox.GetRandomBoxInfo( sRandomBoxID, ref randomInfo ) )
		{
	    	foreach( JDictRandomBoxRewardInfo value in randomInfo.m_listRandomBoxRewardInfo )
		    {
		    	if( value.m_byRewardType == byType && sRewardID == value.m_sRewardID )
		    	{
					return true;
	    		}
		    }
		}
		return false;
	}

	// shopType으로 해제되는 레벨을 구하기 
	public static int GetRequireShopLevel( byte byShop )
	{
		JClass.EContentType eType = JClass.EContentType.eNone;
		// Maps the shop to the content that unlocks it. The normal shop and black market share
		// eShop, and the guild and guild war shops share eGuild. Shop types without a case keep
		// eNone, which GetContentLevel answers with level 1.
		switch( (EShopType)byShop ) {
		case EShopType.eShop:
		case EShopType.eShopBlackMarket:		eType = JClass.EContentType.eShop;				break;
		case EShopType.eShopLenus:				eType = JClass.EContentType.eLenus;				break;
		case EShopType.eShopLabyrinth:			eType = JClass.EContentType.eGreatMaze;			break;
		case EShopType.eShopGuild:				eType = JClass.EContentType.eGuild;				break;
		case EShopType.eShopArena:				eType = JClass.EContentType.eArena;				break;
		case EShopType.eShopAbyss:				eType = JClass.EContentType.eAbyss;				break;
		case EShopType.eShopGuildWar:			eType = JClass.EContentType.eGuild;				break;
		case EShopType.eShopLetti:				eType = JClass.EContentType.eLettiArena;		break;
		case EShopType.eShopHeltantDef:			eType = JClass.EContentType.eHeltantDef;		break;
		};

		return GetContentLevel( eType );
	}

	// 특정샵에서 구매가능 한 아이템이 있는가?
	public static bool CanBuySomeItem( byte byType, int nCurrent )
	{
		// True as soon as one product of shop byType has m_nReqValue no greater than nCurrent,
		// checking fixed products before random ones. A shop missing from the fixed table returns
		// false without looking at the random table.
		List< JDictShopInfo > listFix = new List< JDictShopInfo >();
		if(Shop.m_dictShopFix.TryGetValue( byType, out listFix ) == false)
		{
			return false;
		}
		
		for( int i = 0; i < listFix.Count; i++ )
		{
			// Example: with nCurrent 5, fixed products requiring 10 and then 5 give true on the
			// second one, since 5 > 5 is false.
			if( listFix[ i ].m_nReqValue > nCurrent )
			{
				continue;
			}
			return true;
		}
		
		List< JDictShopInfo > listRandom = new List< JDictShopInfo >();
		if(Shop.m_dictShopRandom.TryGetValue( byType, out listRandom ) == false)
		{
			return false;
		}
		
		for( int i = 0; i < listRandom.Count; i++ )
		{
			if( listRandom[ i ].m_nReqValue > nCurrent )
			{
				continue;
			}
			return true;
		}
		
 		return false;
	}

	// 구매 가능 여부
	public static bool CheckCanBuy( JClass.JShopInfo info )
	{
		// Reads the balance of the money kind the product is priced in. A balance equal to
		// m_nReqValue is enough to buy.
		int nValue = jAccountInfo.GetMoneyVal( ( JClass.EMoneyType )info.m_byReqType );
		if( nValue < info.m_nReqValue )
		{
			return false;
		}
		
		return true;
	}

	// 상점 갱신 가능 여부
	public static bool CanRefreshShop( EShopType eType )
	{
		// The price depends on today's refresh count for the shop. It is compared with the cubic
		// balance, because GetShopRefreshMoneyType answers eCubic for every shop.
		int price = GetShopRefreshPrice( eType );
		return ( price <= jAccountInfo.GetMoneyVal( GetShopRefreshMoneyType( eType ) ) );
	}

	public static Int16 GetCurrentLeader()
	{
		// 계정에 현재 리더 유닛 아이디
		if ( jAccountInfo == null ) return 1;
		
		// Returns the account's leader id m_sUnitID only when the account owns a unit with that
		// id. The fallback value is 1 with no account object and 10 when no owned unit matches.
		foreach ( JClass.JUnitInfo pUnit in jAccountInfo.m_dictUnit.Values )
		{
			if ( pUnit.m_sUnitID == jAccountInfo.m_sUnitID )
			{
				return (Int16)pUnit.m_sUnitID;
			}
		}
			
		return 10;
	}
	
	public static JClass.JUnitInfo GetCurrentLeaderInfo()
	{
		// 계정에 캐릭터가져오기 현재 리더 유닛 아이디
		if ( jAccountInfo == null ) return null;
		
		// Same search as GetCurrentLeader, but it returns the unit record itself, or null.
		foreach ( JClass.JUnitInfo pUnit in jAccountInfo.m_dictUnit.Values )
		{
			if ( pUnit.m_sUnitID == jAccountInfo.m_sUnitID )
			{
				return pUnit;
			}
		}
		
		return null;
	}

	public static int GetChapterStar( Int16 chapterID, EDunType eType )
	{
		// Sums the stars of the account's cleared dungeons of the given kind that IsInChapter
		// places in chapterID. Any other kind gives 0.
		int result = 0;

		if (eType == EDunType.eDunNomal)
		{
			// Normal stars are the byte values of m_dictDunList, for example 3, 2 and 1 in the
			// chapter give 6. Elite and hell stars come from m_byStar of their limit records.
			foreach (KeyValuePair<Int16,byte> pair in Info.jAccountInfo.m_dictDunList) 
			{
				if (Info.Dungeon.IsInChapter(pair.Key, chapterID))
				{
					result += pair.Value;
				}
			}
		}  
		else if (eType == EDunType.eDunElite)
		{
			foreach (KeyValuePair<Int16,JClass.JDunLimitInfo> pair in Info.jAccountInfo.m_dicEliteList) 
			{
				if (Info.Dungeon.IsInChapter(pair.Key, chapterID))
				{
					result += pair.Value.m_byStar;
				}
			}
		} 
		else if (eType == EDunType.eDunHell)
		{
			foreach (KeyValuePair<Int16,JClass.JDunLimitInfo> pair in Info.jAccountInfo.m_dicHellList) 
			{
				if (Info.Dungeon.IsInChapter(pair.Key, chapterID))
				{
					result += pair.Value.m_byStar;
				}
			}
		}

		return result;
	}
	//챕터 보상 여부 설정
	public static void SetChapterReward(JClass.JChapterRewardinfo info){

		// Adds the record only if List.Contains, which uses the type's Equals, does not already
		// find it. Records added here are what IsGetChapterReward searches.
		if (!jAccountInfo.m_listChapterReward.Contains(info)) {
			 jAccountInfo.m_listChapterReward.Add(info);	
		}
	}

	// 이미 받았는지 여부
	public static bool IsGetChapterReward(Int16 chapterId , EDunType eType, byte index){

		// A reward counts as taken only when one stored record matches all three of chapter,
		// dungeon kind and reward index.
		for(int i = 0 ; i < jAccountInfo.m_listChapterReward.Count ; i++){
			if(jAccountInfo.m_listChapterReward[i].m_sChapter == chapterId){
				if(jAccountInfo.m_listChapterReward[i].m_byDunType == (byte)eType){
					if(jAccountInfo.m_listChapterReward[i].m_byRewardIndex == index){
						return true;
					}
				}
			}
		}

		return false;
	}

	
	public static void CheckChargeCubicFinish( string strProductID, string strAuthNum, string strToken, string strID, string strTransactionId )
	{
		// Runs after a store purchase completes. It looks the product up in the charge table and
		// sends the finish request that fits its product type.
		JDictChargeInfo info = new JDictChargeInfo();
		if( !Charge.GetProductInfo( strProductID, ref info ) )
		{
			// When the product id is unknown, no request is sent and the waiting page is marked
			// received with the UI0983 message instead.
			if( PageWaiting.obj )
			{
				PageWaiting.obj.received = true;
				PageWaiting.obj.received_msg = STR.Get( "UI0983" );
			}
			return;
		}

		// 큐빅 구매
		if( info.m_byProductType == (byte)CHARGE_TYPE.NORMAL )
		{
			// Product types other than the three CHARGE_TYPE values fall through every branch and
			// send nothing.
			FenviDex.JNetClient.Obj.ChargeCubicFinish_REQ( strProductID, strAuthNum, strToken, strID, strTransactionId );
		}
		// 성장팩 구매
		else if( info.m_byProductType == (byte)CHARGE_TYPE.GROWTH_PACK )
		{
			FenviDex.JNetClient.Obj.ChargeGrowthPackFinish_REQ( strProductID, strAuthNum, strToken, strID, strTransactionId );
		}
		// 팩 구매
		else if( info.m_byProductType == (byte)CHARGE_TYPE.PACK ) 
		{
			// Pack purchases also carry the advertised pack's UID and pack type, read from the
			// advertise page when it exists. Otherwise both are sent as 0.
			JClass.JPackAdInfo pPackAdInfo = null;
			if( PageAdvertise.obj )
			{
				pPackAdInfo = PageAdvertise.obj.GetPackAdInfo();
			}
			int nUID = 0;
			byte byPackType = 0;
			if( pPackAdInfo != null ) {
				nUID = pPackAdInfo.m_nUID;
				byPackType = pPackAdInfo.m_byPackType;
			}
			FenviDex.JNetClient.Obj.ChargePackFinish_REQ( strProductID, strAuthNum, strToken, strID, strTransactionId, nUID, byPackType );
		}
	}

	public static void SetMATEvent( EDunType dun_type, Int16 param, Int32 param_val = 0 )
	{
		// Sends an analytics event for milestone clears only. Cases that match no milestone leave
		// tag empty, and the method returns before the SDK is touched.
		if( jAccountInfo == null ) return ;
		
		string tag = string.Empty;
		switch( dun_type ) {
		case EDunType.eDunNomal:
		{
			JDictDungeonInfo info = new JDictDungeonInfo();
			if( Dungeon.GetDictDuneonInfo( param, ref info ) ) {
				// 첫번째 챕터의 초보 던전 클리어시
				// 모든 챕터의 마스터 던전 클리어시
				if( ( info.m_sChapterID == 1 && info.m_sOrderInChapter == 1 ) ||
					( info.m_sOrderInChapter == 10 ) ) {
					tag = "Dun_Clear_" + info.m_sChapterID.ToString() + "_" + info.m_sOrderInChapter.ToString();
				}
			}
		}
			break;
		case EDunType.eDunElite:
		{
			JDictDungeonInfo info = new JDictDungeonInfo();
			if( Dungeon.GetDictDuneonInfo( param, ref info ) ) {
				// 첫번째 챕터의 초보 던전 클리어시
				// 모든 챕터의 마스터 던전 클리어시
				if( ( info.m_sChapterID == 1 && info.m_sOrderInChapter == 1 ) ||
					( info.m_sOrderInChapter == 5 ) ) {
					tag = "DunElite_Clear_" + info.m_sChapterID.ToString() + "_" + info.m_sOrderInChapter.ToString();
				}
			}
		}
			break;
		case EDunType.eAbyss:
			// 심연 시작시과 클리어시
			if( param == 1 || param == 10 )
				tag = "Abyss_Clear_" + param.ToString();
			break;
		case EDunType.eDunLabyrinth:
			break;
		}

		if( tag.Length == 0 ) 
			return ;

		Debug.Log( "SetMATEvent Tag: " + tag );
		// The user id is set from the account's mail before every event.
		Tune.SetUserId( jAccountInfo.m_strMail );
		
		TuneEvent myEvent = new TuneEvent( tag );
		switch( dun_type ) {
		case EDunType.eDunNomal:
		case EDunType.eDunElite:
			// For normal and elite clears, param_val above 1 is attached as attribute1. The
			// default 0, or 1, adds nothing.
			if( param_val > 1 ) myEvent.attribute1 = param_val.ToString();
		    break;
        }

		Tune.MeasureEvent( myEvent );
	}
	
	
	public static void CheckLvSlotLock(int lv , DynamicSlot[] slots )
	{
		// Locks slot index 3 while lv is below FIRST_OPEN_SLOT_LV and index 4 while it is below
		// SECOND_OPEN_SLOT_LV. A locked slot is reset, disabled and labeled with the level it
		// needs. Slots not locked are left as they are, so this method never unlocks one. Example:
		// lv 15 locks only index 4, labeled 20.
		for( int i = 0 ; i < slots.Length ; i++ )
		{
			bool bLock = false;
			int reqLv = 0;

			if( i == 3 && lv < FIRST_OPEN_SLOT_LV )
			{
				bLock = true;
				reqLv = FIRST_OPEN_SLOT_LV;
			}
			
			else if( i == 4 && lv < SECOND_OPEN_SLOT_LV )
			{
				bLock = true;
				reqLv = SECOND_OPEN_SLOT_LV;
			}
			
			if( bLock )
			{
				slots[ i ].Init();
				slots[ i ].SetBtnEnable( false );
				slots[ i ].ShowLock(STR.Get( "UI0138", reqLv.ToString() ));
			}
		}
	}

	// 정령 성장 가능 여부
	public static int Checker_SpiritGrowth( long spiritUID, bool checkPrice, bool showMessage = false )
	{
		// Returns the gold cost of raising the owned spirit uid to its next grade, or 0 when it
		// cannot be raised. The reasons for 0 are an unknown uid, no next grade, too few stones,
		// or too little gold when checkPrice is set.
		JClass.JSpiritInfo spiritInfo = GetSpiritInfo( spiritUID );
		if( spiritInfo == null )
		{
			return 0;
		}
		
		// The next grade's row holds the costs of the step. Example: a grade 2 spirit reads the
		// row for grade 3.
		byte reqGrade = (byte)((byte)spiritInfo.m_bySpiritGrade + 1);
		JDictSpiritGrade grade = Spirit.GetSpiritGrade(reqGrade);
		if( grade == null )
		{
			ShowMessage( showMessage, "UI0119" );	// 최대치 도달
			return 0;
		}
		
		// Stones are found by the spirit's table id, not by its uid, so every spirit of the same
		// id draws on one stone stack.
		JClass.JSpiritStoneInfo stoneInfo = GetSpiritStoneInfoByID((short)spiritInfo.m_sSpiritID);
		if( stoneInfo == null )
		{
			ShowMessage( showMessage, "UI1881" );	// 정령의 구슬 부족
			return 0;
		}
		int currentCnt = stoneInfo.m_nSpiritStoneCnt;
		int reqPieceCnt = grade.m_nReqPieceCnt;
		
		if(currentCnt < reqPieceCnt)
		{
			ShowMessage( showMessage, "UI1881" );	// 정령의 구슬 부족
			return 0;
		}

		if( checkPrice && jAccountInfo.m_nGold < grade.m_nReqGold )
		{
			ShowMessage( showMessage, "UI0046" );	// 골드 부족
			return 0;
		}
		
		return grade.m_nReqGold;
	}

	// 정령 소환 가능 여부
	public static bool Checker_SpiritSummon( short spiritID, bool showMessage = false )
	{
		// 정령이 이미 소환됐는지 검사
		JClass.JSpiritInfo spiritInfo = GetSpiritInfoByID( spiritID );
		// Summoning needs three things. The spirit must not be owned yet, there must be enough
		// stones, and in a lineage below class 1 every child spirit of its node must already be
		// summoned.
		if( spiritInfo != null )
		{
			return false;
		}
		
		// 정령의 구슬 부족
		JClass.JSpiritStoneInfo stoneInfo = GetSpiritStoneInfoByID( spiritID );
		if( stoneInfo == null )
		{
			ShowMessage( showMessage, "UI1881" );	// 정령의 구슬 부족
			return false;
		}
		
		DictSpiritInfo dictInfo = Spirit.GetSpirit( spiritID );
		// The grade row is chosen by the spirit's class, and its m_nTotReqPieceCnt is compared.
		// Growth, by contrast, compares the per-step m_nReqPieceCnt of the next grade.
		JDictSpiritGrade gradeInfo = Spirit.GetSpiritGrade( dictInfo.m_byClass );
		if( stoneInfo.m_nSpiritStoneCnt < gradeInfo.m_nTotReqPieceCnt ) {
			ShowMessage( showMessage, "UI1881" );	// 정령의 구슬 부족
			return false;
		}
		
		// 계보의 최상위 정령이면 확인 할 필요가 없음
		SpiritNode node = Spirit.GetNode( spiritID );
		if( node.m_byMyClass == 1 )
		{
			return true;
		}
		
		// 자식 정령이 없으면 확인 할 필요가 없음
		if( node.m_listChildID.Count <= 0 )
		{
			return true;
		}
		
		// 자식 정령이 필요한 양만큼 소환되어 있는지 검사
		int current = 0;
		// Counts the node's children the account owns. Example: 2 of 3 children summoned fails
		// with UI1979.
		for( int i = 0; i < node.m_listChildID.Count; ++i )
		{
			if( GetSpiritInfoByID( node.m_listChildID[ i ] ) != null )
			{
				++current;
			}
		}
		if( current < node.m_listChildID.Count )
		{
			ShowMessage( showMessage, "UI1979" );	// 하위 정령 미소환 상태
			return false;
		}
		
		return true;
	}
	
	public static int CheckSpiritSlotLock(int lv , int index){

		int reqLv = 0;

		// Returns the level that spirit slot index needs while lv is below it, or 0 when the slot
		// is open. The index must lie in 0..3 for the four-entry table. Example: lv 15 gives 20
		// for index 2 and 0 for index 1.
		if(lv < SPIRIT_SLOT_OPEN_LV[index] ){
			 reqLv = SPIRIT_SLOT_OPEN_LV[index];
		}

		return reqLv;	
	}

	//모든 영웅 이야기 받았는지
	public static bool CheckReadTalkGroup(JDict.JDictTalkPlayerGroup talkGroup ){
			
		//업적 보상을 받았다면
		int achieveID = 2001 + talkGroup.m_sChapterID;
		// The achievement type is 2001 plus the chapter id, for example chapter 3 checks 2004.
		// Once it is complete, every story group of that chapter counts as read.
		if(Info.GetAchieveTypeComplete((Int16)achieveID)){
			return true;
		}
		
		string saveKey = Info.ACHIEVE_STORY_CHAPTER_SAVE_KEY + talkGroup.m_sChapterID;
		
		bool isRead = false;
		
		// Without a saved key for the chapter, the group is unread. With one, it is read when
		// GetAchieveStoryList for the chapter contains its group id.
		if(PlayerPrefs.HasKey(saveKey)){
			List<Int16>	listGroup = new List<short>();
			listGroup = GetAchieveStoryList(true,talkGroup.m_sChapterID);

			if(listGroup.Contains(talkGroup.m_sGroupID)){
				isRead = true;
			}
		}
		
		return isRead;
	}
	
	//퀘스트를 받았다면 notice 상태에 의해 화면 갱신
	public static void CheckRefreshQuestList(){
		
		// Does nothing unless the quest page is open.
		if(PageQuestList.obj == null){
			return;
		}
		
		// eMax serves as the marker for no refresh needed, either because the current tab has no
		// case here or because its reward flag is off.
		EQuestTypeList eType = EQuestTypeList.eMax;
		
		switch(PageQuestList.obj.CurQuestType){
		case EQuestTypeList.eDailyQuestList :
			eType = isGetRewardDaily ? EQuestTypeList.eDailyQuestList : EQuestTypeList.eMax;
			break;
		case EQuestTypeList.eQuestList :
			eType = isGetRewardQuest ? EQuestTypeList.eQuestList : EQuestTypeList.eMax;
			break;
		case EQuestTypeList.eAchievementList :
			eType = isGetRewardAchieve ? EQuestTypeList.eAchievementList : EQuestTypeList.eMax;
			break;
		}
		
		if(eType == EQuestTypeList.eMax){
			return;
		}
		//업적은 완료 후 상태를 기다리지 않고 바로 요청
		if(eType == EQuestTypeList.eAchievementList){
			// Achievements are requested again at once. The daily and normal quest tabs request
			// the quest list, passing bShowDailyQuest.
			FenviDex.JNetClient.Obj.AchieveList_REQ();
		} else{
			FenviDex.JNetClient.Obj.QuestList_REQ(bShowDailyQuest);
		}
	}
	// 에픽아이템 강화 가능 여부
	public static bool Checker_EquipEnchant( Int64 unitUID, byte idx, bool checkPrice, byte count = 1, bool showMessage = false )
	{
		// Enchanting is gated by the world-raid unlock level from the static table.
		if( accountLv < Statics.m_byReqLevel_WorldRaid )
			return false;
		
		if( count <= 0 )
			return false;

		// 유닛의 에픽 아이템
		JClass.JUnitInfo pUnit = GetUnitInfo( unitUID );
		if( pUnit == null )
			return false;
		
		// 유효정보 없으면 실패
		if( pUnit.m_dictEquipment.ContainsKey( idx ) == false )
			return false;

		// 강화 정보
		JClass.JEquipmentInfo equipInfo = pUnit.m_dictEquipment[ idx ];
		// 현재 강화 레벨
		if( equipInfo.m_sEnchantLevel >= Statics.m_sEnchantMaxLevel )
			return false;

		// Simulates count successive steps from the next level, adding each step's gold and red
		// magic stone cost, and fails at the first step the account cannot pay. Example: at level
		// 4 with count 2, the costs of levels 5 and 6 are summed.
		int nEnchantLevel = equipInfo.m_sEnchantLevel + 1;
		int nReqGoldSum = 0;
		int nReqMatSum = 0;
		
		for( int i = 0; i < count; i++ )
		{
			// 요구 골드
			nReqGoldSum += Statics.GetEnchantReqGold( (short)nEnchantLevel );
			// 요구 재료
			nReqMatSum += Statics.GetEnchantReqMat( (short)nEnchantLevel );
			
			// Gold is checked only when checkPrice is set, but the material check below runs every
			// time.
			if( jAccountInfo.m_nGold < nReqGoldSum && checkPrice ) {
				ShowMessage( showMessage, "UI0046" );	// 금액 부족
				return false;
			}
			
			if( GetConsumeItemCnt( EConsumeItemType.eRedMagicStone ) < nReqMatSum ) {
				ShowMessage( showMessage, "UI0045" );	// 재료 부족
				return false;
			}
			
			++nEnchantLevel;
		}
		
		return true;
	}

	private static bool _IsContainRaid( Int16 sRandomBoxID, byte byType, Int16 sRewardID )
	{
		return false;
	}

	public static bool CheckEnoughTribueteItem( SelectTributeItem item, bool isPiece=false ){
		// Unpacks the selected tribute item into the overload below.
		return CheckEnoughTribueteItem(item.type, item.m_sItemID, item.m_nNeedItemCnt, isPiece);
	}

	public static bool CheckEnoughTribueteItem( JClass.EMoneyType type, Int16 sItemID, int nNeedItemCnt, bool isPiece=false  )
	{
		// An enum value of 0, an item id of -1 or a needed count of -1 is rejected before any
		// amount is read.
		if (type == 0 || sItemID == -1 || nNeedItemCnt == -1)
			return false;

		int nCurAmount = jAccountInfo.GetCurAmount( type, sItemID );
		// With isPiece, owned pieces of the item are divided by the pieces one item takes and
		// added to the item count. Example: 25 pieces at 10 per item add 2.
		if (type == JClass.EMoneyType.eItem && isPiece)
		{
			JDictItemInfo item = Item.GetItem( sItemID );
			int nCurAmountPiece = jAccountInfo.GetCurAmount( JClass.EMoneyType.eItemPiece, sItemID );
			int nPieceToCount = Mathf.CeilToInt((float)(nCurAmountPiece / item.m_nCompReqPieceCnt));

			nCurAmount += nPieceToCount;
		}
		if( nCurAmount < nNeedItemCnt){
			return false;
		}

		return true;
	}

	// 전투중 타이틀 표시 가능 여부
	public static bool CheckBattleTitle()
	{
		bool bRet = PageBattleTitle.obj != null;
		// The battle title shows only while its page exists. In the HeltantDef world it also needs
		// wave_idx of 1 or less.
		if( bRet && World.single != null && World.single.m_eWorldType == World.Type.HeltantDef && World.single.wave_idx > 1 )
			bRet = false;
		
		return bRet;
	}

	public static bool CheckCategoryComplete( int categoryIndex )
	{
		// True when the open achievement tab lists a completed achievement whose category string
		// equals the category at categoryIndex. It is false on other tabs, with the page closed,
		// or for a negative index.
		if( categoryIndex < 0 )
			return false;

		bool bComplete = false;

		if( PageQuestList.obj && PageQuestList.obj.CurQuestType == EQuestTypeList.eAchievementList )
		{
			List<JClass.JAchieveInfo> list = PageQuestList.obj.ListJAchieveInfo;
			for( int i = 0; i < list.Count; ++i )
			{
				JDict.JDictAchieveInfo info = Achieve.GetAchieveInfo( list[i].m_sAchieveID );
				if( Achieve.m_listCategory[categoryIndex] == info.m_strCategory && list[i].m_bComplete == true )
				{
					bComplete = true;
					break;
				}
			}
		}

		return bComplete;
	}

	public static bool CheckEquipItemSmeltCompare( Dictionary<byte, JClass.JEquipmentInfo> curInfo, Dictionary<byte, JClass.JEquipmentInfo> upgInfo )
	{
		//아이템 스멜팅 변화 체크, 스멜팅 변화가 있으면 false
		bool bResult = true;
		// Expects both dictionaries to hold the keys 0..curInfo.Count-1, since each index is read
		// with the indexer, which throws on a missing key.
		for( byte i = 0; i < curInfo.Count; i++ )
		{
			// Any difference in smelting step or grade at any slot makes the result false.
			if( curInfo[i].m_bySmeltingStep != upgInfo[i].m_bySmeltingStep ||
			   curInfo[i].m_bySmeltingGrade != upgInfo[i].m_bySmeltingGrade )
			{
				bResult = false;
			}
		}
		return bResult;
	}



	#region MANAGER

	/// <summary>
	/// None of these properties caches. Each access dereferences DictMgrUnity.single, so the
	/// manager must exist before any table is read.
	/// </summary>
	public static DictMgrCommon				Dict            { get { return DictMgrUnity.single.Parent;         	} }
	public static DictMgrUnity				DictUnity       { get { return DictMgrUnity.single;         		} }
	public static DictStatic				Statics         { get { return DictMgrUnity.single.InfoStatics;     }}
	public static DictAccount 				Account 		{ get { return DictMgrUnity.single.InfoAccount;		}}
	public static DictSkill 				Skill 			{ get { return DictMgrUnity.single.InfoSkill;		}}
	public static DictUnit 					Unit 			{ get { return DictMgrUnity.single.InfoUnit;		}}
	public static DictDungeon				Dungeon 		{ get { return DictMgrUnity.single.InfoDungeon;		}}
	public static DictRandomBox 			RandomBox 		{ get { return DictMgrUnity.single.InfoRandomBox;	}}
	public static DictGroupBox 				GroupBox 		{ get { return DictMgrUnity.single.InfoGroupBox;	}}
	public static DictLabyrinth 			Labyrinth 		{ get { return DictMgrUnity.single.InfoLabyrinth;	}}
	public static DictItem 					Item 			{ get { return DictMgrUnity.single.InfoItem;		}}
	public static DictConsumeItem 			ConsumeItem 	{ get { return DictMgrUnity.single.InfoConsumeItem;}}
	public static DictReward 				Reward 			{ get { return DictMgrUnity.single.InfoReward;		}}
	public static DictGuild 				Guild 			{ get { return DictMgrUnity.single.InfoGuild;		}}
	public static DictAbyss 				Abyss 			{ get { return DictMgrUnity.single.InfoAbyss;		}}
	public static DictMine 					Mine 			{ get { return DictMgrUnity.single.InfoMine;		}}
	public static DictMagicEffect 			MagicEff 		{ get { return DictMgrUnity.single.InfoMagicEff;	}}
	public static DictQuest					Quest 			{ get { return DictMgrUnity.single.InfoQuest;		}} 
	public static DictAttend 				Attend 			{ get { return DictMgrUnity.single.InfoAttend;		}}
	public static DictShop		 			Shop 			{ get { return DictMgrUnity.single.InfoShop;		}}
	public static DictVIP 					VIP 			{ get { return DictMgrUnity.single.InfoVIP;			}}
	public static DictTalkBox				TalkBox 		{ get { return DictMgrUnity.single.InfoTalkBox;		}}
	public static DictHelp					Help 			{ get { return DictMgrUnity.single.InfoHelp;		}}
	public static DictCharge				Charge 			{ get { return DictMgrUnity.single.InfoCharge;		}}
	public static DictGoogleService			GoogleService	{ get { return DictMgrUnity.single.InfoGoogleService;}}
	public static DictRaid					Raid			{ get { return DictMgrUnity.single.InfoRaid;		}}
	public static DictTraining 				Training 		{ get { return DictMgrUnity.single.InfoTraining;	}}
	public static DictTranscend				Transcend 		{ get { return DictMgrUnity.single.InfoTranscend;	}}
	public static DictCostume				Costume			{ get { return DictMgrUnity.single.InfoCostume;		}}
	public static DictTower					Tower			{ get { return DictMgrUnity.single.InfoTower;		}}
	public static DictLuckyEvent			LuckyEvent		{ get { return DictMgrUnity.single.InfoLuckyEvent;	}}
	public static DictRelationShip 			RelationShip	{ get { return DictMgrUnity.single.InfoRelationShip;}}
	public static DictLettiArena			LettiArena		{ get { return DictMgrUnity.single.InfoLettiArena;	}}
	public static DictSpirit			    Spirit		    { get { return DictMgrUnity.single.InfoSpirit;	    }}
	public static DictAchieve			    Achieve		    { get { return DictMgrUnity.single.InfoAchieve;	    }}
	public static DictHeltantDef			HeltantDef		{ get { return DictMgrUnity.single.InfoHeltantDef;	}}
	public static DictRanking				Ranking			{ get { return DictMgrUnity.single.InfoRanking;		}}
	public static DictEternityForest		EternityForest	{ get { return DictMgrUnity.single.InfoEternityForest;}}
	public static DictMaking				Making			{ get { return DictMgrUnity.single.InfoMaking;		}}
	public static DictTodayHeroBuff 		TodayHeroBuff 	{ get { return DictMgrUnity.single.InfoTodayHeroBuff; }}

	#endregion
	
	#region UTIL

	public static Int16 GetBossID( Int16 sDungeonID )
	{
		// Returns -1 when the dungeon has no monster group (id 0 or less) or the group has no
		// boss. Otherwise it returns the boss unit's id.
		Int16 sGroupID = Dungeon.GetMonsterGroup( sDungeonID );
		if( sGroupID <= 0 )
			return -1;
		
		// get heled boss object
		DictUnitInfo pBossInfo = Unit.GetBossMonInfo( sGroupID );
		if( pBossInfo == null )
			return -1;

		return ( Int16 )pBossInfo.m_sUnitID;
	}
	
	public static string GetAbilityName( Int16 sEffectIdx )
	{
		if ( sEffectIdx <= 0) return string.Empty;

		string res = string.Empty;

		// The effect index is cast straight to AbilityType. Indexes 0 or below return string.Empty
		// before any lookup is made.
		AbilityType type = (AbilityType)sEffectIdx;
		switch( type )
		{
		case AbilityType.MaxHP: res = "UI0153"; break;
		case AbilityType.Attack: res = "UI0154"; break;
		case AbilityType.PhysicDefence: res = "UI0155"; break;
		case AbilityType.MagicDefence: res = "UI0156"; break;
		case AbilityType.Critical: res = "UI0157"; break;
		case AbilityType.Dodge: res = "UI0158"; break;
		case AbilityType.Hit: res = "UI0159"; break;
		}

		return STR.Get( res );
	}

	public static string GetBaseStatName( BaseStatType eType )
	{
		string type = string.Empty;
		
		switch( eType )
		{
		case BaseStatType.STR:	type = "UI0506";	break;
		case BaseStatType.DEX:	type = "UI0507";	break;
		case BaseStatType.WIS:	type = "UI0508";	break;
		case BaseStatType.DUR:	type = "UI0509";	break;
		}

		return STR.Get( type );
	}

	private static string _get_effectelt_str( JDictMagicEffectElt eltInfo, byte lv, byte grade, int durSec, bool isLbyEff, bool isFieldEff, bool showAddVal, float fValRatio = 1f ) 
	{
		// Both values are scaled by fValRatio: value is taken at the given grade, and base_value
		// at grade 1. They are passed to EffectStr together with the display flags.
		float value = eltInfo.GetLvValue(lv, grade) * fValRatio;
		float base_value = eltInfo.GetLvValue(lv, 1) * fValRatio;
		return EffectStr(eltInfo.m_byType, value, base_value, eltInfo.m_strDesc, lv, durSec, isLbyEff, isFieldEff, showAddVal);
	}

	public static string GetMagicEffectStr( Int16 id, float ratio = 1f, bool showDecimalPoint = false )
	{
		string str = string.Empty;
		JDictMagicEffectInfo effInfo = MagicEff.GetEffect( id );
		// Joins the text of every element of the effect with single spaces. Each element gets its
		// value times ratio as both value and base, with level 0, duration 0 and all display flags
		// off.
		foreach( JDictMagicEffectElt elt in effInfo.m_listElt ) 
		{
			if( str != string.Empty ) str += " ";
			str += EffectStr(elt.m_byType, elt.m_fValue*ratio, elt.m_fValue*ratio, elt.m_strDesc, 0, 0, false, false, false, showDecimalPoint);
		}
		return str;
	}
	#endregion

	#region account
	/// <summary>
	/// Starts as an empty instance, so the methods here can read it before anything else assigns
	/// it.
	/// </summary>
	public static JClass.JAccountInfo		jAccountInfo		= new JClass.JAccountInfo();
	public static JClass.JGuildMyInfo		myGuild				= new JClass.JGuildMyInfo();

	/// <summary>
	/// Both are recomputed from the experience on each read. maxGogi is looked up for the level
	/// that accountLv gives.
	/// </summary>
	public static short accountLv { get { return (short)Account.GetAccountLv( jAccountInfo.m_nExp ); } }
	public static short maxGogi { get { return Account.GetMaxGogi( (byte)accountLv ); } }

	public static float GetAccountExpRatio( int nExp )
	{
		int nCurExp, nNeedExp;
		return GetAccountExpRatio( nExp, out nCurExp, out nNeedExp );
	}

	/// <summary>
	/// Progress through the account level that nExp falls in: nCurExp gained in the level of
	/// nNeedExp it takes; 1 at the top level.
	/// </summary>
	public static float GetAccountExpRatio( int nExp, out int nCurExp, out int nNeedExp )
	{
		int lv = Account.GetAccountLv( nExp );
		// Example: if level 3 spans the cumulative thresholds 300 to 600, then nExp 450 gives
		// nCurExp 150, nNeedExp 300 and a ratio of 0.5.
		int nMin = ( lv > 1 ) ? Account.GetAccountMaxExp( (byte)( lv - 1 ) ) : 0;
		nCurExp = nExp - nMin;
		nNeedExp = Account.GetAccountMaxExp( (byte)lv ) - nMin;
		return ( nNeedExp > 0 ) ? Mathf.Clamp01( (float)nCurExp / nNeedExp ) : 1f;
	}

	/// <summary>
	/// Progress of a unit through its level (see DictUnit.GetUnitLv).
	/// </summary>
	public static float GetUnitExpRatio( int nExp )
	{
		int lv = Unit.GetUnitLv( nExp );
		// Unlike the account version there is no level-1 guard, so at level 1 this asks
		// GetUnitMaxExp for level 0.
		int nMin = Unit.GetUnitMaxExp( lv - 1 );
		int nNeed = Unit.GetUnitMaxExp( lv ) - nMin;
		return ( nNeed > 0 ) ? Mathf.Clamp01( (float)( nExp - nMin ) / nNeed ) : 1f;
	}

	public static bool IsExistGuild()
	{
		// A guild UID of -1 means the account has no guild.
		return myGuild.guildUID != -1;
	}

	public static int GetConsumeItemCnt( EConsumeItemType eType, short sConsumeItemID = -1 )
	{
		// All consume items of the kind, or the one item when an id is given.
		int nCount = 0;
		foreach( JClass.JConsumeItemInfo item in jAccountInfo.m_dictComsumeItem.Values )
		{
			if( sConsumeItemID != -1 && item.m_sConsumeItemID != sConsumeItemID )
				continue;
			JDictConsumeItemInfo dict = ConsumeItem.GetConsumeItem( item.m_sConsumeItemID );
			// Items without a table row never count. When an id is given, that item must also be
			// of eType to be counted.
			if( dict != null && dict.m_byType == (byte)eType )
				nCount += item.m_nConsumeItemCnt;
		}
		return nCount;
	}
	#endregion

	#region units and spirits
	/// <summary>
	/// An owned unit by UID; with enable_helper also the helper units lent for this battle
	/// (a friend's, or one hired in the tower today).
	/// </summary>
	public static JClass.JUnitInfo GetUnitInfo( long uid, bool enable_helper = false )
	{
		JClass.JUnitInfo info;
		if( jAccountInfo.m_dictUnit.TryGetValue( uid, out info ) )
			return info;
		// The search order is owned units, then jHelperUnit, then dictHelperUnit, then the tower
		// page's helper lookup. The first match wins.
		if( enable_helper )
		{
			if( jHelperUnit != null && jHelperUnit.m_nUnitUID == uid )
				return jHelperUnit;
			foreach( JClass.JHelperUnitInfo helper in dictHelperUnit.Values )
				if( helper.m_nUnitUID == uid )
					return helper;
			// Returns whatever the tower page's lookup gives, which may be null.
			return PageTower.GetHelperUnitHPInfo( uid );
		}
		return null;
	}

	public static JClass.JUnitInfo GetUnitInfoByID( short sUnitID )
	{
		// A linear search by table id that returns the first owned unit matching it.
		foreach( JClass.JUnitInfo info in jAccountInfo.m_dictUnit.Values )
			if( (short)info.m_sUnitID == sUnitID )
				return info;
		return null;
	}

	public static long GetUnitUID( short sUnitID )
	{
		JClass.JUnitInfo info = GetUnitInfoByID( sUnitID );
		// Returns -1 when the account owns no unit with that id.
		return ( info != null ) ? info.m_nUnitUID : -1;
	}

	/// <summary>
	/// The owned units; removeUpperJoker leaves out the epic heroes, which the upper joker piece
	/// does not serve.
	/// </summary>
	public static List<JClass.JUnitInfo> GetUnitList( bool removeUpperJoker )
	{
		List<JClass.JUnitInfo> list = new List<JClass.JUnitInfo>();
		foreach( JClass.JUnitInfo info in jAccountInfo.m_dictUnit.Values )
		{
			// Units with no table row are kept even when removeUpperJoker is set.
			DictUnitInfo dict = Unit.Get( (short)info.m_sUnitID );
			if( removeUpperJoker && dict != null && dict.isEpicHero )
				continue;
			list.Add( info );
		}
		return list;
	}

	/// <summary>
	/// Unit pieces needed to go from grade byGrade to the next one (0 past the last grade).
	/// </summary>
	public static int GetUnitPieceCount_Max( byte byGrade )
	{
		// Example: byGrade 2 reads the row for grade 3, and a missing row gives 0.
		JDictUnitGrade grade = Unit.GetUnitGrade( (byte)( byGrade + 1 ) );
		return ( grade != null ) ? grade.m_nReqPieceCnt : 0;
	}

	public static JClass.JSpiritInfo GetSpiritInfo( long uid )
	{
		JClass.JSpiritInfo info;
		// A missing uid leaves info at its default of null, so null is returned.
		jAccountInfo.m_dictSpirit.TryGetValue( uid, out info );
		return info;
	}

	public static JClass.JSpiritInfo GetSpiritInfoByID( short sSpiritID )
	{
		foreach( JClass.JSpiritInfo info in jAccountInfo.m_dictSpirit.Values )
			if( (short)info.m_sSpiritID == sSpiritID )
				return info;
		return null;
	}

	public static JClass.JSpiritStoneInfo GetSpiritStoneInfoByID( short sSpiritStoneID )
	{
		// A linear search of the stone stacks by stone id, which the spirit checkers pass as the
		// spirit id.
		foreach( JClass.JSpiritStoneInfo info in jAccountInfo.m_dictSpiritStone.Values )
			if( info.m_sSpiritStoneID == sSpiritStoneID )
				return info;
		return null;
	}

	// Unit slots 4 and 5 of a party open at these account levels; spirit slots by index.
	public const int FIRST_OPEN_SLOT_LV = 10;
	public const int SECOND_OPEN_SLOT_LV = 20;
	public static readonly int[] SPIRIT_SLOT_OPEN_LV = { 1, 10, 20, 30 };
	#endregion

	#region contents on/off
	/// <summary>
	/// Server switches keyed by the content id byte, filled by SetContentOnOff.
	/// </summary>
	static Dictionary<byte, bool> dictContentsOnOff = new Dictionary<byte, bool>();

	public static void SetContentOnOff( List<JClass.JContentsOnOffInfo> listInfo )
	{
		// Cleared first, so each call replaces the whole set and ids left out revert to on. A
		// repeated id in listInfo keeps its last value.
		dictContentsOnOff.Clear();
		foreach( JClass.JContentsOnOffInfo info in listInfo )
			dictContentsOnOff[info.m_byContentsID] = info.m_bIsContentsOn;
	}

	/// <summary>
	/// A content the server did not switch is on.
	/// </summary>
	public static bool IsOnContent( JClass.ELimitContentType eType )
	{
		bool on;
		// Example: an id missing from the dictionary gives true, and one stored as false gives
		// false.
		return !dictContentsOnOff.TryGetValue( (byte)eType, out on ) || on;
	}

	public static bool IsOnContentByContentType( JClass.EContentType eType )
	{
		// Content types without a case are on. eRandomBox follows the dimension switch.
		switch( eType )
		{
		case JClass.EContentType.eAdventure:		return IsOnContent( JClass.ELimitContentType.eAdventure_General );
		case JClass.EContentType.eRaid:				return IsOnContent( JClass.ELimitContentType.eBossRaid_General );
		case JClass.EContentType.eWorldRaid:		return IsOnContent( JClass.ELimitContentType.eBossRaid_World );
		case JClass.EContentType.eGuildRaid:		return IsOnContent( JClass.ELimitContentType.eGuildRaid );
		case JClass.EContentType.eArena:			return IsOnContent( JClass.ELimitContentType.eArena );
		case JClass.EContentType.eLenus:			return IsOnContent( JClass.ELimitContentType.eLenus );
		case JClass.EContentType.eGuild:			return IsOnContent( JClass.ELimitContentType.eGuild );
		case JClass.EContentType.eMine:				return IsOnContent( JClass.ELimitContentType.eMine );
		case JClass.EContentType.eTower:			return IsOnContent( JClass.ELimitContentType.eTower );
		case JClass.EContentType.eHeltantDef:		return IsOnContent( JClass.ELimitContentType.eHeltantDef );
		case JClass.EContentType.eEternityForest:	return IsOnContent( JClass.ELimitContentType.eEternityForest );
		case JClass.EContentType.eRandomBox:		return IsOnContent( JClass.ELimitContentType.eDimention );
		}
		return true;
	}

	/// <summary>
	/// A shop is on with the content it belongs to (the same pairing as GetRequireShopLevel).
	/// </summary>
	public static bool IsOnContentByShopType( EShopType eType )
	{
		// Shops without a case, such as the normal shop, black market, labyrinth, abyss and rest
		// shops, are on.
		switch( eType )
		{
		case EShopType.eShopLenus:			return IsOnContentByContentType( JClass.EContentType.eLenus );
		case EShopType.eShopGuild:
		case EShopType.eShopGuildWar:		return IsOnContentByContentType( JClass.EContentType.eGuild );
		case EShopType.eShopArena:			return IsOnContentByContentType( JClass.EContentType.eArena );
		case EShopType.eShopLetti:			return IsOnContentByContentType( JClass.EContentType.eLettiArena );
		case EShopType.eShopHeltantDef:		return IsOnContentByContentType( JClass.EContentType.eHeltantDef );
		case EShopType.eShopEternityForest:	return IsOnContentByContentType( JClass.EContentType.eEternityForest );
		}
		return true;
	}

	/// <summary>
	/// Account level a content opens at (1 = from the start).
	/// </summary>
	public static int GetContentLevel( JClass.EContentType eType )
	{
		// eShop has no case, so the normal shop and black market open at level 1 in
		// GetRequireShopLevel.
		switch( eType )
		{
		case JClass.EContentType.eAbyss:			return Statics.m_byReqLevel_Abyss;
		case JClass.EContentType.eRaid:				return Statics.m_byReqLevel_Raid;
		case JClass.EContentType.eGuildRaid:		return Statics.m_byReqLevel_GuildRaid;
		case JClass.EContentType.eWorldRaid:		return Statics.m_byReqLevel_WorldRaid;
		case JClass.EContentType.eArena:			return Statics.m_byReqLevel_Arena;
		case JClass.EContentType.eLenus:			return Statics.m_byReqLevel_Lenus;
		case JClass.EContentType.eLettiArena:		return Statics.m_byReqLevel_Letti;
		case JClass.EContentType.eGreatMaze:		return Statics.m_byReqLevel_Labirynth;
		case JClass.EContentType.eGuild:			return Statics.m_byReqLevel_Guild;
		case JClass.EContentType.eMine:				return Statics.m_byReqLevel_DwarvenMine;
		case JClass.EContentType.eTower:			return Statics.m_byReqLevel_Tower;
		case JClass.EContentType.eHeltantDef:		return Statics.m_byReqLevel_HeltantDef;
		case JClass.EContentType.eEternityForest:	return Statics.m_byReqLevel_EternityForest;
		}
		return 1;
	}

	// The unlock show of a content building plays once per device.
	public static bool ContentsUnlocked( JClass.EContentType eType )
	{
		// The key is built from the enum name, for example content_unlocked_eArena. The default 0
		// means the unlock has not been shown on this device yet.
		return PlayerPrefs.GetInt( "content_unlocked_" + eType.ToString(), 0 ) != 0;
	}

	public static void UnlockComplete( JClass.EContentType eType )
	{
		PlayerPrefs.SetInt( "content_unlocked_" + eType.ToString(), 1 );
	}
	#endregion

	#region shop and VIP purchases
	/// <summary>
	/// The refresh purchase that refreshes a shop's list.
	/// </summary>
	public static ERefreshBuyType GetVIPRefreshType( EShopType eType )
	{
		// A shop type without a case maps to eNone.
		switch( eType )
		{
		case EShopType.eShop:				return ERefreshBuyType.eBuyNormalShopCnt;
		case EShopType.eShopLenus:			return ERefreshBuyType.eBuyLenusShopCnt;
		case EShopType.eShopLabyrinth:		return ERefreshBuyType.eBuyLabyrinthShopCnt;
		case EShopType.eShopGuild:			return ERefreshBuyType.eBuyGuildShopCnt;
		case EShopType.eShopAbyss:			return ERefreshBuyType.eBuyAbyssShopCnt;
		case EShopType.eShopArena:			return ERefreshBuyType.eBuyArenaShopCnt;
		case EShopType.eShopRest:			return ERefreshBuyType.eBuyRestShopCnt;
		case EShopType.eShopBlackMarket:	return ERefreshBuyType.eBuyBlackMarketShopCnt;
		case EShopType.eShopGuildWar:		return ERefreshBuyType.eBuyGuildWarShopCnt;
		case EShopType.eShopLetti:			return ERefreshBuyType.eBuyLettiShopCnt;
		case EShopType.eShopHeltantDef:		return ERefreshBuyType.eBuyHeltantDefShopCnt;
		case EShopType.eShopEternityForest:	return ERefreshBuyType.eBuyEternityForestShopCnt;
		}
		return ERefreshBuyType.eNone;
	}

	public static byte GetShopRefreshCount( EShopType eType )
	{
		// The count is narrowed to byte for the shop callers.
		return (byte)GetVIPRefreshCount( GetVIPRefreshType( eType ) );
	}

	public static void SetShopRefreshCount( byte byShopType, byte byCount )
	{
		// Passes 0 remaining entries, since shop refresh kinds never reach the limited-dungeon
		// branch.
		SetVIPRefreshCount( GetVIPRefreshType( (EShopType)byShopType ), byCount, 0 );
	}

	// Shop lists are refreshed with cubic.
	public static JClass.EMoneyType GetShopRefreshMoneyType( EShopType eType )
	{
		// eType is not read, so every shop refresh is priced in cubic.
		return JClass.EMoneyType.eCubic;
	}

	public static int GetShopRefreshPrice( EShopType eType )
	{
		return GetVIPRefreshPrice( GetVIPRefreshType( eType ) );
	}

	// purchases of the kinds the account does not keep (the towers, raids and the like)
	static Dictionary<ERefreshBuyType, byte> dictVIPRefreshCount = new Dictionary<ERefreshBuyType, byte>();

	/// <summary>
	/// How many refresh purchases of the kind were made today; the limited dungeons count per
	/// dungeon (the selected one).
	/// </summary>
	public static int GetVIPRefreshCount( ERefreshBuyType eType )
	{
		// Kinds kept on the account object are read from its fields. Limited dungeons are read
		// from the record of curSelectedDunID, and every other kind from dictVIPRefreshCount.
		switch( eType )
		{
		case ERefreshBuyType.eBuyGogiCnt:				return jAccountInfo.m_byBuyGogiCnt;
		case ERefreshBuyType.eBuyGoldCnt:				return jAccountInfo.m_byBuyGoldCnt;
		case ERefreshBuyType.eBuyLenusPlayCnt:			return jAccountInfo.m_byBuyLenusPlayCnt;
		case ERefreshBuyType.eBuyArenaPlayCnt:			return jAccountInfo.m_byBuyArenaPlayCnt;
		case ERefreshBuyType.eBuySkillPointCnt:			return jAccountInfo.m_byBuySkillPointCnt;
		case ERefreshBuyType.eBuyNormalShopCnt:			return jAccountInfo.m_byBuyNormalShopCnt;
		case ERefreshBuyType.eBuyLenusShopCnt:			return jAccountInfo.m_byBuyLenusShopCnt;
		case ERefreshBuyType.eBuyLabyrinthShopCnt:		return jAccountInfo.m_byBuyLabyrinthShopCnt;
		case ERefreshBuyType.eBuyGuildShopCnt:			return jAccountInfo.m_byBuyGuildShopCnt;
		case ERefreshBuyType.eBuyAbyssShopCnt:			return jAccountInfo.m_byBuyAbyssShopCnt;
		case ERefreshBuyType.eBuyArenaShopCnt:			return jAccountInfo.m_byBuyArenaShopCnt;
		case ERefreshBuyType.eBuyRestShopCnt:			return jAccountInfo.m_byBuyRestShopCnt;
		case ERefreshBuyType.eBuyBlackMarketShopCnt:	return jAccountInfo.m_byBuyBlackmarketShopCnt;
		case ERefreshBuyType.eBuyGuildWarShopCnt:		return jAccountInfo.m_byBuyGuildWarShopCnt;
		case ERefreshBuyType.eBuyRaidPlayCnt:			return jAccountInfo.m_byBuyRaidPlayCnt;
		case ERefreshBuyType.eBuyLettiShopCnt:			return jAccountInfo.m_byBuyLettiShopCnt;
		case ERefreshBuyType.eBuyHeltantDefShopCnt:		return jAccountInfo.m_byBuyHeltantDefShopCnt;
		case ERefreshBuyType.eBuyEternityForestShopCnt:	return jAccountInfo.m_byBuyEternityForestShopCnt;
		case ERefreshBuyType.eBuyEliteDunCnt:
		case ERefreshBuyType.eBuyHellDunCnt:
			{
				// create is false, so a dungeon with no record reads 0 and no record is added.
				JClass.JDunLimitInfo info = _get_dun_limit_info( JTypes.GetDunType( eType ), curSelectedDunID, false );
				return ( info != null ) ? info.m_byInitCount : 0;
			}
		}
		byte cnt;
		// A kind never stored leaves cnt at 0.
		dictVIPRefreshCount.TryGetValue( eType, out cnt );
		return cnt;
	}

	/// <summary>
	/// Stores the purchase count the server reports; a limited dungeon also gets its remaining
	/// entries (sRemainCnt).
	/// </summary>
	public static void SetVIPRefreshCount( ERefreshBuyType eType, byte byCount, short sRemainCnt )
	{
		// The same three-way split as GetVIPRefreshCount, so any kind written here is read back
		// from the same place.
		switch( eType )
		{
		case ERefreshBuyType.eBuyGogiCnt:				jAccountInfo.m_byBuyGogiCnt = byCount; return;
		case ERefreshBuyType.eBuyGoldCnt:				jAccountInfo.m_byBuyGoldCnt = byCount; return;
		case ERefreshBuyType.eBuyLenusPlayCnt:			jAccountInfo.m_byBuyLenusPlayCnt = byCount; return;
		case ERefreshBuyType.eBuyArenaPlayCnt:			jAccountInfo.m_byBuyArenaPlayCnt = byCount; return;
		case ERefreshBuyType.eBuySkillPointCnt:			jAccountInfo.m_byBuySkillPointCnt = byCount; return;
		case ERefreshBuyType.eBuyNormalShopCnt:			jAccountInfo.m_byBuyNormalShopCnt = byCount; return;
		case ERefreshBuyType.eBuyLenusShopCnt:			jAccountInfo.m_byBuyLenusShopCnt = byCount; return;
		case ERefreshBuyType.eBuyLabyrinthShopCnt:		jAccountInfo.m_byBuyLabyrinthShopCnt = byCount; return;
		case ERefreshBuyType.eBuyGuildShopCnt:			jAccountInfo.m_byBuyGuildShopCnt = byCount; return;
		case ERefreshBuyType.eBuyAbyssShopCnt:			jAccountInfo.m_byBuyAbyssShopCnt = byCount; return;
		case ERefreshBuyType.eBuyArenaShopCnt:			jAccountInfo.m_byBuyArenaShopCnt = byCount; return;
		case ERefreshBuyType.eBuyRestShopCnt:			jAccountInfo.m_byBuyRestShopCnt = byCount; return;
		case ERefreshBuyType.eBuyBlackMarketShopCnt:	jAccountInfo.m_byBuyBlackmarketShopCnt = byCount; return;
		case ERefreshBuyType.eBuyGuildWarShopCnt:		jAccountInfo.m_byBuyGuildWarShopCnt = byCount; return;
		case ERefreshBuyType.eBuyRaidPlayCnt:			jAccountInfo.m_byBuyRaidPlayCnt = byCount; return;
		case ERefreshBuyType.eBuyLettiShopCnt:			jAccountInfo.m_byBuyLettiShopCnt = byCount; return;
		case ERefreshBuyType.eBuyHeltantDefShopCnt:		jAccountInfo.m_byBuyHeltantDefShopCnt = byCount; return;
		case ERefreshBuyType.eBuyEternityForestShopCnt:	jAccountInfo.m_byBuyEternityForestShopCnt = byCount; return;
		case ERefreshBuyType.eBuyEliteDunCnt:
		case ERefreshBuyType.eBuyHellDunCnt:
			{
				// create is true, so the first purchase for a dungeon makes its record, starting
				// from the daily maximum of entries.
				JClass.JDunLimitInfo info = _get_dun_limit_info( JTypes.GetDunType( eType ), curSelectedDunID, true );
				if( info != null )
					info.m_byInitCount = byCount;
			}
			return;
		}
		// The indexer adds or overwrites, so the latest count the server reports wins.
		dictVIPRefreshCount[eType] = byCount;
	}

	/// <summary>
	/// Purchases of the kind that the current VIP step allows a day.
	/// </summary>
	public static byte GetVIPCount( ERefreshBuyType eType )
	{
		JDictVIPInfo info = VIP.GetVIPInfo( jAccountInfo.m_byVIPStep );
		// With no row for the current VIP step, no purchase is allowed.
		return ( info != null ) ? info.GetBuyCount( eType ) : (byte)0;
	}

	/// <summary>
	/// The lowest VIP step that allows the purchase at all (0 when none does).
	/// </summary>
	public static int GetLeastVIP( ERefreshBuyType eType )
	{
		// Starts at -1 as the none-found marker. Example: if steps 3 and 5 allow the purchase, the
		// result is 3, and if none allows it, Max turns -1 into 0.
		int least = -1;
		foreach( JDictVIPInfo info in VIP.m_dictVIPStepInfo.Values )
			if( info.GetBuyCount( eType ) > 0 && ( least == -1 || info.m_byVIPStep < least ) )
				least = info.m_byVIPStep;
		return Mathf.Max( 0, least );
	}

	/// <summary>
	/// True while the current VIP step allows one more purchase; nCurCount -1 = today's count.
	/// </summary>
	public static bool CheckCountVIPRefresh( ERefreshBuyType eType, int nCurCount = -1 )
	{
		// Example: with 3 allowed a day, count 2 gives true and count 3 gives false.
		if( nCurCount < 0 )
			nCurCount = GetVIPRefreshCount( eType );
		return nCurCount < GetVIPCount( eType );
	}

	/// <summary>
	/// False once today's purchases reach what even the top VIP step allows.
	/// </summary>
	public static bool CheckCountMaxVIPRefresh( ERefreshBuyType eType )
	{
		JDictVIPInfo top = VIP.GetVIPInfo( VIP.GetMaxVIPLevel() );
		// Compares today's count with the top step's allowance. With no top row, it is false.
		return top != null && GetVIPRefreshCount( eType ) < top.GetBuyCount( eType );
	}

	/// <summary>
	/// Cubic for the next purchase of the kind after nCurCount (-1 = today's count).
	/// </summary>
	public static int GetVIPRefreshPrice( ERefreshBuyType eType, int nCurCount = -1 )
	{
		if( nCurCount < 0 )
			nCurCount = GetVIPRefreshCount( eType );
		// The kind is cast to byte as the table key, together with the count so far.
		return VIP.GetVIPRefreshPrice( (byte)eType, (byte)nCurCount );
	}

	public static bool AlreadyVIPProductBuy( byte byVIPStep )
	{
		bool bought;
		// A step missing from the dictionary counts as not bought.
		return jAccountInfo.m_dictVIPProductBuyInfo.TryGetValue( byVIPStep, out bought ) && bought;
	}

	// The abyss gold reward of the VIP step (1 = no bonus).
	public static float fVIPAbyssRewardRate
	{
		get
		{
			JDictVIPInfo info = VIP.GetVIPInfo( jAccountInfo.m_byVIPStep );
			// Multiplier from the current VIP row, or 1 without one.
			return ( info != null ) ? info.m_fAbyssRewardRate : 1f;
		}
	}

	// Ten sweeps at once need the VIP step from byVIPForTenSweep.
	public const short normalSweepVal = 10;

	public static byte byVIPForTenSweep
	{
		get
		{
			// Starts from the top step and lowers it to the smallest step that has m_bTenSweep.
			// Example: with steps 4 and 6 flagged, the result is 4. With none flagged, the top
			// step is returned.
			byte step = VIP.GetMaxVIPLevel();
			foreach( JDictVIPInfo info in VIP.m_dictVIPStepInfo.Values )
				if( info.m_bTenSweep && info.m_byVIPStep < step )
					step = info.m_byVIPStep;
			return step;
		}
	}

	public static bool CanDunTenSweep()
	{
		// Reads the flag of the account's own VIP step, and is false when that step has no row.
		JDictVIPInfo info = VIP.GetVIPInfo( jAccountInfo.m_byVIPStep );
		return info != null && info.m_bTenSweep;
	}
	#endregion

	#region achievements
	/// <summary>
	/// The chapter id is appended to this prefix, for example chapter 3 makes the prefix followed
	/// by 3.
	/// </summary>
	public const string ACHIEVE_STORY_CHAPTER_SAVE_KEY = "achieve_story_chapter_save_key_";

	public static bool GetAchieveTypeComplete( Int16 sAchieveType )
	{
		bool complete;
		// A type never recorded counts as incomplete.
		return jAccountInfo.m_dictAchieveTypeCom.TryGetValue( sAchieveType, out complete ) && complete;
	}

	public static void SetAchieveTypeComplete( Int16 sAchieveType )
	{
		// The indexer adds or overwrites, so marking the same type again changes nothing.
		jAccountInfo.m_dictAchieveTypeCom[sAchieveType] = true;
	}
	#endregion

	// Product types of the charge table (m_byProductType).
	public enum CHARGE_TYPE
	{
		/// <summary>
		/// Compared against the byte m_byProductType of the charge table in CheckChargeCubicFinish.
		/// </summary>
		NORMAL = 0,
		GROWTH_PACK = 1,
		PACK = 2,
	}

	#region dungeons
	// The entry record of a limited (elite, hell) dungeon; with create, a missing one is made.
	static JClass.JDunLimitInfo _get_dun_limit_info( EDunType eType, Int16 sDunID, bool create )
	{
		// Only elite and hell have limit records. Any other kind returns null.
		Dictionary<Int16, JClass.JDunLimitInfo> dict = null;
		if( eType == EDunType.eDunElite )		dict = jAccountInfo.m_dicEliteList;
		else if( eType == EDunType.eDunHell )	dict = jAccountInfo.m_dicHellList;
		if( dict == null )
			return null;
		JClass.JDunLimitInfo info;
		// Without create, a missing record leaves info null. With create, a new record starts with
		// the kind's full daily entry count.
		if( !dict.TryGetValue( sDunID, out info ) && create )
		{
			info = new JClass.JDunLimitInfo();
			info.m_sDunID = sDunID;
			info.m_sRemainClearCount = (Int16)GetDunClearCountMax( eType );
			dict.Add( sDunID, info );
		}
		return info;
	}

	static int GetDunClearCountMax( EDunType eType )
	{
		// -1 marks the kinds with no daily entry limit.
		if( eType == EDunType.eDunElite )		return Statics.m_sEliteClearCount;
		if( eType == EDunType.eDunHell )		return Statics.m_sHellClearCount;
		return -1;
	}

	public static byte GetDunStar( Int16 sDunID )
	{
		byte star;
		// Looks in the normal list first, then in the elite and hell records. A dungeon found
		// nowhere has 0 stars, meaning not cleared.
		if( jAccountInfo.m_dictDunList.TryGetValue( sDunID, out star ) )
			return star;
		JClass.JDunLimitInfo info;
		if( jAccountInfo.m_dicEliteList.TryGetValue( sDunID, out info ) || jAccountInfo.m_dicHellList.TryGetValue( sDunID, out info ) )
			return info.m_byStar;
		return 0;
	}

	/// <summary>
	/// The furthest dungeon of the kind that is open: the first one, in id order, not yet
	/// cleared (the last one when all are).
	/// </summary>
	public static Int16 GetCurrentDungeon( EDunType eType )
	{
		List<Int16> listDun = new List<Int16>();
		foreach( KeyValuePair<UtilSys.JShort, JDictDungeonInfo> kvp in Dungeon.m_dictDunInfo )
			if( kvp.Value.m_byDunType == (byte)eType )
				listDun.Add( kvp.Key );
		// The ids are sorted ascending. Example: ids 101, 102 and 103 with stars 3, 0 and 0 give
		// 102. All cleared gives 103, and no dungeon of the kind gives -1.
		listDun.Sort();
		for( int i = 0; i < listDun.Count; i++ )
			if( GetDunStar( listDun[i] ) == 0 )
				return listDun[i];
		return ( listDun.Count > 0 ) ? listDun[listDun.Count - 1] : (Int16)(-1);
	}

	public static bool CheckPlayableDungeon( Int16 sDunID )
	{
		JDictDungeonInfo info = null;
		// Fails both when the lookup reports failure and when it leaves info null.
		if( !Dungeon.GetDictDuneonInfo( sDunID, ref info ) || info == null )
			return false;
		// A dungeon is playable when its id is not past the current dungeon of its kind. Example:
		// with current 102, both 101 and 102 are playable and 103 is not.
		return sDunID <= GetCurrentDungeon( (EDunType)info.m_byDunType );
	}

	/// <summary>
	/// Entries left today in an elite or hell dungeon (-1 for the unlimited kinds).
	/// </summary>
	public static int GetRemainDunClearCnt( Int16 sDunID )
	{
		EDunType eType = Dungeon.GetDunType( sDunID );
		// A dungeon with no record has not been entered today, so it reports the full daily
		// maximum. Unlimited kinds give -1.
		JClass.JDunLimitInfo info = _get_dun_limit_info( eType, sDunID, false );
		if( info != null )
			return info.m_sRemainClearCount;
		return GetDunClearCountMax( eType );
	}

	/// <summary>
	/// The entries left to the selected dungeon after buying more (a negative count = the full
	/// byMax).
	/// </summary>
	public static void SetDungeonRemainCount( EDunType eType, Int16 sCount, byte byMax )
	{
		// Applies to curSelectedDunID, creating its record if needed. Example: sCount -1 with
		// byMax 5 stores 5.
		JClass.JDunLimitInfo info = _get_dun_limit_info( eType, curSelectedDunID, true );
		if( info != null )
			info.m_sRemainClearCount = ( sCount < 0 ) ? (Int16)byMax : sCount;
	}

	/// <summary>
	/// The highest normal dungeon cleared with three stars (sweeping needs them), or -1.
	/// </summary>
	public static Int16 GetMaxSweepableDun()
	{
		Int16 sMax = -1;
		// Scans the whole normal list and keeps the largest id with 3 or more stars.
		foreach( KeyValuePair<Int16, byte> pair in jAccountInfo.m_dictDunList )
			if( pair.Value >= 3 && pair.Key > sMax && Dungeon.GetDunType( pair.Key ) == EDunType.eDunNomal )
				sMax = pair.Key;
		return sMax;
	}

	/// <summary>
	/// Buying more entries to a limited dungeon: the VIP checks of the other refresh purchases,
	/// then a price box that runs "finish_buy_limit_dun_init,type,dunID".
	/// </summary>
	public static void BuyLimitDungeonInit( EDunType eDunType, Int16 sDunID )
	{
		// Checks run in this order: no allowance at the current step sends the player toward the
		// lowest step that has one, then the top step's cap reached gives UI1345, then today's
		// allowance used up sends toward VIP, and only then is the price box shown.
		ERefreshBuyType eBuyType = JTypes.GetRefreshBuyType( eDunType );
		if( GetVIPCount( eBuyType ) <= 0 )
		{
			int leastVIP = GetLeastVIP( eBuyType );
			PageMgr.AddRoadToVIP( STR.Get( "UI0547", leastVIP.ToString() ), leastVIP );
			return;
		}
		if( !CheckCountMaxVIPRefresh( eBuyType ) )
		{
			PageMgr.AddSystemMessage( "UI1345" );
			return;
		}
		if( !CheckCountVIPRefresh( eBuyType ) )
		{
			PageMgr.AddRoadToVIP( "UI1093" );
			return;
		}
		// The box shows the next price, the entries one purchase restores, and today's count
		// against the allowance, for example 1/3.
		string strCount = GetVIPRefreshCount( eBuyType ).ToString() + "/" + GetVIPCount( eBuyType ).ToString();
		PageMsgBox msg = PageMgr.AddMsgBox();
		msg.SetTitle( "UI0669" );
		msg.SetText( STR.Get( "UI0206", GetVIPRefreshPrice( eBuyType ).ToString(), GetDunClearCountMax( eDunType ).ToString(), strCount ) );
		// The dungeon type goes into the callback string as its byte value, followed by the
		// dungeon id.
		msg.SetBtnYes( "UI0003", "finish_buy_limit_dun_init," + (byte)eDunType + "," + sDunID );
		msg.SetBtnNo( "UI0118", null );
	}

	// Sweep tickets are the consume items of type 1.
	const byte SWEEP_TICKET_TYPE = 1;

	public static int GetSweepTicketCount()
	{
		// Sums every consume-item stack whose table row has the sweep ticket type.
		int nCount = 0;
		foreach( JClass.JConsumeItemInfo item in jAccountInfo.m_dictComsumeItem.Values )
		{
			JDictConsumeItemInfo dict = ConsumeItem.GetConsumeItem( item.m_sConsumeItemID );
			if( dict != null && dict.m_byType == SWEEP_TICKET_TYPE )
				nCount += item.m_nConsumeItemCnt;
		}
		return nCount;
	}

	public static void UseSweepItem( Int16 sUseCount )
	{
		// Takes tickets from the stacks in dictionary order until sUseCount is used up. Example:
		// stacks of 3 and 5 with a use of 4 become 0 and 4. If the stacks hold too few, the
		// remainder is dropped and no count goes below 0.
		int nLeft = sUseCount;
		foreach( JClass.JConsumeItemInfo item in jAccountInfo.m_dictComsumeItem.Values )
		{
			if( nLeft <= 0 )
				break;
			JDictConsumeItemInfo dict = ConsumeItem.GetConsumeItem( item.m_sConsumeItemID );
			if( dict == null || dict.m_byType != SWEEP_TICKET_TYPE )
				continue;
			int nUse = Mathf.Min( nLeft, item.m_nConsumeItemCnt );
			item.m_nConsumeItemCnt -= nUse;
			nLeft -= nUse;
		}
	}

	/// <summary>
	/// False when the dungeon's sweep reward is a consume item already held at its cap.
	/// </summary>
	public static bool CheckMaxAwakenMaterial( Int16 sDunID )
	{
		JDictDungeonInfo info = null;
		// A dungeon with no valid sweep reward, or one that cannot be found, never blocks the
		// sweep.
		if( !Dungeon.GetDictDuneonInfo( sDunID, ref info ) || info == null || info.m_sSweepRewardID <= 0 )
			return true;
		// One shared cap applies to every consume item.
		int nMax = jAccountInfo.GetMaxAmount( JClass.EMoneyType.eConsumeItem );
		return jAccountInfo.GetAmount( JClass.EMoneyType.eConsumeItem, info.m_sSweepRewardID ) < nMax;
	}

	/// <summary>
	/// True (and a message) when the rewards would push a capped kind past its cap.
	/// </summary>
	public static bool CheckMoneyMaxAmount( JClass.EMoneyType eType, Int16 sID, int nCount, bool show_msg = true )
	{
		int nMax = jAccountInfo.GetMaxAmount( eType );
		// A cap of 0 or less means the kind is uncapped.
		if( nMax <= 0 )
			return false;
		int nCur = ( eType == JClass.EMoneyType.eGogi ) ? jAccountInfo.m_sGogi : jAccountInfo.GetAmount( eType, sID );
		// Gogi is read from m_sGogi. Example: with cap 100 and 95 held, a reward of 5 passes and a
		// reward of 6 triggers the message.
		if( nCur + nCount <= nMax )
			return false;
		if( show_msg )
			PageMgr.AddSystemMessage( "UI_MAX_AMOUNT", MoneyInfo.GetTypeName( eType ) );
		return true;
	}

	public static bool CheckMoneyMaxAmount( List<JClass.JRewardInfo> listReward, bool show_msg = true )
	{
		// Stops at the first reward that would exceed its cap, so at most one message is shown.
		foreach( JClass.JRewardInfo reward in listReward )
			if( CheckMoneyMaxAmount( reward.m_eMoneyType, reward.m_sRewardID, reward.m_nRewardValue, show_msg ) )
				return true;
		return false;
	}
	#endregion

	#region gacha tickets
	// The ticket that pays for a dimension pull (JDictDimensionInfo.Type).
	public static EConsumeItemType GetGachaItemType( byte byIdx )
	{
		// The one-pull and ten-pull variants each have their own ticket, and a first ten-pull uses
		// the same ticket as a ten-pull.
		switch( (JDictDimensionInfo.Type)byIdx )
		{
		case JDictDimensionInfo.Type.eGoldOne:				return EConsumeItemType.eGoldGacha;
		case JDictDimensionInfo.Type.eGoldTen:				return EConsumeItemType.eGoldGacha10;
		case JDictDimensionInfo.Type.eCashOne:				return EConsumeItemType.eCubicGacha;
		case JDictDimensionInfo.Type.eCashTen:
		case JDictDimensionInfo.Type.eCashTenFirst:			return EConsumeItemType.eCubicGacha10;
		case JDictDimensionInfo.Type.eCashPremiumOne:		return EConsumeItemType.ePremiumCubicGacha;
		case JDictDimensionInfo.Type.eCashPremiumTen:
		case JDictDimensionInfo.Type.eCashPremiumTenFirst:	return EConsumeItemType.ePremiumCubicGacha10;
		}
		return EConsumeItemType.eNone;
	}

	public static JDictDimensionInfo.Type GetGachaDimensionType( byte byConsumeItemType )
	{
		// Reverse of GetGachaItemType. The first-pull variants are never produced, so
		// eCashTenFirst maps back to eCashTen.
		switch( (EConsumeItemType)byConsumeItemType )
		{
		case EConsumeItemType.eGoldGacha:				return JDictDimensionInfo.Type.eGoldOne;
		case EConsumeItemType.eGoldGacha10:				return JDictDimensionInfo.Type.eGoldTen;
		case EConsumeItemType.eCubicGacha:				return JDictDimensionInfo.Type.eCashOne;
		case EConsumeItemType.eCubicGacha10:			return JDictDimensionInfo.Type.eCashTen;
		case EConsumeItemType.ePremiumCubicGacha:		return JDictDimensionInfo.Type.eCashPremiumOne;
		case EConsumeItemType.ePremiumCubicGacha10:		return JDictDimensionInfo.Type.eCashPremiumTen;
		}
		return JDictDimensionInfo.Type.eNone;
	}

	public static int GetGachaTicketCount( byte byIdx )
	{
		// Types with no ticket give 0 without scanning the items.
		EConsumeItemType eType = GetGachaItemType( byIdx );
		return ( eType == EConsumeItemType.eNone ) ? 0 : GetConsumeItemCnt( eType );
	}

	public static string GetGachaItemIcon( byte byIdx )
	{
		// Uses the icon of the first consume item of the ticket type, or string.Empty when there
		// is none.
		List<JDictConsumeItemInfo> list = ConsumeItem.GetConsumeItemListByType( GetGachaItemType( byIdx ) );
		return ( list.Count > 0 ) ? list[0].m_strIcon : string.Empty;
	}

	// Free gold pulls left today.
	public static int remainFreeGoldGacha
	{
		// Clamped at 0. Example: 3 free pulls a day with 5 already made gives 0.
		get { return Mathf.Max( 0, Statics.m_byDailyFreeGoldCnt - jAccountInfo.m_byDailyFreeGoldPullCnt ); }
	}
	#endregion

	#region costumes
	public static bool CheckHaveCostume( Int16 sCostumeID )
	{
		// True when the costume id is in the account's owned list.
		return jAccountInfo.m_listCostume.Contains( sCostumeID );
	}

	public static bool IsCostumeUse( Int16 sUnitID, Int16 sCostumeID )
	{
		JClass.JUnitInfo unit = GetUnitInfoByID( sUnitID );
		// True only when the account owns the unit and its current costume id equals sCostumeID.
		return unit != null && (short)unit.m_sCostumeID == sCostumeID;
	}
	#endregion
}
