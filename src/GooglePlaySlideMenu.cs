/*
 * Animates a row of menu buttons and a shadow bar that slide out under a toggle. MenuVisible
 * starts UpdateMenu unless it is already running. Each frame the coroutine moves rateShow toward
 * maxRate while the toggle is on, or back to 0 at 2.5 times the speed while it is off. From
 * rateShow it sets the shadow size and alpha and each button's staggered position,
 * squash-and-stretch scale and visibility. It stops when fully open or closed, so a later toggle
 * change needs another MenuVisible call.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


public class GooglePlaySlideMenu : MonoBehaviour
{
    const float scaleMin = 0.8f;
    const float scaleMax = 1.1f;
    const float posXMin = -20f;
    const float posXShow = 100f;
    const float posXMoving = 320f;
    const float posXGap = 90f;
    const float rateOverMoving = 0.1f;
    const float timeMin = 0.1f;
    const float timeShow = 0.4f;
    const float timeGap = 0.05f;

    public Toggle tglSlide;
    public Image slideShadow;
    public Button[] menuList;

    bool showing;
    [HideInInspector]
    public float rateShow;

    public void MenuVisible()
    {
        if(showing == false)
        {
            StartCoroutine(UpdateMenu());
        }
    }

    IEnumerator UpdateMenu()
    {
        showing = true;

        // Skips the calling frame before the first update.
        yield return null;

        // The total open time covers the last button's delay plus its own show time; four buttons
        // give 0.05 * 3 + 0.4 = 0.55 seconds.
        float maxRate = timeGap * (menuList.Length - 1) + timeShow;

        bool complete = false;
        while (true)
        {
            // Unscaled time keeps the menu moving while the game is paused by timeScale.
            float delta = Time.unscaledDeltaTime;

            if (tglSlide.isOn)
            {
                rateShow = Mathf.Min(maxRate, rateShow + delta);
                // Opening jumps straight to timeMin, so the buttons move at once.
                if(rateShow < timeMin)
                    rateShow = timeMin;

                if (rateShow == maxRate)
                    complete = true;
            }
            else
            {
                rateShow = Mathf.Max(0f, rateShow - delta * 2.5f);
                if (rateShow == 0f)
                    complete = true;
            }

            if (rateShow == 0f && slideShadow.gameObject.activeSelf)
                slideShadow.gameObject.SetActive(false);
            if (rateShow > 0f && !slideShadow.gameObject.activeSelf)
                slideShadow.gameObject.SetActive(true);

            // The shadow is fully opaque at 1/1.8, about 0.56, of maxRate. Its width follows sin
            // up to 0.6 pi, so it overshoots to full width and settles at about 0.95 of 85 + 90
            // per button.
            float rateShadow = Mathf.Min(1f, rateShow / maxRate * 1.8f);
            float rateShadowDec = Mathf.Sin(rateShadow * Mathf.PI * 0.6f);
            RectTransform rtShadow = (RectTransform)slideShadow.transform;
            rtShadow.sizeDelta = new Vector2((85 + posXGap * menuList.Length) * rateShadowDec, 8);
            slideShadow.color = new Color(1, 1, 1, rateShadow);

            for (int i = 0; i < menuList.Length; i++)
            {
                // Button i starts timeGap * i later and finishes timeShow after that. The slide
                // overshoots to 1.1 at 60% of its rate and eases back to 1. The scale rises from
                // 0.8 to 1.1 at 80% and then settles at 1, with the y scale as 2 minus x.
                float rate = Mathf.Clamp((rateShow - timeGap * i) / timeShow, 0f, 1f);
                float rateMoving = rate < 0.6f ? Mathf.Sin(rate / 0.6f * Mathf.PI * 0.5f)*scaleMax : 1f + ((Mathf.Cos((rate - 0.6f) / (timeShow) * Mathf.PI) + 1f) * rateOverMoving * 0.5f);
                float rateScale = rate < scaleMin ? scaleMin + Mathf.Sin(rate / scaleMin * Mathf.PI * 0.5f)*(scaleMax-scaleMin) : 1f + ((Mathf.Cos((rate - scaleMin) / (1f - scaleMin) * Mathf.PI) + 1f) * (scaleMax - 1f) * 0.5f);
                RectTransform rt = (RectTransform)menuList[i].transform;
                // At the end button i sits at x = 100 + 90 * i, pushed 32 further out at the 1.1
                // overshoot, and never closer than 20.
                float x = Mathf.Min(posXMin, -posXShow - posXGap * i - posXMoving * (rateMoving - 1f));
                rt.localScale = new Vector3(rateScale, 2f - rateScale, 1f);
                rt.anchoredPosition = new Vector2(x * -1f, 0f);

                // A button whose delay has not yet passed stays hidden.
                if (rate == 0f && menuList[i].gameObject.activeSelf)
                    menuList[i].gameObject.SetActive(false);
                if (rate > 0f && !menuList[i].gameObject.activeSelf)
                    menuList[i].gameObject.SetActive(true);
            }

            if (complete)
                break;

            yield return null;
        }

        showing = false;
    }
}
