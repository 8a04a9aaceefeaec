/*
 * Shows one of three growth-pack products and lets the player buy it. Init loads the charge info
 * for a product id, then SetList builds a scrolled list of cubic rewards from a fixed quest chosen
 * per pack, and then the title, price and description texts are filled. SetList must run before
 * the first description line is built, because it sums total_cubic, which that line shows.
 * ChargePack checks ownership and the account level against each pack's limits before
 * ChargePackStart sends the purchase request; guests get a message box instead. The static obj
 * points at the enabled instance and is cleared only by that same instance when it is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UtilSys;
using JDict;
using JClass;
using LitJson;
using FenviDex;
using ContainerSys;

public class PageEventGrowthPack : PageTiny
{
    // Charge product types (JDictChargeInfo.m_byProductType) bought through a page of their own:
    // a special product confirmed first, and a growth pack shown on this page. 0 is an ordinary
    // cubic charge.
    public enum EventGrowthProductType : byte
    {
        GP_SPECIAL = 1,
        GP_EVENT = 2,
    }

    public const string GROWTH_PACK = "ChargeCubic_7";
    public const string GROWTH_PACK2 = "ChargeCubic_8";
    public const string GROWTH_PACK3 = "ChargeCubic_9";

    public static PageEventGrowthPack obj = null;
	public ScrollRect scrollRect;
	public GameObject objRewardElt;
	public RectTransform rtScrollRect;
	public Image imageBG;
	public Text textTitle;
	public Text[] textDesc = new Text[2];

	private GameObject objBtnRegulation;
	private GameObject objTextWarning;
	/// <summary>
	/// Running sum filled by SetList: the pack's own pay cubic plus the first reward value of every
	/// quest step.
	/// </summary>
	private int total_cubic = 0;

	JDict.JDictChargeInfo jChargeInfo = new JDict.JDictChargeInfo();
	void OnEnable() { obj = this; }
	protected override void OnDestroy() 
	{
		base.OnDestroy();
		if(obj == this) { obj = null; }
	}
    
	/// <summary>
	/// Maps step 1, 2 or 3 to the three pack ids; any other step does nothing, so the page stays
	/// unfilled.
	/// </summary>
	public void Init(int step)
	{
		switch(step)
		{
		case 1:
			Init(GROWTH_PACK);
			break;
		case 2:
			Init(GROWTH_PACK2);
			break;
		case 3:
			Init(GROWTH_PACK3);
			break;
		}
	}

	public void Init(string productID)
	{
		// Fills jChargeInfo by ref. The branches below compare jChargeInfo.m_strProductID rather
		// than the argument, so they follow whatever the lookup wrote.
		Info.Charge.GetProductInfo(productID, ref jChargeInfo);
		SetList();
		
		// These are the original price and the sale price shown side by side; for one market type
		// both strings switch to another label and use the USD price field.
		string org_cash = STR.Get("UI1776") + "200,000";
		string sale_cash = STR.Get("UI1776") + Info.MoneyToString(jChargeInfo.m_fCash);
		
		if(BundleHelper.GetMarketType() == (byte)EMarketType.eNHN_TW)
		{
			org_cash = STR.Get("UI1777") + "200";
			sale_cash = STR.Get("UI1777") + jChargeInfo.m_fCash_USD.ToString();
		}
		
		textDesc[0].text = STR.Get("UI1008", total_cubic.ToString(), org_cash, sale_cash);
		
		// Each pack shows its own level limit in the second description line. The second and third
		// packs also swap the background sprite, while the first keeps the prefab's.
		if(jChargeInfo.m_strProductID==GROWTH_PACK)
		{	
			textDesc[1].text = STR.Get("UI1003", Info.Statics.m_sChargeGrowthPackLv.ToString());
		}
		else if(jChargeInfo.m_strProductID == GROWTH_PACK2)
		{
			textDesc[1].text = STR.Get("UI1003", Info.Statics.m_sChargeGrowthPack2Lv_Max.ToString());
			imageBG.sprite = TexContainer.single.GetSprite("Shopmaster_F");
		}
		else if(jChargeInfo.m_strProductID == GROWTH_PACK3)
		{
			textDesc[1].text = STR.Get("UI1003", Info.Statics.m_sChargeGrowthPack3Lv_Max.ToString());	
			imageBG.sprite = TexContainer.single.GetSprite("Eponin_F");
		}
		
		textTitle.text = jChargeInfo.m_strName;
		// Opening any one pack clears the level-up page's flags for all three packs, not only for
		// the pack shown.
		PageLevelUp.showGrowthPack = false;
		PageLevelUp.showGrowthPack2 = false;
		PageLevelUp.showGrowthPack3 = false;
		// The regulation button and the warning text are found by path under Board and hidden on
		// every Init.
		Smart.BeginSearch(this);
		objBtnRegulation = Smart.CHILD("Board/BtnRegulation").gameObject;
		objTextWarning = Smart.CHILD("Board/Warning").gameObject;
		objBtnRegulation.SetActive(false);
		objTextWarning.SetActive(false);
	}
	/// <summary>
	/// Row 0 is an empty placeholder step that stands for the purchase itself and shows
	/// m_nPayCubic; each later row is one quest step showing its goal value and reward. Rows are
	/// top-anchored and stacked down from y = -5 by the row height; e.g. with height 100 the last
	/// of three rows sits at -205 with its bottom at -305, so the content is sized to 310. The
	/// template objRewardElt is hidden afterwards, not destroyed.
	/// </summary>
	void SetList()
	{
		JDictQuestInfo jDictQuestInfo = null;
		if(jChargeInfo.m_strProductID == GROWTH_PACK)
		{
			jDictQuestInfo = Info.Quest.GetQuestInfo(30);
		}
		else if(jChargeInfo.m_strProductID == GROWTH_PACK2)
		{
			jDictQuestInfo = Info.Quest.GetQuestInfo(35);
		}
		else if(jChargeInfo.m_strProductID == GROWTH_PACK3)
		{
			jDictQuestInfo = Info.Quest.GetQuestInfo(45);
		}

		List<JDictQuestStepInfo> listJDictGrowthPackInfo = new List<JDictQuestStepInfo>();
		listJDictGrowthPackInfo.Add(new JDictQuestStepInfo());
		// Rows follow the dictionary's enumeration order of steps.
		foreach(KeyValuePair<byte, JDictQuestStepInfo> kv in jDictQuestInfo.m_dictStep)
		{
			listJDictGrowthPackInfo.Add(kv.Value);
		}
		
		float anchoredPositionY = 0f;
		for(int i=0; i<listJDictGrowthPackInfo.Count; i++)
		{
			GameObject objElt = (GameObject)Instantiate(objRewardElt);
	        objElt.name = "Elt" + i.ToString();
	        RectTransform rtElt = (RectTransform)objElt.transform;
	        rtElt.SetParent(rtScrollRect);
	        JUtil.InitTransform(rtElt);
			Transform t = rtElt.FindChild("Desc");
			if(t)
			{
				Text textInfo = t.GetComponent<Text>();
				if(textInfo)
				{
					string str = (i == 0) ? STR.Get("UI1005") : STR.Get("UI1006", listJDictGrowthPackInfo[i].m_nGoalValue1.ToString());
					textInfo.text = str;
				}
			}
			t = rtElt.FindChild("Reward");
			if(t)
			{
				Text textReward = t.GetComponent<Text>();
				if(textReward)
				{
					// Only the first entry of a step's reward list is shown and added to
					// total_cubic.
					int cubic = (i == 0) ? jChargeInfo.m_nPayCubic : listJDictGrowthPackInfo[i].m_listRewardInfo[0].m_nRewardValue;
					textReward.text = cubic.ToString();
					total_cubic += cubic;
				}
			}
            float y = -5f + i * rtElt.rect.height * -1f;
			rtElt.anchorMin = new Vector2(0.5f, 1f);
			rtElt.anchorMax = new Vector2(0.5f, 1f);
			rtElt.pivot = new Vector2(0.5f, 1f);
			rtElt.anchoredPosition = new Vector2(0f, y);
			anchoredPositionY = rtElt.anchoredPosition.y - rtElt.rect.height;
		}
		rtScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -anchoredPositionY + 5f);
		// Resets the scroll to the top after the content was resized.
		scrollRect.verticalNormalizedPosition = 1f;
		objRewardElt.SetActive(false);		
	}

	/// <summary>
	/// Already-bought is checked before level, so an owner whose level is out of range still sees
	/// the bought message. Pack 1 has only an upper level limit; packs 2 and 3 need the level
	/// within min..max inclusive.
	/// </summary>
	public void ChargePack()
	{
		bool bCheckLevel = false;
		bool bBuy = false;
		if(jChargeInfo.m_strProductID == GROWTH_PACK)
		{
			if(Info.accountLv > Info.Statics.m_sChargeGrowthPackLv)
			{
				bCheckLevel = true;
			}
			bBuy = Info.jAccountInfo.m_bChargeGrowthPack;
		}
		else if(jChargeInfo.m_strProductID == GROWTH_PACK2)
		{
			if(Info.accountLv < Info.Statics.m_sChargeGrowthPack2Lv_Min || Info.accountLv > Info.Statics.m_sChargeGrowthPack2Lv_Max)
			{
				bCheckLevel = true;
			}
			bBuy = Info.jAccountInfo.m_bChargeGrowthPack2;
		}
		else if(jChargeInfo.m_strProductID == GROWTH_PACK3)
		{
			if(Info.accountLv < Info.Statics.m_sChargeGrowthPack3Lv_Min || Info.accountLv > Info.Statics.m_sChargeGrowthPack3Lv_Max)
			{
				bCheckLevel = true;
			}
			bBuy = Info.jAccountInfo.m_bChargeGrowthPack3;
		}
		if (bBuy)
		{
			PageMgr.AddSystemMessage("UI1267");
			return;
		}
		if (bCheckLevel)
		{
			PageMgr.AddSystemMessage("UI0735");
			return;
		}
		if (Info.eLoginType == ELoginType.eGuest)
		{
			PageMsgBox pb = PageMgr.AddMsgBox();
			pb.SetTitle("UI0000");
			pb.SetText("UI1237");
			// The yes and no buttons carry command strings instead of calling ChargePackStart
			// directly.
			pb.SetBtnYes("UI1238", "guest_charge_growth_pack");
			pb.SetBtnNo("UI0916", "guest_connect_other_account");
			pb.SetBtnX(null);
		}
		else
		{
			ChargePackStart();
		}
	}
	/// <summary>
	/// The waiting popup has its time limit turned off, so it does not close on a timer while the
	/// start request for the loaded product id is sent.
	/// </summary>
	public void ChargePackStart()
	{
		PageWaiting pw = PageMgr.Add("PopupWaiting") as PageWaiting;
		pw.use_time_limit = false;
		pw.timeout_cmd = "nothing";
        JNetClient.Obj.ChargeGrowthPackStart_REQ(jChargeInfo.m_strProductID);
	}
    
	/// <summary>
	/// Opens a web view popup on a fixed policy page.
	/// </summary>
	public void ViewRegulation()
	{	
		PageWebView pb = PageMgr.Add("PopupWebView") as PageWebView;
		pb.ShowWebView("UI0856", "http://api-service.example/drgm/v1/refund-policy-agreement.html");
	}
}
