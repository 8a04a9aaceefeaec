/*
 * Picks the account's active spirits and sends the choice. Awake copies the account's active
 * spirit IDs into listActive, a working list. ChangeParty toggles entries in that list, and the
 * account is left alone until "start" sends it. The line-up slots show the list in order, and
 * inventory marks follow membership.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using JClass;

/// <summary>
/// "PopupSetPartySpirit": chooses the active spirits (up to four, "Board/PartyInfo/PartySlot0"..)
/// from the player's spirits (uiInven). "start" sends the choice (SpiritActiveSetting_REQ); the
/// answer replaces the account's active spirits and closes the popup.
/// </summary>
public class PageSetPartySpirit : PageSetPartyCommon
{
	public static PageSetPartySpirit obj;

	public SetPartyInven uiInven;

	List<DynamicSlot> listPartySlot = new List<DynamicSlot>();
	/// <summary>
	/// Working copy of the active spirit UIDs, in the order they were picked; it has no empty
	/// markers.
	/// </summary>
	List<long> listActive = new List<long>();

	protected override void Awake()
	{
		obj = this;
		base.Awake();
		m_basePartyType = PartyType.Spirit;

		Transform trParty = Any.CHILD(transform, "Board/PartyInfo");
		// No fixed bound: slots are collected until the first missing "PartySlotN" child.
		for (int i = 0; ; i++)
		{
			Transform tr = trParty.FindChild("PartySlot" + i);
			if (tr == null)
				break;
			listPartySlot.Add(tr.GetComponent<DynamicSlot>());
		}

		listActive.AddRange(Info.jAccountInfo.m_dictSpiritActive.Keys);
	}

	protected override void Start()
	{
		base.Start();
		SetInvenSlot(true);
		_refresh_party_slot();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this)
			obj = null;
	}

	/// <summary>
	/// Read from the party list on every call, so the cap follows that list's current value.
	/// </summary>
	int maxCount { get { return Info.partyList.GetPartyMaxCount(PartyType.Spirit); } }

	public void SetPartyType(PartyType type)
	{
		// Only changes m_basePartyType; the lists are not redrawn here.
		m_basePartyType = type;
	}

	public override void SetInvenSlot(bool scrollBarPos = false)
	{
		base.SetInvenSlot(scrollBarPos);
		List<JSpiritInfo> list = new List<JSpiritInfo>(Info.jAccountInfo.m_dictSpirit.Values);
		// Highest spirit grade first.
		list.Sort((x, y) => ((byte)y.m_bySpiritGrade).CompareTo((byte)x.m_bySpiritGrade));
		uiInven.SetSpiritList(PartyType.Spirit, list, slotPrefabName, GetCurSlotType());
		if (scrollBarPos && uiInven.listInvenSlot.Count > 0)
			uiInven.ResetScrollGroup();
		_refresh_inven_mark();
	}

	public void ChangeParty(long spiritUID, ESetType eType)
	{
		if (spiritUID == -1)
			return;

		// A picked spirit is removed from any source; a new one is added only from the inventory,
		// and only while the list is below maxCount.
		if (listActive.Contains(spiritUID))
			listActive.Remove(spiritUID);
		else if (eType == ESetType.eInven && listActive.Count < maxCount)
			listActive.Add(spiritUID);

		_refresh_party_slot();
		_refresh_inven_mark();
	}

	void _refresh_party_slot()
	{
		for (int i = 0; i < listPartySlot.Count; i++)
		{
			DynamicSlot slot = listPartySlot[i];
			slot.Init();
			slot.slotType = GetCurListSlotType();
			// Slots fill from the front; slots past listActive's count stay cleared.
			if (i < listActive.Count)
				slot.SetSpiritUID(listActive[i]);
		}
	}

	void _refresh_inven_mark()
	{
		foreach (DynamicSlot slot in uiInven.listInvenSlot)
			slot.isSelect = listActive.Contains(slot.slotUID);
	}

	public override void ExcuteCommand(string cmd)
	{
		if (cmd == "start")
		{
			// The request gets its own list, so later toggles do not change what was handed to it.
			FenviDex.JNetClient.Obj.SpiritActiveSetting_REQ(new List<long>(listActive));
			return;
		}
		base.ExcuteCommand(cmd);
	}
}
