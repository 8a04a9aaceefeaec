/*
 * Shows two daily cubic packs side by side, indexed 0 and 1 and bound to the Daily1 and Daily2
 * nodes. For each pack, RefreshInfo fills the title, the remaining text, the icon tint and a
 * gauge. The gauge counts days of a 30-day run once the pack is active, and charge progress toward
 * the pack price otherwise. Awake calls the parameterless RefreshInfo, which reads both packs from
 * the account info and static tables.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using System;
using System.Collections.Generic;

using ContainerSys;
using JDict;

// ============================================================================
// EventListDailyCubic
// ============================================================================
public class EventListDailyCubic : MonoBehaviour
{
    private Text[]		textTitle				= new Text[2];
    private Text[]		textRemain				= new Text[2];
    private Image[]		imgIcon					= new Image[2];
    private Transform[]	rtBtnCharge				= new Transform[2];
    private Image[]		imgGauge				= new Image[2];
    private Text[]		textGauge				= new Text[2];
    /// <summary>
    /// Full gauge widths, captured in Awake before any resize; RefreshInfo scales against them as
    /// 100%.
    /// </summary>
    private float[]		gaugeWidth				= new float[2];

	// Init
	void Awake()
	{
        Smart.BeginSearch(this);

        for(int i=0; i<2; ++i)
        {
            //Daily1
            Smart.IN("Daily" + (i+1));
            {
                textTitle[i]		= Smart.CHILD<Text>("Title/Name");
                textRemain[i]		= Smart.CHILD<Text>("Remain");
                imgIcon[i]			= Smart.CHILD<Image>("Icon");
                rtBtnCharge[i]		= Smart.CHILD("BtnCharge");
                imgGauge[i]			= Smart.CHILD<Image>("CubicGauge/Gauge");
                textGauge[i]		= Smart.CHILD<Text>("CubicGauge/Text");
                gaugeWidth[i]       = imgGauge[i].rectTransform.rect.width;
            }
            Smart.OUT();
        }

        RefreshInfo();
	}

    public void RefreshInfo(int idx, int maxCharge, EQuestGoalType goalType, int curCharge, bool isChargeVal, byte remainDay)
    {
        string strKey = string.Empty;

        JDictQuestInfo jQuestInfo;
        if(Info.Quest.m_dictQuest.TryGetValue((Int16)goalType, out jQuestInfo ))
        {
            foreach(KeyValuePair<byte, JDictQuestStepInfo> eachStep in jQuestInfo.m_dictStep)
            {
                // Takes the reward value of the first step the dictionary yields and stops. The
                // title stays empty when the goal type has no quest entry.
                strKey = eachStep.Value.m_listRewardInfo[0].m_nRewardValue.ToString();
                break;
            }
        }

        textTitle[idx].text = STR.Get("UI0880", strKey.ToString());
        
        int remainCharge = maxCharge - curCharge;
        textRemain[idx].text = isChargeVal ? STR.Get("UI0882", remainDay.ToString()) : STR.Get("UI0881", remainCharge.ToString());

        if( isChargeVal )
        {
            imgIcon[idx].color = Color.white;

            Info.ChangeGray(rtBtnCharge[idx]);

            // The label is clamped at 0, but the width below uses the unclamped 30 - remainDay.
            // With remainDay 12, both give 18/30 and the gauge fills to 0.6 of its width.
            int remainDayTmp = 30 - remainDay;
            if(remainDayTmp < 0)
                remainDayTmp = 0;

            imgGauge[idx].rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, ((30 - remainDay) / 30.0f) * gaugeWidth[idx]);
            textGauge[idx].text = remainDayTmp + " / 30" + STR.Get("UI0170");
        }
        else
        {
            imgIcon[idx].color = Color.gray;

            // Charge progress fills in proportion; 300 of 1000 fills 0.3 of the width and shows
            // "300 / 1000".
            imgGauge[idx].rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, ((float)curCharge / maxCharge) * gaugeWidth[idx]);
            textGauge[idx].text = curCharge + " / " + maxCharge;
        }
    }

    public void RefreshInfo()
    {
        RefreshInfo(0, Info.Statics.m_nChargeDailyPack1, EQuestGoalType.eDaily_pack_cubic1, Info.jAccountInfo.m_jChargeDailyPack.m_nChargeValue1, Info.jAccountInfo.m_jChargeDailyPack.m_bChargeValue1, Info.jAccountInfo.m_jChargeDailyPack.m_byRemainCount1);
        RefreshInfo(1, Info.Statics.m_nChargeDailyPack2, EQuestGoalType.eDaily_pack_cubic2, Info.jAccountInfo.m_jChargeDailyPack.m_nChargeValue2, Info.jAccountInfo.m_jChargeDailyPack.m_bChargeValue2, Info.jAccountInfo.m_jChargeDailyPack.m_byRemainCount2);
    }
}
