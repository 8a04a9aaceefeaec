/*
 * Drives a full-screen black fade and uses a CanvasGroup to block UI input while the screen is
 * covered. The most recently enabled instance is kept in obj for global access.
 */
using UnityEngine;
using System.Collections;

public class ScreenFading : MonoBehaviour
{
    public static ScreenFading obj;

    private CanvasGroup group;
    public UIColorAnim m_animBlack;

    private void OnEnable()
    {
        obj = this;
    }

    private void OnDestroy()
    {
        if (obj == this)
        {
            obj = null;
        }
    }

    private void Awake()
    {
        group = GetComponent<CanvasGroup>();
        group.interactable = false;
        group.blocksRaycasts = false;

        // The screen starts clear and lets clicks through.
        m_animBlack.FadeOut(0);
    }

    public void FadeIn()
    {
        StopAllCoroutines();
        StartCoroutine(Fading(true));
    }

    public void FadeOut()
    {
        StartCoroutine(Fading(false));
    }

    /// <summary>
    /// Returns true from the start of a fade-in until a fade-out has finished.
    /// </summary>
    public bool IsFading()
    {
        return group.interactable;
    }

    IEnumerator Fading(bool fadeIn)
    {
        if (fadeIn)
        {
            group.interactable = true;
            group.blocksRaycasts = true;
        }
        if (fadeIn)
        {
            m_animBlack.FadeIn(0.5f);
        }
        else
        {
            m_animBlack.FadeOut(0.5f);
        }
        // Waits until the colour animation component is disabled; input is released only after a
        // fade-out ends.
        while(m_animBlack.enabled)
        {
            yield return null;
        }
        if (!fadeIn)
        {
            group.interactable = false;
            group.blocksRaycasts = false;
        }
    }
}
