using UnityEngine;

/// <summary>
/// Swings a UI pointer back and forth between startPos and endPos (anchored positions), one
/// round trip per PERIOD seconds of unscaled time.
/// </summary>
public class SwingSwing : MonoBehaviour
{
    static float PERIOD = 1f;

    public Vector3 startPos;
    public Vector3 endPos;

    void Update()
    {
        float rate = (1f - Mathf.Cos(Time.unscaledTime / PERIOD * Mathf.PI * 2f)) * 0.5f;
        RectTransform rt = transform as RectTransform;
        Vector3 pos = Vector3.Lerp(startPos, endPos, rate);
        if (rt != null)
            rt.anchoredPosition = new Vector2(pos.x, pos.y);
        else
            transform.localPosition = pos;
    }
}
