/*
 * Fills one daily ranking reward row with a rank range, formatted with the UI0474 string, and a
 * gold amount. When the minimum and maximum ranks are equal, the "~max" label is hidden and the
 * single rank is centered vertically at font size 40.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingRewardElt : MonoBehaviour {
	// 랭크
	public Text txtRank;
	// 최대 랭크
	public Text txtRankMax;
	// 골드
	public Text txtGold;
	
	// 랭킹 버프 내용 셋팅
	public void SetRankingReward(JDict.JDictRewardRankingDailyInfo info)
	{
		txtRank.text = STR.Get("UI0474", info.m_nRankMin.ToString());
		txtRankMax.text = "~" + STR.Get("UI0474", info.m_nRankMax.ToString());
		
		bool isSameRank = info.m_nRankMin == info.m_nRankMax;
		txtRankMax.gameObject.SetActive( !isSameRank );
		if( isSameRank ){
			txtRank.rectTransform.anchoredPosition = new Vector2(txtRank.rectTransform.anchoredPosition.x, 0);
			txtRank.fontSize = 40;
			txtRank.alignment = TextAnchor.MiddleCenter;
		}
		
		txtGold.text = info.m_nRewardValue.ToString();
	}
}
