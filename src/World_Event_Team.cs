/*
 * Builds both sides of a team battle at scene start and then runs the per-frame team logic.
 * _start_team picks the enemy lineup, control modes, buff sources and ability ratios by world
 * type, may swap the PvP start markers, and preloads unit models, yielding a frame whenever
 * PreloadUnit returns true. It then walks the scene's FieldEvent markers to fill the heroes and
 * enemies arrays, picks mainHero for the camera, and sets up effects, watcher registration and UI
 * pages. _update_team then steers the camera's secondary target and releases Eternity Forest
 * enemies on a timer, while the Letti Arena helpers read and change the next-unit fields that
 * _start_team seeds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UtilSys; //JList
using EffectSys;


/* Lang */
using JLangCode;
/* ~Lang */

public partial class World : MonoBehaviour
{
	/* Start Team */
	IEnumerator _start_team()
	{
		#region <basics>
		// Defaults to host; only non-bot PVP and GuildWarPVP overwrite this from the network
		// client's admin state.
		isHost = true;
		// Only PVP and GuildWarPVP set this; it is compared with isHost after the switch to decide
		// whether the start markers swap roles.
		bool swap_pos = false;
		#endregion
		
		
		
		
		#region <event handlers>
		// Collected once. The swap step below changes categories in this same array before the
		// spawn loop reads it, so that order must hold.
		FieldEvent[] evts =
			FindObjectsOfType<FieldEvent>();
		#endregion
		


		#region <AI, AI_Manual>
		// Both sides default to AI; each world type below overrides what it needs.
		UnitBattle.ControlBy
			control_hero = UnitBattle.ControlBy.AI,
			control_enemy = UnitBattle.ControlBy.AI;

		#endregion
		
		
		
		
		#region <group defines>
		// Hero-side unit scores. The enemy-side buff sources below stay null unless a case fills
		// them, and are passed to AddUnit unchanged.
		Dictionary<short, float>
			dictUnitScore = Info.GetDictUnitScore();
		
		// Starts empty so that cases which Add into it work. Cases that assign it (arena, tower
		// arena, Letti, LenusAI, skirmish) replace it outright.
		List<JClass.JUnitInfo>
			listEnemy = new List<JClass.JUnitInfo>();
		
		JClass.JGuildSkillInfo
			enemyGuildSkillInfo = null;
		
		Dictionary<JShort, JByte>
			enemyAccountSkill = null;
		
		Dictionary<short, float>
			enemyUnitScore = null;
		
		Dictionary<long, JClass.JSpiritInfo>
			enemySpiritActive = null;


		// These ratios reach only the StartHero/StartEnemy spawns; TeamStart spawns always pass
		// 1.0f.
		float
			abilityRatio = 1.0f,
			abilityRatio_enemy = 1.0f;

		#endregion


		
		
		switch (m_eWorldType)
		{
		case Type.Arena:
			// Rounds 1 to 3 map to their party type; any other round leaves partyType as it was.
			switch (Info.byCurArenaRound)
			{
				case 1: partyType = PartyType.Arena_1; break;
				case 2: partyType = PartyType.Arena_2; break;
				case 3: partyType = PartyType.Arena_3; break;
			}
			Info.partyList.SetCurPartyType(partyType);

			if (Info.jArenaEnemyInfo == null)
			{
				Debug.LogError("Empty Arena Enemy Info");
				yield break;
			}

			// Enemy teams are keyed by round number, so a missing round aborts the whole start.
			if (!Info.jArenaEnemyInfo.m_dictUnitInfo.TryGetValue(Info.byCurArenaRound, out listEnemy))
			{
				Debug.LogError("Empty Arena Enemy Team");
				yield break;
			}
			
			enemyGuildSkillInfo = Info.jArenaEnemyInfo.m_jGuildSkillInfo;
			enemyAccountSkill = Info.jArenaEnemyInfo.m_dictAccountSkill;
			enemyUnitScore = Info.jArenaEnemyInfo.m_dictUnitScore;
			enemySpiritActive = Info.jArenaEnemyInfo.m_dictSpiritActive;
			
			break;
		case Type.PVP:
			control_hero = UnitBattle.ControlBy.User;
			control_enemy = UnitBattle.ControlBy.User;
			
			// An account UID of -1 leaves the case early, with both sides user-controlled, no host
			// change and an empty enemy list.
			if (Info.jAccountInfo.m_nAccountUID == -1)
				break;
			
			// Bot match: this side hosts and the enemy is AI-driven, and no level-based ratio is
			// applied.
			if (Info.isBotPVP)
			{
				isHost = true;
				
				Watcher.isHost = true;
					
				control_enemy = UnitBattle.ControlBy.AI;
			}
			else
			{
				isHost = FenviDex.JP2PClient.Obj.IsAdmin();
				Watcher.Activate(isHost, FenviDex.JP2PClient.Obj);
				
				// Each side gets its own ratio. For example, at levels 40 against 60, this side
				// gets 53/40 = 1.325 and the enemy gets 1.0.
				abilityRatio = GetPvPAbilityRatio(Info.accountLv, Info.lenusMatchingInfo.m_sAccountLv);
				abilityRatio_enemy = GetPvPAbilityRatio(Info.lenusMatchingInfo.m_sAccountLv, Info.accountLv);
			}
			// An even room UID sets swap_pos, so the markers swap when parity and host role agree.
			// For example, even room and host means swapped, even room and non-host means not
			// swapped.
			swap_pos = Info.lenusMatchingInfo.m_nRoomUID % 2 == 0;
			
			// The enemy order follows listRealEnemyUnitUID, not the matching list. UIDs with no
			// match are skipped, and only the first match per UID is added.
			for (int i = 0; i < Info.listRealEnemyUnitUID.Count; ++ i)
			{
				long enemyUnitUID = Info.listRealEnemyUnitUID[i];
				
				foreach (JClass.JUnitInfo unit_info in Info.lenusMatchingInfo.m_listUnitList)
				{
					if (unit_info.m_nUnitUID == enemyUnitUID)
					{
						listEnemy.Add(unit_info);
						
						break;
					}
				}
			}
			
			enemyGuildSkillInfo = Info.lenusMatchingInfo.m_jGuildSkillInfo;
			enemyAccountSkill = Info.lenusMatchingInfo.m_dictAccountSkill;
			enemyUnitScore = Info.lenusMatchingInfo.m_dictUnitScore;
			enemySpiritActive = Info.lenusMatchingInfo.m_dictSpiritActive;
			
			Debug.Log(Info.lenusMatchingInfo.m_dictSpiritActive.Count);

			break;
		
		case Type.TWR_Abyss:
		case Type.TWR_MineRob:
			if (PageTower.infoCurFloor == null)
			{
				Debug.LogError("Invalid Floor Enemy Info");
				yield break;
			}
			
			// Null bots and bots at zero HP rate are left out, so defeated floor bots do not spawn
			// again.
			foreach (JClass.JUnitHPInfo info in PageTower.infoCurFloor.m_listBot)
			{
				if (info == null)
					continue;
				
				if (info.GetHPRate() <= 0)
					continue;
				
				listEnemy.Add(info);
			}
			
			// Tower abyss is user-driven, while tower mine rob uses AI_Manual for heroes.
			control_hero = (m_eWorldType == Type.TWR_Abyss ? UnitBattle.ControlBy.User : UnitBattle.ControlBy.AI_Manual);
			control_enemy = UnitBattle.ControlBy.AI;
			break;
		
		case World.Type.TWR_Arena:
		{
			// Relies on consecutive PartyType values: round 1 maps to TWR_Arena_1, round 2 to the
			// next value, and so on.
			partyType = (PartyType)((int)PartyType.TWR_Arena_1 + (Info.byCurTowerArenaRound - 1));
						
			Info.partyList.SetCurPartyType(partyType);
			
			bool bShow = false;
			// The bShow output is not used here.
			listEnemy = Info.GetTowerArenaTeamInfo(Info.byCurTowerArenaRound, ref bShow);
			
			break;
		}
		
		case Type.Abyss:
			if (Info.jAbyssInfo == null)
			{
				Debug.LogError("Empty Abyss Enemy Info");
				yield break;
			}

			// Same filtering as the tower case, but the unit info is unwrapped from each abyss
			// entry.
			foreach (JClass.JAbyssUnitInfo info in Info.jAbyssInfo.m_listAbyssUnitInfo)
			{
				if (info == null || info.m_jUnitInfo == null)
					continue;
				
				if (info.GetHPRate() <= 0)
					continue;
					
				listEnemy.Add(info.m_jUnitInfo);
			}
			
			control_hero = UnitBattle.ControlBy.User;
			control_enemy = UnitBattle.ControlBy.AI;
			break;
		
		case Type.MineRob:
			foreach (JClass.JUnitInfo info_GatherTargetUnit in Info.mineRobUnitList)
			{
				listEnemy.Add(info_GatherTargetUnit);
			}
			
			enemyGuildSkillInfo = Info.mineRobGuildSkillInfo;
			enemyAccountSkill = Info.mineRobAccountSkill;
			enemyUnitScore = Info.mineRobUnitScore;
			enemySpiritActive = Info.mineRobSpiritActive;

			control_hero = UnitBattle.ControlBy.AI;
			control_enemy = UnitBattle.ControlBy.AI;
			break;
		
		case Type.GuildWarPVP:
			control_hero = UnitBattle.ControlBy.User;
			control_enemy = UnitBattle.ControlBy.User;
			
			isHost = FenviDex.JGuildClient.Obj.IsAdmin();
			Watcher.Activate(isHost, FenviDex.JGuildClient.Obj);
			
			foreach (JClass.JUnitInfo guildwar_enemy in Info.guildwarPVPEnemyInfo.m_listUnitList)
			{
				listEnemy.Add(guildwar_enemy);
			}
			
			enemyGuildSkillInfo = Info.guildwarPVPEnemyInfo.m_jGuildSkillInfo;
			enemyAccountSkill = Info.guildwarPVPEnemyInfo.m_dictAccountSkill;
			enemyUnitScore = Info.guildwarPVPEnemyInfo.m_dictUnitScore;
			enemySpiritActive = Info.guildwarPVPEnemyInfo.m_dictSpiritActive;

			// The donation buff ratio is multiplied by the level-gap ratio, so both bonuses stack.
			abilityRatio = Info.GuildWarManager.GetAbilityRatio(Info.GuildWarManager.ownUser.m_nBuffDonate_1);
			abilityRatio_enemy = Info.GuildWarManager.GetAbilityRatio(Info.guildwarPVPEnemyInfo.m_nBuffDonate_1);

			abilityRatio *= GetPvPAbilityRatio(Info.accountLv, Info.guildwarPVPEnemyInfo.m_sAccountLv);
			abilityRatio_enemy *= GetPvPAbilityRatio(Info.guildwarPVPEnemyInfo.m_sAccountLv, Info.accountLv);
			
			swap_pos = Info.guildwarPVPEnemyInfo.m_nRoomUID % 2 == 0;

			break;
		
		case World.Type.WorldRaid:
			// Only the hero side is scaled here; no enemy list is built for this world type.
			abilityRatio = 1.0f + Info.Raid.GetWorldRaidAbilityRatio(PageRaid.jWorldRaidExtraInfo.m_nTotDonate);
			break;
		
		case Type.LettiArena:
			listEnemy = PageLettiArena.GetEnemyInfoList();
			control_hero = UnitBattle.ControlBy.AI;
			control_enemy = UnitBattle.ControlBy.AI;
			break;
		
		case Type.Skirmish:
			switch (Info.byCurSkirmishRound)
			{
				case 1: partyType = PartyType.Skirmish_1; break;
				case 2: partyType = PartyType.Skirmish_2; break;
				case 3: partyType = PartyType.Skirmish_3; break;
			}
			Info.partyList.SetCurPartyType(partyType);
		
			if (Info.jSkirmishEnemyInfo == null)
			{
				Debug.LogError("Empty Skirmish Enemy Info");
				yield break;
			}

			if (!Info.jSkirmishEnemyInfo.m_dictUnitInfo.TryGetValue(Info.byCurSkirmishRound, out listEnemy))
			{
				Debug.LogError("Empty Skirmish Enemy Team");
				yield break;
			}
			
			enemyGuildSkillInfo = Info.jSkirmishEnemyInfo.m_jGuildSkillInfo;
			enemyAccountSkill = Info.jSkirmishEnemyInfo.m_dictAccountSkill;
			enemyUnitScore = Info.jSkirmishEnemyInfo.m_dictUnitScore;
			enemySpiritActive = Info.jSkirmishEnemyInfo.m_dictSpiritActive;
			break;
		
		case World.Type.LenusAI:
		{
			listEnemy = Info.lenusAIInfo.m_listSelectUnitInfo;
			enemyAccountSkill = Info.lenusAIInfo.m_dicAccountSkill;
			
			control_hero = UnitBattle.ControlBy.User;
			// Senior step 0 makes the enemy Puppet-controlled; any other step makes it AI.
			control_enemy = (Info.lenusAIInfo.m_nSeniorStep == 0 ? UnitBattle.ControlBy.Puppet : UnitBattle.ControlBy.AI);
			
			break;
		}
		
		case Type.EternityForest:
			// The order follows the dictionary's value enumeration; dead and null bots are
			// skipped.
			foreach (JClass.JUnitHPInfo info in PageEternityForest.enterInfo.m_dicBotUnitHPInfo.Values)
			{
				if (info == null)
					continue;
				
				if (info.GetHPRate() <= 0)
					continue;
				
				listEnemy.Add(info);
			}
			
			control_hero = UnitBattle.ControlBy.User;
			break;
		}
		
		// After a swap, the hero side spawns at the enemy marker and the enemy side at the hero
		// marker.
		if (m_eWorldType == Type.PVP || m_eWorldType == Type.GuildWarPVP)
		{
			if (swap_pos == isHost)
			{
				foreach (FieldEvent evt in evts)
				{
					if (evt.event_category == FieldEvent.Category.StartHero)
					{
						evt.event_category = FieldEvent.Category.StartEnemy;
					}
					else if (evt.event_category == FieldEvent.Category.StartEnemy)
					{
						evt.event_category = FieldEvent.Category.StartHero;
					}
				}
			}
		}
		
		
		List<long> listParty =
			Info.partyList.GetPartyAsList(false);
		// The hero party is preloaded first, then the enemies; each load that returns true costs
		// one frame.
		for (int i = 0; i < listParty.Count; ++ i)
		{
			JClass.JUnitInfo info =
				Info.GetUnitInfo(listParty[i], enable_helper);
			if (PreloadUnit(info))
				yield return null;
		}
		
		foreach (JClass.JUnitInfo info in listEnemy)
		{
			if (PreloadUnit(info))
				yield return null;
		}
		
		
		mainHero = null;
		// At least MAX_UNIT_COUNT long so that TeamStart slot indices fit. A larger party, such as
		// Letti reserves, grows it to the party count.
		heroes = new UnitBattle[Mathf.Max(JUnit.MAX_UNIT_COUNT, listParty.Count)];
		if (m_eWorldType == Type.EternityForest)
		{
			// Eternity Forest caps enemies at MAX_UNIT_COUNT, though a StartEnemy marker
			// reallocates the array anyway.
			enemies = new UnitBattle[Mathf.Clamp(listEnemy.Count, 0, JUnit.MAX_UNIT_COUNT)];
		}
		else
		{
			enemies = new UnitBattle[Mathf.Max(JUnit.MAX_UNIT_COUNT, listEnemy.Count)];
		}
		
		foreach (FieldEvent evt in evts)
		{
			switch (evt.event_category)
			{
			case FieldEvent.Category.TeamStartHero:
				if (m_eWorldType == World.Type.TWR_Abyss)
					break;
				
				{
					// The slot index is the marker-name suffix after the first underscore, so
					// "X_2" gives 2. A name with no underscore is parsed whole.
					int idx = int.Parse(evt.name.Substring(evt.name.IndexOf("_") + 1));
					int idxFound = 0;

					long uidFound = -1;
					// idx counts only occupied party slots. For example, slots [A, -1, B] with
					// marker 1 resolve to B.
					for (int i=0;i<JUnit.MAX_UNIT_COUNT;++i)
					{
						long uid = Info.partyList.GetUnitUID(i);
						
						if (uid == -1)
							continue;

						if (idx == idxFound)
						{
							uidFound = uid;
							break;
						}
						idxFound++;
					}
					
					// This continue moves to the next marker and so also skips the mainHero check
					// at the end of the loop.
					if (uidFound == -1)
						continue;
					
					// The unit is stored by marker index, not party slot, and spawns at full
					// ratios with the account's own buffs.
					heroes[idx] = AddUnit(
						-1
						, Info.GetUnitInfo(uidFound, enable_helper)
						, evt.transform
						, true
						, control_hero
						, Info.jAccountInfo.m_jGuildSkillInfo
						, Info.jAccountInfo.m_dictAccountSkill
						, dictUnitScore
						, Info.jAccountInfo.m_dictSpiritActive
						, 1.0f
						, 1.0f, 1.0f, 1.0f
						);

					
					// Tower modes carry HP over from earlier floors or rounds.
					if (m_eWorldType == World.Type.TWR_MineRob ||
						m_eWorldType == World.Type.TWR_Arena)
					{
						float fRemainHPRate = Info.GetTowerHPRate(uidFound);

						heroes[idx].hp_prev_rate = fRemainHPRate;
					}
					else if (m_eWorldType == World.Type.LettiArena && idx == 0)
					{
						// Only marker 0 does this. It records the first MAX_UNIT_COUNT slot UIDs
						// in order, -1 entries included.
						for (int i = 0; i < JUnit.MAX_UNIT_COUNT; ++ i)
						{
							lettiTagInOrder.Add(Info.partyList.GetUnitUID(i));
						}
						
						// Reserve units beyond the active slots all spawn at marker 0, bounded by
						// the heroes array length; the first reserve becomes the next tag-in unit.
						for (int i = JUnit.MAX_UNIT_COUNT; i < Info.partyList.GetUnitUIDArray().Length; ++ i)
						{
							if (i >= heroes.Length)
								break ;
							
							heroes[i] = AddUnit(
								-1
								, Info.GetUnitInfo(Info.partyList.GetUnitUID(i), enable_helper)
								, evt.transform
								, true
								, control_hero
								, Info.jAccountInfo.m_jGuildSkillInfo
								, Info.jAccountInfo.m_dictAccountSkill
								, dictUnitScore
								, Info.jAccountInfo.m_dictSpiritActive
								, 1.0f
								, 1.0f, 1.0f, 1.0f
								);
							
							if (i == JUnit.MAX_UNIT_COUNT)
							{
								m_lettiArenaNextUnit = heroes[JUnit.MAX_UNIT_COUNT];
							}
						}
					}
				}
				break;
					
			case FieldEvent.Category.TeamStartEnemy:
				if (m_eWorldType == World.Type.TWR_Abyss)
					break;

				{
					// Same suffix parsing as for heroes, but idx counts non-null entries of
					// listEnemy.
					int idx = int.Parse(evt.name.Substring(evt.name.IndexOf("_") + 1));
					int idxFound = 0;
					
					JClass.JUnitInfo info = null;
					foreach (JClass.JUnitInfo e in listEnemy)
					{
						if (e == null)
							continue;

						if (idx == idxFound)
						{
							info = e;
							break;
						}
						idxFound++;
					}
					
					if (info == null)
						continue;
					
					enemies[idx] = AddUnit(
						-1
						, info
						, evt.transform
						, false
						, control_enemy
						, enemyGuildSkillInfo
						, enemyAccountSkill
						, enemyUnitScore
						, enemySpiritActive
						, 1.0f
						, 1.0f, 1.0f, 1.0f

						);
					
					if (m_eWorldType == World.Type.TWR_MineRob ||
						m_eWorldType == World.Type.TWR_Arena)
					{
						float fRemainHPRate = Info.GetTowerEnemyHPRate(info.m_nUnitUID);
	
						enemies[idx].hp_prev_rate = fRemainHPRate;
					}
					else if (m_eWorldType == World.Type.LettiArena && idx == 0)
					{
						// Reserve enemies use raw listEnemy indices from MAX_UNIT_COUNT on, and
						// enemies was sized to hold them.
						for (int i = JUnit.MAX_UNIT_COUNT; i < listEnemy.Count; ++ i)
						{
							enemies[i] = AddUnit(
								-1
								, listEnemy[i]
								, evt.transform
								, false
								, control_enemy
								, enemyGuildSkillInfo
								, enemyAccountSkill
								, enemyUnitScore
								, enemySpiritActive
								, 1.0f
								, 1.0f, 1.0f, 1.0f
								);
							
							if (i == JUnit.MAX_UNIT_COUNT)
							{
								m_lettiArenaNextEnemy = enemies[JUnit.MAX_UNIT_COUNT];
							}
							
							// Boss indices get their max HP ratio multiplied by the configured
							// boss factor.
							if (PageLettiArena.IsBossIdx(i))
							{
								enemies[i].isLettiBoss = true;
								enemies[i].maxhpRatio = enemies[i].maxhpRatio * (float)Info.Statics.m_fLettiArenaBossHPRatio;
							}
						}
					}
					else if (m_eWorldType == World.Type.EternityForest)
					{
						// Eternity Forest enemies resume from their stored remaining HP rate.
						float fRemainHPRate =
							PageEternityForest.GetEnemyHPRate(info.m_nUnitUID);
						
						enemies[idx].hp_prev_rate = fRemainHPRate;
					}
				}
				break;
				
			//일반 던전
			//Type.PVP or Type.MineRob
			case FieldEvent.Category.StartHero:
				// These modes spawn through the TeamStart markers only, so the group markers are
				// ignored.
				if (m_eWorldType == World.Type.TWR_Arena || m_eWorldType == World.Type.TWR_MineRob || m_eWorldType == World.Type.Skirmish)
					break;
				
				// Replaces the array so it is exactly party-sized; every party unit spawns at this
				// one marker.
				heroes = new UnitBattle[listParty.Count];
				
				for (int i = 0; i < listParty.Count; i++)
				{
					JClass.JUnitInfo infoUnit = Info.GetUnitInfo(listParty[i], enable_helper);
					// A unit with no info leaves its slot null.
					if (infoUnit == null)
						continue;
					
					heroes[i] = AddUnit(
						-1
						, infoUnit
						, evt.transform
						, true
						, control_hero
						, Info.jAccountInfo.m_jGuildSkillInfo
						, Info.jAccountInfo.m_dictAccountSkill
						, dictUnitScore
						, Info.jAccountInfo.m_dictSpiritActive
						, abilityRatio
						, 1.0f, 1.0f, 1.0f

						);

					switch (m_eWorldType)
					{
					case World.Type.Abyss:
						{
							// A zero or negative rate is logged but still applied.
							float fRemainHPRate = Info.GetAbyssHPRate(listParty[i]);
							if (fRemainHPRate <= 0)
							{
								Debug.LogError("Abyss Party Unit Invaild HP!");
							}
							
							heroes[i].hp_prev_rate = fRemainHPRate;
						}
						break;
					
					case World.Type.TWR_Abyss:
						{
							float fRemainHPRate = Info.GetTowerHPRate(listParty[i]);
							
							heroes[i].hp_prev_rate = fRemainHPRate;
						}
						break;
					
					case World.Type.GuildWarPVP:
						// A scout-job owner gets HP and attack multipliers on top of the restored
						// HP rate.
						bool isScout = Info.GuildWarManager.ownUser.m_byJob == (int)GuildWarSys.GuildWarManager.UserData.EJob.Info;
						foreach (JClass.JUnitHPInfo info in Info.GuildWarManager.ownUser.m_listUnitInfo)
						{
							if (info != null && info.m_nUnitUID == listParty[i])
							{
								heroes[i].hp_prev_rate = info.m_fHP;
								
								if (isScout)
								{
									heroes[i].maxhpRatio *= (float)Info.Statics.m_fScoutHPRatio;
									heroes[i].atkRatio *= (float)Info.Statics.m_fScoutAttackRatio;
								}
								break;
							}
						}
						break;
					
					case World.Type.EternityForest:
						{
							float fRemainHPRate = PageEternityForest.GetHPRate(listParty[i]);
							
							heroes[i].hp_prev_rate = fRemainHPRate;
						}
						break;
					}
				}
				
				break;
			
			case FieldEvent.Category.StartEnemy:
				if (m_eWorldType == World.Type.TWR_Arena || m_eWorldType == World.Type.TWR_MineRob || m_eWorldType == World.Type.Skirmish)
					break;
				
				// Reallocated to the exact enemy count. Unlike the TeamStart path, null entries
				// are passed to AddUnit here.
				enemies = new UnitBattle[listEnemy.Count];
				
				for (int i = 0; i < listEnemy.Count; i++)
				{
					enemies[i] = AddUnit(
						-1
						, listEnemy[i]
						, evt.transform
						, false
						, control_enemy
						, enemyGuildSkillInfo
						, enemyAccountSkill
						, enemyUnitScore
						, enemySpiritActive
						, abilityRatio_enemy
						, 1.0f, 1.0f, 1.0f

						);
					
					if (m_eWorldType == World.Type.Abyss)
					{
						if (enemies[i] != null)
						{
							// Matched by unit ID rather than UID, with no break, so the last
							// matching entry sets the HP rate.
							for (int iHpInfo = 0; iHpInfo < Info.jAbyssInfo.m_listAbyssUnitInfo.Count; ++iHpInfo)
							{
								JClass.JUnitInfo s_unitInfo = Info.jAbyssInfo.m_listAbyssUnitInfo[iHpInfo].m_jUnitInfo;
	
								if (s_unitInfo != null && listEnemy[i].m_sUnitID == s_unitInfo.m_sUnitID)
								{
									enemies[i].hp_prev_rate = Info.jAbyssInfo.m_listAbyssUnitInfo[iHpInfo].GetHPRate();
								}
							}
						}
						
					}
					
					else if (m_eWorldType == World.Type.TWR_Abyss)
					{
						if (enemies[i] != null)
						{
							// Matched by UID against the floor's bot list, again with the last
							// match winning.
							for (int iFloorHp = 0; iFloorHp < PageTower.infoCurFloor.m_listBot.Count; ++iFloorHp)
							{
								JClass.JUnitInfo s_unitInfo = PageTower.infoCurFloor.m_listBot[iFloorHp];
	
								if (listEnemy[i].m_nUnitUID == s_unitInfo.m_nUnitUID)
								{
									enemies[i].hp_prev_rate = PageTower.infoCurFloor.m_listBot[iFloorHp].GetHPRate();
								}
							}
						}
						
					}
					
					else if (m_eWorldType == World.Type.GuildWarPVP)
					{
						// The enemy's scout status and HP come from the guild war record, matched
						// by unit ID, with the first match used.
						bool isScout = Info.guildwarPVPEnemyInfo.m_byJob == (int)GuildWarSys.GuildWarManager.UserData.EJob.Info;
						for (int j = 0; j < Info.guildwarPVPEnemyInfo.m_listUnitList.Count; j++)
						{
							JClass.JUnitHPInfo info = Info.guildwarPVPEnemyInfo.m_listUnitList[j];
							if (info != null && info.m_sUnitID == listEnemy[i].m_sUnitID)
							{
								enemies[i].hp_prev_rate = info.m_fHP;
								if (isScout)
								{
									enemies[i].maxhpRatio *= (float)Info.Statics.m_fScoutHPRatio;
									enemies[i].atkRatio *= (float)Info.Statics.m_fScoutAttackRatio;
								}
								
								break;
							}
						}
					}
				}
				
				break;
			}

			// Checked after each marker: the first non-null heroes[0] becomes mainHero, and later
			// markers or reallocations do not change it.
			if (mainHero == null)
				if (heroes.Length > 0)
					if (heroes[0] != null)
						mainHero = heroes[0];
		}
		
		
		// Needs a spawned mainHero; the camera starts on it.
		cam.SetTarget(mainHero.transform, false);
		
		bool make_effect = false;
		switch (m_eWorldType)
		{
		case World.Type.Arena:
		case World.Type.Abyss:
		case World.Type.MineRob:
		case World.Type.TWR_Arena:
		case World.Type.TWR_Abyss:
		case World.Type.TWR_MineRob:
		case World.Type.LettiArena:
		case World.Type.Skirmish:
		case World.Type.LenusAI:
		case World.Type.EternityForest:
			make_effect = true;
			break;
		
		case World.Type.PVP:
		case World.Type.GuildWarPVP:
			make_effect = true;
			// Units are registered with the watcher only for real-player PVP and for guild war,
			// not for bot PVP.
			bool enableWatch = (!Info.isBotPVP) || m_eWorldType == World.Type.GuildWarPVP;
			if (enableWatch)
			{
				foreach (UnitBattle unit in heroes)
				{
					if (unit)
						Watcher.AddUnit(unit, false);
				}
				foreach (UnitBattle unit in enemies)
				{
					if (unit)
						Watcher.AddUnit(unit, false);
				}
				Watcher.logUnit();
			}
			break;
		}
		
		if (make_effect)
		{
			foreach (UnitBattle unit in heroes)
			{
				if (unit == null)
					continue;

				// Only the hero side gets the friendly marker effect.
				EffectSys.EffManager.single.Add("friendly", unit.transform);
			}
		}

		if (PagePlayDungeon.obj)
		{
			PagePlayDungeon.obj.ChangePortrait();
			PagePlayDungeon.obj.ChangePortraitEnemy();
			
			if (m_eWorldType == World.Type.EternityForest)
			{
				PagePlayDungeon.obj.SetEnemyInfo();
				
				// The timer text is shown only when at least one more enemy is still to appear.
				if (enemies.Length > 1)
				{
					PagePlayDungeon.obj.ShowEternityForestTimeDesc();
				}
			}
		}
		
		if (PagePlayTeam.obj)
		{
			PagePlayTeam.obj.SetInfo();
			
			if (m_eWorldType == World.Type.LettiArena)
			{
				PagePlayTeam.obj.LettiArenaRefreshUI(true);
			}
		}
	}
	
	/// <summary>
	/// Returns false for an unknown battle UID. In Letti Arena it returns true when that side has
	/// no next unit queued; elsewhere it reports whether the unit is the camera's current target.
	/// </summary>
	public bool CheckCamTargetChange(int battle_uid)
	{
		UnitBattle unit_battle = null;
		if (!dicUnit.TryGetValue(battle_uid, out unit_battle))
			return false;
		
		if (m_eWorldType == World.Type.LettiArena)
			return (unit_battle.friendly ? m_lettiArenaNextUnit == null : m_lettiArenaNextEnemy == null);
		
		return unit_battle.transform == cam.target;
	}
	
	/// <summary>
	/// Weighted level gap: with my 40 and enemy 60, floor(45 + 10 - 2) = 53, giving 13. With my 60
	/// and enemy 40, 43 - 60 is below zero, giving 0, so only the lower side gains.
	/// </summary>
	public int GetPvPAddLevel(int myLevel, int enemyLevel)
	{
		int val = Mathf.FloorToInt(enemyLevel * 0.75f + myLevel * 0.25f - 2);
		return Mathf.Max(0, val - myLevel);
	}
	
	/// <summary>
	/// Converts the bonus levels into a multiplier, for example (40 + 13) / 40 = 1.325.
	/// </summary>
	float GetPvPAbilityRatio(int myLevel, int enemyLevel)
	{
		int addLevel = GetPvPAddLevel(myLevel, enemyLevel);

		return (myLevel + addLevel) / (float)myLevel;
	}
	
	void _update_team()
	{
		// Runs every frame after setup: HP/SP ticks, then the camera's secondary target, lighting,
		// and the Eternity Forest spawn timer.
		_update_hp_sp_change_tick();
		_collect_distance_with_team();
		
		_update_light();
		
		_update_eternity_forest_enemy();
	}
	
	/// <summary>
	/// Points the camera's secondary target at the unit farthest from the current target. A
	/// summoned target uses mainHero instead.
	/// </summary>
	void _collect_distance_with_team()
	{
		UnitBattle current = cam.targetUnit;
		if (current == null)
			return ;
		
		Vector2 current_pos = current.GetPos();
		
		UnitBattle unit_hig = null;
		// Starting at 0 means a unit at exactly the same spot is never chosen; with no other
		// units, the secondary target is cleared.
		float max_distance = 0;
		
		if (current.summoned)
		{
			unit_hig = mainHero;
		}
		else
		{
			foreach (UnitBattle unit in listUnit)
			{
				if (unit == current) continue;

				float distance = Vector2.Distance(current_pos, unit.GetPos());
				if (distance > max_distance)
				{
					max_distance = distance;
					unit_hig = unit;
				}
			}
		}
		
		if (unit_hig == null)
		{
			cam.NoneBasicTargetSec();
		}
		else
		{
			Vector2 tree_pos = unit_hig.GetPos();
			// The 2D position's y becomes world z, while the height comes from the current
			// target's local y.
			cam.SetBasicTargetSec(new Vector3(
				tree_pos.x,
				current.transform.localPosition.y,
				tree_pos.y
			));
		}
	}
	
	/// <summary>
	/// enemies[0] is present from the start. The next index cnt tags in once elapsed battle time
	/// reaches cnt × appearTime; with appearTime 10, index 1 appears at 10 s and index 2 at 20 s.
	/// </summary>
	void _update_eternity_forest_enemy()
	{
		if (m_eWorldType != World.Type.EternityForest)
			return ;
		
		int cnt = nEnemyAppearCnt + 1;
		// Stops once the last array entry has appeared.
		if (cnt == enemies.Length)
			return ;
		
		float time = Time.timeSinceLevelLoad - timeBattleStart;
		
		if (time >= cnt * PageEternityForest.appearTime)
		{
			enemies[cnt].EternityForestTagIn();
			
			nEnemyAppearCnt++;
			
			if (PagePlayDungeon.obj)
			{
				PagePlayDungeon.obj.ShowEnemyPortrait(cnt);
				
				if (nEnemyAppearCnt + 1< enemies.Length)
				{
					PagePlayDungeon.obj.ShowEternityForestTimeDesc();
				}
			}
		}
	}
	
	/// <summary>
	/// Connects the P2P client and polls every frame for up to 5 s of real time, then sends the
	/// test join; on timeout, it logs and ends without joining.
	/// </summary>
	IEnumerator _SimulateP2P()
	{
		JLog.P2P("[P2P] Try JP2PClient Connect..");
		FenviDex.JP2PClient         .Obj.Connect();
		float timeToWait = Time.realtimeSinceStartup;
		while (!FenviDex.JP2PClient.Obj.IsConnected())
		{
			if (timeToWait + 5f < Time.realtimeSinceStartup)
			{
				Debug.LogError("Time Out P2P Connect");
				yield break; 
			}
			yield return null;
		}
		
		JLog.P2P("[P2P] Try PVP_TestJoin..");
		FenviDex.JP2PClient         .Obj.PVP_TestJoin();
	}
	
	/// <summary>
	/// True if the unit sits in one of the first MAX_UNIT_COUNT hero slots, or the matching enemy
	/// slots that exist, meaning it started on the field rather than in reserve.
	/// </summary>
	public bool isLettiArenaStartHero(UnitBattle hero)
	{
		for (int i = 0; i < JUnit.MAX_UNIT_COUNT; ++ i)
		{
			if (heroes[i] == hero)
				return true;
			
			if (enemies.Length > i)
			{
				if (enemies[i] == hero)
					return true;
			}
		}
		return false;
	}
	
	public bool LettiArenaExistNextUnit(bool friendly)
	{
		// The enemy side only reports whether a next enemy is queued; only the hero side can be
		// changed through LettiArenaSetNextUnit.
		if (!friendly)
			return m_lettiArenaNextEnemy != null;
		
		return m_lettiArenaNextUnit != null;
	}
	
	public void LettiArenaSetNextUnit(long uid)
	{
		// Cleared first, so a UID that matches no hero leaves no next unit queued; the UI is then
		// refreshed either way.
		m_lettiArenaNextUnit = null;
		
		foreach (UnitBattle hero in heroes)
		{
			if (hero != null && hero.unitInfo.m_nUnitUID == uid)
			{
				m_lettiArenaNextUnit = hero;
				break;
			}
		}
		
		if (PagePlayTeam.obj)
		{
			PagePlayTeam.obj.LettiArena_UpdateNextUnit();
		}
	}
}
