using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// "PopupLabyrinthBattleSkip": settles a labyrinth encounter without fighting it (from the party
/// setup of the encounter, "lby_skip"). The encounter is reported won with the party's HP as it
/// is; skipHPChanges keeps each unit's HP before and after for the battle title, whose back button
/// then closes the title and shows the play UI it hid (the pad) again (FinishSkip), the player
/// still standing in the field.
/// </summary>
public class PageLabyrinthBattleSkip : PageTiny
{
	public struct SkipHPChange
	{
		public short unitID;
		public float rateS;
		public float rateE;
	}

	public static PageLabyrinthBattleSkip obj;

	[HideInInspector] public SkipHPChange[] skipHPChanges = new SkipHPChange[0];

	protected override void Awake()
	{
		obj = this;
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();

		List<long> party = Info.partyList.GetPartyAsList(true);
		skipHPChanges = new SkipHPChange[party.Count];
		Dictionary<long, float> dictUnitHP = new Dictionary<long, float>();
		bool alive = false;

		for (int i = 0; i < party.Count; i++)
		{
			skipHPChanges[i].unitID = -1;
			JClass.JUnitInfo unit = Info.GetUnitInfo(party[i]);
			if (unit == null)
				continue;

			float rate = Info.lbyFieldProg.GetHPRate(party[i]);
			skipHPChanges[i].unitID = (short)unit.m_sUnitID;
			skipHPChanges[i].rateS = rate;
			skipHPChanges[i].rateE = rate;
			dictUnitHP.Add(party[i], rate);
			if (rate > 0f)
				alive = true;
		}

		Info.curLbyBattle.SetResult(alive);
		FenviDex.JNetClient.Obj.LabyrinthDunFinish_REQ(alive, Info.curLbyBattle.encountDunID, Info.curLbyBattle.curIdx, dictUnitHP);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this)
			obj = null;
	}

	public static void FinishSkip()
	{
		if (PageBattleTitle.obj != null)
			PageMgr.RemoveTop(PageBattleTitle.obj);
		if (PagePlay.obj != null)
			PagePlay.obj.ShowUI();
	}
}
