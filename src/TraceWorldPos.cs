using UnityEngine;

/// <summary>
/// A UI mark that stays over a point of the 3D world (zone icons, link points, arrows): each frame
/// it anchors itself to the viewport point of its target under the main camera, and, with a
/// look-at target, turns in the UI plane to point at that other mark.
/// </summary>
public class TraceWorldPos : MonoBehaviour
{
    [HideInInspector] public Vector3 posTarget;
    [HideInInspector] public Transform trLookAt;
    bool hasTarget = false;

    public void SetTarget(Vector3 pos)
    {
        posTarget = pos;
        hasTarget = true;
        LateUpdate();
    }

    public void SetLookAtTarget(Transform tr)
    {
        trLookAt = tr;
    }

    void LateUpdate()
    {
        if (!hasTarget || Camera.main == null)
            return;

        RectTransform rt = transform as RectTransform;
        Vector3 vp = Camera.main.WorldToViewportPoint(posTarget);
        if (rt != null)
        {
            rt.anchorMin = vp;
            rt.anchorMax = vp;
            rt.anchoredPosition = Vector2.zero;
        }

        if (trLookAt != null)
        {
            Vector3 dir = trLookAt.position - transform.position;
            if (dir.sqrMagnitude > 0f)
                transform.localEulerAngles = new Vector3(0f, 0f, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
        }
    }
}
