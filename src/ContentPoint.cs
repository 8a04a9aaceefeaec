/*
 * Turns a 3D object into a button for one content type. Each LateUpdate pins its UI label to the
 * object's screen position. A press lifts the object onto layer 12 and scales it up. A release
 * zooms CameraGate to it, runs its click command, or both. Each Update reapplies the lock state
 * only when the account level changes, greying the label and showing the lock. On a first unlock
 * it starts CameraGate.UnlockShowing, which ends by calling RefreshAfterUnlock to force one more
 * refresh. Guild content also shows a guild war countdown under the label.
 */
using UnityEngine;
using System.Collections.Generic;
using JClass;
using UnityEngine.UI;

public class ContentPoint : MonoBehaviour {

	public JClass.EContentType eContentType;
	public float press_intensity = 0.6f;
	public float press_scale = 1.06f;

	public RectTransform rtLabel;
	public Vector3 posLabel;
	public float posCenterGap;
	public bool check_ani;
	public Vector3 lookAtZoom;
	public string clickCmd;
	public float unlockShowRate = 0.0f;

	public List<Transform> childList;

	int require_level = 1;

	/// <summary>
	/// Account level at the last lock refresh. Starting at -1 makes the first RefreshLock always
	/// run.
	/// </summary>
	int lastLevel = -1;

	GameObject objFrameGuildWar = null;
	Text[] textGuildWar = new Text[2];
	RectTransform rtLock = null;
	Transform trLockImage = null;
	MaskableGraphic[] graphics = null;

	bool pressed = false;
	float recCamRate = 0.0f;
	int layerOrigin = 0;

	public Vector3 LookTarget() {
		return transform.TransformPoint(lookAtZoom);
	}

	CameraGate gate = null;
	Vector3 first_scale;

	void Awake() {

		gate = Camera.main.GetComponent<CameraGate>();

		// When the label matches the last zoom, this point becomes the zoom target again. Since
		// rateZoom starts at 1 and isZoom is false, the camera opens zoomed on this point and
		// eases out.
		if (CameraGate.last_point == rtLabel.name) {
			gate.pointZoom = this;
		}

		require_level = Info.GetContentLevel(eContentType);

		rtLabel.gameObject.SetActive(true);

		rtLock = Any.CHILD<RectTransform>(rtLabel.transform, "Lock");
		trLockImage = Any.CHILD(rtLock.transform, "Image");
		graphics = rtLabel.GetComponentsInChildren<MaskableGraphic>();

		if (eContentType == EContentType.eGuild) {
			objFrameGuildWar = Any.CHILD(rtLabel.transform, "GuildWarRemain").gameObject;
			textGuildWar[0] = Any.CHILD<Text>(objFrameGuildWar, "Remain");
			textGuildWar[1] = Any.CHILD<Text>(objFrameGuildWar, "Text");
		}

		RefreshLock(Info.accountLv);

		if (childList != null) {
			// The listed transforms are reparented here so they follow the press scaling applied
			// in LateUpdate.
			for (int i = 0; i < childList.Count; i++) {
				childList[i].SetParent(this.transform);
			}
		}
	}

	void Start () {

		layerOrigin = gameObject.layer;
		first_scale = transform.localScale;

		if (check_ani) {
			GetComponent<Animation>().Play("start");
			GetComponent<Animation>().PlayQueued("normal");
		}
	}

	void OnMouseEnter() {
		if (pressed == false) {
			return;
		}
		// While the button stays held, re-entering the collider restores the raised layer and
		// leaving drops it.
		if (gameObject.layer == layerOrigin) {
			Any.ChangeLayer(transform, 12);
		}
	}

	void OnMouseExit() {
		if (pressed == false) {
			return;
		}
		if (gameObject.layer == 12) {
			Any.ChangeLayer(transform, layerOrigin);
		}
	}

	void OnMouseDown() {

		// While a loading page exists, these checks are skipped and the press is always accepted.
		if (PageLoading.obj == null) {
		
			if (Info.IsPointerOverGameObject()) {
				return;
			}

			if (gate.CheckContentPointEnable() == false) {
				return;
			}

			if (PageMgr.onlyRootPage == false && PageTalkBox.obj == null) {
				return;
			}
		}

		pressed = true;
		// LateUpdate cancels the press once CameraGate.rate moves more than 0.02 from this value,
		// so a drag that starts on the object does not click it.
		recCamRate = CameraGate.rate;
		gate.light_ex.intensity = press_intensity;

		if (gameObject.layer == layerOrigin) {
			Any.ChangeLayer(transform, 12);
		}
	}

	bool _bCurtainClick = false;
	public void SetCurtain() {
		_bCurtainClick = true;
	}

	void OnMouseUpAsButton() {
	
		if (pressed == false) {
			return;
		}

		if (Info.IsOnContentByContentType(eContentType) == false) {
			PageMgr.AddSystemMessage(STR.Get("UI0060"), string.Empty, string.Empty, string.Empty);
			return;
		}

		if (Info.IsCurServerClose) {
			PageMgr.AddSystemMessage("eFRER_NOT_PERMITTED_SERVER_OPERATING", string.Empty, string.Empty, string.Empty);
			return;
		}

		ContainerSys.SoundContainer.single.Play("btnclick", ButtonEffect.sound_volume, false);

		// The first character selects the mode. A '+' command is handed to CameraGate and runs
		// once the zoom passes 0.7. A '>' command zooms without a page command and is then still
		// run through PageGate below.
		bool	isPageType		= clickCmd.Substring(0, 1) == "+";
		bool	isGuideCurtain	= clickCmd.Substring(0, 1) == ">";

		// A 'working' command skips both the level requirement and the zoom.
		if (clickCmd != "working") {
		
			if (require_level > 1) {
				if (Info.accountLv < require_level) {
					PageMgr.AddSystemMessage(STR.Get("UI0138", require_level.ToString()));
					return;
				}
			}

			if (isPageType || isGuideCurtain) {
				CameraGate.last_point = rtLabel.name;
				gate.StartZoom(this, isPageType ? clickCmd : string.Empty);
			}
		}

		// The curtain flag is one-shot: it is cleared whether or not a talk box exists.
		if (_bCurtainClick) {
			if (null != PageTalkBox.obj) {
				PageTalkBox.obj.CurtainClick();
			}
			_bCurtainClick = false;
		}
		
		if (isPageType == false) {
			PageGate.obj.ExcuteCommand(clickCmd);
		}
	}

	void OnMouseUp() {
		_release();
	}

	void _release() {
		pressed = false;
		if (gameObject.layer == 12) {
			Any.ChangeLayer(transform, layerOrigin);
		}
	}
	
	float scale = 1.0f;

	void LateUpdate() {

		if (Camera.main) {
			// posA is the label anchor point. posB lies posCenterGap below it and sets where the
			// lock icon sits.
			Vector3 posA = Camera.main.WorldToViewportPoint(GetComponent<Collider>().bounds.center + posLabel);
			Vector3 posB = Camera.main.WorldToViewportPoint(GetComponent<Collider>().bounds.center + (posLabel + Vector3.down * posCenterGap));
			rtLabel.anchorMax = posA; rtLabel.anchorMin = posA;
			rtLabel.anchoredPosition = Vector2.zero;

			RectTransform rtRoot = PageMgr.obj.transform as RectTransform;
			// The viewport y gap is turned into root canvas pixels. For example, 0.55 - 0.6 with a
			// height of 1080 places the lock 54 px below the label.
			rtLock.anchoredPosition = Vector2.up * ((posB.y - posA.y) * rtRoot.rect.height);
		}

		if (pressed) {
			// Releases the press when the camera drifts, as during a drag, or when the pointer
			// moves over UI.
			if (Mathf.Abs(recCamRate - CameraGate.rate) > 0.02f || Info.IsPointerOverGameObject()) {
				_release();
			}
		}

		float target = 1.0f;
		if (pressed && gameObject.layer == 12) {
			target = press_scale;
		}

		// Eases the scale toward its target by 12 × dt per frame, about 20% per frame at 60 fps.
		scale += (target - scale) * Time.unscaledDeltaTime * 12.0f;
		transform.localScale = first_scale * scale;
	}

	void Update() {

		RefreshLock(Info.accountLv);

		_check_guild_war();
	}

	void RefreshLock(int level) {
		
		// Runs only when the level changes or after RefreshAfterUnlock resets lastLevel.
		if (lastLevel == level) {
			return;
		}
		lastLevel = level;

		bool unlock = ((require_level <= 1 || level >= require_level) && Info.IsOnContentByContentType(eContentType));

		for (int i = 0; i < graphics.Length; i++) {
			// Graphics on the lock or GuildWarRemain, and their direct children, keep their own
			// colors. All other graphics turn white when unlocked and grey when not.
			if (graphics[i].transform == rtLock.transform || graphics[i].transform.parent == rtLock.transform) {
				continue;
			}
			if (graphics[i].transform.name == "GuildWarRemain" || graphics[i].transform.parent.name == "GuildWarRemain") {
				continue;
			}
			graphics[i].color = unlock ? Color.white : Color.grey;
		}

		bool show = unlock && Info.ContentsUnlocked(eContentType);
		// The lock stays visible until the content is both available and marked unlocked. This
		// keeps it on screen for the unlock animation.
		rtLock.gameObject.SetActive(show == false);

		if (show == false && Info.IsOnContentByContentType(eContentType) == false) {
			ContentLocker locker = rtLock.gameObject.AddComponent<ContentLocker>();
			locker.LockContent(ContentLocker.LockType.eContent, false);
		}

		// First unlock: the content is marked complete so this runs once, then the camera show
		// plays against the lock image.
		if (unlock && Info.ContentsUnlocked(eContentType) == false) {
				Debug.Log(this.name + "-" + eContentType + "( " + rtLabel.name + " )" + Info.ContentsUnlocked(eContentType));
			Info.UnlockComplete(eContentType);

			StartCoroutine(gate.UnlockShowing(rtLabel.name, this, trLockImage));
		}
	}

	void _check_guild_war() {
		if (eContentType != JClass.EContentType.eGuild) {
			return;
		}

		int guildWarRemain = RemainTime.Get(RemainTime.EType.eGuildWarRemainTime);
		// With no war running and no time left, the frame is hidden.
		if (Info.isStartGuildWar == false && guildWarRemain <= 0) {
			if (objFrameGuildWar.activeSelf) {
				objFrameGuildWar.SetActive(false);
			}
			return;
		}

		// Countdown state: the remaining time is shown and the caption is set at y -23. Each field
		// is written only when it differs.
		if (0 < guildWarRemain) {
			string text = STR.Get("UI1132", Info.TimeToString(guildWarRemain, 2, true));
			if (!textGuildWar[0].gameObject.activeSelf) textGuildWar[0].gameObject.SetActive(true);
			if (textGuildWar[0].text != text) textGuildWar[0].text = text;
			if (textGuildWar[1].text != STR.Get("UI1121")) textGuildWar[1].text = STR.Get("UI1121");

			if (textGuildWar[1].rectTransform.anchoredPosition.y != -23.0f) {
				Vector2 pos = textGuildWar[1].rectTransform.anchoredPosition;
				pos.y = -23.0f;
				textGuildWar[1].rectTransform.anchoredPosition = pos;
			}
		}
		else if (Info.isStartGuildWar) {
			// The war is running and no time remains, so the countdown is hidden and the caption
			// moves up to y -12.
			if (textGuildWar[0].gameObject.activeSelf) textGuildWar[0].gameObject.SetActive(false);
			if (textGuildWar[1].text != STR.Get("UI1123")) textGuildWar[1].text = STR.Get("UI1123");

			if (textGuildWar[1].rectTransform.anchoredPosition.y != -12.0f) {
				Vector2 pos = textGuildWar[1].rectTransform.anchoredPosition;
				pos.y = -12.0f;
				textGuildWar[1].rectTransform.anchoredPosition = pos;
			}
		}

		if (objFrameGuildWar.activeSelf == false) {
			objFrameGuildWar.SetActive(true);
		}
	}

	public void RefreshAfterUnlock() {
		// Forces the next Update to recompute the lock, which then hides it now that the content
		// is marked unlocked.
		lastLevel = -1;
	}
}
