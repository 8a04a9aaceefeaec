/*
 * Shows one reward tier of the ranking reward table, or the player's own tier when myInfo is true.
 * SetInfo formats the rank or rank range, styles ranks 1 to 3 with their own frame shade, icon and
 * layout, then writes the reward amounts for the tier's minimum rank into the value texts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using JClass;
using JDict;

public class LettiRewardElt : MonoBehaviour {
    #region prefab
    public Image imgFrame;
	public Image imgCubicIcon;
    public Text txtRank;
    public Text txtRankMax;
    public GameObject objRewardList;
    public Text txtEmpty;
    public Text[] txtRewardVal;
    #endregion

    #region Interfaces
    public void SetInfo(JDictRewardLettiInfo info, bool myInfo = false)
    {
        int nRank = info.m_nRankMin;
        txtRank.text = STR.Get("UI0474", nRank.ToString());

        // The frame is optional in the prefab and hidden for the player's own tier.
        if (imgFrame)
            imgFrame.gameObject.SetActive(!myInfo);

        if (!myInfo)
        {
            int maxRank = info.m_nRankMax;
            // A range is shown when the maximum is positive and differs from the minimum: min 4
            // and max 10 show the rank at a fixed size 30, top-left aligned, followed by a second
            // text showing 10 with a "~" prefix.
            if (maxRank > 0 && nRank != maxRank && !myInfo)
            {
                txtRank.alignment = TextAnchor.UpperLeft;
                txtRank.resizeTextForBestFit = false;
                txtRank.fontSize = 30;

                txtRankMax.text = "~" + STR.Get("UI0474", maxRank.ToString());
                txtRankMax.gameObject.SetActive(true);
            }
            else if (nRank == 1 && !myInfo)
            {
                txtRank.horizontalOverflow = HorizontalWrapMode.Overflow;
                txtRank.resizeTextForBestFit = false;
                // Rank 1 alone is enlarged by 3% and allowed to overflow horizontally, e.g. size
                // 40 becomes 41.
                txtRank.fontSize = Mathf.FloorToInt(txtRank.fontSize * 1.03f);
            }
        }

        // Ranks 1 to 3 get a brighter frame, their own icon and size, and an offset for the first
        // value text; other ranks only get the darkest frame shade.
        switch (nRank)
        {
            case 1:
                imgFrame.color = new Color(0.65f, 0.65f, 0.65f);
				imgCubicIcon.sprite = ContainerSys.TexContainer.single.GetSprite("CashShopElt3");
				imgCubicIcon.rectTransform.sizeDelta = new Vector2(105, 105);
				txtRewardVal[0].rectTransform.anchoredPosition = new Vector2(-5, 0);
                break;
            case 2:
                imgFrame.color = new Color(0.6f, 0.6f, 0.6f);
				imgCubicIcon.sprite = ContainerSys.TexContainer.single.GetSprite("CashShopElt2");
				imgCubicIcon.rectTransform.sizeDelta = new Vector2(100, 100);
				txtRewardVal[0].rectTransform.anchoredPosition = new Vector2(-5, 0);
                break;
            case 3:
                imgFrame.color = new Color(0.55f, 0.55f, 0.55f);
				imgCubicIcon.sprite = ContainerSys.TexContainer.single.GetSprite("CashShopElt1");
				imgCubicIcon.rectTransform.sizeDelta = new Vector2(140, 140);
				txtRewardVal[0].rectTransform.anchoredPosition = new Vector2(-30, 0);
                break;
            default:
                imgFrame.color = new Color(0.5f, 0.5f, 0.5f);
                break;
        }


        // Rewards are looked up by the minimum rank of the tier.
        List<JRewardInfo> listReward = Info.Reward.GetTowerRewards(nRank);

        if (myInfo)
        {
            // Only the player's own tier toggles between the reward list and the empty text.
            if (objRewardList)
                objRewardList.SetActive(listReward.Count > 0);
            if (txtEmpty)
                txtEmpty.gameObject.SetActive(listReward.Count <= 0);
        }

        if (listReward.Count <= 0)
            return;

        for (int i = 0; i < txtRewardVal.Length; i++) 
        {
            // Value texts past the last reward are hidden while their parent is kept active.
            if (listReward.Count <= i)
            {
                txtRewardVal[i].gameObject.SetActive(false);
                txtRewardVal[i].transform.parent.gameObject.SetActive(true);
            }
            else 
            {
                txtRewardVal[i].text = listReward[i].m_nRewardValue.ToString();
                if (!myInfo && nRank == 1)
                    txtRewardVal[i].fontSize = Mathf.FloorToInt(txtRewardVal[i].fontSize * 1.15f);
            }
        }
    }
    #endregion
}
