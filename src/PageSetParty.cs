using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using JDefine;
using JClass;
using JDict;
using FenviDex;

/// <summary>
/// "PopupSetParty": sets the party of one content (SetPartyType) from the player's units, and
/// where the content takes a helper, from the guild helpers (HelperList_REQ, tab 1). Every change
/// is kept in Info.partyList. The start button ("start") sends what the content needs next: the
/// dungeon start requests with the chosen helper, the team set requests of the PVP and raid
/// contents, or the battle start itself.
/// </summary>
public class PageSetParty : PageSetPartyCommon
{
	const int MAX_PARTY_SLOT = 10;
	const int TAB_HELPER = 1;

	public static PageSetParty obj;

	public SetPartyInven uiInven;

	List<DynamicSlot> listPartySlot = new List<DynamicSlot>();
	Text textAtk;
	Text textTitle;
	GameObject objTabHelper;
	GameObject objBtnSkip;

	bool bHelperTab;

	protected override void Awake()
	{
		obj = this;
		base.Awake();

		Smart.BeginSearch(this);
		Smart.IN("Board");
		textTitle = Smart.CHILD<Text>("Title");
		objTabHelper = Smart.CHILD("TabHelper").gameObject;
		objBtnSkip = Smart.CHILD("BtnSkip").gameObject;
		Smart.IN("PartyInfo");
		textAtk = Smart.CHILD<Text>("Atk");
		Smart.OUT();
		Smart.OUT();

		Transform trParty = Any.CHILD(transform, "Board/PartyInfo");
		for (int i = 0; i < MAX_PARTY_SLOT; i++)
		{
			Transform tr = trParty.FindChild("PartySlot" + i);
			if (tr == null)
				break;
			listPartySlot.Add(tr.GetComponent<DynamicSlot>());
		}
	}

	protected override void Start()
	{
		base.Start();
		SetInvenSlot(true);
		PageMgr.CheckAutoStartTalkBox(EAutoStartType.eDungeonStart, "PageSetParty");
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (obj == this)
			obj = null;
	}

	bool useHelper
	{
		get { return m_basePartyType == PartyType.Battle || m_basePartyType == PartyType.Abyss; }
	}

	int maxCount { get { return Info.partyList.GetPartyMaxCount(m_basePartyType); } }

	public void SetPartyType(PartyType type)
	{
		m_basePartyType = type;
		Info.partyList.SetCurPartyType(type);
		// Units that cannot fight any more in this content (no HP left) leave the saved party.
		Info.partyList.CheckDisableUnit();
		Info.partyList.SaveToPlayerPrefs();

		objTabHelper.SetActive(useHelper);
		objBtnSkip.SetActive(m_basePartyType == PartyType.Labyrinth);
		textTitle.text = STR.Get("UI0209", Info.partyList.GetPartyCount().ToString(), maxCount.ToString());

		for (int i = 0; i < listPartySlot.Count; i++)
		{
			listPartySlot[i].gameObject.SetActive(i < maxCount);
			listPartySlot[i].slotType = GetCurListSlotType();
		}

		_refresh_party_slot();
		if (doStart)
			SetInvenSlot(true);
	}

	// ------------- inventory ------------------

	public override void SetInvenSlot(bool scrollBarPos = false)
	{
		base.SetInvenSlot(scrollBarPos);
		bHelperTab = false;

		List<JUnitInfo> iList = new List<JUnitInfo>(Info.jAccountInfo.m_dictUnit.Values);
		iList.Sort(delegate (JUnitInfo x, JUnitInfo y)
		{
			int lx = Info.Unit.GetUnitLv(x.m_nUnitExp);
			int ly = Info.Unit.GetUnitLv(y.m_nUnitExp);
			if (lx != ly) return ly.CompareTo(lx);
			if (x.m_byUpgStep != y.m_byUpgStep) return ((byte)y.m_byUpgStep).CompareTo((byte)x.m_byUpgStep);
			if (x.m_byUnitGrade != y.m_byUnitGrade) return ((byte)y.m_byUnitGrade).CompareTo((byte)x.m_byUnitGrade);
			return ((short)x.m_sUnitID).CompareTo((short)y.m_sUnitID);
		});

		uiInven.SetList(m_basePartyType, iList, slotPrefabName, GetCurSlotType());
		if (scrollBarPos && uiInven.listInvenSlot.Count > 0)
			uiInven.ResetScrollGroup();

		_refresh_inven_mark();
	}

	public override void SetTowerHelperInvenSlot()
	{
		base.SetTowerHelperInvenSlot();
		bHelperTab = true;

		if (PageTower.infoToday == null)
			return;
		uiInven.SetTowerHelperList(new List<JTowerHelperInfo>(PageTower.infoToday.m_dictHelperInfo.Values), slotPrefabName, GetCurSlotType());
		_refresh_inven_mark();
	}

	public void SetGuildHelperInvenSlot(Dictionary<int, JHelperUnitInfo> dictHelperUnit, List<int> listExceptionHelper)
	{
		bHelperTab = true;

		List<JHelperUnitInfo> listHelper = new List<JHelperUnitInfo>();
		List<JHelperUnitInfo> listExcept = new List<JHelperUnitInfo>();
		foreach (var kv in dictHelperUnit)
		{
			listHelper.Add(kv.Value);
			if (listExceptionHelper.Contains(kv.Key))
				listExcept.Add(kv.Value);
		}

		uiInven.SetGuildHelperList(listHelper, listExcept, slotPrefabName, GetCurSlotType());
		_refresh_inven_mark();
	}

	public override void ChangeTab(int nTabID)
	{
		if (nTabID == TAB_HELPER && useHelper)
		{
			JNetClient.Obj.HelperList_REQ();
			return;
		}
		base.ChangeTab(nTabID);
	}

	// ------------- party ------------------

	public void ChangeParty(long unitUID, ESetType eType)
	{
		if (unitUID == -1)
			return;

		List<long> party = Info.partyList.GetPartyAsList(true);
		int idx = party.IndexOf(unitUID);

		if (eType == ESetType.eParty || idx != -1)
		{
			// A unit already in the party leaves it.
			if (idx != -1)
				Info.partyList.Set(idx, -1);
		}
		else
		{
			JUnitInfo unitInfo = Info.GetUnitInfo(unitUID, true);
			if (unitInfo == null)
				return;

			int empty = party.IndexOf(-1);
			for (int i = 0; i < party.Count; i++)
			{
				JUnitInfo member = Info.GetUnitInfo(party[i], true);
				if (member == null)
					continue;
				// Two units with the same unit ID cannot be in one party.
				if ((short)member.m_sUnitID == (short)unitInfo.m_sUnitID)
				{
					PageMgr.AddSystemMessage("UI0984");
					return;
				}
				// Only one helper per party.
				if (_is_helper(unitUID) && _is_helper(party[i]))
				{
					PageMgr.AddSystemMessage("UI1412");
					return;
				}
			}

			// A full party takes no one until a member is taken out.
			if (empty == -1)
				return;
			Info.partyList.Set(empty, unitUID);
		}

		Info.partyList.SaveToPlayerPrefs();
		_refresh_party_slot();
		_refresh_inven_mark();
	}

	bool _is_helper(long uid)
	{
		if (Info.jAccountInfo.m_dictUnit.ContainsKey(uid))
			return false;
		return uid != -1 && (Info.GetUnitInfo(uid, true) != null || PageTower.IsHelperUID(uid));
	}

	void _refresh_party_slot()
	{
		int nTotalAtk = 0;
		List<long> party = Info.partyList.GetPartyAsList(true);
		for (int i = 0; i < listPartySlot.Count; i++)
		{
			DynamicSlot slot = listPartySlot[i];
			slot.Init();
			slot.slotType = GetCurListSlotType();
			if (i >= party.Count || party[i] == -1)
				continue;

			JUnitInfo unitInfo = Info.GetUnitInfo(party[i], true);
			if (unitInfo == null)
				continue;
			slot.SetUnitInfo(unitInfo);
			slot.ShowOtherIcon(_is_helper(party[i]));
			nTotalAtk += Info.Dict.GetUnitBattleScore(unitInfo);
		}

		textAtk.text = STR.Get("UI0052", nTotalAtk.ToString());
		textTitle.text = STR.Get("UI0209", Info.partyList.GetPartyCount().ToString(), maxCount.ToString());
	}

	void _refresh_inven_mark()
	{
		foreach (DynamicSlot slot in uiInven.listInvenSlot)
			slot.isSelect = Info.partyList.IsExist(slot.slotUID);
	}

	// ------------- start ------------------

	public override void ExcuteCommand(string cmd)
	{
		if (cmd == "start")
		{
			StartParty();
			return;
		}
		if (cmd == "lby_skip" && m_basePartyType == PartyType.Labyrinth)
		{
			PageMgr.Add("PopupLabyrinthBattleSkip");
			return;
		}
		// Closing the party of a labyrinth encounter turns the hero away from the monster and
		// lets the field go on (World.LbyCancelEncount ends the encounter).
		if (cmd == "back" && m_basePartyType == PartyType.Labyrinth && World.single != null)
			World.single.LbyCancelEncount();
		base.ExcuteCommand(cmd);
	}

	void _get_helper(out int helperAccountUID, out short helperUnitID)
	{
		helperAccountUID = -1;
		helperUnitID = -1;
		foreach (var kv in Info.dictHelperUnit)
		{
			if (Info.partyList.IsExist(kv.Value.m_nUnitUID))
			{
				helperAccountUID = kv.Key;
				helperUnitID = (short)kv.Value.m_sUnitID;
				return;
			}
		}
	}

	public void StartParty()
	{
		// The guild raid's party and the team lent to it are full teams (PageGuildRaidJoinUser shows three units of each).
		int minCount = m_basePartyType == PartyType.GuildRaid || m_basePartyType == PartyType.GuildRaidHelper ? Info.partyList.GetPartyMaxCount(m_basePartyType) : 1;
		if (Info.partyList.GetPartyCount() < minCount)
		{
			PageMsgBox msg_box = PageMgr.AddMsgBox();
			msg_box.SetTitle("UI0116");
			msg_box.SetConfirm(STR.Get("UI1347", minCount.ToString()));
			return;
		}

		int helperAccountUID;
		short helperUnitID;
		_get_helper(out helperAccountUID, out helperUnitID);

		switch (m_basePartyType)
		{
			case PartyType.Battle:
				switch (Info.curAdvDunType)
				{
					case EDunType.eDunElite:	JNetClient.Obj.DunEliteStart_REQ(Info.curSelectedDunID, helperAccountUID, helperUnitID); break;
					case EDunType.eDunHell:		JNetClient.Obj.DunHellStart_REQ(Info.curSelectedDunID, helperAccountUID, helperUnitID); break;
					default:					JNetClient.Obj.DunAdvStart_REQ(Info.curSelectedDunID, helperAccountUID, helperUnitID); break;
				}
				break;

			case PartyType.Labyrinth:
				PageMgr.RemoveTop(this);
				// The battle is the met monster's dungeon (World.Start reads curSelectedDunID).
				Info.curSelectedDunID = Info.curLbyBattle.encountDunID;
				Info.curLbyBattle.BattleStart();
				Info.StartBattle(PartyType.Labyrinth);
				break;

			case PartyType.Abyss:
				JNetClient.Obj.AbyssStart_REQ(helperAccountUID, helperUnitID);
				break;

			case PartyType.AbyssExplorer:
			{
				List<long> units = Info.partyList.GetPartyAsList();
				int score = 0;
				foreach (long uid in units)
				{
					JUnitInfo info = Info.GetUnitInfo(uid);
					if (info != null)
						score += Info.Dict.GetUnitBattleScore(info);
				}
				JNetClient.Obj.AbyssExplore_REQ(score, units);
				break;
			}

			case PartyType.Lenus:
				JNetClient.Obj.LenusTeamSet_REQ(Info.partyList.GetPartyAsList(true));
				break;

			case PartyType.GuildWar:
				JNetClient.Obj.GWarTeamSet_REQ(Info.partyList.GetPartyAsList(true));
				break;

			case PartyType.Raid:
				JNetClient.Obj.BossTeamSet_REQ(Info.partyList.GetPartyAsArenaTeam());
				break;

			case PartyType.GuildRaid:
				PageMgr.RemoveTop(this);
				JNetClient.Obj.GuildRaidDun_REQ(PageSelectZone.playGuildRaidUID);
				break;

			case PartyType.GuildRaidHelper:
				JNetClient.Obj.GuildRaidTeamSet_REQ(Info.partyList.GetPartyAsArenaTeam());
				break;

			case PartyType.DwarvenMine:
				PageMgr.RemoveTop(this);
				if (PageDwarvenMine.obj != null && PageDwarvenMine.obj.selectedGatherTeam != null)
					PageDwarvenMine.obj.selectedGatherTeam.ChangeUnit();
				break;

			case PartyType.DwarvenRob:
				PageMgr.RemoveTop(this);
				// The auto search only keeps the party; a chosen target is attacked at once.
				if (PageGatherAuto.obj == null)
					JNetClient.Obj.MineRobStart_REQ();
				break;

			case PartyType.TWR_Battle:
			case PartyType.TWR_Abyss:
			case PartyType.TWR_Mine:
				if (PageTower.infoToday.m_sRemainEnterCnt <= 0)
				{
					PageTower.obj.OnBuyEnterCount();
					return;
				}
				PageMgr.RemoveTop(this);
				JNetClient.Obj.TowerFloorStart(PageTower.curFloor);
				break;

			case PartyType.HeltantDef:
				JNetClient.Obj.HeltantDefStart_REQ(PageHeltantDefence.enterZoneIdx);
				break;

			case PartyType.EternityForest:
				JNetClient.Obj.EternityForestStart_REQ(PageEternityForest.enterInfo.m_byForestNum);
				break;

			default:
				// Parties kept on this device only (the Lenus practice and the like) are saved
				// with every change; the popup just closes.
				PageMgr.RemoveTop(this);
				break;
		}
	}
}
