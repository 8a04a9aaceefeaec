/*
 * Records a battle as a list of timestamped network action packets and replays them. The
 * parameterless constructor captures the map, team nicknames, units, and hero and enemy network
 * UIDs, and starts the clock. RecordTo then appends packets until End serializes everything with
 * _ToStream and compresses it. The byte-array constructor decompresses such a buffer and parses it
 * with _FromStream. Play is then polled to dispatch packets as their times come due, and IsEndPlay
 * reports when all have gone out.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class RecordInfo
{
    public static byte NOW_VERSION = 5;
    static int MAX_SIZE = 80000; // 80kbyte

    /// <summary>
    /// Static, so the version read from a replay replaces the one seen everywhere, including packet
    /// writers that check it.
    /// </summary>
    public static byte version = NOW_VERSION;
    bool isBroken = false;
    public int size = 0;
    public float end_time = 0;
    /// <summary>
    /// Static clock origin shared by recording and playback; a zero value makes Play start its
    /// clock on the first call.
    /// </summary>
    public static float timeToStart = 0;
    int cursor = 0;

    bool isRecording = true;
    public string map = string.Empty;
    public string nickFriendly = "TEAM A";
    public string nickEnemy = "TEAM B";

    public Dictionary<int, UnitRecordInfo> dicUnits = new Dictionary<int, UnitRecordInfo>();
    List<KeyValuePair<float, byte[]>> streamed = new List<KeyValuePair<float, byte[]>>();
    public List<long> heroes = new List<long>();
    public List<long> enemies = new List<long>();
    public float hpRatio_battleType = 1;

    public RecordInfo()
    {
        // The recording starts here.
        version = NOW_VERSION;
        map = World.single.cur_dungeon_name;
        if (PagePlayTeam.obj)
        {
            nickFriendly = PagePlayTeam.obj.GetVSNick(true);
            nickEnemy = PagePlayTeam.obj.GetVSNick(false);
        }
        if (PagePlayDungeon.obj)
        {
            nickFriendly = PagePlayDungeon.obj.GetUserNick(true);
            nickEnemy = PagePlayDungeon.obj.GetUserNick(false);
        }
        foreach (var i in World.single.dicCharUID.Values)
        {
            dicUnits.Add(i.uid, new UnitRecordInfo(i));
        }
        // Heroes layout: the main hero, then EX_MAX slots of World.single.heroes, then for each
        // extra group its main hero and its EX_MAX slots; empty slots become -1 through
        // _GetNetCharUID.
        heroes.Add(_GetNetCharUID(World.mainHero));
        for (int i = 0; i < (int)World.HERO_IDX.EX_MAX; i++)
            heroes.Add(_GetNetCharUID(World.single.heroes[i]));

        for (int j = 0; j < World.single.heroesEx.Count; j++)
        {
            heroes.Add(_GetNetCharUID(World.mainHeroEx[j]));
            for (int i = 0; i < (int)World.HERO_IDX.EX_MAX; i++)
                heroes.Add(_GetNetCharUID(World.single.heroesEx[j][i]));
        }

        // Enemy UIDs are taken only when the array has more than two entries; otherwise EX_MAX
        // entries of -1 keep the list the same length.
        if (World.single.enemies != null && World.single.enemies.Length > 2)
        {
            for (int i = 0; i < (int)World.HERO_IDX.EX_MAX; i++)
                enemies.Add(_GetNetCharUID(World.single.enemies[i]));
        }
        else
        {
            for (int i = 0; i < (int)World.HERO_IDX.EX_MAX; i++)
                enemies.Add(-1);
        }

        timeToStart = Time.timeSinceLevelLoad;
        hpRatio_battleType = (float)World.single.battletype_hpRatio;
    }
    public RecordInfo(byte[] buff)
    {
        // ReplayMode
        // 읽어들이고 언머리지.
        var reco = new JEvtSys.JEventBuff();
        reco.m_listBuff.Clear();
        reco.m_listBuff.AddRange(buff);
        // The incoming bytes are the compressed output of End, so the buffer is flagged compressed
        // before Decompress.
        reco.m_bIsCompress = true;
        reco.Decompress();

        _FromStream(reco);
    }
    long _GetNetCharUID(UnitBattle unit)
    {
        if (!unit)
            return -1;
        return unit.GetNetCharUID();
    }
    /// <summary>
    /// Reads fields in the order _ToStream writes them for the stored version. Streams from
    /// version 3 carry two extra floats after hpRatio_battleType that this reader skips.
    /// </summary>
    public void _FromStream(JEvtSys.JEventBuff buff)
    {
        byte sizeUnit = 0;
        buff.Get(ref version);
        buff.Get(ref map);
        buff.Get(ref end_time);
        buff.Get(ref nickFriendly);
        buff.Get(ref nickEnemy);
        if (version >= 3)
            buff.Get(ref hpRatio_battleType);
        if (version == 3)
        {
            float unused = 0;
            buff.Get(ref unused).Get(ref unused);
        }
        buff.Get(ref heroes);
        buff.Get(ref enemies);
        buff.Get(ref sizeUnit);
        for (int i = 0; i < sizeUnit; i++)
        {
            UnitRecordInfo info = new UnitRecordInfo(buff);
            dicUnits.Add((int)info.uid, info);
        }

        ushort streamSize = 0;
        buff.Get(ref streamSize);
        for (int i = 0; i < streamSize; i++)
        {
            float key = 0;
            List<byte> bytes = new List<byte>();
            buff.Get(ref key).Get(ref bytes);
            streamed.Add(new KeyValuePair<float, byte[]>(key, bytes.ToArray()));
        }
    }
    public void _ToStream(JEvtSys.JEventBuff buff)
    {
        // [1B] version
        // [PS] map
        // [4B] end_time
        // [PS] nickFriendly
        // [PS] nickEnemy
        // [UC]Dictionary<UID,nick,class>
        // foreach : Stream { [4B] ElapsedTime [PS] Byte Stream ]
        buff.Put(version).Put(map).Put(end_time).Put(nickFriendly).Put(nickEnemy);
        if (version >= 3)
            buff.Put(hpRatio_battleType);

        if (version == 3)
            buff.Put((float)1.0f).Put((float)1.0f);

        buff.Put(heroes);
        buff.Put(enemies);

        // Counts are written as a byte for units and a ushort for packets, matching the types
        // _FromStream reads them back into.
        buff.Put((byte)dicUnits.Count);
        foreach (var info in dicUnits)
            info.Value.ToStream(buff);

        buff.Put((ushort)streamed.Count);
        foreach (var stream in streamed)
        {
            List<byte> bytes = new List<byte>(stream.Value);
            buff.Put(stream.Key).Put(bytes);
        }
    }
    /// <summary>
    /// Stamps each packet with seconds since timeToStart. Once the total bytes pass MAX_SIZE, the
    /// record is marked broken: the packet that crossed the limit is kept, later calls are ignored,
    /// and End returns null. Example: after 79,000 bytes, a 2,000-byte packet brings size to 81,000
    /// and breaks the record.
    /// </summary>
    public void RecordTo(List<byte> bytes)
    {
        if (!isRecording)
            return;
        if (isBroken)
            return;

        float elapsed = Time.timeSinceLevelLoad - timeToStart;

        streamed.Add(new KeyValuePair<float,byte[]>(elapsed, bytes.ToArray()));
        size += bytes.Count;

        if (size > MAX_SIZE)
            isBroken = true;
    }
    /// <summary>
    /// Works once. It returns null if recording has already ended or is broken. Otherwise it stops
    /// recording, serializes and compresses, and clears Watcher.record so no further packets
    /// arrive.
    /// </summary>
    public JEvtSys.JEventBuff End()
    {
        if (!isRecording)
            return null;

        if (isBroken)
            return null;

        isRecording = false;
        var reco = new JEvtSys.JEventBuff();

        _ToStream(reco);

        float size_before = (float)reco.m_listBuff.Count / 1024.0f;
        reco.Compress(true);
        float size_after = (float)reco.m_listBuff.Count / 1024.0f;

        var msg = "<color='#ff8800'>End Record</color> <color='#ffff88'>" + size_before.ToString("0.0") + " kbytes</color>, <color='#0088ff'>" + dicUnits.Count.ToString() + " units</color>\n<color='#00ff88'>  ▶▶Compressed</color> <color='#ffff88'>" + size_after.ToString("0.0") + " kbytes</color>";
        Debug.Log(msg);

        Watcher.record = null;

        return reco;
    }
    /// <summary>
    /// Meant to be polled. Dispatches, in order, every packet whose time is at or before the
    /// elapsed playback time, and cursor makes each go out once. Example: keys 0.1, 0.5 and 0.9
    /// with elapsed 0.6 send the first two and leave cursor at 2.
    /// </summary>
    public void Play()
    {
        if (timeToStart == 0)
            timeToStart = Time.timeSinceLevelLoad;
        float elapsed = Elapsed();
        while (cursor < streamed.Count && streamed[cursor].Key <= elapsed)
        {
            List<byte> chunk = new List<byte>(streamed[cursor].Value);
            ++cursor;
            // The version comes from the replay being played; streams older than 5 go to the older
            // packet reader.
            if (version >= 5)
            {
                Watcher.RecvAction(chunk, false);
            }
            else
                Watcher.RecvAction_Old(chunk);
        }
    }
    public bool IsEndPlay()
    {
        return cursor >= streamed.Count;
    }
    public float Elapsed()
    {
        return Time.timeSinceLevelLoad - timeToStart;
    }
}
