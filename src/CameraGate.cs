/*
 * Slides this camera along a line between two poses as the player drags horizontally, with fling
 * momentum and a soft spring back inside limits that depend on the screen aspect. It also zooms
 * the field of view toward a selected ContentPoint. The static rate holds the slide position and
 * last_point the label of the last zoom target; static fields outlive scene loads, and
 * ContentPoint reads both. StartZoom sets the target, and for page commands UpdateCamera runs the
 * command once the zoom passes 0.7. UnlockShowing is a coroutine that blocks input, zooms to a
 * point, plays the unlock sequence and then releases the zoom.
 */
using UnityEngine;
using System.Collections;

public class CameraGate : MonoBehaviour {

	/// <summary>
	/// Base field of view copied from the main camera in Awake; the zoom narrows the view from this
	/// value.
	/// </summary>
	float fieldOfView = 60.0f;
	public Camera cameraHorizon;
	public CanvasGroup group;

	public Vector3 posStart;
	public Vector3 posEnd;
	public Vector3 eularStart;
	public Vector3 eularEnd;
	
	bool	inDrag = false;
	float	xMouse;
	float	spdRate;
	float	spdRatePrev;
	float	spdRatePrevPrev;

	/// <summary>
	/// Position along posStart→posEnd, from 0 to 1 plus some overshoot. A negative value means it
	/// has not been set yet, and Awake then clamps it to minRate + 0.1.
	/// </summary>
	public static float rate = -1.0f;
	[HideInInspector]
	public Light light_ex;
	
	public static string last_point = string.Empty;

	[HideInInspector]
	public ContentPoint pointZoom;
	[HideInInspector]
	public bool isZoom = false;
	[HideInInspector]
	public float rateZoom = 1.0f;

	float	minRate = 0.0f;
	float	maxRate = 1.0f;

	float	rateScr = 1.0f;

	public GameObject objUnlockShowBlock;

	bool	isPageType = false;
	string	contentPageCmd = string.Empty;
	Page	contentPage = null;

	void Awake() {

		fieldOfView = Camera.main.fieldOfView;
		cameraHorizon.fieldOfView = fieldOfView;

		// The limits depend only on the aspect, so they are computed once per Awake.
		CalcMinMaxRate(Camera.main.aspect, out minRate, out maxRate);

		if (null != objUnlockShowBlock) {
			objUnlockShowBlock.SetActive(false);
		}

		rateZoom = 1.0f;

		if (rate < 0.0f) {
			rate = Mathf.Clamp(rate, minRate + 0.1f, maxRate - 0.1f);
		}
	}

	/// <summary>
	/// r is 0 at aspect Info.RATIO_04_03 and 1 at Info.RATIO_16_09, and it extrapolates outside
	/// that range. min moves from -0.1 to 0.04 and max from 1.1 to 0.98. For example, r = 0.5 gives
	/// min -0.03 and max 1.04.
	/// </summary>
	public static void CalcMinMaxRate(float aspectScr, out float min, out float max) {

		float len = Info.RATIO_16_09 - Info.RATIO_04_03;
		float r = (aspectScr - Info.RATIO_04_03) / len;

		min = r * 0.04f + (1.0f - r) * -0.1f;
		max = r * 0.98f + (1.0f - r) * 1.1f;
	}

	void Start() {

		light_ex = transform.FindChild("LightEx").GetComponent<Light>();

		// Scales pixels so that a drag across the full screen width moves rate by 2 (width × 120 /
		// width / 60), whatever the resolution or frame rate.
		rateScr = 120.0f / Screen.width;
	}

	void Update() {

		if (Application.isPlaying == false) {
			return;
		}

		UpdateCamera();
	}

	public void UpdateCamera() {

		if (isPageType) {
			// The page command runs only once, because clearing contentPageCmd makes this branch
			// fail afterwards. While contentPage is non-null, rateZoom stays frozen. Once
			// contentPage reads null with no command pending, isZoom is cleared so the camera
			// zooms back out.
			if (string.IsNullOrEmpty(contentPageCmd) == false && rateZoom > 0.7f) {
				PageMgr.obj.ExcuteCommand(contentPageCmd);
				contentPage = PageMgr.focused;
				BackgroundCapture.BlurFading(PageMgr.focused);
				contentPageCmd = string.Empty;
			}
			else if (string.IsNullOrEmpty(contentPageCmd) && contentPage == null) {
				isZoom = false;
			}
		}

		// Dragging is blocked while an unlock show is running (aplha_unlock_show is nonzero).
		bool ableDrag = (PageMgr.onlyRootPage || PageLoading.obj != null) && aplha_unlock_show == 0.0f;

		if (inDrag) {
			
			if (Input.GetMouseButton(0) && ableDrag) {
				spdRatePrevPrev = spdRatePrev;
				spdRatePrev = spdRate;
				// Speed in rate units per second. Example: with width 1200, rateScr is 0.1, and a
				// 10 px move in a 1/60 s frame gives 10 × 0.1 / 1 = 1, so rate changes by 1/60
				// that frame.
				spdRate = (xMouse - Input.mousePosition.x) * rateScr / (60.0f * Time.unscaledDeltaTime);
				xMouse = Input.mousePosition.x;
			}
			else {
				// On release, the average of the two earlier samples becomes the fling speed. This
				// skips the last sample, which can be a near-zero stop.
				spdRate = (spdRatePrevPrev + spdRatePrev) * 0.5f;
				inDrag = false;
			}
		}
		else {
			if (ableDrag && Input.GetMouseButtonDown(0)) {
			
				// Mouse y counts up from the bottom, so presses in the top 20% of the screen never
				// start a drag.
				if (Input.mousePosition.y < Screen.height * 0.8f) {
					if (Info.IsPointerOverGameObject() == false && PageTalkBox.obj == null) {
						inDrag = true;
						xMouse = Input.mousePosition.x;
					}
				}
			}
		}

		// When not dragging, rate eases back into [minRate + 0.1, maxRate - 0.1] by a fraction of
		// 20 × dt per frame. The Min/Max stops it at the bound without overshooting.
		if (inDrag == false) {

			if (rate < minRate + 0.1f) {
				rate = Mathf.Min(minRate + 0.1f, rate + ((minRate + 0.1f) - rate) * Time.unscaledDeltaTime * 20.0f);
			}
			else if (rate > maxRate - 0.1f) {
				rate = Mathf.Max(maxRate - 0.1f, rate + ((maxRate - 0.1f) - rate) * Time.unscaledDeltaTime * 20.0f);
			}
		}

		rate = Mathf.Clamp(rate + spdRate * Time.unscaledDeltaTime, minRate, maxRate);
		// Hitting the hard limit kills the momentum, so the camera does not stick pushing against
		// the edge.
		if (rate == minRate || rate == maxRate) {
			spdRate = 0.0f;
		}

		// Loses 10% of speed per 1/60 s. The dt floor of 0.01 keeps the decay at least 0.9^0.6 per
		// frame.
		spdRate *= Mathf.Pow(0.9f, Mathf.Max(0.01f, Time.unscaledDeltaTime) * 60.0f);

		transform.localPosition = Vector3.Lerp(posStart, posEnd, rate);

		float	camFOV = fieldOfView;
		Quaternion	quat = Quaternion.Euler(Vector3.Lerp(eularStart, eularEnd, rate));

		float		speedZoom = Mathf.Min(0.03f, Time.unscaledDeltaTime);
		// The zoom holds still while a page is open or during the unlock fade. Otherwise it moves
		// by min(0.03, dt) per frame, so it takes at least about 33 frames end to end.
		if (contentPage == null && wait_unlock_show == false) {
			if (isZoom) {
				rateZoom = Mathf.Min(1.0f, rateZoom + speedZoom);
			}
			else {
				rateZoom = Mathf.Max(0.0f, rateZoom - speedZoom);
			}
		}

		// Ease-in curve: rateZoom 0.5 gives about 0.29 and 1 gives 1.
		float lerpZoom = 1.0f - Mathf.Cos(rateZoom * Mathf.PI * 0.5f);
		if (lerpZoom > 0.0f) {
			if (pointZoom) {
				Vector3 target = pointZoom.LookTarget();

				// LookAt is used only to compute the look rotation. The blended quat overwrites
				// localRotation at the end of the method.
				transform.LookAt(target);
				quat = Quaternion.Lerp(quat, transform.localRotation, lerpZoom);
			}
		
			// At full zoom the view is a quarter of the base, for example 60° narrows to 15°.
			camFOV = fieldOfView - lerpZoom * (fieldOfView * 0.75f);
		}

		// The UI group fades out as the zoom goes in, but stays fully visible while an unlock show
		// holds aplha_unlock_show at 1.
		float alpha = Mathf.Max(1.0f - rateZoom, aplha_unlock_show);
		if (group) {
			if (group.alpha != alpha) {
				group.alpha = alpha;
			}
		}

		if (Application.isPlaying) {
			GetComponent<Camera>().fieldOfView = camFOV;
			cameraHorizon.fieldOfView = camFOV;
		}

		transform.localRotation = quat;
	}

	/// <summary>
	/// True only when the zoom has settled, either fully out (not zooming and at 0) or fully in
	/// (zooming and at 1).
	/// </summary>
	public bool	CheckContentPointEnable() {
	
		if (isZoom == false && rateZoom > 0.0f) {
			return false;
		}
		if (isZoom && rateZoom < 1.0f) {
			return false;
		}
		return true;
	}

	public void StartZoom(ContentPoint pt, string clickCmd = "") {

		isZoom = true;
		pointZoom = pt;

		// An empty clickCmd means a plain zoom with no page to open.
		isPageType = string.IsNullOrEmpty(clickCmd) == false;
		contentPageCmd = clickCmd;
	}

	float		aplha_unlock_show;
	bool		wait_unlock_show;

	public IEnumerator UnlockShowing(string label_name, ContentPoint pt, Transform trLocker) {
		// Waits until the camera is fully zoomed out, PageGate.Ready is set, no talk box is open
		// and this component is enabled.
		while (PageGate.Ready == false || rateZoom != 0.0f || PageTalkBox.obj != null || enabled == false) {
			yield return null;
		}

		Any3D.AddGUIQuake(trLocker.gameObject, 12.0f, 1.47f);
		Any3D.AddGUIEffect(trLocker, "unlock");

		// A zero value means no other show is running. Otherwise the else branch only fades out
		// the locker.
		if (aplha_unlock_show == 0.0f) {

			aplha_unlock_show = 1.0f;
			StartCoroutine(DisableButtons(2.5f));

			// Jumps the camera to the point's own slide position, clamped to the current limits.
			rate = Mathf.Clamp(pt.unlockShowRate, minRate, maxRate);

			yield return new WaitForFixedUpdate();

			ContainerSys.SoundContainer.single.Play("Magic06");

			last_point = label_name;
			StartZoom(pt);

			while (isZoom && rateZoom < 0.7f) {
				yield return null;
			}

			// Once the zoom reaches 0.7, wait_unlock_show freezes rateZoom and isZoom is cleared.
			// When the freeze ends after about 1.95 s of waits, the camera zooms back out.
			wait_unlock_show = true;
			isZoom = false;

			trLocker.parent.gameObject.AddComponent<UIColorAnim>().FadeOut(0.8f);
			yield return new WaitForSeconds(0.8f);
		
			ContainerSys.SoundContainer.single.Play("CungBig");
			trLocker.gameObject.AddComponent<UIColorAnim>().FadeOut(0.25f);
			yield return new WaitForSeconds(0.25f);
		
			ContainerSys.SoundContainer.single.Play("Reward");
			yield return new WaitForSeconds(0.175f);
		
			PageMgr.AddSystemMessage(STR.Get("UI1102"));
			yield return new WaitForSeconds(0.725f);

			aplha_unlock_show = 0.0f;
			wait_unlock_show = false;
		}
		else {
			yield return new WaitForSeconds(1.5f);

			trLocker.gameObject.AddComponent<UIColorAnim>().FadeOut(0.25f);
			yield return new WaitForSeconds(1.0f);
		}

		// Makes the point recompute its lock state on its next Update.
		pt.RefreshAfterUnlock();
	}

	/// <summary>
	/// Shows the blocking object until the show ends (aplha_unlock_show leaves 1) or max_duration
	/// seconds pass, whichever comes first.
	/// </summary>
	IEnumerator DisableButtons(float max_duration) {

		objUnlockShowBlock.SetActive(true);

		float	max_timeTo = Time.unscaledTime + max_duration;
		while (Time.unscaledTime < max_timeTo) {

			if (aplha_unlock_show != 1.0f)
				break;

			yield return null;
		}

		objUnlockShowBlock.SetActive(false);

		yield return null;
	}
}
