using UnityEngine;
using UnityEngine.UI;
using JClass;

/// <summary>
/// One card of the mine robbery history (PageGatherRobHistory, "GatherRobHistoryElt" view): who
/// robbed or defended, the result and the points, when it was. A won defence with a candle not
/// yet taken shows the candle button (MineRobCandleGet_REQ); a fight with a replay shows the
/// replay button (MineRobReplayGet_REQ). A null history leaves an empty card.
/// </summary>
public class GatherRobHistoryElt : MonoBehaviour
{
	DynamicSlot slot;
	Text textNick;
	Text textPoint;
	Text textTime;
	GameObject objWin;
	GameObject objLose;
	Button btnCandle;
	Button btnReplay;

	JMineRobHistory history;

	void Awake()
	{
		Smart.BeginSearch(this);
		slot = Smart.CHILD<DynamicSlot>("Slot");
		textNick = Smart.CHILD<Text>("Nick");
		textPoint = Smart.CHILD<Text>("Point");
		textTime = Smart.CHILD<Text>("Time");
		objWin = Smart.CHILD<Transform>("Win").gameObject;
		objLose = Smart.CHILD<Transform>("Lose").gameObject;
		btnCandle = Smart.CHILD<Button>("BtnCandle");
		btnReplay = Smart.CHILD<Button>("BtnReplay");

		btnCandle.onClick.AddListener(OnClickCandle);
		btnReplay.onClick.AddListener(OnClickReplay);
	}

	public void SetHistory(JMineRobHistory info)
	{
		history = info;
		Info.SetEnableElt(info != null, transform);
		if (info == null)
			return;

		slot.SetUnitIcon(info.m_sUnitID);
		slot.SetBtnEnable(false);
		textNick.text = info.m_strNick;
		textPoint.text = info.m_nGetPoint.ToString();
		textTime.text = Info.GetLastRobHourStr((short)info.m_nLastRegTime);
		objWin.SetActive(info.m_bWin);
		objLose.SetActive(!info.m_bWin);

		btnCandle.gameObject.SetActive(info.m_bWin && !info.m_bIsGetCandle);
		btnReplay.gameObject.SetActive(info.m_bIsReplay);
	}

	public void RecvCandle()
	{
		if (history != null)
			history.m_bIsGetCandle = true;
		btnCandle.gameObject.SetActive(false);
	}

	public bool IsActiveCandleBtn()
	{
		return btnCandle.gameObject.activeSelf;
	}

	void OnClickCandle()
	{
		if (history == null || history.m_bIsGetCandle)
			return;
		FenviDex.JNetClient.Obj.MineRobCandleGet_REQ(history.m_nUID);
	}

	void OnClickReplay()
	{
		if (history == null || !history.m_bIsReplay)
			return;
		FenviDex.JNetClient.Obj.MineRobReplayGet_REQ(history.m_nUID);
	}
}
