using UnityEngine;

/// <summary>
/// Distortion pass of the field camera, used while units are ghosting: each Use needs one EndUse
/// and the pass stays on while any user remains.
/// </summary>
public class SpaceDistortion : MonoBehaviour
{
    public static SpaceDistortion obj;

    [HideInInspector]
    public int users = 0;

    void Awake()
    {
        obj = this;
        enabled = false;
    }

    void OnDestroy()
    {
        if (obj == this)
            obj = null;
    }

    public void Use()
    {
        users++;
        enabled = true;
    }

    public void EndUse()
    {
        users = Mathf.Max(0, users - 1);
        enabled = users > 0;
    }
}
