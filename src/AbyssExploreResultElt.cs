using UnityEngine;
using UnityEngine.UI;
using JClass;

/// <summary>
/// One step of an abyss exploration result (PageAbyssExploreResult, "AbyssExploreResultElt"
/// view): the step, its gold and abyss points, and the number of things it dropped.
/// </summary>
public class AbyssExploreResultElt : MonoBehaviour
{
	Text textStep;
	Text textGold;
	Text textPoint;
	Text textDrop;

	void Awake()
	{
		Smart.BeginSearch(this);
		textStep = Smart.CHILD<Text>("Step");
		textGold = Smart.CHILD<Text>("Gold");
		textPoint = Smart.CHILD<Text>("Point");
		textDrop = Smart.CHILD<Text>("Drop");
	}

	public void Set(JAbyssRewardInfo info)
	{
		textStep.text = info.m_byStep.ToString();
		textGold.text = info.m_nGold.ToString();
		textPoint.text = info.m_nAbyssPoint.ToString();

		int drops = 0;
		JDropInfo drop = info.m_jDropInfo;
		if (drop != null)
			drops = drop.m_listUnitInfo.Count + drop.m_listUnitPieceInfo.Count + drop.m_listItemInfo.Count
				+ drop.m_listItemPieceInfo.Count + drop.m_listConsumeItemInfo.Count + drop.m_listSpiritStoneInfo.Count;
		textDrop.text = drops.ToString();
	}
}
