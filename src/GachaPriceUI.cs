/*
 * Fills one gacha price row: an icon with a price or ticket count, and a description text.
 * RefreshPrice picks one of three displays: free, owned tickets, or the money price. SetFreeDesc
 * and RefreshDesc both write the same description text, so whichever runs last sets what is shown.
 * The class is serializable, so another component holds it and assigns its UI references in the
 * inspector.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class GachaPriceUI
{
    public Text txtDesc;
    public Image imgIcon;
    public Text txtPrice;

    public GameObject objEvent;

    /// <summary>
    /// isFree takes priority. Otherwise any ticket count above zero for info.m_byIdx wins over the
    /// money price: 3 tickets shows the gacha item icon at 60x60 with "X 3", while 0 shows the
    /// money-type icon at 48x48 with m_nPrice.
    /// </summary>
    public void RefreshPrice(JDict.JDictDimensionInfo info, bool isFree = false)
    {
        if (isFree == true)
        {
            imgIcon.sprite = ContainerSys.TexContainer.single.GetSprite(MoneyInfo.GetIconName((JClass.EMoneyType)info.m_byMoneyType));
            // Each branch sets the icon size again because the same Image is reused; without it, a
            // row that switched from tickets to money would keep the 60x60 size.
            imgIcon.rectTransform.sizeDelta = new Vector2(48, 48);
            txtPrice.text = STR.Get("UI0727");
        }
        else
        {
            int num = Info.GetGachaTicketCount(info.m_byIdx);
            if (num > 0)
            {
                imgIcon.sprite = ContainerSys.TexContainer.single.GetSprite(Info.GetGachaItemIcon(info.m_byIdx));
                imgIcon.rectTransform.sizeDelta = new Vector2(60, 60);
                txtPrice.text = "X " + num.ToString();
            }
            else
            {
                imgIcon.sprite = ContainerSys.TexContainer.single.GetSprite(MoneyInfo.GetIconName((JClass.EMoneyType)info.m_byMoneyType));
                imgIcon.rectTransform.sizeDelta = new Vector2(48, 48);
                txtPrice.text = info.m_nPrice.ToString();
            }
        }
    }

    /// <summary>
    /// The countdown text appears only when both the time and the count are positive. For example,
    /// remainSec 0 with remainCount 2 shows the count text with "2", and remainSec 90 with
    /// remainCount 0 shows the count text with "0".
    /// </summary>
    public void SetFreeDesc(int remainSec, int remainCount)
    {
        if (remainSec > 0 && remainCount > 0)
        {
            txtDesc.text = STR.Get("UI0726", Info.TimeToString_HHMMSS(remainSec));
        }
        else
        {
            txtDesc.text = STR.Get("UI0730", remainCount.ToString());
        }
    }
    
    /// <summary>
    /// first decides the string: the eventStringID key when true, otherwise the probability key.
    /// strDesc replaces that key only when premium is true and strDesc is non-empty. strDesc must
    /// not be null, since its Length is read.
    /// </summary>
    public void RefreshDesc(bool first, string eventStringID, string strDesc = "", bool premium = false)
    {
        if (objEvent != null)
        {
            objEvent.SetActive(first);
        }
        string commentProbability = "UI0762"; //확률={0}%
        if(strDesc.Length > 0 && premium == true)
        {
            commentProbability = strDesc;
        }
        txtDesc.text = STR.Get(first == true ? eventStringID : commentProbability);

        Vector2 anchoredPosition = txtDesc.rectTransform.anchoredPosition;
        // The x offset and the width reduction are chosen together: first gives 45 and 90, premium
        // gives 22 and 50, and neither gives 0 and 0. For example, first yields a width of
        // PageDimension.originDescWidth minus 90.
        anchoredPosition.x = (first == true ? 45f : ((premium == true) ? 22f : 0.0f));
        txtDesc.rectTransform.anchoredPosition = anchoredPosition;

        txtDesc.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, PageDimension.originDescWidth - (first == true ? 90f : (premium == true ? 50f : 0f)));
    }
}
