using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using JDefine;

/// <summary>
/// Base of the party setup popups (PageSetParty, PageArenaSetParty, PageSetPartySpirit,
/// PageSetPartyLettiArena): the party type being set, the inventory tab (own units or, in the
/// tower, hired helpers) and the slot view and slot type the inventory uses. The view's tab
/// buttons send "tab,N".
/// </summary>
public class PageSetPartyCommon : PageTiny
{
	public enum ESetType
	{
		eInven,
		eParty,
	}

	public string slotPrefabName = "DynamicSlot";

	protected PartyType m_basePartyType = PartyType.Battle;
	protected EPartyTabType m_curTabType = (EPartyTabType)0;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	public override void Hide(bool destroy)
	{
		base.Hide(destroy);
	}

	/// <summary>The inventory slot type for the party type and tab; the party's own slots use the next value.</summary>
	public virtual DynamicSlot.ESlotType GetCurSlotType()
	{
		switch (m_basePartyType)
		{
			case PartyType.Labyrinth:		return DynamicSlot.ESlotType.UnitLbyInven;
			case PartyType.Abyss:
			case PartyType.AbyssExplorer:	return DynamicSlot.ESlotType.AbyssPartyInven;
			case PartyType.DwarvenMine:
			case PartyType.DwarvenRob:		return DynamicSlot.ESlotType.DwarvenPartyInven;
			case PartyType.TWR_Battle:
			case PartyType.TWR_Abyss:
			case PartyType.TWR_Mine:		return DynamicSlot.ESlotType.TowerPartyInven;
			case PartyType.TWR_Arena_1:
			case PartyType.TWR_Arena_2:
			case PartyType.TWR_Arena_3:		return DynamicSlot.ESlotType.TowerArenaPartyInven;
			case PartyType.Arena_1:
			case PartyType.Arena_2:
			case PartyType.Arena_3:
			case PartyType.Skirmish_1:
			case PartyType.Skirmish_2:
			case PartyType.Skirmish_3:
			case PartyType.WorldRaid_1:
			case PartyType.WorldRaid_2:
			case PartyType.WorldRaid_3:		return DynamicSlot.ESlotType.ArenaPartyInven;
			case PartyType.EternityForest:	return DynamicSlot.ESlotType.EternityForestPartyInven;
			case PartyType.LettiArena:		return DynamicSlot.ESlotType.LettiArenaPartyInven;
			case PartyType.Spirit:			return DynamicSlot.ESlotType.SpiritPartyInven;
			default:						return DynamicSlot.ESlotType.UnitPartyInven;
		}
	}

	public DynamicSlot.ESlotType GetCurListSlotType()
	{
		return (DynamicSlot.ESlotType)((int)GetCurSlotType() + 1);
	}

	/// <summary>Fills the inventory with the player's own units.</summary>
	public virtual void SetInvenSlot(bool scrollBarPos = false)
	{
		m_curTabType = (EPartyTabType)0;
	}

	/// <summary>Fills the inventory with the tower's helpers.</summary>
	public virtual void SetTowerHelperInvenSlot()
	{
		m_curTabType = EPartyTabType.eTower_Helper;
	}

	public virtual void ChangeTab(int nTabID)
	{
		if ((EPartyTabType)nTabID == EPartyTabType.eTower_Helper)
			SetTowerHelperInvenSlot();
		else
			SetInvenSlot(true);
	}

	public override void ExcuteCommand(string cmd)
	{
		string[] arg = cmd.Split(',');
		if (arg[0] == "tab" && arg.Length > 1)
		{
			ChangeTab(int.Parse(arg[1]));
			return;
		}

		base.ExcuteCommand(cmd);
	}
}
