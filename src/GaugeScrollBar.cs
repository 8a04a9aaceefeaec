/*
 * Turns a Unity Scrollbar on the same object into a stepped integer picker. The position from 0 to
 * 1 is kept in _rate, drawn as the gauge width relative to the frame image and passed to
 * callbackValueChange. SetScrollMaxValue and SetScrollMinMaxValue set a range counted in inflation
 * steps and the scrollbar's step count. GetScrollValue and GetScrollMinMaxValue turn the position
 * back into a multiple of the step. IncreaseCount moves one step. Awake must run before the
 * setters, which need scrollBar.
 */
using UnityEngine;
using UnityEngine.UI;

public class GaugeScrollBar : MonoBehaviour
{
    public delegate void CBValueChange(float val);
    public CBValueChange callbackValueChange = null;
    Image imgBarFrame;
    Scrollbar scrollBar;
    /// <summary>
    /// Found on this same object, so scrUseCount.value is this component's own value property.
    /// </summary>
    GaugeScrollBar scrUseCount;
    public Image imgGauge;
    int m_MinValue;
    int m_MaxValue;
    int m_InflationValue;
    bool bChangedValue;
    float _rate;

    public Button btnMinus;
    public Button btnPlus;

    float value
    {
        get { return _rate; }
        // Besides moving the scrollbar, it calls OnScrollChange directly, so _rate and the gauge
        // update even if the scrollbar raises no change event.
        set
        {
            scrollBar.value = value;
            OnScrollChange(value);
        }
    }

    public void Awake()
    {
        scrUseCount = transform.GetComponent<GaugeScrollBar>();
        imgBarFrame = transform.GetComponent<Image>();
        scrollBar = transform.GetComponent<Scrollbar>();

        scrollBar.onValueChanged.AddListener((float val) => { OnScrollChange(val); });
        OnScrollChange(scrollBar.value);
    }

    public void Start()
    {
        // Resets to 0 only when no single-value range was set, the minimum is 0 and OnValueChanged
        // has not been called.
        if (m_MaxValue != 1 && m_MinValue == 0 && bChangedValue == false)
        {
            scrUseCount.value = 0;
        }
    }

    public void OnValueChanged(float val)
    {
        // Marks an outside change so Start does not reset the position; negative values are
        // ignored.
        bChangedValue = true;
        if (val >= 0f && scrollBar != null)
        {
            scrollBar.value = val;
        }
    }

    public float GetScrollBarValue()
    {
        if (scrollBar != null)
        {
            return scrollBar.value;
        }
        return 0f;
    }

    public void OnScrollChange(float val)
    {
        _rate = val;
        if(imgBarFrame != null && imgGauge != null)
        {
            imgGauge.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, imgBarFrame.rectTransform.rect.width * _rate);
        }

        if (callbackValueChange != null)
        {
            callbackValueChange(val);
        }
    }

    // 최소값 상관없이 최대값의 인플레이션에서 최대값의 비율로
    public int GetScrollValue()
    {
        // Never less than one step. For example, a max of 10, an inflation of 5 and a position of
        // 0.33 give CeilToInt(3.3) = 4, so 20, within 5 to 50.
        if (m_MaxValue > 0)
            return Mathf.Clamp(Mathf.CeilToInt(m_MaxValue * value) * m_InflationValue, m_InflationValue, m_MaxValue * m_InflationValue);
        else
            return 0;
    }

    // 최소값의 인플레이션부터 최대값의 비율로
    public int GetScrollMinMaxValue()
    {
        // For example, a min of 2, a max of 10, an inflation of 1 and a position of 0.5 give 2 +
        // FloorToInt(8 * 0.5) = 6.
        int minInfla = m_MinValue * m_InflationValue;
        int maxInfla = m_MaxValue * m_InflationValue;
        int minMaxVal = m_MaxValue - m_MinValue;

        if(m_MinValue >= 0 && m_MaxValue > 0)
            return Mathf.Clamp(minInfla + Mathf.FloorToInt(minMaxVal * value) * m_InflationValue, minInfla, maxInfla);
        else
            return 0;
    }

    public void SetScrollMaxValue(int maxVal, int inflationVal = 1)
    {
        // Integer division drops the remainder: a max of 23 with an inflation of 5 gives 4 steps
        // of 5.
        m_MaxValue = maxVal / inflationVal;
        m_InflationValue = inflationVal;

        if (scrollBar != null)
        {
            Info.SetUIEnable(scrUseCount.transform, m_MaxValue > 0);
            scrollBar.numberOfSteps = Mathf.Max(maxVal / inflationVal, 1);

            // One choice pins the bar full and zero choices pin it empty; both disable the bar and
            // the plus and minus buttons.
            if (m_MaxValue == 1)
            {
                scrUseCount.value = 1;
                scrollBar.enabled = false;
            }
            else if (m_MaxValue == 0)
            {
                scrUseCount.value = 0;
                scrollBar.enabled = false;
            }
            else
            {
                scrollBar.enabled = true;
                scrUseCount.value = 0f;
            }

            EnablerButton(scrollBar.enabled);
        }
    }

    public void SetScrollMinMaxValue(int minVal, int maxVal, int inflationVal, bool maxZero = false)
    {
        // Stops on a non-positive max unless maxZero allows it, and on a non-positive inflation,
        // leaving the previous range.
        if (maxVal <= 0 && !maxZero)
            return;

        if (inflationVal <= 0)
            return;

        m_MinValue = minVal / inflationVal;
        m_MaxValue = maxVal / inflationVal;
        m_InflationValue = inflationVal;

        // For example, a min of 5, a max of 20 and an inflation of 5 give 1 to 4, which is 4
        // steps.
        int num = m_MaxValue - m_MinValue + 1; // 총칸 수 (차이 + 1)

        if (scrollBar != null)
        {
            Info.SetUIEnable(scrUseCount.transform, m_MaxValue >= 0);
            scrollBar.numberOfSteps = num;

            if (num == 1)
            {
                // Goes through OnValueChanged, which also sets bChangedValue so Start will not
                // reset this position.
                OnValueChanged(maxZero ? 1f : 0f);
                scrollBar.enabled = false;
            }
            else
            {
                scrollBar.enabled = true;
                scrUseCount.value = 0f;
            }

            EnablerButton(scrollBar.enabled);
        }
    }

    public void IncreaseCount(bool isInc)
    {
        // A minimum above 0 selects the min/max reading; otherwise the lowest value is one step.
        bool isMinMax = m_MinValue > 0;
        int min = isMinMax ? m_MinValue * m_InflationValue : m_InflationValue;
        int max = m_MaxValue * m_InflationValue;
        int valInfla = isMinMax ? GetScrollMinMaxValue() : GetScrollValue();

        if((isInc == false && valInfla == min) ||
            (isInc == true && valInfla == max))
            return;

        // Moves by 0.975 of the step spacing at a time until the reading reaches the next value.
        // With 5 steps the spacing is 0.25 and each move is 0.24375. Landing on either end snaps
        // the position to exactly 0 or 1.
        float gapStep = 1f / (scrollBar.numberOfSteps - 1);
        float valScroll = value;

        int nextVal = isInc ? valInfla + m_InflationValue : valInfla - m_InflationValue;

        int valCheck = 0;
        while (true)
        {
            valScroll = isInc ? valScroll + (gapStep * 0.975f) : valScroll - (gapStep * 0.975f);

            if (isMinMax)
            {
                valCheck = Mathf.Clamp(min + Mathf.FloorToInt((m_MaxValue - m_MinValue) * valScroll) * m_InflationValue, min, max);
            }
            else
            {
                valCheck = Mathf.Clamp(Mathf.CeilToInt(m_MaxValue * valScroll) * m_InflationValue, m_InflationValue, max);
            }

            if(isInc)
            {
                if(valCheck >= nextVal)
                {
                    if (valCheck == max)
                        valScroll = 1f;

                    break;
                }
            }
            else
            {
                if (valCheck <= nextVal)
                {
                    if (valCheck == min)
                        valScroll = 0f;

                    break;
                }
            }
        }

        // Assigning through the property moves the scrollbar and redraws the gauge.
        value = valScroll;
    }

    private void EnablerButton(bool enabled)
    {
        // Both buttons must be set; otherwise neither is changed.
        if (btnMinus == null || btnPlus == null)
            return;

        UIEnabler.Set(btnMinus, enabled);
        UIEnabler.Set(btnPlus, enabled);
    }
}
