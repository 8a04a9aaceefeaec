/*
 * Gives popups a fade-and-scale animation on their direct children. Awake adds a CanvasGroup and
 * records the direct children. Unless ani_show is false, it then starts TinyShow from zero alpha.
 * Show and Hide each stop all running coroutines first, so only one animation runs at a time.
 * TinyHide then destroys or deactivates the object. OnDisable jumps an interrupted animation
 * straight to its end state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//팝업에서만 사용되는 기본스크립트
public class PageTiny : Page {
	const float SHOW_TIME = 0.25f;
	const float HIDE_TIME = 0.25f;
	const float SCALE_START = 0.95f;
	const float SCALE_MAX = 1.02f;

	protected CanvasGroup	canvas_group;
	bool	_isShow;
	bool	_isAnimating;
	protected bool	ani_show = true;

	/// <summary>
	/// Captured once in Awake; children added later are not scaled.
	/// </summary>
	List<Transform> trChild = new List<Transform>();

	protected override void Awake() {
		this.tiny_size = true;
		this.finish_tiny_hide = false;
		base.Awake();

		this.canvas_group = gameObject.AddComponent<CanvasGroup>();
		for (int i = 0; i< transform.childCount; ++i) {
			trChild.Add(transform.GetChild(i));
		}

		if (! ani_show)
			return;

		// Starts fully transparent so the first frame doesn't flash at full alpha.
		canvas_group.alpha = 0f;
		Show();
	}

	public bool isAnimation { get { return _isAnimating; } }
	public float canvasGroupAlpha { get { return canvas_group.alpha; } }

	//---------------------------------------------------------------------------------------------------
	//페이지 보여주기
	//---------------------------------------------------------------------------------------------------
	public virtual void Show() {
		StopAllCoroutines();
		StartCoroutine(TinyShow());
	}

	IEnumerator TinyShow() {
		_isShow = true;
		_isAnimating = true;

		float		rate = 0f;
		while (rate < 1f) {
			// rate runs from 0 to 1 over SHOW_TIME in unscaled time, so the animation plays even
			// when timeScale is 0; the 1.2 factor brings alpha to 1 at a rate of about 0.83.
			rate = Mathf.Min(1f, rate + Time.unscaledDeltaTime / SHOW_TIME);

			//캔버스그룹 알파값
			canvas_group.alpha = Mathf.Min(1f, rate * 1.2f);

			//스케일 값 계산
			float	scale = 1f;
			// Scale overshoots and settles: rate 0 gives 0.95, rate 0.5 gives 1.02 in both
			// branches, rate 1 gives 1.02 + (-1*0.5-0.5)*0.02 = 1.0.
			if (rate < 0.5f) {
				scale = SCALE_START + Mathf.Sin(rate*Mathf.PI)*(SCALE_MAX-SCALE_START);
			} else {
				scale = SCALE_MAX + (Mathf.Cos((rate-0.5f)*2f*Mathf.PI)*0.5f-0.5f) * (SCALE_MAX-1f);
			}

			//보여지는 객체 스케일링
			foreach (Transform tr in trChild) {
				tr.localScale = Vector3.one*scale;

			}

			yield return null;
		}

		_isAnimating = false;
	}

	void OnDisable() {
		// A disable during a show leaves children at full scale and alpha; a disable during a hide
		// marks the hide finished and removes the top page.
		if (!_isAnimating) return;
		_isAnimating = false;
		if (_isShow) {
			foreach (Transform tr in trChild) {
				tr.localScale = Vector3.one;
			}
			canvas_group.alpha = 1f;
		} else {
			finish_tiny_hide = true;
			PageMgr.RemoveTop();
		}
			
	}

	
	//---------------------------------------------------------------------------------------------------
	//페이지 숨기기
	//destroy			파괴시킬지 비활성화 시킬지
	//---------------------------------------------------------------------------------------------------
	public virtual void Hide(bool destroy) {
		if(destroy) hiding = true;
		this.raycaster.enabled = false;
		StopAllCoroutines();
		StartCoroutine(TinyHide(destroy));
	}
	
	IEnumerator TinyHide(bool destroy) {
		_isShow = false;
		_isAnimating = true;

		// Starting from the current alpha lets a hide begin mid-show and take alpha*HIDE_TIME
		// seconds.
		float		rate = canvas_group.alpha;
		while (rate > 0f) {
			rate = Mathf.Max(0f, rate - Time.unscaledDeltaTime / HIDE_TIME);

			//캔버스그룹 알파값
			canvas_group.alpha = rate;
			
			//스케일 값 계산
			float	scale = 1f;
			if (rate < 0.5f) {
				scale = SCALE_START + Mathf.Sin(rate*Mathf.PI)*(SCALE_MAX-SCALE_START);
			} else {
				scale = SCALE_MAX + (Mathf.Cos((rate-0.5f)*2f*Mathf.PI)*0.5f-0.5f) * (SCALE_MAX-1f);
			}
			
			//보여지는 객체 스케일링
			foreach (Transform tr in trChild) {
				tr.localScale = Vector3.one*scale;
				
			}
			// finish_tiny_hide is set on the last frame, before the object is destroyed.
			if(destroy && rate == 0f) finish_tiny_hide = true;
			
			yield return null;
		}
		
		_isAnimating = false;
		if(destroy) 
			Destroy(gameObject);
		else 
			gameObject.SetActive(false);
	}

	protected override void Start() {
		base.Start();
	}

	public override void ExcuteCommand(string cmd) {
		base.ExcuteCommand(cmd);
	}

	public override void InterpretOption(string opt) { }

	public override void UpdateFocus() { }
}
