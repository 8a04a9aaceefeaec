/*
 * Runs the raid side of World: the opening cinematic that pans from the boss to each party hero, a
 * queue that removes units of players who leave mid-raid, damage-meter updates, and the boss
 * leaving once a one-play damage cap is reached. It also covers auto-revival, replay setup and
 * per-frame playback, prefab preloading, and a debug finish. The cinematic sets
 * raid_first_scene_complete at its end, and the leave queue waits for that flag before it acts.
 * SetRaidUserDmg feeds _check_leave_raid_boss, which can start _disappear_raid_boss; that
 * coroutine ends the run through ReportFinish.
 */
#pragma warning disable CS0168
using UnityEngine;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using UtilSys;
using JClass;
using JDict;
using FenviDex;
using ContainerSys;
using UnityEngine.UI;


public partial class World : MonoBehaviour
{
	/// <summary>
	/// Opening cinematic, run as a coroutine. All camera and fade loops advance by
	/// Time.unscaledDeltaTime, so a changed time scale does not stretch the scene. Each loop
	/// computes rate before adding the frame time, so intro_rate stays below 1 until the loop ends.
	/// </summary>
	IEnumerator _raid_first_scene() {
        fps = gameObject.AddComponent<FPSChecker>();
		

		// The play buttons stay hidden for the whole scene and are shown again only after the
		// camera returns to the main hero.
		PagePlayDungeon.obj.cgButtons.gameObject.SetActive(false);
		for (int i=0; i<3; i++) {
			if (raid_first_scene_hero[i] == null) { continue; }
			raid_first_scene_hero[i].transform.position = pos_heroes[i];
			raid_first_scene_hero[i].RotateTo(pos_boss);
			raid_first_scene_hero[i].ChangeState(UnitBattle.State.Normal);
		}
		
		listEnemy[0].transform.position = pos_boss;
		listEnemy[0].RotateTo(pos_heroes[0]);
		// The boss is posed in Blitz with its animation frozen at the start, so nothing plays
		// behind the loading page.
		listEnemy[0].ChangeState(UnitBattle.State.Blitz);
		listEnemy[0].SetAniPos(0f);
		listEnemy[0].PauseAni();
		
		// Gives the Introduce camera mode a 28 second span.
		float totalTime = 2.0f * 14f;
		cam.SetTarget(listEnemy[0].transform, false);
		cam.StartSpecial(FieldCamera.Mode.Introduce, listEnemy[0].transform, 0f, 0f, totalTime);
		cam.intro_rate = 0f;
		cam.intro_euler_s = BOSS_RAID_S0;
		cam.intro_euler_e = BOSS_RAID_E0;
		cam.intro_look_s = BOSS_RAID_L0;
		cam.intro_look_e = BOSS_RAID_L0;
		cam.intro_dist = BOSS_RAID_D0;

		// Waits until the loading page is gone before music, subtitles and camera motion begin.
		while (PageLoading.obj) {
			yield return null;
		}

		MusicContainer.single.Stop();
		MusicContainer.single.Play("ambush", true);
		
		listEnemy[0].SetAniPos(0f);
		listEnemy[0].ResumeAni();
        PagePlayDungeon.obj.StartSubtitle(listEnemy[0].info, -1f);

        float elapsed = 0f;
		// Drives intro_rate from 0 toward 1 over SHOW_BOSS_TIME, blending the camera between the
		// BOSS_RAID start and end angles.
		while (elapsed < SHOW_BOSS_TIME) {
			float rate = elapsed / SHOW_BOSS_TIME;
			elapsed += Time.unscaledDeltaTime;
			cam.intro_rate = rate;
			yield return null;
		}
        // Registers a timer event under "raid_first_scene" that is released by name after the
        // fade-in.
        this.AddTimerEvent(2.0f * 0.015f, 2.0f * 8f, "raid_first_scene");
        string[] heads = new string[] { "나나?? 여정?? 그리신", "쿠페?? 왕곡 파???", "힐리스?? 다" };
        string[] nicks = new string[] { "로리키", "돌로렌즈", "외치친구" };
        for (int i=0; i<3; i++) {
			if (raid_first_scene_hero[i] == null) { continue; }
            // With no account, or a UID of -1, the fixed fallback text is shown. Otherwise a
            // subtitle appears only if raidUsers has an entry at this slot.
            if (Info.jAccountInfo == null || Info.jAccountInfo.m_nAccountUID == -1)
                PagePlayDungeon.obj.StartSubtitle(heads[i], nicks[i], -1f);
            else if (Info.raidUsers.Count > i)
                PagePlayDungeon.obj.StartSubtitle(Info.raidUsers[i].m_strNickTitle, Info.raidUsers[i].m_strNick, -1f);

            elapsed = 0f;
			cam.intro_rate = 0f;
			raid_first_scene_hero[i].PlayAnimation(UnitBase.AniCat.Warming);
			raid_first_scene_hero[i].SetAniPos(0.3f);
			
			cam.ex_target = raid_first_scene_hero[i].transform;
			cam.intro_euler_e = HERO_RAID_ES;
			cam.intro_look_e = HERO_RAID_LS;
			cam.intro_dist.y = HERO_RAID_D.x;
			// The first hero's move starts from the boss framing. Later heroes start from the
			// previous hero's hold framing. If the previous hero slot is null, posStatic keeps
			// whatever it was last set to.
			if (i == 0) {
				cam.posStatic = pos_boss;
				cam.intro_euler_s = BOSS_RAID_E0;
				cam.intro_look_s = BOSS_RAID_L0;
				cam.intro_dist.x = BOSS_RAID_D0.y;
			}
			else {
				if (raid_first_scene_hero[i-1] != null) {
					cam.posStatic = raid_first_scene_hero[i-1].transform.position;
				}
				cam.intro_euler_s = HERO_RAID_EE;
				cam.intro_look_s = HERO_RAID_LE;
				cam.intro_dist.x = HERO_RAID_D.y;
			}
			
			float time_length = (i == 0) ? MOVING_HERO_TIME : MOVING_NEXT_HERO_TIME;
			while (elapsed < time_length) {
				float rate = elapsed / time_length;
				elapsed += Time.unscaledDeltaTime;
				cam.intro_rate = rate;
				yield return null;
			}
			// Resets the camera to orbit the current hero, then holds on that hero for
			// SHOW_HERO_TIME.
			cam.intro_rate = 0f;
			cam.posStatic = cam.ex_target.position;
			cam.intro_euler_s = HERO_RAID_ES;
			cam.intro_euler_e = HERO_RAID_EE;
			cam.intro_look_s = HERO_RAID_LS;
			cam.intro_look_e = HERO_RAID_LE;
			cam.intro_dist = HERO_RAID_D;
			
			elapsed = 0f;
			while (elapsed < SHOW_HERO_TIME) {
				float rate = elapsed / SHOW_HERO_TIME;
				elapsed += Time.unscaledDeltaTime;
				cam.intro_rate = rate;
				yield return null;
			}

		}
		
		PagePlay.obj.imgFull.gameObject.SetActive(true);
		
		elapsed = 0f;
		// Fades the full-screen image in to opaque so the camera can switch to the main hero
		// unseen.
		while (elapsed < RAID_FADE_IN) {
			float rate = elapsed / RAID_FADE_IN;
			elapsed += Time.unscaledDeltaTime;
			PagePlay.obj.imgFull.color = new Color(1f, 1f, 1f, rate);
			yield return null;
		}
		cam.SetTarget(mainHero.transform, false);
		cam.mode = FieldCamera.Mode.None;
		cam.enableUnitBrain = true;
        this.ReleaseTimer("raid_first_scene");

        PagePlayDungeon.obj.cgButtons.gameObject.SetActive(true);

		// Only Type.Raid activates the watcher and registers every unit in dicCharUID.
		if (m_eWorldType == Type.Raid) {
			Watcher.Activate(JBossClient.Obj.IsAdmin(), JBossClient.Obj);
			foreach (var unit in dicCharUID.Values) {
				Watcher.AddUnit(unit, false);
			}
			Watcher.logUnit();
		}

        enableAuto = true;
		elapsed = RAID_FADE_OUT;
		// Fades the image back out from alpha 1 to 0. The camera's isRaidFade flag is set once,
		// after the first frame of the fade.
		while (elapsed > 0f) {
			float rate = elapsed / RAID_FADE_OUT;
			elapsed -= Time.unscaledDeltaTime;
			PagePlay.obj.imgFull.color = new Color(1f, 1f, 1f, rate);
			yield return null;

			if (cam.isRaidFade == false) { cam.isRaidFade = true; }
		}

		if (cam.isRaidFade == false) { cam.isRaidFade = true; }
		

		PagePlay.obj.imgFull.gameObject.SetActive(false);
		raid_first_scene_complete = true;
		// When this client is not the watcher host and the boss is AI-controlled, its auto mode is
		// toggled here.
		if (!Watcher.isHost && listEnemy[0].control_by == UnitBattle.ControlBy.AI) {
			listEnemy[0].ToggleAuto();
		}
		yield return new WaitForSeconds(4f);

		if (fps && m_eWorldType == Type.Raid) {
            // The reported value is the measured fps plus 200 minus the ping, clamped to at least
            // 1. For example, 30 fps and a ping of 50 give 180, while 20 fps and a ping of 255
            // give -35, which becomes 1. On a device flagged isNote4Device, fps is taken as 1 and
            // the ping as 100.
            float reportFPS = (Info.isNote4Device) ? 1f : fps.fps;
			Object.Destroy(fps);
            string log = "Report FPS = " + fps.fps.ToString("0.0");
			JLog.WHITE(log);
			if (FenviDex.JBossClient.Obj != null) {
                byte byPing = FenviDex.JBossClient.Obj.GetPing();
                byPing = (Info.isNote4Device) ? (byte)(100) : byPing;
				float fReportFianl = reportFPS + 200f - byPing;
				if(fReportFianl <= 0) 
				{
					fReportFianl = 1f;
				}			
				FenviDex.JBossClient.Obj.BossRaidFPS_NOT(fReportFianl);
            }
        }
	}

	#region Leave User
	/// <summary>
	/// Queues a departed player. The local player, matched by both DBIdx and account UID, is
	/// ignored. Only one processing coroutine runs at a time, guarded by onProcessLeave.
	/// </summary>
	public void AddLeaveRaidUser(short sDBIdx, int nAccountUID) 
	{
		if(DBIdx == sDBIdx && Info.jAccountInfo.m_nAccountUID == nAccountUID)
		{
			return;
		}
		m_listUserLeaveTo.Add(new KeyValuePair<short, int>(sDBIdx, nAccountUID));
		if(!onProcessLeave)
		{
			onProcessLeave = true;
			StartCoroutine(_leaveRaidUser());
		}
	}

	/// <summary>
	/// Waits until loading is over, the dungeon page exists and the opening scene is done. It then
	/// handles one queued entry per frame, in arrival order.
	/// </summary>
	System.Collections.IEnumerator _leaveRaidUser()
	{
		while(PageLoading.obj != null) yield return null;
		while(PagePlayDungeon.obj == null) yield return null;
		while(!raid_first_scene_complete) yield return null;

		while(true)
		{
			yield return null;

			if(m_listUserLeaveTo.Count == 0)
				break;

			short sDBIdx = m_listUserLeaveTo[0].Key;
			int nAccountUID = m_listUserLeaveTo[0].Value;

			JBossUserInfo userLeave = null;
			foreach(var infoUser in Info.raidUsers)
			{
				if(infoUser.m_sDBIdx == sDBIdx && infoUser.m_nAccountUID == nAccountUID)
				{
					userLeave = infoUser;
					break;
				}
			}

			// Entries that match no raidUsers record are dropped without any other effect.
			if(userLeave == null)
			{
				m_listUserLeaveTo.RemoveAt(0);
				continue;
			}

			// Kills and unregisters each of the user's units that is still in dicCharUID. UIDs
			// with no unit there are skipped.
			foreach(var netUID in userLeave.listNetCharUIDs)
			{
				UnitBattle outUnit;
				if((dicCharUID.TryGetValue(netUID, out outUnit)) == false) continue;
				outUnit.Die();
				dicCharUID.Remove(netUID);
			}

			PagePlayDungeon.obj.RaidLeaveUser(userLeave);
			m_listUserLeaveTo.RemoveAt(0);
			Info.raidUsers.Remove(userLeave);
		}

		// Cleared once the queue is empty, so the next AddLeaveRaidUser starts a new coroutine.
		onProcessLeave = false;
	}
	#endregion


	#region UI Damage Meter

	/// <summary>
	/// Only hits on the non-friendly side with zero or negative fDmg are counted. The value is
	/// negated into a positive amount and credited to m_attacker's net char UID, or to -1 when
	/// there is no attacker.
	/// </summary>
	public void SetRaidUserDmg(bool friendly, float fDmg) {
		if (CheckTypeRaid() == false)
			return;

		if (friendly == true || fDmg > 0)
			return;

		long netCharUID = -1;
		if (m_attacker != null)
			netCharUID = m_attacker.GetNetCharUID();

		float dmgAbs = fDmg * -1;

		if (PagePlayDungeon.obj)
			PagePlayDungeon.obj.RefreshRaidDmgMeter(netCharUID, dmgAbs);

		_check_leave_raid_boss();
	}

	public float GetTotalRaidDamage() {
		if (raidBoss == null)
			return 0f;

		return (float)raidBoss.hpMax * GetTotalRaidDamageRate();
	}

	/// <summary>
	/// Fraction of boss HP removed since hp_prev_rate. For example, a prev rate of 0.8 with 600 of
	/// 1000 HP left gives 0.2, and GetTotalRaidDamage turns that into 200.
	/// </summary>
	public float GetTotalRaidDamageRate() {
		if (raidBoss == null)
			return 0f;

		return raidBoss.hp_prev_rate - ((float)raidBoss.hp / (float)raidBoss.hpMax);
	}

	/// <summary>
	/// Only GuildRaid yields a nonzero cap. It takes the level info already held, or else looks it
	/// up from the selected guild raid level, and scales it by 0.9. A cap of 0.1 becomes 0.09.
	/// </summary>
	float GetOnePlayMaxDamageRate() {
		float dmg = 0f;

		if (m_eWorldType == Type.GuildRaid) {
			if (m_infoGuildRaidLv != null)
				dmg = m_infoGuildRaidLv.m_fOnePlayMaxBossDmgRate;
			else {
				var info = Info.Raid.GetGuildRaidLvInfo(PageSelectZone.playGuildRaidLv);
				if (info != null)
					dmg = info.m_fOnePlayMaxBossDmgRate;
			}
		}

		dmg *= 0.9f;
		return dmg;
	}

	#endregion


	# region Auto Revial
	public void SetAutoRevialFromButton() {
		if (PagePlayDungeon.obj == null || PagePlayDungeon.obj.tggAutoRevial == null)
			return;

		Any3D.AddGUIEffect(PagePlayDungeon.obj.tggAutoRevial.transform, "btnpressround", string.Empty, 1f);


		// The toggled state is saved to PlayerPrefs as 1 or 0.
		is_auto_raid_revial = !is_auto_raid_revial;
		PagePlayDungeon.obj.tggAutoRevial.SetAuto(is_auto_raid_revial);

		int save_value = (is_auto_raid_revial) ? 1 : 0;
		PlayerPrefs.SetInt("is_auto_raid_revial", save_value);
	}

	/// <summary>
	/// Starts a 2 second countdown tagged "raid_revial". When account info exists and its cubic
	/// count is below the revival cost for this player's resurrection count, nothing starts.
	/// </summary>
	public void StartRaidAutoRevial() {
		if (Info.jAccountInfo != null) {
			short nCounting = World.single.GetRessurectionCounting(World.single.DBIdx, Info.jAccountInfo.m_nAccountUID);
			if (Info.jAccountInfo.m_nCubic < Info.Statics.GetRevivalCubic(nCounting)) {
				return;
			}	
		}
        GameObject goUI = Instantiate(UIContainer.single.Get("CountDown"));
        if (PageRessurection.obj) {
            RectTransform rt = (RectTransform)goUI.transform;
            rt.SetParent(PageRessurection.obj.transform);
            UtilSys.JUtil.InitTransform(rt);
        }

        CountDown cd = goUI.GetComponent<CountDown>();
        cd.SetDelay(2f, "raid_revial");
	}
	#endregion

	/// <summary>
	/// GuildRaid compares the damage rate against the scaled cap. WorldRaid compares the absolute
	/// HP lost against m_nWorldRaidOnePlayMaxDmg. Other world types never trigger a leave here.
	/// </summary>
	private void _check_leave_raid_boss() {
		if (raidBoss == null)
			return;

		switch (m_eWorldType) {
		case Type.GuildRaid:
			if (GetTotalRaidDamageRate() >= GetOnePlayMaxDamageRate()) {
				LeaveRaidBoss();
			}
			break;
		case Type.WorldRaid:
			if ((float)raidBoss.hpMax - (float)raidBoss.hp >= Info.Statics.m_nWorldRaidOnePlayMaxDmg) {
				LeaveRaidBoss();
			}
			break;
		}
	}

    public void LeaveRaidBoss() {
        if (m_eWorldType != Type.GuildRaid && m_eWorldType != Type.WorldRaid)
            return;
        
        if (raidBoss == null)
            return;

        // A non-null coroutineDisappear blocks a second start while the field stays set.
        if (coroutineDisappear != null)
            return;

        coroutineDisappear = StartCoroutine(_disappear_raid_boss());
	}

	IEnumerator _disappear_raid_boss() {
		// The boss is made invulnerable and then waits until it is in Roll, forcing Roll whenever
		// its state is None.
		raidBoss.god_mode = true;

        while (true) {
            if (raidBoss.state == UnitBattle.State.None) {
                raidBoss.ChangeState(UnitBattle.State.Roll);
            }
            if (raidBoss.state == UnitBattle.State.Roll) {
                break;
            }
            yield return null;
        }
		while (true) {
			
			if (raidBoss.IsAniPlaying(UnitBase.AniCat.Roll)) {
				float aniPos = raidBoss.GetAniPos();
				// After 15% of the Roll animation the boss rises, faster as the animation
				// advances. The loop ends once the position passes 1.05, then the boss is hidden,
				// a system message is shown, and the run is reported as finished.
				if (aniPos > 0.15f) {
					raidBoss.transform.localPosition += Vector3.up * Time.deltaTime * 2f * (aniPos - 0.15f);
				}
				
				if (aniPos > 1.05f)
					break;
			}
			
			yield return null;
		}
        
        raidBoss.gameObject.SetActive(false);
		
        yield return new WaitForSeconds(2f);
		PageMgr.AddSystemMessage("UI1838", string.Empty, string.Empty, string.Empty);

        yield return new WaitForSeconds(2f);
		ReportFinish(false, false);
    }


	private UnitBattle _GetByNetCharUID(long netCharUID) {
		UnitBattle infoOut = null;
		dicCharUID.TryGetValue(netCharUID, out infoOut);
		return infoOut;
	}

	/// <summary>
	/// Rebuilds a recorded battle with this client as a non-host watcher. Units are created one per
	/// frame.
	/// </summary>
	IEnumerator _start_replay() {
		isHost = false;
		Watcher.isHost = false;
		Watcher.activated = true;

		battletype_hpRatio = Watcher.replay.hpRatio_battleType;
		
		// Units create
		heroes = new UnitBattle[3];
		enemies = new UnitBattle[3];
        foreach (var info in Watcher.replay.dicUnits.Values) {
            info.CreateUnit();
            yield return null;
        }

		// Scene synchronization
		mainHero = dicCharUID[Watcher.replay.heroes[0]];
		for (int i=0; i<3; i++) {
			heroes[i] = _GetByNetCharUID(Watcher.replay.heroes[i+1]);
		}

        mainHeroEx.Clear();
        heroesEx.Clear();

        // heroes is read in groups of four: a main hero followed by three heroes. The first group
        // fills mainHero and heroes, and each later group adds an extra set. A count of 12 gives 2
        // extra sets, read from indices 4 and 8.
        int cntHeroEx = (Watcher.replay.heroes.Count / 4) - 1;
        for (int i = 0; i < cntHeroEx; ++i) {
            int idxRead = (i + 1) * 4;
            mainHeroEx.Add(_GetByNetCharUID(Watcher.replay.heroes[idxRead]));
            UnitBattle[] units = new UnitBattle[3];
            for (int j = 0; j < 3; ++j) {
                units[j] = _GetByNetCharUID(Watcher.replay.heroes[idxRead + 1 + j]);
            }
            heroesEx.Add(units);
        }

		int cntAliveEnemies = 0;
		for (int i=0; i<3; i++) {
			enemies[i] = _GetByNetCharUID(Watcher.replay.enemies[i]);
			if (enemies[i]) {
				cntAliveEnemies++;
			}
		}

        bool friendly_is_me = true;
        // If the recorded enemy nickname is the local player's, the viewer was the enemy side, so
        // the camera and friendly markers follow the enemies.
        if (Info.jAccountInfo != null && Watcher.replay.nickEnemy == Info.jAccountInfo.m_strNick) {
            friendly_is_me = false;
        }

        if (!friendly_is_me && enemies[0] != null) {
            cam.SetTarget(enemies[0].transform, false);
        }
        else {
            cam.SetTarget(mainHero.transform, false);
        }
        // Friendly markers are added only when at least one enemy unit was found.
        bool make_effect = cntAliveEnemies > 0;
        if (make_effect) {
            var group = (friendly_is_me) ? heroes : enemies;
            foreach (var u in group) {
                if (u == null) { continue; }
                EffectSys.EffManager.single.Add("friendly", u.transform);
            }
        }


		yield return null;
		if (PageReplayTeam.obj)
			PageReplayTeam.obj.SetInfo();

		if (PageReplayDungeon.obj)
			PageReplayDungeon.obj.SetReplayInfo();
	}

	private void _update_replay() {
		if (PageLoading.obj) { return; }
		if (Watcher.replay == null) { return; }
		Watcher.replay.Play();
		_update_light();
	}

    /// <summary>
    /// Instantiates a unit prefab and keeps the copy in listPreload until ClearPreloadUnit destroys
    /// it. Returns false when the info, dictionary entry or prefab is missing.
    /// </summary>
    bool PreloadUnit(JUnitInfo info) {
		if (info == null) { return false; }
		
		JDict.DictUnitInfo infoDict = Info.Unit.Get((short)info.m_sUnitID);
		if (infoDict == null) { return false; }
		
		GameObject pf = UnitContainer.single.Get(infoDict.m_strResource, (byte)info.m_byUpgStep, (short)info.m_sCostumeID);
		if (!pf) { return false; }
		
		GameObject go = Instantiate(pf) as GameObject;
		if (go) { listPreload.Add(go); }
		return true;
	}
	
	/// <summary>
	/// Uses upgrade step 1 and costume -1 instead of per-unit values.
	/// </summary>
	bool PreloadUnit(JDict.DictUnitInfo dict) {
		if (dict == null) { return false; }
		
		GameObject pf = UnitContainer.single.Get(dict.m_strResource, (byte)1, -1);
		if (!pf) { return false; }
		
		GameObject go = Instantiate(pf) as GameObject;
		if (go) { listPreload.Add(go); }
		return true;
	}
	
	void ClearPreloadUnit() {
		foreach (GameObject go in listPreload) {
			if (go) { Destroy(go); }
		}
		listPreload.Clear();
	}


    private void _update_system() {
    }

	/// <summary>
	/// A tutorial reports after a 0.1 second delay. A TWR_Battle collects the remaining enemy HP
	/// before reporting.
	/// </summary>
	private void _cheat_finish() {
		if (isTutorial) {
			StartCoroutine(DelayedReportFinish(_cheat_victory, 0.1f, true));
		}
		else {
            if (m_eWorldType == Type.TWR_Battle)
            {
                TowerCollectEnemyRemainHP();
            }
			ReportFinish(_cheat_victory, true);
		}
    }


    private void _load_system_option() {
    }

    private void _save_system_option() {
    }
}
