using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "PopupHeltantDefAuto": picks how many Heltant defence attacks the auto battle plays (up to the attacks left;
/// more are bought during the run). "start" asks first ("confirm_heltant_def_auto_start"), then the
/// auto battle takes over (PopupAutoBattle).
/// </summary>
public class PageHeltantDefAuto : PageTiny
{
	public static PageHeltantDefAuto obj;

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
		int maxValue = Mathf.Max(1, (int)PageHeltantDefence.remainPlay);
		scScrollbar.SetScrollMaxValue(maxValue, 1);
		scScrollbar.OnValueChanged(1f);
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

	public void HeltantAutoStart()
	{
		Info.autoBattleInfo.Init();
		Info.autoBattleInfo.m_bAuto = true;
		Info.autoBattleInfo.m_nCount = scScrollbar.GetScrollValue();
		Info.autoBattleInfo.m_eType = JClass.EContentType.eHeltantDef;

		PageMgr.Add("PopupAutoBattle");
		PageMgr.RemoveTop(this);
	}

	public override void ExcuteCommand(string cmd)
	{
		if (cmd == "start")
		{
			ExcuteCommand("+MsgBox,Title:UI0116,Text:UI0410,BtnYes:UI0003/confirm_heltant_def_auto_start,BtnNo:UI0118");
			return;
		}
		base.ExcuteCommand(cmd);
	}
}
