/*
 * Runs the labyrinth field and several battle helpers for World. A coroutine preloads the leader
 * and every boss still to be met, places the hero, enemies and buff pickups from scene field
 * events, then sets m_bLbyReady. The per-frame update stays idle until that flag is set. It then
 * drives the minimap, records the hero's recent positions, starts encounters when an enemy is in
 * range and requests buff pickups. Encounters leave through victory, skip or cancel, and each path
 * ends in _init_encount, which clears m_bOnSelectParty and the battle info. The rest of the file
 * covers light events, battle titles, tag-team swaps, star rating and delayed result reporting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ContainerSys;
using EffectSys;
using JClass;
using JDict;
using FenviDex;
using UnityEngine;
using UnityEngine.UI;

public partial class World : MonoBehaviour
{
	/// <summary>
	/// Coroutine that builds the labyrinth field over several frames, so callers must run it with
	/// StartCoroutine. The field's remaining-dungeon and remaining-buff arrays are consumed in the
	/// order the matching field events are visited.
	/// </summary>
	private IEnumerator _start_labyrinth()
	{
		FieldEvent[] all_event = global::UnityEngine.Object.FindObjectsOfType<FieldEvent>();
		this.lby_buffs = new BuffObject[10];
		this.lby_idx_dunID = new Dictionary<byte, short>();
		this.lby_unit_pos = new List<Vector2>();
		int idxDun = 0;
		int idxBuff = 0;
		JDictLabyrinthInfo infoLby;
		// Without labyrinth data nothing is placed and m_bLbyReady stays false, so
		// _update_labyrinth does nothing for this field.
		if (!Info.Labyrinth.m_dicLabyrinthList.TryGetValue((UtilSys.JShort)Info.lbyFieldProg.m_sLbyID, out infoLby))
		{
			Debug.LogError("Cannot found LabyrinthID - " + Info.lbyFieldProg.m_sLbyID.ToString());
			yield break;
		}
		Debug.Log("Labyrinth Field Start~!" + Info.lbyFieldProg.log);
		// After each unit that PreloadUnit reports as loaded, the coroutine waits one frame, which
		// spreads the loading cost over several frames.
		if (this.PreloadUnit(Info.GetCurrentLeaderInfo()))
		{
			yield return null;
		}
		short[] anRemainDunID = Info.lbyFieldProg.m_anRemainDunID;
		for (int i = 0; i < anRemainDunID.Length; i++)
		{
			short sDungeonID = anRemainDunID[i];
			// -1 marks a dungeon slot that is already cleared, so no boss is preloaded for it.
			if (sDungeonID != -1)
			{
				short sMonID = Info.GetBossID(sDungeonID);
				if (this.PreloadUnit(Info.Unit.Get(sMonID)))
				{
					yield return null;
				}
			}
		}
		if (infoLby.m_sMidBossDunID != -1 && !Info.lbyFieldProg.m_bMidBossKill)
		{
			short sMonID = Info.GetBossID((short)infoLby.m_sMidBossDunID);
			if (this.PreloadUnit(Info.Unit.Get(sMonID)))
			{
				yield return null;
			}
		}
		if (infoLby.m_sBossDunID != -1)
		{
			short sMonID = Info.GetBossID((short)infoLby.m_sBossDunID);
			if (this.PreloadUnit(Info.Unit.Get(sMonID)))
			{
				yield return null;
			}
		}
		// Each event adds a frame of delay because of the yield at the end of the loop body.
		foreach (FieldEvent evt in all_event)
		{
			switch (evt.event_category)
			{
			case FieldEvent.Category.StartHero:
				mainHero = this.AddUnit(this.DBIdx, Info.GetCurrentLeaderInfo(), evt.transform, true, UnitBattle.ControlBy.User, null, null, null, null, 1f, 1f, 1f, 1f);
				this.heroes = new UnitBattle[1];
				this.heroes[0] = mainHero;
				// On a later visit to the field, the hero is moved back to the position saved
				// before the last encounter.
				if (!Info.curLbyBattle.firstField)
				{
					mainHero.transform.localPosition = Info.curLbyBattle.curUserPos;
				}
				cam.SetTarget(mainHero.transform, false);
				break;
			case FieldEvent.Category.LabyrinthEnemy:
			{
				short sDungeonID = -1;
				byte byMonIdx = 0;
				// Normal enemies take dungeon IDs from m_anRemainDunID in visiting order, and that
				// order becomes their index. For example, the third Normal event gets slot 2 and
				// index 2. Cleared slots hold -1 and spawn nothing, but they still use up an
				// index.
				if (evt.enemy == FieldEvent.Enemy.Normal)
				{
					sDungeonID = Info.lbyFieldProg.m_anRemainDunID[idxDun];
					byMonIdx = (byte)idxDun;
					idxDun++;
				}
				else if (evt.enemy == FieldEvent.Enemy.Strong)
				{
					if (infoLby.m_sMidBossDunID != -1 && !Info.lbyFieldProg.m_bMidBossKill)
					{
						sDungeonID = (short)infoLby.m_sMidBossDunID;
						// Indexes 10 and 11 keep the mid boss and the boss separate from the
						// normal-enemy indexes in lby_idx_dunID.
						byMonIdx = 10;
					}
				}
				else if (evt.enemy == FieldEvent.Enemy.Boss && !Info.isLbyFloorClear && infoLby.m_sBossDunID != -1)
				{
					sDungeonID = (short)infoLby.m_sBossDunID;
					byMonIdx = 11;
				}
				if (sDungeonID != -1)
				{
					short sMonID = Info.GetBossID(sDungeonID);
					if (sMonID != -1)
					{
						// An enemy is added only when a boss ID resolves, so a -1 dungeon or
						// monster ID leaves no unit and no map entry.
						UnitBattle unit = this.AddUnit(sMonID, evt.transform, false, UnitBattle.ControlBy.LbyField, null, null, null, null, false);
						unit.idxLbyField = byMonIdx;
						// Dictionary.Add throws on a repeated key, so each index may be used by
						// only one spawned enemy.
						this.lby_idx_dunID.Add(byMonIdx, sDungeonID);
					}
				}
				break;
			}
			case FieldEvent.Category.LabyrinthBuff:
			{
				short sBuffID = -1;
				// Buff events fill lby_buffs and read m_anRemainBuff with the same counter, so
				// slot i of both arrays refers to the same pickup. lby_buffs has ten slots.
				sBuffID = Info.lbyFieldProg.m_anRemainBuff[idxBuff];
				GameObject prefab = UnitContainer.single.Get("BuffObject", 1, -1);
				GameObject obj = global::UnityEngine.Object.Instantiate<GameObject>(prefab);
				obj.name = "Buff";
				obj.transform.localPosition = grid.GetVector3(evt.transform.localPosition);
				obj.transform.localRotation = evt.transform.localRotation;
				BuffObject buffObj = obj.GetComponent<BuffObject>();
				buffObj.buffID = sBuffID;
				this.lby_buffs[idxBuff] = buffObj;
				idxBuff++;
				break;
			}
			}
			yield return null;
		}
		// Coming back from a battle: after a win, a monster is spawned on the hero so the victory
		// flow has something to show dying, and the next update kills it once enemies exist. After
		// a loss, the encounter is cancelled and the hero rolls away.
		if (!Info.curLbyBattle.firstField)
		{
			if (Info.curLbyBattle.isVictory)
			{
				this.lby_dyeing_mon = this.AddUnit(Info.curLbyBattle.encountMonID, mainHero.transform, false, UnitBattle.ControlBy.LbyField, null, null, null, null, false);
				this._lby_victory_encount();
			}
			else
			{
				this.LbyCancelEncount();
			}
		}
		this._create_field_minimap();
		this._create_smog();
		// Set last, so the update loop runs only after every unit, buff, the minimap and the smog
		// exist.
		this.m_bLbyReady = true;
		yield break;
	}

	/// <summary>
	/// Per-frame labyrinth logic. The minimap and buff-icon fading run even while the party page is
	/// open, but movement tracing, encounters, buff pickup and the light update only run when it is
	/// closed.
	/// </summary>
	private void _update_labyrinth()
	{
		if (!this.m_bLbyReady)
		{
			return;
		}
		if (mainHero == null)
		{
			return;
		}
		if (this.trMinimap != null && this.lineMinimap != null)
		{
			// Keeps the minimap hidden exactly while party selection is open. SetActive is called
			// only when the state disagrees.
			if (this.trMinimap.gameObject.activeSelf == this.m_bOnSelectParty)
			{
				this.trMinimap.gameObject.SetActive(!this.m_bOnSelectParty);
			}
			if (this.trMinimap.gameObject.activeSelf)
			{
				// The minimap line is moved by minus the scaled hero position, so the map scrolls
				// under a fixed character marker.
				Vector2 vec2Xy = mainHero.GetPos() * FieldGrid.MINIMAP_SCALE;
				this.lineMinimap.transform.localPosition = new Vector3(-vec2Xy.x, -vec2Xy.y, 2f);
				Vector3 localPosition = this.trMinimap.localPosition;
				this.lineMinimap.material.SetVector("_Huchi", new Vector2(localPosition.x, localPosition.y));
				this.lineMinimap.material.SetFloat("_Range", FieldGrid.MINIMAP_SIGHT);
				this.trMinimapChar.localEulerAngles = new Vector3(0f, 0f, -mainHero.transform.eulerAngles.y);
			}
			// The fade band lies between 0.2 and 0.3 of MINIMAP_SIGHT. The value compared against
			// it is a squared length of the icon and map offsets added together, so alpha is 0
			// outside the outer bound and rises as the icon nears the hero.
			float buff_visible_range = FieldGrid.MINIMAP_SIGHT * 1.2f / 4f;
			float buff_invisible_range = FieldGrid.MINIMAP_SIGHT * 0.80f / 4f;
			foreach (SpriteRenderer renderer in this.spriteMinimapBuff)
			{
				if (!(renderer == null))
				{
					if (renderer.gameObject.activeSelf)
					{
						Vector2 playerPos = new Vector2(renderer.transform.localPosition.x, renderer.transform.localPosition.y);
						Vector2 buffPos = new Vector2(this.lineMinimap.transform.localPosition.x, this.lineMinimap.transform.localPosition.y);
						float distSquared = (playerPos + buffPos).sqrMagnitude;
						float alpha = 0f;
						float remain = Mathf.Max(0f, buff_visible_range - distSquared);
						if (remain > 0f)
						{
							alpha = remain / (buff_visible_range - buff_invisible_range);
						}
						if (renderer.color.a != alpha)
						{
							renderer.color = new Color(1f, 1f, 1f, alpha);
						}
					}
				}
			}
		}
		if (this.m_bOnSelectParty)
		{
			return;
		}
		// While the hero waits, its position is sampled at most every 0.2 real seconds. Only
		// positions not already in the list are stored, and the list keeps the last ten, which
		// LbyCancelEncount uses to find the way back.
		if (mainHero.state == UnitBattle.State.Wait && Time.realtimeSinceStartup >= this.lby_time_hero_trace + 0.2f)
		{
			this.lby_time_hero_trace = Time.realtimeSinceStartup;
			if (!this.lby_unit_pos.Contains(mainHero.GetPos()))
			{
				this.lby_unit_pos.Add(mainHero.GetPos());
			}
			if (this.lby_unit_pos.Count > 10)
			{
				this.lby_unit_pos.RemoveAt(0);
			}
		}
		if (this.listEnemy.Count > 0)
		{
			if (this.lby_dyeing_mon != null && this.lby_dyeing_mon.state != UnitBattle.State.Die)
			{
				this.lby_dyeing_mon.Die();
				this.lby_dyeing_mon = null;
			}
			Vector2 heroPos = mainHero.GetPos();
			foreach (UnitBattle enemy in this.listEnemy)
			{
				if (enemy.control_by != UnitBattle.ControlBy.LbyField)
				{
					continue;
				}
				// The test compares squared values: the alert constant plus the enemy's radiusRoad
				// squared, against the squared hero distance. Both units must be in the Wait
				// state, so an encounter already under way is not started again.
				float encountRange = MON_ALERT_RANGE_SQRT + enemy.radiusRoad * enemy.radiusRoad;
				Vector2 diff = heroPos - enemy.GetPos();
				if (diff.sqrMagnitude <= encountRange && enemy.state == UnitBattle.State.Wait && mainHero.state == UnitBattle.State.Wait && this.m_bLbyReady)
				{
					if (Info.isLbyFloorClear)
					{
						continue;
					}
					short dunID;
					if (!this.lby_idx_dunID.TryGetValue(enemy.idxLbyField, out dunID))
					{
						Debug.LogError("Cannot found mon_dun pair - " + enemy.idxLbyField.ToString());
						// This returns from the whole update, so the light update is also skipped
						// for this frame.
						return;
					}
					Info.curLbyBattle.SetEncountInfo(enemy.idxLbyField, dunID, mainHero, enemy);
					// The enemy walks to the hero, and LbyEncount runs on arrival to open party
					// selection. The encounter info is stored first so that the page and the later
					// victory or cancel paths can read it.
					enemy.StartMoveTo(mainHero.GetPos(), new UnitBattle.FuncArrived(this.LbyEncount));
					enemy.MovingDistantCheck(mainHero.radiusRoad + enemy.radiusRoad);
					mainHero.LbyStartEncount();
					if (this.smog)
					{
						this.smog.Twinkle();
					}
				}
			}
		}
		if (this.m_bLbyReady && Info.jAccountInfo != null)
		{
			Vector2 heroPos2 = mainHero.GetPos();
			// A request goes out when the hero is within distance 2 (squared distance 4) of an
			// uncollected buff. fBuffTick spaces requests at least 3 seconds apart across all
			// buffs. Until the buff ID becomes -1, the request repeats every 3 seconds.
			for (int i = 0; i < this.lby_buffs.Length; i++)
			{
				if (!(this.lby_buffs[i] == null))
				{
					if ((int)this.lby_buffs[i].buffID != -1)
					{
						Vector2 diff2 = heroPos2 - this.lby_buffs[i].GetPos();
						if (diff2.sqrMagnitude <= 4f && this.m_bLbyReady && Time.realtimeSinceStartup > this.fBuffTick + 3f)
						{
							this.fBuffTick = Time.realtimeSinceStartup;
							// The slot index is sent along, and LbyBuffGet uses that same index
							// for lby_buffs and m_anRemainBuff.
							JNetClient.Obj.LabyrinthBuffGet_REQ((short)this.lby_buffs[i].buffID, (byte)i);
						}
					}
				}
			}
		}
		this._update_light();
	}

	/// <summary>
	/// Collects the buff in slot idx. The slot in the remaining-buff array is cleared only when its
	/// stored ID equals sID. The buff is added to the current list and announced in either case.
	/// </summary>
	public void LbyBuffGet(byte idx, short sID)
	{
		if (idx < 0 || idx >= this.lby_buffs.Length)
		{
			return;
		}
		if ((int)this.lby_buffs[idx].buffID != -1)
		{
			this.lby_buffs[idx].GetBuff();
			if (Info.lbyFieldProg.m_anRemainBuff[idx] == sID)
			{
				Info.lbyFieldProg.m_anRemainBuff[idx] = -1;
			}
			else
			{
				Debug.LogError("Invalid Buff ID or index! buffID: " + sID.ToString() + " idx: " + idx.ToString());
			}
			Info.lbyFieldProg.m_listCurBuff.Add(sID);
			JDictLbyBuffInfo buffInfo = Info.Labyrinth.GetLbyBuffInfo(sID);
			if (buffInfo != null)
			{
				JDictMagicEffectInfo effInfo = Info.MagicEff.GetEffect((short)buffInfo.m_sMagicEffID);
				if (effInfo != null)
				{
					// The description uses the labyrinth's field level as the effect level, and
					// newlines are flattened so it fits a one-line system message.
					string str = Info.GetMagicEffDesc(SkillType.Buff, effInfo, (byte)this.m_infoLabyrinth.m_sFieldLv, 1, true, false, 1f).Replace("\n", " ");
					PageMgr.AddSystemMessage(str, string.Empty, string.Empty, string.Empty);
				}
			}
			PagePlayMaze.obj.RefreshUIBuffList();
			SoundContainer.single.Play("Reward");
		}
	}

	/// <summary>
	/// Arrival callback for an encounter. Setting m_bOnSelectParty hides the minimap and pauses
	/// encounter and pickup checks until _init_encount clears it.
	/// </summary>
	public void LbyEncount()
	{
		this.m_bOnSelectParty = true;
		Info.OpenPageSetParty(PartyType.Labyrinth);
	}

	private void _init_encount()
	{
		this.m_bOnSelectParty = false;
		Info.curLbyBattle.Init();
	}

	/// <summary>
	/// Leaves party selection without fighting. It closes the page, kills the first enemy whose
	/// field index matches the current encounter, and then follows the normal victory path.
	/// </summary>
	public void LbySkipEncount()
	{
		if (PageSetParty.obj != null)
		{
			PageMgr.RemoveTop(PageSetParty.obj);
		}
		for (int i = 0; i < this.listEnemy.Count; i++)
		{
			if (this.listEnemy[i].idxLbyField == Info.curLbyBattle.curIdx)
			{
				Debug.LogWarning("Skip LbyFieldEnemy " + this.listEnemy[i].info.m_strName);
				this.listEnemy[i].Die();
				break;
			}
		}
		this._lby_victory_encount();
	}

	/// <summary>
	/// After a boss, the floor-finish request waits until the loading page finishes if that page is
	/// open, and is sent at once otherwise. Other victories go to _lby_finish_encount. Every path
	/// then resets the encounter state.
	/// </summary>
	private void _lby_victory_encount()
	{
		mainHero.LbyVictoryEncount();
		if (Info.curLbyBattle.isBoss)
		{
			if (PageLoading.obj != null)
			{
				PageLoading.obj.callback_func = new PageLoading.pVoidFunc(this.LbyFloorFinish);
			}
			else
			{
				this.LbyFloorFinish();
			}
		}
		else
		{
			this._lby_finish_encount(true);
		}
		this._init_encount();
	}

	public void LbyFloorFinish()
	{
		JNetClient.Obj.LabyrinthFinish_REQ((short)Info.lbyFieldProg.m_sLbyID);
	}

	/// <summary>
	/// Puts the encountered monster back at its recorded origin and rolls the hero away. The
	/// direction points from the hero toward the second-newest traced position, so the hero heads
	/// back the way it came. With fewer than two traces, it points from the monster through the
	/// hero. For example, with the hero at (5,0) and the monster at (6,0), the roll target is
	/// (4,0).
	/// </summary>
	public void LbyCancelEncount()
	{
		UnitBattle mon = this._get_enemy(Info.curLbyBattle.curIdx);
		if (mon != null && Info.curLbyBattle.encountDunID != -1)
		{
			mon.transform.localPosition = Info.curLbyBattle.curMonOrigin;
			Vector2 vec = default(Vector3);
			if (this.lby_unit_pos.Count > 1)
			{
				vec = this.lby_unit_pos[this.lby_unit_pos.Count - 2] - mainHero.GetPos();
			}
			else
			{
				vec = mainHero.GetPos() - mon.GetPos();
			}
			Vector2 to = mainHero.GetPos() + vec.normalized;
			mainHero.ChangeState(UnitBattle.State.Roll);
			mainHero.AngleToTarget(to, true);
		}
		this._init_encount();
	}

	/// <summary>
	/// Collects current HP keyed by unit UID for friendly units under user control. A repeated UID
	/// would make Dictionary.Add throw.
	/// </summary>
	private void _lby_finish_encount(bool bSuccess)
	{
		Dictionary<long, float> dicSurvivor = new Dictionary<long, float>();
		foreach (UnitBattle unit in this.listFriendly)
		{
			if (unit.control_by == UnitBattle.ControlBy.User)
			{
				dicSurvivor.Add(unit.unitInfo.m_nUnitUID, (float)unit.hp);
			}
		}
	}

	public void AddLightEvent(float intensity, float timeMainTain, float timeFade)
	{
		this.listLightEvt.Add(new World.LightEvent(intensity, timeMainTain, timeFade));
	}

	public void AddLightEvent(World.LightEvent ltEvt)
	{
		this.listLightEvt.Add(ltEvt);
	}

	/// <summary>
	/// Only the first call of a dark period sets the background to black. Each call pushes the end
	/// time to timeLength seconds from now, and _update_light restores the sky color and mask when
	/// that time passes.
	/// </summary>
	public void StartDark(float timeLength)
	{
		if (this.timeToDark == 0f)
		{
			Camera.main.backgroundColor = Color.black;
		}
		Camera.main.cullingMask = 256;
		this.timeToDark = Time.timeSinceLevelLoad + timeLength;
	}

	/// <summary>
	/// Handles three things in order: skybox clear flags, ending a dark period, and the main
	/// light's intensity from the active light events.
	/// </summary>
	private void _update_light()
	{
		if (grid == null)
		{
			return;
		}
		if (RenderSettings.skybox)
		{
			// The skybox is drawn only while the lowest bit of the culling mask is set. Otherwise
			// the camera clears to a solid color.
			bool skyon = (Camera.main.cullingMask & 1) != 0;
			if (skyon)
			{
				if (Camera.main.clearFlags == CameraClearFlags.Color)
				{
					Camera.main.clearFlags = CameraClearFlags.Skybox;
				}
			}
			else if (Camera.main.clearFlags == CameraClearFlags.Skybox)
			{
				Camera.main.clearFlags = CameraClearFlags.Color;
			}
		}
		if (this.timeToDark != 0f && this.timeToDark < Time.timeSinceLevelLoad)
		{
			Camera.main.backgroundColor = this.colSky;
			Camera.main.cullingMask = 257;
			this.timeToDark = 0f;
		}
		if (this.listLightEvt.Count == 0)
		{
			return;
		}
		List<World.LightEvent> listEnd = new List<World.LightEvent>();
		int activeCount = 0;
		float accIntensity = 0f;
		foreach (World.LightEvent velE in this.listLightEvt)
		{
			float velInt = velE.Get();
			// A value of exactly 1 from Get marks the event as finished, and it is removed after
			// the loop, which avoids changing the list while it is being iterated.
			if (velInt == 1f)
			{
				listEnd.Add(velE);
			}
			else
			{
				activeCount++;
				accIntensity += velInt;
			}
		}
		foreach (World.LightEvent item in listEnd)
		{
			this.listLightEvt.Remove(item);
		}
		float LIGHT_DARK_MIN = 1f;
		if (activeCount > 0)
		{
			// The light uses the mean intensity of the active events. For example, events at 0.4
			// and 0.6 give 0.5 times powMainLight. With no active events the factor is 1.
			LIGHT_DARK_MIN = accIntensity / (float)activeCount;
		}
		this.mainLight.intensity = this.powMainLight * LIGHT_DARK_MIN;
	}

	/// <summary>
	/// Picks the title shown when loading finishes and registers the callback that shows it. The
	/// round number is clamped to 0..2 before adding one, so any round of 2 or more shows "Round3".
	/// Types not listed, and GuildWarPVP after its match has finished, keep the previous
	/// show_title.
	/// </summary>
	private void _ReserveTitle()
	{
		if (PageLoading.obj == null)
		{
			return;
		}
		switch (this.m_eWorldType)
		{
		case World.Type.Arena:
			this.show_title = "Round" + (Mathf.Clamp(Info.arenaResult.curRound, 0, 2) + 1).ToString();
			break;
		case World.Type.TWR_Arena:
			this.show_title = "Round" + (Mathf.Clamp(Info.towerArenaResult.curRound, 0, 2) + 1).ToString();
			break;
		case World.Type.Skirmish:
			this.show_title = "Round" + (Mathf.Clamp(Info.skirmishResult.curRound, 0, 2) + 1).ToString();
			break;
		case World.Type.Battle:
		case World.Type.Abyss:
		case World.Type.MineRob:
		case World.Type.PVP:
		case World.Type.TWR_Battle:
		case World.Type.TWR_Abyss:
		case World.Type.TWR_MineRob:
		case World.Type.LettiArena:
		case World.Type.LenusAI:
		case World.Type.EternityForest:
			this.show_title = "Start";
			break;
		case World.Type.GuildWarPVP:
			if (!Info.GuildWarManager.isMatchPVPalreadyFinish)
			{
				this.show_title = "Start";
			}
			break;
		case World.Type.Replay:
			if (Watcher.replay.map == "FieldMineRob" || Watcher.replay.map == "FieldLenus")
			{
				this.show_title = "Start";
			}
			else if (Watcher.replay.map == "FieldArena")
			{
				this.show_title = "Round" + (Mathf.Clamp(Info.arenaResult.curRound, 0, 2) + 1).ToString();
			}
			else if (Watcher.replay.map == Info.SKIRMISH_MAP_NAME)
			{
				this.show_title = "Round" + (Mathf.Clamp(Info.skirmishResult.curRound, 0, 2) + 1).ToString();
			}
			break;
		case World.Type.HeltantDef:
			this.show_title = "Wave1";
			break;
		}
		if (!string.IsNullOrEmpty(this.show_title))
		{
			// For these four types, recording also starts when the title is shown.
			if (this.m_eWorldType == World.Type.MineRob || this.m_eWorldType == World.Type.Arena || this.m_eWorldType == World.Type.Skirmish || this.m_eWorldType == World.Type.PVP)
			{
				PageLoading.obj.callback_func = new PageLoading.pVoidFunc(this._ShowTitleAndRecord);
			}
			else
			{
				PageLoading.obj.callback_func = new PageLoading.pVoidFunc(this._ShowTitle);
			}
		}
	}

	private void _ShowTitleAndRecord()
	{
		Watcher.BeginRecord();
		this._ShowTitle();
	}

	private void _ShowTitle()
	{
		PageMgr.Add("PopupBattleTitle");
		PageBattleTitle obj = PageBattleTitle.obj;
		obj.Setup(this.show_title, false);
		obj.StartTitle(0f);
		obj.raycaster.enabled = true;
		if (this.isAdvBattle)
		{
			PageMgr.CheckAutoStartTalkBox(EAutoStartType.eDungeonStart, Info.curSelectedDunID.ToString(), false);
		}
		if (!PlayerPrefs.HasKey("AutoQuality"))
		{
			base.gameObject.AddComponent<AutoQuality>();
		}
	}

	/// <summary>
	/// A start time of 0 means the battle has not started, so 0 is returned. The result is never
	/// negative.
	/// </summary>
	public float GetElapsed()
	{
		if (timeBattleStart == 0f)
		{
			return 0f;
		}
		return Mathf.Max(0f, Time.timeSinceLevelLoad - timeBattleStart);
	}

	/// <summary>
	/// Moves the start time back so GetElapsed returns elapsed from now on. For example, with 100
	/// seconds since level load and an elapsed of 30, the start becomes 70. This does nothing
	/// before the battle starts.
	/// </summary>
	public void SetElapsedForSync(float elapsed)
	{
		if (timeBattleStart == 0f)
		{
			return;
		}
		timeBattleStart = Time.timeSinceLevelLoad - elapsed;
	}

	/// <summary>
	/// Drops expired entries only from the front and stops at the first one still running. Every
	/// entry left is then checked, and any live effect it returns is queued for delayed removal.
	/// </summary>
	private void _remove_consume_effect()
	{
		while (this.listRemoveEff.Count > 0 && this.listRemoveEff[0].IsTimeOver())
		{
			this.listRemoveEff.RemoveAt(0);
		}
		foreach (World.ConsumeUID consumeUID in this.listRemoveEff)
		{
			Effect eff = consumeUID.Check();
			if (!eff)
			{
				continue;
			}
			EffManager.single.RemoveEffDelayed(eff.uid);
		}
	}

	/// <summary>
	/// Among tracked consumable effects that belong to owner or carry the given consume uid, finds
	/// the one whose "hit_center" child is nearest pos by squared distance and removes it. Effects
	/// the manager no longer returns are dropped from the list in the same pass.
	/// </summary>
	public void ConsumeNearst(Transform owner, byte uid, Vector3 pos)
	{
		Effect e = null;
		float applyMinDistance = float.MaxValue;
		List<int> listRemove = new List<int>();
		foreach (int eff in this.listConsumeEff)
		{
			Effect check = global::EffectSys.EffManager.single.Get(eff);
			if (!check)
			{
				listRemove.Add(eff);
			}
			else if (!(check.transUnit != owner) || check.consume_uid == (int)uid)
			{
				EffChild hitCentor = check.GetChild("hit_center");
				if (!(hitCentor == null))
				{
					if (!(hitCentor.transform == null))
					{
						float dist = (hitCentor.transform.position - pos).sqrMagnitude;
						if (dist < applyMinDistance)
						{
							e = check;
							applyMinDistance = dist;
						}
					}
				}
			}
		}
		if (e)
		{
			EffManager.single.RemoveEffDelayed(e.uid);
			listRemove.Add(e.uid);
		}
		foreach (int removeUID in listRemove)
		{
			this.listConsumeEff.Remove(removeUID);
		}
	}

	/// <summary>
	/// Returns the slot in the unit's group to tag in: 2 if slot 2's HP rate is above hp_for_tag
	/// and above slot 1's, otherwise 1 if slot 1's rate is above hp_for_tag, otherwise 0. For
	/// example, with rates 0.5 and 0.7 and a threshold of 0.3, it returns 2.
	/// </summary>
	public int GetSafeTag(UnitBattle unit, float hp_for_tag, UnitBattle enemy)
	{
		if (unit == null)
		{
			return 0;
		}
		UnitBattle[] group = this.GetUnitGroup(unit);
		if (group == null)
		{
			return 0;
		}
		if (group.Length > 2 && group[2].GetCurHPRate(enemy, true) > (float)hp_for_tag && group[2].GetCurHPRate(enemy, true) > group[1].GetCurHPRate(enemy, true))
		{
			return 2;
		}
		if (group.Length > 1 && group[1].GetCurHPRate(enemy, true) > (float)hp_for_tag)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Matches only the unit in slot 0 of each group, so it finds the group of the current front
	/// unit and returns null for a member waiting behind it.
	/// </summary>
	public UnitBattle[] GetUnitGroup(UnitBattle unit)
	{
		if (unit == null)
		{
			return null;
		}
		if (this.heroes != null && this.heroes.Length > 0 && this.heroes[0] == unit)
		{
			return this.heroes;
		}
		if (this.enemies != null && this.enemies.Length > 0 && this.enemies[0] == unit)
		{
			return this.enemies;
		}
		if (this.heroesEx == null)
		{
			return null;
		}
		foreach (UnitBattle[] g in this.heroesEx)
		{
			if (g != null)
			{
				if (g.Length > 0)
				{
					if (g[0] == unit)
					{
						return g;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Like GetUnitGroup, but matches the unit at any position within heroes, enemies and each
	/// heroesEx group.
	/// </summary>
	public UnitBattle[] GetUnitGroupFullSearch(UnitBattle unit)
	{
		if (unit == null)
		{
			return null;
		}
		if (this.heroes != null && this.heroes.Length > 0)
		{
			UnitBattle[] heroUnits = this.heroes;
			for (int i = 0; i < heroUnits.Length; i++)
			{
				if (heroUnits[i] == unit)
				{
					return this.heroes;
				}
			}
		}
		if (this.enemies != null && this.enemies.Length > 0)
		{
			UnitBattle[] enemyUnits = this.enemies;
			for (int j = 0; j < enemyUnits.Length; j++)
			{
				if (enemyUnits[j] == unit)
				{
					return this.enemies;
				}
			}
		}
		if (this.heroesEx == null)
		{
			return null;
		}
		foreach (UnitBattle[] g in this.heroesEx)
		{
			if (g != null)
			{
				if (g.Length > 0)
				{
					UnitBattle[] groupUnits = g;
					for (int k = 0; k < groupUnits.Length; k++)
					{
						if (groupUnits[k] == unit)
						{
							return g;
						}
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// tag_to_first chooses slot 1 or slot 2 as the partner. Tagging is possible only when that
	/// slot exists in the unit's group.
	/// </summary>
	public bool EnableTag(UnitBattle unitTagOut)
	{
		int idxTagIn = unitTagOut.tag_to_first ? 1 : 2;
		UnitBattle[] group = this.GetUnitGroup(unitTagOut);
		return group != null && idxTagIn < group.Length;
	}

	/// <summary>
	/// Swaps the outgoing front unit with slot 1 or 2 of its group. The incoming unit takes over
	/// the outgoing unit's skill energy. autoChangeUI is worked out before the swap so the hero UI
	/// refreshes when the main hero is the one leaving.
	/// </summary>
	public void NextTagIn(UnitBattle unitTagOut)
	{
		if (unitTagOut.summoned)
		{
			return;
		}
		int idxTagIn = unitTagOut.tag_to_first ? 1 : 2;
		bool autoChangeUI = mainHero == unitTagOut;
		UnitBattle[] group = this.GetUnitGroup(unitTagOut);
		if (group == null)
		{
			return;
		}
		UnitBattle swap = group[0];
		group[0] = group[idxTagIn];
		group[idxTagIn] = swap;
		group[0].TagIn(unitTagOut, false);
		group[0].ContinueSkillEnergy(group[idxTagIn]);
		group[0].RefreshHpUI(false, false, false);
		// Units whose resource name contains "elysia" give their first special effect as a buff to
		// the incoming unit.
		if (unitTagOut.info.m_strResource.ToLower().Contains("elysia"))
		{
			this.AddBuff(unitTagOut.info.GetSpecialEff(0), group[0], 1, 1, true, false, 0);
			if (PagePlay.obj)
			{
				PagePlay.obj.RefreshBuffIcon(group[0]);
			}
		}
		if (autoChangeUI)
		{
			if (PagePlayDungeon.obj)
			{
				PagePlayDungeon.obj.SetHPRate(this.heroes[0].GetCurHPRate(null, false), true);
			}
			if (PagePlayAtk.obj)
			{
				PagePlayAtk.obj.SetSkillIcon(mainHero.skill_info, Info.GetEnableSkillList(mainHero.unitInfo));
			}
			mainHero.RefreshSkillButton();
		}
	}

	public UnitBattle GetUnitTagIn(UnitBattle unitTagOut)
	{
		int idxTagIn = unitTagOut.tag_to_first ? 1 : 2;
		UnitBattle[] group = this.GetUnitGroup(unitTagOut);
		if (group == null)
		{
			return null;
		}
		if (idxTagIn < group.Length)
		{
			return group[idxTagIn];
		}
		return null;
	}

	/// <summary>
	/// Puts the group member at idx in front and makes it the main hero and camera target. It
	/// returns early for summoned units, ungrouped units, or a dead target. The unit moved out of
	/// the front gets its gauge turned on and the new front unit's gauge is turned off.
	/// </summary>
	public void ChangeHeltantDefCamTarget(UnitBattle unitTarget, int idx)
	{
		if (unitTarget.summoned)
		{
			return;
		}
		UnitBattle[] group = this.GetUnitGroup(unitTarget);
		if (group == null)
		{
			return;
		}
		if (group[idx].state == UnitBattle.State.Die)
		{
			return;
		}
		UnitBattle swap = group[0];
		group[0] = group[idx];
		group[idx] = swap;
		group[0].ContinueSkillEnergy(group[idx]);
		group[0].RefreshHpUI(false, false, false);
		group[idx].ActiveGauge(true);
		mainHero = group[0];
		mainHero.ActiveGauge(false);
		cam.SetTarget(mainHero.transform, true);
		if (PagePlayDungeon.obj)
		{
			PagePlayDungeon.obj.ChangePortrait();
			PagePlayDungeon.obj.SetHPRate(this.heroes[0].GetCurHPRate(null, false), true);
		}
		PagePlayAtk.obj.SetSkillIcon(mainHero.skill_info, Info.GetEnableSkillList(mainHero.unitInfo));
		mainHero.RefreshSkillButton();
	}

	public bool isHeltantDefTagBtn(int btn)
	{
		if (this.m_eWorldType != World.Type.HeltantDef)
		{
			return false;
		}
		return btn == 6 || btn == 7;
	}

	/// <summary>
	/// The star count depends on how much HP was kept, 1 minus the accumulated damage rate. For
	/// example, an accumulated rate of 0.2 gives 0.8, which earns 3 stars if it reaches
	/// m_fResultStar3 and 2 stars if it only reaches m_fResultStar2. The minimum is 1 star.
	/// </summary>
	private byte CalcStar()
	{
		float dmgRate = 1f - this.accDamageRate;
		byte star = 0;
		if (dmgRate >= Info.Statics.m_fResultStar3)
		{
			star = 3;
		}
		else if (dmgRate >= Info.Statics.m_fResultStar2)
		{
			star = 2;
		}
		else
		{
			star = 1;
		}
		return star;
	}

	public void AddDamageRate(float rate)
	{
		if (rate < 0f)
		{
			return;
		}
		// Damage is averaged over the hero count. For example, a rate of 0.3 with three heroes
		// adds 0.1. The shown percentage is floored and never drops below 0.
		this.accDamageRate += rate / (float)this.heroes.Length;
		if (PagePlayDungeon.obj != null)
		{
			PagePlayDungeon.obj.txtResultStar.text = Mathf.Max(0, Mathf.FloorToInt((1f - this.accDamageRate) * 100f)).ToString() + "%";
			byte star = this.CalcStar();
			for (int i = 0; i < PagePlayDungeon.obj.imgStars.Length; i++)
			{
				string starResName = (i < (int)star) ? "GradeStar" : "GradeStarHide";
				PagePlayDungeon.obj.imgStars[i].sprite = TexContainer.single.GetSprite(starResName);
			}
		}
	}

	/// <summary>
	/// Reports the result after a delay and runs only once per battle because of the
	/// delayingReportFinish guard. It waits until no talk box is open, then waits timeLength
	/// seconds. Tutorial and Abyss wins play extra steps before ReportFinish.
	/// </summary>
	public IEnumerator DelayedReportFinish(bool win, float timeLength = 2f, bool show_saturation = true)
	{
		if (this.delayingReportFinish)
		{
			yield break;
		}
		this.delayingReportFinish = true;
		this.result_decided = true;
		if (win && this.isAdvBattle)
		{
			PageMgr.CheckAutoStartTalkBox(EAutoStartType.eDungeonClear, Info.curSelectedDunID.ToString(), false);
		}
		while (PageTalkBox.obj != null)
		{
			yield return null;
		}
		yield return new WaitForSeconds(timeLength);
		if (this.isTutorial)
		{
			float min_time_scale;
			this.OrganizeTimeScale(out min_time_scale);
			this.AddTimerEvent(min_time_scale, 3600f, "MusicPlay");
			MusicContainer.single.Stop();
			SoundContainer.single.Play("magic07", 2.4f, false);
			MusicContainer.single.FadeMute(3.5f, false);
			DistortionWave.Start();
			yield return new WaitForSeconds(0.2f);
			this.saturation.StartSaturation(6000f, false, 1f);
			yield return new WaitForSeconds(0.7f);
		}
		if (this.m_eWorldType == World.Type.Abyss && win)
		{
			yield return new WaitForSeconds(0.4f);
			// On an Abyss win, every hero regains hpMax times RECOVER_HP_RATE_FOR_ABYSS. A
			// floating number is shown above each visible hero, half its height above its
			// position.
			for (int i = 0; i < this.heroes.Length; i++)
			{
				UnitBattle unit = this.heroes[i];
				if (!(unit == null))
				{
					unit.ChangeHP((float)unit.hpMax * RECOVER_HP_RATE_FOR_ABYSS, true);
					if (PagePlay.obj && unit.gameObject.activeSelf)
					{
						Vector3 pos = unit.transform.localPosition;
						pos.y += unit.height * 0.5f;
						PagePlay.obj.AddDamage(pos, (int)((float)unit.hpMax * RECOVER_HP_RATE_FOR_ABYSS), true, false, false, false, false);
					}
				}
			}
			yield return new WaitForSeconds(0.80f);
		}
		this.ReportFinish(win, show_saturation);
		yield break;
	}
}
