/*
 * Fills one row of a forest list. SetInfo shows the unit icon, the grade, the name tagged by
 * whether the account owns the unit, and a gauge of the bot units' average remaining HP. Awake
 * must run before SetInfo, because it finds the slot. ChangeGrade and Select act on the info
 * stored by the last SetInfo call, and isExistUnit reports the ownership flag that SetInfo sets.
 */
using UnityEngine;
using UnityEngine.UI;
using JClass;

public class EternityForestElt : MonoBehaviour
{
	public Text								textName;			// 유닛 이름
	public Text								textGrade;			// 유닛 등급
	public Text								textGaugeVal;		// Gauge Text
	public Image							imgOwn;				// 보유이미지
	public Image							imgSelect;			// 선택이미지
	public RectTransform					rtGauge;			// Gauge Rect
	public GameObject						objDisplay;			// Display GameObject
	public GameObject						objFinish;			// 완료 체크 GameObject
	DynamicSlot								slot;
	/// <summary>
	/// Set to true by SetInfo when any account unit has the row's unit ID.
	/// </summary>
	bool									bExist;
	JEternityForestInfo						_jInfo;

	void Awake()
	{
		slot = Any.CHILD<DynamicSlot>(this, "Display/Slot");
		imgSelect.gameObject.SetActive(false);
	}

	public void SetInfo(JClass.JEternityForestInfo jInfo)
	{
		_jInfo = jInfo;
		slot.SetBtnEnable(false);
		slot.SetUnitIcon(jInfo.m_siUnitID);
		slot.DestroyGarbageChild();
		JDict.JDictEternityForestInfo dictInfo = Info.EternityForest.GetEternityForestInfo(jInfo.m_byGrade);
		// With no grade data the method stops here, after the icon is set but before any text or
		// gauge changes.
		if (dictInfo == null)
			return;
		textGrade.text = PageEternityForest.ChangeColorGrade(jInfo.m_byGrade);
		foreach (var item in Info.jAccountInfo.m_dictUnit.Values)
		{
			if (item.m_sUnitID != jInfo.m_siUnitID)
				continue;
			bExist = true;
			break;
		}

		JDict.DictUnitInfo dictUnit = Info.Unit.GetUnit(jInfo.m_siUnitID);
		if (dictUnit == null)
			return;
		string strTag = bExist ? STR.Get("UI2123") : STR.Get("UI2124");
		string strColor = bExist ? "<color=#ffffff>" : "<color=#ff0000>";
		strTag = " " + strColor + "(" + strTag + ")</color>";
		string strName = dictUnit.m_strName;
		strName += strTag;
		textName.text = strName;
		imgOwn.color = bExist ? new Color(0.85f, 0.85f, 0.85f) : Color.red;
		imgSelect.color = bExist ? new Color(0.85f, 0.85f, 0.85f) : Color.red;

		// The gauge shows the mean of the bot units' HP rates: rates 0.5 and 1.0 give 0.75, shown
		// as 75.0%.
		float fHp = 0.0f;
		float nCount = 0.0f;
		foreach (var hpInfo in jInfo.m_dicBotUnitHPInfo.Values)
		{
			fHp += hpInfo.GetHPRate();
			nCount++;
		}
		objFinish.SetActive(jInfo.m_bIsVictory);
		UIEnabler.Set(objDisplay, !jInfo.m_bIsVictory, false);
		float remain = Mathf.Clamp(fHp / nCount, 0, 1);
		textGaugeVal.text = (remain * 100.0f).ToString("F1") + "%";
		var tr = (RectTransform) rtGauge.parent;
		// The inner bar keeps its left inset on both sides: a 300-wide parent with inset 5 and
		// remain 0.75 gives 0.75 × 290 = 217.5.
		float gauge_width = remain * (tr.rect.width - rtGauge.anchoredPosition.x*2);
		rtGauge.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, gauge_width);
	}

	public void ChangeGrade()
	{
		if (_jInfo.m_byGrade == Info.EternityForest.GetEternityForestMaxGrade())
		{
			PageMgr.AddSystemMessage("eFRET_ETERNITYFOREST_NOT_GRADE_LIMIT", string.Empty, string.Empty, string.Empty);
			return;
		}
		// Any bot unit below full HP means the forest has been played, so the grade can no longer
		// change.
		foreach (var hpInfo in _jInfo.m_dicBotUnitHPInfo.Values)
		{
			if (hpInfo.m_fHP < 1.0f)
			{
				PageMgr.AddSystemMessage("eFRET_ETERNITYFOREST_NOT_ALLOW_AFTER_GAMEPROGRESS", string.Empty, string.Empty, string.Empty);
				return;
			}
		}

		PageEternityForestChangeGrade pEternityForestChangeGrade = (PageEternityForestChangeGrade)PageMgr.Add("PopupEternityForestChangeGrade");
		pEternityForestChangeGrade.SetInfo(_jInfo.m_siUnitID, _jInfo.m_byForestNum, _jInfo.m_byGrade);
	}

	public bool isExistUnit()
	{
		return bExist;
	}

	public bool isCompare(byte num)
	{
		return _jInfo.m_byForestNum == num;
	}

	public void SetSelect(bool sel)
	{
		imgSelect.gameObject.SetActive(sel);
	}
	public void Select()
	{
		PageEternityForest.obj.SelectList(_jInfo);
	}
}
