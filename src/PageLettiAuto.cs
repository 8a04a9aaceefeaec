using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "PopupLettiAuto": picks how many Letti arena runs the auto battle plays (the entries left plus
/// the ones that can still be bought). "start" asks first ("confirm_letti_auto_start"), then the
/// auto battle takes over (PopupAutoBattle).
/// </summary>
public class PageLettiAuto : PageTiny
{
	public static PageLettiAuto obj;

	public Text txtCount;
	public GaugeScrollBar scScrollbar;

	protected override void Awake()
	{
		obj = this;
		base.Awake();
		Info.autoBattleInfo.Init();
	}

	protected override void Start()
	{
		base.Start();

		scScrollbar.callbackValueChange = OnCountValueChange;
		int maxValue = Mathf.Max(1, PageLettiArena.remainPlay + Mathf.Max(0, Info.Statics.m_byLettiArenaMaxBuyEnterCount - PageLettiArena.buyPlayCount));
		scScrollbar.SetScrollMaxValue(maxValue, 1);
		scScrollbar.OnValueChanged((float)(Mathf.Max(1, (int)PageLettiArena.remainPlay) - 1) / Mathf.Max(1, maxValue - 1));
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this)
			obj = null;
	}

	void OnCountValueChange(float val)
	{
		txtCount.text = STR.Get("UI1830", "<size=35>" + scScrollbar.GetScrollValue() + "</size>");
	}

	public void LettiArenaAutoStart()
	{
		Info.autoBattleInfo.Init();
		Info.autoBattleInfo.m_bAuto = true;
		Info.autoBattleInfo.m_nCount = scScrollbar.GetScrollValue();
		Info.autoBattleInfo.m_eType = JClass.EContentType.eLettiArena;

		PageMgr.Add("PopupAutoBattle");
		PageMgr.RemoveTop(this);
	}

	public override void ExcuteCommand(string cmd)
	{
		if (cmd == "start")
		{
			ExcuteCommand("+MsgBox,Title:UI0116,Text:UI0410,BtnYes:UI0003/confirm_letti_auto_start,BtnNo:UI0118");
			return;
		}
		base.ExcuteCommand(cmd);
	}
}
