/*
 * Shows one row of the charge shop for either a charge product or a consumable box product.
 * SetInfo looks the product ID up in the charge info first and in the consume dictionary second,
 * then fills the row through the matching _SetInfo overload. Charge opens a popup chosen by which
 * of m_dictInfo or m_dictConsumeInfo holds a value.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopChargeElt : MonoBehaviour
{
    Image icon;
    Text textTitle;
    Text textCash;
    Text textDesc;
    Text textRemainDate;
    GameObject objDesc;

    GameObject objEventIcon;

    JDict.JDictChargeInfo         m_dictInfo;
    JDict.JDictConsumeProductInfo m_dictConsumeInfo;

    float m_originalTitleWidth;

    void Awake()
    {
        Smart.BeginSearch(this);
        icon = Smart.CHILD<Image>("Icon");
        textTitle = Smart.CHILD<Text>("Title/Name");
        textCash = Smart.CHILD<Text>("BtnCharge/Text");
        objDesc = Smart.IN("Desc").gameObject;
        textDesc = Smart.CHILD<Text>("Text");
        Smart.OUT();
        textRemainDate = Smart.CHILD<Text>("RemainDate");

        objEventIcon = Smart.CHILD("EventIcon").gameObject;

        // Saved so each title resize starts from the prefab width instead of compounding earlier
        // changes.
        m_originalTitleWidth = textTitle.rectTransform.rect.width;
    }

    public void SetInfo(string strProductID)
    {
        JDict.JDictChargeInfo info = new JDict.JDictChargeInfo();
        // Charge info wins when an ID exists in both tables.
        if (Info.Charge.GetProductInfo(strProductID, ref info))
        {
            _SetInfo(info);
            return;
        }

        JDict.JDictConsumeProductInfo consume_info = new JDict.JDictConsumeProductInfo();
        if (Info.Charge.m_dicConsumeInfo.TryGetValue(strProductID, out consume_info) == true)
        {
            _SetInfo(consume_info);
            return;
        }

        // If the ID is in neither table, only an error is logged; the display and stored info stay
        // as they were.
        Debug.LogError("Cannot found Product - " + strProductID);        
    }

    private void _SetInfo(JDict.JDictChargeInfo info)
    {
        m_dictInfo = info;

        icon.sprite = ContainerSys.TexContainer.single.GetSprite(info.m_strIcon);
        textTitle.text = info.m_strName;
        textRemainDate.gameObject.SetActive(false);

        // Event growth packs show the UI0769 label and keep the product name as the title. All
        // other products show a price and replace the title with the UI2115 cubic amount.
        if (m_dictInfo.m_byProductType == (byte)PageEventGrowthPack.EventGrowthProductType.GP_EVENT)
        {
            textCash.text = STR.Get("UI0769");
        }
        else
        {
            textCash.text = STR.Get("UI1052", Info.MoneyToString(info.m_fCash));
            // Market type 10 overwrites the local-currency price with the USD price.
            if (BundleHelper.GetMarketType() == 10)
            {
                textCash.text = STR.Get("UI1177", info.m_fCash_USD.ToString());
            }

            textTitle.text = STR.Get("UI2115",info.m_nPayCubic.ToString());
        }

        // 이벤트 성장팩은 상시 이벤트는 항상 Show
        if (m_dictInfo.m_byProductType == (byte)PageEventGrowthPack.EventGrowthProductType.GP_EVENT)
        {
            objEventIcon.SetActive(false);
            objDesc.SetActive(true);
            textDesc.text = STR.Get("UI0538", info.m_nPayCubic.ToString()); ;
        }
        else if(Info.jAccountInfo.m_listNonCharge.Contains(info.m_strProductID))
        {
            objEventIcon.SetActive(true);
            objDesc.SetActive(true);
            textDesc.text = STR.Get("UI1046", info.m_nPayCubic.ToString()); ;
        }
        else
        {
            objEventIcon.SetActive(false);
            objDesc.SetActive(false);
        }

        // With the event icon visible, the title is 80 units narrower and shifted 40 to the right;
        // otherwise it returns to full width at 0.
        textTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, m_originalTitleWidth - (this.objEventIcon.activeSelf ? 80f : 0f));
        textTitle.rectTransform.anchoredPosition = Vector2.right * (this.objEventIcon.activeSelf ? 40f : 0f);
    }


    private void _SetInfo(JDict.JDictConsumeProductInfo info)
    {
        m_dictConsumeInfo = info;

        JDict.JDictConsumeItemInfo item_info = Info.ConsumeItem.GetConsumeItem(info.m_sConsumeItemID);
        // If there is no item info, it returns with the row left as before.
        if (item_info == null) return;

        icon.sprite = ContainerSys.TexContainer.single.GetSprite(item_info.m_strIcon);
        // $userpackage 타입 을 위해 size 조절
        icon.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 170);
        icon.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 170);
        textTitle.text = item_info.m_strName;
        textCash.text = STR.Get("UI1326", item_info.m_nCubicPrice.ToString());

        objEventIcon.SetActive(false);
        objDesc.SetActive(false);

        JClass.JLimitRandomBoxInfo limit_box_info;
        // The remaining-time text is turned on only for boxes found in PageVIP.dicLimRandomBoxes.
        // This overload never turns it off.
        if(PageVIP.dicLimRandomBoxes.TryGetValue(m_dictConsumeInfo.m_sConsumeItemID, out limit_box_info) == true)
        {
            textRemainDate.gameObject.SetActive(true);
            textRemainDate.text = STR.Get("UI1478", Info.TimeToString(limit_box_info.m_nRemainSec, 1, false));
        }


        // The event icon was just hidden, so this always restores the full title width at position
        // 0.
        textTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, m_originalTitleWidth - (this.objEventIcon.activeSelf ? 80f : 0f));
        textTitle.rectTransform.anchoredPosition = Vector2.right * (this.objEventIcon.activeSelf ? 40f : 0f);
    }

    public void Charge()
    {
        // Charge products are handled first and always return: a growth pack (event) opens its
        // page, every other product the charge confirmation.
        if (m_dictInfo != null)
        {
            if (m_dictInfo.m_byProductType != (byte)PageEventGrowthPack.EventGrowthProductType.GP_EVENT)
            {
                PageConfirmCharge pcc = (PageConfirmCharge)PageMgr.Add("PopupConfirmCharge");
                pcc.SetInfo(m_dictInfo);
            }
            else if (m_dictInfo.m_byProductType == (byte)PageEventGrowthPack.EventGrowthProductType.GP_EVENT)
            {
                PageEventGrowthPack grobj = (PageEventGrowthPack)PageMgr.Add("PopupEventGrowthPack");
                grobj.Init(m_dictInfo.m_strProductID);
            }
            return;
        }

        // BoxProduct의 경우
        if (m_dictConsumeInfo != null)
        {
            var box_page = (PageRandomBoxBuy)PageMgr.Add("PopupRandomBoxBuy");
            box_page.SetInfo(m_dictConsumeInfo);
        }

    }
}
