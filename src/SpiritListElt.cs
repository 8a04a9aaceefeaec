using UnityEngine;
using UnityEngine.UI;
using JClass;

/// <summary>
/// One spirit in the spirit tree (PageSpiritList, "SpiritListElt" view): its slot shows the owned
/// spirit or, greyed, one not owned yet. A click opens the spirit's info page for that spirit.
/// </summary>
public class SpiritListElt : MonoBehaviour
{
	DynamicSlot slot;
	short m_sSpiritID = -1;

	void Awake()
	{
		slot = Any.CHILD<DynamicSlot>(transform, "Slot");
		slot.SetBtnEnable(false);

		Button btn = GetComponent<Button>();
		if (btn != null)
			btn.onClick.AddListener(OnClick);
	}

	public void SetSpirit(short sSpiritID)
	{
		m_sSpiritID = sSpiritID;

		JSpiritInfo info = Info.GetSpiritInfoByID(sSpiritID);
		if (info != null)
			slot.SetSpiritInfo(info);
		else
		{
			slot.SetSpiritID(sSpiritID);
			Info.ChangeGray(slot.transform);
		}
	}

	public void OnClick()
	{
		if (m_sSpiritID == -1)
			return;

		JSpiritInfo info = Info.GetSpiritInfoByID(m_sSpiritID);
		Info.curSelViewSpiritUID = info != null ? info.m_nSpiritUID : -1;
		Info.curSelOnlyViewSpiritID = m_sSpiritID;
		PageMgr.Add("PopupSpiritInfo");
	}
}
