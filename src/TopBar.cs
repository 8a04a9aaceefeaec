using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The bar over the hub pages ("TopBar", a root object of the hub scenes, drawn above the pages): the account's gold, cubic and gogi, the menu
/// buttons, and a line showing the latest chat message for a few seconds. Its menu entries are
/// opened by index (OpenPopup); menuCmds holds each index's page command, as the view's buttons
/// would run it. The static Buy* helpers are the money buttons' actions, also used elsewhere.
/// Update keeps an eye on the guild war countdown and asks the server again when it runs out.
/// </summary>
public class TopBar : MonoBehaviour
{
	public enum EMenuType
	{
		eBarracks = 0,			// unit list (training, skills, equipment)
		eAllianceResearch = 2,
		eAllianceTactics = 13,
		eCashShop,
		ePeriodPackageLevel,
		ePeriodPackageHero,
	}

	const float CHAT_SHOW_TIME = 3f;

	public static TopBar obj;
	public static int prev_guild_war_remain_time = 0;

	public string[] menuCmds;			// page command per EMenuType index
	public RectTransform rtMenu;		// the menu buttons, laid out right to left
	public RectTransform rtEvent;		// the event buttons (shown while their event runs), laid out right to left

	TextFit textGold;
	TextFit textCubic;
	TextFit textGogi;
	GameObject objChat;
	Text textChat;
	float timeToHideChat;

	Canvas canvas;

	void Awake()
	{
		obj = this;
		canvas = GetComponent<Canvas>();
		canvas.sortingOrder = PageMgr.TOP_BAR_SORTING_ORDER;

		Smart.BeginSearch(this);
		textGold = Smart.CHILD<TextFit>("Money/Gold/Text");
		textCubic = Smart.CHILD<TextFit>("Money/Cubic/Text");
		textGogi = Smart.CHILD<TextFit>("Money/Gogi/Text");
		objChat = Smart.CHILD<Transform>("Chat").gameObject;
		textChat = Smart.CHILD<Text>("Chat/Text");
		objChat.SetActive(false);
	}

	void Start()
	{
		SetUICam();
		RefreshButtonPos();
		UpdateNewCheck();
	}

	void OnDestroy()
	{
		if (obj == this)
			obj = null;
	}

	public void SetUICam()
	{
		canvas.worldCamera = PageMgr.GetUICam();
	}

	/// <summary>Button command of the bar's view, run as a page command.</summary>
	public void ExcuteCommand(string cmd)
	{
		PageMgr.obj.ExcuteCommand(cmd);
	}

	public void OpenPopup(int idx)
	{
		if (menuCmds == null || idx < 0 || idx >= menuCmds.Length || string.IsNullOrEmpty(menuCmds[idx]))
		{
			Debug.LogWarning("TopBar menu " + idx + " has no command");
			return;
		}
		PageMgr.obj.ExcuteCommand(menuCmds[idx]);
	}

	public void ShowChattingAlarm(Info.ChatFrom from, string msg)
	{
		objChat.SetActive(true);
		textChat.text = msg;
		timeToHideChat = Time.unscaledTime + CHAT_SHOW_TIME;
	}

	/// <summary>Lays the shown menu buttons out right to left without gaps, after some were hidden or shown.</summary>
	public void RefreshButtonPos()
	{
		if (rtEvent != null)
		{
			System.Action<string, bool> show = (name, on) => rtEvent.FindChild(name).gameObject.SetActive(on);
			show("Carnival", Info.bCarnivalOpen);
			show("AccrueConnect", Info.bAccrueConnectOpen);
			show("FirstPay", !Info.AlreadyVIPProductBuy(1));
			show("Lucky", Info.bLuckyEventOpen);
			show("BuyCubicRepeat", PageEventBuyCubicRepeat.eventUID > 0);
			LayOut(rtEvent);
		}
		LayOut(rtMenu);
	}

	static void LayOut(RectTransform rtMenu)
	{
		if (rtMenu == null)
			return;

		float x = 0f;
		for (int i = 0; i < rtMenu.childCount; i++)
		{
			RectTransform rt = rtMenu.GetChild(i) as RectTransform;
			if (rt == null || !rt.gameObject.activeSelf)
				continue;
			rt.anchoredPosition = new Vector2(x, rt.anchoredPosition.y);
			x -= rt.rect.width;
		}
	}

	/// <summary>Redraws the "new" marks of the menu after the server's new-check reply.</summary>
	public void UpdateNewCheck()
	{
		foreach (AlarmIcon icon in GetComponentsInChildren<AlarmIcon>(true))
			icon.CheckVisible();
		RefreshButtonPos();
	}

	void Update()
	{
		var account = Info.jAccountInfo;
		if (account != null)
		{
			textGold.SetText(account.m_nGold.ToString());
			textCubic.SetText(account.m_nCubic.ToString());
			textGogi.SetText(account.m_sGogi.ToString() + "/" + Info.maxGogi.ToString());
		}

		if (objChat.activeSelf && Time.unscaledTime >= timeToHideChat)
			objChat.SetActive(false);

		// The guild war state changes when its countdown runs out; the new state comes with the
		// top bar check.
		int remain = RemainTime.Get(RemainTime.EType.eGuildWarRemainTime);
		if (prev_guild_war_remain_time > 0 && remain <= 0)
			FenviDex.JNetClient.Obj.TopbarNewCheck_REQ();
		prev_guild_war_remain_time = remain;
	}

	public static void BuyGold()
	{
		PageMgr.Add("PopupBuyGold");
	}

	/// <summary>Offers gogi for cubic, as many times a day as the VIP step allows.</summary>
	public static void BuyGogi()
	{
		if (Info.GetVIPCount(JDict.ERefreshBuyType.eBuyGogiCnt) <= 0)
		{
			int leastVIP = Info.GetLeastVIP(JDict.ERefreshBuyType.eBuyGogiCnt);
			PageMgr.AddRoadToVIP(STR.Get("UI0547", leastVIP.ToString()), leastVIP);
			return;
		}

		if (Info.CheckCountMaxVIPRefresh(JDict.ERefreshBuyType.eBuyGogiCnt) == false)
		{
			PageMgr.AddSystemMessage("UI1345");
			return;
		}

		byte currCount = Info.jAccountInfo.m_byBuyGogiCnt;
		byte maxCount = Info.GetVIPCount(JDict.ERefreshBuyType.eBuyGogiCnt);
		string price = Info.GetVIPRefreshPrice(JDict.ERefreshBuyType.eBuyGogiCnt).ToString();

		PageMsgBox msg_box = PageMgr.AddMsgBox();
		msg_box.SetTitle("UI0000");
		msg_box.SetText(STR.Get("UI1031", currCount.ToString(), maxCount.ToString()) + "\n"
			+ MoneyInfo.GetTypeName(JClass.EMoneyType.eCubic) + " " + price + " > "
			+ MoneyInfo.GetTypeName(JClass.EMoneyType.eGogi) + " " + Info.Statics.m_sBuyGogi.ToString());
		msg_box.SetBtnYes("UI0003", "finish_buy_gogi");
		msg_box.SetBtnNo("UI0118");
	}

	public static void FinishBuyGogi()
	{
		if (Info.CheckCountVIPRefresh(JDict.ERefreshBuyType.eBuyGogiCnt) == false)
		{
			PageMgr.AddRoadToVIP("UI1093");
			return;
		}

		if (Info.jAccountInfo.m_nCubic < Info.GetVIPRefreshPrice(JDict.ERefreshBuyType.eBuyGogiCnt))
		{
			PageMgr.AddNotEnoughCubic();
			return;
		}

		FenviDex.JNetClient.Obj.GogiBuy_REQ();
	}

	// The event buttons of the bar (their badges: AlarmIcon._CheckAlarms_Topbar).

	/// <summary>Attendance: a returning player's own while his return run lasts (JAccountInfo.isAttendReward reads the same).</summary>
	public static void OpenAttend()
	{
		PageMgr.Add(Info.jAccountInfo.m_nReturnRemainSec > 0 ? "PopupAttendReturn" : "PopupAttend");
	}

	/// <summary>The seven-day connection event: the event list's reply opens PopupEventAccrueConnect.</summary>
	public static void OpenAccrueConnect()
	{
		PageEventList.bOpenFromAccrueConnect = true;
		FenviDex.JNetClient.Obj.EventList_REQ();
	}

	/// <summary>The roulette: the points' reply opens PopupRoulette.</summary>
	public static void OpenRoulette()
	{
		FenviDex.JNetClient.Obj.RouletteAccountPoint_REQ();
	}

	/// <summary>The micro-charge event the top bar check named: its reply opens PopupEventBuyCubicRepeat.</summary>
	public static void OpenBuyCubicRepeat()
	{
		FenviDex.JNetClient.Obj.MicroChargeEventGet(PageEventBuyCubicRepeat.eventUID);
	}
}
