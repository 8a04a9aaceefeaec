using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using MiniJSON;

public class BundleHelper : MonoBehaviour {

	public static BundleHelper obj = null;
	private WWW m_wwwBundle					= null;
	private bool m_bAnyKeyToExit			= false;
	private bool m_bDownloadAPK				= false;
	[HideInInspector]
	public bool m_bDownloadPack				= false;
	public bool cleanCache					= false;
	
	public Text textCopyRight				= null;
	public Text textMsg						= null;
	public TextFit textProgress				= null;
	public RectTransform rtProgress			= null;
	public GameObject objMsg				= null;
	public GameObject objProgress			= null;
	public GameObject[] activeAfterIntro	= null;
	public Image imgFadeOut					= null;
	public CanvasGroup cgIntroduce			= null;
	public CanvasGroup cgIntroduceCompany	= null;
	public CanvasGroup cgIntroduceOther		= null;
	
	private static float FADE_IN_INTRO		= 1f;
	private static float MAINTAIN_INTRO		= 1f;
	private static float FADE_OUT_INTRO		= 0.8f;
	private static float DOWNLOAD_WAIT_TIMEOUT = 90f;
	
	public static Dictionary<string, AssetBundle> m_dicBundle	= new Dictionary<string, AssetBundle>();
	
	private bool m_onCheckCRC					= false;
	private int m_nIdxToPack					= 0;
	private string [] m_strCRCList				= null;
	private Dictionary<string, JPackInfo> m_dicPacks	= new Dictionary<string, JPackInfo>();

	public GameObject objMsgBox				= null;
	public GameObject objMsgBoxDisc			= null;
	public GameObject objMsgBoxDownloadAgree = null;
	public GameObject objMsgBoxPermission	= null;
	public GameObject objMsgBoxRestart		= null;
	public GameObject objMsgBoxAdminInfo	= null;
	public GameObject objMsgBoxGooglePermission  = null;
	private bool prepareNextScene			= false;

	private bool TW_permission_complete = false;

	public static void RunBytes(byte [] bytes) {
		Debug.Log("BundleHelper::Runbytes");
		FileStream fs_apk		= new FileStream(Application.persistentDataPath + "/temp.apk", FileMode.Create);
		fs_apk.Seek(0, SeekOrigin.Begin);
		fs_apk.Write(bytes, 0, bytes.Length);
		fs_apk.Flush();
		fs_apk.Close();
		VBPluginAndroid.Obj.InstallAPK(Application.persistentDataPath, "temp.apk");
	}
	
	public static string GetCorePath()
	{
		return "http://patch.dragonraja.example/DragonRaja/";
	}
	
	public static string GetStoreFullName()
	{
		return "playstore";
	}
	
	public static string GetStoreShortName()
	{
		return "p";
	}
	
	public static string GetReviewPath()
	{
		return "market://details?id=com.example.DragonRaja";
	}
	public enum EMarketType { OneStory = 2 }	// GetMarketType: 1 = this build's store, 10 = China
	public static byte GetMarketType()
	{
		return 1;
	}
	
	void OnEnable()
	{
		obj = this;
	}
	void OnDestroy()
	{
		obj = null;
	}
	
	//Loading pack
	private static bool m_bIsLauncher = false;
	public static bool isLauncher
	{
		get{
			return m_bIsLauncher;
		}
	}
	public static void pageMgrLoad()
	{
		m_bIsLauncher = false;
	}
	
	private bool AN_permission_complete = true;
	
	void Awake()
	{
		Caching.maximumAvailableDiskSpace = 2147483648;
		m_bIsLauncher = true;
		
		VBPlugin.Obj.GoogleAnalyticsStart();
		VBPlugin.Obj.GoogleAnalyticsSendView(SceneManager.GetActiveScene().name);
		
		int sdk_int = VBPluginAndroid.Obj.GetSDKInt();
		Debug.Log(" Android Version : " + sdk_int);
		if(sdk_int >= 23)
		{
			// API 23 이상부터 개별 권한처리
			bool per1 = PermissionsManager.IsPermissionGranted(AN_ManifestPermission.WRITE_EXTERNAL_STORAGE);
			bool per2 = PermissionsManager.IsPermissionGranted(AN_ManifestPermission.GET_ACCOUNTS);
			
			Debug.Log("Permission : " + per1 + " | " + per2);
			if(!per1 || !per2)
			{
				bRequestPer = true;
			}
		}
	}
	
	private bool bRequestPer = false;
	private IEnumerator ICheckAndRequestPermission()
	{
		Debug.Log(string.Format("ICheckAndRequestPermission - {0}", bRequestPer));
		if(!bRequestPer)
			yield break;
		
		AndroidToast.ShowToastNotification(BundleHelperStr.GetSTR("UI1089"), 1);
		AN_permission_complete = false;
		PermissionsManager.ActionPermissionsRequestCompleted += OnPermissionsRequestCompleted;
		SA_Singleton<PermissionsManager>.Instance.RequestPermissions (AN_ManifestPermission.WRITE_EXTERNAL_STORAGE, AN_ManifestPermission.GET_ACCOUNTS);
		
		while(bRequestPer)
		{
			yield return null;
		}
	}
	
	private void OnPermissionsRequestCompleted(AN_GrantPermissionsResult res) 
	{
		bool allon = true;
		
		foreach(var entry in res.RequestedPermissionsState) {
			if(entry.Value == AN_PermissionState.PERMISSION_DENIED) {
				allon = false;
				break;
			}
		}
		
		bRequestPer = false;
		
		if(!allon)
		{
			return;
		}
		
		AN_permission_complete = true;
	}
	
	private void _show_msg(string msg, bool exit)
	{
		objMsg.SetActive(true);
		textMsg.text = BundleHelperStr.GetSTR(msg);
		m_bAnyKeyToExit = exit;
	}
	
	private void _show_gauge(string desc) {
		objMsg.SetActive(false);
		objProgress.SetActive(true);
		textProgress.SetText(desc);
	}
	
	private void _hide_gauge(string reason) {
		objProgress.SetActive(false);
		objMsg.SetActive(true);
		textMsg.text = BundleHelperStr.GetSTR(reason);
	}
	
	void Start()
	{
		Debug.Log("Unity::Start()");
		StartCoroutine(StartDownload());
	}
	IEnumerator StartDownload()
	{
		TW_permission_complete = PlayerPrefs.GetInt("TW_permission_complete", 0) != 0;
		if(!TW_permission_complete)
		{
			objMsgBoxGooglePermission.SetActive(true);
			while(objMsgBoxGooglePermission.activeSelf || !TW_permission_complete)
				yield return null;
		}
		
		//권한처리
		yield return StartCoroutine(ICheckAndRequestPermission());
		
		if(!AN_permission_complete)
		{
			// 곧 게임종료된다.
			objMsgBoxPermission.SetActive(true);
			yield break;
		}
		
		textCopyRight.text = "Copyright 2017 Example Games Inc. ALL RIGHT RESERVED " + Info.GetVersionString() + GetStoreShortName();
		while(cgIntroduceCompany.alpha < 1f)
		{
			cgIntroduceCompany.alpha = Mathf.Min(1f, cgIntroduceCompany.alpha + Time.unscaledDeltaTime / FADE_IN_INTRO);
			yield return null;
		}
		
		yield return new WaitForSeconds(MAINTAIN_INTRO);
		
		foreach(var element in activeAfterIntro)
			element.SetActive(true);
		
		while(cgIntroduceCompany.alpha > 0f)
		{
			cgIntroduceCompany.alpha = Mathf.Max(0f, cgIntroduceCompany.alpha - Time.unscaledDeltaTime / FADE_OUT_INTRO);
			yield return null;
		}
		
		while(cgIntroduce.alpha > 0f)
		{
			cgIntroduce.alpha = Mathf.Max(0f, cgIntroduce.alpha - Time.unscaledDeltaTime / FADE_OUT_INTRO);
			yield return null;
		}
		cgIntroduce.gameObject.SetActive(false);
		
		//Read BundleStr.txt
		while(!BundleHelperStr.bInit) yield return null;
		
		string strWWW	= GetCorePath() + "DragonRaja.txt?nocache=" + UnityEngine.Random.Range(0, 100000).ToString();
		WWW www			= new WWW(strWWW);
		yield return www;
		if (!string.IsNullOrEmpty(www.error)) {
			Debug.LogError(GetCorePath() + "DragonRaja.txt Error " + www.error);
			_show_msg("UI0222", true);
			yield break;
		}
		
		string strAll			= www.text;
		string strProblem;
		if(Info.InitCore(strAll, out strProblem)) {
			strProblem		= string.Empty;
		} else {
			if(!Info._bRepairServer) {
				if(Info._strLinkweb.Length > 8)
				{
					int idx 			= Info._strLinkweb.ToLower().IndexOf(".apk");
					if(idx > Info._strLinkweb.Length-6 && idx < Info._strLinkweb.Length)
					{
						strProblem			= string.Empty;
						m_bDownloadAPK	= true;
					}
					else strProblem	= BundleHelperStr.GetSTR("UI0221");
				} else
					strProblem		= BundleHelperStr.GetSTR("UI0222");
			}
		}
		if(!Info.admin_pass) {
			string uri = Info._strServerListURL + "CheckAppState.aspx";
			WWW wwwGMTool = new WWW(uri);
			yield return wwwGMTool;

			if(string.IsNullOrEmpty(wwwGMTool.error))
			{
				var responseJSON = wwwGMTool.text;
				
				try
				{
					Dictionary<string, System.Object> dictResult = new Dictionary<string, object>();
					
					dictResult = Json.Deserialize(responseJSON) as Dictionary<string, System.Object>;
					string strMsg = Convert.ToString(dictResult["strMsg"]);
					bool bIsBlockApp = Convert.ToBoolean(dictResult["bIsBlockApp"]);
					bool bIsWhite = Convert.ToBoolean(dictResult["bIsWhite"]);
					
					if(bIsWhite == false && bIsBlockApp == true)
					{
						Info._strLinkweb = string.Empty;
						_show_msg(strMsg, true);
						yield break;
					}
					
					if(bIsWhite == true)
					{
						Info.admin_pass = true;
					}
				}
				catch(Exception ex)
				{
					Debug.LogError("wwwGMTool ex : " + Info._strServerListURL + " - " + ex.ToString());
				}
			}
		}

		if (strProblem.Length > 1) {
			Debug.LogError("Error in DragonRaja.txt [" + www.text + "]");
			textMsg.text	= strProblem;
			m_bAnyKeyToExit	= true;
			yield break;
		}
		
		if(Info.admin_pass)
		{
			ShowDEVInfo();
		}
		
		if(m_bDownloadAPK) {
			m_wwwBundle		= new WWW(Info._strLinkweb);
			yield return m_wwwBundle;
			if (!string.IsNullOrEmpty(m_wwwBundle.error)) {
				_hide_gauge("UI0223");
			}
			if(m_wwwBundle.isDone) {
				_hide_gauge("UI0224");
				RunBytes(m_wwwBundle.bytes);
				Application.Quit();
			}
			m_bAnyKeyToExit	= true;
			yield break;
		}
		
		// Before finish to download all packs, do not update LastPackVol.
		int volumeLast			= PlayerPrefs.GetInt("LastPackVol", -1);
		m_bDownloadPack 		= volumeLast == Info._nVolPack ? false : true;
		if(!m_bDownloadPack)
			Debug.Log("Same Pack!(" + volumeLast + ")");

		// Real lists of Pack is here!
		string strPackInfo		= Info._strPathPack + "Pack_" + Info._nVolPack.ToString() + "/";
#if UNITY_ANDROID
		strPackInfo 		   += "Android";
#elif UNITY_IPHONE
		strPackInfo 		   += "iOS";
#elif UNITY_WINRT
		strPackInfo 		   += "WP8";
#else
		strPackInfo 		   += "?";
#endif
		strPackInfo 		   += "_CRC.txt?nocache=" + UnityEngine.Random.Range(0, 9999).ToString();
		WWW wwwCRCInfo			= new WWW(strPackInfo);
		yield return wwwCRCInfo;
		
		if (!string.IsNullOrEmpty(wwwCRCInfo.error)) {
			_show_msg("UI0220", true);
			m_bAnyKeyToExit = true;
			yield break;
		}
		
		m_strCRCList			= wwwCRCInfo.text.Split('\n');
		int nDirtyPackCnt = 0;
		bool isFirstDownload = true;
		foreach(string crcPrev in m_strCRCList) {
			string [] strCRCInfo= crcPrev.Split(',');
			JPackInfo packInfo	= new JPackInfo(strCRCInfo[0], strCRCInfo[1]);
			if(isFirstDownload && packInfo.strCRCCache != "-1")
				isFirstDownload	= false;
			m_dicPacks.Add(packInfo.name, packInfo);
			if(packInfo.isDirty)
				nDirtyPackCnt++;
		}
		
		if(nDirtyPackCnt > 0)
		{
			VBPlugin.Obj.IgaFirstTimeExp("1_data_download_start");
			
			if(objMsgBoxDownloadAgree != null)
			{
				m_agreeDownload = false;
				objMsgBoxDownloadAgree.gameObject.SetActive(true);
				
				while(!m_agreeDownload)
				yield return null;
			}
			
			if(nDirtyPackCnt > 10)
			{
				if(StoryBook.obj != null)
				{
					StoryBook.obj.ShowBookStart();
				}
				else Debug.Log("StoryBook.obj is null!!");
			}
		}
		
		// Download bundles to memory.
		m_dicBundle.Clear();
		m_onCheckCRC			= true;
		m_nIdxToPack			= 0;
		foreach(KeyValuePair<string, JPackInfo> pair in m_dicPacks) {
			m_nIdxToPack++;
			
			uint nCRCVal 		= 0U;
			m_bDownloadPack 	= pair.Value.isDirty;
			if(pair.Value.name.Contains("TEXT") || m_bDownloadPack)
				nCRCVal			= pair.Value.crc;
			m_wwwBundle			= WWW.LoadFromCacheOrDownload(pair.Value.addr, 1, nCRCVal);
			
			float timePackProgress = Time.realtimeSinceStartup;
			float curPackProgress = -1f;
			while(!m_wwwBundle.isDone && string.IsNullOrEmpty(m_wwwBundle.error))
			{
				if(curPackProgress != m_wwwBundle.progress)
				{
					curPackProgress = m_wwwBundle.progress;
					timePackProgress = Time.realtimeSinceStartup;
				}
				
				if(Time.realtimeSinceStartup - timePackProgress > DOWNLOAD_WAIT_TIMEOUT && curPackProgress == m_wwwBundle.progress)
				{
					Debug.Log("Time Out!");
					ShowDisconnectBox();
					yield break;
				}
				yield return null;
			}
			
			if (!string.IsNullOrEmpty(m_wwwBundle.error)) {
				Debug.LogError("m_wwwBundle.error 1 : " + pair.Value.addr + " | " + m_wwwBundle.error + " | " + nCRCVal);
				_hide_gauge("UI0223");
				m_bAnyKeyToExit = true;
				yield break;
			}
			
			if(m_wwwBundle.isDone)
			{
				Debug.Log("Download Pack finish");
			}
			
			if (!string.IsNullOrEmpty(m_wwwBundle.error)) {
				Debug.LogError("m_wwwBundle.error 2: " + pair.Value.addr + " | " + m_wwwBundle.error);
				_hide_gauge("UI0223");
				m_bAnyKeyToExit = true;
				yield break;
			}
			
			string nameBundle	= pair.Value.name;
			nameBundle			= nameBundle.Substring(nameBundle.IndexOf(".Pack")+6);
			nameBundle			= nameBundle.Substring(0, nameBundle.Length-8);
			m_dicBundle.Add(nameBundle, m_wwwBundle.assetBundle);
			
			PlayerPrefs.SetString(pair.Value.name, pair.Value.strCRC);
			Debug.Log("Download " + nameBundle + "(" + m_nIdxToPack + "/" + m_dicPacks.Count + ") '" + pair.Value.addr + "'");
		}
		
		m_onCheckCRC			= false;
		if(m_dicBundle.Count == m_dicPacks.Count) {
		
			// Finished download all the packs! Now you can update LastPackVol
			PlayerPrefs.SetInt("LastPackVol", Info._nVolPack);
			
			if(!isFirstDownload && nDirtyPackCnt > 0)
			{
				objMsgBoxRestart.SetActive(true);
				yield break;
			}
			
			prepareNextScene = true;
			StartCoroutine(FadeAndGoHome());
			
			VBPlugin.Obj.IgaFirstTimeExp("2_data_download_finish");
			VBPlugin.Obj.IgaEvent("Loading&patchGet");
		}
		
		yield break;
	}
	
	private IEnumerator FadeAndGoHome()
	{
		_show_gauge(BundleHelperStr.GetSTR("UI0823"));
		rtProgress.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0);
		
		float piece 					= 1f / Info.PACKAGE_LAUNCHER.Length;
		if (!Info.lowQuality && !Info.forceLowMemoryPack)
			Info.PACKAGE_LAUNCHER[0]	= "PackAnimation";
		AsyncOperation[] asyncLoads 	= new AsyncOperation[Info.PACKAGE_LAUNCHER.Length];
		for(int i=0 ; i < Info.PACKAGE_LAUNCHER.Length ; i++)
			asyncLoads[i]				= SceneManager.LoadSceneAsync(Info.PACKAGE_LAUNCHER[i], LoadSceneMode.Additive);
		int cntLoaded					= 0;
		float maxPercent				= 0f;
		while(cntLoaded < Info.PACKAGE_LAUNCHER.Length) {
			cntLoaded					= 0;
			float percent				= 0f;
			for(int i=0 ; i < Info.PACKAGE_LAUNCHER.Length ; i++)
			{
				if(asyncLoads[i].isDone) {
					cntLoaded++;
					percent		 		+= 1;
				} else {
					percent				+= asyncLoads[i].progress;
				}
			}
			
			percent				*= piece;
			if(maxPercent < percent)	maxPercent = percent;
			rtProgress.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, maxPercent * 743f);
			yield return null;
		}
		PageMgr.package_loaded			= true;
		rtProgress.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 743);
		
		AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("Home");
		asyncLoad.allowSceneActivation = false;
		
		imgFadeOut.enabled = true;
		while(asyncLoad.progress < 0.9f || imgFadeOut.color.a < 1f)
		{
			Color col = imgFadeOut.color;
			col.a = Mathf.Min(1f, col.a + Time.unscaledDeltaTime);
			imgFadeOut.color = col;
			yield return null;
		}
		asyncLoad.allowSceneActivation = true;
	}
	
	void Update()
	{
		if(prepareNextScene)
			return;
		
		if(m_bAnyKeyToExit) {
			if(Input.GetMouseButtonDown(0)) {
				if(Info._strLinkweb.Length > 8 && !m_bDownloadAPK)
					Application.OpenURL(Info._strLinkweb);
				Application.Quit();
			}
		} else if(m_wwwBundle != null) {
			if(m_bDownloadAPK || m_bDownloadPack) {
				if(objProgress.activeSelf) {
					float progress		= m_wwwBundle.progress;
					rtProgress.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, progress * 743f);
					if(progress > 0f) {
						int intPercent	= (int)(progress*100f);
						string strPercent = " ... <color=#ff6600>" + (intPercent < 10 ? " " : string.Empty) + (intPercent < 100 ? " " : string.Empty) + intPercent.ToString() + "% </color>";
						string strMsg	= string.Empty;
						if(m_bDownloadPack)
							strMsg		= BundleHelperStr.GetSTR("UI0226") + strPercent + "(" + m_nIdxToPack.ToString() + "/" + m_dicPacks.Count + ")";
						else
							strMsg		= BundleHelperStr.GetSTR("UI0225") + strPercent;
						textProgress.SetText(strMsg);
					}
				} else {
					string strMsg		= string.Empty;
					if(m_bDownloadAPK)
						strMsg			= "UI0225";
					else if(m_bDownloadPack)
						strMsg			= "UI0226";
					_show_gauge(BundleHelperStr.GetSTR(strMsg));
				}
			} else if(m_onCheckCRC) {
				string strMsg			= BundleHelperStr.GetSTR("UI0219") + "(" + m_nIdxToPack.ToString() + "/" + m_dicPacks.Count + ")";
				if(objProgress.activeSelf)
					textProgress.SetText(strMsg);
				else if(textMsg.text != strMsg)
					textMsg.text		= strMsg;
			}
		}
		
		if(Input.GetKeyDown(KeyCode.Escape) && objMsgBox != null)
		{
			if(!objMsgBox.activeSelf)
			{
				objMsgBox.SetActive(true);
			}
			else if(objMsgBox.activeSelf)
			{
				objMsgBox.SetActive(false);
			}
		}
		
		if(Input.GetKeyDown(KeyCode.F1)) {
			Debug.Log("Level Count : " + SceneManager.sceneCount);
			Debug.Log("Home Scene enabled : " + Application.CanStreamedLevelBeLoaded("Home"));
			Debug.Log("Caching enabled : " + Caching.enabled);
			Debug.Log("Expiration Delay : " + Caching.expirationDelay);
			foreach(KeyValuePair<string, AssetBundle> pair in m_dicBundle) {
				Debug.Log("Bundle Name : " + pair.Key + " / " + pair.Value.name);
				if(pair.Value.mainAsset != null)
					Debug.Log("Main Asset : " + pair.Value.mainAsset.name);
			}
		}
		
		if(Input.GetKeyDown(KeyCode.F5)) {
			PageMgr.package_loaded = true;
			SceneManager.LoadScene("PackAnimation", LoadSceneMode.Additive);
			SceneManager.LoadScene("PackEffect", LoadSceneMode.Additive);
			SceneManager.LoadScene("PackMusic", LoadSceneMode.Additive);
			SceneManager.LoadScene("PackSound", LoadSceneMode.Additive);
			SceneManager.LoadScene("PackText", LoadSceneMode.Additive);
			SceneManager.LoadScene("PackTexture", LoadSceneMode.Additive);
			SceneManager.LoadScene("PackUI", LoadSceneMode.Additive);
			SceneManager.LoadScene("PackUnit", LoadSceneMode.Additive);
		}
	}
	
	public void ShowDEVInfo()
	{
		if(!Info.admin_pass)
			return;
		if(objMsgBoxAdminInfo != null && !objMsgBoxAdminInfo.activeSelf) {
			string strMsg				= "Version: " + Info.GetVersionString()
										+ "\nAdminPass: " + Info.admin_pass
										+ "\nOverVersion: " + Info.overVersion
										+ "\nRepairServer: " + Info._bRepairServer
										+ "\nVolPack: " + Info._nVolPack
										+ "\nPackPath: " + Info._strPathPack
										+ "\nServerListURL: " + Info._strServerListURL;
			Text textMessage			= Any.CHILD<Text>(objMsgBoxAdminInfo, "Board/Inner/Text");
			textMessage.text			= strMsg;
			objMsgBoxAdminInfo.SetActive(true);
		}
	}
	
	public void ShowDisconnectBox()
	{
		_hide_gauge(string.Empty);
		if(objMsgBoxDisc != null && !objMsgBoxDisc.gameObject.activeSelf) {
			objMsgBoxDisc.gameObject.SetActive(true);
		}
	}
	
	public void OnMsgBoxAgree()
	{
		m_agreeDownload = true;
		objMsgBoxDownloadAgree.gameObject.SetActive(false);
	}
	
	public void OnMsgBoxConfirm()
	{
		Application.Quit();
	}
	
	public void OnMsgBoxRestart()
	{
		StartCoroutine(_fade_app_restart());
	}
	
	public void OnMsgBoxAdminInfo()
	{
		objMsgBoxAdminInfo.SetActive(false);
	}
	
	IEnumerator _fade_app_restart()
	{
		PlayerPrefs.Save();
		objMsgBoxRestart.SetActive(false);
		imgFadeOut.color		= new Color(0f, 0f, 0f, 0f);
		imgFadeOut.enabled		= true;
		float elapsed			= 0f;
		while(elapsed < 1f) {
			elapsed				= Mathf.Min(1f, elapsed + Time.unscaledDeltaTime);
			imgFadeOut.color	= new Color(0f, 0f, 0f, elapsed);
			yield return null;
		}
		
		VBPlugin.Obj.AppRestart();
	}
	
	public void OnMsgBoxNO()
	{
		if(objMsgBox == null)
		{
			return;
		}
		objMsgBox.SetActive(false);
	}
	
	public void OnTWPermissionOK()
	{
		objMsgBoxGooglePermission.SetActive(false);
		TW_permission_complete = true;
		
		PlayerPrefs.SetInt("TW_permission_complete", 1);
		PlayerPrefs.Save();
	}
	
	public void OnTWPermissionNO()
	{
		objMsgBoxGooglePermission.SetActive(false);
		Application.Quit();
	}
	
	private bool m_agreeDownload = false;
}
