/*
 * Keeps the last broadcast state of one battle unit and, on each Watch, compares it with the live
 * unit to build a bitmask of changes in animation, angle, free movement, maintain flag, energy,
 * buffs and time sync. When the mask is not empty, Submit copies the changed values into the
 * cached state. A packet is then written with the action code, network UID, quantized position,
 * mask and each field the mask selects, fed to any active recording, and sent through Watcher's
 * broadcast coroutine. Reported buffs are remembered by network UID and start time, and pruned
 * once the unit no longer has them.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitToWatch
{
    /// <summary>
    /// Bit flags of the change mask. Set bits add their fields in the order ani, angle, energy,
    /// free-moving, buff, time sync, while maintain and tag_to_first carry no payload.
    /// </summary>
    public static ushort
          chunk_ani = (ushort)1
        , chunk_angle = (ushort)2
        , chunk_maintain = (ushort)4
        , chunk_tag_to_first = (ushort)8
        , chunk_energy = (ushort)16
        , chunk_free_moving = (ushort)32
        , chunk_add_buff = (ushort)64
        , chunk_time_sync = (ushort)128;
    public UnitBattle owner;
    public UnitBase.AniCat cat;
    public float angleStep;
    public bool maintain;
    public bool free_moving;
    /// <summary>
    /// Last time-sync mark sent, in units of elapsed divided by 10, so each mark goes out at most
    /// once.
    /// </summary>
    public byte elapsed10X = 0;
    /// <summary>
    /// Maps a network buff UID to the start time last reported for it.
    /// </summary>
    public Dictionary<int, float> buffs = new Dictionary<int, float>();
    float recentReportAngle = 0;
    float lastReliableBroadcast = 0;
    static float GAP_RELIABLE_BROADCAST = 0.2f;
    
    public UnitToWatch(UnitBattle unit)
    {
        owner = unit;
        // All bits are set, so construction copies every tracked value and the first Watch reports
        // only later changes.
        Submit((ushort)65535);
    }
    
    public void Submit(ushort chunk)
    {
        if ((chunk & chunk_ani) != 0)
            cat = owner.cat;

        if ((chunk & chunk_angle) != 0)
        {
            angleStep = owner.adjusted_angle;
            recentReportAngle = Time.unscaledTime;
        }
        if ((chunk & chunk_maintain) != 0)
            maintain = owner.isMaintainAni;

        if ((chunk & chunk_free_moving) != 0)
            free_moving = owner.IsFreeMove() && owner.mustMoving;
    }
    public void Watch()
    {
        if (!owner.gameObject.activeSelf)
            return;

        bool reliableBoradcast = false;
        ushort chunk = 0;
        // Taken from the cached animation, before it is updated.
        bool is_step_ani = owner.IsStepAni(cat);

        // cat			
        if (this.cat != owner.cat)
        {
            // A return to Nor from a non-step animation is broadcast only if the old animation was
            // neither Pain nor Down and the unit has the unbeatable buff; otherwise the cache is
            // set to Nor without sending anything.
            if (owner.cat == UnitBase.AniCat.Nor)
            {
                if (!is_step_ani)
                {
                    if (cat != UnitBase.AniCat.Pain && cat != UnitBase.AniCat.Down && ((float)(owner.buffVal[(int)Buff.IDs.UNBEATABLE]) > 0))
                        chunk |= chunk_ani;
                    else
                        cat = UnitBase.AniCat.Nor;
                }
                else
                    chunk |= chunk_ani;
            }
            else
            {
                chunk |= chunk_ani;
            }
        }

        // step ani는 moveDir을 쓰지 않음( skill 제외 )
        if (owner.cat != UnitBase.AniCat.Nor && (chunk & chunk_ani) != 0)
            chunk |= chunk_angle;
        else
        {
            // ani별 angle제한
            if (owner.IsStepAni(UnitBase.AniCat.Max))
            {// step ani는 moveDir을 쓰지 않음( skill 제외 )
                // When IsStepAni(Max) holds, the angle is sent if the cached animation is not a
                // step animation; otherwise it is sent only if it changed and REPORT_INPUT_GAP has
                // passed since the last angle report.
                if (!is_step_ani)
                {
                    chunk |= chunk_angle;
                }
                else if ((this.angleStep != owner.adjusted_angle) && this.recentReportAngle + Watcher.REPORT_INPUT_GAP < Time.unscaledTime)
                    chunk |= chunk_angle;
            }
            else
            {
                // Otherwise the angle is reported only while attacking, not free-moving, changed,
                // and past the report gap.
                if (owner.state == UnitBattle.State.Attack)
                {// 공격시 회전 제한
                    if (!owner.IsFreeMove() && this.angleStep != owner.adjusted_angle && this.recentReportAngle + Watcher.REPORT_INPUT_GAP < Time.unscaledTime)
                        chunk |= chunk_angle;
                }
            }
        }

        // free move
        bool free_move_cur = owner.IsFreeMove() && owner.mustMoving;
        // Toggling free movement always sends angle and mode reliably; when it turns on, the pad
        // is first aligned to the angle.
        if (this.free_moving != free_move_cur)
        {
            if (free_move_cur)
                owner.AdjustPadToAngle();
            chunk |= chunk_free_moving;
            chunk |= chunk_angle;
            reliableBoradcast = true;
        }
        else if (free_move_cur && (this.angleStep != owner.target_angle) && this.recentReportAngle + Watcher.REPORT_INPUT_GAP < Time.unscaledTime)
            chunk |= chunk_angle;

        // Maintain
        if (this.maintain != owner.isMaintainAni)
        {
            reliableBoradcast = true;
            chunk |= chunk_maintain;
        }

        // tag체인지
        if ((chunk & chunk_ani) != 0)
        {
            // Animation changes are reliable except those into Down or Pain.
            if (owner.cat != UnitBase.AniCat.Down && owner.cat != UnitBase.AniCat.Pain)
                reliableBoradcast = true;
            if (owner.cat == UnitBase.AniCat.Tagout && owner.tag_to_first)
                chunk |= chunk_tag_to_first;
            // These animations also send the current skill energy.
            if (owner.cat == UnitBase.AniCat.Spc0 || owner.cat == UnitBase.AniCat.Spc1 || owner.cat == UnitBase.AniCat.Spc2
               || owner.cat == UnitBase.AniCat.Roll || owner.cat == UnitBase.AniCat.Def || owner.cat == UnitBase.AniCat.Tagout)
                chunk |= chunk_energy;
        }

        // buff
        Buff addedBuff = null;
        if (World.single)
        {
            RemoveGarbageBuff();

            List<Buff> list = World.single.TryGetUnitBuffForIcon(owner);
            // Only the first unsynced buff that is new or has a new start time is reported per
            // Watch; any others are picked up on later calls.
            foreach (var buff in list)
            {
                // do_not_sync buff는 나중에 들어온 사람에게 보정하지 않음.
                if (buff.do_not_sync)
                    continue;

                float timeToStart = 0;
                if (buffs.TryGetValue(buff.uidNet, out timeToStart))
                    if (timeToStart == buff.timeToStart)
                        continue;

                addedBuff = World.single.GetBuffByNetUID(buff.uidNet);
                reliableBoradcast = true;
                break;
            }
        }

        if (addedBuff != null)
        {
            chunk |= chunk_add_buff;
            if (buffs.ContainsKey(addedBuff.uidNet))
                buffs[addedBuff.uidNet] = addedBuff.timeToStart;
            else
                buffs.Add(addedBuff.uidNet, addedBuff.timeToStart);

            // 버프 파티화
            if (addedBuff.info.m_isParty)
            {
                // For a party buff, group members' watchers record it as known, so they do not
                // broadcast the same buff again.
                var groupUnits = World.single.GetUnitGroup(owner);
                if (groupUnits != null)
                {
                    foreach (var unit in groupUnits)
                    {
                        if (unit == null || unit == owner)
                            continue;
                        var watchUnit = Watcher.GetUnit(unit.uid);
                        if (watchUnit != null)
                        {
                            watchUnit.RemoveGarbageBuff();
                            watchUnit.buffs[addedBuff.uidNet] = addedBuff.timeToStart;
                        }
                    }
                }
            }
        }


        // 아무 일도 일어나지 않았습니다(´ㅅ`).
        if (chunk == 0)
            return;

        Submit(chunk);

        if (World.single && !World.single.result_decided)
        {
            int elapsed = (int)World.single.GetElapsed();
            // Time sync rides on a packet that is already going out. Elapsed is truncated to whole
            // units and sent only at multiples of 10 within the limit window, once per mark.
            // Example: elapsed 30 gives mark 3, which is sent if the last mark was 2; at 31
            // nothing is added.
            if (elapsed <= ((int)World.EndTimeAdmit.LIMIT * 10 + 50) && elapsed % 10 == 0)
            {
                byte elapsed10X = (byte)(elapsed / 10);
                if (this.elapsed10X < elapsed10X)
                {
                    chunk |= chunk_time_sync;
                    this.elapsed10X = elapsed10X;
                }
            }
        }

        long uidByNet = owner.GetNetCharUID();

        if (owner == World.mainHero && Watcher.client != null)
            Watcher.SetPing(uidByNet, Watcher.client.GetPing());

        var p = new JEvtSys.JEventBuff();
        ushort[] pos = Watcher.MakePosUShort(owner.GetPos());
        ushort code = Watcher.action_normal;
        bool at_once = reliableBoradcast;
        // Sends meant to go at once add a fresh send ID to the action code.
        if (at_once)
            code += Watcher.MakeSendID();
        p.Put(code)
         .Put(uidByNet)
         .Put(pos[0]).Put(pos[1])
         .Put(chunk);
        if ((chunk & chunk_ani) != 0)
            p.Put((byte)cat).Put(owner.ani_uid);
        if ((chunk & chunk_angle) != 0)
        {
            if (free_move_cur)
                p.Put(Watcher.CompressAngle(owner.target_angle));
            else
                p.Put(Watcher.CompressAngle(owner.adjusted_angle));
        }
        if ((chunk & chunk_maintain) != 0)
        {
            if (maintain)
                chunk ^= chunk_maintain;
            if (maintain)
                Debug.Log("<color='#ffff00'>Broadcast Maintain On</color>");
            else
                Debug.Log("<color='#ffff00'>Broadcast Maintain Off</color>");
        }
        if ((chunk & chunk_energy) != 0)
            p.Put((byte)(owner.GetCurSkillEnergy()));
        if ((chunk & chunk_free_moving) != 0)
            p.Put(free_move_cur);
        if ((chunk & chunk_add_buff) != 0)
        {
            p.Put((short)(addedBuff.info.m_sID)).Put(addedBuff.lv);
            if (RecordInfo.version >= 2)
                p.Put(addedBuff.grade);
        }
        if ((chunk & chunk_time_sync) != 0)
            p.Put(elapsed10X);
        // The dictionary lookup replaces this default only when the UID has an entry.
        byte ping = FenviDex.JP2PClient.MAX_PING_MS;
        byte knownPing;
        if (Watcher.dicPing.TryGetValue(uidByNet, out knownPing))
            ping = knownPing;
        p.Put(ping);

        // Zero here only when maintain was the only change and is now on, since its bit was
        // cleared above; the packet is then neither recorded nor sent.
        if (chunk == 0)
            return;

        if (Watcher.client != null)
            JLog.P2P("[P2P] #" + Watcher.cntBroadcast + " Broadcast action" + (at_once ? "(R)" : string.Empty));

        if (Watcher.record != null)
            Watcher.record.RecordTo(p.m_listBuff);

        // Unreliable sends are promoted to reliable once GAP_RELIABLE_BROADCAST has passed since
        // the last reliable one. For example, with the last reliable send at 1.0 s, a change at
        // 1.25 s goes reliable, though at_once stays false.
        if (!reliableBoradcast && lastReliableBroadcast + GAP_RELIABLE_BROADCAST < Time.unscaledTime)
            reliableBoradcast = true;

        if (reliableBoradcast)
            lastReliableBroadcast = Time.unscaledTime;

        Watcher.obj.StartCoroutine(Watcher.obj.BroadCastAction(p.m_listBuff, reliableBoradcast, at_once));
    }
    void RemoveGarbageBuff()
    {
        if (!World.single)
            return;

        List<int> now_buffs = World.single.TryGetUnitBuffNetIDForIcon(owner);
        RemoveGarbageBuff(now_buffs);
    }
    /// <summary>
    /// Keys are collected first because removing from the dictionary while enumerating its keys
    /// would throw.
    /// </summary>
    void RemoveGarbageBuff(List<int> now_buffs)
    {
        List<int> removeTarget = new List<int>();

        foreach (int buff in buffs.Keys)
        {
            if (now_buffs.Contains(buff))
                continue;
            removeTarget.Add(buff);
        }
        foreach (int buff in removeTarget)
        {
            buffs.Remove(buff);
        }
    }
}
