using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using JClass;

/// <summary>
/// One enemy team of a tower floor (PageTowerFloorInfo; views "TowerEnemyElt1vN" with a boss and
/// one unit, "TowerEnemyElt3v3" and "TowerEnemyElt9v9" with a row of units). Its unit slots are
/// "Units/Slot1".."Units/SlotN"; each shows the unit with its remaining HP.
/// </summary>
public class TowerEnemyElt : MonoBehaviour
{
	Text textTitle;
	DynamicSlot slotBoss;
	List<DynamicSlot> listSlot = new List<DynamicSlot>();
	byte m_byFloor;

	void Awake()
	{
		textTitle = Any.CHILD<Text>(transform, "Title");
		Transform trBoss = transform.FindChild("Boss");
		if (trBoss != null)
			slotBoss = trBoss.GetComponent<DynamicSlot>();

		Transform trUnits = Any.CHILD(transform, "Units");
		for (int i = 1; ; i++)
		{
			Transform tr = trUnits.FindChild("Slot" + i);
			if (tr == null)
				break;
			DynamicSlot slot = tr.GetComponent<DynamicSlot>();
			slot.SetBtnEnable(false);
			listSlot.Add(slot);
		}
	}

	public void SetFloorInfo(byte byFloor)
	{
		m_byFloor = byFloor;
	}

	/// <summary>A promotion fight: the floor's boss and the one unit of team idx.</summary>
	public void SetEnemyInfo(int idx, short sBossID, JUnitHPInfo bot)
	{
		textTitle.text = STR.Get("UI0207", (idx + 1).ToString());
		if (slotBoss != null)
		{
			slotBoss.SetUnitIcon(sBossID);
			slotBoss.SetBtnEnable(false);
			slotBoss.SetBossMark(true);
		}

		for (int i = 0; i < listSlot.Count; i++)
		{
			listSlot[i].gameObject.SetActive(i == 0);
			if (i == 0)
				_set_unit(listSlot[i], bot);
		}
	}

	/// <summary>A team fight: one slot per unit of the floor's bots.</summary>
	public void SetEnemyInfo(int idx, List<JUnitHPInfo> bots)
	{
		textTitle.text = STR.Get("UI1416", m_byFloor.ToString());
		for (int i = 0; i < listSlot.Count; i++)
		{
			bool has = i < bots.Count;
			listSlot[i].gameObject.SetActive(has);
			if (has)
				_set_unit(listSlot[i], bots[i]);
		}
	}

	void _set_unit(DynamicSlot slot, JUnitHPInfo bot)
	{
		slot.SetUnitInfo(bot);
		slot.SetUnitHP(bot.m_fHP);
	}
}
