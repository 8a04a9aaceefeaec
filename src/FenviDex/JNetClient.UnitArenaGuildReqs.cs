/*
 * Sends the client's game requests. Each public method builds a JEvent tagged with its own
 * EEventID, writes its arguments into it through the chained writer that Write() returns, and
 * hands the finished event to PushSendEvt. The arguments are forwarded exactly as given. Two
 * exceptions: LabyrinthDunFinish_REQ adds a fixed flag, and the two Charge…Finish methods add a
 * market type they look up themselves. None of the methods keeps state of its own or depends on
 * another being called first. The EEventID is the only thing that tells one request from another.
 */
using UnityEngine;
using System.Collections.Generic;

namespace FenviDex
{
	using JClass;
	using JEvtSys;
	using JDefine;
	using UtilSys;

	partial class JNetClient : JEvtMapper
	{
		/// <summary>
		/// Each Put returns the same writer, so chained Puts append fields one after another. The
		/// C# static type of each argument selects the Put overload, so this request carries one
		/// long unit UID. Changing a parameter from long to int would change the field written
		/// without any compile error.
		/// </summary>
		public void UnitGrowth_REQ( long nUnitUID )
		{
			JEvent evt = new JEvent( EEventID.eUnitGrowth_REQ );
			evt.Write().Put( nUnitUID );
			PushSendEvt( evt );
		}

		/// <summary>
		/// Two shorts go out, dungeon ID first and then sweep count. Both have the same type, so
		/// swapping the two Put calls would still compile but would swap their positions in the
		/// payload.
		/// </summary>
		public void SweepDunAdvFinish_REQ( short sDunID, short sUseSweep )
		{
			JEvent evt = new JEvent( EEventID.eSweepDunAdvFinish_REQ );
			evt.Write().Put( sDunID ).Put( sUseSweep );
			PushSendEvt( evt );
		}

		/// <summary>
		/// Same layout as UnitGrowth_REQ, one long unit UID. Only the event ID differs, so the
		/// event ID is what separates the two requests.
		/// </summary>
		public void UnitPromotion_REQ( long nUnitUID )
		{
			JEvent evt = new JEvent( EEventID.eUnitPromotion_REQ );
			evt.Write().Put( nUnitUID );
			PushSendEvt( evt );
		}

		/// <summary>
		/// The long unit UID comes first and the short equip ID second. Keep this order if either
		/// parameter changes.
		/// </summary>
		public void EquipPromotion_REQ( long nUnitUID, short sEquipID )
		{
			JEvent evt = new JEvent( EEventID.eEquipPromotion_REQ );
			evt.Write().Put( nUnitUID ).Put( sEquipID );
			PushSendEvt( evt );
		}

		/// <summary>
		/// One short labyrinth ID. LabyrinthFinish_REQ, LabyrinthGiveup_REQ and
		/// SweepLabyrinthFinish_REQ send the same single-short shape under different event IDs.
		/// </summary>
		public void LabyrinthStart_REQ( short sLbyID )
		{
			JEvent evt = new JEvent( EEventID.eLabyrinthStart_REQ );
			evt.Write().Put( sLbyID );
			PushSendEvt( evt );
		}

		/// <summary>
		/// Nothing is written after the constructor, so the event carries only its ID. Every
		/// parameterless method in this class part follows the same pattern.
		/// </summary>
		public void DynamicDataUpdate_REQ()
		{
			JEvent evt = new JEvent( EEventID.eDynamicDataUpdate_REQ );
			PushSendEvt( evt );
		}

		public void LabyrinthFinish_REQ( short sFinishLbyID )
		{
			JEvent evt = new JEvent( EEventID.eLabyrinthFinish_REQ );
			evt.Write().Put( sFinishLbyID );
			PushSendEvt( evt );
		}

		/// <summary>
		/// This is the only method here that logs its arguments through Unity's Debug.Log before
		/// sending. For example, sGetBuffID 12 and byIdx 3 print "LabyrinthBuffGet_REQ", then
		/// "sGetBuffID: 12" and "byIdx: 3" on separate lines. The payload is then a short followed
		/// by a byte.
		/// </summary>
		public void LabyrinthBuffGet_REQ( short sGetBuffID, byte byIdx )
		{
			Debug.Log ( "LabyrinthBuffGet_REQ \nsGetBuffID: " + sGetBuffID.ToString () + "\nbyIdx: " + byIdx.ToString () );
			JEvent evt = new JEvent( EEventID.eLabyrinthBuffGet_REQ );
			evt.Write().Put( sGetBuffID ).Put( byIdx );
			PushSendEvt( evt );
		}

		/// <summary>
		/// Five fields are written in this order: bool success, short dungeon ID, byte index, the
		/// long-to-float dictionary passed as one Put, and a trailing bool. The dictionary goes to
		/// Put as a single object, so its encoding belongs to that overload.
		/// </summary>
		public void LabyrinthDunFinish_REQ( bool bSuccess, short sDunID, byte byIdx, Dictionary<long, float> dictUnit )
		{
			JEvent evt = new JEvent( EEventID.eLabyrinthDunFinish_REQ );

			// This is a local fixed to false rather than a parameter, so callers cannot change it.
			// Every request of this kind ends with a false flag.
			bool bCheery = false;
			evt.Write().Put( bSuccess ).Put( sDunID ).Put( byIdx ).Put( dictUnit ).Put( bCheery );
			PushSendEvt( evt );
		}

		/// <summary>
		/// A long unit UID followed by a short skill ID. AccountSkillLevelUp_REQ sends only the
		/// short and uses a different event ID.
		/// </summary>
		public void SkillLevelUp_REQ( long nUnitUID, short sSkillID )
		{
			JEvent evt = new JEvent( EEventID.eSkill_LevelUp_REQ );
			evt.Write().Put( nUnitUID ).Put( sSkillID );
			PushSendEvt( evt );
		}
		
		public void LabyrinthGiveup_REQ( short sGiveupLbyID )
		{
			JEvent evt = new JEvent( EEventID.eLabyrinthGiveup_REQ );
			evt.Write().Put( sGiveupLbyID );
			PushSendEvt( evt );
		}

		/// <summary>
		/// Same two-short layout as SweepDunAdvFinish_REQ. Only the event ID tells the two requests
		/// apart.
		/// </summary>
		public void SweepDunEliteFinish_REQ( short sDunID, short sUseSweep )
		{
			JEvent evt = new JEvent( EEventID.eSweepDunEliteFinish_REQ );
			evt.Write().Put( sDunID ).Put( sUseSweep );
			PushSendEvt( evt );
		}

		public void SkillPointBuy_REQ()
		{
			JEvent evt = new JEvent( EEventID.eSkillPointBuy_REQ );
			PushSendEvt( evt );
		}

		public void PostList_REQ()
		{
			JEvent evt = new JEvent( EEventID.ePostList_REQ );
			PushSendEvt( evt );
		}

		/// <summary>
		/// One long post UID. PostListReceipt_REQ below has the same shape but its own event ID.
		/// </summary>
		public void PostDetail_REQ( long nPostUID )
		{
			JEvent evt = new JEvent( EEventID.ePostDetail_REQ );
			evt.Write().Put( nPostUID );
			PushSendEvt( evt );
		}

		public void PostListReceipt_REQ( long nPostUID )
		{
			JEvent evt = new JEvent( EEventID.ePostListReceipt_REQ );
			evt.Write().Put( nPostUID );
			PushSendEvt( evt );
		}

		public void ArenaList_REQ()
		{
			JEvent evt = new JEvent( EEventID.eArenaList_REQ );
			PushSendEvt( evt );
		}

		/// <summary>
		/// The whole byte-keyed dictionary goes out through one Put. Its count and entry layout
		/// depend on the Put overload for Dictionary&lt;byte, JArenaTeamInfo&gt;.
		/// </summary>
		public void ArenaTeamSet_REQ( Dictionary<byte, JArenaTeamInfo> dictArenaTeamInfo )
		{
			JEvent evt = new JEvent( EEventID.eArenaTeamSet_REQ );
			evt.Write().Put( dictArenaTeamInfo );
			PushSendEvt( evt );
		}

		/// <summary>
		/// The opposing account is identified by an int, while units elsewhere in this class use
		/// long UIDs. Keep the int type so the written field width stays the same.
		/// </summary>
		public void ArenaStart_REQ( int nOtherAccountUID )
		{
			JEvent evt = new JEvent( EEventID.eArenaStart_REQ );
			evt.Write().Put( nOtherAccountUID );
			PushSendEvt( evt );
		}

		/// <summary>
		/// An int and a bool come first, then the three byte lists in a fixed order of 1, 2, 3. All
		/// three lists share one type, so passing them in the wrong order still compiles.
		/// </summary>
		public void ArenaFinish_REQ( int nOtherAccountUID, bool bWin, List<byte> listReplay1, List<byte> listReplay2, List<byte> listReplay3 )
		{
			JEvent evt = new JEvent( EEventID.eArenaFinish_REQ );
			evt.Write().Put( nOtherAccountUID ).Put( bWin ).Put( listReplay1 ).Put( listReplay2 ).Put( listReplay3 );
			PushSendEvt( evt );
		}

		public void ArenaRecord_REQ()
		{
			JEvent evt = new JEvent( EEventID.eArenaRecord_REQ );
			PushSendEvt( evt );
		}

		public void ArenaRefresh_REQ()
		{
			JEvent evt = new JEvent( EEventID.eArenaRefresh_REQ );
			PushSendEvt( evt );
		}

		public void ArenaPlayBuy_REQ()
		{
			JEvent evt = new JEvent( EEventID.eArenaPlayBuy_REQ );
			PushSendEvt( evt );
		}

		public void ArenaRank_REQ()
		{
			JEvent evt = new JEvent( EEventID.eArenaRank_REQ );
			PushSendEvt( evt );
		}

		/// <summary>
		/// Two byte team indices, written first then second. The swap is described by both values
		/// together, so neither can be left out.
		/// </summary>
		public void ArenaTeamSwap_REQ( byte byTeam1, byte byTeam2 )
		{
			JEvent evt = new JEvent( EEventID.eArenaTeamSwap_REQ );
			evt.Write().Put( byTeam1 ).Put( byTeam2 );
			PushSendEvt( evt );
		}

		/// <summary>
		/// The name string is written unchanged. Length limits and encoding, if any, belong to the
		/// string Put overload.
		/// </summary>
		public void GuildCreate_REQ( string strGuildName )
		{
			JEvent evt = new JEvent( EEventID.eGuildCreate_REQ );
			evt.Write().Put( strGuildName );
			PushSendEvt( evt );
		}

		public void GuildList_REQ()
		{
			JEvent evt = new JEvent( EEventID.eGuildList_REQ );
			PushSendEvt( evt );
		}

		public void GuildWithdrawal_REQ()
		{
			JEvent evt = new JEvent( EEventID.eGuildWithdrawal_REQ );
			PushSendEvt( evt );
		}

		public void GuildKick_REQ( int nKickAccountUID )
		{
			JEvent evt = new JEvent( EEventID.eGuildKick_REQ );
			evt.Write().Put( nKickAccountUID );
			PushSendEvt( evt );
		}

		public void GuildDisperse_REQ()
		{
			JEvent evt = new JEvent( EEventID.eGuildDisperse_REQ );
			PushSendEvt( evt );
		}

		/// <summary>
		/// One byte donation type. GuildGongbangSkillLvUp_REQ and GuildSkillIdxSel_REQ also send a
		/// single byte, each under its own event ID.
		/// </summary>
		public void GuildDonate_REQ( byte byType )
		{
			JEvent evt = new JEvent( EEventID.eGuildDonate_REQ );
			evt.Write().Put( byType );
			PushSendEvt( evt );
		}


		/// <summary>
		/// The notice text goes out as one string field. GuildMailSend_REQ uses the same shape with
		/// its own event ID.
		/// </summary>
		public void GuildNotice_REQ( string strNotice )
		{
			JEvent evt = new JEvent( EEventID.eGuildNotice_REQ );
			evt.Write().Put( strNotice );
			PushSendEvt( evt );
		}

		public void GuildLvUp_REQ()
		{
			JEvent evt = new JEvent( EEventID.eGuildLvUp_REQ );
			PushSendEvt( evt );
		}

		public void GuildGongbangLvUp_REQ()
		{
			JEvent evt = new JEvent( EEventID.eGuildGongbangLvUp_REQ );
			PushSendEvt( evt );
		}

		public void GuildGongbangSkillLvUp_REQ( byte bySkillIdx )
		{
			JEvent evt = new JEvent( EEventID.eGuildGongbangSkillLvUp_REQ );
			evt.Write().Put( bySkillIdx );
			PushSendEvt( evt );
		}

		public void GuildMailSend_REQ( string strContent )
		{
			JEvent evt = new JEvent( EEventID.eGuildMailSend_REQ );
			evt.Write().Put( strContent );
			PushSendEvt( evt );
		}

		public void GuildSkillIdxSel_REQ( byte bySkillIdx )
		{
			JEvent evt = new JEvent( EEventID.eGuildSkillIdxSel_REQ );
			evt.Write().Put( bySkillIdx );
			PushSendEvt( evt );
		}


		/// <summary>
		/// The JGuildSetting object is passed whole to Put, so its field layout comes from that
		/// overload rather than from this method.
		/// </summary>
		public void GuildJoinStateChange_REQ( JGuildSetting jSetting )
		{
			JEvent evt = new JEvent( EEventID.eGuildJoinStateChange_REQ );
			evt.Write().Put( jSetting );
			PushSendEvt( evt );
		}

		/// <summary>
		/// One int guild UID. The accept, reject and kick requests below each send one int account
		/// UID instead.
		/// </summary>
		public void GuildJoinReq_REQ( int nGuildUID )
		{
			JEvent evt = new JEvent( EEventID.eGuildJoinReq_REQ );
			evt.Write().Put( nGuildUID );
			PushSendEvt( evt );
		}

		public void GuildJoinMasterList_REQ()
		{
			JEvent evt = new JEvent( EEventID.eGuildJoinMasterList_REQ );
			PushSendEvt( evt );
		}

		public void GuildJoinAccept_REQ( int nOtherAccountUID )
		{
			JEvent evt = new JEvent( EEventID.eGuildJoinAccept_REQ );
			evt.Write().Put( nOtherAccountUID );
			PushSendEvt( evt );
		}

		public void GuildJoinReject_REQ( int nOtherAccountUID )
		{
			JEvent evt = new JEvent( EEventID.eGuildJoinReject_REQ );
			evt.Write().Put( nOtherAccountUID );
			PushSendEvt( evt );
		}

		public void GuildSearch_REQ( string strGuilldName )
		{
			JEvent evt = new JEvent( EEventID.eGuildSearch_REQ );
			evt.Write().Put( strGuilldName );
			PushSendEvt( evt );
		}

		public void LeaderUnitChange_REQ( short sUnitID )
		{
			JEvent evt = new JEvent( EEventID.eLeaderUnitChange_REQ );
			evt.Write().Put( sUnitID );
			PushSendEvt( evt );
		}

		/// <summary>
		/// A long mine UID, then a byte type, then a list of long unit UIDs. The list is written
		/// after both scalar fields.
		/// </summary>
		public void MineGatherChangeUnit_REQ( long nMineUID, byte byType, List<long> listUnitUID )
		{
			JEvent evt = new JEvent( EEventID.eMineGatherChangeUnit_REQ );
			evt.Write().Put( nMineUID ).Put( byType ).Put( listUnitUID );
			PushSendEvt( evt );
		}

		public void MineGatherStateGet_REQ()
		{
			JEvent evt = new JEvent( EEventID.eMineGatherStateGet_REQ );
			PushSendEvt( evt );
		}

		public void MineGatherDelete_REQ( long nDelMineUID )
		{
			JEvent evt = new JEvent( EEventID.eMineGatherDelete_REQ );
			evt.Write().Put( nDelMineUID );
			PushSendEvt( evt );
		}

		public void MineGatherHarvest_REQ( long nMineUID )
		{
			JEvent evt = new JEvent( EEventID.eMineGatherHarvest_REQ );
			evt.Write().Put( nMineUID );
			PushSendEvt( evt );
		}

		public void MineRobSearch_REQ()
		{
			JEvent evt = new JEvent( EEventID.eMineRobSearch_REQ );
			PushSendEvt( evt );
		}

		public void MineRobStart_REQ()
		{
			JEvent evt = new JEvent( EEventID.eMineRobStart_REQ );
			PushSendEvt( evt );
		}

		/// <summary>
		/// A bool result followed by a single replay list. ArenaFinish_REQ sends three lists and
		/// puts the account UID first.
		/// </summary>
		public void MineRobFinish_REQ( bool bWin, List<byte> listReplay )
		{
			JEvent evt = new JEvent( EEventID.eMineRobFinish_REQ );
			evt.Write().Put( bWin ).Put( listReplay );
			PushSendEvt( evt );
		}

		public void MineRobHistoryGet_REQ()
		{
			JEvent evt = new JEvent( EEventID.eMineRobHistoryGet_REQ );
			PushSendEvt( evt );
		}

		/// <summary>
		/// One long history UID. MineRobReplayGet_REQ at the end of the class sends the same shape
		/// under a different event ID.
		/// </summary>
		public void MineRobCandleGet_REQ( long nMineHistoryUID )
		{
			JEvent evt = new JEvent( EEventID.eMineRobCandleGet_REQ );
			evt.Write().Put( nMineHistoryUID );
			PushSendEvt( evt );
		}

		public void AbyssList_REQ()
		{
			JEvent evt = new JEvent( EEventID.eAbyssList_REQ );
			PushSendEvt( evt );
		}

		/// <summary>
		/// The helper is identified by an int account UID followed by a short unit ID, both written
		/// in that order.
		/// </summary>
		public void AbyssStart_REQ( int nHelperAccountUID, short sHelperUnitID )
		{
			JEvent evt = new JEvent( EEventID.eAbyssStart_REQ );
			evt.Write().Put( nHelperAccountUID ).Put( sHelperUnitID );
			PushSendEvt( evt );
		}

		/// <summary>
		/// A long UID comes first, then the two long-to-float dictionaries, own units before the
		/// other side's. Both dictionaries share a type, so swapping the arguments compiles but
		/// reverses the two sides in the payload.
		/// </summary>
		public void AbyssFinish_REQ( long nAbyssUID, Dictionary<long, float> dictMyUnitHP, Dictionary<long, float> dictOhterUnitHP )
		{
			JEvent evt = new JEvent( EEventID.eAbyssFinish_REQ );
			evt.Write().Put( nAbyssUID ).Put( dictMyUnitHP ).Put( dictOhterUnitHP );
			PushSendEvt( evt );
		}

		public void AbyssReset_REQ()
		{
			JEvent evt = new JEvent( EEventID.eAbyssReset_REQ );
			PushSendEvt( evt );
		}

		public void LenusList_REQ()
		{
			JEvent evt = new JEvent( EEventID.eLenusList_REQ );
			PushSendEvt( evt );
		}

		/// <summary>
		/// One list of long. GWarTeamSet_REQ writes exactly the same shape, so the event ID is the
		/// only thing that separates the two.
		/// </summary>
		public void LenusTeamSet_REQ( List<long> listTeamInfo )
		{
			JEvent evt = new JEvent( EEventID.eLenusTeamSet_REQ );
			evt.Write().Put( listTeamInfo );
			PushSendEvt( evt );
		}

		public void LenusRank_REQ()
		{
			JEvent evt = new JEvent( EEventID.eLenusRank_REQ );
			PushSendEvt( evt );
		}

		public void LenusPlayBuy_REQ()
		{
			JEvent evt = new JEvent( EEventID.eLenusPlayBuy_REQ );
			PushSendEvt( evt );
		}

		public void Attend_REQ()
		{
			JEvent evt = new JEvent( EEventID.eAttend_REQ );
			PushSendEvt( evt );
		}

		/// <summary>
		/// One byte shop type. ShopRefreshBuy_REQ has the same payload, and ShopBuy_REQ adds a byte
		/// index after it.
		/// </summary>
		public void ShopList_REQ( byte byShopType )
		{
			JEvent evt = new JEvent( EEventID.eShopList_REQ );
			evt.Write().Put( byShopType );
			PushSendEvt( evt );
		}

		public void ShopBuy_REQ( byte byShopType, byte byIdx )
		{
			JEvent evt = new JEvent( EEventID.eShopBuy_REQ );
			evt.Write().Put( byShopType ).Put( byIdx );
			PushSendEvt( evt );
		}

		/// <summary>
		/// One bool chooses which quest list is requested, so a single event ID covers both lists.
		/// </summary>
		public void QuestList_REQ( bool bDailyQuest )
		{
			JEvent evt = new JEvent( EEventID.eQuestList_REQ );
			evt.Write().Put( bDailyQuest );
			PushSendEvt( evt );
		}

		public void QuestReward_REQ( short sQuestID )
		{
			JEvent evt = new JEvent( EEventID.eQuestReward_REQ );
			evt.Write().Put( sQuestID );
			PushSendEvt( evt );
		}

		public void EventList_REQ()
		{
			JEvent evt = new JEvent( EEventID.eEventList_REQ );
			PushSendEvt( evt );
		}

		/// <summary>
		/// The fields are written as short item ID, byte reward type and int amount. The amount is
		/// an int, unlike the short and byte fields before it.
		/// </summary>
		public void ItemSell_REQ( short sSellItemID, byte byRandomBoxRewardType, int nSellAmount )
		{
			JEvent evt = new JEvent( EEventID.eItemSell_REQ );
			evt.Write().Put( sSellItemID ).Put( byRandomBoxRewardType ).Put( nSellAmount );
			PushSendEvt( evt );
		}

		public void GogiBuy_REQ()
		{
			JEvent evt = new JEvent( EEventID.eGogiBuy_REQ );
			PushSendEvt( evt );
		}

		public void GoldBuy_REQ()
		{
			JEvent evt = new JEvent( EEventID.eGoldBuy_REQ );
			PushSendEvt( evt );
		}

		public void EliteDunInitBuy_REQ( short sDunID )
		{
			JEvent evt = new JEvent( EEventID.eEliteDunInitBuy_REQ );
			evt.Write().Put( sDunID );
			PushSendEvt( evt );
		}

		public void ShopRefreshBuy_REQ( byte byShopType )
		{
			JEvent evt = new JEvent( EEventID.eShopRefreshBuy_REQ );
			evt.Write().Put( byShopType );
			PushSendEvt( evt );
		}

		/// <summary>
		/// The type is written with its full JClass prefix even though JClass is imported above.
		/// The info object is passed whole to a single Put.
		/// </summary>
		public void ChapterReward_REQ( JClass.JChapterRewardinfo info )
		{
			JEvent evt = new JEvent( EEventID.eChapterReward_REQ );
			evt.Write().Put( info );
			PushSendEvt( evt );
		}

		public void DimensionPull_REQ( byte byPullIdx )
		{
			JEvent evt = new JEvent( EEventID.eDimensionPull_REQ );
			evt.Write().Put( byPullIdx );
			PushSendEvt( evt );
		}

		public void GWarTeamSet_REQ( List<long> listTeamInfo )
		{
			JEvent evt = new JEvent( EEventID.eGWarTeamSet_REQ );
			evt.Write().Put( listTeamInfo );
			PushSendEvt( evt );
		}

		/// <summary>
		/// One byte buff index.
		/// </summary>
		public void GWarDonateList_REQ( byte byBuffIdx )
		{
			JEvent evt = new JEvent( EEventID.eGWarDonateList_REQ );
			evt.Write().Put( byBuffIdx );
			PushSendEvt( evt );
		}

		public void GWarJobList_REQ()
		{
			JEvent evt = new JEvent( EEventID.eGWarJobList_REQ );
			PushSendEvt( evt );
		}

		/// <summary>
		/// An int target account UID followed by a byte job value.
		/// </summary>
		public void GWarJobChange_REQ( int nTargetAccountUID, byte byGWarJob )
		{
			JEvent evt = new JEvent( EEventID.eGWarJobChange_REQ );
			evt.Write().Put( nTargetAccountUID ).Put( byGWarJob );
			PushSendEvt( evt );
		}

		public void AccountSkillLevelUp_REQ( short sSkillID )
		{
			JEvent evt = new JEvent( EEventID.eAccountSkill_LevelUp_REQ );
			evt.Write().Put( sSkillID );
			PushSendEvt( evt );
		}

		/// <summary>
		/// Three longs are written in argument order, 192 bits in total. Callers must pass them in
		/// the order 0, 64, 128 to keep the positions as named.
		/// </summary>
		public void Story_Update_REQ( long nStoryHistory0, long nStoryHistory64, long nStoryHistory128 )
		{
			JEvent evt = new JEvent( EEventID.eStory_Update_REQ );
			evt.Write().Put( nStoryHistory0 ).Put( nStoryHistory64 ).Put( nStoryHistory128 );
			PushSendEvt( evt );
		}

		public void AccountNickCreate_REQ( string strNick )
		{
			JEvent evt = new JEvent( EEventID.eAccountNickCreate_REQ );
			evt.Write().Put( strNick );
			PushSendEvt( evt );
		}

		/// <summary>
		/// One product ID string. ChargeGrowthPackStart_REQ sends the same shape under its own
		/// event ID.
		/// </summary>
		public void ChargeCubicStart_REQ( string strProductID )
		{
			JEvent evt = new JEvent( EEventID.eChargeCubicStart_REQ );
			evt.Write().Put( strProductID );
			PushSendEvt( evt );
		}

		/// <summary>
		/// Six fields are written. Four caller strings come first, then the byte from
		/// BundleHelper.GetMarketType, read at call time, then the transaction ID. The market type
		/// sits fifth rather than at the end, so the transaction ID is always last.
		/// </summary>
		public void ChargeCubicFinish_REQ( string strProductID, string strAuthNum, string strToken, string strID, string strTransactionId )
		{
			byte byMarketType = BundleHelper.GetMarketType ();

			JEvent evt = new JEvent( EEventID.eChargeCubicFinish_REQ );
			evt.Write().Put( strProductID ).Put( strAuthNum ).Put( strToken ).Put( strID ).Put( byMarketType ).Put( strTransactionId );
			PushSendEvt( evt );
		}

		public void ChargeGrowthPackStart_REQ( string strProductID )
		{
			JEvent evt = new JEvent( EEventID.eChargeGrowthPackStart_REQ );
			evt.Write().Put( strProductID );
			PushSendEvt( evt );
		}

		/// <summary>
		/// The layout and market-type lookup match ChargeCubicFinish_REQ field for field. Only the
		/// event ID differs.
		/// </summary>
		public void ChargeGrowthPackFinish_REQ( string strProductID, string strAuthNum, string strToken, string strID, string strTransactionId )
		{
			byte byMarketType = BundleHelper.GetMarketType ();
			
			JEvent evt = new JEvent( EEventID.eChargeGrowthPackFinish_REQ );
			evt.Write().Put( strProductID ).Put( strAuthNum ).Put( strToken ).Put( strID ).Put( byMarketType ).Put( strTransactionId );
			PushSendEvt( evt );
		}

		public void PremDimPullList_REQ()
		{
			JEvent evt = new JEvent( EEventID.ePremDimPullList_REQ );
			PushSendEvt( evt );
		}

		public void VIPProductBuy_REQ( byte byBuyStep )
		{
			JEvent evt = new JEvent( EEventID.eVIPProductBuy_REQ );
			evt.Write().Put( byBuyStep );
			PushSendEvt( evt );
		}

		/// <summary>
		/// A short item ID followed by an int count.
		/// </summary>
		public void ConsumeItemBuy_REQ( short sConsumeItemID, int nCount )
		{
			JEvent evt = new JEvent( EEventID.eConsumeItemBuy_REQ );
			evt.Write().Put( sConsumeItemID ).Put ( nCount );
			PushSendEvt( evt );
		}

		public void NoticeGet_REQ()
		{
			JEvent evt = new JEvent( EEventID.eNoticeGet_REQ );
			PushSendEvt( evt );
		}

		public void EventCarnival_REQ()
		{
			JEvent evt = new JEvent( EEventID.eEventCarnival_REQ );
			PushSendEvt( evt );
		}

		/// <summary>
		/// A short group ID followed by two bytes, event type first and then step.
		/// </summary>
		public void EventRewardRecipt_REQ( short sGroupID, byte byEventType, byte byStep )
		{
			JEvent evt = new JEvent( EEventID.eEventRewardRecipt_REQ );
			evt.Write().Put( sGroupID ).Put( byEventType ).Put( byStep );
			PushSendEvt( evt );
		}

		/// <summary>
		/// Five fields in the order string, short, string, byte, string. The three strings cannot
		/// be told apart by type, so argument order alone places them.
		/// </summary>
		public void AccountChange_REQ( string strGuestMail, short sAuthCode, string strChangeMail, byte byChangeLoginType, string strAccessToken )
		{
			JEvent evt = new JEvent( EEventID.eAccountChange_REQ );
			evt.Write().Put( strGuestMail ).Put( sAuthCode ).Put( strChangeMail ).Put( byChangeLoginType ).Put( strAccessToken );
			PushSendEvt( evt );
		}

		public void CouponEnter_REQ( string strCouponUID )
		{
			JEvent evt = new JEvent( EEventID.eCouponEnter_REQ );
			evt.Write().Put( strCouponUID );
			PushSendEvt( evt );
		}

		public void HelperList_REQ()
		{
			JEvent evt = new JEvent( EEventID.eHelperList_REQ );
			PushSendEvt( evt );
		}

		public void SweepLabyrinthFinish_REQ( short sLbyID )
		{
			JEvent evt = new JEvent( EEventID.eSweepLabyrinthFinish_REQ );
			evt.Write().Put( sLbyID );
			PushSendEvt( evt );
		}

		public void AccountWithdraw_REQ()
		{
			JEvent evt = new JEvent( EEventID.eAccountWithdraw_REQ );
			PushSendEvt( evt );
		}

		public void TopbarNewCheck_REQ()
		{
			JEvent evt = new JEvent( EEventID.eTopbarNewCheck_REQ );
			PushSendEvt( evt );
		}

		public void EventRead_REQ( short sGroupID )
		{
			JEvent evt = new JEvent( EEventID.eEventRead_REQ );
			evt.Write().Put( sGroupID );
			PushSendEvt( evt );
		}

		public void GuildMasterDelegate_REQ( int nTargetAccountUID )
		{
			JEvent evt = new JEvent( EEventID.eGuildMasterDelegate_REQ );
			evt.Write().Put( nTargetAccountUID );
			PushSendEvt( evt );
		}

		/// <summary>
		/// One list of int UIDs, written through a single Put.
		/// </summary>
		public void FrontADList_REQ( List<int> listADUID )
		{
			JEvent evt = new JEvent( EEventID.eFrontADList_REQ );
			evt.Write().Put( listADUID );
			PushSendEvt( evt );
		}

		public void BossList_REQ()
		{
			JEvent evt = new JEvent( EEventID.eBossList_REQ );
			PushSendEvt( evt );
		}
		/// <summary>
		/// A single JArenaTeamInfo goes out, where ArenaTeamSet_REQ sends a byte-keyed dictionary
		/// of them.
		/// </summary>
		public void BossTeamSet_REQ( JArenaTeamInfo jBossTeamInfo )
		{
			JEvent evt = new JEvent( EEventID.eBossTeamSet_REQ );
			evt.Write().Put( jBossTeamInfo);
			PushSendEvt( evt );
		}
		public void BossPlayBuy_REQ()
		{
			JEvent evt = new JEvent( EEventID.eBossPlayBuy_REQ );
			PushSendEvt( evt );
		}

		/// <summary>
		/// A long unit UID followed by a byte training type.
		/// </summary>
		public void Training_REQ( long nUnitUID, byte byTrainType )
		{
			JEvent evt = new JEvent( EEventID.eTraining_REQ);
			evt.Write().Put( nUnitUID ).Put( byTrainType );
			PushSendEvt( evt );
		}

		public void TrainingStepUp_REQ( long nUnitUID )
		{
			JEvent evt = new JEvent( EEventID.eTrainingStepUp_REQ);
			evt.Write().Put( nUnitUID );
			PushSendEvt( evt );
		}
		
		/// <summary>
		/// One long unit UID, the same shape as TrainingStepUp_REQ under a different event ID.
		/// </summary>
		public void TraingingSave_REQ( long nUnitUID )
		{
			JEvent evt = new JEvent( EEventID.eTraingingSave_REQ);
			evt.Write().Put( nUnitUID );
			PushSendEvt( evt );
		}
		
		/// <summary>
		/// The fields are long UID, byte type, int count and then the byte-to-bool option
		/// dictionary as the last field.
		/// </summary>
		public void TraingingAuto_REQ( long nUnitUID, byte byTrainType, int nCount, Dictionary<byte, bool> dictOption )
		{
			JEvent evt = new JEvent( EEventID.eTraingingAuto_REQ);
			evt.Write().Put( nUnitUID ).Put( byTrainType ).Put( nCount ).Put( dictOption );
			PushSendEvt( evt );
		}

		/// <summary>
		/// A long unit UID followed by a byte index.
		/// </summary>
		public void Transcend_REQ( long nUnitUID, byte byTranscendIndex )
		{
			JEvent evt = new JEvent( EEventID.eTranscend_REQ);
			evt.Write().Put( nUnitUID ).Put( byTranscendIndex  );
			PushSendEvt( evt );
		}

		public void CostumeBuy_REQ( short sCostumeID )
		{
			JEvent evt = new JEvent( EEventID.eCostumeBuy_REQ);
			evt.Write().Put( sCostumeID );
			PushSendEvt( evt );
		}
		/// <summary>
		/// A long unit UID followed by a short costume ID. CostumeBuy_REQ sends only the short.
		/// </summary>
		public void CostumeChange_REQ( long nUnitUID, short sCostumeID )
		{
			JEvent evt = new JEvent( EEventID.eCostumeChange_REQ);
			evt.Write().Put( nUnitUID ).Put( sCostumeID );
			PushSendEvt( evt );
		}
		

		public void CostumeSellList_REQ()
		{
			JEvent evt = new JEvent( EEventID.eCostumeSellList_REQ);
			PushSendEvt( evt );
		}

		/// <summary>
		/// A long unit UID followed by an int count.
		/// </summary>
		public void UnitJokerConversion_REQ( long nUnitUID, int nCount )
		{
			JEvent evt = new JEvent( EEventID.eUnitJokerConversion_REQ);
			evt.Write().Put( nUnitUID ).Put( nCount );
			PushSendEvt( evt );
		}

		/// <summary>
		/// One int account UID. GuildGiftReceive_REQ below sends a long UID instead.
		/// </summary>
		public void GuildGiftSend_REQ( int nGiftAccountUID )
		{
			JEvent evt = new JEvent( EEventID.eGuildGiftSend_REQ);
			evt.Write().Put( nGiftAccountUID );
			PushSendEvt( evt );
		}

		public void GuildGiftReceive_REQ( long nUID )
		{
			JEvent evt = new JEvent( EEventID.eGuildGiftReceive_REQ);
			evt.Write().Put( nUID );
			PushSendEvt( evt );
		}

		public void GuildGiftList_REQ()
		{
			JEvent evt = new JEvent( EEventID.eGuildGiftList_REQ );
			PushSendEvt( evt );
		}
		
		/// <summary>
		/// Despite the parameter's name, the first field is a short, followed by an int amount.
		/// </summary>
		public void RandomBoxUse_REQ( short sConsumeItemUID, int nUseAmount )
		{
			JEvent evt = new JEvent( EEventID.eRandomBoxUse_REQ);
			evt.Write().Put( sConsumeItemUID ).Put( nUseAmount );
			PushSendEvt( evt );
		}

		/// <summary>
		/// One long history UID, written the same way as in MineRobCandleGet_REQ.
		/// </summary>
		public void MineRobReplayGet_REQ( long nHistoryUID ) {
			JEvent evt = new JEvent( EEventID.eMineRobReplayGet_REQ );
			evt.Write().Put( nHistoryUID );
			PushSendEvt( evt );
		}
	}
}
