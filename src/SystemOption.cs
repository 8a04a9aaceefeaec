/*
 * Keeps one integer setting per option in memory, backed by PlayerPrefs, and drives a settings
 * page with a game-option tab, a customer tab, account linking, logout and information pages.
 * JOptionInfo loads every EOptionType value when constructed and writes through to PlayerPrefs
 * only when Set changes a value. PageSystemOption publishes itself in the static obj while
 * enabled, shapes its buttons by market type and login type in Awake and Start, and routes UI
 * commands through ExcuteCommand. Account linking runs as a coroutine that polls the public
 * recieveAck and recieveError fields each frame, so it advances only when something outside this
 * class sets them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JEvtSys;
using FenviDex;
using UnityEngine;
using UnityEngine.UI;

public class JOptionInfo
{
	public enum EOptionType
	{
		//! 소리
		Music,  //! 배경음악
		Sound,  //! 효과음
		
		//! 화면
		Graphic,	//! 그래픽(매우 낮음 / 낮음 / 중간 / 높음)
		
		PushAlarm,	//! 알림 설정
		ControlPad,	//! 조종판정보
		Vibration,	//! 진동
		Quality,	//! 화질 설정
		IntensityBattleScreen,	//! 전투화면 흔들림정도
		AutoTag,	//! 자동 태깅
		AutoPlayVoiceChat,
		PublicInfo,
		Bloom,
	}
	// Values of the Bloom option: 0 = not chosen yet, 1 = bloom on (FieldCamera), 2 = off.
	public enum EBloomType { Quality_On = 1, Quality = 2 }
	
	/// <summary>
	/// Holds one entry per EOptionType, filled by the constructor, so Get and Set never meet a
	/// missing key.
	/// </summary>
	Dictionary<EOptionType, int> dicOption = new Dictionary<EOptionType, int>();
	
	public JOptionInfo()
	{
		// The loop casts indexes back to EOptionType, which works because the enum declares no
		// explicit values and runs 0 to N-1. Unsaved defaults are 2 for AutoPlayVoiceChat, 0 for
		// PublicInfo and Bloom, and 1 for every other option; Music with no saved key starts at 1.
		int nLength = Enum.GetValues(typeof(EOptionType)).Length;
		for ( int num = 0; num < nLength; ++num )
		{
			int nValue = 0;
			if( num == (int)EOptionType.AutoPlayVoiceChat )
			{
				nValue = PlayerPrefs.GetInt( GetKey((EOptionType)num), 2 );
			}else if( num == (int)EOptionType.PublicInfo)
			{
				nValue = PlayerPrefs.GetInt( GetKey((EOptionType)num), 0 );
			}else if( num == (int)EOptionType.Bloom)
			{
				nValue = PlayerPrefs.GetInt( GetKey((EOptionType)num), 0 );
			}
			else
			{
				nValue = PlayerPrefs.GetInt( GetKey((EOptionType)num), 1 );	
			}
			
			dicOption.Add( (EOptionType)num, nValue);	
		}
	}
	
	/// <summary>
	/// Keys come from the enum member name, e.g. "Option_Music", so renaming a member drops its
	/// saved value.
	/// </summary>
	static string GetKey( EOptionType type )
	{
		return "Option_" + type.ToString();
	}
	
	/// <summary>
	/// Returns false and skips the PlayerPrefs write when the value is unchanged. Set(Vibration, 0)
	/// over a stored 1 saves 0 and returns true; repeating it returns false.
	/// </summary>
	public bool Set( EOptionType type, int val )
	{
		int nValue = dicOption[type];
		if( nValue == val )
			return false;
		
		dicOption[type] = val;
		PlayerPrefs.SetInt( GetKey(type), val );
		
		return true;
	}
	
	public int Get( EOptionType type )
	{
		return dicOption[type];
	}
}

public class PageSystemOption : PageTiny
{
	public GameObject		guestLink;					//! 로그인 전 화면
	public GameObject		alreadyLink;				//! 로그인 후 화면
	
	public GameObject		waiting;
	public GameObject 		tabGameOption;	
	public GameObject 		tabForCustomer;
	
	public GameObject		objGuestLinkGoogleBtn;
	public GameObject		objGuestLinkFacebookBtn;
	public GameObject		objGuestLinkGameCenterBtn;
	
	public GameObject		objCommunityPart;
	
	public GameObject		objHorizLine;
	public RectTransform[]	rtVertLine;
	public RectTransform	rtAccountWithdraw;
	public RectTransform[] 	rtCredit;
	public Button			btnCoupon;
	
	public Text 			textBtnLanguage;
	public Button 			btnLanguage;
	
	public Toggle[]			toggleTab;
	public Toggle 			toggleOffUI;
	
	private GameObject 		objBtnCommunity1;
	private GameObject 		objBtnCommunity2;
	public static bool 		isOffUI;


	public bool 			recieveAck;
	public JError			recieveError;
	
	/// <summary>
	/// Set in OnEnable and cleared in OnDestroy only if it still points at this page, so a newer
	/// page's reference survives.
	/// </summary>
	public static PageSystemOption obj = null;
	
	void OnEnable()
	{
		obj = this;
	}
	
	public static string LanguageText( SystemLanguage lan )
	{
		string str = "LGG0000";
		switch( lan )
		{
		case SystemLanguage.Korean:
			str = "LGG0000";
			break;
			
		default:
			break;
		}
		
		return STR.Get(str);
	}
	
	protected override void Awake()
	{
		base.Awake();
		waiting.SetActive(false);
		
		// Landscape autorotation is allowed only while this page exists; OnDestroy turns it back
		// off for the same devices.
		if( Info.isNote4Device != false )
		{
			Screen.autorotateToLandscapeLeft = true;
			Screen.autorotateToLandscapeRight = true;
		}
		ChangeTab( 1 );
		
		// With fewer than two languages the whole language row is hidden; ExcuteCommand repeats
		// the check for change_language.
		if( STR.ListLanguage().Count < 2 )
		{
			btnLanguage.transform.parent.gameObject.SetActive( false );
		}
		
		// GetInt returns 0 when the key is absent, and that 0 is cast to SystemLanguage.
		int nCurID = PlayerPrefs.GetInt( STR.PlayerPrefsLanguage );
		
		textBtnLanguage.text = LanguageText( (SystemLanguage)nCurID);
		
		bool isActivateOffUI = false;
		toggleOffUI.gameObject.SetActive(isActivateOffUI);
		
		HideCommunityButtons();
	}

	private void HideCommunityButtons ()
	{
        // FindChild returns null for an absent child, so a renamed button makes .gameObject throw
        // here.
        objBtnCommunity1 = objCommunityPart.transform.FindChild("BtnCommunity1").gameObject;
        objBtnCommunity2 = objCommunityPart.transform.FindChild("BtnCommunity2").gameObject;

        objBtnCommunity1.SetActive(false);
        objBtnCommunity2.SetActive(false);
    }
	
	protected override void Start()
	{
		base.Start();
		
		bool IsGuestLogin = (Info.eLoginType == JClass.ELoginType.eGuest);
		guestLink.SetActive( IsGuestLogin );
		alreadyLink.SetActive( !IsGuestLogin );
		
		_show_refresh_obj();
		
		// Keeps active only the child named after the login type enum member, e.g. "eGoogle".
		for (int i = 0; i < alreadyLink.transform.childCount; ++i)
		{
			Transform t = alreadyLink.transform.GetChild(i);
			t.gameObject.SetActive( t.name == Info.eLoginType.ToString() );
		}	
	}
	
	private void _show_refresh_obj()
	{
		bool IsMacOSX = false;
		bool isCouponButtonIsActivate = true;
		// Market type 10 sets x to zero on the withdraw and credit items and hides the community
		// section and the Google link button.
		if (BundleHelper.GetMarketType() == 10)
		{
			IsMacOSX = true;
			isCouponButtonIsActivate = Info.showCouponBtn_IOS;
			rtAccountWithdraw.anchoredPosition = new Vector2(0f, rtAccountWithdraw.anchoredPosition.y);
			for(int i =0; i< rtCredit.Length; i++)
			{
				rtCredit[i].anchoredPosition = new Vector2(0f, rtCredit[i].anchoredPosition.y);
			}
		}
		btnCoupon.gameObject.SetActive(isCouponButtonIsActivate);
		btnCoupon.gameObject.SetActive(false);
		
		objCommunityPart.SetActive( !IsMacOSX );
		
		objGuestLinkGoogleBtn.SetActive( !IsMacOSX );
		objGuestLinkGameCenterBtn.SetActive( false );
	}

	public override void ExcuteCommand (string cmd)
	{
		switch (cmd) 
		{
		// Ignores closing while the waiting overlay is shown, so the page stays open mid-link.
		case "close_page":
			if( waiting.activeSelf )
				return;
			break;
		// These cases return, so base.ExcuteCommand never sees them.
		case "account_withdraw":
			PageConfirmWithdraw popup_page_confirm_withdraw = (PageConfirmWithdraw)PageMgr.Add("PopupConfirmWithdraw");
			popup_page_confirm_withdraw.SetWithdrawInfo(cmd);
			return;
		case "change_language":
			if( STR.ListLanguage().Count > 1  )
			{
				PageMgr.Add( "PopupChangeLanguage" );
			}
			return;
		default:
			break;
		}
		base.ExcuteCommand (cmd);
	}
		
	protected override void OnDestroy()
    {
        base.OnDestroy();

		if (obj == this)
			obj = null;
		
		if( Info.isNote4Device != false )
		{
			Screen.autorotateToLandscapeLeft = false;
			Screen.autorotateToLandscapeRight = false;
		}
    }

	/// <summary>
	/// Tab numbers are 1-based: tab 1 turns on toggleTab[0].
	/// </summary>
	public void SelectTab( int tabType )
	{
		toggleTab[ tabType-1 ].isOn = true;
	}
	
	public void ChangeTab( int tabType )
	{
		tabGameOption.gameObject.SetActive( tabType == 1 );	
		tabForCustomer.gameObject.SetActive( tabType == 2 );
	}
	
	/////////////////////////////////////////////////////////////
	// 계정 연결
	IEnumerator AccountLink( JClass.ELoginType type, string typeStrID )
	{
		// Only guest accounts can be linked; any other login type ends the coroutine at once.
		if( Info.eLoginType != JClass.ELoginType.eGuest )
			yield break;	
		
		// 연동 질문
		recieveAck = false;
		recieveError = JError.eFRET_FAILED;
		
		PageMsgBox msg = PageMgr.AddMsgBox();
		msg.SetTitle("UI0916");
		msg.SetText(STR.Get("UI0974", STR.Get(typeStrID)) );  //"게스트 계정과 구글 계정을 연동하시겠습니까?"
		msg.SetBtnYes("UI0004", "do_account_link");
		msg.SetBtnNo("UI0005", null);

		while( !recieveAck )
			yield return null;
		if( recieveError != JError.eFRET_OK )
			yield break;
		
		waiting.SetActive(true);
	
		// 백업
		JClass.ELoginType type_backup = Info.eLoginType;
		string strLoginMail_backup = Info.strLoginMail;
		short sAuthCode_backup = (short)Info.jAccountInfo.m_sAuthCode;
		
		// 셋팅
		Info.eLoginType = type;
		Info.ExternLogin();
		while( Info.recieveExternLogin != true )
			yield return null;
		
		if( Info.successExternLogin )
		{
			// Reset again for the server reply; the old mail and auth code identify the guest and
			// the new mail, type and token name the linked account.
			recieveAck = false;
			recieveError = JError.eFRET_OK;
			JNetClient.Obj.AccountChange_REQ( strLoginMail_backup, sAuthCode_backup, Info.strLoginMail, (byte)Info.eLoginType, Info.strAccessToken);	
			
			while( !recieveAck )
				yield return null;
			
			waiting.SetActive(false);
			msg = PageMgr.AddMsgBox();
			msg.SetTitle( "UI0000" );
			if (recieveError == JError.eFRET_OK)
			{
				msg.SetConfirm( "UI0977", "app_restart" );	// 계정 연결이 완료 되었습니다. 재시작합니다.
				// 계정 연동 후에 로그인 정보를 변경 시킨다.
				PlayerPrefs.SetInt( "LoginType", (int)type );
				yield break;
			} else if (recieveError == JError.eFRET_ACCOUNT_ALREADY_EXIST) {
				msg.SetConfirm( STR.Get("UI0976"), "app_restart" );	// 해당 계정이 이미 존재하며 로그인창으로 이동합니다.
				PlayerPrefs.SetInt( "LoginType", (int)type );
				yield break;
			}
			msg.SetConfirm( STR.Get("UI0975") ); //"계정 연결에 실패 했습니다."
		}
		
		// 복구		
		Info.eLoginType = type_backup;
		Info.strLoginMail = strLoginMail_backup;
		Info.jAccountInfo.m_sAuthCode = (short)sAuthCode_backup;
		waiting.SetActive(false);
	}
	
	public void LinkGoogle()
	{
		// Each link button passes its login type and the string ID that names the provider in the
		// prompt.
		StartCoroutine( AccountLink( JClass.ELoginType.eGoogle, "UI0941") );
	}
	
	public void LinkFacebook()
	{
		StartCoroutine( AccountLink( JClass.ELoginType.eFacebook, "UI0942") );
	}
	
	public void LinkGameCenter()
	{
		StartCoroutine( AccountLink( JClass.ELoginType.eIOS, "UI1234") );
	}
	
	public void LogOut()
	{
		PageMsgBox msg = PageMgr.AddMsgBox();
		msg.SetTitle("UI0972");
		msg.SetText("UI0973"); //"タイトルに戻ります。\n"
		msg.SetBtnYes("UI0004", "logout");
		msg.SetBtnNo("UI0005", null);
	}
	
	/////////////////////////////////////////////////////////////
	// 정보 보기
	public void ShowCredit()
	{
		// The credit scene returns to ContentsGate and shows its exit button.
		PageCredit.returnScene = "ContentsGate";
		PageCredit.enableBtnExit = true;
		PageMgr.LoadScene("Credit");
	}
	
	public void ShowCoupon()
	{
		PageMgr.Add("PopupCoupon");
	}
	
	public void ShowNotice()
	{
		PageMgr.Add("PopupNoticeList");
	}
	
	public void ShowCafe()
	{
		PageWebView.OpenURL("https://www.facebook.com/ExampleGamePage/");
	}
	
	public void ShowHelp()
	{
		PageWebView.OpenURL("http://help.game.example");
	}
	
	public void ShowCommunity1()
	{
		PageWebView.OpenURL("http://m.inven.co.kr/?site=dragonrajam");
	}
	
	public void ShowCommunity2()
	{
		PageWebView.OpenURL("http://m.hungryapp.co.kr/bbs/list.php?bcode=dragonraja");
	}

	public void ChangeOffUI()
	{
		// Static, so other code can read the choice without this page; the toggle is hidden in
		// Awake.
		isOffUI = toggleOffUI.isOn;
    }
}
