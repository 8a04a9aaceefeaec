/*
 * Shows the account's experience gain. _Build sets the leader portrait, the current level and a
 * bar sized to the start rate. From 0.4 s after timeToStart, Update counts experience from zero to
 * rid.amount over 0.8 s while the bar moves from rate_s to rate_e. IsOverTime turns true at 1.4 s.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardEltUserLv : RewardElt
{
    private static float BAR_SIZE = 125f;

    private static float TIME_END = 1.4f;
    private static float TIME_START_COUNT = 0.4f;
    private static float TIME_LENGTH_COUNT = 0.8f;

    private Image imgPortrait;
    private Image imgGauge;
    private Text txtExp;
    private Text txtLv;
    private RectTransform rtLevelUp;
    private bool showLvUpEffect;

    protected override void _Build()
    {
        base._Build();
        imgPortrait = Any.CHILD<Image>(trGUI, "Frame/Portrait");
        imgPortrait.sprite = ContainerSys.TexContainer.single.GetSprite(Info.GetLeaderSpriteName(true));

        imgGauge = Any.CHILD<Image>(trGUI, "Gauge/Bar");
        txtLv = Any.CHILD<Text>(trGUI, "Level/Text");
        txtExp = Any.CHILD<Text>(trGUI, "Amount");
        rtLevelUp = Any.CHILD<RectTransform>(trGUI, "LevelUp");

        if (Info.jAccountInfo != null)
        {
            txtLv.text = Info.accountLv.ToString();
        }

        txtExp.text = "0";
        // Bar width is the rate times 125 units, so a rate_s of 0.4 starts the bar at 50.
        imgGauge.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (rid.rate_s * BAR_SIZE));
        rtLevelUp.gameObject.SetActive(false);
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
        stepTime -= TIME_START_COUNT;
        float rate_count = Mathf.Min(1f, stepTime / TIME_LENGTH_COUNT);
        string amount = "+" + Mathf.RoundToInt(rid.amount * rate_count);
        if (txtExp.text != amount)
        {
            txtExp.text = amount;
        }

        float rate = rid.rate_s * (1f - rate_count) + rid.rate_e * rate_count;

        // The level-up badge appears once, when the rate reaches 1 from a start below 1.
        if (!showLvUpEffect && rate >= 1f && rid.rate_s < 1f)
        {
            rtLevelUp.gameObject.SetActive(true);
            showLvUpEffect = true;
        }
        // Past a full level the bar wraps: with rate_s 0.6 and rate_e 1.2, it is 112.5 wide at
        // half count and 25 at the end.
        imgGauge.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Repeat(rate, 1f) * BAR_SIZE);
        if (stepTime < TIME_LENGTH_COUNT)
        {
            _count_sound();
        }
    }
}
