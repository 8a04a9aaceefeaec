/*
 * Publishes fps from a frame time averaged with a 2% weight per frame.
 */
using UnityEngine;

public class FPSChecker : MonoBehaviour
{
    [HideInInspector] public float fps;

    float deltaTime;

    void Update()
    {
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.02f;
        fps = 1f / deltaTime;
    }
}
