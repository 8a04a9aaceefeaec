/*
 * Runs a lucky-roll page where a row of digit rollers spins and lands on a rolled number.
 * OnGameStart checks the step, VIP level and cubic balance, then raises the blocker, starts every
 * roller, sends the roll request and moves to Wait. SetResult takes a result and the next step's
 * info, giving each roller its digit and a timing value. While in Wait, Update steps the rollers
 * and gives up after 60 seconds. Once all rollers report complete, it moves to Finish and runs
 * _show_result_num, which swaps in the new step behind a curtain fade and returns to Ready. Update
 * also rotates advertisement strings every 20 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using ContainerSys;
using JDict;
using JClass;
using UtilSys;

public class PageLuckyEvent : PageTiny
{
    /// <summary>
    /// Ready accepts a new roll, Wait is while the rollers run, and Finish holds Update idle while
    /// the result animation plays until it sets Ready again.
    /// </summary>
    private enum State
    {
        Ready,
        Wait,
        Finish,
    }

    /// <summary>
    /// Set in OnEnable and cleared in OnDestroy only if it still points at this instance, so a
    /// newer page's handle is left alone.
    /// </summary>
    public static PageLuckyEvent obj;

    public Text[] txtNums;

    public GameObject objAdvertise;
    public Text txtAdvertise;
    public UIColorAnim animAdvertise;

    public Text txtStep;
    public Image imgBtnStart;
    public Button btnStart;

    public GameObject objCubicInfo;
    public Text txtCubicNeed;
    public Text txtCubicMin;
    public Text txtCubicMax;
    public Text txtVIPLimit;
    public GameObject objCompleteInfo;
    public Text txtMaxStep;

    public UIColorAnim animCurtain;
    public Text txtRemainSec;

    public GameObject objBlocker;

    private const float NEXT_AD_SHOW_TIME = 20f;
    /// <summary>
    /// One slot per txtNums entry; slot i shows decimal digit i of the result, with slot 0 as the
    /// ones digit.
    /// </summary>
    private ChangeNum[] m_changeNums;

    /// <summary>
    /// Realtime at which the roll request was sent; Update abandons the roll 60 seconds later.
    /// </summary>
    private float m_tTimeOut = -1f;
    private State m_eState = State.Ready;
    /// <summary>
    /// String IDs cycled in order by _show_result; with an empty list the panel is shown but its
    /// text is not changed.
    /// </summary>
    public List<string> m_listAdStrID = new List<string>();
    
    private byte m_byStep;

    private int m_idxAdStrID = 0;
    private float m_timeAD = 0;
    /// <summary>
    /// True while an ad rotation coroutine runs, so Update does not start an overlapping one.
    /// </summary>
    private bool m_onChangeAD = false;

    /// <summary>
    /// Step info applied after the result animation; when null, the curtain fade and SetStep are
    /// skipped.
    /// </summary>
    private JLuckyEventInfo m_infoResultTo;

    void OnEnable()
    {
        obj = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (obj == this)
            obj = null;
    }

    protected override void Awake()
    {
        base.Awake();

        m_changeNums = new ChangeNum[txtNums.Length];
        for (int i = 0; i < m_changeNums.Length; i++)
        {
            if (i >= txtNums.Length || txtNums[i] == null)
            {
                Debug.LogError(string.Format("txtNum[{0}] is null!", i));
                continue;
            }

            m_changeNums[i] = new ChangeNum();
            m_changeNums[i].SetUI(txtNums[i]);
        }

        objAdvertise.SetActive(false);
        // Backdating the timer by 19 seconds makes Update show the first ad about one second after
        // Awake instead of 20.
        m_timeAD = Time.realtimeSinceStartup - (NEXT_AD_SHOW_TIME - 1f);

        objBlocker.SetActive(false);
    } // Awake ()

    public override void ExcuteCommand(string cmd)
    {
        // While a roll is in progress the blocker is up and every command is dropped.
        if (objBlocker.activeSelf)
            return;
        
        base.ExcuteCommand(cmd);
    } // ExcuteCommand ()

    public void SetStep(JLuckyEventInfo infoEvent)
    {
        Info.byLuckyCurStep = infoEvent.m_byCurStep;
        m_byStep = infoEvent.m_byCurStep;

        // The event is complete once the step passes the last step, e.g. with maxStep 10, step 11
        // shows the completion panel.
        bool isComplete = m_byStep > Info.LuckyEvent.maxStep;

        txtStep.text = (isComplete) ? STR.Get("UI0781") : STR.Get("UI1503", m_byStep.ToString());

        // Complete pages get a greyed material on the start button, and null restores the default.
        imgBtnStart.material = (isComplete) ? new Material(Shader.Find("UI/Grey")) : null;
        btnStart.enabled = !isComplete;

        objCubicInfo.SetActive(!isComplete);
        objCompleteInfo.SetActive(isComplete);

        if (!isComplete)
        {
            var dictLEI = Info.LuckyEvent.GetEventInfo(infoEvent.m_byCurStep);

            txtCubicNeed.text = STR.Get("UI1507", dictLEI.m_nCubicMin.ToString());
            txtCubicMin.text = STR.Get("UI1508", dictLEI.m_nCubicMin.ToString());
            txtCubicMax.text = STR.Get("UI1509", dictLEI.m_nCubicMax.ToString());
            txtRemainSec.text = STR.Get("UI1510", Info.TimeToString(infoEvent.m_nRemainSec, 1, false));
            txtVIPLimit.text = STR.Get("UI1517", dictLEI.m_byVIPStep.ToString());

            // The VIP requirement row is shown only when the step needs a higher VIP level than
            // the account has.
            txtVIPLimit.transform.parent.gameObject.SetActive(dictLEI.m_byVIPStep > Info.jAccountInfo.m_byVIPStep);
        }
        else
        {
            txtMaxStep.text = STR.Get("UI1514", Info.LuckyEvent.maxStep.ToString());
        }
    } // SetStep ()

    IEnumerator _show_result()
    {
        // If an ad is already visible, it fades out first and waits a full second before the text
        // changes.
        if (objAdvertise.activeSelf)
        {
            animAdvertise.FadeOut(0.5f);
            yield return new WaitForSeconds(1f);
        }

        objAdvertise.SetActive(true);
        if (m_listAdStrID.Count == 0)
        {
            m_onChangeAD = false;
            yield break;
        }

        txtAdvertise.text = STR.Get(m_listAdStrID[m_idxAdStrID]);
        // Advances and wraps the index, so with three IDs the order runs 0, 1, 2, 0.
        m_idxAdStrID++;
        if (m_idxAdStrID >= m_listAdStrID.Count)
            m_idxAdStrID = 0;

        animAdvertise.FadeIn(0.5f);
        yield return new WaitForSeconds(0.5f);

        m_onChangeAD = false;
    } // _show_result ()

    public void OnGameStart()
    {
        // The sound plays on every press, even one the checks below reject.
        SoundContainer.single.Play("Count");

        if (m_eState != State.Ready)
            return;

        // Checks run in order: past the last step, no table entry, VIP too low, too few cubic;
        // each shows a message and leaves the state at Ready.
        if (m_byStep > Info.LuckyEvent.maxStep)
        {
            PageMgr.AddSystemMessage("UI1515", string.Empty, string.Empty, string.Empty);
            return;
        }

        var dictLEI = Info.LuckyEvent.GetEventInfo(m_byStep);
        if (dictLEI == null)
        {
            PageMgr.AddSystemMessage("UI1515", string.Empty, string.Empty, string.Empty);
            return;
        }

        if (dictLEI.m_byVIPStep > Info.jAccountInfo.m_byVIPStep)
        {
            PageMgr.AddRoadToVIP(STR.Get("UI0547", dictLEI.m_byVIPStep.ToString()), dictLEI.m_byVIPStep);
            return;
        }

        if (Info.jAccountInfo.m_nCubic < dictLEI.m_nCubicMin)
        {
            PageMgr.AddNotEnoughCubic();
            return;
        }

        m_eState = State.Wait;
        objBlocker.SetActive(true);

        // Only the last roller is started with true.
        for (int i = 0; i < m_changeNums.Length; i++)
            m_changeNums[i].Start(i == m_changeNums.Length - 1);

        FenviDex.JNetClient.Obj.RollLuckEvent(Info.nLuckyEventUID, m_byStep);

        m_tTimeOut = Time.realtimeSinceStartup;
    } // OnGameStart ()

    public void SetResult(JLuckyEventInfo infoResult, int nResult)
    {
        m_infoResultTo = infoResult;

        var dictLEI = Info.LuckyEvent.GetEventInfo(m_byStep);
        // Offsets the timing curve by the digits cubicMax needs, e.g. 6 rollers and cubicMax 5000
        // give floor(log10 5000)=3 and wapR=3.
        int wapR = Mathf.Max(0, m_changeNums.Length - Mathf.FloorToInt(Mathf.Log10(dictLEI.m_nCubicMax)));

        for (int i = 0; i < m_changeNums.Length; i++)
        {
            int div = (int)Mathf.Pow(10f, i);

            // Extracts decimal digit i, e.g. nResult 4721 with i=2 gives div 100, 47 % 10 = 7.
            int num = ((div > 1) ? (nResult / div) : nResult) % 10;
            // With wapR 3 and 6 rollers, t is 0.5 for i=0 and 5/6 for i=2 and above.
            float t = (float)(Mathf.Min(m_changeNums.Length - 1, i + wapR)) / (float)m_changeNums.Length;

            // The second value runs from 2 at t=0 toward 6 as t nears 1; e.g. t=0.5 gives
            // 6-0.707*4≈3.17, so higher digits get larger values.
            m_changeNums[i].SetResult(num, 6f - Mathf.Cos(t * Mathf.PI * 0.5f) * 4f);
        }
    } // SetResult ()

    IEnumerator _show_result_num()
    {
        yield return new WaitForSeconds(0.2f);

        foreach (var obj in m_changeNums)
            obj.Flashing(0.2f);

        yield return new WaitForSeconds(0.2f);

        SoundContainer.single.Play("Upgrade");

        if (m_infoResultTo != null)
        {
            animCurtain.FadeIn(0.5f);
            // Waiting for the curtain to finish lets SetStep swap the labels while they are
            // covered.
            yield return StartCoroutine(animCurtain.OnChanging());

            SetStep(m_infoResultTo);

            animCurtain.FadeOut(0.5f);
            yield return StartCoroutine(animCurtain.OnChanging());
        }

        m_eState = State.Ready;
        // The start button comes back only if steps remain.
        btnStart.enabled = m_byStep <= Info.LuckyEvent.maxStep;

        objBlocker.SetActive(false);
    } // _show_result_num ()

    void Update()
    {
        // Starts a rotation once 20 seconds have passed since the last one, unless a rotation is
        // still running.
        if (!m_onChangeAD && m_timeAD + NEXT_AD_SHOW_TIME <= Time.realtimeSinceStartup)
        {
            m_onChangeAD = true;
            m_timeAD = Time.realtimeSinceStartup;
            StartCoroutine(_show_result());
        }

        if (m_eState != State.Wait)
            return;

        // After 60 seconds with no finish, the rollers are reset, input is unblocked and a message
        // is shown, all without applying a result.
        if (m_tTimeOut + 60f <= Time.realtimeSinceStartup)
        {
            m_eState = State.Ready;

            foreach (var obj in m_changeNums)
                obj.Reset();

            objBlocker.SetActive(false);

            PageMgr.AddSystemMessage("UI1516", string.Empty, string.Empty, string.Empty);
            return;
        }

        // isComplete is read before each roller's update, so a roller that completes this frame is
        // counted as finished on the next Update.
        bool bIsFinish = true;
        foreach (var obj in m_changeNums)
        {
            if (!obj.isComplete)
                bIsFinish = false;

            obj.update();
        }

        if (bIsFinish)
        {
            m_eState = State.Finish;
            StartCoroutine(_show_result_num());
        }
    } // Update ()

    public void CallHelpPopup()
    {
        PageMgr.AddHelp(EHelpType.eLuckyEvent);
    }
}
