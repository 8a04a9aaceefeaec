/*
 * Shows one unit, item, consumable, equipment piece, spirit, spirit stone or currency inside a UI
 * slot, and routes clicks on it to the page that owns that context. Awake caches optional child
 * widgets by name and builds grade-indexed frame sprites and colors. Public setters load records
 * from Info, store them in fields and drive the private _set_* helpers that draw the icon, frame,
 * amount, stars and gauge. The current slotType decides the category, and the category decides
 * click routing and what slotUID and slotID return, so the type should be set before the setters
 * that branch on it. A static list of live slots, filled in Awake and emptied in OnDestroy, lets
 * the static RefreshSlot overloads redraw every slot that shows a changed record.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UtilSys;
using JClass;
using JDict;
using ContainerSys;

/// <summary>
/// 유닛, 아이템 등 동적으로 변하는 슬롯에 각각의 정보를 표출하는 스크립트
/// 유닛 : 공통, 인벤토리, 파티선택에 쓰인다.
/// </summary>
public partial class DynamicSlot : SwapResizable
{
    #region enum
    /// <summary>
    /// The broad kind of content a slot shows. It is never stored; slotCategory derives it from the
    /// current ESlotType each time it is read.
    /// </summary>
    public enum ESlotCategory
    {
        None = 0,       // category 없음
        Unit,           // 유닛
        Item,           // 아이템
        ConsumeItem,    // 소모성
        EquipItem,      // 장비상점
        UnitPiece,      // 유닛조각
        ItemPiece,      // 아이템조각
        Spirit,         // 휘장
        SpiritStone,    // 휘장조각
    }

    /// <summary>
    /// The context a slot is used in. It decides the category, which page a click goes to, and
    /// extra drawing such as HP gauges or level text.
    /// </summary>
    public enum ESlotType
    {
        None = 0,           // 슬롯 타입 없음
        UnitInven,          // 유닛인벤
        UnitPartyInven,     // 유닛파티선택
        UnitPartyList,      // 유닛파티리스트
        UnitLbyInven,       // 유닛래비어스선택
        UnitLbyParty,       // 유닛래비어스 파티리스트
        UnitItemUpgrade,    // 유닛장비강화
        UnitRewardGauge,    // 유닛보상지급연출
        UnitIconOnly,
        ItemInven,          // 아이템인벤
        ConsumeItemInven,   // 소모성아이템인벤
        EquipItemUpgrade,   // 장비강화
        EquipItemList,      // 장비 리스트
        EquipItemInfo,      // 장비 정보
        ItemComposeProg,    // 합성 tab_prog
        ItemComposeMat,     // 합성 tab_mat
        Gold,               // 가격출력 - 골드
        Cubic,              // 가격출력 - 큐빅
        ArenaPoint,         // 가격출력 - 아레나 포인트
        UnitPiece,          // 유닛조각
        ItemPiece,          // 아이템조각
        ItemReward,         // 보상아이템
        ConsumeItemReward,  // 보상소모성아이템
        ArenaEnemy,         // 아레나 상대방
        ArenaPartyInven,    // 아레나파티선택
        ArenaPartyList,     // 아레나파티리스트
        AbyssPartyInven,    // 어비스파티선택
        AbyssPartyList,     // 어비스파티리스트
        DwarvenPartyInven,  // 드워븐광산 파티 선택
        DwarvenPartyList,   // 드워븐광산 파티 리스트
        RewardShow,         // 우편물 등에 종속된 경우의 보상 아이콘
        ChangeLeaderUnit,   // 유닛잠금화면 - 리더유닛변경모드
        UseJokerPiece,      // 유닛잠금화면 - 최초획득유닛
        TowerPartyInven,    // 메아리의 탑 파티 선택
        TowerPartyList,     // 메아리의 탑 파티 리스트
        TowerArenaPartyInven,   // 메아리의 탑 아레나 파티 선택
        TowerArenaPartyList,    // 메아리의 탑 나의 파티
        TowerArenaEnemyList,    // 메아리의 탑 상대방
        LenusEnemyParty,        // 레누스의 아레나 상대방
        FiveUnitPrepareParty,   // 5:5유닛준비
        FiveUnitRealParty,      // 5:5유닛본파티
        LettiArenaPartyInven,   // 레티아레나파티선택
        LettiArenaPartyList,    // 레티아레나파티리스트
        LettiArenaBattleInven,  // 레티아레나배틀인벤리스트
        LettiArenaEnemy,        // 레티아레나상대방
        SpiritPartyInven,       // 휘장 파티선택
        SpiritPartyList,        // 휘장 파티리스트
        SpiritStone,            // 휘장 조각 장비창
        SpiritPuppet,           // 휘장 목각인형 장비장
        UseLowerJokerPiece,     // 유닛 하향 조정 대폭 할인권 유닛 리스트
        WorldRaidDonateItem,    // 월드레이드 기부 아이템
        EternityForestPartyInven,//영겁의 숲 파티목록
        EternityForestPartyList, //영겁의 숲 파티선택
        FreeTraining,           // affixedSlot 핸들링 테스트
        STRBook,                // 유닛 훈련력 파락
        DEXBook,                // 유닛 민첩성 이펙트
        WISBook,                // 유닛 지배력 포스
        EquipPromotion,         // 장비 승급
        ConsumeItemUnitList,    // 소모성아이템창 유닛리스트
        ConsumeItemEquipPromotion,  // 장비승급 장비선택
        AnotherUnitList,       // 유닛 리스트
        AnotherUnitEquipItemInfo,   // 유닛 상세에서 장비 정보 보았을 때.
        PremiumDimension,       // 유닛차원에서 조건을 알려줄 유닛
        // Other names of the arena slot types above.
        ARENA_PARTY = ArenaPartyList,
        /// <summary>
        /// These aliases share the numeric value of the member they name, so a comparison or switch
        /// on either name matches the same slots, and a switch cannot list both names as separate
        /// cases.
        /// </summary>
        TWR_ARENA_PARTY = TowerArenaPartyList,
        ARENA_ENEMY = ArenaEnemy,
        TWR_ARENA_ENEMY = TowerArenaEnemyList,
    }
    #endregion

    #region member
    /// <summary>
    /// Registry shared by every instance. Awake adds each slot once and OnDestroy removes it, so
    /// the RefreshSlot overloads only walk slots that still exist.
    /// </summary>
    static List<DynamicSlot> dynamicSlots = new List<DynamicSlot>();

    // 재화 타입 범위 (초과 ~ 미만)
    const int MONEY_TYPE_BEGIN = 51;
    /// <summary>
    /// Both bounds are exclusive: a type code v counts as currency only when 51 &lt; v &lt; 70, so
    /// 51 and 70 themselves do not. SetRewardInfo and GetItemName use the same test.
    /// </summary>
    const int MONEY_TYPE_END = 70;

    // 랜덤박스 보상 타입 범위 (이상 ~ 미만)
    const int REWARD_TYPE_BEGIN = 1;
    /// <summary>
    /// Begin is inclusive and end exclusive, so reward codes 1 to 6 reach the random-box switch in
    /// SetRewardInfo.
    /// </summary>
    const int REWARD_TYPE_END = 7;

    /// <summary>
    /// Context of this slot; read and written through the slotType property, which does not redraw
    /// anything on change.
    /// </summary>
    ESlotType m_eSlotType;

    /// <summary>
    /// Passed as the last argument to every GradeStar.SetGrade call. _set_unit_simple_info copies
    /// the awaken grade into it before drawing stars, and Init resets it to 0.
    /// </summary>
    byte m_blueStarCnt = 0;
    /// <summary>
    /// Awake fills this and the widget fields below from children found by name. Any of them stays
    /// null when the prefab has no such child.
    /// </summary>
    Text m_textLv;
    Text m_textEnchantLv;
    Text m_textAmount;
    /// <summary>
    /// The Image on the slot object itself; _set_frame swaps its sprite by grade and ChangeCol and
    /// SetAllGray tint it.
    /// </summary>
    Image m_imgFrame;
    Image m_imgFrameOver;
    Image m_imgIcon;
    Image m_imgPiece;
    /// <summary>
    /// The button and its ButtonEffect are always switched together by SetBtnEnable.
    /// </summary>
    Button m_btn;
    ButtonEffect m_btnEff;
    
    // for toggle
    GameObject m_objCheck;
    GameObject m_objSelected;
    /// <summary>
    /// The isUnknown setter shows the child named "Unknown" and hides every other child, so this
    /// field is only cleared by Init.
    /// </summary>
    GameObject m_objUnknown;

    /// <summary>
    /// OffStar destroys this star row and nulls the field, after which SetGradeStar and the
    /// new-star effect do nothing.
    /// </summary>
    GradeStar m_jGradeStar;
    /// <summary>
    /// The gauge background. Its "Gauge" child is m_imgGauge, whose width _set_gauge scales;
    /// visibility is switched through m_imgGauge's parent, which is this object.
    /// </summary>
    Image m_imgFrameGauge;
    Image m_imgGauge;
    Image m_imgDisableMark;
    /// <summary>
    /// Each alarm icon receives the same parameter from ShowAlarmIcon and then decides its own
    /// visibility.
    /// </summary>
    AlarmIcon m_alarmLevelUp;
    AlarmIcon m_alarmPromotion;
    AlarmIcon m_alarmSmelt;
    AlarmIcon m_alarmEnchant;
    Image m_imgOnUse;
	/// <summary>
	/// Text of the child named "Name", used for helper names and prices; its own "CubicIcon" child
	/// is m_imgHelperDescIcon.
	/// </summary>
	Text m_textHelperDesc;
    Image m_imgHelperDescIcon;
    GameObject m_objFrameOutline;
    GameObject m_objOtherIcon;
    Text m_textLockDesc;
    GameObject m_objLock;
    /// <summary>
    /// Marker that _show_effect_new_star moves onto the last star before attaching the star effect.
    /// </summary>
    Transform m_trStarTracer;
    GameObject m_objBossMark;
    Text m_textRank;
    Text m_textIdx;
    Image m_imgOnBattle;
    Text m_textRecommend;
    Outline m_outlineRecommend;
    Text m_textEtc;
    Outline m_outlineEtc;
    Text m_textJackPot;
    Image m_imgTodayHero;
    /// <summary>
    /// Equipment slot index, -1 until SetEquipItemOnlyView or SetEquipItemInfo runs.
    /// GetEquipItemIdx and the click handlers cast it to byte, so -1 comes out as 255.
    /// </summary>
    int m_nEquipItemIdx = -1;

    [HideInInspector]
    public long m_nEquipItemOwner = -1;
    /// <summary>
    /// Last amount passed to _set_amount, kept even when the slot has no Amount text. Click
    /// handlers, GetAmount and SetBasic read it.
    /// </summary>
    int m_nAmount;
    /// <summary>
    /// When true, OffLevel keeps the level text instead of destroying it. Init sets it back to
    /// false.
    /// </summary>
    public bool dontDestroyLv = false;

    /// <summary>
    /// Records come in pairs: the dict records are looked up in Info tables by ID and give slotID,
    /// the info records carry the per-instance UID that slotUID returns. Init nulls all of them.
    /// </summary>
    DictUnitInfo  m_dictUnit;
    JUnitInfo     m_infoUnit;
    JDictItemInfo m_dictItem;
    JItemInfo     m_infoItem;
    JDictConsumeItemInfo m_dictConsumeItem;
    JConsumeItemInfo     m_infoConsumeItem;
    JDictEquipInfo       m_dictEquipItem;
    JEquipmentInfo       m_infoEquipItem;
    DictSpiritInfo  m_dictSpirit;
    JSpiritInfo     m_infoSpirit;
    /// <summary>
    /// Frame sprites indexed by the grade passed to _set_frame. The overlay array only has entries
    /// at 4, 6 and 7; a null overlay entry hides the FrameOver image.
    /// </summary>
    Sprite[]     m_spFrameStep;
    Sprite[]     m_spFrameOverStep;
    /// <summary>
    /// OnUse tint indexed by the same grade as the frames, so the team banner matches the frame
    /// color.
    /// </summary>
    Color[]      m_colOnUse;
    /// <summary>
    /// Currency type set by SetETC and read by GetItemName and GetItemDesc. SetRewardInfo declares
    /// a local of the same name, so it does not write this field directly.
    /// </summary>
    EMoneyType   eType;
    /// <summary>
    /// When true, the item, unit, consumable and spirit-stone setters show the piece overlay, and
    /// names and descriptions switch to their piece forms. SetSpiritID clears it and
    /// SetSpiritStoneID sets it.
    /// </summary>
    bool m_bShowPiece = false;
    /// <summary>
    /// Extra values supplied by the owning page; an ItemComposeProg click reads vals[0] as the tab
    /// index.
    /// </summary>
    public float[] vals = null;
    /// <summary>
    /// Created on first AddNeedItemAlarmIcon from the prefab below, reused afterwards, and
    /// destroyed by Init.
    /// </summary>
    AlarmIcon needItemAlarmIcon = null;
    public GameObject prefabNeedItemAlarmIcon;
    /// <summary>
    /// False until the first SetGradeStar. That call scales the star size by resizeRate; later
    /// calls use the unscaled size. With a star size of 30 and resizeRate 0.8666667 the first call
    /// draws size 26 and later calls 30.
    /// </summary>
    bool star_resized = false;
    /// <summary>
    /// Full width of the gauge fill, captured from its sizeDelta on the first _set_gauge; 0 means
    /// it has not been captured yet.
    /// </summary>
    float width_max_gauge = 0f;
    /// <summary>
    /// Added to the slot object on the first AddEffect and reused by later calls.
    /// </summary>
    GUIEffect gui_eff;
    #endregion

    /// <summary>
    /// Registers the slot, caches optional children and builds the frame tables. It must have run
    /// before any setter, because the setters read the cached widgets and tables.
    /// TexContainer.single has to be ready by then.
    /// </summary>
    void Awake()
    {
        // The Contains check keeps a slot from being listed twice, so RefreshSlot never redraws
        // the same slot twice.
        if (!dynamicSlots.Contains(this))
            dynamicSlots.Add(this);

        m_imgFrame = GetComponent<Image>();
        m_btn = GetComponent<Button>();
        m_btnEff = GetComponent<ButtonEffect>();
        // FindChild looks up a direct child by name; each lookup below is optional and leaves its
        // field null when the child is missing.
        Transform trFind = transform.FindChild("Lv");
        if (trFind)
            m_textLv = trFind.GetComponent<Text>();

        trFind = transform.FindChild("EnchantLv");
        if (trFind)
            m_textEnchantLv = trFind.GetComponent<Text>();

        trFind = transform.FindChild("FrameOver");
        if (trFind)
            m_imgFrameOver = trFind.GetComponent<Image>();

        trFind = transform.FindChild("Amount");
        if (trFind)
            m_textAmount = trFind.GetComponent<Text>();

        trFind = transform.FindChild("Icon");
        if (trFind)
            m_imgIcon = trFind.GetComponent<Image>();

        trFind = transform.FindChild("PieceIcon");
        if (trFind)
            m_imgPiece = trFind.GetComponent<Image>();

        trFind = transform.FindChild("Check");
        if (trFind)
            m_objCheck = trFind.gameObject;
        
        trFind = transform.FindChild("Selected");
        if (trFind)
            m_objSelected = trFind.gameObject;
        
        trFind = transform.FindChild("Unknown");
        if (trFind)
            m_objUnknown = trFind.gameObject;

        trFind = transform.FindChild("GradeStar");
        if (trFind)
            m_jGradeStar = trFind.GetComponent<GradeStar>();

        // The fill is nested under the gauge frame, so it is searched on the frame, not on the
        // slot.
        trFind = transform.FindChild("FrameGauge");
        if (trFind)
        {
            m_imgFrameGauge = trFind.GetComponent<Image>();
            
            Transform trGauge = trFind.FindChild("Gauge");
            if (trGauge)
                m_imgGauge = trGauge.GetComponent<Image>();
        }

        trFind = transform.FindChild("Disable");
        if (trFind)
            m_imgDisableMark = trFind.GetComponent<Image>();
        
        trFind = transform.FindChild("LevelUp");
        if (trFind)
            m_alarmLevelUp = trFind.GetComponent<AlarmIcon>();

        trFind = transform.FindChild("Promotion");
        if (trFind)
            m_alarmPromotion = trFind.GetComponent<AlarmIcon>();

        trFind = transform.FindChild("Smelting");
        if (trFind)
            m_alarmSmelt = trFind.GetComponent<AlarmIcon>();
        
        trFind = transform.FindChild("Enchant");
        if (trFind)
            m_alarmEnchant = trFind.GetComponent<AlarmIcon>();
        
        trFind = transform.FindChild("OnUse");
        if (trFind)
            m_imgOnUse = trFind.GetComponent<Image>();

        // The helper text may carry a nested cubic icon, which SetTowerHelperInfo shows next to an
        // unhired helper's price.
        trFind = transform.FindChild("Name");
        if (trFind)
        {
            m_textHelperDesc = trFind.GetComponent<Text>();

            Transform trIcon = m_textHelperDesc.transform.FindChild("CubicIcon");
            if (trIcon)
                m_imgHelperDescIcon = trIcon.GetComponent<Image>();
        }

        trFind = transform.FindChild("FrameOutline");
        if (trFind)
            m_objFrameOutline = trFind.gameObject;

        trFind = transform.FindChild("OtherIcon");
        if (trFind)
            m_objOtherIcon = trFind.gameObject;

        trFind = transform.FindChild("StarTracer");
        if (trFind)
            m_trStarTracer = trFind;

        // The lock object carries its own description text as a child named "Text".
        trFind = transform.FindChild("Lock");
        if (trFind)
        {
            m_objLock = trFind.gameObject;

            Transform trIcon = trFind.FindChild("Text");
            if (trIcon)
                m_textLockDesc = trIcon.GetComponent<Text>();
        }

        trFind = transform.FindChild("Boss");
        if (trFind)
            m_objBossMark = trFind.gameObject;

        trFind = transform.FindChild("Rank");
        if (trFind)
            m_textRank = trFind.GetComponent<Text>();

        trFind = transform.FindChild("Idx");
        if (trFind)
            m_textIdx = trFind.GetComponent<Text>();

        trFind = transform.FindChild("onBattle");
        if (trFind)
            m_imgOnBattle = trFind.GetComponent<Image>();

        // Recommend and EtcText each need both a Text and an Outline; the setters that use them
        // take the text color and the outline color separately.
        trFind = transform.FindChild("Recommend");
        if (trFind)
        {
            m_textRecommend = trFind.GetComponent<Text>();
            m_outlineRecommend = trFind.GetComponent<Outline>();
        }
 
        trFind = transform.FindChild("EtcText");
        if (trFind)
        {
            m_textEtc = trFind.GetComponent<Text>();
            m_outlineEtc = trFind.GetComponent<Outline>();
        }

        trFind = transform.FindChild("Jackpot");
        if (trFind)
            m_textJackPot = trFind.GetComponent<Text>();

        trFind = transform.FindChild("TodayHero");
        if (trFind)
            m_imgTodayHero = trFind.GetComponent<Image>();

        // 슬롯 프레임 초기화
        m_spFrameStep = new Sprite[9];
        // Indices 0 and 1 share the plain frame. Pairs 3–4 and 5–7 share base sprites and are told
        // apart only by the overlay sprites set at 4, 6 and 7. Index 8 has its own frame and no
        // overlay.
        m_spFrameOverStep = new Sprite[9];
        m_spFrameStep[0] = TexContainer.single.GetSprite("Slot");
        m_spFrameStep[1] = TexContainer.single.GetSprite("Slot");
        m_spFrameStep[2] = TexContainer.single.GetSprite("SlotGreen");
        
        m_spFrameStep[3] = TexContainer.single.GetSprite("SlotBlue");
        m_spFrameStep[4] = TexContainer.single.GetSprite("SlotBlue");
        m_spFrameOverStep[4] = TexContainer.single.GetSprite("SlotBlue1");

        m_spFrameStep[5] = TexContainer.single.GetSprite("SlotPurple");
        m_spFrameStep[6] = TexContainer.single.GetSprite("SlotPurple");
        m_spFrameOverStep[6] = TexContainer.single.GetSprite("SlotPurple1");
        m_spFrameStep[7] = TexContainer.single.GetSprite("SlotPurple");
        m_spFrameOverStep[7] = TexContainer.single.GetSprite("SlotPurple2");

        m_spFrameStep[8] = TexContainer.single.GetSprite("SlotYellow");

        // Twelve entries are allocated and the first nine are filled, one per frame grade, so
        // _set_frame can color OnUse with the same index it uses for the frame.
        m_colOnUse = new Color[12];
        m_colOnUse[0] = new Color(1f, 1f, 1f);
        m_colOnUse[1] = new Color(1f, 1f, 1f);
        m_colOnUse[2] = new Color(0.56f, 0.8156f, 0.36f);
        m_colOnUse[3] = new Color(0f, 0.643f, 1f);
        m_colOnUse[4] = new Color(0f, 0.643f, 1f);
        m_colOnUse[5] = new Color(0.56f, 0.38f, 0.909f);
        m_colOnUse[6] = new Color(0.56f, 0.38f, 0.909f);
        m_colOnUse[7] = new Color(0.56f, 0.38f, 0.909f);
        m_colOnUse[8] = new Color(1f, 0.78f, 0f);
    }

    /// <summary>
    /// Currency slot types fall into an empty case, so a click on them does nothing here.
    /// </summary>
    void EtcClickEvent()
    {
        switch (m_eSlotType)
        {
            case ESlotType.Gold:
            case ESlotType.Cubic:
            case ESlotType.ArenaPoint:
                break;
        }
    }

    /// <summary>
    /// Classifies the reward by its type code. A currency code such as 52 passes 51 &lt; 52 &lt; 70
    /// and goes to SetETC. Codes 1 to 6 go to the unit, item, consumable or spirit-stone setters. A
    /// code that fits neither range, such as 51 or 70, changes nothing and adds no tooltip.
    /// </summary>
    public void SetRewardInfo(JRewardInfo infoReward, bool addTooltip = true, bool showAmount = true, bool isNew = false)
    {
        // The "New" mark, where the slot's view has one, shows a reward met for the first time.
        Transform trNew = transform.FindChild("New");
        if (trNew != null)
            trNew.gameObject.SetActive(isNew);

        EMoneyType eType = (EMoneyType)infoReward.m_byRewardType;
        // With showAmount false the amount becomes 0, and _set_amount hides the amount text for 0.
        int nAmount = showAmount ? infoReward.m_nRewardValue : 0;

        // 재화일 경우
        if ((int)eType > MONEY_TYPE_BEGIN && (int)eType < MONEY_TYPE_END)
        {
            // SetETC adds its own tooltip when addTooltip is true; the early return skips the item
            // branch below.
            SetETC((EMoneyType)infoReward.m_byRewardType, nAmount, addTooltip);
            if (addTooltip == true) TooltipCreator.Add(this, false);
            return;
        }

        // 아이템일 경우
        if ((int)eType >= REWARD_TYPE_BEGIN && (int)eType < REWARD_TYPE_END)
        {
            // The same numeric code is reread as ERandomBoxRewardType, so both enums must keep
            // codes 1 to 6 aligned.
            switch ((ERandomBoxRewardType)eType)
            {
                case ERandomBoxRewardType.eUnit:        // 완성형 유닛
                    // A whole unit uses the UnitPiece slot type but leaves showPiece as it was, so
                    // no piece overlay is added here; its stars come from the unit's creation
                    // grade.
                    slotType = ESlotType.UnitPiece;
                    SetUnitID(infoReward.m_sRewardID);

                    // 등급 설정
                    {
                        DictUnitInfo infoDict = Info.Unit.GetUnit(infoReward.m_sRewardID);
                        if (infoDict != null)
                        {
                            SetGradeStar(infoDict.m_byCreateGrade);
                        }
                    }                    
                    break;
                case ERandomBoxRewardType.eUnitPiece:   // 유닛 조각
                    // showPiece must be set before SetUnitID, because SetUnitID reads m_bShowPiece
                    // when it decides on the piece overlay.
                    showPiece = true;
                    slotType = ESlotType.UnitPiece;
                    SetUnitID(infoReward.m_sRewardID, nAmount);
                    break;
                case ERandomBoxRewardType.eItem:        // 완성형 아이템
                case ERandomBoxRewardType.eItemPiece:
                    // Both item reward cases start as ItemReward; the piece case is picked out
                    // below by comparing the code with EMoneyType.eItemPiece.
                    slotType = ESlotType.ItemReward;
                    // 조각이라면 조각형태로 표출
                    if (eType == EMoneyType.eItemPiece)
                    {
                        showPiece = true;
                        slotType = ESlotType.ItemPiece;
                    }                    
                    SetItemID(infoReward.m_sRewardID, nAmount);
                    break;
                case ERandomBoxRewardType.eConsumeItem: // 소모성 아이템
                    slotType = ESlotType.ConsumeItemReward;
                    SetConsumeItemID(infoReward.m_sRewardID, nAmount);
                    break;
                case ERandomBoxRewardType.eSpiritStone:
                    slotType = ESlotType.SpiritStone;
                    SetSpiritStoneID(infoReward.m_sRewardID, nAmount);
                    break;
            }

            // Reached after any of the random-box cases, including a code in range that matched no
            // case.
            if (addTooltip == true) TooltipCreator.Add(this, false);
            return;
        }
    }

    /// <summary>
    /// Only gold, cubic and arena point get their own slot type; any other currency keeps the
    /// current slotType. The icon comes from MoneyInfo and the button is always disabled, so a
    /// currency slot ignores clicks.
    /// </summary>
    public void SetETC(EMoneyType eMoneyType, int nValue, bool addTooltip = true)
    {
        string strIconName = MoneyInfo.GetIconName(eMoneyType);

        switch (eMoneyType)
        {
            case EMoneyType.eGold:
                slotType = ESlotType.Gold;
                break;
            case EMoneyType.eCubic:
                slotType = ESlotType.Cubic;
                break;
            case EMoneyType.eArenaPoint:
                slotType = ESlotType.ArenaPoint;
                break;
        }

        eType = eMoneyType;
        _set_icon(strIconName);
        _set_amount(nValue);
        SetBtnEnable(false);

        if (addTooltip == true) TooltipCreator.Add(this, false);
    }

    /// <summary>
    /// Does nothing without a prefab. The first call creates the icon under the slot, anchored to
    /// the top-right corner, moved 10 units in on each axis and sized size by size. Later calls
    /// only replace the item ID in its param.
    /// </summary>
    public void AddNeedItemAlarmIcon(short itemID, float size = 40f)
    {
        if (prefabNeedItemAlarmIcon == null)
            return;

        if (needItemAlarmIcon == null)
        {
            GameObject obj = Instantiate<GameObject>(prefabNeedItemAlarmIcon);
            obj.name = "NeedItemAlarmIcon";
            RectTransform rect = (RectTransform)obj.transform;
            rect.SetParent(transform);
            rect.InitTransform();
            rect.anchorMin = Vector2.one;
            rect.anchorMax = Vector2.one;
            rect.anchoredPosition = Vector2.one * -10f;
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size);
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size);
            needItemAlarmIcon = obj.GetComponent<AlarmIcon>();
        }
        needItemAlarmIcon.param = itemID;
    }

    /// <summary>
    /// Has no effect until AddNeedItemAlarmIcon has created the icon.
    /// </summary>
    public void ShowNeedItemAlarmIcon(bool show)
    {
        if (needItemAlarmIcon == null)
            return;

        needItemAlarmIcon.gameObject.SetActive(show);
    }

    /// <summary>
    /// Routes the product type to the matching setter. Piece types set showPiece first because the
    /// setters read it. Item products also get the need-item alarm. The listed currencies go to
    /// SetETC. Any other type draws nothing, but the tooltip is still added.
    /// </summary>
    public void SetShopInfo(JShopInfo info)
    {
        switch ((EMoneyType)info.m_byProductType)
        {
            case EMoneyType.eUnitPiece:
                showPiece = true;
                SetUnitID(info.m_sProductID, info.m_nProductCount);
                break;
            case EMoneyType.eItem:
                SetItemID(info.m_sProductID, info.m_nProductCount);
                AddNeedItemAlarmIcon(info.m_sProductID);
                break;
            case EMoneyType.eItemPiece:
                showPiece = true;
                SetItemID(info.m_sProductID, info.m_nProductCount);
                AddNeedItemAlarmIcon(info.m_sProductID);
                break;
            case EMoneyType.eConsumeItem:

                SetConsumeItemID(info.m_sProductID, info.m_nProductCount);
                break;

            case EMoneyType.eSpiritStone:
                SetSpiritStoneID(info.m_sProductID, info.m_nProductCount);
                break;
            case EMoneyType.eGold:
            case EMoneyType.eCubic:
            case EMoneyType.eArenaPoint:
            case EMoneyType.eGuildDonatePoint:
            case EMoneyType.eUserDonatePoint:
            case EMoneyType.eAbyssPoint:
            case EMoneyType.eLenusPoint:
            case EMoneyType.eGogi:
            case EMoneyType.eExp:
            case EMoneyType.eLabyrinthPoint:
            case EMoneyType.eMineCandle:
            case EMoneyType.eRestPoint:
            case EMoneyType.eGuildWarPoint:
            case EMoneyType.eLettiMoney:
            case EMoneyType.eHeltantDefPoint:
                SetETC((EMoneyType)info.m_byProductType, info.m_nProductCount);
                break;
        }

        TooltipCreator.Add(this, false);
    }

    /// <summary>
    /// Ranks of 0 or below are ignored by _set_rank and leave the rank text as it was.
    /// </summary>
    public void SetRank(int rank)
    {
        _set_rank(rank);
    }

    /// <summary>
    /// Needs both the EtcText text and its outline; the given color goes to the outline, not to the
    /// text.
    /// </summary>
    public void SetEtcText(string text, Color col)
    {
        if (m_textEtc == null)
            return;

        if (m_outlineEtc == null)
            return;

        m_textEtc.gameObject.SetActive(true);

        m_textEtc.text = text;
        m_outlineEtc.effectColor = col;
    }

	/// <summary>
	/// Dispatches item-like clicks by slot type. Several cases read dict or equipment records
	/// directly, so the matching setter must have run before the slot can be clicked.
	/// </summary>
	void ItemClickEvent()
	{
        switch(m_eSlotType)
        {
            case ESlotType.ItemInven:
                PageInven.obj.RefreshInfo(ESlotType.ItemInven, m_dictItem.m_sItemID, m_nAmount);
                break;

            case ESlotType.ConsumeItemInven:
                PageInven.obj.RefreshInfo(ESlotType.ConsumeItemInven, m_dictConsumeItem.m_sConsumeItemID, m_nAmount);
                break;

            case ESlotType.EquipItemUpgrade:
                PageItemUpgrade.obj.ChangeEquipItem(true, (byte)m_nEquipItemIdx, m_infoEquipItem);
                break;

            case ESlotType.EquipItemInfo:
                PageUnitInfo.obj.PopupItemUpgrade((byte)m_nEquipItemIdx);
                break;

            case ESlotType.ItemComposeProg:
                // vals[0] is a float truncated to int, so 2.0 gives tab 2; with no vals the page
                // receives -1.
                int nTabIdx = (vals != null) ? (int)vals[0] : -1;
                PageItemUpgrade.obj.ClickProgItem(nTabIdx);
                break;

            case ESlotType.ItemComposeMat:
                PageItemUpgrade.obj.ClickMatItem(m_dictItem.m_sItemID, m_bShowPiece);
                break;

            case ESlotType.SpiritStone:
                PageInven.obj.RefreshInfo(ESlotType.SpiritStone, (short)m_dictSpirit.m_sSpiritID, m_nAmount);
                break;

            case ESlotType.ConsumeItemEquipPromotion:
                PageUseConsumeItem.obj.SelectEquipItem(m_infoEquipItem);
                break;

            case ESlotType.AnotherUnitEquipItemInfo:
                PageAnotherUnitInfo.obj.RefreshEquipItem(m_dictEquipItem, m_infoEquipItem);
                break;
        }
	}

    /// <summary>
    /// -1 resets the slot through Init. When the ID has no table entry, the icon name stays empty
    /// and the frame is left unchanged. The piece overlay follows m_bShowPiece, which callers set
    /// beforehand through showPiece.
    /// </summary>
    public void SetItemID(short sItemID, int nAmount = 0)
    {
        if (sItemID == -1)
        {
            Init();
            return;
        }

        string strIconName = string.Empty;

        m_dictItem = Info.Item.GetItem(sItemID);
        if (m_dictItem != null)
            strIconName = m_dictItem.m_strIcon;

        _set_icon(strIconName);
        _set_amount(nAmount);

        // 등급별 슬롯 프레임 설정
        if (m_dictItem != null)
        {
            // The item grade picks both the frame sprite and the OnUse tint.
            _set_frame(m_dictItem.m_byGrade);
        }

        // 조각일 경우
        if (m_imgPiece)
        {
            m_imgPiece.gameObject.SetActive(m_bShowPiece);
            if (m_bShowPiece == true)
            {
                _set_piece_icon();
            }
        }
    }

    /// <summary>
    /// Refuses to draw unless the slot's category is ConsumeItem or None. ConsumeItemReward and
    /// ConsumeItemInven pass, because slotCategory maps the first to None and the second to
    /// ConsumeItem. ItemInven maps to Item, so it logs an error and returns with nothing drawn.
    /// </summary>
    public void SetConsumeItemID(short sConsumeItemID, int nAmount = 0)
    {
        if (sConsumeItemID == -1)
        {
            Init();
            return;
        }

        string strIconName = string.Empty;

        if ((slotCategory != ESlotCategory.ConsumeItem)
            && (slotCategory != ESlotCategory.None))
        {
            Debug.LogError("Invalid Type! " + m_eSlotType.ToString());
            return;
        }

        // 데이터를 받아오고 아이콘을 설정한다.
        Info.ConsumeItem.GetValueByConsumeItemID(sConsumeItemID, ref m_dictConsumeItem);
        if (m_dictConsumeItem != null)
            strIconName = m_dictConsumeItem.m_strIcon;

        _set_icon(strIconName);
        _set_amount(nAmount);

        // 등급별 슬롯 프레임 설정
        if (m_dictConsumeItem != null)
            _set_frame(m_dictConsumeItem.m_byGrade);

        // 조각일 경우
        if(m_imgPiece != null)
        {
            m_imgPiece.gameObject.SetActive(m_bShowPiece);
            if (m_bShowPiece == true)
            {
                _set_piece_icon();
            }
        }
    }

    /// <summary>
    /// 장비 > 인벤토리용 - 아이콘 단순 세팅용 함수
    /// </summary>
    /// <param name="jDict"></param>
    public void SetEquipItemDict(JDictEquipInfo jDict)
    {
        // Stores the table record only. SetEquipItemInfo later uses it for the icon and for the
        // alarm parameters, so call this first.
        m_dictEquipItem = jDict;
    }

    /// <summary>
    /// 장비상점에서 클릭했을 때 중복되는 정보를 표출하기 위한 함수
    /// 장비 정보는 Info에 모두 저장, 상점쪽에서는 상점의 정보만 보여준다.
    /// </summary>
    /// <param name="jDict"></param>
    public void SetEquipItemOnlyView(JDictEquipInfo jDict)
    {
        if (jDict == null)
            return;

        // 장비정보 설정
        m_dictEquipItem = jDict;

        // 장비인덱스 설정
        m_nEquipItemIdx = jDict.m_byEquipIdx;

        // 이미지 설정
        const byte byUpgStep = 1;
        _set_icon(m_dictEquipItem.m_strIcon + "_" + byUpgStep.ToString());

        // 프레임 설정
        _set_frame(byUpgStep);

        // 버튼 비활성화
        SetBtnEnable(false);
    }

    /// <summary>
    /// Stores the owner, record and index, then draws level texts, icon, frame, stars and alarms
    /// depending on the slot type and flags. bNextGrade previews one step higher: a stored step of
    /// 3 becomes 4, which draws the blue frame with its overlay. simpleInfo skips the level texts
    /// for upgrade and info slots and skips the alarms.
    /// </summary>
    public void SetEquipItemInfo(JEquipmentInfo jInfo, long nOwnerUID, bool bNextGrade = false, bool bShowGrade = true, bool simpleInfo = false)
    {
        if (jInfo == null)
            return;

        // 장비가 속한 유닛 저장
        m_nEquipItemOwner = nOwnerUID;

        // 장비정보 저장
        m_infoEquipItem = jInfo;

        // 장비인덱스 저장
        m_nEquipItemIdx = jInfo.m_byIdx;

        // 장비 아이콘 설정
        byte upgStep = (byte)((byte)jInfo.m_byUpgStep + (bNextGrade ? 1 : 0));

        // Level and enchant texts are drawn for AnotherUnitEquipItemInfo slots always, and for
        // EquipItemUpgrade and EquipItemInfo slots only when simpleInfo is false.
        if (m_eSlotType == ESlotType.AnotherUnitEquipItemInfo
            || ((m_eSlotType == ESlotType.EquipItemUpgrade || m_eSlotType == ESlotType.EquipItemInfo) && !simpleInfo)) 
        {
            _set_item_lv((byte)jInfo.m_byLv);
            _set_item_enchant_lv(jInfo.m_sEnchantLevel);
        }

        if (m_dictEquipItem != null)
        {
            // The icon suffix comes from the evolution color type of the step: 3 or more gives
            // "_3", 2 gives "_2", anything lower "_1". Without a dict record from SetEquipItemDict
            // the icon is left as it was.
            JDictEquipEvoInfo evoInfo = Info.Item.GetEquipEvoInfo(upgStep);
            int texColorIdx = 1;
            if (evoInfo.m_byColorType >= 3) texColorIdx = 3;       // 레전드 이상
            else if (evoInfo.m_byColorType >= 2) texColorIdx = 2;  // 레어 이상
            _set_icon(m_dictEquipItem.m_strIcon + "_" + texColorIdx.ToString());
        }

        // Steps of 9 or more have no frame sprite, so _set_frame falls back to the plain frame.
        _set_frame(upgStep);

        if (bShowGrade == true)
        {
            // The inherited resizeRate is set before the stars are drawn, so the first
            // SetGradeStar scales the star size by it.
            resizeRate = 0.8666667f;
            _check_smelt_grade_up(jInfo);
        }

        if(!simpleInfo)
        {
            ShowAlarmIcon(m_alarmLevelUp);
            ShowAlarmIcon(m_alarmPromotion);
            ShowAlarmIcon(m_alarmSmelt);
            ShowAlarmIcon(m_alarmEnchant);
        }
    }

    /// <summary>
    /// Packs the unit ID and the equipment index into one number, ID times 100 plus index, so unit
    /// 12 with index 3 gives 1203. The icon is activated and then left to CheckVisible.
    /// </summary>
    void ShowAlarmIcon(AlarmIcon alarmIcon)
    {
        if (alarmIcon == null || m_dictEquipItem == null)
            return;

        int param = m_dictEquipItem.m_sUnitID * 100 + m_dictEquipItem.m_byEquipIdx;
        alarmIcon.gameObject.SetActive(true);
        alarmIcon.param = param;
        alarmIcon.CheckVisible();
    }

    /// <summary>
    /// Draws the smelting-grade stars and, when more grades can be reached, marks them with
    /// flickering stars. Without smelting info for the current grade nothing is drawn. Below the
    /// tower account level, or for other slot types, stars are drawn without flicker.
    /// </summary>
    void _check_smelt_grade_up(JEquipmentInfo jInfo)
    {
        JDictEquipSmeltingInfo smelt_info = Info.Item.GetEquipSmeltingInfo((byte)jInfo.m_bySmeltingGrade);
        if (smelt_info == null)
            return;

        int gradeup_grade = -1; // 가능한 강화 단계 (UI 반투명 표시용)
        int gradeup_num = 0; // 가능한 강화 횟수
        if (Info.accountLv >= Info.Statics.m_byReqLevel_Tower)
        {
            if (m_eSlotType == ESlotType.EquipItemInfo)
            {
                // For info slots every grade up to the maximum is simulated through two checker
                // calls that share these dictionaries, so next_equipinfos ends up holding the
                // equipment as it would be after all affordable smelting.
                Dictionary<byte, JEquipmentInfo> next_equipinfos = new Dictionary<byte, JEquipmentInfo>();
                Dictionary<short, int> all_mat_nums = new Dictionary<short, int>();
                for (byte grade = 0; grade <= Info.Item.maxSlemtingGrade; ++grade)
                {
                    Info.Checker_EquipSmelt(EConsumeItemType.eSmeltingStep, Info.curSelViewUnitUID, (byte)jInfo.m_byIdx, false, grade, false, null, next_equipinfos, all_mat_nums); // 현재 강화가능한 한계 단계
                    Info.Checker_EquipSmelt(EConsumeItemType.eSmeltingGrade, Info.curSelViewUnitUID, (byte)jInfo.m_byIdx, false, grade, false, null, next_equipinfos, all_mat_nums); // 현재 강화가능한 한계 단계에서 강화가능한 횟수
                }
                // The gain is the simulated grade minus the current one, floored at 0. Current 2
                // and simulated 5 give 3 flickering stars starting at grade 3.
                gradeup_num = Mathf.Max(0, next_equipinfos[(byte)jInfo.m_byIdx].m_bySmeltingGrade - jInfo.m_bySmeltingGrade);
                if (gradeup_num > 0)
                    gradeup_grade = jInfo.m_bySmeltingGrade + 1;
            }
            else if (m_eSlotType == ESlotType.EquipItemUpgrade)
            {
                // Upgrade slots only ask whether one more grade is possible; a positive checker
                // result flickers one star at the next grade.
                if (Info.Checker_EquipSmelt(EConsumeItemType.eSmeltingGrade, Info.curSelViewUnitUID, (byte)jInfo.m_byIdx) > 0)
                {
                    gradeup_grade = jInfo.m_bySmeltingGrade + 1;
                    gradeup_num = 1;
                }
            }
        }
        SetGradeStar(jInfo.m_bySmeltingGrade, gradeup_grade, gradeup_num);
    }

    public void ShowJackpot(bool show)
    {
        if (m_textJackPot)
            m_textJackPot.gameObject.SetActive(show);
    }

    /// <summary>
    /// These alarm properties read their child components directly, so the slot prefab must contain
    /// the matching alarm child.
    /// </summary>
    public bool isPromtionAlarm
    {
        get
        {
            return m_alarmPromotion.isVisible;
        }
    }

    public bool isLevelupAlarm
    {
        get
        {
            return m_alarmLevelUp.isVisible;
        }
    }

    public bool isSmeltAlarm
    {
        get
        {
            return m_alarmSmelt.isAlarm;
        }
    }

    public bool isEnchantAlarm
    {
        get
        {
            return m_alarmEnchant.isAlarm;
        }
    }

    /// <summary>
    /// The stored index is cast to byte, so -1 from a slot without equipment comes out as 255.
    /// </summary>
    public byte GetEquipItemIdx()
    {
        return (byte)m_nEquipItemIdx;
    }

    public JDictEquipInfo GetEquipItemDict()
    {
        return m_dictEquipItem;
    }

    public JEquipmentInfo GetEquipItemInfo()
    {
        return m_infoEquipItem;
    }

    /// <summary>
    /// Destroys the level text object unless dontDestroyLv is set. The field is nulled only when
    /// the object was destroyed, and after that every level setter returns early.
    /// </summary>
    public void OffLevel()
    {
        if (dontDestroyLv == true)
            return;

        if (m_textLv)
            Destroy(m_textLv.gameObject);

        m_textLv = null;
    }

    /// <summary>
    /// After this, SetGradeStar and ShowEffectNewStar return early because the star row is gone.
    /// </summary>
    public void OffStar()
    {
        if (m_jGradeStar)
            Destroy(m_jGradeStar.gameObject);

        m_jGradeStar = null;
    }

    /// <summary>
    /// Hides the gauge frame, the fill's parent, rather than the fill itself, so the background
    /// disappears too.
    /// </summary>
    public void OffGauge()
    {
        if (m_imgGauge && m_imgGauge.transform.parent)
            m_imgGauge.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Routes spirit clicks. Party slots pass the owned spirit's UID; the puppet slot passes the
    /// spirit's table ID.
    /// </summary>
    void SpiritClickEvent()
    {
        switch (m_eSlotType)
        {
            case ESlotType.SpiritPartyInven:
                PageSetPartySpirit.obj.ChangeParty(slotUID, PageSetPartyCommon.ESetType.eInven);
                break;

            case ESlotType.SpiritPartyList:
                PageSetPartySpirit.obj.ChangeParty(slotUID, PageSetPartyCommon.ESetType.eParty);
                break;

            case ESlotType.SpiritPuppet:
                // 스피릿 제거
                PageSpiritInfo.obj.ChangeSpiritID((short)slotID, true);
                break;
        }
    }

    /// <summary>
    /// Draws a spirit by table ID with its frame grade and icon and clears the piece flag. -1
    /// resets the slot. The owned-spirit record is not touched here.
    /// </summary>
    public void SetSpiritID(short sSpiritID)
    {
        if (sSpiritID == -1)
        {
            Init();
            return;
        }

        m_bShowPiece = false;
        m_dictSpirit = Info.Spirit.GetSpirit(sSpiritID);

        _set_frame(m_dictSpirit.m_byFrameGrade);
        _set_icon(m_dictSpirit.m_strIcon);
    }

    /// <summary>
    /// Looks the UID up in the account's spirits; -1 or an unknown UID resets the slot.
    /// </summary>
    public void SetSpiritUID(long nSpiritUID)
    {
        if (nSpiritUID == -1)
        {
            Init();
            return;
        }

        if (Info.jAccountInfo.m_dictSpirit.TryGetValue(nSpiritUID, out m_infoSpirit) == false)
        {
            Init();
            return;
        }

        SetSpiritInfo(m_infoSpirit);
    }

    /// <summary>
    /// A null record or a UID of -1 resets the slot. Otherwise both records are stored before
    /// drawing, so slotUID and slotID are valid once this returns.
    /// </summary>
    public void SetSpiritInfo(JSpiritInfo jInfo)
    {
        if (jInfo == null)
        {
            Init();
            return;
        }

        if (jInfo.m_nSpiritUID == -1)
        {
            Init();
            return;
        }

        m_infoSpirit = jInfo;
        m_dictSpirit = Info.Spirit.GetSpirit((short)jInfo.m_sSpiritID);

        _set_spirit_simple_info((short)jInfo.m_sSpiritID, jInfo.m_bySpiritGrade);
    }

    /// <summary>
    /// The spirit is drawn first, because SetSpiritID sets frame and icon; the grade stars are
    /// drawn over it afterwards.
    /// </summary>
    void _set_spirit_simple_info(short sSpiritID, byte bySpiritGrade)
    {
        SetSpiritID(sSpiritID);
        SetGradeStar(bySpiritGrade);
    }

    /// <summary>
    /// Spirit stones always show as pieces. Because m_dictSpirit is set before the overlay is
    /// drawn, _set_piece_icon picks the spirit piece sprite.
    /// </summary>
    public void SetSpiritStoneID(short stoneID, int nAmount = 0)
    {
        if (stoneID == -1)
        {
            Init();
            return;
        }

        m_bShowPiece = true;
        m_dictSpirit = Info.Spirit.GetSpirit(stoneID);

        _set_icon(m_dictSpirit.m_strIcon);
        _set_amount(nAmount);

        if (m_imgPiece)
        {
            m_imgPiece.gameObject.SetActive(m_bShowPiece);
            if (m_bShowPiece == true)
            {
                _set_piece_icon();
            }
        }
    }

    /// <summary>
    /// Routes unit clicks by slot type. Party and inventory moves pass the owned unit's UID; leader
    /// change, joker pieces, training and books pass the unit's table ID.
    /// </summary>
    void UnitClickEvent()
    {
        switch(m_eSlotType)
        {
            case ESlotType.UnitPartyInven:
            case ESlotType.UnitLbyInven:
            case ESlotType.AbyssPartyInven:
            case ESlotType.DwarvenPartyInven:
            case ESlotType.TowerPartyInven:
            case ESlotType.EternityForestPartyInven:
                PageSetParty.obj.ChangeParty(slotUID, PageSetPartyCommon.ESetType.eInven);
                break;

            case ESlotType.UnitPartyList:
            case ESlotType.UnitLbyParty:
            case ESlotType.AbyssPartyList:
            case ESlotType.DwarvenPartyList:
            case ESlotType.TowerPartyList:
            case ESlotType.EternityForestPartyList:
                PageSetParty.obj.ChangeParty(slotUID, PageSetPartyCommon.ESetType.eParty);
                break;

            case ESlotType.UnitInven:
                PageInven.obj.RefreshInfo(ESlotType.UnitInven, (short)m_dictUnit.m_sUnitID, m_nAmount);
                break;

            case ESlotType.ArenaPartyInven:
            case ESlotType.TowerArenaPartyInven:
                PageArenaSetParty.obj.ChangeParty(slotUID, PageArenaSetParty.ESetType.eInven);
                break;

            case ESlotType.ChangeLeaderUnit:
                PageAllMyUnit.obj.ChangeLeader((short)slotID);
                break;

            case ESlotType.UseJokerPiece:
                PageAllMyUnit.obj.UseJokerPiece((short)slotID, false);
                break;

            case ESlotType.UseLowerJokerPiece:
                PageAllMyUnit.obj.UseJokerPiece((short)slotID, true);
                break;

            case ESlotType.ArenaPartyList:
            case ESlotType.TowerArenaPartyList:
                PageArenaSetParty.obj.ChangeParty(slotUID, PageArenaSetParty.ESetType.eParty);
                break;

            // Both five-unit cases go to whichever PVP info page exists, trying the Lenus page
            // first; when neither exists the click does nothing.
            case ESlotType.FiveUnitPrepareParty:
                if (PageLenusPVPUserInfo.obj)
                    PageLenusPVPUserInfo.obj.ChangeParty(slotUID, false);
                else if (PageGuildWarPVPUserInfo.obj)
                    PageGuildWarPVPUserInfo.obj.ChangeParty(slotUID, false);
                break;

            case ESlotType.FiveUnitRealParty:
                if (PageLenusPVPUserInfo.obj)
                    PageLenusPVPUserInfo.obj.ChangeParty(slotUID, true);
                else if (PageGuildWarPVPUserInfo.obj)
                    PageGuildWarPVPUserInfo.obj.ChangeParty(slotUID, true);
                break;

            case ESlotType.LettiArenaPartyInven:
                PageSetPartyLettiArena.obj.ChangeParty(slotUID, PageSetPartyCommon.ESetType.eInven);
                break;

            case ESlotType.LettiArenaPartyList:
                PageSetPartyLettiArena.obj.ChangeParty(slotUID, PageSetPartyCommon.ESetType.eParty);
                break;

            case ESlotType.LettiArenaBattleInven:
                World.single.LettiArenaSetNextUnit(slotUID);
                break;
            case ESlotType.FreeTraining:
                PageAllMyUnit.obj.UseFreeTraining((short)slotID);
                break;
            case ESlotType.STRBook:
            case ESlotType.DEXBook:
            case ESlotType.WISBook:
            case ESlotType.EquipPromotion:
                PageAllMyUnit.obj.UseConsumeItem((short)slotID);
                break;
            case ESlotType.ConsumeItemUnitList:
                PageUseConsumeItem.obj.RefreshSelectedUnit(m_infoUnit);
                break;

            case ESlotType.AnotherUnitList:
                PageAnotherUnitInfo.obj.RefreshAnotherUnitInfo(m_infoUnit);
                break;
            case ESlotType.PremiumDimension:
                // The selected-unit UID is cleared to -1 and only the table ID is set, so the
                // popup shows the unit by ID and not as an owned unit.
                Info.curSelViewUnitUID = -1;
                Info.curSelOnlyViewUnitID = (short)slotID;
                PageMgr.Add("PopupUnitInfo");
                break;
        }
    }

    /// <summary>
    /// Draws a unit by table ID. -1 resets the slot. An unknown ID logs and sets a fallback icon,
    /// leaving the rest of the slot as it was. The frame is reset to grade 0 before the icon, so a
    /// frame from an earlier unit does not remain; a positive byUpgStep then redraws the frame at
    /// that step.
    /// </summary>
    public void SetUnitID(short sUnitID, int nAmount = 0, byte byUpgStep = 0 )
    {
        if (sUnitID == -1)
        {
            Init();
            return;
        }

        m_dictUnit = Info.Unit.Get(sUnitID);

        if (m_dictUnit == null)
        {
            Debug.Log("<color=#ffffff>m_dictUnit is null!</color> sUnitID - " + sUnitID.ToString());
            _set_icon("iconminisource");
            return;
        }

        _set_frame((byte)0);
        _set_icon(m_dictUnit.m_strIcon);
        _set_amount(nAmount);

        if (byUpgStep > 0)
        {
            _set_frame(byUpgStep);
        }

        if(m_imgPiece)
        {
            m_imgPiece.gameObject.SetActive(m_bShowPiece);
            if (m_bShowPiece == true)
            {
                _set_piece_icon();
            }
        }
    }

    /// <summary>
    /// Marks the slot UnitIconOnly, which slotCategory maps to None, so ClickEvent ignores it. The
    /// Button is disabled directly while the ButtonEffect is left on, and a missing Button
    /// component throws here.
    /// </summary>
    public void SetUnitIcon(short sUnitID)
    {
        m_eSlotType = ESlotType.UnitIconOnly;
        m_dictUnit = Info.Unit.Get(sUnitID);

        if(m_dictUnit != null)
        {
            _set_icon(m_dictUnit.m_strIcon);
        }
        else
        {
            _set_icon("Someone");
        }

        m_btn.enabled = false;
    }

    /// <summary>
    /// Looks the UID up in the account's units; -1 or an unknown UID resets the slot.
    /// </summary>
    public void SetUnitUID(long nUnitUID)
    {
        if (nUnitUID == -1)
        {
            Init();
            return;
        }

        if (Info.jAccountInfo.m_dictUnit.TryGetValue(nUnitUID, out m_infoUnit) == false)
        {
            Init();

            return;
        }
        
        SetUnitInfo(m_infoUnit);
    }

    /// <summary>
    /// A null record or a UID of -1 resets the slot. Otherwise the unit is drawn, and slot types
    /// tied to a mode then add that mode's HP gauge, where a rate of 0 or below also disables the
    /// slot.
    /// </summary>
    public void SetUnitInfo(JUnitInfo jInfo)
    {
        if (jInfo == null)
        {
            Init();
            return;
        }

        if (jInfo.m_nUnitUID == -1)
        {
            Init();
            return;
        }

        m_infoUnit = jInfo;

        _set_unit_simple_info((short)jInfo.m_sUnitID, (byte)jInfo.m_byUpgStep, (int)jInfo.m_nUnitExp, jInfo.m_byUnitGrade, jInfo.m_byAwakenGrade);

        // 특별 슬롯타입 인풋에 대한 설정
        switch(m_eSlotType)
        {
            case ESlotType.UnitLbyInven:
            case ESlotType.UnitLbyParty:
                SetUnitHP(Info.lbyFieldProg.GetHPRate(jInfo.m_nUnitUID));
                break;

            case ESlotType.AbyssPartyInven:
            case ESlotType.AbyssPartyList:
                SetUnitHP(Info.GetAbyssHPRate(jInfo.m_nUnitUID));
                break;

            case ESlotType.TowerPartyInven:
            case ESlotType.TowerPartyList:
            case ESlotType.TowerArenaPartyInven:
            case ESlotType.TowerArenaPartyList:
                SetUnitHP(Info.GetTowerHPRate(jInfo.m_nUnitUID));
                break;

            case ESlotType.TowerArenaEnemyList:
                SetUnitHP(Info.GetTowerEnemyHPRate(jInfo.m_nUnitUID));
                break;

            case ESlotType.DwarvenPartyInven:
                // In the mine inventory a unit is marked in use, which grays it and disables its
                // button, when the mine page lists it as disabled and it is not in the current
                // party.
                SetOnUse(PageDwarvenMine.obj.listDisableUID.Contains(jInfo.m_nUnitUID) && Info.partyList.IsExist(jInfo.m_nUnitUID) == false, string.Empty);
                break;

            case ESlotType.EternityForestPartyInven:
            case ESlotType.EternityForestPartyList:
                SetUnitHP(PageEternityForest.GetHPRate(jInfo.m_nUnitUID));
                break;
        }
    }

    /// <summary>
    /// SetUnitID resets the frame to grade 0, so the upgrade-step frame is applied right after it.
    /// Inventory slots get no level text. The awaken count must be stored before SetGradeStar,
    /// because that call passes it on.
    /// </summary>
    void _set_unit_simple_info(short sUnitID, byte byUpgStep, int nUnitExp, byte byGrade, byte byAwakenGrade)
    {
        SetUnitID(sUnitID);
        _set_frame(byUpgStep);

        if(m_eSlotType != ESlotType.UnitInven)
        {
            _set_unit_lv(nUnitExp);
        }

        m_blueStarCnt = byAwakenGrade;
        SetGradeStar(byGrade);
    }

    public void SetUnitCompactInfo(JUnitCompact jCompactInfo)
    {
        // Compact data carries a level instead of experience, so an experience value one below
        // GetUnitMaxExp for that level is built and passed down the level-text path.
        int nExp = Info.Unit.GetUnitMaxExp(jCompactInfo.unitLevel) - 1;
        _set_unit_simple_info(jCompactInfo.unitID, jCompactInfo.upgStep, nExp, jCompactInfo.unitGrade, jCompactInfo.unitAwakenGrade);
    }
    
    /// <summary>
    /// A null record or a UID of -1 resets the slot. Otherwise the helper is drawn as a normal
    /// unit, then given the name text and outline, with the cubic icon hidden and the other-unit
    /// icon shown.
    /// </summary>
    public void SetHelperUnitInfo(JHelperUnitInfo jInfo, string strName)
    {
        if (jInfo == null)
        {
            Init();
            return;
        }

        if (jInfo.m_nUnitUID == -1)
        {
            Init();
            return;
        }

        SetUnitInfo(jInfo);
        SetHelperText(strName);
        _show_helper_desc_icon(false);
        ShowOtherIcon(true);
    }

    public void SetTowerHelperInfo(JTowerHelperInfo helperInfo)
    {
        JUnitHPInfo hpUnit = Info.CreateTowerHPUnit(helperInfo);
        // A missing HP unit, or one whose UID is -1, resets the slot.
        if (hpUnit == null || hpUnit.m_nUnitUID == -1)
        {
            Init();
            return;
        }

        SetUnitInfo(hpUnit);

		// An unhired helper shows its hire price in color with the cubic icon visible; a hired one
		// shows the localized UI1464 string with the icon hidden.
		string strPrice = helperInfo.m_bIsEmploy == false ? ("     <color=#dd33cc>" + Info.Tower.GetHelperEmployPrice(helperInfo).ToString() + "</color>") : STR.Get("UI1464");
        SetHelperText(strPrice);
		_show_helper_desc_icon(!helperInfo.m_bIsEmploy);
    }

    /// <summary>
    /// The gauge fill is scaled to the rate, so 0.25 draws a quarter of the full width. A rate of 0
    /// or below also disables the slot: disable mark, button off and gray.
    /// </summary>
    public void SetUnitHP(float fHPRate)
    {
        _set_gauge(fHPRate);

        if (fHPRate <= 0)
            _set_disable();
    }

    /// <summary>
    /// Uses the same gauge as HP, only with the yellow fill sprite.
    /// </summary>
    public void SetUnitExp(float fVal)
    {
        _set_gauge(fVal, "BarFillYellow");
    }

    /// <summary>
    /// Team indices start at 0 but are shown from 1, so index 0 appears as team 1. A negative index
    /// hides the OnUse banner, which must exist.
    /// </summary>
    public void SetTeam(int teamIdx)
    {
        if (teamIdx >= 0)
            _set_onUse((byte)(teamIdx + 1));
        else
            m_imgOnUse.gameObject.SetActive(false);
    }

    /// <summary>
    /// Needs the OnUse child. The banner is set to 120 wide, unlike the 100 used by SetTeam. In use
    /// turns the button off and grays the slot, and a non-empty desc replaces the banner text. Not
    /// in use hides the banner and turns the button back on.
    /// </summary>
    public void SetOnUse(bool bUse, string desc = "")
    {
		m_imgOnUse.gameObject.SetActive(bUse);
        m_imgOnUse.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 120);

        SetBtnEnable(!bUse);

        if (bUse)
        {
            SetAllGray();

            if(0 < desc.Length)
                _set_onUse_desc(desc);
        }
    }


    public void SetUnitLv(int nExp)
    {
        _set_unit_lv(nExp);
    }


    /// <summary>
    /// "Next" is longer than two characters, so _set_lv_text widens the level label.
    /// </summary>
    public void SetLettiNextStr()
    {
        _set_lv_text("Next");
    }

    public void SetAwakenTryUnitStr()
    {
        _set_lv_text("<color=#00cc00>" + STR.Get("UI2025") + "</color>");
    }

    public void SetAccountLv(int nExp)
    {
        _set_account_lv(nExp);
    }

    public void SetLvText(int nLv)
    {
        _set_lv_text(nLv.ToString());
    }

    /// <summary>
    /// Besides the name this shows the frame outline, which also enlarges the Selected child, so
    /// the slot needs a Selected child whenever it has an outline.
    /// </summary>
    public void SetHelperText(string name)
    {
        _set_helper_desc(name);
        _show_outline(true);
    }

    public void SetBossMark(bool show)
    {
        if (m_objBossMark)
            m_objBossMark.SetActive(show);
    }

    // 레티아레나 유닛 슬롯 세팅
    public void SetLettiArenaInfo(UnitBattle unitBattle, bool hide_at_first = false)
    {
        if (unitBattle.state == UnitBattle.State.Die)
        {
            isSelect = false;
            _set_battle_mark(false);
            _set_disable();
            return;
        }
        else
        {
            bool isActive = unitBattle.gameObject.activeSelf && !hide_at_first;
            SetBtnEnable(!isActive);
            if (isActive)
            {
                _set_battle_mark(true);
                isSelect = false;
            }
            else
            {
                _set_battle_mark(false);
            }
        }
    }

    public JUnitInfo GetUnitInfo()
    {
        return m_infoUnit;
    }

    // An enemy effect that cuts the damage the enemy takes from this unit's kind of attack names
    // the effect in red.
    void CheckEnemyReduce(short enemyEffID, ref string reduceText, ref Color textCol)
    {
        JDictMagicEffectInfo effInfo = Info.MagicEff.GetEffect(enemyEffID);
        if (effInfo == null || m_dictUnit == null)
            return;

        bool magic = m_dictUnit.m_norAttrType == SkillAttrType.Magic;
        // Physical or magic is taken from the unit's normal attack attribute. Only the first
        // element with a positive value that matches that attribute, or applies to all damage,
        // sets the text and color; without one both outputs stay as they were.
        foreach (JDictMagicEffectElt elt in effInfo.m_listElt)
        {
            MagicEffectEltType eltType = (MagicEffectEltType)(byte)elt.m_byType;
            bool reduce = eltType == MagicEffectEltType.DmgRecvChangeAll
                || (eltType == MagicEffectEltType.DmgRecvChangePhy && !magic)
                || (eltType == MagicEffectEltType.DmgRecvChangeMag && magic);
            if (!reduce || (float)elt.m_fValue <= 0f)
                continue;

            reduceText = effInfo.m_strName;
            textCol = new Color(1f, 0.3f, 0f);
            return;
        }
    }

    /// <summary>
    /// Returns true and fills the text and outline color when the field effect causes an abnormal
    /// state and the unit's resist table has any entry for the matching immune type. The point
    /// value itself is not compared. Without an abnormal state, or without an entry, it returns
    /// false and leaves the outputs alone.
    /// </summary>
    bool CheckImmuneType(Dictionary<MagicEffectEltType, float> abStateImmunePts, short fieldEffID, ref string immuneText, ref Color outlineCol)
    {
        JDictMagicEffectInfo fieldEffInfo = Info.MagicEff.GetEffect(fieldEffID);
        if (fieldEffInfo == null || fieldEffInfo.m_eAbState == AbnormalState.None)
            return false;

        MagicEffectEltType eltType = AbStateInfo.getAbnormalImmuneType(fieldEffInfo.m_eAbState);
        float abStatePoint;
        if (abStateImmunePts.TryGetValue(eltType, out abStatePoint) == false)
            return false;

        immuneText = STR.Get("UI1723", AbStateInfo.getAbnormalStr(fieldEffInfo.m_eAbState));
        outlineCol = AbStateInfo.getAbnormalCol(fieldEffInfo.m_eAbState);
        return true;
    }

    /// <summary>
    /// Chooses the field effects of the current mode and shows the first immunity or enemy
    /// reduction found as the recommend text. Immunities keep white text with a state-colored
    /// outline; enemy reductions and the Lenus pierce or immune notes change the text color. Cases
    /// that return early leave the recommend text unchanged instead of hiding it. The slot needs a
    /// Recommend child with an Outline.
    /// </summary>
    public void SetImmuneInfo(PartyType partyType)
    {
        if (m_dictUnit == null || m_infoUnit == null)
            return;

        string strName = string.Empty;
        Color col = Color.white;
        Color outCol = Color.black;

        Dictionary<MagicEffectEltType, float> abStatePoints = new Dictionary<MagicEffectEltType, float>();
        Info.GetUnitAbRegistPoints(m_infoUnit, ref abStatePoints);

        switch (partyType)
        {
            case PartyType.Battle:
                {
                    // The dungeon record is filled through the ref parameter from the currently
                    // selected dungeon.
                    JDictDungeonInfo fieldInfo = new JDictDungeonInfo();
                    Info.Dungeon.GetDictDuneonInfo(Info.curSelectedDunID, ref fieldInfo);
                    CheckImmuneType(abStatePoints, (short)fieldInfo.m_sFieldEffID, ref strName, ref outCol);
                }
                break;

            case PartyType.Labyrinth:
                {
                    JDictLabyrinthInfo lbyFieldInfo = Info.Labyrinth.GetLabyrinInfo(Info.lbyFieldProg.m_sLbyID);
                    if (lbyFieldInfo == null)
                        return;

                    // The labyrinth's field effects are checked in order until one matches; the
                    // enemy effect is only checked when none of them gave a result.
                    foreach (short eff in lbyFieldInfo.m_listFieldEffID)
                        if (CheckImmuneType(abStatePoints, eff, ref strName, ref outCol)) break;
                    if (string.IsNullOrEmpty(strName))
                        CheckEnemyReduce((short)lbyFieldInfo.m_sEnemyEffID, ref strName, ref col);
                }
                break;

            case PartyType.Raid:
                {
                    // A raid without a field buff, marked -1, returns before the recommend text is
                    // touched.
                    if (PageRaid.fieldBuffID == -1)
                        return;
                    JDictMagicEffectInfo fieldInfo = Info.MagicEff.GetRaidFieldBuff((int)PageRaid.fieldBuffID);
                    if (fieldInfo == null)
                        return;
                    CheckImmuneType(abStatePoints, (short)fieldInfo.m_sID, ref strName, ref outCol);
                }
                break;

            case PartyType.TWR_Battle:
            case PartyType.TWR_Arena_1:
            case PartyType.TWR_Arena_2:
            case PartyType.TWR_Arena_3:
            case PartyType.TWR_Mine:
            case PartyType.TWR_Abyss:
                {
                    // Tower floors are checked in a fixed order: field effect 1, then field effect
                    // 2, then the enemy buff. Each is checked only when the earlier ones found
                    // nothing.
                    JDictTowerFloorInfo towerFloorInfo = Info.Tower.GetFloorInfo(PageTower.curFloor);
                    if (towerFloorInfo == null)
                        return;
                    JDictTowerBuffInfo towerFloorBuffInfo = Info.Tower.GetBuffInfo((short)towerFloorInfo.m_sFiledEffID1);
                    if (towerFloorBuffInfo != null)
                        CheckImmuneType(abStatePoints, towerFloorBuffInfo.m_sMagicEffID, ref strName, ref outCol);
                    if (string.IsNullOrEmpty(strName))
                    {
                        towerFloorBuffInfo = Info.Tower.GetBuffInfo((short)towerFloorInfo.m_sFiledEffID2);
                        if (towerFloorBuffInfo != null)
                            CheckImmuneType(abStatePoints, towerFloorBuffInfo.m_sMagicEffID, ref strName, ref outCol);
                    }
                    if (string.IsNullOrEmpty(strName))
                    {
                        towerFloorBuffInfo = Info.Tower.GetBuffInfo((short)towerFloorInfo.m_sEnemyBuffID);
                        if (towerFloorBuffInfo != null)
                            CheckEnemyReduce(towerFloorBuffInfo.m_sMagicEffID, ref strName, ref col);
                    }
                }
                break;

            case PartyType.Lenus:
            case PartyType.GuildWar:
            case PartyType.LenusAI:
                {
                    // Lenus and guild war notes only appear from the passive-skill upgrade step
                    // up; a pierce unit is shown in preference to an immune unit.
                    if ((byte)m_infoUnit.m_byUpgStep >= (byte)Info.Statics.m_byPassiveSkillUpgStep)
                    {
                        if (m_dictUnit.m_bPierceUnit)
                        {
                            strName = "<size=24>" + STR.Get("UI1813") + "</size>";
                            col = new Color(1f, 0.3f, 0f);
                        }
                        else if (m_dictUnit.m_bImmuneUnit)
                        {
                            strName = "<size=24>" + STR.Get("UI1814") + "</size>";
                            col = new Color(0.3f, 1f, 0f);
                        }
                    }
                }
                break;

            case PartyType.GuildRaid:
                {
                    // Guild raid effects are only checked while the zone selection page exists,
                    // stopping at the first match.
                    if (PageSelectZone.obj)
                    {
                        var buffIds = PageSelectZone.GetGuildRaidEffIDs();
                        for (int i = 0; i < buffIds.Count; i++)
                        {
                            if (CheckImmuneType(abStatePoints, buffIds[i], ref strName, ref outCol))
                                break;
                        }
                    }
                }
                break;

            case PartyType.HeltantDef:
                {
                    // The defense area effect is only checked when neither auto-battle page is
                    // open.
                    if (null == PageHeltantDefAuto.obj && null == PageAutoBattle.obj)
                    {
                        JDictHeltantDefArea areaInfo = Info.HeltantDef.GetHeltantDefAreaInfo(PageHeltantDefence.enterZoneIdx);
                        CheckImmuneType(abStatePoints, areaInfo.m_sFieldEffID, ref strName, ref outCol);
                    }
                }
                break;
        }

        if (string.IsNullOrEmpty(strName))
        {
            m_textRecommend.gameObject.SetActive(false);
            return;
        }

        m_textRecommend.gameObject.SetActive(true);
        // strName is passed through STR.Get again even though it may already hold a localized
        // string.
        m_textRecommend.text = STR.Get(strName);
        m_textRecommend.color = col;
        m_outlineRecommend.effectColor = outCol;

        Vector2 anchorPos = m_textRecommend.rectTransform.anchoredPosition;         // 기본값 : -10f
        // The text moves down to -30 while the gauge frame is visible, so it does not overlap the
        // gauge; otherwise it sits at -10.
        anchorPos.y = (m_imgGauge && m_imgGauge.transform.parent.gameObject.activeSelf) ? -30f : -10f;
        m_textRecommend.rectTransform.anchoredPosition = anchorPos;
    }

    /// <summary>
    /// Needs both the Recommend text and its outline; the color goes to the outline.
    /// </summary>
    public void SetRecommendText(string text, Color col)
    {
        if (m_textRecommend == null)
            return;

        if (m_outlineRecommend == null)
            return;

        m_textRecommend.gameObject.SetActive(true);

        m_textRecommend.text = text;
        m_outlineRecommend.effectColor = col;
    }

    /// <summary>
    /// Only the Lenus party types have a hero of the day; every other type uses -1, which never
    /// matches. The hero matches when its ID equals the ID of either the table record or the owned
    /// record.
    /// </summary>
    public void SetTodayHeroText(PartyType partyType)
    {
        short nTodayHeroID = -1;

        switch(partyType)
        {
            case PartyType.Lenus:
            case PartyType.LenusSelected:
            case PartyType.LenusAI:
                nTodayHeroID = Info.lenusTodayHeroUnitID;
                break;
            default:
                nTodayHeroID = -1;
                break;
        }

        bool isTodayHero =
            (
             ((m_dictUnit != null || m_infoUnit != null) && nTodayHeroID != -1 &&
             ((m_dictUnit != null && nTodayHeroID == (short)m_dictUnit.m_sUnitID) || (m_infoUnit != null && nTodayHeroID == (short)m_infoUnit.m_sUnitID))))
            ;

        // The check is computed first; a slot without the TodayHero image still returns here
        // without drawing anything.
        if (m_imgTodayHero == null)
            return;

        m_imgTodayHero.gameObject.SetActive(isTodayHero);
    }

    /// <summary>
    /// Setting the type redraws nothing. It changes what slotCategory, ClickEvent, slotUID and
    /// slotID do from then on.
    /// </summary>
    public ESlotType slotType
    {
        get { return m_eSlotType; }
        set { m_eSlotType = value; }
    }

    /// <summary>
    /// Recomputed on every read. Types that are not listed, namely None, UnitIconOnly, Gold, Cubic,
    /// ArenaPoint, ConsumeItemReward, RewardShow and WorldRaidDonateItem, return None.
    /// </summary>
    public ESlotCategory slotCategory
    {
        get
        {
            switch (m_eSlotType)
            {
                case ESlotType.UnitInven:
                case ESlotType.UnitPartyInven:
                case ESlotType.UnitPartyList:
                case ESlotType.UnitLbyInven:
                case ESlotType.UnitLbyParty:
                case ESlotType.UnitItemUpgrade:       
                case ESlotType.UnitRewardGauge:
                case ESlotType.ArenaEnemy:
                case ESlotType.ArenaPartyInven:
                case ESlotType.ArenaPartyList:
                case ESlotType.AbyssPartyInven:
                case ESlotType.AbyssPartyList:
                case ESlotType.DwarvenPartyInven:
                case ESlotType.DwarvenPartyList:
                case ESlotType.ChangeLeaderUnit:
                case ESlotType.UseJokerPiece:
                case ESlotType.TowerPartyInven:
                case ESlotType.TowerPartyList:
                case ESlotType.TowerArenaPartyInven:
                case ESlotType.TowerArenaPartyList:
                case ESlotType.TowerArenaEnemyList:
                case ESlotType.LenusEnemyParty:
                case ESlotType.FiveUnitPrepareParty:
                case ESlotType.FiveUnitRealParty:
                case ESlotType.LettiArenaPartyInven:
                case ESlotType.LettiArenaPartyList:
                case ESlotType.LettiArenaBattleInven:
                case ESlotType.LettiArenaEnemy:
                case ESlotType.UseLowerJokerPiece:
                case ESlotType.EternityForestPartyInven:
                case ESlotType.EternityForestPartyList:
                case ESlotType.FreeTraining:
                case ESlotType.STRBook:
                case ESlotType.DEXBook:
                case ESlotType.WISBook:
                case ESlotType.EquipPromotion:
                case ESlotType.ConsumeItemUnitList:
                case ESlotType.AnotherUnitList:
                case ESlotType.PremiumDimension:
                    return ESlotCategory.Unit;

                case ESlotType.ItemInven:
                case ESlotType.ItemComposeProg:
                case ESlotType.ItemComposeMat:
                case ESlotType.ItemReward:
                    return ESlotCategory.Item;

                case ESlotType.ConsumeItemInven:
                    return ESlotCategory.ConsumeItem;

                case ESlotType.EquipItemUpgrade:
                case ESlotType.EquipItemList:
                case ESlotType.EquipItemInfo:
                case ESlotType.ConsumeItemEquipPromotion:
                case ESlotType.AnotherUnitEquipItemInfo:
                    return ESlotCategory.EquipItem;

                case ESlotType.UnitPiece:
                    return ESlotCategory.UnitPiece;

                case ESlotType.ItemPiece:
                    return ESlotCategory.ItemPiece;

                case ESlotType.SpiritPartyInven:
                case ESlotType.SpiritPartyList:
                case ESlotType.SpiritPuppet:
                    return ESlotCategory.Spirit;

                case ESlotType.SpiritStone:
                    return ESlotCategory.SpiritStone;
            }

            return ESlotCategory.None;
        }
    }

    /// <summary>
    /// The category test comes first, so slotUID is only read for unit slots and its error log for
    /// unsupported categories is never reached. Every registered slot showing this unit UID is
    /// redrawn.
    /// </summary>
    public static void RefreshSlot(JUnitInfo info)
    {
        for(int i = 0; i < dynamicSlots.Count; ++i)
        {
            if(dynamicSlots[i].slotCategory == ESlotCategory.Unit && dynamicSlots[i].slotUID == info.m_nUnitUID)
            {
                dynamicSlots[i].SetUnitInfo(info);
            }
        }
    }

    /// <summary>
    /// For equipment slots slotUID is the equipment slot index, so a match needs both the owner UID
    /// and the index; each match is redrawn with the given flags.
    /// </summary>
    public static void RefreshSlot(JEquipmentInfo info, long ownerUID, bool bNextGrade = false, bool bShowGrade = true, bool simpleInfo = false)
    {
        for (int i = 0; i < dynamicSlots.Count; ++i)
        {
            if (dynamicSlots[i].slotCategory == ESlotCategory.EquipItem && dynamicSlots[i].m_nEquipItemOwner == ownerUID && dynamicSlots[i].slotUID == info.m_byIdx)
            {
                dynamicSlots[i].SetEquipItemInfo(info, ownerUID, bNextGrade, bShowGrade, simpleInfo);
            }
        }
	}

	/// <summary>
	/// Redraws every registered spirit slot whose owned spirit UID matches.
	/// </summary>
	public static void RefreshSlot(JSpiritInfo info)
	{
		for (int i = 0; i < dynamicSlots.Count; ++i)
		{
			if (dynamicSlots[i].slotCategory == ESlotCategory.Spirit && dynamicSlots[i].slotUID == info.m_nSpiritUID)
			{
				dynamicSlots[i].SetSpiritInfo(info);
			}
		}
	}

    /// <summary>
    /// Removing the slot here keeps the static list from holding destroyed slots that RefreshSlot
    /// would then try to redraw.
    /// </summary>
    void OnDestroy()
    {
        if (dynamicSlots.Contains(this))
        {
            dynamicSlots.Remove(this);
        }
    }

    /// <summary>
    /// Destroys every direct child that is inactive right now. Object.Destroy takes effect at the
    /// end of the frame, so the children still exist while the loop walks them.
    /// </summary>
    public void DestroyGarbageChild()
    {
        foreach (Transform trChild in transform)
        {
            if (!trChild.gameObject.activeSelf)
                Destroy(trChild.gameObject);
        }
    }

    // 슬롯 전체 초기화
    public void Init()
    {
        _set_frame(0);

        if (m_textLv) m_textLv.text = string.Empty;
        if (m_textEnchantLv) m_textEnchantLv.text = string.Empty;
        if (m_textAmount) m_textAmount.text = string.Empty;
        if (m_imgIcon) m_imgIcon.gameObject.SetActive(false);
        if (m_imgPiece) m_imgPiece.gameObject.SetActive(false);

        if (m_objCheck) m_objCheck.SetActive(false);
        if (m_objSelected) m_objSelected.SetActive(false);
        if (m_objUnknown) m_objUnknown.SetActive(false);

        if (m_jGradeStar) m_jGradeStar.gameObject.SetActive(false);
        if (m_imgGauge) m_imgGauge.transform.parent.gameObject.SetActive(false);

        if (m_imgDisableMark) m_imgDisableMark.gameObject.SetActive(false);
        if (m_alarmLevelUp) m_alarmLevelUp.gameObject.SetActive(false);
        if (m_alarmPromotion) m_alarmPromotion.gameObject.SetActive(false);
        if (m_alarmSmelt) m_alarmSmelt.gameObject.SetActive(false);
        if (m_alarmEnchant) m_alarmEnchant.gameObject.SetActive(false);
        if (m_imgOnUse) m_imgOnUse.gameObject.SetActive(false);
        if (m_textHelperDesc) m_textHelperDesc.text = string.Empty;
        if (m_objFrameOutline) m_objFrameOutline.SetActive(false);
        if (m_objOtherIcon) m_objOtherIcon.SetActive(false);
        if (m_trStarTracer) m_trStarTracer.gameObject.SetActive(false);
        if (m_objLock) m_objLock.SetActive(false);
        if (m_textLockDesc) m_textLockDesc.text = string.Empty;

        if (m_textRank) m_textRank.text = string.Empty;
        if (m_imgOnBattle) m_imgOnBattle.gameObject.SetActive(false);
        if (m_textRecommend) m_textRecommend.gameObject.SetActive(false);
        if (m_objBossMark) m_objBossMark.SetActive(false);
        if (m_textEtc) m_textEtc.gameObject.SetActive(false);
        if (m_textJackPot) m_textJackPot.text = string.Empty;
        if (m_imgTodayHero) m_imgTodayHero.gameObject.SetActive(false);

        m_dictUnit          = null;
        m_infoUnit          = null;
        m_dictItem          = null;
        m_infoItem          = null;
        m_dictConsumeItem   = null;
        m_infoConsumeItem   = null;
        m_dictEquipItem     = null;
        m_infoEquipItem     = null;
        m_dictSpirit        = null;
        m_infoSpirit        = null;
        m_nAmount           = 0;
        dontDestroyLv       = false;
        eType               = EMoneyType.eNone;
        m_bShowPiece        = false;
        m_blueStarCnt       = 0;

        // Clearing the material removes the grey material that _set_gray or half alpha put on each
        // direct child image; stars are reset through their own Init.
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform trChild = transform.GetChild(i);
            if (trChild == null ) 
                continue;

            Image imgChild = trChild.GetComponent<Image>();
            if (imgChild)
                imgChild.material = null;

            GradeStar starChild = trChild.GetComponent<GradeStar>();
            if (starChild)
                starChild.Init();
        }

        if (needItemAlarmIcon)
        {
            Destroy(needItemAlarmIcon.gameObject);
            needItemAlarmIcon = null;
        }

        // Also drops the tooltip that the reward, shop and currency setters add.
        TooltipCreator.Off(gameObject);
    }

    // 클릭 이벤트
    public void ClickEvent()
    {
        switch(slotType)
        {
            case ESlotType.WorldRaidDonateItem:
                {
                    if (PageWorldRaidBuffUpgrade.obj)
                        PageWorldRaidBuffUpgrade.obj.SlotClick(this);
                }
                return;
        }
        
        switch(slotCategory)
        {
            case ESlotCategory.Unit:
                UnitClickEvent();
                break;

            case ESlotCategory.Spirit:
                SpiritClickEvent();
                break;

            case ESlotCategory.Item:
            case ESlotCategory.ConsumeItem:
            case ESlotCategory.EquipItem:
            case ESlotCategory.SpiritStone:
                ItemClickEvent();
                break;
        }
    }

    /// <summary>
    /// Disabling only turns off the components, not the GameObjects, so the slot stays visible.
    /// </summary>
    public void SetBtnEnable(bool bEnable)
    {
        if (m_btn) m_btn.enabled = bEnable;
        if (m_btnEff) m_btnEff.enabled = bEnable;
    }

    // Toggle 형식 제어
    public bool isCheck
    {
        // Reads and writes the Check child directly, so this is only usable on slots that have
        // one.
        get { return m_objCheck.activeSelf; }
        set { m_objCheck.SetActive(value); }
    }

    public bool isSelect
    {
        get
        {
            if (m_objSelected == null)
                return false;

            return m_objSelected.activeSelf;
        }
        set
        {
            if (m_objSelected) m_objSelected.SetActive(value);
        }
    }

    /// <summary>
    /// True shows only the child named "Unknown", hides every other child and sets the plain frame.
    /// False hides "Unknown" and shows every other child, including ones that were hidden before.
    /// </summary>
    public bool isUnknown 
    {
        set
        { 
            for (int i = 0; i < transform.childCount; ++i)
            {
                Transform trChild = transform.GetChild(i);
                if (trChild == null) continue;

                bool isShow = (trChild.name == "Unknown") ? value : !value;
                trChild.gameObject.SetActive(isShow);
            }

            if (value == true)
                m_imgFrame.sprite = m_spFrameStep[0];
        }
    }

    // 파티등에서 어느 팀에 속했는지 알려준다.
    public bool isTeam
    {
        get
        {
            if (m_imgOnUse == null)
                return false;

            return m_imgOnUse.gameObject.activeSelf;
        }
    }

    /// <summary>
    /// Only stores the flag. It takes effect at the next unit, item, consumable or stone setter, so
    /// it must be set before that call.
    /// </summary>
    public bool showPiece
    {
        get { return m_bShowPiece; }
        set { m_bShowPiece = value;  }
    }

    /// <summary>
    /// Per-instance key of the shown record, or -1 when the record is missing. For equipment it is
    /// the slot index, not a UID. UnitPiece, ItemPiece, SpiritStone and None log an error and
    /// return -1.
    /// </summary>
    public long slotUID
    {
        get
        {
            switch(slotCategory)
            {
                case ESlotCategory.Unit:
                    return (m_infoUnit != null) ? m_infoUnit.m_nUnitUID : -1;

                case ESlotCategory.Item:
                    return (m_infoItem != null) ? m_infoItem.m_nItemUID : -1;

                case ESlotCategory.ConsumeItem:
                    return (m_infoConsumeItem != null) ? m_infoConsumeItem.m_nConsumeItemUID : -1;

                case ESlotCategory.EquipItem:
                    return (m_infoEquipItem != null) ? m_infoEquipItem.m_byIdx : -1;

                case ESlotCategory.Spirit:
                    return (m_infoSpirit != null) ? m_infoSpirit.m_nSpiritUID : -1;
            }

            Debug.LogError("Invalid Category! m_eSlotType: " + m_eSlotType.ToString());
            return -1;
        }
    }

    /// <summary>
    /// Table ID of the shown record, or -1 when the record is missing. Spirits and spirit stones
    /// both read the spirit record. UnitPiece, ItemPiece and None log an error and return -1.
    /// </summary>
    public int slotID
    {
        get
        {
            switch (slotCategory)
            {
                case ESlotCategory.Unit:
                    return (m_dictUnit != null) ? m_dictUnit.m_sUnitID : -1;

                case ESlotCategory.Item:
                    return (m_dictItem != null) ? m_dictItem.m_sItemID : -1;

                case ESlotCategory.ConsumeItem:
                    return (m_dictConsumeItem != null) ? m_dictConsumeItem.m_sConsumeItemID : -1;

                case ESlotCategory.EquipItem:
                    return (m_dictEquipItem != null) ? m_dictEquipItem.m_sEquipID : -1;

                case ESlotCategory.Spirit:
                    return (m_dictSpirit != null) ? m_dictSpirit.m_sSpiritID : -1;
                case ESlotCategory.SpiritStone:
                    return (m_dictSpirit != null) ? m_dictSpirit.m_sSpiritID : -1;
            }
            Debug.LogError("Invalid Category! m_eSlotType: " + m_eSlotType.ToString());
            return -1;
        }
    }

    /// <summary>
    /// frame, frameover, icon의 색상을 통일하여 관리합니다.
    /// </summary>
    public void ChangeCol(Color col)
    {
        if (m_imgIcon != null)
            m_imgIcon.color = col;

        if (m_imgFrame != null)
            m_imgFrame.color = col;

        if (m_imgFrameOver != null)
            m_imgFrameOver.color = col;
    }

    // Icon 설정
    void _set_icon(string strIconName)
    {
        if(m_imgIcon == null)
        {
            Debug.LogWarning(gameObject.name + "'s m_imgIcon is null! DynamicSlot's icon is not available.");
            return;
        }


        Sprite sprIcon = TexContainer.single.GetSprite(strIconName);
        if (sprIcon == null)
        {
            m_imgIcon.gameObject.SetActive(false);
            return;
        }

        m_imgIcon.gameObject.SetActive(true);
        m_imgIcon.sprite = sprIcon;
    }

    // Amount 설정
    void _set_amount(int nAmount)
    {
        m_nAmount = nAmount;

        if (m_textAmount == null)
            return;

        m_textAmount.gameObject.SetActive(nAmount > 0);
        m_textAmount.text = nAmount.ToString();
    }

    public void SetAmount(int nAmount)
    {
        _set_amount(nAmount);
    }

	// 기존 _set_amount 에서는 텍스트를 갱신을 안함.. 슬롯 갱신 시 숫자 오류 발생 소지가 있어 함수 추가
	public void SetAmountText( string strAmouont )
	{
		m_textAmount.gameObject.SetActive( true );
		m_textAmount.text = strAmouont;
	}

    public int GetAmount()
    {
        return m_nAmount;
    }

    // Slot Frame 설정
    void _set_frame(byte byGrade = 0)
    {
        if (m_imgFrame == null)
            return;

        if (byGrade < 0 
            || byGrade >= m_spFrameStep.Length
            || m_spFrameStep[byGrade] == null)
        {
            m_imgFrame.sprite = m_spFrameStep[0];
            if (m_imgOnUse)
                m_imgOnUse.color = m_colOnUse[0];

            return;
        }

        m_imgFrame.sprite = m_spFrameStep[byGrade];
        if (m_imgFrameOver)
        {
            m_imgFrameOver.gameObject.SetActive(m_spFrameOverStep[byGrade] != null);
            m_imgFrameOver.sprite = m_spFrameOverStep[byGrade];
        }

        if (m_imgOnUse != null)
            m_imgOnUse.color = m_colOnUse[byGrade];
    }

    /// <summary>
    /// Experience is converted to a level by Info.Unit before it is shown.
    /// </summary>
    void _set_unit_lv(int nExp = 0)
    {
        _set_lv_text(Info.Unit.GetUnitLv(nExp).ToString());
    }

    /// <summary>
    /// A label longer than two characters is widened to 120, so "99" keeps its size while "100" or
    /// "Next" widen it. The width is never narrowed again.
    /// </summary>
    void _set_lv_text(string str)
    {
        if (m_textLv == null)
            return;

        if (str.Length > 2)
            m_textLv.rectTransform.sizeDelta = new Vector2(120f, m_textLv.rectTransform.rect.height);

        m_textLv.gameObject.SetActive(true);
        m_textLv.text = str;
    }

	void _set_account_lv( int nExp = 0 )
	{
		if ( m_textLv == null )
			return;

		m_textLv.gameObject.SetActive( true );
		m_textLv.text = Info.Account.GetAccountLv( nExp ).ToString();
	}

    /// <summary>
    /// Level 0 leaves the current text and visibility alone instead of hiding the label.
    /// </summary>
    void _set_item_lv(int nLv)
    {
        if (m_textLv == null)
            return;

        if (nLv == 0)
            return;

        m_textLv.gameObject.SetActive( true );
        m_textLv.text = nLv.ToString();
    }

    // 장비 강화레벨 설정
    void _set_item_enchant_lv(int nLv)
    {
        if (m_textEnchantLv == null)
            return;

        m_textEnchantLv.gameObject.SetActive(nLv > 0);
        m_textEnchantLv.text = "+" + nLv.ToString();
    }

    /// <summary>
    /// Returns 0 when the label is missing, hidden or empty; otherwise the text must be a plain
    /// number, because int.Parse throws on text such as "Next".
    /// </summary>
    public int GetLevel()
    {
        if (m_textLv == null || !m_textLv.gameObject.activeSelf || string.IsNullOrEmpty(m_textLv.text))
            return 0;

        return int.Parse(m_textLv.text);
    }

    /// <summary>
    /// Shows the star row and draws byGrade stars with the awaken count. When a flicker index is
    /// given, that many flickering stars are added from that position.
    /// </summary>
    public void SetGradeStar(byte byGrade, int alpha_flicker_idx = -1, int alpha_flicker_cnt = 0)
    {
        if (m_jGradeStar == null)
            return;

        m_jGradeStar.gameObject.SetActive(true);
        m_jGradeStar.SetGrade(byGrade, 0, (int)(m_jGradeStar.m_nStarSize * (star_resized ? 1f : resizeRate)), GradeStar.eSort.Center, m_blueStarCnt);
        star_resized = true;

        if (alpha_flicker_idx != -1)
            m_jGradeStar.CreateAlphaFlickerStar((byte)alpha_flicker_idx, alpha_flicker_cnt);
    }

    /// <summary>
    /// The fill width is the captured full width times fVal, so a full width of 100 and 0.4 give
    /// 40. The value is not clamped. The other-unit icon is moved afterwards because its position
    /// depends on whether the gauge is shown.
    /// </summary>
    void _set_gauge(float fVal, string gauge_sprite = "")
    {
        if (m_imgGauge == null)
            return;

        if (gauge_sprite != string.Empty)
            m_imgGauge.sprite = TexContainer.single.GetSprite(gauge_sprite);

        m_imgGauge.transform.parent.gameObject.SetActive(true);

        if (width_max_gauge == 0f)
            width_max_gauge = m_imgGauge.rectTransform.sizeDelta.x;
        m_imgGauge.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width_max_gauge * fVal);
        _set_other_icon_position();
    }

    /// <summary>
    /// Gives each active direct child a fresh grey material, except the disable mark. A slot
    /// without a Disable child skips every child, so nothing is grayed. Afterwards the level text
    /// is destroyed through OffLevel and the gauge hidden.
    /// </summary>
    void _set_gray()
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform trChild = transform.GetChild(i);
			if (trChild == null)
                continue;
			
            if (!trChild.gameObject.activeSelf)
                continue;

            if (m_imgDisableMark == null)
                continue;

            if (trChild.name == m_imgDisableMark.name)
                continue;

            Image imgChild = trChild.GetComponent<Image>();
            if (imgChild)
                imgChild.material = new Material(Shader.Find("UI/Grey"));

            GradeStar starChild = trChild.GetComponent<GradeStar>();
            if (starChild)
                starChild.SetGrey();
        }

        // 텍스트에 대해서도 검수
        OffLevel();
        OffGauge();
    }

    /// <summary>
    /// Multiplies the frame and the active children's colors by 0.6 and sets alpha to 0.6, so a
    /// second call compounds to 0.36 on the color channels. The Disable and Selected children are
    /// skipped by name, so both must exist.
    /// </summary>
    void _set_halfalpha()
    {
        if (m_imgFrame)
            m_imgFrame.color = new Color(m_imgFrame.color.r * 0.6f, m_imgFrame.color.g * 0.6f, m_imgFrame.color.b * 0.6f, 0.6f);

        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform trChild = transform.GetChild(i);
            if (trChild == null)
                continue;

            if (!trChild.gameObject.activeSelf)
                continue;

            if (trChild.name == m_imgDisableMark.name)
                continue;

            if (trChild.name == m_objSelected.name)
                continue;

            Image imgChild = trChild.GetComponent<Image>();
            if (imgChild)
            {
                imgChild.material = new Material(Shader.Find("UI/Grey"));
                imgChild.color = new Color(imgChild.color.r * 0.6f, imgChild.color.g * 0.6f, imgChild.color.b * 0.6f, 0.6f);
            }

            Text textChild = trChild.GetComponent<Text>();
            if (textChild)
            {
                textChild.color = new Color(textChild.color.r * 0.6f, textChild.color.g * 0.6f, textChild.color.b * 0.6f, 0.6f);
            }

            GradeStar starChild = trChild.GetComponent<GradeStar>();
            if (starChild)
                starChild.SetGrey();
        }
    }

    /// <summary>
    /// Without a Disable child nothing happens: the button stays enabled and nothing is grayed.
    /// </summary>
    void _set_disable()
    {
        if (m_imgDisableMark == null)
            return;

        m_imgDisableMark.gameObject.SetActive(true);
        SetBtnEnable(false);
        _set_gray();
    }

    public void SetDisableMark(bool val)
    {
        if (m_imgDisableMark == null)
            return;

        m_imgDisableMark.gameObject.SetActive(val);
    }

    /// <summary>
    /// Shows the team banner 100 wide in the team color. It sits at -7.8 while the gauge is active
    /// in the hierarchy and at 12 otherwise. The optional Val child gets the team label in the same
    /// color.
    /// </summary>
    void _set_onUse(byte byTeam)
    {
        if (m_imgOnUse == null)
            return;

        m_imgOnUse.gameObject.SetActive(true);
        m_imgOnUse.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 100);
        m_imgOnUse.color = Info.GetArenaTeamColor(byTeam);  // 임시용

        Vector2 onuseAnchorPos = m_imgOnUse.rectTransform.anchoredPosition;
        onuseAnchorPos.y = (m_imgGauge && m_imgGauge.gameObject.activeInHierarchy) ? -7.8f : 12f;
        m_imgOnUse.rectTransform.anchoredPosition = onuseAnchorPos;

        Transform trVal = m_imgOnUse.transform.FindChild("Val");
        if (trVal == null)
            return;

        Text txtVal = trVal.GetComponent<Text>();
        if (txtVal)
        {
            txtVal.text = STR.Get("UI0207", byTeam.ToString());
            txtVal.color = m_imgOnUse.color;
        }
    }

    /// <summary>
    /// Replaces the banner's Val text; the banner itself is not shown here.
    /// </summary>
    void _set_onUse_desc(string desc)
    {
        if (m_imgOnUse == null)
            return;

        Transform trVal = m_imgOnUse.transform.FindChild("Val");
        if (trVal == null)
            return;

        Text txtVal = trVal.GetComponent<Text>();
        if (txtVal)
            txtVal.text = desc;
    }

    void _set_helper_desc(string name)
    {
        if (m_textHelperDesc == null)
            return;

        m_textHelperDesc.gameObject.SetActive(true);
        m_textHelperDesc.text = name;
    }
    
    /// <summary>
    /// Turning the outline on also stretches the Selected child 25 units out on three sides and 62
    /// units below, so the selection covers the name text.
    /// </summary>
    void _show_outline(bool active)
    {
        if (m_objFrameOutline == null)
            return;

        m_objFrameOutline.SetActive(active);

        if(active)
        {
            RectTransform rect = (RectTransform)m_objSelected.transform;
            rect.offsetMin = new Vector2(-25f, -62f);
            rect.offsetMax = new Vector2(25f, 25f);
        }
    }

    void _show_helper_desc_icon(bool active)
    {
        if (m_imgHelperDescIcon == null)
            return;

        m_imgHelperDescIcon.gameObject.SetActive(active);
    }

    /// <summary>
    /// The rank text is only shown for ranks above 0, formatted through the localized UI0474
    /// string.
    /// </summary>
    void _set_rank(int rank)
    {
        if (m_textRank == null)
            return;

        if (rank <= 0)
            return;

        m_textRank.gameObject.SetActive(true);
        m_textRank.text = STR.Get("UI0474", rank.ToString());
    }

    void _set_battle_mark(bool show)
    {
        if (m_imgOnBattle == null)
            return;

        m_imgOnBattle.gameObject.SetActive(show);
    }

    public void ShowOtherIcon(bool active)
    {
        if (m_objOtherIcon == null)
            return;

        m_objOtherIcon.SetActive(active);

        if (active)
        {
            _set_other_icon_position();
        }
    }

    /// <summary>
    /// The icon moves down to -25 while the gauge is active in the hierarchy, and sits at -5
    /// otherwise.
    /// </summary>
    void _set_other_icon_position()
    {
        if (m_objOtherIcon == null)
            return;

        RectTransform rect = (RectTransform)m_objOtherIcon.transform;
        Vector2 anchor = rect.anchoredPosition;
        anchor.y = (m_imgGauge != null && m_imgGauge.gameObject.activeInHierarchy) ? -25f : -5f;
        rect.anchoredPosition = anchor;
    }

    public bool isShowOtherIcon()
    {
        if (m_objOtherIcon == null)
            return false;

        return m_objOtherIcon.activeSelf;
    }

    /// <summary>
    /// Uses the same tower account level gate as the smelting stars: below it, the alarm is neither
    /// shown nor hidden.
    /// </summary>
    public void ShowSmeltAlarmIcon(bool active)
    {
        if (Info.accountLv < (byte)Info.Statics.m_byReqLevel_Tower)
            return;

        if (m_alarmSmelt == null)
            return;

        m_alarmSmelt.gameObject.SetActive(active);
    }

    /// <summary>
    /// Shows a buff icon on the plain frame; the sprite name is "magic" followed by the given icon
    /// name.
    /// </summary>
    public void SetLbyBuff(short sID, string icon)
    {
        _set_frame(0);
        _set_icon("magic" + icon);
    }

    /// <summary>
    /// An inactive child is destroyed with its whole subtree without being searched; active
    /// children are searched one level deeper.
    /// </summary>
    void _destroy_deactivated(Transform parent)
    {
        // 타입에 맞춰 비활성화된 슬롯의 데이터를 삭제한다.
        foreach (Transform trChild in parent)
        {
            if (!trChild.gameObject.activeSelf)
            {
                Destroy(trChild.gameObject);
                continue;
            }

            _destroy_deactivated(trChild);
        }
    }

    /// <summary>
    /// 슬롯 타입에 맞춰 비활성화된 슬롯의 데이터를 삭제한다.
    /// </summary>
    public void Optimize()
    {
        // Selected is always kept, and arena inventories keep OnUse. Other inactive top-level
        // children are destroyed, as well as a Promotion child whose Image is enabled. Destroyed
        // widgets then compare equal to null, so the guarded helpers skip them and the slot cannot
        // show those parts again.
        foreach (Transform trChild in transform)
        {
            if (trChild.name == "Selected")
                continue;

            if ((slotType == ESlotType.ArenaPartyInven || slotType == ESlotType.TowerArenaPartyInven) &&
                trChild.name == "OnUse")
                continue;

            if (!trChild.gameObject.activeSelf)
                Destroy(trChild.gameObject);
            else if(trChild.name == "Promotion" && trChild.GetComponent<Image>().enabled == true)
                Destroy(trChild.gameObject); // 강화 불가능 아이콘을 파괴한다.
            else
                _destroy_deactivated(trChild);
        }
    }

    /// <summary>
    /// Hides every direct child, cached or not; later setters only reactivate the widgets they
    /// touch.
    /// </summary>
    public void DeactiveAll()
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform trChild = transform.GetChild(i);
            trChild.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Tints frame and icon to 75 percent gray before applying the grey material, so the slot
    /// darkens even where the material step is skipped.
    /// </summary>
    public void SetAllGray()
    {
        if (m_imgFrame)
            m_imgFrame.color = new Color(0.75f, 0.75f, 0.75f, 1f);
        if (m_imgIcon)
            m_imgIcon.color = new Color(0.75f, 0.75f, 0.75f, 1f);

        _set_gray();
    }

    /// <summary>
    /// Disables the frame and overlay Image components instead of their objects, and clears a
    /// non-zero amount.
    /// </summary>
    public void SetBasic()
    {
        if (m_imgFrame)
            m_imgFrame.enabled = false;

        if (m_imgFrameOver)
            m_imgFrameOver.enabled = false;

        // amount가 있으면 지운다.
        if(m_nAmount != 0)
            SetAmount(0);
    }

    /// <summary>
    /// The button is disabled before the fade, so a half-alpha slot cannot be clicked.
    /// </summary>
    public void SetHalfAlpha()
    {
        SetBtnEnable(false);
        _set_halfalpha();
    }

    /// <summary>
    /// The effect component is added once and reused. Turning it off before changing the settings
    /// and on again makes Unity call OnDisable and OnEnable, so any start-up logic in GUIEffect
    /// runs again with the new values.
    /// </summary>
    public GUIEffect AddEffect(string eff, string sound = "", float volume = 1f)
    {
        if(gui_eff == null)
        {
            gui_eff = gameObject.AddComponent<GUIEffect>();
        }
        
        gui_eff.enabled = false;
        gui_eff.eff = eff;
        gui_eff.sound = sound;
        gui_eff.volume = volume;
        gui_eff.enabled = true;
        return gui_eff;
    }

    /// <summary>
    /// Draws the stars at once with a second argument of 1, then after 0.2 seconds
    /// _show_effect_new_star redraws them with 0 and places the tracer. Invoke finds the method by
    /// its name, so renaming it breaks the delay.
    /// </summary>
    public void ShowEffectNewStar(byte byGrade)
    {
        if (m_jGradeStar == null || m_trStarTracer == null)
            return;

        Invoke("_show_effect_new_star", 0.2f);
        int starSize = (int)(m_jGradeStar.m_nStarSize * (star_resized ? 1f : resizeRate));
        m_jGradeStar.SetGrade(byGrade, 1, starSize, GradeStar.eSort.Center, m_blueStarCnt);
    }

    void _show_effect_new_star()
    {
        if (m_jGradeStar == null || m_trStarTracer == null)
            return;

        // The grade is read back from the star row instead of being passed in, because Invoke
        // cannot pass arguments.
        byte  grade     = m_jGradeStar.GetGrade();
        int starSize    = (int)(m_jGradeStar.m_nStarSize * (star_resized ? 1f : resizeRate));
        m_jGradeStar.SetGrade(grade, 0, starSize, GradeStar.eSort.Center, m_blueStarCnt);

        // 트레이서는 마지막 별에 달라붙는다.
        Transform trLastStar = m_jGradeStar.GetLastStar();
        if(trLastStar)
        {
            m_trStarTracer.position = trLastStar.position;
            Any3D.AddGUIEffect(m_trStarTracer, "Star");
        }
    }

    /// <summary>
    /// Checks the records in a fixed order: unit, item, consumable, spirit, then currency, with the
    /// same exclusive range test as SetRewardInfo. Pieces of units and items get the UI0044 prefix;
    /// with no record the result is empty.
    /// </summary>
    public string GetItemName()
    {
        if(m_dictUnit != null)
        {
            return (m_bShowPiece ? STR.Get("UI0044") : string.Empty) + m_dictUnit.m_strName;
        }
        else if(m_dictItem != null)
        {
            return (m_bShowPiece ? STR.Get("UI0044") : string.Empty) + m_dictItem.m_strName;
        }
        else if (m_dictConsumeItem != null)
        {
            return m_dictConsumeItem.m_strName;
        }
        else if (m_dictSpirit != null)
        {
            return STR.Get("UI1873") + "-" + m_dictSpirit.m_strName;
        }
        else if ((int)eType > MONEY_TYPE_BEGIN && (int)eType < MONEY_TYPE_END)
        {
            return MoneyInfo.GetTypeName(eType);
        }

        return string.Empty;
    }
    
    /// <summary>
    /// Gogi currency is handled first and returns its fixed description. After that the records are
    /// tried in the same order as GetItemName.
    /// </summary>
    public string GetItemDesc(bool exDesc = false, bool anotherInfo = false)
    {
        // 고기 설정
        if (eType == EMoneyType.eGogi)
        {
            return STR.Get("UI0889");
        }

        if(m_dictUnit != null)
        {
            string str = string.Empty;

            string specialThings = Info.GetUnitSpecialThings(m_dictUnit);
            string behaviorAttr = Info.GetUnitAttribute(m_dictUnit);

            // Heroes show special stat, behavior and special notes in one colored block, and then
            // the grade and piece information is put in front of it.
            if (m_dictUnit.isHero) // 영웅
            {
                str = "<color=#aaccff>" + STR.Get("UI0859") + " : " + Info.GetBaseStatName((BaseStatType)m_dictUnit.m_bySpecialStat);

                if (behaviorAttr != string.Empty)
                    str += "\n" + STR.Get("UI1486") + " : " + behaviorAttr;

                if (specialThings != string.Empty)
                    str += "\n" + STR.Get("UI0860") + " : " + specialThings;

                str += "</color>";

                // 유닛등급 정보 추가
                var infoUnit = Info.GetUnitInfoByID((short)m_dictUnit.m_sUnitID);
                if (m_bShowPiece) // 조각일 경우 출력
                {
                    // An unowned unit uses its creation grade and the total piece count; an owned
                    // one looks up the next grade and that grade's count, so a unit at grade 3
                    // shows the requirement for grade 4 next to the pieces it holds.
                    byte unitGrade = (infoUnit == null) ? m_dictUnit.m_byCreateGrade : (byte)(infoUnit.m_byUnitGrade + 1);
                    JDictUnitGrade DictGrade = Info.Unit.GetUnitGrade(unitGrade);
                    if (DictGrade != null)
                    {
                        int nNeedCnt = infoUnit == null ? DictGrade.m_nTotReqPieceCnt : DictGrade.m_nReqPieceCnt;
                        str =
                            STR.Get((infoUnit == null) ? "UI0897" : "UI0898", nNeedCnt.ToString(), unitGrade.ToString()) +
                            " <color=#ffffff>(" + Info.jAccountInfo.GetAmount(EMoneyType.eUnitPiece, (short)m_dictUnit.m_sUnitID) + "/" + nNeedCnt + ")</color>" + '\n' + str;
                    }
                    else
                    {
                        str = "<color=#ffffff>(" + STR.Get("UI0035", Info.jAccountInfo.GetAmount(EMoneyType.eUnitPiece, (short)m_dictUnit.m_sUnitID).ToString()) + ")</color>" + '\n' + str;
                    }

                    if (infoUnit == null)
                    {
                        str = "<color=#999999>" + STR.Get("UI0049") + "</color> - " + str;
                    }
                    else
                    {
                        str = STR.Get("UI0899", infoUnit.m_byUnitGrade.ToString()) + ((DictGrade != null) ? " - " : " ") + str;
                    }
                }
                else if(!anotherInfo)
                {
                    if (infoUnit == null)
                    {
                        str = "<color=#999999>" + STR.Get("UI0049") + "</color>" + '\n' + str;
                    }
                    else
                    {
                        str = STR.Get("UI0899", infoUnit.m_byUnitGrade.ToString()) + '\n' + str;
                    }
                }
            }
            else
            {
                str = m_dictUnit.m_strDesc;

                if (specialThings != string.Empty)
                    str += "\n<color=#aaccff>" + STR.Get("UI0860") + " : " + specialThings + "</color>";
            }

            return str;
        }
        
        // 아이템설명
        if(m_dictItem != null)
        {
            // The count shown is the account's pieces or whole items of this ID, depending on the
            // piece flag.
            int nAmount = 0;
            if(m_bShowPiece)
            {
                nAmount = Info.jAccountInfo.GetAmount(EMoneyType.eItemPiece, m_dictItem.m_sItemID);
            }
            else
            {
                nAmount = Info.jAccountInfo.GetAmount(EMoneyType.eItem, m_dictItem.m_sItemID);
            }
           
            JDictUnitPromotion dictPromoInfo
                = Info.Unit.GetUnitPromotion(m_dictItem.m_byGrade);

            string strDesc
                = m_dictItem.m_strDesc;

            strDesc += " <color=#ffffff>(" + STR.Get("UI0035", nAmount.ToString()) + ")</color>";

            strDesc += "\n<color=#aaccff>";
            strDesc += STR.Get("UI0798") + " : "
                + Info.GetGradeColor(dictPromoInfo, isStarGrade: true);

            strDesc += "\n" + m_dictItem.m_strEffDesc;

            if (m_bShowPiece == true)
            {
                strDesc += "\n" + STR.Get("UI0896", m_dictItem.m_nCompReqPieceCnt.ToString(), m_dictItem.m_strName);
            }

            strDesc += "</color>";

            // With exDesc, AlarmIcon.needItems maps the item ID to the units that need it, and
            // their names are joined with commas.
            if(exDesc && AlarmIcon.needItems.ContainsKey(m_dictItem.m_sItemID))
            {
                strDesc += "\n<color=#55ff55>" + STR.Get("UI1147") + " : ";
                bool bitem_blank = true;
                foreach (short sUnitID in AlarmIcon.needItems[m_dictItem.m_sItemID])
                {
                    var dictUnit = Info.Unit.Get(sUnitID);
                    strDesc += (bitem_blank ? string.Empty : ", ") + dictUnit.m_strName;
                    bitem_blank = false;
                }
                strDesc += "</color>";
            }

            return strDesc;
        }

        if(m_dictConsumeItem != null)
        {
            string strDesc = m_dictConsumeItem.m_strDesc;

            // 이펙트설명
            string strEffect = Info.GetItemEffect(m_dictConsumeItem);
            if(string.IsNullOrEmpty(strEffect) == false)
                strDesc += "\n<color=#aaccff>" + strEffect + "</color>";

            return strDesc;
        }

        if (m_dictSpirit != null)
        {
            string strDesc = string.Empty;

            var infoSpirit = Info.GetSpiritInfoByID((short)m_dictSpirit.m_sSpiritID);
            // Like the units: an unowned spirit uses its class and the total piece count, an owned
            // one the next grade's count. The current grade is put in front only when the spirit
            // is owned.
            byte byGrade = (infoSpirit == null) ? m_dictSpirit.m_byClass : (byte)(infoSpirit.m_bySpiritGrade + 1);
            JDictSpiritGrade DictGrade = Info.Spirit.GetSpiritGrade(byGrade);
            if (DictGrade != null)
            {
                int nNeedCnt = (infoSpirit == null) ? DictGrade.m_nTotReqPieceCnt : DictGrade.m_nReqPieceCnt;
                strDesc = STR.Get((infoSpirit == null) ? "UI1883" : "UI1884", nNeedCnt.ToString(), byGrade.ToString()) +
                            " <color=#ffffff>(" + Info.jAccountInfo.GetAmount(EMoneyType.eSpiritStone, (short)m_dictSpirit.m_sSpiritID) + "/" + nNeedCnt + ")</color>";
            }
            else
            {
                strDesc = "<color=#ffffff>(" + STR.Get("UI0035", Info.jAccountInfo.GetAmount(EMoneyType.eSpiritStone, (short)m_dictSpirit.m_sSpiritID).ToString()) + ")</color>";
            }

            if (infoSpirit != null)
            {
                strDesc = STR.Get("UI1874", infoSpirit.m_bySpiritGrade.ToString()) + ((DictGrade != null) ? " - " : " ") + strDesc;
            }
            return strDesc;
        }
        return string.Empty;
    }

    /// <summary>
    /// Maps inventory slot types to the money type used for counts. ItemInven depends on the piece
    /// flag, UnitInven always means unit pieces, and any other type returns 0.
    /// </summary>
    public byte GetItemTypeToMoneyType()
    {
        switch (slotType)
        {
            case ESlotType.ItemInven:
                return m_bShowPiece ? (byte)EMoneyType.eItemPiece : (byte)EMoneyType.eItem;

            case ESlotType.ConsumeItemInven:
                return (byte)EMoneyType.eConsumeItem;

            case ESlotType.UnitInven:
                return (byte)EMoneyType.eUnitPiece;

            case ESlotType.SpiritStone:
                return (byte)EMoneyType.eSpiritStone;
        }

        return 0;
    }

    /// <summary>
    /// Sets the piece overlay to a square of the given size.
    /// </summary>
    public void SetPieceSize(float size)
    {
        if (m_imgPiece == null)
            return;

        m_imgPiece.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size);
        m_imgPiece.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size);
    }

    /// <summary>
    /// An empty desc leaves the previous lock text in place while still showing the lock.
    /// </summary>
    public void ShowLock(string desc)
    {
        if (m_objLock == null)
            return;

        m_objLock.SetActive(true);

        if (m_textLockDesc == null)
            return;

        if (desc.Length > 0)
            m_textLockDesc.text = desc;
    }

    /// <summary>
    /// Multiplies the current sizes, font sizes and outline distances by resizeRate, so every call
    /// shrinks them again. Font sizes round up: 20 times 0.8666667 is about 17.3, which becomes 18.
    /// The OnUse banner height never drops below 50.
    /// </summary>
    public void ResizeElt()
    {
        if (m_imgPiece != null)
        {
            m_imgPiece.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, m_imgPiece.rectTransform.rect.width * resizeRate);
            m_imgPiece.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_imgPiece.rectTransform.rect.height * resizeRate);
        }

        if (m_textAmount != null)
        {
            m_textAmount.fontSize = Mathf.CeilToInt(m_textAmount.fontSize * resizeRate);
            m_textAmount.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, m_textAmount.rectTransform.rect.height * resizeRate);
            Outline outline = m_textAmount.GetComponent<Outline>();
            if (outline != null)
            {
                outline.effectDistance *= resizeRate;
            }
        }
        if (m_textLv != null)
        {
            m_textLv.fontSize = Mathf.CeilToInt(m_textLv.fontSize * resizeRate);
            Outline outline = m_textLv.GetComponent<Outline>();
            if (outline != null)
            {
                outline.effectDistance *= resizeRate;
            }
        }
        if (m_textRank != null)
        {
            m_textRank.fontSize = Mathf.CeilToInt(m_textRank.fontSize * resizeRate);
            Outline outline = m_textRank.GetComponent<Outline>();
            if (outline != null)
            {
                outline.effectDistance *= resizeRate;
            }
        }
        if (m_textIdx != null)
        {
            m_textIdx.fontSize = Mathf.CeilToInt(m_textIdx.fontSize * resizeRate);
            Outline outline = m_textIdx.GetComponent<Outline>();
            if (outline != null)
            {
                outline.effectDistance *= resizeRate;
            }
        }
        if (m_textRecommend != null)
        {
            m_textRecommend.fontSize = Mathf.CeilToInt(m_textRecommend.fontSize * resizeRate);
            Outline outline = m_textRecommend.GetComponent<Outline>();
            if (outline != null)
            {
                outline.effectDistance *= resizeRate;
            }
        }
        if (m_textEtc != null)
        {
            m_textEtc.fontSize = Mathf.CeilToInt(m_textEtc.fontSize * resizeRate);
            Outline outline = m_textEtc.GetComponent<Outline>();
            if (outline != null)
            {
                outline.effectDistance *= resizeRate;
            }
        }
        if (m_objOtherIcon != null)
        {
            RectTransform rect = (RectTransform)m_objOtherIcon.transform;
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rect.rect.width * resizeRate);
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rect.rect.height * resizeRate);
        }
        if (m_imgFrameGauge != null)
        {
            RectTransform rect = (RectTransform)m_imgFrameGauge.transform;
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rect.rect.width * resizeRate);
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rect.rect.height * resizeRate);
        }
        if (m_imgGauge != null)
        {
            RectTransform rect = (RectTransform)m_imgGauge.transform;
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rect.rect.width * resizeRate);
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rect.rect.height * resizeRate);
        }
        if (m_imgOnUse != null)
        {
            RectTransform rect = (RectTransform)m_imgOnUse.transform;
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rect.rect.width * resizeRate);
			float fHeightResult = rect.rect.height * resizeRate;
			if( fHeightResult < 50.0f )
				fHeightResult = 50.0f;
			rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, fHeightResult);
        }
        if (m_textJackPot != null)
        {
            m_textJackPot.fontSize = Mathf.CeilToInt(m_textJackPot.fontSize * resizeRate);
            Outline outline = m_textJackPot.GetComponent<Outline>();
            if (outline != null)
            {
                outline.effectDistance *= resizeRate;
            }
        }
        if (m_imgTodayHero != null)
        {
            RectTransform rect = (RectTransform)m_imgTodayHero.transform;
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rect.rect.width * resizeRate);
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rect.rect.height * resizeRate);
        }
    }

    /// <summary>
    /// The index text is written even when isShow hides it; without an index it shows -1.
    /// </summary>
    public void ShowIndex(bool isShow, int idx = -1)
    {
        if (m_textIdx == null)
            return;

        m_textIdx.gameObject.SetActive(isShow);
        _set_index(idx);
    }

    void _set_index(int idx)
    {
        if (m_textIdx == null)
            return;

        m_textIdx.text = idx.ToString();
    }

    /// <summary>
    /// Uses the spirit piece sprite while a spirit record is set and the plain piece sprite
    /// otherwise. It writes m_imgPiece without a check, so callers test it first.
    /// </summary>
    private void _set_piece_icon()
    {
        var pieceName = m_dictSpirit == null ? "PieceIcon" : "PieceSpiritIcon";
        m_imgPiece.sprite = TexContainer.single.GetSprite(pieceName);
    }
}
