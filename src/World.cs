/*
 * Sets up a battle scene: this MonoBehaviour holds the scene's shared state as static fields, the
 * units, the loaded per-mode table entries, hit flags and raid staging constants. Awake runs
 * first. It resets the static state left from an earlier scene, loads options and events, and
 * starts replay scoring. Unless the serialized world type is LabyrinthField or Replay, it then
 * turns the static partyType into a world type. Last, it picks the start routine name and the
 * per-frame update delegate for that type. The read-only properties below report levels, ratios
 * and effect IDs from whichever table entry is loaded, and fall back to defaults when it is null.
 */
using UnityEngine;
using System.Collections.Generic;
using JDefine;
using LitJson;
using UtilSys;

public partial class World : MonoBehaviour
{
    public const float WORLD_RAID_BOSS_HP_RATIO = 1000f;
    const float CUT_HIDE_BUFF_TIME = 0.80f;
    /// <summary>
    /// 20.25 is 4.5 squared and 4 is 2 squared, so against squared distances these stand for ranges
    /// of 4.5 and 2 units.
    /// </summary>
    internal const float MON_ALERT_RANGE_SQRT = 20.25f;
    internal const float BUFF_RANGE_SQRT = 4f;
    const float RECOVER_HP_RATE_FOR_ABYSS = 0.05f;
    public const float MIN_RAID_BOSS_LENGTH = 1.5f;
    public const float RAID_REVIAL_TIME = 2f;
    const float cam_dist_from_hero = 8f;

    /// <summary>
    /// Awake sets this to _update_dungeon first and replaces it per world type; HeltantDef gets a
    /// new start routine name but keeps _update_dungeon.
    /// </summary>
    protected WorldUpdate update_function;
    #region static
    /// <summary>
    /// Static fields outlive the scene, which is why Awake clears or resets several of them; single
    /// points at the World whose Awake ran last.
    /// </summary>
    public static World single;
    public static FieldGrid grid;
    public static FieldCamera cam;

    public static UnitBattle mainHero;

    public static bool enableUnitBrain = true;
    public static bool first_meet_boss = true;
    public static bool tuto_meet_blitz = true;

    public static List<UnitBattle> listUnit = new List<UnitBattle>();
    public static List<UnitBattle> listAllUnit = new List<UnitBattle>();
    /// <summary>
    /// Awake reads this to pick m_eWorldType, so it must be set before the World wakes; the Battle
    /// default falls to the default case and gives Type.Battle.
    /// </summary>
    public static PartyType partyType = PartyType.Battle;
    static bool hit_rack = true;

    public Texture tex_dissolve;
    public GameObject prefab_gauge;
    private FieldFlare flare;
    [HideInInspector]
    public Saturation saturation;

    Light mainLight;
    Light lightUnit;
    AsyncOperation asyncLoadField;
    float timeToDark = 0f;
    /// <summary>
    /// Holds a method name as a string; it stays "_start_dungeon" for Battle and for every type the
    /// second switch in Awake does not name.
    /// </summary>
    string start_routine_name = "_start_dungeon";
    public static float timeBattleStart = 0f;

    /// <summary>
    /// The value set in the Inspector survives only for LabyrinthField and Replay; for any other
    /// type Awake overwrites it from partyType.
    /// </summary>
    public World.Type m_eWorldType = Type.Battle;

    public UtilSys.JFloat battletype_hpRatio = 1;
    public int forceHero = -1;
    public int forceMonster = -1;

    private Color colSky = Color.black;

    #endregion static

    int new_monster_uid = -2;

    [HideInInspector]
    public FPSChecker fps;
    [HideInInspector]
    public bool strangeWinner = false;

    public MapName m_eMapSceneName;
    public JDict.ELbyType m_eLbyFieldType = JDict.ELbyType.eMAX;
    public int m_lbyFieldNum = -1;
    public int editor_RaidID = -1;
    public int editor_RaidFieldEff = -1;
    /// <summary>
    /// Three hero slots, the same count as pos_heroes and tuto_heroes.
    /// </summary>
    public EHero[] preset_heroes = new EHero[3];
    public int idCostume = -1;
    EHero[] tuto_heroes = new EHero[] { EHero.HuchieNedbal, EHero.IrurilSereniel, EHero.KarlHeltant };

    [HideInInspector]
    public bool result_decided;
    [HideInInspector]
    public bool show_battle_title;

    [HideInInspector]
    public List<int> listConsumeEff = new List<int>();
    [HideInInspector]
    public List<ConsumeUID> listRemoveEff = new List<ConsumeUID>();
    [HideInInspector]
    public List<UnitBattle> listFriendly = new List<UnitBattle>();
    [HideInInspector]
    public List<UnitBattle> listEnemy = new List<UnitBattle>();
    [HideInInspector]
    public Dictionary<int, UnitBattle> dicUnit = new Dictionary<int, UnitBattle>();
    [HideInInspector]
    public Dictionary<long, UnitBattle> dicCharUID = new Dictionary<long, UnitBattle>();

    /// <summary>
    /// Each table entry stays null until a mode loads it, and the properties below fall back to the
    /// maximum unit level or a ratio of 1 when theirs is null.
    /// </summary>
    JDict.JDictDungeonInfo m_infoDungeon = null;
    JDict.JDictLabyrinthInfo m_infoLabyrinth = null;
    JDict.JDictRaidInfo m_infoRaid = null;
    JDict.JDictTowerFloorInfo m_infoTower = null;
    JDict.JDictGuildRaidInfo m_infoGuildRaid = null;
    JDict.JDictGuildRaidLvInfo m_infoGuildRaidLv = null;
    JDict.JDictHeltantDefArea m_infoHeltantDefArea = null;
    JDict.JDictEternityForestInfo m_infoEternityForest = null;

    private List<GameObject> listPreload = new List<GameObject>();

    [HideInInspector]
    public UnitBattle[] heroes;
    [HideInInspector]
    public UnitBattle[] enemies;

    JDict.EDunType m_curDunType = JDict.EDunType.eMax;
    UnitBattle m_lettiArenaNextUnit = null;
    UnitBattle m_lettiArenaNextEnemy = null;

    private float m_abStateRatio_enemy = 1f;
    JReplayPoint m_jReplayPoint = new JReplayPoint();

    public static short dunID = -1;

    [HideInInspector]
    public bool is_auto;
    bool last_report_auto = false;

    private Dictionary<int, bool> dicAutoParty = new Dictionary<int, bool>();
    private Dictionary<int, Buff> dicBuff = new Dictionary<int, Buff>();
    private Dictionary<int, Buff> dicBuffForIcon = new Dictionary<int, Buff>();
    private Dictionary<int, Buff> dicBuffNetForIcon = new Dictionary<int, Buff>();

    public JDict.JDictMagicEffectInfo towerEffInfo;

    public Dictionary<bool, List<UtilSys.JShort>> tagin_buff = new Dictionary<bool, System.Collections.Generic.List<UtilSys.JShort>>();

    public Dictionary<bool, List<UtilSys.JShort>> tagin_debuff = new Dictionary<bool, System.Collections.Generic.List<UtilSys.JShort>>();

    public static int totalGoldPut;
    public static int totalItemPut;

    static float defSpd = 0.07f;
    static float defMaintain = 1.8f;
    static float defFade = CUT_HIDE_BUFF_TIME;
    static float timeToReliableHit;
    static bool blocking_sound_ex;
    static bool isMyPain;

    #region uchunks
    /// <summary>
    /// Each flag below is a distinct power of two, so flags combine with bitwise OR into one mask
    /// and are tested with AND. For example hit_chunk_no_delay | hit_chunk_no_sound gives 5, and 0
    /// means no flags are set.
    /// </summary>
    public static uint hit_chunk = 0u;
    static uint hit_chunk_no_delay = 1u;
    static uint hit_chunk_no_eff = 2u;
    static uint hit_chunk_no_sound = 4u;
    static uint hit_chunk_no_combo = 8u;
    static uint hit_chunk_blue = 16u;
    static uint hit_chunk_purple = 32u;
    static uint hit_chunk_body_col = 64u;
    static uint hit_chunk_fire = 128u;
    static uint hit_chunk_ice = 256u;
    static uint hit_chunk_def = 512u;
    static uint hit_chunk_inv = 1024u;
    static uint hit_chunk_slash = 2048u;
    static uint hit_chunk_down = 4096u;
    static uint hit_chunk_no_dmg = 8192u;
    static uint hit_chunk_body = 16384u;
    static uint hit_chunk_consume_one = 32768u;
    static uint hit_chunk_change_hp = 65536u;
    static uint hit_chunk_green = 131072u;
    #endregion uchunks

    static byte hit_data_slow = 0xFF;
    static byte hit_data_eff = 0xFF;
    static byte hit_data_quake;

    static List<Painer> listPainer;
    public static float hit_real_slow;
    public static float hit_real_quake;
    public static int hit_real_col;
    public static string hit_real_str_col;
    public static byte hit_real_consume_uid;
    public static UnitBattle m_attacker;

    LightEvent ltEvent;
    EffectSys.Effect recentEff;

    List<string> event_keys = new List<string>();

    /// <summary>
    /// Five colours, so any index into this array must lie in 0..4.
    /// </summary>
    static Color[] colSnap = new Color[] { new Color(0.79f, 0.49f, 0.16f), new Color(0.15f, 0.74f, 0.17f), new Color(0.17f, 0.26f, 0.81f), new Color(0.41f, 0.17f, 0.81f), new Color(1.0f, 0.15f, 0.15f) };
    [HideInInspector]
    public int wave_idx = 1;

    /// <summary>
    /// Two slots, one per party marker on the minimap.
    /// </summary>
    Transform[] trMinimapPartyChar = new Transform[2];
    internal Transform trMinimap;
    internal Transform trMinimapChar;
    internal LineRenderer lineMinimap;
    internal SpriteRenderer[] spriteMinimapBuff;
    internal bool m_bLbyReady;
    internal BuffObject[] lby_buffs;
    internal Dictionary<byte, short> lby_idx_dunID;
    internal List<Vector2> lby_unit_pos;
    Smog smog;
    internal UnitBattle lby_dyeing_mon;
    internal float lby_time_hero_trace;

    float fBuffTick = 0f;

    bool m_bOnSelectParty = false;

    float powMainLight = 0.75f;
    List<LightEvent> listLightEvt = new List<LightEvent>();

    [HideInInspector]
    public bool enableAuto = true;

    private string show_title = string.Empty;

    float accDamageRate = 0;

    bool delayingReportFinish;
    bool reportFinishRecieve;
    bool reportFinishResult;
    List<UnitBattle> listUnitChangeTick = new List<UnitBattle>();

    private bool collect_shadow = false;
    Dictionary<Renderer, ShadowQuality> dicShadowLow = new Dictionary<Renderer, ShadowQuality>();
    Dictionary<Renderer, ShadowQuality> dicShadowHigh = new Dictionary<Renderer, ShadowQuality>();

    public static UnityEngine.Vector3 pos_raid_boss = new UnityEngine.Vector3(16f, 0f, 16f);
    public static List<UnitBattle> mainHeroEx = new List<UnitBattle>();

    [HideInInspector]
    public List<UnitBattle[]> heroesEx = new List<UnitBattle[]>();
    [HideInInspector]
    public UnitBattle raidBoss;
    [HideInInspector]
    public short DBIdx = -1;
    [HideInInspector]
    public bool is_auto_raid_revial;

    bool make_other = true;

    UnityEngine.Vector3 pos_boss = UnityEngine.Vector3.zero;
    /// <summary>
    /// Three positions, one per hero slot, all starting at the origin.
    /// </summary>
    UnityEngine.Vector3[] pos_heroes = new UnityEngine.Vector3[] { UnityEngine.Vector3.zero, UnityEngine.Vector3.zero, UnityEngine.Vector3.zero };
    UnitBattle[] raid_first_scene_hero = null;

    static float RAID_FADE_IN = 0.4f;
    static float RAID_FADE_OUT = 0.6f;

    static float SHOW_BOSS_TIME = 3.0f;
    static float SHOW_HERO_TIME = 2.0f;

    static float MOVING_HERO_TIME = 0.4f;
    static float MOVING_NEXT_HERO_TIME = 0.2f;

    static UnityEngine.Vector3 BOSS_RAID_S0 = new UnityEngine.Vector3(20f, 20f, 15f);
    static UnityEngine.Vector3 BOSS_RAID_E0 = new UnityEngine.Vector3(20f, -20f, -15f);
    static UnityEngine.Vector3 BOSS_RAID_L0 = new UnityEngine.Vector3(0f, 1.2f, 0f);
    static UnityEngine.Vector2 BOSS_RAID_D0 = new UnityEngine.Vector2(7f, 12f);

    static UnityEngine.Vector3 HERO_RAID_ES = new UnityEngine.Vector3(0f, -30f, -10f);
    static UnityEngine.Vector3 HERO_RAID_EE = new UnityEngine.Vector3(0f, -10f, 10f);
    static UnityEngine.Vector3 HERO_RAID_LS = new UnityEngine.Vector3(0f, 1f, 0f);
    static UnityEngine.Vector3 HERO_RAID_LE = new UnityEngine.Vector3(0.5f, 1f, 0f);
    static UnityEngine.Vector2 HERO_RAID_D = new UnityEngine.Vector2(3f, 2.5f);

    internal bool raid_first_scene_complete;
    internal bool onProcessLeave = false;
    internal List<KeyValuePair<short, int>> m_listUserLeaveTo = new List<KeyValuePair<short, int>>();

    Coroutine coroutineDisappear;

    /// <summary>
    /// Awake resets none of these static switches, so their values carry over from one battle scene
    /// to the next.
    /// </summary>
    public static bool updateWindow;
    public static UnitBattle unitToLock;
    public static bool isLockAni;
    public static float posLockAni;
    public static float posStopAni;
    public static float lengthLockAni;
    public static float simulatePing;
    public static float simulateLose;
    public static bool stopAI;
    public static bool godHero;
    public static bool godEnemy;
    public static bool slowWorld;
    public static bool fastCool;
    public static bool judgment;
    public static bool dmgLog;
    public static bool stopNetwork;
    public static bool simulateP2P;
    public static bool delayedMovingStop;
    public static short idRecentBuff = -1;
    public static bool forceAwakenUnit;
    static bool _forceAwakenUnit;

    bool lessAniPos = true;
    internal bool _cheat_victory;
    internal int _cheat_victory_time;

    static List<RecordInfo> listRecorded = new List<RecordInfo>();

    public bool isHost = true;
    List<long> lettiTagInOrder = new List<long>();
    int nEnemyAppearCnt;
    List<TimerEvent> listTimerEvt = new List<TimerEvent>();

    [HideInInspector]
    public bool pause;

    Dictionary<Mesh, MeshInfo> dicMeshInfo = new Dictionary<Mesh, MeshInfo>();

    #region ZONE
    static public int last_zone;

    int uidEffZoneA = -1;
    int uidEffZoneB = -1;

    int check_zone;
    float timeEnterZone;

    private List<FieldEvent>[] evts_by_zone;

    [HideInInspector]
    public bool alreay_exit_zone = true;
    [HideInInspector]
    public List<UnitBattle> listEnemyZone = new List<UnitBattle>();

    bool last_zone_event = true;
    #endregion

    /// <summary>
    /// Each level property uses its table entry's level when the entry is loaded and the maximum
    /// unit level when it is not.
    /// </summary>
    public byte lbyFieldLv { get { return m_infoLabyrinth != null ? (byte)m_infoLabyrinth.m_sFieldLv : Info.Unit.GetMaxLevel(); } }
    public byte raidLv { get { return m_infoRaid != null ? m_infoRaid.m_byRaidLv : Info.Unit.GetMaxLevel(); } }
    public byte dungeonLv { get { return m_infoDungeon != null ? (byte)m_infoDungeon.m_nLv : Info.Unit.GetMaxLevel(); } }
    /// <summary>
    /// A fallback ratio of 1 leaves any value it multiplies unchanged.
    /// </summary>
    public float raidAbstateRatio { get { return m_infoRaid != null ? m_infoRaid.m_fAbStateRatio : 1f; } }
    public short guildRaidLv { get { return m_infoGuildRaidLv != null ? m_infoGuildRaidLv.m_sLv : Info.Unit.GetMaxLevel(); } }
    public float guildRaidAbstateRatio { get { return m_infoGuildRaidLv != null ? m_infoGuildRaidLv.m_fAbStateRatio : 1f; } }
    /// <summary>
    /// When no guild raid level entry is loaded, the boss is treated as having 10 HP lines.
    /// </summary>
    public int guildRaidHpLines { get { return m_infoGuildRaidLv != null ? m_infoGuildRaidLv.m_nHPLines : 10; } }
    public float heltantDefAbstateRaito { get { return m_infoHeltantDefArea != null ? m_infoHeltantDefArea.m_fAbStateRatio : 1f; } }
    /// <summary>
    /// True in the HeltantDef world type, and also in Battle when a Heltant area entry is loaded.
    /// Awake maps PartyType.HeltantDef to Battle when the player attacks a dungeon, so that case
    /// still counts here.
    /// </summary>
    public bool isHeltantDef { get { return m_eWorldType == Type.HeltantDef || (m_eWorldType == Type.Battle && m_infoHeltantDefArea != null); } }

    /// <summary>
    /// Builds a new list on each read. Each matching branch clears what came before, so a later
    /// match replaces an earlier one: guild raid beats labyrinth, and labyrinth beats tower. In
    /// guild raid the list object comes from PageSelectZone.
    /// </summary>
    public List<UtilSys.JShort> allEnemyBuffID
    {
        get
        {
            var lst = new List<UtilSys.JShort>();

            if (isTower && m_infoTower != null)
            {
                lst.Clear();
                JDict.JDictTowerBuffInfo _j = Info.Tower.GetBuffInfo(m_infoTower.m_sEnemyBuffID);
                if (_j != null)
                {
                    lst.Add(_j.m_sMagicEffID);
                }
            }
            if (isLbyBattle && m_infoLabyrinth != null)
            {
                lst.Clear();
                lst.Add(m_infoLabyrinth.m_sEnemyEffID);
            }
            if (partyType == PartyType.GuildRaid)
            {
                lst.Clear();
                lst = PageSelectZone.GetGuildRaidEffIDs(true);
            }

            return lst;
        }
    }

    /// <summary>
    /// The first matching branch wins, checked in this order: guild raid, Heltant defence,
    /// labyrinth battle, dungeon battle, raid or world raid, tower types. Any other type gets an
    /// empty list.
    /// </summary>
    public List<UtilSys.JShort> fieldEffIDs
    {
        get
        {
            var lst = new List<UtilSys.JShort>();
            if (partyType == PartyType.GuildRaid)
            {
                lst = PageSelectZone.GetGuildRaidEffIDs(false);
            }
            else if(partyType == PartyType.HeltantDef)
            {
                lst.Clear();
                // This branch reads m_infoHeltantDefArea without a null check, so that entry must
                // be loaded whenever partyType is HeltantDef.
                if (m_infoHeltantDefArea.m_sFieldEffID != -1)
                {
                    var _j = Info.MagicEff.GetEffect(m_infoHeltantDefArea.m_sFieldEffID);
                    if (_j != null) {
                        lst.Add(_j.m_sID);
                    }
                }
            }
            else
            if ((m_eWorldType == Type.Battle && m_curDunType == JDict.EDunType.eDunLabyrinth) && m_infoLabyrinth != null)
            {
                // Returns the labyrinth entry's own list rather than a copy, so a caller that
                // changes it changes the entry.
                lst = m_infoLabyrinth.m_listFieldEffID;
            }
            else
            if (m_eWorldType == Type.Battle && m_infoDungeon != null)
            {
                lst.Clear();
                // -1 marks a dungeon without a field effect. An ID that the effect table does not
                // return also leaves the list empty.
                if (m_infoDungeon.m_sFieldEffID != (UtilSys.JShort)(-1))
                {
                    JDict.JDictMagicEffectInfo _j = Info.MagicEff.GetEffect(m_infoDungeon.m_sFieldEffID);
                    if (_j != null)
                    {
                        lst.Add(_j.m_sID);
                    }
                }
            }
            else
            if ((m_eWorldType == Type.Raid && m_infoRaid != null) || m_eWorldType == Type.WorldRaid)
            {
                lst.Clear();
                if (PageRaid.fieldBuffID != -1)
                {
                    JDict.JDictMagicEffectInfo _j = Info.MagicEff.GetRaidFieldBuff(PageRaid.fieldBuffID);
                    if (_j != null)
                    {
                        lst.Add(_j.m_sID);
                    }
                }
            }
            else
            if (m_eWorldType == Type.TWR_Battle || m_eWorldType == Type.TWR_Abyss || m_eWorldType == Type.TWR_MineRob || m_eWorldType == Type.TWR_Arena)
            {
                lst.Clear();
                // Adds up to two IDs, slot 1 before slot 2; a slot whose buff lookup returns null
                // is skipped.
                if (m_infoTower != null)
                {
                    JDict.JDictTowerBuffInfo _j = Info.Tower.GetBuffInfo(m_infoTower.m_sFiledEffID1);
                    if (_j != null)
                    {
                        lst.Add(_j.m_sMagicEffID);
                    }

                    JDict.JDictTowerBuffInfo __j = Info.Tower.GetBuffInfo(m_infoTower.m_sFiledEffID2);
                    if (__j != null)
                    {
                        lst.Add(__j.m_sMagicEffID);
                    }
                }
            }

            return lst;
        }
    }

    /// <summary>
    /// True only for the six types listed; PVP, arena, raid and every other type return false.
    /// </summary>
    bool enable_helper
    {
        get
        {
            switch (m_eWorldType)
            {
                case Type.Battle:
                case Type.Abyss:
                case Type.TWR_Battle:
                case Type.TWR_Abyss:
                case Type.TWR_MineRob:
                case Type.TWR_Arena:
                    {
                        return true;
                    }
            }
            return false;
        }
    }

    public JDict.EDunType CurrentDunType { get { return m_curDunType; } }
    /// <summary>
    /// Counts only the normal, elite, hell and tutorial dungeon kinds inside the Battle world type;
    /// labyrinth and tower battles are excluded.
    /// </summary>
    public bool isAdvBattle
    {
        get
        {
            return m_eWorldType == Type.Battle &&
                (m_curDunType == JDict.EDunType.eDunNomal || m_curDunType == JDict.EDunType.eDunElite || m_curDunType == JDict.EDunType.eDunHell || m_curDunType == JDict.EDunType.eTutorial);
        }
    }
    public bool isLbyBattle { get { return m_eWorldType == Type.Battle && m_curDunType == JDict.EDunType.eDunLabyrinth; } }
    /// <summary>
    /// These two check only the dungeon kind, unlike isLbyBattle, which also requires the Battle
    /// world type.
    /// </summary>
    public bool isTutorial { get { return m_curDunType == JDict.EDunType.eTutorial; } }
    public bool isTower { get { return m_curDunType == JDict.EDunType.eTower; } }

    /// <summary>
    /// -1, like string.Empty for the icon below, means no next unit is queued.
    /// </summary>
    public short lettiArenaNextUnitID
    {
        get { return m_lettiArenaNextUnit != null ? m_lettiArenaNextUnit.unitInfo.m_sUnitID : (short)-1; }
    }
    public short lettiArenaNextEnemyID
    {
        get { return m_lettiArenaNextEnemy != null ? m_lettiArenaNextEnemy.unitInfo.m_sUnitID : (short)-1; }
    }
    public string lettiArenaNextEnemyIcon
    {
        get { return m_lettiArenaNextEnemy != null ? m_lettiArenaNextEnemy.info.m_strIcon : string.Empty; }
    }

    /// <summary>
    /// Casts the replay point score to int; the two methods below only forward to the same replay
    /// point object.
    /// </summary>
    public int replayPoint { get { return (int)m_jReplayPoint.GetScore(); } }
    public void ReplayPointAction(UnitBase.AniCat aniTo, bool isEnemy) { m_jReplayPoint.Action(aniTo, isEnemy); }
    public void RecommendStamp() { m_jReplayPoint.RecommendStamp(); }

    /// <summary>
    /// Order matters: static state is reset before options and events load, and the world type is
    /// settled before the start routine and update delegate are chosen from it.
    /// </summary>
    private void Awake()
    {
        single = this;
        // Restarts the unit uid counter so uids in this scene begin again from zero.
        UnitBattle.new_uid = 0;
        Info.InitScreen();

        // These statics keep their values across scene loads, so each battle sets them back to
        // their starting values here.
        hit_rack = true;

        enableUnitBrain = true;
        first_meet_boss = true;

        timeToReliableHit = 0f;

        // Empties the shared unit lists so units from a previous battle don't stay listed.
        listUnit.Clear();
        listAllUnit.Clear();

        _load_system_option();

        _init_event();

        m_jReplayPoint.Init();

        this.is_auto = false;

        this.update_function = this._update_dungeon;

        // The local is always false here, so the mapping runs whenever the serialized type is
        // neither LabyrinthField nor Replay.
        bool _dungeon_prepare = false;
        if (m_eWorldType != World.Type.LabyrinthField && m_eWorldType != Type.Replay && _dungeon_prepare == false)
        {
            // Several party types collapse to one world type; Arena_1 to Arena_3, for example, all
            // become Arena. Three cases depend on other state: Lenus becomes LenusAI under AI PVP
            // and PVP otherwise, GuildRaid becomes Battle until the boss starts, and HeltantDef
            // becomes Battle when attacking a dungeon.
            switch (World.partyType)
            {
                case PartyType.DwarvenRob:
                    m_eWorldType = World.Type.MineRob;
                    break;
                case PartyType.Abyss:
                    m_eWorldType = World.Type.Abyss;
                    break;
                case PartyType.Lenus:
                case PartyType.LenusSelected:
                    m_eWorldType = (Info.isAIPVP ? World.Type.LenusAI : World.Type.PVP );
                    break;
                case PartyType.GuildWar:
                case PartyType.GuildWarSelected:
                    m_eWorldType = World.Type.GuildWarPVP;
                    break;
                case PartyType.Raid:
                    m_eWorldType = World.Type.Raid;
                    break;
                case PartyType.Arena_1:
                case PartyType.Arena_2:
                case PartyType.Arena_3:
                    m_eWorldType = World.Type.Arena;
                    break;
                case PartyType.TWR_Battle:
                    m_eWorldType = World.Type.TWR_Battle;
                    break;
                case PartyType.TWR_Abyss:
                    m_eWorldType = World.Type.TWR_Abyss;
                    break;
                case PartyType.TWR_Mine:
                    m_eWorldType = World.Type.TWR_MineRob;
                    break;
                case PartyType.TWR_Arena_1:
                case PartyType.TWR_Arena_2:
                case PartyType.TWR_Arena_3:
                    m_eWorldType = World.Type.TWR_Arena;
                    break;
                case PartyType.LettiArena:
                    m_eWorldType = World.Type.LettiArena;
                    break;
                case PartyType.Skirmish_1:
                case PartyType.Skirmish_2:
                case PartyType.Skirmish_3:
                    m_eWorldType = World.Type.Skirmish;
                    break;
                case PartyType.GuildRaid:
                    m_eWorldType = (Info.isStartGuildRaidBoss ? Type.GuildRaid : Type.Battle);
                    break;
                case PartyType.HeltantDef:
                    m_eWorldType = (PageHeltantDefence.isAtkDun ? Type.Battle : Type.HeltantDef);
                    break;
                case PartyType.WorldRaid_1:
                case PartyType.WorldRaid_2:
                case PartyType.WorldRaid_3:
                    m_eWorldType = World.Type.WorldRaid;
                    break;
                case PartyType.EternityForest:
                    m_eWorldType = World.Type.EternityForest;
                    break;
                default:
                    m_eWorldType = World.Type.Battle;
                    break;
            }
        }

        // Host is set unconditionally here; the party list learns the current party type only
        // after the world type has been settled.
        Watcher.isHost = true;
        Info.partyList.SetCurPartyType( partyType );

         // Chooses the start routine and the update delegate from the settled type. For example,
         // PartyType.Skirmish_2 maps to Type.Skirmish and gets "_start_team" with _update_team.
         // Battle and any type not listed keep "_start_dungeon" and _update_dungeon.
         switch ( m_eWorldType )
         {
             case Type.LabyrinthField: 
                 start_routine_name = "_start_labyrinth"; 
                 this.update_function = this._update_labyrinth;
                 // Of the cases in this switch, only the labyrinth field turns the battle title
                 // on.
                 show_battle_title = true;
                 break;
             case World.Type.Arena:
             case World.Type.Abyss:
             case World.Type.MineRob:
             case World.Type.PVP:
             case World.Type.GuildWarPVP:
             case World.Type.TWR_Abyss:
             case World.Type.TWR_MineRob:
             case World.Type.TWR_Arena:
             case World.Type.LettiArena:
             case World.Type.Skirmish:
             case World.Type.LenusAI:
             case World.Type.EternityForest:
                start_routine_name = "_start_team"; 
                 this.update_function = this._update_team;
                 break;
             case Type.Raid:
             case Type.GuildRaid:
             case Type.WorldRaid:
                 start_routine_name = "_start_raid"; 
                 this.update_function = this._update_raid;
                 break;
            case Type.Replay:
                start_routine_name = "_start_replay"; 
                 this.update_function = this._update_replay;
                 break;
             case Type.TWR_Battle:
                 start_routine_name = "_start_tower_dungeon";
                 this.update_function = this._update_tower_dungeon;
                 break;
             case World.Type.HeltantDef:
                start_routine_name = "_start_heltant_def";
                 break;
            default : break;
         }
    }
}
