/*
 * Purchase popup for a consumable item box. SetInfo stores a product entry and shows its icon,
 * name, cubic price and buy-limit text. It then clones the randomBoxBuyElt template once per
 * product Info.Charge returns for that item and stacks the clones under rtBoard. RefreshBuyCount
 * redraws the limit line from PageVIP.dicLimRandomBoxes and refreshes each row; it does nothing
 * until SetInfo has stored a product.
 */
using JDefine;
using JDict;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UtilSys;

public class PageRandomBoxBuy : PageTiny
{
    public static PageRandomBoxBuy obj;

    private DynamicSlot slot;
    public Text txtItemName;
    public Text txtPrice;
    public Text txtLimitBuy;

    public RandomBoxBuyElt randomBoxBuyElt;
    public RectTransform rtBoard;

    private JDictConsumeProductInfo m_dictConsumeProduct;
    private List<RandomBoxBuyElt> m_buyElts = new List<RandomBoxBuyElt>();

    private void OnEnable()
    {
        obj = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (obj == this)
            obj = null;
    }

    protected override void Awake()
    {
        base.Awake();

        slot = Any.CHILD<DynamicSlot>(transform, "Board/ItemInfo/Icon");
        slot.SetBtnEnable(false);
    }

    public void RefreshBuyCount()
    {
        if (m_dictConsumeProduct == null)
            return;

        string strLimitShopCount = string.Empty;
        // A positive limit shows the daily or other reset label with the limit and the count
        // bought, turning red once the count reaches the limit; zero or less shows the no-limit
        // text.
        if (m_dictConsumeProduct.m_sBuyLimitCount > 0)
        {
            short curBuyCount = 0;
            JClass.JLimitRandomBoxInfo jInfo;
            // With no entry for the item, the bought count is 0.
            if (PageVIP.dicLimRandomBoxes.TryGetValue(m_dictConsumeProduct.m_sConsumeItemID, out jInfo))
                curBuyCount = jInfo.m_sCurBuyCount;

            string strResetType = (m_dictConsumeProduct.m_eSellType == ERProdSellType.eDailyLimit) ? STR.Get("UI1479") : STR.Get("UI1480");

            strLimitShopCount = strResetType + " " + STR.Get("UI1481", m_dictConsumeProduct.m_sBuyLimitCount.ToString(), curBuyCount.ToString());
            if (curBuyCount >= m_dictConsumeProduct.m_sBuyLimitCount)
                strLimitShopCount = "<color=#ff0000>" + strLimitShopCount + "</color>";
        }
        else
            strLimitShopCount = STR.Get("UI1482");

        txtLimitBuy.text = strLimitShopCount;

        foreach (var elt in m_buyElts)
            elt.RefreshBuyCount();
    }

    public void SetInfo(JDict.JDictConsumeProductInfo dictCProduct)
    {
        if (dictCProduct == null)
            return;

        m_dictConsumeProduct = dictCProduct;

        slot.SetConsumeItemID(m_dictConsumeProduct.m_sConsumeItemID, 0);
        TooltipCreator.Add(slot, false);
        txtItemName.text = slot.GetItemName();

        JDictConsumeItemInfo dItemInfo = Info.ConsumeItem.GetConsumeItem(m_dictConsumeProduct.m_sConsumeItemID);
        if (dItemInfo != null)
            txtPrice.text = STR.Get("UI1326", dItemInfo.m_nCubicPrice.ToString());

        RefreshBuyCount();

        RectTransform rtTemplet = randomBoxBuyElt.GetComponent<RectTransform>();
        m_buyElts.Clear();

        var listConsumeProduct = Info.Charge.GetConsumeProduct(m_dictConsumeProduct.m_sConsumeItemID);
        for (int i = 0; i < listConsumeProduct.Count; ++i)
        {
            GameObject goElt = Instantiate<GameObject>(randomBoxBuyElt.gameObject);
            goElt.name = "Elt" + i;
            RectTransform rtNew = (RectTransform)goElt.transform;
            rtNew.SetParent(rtBoard);
            rtNew.InitTransform();
            rtNew.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rtTemplet.rect.width);

            RandomBoxBuyElt targElt = rtNew.GetComponent<RandomBoxBuyElt>();
            targElt.SetInfo(listConsumeProduct[i], slot.GetItemName());
            m_buyElts.Add(targElt);

            // Rows stack down from the template: y = templateY − i × (height + 5). For example,
            // with height 80 the rows sit at y, y − 85 and y − 170. The board grows by height + 5
            // only from the second row on, since it already fits one.
            float fTargetY = rtTemplet.anchoredPosition.y - i * (rtNew.rect.height + 5f);
            rtNew.anchoredPosition = new Vector2(rtTemplet.anchoredPosition.x, fTargetY);

            if (i >= 1)
                rtBoard.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rtBoard.rect.height + rtNew.rect.height + 5f);
        }

        // The template is hidden only after the copies are made, so the copies keep their own
        // active state.
        randomBoxBuyElt.gameObject.SetActive(false);
    }
}
