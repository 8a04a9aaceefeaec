/*
 * Shows a multi-day carnival event. Vertical tabs are open days and horizontal tabs are event-type
 * groups within a day. SetInfo must run before Start: it stores the server state, locks days past
 * the last open day and builds dictEvtInfo from the reward table. Side and inner tab changes
 * rebuild the scrolled element list from the sorted server entries. Reward claims update both the
 * elements and the cached server data, then recompute the alarm dots. A per-frame coroutine shows
 * the remaining time and closes the page when it runs out.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using JClass;
using JDict;

public class PageDailyEventList : PageTiny
{
	public static PageDailyEventList	obj;

	/// <summary>
	/// Vertical tab widgets, one per carnival day; five days are assumed by these arrays.
	/// </summary>
	Text[]		textVert = new Text[5];
	ButtonEffect[]	btnEffVert = new ButtonEffect[5];
	GameObject[]	objVertSelect = new GameObject[5];
	GameObject[]	objVertAlarm = new GameObject[5];
	GameObject[]	objVertLock = new GameObject[5];

	/// <summary>
	/// Horizontal tab widgets, at most four event-type groups per day.
	/// </summary>
	Text[]		textHoriz = new Text[4];
	Image[]		imgHoriz = new Image[4];
	GameObject[]	objHorizAlarm = new GameObject[4];
	GameObject[]	objHoriz = new GameObject[4];

	Text textTitle;
	Text textRemainTime;

	ScrollRect scrollRect;
	RectTransform rtScrollRect;

	/// <summary>
	/// Both start at -1 so the first ChangeSideTab(0) is never skipped as a repeat.
	/// </summary>
	int nCurSideTab = -1;
	int nCurInnerTab = -1;

	byte byOpenIdx;
	short sGroupID = -1;

	bool bChangeSideTab;

	List<EventListInnerElt>	listInnerElt = new List<EventListInnerElt>();

	JEventCarnivalInfo	jEventCarnival;

	/// <summary>
	/// Keyed by open day (1-based, so side tab i uses key i + 1), then by group index within that
	/// day.
	/// </summary>
	Dictionary<int, Dictionary<int, List<JDictEventInfo>>> dictEvtInfo = new Dictionary<int, Dictionary<int, List<JDictEventInfo>>>();

	#region Unity Methods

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

		// IN steps into a child path and OUT steps back; the final OUT balances the opening
		// IN("Board").
		Smart.BeginSearch(this);

		Smart.IN("Board");
		textTitle = Smart.CHILD<Text>("Title/Text");
		textRemainTime = Smart.CHILD<Text>("Flag/RemainTime");

		Smart.IN("EventList");
		scrollRect = Smart.CHILD<ScrollRect>("ScrollGroup");
		rtScrollRect = (RectTransform)Smart.CHILD("ScrollGroup/ScrollRect");
		Smart.OUT();

		Smart.IN("TabHorizontal");
		for (int i = 0; i < textHoriz.Length; ++i)
		{
			string strPath = "Tab" + (i + 1).ToString();

			objHoriz[i] = Smart.CHILD(strPath).gameObject;
			imgHoriz[i] = Smart.CHILD<Image>(strPath + "/On");
			textHoriz[i] = Smart.CHILD<Text>(strPath + "/Text");

			objHorizAlarm[i] = Smart.CHILD(strPath + "/Alarm").gameObject;
		}
		Smart.OUT();

		Smart.IN("TabVertical");
		for (int i = 0; i < textVert.Length; ++i)
		{
			string strPath = "Tab" + (i + 1).ToString();

			btnEffVert[i] = Smart.CHILD<ButtonEffect>(strPath);
			textVert[i] = Smart.CHILD<Text>(strPath + "/Title");
			objVertSelect[i] = Smart.CHILD(strPath + "/ArrowRight").gameObject;
			objVertAlarm[i] = Smart.CHILD(strPath + "/Alarm").gameObject;
			objVertLock[i] = Smart.CHILD(strPath + "/Lock").gameObject;
		}
		Smart.OUT();

		Smart.OUT();
	}

	protected override void Start()
	{
		base.Start();

		// Relies on SetInfo having set byOpenIdx and dictEvtInfo; with byOpenIdx still 0 this
		// request is refused with the UI0959 message.
		ChangeSideTab(0);
	}
	#endregion

	/// <summary>
	/// Tabs at index m_byLastDay and above are locked and greyed. Example: last day 3 leaves tabs 0
	/// to 2 usable and locks 3 and 4.
	/// </summary>
	void _open_lock()
	{
		byOpenIdx = jEventCarnival.m_byLastDay;

		for (int i = 0; i < objVertLock.Length; ++i)
		{
			bool locked = (i >= byOpenIdx);

			btnEffVert[i].enabled = !locked;
			objVertLock[i].SetActive(locked);

			Image sprite = btnEffVert[i].GetComponent<Image>();
			if (sprite != null)
				sprite.color = locked ? Color.grey : Color.white;
		}
	}

	/// <summary>
	/// Reward table entries are grouped first by m_sCarnivalOpenDay, then into a new group whenever
	/// the event type changes within that day. Example: day 1 with types A, A, B gives groups 0:[A,
	/// A] and 1:[B]. Relay all-clear entries are skipped because they belong to the reward popup.
	/// </summary>
	void _set_dict_info()
	{
		sGroupID = jEventCarnival.m_listEventInfo[0].m_sGroupID;

		List<JDictEventInfo> listInfo = Info.Reward.GetEventList(sGroupID);

		int nCnt = 0;
		byte byPrevEventType = 0;

		for (int i = 0; i < listInfo.Count; ++i)
		{
			if (listInfo[i].m_byEventType == (byte)EEventType.eEvtRelayAllClear)
				continue;

			short sOpenDay = listInfo[i].m_sCarnivalOpenDay;

			if (dictEvtInfo.ContainsKey(sOpenDay))
			{
				if (listInfo[i].m_byEventType != byPrevEventType)
					nCnt += 1;

				if (dictEvtInfo[sOpenDay].ContainsKey(nCnt))
				{
					dictEvtInfo[sOpenDay][nCnt].Add(listInfo[i]);
				}
				else
				{
					List<JDictEventInfo> listEvtInfo = new List<JDictEventInfo>();
					listEvtInfo.Add(listInfo[i]);
					dictEvtInfo[sOpenDay].Add(nCnt, listEvtInfo);
				}
			}
			else
			{
				// The first entry of a new day restarts group numbering at 0.
				nCnt = 0;

				List<JDictEventInfo> listEvtInfo = new List<JDictEventInfo>();
				listEvtInfo.Add(listInfo[i]);

				Dictionary<int, List<JDictEventInfo>> dictTapSub = new Dictionary<int, List<JDictEventInfo>>();
				dictTapSub.Add(nCnt, listEvtInfo);

				dictEvtInfo.Add(sOpenDay, dictTapSub);
			}

			byPrevEventType = listInfo[i].m_byEventType;
		}

		short sCheckOpenDay = -1;
		int idx = 0;

		for (int i = 0; i < listInfo.Count; ++i)
		{
			if (listInfo[i].m_byEventType == (byte)EEventType.eEvtRelayAllClear)
				continue;

			// Each new day takes the next vertical tab title from its first entry, so entries must
			// arrive ordered by day.
			if (listInfo[i].m_sCarnivalOpenDay != sCheckOpenDay)
			{
				textVert[idx].text = STR.Get(listInfo[i].m_strTapTitle);
				++idx;
			}

			sCheckOpenDay = listInfo[i].m_sCarnivalOpenDay;
		}

		// sCheckOpenDay now holds the last day seen, so day count N shows the first N vertical
		// tabs.
		for (int i = 0; i < btnEffVert.Length; ++i)
			btnEffVert[i].gameObject.SetActive(i < sCheckOpenDay);
	}

	public void SetInfo(JEventCarnivalInfo jInfo)
	{
		if (jInfo == null)
		{
			PageMgr.RemoveTop(this);
			return;
		}

		jEventCarnival = jInfo;

		_open_lock();
		_set_dict_info();

		// The group of the first server entry picks the title; every other group uses UI1076.
		short sEventGroupID = jEventCarnival.m_listEventInfo[0].m_sGroupID;

		switch (sEventGroupID)
		{
		case (short)EEventCarnivalType.eEvtCarnival:
			textTitle.text = STR.Get("UI1075");
			break;

		default:
			textTitle.text = STR.Get("UI1076");
			break;
		}

		RemainTime.Set(RemainTime.EType.eCarnivalEventOpen, jEventCarnival.m_nFinishReaminTime);
		RemainTime.Set(RemainTime.EType.eCarnivalEventReward, jEventCarnival.m_nReceiptRemainTime);

		StartCoroutine(_check_remain_time());
	}

	/// <summary>
	/// Runs every frame until the remaining open time goes negative. Example: 90061 seconds splits
	/// into 1 day and 3661 seconds for the HH:MM:SS text.
	/// </summary>
	IEnumerator _check_remain_time()
	{
		while (true)
		{
			int remain = RemainTime.Get(RemainTime.EType.eCarnivalEventOpen);
			if (remain < 0)
				break;

			int time = Mathf.CeilToInt(Mathf.Max(0, remain));

			int day = time / (24 * 60 * 60);
			time = time % (24 * 60 * 60);

			string str = STR.Get("UI0960", day.ToString(), Info.TimeToString_HHMMSS(time));
			// The text is assigned only when it changes, which avoids a UI rebuild on every frame.
			if (textRemainTime.text != str)
				textRemainTime.text = str;

			yield return null;
		}

		PageMgr.RemoveTop();
	}

	void _clear_list()
	{
		listInnerElt.Clear();

		// Destroy is deferred to the end of the frame, so childCount stays stable while this loop
		// runs.
		for (int i = 0; i < rtScrollRect.childCount; ++i)
			DestroyObject(rtScrollRect.GetChild(i).gameObject);
	}

	void _sort_list()
	{
		// Ordering: unclaimed before claimed (false sorts before true), then achieved before
		// unachieved, then ascending step.
		jEventCarnival.m_listEventInfo.Sort(delegate (JEventBaseInfo x, JEventBaseInfo y)
		{
			if (x.m_bReward.CompareTo(y.m_bReward) == 1) return 1;
			if (x.m_bReward.CompareTo(y.m_bReward) == -1) return -1;

			if (x.m_bAchieve.CompareTo(y.m_bAchieve) == 1) return -1;
			if (x.m_bAchieve.CompareTo(y.m_bAchieve) == -1) return 1;

			if (x.m_byStep < y.m_byStep) return -1;
			if (x.m_byStep > y.m_byStep) return 1;

			return 0;
		});
	}

	/// <summary>
	/// Iterates the sorted server list rather than the dictionary list, so display order follows
	/// the sort. Each server entry is matched on group, type and step, and at most one element is
	/// created for it.
	/// </summary>
	void _refresh_list(int open_day, int tab_idx)
	{
		_clear_list();
		_sort_list();

		List<JDictEventInfo> listEvtInfo = dictEvtInfo[open_day][tab_idx];

		int idx = 0;
		float posY = 0;

		for (int i = 0; i < jEventCarnival.m_listEventInfo.Count; ++i)
		{
			for (int j = 0; j < listEvtInfo.Count; ++j)
			{
				if (jEventCarnival.m_listEventInfo[i].m_sGroupID != listEvtInfo[j].m_sGroupID)
					continue;

				if (jEventCarnival.m_listEventInfo[i].m_byEventType != listEvtInfo[j].m_byEventType)
					continue;

				if (jEventCarnival.m_listEventInfo[i].m_byStep != listEvtInfo[j].m_byStep)
					continue;

				bool bGetReward = jEventCarnival.m_listEventInfo[i].m_bReward;
				bool bAchieve = jEventCarnival.m_listEventInfo[i].m_bAchieve;
				int prog_cnt = jEventCarnival.m_listEventInfo[i].m_nValue;

				posY = _create_elt(idx, listEvtInfo[j], bGetReward, bAchieve, prog_cnt);
				idx += 1;

				break;
			}
		}

		// posY is the bottom of the last element, a negative value, so its negation is the content
		// height; it stays 0 when nothing matched.
		rtScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -posY);
		scrollRect.verticalNormalizedPosition = 1f;
	}

	/// <summary>
	/// Elements stack downward from a 15 unit top margin with a 10 unit gap. Example: height 100 at
	/// idx 2 gives top -235 and returned bottom -335.
	/// </summary>
	float _create_elt(int idx, JDictEventInfo jDict, bool bGetReward, bool bAchieve, int prog_cnt)
	{
		GameObject element = (GameObject)GameObject.Instantiate(UIContainer.single.Get("EventListInnerElt"));
		element.name = "Elt" + idx.ToString();

		RectTransform rtElement = (RectTransform)element.transform;
		rtElement.SetParent(rtScrollRect);
		UtilSys.JUtil.InitTransform(rtElement);

		EventListInnerElt eventlist = rtElement.GetComponent<EventListInnerElt>();
		eventlist.SetInfo(jDict, bGetReward, bAchieve, prog_cnt);

		float vMarginY = 15f;
		float vMarginX = 10f;
		float fPosY = -vMarginY - idx * (rtElement.rect.height + vMarginX);

		rtElement.anchorMin = new Vector2(0.5f, 1f);
		rtElement.anchorMax = new Vector2(0.5f, 1f);
		rtElement.pivot = new Vector2(0.5f, 1f);
		rtElement.anchoredPosition = new Vector2(-14f, fPosY);

		float fBottom = rtElement.anchoredPosition.y - rtElement.rect.height;

		listInnerElt.Add(eventlist);

		return fBottom;
	}

	void _refresh_select(int idx)
	{
		for (int i = 0; i < objVertSelect.Length; ++i)
			objVertSelect[i].SetActive(i == idx);

		// Shows only as many horizontal tabs as the current day has groups.
		for (int i = 0; i < objHoriz.Length; ++i)
			objHoriz[i].SetActive(i < dictEvtInfo[nCurSideTab + 1].Count);
	}

	void _change_inner_tab_name(int idx)
	{
		for (int i = 0; i < textHoriz.Length; ++i)
		{
			if (i >= dictEvtInfo[idx + 1].Count)
				break;

			// A horizontal tab is named after the main title of its group's first entry.
			textHoriz[i].text = STR.Get(dictEvtInfo[idx + 1][i][0].m_strMainTitle);
		}
	}

	#region Interface

	public void ChangeSideTab(int nTabIdx)
	{
		if (nCurSideTab == nTabIdx)
			return;

		// Days at or beyond byOpenIdx are locked, so the request shows UI0959 with the 1-based day
		// number.
		if (nTabIdx > byOpenIdx - 1)
		{
			PageMgr.AddSystemMessage("UI0959", (nTabIdx + 1).ToString(), string.Empty, string.Empty);
			return;
		}

		// Forces the following ChangeInnerTab(0) to rebuild even when inner tab 0 was already
		// selected on the previous day.
		bChangeSideTab = true;

		nCurSideTab = nTabIdx;

		_refresh_select(nTabIdx);
		_change_inner_tab_name(nTabIdx);

		ChangeInnerTab(0);

		_check_alarms();
	}

	public void ChangeInnerTab(int nTabIdx)
	{
		if (nCurInnerTab == nTabIdx && !bChangeSideTab)
			return;

		bChangeSideTab = false;

		nCurInnerTab = nTabIdx;

		for (int i = 0; i < imgHoriz.Length; ++i)
			imgHoriz[i].enabled = (i == nTabIdx);

		_refresh_list(nCurSideTab + 1, nCurInnerTab);
	}

	/// <summary>
	/// Counts non-relay entries that are achieved or already claimed and passes that total to the
	/// carnival reward popup.
	/// </summary>
	public void ViewReward()
	{
		int sum = 0;

		for (int i = 0; i < jEventCarnival.m_listEventInfo.Count; ++i)
		{
			if (jEventCarnival.m_listEventInfo[i].m_byEventType == (byte)EEventType.eEvtRelayAllClear)
				continue;

			if (jEventCarnival.m_listEventInfo[i].m_bAchieve)
				sum += 1;
			else if (jEventCarnival.m_listEventInfo[i].m_bReward)
				sum += 1;
		}

		PageCarnivalReward page = (PageCarnivalReward)PageMgr.Add("PopupCarnivalReward");
		page.SetInfo(sum, sGroupID, jEventCarnival.m_nReceiptRemainTime, jEventCarnival);
	}

	/// <summary>
	/// Marks the matching cached server entry as claimed so later sorting and alarm checks see it.
	/// The list is then rebuilt so the claimed entry moves below the unclaimed ones.
	/// </summary>
	public void RefreshRewardBtn(short sGroupID, byte byEventType, byte byStep)
	{
		for (int i = 0; i < listInnerElt.Count; ++i)
		{
			if (listInnerElt[i].GroupID != sGroupID)
				continue;

			if (listInnerElt[i].EventType != byEventType)
				continue;

			if (listInnerElt[i].Step != byStep)
				continue;

			listInnerElt[i].RefreshGetReward();
		}

		for (int i = 0; i < jEventCarnival.m_listEventInfo.Count; ++i)
		{
			if (jEventCarnival.m_listEventInfo[i].m_sGroupID != sGroupID)
				continue;

			if (jEventCarnival.m_listEventInfo[i].m_byEventType != byEventType)
				continue;

			if (jEventCarnival.m_listEventInfo[i].m_byStep != byStep)
				continue;

			jEventCarnival.m_listEventInfo[i].m_bReward = true;
		}

		if (PageCarnivalReward.obj && byEventType == (byte)EEventType.eEvtRelayAllClear)
			PageCarnivalReward.obj.RefreshBtnReward();

		_refresh_list(nCurSideTab + 1, nCurInnerTab);
		_check_alarms();
	}
	#endregion

	/// <summary>
	/// A day or group shows an alarm when any of its entries is achieved but not yet claimed.
	/// Locked days keep their alarm unchanged.
	/// </summary>
	void _check_alarms()
	{
		foreach (KeyValuePair<int, Dictionary<int, List<JDictEventInfo>>> pair1 in dictEvtInfo)
		{
			bool bActive = false;

			foreach (KeyValuePair<int, List<JDictEventInfo>> pair2 in pair1.Value)
			{
				for (int i = 0; i < pair2.Value.Count; ++i)
				{
					for (int j = 0; j < jEventCarnival.m_listEventInfo.Count; ++j)
					{
						if (jEventCarnival.m_listEventInfo[j].m_sGroupID != pair2.Value[i].m_sGroupID)
							continue;

						if (jEventCarnival.m_listEventInfo[j].m_byEventType != pair2.Value[i].m_byEventType)
							continue;

						if (jEventCarnival.m_listEventInfo[j].m_byStep != pair2.Value[i].m_byStep)
							continue;

						if (jEventCarnival.m_listEventInfo[j].m_bAchieve && !jEventCarnival.m_listEventInfo[j].m_bReward)
						{
							bActive = true;
							break;
						}
					}

					if (bActive)
						break;
				}
			}

			if (!objVertLock[pair1.Key - 1].activeSelf)
				objVertAlarm[pair1.Key - 1].SetActive(bActive);
		}

		// cache : 전체 알람 끄기용
		bool bActiveAll = false;
		for (int i = 0; i < objVertAlarm.Length; ++i)
		{
			if (objVertAlarm[i].activeSelf)
			{
				bActiveAll = true;
				break;
			}
		}

		// With no day alarm left, the global carnival flag is cleared and the shared alarm icons
		// are re-evaluated.
		if (!bActiveAll)
		{
			Info.bCarnivalAchieve = false;
			AlarmIcon.CheckAlarms();
		}

		// for inner tab
		int sideIdx = nCurSideTab + 1;
		if (!dictEvtInfo.ContainsKey(sideIdx))
			return;

		foreach (var pair in dictEvtInfo[sideIdx])
		{
			bool bActive = false;

			for (int i = 0; i < pair.Value.Count; ++i)
			{
				for (int j = 0; j < jEventCarnival.m_listEventInfo.Count; ++j)
				{
					if (jEventCarnival.m_listEventInfo[j].m_sGroupID != pair.Value[i].m_sGroupID)
						continue;

					if (jEventCarnival.m_listEventInfo[j].m_byEventType != pair.Value[i].m_byEventType)
						continue;

					if (jEventCarnival.m_listEventInfo[j].m_byStep != pair.Value[i].m_byStep)
						continue;

					if (jEventCarnival.m_listEventInfo[j].m_bAchieve && !jEventCarnival.m_listEventInfo[j].m_bReward)
					{
						bActive = true;
						break;
					}
				}

				if (bActive)
					break;
			}

			// Group keys are 0-based and index the horizontal alarms directly.
			objHorizAlarm[pair.Key].gameObject.SetActive(bActive);
		}
	}
}
