using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Root page of the team battles (the BattleTeam scene: arena, skirmish, mine robbery, tower
/// arena, Letti arena). It shows both sides' nicks, a portrait with an HP bar for each unit
/// ("Friendly/Unit0".., "Enemy/Unit0".., each with "Portrait" and "HP"), and the round wins of
/// the best-of-three contents (objFriendlyWin, objEnemyWin). In the Letti arena the units fight
/// one after another; the portraits of units that fell are greyed.
/// </summary>
public class PagePlayTeam : PagePlay
{
	class PortraitUI
	{
		public Transform root;
		public Image imgPortrait;
		public Image imgHP;
		public int uid = -1;
	}

	public static new PagePlayTeam obj;

	public GameObject[] objFriendlyWin;
	public GameObject[] objEnemyWin;
	public Text textNickFriendly;
	public Text textNickEnemy;
	public Transform trFriendly;
	public Transform trEnemy;

	List<PortraitUI> listFriendly = new List<PortraitUI>();
	List<PortraitUI> listEnemy = new List<PortraitUI>();

	protected override void OnEnable()
	{
		base.OnEnable();
		obj = this;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this)
			obj = null;
	}

	protected override void Awake()
	{
		base.Awake();

		_collect(trFriendly, listFriendly);
		_collect(trEnemy, listEnemy);

		foreach (GameObject go in objFriendlyWin) go.SetActive(false);
		foreach (GameObject go in objEnemyWin) go.SetActive(false);
	}

	protected override void Start()
	{
		base.Start();

		if (textNickFriendly) textNickFriendly.text = GetVSNick(true);
		if (textNickEnemy) textNickEnemy.text = GetVSNick(false);
		SetWinCount();
	}

	void _collect(Transform tr, List<PortraitUI> list)
	{
		if (tr == null)
			return;
		for (int i = 0; i < tr.childCount; i++)
		{
			Transform child = tr.FindChild("Unit" + i);
			if (child == null)
				break;
			PortraitUI ui = new PortraitUI();
			ui.root = child;
			ui.imgPortrait = Any.CHILD<Image>(child, "Portrait");
			ui.imgHP = Any.CHILD<Image>(child, "HP");
			child.gameObject.SetActive(false);
			list.Add(ui);
		}
	}

	public virtual string GetVSNick(bool friendly)
	{
		if (friendly)
			return Info.jAccountInfo.m_strNick;

		if (World.single == null)
			return string.Empty;

		switch (World.single.m_eWorldType)
		{
			case World.Type.Arena:		return Info.jArenaEnemyInfo != null ? Info.jArenaEnemyInfo.GetName() : string.Empty;
			case World.Type.Skirmish:	return Info.jSkirmishEnemyInfo != null ? Info.jSkirmishEnemyInfo.m_strNick : string.Empty;
			case World.Type.MineRob:	return Info.mineRobEnemyNick;
			default:					return string.Empty;
		}
	}

	/// <summary>Lights the round wins of each side in the arena and skirmish (two marks each).</summary>
	public virtual void SetWinCount()
	{
		if (World.single == null)
			return;

		int win = 0, lose = 0;
		switch (World.single.m_eWorldType)
		{
			case World.Type.Arena:
				win = Info.arenaResult.winCount;
				lose = Info.arenaResult.loseCount;
				break;
			case World.Type.Skirmish:
				win = Info.skirmishResult.winCount;
				lose = Info.skirmishResult.loseCount;
				break;
		}

		for (int i = 0; i < objFriendlyWin.Length; i++) objFriendlyWin[i].SetActive(i < win);
		for (int i = 0; i < objEnemyWin.Length; i++) objEnemyWin[i].SetActive(i < lose);
	}

	/// <summary>Shows a portrait for each unit of both sides, in the world's order (its heroes and enemies, placed before they register in UnitBattle.Start).</summary>
	public void SetInfo()
	{
		if (World.single == null)
			return;
		_set_side(listFriendly, World.single.heroes);
		_set_side(listEnemy, World.single.enemies);
	}

	void _set_side(List<PortraitUI> list, IList<UnitBattle> units)
	{
		for (int i = 0; i < list.Count; i++)
		{
			bool has = i < units.Count && units[i] != null;
			list[i].root.gameObject.SetActive(has);
			if (!has)
			{
				list[i].uid = -1;
				continue;
			}
			_set_portrait(list[i], units[i]);
		}
	}

	void _set_portrait(PortraitUI ui, UnitBattle unit)
	{
		ui.uid = unit.uid;
		ui.root.gameObject.SetActive(true);
		if (unit.info != null)
			ui.imgPortrait.sprite = ContainerSys.TexContainer.single.GetSprite(unit.info.m_strIcon + "_R");
		ui.imgHP.fillAmount = unit.GetCurHPRate();
	}

	PortraitUI _find(bool friendly, int uid, out int idx)
	{
		List<PortraitUI> list = friendly ? listFriendly : listEnemy;
		for (idx = 0; idx < list.Count; idx++)
			if (list[idx].uid == uid)
				return list[idx];
		idx = -1;
		return null;
	}

	public void SetHP(bool friendly, int uid, float rate, bool byBuff, bool isHeal)
	{
		int idx;
		PortraitUI ui = _find(friendly, uid, out idx);
		if (ui == null)
			return;

		ui.imgHP.fillAmount = rate;
		if (byBuff)
			AddPortraitEff(ui.imgPortrait.transform, idx, friendly, isHeal);
	}

	/// <summary>Letti arena: the unit that fell gives its portrait to the unit that tags in.</summary>
	public void LettiArena_ChangePorait(UnitBattle dead_unit, UnitBattle nextUnit)
	{
		int idx;
		PortraitUI ui = _find(dead_unit.friendly, dead_unit.uid, out idx);
		if (ui == null || nextUnit == null)
			return;
		_set_portrait(ui, nextUnit);
	}

	/// <summary>Letti arena: marks the portraits of the units that fight now.</summary>
	public void LettiArenaRefreshUI(bool init = false)
	{
		if (World.single == null)
			return;
		if (init)
			SetInfo();
		_mark_fighting(listFriendly, World.single.heroes);
		_mark_fighting(listEnemy, World.single.enemies);
	}

	void _mark_fighting(List<PortraitUI> list, UnitBattle[] units)
	{
		foreach (PortraitUI ui in list)
		{
			if (ui.uid == -1)
				continue;
			UnitBattle unit = System.Array.Find(units, u => u != null && u.uid == ui.uid);
			UIEnabler.Set(ui.root.gameObject, unit != null && unit.GetCurHPRate() > 0f, true);
		}
	}

	/// <summary>Letti arena: the player picked the unit that tags in next; the marks are redrawn.</summary>
	public void LettiArena_UpdateNextUnit()
	{
		LettiArenaRefreshUI();
	}
}
