/*
 * Runs one battle unit. Each frame, Update handles shared upkeep: pain rage, freeze buffs,
 * cooldown drain, target search and push decay. It then calls the delegate for the current State.
 * update_base is chosen in Start and swapped by ToggleAuto; it holds UI input handling, the AI
 * brain or the puppet brain. Player input and the AI write the same intent fields (btnState,
 * mustMoving, target_angle and mostly mustAttack), and _check_attack consumes mustAttack to play
 * an attack clip and enter State.Attack. ChangeState applies the side effects of entering a state,
 * so state changes should go through it. Start loads clips, builds the skill arrays and applies
 * every buff before CalcAbility derives stats, and units join or leave World's unit lists on
 * enable and disable, which target search and the AI read.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JClass;
using EffectSys;
using FenviDex;
using JDict;
using ContainerSys;
using EventSys;
using UtilSys;

public class UnitBattle : UnitBase
{
    /// <summary>
    /// Picks which brain delegate in update_ai_state runs; Max only sizes that array and is never a
    /// real state.
    /// </summary>
    public enum AIState
    {
        Peace = 0,
        Angry,
        Puppet,
        Max
    };
    /// <summary>
    /// Button codes arrive from the UI as ints and are cast straight to this enum, so the numeric
    /// values 0 to 7 must stay in this order. ProcessInput subtracts SkillA to get skill index 0 to
    /// 2, and None (-1) means no button is held.
    /// </summary>
    public enum ButtonState
    {
        None = -1,
        Atk = 0,
        Roll,
        Def,
        SkillA,
        SkillB,
        SkillC,
        TagToA,
        TagToB,
        Max,
        Attack = Atk, Skill1 = SkillA,
    };
    /// <summary>
    /// Indexes update_state, which Max sizes; Normal also serves as None and Wait, so code testing
    /// for Normal covers both aliases.
    /// </summary>
    public enum State
    {
        Normal = 0,
        Attack,
        Blitz,
        Roll,
        Def,
        Bloking,
        Pain,
        TagIn,
        TagOut,
        Die,
        LbyEncount,
        Max,
        None = Normal, Wait = Normal,
    };
    /// <summary>
    /// Start selects update_base from this value, and ToggleAuto only swaps between User and AI;
    /// the aliases at the end reuse existing values and add no new modes.
    /// </summary>
    public enum ControlBy
    {
        None = -1,
        User = 0,
        UserOnlyMove,
        AI,
        LbyField,
        Replay,
        Puppet,
        Player = User, AI_Manual = AI, MaximumAI = AI,
    };
    // Animation ranges of the buttons: normal attack steps Atk0 up to AtkMax, skills Spc0 to Spc2.
    public static class Cat
    {
        public const AniCat Btn_A = AniCat.Atk0, NumOfBtns = AniCat.AtkMax, Btn_ADV_D2 = AniCat.Spc0, Btn_ADV_D4 = AniCat.Spc2;
    }
    // Skill level slots of a unit (JUnitInfo.m_listSkillLv).
    public const int MAX_SKILL = 5;

    /// <summary>
    /// Chosen at random in _set_ai_atk while the AI keeps its distance: Right adds +80 degrees and
    /// Left -80 degrees of sideways drift to the approach, and Stop makes ranged non-hero units
    /// stand still.
    /// </summary>
    public enum FearState
    {
        Left = 0,
        Right,
        Stop
    };

    /// <summary>
    /// Seconds of unscaled time after initTime during which UpdateAI and UpdatePuppet do nothing
    /// but clear mustMoving; PauseAI restarts this window.
    /// </summary>
    const float FIRST_DELAY_AI = 3f;
    /// <summary>
    /// Cooldown constants below feed SetAICooltime, which picks one normal-attack and one roll
    /// cooldown per world type; VS values are lerped from the JUNIOR value at rateSenior 0 to the
    /// senior value at 1.
    /// </summary>
    const float COOL_NOR_VS_TEAM = 2.2f;
    /// <summary>
    /// Example: with rateSenior 0.5 the normal cooldown against heroes becomes Lerp(10, 2.5, 0.5) =
    /// 6.25 seconds.
    /// </summary>
    const float COOL_NOR_VS_HERO_JUNIOR = 10.0f;
    const float COOL_NOR_VS_HERO = 2.5f;
    /// <summary>
    /// Level at which a non-hero reaches full critical, dodge and hit points in CalcAbility; a
    /// level 25 unit gets half of them.
    /// </summary>
    const float GRADUATE_LV_JUNIOR = 50.0f;
    const float COOL_NOR_RAID = 10f;
    const float COOL_ROLL_TEAM = 6f;
    const float COOL_ROLL_ADVENTURE = 8f;
    const float COOL_ROLL_VERSUS_JUNIOR = 8f;
    const float COOL_ROLL_VERSUS = 4f;
    const float COOL_ROLL_RAID = 10f;
    /// <summary>
    /// Distance kept from the target while no attack is pending; heroes hang back further than
    /// monsters.
    /// </summary>
    const float DISTANCE_FEAR_HERO = 5f;
    const float DISTANCE_FEAR_MONSTER = 4f;
    /// <summary>
    /// Attack ranges used by _set_ai_atk: shooters, ordinary melee, units flagged nearest-attack,
    /// and units casting a non-active skill.
    /// </summary>
    const float DISTANCE_RANGE_SHOOT = 3.5f;
    const float DISTANCE_RANGE_NEAR = 1.5f;
    const float DISTANCE_RANGE_NEAREST = 0.8f;
    const float DISTANCE_RANGE_BUFF = 2.5f;
    /// <summary>
    /// _check_tag picks the lowest threshold the HP rate falls under, so a rate of 0.3 passes step
    /// 0.35 to GetSafeTag and a rate of 0.05 passes 0.1.
    /// </summary>
    const float HP_FOR_AI_TAG_STEP1 = 0.6f;
    const float HP_FOR_AI_TAG_STEP2 = 0.35f;
    const float HP_FOR_AI_TAG_STEP3 = 0.1f;
    /// <summary>
    /// Each AI cooldown is multiplied by a random rate in this range, re-rolled after use, so
    /// identical units do not act in lockstep.
    /// </summary>
    const float MIN_COOL_RATE = 0.85f;
    const float MAX_COOL_RATE = 1.15f;
    public const float SQR_AGGRO = 64f;
    /// <summary>
    /// A pending AI attack fires anyway once it has waited this long, even if the unit never
    /// reached range; _Move shortens the wait when the unit is blocked by a wall.
    /// </summary>
    const float FORCE_ATTACK_SEC = 3.0f;
    /// <summary>
    /// In Def state, an aiNorAttackOrRoll roll below this lets the AI cast a non-safe skill instead
    /// of rolling, which happens about a quarter of the time.
    /// </summary>
    const float NOR_ATTACK_OR_ROLL_IN_DEF = 0.25f;
    /// <summary>
    /// When both roll and defence are available, a random value below this picks defence, so each
    /// is chosen half the time.
    /// </summary>
    const float ROLL_OR_DEF = 0.5f;
    /// <summary>
    /// Interval at which AIStateAngry re-picks its target and re-decides mustMoving; also the
    /// minimum unscaled gap between two pain sounds.
    /// </summary>
    const float MUST_MOVE_CHECK_TIME = 0.4f;
    /// <summary>
    /// Time a puppet stands still in Normal after any other state before it walks back to its base
    /// position.
    /// </summary>
    const float MOVE_TO_BASE_TIME = 2f;
    /// <summary>
    /// Normal attacks are refused by _check_attack until this long after penalty_def_in_atk or
    /// penalty_roll_in_hit; skills are not affected.
    /// </summary>
    const float PENALTY_TIME_DEF_IN_ATK = 0.6f;
    const float PENALTY_TIME_ROLL_IN_HIT = 0.7f;
    /// <summary>
    /// Squared distance (9 units) that caps best-target search outside raids, and the weight
    /// GetAddSqr subtracts to favour certain targets.
    /// </summary>
    const float DIST_BEST_TAR_SQR = 81;
    /// <summary>
    /// A candidate is best only if the dot of facing and its direction exceeds this: 0.1 keeps
    /// roughly the front half, and the raid value -0.8 accepts almost anything but directly behind.
    /// </summary>
    const float DOT_BEST_TAR = 0.1f;
    const float DOT_BEST_TAR_RAID = -0.8f;
    public const float NOR_BOSS_SCALE = 1.15f;

    #region AI parameters.
    public int FORCE_SKILL = -1;
    /// <summary>
    /// Defence cooldowns lerped by rateSenior; only the LenusAI branch of SetAICooltime uses them.
    /// </summary>
    public float COOL_DEFENCE_VERSUS_JUNIOR = 8f;
    public float COOL_DEFENCE_VERSUS = 4f;
    /// <summary>
    /// Seniority from 0 to 1 that scales AI skill everywhere: set from level as (lv - 10) / 40
    /// clamped, so level 30 gives 0.5, or taken from the LenusAI settings.
    /// </summary>
    private float rateSenior = 1f;  
    #endregion

    /// <summary>
    /// When set, skills always run in tuff mode and AIStateAngry may counterattack out of Pain.
    /// </summary>
    [HideInInspector]
    public bool structMove = false;
    /// <summary>
    /// Chooses the Adventure brain instead of Sentry for the Peace state; _init_ai_state reads it,
    /// so it must be set before Start.
    /// </summary>
    [HideInInspector]
    public bool isAdventure = false;

    public AIState aiState = AIState.Peace;
       
    /// <summary>
    /// Say any if you wanna force the AI to do something.
    /// </summary>
    private int aiAttack = -1;
    /// <summary>
    /// True while no normal or active attack is pending; AIStateAngry then keeps the unit between
    /// radius + aiAttackRange and that plus DISTANCE_RANGE_SHOOT instead of closing in.
    /// </summary>
    private bool isOutofRange = false;
    /// <summary>
    /// Range the AI tries to hold for the pending attack, or its keep-away distance while
    /// isOutofRange is set.
    /// </summary>
    private float aiAttackRange = 2f;
    // When the time passed since last action after cool down as much as is largerThen this, do any damn attack.
    private float aiCoolNor = 0f;
    /// <summary>
    /// Number of Active skills; with one or none, SetAICooltime cuts the normal-attack cooldown by
    /// 40 percent.
    /// </summary>
    private int cntActive = 0;
    /// <summary>
    /// Time of the last AI normal attack; the cooldown check compares against it, so moving it
    /// earlier makes the next normal attack come sooner.
    /// </summary>
    private float aiTimeLastNor = 0f;
    /// <summary>
    /// AI roll and defence cooldown lengths in seconds, each multiplied by its random rate below.
    /// </summary>
    private float aiCoolAvoid = 0f;
    private float aiCoolDefence = 0f;
    private FearState stateFear = FearState.Left;
    private float aiCoolNorRate = 1;
    private float aiCoolAvoidRate = 1;
    private float aiCoolDefenceRate = 1;
    public float timeToSetAIAtk = 0f;
    /// <summary>
    /// Brain delegates indexed by AIState; the Puppet slot stays null unless control_by is Puppet.
    /// </summary>
    private OnState[] update_ai_state = new OnState[(int)AIState.Max];
    /// <summary>
    /// Unscaled start time of the FIRST_DELAY_AI window.
    /// </summary>
    private float initTime = 0f;

    /// <summary>
    /// Only the senior-step-3 LenusAI setting enables AI defence; every other AI only rolls.
    /// </summary>
    private bool isAIDefence = false;
    /// <summary>
    /// Last time mustMoving and angryTarget were re-evaluated; _Move zeroes it to force an
    /// immediate re-check after hitting a wall.
    /// </summary>
    private float timeToMustMove = 0;
    /// <summary>
    /// Target the Angry brain chases; it is re-picked only every MUST_MOVE_CHECK_TIME, so it can
    /// lag behind tarBest.
    /// </summary>
    private UnitBattle angryTarget = null;

    /// <summary>
    /// Defence timing: when Def began, how long to hold it (0.4 to 2 seconds), and the roll
    /// deciding skill versus roll.
    /// </summary>
    private float aiTimeLastDef = 0;
    private float aiReleaseDef = 0;
    private float aiNorAttackOrRoll = 0;
    private float aiDefStartTime = 0;
    /// <summary>
    /// Random sideways offset for heroes approaching from afar, and when to re-roll it.
    /// </summary>
    private float approachDir = 0;
    private float updateApproachDirTime = 0;
    private float nextUpdateApproachDir = 1.0f;

    /// <summary>
    /// Puppet bookkeeping: when the unit last left Normal and whether it may walk home yet.
    /// </summary>
    private float changeStateTime;
    private bool AIMove = true;

    /// <summary>
    /// Weighted pool of attack indices for raid bosses, rebuilt on every _check_ai_atk call.
    /// </summary>
    private List<int> usableSkillList = new List<int>();

    /// <summary>
    /// Fear state is re-rolled only after a random 1 to 2 seconds, tracked by these two fields.
    /// </summary>
    private float timeToRefreshStateFear = 0;
    private float nextRefreshStateFear = 1f;

    #region Messaged by UI.

    /// <summary>
    /// Holds the pressed button and how long it has been held; btnState and btnStateElpased read
    /// it.
    /// </summary>
    private ButtonStateInfo infoBtnState = new ButtonStateInfo();

    /// <summary>
    /// Button state ProcessInput saw last frame, used to detect a fresh tag press.
    /// </summary>
    [HideInInspector]
    public ButtonState btnProcessed = ButtonState.None;

    /// <summary>
    /// Button that started the current charge; CheckEndCharge releases the charge once btnState
    /// differs from it.
    /// </summary>
    [HideInInspector]
    public ButtonState btnCharge = ButtonState.None;

    #endregion

    #region Messaged by Packet

    [HideInInspector]
    public float anglePad = 0f;

    /// <summary>
    /// Absolute time after which a queued combo step may fire; 0 means no combo window, and
    /// _check_attack(false) then discards mustAttack.
    /// </summary>
    [HideInInspector]
    public float time_to_combo = 0.0f;
    [HideInInspector]
    public float charge_max_power = 0.0f;
    [HideInInspector]
    public float timeStartCharge = 0.0f;
    [HideInInspector]
    public float timeEndCharge = 0.0f;
    [HideInInspector]
    public float timeChargeSound = 0.0f;
    /// <summary>
    /// PlayAnimation sets this to true; clearing it ends a held state such as a charge or a raised
    /// shield.
    /// </summary>
    [HideInInspector]
    public bool isMaintainAni = true;
    /// <summary>
    /// Chooses tag slot 1 when true and slot 2 when false.
    /// </summary>
    [HideInInspector]
    public bool tag_to_first = true;

    #endregion

    #region Effect direction when moving after auto.

    /// <summary>
    /// Static fields shared by every unit, driving the next-direction effect for the main hero in
    /// UpdateMainHero.
    /// </summary>
    public static float timeToLastNormal = 0f;

    public static int uidEffDir = -1;

    public static Transform trEffDir;

    public static Transform trEffDirDist;

    /// <summary>
    /// Set when the pad moves the unit out of auto mode; UpdateMainHero then waits 0.5 seconds of
    /// idleness before turning auto back on.
    /// </summary>
    public static bool moving_after_auto = false;

    #endregion

    [HideInInspector]
    public bool stop_life_timer;
    private float start_life_timer;
    private float life_timer;

    #region Effect when directing for path.
    /// <summary>
    /// How close the main hero is to the next-direction marker, 0 to 1, written by UpdateMainHero.
    /// </summary>
    public float rate_good;
    #endregion

    #region Enemy has setted AI values.
    /// <summary>
    /// Remote-position smoothing: isDirty true means no target position is pending; simulatedPos
    /// advances by dead reckoning while simulatedMove is set.
    /// </summary>
    private bool isDirty = true;
    private bool simulatedMove = false;
    private float simulateAngle = 0f;
    private Vector2 simulatedPos = Vector2.zero;
    #endregion

    // Setted after the all units instantiated at Replay.
    [HideInInspector]
    public int put_gold = 0;
    [HideInInspector]
    public int put_gold_piece = 0;
    [HideInInspector]
    public bool put_item = false;

    #region Ability of Unit.
    /// <summary>
    /// Battle stats; CalcAbility overwrites them from unit data, ratios and buffVal, so edits here
    /// last only until the next recalculation.
    /// </summary>
    [HideInInspector]
    public JFloat hpMax = 1f;
    public JFloat attack_ori = 1f;
    public JFloat attack = 1f;
    /// <summary>
    /// Per-skill damage modifiers, sized to skill_info in Start.
    /// </summary>
    public JFloat[] skill_damage_rate = null;
    public JFloat[] skill_add_damage = null;
    public JFloat defence_physic = 1f;
    public JFloat defence_magic = 1f;
    public JFloat critical_point = 0.0f;
    public JFloat dodge_point = 0.0f;
    public JFloat hit_point = 0.0f;
    public JFloat hp = 1f;
    public JFloat skenergy_bonus = 0.0f;

    [HideInInspector]
    // If greater then -1 then apply this value when initialize.
    public JFloat hp_prev = -1f;
    [HideInInspector]
    // If greater then -1 then apply this value as a rate for multiply at max hp when initialize.
    public JFloat hp_prev_rate = -1f;
    // Pool for distinguishing tick time of hp, sp changing buff.
    float _time_change_hp_sp_tick = -1f;

    // 버프를 통해 적용 된 값들을 저장.
    // 다른 유닛들도 접근이 가능해야 하므로 public으로 합니다.
    [HideInInspector]
    public ABNState[] abnormal = new ABNState[14];
    /// <summary>
    /// Indexed by (int)MagicEffectEltType; some reads in this class use raw numeric slots instead
    /// of the enum names.
    /// </summary>
    [HideInInspector]
    public JFloat[] buffVal = new JFloat[62];
    #endregion

    #region possible action
    #region state machine.
    /// <summary>
    /// Current action state; change it through ChangeState so the entry side effects run.
    /// </summary>
    public State state = State.Normal;
    // Step, Attack, Pain, Die, TagIn, TagOut, Block
    private OnState[] update_state = new OnState[(int)State.Max];
    #endregion
    [HideInInspector]
    public float angle_speed_attack = 0f;
    [HideInInspector]
    public bool tryBlocking = false;
    /// <summary>
    /// Decreases while dying and drives the dissolve shader in StateDie.
    /// </summary>
    private float power_dissolve = 0;
    /// <summary>
    /// Free move started by StartFreeMove: a timed glide along target_angle that eases from full
    /// speed to zero.
    /// </summary>
    private float timeStartToFreeMove = 0f;
    private float timeLengthToFreeMove = 0f;
    private float spdFreeMove = 0f;
    #endregion

    [HideInInspector]
    public bool auto_moving = false;
    [HideInInspector]
    public bool auto_moving_final = false;
    [HideInInspector]
    public Vector2 posMoveTo = Vector2.zero;
    [HideInInspector]
    public Vector2 posMoveToFinal = Vector2.zero;
    /// <summary>
    /// If above 0, arrival means being within this distance of posMoveTo; at 0 arrival means
    /// passing posMoveTo along the line from posMoveFrom.
    /// </summary>
    float arrive_distance = 0f;
    public delegate void FuncArrived();
    private Vector2 posMoveFrom = Vector2.zero;
    private FuncArrived funcArrived = null;
    /// <summary>
    /// uid of the looping move effect; -1 when none is playing.
    /// </summary>
    private int uidEffMove = -1;

    #region cool_startue for continuous ability using.
    public Dictionary<JShort, JByte> dictAccountSkill = null;

    public Dictionary<short, float> dictUnitScore = null;

    public Dictionary<long, JSpiritInfo> dictSpiritActive = null;

    [HideInInspector]
    public int recent_hit_ani_uid = -1;

    /// <summary>
    /// Multiplier per attack slot, with slot 0 for the normal attack and later slots for skills; 1
    /// means uncharged, and EndCharge raises it.
    /// </summary>
    public JFloat[] charged_power = null;

    [HideInInspector]
    public bool summoned = false;
    #endregion

    [HideInInspector]
    public bool mustFreeMoving = false;
    [HideInInspector]
    public Transform fake_pos = null;
    [HideInInspector]
    public byte idxLbyField = 0;
    [HideInInspector]
    public bool deactive_after_start = false;
    [HideInInspector]
    public int recvHitToDie = 0;
    /// <summary>
    /// Raised only through the timeToGod setter, which never lowers it.
    /// </summary>
    private JFloat _timeToGod = 0;
    #region Physic about time.
    /// <summary>
    /// Penalty start times; _check_attack refuses normal attacks until they are
    /// PENALTY_TIME_DEF_IN_ATK or PENALTY_TIME_ROLL_IN_HIT old.
    /// </summary>
    public JFloat penalty_def_in_atk = 0;
    public JFloat penalty_roll_in_hit = 0;
    public JFloat add_to_penalty_def = 0;
    public JFloat last_nor_hit_time = 0;
    /// <summary>
    /// Builds up elsewhere; once above PAIN_RAGE_MAX during Pain, Update grants 3 seconds of tuff
    /// mode and resets it; outside Pain it decays by 150 per second.
    /// </summary>
    public JFloat painRage = 0;
    private JFloat PAIN_RAGE_MAX = 100f;
    private JFloat PAIN_RAGE_DEC_PER_SEC = 150f;
    #endregion

    #region Searching Target
    [HideInInspector]
    public float timeStayTarget = 0;
    [HideInInspector]
    public bool stayValideTarget = false;
    /// <summary>
    /// Edge distance to tarBest (centre distance minus its hit radius), used by AI charge release
    /// and AddPush.
    /// </summary>
    private float distBest = float.MaxValue;
    [HideInInspector]
    public UnitBattle tarBest = null;
    [HideInInspector]
    public UnitBattle tarNearest = null;
    #endregion

    #region Record effect with uid.
    /// <summary>
    /// Effect children in arrival order; PopRecEffChild removes from the front.
    /// </summary>
    private List<KeyValuePair<int, EffectSys.EffChild>> recEffChilds = new List<KeyValuePair<int, EffectSys.EffChild>>();
    #endregion

    #region Share the new_uid with new instance.
    /// <summary>
    /// Static counter; Awake gives each new unit the current value, then increments it.
    /// </summary>
    public static int new_uid = 0;
    #endregion

    /// <summary>
    /// 0.05 units; soft move stops once the unit is this close to the simulated position.
    /// </summary>
    private static float SMALL_DISTANCE = 50f * 0.001f;
    /// <summary>
    /// Attack index where skills begin: skill i is attack first_spc + i and clip Atk0 + first_spc +
    /// i, while smaller indices are normal combo steps.
    /// </summary>
    private static int first_spc = 7;

    /// <summary>
    /// Cooldowns for player-triggered roll and defence in ProcessInput and the UI; the AI uses
    /// aiCoolAvoid and aiCoolDefence instead.
    /// </summary>
    JFloat AVOID_COOLTIME = 1f;
    JFloat DEFENCE_COOLTIME = 0.5f;

    public ControlBy control_by = ControlBy.None;

    [HideInInspector]
    public int uid = -1;
    [HideInInspector]
    public FieldGrid grid = null;
    [HideInInspector]
    public bool existDown = false;
    public bool friendly = false;

    protected Gauge gauge = null;
    private bool existDie = false;
    private bool existBackStep = false;
    /// <summary>
    /// Guards _insert_world_list so the unit is never added twice to World's lists or dictionary.
    /// </summary>
    private bool registered = false;
    private bool _isBoss = false;
    /// <summary>
    /// Pending attack index, -1 when none; AI and input both write it, and _check_attack consumes
    /// it.
    /// </summary>
    private JInt mustAttack = -1;
    [HideInInspector]
    public bool mustMoving = false;
    private bool mustMoveBack = false;
    /// <summary>
    /// Set when the Down clip starts; ProcessDown uses it to play the landing impact once.
    /// </summary>
    private bool checkCungEvt = false;
    /// <summary>
    /// Hero skill energy pool; InitSkillEnergy resets it to half of the maximum.
    /// </summary>
    private JFloat curSkillEnergy = default(JFloat);
    private JFloat maxSkillEnergy = default(JFloat);

    /// <summary>
    /// Bytes behind the god_mode, tuff_mode and def_mode properties; nonzero means on.
    /// </summary>
    private JByte _god_mode = 0;
    private JByte _tuff_mode = 0;
    private JByte _def_mode = 0;

    #region legacy of enemies.
    /// <summary>
    /// Units only target and collect units with the same zone; -1 marks a unit outside the zone
    /// system.
    /// </summary>
    public int zone = -1;
    [HideInInspector]
    public short sDBIdx = -1;
    #endregion

    #region Pysical Variable.
    /// <summary>
    /// Height where the current knock-up began, or -1 when not airborne; Move keeps y unchanged
    /// while it is set.
    /// </summary>
    [HideInInspector]
    public float jumpBegin = -1f;
    private float jumpGround = 0f;
    private float jumpTarget = 0f;
    private float moveSpeed = 0f;
    /// <summary>
    /// Animation and push speed multiplier applied by Hit; reset to 1 when Nor plays or a down
    /// lands.
    /// </summary>
    [HideInInspector]
    public float slowDown = 1f;
    /// <summary>
    /// Air-mode times: GetMoveRateByAirMode returns 0 until timeToAirMode, then ramps to 1 by
    /// timeToAirModeFade.
    /// </summary>
    private float timeToAirMode = 0f;
    private float timeToAirModeFade = 0f;

    private float timeToPainSound = 0f;

    /// <summary>
    /// Pending knockback in the ground plane; Update moves the unit by a share of it each frame and
    /// shrinks it.
    /// </summary>
    [HideInInspector]
    public Vector2 push = Vector2.zero;
    [HideInInspector]
    public Vector2 baseStartPos = Vector2.zero;
    [HideInInspector]
    public Vector3 baseStartPosV3 = Vector3.zero;
    [HideInInspector]
    public Vector3 baseStartRot = Vector3.zero;
    #endregion

    #region Target AngleRotate
    [HideInInspector]
    public float adjusted_angle = 0;
    [HideInInspector]
    public bool nor_to_back = false;
    [HideInInspector]
    public float target_angle = 0f;
    /// <summary>
    /// At 1 or more, turns snap at once; below that, a turn is limited to deltaTime * 60 * 180 *
    /// speed_angle degrees per frame.
    /// </summary>
    [HideInInspector]
    public float speed_angle = 1f;
    #endregion

    #region Bounding Box.
    [HideInInspector]
    public List<BoundReal> listBound = new List<BoundReal>();
    #endregion

    #region Collision.
    [HideInInspector]
    public List<int> listLifeEff = new List<int>();

    #region record of Hit
    /// <summary>
    /// 스킬 히트가 이 유닛에게 히트되면 등록된다.
    /// { 히트 이펙트명 | 소멸시간 }
    /// </summary>
    [HideInInspector]
    public Dictionary<string, float> dicHit = new Dictionary<string, float>();
    #endregion
    #endregion

    /// <summary>
    /// Generated buff descriptions kept for later lookup, filled by the matching _adjust_*_buff
    /// methods.
    /// </summary>
    public JDictMagicEffectInfo relationEffInfo;
    public JDictMagicEffectInfo spiritEffInfo;
    public JDictMagicEffectInfo costumeEffInfo;
    public JDictMagicEffectInfo todayHeroEffInfo;

    #region Hero Skill enable.
    /// <summary>
    /// 1 per skill index the unit has learned, from the server list in Start; CheckEnableSkill
    /// reads it.
    /// </summary>
    private JByte[] _enable_skill;
    #endregion
    private JByte _enable_tag_skill = 0;
    /// <summary>
    /// Time each skill's cooldown began; skill i is ready once cool_start[i] + GetCooltime(i) is in
    /// the past, so shifting it earlier readies the skill sooner.
    /// </summary>
    public JFloat[] cool_start;
    public JFloat cool_start_avoid;
    public JFloat cool_start_defence;

    #region Multiple Ratio
    /// <summary>
    /// Global multipliers: cooltimeRate scales every skill cooldown, and the others scale stats in
    /// CalcAbility.
    /// </summary>
    public JFloat cooltimeRate = 1f;
    public JFloat ablityRatio = 1f;
    public JFloat atkRatio = 1f;
    public JFloat maxhpRatio = 1f;
    #endregion
    /// <summary>
    /// Tuff mode stays on until this time.
    /// </summary>
    public JFloat timeToTuff = 0f;

    #region GuildSkill Instance
    public JGuildSkillInfo guildSkillInfo;
    #endregion

    #region LB
    /// <summary>
    /// uid of the rage buff and its two effects; -1 means rage is off.
    /// </summary>
    int _rage_buff_uid = -1;
    int[] _rage_eff_uid = new int[2] { -1, -1 };
    #endregion

    /// <summary>
    /// Makes the loser finale play only once per unit.
    /// </summary>
    private bool onFinalizeEffect = false;
    private bool isFreezeInLastFrame = false;
    [HideInInspector]
    public byte ani_uid = 0;

    private bool isStopMotion { get; set; }

    #region AI
    /// <summary>
    /// Called from Start after the state table. It builds the brain table, counts active skills and
    /// seeds AI timers. SetAICooltime(3) runs first so that aiCoolNor is known before the
    /// backdating step.
    /// </summary>
    private void _init_ai_state()
    {
        initTime = Time.unscaledTime;

        if (isAdventure)
        {
            update_ai_state[(int)AIState.Peace] = new OnState(AIStateAdventure);
        }
        else
        {
            update_ai_state[(int)AIState.Peace] = new OnState(AIStateSentry);
        }
        update_ai_state[(int)AIState.Angry] = new OnState(AIStateAngry);
        if (control_by == ControlBy.Puppet)
        {
            update_ai_state[(int)AIState.Puppet] = new OnState(AIStatePuppet);
        }

        cntActive = 0;
        // Only Active skills count; cntActive of 1 or less shortens the normal-attack cooldown in
        // SetAICooltime.
        for (int i = 0; i < info.m_listSkill.Count; i++)
        {
            DictSkillInfo infoSkill = Info.Skill.Get((short)info.m_listSkill[i]);
            if (infoSkill.m_eType == JDict.SkillType.Active)
            {
                cntActive++;
            }
        }
        SetAICooltime(3);

        // Backdates the last normal attack by 40 percent of its cooldown: with aiCoolNor 2.2 and
        // rate 1, the first normal attack is ready about 1.32 seconds in instead of 2.2.
        aiTimeLastNor = Time.timeSinceLevelLoad - aiCoolNor * 0.4f;
        // Random per-unit multipliers between 0.85 and 1.15 so that identical units do not act in
        // step.
        aiCoolNorRate = UnityEngine.Random.Range(MIN_COOL_RATE, MAX_COOL_RATE);
        aiCoolAvoidRate = UnityEngine.Random.Range(MIN_COOL_RATE, MAX_COOL_RATE);
        aiCoolDefenceRate = UnityEngine.Random.Range(MIN_COOL_RATE, MAX_COOL_RATE);

        RefreshAI();
        SetAICooltime(3);
    }

    /// <summary>
    /// Sets AI normal-attack and roll cooldowns (and for LenusAI the defence cooldown) from the
    /// world type and, for enemies, seniority. aliveCount only matters in team modes: 0 alive gives
    /// a 0-second normal cooldown, 1 gives 1.1 seconds, and 2 or more give 2.2.
    /// </summary>
    public void SetAICooltime(int aliveCount)
    {
        // Defaults: a 0-second normal cooldown means the normal attack is ready whenever checked,
        // and rolls wait 8 seconds.
        aiCoolNor = 0f;
        aiCoolAvoid = COOL_ROLL_ADVENTURE;

        // Without a World the defaults stay, still subject to the cntActive cut at the end.
        if (World.single)
        {
            switch (World.single.m_eWorldType)
            {
                case World.Type.TWR_MineRob:
                case World.Type.TWR_Arena:
                case World.Type.LettiArena:
                case World.Type.Skirmish:
                case World.Type.Arena:
                case World.Type.MineRob:
                    aiCoolNor = COOL_NOR_VS_TEAM * Mathf.Clamp(aliveCount * 0.5f, 0f, 1f);
                    aiCoolAvoid = COOL_ROLL_TEAM;
                    cooltimeRate = 1.1f;
                    break;
                default:
                    if (friendly == false)
                    {
                        // Level 10 or lower gives 0, level 50 or higher gives 1, and level 30
                        // gives 0.5.
                        int unitLv = Info.Unit.GetUnitLv((int)unitInfo.m_nUnitExp);
                        rateSenior = Mathf.Clamp((unitLv - 10f) / 40f, 0f, 1f);

                        switch (World.single.m_eWorldType)
                        {
                            case World.Type.Abyss:
                            case World.Type.PVP:
                            case World.Type.TWR_Abyss:
                            case World.Type.EternityForest:
                                aiCoolNor = Mathf.Lerp(COOL_NOR_VS_HERO_JUNIOR, COOL_NOR_VS_HERO, rateSenior);
                                aiCoolAvoid = Mathf.Lerp(COOL_ROLL_VERSUS_JUNIOR, COOL_ROLL_VERSUS, rateSenior);
                                break;
                            case World.Type.Battle:
                            case World.Type.TWR_Battle:
                                // Table cooldown scaled from 100 percent for juniors down to 75
                                // percent for fully senior units.
                                aiCoolNor = (float)Info.Statics.m_fHeroMonsterNormalAttackCooltime * Mathf.Lerp(1f, 0.75f, rateSenior);
                                aiCoolAvoid = (float)Info.Statics.m_fHeroMonsterRollCooltime;
                                // Scales the stored timestamp by 1000: a positive value lands far
                                // in the future, so the normal-attack check in _check_ai_atk stays
                                // false for a long time, while a negative value moves far into the
                                // past.
                                if (info.isHeroTypeMon && !isBoss)
                                {
                                    aiTimeLastNor *= 1000f;
                                }
                                break;
                            case World.Type.Raid:
                            case World.Type.GuildRaid:
                            case World.Type.WorldRaid:
                                aiCoolNor = COOL_NOR_RAID;
                                aiCoolAvoid = COOL_ROLL_RAID;
                                break;
                            case World.Type.LenusAI:
                                rateSenior = Info.lenusAIInfo.GetSeniorRate();
                                // Only this world type can turn AI defence on.
                                isAIDefence = Info.lenusAIInfo.m_nSeniorStep == 3;
                                aiCoolDefence = Mathf.Lerp(COOL_DEFENCE_VERSUS_JUNIOR, COOL_DEFENCE_VERSUS, rateSenior);
                                aiCoolNor = Mathf.Lerp(COOL_NOR_VS_HERO_JUNIOR, COOL_NOR_VS_HERO, rateSenior);
                                aiCoolAvoid = Mathf.Lerp(COOL_ROLL_VERSUS_JUNIOR, COOL_ROLL_VERSUS, rateSenior);
                                break;
                        }
                    }
                    else
                    {
                        // Friendly AI keeps its normal cooldown and only gets the faster versus
                        // roll cooldown in these worlds.
                        switch (World.single.m_eWorldType)
                        {
                            case World.Type.Abyss:
                            case World.Type.TWR_Abyss:
                            case World.Type.EternityForest:
                                aiCoolAvoid = COOL_ROLL_VERSUS;
                                break;
                        }
                    }
                    break;
            }
        }
        // Example: a team-mode aiCoolNor of 2.2 becomes 1.32 for a unit with at most one active
        // skill.
        if (cntActive <= 1)
        {
            aiCoolNor *= 0.6f;
        }
    }

    /// <summary>
    /// Drops any pending AI attack and restarts the FORCE_ATTACK_SEC clock.
    /// </summary>
    public void RefreshAI()
    {
        aiAttack = -1;
        timeToSetAIAtk = Time.timeSinceLevelLoad;
    }

    /// <summary>
    /// Restarts the startup delay, so the brain idles for FIRST_DELAY_AI more unscaled seconds.
    /// </summary>
    public void PauseAI()
    {
        initTime = Time.unscaledTime;
    }

    /// <summary>
    /// Puppet brain tick: like UpdateAI but without the buff gates, and the loading check uses
    /// PageBattleTitle.obj directly.
    /// </summary>
    private void UpdatePuppet()
    {
        if (!World.enableUnitBrain) return;

        // While loading screens show or the startup delay runs, movement intent is cleared so the
        // unit stands still.
        if (PageLoading.obj != null || PageBattleTitle.obj != null || Time.unscaledTime < initTime + FIRST_DELAY_AI)
        {
            mustMoving = false;
            return;
        }

        // The tag check runs before the brain so a low-HP main unit swaps out before deciding
        // anything else.
        _check_tag();

        if (update_ai_state[(int)aiState] != null)
        {
            update_ai_state[(int)aiState]();
        }
    }

    /// <summary>
    /// AI brain tick installed as update_base for AI control; ToggleAuto swaps it with
    /// UpdateControl.
    /// </summary>
    private void UpdateAI()
    {
        if (!World.enableUnitBrain) return;

        if (PageLoading.obj != null || Info.CheckBattleTitle() || Time.unscaledTime < initTime + FIRST_DELAY_AI)
        {
            mustMoving = false;
            return;
        }

        _check_tag();

        // Buff slot 42 suspends the brain while in Normal, and slot 40 suspends it in any state.
        if (((float)buffVal[42] > 0f && state == State.Normal) || (float)buffVal[40] > 0f)
        {
            return;
        }

        if (update_ai_state[(int)aiState] != null)
        {
            update_ai_state[(int)aiState]();
        }
    }

    /// <summary>
    /// Peace brain for adventure maps: turn Angry once any opponent is near, otherwise walk
    /// waypoint to waypoint; it only runs from Normal state.
    /// </summary>
    private void AIStateAdventure()
    {
        if (state != State.Normal) return;

        if (tarNearest != null)
        {
            aiState = AIState.Angry;
            auto_moving = false;
            auto_moving_final = false;
            // Clears World's exit flag, which ExitZone sets on arrival, so that the flag is false
            // once combat begins.
            World.single.alreay_exit_zone = false;
            return;
        }

        if (World.single.m_eWorldType == World.Type.HeltantDef && friendly)
        {
            MoveToBasePos();
            return;
        }

        if (auto_moving == false)
        {
            // A unit without a zone stops walking once the last zone has been reached.
            if (zone == -1 && World.single.IsLastZoneArrived()) return;

            Vector2 posNext;
            // The arrival callback ExitZone sets the exit flag, which the next TryNextPoint call
            // receives.
            if (World.single.TryNextPoint(World.single.alreay_exit_zone, out posNext))
            {
                StartMoveToFinal(posNext, new FuncArrived(ExitZone));
            }
        }
    }

    private void ExitZone()
    {
        World.single.alreay_exit_zone = true;
    }

    /// <summary>
    /// Peace brain for standing units: a non-hero waits for an opponent, while a hero switches to
    /// Angry on every call; Angry sends it back to Peace when it finds no target.
    /// </summary>
    private void AIStateSentry()
    {
        if (tarNearest == null && !info.isHero)
        {
            if (World.single.m_eWorldType == World.Type.HeltantDef && friendly)
            {
                MoveToBasePos();
            }
            return;
        }

        if (control_by == ControlBy.Puppet)
        {
            aiState = AIState.Puppet;
        }
        else
        {
            aiState = AIState.Angry;
        }

        // Once in combat the animation keeps running off screen; StateNormal also calls
        // ProcessDown only in this culling mode.
        animation.cullingType = AnimationCullingType.AlwaysAnimate;

        // Each switch into combat randomizes non-hero skill cooldowns: a random value of 0.25 on
        // an 8-second cooldown counts it as started 2 seconds ago, so it is ready 6 seconds later.
        if (!info.isHero)
        {
            for (int i = 0; i < skill_info.Count; i++)
            {
                float rateRandom = UnityEngine.Random.Range(0f, 1f);
                cool_start[i] = Time.timeSinceLevelLoad - GetCooltime(i) * rateRandom;
            }
        }
    }

    /// <summary>
    /// Combat brain that branches on action state and only sets intents (mustAttack, mustMoving,
    /// target_angle, btnState), which the state delegates carry out. In Attack it chains combos and
    /// decides charge release; in Pain it may counter; in Def it releases, casts or evades; in
    /// Normal it picks an attack, holds range and steers.
    /// </summary>
    private void AIStateAngry()
    {
        if (state == State.Attack)
        {
            // Starting the first combo step counts as a normal attack for the cooldown.
            if (cat == AniCat.Atk0)
            {
                aiTimeLastNor = Time.timeSinceLevelLoad;
            }

            // During a free glide it keeps facing tarBest and keeps moving until within about 0.32
            // units of it (squared 0.1).
            if (IsFreeMove() && tarBest)
            {
                Vector2 posBest = tarBest.GetPos();
                AngleToTarget(posBest, false);
                mustMoving = (GetPos() - posBest).sqrMagnitude > 0.1f;
            }

            // Charge release happens on one of four triggers: the charge window ran out, a target
            // is attacking, no targets remain, or a random roll succeeds; god mode suppresses the
            // last three.
            if (IsCharging())
            {
                List<UnitBattle> listCharge = GetListTar();
                float elapsed = Time.timeSinceLevelLoad - timeStartEvt;
                if (elapsed >= timeEndCharge)
                {
                    EndCharge(elapsed);
                }
                else if (!IsGodMode())
                {
                    if ((tarBest && tarBest.state == State.Attack) || (tarNearest && tarNearest.state == State.Attack))
                    {
                        EndCharge(elapsed);
                    }
                    else if (listCharge.Count == 0)
                    {
                        EndCharge(elapsed);
                    }
                    else if (Mathf.Pow(0.75f, distBest - 2f - elapsed / timeEndCharge) * Time.deltaTime > UnityEngine.Random.Range(0f, 1f))
                    {
                        EndCharge(elapsed);
                    }
                }
                // Restarts both evasion cooldowns on every charging frame, so the AI cannot roll
                // or defend right out of a charge.
                cool_start_avoid = Time.timeSinceLevelLoad;
                cool_start_defence = Time.timeSinceLevelLoad;
            }
            else if (isMaintainAni && !stop_life_timer)
            {
                // A held non-charge animation ends and its life timer stops once no opponents
                // remain.
                if (GetListTar().Count == 0)
                {
                    isMaintainAni = false;
                    stop_life_timer = true;
                }
            }

            // Combo steps Atk0 to Atk0+5: first try evading, then continue the combo if any
            // opponent lies within 60 degrees of facing.
            if (cat >= AniCat.Atk0 && cat < AniCat.Atk0 + 6)
            {
                List<UnitBattle> listTar = GetListTar();
                if (_check_roll_or_defence(listTar, false))
                {
                    return;
                }

                Vector3 dirMy = base.transform.TransformDirection(Vector3.forward);
                dirMy.y = 0f;
                dirMy.Normalize();

                bool inSight = false;
                for (int i = 0; i < listTar.Count; i++)
                {
                    Vector3 posPick = listTar[i].CheckFakePos(this) ? listTar[i].fake_pos.localPosition : listTar[i].transform.localPosition;
                    Vector3 dirPick = posPick - base.transform.localPosition;
                    dirPick.y = 0f;
                    dirPick.Normalize();
                    if (Vector3.Angle(dirMy, dirPick) <= 60f)
                    {
                        inSight = true;
                        break;
                    }
                }

                if (listTar.Count > 0 && inSight)
                {
                    // Queues the next step (current step + 1); _set_ai_atk turns it into -1 if
                    // that clip does not exist, and _check_attack(false) fires it only once the
                    // combo window opens.
                    _set_ai_atk(cat - AniCat.Atk0 + 1);
                    mustAttack = aiAttack;
                    _check_attack(false);
                }
            }

            // Keeps the force-attack clock fresh so that Normal does not force an attack right
            // after this one.
            timeToSetAIAtk = Time.timeSinceLevelLoad;
            // Each second spent attacking pushes defence readiness 0.4 * rateSenior seconds later.
            cool_start_defence = (float)cool_start_defence + 0.4f * Time.deltaTime * rateSenior;
        }
        else if (state == State.Pain && cat == AniCat.Pain && (float)hp > 0f)
        {
            // While in pain, normal-attack, roll and defence timers move earlier by 0.4 *
            // rateSenior per second, so senior units recover ready to act.
            aiTimeLastNor -= 0.4f * Time.deltaTime * rateSenior;
            cool_start_avoid = (float)cool_start_avoid - 0.4f * Time.deltaTime * rateSenior;
            cool_start_defence = (float)cool_start_defence - 0.4f * Time.deltaTime * rateSenior;

            // Only structMove units pick an attack in Pain and fire it at once through a free
            // _check_attack.
            if (structMove)
            {
                _check_ai_atk();
                if (aiAttack >= 0)
                {
                    mustAttack = aiAttack;
                    _set_ai_atk(-1);
                    _check_attack(true);
                }
            }
        }
        else if (state == State.Def && (float)hp > 0f)
        {
            // Leaves Def unless both targets exist and are attacking and the random hold time has
            // not run out; the code below may therefore use either target.
            if (tarBest == null || tarBest.state != State.Attack
                || tarNearest == null || tarNearest.state != State.Attack
                || aiTimeLastDef + aiReleaseDef < Time.timeSinceLevelLoad)
            {
                ChangeState(State.Normal);
                return;
            }

            int idxSkill = -1;
            bool safeSkill = false;
            // Scans from the highest skill index down and keeps the first usable non-buff skill;
            // safeSkill marks one that grants tuff or god mode.
            for (int i = skill_info.Count - 1; i >= 0; i--)
            {
                if (CheckUseSkill(i, !info.isHero) == false) continue;
                if (skill_info[i].m_eType == JDict.SkillType.Buff) continue;

                idxSkill = i;
                safeSkill = skill_info[i].m_bTuff || skill_info[i].m_bGod;
                break;
            }

            // During the first half of the hold the AI only keeps defending, retrying evasion
            // after 4 seconds in Def.
            if (aiTimeLastDef + aiReleaseDef * 0.5f >= Time.timeSinceLevelLoad)
            {
                if (aiDefStartTime + 4f < Time.timeSinceLevelLoad)
                {
                    _check_roll_or_defence(GetListTar(), true);
                }
                return;
            }

            // In the second half a safe skill is always cast; otherwise a skill is cast only when
            // aiNorAttackOrRoll is below 0.25, and the fallback passes ignoreDefenceCheck, so it
            // can only roll.
            if (safeSkill || (idxSkill != -1 && aiNorAttackOrRoll < NOR_ATTACK_OR_ROLL_IN_DEF))
            {
                Vector2 posTar = (tarBest != null) ? tarBest.GetPos() : tarNearest.GetPos();
                AngleToTarget(posTar, false);
                speed_angle = 1f;
                _adjust_angle();
                // Skill index i becomes attack index first_spc + i, fired at once through a free
                // _check_attack.
                mustAttack = first_spc + idxSkill;
                _check_attack(true);
            }
            else
            {
                _check_roll_or_defence(GetListTar(), true);
            }
        }
        else if (state == State.Bloking)
        {
            // While blocking, the held button is dropped, and zeroing aiTimeLastNor makes the
            // normal attack ready when blocking ends.
            btnState = ButtonState.None;
            aiTimeLastNor = 0f;
        }
        else if (state == State.Normal || (time_to_combo > 0f && state == State.Attack))
        {
            _check_ai_atk();

            // Re-picks the chased target every MUST_MOVE_CHECK_TIME, preferring tarBest over
            // tarNearest.
            if (timeToMustMove + MUST_MOVE_CHECK_TIME < Time.timeSinceLevelLoad)
            {
                angryTarget = tarBest ? tarBest : tarNearest;
            }

            // With nothing to chase, the brain returns to Peace and stops moving.
            if (angryTarget == null)
            {
                aiState = AIState.Peace;
                mustMoving = false;
                return;
            }

            bool stepping = IsStepAni(AniCat.Max);
            // Aims at the target's fake position unless this unit ignores fake positions.
            Vector2 posTar = angryTarget.CheckFakePos(this)
                ? new Vector2(angryTarget.fake_pos.localPosition.x, angryTarget.fake_pos.localPosition.z)
                : angryTarget.GetPos();
            Vector2 vecTar = posTar - GetPos();
            float dist = vecTar.magnitude;
            float radiusTar = angryTarget.radiusHit;
            // Raid bosses larger than scale 1 reach further: scale 1.4 adds 1.5 * 0.4 = 0.6 units
            // to the target radius.
            if (World.grid.for_raid && isBoss)
            {
                radiusTar += DISTANCE_RANGE_NEAR * Mathf.Max(0f, scale - 1f);
            }

            // Distance band: with an attack pending it is [radius, radius + range]; otherwise
            // [radius + range, that + 3.5]. For a hero keeping away from a 0.5-radius target that
            // is 5.5 to 9 units.
            float distMin = isOutofRange ? radiusTar + aiAttackRange : radiusTar;
            // A hero keeping away from a god-mode target in mid-attack stays at least 20 units
            // beyond its radius.
            if (isOutofRange && info.isHero && angryTarget.IsGodMode() && angryTarget.IsAtkAni(AniCat.Max))
            {
                distMin = radiusTar + 20f;
            }
            float distMax = isOutofRange ? distMin + DISTANCE_RANGE_SHOOT : radiusTar + aiAttackRange;

            bool tooFar = dist > distMax;
            bool tooNear = dist < distMin;

            // mustMoving is fully re-decided only on the check interval; in between it can only
            // switch off inside the band, which keeps the unit from twitching at the band edge.
            if (timeToMustMove + MUST_MOVE_CHECK_TIME < Time.timeSinceLevelLoad)
            {
                mustMoving = tooFar || tooNear;
                timeToMustMove = Time.timeSinceLevelLoad;
            }
            else if (!tooFar && !tooNear)
            {
                mustMoving = false;
            }

            if (state != State.Normal)
            {
                mustMoving = false;
            }

            // How far outside the band the unit stands, used to choose sideways drift and hero
            // approach offsets.
            float distOut = 0f;
            if (tooFar)
            {
                distOut = dist - distMax;
            }
            else if (tooNear)
            {
                distOut = distMin - dist;
            }

            AngleToTarget(posTar, false);

            bool attackNow = false;
            // A pending attack fires once inside the band, or regardless after FORCE_ATTACK_SEC,
            // with an instant turn.
            if (aiAttack >= 0)
            {
                if ((!tooFar && !tooNear) || timeToSetAIAtk + FORCE_ATTACK_SEC < Time.timeSinceLevelLoad)
                {
                    mustAttack = aiAttack;
                    speed_angle = 1f;
                    _adjust_angle();
                    _set_ai_atk(-1);
                    attackNow = true;
                }
            }

            if (attackNow == false)
            {
                // Ranged non-heroes whose fear state is Stop hold position while keeping away.
                if (stateFear == FearState.Stop && isOutofRange && !info.isHero)
                {
                    mustMoving = false;
                }

                if (mustMoving)
                {
                    mustMoveBack = false;
                    float addAngle = 0f;
                    // While keeping away with no attack queued and more than 1 unit outside the
                    // band, the unit drifts 80 degrees to one side, reduced to 24 degrees when
                    // closer than 1.5 units.
                    if (stateFear != FearState.Stop && isOutofRange && (int)mustAttack == -1 && distOut > 1f)
                    {
                        addAngle = (stateFear == FearState.Right ? 80f : -80f) * (dist < DISTANCE_RANGE_NEAR ? 0.3f : 1f);
                    }

                    // Too close: with a back-step clip it faces the target and walks backward
                    // (_Move reverses StepBack), otherwise it turns away toward the mirrored
                    // point.
                    if (tooNear)
                    {
                        if (existBackStep)
                        {
                            AngleToTarget(posTar, addAngle * 0.6f);
                            mustMoveBack = true;
                        }
                        else
                        {
                            AngleToTarget(GetPos() - vecTar, addAngle);
                        }
                    }
                    else if (info.isHero && distOut > 1f)
                    {
                        AngleToTarget(posTar, GetApproachDir());
                    }
                }

                // Turns instantly when the movement intent and the step clip disagree or an attack
                // is pending; otherwise it turns slowly at 0.1.
                if (mustMoving != stepping || aiAttack >= 0)
                {
                    speed_angle = 1f;
                }
                else
                {
                    speed_angle = 0.1f;
                }
            }

            // Raid bosses and heroes look for a chance to roll or defend every frame in this
            // state.
            if ((isBoss && grid.for_raid) || info.isHero)
            {
                if (_check_roll_or_defence(GetListTar(), false))
                {
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Starts an AI defence: a hold of 0.4 to 2 seconds and a fresh skill-or-roll roll. It makes
    /// the normal attack and roll ready sooner by 20 percent of their cooldowns times rateSenior,
    /// and defence later by the same share; with rateSenior 1 and aiCoolNor 2.5, the next normal
    /// attack comes 0.5 seconds earlier.
    /// </summary>
    public void Defence()
    {
        aiTimeLastDef = Time.timeSinceLevelLoad;
        aiReleaseDef = UnityEngine.Random.Range(0.4f, 2f);
        aiNorAttackOrRoll = UnityEngine.Random.Range(0f, 1f);
        aiTimeLastNor -= aiCoolNor * 0.2f * rateSenior;
        cool_start_avoid = (float)cool_start_avoid - aiCoolAvoid * 0.2f * rateSenior;
        cool_start_defence = (float)cool_start_defence + aiCoolDefence * 0.2f * rateSenior;
    }

    /// <summary>
    /// Returns a cached offset of up to ±60 degrees times rateSenior, re-rolled every 1 to 2
    /// seconds, so junior heroes approach nearly head-on.
    /// </summary>
    private float GetApproachDir()
    {
        if (updateApproachDirTime + nextUpdateApproachDir < Time.timeSinceLevelLoad)
        {
            approachDir = UnityEngine.Random.Range(-60f, 60f) * rateSenior;
            updateApproachDirTime = Time.timeSinceLevelLoad;
            nextUpdateApproachDir = UnityEngine.Random.Range(1f, 2f);
        }
        return approachDir;
    }

    /// <summary>
    /// Puppet brain: after leaving any non-Normal state it waits MOVE_TO_BASE_TIME in Normal, then
    /// walks back to its base position.
    /// </summary>
    private void AIStatePuppet()
    {
        if (state != State.Normal)
        {
            changeStateTime = Time.timeSinceLevelLoad;
            AIMove = false;
            mustMoving = false;
            return;
        }

        if (!AIMove && Time.timeSinceLevelLoad - changeStateTime >= MOVE_TO_BASE_TIME)
        {
            AIMove = true;
        }

        if (!AIMove) return;

        MoveToBasePos();
    }

    /// <summary>
    /// Walks toward baseStartPos until within 0.1 units, then snaps rotation to baseStartRot once.
    /// </summary>
    private void MoveToBasePos()
    {
        Vector2 vecBase = baseStartPos - GetPos();
        mustMoving = vecBase.magnitude > 0.1f;
        if (mustMoving)
        {
            AngleToTarget(baseStartPos, false);
        }
        else if (base.transform.localEulerAngles != baseStartRot)
        {
            base.transform.localEulerAngles = baseStartRot;
        }
    }

    /// <summary>
    /// Opponent list for this unit; friendly units in the dungeon page use the zone-limited enemy
    /// list.
    /// </summary>
    private List<UnitBattle> GetListTar()
    {
        if (friendly)
        {
            return PagePlayDungeon.obj ? World.single.listEnemyZone : World.single.listEnemy;
        }
        return World.single.listFriendly;
    }

    /// <summary>
    /// Starts a roll or a defence if one is allowed and a threat is imminent, and returns true only
    /// when it changed state. A threat is an opponent whose tarBest is this unit, in Attack, within
    /// 3.5 units, and inside its hit window: past 0.1 seconds for heroes or 0.4 for others, and
    /// before 66 percent of its clip.
    /// </summary>
    private bool _check_roll_or_defence(List<UnitBattle> listTar, bool ignoreDefenceCheck = false)
    {
        if ((float)buffVal[42] > 0f || (float)buffVal[40] > 0f) return false;
        if (IsGodMode() || IsTuffMode(false)) return false;

        bool useRoll = true;
        // Defence is considered only for units with AI defence enabled, and never when the caller
        // passes ignoreDefenceCheck.
        bool useDef = isAIDefence && !ignoreDefenceCheck;

        // Roll cooldown check with the random rate: aiCoolAvoid 4 at rate 1.1 needs 4.4 seconds
        // since the last roll.
        if (!IsExistAni(AniCat.Roll) || (float)cool_start_avoid + aiCoolAvoid * aiCoolAvoidRate >= Time.timeSinceLevelLoad)
        {
            useRoll = false;
        }
        // CheckSkillEnergy always passes for non-heroes, so only heroes can run out of energy for
        // a roll.
        if (useRoll && !CheckSkillEnergy((float)Info.Statics.m_fSkillEnergyDodge, 0))
        {
            useRoll = false;
        }
        if (!IsExistAni(AniCat.Def) || (float)cool_start_defence + aiCoolDefence * aiCoolDefenceRate >= Time.timeSinceLevelLoad)
        {
            useDef = false;
        }
        if (useDef && !CheckSkillEnergy((float)Info.Statics.m_fSkillEnergyDefence, 0))
        {
            useDef = false;
        }

        if (!useRoll && !useDef) return false;

        bool threatened = false;
        foreach (UnitBattle unitAtk in listTar)
        {
            if (unitAtk.tarBest != this) continue;

            float aniPos = unitAtk.GetAniPos();
            float aniRate = aniPos / unitAtk.GetAniLength();
            bool inHitTime = aniPos > (unitAtk.info.isHero ? 0.1f : 0.4f) && aniRate < 0.66f;
            if (unitAtk.state == State.Attack && inHitTime && Vector2.Distance(unitAtk.GetPos(), GetPos()) < DISTANCE_RANGE_SHOOT)
            {
                threatened = true;
                break;
            }
        }

        if (!threatened) return false;

        // With both options open, a single random draw chooses between them.
        if (useRoll && useDef)
        {
            if (UnityEngine.Random.Range(0f, 1f) < ROLL_OR_DEF)
            {
                useRoll = false;
            }
            else
            {
                useDef = false;
            }
        }

        if (useRoll)
        {
            UseSkillEnergy((float)Info.Statics.m_fSkillEnergyDodge, 0);
            _set_ai_atk(-1);
            mustAttack = -1;
            // Cancels any queued AI attack so that it does not fire when the roll ends.
            RefreshAI();

            // Smart roll heads toward the first active opponent more than 7 units away, or toward
            // local point (16, 0, 16) if none. The angle is acos of the z component in degrees,
            // signed by x: direction (1, 0, 0) gives 90 and (-1, 0, 0) gives -90.
            if (info.m_jActionInfo.smart_roll)
            {
                Vector3 posEscape = new Vector3(16f, 0f, 16f);
                List<UnitBattle> listOppo = friendly ? World.single.listEnemy : World.single.listFriendly;
                foreach (UnitBattle unitPick in listOppo)
                {
                    if (!unitPick.gameObject.activeSelf) continue;
                    if (unitPick == this) continue;

                    float distPick = Vector3.Distance(unitPick.transform.localPosition, base.transform.localPosition);
                    if (distPick > 7f)
                    {
                        posEscape = unitPick.transform.localPosition;
                        break;
                    }
                }

                Vector3 dirEscape = posEscape - base.transform.localPosition;
                dirEscape.y = 0f;
                dirEscape.Normalize();
                float angleAsin = Mathf.Acos(dirEscape.z) * 57.29578f;
                target_angle = (dirEscape.x > 0f) ? angleAsin : -angleAsin;
            }
            else
            {
                target_angle = UnityEngine.Random.Range(-180f, 180f);
            }

            speed_angle = 1f;
            // Snaps facing before ChangeState(Roll) so that the roll travels in the chosen
            // direction.
            _adjust_angle();
            aiCoolAvoidRate = UnityEngine.Random.Range(MIN_COOL_RATE, MAX_COOL_RATE);
            ChangeState(State.Roll);
            return true;
        }

        if (useDef)
        {
            UseSkillEnergy((float)Info.Statics.m_fSkillEnergyDefence, 0);
            _set_ai_atk(-1);
            mustAttack = -1;
            aiCoolDefenceRate = UnityEngine.Random.Range(MIN_COOL_RATE, MAX_COOL_RATE);
            aiDefStartTime = Time.timeSinceLevelLoad;
            // StateDef lowers the held shield when btnState is not Def, so the AI holds the button
            // itself; AIStateAngry later releases it by changing back to Normal.
            btnState = ButtonState.Def;
            ChangeState(State.Def);
            Defence();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Automatic tag-out for the main unit of a side while in Normal state in the dungeon page.
    /// When the HP rate drops under a threshold, it asks World for a tag slot; if that slot is
    /// valid and energy allows, it pays, enters TagOut and starts the next unit's tag-in.
    /// </summary>
    private void _check_tag()
    {
        if (state != State.Normal) return;
        if (PagePlayDungeon.obj == null) return;
        if ((float)hp <= 0f) return;

        bool isMain = World.mainHero == this;
        bool versus = false;
        bool isEnemyMain = false;

        if (World.single.m_eWorldType == World.Type.Abyss
            || World.single.m_eWorldType == World.Type.TWR_Abyss
            || World.single.m_eWorldType == World.Type.PVP
            || World.single.m_eWorldType == World.Type.GuildWarPVP
            || World.single.m_eWorldType == World.Type.LenusAI)
        {
            versus = true;
            // In versus modes the enemy's main unit is enemies[0].
            isEnemyMain = World.single.enemies[0] == this;
        }

        // In raids, any unit listed in mainHeroEx counts as a main unit.
        if (World.single.CheckTypeRaid())
        {
            foreach (UnitBattle unitMain in World.mainHeroEx)
            {
                if (unitMain == this)
                {
                    isMain = true;
                    break;
                }
            }
        }

        // Buff slots 39 and 40 block tagging.
        bool enableTag = (isMain || isEnemyMain) && (float)buffVal[39] == 0f && (float)buffVal[40] == 0f;
        // Tagging is automatic for enemies, in raids, or when the AutoTag option is 1, but never
        // in HeltantDef.
        bool autoTag = (Info.optionInfo.Get(JOptionInfo.EOptionType.AutoTag) == 1 || !friendly || grid.for_raid)
            && World.single.m_eWorldType != World.Type.HeltantDef;

        if (autoTag && enableTag)
        {
            float hpStep = -1f;
            UnitBattle enemy = null;
            if (versus)
            {
                enemy = (this == World.mainHero) ? World.single.enemies[0] : World.mainHero;
            }

            // The HP rate may be adjusted against the versus enemy, then halved under buff slot 38
            // or 42: a real rate of 0.5 halves to 0.25, which selects step 0.35.
            float hpRate = GetCurHPRate(enemy, false);
            bool polymorph = (float)buffVal[38] > 0f || (float)buffVal[42] > 0f;
            if (polymorph)
            {
                hpRate *= 0.5f;
            }

            if (hpRate < HP_FOR_AI_TAG_STEP3)
            {
                hpStep = HP_FOR_AI_TAG_STEP3;
            }
            else if (hpRate < HP_FOR_AI_TAG_STEP2)
            {
                hpStep = HP_FOR_AI_TAG_STEP2;
            }
            else if (hpRate < HP_FOR_AI_TAG_STEP1)
            {
                hpStep = HP_FOR_AI_TAG_STEP1;
            }

            if (hpStep >= 0f)
            {
                // GetSafeTag returns the tag slot to use; only values above 0 lead to a tag, and
                // slot 1 sets tag_to_first.
                int tagIdx = World.single.GetSafeTag(this, hpStep, enemy);
                if (tagIdx > 0 && CheckSkillEnergy((float)Info.Statics.m_fSkillEnergyTag, tagIdx))
                {
                    UseSkillEnergy((float)Info.Statics.m_fSkillEnergyTag, tagIdx);
                    ChangeState(State.TagOut);
                    tag_to_first = tagIdx == 1;
                    World.single.NextTagIn(this);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Chooses the next AI attack into aiAttack. It clears the choice when a target is attacking in
    /// god mode, the unit is a sheep or under buff slot 38, or it is holding a defence. Otherwise,
    /// if nothing is pending, the highest usable skill wins; raid bosses draw from a weighted pool
    /// instead, and the normal attack is the fallback once its cooldown ends.
    /// </summary>
    private void _check_ai_atk()
    {
        if (tarBest && tarBest.IsGodMode() && tarBest.IsAtkAni(AniCat.Max))
        {
            _set_ai_atk(-1);
            return;
        }
        if (tarNearest && tarNearest.IsGodMode() && tarNearest.IsAtkAni(AniCat.Max))
        {
            _set_ai_atk(-1);
            return;
        }
        if ((float)buffVal[38] > 0f || sheep)
        {
            _set_ai_atk(-1);
            return;
        }
        if (state == State.Def && def_mode)
        {
            _set_ai_atk(-1);
            return;
        }
        // A leftover later combo step cannot start from Normal state, since only step 0 may open a
        // combo.
        if (state == State.Normal && aiAttack > 0 && aiAttack < first_spc)
        {
            _set_ai_atk(-1);
        }

        if (aiAttack > -1 || (int)mustAttack > -1) return;
        if (cool_start == null) return;

        usableSkillList.Clear();
        for (int i = cool_start.Length - 1; i >= 0; i--)
        {
            // Non-heroes pass ignoreSkillEnergy, so only heroes are limited by energy here.
            if (CheckUseSkill(i, !info.isHero) == false) continue;

            if (World.grid.for_raid && isBoss)
            {
                // Raid bosses add skill i to the pool i + 2 times, and the normal attack once:
                // with three skills and the normal attack ready, the weights are 2, 3, 4 and 1, so
                // skill 2 wins 40 percent of draws.
                for (int j = 0; j < i + 2; j++)
                {
                    usableSkillList.Add(first_spc + i);
                }
            }
            else
            {
                _set_ai_atk(first_spc + i);
                return;
            }
        }

        float rateCool = 1f;
        // Buff slot 44 or tuff mode cuts the normal cooldown to a third: 2.5 seconds becomes
        // 0.825.
        if ((float)buffVal[44] > 0f || IsTuffMode(false))
        {
            rateCool = 0.33f;
        }

        if (aiTimeLastNor + aiCoolNor * aiCoolNorRate * rateCool < Time.timeSinceLevelLoad)
        {
            if (World.grid.for_raid && isBoss)
            {
                if (IsExistAni(AniCat.Atk0))
                {
                    usableSkillList.Add(0);
                }
            }
            else
            {
                _set_ai_atk(0);
                aiCoolNorRate = UnityEngine.Random.Range(MIN_COOL_RATE, MAX_COOL_RATE);
                return;
            }
        }

        if (usableSkillList.Count > 0)
        {
            // The normal attack re-rolls its random cooldown rate only when it is the one drawn.
            int atk = usableSkillList[UnityEngine.Random.Range(0, usableSkillList.Count)];
            _set_ai_atk(atk);
            if (atk == 0)
            {
                aiCoolNorRate = UnityEngine.Random.Range(MIN_COOL_RATE, MAX_COOL_RATE);
            }
        }
    }

    /// <summary>
    /// Stores the AI attack choice and derives range and fear from it. -1 (or a normal step with no
    /// clip) means keep away at fear distance. A normal step uses the unit's basic range. A skill
    /// uses its event range unless the skill is nearest-attack, shoot-range or non-active, each of
    /// which sets its own range.
    /// </summary>
    private void _set_ai_atk(int atk)
    {
        if (atk > -1 && atk < first_spc && !IsExistAni(AniCat.Atk0 + atk))
        {
            atk = -1;
        }

        aiAttack = atk;

        // No attack pending: keep away at the hero or monster fear distance.
        if (atk == -1)
        {
            isOutofRange = true;
            aiAttackRange = info.isHero ? DISTANCE_FEAR_HERO : DISTANCE_FEAR_MONSTER;
        }

        // While keeping away, the fear state is re-rolled every 1 to 2 seconds. A senior hero that
        // rolls Stop re-rolls among Left and Right with chance rateSenior * 0.8, and in tutorials
        // Stop is forced two thirds of the time.
        if (isOutofRange && timeToRefreshStateFear + nextRefreshStateFear < Time.timeSinceLevelLoad)
        {
            stateFear = (FearState)UnityEngine.Random.Range(0, 3);
            if (info.isHero && stateFear == FearState.Stop && UnityEngine.Random.Range(0f, 1f) < rateSenior * 0.8f)
            {
                stateFear = (FearState)UnityEngine.Random.Range(0, 2);
            }
            if (World.single.isTutorial && UnityEngine.Random.Range(0f, 1f) < 0.66f)
            {
                stateFear = FearState.Stop;
            }
            timeToRefreshStateFear = Time.timeSinceLevelLoad;
            nextRefreshStateFear = UnityEngine.Random.Range(1f, 2f);
        }

        if (atk == -1) return;

        isOutofRange = false;

        // Basic range: nearest-attack units 0.8, shooters 3.5, all others 1.5.
        if (atk < first_spc)
        {
            if (info.m_bNearestAttack)
            {
                aiAttackRange = DISTANCE_RANGE_NEAREST;
            }
            else if (info.m_norRangeType == JDict.SkillRangeType.Shoot)
            {
                aiAttackRange = DISTANCE_RANGE_SHOOT;
            }
            else
            {
                aiAttackRange = DISTANCE_RANGE_NEAR;
            }
        }

        if (atk >= first_spc)
        {
            int idxSkill = atk - first_spc;
            if (skill_info[idxSkill].m_bNearestAttack)
            {
                aiAttackRange = DISTANCE_RANGE_NEAREST;
            }
            else
            {
                // Non-active skills such as buffs are cast from the keep-away band at 2.5 units,
                // standing still.
                isOutofRange = skill_info[idxSkill].m_eType != JDict.SkillType.Active;
                int idxEvt = (int)AniCat.Atk0 + atk;
                // aniEvt is indexed by animation category, and Atk0 + atk is the clip of this
                // attack; a missing event gives range 0, which falls back to 1.5.
                aiAttackRange = (aniEvt[idxEvt] != null) ? aniEvt[idxEvt].range : 0f;

                if (skill_info[idxSkill].m_eRangeType == JDict.SkillRangeType.Shoot)
                {
                    aiAttackRange = DISTANCE_RANGE_SHOOT;
                }
                else if (isOutofRange)
                {
                    aiAttackRange = DISTANCE_RANGE_BUFF;
                }
                else if (aiAttackRange == 0f)
                {
                    aiAttackRange = DISTANCE_RANGE_NEAR;
                }

                if (isOutofRange)
                {
                    stateFear = FearState.Stop;
                }
            }
            timeToSetAIAtk = Time.timeSinceLevelLoad;
        }
    }
    #endregion

    #region Input
    /// <summary>
    /// Reads and writes the held button in infoBtnState.
    /// </summary>
    public ButtonState btnState
    {
        get { return infoBtnState.state; }
        set { infoBtnState.state = value; }
    }

    public float btnStateElpased
    {
        get { return infoBtnState.elpased; }
    }

    /// <summary>
    /// Charging means the animation is still held and has charge power.
    /// </summary>
    public bool IsCharging()
    {
        return isMaintainAni && charge_max_power > 0f;
    }

    /// <summary>
    /// Refuses attack, skill, defence and roll buttons under buff slots 38, 42 or 40, and tag
    /// buttons under slots 39 or 40 or while tagging, in pain or dead.
    /// </summary>
    public bool CheckInputFromUI(int btn)
    {
        if (!World.enableUnitBrain) return false;

        ButtonState btnTo = (ButtonState)btn;
        if ((float)buffVal[38] > 0f || (float)buffVal[42] > 0f || (float)buffVal[40] > 0f)
        {
            if (btnTo == ButtonState.Atk || btnTo == ButtonState.SkillA || btnTo == ButtonState.SkillB
                || btnTo == ButtonState.SkillC || btnTo == ButtonState.Def || btnTo == ButtonState.Roll)
            {
                return false;
            }
        }

        if ((float)buffVal[39] > 0f || (float)buffVal[40] > 0f || IsAvoidUnableState())
        {
            if (btnTo == ButtonState.TagToA || btnTo == ButtonState.TagToB)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// In HeltantDef, tag buttons move the camera to slot 1 or 2 instead of tagging. Any accepted
    /// press while on AI switches the unit to manual control.
    /// </summary>
    public void InputFromUI(int btn)
    {
        if (World.single && World.single.isHeltantDefTagBtn(btn))
        {
            World.single.ChangeHeltantDefCamTarget(this, btn == (int)ButtonState.TagToA ? 1 : 2);
        }
        else
        {
            if (!CheckInputFromUI(btn)) return;

            btnState = (ButtonState)btn;
            if (control_by == ControlBy.AI)
            {
                moving_after_auto = false;
                ToggleAuto();
            }
        }
    }

    /// <summary>
    /// Clears the button only when the released one is the one held, so that letting go of an older
    /// button does not cancel a newer press.
    /// </summary>
    public void ReleaseFromUI(int btn)
    {
        if ((int)btnState == btn)
        {
            btnState = ButtonState.None;
        }
    }

    /// <summary>
    /// Pad input: a release is ignored under AI, while movement switches AI units to manual and
    /// sets moving_after_auto so that auto returns after a pause.
    /// </summary>
    public void InputFromPad(bool moving, float angle = 0)
    {
        if (control_by == ControlBy.AI && !moving) return;

        mustMoving = moving;
        if (moving)
        {
            if (Info.isHighPingPVP)
            {
                PageMgr.AddSystemMessage("UI2248", string.Empty, string.Empty, string.Empty);
                return;
            }

            anglePad = angle;
            moving_after_auto = true;
            if (control_by == ControlBy.AI)
            {
                ToggleAuto();
            }
        }
    }

    private bool IsAvoidUnableState()
    {
        return state == State.TagIn || state == State.TagOut || state == State.Pain || state == State.Die;
    }

    /// <summary>
    /// Copies the pad angle into target_angle while moving. Raid friendlies convert it relative to
    /// the camera, then amplify it by 1.15 and clamp it to ±180; heroes turn instantly.
    /// </summary>
    public void AdjustPadToAngle()
    {
        if (mustMoving)
        {
            if (info.isHero)
            {
                speed_angle = 1f;
            }

            if (grid.for_raid && friendly)
            {
                target_angle = Mathf.Clamp(World.ConvertRaidAngle(base.transform, anglePad) * 1.15f, -180f, 180f);
            }
            else
            {
                target_angle = anglePad;
            }
        }
    }

    /// <summary>
    /// Manual control tick: applies the pad angle, ends charges, then handles the held button. Only
    /// Atk is read outside Normal state unless a combo window is open.
    /// </summary>
    public void ProcessInput()
    {
        AdjustPadToAngle();
        CheckEndCharge();

        bool changed = btnProcessed != btnState;
        btnProcessed = btnState;

        if (btnState != ButtonState.Atk && state != State.Normal && time_to_combo == 0f)
        {
            return;
        }

        switch (btnState)
        {
            case ButtonState.Atk:
                if (state == State.Pain || state == State.Die) return;

                // Inside a combo window, the next step is queued while the current step is below
                // max_atk - 1: with max_atk 4, Atk2 queues step 3 and Atk3 queues nothing.
                if (time_to_combo > 0f && cat >= AniCat.Atk0 && (int)cat < (int)AniCat.Atk0 + info.m_jActionInfo.max_atk - 1)
                {
                    mustAttack = cat - AniCat.Atk0 + 1;
                }
                else if (state == State.Normal || time_to_combo > 0f)
                {
                    // Otherwise step 0 starts, unless the current clip is already within the
                    // normal attack range.
                    if (cat < AniCat.Atk0 || cat > AniCat.Atk0 + 6)
                    {
                        mustAttack = 0;
                    }
                }
                break;
            case ButtonState.Roll:
                if (IsAvoidUnableState()) return;
                // Holding Roll during a roll does nothing more.
                if (cat == AniCat.Roll) break;
                // Manual roll uses the fixed 1-second AVOID_COOLTIME.
                if ((float)cool_start_avoid + (float)AVOID_COOLTIME >= Time.timeSinceLevelLoad) return;
                if (!CheckSkillEnergy((float)Info.Statics.m_fSkillEnergyDodge, 0)) return;

                UseSkillEnergy((float)Info.Statics.m_fSkillEnergyDodge, 0);
                ChangeState(State.Roll);
                break;
            case ButtonState.Def:
                if (IsAvoidUnableState() || sheep) break;
                if (cat == AniCat.Def) break;
                if ((float)cool_start_defence + (float)DEFENCE_COOLTIME >= Time.timeSinceLevelLoad) return;
                if (!CheckSkillEnergy((float)Info.Statics.m_fSkillEnergyStartDefence, 0)) return;

                UseSkillEnergy((float)Info.Statics.m_fSkillEnergyStartDefence, 0);
                ChangeState(State.Def);
                break;
            case ButtonState.TagToA:
            case ButtonState.TagToB:
                {
                    tag_to_first = btnState == ButtonState.TagToA;
                    btnState = ButtonState.None;
                    if (!changed)
                    {
                        btnProcessed = ButtonState.None;
                        return;
                    }
                    if (IsAvoidUnableState() || sheep) return;
                    if (!World.single.EnableTag(this)) return;
                    if (!CheckSkillEnergy((float)Info.Statics.m_fSkillEnergyTag, tag_to_first ? 1 : 2)) return;

                    UnitBattle unitTagIn = World.single.GetUnitTagIn(this);
                    // A unit that entered by summon cannot be tagged in by hand.
                    if (unitTagIn == null || unitTagIn.summoned) return;

                    UseSkillEnergy((float)Info.Statics.m_fSkillEnergyTag, tag_to_first ? 1 : 2);
                    ChangeState(State.TagOut);
                    World.single.NextTagIn(this);
                }
                break;
            case ButtonState.SkillA:
            case ButtonState.SkillB:
            case ButtonState.SkillC:
                // SkillA to SkillC map to skill indices 0 to 2.
                ReserveSkill(btnState - ButtonState.SkillA);
                break;
        }
    }

    /// <summary>
    /// Queues skill index as attack first_spc + index once cooldown, learning and energy all allow
    /// it.
    /// </summary>
    private void ReserveSkill(int index)
    {
        if (!CheckUseSkill(index, false)) return;

        mustAttack = first_spc + index;
    }

    /// <summary>
    /// Manual-control tick; summoned units ignore input.
    /// </summary>
    private void UpdateControl()
    {
        if (summoned) return;

        if (Watcher.IsEnableProcess())
        {
            ProcessInput();
        }
    }

    /// <summary>
    /// Swaps between manual and AI control by replacing update_base; leaving AI also stops
    /// auto-walking and drops the pending AI attack. Other control modes are left unchanged.
    /// </summary>
    public void ToggleAuto()
    {
        JLog.WHITE("Toggle Auto!!!");
        if (control_by == ControlBy.User)
        {
            control_by = ControlBy.AI;
            update_base = new OnState(UpdateAI);
        }
        else if (control_by == ControlBy.AI)
        {
            control_by = ControlBy.User;
            update_base = new OnState(UpdateControl);
            auto_moving = false;
            auto_moving_final = false;
            RefreshAI();
        }
    }
    #endregion

    /// <summary>
    /// Sets the maximum from account level and starts at half of it; _AdjustBuff calls this, so
    /// every buff rebuild resets energy to half.
    /// </summary>
    private void InitSkillEnergy()
    {
        byte accountLv = (byte)Info.accountLv;

        maxSkillEnergy = (float)Info.Account.GetMaxSkillEnergy(accountLv);
        curSkillEnergy = (float)maxSkillEnergy * 0.5f;

        RefreshSkillButton();
    }

    /// <summary>
    /// Extra energy cost of a tag: this unit's tag-out cost plus the tag-in cost of the unit in
    /// slot tagIdx of its group; it is 0 for slot 0 and in HeltantDef.
    /// </summary>
    public float GetAdditionalTagEnergy(int tagIdx)
    {
        if (tagIdx <= 0) return 0f;

        float eval = (float)info.m_fTagoutSkillEnergy;
        if (World.single != null)
        {
            if (World.single.m_eWorldType == World.Type.HeltantDef) return 0;

            UnitBattle[] tagCharacters = World.single.GetUnitGroup(this);
            if (tagCharacters != null && tagIdx < tagCharacters.Length)
            {
                eval += (float)tagCharacters[tagIdx].info.m_fTaginSkillEnergy;
            }
        }

        return eval;
    }

    /// <summary>
    /// Non-heroes always pass; heroes need current energy of at least the cost plus any tag extra.
    /// </summary>
    public bool CheckSkillEnergy(float use, int tagIdx = 0)
    {
        if (info.isHero == false) return true;

        use += GetAdditionalTagEnergy(tagIdx);

        return (float)curSkillEnergy >= use;
    }

    /// <summary>
    /// In the tutorial, friendly gains are doubled and losses halved; the result is kept between 0
    /// and the maximum.
    /// </summary>
    public void AddSkillEnergy(float add)
    {
        if (World.single.isTutorial && friendly)
        {
            add *= (add > 0) ? 2f : 0.5f;
        }

        if (add > 0f)
        {
            curSkillEnergy = Mathf.Min((float)curSkillEnergy + add, (float)maxSkillEnergy);
        }
        else
        {
            curSkillEnergy = Mathf.Max((float)curSkillEnergy + add, 0f);
        }

        RefreshSkillButton();
    }

    /// <summary>
    /// Sets energy directly with no clamp to the maximum.
    /// </summary>
    public void SetSkillEnergy(byte set)
    {
        curSkillEnergy = (float)set;
        RefreshSkillButton();
    }

    /// <summary>
    /// A cost of 0 or less spends nothing, not even a tag extra; energy never drops below 0.
    /// </summary>
    public void UseSkillEnergy(float use, int tagIdx = 0)
    {
        if (use <= 0f) return;

        use += GetAdditionalTagEnergy(tagIdx);

        curSkillEnergy = Mathf.Max((float)curSkillEnergy - use, 0);

        RefreshSkillButton();
    }

    /// <summary>
    /// Updates portrait energy for party slots from 1 upward, so slot 0 is never refreshed here.
    /// </summary>
    private void _RefreshPortraitSkillEnergy()
    {
        if (PagePlayDungeon.obj == null) return;

        for (int i = 1; i < World.single.heroes.Length; i++)
        {
            if (World.single.heroes[i] == this)
            {
                PagePlayDungeon.obj.RefreshSkillEnergy(i, GetCurSkillEnergyRate());
            }
        }
    }

    /// <summary>
    /// Only the main hero drives the skill button; in HeltantDef other heroes refresh their
    /// portraits instead.
    /// </summary>
    public void RefreshSkillButton()
    {
        if (World.mainHero != this)
        {
            if (World.single.m_eWorldType == World.Type.HeltantDef)
                _RefreshPortraitSkillEnergy();
            return;
        }

        if (PagePlayDungeon.obj)
        {
            PagePlayDungeon.obj.RefreshSkillButton((float)curSkillEnergy, (float)maxSkillEnergy);
        }
    }

    /// <summary>
    /// Copies the energy pool from another unit so that energy carries over between units.
    /// </summary>
    public void ContinueSkillEnergy(UnitBattle prevUnit)
    {
        curSkillEnergy = prevUnit.curSkillEnergy;
        maxSkillEnergy = prevUnit.maxSkillEnergy;
    }

    #region calculate player's ability.
    #region circulated calculating.
    /// <summary>
    /// Both level-based ratios use the higher experience of attacker and target as the reference
    /// level.
    /// </summary>
    public float GetCriticalRatio(UnitBattle target)
    {
        int unitExpRef = Mathf.Max((int)unitInfo.m_nUnitExp, (int)target.unitInfo.m_nUnitExp);

        return Info.Unit.GetMagicEffRatio(unitExpRef, (float)critical_point);
    }

    /// <summary>
    /// Dodge chance comes from the target's dodge points minus this unit's hit points, never below
    /// 0.
    /// </summary>
    public float GetDodgeRatio(UnitBattle target)
    {
        int unitExpRef = Mathf.Max((int)unitInfo.m_nUnitExp, (int)target.unitInfo.m_nUnitExp);
        float value = Mathf.Max(0f, (float)target.dodge_point - (float)hit_point);

        return Info.Unit.GetMagicEffRatio(unitExpRef, value);
    }

    /// <summary>
    /// Resistance is the specific immunity plus general abnormal resistance; control effects use at
    /// least the ImmuneControl value, and only attack points above resistance count.
    /// </summary>
    public float GetAbStateRatio(UnitBattle target, AbStateInfo abStateAtk)
    {
        int unitExpRef = Mathf.Max((int)unitInfo.m_nUnitExp, (int)target.unitInfo.m_nUnitExp);

        float atkForcePoint = abStateAtk.m_effPoint;
        float defForcePoint = (float)target.buffVal[(int)abStateAtk.m_immuneType]
            + (float)target.buffVal[(int)MagicEffectEltType.RegistAbnormal];
        if (AbStateInfo.IsAbnormalControls(abStateAtk.m_type))
        {
            defForcePoint = Mathf.Max(defForcePoint, (float)target.buffVal[(int)MagicEffectEltType.ImmuneControl]);
        }
        float value = Mathf.Max(0f, atkForcePoint - defForcePoint);

        return Info.Unit.GetMagicEffRatio(unitExpRef, value);
    }
    #endregion

    /// <summary>
    /// Only the two skill-energy types are valid; others log and return 0. The ratio is scaled by
    /// 100, so 0.2 becomes 20.
    /// </summary>
    public float GetSkEnergyEffVal(MagicEffectEltType eType)
    {
        if (eType != MagicEffectEltType.SkEnergyReco
            && eType != MagicEffectEltType.SkEnergyChange)
        {
            Debug.Log("<color=#ff0000>Invalid type " + eType.ToString());
            return 0;
        }

        int unitExpRef = (int)unitInfo.m_nUnitExp;
        return Info.Unit.GetMagicEffRatio(unitExpRef, (float)buffVal[(int)eType]) * 100f;
    }

    /// <summary>
    /// Piercing needs an immune ratio under 1 and a piercing unit; ignorePierce turns it off for
    /// friendly attackers only.
    /// </summary>
    public bool IsPierceAtk(float immune_ratio, bool ignorePierce)
    {
        if (immune_ratio >= 1f) return false; 
        if (info.m_bPierceUnit == false) return false;
        if (ignorePierce && friendly) return false;

        return true;
    }

    /// <summary>
    /// 0 면역없음	   피해량 100% <-- type.	피해량 0% 95% 90% 85% 80% 75% 70% 65% 60% 55% 50% 45% 40% 35% 30% 25% 20% 15% 10% 5%
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    public float GetImmuneRatio(SkillAttrType type, UnitBattle target)
    {
        if(type != SkillAttrType.Magic && type != SkillAttrType.Physic) return 1f;

        int unitExpRef = Mathf.Max((int)unitInfo.m_nUnitExp, (int)target.unitInfo.m_nUnitExp);

        float eval = 0f;
        if (type == SkillAttrType.Magic)
        {
            eval = Mathf.Max((float)target.buffVal[(int)MagicEffectEltType.ImmuneMagicDmg],
                            (float)target.buffVal[(int)MagicEffectEltType.ImmuneAllDmg]);
        }
        else
        {
            eval = Mathf.Max((float)target.buffVal[(int)MagicEffectEltType.ImmunePhysicDmg],
                            (float)target.buffVal[(int)MagicEffectEltType.ImmuneAllDmg]);
        }
        // Non-female attackers also face ImmuneNoWomanDmg; in labyrinth battles only friendly ones
        // do.
        bool immunePhysic = !info.m_bWoman;
        if (World.single != null && World.single.isLbyBattle)
        {
            immunePhysic = friendly && !info.m_bWoman;
        }
        eval = Mathf.Max(eval, (immunePhysic ? (float)target.buffVal[(int)MagicEffectEltType.ImmuneNoWomanDmg] : 0f));

        if (World.single == null || World.single.isLbyBattle == false)
        {
            if (target.info.isHero == false)
            {
                eval *= Mathf.Min(1f, Info.Unit.GetUnitLv((int)target.unitInfo.m_nUnitExp) / 70f);            
            }
        }

        return 1f - Mathf.Min(1f, Info.Unit.GetMagicEffRatio(unitExpRef, eval));
    }

    public float GetDefPow(SkillAttrType type)
    {
        if (type == SkillAttrType.Physic) return (float)defence_physic;
        else if (type == SkillAttrType.Magic) return (float)defence_magic;
        else return Mathf.Max((float)defence_physic, (float)defence_magic);
    }
    #endregion

    /// <summary>
    /// Applies buff HP and energy changes once per second. The first tick comes 0.5 seconds after a
    /// change appears, because the timer starts half a second back. Repeat keeps the phase: an
    /// elapsed time of 1.3 leaves the next tick 0.7 seconds away.
    /// </summary>
    public void ChangeHpSpByBuff()
    {
        if ((float)hp <= 0f) return;

        float hp_eval = (float)buffVal[(int)JDict.MagicEffectEltType.HpChange];
        float sp_eval = GetSkEnergyEffVal(JDict.MagicEffectEltType.SkEnergyChange);

        if (World.single.isTutorial && friendly)
        {
            hp_eval = 0f;
        }

        // With nothing to apply, the timer resets so that the next buff starts a fresh half-second
        // delay.
        if (hp_eval == 0f && sp_eval == 0f)
        {
            _time_change_hp_sp_tick = -1f;
            return;
        }

        if (_time_change_hp_sp_tick == -1f)
        {
            _time_change_hp_sp_tick = Time.timeSinceLevelLoad - 0.5f;
        }

        float tick_elapsed = Time.timeSinceLevelLoad - _time_change_hp_sp_tick;
        if (tick_elapsed < 1f) return;

        _time_change_hp_sp_tick = Time.timeSinceLevelLoad - Mathf.Repeat(tick_elapsed, 1f);

        #region hp 변화
        if(hp_eval != 0f) 
        {
            if (hp_eval > 0f) {
                // Healing from buffs is scaled by the world's extra HP ratio.
                hp_eval *= World.single.GetAdditionalHPRatio(true);
            }

            // byBuff makes the clamp floor 1 HP, so buff damage cannot kill a living unit.
            ChangeHP(hp_eval, true);

            if (friendly && hp_eval < 0f) {
                // Friendly damage is reported to World as a share of maximum HP.
                World.single.AddDamageRate(-hp_eval / (float)hpMax);
            }

            if (PagePlay.obj && base.gameObject.activeSelf)
            {
                Vector3 disp_pos = base.transform.localPosition;
                disp_pos.y += height * 0.5f;
                PagePlay.obj.AddDamage(disp_pos, (int)hp_eval, friendly, false, false, false, false);
            }
        }
        #endregion
        #region sp 변화
        if(sp_eval != 0f){
            AddSkillEnergy(sp_eval);
        }
        #endregion
    }

    /// <summary>
    /// Absolute end time of god mode; the setter keeps the later value, so a shorter grant never
    /// cuts a longer one.
    /// </summary>
    public float timeToGod
    {
        get { return (float)_timeToGod; }
        set
        {
            _timeToGod = Mathf.Max((float)_timeToGod, value);
        }
    }

    #region ACTION state.

    /// <summary>
    /// Fills the per-state delegate table that Update calls; states without an entry do nothing
    /// there.
    /// </summary>
    private void _init_state()
    {
        update_state[(int)State.Normal] = new OnState(StateNormal);
        update_state[(int)State.Attack] = new OnState(StateAttack);
        update_state[(int)State.Blitz] = new OnState(StateBlitz);
        update_state[(int)State.Roll] = new OnState(StateRoll);
        update_state[(int)State.Def] = new OnState(StateDef);
        update_state[(int)State.Bloking] = new OnState(StateBloking);
        update_state[(int)State.TagIn] = new OnState(StateTagIn);
        update_state[(int)State.TagOut] = new OnState(StateTagOut);
        update_state[(int)State.Pain] = new OnState(StatePain);
        update_state[(int)State.Die] = new OnState(StateDie);
        update_state[(int)State.LbyEncount] = new OnState(StateLbyEncount);
    }
    #region Normal
    /// <summary>
    /// Starts walking straight to posTar from the current position; func runs on arrival.
    /// </summary>
    public void StartMoveTo(Vector2 posTar, FuncArrived func = null)
    {
        auto_moving = true;
        arrive_distance = 0f;
        posMoveFrom = GetPos();
        posMoveTo = posTar;
        funcArrived = func;

        ChangeState(State.Normal);
    }

    /// <summary>
    /// Starts a multi-leg walk: the grid supplies the next point toward posTar, and
    /// UpdateAutoMoving keeps asking for points until posMoveToFinal is reached.
    /// </summary>
    public void StartMoveToFinal(Vector2 posTar, FuncArrived func = null)
    {
        auto_moving = true;
        auto_moving_final = true;
        arrive_distance = 0f;
        posMoveFrom = GetPos();
        posMoveToFinal = posTar;
        funcArrived = func;

        posMoveTo = grid.GetPointToFinal(posMoveFrom, posMoveToFinal, radiusRoad);
        ChangeState(State.Normal);
    }

    /// <summary>
    /// Sets the arrival radius for the current walk; 0 switches back to the pass-the-point test.
    /// </summary>
    public void MovingDistantCheck(float dist)
    {
        arrive_distance = dist;
    }
    #endregion
    /// <summary>
    /// Sets the state and runs its entry effects; asking for the current state does nothing,
    /// including no effects.
    /// </summary>
    public void ChangeState(State stateTo)
    {
        if (state == stateTo) return;

        // Leaving Normal cancels any auto-walk.
        bool stopAuto = state == State.Normal && !(stateTo == State.Normal);

        state = stateTo;

        if (stopAuto)
        {
            #region Cancel automation.
            auto_moving = false;
            auto_moving_final = false;
            #endregion
        }

        switch (state)
        {
            #region Normal
            // Normal clears god, tuff and defence modes and life effects.
            case State.Normal:
                tuff_mode = false;
                god_mode = false;
                def_mode = false;
                speed_angle = 1f;
                PlayAnimation(AniCat.Nor);
                listLifeEff.Clear();
                break;
            #endregion
            #region Pain
            case State.Pain:
                // Pain sounds are spaced at least 0.4 unscaled seconds apart; sheep use their own
                // sound set.
                if (timeToPainSound + MUST_MOVE_CHECK_TIME < Time.unscaledTime)
                {
                    timeToPainSound = Time.unscaledTime;

                    if (string.IsNullOrEmpty(info.m_strBodyType) == false)
                    {
                        string eval = ((sheep != null) ? "sheep" : info.m_strBodyType) + "_ah";
                        if (SoundContainer.single.Exist(eval))
                        {
                            SoundContainer.single.Play(eval, 1.3f, false);
                        }
                    }
                }

                break;
            #endregion
            #region Die
            // Death entry: drop rewards, switch to the dissolve shader, effects and sounds, raid
            // death handling for the main group, then World's finish and AI cooldown checks.
            case State.Die:
                #region Drop gold.

                if (FlyManager.single) {
                    if (put_gold_piece > 0) {
                        FlyManager.single.AddGold(base.transform.localPosition, put_gold, put_gold_piece);
                    }
                    if (put_item) {
                        FlyManager.single.AddItem(base.transform.localPosition, base.transform.localEulerAngles);
                    }
                }
                #endregion

                #region Dissolve.
                #region Shader replacement setting
                #region Change material from all material of sub object.
                _change_shader(Info.dicReplacerDissolve);
                #endregion
                #endregion

                #region Set color and tex.
                _set_shader_col("_DissolveEmissionColor", new Color(1f, 0.65f, 0.15f));
                _set_shader_float("_DissolvePower", 0.65f);
                _set_shader_tex("_DissolveTex", World.single.tex_dissolve);
                _set_tex_offset("_DissolveTex", new Vector2(UnityEngine.Random.Range(1f, 10f), UnityEngine.Random.Range(1f, 10f)));
                #endregion

                #region Do not use twinkle.
                enableTwinkle = false;
                #endregion
                #endregion
                EffectSys.EffManager.single.Add("deathfire", base.transform);
                if (string.IsNullOrEmpty(info.m_strBodyType) == false)
                {
                    SoundContainer.single.Play(((sheep != null) ? "sheep" : info.m_strBodyType) + "_die");
                }

                if (World.single && friendly && World.single.IsDieAllTeam(friendly) && MusicContainer.single.isFading == false)
                {
                    MusicContainer.single.Play("Lose", false);
                }

                SoundContainer.single.PlayDelayed("flame", 0.5f);

                // A raid main-group death asks for resurrection or starts the saturation effect,
                // skipped when time is over the limit or the unit was summoned.
                if (grid.for_raid && IsMainGroup()) {
                    Debug.Log("IsMainGroup(): " + IsMainGroup().ToString() + "\nPagePlay.obj.overLimitTime " + PagePlay.obj.overLimitTime.ToString());
                    if (PagePlay.obj && PagePlay.obj.overLimitTime) {
                        Debug.Log("Do not send BossRaidDie_NOT beacuse of overlimittime");
                    } else if (!summoned) {
                        #region 메시지 박스가 떠 있으면 종료합니다.
                        if (PageMsgBox.obj) {
                            PageMgr.RemoveTop(PageMsgBox.obj);
                        }
                        #endregion

                        if (World.single) {
                            switch (World.single.m_eWorldType) {
                                case World.Type.Raid:
                                    if (FenviDex.JBossClient.Obj != null) {
                                        FenviDex.JBossClient.Obj.BossRaidDie_NOT();
                                    }

                                    PageMgr.Add("PopupRessurection");
                                    if (World.single.is_auto_raid_revial) {
                                        World.single.StartRaidAutoRevial();
                                    }
                                    break;
                                case World.Type.GuildRaid:
                                case World.Type.WorldRaid:
                                    if (World.single.saturation) {
                                        World.single.saturation.StartSaturation(6.0f * 1000.0f, true, 1.0f);
                                    }

                                    if (PagePlayAtk.obj) {
                                        PagePlayAtk.obj.SetEnableControlUI(false);
                                    }
                                    break;
                            }
                        }
                    }
                }
                if (World.single) {
                    if (World.single.m_eWorldType == World.Type.LettiArena) {
                        World.single.LettiArenaNextUnitTagIn(this);
                    }

                    // Fewer living units changes team-mode AI cooldowns, so World refreshes them;
                    // Letti arena refreshes both sides.
                    World.single.CheckFinishByDie(friendly);
                    World.single.RefreshAICooltime(friendly);
                    if (World.single.m_eWorldType == World.Type.LettiArena) {
                        World.single.RefreshAICooltime(!friendly);
                    }
                }

                summoned = false;
                break;
            #endregion
            #region Blitz
            case State.Blitz:
                PlayAnimation(AniCat.Blitz);
                tuff_mode = true;
                break;
            #endregion
            #region TagIn
            // Tag-in entry: god mode for the clip, this side's tag-in debuffs on itself and the
            // other side's tag-in buffs on the opposing head unit; summoned units get none of
            // these.
            case State.TagIn:
                if (summoned == false)
                {
                    ResetAngle(0f);
                }

                time_to_combo = 0f;
                god_mode = true;
                PlayAnimation(AniCat.Tagin);

                if (World.single && !summoned) {
                    List<UtilSys.JShort> list = World.single.tagin_debuff[friendly];
                    foreach (UtilSys.JShort buff_id in list) {
                        // A unit whose resource name contains the listed string skips any debuff
                        // equal to its own special effect 0.
                        if (info.m_strResource.ToLower().Contains("tyburn") && (UtilSys.JShort)info.GetSpecialEff(0) == buff_id) continue;
                        World.single.AddBuff((short)buff_id, this, 1, 1, true, false, 0);
                    }

                    #region Send on enemy debuff.
                    UnitBattle unit_enemy_head = null;

                    if (friendly && World.single.listEnemy.Count > 0) {
                        unit_enemy_head = World.single.listEnemy[0];
                    } else if (friendly == false && World.single.listFriendly.Count > 0) {
                        unit_enemy_head = World.single.listFriendly[0];
                    }

                    if (unit_enemy_head != null) {
                        List<UtilSys.JShort> list_enemy = World.single.tagin_buff[!friendly];
                        foreach (UtilSys.JShort buff_id_enemy in list_enemy) {
                            World.single.AddBuff((short)buff_id_enemy, unit_enemy_head, 1, 1, true, false, 0);
                        }
                    }
                    #endregion
                }

                #region Start tag effect.
                if (World.mainHero == this && PagePlayDungeon.obj)
                {
                    PagePlayDungeon.obj.AddTagEffect();
                }
                #endregion
                break;
            #endregion
            #region TagOut
            // Tag-out entry: restores shaders and faces the camera's raid angle (plus 45 degrees
            // for summoned units), except for one named resource that is not summoned.
            case State.TagOut:
                #region shader 복원
                _recover_shader();
                #endregion

                if (World.cam) {
                    if (resUnit.ToLower() != "richmond" || summoned)
                    {
                        ResetAngle(World.cam.angRaid + (summoned ? 45f : 0f));
                    }
                }

                god_mode = true;
                PlayAnimation(AniCat.Tagout);
                break;
            #endregion
            #region Roll
            case State.Roll:
                // Rolling out of a normal attack starts the roll-in-hit penalty, which blocks
                // normal attacks for 0.7 seconds after that time.
                penalty_roll_in_hit = (IsNorAtkAni(AniCat.Max)) ? (float)last_nor_hit_time + (float)add_to_penalty_def : 0f;

                PlayAnimation(AniCat.Roll);
                def_mode = false;
                god_mode = true;
                speed_angle = 1f;
                _adjust_angle();
                cool_start_avoid = Time.timeSinceLevelLoad;

                mustAttack = -1;
                break;
            #endregion
            #region Def
            case State.Def:
                #region Check penalty time when defencing after attack.
                // Defending out of a normal attack blocks normal attacks for
                // PENALTY_TIME_DEF_IN_ATK after now.
                penalty_def_in_atk = (IsNorAtkAni(AniCat.Max)) ? Time.timeSinceLevelLoad + (float)add_to_penalty_def : 0f;

                #endregion

                PlayAnimation(AniCat.Def);
                def_mode = true;
                god_mode = false;
                speed_angle = 1f;
                _adjust_angle();
                cool_start_defence = Time.timeSinceLevelLoad;

                mustAttack = -1;
                break;
            #endregion
            #region Attack
            case State.Attack:
                // Attack only drops defence; _check_attack sets god and tuff before calling this.
                def_mode = false;
                break;
                #endregion
        }
    }
    #region Normal
    /// <summary>
    /// Normal state. Non-host clients only animate movement. The host first fires any pending
    /// attack, then follows auto-walk, turns, and switches between idle and step clips.
    /// </summary>
    private void StateNormal()
    {
        if (!Watcher.isHost)
        {
            #region No host
            #region Footman
            if (IsStepAni(AniCat.Max))
            {
                _Move();
            }
            else if (IsAniPlaying(AniCat.Max) == false)
            {
                PlayAnimation(AniCat.Nor);
            }
            #endregion
            return;
            #endregion
        }

        if (_check_attack(true))
        {
            return;
        }

        if (auto_moving)
        {
            UpdateAutoMoving();
        }

        _adjust_angle();
        // The AI sets mustMoveBack when it should walk backward.
        AniCat step_cat = (mustMoveBack) ? AniCat.StepBack : AniCat.Step;
        bool forced_move = false;
        // A hero's Warming clip moves the unit while it plays, without a step clip.
        if (info.isHero && cat == AniCat.Warming && IsAniPlaying(AniCat.Max))
        {
            forced_move = true;
        }

        if (!forced_move && cat != step_cat && mustMoving)
        {
            PlayAnimation(step_cat);
        }

        if (forced_move)
        {
            _Move();
        }
        else if (cat != AniCat.Nor)
        {
            #region Nor or Step.
            if (!mustMoving)
            {
                if (cat == AniCat.Step || cat == AniCat.StepBack) timeAniBlend = 0.1f;
                PlayAnimation(AniCat.Nor);
                return;
            }
            else
            {
                _Move();
            }
            #endregion
        }

        // Knock-up and ground settling run only for units animated off screen.
        if(animation.cullingType == AnimationCullingType.AlwaysAnimate) ProcessDown();
    }

    /// <summary>
    /// Starts the move effect from the action data; sheep have none.
    /// </summary>
    private void _on_move_eff()
    {
        if (sheep) return;
        if (string.IsNullOrEmpty(info.m_jActionInfo.effMove)) return;

        Effect eff = EffManager.single.Add(info.m_jActionInfo.effMove, base.transform);
        if (eff) {
            uidEffMove = eff.uid;
        }
    }

    private void _off_move_eff()
    {
        if (uidEffMove < 0) return;

        EffManager.single.RemoveEff(uidEffMove);
        uidEffMove = -1;
    }

    /// <summary>
    /// Auto-walk tick. Arrival is either within arrive_distance or having passed posMoveTo. Passing
    /// means the dot of the start direction and the current offset is below 0.1: walking from (0,
    /// 0) to (10, 0), the point (9.95, 0) gives 0.05 and counts as arrived.
    /// </summary>
    private void UpdateAutoMoving()
    {
        bool complete = false;

        if (arrive_distance > 0f)
        {
            complete = Vector2.Distance(GetPos(), posMoveTo) < arrive_distance;
        }
        else
        {
            complete = Vector2.Dot((posMoveFrom - posMoveTo).normalized, GetPos() - posMoveTo) < 0.1f;
        }

        if (complete)
        {
            if (auto_moving_final)
            {
                // Arriving at the final point ends the walk and runs the callback; otherwise the
                // next leg starts.
                if (posMoveTo == posMoveToFinal)
                {
                    auto_moving = false;
                    auto_moving_final = false;
                    mustMoving = false;
                    if (funcArrived != null) funcArrived();
                    return;
                }

                posMoveTo = grid.GetPointToFinal(GetPos(), posMoveToFinal, radiusRoad);

                StartMoveTo(posMoveTo, funcArrived);
            }
            else
            {
                auto_moving = false;
                mustMoving = false;
                if (funcArrived != null) funcArrived();
                return;
            }
        }

        mustMoving = true;
        speed_angle = 1f;
        AngleToTarget(posMoveTo, false);
    }
    #endregion
    #region Attack
    /// <summary>
    /// Attack state: when the clip ends, summoned units tag out and others return to Normal; a
    /// combo step may fire first.
    /// </summary>
    private void StateAttack()
    {
        if (IsAniPlaying(AniCat.Max) == false)
        {
            if (summoned)
            {
                ChangeState(State.TagOut);
            }
            else
            {
                ChangeState(State.Normal);
            }
            return;
        }

        if (_check_attack(false))
        {
            return;
        }

        // Attacks with a tracking speed keep turning toward tarBest, using its fake position when
        // visible.
        if (angle_speed_attack > 0f && tarBest)
        {
            Vector3 tarPos = (tarBest.CheckFakePos(this)) ? tarBest.fake_pos.localPosition : tarBest.transform.localPosition;

            AngleToTarget(new Vector2(tarPos.x, tarPos.z), false);
            speed_angle = angle_speed_attack;
            _adjust_angle();
        }
        if(mustMoving) _FreeMoving();
        ProcessDown();
    }

    /// <summary>
    /// Glides along target_angle with speed eased by a cosine: full speed at the start, 71 percent
    /// at half time and 0 at the end.
    /// </summary>
    private void _FreeMoving() {
        float pos = Time.timeSinceLevelLoad - timeStartToFreeMove;
        if(pos < timeLengthToFreeMove) {
            float length = pos / timeLengthToFreeMove;

            length = Mathf.Cos((float)(Math.PI) * length * 0.5f);

            float angleRad = target_angle * 0.017453292f;
            float step = spdFreeMove * Time.deltaTime * length;
            Move(new Vector3(Mathf.Sin(angleRad) * step, 0, Mathf.Cos(angleRad) * step));
        }
    }

    public bool IsFreeMove() {
        float pos = Time.timeSinceLevelLoad - timeStartToFreeMove;
        return (pos < timeLengthToFreeMove);
    }

    /// <summary>
    /// Charge progress is linear between timeStartCharge and timeEndCharge and clamped: with a 0.2
    /// to 1.2 window, an elapsed time of 0.7 gives 0.5.
    /// </summary>
    public float GetChargeRate() {
        float elapsed = Time.timeSinceLevelLoad - timeStartEvt;
        return GetChargeRate(elapsed);
    }
    public float GetChargeRate(float elapsed) {
        float sub1 = elapsed - timeStartCharge;
        float sub2 = timeEndCharge - timeStartCharge;

        float elapsedRate = sub1 / sub2;

        return Mathf.Clamp(elapsedRate, 0f, 1f);
    }

    /// <summary>
    /// Releases a charge when the held button changes or the window runs out.
    /// </summary>
    private void CheckEndCharge()
    {
        if (IsCharging() == false) return;

        float elapsed = Time.timeSinceLevelLoad - timeStartEvt;
        if (btnCharge != btnState || elapsed >= timeEndCharge)
        {
            EndCharge(elapsed);
        }
    }

    public void EndCharge()
    {
        EndCharge(Time.timeSinceLevelLoad - timeStartEvt);
    }

    /// <summary>
    /// Ends a charge, stores the charged multiplier 1 + rate * charge_max_power (rate 0.5 with
    /// power 2 gives 2), and on an early release jumps the clip to the end of the charge window.
    /// </summary>
    public void EndCharge(float elapsed) {
        isMaintainAni = false;

        ClearLifeEff(false);
        // Atk0 uses slot 0; other clips map by their category value, and results outside
        // charged_power are skipped.
        int infoIdx = cat == AniCat.Atk0? 0 : (int)cat - 19 + 1;
        if (infoIdx > -1 && infoIdx < charged_power.Length)
        {
            charged_power[infoIdx] = 1f + GetChargeRate(elapsed) * charge_max_power;
        }

        if (elapsed >= timeEndCharge) return;

        // Backdates timeStartEvt so that event timing matches the jump to timeEndCharge.
        timeStartEvt = Time.timeSinceLevelLoad - timeEndCharge;
        SetAniPos(timeEndCharge);
    }
    #endregion

    #region Pain
    /// <summary>
    /// Pain state: Down or Die clips end in Stand if alive or Die if not; any other ending,
    /// including Stand, returns to Normal.
    /// </summary>
    private void StatePain()
    {
        mustAttack = -1;
        if (IsAniPlaying(AniCat.Max) == false)
        {
            if (cat == AniCat.Down || cat == AniCat.Die)
            {
                if ((float)hp > 0f)
                {
                    PlayAnimation(AniCat.Stand);
                }
                else
                {
                    Die();
                }
            }
            else
            {
                ChangeState(State.Normal);
            }
            return;
        }
        ProcessDown();
    }
    #endregion

    #region Die
    /// <summary>
    /// Dissolve runs down at 0.1 per second: 0.65 + sin(0.9) * power drops below 0.2 after about
    /// 5.75 seconds. The unit then deactivates and, outside raids, frees its materials.
    /// </summary>
    private void StateDie()
    {
        power_dissolve -= Time.deltaTime * 0.1f;
        float dissolve = 0.65f + Mathf.Sin(0.9f) * power_dissolve;
        _set_shader_float("_DissolvePower", dissolve);

        if(dissolve < 0.2f)
        {
            base.gameObject.SetActive(false);

            if (World.single.m_eWorldType != World.Type.Raid)
            {
                base.GetComponent<UnitBase>().DestroyMeshMaterials();
                base.GetComponent<UnitBase>().DestroySavedMaterials();
                if (World.single.m_eWorldType == World.Type.LettiArena) {
                    Resources.UnloadUnusedAssets();
                }
            }
        }

        ProcessDown();
    }
    #endregion

    #region Process down.
    /// <summary>
    /// Height control. During Down or Die with a knock-up active, the unit follows an arc that
    /// finishes when the clip reaches 0.25. Otherwise it sinks toward ground height.
    /// </summary>
    private void ProcessDown()
    {
        if (cat == AniCat.Down || cat == AniCat.Die)
        {
            float pos = GetAniPos();

            #region Acuumulate down.
            if (jumpBegin != -1f)
            {
                float pos_rate = Mathf.Min(1f, pos * 4f);

                Vector3 pos_current = base.transform.localPosition;

                #region Height
                float height = 0f;
                // The rising half applies nested sine easing, so the unit shoots up fast and hangs
                // near the peak; the falling half is a plain sine.
                if (pos_rate < 0.5f)
                {
                    height = Mathf.Sin(pos_rate * (float)Math.PI);
                    height = Mathf.Sin(height * (float)Math.PI * 0.5f);
                    height = Mathf.Sin(height * (float)Math.PI * 0.5f);
                    height = Mathf.Sin(height * (float)Math.PI * 0.5f);
                }
                else 
                {
                    height = Mathf.Sin(pos_rate * (float)Math.PI);
                }
                #endregion
                #region Ground
                // The ground under the arc blends from the launch ground to the current ground
                // height.
                float height_ground = 1f - Mathf.Cos(pos_rate * (float)Math.PI * 0.5f);
                float ground_eval = Mathf.Lerp(jumpGround, grid.GetHeight(GetPos()), height_ground);
                #endregion

                pos_current.y = Mathf.Lerp(ground_eval, jumpTarget, height);

                base.transform.localPosition = pos_current;

                // Landing ends the jump, restores clip speed and plays the landing sound.
                if (pos_rate == 1f)
                {
                    jumpBegin = -1f;
                    SetAniSpd(1f);
                    SoundContainer.single.Play("cung");
                }
            }
            #endregion

            #region 다운 유닛을 맞추면 다운 상태가 공중에서 갱신되기 때문에 여기서 처리합니다.
            // Once the clip passes 0.25, the landing impact plays once; heroes and bosses then get
            // 1.2 seconds of tuff.
            if (pos >= 0.25f && checkCungEvt)
            {
                slowDown = 1f;
                checkCungEvt = false;
                if (cat != AniCat.Pain)
                {
                    if(info.isHero || isBoss) timeToTuff = Time.timeSinceLevelLoad + 1.2f;
                    
                }
                push = Vector3.zero;

                Effect eff = EffManager.single.Add("hit_ground", base.transform.localPosition);
                if (eff)
                {
                    eff.transStarter.localScale = Vector3.one * radiusHit;
                }
            }
            #endregion
        }
        else
        {
            #region 다운 상태가 아닐 때 높이 조절
            Vector3 target_pos = base.transform.localPosition;
            float height_ground = grid.GetHeight(GetPos());

            // Outside knock-downs the unit sinks toward the ground at a rate of 6 per second of
            // the gap, and snaps to 0.0001 above it once within 0.0002.
            if (target_pos.y > height_ground + 0.0001f)
            {
                target_pos.y = Mathf.Max(height_ground, target_pos.y - (target_pos.y - height_ground) * Time.deltaTime * 6);
                if (target_pos.y < height_ground + 0.0002f) {
                    target_pos.y = height_ground + 0.0001f;
                }
                base.transform.localPosition = target_pos;
            }
            #endregion
        }
    }
    #endregion

    #region Def
    /// <summary>
    /// Defence state with a held shield. The clip pauses at 0.1 while defence is held and resumes
    /// on release, which also ends def_mode. The hold is released when the button lets go or energy
    /// runs out, checked only when Watcher.IsEnableProcess.
    /// </summary>
    private void StateDef()
    {
        if (isMaintainAni && summoned == false)
        {
            if (Watcher.IsEnableProcess())
            {
                if (btnState != ButtonState.Def ||
                    (float)curSkillEnergy <= 0f)
                {
                    isMaintainAni = false;
                }
            }
        }

        float pos = GetAniPos();
        if (pos >= 0.1f)
        {
            tryBlocking = false;
            if (isMaintainAni)
            {
                #region Pause in folded state of shield.
                if (cat == AniCat.Def)
                {
                    PauseAni();
                    SetAniPos(0.1f);
                }
                #endregion
            }
            else
            {
                if (IsAniPaused())
                {
                    def_mode = false;
                    ResumeAni();
                }
            }
        }
        else if (btnState == ButtonState.Def && btnStateElpased < 0.1f)
        {
            tryBlocking = true;
        }

        if (IsAniPlaying(AniCat.Max) == false)
        {
            def_mode = false;
            ChangeState(State.Normal);
        }

        // The cooldown restarts every frame in Def, so it counts from the moment the shield drops.
        if (cat == AniCat.Def)
        {
            cool_start_defence = Time.timeSinceLevelLoad;
        }

        // Reports achievement progress per dungeon type while defending in adventure battles.
        if (AchieveTag.obj != null && World.single.isAdvBattle 
            && !World.single.isTutorial)
        {
            short type_val = -1;
            switch (World.single.CurrentDunType) {
                case EDunType.eDunNomal:
                    type_val = 1006;
                    break;
                case EDunType.eDunElite:
                    type_val = 1007;
                    break;
                case EDunType.eDunHell:
                    type_val = 1008;
                    break;
            }
            if (type_val != -1 && AchieveTag.obj.GetAchieveContainType(type_val))
            {
                AchieveTag.obj.SetCurrentTypeValue(type_val, false, true);
            }
        }
    }

    #endregion

    #region Bloking
    /// <summary>
    /// When the blocking clip ends, a held Def button returns to the raised shield at 0.1 with a
    /// short blend; otherwise the unit returns to Normal.
    /// </summary>
    private void StateBloking()
    {
        if (_check_attack(false))
        {
            return;
        }

        if (IsAniPlaying(AniCat.Max) == false)
        {
            god_mode = false;
            if (Watcher.IsEnableProcess() && btnState == ButtonState.Def)
            {
                timeAniBlend = 0.1f;
                ChangeState(State.Def);
                SetAniPos(0.1f);
            }
            else
            {
                ChangeState(State.Normal);
            }
        }
    }
    #endregion

    #region Roll
    /// <summary>
    /// Roll state: god mode lasts until the clip ends, and it reports the same achievement progress
    /// as defence.
    /// </summary>
    private void StateRoll()
    {
        if (IsAniPlaying(AniCat.Max) == false)
        {
            god_mode = false;
            ChangeState(State.Normal);
        }

        if (AchieveTag.obj != null && World.single.isAdvBattle 
            && !World.single.isTutorial)
        {
            short type_val = -1;
            switch (World.single.CurrentDunType)
            {
                case EDunType.eDunNomal:
                    type_val = 1006;
                    break;
                case EDunType.eDunElite:
                    type_val = 1007;
                    break;
                case EDunType.eDunHell:
                    type_val = 1008;
                    break;
            }
            if (type_val != -1 && AchieveTag.obj.GetAchieveContainType(type_val))
            {
                AchieveTag.obj.SetCurrentTypeValue(type_val, false, true);
            }
        }
    }
    #endregion

    #region Blitz
    /// <summary>
    /// Blitz state: the effect starts at half of the clip or at the end; StartBlitzEffect does its
    /// work only while no gauge exists.
    /// </summary>
    private void StateBlitz()
    {
        if (GetAniPos() >= 0.5f)
        {
            StartBlitzEffect();
        }

        if (IsAniPlaying(AniCat.Max) == false)
        {
            StartBlitzEffect();
            ChangeState(State.Normal);
        }
    }
    #endregion

    #region TagIn
    /// <summary>
    /// For a non-summoned unit, god mode is dropped only while _check_attack runs, so an attack
    /// fired from tag-in uses its own flags; otherwise god mode is restored for the rest of the
    /// clip.
    /// </summary>
    private void StateTagIn()
    {
        if (summoned == false)
        {
            god_mode = false;
            if (_check_attack(false))
            {
                return;
            }
            god_mode = true;
        }

        if (IsAniPlaying(AniCat.Max) == false)
        {
            god_mode = false;
            ChangeState(State.Normal);
        }
    }
    #endregion

    #region TagOut
    /// <summary>
    /// When the tag-out clip ends, the object deactivates, and OnDisable removes it from World's
    /// lists.
    /// </summary>
    private void StateTagOut()
    {
        if (IsAniPlaying(AniCat.Max) == false)
        {
            summoned = false;
            base.gameObject.SetActive(false);
        }
    }
    #endregion

    /// <summary>
    /// Starts a timed glide that _FreeMoving performs during attacks or while mustFreeMoving is
    /// set.
    /// </summary>
    public void StartFreeMove(float timeLength, float speed) {
        timeStartToFreeMove = Time.timeSinceLevelLoad;
        timeLengthToFreeMove = timeLength;
        spdFreeMove = speed;
    }

    #region Land by Encounter
    /// <summary>
    /// Encounter state: idle once the clip ends; Move does nothing in this state.
    /// </summary>
    private void StateLbyEncount()
    {
        if (IsAniPlaying(AniCat.Max) == false)
        {
            PlayAnimation(AniCat.Nor);
        }
    }
    /// <summary>
    /// Only user-controlled units enter or leave the encounter state.
    /// </summary>
    public void LbyStartEncount()
    {
        if (control_by == ControlBy.User || control_by == ControlBy.UserOnlyMove)
        {
            PlayAnimation(AniCat.Nor);
            ChangeState(State.LbyEncount);
        }
    }

    public void LbyVictoryEncount()
    {
        if (control_by == ControlBy.User || control_by == ControlBy.UserOnlyMove)
        {
            ChangeState(State.Normal);
        }
    }
    #endregion

    /// <summary>
    /// If the roll-in-hit penalty is still running, it restarts from now, extending it.
    /// </summary>
    public void CheckExtensionPenaltyRollInHit()
    {
        if (Time.timeSinceLevelLoad < (float)penalty_roll_in_hit + PENALTY_TIME_ROLL_IN_HIT) {
            penalty_roll_in_hit = Time.timeSinceLevelLoad;
        }
    }
    #region Attacks.
    /// <summary>
    /// Fires mustAttack if allowed and returns true when it did. Sheep drop it, and normal attacks
    /// wait out the penalties. With free false, an open combo window is needed: no window drops the
    /// attack, and an early one keeps it queued. It then faces the target, plays the clip, sets
    /// skill flags, cooldown and energy, and enters Attack.
    /// </summary>
    private bool _check_attack(bool free)
    {
        if ((int)mustAttack < 0)
        {
            return false;
        }

        if(sheep)
        {
            mustAttack = -1;
            return false;
        }
            
        if ((int)mustAttack < first_spc) {
            if (Time.timeSinceLevelLoad < (float)penalty_def_in_atk + PENALTY_TIME_DEF_IN_ATK
                   || Time.timeSinceLevelLoad < (float)penalty_roll_in_hit + PENALTY_TIME_ROLL_IN_HIT)
            {
                return false;
            }
        }   

        if (free == false)
        {
            if (time_to_combo == 0f)
            {
                mustAttack = -1;
                return false;
            }

            if (Time.timeSinceLevelLoad < time_to_combo)
            {
                return false;
            }
        }

        time_to_combo = 0f;
        
        // Faces tarBest, or a boss's nearest target; this angle uses 0 to 360, so (-1, 0, 0) gives
        // 270 rather than -90, which _adjust_angle handles through DeltaAngle.
        if (tarBest || (tarNearest && isBoss))
        {
            Vector3 tarPos = Vector3.zero;
            if (tarBest) {
                tarPos = (tarBest.CheckFakePos(this)) ? tarBest.fake_pos.localPosition : tarBest.transform.localPosition;
            } else {
                tarPos = (tarNearest.CheckFakePos(this)) ? tarNearest.fake_pos.localPosition : tarNearest.transform.localPosition;
            }
            Vector3 dirTar = tarPos - base.transform.localPosition;
            dirTar.y = 0f;
            dirTar.Normalize();
            float angleAsin = Mathf.Acos(dirTar.z) * 57.29578f;
            target_angle = (dirTar.x > 0f) ? angleAsin : 360f - angleAsin;
            speed_angle = 1f;
            nor_to_back = false;
        }

        AniCat atkCat = AniCat.Atk0 + (int)mustAttack;

        // static_angle units do not turn for follow-up combo steps against a hero target.
        if (info.m_jActionInfo.static_angle)
        {
            if (tarBest && tarBest.info.isHero)
            {
                if (atkCat > AniCat.Atk0 && atkCat <= AniCat.Atk0 + 6)
                {
                    speed_angle = 0f;
                }
            }
        }
        if (speed_angle > 0f)
        {
            _adjust_angle();
        }
        angle_speed_attack = 0f;
        ClearLifeEff(true);
        // New attacks start unblended, but chaining from an attack or block uses a 0.1 blend.
        timeAniBlend = 0f;

        if (cat != atkCat)
        {
            // Any attack or skill clip counts; leaving one clears god and tuff before the new
            // skill sets its own flags.
            bool isAtkAni = (cat >= AniCat.Atk0 && (int)cat <= (int)AniCat.Atk0 + first_spc + 2);
            if (state == State.Bloking || isAtkAni)
            {
                timeAniBlend = 0.1f;
            }
            if (isAtkAni)
            {
                tuff_mode = false;
                god_mode = false;
            }
        }

        PlayAnimation(atkCat);
        // Skill attacks take tuff and god from skill data (structMove forces tuff) and start their
        // cooldown and energy cost.
        int infoIdx = (int)mustAttack - first_spc;
        if (infoIdx >= 0)
        {
            tuff_mode = skill_info[infoIdx].m_bTuff || structMove;
            god_mode = skill_info[infoIdx].m_bGod;
            StartSkillCool(infoIdx);
            UseSkillEnergyByIndex(infoIdx);
        }

        ChangeState(State.Attack);
        mustAttack = -1;
        return true;
    }

    public void StartSkillCool(int idxSkill) {
        cool_start[idxSkill] = Time.timeSinceLevelLoad;
    }
    #region Blitz effect.
    /// <summary>
    /// Shows the gauge and ground impact when a blitz ends; outside raids the gauge's existence
    /// makes this run once.
    /// </summary>
    public void StartBlitzEffect()
    {
        if (gauge == null && !grid.for_raid)
        {
            _make_gauge();

            #region Effect dist at ground.
            SoundContainer.single.Play("Cung");

            Effect eff = EffManager.single.Add("hit_ground", base.transform.localPosition);
            if (eff)
            {
                eff.transStarter.localScale = Vector3.one * radiusRoad;
            }
            #endregion
        }
    }
    #endregion
    #endregion
    #endregion

    /// <summary>
    /// Sets target_angle toward tar, measured clockwise from forward (+y): (0, 1) gives 0, (1, 0)
    /// gives 90, (-1, 0) gives -90 and (0, -1) gives -180. With sync it turns instantly.
    /// </summary>
    public void AngleToTarget(Vector2 tar, bool sync = false)
    {
        Vector2 vecTar = tar - GetPos();
        float angleAsin = Mathf.Acos(vecTar.normalized.y) * 57.29578f;
        target_angle = (vecTar.x > 0f) ? angleAsin : -angleAsin;

        if (sync)
        {
            speed_angle = 1f;
            _adjust_angle();
        }
    }

    /// <summary>
    /// Same bearing plus add_angle, wrapped once into -180 to 180: a bearing of 150 plus 80 becomes
    /// -130.
    /// </summary>
    public void AngleToTarget(Vector2 tar, float add_angle)
    {
        Vector2 vecTar = tar - GetPos();
        float angleAsin = Mathf.Acos(vecTar.normalized.y) * 57.29578f;
        target_angle = (vecTar.x > 0f) ? angleAsin : -angleAsin;

        target_angle += add_angle;
        if (target_angle > 180f)
        {
            target_angle -= 360f;
        }
        else if (target_angle < -180f)
        {
            target_angle += 360f;
        }
    }

    /// <summary>
    /// Bosses count as ordinary units in Letti arena; isLettiBoss reads the same flag without that
    /// rule.
    /// </summary>
    public bool isBoss
    {
        get {
            if (World.single && World.single.m_eWorldType == World.Type.LettiArena) return false;
            return _isBoss;
        }
        set { _isBoss = value; }
    }
    public bool isLettiBoss
    {
        get { return _isBoss; }
        set { _isBoss = value; }
    }

    /// <summary>
    /// True when the unit is one of World's heroes.
    /// </summary>
    public bool IsMainGroup()
    {
        if (World.single == null) return false;
        if (World.single.heroes == null) return false;
        foreach (UnitBattle unitPick in World.single.heroes) {
            if (unitPick == this) {
                return true;
            }
        }

        return false;
    }
    #region Tag-In, Tag-Out 처리
    /// <summary>
    /// Brings this unit in to replace out_unit, taking its position, rotation and zone. A normal
    /// tag also updates the main hero, portraits or party UI and the camera. A summon only copies
    /// the facing and keeps the outgoing unit's role.
    /// </summary>
    public void TagIn(UnitBattle out_unit, bool summon = false)
    {
        objEffChild.SetActive(false);
        base.gameObject.SetActive(true);

        _insert_world_list();

        base.transform.localPosition = out_unit.transform.localPosition;
        base.transform.localRotation = out_unit.transform.localRotation;

        zone = out_unit.zone;

        mustAttack = -1;
        time_to_combo = 0f;
        summoned = summon;

        bool isMainGroup = IsMainGroup();
        #region 변신이 아닌 경우 대표 캐릭터를 변경
        if (!summon)
        {
            if (isMainGroup)
            {
                World.mainHero = this;
                if (PagePlayDungeon.obj) {
                    PagePlayDungeon.obj.ChangePortrait();
                }
            }
            else if (friendly == false)
            {
                if (PagePlayDungeon.obj)
                {
                    PagePlayDungeon.obj.ChangePortraitEnemy();
                }
            }
            else if(PagePlayDungeon.obj) // 파티 체인징
            {
                PagePlayDungeon.obj.TagPartyUI(out_unit.GetNetCharUID(), this.GetNetCharUID(), (short)info.m_sUnitID);
            }
        }
        #endregion

        if (isMainGroup && !summon)
        {
            World.cam.SetTarget(base.transform, false);
        }

        ChangeState(State.TagIn);

        if (summon)
        {
            ResetAngle(out_unit.target_angle);
        }

        // Tag skill buffs and rage are re-checked for the incoming unit.
        _adjust_tag_buff();

        _check_rage_mode();

    }

    /// <summary>
    /// Replaces a dead unit in Letti arena: skills start half cooled, buffs and stats are rebuilt,
    /// and 4 seconds of tuff protect the entrance.
    /// </summary>
    public void LettiArenaTagIn(UnitBattle dead_unit)
    {
        objEffChild.SetActive(false);
        base.gameObject.SetActive(true);

        _insert_world_list();

        base.transform.localPosition = dead_unit.transform.localPosition;
        base.transform.localRotation = dead_unit.transform.localRotation;

        zone = dead_unit.zone;

        mustAttack = -1;
        time_to_combo = 0f;
        summoned = false;

        #region 스킬 쿨타임 처리
        for (int i = 0; i < skill_info.Count; i++)
        {
            cool_start[i] = Time.timeSinceLevelLoad - GetCooltime(i) * 0.5f;
        }
        #endregion

        #region 버프 처리
        _AdjustBuff();
        #endregion
        RefreshHpUI(true, true);
        ChangeState(State.TagIn);
        _adjust_tag_buff();
        timeToTuff = Time.timeSinceLevelLoad + 4f;
    }

    /// <summary>
    /// Brings an enemy back at its start position with half-cooled skills and rebuilt buffs;
    /// friendly units are ignored.
    /// </summary>
    public void EternityForestTagIn()
    {
        if (friendly) return;

        objEffChild.SetActive(false);
        base.gameObject.SetActive(true);
        
        base.transform.localPosition = baseStartPosV3;
        
        mustAttack = -1;
        time_to_combo = 0f;
        summoned = false;

        #region 스킬 쿨타임 처리
        for (int i = 0; i < skill_info.Count; i++)
        {
            cool_start[i] = Time.timeSinceLevelLoad - GetCooltime(i) * 0.5f;
        }
        #endregion

        #region 버프 처리
        _AdjustBuff();
        #endregion
        RefreshHpUI(true, true);
        ChangeState(State.TagIn);
    }

    #endregion

    #region 목표 타겟 재설정 시도
    /// <summary>
    /// Re-picks tarBest and tarNearest from same-zone living opponents unless a hold is running. A
    /// hold with stayValideTarget keeps the target only while it is alive and active; a hold
    /// without it skips the search.
    /// </summary>
    private void _SearchTarget()
    {
        if (World.single == null) return;

        #region Try-block
        if (Time.timeSinceLevelLoad < timeStayTarget)
        {
            if (stayValideTarget) {
                if (tarBest && tarBest.state != State.Die && tarBest.gameObject.activeSelf) {
                    return;
                }
            }
            else
            {
                return;
            }
        }
        #endregion

        tarBest = null;
        tarNearest = null;
        distBest = float.MaxValue;

        #region Set parameters.
        float distNearest = float.MaxValue;
        float forAdd = float.MaxValue;

        // Raids have no range cap and accept targets nearly behind.
        float dotBestTar = (grid.for_raid) ? DOT_BEST_TAR_RAID : DOT_BEST_TAR;
        float distMax = (grid.for_raid) ? float.MaxValue : DIST_BEST_TAR_SQR;
        #endregion

        Vector2 pos = GetPos();
        Vector2 dir = GetDir();
        List<UnitBattle> listTar = World.single.GetTargetList(friendly);
        // Facing is ignored during glides, charges and turn-backs.
        bool ignoreDirection = IsFreeMove() || IsCharging() || nor_to_back;

        #region Find oppo to godmode tagin with highest priority.
        UnitBattle unitGod = null;
        float distGod = float.MaxValue;
        #endregion

        foreach (UnitBattle unitPick in listTar)
        {
            if ((float)unitPick.hp <= 0f) continue;
            if (unitPick.isGhosting) continue;

            if (zone != unitPick.zone) continue;

            Vector2 vecPickTmp = unitPick.GetPosForTar(this) - pos;
            float sqrMag = vecPickTmp.sqrMagnitude;

            #region Check whether the enemy is tagging in with god mode.
            // Opponents attacking in god mode are left out; the nearest of them becomes tarNearest
            // only when nothing else qualifies.
            if (unitPick.state == State.Attack && unitPick.IsGodMode())
            {
                if (sqrMag < distGod)
                {
                    unitGod = unitPick;
                    distGod = sqrMag;
                }

                continue;
            }
            #endregion

            #region Check whether the enemy is the nearest.
            if (sqrMag < distNearest)
            {
                tarNearest = unitPick;
                distNearest = sqrMag;
            }
            #endregion

            // Team modes lower the weighted distance of hurt targets: a target at half HP gets
            // -40.5.
            float addSqr = GetAddSqr(unitPick);

            #region Check whether it is the best target.
            // Best target: lowest weighted squared distance within range and in front of the unit.
            if (sqrMag + addSqr < distMax && sqrMag + addSqr < forAdd)
            {
                Vector2 dirPick = vecPickTmp.normalized;
                float eval = Vector3.Dot(dir, dirPick);

                if (eval > dotBestTar || ignoreDirection)
                {
                    tarBest = unitPick;
                    distBest = Mathf.Max(0f, vecPickTmp.magnitude - unitPick.radiusHit);
                    forAdd = sqrMag + addSqr;
                }
            }
            #endregion
        }

        #region Hero needs enemy that tags in with god mode as the best, but just if there's no enemy least.
        if (tarNearest == null)
        {
            tarNearest = unitGod;
        }
        #endregion

        #region LbyBattle, Tower, or Heltant don't need special event.

        // No first-meeting events in these modes.
        if (World.single.isLbyBattle || World.single.isTower || World.single.m_eWorldType == World.Type.HeltantDef)
            return;

        #endregion

        #region Some event for first meeting something.

        // The first sight of the last-zone boss, or a blitzing enemy in the tutorial, plays a
        // camera cut and subtitle once; the flags stop repeats.
        if (tarNearest && this == World.mainHero)
        {
            if (tarNearest.zone == World.last_zone && tarNearest.isBoss && World.first_meet_boss)
            {
                World.first_meet_boss = false;
                World.cam.StartSpecial(FieldCamera.Mode.Exclusive, tarNearest.transform, 0.35f, 0.25f, 2.25f);
                World.single.AddTimerEventDelay(0.05f, 0.35f, 2.5f, 0.5f);
                PagePlayDungeon.obj.StartSubtitle(tarNearest.info, -1f);
                MusicContainer.single.Play("bring.the.rain");
                ChangeState(State.Normal);
                PlayAnimation(AniCat.Warming);
            }
            else if (World.single.isTutorial && tarNearest.state == State.Blitz && World.tuto_meet_blitz)
            {
                World.tuto_meet_blitz = false;
                World.cam.StartSpecial(FieldCamera.Mode.Exclusive, tarNearest.transform, 0.35f, 0.25f, 2.25f);
                World.single.AddTimerEventDelay(0.05f, 0.35f, 2.5f, 0.5f);
                PagePlayDungeon.obj.StartSubtitle(tarNearest.info, -1f);
            }
        }

        #endregion
    }

    /// <summary>
    /// Team-mode weighting. A piercing unit facing an immune one subtracts 81, and missing HP
    /// subtracts its share of 81. At 25 percent HP both give -141.75, so such a target 11 units
    /// away (121) weighs -20.75 and ranks ahead of a healthy one 1 unit away.
    /// </summary>
    private float GetAddSqr(UnitBattle check)
    {
        float addSqr = 0f;

        if (World.single)
        {
            switch (World.single.m_eWorldType)
            {
                case World.Type.Abyss:
                    break;
                case World.Type.MineRob:
                case World.Type.Arena:
                case World.Type.TWR_MineRob:
                case World.Type.TWR_Arena:
                case World.Type.LettiArena:
                case World.Type.Skirmish:
                    if (info.m_bPierceUnit && check.info.m_bImmuneUnit)
                    {
                        addSqr -= DIST_BEST_TAR_SQR;
                    }
                    addSqr -= (1f - (float)check.hp / (float)check.hpMax) * DIST_BEST_TAR_SQR;
                    break;
            }
        }

        return addSqr;
    }

    /// <summary>
    /// Returns the idxWanted-th living same-zone target within maxRange, sorted by distance when
    /// idxWanted is 0. If fewer exist it wraps: idxWanted 3 with two valid targets returns the
    /// second.
    /// </summary>
    public UnitBattle CollectTargets(int idxWanted, float maxRange)
    {
        List<UnitBattle> listTar = World.single.GetTargetList(friendly);
        if (listTar.Count == 0) return null;

        Vector2 posUnit = GetPos();

        #region 소팅
        if (idxWanted == 0)
        {
            listTar.Sort(delegate(UnitBattle a, UnitBattle b)
            {
                Vector2 distA = a.GetPos() - posUnit;
                Vector2 distB = b.GetPos() - posUnit;

                float sqrA = distA.sqrMagnitude;
                float sqrB = distB.sqrMagnitude;

                if(sqrA < sqrB) return -1;
                else if (sqrA > sqrB) return 1;
                else return 0;
            });
        }
        #endregion

        #region 결과 취합
        float sqrMax = maxRange * maxRange;
        List<UnitBattle> listReal = new List<UnitBattle>();
        foreach (UnitBattle unitPick in listTar)
        {
            if ((float)unitPick.hp <= 0f) continue;
            if (zone != unitPick.zone) continue;

            Vector2 distPickTmp = unitPick.GetPos() - posUnit;
            float sqrMag = distPickTmp.sqrMagnitude;
            if (sqrMag > sqrMax) continue;

            if (listReal.Count == idxWanted)
            {
                return unitPick;
            }

            listReal.Add(unitPick);
        }
        #endregion

        #region 적당한 결과를 돌려준다.
        if (listReal.Count == 0) return null;
        return listReal[idxWanted % listReal.Count];
        #endregion
    }

    /// <summary>
    /// Nearest living same-zone unit in GetTargetList(!friendly) within maxRange whose transform is
    /// not in listExcept, or null.
    /// </summary>
    public UnitBattle FindNextChain(List<Transform> listExcept, float maxRange)
    {
        List<UnitBattle> listTar = World.single.GetTargetList(friendly == false);
        if (listTar.Count == 0) return null;

        Vector2 posUnit = GetPos();

        #region 범위내 간선 대상 찾기
        float sqrMax = maxRange * maxRange;
        float sqrCheck = float.MaxValue;

        UnitBattle unitResult	= null;

        foreach (UnitBattle unitPick in listTar)
        {
            if ((float)unitPick.hp <= 0f) continue;
            if (zone != unitPick.zone) continue;
            if (listExcept.Contains(unitPick.transform)) continue;

            Vector2 distPickTmp = unitPick.GetPos() - posUnit;
            float sqrMag = distPickTmp.sqrMagnitude;
            if (sqrMag > sqrMax) continue;

            if (sqrMag < sqrCheck)
            {
                sqrCheck = sqrMag;
                unitResult = unitPick;
            }
        }
        #endregion
        return unitResult;
    }
    #endregion


    public void RecordEffectChild(int uid, EffChild child)
    {
        recEffChilds.Add(new KeyValuePair<int, EffChild>(uid, child));
    }

    public void RotateTo(UnitBattle tar)
    {
        RotateTo(tar.transform.position);
    }

    /// <summary>
    /// Snaps facing toward pos in one step, with the same bearing rule as AngleToTarget.
    /// </summary>
    public void RotateTo(Vector3 pos)
    {
        Vector3 vecTar = pos - base.transform.localPosition;
        vecTar.y = 0f;
        vecTar.Normalize();
        float angleAsin = Mathf.Acos(vecTar.z) * 57.29578f;
        ResetAngle((vecTar.x > 0f) ? angleAsin : -angleAsin);
    }

    public void LogStatAbility()
    {
        string preName = (friendly) ? "<color='#0088ff'>[CalcAbility]</color><color='#446699'>" : "<color='#ff8800'>[CalcAbility]</color><color='#996644'>";

        Debug.Log(preName + " " + info.m_strName + "</color>" +
            "\n<color='#ffffff'>hp</color>[<color='#ffff00'>" + (hp).ToString() + "</color>/<color='#ccff00'>" + (hpMax).ToString() + "</color>]" +
            "\n<color='#ffffff'>attack</color>[<color='#ff0000'>" + (attack).ToString() + "</color>]" +
            "\n<color='#ffffff'>phy_def</color>[<color='#00ff00'>" + (defence_physic).ToString() + "</color>]" +
            "\n<color='#ffffff'>mag_def</color>[<color='#00ff00'>" + (defence_magic).ToString() + "</color>]" +
            "\n<color='#ffffff'>cri_point</color>[<color='#00ffff'>" + (critical_point).ToString() + "</color>]" +
            "\n<color='#ffffff'>dodge_point</color>[<color='#0000ff'>" + (dodge_point).ToString() + "</color>]" +
            "\n<color='#ffffff'>hit_point</color>[<color='#ff00ff'>" + (hit_point).ToString() + "</color>]" +
            "\n<color='#ffffff'>skenergy_bonus</color>[<color='#ff00ff'>" + (skenergy_bonus).ToString() + "</color>]");
    }

    /// <summary>
    /// Removes the oldest recorded child and returns it only if its effect still exists, otherwise
    /// null.
    /// </summary>
    public EffChild PopRecEffChild()
    {
        if (recEffChilds.Count == 0) return null;

        EffChild result = null;
        KeyValuePair<int, EffChild> findTmp = recEffChilds[0];
        if (EffManager.single.Exist(findTmp.Key))
        {
            result = findTmp.Value;
        }

        recEffChilds.RemoveAt(0);
        return result;
    }

    #region BodyColor
    /// <summary>
    /// Tints the body for the strongest listed abnormal state: Sleep first, then Stun or Freeze,
    /// Poison, Paralysis or Attraction, Stone, Electric. Poison and Stone hold a constant colour,
    /// and the rest flash. Heavy units never tint.
    /// </summary>
    public override void AbnormalBodyColor()
    {
        if (info.m_jActionInfo.heavy)
            return;

        #region Get color type from index eval.
        int idxCol = -1;
        bool constant = false;

        if (abnormal[(int)MagicEffectEltType.Sleep] == ABNState.WithBodyCol)
        {
            idxCol = 1;
        }
        else if (abnormal[(int)MagicEffectEltType.Stun] == ABNState.WithBodyCol ||
                 abnormal[(int)MagicEffectEltType.Freeze] == ABNState.WithBodyCol)
        {
            idxCol = 4;
        }
        else if (abnormal[(int)MagicEffectEltType.PoisonousDrug] == ABNState.WithBodyCol)
        {
            idxCol = 0;
            constant = true;
        }
        else if (abnormal[(int)MagicEffectEltType.Paralysis] == ABNState.WithBodyCol ||
                 abnormal[(int)MagicEffectEltType.Attraction] == ABNState.WithBodyCol)
        {
            idxCol = 2;
        }
        else if (abnormal[(int)MagicEffectEltType.Stone] == ABNState.WithBodyCol)
        {
            idxCol = 3;
            constant = true;
        }
        else if (abnormal[(int)MagicEffectEltType.Electric] == ABNState.WithBodyCol)
        {
            idxCol = 3;
        }

        if (idxCol < 0) return;

        if(constant){
            BodyColor(idxCol);
        }else{
            Twinkle(1f, idxCol);
        }

        #endregion
    }
    #endregion

    /// <summary>
    /// Preloads effect textures and sounds named by this unit's animation events so they do not
    /// load mid-fight.
    /// </summary>
    private void _PoolEvent()
    {
        foreach(string eventName in evt_names)
        {
            if (string.IsNullOrEmpty(eventName)) continue;
            if (ContainerSys.EventContainer.single.isExist(eventName) == false) continue;

            AniEvent evtAni = ContainerSys.EventContainer.single.GetAniEvents(eventName);
            if (evtAni == null)
            {
                continue;
            }

            #region effect
            foreach(string resEff in evtAni.listEff)
            {
                EffectSys.EffManager.single.PoolTextures(resEff, true);
            }
            #endregion
            #region pure sound
            foreach (string resSndPure in evtAni.listSndPure)
            {
                Pool.InScene(ContainerSys.SoundContainer.single.Get(resSndPure));
            }
            #endregion
            #region hero sound
            foreach (string resSndHeadRes in evtAni.listSndHeadRes)
            {
                Pool.InScene(ContainerSys.SoundContainer.single.Get(resUnit + "_" + resSndHeadRes));
            }
            #endregion
            #region body sound
            string bodyType = info.m_strBodyType;
            if (string.IsNullOrEmpty(bodyType) == false)
            {
                foreach (string resSndHeadBody in evtAni.listSndHeadBody)
                {
                    Pool.InScene(ContainerSys.SoundContainer.single.Get(bodyType + "_" + resSndHeadBody));
                }
            }
            #endregion
        }
    }

    #region revivial
    /// <summary>
    /// Revives at full HP. If active, it tags in and becomes the main hero, or the party's main
    /// unit in mainHeroEx; otherwise it waits hidden in Normal. Buffs are rebuilt, which also
    /// resets skill energy to half.
    /// </summary>
    public void Ressurection(bool active)
    {
        hp = hpMax;                            // HP 회복

        enableTwinkle = true;                // 번쩍거리기
        _recover_shader();

        base.gameObject.SetActive(active);    // 표시
        btnState = ButtonState.None;
        def_mode = false;                        // 방어해제

        if (active)
        {
            ChangeState(State.TagIn);

            bool findIt = false;
            foreach (UnitBattle unitHero in World.single.heroes)
            {
                if (unitHero == this)
                {
                    findIt = true;

                    World.mainHero = this;
                    World.cam.SetTarget(base.transform, false);

                    break;
                }
            }

            if (findIt == false)
            {
                int idxParty = 0;
                foreach (UnitBattle[] unitsParty in World.single.heroesEx)
                {
                    if (unitsParty == null) continue;
                    foreach (UnitBattle unitHero in unitsParty)
                    {
                        if (unitHero == this)
                        {
                            findIt = true;
                            World.mainHeroEx[idxParty] = this;
                        }
                    }
                    ++idxParty;
                }
            }
        }
        else
        {
            ChangeState(State.Normal);
        }

        _AdjustBuff();
        RefreshHpUI(true, true);
    }
    #endregion

    #region
    /// <summary>
    /// Attaches a sheep model as a child; a non-null sheep cancels attacks, moves at 4.5 and uses
    /// sheep sounds.
    /// </summary>
    public void ChangeSheep()
    {
        GameObject objPick = UnitContainer.single.Get("sheep", 1, -1);
        if (objPick == null) return;

        GameObject objClone = Instantiate(objPick) as GameObject;
        objClone.name = "Sheep";
        objClone.transform.parent = base.transform;
        objClone.transform.localPosition = Vector3.zero;
        objClone.transform.localRotation = Quaternion.identity;
        objClone.transform.localScale = Vector3.one;

        sheep = objClone.GetComponent<Sheep>();

        _off_move_eff();
    }
    #endregion

    private bool enable_tag_skill { get { return _enable_tag_skill != (UtilSys.JByte)(byte)0; } }

    public JUnitCompact GetUnitCompactInfo() {
        byte unit_lv = (byte)Info.Unit.GetUnitLv((int)unitInfo.m_nUnitExp);
        return new JUnitCompact((short)unitInfo.m_sUnitID, unit_lv, (byte)unitInfo.m_byUnitGrade, (byte)unitInfo.m_byUpgStep, (byte)unitInfo.m_byAwakenGrade);
    }

    public float GetCurSkillEnergy()
    {
        return (float)curSkillEnergy;
    }

    /// <summary>
    /// Energy as a share of maximum.
    /// </summary>
    public float GetCurSkillEnergyRate()
    {
	    return (float)curSkillEnergy / (float)maxSkillEnergy;
    }

    /// <summary>
    /// Out-of-range indices count as not learned.
    /// </summary>
    private bool CheckEnableSkill(int idx) {
        if (idx < 0 || idx >= _enable_skill.Length) return false;
        return _enable_skill[idx] != (UtilSys.JByte)(byte)0;
    }

    #region Battle input process
    /// <summary>
    /// Main hero upkeep each frame: re-enables auto after idleness, drops auto when it is turned
    /// off, updates cooldown UI and positions the next-direction effect.
    /// </summary>
    public void UpdateMainHero()
    {
        if (PagePlayMoving.obj == null) return;
        
        if (btnState != ButtonState.None || mustMoving)
        {
            timeToLastNormal = Time.unscaledTime;
        }

        if (!PageLoading.obj)
        {
            if (Watcher.IsEnableProcess())
            {
                if (World.single.is_auto)
                {
                    if (control_by == ControlBy.User)
                    {
                        // Returns to auto when no input followed auto, or after 0.5 unscaled
                        // seconds without input.
                        if (moving_after_auto == false || timeToLastNormal + 0.5f < Time.unscaledTime)
                        {
                            if ((int)mustAttack < 0 && btnState == ButtonState.None)
                            {
                                if (grid.for_raid && World.single.m_eWorldType == World.Type.Raid && !Watcher.activated) 
                                {
                                    return;
                                }

                                ToggleAuto();
                            }
                        }
                    }
                }
                else if (control_by == ControlBy.AI)
                {
                    ToggleAuto();
                }

                World.single.CheckPartyAuto();
            }
            else
            {
                World.single.CheckReportAuto();
            }
        }

        #region Loop charge sound.
        if (IsCharging() && timeChargeSound <= Time.unscaledTime)
        {
            SoundContainer.single.Play("accpower");
            timeChargeSound = Time.unscaledTime + 0.2f;
        }
        #endregion

        #region Check cooltime.
        if (cool_start != null)
        {
            for (int i = 0; i < cool_start.Length; i++)
            {
                UpdateCooltime(SkillButton.Type.SkillA + i, (float)cool_start[i], GetCooltime(i));
            }

            UpdateCooltime(SkillButton.Type.Avoid, (float)cool_start_avoid, (float)AVOID_COOLTIME);
            UpdateCooltime(SkillButton.Type.Defence, (float)cool_start_defence, (float)DEFENCE_COOLTIME);
        }
        #endregion

        #region Dash effect.
        Vector2 dirDash, posDash;
        if (World.single.IsShowNextDir(out dirDash, out posDash))
        {
            if (trEffDir)
            {
                Vector2 vecDash = posDash - GetPos();
                Vector3 vecDashTmp = (Vector3)(dirDash - GetPos());

                float distDash = vecDashTmp.magnitude;
                // Closeness is 1 - distance / 4: 2 units gives 0.5 and rate_good 0.6, and the
                // effect slides toward the marker by the same share.
                float clamp = Mathf.Max(0f, 1f - distDash * 0.25f);

                float rateGood = Mathf.Min(clamp * 1.2f, 1f);
                rate_good = rateGood;

                trEffDir.localPosition = Vector3.Lerp(base.transform.localPosition, 
                    new Vector3(dirDash.x, base.transform.localPosition.y, dirDash.y), clamp);
                trEffDirDist.localPosition = Vector3.forward * (1f - rateGood) * 3f;

                float angle = Mathf.Acos(vecDash.normalized.y) * Mathf.Rad2Deg;
                float angleMy = (vecDash.x > 0f) ? angle : 360f - angle;

                Vector2 vecMyDir = posDash - dirDash;
                vecMyDir.Normalize();

                trEffDir.localRotation = Quaternion.Lerp(Quaternion.Euler(0f, angleMy, 0f),
                    Quaternion.FromToRotation(Vector3.forward, new Vector3(vecMyDir.x, 0f, vecMyDir.y)), rateGood);
            }
            else
            {
                // The effect is created on the first frame and positioned from the next.
                Effect effDir = EffManager.single.Add("nextdir", base.transform.localPosition);

                uidEffDir = effDir.uid;
                trEffDir = effDir.transform.FindChild("Starter");
                trEffDirDist = effDir.GetChild("dist").transform;
            }
        }
        else if (uidEffDir != -1)
        {
            EffManager.single.RemoveEff(uidEffDir);

            trEffDir = null;
            uidEffDir = -1;
        }
        #endregion
    }

    /// <summary>
    /// Under one second the remaining time shows one decimal rounded up (0.43 shows 0.5); otherwise
    /// whole seconds rounded up (2.1 shows 3). A cooldown of 0 reports full.
    /// </summary>
    private void UpdateCooltime(SkillButton.Type type, float start, float cooltime)
    {
        if (PagePlayAtk.obj == null) return;

        float elapsed = Time.timeSinceLevelLoad - start;
        float rate = Mathf.Min(1f, (cooltime == 0f) ? 1f : elapsed / cooltime);
        float remain = cooltime - elapsed;

        if (remain < 1f)
        {
            float roundedRemain = Mathf.CeilToInt(remain * 10) / 10f;
            PagePlayAtk.obj.UpdateCooltime(type, rate, roundedRemain.ToString());
        }
        else
        {
            PagePlayAtk.obj.UpdateCooltime(type, rate, Mathf.CeilToInt(remain).ToString());
        }
    }

    /// <summary>
    /// Starts a life timer for the current action; the main hero's timer appears in the attack UI.
    /// </summary>
    public void StartLifeTimer(float timer)
    {
        stop_life_timer = false;
        start_life_timer = Time.timeSinceLevelLoad;
        life_timer = timer;

        if(PagePlayAtk.obj && World.mainHero == this) PagePlayAtk.obj.StartLifeTimer(this);
    }

    public float GetLifeTimerRate()
    {
        return Mathf.Min(1f, (Time.timeSinceLevelLoad - start_life_timer) / life_timer);
    }

    /// <summary>
    /// Summons an inactive unit from this unit's group to cast a skill. Priority is skill index
    /// times 100, cut to a tenth for buff skills: an active skill 2 gives 200, a buff skill 2 gives
    /// 20 and skill 0 gives 0. Ties are kept, and ani_uid modulo their count picks one.
    /// </summary>
    public bool Summon()
    {
        UnitBattle[] units = World.single.GetUnitGroup(this);
        if (units == null) return false;

        int priority = -1;
        List<KeyValuePair<UnitBattle, int>> list = new List<KeyValuePair<UnitBattle, int>>();
        foreach (UnitBattle unitPick in units)
        {
            if (unitPick == null) continue;
            if (unitPick == this) continue;
            if (unitPick.gameObject.activeSelf) continue;

            for (int j = 0; j < 3; j++)
            {
                if (j > unitPick.skill_info.Count - 1) continue;
                if (unitPick.skill_info[j] == null) continue;
                if (unitPick.CheckEnableSkill(j) == false) continue;

                // Skill 0 scores 0, which still beats the starting priority of -1.
                int present = j * 100;
                if (unitPick.skill_info[j].m_eType == JDict.SkillType.Buff)
                {
                    present /= 10;
                }

                if (priority < present)
                {
                    list.Clear();
                    var instance = new KeyValuePair<UnitBattle, int>(unitPick, j);
                    list.Add(instance);
                    priority = present;
                }
                else if (priority == present)
                {
                    var instance = new KeyValuePair<UnitBattle, int>(unitPick, j);
                    list.Add(instance);
                }
            }
        }

        if (priority == -1) return false;
        if (list.Count == 0) return false;

        #region Find unit by random.
        int index = ani_uid % list.Count;
        UnitBattle args_pick = list[index].Key;
        #endregion

        #region Change character with randomized index.
        args_pick.TagIn(this, true);
        args_pick.mustAttack = first_spc + list[index].Value;
        return true;

        #endregion
        
    }
    #endregion

    #region 소프트 무브 시스템 (Ext Buff:_soft_move)
    /// <summary>
    /// Soft move applies only to heroes not processed locally, while idle or stepping and not
    /// frozen by buff slot 42 or 40.
    /// </summary>
    private bool IsEnableSoftMove()
    {
        if (Watcher.IsEnableProcess()) return false;
        if (info.isHero == false) return false;
        if (cat != AniCat.Nor && cat != AniCat.Step) return false;

        if ((float)buffVal[42] > 0f || (float)buffVal[40] > 0f) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Takes a remote position. Without soft move it snaps there; otherwise it stores the target
    /// and facing, and whether the remote unit was stepping, for _update_soft_move to follow.
    /// </summary>
    public void SetPosSoft(Vector2 pos, AniCat cat)
    {
        if (!IsEnableSoftMove())
        {
            SetPos(pos);
            return;
        }

        isDirty = false;
        simulatedPos = pos;
        simulateAngle = adjusted_angle;
        simulatedMove = (cat == AniCat.Step);
    }

    /// <summary>
    /// Steers toward the remote position, extending it by dead reckoning while the remote unit
    /// steps. It stops stepping within 0.05 units when the remote unit stood still.
    /// </summary>
    private void _update_soft_move()
    {
        if (!IsEnableSoftMove())
        {
            isDirty = true;
            return;
        }

        if(simulatedMove) _MoveSimulate();

        if (isDirty == true) return;

        Vector2 pos = GetPos();
        Vector2 vecToDest = simulatedPos - pos;
        if (simulatedMove == false && vecToDest.magnitude < SMALL_DISTANCE)
        {
            if (cat == AniCat.Step) PlayAnimation(AniCat.Nor);
            return;
        }

        if (cat == AniCat.Nor) PlayAnimation(AniCat.Step);
        AngleToTarget(simulatedPos, true);
    }

    private void _MoveSimulate()
    {
        float rad = simulateAngle * Mathf.Deg2Rad;
        float spd = (sheep) ? 4.5f : moveSpeed;

        Vector2 delta = new Vector2(Mathf.Sin(rad), Mathf.Cos(rad)) * Time.deltaTime * spd * this.scale;
        this.simulatedPos += delta;

        Vector2 adj;
        if (this.grid.CheckAtRoad(zone, this.simulatedPos, this.radiusRoad, out adj))
        {
            this.simulatedPos += adj;
        }
    }
    #endregion
    /// <summary>
    /// Turns facing toward target_angle: it snaps when speed_angle is 1 or more or the gap is
    /// within one step, otherwise it moves one step. A step is deltaTime * 60 * 180 * speed_angle
    /// degrees, so speed 0.1 at 60 fps gives 18 degrees per frame. The camera's Blocking mode
    /// freezes the target's turning.
    /// </summary>
    public void _adjust_angle()
    {
        if (target_angle == adjusted_angle) return;

        #region Ignore angle adjusting at aura skill.
        if (World.cam != null && base.transform == World.cam.target)
        {
            if (World.cam.mode == FieldCamera.Mode.Blocking)
            {
                return;
            }
        }
        #endregion

        float detAngle = Mathf.DeltaAngle(adjusted_angle, target_angle);
        float limitStep = Time.deltaTime * 60f * 180f * speed_angle;
        if (Mathf.Abs(detAngle) < limitStep || speed_angle >= 1f)
        {
            base.transform.localRotation = Quaternion.AngleAxis(target_angle, Vector3.up);
            adjusted_angle = target_angle;
            return;
        }

        float eval = Mathf.MoveTowardsAngle(adjusted_angle, target_angle, limitStep);
        if (eval > 180f) {
            eval -= 360f;
        } else if (eval < -180f) {
            eval += 360f;
        }

        base.transform.localRotation = Quaternion.AngleAxis(eval, Vector3.up);
        adjusted_angle = eval;
    }

    /// <summary>
    /// Turns by angle relative to the current facing, wrapped into -180 to 180, with no
    /// interpolation.
    /// </summary>
    public void RotAngle(float angle = 0)
    {
        angle += adjusted_angle;
        if (angle > 180f)
        {
            angle -= 360f;
        }
        else if (angle < -180f)
        {
            angle += 360f;
        }
        ResetAngle(angle);
    }

    /// <summary>
    /// Sets rotation, target and current angle together, so no turn follows.
    /// </summary>
    public void ResetAngle(float angle = 0)
    {
        base.transform.localRotation = Quaternion.AngleAxis(angle, Vector3.up);
        target_angle = angle;
        adjusted_angle = angle;
    }

    /// <summary>
    /// Launches a downed unit; it requires lv between 0.25 and 3 and the Down clip. Half the
    /// current height is added to the level, and the peak is never below the current height. Clip
    /// speed is (0.55 - level * 0.09) * slowDown, 0.46 for level 1 from the ground.
    /// </summary>
    public void JumpDown(float lv)
    {
        if(lv < 0.25f || lv > 3f) return;
        if(cat != AniCat.Down)return;

        float lvReal = lv;

        #region 위치 파악.
        jumpBegin = base.transform.localPosition.y;
        jumpGround = grid.GetHeight(GetPos());

        #region 높이 레벨 확장
        float height_real = jumpBegin - jumpGround;
        lvReal += height_real * 0.5f;
        #endregion

        jumpTarget = Mathf.Max(jumpGround + lvReal, jumpBegin);
        #endregion
        #region 스피드 변화
        float spd = (0.55f - lvReal * 0.09f) * slowDown;
        #endregion
        #region 현재 다운 액션에서 시점 조정하기.
        // Starts the arc where the current height sits: asin of the height share / (4 pi) means
        // full height maps to 0.125, the peak of ProcessDown's 0.25-long arc.
        float clamp = Mathf.Clamp(height_real / (jumpTarget - jumpGround), 0f, 1f);
        float pos = Mathf.Asin(clamp) * 0.25f / (float)Math.PI;
        SetAniPos(pos);
        SetAniSpd(spd);
        #endregion
    }
    #region Basic movement.
    /// <summary>
    /// Steps along the facing, backward for StepBack; when a road edge stops it, the force-attack
    /// clock is shortened and mustMoving is re-checked next frame.
    /// </summary>
    private void _Move()
    {
        float angleRad = adjusted_angle * 0.017453292f;
        Vector3 dir = new Vector3(Mathf.Sin(angleRad), 0f, Mathf.Cos(angleRad));
        if(cat == AniCat.StepBack) dir = -dir;
        float spd = (sheep) ? 4.5f : moveSpeed;

        if (Move(dir * Time.deltaTime * spd * this.scale) == false)
        {
            #region Attempt to force main attack.
            timeToSetAIAtk -= Time.deltaTime * FORCE_ATTACK_SEC;
            timeToMustMove = 0;
            #endregion
        }
    }

    public bool Move(Vector2 delta)
    {
        return Move(new Vector3(delta.x, 0f, delta.y));
    }

    /// <summary>
    /// Moves by delta on the grid and returns false when ForbidMove blocks it or the road edge
    /// pushed it back. In the encounter state it reports success without moving, and while airborne
    /// it keeps its height.
    /// </summary>
    public bool Move(Vector3 delta)
    {
        bool result = true;

        if (state == State.LbyEncount) {
            return true;
        }

        #region Ground over check.
        if ((float)buffVal[(int)JDict.MagicEffectEltType.ForbidMove] > 0f) return false;

        #endregion

        Vector3 target = base.transform.localPosition;
        float legacyY = target.y;
        target += delta;
        target = grid.GetVector3(target);

        #region In the air.
        if (jumpBegin != -1f) {
            target.y = legacyY;
        }
        #endregion

        #region It cannot exceed the road.
        Vector2 distBoundary;
        if(grid.CheckAtRoad(zone, new Vector2(target.x, target.z), this.radiusRoad, out distBoundary))
        {
            target.x += distBoundary.x;
            target.z += distBoundary.y;
            result = false;
        }
        #endregion

        base.transform.localPosition = target;
        return result;
    }

    public void SetPos(Vector2 pos)
    {
        base.transform.localPosition = grid.GetVector3(pos);
    }

    public void ZeroPush()
    {
        push = Vector3.zero;
    }

    /// <summary>
    /// 최고 거리를 넘어서려는 지점은 넘어서 이동하지 않도록 조절하여 밀도록 명령합니다.
    /// </summary>
    /// <param name="pushTo">최대 밀 거리</param>
    public void AddPush(float pushTo) {
        AddPush(pushTo, -1f);
    }

    /// <summary>
    /// 목표 타겟이 거리를 넘어서려는 지점은 넘어서 이동하지 않도록 조절하여 밀도록 명령합니다.
    /// </summary>
    /// <param name="pushTo">최대 밀 거리</param>
    /// <param name="distMax"></param>
    public void AddPush(float pushTo, float distMax)
    {
        // With distMax set, the push is skipped if tarBest is already within distMax, and
        // otherwise limited to the remaining gap: distBest 3, distMax 1 and pushTo 5 push 2.
        if (distMax >= 0f)
        {
            if(distBest < distMax && tarBest)
            {
                return;
            }

            pushTo = Mathf.Min(Mathf.Max(0f, distBest - distMax), pushTo);
        }

        float angleRad = adjusted_angle * 0.017453292f;
        // The push goes along the current facing.
        push = push + new Vector2(Mathf.Sin(angleRad), Mathf.Cos(angleRad)) * pushTo;
    }

    /// <summary>
    /// Opens the combo window timeLength seconds from now; _check_attack(false) waits for it.
    /// </summary>
    public void SetTimeToCombo(float timeLength)
    {
        time_to_combo = Time.timeSinceLevelLoad + timeLength;
    }

    public void StartAirMode(float timeLength, float timeFade)
    {
        timeToAirMode = Time.timeSinceLevelLoad + timeLength;
        timeToAirModeFade = timeToAirMode + timeFade;
    }

    /// <summary>
    /// 0 during air time, then a linear ramp to 1 over the fade: with length 1 and fade 0.5, 1.25
    /// seconds in gives 0.5.
    /// </summary>
    public float GetMoveRateByAirMode()
    {
        if (timeToAirModeFade <= Time.timeSinceLevelLoad)
        {
            return 1f;
        }
        if (timeToAirMode < Time.timeSinceLevelLoad)
        {
            float eval = Time.timeSinceLevelLoad - timeToAirMode;
            return eval / (timeToAirModeFade - timeToAirMode);
        }
        return 0f;
    }
    #endregion

    #region etc modules
    /// <summary>
    /// Clears both the queued attack and the held button.
    /// </summary>
    public void CancelMustAttack()
    {
        mustAttack = -1;
        btnState = ButtonState.None;
    }

    public long GetNetCharUID()
    {
        if (unitInfo == null)
        {
            return -1;
        }
        return unitInfo.GetNetCharUID(sDBIdx);
    }

    /// <summary>
    /// True without a World; otherwise the unit must share World's DB index and be one of its
    /// heroes.
    /// </summary>
    public bool isMyAccountUnit 
    {
        get {
            if (World.single == null) return true;
            if (sDBIdx != World.single.DBIdx) return false;

            if (World.single.heroes != null)
            {
                foreach (UnitBattle unitHero in World.single.heroes)
                {
                    if (unitHero == this)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    public bool CheckFakePos(UnitBattle attacker)
    {
        if (fake_pos == null) return false;
        if (attacker.buffVal != null && (float)attacker.buffVal[(int)JDict.MagicEffectEltType.IgnoreFakePos] > 0f) return false;

        return true;
    }

    /// <summary>
    /// Position opponents should aim at, in the ground plane.
    /// </summary>
    public Vector2 GetPosForTar(UnitBattle attacker)
    {
        Vector3 vec = (CheckFakePos(attacker)) ? fake_pos.localPosition : base.transform.localPosition;
        return new Vector2(vec.x, vec.z);
    }
    #endregion

    #region 버프 재설정
    /// <summary>
    /// Recomputes stats from unit data, ratios and buffs while keeping the HP share: a unit at 50
    /// percent stays at 50 percent of the new maximum. Non-heroes then replace critical, dodge and
    /// hit with level-based values, higher for bosses.
    /// </summary>
    public void CalcAbility()
    {
        float hp_rate = GetCurHPRate();

        hpMax = Info.Dict.GetUnitAbility(unitInfo, JDict.AbilityType.MaxHP, 1, buffVal) * (float)ablityRatio * (float)maxhpRatio + (float)buffVal[(int)MagicEffectEltType.MaxHpIncrease];
        if (World.single) {
            hpMax = ((float)hpMax * World.single.GetAdditionalHPRatio(false));

            if (World.single.isLbyBattle && !friendly) {
                hpMax = (float)hpMax * (float)Info.Statics.m_fHP_LabirynthMonster;
            }
        }
        hp = (float)hpMax * hp_rate;

        attack = Info.Dict.GetUnitAbility(unitInfo, JDict.AbilityType.Attack, 1, buffVal) * (float)ablityRatio * (float)atkRatio;
        defence_physic = Info.Dict.GetUnitAbility(unitInfo, JDict.AbilityType.PhysicDefence, 1, buffVal) * (float)ablityRatio;
        defence_magic = Info.Dict.GetUnitAbility(unitInfo, JDict.AbilityType.MagicDefence, 1, buffVal) * (float)ablityRatio;
        critical_point = Info.Dict.GetUnitAbility(unitInfo, JDict.AbilityType.Critical, 1, buffVal) * (float)ablityRatio + (float)buffVal[(int)MagicEffectEltType.Critical];
        dodge_point = Info.Dict.GetUnitAbility(unitInfo, JDict.AbilityType.Dodge, 1, buffVal) * (float)ablityRatio + (float)buffVal[(int)MagicEffectEltType.Dodge];
        hit_point = Info.Dict.GetUnitAbility(unitInfo, JDict.AbilityType.Hit, 1, buffVal) * (float)ablityRatio + (float)buffVal[(int)MagicEffectEltType.Hit];
        skenergy_bonus = GetSkEnergyEffVal(MagicEffectEltType.SkEnergyReco);

        if (info.isHero == false) {
            byte unitlv = (byte)Info.Unit.GetUnitLv((int)unitInfo.m_nUnitExp);
            float pointVal = Info.Unit.GetEffPointVal(unitlv);
            float rateLv = Mathf.Min(1f, unitlv / GRADUATE_LV_JUNIOR);
            critical_point = pointVal * (isBoss ? 0.1f : 0.05f) * rateLv;
            dodge_point = pointVal * (isBoss ? 0.05f : 0.03f) * rateLv;
            hit_point = pointVal * (isBoss ? 0.05f : 0.03f) * rateLv;
        }
    }
    #endregion

    #region 버프를 입힘

    private void _adjust_guild_buff()
    {
        // Units without a guild (uid -1) get no guild buff.
        if (guildSkillInfo == null || guildSkillInfo.m_nGuildUID == -1)
        {
            return;
        }

        JDictGuildSkillInfo guildSkill = Info.Guild.GetGuildSkill((byte)guildSkillInfo.m_byGuildSkillIdx);
        if (guildSkill == null)
        {
            return;
        }

        World.single.AddBuff(guildSkill.m_sBuffID, this, (byte)guildSkillInfo.m_byGuildSkillLv, 1, true, false, 0);
    }

    /// <summary>
    /// In Letti arena, passives apply only to active, living units and, while loading, only to the
    /// starting hero.
    /// </summary>
    public bool isPassiveApply
    {
        get
        {
            if (World.single == null || World.single.m_eWorldType != World.Type.LettiArena) return true;
            if (PageLoading.obj && !World.single.isLettiArenaStartHero(this)) return false;
            if (!base.gameObject.activeSelf || state == State.Die) return false;
            return true;
        }
    }

    private void _adjust_passive_skill()
    {
        if(World.single.m_eWorldType == World.Type.LettiArena && isPassiveApply == false) return;

        if (passive_skill == null)
        {
            return;
        }

        byte lv = Info.GetSkillLevel(unitInfo, (short)passive_skill.m_sID);
        if (lv <= 0)
        {
            return;
        }

        // Passive buffs are flagged differently for raid enemies; party effects go to the whole
        // team.
        bool raidEnemy = World.single != null && World.single.CheckTypeRaid() && !friendly;
        foreach (short buff_id in passive_skill.m_listMagicEffect)
        {
            JDict.JDictMagicEffectInfo infoBuff = Info.MagicEff.GetEffect(buff_id);

            if (infoBuff != null) {
                if (infoBuff.m_isParty) {
                    World.single.AddTeamBuff(buff_id, this, lv, (byte)unitInfo.m_byUnitGrade, raidEnemy, false);
                } else {
                    World.single.AddBuff(buff_id, this, lv, (byte)unitInfo.m_byUnitGrade, raidEnemy, false, 0);
                }
            }
        }

        // Heroes whose resource name contains the listed string also get their special effect 0.
        if(info.isHero && info.m_strResource.ToLower().Contains("halsutail")) {
            World.single.AddBuff(info.GetSpecialEff(0), this, 1, 1, false, false, 0);
        }
    }

    /// <summary>
    /// If a tag skill is learned, its plain effects (no abnormal state, not special) go to the
    /// whole team, then a buff message is shown.
    /// </summary>
    private void _adjust_tag_buff()
    {
        if (!enable_tag_skill)
        {
            return;
        }

        byte lv = Info.GetSkillLevel(unitInfo, (short)tag_skill_info.m_sID);
        if (lv <= 0)
        {
            return;
        }

        for (int i = 0; i < tag_skill_info.m_listMagicEffect.Count; ++i)
        {
            JDictMagicEffectInfo buffInfo = Info.MagicEff.GetEffect((short)tag_skill_info.m_listMagicEffect[i]);
            if (buffInfo.m_eAbState == AbnormalState.None && buffInfo.m_bIsSpecial == false)
            {
                World.single.AddTeamBuff((short)tag_skill_info.m_listMagicEffect[i], this, lv, (byte)unitInfo.m_byUnitGrade, true, false);
            }
        }
        Info.ShowBuffMessage(this, tag_skill_info.m_eType, lv, (byte)unitInfo.m_byUnitGrade, tag_skill_info.m_listMagicEffect);                
    }

    /// <summary>
    /// Grants the perfect guard buff, clears both attack penalties so a counter can start at once,
    /// and adds the guard account skill buff at its learned level.
    /// </summary>
    public void PerfectGuard()
    {
        World.single.AddBuff((short)Info.MagicEff.perfectGuardEff.m_sID, this, (byte)Info.Unit.GetUnitLv((int)unitInfo.m_nUnitExp), 1, false, false, 0);
        penalty_def_in_atk = 0f;
        penalty_roll_in_hit = 0f;

        DictAccountSkillInfo accSkillInfo = Info.Skill.GetAccountSkillByType(AccountSkillType.Guard);
        if (accSkillInfo == null) {
            return;
        }

        byte lv = 1;
        if (dictAccountSkill != null && dictAccountSkill.ContainsKey(accSkillInfo.m_sSkillID))
        {
            lv = (byte)dictAccountSkill[accSkillInfo.m_sSkillID];
        }

        World.single.AddBuff((short)accSkillInfo.m_sEffectID, this, lv, 1, true, false, 0);

        // 보호막 정보 갱신
        if (PagePlay.obj)
        {
            PagePlay.obj.RefreshBuffIcon(this);
        }

        // 메시지 출력
        if (World.mainHero == this)
        {
            List<JShort> listBuff = new List<JShort>();
            listBuff.Add(accSkillInfo.m_sEffectID);
            Info.ShowBuffMessage(this, JDict.SkillType.Buff, lv, 1, listBuff);
        }
    }

    /// <summary>
    /// Stuns an attacker hit by a perfect guard; a rolling unit is stopped and faced toward tar
    /// first.
    /// </summary>
    public void StunByPerfectGuard(Vector2 tar)
    {
        if (cat == AniCat.Roll)
        {
            push = Vector2.zero;
            AngleToTarget(tar, true);
            ChangeState(State.Normal);   
        }
        World.single.AddBuff((short)Info.MagicEff.perfectStunEff.m_sID, this, (byte)Info.Unit.GetUnitLv((int)unitInfo.m_nUnitExp), 1, true, false, 0);
        // 보호막 정보 갱신
        if (PagePlay.obj)
        {
            PagePlay.obj.RefreshBuffIcon(this);
        }
    }

    /// <summary>
    /// Enemies get every enemy dungeon buff at their own level. Friendly units get tower and field
    /// effects at a mode-dependent level, weakened by the team's combined resistance.
    /// </summary>
    private void _adjust_dungeon_buff()
    {
        if (friendly == false)
        {
            if (World.single.allEnemyBuffID.Count > 0)
            {
                foreach (short buffID in World.single.allEnemyBuffID)
                {
                    JDictMagicEffectInfo effInfo = Info.MagicEff.GetEffect(buffID);
                    if (effInfo != null)
                    {
                        World.single.AddBuff((short)effInfo.m_sID, this, (byte)Info.Unit.GetUnitLv((int)unitInfo.m_nUnitExp), 1, true, false, 0);
                    }
                }
            }
        }
        else
        {
            #region 버프 개수만큼 갑시다.
            if(World.single.isTower && PageTower.buffExist){
                World.single.AddBuff(-97, this, 1, 1, true, true, 0);
            }

            if (World.single.fieldEffIDs.Count > 0)
            {
                int takeReference = 1;
                if (World.single.isLbyBattle)
                {
                    takeReference = World.single.lbyFieldLv;
                }
                else if (World.single.isTower)
                {
                    JDictTowerFloorInfo floorInfo = Info.Tower.GetFloorInfo(PageTower.curFloor);
                    takeReference = (floorInfo != null) ? (short)floorInfo.m_sFloorLevel : 1;
                }
                else if (World.single.m_eWorldType == World.Type.Raid)
                {
                    takeReference = World.single.raidLv;
                }
                else if (World.single.m_eWorldType == World.Type.Adventure)
                {
                    takeReference = World.single.dungeonLv;
                }
                else if (World.single.m_eWorldType == World.Type.WorldRaid)
                {
                    takeReference = Info.accountLv;
                }

                // Party type overrides the level chosen by world type.
                if (World.partyType == PartyType.GuildRaid)
                {
                    takeReference = World.single.guildRaidLv;
                }
                else if (World.partyType == PartyType.HeltantDef) {
                    takeReference = Info.accountLv;
                }

                int maxExp = Info.Unit.GetUnitMaxExp(takeReference);

                Dictionary<MagicEffectEltType, float> dicUnitImmune = new Dictionary<MagicEffectEltType, float>();
                // Resistance points from every team member accumulate in one dictionary.
                UnitBattle[] unitsAlive = World.single.GetUnitGroupForTeamBuff(this);

                if (unitsAlive != null)
                {
                    foreach (UnitBattle unitPick in unitsAlive)
                    {
                        if (unitPick == null) continue;

                        Info.GetUnitAbRegistPoints(unitPick.unitInfo, ref dicUnitImmune);
                    }
                }

                float acceptedUnitAbRegist;
                if (dicUnitImmune.TryGetValue(MagicEffectEltType.RegistAbnormal, out acceptedUnitAbRegist) == false)
                {
                    acceptedUnitAbRegist = 0f;
                }

                float addAbnormalRegist;
                if (dicUnitImmune.TryGetValue(MagicEffectEltType.ImmuneControl, out addAbnormalRegist) == false) {
                    addAbnormalRegist = 0f;
                }

                Dictionary<short, int> dicBuffCounter = new Dictionary<short, int>();
                foreach (short buffId in World.single.fieldEffIDs) {
                    JDictMagicEffectInfo effInfo = Info.MagicEff.GetEffect(buffId);
                    if (effInfo == null) continue;

                    float abnormalRatio = 1f;
                    if (effInfo.m_eAbState != AbnormalState.None) {
                        MagicEffectEltType immuneKind = AbStateInfo.getAbnormalImmuneType(effInfo.m_eAbState);

                        float observer;
                        if (dicUnitImmune.TryGetValue(immuneKind, out observer) == false) {
                            observer = 0f;
                        }

                        if (AbStateInfo.IsAbnormalControls(effInfo.m_eAbState)) {
                            observer = Mathf.Max(observer, addAbnormalRegist);
                        }

                        // An effect's strength is 1 minus the team's resistance ratio at the
                        // reference level, and fully resisted effects are skipped.
                        abnormalRatio = 1f - Info.Unit.GetMagicEffRatio(maxExp, observer + acceptedUnitAbRegist);
                        if (abnormalRatio <= 0) continue;
                    }

                    switch (World.partyType) {
                        case PartyType.Raid:
                            abnormalRatio *= World.single.raidAbstateRatio;
                            break;
                        case PartyType.GuildRaid:
                            abnormalRatio *= World.single.guildRaidAbstateRatio;
                            break;
                        case PartyType.WorldRaid_1:
                        case PartyType.WorldRaid_2:
                        case PartyType.WorldRaid_3:
                            abnormalRatio *= Info.GetWorldRaidStatCalcVal(Info.ERaidStatCalcType.eAbStateRatio);
                            break;
                        case PartyType.HeltantDef:
                            abnormalRatio *= World.single.heltantDefAbstateRaito;
                            break;
                    }

                    // A repeated field effect gets an occurrence counter of 0 the first time, then
                    // 1, 2 and so on, passed to AddBuffWithValRatio.
                    if (abnormalRatio > 0f) {
                        if (dicBuffCounter.ContainsKey((short)effInfo.m_sID) == false) {
                            dicBuffCounter.Add((short)effInfo.m_sID, 0);
                        } else {
                            ++dicBuffCounter[(short)effInfo.m_sID];
                        }
                        World.single.AddBuffWithValRatio((short)effInfo.m_sID, this, (byte)takeReference, 1, true, false, abnormalRatio, dicBuffCounter[(short)effInfo.m_sID]);
                    }
                }
            }
            #endregion
        }
    }

    /// <summary>
    /// Rebuilds the relation buff from unit scores and applies it only if it has elements.
    /// </summary>
    private void _adjust_relation_buff()
    {
        // 캐릭터 기본 점수 갱신
        relationEffInfo = Info.CreateRelationBuffEff((short)unitInfo.m_sUnitID, dictUnitScore);
        if (relationEffInfo != null)
        {
            if (relationEffInfo.m_listElt.Count > 0)
            {
                World.single.AddBuff((short)relationEffInfo.m_sID, this, 1, 1, false, false, 0);
            }
        }
    }

    /// <summary>
    /// Rebuilds the spirit skill buff from active spirits and applies it only if it has elements.
    /// </summary>
    private void _adjust_spirit_buff()
    {
        // 정령 극성 강화 스킬
        spiritEffInfo = Info.CreateSpiritSkillEff(dictSpiritActive);
        if (spiritEffInfo != null)
        {
            if (spiritEffInfo.m_listElt.Count > 0)
            {
                World.single.AddBuff((short)spiritEffInfo.m_sID, this, 1, 1, false, false, 0);
            }
        }
    }

    /// <summary>
    /// Rebuilds the costume buff from equipped costumes and applies it only if it has elements.
    /// </summary>
    private void _adjust_costume_buff()
    {
        costumeEffInfo = Info.CreateCostumeEff(unitInfo.m_listCostumeID);
        if (costumeEffInfo != null)
        {
            if (costumeEffInfo.m_listElt.Count > 0)
            {
                World.single.AddBuff((short)costumeEffInfo.m_sID, this, 1, 1, false, false, 0);
            }
        }
    }

    /// <summary>
    /// Friendly units in the eternity forest get the helper's first passive skill's party effects,
    /// with level 0 past the helper's promotion skill count. Units other than the entry unit also
    /// get the grade buff.
    /// </summary>
    private void _adjust_eternity_forest_buff()
    {
        if (World.single.m_eWorldType != World.Type.EternityForest) return;
        if (friendly == false) return;

        JUnitInfo helperInfo = PageEternityForest.helperUnit;
        if (helperInfo != null)
        {
            DictUnitInfo infoUnit = Info.Unit.GetUnit((short)helperInfo.m_sUnitID);
            JDictUnitPromotion infoPromotion = Info.Unit.GetUnitPromotion((byte)helperInfo.m_byUpgStep);
            if (infoUnit == null || infoPromotion == null) return;

            for (int i = 0; i < infoUnit.m_listSkill.Count; ++i)
            {
                byte lv = 0;
                if (i < helperInfo.m_listSkillLv.Count && i < infoPromotion.m_bySkillCnt)
                {
                    lv = (byte)helperInfo.m_listSkillLv[i];
                }
                DictSkillInfo infoSkill = Info.Skill.Get((short)infoUnit.m_listSkill[i]);
                if (infoSkill.m_eType != JDict.SkillType.Passive) continue;

                foreach (short buff_id in infoSkill.m_listMagicEffect)
                {
                    JDict.JDictMagicEffectInfo infoBuff = Info.MagicEff.GetEffect(buff_id);

                    if (infoBuff != null && infoBuff.m_isParty) {
                        World.single.AddBuff((short)buff_id, this, lv, (byte)helperInfo.m_byUnitGrade, false, false, 0);
                    }
                }
                break;
            }
        }

        if (info.m_sUnitID != (JShort)PageEternityForest.enterInfo.m_siUnitID) {
            byte eternityForestGrade = PageEternityForest.enterGrade;
            JDictEternityForestInfo infoEternityForest = Info.EternityForest.GetEternityForestInfo(eternityForestGrade);
            if (infoEternityForest == null) return;

            World.single.AddBuff((short)infoEternityForest.m_sBuffID, this, 1, 1, true, false, 0);
        }
    }

    /// <summary>
    /// The day's hero unit in the current dungeon type gets a buff generated from its unit data.
    /// </summary>
    private void _adjust_today_hero_buff()
    {
        short heroUnitID = Info.GetTodayHeroUnitID(World.single.CurrentDunType);
        if (heroUnitID == -1) return;
        if ((JShort)heroUnitID != this.info.m_sUnitID) return;

        JDictTodayHeroBuff infoTodayHeroBuff = Info.TodayHeroBuff.GetTodayHeroBuffByDunType(World.single.CurrentDunType);
        if (infoTodayHeroBuff == null) return;
        JDictMagicEffectInfo buffTodayHero = Info.MagicEff.GetEffect(infoTodayHeroBuff.m_sBuffID);
        todayHeroEffInfo = Info.CreateTodayHeroBuff(buffTodayHero, unitInfo, buffVal);
        World.single.AddBuff((short)todayHeroEffInfo.m_sID, this, 1, 1, true, false, 0);
    }

    #region LB 추가
    /// <summary>
    /// Applies the rage account skill buff at its learned level, refreshes icons and message, then
    /// starts the rage effects.
    /// </summary>
    void _adjust_rage_buff()
    {
        DictAccountSkillInfo accSkillInfo = Info.Skill.GetAccountSkillByType(AccountSkillType.Rage);
        if (accSkillInfo == null) {
            return;
        }

        byte lv = 1;
        if (dictAccountSkill != null && dictAccountSkill.ContainsKey(accSkillInfo.m_sSkillID)) {
            lv = (byte)dictAccountSkill[accSkillInfo.m_sSkillID];
        }

        // 기본 지원 버프
        _rage_buff_uid = World.single.AddBuff((short)accSkillInfo.m_sEffectID, this, lv, 1, true, false, 0);
        
        if (PagePlay.obj)
        {
            PagePlay.obj.RefreshBuffIcon(this);
        }


        // 메시지 출력
        if (World.mainHero == this)
        {
            List<JShort> listBuff = new List<JShort>();
            listBuff.Add(accSkillInfo.m_sEffectID);
            Info.ShowBuffMessage(this, JDict.SkillType.Buff, lv, 1, listBuff);
        }
        StartCoroutine(_adjust_rage_eff());
    }

    /// <summary>
    /// Starts the rage burst, then the looping effect 0.3 seconds later.
    /// </summary>
    IEnumerator _adjust_rage_eff()
    {
        Effect eff;

        // 기본 지원 이펙트
        eff = EffectSys.EffManager.single.Add("RageStart", base.transform);
        _rage_eff_uid[0] = eff.uid;

        yield return new WaitForSeconds(0.3f);

        eff = EffectSys.EffManager.single.Add("RageContinuous", base.transform);
        _rage_eff_uid[1] = eff.uid;

    }

    /// <summary>
    /// Removes the rage buff and both effects and marks rage off.
    /// </summary>
    void _clear_rage_buff()
    {
        World.single.ClearBuff(_rage_buff_uid);
        _rage_buff_uid = -1;

        for (int i = 0; i < _rage_eff_uid.Length; i++)
        {
            EffectSys.EffManager.single.RemoveEff(_rage_eff_uid[i]);
            _rage_eff_uid[i] = -1;
        }
       
    }

    /// <summary>
    /// Rage mode exists only in PVP and LenusAI: at or below the HP-rate threshold it turns on,
    /// above it turns off, and the UI effect follows.
    /// </summary>
    private void _check_rage_mode()
    {
        if (World.single == null) return;

        if ((World.single.m_eWorldType != World.Type.PVP) && (World.single.m_eWorldType != World.Type.LenusAI))
        {
            return;
        }
        
        if (GetCurHPRate() > (float)Info.Statics.m_fAdjustRageModeUnitHPRate)
        {
            if (_rage_buff_uid != -1)
            {
                _clear_rage_buff();
            }   
        }
        else
        {
            if (_rage_buff_uid == -1)
            {
                _adjust_rage_buff();
            }
        }

        if (PagePlayDungeon.obj)
            PagePlayDungeon.obj.ShowRageModeEff(friendly, !(_rage_buff_uid == -1));
    }
    #endregion
    #endregion

    #region cooltime
    /// <summary>
    /// Skill cooldown times cooltimeRate (10 x 1.1 = 11), scaled again for hero skills on monsters
    /// and halved for friendly units in the tutorial.
    /// </summary>
    public float GetCooltime(int index)
    {
        float cool = (float)skill_info[index].m_fCooltime * (float)cooltimeRate;
        if (info.isHero == false && skill_info[index].isHeroSkill) {
            cool *= (float)Info.Statics.m_fHeroMonsterSkillCooltimeRate;
        }
        if (World.single != null && World.single.isTutorial && friendly) {
            cool *= 0.5f;
        }

        return cool;
    }

    /// <summary>
    /// index는 스킬액션의 실제 index가 아니라 정보 배열의 idx이다.
    /// </summary>
    /// <param name="index"></param>
    public bool CheckUseSkill(int index, bool ignoreSkillEnergy = true)
    {
        if (cool_start == null || cool_start.Length <= index) return false;

        #region 쿨타임 체크
        if ((float)cool_start[index] + GetCooltime(index) >= Time.timeSinceLevelLoad) return false;

        #endregion

        #region 히어로가 익히지 않은 경우 체크
        if (CheckEnableSkill(index) == false) return false;
        #endregion

        #region Skill Energy checking.
        bool skEnergyRef = true;
        switch (index)
        {
            case 0:
                skEnergyRef = CheckSkillEnergy((float)Info.Statics.m_fSkillEnergySkillA, 0);
                break;
            case 1:
                skEnergyRef = CheckSkillEnergy((float)Info.Statics.m_fSkillEnergySkillB, 0);
                break;
            case 2:
                skEnergyRef = CheckSkillEnergy((float)Info.Statics.m_fSkillEnergySkillC, 0);
                break;
        }

        if (skEnergyRef == false && ignoreSkillEnergy == false) return false;
        #endregion

        return true;
    }

    /// <summary>
    /// Pays the energy cost of skills 0 to 2; other indices are free.
    /// </summary>
    public void UseSkillEnergyByIndex(int index)
    {
        switch (index)
        {
            case 0:
                UseSkillEnergy((float)Info.Statics.m_fSkillEnergySkillA, 0);
                break;
            case 1:
                UseSkillEnergy((float)Info.Statics.m_fSkillEnergySkillB, 0);
                break;
            case 2:
                UseSkillEnergy((float)Info.Statics.m_fSkillEnergySkillC, 0);
                break;
        }
    } 
    #endregion

    /// <summary>
    /// Re-registers with World and re-applies tint on re-enable once ready; a unit still in Blitz
    /// restarts its clip.
    /// </summary>
    void OnEnable()
    {
        if (ready)
        {
            _insert_world_list();
            AbnormalBodyColor();
        }

        if (this.state == State.Blitz){
            PlayAnimation(AniCat.Blitz);
        }
    }

    /// <summary>
    /// Unregisters from World, ends ghosting or restores shaders, and stops twinkling.
    /// </summary>
    void OnDisable()
    {
        _remove_world_list();
        
        if(isGhosting)
        {
            EndGhost();
        }
        else
        {
            _recover_shader();
        }

        twinkle = 0f;
    }

    /// <summary>
    /// Removes this unit's net uid from World's lookup.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (unitInfo != null && World.single)
        {
            World.single.dicCharUID.Remove(GetNetCharUID());
        }
    }

    /// <summary>
    /// Adds the unit to World's lists once; the registered flag matters because dicUnit.Add throws
    /// on a duplicate uid.
    /// </summary>
    private void _insert_world_list()
    {
        if (registered) return;
        if (World.single == null) return;

        registered = true;
        World.listUnit.Add(this);
        World.single.dicUnit.Add(uid, this);
        World.single.RegisterVertices(smr);

        if (friendly)
        {
            World.single.listFriendly.Add(this);
        }
        else
        {
            World.single.listEnemy.Add(this);
            if (World.single.m_eWorldType != World.Type.Adventure && World.single.m_eWorldType != World.Type.HeltantDef)
            {
                World.single.listEnemyZone.Add(this);
            }
        }
    }

    /// <summary>
    /// Mirror of _insert_world_list, guarded by the same flag.
    /// </summary>
    private void _remove_world_list()
    {
        if (registered == false) return;
        if (World.single == null) return;

        registered = false;
        World.listUnit.Remove(this);
        World.single.dicUnit.Remove(uid);

        if (friendly)
        {
            World.single.listFriendly.Remove(this);
        }
        else
        {
            World.single.listEnemy.Remove(this);
            if (World.single.m_eWorldType != World.Type.Adventure)
            {
                World.single.listEnemyZone.Remove(this);
            }
        }
    }

    /// <summary>
    /// Creates the HP gauge once, sized a little beyond the hit radius.
    /// </summary>
    private void _make_gauge() {
        if (this.gauge != null) return;

        GameObject objClone = Instantiate(World.single.prefab_gauge) as GameObject;
        this.gauge = objClone.GetComponent<Gauge>();
        this.gauge.SetOwner(base.transform, radiusHit + 0.2f);
    }

    /// <summary>
    /// Shows or hides the gauge, creating it if needed, and syncs its HP when shown.
    /// </summary>
    public void ActiveGauge(bool active)
    {
        if (this.gauge == null)
        {
            _make_gauge();
        }

        this.gauge.gameObject.SetActive(active);
        if (active)
        {
            this.gauge.SetRate(GetCurHPRate());
        }
    }

    #region hp
    /// <summary>
    /// Changes HP within [0, max], or [1, max] for buff changes on a living unit: 5 HP taking -20
    /// from a buff stays at 1.
    /// </summary>
    public void ChangeHP(float amount, bool byBuff = false)
    {
        if (hp == 0f) byBuff = false;
        hp = Mathf.Clamp((float)hp + amount, byBuff ? 1f : 0f, (float)hpMax);

        RefreshHpUI(byBuff, amount > 0f);
    }

    /// <summary>
    /// Sends the HP rate to the first matching UI: team page, forest enemy bar, main hero, main
    /// enemy bar, init portrait, another player's raid unit, hero portrait, or gauge.
    /// </summary>
    public void RefreshHpUI(bool byBuff = false, bool isHeal = false, bool init = false)
    {
        if (PagePlayTeam.obj)
        {
            PagePlayTeam.obj.SetHP(friendly, uid, GetCurHPRate(), byBuff, isHeal);
        }
        else if (World.single.m_eWorldType == World.Type.EternityForest && !friendly)
        {
            PagePlayDungeon.obj.SetEnemyHP(uid, GetCurHPRate(), byBuff, isHeal);
        }
        else if (PagePlayDungeon.obj == null)
        {
            return;
        }
        else if (this == World.mainHero)
        {
            PagePlayDungeon.obj.SetHPRate(GetCurHPRate());
            
            if (byBuff)
            {
                PagePlay.obj.PortraitHpChange(0, friendly, isHeal);
            }
            _check_rage_mode();
        }
        else if (World.single.enemies.Length > 0 &&
                 this == World.single.enemies[0] &&
                 PagePlayDungeon.obj.uiEnemyHPFrame.gameObject.activeSelf)
        {
            PagePlayDungeon.obj.SetHPRate(GetCurHPRate(), false);
            _check_rage_mode();
        }
        else if (init)
        {
            PagePlay.obj.PortraitHpChange(World.single.GetHeroIndex(unitInfo.m_nUnitUID, friendly), friendly, isHeal);
        }
        else if (World.single.CheckTypeRaid() && isMyAccountUnit == false)
        {
            EPotEff surfaceColor = EPotEff.None;
            if (byBuff)
            {
                surfaceColor = isHeal ? EPotEff.Heal : EPotEff.Damage;
            }

            PagePlayDungeon.obj.SetRaidHPRate(GetNetCharUID(), GetCurHPRate(), surfaceColor);
        }
        else if (byBuff && info.isHero)
        {
            if (unitInfo != null){
                PagePlay.obj.PortraitHpChange(World.single.GetHeroIndex(unitInfo.m_nUnitUID, friendly), friendly, isHeal);
            }
        }
        else if (gauge)
        {
            gauge.SetRate(GetCurHPRate());

            if (World.single.m_eWorldType == World.Type.HeltantDef)
            {
                PagePlay.obj.PortraitHpChange(World.single.GetHeroIndex(unitInfo.m_nUnitUID, friendly), friendly, isHeal);
            }
        }
    }
    #endregion

    #region Damaged process.
    /// <summary>
    /// Applies a hit: HP first. A living tuff unit only slides back if defending. Otherwise it
    /// cancels its attack, gets pushed, faces the attacker, dies or flinches (pain or knock-down),
    /// and checks whether its death ends the battle.
    /// </summary>
    public void Hit(Vector3 dirAtk, float dmg, float pushTo, float jumpTo, bool down, bool isFreeze, bool ignoreDownTuff)
    {
        #region hp 변화
        ChangeHP(-dmg);
        #endregion

        #region 무적.
        if (IsTuffMode(ignoreDownTuff) && (float)hp > 0f)
        {
            if (def_mode)
            {
                push = push + new Vector2(dirAtk.x, dirAtk.z) * pushTo;
            }
        }
        #endregion
        else
        {
            mustAttack = -1;
            #region 타겟이 맞았을 때 시간 조작.
            if (World.mainHero == this && World.cam.mode != FieldCamera.Mode.Normal)
            {
                World.cam.FadeOut(World.cam.mode, 0.3f);
            }
            #endregion

            #region 밀릴 주비
            push = push + new Vector2(dirAtk.x, dirAtk.z) * pushTo;
            #endregion

            #region 히트 방향으로 고개를 돌립니다.
            if (isFreeze == false && info.m_jActionInfo.heavy == false)
            {
                // Faces the attacker by taking the bearing of -dirAtk; slowed units turn at
                // slowDown * 0.2.
                float angleAsin = Mathf.Acos(-dirAtk.z) * 57.29578f;

                target_angle = (dirAtk.x < 0f) ? angleAsin : 360f - angleAsin;

                speed_angle = (slowDown < 1f) ? slowDown * 0.2f : 1f;

                _adjust_angle();
            }
            #endregion

            #region 만약 체력이 상실했으면 죽습니다.
            bool died = false;
            if ((float)hp <= 0f)
            {
                if (existDie || existDown)
                {
                    Die();

                    #region 캔슬
                    if (cat == AniCat.Down && jumpTo > 0f) JumpDown(jumpTo);
                    #endregion
                    died = true;
                }
            }
            #endregion

            #region 방어중일땐 리턴.
            // No flinch when dead, defending, frozen or under buff slot 56.
            if (died == false && def_mode == false && isFreeze == false && (float)buffVal[56] <= 0f)
            {
                bool setDown = down && existDown;
                float jumpEval = Mathf.Max(0f, jumpTo);
                // A hit in the air without new lift keeps the unit down and relaunches it at level
                // 1.
                if (jumpBegin != -1f && jumpTo == 0f)
                {
                    setDown = true;
                    jumpEval = 1f;
                }

                if (setDown)
                {
                    PlayAnimation(AniCat.Down);
                    if (jumpEval > 0f)
                    {
                        JumpDown(jumpEval);
                    }
                    else
                    {
                        SetAniSpd(slowDown);
                    }
                }
                else
                {
                    PlayAnimation(AniCat.Pain);
                    SetAniSpd(slowDown);
                }

                ChangeState(State.Pain);
            }
            #endregion

            #region SOUND
            // A killing blow ends the battle for: a friendly in PVP, the last-zone boss, any
            // versus death, team wipes in team modes, and raids; the loser finale then plays.
            if ((float)hp <= 0f)
            {
                bool finish = false;
                if (friendly)
                {
                    SoundContainer.single.Play(((sheep != null) ? "sheep" : info.m_strBodyType) + "_die");

                    if(World.single.m_eWorldType == World.Type.PVP || World.single.m_eWorldType == World.Type.GuildWarPVP)
                    {
                        finish = true;
                    }
                }
                else if (zone == World.last_zone && isBoss)
                {
                    finish = true;

                    if (World.single.m_eWorldType == World.Type.TWR_Battle)
                    {
                        World.single.TowerCollectEnemyRemainHP();
                    }
                }
                else if (World.single.m_eWorldType == World.Type.Abyss
                    || World.single.m_eWorldType == World.Type.TWR_Abyss
                    || World.single.m_eWorldType == World.Type.PVP
                    || World.single.m_eWorldType == World.Type.GuildWarPVP
                    || World.single.m_eWorldType == World.Type.LenusAI)
                {
                    finish = true;
                }
                else if (World.single.m_eWorldType == World.Type.MineRob
                    || World.single.m_eWorldType == World.Type.Arena
                    || World.single.m_eWorldType == World.Type.TWR_MineRob
                    || World.single.m_eWorldType == World.Type.TWR_Arena
                    || World.single.m_eWorldType == World.Type.LettiArena
                    || World.single.m_eWorldType == World.Type.Skirmish)
                {
                    #region PVP는 팀 전체가 전멸한 경우를 검사합니다.
                    if (World.single.IsDieAllTeam(friendly))
                    {
                        finish = true;
                    }
                    #endregion
                }
                else if (World.single.CheckTypeRaid())
                {
                    finish = true;
                }

                if (finish && World.m_attacker) {
                    FinalizeEffectForLoser();
                }
            }
            #endregion
        }
    }

    /// <summary>
    /// Closes the resurrection popup and plays the loser finale toward the recorded attacker.
    /// </summary>
    public void FinalizeEffectForLoser()
    {
        if (PageRessurection.obj != null)
        {
            PageMgr.RemoveTop(PageRessurection.obj);
        }
        if (World.m_attacker)
        {
            FinalizeEffectForLoser(World.m_attacker.transform);
        }
    }

    /// <summary>
    /// Plays the loser finale once: sounds, music fade, camera cut, slow motion, then kills the
    /// rest of this unit's team.
    /// </summary>
    public void FinalizeEffectForLoser(Transform tar)
    {
        if (onFinalizeEffect) return;
        onFinalizeEffect = true;
        Debug.Log("FinalizeEffectForLoser " + tar.name);

        SoundContainer.single.Play("finalhit");
        SoundContainer.single.Play("beasthuge_die");

        MusicContainer.single.FadeMute(3.35f, true);

        #region Etc.
        World.cam.win = !friendly;
        World.cam.SetTarget(World.m_attacker.transform, false);
        World.cam.StartSpecial(FieldCamera.Mode.Finalize, base.transform, 
            0f, 0.3f, 2.5f);

        World.single.AddTimerEventDelay(0.05f, 0f, 2.8f, 1f);
        #endregion

        #region 자신의 팀 전원을 사망시킨다.
        World.single.DieAllTeam(friendly, false);
        #endregion
    }
    #endregion

    #region 동작에 대한 데이터를 주고 받기 때문에 캡슐화하지 않는다.
    /// <summary>
    /// God mode comes from the flag, the god timer, or a disabled renderer.
    /// </summary>
    public bool IsGodMode()
    {
        return (_god_mode != (JByte)(byte)0 || Time.timeSinceLevelLoad < timeToGod || !(bool)smr.enabled);
    }

    /// <summary>
    /// Tuff comes from the flag, the tuff timer or Unattackable; with ignoreDownStand it is off
    /// while down or standing up.
    /// </summary>
    public bool IsTuffMode(bool ignoreDownStand = false)
    {
        #region 바닥에 엎드렸는지 여부에 따라
        if (ignoreDownStand)
        {
            if (cat == AniCat.Down || cat == AniCat.Stand)
            {
                return false;
            }
        }
        #endregion

        return (_tuff_mode != (JByte)(byte)0 || Time.timeSinceLevelLoad < (float)timeToTuff || (float)buffVal[(int)MagicEffectEltType.Unattackable] > 0f);
    }

    /// <summary>
    /// Write-only setters; read them through IsGodMode and IsTuffMode, which also check timers and
    /// buffs.
    /// </summary>
    public bool god_mode
    {
        set { _god_mode = (value) ? (byte)1 : (byte)0; }
    }

    public bool tuff_mode
    {
        set { _tuff_mode = (value) ? (byte)1 : (byte)0; }
    }

    public bool def_mode
    {
        get { return _def_mode != (JByte)(byte)0; }
        set { _def_mode = (value) ? (byte)1 : (byte)0; }
    }
    #endregion

    /// <summary>
    /// Kills the unit: it clears main hero first, then if active clears buffs, plays Die or Down,
    /// leaves the zone list and enters Die. A raid main hero's death takes the whole team down.
    /// </summary>
    public void Die()
    {
        bool referenceCamDie = World.mainHero == this;
        if (referenceCamDie)
        {
            World.mainHero = null;
        }

        #region GameObject가 비활성화 되어 있으면 취소합니다.
        if (base.gameObject.activeSelf == false) return;
        #endregion

        if (World.single)
        {
            World.single.ClearUnitBuff(uid);
        }

        PlayAnimation(existDie ? AniCat.Die : AniCat.Down);
        if (World.single)
        {
            World.single.listEnemyZone.Remove(this);
        }
        god_mode = true;
        ChangeState(State.Die);

        #region 레이드에서는 다른 캐릭터들도 받습니다.
        if (World.single && World.single.CheckTypeRaid() && referenceCamDie)
        {
            World.single.DieAllTeam(true, false);
        }
        #endregion
    }
   
    #region Damage management module.
    #region Hit module
    /// <summary>
    /// Drops at most one expired record per call (the break avoids changing the dictionary
    /// mid-loop), then checks hit_name.
    /// </summary>
    public bool ContainsHit(string hit_name)
    {
        foreach (KeyValuePair<string, float> rec in dicHit)
        {
            if (rec.Value <= Time.timeSinceLevelLoad)
            {
                dicHit.Remove(rec.Key);
                break;
            }
        }

        return dicHit.ContainsKey(hit_name);
    }

    /// <summary>
    /// Dictionary.Add throws when hit_name is already recorded, so check ContainsHit first.
    /// </summary>
    public void RecordHit(string hit_name, float timeLength)
    {
        dicHit.Add(hit_name, Time.timeSinceLevelLoad + timeLength);
    }
    #endregion

    /// <summary>
    /// Removes tied effects, either only the looping ones or all; the list is cleared either way.
    /// </summary>
    public void ClearLifeEff(bool onlyLoopEff)
    {
        if (onlyLoopEff)
        {
            foreach (int uid in listLifeEff)
            {
                Effect eff = EffManager.single.Get(uid);
                if (eff == null) continue;
                if (eff.is_loop == false) continue;

                EffManager.single.RemoveEffDelayed(uid);
            }
        }
        else
        {
            foreach (int uid in listLifeEff)
            {
                EffManager.single.RemoveEffDelayed(uid);
            }
        }

        if (listLifeEff.Count > 0)
        {
            listLifeEff.Clear();
        }
    }
    #endregion

    /// <summary>
    /// Takes the next uid before base setup.
    /// </summary>
    protected override void Awake()
    {
        uid = new_uid;
        new_uid++;
        base.Awake();
    }

    /// <summary>
    /// Frame tick. For friendly units, zoneless units or units in the main hero's zone, it runs
    /// pain rage, freezes, cooldown drain, target search and push decay. Soft move, the state
    /// delegate and idle glides follow.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if (friendly || zone == -1 || (World.mainHero && World.mainHero.zone == zone))
        {
            if (info.isHero || isBoss)
            {
                if (cat == AniCat.Pain)
                {
                    if ((float)painRage > (float)PAIN_RAGE_MAX)
                    {
                        timeToTuff = Time.timeSinceLevelLoad + 3f;
                        painRage = 0f;
                    }
                }
                else if ((float)painRage > 0f)
                {
                    painRage = Mathf.Max(0f, (float)painRage - (float)PAIN_RAGE_DEC_PER_SEC * Time.deltaTime);
                }
            }

            // Buff slot 40 freezes a living unit mid-animation; when it lifts, the unit returns to
            // Normal unless tagging, in pain or dead.
            isStopMotion = (float)buffVal[40] > 0f;
            if (isStopMotion && (float)hp > 0f)
            {
                isFreezeInLastFrame = true;
                push = Vector2.zero;
                animation.Stop();
                return;
            }

            if (isFreezeInLastFrame && (float)hp > 0f && !IsAvoidUnableState())
            {
                ChangeState(State.Normal);
                PlayAnimation(AniCat.Nor);
            }
            isFreezeInLastFrame = false;

            // Buff slot 42 holds a unit in idle unless it is in god mode or pain.
            if ((float)buffVal[42] > 0f && Watcher.IsEnableProcess() && !IsGodMode() && state != State.Pain)
            {
                if (state != State.Normal)
                {
                    ChangeState(State.Normal);
                }
                if (cat != AniCat.Nor)
                {
                    PlayAnimation(AniCat.Nor);
                }
            }

            // Buff slot 52 speeds every skill cooldown by its value per living opponent: 0.1 with
            // 3 opponents takes 0.3 extra seconds off per second.
            if ((float)buffVal[52] > 0f && World.single)
            {
                int countOppo = 0;
                if (!friendly)
                {
                    countOppo = World.single.listFriendly.Count;
                }
                else if (World.single.m_eWorldType == World.Type.Adventure || World.single.m_eWorldType == World.Type.TWR_Battle)
                {
                    countOppo = World.single.listEnemyZone.Count;
                }
                else
                {
                    countOppo = World.single.listEnemy.Count;
                }

                if (countOppo > 0)
                {
                    float reduce = (float)buffVal[52] * countOppo;
                    for (int i = 0; i < cool_start.Length; i++)
                    {
                        cool_start[i] = (float)cool_start[i] - Time.deltaTime * reduce;
                    }
                }
            }

            _SearchTarget();

            // Each frame the unit moves by push * deltaTime * 6 * slowDown and push shrinks by
            // that amount, about 10 percent per frame at 60 fps.
            if (push.sqrMagnitude > 0.01f)
            {
                Vector2 delta = push * Time.deltaTime * 6f * slowDown;
                push = push - delta;
                Move(new Vector3(delta.x, 0f, delta.y));
            }
        }

        _update_soft_move();

        if ((float)buffVal[42] > 0f && state == State.Normal)
        {
            return;
        }

        if (update_state[(int)state] != null)
        {
            update_state[(int)state]();
        }

        if (mustFreeMoving && !Watcher.IsEnableProcess())
        {
            _FreeMoving();
        }
    }

    /// <summary>
    /// Wraps the base animation change: it clears life effects and hold flags, handles the tag
    /// effect child and turn-backs, switches the move effect on step changes, cancels ghosting on
    /// attack or hit, and counts ani_uid.
    /// </summary>
    public override void PlayAnimation(AniCat catTo)
    {
        ClearLifeEff(false);

        if (catTo == AniCat.Nor)
        {
            slowDown = 1f;
            recEffChilds.Clear();
        }

        if (cat == AniCat.Tagin && catTo != AniCat.Tagin)
        {
            objEffChild.SetActive(true);
        }
        else if (catTo == AniCat.Tagout)
        {
            objEffChild.SetActive(false);
        }

        recent_hit_ani_uid = -1;
        charge_max_power = 0f;
        isMaintainAni = true;
        stop_life_timer = true;
        add_to_penalty_def = 0f;

        if (smr && !smr.enabled)
        {
            smr.enabled = true;
        }

        switch (catTo)
        {
            case AniCat.Down:
                checkCungEvt = true;
                break;
            case AniCat.Pain:
                jumpBegin = -1f;
                break;
        }

        // A pending turn-back spins the unit 180 degrees when the clip changes.
        if (nor_to_back)
        {
            nor_to_back = false;
            if (cat != catTo)
            {
                RotAngle(180f);
            }
        }

        bool wasStep = IsStepAni(AniCat.Max);
        bool toStep = IsStepAni(catTo);
        if (!wasStep && toStep)
        {
            _on_move_eff();
        }
        else if (wasStep && !toStep)
        {
            _off_move_eff();
        }

        if (nowEvt != null)
        {
            ani_uid += (byte)nowEvt.num_make_eff;
        }

        if (isGhosting)
        {
            if (IsAtkAni(catTo) || catTo == AniCat.Pain || catTo == AniCat.Down)
            {
                World.single.CutHideBuff(uid);
            }
        }

        AniCat catPrev = cat;
        base.PlayAnimation(catTo);

        // Entering Def from another clip must not stay paused from an earlier shield hold.
        if (catPrev != AniCat.Def && catTo == AniCat.Def && IsAniPaused())
        {
            ResumeAni();
        }

        ani_uid++;

        if (World.single && info.isHero)
        {
            World.single.ReplayPointAction(catTo, !friendly);
        }
    }

    /// <summary>
    /// Sets up the unit: it registers, picks the control tick, builds the state and AI tables,
    /// loads clips, then skill arrays and buffs. Order matters: cool_start must exist before
    /// _AdjustBuff, and stats before the HP restore.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        _insert_world_list();
        grid = World.grid;

        #region AI
        if (control_by == ControlBy.User || control_by == ControlBy.UserOnlyMove)
        {
            animation.cullingType = AnimationCullingType.AlwaysAnimate;
            update_base = new OnState(UpdateControl);
        }
        else if (control_by == ControlBy.AI)
        {
            animation.cullingType = AnimationCullingType.BasedOnRenderers;
            update_base = new OnState(UpdateAI);            
        }
        else if(control_by == ControlBy.Puppet)
        {
            animation.cullingType = AnimationCullingType.BasedOnRenderers;
            update_base = new OnState(UpdatePuppet);
        }

        this.moveSpeed = this.info.m_jActionInfo.move;
        _init_state();
        _init_ai_state();

        if (World.mainHero == this)
        {
            if (PagePlayDungeon.obj)
                PagePlayDungeon.obj.SetHPRate(GetCurHPRate());

            if (PagePlayAtk.obj)
                PagePlayAtk.obj.SetSkillIcon(this.skill_info, Info.GetEnableSkillList(this.unitInfo));
        }
        #endregion
        bool runAni = false;
        if (info.isHero)
        {
            runAni = ContainerSys.AniContainer.single.isExist(resUnit + "_run");
        }

        #region Step Animation
        // Heroes with a run clip run instead of step and lose the back step; a costume variant is
        // used when one exists.
        string aniStep = resUnit + ((runAni) ? "_run" : "_step");
        JDict.JDictCostumeInfo costumeInfo = null;
        string strCostume2 = null;

        if (unitInfo.m_sCostumeID != -1)
        {
            costumeInfo = Info.Costume.GetOriginalCostume((short)unitInfo.m_sCostumeID);
            if (costumeInfo != null)
            {
                strCostume2 = "_C" + costumeInfo.m_sCostumeID.ToString("000");
                if (ContainerSys.AniContainer.single.isExist(aniStep + strCostume2))
                {
                    aniStep = aniStep + strCostume2;
                }
            }
        }
        #endregion

        AddAniClip(AniCat.Step, aniStep);

        // Move-only units load just the step clip.
        if (control_by == ControlBy.UserOnlyMove)
        {
            return;
        }

        AddAniClip(AniCat.Pain, resUnit + "_pain");

        if (runAni)
        {
            this.moveSpeed = this.info.m_jActionInfo.run;
        }
        else
        {
            #region Back step animation
            string aniBack = resUnit + "_stepb";
            if(ContainerSys.AniContainer.single.isExist(aniBack))
            {
                existBackStep = true;
                AddAniClip(AniCat.StepBack, aniBack);
            }
            #endregion
        }

        // Field units move at 2 plus a third of their speed.
        if (control_by == ControlBy.LbyField) {
            this.moveSpeed = 2f + (this.moveSpeed / 3f);
        }

        #region 공격 동작 설정.
        for (int i = 0; i < info.m_jActionInfo.max_atk; i++)
        {
            string strAni = resUnit + "_atk" + i;
            string strEvt = strAni;

            // 공격모션파일을 찾아 봅니다.
            if (unitInfo.m_sCostumeID != -1)
            {
                costumeInfo = Info.Costume.GetOriginalCostume((short)unitInfo.m_sCostumeID);
                if (costumeInfo != null)
                {
                    strCostume2 = "_C" + costumeInfo.m_sCostumeID.ToString("000");
                    if (ContainerSys.AniContainer.single.isExist(strAni + strCostume2))
                    {
                        strAni = strAni + strCostume2;
                        strEvt = strEvt + strCostume2;
                    }
                }
            }

            AddAniClip(AniCat.Atk0 + i, strAni, strEvt);
        }
        #endregion

        #region 구르기
        string aniRoll = resUnit + "_roll";
        if (ContainerSys.EventContainer.single.isExist(aniRoll))
        {
            AddAniClip(AniCat.Roll, aniRoll, aniRoll);
        }
        else
        {
            AddAniClip(AniCat.Roll, aniRoll, "common_roll");
        }
        #endregion

        AddAniClip(AniCat.Def, resUnit + "_def", "common_def");
        AddAniClip(AniCat.Blocking, resUnit + "_blocking");

        #region TagIn
        string aniTagin = resUnit + "_tagin";
        if (ContainerSys.EventContainer.single.isExist(aniTagin))
        {
            AddAniClip(AniCat.Tagin, aniTagin, aniTagin);
        }
        else
        {
            AddAniClip(AniCat.Tagin, aniTagin, "common_tagin");
        }
        #endregion
        #region TagOut
        string aniTagOut = resUnit + "_tagout";
        if (ContainerSys.EventContainer.single.isExist(aniTagOut))
        {
            AddAniClip(AniCat.Tagout, aniTagOut, aniTagOut);
        }
        else
        {
            AddAniClip(AniCat.Tagout, aniTagOut);
        }
        #endregion

        if (this.catInit == AniCat.Blitz)
        {
            #region 블리츠
            string aniBlitz = resUnit + "_blitz";
            if (ContainerSys.EventContainer.single.isExist(aniBlitz))
            {
                AddAniClip(AniCat.Blitz, aniBlitz, aniBlitz);
            }
            else
            {
                AddAniClip(AniCat.Blitz, aniBlitz);
            }
            #endregion
        }

        #region 다운
        string aniDown = resUnit + "_down";
        existDown = ContainerSys.AniContainer.single.isExist(aniDown);
        if (existDown)
        {
            AddAniClip(AniCat.Down, aniDown);
            AddAniClip(AniCat.Stand, resUnit + "_stand");
        }
        #endregion

        #region Die.
        string aniDie = resUnit + "_die";
        existDie = ContainerSys.AniContainer.single.isExist(aniDie);
        if (existDie)
        {
            ani_names[(int)AniCat.Die] = aniDie;
            AddAniClip(AniCat.Die);
        }
        #endregion

        #region Warming
        if (friendly)
        {
            ani_names[(int)AniCat.Warming] = resUnit + "_warming";
            AddAniClip(AniCat.Warming);
        }
        #endregion

        // Slot 0 holds the normal attack and slots 1 onward the skills, all starting at 1.
        charged_power = new JFloat[skill_info.Count + 1];

        for (int i = 0; i < charged_power.Length; ++i) {
            charged_power[i] = 1f;
        }

        #region 특수 효과 증폭
        float rateRefEffSkill = 1f;
        JDictUnitGrade dicUnitGrade = Info.Unit.GetUnitGrade((byte)unitInfo.m_byUnitGrade);
        if (dicUnitGrade != null)
        {
            rateRefEffSkill = (float)dicUnitGrade.m_fSkillDamageRatio;
        }
        #endregion

        #region skill actions.
        if (skill_info.Count > 0)
        {
            _enable_skill = new JByte[skill_info.Count];
            cool_start = new JFloat[skill_info.Count];
            skill_add_damage = new JFloat[skill_info.Count];
            skill_damage_rate = new JFloat[skill_info.Count];

            #region Update hero's useable skill from server.
            List<short> listSkill = Info.GetEnableSkillList(unitInfo);
            if (listSkill != null)
            {
                for (int i = 0; i < skill_info.Count; i++)
                {
                    int idxSkillAni = (int)AniCat.Atk0 + first_spc + i;
                    string aniSkill = skill_info[i].m_strRes_Ani;
                    string evtSkill = skill_info[i].m_strRes_Evt;

                    #region 의상 체크
                    if (unitInfo.m_sCostumeID != (JShort)(-1))
                    {
                        JDict.JDictCostumeInfo infoCostume = Info.Costume.GetOriginalCostume((short)unitInfo.m_sCostumeID);
                        if (infoCostume != null)
                        {
                            string strCostumeApp = "_C" + infoCostume.m_sCostumeID.ToString("000");
                            if (ContainerSys.AniContainer.single.isExist(aniSkill + strCostumeApp))
                            {
                                aniSkill = aniSkill + strCostumeApp;
                                evtSkill = evtSkill + strCostumeApp;
                            }
                        }
                    }
                    #endregion

                    AddAniClip((AniCat)idxSkillAni, aniSkill, evtSkill);

                    // A skill is enabled when the server list contains it; it starts half cooled,
                    // or fully cooled for friendly units in the tutorial.
                    _enable_skill[i] = (listSkill.Contains((short)skill_info[i].m_sID)) ? (byte)1 : (byte)0;

                    cool_start[i] = Time.timeSinceLevelLoad - GetCooltime(i) * 0.5f;

                    if(World.single != null && World.single.isTutorial && friendly)
                    {
                        cool_start[i] = Time.timeSinceLevelLoad - GetCooltime(i);
                    }

                    #region 스킬 어빌리티
                    if (info.isHero == false)
                    {   // 몬스터
                        #region 몬스터
                        skill_damage_rate[i] = skill_info[i].m_fDamageRate;
                        if (skill_info[i].isHeroSkill)
                        {
                            // Monster hero-skill damage is multiplied by the factor to the power
                            // of the skill index.
                            skill_damage_rate[i] = (float)skill_damage_rate[i] * Mathf.Pow((float)Info.Statics.m_fMonsterSkillDamageRateFactor, i);
                        }
                        #endregion
                    }
                    else
                    {   // 플레이어
                        #region 플레이어
                        byte skillLv = Info.GetSkillLevel(unitInfo, (short)skill_info[i].m_sID);
                        if (skillLv == 0)
                        {
                            skill_add_damage[i] = 0f;
                            skill_damage_rate[i] = 1f;
                        }
                        else
                        {
                            // Added damage grows per level past 1 and scales by the grade's skill
                            // ratio.
                            skill_add_damage[i] = (float)skill_info[i].m_fAddDamage + (float)skill_info[i].m_fAddDamageGrowth * (skillLv - 1);
                            skill_add_damage[i] = (float)skill_add_damage[i] * rateRefEffSkill;

                            skill_damage_rate[i] = skill_info[i].m_fDamageRate;
                        }
                        #endregion
                    }
                    #endregion
                }

                int cntListSkill = listSkill.Count;
                for (int i = 0; i < cntListSkill; i++)
                {
                    DictSkillInfo infoSkill = Info.Skill.Get(listSkill[i]);
                    if (infoSkill != null
                        && infoSkill.m_eType == JDict.SkillType.Tag)
                    {
                        // Any tag skill in the learned list enables tag buffs.
                        _enable_tag_skill = (JByte)(byte)1;
                    }
                }
            }
            #endregion
        }
        #endregion

        _SetActiveAtFirst();
        _AdjustBuff();

        attack_ori = Info.Dict.GetUnitAbility(unitInfo, JDict.AbilityType.Attack, 1, null) * (float)ablityRatio * (float)atkRatio;

        // Carried HP overrides the fresh value; otherwise a carried HP share applies to the new
        // maximum.
        if (hp_prev != -1f)
        {
            hp = hp_prev;
            RefreshHpUI();
        }
        else if (hp_prev_rate != -1f)
        {
            hp = (float)hpMax * (float)hp_prev_rate;
            RefreshHpUI(false, false, true);
        }

        BuildBound();

        #region make gauge
        if(World.single && World.single.IsWorldTypeBattle() && !this.info.isHero 
            && this.control_by == ControlBy.AI && this.catInit != AniCat.Blitz && PagePlayTeam.obj == null)
        {
            _make_gauge();
        }
        #endregion

        #region 목표 시선 처리를 초기화해줍니다.
        // Initial facing comes from the placed rotation so the first turn starts from it.
        Vector3 vecDir = base.transform.TransformDirection(Vector3.forward);
        vecDir.y = 0f;
        vecDir.Normalize();
        float angleAsin = Mathf.Acos(vecDir.z) * 57.29578f;
        this.target_angle = (vecDir.x > 0f) ? angleAsin : -angleAsin;
        this.adjusted_angle = this.target_angle;
        #endregion

        if (catInit == AniCat.Blitz)
        {
            ChangeState(State.Blitz);
        }

        if (deactive_after_start)
        {
            base.gameObject.SetActive(false);
        }

        _PoolEvent();

    }

    /// <summary>
    /// Hides units that should not start on the field: user units that are not the first hero
    /// (other rules in PVP, raid and HeltantDef), and versus AI or puppets other than the enemy's
    /// first.
    /// </summary>
    private void _SetActiveAtFirst()
    {
        if (control_by == ControlBy.User)
        {
            bool isMainTarget = (World.single.heroes[0] == this);
            if (World.single.m_eWorldType == World.Type.PVP || World.single.m_eWorldType == World.Type.GuildWarPVP)
            {
                if (World.single.enemies != null)
                {
                    if (World.single.enemies[0] == this)
                    {
                        isMainTarget = true;
                    }
                }
            }
            else if (World.single.CheckTypeRaid())
            {
                if (World.mainHeroEx.Contains(this))
                {
                    isMainTarget = true;
                }
            }
            else if (World.single.m_eWorldType == World.Type.HeltantDef) {
                isMainTarget = true;
            }

            if (isMainTarget == false)
            {
                base.gameObject.SetActive(false);
            }
        }
        else if (control_by == ControlBy.AI)
        {
            switch(World.single.m_eWorldType)
            {
                case World.Type.TWR_Abyss:
                case World.Type.LenusAI:
                case World.Type.Abyss:
                case World.Type.PVP:
                case World.Type.EternityForest:
                    #region Not first hero of enemy yet.
                    if (World.single.enemies[0] != this)
                    {
                        base.gameObject.SetActive(false);
                    }
                    #endregion
                    break;
                case World.Type.LettiArena:
                    #region 레티아레나 시작하는 적만 나옵니다.
                    base.gameObject.SetActive(World.single.isLettiArenaStartHero(this));
                    #endregion
                    break;
            }
        }
        else if (control_by == ControlBy.Puppet)
        {
            switch (World.single.m_eWorldType)
            {
                case World.Type.LenusAI:
                    #region Not first hero of enemy yet.
                    if (World.single.enemies[0] != this)
                    {
                        base.gameObject.SetActive(false);
                    }
                    #endregion
                    break;
            }
        }
    }

    /// <summary>
    /// Rebuilds all buffs, then recalculates stats. Skill energy resets to half first, and
    /// CalcAbility must run last so the stats include every buff.
    /// </summary>
    private void _AdjustBuff()
    {
        InitSkillEnergy();

        if (World.single != null)
        {
            // 길드 스킬
            _adjust_guild_buff();

            // 던전 효과
            _adjust_dungeon_buff();

            _adjust_passive_skill();

            // 코스튬
            _adjust_costume_buff();

            // 유닛간의 관계 처리
            _adjust_relation_buff();

            // 정령 극성 강화
            _adjust_spirit_buff();

            _adjust_eternity_forest_buff();

            // 오늘의 영웅
            _adjust_today_hero_buff();
        }

        if (PagePlay.obj)
        {
            PagePlay.obj.RefreshBuffIcon(this);
        }

        #region calculate ability values by multipled buff.
        CalcAbility();
        #endregion
    }

    /// <summary>
    /// Rebuilds bounds from action data; the first bound sets height, hit radius and volume, and
    /// the road radius defaults to the hit radius.
    /// </summary>
    public void BuildBound()
    {
        #region 바운딩 박스 갱신
        listBound.Clear();
        foreach (BoundInfo boundInfo in info.m_jActionInfo.listBound)
        {
            listBound.Add(new BoundReal(base.transform, boundInfo));
        }

        if (info.m_jActionInfo.listBound.Count > 0)
        {
            BoundInfo boundInfoTmp = info.m_jActionInfo.listBound[0];
            height = (boundInfoTmp.pos_ex.y + boundInfoTmp.radius) * this.scale;
            radiusHit = boundInfoTmp.radius * this.scale;
            this.volume = this.radiusHit * this.radiusHit * this.height;
        }

        radiusRoad = (info.m_jActionInfo.ground > 0f) ? info.m_jActionInfo.ground * this.scale : radiusHit;
        #endregion
    }

    /// <summary>
    /// HP share, 0 for safe-tag checks under ForceMelee or IgnoreHate. Against a piercing hero it
    /// is halved for immune units, and raised for ordinary ones by 1 / (1 - reduction).
    /// </summary>
    public float GetCurHPRate(UnitBattle enemy = null, bool forSafeTag = false)
    {
        float result = (float)hp / (float)hpMax;

        #region Apply safe tag regulations
        if (forSafeTag)
        {
            // 폴리모프
            bool contain_Polymorph = (float)buffVal[(int)MagicEffectEltType.ForceMelee] > 0f
                || (float)buffVal[(int)MagicEffectEltType.IgnoreHate] > 0f;
            if (contain_Polymorph)
            {
                result = 0f;
            }
        }
        #endregion

        if (enemy != null && this.info.isHero && enemy.info.isHero)
        {
            if (enemy.info.m_bPierceUnit && this.info.m_bImmuneUnit)
            {
                result *= 0.5f;
            }

            if (enemy.info.m_bPierceUnit && !this.info.m_bImmuneUnit && !this.info.m_bPierceUnit)
            {
                result *= 1f / (1f - (float)Info.Statics.m_fDamageReduce_PierceToNormal);
            }
        }

        return result;
    }
}
