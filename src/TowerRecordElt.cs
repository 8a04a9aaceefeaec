using UnityEngine;
using UnityEngine.UI;
using JClass;

/// <summary>
/// One floor of the tower record list (PageTowerRecordList, "TowerRecordElt" view): the floor and
/// its best score, or "now" for the floor being climbed.
/// </summary>
public class TowerRecordElt : MonoBehaviour
{
	Text textFloor;
	Text textScore;
	GameObject objNow;

	void Awake()
	{
		Smart.BeginSearch(this);
		textFloor = Smart.CHILD<Text>("Floor");
		textScore = Smart.CHILD<Text>("Score");
		objNow = Smart.CHILD<Transform>("Now").gameObject;
	}

	public void SetInfo(JTowerFloorRecord rec)
	{
		textFloor.text = STR.Get("UI1416", rec.m_byFloor.ToString());
		textScore.text = rec.m_jBestScore != null ? rec.m_jBestScore.m_nTotalScore.ToString() : "0";
		objNow.SetActive(false);
	}

	public void SetNow(byte byFloor)
	{
		textFloor.text = STR.Get("UI1416", byFloor.ToString());
		textScore.text = string.Empty;
		objNow.SetActive(true);
	}
}
