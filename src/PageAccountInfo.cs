/*
 * Popup that shows the player's account: face, nickname, level, experience gauge and two account
 * skills. Awake finds the widgets once through Smart's nested path search. Start fills them
 * through SetInfo. RefreshAccountSkill later redraws only the slot whose skill ID matches.
 * ChangeLeaderUnit opens the unit list in leader-change mode.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using JClass;
using JDict;

public class PageAccountInfo : PageTiny
{    
    public static PageAccountInfo obj;

    Text textID;
    Text textLv;
    Text textLimitUnitLv;
    Text textExp;
    DynamicSlot slotFace;

    RectTransform rtGauge;

    AccountSkillElt[] skillElt = new AccountSkillElt[2];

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

        Smart.BeginSearch(this);
        Smart.IN("Board");
        {
            slotFace = Smart.CHILD<DynamicSlot>("Icon");
            Smart.IN("Info");
            {
                textID = Smart.CHILD<Text>("ID/Value");
                textLv = Smart.CHILD<Text>("Lv/Value");
                textLimitUnitLv = Smart.CHILD<Text>("UnitLv/Value");
                textExp = Smart.CHILD<Text>("FrameGauge/Val");
                rtGauge = Smart.CHILD<RectTransform>("FrameGauge/Gauge");
            }
            Smart.OUT();
            Smart.IN("AccountSkill/SkillPos");
            {
                for (int i = 0; i < skillElt.Length; ++i)
                    skillElt[i] = Smart.CHILD<AccountSkillElt>("AccountSkillElt" + i);
            }
            Smart.OUT();
        }
        Smart.OUT();
    }

    protected override void Start()
    {
        base.Start();

        SetInfo();
    }

    public void SetInfo()
    {
        slotFace.SetUnitID(Info.jAccountInfo.m_sUnitID, 0, 0);
        slotFace.SetBtnEnable(false);
        int accountLv = Info.accountLv;
        textID.text = Info.jAccountInfo.m_strNick.ToString();
        textLv.text = accountLv.ToString();
        // The unit level limit is shown as the account level itself.
        textLimitUnitLv.text = accountLv.ToString();

        int nCurExp, nNeedExp;
        float fRatio = Info.GetAccountExpRatio(Info.jAccountInfo.m_nExp, out nCurExp, out nNeedExp);

        // A needed value of zero is treated as maximum level, and the text shows the max-level
        // string.
        if (nNeedExp == 0)
        {
            textExp.text = STR.Get("UI0136");   // 최대레벨
        }
        else
        {
            // The upper bound shown is one less than the needed value: a current value of 40 with
            // 100 needed shows "40 / 99".
            textExp.text = nCurExp + " / " + (nNeedExp - 1);
        }

        RectTransform gaugeParentRT = rtGauge.parent as RectTransform;
        // The bar width is the ratio times the parent width minus the gauge's left inset on both
        // sides. A ratio of 0.5, a parent width of 300 and an inset of 10 give 140.
        float barSize = fRatio * (gaugeParentRT.rect.width - rtGauge.anchoredPosition.x * 2);

        rtGauge.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, barSize);

        int n = 0;

        // The first two skills in the dictionary's enumeration order fill the two slots. With
        // fewer than two skills, the remaining slot is left untouched.
        foreach (DictAccountSkillInfo accSkill in Info.Skill.dicAccSkill.Values)
        {
            if (n == 2)
                break;
            byte level = Info.jAccountInfo.GetAccountSkillLevel((Int16)accSkill.m_sSkillID);
            skillElt[n].RefreshInfo((Int16)accSkill.m_sSkillID, level, false);
            ++n;
        }
    }

    public void RefreshAccountSkill(Int16 sSkillID)
    {
        for (int i = 0; i < skillElt.Length; i++)
        {
            // Only the slot holding this skill is redrawn, and with true as the third argument,
            // unlike in SetInfo.
            if (skillElt[i].GetSkillID() != sSkillID)
                continue;

            byte level = Info.jAccountInfo.GetAccountSkillLevel(sSkillID);
            skillElt[i].RefreshInfo(sSkillID, level, true);
        }
    }

    public void ChangeLeaderUnit()
    {
        // The popup's slot type is set right after Add returns.
        PageAllMyUnit popup = (PageAllMyUnit)PageMgr.Add("PopupAllMyUnit");
        popup.slotType = PageAllMyUnit.EType.eChangeLeaderUnit;
    }
}
