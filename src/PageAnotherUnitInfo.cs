/*
 * Shows another player's unit roster and the details of one chosen unit in five tabs: unit,
 * equipment, ability, skill and added ability. Awake and Start cache the widgets. Awake looks
 * under this page's own hierarchy, and Start looks under the shared world GUI. SetAnotherUnit
 * reads the unit UID and dictionaries held in Info.anotherInfo, sets the title and builds the slot
 * grid, and SetUnitList selects the matching unit. RefreshAnotherUnitInfo sums passive, spirit,
 * relation and costume buffs into one array and fills every tab from it. Start refreshes with
 * m_curSelUnitInfo, so that field must be set by then. Hide resets Info.anotherInfo.
 */
using UnityEngine;
using System.Collections.Generic;
using UtilSys;
using UnityEngine.UI;
using ContainerSys;

// 유닛 정보 페이지
public class PageAnotherUnitInfo : PageWorldGUI {
	/// <summary>
	/// Height of one stat row. It is also the per-line height unit that SetAbilityStatInfo
	/// multiplies to size its text block.
	/// </summary>
	private const float STAT_ELT_SIZE = 40f;	// 능력치 표시 크기
	/// <summary>
	/// Serves as spacing in pixels and also as a rounding factor. Mathf.CeilToInt(v * GAP) / GAP
	/// rounds up to one decimal, so 3.21 becomes 32.1, then 33, then 3.3.
	/// </summary>
	private const float GAP = 10f;				// 간격
	/// <summary>
	/// Set as both the font size and the best-fit maximum, so best fit can only shrink text below
	/// this size.
	/// </summary>
	private const int STAT_FONT_SIZE = 30;		// 능력치 표시 폰트 크기

	/// <summary>
	/// The int value of each tab is its index into m_listTabOn and the argument OnChangeTab
	/// receives, so this order must match the tab images.
	/// </summary>
	private enum EAnotherTabType {
		eUnit = 0,	// 유닛 정보
		eEquip,		// 장비 정보
		eAbility,	// 능력치 정보
		eSkill,		// 스킬 정보
		eAddAbility,// 추가 능력치 정보
		/// <summary>
		/// Marks that no tab is shown yet, so OnChangeTab has no previous tab image to turn off.
		/// </summary>
		eNone,
	}

	/// <summary>
	/// The whole objElt is passed to UIEnabler.Set, which marks the skill as open or locked.
	/// </summary>
	private class AnotherSkillElt {
		public GameObject objElt;
		public RawImage imgIcon;	// 스킬 아이콘 이미지
		public Text textSkillName;	// 스킬 명
	}

	/// <summary>
	/// One training achievement. Its icon and text alpha are dimmed until the goal is reached.
	/// </summary>
	private class AnotherBenefit {
		public Image imgIcon;
		public Text textDesc;
	}

	/// <summary>
	/// Slot position is the transcend dictionary key minus one.
	/// </summary>
	private class AnotherTranscendEffElt {
		public RawImage imgIcon;	// 아이콘
		public Text textName;		// 이름
		public Text textDesc;		// 설명
	}

	/// <summary>
	/// Slot position is the ability book's stat type minus one.
	/// </summary>
	private class AnotherAbilityBookElt {
		public DynamicSlot slotItem;		// 슬롯 
		public Text textName;		// 이름
		public Text textDesc;		// 설명
	}

	/// <summary>
	/// Set in OnEnable. OnDestroy clears it only while it still points at this instance, so a newer
	/// instance is not cleared.
	/// </summary>
	public static PageAnotherUnitInfo obj = null;

	// 제목
	private Text m_textTitle = null;
	// 보유 유닛 목록
	private RectTransform m_rtUnitList = null;

	// 보유 유닛 표시
	private List<JClass.JUnitInfo> m_listUnitInfo = new List<JClass.JUnitInfo>();			// 보유 유닛 목록 (표시용)
	/// <summary>
	/// Kept in the same order as the sorted m_listUnitInfo. m_nSelectUnitIndex indexes into this
	/// list.
	/// </summary>
	private List<DynamicSlot> m_listUnitSlot = new List<DynamicSlot>();						// 유닛 정보 슬롯 리스트
	/// <summary>
	/// Set by RefreshSelectUnitInfo. The equipment effect maths and Start read it.
	/// </summary>
	private JClass.JUnitInfo m_curSelUnitInfo = null;										// 선택 유닛 정보

	// 탭
	public List<Image> m_listTabOn = new List<Image>();
	/// <summary>
	/// Stays eNone until the first OnChangeTab call.
	/// </summary>
	private EAnotherTabType m_eTab = EAnotherTabType.eNone;

	/// <summary>
	/// Nine slots, indexed by each equipment's m_byIdx.
	/// </summary>
	private List<DynamicSlot> m_listEquipSlot = new List<DynamicSlot>();
	/// <summary>
	/// Four effect lines. Lines beyond the equipment's effect count are blanked.
	/// </summary>
	private List<Text> m_listEquipEffect = new List<Text>();
	/// <summary>
	/// Left-column base stat texts, created on first use and reused after that. The text for stat
	/// type i is at index i - 1.
	/// </summary>
	private List<Text> m_listStatInfo = new List<Text>();
	/// <summary>
	/// Right-column growth texts, same indexing as m_listStatInfo.
	/// </summary>
	private List<Text> m_listGrowthInfo = new List<Text>();
	private List<AnotherSkillElt> m_listAnotherSkillElt = new List<AnotherSkillElt>();
	/// <summary>
	/// Three training stat values, filled from training stat keys 1 to 3.
	/// </summary>
	private List<Text> m_listTrainingStat = new List<Text>();
	private List<AnotherBenefit> m_listAnotherBenefit = new List<AnotherBenefit>();
	private List<AnotherTranscendEffElt> m_listAnotherTranscend = new List<AnotherTranscendEffElt>();
	private List<AnotherAbilityBookElt> m_listAnotherAbilityBook = new List<AnotherAbilityBookElt>();

	// 캐릭터 정보
	private RectTransform m_rtUnitInfo = null;
	private RectTransform m_rtEquipInfo = null;			// 장비 정보 탭
	private RectTransform m_rtAbilityInfo = null;		// 능력치 정보 탭
	private RectTransform m_rtSkillInfo = null;			// 특성 정보 탭
	private RectTransform m_rtAddAbilityInfo = null;	// 추가 능력치 정보 탭
	private RectTransform m_rtAddAbilityList = null;	// 추가 능력치 목록
	private RectTransform m_rtTraniningInfo = null;		// 훈련 정보
	private RectTransform m_rtTranscendInfo = null;		// 초월 정보
	private RectTransform m_rtAbilityBookInfo = null;	// 마도서 정보

	private Text m_textUnitName = null;		// 유닛 이름

	// 유닛 기본 정보
	private GradeStar m_gradeStar = null;		// 성급
	private Text m_textGrade = null;
	private Text m_textGradeNum = null;
	private Text m_textLv = null;				// 레벨
	private Text m_textLvNum = null;
	private Text m_textAtk = null;				// 전투 점수
	private Text m_textAtkNum = null;
	private RectTransform m_rtExp = null;		// 경험치
	private RectTransform m_rtPiece = null;		// 영웅 조각
	private RectTransform m_rtAwakenStone = null;	// 각성석

	// 장비 정보
	private Text m_textEquipName = null;
	private Text m_textEnchant = null;
	/// <summary>
	/// The enchant text's Y position from Awake. RefreshEquipItemInfo always repositions from this
	/// fixed base, so repeated refreshes do not pile up offsets.
	/// </summary>
	private float m_fEnchantOriPosY = 0f;
	/// <summary>
	/// Starts at 0, so the equipment in slot 0 is highlighted and described first.
	/// </summary>
	private byte m_bySelectEquipIndex = 0;

	// 능력치 정보
	private RectTransform m_rtAbilityDesc = null;
	/// <summary>
	/// Created once by SetAbilityInfo and reused on later refreshes.
	/// </summary>
	private Text m_textBaisStatInfo = null;
	/// <summary>
	/// Created once by SetAbilityStatInfo and reused on later refreshes.
	/// </summary>
	private Text m_textAbilityDesc = null;

	/// <summary>
	/// -1 means no unit slot is highlighted.
	/// </summary>
	private int m_nSelectUnitIndex = -1;

	public PageAnotherUnitInfo() { }

	void OnEnable() {
		obj = this;
	}

	/// <summary>
	/// offExtraUICam comes from the base page. When it is false, the extra UI camera is switched
	/// off on destroy.
	/// </summary>
	override protected void OnDestroy() {
		base.OnDestroy();

		if (obj == this) {
			obj = null;
		}

		if (offExtraUICam == false) {
			PageMgr.UseExtraUICam(false);
		}
	}

	/// <summary>
	/// Smart.IN and Smart.OUT step into and out of child paths, so each CHILD path is relative to
	/// the current step. A reordered block would look under the wrong parent.
	/// </summary>
	override protected void Awake() {
		base.Awake();

		Smart.BeginSearch(this);
		Smart.IN("Board");
		// 제목
		m_textTitle = Smart.CHILD<Text>("Title/Text");
		// 유저 정보
		Smart.IN("AccountInfo");
		// 보유 유닛 검색
		m_rtUnitList = Smart.CHILD<RectTransform>("UnitListInfo/ScrollGroup/UnitList");
		Smart.OUT();
		// 선택 유닛
		Smart.IN("SelectInfo");
		// 유닛 정보
		m_rtUnitInfo = Smart.CHILD<RectTransform>("UnitInfo");
		m_textUnitName = m_rtUnitInfo.CHILD<Text>("TitleBack/UnitName");
		// 장비 정보
		m_rtEquipInfo = Smart.CHILD<RectTransform>("EquipInfo");
		// The loop counts here and below (9 equip slots, 4 effects, 4 skills, 3 training stats, 4
		// benefits, 3 transcend, 3 books) must match the numbered children in the prefab.
		for (int i = 0; i < 9; ++i) {
			DynamicSlot elt = m_rtEquipInfo.CHILD<DynamicSlot>("EquipItem/EquipSlot_" + i);
			m_listEquipSlot.Add(elt);
		}
		m_textEquipName = m_rtEquipInfo.CHILD<Text>("EquipEffectInfo/TitleBack/ItemName");
		for (int i = 0; i < 4; ++i) {
			m_listEquipEffect.Add(m_rtEquipInfo.CHILD<Text>("EquipEffectInfo/Effect_" + i));
		}
		m_textEnchant = m_rtEquipInfo.CHILD<Text>("EquipEffectInfo/TextEnchant");
		// Captured before any repositioning so it keeps the layout's own value.
		m_fEnchantOriPosY = m_textEnchant.rectTransform.anchoredPosition.y;
		// 능력치 정보
		m_rtAbilityInfo = Smart.CHILD<RectTransform>("AbilityInfo");
		m_rtAbilityDesc = m_rtAbilityInfo.CHILD<RectTransform>("ScrollGroup/AbilityDesc");
		// 특성 정보
		m_rtSkillInfo = Smart.CHILD<RectTransform>("SkillInfo");
		for (int i = 0; i < 4; ++i) {
			AnotherSkillElt elt = new AnotherSkillElt();
			elt.objElt = m_rtSkillInfo.CHILD<RectTransform>("AnotherSkillElt_" + i).gameObject;
			elt.imgIcon = elt.objElt.transform.CHILD<RawImage>("SkillIcon");
			elt.textSkillName = elt.objElt.transform.CHILD<Text>("SkillName");
			m_listAnotherSkillElt.Add(elt);
		}
		// 추가 능력치 정보
		m_rtAddAbilityInfo = Smart.CHILD<RectTransform>("AddAbilityInfo");
		m_rtAddAbilityList = m_rtAddAbilityInfo.CHILD<RectTransform>("ScrollGroup/AddAbilityList");
		m_rtTraniningInfo = m_rtAddAbilityList.CHILD<RectTransform>("TrainingInfo");
		for (int i = 0; i < 3; ++i) {
			m_listTrainingStat.Add(m_rtTraniningInfo.CHILD<Text>("StatInfo_" + i + "/Value"));
		}
		for (int i = 0; i < 4; ++i) {
			AnotherBenefit anBenefit = new AnotherBenefit();
			anBenefit.imgIcon = m_rtTraniningInfo.CHILD<Image>("Benefit_" + i + "/Icon");
			anBenefit.textDesc = m_rtTraniningInfo.CHILD<Text>("Benefit_" + i + "/Desc");
			m_listAnotherBenefit.Add(anBenefit);
		}
		m_rtTranscendInfo = m_rtAddAbilityList.CHILD<RectTransform>("TranscendInfo");
		for (int i = 0; i < 3; ++i) {
			AnotherTranscendEffElt elt = new AnotherTranscendEffElt();
			elt.imgIcon = m_rtTranscendInfo.CHILD<RawImage>("EffectElt_" + i + "/Icon");
			elt.textName = m_rtTranscendInfo.CHILD<Text>("EffectElt_" + i + "/Name");
			elt.textDesc = m_rtTranscendInfo.CHILD<Text>("EffectElt_" + i + "/Desc");
			m_listAnotherTranscend.Add(elt);
		}
		m_rtAbilityBookInfo = m_rtAddAbilityList.CHILD<RectTransform>("AbilityBookInfo");
		for (int i = 0; i < 3; ++i) {
			AnotherAbilityBookElt elt = new AnotherAbilityBookElt();
			elt.slotItem = m_rtAbilityBookInfo.CHILD<DynamicSlot>("AbilityBook_" + i + "/AbilityItem");
			elt.textName = m_rtAbilityBookInfo.CHILD<Text>("AbilityBook_" + i + "/Name");
			elt.textDesc = m_rtAbilityBookInfo.CHILD<Text>("AbilityBook_" + i + "/Desc");
			m_listAnotherAbilityBook.Add(elt);
		}
		Smart.OUT();
		Smart.OUT();
		Smart.OUT();
	}

	/// <summary>
	/// The unit model, grade star and level/score texts live in the shared world GUI, not under
	/// this page.
	/// </summary>
	override protected void Start() {
		base.Start();

		Smart.BeginSearch(world.worldGUI.gameObject);
		Smart.IN("GUI/UnitInfo");
		// 성급
		m_gradeStar = Smart.CHILD<GradeStar>("Grade");
		// 유닛 정보
		Smart.IN("Info");
		// 성급
		m_textGrade = Smart.CHILD<Text>("Grade");
		m_textGradeNum = Smart.CHILD<Text>("Grade/Num");
		// 레벨
		m_textLv = Smart.CHILD<Text>("Lv");
		m_textLvNum = Smart.CHILD<Text>("Lv/Num");
		// 전투 점수
		m_textAtk = Smart.CHILD<Text>("Atk");
		m_textAtkNum = Smart.CHILD<Text>("Atk/Num");
		// 경험치
		m_rtExp = Smart.CHILD<RectTransform>("Exp");
		// 영웅 조각
		m_rtPiece = Smart.CHILD<RectTransform>("FrameGauge");
		// 각성석
		m_rtAwakenStone = Smart.CHILD<RectTransform>("FrameGauge2");
		Smart.OUT();
		Smart.OUT();

		// Moves grade, level and score down by one row spacing. With grade at -20 and level at
		// -60, fGapY is 40, so grade goes to -60 and level to -100.
		float fGapY = m_textGrade.rectTransform.anchoredPosition.y - m_textLv.rectTransform.anchoredPosition.y;
		m_textGrade.rectTransform.anchoredPosition = new Vector2(m_textGrade.rectTransform.anchoredPosition.x, m_textGrade.rectTransform.anchoredPosition.y - fGapY);
		m_textLv.rectTransform.anchoredPosition = new Vector2(m_textLv.rectTransform.anchoredPosition.x, m_textLv.rectTransform.anchoredPosition.y - fGapY);
		m_textAtk.rectTransform.anchoredPosition = new Vector2(m_textAtk.rectTransform.anchoredPosition.x, m_textAtk.rectTransform.anchoredPosition.y - fGapY);

		// Experience, hero piece and awaken stone gauges are turned off on this page.
		m_rtExp.gameObject.SetActive(false);
		m_rtPiece.gameObject.SetActive(false);
		m_rtAwakenStone.gameObject.SetActive(false);

		// Dereferences m_curSelUnitInfo at once. SetAnotherUnit must have selected a unit before
		// Start runs.
		RefreshAnotherUnitInfo(m_curSelUnitInfo);
	}

	public override void Hide(bool destroy) {
		base.Hide(destroy);

		// Clears the shared data this page reads from, so nothing here should refresh after Hide.
		Info.anotherInfo.Init();
	}

	// 유닛 목록 세팅
	void SetUnitList() {
		// Appends to m_listUnitInfo without clearing it first.
		foreach (JClass.JUnitInfo elt in Info.anotherInfo.m_dictUnitInfo.Values) {
			m_listUnitInfo.Add(elt);
		}
		// 소트
		m_listUnitInfo.Sort(delegate(JClass.JUnitInfo x, JClass.JUnitInfo y) {
				// 레벨
				int nLvX = Info.Unit.GetUnitLv((int)x.m_nUnitExp);
				int nLvY = Info.Unit.GetUnitLv((int)y.m_nUnitExp);
				if (nLvX > nLvY)
					return -1;
				else if (nLvX < nLvY)
					return 1;
				// 진화단계
				if ((byte)x.m_byUpgStep > (byte)y.m_byUpgStep)
					return -1;
				else if ((byte)x.m_byUpgStep < (byte)y.m_byUpgStep)
					return 1;
				// 남은 별
				if ((byte)x.m_byUnitGrade > (byte)y.m_byUnitGrade)
					return -1;
				else if ((byte)x.m_byUnitGrade < (byte)y.m_byUnitGrade)
					return 1;
				// 각성석
				if ((byte)x.m_byAwakenGrade > (byte)y.m_byAwakenGrade)
					return -1;
				else if ((byte)x.m_byAwakenGrade < (byte)y.m_byAwakenGrade)
					return 1;
				// ID
				if ((short)x.m_sUnitID < (short)y.m_sUnitID) {
					return -1;
				} else if ((short)x.m_sUnitID > (short)y.m_sUnitID) {
					return 1;
				}
				return 0;
			}
		);

		// Tracks the content height needed for all rows.
		float fUnitPosY = 0f;
		// 여백
		const float fStartX = 20f;					// 시작 X 간격
		const float fSizeGap = 5f;					// 사이즈
		float fSlotSizeY = 135f;					// 슬롯 크기
		// 생성
		for (int i = 0; i < m_listUnitInfo.Count; ++i) {
			// 생성
			GameObject objSlot = (GameObject)Object.Instantiate(UIContainer.single.Get("DynamicSlot"));
			objSlot.name = "Elt" + i;
			RectTransform rtSlot = objSlot.GetComponent<RectTransform>();
			rtSlot.SetParent(m_rtUnitList);
			JUtil.InitTransform(rtSlot);
			// 사이즈 변경
			DynamicSlot slotSlot = objSlot.GetComponent<DynamicSlot>();
			slotSlot.slotType = DynamicSlot.ESlotType.AnotherUnitList;
			// 유닛 목록에서 사이즈 변경
			slotSlot.resizeRate = fSlotSizeY / rtSlot.rect.height;
			slotSlot.ResizeElt();
			rtSlot.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, fSlotSizeY);
			rtSlot.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, fSlotSizeY);
			// 유닛 정보 준비
			slotSlot.SetUnitInfo(m_listUnitInfo[i]);
			// 추가
			m_listUnitSlot.Add(slotSlot);
			// 유닛 선택해놨으면 표시
            if (m_listUnitInfo[i].m_nUnitUID == Info.anotherInfo.m_curSelViewUnitUID)
            {
                RefreshSelectUnitInfo(m_listUnitInfo[i]);
                m_nSelectUnitIndex = i;
                m_listUnitSlot[i].isSelect = true;
            }

			// ANCHORED SETTING
			rtSlot.anchorMin = new Vector2(0, 1);
			rtSlot.anchorMax = new Vector2(0, 1);
			rtSlot.pivot = new Vector2(0, 1);
			// Four slots per row. For i = 5 the column is 1, so x = 20 + 5 + 135 = 160.
			float fPosX = i % 4 == 0 ? fStartX : fStartX + fSizeGap * (i % 4) + rtSlot.rect.width * Mathf.Floor(i % 4);
			// Row is i / 4 in integer division. Row height uses the width, which equals the height
			// for the square 135 slot. For i = 5, y = 135 + 10 = 145.
			float fPosY = Mathf.FloorToInt(i / 4) * rtSlot.rect.width + GAP;
			rtSlot.anchoredPosition = new Vector2(fPosX, -fPosY);
			// Updated only at the first slot of each row. With five units the last row starts at i
			// = 4, so the height is 145 + 145 = 290.
			if (i % 4 == 0) {
				fUnitPosY = fPosY + (rtSlot.rect.height + GAP);
			}
		}
		// The scroll content covers every row. With no units the height is 0.
		m_rtUnitList.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, fUnitPosY);
	}

	// 유닛 정보 갱신
	public void SetAnotherUnit() {
		JClass.JUnitInfo anotherInfo = null;
		// Looks up the UID already stored in Info.anotherInfo. If it is missing, the page is
		// removed and nothing is built.
		long nAnotherUnitUID = Info.anotherInfo.m_curSelViewUnitUID;
		if (Info.anotherInfo.m_dictUnitInfo.TryGetValue(nAnotherUnitUID, out anotherInfo) == false) {
			Debug.Log("JUnitInfo Null");
			// 외곽선이 해제 되지 않은 상태가 되므로 팝업을 제거하지 않고 Hide 로 변경하지 않게 RemoveTop 사용
			PageMgr.RemoveTop(this);
			return;
		}

		// Title text formats the owner's nickname into UI2195.
		m_textTitle.text = STR.Get("UI2195", Info.anotherInfo.m_strNickName);

		SetUnitList();
	}

	/// <summary>
	/// Does nothing while no slots exist, so m_curSelUnitInfo and the name stay as they were.
	/// </summary>
	void RefreshSelectUnitInfo(JClass.JUnitInfo unitInfo) {
		if (m_listUnitSlot.Count <= 0)
			return;
		// Clears the old highlight before the search, so only one slot stays highlighted.
		if (m_nSelectUnitIndex != -1) {
			m_listUnitSlot[m_nSelectUnitIndex].isSelect = false;
		}

		for (int i = 0; i < m_listUnitSlot.Count; ++i) {
			// Matches on unit ID against slotID. The first matching slot wins.
			if ((short)unitInfo.m_sUnitID == m_listUnitSlot[i].slotID) {
				m_nSelectUnitIndex = i;
				break;
			}
		}
		m_listUnitSlot[m_nSelectUnitIndex].isSelect = true;

		m_curSelUnitInfo = unitInfo;
		m_textUnitName.text = Info.Unit.GetUnit((short)unitInfo.m_sUnitID).m_strName;
	}

	// 유닛 정보 갱신
	public void RefreshAnotherUnitInfo(JClass.JUnitInfo unitInfo) {
		// A unit ID missing from the dictionary removes the page before any tab is touched.
		JDict.DictUnitInfo dictUnitInfo = Info.Unit.GetUnit((short)unitInfo.m_sUnitID);
		if (dictUnitInfo == null) {
			Debug.Log("DictUniotInfo Null");
			PageMgr.RemoveTop(this);
			return;
		}

		// Runs first because the equipment effect maths reads m_curSelUnitInfo, which this call
		// sets.
		RefreshSelectUnitInfo(unitInfo);

		// 버프 값 보정
		JFloat[] buffVal = new JFloat[62];
		AdjustBuff(unitInfo, ref buffVal);

		// 유닛 정보
		SetUnitInfo(dictUnitInfo, unitInfo);
		// 장비 정보
		SetEquipinfo(unitInfo);
		// 능력치 정보
		SetAbilityInfo(dictUnitInfo, unitInfo, buffVal);
		// 특성 정보
		SetSkillInfo(dictUnitInfo, unitInfo);
		// 추가 능력치 정보
		SetAddAbilityInfo(dictUnitInfo, unitInfo);

		// Every refresh goes back to the unit tab.
		OnChangeTab(0);
	}
	// 유닛 정보
	void SetUnitInfo(JDict.DictUnitInfo dictUnitInfo, JClass.JUnitInfo unitInfo) {
		// Shows the model with the unit's upgrade step and costume. The final argument is passed
		// as true.
		world.worldGUI.SetUnit(dictUnitInfo, (byte)unitInfo.m_byUpgStep, true, (short)unitInfo.m_sCostumeID);
		// Shows 6 - m_byUnitGrade stars out of 6, so grade 2 shows 4, along with the awaken grade.
		m_gradeStar.SetGrade(6, (byte)(6 - (byte)unitInfo.m_byUnitGrade), 44, GradeStar.eSort.Left, (byte)unitInfo.m_byAwakenGrade);

		// Level comes from total experience, not a stored level.
		int nLv = Info.Unit.GetUnitLv((int)unitInfo.m_nUnitExp);
		int nBattleScore = Info.Dict.GetUnitBattleScore(unitInfo, false);

		m_textLvNum.text = nLv.ToString();
		// Grade text is the colored promotion string for the upgrade step.
		m_textGradeNum.text = Info.GetGradeColor(Info.Unit.GetUnitPromotion((byte)unitInfo.m_byUpgStep), string.Empty, true);
		m_textAtkNum.text = nBattleScore.ToString();
	}

	// 장비 정보
	void SetEquipinfo(JClass.JUnitInfo unitInfo) {
		// Only equipped indexes are filled. Slots with no entry keep whatever they showed before.
		// The dictionary is read by m_byIdx, so its key must equal the index.
		foreach (var elt in unitInfo.m_dictEquipment.Values) {
			byte byIndex = (byte)elt.m_byIdx;
			JDict.JDictEquipInfo dictEquipInfo = Info.Item.GetEquipInfo((short)unitInfo.m_sUnitID, byIndex);
			// 슬롯 정보 설정
			m_listEquipSlot[byIndex].slotType = DynamicSlot.ESlotType.AnotherUnitEquipItemInfo;
			m_listEquipSlot[byIndex].SetEquipItemDict(dictEquipInfo);
			m_listEquipSlot[byIndex].SetEquipItemInfo(unitInfo.m_dictEquipment[byIndex], unitInfo.m_nUnitUID, false, true, true);
			// 클릭 정보 표시
			if (byIndex == m_bySelectEquipIndex) {
				m_listEquipSlot[byIndex].isSelect = true;
				RefreshEquipItemInfo(dictEquipInfo, elt);
			}
		}
	}

	/// <summary>
	/// Moves the highlight to the given equipment's index and shows its details. The old slot is
	/// cleared first so only one stays lit.
	/// </summary>
	public void RefreshEquipItem(JDict.JDictEquipInfo dictEquipInfo, JClass.JEquipmentInfo equipInfo) {
		// 이전 선택 아이템 해제
		if (m_listEquipSlot[m_bySelectEquipIndex].isSelect) {
			m_listEquipSlot[m_bySelectEquipIndex].isSelect = false;
		}
		// 새로운 슬롯 하이라이트
		m_bySelectEquipIndex = (byte)equipInfo.m_byIdx;
		m_listEquipSlot[m_bySelectEquipIndex].isSelect = true;

		// 클릭 정보 표시
		RefreshEquipItemInfo(dictEquipInfo, equipInfo);
	}

	/// <summary>
	/// Each effect is the base value, times the unit HP rate for MaxHP, times the level and upgrade
	/// ratio, plus the smelting value, rounded up to one decimal. Base 10 with ratio 1.5 and smelt
	/// 2.34 gives 17.34, which shows as 17.4.
	/// </summary>
	void RefreshEquipItemInfo(JDict.JDictEquipInfo dictEquipInfo, JClass.JEquipmentInfo equipInfo) {
		m_textEquipName.text = dictEquipInfo.m_strName;
		// 장비 효과
		for (int j = 0; j < m_listEquipEffect.Count; ++j) {
			if (j >= dictEquipInfo.m_listEquipEffectInfo.Count) {
				m_listEquipEffect[j].text = string.Empty;
				continue;
			}
			// 장비 효과
			short sAbilityType = dictEquipInfo.m_listEquipEffectInfo[j].m_sEffectIdx;
			string strAbilityName = Info.GetAbilityName(sAbilityType);
			// 효과량(커먼기준)
			float fVal = dictEquipInfo.m_listEquipEffectInfo[j].m_fEffectValue;
			if (sAbilityType == (short)JDict.AbilityType.MaxHP) {
				// 표시값만 배수 상승해서 그대로 표시해주어야함. 배수 정보 필요.
				JDict.DictUnitInfo dictUnitInfo = Info.Unit.Get((short)m_curSelUnitInfo.m_sUnitID);
				// The HP rate uses the equipment's upgrade step, not the unit's.
				fVal *= Info.Dict.GetUnitHPRate(dictUnitInfo, (byte)equipInfo.m_byUpgStep);
			}
			// 강화 수치 적용
			float fRatio = Info.Item.GetEquipAbilityRatio((byte)equipInfo.m_byLv, (byte)equipInfo.m_byUpgStep);
			float fResultVal = fVal * fRatio;
			// 제련 스탯
			float fSmeltVal = Info.Item.GetEquipSmeltVal((short)m_curSelUnitInfo.m_sUnitID, (byte)equipInfo.m_byIdx, sAbilityType, (byte)equipInfo.m_bySmeltingStep, (byte)equipInfo.m_bySmeltingGrade);
			fResultVal += fSmeltVal;

			strAbilityName += " : <color=#ffffff>" + (Mathf.CeilToInt(fResultVal * GAP) / GAP) + "</color>";
			m_listEquipEffect[j].text = strAbilityName;
		}

        // 마도서 강화 수치
        string strEnchantEft = string.Empty;
        // A zero enchant value leaves the text empty.
        float fEnchantEffectValue = Info.Item.GetEquipEnchantValue((short)m_curSelUnitInfo.m_sUnitID, (byte)equipInfo.m_byIdx, (short)equipInfo.m_sEnchantLevel);
        if (fEnchantEffectValue != 0)
            strEnchantEft = "<color=#00dd00>" + Info.GetAbilityName(dictEquipInfo.m_equipEnchantEffectInfo.m_sEffectIdx) + " : " + (Mathf.CeilToInt(fEnchantEffectValue * GAP) / GAP) + "</color><color=#cccccc><size=26> (" + (STR.Get("UI2000")) + ((short)equipInfo.m_sEnchantLevel > 0 ? " +" + equipInfo.m_sEnchantLevel : string.Empty) + ")</size></color>";
        // 장비 옵션 개수에 따라 위치 보정
        float fPosY = m_fEnchantOriPosY;
        // With two or fewer effects the text moves up by its own height. An original Y of -200 and
        // height 40 gives -160.
        if (dictEquipInfo.m_listEquipEffectInfo.Count <= 2)
            fPosY = (Mathf.Abs(m_fEnchantOriPosY) - m_textEnchant.rectTransform.rect.height) * -1.0f;
        m_textEnchant.rectTransform.anchoredPosition = new Vector2(m_textEnchant.rectTransform.anchoredPosition.x, fPosY);

        m_textEnchant.text = strEnchantEft;
	}

	// 능력치 정보
	void SetAbilityInfo(JDict.DictUnitInfo dictUnitInfo, JClass.JUnitInfo unitInfo, JFloat[] buffVal) {
		// 기본 스탯
		GameObject textObj = m_textBaisStatInfo == null ? CreateText("BasicStatInfo") : m_textBaisStatInfo.gameObject;
		RectTransform rtText = textObj.GetComponent<RectTransform>();
		rtText.SetParent(m_rtAbilityDesc);
		JUtil.InitTransform(rtText);
		float fCurY = GAP;
		float fSizeX, fSizeY;
		{
			// 주스탯, 고유 특성
			Text text = textObj.GetComponent<Text>();

			// Lines: main stat, attack attribute with range, then attribute and special traits,
			// each added only when not empty.
			string strText = STR.Get("UI0859") + " : <color=#ffffff>" + Info.GetBaseStatName((JDict.BaseStatType)(byte)dictUnitInfo.m_bySpecialStat) + "</color>\n";
			strText += STR.Get("UI0701") + " : <color=#ffffff>" + Info.GetSkillAttrStr(dictUnitInfo.m_norAttrType, dictUnitInfo.m_norRangeType) + "</color>";

			string strAttribute = Info.GetUnitAttribute(dictUnitInfo);
			if (strAttribute != string.Empty)
				strText += "\n" + STR.Get("UI1486") + " : <color=#ffffff>" + strAttribute + "</color>";

			string strSpecial = Info.GetUnitSpecialThings(dictUnitInfo);
			if (strSpecial != string.Empty)
				strText += "\n" + STR.Get("UI0860") + " : <color=#ffffff>" + strSpecial + "</color>";

			text.text = strText;

			Rect rectDesc = m_rtAbilityDesc.rect;
			fSizeX = rectDesc.width - GAP * 2;
			fSizeY = STAT_ELT_SIZE;
			rtText.anchorMin = new Vector2(0.5f, 1);
			rtText.anchorMax = new Vector2(0.5f, 1);
			rtText.pivot = new Vector2(0.5f, 1);
			// Width is set before reading preferredHeight, so the height reflects wrapping at that
			// width.
			rtText.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, fSizeX);

			text.fontSize = STAT_FONT_SIZE;
			text.resizeTextForBestFit = true;
			text.resizeTextMaxSize = STAT_FONT_SIZE;
			rtText.anchoredPosition = new Vector2(GAP, -fCurY);
			text.alignment = TextAnchor.MiddleLeft;
			// Height follows the text's content, so extra optional lines push everything below
			// further down.
			fSizeY = text.preferredHeight;
			rtText.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, fSizeY);

			if (m_textBaisStatInfo == null) {
				m_textBaisStatInfo = text;
			}
		}
		fCurY += rtText.rect.height;
		// 기본 능력치
		SetStatInfo(ref fCurY, unitInfo, buffVal);
		// 스탯별 능력치
		SetAbilityStatInfo(ref fCurY, dictUnitInfo, unitInfo, buffVal);
		m_rtAbilityDesc.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, fCurY + GAP);
	}

	// 기본 ~ 최종 능력치
	void SetStatInfo(ref float posY, JClass.JUnitInfo unitInfo, JFloat[] buffVal) {
		// Loops from 1 to the enum count and casts i to BaseStatType, so the types must be
		// numbered 1 to N. Each row adds 40, so three types add 120.
		int nTypes = System.Enum.GetValues(typeof(JDict.BaseStatType)).Length;
		for (int i = 1; i <= nTypes; ++i) {
			CreateBaseStatInfo(i, posY, unitInfo, buffVal);
			CreateGrowthInfo(i, posY, unitInfo);
			posY += STAT_ELT_SIZE;
		}
	}

	GameObject CreateText(string name) {
		GameObject textObj = (GameObject)Object.Instantiate(UIContainer.single.Get("StatTextElt"));
		textObj.name = name;
		return textObj;
	}

	// 능력치 생성(기본)
	void CreateBaseStatInfo(int index, float posY, JClass.JUnitInfo unitInfo, JFloat[] buffVal) {
		// Creates the text only when the list has fewer than index entries. Otherwise it reuses
		// entry index - 1.
		bool bCreate = m_listStatInfo.Count >= index ? false : true;
		// 생성
		string strName = "DescBaseL_" + index;
		GameObject textObj = bCreate == true ? CreateText(strName) : m_listStatInfo[index - 1].gameObject;
		RectTransform rtText = textObj.transform as RectTransform;
		rtText.SetParent(m_rtAbilityDesc);
		JUtil.InitTransform(rtText);
		JDict.BaseStatType type = (JDict.BaseStatType)index;
		string strStatName = Info.GetBaseStatName(type);
		int nOriginalStat = Mathf.CeilToInt(Info.Unit.GetUnitBaseStat(unitInfo, type, buffVal));
		int nBeforeStat = Mathf.CeilToInt(Info.Unit.GetUnitBaseStat(unitInfo, type, buffVal, true));	// 장비 제외하고
		// 최종 값
		int nGap = nBeforeStat - nOriginalStat;
		string strText = strStatName + " : _1_";
		// 기본 능력치
		{
			Text text = textObj.GetComponent<Text>();
			// 폰트 사이즈 조정
			text.fontSize = STAT_FONT_SIZE;
			text.resizeTextForBestFit = true;
			text.resizeTextMaxSize = STAT_FONT_SIZE;
			// 기본 정렬
			text.alignment = TextAnchor.MiddleLeft;
			text.text = strText;
			text.text = strText.Replace("_1_", "<color=#ffffff>" + nOriginalStat + "</color>");
			if (nGap > 0) {
				text.text += "<color=#66bbff> +" + nGap + "</color>";
			}
		}

		// 크기 조정
		float fSizeX = m_rtAbilityDesc.rect.width / 2 - GAP;
		rtText.anchorMin = new Vector2(0, 1);
		rtText.anchorMax = new Vector2(0, 1);
		rtText.pivot = new Vector2(0, 1);
		rtText.anchoredPosition = new Vector2(GAP * 2, -posY);
		rtText.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, fSizeX);
		rtText.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, STAT_ELT_SIZE);
		if (m_listStatInfo.Count < index) {
			m_listStatInfo.Add(textObj.GetComponent<Text>());
		}
	}

	// 능력치 생성(성장)
	void CreateGrowthInfo(int index, float posY, JClass.JUnitInfo unitInfo) {
		// Same create-or-reuse rule as CreateBaseStatInfo, on its own list.
		bool bCreate = m_listGrowthInfo.Count >= index ? false : true;
		// 생성
		string strName = "DescBaseR_" + index;
		GameObject textObj = bCreate == true ? CreateText(strName) : m_listGrowthInfo[index - 1].gameObject;
		RectTransform rtText = textObj.transform as RectTransform;
		rtText.SetParent(m_rtAbilityDesc);
		JUtil.InitTransform(rtText);

		JDict.BaseStatType type = (JDict.BaseStatType)index;
		string strStatName = Info.GetBaseStatName(type);
		float fGrowth = Info.Unit.GetUnitGrowthStat(unitInfo, type);
		string strText = strStatName + " " + STR.Get("UI0112") + " : _1_";
		// 기본 능력치
		{
			Text text = textObj.GetComponent<Text>();
			// 폰트 사이즈 조정
			text.fontSize = STAT_FONT_SIZE;
			text.resizeTextForBestFit = true;
			text.resizeTextMaxSize = STAT_FONT_SIZE;
			// 기본 정렬
			text.alignment = TextAnchor.MiddleLeft;
			text.text = strText;
			// Growth is rounded up to two decimals, so 1.234 shows as 1.24.
			text.text = strText.Replace("_1_", "<color=#ffffff>" + (Mathf.CeilToInt(fGrowth * 100) / 100.0f) + "</color>");
		}

		// 크기 조정
		float fSizeX = m_rtAbilityDesc.rect.width / 2 - GAP;
		// Anchored to the right edge, forming the right column beside the base stat text.
		rtText.anchorMin = new Vector2(1, 1);
		rtText.anchorMax = new Vector2(1, 1);
		rtText.pivot = new Vector2(1, 1);
		rtText.anchoredPosition = new Vector2(0, -posY);
		rtText.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, fSizeX);
		rtText.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, STAT_ELT_SIZE);
		if (m_listGrowthInfo.Count < index) {
			m_listGrowthInfo.Add(textObj.GetComponent<Text>());
		}
	}

	// 스탯별 최종 능력치 정보
	void SetAbilityStatInfo(ref float posY, JDict.DictUnitInfo dictUnitInfo, JClass.JUnitInfo unitInfo, JFloat[] buffVal) {
		// 능력치 표시
		string strText = string.Empty;
		// 전체 크기
		float fListSize = 0f;
		// Builds one multi-line string for every AbilityType from 1 to its count. nStat uses mode
		// 2 and nTotalStat uses mode 3. For MaxHP, Critical, Dodge, Hit and Attack the floored
		// buff is added to nTotalStat.
		int nMaxStat = System.Enum.GetValues(typeof(JDict.AbilityType)).Length;
		for (short i = 1; i <= nMaxStat; ++i) {
			string strStatName = Info.GetAbilityName(i);

			int nStat = Info.Dict.GetUnitAbility(unitInfo, (JDict.AbilityType)i, 2, buffVal);	// 추가 장비 능력치 제외
			int nTotalStat = Info.Dict.GetUnitAbility(unitInfo, (JDict.AbilityType)i, 3, buffVal);	// 추가 장비 능력치 포함

			switch ((JDict.AbilityType)i) {
				case JDict.AbilityType.MaxHP:
					nTotalStat += Mathf.FloorToInt(buffVal[(int)JDict.EBaseAbility.eMaxHP]);
					break;
				case JDict.AbilityType.Critical:
					nTotalStat += Mathf.FloorToInt(buffVal[(int)JDict.EBaseAbility.eCri]);
					break;
				case JDict.AbilityType.Dodge:
					nTotalStat += Mathf.FloorToInt(buffVal[(int)JDict.EBaseAbility.eDodge]);
					break;
				case JDict.AbilityType.Hit:
					nTotalStat += Mathf.FloorToInt(buffVal[(int)JDict.EBaseAbility.eHit]);
					break;
				case JDict.AbilityType.Attack:
					nTotalStat += Mathf.FloorToInt(buffVal[(int)JDict.EBaseAbility.eAllAtk]);
					// The magic or physical attack buff is added only when it matches the unit's
					// attack attribute.
					if (dictUnitInfo.m_norAttrType == JDict.SkillAttrType.Magic)
						nTotalStat += Mathf.FloorToInt(buffVal[(int)JDict.EBaseAbility.eMAtk]);
					else if (dictUnitInfo.m_norAttrType == JDict.SkillAttrType.Physic)
						nTotalStat += Mathf.FloorToInt(buffVal[(int)JDict.EBaseAbility.ePAtk]);
					break;
			}

			strText += strStatName + " : <color=#ffffff>" + nStat + "</color>";		
			// 버프, 추가 스탯 있는 경우
			if (nTotalStat > 0) {
				strText += "<color=#66bbff> +" + nTotalStat + "</color>";
			}
			strText += "\n";
			// Every ability takes one 40 line. Critical takes two and Attack three, whether or not
			// the rate lines print.
			int nSizeRate = 1;
			switch ((JDict.AbilityType)i) {
			case JDict.AbilityType.Critical:
				// Critical damage is the shared ratio as a percentage, so 1.5 shows 150%. A
				// positive critical damage buff follows it in blue.
				strText += STR.Get("UI1319") + " : <color=#ffffff>" + ((float)Info.Statics.m_fCriticalDamageRatio * 100) + "%</color>";
				if ((float)buffVal[(int)JDict.EBaseAbility.eCriDmg] > 0) {
					strText += "<color=#66bbff> +" + buffVal[(int)JDict.EBaseAbility.eCriDmg] + "</color>";
				}
				strText += "\n";
				++nSizeRate;
				break;
			case JDict.AbilityType.Attack:
				strText += AdditionalAtkText("UI0707", (float)buffVal[(int)JDict.EBaseAbility.eMAtkRate]);
				strText += AdditionalAtkText("UI0708", (float)buffVal[(int)JDict.EBaseAbility.ePAtkRate]);
				nSizeRate += 2;
				break;
			}
			fListSize += STAT_ELT_SIZE * nSizeRate;
		}
		// 성급 스탯 표시
		decimal gradeScale = 1;
		JDict.JDictUnitGrade dictUnitGrade = Info.Unit.GetUnitGrade((byte)unitInfo.m_byUnitGrade);
		if (dictUnitGrade != null)
			gradeScale = (decimal)(float)dictUnitGrade.m_fSkillDamageRatio;
		if (gradeScale != 1)
			strText += (STR.Get("UI1249", unitInfo.m_byUnitGrade.ToString(), ((gradeScale > 1 ? "+" : string.Empty) + (gradeScale * 100 - 100).ToString("F0")))) + "\n";		// DO_NOT_LANGUAGE_FIX

		// 생성
		bool bCreate = m_textAbilityDesc == null ? true : false;
		string strName = "AbiliyDesc";
		GameObject textObj = bCreate == true ? CreateText(strName) : m_textAbilityDesc.gameObject;
		RectTransform rtText = textObj.transform as RectTransform;
		rtText.SetParent(m_rtAbilityDesc);
		JUtil.InitTransform(rtText);
		// 폰트 사이즈 조정
		Text text = textObj.GetComponent<Text>();
		text.fontSize = STAT_FONT_SIZE;
		text.resizeTextForBestFit = true;
		text.resizeTextMaxSize = STAT_FONT_SIZE;
		// 기본 정렬
		text.alignment = TextAnchor.MiddleLeft;
		text.lineSpacing = 1f;
		text.text = strText;
		// 크기 조정
		float fSizeX = m_rtAbilityDesc.rect.width - GAP * 2;
		rtText.anchorMin = new Vector2(0.5f, 1);
		rtText.anchorMax = new Vector2(0.5f, 1);
		rtText.pivot = new Vector2(0.5f, 1);
		rtText.anchoredPosition = new Vector2(GAP, -posY);
		rtText.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, fSizeX);
		// Height comes from the counted line units, not from preferredHeight.
		rtText.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, fListSize);
		posY += fListSize;
		if (m_textAbilityDesc == null) {
			m_textAbilityDesc = text;
		}
	}

	/// <summary>
	/// Returns empty for a rate of zero or below. Otherwise it returns an indented blue line ending
	/// in a newline.
	/// </summary>
	string AdditionalAtkText(string header, float val) {
		if (val <= 0)
			return string.Empty;
		return " " + STR.Get("UI1572") + " " + STR.Get(header) + " : " + "<color=#66bbff>+" + val + "</color>\n";
	}
	

	// 특성 정보
	void SetSkillInfo(JDict.DictUnitInfo dictUnitInfo, JClass.JUnitInfo unitInfo) {
		// The promotion for the upgrade step decides how many skills are open.
		JDict.JDictUnitPromotion dictUnitPromotion = Info.Unit.GetUnitPromotion((byte)unitInfo.m_byUpgStep);

		// 특성 정보 표시
		for (int i = 0; i < m_listAnotherSkillElt.Count; ++i) {
			// Element i reads skill i and level i, so both lists need at least four entries.
			short sSkillID = (short)dictUnitInfo.m_listSkill[i];
			byte byLv = (byte)unitInfo.m_listSkillLv[i];
			JDict.DictSkillInfo dictSkillInfo = Info.Skill.Get(sSkillID);
			// A missing skill stops the loop, and later elements keep their earlier content.
			if (dictSkillInfo == null)
				return;
			// A skill is open when its index is below m_bySkillCnt. A locked skill shows the
			// upgrade step needed to open it, from GetSkillOpenStep(i + 1).
			bool bOpen = i < dictUnitPromotion.m_bySkillCnt;
			string strData = string.Empty;
			m_listAnotherSkillElt[i].imgIcon.texture = TexContainer.single.GetTex(dictSkillInfo.m_strIcon);
			if (bOpen) {
				strData = STR.Get("UI0787", byLv.ToString(), dictSkillInfo.m_strName);
			} else {
				// 오픈 정보
				strData = STR.Get("UI0393", Info.GetGradeColor(Info.Unit.GetSkillOpenStep(i + 1), string.Empty, true));
			}
			m_listAnotherSkillElt[i].textSkillName.text = strData;
			UIEnabler.Set(m_listAnotherSkillElt[i].objElt, bOpen, false);
		}
	}

	// 추가 능력치 정보
	void SetAddAbilityInfo(JDict.DictUnitInfo dictUnitInfo, JClass.JUnitInfo unitInfo) {
		float fPosY = 0f;
		SetTrainingInfo(ref fPosY, dictUnitInfo, unitInfo);
		fPosY += GAP;
		SetTranscendInfo(ref fPosY, dictUnitInfo, unitInfo);
		fPosY += GAP;
		SetAbilityBookInfo(ref fPosY, unitInfo);
		fPosY += GAP;

		m_rtAddAbilityList.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, fPosY);
	}

	// 훈련 정보
	void SetTrainingInfo(ref float posY, JDict.DictUnitInfo dictUnitInfo, JClass.JUnitInfo unitInfo) {
		JDict.JDictTrainingAchEffInfo effInfo = Info.Training.GetTrainingAchEffInfo((short)unitInfo.m_sUnitID);
		// With no effect info the section keeps its place and posY does not grow, so the next
		// section starts at the same Y.
		if (effInfo == null)
			return;

		// STAT
		for (int i = 0; i < m_listTrainingStat.Count; ++i) {
			byte byIndex = (byte)(i + 1);
			m_listTrainingStat[i].text = unitInfo.m_dictTrainingStatVal[byIndex].ToString();
		}
		// ACHIEVEMENT
		for (int i = 0; i < m_listAnotherBenefit.Count; ++i) {
			// Benefit i reads m_listElt[i], so at least four entries are needed.
			byte byStat = (byte)effInfo.m_listElt[i].m_byBaseStat;
			string strStat = Info.GetBaseStatName((JDict.BaseStatType)byStat);

			string strLv = effInfo.m_listElt[i].m_sGoalVal.ToString();
			short sAbility = (short)effInfo.m_listElt[i].m_sEffectIdx;
			string strAbility = Info.GetAbilityName(sAbility) + " ";

			float fVal = (float)effInfo.m_listElt[i].m_fEffectValue;
			if (sAbility == (short)JDict.AbilityType.MaxHP) {
				fVal *= Info.Dict.GetUnitHPRate(dictUnitInfo, (byte)unitInfo.m_byUpgStep);
			}
			// Rounded up to one decimal. A zero value omits the number.
			fVal = Mathf.CeilToInt(fVal * GAP) / GAP;
			if (fVal != 0) {
				strAbility += fVal.ToString() + " ";
			}

			strAbility += STR.Get("UI0857");
			// The alpha is 0.875 when the training stat has reached the goal and 0.33 otherwise,
			// applied to both text and icon.
			float fColor = 0.33f;
			if ((short)unitInfo.m_dictTrainingStatVal[byStat] >= (short)(effInfo.m_listElt[i].m_sGoalVal)) {
				fColor = 0.875f;
			}

			m_listAnotherBenefit[i].textDesc.text = strAbility + " " + STR.Get("UI1174", strStat, strLv);

			Color col = m_listAnotherBenefit[i].textDesc.color;
			col.a = fColor;
			m_listAnotherBenefit[i].textDesc.color = col;
			m_listAnotherBenefit[i].imgIcon.color = col;
		}

		// The section is placed at the running Y, then posY grows by its height.
		m_rtTraniningInfo.anchoredPosition = new Vector2(m_rtTraniningInfo.anchoredPosition.x, -posY);

		posY += m_rtTraniningInfo.rect.height;
	}

	// 초월 정보
	void SetTranscendInfo(ref float posY, JDict.DictUnitInfo dictUnitInfo, JClass.JUnitInfo unitInfo) {
		// Fills a slot for every transcend definition. The key minus one is both the slot index
		// and the index into the unit's transcend levels.
		foreach (var elt in Info.Transcend.m_dictTranscendInfo) {
			int nSlotIndex = (byte)elt.Key - 1;

			// 현재 초월 레벨
			byte byTranscendLv = (byte)unitInfo.m_listTranscendLv[(byte)elt.Key - 1];
			m_listAnotherTranscend[nSlotIndex].imgIcon.texture = TexContainer.single.GetTex(elt.Value.m_strIcon);
			m_listAnotherTranscend[nSlotIndex].textName.text = STR.Get("UI0787", byTranscendLv.ToString(), elt.Value.m_strName);

			string strDesc = string.Empty;
			strDesc += "<color=#aaccff>";
			for (int i = 0; i < elt.Value.m_listEffectInfo.Count; ++i) {
				if (i > 0) { 
					strDesc += "\n";
				}
				short sAbilityType = (short)elt.Value.m_listEffectInfo[i].m_sEffectIdx;
				strDesc += Info.GetAbilityName(sAbilityType) + " ";
				// The per-level value times the current level, so 2.5 at level 3 gives 7.5. A
				// MaxHP value is also scaled by the HP rate.
				float fVal = (float)elt.Value.m_listEffectInfo[i].m_fEffectValue * byTranscendLv;
				if (sAbilityType == (short)JDict.AbilityType.MaxHP) {
					fVal *= Info.Dict.GetUnitHPRate(dictUnitInfo, (byte)unitInfo.m_byUpgStep);
				}
				fVal = Mathf.CeilToInt(fVal * GAP) / GAP;
				if (fVal != 0) {
					strDesc += fVal.ToString() + " ";
				}

				strDesc += STR.Get("UI0857");
			}
			strDesc += "</color>";
			m_listAnotherTranscend[nSlotIndex].textDesc.text = strDesc;
		}

		m_rtTranscendInfo.anchoredPosition = new Vector2(m_rtTranscendInfo.anchoredPosition.x, -posY);
		posY += m_rtTranscendInfo.rect.height;
	}

	// 마도서 정보
	void SetAbilityBookInfo(ref float posY, JClass.JUnitInfo unitInfo) {
		int nStartIdx = 1;
		for (int i = nStartIdx; i <= unitInfo.m_dictAbilityBook.Count; ++i) {
			byte byBook = (byte)(i);
			int nIndex = i - 1;
			JDict.BaseStatType type = (JDict.BaseStatType)(byBook);
			// 스탯에서 타입 찾기
			JDict.EConsumeItemType itemType = ConvertToConsumeItemType(type);
			List<JDict.JDictConsumeItemInfo> subItemList = Info.ConsumeItem.GetConsumeItemListByType(itemType);
			// With no item for the type the page is removed and the method returns before moving
			// posY.
			if (subItemList.Count <= 0) {
				PageMgr.RemoveTop(this);
				return;
			}
			m_listAnotherAbilityBook[nIndex].slotItem.SetConsumeItemID(subItemList[0].m_sConsumeItemID);
			m_listAnotherAbilityBook[nIndex].slotItem.SetBtnEnable(false);
			m_listAnotherAbilityBook[nIndex].textName.text = subItemList[0].m_strName;
			string sAbilityText = "<color=#66bbff>" + Info.GetBaseStatName(type) + " " + unitInfo.m_dictAbilityBook[byBook] + " " + STR.Get("UI0857") + "</color>";
			m_listAnotherAbilityBook[nIndex].textDesc.text = sAbilityText;
		}

		m_rtAbilityBookInfo.anchoredPosition = new Vector2(m_rtAbilityBookInfo.anchoredPosition.x, -posY);

		posY += m_rtAbilityBookInfo.rect.height;
	}

	/// <summary>
	/// Only STR, DEX and WIS map to book item types. Any other stat gives eNone.
	/// </summary>
	JDict.EConsumeItemType ConvertToConsumeItemType(JDict.BaseStatType statType) {
		JDict.EConsumeItemType eItemType = JDict.EConsumeItemType.eNone;
		switch (statType) {
			case JDict.BaseStatType.STR:
				eItemType = JDict.EConsumeItemType.eSTRBook;
				break;
			case JDict.BaseStatType.DEX:
				eItemType = JDict.EConsumeItemType.eDEXBook;
				break;
			case JDict.BaseStatType.WIS:
				eItemType = JDict.EConsumeItemType.eWISBook;
				break;
		}
		return eItemType;
	}
	
	// 능력치 버프 등
	void AddBuffList(JDict.JDictMagicEffectInfo effInfo, ref List<JDict.JDictMagicEffectInfo> listBuff) {
		if (effInfo == null)
			return;
		listBuff.Add(effInfo);
	}

	// 스탯 버프 적용
	void AdjustBuff(JClass.JUnitInfo unitInfo, ref JFloat[] buffVal) {
		JDict.DictUnitInfo dictUnitInfo = Info.Unit.Get((short)unitInfo.m_sUnitID);
		JDict.JDictUnitPromotion dictUnitPromotion = Info.Unit.GetUnitPromotion((byte)unitInfo.m_byUpgStep);
		for (int i = 0; i < dictUnitInfo.m_listSkill.Count; ++i) {
			if (i >= dictUnitPromotion.m_bySkillCnt)
				continue;

			byte byLv = 0;
			if(i < unitInfo.m_listSkillLv.Count)
				byLv = (byte)unitInfo.m_listSkillLv[i];

			JDict.DictSkillInfo skill = Info.Skill.Get((short)dictUnitInfo.m_listSkill[i]);
			// Only passive skills contribute, one effect at a time.
			if (skill.m_eType == JDict.SkillType.Passive) {
				for (int j = 0; j < skill.m_listMagicEffect.Count; ++j) {
					AdjustBuff(Info.MagicEff.GetEffect((short)skill.m_listMagicEffect[j]), byLv, (byte)unitInfo.m_byUnitGrade, ref buffVal);
				}
			}
		}

		// 일단 1명만 합성주의 형태.
		AdjustBuff(Info.CreateSpiritSkillEff(Info.anotherInfo.m_dictSpiritActive), 1, 1, ref buffVal);
		// 관계버프.
		AdjustBuff(Info.CreateRelationBuffEff((short)unitInfo.m_sUnitID, Info.GetDictUnitScore()), 1, 1, ref buffVal);
		// 코스튬
		AdjustBuff(Info.CreateCostumeEff(unitInfo.m_listCostumeID), 1, 1, ref buffVal);
	}

	/// <summary>
	/// Adds each element's value for the level and grade into the slot named by its type. Several
	/// elements of one type add together.
	/// </summary>
	void AdjustBuff(JDict.JDictMagicEffectInfo effectInfo, byte lv, byte grade, ref JFloat[] buffVal) {
		if (effectInfo == null)
			return;
		for(int i = 0 ; i < effectInfo.m_listElt.Count ; ++i) {
			float val = effectInfo.m_listElt[i].GetLvValue(lv, grade);
			int nType = (int)(byte)effectInfo.m_listElt[i].m_byType;
			buffVal[nType] = (JFloat)((float)buffVal[nType] + val);
		}
	}

	/// <summary>
	/// The index is an EAnotherTabType value. The old tab image is turned off, the new one on, and
	/// only the matching panel is left active.
	/// </summary>
	public void OnChangeTab(int index) {
		if (m_eTab != EAnotherTabType.eNone) {
			m_listTabOn[(int)m_eTab].enabled = false;
		}
		m_eTab = (EAnotherTabType)index;
		m_listTabOn[index].enabled = true;
		m_rtUnitInfo.gameObject.SetActive(m_eTab == EAnotherTabType.eUnit);
		m_rtEquipInfo.gameObject.SetActive(m_eTab == EAnotherTabType.eEquip);
		m_rtAbilityInfo.gameObject.SetActive(m_eTab == EAnotherTabType.eAbility);
		m_rtSkillInfo.gameObject.SetActive(m_eTab == EAnotherTabType.eSkill);
		m_rtAddAbilityInfo.gameObject.SetActive(m_eTab == EAnotherTabType.eAddAbility);
	}

}
