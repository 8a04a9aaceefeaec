/*
 * Lists guild gifts from the static listGift, which must be assigned before the page is created
 * because Awake builds the rows from it. Awake totals gift gold into Info.myGuild.giftGold and
 * greys the Get All button at zero. OnReceiveGift recomputes that total as responses arrive, and
 * OnSendGift disables send buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using JClass;
using JDefine;
using JEvtSys;
using FenviDex;
using UtilSys;

public class PageGetGuildGift : PageTiny
{
	public static PageGetGuildGift obj;
	public GameObject prefabGetGuildGiftElt;
	public RectTransform rtScrollRect;
	public Button buttonGetAll;
	public GameObject empty;
	public static List<JGuildGift> listGift;
	Dictionary<long, GetGuildGiftElt> dicGiftElt = new Dictionary<long, GetGuildGiftElt>();

	//# 내 길드 첫번째 선물 정보 요청 후, 초대 승낙하여 길드에 가입 된 경우, 가입 시 길드 보상 팝업 출력 중, 위의 응답 도착하는 경우가 있으므로 중복 체크
	HashSet<long> setRecieve = new HashSet<long>();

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

		prefabGetGuildGiftElt.SetActive(false);

		empty.SetActive(listGift.Count == 0);

		float fLastPosY = 0;

		int goldSum = 0;

		if (listGift.Count > 0)
		{
			// At least four rows are built; extra rows get SetInfo(null) and add no gold.
			int listCount = Mathf.Max(4, listGift.Count);
			for (int i = 0; i < listCount; i++)
			{
				GameObject goGiftElt = (GameObject)Instantiate(prefabGetGuildGiftElt); //원본 복사

				goGiftElt.name = "GiftElt" + (i + 1);

				goGiftElt.SetActive(true);

				RectTransform rtElt = (RectTransform)goGiftElt.transform;
				rtElt.SetParent(rtScrollRect);
				JUtil.InitTransform(rtElt);
				// Row i is centred at -(i + 0.5) * height - 10. With height 80, the fourth row
				// sits at -290 and fLastPosY ends at 290 + 40 + 10 = 340.
				rtElt.anchoredPosition = new Vector2(-14, rtElt.rect.height * -(i + 0.5f) - 10f);

				GetGuildGiftElt getGiftElt = goGiftElt.GetComponent<GetGuildGiftElt>();

				if (i < listGift.Count)
				{
					getGiftElt.SetInfo(listGift[i]);
					dicGiftElt.Add(listGift[i].m_nUID, getGiftElt);
					goldSum += listGift[i].m_nGiftGold;
				}
				else
				{
					getGiftElt.SetInfo(null);
				}

				fLastPosY = -rtElt.anchoredPosition.y + (rtElt.rect.height * 0.5f) + 10f;
			}
		}

		rtScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, fLastPosY);

		Info.myGuild.giftGold = goldSum;

		if (goldSum == 0)
			Info.ChangeGray(buttonGetAll.transform);
	}

	public void GetAll()
	{
		JNetClient.Obj.GuildGiftReceiveAll_REQ();
	}

	public void OnSendGift(int nGiftAccountUID)
	{
		// When no sends remain, every row's gift button is disabled; otherwise only rows whose
		// sender nickname resolves to the given account UID are disabled.
		if (Info.myGuild.giftCnt == 0)
		{
			foreach (GetGuildGiftElt elt in dicGiftElt.Values)
			{
				elt.DisableGiftButton();
			}
		}
		else
		{
			for (int i = 0; i < listGift.Count; i++)
			{
				JGuildUserInfo userInfo = Info.myGuild.GetGuildUserInfo(listGift[i].m_strNick);

				if (userInfo == null || userInfo.m_nAccountUID != nGiftAccountUID)
					continue;

				if (dicGiftElt.ContainsKey(listGift[i].m_nUID))
					dicGiftElt[listGift[i].m_nUID].DisableGiftButton();
			}
		}
	}

	public void OnReceiveGift(long receiveGiftUID)
	{
		List<long> listUID = new List<long>();
		listUID.Add(receiveGiftUID);

		OnReceiveGift(listUID);
	}

	public void OnReceiveGift(List<long> listReceiveGift)
	{
		// Counts only gifts neither received now nor already recorded in setRecieve, so a repeated
		// response leaves the total unchanged and does not disable buttons twice.
		int goldSum = 0;

		for (int i = 0; i < listGift.Count; i++)
		{
			if (setRecieve.Contains(listGift[i].m_nUID))
				continue;

			if (listReceiveGift.Contains(listGift[i].m_nUID))
			{
				if (dicGiftElt.ContainsKey(listGift[i].m_nUID))
					dicGiftElt[listGift[i].m_nUID].DisableGetButton();

				setRecieve.Add(listGift[i].m_nUID);
			}
			else
			{//# 선물 리스트중에 Server에 보낸 Receive List의 길드 선물이 없으면 이게 총합이된다.
				goldSum += listGift[i].m_nGiftGold;
			}
		}

		Info.myGuild.giftGold = goldSum;

		if (goldSum == 0)
		{
			// A zero remainder also clears the guild gift alarm flag, and PageGuildInfo's alarm is
			// updated below.
			Info.ChangeGray(buttonGetAll.transform);

			AlarmIcon.jAlarm.m_bAlramGuildGift = false;
		}

		if (PageGuildInfo.obj)
			PageGuildInfo.obj.SetActiveGiftAlarm((goldSum > 0));
	}
}
