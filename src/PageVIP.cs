/*
 * Shows the account's VIP level and points. Step 0 shows a list of cubic charge products. Steps 1
 * up to the highest VIP level show that step's benefits and one-time product. OpenPopup only
 * stores the wanted step in a static and sends the random box list request; the next Awake reads
 * that step and Start draws everything. _show_step is the one place that clamps the step and
 * switches between the charge panel and the benefit panel; "prev", "next", "charge" and both
 * ChangeInfo overloads go through it. To buy a product, _ask_product checks the VIP level and
 * opens a confirmation, and FinishBuyVIPProduct checks cubic before sending the request.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using JClass;
using JDict;

/// <summary>
/// "PopupVIP": the cubic charge shop and the VIP steps. OpenPopup(step) asks for the limited
/// random boxes (their buy counts fill dicLimRandomBoxes) and the answer opens this page on that
/// step: 0 is the charge list (ShopChargeElt rows, one per charge product and random box product on sale), 1.. the benefits and
/// the one-time product of that VIP step. "prev"/"next" move between steps, "buy_product" buys the
/// shown step's product after a confirmation ("finish_buy_confirm,vip_product,step").
/// </summary>
public class PageVIP : PageTiny
{
	public static PageVIP obj;
	/// <summary>
	/// Static, so its contents stay across page instances.
	/// </summary>
	public static Dictionary<short, JLimitRandomBoxInfo> dicLimRandomBoxes = new Dictionary<short, JLimitRandomBoxInfo>();

	/// <summary>
	/// Never reset here, so any later page starts on the step last passed to OpenPopup.
	/// </summary>
	static byte openStep = 0;

	public RectTransform rtChargeList;
	public GameObject objChargePanel;
	public GameObject objBenefitPanel;

	Text textVIP;
	Text textVIPPoint;
	Text textStep;
	Text textBenefit;
	Text textProduct;
	GameObject objBtnProduct;

	byte curStep;
	/// <summary>
	/// Zero until ChangeInfo(byte) sets it; any higher value is added to the benefit text of every
	/// step shown.
	/// </summary>
	byte piggyBankBuyCnt;

	public static void OpenPopup(byte step)
	{
		openStep = step;
		FenviDex.JNetClient.Obj.LimitRandomBoxList(step);
	}

	protected override void Awake()
	{
		obj = this;
		base.Awake();

		Smart.BeginSearch(this);
		Smart.IN("Board");
		textVIP = Smart.CHILD<Text>("VIP");
		textVIPPoint = Smart.CHILD<Text>("VIPPoint");
		textStep = Smart.CHILD<Text>("Benefit/Step");
		textBenefit = Smart.CHILD<Text>("Benefit/Desc");
		textProduct = Smart.CHILD<Text>("Benefit/Product");
		objBtnProduct = Smart.CHILD("Benefit/BtnProduct").gameObject;
		Smart.OUT();
		curStep = openStep;
	}

	protected override void Start()
	{
		base.Start();
		RefreshVIPInfo();
		RefreshChargeInfo();
		_show_step(curStep);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this)
			obj = null;
	}

	public void RefreshVIPInfo()
	{
		textVIP.text = "VIP " + Info.jAccountInfo.m_byVIPStep.ToString();
		textVIPPoint.text = Info.jAccountInfo.GetCurAmount(EMoneyType.eVIPPoint).ToString();
		// Only the benefit view depends on VIP data; step 0 needs no redraw.
		if (curStep > 0)
			_show_step(curStep);
	}

	/// <summary>Lists the charge products.</summary>
	public void RefreshChargeInfo()
	{
		if (rtChargeList == null)
			return;
		for (int i = 0; i < rtChargeList.childCount; i++)
			Destroy(rtChargeList.GetChild(i).gameObject);

		float y = 0f;
		int n = 0;
		// Charge product keys come first, then the IDs of consume products on sale; each ID gets
		// one ShopChargeElt row.
		List<string> ids = new List<string>(Info.Charge.m_dicChargeInfo.Keys);
		foreach (JDictConsumeProductInfo box in Info.Charge.m_dicConsumeInfo.Values)
			if (box.m_bIsSell)
				ids.Add(box.m_strProductID);
		foreach (string id in ids)
		{
			GameObject go = Instantiate(UIContainer.single.Get("ShopChargeElt")) as GameObject;
			go.name = "Elt" + (n++).ToString("00");
			RectTransform rt = (RectTransform)go.transform;
			rt.SetParent(rtChargeList);
			UtilSys.JUtil.InitTransform(rt);
			rt.anchorMin = rt.anchorMax = new Vector2(0.5f, 1f);
			// Rows stack downward with a gap of 4: at height 80 the first centre is -40 and y
			// becomes -84, the second centre is -124 and y becomes -168, giving a content height
			// of 168.
			rt.anchoredPosition = new Vector2(0f, y - rt.rect.height * 0.5f);
			y -= rt.rect.height + 4f;
			go.GetComponent<ShopChargeElt>().SetInfo(id);
		}
		rtChargeList.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -y);
	}

	/// <summary>After a VIP step up, the page turns to the new step.</summary>
	public void ChangeInfo()
	{
		_show_step(Info.jAccountInfo.m_byVIPStep);
	}

	/// <summary>The piggy bank was bought piggyCnt times; the benefit view notes it.</summary>
	public void ChangeInfo(byte piggyCnt)
	{
		piggyBankBuyCnt = piggyCnt;
		_show_step(curStep);
	}

	void _show_step(byte step)
	{
		// The step is clamped to 0 through the highest VIP level, so "next" on the last step stays
		// on it.
		curStep = (byte)Mathf.Clamp(step, 0, Info.VIP.GetMaxVIPLevel());
		if (objChargePanel) objChargePanel.SetActive(curStep == 0);
		if (objBenefitPanel) objBenefitPanel.SetActive(curStep > 0);
		if (curStep == 0)
			return;

		JDictVIPInfo info = Info.VIP.GetVIPInfo(curStep);
		textStep.text = "VIP " + curStep.ToString();
		if (info == null)
		{
			textBenefit.text = string.Empty;
			textProduct.text = string.Empty;
			objBtnProduct.SetActive(false);
			return;
		}

		string desc = string.Empty;
		if (info.m_nFreeSweep > 0) desc += "FreeSweep " + info.m_nFreeSweep + "\n";
		foreach (var kv in info.m_dictBuyCnt)
			desc += ((ERefreshBuyType)kv.Key).ToString() + " " + kv.Value + "\n";
		if (piggyBankBuyCnt > 0)
			desc += piggyBankBuyCnt.ToString();
		textBenefit.text = desc.TrimEnd('\n');

		string product = string.Empty;
		foreach (JRewardInfo reward in info.m_jLimitProductInfo.m_listItem)
		{
			if (product.Length > 0) product += "\n";
			product += MoneyInfo.GetTypeName(reward.m_eMoneyType, reward.m_sRewardID) + " x " + reward.m_nRewardValue.ToString();
		}
		textProduct.text = product;
		// The buy button is hidden once the product of this step is bought.
		objBtnProduct.SetActive(!Info.AlreadyVIPProductBuy(curStep));
	}

	void _ask_product()
	{
		// A step above the account's level leads to the road-to-VIP message instead of the
		// purchase.
		if (Info.jAccountInfo.m_byVIPStep < curStep)
		{
			PageMgr.AddRoadToVIP("UI1093", curStep);
			return;
		}
		JDictVIPInfo info = Info.VIP.GetVIPInfo(curStep);
		if (info == null || Info.AlreadyVIPProductBuy(curStep))
			return;

		PageMsgBox msg_box = PageMgr.AddMsgBox();
		msg_box.SetTitle("UI0116");
		msg_box.SetText(textProduct.text);
		// The confirmation carries the step, so it buys the step shown when it was asked, even if
		// the page has moved on.
		msg_box.SetBtnYes("UI0003", "finish_buy_confirm,vip_product," + curStep);
		msg_box.SetBtnNo("UI0118");
	}

	public void FinishBuyVIPProduct(int step)
	{
		JDictVIPInfo info = Info.VIP.GetVIPInfo((byte)step);
		// With no table entry for the step the cubic check is skipped and the request is still
		// sent.
		if (info != null && Info.jAccountInfo.m_nCubic < info.m_jLimitProductInfo.m_nOriginalCubic)
		{
			PageMgr.AddNotEnoughCubic();
			return;
		}
		FenviDex.JNetClient.Obj.VIPProductBuy_REQ((byte)step);
	}

	public override void ExcuteCommand(string cmd)
	{
		switch (cmd)
		{
			// curStep - 1 is an int, so from step 0 Max keeps 0 instead of wrapping to 255.
			case "prev":		_show_step((byte)Mathf.Max(0, curStep - 1)); return;
			case "next":		_show_step((byte)(curStep + 1)); return;
			case "charge":		_show_step(0); return;
			case "buy_product":	_ask_product(); return;
		}
		base.ExcuteCommand(cmd);
	}
}
