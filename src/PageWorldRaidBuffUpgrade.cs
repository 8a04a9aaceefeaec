/*
 * Builds a donation panel where gold, cubic and inventory goods are offered toward the world raid
 * buff. Start sizes the gold and cubic gauges from the account balance and fills the inventory
 * grid, sorted by weight, with one slot per donatable stack; the first slot created is selected at
 * once. Clicking a slot points the item gauge at it, and each gauge move feeds _refresh_ui, which
 * writes the chosen amount into jGold, jCubic or listSelectedInfo and redraws the scores.
 * BuffUpgrade gathers the same three sources through GetListMaterial and sends them as one donate
 * request.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using JClass;

public class PageWorldRaidBuffUpgrade : PageTiny {
	[System.Serializable]
	public class DonateUI {
		public Text val;
		public Text score;
		public GaugeScrollBar gauge;
		public DynamicSlot slot;
	}

	/// <summary>
	/// Pairs a reward with a sort key. Consumables go in the 1000000 band by type then ID, unit
	/// pieces in the 2000000 band by unit ID, and items in the 3000000 band by grade then ID. For
	/// example, a consumable of type 2 and ID 15 gets 1002015. Item pieces, and entries whose
	/// lookup returns null, keep weight 0 and sort first.
	/// </summary>
	public class WeightRewardInfo {
		public int weight;
		public JRewardInfo info = new JRewardInfo();
		public WeightRewardInfo() {
			this.weight = 0;
			this.info = new JRewardInfo();
		}
		public WeightRewardInfo(JClass.EMoneyType eType, short sID, int nValue) {
			info = new JRewardInfo(eType, sID, nValue);
			switch(eType) {
				case JClass.EMoneyType.eConsumeItem:
					JDict.JDictConsumeItemInfo consumeInfo = Info.ConsumeItem.GetConsumeItem(sID);
					if(consumeInfo != null) {
						weight = 1000000 + consumeInfo.m_byType * 1000 + consumeInfo.m_sConsumeItemID;
					}
					break;
				case JClass.EMoneyType.eItem:
					JDict.JDictItemInfo itemInfo = Info.Item.GetItem(sID);
					if(itemInfo != null) {
						weight = 3000000 + itemInfo.m_byGrade * 1000 + itemInfo.m_sItemID;
					}
					break;
				case JClass.EMoneyType.eUnitPiece:
					JDict.DictUnitInfo unitInfo = Info.Unit.GetUnit(sID);
					if(unitInfo != null) {
						weight = 2000000 + unitInfo.m_sUnitID;
					}
					break;
			}
		}
	}

	/// <summary>
	/// Set on enable and cleared on destroy only while it still points at this page, so destroying
	/// one instance does not clear a reference set by another.
	/// </summary>
	public static PageWorldRaidBuffUpgrade obj;
	public Text textTitle;
	public Text textTotalDonate;
	public DonateUI donateUI_gold;
	public DonateUI donateUI_cubic;
	public DonateUI donateUI_item;
	public RectTransform rtScrollRect;
	public GameObject objEmpty;
	public RectTransform rtInvenRoot;
	public Text textTotalItemDesc;
	public Text textTotalItemDonate;

	JRewardInfo jGold;	// 기부할 골드
	JRewardInfo jCubic;	// 기부할 큐빅

	/// <summary>
	/// The slot the item gauge currently edits; SlotClick only assigns slots that are keys of
	/// dicSlotToRewardInfo.
	/// </summary>
	DynamicSlot selectedSlot;
	/// <summary>
	/// The twelve preview slots built in Awake, which mirror listSelectedInfo by index.
	/// </summary>
	List<DynamicSlot> listSelectedSlot = new List<DynamicSlot>();
	/// <summary>
	/// Chosen item amounts, one entry per reward type and ID; SetSelectedInfo removes an entry when
	/// its amount reaches zero, so every stored amount is positive.
	/// </summary>
	List<JRewardInfo> listSelectedInfo = new List<JRewardInfo>();
	/// <summary>
	/// Maps each inventory slot to its owned stack, whose value is the most that can be chosen for
	/// it.
	/// </summary>
	Dictionary<DynamicSlot, JRewardInfo> dicSlotToRewardInfo = new Dictionary<DynamicSlot, JRewardInfo>();

	/// <summary>
	/// Count of inventory slots actually created; it drives slot names, the first selection and the
	/// grid height.
	/// </summary>
	int idx;
	Color disableCol = new Color(0.5f, 0.5f, 0.5f, 0.5f);

	#region BASE
	void OnEnable() { obj = this; }
	protected override void OnDestroy() {
		base.OnDestroy();
		if(obj == this) {
			obj = null;
		}
	}
	#endregion

	#region INIT
	protected override void Awake() {
		base.Awake();
		JDict.JDictWorldRaidBuffInfo jDict = Info.Raid.GetWorldRaidBuffInfo();
		if(jDict != null) {
			textTitle.text = jDict.m_strName;
		}

		// 골드 & 큐빅
		jGold = new JRewardInfo(EMoneyType.eGold, -1, 0);
		jCubic = new JRewardInfo(EMoneyType.eCubic, -1, 0);

		// 게이지
		donateUI_gold.gauge.callbackValueChange = new GaugeScrollBar.CBValueChange(OnScrValueChangeGold);
		donateUI_cubic.gauge.callbackValueChange = new GaugeScrollBar.CBValueChange(OnScrValueChangeCubic);
		donateUI_item.gauge.callbackValueChange = new GaugeScrollBar.CBValueChange(OnScrValueChangeItem);

		// 리스트
		Transform trItemList = Any.CHILD(transform, "Board/DonateInfo/Item/List");
		// listSelectedInfo is still empty during Awake, so all twelve preview slots start dimmed
		// with disableCol.
		for(int i = 0; i < 12; i++) {
			GameObject objElt = Instantiate(UIContainer.single.Get("DynamicSlot")) as GameObject;
			objElt.name = "Elt" + i.ToString();

			RectTransform rtElt = (RectTransform)objElt.transform;
			rtElt.SetParent(trItemList);
			UtilSys.JUtil.InitTransform(rtElt);

			DynamicSlot slot = objElt.GetComponent<DynamicSlot>();
			slot.SetBtnEnable(false);
			slot.ChangeCol(i < listSelectedInfo.Count ? Color.white : disableCol);
			slot.resizeRate = 0.6f;
			slot.ResizeElt();

			listSelectedSlot.Add(slot);
		}
		// The item panel stays hidden with placeholder text until SlotClick shows it for a slot.
		donateUI_item.slot = donateUI_item.val.transform.parent.GetComponentInChildren<DynamicSlot>();
		donateUI_item.slot.Init();
		donateUI_item.val.text = "-";
		donateUI_item.score.text = "-";
		donateUI_item.gauge.SetScrollMaxValue(0, 1);
		UIEnabler.Set(donateUI_item.val.transform.parent.gameObject, false);
	}

	protected override void Start() {
		base.Start();
		// Each gauge is capped at 100 donate units. With a unit of 1000 and 250500 gold, 250 units
		// fit, the cap leaves 100, and the gauge runs from 0 to 100000 in steps of 1000.
		int nGoldCnt = Mathf.Min(100, Info.jAccountInfo.m_nGold / Info.Statics.m_nWorldRaidDonateUnit_Gold);
		int nCubicCnt = Mathf.Min(100, Info.jAccountInfo.m_nCubic / Info.Statics.m_nWorldRaidDonateUnit_Cubic);
		SetInven();

		donateUI_gold.gauge.SetScrollMinMaxValue(0, Info.Statics.m_nWorldRaidDonateUnit_Gold * nGoldCnt, Info.Statics.m_nWorldRaidDonateUnit_Gold);
		donateUI_cubic.gauge.SetScrollMinMaxValue(0, Info.Statics.m_nWorldRaidDonateUnit_Cubic * nCubicCnt, Info.Statics.m_nWorldRaidDonateUnit_Cubic);
	}
	#endregion

	#region REFRESH : UI
	void OnScrValueChangeGold(float val) {
		// Each gauge handler ignores the raw float and reads the gauge's stepped value, then
		// passes source code 1 for gold, 2 for cubic or 3 for items to _refresh_ui.
		int nGoldCnt = donateUI_gold.gauge.GetScrollMinMaxValue();
		_refresh_ui(1, nGoldCnt);
	}
	void OnScrValueChangeCubic(float val) {
		int nCubicCnt = donateUI_cubic.gauge.GetScrollMinMaxValue();
		_refresh_ui(2, nCubicCnt);
	}
	void OnScrValueChangeItem(float val) {
		int nItemCnt = donateUI_item.gauge.GetScrollMinMaxValue();
		_refresh_ui(3, nItemCnt);
	}
	void _refresh_ui(int type, int val) {
		switch(type) {
			case 1:
				jGold.m_nRewardValue = val;
				_refresh_ui(donateUI_gold, val.ToString(), jGold);
				break;
			case 2:
				jCubic.m_nRewardValue = val;
				_refresh_ui(donateUI_cubic, val.ToString(), jCubic);
				break;
			case 3:
				// Acts only when the selected slot is in the inventory map; otherwise only the
				// total line below is refreshed.
				if(selectedSlot != null && dicSlotToRewardInfo.ContainsKey(selectedSlot) == true) {
					JRewardInfo jDefaultInfo = dicSlotToRewardInfo[selectedSlot];
					// Adds, updates or removes the entry for this stack; a null result means its
					// amount is now zero.
					JRewardInfo jResultInfo = SetSelectedInfo(jDefaultInfo.m_byRewardType, jDefaultInfo.m_sRewardID, val);

					// 전체 갱신 : 리스트
					for(int i = 0; i < listSelectedSlot.Count; i++) {
						if(i < listSelectedInfo.Count) {
							listSelectedSlot[i].SetRewardInfo(listSelectedInfo[i], true);
							listSelectedSlot[i].Optimize();
						}
						else {
							listSelectedSlot[i].Init();
						}
						listSelectedSlot[i].ChangeCol(i < listSelectedInfo.Count ? Color.white : disableCol);
					}

					// 수량 갱신 : 원본 슬롯
					if(jResultInfo == null) {
						selectedSlot.SetAmountText(jDefaultInfo.m_nRewardValue.ToString());
					}
					else {
						// Shows the chosen amount in green over the owned amount, such as 3/12.
						selectedSlot.SetAmountText("<color='#00dd00'>" + jResultInfo.m_nRewardValue.ToString() + "</color><size=22>/" + jDefaultInfo.m_nRewardValue.ToString() + "</size>");
					}

					// 전체 갱신 : UI
					_refresh_ui(donateUI_item, selectedSlot.GetItemName() + " x " + val.ToString(), jResultInfo);

					// 전체 갱신 : 아이템탭 기부 텍스트
					textTotalItemDesc.text = STR.Get("UI2044", listSelectedInfo.Count.ToString());
					long donate = Info.Dict.GetWorldraidDonate(listSelectedInfo);
					textTotalItemDonate.text = STR.Get("UI1924") + " +" + Info.ToWorldRaidScore(donate) + "";
				}
				break;
		}

		// 전체 갱신 : 토탈 텍스트
		string strResult = STR.Get("UI2043") + " +" + Info.ToWorldRaidScore(GetTotalDonate());
		if(textTotalDonate.text != strResult) {
			textTotalDonate.text = strResult;
		}
	}
	void _refresh_ui(DonateUI donateUI, string val, JRewardInfo rewardInfo) {
		donateUI.val.text = val.ToString();

		long donate = Info.Dict.GetWorldraidDonate(rewardInfo);
		donateUI.score.text = STR.Get("UI1924") + " +" + Info.ToWorldRaidScore(donate) + "";
	}
	List<JRewardInfo> GetListMaterial() {
		List<JRewardInfo> listResult = new List<JRewardInfo>();
		// Gold and cubic join only when above zero, so an untouched gauge adds nothing. The list
		// is new on each call, but it holds the same JRewardInfo objects.
		if(jGold.m_nRewardValue > 0) listResult.Add(jGold);
		if(jCubic.m_nRewardValue > 0) listResult.Add(jCubic);
		listResult.AddRange(listSelectedInfo.ToArray());
		return listResult;
	}
	long GetTotalDonate() {
		return Info.Dict.GetWorldraidDonate(GetListMaterial());
	}
	#endregion

	#region FUNC : NET
	public void BuffUpgrade() {
		// An empty list shows a system message. A total above the raid's remaining donate opens a
		// message box whose Yes button carries the command finish_world_raid_buff_upgrade.
		// Otherwise the request is sent at once.
		if(GetListMaterial().Count == 0) {
			PageMgr.AddSystemMessage("UI1923");
		}
		else if(GetTotalDonate() > PageRaid.obj.GetWorldRaidRemainDonate()) {
			ExcuteCommand("+MsgBox,Title:UI0669,Text:UI1926,BtnYes:UI0004/finish_world_raid_buff_upgrade,BtnNo:UI0005");
		}
		else {
			FinishBuffUpgrade();
		}
	}
	public void FinishBuffUpgrade() {
		// Closes the confirmation box if one is open, then sends the current material list.
		if(PageMsgBox.obj) PageMgr.RemoveTop(PageMsgBox.obj);
		FenviDex.JNetClient.Obj.WorldRaidDonate_REQ(GetListMaterial());
	}
	#endregion

	#region CREATE SLOT
	void SetInven() {
		List<WeightRewardInfo> listInfo = new List<WeightRewardInfo>();
		foreach(JConsumeItemInfo info in Info.jAccountInfo.m_dictComsumeItem.Values) { listInfo.Add(new WeightRewardInfo(EMoneyType.eConsumeItem, info.m_sConsumeItemID, info.m_nConsumeItemCnt)); }
		foreach(JItemInfo info in Info.jAccountInfo.m_dictItem.Values) { listInfo.Add(new WeightRewardInfo(EMoneyType.eItem, info.m_sItemID, info.m_nItemCnt)); }
		foreach(JItemPieceInfo info in Info.jAccountInfo.m_dictItemPiece.Values) { listInfo.Add(new WeightRewardInfo(EMoneyType.eItemPiece, info.m_sItemPieceID, info.m_nItemPieceCnt)); }
		foreach(JUnitPieceInfo info in Info.jAccountInfo.m_dictUnitPiece.Values) { listInfo.Add(new WeightRewardInfo(EMoneyType.eUnitPiece, info.m_sUnitPieceID, info.m_nUnitPieceCnt)); }
		// Ascending weight sets the grid order.
		listInfo.Sort(delegate(WeightRewardInfo x, WeightRewardInfo y) {
			if(x.weight > y.weight) return 1;
			else if(x.weight < y.weight) return -1;
			else return 0;
		});
		for(int i = 0; i < listInfo.Count; i++) {
			CreateSlot(listInfo[i].info);
		}

		objEmpty.SetActive(idx == 0);
		RectTransform rtBg = (RectTransform)rtInvenRoot.parent;
		// The grid is five slots wide, with 120 units per row plus 20. Seven slots give ceil(1.4)
		// = 2 rows and a height of 260.
		rtBg.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 120 * Mathf.CeilToInt(idx / 5f) + 20);
	}
	void CreateSlot(JRewardInfo info){
		// Stacks that are empty or worth no donate points get no slot and do not advance idx.
		if(info.m_nRewardValue <= 0) return;
		if(Info.GroupBox.GetWorldRaidDonatePoint(info.m_byRewardType, info.m_sRewardID) <= 0) return;

		// 생성
		string slotName = info.m_eMoneyType == EMoneyType.NONE ? "EmptySlot" : "DynamicSlot";
		GameObject objElt = Instantiate(UIContainer.single.Get(slotName)) as GameObject;
		objElt.name = "Elt" + idx;

		RectTransform rtElt = (RectTransform)objElt.transform;
		rtElt.SetParent(rtInvenRoot);
		UtilSys.JUtil.InitTransform(rtElt);

		// 값 세팅
		if(info.m_eMoneyType != EMoneyType.NONE) {
			DynamicSlot slot = rtElt.GetComponent<DynamicSlot>();
			slot.SetRewardInfo(info, false);
			slot.slotType = DynamicSlot.ESlotType.WorldRaidDonateItem;
			slot.Optimize();
			slot.resizeRate = 0.73333335f;
			slot.ResizeElt();
			dicSlotToRewardInfo.Add(slot, info);

			// 최초 세팅
			if(idx == 0) SlotClick(slot);
		}
		idx++;
	}
	#endregion

	#region EVENT
	public void SlotClick(DynamicSlot slot) {
		// skip
		if(selectedSlot == slot) return;
		if(dicSlotToRewardInfo.ContainsKey(slot) == false) return;

		// 이전 슬롯 초기화
		if(selectedSlot != null && dicSlotToRewardInfo.ContainsKey(selectedSlot)){
			JRewardInfo jTempInfo = GetSelectedInfo(dicSlotToRewardInfo[selectedSlot].m_byRewardType, dicSlotToRewardInfo[selectedSlot].m_sRewardID);
			selectedSlot.isSelect = (jTempInfo != null);
		}

		// 교체
		selectedSlot = slot;
		slot.isSelect = true;

		// 슬롯별 텍스트 초기화
		UIEnabler.Set(donateUI_item.val.transform.parent.gameObject, true);
		donateUI_item.slot.SetRewardInfo(dicSlotToRewardInfo[slot], true);
		donateUI_item.slot.SetBtnEnable(false);

		// 현재 골드, 큐빅, 게이지 확인
		int nRewardCnt = 0;
		long donate = 0;
		// Resumes from any amount already chosen for this stack, or zero if none.
		JRewardInfo jTempInfo2 = GetSelectedInfo(dicSlotToRewardInfo[slot].m_byRewardType, dicSlotToRewardInfo[slot].m_sRewardID);
		if(jTempInfo2 != null) {
			nRewardCnt = jTempInfo2.m_nRewardValue;
			donate = Info.Dict.GetWorldraidDonate(jTempInfo2);
		}
		int nMaxCnt = slot.GetAmount();

		donateUI_item.val.text = slot.GetItemName() + " x " + nRewardCnt.ToString();
		donateUI_item.score.text = STR.Get("UI1924") + " +" + Info.ToWorldRaidScore(donate) + "";
		// The gauge runs from 0 to the owned count in steps of 1 and is placed at chosen/owned; 3
		// of 12 gives 0.25.
		donateUI_item.gauge.SetScrollMinMaxValue(0, nMaxCnt, 1);
		donateUI_item.gauge.OnValueChanged((1f / nMaxCnt) * nRewardCnt);
	}
	#endregion

	#region SELECT
	/// <summary>
	/// Linear lookup by reward type and ID; returns null when nothing of that kind is chosen.
	/// </summary>
	JRewardInfo GetSelectedInfo(byte type, short id) {
		for(int i = 0; i < listSelectedInfo.Count; i++) {
			if(listSelectedInfo[i].m_byRewardType == type && listSelectedInfo[i].m_sRewardID == id) {
				return listSelectedInfo[i];
			}
		}
		return null;
	}
	/// <summary>
	/// Works as an upsert by type and ID. A positive amount overwrites an existing entry or appends
	/// a new one, and zero or less removes the match. The return is the stored entry or null.
	/// </summary>
	JRewardInfo SetSelectedInfo(byte type, short id, int amount) {
		for(int i = 0; i < listSelectedInfo.Count; i++) {
			if(listSelectedInfo[i].m_byRewardType == type && listSelectedInfo[i].m_sRewardID == id) {
				if(amount > 0) {
					listSelectedInfo[i].m_nRewardValue = amount;
					return listSelectedInfo[i];
				}
				else {
					listSelectedInfo.RemoveAt(i);
					return null;
				}
			}
		}
		if(amount > 0) {
			JRewardInfo jInfo = new JRewardInfo(type, id, amount);
			listSelectedInfo.Add(jInfo);
			return jInfo;
		}
		return null;
	}
	#endregion
}
