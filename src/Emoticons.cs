/*
 * Shows a row of emoticon buttons that slide out from the panel, sends the chosen emoticon to
 * player uidTo, and removes the panel after an idle time. The static obj points at the live panel
 * until Hide clears it. Start runs the show animation, Click stamps the last send time, and Update
 * calls Hide once that time is AUTO_HIDE_TIME old.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Emoticons : MonoBehaviour {
    public static Emoticons obj;
    public UnityEngine.CanvasGroup		cg;
    public UnityEngine.RectTransform[]	icons;
    public GameObject					objHelp;
    public SwingSwing					swingHelp;
    public Text 						txtHelp;

    private static float   TIME_SHOW = 0.25f;
    private static float   FIRST_HIDE_TIME = 6f;
    private static float   AUTO_HIDE_TIME = 1.5f;

    [HideInInspector]
    public long 						uidTo = -1;

    void OnEnable() {
        obj = this;
    }

    void OnDestroy() {
        if(obj == this) {
            obj = null;
        }
    }
    /// <summary>
    /// A negative value means no auto-hide is pending. Start sets it FIRST_HIDE_TIME ahead, so an
    /// untouched panel closes after 7.5 s.
    /// </summary>
    float timeToShot = -1f;
    IEnumerator Start() {
        if(objHelp.activeSelf) {
            // When the panel is right of the world origin, the help label and arrow are mirrored
            // to its left.
            if(transform.position.x > 0f) {
                RectTransform rt = (RectTransform)txtHelp.transform;
                rt.anchoredPosition = new Vector2(-270f,-110f);
                txtHelp.alignment = TextAnchor.UpperRight;
                rt = (RectTransform)swingHelp.transform;
                rt.localEulerAngles = new Vector3(0,0,330f);
                rt.anchoredPosition = new Vector2(-30f,-80f);
                swingHelp.startPos = new Vector3(-30f,-80f,0f);
                swingHelp.endPos = new Vector3(-40f,-110f,0f);
            }
        }
        timeToShot = Time.unscaledTime + FIRST_HIDE_TIME;
        float timeToStart = Time.unscaledTime;
        float elapsed = 0f;
        while(elapsed < TIME_SHOW) {
            elapsed = Time.unscaledTime - timeToStart;
            float rate = Mathf.Min(1f, elapsed / TIME_SHOW);
            float rateDec = Mathf.Sin(rate*Mathf.PI*0.5f);
            _set_rate(rateDec);
            yield return null;
        }

        _set_rate(1f);
    }

    bool hiding = false;
    IEnumerator _Hide() {
        float timeToStart = Time.unscaledTime;
        float elapsed = 0f;
        while(elapsed < TIME_SHOW) {
            elapsed = Time.unscaledTime - timeToStart;
            float rate = Mathf.Min(1f, elapsed / TIME_SHOW);
            float rateDec = Mathf.Sin(rate*Mathf.PI*0.5f);
            _set_rate(1f - rateDec);
            yield return null;
        }
        Destroy(gameObject);
    }

    void _set_rate(float rate) {
        // Icon i sits at (i*90 + fx)*rate. With a 100-wide panel fx is 95, so icon 2 reaches 275
        // at rate 1. The sign flips to fan leftwards when the panel is right of its parent's
        // origin.
        float fx = ((RectTransform)transform).sizeDelta.x*0.5f + 45f;

        cg.alpha = rate;
        if(transform.localPosition.x > 0f) {
            rate *= -1f;
        }

        for(int i = 0; i < icons.Length; i++) {
            icons[i].anchoredPosition = new Vector2((i*90+fx)*rate, 0);
        }
    }

    public void Hide() {
        if(hiding) {
            return;
        }

        // Clearing obj at once keeps other code from reaching a panel that is fading out.
        obj = null;
        hiding = true;
        StartCoroutine(_Hide());
    }

    public void Click(int idx) {
        if(idx < 0) {
            Hide();
            return;
        }

        // Indexes 7 and above are ignored. Each accepted click restarts the 1.5 s idle countdown.
        if(idx >= 7) {
            return;
        }
        timeToShot = Time.unscaledTime;
        Emoticon.FireEmoticon(World.mainHero.GetNetCharUID(), uidTo, (Emoticon.FACE)idx);
		Watcher.ShotEmoticon (uidTo, (byte)idx);
    }

    void Update() {
        if(hiding) {
            return;
        }

        if(timeToShot < 0f) {
            return;
        }

        if(timeToShot + AUTO_HIDE_TIME < Time.unscaledTime) {
            Hide();
            timeToShot = -1f;
        }
    }
}
