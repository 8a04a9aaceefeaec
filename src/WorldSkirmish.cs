/*
 * Builds and drives a camera ring view of skirmish enemies. Awake places the main camera and swaps
 * the shadow distance and ambient light, which OnDestroy restores. The Start coroutine waits for
 * loading, sorts enemies by rank, spawns up to 34 leader units around a circle one per frame, and
 * derives the yaw limits. Update then runs a state machine on the shared Info.skirmishState,
 * easing the camera between heights and yaws through _update_cam_pos or letting the player drag it
 * in _update_roll. The static angle is the camera's yaw, which CalcAngle and MoveUnit read to pick
 * the next target yaw.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WorldSkirmish : MonoBehaviour
{
	const float MIN_CAM_FIELD_VIEW	= 18;
	/// <summary>
	/// Cap on spawned units and the divisor for slot spacing: each slot spans 360 / 34 ≈ 10.59
	/// degrees of the ring.
	/// </summary>
	const float MAX_UNIT_CNT		= 34;

	float	max_cam_field_view	= 33;
	float	cam_start_height	= 1.4f;
	float	cam_height			= 0.8f;

	/// <summary>
	/// Zoom height the camera starts from in eAutoRotate; _calc_zoom_height moves the old
	/// cam_zoom_height here before setting a new one.
	/// </summary>
	float	cam_prev_zoom_height= 1f;
	float	cam_zoom_height		= 1f;
	float	cam_zoom_gap_height	= 0.3f;
	float	min_cam_zoom_height	= 0.3f;

	public const float ZOOM_SPEED = 2f;

	public Transform target = null;
	public Transform trDecoNear = null;

	Camera cam = null;
	bool finish_loading = false;

	Vector3 init_euler = Vector3.zero;
	Color origin_ambient = Color.black;

	List<Transform> listUnit = new List<Transform>();

	float cam_pos_z = 1;

	/// <summary>
	/// Current camera yaw in degrees, shared by dragging, the eased transitions and CalcAngle;
	/// OnDestroy resets it to 0.
	/// </summary>
	public static float angle = 0;
	bool	inDrag;
	float	xMouse = 0;
	/// <summary>
	/// Drag sensitivity scaled by screen width, set in Start to 22000 / Screen.width, so a
	/// 1100-pixel-wide screen gives 20.
	/// </summary>
	float	rateScr;
	float	spdAngle;
	float	spdAnglePrev;
	float	spdAnglePrevPrev;

	/// <summary>
	/// Yaws at which the current eased transition starts and ends, filled by CalcAngle or MoveUnit.
	/// </summary>
	float cam_angle = 0;
	float cam_change_angle = 0;
	/// <summary>
	/// Progress of the current eased transition, from 0 to 1; it is shared by every state, so only
	/// one transition can run at a time.
	/// </summary>
	float zoom_rate = 0;

	float extra_rate = 0;
	float start_angle = 0;
	float final_angle = 0;
	/// <summary>
	/// Yaw of slot 1, which equals the spacing between neighbouring units and is the step MoveUnit
	/// turns by.
	/// </summary>
	float calc_angle_parts = 0;
	/// <summary>
	/// Drag limits for angle; Start seeds them from start_angle and final_angle, and CalcAngle
	/// widens or narrows them by extra_rate while an enemy is zoomed.
	/// </summary>
	float minRate = 0;
	float maxRate = 0;

	/// <summary>
	/// Set when the enemy from the last final battle is spawned; while set, Update does nothing
	/// until LateUpdate consumes it.
	/// </summary>
	int find_battle_unit_idx = -1;
	JClass.JGuildWarSkirmishEnemyInfo find_battle_unit_info = null;

	float origin_shadow_distance = 0;

	public static WorldSkirmish single = null;

	void Awake()
	{
		single = this;
		UnitBase.colRim = new Color32(133, 179, 89, 0);
		cam = Camera.main;
		// Places the camera above this object at the start height and one unit forward, ready for
		// the eEnter descent.
		cam.transform.localPosition			= transform.localPosition + new Vector3(0f, cam_start_height, 1f);
		if (Info.skirmishState == Info.SkirmishState.eEnter)
		{
			// In eEnter, any remembered final-battle enemy uid is cleared, so Start focuses on no
			// unit.
			Info.skirmish_final_battle_enemy_uid = -1;
		}

		cam.fieldOfView = max_cam_field_view;

		if (EffectSys.EffManager.single)
			EffectSys.EffManager.single.SetCamera(cam.transform);

		// Saved so that OnDestroy can restore the global shadow distance and ambient light changed
		// here.
		origin_shadow_distance = QualitySettings.shadowDistance;
		QualitySettings.shadowDistance = 8;

		origin_ambient = RenderSettings.ambientLight;
		RenderSettings.ambientLight = new Color32(128, 120, 125, 0);
		Info.InitSkirmishInfo();
	}

	IEnumerator Start()
	{
		// Waits for the loading page, then for the dictionary to exist and finish loading, before
		// any unit data is read.
		while(PageLoading.obj != null && PageLoading.obj.CheckWait()){yield return null;}
		EffectSys.EffManager.single.SetCamera(Camera.main.transform);
		Application.targetFrameRate = Info.fpsLoading;
		while (!JDictSys.DictMgrUnity.single) { yield return null; }

		while (!JDictSys.DictMgrUnity.single.IsCompleteLoad()) { yield return null; }

		rateScr = 22000f / Screen.width;
		cam.enabled = true;
		cam.clearFlags = CameraClearFlags.SolidColor;
		init_euler = cam.transform.localEulerAngles;

		ContainerSys.MusicContainer.single.Play("Annihilation");

		// Ascending rank order decides each enemy's slot on the ring.
		_sort_list();

		if (PageSkirmish.listEnemyInfo.Count > 0)
		{
			int idx = 0;
			for (int i=0; i<MAX_UNIT_CNT; ++i)
			{
				if (i >= PageSkirmish.listEnemyInfo.Count)
					break;

				var info = PageSkirmish.listEnemyInfo[i];

				// idx advances only on a successful spawn, so skipped enemies leave no gap in
				// listUnit or on the ring; one unit is spawned per frame.
				if (_set_unit(info, idx))
				{
					if (info.m_nAccountUID == Info.skirmish_final_battle_enemy_uid)
					{
						find_battle_unit_idx = idx;
						find_battle_unit_info = info;
						CalcAngle(find_battle_unit_idx, true);
					}
					idx++;
				}
				yield return null;
			}
		}

		// Limits are in degrees. With 34 slots, start_angle = 180 / 34 ≈ 5.29, and maxRate is the
		// largest slot angle that _set_unit recorded. With more than two enemies, extra_rate
		// becomes about 10.29, the amount the limits shift while an enemy is zoomed.
		minRate = start_angle = 180f / MAX_UNIT_CNT;
		maxRate = final_angle;
		extra_rate = minRate;
		if (PageSkirmish.listEnemyInfo.Count > 2)
			extra_rate += 5f;
		// A single enemy locks the camera at yaw 0, with no drag range.
		if (PageSkirmish.listEnemyInfo.Count == 1)
			minRate = maxRate = extra_rate = start_angle = final_angle = 0;

		if (PageLoading.obj)
			PageLoading.obj.CompleteLoading();

		Application.targetFrameRate = Info.fpsBattle;
		finish_loading = true;
	}

	/// <summary>
	/// Sorts in place by m_nRank, lowest first; List.Sort is unstable, so equal ranks keep no
	/// guaranteed order.
	/// </summary>
	void _sort_list()
	{
		PageSkirmish.listEnemyInfo.Sort((x, y) => {
			if (x.m_nRank < y.m_nRank)
			{
				return -1;
			}
			else if (x.m_nRank > y.m_nRank)
			{
				return 1;
			}
			else
			{
				return 0;
			}
		});
	}

	/// <summary>
	/// Opens the battle title popup and enables its raycaster so it receives input.
	/// </summary>
	void _show_title()
	{
		PageMgr.Add("PopupBattleTitle");
		PageBattleTitle obj = PageBattleTitle.obj;
		obj.Setup("Start", false);
		obj.StartTitle(0);
		obj.raycaster.enabled = true;
	}

	void Update()
	{
		if (!finish_loading)
			return;

		// While a final-battle unit waits to be shown, the camera stays where it is until
		// LateUpdate clears it.
		if (find_battle_unit_idx != -1 && find_battle_unit_info != null)
			return;

		switch(Info.skirmishState)
		{
		case Info.SkirmishState.eEnter:
			// Descends from the start height to the normal height while holding the yaw at
			// extra_rate, then hands control to dragging.
			if (_update_cam_pos(cam_start_height, cam_height, extra_rate, extra_rate))
			{
				Info.skirmishState = Info.SkirmishState.eShow;
			}
			break;

		case Info.SkirmishState.eShow:
			_update_roll();
			break;

		// Each transition case moves to its next state when _update_cam_pos reports that its
		// progress reached 1.
		case Info.SkirmishState.eShowZoomInEnemy:
			if (_update_cam_pos(cam_height, cam_zoom_height, cam_angle, cam_change_angle, ZOOM_SPEED))
			{
				Info.skirmishState = Info.SkirmishState.eShowEnemy;
			}
			break;

		case Info.SkirmishState.eShowEnemy:
			break;

		case Info.SkirmishState.eHideZoomInEnemy:
			if (_update_cam_pos(cam_zoom_height, cam_height, cam_angle, cam_change_angle, 3f))
			{
				Info.skirmishState = Info.SkirmishState.eShow;
			}
			break;

		// Turns between neighbours as set by MoveUnit, blending the previous zoom height into the
		// new one, and stays zoomed.
		case Info.SkirmishState.eAutoRotate:
			if (_update_cam_pos(cam_prev_zoom_height, cam_zoom_height, cam_angle, cam_change_angle, 2.5f))
			{
				Info.skirmishState = Info.SkirmishState.eShowEnemy;
			}
			break;
		}
	}

	void LateUpdate()
	{
		// Waits until loading is gone and the skirmish page exists, so the unit info and stars are
		// shown once the page is there.
		if (PageLoading.obj)
			return;

		if (find_battle_unit_idx == -1 || find_battle_unit_info == null)
			return;

		if (PageSkirmish.obj == false)
			return;

		PageSkirmish.obj.ShowUserInfo(find_battle_unit_info, find_battle_unit_idx);
		// Shows the star count from before this battle's gain, then plays the gain as new stars;
		// the gain is zeroed so it plays only once.
		PageSkirmish.obj.ActiveStar(find_battle_unit_info.m_sStar - Info.skirmish_final_battle_get_star);
		PageSkirmish.obj.StartShowEffectNewStar(Info.skirmish_final_battle_get_star);

		Info.skirmish_final_battle_get_star = 0;

		// Recomputes the target yaw now that the camera has been placed, then clears the pending
		// unit so Update resumes.
		CalcAngle(find_battle_unit_idx, false);
		Info.skirmish_final_battle_enemy_uid = -1;
		find_battle_unit_idx = -1;
		find_battle_unit_info = null;
	}

	/// <summary>
	/// Advances the shared zoom_rate by unscaled time multiplied by speed, and eases height and yaw
	/// along a sine curve. Returns true on the frame the transition completes. Any drag motion is
	/// cancelled so it cannot carry over into the transition.
	/// </summary>
	bool _update_cam_pos(float from_height, float to_height, float from_angle, float to_angle, float speed=1f)
	{
		bool f = false;

		inDrag	= false;
		spdAngle		= 0;
		spdAnglePrev	= 0;
		spdAnglePrevPrev = 0;

		zoom_rate = Mathf.Min(1f, zoom_rate + Time.unscaledDeltaTime*speed);
		// This is an ease-out: zoom_rate 0.5 gives ratio sin(π/4) ≈ 0.71, so most of the motion
		// happens early.
		float ratio = Mathf.Sin(zoom_rate * Mathf.PI * 0.5f);
		float y = Mathf.Lerp(from_height, to_height, ratio);

		float rateX = 0.7f;
		if (PageSkirmish.obj)
			rateX = PageSkirmish.obj.GetCameraRectX();
		
		float alpha = 1;
		if (Info.skirmishState == Info.SkirmishState.eEnter)
		{
		}
		else if (Info.skirmishState == Info.SkirmishState.eShowZoomInEnemy)
		{	
			cam.fieldOfView = Mathf.Lerp(max_cam_field_view, MIN_CAM_FIELD_VIEW, ratio);
			// Narrows the camera's viewport width from full to rateX, which is 0.7 when there is
			// no page.
			cam.rect = new Rect(0, 0, 1f-(ratio*(1f-rateX)), 1f);

			// Lerp clamps its factor, so the nickname group is fully faded out by ratio 0.25.
			alpha = Mathf.Lerp(1f, 0f, ratio*4);

			trDecoNear.localPosition = new Vector3(0f, Mathf.Lerp(0, -0.1f, ratio), 0f);
		}
		else if (Info.skirmishState == Info.SkirmishState.eHideZoomInEnemy)
		{
			cam.fieldOfView = Mathf.Lerp(MIN_CAM_FIELD_VIEW, max_cam_field_view, ratio);
			cam.rect = new Rect(0, 0, rateX+(ratio*(1f-rateX)), 1f);

			alpha = 0;
			// Names stay hidden until zoom_rate passes 0.7, where ratio is already about 0.89, so
			// they reappear at near full opacity.
			if (zoom_rate > 0.7f)
			{
				alpha = Mathf.Lerp(0f, 1f, ratio);
			}
			trDecoNear.localPosition = new Vector3(0f, Mathf.Lerp(-0.1f, 0f, ratio), 0f);
		}
		else if (Info.skirmishState == Info.SkirmishState.eAutoRotate)
		{
			alpha = 0f;
		}
		angle = Mathf.Lerp(from_angle, to_angle, ratio);

		init_euler.y = angle;
		cam.transform.localEulerAngles = init_euler;

		cam.transform.localPosition
				= transform.localPosition
					+ Quaternion.Euler(0, angle, 0)
						* new Vector3(0, y, cam_pos_z);

		if (PageSkirmish.obj)
			PageSkirmish.obj.SetAlphaNickGroup(alpha);

		// Mathf.Min yields exactly 1, so this equality holds; resetting to 0 lets the next
		// transition start from the beginning.
		if (zoom_rate == 1)
		{
			zoom_rate = 0;
			f = true;
		}
		return f;
	}

	/// <summary>
	/// Handles drag-to-rotate only when the root page alone is open and the state is eShow.
	/// </summary>
	void _update_roll()
	{
		if (PageMgr.onlyRootPage == false)
			return;

		if (Info.skirmishState != Info.SkirmishState.eShow)
			return;

		// While dragging, spdAngle is the yaw speed in degrees per second derived from the mouse's
		// x movement. On release it becomes the average of the two samples before the last one,
		// which gives an inertial spin.
		if (inDrag)
		{
			if (Input.GetMouseButton(0))
			{
				spdAnglePrevPrev = spdAnglePrev;
				spdAnglePrev = spdAngle;
				float screen_speedrate = (Info.skirmishState==Info.SkirmishState.eShowEnemy)?(50f):(40f);
				// In this state the divisor is 400 times the frame time; dragging left makes
				// spdAngle positive and increases the yaw.
				spdAngle = (xMouse - Input.mousePosition.x) * rateScr / (screen_speedrate*10f * Time.unscaledDeltaTime);
				xMouse = Input.mousePosition.x;
			}
			else
			{
				spdAngle = (spdAnglePrevPrev + spdAnglePrev)*0.5f;
				inDrag = false;
			}
		}
		else if (Input.GetMouseButtonDown(0) && Info.IsPointerOverGameObject() == false)
		{
			if(Input.mousePosition.x < Screen.width/0.5f)
			{
				inDrag = true;
				xMouse = Input.mousePosition.x;					
			}
		}

		if (!inDrag)
		{
			// When not dragging, a yaw within 5 degrees of a limit is pulled back inside at a rate
			// of 15 per second, which gives a soft edge.
			if (angle < minRate+5f)
			{
				angle = Mathf.Min(minRate+5f, angle + ((minRate+5) - angle) * Time.unscaledDeltaTime * 15);
			}
			else if (angle > maxRate-5f)
			{
				angle = Mathf.Max(maxRate-5f, angle + ((maxRate-5) - angle) * Time.unscaledDeltaTime * 15);
			}
		}

		// This is the hard limit; hitting an edge stops the spin.
		angle = Mathf.Clamp(angle + spdAngle * Time.unscaledDeltaTime, minRate, maxRate);
		
		if (angle == minRate || angle == maxRate)
		{
			spdAngle = 0f;
		}

		// Frame-rate-independent friction: at 60 fps the speed keeps 0.9^(80/60) ≈ 0.87 of itself
		// each frame; the frame time is floored at 0.01 s.
		spdAngle *= Mathf.Pow(0.9f, Mathf.Max(0.01f, Time.unscaledDeltaTime) * 80);

		init_euler.y = angle;
		float height = (Info.skirmishState == Info.SkirmishState.eShowEnemy) ? (cam_zoom_height) : (cam_height);
		cam.transform.localEulerAngles = init_euler;
		cam.transform.localPosition
				= transform.localPosition
					+ (Quaternion.Euler(0, angle, 0)
						* new Vector3(0, height, cam_pos_z));
	}

	/// <summary>
	/// Spawns one enemy's leader unit on a ring of radius 4.5 around target, at slot idx and facing
	/// the centre. Returns false and spawns nothing when the leader id has no unit data.
	/// </summary>
	bool _set_unit(JClass.JGuildWarSkirmishEnemyInfo jInfo, int idx)
	{
		// data
		var info = Info.Unit.GetUnit(jInfo.m_sLeaderUnitID);
		if (info == null)
			return false;

		// set
		GameObject go = Object.Instantiate(UnitContainer.single.Get(info.m_strResource, jInfo.m_byUnitUpgStep, jInfo.m_sCostumeID)) as GameObject;
		go.name = info.m_strResource;
		go.transform.parent = target;
		UtilSys.JUtil.InitTransform(go.transform);
		go.transform.localEulerAngles = Vector3.up * 180f;

		// The yaw limit stops short of the last unit: with 10 enemies, count is 8, so idx 9
		// records (8 + 0.5) / 34 × 360 = 90 degrees, while that unit sits at about 95.3 degrees.
		int count = PageSkirmish.listEnemyInfo.Count - 2;
		int idCounted = Mathf.Min(idx, count);

		float angle = (float)idx / MAX_UNIT_CNT * 360f;
		float angleCounted = (float)(idCounted + 0.5f) / MAX_UNIT_CNT * 360;

		if (final_angle < angleCounted) final_angle = angleCounted;

		go.transform.localPosition = Quaternion.AngleAxis(angle, Vector3.up) * new Vector3(0f, 0f, 4.5f);
		go.transform.localRotation = Quaternion.AngleAxis(180+angle, Vector3.up);

		Any.ChangeLayer(go.transform, gameObject.layer);

		SkirmishUnit skirmish_unit = go.AddComponent<SkirmishUnit>();
		skirmish_unit.info = info;
		skirmish_unit.SetInfo(idx, jInfo);

		// The listUnit index equals idx, which CalcAngle and MoveUnit rely on.
		listUnit.Add(go.transform);	

		if (idx == 1)
			calc_angle_parts = angle;

		return true;
	}

	/// <summary>
	/// Sets up the eased transition to turn from the current yaw toward the unit at unit_idx. The
	/// angle between the view ray and the unit's position, signed by the cross product, is added to
	/// angle. Returns early for -1 and for out-of-range indices.
	/// </summary>
	public void CalcAngle(int unit_idx, bool first_move=false)
	{
		if (unit_idx == -1)
			return;

		if (listUnit.Count == 0 || listUnit.Count <= unit_idx)
			return;

		var t = listUnit[unit_idx];

		Vector3 pos = t.localPosition;
		Ray ray = cam.ViewportPointToRay(new Vector3(0.5f, 0.5f));
		float f = Vector3.Angle(ray.direction, pos);

		Vector3 v = Vector3.Cross(ray.direction, pos);
		if (v.y < 0)
			f *= -1;

		cam_change_angle = angle + f;

		// Zooming in widens the drag limits by extra_rate and zooming out narrows them back, so
		// the two calls must stay paired.
		if (Info.skirmishState == Info.SkirmishState.eShowZoomInEnemy)
		{
			minRate -= extra_rate;
			maxRate += extra_rate;

			var unit = t.GetComponent<SkirmishUnit>();
			_calc_zoom_height(unit); // 카메라 높이를 미리 계산해 둬서 시간을 단축시킨다
		}
		else if (Info.skirmishState == Info.SkirmishState.eHideZoomInEnemy)
		{
			minRate += extra_rate;
			maxRate -= extra_rate;

			// On leaving a zoom, the target is pulled back by extra_rate when it lies outside the
			// range from start_angle to final_angle.
			if (cam_change_angle < start_angle)
			{
				cam_change_angle += extra_rate;
			}
			else if (cam_change_angle > final_angle)
			{
				cam_change_angle -= extra_rate;
			}
		}
		cam_angle = angle;

		// With first_move, the camera jumps straight to the target at normal height instead of
		// easing; Start uses this while spawning the final-battle unit.
		if (first_move)
		{
			angle = cam_angle = cam_change_angle;
			init_euler.y = cam_change_angle;

			cam.transform.localEulerAngles = init_euler;

			cam.transform.localPosition = transform.localPosition
										+ Quaternion.Euler(0, cam_change_angle, 0)
											* new Vector3(0, cam_height, cam_pos_z);
		}
	}

	/// <summary>
	/// Turns the camera one slot right or left, by calc_angle_parts degrees, and precomputes the
	/// zoom height for unit idx; eAutoRotate then eases the turn.
	/// </summary>
	public void MoveUnit(bool bRight, int idx)
	{
		float f = bRight ? calc_angle_parts : calc_angle_parts * -1;

		cam_change_angle = angle + f;
		cam_angle = angle;

		// 카메라 높이를 미리 계산해 둬서 시간을 단축시킨다
		if (listUnit.Count > 0 && idx <= listUnit.Count-1 && idx > -1)
		{
			var unit = listUnit[idx].GetComponent<SkirmishUnit>();
			_calc_zoom_height(unit);
		}

		Info.skirmishState = Info.SkirmishState.eAutoRotate;
	}

	void _calc_zoom_height(SkirmishUnit unit)
	{
		if (unit == null) return;

		// The camera sits 0.3 below the unit's height but never lower than 0.3, so a unit of
		// height 1.0 gives 0.7. The old value is kept for the eAutoRotate blend.
		float new_zoom_height = unit.GetHeight() - cam_zoom_gap_height;
		if (new_zoom_height < min_cam_zoom_height)
		{
			new_zoom_height = min_cam_zoom_height;
		}
		cam_prev_zoom_height = cam_zoom_height;
		cam_zoom_height = new_zoom_height;
	}

	void OnDestroy()
	{
        // Resets the statics for the next load and restores the global render settings saved in
        // Awake.
        single = null;
        angle = 0f;
		Info.skirmish_final_battle_get_star = 0;

		QualitySettings.shadowDistance = origin_shadow_distance;
		RenderSettings.ambientLight = origin_ambient;
		EffectSys.EffManager.single.RemoveAll();
    }
}
