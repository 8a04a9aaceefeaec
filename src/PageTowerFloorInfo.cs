using JDict;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PageTowerFloorInfo : PageTiny {
	public static PageTowerFloorInfo obj;

	public Text m_txtFloor;
	public RectTransform m_rtEnemyList;
	public Text m_txtBattleDesc;
	public Text m_txtEnemyEff;
	public Text m_txtFieldEff;
	public Transform m_trMagicEff;
	public Text m_txtMagicEffCnt;
	public List<Text> m_txtListTopScore;
	public List<Text> m_txtListTopRank;

	private JDictTowerFloorInfo m_dictFloor;

	void OnEnable() {
		obj = this;
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		if(obj == this) obj = null;
	}

	protected override void Start() {
		base.Start();
		_SetCurFloor();
	}

	void _SetCurFloor() {
		if(PageTower.obj == null) return;
		m_txtMagicEffCnt.text = STR.Get("UI1433", PageTower.infoToday.m_listTodayBuff.Count.ToString());
		m_dictFloor = Info.Tower.GetFloorInfo(PageTower.curFloor);
		if(null == m_dictFloor) return;

		m_txtFloor.text =	STR.Get("UI1376", m_dictFloor.m_byFloor.ToString()) + 
							" <color=#ffffff>" + m_dictFloor.m_strFloorName + "</color>";

		string elt = string.Empty;
		string battleDesc = string.Empty;
		int cnt = 0;
		switch(m_dictFloor.m_eBattleType) {
		case ETwrFloorType.Adv: 	// 1VN 승급전
			elt = "TowerEnemyElt1vN";
			battleDesc = STR.Get("UI1378");
			cnt = 3;
			break;
		case ETwrFloorType.Abyss: 	// 3VN 심해전
			elt = "TowerEnemyElt3v3";
			battleDesc = STR.Get("UI1379");
			cnt = 1;
			break;
		case ETwrFloorType.Mine: 	// 3VN 채굴전
			elt = "TowerEnemyElt3v3";
			battleDesc = STR.Get("UI1380");
			cnt = 1;
			break;
		case ETwrFloorType.Arena:
			elt = "TowerEnemyElt9v9";
			battleDesc = STR.Get("UI1381");
			cnt = 3;
			break;
		}
		float y = -30;
		for(int i=0; i<cnt; i++) {
			if(i < PageTower.infoCurFloor.m_listBot.Count) {
				GameObject go	= (GameObject)GameObject.Instantiate(UIContainer.single.Get(elt));
				TowerEnemyElt e	= go.GetComponent<TowerEnemyElt>();
				RectTransform rt = go.transform as RectTransform;
				rt.SetParent(m_rtEnemyList);
				UtilSys.JUtil.InitTransform(rt.transform);
				rt.anchoredPosition = new Vector2(0, y);
				e.SetFloorInfo(PageTower.curFloor);
				if(m_dictFloor.m_eBattleType == ETwrFloorType.Adv) { // 승급전이면 보스아이콘 보여줌
					e.SetEnemyInfo(i, (short)m_dictFloor.m_sBossID, PageTower.infoCurFloor.m_listBot[i]);
				} else {
					e.SetEnemyInfo(i, PageTower.infoCurFloor.m_listBot);
				}

				y -= rt.rect.height + 10f;
			}
		}

		m_txtBattleDesc.text = battleDesc; 
		m_txtEnemyEff.text = STR.Get("UI1383") + " " + Info.GetTowerBuffName((short)m_dictFloor.m_sEnemyBuffID);
		m_txtFieldEff.text = STR.Get("UI1384") + " " + Info.GetTowerFieldBuff(m_dictFloor).ToString();

		for(int i=0; i<m_txtListTopScore.Count; i++) {
			m_txtListTopScore[i].text = Info.GetScoreSTR(PageTower.floorTopScore.GetScore(i), m_dictFloor.GetMaxScore(i));
		}
		for(int i=0; i<m_txtListTopRank.Count; i++) {
			float maxScore = m_dictFloor.GetMaxScore(i);
			float rate = (PageTower.floorTopScore.GetScore(i) / Mathf.Max(1f, maxScore));
			m_txtListTopRank[i].text = Info.GetScoreColorSTR(rate);
		}

		_set_tower_buff_elt();
	}

	string _getRateText(float rate) {
		if(rate <= 0f) return "F";
		else if(rate < 0.2f) return "D";
		else if(rate < 0.5f) return "C";
		else if(rate < 0.8f) return "B";
		else if(rate < 1f) return "A";
		else return "S";
	}

	Color _getRateColor(float rate) {
		if(rate <= 0f) return Color.grey;
		else if(rate < 0.2f) return Color.red;
		else if(rate < 0.5f) return new Color(1f, .37f, 0f);
		else if(rate < 0.8f) return new Color(1f, .85f, .35f);
		else if(rate < 1f) return new Color(.709f, .925f, .219f);
		else return Color.green;
	}

	//인게임 MagicEffectElt와 MagicBoard의 MagicEffectElt가 다르게 세팅해서[..애초에 베이스가 다른게 나쁜 설계;;]
	//SetEff 함수가 공용되지 앉고 처리하기 어려우니 일단 여기서 페이지에 필요한부분만 수동으로[..] 셋팅~
	void _set_tower_buff_elt() {
		GameObject go	= (GameObject)GameObject.Instantiate(UIContainer.single.Get("MagicEffectElt"));
		go.name = "BuffIcon";
		RectTransform rt = go.transform as RectTransform;
		rt.SetParent(m_trMagicEff);
		UtilSys.JUtil.InitTransform(rt);

		JDictMagicEffectInfo	effInfoBuf = PageTower.GetTodayMagicEffect();
		MagicEffectElt	eltBuff = go.GetComponent<MagicEffectElt>();
		eltBuff.SetEff((short)effInfoBuf.m_sID, effInfoBuf, 1, 1, -1f, 1f);
	}

	public void OnStart() {
#if UNITY_EDITOR
		Debug.LogFormat("OnStart. FloorEliteType : {0}", m_dictFloor.m_eBattleType);
#endif
		switch(m_dictFloor.m_eBattleType) {
		case ETwrFloorType.Adv:				//승급전
			Info.OpenPageSetParty(PartyType.TWR_Battle);
			break;
		case ETwrFloorType.Abyss:			//심해전
			Info.OpenPageSetParty(PartyType.TWR_Abyss);
			break;
		case ETwrFloorType.Mine:			//채굴전
			Info.OpenPageSetParty(PartyType.TWR_Mine);
			break;
		case ETwrFloorType.Arena:
			Info.InitTowerArenaInfo();
			PageArenaSetParty.OpenSetParty(PartyType.TWR_Arena_1, false, false);
			break;
		}
	}

	public void OnHelpScore() {
		PageMgr.AddHelp(EHelpType.eTowerScore);
	}
}
