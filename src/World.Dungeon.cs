/*
 * Sets up and runs a dungeon battle inside World. A coroutine reads the dungeon's monster group
 * and sorts its IDs into weak, strong, boss assistant and boss slots. It preloads party and
 * monster units, yielding a frame whenever a preload returns true, then walks every FieldEvent in
 * the scene to place heroes, spawn enemies and file blitz events by zone. Afterwards it fills the
 * play page's icon pool, starts boss music and passes all spawned enemies to the drop distributor.
 * A per-frame update chains the zone, distance, separation, light and minimap steps, and a parser
 * packs an event key into shared hit fields.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using ContainerSys;
using EventSys;
using JDict;
using JClass;
using UtilSys;

public partial class World : MonoBehaviour
{
	private IEnumerator _start_dungeon ()
	{
		FieldEvent[] evts = FindObjectsOfType (typeof(FieldEvent)) as FieldEvent[];
		List<UnitBattle> listDivideMonDrop = new List<UnitBattle> ();

		Dictionary<short, float> dictUnitScore = Info.GetDictUnitScore ();


		bool foundBoss = false;
		// The zone count is a quarter of the idx_zone length, so 12 entries give 3 zones; fewer
		// than 4 entries skip all preloading and spawning.
		int numZone = grid.idx_zone.Length / 4;
		if (numZone > 0) {
			evts_by_zone = new List<FieldEvent>[numZone];
			for (int i = 0; i < numZone; i ++) {
				evts_by_zone [i] = new List<FieldEvent>();
			}

			int idxWeak = 0;
			int idxStrong = 0;
			short[] weak = new short[0];
			short[] strong = new short[0];
			short bossAssistant = -1;
			short boss = -1;

			short dunID = Info.curSelectedDunID;
			// A Heltant defence party reads its monster group from the dungeon ID held by
			// PageHeltantDefence, not from the selected dungeon.
			if(partyType == PartyType.HeltantDef)
				dunID = PageHeltantDefence.enterDunID;
			short monGroup = Info.Dungeon.GetMonsterGroup(dunID);
			Dictionary<JByte, List<JShort>> dicMonID = Info.Unit.GetMonGroup(monGroup);

			// A missing group logs an error and ends the coroutine before any unit is preloaded or
			// placed.
			if(dicMonID == null)
			{
				Debug.LogError("Not Find Monster Group Info - "
					           + Info.curSelectedDunID.ToString() + ", " + monGroup );
				yield break;
			}

			foreach(KeyValuePair<JByte, List<JShort>> pair in dicMonID)
			{
				List<short> listMonID = new List<short>();
				for(int i = 0; i < pair.Value.Count; i++)
				{
					// Entries of -1 are empty slots and are dropped, so the weak and strong arrays
					// are sized by real IDs only.
					if(pair.Value[i] == -1)
						continue;

					listMonID.Add( pair.Value[i] );
				}

				// The weak and strong arrays are sized per key before filling. Boss and
				// BossAssistant keep only the last ID in their list, because each ID overwrites
				// the one before.
				switch( (MonType)(byte) pair.Key )
				{
				case MonType.Weak: weak = new short[listMonID.Count]; break;
				case MonType.Strong: strong = new short[listMonID.Count]; break;
				}

				for(int i = 0; i < listMonID.Count; i++)
				{
					short sMonID = listMonID[i];

					switch( (MonType)(byte) pair.Key )
					{
					case MonType.Weak: weak[i] = sMonID; break;
					case MonType.Strong: strong[i] = sMonID; break;
					case MonType.Boss: boss = sMonID; break;
					case MonType.BossAssistant: bossAssistant = sMonID; break; 
					}
				}
			}

			{
				List<long> listParty = Info.partyList.GetPartyAsList(false);
				for(int i = 0; i < listParty.Count; i++)
				{
					// PreloadUnit's return value decides whether to wait a frame, which spreads
					// loading over several frames.
					if(PreloadUnit(Info.GetUnitInfo(listParty[i], enable_helper)))
						yield return null;
				}
			}

			foreach (short id in weak) {
				if(PreloadUnit(Info.Unit.Get(id)))
					yield return null;
			}
			foreach (short id in strong) {
				if(PreloadUnit(Info.Unit.Get(id)))
					yield return null;
			}

			if(PreloadUnit(Info.Unit.Get(bossAssistant)))
				yield return null;
			if(PreloadUnit(Info.Unit.Get(boss)))
				yield return null;

			foreach (FieldEvent evt in evts) {
				switch (evt.event_category) {
				case FieldEvent.Category.StartHero:
					{
						List<long> listParty = Info.partyList.GetPartyAsList(false);
						// Heroes are indexed by party slot, and a slot whose unit info is null
						// stays null, so later code searches for the first non-null hero.
						heroes = new UnitBattle[listParty.Count];
						for(int i = 0; i < listParty.Count; i++)
						{
							if(Info.GetUnitInfo(listParty[i], enable_helper) == null)
								continue;

							heroes[i] = AddUnit(DBIdx, Info.GetUnitInfo(listParty[i], enable_helper), evt.transform, true, UnitBattle.ControlBy.User,
								Info.jAccountInfo.m_jGuildSkillInfo, Info.jAccountInfo.m_dictAccountSkill, dictUnitScore, Info.jAccountInfo.m_dictSpiritActive, 1, 1, 1, 1);
							heroes[i].isAdventure = true;

							//labyrinth buff 적용
							if( isLbyBattle )
							{
								// The remaining HP rate from labyrinth progress is applied even
								// when it is zero or below; that case is only logged.
								float fRemainHPRate = Info.lbyFieldProg.GetHPRate(listParty[i]);
								if(fRemainHPRate <= 0)
								{
									Debug.LogError("Labyrinth Party Unit Invalid HP!");
								}

								heroes[i].hp_prev_rate = fRemainHPRate;
								// Each active labyrinth buff is applied to the hero at the
								// labyrinth field level.
								foreach(short sLbyBuff in Info.lbyFieldProg.m_listCurBuff )
								{
									JDictLbyBuffInfo infoBuff = Info.Labyrinth.GetLbyBuffInfo(sLbyBuff);
									if( infoBuff != null ) {
										single.AddBuff((short)infoBuff.m_sMagicEffID, heroes[i], (byte)m_infoLabyrinth.m_sFieldLv, 1, true, true);
									}
								}
							}
						}

						// The tutorial discards the party-built array and places tuto_heroes
						// instead, swapping a Warrior in the first slot for forceHero.
						if(isTutorial) 
						{
							int cnt = tuto_heroes.Length;
							heroes = new UnitBattle[cnt];

							for(int i = 0; i < cnt; i++)
							{
								EHero type = tuto_heroes[i];
								short id = (short)type;

								if( type == EHero.Warrior && i == 0)
									id = (short)forceHero;

								heroes[i] = AddUnit(id, evt.transform, true, UnitBattle.ControlBy.User);
								heroes[i].isAdventure = true;
							}
						}

						// The camera follows the first hero that was placed.
						mainHero = Array.Find (heroes, h => h != null);
						if (mainHero != null)
							cam.SetTarget (mainHero.transform, false);
					}
					break;
				case FieldEvent.Category.EnemyWait:
				case FieldEvent.Category.EnemyBlitzNear:
				case FieldEvent.Category.EnemyBlitzTimer:
				case FieldEvent.Category.EnemyBlitzDependent: {
						short monster = -1;
						bool isHeltantJacco = Info.partyList.CheckPartyType(PartyType.HeltantDef);
						// Weak and strong IDs are handed out round-robin, so with weak = {10, 11}
						// three Weak events get 10, 11, 10. An empty list breaks out of the switch
						// and spawns nothing.
						if (evt.enemy == FieldEvent.Enemy.Weak) {
							if (weak.Length == 0)
								break;
							monster = weak [idxWeak];
							idxWeak++;
							if (idxWeak == weak.Length)
								idxWeak = 0;
						} else if (evt.enemy == FieldEvent.Enemy.Strong) {
							if (strong.Length == 0)
								break;
							monster = strong [idxStrong];
							idxStrong++;
							if (idxStrong == strong.Length)
								idxStrong = 0;
						} else if (evt.enemy == FieldEvent.Enemy.BossAssistant) {
							DictUnitInfo dictMon = Info.Unit.Get(bossAssistant);
							// Because && binds tighter than ||, the assistant is used when its
							// info exists and is not a hero-type monster, or whenever the event
							// has an awake_event.
							if (dictMon != null && !dictMon.isHeroTypeMon || evt.awake_event != null) {
								monster = bossAssistant;
							}
						} else {
							// Every other enemy kind, Boss included, gets the boss ID and never
							// uses the Heltant flag.
							monster = boss;
							isHeltantJacco = false;
						}

						if(isTutorial && evt.force_enemy_id != -1) {
							monster = (short) evt.force_enemy_id;
						}

						// An ID of -1 or 0 means there is nothing to spawn for this event.
						if (monster == -1 || monster == 0)
							break;
						UnitBattle unit = AddUnit(monster, evt.transform, false, UnitBattle.ControlBy.AI, null, null, null, null, isHeltantJacco);
						unit.zone = (short)evt.zone;

						if(isTutorial) {
							// Tutorial zone 4 enemies become grade 5. Others drop 15 levels per
							// zone below 4, floored at 1: a level 40 unit in zone 2 falls to level
							// 10, and its exp becomes GetUnitMaxExp(10) - 1.
							if(evt.zone == 4) unit.unitInfo.m_byUnitGrade = (byte) 5;
							else unit.unitInfo.m_nUnitExp = Info.Unit.GetUnitMaxExp(Mathf.Max(1, Info.Unit.GetUnitLv((int)unit.unitInfo.m_nUnitExp) - Mathf.Max(0, 4 -(int)evt.zone) * 15)) -1;	
						}
							 
						// Units that must die to finish get structMove and a scale of size.z,
						// raised by 15% when z lies between x and y; size (1, 2, 1.5) gives 1.725.
						if (evt.die_for_finish) {
							unit.structMove = true;
							unit.scale = unit.info.m_jActionInfo.size.z;
							if (unit.info.m_jActionInfo.size.z >= unit.info.m_jActionInfo.size.x && unit.info.m_jActionInfo.size.z <= unit.info.m_jActionInfo.size.y)
								unit.scale *= 1.15f;
						} else {
							unit.scale = unit.info.m_jActionInfo.GetRandomScale ();
						}

						// Non-wait categories start in Blitz animation, are deactivated after
						// start, are bound to their event and are filed under the event's zone,
						// which must index evts_by_zone.
						if (evt.event_category != FieldEvent.Category.EnemyWait) {
							unit.catInit = UnitBase.AniCat.Blitz;
							unit.name += "_Blitz";
							unit.deactive_after_start = true;
							evt.SetTarget (unit.gameObject);
							evts_by_zone[evt.zone].Add(evt);

							if(isTutorial && evt.GetComponent<TutorialTag>() != null) {
								unit.gameObject.AddComponent<TutorialTag>().SetTag("TutoBlitzEnemy");
							}
						}

						if (evt.enemy == FieldEvent.Enemy.Boss) {
							foundBoss = true;
							unit.isBoss = true;
						}

						// Every spawned enemy, whatever its category, joins the list used to share
						// out drops.
						listDivideMonDrop.Add (unit);
						break;
					}
				}
				// One frame is yielded after each event, so placing many units does not stall a
				// single frame.
				yield return null;
			}
		}

		//drop
        if (PagePlayDungeon.obj)
        {
			// Hero skill icon textures are pushed into PartyPool one per frame.
			List<string> skillicons = PagePlayDungeon.obj.GetMyHeroSkillIconNames ();
			foreach (string s in skillicons) {
				PartyPool.Push (TexContainer.single.GetTex (s));
				yield return null;
			}

			if (foundBoss) {
				Pool.InScene (MusicContainer.single.Get ("bring.the.rain"));
			}
		
			PagePlayDungeon.obj.ChangePortrait ();

			// The page HP bar is seeded from heroes[0], not from mainHero.
			if(heroes.Length > 0 && heroes[0] != null)
				PagePlayDungeon.obj.SetHPRate(heroes[0].GetCurHPRate(), true);
						
        }
		AddDamageRate (0);
		// last_zone is the index of the final zone.
		last_zone = evts_by_zone.Length - 1;
        if (FlyManager.single)
        {
            // The gold and item totals are spread across the enemies collected above.
            FlyManager.single.Distribute(listDivideMonDrop, totalGoldPut, totalItemPut);
        }
	}
	private void _update_dungeon() 
	{
        _update_hp_sp_change_tick();
		_update_zone (); 
		_collect_distance_from_hero (); 
		_prevent_duplicate_unit ();        
		_update_light ();
        _update_minimap();
    }
	/// <summary>
	/// Separates each unordered pair of living, movable enemies in listEnemyZone so that they do
	/// not stack.
	/// </summary>
	private void _prevent_duplicate_unit ()
	{
		float MIN_DIST = 1.0f;

		int MAX = listEnemyZone.Count;
		for (int i=0; i<MAX; i++) {
			UnitBattle u = listEnemyZone [i];
			Vector2 u_pos = new Vector2 (u.transform.localPosition.x, u.transform.localPosition.z);
			if (u.hp <= 0) continue;
			float u_move_rate = u.GetMoveRateByAirMode ();
			if (u_move_rate <= 0) continue;
			// A unit is only pushed when it is not heavy and IsStepAni(AniCat.Max) is true.
			bool u_is_structed = u.info.m_jActionInfo.heavy == false && u.IsStepAni (UnitBase.AniCat.Max);
			for (int k=i+1; k<MAX; k++) {
				UnitBattle v = listEnemyZone [k];
				if (v.hp <= 0) continue;
				float move_rate = Mathf.Min (v.GetMoveRateByAirMode (), u_move_rate);
				if (move_rate <= 0) continue;
				Vector2 v_pos = new Vector2 (v.transform.localPosition.x, v.transform.localPosition.z);
				Vector2 delta = v_pos - u_pos;

				float both_radius = u.radiusRoad + v.radiusRoad;
				float deactive_radius = both_radius + MIN_DIST;

				// Despite its name, sqrDist holds the plain distance and is compared directly with
				// the radii.
				float sqrDist = delta.magnitude;
				if (sqrDist > deactive_radius) continue;
				delta.Normalize ();

				// With radii summing to 1 and a distance of 0.6, the overlap push is 0.2, plus
				// 2·dt because neardelta is 1. At a distance of 1.5 only 0.5·2·dt applies, and
				// beyond 2 the pair is skipped; the total is scaled by the slower move rate.
				float push = 0;
				if (sqrDist < both_radius) {
					push = (both_radius - sqrDist) * 0.5f;
				}
				float neardelta = 1.0f - Mathf.Max (0, ((sqrDist - both_radius) / MIN_DIST));
				push += neardelta * Time.deltaTime * 2.0f;
				push *= move_rate;

				bool v_is_structed = v.info.m_jActionInfo.heavy == false && v.IsStepAni (UnitBase.AniCat.Max);
				// The two units move in opposite directions along delta, each by the full push
				// amount.
				if (u_is_structed) u.Move (delta * -push);
				if (v_is_structed) v.Move (delta * push);
			}
		}
	}

	public List<UnitBattle> GetTargetList(bool friendly) 
	{
		// A friendly caller gets the enemy list as targets, and any other caller gets the friendly
		// list.
		List<UnitBattle> brave = friendly ? listEnemyZone : listFriendly;
		return brave; 
	}

	void BuildHitChunk(EventKey key) {
		// All hit fields are reset on each call so flags from the previous key do not carry over;
		// 0xFF for slow and eff means none.
		hit_chunk = 0;
		hit_data_slow = 0xFF;
		hit_data_quake = 0x00;

		if (key.Contains ("down")) hit_chunk |= hit_chunk_down;
		if (key.Contains ("no_delay")) hit_chunk |= hit_chunk_no_delay;
		if (key.Contains ("no_eff")) hit_chunk |= hit_chunk_no_eff;
		if (key.Contains ("no_dmg")) hit_chunk |= hit_chunk_no_dmg;
		if (key.Contains ("no_sound")) hit_chunk |= hit_chunk_no_sound;
		if (key.Contains ("no_combo")) hit_chunk |= hit_chunk_no_combo;
		if (key.Contains ("body_color")) hit_chunk |= hit_chunk_body_col;
		if (key.Contains ("inv")) hit_chunk |= hit_chunk_inv;
		// The slash flag comes from Hit.isSlash, not from the key.
		if (Hit.isSlash) hit_chunk |= hit_chunk_slash;

		// Element and color flags are exclusive chains: fire wins over ice and ice over body, and
		// blue wins over purple and purple over green.
		if (key.Contains ("fire")) hit_chunk |= hit_chunk_fire;
		else if (key.Contains ("ice")) hit_chunk |= hit_chunk_ice;
		else if (key.Contains ("body")) hit_chunk |= hit_chunk_body;

		if (key.Contains ("blue")) hit_chunk |= hit_chunk_blue;
		else if (key.Contains ("purple")) hit_chunk |= hit_chunk_purple;
		else if (key.Contains ("green")) hit_chunk |= hit_chunk_green;

		if (key.Contains ("slow")) {
			// Slow and quake values are packed into bytes by Watcher before they are stored.
			hit_data_slow = Watcher.CompressRate(key.GetValue("slow"));
		}

		if (key.Contains ("quake")) {
			hit_data_quake = Watcher.CompressQuake(key.GetValue("quake"));
		}

		if (key.Contains ("eff")) {
			hit_data_eff = (byte)key.GetValue("eff");
		} else {
			hit_data_eff = (byte)0xFF;
		}
	}
}
