/*
 * Synchronizes battle units across a peer-to-peer session and records their updates for replay. A
 * non-host instance samples the main hero's pad angle and button in LateUpdate and reports them,
 * while the host applies reported input through RecvInput and calls Watch on every registered
 * UnitToWatch. Incoming action packets pass through RecvAction, which drops a repeated send ID for
 * two seconds and dispatches by action type to the movement/animation, hit or emoticon handler.
 * Static Compress/Extract pairs pack angles, positions and rates into bytes or ushorts for the
 * wire. Activate must run first, because it creates the single Watcher component and resets the
 * shared static state; UnitRecordInfo serializes unit setup for replays.
 */
using FenviDex;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UtilSys;
using JEvtSys;

/// <summary>
/// All session state lives in static members; Activate creates the one instance and stores it in
/// obj, and OnDestroy clears the activation so Activate can run again.
/// </summary>
public class Watcher : MonoBehaviour
{
    static int recvCnt;
    /// <summary>
    /// Last ping per network character UID, written only by SetPing and cleared by Activate.
    /// </summary>
    public static Dictionary<long, byte> dicPing = new Dictionary<long, byte>();

    /// <summary>
    /// For each send ID, up to four arrival times in x, y, z and w, and for each arrival whether it
    /// came directly (1) or was relayed (0); filled only while showAssurance is on and drained by
    /// LateUpdate.
    /// </summary>
    static Dictionary<ushort, KeyValuePair<Vector4, Vector4>> dicRecievedAssurance = new Dictionary<ushort, KeyValuePair<Vector4, Vector4>>();

    /// <summary>
    /// Non-null while recording; BeginRecord creates it and RecvActionNor appends each movement
    /// packet for a known unit to it.
    /// </summary>
    public static RecordInfo record = null;
    public static RecordInfo replay = null;
    public static bool broken_saved_records = false;
    public static List<JEventBuff> saved_records = new List<JEventBuff>();
    /// <summary>
    /// Minimum seconds between two angle-only input reports; button changes and starting or
    /// stopping movement ignore it.
    /// </summary>
    public static float REPORT_INPUT_GAP = 0.05f;

    //[protocol_action]
    public static ushort action_normal;
    /// <summary>
    /// Action codes sit in the low digits of the ushort sent as the first field; MakeSendID adds
    /// multiples of 10 on top, and RecvAction recovers the type with % 5.
    /// </summary>
    public static ushort action_hit = 1;
    public static ushort action_emoticon = 2;

    /// <summary>
    /// Unscaled time of the last reliable report; WatchInput upgrades a report to reliable once
    /// more than 0.1 s has passed since this.
    /// </summary>
    float lastReliableReportInput = 0f;

    /// <summary>
    /// Button state last reported, compared with the hero's current state to detect a change.
    /// </summary>
    public UnitBattle.ButtonState btnState = UnitBattle.ButtonState.None;
    static public Watcher obj;

    static public bool            activated = false;
    /// <summary>
    /// The host applies input and watches units; a non-host only reports its own hero's input.
    /// </summary>
    static public bool            isHost = true;
    public static bool useAssurance = true;
    /// <summary>
    /// When on, RecvAction records arrival timings per send ID and LateUpdate logs them.
    /// </summary>
    public static bool showAssurance = false;
    static public int             cntBroadcast = 0;

    /// <summary>
    /// Last value handed out by MakeSendID, always a multiple of 10.
    /// </summary>
    public static ushort sendID = 0;
    static public JP2PClient      client = null;
    /// <summary>
    /// Units watched on the host, keyed by UnitBattle.uid; AddUnit refuses duplicates.
    /// </summary>
    static Dictionary<int, UnitToWatch>     dicUnit = new Dictionary<int, UnitToWatch>();
    /// <summary>
    /// Send IDs already processed, mapped to the realtimeSinceStartup of first receipt; LateUpdate
    /// forgets entries older than two seconds, after which the same ID is accepted again.
    /// </summary>
    static Dictionary<ushort, float> dicAssurance = new Dictionary<ushort, float>();

    /// <summary>
    /// Last reported pad angle in compressed form; byte.MaxValue means the hero is not moving.
    /// </summary>
    public byte anglePad;
    int cntReport = 0;
    /// <summary>
    /// Unscaled time of the last report, used to throttle angle-only changes.
    /// </summary>
    float recentReport = 0f;

    /// <summary>
    /// Forwards the ping to the dungeon page and caches it; with no PagePlayDungeon the cache is
    /// not updated either.
    /// </summary>
    static public void SetPing(long net_uid, byte ping)
    {
        if (!PagePlayDungeon.obj) return;

        PagePlayDungeon.obj.SetPing(net_uid, ping);

        if (Watcher.dicPing.ContainsKey(net_uid))
            Watcher.dicPing[net_uid] = ping;
        else
            Watcher.dicPing.Add(net_uid, ping);
    }

    /// <summary>
    /// Looks up a battle unit by network character UID; logs an error and returns null when it is
    /// absent.
    /// </summary>
    static UnitBattle _GetUnit(long net_uid)
    {
        UnitBattle unit = null;
        if (!World.single.dicCharUID.TryGetValue(net_uid, out unit))
        {
            Debug.LogError("Strange uid(" + net_uid + ") at Watcher");
        }
        return unit;
    }

    /// <summary>
    /// Applies a client's reported input on the host; a non-host returns at once.
    /// </summary>
    static public void RecvInput(long uidNetChar, byte btn, byte angle)
    {
        if (!isHost)
            return;

        UnitBattle unit = _GetUnit(uidNetChar);
        if (unit == null)
        {
            JLog.FATAL("[P2P] Can not found unit(uid=" + uidNetChar + ")");
            return;
        }

        {
            // byte.MaxValue encodes no button; any other value is cast straight to ButtonState,
            // and a real button on an AI-controlled unit calls ToggleAuto.
            if (btn == byte.MaxValue)
            {
                unit.btnState = UnitBattle.ButtonState.None;
            }
            else
            {
                unit.btnState = (UnitBattle.ButtonState)btn;
                if (unit.control_by == UnitBattle.ControlBy.AI)
                    unit.ToggleAuto();
            }
        }

        // An angle of byte.MaxValue means the pad is released; otherwise it is decoded to degrees,
        // e.g. 117 gives 117 × 1.5384 − 180 ≈ 0.
        unit.mustMoving = angle < byte.MaxValue;
        if (unit.mustMoving)
        {
            unit.anglePad = ExtractAngle(angle);
            if (unit.control_by == UnitBattle.ControlBy.AI)
                unit.ToggleAuto();
        }
    }

    /// <summary>
    /// Older dispatch where the action code is a single byte used as is, with no send ID and no
    /// duplicate filter.
    /// </summary>
    public static void RecvAction_Old(List<byte> list)
    {
        JEvtSys.JEventBuff evtBuf = new JEvtSys.JEventBuff();
        evtBuf.m_listBuff = list;

        byte byAction = 0;
        evtBuf.Get(ref byAction);

        switch (byAction)
        {
            case 0:
                RecvActionNor(list); break;

            case 1:
                World.single.ReadHit(list); break;

            case 2:
                RecvEmoticon(list); break;
        }
    }

    /// <summary>
    /// Example: send ID 30 with a hit (1) arrives as 31; 31 / 10 gives tracking key 3 and 31 % 5
    /// gives 1, so it goes to ReadHit.
    /// </summary>
    public static void RecvAction(List<byte> list, bool relayed)
    {
        JEvtSys.JEventBuff evtBuf = new JEvtSys.JEventBuff();
        evtBuf.m_listBuff = list;

        ushort byAction = 0;
        evtBuf.Get(ref byAction);

        if (Watcher.client != null)
        {
            // This local shadows the static sendID; codes below 10 give 0 and skip duplicate
            // tracking, as emoticons from ShotEmoticon do.
            ushort sendID = (ushort)(byAction / 10);

            if (sendID > 0)
            {
                // Timing is tracked before the duplicate check, so repeated copies are logged too.
                if (showAssurance)
                {
                    // The time is stored negative when the last digit is below 5; LateUpdate uses
                    // the sign only to pick a color and takes Abs for timing.
                    var kFirstValue = Time.unscaledTime;
                    if (byAction % 10 < 5)
                        kFirstValue = -kFirstValue;
                    if (dicRecievedAssurance.ContainsKey(sendID))
                    {
                        var kValue = dicRecievedAssurance[sendID];
                        Vector4 vTime = kValue.Key;
                        Vector4 vType = kValue.Value;
                        // A zero slot counts as empty, so arrivals fill y, then z, and every later
                        // arrival overwrites w.
                        if (vTime.y == 0f)
                        {
                            vTime.y = kFirstValue;
                            vType.y = relayed ? 0f : 1f;
                        }
                        else if (vTime.z == 0f)
                        {
                            vTime.z = kFirstValue;
                            vType.z = relayed ? 0f : 1f;
                        }
                        else
                        {
                            vTime.w = kFirstValue;
                            vType.w = relayed ? 0f : 1f;
                        }
                        dicRecievedAssurance[sendID] = new KeyValuePair<Vector4, Vector4>(vTime, vType);
                    }
                    else
                    {
                        dicRecievedAssurance[sendID] = new KeyValuePair<Vector4, Vector4>(
                            new Vector4(kFirstValue, 0f, 0f, 0f),
                            new Vector4(relayed ? 0f : 1f, 0f, 0f, 0f)
                        );
                    }
                }
                // A send ID seen within the last two seconds is a duplicate and is dropped.
                if (dicAssurance.ContainsKey(sendID))
                {
                    return;
                }

                dicAssurance[sendID] = Time.realtimeSinceStartup;
            }
        }

        // Only codes 0, 1 and 2 modulo 5 are handled; any other is ignored.
        switch (byAction % 5)
        {
            case 0:
                RecvActionNor(list); break;

            case 1:
                World.single.ReadHit(list); break;

            case 2:
                RecvEmoticon(list); break;
        }
    }
    /// <summary>
    /// Reads action, sender UID, target UID and face index in the order ShotEmoticon puts them.
    /// </summary>
    public static void RecvEmoticon(List<byte> list)
    {
        JEvtSys.JEventBuff evtBuf = new JEvtSys.JEventBuff();
        evtBuf.m_listBuff = list;

        ushort byAction = 0;
        long uidFrom = -1;
        long uidTo = -1;
        byte idxFace = 0;

        evtBuf.Get(ref byAction).Get(ref uidFrom).Get(ref uidTo).Get(ref idxFace);

        Emoticon.FireEmoticon(uidFrom, uidTo, (Emoticon.FACE)idxFace);
    }

    /// <summary>
    /// Applies one movement/animation update to a remote unit. Layout: action code (ushort from
    /// record version 5, byte before), character UID, x, y, chunk flags, then optional fields in a
    /// fixed order and a ping byte last; reading any field out of order misaligns everything after
    /// it.
    /// </summary>
    public static void RecvActionNor(List<byte> list)
    {
        JEvtSys.JEventBuff evtBuf = new JEvtSys.JEventBuff();
        evtBuf.m_listBuff = list;

        long uidNetChar = -1;
        if (RecordInfo.version >= 5)
        {
            ushort byAction = 0;
            evtBuf.Get(ref byAction);
        }
        else
        {
            byte byAction = 0;
            evtBuf.Get(ref byAction);
        }
        evtBuf.Get(ref uidNetChar);

        UnitBattle unit = _GetUnit(uidNetChar);
        // Packets for unknown units are dropped before recording, so the replay only holds packets
        // for existing units.
        if (!unit)
        {
            return;
        }

        // AlwaysAnimate keeps the unit animating even when its renderer is off screen.
        if (unit.animation && unit.animation.cullingType != AnimationCullingType.AlwaysAnimate)
            unit.animation.cullingType = AnimationCullingType.AlwaysAnimate;

        // The whole raw packet is recorded, including the fields not yet read.
        if (record != null)
            record.RecordTo(list);

        ushort posX = 0;
        ushort posY = 0;
        ushort chunks = 0;

        evtBuf.Get(ref posX).Get(ref posY).Get(ref chunks);
        byte animIdx = 0, ani_uid = 0;
        bool isTagOut = false;
        // Animation chunk: category index followed by animation UID.
        if ((chunks & (ushort)UnitToWatch.chunk_ani) != 0)
        {
            evtBuf.Get(ref animIdx).Get(ref ani_uid);

            // 필살기 캔슬시키기
            if (animIdx >= (int)UnitBase.AniCat.Skill1 && animIdx <= (int)UnitBase.AniCat.MagicCast)
                unit.ClearLifeEff(true);

            var kAnimCat = (UnitBase.AniCat)animIdx;

            if (kAnimCat == UnitBase.AniCat.Die)
            {
                Debug.Log("<color=white>Watcher.Dispatcher change Ani.Die</color>");
                if (unit.state != UnitBattle.State.Die)
                    unit.Die();
            }

            // Cooldowns start only when the category changes, so repeated packets for the same
            // animation do not restart them; idxSkill 0 to 2 covers Skill1 and the two categories
            // after it.
            bool diff = (unit.cat != kAnimCat);
            if (diff)
            {
                int idxSkill = (int)kAnimCat - (int)UnitBase.AniCat.Skill1;

                if (0 <= idxSkill && idxSkill < 3)
                {
                    unit.StartSkillCool(idxSkill);
                }
                else if (kAnimCat == UnitBase.AniCat.Roll)
                {
                    unit.cool_start_avoid = Time.timeSinceLevelLoad;
                }
                else if (kAnimCat == UnitBase.AniCat.Def)
                {
                    unit.cool_start_defence = Time.timeSinceLevelLoad;
                }
            }

            // A tag-out skips the state and animation handling here and is completed after the
            // remaining chunks are read.
            isTagOut = kAnimCat == UnitBase.AniCat.Tagout;
            if (!isTagOut)
            {
                if (unit.IsStepAni(kAnimCat) || kAnimCat == 0)
                {
                    unit.ChangeState(UnitBattle.State.Normal);
                }
                if (diff)
                {
                    if (kAnimCat == UnitBase.AniCat.Def)
                    {
                        unit.ChangeState(UnitBattle.State.Def);
                    }
                    else if (kAnimCat == UnitBase.AniCat.Roll)
                    {
                        unit.ChangeState(UnitBattle.State.Roll);
                    }
                    else if (unit.cat == UnitBase.AniCat.Def)
                    {
                        unit.state = UnitBattle.State.Normal;
                    }
                }
                // This checks the unit's current category before PlayAnimation, keeping summoned
                // units in Attack while in the Skill1 to MagicCast range.
                if (unit.summoned && unit.cat >= UnitBase.AniCat.Skill1 && unit.cat <= UnitBase.AniCat.MagicCast)
                {
                    unit.state = UnitBattle.State.Attack;
                }
                unit.PlayAnimation(kAnimCat);
                unit.ani_uid = ani_uid;
            }
        }
        // Angle chunk: free-moving units, or packets flagged free moving, only get target_angle
        // set; others get ResetAngle.
        if ((chunks & (ushort)UnitToWatch.chunk_angle) != 0)
        {
            byte angleStep = 0;
            evtBuf.Get(ref angleStep);

            var kIsFreeMove = unit.IsFreeMove();
            // The free-moving flag is tested here, but its bool payload is read further down.
            bool hasFreeMove = (chunks & (ushort)UnitToWatch.chunk_free_moving) != 0;

            if (kIsFreeMove || hasFreeMove)
                unit.target_angle = ExtractAngle(angleStep);
            else
                unit.ResetAngle(ExtractAngle(angleStep));
        }

        // Position is applied on every packet, after the angle, in 1/200 units.
        unit.SetPosSoft(ExtractPos2(posX, posY), unit.cat);

        // The maintain chunk has no payload; it ends a charge if one is active, otherwise stops
        // the held animation and the life timer.
        if ((chunks & (ushort)UnitToWatch.chunk_maintain) != 0)
        {
            if (unit.charge_max_power > 0f)
            {
                Debug.Log("<color='#ffff00'>Recv Maintain Off in Charge</color>");
                unit.EndCharge();
            }
            else
            {
                Debug.Log("<color='#ffff00'>Recv Maintain Off</color>");
                unit.isMaintainAni = false;
                unit.stop_life_timer = true;
            }
        }

        // Energy chunk: one byte passed straight to SetSkillEnergy.
        if ((chunks & (ushort)UnitToWatch.chunk_energy) != 0)
        {
            byte energy = 0;
            evtBuf.Get(ref energy);
            unit.SetSkillEnergy(energy);
        }

        // Finishes the tag-out: tag_to_first comes from the chunk bits unless the unit is
        // summoned, then the world picks the next tag-in.
        if (isTagOut)
        {
            if (!unit.summoned) // 소환 유닛은 소환으로 인하여 skillIndexAtTag 값 덮어 썼었음.
            {
                unit.tag_to_first = (chunks & (ushort)UnitToWatch.chunk_tag_to_first) != 0;
            }

            unit.ChangeState(UnitBattle.State.TagOut);
            unit.ani_uid = ani_uid;
            World.single.NextTagIn(unit);
        }

        if ((chunks & (ushort)UnitToWatch.chunk_free_moving) != 0)
        {
            // The bool is read straight into the unit's field.
            evtBuf.Get(ref unit.mustFreeMoving);
        }

        // Buff chunk: magic index short, value byte, and a level byte only from record version 2;
        // an index of -1 or an unknown effect adds nothing, but its bytes are still consumed.
        if ((chunks & (ushort)UnitToWatch.chunk_add_buff) != 0)
        {
            short sMagicIdx = -1;
            byte byValue = 0;
            byte byLv = 1;
            evtBuf.Get(ref sMagicIdx);
            evtBuf.Get(ref byValue);

            if (RecordInfo.version >= 2)
            {
                evtBuf.Get(ref byLv);
            }

            if (sMagicIdx != -1)
            {
                JDict.JDictMagicEffectInfo eff = Info.MagicEff.GetEffect(sMagicIdx);

                if (eff != null)
                {
                    if (eff.m_isParty)
                        World.single.AddTeamBuff(sMagicIdx, unit, byValue, byLv, true, true);
                    else
                    {
                        // center = 0으로 하여, 개별 버프는 캐릭별로 파티클을 갖음
                        World.single.AddBuff(sMagicIdx, unit, byValue, byLv, true, true, 0);

                        if (PagePlay.obj)
                            PagePlay.obj.RefreshBuffIcon(unit);
                    }
                }
            }
        }

        // The time-sync error arrives in steps of 10: a byte of 7 passes 70 to SetElapsedForSync.
        if ((chunks & (ushort)UnitToWatch.chunk_time_sync) != 0)
        {
            byte byErr = 0;
            evtBuf.Get(ref byErr);

            if (World.single)
            {
                float err = byErr * 10f;
                World.single.SetElapsedForSync(err);
            }
        }

        // The ping byte is always last and is read even when no chunk flag is set.
        byte byMs = JP2PClient.MAX_PING_MS;
        evtBuf.Get(ref byMs);

        SetPing(uidNetChar, byMs);
    }

    /// <summary>
    /// Activates as host without a client if needed, registers every unit in the world, then starts
    /// a new RecordInfo; a unit already registered only logs an error in AddUnit and the loop
    /// continues.
    /// </summary>
    static public void BeginRecord()
    {
        if (!activated)
            Activate(true, null);

        if (!activated)
        {
            Debug.LogError("Watcher is deactivated");
            return;
        }

        if (!World.single)
        {
            Debug.LogError("World.single = null");
            return;
        }

        foreach (var kPair in World.single.dicCharUID)
        {
            UnitBattle unit = kPair.Value;
            AddUnit(unit);
        }

        record = new RecordInfo();
        Debug.Log("<color='#ff8800'>Start Recording...</color>");
    }

    /// <summary>
    /// Ends the recording and returns its bytes; with no active record it returns an empty list.
    /// </summary>
    static public List<byte> GetReplayBuff()
    {
        if (record != null)
        {
            JEventBuff evtBuf = record.End();
            return evtBuf.m_listBuff;
        }
        return new List<byte>();
    }

    /// <summary>
    /// Sends an emoticon from the first live hero to uidTo; the code is bare action_emoticon with
    /// no send ID, so receivers skip duplicate filtering.
    /// </summary>
    static public void ShotEmoticon(long uidTo, byte idxFace)
    {
        if (World.mainHero == null)
            return;

        if (!activated)
            return;

        if (client == null)
            return;

        // 나의 유닛

        long uidFrom = -1;
        foreach (var unit in World.single.heroes)
        {
            if (unit)
            {
                uidFrom = unit.GetNetCharUID();
                break;
            }
        }
        if (uidFrom == -1)
            return;

        //2byte, 8byte, 8byte, 1byte
        JEvtSys.JEventBuff evtBuf = new JEvtSys.JEventBuff();
        // Must match the read order in RecvEmoticon.
        evtBuf.Put(action_emoticon).Put(uidFrom).Put(uidTo).Put(idxFace);

        if (client != null)
            client.BroadCastAction2(evtBuf.m_listBuff, true, false);
    }

    /// <summary>
    /// Runs each LateUpdate on a non-host and reports the main hero's pad and button when they
    /// change.
    /// </summary>
    void WatchInput()
    {
        if (World.mainHero == null)
            return;

        byte anglePadNew = _make_moving_byte();

        // A report is forced when movement starts or stops or when the button changes.
        bool force = (anglePadNew == byte.MaxValue && anglePad != byte.MaxValue) ||
                        (anglePadNew != byte.MaxValue && anglePad == byte.MaxValue) ||
                        (btnState != World.mainHero.btnState);

        // && binds before ||, so an angle-only change waits until REPORT_INPUT_GAP has passed
        // since the last report, while forced changes go out at once; because anglePad is not
        // updated while waiting, the change is sent on the first frame after the gap.
        bool differ = (anglePad != anglePadNew) && ((recentReport + REPORT_INPUT_GAP) < Time.unscaledTime) || force;
        if (differ)
        {
            // 각도, 버튼에 변경이 있으면 통보 하기.
            bool reliable = force;

            recentReport = Time.unscaledTime;

            anglePad = anglePadNew;
            btnState = World.mainHero.btnState;

            JLog.P2P("[P2P] #" + cntReport + " Report control to Admin");

            byte byBtn = byte.MaxValue;
            if (World.mainHero.btnState != UnitBattle.ButtonState.None)
                byBtn = (byte)World.mainHero.btnState;

            // Non-forced reports are upgraded to reliable once more than 0.1 s has passed since
            // the last reliable one.
            if (!reliable)
            {
                if (lastReliableReportInput + 0.1f < Time.unscaledTime)
                    reliable = true;
            }

            if (reliable)
                lastReliableReportInput = Time.unscaledTime;

            StartCoroutine(ReportControl(World.mainHero.GetNetCharUID(), byBtn, anglePad, reliable));

            // Tag buttons are one-shot: they are cleared on the hero and in btnState together, so
            // the next frame sees no change and sends no second report.
            if (World.mainHero.btnState == UnitBattle.ButtonState.TagToA ||
                World.mainHero.btnState == UnitBattle.ButtonState.TagToB)
            {
                World.mainHero.btnState = UnitBattle.ButtonState.None;
                btnState = World.mainHero.btnState;
            }
        }
    }

    /// <summary>
    /// Sends at once and ends; broadcasts are counted only when a client exists.
    /// </summary>
    public IEnumerator BroadCastAction(List<byte> listBuff, bool reliable, bool assurance)
    {
        if (client != null)
        {
            client.BroadCastAction2(listBuff, reliable, assurance);
            cntBroadcast++;
        }

        yield break;
    }
    /// <summary>
    /// Attaches the client's current ping to each control report.
    /// </summary>
    public IEnumerator ReportControl(long uidChar, byte btn, byte angle, bool reliable)
    {
        if (client != null)
        {
            // 핑 계산
            var byPing = client.GetPing();

            client.ReportControl(uidChar, btn, angle, byPing, reliable);

            cntReport++;
        }
        yield break;
    }

    /// <summary>
    /// obj must already exist through Activate, since the coroutine runs on that instance.
    /// </summary>
    static public void BroadCastHit(JEvtSys.JEventBuff buff, bool reliable, bool assurance)
    {
        obj.StartCoroutine(obj.BroadCastAction(buff.m_listBuff, reliable, assurance));
    }

    /// <summary>
    /// byte.MaxValue when there is no hero or it is not moving, otherwise the compressed pad angle.
    /// </summary>
    byte _make_moving_byte()
    {
        if (World.mainHero == null)
        {
            return byte.MaxValue;
        }
        if (!World.mainHero.mustMoving)
        {
            return byte.MaxValue;
        }

        return CompressAngle(World.mainHero.anglePad);
    }

    /// <summary>
    /// Packs degrees into 0 to 234: one wrap into about −180..180, a shift by 180, a clamp to
    /// 0..360 and a scale by 0.65. Example: 90 gives 270 × 0.65 = 175.5, rounded to 176. 255 is
    /// never produced, so it stays free as the not-moving marker.
    /// </summary>
    static public byte CompressAngle(float angle)
    {
        // 범위 완화 (단, 0으로 회전하도록)
        if (angle < -180f)
        {
            angle += 360f;
        }
        else if (angle > 180f)
        {
            angle -= 360f;
        }
        return (byte)Mathf.RoundToInt(Mathf.Clamp(angle + 180f, 0f, 360f) * 0.65f);
    }
    /// <summary>
    /// Reverses CompressAngle in steps of about 1.54 degrees: 176 gives 176 × 1.5384 − 180 ≈ 90.8.
    /// </summary>
    static public float ExtractAngle(byte angle)
    {
        return angle * 1.5384f - 180f;
    }
    static public ushort[] MakePosUShort(Vector2 pos)
    {
        ushort[] pos16 = new ushort[2];
        pos16[0] = CompressPos(pos.x);
        pos16[1] = CompressPos(pos.y);
        return pos16;
    }
    /// <summary>
    /// 1/200 unit steps clamped to 0..65535, so positions outside 0..327.675 saturate; e.g. 12.34
    /// gives 2468.
    /// </summary>
    static public ushort CompressPos(float pos)
    {
        return (ushort)Mathf.Clamp(Mathf.RoundToInt(pos * 200f), 0, ushort.MaxValue);
    }
    /// <summary>
    /// Thousandth steps offset by 30000, covering −30 to 35.535; e.g. 1.5 gives 31500, and
    /// ExtractPos3 reverses this on its y.
    /// </summary>
    static public ushort CompressHeight(float height)
    {
        return (ushort)Mathf.Clamp(Mathf.RoundToInt(height * 1000f) + 30000, 0, ushort.MaxValue);
    }
    static public Vector2 ExtractPos2(ushort x, ushort y)
    {
        return new Vector2((float)x / 200f, (float)y / 200f);
    }
    static public Vector3 ExtractPos3(ushort x, ushort y, ushort z)
    {
        return new Vector3((float)x / 200f, ((float)y - 30000f) * 0.001f, (float)z / 200f);
    }
    /// <summary>
    /// A component in −1..1 becomes 0..200 in 0.01 steps; e.g. 0.5 gives 150.
    /// </summary>
    static public byte CompressDir(float dir)
    {
        return (byte)(Mathf.Clamp(Mathf.RoundToInt(dir * 100f), -100, 100) + 100);
    }
    static public Vector3 ExtractDir(byte x, byte y, byte z)
    {
        return new Vector3((x - 100f) * 0.01f, (y - 100f) * 0.01f, (z - 100f) * 0.01f);
    }
    /// <summary>
    /// A rate in 0..1 maps to 0..255 with rounding.
    /// </summary>
    static public byte CompressRate(float rate)
    {
        return (byte)Mathf.Clamp(Mathf.RoundToInt(rate * 255f), 0, 255);
    }
    static public float ExtractRate(byte rate)
    {
        return (float)rate / 255f;
    }
    /// <summary>
    /// Uses ceiling so any positive rate stays nonzero: 0.001 × 255 = 0.255 becomes 1.
    /// </summary>
    static public byte CompressHPRate(float rate)
    {
        return (byte)Mathf.Clamp(Mathf.CeilToInt(rate * 255f), 0, 255);
    }
    static public float ExtractHPRate(byte rate)
    {
        return (float)rate / 255f;
    }
    /// <summary>
    /// −10..10 in 0.1 steps, offset by 100; e.g. 2.37 gives 24 + 100 = 124.
    /// </summary>
    static public byte CompressPush(float push)
    {
        return (byte)(Mathf.Clamp(Mathf.RoundToInt(push * 10f), -100, 100) + 100);
    }
    static public float ExtractPush(byte push)
    {
        return (push - 100f) * 0.1f;
    }
    /// <summary>
    /// 0 to 25.5 in 0.1 steps.
    /// </summary>
    static public byte CompressQuake(float quake)
    {
        return (byte)Mathf.Clamp(Mathf.RoundToInt(quake * 10f), 0, byte.MaxValue);
    }
    static public float ExtractQuake(byte quake)
    {
        return (float)quake * 0.1f;
    }

    /// <summary>
    /// A second call only logs an error. The record version is set to NOW_VERSION only when a
    /// client is given; otherwise it keeps its current value.
    /// </summary>
    static public void Activate(bool isHostTo, JP2PClient clientTo)
    {
        if (activated)
        {
            Debug.LogError("You activate 'Watcher' twice!");
            return;
        }

        client = clientTo;
        activated = true;
        sendID = 0;
        cntBroadcast = 0;
        isHost = isHostTo;
        record = null;
        dicUnit.Clear();
        dicPing.Clear();
        var go = new GameObject("Watcher");
        obj = go.AddComponent<Watcher>();
        if(client != null) {
            RecordInfo.version = RecordInfo.NOW_VERSION;
        }
    }

    /// <summary>
    /// Steps by 10 and wraps past 64000 back to 10, so 0 is never returned and receivers get keys 1
    /// to 6400 after dividing by 10.
    /// </summary>
    static public ushort MakeSendID()
    {
        sendID += 10;
        if (sendID > 64000)
            sendID = 10;

        return sendID;
    }

    /// <summary>
    /// Only affects units already registered through AddUnit.
    /// </summary>
    static public void SubmitAngleManually(UnitBattle unit)
    {
        if (!unit)
            return;

        UnitToWatch ut;
        if (!dicUnit.TryGetValue(unit.uid, out ut))
            return;

        ut.angleStep = unit.adjusted_angle;
    }

    /// <summary>
    /// True when logic should run locally: no session active, or this side is the host.
    /// </summary>
    static public bool IsEnableProcess()
    {
        return (!activated || isHost);
    }

    static public void AddUnit(UnitBattle unit, bool forRecord = false)
    {
        if (dicUnit.ContainsKey(unit.uid))
        {
            Debug.LogError("Can not add unit(same uid " + unit.uid + ") at Watcher");
            return;
        }

        Debug.Log("Add unit to watch(#" + dicUnit.Count + " " + unit.name + ")");
        dicUnit.Add(unit.uid, new UnitToWatch(unit));
    }
    //for debug
    public static void logUnit()
    {
        int idx = 0;
        string sAdd = "AddUnit to Watcher Complete\n";
        foreach (var kPair in dicUnit)
        {
            sAdd += "unit to watch(#" + idx.ToString() + " " + kPair.Value.owner.name + ")\n" ;
            idx++;
        }
        sAdd = sAdd + "watch total " + dicUnit.Count.ToString() + " units";
        Debug.Log(sAdd);
    }

    /// <summary>
    /// Only the host removes units; a missing unit logs an error.
    /// </summary>
    static public void RemoveUnit(UnitBattle unit)
    {
        if (!isHost)
            return;

        if (!dicUnit.ContainsKey(unit.uid))
        {
            Debug.LogError("Can not remove unit(not found) at Watcher");
            return;
        }

        dicUnit.Remove(unit.uid);
    }

    /// <summary>
    /// Returns null on a non-host or for an unknown uid.
    /// </summary>
    static public UnitToWatch GetUnit(int uid)
    {
        if (!isHost)
            return null;

        UnitToWatch ret;
        dicUnit.TryGetValue(uid, out ret);
        return ret;
    }

    /// <summary>
    /// Clears activation so a later Activate can create a new instance.
    /// </summary>
    void OnDestroy()
    {
        obj = null;
        activated = false;
        dicUnit.Clear();
    }

    /// <summary>
    /// The host watches every unit while a non-host reports its input, then both expire duplicate
    /// entries and optionally log timings.
    /// </summary>
    void LateUpdate()
    {
        if (!isHost)
        {
            WatchInput();
        }
        else
        {
            foreach (var kPair in dicUnit)
            {
                kPair.Value.Watch();
            }
        }

        // Expired keys are collected first because a Dictionary cannot be modified while it is
        // enumerated.
        var listAssuranceDestroyKey = new List<ushort>();
        foreach (var kPair in dicAssurance)
        {
            if (kPair.Value + 2 < Time.realtimeSinceStartup)
            {
                listAssuranceDestroyKey.Add(kPair.Key);
            }
        }
        foreach (var key in listAssuranceDestroyKey)
        {
            dicAssurance.Remove(key);
        }

        if (!showAssurance)
            return;

        var kValue = new KeyValuePair<Vector4, Vector4>(Vector4.zero, Vector4.zero);

        // At most one entry per frame is logged: the first whose first arrival is older than two
        // seconds; removing it and breaking at once stops the enumeration before it continues on
        // the changed dictionary.
        foreach (var kPair in dicRecievedAssurance)
        {
            var t = kPair.Value.Key.x;
            if (Mathf.Abs(t) + 2 < Time.unscaledTime)
            {
                kValue = kPair.Value;
                dicRecievedAssurance.Remove(kPair.Key);
                break;
            }
        }

        Vector4 vTime = kValue.Key;
        // All zeros means nothing is ready to log.
        if (vTime != Vector4.zero)
        {
            string log = "Received ";
            Vector4 vType = kValue.Value;
            var timeNow = Mathf.Abs(vTime.x);
            // Bright colors mark direct arrivals and dim ones relayed arrivals; green marks a
            // negative stored time and white or grey a positive one.
            log += vType.x > 0 ? (vTime.x < 0 ? "<color='#00ff00'>" : "<color='#ffffff'>") : (vTime.x < 0 ? "<color='#009900'>" : "<color='#999999'>");
            log += "0ms</color>";
            if (vTime.y != 0)
            {
                log += ", " + (vType.y > 0 ? (vTime.y < 0 ? "<color='#00ff00'>" : "<color='#ffffff'>") : (vTime.y < 0 ? "<color='#009900'>" : "<color='#999999'>"));
                // Later arrivals are shown in ms after the first: first at 10.000 and second at
                // 10.045 gives 45ms.
                log += ((Mathf.Abs(vTime.y) - timeNow) * 1000f).ToString("0ms") + "</color>";
                if (vTime.z != 0)
                {
                    log += ", " + (vType.z > 0 ? (vTime.z < 0 ? "<color='#00ff00'>" : "<color='#ffffff'>") : (vTime.z < 0 ? "<color='#009900'>" : "<color='#999999'>"));
                    log += ((Mathf.Abs(vTime.z) - timeNow) * 1000f).ToString("0ms") + "</color>";
                    if (vTime.w != 0)
                    {
                        log += ", " + (vType.w > 0 ? (vTime.w < 0 ? "<color='#00ff00'>" : "<color='#ffffff'>") : (vTime.w < 0 ? "<color='#009900'>" : "<color='#999999'>"));
                        log += ((Mathf.Abs(vTime.w) - timeNow) * 1000f).ToString("0ms") + "</color>";
                    }
                }
            }
            if (PagePlayDungeon.obj)
                PagePlayDungeon.obj.AddLog(log);
        }
    }
}



//[submit unit]
public class UnitRecordInfo
{
    /// <summary>
    /// Snapshot of a unit's setup for replays, written by ToStream and read back by the buffer
    /// constructor.
    /// </summary>
    public short uid;
    private short DBIdx;
    private short idUnit;
    private bool friendly;
    public bool deactive_after_start;

    private float x;
    private float y;
    private float euler_y;

    bool existUnitInfo;
    private byte upg_step;

    private long uidForDebug;

    private byte[] skillLv = null;
    private byte awake_grade;

    private short idCostume = -1;

    public string nameToDebug = string.Empty;

    /// <summary>
    /// x and y come from the local x and z; skill levels are kept only when the list is non-empty.
    /// </summary>
    public UnitRecordInfo(UnitBattle unit)
    {
        nameToDebug = unit.name;
        uid = (short)unit.uid;
        DBIdx = unit.sDBIdx;
        idUnit = (short)unit.info.m_sUnitID;
        friendly = unit.friendly;
        deactive_after_start = !unit.gameObject.activeSelf;

        x = unit.transform.localPosition.x;
        y = unit.transform.localPosition.z;
        euler_y = unit.transform.localEulerAngles.y;

        var unitInfo = unit.unitInfo;

        if (unitInfo != null)
        {
            existUnitInfo = true;
            upg_step = (byte)unitInfo.m_byUpgStep;

            uidForDebug = unitInfo.m_nUnitUID;
            idCostume = (short)unitInfo.m_sCostumeID;
            awake_grade = (byte)unitInfo.m_byAwakenGrade;
            List<byte> listSkillLv = new List<byte>();
            foreach (var u8 in unitInfo.m_listSkillLv)
            {
                listSkillLv.Add((byte)u8);
            }
            if (listSkillLv.Count > 0)
            {
                skillLv = listSkillLv.ToArray();
            }
        }
    }

    /// <summary>
    /// Reads in exactly the order ToStream writes; the costume is read only from record version 1,
    /// while ToStream always writes it.
    /// </summary>
    public UnitRecordInfo(JEvtSys.JEventBuff buff)
    {
        buff.Get(ref uid).Get(ref idUnit).Get(ref friendly).Get(ref deactive_after_start).Get(ref x).Get(ref y).Get(ref euler_y).Get(ref existUnitInfo);
        if (existUnitInfo)
        {
            buff.Get(ref upg_step).Get(ref uidForDebug).Get(ref awake_grade);
            if (RecordInfo.version >= 1)
            {
                buff.Get(ref idCostume);
            }
        }
        // The skill count is one byte; 0 leaves skillLv null.
        byte loop = 0;
        buff.Get(ref loop);
        if (loop > 0)
        {
            skillLv = new byte[loop];
            for(int i = 0 ; i < loop; i ++) {
                buff.Get(ref skillLv[i]);
            }
        }
    }
    public void ToStream(JEvtSys.JEventBuff buff)
    {
        buff.Put(this.uid).Put(this.idUnit).Put(this.friendly).Put(this.deactive_after_start).Put(this.x).Put(this.y).Put(this.euler_y).Put(this.existUnitInfo);
        if (existUnitInfo)
        {
            buff.Put(this.upg_step).Put(this.uidForDebug).Put(this.awake_grade).Put(this.idCostume);
        }
        if (this.skillLv == null)
        {
            buff.Put((byte)0);
        }
        else
        {
            buff.Put((byte)skillLv.Length);
            foreach (byte data in skillLv)
            {
                buff.Put(data);
            }
        }
    }
    /// <summary>
    /// A temporary GameObject serves as the spawn transform and is destroyed after the unit is
    /// created.
    /// </summary>
    public UnitBattle CreateUnit()
    {
        var t = new GameObject("_TransformUnit");
        t.transform.localPosition = new Vector3(x, 0f, y);
        t.transform.localEulerAngles = new Vector3(0f, euler_y, 0f);

        JClass.JUnitInfo info;

        if (this.existUnitInfo)
        {
            info = new JClass.JUnitInfo();
            info.m_nUnitExp = (JInt)1000;
            info.m_byUnitGrade = (JByte)1;
            info.m_byUpgStep = (JByte)upg_step;
            info.m_nUnitUID = uidForDebug;
            info.m_sUnitID = (JShort)idUnit;
            info.m_byAwakenGrade = (JByte)awake_grade;
            if (RecordInfo.version >= 1)
            {
                info.m_sCostumeID = (JShort)idCostume;
            }

            if (skillLv != null)
            {
                info.m_listSkillLv = new List<JByte>();
                foreach (var skl in skillLv)
                {
                    info.m_listSkillLv.Add((JByte)skl);
                }
            }
        }
        else
        { // 의상은 언제나 기본값
            info = new JClass.JUnitInfo();
            info.m_sUnitID = (JShort)idUnit;
            info.m_nUnitUID = uidForDebug;
            info.m_nUnitExp = (JInt)1000;
            info.m_byUnitGrade = (JByte)1;
            info.m_byUpgStep = (JByte)1;
            for (int i = 0; i < UnitBattle.MAX_SKILL; i++)
                info.m_listSkillLv.Add((JByte)1);
        }
        // 유닛 생성을 한다.
        UnitBattle unit = World.single.AddUnit(DBIdx, info, t.transform, friendly, UnitBattle.ControlBy.Replay, null, null, null, null, 1f, 1f, 1f, 1f);

        // Restores the recorded uid and the deactivate-after-start flag on the new unit.
        unit.uid = this.uid;
        unit.deactive_after_start = deactive_after_start;

        UnityEngine.Object.Destroy(t);
        return unit;
    }
}
