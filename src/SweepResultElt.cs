using UnityEngine;
using UnityEngine.UI;
using JClass;

/// <summary>
/// One run of a sweep (PageSweepResult, "SweepResultElt" view): the run number, the gold and
/// account exp of one run, and a slot for each item, item piece and consume item it dropped,
/// laid out left to right under "Items".
/// </summary>
public class SweepResultElt : MonoBehaviour
{
	const float SLOT_SIZE = 100f;
	const float SLOT_GAP = 8f;

	Text textIdx;
	Text textGold;
	Text textExp;
	RectTransform trItems;

	void Awake()
	{
		Smart.BeginSearch(this);
		textIdx = Smart.CHILD<Text>("Idx");
		textGold = Smart.CHILD<Text>("Gold");
		textExp = Smart.CHILD<Text>("Exp");
		trItems = Smart.CHILD<RectTransform>("Items");
	}

	public void SetItemInfo(JDropInfo drop, int idx, int nExp, int nGold)
	{
		textIdx.text = idx.ToString();
		textGold.text = nGold.ToString();
		textExp.text = nExp.ToString();

		int n = 0;
		foreach (JItemInfo item in drop.m_listItemInfo)
			_add_slot(n++).SetItemID(item.m_sItemID, item.m_nItemCnt);
		foreach (JItemPieceInfo piece in drop.m_listItemPieceInfo)
		{
			DynamicSlot slot = _add_slot(n++);
			slot.showPiece = true;
			slot.SetItemID(piece.m_sItemPieceID, piece.m_nItemPieceCnt);
		}
		foreach (JConsumeItemInfo con in drop.m_listConsumeItemInfo)
			_add_slot(n++).SetConsumeItemID(con.m_sConsumeItemID, con.m_nConsumeItemCnt);
	}

	DynamicSlot _add_slot(int i)
	{
		GameObject obj = Instantiate(UIContainer.single.Get("DynamicSlot")) as GameObject;
		obj.name = "Slot" + i.ToString("00");
		RectTransform rt = (RectTransform)obj.transform;
		rt.SetParent(trItems);
		UtilSys.JUtil.InitTransform(rt);
		rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, SLOT_SIZE);
		rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, SLOT_SIZE);
		rt.anchoredPosition = new Vector2((SLOT_SIZE + SLOT_GAP) * i, 0f);

		DynamicSlot slot = obj.GetComponent<DynamicSlot>();
		slot.SetBtnEnable(false);
		TooltipCreator.Add(slot);
		return slot;
	}
}
