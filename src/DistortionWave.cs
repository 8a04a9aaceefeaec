using UnityEngine;

/// <summary>
/// Screen-wide distortion wave (the tutorial's climax): Start begins one wave of WAVE_TIME
/// seconds in unscaled time; rate runs from 0 to 1 while it lasts.
/// </summary>
public static class DistortionWave
{
    public static float WAVE_TIME = 1f;
    static float timeToStart = -1f;

    public static void Start()
    {
        timeToStart = Time.unscaledTime;
    }

    public static float rate
    {
        get
        {
            if (timeToStart < 0f)
                return 1f;
            return Mathf.Min(1f, (Time.unscaledTime - timeToStart) / WAVE_TIME);
        }
    }
}
