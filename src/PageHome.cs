/*
 * Title screen that runs the launch sequence and then sends the account login request. Awake sets
 * up frame rate, screen orientation, analytics and the hidden loading and server-select panels.
 * Start waits for the music container, then runs the title animation alongside a chain of steps
 * that run in order: a fixed delay, terms agreement, external login, the server-list download, the
 * loading bar and the server-select fade-in. GetServerList and GetServerList_ share the
 * getServerList handle and the getServerListFail flag to report the download's result. Login and
 * LoginFail toggle the same start button and server selector, and Update calls LoginFail when the
 * login request fails to send.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PageHome : PageMgr
{
	/// <summary>
	/// Set in OnEnable and cleared in OnDestroy only while it still points at this instance, so a
	/// newer page is not unset by an older one.
	/// </summary>
	public static PageHome obj;

	public CanvasGroup cgLoading;
	public GameObject objLoading;
	public TextFit textWaiting;
	public CanvasGroup cgAfter;
	public GameObject objAfter;

	public RectTransform rtLoading, rtBackL, rtBackR;

	public GameObject objGoldParticle;
	public GameObject objParticleFire;

	public ServerListElt serverElt;

	GameObject objParticle;

	/// <summary>
	/// Seconds that _AfterLoading waits before the terms and login steps begin.
	/// </summary>
	static float SHOW_LOADING = 2f;

	void OnEnable()
	{
		obj = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if( obj == this ) obj = null;
    }

    // Use this for initialization
    protected override void Awake()
	{
        // A Phoenix object is created only when none exists yet, and this happens before
        // base.Awake runs.
        if (Phoenix.single == null)
        {
            GameObject objPhoenix = new GameObject();
            objPhoenix.AddComponent<Phoenix>();
            objPhoenix.name = "Phoenix";
        }
        base.Awake();
        
        Application.targetFrameRate = Info.fpsNormal;
        Debug.Log("<color='#ff3300'>Target fps=" + Application.targetFrameRate +"</color>");

        UnitBase.colRim = Info.rim_unit_home;
		QualitySettings.shadowDistance = 8f;

        // The loading group stays active but fully transparent, so _ShowLoadingBar can fade it in
        // later.
        cgLoading.alpha = 0f;
		objLoading.SetActive( true );

		textWaiting.gameObject.SetActive( false );

		cgAfter.alpha = 0f;
		objAfter.SetActive( false );
                
		if( !BundleHelper.isLauncher )
		{
			SA_Singleton<ImmersiveMode>.Instance.EnableImmersiveMode();
		}
        
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.orientation = ScreenOrientation.AutoRotation;
        
        VBPlugin.Obj.GoogleAnalyticsStart();

        VBPlugin.Obj.GoogleAnalyticsSendView( UnityEngine.SceneManagement.SceneManager.GetActiveScene().name );
		
		// If the "Text" child or its TextGradient is missing, textLoading stays null, and
		// _ShowLoadingBar checks for that before writing to it.
		Transform trLoadingText = objLoading.transform.FindChild( "Text" );
		if( trLoadingText != null )
		{
			textLoading = trLoadingText.GetComponent<TextGradient>();
			if( textLoading != null )
			{
				textLoading.text = string.Empty;
			}
		}
        
        // The graphics option is inverted into a shadow quality, so option 1 gives quality_shadow
        // 2.
        Info.quality_shadow = 3 - Info.optionInfo.Get( JOptionInfo.EOptionType.Graphic );
	}

	protected override void Start()
	{
        base.Start();
		
		StartOfStart();
	}

	public void StartOfStart()
	{
		StartCoroutine( _StartOfStart() );
	}

	IEnumerator _StartOfStart()
	{
		// _TitleAnimation plays music through this container, so nothing starts until it exists.
		while( ContainerSys.MusicContainer.single == false )
		{
			yield return null;
		}

		// These two run in parallel, so the title animation never waits on login or network steps.
		StartCoroutine( _TitleAnimation() );
		StartCoroutine( _AfterLoading() );
	}

	TextGradient textLoading;
	float coreLoading;
	
	IEnumerator _ShowLoadingBar()
	{
		textWaiting.gameObject.SetActive( false );

		if( textLoading != null )
		{
			textLoading.text = STR.Get( "UI0826" );
		}
	
		// If both the effect and dictionary managers already report full progress, the bar is
		// skipped and the loading object is hidden at once.
		if( EffectSys.EffManager.single != null && EffectSys.EffManager.single.progress == 1f
		 && JDictSys.DictMgrUnity.single != null && JDictSys.DictMgrUnity.single.progress == 1f )
		{
			coreLoading = 1f;
			completeLoad = true;
			objLoading.SetActive( false );
			yield break;
		}
	
		while( cgLoading.alpha < 1f )
		{
			cgLoading.alpha = Mathf.Min( 1f, cgLoading.alpha + Time.unscaledDeltaTime * 3f );
			yield return null;
		}

		// completeLoad is set only when the dictionary, the effects and coreLoading all reach 1.
		// coreLoading grows with unscaled time, so the bar takes at least about one second to
		// fill.
		while( ! completeLoad )
		{
			float progEff = 0f;
			float progDict = 0f;

			if( EffectSys.EffManager.single != null )
				progEff += EffectSys.EffManager.single.progress;
			if( JDictSys.DictMgrUnity.single != null )
				progDict += JDictSys.DictMgrUnity.single.progress;

			coreLoading = Mathf.Min(1f, coreLoading + Time.unscaledDeltaTime );

			if( progDict == 1f && progEff == 1f && coreLoading == 1f )
			{
				completeLoad = true;
			}

			// Dictionary progress counts for 90% and effect progress for 10%, then two cosine
			// ease-ins are applied. For example, effects 1 and dictionary 0.5 give 0.55, then
			// 0.351, then 0.148, which is about 110 of the 743 units of width at coreLoading 1.
			float rate = ( progEff * 0.1f + progDict * 0.9f );
			rate = 1f - Mathf.Cos( rate * Mathf.PI * 0.5f);
			rate = 1f - Mathf.Cos( rate * Mathf.PI * 0.5f);
			rate *= coreLoading;
			rtLoading.SetSizeWithCurrentAnchors( RectTransform.Axis.Horizontal, rate * 743f );

			yield return null;
		}
		
		while( cgLoading.alpha > 0f )
		{
			// The group fades out in about 0.15 seconds, and the object is deactivated on the
			// frame its alpha reaches zero.
			cgLoading.alpha = Mathf.Max( 0f, cgLoading.alpha - Time.unscaledDeltaTime / 0.15f );
			if( cgLoading.alpha == 0f )
			{
				objLoading.SetActive( false );
			}
			yield return null;
		}
	}

	void PlaySound()
	{
		ContainerSys.SoundContainer.single.Play( "magic02", 2f );
	}

	IEnumerator _TitleAnimation()
	{
		bool show_char = false;

		yield return null;

        ContainerSys.MusicContainer.single.Play("heroes.of.discovery");
		
        // Character and background motion start only after MainTitle.FADE_OUT seconds have passed
        // since the music started.
        yield return new WaitForSeconds( MainTitle.FADE_OUT );
		
		float start = Time.timeSinceLevelLoad;
		while(true)
		{
			float elapsed = Time.timeSinceLevelLoad - start;
			// Runs once, 0.2 seconds in. PlaySound is invoked by its name string, so renaming that
			// method would silence the sound without any error.
			if( elapsed >= 0.2f
			 && show_char == false )
			{
				show_char = true;
				StartAni( "show_char" );
				
				Invoke( "PlaySound", 1f );
			}

			// The backgrounds shrink from scale 1.3 to 1.0 over 2.5 seconds with a sine ease-out.
			// At 1.25 seconds, rate is 0.5, sin(π/4) is about 0.707, and size is about 1.088. The
			// break comes after the yield, so the final 1.0 scale is applied before the loop
			// exits.
			float rate = Mathf.Min( 1f, elapsed / 2.5f );
			float rateDec = Mathf.Sin( rate * Mathf.PI * 0.5f );
			float size = 1.3f - rateDec * 0.3f;
			rtBackL.localScale = new Vector3( size, size, 1f );
			rtBackR.localScale = new Vector3( size, size, 1f );

			yield return null;
			
			if( rate >= 1f ) break;
		}

		// Any earlier campfire particle is destroyed first, so only one exists after the animation
		// is replayed.
		if( objParticle )
		{
			Object.Destroy( objParticle );
		}
		objParticle = Object.Instantiate( objParticleFire );
		objParticle.name = "ParticleCampfire";
	}

    protected override void Update()
    {
        base.Update();
        // Checked every frame. A failed send of the login request restores the start button and
        // shows the failure message.
        if (FenviDex.JNetClient.Obj.CheckSendFailed(JEvtSys.EEventID.eAccountLogin_REQ))
        {
            LoginFail();
        }
    }

    IEnumerator _AfterLoading()
    {
		yield return new WaitForSeconds( SHOW_LOADING );

		// Each step is awaited, so the loading bar and the server list appear only after the
		// terms, the external login and the server-list download are done.
		yield return StartCoroutine( AgreeServiceTerms() );
		
		yield return StartCoroutine( ExternLogin() );
		yield return StartCoroutine( GetServerList() );

		yield return StartCoroutine( _ShowLoadingBar() );

		yield return StartCoroutine( _ShowServerList() );
	}

	IEnumerator AgreeServiceTerms()
	{
		// The popup appears only when the key is absent, and this loop waits until the popup's
		// static obj is cleared.
		if( ! PlayerPrefs.HasKey( "AgreeServiceTerms" ) )
		{
			PageMgr.Add("PopupServiceTerms");

			while( PageServiceTerms.obj != null )
			{
				yield return null;
			}
		}
	}

	IEnumerator ExternLogin()
	{
		while( true )
		{
			// On the Amazon store, a device with no stored login type defaults to Amazon login,
			// which skips the selection popup.
			if( BundleHelper.GetMarketType() == BundleMarketType.AmazonAppStore
			 && ! PlayerPrefs.HasKey( "LoginType" ) )
			{
				PlayerPrefs.SetInt( "LoginType", (int)JClass.ELoginType.Amazon );
			}
			
			JClass.ELoginType loginType = (JClass.ELoginType)PlayerPrefs.GetInt( "LoginType", 0 );
			// With no stored type, the player must pick one in the popup. Otherwise the stored
			// type is copied into Info.eLoginType before Info.ExternLogin runs.
			if( loginType == JClass.ELoginType.None )
			{
				PageMgr.Add("PopupSelectLoginType");

				while( PageSelectLoginType.obj != null )
				{
					yield return null;
				}
			}
            else
            {
                Info.eLoginType = loginType;
            }
			
			textWaiting.gameObject.SetActive( true );
			textWaiting.SetText( STR.Get( "UI1057" ) );
            
			Info.ExternLogin();
			
			while( Info.recieveExternLogin == false )
			{
				yield return null;
			}
			
			// Any message box raised by the login attempt must close before the result is checked.
			// The whole attempt repeats until successExternLogin is true.
			while( PageMsgBox.obj != null )
			{
				yield return null;
			}

			if( Info.successExternLogin ) break;
		}
	}

    IEnumerator GetServerList()
	{ 		
		textWaiting.gameObject.SetActive( true );
        textWaiting.SetText( STR.Get( "UI0016" ) );

		while(true)
		{
	        // Each attempt gets a 15-second timer. GetServerList_ clears getServerList when it
	        // finishes, which ends the wait. On timeout the coroutine is stopped and marked
	        // failed. After a failure, a message box is shown and there is a 2-second pause before
	        // the next try.
	        RemainTime.Set( RemainTime.EType.eGetServerListTimeout, 15 );
			getServerList = StartCoroutine( GetServerList_() );
			while( getServerList != null )
			{
				if( RemainTime.Get( RemainTime.EType.eGetServerListTimeout ) <= 0 )
				{
					StopCoroutine( getServerList );
					getServerList = null;

					getServerListFail = true;
					break;
				}

				yield return null;
			}

			if( getServerListFail == false ) break;


			PageMsgBox msg = PageMgr.AddMsgBox();
			msg.SetConfirm( "UI0850", null );
			msg.SetBtnYes( "UI0848", null );

			while( PageMsgBox.obj != null )
			{
				yield return null;
			}

			yield return new WaitForSeconds( 2f );
		}
    }

	bool completeLoad = false;

	bool getServerListFail = false;
	void GetServerListFail()
	{
		getServerListFail = true;
		getServerList = null;
	}
	Coroutine getServerList = null;
	IEnumerator GetServerList_()
	{
		// The recommendation request carries the login mail and the login type as a byte.
		string uri = Info._strServerListURL;
		uri += "recommendserver.aspx";
		uri += "?mail=" + Info.strLoginMail;
		uri += "&logintype=" + (byte)Info.eLoginType;
		WWW www = new WWW(uri);
		yield return www;
		if( string.IsNullOrEmpty(www.error) == false )
		{
			Debug.LogError("RecommendServer www : " + www.error );
			GetServerListFail();
			yield break;
		}
		
		try
		{
			string responseJSON = www.text;
            Dictionary<string, object> dictResult = new Dictionary<string, object>();
            dictResult = MiniJSON.Json.Deserialize(responseJSON) as Dictionary<string, object>;

			object oTemp;
			// A response without ReturnCode counts as a failure, which triggers a retry in
			// GetServerList.
			if( dictResult.TryGetValue("ReturnCode", out oTemp) == false )
			{
				Debug.LogError("RecommendServer dictResult.TryGetValue (return_code : " + dictResult.Count + " "  + uri);
				GetServerListFail();
				yield break;
			}
			
			int nReturnCode = System.Convert.ToInt32(oTemp);
			
			if ( nReturnCode == 0)
			{
				Debug.Log("RecommendServer success");

				// Each of these fields overrides Info only when it is positive. A missing key
				// leaves oTemp null, Convert.ToInt16 returns 0, and the stored value is kept.
				dictResult.TryGetValue("RecentConnectServer", out oTemp);
				short sLastConnectServer = System.Convert.ToInt16(oTemp);
				if( sLastConnectServer > 0 ) Info._sLastLoginServer = sLastConnectServer;

				dictResult.TryGetValue("RecommendServer", out oTemp);
				short sRecommendServer = System.Convert.ToInt16(oTemp);
				if( sRecommendServer > 0 ) Info._sRecommendServerUID = sRecommendServer;
				
				dictResult.TryGetValue("MaxServer", out oTemp);
				short sMaxServer = System.Convert.ToInt16(oTemp);
				if( sMaxServer > 0 ) Info._sMaxServerUID = sMaxServer;

				dictResult.TryGetValue("TransferServer", out oTemp);
				short sTransferServer = System.Convert.ToInt16(oTemp);
				// A positive transfer server replaces both the last-login server and the
				// recommended server, so it becomes the default selection.
				if( sTransferServer > 0 )
				{
					Info._sTransferServer = sTransferServer;
					Info._sLastLoginServer = sTransferServer;
					Info._sRecommendServerUID = sTransferServer;
				}


				dictResult.TryGetValue("GameServerList", out oTemp);

				var listTemp = oTemp as List<object>;

				short maxServerForAdmin = -1;

				List<Info.ServerInfo> listServer = new List<Info.ServerInfo>();
				foreach( var oInfo in listTemp )
				{
					Dictionary<string, object> dictTemp = new Dictionary<string, object>();
					dictTemp = oInfo as Dictionary<string, object>;
					var jInfo = UtilSys.JUtil.GetObject<Info.ServerInfo>( dictTemp );

					// Servers whose DBIdx is above MaxServer are left out unless MaxServer is 0 or
					// less. maxServerForAdmin still counts every entry, so with admin_pass the
					// highest listed DBIdx becomes the max server UID.
					if( sMaxServer <= 0 || jInfo.DBIdx <= sMaxServer ) 
					{
						listServer.Add( jInfo );
					}

					if( maxServerForAdmin < jInfo.DBIdx ) maxServerForAdmin = jInfo.DBIdx;
				}
				Info.SetServerInfo( listServer );

				if( Info.admin_pass )
				{
					Info._sMaxServerUID = maxServerForAdmin;
				}


				dictResult.TryGetValue("DBList", out oTemp);
				listTemp = oTemp as List<object>;
				List<Info.DBInfo> listDB = new List<Info.DBInfo>();
				foreach( var oInfo in listTemp )
				{
					Dictionary<string, object> dictTemp = new Dictionary<string, object>();
					dictTemp = oInfo as Dictionary<string, object>;
					var jInfo = UtilSys.JUtil.GetObject<Info.DBInfo>( dictTemp );
					listDB.Add( jInfo );
				}
				Info.SetDBInfo( listDB );
			}
			else
			{
				// A nonzero ReturnCode logs the server's ReturnMsg and takes the same failure path
				// as a network error.
				string strMsg = System.Convert.ToString(dictResult["ReturnMsg"]);
				Debug.LogError("RecommendServer oReturnCode : " + nReturnCode + " " + strMsg + " " + uri);
				GetServerListFail();
				yield break;
			}
		}
		catch(System.Exception ex)
		{
			Debug.LogError("RecommendServer ex : " + ex.ToString() + " | " + uri );
			GetServerListFail();
			yield break;
		}

		// Only a fully parsed response reaches this point, and clearing the handle ends the wait
		// loop in GetServerList.
		getServerListFail = false;
		getServerList = null;
	}

	IEnumerator _ShowServerList()
    {
		objAfter.SetActive( true );

		// The last-login server is chosen first, then the recommended one. A value below 1 or
		// above the server count falls back to the count; for example, no last or recommended
		// server with 5 servers selects 5.
		short sServer = Info._sLastLoginServer;
		if( sServer < 1 ) sServer = Info._sRecommendServerUID;
		if( sServer < 1 || sServer > Info._dictServers.Count ) sServer = (byte)Info._dictServers.Count;
		Info._sSelectServerUID = sServer;
		RefreshSelectedServer();

		while(true)
		{
			// The server-select panel fades in over about a third of a second.
			cgAfter.alpha = Mathf.Min( 1f, cgAfter.alpha + Time.unscaledDeltaTime * 3f );
			if( cgAfter.alpha == 1f ) break;
			yield return null;
		}
	}
	
	
	public void OpenServerList()
	{
		PageMgr.Add("PopupServerList");
	}

	public void RefreshSelectedServer()
	{
		serverElt.SetServerUID( Info._sSelectServerUID );
	}
	


	public void Login()
	{
		// A closed server shows a message and returns before any connection settings change.
		if( Info.CheckCloseServer( Info._sSelectServerUID ) )
		{
			PageMsgBox msg = PageMgr.AddMsgBox();
			msg.SetConfirm("UI1019");

			return;
		}

		// One endpoint of the selected server is picked at random. An empty endpoint list goes
		// straight to LoginFail.
		if( Info._dictServers[Info._sSelectServerUID].Count > 0 )
		{
			int nRandom = Random.Range( 0, Info._dictServers[Info._sSelectServerUID].Count );
			string strServerIP = Info._dictServers[Info._sSelectServerUID][nRandom].IP;			
			ushort usServerPort = Info._dictServers[Info._sSelectServerUID][nRandom].Port;
			
			FenviDex.JNetClient.Obj.SetServerIPPort( strServerIP, usServerPort );
		}
		else
		{
			LoginFail();
			return;
		}


        FenviDex.JNetClient.Obj.AccountLogin_REQ( Info.strLoginMail,
												 Info.eLoginType,
                                                 Info.strAccessToken
                                               );


		// The start button and server selector are disabled while the request is pending, and
		// LoginFail turns them back on.
		Transform child = objAfter.transform.FindChild( "BtnStart" );
		child.gameObject.SetActive( false );

		child = objAfter.transform.FindChild( "SelectedServer" );
		child.GetComponent<Button>().enabled = false;
		child.GetComponent<ButtonEffect>().enabled = false;


		textWaiting.gameObject.SetActive( true );
        textWaiting.SetText( STR.Get( "UI0017" ) );
	}
	
	public void LoginFail( bool showMsgBox = true, string str_msg = "" )
	{
		Transform child = objAfter.transform.FindChild( "BtnStart" );
		child.gameObject.SetActive( true );

		child = objAfter.transform.FindChild( "SelectedServer" );
		child.GetComponent<Button>().enabled = true;
		child.GetComponent<ButtonEffect>().enabled = true;

		textWaiting.gameObject.SetActive( false );
		
		if( showMsgBox )
		{
			PageMsgBox msg = PageMgr.AddMsgBox();

			string strMsgKey = "UI1059";
			// The default failure text key is UI1059. A non-empty str_msg is used as the message
			// key in its place.
			if( str_msg.Length > 0 ) strMsgKey = str_msg;

			msg.SetConfirm( strMsgKey );
		}
	}
	
	public override void ExcuteCommand( string cmd )
	{
		base.ExcuteCommand( cmd );
	}
}
