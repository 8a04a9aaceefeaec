/*
 * Fills one shared tooltip panel with a name, a level, a description and an optional countdown for
 * many kinds of game objects, then sizes and places it. Each public ShowTooltip overload first
 * calls the parameterless ShowTooltip. That call clears the description, hides the countdown, and
 * restores the name style, endTime and countdown title, so nothing carries over from the previous
 * target. The overload then writes rich-text strings from the game's lookup tables and ends with
 * SetPosition, which measures the text to size the frame before the base class places it. Update
 * ticks the countdown while endTime is not -1.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

using JClass;
using JDict;

public class Tooltip : TooltipBase
{
    Text m_textDesc;
    Text  m_textRemain;

    /// <summary>
    /// Absolute expiry moment on the Time.timeSinceLevelLoad clock; -1 means no countdown.
    /// SetPosition reserves 50 extra units of height whenever this is not -1, so overloads set it
    /// before they call SetPosition.
    /// </summary>
    float endTime = -1f;
    /// <summary>
    /// Name text style captured in Awake; the effect overload overwrites the name's size and
    /// colour, and ShowTooltip puts these back.
    /// </summary>
    int originalFontSize;
    Color originalColor;
    /// <summary>
    /// String key for the countdown line; the currency overload changes it and ShowTooltip() puts
    /// it back.
    /// </summary>
    string remainTimeTitle = "UI0445";

    /// <summary>
    /// Most users listed in the Heltant area tooltip before the rest are summarized as a count.
    /// </summary>
    const int SHOW_COUNT    = 12;
    /// <summary>
    /// Used as a factor of 10 to round values to one decimal place, as in CeilToInt(v * GAP) / GAP.
    /// </summary>
    const float GAP         = 10f;
    const float MIN_ELT_SIZE= 140f;
        
    protected override void Awake() {
        
        base.Awake();

        m_textDesc = Any.CHILD<UnityEngine.UI.Text>(this.transform, "Frame/Desc");
        m_textRemain = Any.CHILD<UnityEngine.UI.Text>(this.transform, "Frame/Remain");
        originalFontSize = m_textName.fontSize;
        originalColor    = m_textName.color;
    }

    /// <summary>
    /// Every public overload calls this reset first; Update's countdown and the extra height in
    /// SetPosition both depend on endTime being back at -1 here.
    /// </summary>
    protected override void ShowTooltip() {
        base.ShowTooltip();

        m_textDesc.text = string.Empty;
        m_textRemain.gameObject.SetActive(false);
        m_textName.fontSize = this.originalFontSize;
        m_textName.color    = this.originalColor;
        this.endTime        = -1f;
        this.remainTimeTitle = "UI0445";
    }
	
    protected override void SetPosition(Transform tran, AttachDir dir, bool showArrow = false, float maxSize = 620)
    {
        // Width is the larger of the description width, capped at maxSize, and the name plus level
        // width, each padded by 50. Example: a 300-wide description gives 350; a 200-wide name and
        // 80-wide level give 250 + 130 = 380, so the frame is 380 wide.
        float desiredWidth = Mathf.Min(maxSize, m_textDesc.preferredWidth + 50f);

        float nameWidth    = m_textName.preferredWidth + 50f;
        if (m_textLevel.preferredWidth > 0)
            nameWidth      += m_textLevel.preferredWidth + 50f;

        desiredWidth       = Mathf.Max(desiredWidth, nameWidth);

        m_rtFrame.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, desiredWidth);
        m_objLine.SetActive(m_textDesc.preferredWidth > 0);

        // Height is the description height plus 112, or the name height plus 50 when the
        // description is empty; an active countdown adds a 50-unit row. Example: a 200-tall
        // description with a countdown gives 312 + 50 = 362.
        float desiredHeight = (float)(m_textDesc.preferredHeight + 112);
        if (0 == m_textDesc.preferredWidth)
            desiredHeight   = (float)(m_textName.preferredHeight + 50);

        if (-1 != endTime)
            desiredHeight   += 50f;

        m_rtFrame.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, desiredHeight);
        base.SetPosition(tran, dir, showArrow, maxSize);
    }

    void Update() {
        // A missing owner deactivates the panel, but the rest of this frame's update still runs.
        if(null == owner)
            gameObject.SetActive(false);

        if (-1 != endTime) {
            // In a LabyrinthField world the countdown stays hidden and endTime is never cleared,
            // so no refresh is triggered there.
            if ((World.single == null) ||
                (World.single.m_eWorldType != World.Type.LabyrinthField))
            {
                if (false == m_textRemain.gameObject.activeSelf)
                    m_textRemain.gameObject.SetActive(true);

                // Clamping at zero makes the exact 0 check below reachable, and CeilToInt shows
                // 0.2 seconds left as 1. On expiry endTime returns to -1 and creator is asked to
                // refresh the tooltip.
                float fSec = Mathf.Max(0f, endTime - Time.timeSinceLevelLoad);
                this.m_textRemain.text = STR.Get(remainTimeTitle, Info.TimeToString(Mathf.CeilToInt(fSec), 2, true));

                if (fSec == 0f) {
                    this.endTime = -1f;

                    this.creator.RefreshTooltip();
                }
            }
        }
    }

    /// <summary>
    /// The name gets ' x amount' only for a positive amount, and the level line appears only for a
    /// nonzero level. The description is appended in a coloured span after the reset has cleared
    /// it.
    /// </summary>
    public void ShowTooltip(DynamicSlot slot, bool anotherInfo = false) {
        ShowTooltip();

        int  amount       = slot.GetAmount();
        m_textName.text   = slot.GetItemName() + (amount > 0 ? " x " + amount : string.Empty);

        int level = slot.GetLevel();
        if(0 != level)
            this.m_textLevel.text = STR.Get("UI0135", level.ToString());

        string descStr    = slot.GetItemDesc(true, anotherInfo);
        if (!string.IsNullOrEmpty(descStr)) {
            m_textDesc.text += "<color=#eeddaa>" + descStr + "</color>";
        }

        SetPosition(slot.transform, AttachDir.Up);
    }


    #region ShowTooltip(SkillElt elt)
    public void ShowTooltip(SkillElt elt) {
        // Resolves the element's skill ID through Info.Skill and anchors the tooltip to the
        // element.
        this.ShowTooltip(Info.Skill.Get(elt.GetSkillID()), elt.transform);
    }


    /// <summary>
    /// Level and grade come from the unit currently selected for viewing. With no such unit both
    /// stay 1, and the dictionary unit falls back to curSelOnlyViewUnitID. simpleSkill forces both
    /// back to 1 regardless.
    /// </summary>
    public void ShowTooltip(DictSkillInfo info, Transform tran, bool simpleSkill = false) {
        ShowTooltip();

        byte level = 1;
        JUnitInfo unitInfo = Info.GetUnitInfo(Info.curSelViewUnitUID, false);
        // Mathf.Max lifts a level of 0 to 1 before the byte cast.
        if(null != unitInfo)
            level = (byte)Mathf.Max(1, (int)Info.GetSkillLevel(unitInfo, (short)info.m_sID));

        byte grade = 1;
        if (null != unitInfo) {
            JDictUnitGrade gradeInfo = Info.Unit.GetUnitGrade((byte)unitInfo.m_byUnitGrade);
            grade = (byte)gradeInfo.m_byGrade;
        }
        
        DictUnitInfo unitDictInfo = null;
        if (null != unitInfo)
            unitDictInfo = Info.Unit.Get((short)unitInfo.m_sUnitID);
        else
            unitDictInfo = Info.Unit.Get(Info.curSelOnlyViewUnitID);

        if (simpleSkill)
        {
            level = 1;
            grade = 1;
        }

        m_textName.text   = info.m_strName;
        m_textLevel.text  = STR.Get("UI0135", level.ToString()); //레벨
        
        string descStr = string.Empty;
        // Active skills show their attribute and range string and Buff skills a fixed label; both
        // then list the cooldown and, only when positive, the energy cost. Tag and Passive skills
        // get one label line, and other types get none.
        switch (info.m_eType) {
            case SkillType.Active:
            case SkillType.Buff:
                string displayRange = info.m_eType == SkillType.Active ? Info.GetSkillAttrStr(info.m_eAttrType, info.m_eRangeType) : STR.Get("UI0710");
                descStr             += displayRange + "\n";
                
                descStr             += STR.Get("UI0449", info.m_fCooltime.ToString()) + "\n";
                float fTurnCost = Info.Dict.GetSkillEnergy(info);
                if (fTurnCost > 0)
                    descStr         += STR.Get("UI0971", fTurnCost.ToString()) + "\n";
                break;
            case SkillType.Tag:
                descStr             = STR.Get("UI0712") + "\n";
                break;
            case SkillType.Passive:
                descStr             = STR.Get("UI0713") + "\n";
                break;
            default:
                descStr             = string.Empty;
                break;
        }

        descStr                     = descStr + "<color=#eeddaa>" + info.m_strDesc + "</color>";
        // The action text uses the level and grade settled above, so simpleSkill shows level 1,
        // grade 1 values.
        descStr                     = descStr + "<color=#aaccff>" + Info.GetSkillActionStr(info, level, grade) + "</color>";
        
        if (unitDictInfo.m_bImmuneUnit && info.m_eType == SkillType.Passive)
            descStr                += " <color=#aaccff>" + STR.Get("UI1113") + "</color>";

        m_textDesc.text             = descStr;

        SetPosition(tran, AttachDir.Left, true);
    }
    #endregion

    #region ShowTooltip(AccountSkillElt elt)
    public void ShowTooltip(AccountSkillElt elt) {
        ShowTooltip();

        short        skillId        = elt.GetSkillID();
        DictAccountSkillInfo info   = Info.Skill.GetAccountSkill(skillId);
        // The level comes from the account rather than from a unit, and the effect text is built
        // at grade 1.
        byte level                  = Info.jAccountInfo.GetAccountSkillLevel(skillId);

        m_textName.text             = info.m_strName;
        m_textLevel.text            = STR.Get("UI0135", level.ToString()); //레벨

        string descStr              = "<color=#eeddaa>" + info.m_strDesc + "</color>";
        JDictMagicEffectInfo eff    = Info.MagicEff.GetEffect((short)info.m_sEffectID);
        descStr                    += "\n<color=#aaccff>" + Info.GetMagicEffDesc(SkillType.Buff, eff, level, 1, true, false) + "</color>";

        m_textDesc.text             = descStr;

        SetPosition(elt.transform, AttachDir.Left, true);
    }
    #endregion

    #region ShowTooltip(MagicEffectElt elt)
    public void ShowTooltip(MagicEffectElt elt, float fValRatio = 1f) {
        ShowTooltip();

        // Negative IDs select special effects. -97 shows its header, or a grey fallback when the
        // header is empty. -96 to -94 keep the name and put a passive-style description in the
        // body. -93 looks up today's buff for the current dungeon type. Any other ID puts the
        // whole effect description, scaled by fValRatio, into the name line.
        switch ((short)elt.info.m_sID)
        {
            case -97:       // 선물 버프
                if (string.IsNullOrEmpty(elt.info.m_strDescHeader))
                    m_textName.text = "<color=#999999>" + STR.Get("UI0237") + "</color>";
                else
                    m_textName.text = "<color=#aaccff>" + elt.info.m_strDescHeader + "</color>";
                break;

             case -96: //특성 버프
             case -95: //특성 장비 버프
             case -94: // 관계값 버프
                //이경우는 통상적인 설명이 아닌 전용 설명 처리
                m_textName.text = elt.info.m_strName;
                m_textDesc.text = "<color=#aaccff>" + Info.GetMagicEffDesc(SkillType.Passive, elt.info, elt.level, elt.grade, true, true) + "</color>";
                break;
            
            case -93: //오늘의 명령 버프 
                //타이틀 이름은 오늘의 명령으로
                m_textName.text = "<color=#ffdfa6>" + elt.info.m_strName + "</color>";
                JDictTodayHeroBuff todayHeroBuff = Info.TodayHeroBuff.GetTodayHeroBuffByDunType(World.single.CurrentDunType);
                JDictMagicEffectInfo todayHeroBuffInfo = Info.MagicEff.GetEffect(todayHeroBuff.m_sBuffID);
                m_textDesc.text = "<color=#aaccff>" + Info.GetMagicEffDesc(SkillType.Buff, todayHeroBuffInfo, elt.level, elt.grade, false, false) + "</color>";
                break;

            default:
                m_textName.text = "<color=#aaccff>" + Info.GetMagicEffDesc(SkillType.Buff, elt.info, elt.level, elt.grade, true, false, fValRatio) + "</color>";
                break;
        }

        // For every ID except -96, -95 and -94, the name line takes the description's size and
        // colour so it reads as body text; the next reset in ShowTooltip undoes this.
        if (-95 != elt.info.m_sID && -94 != elt.info.m_sID && -96 != elt.info.m_sID) {
            m_textName.fontSize = this.m_textDesc.fontSize;
            m_textName.color    = this.m_textDesc.color;
        }
    
        // Setting endTime before SetPosition reserves the countdown row and lets Update start
        // ticking.
        if (0f < elt.GetRemainSec())
            this.endTime = Time.timeSinceLevelLoad + elt.GetRemainSec();

        // A target whose viewport y is below 0.75 gets the tooltip above it, while a higher one,
        // for example at y 0.9, gets it below. With no UI camera the tooltip opens below.
        var showDir = AttachDir.Down;
        Camera cam = PageMgr.GetUICam();
        if(null != cam) {
            var viewPt = cam.WorldToViewportPoint(elt.transform.position);
            if(viewPt.y < 0.75f) showDir = AttachDir.Up;
        }

        SetPosition(elt.transform, showDir);
    }
    #endregion

    #region ShowTooltip(ChapterRewardElt) --- 챕터 보상
    public void ShowTooltip(ChapterRewardElt elt, Transform tran)
    {
        ShowTooltip();

        m_textName.text = STR.Get("UI0545", elt.nNeedCount.ToString());

        // A collected reward opens a grey colour tag here and closes it after the item line, so
        // the whole body is greyed. Otherwise the body shows the current stars over the required
        // count.
        if (elt.isAlreadyGet) {
            m_textDesc.text = "<color=#999999>";
            m_textDesc.text += STR.Get("UI0901");
            m_textName.text = "<color=#999999>" + m_textName.text + "</color>";
        } else {
            m_textDesc.text = STR.Get("UI0900") + " : " + PageSelectZone.curChapterStar + "/" + elt.nNeedCount;
        }

        int amount  = elt.slotForTooltip.GetAmount();
        m_textDesc.text += "\n" + elt.slotForTooltip.GetItemName() + (amount > 0 ? " x " + amount : string.Empty);
        
        if (elt.isAlreadyGet)
        {
            m_textDesc.text += "</color>";
        }

        SetPosition(tran, AttachDir.Up);
    }
    #endregion

    #region ShowTooltip(JMoney)
    public void ShowTooltip(EMoneyType moneyType, Transform tran) {
        ShowTooltip();

        this.m_textName.text = MoneyInfo.GetTypeName(moneyType);

        // Only eGogi adds details; other currency types show just their name.
        switch(moneyType) {
            case EMoneyType.eGogi:
                byte buyCnt             = Info.jAccountInfo.m_byBuyGogiCnt;
                byte maxBuyCnt          = Info.GetVIPCount(ERefreshBuyType.eBuyGogiCnt);
                short maxGogi           = Info.maxGogi;

                m_textDesc.text         += STR.Get("UI1037", Info.jAccountInfo.m_sGogi.ToString(), maxGogi.ToString()) + "\n";
                m_textDesc.text         += STR.Get("UI1031", buyCnt.ToString(), maxBuyCnt.ToString()) + "\n";
                m_textDesc.text         += STR.Get("UI1032", Info.Statics.m_sGogiRecTime.ToString() + STR.Get("UI0173")) + "\n";

                m_textDesc.text         += "<color=#eeddaa>" + STR.Get("UI1033") + "</color>";

                // Below the cap, a countdown of RemainTime's eLoop_Gogi time is shown under title
                // UI1034; the next reset puts the title back.
                if(Info.jAccountInfo.m_sGogi < maxGogi) {
                    endTime = Time.timeSinceLevelLoad + RemainTime.Get(RemainTime.EType.eLoop_Gogi);
                    remainTimeTitle = "UI1034";
                }
                break;
        }

        SetPosition(tran, AttachDir.Down);
    }
    #endregion

    #region ShowTooltip(JEventBaseInfo eventInfo, Transform tran) --- 이벤트 보상
    public void ShowTooltip(JClass.JEventBaseInfo eventInfo, Transform tran)
    {
        ShowTooltip();
        
        // Event types other than the two listed leave the name empty from the reset.
        switch ((ELocalEvent)eventInfo.m_byEventType) {
            case ELocalEvent.eLimitedPeriodChargeDailyCubic:
                m_textName.text = STR.Get("UI1070", eventInfo.m_byStep.ToString()); //N일 출석
                break;
            case ELocalEvent.eEventFinish:
                m_textName.text = STR.Get("UI1071");
                break;
        }

        // When the reward was already taken, a grey tag opened here spans all reward lines and is
        // closed after the loop.
        if (eventInfo.m_bReward)
        {
            m_textDesc.text = "<color=#999999>";
            m_textName.text = "<color=#999999>" + m_textName.text + "</color>";
        }

        //보상 아이템 리스트를 순회하면서 획득 할 수 있는 보상 정보 출력
        System.Collections.Generic.List<JRewardInfo> rewardInfoList = Info.Reward.GetEventRewardInfo(eventInfo.m_sGroupID, eventInfo.m_byEventType, eventInfo.m_byStep);
        // Rewards whose name is empty are skipped, and every line after index 0 starts with a
        // newline.
        for(int i = 0; i < rewardInfoList.Count; ++i)
        {
            string reward = Info.GetItemName(rewardInfoList[i].m_byRewardType, rewardInfoList[i].m_sRewardID, rewardInfoList[i].m_nRewardValue);
            if (!string.IsNullOrEmpty(reward))
                m_textDesc.text += (i == 0 ? string.Empty : "\n") + reward;
        }

        if (eventInfo.m_bReward)
        {
            m_textDesc.text += "</color>";
        }

        SetPosition(tran, AttachDir.Up);
    }
    #endregion

    #region ShowTooltip(JDictTranscendInfo info, Transform tran)
    public void ShowTooltip(JDict.JDictTranscendInfo info, Transform tran)
    {
        ShowTooltip();

        JUnitInfo jUnitInfo             = Info.GetUnitInfo(Info.curSelViewUnitUID, false);

        // Without a selected unit or a transcend entry, the method returns after the reset and
        // before SetPosition, so the text stays empty and the frame is not resized.
        if (null == jUnitInfo) {
            return;
        }

        DictUnitInfo unitInfo           = Info.Unit.Get((short)jUnitInfo.m_sUnitID);

        if(null == info) {
            return;
        }

        // The step index is the entry ID minus 1. A byte ID of 0 wraps to 255, fails the bounds
        // check and leaves level 0.
        byte  stepIndex     = (byte)((byte)info.m_byID - 1);
        byte level = 0;
        if (jUnitInfo.m_listTranscendLv.Count > 0 && stepIndex < jUnitInfo.m_listTranscendLv.Count)
        {
            level = (byte)jUnitInfo.m_listTranscendLv[stepIndex];
        }


        m_textName.text     = info.m_strName;
        m_textLevel.text    = STR.Get("UI0135", level.ToString());

        //위쪽은 설명
        //아래쪽은 항목별 가치를 기술 한다. 
        string descStr      = info.m_strDesc;
        descStr += "<color=#aaccff>";
        for (int i = 0; i < info.m_listEffectInfo.Count; ++i)
        {
            short  effId    = (short)info.m_listEffectInfo[i].m_sEffectIdx;

            descStr += "\n" + Info.GetAbilityName(effId) + " ";

            // Each value is the per-level amount times the transcend level, and HP (effect ID 1)
            // is also scaled by the unit's HP rate for its upgrade step. Rounding goes up to one
            // decimal: 12.34 becomes CeilToInt(123.4) / 10 = 12.4. A zero value prints only the
            // label.
            float value = (float)info.m_listEffectInfo[i].m_fEffectValue * level;
            if (effId == 1) //체력은 배율로 곱한다. 
            {
                value *= Info.Dict.GetUnitHPRate(unitInfo, (byte)jUnitInfo.m_byUpgStep);
            }


            value = Mathf.CeilToInt(value * GAP) / GAP;

            if (value != 0) descStr += value.ToString() + " ";
            descStr += STR.Get("UI0857");
        }
        descStr += "</color>";

        m_textDesc.text = descStr;

        SetPosition(tran, AttachDir.Right, true);
    }

    #endregion

    public void ShowTooltip(JDictQuestStepInfo questInfo, Transform tran) {
        ShowTooltip();

        m_textName.text = STR.Get(questInfo.m_strQuestName);

        string maxValueStr = string.Empty;
        int idx = 0;
        // Entries are counted from 1 in enumeration order, and the one whose position equals
        // m_byStep supplies the rank string. A step beyond the count leaves the string empty.
        foreach(System.Collections.Generic.KeyValuePair<int, JDictRewardGuildRankInfo> keyValue in Info.Reward.m_dictRewardGuildRank) {
            ++idx;
            if(idx != questInfo.m_byStep)
                continue;

            maxValueStr = keyValue.Value.m_nRankMin.ToString();
            // A range suffix is added only when a positive maximum differs from the minimum.
            if (0 < keyValue.Value.m_nRankMax && keyValue.Value.m_nRankMin != keyValue.Value.m_nRankMax) {
                maxValueStr += STR.Get("UI0474") + "~" + STR.Get("UI0474", keyValue.Value.m_nRankMax.ToString());    
            }
        }
        
        string descStr  = "<color='#eeddaa'>";
        descStr         += STR.Get(questInfo.m_strQuestDesc, maxValueStr);
        descStr         += "</color>";
        descStr         += " <color='#aaaaaa'>(";
        descStr         += STR.Get("UI1553");   // 일일갱신
        descStr         += ")</color>";

        m_textDesc.text = descStr;
        m_textDesc.text += "\n\n<color=#ffcc00>" + STR.Get("UI0423") + "</color>";
        
        // Each quest reward is listed as '- name x value' under the UI0423 heading.
        for (int i = 0; i < questInfo.m_listRewardInfo.Count; ++i ) {
            JRewardInfo rewardInfo = questInfo.m_listRewardInfo[i];
            m_textDesc.text += "\n - " + MoneyInfo.GetTypeName(rewardInfo.m_eMoneyType, rewardInfo.m_sRewardID) + " x " + rewardInfo.m_nRewardValue;
        }

        SetPosition(tran, AttachDir.Left);
    }

    public void ShowTooltip(string strName, string strDesc, Transform tran)
    {
        ShowTooltip();

        if (!string.IsNullOrEmpty(strName))
            m_textName.text = strName;

        if (!string.IsNullOrEmpty(strDesc))
        {
            // Font size 30 is applied to the description only when one is given.
            m_textDesc.fontSize = 30;
            m_textDesc.text = "<color=#eeddaa>" + strDesc + "</color>";
        }

        SetPosition(tran, AttachDir.Up);
        // This runs after SetPosition because that call sets the separator from the description
        // width; here the name decides it instead.
        m_objLine.SetActive(!string.IsNullOrEmpty(strName)); 
    }
    
    #region 동료간 관계값
    public void ShowTooltip(JDictRelationShipInfo info, Transform tran) {
        ShowTooltip();

        bool isValidRelation = true;
        float minScore       = 0f;
        string descStr       = string.Empty;

        descStr += STR.Get("UI1592");
        descStr += "\n\n";
        descStr += STR.Get("UI1593");

        // An owned unit shows score 0 as the sum of scores 1 to 5 and adds score 0 to minScore. An
        // unowned unit is listed in grey and marks the relation invalid.
        for (int i = 0; i < info.m_listUnitID.Count; ++i) {
            JUnitInfo unit      = Info.GetUnitInfoByID(info.m_listUnitID[i]);
            DictUnitInfo dictInfo = Info.Unit.GetUnit(info.m_listUnitID[i]);
            if (null != unit) {
                descStr     += "\n-" + dictInfo.m_strName + " : <color=#f0df81>" + Info.Dict.GetUnitScore(unit, 0) + " = " + Info.Dict.GetUnitScore(unit, 1) + " + " + Info.Dict.GetUnitScore(unit, 2) + " + " + Info.Dict.GetUnitScore(unit, 3) + " + " + Info.Dict.GetUnitScore(unit, 4) + " + " + Info.Dict.GetUnitScore(unit, 5) + "</color>";
                minScore    += Info.Dict.GetUnitScore(unit, 0);
            } else {
                isValidRelation = false;
                descStr += "\n<color=#999999>-" + dictInfo.m_strName + " : " + STR.Get("UI0237") + "</color>";
            }
        }

        descStr += "\n\n";
        if (isValidRelation) {
            // minScore becomes the average of the summed scores, floored to one decimal: 45 and
            // 52.37 give 97.37 / 2 = 48.685, and Floor(486.85) / 10 = 48.6. That value sets the
            // level text and the effect strength. An invalid relation shows the effect at 1 in
            // grey.
            minScore            = Mathf.Floor((minScore / info.m_listUnitID.Count) * GAP) / GAP;
            m_textName.text     = info.m_strName;
            m_textLevel.text    = STR.Get("UI1591") + " " + minScore.ToString();
            descStr += "<color=#aaccff>" + STR.Get("UI1594") + " " + Info.GetMagicEffectStr(info.m_sEffID, minScore, false) + "</color>";
        } else {
            minScore            = 0f;
            m_textName.text     = "<color=#999999>" + info.m_strName + "</color>";
            m_textLevel.text    = string.Empty;

            descStr += "<color=#999999>" + STR.Get("UI1594") + " " + Info.GetMagicEffectStr(info.m_sEffID, 1f, false) + "</color>";
        }
        
        m_textDesc.text = descStr;

        SetPosition(tran, AttachDir.Left, false, 820f);
    }
    #endregion

    //GuildWarBuff
    public void ShowTooltip(JDictGuildWarBuffInfo info, int guildDonate, int enemyDonate, Transform tran) {
        ShowTooltip();

        // Both sides' donations are converted with the same buff index, so the two lines compare
        // guild and enemy values directly.
        float guildRatio    = Info.Guild.GetGuildWarBuffCalcVal(info.byIdx, guildDonate);
        float enemyRatio    = Info.Guild.GetGuildWarBuffCalcVal(info.byIdx, enemyDonate);

        // Index 1 formats with UI1773 and has no level text; other indices use UI0449 and the
        // UI0745 level label.
        string strIndex     = (info.byIdx == 1 ? "UI1773" : "UI0449");

        m_textName.text     = info.m_strName;
        m_textLevel.text    = info.byIdx == 1 ? string.Empty : STR.Get("UI0745");
        m_textDesc.text     = "<color=#aaccff>" + info.m_strDesc + "</color>";

        m_textDesc.text += "\n" + STR.Get("UI0821") + " - " + STR.Get(strIndex, guildRatio.ToString());
        m_textDesc.text += "\n" + STR.Get("UI0820") + " - " + STR.Get(strIndex, enemyRatio.ToString());
        SetPosition(tran, AttachDir.Left, true);
    }

    // 월드레이드 버프
    public void ShowTooltip(JDictWorldRaidBuffInfo info, long totalDonate, Transform tran)
    {
        ShowTooltip();

        float ratio = Info.Raid.GetWorldRaidAbilityRatio(totalDonate);

        m_textName.text = info.m_strName;
        m_textDesc.text = "<color=#aaccff>" + info.m_strEffDesc + "</color>";

        string strIndex = "1773";
        // ratio is treated as a multiplier, so 1.25 shows as 25 after (ratio - 1) * 100.
        float fRatio = (ratio - 1) * 100;
        m_textDesc.text += "\n" + STR.Get("UI" + strIndex, fRatio.ToString("0.##"));
        // The progress line shows the total and maximum donation as raid scores, then
        // GetWorldRaidBuffCalcVal as a percentage with up to three decimals.
        m_textDesc.text += "\n" + STR.Get("UI1924") + " : " + Info.ToWorldRaidScore(totalDonate)
            + " / " + Info.ToWorldRaidScore(info.m_nMaxDonate) + " (" + (Info.Raid.GetWorldRaidBuffCalcVal(totalDonate)*100).ToString("0.###") + "%)";
        m_textDesc.text += "\n<color=#eeddaa>" + info.m_strDesc + "</color>";
        SetPosition(tran, AttachDir.Left, true, 820);
    }

    #region 업적 달성 항목 도움말
    public void ShowTooltip(AchieveElt elt, short sType)
    {
        ShowTooltip();

        DictAchieveTypeInfo dictAchieveTypeInfo = Info.Achieve.GetAchieveTypeInfo(sType);

        int count           = 0; //가능한 수량
        string title        = string.Empty;
        string desc         = string.Empty;
        // The title and base description come from the first achievement entry of this type.
        Info.GetAchieveNameAndDesc(dictAchieveTypeInfo.listAchieveInfo[0], ref title, ref desc);
        desc                += "\n";

        List<short> compArr = new List<short>();
        // Type 1003 lists every unit in the unit dictionary, green when it is found in the motion
        // list; count ends as the number of units.
        if (sType == 1003) //전술 확인 (BATTLE_CHECK)
        {
            compArr            = Info.GetAchieveUnitMotionList();
            foreach (KeyValuePair<UtilSys.JShort, DictUnitInfo> pair in Info.Unit.dicUnit) {
                if (count > 0)
                    desc       += ", ";

                short id        = (short)pair.Key;
                desc            += compArr.Contains(id) ? "<color=#00dd00>" : "<color=#999999>";
                desc            += pair.Value.m_strName + "</color>";
                ++count;
            }
        }
        else if (sType >= 2001 && sType <= 3000) //이야기 듣기
        {
            // Types 2001 to 3000 map to chapters by subtracting 2001, so 2001 is chapter 0, which
            // takes title UI1144. Only talk groups of that chapter with at least one talk ID are
            // numbered and listed.
            short chapterId  = (short)(sType - 2001);

            compArr          = Info.GetAchieveStoryList(true, chapterId);
            if (chapterId <= 0)
                title        = STR.Get("UI1144");

            foreach (KeyValuePair<short, JDictTalkPlayerGroup> pair in Info.TalkBox.m_dicTalkPlayerGroup) {
                if (chapterId == pair.Value.m_sChapterID &&
                    pair.Value.m_listTalkGroupID.Count > 0) {

                    if (count > 0)
                        desc += "\n";

                    desc    += compArr.Contains(pair.Key) ? "<color=#00dd00>" : "<color=#999999>";
                    desc    += chapterId.ToString() + "-" + (count+1).ToString() + ". " + pair.Value.m_strTitle + "</color>";
                    ++count;
                }
            }
        }

        m_textName.text     = title;
        m_textDesc.text     = desc;
        // The level text reads compArr's size over count; for any other type both stay empty, so
        // it reads 0/0.
        m_textLevel.text    = compArr.Count.ToString() + "/" + count.ToString();
        SetPosition(elt.transform, AttachDir.Right);
    }
    #endregion

    #region 헬탄트 상세 정보 툴팁
    public void ShowTooltip(JHeltantDefAreaInfo areaInfo, JHeltantDefEnterInfo enterInfo, Transform tran)
    {
        ShowTooltip();


        m_textName.text = STR.Get(areaInfo.m_bUserArea ? "UI2071" : "UI2072", enterInfo.nTotJoinUserCnt.ToString());
        m_textDesc.text = string.Empty;

        for(int i=0; i<enterInfo.listUserInfo.Count; ++i)
        {
            // At most SHOW_COUNT users are listed, and the player's own nickname is green. With 15
            // users, 12 lines appear and the line below reports the remaining 3.
            if (i >= SHOW_COUNT) break;

            JUserInfo userInfo = enterInfo.listUserInfo[i];
            string nickName = userInfo.m_strNick;
            if (userInfo.m_strNick == enterInfo.jMyInfo.m_strNick)
                nickName = "<color='#00dd00'>" + enterInfo.jMyInfo.m_strNick + "</color>";

            m_textDesc.text += (i>0 ? "\n" : string.Empty) + STR.Get("UI0787", enterInfo.listUserInfo[i].m_sAccountLv.ToString(), nickName) + " <color='#999999'>(" + STR.Get("UI1798", enterInfo.listUserInfo[i].m_sAttackDefCnt.ToString()) + ")</color>";
        }
        
        // 숫자 표시, 남은 인원이 존재하는 경우, 갯수를 표시해준다. 
        if(enterInfo.listUserInfo.Count > SHOW_COUNT)
            m_textDesc.text += "\n" + STR.Get("UI2074", (enterInfo.listUserInfo.Count - SHOW_COUNT).ToString());
        
        // 헬탄트가 종료된 상태라면 소속 최고 길드를 표시해준다. 
        if (areaInfo.m_byAreaState != (byte)HeltantAreaState.Open) {
            // Once the area is no longer open, a blank line separates the user list from the top
            // guild summary.
            if (enterInfo.listUserInfo.Count > 0)
                m_textDesc.text += "\n";

            if (enterInfo.strTopGuildName.Length > 0) {
                m_textDesc.text += "\n";
                string topGuildStr = "<color='#ffcc00'>'" + enterInfo.strTopGuildName + "' " + STR.Get("UI0014") + "</color>";
                topGuildStr += " <color='#999999'>(" + STR.Get("UI1798", enterInfo.nTopGuildAttackCnt.ToString()) + ", ";
                // This is the top guild's share of all attacks, truncated: 30 of 120 gives 25%,
                // and 31 of 120 gives 25% as well.
                int percent = (int)(((float)enterInfo.nTopGuildAttackCnt / (float)enterInfo.nTotAttackCnt) * 100);
                topGuildStr += percent.ToString() + "%)</color>";
                m_textDesc.text += topGuildStr;
            }

            m_textDesc.text += "\n<color=#eeddaa>" + STR.Get("UI2079") + "</color>";
        }

        SetPosition(tran, AttachDir.Right);
    }
    #endregion

    #region 보상 기본 정보.
    public void ShowTooltip(ContentsRewardElt elt, System.Collections.Generic.List<JRewardInfo> listRewardInfo)
    {
        ShowTooltip();


        string rewardType = string.Empty;
        string rankName = string.Empty;

        // Lenus rewards label the rank with the league name and rank. Other content uses the rank
        // text, plus the maximum rank text when that object is active.
        switch (elt.CurType)
        {
            case EContentType.eLenus:
                rewardType = STR.Get("UI2081"); //Lenus
                rankName = elt.m_txtLeagueName.text + " " + elt.m_txtLeagueRank.text;
                break;
            default:
                rewardType = STR.Get("UI2082"); //미궁
                rankName += elt.txtRank.text;
                if (elt.txtRankMax.gameObject.activeSelf)
                    rankName += elt.txtRankMax.text;
                break;
        }

        m_textName.text = rewardType;
        m_textLevel.text = rankName;

        string showValue = string.Empty;
        for (int i = 0; i < listRewardInfo.Count; ++i)
        {
            if (i > 0)
                showValue += "\n";
            string typeName = MoneyInfo.GetTypeName(listRewardInfo[i].m_eMoneyType, listRewardInfo[i].m_sRewardID);
            showValue += typeName + " x " + listRewardInfo[i].m_nRewardValue.ToString();
        }

        m_textDesc.text = showValue;

        SetPosition(elt.transform, AttachDir.Right);
    }
    #endregion

    #region 영원의 숲 전체 보상 정보.
    public void ShowTooltip(EContentType eType, System.Collections.Generic.List<JRewardInfo> listRewardInfo, Transform tran)
    {
        ShowTooltip();

        // A collected total reward greys both the name and the body, and adds the UI0901 line
        // above the list.
        if (PageEternityForest.isGetTotalReward)
            m_textName.text = "<color=#999999>" + STR.Get("UI2131") + "</color>"; ;
        if (!PageEternityForest.isGetTotalReward)
            m_textName.text = STR.Get("UI2131");

        string showValue = string.Empty;
        for (int i = 0; i < listRewardInfo.Count; ++i)
        {
            if (i > 0)
                showValue += "\n";
            string typeName = MoneyInfo.GetTypeName(listRewardInfo[i].m_eMoneyType, listRewardInfo[i].m_sRewardID);
            showValue += typeName + " x " + listRewardInfo[i].m_nRewardValue.ToString();
        }

        if (PageEternityForest.isGetTotalReward)
            m_textDesc.text = "<color=#999999>" + STR.Get("UI0901") + "\n" + showValue + "</color>";
        if (!PageEternityForest.isGetTotalReward)
            m_textDesc.text = showValue;

        SetPosition(tran, AttachDir.Up);
    }
    #endregion
}
