/*
 * Builds the Letti arena line-up from the account's units and sends the arena start. Awake
 * collects the line-up slots and the count text. Start selects the arena party and draws the
 * inventory and the line-up. Each tap goes through ChangeParty, which edits the seats in
 * Info.partyList, saves them to player prefs and redraws both views. "start" checks the unit
 * count, then opens a confirm box. ConfirmStartBattle sends the request.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using JClass;

/// <summary>
/// "PopupSetPartyLettiArena": the Letti arena line-up, up to fifteen of the player's units that
/// fight one after another ("Board/PartyInfo/PartySlot0".."14"), picked from the inventory
/// (uiInven). The start button ("start") asks first ("confirm_letti_start") and then sends the
/// arena start (ConfirmStartBattle); the auto battle sends it itself.
/// </summary>
public class PageSetPartyLettiArena : PageSetPartyCommon
{
	/// <summary>
	/// Upper bound for the slot search in Awake; the search stops earlier at the first missing
	/// "PartySlotN" child.
	/// </summary>
	const int MAX_PARTY_SLOT = 15;

	public static PageSetPartyLettiArena obj;

	public SetPartyInven uiInven;

	List<DynamicSlot> listPartySlot = new List<DynamicSlot>();
	Text textCount;

	protected override void Awake()
	{
		obj = this;
		base.Awake();
		m_basePartyType = PartyType.LettiArena;

		Transform trParty = Any.CHILD(transform, "Board/PartyInfo");
		for (int i = 0; i < MAX_PARTY_SLOT; i++)
		{
			Transform tr = trParty.FindChild("PartySlot" + i);
			// A missing child ends the search, so listPartySlot holds only the slots that exist,
			// in name order.
			if (tr == null)
				break;
			listPartySlot.Add(tr.GetComponent<DynamicSlot>());
		}
		textCount = Any.CHILD<Text>(transform, "Board/PartyInfo/Count");
	}

	protected override void Start()
	{
		base.Start();
		// Done before the inventory and line-up are drawn, since the party-list calls below name
		// no party type.
		Info.partyList.SetCurPartyType(PartyType.LettiArena);
		SetInvenSlot(true);
		_refresh_party_slot();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this)
			obj = null;
	}

	public override void SetInvenSlot(bool scrollBarPos = false)
	{
		base.SetInvenSlot(scrollBarPos);
		List<JUnitInfo> list = new List<JUnitInfo>(Info.jAccountInfo.m_dictUnit.Values);
		// Highest level first; each unit's level is worked out from its experience through
		// Info.Unit.GetUnitLv.
		list.Sort((x, y) => Info.Unit.GetUnitLv(y.m_nUnitExp).CompareTo(Info.Unit.GetUnitLv(x.m_nUnitExp)));
		uiInven.SetList(PartyType.LettiArena, list, slotPrefabName, GetCurSlotType());
		if (scrollBarPos && uiInven.listInvenSlot.Count > 0)
			uiInven.ResetScrollGroup();
		_refresh_inven_mark();
	}

	public void ChangeParty(long unitUID, ESetType eType)
	{
		if (unitUID == -1)
			return;

		// The list keeps one entry per seat, with -1 for an empty seat, so IndexOf finds the seat
		// to clear or fill.
		List<long> party = Info.partyList.GetPartyAsList(true);
		int idx = party.IndexOf(unitUID);
		if (idx != -1)
			Info.partyList.Set(idx, -1);
		else if (eType == ESetType.eInven)
		{
			int empty = party.IndexOf(-1);
			// All seats taken: nothing is saved or redrawn, and the unit stays out.
			if (empty == -1)
				return;
			Info.partyList.Set(empty, unitUID);
		}

		// Reached after a removal, an inventory add, or a tap of some other set type on a unit not
		// in the party; each change is stored at once.
		Info.partyList.SaveToPlayerPrefs();
		_refresh_party_slot();
		_refresh_inven_mark();
	}

	void _refresh_party_slot()
	{
		List<long> party = Info.partyList.GetPartyAsList(true);
		for (int i = 0; i < listPartySlot.Count; i++)
		{
			DynamicSlot slot = listPartySlot[i];
			slot.Init();
			slot.slotType = GetCurListSlotType();
			// Each slot is cleared by Init first, so seats holding -1, or past the end of the
			// list, stay empty.
			if (i < party.Count && party[i] != -1)
				slot.SetUnitInfo(Info.GetUnitInfo(party[i]));
		}
		if (textCount)
			textCount.text = STR.Get("UI0209", Info.partyList.GetPartyCount().ToString(), Info.partyList.GetCurPartyMaxCount().ToString());
	}

	void _refresh_inven_mark()
	{
		foreach (DynamicSlot slot in uiInven.listInvenSlot)
			slot.isSelect = Info.partyList.IsExist(slot.slotUID);
	}

	public void ConfirmStartBattle()
	{
		FenviDex.JNetClient.Obj.LettiArena_Start_REQ();
	}

	public override void ExcuteCommand(string cmd)
	{
		if (cmd == "start")
		{
			// The battle places a unit on each of the field's JUnit.MAX_UNIT_COUNT start points (World._start_team).
			if (Info.partyList.GetPartyCount() < JUnit.MAX_UNIT_COUNT)
			{
				PageMsgBox msg_box = PageMgr.AddMsgBox();
				msg_box.SetTitle("UI0116");
				msg_box.SetConfirm(STR.Get("UI1347", JUnit.MAX_UNIT_COUNT.ToString()));
				return;
			}
			// The "UI0003" button of this box issues "confirm_letti_start"; the request itself
			// goes out only from ConfirmStartBattle.
			ExcuteCommand("+MsgBox,Title:UI0116,Text:UI0410,BtnYes:UI0003/confirm_letti_start,BtnNo:UI0118");
			return;
		}
		base.ExcuteCommand(cmd);
	}
}
