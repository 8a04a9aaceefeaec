/*
 * Makes a book clickable. Pressing lights it up, the light follows the pointer while the button
 * stays held, and a completed click records timeToOpen and plays a sound. Update then animates the
 * opening in unscaled time: over half a second the core grows and tilts 90 degrees while the two
 * covers swing 70 degrees apart.
 */
using UnityEngine;
using ContainerSys;

public class HomeBook : MonoBehaviour
{
    public int idxBook = 0;
    [HideInInspector]
    public bool isActivated = false;
    [HideInInspector]
    public bool isInner = false;
    [HideInInspector]
    public float timeToOpen = 0.0f;

    GameObject objLight;
    Transform trCore;
    Transform trOpenA;
    Transform trOpenB;

    bool activated = false;

    void Awake()
    {
        Smart.BeginSearch(this);
        
        objLight = Smart.CHILD("Light").gameObject;

        trCore = Smart.IN("b01");
        trOpenA = Smart.CHILD("b02");
        trOpenB = Smart.CHILD("b03");

        Smart.OUT();
    }

    void OnMouseDown()
    {
        activated = true;
        objLight.SetActive(true);
    }

    /// <summary>
    /// The light comes back on re-entry only while the press that set activated is still held.
    /// </summary>
    void OnMouseEnter()
    {
        if (activated)
            objLight.SetActive(true);
    }

    void OnMouseExit()
    {
        objLight.SetActive(false);
    }

    void OnMouseUp()
    {
        activated = false;
        objLight.SetActive(false);
    }

    void OnMouseUpAsButton()
    {
        timeToOpen = Time.unscaledTime;
        ContainerSys.SoundContainer.single.Play("openbook", 2.0f);
    }

    void Update()
    {
        // Zero means the book has not been clicked yet.
        if (timeToOpen == 0.0f)
            return;

        // value -------------------------------
        float elapsed = Time.unscaledTime - timeToOpen;
        float t3 = Mathf.Min(1.0f, elapsed / 0.5f);
        // The sine gives an ease-out: the motion is fastest at the start and reaches 1 at 0.5
        // seconds, where it stays.
        float p3 = Mathf.Sin(t3 * Mathf.PI * 0.5f);
        float angle = p3 * 70.0f;

        // core --------------------------------
        trCore.localScale = new Vector3(1.0f + p3 * 0.5f, 1.0f + p3 * 0.5f, 1.0f);
        // At p3 1 the core is scaled 1.5 on x and y and tilted 90 degrees.
        trCore.localRotation = Quaternion.Euler(p3 * 90.0f, 90.0f, 180.0f);

        // open --------------------------------
        trOpenA.localRotation = Quaternion.Euler(0.0f, 90.0f, 180.0f - angle);
        trOpenB.localRotation = Quaternion.Euler(0.0f, 270.0f, -angle);
    }
}
