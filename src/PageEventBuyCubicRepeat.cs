/*
 * Shows the repeat cubic-charging event: a gauge of collected cubic against the cost, the open
 * count and a timer, with charge or reward buttons. The event data lives in static fields set by
 * SetEventInfo, so it outlives the page; Refresh reads it on Start and UpdateFocus reads it
 * afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using JClass;
using JDict;

public class PageEventBuyCubicRepeat : PageTiny
{
	public static PageEventBuyCubicRepeat obj = null;

    public Text txtSubTitle;
    public Text txtDuration;
    public Text txtOpenCount;

    public RectTransform rtGauge;
    public Text txtCurCubic;
    public Image imgBoxIcon;

    public Text txtDoubleChance;

    public Button btnCharge;
    public Button btnReward;
    public Text txtRewardCount;

    public static int eventUID = -1;
    private static JMicroChargeEventInfo EventInfo = new JMicroChargeEventInfo();
    /// <summary>
    /// Time of the last SetEventInfo call. It stays null until then, so the remaining time is the
    /// raw server value.
    /// </summary>
    private static TimeStamp tUpdateTime = null;

    void OnEnable()
    {
        obj = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (obj == this)
            obj = null;
    }

	private static int EventRemainSec
	{
	    get
	    {
	        // Remaining seconds minus the time elapsed since receipt, floored at 0; for example,
	        // 100 remaining and 30.5 elapsed give 69.
	        return (int)Mathf.Max(0f, EventInfo.m_nRemainSec - (tUpdateTime != null ? tUpdateTime.GetElapsed() : 0f));
	    }
	}
    
	public static void SetEventInfo(JMicroChargeEventInfo info)
	{
		EventInfo = info;
	    tUpdateTime = new TimeStamp();
	}
   
    void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        JMicroChargeEventInfo eventInfo = EventInfo;
        int curCubic = Mathf.Max(0, eventInfo.m_nRemainCubic);
        // An m_nCost of 0 (info not yet received) leaves the gauge empty and the count at zero.
        float percent = eventInfo.m_nCost > 0 ? Mathf.Clamp01((float)curCubic / (float)eventInfo.m_nCost) : 0f;

        txtSubTitle.text = STR.Get("UI2276", eventInfo.m_nCost.ToString());
        txtOpenCount.text = STR.Get("UI2280", eventInfo.m_nTimes.ToString());

        float width = ((RectTransform)rtGauge.parent).rect.width * percent;
        rtGauge.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        txtCurCubic.text = curCubic + " / " + eventInfo.m_nCost.ToString();
        
        // The double-chance note shows when the open count ends in 9, for example 9 or 19.
        txtDoubleChance.gameObject.SetActive(eventInfo.m_nTimes % 10 == 9);
        // UI Update!
        int enableCount = eventInfo.m_nCost > 0 ? curCubic / eventInfo.m_nCost : 0;
        // enableCount is the number of full costs held; for example, cost 100 and 250 cubic give
        // 2, shown as X2, and the reward button replaces the charge button.
        btnCharge.gameObject.SetActive(curCubic < eventInfo.m_nCost);
        btnReward.gameObject.SetActive(curCubic >= eventInfo.m_nCost);
        txtRewardCount.text = STR.Get("UI2282") + " " + ((enableCount > 1) ? " X" + enableCount.ToString() : string.Empty);
    }

    public override void UpdateFocus()
    {
        base.UpdateFocus();

        // The timer text is refreshed on each focus update once a positive event UID is known.
        if (EventInfo != null && EventInfo.m_nEventUID > 0)
        {
            txtDuration.text = STR.Get("UI0537") + " : " + STR.Get("UI2277", Info.TimeToString_HHMMSS(EventRemainSec));
        }
    }

    public void OnCharge()
    {
        PageVIP.OpenPopup(0);
    }

    public void OnOpen()
    {
        FenviDex.JNetClient.Obj.RollMicroChargeEvent_REQ(EventInfo.m_nEventUID);
    }
}
