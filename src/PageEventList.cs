/*
 * Event list popup with a left column of event entries and a right pane that describes the
 * selected entry. The static SetEvent stores game events keyed by event id and account events
 * keyed by group id, and recomputes Info.bAccountEventRead; every instance reads these shared
 * statics. Start builds the entries and calls OnSelected on the first one. RefreshEventDesc then
 * records the selection, fills the texts, builds reward rows for account events and may start a
 * countdown coroutine. The static bOpenFromAccrueConnect switches the page to show only the group
 * 6 account event, with its own layout and its own alarm flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JDict;
using JClass;
using UtilSys;
using ContainerSys;

public class PageEventList : PageTiny
{
	/// <summary>
	/// When bOpenFromAccrueConnect is set this group is the only one shown; otherwise it is left
	/// out of the list and out of the read check.
	/// </summary>
	private const short ACCRUE_CONNECT_GROUP_ID = 6;
	public static PageEventList obj = null;
	public static bool bOpenFromAccrueConnect = false; // 7일 접속 event 열기

	public GameObject objEvtDailyCubic;
	public GameObject objEvtDailyChargeCubic;
    public RectTransform rtDesc;
	public ScrollRect scrollrectDesc;
	
	private Text textPopupTitle;
	private Text textTitle;
	private Text textDate;
	private Text textDesc;
	private Text textNoEvent;
	private Text textNoEventDesc;
	private RectTransform rtEventList;
	private RectTransform rtEventInnerList;
	private GameObject objLimitedEvent;
	private List<EventListElt> listElt = new List<EventListElt>();
	private List<EventListInnerElt> listInnerElt = new List<EventListInnerElt>();
	/// <summary>
	/// Static so SetEvent can fill them before any page exists; all instances share them.
	/// </summary>
	private static Dictionary<byte,	JEventInfo>	m_dicEvents = new Dictionary<byte, JEventInfo>();
	private static Dictionary<short, JEventAccountInfo>	m_dicEventAccounts = new Dictionary<short, JEventAccountInfo>();
	private short sSelEvtGroupID = -1; // 이벤트 아이디를 가진 이벤트는 gameevent
	private byte bySelEvtID = 0; // 이벤트 아이디를 없는 이벤트는 account_event
	/// <summary>
	/// Level time at Awake. Account countdowns subtract the time elapsed since then from the
	/// remaining seconds the server sent.
	/// </summary>
	private float timeToOpen = 0f;
	private Coroutine remainTimeCoroutine;

	void OnEnable()
	{ 
		obj = this;
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this) { obj = null; }
	}

	/// <summary>
	/// True only when the current local time lies strictly between the stored event's start and
	/// finish; a type with no stored event gives false.
	/// </summary>
	public static bool CheckEvent(EEvent eType)
	{
		JEventInfo info;
		if (m_dicEvents.TryGetValue((byte)eType, out info) == false)
			return false;
		return ((DateTime.Now.CompareTo(info.m_dFinish) == -1) && (DateTime.Now.CompareTo(info.m_dStart) == 1)) ? true : false;
	}

	/// <summary>
	/// When an event id repeats, the entry with the earlier m_dStart wins; e.g. two entries for one
	/// id starting on the 5th and the 2nd keep the one from the 2nd. The caller's account
	/// dictionary object itself is stored, so the page and the caller share it.
	/// </summary>
	public static void SetEvent(List<JEventInfo> listEventInfo, Dictionary<short, JEventAccountInfo> dictEventAccountInfo)
	{
		m_dicEvents.Clear();
		m_dicEventAccounts.Clear();
		for (int i = 0, icnt = listEventInfo.Count; i < icnt; i++)
		{
			if (!m_dicEvents.ContainsKey(listEventInfo[i].m_byEventID))
			{
				m_dicEvents.Add(listEventInfo[i].m_byEventID, listEventInfo[i]);
			}
			else if (listEventInfo[i].m_dStart < m_dicEvents[listEventInfo[i].m_byEventID].m_dStart)
			{
				m_dicEvents[listEventInfo[i].m_byEventID] = listEventInfo[i];
			}
		}
		m_dicEventAccounts = dictEventAccountInfo;

		RefreshAccountEventRead();
	}

	/// <summary>
	/// Sets the global read flag to false if any account event outside group 6 is unread. While the
	/// accrue-connect mode is set, the flag is left unchanged.
	/// </summary>
	private static void RefreshAccountEventRead()
	{
        if (bOpenFromAccrueConnect)
            return;

		Info.bAccountEventRead = true;
		foreach (var v in m_dicEventAccounts)
		{
			if (v.Key == ACCRUE_CONNECT_GROUP_ID) // 7일 접속은 제외
				continue;
			if (v.Value.m_bRead)
				continue;
			Info.bAccountEventRead = false;
		}
	}

	/// <summary>
	/// Finds child widgets by path under Board and sets up the layout with events; Start switches
	/// to the empty layout if no entries were made.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

        Smart.BeginSearch(this);
        Smart.IN("Board");
		textPopupTitle = Smart.CHILD<Text>("Title/Text");
		textTitle = Smart.CHILD<Text>("Desc/Title/Text");
		textDate = Smart.CHILD<Text>("Desc/Date/Text");
		textDesc = Smart.CHILD<Text>("Desc/ScrollGroup/ScrollRect/Desc/Text");
		textNoEvent = Smart.CHILD<Text>("EventList/NoEvent");
		textNoEventDesc = Smart.CHILD<Text>("Desc/NoEventDesc");
		rtEventList = Smart.CHILD<RectTransform>("EventList/ScrollGroup/ScrollRect");
		rtEventInnerList = Smart.CHILD<RectTransform>("Desc/ScrollGroup/ScrollRect/EventInnerList");
		objLimitedEvent = Smart.CHILD("Desc/Deco").gameObject;
        Smart.OUT();

        rtEventList.gameObject.SetActive(true);
		rtDesc.gameObject.SetActive(true);
		textNoEvent.gameObject.SetActive(false);
		textNoEventDesc.gameObject.SetActive(false);
		objLimitedEvent.SetActive(false);
		timeToOpen = Time.timeSinceLevelLoad;
	}

	protected override void Start()
	{
		base.Start();

		RefreshEventList();
		// With no entries, both panes are hidden and the no-event texts are shown instead.
		if (listElt.Count <= 0)
		{
			rtEventList.gameObject.SetActive(false);
			rtDesc.gameObject.SetActive(false);
			textNoEvent.gameObject.SetActive(true);
			textNoEventDesc.gameObject.SetActive(true);
		}
		else
		{
			listElt[0].OnSelected();
		}

		_check_alarms();
	}

	/// <summary>
	/// Entry order: the daily cubic entry first (normal mode only), then account events in
	/// dictionary order, then game events sorted by start time. In accrue-connect mode only group 6
	/// is added and game events are skipped. idx counts the created entries so each one gets the
	/// next slot position.
	/// </summary>
	private void RefreshEventList()
	{
		EventListElt jElt = null;
		int idx = 0;
        if (!bOpenFromAccrueConnect)
        {
            jElt = _create_elt(idx);
            jElt.bDailyCubic = true;
            if (jElt != null && !listElt.Contains(jElt))
                listElt.Add(jElt);
            idx++;
        }
		foreach (var v in m_dicEventAccounts)
		{
            if (bOpenFromAccrueConnect)
            {
				if (v.Key != ACCRUE_CONNECT_GROUP_ID)
					continue;
            }
            else
            {
				if (v.Key == ACCRUE_CONNECT_GROUP_ID)
					continue;
            }
			jElt = _create_elt(idx);
				jElt.SetEventID(v.Value);
			if (jElt != null && !listElt.Contains(jElt))
				listElt.Add(jElt);
			idx++;
		}
		List<JEventInfo> listJEventInfo = m_dicEvents.Values.ToList();
		// Compares start time down to the minute and then by event id; seconds are ignored, so two
		// events starting in the same minute are ordered by id.
		listJEventInfo.Sort(delegate (JEventInfo x, JEventInfo y) 
		{
			if (x.m_dStart.Year < y.m_dStart.Year) return -1;
			else if (x.m_dStart.Year > y.m_dStart.Year) return 1;
			if (x.m_dStart.Month < y.m_dStart.Month) return -1;
			else if (x.m_dStart.Month > y.m_dStart.Month) return 1;
			if (x.m_dStart.Day < y.m_dStart.Day) return -1;
			else if (x.m_dStart.Day > y.m_dStart.Day) return 1;
			if (x.m_dStart.Hour < y.m_dStart.Hour) return -1;
			else if (x.m_dStart.Hour > y.m_dStart.Hour) return 1;
			if (x.m_dStart.Minute < y.m_dStart.Minute) return -1;
			else if (x.m_dStart.Minute > y.m_dStart.Minute) return 1;
			if (x.m_byEventID < y.m_byEventID) return -1;
			else if (x.m_byEventID > y.m_byEventID) return 1;
			return 0;
		});
		for (int i = 0; i < listJEventInfo.Count; i++)
		{
			if (bOpenFromAccrueConnect) continue;

			// i + idx continues the slot numbering after the entries already created.
			jElt = _create_elt(i + idx);
			jElt.SetEventID(listJEventInfo[i]);
			if (jElt != null && !listElt.Contains(jElt))
				listElt.Add(jElt);
		}

        if(!bOpenFromAccrueConnect)
    		rtEventList.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, listElt.Count * (150f));
	}
	/// <summary>
	/// Places entry idx at y = -80 - idx*(height+5); e.g. height 145 gives -80, -230, -380.
	/// </summary>
	private EventListElt _create_elt(int idx)
	{
		GameObject objElt = (GameObject)Instantiate(UIContainer.single.Get("EventListElt"));
		objElt.name = "Elt" + idx.ToString();
		RectTransform rtElt = (RectTransform)objElt.transform;
		rtElt.SetParent(rtEventList);
		rtElt.InitTransform();
		float y = -80f + (idx * (rtElt.rect.height + 5f)) * -1f;
		rtElt.anchoredPosition = new Vector2(-14f, y);
		EventListElt jElt = objElt.GetComponent<EventListElt>();
		return jElt;
	}

	/// <summary>
	/// After the selection is stored and every entry is told which one is selected, the daily
	/// charge panel is shown only for an account event (group id not -1) whose event id equals
	/// LoginAccrue.
	/// </summary>
	public void RefreshEventDesc(short sGroupID, byte byEventID, bool bShowDailyCubic)
	{
		sSelEvtGroupID = sGroupID;
        bySelEvtID = byEventID;
		for (int i = 0, icnt = listElt.Count; i < icnt; i++)
			listElt[i].RefreshSelected(sGroupID, byEventID);
		_set_event(bShowDailyCubic);

		bool bDailyChargeCubic = false;
		if (sGroupID != -1)
		{
			if (byEventID == (byte)JDictEventInfo.EType.LoginAccrue)
			{
				bDailyChargeCubic = true;
			}
		}

		refresh_obj(bShowDailyCubic, bDailyChargeCubic);
	}

	/// <summary>
	/// Group -1 means a game event, looked up by event id; any other group is an account event,
	/// looked up by group id. A failed lookup, or event id 0 for a game event, closes the top page
	/// and returns. With bShowDailyCubic neither lookup runs and fixed strings are used.
	/// </summary>
	void _set_event(bool bShowDailyCubic)
	{
		string strTitle = string.Empty;
		string strDesc = string.Empty;
		DateTime dtStartDate = new DateTime();
		DateTime dtFinishDate = new DateTime();

		// m_dicEvents는 sGroupID가 -1이고
		// m_dicEventAccounts는 sGroupID가 0보다 크다.
		JEventInfo jInfo = null;
		JEventAccountInfo jAccountInfo = null;
		if (!bShowDailyCubic)
		{
			if (sSelEvtGroupID == -1)
			{
				if (bySelEvtID == 0 || m_dicEvents.TryGetValue(bySelEvtID, out jInfo) == false)
				{
					PageMgr.RemoveTop();
					return;
				}
			}
			else
			{
				if (sSelEvtGroupID == -1 || m_dicEventAccounts.TryGetValue(sSelEvtGroupID, out jAccountInfo) == false)
				{
					PageMgr.RemoveTop();
					return;
				}
			}
		}

		if (jInfo != null)
		{
			strTitle = jInfo.m_strTitle;
			strDesc = jInfo.m_strContent;
			dtStartDate = jInfo.m_dStart;
			dtFinishDate = jInfo.m_dFinish;
		}
		else if (jAccountInfo != null)
		{
			// Title and description come from the group's first reward-table row; if there are no
			// rows they stay empty.
			List<JDictEventInfo> listJDictEventInfo = Info.Reward.GetEventList(sSelEvtGroupID);
			if (listJDictEventInfo.Count > 0)
			{
				strTitle = listJDictEventInfo[0].m_strTapTitle;
				strDesc = "- " + listJDictEventInfo[0].m_strMainTitle;
			}
			dtStartDate = jAccountInfo.m_dtStartDate;
			dtFinishDate = jAccountInfo.m_dtFinishDate;
		}
		else
		{
			if (bShowDailyCubic)
			{
				strTitle = STR.Get("UI0877");
				strDesc = STR.Get("UI0878");
			}
			else
			{
				PageMgr.RemoveTop();
				return;
			}
		}
        
        if(bOpenFromAccrueConnect)
            textPopupTitle.text = strTitle;
		textTitle.text = strTitle;
		textDate.text = string.Empty;
		// Braces in the content are turned into angle brackets, e.g. {b} becomes <b>.
		textDesc.text = strDesc.Replace('{', '<').Replace('}', '>');
		textDesc.alignment = bShowDailyCubic ? TextAnchor.MiddleLeft : TextAnchor.UpperLeft;
		_clear_event_inner_list();

		objLimitedEvent.SetActive(jAccountInfo != null && !bShowDailyCubic);
		// The default pane height is the parent's height. Account events other than LoginAccrue
		// use the inner list's bottom minus 50 instead.
		float ClampSizeY = ((RectTransform)rtDesc.parent).rect.height;
		if (bShowDailyCubic)
		{
			textDate.text = STR.Get("UI0537") + " : " + STR.Get("UI0876");
		}
		else if (jAccountInfo != null)
		{
			if (bySelEvtID == (byte)JDictEventInfo.EType.LoginAccrue)
			{
				textDesc.text = string.Empty;
			}
			else
			{
				// Reward rows start below the description text: the text parent's vertical offset
				// plus the text's preferred height.
				float fTitleSizeY = Mathf.Abs(textDesc.transform.parent.localPosition.y) + textDesc.preferredHeight;
				ClampSizeY = _set_event_inner_list(fTitleSizeY, jAccountInfo) - 50;
			}
		}

		// The previous countdown is stopped before a new one may start, so changing the selection
		// never leaves two coroutines writing textDate.
		if (remainTimeCoroutine != null)
			StopCoroutine(remainTimeCoroutine);
        
		// The date line is built here only when nothing above set it. A span over 365 days shows
		// the same fixed text as the daily cubic entry and hides the limited-time decoration. Game
		// events show their start and finish hours. Account events start a countdown from their
		// remaining seconds minus the time since Awake, clamped at 0.
		if (textDate.text.Length == 0)
		{
			TimeSpan ts = (dtFinishDate - dtStartDate);
			if (ts.TotalDays > 365)
			{
				textDate.text = STR.Get("UI0537") + " : " + STR.Get("UI0876");
				objLimitedEvent.SetActive(false);
			}
			else if (jInfo != null)
			{
				textDate.text = STR.Get("UI0537") + " : "
								+ dtStartDate.ToString("yyyy/MM/dd H") + STR.Get("UI0172") + "~" + dtFinishDate.ToString("yyyy/MM/dd H") + STR.Get("UI0172");
			}
			else if (jAccountInfo != null)
			{
				int nRemainTime = jAccountInfo.m_nFinishReaminTime - (int)(Time.timeSinceLevelLoad - timeToOpen);
				if (nRemainTime < 0)
					nRemainTime = 0;
				RemainTime.Set(RemainTime.EType.eEventOpen, nRemainTime);
				remainTimeCoroutine = StartCoroutine(_check_remain_time());
			}

		}

        if(!bOpenFromAccrueConnect)
    		rtDesc.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, ClampSizeY);
	}

	/// <summary>
	/// Runs once per frame until RemainTime returns a negative value. It splits the seconds into
	/// days and the rest; e.g. 90061 gives day 1 and 3661 seconds, and the rest goes to
	/// Info.TimeToString_HHMMSS. The text is assigned only when it changes.
	/// </summary>
	private IEnumerator _check_remain_time()
	{
		while (true)
		{
			int nRemain = RemainTime.Get(RemainTime.EType.eEventOpen);
			if (nRemain < 0)
			{
				break;
			}
			int time = Mathf.CeilToInt(Mathf.Max(0, nRemain));
			int day = time / 86400;
			time %= 86400;

			string strDate = STR.Get("UI1077", day.ToString(), Info.TimeToString_HHMMSS(time));
			if (textDate.text != strDate)
			{
				textDate.text = strDate;
			}			
			yield return null;
		}
	}

	/// <summary>
	/// The description scroll and the inner reward list are active only when neither daily panel is
	/// shown; the scrollbar is also hidden in accrue-connect mode.
	/// </summary>
	private void refresh_obj(bool bDailyCubic, bool bDailyChargeCubic)
	{
		objEvtDailyCubic.SetActive(bDailyCubic);
		objEvtDailyChargeCubic.SetActive(bDailyChargeCubic);
		scrollrectDesc.enabled = (bDailyCubic == false && bDailyChargeCubic == false);
        scrollrectDesc.verticalScrollbar.gameObject.SetActive(scrollrectDesc.enabled && !bOpenFromAccrueConnect);
		rtEventInnerList.gameObject.SetActive(!bDailyCubic && !bDailyChargeCubic);
		if (bDailyChargeCubic)
		{
			EventListDailyChargeCubic jEvtList = objEvtDailyChargeCubic.GetComponent<EventListDailyChargeCubic>();
			JEventAccountInfo info;
			if (m_dicEventAccounts.TryGetValue(sSelEvtGroupID, out info))
			{
				jEvtList.SetInfo(info);
			}
		}
		scrollrectDesc.verticalNormalizedPosition = 1f;
	}

	/// <summary>
	/// Destroy takes effect at the end of the frame, so childCount does not change while this loop
	/// runs.
	/// </summary>
	private void _clear_event_inner_list()
	{
        listInnerElt.Clear();
        for (int i = 0; i < rtEventInnerList.childCount; ++i)
            Destroy(rtEventInnerList.GetChild(i).gameObject);
	}

	/// <summary>
	/// Sorts the stored list in place. In normal mode, unrewarded entries come before rewarded
	/// ones, then achieved before not achieved, then by event type and step. Accrue-connect mode
	/// orders by type and step only.
	/// </summary>
	private void _sort_inner_list(JEventAccountInfo jInfo)
	{
		jInfo.m_listEventInfo.Sort(delegate(JEventBaseInfo x, JEventBaseInfo y) 
			{
                if (!bOpenFromAccrueConnect)
                {
				    if(x.m_bReward.CompareTo(y.m_bReward) == 1) return 1;
				    else if(x.m_bReward.CompareTo(y.m_bReward) == -1) return -1;
				    if(x.m_bAchieve.CompareTo(y.m_bAchieve) == 1) return -1;
				    else if(x.m_bAchieve.CompareTo(y.m_bAchieve) == -1) return 1;
                }
				if(x.m_byEventType < y.m_byEventType) return -1;
				else if(x.m_byEventType > y.m_byEventType) return 1;
				if(x.m_byStep < y.m_byStep) return -1;
				else if(x.m_byStep > y.m_byStep) return 1;
				return 0;
			});
	}
    
	/// <summary>
	/// Each account entry is matched to the reward-table row with the same group, type and step;
	/// entries with no match create no row. Returns the last row's bottom as a positive offset, or
	/// 0 if no row was made.
	/// </summary>
	private float _set_event_inner_list(float startY, JEventAccountInfo jInfo)
	{
		_sort_inner_list(jInfo);
		List<JDictEventInfo> listJDictEventInfo = Info.Reward.GetEventList(sSelEvtGroupID);
		int idx = 0;
		float y = 0;
		for (int j = 0, jcnt = jInfo.m_listEventInfo.Count; j < jcnt; j++)
		{
			for (int i = 0, icnt = listJDictEventInfo.Count; i < icnt; i++)
			{
				if (jInfo.m_listEventInfo[j].m_sGroupID != listJDictEventInfo[i].m_sGroupID)
					continue;
				if (jInfo.m_listEventInfo[j].m_byEventType != listJDictEventInfo[i].m_byEventType)
					continue;
				if (jInfo.m_listEventInfo[j].m_byStep != listJDictEventInfo[i].m_byStep)
					continue;
				bool bGetReward = jInfo.m_listEventInfo[j].m_bReward;
				bool bAchieve = jInfo.m_listEventInfo[j].m_bAchieve;
				int nValue = jInfo.m_listEventInfo[j].m_nValue;
				y = _create_inner_elt(idx, startY, listJDictEventInfo[i], bGetReward, bAchieve, nValue);
				idx++;
				break;
			}
		}
		return y * -1;
	}

	/// <summary>
	/// Normal mode stacks rows downward from -startY - 100 by height+10. Accrue-connect mode uses a
	/// grid of 4 columns; e.g. idx 5 is column 1, row 1, so x = 1.5*(w+5) - 12 and y = -1.5*(h+5) -
	/// 70. Returns the row's bottom edge y.
	/// </summary>
	private float _create_inner_elt(int idx, float startY,
									JDictEventInfo jDict, bool bGetReward, bool bAchieve, int prog_cnt)
	{
		string strResName = bOpenFromAccrueConnect ? "EventListInnerElt2" : "EventListInnerElt";
		GameObject objElt = (GameObject)Instantiate(UIContainer.single.Get(strResName));
		objElt.name = "Elt" + idx.ToString();
		RectTransform rtElt = (RectTransform)objElt.transform;
		rtElt.SetParent(rtEventInnerList);
		rtElt.InitTransform();
		EventListInnerElt jElt = rtElt.GetComponent<EventListInnerElt>();
		jElt.SetInfo(jDict, bGetReward, bAchieve, prog_cnt, bOpenFromAccrueConnect);
        if (!bOpenFromAccrueConnect)
        {
            float y = -startY - 100 + (idx * (rtElt.rect.height + 10f)) * -1f;
            rtElt.anchoredPosition = new Vector2(-15f, y);
        }
        else
        {
            float x = ((idx % 4) + 0.5f) * (rtElt.rect.width + 5f) - 12.0f;                 // 4개씩 첫줄에 배치하고 계속
            float y = -((Mathf.FloorToInt(idx / 4) + 0.5f) * (rtElt.rect.height + 5f)) - 70;
            rtElt.anchoredPosition = new Vector2(x, y);
        }
		float anchoredPositionY = rtElt.anchoredPosition.y     - rtElt.rect.height;
		listInnerElt.Add(jElt);
		return anchoredPositionY;
	}

	public void RefreshEventDailyCubic()
	{
		EventListDailyCubic jEvtList;
		jEvtList = objEvtDailyCubic.GetComponent<EventListDailyCubic>();
		if (jEvtList != null)
			jEvtList.RefreshInfo();
	}

	/// <summary>
	/// 보상 버튼 새로고침
	/// </summary>
	/// <param name="sGroupID">Group I.</param>
	/// <param name="byEventType">By event type.</param>
	/// <param name="byStep">By step.</param>
	public void RefreshRewardBtn(short sGroupID, byte byEventType, byte byStep)
	{
		// Marks the matching reward as taken both in the shown rows and in the stored account
		// data, then refreshes the daily charge panel if it is visible, and finally rebuilds the
		// description and the alarms.
		for (int i = 0; i < listInnerElt.Count; i++)
		{
			if (listInnerElt[i].GroupID != sGroupID)
				continue;
			if (listInnerElt[i].EventType != byEventType)
				continue;
			if (listInnerElt[i].Step != byStep)
				continue;
			listInnerElt[i].RefreshGetReward();
		}
		if (m_dicEventAccounts.ContainsKey(sGroupID))
		{
			for (int i = 0; i < m_dicEventAccounts[sGroupID].m_listEventInfo.Count; i++)
			{
				if (m_dicEventAccounts[sGroupID].m_listEventInfo[i].m_sGroupID != sGroupID)
					continue;
				if (m_dicEventAccounts[sGroupID].m_listEventInfo[i].m_byEventType != byEventType)
					continue;
				if (m_dicEventAccounts[sGroupID].m_listEventInfo[i].m_byStep != byStep)
					continue;
				// Writes into m_dicEventAccounts, so later rebuilds and alarm checks see the
				// reward as taken.
				m_dicEventAccounts[sGroupID].m_listEventInfo[i].m_bReward = true;
			}

			
			if (objEvtDailyChargeCubic.activeSelf && byStep > 0)
			{
				var obj = objEvtDailyChargeCubic.GetComponent<EventListDailyChargeCubic>();
				// 누적접속 이벤트
				if (byEventType == (byte)JDictEventInfo.EType.LoginAccrue)
				{
					// Step 1 maps to panel index 0.
					obj.RefreshReward(byStep - 1, true, true);
				}
				else if (byEventType == (byte)JDictEventInfo.EType.EventCubicPopin)
				{
					obj.RefreshTotalReward(true, true);
				}
			}
		}

		_set_event(objEvtDailyCubic.activeSelf);	// 하단 설명부분 새로 고침
		_check_alarms();							// 알람초기화
	}

	/// <summary>
	/// 알람 확인
	/// </summary>
	private void _check_alarms()
	{
		// bLeftReward turns true once any achieved step is still unrewarded. bLeftRead is updated
		// from the group's unread flag only while no such step has been found. A group with no
		// steps keeps both false. Each group's result is passed, with its key, to every entry.
		foreach (var v in m_dicEventAccounts)
		{
			bool bLeftReward = false;
			bool bLeftRead = false;
			for (int j = 0, jcnt = v.Value.m_listEventInfo.Count; j < jcnt; j++)
			{
				if (v.Value.m_listEventInfo[j].m_bAchieve == true)
					if (v.Value.m_listEventInfo[j].m_bReward == false)
						bLeftReward = true;
				if (bLeftReward == false)
					bLeftRead = !v.Value.m_bRead;
			}
			for (int i = 0, icnt = listElt.Count; i < icnt; i++)
			{
				listElt[i].RefreshAlarm(v.Key, bLeftReward, bLeftRead);
			}
		}

		bool bAlarm = false;
		bool bAccrueConnectAchieve = false;		// 7일 접속 알람
		for (int i = 0; i < listElt.Count; i++)
		{
			if (listElt[i].IsAlarmIcon() == true)
			{
				bAlarm = true;
			}
			if (listElt[i].evtGroupID == ACCRUE_CONNECT_GROUP_ID)
			{
				if (listElt[i].IsAlarmIcon() == true)
				{
					bAccrueConnectAchieve = true;
				}
			}
		}
        // Which global flag is set depends on the mode: in accrue-connect mode, only group 6's
        // alarm counts; otherwise any entry's alarm counts.
        if (bOpenFromAccrueConnect)
        {
			Info.bAccrueConnectAchieve = bAccrueConnectAchieve;
			AlarmIcon.CheckAlarms();
        }
        else
        {
			Info.bEventAchieve = bAlarm;
			AlarmIcon.CheckAlarms();
        }
	}

    /// <summary>
    /// Marks only the given group as read, in the shared data and in its first matching entry. An
    /// unknown group changes nothing, but the read flag and the alarms are still recomputed.
    /// </summary>
    public void ReadEvent(short sGroupID) { 
		foreach (var v in m_dicEventAccounts)
		{
			if (v.Key != sGroupID)
				continue;
			v.Value.m_bRead = true;
			for (int i = 0; i < listElt.Count; i++)
			{
				if (listElt[i].evtGroupID != sGroupID)
					continue;
				listElt[i].RefreshEventRead(true);
				break;
			}
			break;
		}
		RefreshAccountEventRead();
		_check_alarms();
    }
}
