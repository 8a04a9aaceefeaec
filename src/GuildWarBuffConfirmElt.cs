/*
 * Fills one row of a buff-donation confirmation list. Awake looks up child widgets by name through
 * Smart, with the value and gauge found inside "UpGrade". SetInfo hides the row when the info is
 * null. Otherwise it shows either the guild mark with guild-level text (unit ID -1) or the donor's
 * unit slot, level and nick, then shows the donated value as text and as a gauge scaled against
 * maxValue.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildWarBuffConfirmElt : MonoBehaviour
{
    Text textLv;
    Text textNick;

    Text textVal;

    Image imgGuildMark;
    DynamicSlot slot;

    RectTransform rtGauge;

    void Awake()
    {
        Smart.BeginSearch(this);

        textLv = Smart.CHILD<Text>("Lv");
        textNick = Smart.CHILD<Text>("Nick");

        imgGuildMark = Smart.CHILD<Image>("GuildMark");
        slot = Smart.CHILD<DynamicSlot>("DynamicSlot");

        Smart.IN("UpGrade");
        textVal = Smart.CHILD<Text>("Val");
        rtGauge = Smart.CHILD<RectTransform>("Gauge");
        Smart.OUT();
    }

    public void SetInfo(byte byBuffIdx, int maxValue, JClass.JGWarDonateInfo jInfo)
    {
        // Hiding comes before the early return, so a null entry leaves an invisible row.
        Info.SetEnableElt(!(jInfo == null), transform);
        if (jInfo == null)
            return;

        slot.gameObject.SetActive(jInfo.m_sUnitID != -1);
        imgGuildMark.gameObject.SetActive(jInfo.m_sUnitID == -1);

        if (jInfo.m_sUnitID == -1)
        {
            textLv.text = STR.Get("UI0014");
            textNick.text = STR.Get("UI1765");

            JDict.JDictGuildLvInfo guildlvInfo = Info.Guild.GetInfoByGuildLv(Info.myGuild.guildLv);
            imgGuildMark.sprite = ContainerSys.TexContainer.single.GetSprite(guildlvInfo.m_strGuildMark);
        }
        else
        {
            textLv.text = STR.Get("UI0135", Info.Account.GetAccountLv(jInfo.m_nAccountExp).ToString());
            textNick.text = jInfo.m_strNick;

            slot.SetUnitID(jInfo.m_sUnitID);
            slot.SetBtnEnable(false);
        }

        int val = jInfo.GetValue(byBuffIdx);
        textVal.text = val.ToString();

        // The ratio is capped at 1, and any nonzero value is given at least 5% of the gauge, so
        // small donations stay visible. For example, 10 of 200 gives 0.05, which becomes 0.0975.
        float val01 = Mathf.Min((float)val / (float)maxValue, 1.0f);
        if (val01 != 0.0f)
            val01 = (val01 * 0.95f) + (0.05f);

        // Full width is the parent's width minus twice the gauge's x offset, which leaves the same
        // margin on both sides.
        float sizeX = val01 * (((RectTransform)(rtGauge.parent)).rect.width
                    - (rtGauge.anchoredPosition.x * 2.0f));

        rtGauge.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,
                                          sizeX);
    }
}
