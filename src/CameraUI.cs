/*
 * Turns this object about its Y axis at speed degrees per unscaled second, so the spin continues
 * even when time is scaled.
 */
using UnityEngine;

public class CameraUI : MonoBehaviour
{
    public float speed = 1.0f;

    void Update()
    {
        Vector3 euler = transform.eulerAngles;
        euler.y += Time.unscaledDeltaTime * speed;

        if (euler.y > 360.0f)
            euler.y -= 360.0f;

        transform.localRotation = Quaternion.Euler(euler);
    }
}
