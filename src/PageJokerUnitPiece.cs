using UnityEngine;
using UnityEngine.UI;
using JDict;

/// <summary>
/// Joker piece popup ("PopupJokerUnitPiece"): turns joker pieces (upper or lower) into pieces of
/// one owned unit. The count is chosen here and confirmed in a message box, whose yes runs
/// "finish_use_jokerpiece,unitUID,count" (or the lower variant) in PageMsgBox, which sends
/// UnitJokerConversion_REQ; the reply closes both.
/// </summary>
public class PageJokerUnitPiece : PageTiny
{
	public static PageJokerUnitPiece obj;

	DynamicSlot m_slotUnit;
	Text m_txtHave;
	Text m_txtCount;

	long m_nUnitUID = -1;
	EConsumeItemType m_eItemType = EConsumeItemType.eUnitJokerPiece;
	int m_nCount = 1;

	protected override void Awake()
	{
		base.Awake();
		obj = this;

		Smart.BeginSearch(this);
		Smart.IN("Board");
		m_slotUnit = Smart.CHILD<DynamicSlot>("Slot");
		m_txtHave = Smart.CHILD<Text>("Have");
		m_txtCount = Smart.CHILD<Text>("Count");
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this)
			obj = null;
	}

	int haveCount { get { return Info.GetConsumeItemCnt(m_eItemType); } }

	public void SetUnitUID(long unitUID, EConsumeItemType itemType)
	{
		m_nUnitUID = unitUID;
		m_eItemType = itemType;
		m_nCount = 1;

		m_slotUnit.SetUnitUID(unitUID);
		m_slotUnit.SetBtnEnable(false);
		m_txtHave.text = haveCount.ToString();
		RefreshCount();
	}

	void RefreshCount()
	{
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
			{
				if (haveCount < m_nCount || m_nUnitUID < 0)
				{
					PageMgr.AddSystemMessage("eFRET_ITEM_NOT_ENOUGH");
					return;
				}
				string finish = (m_eItemType == EConsumeItemType.eUnitLowerJokerPiece) ? "finish_use_lower_jokerpiece" : "finish_use_jokerpiece";
				PageMsgBox msg = PageMgr.AddMsgBox();
				msg.SetTitle("UI0000");
				msg.SetText(m_nCount.ToString());
				msg.SetBtnYes("UI0003", finish + "," + m_nUnitUID + "," + m_nCount);
				msg.SetBtnNo("UI0005");
				break;
			}
			default:
				base.ExcuteCommand(cmd);
				break;
		}
	}
}
