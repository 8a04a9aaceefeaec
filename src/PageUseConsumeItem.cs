/*
 * Lets the player spend a consume item to promote one equipment piece of a unit. SetItem draws a
 * horizontal row with one slot per account unit, shows the given unit's nine equipment slots, and
 * shows the item's icon, name and held amount. RefreshSelectedUnit and SelectEquipItem keep the
 * chosen unit UID and piece in fields. On "use", the page checks that a piece is chosen and the
 * item is held. It then looks up the equipment ID for the piece's index in the unit's equipment
 * table and sends the promotion request with it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using JClass;
using JDict;

/// <summary>
/// "PopupUseConsumeItem": uses an equipment promotion item on a unit. It lists the units
/// ("Units" row, ConsumeItemUnitList slots) and the chosen unit's equipment ("EquipSlot_0..8",
/// ConsumeItemEquipPromotion slots); a chosen piece is promoted with the item
/// (ConsumeItemEquipPromotionUp_REQ) after a confirmation ("use").
/// </summary>
public class PageUseConsumeItem : PageTiny
{
	/// <summary>
	/// Slot indices 0 to 8 are both the byte keys of the equipment dictionaries and the suffixes of
	/// the EquipSlot_ children.
	/// </summary>
	const int EQUIP_COUNT = 9;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy only while it still points at this instance, so a
	/// newer page is not wiped.
	/// </summary>
	public static PageUseConsumeItem obj;

	public RectTransform rtUnitList;

	List<DynamicSlot> listEquipSlot = new List<DynamicSlot>();
	DynamicSlot slotItem;
	Text textItemName;
	Text textItemAmount;

	/// <summary>
	/// Stays -1 until a unit is drawn; RefreshInfo compares against it to decide whether the slots
	/// need redrawing.
	/// </summary>
	long m_nUnitUID = -1;
	short m_sConsumeItemID = -1;
	/// <summary>
	/// Null means no piece is chosen, which _use reports with UI0045; every redraw of a unit clears
	/// it.
	/// </summary>
	JEquipmentInfo m_selEquip;

	protected override void Awake()
	{
		obj = this;
		base.Awake();

		Smart.BeginSearch(this);
		Smart.IN("Board");
		slotItem = Smart.CHILD<DynamicSlot>("Item/Slot");
		textItemName = Smart.CHILD<Text>("Item/Name");
		textItemAmount = Smart.CHILD<Text>("Item/Amount");
		for (int i = 0; i < EQUIP_COUNT; i++)
		{
			DynamicSlot slot = Smart.CHILD<DynamicSlot>("Equip/EquipSlot_" + i);
			slot.slotType = DynamicSlot.ESlotType.ConsumeItemEquipPromotion;
			listEquipSlot.Add(slot);
		}
		Smart.OUT();
		slotItem.SetBtnEnable(false);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this)
			obj = null;
	}

	public void SetItem(long nUnitUID, short sConsumeItemID)
	{
		m_sConsumeItemID = sConsumeItemID;
		_set_unit_list();
		// A null unit is ignored by RefreshSelectedUnit, so the previous unit and its slots stay.
		RefreshSelectedUnit(Info.GetUnitInfo(nUnitUID));
		// Once the unit was found, the UIDs match here, so RefreshInfo draws the slots a second
		// time.
		RefreshInfo(nUnitUID, sConsumeItemID);
	}

	void _set_unit_list()
	{
		if (rtUnitList == null)
			return;
		// Unity's Destroy takes effect at the end of the frame, so childCount does not shrink
		// during this loop.
		for (int i = 0; i < rtUnitList.childCount; i++)
			Destroy(rtUnitList.GetChild(i).gameObject);

		float x = 0f;
		int n = 0;
		foreach (JUnitInfo unit in Info.jAccountInfo.m_dictUnit.Values)
		{
			GameObject go = Instantiate(UIContainer.single.Get("DynamicSlot")) as GameObject;
			go.name = "Unit" + n++;
			RectTransform rt = (RectTransform)go.transform;
			rt.SetParent(rtUnitList);
			UtilSys.JUtil.InitTransform(rt);
			rt.anchorMin = rt.anchorMax = new Vector2(0f, 0.5f);
			// Slots are centred left to right with 4 units between them: at width 100 the first
			// centre is 50 and x becomes 104, the second centre is 154 and x becomes 208, which is
			// the row width.
			rt.anchoredPosition = new Vector2(x + rt.rect.width * 0.5f, 0f);
			x += rt.rect.width + 4f;

			DynamicSlot slot = go.GetComponent<DynamicSlot>();
			slot.slotType = DynamicSlot.ESlotType.ConsumeItemUnitList;
			slot.SetUnitInfo(unit);
		}
		rtUnitList.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, x);
	}

	public void RefreshSelectedUnit(JUnitInfo unit)
	{
		if (unit == null)
			return;
		m_nUnitUID = unit.m_nUnitUID;
		m_selEquip = null;

		// With no table for the unit, the slots show only the pieces it has equipped.
		Dictionary<byte, JDictEquipInfo> dictEquip = Info.Item.GetEquipInfo((short)unit.m_sUnitID);
		for (int i = 0; i < listEquipSlot.Count; i++)
		{
			DynamicSlot slot = listEquipSlot[i];
			slot.Init();
			slot.slotType = DynamicSlot.ESlotType.ConsumeItemEquipPromotion;
			JDictEquipInfo dict;
			// The table entry is drawn first and the owned piece over it, so an empty position
			// still shows its table piece.
			if (dictEquip != null && dictEquip.TryGetValue((byte)i, out dict))
				slot.SetEquipItemDict(dict);
			JEquipmentInfo equip;
			if (unit.m_dictEquipment.TryGetValue((byte)i, out equip))
				slot.SetEquipItemInfo(equip, unit.m_nUnitUID, false, true, false);
			// Changing unit always drops the highlight, matching m_selEquip set to null above.
			slot.isSelect = false;
		}
	}

	public void SelectEquipItem(JEquipmentInfo equip)
	{
		if (equip == null)
			return;
		m_selEquip = equip;
		for (int i = 0; i < listEquipSlot.Count; i++)
			listEquipSlot[i].isSelect = (i == (byte)equip.m_byIdx);
	}

	public void RefreshInfo(long nUnitUID, short sConsumeItemID)
	{
		m_sConsumeItemID = sConsumeItemID;
		int amount = Info.jAccountInfo.GetAmount(EMoneyType.eConsumeItem, sConsumeItemID);
		slotItem.SetConsumeItemID(sConsumeItemID, amount);
		textItemName.text = slotItem.GetItemName();
		textItemAmount.text = STR.Get("UI0035", amount.ToString());
		if (nUnitUID == m_nUnitUID)
			RefreshSelectedUnit(Info.GetUnitInfo(nUnitUID));
	}

	public void UpgradeEquipComplete(byte byIdx)
	{
		// Indices past the last slot play no effect.
		if (byIdx < listEquipSlot.Count)
			Any3D.AddGUIEffect(listEquipSlot[byIdx].transform, "UpgradeIcon", "Upgrade", 1f);
	}

	void _use()
	{
		if (m_selEquip == null)
		{
			PageMgr.AddSystemMessage("UI0045");
			return;
		}
		if (Info.jAccountInfo.GetAmount(EMoneyType.eConsumeItem, m_sConsumeItemID) <= 0)
		{
			PageMgr.AddSystemMessage("UI0126");
			return;
		}

		JUnitInfo unit = Info.GetUnitInfo(m_nUnitUID);
		if (unit == null)
			return;
		Dictionary<byte, JDictEquipInfo> dictEquip = Info.Item.GetEquipInfo((short)unit.m_sUnitID);
		JDictEquipInfo dict;
		// The request names the piece by its table equipment ID, so a piece with no table entry
		// sends nothing.
		if (dictEquip == null || !dictEquip.TryGetValue((byte)m_selEquip.m_byIdx, out dict))
			return;

		FenviDex.JNetClient.Obj.ConsumeItemEquipPromotionUp_REQ(m_nUnitUID, dict.m_sEquipID, m_sConsumeItemID);
	}

	public override void ExcuteCommand(string cmd)
	{
		if (cmd == "use")
		{
			_use();
			return;
		}
		// Commands other than "use" go to PageTiny.
		base.ExcuteCommand(cmd);
	}
}
