/*
 * Lets the player pick a target server from grouped dropdowns, confirm a notice, and run a timed
 * transfer that ends in an app restart. SetServerList builds packs of ten server ids, which fill
 * the pack dropdown, then the server dropdown, then m_sServerDBIdx. OnServerTrans opens a
 * confirmation box. FinishServerTrans fades to black and sends the transfer request.
 * CompleteTransServer sets the static IsGetTrans flag, which Update reads to count down from three
 * and restart. ServerTransferError stops the fade, shows the error, resets state and closes the
 * page.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using JEvtSys;

public class PageServerTransfer : PageTiny
{
    const int PACKINT = 10;
    const int COUNTDOWNTIME = 3;
    public Dropdown ddServerPack;
    public Dropdown ddServerList;
    public Text textSelectServer;
    public RectTransform rtNoticeBoard;
    public RectTransform rtNoticeRect;
    public ScrollRect scScrollRect;
    public Text textNotice;
    public Toggle tgCheck;
    public TextFit textCheck;

    public RectTransform rtFadeBoard;
    public Image imgFade;
    public UnityEngine.UI.TextGradient textCountDown; 

    Dictionary<int, List<short>> m_dictServerPack = new Dictionary<int, List<short>>();
    int m_curServerPackIndex = -1;
    int m_curServerListIndex = -1;
    short m_sServerDBIdx = 1;

    /// <summary>
    /// Static, so it is shared by every instance; only CompleteTransServer sets it true, and Update
    /// acts only while it is true.
    /// </summary>
    static bool IsGetTrans = false;
    int m_nCountDownSec = 0;
    float m_fElapsedTime = 0;

    Coroutine m_RoutineServerTrans = null;

    public static PageServerTransfer obj = null;

    /// <summary>
    /// obj points at the latest enabled instance, and OnDestroy clears it only if it still points
    /// here.
    /// </summary>
    private void OnEnable()
    {
        obj = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (obj == this)
        {
            obj = null;
        }
    }

    void Init()
    {
        IsGetTrans = false;
        rtNoticeBoard.gameObject.SetActive(false);
        rtFadeBoard.gameObject.SetActive(false);

        m_dictServerPack.Clear();
        m_curServerPackIndex = -1;
        m_curServerListIndex = -1;
        m_sServerDBIdx = 1;

        m_nCountDownSec = 0;
        m_fElapsedTime = 0;


        // Only drops the handle; the coroutine itself is stopped in ServerTransferError.
        if(m_RoutineServerTrans != null)
            m_RoutineServerTrans = null;
    }

    protected void Update()
    {
        if(IsGetTrans == true)
        {
            m_fElapsedTime += Time.deltaTime;
            // With COUNTDOWNTIME 3, elapsed 0.4 gives 3 and elapsed 2.7 gives 1, so the sound and
            // text change once per whole second. The first frame differs from the 0 set by Init,
            // so "3" shows at once.
            int num = COUNTDOWNTIME - Mathf.FloorToInt(m_fElapsedTime);
            if (m_nCountDownSec == num)
                return;
                        
            ContainerSys.SoundContainer.single.Play("count", 1f, false);
                       
            m_nCountDownSec = num;            
            textCountDown.text = STR.Get("UI2220", m_nCountDownSec.ToString());

            // At three seconds num reaches 0, the app restarts, and the flag is cleared so it
            // fires only once.
            if (m_nCountDownSec <= 0)
            {
                VBPlugin.Obj.AppRestart();
                IsGetTrans = false;
            }
                
        }
    }

    //서버 전체 리스트를 받아서 드랍 다운 설정
    public void SetServerList(List<short> serverList)
    {
        Init();

        ddServerPack.ClearOptions();
        
        // Sorting is needed because packs are built by walking ids in order and opening a new pack
        // when the tens digit rises.
        serverList.Sort();

        int nIndex = 0;
        int nCurPack = 0;
        for (int i =0; i < serverList.Count; i++)
        {
            int nPack = Mathf.FloorToInt(serverList[i] / PACKINT);

            if (m_dictServerPack.Count <= 0)
                nCurPack = nPack;

            // A multiple of ten stays in the previous pack. With ids 1..12, id 10 has nPack 1 but
            // remainder 0 and joins index 0, while 11 opens index 1. The packs are then 1–10 and
            // 11–20.
            bool isNewPack = (nPack > nCurPack) && (serverList[i] % 10f) > 0;
            if (isNewPack == true)
            {
                nIndex++;
                nCurPack++;
            }

            // Keys are consecutive indexes from 0, which match dropdown option positions.
            if (!m_dictServerPack.ContainsKey(nIndex))
                m_dictServerPack.Add(nIndex, new List<short>());
            m_dictServerPack[nIndex].Add(serverList[i]);
        }

        SetDropDownList(m_dictServerPack);
    }

    void SetDropDownList(Dictionary<int, List<short>> dictServerPack)
    {
        foreach (var pack in dictServerPack)
        {
            Dropdown.OptionData Data = new Dropdown.OptionData();
            // The label range comes from the pack's first id. First id 11 gives nPack 1 and the
            // text range 11 to 20, and first id 1 gives 1 to 10.
            int nPack = Mathf.FloorToInt(pack.Value[0] / PACKINT);
            Data.text = STR.Get("UI0511", ((nPack * PACKINT) + 1).ToString(), ((nPack + 1) * PACKINT).ToString());
            ddServerPack.options.Add(Data);
        }

        ddServerPack.value = 0;
        ddServerPack.onValueChanged.AddListener((int value) =>
        {
            ChangeServerPack(ddServerPack.value);
        });
        // Called directly so the first pack fills the server dropdown without waiting for a value
        // change.
        ChangeServerPack(ddServerPack.value);

        ddServerPack.RefreshShownValue();
    }

    public void ChangeServerPack(int index)
    {
        // Guarded by the stored index, so reselecting the same pack leaves the server list
        // unchanged.
        if (m_curServerPackIndex == index)
            return;

        ContainerSys.SoundContainer.single.Play("BtnClick");

        ddServerList.ClearOptions();

        m_curServerPackIndex = index;
        for (int i = 0; i < m_dictServerPack[index].Count; i++)
        {
            Dropdown.OptionData Data = new Dropdown.OptionData();
            Data.text = GetServerName(m_dictServerPack[index][i]);
            ddServerList.options.Add(Data);
        }

        ddServerList.value = 0;
        ddServerList.onValueChanged.AddListener((int value) =>
        {
            ChangeServerList(ddServerList.value);
        });
        // Forced with change = true because the list index may already be 0 from the previous
        // pack; without it, m_sServerDBIdx would keep the old pack's server.
        ChangeServerList(ddServerList.value, true);
        
        ddServerList.RefreshShownValue();        
    }

    public void ChangeServerList(int index, bool change = false)
    {
        if (m_curServerListIndex == index && change == false)
            return;

        ContainerSys.SoundContainer.single.Play("BtnClick");

        m_curServerListIndex = index;
        // Maps the two dropdown positions back to the actual server id used for the request and
        // the texts.
        m_sServerDBIdx = m_dictServerPack[m_curServerPackIndex][m_curServerListIndex];

        textSelectServer.text = STR.Get("UI2216", GetServerName(m_sServerDBIdx));
        
    }

    public void OnServerTrans()
    {
        // The transfer cannot be confirmed until the notice toggle is on. The scroll view jumps to
        // its bottom end (normalized 0) instead.
        if (tgCheck.isOn == false)
        {
            PageMgr.AddSystemMessage(STR.Get("UI2226"));
            scScrollRect.verticalNormalizedPosition = 0;
            return;
        }

        StartCoroutine(StartNoticePopupShow(false));

        PageMsgBox pageMsgBox = PageMgr.AddMsgBox();
        pageMsgBox.SetTitle("UI0116");
        pageMsgBox.SetText(STR.Get("UI2218", GetServerName(m_sServerDBIdx)));
        // The Yes button carries the "server_trans" key, and No only closes the box.
        pageMsgBox.SetBtnYes("UI0004", "server_trans");
        pageMsgBox.SetBtnNo("UI0005");
    }

    #region 공지사항 
    public void OpenServerTransNoitce()
    {
        tgCheck.isOn = false;
        textNotice.text = STR.Get("UI2221");

        //텍스트 사이즈를 넘어가면 창 키우기
        float textRectHeight = textNotice.transform.GetComponent<RectTransform>().rect.height;

        // If the notice text needs more height than its rect, the panel grows by the overflow plus
        // the height of the check row's parent. For example, a rect of 200 and a preferred height
        // of 260 add 60 plus that row.
        if (textRectHeight < textNotice.preferredHeight)
        {
            float sizeDelta = textNotice.preferredHeight - textRectHeight;

            //체크 텍스트 의 크기 만큼 더하기
            sizeDelta += textCheck.transform.parent.GetComponent<RectTransform>().rect.height;

            rtNoticeRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rtNoticeRect.rect.height + sizeDelta);
        }

        textCheck.SetText(STR.Get("UI2225"));

        StartCoroutine(StartNoticePopupShow(true));
    }

    public void OnNoticeOk(bool isOk)
    {
        if (isOk)
            OnServerTrans();
        else
            StartCoroutine(StartNoticePopupShow(isOk));
    }

    IEnumerator StartNoticePopupShow(bool show)
    {
        // Showing activates the board before animating; hiding deactivates it only after the fade
        // finishes.
        if(show)
            rtNoticeBoard.gameObject.SetActive(show);
        
        CanvasGroup cgNotice = rtNoticeBoard.GetComponent<CanvasGroup>();
        const float Period = 0.25f;
        float elapsedTime = 0f;
        while (elapsedTime < 1f)
        {
            // Unscaled time over a 0.25 s period, so the animation runs even when timeScale is 0.
            elapsedTime = Mathf.Min(1f, elapsedTime + Time.unscaledDeltaTime / Period);
            float rate = (show == true) ? Mathf.Min(1f, elapsedTime) : Mathf.Max(0f, 1f - elapsedTime);

            cgNotice.alpha = rate * 1.2f;

            float scale = 1f;
            // Scale pops past full size and settles. Rate 0 gives 0.95, rate 0.5 gives 0.95 + 0.07
            // = 1.02, and rate 1 gives 1.02 + (−1) × 0.02 = 1.0.
            if (rate < 0.5f)
            {
                scale = 0.95f + Mathf.Sin(rate * Mathf.PI) * 0.07f;
            }
            else
            {
                scale = 1.02f + (Mathf.Cos((rate - 0.5f) * 2f * Mathf.PI) * 0.5f - 0.5f) * 0.02f;
            }
            rtNoticeBoard.localScale = Vector3.one * scale;
            yield return null;
        }

        if(show == false)
            rtNoticeBoard.gameObject.SetActive(show);
    }
    #endregion 공지사항 

    #region 서버 이전 
    public void FinishServerTrans()
    {
        m_RoutineServerTrans = StartCoroutine(StartServerTransfer(m_sServerDBIdx));
    }

    IEnumerator StartServerTransfer(short serverDBIdx)
    {
        rtFadeBoard.gameObject.SetActive(true);        
        imgFade.gameObject.SetActive(true);
        imgFade.color = new Color(0, 0, 0, 0);
        imgFade.enabled = true;

        float elapsed = 0f;
        // Fades the black overlay from alpha 0 to 1 over about one unscaled second before the
        // request is sent.
        while (elapsed < 1f)
        {
            elapsed = Mathf.Min(1f, elapsed + Time.unscaledDeltaTime);
            imgFade.color = new Color(0, 0, 0, elapsed);            
            yield return null;
        }

        // The countdown stays off until the server confirms through CompleteTransServer.
        IsGetTrans = false;
        textCountDown.text = STR.Get("UI2219");
        FenviDex.JNetClient.Obj.ServerTransfer_REQ(serverDBIdx);
    }

    public void CompleteTransServer()
    {
        IsGetTrans = true;
    }

    public void ServerTransferError(JError error)
    {
        IsGetTrans = false;
        if(m_RoutineServerTrans != null)
            StopCoroutine(m_RoutineServerTrans);

        // A guild-blocked transfer gets a box whose Yes button carries "quick_guild"; every other
        // error goes out as a system message with its enum name.
        if (error == JError.eFRER_NOT_PERMITTED_SERVER_TRANSFER_BECAUSEOF_GUILD)//길드가 있어서 이전 불가
        {
            PageMsgBox msgBox = PageMgr.AddMsgBox();
            msgBox.SetTitle("UI0116");
            msgBox.SetText(STR.Get(error.ToString()));
            msgBox.SetBtnYes("UI2228", "quick_guild");
            msgBox.SetBtnX();
        }
        else
            PageMgr.AddSystemMessage(error.ToString());

        Init();
        PageMgr.RemoveTop(this);
    }
    #endregion 서버 이전 

    string GetServerName(short serverIdx)
    {
        // Server 0 uses a fixed key, and others use a padded key, so 7 becomes "ServerName0007".
        // The result is wrapped with the numeric id by "UI2215".
        string strServerName = (serverIdx == 0 ? "UI0237" : "ServerName" + serverIdx.ToString("0000"));
        return STR.Get("UI2215", serverIdx.ToString(), STR.Get(strServerName));
    }
}
