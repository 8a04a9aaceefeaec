/*
 * Part of the World MonoBehaviour that decides when a battle ends after units die, counts living
 * units, handles raid revivals and revival counters, and sets up and updates raid scenes.
 * CheckFinishByDie is the main entry: it picks a rule by m_eWorldType, reads GetAliveCount, and
 * calls ReportFinish either at once or after a delay through DelayedReportFinish. The
 * result_decided flag is shared state: some branches set it, and every later call returns early
 * once it is set. _start_raid is a coroutine that yields frames while it preloads and places raid
 * units, and _update_raid runs each frame afterwards to keep allies outside the boss's radius. The
 * file also holds scene restarts, shadow-quality switching with cached renderer settings, and
 * angle helpers that measure around the raid boss.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections;
using System.Collections.Generic;
using ContainerSys;
using EffectSys;
using System;
using System.Linq;
using JDefine;


public partial class World : MonoBehaviour
{
	#region RefreshHPSPByBuff
	/// <summary>
	/// Runs the buff-driven HP/SP change for every unit in listUnitChangeTick, except while
	/// IsStarting() is true.
	/// </summary>
	private void _update_hp_sp_change_tick()
	{
		if(IsStarting())
		{
			return;
		}
		
		// Only one unit can leave the list per call: the last unit in the loop whose two stun
		// values are both zero. The removal waits until after the loop, because removing inside
		// the foreach would throw on the changed collection.
		UnitBattle need_remove = null;

		foreach(var elem in listUnitChangeTick )
		{
			elem.ChangeHpSpByBuff( );
			if( elem.buffVal[(int)JBuff.EFFECT_CATEGORY2.eStun] == 0f && elem.buffVal[(int)JBuff.EFFECT_CATEGORY1.stun] == 0f )
			{
				need_remove = elem;
			}
		}

		// The raid damage total and the boss-leave check run whenever any unit is still ticking,
		// and only if the dungeon page and its damage meter exist.
		if( listUnitChangeTick.Count > 0 )
		{
			if( (PagePlayDungeon.obj != null)
				&& PagePlayDungeon.obj.uiDmgMeter != null )
			{
				PagePlayDungeon.obj.uiDmgMeter.RefreshOtherRaidTotalDamage();
				this._check_leave_raid_boss();
			}
		}

		if( need_remove )
		{
			listUnitChangeTick.Remove( need_remove );
		}
	}
	#endregion

	/// <summary>
	/// True when no active unit on that side has hp above zero. Raid users in heroesEx are not
	/// counted.
	/// </summary>
	public bool IsDieAllTeam(bool friendly)
	{
		return this.GetAliveCount(friendly, true) <= 0;
	}

	/// <summary>
	/// 렙터 부활 같은 특수 상황으로 인해 유닛의 실제 생존과 현재 객체 / 에너미 활성화 상태의 개념이 다르므로 Active 만
	/// 체크해주는 플래그를 분리한다.
	/// </summary>
	public int GetAliveCount(bool friendly, bool activeOnly = true, bool includeRaidUser = false)
	{
		int cnt = 0;
        // The arrays are read from World.single, not from this instance.
        UnitBattle [ ] units = friendly ? single.heroes : single.enemies;
        
		foreach( var elem in units )
		{
			if( elem == null )
				continue;

			// With activeOnly, units whose GameObject is disabled are skipped even when their hp
			// is above zero.
			if( activeOnly )
			{
				if(elem.gameObject.activeSelf == false)
				{
					continue;
				}
			}
			
			if( elem.hp > 0 )
				++cnt;
		}

		// Adds the other raid players' units, which are kept as one array per player in heroesEx,
		// under the same null, active and hp rules.
		if( includeRaidUser )
		{
			foreach( var units2 in heroesEx )
			{
				foreach( var elem in units2 )
				{
					if( elem == null )
						continue;
					
					if( activeOnly )
					{
						if(elem.gameObject.activeSelf == false)
						{
							continue;
						}
					}
					
					if( elem.hp > 0 )
						++cnt;
				}
			}
		}

		return cnt;
	}

    public void CheckFinishByDie(bool friendly)
    {
		// Once a result is decided, later deaths change nothing.
		if(result_decided)
		{
			return;
		}
		switch(m_eWorldType)
		{
		case Type.Battle:
		case Type.TWR_Battle:
			// Here only a hero death ends the battle, as a loss reported at once. An enemy death
			// is not handled by this switch.
			if(friendly)
			{
				ReportFinish(false, true);
			}
			break;

		case Type.PVP:
			if(friendly)
			{
				DieAllTeam(true, false);
				ReportFinish(false, true);
			}
			else if(Info.isBotPVP)
			{
				DieAllTeam(false, false);
				ReportFinish(true, true);
			}
			break;

        case Type.Abyss:
		case Type.TWR_Abyss:
			// The flag is set before the delayed report, so deaths during the 0.2 second wait
			// return early above. The report argument is !friendly, so a hero death reports a
			// loss.
			result_decided = true;

			if( m_eWorldType == Type.TWR_Abyss )
				this.TowerCollectEnemyRemainHP();

			DieAllTeam(friendly, false);

			StartCoroutine( DelayedReportFinish(!friendly, 0.2f) );
            break;
            
		case Type.Arena:
        case Type.MineRob:
		case Type.TWR_MineRob:
		case Type.TWR_Arena:
		case Type.LettiArena:
		case Type.Skirmish:
            // These modes end only when every active unit of the dying side has no hp left. The
            // result is then reported after one second.
            bool ret = IsDieAllTeam( friendly );

			if( ret )
			{
				StartCoroutine( DelayedReportFinish( !friendly, 1) );        
			}
            break;

		case Type.GuildWarPVP:
			if(friendly)
			{
				DieAllTeam(true, false);
				ReportFinish(false, true);
			}
			break;

		// rank mode 는 적이 죽는 순간 리포트를 수행한다.
		case Type.Raid:
			if(friendly == false)
			{
				StartCoroutine( DelayedReportFinish(true, 0.2f));
			}
			break;

		case Type.LenusAI:
			result_decided = true;

			DieAllTeam(friendly, false);

			StartCoroutine( DelayedReportFinish(!friendly, 0.2f) );
			break;

		// WorldRaid 도 Guild Raid 와 승리 조건이 동일하다.
		// 방장이 리포트하려면 모두 전멸..
		case Type.GuildRaid:
		case Type.WorldRaid:
			// A hero death reports a loss only when no active unit remains among this client's
			// heroes and all the other raid users' units. Any boss death reports a win after 0.2
			// seconds.
			if(friendly)
			{
				int val = GetAliveCount(true, true, true);
				if(val <= 0)
				{
					StartCoroutine(DelayedReportFinish(false, 1));
				}
			}
			else
			{
				StartCoroutine( DelayedReportFinish(true, 0.2f));
			}
			break;

		case Type.HeltantDef:
			// Only hero deaths are checked, and raid users are left out of the count.
			if(friendly)
			{
				int alive = GetAliveCount(true, true, false);
				if(alive <= 0)
				{
					StartCoroutine(DelayedReportFinish(false, 1));
				}
			}
			break;

		case Type.EternityForest:
			// The enemies count their disabled units as well (the waves still to tag in); the
			// party's benched units never enter by themselves, so only its active ones count.
			int remain = GetAliveCount(friendly, friendly);
			if(remain <= 0)
			{
				StartCoroutine(DelayedReportFinish(!friendly, 1));
			}
			break;
		}
	}

	public void RefreshAICooltime(bool friendly)
	{
		// Counts living units whether or not they are active.
		int enable_count = GetAliveCount(friendly, false);
		if(m_eWorldType == Type.LettiArena)
		{
			// LettiArena limits the value to 3 minus how far the other side outnumbers this one.
			// For example, own 5 and other 6 give min(5, 3-1) = 2. Own 2 and other 1 give
			// max(0,-1) = 0, so the value is min(2, 3) = 2.
			enable_count = Mathf.Min(enable_count, 3-Mathf.Max(0, GetAliveCount(!friendly, false)-enable_count));
		}

		// Only units that are active and have hp above zero get the new cooltime value.
		UnitBattle[] units = friendly ? World.single.heroes : World.single.enemies;
		foreach( var elem in units )
		{
			if( elem == null )
				continue;

			if(elem.gameObject.activeSelf == false)
			{
				continue;
			}

			if( elem.hp <= 0 )
				continue;

			elem.SetAICooltime(enable_count);	
		}
	}
	
	public void Restart()
	{
        // Normal, elite and hell dungeons store the current dungeon ID for a restart and go back
        // to SelectZone. Labyrinth returns to GreatMaze. Arena and any other type do nothing.
        switch (this.m_curDunType)
        {
            case JDict.EDunType.eDunNomal:
            case JDict.EDunType.eDunElite:
            case JDict.EDunType.eDunHell:
                Info.sRestartDunID = (short)Info.curSelectedDunID;
                PageMgr.LoadScene( "SelectZone" );
                break;
            case JDict.EDunType.eDunLabyrinth:
                PageMgr.LoadScene( "GreatMaze" );
                break;
            
            case JDict.EDunType.eArena:         
                break;
        }
	}
	
	public void NextStart()
	{
		if( this.m_curDunType != JDict.EDunType.eDunNomal && 
            this.m_curDunType != JDict.EDunType.eDunElite && 
            this.m_curDunType != JDict.EDunType.eDunHell )
			return;
		
		// The next dungeon is the current ID plus one, cast to short. The scene reads
		// sNextStartDunID after loading.
		Info.sNextStartDunID = (short)(Info.curSelectedDunID + 1);
		PageMgr.LoadScene( "SelectZone" );
	}

	/// <summary>
	/// 미니던전 길드전 특수 연출용. 이 미니 던전이 길드전 만의 기능을 가지고 있지 않으면 사용하여선 안됨.
	/// </summary>
	public void ShowGuildWarMeteo()
	{
		StartCoroutine( _show_guildwar_meteo() );
	}

	IEnumerator _show_guildwar_meteo()
	{
		// Five strikes at fixed map positions. The first fires on the first frame because idx is
		// 0, and each later one fires once 0.3 seconds of timeSinceLevelLoad have passed since the
		// previous strike, so the sequence takes about 1.2 seconds.
		int idx = 0;
		float delay = 0.3f;

		float[] x = new float[]{7.8f, 11.5f, 14.2f, 17.5f, 12.5f};
		float[] z = new float[]{7.5f, 4.7f, 10f, 7.5f, 7.5f};

		float TimeToReset = Time.timeSinceLevelLoad + delay;
		while(true)
		{
			var elapsed = Time.timeSinceLevelLoad;
			if(idx == 0 || elapsed > TimeToReset)
			{
				TimeToReset = elapsed + delay;
				string eff_name = Info.GuildWarManager.eff[2];	/// 3번째 이펙트가 meteo
				SoundContainer.single.Play("explosion", 1.4f);
				EffManager.single.Add(eff_name, new Vector3(x[idx], 0, z[idx]));
				
				// The camera shakes on the fourth strike only.
				if(idx == 3)
					cam.StartQuake(8);

				++idx;
				if(idx >= x.Length)
				{
					break;
				}
			}
			yield return null;
		}

		// After the last strike, DieAllTeam is called for both sides.
		DieAllTeam(true, false);
		DieAllTeam(false, false);
	}

	public void Ressurection(short idxDB, int uidAcc)
	{
        foreach( var bossUserInfo in Info.raidUsers )
        {
            if( bossUserInfo == null )
                continue;

        	// The revival counter is raised only when the revived player is not this client,
        	// meaning the DB index or the account UID differs. It is raised on the raid UI entry
        	// of the matching raid user.
        	if( this.DBIdx != idxDB || Info.jAccountInfo.m_nAccountUID != uidAcc )
			{
				if( bossUserInfo.IsCompareUserInfo( idxDB, uidAcc ) )
				{
					var info = PagePlayDungeon.obj.GetRaidUserUnitInfo( idxDB, uidAcc );
					if( info != null )
					{
						info.revivalCnt++;
					}
				}
			}

            // Only the raid user whose DB index and account UID both match goes on to revive
            // units.
            if( bossUserInfo.m_sDBIdx != idxDB || bossUserInfo.m_nAccountUID != uidAcc )
                continue;

            foreach( var unitInfo in bossUserInfo.m_listUnitList )
            {
                if( unitInfo == null )
                    continue;
    
				UnitBattle unit;
                // Units are found through their network character UID. The whole group of the
                // first unit found is revived, and the method then returns, so at most one group
                // is revived.
                if( this.dicCharUID.TryGetValue( unitInfo.GetNetCharUID( idxDB ), out unit ) )
				{
					if( unit )
					{
						UnitBattle [] units = this.GetUnitGroup( unit );

						if( units != null )
						{
							this.Ressurection( units );
							return;
						}
					}
				}	
            }
        }
	}

	public void Ressurection(UnitBattle [] units)
	{
		// The first non-null unit receives true and every later unit receives false.
		bool first = true;
		foreach(var unit in units)
		{
			if( unit == null )
				continue;

			unit.Ressurection( first );

            first = false;
		}
	}

	public short GetRessurectionCounting( short idxDB, int accUID )
	{
		// Returns 0 when the dungeon page has no entry for that user.
		var info = PagePlayDungeon.obj.GetRaidUserUnitInfo( idxDB, accUID );
        if( info != null )
        {
			return info.revivalCnt;
		}

		return 0;
	}

	public void SetRessurectionCounting( short idxDB, int accUID, short sRevivalCnt )
	{
		// A user with no entry is ignored, and no counter is created.
		var info = PagePlayDungeon.obj.GetRaidUserUnitInfo( idxDB, accUID );
        if( info != null )
        {
			info.revivalCnt = sRevivalCnt;
		}
	}

	public void FinishPVP( bool _isWin )
	{
		// When _isWin is true, the enemies array goes through the first loop and the heroes
		// through the second.
		UnitBattle[] win = _isWin ? this.enemies : this.heroes;
		UnitBattle[] lose = _isWin ? this.heroes : this.enemies;				
		
		if( win != null )
		{
			foreach( var unit in win )
			{
				if( unit == null )
					continue;

				unit.mustMoving = false;
				unit.btnState = UnitBattle.ButtonState.None;
				unit.FinalizeEffectForLoser();
				// The break means only the first non-null unit of the first array is reset and
				// receives FinalizeEffectForLoser.
				break;
			}
		}
		
		if( lose != null )
		{
			// Every unit of the second array stops moving and has its button state cleared.
			foreach( var unit in lose )
			{
				if( unit == null )
					continue;
	
				unit.mustMoving = false;
				unit.btnState = UnitBattle.ButtonState.None;
			}
		}
	}

	/// <summary>
	/// 렙터 클리어 전용 업적을 체크할 수 있는 함수.
	/// </summary>
	public void CheckLenusAchieve( bool bWin )
	{
		if( AchieveTag.obj == null || bWin == false )
			return;

		// The HP rate is scaled to a percentage. A win with the main hero under 1% sets the flag
		// for achievement type _1001, and the achievement check then runs on every win.
		var hp = (float)World.mainHero.GetCurHPRate()*100.0f;
		if( hp < 1 )
		{
			AchieveTag.obj.SetCurrentTypeValue( (int)AchieveTag.ETYPE._1001, true );
		}
		
		/// 업적 달성 체크
		AchieveTag.obj.AchieveCheckStart();
	}
	
	public void AdjustQuality()
	{
		// 약간 무거운 개체를 캐싱해둔다.
		if( collect_shadow == false )
		{
			dicShadowLow.Clear( );
			dicShadowHigh.Clear( );

			collect_shadow = true;
			
			Transform obj_low = grid.transform.FindChild("ObjLow");
			Renderer[] renderLow = obj_low.GetComponentsInChildren<Renderer>();
			foreach(var elem in renderLow)
			{
				dicShadowLow.Add(elem, new ShadowQuality(elem.receiveShadows, elem.shadowCastingMode == ShadowCastingMode.On));
			}

			Transform obj_high = grid.transform.FindChild("ObjHigh");
			Renderer[] renderHigh = obj_high.GetComponentsInChildren<Renderer>();
			foreach(var elem in renderHigh)
			{
				dicShadowHigh.Add(elem, new ShadowQuality(elem.receiveShadows, elem.shadowCastingMode == ShadowCastingMode.On));
			}
		}
		
		// Values above 2 are clamped to 2. At 0 every cached shadow is off. At 1 the low-set
		// renderers are off and the high-set renderers get their original values back. At 2 both
		// sets get their original values back.
		Info.quality_shadow = Mathf.Min(2, Info.quality_shadow);
		if( Info.quality_shadow < 2 )
		{
			foreach( var elem in dicShadowLow )
			{
				elem.Key.receiveShadows = false;
				elem.Key.castShadows = false;
			}

			foreach( var elem in dicShadowHigh )
			{
				// A negative quality also falls into this branch, and the high set then gets its
				// original values back.
				elem.Key.receiveShadows = Info.quality_shadow == 0 ? false : elem.Value.receive;
				elem.Key.castShadows = Info.quality_shadow == 0 ? false : elem.Value.cast;
			}
		}

		else if( Info.quality_shadow == 2 )
		{
			foreach( var elem in dicShadowLow )
			{
				elem.Key.receiveShadows = elem.Value.receive;
				elem.Key.castShadows = elem.Value.cast;
			}

			foreach( var elem in dicShadowHigh )
			{
				elem.Key.receiveShadows = elem.Value.receive;
				elem.Key.castShadows = elem.Value.cast;
			}
		}

		// For unit renderers only receiving is set: it is off at quality 0 and on otherwise, and
		// casting is left alone.
		foreach( var elem in World.listUnit )
		{
			var renderUnit = elem.GetComponentsInChildren<Renderer>();
			foreach( var r in renderUnit )
			{
				r.receiveShadows = Info.quality_shadow == 0 ? false : true;
			}
		}
	}

	#region Raid
	public static float GetDistanceRaid(Transform tr)
	{
		// A full 3D distance between local positions, so height differences count too.
		return (pos_raid_boss - tr.localPosition).magnitude;
	}
	public static float GetRaidAngle(Transform tr)
	{
		Vector3 dir = pos_raid_boss - tr.localPosition;
		dir.y = 0;
		dir.Normalize();
		// Gives the planar angle around the boss, measured from +Z toward +X, in the range 0 to
		// 360. For example, a direction of (1,0,0) gives 90 and (-1,0,0) gives 270. Straight +Z
		// gives 360, not 0, and a zero direction normalizes to zero, giving 270.
		float angle = Mathf.Acos(dir.z) * Mathf.Rad2Deg;
		
		return dir.x > 0 ? angle : 360-angle;
	}

	public static float GetRaidCamAngle()
	{
		// Uses the same angle rule as GetRaidAngle, applied to the camera's world forward
		// direction.
		Vector3 dir = cam.transform.TransformDirection( Vector3.forward );
		dir.y = 0;
		dir.Normalize();
		float angle = Mathf.Acos(dir.z) * Mathf.Rad2Deg;
		
		return dir.x > 0 ? angle : 360-angle;
	}

	public static float ConvertRaidAngle(Transform tr, float ang)
	{
		// Adds the unit's boss angle and wraps the sum once into the range -180 to 180. For
		// example, 30 + 350 = 380 becomes 20. A sum outside -540 to 540 would stay out of that
		// range after the single wrap.
		ang += GetRaidAngle(tr);
		if(ang < -180)
			ang += 360;
		else if(ang > 180)
			ang -= 360;
		
		return ang;
	}

	public static float ConvertRaidCamAngle(float ang)
	{
		ang += GetRaidCamAngle();
		if(ang < -180)
			ang += 360;
		else if(ang > 180)
			ang -= 360;
		
		return ang;
	}

	#endregion

	IEnumerator _start_raid()
	{
		DBIdx = Info._sSelectServerUID;
		World.hit_rack = false;
		enableAuto = false;
		// Three first-scene slots, indexed by each raid user's position in Info.raidUsers, the
		// same index that picks pos_heroes.
		raid_first_scene_hero = new UnitBattle[3];

		FieldEvent[] evts = FindObjectsOfType<FieldEvent>();
		Dictionary<short, float> dictUnitScore = Info.GetDictUnitScore( );

		Vector3 pos_base = Vector3.zero;
		// When several events share a category, the last one found sets the position.
		foreach(var evt in evts)
		{
			switch( evt.event_category )
			{
				case FieldEvent.Category.StartHero:
					pos_base = evt.transform.position;
					break;
				case FieldEvent.Category.EnemyWait:
					pos_boss = evt.transform.position;
					break;
			}
		}

		// 배치 기준 : pos_base (시작지점) : pos_boss = 갭 16을 4 : 2 : 2 : 4 : 4 로 분할한다.
		Vector3 dir = pos_boss - pos_base;
		dir.Normalize();
		pos_heroes[0] = pos_base + dir * 4;
		// After the first slot, the direction is reversed and turned 25 degrees about Y. Slots 1
		// and 2 then sit 2 and 4 units back from slot 0 along that line.
		dir = Quaternion.Euler(0, 25, 0) * -dir;
		pos_heroes[1] = pos_heroes[0] + dir * 2;
		pos_heroes[2] = pos_heroes[0] + dir * 4;

		// 내 영웅 메모리 우선 로딩
		{
			List<long> listParty = Info.partyList.GetPartyAsList( false );
			for( int i = 0; i < listParty.Count; ++i )
			{
				// Yields a frame each time PreloadUnit returns true, which spreads the loading
				// over several frames.
				if( this.PreloadUnit( Info.GetUnitInfo( listParty[i], false ) ) )
					yield return null;
			}
		}

		foreach(var user in Info.raidUsers)
		{
			if( user == null || user.m_listUnitList == null )
				continue;

			foreach( var info in user.m_listUnitList )
			{
                if( this.PreloadUnit( info ) )
                    yield return null;
			}
		}
		
		// 보스 메모리 우선 로딩
		switch(m_eWorldType)
		{
		case Type.Raid:
			JDict.JDictRaidInfo infoRaid = Info.Raid.GetRaidInfo( PageRaid.playRaidID );
			if(infoRaid != null)
			{
				var info_boss = Info.GetUnitInfo( infoRaid.m_sBossID, false );
				if( this.PreloadUnit( info_boss ) )
					yield return null;
			}
			break;
		case Type.GuildRaid:
			JDict.JDictGuildRaidInfo infoGRaid = Info.Raid.GetGuildRaidInfo( PageSelectZone.playGuildRaidID );
			if(infoGRaid != null)
			{
				var info_boss = Info.GetUnitInfo( infoGRaid.m_sBossID, false );
				if( this.PreloadUnit( info_boss ) )
					yield return null;
			}
			break;
		
		case Type.WorldRaid:
			{
				var info_boss = Info.GetUnitInfo( Info.Statics.m_sWorldRaidBossID, false );
				if( this.PreloadUnit( info_boss ) )
					yield return null;
			}
			break;
		}

		foreach(var evt in evts)
		{
			switch( evt.event_category )
			{
			case FieldEvent.Category.StartHero:
				// Heroes are placed only when the client holds a valid account UID.
				if( FenviDex.JNetClient.Obj.m_nAccountUID != (int)JGlobal.RESERVED_UID._INVALID )
				{
					for(int raidIdx = 0; raidIdx < Info.raidUsers.Count; ++raidIdx)
					{
						JClass.JBossUserInfo bossUser = Info.raidUsers[ raidIdx ];
						if( bossUser == null )
						{
							continue;
						}
						
						if( Info.isMyAccount( bossUser ) )
						{
							List<long> listParty = Info.partyList.GetPartyAsList(false);
							// heroes follows the party list length. A null unit info leaves a null
							// entry, and the first placed hero becomes mainHero.
							heroes = new UnitBattle[ listParty.Count ];
							
							for(int i = 0; i < listParty.Count; ++i)
							{
								var unitInfo = Info.GetUnitInfo( listParty[i], false );
								if( unitInfo == null )
									continue;

								heroes[i] = AddUnit( DBIdx, unitInfo, evt.transform, true, UnitBattle.ControlBy.User, Info.jAccountInfo.m_jGuildSkillInfo, Info.jAccountInfo.m_dictAccountSkill, dictUnitScore, Info.jAccountInfo.m_dictSpiritActive );
								// Own heroes and other players' units are all placed at the slot
								// for their raid user's index.
								heroes[i].transform.position = pos_heroes[raidIdx];
							}
							mainHero = Array.Find( heroes, h => h != null );
							raid_first_scene_hero[ raidIdx ] = mainHero;
							if( mainHero != null )
								cam.SetTarget(mainHero.transform, false);
						}
						else
						{
							if( bossUser.m_listUnitList.Count <= 0 )
								continue;

							// In Raid the other players' units are AI-controlled, and in the other
							// raid types they are user-controlled.
							UnitBattle.ControlBy ctrl = (m_eWorldType == Type.Raid ? UnitBattle.ControlBy.AI : UnitBattle.ControlBy.User);
							
							UnitBattle[] otherHeroes = new UnitBattle[ bossUser.m_listUnitList.Count ];
							
							for(int i = 0; i < otherHeroes.Length; ++i)
							{
								otherHeroes[i] = AddUnit( bossUser.m_sDBIdx, bossUser.m_listUnitList[i], evt.transform, true, ctrl, bossUser.m_jGuildSkillInfo, bossUser.m_dictAccountSkill, bossUser.m_dictUnitScore, bossUser.m_dictSpiritActive, 1f, 1f, 1f, m_eWorldType == Type.Raid ? 1f : 1.2f );
								if( i == 0 )
								{
									// Only each other player's first unit is added to mainHeroEx.
									// The rest are marked to be deactivated after the start.
									mainHeroEx.Add( otherHeroes[i] );
								}
								else
								{
									otherHeroes[i].deactive_after_start = true;
								}

								switch(m_eWorldType)
								{
								case Type.GuildRaid:
									// Guild and world raids scale the other players' max HP ratio
									// by a value from Info.Statics.
									otherHeroes[i].maxhpRatio = otherHeroes[i].maxhpRatio * (float)Info.Statics.m_fGuildRaidAITeamHPRatio;
									break;
								case Type.WorldRaid:
									otherHeroes[i].maxhpRatio = otherHeroes[i].maxhpRatio * (float)Info.Statics.m_fWorldRaidAITeamHPRatio;
									break;
								}
							}
							heroesEx.Add( otherHeroes );
							
							raid_first_scene_hero[ raidIdx ] = otherHeroes[0];
							
							for(int i = 0; i < otherHeroes.Length; ++i)
							{
								otherHeroes[i].transform.position = pos_heroes[raidIdx];
							}
						}
					}
				}
				break;

			case FieldEvent.Category.EnemyWait:
				short idMonster = -1;
				switch(m_eWorldType)
				{
				case Type.Raid:
					JDict.JDictRaidInfo infoRaid = Info.Raid.GetRaidInfo( PageRaid.playRaidID );
					// A missing raid entry is logged and leaves idMonster at -1, so no boss is
					// created.
					if(infoRaid == null) JLog.FATAL("Invalid Raid ID!! - " + PageRaid.playRaidID.ToString());
					else
					{
						idMonster = infoRaid.m_sBossID;
					}
					break;
				case Type.GuildRaid:
					JDict.JDictGuildRaidInfo infoGRaid = Info.Raid.GetGuildRaidInfo( PageSelectZone.playGuildRaidID );
					if(infoGRaid == null) JLog.FATAL("Invalid Raid ID!! - " + PageSelectZone.playGuildRaidID.ToString());
					else
					{
						idMonster = infoGRaid.m_sBossID;
					}
					break;
				
				case Type.WorldRaid:
					idMonster = Info.Statics.m_sWorldRaidBossID;
					break;
				}
				
				// IDs of -1 and 0 both mean no boss is spawned.
				if( idMonster != -1 && idMonster != 0 )
				{
					UnitBattle unit = AddUnit( idMonster, evt.transform, false, UnitBattle.ControlBy.AI);
					unit.zone = evt.zone;
					unit.structMove = true;
					unit.scale = unit.info.m_jActionInfo.size.z;
					unit.isBoss = true;
					unit.catInit = UnitBase.AniCat.Blitz;
					raidBoss = unit;

					if(m_eWorldType == Type.GuildRaid)
					{
						// A guild raid boss starts from the remaining HP stored on the zone page,
						// and a world raid boss starts at full.
						raidBoss.hp_prev_rate = PageSelectZone.curGuildRaidRemainHP;
					}
					else if(m_eWorldType == Type.WorldRaid)
					{
						raidBoss.hp_prev_rate = 1.0f;
					}

				}
				break;
			}

			// 원거리 몬스터의 경우 pos_boss-pos_base의 50% 이상 이 빠지는 경우를 방지하기 위해... 
			cam.GetComponent<Camera>().farClipPlane = 35.0f;
			// This runs, and a frame is yielded, after every field event, not only after the last
			// one.
			if( PagePlayDungeon.obj )
			{
				PagePlayDungeon.obj.initRaidUI_After_All_AddUnits();
			}
			yield return null;
		}

		if( PagePlayDungeon.obj )
		{
			PagePlayDungeon.obj.InitRaidDmgMeter();

			var skillicons = PagePlayDungeon.obj.GetMyHeroSkillIconNames();
			// Skill icon textures are pushed one per frame.
			foreach( var element in skillicons )
			{
				PartyPool.Push( TexContainer.single.GetTex( element ) );
				yield return null;
			}

			PagePlayDungeon.obj.ChangePortrait();

			if( heroes.Length > 0 )
			{
				if( heroes[0] != null )
					PagePlayDungeon.obj.SetHPRate( heroes[0].GetCurHPRate(), true );
			}
		}

		show_battle_title = true;
		// Called with 0 once every unit has been set up.
		AddDamageRate(0);
	}

	void _update_raid()
	{
		_update_hp_sp_change_tick( );

		// Raid 는 보스 포지션 체크
		if(listEnemy.Count > 0)
		{
			// listEnemy[0] is treated as the boss each frame.
			pos_raid_boss = listEnemy[0].transform.localPosition;

			// The keep-out radius grows from 20% to 100% of MIN_RAID_BOSS_LENGTH times the boss
			// scale as the move rate goes from 0 to 1. For example, a rate of 0.5 gives 0.6 times
			// that length.
			float fl_cut_len_boss = (listEnemy[0].GetMoveRateByAirMode() * 0.80f + 0.2f) * MIN_RAID_BOSS_LENGTH * listEnemy[0].scale;
			Vector3 pos_boss_planar = pos_raid_boss;
			pos_boss_planar.y = 0;
			foreach(var elem in listFriendly)
			{
				Vector3 pos_u = elem.transform.localPosition;
				
				Vector3 dir_u_to_boss = pos_u - pos_raid_boss;
				dir_u_to_boss.y = 0;
				// An ally inside the radius is pushed straight out on the XZ plane to exactly the
				// radius, and its height is kept. An ally standing exactly on the boss has a zero
				// direction and is not moved.
				if(dir_u_to_boss.magnitude < fl_cut_len_boss)
				{
					float fl_aim_len_boss = fl_cut_len_boss - dir_u_to_boss.magnitude;
					dir_u_to_boss.Normalize();
					
					pos_u += dir_u_to_boss * fl_aim_len_boss;
					elem.transform.localPosition = pos_u;
				}
			}
		}
		_collect_distance_from_hero();
		_update_light();
	}


}
