/*
 * Shows a before-and-after comparison for a unit's promotion, growth or awakening, or for a
 * spirit's growth. Each SetFor method records the show type and runs _set_unit or _set_spirit.
 * Those build the after snapshot from the current info, lower the matching level by one to build
 * the before snapshot, then restore it, so the page expects the level to be raised already. Rows,
 * the skill panel and the bonus line are then shown or hidden, and the board height is reduced to
 * fit. EvolStatInfo places a slot and records stats, skill count and damage ratio, and
 * UIStatChange writes one stat row.
 */
using UnityEngine;
using UnityEngine.UI;
using JClass;
using JDict;
using UtilSys;

public class PageUnitEvolution : PageTiny {
	internal enum EShowType {
		eNone,
		ePromotion,	// 승급
		eGrowth,	// 성장
		eAwaken,	// 각성
	}

	public static PageUnitEvolution obj;
	void OnEnable(){ obj=this; }

	UIStatChange[] uiStats;

	Text txtTitle;
	Text txtSkillName;
	RawImage imgSkill;
	Text txtExtraBonus;

	RectTransform rtInner;
	RectTransform rtStat;
	RectTransform rtSkill;
	RectTransform rtBoard;

	RectTransform rtSkillDmg;
	
	RectTransform rtSlotBef;
	RectTransform rtSlotAft;

	EShowType m_eShowType;

	bool isPromotion {get{return m_eShowType==EShowType.ePromotion;}}
	
	protected override void Awake() {
		base.Awake();

		Smart.BeginSearch(this);

		// IN returns the entered transform, which is kept as the board whose height is reduced
		// later.
		rtBoard = (RectTransform)Smart.IN("Board");
		txtTitle = Smart.CHILD<Text>("Title/Text");
		rtSlotBef = (RectTransform)Smart.CHILD("Unit/SlotBF");
		rtSlotAft = (RectTransform)Smart.CHILD("Unit/SlotAT");
		rtInner = Smart.CHILD<RectTransform>("Inner");

		rtStat = Smart.CHILD<RectTransform>("Stat");
		// The four rows map to BaseStatType 1 to 4 through i + 1 in the fill methods.
		uiStats = new UIStatChange[4];
		uiStats[0] = new UIStatChange(Smart.CHILD("Stat/Str"));
		uiStats[1] = new UIStatChange(Smart.CHILD("Stat/Dex"));
		uiStats[2] = new UIStatChange(Smart.CHILD("Stat/Int"));
		uiStats[3] = new UIStatChange(Smart.CHILD("Stat/Dur"));

		rtSkillDmg = Smart.CHILD<RectTransform>("SkillDamage");
		txtExtraBonus = Smart.CHILD<Text>("SkillDamage/Text");

		rtSkill = (RectTransform)Smart.IN("Skill");
		imgSkill = Smart.CHILD<RawImage>("SkillIcon");
		txtSkillName = Smart.CHILD<Text>("Title");

		// Leaves Skill, then the final OUT leaves Board.
		Smart.OUT();

		Smart.OUT();
	}
	protected override void OnDestroy() {
		base.OnDestroy();
		if (obj == this) obj = null;
		// When the skill panel was showing and the unit info page is open, closing switches that
		// page's toggle to index 2.
		if (rtSkill.gameObject.activeSelf && PageUnitInfo.obj != null) PageUnitInfo.obj.ChangeToggle(2);
		// After an awakening the toggle is switched when the unit info page is open and the piece
		// info page is not.
		if (m_eShowType == EShowType.eAwaken && PageUnitPieceInfo.obj == null && PageUnitInfo.obj != null) PageUnitInfo.obj.ChangeToggle(2);
	}

	string _get_Title() {
		switch (m_eShowType) {
		case EShowType.ePromotion : return STR.Get("UI0059");
		case EShowType.eGrowth : return STR.Get("UI0112");
		case EShowType.eAwaken : return STR.Get("UI1749");
		default : return STR.Get("UI0000");
		}
	}

	void _set_unit() {
		txtTitle.text = STR.Get("UI0534", _get_Title());

		JUnitInfo jUnitInfo = Info.GetUnitInfo(Info.curSelViewUnitUID);
		if (jUnitInfo == null) { Debug.LogError("Wrong UID"); PageMgr.RemoveTop(); return; }

		DictUnitInfo jUnit = Info.Unit.GetUnit((short)jUnitInfo.m_sUnitID);
		if (jUnit == null) { Debug.LogError("Wrong Unit sID"); PageMgr.RemoveTop(); return; }
		// The after snapshot is built first, from the unchanged info, and gets the upgrade effect.
		EvolStatInfo jStatAft = new EvolStatInfo(m_eShowType, rtSlotAft, jUnitInfo);
		jStatAft.AddSlotEff("UpgradeIcon");

		switch (m_eShowType) {
		// The constructor reads stats, skill count and damage ratio immediately. Lowering the
		// level here, for example upgrade step 4 to 3, and raising it back below leaves jStatBef
		// with the lower level's values.
		case EShowType.ePromotion : jUnitInfo.m_byUpgStep--; break;
		case EShowType.eGrowth : jUnitInfo.m_byUnitGrade--; break;
		case EShowType.eAwaken: jUnitInfo.m_byAwakenGrade--; break;
		}

		EvolStatInfo jStatBef = new EvolStatInfo(m_eShowType, rtSlotBef, jUnitInfo);

		switch (m_eShowType) {
		case EShowType.ePromotion : jUnitInfo.m_byUpgStep++; break;
		case EShowType.eGrowth : jUnitInfo.m_byUnitGrade++; break;
		case EShowType.eAwaken : jUnitInfo.m_byAwakenGrade++; break;
		}

		switch (m_eShowType) {
		// Promotion shows whole numbers rounded up, while growth and awakening show two-decimal
		// values with the growth label on each name.
		case EShowType.ePromotion : _SetStartStat(jStatBef, jStatAft); break;
		case EShowType.eGrowth : _SetGrowthStat(jStatBef, jStatAft); break;
		case EShowType.eAwaken : _SetGrowthStat(jStatBef, jStatAft); break;
		}

		float destHeight = rtBoard.rect.height;
		// The after snapshot's count is held in byBefSkillCnt. The panel hides when both counts
		// match or that count exceeds the skill list; otherwise it shows skill index count-1, for
		// example m_listSkill[2] for count 3.
		byte byBefSkillCnt = jStatAft.skillCnt;
		byte byAftSkillCnt = jStatBef.skillCnt;

		rtSkill.gameObject.SetActive(!(byBefSkillCnt == byAftSkillCnt || byBefSkillCnt > jUnit.m_listSkill.Count));
		if(rtSkill.gameObject.activeSelf) {
			DictSkillInfo jSkillInfo = Info.Skill.Get((short)jUnit.m_listSkill[byBefSkillCnt-1]);
			imgSkill.texture = ContainerSys.TexContainer.single.GetTex(jSkillInfo.m_strIcon);
			txtSkillName.text = STR.Get("UI0533", jSkillInfo.m_strName); // xxx 획득
			TooltipCreator.Add(jSkillInfo, rtSkill.transform, false);
		} else {
			// Without a skill panel the board shrinks by 180; an extra bonus shrinks it further.
			destHeight -= 180f;
			rtBoard.sizeDelta = new Vector2(rtBoard.rect.width, destHeight);
		}

		// With the bonus line shown, the board loses a further 82 from destHeight: 600 becomes 420
		// without a skill panel, then 338.
		txtExtraBonus.transform.parent.gameObject.SetActive(jStatAft.extraBonus);
		if(jStatAft.extraBonus) {
			txtExtraBonus.text = jStatAft.extraBonusStr;
			rtBoard.sizeDelta = new Vector2(rtBoard.rect.width, destHeight - 82f);
		}
	}

	void _SetStartStat(EvolStatInfo jStatBef, EvolStatInfo jStatCur) {
		for (byte i = 0; i < 4; i++) {
			// Each side is rounded up before subtracting: 10.01 and 12.3 become 11 and 13, so the
			// change is 2.
			uiStats[i].Set(Info.GetBaseStatName((BaseStatType)(i + 1)), Mathf.CeilToInt(jStatBef.Val(i)), Mathf.CeilToInt(jStatCur.Val(i)), Mathf.CeilToInt(jStatCur.Val(i)) - Mathf.CeilToInt(jStatBef.Val(i)));
		}
	}
	
	void _SetGrowthStat(EvolStatInfo jStatBef, EvolStatInfo jStatCur) {
		for (byte i = 0; i < 4; i++) {
			// The change is rounded up to two decimals: 1.234 becomes 123.4, then 124, then 1.24.
			uiStats[i].Set(Info.GetBaseStatName((BaseStatType)(i + 1)) + " " + STR.Get("UI0112"), jStatBef.Val(i), jStatCur.Val(i), Mathf.CeilToInt((jStatCur.Val(i) - jStatBef.Val(i)) * 100f) / 100f);
		}
	}

	// 승급
	public void SetForPromotion() {
		m_eShowType = EShowType.ePromotion;
		_set_unit();
	}

	// 성장
	public void SetForGrowth() {
		m_eShowType = EShowType.eGrowth;
		_set_unit();
	}

	// 각성
	public void SetForAwaken() {
		m_eShowType = EShowType.eAwaken;
		_set_unit();
	}

	public void SetForSpiritGrowth() {
		m_eShowType = EShowType.eGrowth;
		_set_spirit();
	}

	void _set_spirit() {
		txtTitle.text = STR.Get("UI1875");

		JSpiritInfo jSpiritInfo = Info.GetSpiritInfo(Info.curSelViewSpiritUID);
		if (jSpiritInfo == null) { Debug.LogError("Wrong UID"); PageMgr.RemoveTop(); return; }

		DictSpiritInfo jSpirit = Info.Spirit.GetSpirit((short)jSpiritInfo.m_sSpiritID);
		if (jSpirit == null) { Debug.LogError("Wrong Spirit sID"); PageMgr.RemoveTop(); return; }
		EvolStatInfo jStatAft = new EvolStatInfo(m_eShowType, rtSlotAft, jSpiritInfo);
		jStatAft.AddSlotEff("UpgradeIcon");

		// Only growth lowers m_bySpiritGrade; the other types leave the info as is, so both
		// snapshots match.
		switch (m_eShowType) {
		case EShowType.ePromotion : break;
		case EShowType.eGrowth : jSpiritInfo.m_bySpiritGrade--; break;
		case EShowType.eAwaken : break;
		}

		EvolStatInfo jStatBef = new EvolStatInfo(m_eShowType, rtSlotBef, jSpiritInfo);

		switch (m_eShowType) {
		case EShowType.ePromotion: break;
		case EShowType.eGrowth: jSpiritInfo.m_bySpiritGrade++; break;
		case EShowType.eAwaken: break;
		}

		float destHeight = rtBoard.rect.height;

		// All three panels hide, and the board loses 180 plus the inner height. A shown damage
		// panel moves up by the inner height, and its own height is added back.
		rtInner.gameObject.SetActive(false);
		rtStat.gameObject.SetActive(false);
		rtSkill.gameObject.SetActive(false);
		destHeight -= 180f;

		txtExtraBonus.transform.parent.gameObject.SetActive(jStatAft.extraBonus);
		if (jStatAft.extraBonus) {
			// Ratios become percentages, and the 0.001 keeps truncation from losing a point when a
			// value like 1.15 is stored slightly below its decimal.
			int nBefVal = (int)(jStatBef.skillDamageBonus * 100 + 0.001f);
			int nAftVal = (int)(jStatAft.skillDamageBonus * 100 + 0.001f);
			txtExtraBonus.text = STR.Get("UI1983", nBefVal.ToString(), nAftVal.ToString());
			rtSkillDmg.anchoredPosition = new Vector2(rtSkillDmg.anchoredPosition.x, rtSkillDmg.anchoredPosition.y + rtInner.rect.height);
			destHeight += rtSkillDmg.rect.height;
		}

		destHeight -= rtInner.rect.height;
		rtBoard.sizeDelta = new Vector2(rtBoard.rect.width, destHeight);
	}
}

/// <summary>
/// Records the values one side of the comparison needs and places a non-clickable slot for that
/// unit or spirit under the given transform.
/// </summary>
class EvolStatInfo {
	PageUnitEvolution.EShowType m_eShowType;
	DynamicSlot m_slot;
	float[] m_statValues;
	byte m_skillCnt;
	float m_skillDamageBonus;

	public EvolStatInfo(PageUnitEvolution.EShowType eShowType, Transform trSlot, JUnitInfo jInfo) {
		m_eShowType = eShowType;

		GameObject goSlot = (GameObject) Object.Instantiate(UIContainer.single.Get("DynamicSlot"));
		m_slot = goSlot.GetComponent<DynamicSlot>();
		RectTransform rtSlot = (RectTransform)m_slot.transform;
		rtSlot.SetParent(trSlot);
		JUtil.InitTransform(rtSlot);
		rtSlot.anchoredPosition = Vector2.zero;
		m_slot.SetUnitInfo(jInfo);
		m_slot.SetBtnEnable(false);

		m_statValues = new float[4];
		for (byte i = 0; i < 4; i++) {
			switch (m_eShowType) {
			case PageUnitEvolution.EShowType.ePromotion :
			case PageUnitEvolution.EShowType.eAwaken :
				m_statValues[i] = Info.Unit.GetUnitBaseStat(jInfo, (BaseStatType)(i+1), null, true);
				break;
			case PageUnitEvolution.EShowType.eGrowth :
				m_statValues[i] = Info.Unit.GetUnitGrowthStat(jInfo, (BaseStatType)(i+1));
				break;
			}
			
			// Rounds up to two decimals, so 12.341 becomes 12.35.
			m_statValues[i] = Mathf.CeilToInt(m_statValues[i] * 100f)/100f;
		}
		JDictUnitGrade jGradeInfo = Info.Unit.GetUnitGrade((byte)jInfo.m_byUnitGrade);
		// The skill count comes from the promotion-step table, and the damage ratio from the grade
		// table.
		m_skillCnt = Info.Unit.GetUnitPromotion((byte)jInfo.m_byUpgStep).m_bySkillCnt;
		m_skillDamageBonus = (float)jGradeInfo.m_fSkillDamageRatio;
	}

	public EvolStatInfo(PageUnitEvolution.EShowType eShowType, Transform trSlot, JSpiritInfo jInfo) {
		m_eShowType = eShowType;

		GameObject goSlot = (GameObject)Object.Instantiate(UIContainer.single.Get("DynamicSlot"));
		m_slot = goSlot.GetComponent<DynamicSlot>();
		RectTransform rtSlot = (RectTransform)m_slot.transform;
		rtSlot.SetParent(trSlot);
		JUtil.InitTransform(rtSlot);
		rtSlot.anchoredPosition = Vector2.zero;
		m_slot.SetSpiritInfo(jInfo);
		m_slot.SetBtnEnable(false);

		// Spirit snapshots record no stat values; _set_spirit uses only their damage ratio, bonus
		// flag and slot.
		JDictSpiritGrade jGradeInfo = Info.Spirit.GetSpiritGrade((byte)jInfo.m_bySpiritGrade);
		m_skillCnt = jGradeInfo.m_bySkillCnt;
		m_skillDamageBonus = (float)jGradeInfo.m_fSkillRatio;
	}

	public void AddSlotEff(string effName) {
		m_slot.AddEffect(effName, string.Empty, 1f);
	}

	public float Val(int i) { return (i < m_statValues.Length ? m_statValues[i] : 0f); }
	public byte skillCnt { get { return m_skillCnt; } }
	public float skillDamageBonus { get { return m_skillDamageBonus; } }
	/// <summary>
	/// Awakening always shows the bonus, growth only when the ratio exceeds 1, and promotion never.
	/// </summary>
	public bool extraBonus { get {
			switch (m_eShowType) {
			case PageUnitEvolution.EShowType.eAwaken : return true;
			case PageUnitEvolution.EShowType.eGrowth : return m_skillDamageBonus > 1f;
			}
			return false;
			} }
	public string extraBonusStr { get {
			switch (m_eShowType) {
			case PageUnitEvolution.EShowType.eAwaken : return STR.Get("UI1769", Info.Unit.GetUnitAwakenBonusLv(1).ToString()); // 소모하는 각성 전설석 수에 비례
			// A ratio of 1.25 becomes 125, so the text gets "+25".
			case PageUnitEvolution.EShowType.eGrowth : return STR.Get("UI1251", "+" + ((int)(m_skillDamageBonus*100+0.001f)-100).ToString()); // Skill 성장치 비례
			}
			return string.Empty;
		} }
}

class UIStatChange {
	Text txtName;
	Text txtBefore;
	Text txtAfter;
	Text txtChange;

	public UIStatChange(Transform tr) {
		txtName = Any.CHILD<Text>(tr, "Name");
		txtBefore = Any.CHILD<Text>(tr, "Before");
		txtAfter = Any.CHILD<Text>(tr, "After");
		txtChange = Any.CHILD<Text>(tr, "Changed");
	}
	/// <summary>
	/// Values use the default float ToString, so the whole numbers from promotion print without
	/// decimals.
	/// </summary>
	public void Set(string name, float before, float after, float changes) {
		txtName.text = name;
		txtBefore.text = before.ToString();
		txtAfter.text = after.ToString();
		txtChange.text = "+" + changes.ToString();
	}
}
