/*
 * Animates one to three unit rewards with a magnifying glass that visits each unit in turn. _Build
 * clones the glass and lays out each frame twice: once normally and once enlarged under the glass
 * mask. After 0.3 s, Update spreads the frames out. For each unit it then moves the glass to the
 * gauge, fills the gauge, counts the amount and advances stepGlass. Once all units are done, the
 * glass returns and the frames shrink. _clip_glass places the glass and mask every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class RewardEltUnits : RewardElt
{
    private static float TIME_SHOW = 0.3f;
    private static float TIME_LENGTH_SHOW = 0.15f;
    private static float TIME_LENGTH_GLASS_SHOW = 0.5f;
    private static float TIME_LENGTH_GLASS_CLIP = 0.5f;
    private static float TIME_LENGTH_GLASS_MOVE = 0.1f;
    private static float TIME_LENGTH_GAUGE_CHANGE = 0.4f;

    /// <summary>
    /// These are fractions of the way from the layout centre to each slot: frames start at 30 %,
    /// spread to 100 %, and settle at 65 % at the end.
    /// </summary>
    private static float INIT_RATE = 0.3f;
    private static float HIDE_RATE = 0.65f;

    private static float GLASS_DISTANCE = 8f;
    private static Vector3 INIT_POS_GLASS = new Vector3(-9.5f, -16.9f, -42f);
    private static Vector3 INIT_EULER_GLASS = new Vector3(298f, 54f, 301f);

    private Vector2 posCenter = Vector2.zero;
    private static Vector2 POS_BY_1 = new Vector2(0f, 5f);
    private static Vector2[] POS_BY_2 = new Vector2[]{
        new Vector2(40f, -50f),
        new Vector2(-50f, 45f),
    };
    private static Vector2[] POS_BY_3 = new Vector2[]{
        new Vector2(60f, 70f),
        new Vector2(20f, -70f),
        new Vector2(-70f, 20f),
    };
    /// <summary>
    /// Per unit, x is the gauge's start rate and y its end rate; a rate of 1 fills the gauge.
    /// </summary>
    private List<Vector2> gaugeMove = new List<Vector2>();
    private List<Vector2> posShow = new List<Vector2>();
    private List<RectTransform> trUnits = new List<RectTransform>();
    /// <summary>
    /// The enlarged copies of each frame sit under the glass mask and mirror the normal frames'
    /// position, scale, gauge and amount.
    /// </summary>
    private List<RectTransform> trUnitsBig = new List<RectTransform>();
    private List<Text> listAmount = new List<Text>();
    private List<Text> listAmountBig = new List<Text>();
    private List<Image> listGauge = new List<Image>();
    private List<Image> listGaugeBig = new List<Image>();
    private List<Transform> listPortrait = new List<Transform>();
    private List<RectTransform> listLevelUp = new List<RectTransform>();
    private List<bool> listShowLvUpEffect = new List<bool>();

    private Transform trGlass;
    private Transform trMask;
    private Transform trRecover;
    private float fadeGlass;
    private Vector3 posGlassFade;
    private Quaternion qGlassFade;
    private Quaternion qGlassFadeout;
    /// <summary>
    /// Index of the unit the glass is on; it equals the unit count once every unit has played.
    /// </summary>
    private int stepGlass;

    protected override void _Build()
    {
        base._Build();
        var prefGlass = trRes.FindChild("Glass");
        var goGlass = GameObject.Instantiate(prefGlass.gameObject);
        goGlass.name = "Glass";
        trGlass = goGlass.transform;
        trGlass.SetParent(transform);
        trGlass.localPosition = INIT_POS_GLASS;
        trGlass.localEulerAngles = INIT_EULER_GLASS;
        goGlass.SetActive(true);
        trMask = trGUI.FindChild("GlassView");
        trRecover = trMask.FindChild("Recover");

        var count = rid.listUnits.Count;
        for (int i = 0; i < count; i++)
        {
            var tr = trGUI.FindChild("Frame" + i);
            var trBig = trRecover.FindChild("Frame" + i);
            Vector2 posShow;
            if (count == 1)
                posShow = POS_BY_1;
            else if (count == 2)
                posShow = POS_BY_2[i];
            else
                posShow = POS_BY_3[i];
            // posCenter is summed here and divided by the count after the loop, giving the mean
            // slot position.
            posCenter += posShow;
            trUnits.Add(tr as RectTransform);
            trUnitsBig.Add(trBig as RectTransform);
            this.posShow.Add(posShow);
            var image = Any.CHILD<Image>(tr, "Portrait");
            var imageBig = Any.CHILD<Image>(trBig, "Portrait");
            listPortrait.Add(image.transform);
            listShowLvUpEffect.Add(false);

            var unitInfo = rid.listUnits[i];
            if (unitInfo != null)
            {
                var sprite = ContainerSys.TexContainer.single.GetSprite(unitInfo.m_strIcon + "_r");
                image.sprite = sprite;
                imageBig.sprite = sprite;
            }
            var gauge = Any.CHILD<Image>(tr, "Bar");
            var gaugeBig = Any.CHILD<Image>(trBig, "Bar");
            // Gauges draw at half the rate, so a fillAmount of 0.5 stands for a rate of 1.
            gauge.fillAmount = rid.listUnitRateS[i] * 0.5f;
            gaugeBig.fillAmount = gauge.fillAmount;
            gaugeMove.Add(new Vector2(rid.listUnitRateS[i], rid.listUnitRateE[i]));
            listGauge.Add(gauge);
            listGaugeBig.Add(gaugeBig);
            var text = Any.CHILD<Text>(tr, "Amount");
            text.text = string.Empty;
            listAmount.Add(text);
            var textBig = Any.CHILD<Text>(trBig, "Amount");
            textBig.text = string.Empty;
            listAmountBig.Add(textBig);
            tr.gameObject.SetActive(true);
            trBig.gameObject.SetActive(true);

            JClass.JUnitInfo jUnitInfo = null;

            if (unitInfo != null)
            {
                jUnitInfo = Info.GetUnitInfoByID((short)unitInfo.m_sUnitID);
            }

            Text txtLv = Any.CHILD<Text>(tr, "Level/Text");

            if (jUnitInfo != null)
            {
                txtLv.text = Info.Unit.GetUnitLv((int)jUnitInfo.m_nUnitExp).ToString();
            }
            else
            {
                txtLv.transform.parent.gameObject.SetActive(false);
            }

            // listLevelUp is filled only for experience rewards, and Update reads it only in that
            // category, so its indices match unit indices there.
            if (category == RewardCategory.UnitsExp)
            {
                var levelUp = Any.CHILD<RectTransform>(tr, "LevelUp");
                levelUp.gameObject.SetActive(false);
                listLevelUp.Add(levelUp);
            }
        }
        posCenter /= count;
        for (int i = 0; i < count; i++)
        {
            // Frames start 30 % of the way out from the centre. Example with two units: centre
            // (-5,-2.5) and slot (40,-50) give (8.5,-16.75).
            _set_unit_pos(i, INIT_RATE, 1f);
        }
        _StartGlassFade();
    }

    public override bool IsOverTime()
    {
        // There is no time check here: the entry is done once stepGlass has passed every unit.
        return stepGlass >= trUnits.Count;
    }

    protected override void Update()
    {
        base.Update();
        var stepTime = Time.unscaledTime - timeToStart;
        if (stepTime < TIME_SHOW)
            return;
        stepTime -= TIME_SHOW;

        int trackStep = -1;
        float trackRate = -1f;

        if (stepGlass == trUnits.Count)
        {
            // Each phase starts on a fixed schedule. The first unit takes 0.5 s of glass travel
            // plus 0.5 s of gauge; each later unit takes 0.1 s plus 0.5 s. The close therefore
            // starts at 1.0, 1.6 or 2.2 s.
            float startTime = 0f;
            if (stepGlass == 1)
                startTime = TIME_LENGTH_GLASS_SHOW + TIME_LENGTH_GLASS_CLIP;
            else if (stepGlass == 2)
                startTime = TIME_LENGTH_GLASS_SHOW + TIME_LENGTH_GLASS_MOVE + TIME_LENGTH_GLASS_CLIP * 2f;
            else if (stepGlass == 3)
                startTime = TIME_LENGTH_GLASS_SHOW + TIME_LENGTH_GLASS_MOVE * 2f + TIME_LENGTH_GLASS_CLIP * 3f;
            stepTime -= startTime;

            // fadeGlass falls from 1 to 0 over 0.5 s with cosine easing, taking the glass back to
            // its start pose. Meanwhile the frames ease to 65 % spread and 0.75 scale over 0.15 s.
            fadeGlass = Mathf.Max(1f - stepTime / TIME_LENGTH_GLASS_SHOW, 0f);
            fadeGlass = 0.5f - Mathf.Cos(fadeGlass * Mathf.PI) * 0.5f;
            var rateHide = Mathf.Clamp(stepTime / TIME_LENGTH_SHOW, 0f, 1f);
            var show = 1f - Mathf.Sin(rateHide * Mathf.PI * 0.5f);
            for (int i = 0; i < trUnits.Count; i++)
            {
                _set_unit_pos(i, HIDE_RATE + (1f - HIDE_RATE) * show, show * 0.25f + 0.75f);
            }
        }
        else
        {
            if (stepGlass == 0)
            {
                var rateShow = Mathf.Clamp(stepTime / TIME_LENGTH_SHOW, 0f, 1f);
                var show = Mathf.Sin(rateShow * Mathf.PI * 0.5f);
                for (int i = 0; i < trUnits.Count; i++)
                {
                    _set_unit_pos(i, INIT_RATE + (1f - INIT_RATE) * show, 1f);
                }
            }

            float startTime = 0f;
            if (stepGlass == 1)
                startTime = TIME_LENGTH_GLASS_SHOW + TIME_LENGTH_GLASS_CLIP;
            else if (stepGlass == 2)
                startTime = TIME_LENGTH_GLASS_SHOW + TIME_LENGTH_GLASS_MOVE + TIME_LENGTH_GLASS_CLIP * 2f;
            stepTime -= startTime;
            // The first visit travels 0.5 s from the start pose; later visits hop 0.1 s between
            // units.
            var timeToView = stepGlass == 0 ? TIME_LENGTH_GLASS_SHOW : TIME_LENGTH_GLASS_MOVE;

            // The count sound plays from 0.1 s before the glass arrives until the 0.4 s gauge
            // change ends.
            if (stepTime > timeToView - 0.1f && stepTime < timeToView + TIME_LENGTH_GAUGE_CHANGE)
            {
                _count_sound();
            }
            fadeGlass = Mathf.Min(stepTime / timeToView, 1f);
            fadeGlass = 0.5f - Mathf.Cos(fadeGlass * Mathf.PI) * 0.5f;

            // The gauge moves only after the glass arrives, easing from x to y over 0.4 s.
            float rateGauge = Mathf.Clamp((stepTime - timeToView) / TIME_LENGTH_GAUGE_CHANGE, 0f, 1f);
            rateGauge = Mathf.Sin(rateGauge * Mathf.PI * 0.5f);
            var fillamount = gaugeMove[stepGlass].x * (1f - rateGauge) + gaugeMove[stepGlass].y * rateGauge;

            // A level-up is shown once per unit, when the rate reaches 1 from a start below 1.
            if (!listShowLvUpEffect[stepGlass] && fillamount >= 1f)
            {
                if (gaugeMove[stepGlass].x < 1f)
                {
                    if (category == RewardCategory.UnitsExp)
                    {
                        listLevelUp[stepGlass].gameObject.SetActive(true);
                    }
                    listShowLvUpEffect[stepGlass] = true;
                }
            }

            if (category == RewardCategory.UnitsHP)
            {
                listGauge[stepGlass].fillAmount = fillamount * 0.5f;
                listGaugeBig[stepGlass].fillAmount = fillamount * 0.5f;
            }
            else
            {
                // Experience wraps at each full level: rates 0.8 to 1.3 end at 0.3, which draws as
                // fillAmount 0.15. HP does not wrap.
                listGauge[stepGlass].fillAmount = Mathf.Repeat(fillamount, 1f) * 0.5f;
                listGaugeBig[stepGlass].fillAmount = Mathf.Repeat(fillamount, 1f) * 0.5f;
            }

            string addAmount = string.Empty;
            if (category == RewardCategory.UnitsHP)
                addAmount = Mathf.Ceil(100f * fillamount) + "%";
            else
                addAmount = "+" + Mathf.RoundToInt(rid.listUnitExpAmount[stepGlass] * rateGauge);

            listAmountBig[stepGlass].text = addAmount;
            trackRate = fillamount;
            trackStep = stepGlass;

            // 0.5 s after the glass arrives, the unit's amount moves to its normal frame and the
            // glass heads to the next unit. After the last unit, the start pose is restored as the
            // glass's return target.
            if (stepTime > TIME_LENGTH_GLASS_CLIP + timeToView)
            {
                listAmount[stepGlass].text = addAmount;
                listAmount[stepGlass].gameObject.SetActive(true);

                stepGlass++;
                if (stepGlass == trUnits.Count)
                {
                    fadeGlass = 1f;
                    posGlassFade = INIT_POS_GLASS;
                    qGlassFade = Quaternion.Euler(INIT_EULER_GLASS);
                }
                else
                {
                    _StartGlassFade();
                }
            }
        }
        _clip_glass();
        if (trackRate != -1f)
            listAmountBig[trackStep].transform.localPosition = Quaternion.AngleAxis(trackRate * -180f - 180f, Vector3.forward) * Vector3.down * 70f;
    }

    void _set_unit_pos(int idx, float show, float scale)
    {
        if (trUnits == null || posShow == null || trUnitsBig == null)
            return;

        if (trUnits.Count - 1 < idx || posShow.Count - 1 < idx || trUnitsBig.Count - 1 < idx)
            return;

        if (!trUnits[idx] || !trUnitsBig[idx])
            return;

        // A show value of 0 puts the frame at the centre and 1 at its slot; the enlarged copy
        // takes the same result.
        trUnits[idx].localPosition = posCenter * (1f - show) + posShow[idx] * show;
        trUnits[idx].localScale = Vector3.one * scale;
        trUnitsBig[idx].localPosition = trUnits[idx].localPosition;
        trUnitsBig[idx].localScale = trUnits[idx].localScale;
    }

    void _StartGlassFade()
    {
        fadeGlass = 0f;
        // Snapshots the glass's current local pose so the next move starts where the last one
        // ended.
        posGlassFade = trGlass.localPosition;
        qGlassFade = trGlass.localRotation;
        // The end tilt is random by up to 20 degrees about z; the first visit plays no slice
        // sound.
        qGlassFadeout = Quaternion.Euler(55f, 0, Random.Range(-20f, 20f));
        if (stepGlass > 0)
            ContainerSys.SoundContainer.single.Play("slashswordtiny");
    }

    void _clip_glass()
    {
        var posFrom = transform.TransformPoint(posGlassFade);
        // In the closing phase stepGlass equals the count, so this picks the last unit.
        var i = Mathf.Min(stepGlass, trUnits.Count - 1);
        if (trUnits[i] == null)
            return;
        var posTo = trUnits[i].position;
        // The target is 8 units from the frame's position, at an angle that follows the gauge fill
        // and points straight up at zero.
        posTo += Quaternion.AngleAxis(
            listGauge[i].fillAmount * -360f - 180f,
            Vector3.forward) * Vector3.down * 8f;
        var dirCamToUnit = trCam.position - posTo;
        // The glass sits GLASS_DISTANCE toward the camera from that point and blends there from
        // the fade start by fadeGlass.
        var posGlass = posTo + dirCamToUnit.normalized * GLASS_DISTANCE;
        trGlass.position = Vector3.Lerp(posFrom, posGlass, fadeGlass);
        var qFrom = transform.rotation * qGlassFade;
        var qTo = qGlassFadeout;
        trGlass.rotation = Quaternion.Lerp(qFrom, qTo, fadeGlass);

        if (!trMask.gameObject.activeSelf)
            trMask.gameObject.SetActive(true);

        // The mask follows the glass, while Recover is put back at the GUI's position and
        // unrotated so the enlarged frames stay upright.
        trMask.position = trGlass.position;
        trMask.rotation = trGlass.rotation;
        trRecover.rotation = Quaternion.identity;
        trRecover.position = trGUI.position;

        var recoverPos = trRecover.localPosition;

        // Tripling Recover's offset and its x and y scale draws the copies three times larger
        // about the mask's origin, giving a 3x view under the glass.
        trRecover.localPosition = recoverPos * 3;
        trRecover.localScale = new Vector3(3, 3, 1);
    }
}
