/*
 * Runs the return-bonus attendance page. On wake it fills the duration and title texts from static
 * settings and the account's return reward type, marks the page as the Return attendance type,
 * then fills the item info. Attending sends a request through the network client, and each check
 * of today's attendance also refreshes the remaining-time text. The static obj points at the most
 * recently enabled instance, and only that instance clears it on destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using JClass;
using JDefine;

public class PageAttendReturn : PageAttendBase
{
    public static PageAttendReturn obj;

    public Text txtTitle;
    public Text txtDurationInfo;
    public Text txtRemainAttendDays;
    const int NUM_OF_DAYS = 28;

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

        txtDurationInfo.text = STR.Get("UI1537", Info.Statics.m_nAttendReturnLimitDay.ToString());

        m_eAttendType = AttendType.Return;

        // A return reward type other than 1, 2 or 3 leaves requireDay at 0, so the title then
        // shows 0 days.
        int requireDay = 0;
        switch (Info.jAccountInfo.m_byReturnRewardType)
        {
            case 1: requireDay = Info.Statics.m_nAttendReturnRequireDay1; break;
            case 2: requireDay = Info.Statics.m_nAttendReturnRequireDay2; break;
            case 3: requireDay = Info.Statics.m_nAttendReturnRequireDay3; break;
        }
        txtTitle.text = STR.Get("UI1536", requireDay.ToString());

        SetItemInfo();
    }

    public void OnAttend()
    {
        FenviDex.JNetClient.Obj.ReturnAttend_REQ();
    }

    protected override void CheckTodayAttend()
    {
        base.CheckTodayAttend();

        // The text shows the account's remaining return seconds as formatted by Info.TimeToString
        // in mode 1.
        txtRemainAttendDays.text = STR.Get("UI1539", Info.TimeToString(Info.jAccountInfo.m_nReturnRemainSec, 1));
    }

    public void CallHelpPopup()
    {
        Info.byHelpContent = 15;// 복귀보너스
        PageMgr.Add("PopupHelp");
    }
}
