/*
 * Shows one guild-war reward. _Build fills in the name, the point total and the guild mark, which
 * it looks up by treating material_type as a guild level. Update then counts the point text up
 * from zero to rid.amount, starting 0.4 s after timeToStart and lasting 0.8 s. IsOverTime reports
 * the entry done 1.8 s after start.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardEltGuildWar : RewardElt
{
    private static float TIME_END = 1.8f;
    private static float TIME_START_COUNT = 0.4f;
    private static float TIME_LENGTH_COUNT = 0.8f;

    private Image imgIconGuild;
    private Text textName;
    private Text textPoint;

    protected override void _Build()
    {
        base._Build();
        imgIconGuild = Any.CHILD<Image>(trGUI, "Deco/Icon");
        textName = Any.CHILD<Text>(trGUI, "Deco/Name");
        textPoint = Any.CHILD<Text>(trGUI, "Deco/Point");
        textName.text = rid.desc;
        textPoint.text = rid.amount.ToString();

        JDict.JDictGuildLvInfo jGuildLv = Info.Guild.GetInfoByGuildLv((byte)rid.material_type);

        if (jGuildLv != null)
        {
            imgIconGuild.sprite = ContainerSys.TexContainer.single.GetSprite(jGuildLv.m_strGuildMark);
        }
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
        // Example: with amount 200, 0.8 s after start stepTime is 0.4 and rate_count is 0.5, so
        // the text reads "100".
        float rate_count = Mathf.Min(1f, stepTime / TIME_LENGTH_COUNT);
        string amount = (Mathf.RoundToInt(rid.amount * rate_count)).ToString();
        if (textPoint.text != amount)
        {
            textPoint.text = amount;
        }
        if (stepTime < TIME_LENGTH_COUNT)
        {
            _count_sound();
        }
    }
}
