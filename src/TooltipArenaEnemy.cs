/*
 * Tooltip listing an arena opponent's three teams of up to three units each, with name and score
 * in the base header. Awake finds each team's labels and unit slots once. ShowTooltip fills them,
 * showing units and attack only for the number of teams PageArena.GetShowEnemyTeamCnt allows for
 * the opponent's score. It then places the tooltip to the left of the given transform.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using JClass;
using JDict;

public class TooltipArenaEnemy : TooltipBase{
	
	private class TeamInfo
	{
		public Text team;
		public Text atk;
		public List<DynamicSlot> listUnit = new List<DynamicSlot>();
	}
	TeamInfo[] team = new TeamInfo[3];
	
	protected override void Awake()
	{
		base.Awake();
		
		// Each Smart.IN is matched by a Smart.OUT. Slots are looked up as Party1 to Party3, each
		// with Units/Unit1 to Unit3, and their buttons are disabled.
		Smart.BeginSearch( this );
		Smart.IN("Frame/PartyInfo");
		for( int t=1; t<=team.Length; t++ ) {
			Smart.IN( "Party"+t.ToString() );
			TeamInfo ti = new TeamInfo();
			ti.team = Smart.CHILD<Text>("Team");
			ti.atk = Smart.CHILD<Text>("Atk");
			for( int u=0; u<3; u++ ) {
				DynamicSlot unit = Smart.CHILD<DynamicSlot>("Units/Unit"+((u+1).ToString()));
				unit.SetBtnEnable( false );
				ti.listUnit.Add( unit );
			}
			team[t-1] = ti;
			Smart.OUT();
		}
		Smart.OUT();
	}
	
	public void ShowTooltip( JClass.JArenaOtherInfo jInfo, Transform tran )
	{
		ShowTooltip();
		
		this.m_textName.text = STR.Get( "UI0787", Info.Account.GetAccountLv( jInfo.m_nAccountExp ).ToString(), jInfo.GetName() );
		this.m_textLevel.text = STR.Get( "UI0434", jInfo.m_nScore.ToString() );
		
		byte showTeamCnt = PageArena.GetShowEnemyTeamCnt( jInfo.m_nScore );

		for( int t=0; t<team.Length; t++ ) {
			// Teams are read by 1-based key, so team t is filled only while t is below the
			// dictionary's count. Missing teams are blanked.
			if( t >= jInfo.m_dictUnitInfo.Count ) {
				for( int u=0; u<team[t].listUnit.Count; u++ ) {
					team[t].listUnit[u].Init();
				}
				team[t].team.text = "";
				team[t].atk.text = "";
				continue;
			}
			
			bool bVisible = false;
			// The last showTeamCnt teams are revealed, so with a count of 1 only team 3 is. Hidden
			// teams show unknown slots and ??? for attack, though their attack is still summed.
			if( t >= team.Length - showTeamCnt ) {
				bVisible = true;
			}
			
			byte partyNum = (byte)( t + 1);
			int atk = 0;
			
			for( int u=0; u<team[t].listUnit.Count; u++ ) {
				
				team[t].listUnit[u].Init();
				if( !bVisible ) {
					team[t].listUnit[u].isUnknown = true;
				}
				
				if( u >= jInfo.m_dictUnitInfo[partyNum].Count ) {
					continue;
				}
				
				JUnitInfo unitInfo = jInfo.m_dictUnitInfo[partyNum][u];
				if( unitInfo.m_sUnitID != -1 ) {
					atk += Info.Dict.GetUnitBattleScore( unitInfo );
				}
				
				if( bVisible ) {
					team[t].listUnit[u].SetUnitInfo( unitInfo );
				}
			}
			
			team[t].team.text = STR.Get("UI0207", partyNum.ToString() );
			team[t].atk.text = STR.Get("UI0052", bVisible ? atk.ToString() : "???" );
		}
		
		SetPosition( tran, TooltipBase.AttachDir.Left, true, 620 );
	}
}
