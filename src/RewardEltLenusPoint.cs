/*
 * Shows a signed point gain. _Build hides the icon and the point text with a near-instant alpha
 * fade. Once 0.4 s have passed since timeToStart, Update fades both in over 0.4 s and counts the
 * text from zero to rid.amount over 0.8 s, playing the count sound while it counts. IsOverTime
 * turns true 1.4 s after start.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardEltLenusPoint : RewardElt
{
    private static float TIME_END = 1.4f;
    private static float TIME_START_COUNT = 0.4f;
    private static float TIME_FADE_IN = 0.4f;
    private static float TIME_LENGTH_COUNT = 0.8f;

    private Image imgIcon;
    private Text txtAddPoint;
    private bool _on_showing;

    protected override void _Build()
    {
        base._Build();
        imgIcon = Any.CHILD<Image>(trGUI, "Icon");
        txtAddPoint = Any.CHILD<Text>(trGUI, "AddPoint");
        txtAddPoint.text = string.Empty;
        imgIcon.CrossFadeAlpha(0f, 0.01f, true);
        txtAddPoint.CrossFadeAlpha(0f, 0.01f, true);
    }

    public override bool IsOverTime()
    {
        return (timeToStart > 0f && Time.unscaledTime - timeToStart > TIME_END);
    }

    protected override void Update()
    {
        base.Update();
        float stepTime = Time.unscaledTime - timeToStart;
        if (stepTime < TIME_START_COUNT)
            return;
        _ShowPointStart();
        stepTime -= TIME_START_COUNT;
        float rate_count = Mathf.Min(1f, stepTime / TIME_LENGTH_COUNT);
        if (rid.amount != 0)
        {
            // Only non-negative values get a '+'; negatives carry their own minus, so -30 at rate
            // 0.5 shows "-15". A zero amount leaves the text empty.
            string addPoint = (rid.amount < 0 ? string.Empty : "+") + Mathf.RoundToInt(rid.amount * rate_count);
            if (txtAddPoint.text != addPoint)
            {
                txtAddPoint.text = addPoint;
            }
        }
        if (stepTime < TIME_LENGTH_COUNT)
        {
            _count_sound();
        }
    }

    void _ShowPointStart()
    {
        if (_on_showing)
            return;
        _on_showing = true;
        imgIcon.CrossFadeAlpha(1f, TIME_FADE_IN, true);
        txtAddPoint.CrossFadeAlpha(1f, TIME_FADE_IN, true);
    }
}
