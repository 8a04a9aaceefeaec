/*
 * Drives one row in the event list: its title, period text, icon, selection highlight and alarm
 * badges. A row is filled either from a plain event (SetEventID(JEventInfo), group ID -1) or from
 * an account event group (SetEventID(JEventAccountInfo), group taken from the first entry). A row
 * with bDailyCubic set before Start uses fixed texts instead. Selecting a row notifies the event
 * page and, for an unread group, sends a read request.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

using JClass;
using JDict;
using FenviDex;
using ContainerSys;

public class EventListElt : MonoBehaviour
{
    private Transform       transItemInfo	= null;

	private Text			textTitle				= null;
	private Text			textPeriod				= null;
	private Image			imgSelected				= null;
	private Image			imgIcon					= null;
    private GameObject      objAlarm                = null;
    private GameObject      objAlarmNew             = null;

    private byte			byEvtID					= 0;
    private bool			bEvtRead				= false;

    /// <summary>
    /// Must be set before Start runs; Start reads it once to pick the fixed texts and icon.
    /// </summary>
    public bool             bDailyCubic             = false;
    /// <summary>
    /// -1 means the row came from a plain event and has no group; OnSelected skips the read request
    /// in that case.
    /// </summary>
    private short           sEvtGroupID             = -1;
    public short evtGroupID
    {
        get { return sEvtGroupID; }
    }

	// Use this for initialization
	void Awake ()
	{
        Transform tr = transform.FindChild("Title");
        if (tr)
            textTitle = tr.GetComponent<Text>();

        tr = transform.FindChild("Desc");
        if (tr)
            textPeriod = tr.GetComponent<Text>();

        tr = transform.FindChild("Selected");
        if (tr)
            imgSelected = tr.GetComponent<Image>();

        tr = transform.FindChild("Image");
        if (tr)
            imgIcon = tr.GetComponent<Image>();

        // Unlike the lookups above, these have no null check, so the Alarm and AlarmNew children
        // must exist.
        objAlarm = transform.FindChild("Alarm").gameObject;

        objAlarmNew = transform.FindChild("AlarmNew").gameObject;
	}

    void Start()
    {
        if (bDailyCubic)
            _set_always_event();
    }
    
    private void _set_always_event()
    {
        textTitle.text = STR.Get("UI0877");
        textPeriod.text = STR.Get("UI0537") + " : " + STR.Get("UI0876");       

        imgIcon.sprite = TexContainer.single.GetSprite("EventCubicBonus");
    }

    public void SetEventID(JEventInfo jInfo)
	{
		byEvtID = jInfo.m_byEventID;
        sEvtGroupID = -1;

		textTitle.text = jInfo.m_strTitle;

        TimeSpan ts = jInfo.m_dFinish - jInfo.m_dStart;
        // A span longer than 365 days is shown as a permanent period instead of dates.
        if(ts.TotalDays > 365)
        {
            textPeriod.text = STR.Get("UI0537") + " : " + STR.Get("UI0876");
        }
        else
        {
            bool bExpire = false;
            bool bWaitOpen = false;

            // Compared against local DateTime.Now. A start in the future shows the opening date, a
            // finish in the past shows the ended text, and anything else shows the end date.
            bWaitOpen = DateTime.Now.CompareTo(jInfo.m_dStart) == -1;
            bExpire = DateTime.Now.CompareTo(jInfo.m_dFinish) == 1;

            if(bWaitOpen)
            {
                textPeriod.text = STR.Get("UI0542", jInfo.m_dStart.Month.ToString(), jInfo.m_dStart.Day.ToString(), jInfo.m_dStart.Hour.ToString()+":00");
            }
            else if(bExpire)
            {
                textPeriod.text = STR.Get("UI0543");
            }
            else
            {
                textPeriod.text = STR.Get("UI0541", jInfo.m_dFinish.Month.ToString(), jInfo.m_dFinish.Day.ToString(), jInfo.m_dFinish.Hour.ToString() + ":00");
            }
        }
    }

    public void SetEventID(JEventAccountInfo jInfo)
    {
        // Indexes entry 0 directly, so the group must hold at least one entry.
        sEvtGroupID = jInfo.m_listEventInfo[0].m_sGroupID;
        bEvtRead = jInfo.m_bRead;

        List<JDictEventInfo> listEventInfo = Info.Reward.GetEventList(sEvtGroupID);
        if (listEventInfo.Count > 0)
        {
            // The row's event ID becomes the first dictionary entry's event type; RefreshSelected
            // matches on this value.
            byEvtID = listEventInfo[0].m_byEventType;
            textTitle.text = STR.Get(listEventInfo[0].m_strTapTitle);
            if( listEventInfo[0].m_strIcon != string.Empty )
                imgIcon.sprite = TexContainer.single.GetSprite(listEventInfo[0].m_strIcon);
        }

        TimeSpan ts = jInfo.m_dtFinishDate - jInfo.m_dtStartDate;
        if (ts.TotalDays > 365)
        {
            textPeriod.text = STR.Get("UI0537") + " : " + STR.Get("UI0876");
        }
        else
        {
            bool bExpire = false;
            bool bWaitOpen = false;

            bWaitOpen = DateTime.Now.CompareTo(jInfo.m_dtStartDate) == -1;
            bExpire = DateTime.Now.CompareTo(jInfo.m_dtFinishDate) == 1;

            if (bWaitOpen)
            {
                textPeriod.text = STR.Get("UI0542", jInfo.m_dtStartDate.Month.ToString(), jInfo.m_dtStartDate.Day.ToString(), jInfo.m_dtStartDate.Hour.ToString() + ":00");
            }
            else if (bExpire)
            {
                textPeriod.text = STR.Get("UI0543");
            }
            else
            {
                textPeriod.text = STR.Get("UI0541", jInfo.m_dtFinishDate.Month.ToString(), jInfo.m_dtFinishDate.Day.ToString(), jInfo.m_dtFinishDate.Hour.ToString() + ":00");
            }
        }
    }


    public void RefreshSelected( short sGroupID, byte byEventID )
	{
		// Both the group and the event ID must match, so plain events (group -1) and group events
		// with the same ID don't highlight each other.
		bool active = (sEvtGroupID == sGroupID && byEvtID == byEventID);
		imgSelected.enabled = active;
	}

	public void OnSelected()
	{
        if(PageEventList.obj)
            PageEventList.obj.RefreshEventDesc(sEvtGroupID, byEvtID, bDailyCubic);
        
        // bEvtRead is not changed here, so each click sends the request again until
        // RefreshEventRead(true) is called.
        if(sEvtGroupID != -1 && !bEvtRead)
        {
            JNetClient.Obj.EventRead_REQ(sEvtGroupID);
        }
	}

    public void RefreshAlarm(short sGroupID, bool bActive, bool bActive_New)
    {
        // Calls for other groups are ignored, so the caller can broadcast one update to every row.
        if(sEvtGroupID != sGroupID)
            return;

        objAlarm.SetActive(bActive);
        objAlarmNew.SetActive(bActive_New);
    }

    public void RefreshEventRead(bool bRead)
    {
        bEvtRead = bRead;
    }

    public bool IsAlarmIcon()
    {
        return objAlarm.activeSelf;
    }
}
