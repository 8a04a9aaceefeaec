/*
 * Fills one reward tier row of the guild ranking table, or the local guild's own tier. SetInfo
 * takes nMinRank and looks up from Info.Reward the tier's upper rank, its benefit values and its
 * reward items. It shows up to three benefits and two rewards and attaches a tooltip to the
 * benefit button. Awake resolves the reward and benefit widgets after Smart.IN("RewardList") and
 * resolves Empty after Smart.OUT().
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using JClass;
using JDict;

public class GuildRankRewardElt : MonoBehaviour
{
    private Text txtRank = null;
    private Text txtRankMax = null;
    private Image[] imgRewardIcon = new Image[2];
    private Text[] txtRewardVal = new Text[2];
    private GameObject objTextEmpty = null;
    private GameObject objRewardList = null;
    private Text[] txtBenefit = new Text[3];
    private Transform trBtnBenefit = null;
    /// <summary>
    /// Quest whose steps supply the benefit tooltip; the fourth benefit value picks the step.
    /// </summary>
    private short DAILY_MISSION_QUEST_ID = 37;

    void Awake()
    {
        Smart.BeginSearch(this);

        txtRank = Smart.CHILD<Text>("Rank");
        txtRankMax = Smart.CHILD<Text>("RankMax");
        objRewardList = Smart.IN("RewardList").gameObject;

        for (int i = 0; i < txtRewardVal.Length; ++i)
        {
            imgRewardIcon[i] = Smart.CHILD<Image>("Reward" + (i + 1));
            txtRewardVal[i] = Smart.CHILD<Text>("Reward" + (i + 1) + "/Text");
        }

        for(int i = 0; i < txtBenefit.Length; ++i)
        {
            txtBenefit[i] = Smart.CHILD<Text>("Benefit" + (i + 1));
        }
        trBtnBenefit = Smart.CHILD("BtnBenefit");
        Smart.OUT();
        objTextEmpty = Smart.CHILD("Empty").gameObject;
    }

    // 길드 등수 정보
    public void SetInfo(int nMinRank, bool my_info = false)
    {
        string rank_txt = STR.Get("UI0474", nMinRank.ToString());
        // A rank of zero or below shows a dash instead of the formatted rank.
        if (nMinRank <= 0)
            rank_txt = "-";

        txtRank.text = rank_txt;

        if (!my_info)
        {
            int maxRank = Info.Reward.GetGuildMaxRank(nMinRank);
            // Tiers that span several ranks switch the label to a fixed size 30, top-left layout
            // and show the upper bound: min 4 and max 10 show the rank text for 4 plus "~" and the
            // rank text for 10. The own-info row never shows a range.
            if (maxRank > 0 && nMinRank != maxRank)
            {
                txtRank.alignment = TextAnchor.UpperLeft;
                txtRank.resizeTextForBestFit = false;
                txtRank.fontSize = 30;
                txtRankMax.text = "~" + STR.Get("UI0474", maxRank.ToString());
                txtRankMax.gameObject.SetActive(true);
            }
        }

        List<int> listbenefit = Info.Reward.GetGuildRankBenefits(nMinRank);
        for (int i = 0; i < txtBenefit.Length; ++i)
        {
            if (listbenefit.Count <= i)
            {
                txtBenefit[i].gameObject.SetActive(false);
                continue;
            }

            string value = string.Empty;
            // The first benefit goes through a text key, while the second and third show a plus
            // sign and the number, so 5 becomes "+5".
            switch (i)
            {
                case 0:
                    value = STR.Get("UI1533", listbenefit[i].ToString());
                    break;
                case 1:
                case 2:
                    value = "+" + listbenefit[i].ToString();
                    break;
            }
            txtBenefit[i].text = value;
        }

        List<JRewardInfo> listReward = Info.Reward.GetGuildRankRewards(nMinRank);
        
        // Only the own-info row toggles between the reward list and the empty text, and both
        // objects are null-checked first.
        if (my_info)
        {
            if(objRewardList)
                objRewardList.SetActive(listReward.Count > 0);

            if(objTextEmpty)
                objTextEmpty.SetActive(listReward.Count <= 0);
        }

        // With no rewards the method returns here, which skips the reward slots and the tooltip.
        if (listReward.Count <= 0)
            return;

        for (int i = 0; i < txtRewardVal.Length; ++i)
        {
            if (listReward.Count <= i)
            {
                txtRewardVal[i].gameObject.SetActive(false);
                // A missing reward hides both the value text and its parent icon.
                txtRewardVal[i].transform.parent.gameObject.SetActive(false);
                continue;
            }

            Sprite icon = ContainerSys.TexContainer.single.GetSprite(MoneyInfo.GetIconName(listReward[i].m_eMoneyType, listReward[i].m_sRewardID));
            imgRewardIcon[i].sprite = icon;

            txtRewardVal[i].text = listReward[i].m_nRewardValue.ToString();
        }

        //버프시간 툴팁
        int nQuestStep = 0;
        List<int> listStat = Info.Reward.GetGuildRankBenefits(nMinRank);
        // Only a fourth benefit value selects a quest step; otherwise step 0 is looked up, and no
        // tooltip is added when the quest or the step is missing.
        if (listStat.Count > 3)
            nQuestStep = listStat[3];
        JDictQuestInfo qInfo = Info.Quest.GetQuestInfo(DAILY_MISSION_QUEST_ID);
        if (qInfo != null && qInfo.m_dictStep.ContainsKey((byte)nQuestStep))
            TooltipCreator.Add(qInfo.m_dictStep[(byte)nQuestStep], trBtnBenefit);
    }
}
