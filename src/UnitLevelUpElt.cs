/*
 * Shows one experience-item row in a unit level-up list. Awake collects the row's child graphics,
 * leaving out those under the buy button, and records their colours. SetItem fills the name,
 * description and slot from the item info and the account's amount, and it greys the row and
 * disables the use button when none are left. Pressing use hands the item to the UnitListElt,
 * which counts uses; Using shows the stock minus that count on the slot, then calls SetItem again
 * once the count returns to zero.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using JClass;
using JDict;

public class UnitLevelUpElt : MonoBehaviour {
	private Text	textName;
	private Text	textDesc;
	private DynamicSlot slot;
	private Button	buttonUse;
	private Button	buttonBuy;
	
	private UnitListElt	unitListElt;
	private JDictConsumeItemInfo itemInfo;
	
	private List<MaskableGraphic>	graphics = new List<MaskableGraphic>();
	/// <summary>
	/// Parallel to graphics: the colour at index i belongs to the graphic at index i.
	/// </summary>
	private List<Color> originalCol = new List<Color>();

	private short	expItemID;
	private int 	expItemRemainCount;

	private void Awake() {
		Smart.BeginSearch(this);
		textName	= Smart.CHILD<Text>("Name");
		textDesc	= Smart.CHILD<Text>("Desc");
		slot		= Smart.CHILD<DynamicSlot>("Slot");
		buttonUse	= Smart.CHILD<Button>("BtnUse");
		buttonBuy	= Smart.CHILD<Button>("BtnBuy");

		graphics.AddRange(GetComponentsInChildren<MaskableGraphic>());
		// Graphics under the buy button are removed from the list, so the greying in SetItem never
		// touches them.
		MaskableGraphic[] buyGraph = buttonBuy.GetComponentsInChildren<MaskableGraphic>();
		for(int i=0; i<buyGraph.Length; ++i) {
			graphics.Remove(buyGraph[i]);
		}
		for(int i=0; i<graphics.Count; ++i) {
			originalCol.Add(graphics[i].color);
		}
	}
	
	public void SetItem(JDictConsumeItemInfo info, UnitListElt elt) {
		itemInfo 		= info;
		unitListElt		= elt;
		
		textName.text	= itemInfo.m_strName;
		textDesc.text	= STR.Get("UI0929", itemInfo.m_nValue.ToString());

		expItemID			= itemInfo.m_sConsumeItemID;
		expItemRemainCount	= Info.jAccountInfo.GetAmount(EMoneyType.eConsumeItem, expItemID);
		slot.SetConsumeItemID(expItemID, expItemRemainCount);
		slot.SetBtnEnable(false);

		// Slot graphics are appended after the recorded colours and have no matching entry, so
		// they fall back to white. Each SetItem call appends them again.
		graphics.AddRange(slot.GetComponentsInChildren<MaskableGraphic>());
		// The loop walks backward so that RemoveAt leaves the lower indices valid. A destroyed
		// graphic also drops its colour when it has one, which keeps the two lists aligned.
		for(int i=graphics.Count-1; i>=0; --i) {
			if(graphics[i] == null) {
				graphics.RemoveAt(i);
				if(i < originalCol.Count) {
					originalCol.RemoveAt(i);
				}
			}
			else {
				Color orgCol = (i < originalCol.Count) ? originalCol[i] : Color.white;
				graphics[i].color = (expItemRemainCount > 0) ? orgCol : Color.gray;
			}
		}

		// With no stock, the button gets a grey material, and its shine effect, event trigger and
		// the Button itself are all turned off.
		buttonUse.GetComponent<Image>().material = (expItemRemainCount > 0) ? null : new Material(Shader.Find("UI/Grey")); 
		ButtonEffect buttonEffect = buttonUse.GetComponent<ButtonEffect>();
		buttonEffect.enabled= (expItemRemainCount > 0);
		if(expItemRemainCount <= 0) {
			buttonEffect.ShineOff();
		}
		buttonUse.GetComponent<EventTrigger>().enabled = (expItemRemainCount > 0);
		buttonUse.enabled = (expItemRemainCount > 0);
	}

	public void SetItem()
	{
		SetItem(itemInfo, unitListElt);
	}

	public void OnUseButtonDown() {
		// Only one experience item can be in use at a time across all rows.
		if(UnitListElt.IsExpItemUsing()) {
			return;
		}
		unitListElt.SetExpItemInfo(expItemID, expItemRemainCount);
		unitListElt.OnPointerDown(null);
		StartCoroutine(Using());
	}
	private IEnumerator Using() {
		// Waits until the unit element starts counting uses, then updates the slot every frame
		// until the count is back to zero.
		while(unitListElt.GetExpItemUseCount() <= 0) {
			yield return null;
		}
		while(true) {
			int useCount = unitListElt.GetExpItemUseCount();
			if(useCount == 0) {
				break;
			}
			slot.SetAmount(expItemRemainCount - useCount);
			yield return null;
		}
		// The stock is read again from the account, and the row's look is reset.
		SetItem();
	}

	public void RefreshAmount() {
		expItemRemainCount = Info.jAccountInfo.GetAmount(EMoneyType.eConsumeItem, expItemID);
		slot.SetAmount(expItemRemainCount);
	}
	public void Buy() {
		// Buying needs the account level to reach the item's required level; below it, a system
		// message with that level is shown.
		if(Info.accountLv < itemInfo.m_nCubicBuyReqLevel) {
			PageMgr.AddSystemMessage("UI0138", itemInfo.m_nCubicBuyReqLevel.ToString());
			return;
		}
		PageMgr.AddBuyConsumeItem(itemInfo.m_sConsumeItemID);
	}
}
