/*
 * Shows a full-screen advertisement popup in one of three modes: front ads that open a link, pack
 * ads that offer one to three purchasable products, and period packs with a countdown. Static
 * setters fill shared lists and reset the shared index `show_ad_idx`. `ShowAd` then picks the
 * entry at that index, wires the buttons and starts the `_down` coroutine that loads the image.
 * Buttons do nothing until the download succeeds. Closing advances the static index and opens a
 * new popup page for the next entry, or resets the state through `_init` when the list runs out.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using JClass;
using FenviDex;
using JDict;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PageAdvertise : PageTiny
{         
    // 유니티 레퍼런스
    public UnityEngine.UI.Text textLimit;
    /// <summary>
    /// Single button, used for one-product packs, for every period ad and for the front ad link.
    /// </summary>
    public UnityEngine.UI.Button btnStyle1;
    /// <summary>
    /// `_get_btn_group` picks `btnStyle2` for two products and `btnStyle3` for three.
    /// </summary>
    public UnityEngine.UI.Button[] btnStyle2;
    public UnityEngine.UI.Button[] btnStyle3;

    public UnityEngine.UI.RawImage rawImg;

    public UnityEngine.UI.Toggle checkBox;

    public GameObject objWaiting;
    public UnityEngine.UI.Text remainSec;
    
    // 모두 팝업 설정               
    public GameObject objGrid; // 보여줄 팝업
    public GameObject[] objGridForType; // 보여줄 팝업 종류
    
    GameObject objBtnRegulation;
    GameObject objTextWarning;

    // 광고팝업 플래그
    public bool isFrontAd = false;
    
    /// <summary>
    /// Set only after `_down` succeeds; every click handler returns early until then, so a purchase
    /// or link can't start over a blank image.
    /// </summary>
    bool isDownImg = false; // 다운로드 다됨            
    /// <summary>
    /// Static, so it carries from the setter to the page that shows the ad. When true, pack ads
    /// with `m_bShow` false or a type other than `Info.curAdContentType` are skipped. It also
    /// selects the branch taken in `_never_today_show`.
    /// </summary>
    static bool check_condition = true; // 이미 본 광고 체크 다시보여주지 않기 체크
    
    /// <summary>
    /// The period product currently shown; `_updatePeriod` uses it to find that product's remaining
    /// time.
    /// </summary>
    private string productID = string.Empty;
    
    /// <summary>
    /// Setting the type to `eMAX` makes `isPeriodAD` false, so `ShowAd` takes the pack path on a
    /// page whose `isFrontAd` is false. The index restarts at the first entry.
    /// </summary>
    public static void SetPackAdInfo(List<JPackAdInfo> listAD, bool bCheckCondition = true )
    {
        m_ePeriodAdType = JDict.EChargeType.eMAX;

        show_ad = true;
        show_ad_idx = 0;        
        check_condition = bCheckCondition;
        listPackAD = listAD;      
    }
         
    /// <summary>
    /// A product missing from `m_dictProduct` counts as 0 purchases. Only exact equality with the
    /// limit blocks the purchase: with limit 3, a count of 3 shows the message and a count of 2
    /// proceeds.
    /// </summary>
    void _move_pack_link(string strProductID)
    {
        if (isDownImg == false)
            return;
               
        if (string.IsNullOrEmpty(strProductID))
            return;

        byte buyCnt = 0;
        if (curPackAdInfo.m_dictProduct.ContainsKey(strProductID))        
            buyCnt = curPackAdInfo.m_dictProduct[strProductID];
        

        if (curPackAdInfo.m_byLimitCnt == buyCnt)
        {
            PageMgr.AddSystemMessage("UI1328");
            return;
        }
      

        if (Info.eLoginType == ELoginType.eGuest)
        {
            PageMsgBox msgBox = PageMgr.AddMsgBox();
            msgBox.SetTitle("UI0000");
            msgBox.SetText("UI1237"); //<<로그인 계정이 아닙니다. 결제를 진행하시겠습니까?
            // The Yes command carries the product ID after a comma, so the handler of that command
            // knows which product to charge.
            msgBox.SetBtnYes("UI1238", "guest_charge_pack_ad," + strProductID); //<결제후 노드 성장 팩 사용시
            msgBox.SetBtnNo("UI0916", "guest_connect_other_account");
            msgBox.SetBtnX();
        }
        else
        {
            ChargeStart(strProductID);
        }       
    }

    /// <summary>
    /// The waiting popup has no time limit, so it stays open until the reply to the request closes
    /// it.
    /// </summary>
    public void ChargeStart(string strProductID)
    {
        PageWaiting popup = (PageWaiting)PageMgr.Add("PopupWaiting");
        popup.use_time_limit = false;
        popup.timeout_cmd = "nothing";
        // packtype 은 중요하지 않을 것.
        JNetClient.Obj.ChargePackStart_REQ(strProductID, curPackAdInfo.m_nUID, curPackAdInfo.m_byPackType);        
    }
    

    /// <summary>
    /// Range, null and missing-image checks go through `_check_close_pack_ad`, which already closes
    /// the page. If the entry at the index is filtered out, the search moves forward; if nothing
    /// qualifies, the page closes.
    /// </summary>
    void _show_pack_ad_list()
    {
        if (listPackAD.Count == 0)
        {
            _closePopup();
            return;
        }
                
        if(_check_close_pack_ad())
            return;


        curPackAdInfo = listPackAD[show_ad_idx];

        // 이미 확인한 광고는 안봄하고 바로 넘어는
        if (check_condition)
        {
            if (curPackAdInfo.m_bShow == false || curPackAdInfo.m_byType != (byte)Info.curAdContentType)
            {
                if (_find_next_pack_ad() == false)
                {
                    _closePopup();
                    return;
                }
            }
        }
               
        _show_pack_ad(curPackAdInfo);        
    }

  

    void _show_pack_ad(JPackAdInfo jPackAdInfo)
    {     
        // 버튼묶음에서 하나의 버튼 꺼집어 내고 
        Button[] btnGrp = _get_btn_group(jPackAdInfo.m_dictProduct.Count);

        int idx = 0;
        // Buttons are filled in dictionary enumeration order; products beyond the number of
        // buttons get none.
        foreach(var item in jPackAdInfo.m_dictProduct)
        {
            if (idx >= btnGrp.Length)
                break;
            
            // Copied into a local on each pass so every lambda captures its own key.
            string product_id = item.Key;
            // Listeners are cleared first so a reused button doesn't stack handlers from an
            // earlier ad.
            btnGrp[idx].onClick.RemoveAllListeners();
            btnGrp[idx].onClick.AddListener(
                () => {
                    _move_pack_link(product_id);
                });

            ++idx;
        }
     
        if (textLimit != null)
        {                       
            textLimit.text = STR.Get("UI1327", jPackAdInfo.m_byLimitCnt.ToString());            
        }
    
        // 이미지를 다운시켜라
        StartCoroutine(_down(jPackAdInfo.m_strImgURL));
    }
                 
    /// <summary>
    /// Closing also resets the static index through `_init`. The true result tells callers to stop.
    /// </summary>
    bool _check_close_pack_ad()
    {
        bool bClose = false;
        if (listPackAD.Count <= show_ad_idx || listPackAD[show_ad_idx] == null || string.IsNullOrEmpty(listPackAD[show_ad_idx].m_strImgURL))
        {
            bClose = true;            
        }

        if (bClose)    
            _closePopup();        

        return bClose;
    }

    // 보여지지 않을 광고를 밀어낸다.
    internal bool _find_next_pack_ad()
    {
        // Writes each index it visits into `show_ad_idx`, so on success the index points at the
        // returned ad. Example: entry 0 is current, 1 is filtered and 2 passes, so `show_ad_idx`
        // becomes 2 and `curPackAdInfo` becomes entry 2. With no match, the index is left at the
        // last entry tried.
        bool bFind = false;

        for (int i = show_ad_idx + 1; i < listPackAD.Count; i++)
        {
            show_ad_idx = i;

            if (_check_close_pack_ad())
                break;

            // 활성화를 확인하고 있으며 활성화가 꺼진경우 
            // 지정한 타입이 아닌경우
            if (check_condition && (listPackAD[i].m_bShow == false || listPackAD[i].m_byType != (byte)Info.curAdContentType))
                continue;

            
            bFind = true;            
            curPackAdInfo = listPackAD[i];
            break;
        }
       
        
        return bFind;
    }

    /// <summary>
    /// A count of 1 wraps `btnStyle1` in a new one-element array, 2 and 3 return the inspector
    /// arrays, and any other count gives null. The parent of the first button is shown as the
    /// group's container.
    /// </summary>
    Button[] _get_btn_group( int cnt )
    {
        Button[] btnGrp = null;
        switch (cnt)
        {
            case 1:
                btnGrp = new Button[cnt];
                btnGrp[0] = btnStyle1;
                break;
            case 2:
                btnGrp = btnStyle2;
                break;
            case 3:
                btnGrp = btnStyle3;
                break;
        }

        if (btnGrp != null && btnGrp.Length > 0)
            btnGrp[0].transform.parent.gameObject.SetActive(true);

        return btnGrp;
    }

    /// <summary>
    /// The next ad appears on a fresh `PopupAdvertisePack` page rather than this one; the static
    /// index is what carries the position over.
    /// </summary>
    void _check_next_pack_ad()
    {
        // 리스트가 없을 경우 초기화
        if (listPackAD == null || listPackAD.Count == 0)
        {
            _init();
            return;
        }
                        
        show_ad_idx++;

        if (listPackAD.Count > show_ad_idx)
        {            
            PageAdvertise pageAdvertise = (PageAdvertise)PageMgr.Add("PopupAdvertisePack");            
            pageAdvertise.ShowAd();
        }
        else
        {            
            _init();                
        }     
    }

    /// <summary>
    /// The page is closed through the base command first, then the next ad is queued.
    /// </summary>
    public void ClosePopupPackAd()
    {
        base.ExcuteCommand("close_page");
        _check_next_pack_ad();
    }

    public void ClickNeverTodayShow()
    {
        // 특별히 오늘 보지 않음기능이 없으며 지금은 그정도만
        // 기능을 살려둔다.
         if(curPackAdInfo != null)
             JNetClient.Obj.ChargePackNoShowUpdate_REQ(curPackAdInfo.m_nUID);
    }

    public JPackAdInfo GetPackAdInfo()
    {
        return curPackAdInfo;
    }

    /// <summary>
    /// Reads the static type, so every page instance agrees on whether period mode is active.
    /// </summary>
    bool isPeriodAD
    {
        get
        {
            return m_ePeriodAdType == JDict.EChargeType.eLvLimitPack
                || m_ePeriodAdType == JDict.EChargeType.eUnitCollectPack;
        }
    }   
    
    /// <summary>
    /// The default is neither period type, so `isPeriodAD` stays false until a setter changes it.
    /// </summary>
    private static JDict.EChargeType m_ePeriodAdType = JDict.EChargeType.eAdvertisePack;
    private static List<JChargePeriodPack> listPeriodAD = new List<JChargePeriodPack>();

    /// <summary>
    /// Any other menu leaves `eMAX`, so only entries whose pack type is `eMAX` pass the filter in
    /// the overload.
    /// </summary>
    public static void SetPeriodPackAdInfo( List<JChargePeriodPack> periodAD, TopBar.EMenuType eMenuType)
    {
        JDict.EChargeType eChargeType = JDict.EChargeType.eMAX;

        if (eMenuType == TopBar.EMenuType.ePeriodPackageLevel)
            eChargeType = JDict.EChargeType.eLvLimitPack;
        else if (eMenuType == TopBar.EMenuType.ePeriodPackageHero)
            eChargeType = JDict.EChargeType.eUnitCollectPack;

        SetPeriodPackAdInfo(periodAD, eChargeType);  
    }  

    /// <summary>
    /// The shared list is cleared before filtering, so entries from an earlier call don't linger.
    /// `check_condition` is always restored to true.
    /// </summary>
    public static void SetPeriodPackAdInfo(List<JChargePeriodPack> periodAD, JDict.EChargeType eChargeType)
    {
        m_ePeriodAdType = eChargeType;

        show_ad = true;
        show_ad_idx = 0;
        check_condition = true;

        listPeriodAD.Clear();

        // 해당타입만 리스트에 추가한다.
        for (int i = 0; i < periodAD.Count; ++i)
        {
            if (periodAD[i].m_ePackType != m_ePeriodAdType)
                continue;

            listPeriodAD.Add(periodAD[i]);
        }
    }

    /// <summary>
    /// Unlike the pack and front variants, an empty list returns without `_init`, so `show_ad` and
    /// the index are left unchanged.
    /// </summary>
    void _NextPeriodAD()
    {
        // 리스트가 없을 경우 초기화
        if (listPeriodAD == null || listPeriodAD.Count == 0)
            return;

        show_ad_idx++;

        if (listPeriodAD.Count > show_ad_idx)
        {
            PageAdvertise pageAdvertise = (PageAdvertise)PageMgr.Add("PopupAdvertisePack");
            pageAdvertise.ShowAd();
        }
        else
        {
            _init();
        }
    }

    /// <summary>
    /// A period ad always uses the single-button layout. `productID` is recorded before the image
    /// loads, so the countdown can begin right away.
    /// </summary>
    void _showPeriodAds()
    {
        if (listPeriodAD.Count == 0 || listPeriodAD.Count <= show_ad_idx || listPeriodAD[show_ad_idx] == null)
        {
            _closePopup();
            return;
        }

        // 출력 가능한 광고 팩을 찾는다.
        JChargePeriodPack periodAd = _getNextPeriodAd();
        if (periodAd == null)
        {
            _closePopup();
            return;
        }

        // 우리가 출력한 기간제 아이템 ID 기록.
        productID = periodAd.m_strProductID;

        Button[] btnGrp = _get_btn_group(1);

        btnGrp[0].onClick.RemoveAllListeners();
        btnGrp[0].onClick.AddListener(
            () =>
            {
                _MovePeriodLink(periodAd.m_strProductID);
            });

        StartCoroutine(_down(periodAd.m_strImgURL));
    }

    /// <summary>
    /// Starts at `show_ad_idx` itself, while the pack search starts after it. Example: with entry 0
    /// bought, entry 1 lacking a URL and entry 2 usable, `show_ad_idx` becomes 2. With no usable
    /// entry, it returns null and leaves the index unchanged.
    /// </summary>
    internal JChargePeriodPack _getNextPeriodAd()
    {
        for (int i = show_ad_idx; i < listPeriodAD.Count; ++i)
        {
            // The checks below read the entry at i. An entry with no image URL is skipped, and a
            // null entry ends the search.
            if (listPeriodAD.Count <= i || listPeriodAD[i] == null)
                break;

            if (string.IsNullOrEmpty(listPeriodAD[i].m_strImgURL))
            {
                Debug.LogWarning("listPeriodAD[i].m_strImgURL is null! (idx:" + i + ")");
                continue;
            }

            if (listPeriodAD[i].m_bIsBuy)
                continue;

            // 찾아냈다. 이 광고를 보여주자.
            show_ad_idx = i;
            return listPeriodAD[i];
        }

        return null;
    }

    /// <summary>
    /// Same guards as the pack path, except there is no purchase-limit check.
    /// </summary>
    void _MovePeriodLink(string strProductID)
    {
        if (isDownImg == false)
            return;

        if (string.IsNullOrEmpty(strProductID))
            return;

        if (Info.eLoginType == ELoginType.eGuest)
        {
            PageMsgBox msgBox = PageMgr.AddMsgBox();
            msgBox.SetTitle("UI0000");
            msgBox.SetText("UI1237"); //<<로그인 계정이 아닙니다. 결제를 진행하시겠습니까?
            msgBox.SetBtnYes("UI1238", "guest_charge_period_pack," + strProductID); // "결제후 %s 사용시"
            msgBox.SetBtnNo("UI0916", "guest_connect_other_account");
            msgBox.SetBtnX();
        }
        else
        {
            ChargeStartPeriod(strProductID);
        }
    }

    /// <summary>
    /// An unknown product ID returns before the waiting popup opens. The product type sent comes
    /// from the looked-up info.
    /// </summary>
    public void ChargeStartPeriod(string strProductID)
    {
        JDict.JDictChargePeriodInfo jPeriodInfo = Info.Charge.GetPeriodProduct(strProductID);
        if (jPeriodInfo == null)
            return;

        PageWaiting popup = (PageWaiting)PageMgr.Add("PopupWaiting");
        popup.use_time_limit = false;
        popup.timeout_cmd = "nothing";
        JNetClient.Obj.ChargePeriodPackStart_REQ(strProductID, jPeriodInfo.m_byProductType);
    }

    /// <summary>
    /// Runs every frame from `Update`. Remaining time is the stored value minus the time since the
    /// last period-list update, clamped at 0 and cast to int. Example: 3600 stored and 100 elapsed
    /// gives 3500, shown as HH:MM:SS. At 0 a different string is shown. The text is assigned only
    /// when it changes.
    /// </summary>
    void _updatePeriod()
    {
        if (!isPeriodAD || remainSec == null || string.IsNullOrEmpty(productID))
            return;

        if (!remainSec.gameObject.activeSelf)
            return;

        for (int i = 0; i < Info.jAccountInfo.m_listPeriodPackList.Count; ++i)
        {
            if (Info.jAccountInfo.m_listPeriodPackList[i].m_strProductID != productID)
                continue;

            int nRemainSec = (int)Mathf.Max(0, Info.jAccountInfo.m_listPeriodPackList[i].m_nRemainTime - Info.tLastPeriodPackUpdate.GetElapsed());
            string strText = (nRemainSec > 0) ? STR.Get("UI0445", Info.TimeToString_HHMMSS(nRemainSec)) : STR.Get("UI1279");

            if (strText != remainSec.text)
                remainSec.text = strText;

            break;
        }
    }
    
    private void OnEnable()
    {
        // The static reference points at the most recently enabled page.
        obj = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Cleared only if it still points here, so destroying an older page doesn't wipe a newer
        // page's reference.
        if (obj == this)
            obj = null;
    }
    
    public static PageAdvertise obj;
    /// <summary>
    /// Static state shared by all pages: the setters raise `show_ad` and `_init` clears it.
    /// </summary>
    public static bool show_ad = false;
    public static int show_ad_idx = 0;

    /// <summary>
    /// Copies the dictionary values in enumeration order into a new list. It leaves `show_ad_idx`
    /// as it is.
    /// </summary>
    public static void SetAdInfo(Dictionary<int, JFrontAdInfo> dictFrontADList)
    {
        listFrontAD = new List<JFrontAdInfo>();
        foreach (var item in dictFrontADList)
            listFrontAD.Add(item.Value);
    }

    protected override void Awake()
	{
        base.Awake();
                   
        // Sorting order 100 draws this canvas above canvases with a lower order.
        canvas.sortingOrder = 100;
                
        BackgroundCapture.BlurFading(this);   
        // 오늘 그만보기 체크
        if(isFrontAd == false )
            checkBox.gameObject.SetActive(false);


        // 버튼 그루프 안보임까지
        if (objGrid != null)
        {            
            objGrid.SetActive(false);                
        }
                 
        Smart.BeginSearch(this);
        // The warning button and text are found by child path and start hidden.
        var pBtnRegulationHelper = Smart.CHILD("Board/Warning/BtnRegulation");
        var pTextWarningHelper = Smart.CHILD("Board/Warning/Desc");

        if (pBtnRegulationHelper != null)
            objBtnRegulation = pBtnRegulationHelper.gameObject;


        if(pTextWarningHelper != null)
            objTextWarning = pTextWarningHelper.gameObject;

        objBtnRegulation.SetActive(false);
        objTextWarning.SetActive(false);

        // The countdown text is shown only in period mode.
        if(remainSec != null)
            remainSec.gameObject.SetActive(isPeriodAD);
	}

    public void Update()
    {
        _updatePeriod();
    }

	/// <summary>
	/// "close_page" first records the "don't show today" choice. In front and period modes, any
	/// command goes to the base handler and then advances to the next ad. Pack pages handle their
	/// own close through `ClosePopupPackAd`.
	/// </summary>
	public override void ExcuteCommand(string cmd)
	{
        if (cmd == "close_page")
            _never_today_show();

        if (isFrontAd || isPeriodAD) {
            base.ExcuteCommand(cmd);

            if (isFrontAd)
                _check_next_front_ad();
            else
                _NextPeriodAD();
        }
	}

    /// <summary>
    /// Priority order: front ad first, then period mode, then the pack list.
    /// </summary>
    public void ShowAd()
    {        
        if (isFrontAd)
            _show_front_ad();
        else if (isPeriodAD)
            _showPeriodAds();
        else
            _show_pack_ad_list();
    }
       
    /// <summary>
    /// Hides the image and shows the waiting object while the `WWW` request runs. An error or
    /// unfinished request closes the page and resets the index.
    /// </summary>
    IEnumerator _down(string img_url)  
    {       
        rawImg.enabled = false;
        objWaiting.SetActive(true);
        WWW www = new WWW(img_url);
        yield return www;
          
        if (string.IsNullOrEmpty(www.error) == false || www.isDone == false)
        {
            _closePopup();
            yield break;
        }

        isDownImg = true;                

        rawImg.enabled = true;               
        rawImg.texture = (Texture)www.texture;

        objWaiting.SetActive(false);

        // 기간제 이면 보이지 않게 한다.
        if (isFrontAd == false && textLimit != null)
        {
            // On non-front ads the limit area is shown, but the limit text itself appears only for
            // pack ads.
            textLimit.transform.parent.gameObject.SetActive(true);
            textLimit.gameObject.SetActive(!isPeriodAD);
        }            
    }

    /// <summary>
    /// Resetting here makes the next setter or session start from the first entry.
    /// </summary>
    void _init()
    {
        show_ad = false;
        show_ad_idx = 0;
    }

    /// <summary>
    /// Every shown caller uses the default, so closing always resets the shared state too.
    /// </summary>
    void _closePopup(bool bInit = true)
    {        
        if(bInit)
            _init();

        PageMgr.RemoveTop(this);
    }

    /// <summary>
    /// Returns only when the checkbox is visible and unchecked. A hidden checkbox (on pack and
    /// period pages) lets it proceed.
    /// </summary>
    void _never_today_show()
    {        
        // 활성화되어 있고 오늘그만보기가 체크되지 않았을때
        if (checkBox.gameObject.activeSelf && checkBox.isOn == false)
            return;        
                
        if (isFrontAd)
        {
            // Example: with a stored count of 2, the UID is saved under key suffix 2 and the count
            // becomes 3.
            int not_ad_cnt = PlayerPrefs.GetInt("save_today_not_ad_cnt");
            PlayerPrefs.SetInt("save_today_not_ad_cnt", not_ad_cnt + 1);
            PlayerPrefs.SetInt("save_today_not_ad_uid" + not_ad_cnt, curFrontAdInfo.m_nUID);
        }
        else if (check_condition)
        {
            if (curPackAdInfo != null)
                JNetClient.Obj.ChargePackNoShowUpdate_REQ(curPackAdInfo.m_nUID);               
        }
        else
        {
            // The call inside goes to the base command handler, not this override, so there is no
            // recursion here.
            ClosePopupPackAd();
        }
    }

    public void ViewRegulation()
    {
        PageWebView pageWeb = (PageWebView)PageMgr.Add("PopupWebView");
        pageWeb.ShowWebView("UI0856", "http://api-service.publisher.example/drgm/v1/refund-policy-agreement.html");
    }

	/// <summary>
	/// Static, so lists set before a page exists are read when that page shows its ad.
	/// </summary>
	public static List<JFrontAdInfo> listFrontAD;
	internal static List<JPackAdInfo> listPackAD;

    internal JFrontAdInfo curFrontAdInfo;
	internal JPackAdInfo curPackAdInfo;
    
	/// <summary>
	/// Opens the link only after the image has loaded and the link is non-empty.
	/// </summary>
	void _move_front_link()
	{
		if (isDownImg == false)
			return;

		if(string.IsNullOrEmpty(curFrontAdInfo.m_strLink) == false)
			Application.OpenURL(curFrontAdInfo.m_strLink);	
	}

	void _show_front_ad()
	{
        if (listFrontAD.Count == 0)
        {            
            _closePopup();
            return;
        }
			
		// An index past the end, a null entry or a missing image closes the page, which also
		// resets the index.
		if (listFrontAD.Count <= show_ad_idx || listFrontAD[show_ad_idx] == null || string.IsNullOrEmpty( listFrontAD[show_ad_idx].m_strImgURL))
		{            
            _closePopup();
			return; 
		}
                       
        curFrontAdInfo = listFrontAD[show_ad_idx];


        btnStyle1.onClick.RemoveAllListeners();
        btnStyle1.onClick.AddListener(
            () =>
            {
                _move_front_link();
            });

        StartCoroutine(_down(curFrontAdInfo.m_strImgURL));        	
	}
    	
	/// <summary>
	/// The next front ad opens on a new `PopupAdvertise` page; past the end, the state is reset
	/// instead.
	/// </summary>
	void _check_next_front_ad()
	{
        // 리스트가 없을 경우 초기화
        if (listFrontAD == null || listFrontAD.Count == 0)
        {
            _init();
            return;
        }
        
		show_ad_idx++;

        // 다음이 있으면 보여준다.
        if (listFrontAD.Count > show_ad_idx)
        {
            PageAdvertise pageAdvertise = (PageAdvertise)PageMgr.Add("PopupAdvertise");
            pageAdvertise.ShowAd();
        }
        else
        {
            _init();                
        }   
	}	
}
