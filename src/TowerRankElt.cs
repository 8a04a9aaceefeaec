using UnityEngine;
using UnityEngine.UI;
using JClass;

/// <summary>
/// One row of the tower ranking (PageTowerRank, "TowerRankElt" view): rank, leader unit, level,
/// nick, top floor and score. The page's own row is filled from the season record instead.
/// </summary>
public class TowerRankElt : MonoBehaviour
{
	Text textRank;
	DynamicSlot slot;
	Text textNick;
	Text textFloor;
	Text textScore;

	void Awake()
	{
		Smart.BeginSearch(this);
		textRank = Smart.CHILD<Text>("Rank");
		slot = Smart.CHILD<DynamicSlot>("Slot");
		textNick = Smart.CHILD<Text>("Nick");
		textFloor = Smart.CHILD<Text>("Floor");
		textScore = Smart.CHILD<Text>("Score");
		slot.SetBtnEnable(false);
	}

	public void SetInfo(JTowerFloorRankInfo info)
	{
		textRank.text = info.m_nRank > 0 ? info.m_nRank.ToString() : "-";
		slot.SetUnitIcon(info.m_sLeaderUnitID);
		textNick.text = STR.Get("UI0787", Info.Account.GetAccountLv(info.m_nAccountExp).ToString(), info.m_strNick);
		textFloor.text = STR.Get("UI1416", info.m_byTopFloor.ToString());
		textScore.text = info.m_nScore.ToString();
	}

	public void SetInfo(JTowerSeasonInfo info)
	{
		textRank.text = info.m_nBestRank > 0 ? info.m_nBestRank.ToString() : "-";
		slot.SetUnitIcon((short)Info.jAccountInfo.m_sUnitID);
		textNick.text = STR.Get("UI0787", Info.accountLv.ToString(), Info.jAccountInfo.m_strNick);
		textFloor.text = STR.Get("UI1416", info.m_byTopFloor.ToString());
		textScore.text = info.m_nTotalScore.ToString();
	}
}
