/*
 * Fills one result row of a mine gather: sets the mine title, creates one reward element per
 * reward under the list, and hides the separator line when this is the last row.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using JClass;
using UtilSys;

public class AllGatherResultElt : MonoBehaviour
{
	public Text m_textMineName;
	public RectTransform m_rtRewardList;
	public GameObject m_objLine;

    List<JRewardInfo> rewardInfo;

    /// <summary>
    /// An empty reward list creates no elements; every call adds to whatever children the list
    /// already has.
    /// </summary>
    public void SetResultElt(int mineIndex, List<JRewardInfo> listReward, bool isEnd = false)
    {
        // 광구 이름 설정
        m_textMineName.text = STR.Get("UI2206", mineIndex.ToString());

        // 획득보상 생성
        for (int i = 0; i < listReward.Count; ++i) {
            // Each reward gets a fresh copy of the prefab taken from UIContainer, parented and
            // reset before it is filled.
            var goReward = GameObject.Instantiate( UIContainer.single.Get("AllGatherRewardElt") );
            var rtReward = goReward.GetComponent<RectTransform>();
            rtReward.SetParent( m_rtRewardList );
            JUtil.InitTransform( rtReward );

            var reward = rtReward.GetComponent<AllGatherRewardElt>();
            reward.SetGatherReward(listReward[i] );
        }

        // The separator shows between rows and is hidden on the last one.
        m_objLine.SetActive(!isEnd);
    }
}
