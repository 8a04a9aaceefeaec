/*
 * Dims the screen around one UI element for a tutorial step, leaving a hole over it that is marked
 * by an arrow or a circle. ShowCurtain records the element's viewport position and size. Update
 * then fades the group in on unscaled time, so it also runs at a time scale of zero, while
 * UpdateSize shrinks the hole from a wide opening to the element plus a margin. EndCurtain plays
 * the same animation backward, and the object deactivates when it ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class Curtain : MonoBehaviour
{
    private CanvasGroup group;

    Image top;
    Image right;
    Image bottom;
    Image left;
    Image center;

    RectTransform rtTop;
    RectTransform rtRight;
    RectTransform rtBottom;
    RectTransform rtLeft;
    CanvasGroup centerGroup;
    RectTransform rtCenter;
    RectTransform rtArrowAngle;
    RectTransform rtArrowDist;
    RectTransform rtArrow;
    RectTransform rtCircle;

    float timeLength;
    float timer;
    bool showing;

    Vector3 posView;
    Vector2 centerPos;
    Vector2 size;

    /// <summary>
    /// Extra hole size at rate 0, which shrinks to delta by rate 1, so a 100 by 60 element starts
    /// inside a 1700 by 1060 hole.
    /// </summary>
    Vector2 delta_start = new Vector2(1600, 1000);
    Vector2 delta = new Vector2(50, 50);

    private void Awake()
    {
        group = GetComponent<CanvasGroup>();

        Smart.BeginSearch(this);
        top    = Smart.CHILD<Image>("Top");
        right  = Smart.CHILD<Image>("Right");
        bottom = Smart.CHILD<Image>("Bottom");
        left   = Smart.CHILD<Image>("Left");
        center = Smart.CHILD<Image>("Center");

        rtTop       = top    .transform as RectTransform;
        rtRight     = right  .transform as RectTransform;
        rtBottom    = bottom .transform as RectTransform;
        rtLeft      = left   .transform as RectTransform;
        rtCenter    = center .transform as RectTransform;
        rtCircle    = Smart.CHILD("Center/Circle") as RectTransform;
        rtArrowAngle= Smart.CHILD("Center/ArrowAngle") as RectTransform;
        rtArrowDist = Smart.CHILD("Center/ArrowAngle/ArrowDist") as RectTransform;
        rtArrow     = Smart.CHILD("Center/ArrowAngle/ArrowDist/ArrowSwing/Arrow") as RectTransform;

        centerGroup = rtCenter.GetComponent<CanvasGroup>();

        group.alpha = 0;
        gameObject.SetActive(false);
    }

    public void ShowCurtain(TutorialTag tutorialTag, float time, bool noTouch)
    {
        gameObject.SetActive(true);

        group.alpha = 0;

        timer = 0f;
        timeLength = time;
        showing = true;

        rtCircle     .gameObject.SetActive(noTouch);
        rtArrowAngle .gameObject.SetActive(!noTouch);

        center.enabled = !noTouch;

        RectTransform  rtTutoTag    = tutorialTag.transform as RectTransform;
        Canvas         canvasTag    = tutorialTag.GetComponentInParent<Canvas>();
        Camera         camera       = canvasTag.worldCamera;

        posView   = camera.WorldToViewportPoint(rtTutoTag.position);
        // The rect center is the offset of the element's middle from its pivot, so the hole stays
        // centred on the element whatever its pivot.
        centerPos = rtTutoTag.rect.center;
        size      = new Vector2(rtTutoTag.rect.width, rtTutoTag.rect.height);

        delta_start = new Vector2(1600, 1000);

        // The final margin follows the element's average side and is capped: a 100 by 60 element
        // gets 40 with noTouch (160 × 0.5 × 0.25 + 20, under 50) and 80 otherwise (160 × 0.5 × 0.5
        // + 40, under 120).
        if (noTouch)
            delta = Vector2.one * Mathf.Min((rtTutoTag.rect.width + rtTutoTag.rect.height) * 0.5f * 0.25f + 20, 50);
        else
            delta = Vector2.one * Mathf.Min((rtTutoTag.rect.width + rtTutoTag.rect.height) * 0.5f * 0.5f + 40, 120);

        float   angle   = 30;
        float   posY    = 20;
        // The arrow only shifts sideways for holes wider than tall; with that element and a margin
        // of 80 the hole is 180 by 140, giving (180 − 140) × 0.35 = 14.
        float   posX    = Mathf.Max(0, (size + delta).x - (size + delta).y) * 0.35f;
        Vector3 scale   = Vector3.one;

        // The arrow direction is picked by screen region: right side and low gives 150 degrees,
        // right side otherwise 210, left side above the bottom quarter 330, and the bottom-left
        // corner keeps 30; both right-side cases mirror the arrow and its offsets.
        if (posView.x > 0.75f && posView.y <= 0.25f)
        {
            angle   = 150;
            posY    *= -1;
            posX    *= -1;
            scale.x = -1;
        }
        else if (posView.x > 0.75f)
        {
            angle   = 210;
            posY    *= -1;
            posX    *= -1;
            scale.x = -1;
        }
        else if (posView.y > 0.25f)
            angle = 330;

        rtArrowAngle.localEulerAngles   = Vector3.forward * angle;
        rtArrowAngle.anchoredPosition   = Vector3.right * posX;
        rtArrowDist .anchoredPosition   = Vector2.right * (Mathf.Min(size.x, size.y) * 0.6f + 50);
        rtArrow     .anchoredPosition   = Vector2.up * posY;
        rtArrow     .localScale         = scale;
    }

    /// <summary>
    /// The timer restarts at zero, so a curtain still fading in jumps to full alpha before fading
    /// out.
    /// </summary>
    public void EndCurtain(float time)
    {
        timer = 0f;
        timeLength = time;
        showing = false;
    }
	
	void Update ()
    {
        // With a time length of zero neither branch runs, so alpha and panels keep their last
        // values and the object stays active.
        if (showing && timer < timeLength)
        {
            timer += Time.unscaledDeltaTime;

            float rate = Mathf.Min(1, timer / timeLength);

            group.alpha = rate;
            UpdateSize(rate);
        }
        else if(!showing && timer < timeLength)
        {
            timer += Time.unscaledDeltaTime;

            float rate = Mathf.Min(1, timer / timeLength);

            group.alpha = 1 - rate;
            UpdateSize(1 - rate);

            if (rate >= 1)
                gameObject.SetActive(false);
        }
    }

    private void UpdateSize(float rate)
    {
        Vector2 newSize = size + Vector2.Lerp(delta_start, delta, rate);

        // The four panels tile the screen around the hole like a pinwheel: top runs from the left
        // edge to the hole's right side above the hole, right from the hole's bottom to the top
        // edge right of the hole, bottom from the hole's left side to the right edge below it, and
        // left from the bottom edge to the hole's top left of it. Each is anchored at the
        // element's viewport point, sizeDelta stretches it past that point by half the hole size
        // plus centerPos, and moving by half of sizeDelta puts that stretch on one side only.
        rtTop.anchorMin  = new Vector2(0, posView.y);
        rtTop.anchorMax  = new Vector2(posView.x, 1);
        rtTop.sizeDelta  = new Vector2(centerPos.x + newSize.x * 0.5f, -centerPos.y - newSize.y * 0.5f);
        rtTop.anchoredPosition = new Vector2(rtTop.sizeDelta.x * 0.5f, -rtTop.sizeDelta.y * 0.5f);

        rtRight.anchorMin = new Vector2(posView.x, posView.y);
        rtRight.anchorMax = new Vector2(1, 1);
        rtRight.sizeDelta = new Vector2(-centerPos.x - newSize.x * 0.5f, -centerPos.y + newSize.y * 0.5f);
        rtRight.anchoredPosition = new Vector2(-rtRight.sizeDelta.x * 0.5f, -rtRight.sizeDelta.y * 0.5f);

        rtBottom.anchorMin = new Vector2(posView.x, 0);
        rtBottom.anchorMax = new Vector2(1, posView.y);
        rtBottom.sizeDelta = new Vector2(-centerPos.x + newSize.x * 0.5f, centerPos.y - newSize.y * 0.5f);
        rtBottom.anchoredPosition = new Vector2(-rtBottom.sizeDelta.x * 0.5f, rtBottom.sizeDelta.y * 0.5f);

        rtLeft.anchorMin = new Vector2(0, 0);
        rtLeft.anchorMax = new Vector2(posView.x, posView.y);
        rtLeft.sizeDelta = new Vector2(centerPos.x - newSize.x * 0.5f, centerPos.y + newSize.y * 0.5f);
        rtLeft.anchoredPosition = new Vector2(rtLeft.sizeDelta.x * 0.5f, rtLeft.sizeDelta.y * 0.5f);

        rtCenter.anchorMin = new Vector2(posView.x, posView.y);
        rtCenter.anchorMax = new Vector2(posView.x, posView.y);
        rtCenter.sizeDelta = newSize;
        rtCenter.anchoredPosition = centerPos;

        centerGroup.alpha = rate;
    }
}
