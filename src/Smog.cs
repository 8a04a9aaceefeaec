using UnityEngine;

/// <summary>
/// Smoke screen of the labyrinth field, added to the main camera: the field outside the hero's
/// reveal light stays dark. Twinkle flashes it when an enemy is met.
/// </summary>
public class Smog : MonoBehaviour
{
    static float TWINKLE_TIME = 0.5f;

    [HideInInspector]
    public float density = 1f;
    float timeToTwinkle = -1f;

    public void Twinkle()
    {
        timeToTwinkle = Time.unscaledTime;
    }

    void Update()
    {
        if (timeToTwinkle < 0f)
            return;

        float rate = (Time.unscaledTime - timeToTwinkle) / TWINKLE_TIME;
        if (rate >= 1f)
        {
            density = 1f;
            timeToTwinkle = -1f;
            return;
        }
        density = 1f - Mathf.Sin(rate * Mathf.PI) * 0.5f;
    }
}
