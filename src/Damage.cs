using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A damage number of the battle page (PagePlay.AddDamage): it shows dmg (with "+" for heals, or
/// the miss / immune word), follows posWorld on screen, rises, grows from scaleStart to scaleEnd
/// and fades out, then removes itself.
/// </summary>
public class Damage : MonoBehaviour
{
    static float LIFE = 1.0f;
    static float RISE = 80.0f;

    public TextGradient text;
    [HideInInspector] public Color color = Color.white;
    [HideInInspector] public Vector3 posWorld;
    [HideInInspector] public int dmg;
    [HideInInspector] public bool add_plus;
    [HideInInspector] public bool avoid;
    [HideInInspector] public bool immune;
    [HideInInspector] public bool pierce;
    [HideInInspector] public float scaleStart = 1.4f;
    [HideInInspector] public float scaleEnd = 1.0f;
    [HideInInspector] public float timeToStart;

    protected virtual void Start()
    {
        timeToStart = Time.unscaledTime;
        if (text == null)
            text = GetComponent<TextGradient>();

        if (avoid)
            text.text = "MISS";
        else if (immune && dmg == 0)
            text.text = STR.Get("UI0696");
        else
            text.text = (add_plus ? "+" : string.Empty) + dmg.ToString();
        text.color = color;
        _follow(0f);
    }

    void Update()
    {
        float time = Time.unscaledTime - timeToStart;
        float rate = Mathf.Min(1f, time / LIFE);
        _follow(Mathf.Sin(rate * Mathf.PI * 0.5f));
        transform.localScale = Vector3.one * Mathf.Lerp(scaleStart, scaleEnd, Mathf.Min(1f, rate * 4f));
        Color col = color;
        col.a = color.a * Mathf.Clamp01((1f - rate) * 3f);
        text.color = col;
        if (time >= LIFE)
            Destroy(gameObject);
    }

    /// <summary>
    /// Anchors the number to the viewport point of posWorld, raised by rise times RISE.
    /// </summary>
    protected void _follow(float rise)
    {
        if (Camera.main == null)
            return;
        RectTransform rt = (RectTransform)transform;
        Vector3 vp = Camera.main.WorldToViewportPoint(posWorld);
        rt.anchorMin = vp;
        rt.anchorMax = vp;
        rt.anchoredPosition = Vector2.up * (rise * RISE);
    }
}
