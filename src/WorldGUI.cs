/*
 * Renders a 3D unit through its own camera, whose viewport tracks a UI rect on the owning page,
 * and lets the player spin the camera around the unit by dragging. SetUnit or SetSpirit replace
 * the shown model, restart the campfire effect and play any effect queued by ShowEffect. For
 * costume id 15, SetUnit also switches the background music and starts a bloom pulse timed to the
 * music position. Start measures the orbit radius and starts the page-follow coroutine, which
 * sizes the camera rect and fades the canvas along with the page. Update then scrolls the wind
 * texture and moves the orbit camera each frame, while OnDisable and OnDestroy release effects and
 * restore music.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EffectSys;
using ContainerSys;
using UtilSys;

public class WorldGUI: MonoBehaviour
{
	[HideInInspector]
	public RectTransform rtOwner = null;
	[HideInInspector]
	public Page owner = null;
	[HideInInspector]
	public WorldGUICreator creator = null;
	public Canvas canvas = null;
	public Camera cam = null;
	public Transform target = null;
	public GameObject background = null;
	public Renderer wind = null;
	public RectTransform rtUnitInfo = null;
	public GameObject objBlind = null;
	public Transform shadow = null;
	public List<Transform> offList = null;
	private UnitBase unit = null;
	private bool inDrag = false;
	private float xMouse = 0;
	private float xMouseDown = 0;
	private float angle = 0f;
	private float rateScr = 0;
	private float spdAngle = 0f;
	private float spdAnglePrev = 0f;
	private float spdAnglePrevPrev = 0f;
	private Vector3 init_euler = Vector3.zero;
	/// <summary>
	/// Multiplier from the unit's measured height to extra camera distance; see the distance maths
	/// in _update_roll.
	/// </summary>
	private static float dist_by_height = 1.5f;
	private float dist_now = 3f;
	private float dist_average = 2.3f;
	private float height_target = 1.4f;
	private float wind_alpha = 0.8f;
	private float wind_offset = 0f;
	private float wind_time = 0f;
	private Vector3 dir = Vector3.right;
	private CanvasGroup canvas_group = null;
	private List<Transform> trChild = new List<Transform>();
	private UnityEngine.UI.RawImage black = null;
	/// <summary>
	/// Cached bone found under unit.core; its height above target drives height_target.
	/// </summary>
	private Transform t5 = null;
	private int uidCampFire = -1;
	private string reservedEffectName = string.Empty;//캠프 만들어진 이후에 예약된 이펙트명
	private int uidEffect = -1;
	private string originMusic = string.Empty;//원래 배경음값
	private string prevMusic = string.Empty;
	[HideInInspector] public bool show_camp = true;
	
	public int TWINKLE_POS = 35;
	public int TWINKLE_GAP = 50;
	public float TWINKLE_TIME = 0.2f;
	[HideInInspector] public Color colRes = new Color32(96, 164, 255, 255);
	[HideInInspector] public Color colUpg = new Color32(255, 164, 96, 255);
	[HideInInspector] public Color colGrow = new Color32(164, 96, 255, 255);
	
	/// <summary>
	/// Set when the music pulse must start but the component is not yet ready or active; Start and
	/// OnEnable honour it.
	/// </summary>
	bool mustPsy = false;
	bool ready = false;
	bool isInTwinkleMusic = false;
	public float custom_dist = 0f;
	public float custom_camPosY = 0f;
	Vector3 originalShadowPos = new Vector3();

	Coroutine coroutineFollow = null;
	float preAlpha;
	Vector3 preScale;
	float timeToPressed = 0f;

	void Awake()
	{
		if (EffManager.single)
		{
			EffManager.single.SetCamera(cam.transform);
		}

		canvas_group = canvas.gameObject.AddComponent<CanvasGroup>();
		canvas_group.alpha = 0f;

		for (int i = 0; i < rtUnitInfo.childCount; i++)
		{
			trChild.Add(rtUnitInfo.GetChild(i));
		}

		black = Any.CHILD<UnityEngine.UI.RawImage>(rtUnitInfo, "/Black");

		originalShadowPos = shadow.localPosition;
	}

	void Start()
	{
		// Converts horizontal mouse pixels to degrees per second: 1440 / 0.08 is 18000, so at 1440
		// pixels wide the rate is 12.5, and a 1-pixel-per-frame drag at 60 fps gives 12.5 degrees
		// per second.
		rateScr = (1440f / 0.08f) / Screen.width;

		cam.enabled = true;
		init_euler = cam.transform.localEulerAngles;
		// The start offset from target to camera sets the orbit direction; 92.5% of its length
		// becomes the resting radius, and dist_now starts there so there is no initial zoom.
		dir = cam.transform.localPosition - target.transform.localPosition;
		dist_average = dir.magnitude; dist_average *= 0.925f; dist_now = dist_average;
		dir.Normalize();

		FollowOwnerPage();

		ready = true;

		// SetUnit may have asked for the pulse before Start ran; it is started now that the camera
		// is set up.
		if (mustPsy)
		{
			StartCoroutine(_TwinkleMusic());
		}
	}

	void OnEnable()
	{
		if (unit)
		{
			unit.PlayAnimation(unit.cat);
		}

		// Deactivation stops coroutines but leaves isInTwinkleMusic true, so the pulse is
		// restarted here; before Start, ready is false and Start does it instead.
		if (mustPsy || isInTwinkleMusic)
		{
			if (ready)
				StartCoroutine(_TwinkleMusic());
		}
	}

	void OnDisable()
	{
		if (uidCampFire > -1)
		{
			if (EffectSys.EffManager.single)
			{
				EffectSys.EffManager.single.RemoveEff( uidCampFire );
			}
			uidCampFire = -1;
		}

		if (uidEffect > -1)
		{
			if (EffectSys.EffManager.single)
			{
				EffectSys.EffManager.single.RemoveEff( uidEffect );
			}
			uidEffect = -1;
		}
	}

	/// <summary>
	/// For costume 15 the current and previous tracks are stashed once and "partychain" plays; the
	/// check on now keeps a repeat call from stashing "partychain" itself. Other costumes restore
	/// the stash, if any, through PlayReturn.
	/// </summary>
	void _MusicChange(short idCostume)//캐릭절 의상에 따른 배경음 변경
	{
		JDict.JDictCostumeInfo costumeInfo = Info.Costume.GetOriginalCostume(idCostume);
		if (costumeInfo != null && costumeInfo.m_sCostumeID == 15)
		{
			if (ContainerSys.MusicContainer.single.now != "partychain")
			{
				originMusic = ContainerSys.MusicContainer.single.now;
				prevMusic = ContainerSys.MusicContainer.single.prev;
				ContainerSys.MusicContainer.single.Play("partychain", true);
			}
		}
		else
		{
			if (!string.IsNullOrEmpty(originMusic))
			{
				Debug.Log ("MusicChange : " + originMusic + ", " + prevMusic);
				PlayReturn();
			}
		}
	}

	/// <summary>
	/// Each frame the music position in hundredths is reduced modulo TWINKLE_GAP: position 12.37 s
	/// gives 1237 % 50 = 37, which is at least 35, so one flash fires. The flash is rearmed only
	/// when the value wraps below its previous reading.
	/// </summary>
	IEnumerator _TwinkleMusic()
	{
		isInTwinkleMusic = true;

		TWINKLE_POS = 35;
		TWINKLE_GAP = 50;
		TWINKLE_TIME = 0.2f;

		var bloom = cam.GetComponent<FastBloom>();
		if (!bloom) yield break;

		float elapsed = 0f;
		bool enableTwinkle = true;
		int prevPos = -1;
		int cnt = 0;
		bool play_animation = true;

		while(isInTwinkleMusic)
		{
			float fpos = MusicContainer.single.GetPos();
			int pos = (int) (fpos * 100f) % TWINKLE_GAP;

			if (pos < prevPos)
			{
				enableTwinkle = true;
			}

			if (pos >= TWINKLE_POS && enableTwinkle)
			{
				enableTwinkle = false;
				elapsed = TWINKLE_TIME;
				cnt++;
			}
			prevPos = pos;

			//업데이트
			if (elapsed > 0f)
			{
				elapsed = Mathf.Max(0f, elapsed - Time.unscaledDeltaTime);
				// The threshold drops to 0 at the flash and climbs back to 0.5 over TWINKLE_TIME,
				// e.g. halfway through (elapsed 0.1) it is 0.25.
				bloom.threshhold = 0.5f - Mathf.Clamp(elapsed / TWINKLE_TIME * 0.5f, 0f, 0.5f);

				// On the flash that brings cnt to 4, 9, 14 and so on, a second flash is chained
				// once it is under 0.1 s from ending, giving a double beat every fifth flash.
				if (elapsed < 0.1f && cnt % 5 == 4)
				{
					cnt ++;
					elapsed = TWINKLE_TIME;
				}
			}

			yield return null;

			// Runs once, after the first frame has passed, so the newly created unit can start its
			// Idle clip.
			if (play_animation && unit.IsExistAni(UnitBase.AniCat.Idle))
			{
				unit.PlayAnimation(UnitBase.AniCat.Idle);
				play_animation = false;
			}
		}

		// Reached when SetUnit clears isInTwinkleMusic; bloom goes back to its resting threshold.
		bloom.threshhold = 0.5f;

		isInTwinkleMusic = false;
	}

	/// <summary>
	/// Music is switched first, then the pulse state is settled, then the old model is replaced,
	/// and last the queued effect is played on the new unit.
	/// </summary>
	public void SetUnit(JDict.DictUnitInfo unitInfo, byte unitStep, bool rightWind, short idCostume)
	{
		_MusicChange(idCostume);

		JDict.JDictCostumeInfo costumeInfo = Info.Costume.GetOriginalCostume(idCostume);
		if (costumeInfo != null && costumeInfo.m_sCostumeID == 15)
		{
			if (!isInTwinkleMusic)
			{
				if (ready && gameObject.activeSelf)
				{
					StartCoroutine(_TwinkleMusic());
				}
				else
				{
					mustPsy = true;
				}
			}
		}
		else
		{
			// Clearing the flag ends a running pulse at its next loop check.
			if (isInTwinkleMusic)
			{
				isInTwinkleMusic = false;
				mustPsy = false;
			}
			else
			{
				if (mustPsy)
				{
					mustPsy = false;
				}
			}
		}

		if (unit)
		{
			Destroy(unit.gameObject);
		}

		// The clone is parented under target with a reset transform, turned 180 degrees about Y
		// and moved to this object's layer.
		GameObject clone = GameObject.Instantiate(UnitContainer.single.Get(unitInfo.m_strResource, unitStep, idCostume)) as GameObject;
		clone.name = unitInfo.m_strResource;
		clone.transform.parent = target;
		JUtil.InitTransform(clone.transform);
		clone.transform.localEulerAngles = Vector3.up * 180f;
		Any.ChangeLayer(clone.transform, gameObject.layer);

		unit = clone.AddComponent<UnitBase>();
		unit.custom_nor_ani = "lobby";
		unit.info = unitInfo;
		unit.unitInfo = new JClass.JUnitInfo();
		unit.unitInfo.m_sCostumeID = (JShort)idCostume;
		// Only SetSpirit uses a vertical camera offset, so it and the shadow are reset here.
		custom_dist = unitInfo.m_fDistForWorldGUI;
		custom_camPosY = 0f;
		shadow.localPosition = originalShadowPos;

		wind_time = 0f; wind_alpha = 0.8f;
		// The two Z angles are 180 degrees apart, mirroring the wind; resetting wind_time and
		// wind_alpha replays the fade-in phase of _update_wind.
		wind.transform.localEulerAngles = new Vector3(30f, 0f, rightWind ? 8f : -172f);

		// The previous campfire is removed before a new one is added under target.
		if (uidCampFire > -1)
		{
			EffectSys.EffManager.single.RemoveEff( uidCampFire );
		}

		if (show_camp)
		{
			EffectSys.Eff eff = EffectSys.EffManager.single.Add( "campfire", target );
			uidCampFire = eff.uid;
			SoundContainer.single.Play("hitfire", 1.5f, false);
		}

		//예약된 이펙트가 있다면 이제 진입시킨다.
		if (!string.IsNullOrEmpty( reservedEffectName))
		{
			if (uidEffect > -1)
			{
				EffectSys.EffManager.single.RemoveEff( uidEffect );
			}

			EffectSys.Eff eff = EffectSys.EffManager.single.Add( reservedEffectName, unit.transform );
			uidEffect = eff.uid;

			reservedEffectName = string.Empty;
		}
	}

	/// <summary>
	/// True once the unit exists and has its effect child object.
	/// </summary>
	public bool unitReadyEff
	{
		get
		{
			return unit != null && unit.objEffChild != null;
		}
	}

	/// <summary>
	/// With a unit present the effect plays at once and, for three known names compared in lower
	/// case, the model also flashes a tint colour; without a unit the name waits for the next
	/// SetUnit or SetSpirit.
	/// </summary>
	public void ShowEffect(string eff)
	{
		reservedEffectName = eff;

		if (unit != null && (string.IsNullOrEmpty(reservedEffectName) == false))
		{
			EffectSys.EffManager.single.Add( reservedEffectName, unit.transform );
			reservedEffectName = string.Empty;

			string eff_low = eff.ToLower();
			if (eff_low == "ressurectionin") TwinkleUnit(colRes);
			else if (eff_low == "upgradein") TwinkleUnit(colUpg);
			else if (eff_low == "growupin") TwinkleUnit(colGrow);
		}
	}

	void Update()
	{
		// Nothing moves while the owning page is hidden in the hierarchy.
		if (!owner.gameObject.activeInHierarchy) return;

		if (unit == null) return;

		if (t5 == null && unit.core != null)
		{
			t5 = Any.FindDeep(unit.core, "t5");
		}

		// Whenever Idle is not playing, the bone height is re-measured and Nor is forced back on,
		// so a tap-triggered Idle returns to Nor once it ends.
		if (t5 != null && !unit.IsAniPlaying(UnitBase.AniCat.Idle))
		{
			height_target = t5.position.y - target.position.y;

			if (!unit.IsAniPlaying(UnitBase.AniCat.Nor))
			{
				unit.PlayAnimation(UnitBase.AniCat.Nor);
			}
		}

		_update_wind();
		_update_roll();
	}

	/// <summary>
	/// A copy of the skinned mesh is laid over the unit, its shaders are replaced by
	/// Info.dicReplacerClone, and the copy's colour is faded out.
	/// </summary>
	public void TwinkleUnit(Color col)
	{
		GameObject clone = GameObject.Instantiate(unit.smr.gameObject) as GameObject;
		clone.name = "meshCloned";
		clone.transform.parent = unit.transform;
		JUtil.InitTransform(clone.transform);

		Material[] ms = clone.GetComponent<SkinnedMeshRenderer>().materials;
		UnitBase.ChangeShaderCustom(ms, Info.dicReplacerClone);

		StartCoroutine(_TwinkleUnit(col, clone, ms));
	}

	IEnumerator _TwinkleUnit(Color col, GameObject clone, Material[] ms)
	{
		float rate = 0f;
		Color s = col; s.a = 1f; Color e = new Color(0f, 0f, 0f, 1f);
		// rate rises by 0.5 per second, so the copy goes from the given colour at full alpha to
		// black over 2 seconds and is then destroyed.
		while (rate < 1f)
		{
			rate += Time.unscaledDeltaTime * 0.5f;
			Color now = Color.Lerp(s, e, rate);
			foreach (Material m in ms)
			{
				m.SetColor( "_Color", now );
			}
			yield return null;
		}
		Destroy(clone);
	}

	/// <summary>
	/// Stops any running follow coroutine first so only one drives the camera rect.
	/// </summary>
	public void FollowOwnerPage()
	{
		if (coroutineFollow != null)
		{
			StopCoroutine(coroutineFollow);
		}
		coroutineFollow = StartCoroutine(_follow_owner_page());
	}

	IEnumerator _follow_owner_page()
	{
		Camera camOwner = PageMgr.GetUICam();

		// Until the page is fully shown the camera draws over the UI without skybox or bloom, the
		// offList objects are hidden and a grey overlay covers the unit.
		cam.clearFlags = CameraClearFlags.Depth;
		var fastBloom = cam.GetComponent<FastBloom>();
		fastBloom.enabled = false;

		for(int i=0; i<offList.Count; i++)
		{
			offList[i].gameObject.SetActive(false);
		}

		// The -1 values cannot match a real alpha or scale, so the loop always runs at least one
		// frame.
		preAlpha = -1f;
		preScale = Vector3.one * -1f;
		black.color = new Color(0.67f, 0.67f, 0.67f, 1f);

		var ownerCanvasGroup = owner.GetComponent<CanvasGroup>();
		var ownerChild = owner.transform.GetChild(0);
		
		while(true)
		{
			Vector3[] corners = new Vector3[4];
			rtOwner.GetWorldCorners (corners);

			// GetWorldCorners yields bottom-left, top-left, top-right, bottom-right; corners 1 and
			// 3 give the rect's top-left and bottom-right in viewport space, which form the camera
			// rect.
			Vector2 luVP = camOwner.WorldToViewportPoint (corners [1]);
			Vector2 rdVP = camOwner.WorldToViewportPoint (corners [3]);

			cam.rect = new Rect (luVP.x, rdVP.y, rdVP.x - luVP.x, luVP.y - rdVP.y);

			if (owner.finish_tiny_hide)
				break;

			// The loop stops once the page's alpha and scale stop changing between frames.
			if (preAlpha == ownerCanvasGroup.alpha && preScale == ownerChild.localScale)
				break;

			// Page alpha 0.5 to 1 maps to canvas alpha 0 to 1, e.g. 0.75 gives 0.5; anything below
			// 0.5 gives 0.
			canvas_group.alpha = Mathf.Max((ownerCanvasGroup.alpha - 0.5f) / 0.5f, 0f);

			foreach(Transform tr in trChild)
			{
				tr.localScale = ownerChild.localScale;
			}

			preAlpha = ownerCanvasGroup.alpha;
			preScale = ownerChild.localScale;

			yield return null;
		}

		//else는 순간이동 등의 문제에 발생하므로 이펙트 표출 X
		if (canvas_group.alpha >= 1f)
		{
			for(int i=0; i<offList.Count; i++)
			{
				offList[i].gameObject.SetActive(true);
			}
			cam.clearFlags = CameraClearFlags.Skybox;
			fastBloom.enabled = true;
			float blackAlpha = black.color.a;
			while(true)
			{
				blackAlpha -= Time.unscaledDeltaTime / 0.25f;
				black.color = new Color(0.67f, 0.67f, 0.67f, blackAlpha);
				yield return null;
			}
		}

		coroutineFollow = null;
	}

	/// <summary>
	/// While wind_time is 0, alpha falls 1 per second from 0.8 to 0.15 with faster scrolling (3 +
	/// 0.65 × 6 = 6.9 at the start). After that, alpha follows a sine between 0.05 and 0.25, timed
	/// from the moment the fade ended.
	/// </summary>
	private void _update_wind()
	{
		if (!wind.gameObject.activeSelf) return;

		float offset_speed = 3f;
		if (wind_time == 0f)
		{
			wind_alpha -= Time.unscaledDeltaTime;
			if (wind_alpha < 0.15f)
			{
				wind_time = Time.unscaledTime;
				wind_alpha = 0.15f;
			}
			offset_speed += (wind_alpha - 0.15f) * 6f;
		}
		else
		{
			float elapsed = Time.unscaledTime - wind_time;
			wind_alpha = (Mathf.Sin(elapsed) + 0.5f) * 0.1f + 0.1f;
		}

		wind_offset += Time.unscaledDeltaTime * offset_speed;
		// The texture offset is kept within 0 to 1 so it tiles without growing.
		if (wind_offset > 1f)
		{
			wind_offset -= 1f;
		}
		wind.material.mainTextureOffset = new Vector2(wind_offset, 0f);
		wind.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, wind_alpha));
	}

	private void _update_roll()
	{
		PageWorldGUI page = (PageWorldGUI)owner;

		// A press in the left half of the screen while the page allows it starts a drag. During a
		// drag, speed comes from the per-frame pixel change scaled to 60 fps. On release, the last
		// two earlier samples are averaged, skipping the release frame.
		if (inDrag)
		{
			if (Input.GetMouseButton(0))
			{
				spdAnglePrevPrev = spdAnglePrev;
				spdAnglePrev = spdAngle;
				spdAngle = (xMouse - Input.mousePosition.x) * rateScr / (60f * Time.unscaledDeltaTime);
				xMouse = Input.mousePosition.x;
			}
			else
			{
				spdAngle = (spdAnglePrevPrev + spdAnglePrev) * 0.5f;
				inDrag = false;

				//짧은 시간 동안 별로 드래그를 못했는데 화면 심하게 움직였으면 터치로 판단해서 유닛 애니메이션 노말하게 바꿈
				float elapsed = Time.unscaledTime - timeToPressed;
				if (elapsed < 0.25f)//0.25f는 임의의 값. 드래그 허용 시간 설정
				{
					if (Mathf.Abs(xMouseDown - Input.mousePosition.x) * rateScr < 150f)
					{
						//150f도 임의의 값. 드래그 허용 거리 설정
						if (!unit.IsAniPlaying(UnitBase.AniCat.Idle))
						{
							unit.PlayAnimation(UnitBase.AniCat.Idle);

							//페이지 진입시 유닛을 터치했을 때 일정 횟수 이상 터치하면 업적 달성처리.
							if (PageUnitInfo.obj != null && AchieveTag.obj != null)
							{
								PageUnitInfo.obj.CheckUnitMotionView();
							}
						}
					}
				}
			}
		}
		else if(page.canUpdateRoll)
		{
			if (Input.GetMouseButtonDown(0))
			{
				if (Input.mousePosition.x < Screen.width * 0.5f)//방음 방지용. 영역 테스트하고싶으면 0.5를 0.4 혹은 0.6으로 바꾸어본다
				{
					inDrag = true;
					xMouse = Input.mousePosition.x;
					xMouseDown = xMouse;
					timeToPressed = Time.unscaledTime; //드래그 허용 시간 체크해야되서 터치했을 때 시간 기록
				}
			}
		}

		// The angle wraps into 0 to 360. Speed decays by 0.9 per sixtieth of a second whatever the
		// frame rate, e.g. a factor of 0.81 per frame at 30 fps.
		angle += spdAngle * Time.unscaledDeltaTime;
		if (angle < 0f) angle += 360f;
		else if (angle > 360f) angle -= 360f;
		spdAngle *= Mathf.Pow(0.9f, Mathf.Max(0.01f, Time.unscaledDeltaTime) * 60f);
		init_euler.y = -angle;
		cam.transform.localEulerAngles = init_euler;

		// Each metre of bone height above 1.6 adds 1.5 to the radius, e.g. height 1.4 subtracts
		// 0.3. dist_now eases toward the target by a fraction of the gap equal to the frame time.
		float height_off = (height_target - 1.6f) * dist_by_height;
		float dist_target = dist_average + height_off + custom_dist;
		dist_now = dist_now + (dist_target - dist_now) * Time.unscaledDeltaTime;
		cam.transform.localPosition = target.transform.localPosition + Quaternion.Euler(0f, -angle, 0f) * dir * dist_now + Vector3.up * custom_camPosY;
	}

	/// <summary>
	/// Restores the stashed track and its prev value, then clears the stash so later calls do
	/// nothing.
	/// </summary>
	public void PlayReturn()
	{
		if (!string.IsNullOrEmpty(originMusic))
		{
			MusicContainer.single.Play(originMusic, true);
			MusicContainer.single.prev = prevMusic;
			originMusic = string.Empty;
			prevMusic = string.Empty;
		}
	}

	/// <summary>
	/// Unlinks from the creator and puts the stashed music back if a costume switch is still
	/// active.
	/// </summary>
	void OnDestroy()
	{
		if (creator)
		{
			creator.worldGUI = null;
		}

		if (!string.IsNullOrEmpty(originMusic))
		{
			Debug.Log ("OnDestroy : " + originMusic + ", " + prevMusic);
			PlayReturn();
		}
	}

	/// <summary>
	/// Works like SetUnit but without costume music or pulse: it loads step 1 with costume -1,
	/// applies the spirit's scale, distance and camera height, and lowers the shadow by half that
	/// height.
	/// </summary>
	public void SetSpirit(JDict.DictSpiritInfo spiritInfo, bool rightWind)
	{
		if (unit)
		{
			Destroy(unit.gameObject);
		}

		GameObject clone = GameObject.Instantiate(UnitContainer.single.Get(spiritInfo.m_strResource, 1, -1)) as GameObject;
		clone.name = spiritInfo.m_strResource;
		clone.transform.parent = target;
		JUtil.InitTransform(clone.transform);
		clone.transform.localEulerAngles = Vector3.up * 180f;
		Any.ChangeLayer(clone.transform, gameObject.layer);

		unit = clone.AddComponent<UnitBase>();
		unit.scale = spiritInfo.m_fWorldGUIScale;
		unit.resUnit = spiritInfo.m_strResource;
		unit.catInit = UnitBase.AniCat.Nor;

		custom_dist = spiritInfo.m_fWorldGUIDist;
		custom_camPosY = spiritInfo.m_fWorldGUICamPosY;
		shadow.localPosition = originalShadowPos - Vector3.up * custom_camPosY * 0.5f;

		wind_time = 0f; wind_alpha = 0.8f;
		wind.transform.localEulerAngles = new Vector3(30f, 0f, rightWind ? 8f : -172f);

		if (uidCampFire > -1)
		{
			EffectSys.EffManager.single.RemoveEff( uidCampFire );
		}

		if (show_camp)
		{
			EffectSys.Eff eff = EffectSys.EffManager.single.Add( "campfire", target );
			uidCampFire = eff.uid;
			ContainerSys.SoundContainer.single.Play("hitfire", 1.5f, false);
		}

		//예약된 이펙트가 있다면 이제 진입시킨다.
		if (!string.IsNullOrEmpty( reservedEffectName))
		{
			if (uidEffect > -1)
			{
				EffectSys.EffManager.single.RemoveEff( uidEffect );
			}

			EffectSys.Eff eff = EffectSys.EffManager.single.Add( reservedEffectName, unit.transform );
			uidEffect = eff.uid;

			reservedEffectName = string.Empty;
		}
	}
}
