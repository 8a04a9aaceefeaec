/*
 * A row for buying a limited random box with cubic. SetInfo loads the product by id and shows its
 * price and amount. RefreshBuyCount enables the buy button only while the amount fits in the
 * remaining purchase limit, and Buy asks for confirmation.
 */
using UnityEngine;
using UnityEngine.UI;

public class RandomBoxBuyElt : MonoBehaviour
{
    Text price;
    Text textBuy;
    Button btnBuy;
    string m_itemName;
    JDict.JDictConsumeProductInfo m_info = new JDict.JDictConsumeProductInfo();

    void Awake()
    {
        price = Any.CHILD<Text>(transform, "Price/Text");
        textBuy = Any.CHILD<Text>(transform, "Buy/Text");
        btnBuy = Any.CHILD<Button>(transform, "Buy");
    }

    public void SetInfo(string productID, string itemName)
    {
        // If the lookup fails, the row keeps its previous text and product.
        if (!Info.Charge.GetConsumeProductInfo(productID, ref m_info))
            return;

        m_itemName = itemName;

        price.text = m_info.m_nCubicNeed.ToString();
        textBuy.text = STR.Get("UI1109", m_info.m_nAmount.ToString());

        RefreshBuyCount();
    }

    public void RefreshBuyCount()
    {
        JClass.JLimitRandomBoxInfo limitInfo;
        // Example: a limit of 10 with 8 bought leaves 2, so a product of amount 3 is disabled.
        // With no limit entry the button state is left as it is.
        if (PageVIP.dicLimRandomBoxes.TryGetValue(m_info.m_sConsumeItemID, out limitInfo))
        {
            bool bBuy = (m_info.m_nAmount <= (m_info.m_sBuyLimitCount - limitInfo.m_sCurBuyCount));
            Info.SetButtonEnable(btnBuy, bBuy);
        }
    }

    public void Buy()
    {
        if (Info.jAccountInfo.m_nCubic < m_info.m_nCubicNeed)
        {
            PageMgr.AddSystemMessage("UI0179", string.Empty, string.Empty, string.Empty);
            return;
        }

        // The yes button carries this comma-separated parameter, which names the action and the
        // product id.
        string str_para = "finish_buy_randombox," + m_info.m_strProductID.ToString();

        PageMsgBox msgBox = PageMgr.AddMsgBox();
        msgBox.SetTitle("UI0178");
        msgBox.SetText(STR.Get("UI1336", m_itemName, m_info.m_nAmount.ToString(), m_info.m_nCubicNeed.ToString()));
        msgBox.SetBtnYes("UI0004", str_para);
        msgBox.SetBtnNo("UI0005", null);
    }
}
