/*
 * Shows the account's mine-rob history as a scrolling list of cards. Start sends the history
 * request, and the waiting indicator stays on until SetHistoryList runs. SetHistoryList rebuilds
 * the list from scratch, sorted by last registration time, and indexes each card by UID.
 * RecvCandle uses that index to update a single card and then recomputes the history alarm on
 * PageDwarvenMine.
 */
using System.Collections.Generic;
using JClass;
using JDefine;
using FenviDex;
using UnityEngine;
using UtilSys;

public class PageGatherRobHistory : PageTiny
{
	public static PageGatherRobHistory obj;
	Transform m_trScrollRect;
	Transform m_trEmpty;	//# 항목이 없을 때 표시되는 프로젝트에 첨부 된 이미지

	public GameObject objWaiting;

	Dictionary<long, GatherRobHistoryElt> m_dicElt;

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

		m_trScrollRect = Any.CHILD(transform, "Board/RobHistoryList/ScrollGroup/ScrollRect");
		m_trEmpty = Any.CHILD(transform, "Board/Empty");
		m_trEmpty.gameObject.SetActive(false);

		objWaiting.SetActive(true);
	}

	protected override void Start()
	{
		base.Start();

		JNetClient.Obj.MineRobHistoryGet_REQ();
	}

	public void SetHistoryList(List<JMineRobHistory> listRobHistory)
	{
		objWaiting.SetActive(false);

		if(PageDwarvenMine.obj)
			PageDwarvenMine.obj.RefreshCandle();

		// Unity defers Destroy to the end of the frame, so the old cards still count as children
		// during this loop and disappear afterwards.
		for (int i = 0; i < m_trScrollRect.childCount; i++)
		{
			if (m_trScrollRect.GetChild(i) != null)
			{
				Destroy(m_trScrollRect.GetChild(i).gameObject);
			}
		}

		m_dicElt = new Dictionary<long, GatherRobHistoryElt>();

		if (listRobHistory.Count <= 0)
		{ //결과가 없을 경우
			m_trEmpty.gameObject.SetActive(true);
			return;
		}

		// Sorted ascending, so the oldest entry comes first.
		_sort_list(listRobHistory);

		int index = 0;
		float fLastPosY = 0f;
		
		// At least four rows are built; rows past the real entries get SetHistory(null) and are
		// not indexed.
		int listCount = Mathf.Max(4, listRobHistory.Count); 
		for (int i = 0; i < listCount; i++)
		{
			//# 검색 된 리스트 셋팅
			GameObject goHistoryElt = (GameObject)Instantiate(UIContainer.single.Get("GatherRobHistoryElt")); //# 원본 복사
			goHistoryElt.name = "GatherRobHistoryElt" + index;

			RectTransform rtElt = (RectTransform)goHistoryElt.transform;
			rtElt.SetParent(m_trScrollRect);

			JUtil.InitTransform(rtElt);

			rtElt.anchorMin = new Vector2(0.5f, 1f);
			rtElt.anchorMax = new Vector2(0.5f, 1f);
			// Row centres step down one row height from a 5-unit top margin. With height 100, rows
			// sit at -55, -155, -255 and -355, and fLastPosY ends at -415, giving a content height
			// of 415.
			rtElt.anchoredPosition = new Vector2(2f, -rtElt.rect.height / 2f - rtElt.rect.height * index - 5f);

			GatherRobHistoryElt robHistoryElt = goHistoryElt.GetComponent<GatherRobHistoryElt>();

			if (i < listRobHistory.Count)
			{
				robHistoryElt.SetHistory(listRobHistory[i]);
				// Each entry's m_nUID must be unique, since Dictionary.Add throws on a repeated
				// key.
				m_dicElt.Add(listRobHistory[i].m_nUID, robHistoryElt);
			}
			else
			{
				robHistoryElt.SetHistory(null);
			}

			fLastPosY = rtElt.anchoredPosition.y - rtElt.rect.height / 2f - 10f;
			index++;
		}

		((RectTransform)m_trScrollRect).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -fLastPosY);

		m_trEmpty.gameObject.SetActive(false);
	}

	void _sort_list(List<JMineRobHistory> listRobHistory)
	{
		listRobHistory.Sort((JMineRobHistory x, JMineRobHistory y) => {
			if ( x.m_nLastRegTime < y.m_nLastRegTime)
				return -1;
			else if (x.m_nLastRegTime > y.m_nLastRegTime)
				return 1;
			else
				return 0;
		});
	}

	public void RecvCandle(long nMineUID)
	{
		GatherRobHistoryElt robHistoryElt;

		// The key is matched against history m_nUID values; unknown keys are ignored.
		if (!m_dicElt.TryGetValue(nMineUID, out robHistoryElt))
			return;

		// 특정 히스토리 카드 갱신
		robHistoryElt.RecvCandle();
		
		// 전체 카드중 한개라도 버튼 활성화 되어있지 않으면 알림 비활성화
		bool bAlarmCandleOn = false;
		foreach (var item in m_dicElt)
		{
			if (item.Value.IsActiveCandleBtn())
			{
				bAlarmCandleOn = true;
				break;
			}
		}

		if (PageDwarvenMine.obj)
		{
			PageDwarvenMine.obj.RefreshCandle();	// 초  갱신
			PageDwarvenMine.obj.RefreshHistoryAlarmIcon(bAlarmCandleOn);
		}
	}

	public override void ExcuteCommand(string cmd)
	{
		base.ExcuteCommand(cmd);
	}
}
