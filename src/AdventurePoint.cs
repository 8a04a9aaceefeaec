/*
 * Invisible click target: Awake hides its mesh, mouse down sets a pressed flag that mouse up
 * clears, and the enter, exit and click handlers only check that flag.
 */
using UnityEngine;

public class AdventurePoint : MonoBehaviour {
    bool pressed = false;

    private void Awake()
    {
        MeshRenderer mr = this.GetComponent<MeshRenderer>();
        mr.enabled = false;
    }

    void OnMouseEnter() {
        if (pressed == false)
            return;
    }

    void OnMouseExit() {
        if (pressed == false)
            return;
    }

    void OnMouseDown() {
        pressed = true;
    }

    void OnMouseUpAsButton()
    {
        if (pressed == false)
            return;
    }

    void OnMouseUp() {
        _release();
    }

    void _release() {
        pressed = false;
        return;
    }
}
