/*
 * Handles the commands of a choice page: retry the current floor, leave, or send the stored floor
 * result and party HP to the server. SetInfo must run before save.
 */
using System.Collections.Generic;
using UtilSys;
using JClass;
using UnityEngine;
using UnityEngine.UI;

public	class PageEternityForestChoice : PageTiny {

	// 이곳에서 서버에 값을 보냄
	public static PageEternityForestChoice obj;

	JEternityForestInfo			_jInfo;
	Dictionary<long, float >	_dictPartyHP;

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
	}

	public void SetInfo( JEternityForestInfo jInfo, Dictionary<long, float > dictPartyHP ) {
	
		_jInfo				= jInfo;
		_dictPartyHP		= dictPartyHP;
	}

	public override void ExcuteCommand( string cmd ) {
	
		bool	bRet	= true;

		switch ( cmd ) {
		
			case "replay":
			{
                // Retries using the floor in PageEternityForest.enterInfo rather than the stored
                // _jInfo.
                FenviDex.JNetClient.Obj.EternityForestStart_REQ(PageEternityForest.enterInfo.m_byForestNum);
			}
			break;

			case "cancle":
			{
				base.ExcuteCommand( "back_scene" );
			}
			break;

			case "save":
			{
                FenviDex.JNetClient.Obj.EternityForestFinish_REQ(_jInfo, _dictPartyHP);
			}
			break;
		 default:
			{
			 bRet = false;
			 break;
			}
		}

		// Recognized commands close this page afterward; unknown ones leave it open.
		if(bRet)
			PageMgr.RemoveTop( this );
	}
}
