/*
 * Pulses the alpha of a UI element, through its CanvasGroup if it has one or else through its
 * graphic's color. It uses unscaled time, so it keeps running while the game is paused. Awake
 * records the starting alpha or color, OnEnable restarts the cycle from fully transparent, and
 * OnDestroy puts the recorded value back. Begin and End let other code attach the effect to any
 * object or switch it off, and the pulse is held at zero while the enclosing Page is not the
 * focused one.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlphaFlicker : MonoBehaviour
{
    public float maxAlpha = 1f;
    public float minAlpha = 0f;

    public float speed = 1f;
    public bool work_only_focused = true;

    CanvasGroup group;
    MaskableGraphic graphic;
    Color originalCol;

    float timer;

    Page parentPage;
    bool first = true;

    void Awake()
    {
        group = GetComponent<CanvasGroup>();

        if (group)
            originalCol.a = group.alpha;
        else
        {
            graphic = GetComponent<MaskableGraphic>();
            originalCol = graphic.color;
        }
    }

    void OnEnable()
    {
        timer = 0f;
        if (group)
            group.alpha = 0f;
        else
        {
            var col = originalCol;
            col.a = 0f;
            graphic.color = col;
        }
    }

    void OnDestroy()
    {
        if (group)
            group.alpha = originalCol.a;
        else
            graphic.color = originalCol;
    }

    void Update()
    {
        if (first)
        {
            parentPage = GetComponentInParent<Page>();
            first = false;
        }

        timer += Time.unscaledDeltaTime;

        // The absolute sine repeats every 1/speed seconds: with speed 1, alpha is minAlpha at 0 s,
        // maxAlpha at 0.5 s and minAlpha again at 1 s.
        var alpha = minAlpha + Mathf.Abs(Mathf.Sin(timer * Mathf.PI * speed)) * (maxAlpha - minAlpha);

        // Without a parent Page the focus check is skipped and the element always pulses.
        if (work_only_focused && parentPage != null)
        {
            if (PageMgr.focused != parentPage)
                alpha = 0f;
        }

        if (group)
        {
            if (group.alpha != alpha) group.alpha = alpha;
        }
        else if (graphic.enabled)
        {
            if (graphic.color.a != alpha)
            {
                var col = graphic.color;
                col.a = alpha;
                graphic.color = col;
            }
        }
    }

    /// <summary>
    /// Reuses an existing component rather than adding a second one, and returns null for a null
    /// object.
    /// </summary>
    public static AlphaFlicker Begin(GameObject obj, float minAlpha = 0f, float maxAlpha = 1f, float speed = 1f)
    {
        if (obj == null) return null;
        var comp = obj.GetComponent<AlphaFlicker>();
        if (comp == null) comp = obj.AddComponent<AlphaFlicker>();
        comp.minAlpha = minAlpha;
        comp.maxAlpha = maxAlpha;
        comp.speed = speed;
        comp.enabled = true;
        return comp;
    }

    /// <summary>
    /// Only disables the component, so the last alpha written stays on screen until something else
    /// changes it or OnDestroy restores the original.
    /// </summary>
    public static void End(GameObject obj)
    {
        if (obj == null) return;
        var comp = obj.GetComponent<AlphaFlicker>();
        if (comp != null) comp.enabled = false;
    }
}
