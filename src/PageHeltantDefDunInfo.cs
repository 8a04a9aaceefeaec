/*
 * Shows the details of one Heltant defence area in a small page: zone image and grade, state and
 * description, a remaining time with a gauge, the conquest reward, monster slots, the field effect
 * and a count of users in the area. Awake finds every child widget once by path. RefreshInfo must
 * then run with an area index. It reads the live area state from PageHeltantDefence.obj and the
 * static area data, writes the entry zone, dungeon and attack flag into PageHeltantDefence
 * statics, fills each widget and may ask the server for the user list, which SetUserList later
 * shows. Update counts down the occupation time, and Move and OpenSetParty act on the state left
 * by the last refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UtilSys;
using JDict;
using JClass;
using ContainerSys;

public class PageHeltantDefDunInfo : PageTiny {
	/// <summary>
	/// Set in OnEnable, and cleared in OnDestroy only while it still points at this instance, so
	/// destroying an older page does not unset a newer one.
	/// </summary>
	public static PageHeltantDefDunInfo obj;

	private Image imgZoneImage;
	private Text textZoneNum;
	private Text textZoneType;
	private Text textZoneState;
	private Text textZoneStateDesc;

	private GameObject objRemainPart;
	private Text textRemainTime;
	private Image textRemainGauge;
	private Text textRemainGaugeVal;

	private Button btnMove;
	private Button btnOpenSetParty;
	private Text textOpenSetParty;

	private DynamicSlot rewardSlot;
	private GameObject objEmptyReward;

	/// <summary>
	/// At most five monsters are shown; the first filled slot always gets the boss mark.
	/// </summary>
	private DynamicSlot[] monSlot = new DynamicSlot[ 5 ];
	private Text textEmptyMon;

	private Text textUserList;
	private Image imgUserList;
	private MagicEffectElt fieldEff;
	private Text fieldEffDesc;

	private GameObject objGetReward;
	private Text textGetRewardDesc;

	/// <summary>
	/// Area state from the last RefreshInfo; the parameterless refresh, Update and both button
	/// handlers read it, so a refresh must come first.
	/// </summary>
	private JHeltantDefAreaInfo jInfo;
	/// <summary>
	/// Target area for Move, written by _check_move; -1 when the player already stands on an
	/// adjacent area.
	/// </summary>
	private short move_idx = -1;
	/// <summary>
	/// A realtimeSinceStartup value at which occupation ends; Update subtracts the current time
	/// from it.
	/// </summary>
	private float timeToEndDef;

	public PageHeltantDefDunInfo() { }


	private void OnEnable() {
		obj = this;
	}


	protected override void OnDestroy() {
		base.OnDestroy();

		if( obj == this )	obj = null;
	}


	protected override void Awake() {
		base.Awake();


		// IN and OUT work as a path stack, so every IN needs a matching OUT; CHILD paths resolve
		// under the current level, e.g. "State" lies under Board/ZoneInfo/StateInfo.
		Smart.BeginSearch( this );
		{
			Smart.IN( "Board" );
			{
				Smart.IN( "ZoneInfo" );
				{
					imgZoneImage		= Smart.CHILD<Image>( "ZoneImageFrame/Mask/Image" );

					textZoneType		= Smart.CHILD<Text>( "ZoneImageFrame/Type/Text" );
					textZoneNum			= Smart.CHILD<Text>( "ZoneImageFrame/ZoneNum" );

					Smart.IN( "StateInfo" );
					{
						textZoneState		= Smart.CHILD<Text>( "State" );
						textZoneStateDesc	= Smart.CHILD<Text>( "Desc" );

						objRemainPart	= Smart.CHILD( "RemainPart" ).gameObject;
						textRemainTime	= Smart.CHILD<Text>( "RemainPart/RemainTime" );
						textRemainGauge	= Smart.CHILD<Image>( "RemainPart/FrameGauge/Gauge" );
						textRemainGaugeVal	= Smart.CHILD<Text>( "RemainPart/FrameGauge/Val" );
					}
					Smart.OUT();
				}
				Smart.OUT();

				Smart.IN( "ZoneExtraInfo" );
				{
					rewardSlot			= Smart.CHILD<DynamicSlot>( "RewardInfo/Slot" );
					// These slots only display content, so their buttons stay disabled.
					rewardSlot.SetBtnEnable( false );

					objEmptyReward		= Smart.CHILD( "RewardInfo/Empty" ).gameObject;
					objGetReward		= Smart.CHILD( "RewardInfo/GetRewardIcon" ).gameObject;
					textGetRewardDesc	= Smart.CHILD<Text>( "RewardInfo/GetRewardDesc" );

					for( int i = 0; i < monSlot.Length; ++i ) {
						monSlot[i]		= Smart.CHILD<DynamicSlot>( "MonGroup/Slot" + i );
						monSlot[i].SetBtnEnable( false );
					}

					textEmptyMon		= Smart.CHILD<Text>( "MonGroup/Empty" );

					fieldEff			= Smart.CHILD<MagicEffectElt>( "MonGroup/FieldEff" );
					fieldEffDesc		= Smart.CHILD<Text>( "MonGroup/FieldEff/Desc" );

					textUserList		= Smart.CHILD<Text>( "UserList" );
					imgUserList			= Smart.CHILD<Image>( "UserList/Icon" );
				}
				Smart.OUT();
			}
			Smart.OUT();


			btnMove					= Smart.CHILD<Button>( "BtnMove" );

			btnOpenSetParty			= Smart.CHILD<Button>( "BtnBattle" );
			textOpenSetParty		= Smart.CHILD<Text>( "BtnBattle/Text" );
		}
		Smart.OUT();
	}


	/// <summary>
	/// Lets outside updates refresh this page only when they concern the area currently shown.
	/// </summary>
	public void RefreshInfoIfSameArea( short sAreaIdx ) {
		if( jInfo.m_sAreaIdx == sAreaIdx )
			RefreshInfo( jInfo.m_sAreaIdx );
	}


	public void RefreshInfo() { RefreshInfo( jInfo.m_sAreaIdx ); }
	public void RefreshInfo( short sAreaIdx ) {
		jInfo = PageHeltantDefence.obj.FindAreaInfo( sAreaIdx );

		var dict = Info.HeltantDef.GetHeltantDefAreaInfo( jInfo.m_sAreaIdx );
		// jInfo is already replaced at this point, but the widgets keep their old contents when no
		// static data exists.
		if( dict == null )	return;

		PageHeltantDefence.enterZoneIdx	= jInfo.m_sAreaIdx;
		PageHeltantDefence.enterDunID	= dict.m_sDunID;
		PageHeltantDefence.isAtkDun		= !jInfo.m_bUserArea;		// 전장 타입이 아니라면 존 클리어하는 것으로 간주.


		// The sprite name is a prefix plus the grade, e.g. a user area of grade 3 gives
		// "IconHeltantDefUser3".
		string strImag = ( jInfo.m_bUserArea == true ) ? "IconHeltantDefUser" : "IconHeltantDefMon";
		strImag += dict.m_byGrade.ToString();
		imgZoneImage.sprite = ContainerSys.TexContainer.single.GetSprite( strImag );

		textZoneType.text		= dict.GetGradeName();
		textZoneNum.text		= dict.m_sAreaNum.ToString();

		bool bImOccupied		= ( jInfo.m_byAreaState == 1 );	// 내가 점령중인 땅인가? 
		// Only state 0 gets the green colour and the first message; any other state value gets the
		// red one.
		string strStateColor	= ( jInfo.m_byAreaState == 0 ) ? "00ee00" : "ff0000";
		string strStateMsg		= STR.Get( ( jInfo.m_byAreaState == 0 ) ? "UI2060" : "UI2061" );	// "승리", "패배"
		string strDescMsg		= STR.Get( ( jInfo.m_bUserArea == true ) ? "UI2064" : "UI2063" );	// "아직 점령당하지 않은 병력이 가득차있는 지역" or "병력이 가득찬 기본 적진"

		// Own occupation overrides the description; otherwise an NPC area of grade 1 gets its own
		// text.
		if( bImOccupied == true )
			strDescMsg = STR.Get( "UI2062" );	// "나의 부대가 주둔중인 지역"
		else if( jInfo.m_bUserArea == false && dict.m_byGrade == 1 )
			strDescMsg = STR.Get( "UI2058" );		// "기본 진영"

		textZoneState.text		= STR.Get( "UI2059" ) + " : <color='#" + strStateColor + "'><size=36>" + strStateMsg + "</size></color>";
		textZoneStateDesc.text	= strDescMsg;

		// Shown when the state is non-zero or for an NPC area of any grade but 1; hidden for a
		// state-0 user area and a state-0 grade-1 NPC area.
		objRemainPart.SetActive( jInfo.m_byAreaState != 0 || ( jInfo.m_bUserArea == false && dict.m_byGrade != 1 ) );		// 공격 실패 기본 진영이면 비활성. 
		if( objRemainPart.activeSelf == true ) {
			// Example: current real time 130, a list-timer progress of 30 and 600 server seconds
			// give 700, so Update shows 570 right away.
			timeToEndDef			= Time.realtimeSinceStartup - RemainTime.GetProgress( RemainTime.EType.eHeltantDefListTime ) + jInfo.m_nAttackRemainTime;

			// When not occupied, recovery minutes are converted to seconds, e.g. 5 becomes 300.
			textRemainTime.text		= STR.Get( ( bImOccupied  ? "UI2065" : "UI2066" ), Info.TimeToString( bImOccupied ? jInfo.m_nAttackRemainTime : dict.m_sDefRecoveryTime * 60, 2, true ) );	// "점령 남은 시간 : 01:59" / "회복까지 남은 시간 : 02:31"
			float fMax				= ( bImOccupied  ) ? dict.m_sMaxUserDefCnt : jInfo.m_sMaxDefCnt;
			float fRemain			= ( bImOccupied  ) ? jInfo.m_sUserDefRemainCnt : jInfo.m_sRemainDefCnt;
			textRemainGaugeVal.text = STR.Get( ( bImOccupied  ? "UI2067" : "UI2068" ), fRemain.ToString(), fMax.ToString() );	// "10 / 100""점령한 유저 : 0 / 300"

			// Width scales with the parent: a 200 px parent with 30 of 120 gives 50 px.
			textRemainGauge.rectTransform.SetSizeWithCurrentAnchors( RectTransform.Axis.Horizontal, ( textRemainGauge.transform.parent as RectTransform ).rect.width * fRemain / fMax );
		}


		// Also sets move_idx, which Move reads later.
		bool bCanMove = _check_move( dict );
		UIEnabler.Set( btnMove, bCanMove, false );

		// Enabled only for the user's own occupation or for NPC areas; OpenSetParty repeats its
		// own checks and explains any refusal.
		UIEnabler.Set( btnOpenSetParty, bImOccupied || jInfo.m_bUserArea == false, false );
		textOpenSetParty.text	= STR.Get( ( jInfo.m_bUserArea == true ) ? "UI1974" : "UI1973" );		// 원정 / 침공

		
		// 보상 처리
		var rwInfo = Info.Reward.GetRewardHelDefConquer( jInfo.m_sAreaIdx );
		if( rwInfo != null )	rewardSlot.SetRewardInfo( rwInfo.GetReward(), true, true );
			
		rewardSlot.gameObject.SetActive( rwInfo != null );
		objEmptyReward.SetActive( rwInfo == null );

		// 보상 받음
		objGetReward.SetActive( jInfo.m_bReward );
		textGetRewardDesc.text		= ( jInfo.m_bReward == true ) ? STR.Get( "UI2080" ) : string.Empty;
		var size				= ( rewardSlot.transform as RectTransform ).anchoredPosition;
		// The slot sits higher (-10) when the reward is taken, to leave room for the description
		// text, and lower (-25) otherwise.
		size.y					= ( jInfo.m_bReward == true ) ? -10.0f : -25.0f;
		( rewardSlot.transform as RectTransform ).anchoredPosition	=  size;

		// The reward slot is greyed out once the reward has been received.
		UIEnabler.Set( rewardSlot.gameObject, jInfo.m_bReward == false, false );


		// 몬스터 정보
		for( int i = 0; i < monSlot.Length; ++i )
			monSlot[i].gameObject.SetActive( false );
		bool bMonAbleArea = true;
		// 점령한 유저,  (NPC Zone이고 등급이 1인 적진 기지 아님!)
		if( jInfo.m_bUserArea == true ) {
			// User areas show wave monsters only while the state is 1.
			bMonAbleArea		= ( jInfo.m_byAreaState == 1  );
			var def_wave		= Info.HeltantDef.GetHeltantDefWaveInfo( dict.m_sWaveID );
			if( def_wave != null )
				_set_mon_info( def_wave.m_listMonGroupID );

			textEmptyMon.text	= STR.Get( "UI2070" );
		}
		// NPC Zone
		else {
			bMonAbleArea		= ( dict.m_byGrade != 1 );
			// An NPC area has a single group, taken from its dungeon and wrapped into a list.
			_set_mon_info( ( JShort )Info.Dungeon.GetMonsterGroup( dict.m_sDunID ) );

			textEmptyMon.text	= STR.Get( "UI2073" );
		}

		textEmptyMon.gameObject.SetActive( bMonAbleArea == false );
		for( int i = 0; i < monSlot.Length; ++i )
			monSlot[i].gameObject.SetActive( monSlot[i].gameObject.activeSelf && bMonAbleArea == true );

		// Hidden until SetUserList fills it.
		textUserList.gameObject.SetActive( false );

		bool user_list_rq = false;
		// 1. 유저가 점령중이면 유저 정보는 무조건 돌아온다.
		if( jInfo.m_byAreaState != 0 ) {
			user_list_rq			= true;
		}
		// 2. 유저타입이 아닌 존에서 방어하고있는 유저가 남아있을 경우에만 돌아온다. 
		else if( jInfo.m_bUserArea == false && jInfo.m_sMaxDefCnt - jInfo.m_sRemainDefCnt > 0 ) {
			user_list_rq			= true;
		}

		if( user_list_rq == true )
			FenviDex.JNetClient.Obj.HeltantDefEnterUserList_REQ( jInfo.m_sAreaIdx );

		JDictMagicEffectInfo eff = Info.MagicEff.GetEffect( dict.m_sFieldEffID );
		// Shown only when monsters are visible and the effect id resolves; its strength uses the
		// account level and the area's ratio.
		fieldEff.gameObject.SetActive( bMonAbleArea && eff != null );
		if( fieldEff.gameObject.activeSelf ) {
			fieldEff.SetEffID( 0, ( short )eff.m_sID, ( byte )Info.accountLv, 1, dict.m_fAbStateRatio );
			fieldEffDesc.text = STR.Get( "UI1837", AbStateInfo.getAbnormalStr( eff.m_eAbState ) );
			fieldEffDesc.color = AbStateInfo.getAbnormalCol( eff.m_eAbState );
		}

	}


	/// <summary>
	/// A user area is always movable and becomes its own target. For an NPC area the adjacent list
	/// is scanned for the shortest reachable path, skipping -1. If the player stands on one of
	/// those areas, the scan stops, the target becomes -1 and the result is false. Example: lengths
	/// 3, -1, 2 with the player elsewhere choose the third area and return true.
	/// </summary>
	private bool _check_move( JDictHeltantDefArea dict ) {
		int move_len	= int.MaxValue;
		bool bCanMove	= jInfo.m_bUserArea;

		if( bCanMove == true ) {
			move_idx	= jInfo.m_sAreaIdx;
		}
		else {
			bool bCanMoveBecauseImThere		= false;
			for( int i = 0; i < dict.m_listMoveAreaIdx.Count; ++i ) {
				short area					= dict.m_listMoveAreaIdx[ i ];
				var length					= PageHeltantDefence.obj.GetMovePathLength( area );
				if( length != -1 && length < move_len ) {
					move_len				= length;
					move_idx				= area;
				}

				if( PageHeltantDefence.jMyInfo.m_sCurAreaIdx == area ) {
					bCanMoveBecauseImThere	= true;
					move_idx				= -1;
					break;
				}
			}

			if( move_len != -1 && move_len != int.MaxValue && bCanMoveBecauseImThere == false )
				bCanMove = true;
		}

		return bCanMove;
	}


	void Update() {
		// Counts down only in state 1 and stops updating at zero; the text is compared first so it
		// is not reassigned every frame.
		if( jInfo.m_byAreaState == 1 ) {
			int remainTime = Mathf.CeilToInt( timeToEndDef - Time.realtimeSinceStartup );
			if( remainTime > 0 ) {
				string setText	= STR.Get( "UI2065", Info.TimeToString( remainTime, 2, true ) );
				if( textRemainTime.text != setText )	textRemainTime.text = setText;
			}
		}
	}


	/// <summary>
	/// Location checks come first, then the play count; a count of zero starts a purchase instead
	/// of opening the party page.
	/// </summary>
	public void OpenSetParty() {
		if( jInfo.m_bUserArea == true ) {
			if( PageHeltantDefence.jMyInfo.m_sCurAreaIdx != jInfo.m_sAreaIdx ) {
				PageMgr.AddSystemMessage( "UI2076", string.Empty, string.Empty, string.Empty );	// "점령하기 위해선 주둔지역(말풍선)으로 부터\n인접한 지역으로 이동해 주세요."
				return;
			}
		}
		else {
			var zone = Info.HeltantDef.GetHeltantDefAreaInfo( jInfo.m_sAreaIdx );
			if( zone != null && zone.m_byGrade == 1 ) {
				PageMgr.AddSystemMessage( "UI2077", string.Empty, string.Empty, string.Empty );		// "메인 진영은 공격할 수 없습니다."
				return;
			}

			if( PageHeltantDefence.obj.CheckMoveIdx( jInfo.m_sAreaIdx, -1 ) == false ) {
				PageMgr.AddSystemMessage( "UI2078", string.Empty, string.Empty, string.Empty );		// "침공하기 위해선 지역간 이동으로 닿을 수 있는 곳이여야 합니다."
				return;
			}
		}

		// Reached only after the location checks pass, whether the area is a user area or an NPC
		// area.
		if( PageHeltantDefence.jMyInfo.m_sPlayRemainCnt == 0 ) {
			PageHeltantDefence.obj.BuyHeltantDefPlayCnt();
			return;
		}


		Info.OpenPageSetParty( PartyType.HeltantDef );
	}


	/// <summary>
	/// Uses the target chosen during the last refresh, then closes this page.
	/// </summary>
	public void Move() {		
		PageHeltantDefence.obj.StartAutoMove( move_idx );
		PageMgr.RemoveTop( this );
	}


	private void _set_mon_info( JShort sMonGroupID ) {
		var list		= new List<JShort>();
		list.Add( sMonGroupID );

		_set_mon_info( list );
	}


	/// <summary>
	/// isAtkDun, set in RefreshInfo, chooses the source: an attack dungeon expands its first group
	/// into monsters; otherwise each id is looked up as a boss and missing ones are skipped. Ids
	/// past the fifth are dropped.
	/// </summary>
	private void _set_mon_info( List<JShort> listMonGroupID ) {
		// An empty list leaves all slots hidden.
		if( listMonGroupID.Count == 0 )	return;

		List<short> listMonID	= new List<short>();

		// 공격해서 넘어오는 던전이라면 하나의 그룹만 넘어온다.
		if( PageHeltantDefence.isAtkDun == true ) {
			short monGroupId	= ( short )listMonGroupID[ 0 ];
			listMonID			= Info.Unit.GetMonList( monGroupId );
		}
		// 마지막 지역(대부분 보스지역)이라면 리스트 아래 그룹이 몬스터 그룹 리스트를 가지고 있다.
		else {
			listMonID			= new List<short>();
			for( int i = 0; i < listMonGroupID.Count; ++i ) {
				var info		= Info.Unit.GetBossMonInfo( ( short )listMonGroupID[i] );
				if( info == null )		continue;

				listMonID.Add( ( short )info.m_sUnitID );
			}
		}


		for( int i = 0; i < listMonID.Count; ++i ) {
			if( i >= 5 )	break;

			_set_mon_slot( i, listMonID[ i ], i == 0 );
		}	
	}


	/// <summary>
	/// The level is one below the max experience of a target level: account level + 1 capped at 80
	/// for the boss, and at least 1 otherwise. E.g. account 80 gives level 80 for both; account 0
	/// gives level 1 for both.
	/// </summary>
	private void _set_mon_slot( int idx, short id, bool boss ) {
		int accountLv		= Info.accountLv;

		monSlot[ idx ].SetBtnEnable( false );
		monSlot[ idx ].SetUnitID( id, 0, 0 );
		if( boss == true ) {
			monSlot[idx].SetBossMark( true );
			monSlot[idx].SetUnitLv( Info.Unit.GetUnitMaxExp( Mathf.Min( 80, accountLv + 1 ) ) - 1 );	// 보스는 계정렙 + 1, 최대치 80렙 이상은 안되게...
		}
		else {
			monSlot[idx].SetUnitLv( Info.Unit.GetUnitMaxExp( Mathf.Max( 1, accountLv ) ) - 1 );						// 몬스터는 계정렙, 최소 1렙보다는 높게...
		}
		monSlot[ idx ].DestroyGarbageChild();
		monSlot[ idx ].gameObject.SetActive( true );
		TooltipCreator.Add( monSlot[ idx ], false );
	}


	/// <summary>
	/// Finds the user's own entry by nickname and puts jMyInfo first in its place. If the user is
	/// present and has not taken the reward, the reward slot moves up, shows the UI2092 text and is
	/// disabled. The shown count includes the user.
	/// </summary>
	public void SetUserList( JHeltantDefEnterInfo info ) {
		int find_idx = -1;
		for( int i = 0; i < info.listUserInfo.Count; ++i ) {
			if( info.listUserInfo[ i ].m_strNick == info.jMyInfo.m_strNick ) {
				find_idx = i;
				break;
			}
		}

		if( find_idx > -1 ) {
			info.listUserInfo.RemoveAt( find_idx );
			info.listUserInfo.Insert( 0, info.jMyInfo );	// 리스트 제일 앞으로 보낸다.

			if( jInfo.m_bReward == false ) {
				textGetRewardDesc.text		= STR.Get( "UI2092" );
				var size					= ( rewardSlot.transform as RectTransform ).anchoredPosition;
				size.y						= -10.0f;
				( rewardSlot.transform as RectTransform ).anchoredPosition	=  size;

				UIEnabler.Set( rewardSlot.gameObject, false, false );
			}
		}

		textUserList.gameObject.SetActive( true );
		textUserList.text = STR.Get( ( jInfo.m_bUserArea ) ? "UI2071" : "UI2072", info.listUserInfo.Count.ToString() );
		TooltipCreator.Add( jInfo, info, imgUserList.transform );		// 업데이트가 너무 자주 임으로 최초 생성 인덱스로 넘겨줌
	}
}
