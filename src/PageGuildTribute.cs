/*
 * Drives the guild tribute page: five item rows for today's required items, a daily reward
 * claimable once all items are done, and a stacked reward with a progress gauge toward a point
 * threshold. Page state comes from the static todayInfo and stackPoint, which are filled outside
 * this class, so both must be set before Start runs. Start calls RefreshUI and then
 * RefreshTrbtRewardInfo, and the reward buttons and help action only send network requests.
 * RefreshUI also pushes the remaining tribute count into Info.myGuild and refreshes the global
 * alarm icons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PageGuildTribute : PageTiny
{
    public static PageGuildTribute obj = null;

    /// <summary>
    /// Always holds five rows, filled in Awake from children named TributeItemElt1 to
    /// TributeItemElt5.
    /// </summary>
    List<TributeItemElt> listTributeItem = new List<TributeItemElt>();

    // 일일보상
    public Button btnDailyReward;
    public Text txtDailyRewardDesc;
    DynamicSlot m_slotDailyReward;

    // 누적보상
    public Button btnStackReward;
    public GameObject objStackRewardAlarm;
    DynamicSlot m_slotStackReward;

    // 누적포인트 게이지
    public Image imgTributeGauge;
    public Text txtTributePoint;

    // 정보
    public static JClass.JGuildTributeTodayInfo todayInfo;
    public static short stackPoint;

    /// <summary>
    /// Per-instance flag, so the "max points reached" message box opens at most once for each page
    /// instance.
    /// </summary>
    bool bMaxPointNotify;

    void OnEnable() { obj = this; }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (obj == this) obj = null;
    }

    protected override void Awake()
    {
        base.Awake();

        for (int i = 0; i < 5; i++)
        {
            listTributeItem.Add(Any.CHILD<TributeItemElt>(gameObject, "Board/Left/Group/TributeItemElt" + (i + 1).ToString()));
        }

        m_slotDailyReward = Any.CHILD<DynamicSlot>(gameObject, "Board/Right/DailyReward/Slot");
        m_slotStackReward = Any.CHILD<DynamicSlot>(gameObject, "Board/Right/StackReward/Slot");

        m_slotDailyReward.SetBtnEnable(false);

        // Resets the shared selected-item state each time a page instance wakes.
        Info.curSelTributeItem.Init();
    }

    protected override void Start()
    {
        base.Start();
        RefreshUI();

        RefreshTrbtRewardInfo();
    }

    public void RefreshUI()
    {
        m_slotDailyReward.SetRewardInfo(todayInfo.m_jDailyReward, true, true);

        // Stack-reward settings depend on the account level; when no entry exists, the stack slot
        // keeps whatever it last showed.
        var trbtInfo = Info.Guild.GetTributeInfoByLevel((short)Info.accountLv);
        if (trbtInfo != null)
        {
            m_slotStackReward.SetRewardInfo(trbtInfo.m_jStackReward, true, true);
        }

        int nCurCount = 0;
        for (int i = 0; i < listTributeItem.Count; i++)
        {
            JClass.JGuildTributeItem info = null;
            // Rows past the number of needed items get null info. For example, with 3 needed
            // items, rows 4 and 5 receive null.
            if (i < todayInfo.m_arNeedItem.Length)
            {
                info = todayInfo.m_arNeedItem[i];
                if (info.isComplete) nCurCount++;
            }
            listTributeItem[i].SetInfo(info);
        }            

        // Shows completed and required counts, for example 2 and 3 when two of three items are
        // complete.
        txtDailyRewardDesc.text = STR.Get("UI1886", nCurCount.ToString(), todayInfo.m_arNeedItem.Length.ToString());
        // Claiming is possible only when today's tribute is complete and the daily reward has not
        // been taken; once it is taken, the reward slot is also hidden.
        UIEnabler.Set(btnDailyReward, todayInfo.isComplete && !todayInfo.m_bDailyRewardGet);
        UIEnabler.Set(m_slotDailyReward.gameObject, !todayInfo.m_bDailyRewardGet);

        UpdateAlarm();

        RefreshTributeCount();
    }

    void UpdateAlarm()
    {
        bool bAlarm = todayInfo.isComplete && !todayInfo.m_bDailyRewardGet;
        // CheckAlarms runs only when the flag actually changes, so repeated refreshes do not
        // recheck every alarm.
        if (bAlarm != AlarmIcon.jAlarm.m_bAlramGuildTribute)
        {
            AlarmIcon.jAlarm.m_bAlramGuildTribute = bAlarm;
            AlarmIcon.CheckAlarms();
        }
    }

    public void RefreshTrbtRewardInfo()
    {
        // 누적보상
        var trbtInfo = Info.Guild.GetTributeInfoByLevel((short)Info.accountLv);
        if (trbtInfo == null)
            return;

        // 최대 포인트 이상일 경우
        var isMaxPoint = stackPoint >= trbtInfo.m_sStackRewardPoint;
        UIEnabler.Set(btnStackReward, isMaxPoint);
        objStackRewardAlarm.SetActive(isMaxPoint);
        if (isMaxPoint && !bMaxPointNotify)
        {
            // The help list page is closed first when it is open, so the message box is not
            // stacked on top of it.
            var page = PageGuildTributeHelpList.obj;
            if (page)
                PageMgr.RemoveTop(page);

            var pageMsg = PageMgr.AddMsgBox();
            pageMsg.SetConfirm(STR.Get("UI1929"));

            bMaxPointNotify = true;
        }

        txtTributePoint.text = stackPoint.ToString() + " / " + trbtInfo.m_sStackRewardPoint.ToString();
        var rtGauge = imgTributeGauge.rectTransform;
        var parentWidth = ((RectTransform)rtGauge.parent).rect.width;
        // The fill ratio is capped at 1. With a parent width of 400 and a threshold of 120, 30
        // points give a width of 100, and 150 points still give 400.
        rtGauge.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, parentWidth * Mathf.Min(1, stackPoint / (float)trbtInfo.m_sStackRewardPoint));
    }

    // 일일보상 받기 버튼 클릭 시
    public void OnRecvDailyReward()
    {
        FenviDex.JNetClient.Obj.GuildTribute_DailyReward_REQ();
    }

    // 누적보상 받기 버튼 클릭 시
    public void OnStackReward()
    {
        FenviDex.JNetClient.Obj.GuildTribute_StackReward_REQ();
    }

    public void OnHelpTribute()
    {
        FenviDex.JNetClient.Obj.GuildTribute_HelpList_REQ();
    }

    // 도움요청 팝업
    public void CallHelpPopup()
    {
        PageMgr.AddHelp(JDict.EHelpType.eGuildTribute);
    }

    public void RemovePage()
    {
        PageMgr.AddSystemMessage("UI2045");
        StartCoroutine(PageRemoveRoutine());
    }

    /// <summary>
    /// Pops pages off the stack until focus returns to this page or the help list. The loop does
    /// nothing while the sweep result page is focused, and otherwise waits 0.1 s before each
    /// RemoveTop. It checks again every frame.
    /// </summary>
    IEnumerator PageRemoveRoutine()
    {
        while (true)
        {
            if (PageMgr.focused == this || PageMgr.focused == PageGuildTributeHelpList.obj)
                yield break;

            if (PageMgr.focused != PageSweepResult.obj)
            {
                yield return new WaitForSeconds(0.1f);
                PageMgr.RemoveTop();
            }

            yield return null;
        }        
    }

    void RefreshTributeCount()
    {
        // Saves today's remaining count on the guild info so the alarm icons can use it when
        // CheckAlarms runs.
        Info.myGuild.tributeCount = todayInfo.GetRemainCount();
        AlarmIcon.CheckAlarms();
    }
}
