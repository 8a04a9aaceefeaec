using UnityEngine;

/// <summary>
/// Colour saturation of the field camera. StartSaturation(ms, toGray, power) fades to grey
/// (toGray) or back to full colour over ms milliseconds of unscaled time; power is how far the
/// colour goes (1 = fully grey). Stop puts full colour back at once.
/// </summary>
public class Saturation : MonoBehaviour
{
    [HideInInspector]
    public float saturation = 1f;

    float timeToStart;
    float length;
    float from = 1f;
    float to = 1f;

    public void StartSaturation(float ms, bool toGray, float power)
    {
        from = toGray ? 1f : 1f - power;
        to = toGray ? 1f - power : 1f;
        length = ms * 0.001f;
        timeToStart = Time.unscaledTime;
        saturation = from;
        enabled = true;
    }

    public void Stop()
    {
        saturation = 1f;
        enabled = false;
    }

    void Update()
    {
        float rate = length > 0f ? Mathf.Min(1f, (Time.unscaledTime - timeToStart) / length) : 1f;
        saturation = Mathf.Lerp(from, to, rate);
        if (rate >= 1f && saturation >= 1f)
            enabled = false;
    }
}
