/*
 * Shows one unit and drives its upgrade requests. Awake binds the texts, tabs, panels, equipment
 * slots and skill elements. Start shows the first tab and draws everything with the 3D model.
 * RefreshUnitInfo redraws from the account's data, and answer handlers call its parts
 * (RefreshSkillInfo, RefreshSkillPt, SetSkillLevel). Growth, promotion and skill-point purchase
 * check locally, open a confirm box, and then the Finish methods recheck and send. Multi-step
 * equipment upgrades are queued as actions, and _send runs them one at a time, each waiting for
 * sendNext before the next.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using JClass;
using JDict;
using FenviDex;

/// <summary>
/// "PopupUnitInfo": one unit (Info.curSelViewUnitUID, or a unit not owned yet by
/// Info.curSelOnlyViewUnitID) in 3D beside its panels: equipment (a slot opens the equipment
/// upgrade), abilities, skills, and where to get its pieces. The buttons grow the unit's grade
/// (pieces and gold), promote it (level and gold), level up skills (skill points, bought with
/// cubic), and upgrade all equipment at once; those "one click" upgrades send one request per
/// piece of equipment, each after the answer to the one before (sendNext).
/// </summary>
public class PageUnitInfo : PageWorldGUI
{
	const int TAB_COUNT = 4;		// 0 equipment, 1 ability, 2 skill, 3 gain
	/// <summary>
	/// Slot count under "Panel0"; equipment keys at or past it are skipped.
	/// </summary>
	const int EQUIP_COUNT = 9;
	const int SKILL_COUNT = 4;
	/// <summary>
	/// Seconds, in unscaled time, that _send waits for sendNext before it drops the rest of the
	/// queue.
	/// </summary>
	const float SEND_TIMEOUT = 30f;

	public static PageUnitInfo obj;

	/// <summary>
	/// _send clears this before each request and waits until it becomes true.
	/// </summary>
	[HideInInspector] public bool sendNext = false;

	Text textName;
	Text textLv;
	Text textGrade;
	Text textAtk;
	Text textPiece;
	Image imgExp;
	Text textAbility;
	Text textSkillPt;
	RectTransform rtGainList;
	Toggle[] tabs = new Toggle[TAB_COUNT];
	GameObject[] panels = new GameObject[TAB_COUNT];
	List<DynamicSlot> listEquipSlot = new List<DynamicSlot>();
	List<SkillElt> listSkillElt = new List<SkillElt>();
	List<GainElt> listGain = new List<GainElt>();

	/// <summary>
	/// Slot index remembered by PopupItemUpgrade; OneClickEquipPromotion promotes the equipment at
	/// this index.
	/// </summary>
	byte selEquipIdx;
	/// <summary>
	/// The queue now running, if any; a new queue stops it, and it is null once done or timed out.
	/// </summary>
	Coroutine coroutineSend;

	/// <summary>
	/// Null when no owned unit is on view; the page then works in view-only mode.
	/// </summary>
	JUnitInfo curUnit { get { return Info.curSelViewUnitUID != -1 ? Info.GetUnitInfo(Info.curSelViewUnitUID) : null; } }
	short curUnitID
	{
		get
		{
			JUnitInfo unit = curUnit;
			// For a view-only unit, curSelOnlyViewUnitID gives the dictionary ID, so the panels
			// still have data.
			return unit != null ? (short)unit.m_sUnitID : Info.curSelOnlyViewUnitID;
		}
	}

	protected override void Awake()
	{
		obj = this;
		base.Awake();

		Smart.BeginSearch(this);
		// The child lookups below are made between IN("Board") and OUT.
		Smart.IN("Board");
		textName = Smart.CHILD<Text>("Name");
		textLv = Smart.CHILD<Text>("Lv");
		textGrade = Smart.CHILD<Text>("Grade");
		textAtk = Smart.CHILD<Text>("Atk");
		textPiece = Smart.CHILD<Text>("Piece");
		imgExp = Smart.CHILD<Image>("Exp");
		for (int i = 0; i < TAB_COUNT; i++)
		{
			// A separate copy per pass: the lambda would otherwise capture the shared loop
			// variable and see TAB_COUNT.
			int idx = i;
			tabs[i] = Smart.CHILD<Toggle>("Tabs/Tab" + i);
			// Only a tab being turned on switches panels; the one turned off is ignored.
			tabs[i].onValueChanged.AddListener(delegate (bool on) { if (on) ChangeToggle(idx); });
			panels[i] = Smart.CHILD("Panel" + i).gameObject;
		}
		for (int i = 0; i < EQUIP_COUNT; i++)
		{
			DynamicSlot slot = Smart.CHILD<DynamicSlot>("Panel0/EquipSlot_" + i);
			slot.slotType = DynamicSlot.ESlotType.EquipItemInfo;
			listEquipSlot.Add(slot);
		}
		textAbility = Smart.CHILD<Text>("Panel1/Ability");
		for (int i = 0; i < SKILL_COUNT; i++)
			listSkillElt.Add(Smart.CHILD<SkillElt>("Panel2/SkillElt_" + i));
		textSkillPt = Smart.CHILD<Text>("Panel2/SkillPt");
		rtGainList = Smart.CHILD<RectTransform>("Panel3/GainList");
		Smart.OUT();
	}

	protected override void Start()
	{
		base.Start();
		ChangeToggle(0);
		RefreshUnitInfo(true);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this)
			obj = null;
		if (!offExtraUICam)
			PageMgr.UseExtraUICam(false);
	}

	public void ChangeToggle(int idx)
	{
		for (int i = 0; i < TAB_COUNT; i++)
		{
			panels[i].SetActive(i == idx);
			// Setting isOn fires the listener, which calls back into this method; since it only
			// writes when the value differs, the second call changes nothing and the recursion
			// stops there.
			if (tabs[i].isOn != (i == idx))
				tabs[i].isOn = (i == idx);
		}
		// The gain list is rebuilt each time its tab is shown.
		if (idx == 3)
			RefreshGainDunList(curUnitID);
	}

	// ------------------------------------------------------------------ refresh

	/// <summary>
	/// Redraws the panels from the account's data. refreshModel also rebuilds the 3D unit,
	/// refreshAwakenButton the marks of the awaken and piece buttons.
	/// </summary>
	public void RefreshUnitInfo(bool refreshModel = false, bool resetTab = false, bool refreshAwakenButton = false)
	{
		DictUnitInfo dict = Info.Unit.GetUnit(curUnitID);
		// An unknown unit ID leaves the whole page as it was.
		if (dict == null)
			return;
		JUnitInfo unit = curUnit;

		// The model uses the unit's upgrade step and costume, or step 0 and costume -1 when the
		// unit is not owned.
		if (refreshModel && world != null && world.worldGUI != null)
			world.worldGUI.SetUnit(dict, unit != null ? (byte)unit.m_byUpgStep : (byte)0, true, unit != null ? (short)unit.m_sCostumeID : (short)-1);

		if (resetTab)
			ChangeToggle(0);

		textName.text = dict.m_strName;
		int pieces = Info.jAccountInfo.GetAmount(EMoneyType.eUnitPiece, curUnitID);

		if (unit != null)
		{
			int nLv = Info.Unit.GetUnitLv((int)unit.m_nUnitExp);
			textLv.text = STR.Get("UI0135", nLv.ToString());
			textGrade.text = Info.GetGradeColor(Info.Unit.GetUnitPromotion((byte)unit.m_byUpgStep), string.Empty, true);
			textAtk.text = STR.Get("UI0052", Info.Dict.GetUnitBattleScore(unit).ToString());

			int nLvMinExp = Info.Unit.GetUnitMaxExp(nLv - 1);
			// The bar covers only the current level's span: with a level-4 cap of 1000, a level-5
			// cap of 1500 and 1250 exp, it fills 250/500 = 0.5. The span is at least 1, so the
			// division never uses zero.
			int nLvUpExp = Mathf.Max(1, Info.Unit.GetUnitMaxExp(nLv) - nLvMinExp);
			imgExp.fillAmount = Mathf.Clamp01(((int)unit.m_nUnitExp - nLvMinExp) / (float)nLvUpExp);

			textPiece.text = pieces.ToString() + "/" + Info.GetUnitPieceCount_Max((byte)unit.m_byUnitGrade).ToString();
		}
		else
		{
			textLv.text = string.Empty;
			textGrade.text = string.Empty;
			textAtk.text = string.Empty;
			imgExp.fillAmount = 0f;
			// An unowned unit shows its piece count against the piece maximum of the grade one
			// below its creation grade.
			textPiece.text = pieces.ToString() + "/" + Info.GetUnitPieceCount_Max((byte)(dict.m_byCreateGrade - 1)).ToString();
		}

		_refresh_equip(dict, unit);
		_refresh_ability(dict, unit);
		RefreshSkillInfo(unit);
		RefreshSkillPt();

		if (refreshAwakenButton)
			AlarmIcon.CheckAlarms();
	}

	void _refresh_equip(DictUnitInfo dict, JUnitInfo unit)
	{
		for (int i = 0; i < listEquipSlot.Count; i++)
			listEquipSlot[i].Init();

		Dictionary<byte, JDictEquipInfo> dictEquip = Info.Item.GetEquipInfo((short)dict.m_sUnitID);
		if (dictEquip == null)
			return;
		foreach (var it in dictEquip)
		{
			if (it.Key >= listEquipSlot.Count)
				continue;
			DynamicSlot slot = listEquipSlot[it.Key];
			slot.slotType = DynamicSlot.ESlotType.EquipItemInfo;
			// The dictionary entry is set first, and the owned equipment, where there is one, is
			// drawn over it.
			slot.SetEquipItemDict(it.Value);
			JEquipmentInfo equip;
			if (unit != null && unit.m_dictEquipment.TryGetValue(it.Key, out equip))
				slot.SetEquipItemInfo(equip, unit.m_nUnitUID, false, true, false);
			// Slot buttons work only for an owned unit.
			slot.SetBtnEnable(unit != null);
		}
	}

	void _refresh_ability(DictUnitInfo dict, JUnitInfo unit)
	{
		if (unit == null)
		{
			// An unowned unit shows its dictionary description instead of numbers.
			textAbility.text = dict.m_strDesc;
			return;
		}

		// As PageAnotherUnitInfo shows them: the unit's own abilities (mode 2), then what equipment,
		// transcendence and training add (mode 3), without battle buffs.
		UtilSys.JFloat[] buffVal = new UtilSys.JFloat[62];
		for (int i = 0; i < buffVal.Length; i++)
			buffVal[i] = 0f;

		string str = string.Empty;
		AbilityType[] types = { AbilityType.MaxHP, AbilityType.Attack, AbilityType.PhysicDefence, AbilityType.MagicDefence,
								AbilityType.Critical, AbilityType.Hit, AbilityType.Dodge };
		foreach (AbilityType type in types)
		{
			if (str.Length > 0) str += "\n";
			int add = Info.Dict.GetUnitAbility(unit, type, 3, buffVal);
			// Each line reads "name base", plus " (+add)" only when the mode-3 value is positive.
			str += Info.GetAbilityName((short)type) + " " + Info.Dict.GetUnitAbility(unit, type, 2, buffVal).ToString() + (add > 0 ? " (+" + add + ")" : string.Empty);
		}
		textAbility.text = str;
	}

	public void RefreshSkillInfo(JUnitInfo unit)
	{
		DictUnitInfo dict = Info.Unit.GetUnit(curUnitID);
		if (dict == null)
			return;

		int curSkillCnt = 0;
		if (unit != null)
		{
			JDictUnitPromotion promotion = Info.Unit.GetUnitPromotion((byte)unit.m_byUpgStep);
			// The promotion's skill count, or 0 when the unit is unowned or has no promotion
			// entry, goes to every skill element.
			curSkillCnt = promotion != null ? promotion.m_bySkillCnt : 0;
		}

		for (int i = 0; i < listSkillElt.Count; i++)
		{
			// Elements beyond the unit's dictionary skills are hidden.
			bool has = i < dict.m_listSkill.Count;
			listSkillElt[i].gameObject.SetActive(has);
			if (!has)
				continue;
			// Level 1 is shown when the unit is unowned or has no stored level for that skill.
			byte lv = (unit != null && i < unit.m_listSkillLv.Count) ? (byte)unit.m_listSkillLv[i] : (byte)1;
			listSkillElt[i].RefreshInfo((short)dict.m_listSkill[i], lv, i, curSkillCnt);
		}
	}

	public void RefreshSkillPt()
	{
		textSkillPt.text = Info.jAccountInfo.m_nSkillPoint.ToString();
	}

	/// <summary>The skill level-up answer: the skill at skillIdx of that unit goes up one level.</summary>
	public void SetSkillLevel(long nUnitUID, short sUnitID, byte skillIdx)
	{
		JUnitInfo unit = Info.GetUnitInfo(nUnitUID);
		if (unit == null || skillIdx >= unit.m_listSkillLv.Count)
			return;

		// Changes the account's stored level in place, so later redraws read the new level.
		unit.m_listSkillLv[skillIdx] = (byte)((byte)unit.m_listSkillLv[skillIdx] + 1);

		DictUnitInfo dict = Info.Unit.GetUnit(sUnitID);
		// Only the element of the unit on view is redrawn; other units just keep the new level.
		if (nUnitUID != Info.curSelViewUnitUID || dict == null || skillIdx >= listSkillElt.Count)
			return;
		JDictUnitPromotion promotion = Info.Unit.GetUnitPromotion((byte)unit.m_byUpgStep);
		listSkillElt[skillIdx].RefreshInfo((short)dict.m_listSkill[skillIdx], (byte)unit.m_listSkillLv[skillIdx], skillIdx,
			promotion != null ? promotion.m_bySkillCnt : 0, true);
	}

	/// <summary>Lists the dungeons and shops that give the unit's pieces.</summary>
	public void RefreshGainDunList(short sUnitID)
	{
		Dictionary<short, JDictDungeonInfo> dictGain = new Dictionary<short, JDictDungeonInfo>();
		Dictionary<byte, JDictShopInfo> dictShopGain = new Dictionary<byte, JDictShopInfo>();
		Info.GetGainList((byte)ERandomBoxRewardType.eUnitPiece, sUnitID, ref dictGain, ref dictShopGain);

		// The old rows are destroyed and the list rebuilt, dungeons first, then shops.
		foreach (GainElt elt in listGain)
			Destroy(elt.gameObject);
		listGain.Clear();

		float y = 0f;
		foreach (JDictDungeonInfo dun in dictGain.Values)
		{
			GainElt elt = _add_gain_elt(ref y);
			elt.RefreshInfo(dun, ERandomBoxRewardType.eUnitPiece, sUnitID);
		}
		foreach (JDictShopInfo shop in dictShopGain.Values)
		{
			GainElt elt = _add_gain_elt(ref y);
			elt.RefreshInfo(shop);
		}
		rtGainList.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -y);
	}

	GainElt _add_gain_elt(ref float y)
	{
		GameObject go = Instantiate(UIContainer.single.Get("GainElt")) as GameObject;
		go.name = "Elt" + listGain.Count.ToString();
		RectTransform rt = (RectTransform)go.transform;
		rt.SetParent(rtGainList);
		UtilSys.JUtil.InitTransform(rt);
		rt.anchorMin = new Vector2(0.5f, 1f);
		rt.anchorMax = new Vector2(0.5f, 1f);
		// The 4-unit gap also comes before the first row: rows 80 high sit at -44 and -128,
		// leaving y at -168, the height given to the list.
		rt.anchoredPosition = new Vector2(0f, y - 4f - rt.rect.height * 0.5f);
		y -= rt.rect.height + 4f;

		GainElt elt = go.GetComponent<GainElt>();
		listGain.Add(elt);
		return elt;
	}

	// ------------------------------------------------------------------ unit

	public void ViewUnitDescription()
	{
		PageMgr.Add("PopupUnitDescription");
		PageUnitDescription.obj.RefreshDescriptionInfo(curUnitID);
	}

	public void ChangeUnit(bool bNext)
	{
		// Stepping needs the unit list page and an owned unit on view.
		if (PageUnitList.obj == null || curUnit == null)
			return;
		PageUnitList.obj.ChangeUnit(bNext, -1, -1);
		// Redrawn with the model.
		RefreshUnitInfo(true);
	}

	/// <summary>Asks before growing the unit's grade with its pieces and gold.</summary>
	public void Growth()
	{
		JUnitInfo unit = curUnit;
		if (unit == null)
			return;
		// The grade cap, the next grade's entry and the pieces are checked before any box opens;
		// gold is checked only after confirmation.
		if ((byte)unit.m_byUnitGrade >= Info.Unit.GetUnitMaxGrade())
		{
			PageMgr.AddSystemMessage("UI0127");
			return;
		}
		JDictUnitGrade grade = Info.Unit.GetUnitGrade((byte)(unit.m_byUnitGrade + 1));
		if (grade == null)
			return;
		if (Info.jAccountInfo.GetAmount(EMoneyType.eUnitPiece, (short)unit.m_sUnitID) < grade.m_nReqPieceCnt)
		{
			PageMgr.AddSystemMessage("UI0140");
			return;
		}

		PageMsgBox msg_box = PageMgr.AddMsgBox();
		msg_box.SetTitle("UI0116");
		msg_box.SetText(STR.Get("UI0022") + " " + grade.m_nReqGold.ToString());
		// "finish_growth" from the yes button leads to FinishGrowth.
		msg_box.SetBtnYes("UI0003", "finish_growth");
		msg_box.SetBtnNo("UI0118");
	}

	public void FinishGrowth()
	{
		JUnitInfo unit = curUnit;
		if (unit == null)
			return;
		JDictUnitGrade grade = Info.Unit.GetUnitGrade((byte)(unit.m_byUnitGrade + 1));
		// Gold is checked again before sending; when there is no next grade entry, the check is
		// skipped and the request still goes out.
		if (grade != null && Info.jAccountInfo.m_nGold < grade.m_nReqGold)
		{
			PageMgr.AddSystemMessage("UI0046");
			return;
		}
		JNetClient.Obj.UnitGrowth_REQ(unit.m_nUnitUID);
	}

	/// <summary>Asks before promoting the unit to its next upgrade step.</summary>
	public void Promotion()
	{
		JUnitInfo unit = curUnit;
		if (unit == null)
			return;
		// No next step entry means the unit is at its last step.
		JDictUnitPromotion next = Info.Unit.GetUnitPromotion((byte)((byte)unit.m_byUpgStep + 1));
		if (next == null)
		{
			PageMgr.AddSystemMessage("UI0127");
			return;
		}
		// The unit's level comes from its experience; below the demand level, the level is shown
		// in the message.
		if (Info.Unit.GetUnitLv((int)unit.m_nUnitExp) < next.m_nDemandLv)
		{
			PageMgr.AddSystemMessage("UI0403", next.m_nDemandLv.ToString());
			return;
		}

		PageMsgBox msg_box = PageMgr.AddMsgBox();
		msg_box.SetTitle("UI0116");
		msg_box.SetText(STR.Get("UI0022") + " " + next.m_nDemandGold.ToString());
		msg_box.SetBtnYes("UI0003", "finish_unit_promotion");
		msg_box.SetBtnNo("UI0118");
	}

	public void FinishPromotion()
	{
		JUnitInfo unit = curUnit;
		if (unit == null)
			return;
		JDictUnitPromotion next = Info.Unit.GetUnitPromotion((byte)((byte)unit.m_byUpgStep + 1));
		// As in FinishGrowth, a missing step entry skips the gold check.
		if (next != null && Info.jAccountInfo.m_nGold < next.m_nDemandGold)
		{
			PageMgr.AddSystemMessage("UI0046");
			return;
		}
		JNetClient.Obj.UnitPromotion_REQ(unit.m_nUnitUID);
	}

	/// <summary>Offers skill points for cubic, as many times a day as the VIP step allows.</summary>
	public void BuySkillPoint()
	{
		// No daily purchases at this VIP step: the message names the lowest VIP step that has any.
		if (Info.GetVIPCount(ERefreshBuyType.eBuySkillPointCnt) <= 0)
		{
			int leastVIP = Info.GetLeastVIP(ERefreshBuyType.eBuySkillPointCnt);
			PageMgr.AddRoadToVIP(STR.Get("UI0547", leastVIP.ToString()), leastVIP);
			return;
		}
		// Today's purchases are used up.
		if (Info.CheckCountMaxVIPRefresh(ERefreshBuyType.eBuySkillPointCnt) == false)
		{
			PageMgr.AddSystemMessage("UI1345");
			return;
		}

		byte currCount = Info.jAccountInfo.m_byBuySkillPointCnt;
		byte maxCount = Info.GetVIPCount(ERefreshBuyType.eBuySkillPointCnt);
		string price = Info.GetVIPRefreshPrice(ERefreshBuyType.eBuySkillPointCnt).ToString();

		PageMsgBox msg_box = PageMgr.AddMsgBox();
		msg_box.SetTitle("UI0000");
		// The box shows purchases used against the day's maximum, then the cubic price.
		msg_box.SetText(STR.Get("UI1031", currCount.ToString(), maxCount.ToString()) + "\n"
			+ MoneyInfo.GetTypeName(EMoneyType.eCubic) + " " + price);
		msg_box.SetBtnYes("UI0003", "finish_buy_skillpt");
		msg_box.SetBtnNo("UI0118");
	}

	public void FinishBuySkillPoint()
	{
		// Both checks are made again before sending.
		if (Info.CheckCountVIPRefresh(ERefreshBuyType.eBuySkillPointCnt) == false)
		{
			PageMgr.AddRoadToVIP("UI1093");
			return;
		}
		if (Info.jAccountInfo.m_nCubic < Info.GetVIPRefreshPrice(ERefreshBuyType.eBuySkillPointCnt))
		{
			PageMgr.AddNotEnoughCubic();
			return;
		}
		JNetClient.Obj.SkillPointBuy_REQ();
	}

	/// <summary>
	/// Taps on the 3D unit: the unit's motion counts as seen; once every unit's motion has been
	/// seen, the "battle check" achievement (1003) is decided.
	/// </summary>
	public void CheckUnitMotionView()
	{
		short unitID = curUnitID;
		if (unitID == -1)
			return;
		Info.SetAchieveUnitMotion(unitID);
		// The achievement is passed on only when the seen list is at least as long as the unit
		// dictionary.
		if (Info.GetAchieveUnitMotionList().Count < Info.Unit.dicUnit.Count)
			return;
		AchieveTag.obj.AddAchieveType(1003, true);
		AchieveTag.obj.AchieveCheckStart();
	}

	// ------------------------------------------------------------------ equipment

	public void PopupItemUpgrade(byte equipIdx)
	{
		JUnitInfo unit = curUnit;
		if (unit == null)
			return;
		selEquipIdx = equipIdx;

		JEquipmentInfo equip;
		// equip stays null for an empty slot, and the upgrade page gets it that way.
		unit.m_dictEquipment.TryGetValue(equipIdx, out equip);
		PageItemUpgrade page = (PageItemUpgrade)PageMgr.Add("PopupItemUpgrade");
		page.ChangeEquipItem(false, equipIdx, equip);
	}

	/// <summary>Opens the planner that smelts or enchants all equipment to a chosen level.</summary>
	public void OpenCustomUpgrade(int type)
	{
		JUnitInfo unit = curUnit;
		if (unit == null)
			return;
		PageEquipCustomUpg page = (PageEquipCustomUpg)PageMgr.Add("PopupEquipCustomUpg");
		// type is cast back to EUpgradeType; the commands pass eSmelt or eEnchant.
		page.SetUpgradeInfo(unit.m_nUnitUID, (PageItemUpgrade.EUpgradeType)type);
	}

	List<JDictEquipInfo> _equip_dicts()
	{
		List<JDictEquipInfo> list = new List<JDictEquipInfo>();
		// Empty list when the unit has no equipment dictionary.
		Dictionary<byte, JDictEquipInfo> dictEquip = Info.Item.GetEquipInfo(curUnitID);
		if (dictEquip != null)
			list.AddRange(dictEquip.Values);
		return list;
	}

	public void OneClickEquipPromotion()
	{
		JUnitInfo unit = curUnit;
		if (unit == null)
			return;
		foreach (JDictEquipInfo equip in _equip_dicts())
		{
			// Only the first entry at the remembered slot is sent.
			if (equip.m_byEquipIdx != selEquipIdx)
				continue;
			JNetClient.Obj.EquipPromotion_REQ(unit.m_nUnitUID, equip.m_sEquipID);
			return;
		}
	}

	public void OneClickAllEquipLevelUp()
	{
		JUnitInfo unit = curUnit;
		if (unit == null)
			return;
		JNetClient.Obj.EquipItemLvUpMaxFull_REQ(unit.m_nUnitUID);
	}

	public void OneClickAllEquipPromotion()
	{
		JUnitInfo unit = curUnit;
		if (unit == null)
			return;
		// One promotion request per dictionary equipment, queued so each waits for the answer to
		// the one before.
		List<System.Action> sends = new List<System.Action>();
		foreach (JDictEquipInfo equip in _equip_dicts())
		{
			short equipID = equip.m_sEquipID;
			// Per-pass copies captured by the lambda, so each action sends its own equipment.
			long uid = unit.m_nUnitUID;
			sends.Add(() => JNetClient.Obj.EquipPromotion_REQ(uid, equipID));
		}
		_send_sequence(sends);
	}

	/// <summary>Smelts every piece of equipment up to the step and grade the plan shows.</summary>
	public void OneClickAllEquipSmelting(EquipUpgradeInfo target)
	{
		JUnitInfo unit = curUnit;
		if (unit == null || target == null)
			return;
		// Removes the top page before the queue starts.
		PageMgr.RemoveTop();

		long uid = unit.m_nUnitUID;
		List<System.Action> sends = new List<System.Action>();
		foreach (var pair in target.dictEquipInfo)
		{
			byte idx = pair.Key;
			JEquipmentInfo to = pair.Value;
			JEquipmentInfo from;
			// Missing equipment starts at grade 0, step 0.
			unit.m_dictEquipment.TryGetValue(idx, out from);
			int grade = from != null ? (byte)from.m_bySmeltingGrade : 0;
			int step = from != null ? (byte)from.m_bySmeltingStep : 0;
			while (grade < (byte)to.m_bySmeltingGrade)
			{
				JDictEquipSmeltingInfo cur = Info.Item.GetEquipSmeltingInfo((byte)grade);
				// A grade without smelting info stops the climb; the final steps are still added
				// if the step is short.
				if (cur == null)
					break;
				if (step < cur.m_byStep)
				{
					// Fills the rest of the current grade's steps, then grades up. For example,
					// from grade 1 step 2 to grade 3 step 1, with 5 steps per grade: step up 3,
					// grade up, step up 5, grade up, step up 1.
					byte cnt = (byte)(cur.m_byStep - step);
					sends.Add(() => JNetClient.Obj.SmeltingStepUp_REQ(uid, idx, cnt));
				}
				sends.Add(() => JNetClient.Obj.SmeltingGradeUp_REQ(uid, idx));
				grade++;
				step = 0;
			}
			if (step < (byte)to.m_bySmeltingStep)
			{
				byte cnt = (byte)((byte)to.m_bySmeltingStep - step);
				sends.Add(() => JNetClient.Obj.SmeltingStepUp_REQ(uid, idx, cnt));
			}
		}
		_send_sequence(sends);
	}

	/// <summary>Enchants every piece of equipment from its level up to the level the plan for targetLevel gives it.</summary>
	public void OneClickAllEquipEnchanting(Dictionary<byte, JEquipmentInfo> curEquipInfo, Dictionary<byte, EquipUpgradeInfo> dictUpgrade, byte startLevel, byte targetLevel)
	{
		JUnitInfo unit = curUnit;
		EquipUpgradeInfo plan;
		if (unit == null || curEquipInfo == null || dictUpgrade == null || !dictUpgrade.TryGetValue(targetLevel, out plan))
			return;
		PageMgr.RemoveTop();

		long uid = unit.m_nUnitUID;
		List<System.Action> sends = new List<System.Action>();
		foreach (var pair in curEquipInfo)
		{
			JEquipmentInfo to;
			// Slots the plan leaves out, or at or below the current level, are skipped.
			if (!plan.dictEquipInfo.TryGetValue(pair.Key, out to) || (short)to.m_sEnchantLevel <= (short)pair.Value.m_sEnchantLevel)
				continue;
			byte idx = pair.Key;
			// Levels gained in one request: from 3 to 10 sends a count of 7.
			byte cnt = (byte)((short)to.m_sEnchantLevel - (short)pair.Value.m_sEnchantLevel);
			sends.Add(() => JNetClient.Obj.EquipEnchantLevelUp_REQ(uid, idx, cnt));
		}
		_send_sequence(sends);
	}

	void _send_sequence(List<System.Action> sends)
	{
		// Nothing queued: a running chain keeps going.
		if (sends.Count == 0)
			return;
		// Only one chain runs; starting one abandons the sends left in the old one.
		if (coroutineSend != null)
			StopCoroutine(coroutineSend);
		coroutineSend = StartCoroutine(_send(sends));
	}

	IEnumerator _send(List<System.Action> sends)
	{
		foreach (System.Action send in sends)
		{
			sendNext = false;
			send();
			// Unscaled time, so the timeout still runs while the time scale is zero.
			float timeToSend = Time.unscaledTime;
			while (!sendNext)
			{
				if (Time.unscaledTime - timeToSend > SEND_TIMEOUT)
				{
					coroutineSend = null;
					// On timeout the remaining sends are dropped and no redraw happens.
					yield break;
				}
				yield return null;
			}
		}
		coroutineSend = null;
		// One redraw after the whole chain is answered.
		RefreshUnitInfo();
	}

	public override void ExcuteCommand(string cmd)
	{
		switch (cmd)
		{
			case "growth":				Growth(); return;
			case "levelup":			if (curUnit != null) PageMgr.Add("PopupUnitLevelUp"); return;
			case "piece_info":			if (curUnit != null) PageMgr.Add("PopupUnitPieceInfo"); return;
			case "promotion":			Promotion(); return;
			case "buy_skillpt":			BuySkillPoint(); return;
			case "unit_prev":			ChangeUnit(false); return;
			case "unit_next":			ChangeUnit(true); return;
			case "description":			ViewUnitDescription(); return;
			// Only the request is sent here; nothing on this page opens.
			case "costume":				FenviDex.JNetClient.Obj.CostumeSellList_REQ(); return;
			case "equip_smelt":			OpenCustomUpgrade((int)PageItemUpgrade.EUpgradeType.eSmelt); return;
			case "equip_enchant":		OpenCustomUpgrade((int)PageItemUpgrade.EUpgradeType.eEnchant); return;
			case "equip_lvup_all":
				// The yes button of the confirm box issues "one_click_all_equip_levelup";
				// "equip_promotion_all" below works the same way.
				ExcuteCommand("+MsgBox,Title:UI0116,Text:UI0410,BtnYes:UI0003/one_click_all_equip_levelup,BtnNo:UI0118");
				return;
			case "equip_promotion_all":
				ExcuteCommand("+MsgBox,Title:UI0116,Text:UI0410,BtnYes:UI0003/one_click_all_equip_promotion,BtnNo:UI0118");
				return;
		}
		base.ExcuteCommand(cmd);
	}
}
