/*
 * Upgrades the equipment of the unit whose UID is in Info.curSelViewUnitUID. Awake caches nine
 * equip slots, four panels and the selection box, and Start opens the current tab and draws the
 * unit. The selected index m_bySelIdx is the key into two sources: the unit's m_dictEquipment,
 * which holds what it owns, and the per-unit table from Info.Item. _sel_equip and _sel_dict
 * therefore resolve the same piece from both. Button commands arrive as comma-separated strings,
 * and the server's answers come back through the Refresh methods, which redraw the whole unit and
 * may play an effect on a slot.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using JClass;
using JDict;
using FenviDex;

/// <summary>
/// "PopupItemUpgrade": the equipment of the unit on the unit page, one piece selected at a time,
/// with a panel per kind of upgrade (EUpgradeType: level, promotion, smelting, enchant). The
/// panels' buttons send the upgrade requests for the selected piece ("lvup_max", "lvup_all",
/// "promotion", "smelt_step", "smelt_grade", "enchant"); the answers refresh the slots and play
/// the upgrade effect on them. A promotion material can be looked up in the gain panel
/// (objPanelGainInfo).
/// </summary>
public class PageItemUpgrade : PageTiny
{
	public enum EUpgradeType
	{
		eLevelUp = 0,
		ePromotion,
		eSmelt,
		eEnchant,
	}

	/// <summary>
	/// Awake looks up one child EquipSlot_0 to EquipSlot_8 for each index, so this must match the
	/// board.
	/// </summary>
	const int EQUIP_COUNT = 9;

	public static PageItemUpgrade obj;

	public GameObject objPanelGainInfo;

	List<DynamicSlot> listEquipSlot = new List<DynamicSlot>();
	/// <summary>
	/// Panel i belongs to EUpgradeType value i; ChangeTab shows only that one.
	/// </summary>
	GameObject[] panels = new GameObject[4];
	DynamicSlot slotSelect;
	Text textName;
	Text textLevel;
	Text textSmelt;
	Text textEnchant;

	/// <summary>
	/// Defaults to 0, the first slot.
	/// </summary>
	byte m_bySelIdx;
	EUpgradeType m_eCurType = EUpgradeType.eLevelUp;

	/// <summary>
	/// Looked up again on every access, so it follows Info.curSelViewUnitUID; it is null when no
	/// such unit exists.
	/// </summary>
	JUnitInfo curUnit { get { return Info.GetUnitInfo(Info.curSelViewUnitUID); } }

	protected override void Awake()
	{
		// obj is assigned before base.Awake, so it is already set while base.Awake runs.
		obj = this;
		base.Awake();

		Smart.BeginSearch(this);
		Smart.IN("Board");
		for (int i = 0; i < EQUIP_COUNT; i++)
		{
			DynamicSlot slot = Smart.CHILD<DynamicSlot>("EquipSlot_" + i);
			slot.slotType = DynamicSlot.ESlotType.EquipItemUpgrade;
			listEquipSlot.Add(slot);
		}
		for (int i = 0; i < panels.Length; i++)
			panels[i] = Smart.CHILD("Panel" + i).gameObject;
		slotSelect = Smart.CHILD<DynamicSlot>("Select/Slot");
		textName = Smart.CHILD<Text>("Select/Name");
		textLevel = Smart.CHILD<Text>("Select/Level");
		textSmelt = Smart.CHILD<Text>("Select/Smelt");
		textEnchant = Smart.CHILD<Text>("Select/Enchant");
		Smart.OUT();

		// The selection box only displays and cannot be pressed.
		slotSelect.SetBtnEnable(false);
		if (objPanelGainInfo != null)
			objPanelGainInfo.SetActive(false);
	}

	protected override void Start()
	{
		base.Start();
		ChangeTab((int)m_eCurType);
		RefreshUnitInfo(Info.curSelViewUnitUID);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this)
			obj = null;
	}

	public void ChangeTab(int idx)
	{
		// The index is cast without a check; a value outside 0 to 3 hides all four panels. Every
		// tab change also closes the gain panel.
		m_eCurType = (EUpgradeType)idx;
		for (int i = 0; i < panels.Length; i++)
			panels[i].SetActive(i == idx);
		ReturnMatListSlot();
	}

	/// <summary>Selects the piece of equipment at equipIdx (a slot was pressed when bSelectSlot).</summary>
	public void ChangeEquipItem(bool bSelectSlot, byte equipIdx, JEquipmentInfo info)
	{
		m_bySelIdx = equipIdx;
		_refresh_select();
		// Only a pressed slot closes the gain panel; a selection made by code leaves it open.
		if (bSelectSlot)
			ReturnMatListSlot();
	}

	JEquipmentInfo _sel_equip()
	{
		JUnitInfo unit = curUnit;
		JEquipmentInfo equip = null;
		// Stays null when there is no unit or the slot holds no piece.
		if (unit != null)
			unit.m_dictEquipment.TryGetValue(m_bySelIdx, out equip);
		return equip;
	}

	JDictEquipInfo _sel_dict()
	{
		JUnitInfo unit = curUnit;
		if (unit == null)
			return null;
		// The table is found by the unit ID cast to short; the result is null when the unit or the
		// slot is missing from it.
		Dictionary<byte, JDictEquipInfo> dict = Info.Item.GetEquipInfo((short)unit.m_sUnitID);
		JDictEquipInfo info = null;
		if (dict != null)
			dict.TryGetValue(m_bySelIdx, out info);
		return info;
	}

	void _refresh_select()
	{
		JUnitInfo unit = curUnit;
		JDictEquipInfo dict = _sel_dict();
		JEquipmentInfo equip = _sel_equip();

		// The slot is cleared, then drawn from the table entry, and then from the owned piece if
		// there is one; an empty slot shows the table look with blank texts.
		slotSelect.Init();
		if (dict != null)
		{
			slotSelect.SetEquipItemDict(dict);
			textName.text = dict.m_strName;
		}
		if (equip != null && unit != null)
		{
			slotSelect.SetEquipItemInfo(equip, unit.m_nUnitUID, false, true, false);
			textLevel.text = STR.Get("UI0135", ((byte)equip.m_byLv).ToString());
			// Shown as grade-step, so grade 2 and step 3 give "2-3"; an enchant level of 5 shows
			// "+5".
			textSmelt.text = ((byte)equip.m_bySmeltingGrade).ToString() + "-" + ((byte)equip.m_bySmeltingStep).ToString();
			textEnchant.text = "+" + ((short)equip.m_sEnchantLevel).ToString();
		}
		else
		{
			textLevel.text = string.Empty;
			textSmelt.text = string.Empty;
			textEnchant.text = string.Empty;
		}

		// Only the slot at m_bySelIdx is marked.
		for (int i = 0; i < listEquipSlot.Count; i++)
			listEquipSlot[i].isSelect = (i == m_bySelIdx);
	}

	/// <summary>Redraws the slots of the unit nUnitUID when it is the one shown.</summary>
	public void RefreshUnitInfo(long nUnitUID)
	{
		JUnitInfo unit = curUnit;
		// Answers about a unit other than the one shown are ignored.
		if (unit == null || unit.m_nUnitUID != nUnitUID)
			return;

		Dictionary<byte, JDictEquipInfo> dict = Info.Item.GetEquipInfo((short)unit.m_sUnitID);
		for (int i = 0; i < listEquipSlot.Count; i++)
		{
			DynamicSlot slot = listEquipSlot[i];
			slot.Init();
			slot.slotType = DynamicSlot.ESlotType.EquipItemUpgrade;
			JDictEquipInfo info;
			// The table entry draws the base look, and an owned piece is drawn over it.
			if (dict != null && dict.TryGetValue((byte)i, out info))
				slot.SetEquipItemDict(info);
			JEquipmentInfo equip;
			if (unit.m_dictEquipment.TryGetValue((byte)i, out equip))
				slot.SetEquipItemInfo(equip, unit.m_nUnitUID, false, true, false);
		}
		// Ends with the selection box, so it shows the new values of the selected piece.
		_refresh_select();
	}

	public void RefreshItemLvUpInfo(byte byIdx, JEquipmentInfo info)
	{
		// Both overloads redraw the whole unit instead of one piece.
		RefreshUnitInfo(Info.curSelViewUnitUID);
	}

	public void RefreshItemLvUpInfo(Dictionary<byte, JEquipmentInfo> dictInfo)
	{
		RefreshUnitInfo(Info.curSelViewUnitUID);
	}

	public void RefreshSmeltInfo(byte byPos, JEquipmentInfo info, bool showEffect, bool gradeUp)
	{
		RefreshUnitInfo(Info.curSelViewUnitUID);
		if (showEffect)
			ShowEffect(byPos, gradeUp ? "UpgradeIcon" : "LvUpIcon", gradeUp ? "Upgrade" : "LvUp", 1f);
	}

	public void RefreshEnchantInfo(byte byIdx, JEquipmentInfo info)
	{
		RefreshUnitInfo(Info.curSelViewUnitUID);
		ShowEffect(byIdx, "LvUpIcon", "LvUp", 1f);
	}

	public void RefreshComposeResult()
	{
		_refresh_select();
	}

	/// <summary>A sweep brought materials: the gain panel and the selection are redrawn.</summary>
	public void RefreshGainSweep()
	{
		_refresh_select();
	}

	public void ShowEffect(byte byIdx, string eff, string sound, float volume)
	{
		// An index of 9 or more does nothing.
		if (byIdx < listEquipSlot.Count)
			Any3D.AddGUIEffect(listEquipSlot[byIdx].transform, eff, sound, volume);
	}

	public void ShowEffect(List<byte> listIdx, string eff, string sound, float volume)
	{
		for (int i = 0; i < listIdx.Count; i++)
			ShowEffect(listIdx[i], eff, sound, volume);
	}

	/// <summary>A material was composed for the promotion.</summary>
	public void ShowEffect(JItemInfo itemInfo)
	{
		// The effect plays on the selection box whatever item is passed.
		Any3D.AddGUIEffect(slotSelect.transform, "LvUpIcon", "LvUp", 1f);
	}

	// ------------------------------------------------------------------ materials

	public void ClickProgItem(int nTabIdx)
	{
		// A negative index leaves the current tab as it is.
		if (nTabIdx >= 0)
			ChangeTab(nTabIdx);
	}

	/// <summary>Shows where the material itemID (or its pieces) can be got.</summary>
	public void ClickMatItem(short itemID, bool bShowPiece)
	{
		// The material's ID is stored in Info before the popup opens.
		Info.curSelEvoMatItemID = itemID;
		if (objPanelGainInfo != null)
			objPanelGainInfo.SetActive(true);
		var page = (PageGainPlace)PageMgr.Add("PopupGainPlace");
		// The popup is told whether to list sources of the whole item or of its pieces.
		page.SetGainInfo(itemID, (byte)(bShowPiece ? ERandomBoxRewardType.eItemPiece : ERandomBoxRewardType.eItem));
	}

	public void ReturnMatListSlot()
	{
		if (objPanelGainInfo != null)
			objPanelGainInfo.SetActive(false);
	}

	// ------------------------------------------------------------------ requests

	public override void ExcuteCommand(string cmd)
	{
		JUnitInfo unit = curUnit;
		// "tab,2" splits into "tab" and "2" and opens panel 2; other commands use only the first
		// part.
		string[] arg = cmd.Split(',');
		switch (arg[0])
		{
			case "tab":
				ChangeTab(int.Parse(arg[1]));
				return;
			case "lvup_max":
				// Each request needs a shown unit, and without one the command does nothing. The
				// handled cases return, so only unknown commands reach base.
				if (unit != null) JNetClient.Obj.EquipItemLvUpMax_REQ(unit.m_nUnitUID, m_bySelIdx);
				return;
			case "lvup_all":
				if (unit != null) JNetClient.Obj.EquipItemLvUpMaxFull_REQ(unit.m_nUnitUID);
				return;
			case "promotion":
			{
				JDictEquipInfo dict = _sel_dict();
				// A promotion is requested by the table's m_sEquipID rather than by the slot
				// index.
				if (unit != null && dict != null) JNetClient.Obj.EquipPromotion_REQ(unit.m_nUnitUID, dict.m_sEquipID);
				return;
			}
			case "smelt_step":
				// Each press asks for one smelting step.
				if (unit != null) JNetClient.Obj.SmeltingStepUp_REQ(unit.m_nUnitUID, m_bySelIdx, 1);
				return;
			case "smelt_grade":
				if (unit != null) JNetClient.Obj.SmeltingGradeUp_REQ(unit.m_nUnitUID, m_bySelIdx);
				return;
			case "enchant":
				// Each press asks for one enchant level.
				if (unit != null) JNetClient.Obj.EquipEnchantLevelUp_REQ(unit.m_nUnitUID, m_bySelIdx, 1);
				return;
		}
		base.ExcuteCommand(cmd);
	}
}
