/*
 * Serves as a base page for a matching wait screen. Awake finds the board, info text and
 * remaining-time label by child path, Start sets the Init text state and starts the Matching
 * coroutine, which subclasses override. Once a subclass sets m_limitSec and m_timeMatchingStart,
 * Update counts down, redrawing the label and playing a tick only when the whole-second value
 * changes. MatchFailed closes the top page and shows a message box.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using ContainerSys;
using UtilSys;

public class PageMatching : PageTiny
{
    protected enum UITextType
    {
        Init,
        Search,
        ExtentSearch,
        Connect,
    }

    [HideInInspector]
    public bool complete_matching = false;
    [HideInInspector]
    public string failed = string.Empty;
    
    private UITextType m_eTextType = UITextType.Init;
    /// <summary>
    /// A negative limit turns the countdown off.
    /// </summary>
    protected int m_limitSec = -1;
    protected float m_timeMatchingStart = -1;
    protected bool m_showRemain = true;
    protected int m_remainSec;

    protected TextFit m_txtInfo;
    protected Text m_txtRemain;
    protected RectTransform m_rtBoard;


    protected override void Awake()
    {
        base.Awake();
        m_rtBoard = Any.CHILD<RectTransform>(transform, "Board");
        m_txtInfo = Any.CHILD<TextFit>(transform, "Board/Text");
        m_txtRemain = Any.CHILD<Text>(transform, "Board/Remain");
    }

    protected override void Start()
    {
        base.Start();
        SetUIInfoText(UITextType.Init);
        StartCoroutine(Matching());
    }

    protected virtual IEnumerator Matching()
    {
        yield return null;
    }

    protected virtual void SetUIInfoText(UITextType eType)
    {
        m_eTextType = eType;
        if (m_showRemain)
        {
            // When m_showRemain is set, the remaining-time label is hidden only in the Init state.
            m_txtRemain.gameObject.SetActive(eType != UITextType.Init);
        }
    } // SetUIInfoText ()

    private void UpdateRemainTime()
    {
        if (m_limitSec < 0)
            return;
        // Nearly a floor of elapsed time: 0.5s gives ceil(-0.4999)=0, 1.0s gives 1 and 1.5s gives
        // ceil(0.5001)=1.
        int usedSec = Mathf.CeilToInt(Time.realtimeSinceStartup - m_timeMatchingStart - 0.9999f);
        // Clamped at zero, e.g. limit 30 at 16.2s elapsed gives used 16 and remain 14.
        int remain = Mathf.Max(0, Mathf.CeilToInt(m_limitSec - usedSec));
        if (m_remainSec == remain)
            return;
        m_remainSec = remain;
        // Past 15 used seconds the info text switches to ExtentSearch once.
        if (m_eTextType != UITextType.ExtentSearch
            && usedSec > 15)
            SetUIInfoText(UITextType.ExtentSearch);
        ContainerSys.SoundContainer.single.Play("count", 1f, false);

        m_txtRemain.text = m_remainSec.ToString() + STR.Get("UI0174");
    }

    protected void Update()
    {
        UpdateRemainTime();
    }

    protected void MatchFailed(string msg)
    {
        // 취소 됐을 때 실행
        PageMgr.RemoveTop(true);
        ContainerSys.MusicContainer.single.PlayReturn();
        // The message box's confirm button sends "close_page".
        PageMsgBox pageMsgBox = PageMgr.AddMsgBox();
        pageMsgBox.SetConfirm(msg, "close_page");
    }
}
