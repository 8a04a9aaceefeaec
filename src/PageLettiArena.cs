using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using JClass;
using JDict;
using FenviDex;

/// <summary>
/// Root page of the Letti arena (LettiArena scene). The list answer stores the player's arena
/// state (rank, best score, entries left and bought, history) and the enemy line-up in the
/// statics before the scene loads; the page shows them: the enemies ("Enemy/Slot0"..), the own
/// rank, best score and entries, the history (LettiArenaHistoryElt rows) and, on request, the
/// ranking. Its buttons set the party and fight ("start" opens PopupSetPartyLettiArena), run the
/// auto battle ("+PopupLettiAuto"), buy entries ("buy") and show the ranking ("rank").
/// </summary>
public class PageLettiArena : PageMgr
{
	public static new PageLettiArena obj;

	public static short remainPlay = 0;
	public static byte buyPlayCount = 0;
	public static int myRank = 0;
	public static JScoreInfo jTopScore = new JScoreInfo();
	public static byte openDeckIndex = 0;
	static List<JLettiHistory> listHistory = new List<JLettiHistory>();
	static Dictionary<byte, JUnitInfo> dicEnemy = new Dictionary<byte, JUnitInfo>();

	public RectTransform rtEnemy;
	public RectTransform rtHistoryList;
	public Text txtRank;
	public Text txtScore;
	public Text txtRemain;
	public Text txtRankList;

	protected override void Awake()
	{
		obj = this;
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
		RefreshMyInfo();
		_refresh_enemy();
		_refresh_history();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this)
			obj = null;
	}

	// ------------------------------------------------------------------ state

	public static void SetInfo(JLettiArenaInfo info, List<JLettiHistory> history)
	{
		myRank = info.m_nRank;
		jTopScore = info.m_jTopScore;
		buyPlayCount = info.m_byBuyPlayCnt;
		remainPlay = info.m_sRemainPlay;
		openDeckIndex = info.m_byOpenDeckIndex;
		listHistory = history ?? new List<JLettiHistory>();

		if (obj != null)
		{
			obj.RefreshMyInfo();
			obj._refresh_history();
		}
	}

	public static void SetEnemy(Dictionary<byte, JUnitInfo> dic)
	{
		dicEnemy = dic ?? new Dictionary<byte, JUnitInfo>();
		if (obj != null)
			obj._refresh_enemy();
	}

	public static void PlayCountBuy(byte buyCount, short remain)
	{
		buyPlayCount = buyCount;
		remainPlay = remain;
	}

	/// <summary>The enemy line-up in fighting order.</summary>
	public static List<JUnitInfo> GetEnemyInfoList()
	{
		List<byte> keys = new List<byte>(dicEnemy.Keys);
		keys.Sort();
		List<JUnitInfo> list = new List<JUnitInfo>();
		foreach (byte key in keys)
			list.Add(dicEnemy[key]);
		return list;
	}

	/// <summary>The last enemy of the line-up is the boss.</summary>
	public static bool IsBossIdx(int idx)
	{
		return dicEnemy.Count > 0 && idx == dicEnemy.Count - 1;
	}

	// ------------------------------------------------------------------ view

	public void RefreshMyInfo()
	{
		if (txtRank) txtRank.text = myRank > 0 ? STR.Get("UI0474", myRank.ToString()) : "-";
		if (txtScore) txtScore.text = jTopScore != null ? jTopScore.m_nTotalScore.ToString() : "0";
		if (txtRemain) txtRemain.text = remainPlay.ToString() + "/" + Info.Statics.m_sLettiArenaDailyEnter.ToString();
	}

	void _refresh_enemy()
	{
		if (rtEnemy == null)
			return;
		List<JUnitInfo> list = GetEnemyInfoList();
		for (int i = 0; ; i++)
		{
			Transform tr = rtEnemy.FindChild("Slot" + i);
			if (tr == null)
				break;
			DynamicSlot slot = tr.GetComponent<DynamicSlot>();
			slot.slotType = DynamicSlot.ESlotType.LettiArenaEnemy;
			slot.Init();
			bool has = i < list.Count;
			tr.gameObject.SetActive(has);
			if (has)
			{
				slot.SetUnitInfo(list[i]);
				slot.SetBossMark(IsBossIdx(i));
			}
		}
	}

	void _refresh_history()
	{
		if (rtHistoryList == null)
			return;
		for (int i = 0; i < rtHistoryList.childCount; i++)
			Destroy(rtHistoryList.GetChild(i).gameObject);

		float y = 0f;
		for (int i = 0; i < listHistory.Count; i++)
		{
			GameObject go = Instantiate(UIContainer.single.Get("LettiArenaHistoryElt")) as GameObject;
			go.name = "Elt" + i.ToString("00");
			RectTransform rt = (RectTransform)go.transform;
			rt.SetParent(rtHistoryList);
			UtilSys.JUtil.InitTransform(rt);
			rt.anchorMin = rt.anchorMax = new Vector2(0.5f, 1f);
			rt.anchoredPosition = new Vector2(0f, y - rt.rect.height * 0.5f);
			y -= rt.rect.height + 4f;
			go.GetComponent<LettiArenaHistoryElt>().SetInfo(listHistory[i], i + 1);
		}
		rtHistoryList.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -y);
	}

	public void SetRankList(List<JLettiRankInfo> list)
	{
		if (txtRankList == null)
			return;
		string str = string.Empty;
		foreach (JLettiRankInfo info in list)
		{
			if (str.Length > 0) str += "\n";
			str += info.m_nRank.ToString() + ". " + info.m_strNick + "  " + info.m_nScore.ToString();
		}
		txtRankList.text = str;
	}

	/// <summary>Offers an entry for cubic, as many times a day as allowed.</summary>
	public void OnBuyEnterCount()
	{
		if (buyPlayCount >= Info.Statics.m_byLettiArenaMaxBuyEnterCount)
		{
			PageMgr.AddSystemMessage("UI1345");
			return;
		}

		string price = Info.GetVIPRefreshPrice(ERefreshBuyType.eBuyLettiArenaPlayCnt, buyPlayCount).ToString();
		PageMsgBox msg_box = PageMgr.AddMsgBox();
		msg_box.SetTitle("UI0000");
		msg_box.SetText(STR.Get("UI1031", buyPlayCount.ToString(), Info.Statics.m_byLettiArenaMaxBuyEnterCount.ToString()) + "\n"
			+ MoneyInfo.GetTypeName(EMoneyType.eCubic) + " " + price);
		msg_box.SetBtnYes("UI0003", "finish_buy_letti_enter_count");
		msg_box.SetBtnNo("UI0118");
	}

	public override void ExcuteCommand(string cmd)
	{
		switch (cmd)
		{
			case "start":
				if (remainPlay <= 0)
				{
					OnBuyEnterCount();
					return;
				}
				PageMgr.Add("PopupSetPartyLettiArena");
				return;
			case "buy":
				OnBuyEnterCount();
				return;
			case "rank":
				JNetClient.Obj.LettiArenaRank();
				return;
		}
		base.ExcuteCommand(cmd);
	}
}
