/*
 * Sets up an automatic mine-rob search from three toggle-and-scrollbar pairs (gold, exp, battle
 * score) and a three-slot rob party. Awake wires each scrollbar to a handler that switches its
 * toggle on for nonzero values and then redraws through UpdateValue. Start derives the scrollbar
 * ranges from the sum of the account's three best unit battle scores, fills the party slots and
 * restores the saved settings. StartTargetResearch validates the choices and copies them into
 * Info.mineRobAutoInfo. On destroy, the settings are saved to PlayerPrefs, with -1 marking a
 * disabled option.
 */
using System;
using System.Collections.Generic;
using JClass;
using JEvtSys;
using FenviDex;
using UnityEngine;
using UnityEngine.UI;
using UtilSys;

public class PageGatherAuto : PageTiny
{
	const string GATHERAUTO_GOLD_KEY = "gatherauto_gold_key";
	const string GATHERAUTO_EXP_KEY = "gatherauto_exp_key";
	const string GATHERAUTO_BATTLESCORE_KEY = "gatherauto_battlescore_key";

	/// <summary>
	/// Holds the live page; OnDestroy clears it only while it still refers to this instance, so an
	/// older page never unregisters a newer one.
	/// </summary>
	public static PageGatherAuto obj;

	public Toggle m_tgGold;
	public Toggle m_tgExp;
	public Toggle m_tgBattleScore;

	public Text m_txtMyBattleScore;

	public TextFit m_txtGoldCnt;
	public TextFit m_txtExpCnt;
	public TextFit m_txtBattleScoreCnt;

	public Image m_imgGold;
	public Image m_imgExp;

	public GaugeScrollBar m_ScrollGold;
	public GaugeScrollBar m_ScrollExp;
	public GaugeScrollBar m_ScrollBattleScore;

	public RectTransform m_UnitInfo;	// The UI for showing units

	const int INFLATION_MIN_GOLD = 1000;	// Minimum gold
	const int INFLATION_MIN_BATTLESCORE = 500;	// Minimum battle score

	int nMyBattleScore;

	int nGoldMaxAmount;
	int nExpMaxAmount;
	int nBattleScoreMaxAmount;
	int nBattleScoreMinAmount;

	/// <summary>
	/// Array for three units who will go to do mining
	/// </summary>
	DynamicSlot[] listDwravenUnit = new DynamicSlot[3];

	void OnEnable()
	{
		obj = this;
	}

	protected override void OnDestroy()
	{
		// Persists the current toggles and bar positions so the next Start can restore them.
		save_playerpref_gatherauto();

		base.OnDestroy();

		if (obj == this)
		{
			obj = null;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		// Scrollbar moving event
		m_ScrollGold.callbackValueChange = OnGoldValueChange;
		m_ScrollExp.callbackValueChange = OnExpValueChange;
		m_ScrollBattleScore.callbackValueChange = OnBattleScoreValueChange;

		InitUnitSlot();

		Info.mineRobAutoInfo.Init();
	}

	protected override void Start()
	{
		base.Start();

		// Example: a total of 10000 gives a 30% cut of ceil(3000) = 3000, so the battle-score
		// range runs from 7000 to 10000 in steps of 500.
		int swapBattleScore = Top3BattleScore();

		// Gold and exp caps are the dictionary's maximum mine gain for kind 0 or 1 at this battle
		// score, scaled by the rob rate and rounded up.
		nGoldMaxAmount = Mathf.CeilToInt(Info.Dict.Mine_MaxGain(0, swapBattleScore) * Info.Statics.m_fMineRobRate);
		nExpMaxAmount = Mathf.CeilToInt(Info.Dict.Mine_MaxGain(1, swapBattleScore) * Info.Statics.m_fMineRobRate);
		int nInflationBattle = Mathf.CeilToInt(swapBattleScore * 0.3f);
		nBattleScoreMaxAmount = swapBattleScore;
		nBattleScoreMinAmount = swapBattleScore - nInflationBattle;

		// Rounds the gold cap up to a whole multiple of the 1000 gold step; for example, 2345
		// becomes ceil(2.345) * 1000 = 3000.
		nGoldMaxAmount = Mathf.CeilToInt(nGoldMaxAmount / 1000f) * INFLATION_MIN_GOLD;

		// Set max values
		m_ScrollGold.SetScrollMaxValue(nGoldMaxAmount, INFLATION_MIN_GOLD);
		m_ScrollExp.SetScrollMaxValue(nExpMaxAmount, 1);
		m_ScrollBattleScore.SetScrollMinMaxValue(nBattleScoreMinAmount, nBattleScoreMaxAmount, INFLATION_MIN_BATTLESCORE, false);

		RefreshUnitSlot();

		// Load uer setting from playerpref
		load_playerpref_gatherauto();
	}

	/// <summary>
	/// An enabled option shows its scrollbar value, with battle score using the min-max value. A
	/// disabled one shows its off string, is drawn grey and has its bar reset to 0. If that reset
	/// comes back through callbackValueChange, the zero value leaves the toggle off.
	/// </summary>
	public void UpdateValue()
	{
		if (m_tgGold.isOn)
		{
			m_txtGoldCnt.SetText(STR.Get("UI1602",
				m_ScrollGold.GetScrollValue().ToString()));
		}
		else
		{
			m_txtGoldCnt.SetText(STR.Get("UI1609"));
			m_ScrollGold.OnValueChanged(0);
		}
		m_imgGold.color = (m_tgGold.isOn ? Color.white : Color.gray);
		m_txtGoldCnt.SetColor(m_imgGold.color);

		if (m_tgExp.isOn)
		{
			m_txtExpCnt.SetText(STR.Get("UI1602",
				m_ScrollExp.GetScrollValue().ToString()));
		}
		else
		{
			m_txtExpCnt.SetText(STR.Get("UI1609"));
			m_ScrollExp.OnValueChanged(0);
		}
		m_imgExp.color = (m_tgExp.isOn ? Color.white : Color.gray);
		m_txtExpCnt.SetColor(m_imgExp.color);

		if (m_tgBattleScore.isOn)
		{
			m_txtBattleScoreCnt.SetText(STR.Get("UI1670", m_ScrollBattleScore.GetScrollMinMaxValue().ToString()));
		}
		else
		{
			m_txtBattleScoreCnt.SetText(STR.Get("UI1677"));
			m_ScrollBattleScore.OnValueChanged(0);
		}
		m_txtBattleScoreCnt.SetColor((m_tgBattleScore.isOn) ? Color.white : Color.gray);

	}

	/// <summary>
	/// Sorts ascending, reverses to descending and sums at most the first three scores; no units
	/// gives 0. Example: scores 500, 1200, 800 and 300 give 1200 + 800 + 500 = 2500.
	/// </summary>
	int Top3BattleScore()
	{
		int top3BattleScore = 0;
		List<int> listBattle = new List<int>();
		foreach(JUnitInfo eachUnit in Info.jAccountInfo.m_dictUnit.Values) {
			listBattle.Add (Info.Dict.GetUnitBattleScore(eachUnit));
		}

		listBattle.Sort();
		listBattle.Reverse();

		for (int i = 0; i < listBattle.Count; i++)
		{
			if(i >= 3)	// Three units only
				break;
			top3BattleScore += listBattle[i];
		}

		return top3BattleScore;
	}
		
	/// <summary>
	/// Expects children named DynamicSlot0 to DynamicSlot2 under m_UnitInfo; their buttons start
	/// disabled.
	/// </summary>
	void InitUnitSlot()
	{
		for (int i = 0; i < listDwravenUnit.Length; i++)
		{
			string strSlotName = "DynamicSlot" + i;
			listDwravenUnit[i] = m_UnitInfo.FindChild(strSlotName).GetComponent<DynamicSlot>();

			listDwravenUnit[i].Init();
			listDwravenUnit[i].SetBtnEnable(false);
		}
	}

	/// <summary>
	/// Set battle scores of selected units
	/// </summary>
	void SetSelectUnitBattleScore()
	{
		// Sums the battle scores of whichever party type is current, skipping UIDs without unit
		// info; RefreshUnitSlot selects DwarvenRob before calling this.
		nMyBattleScore = 0;

		long[] arrUnitUID = Info.partyList.GetUnitUIDArray();

		if (arrUnitUID.Length > 0)
		{
			for (int i = 0; i < arrUnitUID.Length; i++)
			{
				JUnitInfo unit = Info.GetUnitInfo(arrUnitUID[i]);
				if (unit != null)
				{
					nMyBattleScore += Info.Dict.GetUnitBattleScore(unit);
				}
			}
		}
		m_txtMyBattleScore.text = STR.Get("UI0052", nMyBattleScore.ToString());
	}

	/// <summary>
	/// Update the status of three units
	/// </summary>
	public void RefreshUnitSlot()
	{
		Info.partyList.SetCurPartyType(PartyType.DwarvenRob);

		for (int i = 0; i < listDwravenUnit.Length; i++)
		{
			listDwravenUnit[i].slotType = DynamicSlot.ESlotType.DwarvenPartyList;

			long nUnitUID = Info.partyList.GetUnitUID(i);
			JUnitInfo unit = Info.GetUnitInfo(nUnitUID);
			// A slot index with no unit info is reset to its empty state.
			if (unit != null)
			{
				listDwravenUnit[i].SetUnitInfo(unit);
			}
			else
			{
				listDwravenUnit[i].Init();
			}
		}

		SetSelectUnitBattleScore();
	}

	public void OnGoldValueChange(float val)
	{
		if (m_tgGold.isOn == false && val != 0f)
			m_tgGold.isOn = true;

		UpdateValue();
	}

	public void OnExpValueChange(float val)
	{
		if (m_tgExp.isOn == false && val != 0f)
			m_tgExp.isOn = true;

		UpdateValue();
	}

	public void OnBattleScoreValueChange(float val)
	{
		if (m_tgBattleScore.isOn == false && val != 0f)
			m_tgBattleScore.isOn = true;

		UpdateValue();
	}

	public void SetUnitSlot()
	{
		Info.OpenPageSetParty(PartyType.DwarvenRob);
	}

	public void StartTargetResearch()
	{
		// At least one of gold or exp must be enabled; battle score alone is rejected with a
		// message.
		if (m_tgGold.isOn == false && m_tgExp.isOn == false)
		{
			PageMgr.AddSystemMessage("UI1608");
			return;
		}

		// The party type is switched before the emptiness check so that it tests the rob party.
		Info.partyList.SetCurPartyType(PartyType.DwarvenRob);

		if (Info.jAccountInfo != null)
			if (Info.partyList.IsEmpty() == true)
			{
				PageMgr.AddSystemMessage("UI0050");
				return;
			}
				
		if(Info.jAccountInfo.m_nGold < Info.Mine.GetSearchCost((byte)Info.accountLv))
		{
			PageMgr.AddSystemMessage("eFRET_MONEY_NOT_ENOUGH");
			return;
		}

		// Set the order
		Info.mineRobAutoInfo.m_bAuto = true;
		// Copies the toggles and current scrollbar values into the shared auto-search state; the
		// search popup is opened and this page removed afterwards.
		Info.mineRobAutoInfo.m_bGold = m_tgGold.isOn;
		Info.mineRobAutoInfo.m_bExp = m_tgExp.isOn;
		Info.mineRobAutoInfo.m_bBattleScore = m_tgBattleScore.isOn;
		Info.mineRobAutoInfo.m_nSearchGold = m_ScrollGold.GetScrollValue();
		Info.mineRobAutoInfo.m_nSearchExp = m_ScrollExp.GetScrollValue();
		Info.mineRobAutoInfo.m_nSearchBattleScore = m_ScrollBattleScore.GetScrollMinMaxValue();

		PageMgr.Add("PopupResearchMineAuto");
		PageMgr.RemoveTop(this);
	}

	void load_playerpref_gatherauto()
	{
		// A missing key leaves -1, which turns the toggle off. A saved value of 0 or more turns it
		// on. The toggles are set before the bars, so the value handlers see the restored toggle
		// state.
		float _valGold = -1f;
		float _valExp = -1f;
		float _valBattleScore = -1f;

		if (PlayerPrefs.HasKey(GATHERAUTO_GOLD_KEY))
			_valGold = PlayerPrefs.GetFloat(GATHERAUTO_GOLD_KEY);

		if (PlayerPrefs.HasKey(GATHERAUTO_EXP_KEY))
			_valExp = PlayerPrefs.GetFloat(GATHERAUTO_EXP_KEY);

		if (PlayerPrefs.HasKey(GATHERAUTO_BATTLESCORE_KEY))
			_valBattleScore = PlayerPrefs.GetFloat(GATHERAUTO_BATTLESCORE_KEY);

		m_tgGold.isOn = _valGold >= 0f;
		m_tgExp.isOn = _valExp >= 0f;
		m_tgBattleScore.isOn = _valBattleScore >= 0f;

		m_ScrollGold.OnValueChanged(_valGold);
		m_ScrollExp.OnValueChanged(_valExp);
		m_ScrollBattleScore.OnValueChanged(_valBattleScore);
	}

	void save_playerpref_gatherauto()
	{
		// Stores the raw bar position (GetScrollBarValue, not GetScrollValue) for enabled options
		// and -1 for disabled ones, as load_playerpref_gatherauto expects.
		float _valGold = (m_tgGold.isOn) ? m_ScrollGold.GetScrollBarValue() : -1f;
		float _valExp = (m_tgExp.isOn) ? m_ScrollExp.GetScrollBarValue() : -1f;
		float _valBattleScore = (m_tgBattleScore.isOn) ? m_ScrollBattleScore.GetScrollBarValue() : -1f;

		PlayerPrefs.SetFloat(GATHERAUTO_GOLD_KEY, _valGold);
		PlayerPrefs.SetFloat(GATHERAUTO_EXP_KEY, _valExp);
		PlayerPrefs.SetFloat(GATHERAUTO_BATTLESCORE_KEY, _valBattleScore);
	}
}
