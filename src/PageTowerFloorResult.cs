/*
 * Shows the floor's best and current tower scores for each score index, plus an indicator
 * comparing the two. The three Text lists are indexed together, so any length mismatch logs an
 * error and shows nothing.
 */
using JClass;
using JDict;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PageTowerFloorResult : PageTiny {
	public static PageTowerFloorResult obj;

	public List<Text> m_txtListTopScore;
	public List<Text> m_txtListCurScore;
	public List<Text> m_txtListIndicator;

	void OnEnable() {
		obj = this;
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		if(obj == this) obj = null;
	}

	public void SetCurDetailFloorInfo(JScoreInfo infoScore) {
		if(m_txtListTopScore.Count != m_txtListCurScore.Count || m_txtListTopScore.Count != m_txtListIndicator.Count) {
			Debug.LogError("UI does not referenced! " 
						+ "\nm_txtListTopScore: " + m_txtListTopScore.Count
						+ "\nm_txtListCurScore: " + m_txtListCurScore.Count
						+ "\nm_txtListIndicator: " + m_txtListIndicator.Count);
			return;
		}

		JDictTowerFloorInfo dictFloor = Info.Tower.GetFloorInfo(PageTower.curFloor);
		// Without floor info the texts are left unchanged.
		if(null == dictFloor) return;

		for(int i=0; i<m_txtListTopScore.Count; i++) {
			// The same index i selects the top score, the current score and the maximum for that
			// category.
			m_txtListTopScore[i].text = Info.GetScoreSTR(PageTower.floorTopScore.GetScore(i), dictFloor.GetMaxScore(i));
			m_txtListCurScore[i].text = Info.GetScoreSTR(infoScore.GetScore(i), dictFloor.GetMaxScore(i));
			m_txtListIndicator[i].text = Info.GetScoreIndicator(infoScore.GetScore(i), PageTower.floorTopScore.GetScore(i));
		}
	}

}
