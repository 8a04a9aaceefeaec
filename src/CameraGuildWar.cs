/*
 * Pans a camera between the corner positions posStart and posEnd using normalized rates rate_x and
 * rate_z, which are static and so shared by every instance. Update turns mouse drags into per-axis
 * speeds, keeps momentum after release with deceleration, eases idle rates back into an inner
 * band, then clamps the rates and applies them to the local position. StartPos must run first,
 * because Update does nothing until it sets setBase. Move, and the return coroutine that starts
 * after a drag, glide the camera to a tile with a sine ease that a new drag cancels. Each frame
 * also raycasts for a tile under the view (MASTER-job users only) and eases the field of view down
 * toward fovFinal.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class CameraGuildWar : MonoBehaviour
{
    private float rateScr_x = 1.0f;
    private float rateScr_z = 1.0f;
    /// <summary>
    /// Zoom progress from 1 down to 0; at 1 the field of view is fovFinal + 30, because 1 -
    /// cos(pi/2) is 1.
    /// </summary>
    [HideInInspector]
    public float rateZoom = 1.0f; // 1.0f ~ 0.0f;

    public Vector3 posStart;
    public Vector3 posEnd;
    private bool setBase;
    private bool inDrag;
    private float xMouse;
    private float zMouse;
    private float spdRate_x;
    private float spdRatePrev_x;
    private float spdRatePrevPrev_x;
    private float spdRate_z;
    private float spdRatePrev_z;
    private float spdRatePrevPrev_z;
    /// <summary>
    /// Hard outer limits for both rates, set in Awake from the screen aspect ratio.
    /// </summary>
    private float minRate;
    private float maxRate = 1.0f;
    /// <summary>
    /// Inner band, 0.10 inside the hard limits, that idle rates and Move targets are pulled into.
    /// </summary>
    private float minFieldRate;
    private float maxFieldRate;
    new private Camera camera;

    /// <summary>
    /// A negative value means "not yet set"; Awake lifts rate_x to 0, while rate_z keeps its value
    /// until StartPos assigns it.
    /// </summary>
    public static float rate_x = -1.0f;
    public static float rate_z = -1.0f;
    public static float fovFinal = 45.0f;

    private Vector3 posPrevSelTile = Vector3.zero;

    void Awake()
    {
        // 카메라 이동 범주(Ratio별로 제한)
        float currRatioVal = (float)Screen.width / (float)Screen.height;
        // t is 0 at Info.RATIO_04_03 and 1 at Info.RATIO_16_09; it is not clamped, so other ratios
        // extrapolate past the constants below.
        float t = (currRatioVal - Info.RATIO_04_03) /
                  (Info.RATIO_16_09 - Info.RATIO_04_03);
        const float minRateByRatio4_3 = 0.04f;
        const float minRateByRatio16_9 = -0.10f;
        const float maxRateByRatio4_3 = 0.98f;
        const float maxRateByRatio16_9 = 1.10f;
        // Both limits are linear blends of the per-ratio constants, weighted by t.
        minRate = (minRateByRatio4_3 * t) + (minRateByRatio16_9 * (1.0f - t));
        maxRate = (maxRateByRatio4_3 * t) + (maxRateByRatio16_9 * (1.0f - t));

        // 필드에 짤리지 않게 하기 위함
        minFieldRate = minRate + 0.10f;
        maxFieldRate = maxRate - 0.10f;

        // Start함수보다 Awake를 먼저 호출되게 해서(GuildWarManager에서 게임시작하지 않은 상황)
        // 셋팅되지 않은 rate_x를 셋팅하기 위해
        if (rate_x < 0.0f)
            rate_x = 0.0f;

        // Cached for _update_zoom_out.
        camera = GetComponent<Camera>();
    }

    void Start()
    {
        // Drag speed is scaled by screen width on both axes, so the same fraction of the screen
        // gives the same rate change on any resolution.
        rateScr_x = 35.0f / Screen.width;
        rateScr_z = 50.0f / Screen.width;
    }

    void Update()
    {
        if (setBase == false)
            return;

        // Drags are read only while PageMgr.onlyRootPage is true or a PageLoading object exists.
        bool isActivePage = PageMgr.onlyRootPage || (PageLoading.obj != null);
        if (inDrag)
        {
            if (Input.GetMouseButton(0) && isActivePage == true)
            {
                // The two previous samples are kept so the release branch can average them.
                spdRatePrevPrev_x = spdRatePrev_x;
                spdRatePrev_x = spdRate_x;
                // Speed is in rate units per second; x uses old minus new, so dragging left raises
                // rate_x, while z uses new minus old.
                spdRate_x = (xMouse - Input.mousePosition.x) * rateScr_x / (120.0f * Time.unscaledDeltaTime) * 1.2f;
                xMouse = Input.mousePosition.x;

                spdRatePrevPrev_z = spdRatePrev_z;
                spdRatePrev_z = spdRate_z;
                spdRate_z = (Input.mousePosition.y - zMouse) * rateScr_z / (130.0f * Time.unscaledDeltaTime) * 1.2f;
                zMouse = Input.mousePosition.y;
            }
            else
            {
                // On release the speed is the average of the two samples before the latest, so the
                // newest sample is dropped, and momentum continues.
                spdRate_x = (spdRatePrevPrev_x + spdRatePrev_x) * 0.5f;
                spdRate_z = (spdRatePrevPrev_z + spdRatePrev_z) * 0.5f;
                inDrag = false;
                // Non-master users glide back to their own tile 2.5 seconds after a drag unless a
                // new drag starts first.
                StartCoroutine(_back_view_unit(2.5f));
            }
        }
        else
        {
            // A press starts a drag only when no active touch is over a UI element.
            if (Input.GetMouseButtonDown(0) &&
                isActivePage == true &&
                IsPointerOverGameObject() == false)
            {
                inDrag = true;
                xMouse = Input.mousePosition.x;
                zMouse = Input.mousePosition.y;
            }
        }

        if (inDrag == false)
        {
            // When idle, each frame closes 20 × dt of the gap to the band; at dt = 0.02 that is
            // 40%. Min and Max stop overshoot when dt exceeds 0.05.
            if (rate_x < minFieldRate)
            {
                rate_x = Mathf.Min(minFieldRate, rate_x + (minFieldRate - rate_x) * Time.unscaledDeltaTime * 20.0f);
            }
            else if (rate_x > maxFieldRate)
            {
                rate_x = Mathf.Max(maxFieldRate, rate_x + (maxFieldRate - rate_x) * Time.unscaledDeltaTime * 20.0f);
            }
            
            if (rate_z < minFieldRate)
            {
                rate_z = Mathf.Min(minFieldRate, rate_z + (minFieldRate - rate_z) * Time.unscaledDeltaTime * 20.0f);
            }
            else if (rate_z > maxFieldRate)
            {
                rate_z = Mathf.Max(maxFieldRate, rate_z + (maxFieldRate - rate_z) * Time.unscaledDeltaTime * 20.0f);
            }
        }

        // Momentum is integrated and clamped to the hard limits; reaching a limit zeroes that
        // axis's speed.
        rate_x = Mathf.Clamp(rate_x + spdRate_x * Time.unscaledDeltaTime, minRate, maxRate);
        if (rate_x == minRate || rate_x == maxRate)
        {
            spdRate_x = 0.0f;
        }
        // Per-frame damping; at 60 fps this is about 0.867. Max keeps it from going negative once
        // dt reaches 0.125.
        float decelRate = Mathf.Max(0.0f, 1.0f - Time.unscaledDeltaTime * 8.0f);
        spdRate_x *= decelRate;

        rate_z = Mathf.Clamp(rate_z + spdRate_z * Time.unscaledDeltaTime, minRate, maxRate);
        if (rate_z == minRate || rate_z == maxRate)
        {
            spdRate_z = 0.0f;
        }
        spdRate_z *= decelRate;

        // Rate 0 puts the camera at posStart and rate 1 at posEnd on each axis; y is left
        // unchanged.
        float posX = posStart.x * (1.0f - rate_x) + posEnd.x * rate_x;
        float posZ = posStart.z * (1.0f - rate_z) + posEnd.z * rate_z;
        transform.localPosition = new Vector3(posX, transform.localPosition.y, posZ);

		_update_check_select_tile();
        _update_zoom_out();
    }

	/// <summary>
	/// For MASTER users, casts a 100-unit ray pitched 45° downward along world forward, whatever
	/// the camera's rotation. It reports the hit tile to GuildWarManager.Click only when the hit
	/// object's local position changes. posPrevSelTile is updated before the component checks, so a
	/// repeated non-tile hit is skipped too.
	/// </summary>
	void _update_check_select_tile()
	{
		if (Info.GuildWarManager.ownUser == null)
			return;

		if (Info.GuildWarManager.ownUser.m_byJob != GuildWar.USER_JOB_LIST.MASTER)
			return;

		// 카메라 정면방향으로 레이캐스팅 해서 GuildTile반환
        Vector3 forward = ((Quaternion.Euler(45.0f, 0.0f, 0.0f)) * Vector3.forward);
		RaycastHit hitInfo;
		if (Physics.Raycast(transform.position, forward, out hitInfo, 100.0f) == false)
			return;

		if (posPrevSelTile == hitInfo.transform.localPosition)
			return;

		posPrevSelTile = hitInfo.transform.localPosition;
		GuildWarTile guildWarTile = hitInfo.transform.GetComponent<GuildWarTile>();
		if (guildWarTile == null)
			return;

		if (guildWarTile.map_tile == null)
			return;

        Info.GuildWarManager.Click(guildWarTile.map_tile);
	}

    /// <summary>
    /// Once the field of view exactly equals fovFinal, this returns early. Otherwise rateZoom drops
    /// by at most 0.03 per frame and fov = fovFinal + 30 × (1 - cos(rateZoom × pi/2)). For example,
    /// rateZoom 0.5 gives t ≈ 0.293, so fov ≈ 53.8 when fovFinal is 45.
    /// </summary>
    void _update_zoom_out()
    {
        if (camera.fieldOfView == fovFinal)
            return;

        float delta = Mathf.Min(0.03f, Time.unscaledDeltaTime);
        rateZoom = Mathf.Max(0.0f, rateZoom - delta);
        float t = 1.0f - Mathf.Cos(rateZoom * Mathf.PI * 0.5f);

        float fov = fovFinal;
        if (t > 0f)
        {
            fov = fovFinal + (t * 30.0f);
        }
        camera.fieldOfView = fov;
    }

    /// <summary>
    /// Converts tile coordinates to rates: each step spans 1 + MOVE_RATE units, x is offset by 2,
    /// and the result is divided by the span between posStart and posEnd. That span must be nonzero
    /// on both axes.
    /// </summary>
    void _calc_rate(byte pos_x, byte pos_z, out float cur_rate_x, out float cur_rate_z)
    {
        float distX = Mathf.Abs(posStart.x - posEnd.x);
        float distZ = Mathf.Abs(posStart.z - posEnd.z);
        
        float pathX = (float)pos_x * (1.0f + GuildWarWorld.MOVE_RATE);
        float pathZ = (float)pos_z * (1.0f + GuildWarWorld.MOVE_RATE);

        cur_rate_x = (pathX + 2.0f) / distX;
        cur_rate_z = (pathZ - 0.0f) / distZ;
    }

    /// <summary>
    /// Snaps directly to the tile with no easing, and enables Update.
    /// </summary>
    public void StartPos(byte pos_x, byte pos_z)
    {
        float cur_rate_x = 0.0f;
        float cur_rate_z = 0.0f;
        _calc_rate(pos_x, pos_z, out cur_rate_x, out cur_rate_z);

        rate_x = cur_rate_x;
        rate_z = cur_rate_z;

        setBase = true;
    }

    /// <summary>
    /// Unlike StartPos, this glides to the tile through the _move coroutine.
    /// </summary>
    public void Move(byte pos_x, byte pos_z)
    {
        float cur_rate_x = 0.0f;
        float cur_rate_z = 0.0f;
        _calc_rate(pos_x, pos_z, out cur_rate_x, out cur_rate_z);
        
        StartCoroutine(_move(cur_rate_x, cur_rate_z));
    }

    IEnumerator _move(float cur_rate_x, float cur_rate_z)
    {
        // Each Min/Max expression reduces to the band edge, so the target is clamped into the
        // inner band.
        if (cur_rate_x < minFieldRate)
        {
            cur_rate_x = Mathf.Min(minFieldRate, cur_rate_x + (minFieldRate - cur_rate_x));
        }
        else if (cur_rate_x > maxFieldRate)
        {
            cur_rate_x = Mathf.Max(maxFieldRate, cur_rate_x + (maxFieldRate - cur_rate_x));
        }

        if (cur_rate_z < minFieldRate)
        {
            cur_rate_z = Mathf.Min(minFieldRate, cur_rate_z + (minFieldRate - cur_rate_z));
        }
        else if (cur_rate_z > maxFieldRate)
        {
            cur_rate_z = Mathf.Max(maxFieldRate, cur_rate_z + (maxFieldRate - cur_rate_z));
        }

        // Any leftover drag speed is added to the target as an offset, then the target is clamped
        // to the hard limits.
        cur_rate_x = Mathf.Clamp(cur_rate_x + spdRate_x, minRate, maxRate);
        cur_rate_z = Mathf.Clamp(cur_rate_z + spdRate_z, minRate, maxRate);
        float elapsed = 0.0f;
        float s_rate_x = rate_x;
        float s_rate_z = rate_z;
        while(true)
        {
            // A new drag cancels the glide at once, leaving the rates wherever they are.
            if( inDrag )
            {
                yield break;
            }

            // A one-second sine ease-out. Capping elapsed at exactly 1 makes the loop end on the
            // target.
            elapsed = Mathf.Min(1.0f, elapsed + Time.unscaledDeltaTime);
            float rate = Mathf.Sin(elapsed * Mathf.PI * 0.5f);
            rate_x = Mathf.Lerp(s_rate_x, cur_rate_x, rate);
            rate_z = Mathf.Lerp(s_rate_z, cur_rate_z, rate);
            if (elapsed == 1.0f)
                break;
            yield return null;
        }
    }

    /// <summary>
    /// Non-master users only. Waits delay seconds of scaled level time, then moves to the user's
    /// own tile, with m_byPosY used as the z coordinate.
    /// </summary>
    IEnumerator _back_view_unit(float delay)
    {
        if (Info.GuildWarManager.ownUser == null)
            yield break;

        if (Info.GuildWarManager.ownUser.m_byJob == GuildWar.USER_JOB_LIST.MASTER)
            yield break;
        
        float rec = Time.timeSinceLevelLoad;
        while ( Time.timeSinceLevelLoad < rec + delay )
        {
            if( inDrag )
            {
                yield break;
            }
            yield return null;
        }
        
        byte pos_x = Info.GuildWarManager.ownUser.m_byPosX;
        byte pos_z = Info.GuildWarManager.ownUser.m_byPosY;
        Move(pos_x, pos_z);
    }

    /// <summary>
    /// Checks touches only, so mouse-pointer positions do not count.
    /// </summary>
    public static bool IsPointerOverGameObject()
    {
        for( int i=0; i<Input.touches.Length; i++ )
        {
            if (EventSystem.current.IsPointerOverGameObject(Input.touches[i].fingerId))
            {
                return true;
            }
        }
        return false;
    }
}
