using UnityEngine;

/// <summary>
/// Base of the pieces that fly from the field to a counter of the battle page (FlyGold, FlyItem):
/// timeToFly is when the flight began (0 = not flying), virtual_pos the start of the flight in
/// camera space, arrival the flight time; _arrival runs once when it is over.
/// </summary>
public class Fly : MonoBehaviour
{
    public float arrival = 0.6f;

    [HideInInspector]
    public float timeToFly = 0.0f;
    [HideInInspector]
    public Vector3 virtual_pos;
    [HideInInspector]
    public bool arrival_event = false;

    protected virtual void _arrival()
    {
        arrival_event = true;
    }
}
