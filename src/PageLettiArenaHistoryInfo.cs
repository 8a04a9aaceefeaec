using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using JClass;

/// <summary>
/// "PopupLettiArenaHistoryInfo": one past Letti arena run: the line-up it used ("Party/Slot0"..),
/// how many were left on each side, its score and date. "swap" asks
/// ("confirm_letti_swap_history_party") and then makes that line-up the current Letti party
/// (ConfirmSwapCurParty), with the player's own units of the same kinds.
/// </summary>
public class PageLettiArenaHistoryInfo : PageTiny
{
	public static PageLettiArenaHistoryInfo obj;

	List<DynamicSlot> listSlot = new List<DynamicSlot>();
	Text textScore;
	Text textRemain;
	Text textTime;

	JLettiHistory history;

	protected override void Awake()
	{
		obj = this;
		base.Awake();

		Transform trParty = Any.CHILD(transform, "Board/Party");
		for (int i = 0; ; i++)
		{
			Transform tr = trParty.FindChild("Slot" + i);
			if (tr == null)
				break;
			DynamicSlot slot = tr.GetComponent<DynamicSlot>();
			slot.SetBtnEnable(false);
			listSlot.Add(slot);
		}
		textScore = Any.CHILD<Text>(transform, "Board/Score");
		textRemain = Any.CHILD<Text>(transform, "Board/Remain");
		textTime = Any.CHILD<Text>(transform, "Board/Time");
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this)
			obj = null;
	}

	public void SetInfo(JLettiHistory info)
	{
		history = info;
		if (info == null)
			return;

		for (int i = 0; i < listSlot.Count; i++)
		{
			bool has = i < info.m_listPartyInfo.Count && info.m_listPartyInfo[i].valid;
			listSlot[i].gameObject.SetActive(has);
			if (has)
				listSlot[i].SetUnitCompactInfo(info.m_listPartyInfo[i]);
		}
		textScore.text = info.m_jScoreInfo.m_nTotalScore.ToString();
		textRemain.text = info.m_byRemainHero.ToString() + " : " + info.m_byRemainEnemy.ToString();
		textTime.text = Info.GetLastRobHourStr((short)info.m_nLastRegDate);
	}

	public void ConfirmSwapCurParty()
	{
		if (history == null)
			return;

		Info.partyList.SetCurPartyType(PartyType.LettiArena);
		Info.partyList.Clear();
		int idx = 0;
		foreach (JUnitCompact unit in history.m_listPartyInfo)
		{
			if (!unit.valid)
				continue;
			JUnitInfo own = Info.GetUnitInfoByID(unit.unitID);
			if (own == null)
				continue;
			Info.partyList.Set(idx++, own.m_nUnitUID);
		}
		Info.partyList.SaveToPlayerPrefs();
	}

	public override void ExcuteCommand(string cmd)
	{
		if (cmd == "swap")
		{
			ExcuteCommand("+MsgBox,Title:UI0116,Text:UI0410,BtnYes:UI0003/confirm_letti_swap_history_party,BtnNo:UI0118");
			return;
		}
		base.ExcuteCommand(cmd);
	}
}
