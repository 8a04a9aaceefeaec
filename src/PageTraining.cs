/*
 * Drives a Unity UI page that shows and runs training for the unit whose UID is in
 * Info.curSelViewUnitUID. Awake binds child widgets once, and Start runs _refresh_info.
 * _refresh_info loads the unit, its training step, and the step's achievement data into shared
 * fields, then refreshes the owned item counts, the stat comparison rows and the center panel,
 * which in turn rebuilds the four training buttons. Player actions check requirements locally,
 * open a confirmation box whose yes button carries a command string, or send a network request.
 * The Finish* methods refresh the page again with the stat values they are given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UtilSys;

public class PageTraining : PageTiny
{
    /// <summary>
    /// Set in OnEnable and cleared in OnDestroy only while it still points at this page, so a newer
    /// instance is not cleared by an older one being destroyed.
    /// </summary>
    public static PageTraining obj;

    private Text textLv;
    private Image imgGauge;
    private Image imgTrainerIcon;
    /// <summary>
    /// Its param is set to the unit ID before each CheckVisible call in _refresh_info.
    /// </summary>
    private AlarmIcon alarmIconLvUpCenter = null;

    private Text textUnitName;
    private Text textSpecialStatName;
    /// <summary>
    /// Index 0..2 holds the three requirement lines of the center panel: unit level, item count and
    /// highest trained stat.
    /// </summary>
    private Text[] textReqDesc = new Text[3];
    private Text textMaxStatVal;
    /// <summary>
    /// Rows 0, 1 and 2 are bound to STR, DEX and WIS in Awake and read stat keys 1, 2 and 3 in
    /// _refresh_base_stat_info.
    /// </summary>
    private ChangeBaseStat[] change_stat = new ChangeBaseStat[3];
    /// <summary>
    /// Button i is bound to "BtnStart(i+1)" and shows training type i+1.
    /// </summary>
    private BtnTraining[] btnTrainig = new BtnTraining[4];
    private DynamicSlot slotUnit;
    private Benefit[] benefit = new Benefit[4];

    /// <summary>
    /// Set by the last _refresh_base_stat_info call when any row's after value exceeds its current
    /// value; Save refuses to continue without it.
    /// </summary>
    private bool bIncrease_Stat = false;
    /// <summary>
    /// Count and ID of the owned consume item of type 4, filled by _refresh_consume_item; they stay
    /// at their previous values when no such item is found.
    /// </summary>
    private int cur_magic_stone = 0;
    private short cur_magic_stone_id = -1;
    /// <summary>
    /// ID of the owned consume item of type 20, paired with cur_free_item_cnt.
    /// </summary>
    private short cur_free_item_id = -1;

    private JClass.JUnitInfo unitInfo;
    private JDict.DictUnitInfo dictUnit;
    private JDict.JDictTrainingInfo jTraining;
    private JDict.JDictTrainingAchEffInfo jAchEffInfo;

    public RectTransform rtLeft, rtRight;
    /// <summary>
    /// Rest X positions of the two arrows, captured in Awake so UpdateFocus can oscillate them
    /// around these points.
    /// </summary>
    float posLeft, posRight;
    /// <summary>
    /// Phase of the arrow oscillation, kept in the range [0, 2).
    /// </summary>
    float rateArrowMove = 0f;

    public static string MAX_COLOR = "00dd00";

    class ChangeBaseStat
    {
        public Text text_cur_val;
        public Text text_after_val;
        public Text text_up_val;
    }

    class Benefit
    {
        public Text textDesc;
        public Image imgIcon;
    }

    class BtnTraining
    {
        public Button btn;
        public ButtonEffect btnEff;
        public Image img;
        public Image imgMat;
        public Text text_name;
        public TextFit text_need;
        public Text text_need_mat;
        public Color col_origin_text_name;
        public GameObject obj_text_free;
        public GameObject obj_alarm_icon;

        /// <summary>
        /// Greys out a disabled button by giving every bound image a new "UI/Grey" material and
        /// greying its texts; enabling clears the materials and restores the name color captured in
        /// Awake. Null checks let partly bound buttons work.
        /// </summary>
        public void SetEnable(bool enable)
        {
            if (btn != null)
            {
                btn.image.material = enable ? null : new Material(Shader.Find("UI/Grey"));
                btn.enabled = enable;

                Transform transIcon = btn.transform.FindChild("Icon");
                if (transIcon != null)
                {
                    Image imgIcon = transIcon.GetComponent<Image>();
                    if (imgIcon != null)
                        imgIcon.material = enable ? null : new Material(Shader.Find("UI/Grey"));
                }
            }
            if (btnEff != null)
                btnEff.enabled = enable;
            if (img != null)
                img.material = enable ? null : new Material(Shader.Find("UI/Grey"));
            if (imgMat != null)
                imgMat.material = enable ? null : new Material(Shader.Find("UI/Grey"));
            if (text_name != null)
                text_name.color = enable ? col_origin_text_name : Color.gray;
            if (text_need != null)
                text_need.SetColor(enable ? Color.white : Color.gray);
            if (text_need_mat != null)
                text_need_mat.color = enable ? Color.white : Color.gray;
        }
    }

    /// <summary>
    /// When set before Start runs, it hides the left and right arrows and stops their animation in
    /// UpdateFocus.
    /// </summary>
    private bool m_bFreeTrainingItem = false;
    public bool FreeTranining { get { return m_bFreeTrainingItem; } set { m_bFreeTrainingItem = value; } }
    /// <summary>
    /// Count of the owned type 20 item; a count above zero changes the button price display and
    /// makes StartTraining skip its cost checks.
    /// </summary>
    int cur_free_item_cnt = 0;

    void OnEnable()
    {
        obj = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (obj == this)
            obj = null;
    }

    protected override void Awake()
    {
        base.Awake();

        // Smart keeps a current search path: IN descends, OUT returns, and CHILD resolves paths
        // relative to it, so every IN below must be matched by an OUT in the same order.
        Smart.BeginSearch(this);

        Smart.IN("Board");
        {
            Smart.IN("TrainingCenter");
            {
                Smart.IN("Info");
                {
                    textLv = Smart.CHILD<Text>("Title/Lv");

                    Smart.IN("Frame");
                    {
                        imgTrainerIcon = Smart.CHILD<Image>("Icon");
                        imgGauge = Smart.CHILD<Image>("GaugeGroup/FrameGauge/Gauge");
                    }
                    Smart.OUT();

                    for (int i = 0; i < textReqDesc.Length; i++)
                        textReqDesc[i] = Smart.CHILD<Text>("ReqDesc/Desc" + (i + 1).ToString());

                    alarmIconLvUpCenter = Smart.CHILD<AlarmIcon>("BtnLevelup/AlarmIcon");
                }
                Smart.OUT();

                for (int i = 0; i < btnTrainig.Length; i++)
                {
                    BtnTraining bt = new BtnTraining();
                    string btnStr = "BtnStart" + (i + 1).ToString();
                    bt.btn = Smart.CHILD<Button>(btnStr);
                    bt.btnEff = Smart.CHILD<ButtonEffect>(btnStr);
                    bt.img = Smart.CHILD<Image>(btnStr + "/Price/Icon");
                    bt.imgMat = Smart.CHILD<Image>(btnStr + "/PriceMat/Icon");
                    bt.text_name = Smart.CHILD<Text>(btnStr + "/Text");
                    bt.text_need = Smart.CHILD<TextFit>(btnStr + "/Price");
                    bt.text_need_mat = Smart.CHILD<Text>(btnStr + "/PriceMat");
                    // Captured before any SetEnable call so that re-enabling a button can restore
                    // its authored name color.
                    bt.col_origin_text_name = bt.text_name.color;
                    bt.obj_text_free = Smart.CHILD(btnStr + "/TextFree").gameObject;
                    bt.obj_alarm_icon = Smart.CHILD(btnStr + "/AlarmIcon").gameObject;

                    btnTrainig[i] = bt;
                }
            }
            Smart.OUT();

            Smart.IN("ChangeInfo");
            {
                Smart.IN("Unit");
                {
                    textUnitName = Smart.CHILD<Text>("Name");
                    textSpecialStatName = Smart.CHILD<Text>("SpecialStat");
                    textMaxStatVal = Smart.CHILD<Text>("MaxStatVal");
                    slotUnit = Smart.CHILD<DynamicSlot>("DynamicSlot");
                }
                Smart.OUT();


                Smart.IN("Info");
                // Benefit i is bound to "Benefit(i+1)", with its text in a child of the icon.
                for (int i = 0; i < benefit.Length; i++)
                {
                    Benefit bf = new Benefit();
                    bf.textDesc = Smart.CHILD<Text>("Benefit" + (i + 1).ToString() + "/Text");
                    bf.imgIcon = Smart.CHILD<Image>("Benefit" + (i + 1).ToString());
                    benefit[i] = bf;
                }

                for (int i = 0; i < change_stat.Length; i++)
                {
                    ChangeBaseStat cs = new ChangeBaseStat();
                    string str = string.Empty;
                    switch (i)
                    {
                        case 0: str = "STR"; break;
                        case 1: str = "DEX"; break;
                        case 2: str = "WIS"; break;
                    }

                    cs.text_cur_val = Smart.CHILD<Text>(str + "/CurVal");
                    cs.text_after_val = Smart.CHILD<Text>(str + "/AfterVal");
                    cs.text_up_val = Smart.CHILD<Text>(str + "/UpVal");
                    change_stat[i] = cs;
                }

                Smart.OUT();
            }
            Smart.OUT();
        }
        Smart.OUT();

        // rtLeft and rtRight are public, so they must be assigned in the inspector before Awake
        // runs.
        posLeft = rtLeft.anchoredPosition.x;
        posRight = rtRight.anchoredPosition.x;

        // The mask texture is taken from the icon's texture at Awake, so trainer sprites assigned
        // later are drawn through that mask.
        imgTrainerIcon.material = new Material(Shader.Find("Custom/MaskedTexture"));
        imgTrainerIcon.material.SetTexture("_Mask", imgTrainerIcon.mainTexture); 
    }

    protected override void Start()
    {
        base.Start();

        // The arrows are hidden here only once, so changing FreeTranining after Start does not
        // show or hide them.
        rtLeft.gameObject.SetActive(!m_bFreeTrainingItem);
        rtRight.gameObject.SetActive(!m_bFreeTrainingItem);

        _refresh_info();
    }

    /// <summary>
    /// PageUnitList.obj must exist: it moves the current selection forward or back, and
    /// _refresh_info then reads the new Info.curSelViewUnitUID.
    /// </summary>
    public void ChangeUnit( bool bNext )
    {
        PageUnitList.obj.ChangeUnit(bNext, -1, -1);

        _refresh_info();
    }

    /// <summary>
    /// Each lookup depends on the one before it. If the unit, its dictionary entry, its training
    /// step data or its achievement data is missing, the page removes itself and returns before any
    /// UI is touched, with the fields assigned so far left in place.
    /// </summary>
    void _refresh_info()
    {
        unitInfo = Info.GetUnitInfo(Info.curSelViewUnitUID, false);
        if (unitInfo == null)
        {
            PageMgr.RemoveTop(this);
            return;
        }

        dictUnit = Info.Unit.Get(unitInfo.m_sUnitID);
        if (dictUnit == null)
        {
            PageMgr.RemoveTop(this);
            return;
        }

        jTraining = Info.Training.GetTrainingInfo(unitInfo.m_byTrainingStep);
        if (jTraining == null)
        {
            PageMgr.RemoveTop(this);
            return;
        }

        jAchEffInfo = Info.Training.GetTrainingAchEffInfo(unitInfo.m_sUnitID);
        if (jAchEffInfo == null)
        {
            PageMgr.RemoveTop(this);
            return;
        }

        alarmIconLvUpCenter.param = unitInfo.m_sUnitID;
        alarmIconLvUpCenter.CheckVisible();

        // Item counts must be refreshed first, because the center panel and the buttons read
        // cur_magic_stone and cur_free_item_cnt.
        _refresh_consume_item();
        _refresh_change_info();
        _refresh_center_info();
    }

    /// <summary>
    /// Scans every owned consume item and, when more than one entry matches the same type, keeps
    /// the last one. Items whose dictionary entry cannot be found are skipped.
    /// </summary>
    void _refresh_consume_item()
    {
        foreach (KeyValuePair<System.Int64, JClass.JConsumeItemInfo> element in Info.jAccountInfo.m_dictComsumeItem)
        {
            JDict.JDictConsumeItemInfo dico = new JDict.JDictConsumeItemInfo();
            if (!Info.ConsumeItem.GetValueByConsumeItemID(element.Value.m_sConsumeItemID, ref dico))
                continue;

            if (dico.m_byType == 4)
            {
                cur_magic_stone_id = element.Value.m_sConsumeItemID;
                cur_magic_stone = element.Value.m_nConsumeItemCnt;
            }
            else if (dico.m_byType == 20)
            {
                cur_free_item_id = element.Value.m_sConsumeItemID;
                cur_free_item_cnt = element.Value.m_nConsumeItemCnt;
            }
        }
    }

    void _refresh_change_info()
    {
        // The slot shows the selected unit with its button disabled.
        slotUnit.SetUnitUID(Info.curSelViewUnitUID);
        slotUnit.SetBtnEnable(false);
        slotUnit.Optimize();

        textUnitName.text = dictUnit.m_strName;

        textSpecialStatName.text = STR.Get("UI0859") + " : <color=#ffffff>" + Info.GetBaseStatName(
            (JDict.BaseStatType)dictUnit.m_bySpecialStat) + "</color>";

        textMaxStatVal.text = STR.Get("UI1248") + " : <color=#ffaa00>" + jTraining.m_sMaxStatVal + "</color>";

        // Passing the unit's own stat dictionary makes the after values equal the current values,
        // so every row shows "(+0)" in white unless it is at the step maximum, and bIncrease_Stat
        // ends false.
        _refresh_base_stat_info(unitInfo.m_dictTrainingStatVal);
    }

    /// <summary>
    /// Compares the unit's stored training stats with dictChangeStat and paints the change labels,
    /// then lays out the achievement benefits and dims those whose goals are not met by
    /// dictChangeStat.
    /// </summary>
    void _refresh_base_stat_info( Dictionary<JByte, JShort> dictChangeStat )
    {
        bIncrease_Stat = false;

        for (int i = 0; i < change_stat.Length; i++)
        {
            // Row i reads stat key i+1. A row missing from either dictionary is skipped and keeps
            // its previous text.
            JByte baseStatType = (JByte)(byte)(i + 1);

            JShort curVal;
            if (!unitInfo.m_dictTrainingStatVal.TryGetValue(baseStatType, out curVal))
                continue;
            JShort afterVal;
            if (!dictChangeStat.TryGetValue(baseStatType, out afterVal))
                continue;

            change_stat[i].text_cur_val.text = curVal.ToString();
            change_stat[i].text_after_val.text = afterVal.ToString();
            string strSign = "+";
            Color color = Color.white;

            // For example, current 40 and after 45 give upVal 5, shown as "(+5)" in light blue;
            // current 45 and after 40 give "(-5)" in red, where the empty sign lets the number's
            // own minus show.
            int upVal = (short)afterVal - (short)curVal;
            if (upVal > 0)
                color = new Color(0.0f, 0.75f, 1.0f);
            else if (upVal < 0)
            {
                strSign = string.Empty;
                color = Color.red;
            }

            if (upVal > 0)
                bIncrease_Stat = true;

            change_stat[i].text_up_val.color = color;
            // An after value equal to the step's maximum shows "(MAX)" in MAX_COLOR in place of
            // the difference, while the label color is still set by upVal.
            string strText = (JShort)jTraining.m_sMaxStatVal == afterVal ? "<color=#" + MAX_COLOR + ">(MAX)</color>" : "(" + strSign + upVal + ")";
            change_stat[i].text_up_val.text = strText;
        }

        // Only the first four achievement entries are shown. Benefit rows beyond the list count
        // keep their previous text.
        for (int i = 0; i < jAchEffInfo.m_listElt.Count; i++)
        {
            if (i >= benefit.Length)
                break;

            string baseStatName = Info.GetBaseStatName((JDict.BaseStatType)(byte)jAchEffInfo.m_listElt[i].m_byBaseStat);
            string goalVal = jAchEffInfo.m_listElt[i].m_sGoalVal.ToString();
            short abilityId = (short)jAchEffInfo.m_listElt[i].m_sEffectIdx;
            string achName = Info.GetAbilityName(abilityId) + " ";
            float fEffectVal = (float)jAchEffInfo.m_listElt[i].m_fEffectValue;
            // Ability ID 1 has its effect scaled by the unit's HP rate at its upgrade step.
            if (abilityId == 1)
                fEffectVal *= Info.Dict.GetUnitHPRate(dictUnit, unitInfo.m_byUpgStep);
            // Rounds up to one decimal: 12.34 becomes CeilToInt(123.4) = 124, then 12.4. A result
            // of zero leaves the value out of the name.
            fEffectVal = Mathf.CeilToInt(fEffectVal * 10.0f) / 10.0f;

            if (fEffectVal != 0.0f)
                achName = achName + fEffectVal.ToString() + " ";
            achName += STR.Get("UI0857");

            // Benefits start dimmed to 0.33 alpha and brighten to 0.875 once dictChangeStat holds
            // the goal stat at or above its goal value. The same alpha is applied to the text and
            // the icon.
            float fAlpha = 0.33f;

            JShort val;
            if (dictChangeStat.TryGetValue(jAchEffInfo.m_listElt[i].m_byBaseStat, out val) &&
                (short)val >= jAchEffInfo.m_listElt[i].m_sGoalVal)
                fAlpha = 0.875f;

            benefit[i].textDesc.text = achName + " " + STR.Get("UI1174", baseStatName, goalVal);

            Color col = benefit[i].textDesc.color;
            col.a = fAlpha;
            benefit[i].textDesc.color = col;
            benefit[i].imgIcon.color = col;
        }
    }

    /// <summary>
    /// Builds the level title and trainer icon from the step's monster, then fills the requirement
    /// lines and gauge for reaching the next step, and finally rebuilds the buttons.
    /// </summary>
    void _refresh_center_info()
    {
        string monName = string.Empty;

        JDict.DictUnitInfo dictMonster = Info.Unit.GetMonster(jTraining.m_sMonID);
        if (dictMonster != null)
        {
            monName = STR.Get(dictMonster.m_strName);
            imgTrainerIcon.sprite = ContainerSys.TexContainer.single.GetSprite(dictMonster.m_strIcon);
        }

        textLv.text = STR.Get("UI0110") + " <color=#ffaa00>" + unitInfo.m_byTrainingStep + "</color>";
        textLv.text += " " + STR.Get("UI1160");

        // At the last step the gauge is shown half filled and only the first requirement line
        // carries text.
        if (unitInfo.m_byTrainingStep == Info.Training.GetMaxStep())
        {
            imgGauge.fillAmount = 0.5f;

            for (int i = 0; i < textReqDesc.Length; i++)
            {
                switch (i)
                {
                    case 0:
                        textReqDesc[i].text = STR.Get("UI0127");
                        textReqDesc[i].color = new Color(textReqDesc[i].color.r, textReqDesc[i].color.g, textReqDesc[i].color.b, 1.0f);
                        break;
                    case 1:
                    case 2:
                        textReqDesc[i].text = string.Empty;
                        break;
                }
            }
        }
        else
        {
            // If the next step has no data, the requirement lines and gauge keep their previous
            // state.
            byte nextStep = unitInfo.m_byTrainingStep;
            nextStep += 1;
            JDict.JDictTrainingInfo nextTraining = Info.Training.GetTrainingInfo(nextStep);
            if (nextTraining != null)
            {
                for (int i = 0; i < textReqDesc.Length; i++)
                {
                    // A met requirement shows at full alpha and an unmet one at 0.6, keeping the
                    // label's RGB.
                    float alpha = 1.0f;
                    string strText = (i + 1).ToString() + ". ";
                    string str = string.Empty;

                    switch (i)
                    {
                        case 0:
                            alpha = Info.Unit.GetUnitLv((int)unitInfo.m_nUnitExp) >= nextTraining.m_byReqUnitLv ? 1.0f : 0.6f;
                            str = Info.Unit.GetUnitLv((int)unitInfo.m_nUnitExp) + " / ";
                            str += nextTraining.m_byReqUnitLv;
                            strText += STR.Get("UI1181", str);
                            break;
                        case 1:
                            alpha = cur_magic_stone >= nextTraining.m_sReqItemCnt ? 1.0f : 0.6f;
                            str = cur_magic_stone + " / ";
                            str += nextTraining.m_sReqItemCnt;
                            strText = strText + STR.Get("UI1173") + ": " + str;
                            break;
                        case 2:
                            {
                                // The highest trained stat is compared with the current step's
                                // maximum, which matches the check in LvUpTrainingCenter. Starting
                                // at 0 means negative values never count.
                                short maxVal = 0;
                                foreach (KeyValuePair<JByte, JShort> element in unitInfo.m_dictTrainingStatVal)
                                {
                                    if ((short)element.Value > maxVal)
                                        maxVal = (short)element.Value;
                                }
                                alpha = maxVal >= jTraining.m_sMaxStatVal ? 1.0f : 0.6f;
                                str = maxVal + " / ";
                                str += jTraining.m_sMaxStatVal;
                                strText += STR.Get("UI1182", str);
                                break;
                            }
                    }

                    textReqDesc[i].text = strText;
                    textReqDesc[i].color = new Color(textReqDesc[i].color.r, textReqDesc[i].color.g, textReqDesc[i].color.b, alpha);
                }

                // The item ratio is capped at 1 and then halved, so the gauge never passes 0.5;
                // for example, 3 of 10 items gives 0.3 and a fill of 0.15.
                float fGauge = Mathf.Min((float)cur_magic_stone / (float)nextTraining.m_sReqItemCnt, 1.0f);
                imgGauge.fillAmount = Mathf.Min(0.5f, fGauge * 0.5f);
            }
        }

        if (monName.Length > 0)
            textLv.text = textLv.text + " - " + monName;

        _refresh_btn_info();
    }

    /// <summary>
    /// For each training type 1..4, enables the button when the type is within the step's maximum
    /// type and the unit meets the step's level requirement; otherwise it attaches a tooltip naming
    /// the first unmet rule. It then picks the price to show and rebinds the click handler.
    /// </summary>
    void _refresh_btn_info()
    {
        for (int i = 0; i < btnTrainig.Length; i++)
        {
            JDict.JDictTrainingTypeInfo jTypeInfo = Info.Training.GetTrainingTypeInfo((byte)(i + 1));
            if (jTypeInfo == null)
                continue;


            bool bMaxType = jTypeInfo.m_byType <= jTraining.m_MaxType;
            bool bReqLevel = jTraining.m_byReqUnitLv <= Info.Unit.GetUnitLv((int)unitInfo.m_nUnitExp);
            bool bMaxLimitType = bMaxType && bReqLevel;

            btnTrainig[i].SetEnable(bMaxLimitType);
            if (bMaxLimitType)
            {
                TooltipCreator tc = btnTrainig[i].btn.GetComponent<TooltipCreator>();
                if (tc != null)
                    tc.enabled = false;
            }
            else
            {
                string strTooltip = string.Empty;
                if (!bMaxType) // 필요 단계가 안됨
                    strTooltip = STR.Get("UI1175", Info.Training.GetReqStep(jTypeInfo.m_byType).ToString());
                else if (!bReqLevel) // 레벨이 부족
                    strTooltip = STR.Get("UI0403", jTraining.m_byReqUnitLv.ToString());

                TooltipCreator.Add(btnTrainig[i].text_name.text, strTooltip, btnTrainig[i].btn.transform );
                TooltipCreator tc = btnTrainig[i].btn.GetComponent<TooltipCreator>();
                if (tc != null)
                    tc.enabled = true;

            }

            string strType = Info.GetTrainingTypeName((JDict.ETrainingType)jTypeInfo.m_byType);
            int nCurMoney = 0;
            string strMoneyColor = string.Empty;

            int nReqGold = 0;
            int nReqCubic = 0;
            int nReqItemCnt = 0;
            // Cost depends on both the current step and the training type; it fills gold, cubic
            // and item count through ref.
            Info.Training.GetTrainingCost(jTraining.m_byStep, jTypeInfo.m_byType, ref nReqGold, ref nReqCubic, ref nReqItemCnt);

            // The type 20 item is offered only when the account is not in free training mode, at
            // least one is owned, and the button is enabled.
            bool isFreeMode_Item = !Info.jAccountInfo.m_bFreeTraning && cur_free_item_cnt > 0 && bMaxLimitType;
            
            // In item mode the label shows the owned item count; in the gold and cubic branches it
            // shows the required amount. If every branch is skipped, the amount stays 0 and the
            // icon is left unchanged.
            if (isFreeMode_Item)
            {
                strMoneyColor = "<color=#ffffff>";
                nCurMoney = cur_free_item_cnt;
                btnTrainig[i].img.sprite = ContainerSys.TexContainer.single.GetSprite(
                    MoneyInfo.GetIconName(JClass.EMoneyType.eConsumeItem, cur_free_item_id));
            }
            else if (nReqGold > 0)
            {
                strMoneyColor = "<color=#ffd800>";
                nCurMoney = nReqGold;
                btnTrainig[i].img.sprite = ContainerSys.TexContainer.single.GetSprite(
                    MoneyInfo.GetIconName(JClass.EMoneyType.eGold));
            }
            else if (nReqCubic > 0)
            {
                strMoneyColor = "<color=#f58bff>";
                nCurMoney = nReqCubic;
                btnTrainig[i].img.sprite = ContainerSys.TexContainer.single.GetSprite(
                    MoneyInfo.GetIconName(JClass.EMoneyType.eCubic));
            }

            btnTrainig[i].text_name.text = strType;

            string strMoney = nCurMoney.ToString();
            // Colored markup is applied only to enabled buttons, and item mode prefixes the count
            // with "X"; a disabled button shows the plain number.
            if (strMoneyColor.Length > 0 && bMaxLimitType && !isFreeMode_Item)
                strMoney = strMoneyColor + nCurMoney + "</color>";
            else if (strMoneyColor.Length > 0 && bMaxLimitType && isFreeMode_Item)
                strMoney = strMoneyColor + "X" + nCurMoney + "</color>";

            btnTrainig[i].text_need.SetText(strMoney);
            btnTrainig[i].text_need_mat.text = nReqItemCnt.ToString();

            btnTrainig[i].imgMat.sprite = ContainerSys.TexContainer.single.GetSprite(
                MoneyInfo.GetIconName(JClass.EMoneyType.eConsumeItem, cur_magic_stone_id));

            RectTransform rtText = (RectTransform)btnTrainig[i].text_need.transform;
            // The price text moves right to 70 to make room when the material count is visible,
            // and sits at 20 otherwise.
            rtText.anchoredPosition = new Vector2(nReqItemCnt > 0 && !isFreeMode_Item ? 70.0f : 20.0f, rtText.anchoredPosition.y);

            // In account free training mode, enabled buttons hide their prices and show the free
            // label, unless item mode applies.
            btnTrainig[i].text_need.gameObject.SetActive(!Info.jAccountInfo.m_bFreeTraning || isFreeMode_Item || !bMaxLimitType);
            btnTrainig[i].text_need_mat.gameObject.SetActive(nReqItemCnt > 0 && (!Info.jAccountInfo.m_bFreeTraning || !bMaxLimitType) && !isFreeMode_Item);

            btnTrainig[i].obj_text_free.SetActive(Info.jAccountInfo.m_bFreeTraning && bMaxLimitType);
            btnTrainig[i].obj_alarm_icon.SetActive(bMaxLimitType);

            // Listeners are cleared first because this runs on every refresh, and each AddListener
            // would otherwise stack another handler. jTypeInfo is declared inside the loop, so
            // each closure keeps its own type.
            btnTrainig[i].btn.onClick.RemoveAllListeners();
            btnTrainig[i].btn.onClick.AddListener(() =>
            {
                StartTraining(jTypeInfo.m_byType);
            });
            
        }
    }

    /// <summary>
    /// Shows a finished training result: item counts, stat rows from dictChangeStat, and the center
    /// panel are refreshed, then the after values are animated.
    /// </summary>
    public void FinishTrainingInfo(Dictionary<JByte, JShort> dictChangeStat)
    {
        _refresh_consume_item();
        _refresh_base_stat_info(dictChangeStat);
        _refresh_center_info();

        List<short> listStat = new List<short>();
        // Row i of the animation receives the i-th value in dictChangeStat's enumeration order, so
        // the dictionary needs at least three entries.
        foreach (KeyValuePair<JByte, JShort> element in dictChangeStat)
        {
            listStat.Add((short)element.Value);
        }

        StartCoroutine(_start_ani_change_stat(listStat));
    }

    /// <summary>
    /// Hides the change labels and shows a cycling number in each after value until its delay (0.4,
    /// 0.6 or 0.8 s of real time) passes. At that point the row's final value and label appear and
    /// "flash" plays once, guarded by the label's active state.
    /// </summary>
    IEnumerator _start_ani_change_stat(List<short> listStat)
    {
        for (int i = 0; i < change_stat.Length; i++)
        {
            change_stat[i].text_up_val.gameObject.SetActive(false);
        }

        // Real time and unscaled delta are used so the animation runs the same when the time scale
        // changes.
        float timeToSoundGap = Time.unscaledDeltaTime;
        float timeToStart = Time.realtimeSinceStartup;
        int[] start_num = new int[3] { 3, 5, 7 };
        float[] delay = new float[3] { 0.4f, 0.6f, 0.8f };
        while (true)
        {
            for (int i = 0; i < change_stat.Length; i++)
            {
                if (Time.realtimeSinceStartup - timeToStart > delay[i] )
                {
                    if (!change_stat[i].text_up_val.gameObject.activeSelf)
                    {
                        change_stat[i].text_after_val.text = listStat[i].ToString();
                        change_stat[i].text_up_val.gameObject.SetActive(true);
                        ContainerSys.SoundContainer.single.Play("flash", 1.8f, false);
                    }
                }
                else
                {
                    // Row 0 starts at 3, shown as 1, and steps through 4..19, shown as 2..9; it
                    // then resets to 0, shown as 0, so each row keeps cycling digits 0..9.
                    if (change_stat[i].text_after_val.text != Mathf.FloorToInt(start_num[i] * 0.5f).ToString())
                        change_stat[i].text_after_val.text = Mathf.FloorToInt(start_num[i] * 0.5f).ToString();
                    start_num[i]++;
                    if (start_num[i] == 20)
                        start_num[i] = 0;
                }
            }
            
            // The check comes after the row loop, so the last row is revealed in the same pass
            // before the loop ends.
            if (Time.realtimeSinceStartup - timeToStart > delay[2])
                break;
            // "countfast" plays when at least 15 ms have accumulated, at most once per frame, with
            // the surplus carried into the next frame.
            timeToSoundGap += Time.unscaledDeltaTime;
            if (timeToSoundGap >= 0.015f)
            {
                ContainerSys.SoundContainer.single.Play("countfast", 1.2f, false);
                timeToSoundGap -= 0.015f;
            }

            yield return null;
        }
    }

    public void FinishLvUpCenterInfo()
    {
        _refresh_info();
    }

    public void FinishSaveChangeInfo(Dictionary<JByte, JShort> dictStat, bool show_eff = true)
    {
        // The upgrade effect is optional, and the unit info page, if open, is refreshed as well.
        if(show_eff) slotUnit.AddEffect("UpgradeIcon", "Upgrade");
        _refresh_consume_item();
        _refresh_base_stat_info(dictStat);
        _refresh_center_info();

        // 유닛정보에서 표시되는 훈련정보 갱신
        if (PageUnitInfo.obj)
            PageUnitInfo.obj.RefreshUnitInfo(true, false, false);
    }

    /// <summary>
    /// Checks, in order, the maximum step, next step data, unit level, item count, and that at
    /// least one trained stat has reached the current step's maximum. Each failure shows its
    /// message and stops; otherwise a confirmation box is opened with the
    /// "level_up_training_center" command.
    /// </summary>
    public void LvUpTrainingCenter()
    {
        if (unitInfo.m_byTrainingStep == Info.Training.GetMaxStep())
        {
            PageMgr.AddSystemMessage("UI0127");
            return;
        }

        byte nextStep = unitInfo.m_byTrainingStep;
        nextStep += 1;

        JDict.JDictTrainingInfo nextTraining = Info.Training.GetTrainingInfo(nextStep);
        if (nextTraining == null)
            return;
        if (nextTraining.m_byReqUnitLv > Info.Unit.GetUnitLv((int)unitInfo.m_nUnitExp))
        {
            PageMgr.AddSystemMessage("UI0403", nextTraining.m_byReqUnitLv.ToString());
            return;
        }

        if (nextTraining.m_sReqItemCnt > cur_magic_stone)
        {
            PageMgr.AddSystemMessage("UI1171");
            return;
        }

        bool bMaxLimit = false;
        foreach (KeyValuePair<JByte, JShort> element in unitInfo.m_dictTrainingStatVal)
        {
            if (jTraining.m_sMaxStatVal > (short)element.Value)
                continue;

            bMaxLimit = true;
            break;
        }

        if (!bMaxLimit )
        {
            PageMgr.AddSystemMessage("UI1220", jTraining.m_sMaxStatVal.ToString());
            return;
        }

        PageMsgBox page = PageMgr.AddMsgBox();
        page.SetTitle("UI0116");
        page.SetText(STR.Get("UI1170", nextTraining.m_sReqItemCnt.ToString()));
        page.SetBtnYes("UI0004", "level_up_training_center");
        page.SetBtnNo("UI0005");
    }

    /// <summary>
    /// Closes the top page before sending the step-up request for the selected unit.
    /// </summary>
    public void FinishLvUpCenter()
    {
        PageMgr.RemoveTop();
        FenviDex.JNetClient.Obj.TrainingStepUp_REQ(Info.curSelViewUnitUID);
    }

    public void AutoTraining()
    {
        if (jTraining.m_byReqUnitLv > Info.Unit.GetUnitLv((int)unitInfo.m_nUnitExp))
        {
            PageMgr.AddSystemMessage("UI0403", jTraining.m_byReqUnitLv.ToString());
            return;
        }

        PageMgr.Add("PopupAutoTraining");
    }

    /// <summary>
    /// Only the step's level requirement is checked before the free paths. In account free training
    /// mode or with type 20 items owned, a confirmation opens without any cost check. Otherwise
    /// gold and item count are checked here, and cubic is checked later in FinishStartTraining.
    /// </summary>
    public void StartTraining( byte byType )
    {
        if (jTraining.m_byReqUnitLv > Info.Unit.GetUnitLv((int)unitInfo.m_nUnitExp))
        {
            PageMgr.AddSystemMessage("UI0403", jTraining.m_byReqUnitLv.ToString());
            return;
        }
        
        if (Info.jAccountInfo.m_bFreeTraning)
        {
            PageMsgBox page = PageMgr.AddMsgBox();
            page.SetTitle("UI0116");
            page.SetText("UI1558");
            page.SetBtnYes("UI0004", "start_training," + byType.ToString());
            page.SetBtnNo("UI0005");
            return;
        }
        if( cur_free_item_cnt > 0)
        {
            PageMsgBox page = PageMgr.AddMsgBox();
            page.SetTitle("UI0116");
            page.SetText("UI2176");
            page.SetBtnYes("UI0004", "start_training," + byType.ToString());
            page.SetBtnNo("UI0005");
            return;
        }



        JDict.JDictTrainingTypeInfo jTypeInfo = Info.Training.GetTrainingTypeInfo(byType);
        if (jTypeInfo == null)
            return;

        int nReqGold = 0;
        int nReqCubic = 0;
        int nReqItemCnt = 0;
        Info.Training.GetTrainingCost(jTraining.m_byStep, jTypeInfo.m_byType, ref nReqGold, ref nReqCubic, ref nReqItemCnt);

        if (nReqGold > Info.jAccountInfo.m_nGold)
        {
            PageMgr.AddSystemMessage("UI0046");
            return;
        }

        if (nReqItemCnt > cur_magic_stone)
        {
            PageMgr.AddSystemMessage("UI1171");
            return;
        }

        if (jTypeInfo.m_byType == 1) // 단련이면 물어보지 않음
        {
            FinishStartTraining(byType);
        }
        else
        {
            // The cost summary is filled into the UI1172 text, with "1" as its second argument.
            string strCost = GetCostDesc(nReqGold, nReqCubic, nReqItemCnt);

            PageMsgBox page = PageMgr.AddMsgBox();
            page.SetTitle("UI0116");
            page.SetText(STR.Get("UI1172", strCost, "1"));
            page.SetBtnYes("UI0004", "start_training," + byType.ToString());
            page.SetBtnNo("UI0005");

        }
    }

    /// <summary>
    /// Joins the non-zero costs with ", " in gold, cubic, item order; for example, gold 100, cubic
    /// 0 and 2 items give "&lt;UI0101&gt; 100, &lt;UI1173&gt; 2". All zero gives an empty string.
    /// </summary>
    public static string GetCostDesc(int nReqGold, int nReqCubic, int nReqItemCnt)
    {
        string strCost = string.Empty;
        if (nReqGold > 0)
        {
            strCost = STR.Get("UI0101") + " " + nReqGold;
        }

        if (nReqCubic > 0)
        {
            if (strCost.Length > 0)
                strCost += ", ";

            strCost = strCost + STR.Get("UI0369") + " " + nReqCubic;
        }

        if (nReqItemCnt > 0)
        {
            if (strCost.Length > 0)
                strCost += ", ";

            strCost = strCost + STR.Get("UI1173") + " " + nReqItemCnt;
        }

        return strCost;
    }

    /// <summary>
    /// Outside account free training mode, insufficient cubic stops the request unless a type 20
    /// item is owned. Any open message box is closed before the training request is sent.
    /// </summary>
    public void FinishStartTraining(byte byType)
    {
        if (!Info.jAccountInfo.m_bFreeTraning)
        {
            JDict.JDictTrainingTypeInfo jTypeInfo = Info.Training.GetTrainingTypeInfo(byType);
            if (jTypeInfo == null)
                return;

            int nReqGold = 0;
            int nReqCubic = 0;
            int nReqItemCnt = 0;
            Info.Training.GetTrainingCost(jTraining.m_byStep, jTypeInfo.m_byType, ref nReqGold, ref nReqCubic, ref nReqItemCnt);

            if (nReqCubic > Info.jAccountInfo.m_nCubic && cur_free_item_cnt <= 0) 
            {
                PageMgr.AddNotEnoughCubic();
                return;
            }
        }

        if (PageMsgBox.obj)
            PageMgr.RemoveTop(PageMsgBox.obj);
        FenviDex.JNetClient.Obj.Training_REQ(Info.curSelViewUnitUID, byType);
    }

    /// <summary>
    /// Saving is offered only when the last stat comparison showed at least one increase.
    /// </summary>
    public void Save()
    {
        if (!bIncrease_Stat)
        {
            PageMgr.AddSystemMessage("UI1178");
            return;
        }

        PageMsgBox page = PageMgr.AddMsgBox();
        page.SetTitle("UI0116");
        page.SetText(STR.Get("UI1176"));
        page.SetBtnYes("UI0004", "save_training");
        page.SetBtnNo("UI0005");
    }

    public void FinishSave()
    {
        PageMgr.RemoveTop();
        FenviDex.JNetClient.Obj.TraingingSave_REQ(Info.curSelViewUnitUID);
    }

    public void CallHelpPopup()
    {
        PageMgr.AddHelp(JDict.EHelpType.eTraining);
    }
    /// <summary>
    /// Phase advances 1.5 per second and wraps at 2, one full period of sin(πx), so the arrows
    /// swing 10 units outward and back about every 1.33 seconds, in opposite directions.
    /// </summary>
    public override void UpdateFocus()
    {
        if (!m_bFreeTrainingItem)
        {
            rateArrowMove += Time.unscaledDeltaTime * 1.5f;
            if (rateArrowMove > 2.0f)
                rateArrowMove -= 2.0f;
            float dist = Mathf.Sin(rateArrowMove * Mathf.PI) * 10.0f;

            rtLeft.anchoredPosition = new Vector2(posLeft - dist, rtLeft.anchoredPosition.y);
            rtRight.anchoredPosition = new Vector2(posRight + dist, rtRight.anchoredPosition.y);
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// These read cur_magic_stone and jTraining, which are set by the refresh methods; the
    /// jTraining getters need a successful _refresh_info first.
    /// </summary>
    public int GetCurMagicStone() { return cur_magic_stone; }
    public short GetMagicStoneID() { return cur_magic_stone_id; }
    public byte GetCurStep() { return jTraining.m_byStep; }
    public byte GetMaxType() { return jTraining.m_MaxType; }
    public short GetMaxStatVal() { return jTraining.m_sMaxStatVal; }
}
