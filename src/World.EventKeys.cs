/*
 * Handles the effect, sound, push, maintain, trace and combo keys fired from unit animations and
 * effect timelines, and builds the Heltant defence battle with its minimap. Each event handler
 * looks up a unit component on the transform it is given and changes that unit, or plays a sound
 * or effect for it. _start_heltant_def is a coroutine: it reads wave and monster-group master
 * data, preloads units across frames, spawns heroes and enemies at FieldEvent markers, then builds
 * the minimap and enters the zone. The minimap code reads the heroes and enemies arrays that this
 * setup fills, so the setup must run first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JDict;
using JClass;
using static Page;
using ContainerSys;
using EffectSys;
using UtilSys;
using LitJson;


public partial class World : MonoBehaviour
{
    // 연출 이벤트 관리
    // Event key names of unit animation events and effect timelines, and their handlers.
    static readonly string[] EVENT_NAMES = { "hit", "audio", "push", "maintain", "trace", "next_attack", "make_eff" };

    /// <summary>
    /// Registers each handler under its key name in the shared EventSys.EventKey registry. It must
    /// run before any animation or timeline fires these keys, and each name registered here should
    /// also be listed in EVENT_NAMES so _destroy_event can remove it.
    /// </summary>
    void _init_event()
    {
        EventSys.EventKey.RegisterRunable("hit", EventHit);
        EventSys.EventKey.RegisterRunable("audio", EventAudio);
        EventSys.EventKey.RegisterRunable("push", EventPush);
        EventSys.EventKey.RegisterRunable("maintain", EventMaintain);
        EventSys.EventKey.RegisterRunable("trace", EventTrace);
        EventSys.EventKey.RegisterRunable("next_attack", EventNextAttack);
        EventSys.EventKey.RegisterRunable("make_eff", EventMakeEff);
    }

    void _destroy_event()
    {
        // Unregisters by the names in EVENT_NAMES, not by handler, so a key registered in
        // _init_event but left out of that list stays registered.
        foreach (var name in EVENT_NAMES)
            EventSys.EventKey.UnregisterRunable(name);
    }

    // make_eff: cmd0 is the effect made on the unit; it remembers the animation that made it, the
    // target and the consume uid, and "consume" (or a ConsumeOne template) makes it vanish on hit.
    void EventMakeEff(Transform transUnit, EventSys.EventKey key)
    {
        // cmds[0] names the effect. When EffManager returns null, nothing is set up and the effect
        // is not added to the consume list.
        var eff = EffManager.single.Add(key.cmds[0], transUnit);
        if (eff == null) return;

        // Only a UnitBattle has an animation category, ani_uid and target to copy. For any other
        // transform the effect still plays, but without these fields.
        var unit = transUnit.GetComponent<UnitBattle>();
        if (unit != null)
        {
            eff.aniCreated = unit.cat;
            // The sum is cast to byte, so under C#'s default unchecked arithmetic it wraps. For
            // example, ani_uid 250 plus make_eff_uid 10 gives 260, which is stored as 4.
            eff.consume_uid = (byte)(unit.ani_uid + key.make_eff_uid);
            if (unit.tarBest != null)
                eff.transTarget = unit.tarBest.transform;
        }

        // The uid is added to listConsumeEff when either the template's consumeOne flag or a
        // "consume" entry on the key is set.
        if (eff.template.consumeOne || key.Contains("consume"))
            listConsumeEff.Add(eff.uid);
    }

    void EventAudio(Transform transUnit, EventSys.EventKey key)
    {
        // The volume is values[0], or 1 when the key carries no values.
        var vol = (key.values == null || key.values.Length < 1) ? 1F : key.values[0];
        var se_name = key.cmds[0];

        // "head_res" prefixes the sound with the unit's resource name, so resUnit "Knight" and cmd
        // "swing" play "Knight_swing". A missing unit or a sheep unit plays nothing at all.
        if (key.Contains("head_res"))
        {
            var unit = transUnit.GetComponent<UnitBase>();
            if (unit == null || unit.sheep) return;

            se_name = unit.resUnit + "_" + se_name;
        }
        else if (key.Contains("head_body"))
        {
            var unit = transUnit.GetComponent<UnitBase>();
            if (unit == null || unit.sheep) return;

            // "head_body" prefixes with the body type instead. An empty or null body type means no
            // sound is played.
            string cosBody = unit.info.m_strBodyType;
            if (string.IsNullOrEmpty(cosBody)) return;

            se_name = cosBody + "_" + se_name;
        }

        // Random.Range with int bounds excludes the upper bound, so it returns 0 or 1. The "ex"
        // variant, such as "Knight_swingex", therefore plays about half the time.
        if (key.Contains("rand_ex") && UnityEngine.Random.Range(0, 2) == 0)
            se_name += "ex";

        // The "in_mute" flag goes to the sound container as its third argument, applied after all
        // the name prefixing above.
        SoundContainer.single.Play(se_name, vol, key.Contains("in_mute"));
    }
	void EventNextAttack(Transform transUnit, EventSys.EventKey key)
    {
        var unit = transUnit.GetComponent<UnitBattle>();
        if (unit == null) return;

        // values[0] is read without a length check, so a next_attack key must carry at least one
        // value.
        unit.SetTimeToCombo(key.values[0]);
    }
    void EventPush(Transform transUnit, EventSys.EventKey key)
    {
        var unit = transUnit.GetComponent<UnitBattle>();
        if (unit == null) return;

        // "zero" clears the unit's current push first. A key with "zero" and a first value of 0
        // only clears the push.
        if (key.Contains("zero"))
        {
            unit.ZeroPush();
        }

        // A first value of 0 adds no push, and the dust check below is skipped as well.
        if (key.values[0] == 0F)
            return;

        // With two values both go to AddPush, and with one value the single-argument overload is
        // used.
        if (key.values.Length > 1)
            unit.AddPush(key.values[0], key.values[1]);
        else
            unit.AddPush(key.values[0]);

        // push 거리가 일정거리 이상 일경우 
        if (key.Contains("dust") && unit.push.sqrMagnitude > 0.1F)
        {
            // Dust is spawned only when the squared push exceeds 0.1, that is, when the push
            // length is above about 0.316.
            EffManager.single.Add("dustdash", transUnit);
        }
    }
    // 유지 등 에니메이션 처리
    void EventMaintain(Transform transUnit, EventSys.EventKey key)
    {
        // Runs each time the maintain key fires while the unit loops a held animation. While
        // isMaintainAni is on, this call decides whether to turn it off. While it is off, it may
        // restart it for "refresh" keys. ReverseAni is applied only when the animation is still
        // maintaining at the end.
        var unit = transUnit.GetComponent<UnitBattle>();
        if (unit == null) return;

        // 유지 에니메이션 중일 때
        if (unit.isMaintainAni == true)
        {
            // 소환수일 경우 별도 처리 없음
            if (unit.summoned == true)
            {
            }
            // 전투 이벤트 체크를 포인터가 위치해서 동작하므로 전투중이 아닐때는 체크하면 안됨
            else if (Watcher.IsEnableProcess() == true)
            {
                // 자신의 버튼들을 누르지 않았다면 에니메이션이 꺼지게 함
                if (unit.control_by == UnitBattle.ControlBy.Player)
                {
                    // 자기순서가 됐음에도 불구하고 버튼을 누르지 않았을 경우에만 종료됨
                    if (key.Contains("nor_refresh") == true)
                    {
                        // With "nor_refresh", a player unit ends the hold only when btnState is
                        // Attack. It then resets btnState to None, so the next firing does not end
                        // the hold again.
                        if (unit.btnState == UnitBattle.ButtonState.Attack)
                        {
                            _ExitEventMaintain(unit, key);

                            unit.btnState = UnitBattle.ButtonState.None;
                        }
                    }
                    // 12 <= cat <= 17 인 경우
                    else if (unit.cat >= UnitBattle.Cat.Btn_A && unit.cat < UnitBattle.Cat.NumOfBtns)
                    {
                        // 스킬 버튼이 열려있지 않은경우에만 종료 됨
                        if (unit.btnState != UnitBattle.ButtonState.Attack)
                        {
                            _ExitEventMaintain(unit, key);
                        }
                    }
                    // 19 <= cat <= 21 인 경우
                    else if (unit.cat >= UnitBattle.Cat.Btn_ADV_D2 && unit.cat <= UnitBattle.Cat.Btn_ADV_D4)
                    {
                        // The ADV_D buttons map to button states counted from Skill1. Btn_ADV_D2
                        // checks Skill1, Btn_ADV_D3 checks the state one past Skill1, and so on.
                        // The hold ends while the matching state is not set.
                        if (unit.btnState != (UnitBattle.ButtonState)(UnitBattle.ButtonState.Skill1 + (unit.cat - UnitBattle.Cat.Btn_ADV_D2)))
                        {
                            _ExitEventMaintain(unit, key);
                        }
                    }
                    else
                    {
                        // A player-controlled unit whose cat is outside both button ranges ends
                        // its hold every time this key fires while battle processing is on.
                        _ExitEventMaintain(unit, key);
                    }
                }

                // 타겟이 null이 되거나 죽으면 종료됨
                if (key.Contains("exist_tar") == true)
                {
                    // "exist_tar" applies to every non-summoned unit, not only player units. The
                    // hold ends when the best target is missing, dead, or its GameObject is
                    // inactive.
                    if (unit.tarBest == null || unit.tarBest.state == UnitBattle.State.Die || unit.tarBest.gameObject.activeSelf == false)
                    {
                        _ExitEventMaintain(unit, key);
                    }
                }
            }

            // 라이프 타임인 경우 체크가 종료되어있으면 에니메이션이 꺼짐
            bool use_life_timer = key.Contains("life_timer");

            // refresh 이고 전투중이 아니면 라이프 타이머를 체크하지 않음
            if (key.Contains("refresh") &&
                Watcher.IsEnableProcess() == false)
            {
                // Outside battle processing, a "refresh" key ignores the life timer, so the hold
                // is not ended by timer expiry there.
                use_life_timer = false;
            }

            // The hold ends only when the life timer rate equals exactly 1.
            if (use_life_timer == true && unit.GetLifeTimerRate() == 1F)
                unit.isMaintainAni = false;
        }

        // 중지되어있는 경우 시작하는 코드 삽입
        if (unit.isMaintainAni == false)
        {
            // Only "refresh" keys restart a stopped hold. During battle the restart waits a frame
            // through the coroutine; otherwise the flag is set at once.
            if (key.Contains("refresh"))
            {
                // 전투중이면 한 프레임 뒤에 다시 시작
                if (Watcher.IsEnableProcess())
                {
                    StartCoroutine(ActivateMaintainDelayed(unit.uid));
                }
                else
                {
                    unit.isMaintainAni = true;
                }
            }
            // Returning here means that the call which stops or restarts the hold never applies
            // ReverseAni.
            return;
        }

        // values[0] is read directly, so a maintain key that reaches this point needs at least one
        // value.
        unit.ReverseAni(key.values[0]);
    }

    IEnumerator ActivateMaintainDelayed(int uid)
    {
        // Waits one frame before turning the hold back on.
        yield return null;

        UnitBattle unit;
        // The unit is looked up again by uid, because it may have left dicUnit during the frame.
        // The implicit bool check also skips units Unity has destroyed.
        if (dicUnit.TryGetValue(uid, out unit) && unit)
        {
            unit.isMaintainAni = true;
        }
    }

    void _ExitEventMaintain(UnitBattle unit, EventSys.EventKey key)
    {
        // Ending a hold from a "life_timer" key also sets stop_life_timer on the unit.
        if (key.Contains("life_timer"))
            unit.stop_life_timer = true;

        unit.isMaintainAni = false;
    }

    void EventTrace(Transform transUnit, EventSys.EventKey key)
    {
        UnitBattle unit = transUnit.GetComponent<UnitBattle>();
        if (unit == null) return;
        // The trace key sets the unit's turning speed for attacks from values[0]. It has no length
        // check.
        unit.angle_speed_attack = key.values[0];
    }

    ///////////////////////////////////////////////////////////////////////
    IEnumerator _start_heltant_def()
    {
        // Builds the defence battle in this order: wave monster lists, then preloads, then the
        // hero and enemy spawns, then skill icons and UI, then the minimap and zone entry. Missing
        // area, wave or monster-group data ends the coroutine early, so the minimap is never built
        // and the zone is never entered.
        var evts = FindObjectsOfType<FieldEvent>();

        var dictUnitScore = Info.GetDictUnitScore();

        // sorted by 'zone'
        // heltant def로 넘어 가면서 msg 필드명이 wave_idx로 일치되면서 idx맞추는 코드가 안돌아가서 추가
        bool foundBoss = false;
        // Four idx_zone entries make one zone, using integer division, so a length of 12 or 13
        // both give 3 zones. With 0 zones, no lists or units are built in this block.
        int numZone = grid.idx_zone.Length / 4;
        if (numZone > 0)
        {
            evts_by_zone = new List<FieldEvent>[numZone];
            for (int i = 0; i < numZone; i++)
                evts_by_zone[i] = new List<FieldEvent>();

            // Weak and strong start as empty arrays, and the boss ids start at -1, so a group
            // without those types keeps the value already held.
            short[] weak = new short[0], strong = new short[0];
            short bossAssistant = -1, boss = -1;

            int max_wave = 0;
            int[] idxWeaks = null, idxStrongs = null;

            //(현재)바보사단방어전 에서만 사용중
            //[몬스터 그룹:몬스터 리스트] ex) <몬스터 그룹 1, (몬스터 1 ~ 10)> <몬스터 그룹 2, (몬스터 11 ~ 20)> ====> Max 20 Wave
            List<short[]> listWeak = new List<short[]>();
            List<short[]> listStrong = new List<short[]>();
            List<short> listBossAssistant = new List<short>();
            List<short> listBoss = new List<short>();

            JDictHeltantDefArea dictArea = Info.HeltantDef.GetHeltantDefAreaInfo(PageHeltantDefence.enterZoneIdx);
            if (dictArea == null)
                yield break;

            JDictHeltantDefWave dictWave = Info.HeltantDef.GetHeltantDefWaveInfo(dictArea.m_sWaveID);
            if (dictWave == null)
                yield break;

            // Each monster group in the wave data becomes one wave. Its position in
            // m_listMonGroupID is the wave index used by listWeak, listStrong and listBoss.
            foreach (UtilSys.JShort monGroup in dictWave.m_listMonGroupID)
            {
                Dictionary<JByte, List<JShort>> dicMonID = Info.Unit.GetMonGroup(monGroup);
                if (dicMonID == null)
                {
                    // A missing group logs the dungeon id and group, then stops the whole setup.
                    UnityEngine.Debug.LogError("Not Find Monster Group Info - " + Info.curSelectedDunID.ToString() + ", " + monGroup);
                    yield break;
                }
                foreach (KeyValuePair<JByte, List<JShort>> pair in dicMonID)
                {
                    List<short> listMonID = new List<short>();
                    for (int i = 0; i < pair.Value.Count; i++)
                    {
                        // Entries of -1 are dropped, so the weak and strong arrays hold only real
                        // ids.
                        if (pair.Value[i] != -1)
                            listMonID.Add(pair.Value[i]);
                    }
                    // The weak and strong arrays are sized to the filtered count. For the boss and
                    // boss-assistant types, the last id in the list wins.
                    switch ((MonType)(byte)pair.Key)
                    {
                        case MonType.Weak:
                            weak = new short[listMonID.Count];
                            break;
                        case MonType.Strong:
                            strong = new short[listMonID.Count];
                            break;
                    }

                    for (int i = 0; i < listMonID.Count; i++)
                    {
                        short sMonID = listMonID[i];
                        switch ((MonType)(byte)pair.Key)
                        {
                            case MonType.Weak: weak[i] = sMonID; break;
                            case MonType.Strong: strong[i] = sMonID; break;
                            case MonType.Boss: boss = sMonID; break;
                            case MonType.BossAssistant: bossAssistant = sMonID; break;
                        }
                    }
                }

                // Appends this group's arrays and ids. If a group has no Weak or Strong entry, the
                // array held from an earlier group is appended.
                listWeak.Add(weak);
                listStrong.Add(strong);
                listBoss.Add(boss);
                listBossAssistant.Add(bossAssistant);
            }

            // max_wave is the group count, and the boss on wave max_wave is marked as the final
            // boss below.
            max_wave = dictWave.m_listMonGroupID.Count;

            idxWeaks = new int[max_wave];
            idxStrongs = new int[max_wave];


            var listParty = Info.partyList.GetPartyAsList(false);

            // BM ~ 파티원 프리로드
            for (int i = 0; i < listParty.Count; i++)
            {
                // PreloadUnit returning true means it did loading work, so the coroutine yields a
                // frame to spread loading out.
                if (PreloadUnit(Info.GetUnitInfo(listParty[i], enable_helper)))
                    yield return null;
            }


            //마스터 데이터 설정에 따른 최대 사용 유닛 수 체크
            foreach (short id in weak)
            {
                // Preloads the monster ids held in weak, strong, bossAssistant and boss when the
                // group loop ends.
                if (PreloadUnit(Info.Unit.Get(id)))
                    yield return null;
            }
            foreach (short id in strong)
            {
                if (PreloadUnit(Info.Unit.Get(id)))
                    yield return null;
            }
            if (PreloadUnit(Info.Unit.Get(bossAssistant)))
                yield return null;
            if (PreloadUnit(Info.Unit.Get(boss)))
                yield return null;



            // The heroes array is sized to the party list count.
            int cnt = listParty.Count; // 던전에 따라 3명이 아닐수도 있다

            heroes = new UnitBattle[cnt];

            // 출현할 적이 몇명인지 체크
            //
            int total_monster_cnt = 0;
            // Every event that is not a hero start is counted as an enemy slot. Slots for skipped
            // events stay null in enemies.
            foreach (var evt in evts)
            {
                if (evt.event_category == FieldEvent.Category.TeamStartHero)
                    continue;
                total_monster_cnt++;
            }

            // 이 적들이 몇번째 인덱스에 배치될지 결정
            //
            enemies = new UnitBattle[total_monster_cnt];




            // 몬스터가 나오는 갯수는 몬스터가 나오는 웨이브의 갯수 만큼인데, 같은 이벤트(연출지점)가 있으므로 인덱스를 따로 관리함
            int monster_idx = 0;

            foreach (var evt in evts)
            {
                switch (evt.event_category)
                {
                    case FieldEvent.Category.TeamStartHero:
                        // The hero index is the text after the first underscore of the marker
                        // name, so a marker named "Start_2" gives index 2.
                        int idx = int.Parse(evt.name.Substring(evt.name.IndexOf("_") + 1));

                        // 디폴트로 첫번째 유닛 AI 대신 플레이어가 조작하도록 한다.
                        var control = idx == 0 ? UnitBattle.ControlBy.Player : UnitBattle.ControlBy.MaximumAI;


                        if (Info.jAccountInfo != null)
                        {
                            int idxFound = 0;
                            long uidFound = -1;
                            // Maps the index to the idx-th filled party slot among the three
                            // slots. With slot uids [5, -1, 9], index 1 skips the empty slot and
                            // picks uid 9.
                            for (int i = 0; i < 3; i++)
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

                            // No party member for this index means no hero is spawned at this
                            // marker.
                            if (uidFound == -1)
                                continue;


                            heroes[idx] = AddUnit((short)(-1),
                                Info.GetUnitInfo(uidFound, enable_helper),
                                evt.transform,
                                true,
                                control,
                                Info.jAccountInfo.m_jGuildSkillInfo,
                                Info.jAccountInfo.m_dictAccountSkill,
                                dictUnitScore,
                                Info.jAccountInfo.m_dictSpiritActive);
                            heroes[idx].isAdventure = true;
                        }


                        // The hero's zone is set from the marker, and index 0 becomes mainHero and
                        // the camera target.
                        heroes[idx].zone = evt.zone;

                        if (heroes.Length > 0 && heroes[0] != null)
                        {
                            if (idx == 0)
                            {
                                mainHero = heroes[0];
                                cam.SetTarget(mainHero.transform);
                            }
                        }

                        // Every hero except the main hero gets its own gauge shown.
                        if (heroes[idx] != mainHero)
                            heroes[idx].ActiveGauge(true);
                        break;

                    case FieldEvent.Category.EnemyWave:
                        // Wave numbers on markers start at 1, so wave_idx 1 reads row 0 of the
                        // per-wave lists.
                        int find_wave_idx = evt.wave_idx - 1;

                        short monster = -1;
                        // Weak and strong enemies use the jacco flag unless the dungeon is an
                        // attack dungeon. The boss branch always clears it.
                        bool isWaveJacco = !PageHeltantDefence.isAtkDun;

                        if (evt.enemy == FieldEvent.Enemy.Weak)
                        {
                            if (listWeak[find_wave_idx].Length == 0)
                                continue;


                            // Each wave keeps its own cursor, which wraps around. With three weak
                            // ids and four weak markers, the markers get ids 0, 1, 2, then 0
                            // again.
                            int idxWeak = idxWeaks[find_wave_idx];
                            monster = listWeak[find_wave_idx][idxWeak];

                            //스위칭할 인덱스(필드 내 객체가 4개일 경우)
                            //0 > 1 > 2 > 3 > 0 > 1 >... ===> Max idx = 웨이브에 나오는 마지막 적의 idx

                            idxWeaks[find_wave_idx]++;
                            if (listWeak[find_wave_idx].Length == idxWeaks[find_wave_idx])
                                idxWeaks[find_wave_idx] = 0;

                        }
                        else if (evt.enemy == FieldEvent.Enemy.Strong)
                        {
                            if (listStrong[find_wave_idx].Length == 0)
                                continue;


                            int idxStrong = idxStrongs[find_wave_idx];
                            monster = listStrong[find_wave_idx][idxStrong];

                            //스위칭할 인덱스(필드 내 객체가 4개일 경우)
                            //0 > 1 > 2 > 3 > 0 > 1 >... ===> Max idx = 웨이브에 나오는 마지막 적의 idx

                            idxStrongs[find_wave_idx]++;
                            if (listStrong[find_wave_idx].Length == idxStrongs[find_wave_idx])
                                idxStrongs[find_wave_idx] = 0;
                        }
                        else            // Boss
                        {
                            monster = listBoss[find_wave_idx];
                            isWaveJacco = false;
                        }

                        // An id of -1 or 0 spawns nothing and does not advance monster_idx.
                        if (monster == -1 || monster == 0) continue;
                        UnitBattle unit = AddUnit(monster, evt.transform, false,
                            UnitBattle.ControlBy.AI, null, null, null, null, isWaveJacco);

                        unit.zone = evt.zone;

                        // Enemies are stored in spawn order, so their index matches the minimap
                        // sprite index built later.
                        enemies[monster_idx] = unit;
                        monster_idx++;

                        // A die_for_finish enemy is marked structMove and uses size.z as its
                        // scale. When z lies within x..y, it is scaled up by 15%, so z = 1.0 with
                        // x = 0.9 and y = 1.2 gives 1.15. Other enemies get a random scale.
                        if (evt.die_for_finish)
                        {
                            unit.structMove = true;
                            unit.scale = unit.info.m_jActionInfo.size.z;
                            if (unit.info.m_jActionInfo.size.z >= unit.info.m_jActionInfo.size.x
                                && unit.info.m_jActionInfo.size.z <= unit.info.m_jActionInfo.size.y)
                            {
                                unit.scale = unit.info.m_jActionInfo.size.z * 1.15F;
                            }
                        }
                        else unit.scale = unit.info.m_jActionInfo.GetRandomScale();

                        // 연출적은 따로 표시하지 않게 한다.
                        if (evt.event_category != FieldEvent.Category.EnemyWait)
                        {
                            // 연출지점에서 생성되었다는 것을 말하기 위해 blitz 카테고리로 등록한다
                            unit.catInit = UnitBase.AniCat.Blitz;
                            // The enemy is marked as blitz-spawned and flagged to deactivate after
                            // the start.
                            unit.name = unit.name + "_Blitz";

                            // 연출 지점에서 생성되었다는 말은 던전에도 등장하지 않는다는 뜻이다
                            unit.deactive_after_start = true;

                            // The marker targets the spawned unit and joins its zone's list, which
                            // the zone code reads later.
                            evt.SetTarget(unit.gameObject);

                            evts_by_zone[evt.zone].Add(evt);
                        }
                        // Only a boss spawned on the last wave gets isBoss, and that also switches
                        // the background music below.
                        if (evt.enemy == FieldEvent.Enemy.Boss &&
                            evt.wave_idx == max_wave) //마지막 스테이지(웨이브)면
                        {
                            unit.isBoss = true;
                            foundBoss = true;
                        }
                        break;
                }
            }
        }


        // 스킬 심볼 프리로드
        if (PagePlayDungeon.obj)
        {
            //헬탄트 방어던전에서 사용되는 스킬 심볼은 영웅에 등록된 하드코딩된 스킬(기초 2, 궁극기) 이미지만 불러온다.
            List<string> skillicons = PagePlayDungeon.obj.GetMyHeroSkillIconNames();
            // Pushes each hero skill icon into the party pool, yielding one frame per icon.
            foreach (string s in skillicons)
            {
                PartyPool.Push(TexContainer.single.GetTex(s));
                yield return null;
            }


            // 보스 등장 bgm으로 대체
            if (foundBoss)
            {
                Pool.InScene(MusicContainer.single.Get("bring.the.rain"));
            }

            // 파티의 포트레이트 이미지 세팅
            PagePlayDungeon.obj.ChangePortrait();
            // The HP bar starts from the first hero's current HP rate.
            if (heroes.Length > 0 && heroes[0] != null)
            {
                PagePlayDungeon.obj.SetHPRate(heroes[0].GetCurHPRate());
            }
        }


        // 데미지 비율 초기화
        AddDamageRate(0F);



        // 알림을 하기 때문에 맨마지막에 값을 세팅한다 (모니터 인게임의 은신적에 의한 메세지 활성화)
        last_zone = evts_by_zone.Length - 1;

        // The minimap needs the enemies array filled above, so it is built before the zone is
        // entered.
        _create_field_dungeon_minimap();
        _enter_zone();
    }

    void _create_field_dungeon_minimap()
    {
        // 미니맵 생성
        if (m_eWorldType != World.Type.HeltantDef)
        {
            return;
        }

        // Without a dungeon page or a minimap prefab, no minimap is built and the minimap fields
        // stay unset.
        if (!PagePlayDungeon.obj || !PagePlayDungeon.obj.prefab_minimap)
        {
            return;
        }

        var gobj = Instantiate(PagePlayDungeon.obj.prefab_minimap) as GameObject;
        gobj.name = "Minimap";
        JUtil.InitTransform(gobj.transform);
        trMinimap = Any.CHILD(gobj.transform, "Drawable");
        trMinimap.localScale = new Vector3(0.5F, 0.5F, 0.5F);
        lineMinimap = Any.CHILD<LineRenderer>(trMinimap, "MinimapLine");
        trMinimapChar = Any.CHILD(trMinimap, "MinimapChar");
        for (int i = 0; i < trMinimapPartyChar.Length; ++i)
        {
            trMinimapPartyChar[i] = Any.CHILD(trMinimap, "MinimapChar" + (i + 1));
            trMinimapPartyChar[i].gameObject.SetActive(true);
        }

        // MinimapBuff0 serves as the template for the enemy markers, and its scale is halved to
        // match the halved drawable.
        var buffMat = Any.CHILD<SpriteRenderer>(lineMinimap.transform, "MinimapBuff0").gameObject;
        buffMat.transform.localScale = new Vector3(buffMat.transform.localScale.x * 0.5F, buffMat.transform.localScale.y * 0.5F, buffMat.transform.localScale.z * 0.5F);

        //제작된 몬스터칸 라인들 삭제
        for (int i = 0; i < lineMinimap.transform.childCount; ++i)
        {
            // Destroy takes effect at the end of the frame, so the template found above can still
            // be cloned after this loop.
            if (lineMinimap.transform.GetChild(i) != null)
            {
                Destroy(lineMinimap.transform.GetChild(i).gameObject);
            }
        }

        //몬스터를 배치할수 있는만큼만 생성한다.
        spriteMinimapBuff = new SpriteRenderer[enemies.Length];
        // One marker is made per enemies slot, including null slots, so marker i always follows
        // enemies[i].
        for (int i = 0; i < spriteMinimapBuff.Length; ++i)
        {
            var buff = Instantiate(buffMat) as GameObject;
            buff.name = "Enemy" + i.ToString();
            buff.transform.SetParent(lineMinimap.transform);
            spriteMinimapBuff[i] = buff.GetComponent<SpriteRenderer>();
            spriteMinimapBuff[i].gameObject.SetActive(true);

            // structMove enemies, which come from die_for_finish markers, get the red marker
            // sprite.
            if (enemies[i] != null && enemies[i].structMove)
            {
                spriteMinimapBuff[i].sprite = TexContainer.single.GetSprite("MinimapBuffRed");
            }
        }

        // The minimap outline is copied from the grid's minimap points, with z set to 0.
        lineMinimap.SetVertexCount(grid.minimapline.Count);
        for (int i = 0; i < grid.minimapline.Count; ++i)
            lineMinimap.SetPosition(i, new Vector3(grid.minimapline[i].x, grid.minimapline[i].y, 0F));

        var size = gobj.GetComponent<Camera>().orthographicSize;
        // Anchors the minimap near the top-right corner. With orthographicSize 5 and ratioScreen
        // 1.6, it sits at (7.45, 4.82).
        var minimap = new Vector2(size * Info.ratioScreen - 0.55F, size - 0.18F);
        trMinimap.localPosition = minimap;
        var posMinimap = trMinimap.localPosition;
        // The shader receives the minimap position in _Huchi and a fixed _Range of 0.5.
        lineMinimap.material.SetVector("_Huchi", new Vector2(posMinimap.x, posMinimap.y));
        lineMinimap.material.SetFloat("_Range", 0.5F);
    }

    void _update_minimap()
    {
        // Does nothing until a minimap has been created and while it is hidden.
        if (trMinimap == null || lineMinimap == null)
        {
            return;
        }

        if (!trMinimap.gameObject.activeSelf)
        {
            return;
        }

        // Hero 0 moves the main marker, and hero i moves trMinimapPartyChar[i - 1]. World
        // positions are scaled by MINIMAP_SCALE, and z = 2 keeps the markers on top.
        for (int i = 0; i < heroes.Length; i++)
        {
            var pos = heroes[i].GetPos() * FieldGrid.MINIMAP_SCALE;
            if (i == 0)
            {
                trMinimapChar.localPosition = new Vector3(pos.x, pos.y, 2F);//최상위로
                // The marker turns by the negated world Y rotation, so it faces the hero's heading
                // on the flat map.
                trMinimapChar.localEulerAngles = new Vector3(0, 0, -heroes[i].transform.eulerAngles.y);
                // A dead but still active hero's marker gets alpha 0, which hides it without
                // deactivating it.
                if (heroes[i].state == UnitBattle.State.Die && heroes[i].gameObject.activeSelf)
                {
                    trMinimapChar.GetComponent<SpriteRenderer>().color = new Color(1F, 1F, 1F, 0F);
                }
                continue;
            }

            trMinimapPartyChar[i - 1].localPosition = new Vector3(pos.x, pos.y, 2F);//최상위로
            trMinimapPartyChar[i - 1].localEulerAngles = new Vector3(0, 0, -heroes[i].transform.eulerAngles.y);
            if (heroes[i].state == UnitBattle.State.Die && heroes[i].gameObject.activeSelf)
            {
                trMinimapPartyChar[i - 1].GetComponent<SpriteRenderer>().color = new Color(1F, 1F, 1F, 0F);
            }
        }

        for (int i = 0; i < enemies.Length; ++i)
        {
            if (enemies[i] == null)
                continue;

            var pos = enemies[i].GetPos() * FieldGrid.MINIMAP_SCALE;
            spriteMinimapBuff[i].transform.localPosition = new Vector3(pos.x, pos.y, 2F);
            // An enemy marker is hidden (alpha 0) when its GameObject is inactive or the enemy is
            // dead, and shown (alpha 1) otherwise.
            var color = enemies[i].gameObject.activeSelf == false ? 0 : 1F;
            if (enemies[i].gameObject.activeSelf)
            {
                color = enemies[i].state == UnitBattle.State.Die ? 0 : 1F;
            }
            spriteMinimapBuff[i].color = new Color(1F, 1F, 1F, color);
        }
    }

    ///////////////////////////////////////////////////////////////////////
    ///
    public void OpenWaveTitle( )
    {
        // wave_idx is incremented before display, so an index of 0 shows "Wave1". The title reads
        // single.wave_idx, the shared instance.
        wave_idx++; // zero based index니까

        PageBattleTitle title = PageMgr.Add<PageBattleTitle>("PopupBattleTitle");

        title.Setup( "Wave" + single.wave_idx );
        title.StartTitle( 0F );

        // The title's raycaster is turned off and the play page's is turned on, so input keeps
        // reaching the play page while the title shows.
        title.raycaster.enabled = false;

        if (PagePlay.obj)
            PagePlay.obj.raycaster.enabled = true;


        // 타이틀 오픈시 웨이브가 늘어나니 대비해 AI 갱신한다.
        foreach (var hero in heroes)
        {
            // Each living hero's AI is refreshed because the wave count has just changed.
            if (hero != null)
                hero.RefreshAI();
        }
    }

    ///////////////////////////////////////////////////////////////////////
    ///
    internal UnitBattle _get_enemy(byte byIdx)
    {
        // Linear search that returns the first enemy whose idxLbyField matches. If none matches,
        // it logs and returns null.
        foreach (var enemy in listEnemy)
        {
            if (enemy.idxLbyField == byIdx)
                return enemy;
        }

        Debug.Log("Cannot found enemy! ID - " + byIdx);
        return null;
    }

    // 미니맵 생성
    internal void _create_field_minimap()
    {
        // The maze minimap needs both the maze page and its prefab, and otherwise does nothing.
        if (!PagePlayMaze.obj || !PagePlayMaze.obj.prefab_minimap) return;

        var gobj = Instantiate(PagePlayMaze.obj.prefab_minimap) as GameObject;
        gobj.name = "Minimap";
        JUtil.InitTransform(gobj.transform);
        trMinimap = Any.CHILD(gobj.transform, "Drawable");
        trMinimapChar = Any.CHILD(trMinimap, "MinimapChar");
        lineMinimap = Any.CHILD<LineRenderer>(trMinimap, "MinimapLine");
        lineMinimap.SetVertexCount(grid.minimapline.Count);
        for (int i = 0; i < grid.minimapline.Count; ++i)
            lineMinimap.SetPosition(i, new Vector3(
                grid.minimapline[i].x, grid.minimapline[i].y, 0));

        // One marker per lobby buff, reusing the prefab's children named MinimapBuff0,
        // MinimapBuff1 and so on. The loop stops at the first null buff, which leaves later slots
        // null.
        spriteMinimapBuff = new SpriteRenderer[lby_buffs.Length];
        for (int i = 0; i < lby_buffs.Length; ++i)
        {
            if (lby_buffs[i] == null) break;

            spriteMinimapBuff[i] = Any.CHILD<SpriteRenderer>(lineMinimap.transform, string.Format("MinimapBuff{0}", i));
            spriteMinimapBuff[i].gameObject.SetActive(true);
            // Field x and z become minimap x and y, and are then scaled by MINIMAP_SCALE.
            var buffpos = new Vector3(lby_buffs[i].transform.localPosition.x,
                                      lby_buffs[i].transform.localPosition.z, 0);
            spriteMinimapBuff[i].transform.localPosition = buffpos * FieldGrid.MINIMAP_SCALE;
        }

        var size = gobj.GetComponent<Camera>().orthographicSize;
        // With orthographicSize 5 and ratioScreen 1.6, the maze minimap sits at (7.8, 4.75).
        var minimap = new Vector2(size * Info.ratioScreen - 0.2F, size - 0.25F);
        trMinimap.localPosition = minimap;
    }

    ////////////////////////////////////////////////////////////////////
    // 연막 생성
    internal void _create_smog()
    {
        // Adds the smog component to the main camera and needs both mainHero and the maze page to
        // be set.
        smog = Camera.main.gameObject.AddComponent<Smog>();
        var tr = PagePlayMaze.obj.prefab_reveal.transform;

        var child = Instantiate(PagePlayMaze.obj.prefab_reveal) as GameObject;
        child.name = "Light";
        var trchild = child.transform;
        // The reveal light rides on the main hero: 2 units up, scaled 9 by 9, and turned 90
        // degrees on X so it lies flat.
        trchild.parent = mainHero.transform;

        trchild.localPosition = new Vector3(0, 2, 0);
        trchild.localScale = new Vector3(9F, 9F, 1F);
        trchild.eulerAngles = new Vector3(90, 0, 0);

        // The child camera named "Smog" under the main camera clears to a dark grey with alpha 0.
        tr = Camera.main.transform.FindChild("Smog");
        tr.GetComponent<Camera>().backgroundColor = new Color(0.125F, 0.125F, 0.125F, 0F);
    }

}
