/*
 * Holds battle-flow code of the World MonoBehaviour: relay tag-ins for the Letti arena, a global
 * time scale built from timed events, skinned-mesh vertex sampling, tower-dungeon setup, zone
 * progression, the camera's secondary target, and the replay of hit packets on units.
 * _start_tower_dungeon fills evts_by_zone per zone before the per-frame _update_zone reads it, and
 * zone state lives in mainHero.zone (-1 between zones), check_zone (the next zone to enter) and
 * listEnemyZone. Timed scale events in listTimerEvt are combined each frame by _update_timer into
 * Time.timeScale. RegisterVertices must cache a mesh before GetSkinnedVerPos can sample it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EffectSys;
using ContainerSys;
using UtilSys;
using JDict;
using JClass;

public partial class World : MonoBehaviour
{
    /// <summary>
    /// Values start at 1 and rise by one per member, so no member has value 0 and ByForceHero is
    /// 27; inserting a member renumbers every member after it.
    /// </summary>
    public enum EHero
    {
        HuchieNedbal = 1,
        KarlHeltant,
        SansonPercival,
        Neria,
        IrurilSereniel,
        JereintChimber,
        Aphnaidel,
        AxelhandEindelf,
        Unchai,
        Warrior,
        Jacques,
        Richmond,
        Pelail,
        Samanda,
        Thief,
        Agsh,
        Hellmaid,
        Knight,
        Hunter,
        Mage,
        Nexon,
        GranHassler,
        Sione,
        Halsutail,
        Tyburn,
        Elysia,
        ByForceHero,
    }

    /// <summary>
    /// Replaces a dead relay unit with the next unit queued for its side, hands that unit the
    /// party-wide passive effects of its teammates, and queues the unit to follow it.
    /// </summary>
    public void LettiArenaNextUnitTagIn(UnitBattle dead_unit)
    {
        // 기존의 유닛 패시브 걷어내기
        if(null != dead_unit.passive_skill)
        {
            // Each effect ID of the dead unit's passive is cleared on the dead unit's side, so its
            // auras stop before the replacement arrives.
            for (int i = 0; i < dead_unit.passive_skill.m_listMagicEffect.Count; ++i )
            {
                ClearBuffByID((short)dead_unit.passive_skill.m_listMagicEffect[i], dead_unit.friendly);
            }
        }

        // 지정된 다음 주자 등판시키기
        UnitBattle nextUnit = dead_unit.friendly ? m_lettiArenaNextUnit : m_lettiArenaNextEnemy;
        // The side array is scanned both to pick the following runner and to collect passives for
        // the incoming unit.
        UnitBattle[] arrUnits = dead_unit.friendly ? World.single.heroes : World.single.enemies;
        // With no queued unit, nothing tags in, but the UI refresh and CheckTagInEff below still
        // run.
        if (null != nextUnit)
        {
            nextUnit.LettiArenaTagIn(dead_unit);

            // 승자 순서 기록
            if(nextUnit.friendly)
                lettiTagInOrder.Add(nextUnit.unitInfo.m_nUnitUID);

            // 다음 등판 유닛이 다음 등판 유닛을 지정
            string debuginfo = string.Empty;
            // The following runner is the first unit in array order whose GameObject is inactive
            // and whose state is not Die; when none is left it stays null and the side's queue
            // empties.
            UnitBattle nextNextUnit = null;
            foreach (UnitBattle ub in arrUnits)
            {
                if(null == nextNextUnit && null != ub && ub.gameObject.activeSelf == false && ub.state != UnitBattle.State.Die)
                {
                    nextNextUnit = ub;
                }
                // Null units, units without passive application and units with no passive skill
                // give no buff, but the check above has already run for them.
                if (null == ub || ub.isPassiveApply == false || ub.passive_skill == null)
                {
                    continue;
                }

                byte level = Info.GetSkillLevel(ub.unitInfo, (short)ub.passive_skill.m_sID);
                // A passive the unit has not learned (level 0) grants nothing.
                if (level <= 0)
                {
                    continue;
                }

                debuginfo += ub.info.m_strName + "'s passive " + ub.passive_skill.m_strName + " to " + nextUnit.info.m_strName + "\n";

#region 레티 다음주자 버프 효과
                foreach (short eid in ub.passive_skill.m_listMagicEffect)
                {
                    JDict.JDictMagicEffectInfo jEff = Info.MagicEff.GetEffect(eid);
                    // Only effects marked as party effects are passed on; self-only effects of the
                    // passive are skipped.
                    if (jEff == null || jEff.m_isParty == false)
                    {
                        continue;
                    }

                    // The buff takes the owner's skill level and unit grade, not the incoming
                    // unit's.
                    World.single.AddBuff(eid, nextUnit, level, ub.unitInfo.m_byUnitGrade, false, false);
                }
#endregion
            }

            Debug.Log((nextUnit.friendly ? "<color=#6666cc>[F]" : "<color=#cc6666>[E]") + "LettiArenaNextUnitTagIn</color> <color=#ffffff>"
                    + dead_unit.info.m_strName + "</color> > <color=#ffff00>" + nextUnit.info.m_strName + "</color>\n" + debuginfo + "\nnextNextUnit is <color=#ffffff>" + (null != nextNextUnit ? nextNextUnit.info.m_strName : "null") + "</color>");

            if (null != PagePlayTeam.obj)
            {
                PagePlayTeam.obj.LettiArena_ChangePorait(dead_unit, nextUnit);
                nextUnit.RefreshHpUI();
            }

            // The queue moves one step: the unit just tagged in is replaced by the runner found
            // above.
            nextUnit = nextNextUnit;
            
            if (dead_unit.friendly)
                m_lettiArenaNextUnit = nextUnit;
            else m_lettiArenaNextEnemy = nextUnit;
        }

        if (null != PagePlayTeam.obj)
            PagePlayTeam.obj.LettiArenaRefreshUI();

        CheckTagInEff();
    }

    /// <summary>
    /// Counts every unit on the side whose state is not Die, including inactive units still waiting
    /// to tag in.
    /// </summary>
    public int LettiArenaGetRemainCount(bool friendly)
    {
        int remain = 0;
        UnitBattle[] arrUnits = friendly ? World.single.heroes : World.single.enemies;
        for (int i = 0; i < arrUnits.Length; ++i)
        {
            if(arrUnits[i].state != UnitBattle.State.Die)
            {
                ++remain;
            }
        }
        return remain;
    }
    /// <summary>
    /// Builds enemy unit info for a test scene from unit IDs; a null array gives an empty list and
    /// IDs of zero or below are skipped.
    /// </summary>
    private List<JUnitInfo> GetTestEnemys(short[] unit_ids)
    {
        // 테스트 씬에서 유닛지정해놓는
        if (null == unit_ids)
        {
            return new List<JUnitInfo>();
        }

        List <JUnitInfo> result = new List<JUnitInfo>();
        for (int i = 0; i < unit_ids.Length; ++i)
        {
            if (unit_ids[i] <= 0)
            {
                continue;                
            }
            JUnitHPInfo hpinfo = new JUnitHPInfo();
            // Each ID is fetched through the tower bot party lookup with fixed arguments, the
            // fourth being the ID times -10 (ID 25 gives -250).
            Info.Dict.GetTowerBotParty((short)80, (byte)6, unit_ids[i], unit_ids[i] * -10, 1, ref hpinfo);
            result.Add(hpinfo);
        }
        return result;
    }

    /// <summary>
    /// Adds a scale event that starts now, holds scaleTime for timeMainTain seconds, then eases
    /// back to 1 over timeFade seconds before it expires.
    /// </summary>
    public void AddTimerEvent(float scaleTime, float timeMainTain, float timeFade)
    {
        listTimerEvt.Add(new TimerEvent(scaleTime, 0f, timeMainTain, timeFade));
    }
    /// <summary>
    /// A reasoned event has no fade: it holds the scale for timeMainTain seconds and is then
    /// dropped by OrganizeTimeScale, unless ReleaseTimer removes it sooner by its reason.
    /// </summary>
    public void AddTimerEvent(float scaleTime, float timeMainTain, string reason)
    {
        listTimerEvt.Add(new TimerEvent(scaleTime, timeMainTain, reason));
    }
    /// <summary>
    /// Same as the fading event but starts after delay seconds; until then it reports the neutral
    /// scale 1.
    /// </summary>
    public void AddTimerEventDelay(float scaleTime, float delay, float timeMainTain, float timeFade)
    {
        listTimerEvt.Add(new TimerEvent(scaleTime, delay, timeMainTain, timeFade));
    }
    /// <summary>
    /// Freezes time with a scale of 0 held for float.MaxValue seconds, so only ReleaseTimer with
    /// the same reason ends it.
    /// </summary>
    public void ZeroTimer(string reason)
    {
        listTimerEvt.Add(new TimerEvent(reason));
    }
    /// <summary>
    /// Removes only the first event with a matching reason; the loop stops right after the removal,
    /// so the enumerator is never advanced over the changed list.
    /// </summary>
    public void ReleaseTimer(string reason)
    {
        foreach (TimerEvent evt in listTimerEvt)
        {
            if (evt.reason == reason)
            {
                listTimerEvt.Remove(evt);
                break;
            }
        }
    }
    /// <summary>
    /// Picks the lowest non-negative scale among live events, starting from 1 so a scale above 1
    /// never wins here, then multiplies it by the scale of the "replay" event. Example: events at
    /// 0.5 and 0.2 with a replay event at 2 give 0.2 × 2 = 0.4.
    /// </summary>
    private void OrganizeTimeScale(out float min_scale)
    {
        List<TimerEvent> willRemove = new List<TimerEvent>();

        min_scale = 1;
        float replay_scale = 1f;
        foreach (TimerEvent evt in listTimerEvt)
        {
            float scale = evt.Get();
            if (scale < 0)
            {
                // A negative value means the event has expired; removal waits until after the loop
                // because the list cannot change while it is being enumerated.
                willRemove.Add(evt);
            }
            else if (scale < min_scale)
            {
                min_scale = scale;
            }

            // With several "replay" events, the last one in list order sets the multiplier.
            if (evt.reason == "replay")
                replay_scale = evt.Get();
        }

        min_scale *= replay_scale;

        foreach (TimerEvent evt in willRemove)
        {
            listTimerEvt.Remove(evt);
        }
    }
    /// <summary>
    /// Runs every frame; it skips work only when no events remain and the scale is already 1, so
    /// the frame after the last event expires still resets the scale to 1.
    /// </summary>
    private void _update_timer()
    {
        if (listTimerEvt.Count == 0 &&
            Time.timeScale == 1)
        {
            return;
        }

        float resultScale;
        OrganizeTimeScale(out resultScale);
        Time.timeScale = resultScale;
    }

    /// <summary>
    /// Copies of the skinning data of one shared mesh, kept so vertex positions can be rebuilt
    /// without reading the mesh again.
    /// </summary>
    public class MeshInfo
    {
        public Vector3[] vertices;
        public BoneWeight[] boneWeights;
        public Matrix4x4[] bindposes;
    }
    /// <summary>
    /// Caches skinning data once per shared mesh; renderers that share a mesh share one entry and
    /// later calls for it return early.
    /// </summary>
    public void RegisterVertices(SkinnedMeshRenderer smr)
    {
        if (!smr)
            return;

        if (dicMeshInfo.ContainsKey(smr.sharedMesh))
            return;

        MeshInfo info = new MeshInfo();
        info.vertices = smr.sharedMesh.vertices;
        info.boneWeights = smr.sharedMesh.boneWeights;
        info.bindposes = smr.sharedMesh.bindposes;
        dicMeshInfo.Add(smr.sharedMesh, info);
    }
    /// <summary>
    /// Returns the world position of one skinned vertex, blended from its first two bone influences
    /// only. -1 picks a random vertex, and any other index is clamped into range (index 500 on a
    /// 300-vertex mesh gives 299). An uncached mesh gives Vector3.zero.
    /// </summary>
    public Vector3 GetSkinnedVerPos(SkinnedMeshRenderer smr, int idxVer=-1)
    {
        MeshInfo info;
        if (!dicMeshInfo.TryGetValue(smr.sharedMesh, out info))
            return Vector3.zero;

        if (-1 == idxVer)
            idxVer = Random.Range(0, info.vertices.Length);
        else idxVer = Mathf.Clamp(idxVer, 0, info.vertices.Length - 1);

        var boneWeight = info.boneWeights[idxVer];
        // Bone world matrix times bind pose carries the bind-space vertex into the bone's current
        // world placement; weighting the two results blends them.
        var pose0 = smr.bones[boneWeight.boneIndex0].localToWorldMatrix * info.bindposes[boneWeight.boneIndex0];
        var pose1 = smr.bones[boneWeight.boneIndex1].localToWorldMatrix * info.bindposes[boneWeight.boneIndex1];
        return pose0.MultiplyPoint3x4(info.vertices[idxVer]) * boneWeight.weight0 +
               pose1.MultiplyPoint3x4(info.vertices[idxVer]) * boneWeight.weight1;
    }

    /// <summary>
    /// Coroutine that spawns the party and every tower enemy from the FieldEvents in the scene,
    /// spreading the work over frames. All spawning sits inside the zone check, so a grid with no
    /// zones spawns nothing.
    /// </summary>
    private IEnumerator _start_tower_dungeon()
    {
        FieldEvent[] evts = FindObjectsOfType<FieldEvent>();

        Dictionary<short, float> dictUnitSocre = Info.GetDictUnitScore();

        bool foundBoss = false;
        // Every zone takes four entries in idx_zone, so 12 entries give 3 zones; IsLastZoneArrived
        // divides the same way.
        int numZone = grid.idx_zone.Length / 4;
        if (numZone > 0)
        {
            evts_by_zone = new List<FieldEvent>[numZone];
            for (int i = 0; i < numZone; ++i)
                evts_by_zone[i] = new List<FieldEvent>();

            // Shared index into the tower's enemy list across all non-boss spawn events, so
            // regular monsters are dealt out in turn.
            int idxMon = 0;
            foreach (FieldEvent evt in evts)
            {
                switch (evt.event_category)
                {
                    case FieldEvent.Category.StartHero:
                        List<long> listParty = Info.partyList.GetPartyAsList();
                        // One slot per party member. A member without unit info leaves a null
                        // slot, and the first placed hero becomes the main hero.
                        heroes = new UnitBattle[listParty.Count];
                        for (int i = 0; i < listParty.Count; ++i)
                        {
                            var infoUnit = Info.GetUnitInfo(listParty[i], enable_helper);
                            if (infoUnit == null)
                            {   
                                continue;
                            }

                            heroes[i] = AddUnit(DBIdx, infoUnit, evt.transform, true, UnitBattle.ControlBy.User, 
                                Info.jAccountInfo.m_jGuildSkillInfo,
                                Info.jAccountInfo.m_dictAccountSkill,
                                dictUnitSocre,
                                Info.jAccountInfo.m_dictSpiritActive, 
                                1, 1, 1, 1);

                            heroes[i].isAdventure = true;

                            // The hero starts with the HP rate it still had in the tower, kept in
                            // hp_prev_rate.
                            float fRemainHPRate = Info.GetTowerHPRate(listParty[i]);
                            heroes[i].hp_prev_rate = fRemainHPRate;
                        }

                        // The main hero, which zone progression and the camera follow, is the
                        // first non-null slot, not necessarily slot 0.
                        mainHero = System.Array.Find(heroes, h => null != h);
                        if (null != mainHero)
                            cam.SetTarget(mainHero.transform);

                        break;
                    case FieldEvent.Category.EnemyWait:
                    case FieldEvent.Category.EnemyBlitzNear:
                    case FieldEvent.Category.EnemyBlitzTimer:
                    case FieldEvent.Category.EnemyBlitzDependent:
                        short monster = -1;
                        if (evt.enemy == FieldEvent.Enemy.Boss)
                        {
                            monster = (short)m_infoTower.m_sBossID; 
                        }
                        else
                        {
                            // IDs wrap round: with three enemy IDs, four regular spawns get
                            // entries 0, 1, 2, 0.
                            monster = (short)m_infoTower.m_listEnemyIDs[idxMon];
                            ++idxMon;
                            if (idxMon >= m_infoTower.m_listEnemyIDs.Count)
                            {
                                idxMon = 0;
                            }
                        }
                        // An ID of 0 or -1 means no monster, and the event spawns nothing.
                        if (monster == -1 || monster == 0)
                        {
                            break;
                        }

                        UnitBattle unit = AddUnit((short)monster, evt.transform, false, UnitBattle.ControlBy.AI, null, null, null, null);
                        unit.zone = evt.zone;

                        // 라스트 몹만 스트럭트
                        if (evt.die_for_finish)
                        {
                            unit.structMove = true;
                            // Finishing units take the action info's size.z as scale, raised by
                            // 15% when z lies within the x–y range (x 0.8, y 1.2, z 1.0 gives
                            // 1.15).
                            unit.scale = unit.info.m_jActionInfo.size.z;

                            if (unit.info.m_jActionInfo.size.z >= unit.info.m_jActionInfo.size.x && 
                                unit.info.m_jActionInfo.size.z <= unit.info.m_jActionInfo.size.y)
                            {
                                unit.scale = unit.info.m_jActionInfo.size.z * 1.15f;
                            }
                        }
                        else
                        {
                            unit.scale = unit.info.m_jActionInfo.GetRandomScale();
                        }

                        // Every kind but EnemyWait spawns hidden: the unit is marked to deactivate
                        // after start and the event is filed under its zone, so _update_zone can
                        // later show it with the Blitz animation. evt.zone must be between 0 and
                        // the zone count minus one.
                        if (evt.event_category != FieldEvent.Category.EnemyWait)
                        {
                            unit.catInit = UnitBase.AniCat.Blitz;
                            unit.name += "_Blitz";
                            unit.deactive_after_start = true;

                            evt.SetTarget(unit.gameObject);
                            evts_by_zone[evt.zone].Add(evt);
                        }

                        if (evt.enemy == FieldEvent.Enemy.Boss)
                        {
                            foundBoss = true;
                            unit.isBoss = true;
                        }

                        break;
                }
                    // One frame is yielded per FieldEvent, whatever its category.
                    yield return null;
            }
        }

        if (null != PagePlayDungeon.obj)
        {
            List<string> skillicons = PagePlayDungeon.obj.GetMyHeroSkillIconNames();
            foreach (string s in skillicons)
            {
                // Skill icon textures are pushed into the party pool one per frame.
                PartyPool.Push(TexContainer.single.GetTex(s));
                yield return null;
            }

            if (foundBoss)
            {
                Pool.InScene(MusicContainer.single.Get("bring.the.rain"));
            }

            PagePlayDungeon.obj.ChangePortrait();
            if (heroes.Length > 0 && null != heroes[0])
            {
                PagePlayDungeon.obj.SetHPRate(heroes[0].GetCurHPRate(), true);
            }
        }

        AddDamageRate(0f);
        // Index of the final zone; with three zones this is 2.
        last_zone = evts_by_zone.Length - 1;
    }

    private void _update_tower_dungeon()
    {
        _update_dungeon();
    }

    // 타워 배틀 때, 적의 남은 HP 비율을 저장해 놓는다.
    public void TowerCollectEnemyRemainHP()
    {
        // Keys the current HP rate of each living-or-dead enemy by unit UID; friendly and null
        // entries are skipped.
        Info.towerRemainHPEnemy.Clear();
        float accRem = 0f;
        foreach (UnitBattle ub in dicCharUID.Values)
        {
            if (null == ub || ub.friendly == true)
            {
                continue;
            }
            Info.towerRemainHPEnemy.Add(ub.unitInfo.m_nUnitUID, ub.GetCurHPRate());
            accRem += ub.GetCurHPRate();            
        }

        // The mean HP rate of the collected enemies, such as 0.5 and 0.3 giving 0.4; in a tower
        // battle it replaces all per-unit entries under key -2.
        float accRate = accRem / Info.towerRemainHPEnemy.Count;
        if (m_eWorldType == Type.TWR_Battle)
        {
            Info.towerRemainHPEnemy.Clear();
            Info.towerRemainHPEnemy.Add( -2, accRate);        // TWR_BATTLE에서는 데미지 처리계산을 -1로 했기에, 값이 안전하도록 해놓는다.
        }
    }

    #region 존 관리
    // 필드에 미리 배치된 존을 유닛 이동에 따라 실시간으로 관리한다.
    private void _update_zone()
    {
        // Runs each frame: between zones it only checks whether the hero crosses into the next
        // one; inside a zone it fires at most one spawn event per frame and releases the zone once
        // nothing is left.
        if (!IsWorldTypeBattle())
            return;

        if (null == mainHero)
            return;

        if(mainHero.zone < 0)
        {
            _check_next_zone();
            return;
        }

        // Seconds since the hero entered this zone; Blitz timer events compare against it.
        float escTime = Time.timeSinceLevelLoad - timeEnterZone;
        foreach (FieldEvent evt in evts_by_zone[mainHero.zone])
        {
            bool trigger = false;
            switch (evt.event_category)
            {
                case FieldEvent.Category.EnemyBlitzNear:
                    {
                        // Proximity spawns wait until every enemy already fighting in the zone is
                        // gone from listEnemyZone.
                        if (listEnemyZone.Count > 0)
                            break;

                        Vector3 relPos = evt.trTar.localPosition - mainHero.transform.localPosition;
                        // Fires within 8 units of the spawn point (squared distance below 64); in
                        // the tutorial, before the last zone, the hero must come within 4 units
                        // (below 16).
                        if (relPos.sqrMagnitude < 8 * 8)
                        {
                            if (isTutorial == true && !IsLastZoneArrived() && relPos.sqrMagnitude >= 4 * 4)
                                break;

                            trigger = true;
                        }
                    }
                    break;
                case FieldEvent.Category.EnemyBlitzTimer:
                    if (escTime >= evt.timer)
                    {
                        trigger = true;
                    }
                    break;
                case FieldEvent.Category.EnemyWave:
                    if (evt.wave_idx == wave_idx)
                    {
                        trigger = true;
                    }
                    break;
            }
            if (trigger == true)
            {
                // Showing the hidden unit and adding it to listEnemyZone keeps the zone open until
                // that enemy leaves the list.
                evt.objTar.SetActive(true);
                listEnemyZone.Add(evt.objTar.GetComponent<UnitBattle>());
                if (evt.awake_event)
                {
                    // A chained event becomes a timer event due 0.3 seconds after this moment
                    // (0.15 in the tutorial), so linked enemies appear one after another.
                    evt.awake_event.event_category = FieldEvent.Category.EnemyBlitzTimer;
                    evt.awake_event.timer = escTime + (isTutorial == true ? 0.15f : 0.3f);
                }

                TutorialTag tag = evt.gameObject.GetComponent<TutorialTag>();
                if (null != tag)
                {
                    PageMgr.CheckAutoStartTalkBox(JDict.EAutoStartType.eBlitzEnemy, tag.tag);
                }

                // The fired event is removed and the loop ends at once; going on would enumerate a
                // list that has just changed.
                evts_by_zone[mainHero.zone].Remove(evt);
                break;
            }
        }

        // The zone is cleared only when no spawn events remain and no enemy is left in
        // listEnemyZone.
        if (evts_by_zone[mainHero.zone].Count == 0 && listEnemyZone.Count == 0)
        {
            _release_zone();
        }
    }
    /// <summary>
    /// True once check_zone has moved past the final zone, e.g. check_zone 3 with three zones.
    /// </summary>
    public bool IsLastZoneArrived()
    {
        return check_zone >= grid.idx_zone.Length / 4;
    }
    public bool GetIsLastZoneEvent()
    {
        return last_zone_event;
    }

    // Walk of the auto-played hero between fights: out over the exit line of the zone just
    // cleared, then one cell into the next zone, which enters it.
    public bool TryNextPoint(bool exited, out Vector2 posNext)
    {
        // Fails when there is no grid or every zone has been entered.
        posNext = Vector2.zero;
        if (grid == null || IsLastZoneArrived())
            return false;

        Vector3 from, dir;
        // Until the caller reports it has exited, the target is the exit point of the zone just
        // cleared, check_zone - 1; zone 0 has no previous zone, so this step is skipped there.
        if (!exited && check_zone > 0 && grid.GetZoneInfo(check_zone - 1, false, out from, out dir))
        {
            posNext = new Vector2(from.x, from.z);
            return true;
        }

        if (!grid.GetZoneInfo(check_zone, true, out from, out dir))
            return false;

        // One PART_V step past the entrance along its direction; an entrance at (10, 0, 5) facing
        // (0, 0, 1) gives (10, 5 + PART_V), which lies inside the zone and triggers the crossing
        // check.
        posNext = new Vector2(from.x + dir.x * FieldGrid.PART_V, from.z + dir.z * FieldGrid.PART_V);
        return true;
    }

    // The way to the next zone, shown while no zone holds the hero: dirDash is its entrance,
    // posDash a point beyond it in the way in.
    public bool IsShowNextDir(out Vector2 dirDash, out Vector2 posDash)
    {
        dirDash = Vector2.zero;
        posDash = Vector2.zero;
        // Only while the main hero stands outside every zone (zone -1) and a zone is still ahead.
        if (grid == null || mainHero == null || mainHero.zone != -1 || IsLastZoneArrived())
            return false;

        Vector3 from, dir;
        if (!grid.GetZoneInfo(check_zone, true, out from, out dir))
            return false;

        dirDash = new Vector2(from.x, from.z);
        // The point lies four PART_V steps beyond the entrance along its direction.
        posDash = dirDash + new Vector2(dir.x, dir.z) * (FieldGrid.PART_V * 4f);
        return true;
    }

    /// <summary>
    /// Called while the hero is between zones; with no zones at all it does nothing.
    /// </summary>
    private void _check_next_zone()
    {
        if (grid.idx_zone.Length == 0)
            return;

        if (IsLastZoneArrived())
        {
            // last_zone_event makes the finish report fire once: it is cleared before the delayed
            // report starts, so later frames return early.
            if (last_zone_event)
            {
                last_zone_event = false;
                single.StartCoroutine(single.DelayedReportFinish(true, 0.2f, true));
            }
            return;
        }    

        Vector3 relPos = mainHero.transform.localPosition;
        // Crossing the road line of the next zone enters it.
        if (grid.CrossAtRoad(check_zone, new Vector2(relPos.x, relPos.z)))
        {
            _enter_zone();
        }
    }

    private void _enter_zone()
    {
        // The hero's zone is set before check_zone advances, so mainHero.zone holds the zone just
        // entered and check_zone then points at the next one.
        mainHero.zone = check_zone;
        mainHero.RefreshAI();

        // The entry sound plays from the second zone on.
        if (check_zone > 0)
        {
            SoundContainer.single.Play("InnerZone");
        }

        _make_zone_effect(check_zone, true);
        check_zone += 1;
        // listEnemyZone is rebuilt from every non-friendly unit other than the main hero that was
        // placed in this zone.
        listEnemyZone.Clear();
        foreach (UnitBattle ub in listUnit)
        {
            if (ub == mainHero)
                continue;

            if (ub.zone != mainHero.zone)
                continue;

            if (ub.friendly == true)
                continue;

            listEnemyZone.Add(ub);
        }

        // Restarts the clock that Blitz timer events in this zone compare against.
        timeEnterZone = Time.timeSinceLevelLoad;

        // The talk-box key joins the selected dungeon ID and the zone index, as in "12,0".
        PageMgr.CheckAutoStartTalkBox(JDict.EAutoStartType.eEnterZone, Info.curSelectedDunID.ToString()+ "," + mainHero.zone.ToString());

        tuto_meet_blitz = true; // 이제부터 이동상태에서 블리츠 소환 가능
    }

    /// <summary>
    /// Marks the hero as between zones, so _update_zone goes back to checking the next crossing,
    /// and swaps the zone's effects for fade-outs.
    /// </summary>
    private void _release_zone()
    {
        mainHero.zone = -1;
        cam.NoneBasicTargetSec();

        // check_zone has already moved on here, so the effects of the zone just left are found as
        // check_zone - 1.
        _make_zone_effect(check_zone, false);
    }

    /// <summary>
    /// Draws the gate effects for a zone; only the two tracked effects are removed on the next
    /// call, while fade-out effects are never tracked.
    /// </summary>
    private void _make_zone_effect(int zone, bool inner)
    {
        // 기존 요소 삭제
        EffManager.single.RemoveEff(uidEffZoneA);
        EffManager.single.RemoveEff(uidEffZoneB);
        // -1 marks both slots as empty until new effects are stored.
        uidEffZoneA = -1;
        uidEffZoneB = -1;

        Vector3 from, dir;

        // 이전 요소 때다 버리도록 처리
        if (!inner && zone > 0)
        {
            // 블랙 입구
            if (grid.GetZoneInfo(zone - 1, true, out from, out dir))
            {
                // Each effect is placed at the gate point and turned to face along the gate's
                // direction.
                Effect eff = EffManager.single.Add("zoneblockfadeout", Vector3.zero);
                eff.transform.localPosition = from;
                eff.transform.LookAt(from + dir);
            }

            // 블랙 출구
            if (grid.GetZoneInfo(zone - 1, false, out from, out dir))
            {
                Effect eff = EffManager.single.Add("zoneblockfadeout", Vector3.zero);
                eff.transform.localPosition = from;
                eff.transform.LookAt(from + dir);
            }
        }

        string eff_name;
        // Entering draws the entrance as a blocked gate; otherwise an open entrance is drawn.
        eff_name = inner ? "zoneent2block" : "zoneentrance";

        // 입구-이펙트
        if (inner || check_zone == 0)
        {
            if (grid.GetZoneInfo(zone, true, out from, out dir))
            {
                Effect eff = EffManager.single.Add(eff_name, Vector3.zero);
                eff.transform.localPosition = from;
                eff.transform.LookAt(from + dir);

                uidEffZoneA = eff.uid;
            }
        }

        // 출구-블랙
        if (inner)
        {
            if (grid.GetZoneInfo(zone, false, out from, out dir))
            {
                Effect eff = EffManager.single.Add("zoneblock", Vector3.zero);
                eff.transform.localPosition = from;
                eff.transform.LookAt(from + dir);

                uidEffZoneB = eff.uid;
            }
        }
    }
    #endregion

    /// <summary>
    /// Sets the camera's secondary point from the unit it follows: a summoned unit looks toward the
    /// main hero, any other toward its best target or else its nearest one; with neither, the
    /// secondary point is cleared.
    /// </summary>
    private void _collect_distance_from_hero()
    {
        UnitBattle camUnit = cam.targetUnit;
        if (null == camUnit)
            return;

        UnitBattle other = null;
        if (camUnit.summoned)
            other = mainHero;
        else other = (null == camUnit.tarBest) ? camUnit.tarNearest : camUnit.tarBest;

        if (null == other)
        {
            cam.NoneBasicTargetSec();
        }
        else
        {
            Vector2 otherPos = other.GetPos();
            // The other unit's ground position is used at the followed unit's height, with
            // GetPos's y used as world z.
            cam.SetBasicTargetSec(new Vector3(otherPos.x, camUnit.transform.localPosition.y, otherPos.y));
        }
    }

    /// <summary>
    /// Pair of shadow flags: receive and cast.
    /// </summary>
    public struct ShadowQuality
    {
        public ShadowQuality(bool recvTo, bool castTo)
        {
            receive = recvTo;
            cast = castTo;
        }
        public bool receive;
        public bool cast;
    }

    /// <summary>
    /// Light intensity that holds for a while and then fades back to 1; it uses unscaled time, so
    /// slow motion does not stretch it.
    /// </summary>
    public class LightEvent
    {
        private float timeToStart;
        private float timeToMaintainLength;
        private float timeToFadeLength;
        private float intensity = 1f;

        public LightEvent(float intensityTo, float timeMaintainTo, float timeFadeTo)
        {
            timeToStart = Time.unscaledTime;
            timeToMaintainLength = timeMaintainTo;
            timeToFadeLength = timeFadeTo;
            intensity = intensityTo;
        }

        public float Get()
        {
            float escTime = Time.unscaledTime - timeToStart;
            if (escTime < timeToMaintainLength)
            {
                return intensity;
            }

            if (timeToFadeLength > 0)
            {
                escTime -= timeToMaintainLength;
                float ratio = escTime / timeToFadeLength;
                if (ratio >= 1)
                {
                    // Once the fade is done, and with no fade at all, the result is the neutral
                    // value 1.
                    return 1;
                }
                else
                {
                    // Linear fade from intensity to 1: intensity 3 at a quarter of the fade gives
                    // 1 + 2 × 0.75 = 2.5.
                    return 1 + (intensity - 1) * (1 - ratio);
                }
            }
            return 1;
        }
    }

    /// <summary>
    /// One time-scale request; Get returns its current scale, or -1 once it has ended so
    /// OrganizeTimeScale drops it. Unscaled time keeps its own length from being stretched by the
    /// scale it sets.
    /// </summary>
    public class TimerEvent
    {
        private float timeToStart;
        private float timeToMaintainLength;
        private float timeToFadeLength;

        public string reason = string.Empty;
        private float scaleTime = 1;
        public TimerEvent(string reasonTo)
        {
            reason = reasonTo;
            timeToStart = Time.unscaledTime;
            timeToMaintainLength = float.MaxValue;
            timeToFadeLength = 0;
            scaleTime = 0;
        }

        public TimerEvent(float scaleTimeTo, float timeMaintainTo, string reasonTo)
        {
            reason = reasonTo;
            scaleTime = scaleTimeTo;
            timeToStart = Time.unscaledTime;            
            timeToMaintainLength = timeMaintainTo;
            timeToFadeLength = 0;
        }

        public TimerEvent(float scaleTimeTo, float delayTimeTo, float timeMaintainTo, float timeFadeTo)
        {
            scaleTime = scaleTimeTo;
            timeToStart = Time.unscaledTime + delayTimeTo;
            timeToMaintainLength = timeMaintainTo;
            timeToFadeLength = timeFadeTo;
        }

        public float Get()
        {
            float escTime = Time.unscaledTime - timeToStart;
            // Before a delayed event starts it reports the neutral scale 1, which never lowers the
            // minimum.
            if (escTime < 0)
                return 1;

            if (escTime < timeToMaintainLength)
            {
                return scaleTime;
            }

            if (timeToFadeLength > 0)
            {
                escTime -= timeToMaintainLength;
                float ratio = escTime / timeToFadeLength;
                if (ratio >= 1)
                {
                    return -1;
                }
                else
                {
                    // Eases from scaleTime back to 1: scaleTime 0.2 halfway through the fade gives
                    // 0.5 + 0.2 × 0.5 = 0.6.
                    return ratio + scaleTime * (1 - ratio);
                }
            }
            // Without a fade the event expires as soon as its hold time ends.
            return -1;
        }
    }

    #region 피격처리
    /// <summary>
    /// One received hit to replay on a unit: positions, direction, HP rate, push and jump come
    /// encoded and are decoded through Watcher, while the option bits say how the hit resolved.
    /// </summary>
    public class Painer
    {
        public static ushort option_cri = 1 << (0);
        public static ushort option_def = 1 << (1);
        public static ushort option_tuff = 1 << (2);
        public static ushort option_die = 1 << (3);
        public static ushort option_blocking = 1 << (4);
        public static ushort option_prev_jump = 1 << (5);
        public static ushort option_dodge = 1 << (6);
        public static ushort option_immune = 1 << (7);
        public static ushort option_pierce = 1 << (8);
        public static ushort option_immune_buff  = 1 << (10);
        public static ushort option_freeze = 1 << (11);

        /// <summary>
        /// Tough, dodged or frozen hits do not push the target.
        /// </summary>
        private static ushort option_do_not_push = (ushort)(option_tuff | option_dodge | option_freeze);
        /// <summary>
        /// Defended, tough, dodged or frozen hits keep the target's current animation.
        /// </summary>
        private static ushort option_do_not_change_ani = (ushort)(option_def | option_tuff | option_dodge | option_freeze);

        public long uidNetChar = -1;
        public ushort dmg = 0;
        public byte energy = 0;
        public byte hp_rate = 0;
        public ushort option = 0;
        public byte jump = 0;
        public ushort[] unit_pos = new ushort[3];
        public ushort[] hit_pos = new ushort[3];
        public byte[] hit_dir = new byte[3] { 100, 100, 100 };
        public byte hit_push = 100;
        public short change_hp = 0;

        public void Process()
        {
            UnitBattle target;
            // A hit for a unit that is not registered under its UID is ignored.
            World.single.dicCharUID.TryGetValue(uidNetChar, out target);
            if (target == null)
                return;

            if (target == World.mainHero)
            {
                // Only the main hero's hits are counted here; the count is read below when a hit
                // kills.
                ++(target.recvHitToDie);
                World.isMyPain = true;
            }

            // The target is snapped to the position in the packet before the hit is applied.
            target.transform.localPosition = Watcher.ExtractPos3(unit_pos[0], unit_pos[1], unit_pos[2]);

            Vector3 hit_dir_;
            hit_dir_ = Watcher.ExtractDir(hit_dir[0], hit_dir[1], hit_dir[2]);

            Vector3 hit_pos_;
            hit_pos_ = Watcher.ExtractPos3(hit_pos[0], hit_pos[1], hit_pos[2]);

            target.SetSkillEnergy(energy);
            target.slowDown = hit_real_slow;

            World.single.SetRaidUserDmg(target.friendly, -dmg);

            if (World.single.m_eWorldType == World.Type.Raid && target.isBoss)
            {
                // A raid boss's HP can only be lowered by a packet, never raised; other units take
                // the packet's rate as given.
                target.hp = Mathf.Min(target.hp, ((Watcher.ExtractHPRate(hp_rate) * target.hpMax)));
            }
            else
            {
                target.hp = Watcher.ExtractHPRate(hp_rate) * target.hpMax;
            }

            target.RefreshHpUI();            

            // Angle of the incoming direction in degrees; the sign of x picks the side, so the
            // target turns to face the hit.
            float hit_angle = Mathf.Acos(-hit_dir_.z) * Mathf.Rad2Deg;

            bool freeze = (option & option_freeze) == option_freeze;
            if (false == freeze && !target.info.m_jActionInfo.heavy)
            {
                if ((option & option_tuff) == 0 || (option & option_die) != 0)
                {
                    if (hit_push != 100 || (hit_chunk & hit_chunk_no_dmg) == 0)
                    {
                        target.target_angle = (hit_dir_.x < 0 ? hit_angle : 360f - hit_angle);
                        // With slow motion active the turn rate is a fifth of the slow factor (0.5
                        // gives 0.1); otherwise it is 1.
                        target.speed_angle = (World.hit_real_slow < 1) ? World.hit_real_slow * 0.2f : 1f;
                        target._adjust_angle();
                    }
                }
            }

            if ((option & (option_do_not_push)) == 0)
            {
                float push = Watcher.ExtractPush(hit_push);
                target.push += new Vector2(hit_dir_.x, hit_dir_.z) * push;
            }

            if ((option & option_die) != 0)
            {
                // A kill within fewer than four counted hits flags strangeWinner.
                if (target.recvHitToDie < 4)
                    World.single.strangeWinner = true;

                target.Die();
                target.hp = 0;
                target.RefreshHpUI(false, false, false);

                if(World.grid.for_raid && !target.friendly)
                {
                    target.FinalizeEffectForLoser();
                }
            }
            else if ((option & option_do_not_change_ani) == 0)
            {
                if ((hit_chunk & hit_chunk_no_dmg) == 0)
                {
                    float push = Watcher.ExtractPush(jump);
                    bool use_prev = ((option & option_prev_jump) != 0);
                    // The target goes down on a down-flagged hit or a jump push of 1 or more; a
                    // unit without a down motion never goes down, and a prev-jump hit with no push
                    // is forced down with push 1.
                    bool be_down = ((hit_chunk & hit_chunk_down) != 0 || push >= 1);
                    if (target.existDown == false)
                    {
                        push = 0;
                        use_prev = false;
                        be_down = false;
                    }
                    else if (use_prev && push == 0)
                    {
                        be_down = true;
                        push = 1f;
                    }

                    if (be_down)
                    {
                        target.PlayAnimation(UnitBase.AniCat.Down);
                        if (push > 0)
                            target.JumpDown(push);
                        else target.SetAniSpd(hit_real_slow);
                    }
                    else
                    {
                        target.PlayAnimation(UnitBase.AniCat.Pain);
                        target.SetAniSpd(hit_real_slow);
                    }
                    target.ChangeState(UnitBattle.State.Pain);
                }
            }
            
            if((option & option_immune_buff) != 0  && null != PagePlay.obj)
            {
                // An immune-buff hit shows a word at the hit point.
                PagePlay.obj.AddWord(hit_pos_, STR.Get("UI0696"));
            }

            if((hit_chunk & hit_chunk_body_col) != 0)
            {
                // Body colouring takes precedence; a twinkle is used only when the body is not
                // already being coloured and effects are allowed.
                target.BodyColor(hit_real_col);
            }
            else if(false == target.IsBodyColoring() && (hit_chunk & hit_chunk_no_eff) == 0)
            {
                target.Twinkle(hit_real_col);
            }

            if ((option & option_def) != 0)
            {
                string str_eff;
                str_eff = "hit_defence";

                EffManager.single.Add(str_eff, target.transform);

                if ((option & option_blocking) != 0)
                {
                    // A blocked defence hands the exchange to Blocking; a plain defence flashes
                    // the target and shakes the camera.
                    World.single.Blocking(World.m_attacker, target);
                }
                else
                {
                    target.Twinkle(0.15f, 2);
                    World.cam.StartQuake(0.4f);
                }
            }
            else if((hit_chunk & hit_chunk_no_eff) == 0)
            {
                string str_eff = string.Empty;
                if (World.hit_data_eff < 255)
                {
                    // Indices 0 to 254 select a custom effect with a two-digit number, so 7 gives
                    // "hit_custom07"; 255 falls back to slash or blow plus the colour suffix.
                    str_eff = "hit_custom" + World.hit_data_eff.ToString("00");
                }
                else
                {
                    if ((hit_chunk & hit_chunk_slash) != 0)
                        str_eff = (hit_chunk & hit_chunk_inv) != 0 ? "hit_slashinv" : "hit_slash";
                    else str_eff = "hit_blow";

                    str_eff += World.hit_real_str_col;
                }
                

                Effect eff = EffManager.single.Add(str_eff, hit_pos_);
                if (eff)
                {
                    Vector3 eff_dir = World.m_attacker.core.position - hit_pos_;
                    eff_dir.Normalize();
                    // The effect is turned to face from the hit point toward the attacker's core.
                    eff.transStarter.LookAt(hit_pos_ + eff_dir);
                }
            }


            // The consume flag removes the nearest matching effect at once; otherwise a ConsumeUID
            // is queued for the attacker's effects with that UID.
            if ((hit_chunk & hit_chunk_consume_one) != 0)
                World.single.ConsumeNearst(World.m_attacker.transform, World.hit_real_consume_uid, hit_pos_);
            else World.single.listRemoveEff.Add(new ConsumeUID(World.m_attacker.transform, World.hit_real_consume_uid));

            // 데미지 출력하기
            if ((hit_chunk & hit_chunk_no_dmg) == 0)
                PagePlay.obj.AddDamage(hit_pos_, -(Mathf.RoundToInt(dmg)), target.friendly,
                    (option & option_cri) != 0,
                    (option & option_dodge) != 0,
                    (option & option_immune) != 0,
                    (option & option_pierce) != 0);
        }
    }
    /// <summary>
    /// A pending request to consume an effect owned by a transform and tagged with a UID, expiring
    /// one second of level time after it was made.
    /// </summary>
    public class ConsumeUID
    {
        public Transform owner;
        public byte uid;

        public float timeToStart;

        public ConsumeUID(Transform ownerTo, byte uidTo)
        {
            owner = ownerTo;
            uid = uidTo;
            timeToStart = Time.timeSinceLevelLoad;
        }

        private static float TIME_LIMIT = 1f;
        public bool IsTimeOver()
        {
            return Time.timeSinceLevelLoad - timeToStart > TIME_LIMIT;
        }
        /// <summary>
        /// Scans listConsumeEff for an effect whose unit transform and consume UID both match; IDs
        /// with no live effect are skipped, and null means no match or no World.
        /// </summary>
        public Effect Check()
        {
            if (null == single)
                return null;

            foreach (int eff in World.single.listConsumeEff)
            {
                Effect data = EffManager.single.Get(eff);
                if (null == data)
                {
                    continue;
                }

                if (data.transUnit == owner && data.consume_uid == uid)
                {
                    return data;
                }
            }

            return null;
        }
    }
    #endregion
}
