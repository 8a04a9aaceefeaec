/*
 * Shows one unit's score change. _Build sets the name, portrait and colours, and Update counts the
 * score and bonus up from zero over 0.8 s, starting 0.4 s after timeToStart, with the count sound.
 * IsOverTime turns true at 1.4 s. The isArena flag switches both layout and text format, and
 * _Build reads it, so it must be set before _Build runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardEltLenusScore : RewardElt
{
    private static float TIME_END = 1.4f;
    private static float TIME_START_COUNT = 0.4f;
    private static float TIME_LENGTH_COUNT = 0.8f;
    public bool isArena = false;

    private Image imgPortrait;
    private Text txtName;
    private Text txtAddScore;
    private Text txtBonusScore;

    protected override void _Build()
    {
        base._Build();
        imgPortrait = Any.CHILD<Image>(trGUI, "Frame/Portrait");
        txtName = Any.CHILD<Text>(trGUI, "Name");
        txtAddScore = Any.CHILD<Text>(trGUI, "AddScore");
        txtBonusScore = Any.CHILD<Text>(trGUI, "BonusScore");
        txtAddScore.text = string.Empty;
        txtName.text = Info.GetBotName(rid.desc);
        txtBonusScore.text = string.Empty;
        // The bonus line is shown only when rate_s is non-zero; Update also skips it in that case.
        txtBonusScore.gameObject.SetActive(rid.rate_s != 0f);
        if (isArena)
        {
            txtAddScore.fontSize = 42;
            txtAddScore.rectTransform.anchoredPosition = txtAddScore.rectTransform.anchoredPosition + Vector2.up * -10;

            txtBonusScore.fontSize = 60;
            if (rid.rate_s < 0f)
                txtBonusScore.color = new Color(196f / 255f, 69f / 255, 69f / 255);

        }
        else
        {
            // Outside the arena, a negative score turns both texts to the same red used for a
            // negative arena bonus.
            if (rid.amount < 0)
            {
                txtAddScore.color = new Color(196f / 255f, 69f / 255, 69f / 255);
                txtBonusScore.color = new Color(196f / 255f, 69f / 255, 69f / 255);
            }
        }

        JDict.DictUnitInfo jUnitOrigin = Info.Unit.GetUnit((short)rid.material_type);
        if (jUnitOrigin != null)
        {
            // The portrait sprite name is the unit icon plus an "_R" suffix; an unknown unit keeps
            // the prefab's sprite.
            imgPortrait.sprite = ContainerSys.TexContainer.single.GetSprite(jUnitOrigin.m_strIcon + "_R");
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
        float rate_count = Mathf.Min(1f, stepTime / TIME_LENGTH_COUNT);
        if (isArena)
        {
            // In arena mode amount packs two counts as its tens and ones, shown in blue and red
            // through keys UI0736 and UI0738: 43 gives 4 and 3. Each counts up from zero with
            // rate_count.
            int r = rid.amount / 10;
            int d = rid.amount % 10;
            string amount = "<color=#4595c3>" + STR.Get("UI0736", Mathf.RoundToInt(r * rate_count).ToString()) + "</color> <color=#c34545>" + STR.Get("UI0738", Mathf.RoundToInt(d * rate_count).ToString()) + "</color>";
            if (txtAddScore.text != amount)
            {
                txtAddScore.text = amount;
            }
        }
        else
        {
            if (rid.amount != 0)
            {
                string addScore = (rid.amount < 0 ? string.Empty : "+") + Mathf.RoundToInt(rid.amount * rate_count);
                if (txtAddScore.text != addScore)
                {
                    txtAddScore.text = addScore;
                }
            }
        }

        if (rid.rate_s != 0f)
        {
            // rate_s is rounded for display, so 12.6 at full rate reads "+13"; outside the arena
            // the value is wrapped by the UI1100 format.
            string bonusScore = (rid.rate_s < 0f ? string.Empty : "+") + Mathf.RoundToInt(rid.rate_s * rate_count);
            string str = isArena ? bonusScore : STR.Get("UI1100", bonusScore);
            if (txtBonusScore.text != str)
            {
                txtBonusScore.text = str;
            }
        }

        if (stepTime < TIME_LENGTH_COUNT)
        {
            _count_sound();
        }
    }
}
