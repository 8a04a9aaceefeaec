/*
 * Lets the player pick a higher grade for one floor and confirms it through a message box. SetInfo
 * records the floor and current grade, shows its boss and preselects the next grade via Change.
 * ChangeGrade then builds the confirmation, whose yes command carries the floor number and chosen
 * grade.
 */
using UtilSys;
using JClass;
using JDict;
using UnityEngine;
using UnityEngine.UI;

public	class PageEternityForestChangeGrade : PageTiny {

	public static PageEternityForestChangeGrade obj;
	public	Text	textName;
	public	Text	textGrade;

	public	Outline[]	lineBtnText;
	public	Button[]	btn;
	private	DynamicSlot	slot;

	private	byte		_num;
	private	byte		_cur_grade;
	private	byte		_change_grade;

	private void OnEnable() {
	
		obj	= this;
	}
	protected override void OnDestroy() {
	
		base.OnDestroy();
		if ( obj == this ) {
			obj	= null;
		}
	}
	protected override void Awake() {
	
		base.Awake();

		Smart.BeginSearch(this);

		slot	= Smart.CHILD< DynamicSlot >( "Board/Panel/Slot" );
		slot.SetBtnEnable( false );
	}
	public void SetInfo( short sUnitID, byte byNum, byte byGrade ) {
	
		_num			= byNum;
		_cur_grade		= byGrade;

		if ( PageEternityForest.dictInfo.ContainsKey( byNum ) == true ) {
		
			// 보스 체력 setting
			slot.SetUnitInfo( PageEternityForest.dictInfo[byNum].m_dicBotUnitHPInfo[1] );
			slot.DestroyGarbageChild();
		}

		DictUnitInfo	dict	= Info.Unit.GetUnit( sUnitID );
		if ( dict != null ) {
		
			textName.text	= dict.m_strName;
		}

		// Preselects the next grade; Change clamps it to the number of grades in the table.
		Change( byGrade + 1 );

		for ( int n=0; n<btn.Length; ++n ) {
		
			// Button n stands for grade n + 2, so grades up to the current one are disabled; at
			// grade 3, buttons 0 and 1 are.
			if ( ( n + 2 ) <= byGrade ) {
			
				Info.SetButtonDisable( btn[n] );
			}
		}

		this._refresh_grade_text();
	}
	private void _refresh_grade_text() {
	
		string	a	= PageEternityForest.ChangeColorGrade( _cur_grade );
		string	b	= PageEternityForest.ChangeColorGrade( _change_grade );

		this.textGrade.text	= STR.Get( "UI1189" ) + " : " + a + " -> " + b;
	}
	public void Change( int grade ) {
	
		if ( grade > Info.EternityForest.m_dictEternityForest.Count ) {
		
			grade	= Info.EternityForest.m_dictEternityForest.Count;
		}

		var idx		= grade;

		_change_grade	= ( byte )idx;

		for ( int n=0; n<btn.Length; ++n ) {
		
			// Only the chosen grade's button loses the grey material and takes the tinted outline
			// color; outlines stay enabled on lower grades, so choosing 4 outlines buttons 0 and
			// 1.
			btn[n].image.material			= ( ( n + 2 ) == idx ) ? ( null ) : ( new Material( Shader.Find( "UI/Grey" ) ) );
			lineBtnText[n].effectColor		= ( ( n + 2 ) == idx ) ? ( new Color( 0, 0.475f, 0.54f, 0.7f ) ) : ( new Color( 0, 0, 0, 0.7f ) );
			lineBtnText[n].enabled			= ( n + 2 ) < idx;
		}

		this._refresh_grade_text();
	}

	public void ChangeGrade() {
	
		string	a	= PageEternityForest.ChangeColorGrade( this._cur_grade );
		string	b	= PageEternityForest.ChangeColorGrade( this._change_grade );

		PageMsgBox	box	= PageMgr.AddMsgBox();
		box.SetTitle( "UI1189" );
		box.SetText( STR.Get( "UI2173", a, b ) );
		box.SetBtnYes( "UI0004", "finish_eternity_forest_change_grade, " + this._num.ToString() + "," + this._change_grade.ToString() );
		box.SetBtnNo( "UI0005", null );
	}
}
