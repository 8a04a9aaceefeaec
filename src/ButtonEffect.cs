/*
 * Adds press feedback to a Button or Toggle: the target grows slightly, an additive copy of its
 * image lights up, and a click sound plays either on press or on click. Awake only adds an
 * invisible hit area to buttons smaller than MIN_BUTTON_SIZE; everything else is set up lazily by
 * _init on the first pointer down. The pointer handlers track whether the pointer is pressed and
 * whether it is inside. _animating starts or stops the effect only when that combined state
 * changes, and update_scale runs the scale ramp as a coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonEffect : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
	public enum BtnSound
	{
        None,
		Normal,
	}

    /// <summary>
    /// Smallest width and height of the click area, in UI units.
    /// </summary>
    private const float MIN_BUTTON_SIZE = 100f;

	public Transform scalingTarget;		// default : this transform
	public bool scaling = true;
	/// <summary>
	/// _init replaces this with a factor that adds between 2 and 10 units to the larger side.
	/// </summary>
	float internal_scaling = 1.1f;
    public Image[] shineTarget;			// default : this Image
	public bool shine = true;
    public BtnSound sound = BtnSound.Normal;
    public bool sound_after_click = false;

    public static float sound_volume = 1.6f;

	/// <summary>
	/// init guards _init, down and inner record press and hover, and animating holds the state last
	/// applied.
	/// </summary>
	bool init, down, inner, animating;
	Vector3 originalScale;
	Toggle tglShine;
    GameObject[] objShine;
    GameObject objShineToggle;

    /// <summary>
    /// A coroutine stops when its object is disabled, so a button disabled mid-press would keep its
    /// enlarged scale, and this resets it. A zero originalScale means _init has not run yet.
    /// </summary>
    void OnEnable()
    {
        if (originalScale != Vector3.zero && scalingTarget.localScale != originalScale)
        {
            scalingTarget.localScale = originalScale;
        }
    }

    public void OnPointerDown(PointerEventData data)
    {
        _init();
        down = true;
        _animating();

        // The sound plays on press here; with sound_after_click it comes instead from the listener
        // added in _init.
        if (sound != BtnSound.None && sound_after_click == false)
        {
            if (ContainerSys.SoundContainer.single)
            {
                string snd_name = "BtnClick";
                ContainerSys.SoundContainer.single.Play(snd_name, sound_volume);
            }
        }
    }
    public void OnPointerUp(PointerEventData data)
    {
        down = false;
        _animating();
    }
    /// <summary>
    /// Leaving the button or re-entering it while pressed turns the effect off or back on.
    /// </summary>
    public void OnPointerEnter(PointerEventData data)
    {
        inner = true;
        if (down)
            _animating();
    }
    public void OnPointerExit(PointerEventData data)
    {
        inner = false;
        if (down)
            _animating();
    }

	protected override void Awake(){
		base.Awake();

        _MakeBigButton();
    }

    private void _init()
    {
        if (init) return;
        init = true;

		if (scalingTarget == null)
			scalingTarget = transform;
		originalScale = scalingTarget.localScale;

        // The listener is added during the first press, before that press's click fires, so the
        // first click also plays the sound. It goes on Button.onClick, or on Toggle.onValueChanged
        // when there is no Button.
        if (sound != BtnSound.None && sound_after_click == true)
        {
            var sound_name = "BtnClick";
            if (ContainerSys.SoundContainer.single)
            {
                var btn = GetComponent<Button>();
                if (btn)
                    btn.onClick.AddListener(delegate () { ContainerSys.SoundContainer.single.Play(sound_name, sound_volume); });
                else
                {
                    var tgl = GetComponent<Toggle>();
                    tgl.onValueChanged.AddListener(delegate (bool on) { ContainerSys.SoundContainer.single.Play(sound_name, sound_volume); });
                }
            }
        }
        
        if (shine)
        {
            // With no shineTarget the shine is made for this object's own Image, and targets
            // without an Image leave a null entry.
            if (shineTarget == null || shineTarget.Length <= 0)
            {
                objShine = new GameObject[1];
                _MakeShine(transform, ref objShine[0]);
            }
            else
            {
                objShine = new GameObject[shineTarget.Length];
                for (int i = 0; i < shineTarget.Length; i++)
                {
                    _MakeShine(shineTarget[i].transform, ref objShine[i]);
                }
            }
            
            // A Toggle with a checkmark graphic gets a separate shine on that graphic.
            tglShine = GetComponent<Toggle>();
            if (tglShine && tglShine.graphic == null) tglShine = null;

            if (tglShine)
                _MakeShine(tglShine.graphic.transform, ref objShineToggle);
        }
        else
        {
            // Without shine, a colour tint transition is switched on so the press is still
            // visible.
            var btn = GetComponent<Button>();
            if (btn)
            {
                if (btn.transition == Selectable.Transition.None)
                    btn.transition = Selectable.Transition.ColorTint;
            }
            else
            {
                var tgl = GetComponent<Toggle>();
                if (tgl.transition == Selectable.Transition.None)
                    tgl.transition = Selectable.Transition.ColorTint;
            }
        }

        if (scaling)
        {
            RectTransform rt = (RectTransform)transform;
            float max = Mathf.Max(rt.rect.width, rt.rect.height);
            // For example, a 200 wide button would gain 20, clamped to 10, giving 1.05; a 50 wide
            // one gains 5, giving 1.1; a 10 wide one gains 1, raised to 2, giving 1.2.
            float add = Mathf.Clamp((max * internal_scaling - max), 2f, 10f);
            internal_scaling = (max + add) / max;
        }

		if( shine == false && scaling == false && sound == BtnSound.None ){
			/// 아무것도 없으면 이벤트를 모두 제거
            Destroy(this);
            return;
        }
	}

	void _MakeShine( Transform parent, ref GameObject obj ){
		var img = parent.GetComponent<Image>();
		if( !img ) return;

		// As the first child, the shine draws over the parent's image but under its other
		// children. It stretches to fill the parent and stays hidden until a press.
		obj = new GameObject("Shine");
		obj.transform.parent = parent;
        obj.transform.SetAsFirstSibling();
        obj.transform.InitTransform();

        var _img = obj.AddComponent<Image>();
		_img.sprite = img.sprite;
        _img.type = img.type;
        _img.color = img.color;
        _img.material = new Material( Shader.Find("UI/Additive") );

        var rt = (RectTransform)obj.transform;
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;
        rt.anchoredPosition = Vector2.zero;
        rt.sizeDelta = Vector2.zero;

        obj.SetActive(false);
	}

    private void _MakeBigButton()
    {
        // Skipped when the hit area already exists or when both sides already exceed the minimum.
        var bt = transform.Find("BigButton");
        if (bt != null) return;

        var rtTrans = GetComponent<RectTransform>();
        if (!rtTrans) return;

        if (rtTrans.rect.width > MIN_BUTTON_SIZE && rtTrans.rect.height > MIN_BUTTON_SIZE)
            return;
        
        // For example, a 60 by 120 button gets a 100 by 120 hit area.
        Vector2 sz = Vector2.zero;
        sz.x = Mathf.Max(rtTrans.rect.width, MIN_BUTTON_SIZE);
        sz.y = Mathf.Max(rtTrans.rect.height, MIN_BUTTON_SIZE);

        var go = new GameObject("BigButton");
        go.transform.parent = transform;
        go.transform.SetAsFirstSibling();
        go.transform.InitTransform();

        var comp = go.AddComponent<Image>();
        comp.sprite = null;
        // A fully transparent Image still receives raycasts, so clicks on this child reach the
        // button's handlers.
        comp.color = new Color(0f, 0f, 0f, 0f);
        var can = go.AddComponent<CanvasGroup>();
        can.alpha = 0f;

        var rt = (RectTransform)go.transform;
        rt.anchoredPosition = Vector2.zero;
        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, sz.x);
        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, sz.y);
    }

	void _animating(){
		// The effect runs only while the pointer is both pressed and inside the button.
		var bAni = down && inner;
		if( bAni == animating )
			return;
		animating = bAni;

		if( animating ){
			if( scaling ) StartCoroutine(update_scale());
            if (shine)
            {
                if (tglShine)
                {
                    // A toggle that is on lights its checkmark shine, and one that is off lights
                    // the body shine.
                    if (tglShine.isOn)
                    {
                        if (objShineToggle)
                            objShineToggle.SetActive(true);
                    }
                    else if (objShine != null)
                    {
                        foreach (var obj in objShine)
                            if (obj) obj.SetActive(true);
                    }
                }
                else if (objShine != null)
                {
                    foreach (var obj in objShine)
                        if (obj) obj.SetActive(true);
                }
            }
        }else{
			// Turning the effect off hides both kinds of shine, whatever the toggle state.
			if( shine ) {
                if (objShine != null)
                {
                    foreach (var obj in objShine)
                        if (obj) obj.SetActive(false);
                }

                if (objShineToggle)
                    objShineToggle.SetActive(false);
            }
		}
	}

	IEnumerator update_scale(){
		float scale = 0;
		while( animating == true ){
			// Unscaled time at rate 20 reaches full size in 0.05 s, with the factor moving from 1
			// to internal_scaling.
			scale = Mathf.Min( 1, scale + Time.unscaledDeltaTime * 20 );
			scalingTarget.localScale = originalScale * ( 1 - scale + internal_scaling * scale );
			yield return null;
		}
		// Once animating is cleared, the loop ends on the next frame and the scale snaps back.
		scalingTarget.localScale = originalScale;

	}

    /// <summary>
    /// Hides every shine immediately without changing the pressed state.
    /// </summary>
    public void ShineOff()
    {
        if (objShine != null)
        {
            for (int idx = 0; idx < objShine.Length; idx++)
            {
                if (objShine[idx]) objShine[idx].SetActive(false);
            }
        }
        
        if (objShineToggle != null)
        {
            objShineToggle.SetActive(false);
        }
    }
}
