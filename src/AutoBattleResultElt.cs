/*
 * Builds one result card for an auto battle run, listing its rewards and score changes in a
 * two-column grid. Set creates one AutoBattleRewardElt per non-cubic reward and then one per score
 * entry. CreateRewardElt instantiates each element from the UI container and grows the card
 * whenever a new grid row starts.
 */
using UnityEngine;
using UnityEngine.UI;
using JClass;
using JDefine;
using System.Collections.Generic;
using ContainerSys;
using UtilSys;

public class AutoBattleResultElt : MonoBehaviour
{
    private const int COLUMN_COUNT = 2;

    public Text textCount;
    public RectTransform rtRewardList;

    private RectTransform rtElt;

    private void Awake()
    {
        rtElt = GetComponent<RectTransform>();
    }

    public void Set(EContentType type, int count, AutoBattleReward reward)
    {
        int index = 0;
        List<JRewardInfo> rewards = new List<JRewardInfo>(reward.m_dictReward);
        // Keys and values are copied into parallel arrays; the key and value collections list
        // entries in the same order, so index i pairs them.
        byte[] scoreTypes = new byte[reward.m_dictScore.Count];
        int[] scoreValues = new int[reward.m_dictScore.Count];
        reward.m_dictScore.Keys.CopyTo(scoreTypes, 0);
        reward.m_dictScore.Values.CopyTo(scoreValues, 0);

        for (int i =0; i < rewards.Count; i++)
        {
            // Cubic rewards get no entry.
            if (rewards[i].m_eMoneyType == EMoneyType.eCubic)
                continue;

            var rtReard = CreateRewardElt(ref index);
            AutoBattleRewardElt elt = rtReard.GetComponent<AutoBattleRewardElt>();
            elt.Set(rewards[i].m_eMoneyType, rewards[i].m_nRewardValue, rewards[i].m_sRewardID);
        }

        // index carries on from the reward loop, so score entries continue in the same grid.
        for (int i =0; i < scoreValues.Length; i++)
        {
            var rtReard = CreateRewardElt(ref index);
            AutoBattleRewardElt elt = rtReard.GetComponent<AutoBattleRewardElt>();
            elt.Set((EScoreType)scoreTypes[i], scoreValues[i]);
        }

        textCount.text = STR.Get(STR.UI.UI0276, count.ToString());
    }

    private RectTransform CreateRewardElt(ref int index)
    {
        var go = Instantiate(UIContainer.single.Get("AutoBattleRewardElt"));
        go.name = "Reward_" + index.ToString();
        var rt = go.transform as RectTransform;

        rt.SetParent(rtRewardList);
        rt.InitTransform();
        // With two columns, every even index after 0 opens a new row: five entries grow the card
        // at indexes 2 and 4, adding two cell heights.
        if(index > 0 && index % COLUMN_COUNT == 0)
        {
            float addHeight = rtRewardList.GetComponent<GridLayoutGroup>().cellSize.y;
            rtElt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rtElt.rect.height + addHeight);

            var rtCount = textCount.GetComponent<RectTransform>();
            // The count text grows by 1.25 from its current size at each new row, so two new rows
            // make it 1.5625 times its original size.
            rtCount.sizeDelta = new Vector2(rtCount.rect.width * 1.25f, rtCount.rect.height * 1.25f);
        }
        index++;
        return rt;
    }
}
