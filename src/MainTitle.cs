/*
 * Plays a timed title intro. Setting elapsed to -1 makes the next Update start it: the fire
 * objects turn on, a sound is queued and the alphas reset. The camera then pulls back along z and
 * the outer glow pulses. From FADE_OUT on, the renderers fade until TOTAL_LENGTH, when the object
 * deactivates itself. Restart rearms the intro by setting elapsed back to -1 and reactivating the
 * object.
 */
using UnityEngine;
using System.Collections;

public class MainTitle : MonoBehaviour
{
    public static MainTitle obj;

    public static float TOTAL_LENGTH = 4.0f;
    public static float CAM_FAST_LENGTH = 0.5f;
    public static float OUTGLOW_LENGTH = 2.0f;
    public static float FADE_OUT = 2.0f;
    
    public static float CAM_INIT_Z = -550.0f;
    public static float CAM_FAST_Z = -900.0f;
    public static float CAM_SLOW_Z = -1100.0f;

    public AudioClip fadein;

    public Transform trCam;

    public Renderer background;
    public Renderer fragment;

    public Renderer logo;
    public Renderer glow;
    public Renderer dust;
    public Renderer outGlow;

    public GameObject objFire;
    public GameObject objFireDust;

    public GameObject objShadow;
    
    public Color outglow_start;
    public Color outglow_end;

    float elapsed = -1.0f;
    float alpha = 1.0f;

    float logoAlpha = 0.5f;
    float glowAlpha = 0.5f;
    float dustAlpha = 0.5f;

    /// <summary>
    /// Reads the logo, glow and dust alphas from their materials so the fade scales from those
    /// starting values.
    /// </summary>
    void Awake()
    {
        obj = this;

        Color color;

        color = logo.material.GetColor("_TintColor");
        logoAlpha = color.a;

        color = glow.material.GetColor("_TintColor");
        glowAlpha = color.a;

        color = dust.material.GetColor("_TintColor");
        dustAlpha = color.a;
    }

    void OnDestroy()
    {
        obj = null;
    }

    public void Restart()
    {
        elapsed = -1.0f;

        objFire.SetActive(false);
        objFireDust.SetActive(false);
        
        gameObject.SetActive(true);
    }

    void Update()
    {
        if (elapsed == -1.0f)
        {
            alpha = 1.0f;
            elapsed = 0.0f;

            objFire.SetActive(true);
            objFireDust.SetActive(true);

            StartCoroutine(PlaySound());

            _update_alpha();
        }

        // The shadow object is hidden from the second frame onward.
        if (elapsed > 0.0f && objShadow.activeSelf)
            objShadow.SetActive(false);

        elapsed += Time.deltaTime;

        // With the defaults the fade runs from 2 to 4 seconds, so alpha is 0.5 at 3 seconds.
        if (elapsed > FADE_OUT)
            alpha = Mathf.Lerp(1.0f, 0.0f, Mathf.Min(1.0f, (elapsed - FADE_OUT) / (TOTAL_LENGTH - FADE_OUT)));

        _update_cam();
        _update_outglow();

        if (alpha < 1.0f)
            _update_alpha();
        
        if (elapsed >= TOTAL_LENGTH)
        {
            gameObject.SetActive(false);
        }
    }

    IEnumerator PlaySound()
    {
        // The sound plays one frame after the start, and only while the music option equals 1.
        yield return null;

        if (Info.optionInfo.Get(JOptionInfo.EOptionType.Music) == 1)
            AudioSource.PlayClipAtPoint(fadein, Vector3.zero, 2.0f);
    }

    void _update_cam()
    {
        float percent = Mathf.Min(elapsed / TOTAL_LENGTH, 1.0f);
        float percentFast = Mathf.Min(elapsed / CAM_FAST_LENGTH, 1.0f);
        
        float diff2 = CAM_SLOW_Z - CAM_FAST_Z;
        float diff1 = CAM_FAST_Z - CAM_INIT_Z;

        // The fast term adds -350 over the first 0.5 seconds and the slow term adds -200 over the
        // full 4 seconds, ending at -1100; at 0.5 seconds z is -925.
        float target = CAM_INIT_Z + diff2 * percent + diff1 * percentFast;

        trCam.localPosition = new Vector3(0.0f, 0.0f, target);
    }

    void _update_outglow()
    {
        float t = elapsed / OUTGLOW_LENGTH;
        // The colour blend t starts at 0.5, reaches 1 at 1 second, is back at 0.5 at 2 seconds and
        // reaches 0 at 3 seconds.
        t = Mathf.Sin(t * Mathf.PI) * 0.5f + 0.5f;

        // The glow alpha stays at 1 until the fade begins, then follows 1 - cos, so alpha 0.5
        // gives about 0.293.
        float percent = 1.0f - Mathf.Cos(alpha * Mathf.PI * 0.5f);
        
        Color color = Color.Lerp(outglow_start, outglow_end, t);
        color.a = percent;

        outGlow.material.SetColor("_TintColor", color);
    }

    void _update_alpha()
    {
        // Only the logo uses the eased value. Glow and dust fade linearly, while background and
        // fragment fade linearly from half alpha.
        float value = 1.0f - Mathf.Cos(alpha * Mathf.PI * 0.5f);

        Color color;

        color = background.material.GetColor("_TintColor");
        color.a = alpha * 0.5f;

        background.material.SetColor("_TintColor", color);

        color = fragment.material.GetColor("_TintColor");
        color.a = alpha * 0.5f;

        fragment.material.SetColor("_TintColor", color);


        color = logo.material.GetColor("_TintColor");
        color.a = value * logoAlpha;

        logo.material.SetColor("_TintColor", color);

        color = glow.material.GetColor("_TintColor");
        color.a = alpha * glowAlpha;

        glow.material.SetColor("_TintColor", color);
        
        color = dust.material.GetColor("_TintColor");
        color.a = alpha * dustAlpha;

        dust.material.SetColor("_TintColor", color);
    }
}
