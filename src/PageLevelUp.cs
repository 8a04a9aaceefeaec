using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "PopupLevelUp": the account level-up notice. A level-up ACK sets showLevelUpPage and PageMgr
/// opens this page; it shows the level before and after (InitAccountLv records the level at
/// login). Opening it decides what PageMgr offers once it is closed: the growth packs whose level
/// range the account is in and has not bought yet, and, every fifth level, a period pack request.
/// </summary>
public class PageLevelUp : PageTiny
{
	public static PageLevelUp obj;

	public static bool showLevelUpPage = false;
	public static bool showGrowthPack = false;
	public static bool showGrowthPack2 = false;
	public static bool showGrowthPack3 = false;
	public static bool sendPeriodPack = false;

	static int prevAccountLv = 1;

	public static void InitAccountLv(int lv)
	{
		prevAccountLv = lv;
	}

	protected override void Awake()
	{
		obj = this;
		showLevelUpPage = false;
		base.Awake();

		int lv = Info.accountLv;
		Smart.BeginSearch(this);
		Smart.CHILD<Text>("Board/PrevLv").text = STR.Get("UI0135", prevAccountLv.ToString());
		Smart.CHILD<Text>("Board/CurLv").text = STR.Get("UI0135", lv.ToString());
		prevAccountLv = lv;

		var account = Info.jAccountInfo;
		var statics = Info.Statics;
		if (!account.m_bChargeGrowthPack && lv <= statics.m_sChargeGrowthPackLv)
			showGrowthPack = true;
		if (!account.m_bChargeGrowthPack2 && lv >= statics.m_sChargeGrowthPack2Lv_Min && lv <= statics.m_sChargeGrowthPack2Lv_Max)
			showGrowthPack2 = true;
		if (!account.m_bChargeGrowthPack3 && lv >= statics.m_sChargeGrowthPack3Lv_Min && lv <= statics.m_sChargeGrowthPack3Lv_Max)
			showGrowthPack3 = true;
		if (lv % 5 == 0)
			sendPeriodPack = true;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this)
			obj = null;
	}
}
