/*
 * Positions a camera every LateUpdate by blending a basic follow view with an optional special
 * view. The basic view is either a fixed-pitch follow with a secondary look offset, zoom and edge
 * clamping, or a raid layout that is rotated by angRaid and spaced by distance. StartSpecial sets
 * a timeline of delay, fade in, hold and fade out, and the matching _calc_ method writes the
 * shared ex_pos_cam, ex_pos_tar and ex_dir_up fields. LateUpdate turns elapsed time into a
 * cosine-eased rate and uses it to blend position, look direction and up vector, with quake and
 * zoom layered on top. Start also sets bloom and turns off shadows on some bush renderers.
 */
using UnityEngine;
using System.Collections.Generic;

public class FieldCamera : MonoBehaviour
{
    /// <summary>
    /// Seconds for the zoom ramp up and ramp down; with a 1 s hold, zoom rises over 0–0.15 s, stays
    /// full until 0.85 s and falls to zero at 1 s.
    /// </summary>
    private const float time_fade_zoom = 0.15f;

    /// <summary>
    /// Normal is an alias of None, so LateUpdate treats Normal as having no special mode.
    /// </summary>
    public enum Mode
    {
        None, 
        Exclusive, 
        Charge, 
        Blocking, 
        Scrolled, 
        Static, 
		Finalize, 
        Introduce, 
        Normal = None,
    }
    [HideInInspector]
    public Mode mode = Mode.None;
    /// <summary>
    /// Start of the special timeline in the clock chosen by _get_time; LateUpdate measures elapsed
    /// time t from here, and t is negative during the delay.
    /// </summary>
    float timeToMode;

    float timeFadeInLength;
    float timeFadeOutLength;
    /// <summary>
    /// Offset from timeToMode at which fade out starts (fade in plus hold); timeTotal adds the fade
    /// out. For example, fade 0.5 and hold 2 give 2.5 and 3.
    /// </summary>
    float timeFadeOut;
    float timeMaintain;
    float timeTotal;

    FieldGrid grid;

    public Transform target;
    [HideInInspector]
    public UnitBattle targetUnit = null;
    public float basic_target_height = 1f;
    public float basic_look_yaw = 40f;
    public float basic_look_dist = 11.5f;
    public float basic_max_h_tar_sec = 1.8f;
    public float basic_max_v_tar_sec = 1.5f;
    public Vector4 clipping = new Vector4(0f, 1.8f, 0f, 0f);

    /// <summary>
    /// Set by SetBasicTargetSec; while true, _calc_basic eases the look offset toward the secondary
    /// point at speed basic_spd_tar_sec.
    /// </summary>
    bool valideBasicPosTarSec = false;
    float basic_look_yaw_rad;
    float basic_spd_tar_sec;

    /// <summary>
    /// Smoothed offset added to the basic look target; it eases toward half the vector to the
    /// secondary point, clamped per axis.
    /// </summary>
    Vector3 basic_pos_tar_sec = Vector3.zero;
    float scr_ratio = 1f;
    float fov_h = 1f;
    float fov_v = 1f;
    /// <summary>
    /// Unit vector from the look target back and up to the camera; with a yaw of 40 it is about (0,
    /// 0.64, -0.77).
    /// </summary>
    Vector3 basic_scroll;
    Vector3 basic_pos_cam;
    Vector3 basic_pos_tar;
    Vector3 basic_pos_tar_sec_extern;

    [HideInInspector]
    public Transform ex_target;
    /// <summary>
    /// Special-mode camera, look point and up vector, written by the _calc_ method for the current
    /// mode and blended with the basic view in LateUpdate.
    /// </summary>
    Vector3 ex_pos_cam;
    Vector3 ex_pos_tar;
    Vector3 ex_dir_up;

    /// <summary>
    /// Exclusive offsets: euler angles and distance from the hero for the camera, and from the far
    /// end for the look point; negative distances place points behind along the rotated forward.
    /// </summary>
    public Vector2 ex_euler = new Vector2(35f, -40f);
    public Vector2 ex_euler_tar = new Vector2(10f, 10f);
    public float ex_dist = -4.5f;
    public float ex_dist_tar = -2f;
    public float ex_angle_up = 10f;

    public Vector2 ch_euler = new Vector2(45f, -35f);
    public Vector2 ch_euler_tar = new Vector2(10f, 40f);
    public float ch_dist = -3f;
    public float ch_dist_tar = -2f;
    public float ch_angle_up = 30f;

    [HideInInspector]
    public Vector3 sc_pos = Vector3.zero;
    [HideInInspector]
    public float angRaid;

    public float fn_dist = 6f;
    public float fn_upper = 1f;
    public float fn_pos_angle = 30f;
    public Vector2 fn_dir_up = new Vector2(0f, 1f);

    [HideInInspector]
    public bool win = true;
    /// <summary>
    /// Charge picks a side sign once per StartSpecial from the direction's x, mirroring yaw and
    /// roll so the shot keeps one side.
    /// </summary>
    bool unknown_positive = true;
    float positive = 1f;

    public FastBloom bloom;
    [HideInInspector]
    public bool enableUnitBrain = true;

    // blocking
    Vector3 pos_cam_bloking = new Vector3(2f, 1.5f, -2.5f);
    Vector3 pos_tar_bloking = new Vector3(0.5f, 1f, 0f);
    Vector3 up_bloking = new Vector3(0.15f, 1f, 0f);
    Vector3 up_bloking_ex = new Vector3(0.45f, 1f, 0f);

    // static
    [HideInInspector]
    public Vector3 posStatic = Vector3.zero;

    // introduce
    [HideInInspector]
    public Vector3 intro_euler_s = Vector3.zero;
    [HideInInspector]
    public Vector3 intro_euler_e = Vector3.zero;
    [HideInInspector]
    public Vector3 intro_look_s = Vector3.zero;
    [HideInInspector]
    public Vector3 intro_look_e = Vector3.zero;
    [HideInInspector]
    public Vector2 intro_dist = new Vector2(4f, 4f);
    [HideInInspector]
    public float intro_rate;

    // raid
    float raid_dist = 12f;
    float raid_min_dist = 5f;
    float raid_max_dist = 12f;

    Vector3 raid_min_look = new Vector3(0f, 1.7f, 0f);
    Vector3 raid_max_look = new Vector3(0.9f, 1.1f, 0f);
    Vector3 raid_min_pos = new Vector3(0f, 5.5f, -9f);
    Vector3 raid_max_pos = new Vector3(2.2f, 1.6f, -3.5f);
    Vector3 raid_prev_pos_cam = Vector3.zero;

    /// <summary>
    /// When the target changes with fade or is teleported, _calc_basic slides the look target from
    /// posReplacedPos to the target over one second.
    /// </summary>
    float timeToReplaceTar = 0f;
    Vector3 posReplacedPos = Vector3.zero;

    [HideInInspector]
    public bool isRaidFade = false;

    // cam quake
    float rateQuake = 0f;
    float densityQuake = 0f;
    float angleQuake = 0f;
    Vector2 prevQuake = Vector2.zero;

    // zoom
    float timeToZoom = 0f;
    /// <summary>
    /// A value of zero means no zoom is active; _calc_rate_zoom sets it back to zero when the zoom
    /// ends.
    /// </summary>
    float timeLengthToZoom = 0f;
    float zoomMax = 1f;
    float zoomHeight = 0f;

    // start, end extra
    [HideInInspector]
    public float start_extra = 1f;
    [HideInInspector]
    public float end_extra = 1f;

    /// <summary>
    /// Disables itself without a target until SetTarget runs. The horizontal look-offset limit is
    /// scaled by aspect, so 16:9 turns 1.8 into about 3.2.
    /// </summary>
    void Awake()
    {
        if (target == null)
            this.enabled = false;
        enableUnitBrain = true;

        // defines
        scr_ratio = (float)Screen.width / (float)Screen.height;
        Camera cam = GetComponent<Camera>();
        // The raid field of view is set before fov_v is derived, so all derived angles use it.
        if (World.single && World.single.m_eWorldType == World.Type.WorldRaid)
            cam.fieldOfView = 35f;
        fov_v = cam.fieldOfView * Mathf.Deg2Rad * 0.5f;
        // Horizontal half angle worked out from the vertical half angle and the aspect ratio. The
        // tangent scales linearly with the aspect, so any aspect ratio gives a valid angle.
        fov_h = Mathf.Atan(Mathf.Tan(fov_v) * scr_ratio);

        basic_max_h_tar_sec *= scr_ratio;
        basic_look_yaw_rad = basic_look_yaw * Mathf.Deg2Rad;
        basic_scroll = new Vector3(0f,
                                    Mathf.Sin(basic_look_yaw_rad),
                                    -Mathf.Cos(basic_look_yaw_rad));

    }

    void Start()
    {
        // Falls back to World.grid when no FieldGrid is found in the scene.
        grid = FindObjectOfType(typeof(FieldGrid)) as FieldGrid;
        if (grid == null && World.grid != null)
            grid = World.grid;
        // The bloom option must equal 1; dungeons whose lowercased name contains "canyon" get a
        // lower bloom threshold.
        if (Info.optionInfo.Get(JOptionInfo.EOptionType.Bloom) == 1)
        {
            bloom.enabled = true;

            if (World.single)
            {
                if (!string.IsNullOrEmpty(World.single.cur_dungeon_name))
                {
                    string sDungeonName = World.single.cur_dungeon_name.ToLower();
                    if (sDungeonName.Contains("canyon"))
                    {
                        bloom.threshhold = 0.35f;

                    }
                }
            }
        }
        if (World.grid != null)
        {
            Transform root = World.grid.transform;
            if (root)
            {
                List<Renderer> renderers = new List<Renderer>();
                Transform obj_low = root.FindChild("ObjLow");
                Transform obj_high = root.FindChild("ObjHigh");
                if (obj_low)
                    renderers.AddRange(obj_low.GetComponentsInChildren<Renderer>());
                if (obj_high)
                    renderers.AddRange(obj_high.GetComponentsInChildren<Renderer>());

                // Turns off shadows only on active renderers under ObjLow or ObjHigh whose name is
                // "Bush" followed by an integer, such as "Bush12"; a name like "BushTall" fails
                // TryParse and is left alone.
                foreach (Renderer ren in renderers)
                {
                    if (!ren)
                        continue;
                    if (!ren.gameObject.activeInHierarchy)
                        continue;
                    if (!ren.name.StartsWith("Bush"))
                        continue;
                    if (ren.shadowCastingMode == UnityEngine.Rendering.ShadowCastingMode.Off)
                        continue;
                    string number = ren.name.Remove(0, 4);
                    int tmp;
                    if (int.TryParse(number, out tmp))
                        ren.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                }
            }
        }
    }

    /// <summary>
    /// With fade and an existing target, records the old position so the look point glides to the
    /// new target. Re-enabling undoes the disable done in Awake.
    /// </summary>
    public void SetTarget(Transform tar, bool fade = false)
    {
        Debug.Log("<color='#88ff88'>Camera Target = " + tar.name + "</color>");
        if (fade && target)
        {
            timeToReplaceTar = Time.unscaledTime;
            posReplacedPos = target.localPosition;
        }
        target = tar;
        targetUnit = target.GetComponent<UnitBattle>();
        this.enabled = true;
    }

    /// <summary>
    /// Only reacts for the current target; the position at call time becomes the slide start, so
    /// calling it before moving the target makes the view glide to the new spot.
    /// </summary>
    public void TeleportTarget(Transform tar)
    {
        if (tar != target)
            return;
        timeToReplaceTar = Time.unscaledTime;
        posReplacedPos = target.localPosition;
    }

    /// <summary>
    /// Turns off the secondary look point; basic_pos_tar_sec then eases back to zero in
    /// _calc_basic.
    /// </summary>
    public void NoneBasicTargetSec()
    {
        if (!valideBasicPosTarSec)
            return;
        valideBasicPosTarSec = false;
        basic_spd_tar_sec = 0f;
    }

    /// <summary>
    /// Easing speed restarts from zero when the point is newly enabled or moves more than about
    /// 0.45 units (squared 0.2), so small moves keep the current speed.
    /// </summary>
    public void SetBasicTargetSec(Vector3 pos)
    {
        bool reset = !valideBasicPosTarSec;
        valideBasicPosTarSec = true;
        if ((basic_pos_tar_sec_extern - pos).sqrMagnitude > 0.2f)
            reset = true;
        basic_pos_tar_sec_extern = pos;
        if (reset)
            basic_spd_tar_sec = 0f;
    }

    /// <summary>
    /// Scrolled runs on scaled level time while other modes use unscaled time and keep playing at
    /// time scale 0. The choice reads the current mode, so StartSpecial must set mode before
    /// calling this.
    /// </summary>
    float _get_time()
    {
        if (mode == Mode.Scrolled)
            return Time.timeSinceLevelLoad;
        return Time.unscaledTime;
    }
    public void StartSpecial(Mode modeTo, Transform tar, float timeDelayTo, float timeFadeTo, float timeMaintainTo)
    {
        StartSpecial(modeTo, tar, timeDelayTo, timeFadeTo, timeFadeTo, timeMaintainTo);
    }

    /// <summary>
    /// Stops unit brains and clears movement for Exclusive, Finalize and Introduce; LateUpdate
    /// turns brains back on once fade out begins. posStatic captures the hero, not tar.
    /// </summary>
    public void StartSpecial(Mode modeTo, Transform tar, float timeDelayTo, float timeFadeInTo, float timeFadeOutTo, float timeMaintainTo)
    {
        mode = modeTo;
        ex_target = tar;
        timeToMode = _get_time() + timeDelayTo;
        timeFadeInLength = timeFadeInTo;
        timeFadeOutLength = timeFadeOutTo;
        timeMaintain = timeMaintainTo;
        timeFadeOut = timeFadeInLength + timeMaintain;
        timeTotal = timeFadeOut + timeFadeOutLength;

        unknown_positive = true;
        start_extra = 1f;
        end_extra = 1f;

        posStatic = target.localPosition;
        if (mode == Mode.Exclusive || mode == Mode.Finalize || mode == Mode.Introduce)
        {
            enableUnitBrain = false;
            foreach (UnitBattle ub in World.listUnit)
            {
                if (!ub)
                    continue;
                ub.mustMoving = false;
                ub.btnState = UnitBattle.ButtonState.None;
            }
        }
        // The _calc_ calls here fill ex_pos_cam at progress 0 before any LateUpdate, so the flare
        // spawns where the special camera will start.
        if (Info.quality_shadow > 1)
        {
            if (mode == Mode.Blocking)
            {
                _calc_bloking(0f);
                Vector3 dir = target.TransformDirection(Vector3.forward);
                Vector3 genParticle = ex_pos_cam + dir.normalized * -1f;
                FieldFlare.obj.Generate(genParticle);

            }
            else if (mode == Mode.Exclusive)
            {
                _calc_exclusive(0f);
                Vector3 dir = ex_target.localPosition - target.transform.localPosition;
                Vector3 genParticle = ex_pos_cam + dir.normalized * 2f;
                FieldFlare.obj.Generate(genParticle);
            }
            else if (mode == Mode.Finalize)
            {
                Vector3 genParticle = (target.transform.localPosition + ex_target.localPosition) * 0.5f;
                FieldFlare.obj.Generate(genParticle);
            }
        }
    }

    /// <summary>
    /// Only acts when mode matches and fade out has not begun. Setting timeFadeOut to now starts
    /// the fade on the next frame, and zeroing fade in keeps the fade-in branch from catching t.
    /// </summary>
    public void FadeOut(Mode modeTo, float timeLength)
    {
        if (mode != modeTo)
            return;
        float t = _get_time() - timeToMode;
        if (t >= timeFadeOut)
            return;
        timeFadeInLength = 0f;
        timeFadeOut = t;
        timeFadeOutLength = timeLength;
    }

    /// <summary>
    /// Raid grids recompute angRaid each frame before any basic or special calculation reads it.
    /// </summary>
    public void LateUpdate()
    {
        if (grid.for_raid)
        {
            angRaid = World.GetRaidAngle(target);
        }

        float rate = 0f;
        float t = _get_time() - timeToMode;
        if (mode != Mode.None)
        {
            // With fade in 0.5, hold 2 and fade out 0.5, the delay gives rate 0, t = 0.25 gives
            // 0.5, t = 1 gives 1 and t = 2.75 gives 0.5.
            if (t < 0)
            {
            }
            else if (t < timeFadeInLength)
            {
                rate = t / timeFadeInLength;
            }
            else if (t < timeFadeOut)
            {
                rate = 1f;
            }
            else if (t < timeFadeOut + timeFadeOutLength)
            {
                enableUnitBrain = true;
                rate = 1f - (t - timeFadeOut) / timeFadeOutLength;
            }
            else
            {
                // Past the end the timeline is finished: rate drops to zero and mode goes back to
                // None, so the next frame uses only the basic view.
                rate = 0f;
                if (mode == Mode.Finalize)
                {
                    ContainerSys.MusicContainer.single.stopFading = true;
                    ContainerSys.MusicContainer.single.Stop();
                }
                else if (mode == Mode.Exclusive)
                {
                    // 시네마틱 종료시에 체크시작
                    if (World.single)
                        PageMgr.CheckAutoStartTalkBox(JDict.EAutoStartType.eEndCinematic, Info.curSelectedDunID.ToString() + "," + World.mainHero.zone.ToString(), false);
                }
                enableUnitBrain = true;
                mode = Mode.None;
            }
        }

        // The basic view is skipped only when the special view fully covers it; Scrolled always
        // needs it because _calc_scrolled reads basic_pos_tar.
        if (rate != 1f || mode == Mode.Scrolled)
        {
            if (grid.for_raid)
                _calc_basic_raid();
            else
                _calc_basic();
        }

        Vector3 posExtraQuake = _calc_pos_quake();

        // The pure basic path adds the zoom-scaled secondary offset to the look point, matching
        // how _calc_basic placed the camera.
        if (rate == 0f)
        {
            transform.localPosition = basic_pos_cam + posExtraQuake;
            transform.LookAt(basic_pos_tar + basic_pos_tar_sec * _calc_rate_zoom_scroll() + posExtraQuake, Vector3.up);
            return;
        }

        // Progress t / timeTotal runs 0..1 over the whole timeline, delay excluded, for the modes
        // that animate with it.
        switch (mode)
        {
            case Mode.Exclusive: _calc_exclusive(t / timeTotal); break;
            case Mode.Blocking: _calc_bloking(t / timeTotal); break;
            case Mode.Scrolled: _calc_scrolled(); break;
            case Mode.Static: _calc_static(); break;
            case Mode.Charge: _calc_charge(); break;
            case Mode.Introduce: _calc_introduce(); break;
            case Mode.Finalize: _calc_finalize(t / timeTotal); break;
        }

        // Cosine ease in and out: 0.25 becomes about 0.146, while 0.5 and 1 stay the same.
        rate = 0.5f - Mathf.Cos(rate * Mathf.PI) * 0.5f;

        float basicRate = 1f - rate;
        Vector3 posBlending = basic_pos_cam * basicRate + ex_pos_cam * rate;

        posBlending += posExtraQuake;
        transform.localPosition = posBlending;

        // Look directions are slerped as unit vectors rather than lerping points, so turning stays
        // even when the two look points are at very different distances.
        Vector3 lkTarget00 = basic_pos_tar + basic_pos_tar_sec - posBlending;
        Vector3 lkTarget01 = ex_pos_tar - posBlending;
        Vector3 lkTarget02 = Vector3.Slerp(lkTarget00.normalized, lkTarget01.normalized, rate);
        posBlending += lkTarget02;

        Vector3 up = Vector3.Slerp(Vector3.up, ex_dir_up, rate);
        transform.LookAt(posBlending, up);
    }

    /// <summary>
    /// Orbits sc_pos around the target by the raid angle while still looking at the basic look
    /// point.
    /// </summary>
    void _calc_scrolled()
    {
        Quaternion angleY = Quaternion.Euler(0f, angRaid, 0f);
        ex_pos_cam = target.localPosition + angleY * sc_pos;
        ex_pos_tar = basic_pos_tar;
        ex_dir_up = Vector3.up;
    }

    /// <summary>
    /// Offsets are in the target's local frame; ex_rate scales only the camera offset, and the up
    /// vector tilts from up_bloking to up_bloking_ex over the timeline.
    /// </summary>
    void _calc_bloking(float rate)
    {
        float ex_rate = start_extra * (1f - rate) + end_extra * rate;

        ex_pos_tar = target.localPosition + target.localRotation * pos_tar_bloking;
        ex_pos_cam = target.localPosition + target.localRotation * pos_cam_bloking * ex_rate;
        ex_dir_up = target.localRotation * Vector3.Lerp(up_bloking, up_bloking_ex, rate);
    }

    /// <summary>
    /// The direction is the target's flattened forward, so it is at most 1 long and is always
    /// extended to 6 units.
    /// </summary>
    void _calc_charge()
    {
        Vector3 posStart = target.localPosition;
        Vector3 posEnd = posStart + target.localRotation * Vector3.forward;
        posEnd.y = posStart.y;
        Vector3 challenger = posEnd - posStart;

        if (challenger.sqrMagnitude < 36f)
        {
            challenger.Normalize();
            posEnd = posStart + challenger * 6f;
        }
        else
        {
            challenger.Normalize();
        }

        // After the first frame, updates stop once fade out begins, which freezes the shot the
        // camera fades back from.
        if (unknown_positive)
        {
            unknown_positive = false;
            positive = challenger.x < 0f ? -1f : 1f;
        }
        else
        {
            float t = _get_time() - timeToMode;
            if (t >= timeFadeOut) // except on fade out 
                return;
        }
        Vector3 horizon = new Vector3(challenger.x, 0f, challenger.z);
        horizon.Normalize();
        // Yaw comes from the flattened direction: acos(z) gives 0–180 and is mirrored when x ≤ 0,
        // so (1,0,0) gives 90 and (-1,0,0) gives 270. Because horizon is normalized, pitch comes
        // out as 0 or the equivalent 360.
        float raid = Mathf.Acos(horizon.z) * Mathf.Rad2Deg;
        float raidY = horizon.x > 0f ? raid : 360f - raid;
        raid = Mathf.Acos(Mathf.Min(1f, horizon.magnitude)) * Mathf.Rad2Deg;
        float raidX = challenger.y > 0f ? raid : 360f - raid;

        Quaternion angle = Quaternion.Euler(raidX, raidY, 0f);
        ex_pos_cam = posStart + angle * Quaternion.Euler(ch_euler.x, ch_euler.y * positive, 0f) * (new Vector3(0f, 0f, ch_dist));
        ex_pos_tar = posEnd + angle * Quaternion.Euler(ch_euler_tar.x, ch_euler_tar.y * positive, 0f) * (new Vector3(0f, 0f, ch_dist_tar));

        // Horizon turned 90° about Y crossed with the direction gives world up, for example
        // (0,0,1) × (1,0,0) = (0,1,0); it is then rolled about the direction by ch_angle_up on the
        // chosen side.
        Vector3 horizon_charlenger = Quaternion.AngleAxis(90f, Vector3.up) * horizon;
        Vector3 up_charlenger = Vector3.Cross(challenger, horizon_charlenger);
        ex_dir_up = Quaternion.AngleAxis(ch_angle_up * positive, challenger) * up_charlenger;
    }

    /// <summary>
    /// Same framing as Charge but aimed at ex_target, with a minimum 6-unit span; the roll grows by
    /// 10° over the timeline.
    /// </summary>
    void _calc_exclusive(float rate)
    {
        Vector3 posStart = target.localPosition;
        Vector3 posEnd = ex_target.localPosition;
        posEnd.y = posStart.y;
        Vector3 challenger = posEnd - posStart;

        if (challenger.sqrMagnitude < 36f)
        {
            challenger.Normalize();
            posEnd = posStart + challenger * 6f;
        }
        else
        {
            challenger.Normalize();
        }

        Vector3 horizon = new Vector3(challenger.x, 0f, challenger.z);
        horizon.Normalize();
        float raid = Mathf.Acos(horizon.z) * Mathf.Rad2Deg;
        float raidY = horizon.x > 0f ? raid : 360f - raid;
        raid = Mathf.Acos(Mathf.Min(1f, horizon.magnitude)) * Mathf.Rad2Deg;
        float raidX = challenger.y > 0f ? raid : 360f - raid;
        Quaternion angle = Quaternion.Euler(raidX, raidY, 0f);

        ex_pos_cam = posStart + angle * Quaternion.Euler(ex_euler) * (new Vector3(0f, 0f, ex_dist));
        ex_pos_tar = posEnd + angle * Quaternion.Euler(ex_euler_tar) * (new Vector3(0f, 0f, ex_dist_tar));

        Vector3 horizon_charlenger = Quaternion.AngleAxis(90f, Vector3.up) * horizon;
        Vector3 up_charlenger = Vector3.Cross(challenger, horizon_charlenger);
        ex_dir_up = Quaternion.AngleAxis(ex_angle_up + rate * 10f, challenger) * up_charlenger;
    }

    /// <summary>
    /// Orbits the raised midpoint once over timeTotal. With fn_pos_angle 30 and fn_dist 6, the
    /// camera offset before yaw is (0, 3, -5.2).
    /// </summary>
    void _calc_finalize(float rate)
    {
        Vector3 posScr = target.localPosition;
        Vector3 posTar = ex_target.localPosition;
        Vector3 posMid = (posScr + posTar) * .5f;
        posMid.y += fn_upper;
        Quaternion angY = Quaternion.AngleAxis(rate * 360f, Vector3.up);
        Vector3 meme = Vector3.back;
        meme = Quaternion.AngleAxis(fn_pos_angle, Vector3.right) * meme * fn_dist;
        ex_pos_cam = posMid + angY * meme;
        ex_pos_tar = posMid;
        ex_dir_up = angY * new Vector3(fn_dir_up.x, fn_dir_up.y, 0f);
    }

    /// <summary>
    /// Rebuilds the basic view on the hero's position captured by StartSpecial, so the camera holds
    /// that spot while the hero moves.
    /// </summary>
    void _calc_static()
    {
        ex_dir_up = Vector3.up;
        ex_pos_tar = posStatic;
        ex_pos_tar.y += basic_target_height;
        Quaternion angleY = Quaternion.Euler(0f, angRaid, 0f);
        ex_pos_cam = ex_pos_tar + angleY * basic_scroll * basic_look_dist;
    }

    /// <summary>
    /// Driven by intro_rate rather than the timeline; it blends rotation, the look point from
    /// posStatic to ex_target's world position, the look offset and the distance.
    /// </summary>
    void _calc_introduce()
    {
        Quaternion start_rot = Quaternion.Euler(intro_euler_s);
        Quaternion end_rot = Quaternion.Euler(intro_euler_e);
        Quaternion mix_rot = Quaternion.Lerp(start_rot, end_rot, intro_rate);
        ex_dir_up = mix_rot * Vector3.up;
        ex_pos_tar = Vector3.Lerp(posStatic, ex_target.transform.position, intro_rate) + mix_rot * Vector3.Lerp(intro_look_s, intro_look_e, intro_rate);
        ex_pos_cam = ex_pos_tar + mix_rot * Vector3.back * Mathf.Lerp(intro_dist.x, intro_dist.y, intro_rate);
    }

    void _calc_basic()
    {
        float rate = 1f;
        // Replacement slide progress: 0 at the swap and 1 after one second; with no replacement
        // recorded it stays 1.
        if (timeToReplaceTar > 0f)
            rate = Mathf.Min(Time.unscaledTime - timeToReplaceTar, 1f);

        if (rate == 1f)
            basic_pos_tar = target.localPosition;
        else
            basic_pos_tar = posReplacedPos * (1f - rate) + target.localPosition * rate;
        basic_pos_tar.y += basic_target_height + zoomHeight * _calc_rate_zoom();

        Vector3 pos_tar_sec_max;
        // Half the vector to the secondary point, each horizontal axis clamped by the direction's
        // share of its limit. For example, (4,0) clamps x to basic_max_h_tar_sec and z to 0;
        // height is left unclamped.
        if (valideBasicPosTarSec)
        {
            pos_tar_sec_max = basic_pos_tar_sec_extern;
            pos_tar_sec_max.y += basic_target_height;
            pos_tar_sec_max -= basic_pos_tar;
            pos_tar_sec_max *= 0.5f;
            Vector2 v2 = new Vector2(pos_tar_sec_max.x, pos_tar_sec_max.z);
            Vector2 v2n = v2.normalized;
            v2n.x = Mathf.Abs(v2n.x * basic_max_h_tar_sec);
            v2n.y = Mathf.Abs(v2n.y * basic_max_v_tar_sec);
            pos_tar_sec_max.x = Mathf.Clamp(v2.x, -v2n.x, v2n.x);
            pos_tar_sec_max.z = Mathf.Clamp(v2.y, -v2n.y, v2n.y);
        }
        else
        {
            pos_tar_sec_max = Vector3.zero;
        }

        // The easing factor grows 0.05 per second up to 1 and is applied each frame, so the offset
        // catches up faster over time.
        basic_spd_tar_sec = Mathf.Min(1f, basic_spd_tar_sec + Time.unscaledDeltaTime * 0.05f);
        basic_pos_tar_sec += (pos_tar_sec_max - basic_pos_tar_sec) * basic_spd_tar_sec;
        float rate_zoom = _calc_rate_zoom();
        float basic_look_dist_zoom = basic_look_dist * zoomMax;
        // The distance blends from a fixed 11.5 toward basic_look_dist × zoomMax; zoomMax 0.5 at
        // full zoom with a distance of 11.5 gives 5.75.
        float basic_look_dist_real = 11.5f * (1f - rate_zoom) + basic_look_dist_zoom * rate_zoom;
        basic_pos_cam = basic_pos_tar + basic_pos_tar_sec * _calc_rate_zoom_scroll() + basic_scroll * basic_look_dist_real;
        _basic_clamp();
    }

    /// <summary>
    /// A distance of 8.5 gives rate 0.5, sin 0.707 for the camera and 0.293 for the look point, so
    /// the camera shifts early and the look point late.
    /// </summary>
    void _calc_basic_raid()
    {
        raid_dist = World.GetDistanceRaid(target);
        float rate_dist = (raid_dist - raid_min_dist) / (raid_max_dist - raid_min_dist);
        rate_dist = Mathf.Clamp(rate_dist, 0f, 1f);
        float cos_rate = 1f - Mathf.Cos(rate_dist * Mathf.PI * 0.5f);
        float sin_rate = Mathf.Sin(rate_dist * Mathf.PI * 0.5f);
		Vector3 posCam = Vector3.Lerp(raid_min_pos, raid_max_pos, sin_rate);
		Vector3 posTar = Vector3.Lerp(raid_min_look, raid_max_look, cos_rate);

		Quaternion angleY = Quaternion.Euler(0f, angRaid, 0f);
		Vector3 posTarOrg = target.localPosition;
        Vector3 posCamOrg = posTarOrg + angleY * posCam;
		posTarOrg += angleY * posTar;

        // During a raid fade the camera moves at most 16 units per second from last frame's
        // position.
        if (isRaidFade)
            basic_pos_cam = Vector3.MoveTowards(raid_prev_pos_cam, posCamOrg, Time.unscaledDeltaTime * 16f);
        else
            basic_pos_cam = posCamOrg;
        raid_prev_pos_cam = basic_pos_cam;
        basic_pos_tar = posTarOrg;
    }

    /// <summary>
    /// Runs only when last frame's camera is at height 7 or above. It pushes the view so frustum
    /// edges cast to ground level y = 0 stay inside the clipping margins.
    /// </summary>
    void _basic_clamp()
    {
        if (transform.localPosition.y < 7f)
            return;
        float add = -basic_look_yaw_rad - fov_v;
        Vector3 scroll = new Vector3(0f, Mathf.Sin(add), Mathf.Cos(add));// behind straight

        // The distance along the lower frustum edge to y = 0 is cam.y / -scroll.y; when that
        // ground point's z is short of clipping.y, camera and target move forward together.
        float clip = clipping.y - (basic_pos_cam.z + scroll.z * (basic_pos_cam.y / -scroll.y));
        if (clip > 0)
        {
            basic_pos_cam.z += clip;
            basic_pos_tar.z += clip;
        }

        // A custom_max_z of -1 means no limit; otherwise the look target is kept at or below it.
        if (grid.custom_max_z != -1)
        {
            clip = basic_pos_tar.z - grid.custom_max_z;
            if (clip > 0)
            {
                basic_pos_cam.z -= clip;
                basic_pos_tar.z -= clip;
            }
        }

        // The left half checks the left frustum edge against clipping.x, and the right half checks
        // the right edge against the grid width minus clipping.z.
        add = -basic_look_yaw_rad + fov_v;
        Vector3 rasteral = new Vector3(Mathf.Sin(fov_h), Mathf.Sin(add), 0f);
        float pos_max_x = grid.sizeX * FieldGrid.PART_V;
        if (basic_pos_cam.x < pos_max_x * 0.5f)
        {
            clip = clipping.x - (basic_pos_cam.x - rasteral.x * (basic_pos_cam.y / -rasteral.y));
            if (clip > 0)
            {
                basic_pos_cam.x += clip;
                basic_pos_tar.x += clip;
            }
        }
        else
        {
            clip = pos_max_x - clipping.z - (basic_pos_cam.x + rasteral.x * (basic_pos_cam.y / -rasteral.y));
            if (clip < 0)
            {
                basic_pos_cam.x += clip;
                basic_pos_tar.x += clip;
            }
        }
    }

    /// <summary>
    /// Each step lasts at least 1/30 s, blending from the previous offset to a new one that is
    /// 120–240° away, with amplitude falling by 0.8. Density 1 drops below 0.1 after 11 steps. The
    /// offset is in the camera's local plane.
    /// </summary>
    Vector3 _calc_pos_quake()
    {
        if (densityQuake < 0.1f)
            return Vector3.zero;
        rateQuake = Mathf.Min(1f, rateQuake + Time.unscaledDeltaTime * 30f);
        Vector2 sb = Quaternion.Euler(0f, 0f, angleQuake) * (Vector3.right * densityQuake);
        Vector2 sbr = prevQuake * (1f - rateQuake) + sb;

        if (rateQuake == 1f)
        {
            rateQuake = 0f;
            prevQuake = sbr;
            densityQuake *= 0.8f;
            angleQuake += UnityEngine.Random.Range(120f, 240f);
            if (angleQuake > 360f)
                angleQuake -= 360f;
        }

        return transform.TransformDirection(sbr);
    }
    /// <summary>
    /// Only starts when the screen intensity option equals 1.
    /// </summary>
    public void StartQuake(float density)
    {
        if (Info.optionInfo.Get(JOptionInfo.EOptionType.IntensityBattleScreen) != 1)
            return;
        rateQuake = 0f;
        angleQuake = UnityEngine.Random.Range(0f, 360f);
        densityQuake = density;
        prevQuake = Vector2.zero;
    }

    /// <summary>
    /// Requests with a hold under 0.4 s are ignored; zoom multiplies look distance at full zoom.
    /// </summary>
    public void StartZoom(float zoom, float maintain, float height)
    {
        if (maintain < 0.4f)
            return;
        timeToZoom = Time.unscaledTime;
        timeLengthToZoom = maintain;
        zoomMax = zoom;
        zoomHeight = height;
    }

    /// <summary>
    /// Moves the start time so the ramp down begins now. During the ramp up, the start is set so
    /// the ramp down begins at the current value; during the hold it begins at 1; an ongoing ramp
    /// down is left alone.
    /// </summary>
    public void EndZoom()
    {
        if (timeLengthToZoom == 0f)
            return;
        zoomHeight = 0f;
        float sym = Time.unscaledTime - timeToZoom;
        if (sym < time_fade_zoom)
            timeToZoom -= (timeLengthToZoom - (sym * 2));
        else if (sym < timeLengthToZoom - time_fade_zoom)
            timeToZoom -= (timeLengthToZoom - time_fade_zoom - sym);
    }

    /// <summary>
    /// Returns 1 without zoom and zoomMax at full zoom, for example 0.6, shrinking the secondary
    /// offset with the distance.
    /// </summary>
    float _calc_rate_zoom_scroll()
    {
        float rz = _calc_rate_zoom();
        rz = 1f - rz * (1f - zoomMax);
        return rz;
    }

    float _calc_rate_zoom()
    {
        if (timeLengthToZoom == 0f)
            return 0f;
        
        float sym = Time.unscaledTime - timeToZoom;
        if (sym < time_fade_zoom)
            return sym / time_fade_zoom;
        else if (sym < timeLengthToZoom - time_fade_zoom)
            return 1f;
        else if (sym < timeLengthToZoom)
            return (timeLengthToZoom - sym) / time_fade_zoom;
        // Reaching the end clears timeLengthToZoom, so this getter ends the zoom as a side effect.
        timeLengthToZoom = 0f;
        return 0f;
    }
}
