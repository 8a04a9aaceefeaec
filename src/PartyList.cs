/*
 * Holds one party's unit UIDs as a map from slot index to UID, and tracks which party type is
 * being edited. SetCurPartyType clears the map and refills it from game-state lists on Info or
 * from PlayerPrefs, except for LenusSelected, which keeps the current slots. The type also sets
 * the slot count through GetPartyMaxCount and the PlayerPrefs key prefix through
 * GetCurPartySaveKey. Reads, saves and array conversions therefore all follow whichever type was
 * set last. Saved slots are stored as strings under the prefix plus the slot index.
 */
using UnityEngine;
using System.Collections.Generic;
using JClass;

public class PartyList
{
	/// <summary>
	/// Current party type. Every slot count, save and load here reads it, so change it only through
	/// SetCurPartyType.
	/// </summary>
	PartyType m_ePartyType;
	
	/// <summary>
	/// An absent key and a value of -1 both mean an empty slot. IsEmpty only looks for absent keys,
	/// so a map holding nothing but -1 values is not empty to it.
	/// </summary>
	Dictionary< int, long > m_dicPartyList = new Dictionary< int, long >();

	/// <summary>
	/// Starts in Battle, which loads the saved battle party from PlayerPrefs through the default
	/// branch.
	/// </summary>
	public PartyList()
	{
		SetCurPartyType( PartyType.Battle );
	}

	public bool CheckPartyType( PartyType partyType )
	{
		return m_ePartyType == partyType;
	}
	
	public void SetCurPartyType( PartyType partyType )
	{
		m_ePartyType = partyType;

		// LenusSelected returns before Clear, so the slots from the previous type stay as they
		// are.
		if( m_ePartyType == PartyType.LenusSelected ) {
			return;
		}

		Clear();
		switch( m_ePartyType ) {
		case PartyType.Lenus:
			for( int i=0; i<Info.listLenusTeam.Count; i++ ) {
				Set( i, Info.listLenusTeam[i] );
			}
			break;
		case PartyType.GuildWar:
			for( int i=0; i<Info.listGuildWarTeam.Count; i++ ) {
				Set( i, Info.listGuildWarTeam[i] );
			}
			break;
		case PartyType.GuildWarSelected:
			// If the guild war user or its unit list is missing or empty, the party stays cleared.
			if( Info.GuildWarManager.ownUser != null && Info.GuildWarManager.ownUser.m_listUnitInfo.Count > 0 ) {
				Clear();
				for( int i=0; i<Info.GuildWarManager.ownUser.m_listUnitInfo.Count; i++ ) {
					Set( i, Info.GuildWarManager.ownUser.m_listUnitInfo[i].m_nUnitUID );
				}
			}
			break;
		case PartyType.Raid:
			Set( 0, Info.raidPartyInfo.m_nUnitUID1 );
			Set( 1, Info.raidPartyInfo.m_nUnitUID2 );
			Set( 2, Info.raidPartyInfo.m_nUnitUID3 );
			break;
		case PartyType.GuildRaidHelper:
			Set( 0, Info.guildRaidHelperPartyInfo.m_nUnitUID1 );
			Set( 1, Info.guildRaidHelperPartyInfo.m_nUnitUID2 );
			Set( 2, Info.guildRaidHelperPartyInfo.m_nUnitUID3 );
			break;
		// Every other type, including Battle and the arena and forest types, restores its saved
		// slots. Types with no save key end up empty.
		default:
			LoadFromPlayerPrefs();
			break;
		}
	}

	public int GetCurPartyMaxCount() 
	{
		return GetPartyMaxCount( m_ePartyType );
	}

	/// <summary>
	/// Slot count for each type. Any type not listed, such as Battle, Raid or the arena types, gets
	/// 3.
	/// </summary>
	public int GetPartyMaxCount( PartyType type )
	{
		switch( type ) {
		case PartyType.Lenus:
		case PartyType.GuildWar:
			return 5;
		case PartyType.AbyssExplorer:
			return 10;
		case PartyType.LettiArena:
			return 15;
		case PartyType.Spirit:
			return 4;
		case PartyType.EternityForest:
			return 2;
		default:
			return 3;
		}
	}

	/// <summary>
	/// Drops units whose HP rate is zero or below from Labyrinth, Abyss, AbyssExplorer and
	/// EternityForest parties, each mode reading HP from its own source. Other types are left
	/// untouched. Removed slots become absent keys, so the remaining units keep their indices.
	/// </summary>
	public void CheckDisableUnit()
	{
		List<long> disableUnitUID = new List<long>();

		switch( m_ePartyType ) {
		case PartyType.Labyrinth:
			foreach( long uid in m_dicPartyList.Values ) {
				if( Info.lbyFieldProg.GetHPRate( uid ) <= 0.0f ) {
					disableUnitUID.Add( uid );
				}
			}
			break;
		case PartyType.Abyss:
		case PartyType.AbyssExplorer:
			foreach( long uid in m_dicPartyList.Values ) {
				if( Info.GetAbyssHPRate( uid ) <= 0.0f ) {
					disableUnitUID.Add( uid );
				}
			}
			break;
		case PartyType.EternityForest:
			foreach( long uid in m_dicPartyList.Values ) {
				if( PageEternityForest.GetHPRate( uid ) <= 0.0f ) {
					disableUnitUID.Add( uid );
				}
			}
			break;
		}
		
		// Removal runs in a second pass because a Dictionary cannot be changed while it is being
		// enumerated. The break right after Remove leaves the inner loop before its enumerator is
		// used again. Only the first slot holding a given UID is removed.
		foreach( long uid in disableUnitUID ) {
			foreach( KeyValuePair<int, long> pair in m_dicPartyList ) {
				if( pair.Value != uid ) {
					continue;
				}
				m_dicPartyList.Remove( pair.Key );
				break;
			}
		}
	}

	/// <summary>
	/// Maps a party type to its PlayerPrefs key prefix, and the slot index is appended to form each
	/// key. Unlisted types return an empty string, which callers treat as having no saved party.
	/// </summary>
	static string GetCurPartySaveKey( PartyType type )
	{
		switch( type )
		{
		case PartyType.Battle:						return "adv_party_unit_";
		case PartyType.Labyrinth:					return "lby_party_unit_";
		case PartyType.Arena_1:						return "arena_party_1_unit_";
		case PartyType.Arena_2:						return "arena_party_2_unit_";
		case PartyType.Arena_3:						return "arena_party_3_unit_";
		case PartyType.Abyss:						return "abyss_party_unit_";
		case PartyType.AbyssExplorer:				return "abyss_explorer_party_unit_";
		case PartyType.DwarvenMine:					return "dwarven_party_unit_";
		case PartyType.DwarvenRob:					return "dwarven_rob_party_unit_";
		case PartyType.Lenus:						return "lenus_party_";
		case PartyType.GuildWar:					return "guild_war_party_unit_";
		case PartyType.Raid:						return "raid_party_";
		case PartyType.TWR_Battle:					return "twr_adv_party_unit_";
		case PartyType.TWR_Arena_1:					return "twr_arena_party_1_unit_";
		case PartyType.TWR_Arena_2:					return "twr_arena_party_2_unit_";
		case PartyType.TWR_Arena_3:					return "twr_arena_party_3_unit_";
		case PartyType.TWR_Mine:					return "twr_mine_party_unit_";
		case PartyType.TWR_Abyss:					return "twr_lenus_party_";
		case PartyType.LenusSelected:				return "lenus_selected_party_";
		case PartyType.GuildWarSelected:			return "guild_war_selected_party_unit_";
		case PartyType.LettiArena:					return "letti_arena_unit_";
		case PartyType.Skirmish_1: 					return "skirmish_party_1_unit_";
		case PartyType.Skirmish_2: 					return "skirmish_party_2_unit_";
		case PartyType.Skirmish_3: 					return "skirmish_party_3_unit_";
		case PartyType.LenusAI:						return "lenus_ai_party";
		case PartyType.GuildRaid: 					return "guild_raid_party_";
		case PartyType.WorldRaid_1: 				return "world_raid_party_1_unit_";
		case PartyType.WorldRaid_2: 				return "world_raid_party_2_unit_";
		case PartyType.WorldRaid_3: 				return "world_raid_party_3_unit_";
		case PartyType.Spirit: 						return "spirit_party_";
		case PartyType.HeltantDef: 					return "heltant_def_party_unit_";
		case PartyType.EternityForest:				return "eternity_forest_party_unit_";
		case PartyType.EternityForest_1:			return "eternity_forest_party_1_unit_";
		case PartyType.EternityForest_2:			return "eternity_forest_party_2_unit_";
		case PartyType.EternityForest_3:			return "eternity_forest_party_3_unit_";
		case PartyType.EternityForest_4:			return "eternity_forest_party_4_unit_";
		case PartyType.EternityForest_5:			return "eternity_forest_party_5_unit_";
		case PartyType.EternityForest_6:			return "eternity_forest_party_6_unit_";
		case PartyType.EternityForest_7:			return "eternity_forest_party_7_unit_";
		default: 									return string.Empty;
		}
	}

	/// <summary>
	/// Returns one entry per slot of the current type, with -1 for absent slots. For a max count of
	/// 3 and slots {0:42, 2:7}, the result is [42, -1, 7].
	/// </summary>
	public long[] GetUnitUIDArray()
	{
		long[] resultUIDArray = new long[ GetCurPartyMaxCount() ];
		for( int i=0; i<resultUIDArray.Length; i++ ) {
			// TryGetValue writes straight into the array element and leaves it at 0 on a miss, so
			// the element is set to -1 here.
			if( !m_dicPartyList.TryGetValue( i, out resultUIDArray[i] ) ) {
				resultUIDArray[i] = -1;
			}
		}
		return resultUIDArray;
	}

	/// <summary>
	/// True if fewer slots are stored than the current max, or if any stored slot holds -1.
	/// </summary>
	public bool existEmptySlot
	{
		get {
			if( m_dicPartyList.Count < GetCurPartyMaxCount() ) {
				return true;
			}
			foreach( KeyValuePair<int, long> pair in m_dicPartyList ) {
				if( pair.Value == -1 ) {
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Copies slots 0 to 2 into the three arena team fields. Other slot indices are only logged,
	/// and fields for absent slots keep whatever a new JArenaTeamInfo starts with.
	/// </summary>
	public JArenaTeamInfo GetPartyAsArenaTeam()
	{
		JArenaTeamInfo result = new JArenaTeamInfo();
		
		foreach( KeyValuePair<int, long> pair in m_dicPartyList ) {
			switch( pair.Key ) {
			case 0:
				result.m_nUnitUID1 = pair.Value;
				break;
			case 1:
				result.m_nUnitUID2 = pair.Value;
				break;
			case 2:
				result.m_nUnitUID3 = pair.Value;
				break;
			default:
				Debug.Log( "invalid m_dicPartyList index " + pair.Key );
				break;
			}
		}

		return result;
	}

	/// <summary>
	/// Walks slots from 0 up to the current max in order and ignores keys beyond it. Without
	/// includeEmpty, gaps collapse: {0:42, 2:7} gives [42, 7]. With it, the result is [42, -1, 7].
	/// </summary>
	public List< long > GetPartyAsList( bool includeEmpty = false )
	{
		List< long > party = new List< long >();
		for( int i=0; i<GetCurPartyMaxCount(); i++ ) {
			if( m_dicPartyList.ContainsKey( i ) ) {
				party.Add( m_dicPartyList[i] );
			} else if( includeEmpty ) {
				party.Add( -1 );
			}
		}
		return party;
	}

	public bool IsEmpty(){
		return m_dicPartyList.Count == 0;
	}

	/// <summary>
	/// Counts stored slots whose UID is not -1.
	/// </summary>
	public int GetPartyCount()
	{
		int count = 0;
		foreach( long uid in m_dicPartyList.Values ) {
			if( uid == -1 ) {
				continue;
			}
			count ++;
		}
		return count;
	}

	public bool IsExist( long uid ) {
		return m_dicPartyList.ContainsValue( uid );
	}

	/// <summary>
	/// Returns false as soon as any unit with known info is below checkLevel. UIDs with no unit
	/// info are skipped, so an empty party passes.
	/// </summary>
	public bool CheckUnitLevel( byte checkLevel )
	{
		foreach( long uid in m_dicPartyList.Values ) {
			JUnitInfo uInfo = Info.GetUnitInfo( uid );
			if( uInfo == null ) {
				continue;
			}
			if( Info.Unit.GetUnitLv(uInfo.m_nUnitExp) < checkLevel ) {
				return false;
			}
		}
		return true;
	}

	public long GetUnitUID(int index) {
		if (m_dicPartyList.ContainsKey(index))
			return m_dicPartyList[index];
		
		return -1;
	}

	public void Clear()
	{
		m_dicPartyList.Clear();
	}

	public void Set( int index, long unitUID )
	{
		if( m_dicPartyList.ContainsKey( index ) ) {
			m_dicPartyList[index] = unitUID;
		} else {
			m_dicPartyList.Add( index, unitUID );
		}
	}

	/// <summary>
	/// Replaces slots only when the array length equals the current max; otherwise it logs an error
	/// and changes nothing. Existing slots are overwritten, not cleared first.
	/// </summary>
	public void Set( long[] unitUIDs )
	{
		if( unitUIDs.Length != GetCurPartyMaxCount() ) {
			Debug.LogError( "Invalid Length! " + unitUIDs.Length );
			return;
		}

		for( int i=0; i<unitUIDs.Length; i++ ) {
			Set( i, unitUIDs[i] );
		}
	}

	/// <summary>
	/// Writes every slot of the current type, with -1 for absent ones, so a shorter party
	/// overwrites older saved values. For Battle, slot 0 goes to key adv_party_unit_0. Types
	/// without a prefix save nothing.
	/// </summary>
	public void SaveToPlayerPrefs()
	{
		string key = GetCurPartySaveKey( m_ePartyType );

		if( key == string.Empty ) {
			return;
		} 

		for( int i=0; i<GetCurPartyMaxCount(); i++ ) {
			long value = -1;
			if( m_dicPartyList.ContainsKey( i ) ) {
				value = m_dicPartyList[i];
			}
			string resultKey = key + i.ToString();
			PlayerPrefs.SetString( resultKey, value.ToString() );
		}
	}
	
	public void LoadFromPlayerPrefs()
	{
		Clear();
		m_dicPartyList = _get_from_playerPrabs( m_ePartyType );
	}

	public Dictionary<int, long> GetFromPlayerPrabs( PartyType ePartyType )
	{
		return _get_from_playerPrabs( ePartyType );
	}

	/// <summary>
	/// Reads each slot under the type's prefix, treating a missing key as -1. The number of slots
	/// read follows the current type's max count. A slot is kept only if it is not -1 and the UID
	/// still resolves, through GetSpiritInfo for Spirit and GetUnitInfo otherwise. UIDs that do not
	/// resolve leave gaps.
	/// </summary>
	private Dictionary<int, long> _get_from_playerPrabs( PartyType ePartyType )
	{
		Dictionary<int, long> resultparty = new Dictionary<int, long>();

		string key = GetCurPartySaveKey( ePartyType );
		
		if( key == string.Empty ) {
			return resultparty;
		}
		
		for( int i=0; i<GetCurPartyMaxCount(); i++ ) {
			string resultKey = key + i.ToString();
			string value = PlayerPrefs.GetString( resultKey, "-1" );
			// long.Parse throws if a stored value is not a number.
			long uid = long.Parse( value );
			if( uid == -1 ) {
					continue;
			}

			switch( ePartyType ) {
			case PartyType.Spirit:
					if( Info.GetSpiritInfo( uid ) == null ) {
						continue;
					}
				break;
			default:
					if( Info.GetUnitInfo( uid, true ) == null ) {
						continue;
					}
				break;
			}
			resultparty.Add( i, uid );
		}

		// A LenusAI party with fewer than the full slot count is discarded and rebuilt with
		// negative UIDs, where slot i gets -100 - i. Three slots therefore give -100, -101 and
		// -102.
		if( ePartyType == PartyType.LenusAI && resultparty.Count < GetCurPartyMaxCount() ) {
			resultparty.Clear();
			for( int i=0; i<GetCurPartyMaxCount(); i++ ) {
				resultparty.Add( i, (-100 - i) );
			}
		}

		return resultparty;
	}

	/// <summary>
	/// Casts each index from 0 to the number of PartyType names minus one to PartyType and deletes
	/// that type's slot keys. It then empties the in-memory party.
	/// </summary>
	public void DeleteAllPlayerPrefs()
	{
		int enumLength = System.Enum.GetNames( typeof( PartyType ) ).Length;
		for( int j=0; j<enumLength; j++ ) {
			for( int i=0; i<GetPartyMaxCount( (PartyType)j ); i++ ) {
				string resultKey = GetCurPartySaveKey( (PartyType)j ) + i.ToString();
				PlayerPrefs.DeleteKey( resultKey );
			}
		}
		Clear();
	}
	#region 영원의 숲
	/// <summary>
	/// Saves one slot of a forest party directly, without touching the in-memory map. The forest
	/// type comes from GetEternityForestPartyType.
	/// </summary>
	public void SaveToEternityForestPlayerPrefs( byte num, int idx, long uid )
	{
		PartyType ePartyType = GetEternityForestPartyType(num);
		string key = GetCurPartySaveKey( ePartyType );
		
		if( key == string.Empty ) {
			return;
		}
		string resultKey = key + idx.ToString();
		PlayerPrefs.SetString( resultKey, uid.ToString() );
	}

	public void DeleteEternityForestPlayerPrefs()
	{
		int enumLength = System.Enum.GetNames( typeof( PartyType ) ).Length;
		for( int j=0; j<enumLength; j++ ) {
			PartyType ePartyType = (PartyType)j;
			// Only PartyType values 32 through 39 have their keys deleted.
			if( (int)ePartyType < 32 || (int)ePartyType > 39 ) {continue;}
			for( int i=0; i<GetPartyMaxCount( ePartyType ); i++ ) {
				string resultKey = GetCurPartySaveKey( ePartyType ) + i.ToString();
				PlayerPrefs.DeleteKey( resultKey );
			}
		}
	}

	public PartyType GetEternityForestPartyType( byte byNum )
	{
		PartyType ePartyType = PartyType.None;

		// The forest type is chosen from PageEternityForest.enterInfo.m_byForestNum. Numbers
		// outside 1 to 7 give PartyType.None, which has no save key.
		switch( PageEternityForest.enterInfo.m_byForestNum ) {
		case 1: ePartyType = PartyType.EternityForest_1; break;
		case 2: ePartyType = PartyType.EternityForest_2; break;
		case 3: ePartyType = PartyType.EternityForest_3; break;
		case 4: ePartyType = PartyType.EternityForest_4; break;
		case 5: ePartyType = PartyType.EternityForest_5; break;
		case 6: ePartyType = PartyType.EternityForest_6; break;
		case 7: ePartyType = PartyType.EternityForest_7; break;
		default: break;
		}

		return ePartyType;
	}
	#endregion

	/// <summary>
	/// Compacts the stored slots to consecutive indices from 0 and saves them, so {0:42, 2:7}
	/// becomes {0:42, 1:7}.
	/// </summary>
	public void Trim()
	{
		List<long> listLongParty = GetPartyAsList();
		m_dicPartyList.Clear();
		
		for (int i = 0; i < listLongParty.Count; i++)
			m_dicPartyList.Add(i, listLongParty[i]);
		
		SaveToPlayerPrefs();
	}
}
