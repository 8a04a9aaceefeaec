/*
 * Keeps a static table of badge states keyed by alarm type and an integer param, and shows or
 * hides every live AlarmIcon to match it. CheckAlarms runs the non-timed checks (units, items, top
 * bar, gates, spirits, missions, counters). Each check writes its results through _VisibleChanged,
 * and then only the icons whose type is not time-based re-read the table. CheckAlarms_Time does
 * the same for the free-gacha entries alone. A stored value of 0 or more means "show", -1 means
 * "hide", and icons whose type lies past AlarmIconType.MAX also print the stored number.
 */
using UnityEngine;
using System.Collections.Generic;
using JClass;
using JDict;
using UtilSys;
using UnityEngine.UI;

/// <summary>
/// One badge component: it reads the single table entry (type, param) and toggles its own graphics,
/// except for the two slide-button types, which combine several types.
/// </summary>
[DisallowMultipleComponent]
public class AlarmIcon : MonoBehaviour
{
    public AlarmIconType type;
    /// <summary>
    /// -1 is the key that the checks use for a type's overall flag, so an icon left at the default
    /// shows that overall state rather than one unit, item or slot.
    /// </summary>
    public int param = -1;

    /// <summary>
    /// Types combined by a SlideButton icon: it lights up if any of them has its overall (-1) entry
    /// visible.
    /// </summary>
    private static AlarmIconType[] slide_types = { 
        AlarmIconType.Unit,
        AlarmIconType.Inven,
        AlarmIconType.Spirit,
        AlarmIconType.CostumeList,
        AlarmIconType.TotalMission,
        AlarmIconType.Post,
        };
    /// <summary>
    /// Same combining rule for SlideButtonLeft icons.
    /// </summary>
    private static AlarmIconType[] slide_types_left = { 
        AlarmIconType.Attend,
        AlarmIconType.Rest
        };
    /// <summary>
    /// Every icon between Awake and OnDestroy, so each refresh pass can reach icons on inactive
    /// objects as well.
    /// </summary>
    private static List<AlarmIcon> alarms = new List<AlarmIcon>();
    /// <summary>
    /// type -&gt; param -&gt; value. Entries are only ever overwritten, never removed, so a key
    /// that a check stops writing keeps its last value.
    /// </summary>
    private static Dictionary<AlarmIconType, Dictionary<int, int>> alarmList = new Dictionary<AlarmIconType, Dictionary<int, int>>();

    /// <summary>
    /// Flag holder whose fields the top-bar and gate checks read; the code here only reads it.
    /// </summary>
    public static JAlram jAlarm = new JAlram();

    // 총공 아이템 필요개수
    public static Dictionary<short, HashSet<short>> needItems = new Dictionary<short, HashSet<short>>();

    /// <summary>
    /// The graphics whose enabled state is the badge itself: the one on this object plus those on
    /// direct children only.
    /// </summary>
    private List<MaskableGraphic> graphics = new List<MaskableGraphic>();
    private Text textValue;
    private AlphaFlicker alpha;
    private bool alarm_visible;

    void Awake()
    {
        // Added without a null check, so whatever GetComponent returns takes slot 0, which
        // isVisible reads.
        graphics.Add(GetComponent<MaskableGraphic>());
        for( int i=0; i<transform.childCount; ++i )
        {
            MaskableGraphic graphic = transform.GetChild( i ).GetComponent<MaskableGraphic>();
            if( graphic != null )
                graphics.Add( graphic );
        }

        // GetComponentInChildren also searches this object, so the first Text found here or below
        // shows the count.
        textValue = transform.GetComponentInChildren<Text>();
        alpha = GetComponent<AlphaFlicker>();
        // Registering here, not in OnEnable, keeps icons that are disabled later in the refresh
        // passes.
        if (!alarms.Contains(this))
            alarms.Add(this);
    }

    void Start()
    {
        // Reads whatever the last pass stored, so an icon created after CheckAlarms shows the
        // right state at once.
        CheckVisible();
    }

    void OnEnable()
    {
        // Awake has already run before the first OnEnable, so alpha is set by the time this runs;
        // the flicker only animates while the icon is active.
        if (alpha != null)
            alpha.enabled = true;
    }

    void OnDisable()
    {
        if (alpha != null)
            alpha.enabled = false;
    }

    void OnDestroy()
    {
        // Removing the entry stops later passes from calling CheckVisible on a destroyed object.
        if (alarms.Contains(this))
            alarms.Remove(this);
    }

    /// <summary>
    /// Recomputes this icon from the table alone; it performs no checks of its own, so its result
    /// is only as fresh as the last CheckAlarms or CheckAlarms_Time.
    /// </summary>
    public void CheckVisible()
    {
        if (type == AlarmIconType.SlideButton)
        {
            alarm_visible = _CheckAlarmVisible(slide_types, -1);
        }
        else if (type == AlarmIconType.SlideButtonLeft)
        {
            alarm_visible = _CheckAlarmVisible(slide_types_left, -1);
        }
        else
        {
            alarm_visible = _CheckAlarmVisible(type, param);
        }

        for (int i = 0; i < graphics.Count; ++i)
            graphics[i].enabled = alarm_visible;

        // Only counter-style types past MAX show a number. For example, 3 unread chat messages
        // store 3 and print "3".
        if (type > AlarmIconType.MAX &&
            textValue != null)
        {
            textValue.text = _GetAlarmValue(type, param).ToString();
        }
    }

    public bool isVisible
    {
        get
        {
            // Reflects the first graphic only, which can differ from isAlarm if other code has
            // toggled that graphic.
            return graphics.Count > 0 && graphics[0].enabled;
        }
    }

    public bool isAlarm
    {
        get
        {
            // The state that the last CheckVisible computed from the table.
            return alarm_visible;
        }
    }

    /// <summary>
    /// 일반적인 얼람 처리 (시간에 의존적이지 않음)
    /// </summary>
    public static void CheckAlarms()
    {
        // With no account loaded, nothing is recomputed and icons keep their previous state.
        if (Info.jAccountInfo == null)
            return;

        _CheckAlarms_Unit();
        _CheckAlarms_Item();
        _CheckAlarms_Topbar();
        _CheckAlarms_Gate();
        _CheckAlarms_Spirit();
        _CheckAlarms_TotalMission();
        _CheckAlarms_AlarmText();

        // The refresh runs only after every check has written, so slide-button icons combine
        // complete data.
        _CheckAlarmsVisible(false);
    }

    /// <summary>
    /// 시간에 의존하는 알람
    /// 재활성화에도 다시 체크해줘야 한다.
    /// </summary>
    public static void CheckAlarms_Time()
    {
        if (Info.jAccountInfo == null)
            return;

        // Only gacha entries depend on the clock, so this pass can run often without repeating the
        // heavier unit scan.
        _CheckAlarms_Gacha();

        // Refreshes only FreeGacha and FreeGacha10 icons; the others keep the result of the last
        // CheckAlarms.
        _CheckAlarmsVisible(true);
    }

    //----------------------------------------------------------------------------
    #region Priv

    static bool _CheckAlarmVisible(AlarmIconType typeTo, int paramTo)
    {
        // A missing entry comes back as -1, so a key that was never written counts as hidden.
        return _GetAlarmValue(typeTo, paramTo) >= 0;
    }

    /// <summary>
    /// Returns -1 for a missing type or param, so callers treat "no entry" and "hidden" alike.
    /// </summary>
    static int _GetAlarmValue(AlarmIconType typeTo, int paramTo)
    {
        if (alarmList.ContainsKey(typeTo) == false)
            return -1;

        if (alarmList[typeTo].ContainsKey(paramTo) == false)
            return -1;

        return alarmList[typeTo][paramTo];
    }

    static bool _CheckAlarmVisible(AlarmIconType[] typeTo, int paramTo)
    {
        // Stops at the first visible type; an empty array yields false.
        foreach (AlarmIconType type in typeTo)
        {
            if (_CheckAlarmVisible(type, paramTo))
                return true;
        }
        return false;
    }

    static void _CheckAlarmsVisible(bool timeType)
    {
        foreach (AlarmIcon alarm in alarms)
        {
            // Splits icons between the two public passes, so each pass refreshes only the icons
            // whose data it just rebuilt.
            if (alarm.GetTimeType() == timeType)
                alarm.CheckVisible();
        }
    }

    bool GetTimeType()
    {
        // FreeGacha and FreeGacha10 are the only time-based types; every other type goes to
        // CheckAlarms.
        switch (type)
        {
            case AlarmIconType.FreeGacha:
            case AlarmIconType.FreeGacha10:
                return true;
        }
        return false;
    }

    static void _VisibleChanged(AlarmIconType addType, int addParam, bool visible)
    {
        // Boolean alarms are stored as 1 for shown and -1 for hidden.
        _VisibleChanged(addType, addParam, (visible) ? 1 : -1, false);
    }

    static void _VisibleChanged(AlarmIconType addType, int addParam, int count, bool showZero = false)
    {
        // By default a zero count hides the badge. With showZero set, 0 is stored and stays
        // visible; negative counts are stored as they are and stay hidden.
        if (count == 0 && showZero == false)
            count = -1;

        Dictionary<int, int> typeList;
        // The first write for a type creates its inner table holding just this entry.
        if (alarmList.TryGetValue(addType, out typeList) == false)
        {
            typeList = new Dictionary<int, int>();
            typeList.Add(addParam, count);
            alarmList.Add(addType, typeList);
            return;
        }

        // Later writes overwrite, so each pass replaces the previous value for the same key.
        if (typeList.ContainsKey(addParam) == false)
            typeList.Add(addParam, count);
        else
            typeList[addParam] = count;
    }
    #endregion
    #region Alarms
    /// <summary>
    /// 유닛
    /// </summary>
    static void _CheckAlarms_Unit()
    {
        // Set when any owned unit's own badge, its awakening, or any unowned unit's creation is
        // on; it becomes the Unit -1 entry.
        bool paramAll = false;

        // 사용가능한 강화소재 수
        int matExp = 0;
        // Assigned, not summed: it ends up holding the count of the training-stone entry the loop
        // met.
        int trainingItemCnt = 0;
        // 소모아이템 체크 (강화소재, 재련소재)
        foreach (JConsumeItemInfo it in Info.jAccountInfo.m_dictComsumeItem.Values)
        {
            JDictConsumeItemInfo itInfo = Info.ConsumeItem.GetConsumeItem(it.m_sConsumeItemID);
            if (itInfo.m_byType == (byte)EConsumeItemType.eExp)
            {
				// Total experience that all exp materials could give, for example 5 items worth
				// 200 each make 1000; the level-up check compares against it.
				matExp += itInfo.m_nValue * it.m_nConsumeItemCnt;
			}
            else if (itInfo.m_byType == (byte)EConsumeItemType.eTrainingStone)
                trainingItemCnt = it.m_nConsumeItemCnt;
        }

        foreach (JUnitInfo u in Info.jAccountInfo.m_dictUnit.Values)
        {
            // Per-unit Unit badge: promotion, growth, or any equipment promotion.
            bool param = false;

            // 진급
            {
                bool alarm = Info.Checker_UnitPromotion(u.m_nUnitUID) > 0;

                _VisibleChanged(AlarmIconType.UnitPromotion, (int)(short)u.m_sUnitID, alarm);
                if (alarm) { param = true; }
            }

            // 획득 성장(코스튬 캐릭터)
            {
                bool alarm = Info.Checker_UnitGrowth(u.m_nUnitUID) > 0;

                _VisibleChanged(AlarmIconType.UnitGrowth, (int)(short)u.m_sUnitID, alarm);
                if (alarm == true) { param = true; }
            }

            // 장비
            {
                bool equipAnyPromotion = false;
                bool equipAnyLevelUp = false;
                bool equipAnySmelting = false;
                bool equipAnyEnchant = false;
                foreach (JEquipmentInfo equip in u.m_dictEquipment.Values)
                {
                    // Per-slot key is unit ID * 100 + slot index, for example unit 12, slot 3
                    // gives 1203. The unit's summary uses key 12 in the same type.
                    short _id = (short)(((short)u.m_sUnitID) * 100 + ((byte)equip.m_byIdx));
                    // 강화
                    bool equipLvUp = Info.Checker_EquipLevelUp(u.m_nUnitUID, (byte)equip.m_byIdx) > 0;
                    _VisibleChanged(AlarmIconType.UnitEquipLevelUp, _id, equipLvUp);
                    if (equipLvUp) { equipAnyLevelUp = true; }
                    // 제련
                    bool stepUp = Info.Checker_EquipSmelt(EConsumeItemType.eSmeltingStep, u.m_nUnitUID, (byte)equip.m_byIdx) > 0;
                    bool gradeUp = Info.Checker_EquipSmelt(EConsumeItemType.eSmeltingGrade, u.m_nUnitUID, (byte)equip.m_byIdx) > 0;
                    // The per-slot smelting entry takes stepUp only, while the unit-wide smelting
                    // flag is raised by either a step or a grade upgrade.
                    equipLvUp = stepUp || gradeUp;
                    _VisibleChanged(AlarmIconType.UnitEquipSmelting, _id, stepUp);
                    if (equipLvUp) { equipAnySmelting = true; }
                    // 마석
                    bool enchant = Info.Checker_EquipEnchant(u.m_nUnitUID, (byte)equip.m_byIdx);
                    equipLvUp = enchant;
                    _VisibleChanged(AlarmIconType.UnitEquipEnchant, _id, enchant);
                    if (equipLvUp) { equipAnyEnchant = true; }
                    // 진급(장착가능)
                    equipLvUp = Info.Checker_EquipPromotion(u.m_nUnitUID, (byte)equip.m_byIdx) > 0;
                    _VisibleChanged(AlarmIconType.UnitEquipPromotion, _id, equipLvUp);
                    // Equipment promotion is the only equipment check that also raises the unit's
                    // own badge.
                    if (equipLvUp) { equipAnyPromotion = true; param = true; }
                }
                // Unit-level summaries: each is on if any slot of this unit was on.
                _VisibleChanged(AlarmIconType.UnitEquipLevelUp, (int)(short)u.m_sUnitID, equipAnyLevelUp);
                _VisibleChanged(AlarmIconType.UnitEquipSmelting, (int)(short)u.m_sUnitID, equipAnySmelting);
                _VisibleChanged(AlarmIconType.UnitEquipEnchant, (int)(short)u.m_sUnitID, equipAnyEnchant);
                _VisibleChanged(AlarmIconType.UnitEquipPromotion, (int)(short)u.m_sUnitID, equipAnyPromotion);
            }

            // 스킬
            {
                bool anySkillLvUp = false;

                int accountLv = Info.Unit.GetUnitLv((int)u.m_nUnitExp);
                // Only as many skill slots as the unit's promotion step allows are checked; a
                // skill below the unit's level counts, but only while the account has skill
                // points.
                int skillCount = Info.Unit.GetUnitPromotion((byte)u.m_byUpgStep).m_bySkillCnt;
                for (int iSkill = 0; iSkill < skillCount; ++iSkill)
                {
                    if ((byte)u.m_listSkillLv[iSkill] < accountLv)
                        anySkillLvUp = true;
                }

                anySkillLvUp = anySkillLvUp && Info.jAccountInfo.m_nSkillPoint > 0;
                _VisibleChanged(AlarmIconType.UnitSkillLevelUp, (int)(short)u.m_sUnitID, anySkillLvUp);
            }

            // 레벨
            {
                int accountLv = Info.Unit.GetUnitLv((int)u.m_nUnitExp);
                // Experience still needed to finish the current level. For example, a max of 5000
                // with 4200 held needs 800, so the alarm shows if materials give at least 800 and
                // the unit is below the account level.
                int reqExp = Info.Unit.GetUnitMaxExp(accountLv) - (int)u.m_nUnitExp;
                bool alarm = accountLv < Info.accountLv && reqExp > 0 &&
                    reqExp <= matExp;

                _VisibleChanged(AlarmIconType.UnitLevelUp, (int)(short)u.m_sUnitID, alarm);
            }
            // Written before the transcend section, so awakening set later only raises paramAll,
            // not this unit's Unit entry.
            _VisibleChanged(AlarmIconType.Unit, (int)(short)u.m_sUnitID, param);

            // 훈련소 단축(소재유무 && 레벨제한)
            {
                bool enableTrainingUp = false;
                JDictTrainingInfo tinfo = Info.Training.GetTrainingInfo(u.m_byTrainingStep);
                if (tinfo != null)
                {
                    bool maxVal = false;
                    foreach (KeyValuePair<JByte, JShort> pair in u.m_dictTrainingStatVal)
                    {
                        // Training can advance only once at least one stat has reached the current
                        // step's cap.
                        if ((short)pair.Value >= tinfo.m_sMaxStatVal)
                            maxVal = true;
                    }

                    // 다음단계가 있으면 다음 단계의 탐색 조건으로 가능여부를 확인
                    if (u.m_byTrainingStep < Info.Training.GetMaxStep())
                    {
                        // All three requirements of the next step must hold: unit level, stone
                        // count, and a capped stat. At the last step there is no next step and the
                        // alarm stays off.
                        byte nextStep = (byte)(u.m_byTrainingStep + 1);
                        JDictTrainingInfo next = Info.Training.GetTrainingInfo(nextStep);
                        if (next != null &&
                            next.m_byReqUnitLv <= Info.Unit.GetUnitLv((int)u.m_nUnitExp) &&
                            next.m_sReqItemCnt <= trainingItemCnt &&
                            maxVal)
                        {
                            enableTrainingUp = true;
                        }
                    }
                }

                // 훈련소 해금레벨 확인 - 무료훈련에도 활용
                byte reqLv = 255;
                // Defaults to 255 so that, without step-1 data, free training needs a unit level
                // of at least 255.
                JDict.JDictTrainingInfo tinfo2 = Info.Training.GetTrainingInfo(1);
                if (tinfo2 != null)
                    reqLv = tinfo2.m_byReqUnitLv;

                _VisibleChanged(AlarmIconType.TrainingCenterLvUp, (int)(short)u.m_sUnitID, enableTrainingUp);
                // Free training per unit needs the account flag or a free-training item, and the
                // unit must have unlocked training.
                _VisibleChanged(AlarmIconType.FreeTrainig, (int)(short)u.m_sUnitID,
                    (Info.jAccountInfo.m_bFreeTraning || Info.GetConsumeItemCnt(EConsumeItemType.eFreeTraining) > 0) && Info.Unit.GetUnitLv((int)u.m_nUnitExp) >= reqLv);
            }

            // 초월(유닛)
            {
                bool canCuzAny = false;
                for (int iCuz = 0; iCuz < u.m_listTranscendLv.Count; ++iCuz)
                {
                    // Skips when the next grade exists, so transcend slots are evaluated only for
                    // units at the top grade.
                    byte nextGrade = (byte)(u.m_byUnitGrade + 1);
                    JDictUnitGrade gradeInfo = Info.Unit.GetUnitGrade(nextGrade);
                    if (gradeInfo != null)
                        continue;

                    short cuzLv = (byte)u.m_listTranscendLv[iCuz];
                    // Price grows by one step every increment-level levels. For example, level 10,
                    // increment 5 and price 10 give (2 + 1) * 10 = 30 pieces.
                    int needPiece = UnityEngine.Mathf.FloorToInt((cuzLv / Info.Statics.m_sTranscendPriceIncLevel + 1) * Info.Statics.m_sTranscendPrice);
                    int havePiece = Info.jAccountInfo.GetAmount(EMoneyType.eUnitPiece, (short)u.m_sUnitID);
                    // Also needs the slot below the transcend cap and this unit not being the one
                    // currently awakening.
                    bool canCuz = (havePiece >= needPiece) &&
                                  (cuzLv < Info.Statics.m_sTranscendMaxLevel) &&
                                  ((short)Info.jAccountInfo.m_sAwakenTryUnitID != (short)u.m_sUnitID); // 각성중 훈장 off

                    if (canCuz)
                        canCuzAny = true;

                    // Slot key is unit ID * 100 + transcend slot index, in the same style as the
                    // equipment keys.
                    short _cuzID = (short)(((short)u.m_sUnitID) * 100 + iCuz);
                    _VisibleChanged(AlarmIconType.UnitTranscendEffUp, _cuzID, canCuz);
                }

                // 초월, 각성이 가능할때
                bool canUnitAwaken = Info.Checker_UnitAwaken(u.m_nUnitUID) > 0 || (((byte)u.m_byUnitGrade >= Info.Unit.GetUnitMaxGrade()) && (Info.jAccountInfo.m_sAwakenTryUnitID == -1) && ((byte)u.m_byAwakenGrade == (byte)0));

                // Awakening is possible if the checker reports it, or if the unit is at max grade,
                // not yet awakened, and no awakening is in progress (-1).
                if (canUnitAwaken) { param = true; }

                _VisibleChanged(AlarmIconType.UnitAwaken, (int)(short)u.m_sUnitID, canUnitAwaken);
                // Pieces screen badge: any affordable transcend slot or awakening.
                _VisibleChanged(AlarmIconType.UnitPieceInfo, (int)(short)u.m_sUnitID, canCuzAny || canUnitAwaken);
                // Re-runs the promotion and growth checkers instead of reusing the earlier
                // results.
                _VisibleChanged(AlarmIconType.UnitRelated, (int)(short)u.m_sUnitID, (canUnitAwaken
                    || Info.Checker_UnitPromotion(u.m_nUnitUID) > 0 || Info.Checker_UnitGrowth(u.m_nUnitUID) > 0));
                if (param == true) { paramAll = true; }
            }
        }

        // 유닛 획득
        Dictionary<string, DictUnitInfo> allUnit = Info.Unit.GetAllList();
        foreach (DictUnitInfo u in allUnit.Values)
        {
            // Owned units are skipped, so this loop never overwrites the Unit entries written
            // above.
            if (Info.GetUnitInfoByID((short)u.m_sUnitID) != null)
                continue;

            byte createdGrade = (byte)(u.m_byCreateGrade - 1);
            int curCount = Info.jAccountInfo.GetAmount(EMoneyType.eUnitPiece, (short)u.m_sUnitID);
            int maxCount = Info.GetUnitPieceCount_Max(createdGrade);
            // A zero max count never allows creation, even with pieces held.
            bool canCreate = maxCount > 0 && curCount >= maxCount;

            _VisibleChanged(AlarmIconType.Unit, (int)(short)u.m_sUnitID, canCreate);
            if (canCreate == true) { paramAll = true; }
        }


        // Overall unit badge, the entry that SlideButton icons read.
        _VisibleChanged(AlarmIconType.Unit, -1, paramAll);
        // The overall free-training flag follows only the account flag, not free-training items.
        _VisibleChanged(AlarmIconType.FreeTrainig, -1, Info.jAccountInfo.m_bFreeTraning);
    }

    static void _CheckAlarms_Item()
    {
        Dictionary<short, int> itemCntAll = new Dictionary<short, int>();
        Dictionary<short, int> itemCntNow = new Dictionary<short, int>();
        // needItems is rebuilt on each pass by the promotion checker, which fills it along with
        // the two count tables.
        needItems.Clear();
        foreach (JUnitInfo u in Info.jAccountInfo.m_dictUnit.Values)
        {
            foreach (JEquipmentInfo equip in u.m_dictEquipment.Values)
            {
                // The two false arguments and the count tables make this call collect needs rather
                // than report a single result.
                Info.Checker_EquipPromotion(u.m_nUnitUID, (byte)equip.m_byIdx, false, false, itemCntAll, itemCntNow, needItems);
            }
        }

        foreach (JDictItemInfo item in Info.Item.m_dictItemInfo.Values)
            _VisibleChanged(AlarmIconType.NeedItem, item.m_sItemID, needItems.ContainsKey(item.m_sItemID));

        bool itemCount = false;
        foreach (JConsumeItemInfo it in Info.jAccountInfo.m_dictComsumeItem.Values)
        {
            JDictConsumeItemInfo itInfo = Info.ConsumeItem.GetConsumeItem(it.m_sConsumeItemID);
            if (itInfo == null)
                continue;

            // Stops at the first training ticket or customizing item with a positive count;
            // otherwise the value from the last item checked stays false.
            itemCount = (itInfo.m_byType == (byte)EConsumeItemType.eTrainingTicket ||
                         itInfo.m_byType == (byte)EConsumeItemType.eCustomizing) &&
                        it.m_nConsumeItemCnt > 0;
            if (itemCount)
                break;
        }
        _VisibleChanged(AlarmIconType.Inven, -1, itemCount);
    }

    /// <summary>
    /// 공용(우측상단)
    /// </summary>
    static void _CheckAlarms_Topbar()
    {
        _VisibleChanged(AlarmIconType.Post, -1, PagePostList.bPostNew);
        _VisibleChanged(AlarmIconType.Attend, -1, !Info.jAccountInfo.isAttendReward);
        // Shows the rest badge only until the "CheckRestPoint" preference key exists, and only if
        // current rest points can buy item 7.
        _VisibleChanged(AlarmIconType.Rest, -1, !UnityEngine.PlayerPrefs.HasKey("CheckRestPoint") && Info.CanBuySomeItem(7, Info.jAccountInfo.m_nCurRestPoint));
        _VisibleChanged(AlarmIconType.EventList, -1, (!Info.jAccountInfo.m_bEventRead) || Info.bEventAchieve || !Info.bAccountEventRead);
        _VisibleChanged(AlarmIconType.CarnivalList, -1, Info.bCarnivalAchieve);
        _VisibleChanged(AlarmIconType.AccrueConnect, -1, Info.bAccrueConnectAchieve);
        _VisibleChanged(AlarmIconType.VIP1Reward, -1, Info.jAccountInfo.m_bChargeFirst && !Info.AlreadyVIPProductBuy(1));
        _VisibleChanged(AlarmIconType.CostumeList, -1, jAlarm.m_bAlramCostume);
        _VisibleChanged(AlarmIconType.JoinGF365, -1, Info.JoinGF365());

        bool luckyAbility = false;
        if (Info.bLuckyEventOpen)
        {
            JDictLuckyEventInfo luckyinfo = Info.LuckyEvent.GetEventInfo(Info.byLuckyCurStep);
            if (luckyinfo != null)
            {
                // Only while the lucky event is open and data exists for the current step;
                // otherwise the alarm is off.
                luckyAbility = (Info.jAccountInfo.m_nCubic >= luckyinfo.m_nCubicMin);
            }
        }

        _VisibleChanged(AlarmIconType.LuckyEvent, -1, luckyAbility);
    }

    /// <summary>
    /// 가챠
    /// </summary>
    static void _CheckAlarms_Gacha()
    {
        // && binds tighter than ||: either the timer has expired with daily free pulls left, or a
        // gold gacha ticket is held.
        bool goldFree = RemainTime.Get(RemainTime.EType.eFreeGacha_Gold) <= 0 && (Info.Statics.m_byDailyFreeGoldCnt - Info.jAccountInfo.m_byDailyFreeGoldPullCnt) > 0 ||
            Info.GetConsumeItemCnt(JDict.EConsumeItemType.eGoldGacha) > 0;
        bool cashFree = RemainTime.Get(RemainTime.EType.eFreeGacha_Cash) <= 0 ||
            Info.GetConsumeItemCnt(JDict.EConsumeItemType.eCubicGacha) > 0;
        // Premium is free when its timer has expired and the account flag is set, or when a ticket
        // is held.
        bool prmCashFree = RemainTime.Get(RemainTime.EType.eFreeGacha_PremiumCash) <= 0 && Info.jAccountInfo.m_bFreePremiumCubic ||
            Info.GetConsumeItemCnt(JDict.EConsumeItemType.ePremiumCubicGacha) > 0;

        bool gold10Free = Info.GetConsumeItemCnt(JDict.EConsumeItemType.eGoldGacha10) > 0;
        bool cash10Free = Info.GetConsumeItemCnt(JDict.EConsumeItemType.eCubicGacha10) > 0;
        bool prmCash10Free = Info.GetConsumeItemCnt(JDict.EConsumeItemType.ePremiumCubicGacha10) > 0;

        // Param 0, 1 and 2 are gold, cubic and premium for both single and ten-pull entries.
        _VisibleChanged(AlarmIconType.FreeGacha, 0, goldFree);
        _VisibleChanged(AlarmIconType.FreeGacha, 1, cashFree);
        _VisibleChanged(AlarmIconType.FreeGacha, 2, prmCashFree);
        _VisibleChanged(AlarmIconType.FreeGacha10, 0, gold10Free);
        _VisibleChanged(AlarmIconType.FreeGacha10, 1, cash10Free);
        _VisibleChanged(AlarmIconType.FreeGacha10, 2, prmCash10Free);
        // Overall free-gacha badge: any of the six cases.
        _VisibleChanged(AlarmIconType.FreeGacha, -1, goldFree || cashFree || prmCashFree || gold10Free || cash10Free || prmCash10Free);
    }

    /// <summary>
    /// 진입
    /// </summary>
    static void _CheckAlarms_Gate()
    {
        // Guild skill badge: guild content open, a guild joined, and skill index 0.
        bool skill = Info.IsOnContent(ELimitContentType.eGuild) && Info.IsExistGuild() && Info.jAccountInfo.m_jGuildSkillInfo.m_byGuildSkillIdx == 0;	//스킬설정아이콘표시
        _VisibleChanged(AlarmIconType.GuildSkill, -1, skill);
        _VisibleChanged(AlarmIconType.ChangeArenaRank, -1, Info.IsOnContent(ELimitContentType.eArena) && jAlarm.m_bAlramArena);	//콜로세움
        _VisibleChanged(AlarmIconType.GateMine, -1, Info.IsOnContent(ELimitContentType.eMine) && jAlarm.m_bAlramMine && Info.accountLv >= Info.Statics.m_byReqLevel_DwarvenMine);
        _VisibleChanged(AlarmIconType.ProgressSkirmish, -1, Info.IsOnContent(ELimitContentType.eGuildWar) && jAlarm.m_bAlramGuildWarSkirmish);
        // By precedence this is (guild-war content on and war started) or the skirmish flag, so
        // the skirmish flag alone shows it.
        _VisibleChanged(AlarmIconType.ProgressGuildWar, -1, Info.IsOnContent(ELimitContentType.eGuildWar) && Info.isStartGuildWar || jAlarm.m_bAlramGuildWarSkirmish);
        _VisibleChanged(AlarmIconType.ProgressGuildRaid, -1, Info.IsOnContent(ELimitContentType.eGuildRaid) && jAlarm.m_bAlramGuildRaid);
        _VisibleChanged(AlarmIconType.GuildTributeComplete, -1, Info.IsOnContent(ELimitContentType.eGuildGong) && jAlarm.m_bAlramGuildTribute);
        // Also by precedence: content on and war started, or any guild flag, or the skill badge.
        _VisibleChanged(AlarmIconType.GateGuild, -1, Info.IsOnContent(ELimitContentType.eGuild) && Info.isStartGuildWar || (jAlarm.m_bAlramGuildWarSkirmish || jAlarm.m_bAlramGuildGift || jAlarm.m_bAlramGuildRaid || jAlarm.m_bAlramGuildTribute) || skill);
        _VisibleChanged(AlarmIconType.WorldRaidDonate, -1, Info.IsOnContent(ELimitContentType.eBossRaid_World) && jAlarm.m_bAlramWorldRaidDonate && Info.accountLv >= Info.Statics.m_byReqLevel_WorldRaid);
        _VisibleChanged(AlarmIconType.WorldRaidAttack, -1, Info.IsOnContent(ELimitContentType.eBossRaid_World) && jAlarm.m_bAlramWorldRaidAttack && Info.accountLv >= Info.Statics.m_byReqLevel_WorldRaid);
        _VisibleChanged(AlarmIconType.HeltantDefAlarm, -1, Info.IsOnContent(ELimitContentType.eHeltantDef) && Info.isHeltantDefAlarm && Info.accountLv >= Info.Statics.m_byReqLevel_HeltantDef);
        _VisibleChanged(AlarmIconType.HeltantDefReward, -1, Info.IsOnContent(ELimitContentType.eHeltantDef) && Info.isHeltantDefReward && Info.accountLv >= Info.Statics.m_byReqLevel_HeltantDef);
        _VisibleChanged(AlarmIconType.EternityForestReward, -1, Info.IsOnContent(ELimitContentType.eEternityForest) && jAlarm.m_bAlramEternityForestAllReward && Info.accountLv >= Info.Statics.m_byReqLevel_EternityForest);
    }

    /// <summary>
    /// 정령
    /// </summary>
    static void _CheckAlarms_Spirit()
    {
        int accountLv = Info.accountLv;
        bool paramAll = false;
        foreach (DictSpiritInfo s in Info.Spirit.dicSpirit.Values)
        {
            bool param = false;
            // 성장
            bool spiritGrowth = false;
            // 스킬레벨
            bool skill = false;

            JSpiritInfo spirit = Info.GetSpiritInfoByID((short)s.m_sSpiritID);
            if (spirit != null)
            {
                // Growth is checked only for owned spirits and only when spirit content is open.
                spiritGrowth = Info.IsOnContent(ELimitContentType.eSpirit) && Info.Checker_SpiritGrowth(spirit.m_nSpiritUID) > 0;

                // 스킬 레벨업
                {
                    JDictSpiritGrade gradeInfo = Info.Spirit.GetSpiritGrade(spirit.m_bySpiritGrade);
                    // Limited both by the spirit's skill list and by its grade's skill count, so
                    // the passive-level list is never indexed past either.
                    int skillCount = UnityEngine.Mathf.Min(s.m_listSkill.Count, gradeInfo.m_bySkillCnt);
                    for (int iSkill = 0; iSkill < skillCount; ++iSkill)
                    {
                        if ((byte)spirit.m_listPassiveLv[iSkill] < accountLv)
                        {
                            skill = true;
                        }
                    }
                    // The skill badge compares passive levels with the account level; it does not
                    // feed the spirit's overall badge.
                    _VisibleChanged(AlarmIconType.SpiritSkillLevelUp, (int)(short)s.m_sSpiritID, Info.IsOnContent(ELimitContentType.eSpirit) && skill);
                }
            }

            // Summon is checked for every catalogue spirit, owned or not.
            bool spiritSummon = Info.IsOnContent(ELimitContentType.eSpirit) && Info.Checker_SpiritSummon((short)s.m_sSpiritID);

            _VisibleChanged(AlarmIconType.SpiritGrowth, (int)(short)s.m_sSpiritID,
                            spiritGrowth || spiritSummon);
            if (spiritGrowth || spiritSummon) { param = true; }

            // Spirit badge for this spirit: growth or summon.
            _VisibleChanged(AlarmIconType.Spirit, (int)(short)s.m_sSpiritID, param);
            if (param == true) { paramAll = true; }
        }

        // Overall spirit badge, read by SlideButton icons.
        _VisibleChanged(AlarmIconType.Spirit, -1, paramAll);
    }

    /// <summary>
    /// 총력
    /// </summary>
    static void _CheckAlarms_TotalMission()
    {
        // 일일미션
        _VisibleChanged(AlarmIconType.DailyMission, -1, Info.isGetRewardDaily);
        // 퀘스트
        _VisibleChanged(AlarmIconType.Quest, -1, Info.isGetRewardQuest);
        // 업적
        _VisibleChanged(AlarmIconType.Achieve, -1, Info.isGetRewardAchieve);
        // Achievement categories use their list index as param, next to the -1 overall entry.
        for (int i = 0; i < Info.Achieve.m_listCategory.Count; i++)
        {
            bool categoryComplt = Info.CheckCategoryComplete(i);
            _VisibleChanged(AlarmIconType.Achieve, i, categoryComplt);
        }

        // 종합 (일일미션, 퀘스트, 업적)
        bool param = false;
        // Overall mission badge: any of daily, quest or achievement rewards is ready.
        if (Info.isGetRewardQuest || Info.isGetRewardDaily || Info.isGetRewardAchieve)
        {
            param = true;
        }
        _VisibleChanged(AlarmIconType.TotalMission, -1, param);
    }

    static void _CheckAlarms_AlarmText()
    {
        // Counter entries: zero hides them; they show their number because their types lie past
        // MAX.
        _VisibleChanged(AlarmIconType.Chat, -1, Info.sNotReadGuildChatCnt, false);
        _VisibleChanged(AlarmIconType.GuildTributeCount, -1, Info.myGuild.totalTributeCnt, false);
        _VisibleChanged(AlarmIconType.GuildTributeCount, 0, Info.myGuild.tributeCount, false);
        _VisibleChanged(AlarmIconType.GuildTributeCount, 1, Info.myGuild.tributeHelpCount, false);
        // showZero keeps joker piece counters visible at 0.
        _VisibleChanged(AlarmIconType.JokerPiece, 0, Info.GetConsumeItemCnt(EConsumeItemType.eUnitLowerJokerPiece), true);
        _VisibleChanged(AlarmIconType.JokerPiece, 1, Info.GetConsumeItemCnt(EConsumeItemType.eUnitJokerPiece), true);

        // 길드레이드 플레이 가능 횟수
		foreach (JDictGuildRaidInfo RaidInfo in Info.Raid.m_dictGuildRaidList.Values)
		{
			bool isCnt = false;
			int _cntVal = 0;
			
			foreach (JDictGuildRaidLvInfo RaidLvInfo in Info.Raid.m_dictGuildRaidLv.Values)
			{
				bool isCntstate = false;
				int _cnt = 0;
				// Looks for this raid and level among the open raids; the first match supplies the
				// play count.
				for (int i = 0; i < PageSelectZone.listOpenRaidInfo.Count; i++)
				{
					if (Info.IsOnContent( ELimitContentType.eGuildRaid ) &&
						RaidInfo.m_sRaidID == PageSelectZone.listOpenRaidInfo[i].m_sGuildRaidID &&
						RaidLvInfo.m_sLv == PageSelectZone.listOpenRaidInfo[i].m_sGuildRaidLv)
					{
						isCntstate = true;
						isCnt = true;
						_cnt = PageSelectZone.listOpenRaidInfo[i].m_sPlayCnt;
						break;
					}
				}
				_cntVal += _cnt;
				// Key is raid ID * 100 + level, for example raid 3, level 2 gives 302.
				int _cntvalue = RaidInfo.m_sRaidID * 100 + RaidLvInfo.m_sLv;
				// An open raid with 0 plays stays visible showing 0; a raid that is not open
				// stores -1 and is hidden.
				_VisibleChanged(AlarmIconType.GuildRaidPlayCount, _cntvalue, _cnt, isCntstate);
			}
			// Per-raid total under the raid ID, visible if any level of that raid is open.
			_VisibleChanged(AlarmIconType.GuildRaidPlayCount, RaidInfo.m_sRaidID, _cntVal, isCnt);
		}
    }
    #endregion
}
