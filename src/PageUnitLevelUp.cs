using System.Collections.Generic;
using UnityEngine;
using JClass;
using JDict;

/// <summary>
/// Unit level-up popup ("PopupUnitLevelUp") for the unit shown in PageUnitInfo
/// (Info.curSelViewUnitUID): the unit as a UnitListElt row in exp mode and one UnitLevelUpElt per
/// exp potion. Pressing a potion's use button feeds the unit through its UnitListElt, which sends
/// UnitExpPotion_REQ; the reply refreshes the unit here (RefreshUnitExp), buying a potion
/// refreshes the potion rows (RefreshElt).
/// </summary>
public class PageUnitLevelUp : PageTiny
{
	public static PageUnitLevelUp obj;

	RectTransform m_rtUnit;
	RectTransform m_rtItemList;

	UnitListElt m_unitElt;
	List<UnitLevelUpElt> m_listItemElt = new List<UnitLevelUpElt>();

	protected override void Awake()
	{
		base.Awake();
		obj = this;

		Smart.BeginSearch(this);
		Smart.IN("Board");
		m_rtUnit = Smart.CHILD<RectTransform>("Unit");
		m_rtItemList = Smart.CHILD<RectTransform>("ItemList");
	}

	protected override void Start()
	{
		base.Start();

		JUnitInfo unit = Info.GetUnitInfo(Info.curSelViewUnitUID);
		if (unit == null)
			return;

		PageUnitList.InfoSetUnitList info = new PageUnitList.InfoSetUnitList();
		info.bOnlyPiece = false;
		info.jUnit = unit;
		info.jDict = Info.Unit.GetUnit((short)unit.m_sUnitID);

		GameObject go = (GameObject)Instantiate(UIContainer.single.Get("UnitListElt"));
		go.name = "UnitListElt";
		go.transform.SetParent(m_rtUnit, false);
		m_unitElt = go.GetComponent<UnitListElt>();
		m_unitElt.SetInfo(info, UnitListElt.EUnitListType.eExp);

		List<JDictConsumeItemInfo> listPotion = Info.ConsumeItem.GetConsumeItemListByType(EConsumeItemType.eExp);
		for (int i = 0; i < listPotion.Count; ++i)
		{
			GameObject row = (GameObject)Instantiate(UIContainer.single.Get("UnitLevelUpElt"));
			row.name = "UnitLevelUpElt" + i;
			row.transform.SetParent(m_rtItemList, false);
			UnitLevelUpElt elt = row.GetComponent<UnitLevelUpElt>();
			elt.SetItem(listPotion[i], m_unitElt);
			m_listItemElt.Add(elt);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this)
			obj = null;
	}

	/// <summary>
	/// Re-reads the potion counts (after buying a potion).
	/// </summary>
	public void RefreshElt()
	{
		for (int i = 0; i < m_listItemElt.Count; ++i)
			m_listItemElt[i].SetItem();
	}

	/// <summary>
	/// The exp the server gave: the unit row shows its new exp and the potions their new counts.
	/// </summary>
	public void RefreshUnitExp(Dictionary<long, int> dicExp)
	{
		if (m_unitElt != null)
		{
			int exp;
			long uid = m_unitElt.GetUnitUID();
			if (dicExp.TryGetValue(uid, out exp))
				m_unitElt.RefreshUnitExp(uid, exp);
		}
		for (int i = 0; i < m_listItemElt.Count; ++i)
			m_listItemElt[i].RefreshAmount();
	}
}
