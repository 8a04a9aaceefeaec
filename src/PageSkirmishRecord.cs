using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The skirmish records of the guild war (PopupSkirmishRecord, from the detail buttons of the
/// lobby and of the skirmish ring, GWarSkirmishRecord_ACK): one row (SkirmishRecordElt) per play,
/// newest first: the attacker, the stars he took and the rival member he attacked with his rank.
/// </summary>
public class PageSkirmishRecord : PageTiny
{
    public static PageSkirmishRecord obj;

    public RectTransform rtScrollRect;

    void OnEnable() { obj = this; }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (obj == this)
            obj = null;
    }

    public void SetInfo(List<JClass.JGuildWarSkirmishRecordInfo> list)
    {
        float fY = 0f;
        for (int i = 0; i < list.Count; ++i)
        {
            RectTransform rt = (RectTransform)Instantiate(UIContainer.single.Get("SkirmishRecordElt")).transform;
            rt.name = "Elt" + i;
            rt.SetParent(rtScrollRect);
            UtilSys.JUtil.InitTransform(rt);
            rt.anchorMin = rt.anchorMax = new Vector2(0.5f, 1f);
            rt.anchoredPosition = new Vector2(0f, fY - 4f - rt.rect.height / 2);
            fY -= rt.rect.height + 4f;

            rt.FindChild("Nick").GetComponent<Text>().text = list[i].m_strNick;
            rt.FindChild("Star").GetComponent<Text>().text = list[i].m_sStar.ToString();
            rt.FindChild("Other").GetComponent<Text>().text = STR.Get("UI0474", list[i].m_nOtherRank.ToString()) + " " + list[i].m_strOtherNick;
        }
        rtScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -fY);
    }
}
