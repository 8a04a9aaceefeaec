/*
 * Chooses how many gacha tickets of one consume item type to use. SetGachaTicket stores the type,
 * takes the first listed item of that type for its ID, name and icon, and starts the count at the
 * number held. The "minus", "plus" and "max" commands move the count, and RefreshCount keeps it
 * between 1 and the held count. "use" and "use_continuous" both close the popup first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JDict;

/// <summary>
/// Gacha ticket popup ("PopupUseGachaTicket"), opened by PageDimension when more than one ticket
/// of a draw is held: "use" draws once with a ticket, "use_continuous" draws the chosen count in
/// a row through Info.continuousUseItem and PopupContinuousUsing.
/// </summary>
public class PageUseGachaTicket : PageTiny
{
	public static PageUseGachaTicket obj;

	Image m_imgIcon;
	Text m_txtName;
	Text m_txtHave;
	Text m_txtCount;

	/// <summary>
	/// Holds an EConsumeItemType as a byte; haveCount and dimensionIdx are both derived from it on
	/// each read.
	/// </summary>
	byte m_byConsumeItemType;
	short m_sConsumeItemID = -1;
	int m_nCount = 1;

	protected override void Awake()
	{
		base.Awake();
		obj = this;

		Smart.BeginSearch(this);
		Smart.IN("Board");
		m_imgIcon = Smart.CHILD<Image>("Icon");
		m_txtName = Smart.CHILD<Text>("Name");
		m_txtHave = Smart.CHILD<Text>("Have");
		m_txtCount = Smart.CHILD<Text>("Count");
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this)
			obj = null;
	}

	int haveCount { get { return Info.GetConsumeItemCnt((EConsumeItemType)m_byConsumeItemType); } }

	byte dimensionIdx { get { return (byte)Info.GetGachaDimensionType(m_byConsumeItemType); } }

	public void SetGachaTicket(byte byConsumeItemType)
	{
		m_byConsumeItemType = byConsumeItemType;

		List<JDictConsumeItemInfo> list = Info.ConsumeItem.GetConsumeItemListByType((EConsumeItemType)byConsumeItemType);
		// With no item of the type, the ID keeps its old value (-1 at first) and name and icon are
		// left unchanged.
		if (list.Count > 0)
		{
			m_sConsumeItemID = list[0].m_sConsumeItemID;
			m_txtName.text = list[0].m_strName;
			m_imgIcon.sprite = ContainerSys.TexContainer.single.GetSprite(list[0].m_strIcon);
		}
		m_txtHave.text = haveCount.ToString();
		m_nCount = haveCount;
		RefreshCount();
	}

	void RefreshCount()
	{
		// Held 5 and count 7 gives 5; a count of 0 gives 1; held 0 gives the range 1 to 1, so the
		// count is 1.
		m_nCount = Mathf.Clamp(m_nCount, 1, Mathf.Max(1, haveCount));
		m_txtCount.text = m_nCount.ToString();
	}

	public override void ExcuteCommand(string cmd)
	{
		switch (cmd)
		{
			case "minus":	--m_nCount; RefreshCount(); break;
			case "plus":	++m_nCount; RefreshCount(); break;
			case "max":		m_nCount = haveCount; RefreshCount(); break;
			case "use":
				PageMgr.RemoveTop(this);
				if (PageDimension.obj)
					PageDimension.obj.DimensionPurchase(dimensionIdx);
				break;
			case "use_continuous":
				PageMgr.RemoveTop(this);
				Info.continuousUseItem.Init();
				Info.continuousUseItem.m_bAuto = true;
				Info.continuousUseItem.m_byConsumeItemType = m_byConsumeItemType;
				Info.continuousUseItem.m_sConsumeItemID = m_sConsumeItemID;
				Info.continuousUseItem.m_nCount = m_nCount;
				PageMgr.Add("PopupContinuousUsing");
				break;
			default:
				base.ExcuteCommand(cmd);
				break;
		}
	}
}
