/*
 * Shows the floor list, the selected floor's enemies and rewards, and the all-clear reward gauge,
 * keeping shared floor state in static fields that other pages read. dictInfo is filled before the
 * page opens. Start builds one list element per entry, sorted by grade, and reselects the index
 * remembered in PlayerPrefs. SelectList fades a curtain, and under it _refresh_info writes
 * enterInfo and enterGrade, which SetParty and the choice page rely on. ChangeGrade edits an entry
 * in place and reselects it.
 */
using System.Collections;
using System.Collections.Generic;
using UtilSys;
using JClass;
using JDict;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PageEternityForest : PageMgr {

	public static string	playerPrefs	= "eternity_forest_last_select_idx";
	public static JUnitInfo	helperUnit	= null;
	public static JEternityForestInfo enterInfo	= null;
	public static byte		enterGrade	= 0;
	public static float		appearTime	= 0f;
	public static bool		isGetTotalReward	= false;
	public static bool		isFirstEnter	= false;

	/// <summary>
	/// Remaining HP rates keyed by unit UID, read through GetHPRate, which treats an absent UID as
	/// full health.
	/// </summary>
	public static Dictionary<long, float >	dictRemainHP	= new Dictionary<long, float>();
	/// <summary>
	/// Floor entries keyed by forest number; _set_info, GetTotalReward and ChangeGrade all read it,
	/// and ChangeGrade changes entries in place.
	/// </summary>
	public static Dictionary<byte, JEternityForestInfo>	dictInfo	= new Dictionary<byte, JEternityForestInfo>();

	public static PageEternityForest obj;

	private	int	_last_select_idx		= -1;

	private	DynamicSlot[] slot		= new DynamicSlot[3];
	public	Image		imgFull;
	public	Image[]		imgBoxEff;
	public	Text		textGrade;
	public	Text		textName;
	public	Text		textRewardGold;
	public	Text		textRewardPoint;
	public	Text		textGaugeVal;
	public	Button		btnReward;
	public	ScrollRect	scrollRect;
	public	GUIMagicEffect	buffIcon;

	public	GameObject	objExist;
	public	GameObject	objDisplay;
	public	GameObject	objFinish;
	public	GameObject[]	objShadows;

	public	RectTransform	rtList;

	public	RectTransform	rtFrameGauge;
	public	RectTransform	rtGauge;

	List< EternityForestElt >	listElt			= new List<EternityForestElt>();

	public	UIColorAnim		m_animCurtain;
	private	float			fTime;
	/// <summary>
	/// Set for the length of the curtain coroutine; SelectList drops calls while it is true,
	/// including the reselect from ChangeGrade.
	/// </summary>
	private	bool		animating	= false;
	private void OnEnable() {
	
		obj	= this;
	}
	protected override void OnDestroy() {
	
		base.OnDestroy();
		if ( obj == this ) {
			obj	= null;
		}
	}
	/// <summary>
	/// Clears entry and HP state; isGetTotalReward and isFirstEnter are left as they are.
	/// </summary>
	public static void Init() {
	
		helperUnit	= null;
		enterInfo	= null;
		enterGrade	= 0;
		appearTime	= 0f;

		dictRemainHP.Clear();
		dictInfo.Clear();
	}
	// 이 UID의 용사의 남은 HP 비율을 계산함 (모든 hp는 동일함)
	public static float GetHPRate( long uid ) {
	
		if ( dictRemainHP.ContainsKey( uid ) == false ) {
		
			return 1f;
		}

		return Mathf.Clamp( dictRemainHP[uid], 0f, 1f );
	}
	public static float GetEnemyHPRate( long uid ) {
	
		if ( enterInfo == null ) {
		
			return 1f;
		}

		// Bot HP keys are bytes, so only the low eight bits of uid count; a uid of 259 looks up
		// key 3.
		byte cuid	= ( byte )uid;

		if ( enterInfo.m_dicBotUnitHPInfo.ContainsKey( cuid ) == false ) {
		
			return 1f;
		}

		return Mathf.Clamp( enterInfo.m_dicBotUnitHPInfo[cuid].GetHPRate(), 0f, 1f );
	}
	public static string ChangeColorGrade( byte byGrade ) {
	
		JDictEternityForestInfo jInfo	= Info.EternityForest.GetEternityForestInfo( byGrade );

		// Returns an empty string when the grade has no table entry; grades 1 to 5 each open with
		// their own color tag around the localized grade name.
		if ( jInfo == null ) {
		
			return string.Empty;
		}

		string	retString	= string.Empty;

		switch ( byGrade ) {
		
			case 1:		retString	= "<color=#eeeeee>";		break;	// 흰색
			case 2:		retString	= "<color=#89da53>";		break;	// 초록색
			case 3:		retString	= "<color=#53a6dd>";		break;	// 파란색
			case 4:		retString	= "<color=#c057ed>";		break;	// 보라색
			case 5:		retString	= "<color=#ff0000>";		break;	// 빨강색
		}

		return retString + STR.Get( jInfo.m_strName ) + "</color>";
	}
	protected override void Awake() {
	
		base.Awake();

		Smart.BeginSearch(this);
		Smart.IN("Board/Right/Display/EnemyInfo");

		// Binds slots Enemy1 to Enemy3 under the enemy info panel and turns off their buttons.
		for ( int n=0; n<this.slot.Length; ++n ) {
		
			this.slot[n]	= Smart.CHILD< DynamicSlot >( "Enemy" + ( n + 1 ).ToString() );
			this.slot[n].SetBtnEnable( false );
		}

		Smart.OUT();

		this.m_animCurtain.ChangeColor(new Color(0, 0, 0, 0), 0, false, 1f);

		// Read before the reset below, so this opening still restores the earlier selection;
		// resetting the stored index to 0 only affects later openings.
		_last_select_idx	= PlayerPrefs.GetInt( playerPrefs );

		// 재시작하였고. 클릭한 수가 있다면 reset
		if ( isFirstEnter ) {
		
			isFirstEnter	= false;

			PlayerPrefs.SetInt( playerPrefs, 0 );
			Info.partyList.DeleteEternityForestPlayerPrefs();
		}
	}
	protected override void Start() {
	
		base.Start();

		ContainerSys.MusicContainer.single.Play( "peaceful.heights.of.tranquil.beauty" );

		_set_info();
	}
	protected override void Update() {
	
		base.Update();

        if (!imgBoxEff[0].IsActive())
        {
            return;
        }

		fTime	+= Time.deltaTime;

		// Both scales pulse between 1 and 1.15 following sin squared, repeating about every 1.26
		// seconds (pi over 2.5).
		float xx	= Mathf.Sin( fTime * 2.5f );
		xx			= 1 + ( xx * xx * 0.15f );
		float yy	= Mathf.Sin( fTime * 2.5f );
		yy			= 1 + ( yy * yy * 0.15f );

		imgBoxEff[0].rectTransform.localScale	= new Vector3( xx, xx, 1f );
		imgBoxEff[1].rectTransform.localScale	= new Vector3( yy, yy, 1f );

		// Rotation advances in whole-degree steps: the first effect turns clockwise at 4 degrees
		// per second, the second counterclockwise at 8.
		imgBoxEff[0].rectTransform.eulerAngles	= new Vector3( 0f, 0f, -Mathf.CeilToInt( fTime * 4 ) );
		imgBoxEff[1].rectTransform.eulerAngles	= new Vector3( 0f, 0f, Mathf.CeilToInt( fTime  * 8 ) );
	}

	void _set_info() {
	
		List< JEternityForestInfo >	list		= new List<JEternityForestInfo>();

		foreach ( JEternityForestInfo jInfo in dictInfo.Values ) {
		
			list.Add( jInfo );
		}

		list.Sort( delegate( JEternityForestInfo x, JEternityForestInfo y ) {
		
			if ( x.m_byGrade < y.m_byGrade ) {
			
				return -1;
			} else if ( x.m_byGrade > y.m_byGrade ) {
			
				return 1;
			}

			return 0;
		});

		listElt.Clear();

		float	count	= 0f;
		float	posy	= 0f;

		for ( int n=0; n<list.Count; ++n ) {
		
			GameObject	go		= Instantiate( UIContainer.single.Get( "EternityForestElt" ) );
			go.name				= "Elt" + n.ToString();

			RectTransform	rt	= ( RectTransform )go.transform;
			rt.SetParent( rtList );
			rt.InitTransform();
			rt.anchorMin		= new Vector2( 0.5f, 1f );
			rt.anchorMax		= new Vector2( 0.5f, 1f );
			// Stacks elements downward with a 5-unit gap; with a height of 100, element 0 centers
			// at -57.5 and element 1 at -162.5.
			rt.anchoredPosition	= new Vector2( 0, -( n + 0.5f ) * ( rt.rect.height + 5 ) - 5 );

			EternityForestElt	src	= go.GetComponent< EternityForestElt >();
			src.SetInfo( list[n] );

			listElt.Add( src );

			// Tracks the bottom of the last element plus a 5-unit margin; for two elements of
			// height 100 this is -220, giving a content height of 220.
			posy	= rt.anchoredPosition.y - ( rt.rect.height + 5 ) * 0.5f - 5;

			if ( list[n].m_bIsVictory == true ) {
			
				count++;
			}

			// Reselects the remembered floor while building, when only the elements created so far
			// are in listElt.
			if ( n == _last_select_idx ) {
			
				SelectList( list[n] );
			}
		}

		rtList.SetSizeWithCurrentAnchors( RectTransform.Axis.Vertical, -posy );

		// The last index pins the scroll to the bottom; otherwise it uses 1 - idx/count, so index
		// 2 of 5 gives 0.6.
		float	moveToPos	= _last_select_idx == list.Count - 1 ? 0f : 1f - ( ( float )_last_select_idx/ ( float )list.Count );

		scrollRect.verticalNormalizedPosition   = moveToPos;

		float	ratio	= Mathf.Clamp( count / list.Count, 0f, 1f );

		textGaugeVal.text	= count.ToString() + "/" + list.Count.ToString();
		// The gauge fills the parent width minus its left inset on both sides; 3 of 5 cleared with
		// a 400-wide parent and inset 10 gives 0.6 × 380 = 228.
		float	width		= ratio * ( rtGauge.parent.GetComponent< RectTransform >().rect.width - ( rtGauge.anchoredPosition.x * 2f ) );

		rtGauge.SetSizeWithCurrentAnchors( RectTransform.Axis.Horizontal, width );
	
		// 툴팁 갱신
		List< JRewardInfo >	list2		= new List<JRewardInfo>();
		list2.Add( new JRewardInfo( EMoneyType.eGold, ( short )-1, Info.Statics.GetEternityForestAllRewardGold() ) );
		list2.Add( new JRewardInfo( EMoneyType.eEternityForestPoint, ( short )-1, Info.Statics.GetEternityForestAllRewardPoint() ) );

		TooltipCreator.Add( EContentType.eEternityForest, list2, rtFrameGauge );
		TooltipCreator.Add( EContentType.eEternityForest, list2, btnReward.transform );

		RefreshBtnReward();
	}
	public void RefreshBtnReward() {
	
		// Button and box effects are active only while the reward is unclaimed and the server
		// alarm flag for it is set.
		Info.SetButtonEnable( btnReward, ( isGetTotalReward == true ) ? ( false ) : ( AlarmIcon.jAlarm.m_bAlramEternityForestAllReward ), false );

		for ( int n=0; n<imgBoxEff.Length; ++n ) {
		
			imgBoxEff[n].gameObject.SetActive( ( isGetTotalReward == true ) ? ( false ) : ( AlarmIcon.jAlarm.m_bAlramEternityForestAllReward ) );
		}
	}
	public void SelectList( JEternityForestInfo jInfo ) {
	
		if ( this.animating == true ) {
		
			return;
		}

		int		select_idx	= 0;
		bool	canEnter	= false;

		for ( int n=0; n<listElt.Count; ++n ) {
		
			// Matches by forest number and marks only the matching element selected; whether it
			// can be entered comes from isExistUnit.
			bool	bCompare	= listElt[n].isCompare( jInfo.m_byForestNum );

			listElt[n].SetSelect( bCompare );

			if ( bCompare == true ) {
			
				canEnter	= listElt[n].isExistUnit();
				select_idx	= n;
			}
		}

		StartCoroutine( _change_info( jInfo, canEnter ) );

		PlayerPrefs.SetInt( playerPrefs, select_idx );
	}
	private	IEnumerator _change_info( JEternityForestInfo jInfo, bool bExist ) {
	
		this.animating	= true;

		this.m_animCurtain.FadeIn( 0.2f );

		// The 0.4-second wait lets the 0.2-second fade-in finish before the panel content changes
		// behind the curtain.
		yield return new WaitForSeconds( 0.4f );

		this._refresh_info( jInfo, bExist );

		this.m_animCurtain.FadeOut( 0.2f );

		this.animating	= false;
	}
	void _refresh_info( JEternityForestInfo jInfo, bool bExist ) {
	
		// These statics are what SetParty and the choice page later read as the chosen floor.
		enterInfo	= jInfo;
		enterGrade	= jInfo.m_byGrade;

		JDictTalkBoxUnit	talk	= Info.TalkBox.GetUnit( jInfo.m_siUnitID );
		if ( talk != null ) {
		
			imgFull.sprite	= ContainerSys.TexContainer.single.GetSprite( talk.m_strIcon + "_F" );
			// The portrait offset is authored for a 1024-wide image; a 512-wide image halves it,
			// so an m_fPosX of 200 lands at 165.
			float	rate	= imgFull.rectTransform.rect.width / 1024f;
			imgFull.rectTransform.anchoredPosition	= new Vector2( talk.m_fPosX * rate + 65f, 100f );
		}

		JDictEternityForestInfo	jInfo2	= Info.EternityForest.GetEternityForestInfo( jInfo.m_byGrade );
		// Without grade data the panel keeps the previous floor's grade, name, rewards and enemy
		// display.
		if ( jInfo2 == null ) {
		
			return;
		}

		appearTime		= jInfo2.m_fAppearCooltime;
		textGrade.text	= STR.Get( jInfo2.m_strName );

		DictUnitInfo	dict	= Info.Unit.GetUnit( jInfo.m_siUnitID );
		if ( dict != null ) {
		
			textName.text	= dict.m_strName;
		}

		for ( int n=0; n<jInfo2.m_listRewardInfo.Count; ++n ) {
		
			int	val		= jInfo2.m_listRewardInfo[n].m_nRewardValue;

			switch ( jInfo2.m_listRewardInfo[n].m_eMoneyType ) {
			
				case EMoneyType.eGold:
				{
					textRewardGold.text	= val.ToString();
				}
				break;
				case EMoneyType.eEternityForestPoint:
				{
					textRewardPoint.text	= val.ToString();
				}
				break;
			}
		}

		int n2	= 0;
		foreach ( JUnitHPInfo HP in jInfo.m_dicBotUnitHPInfo.Values ) {
		
			// At most three enemies are shown; entries beyond the slot count are skipped, in
			// dictionary enumeration order.
			if ( n2 >= this.slot.Length ) {
			
				continue;
			}

			this.slot[n2].Init();
			this.slot[n2].dontDestroyLv	= true;
			this.slot[n2].SetUnitInfo( HP );
			this.slot[n2].SetUnitHP( HP.GetHPRate() );

			n2++;
		}
		for ( int n=0; n<this.slot.Length; ++n ) {
		
			this.slot[n].gameObject.SetActive( n < jInfo.m_dicBotUnitHPInfo.Count );
		}

		for ( int n=0; n<objShadows.Length; ++n ) {
		
			objShadows[n].gameObject.SetActive( !jInfo.m_bIsVictory );
		}

		objExist.SetActive( !bExist && !jInfo.m_bIsVictory );
		objFinish.SetActive( jInfo.m_bIsVictory );

		JDictMagicEffectInfo jInfo3	= Info.MagicEff.GetEffect( ( short )jInfo2.m_sBuffID );
		buffIcon.SetUIBuff( jInfo3.m_sID, 1, 1, 64f );

		UIEnabler.Set( objDisplay, !jInfo.m_bIsVictory, true );

		// A missing unit greys the portrait with a new material on each refresh; null restores the
		// default UI material.
		this.imgFull.material	= ( bExist == false ) ? ( new Material( Shader.Find( "UI/Grey" ) ) ) : ( null );
	}

	/// <summary>
	/// Relies on enterInfo having been set by a selection; cleared floors and accounts below the
	/// required level get a message instead of the party page.
	/// </summary>
	public void SetParty() {
	
		// 이미 클리어한 층일 경우, "해당 층은 클리어 되었습니다." 
		if ( enterInfo.m_bIsVictory ) {

			PageMgr.AddSystemMessage( "eFRET_ETERNITYFOREST_DOUBLE_VICTORY", string.Empty, string.Empty, string.Empty );
			return;
		}

		// 코등 부족 체크. "코등 부족"
		if ( Info.accountLv < ( byte )Info.Statics.m_byReqLevel_EternityForest ) {
		
			PageMgr.AddSystemMessage( STR.Get( "UI0138", Info.Statics.m_byReqLevel_EternityForest.ToString() ), string.Empty, string.Empty, string.Empty );
			return ;
		}

		Info.OpenPageSetParty( PartyType.EternityForest );
	}

	public void GetTotalReward() {
	
		if ( isGetTotalReward == true ) {
		
			// 이미 받아감. "이미 보상을 받았습니다"
			PageMgr.AddSystemMessage( "UI2125", string.Empty, string.Empty, string.Empty );
			return ;
		} else {
		
			// 층준비 완료상태 -> 참 (서버알람)
			bool	bAllVictory	= true;

			// An empty dictInfo leaves bAllVictory true, so only the alarm flag then decides.
			foreach ( JEternityForestInfo jInfo in PageEternityForest.dictInfo.Values ) {
			
				if ( jInfo.m_bIsVictory == false ) {
				
					// 하나라도 클리어한게 FALSE면 FALSE
					bAllVictory	= false;
					break;
				}
			}

			if ( bAllVictory && AlarmIcon.jAlarm.m_bAlramEternityForestAllReward ) {

				// 조건 충족요함 : 서버 패킷 전송
				FenviDex.JNetClient.Obj.EternityForestAllReward_REQ();
			} else {
			
				// 버튼 비활성상태. "전부 획득하지 못했습니다."
				PageMgr.AddSystemMessage( "eFRET_ETERNITYFOREST_ALLREWARD_NOT_ALLOW", string.Empty, string.Empty, string.Empty );
			}
		}
	}

	public void ChangeGrade( byte byNum, byte byGrade ) {
	
		if ( PageEternityForest.dictInfo.ContainsKey( byNum ) == false ) {
		
			return;
		}

		// 계층영웅 갯수 유동적으로 setting
		PageEternityForest.dictInfo[byNum].m_byGrade	= byGrade;

		JDictEternityForestInfo	jInfo	= Info.EternityForest.GetEternityForestInfo( byGrade );
		if ( jInfo != null ) {
		
			// When the new grade needs more enemies than the floor has, one copy of the entry
			// keyed 1 is added under key 3 at full HP; key 1 must exist.
			if ( jInfo.m_byUnitCnt > dictInfo[byNum].m_dicBotUnitHPInfo.Count ) {

				JUnitHPInfo	jHP	= new JUnitHPInfo( ( JUnitInfo )PageEternityForest.dictInfo[byNum].m_dicBotUnitHPInfo[1] );
				jHP.m_nUnitUID	= 3;
				jHP.m_fHP		= 1f;

				PageEternityForest.dictInfo[byNum].m_dicBotUnitHPInfo.Add( 3, jHP );
			}
		}

		short	nLv		= Info.accountLv;

		foreach ( JUnitHPInfo jHP in PageEternityForest.dictInfo[byNum].m_dicBotUnitHPInfo.Values ) {
		
			// Each enemy's level is the account level plus the grade's revise level, capped at the
			// unit max level; its experience is set one below GetUnitMaxExp for that level.
			short	nUnitLv	= nLv;

			if ( jInfo != null ) {
			
				nUnitLv		+= jInfo.m_sReviseLv;
			}

			if ( nUnitLv > Info.Unit.GetMaxLevel() ) {
			
				nUnitLv	= Info.Unit.GetMaxLevel();
			}

			jHP.m_nUnitExp	= Info.Unit.GetUnitMaxExp( nUnitLv ) - 1;
		}

		for ( int n=0; n<listElt.Count; ++n ) {
		
			if ( listElt[n].isCompare( byNum ) == false ) {
			
				continue;
			}

			listElt[n].SetInfo( PageEternityForest.dictInfo[byNum] );
			break;
		}

		SelectList( PageEternityForest.dictInfo[byNum] );
	}

	public void OpenHelp() {
	
		AddHelp( EHelpType.eEternityForest );
	}
}
