/*
 * One row of the money list: a currency icon, its current amount, and up to two action buttons.
 * SetType stores the currency, sets the icon, reads the amount through Refresh, and wires the
 * buttons by type. Gold gets a "get" button that calls TopBar.BuyGold plus a second button that
 * opens the gold shop. Cubic opens the cash shop, gogi calls BuyGogi, and the point currencies
 * open their own shop. Both shop paths remove the money list page first, so that the new popup
 * replaces it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MoneyListElt : MonoBehaviour
{
    public Image icon;
    public Text moneyVal;
    public Button btnAction;
    public Button btnAction2;
    /// <summary>
    /// eMaxMoney is only the value before SetType; Refresh called earlier would query that type.
    /// </summary>
    JClass.EMoneyType m_eType = JClass.EMoneyType.eMaxMoney;
    public void Refresh()
    {
        // Gogi is shown against its cap, for example "30/120"; every other type shows the bare
        // amount.
        if (m_eType == JClass.EMoneyType.eGogi)
        {
            moneyVal.text = string.Format("{0}/{1}", Info.jAccountInfo.GetMoneyVal(m_eType), Info.maxGogi);
        }
        else
        {
            moneyVal.text = Info.jAccountInfo.GetMoneyVal(m_eType).ToString();
        }
    }
    /// <summary>
    /// Listeners are added and never removed here, so calling SetType again on the same row leaves
    /// the earlier handlers attached as well.
    /// </summary>
    public void SetType(JClass.EMoneyType eType)
    {
        m_eType = eType;
        // The second button is hidden up front, and only the gold case turns it back on.
        btnAction2.gameObject.SetActive(false);

        icon.sprite = ContainerSys.TexContainer
            .single.GetSprite(MoneyInfo.GetIconName(eType));
        Refresh();

        string strBtnText = "UI0023"; // charge
        switch (eType)
        {
            case JClass.EMoneyType.eGold:
                strBtnText = "UI0178";  // get
                btnAction.GetComponent<Image>().sprite = ContainerSys.TexContainer
                    .single.GetSprite("BtnNorBlue");
                btnAction.onClick.AddListener(delegate 
                    { TopBar.BuyGold();});
                Any.CHILD<Text>(btnAction2.transform, "Text").text
                    = STR.Get("UI0023"); // charge
                btnAction2.gameObject.SetActive(true);
                btnAction2.onClick.AddListener(delegate 
                    { _OpenPopupShop(JClass.EMoneyType.eGold);}); ;
                // Only the gold row changes the amount text width, to 285.
                moneyVal.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 285);
                break;
            case JClass.EMoneyType.eCubic:
                strBtnText = "UI0178";  // get
                btnAction.GetComponent<Image>().sprite = ContainerSys.TexContainer
                    .single.GetSprite("BtnNorBlue");
                btnAction.onClick.AddListener(delegate
                    { _TopBarOpenPopup(TopBar.EMenuType.eCashShop); });
                break;
            case JClass.EMoneyType.eGogi:
                strBtnText = "UI0178";
                btnAction.GetComponent<Image>().sprite = ContainerSys.TexContainer
                    .single.GetSprite("BtnNorBlue");
                btnAction.onClick.AddListener(delegate
                    { TopBar.BuyGogi(); });
                break;
            case JClass.EMoneyType.eArenaPoint:
            case JClass.EMoneyType.eGuildDonatePoint:
            case JClass.EMoneyType.eAbyssPoint:
            case JClass.EMoneyType.eLenusPoint:
            case JClass.EMoneyType.eLabyrinthPoint:
            case JClass.EMoneyType.eRestPoint:
            case JClass.EMoneyType.eGuildWarPoint:
            case JClass.EMoneyType.eLettiMoney:
            case JClass.EMoneyType.eHeltantDefPoint:
            case JClass.EMoneyType.eEternityForestPoint:
                // eType is the method parameter, so each handler opens the shop for the type this
                // row was set to.
                btnAction.onClick.AddListener(delegate
                    { _OpenPopupShop(eType); });
                break;
        }
        // The label is set after the switch so each case's key is used. Point currencies, and any
        // type with no case, keep the default "UI0023" key; unlisted types also get no click
        // handler.
        Any.CHILD<Text>(btnAction.transform, "Text").text
            = STR.Get(strBtnText);

    }

    void _OpenPopupShop(JClass.EMoneyType moneyType)
    {
        // The list page is removed before the shop is added, so the shop ends up on top in its
        // place; for gold, GetShopType yields eShop.
        PageMgr.RemoveTop(PageMoneyList.obj);
        PageShop pageShop = (PageShop)PageMgr.Add("PopupShop");
        pageShop.SetType(MoneyInfo.GetShopType(moneyType));
    }

    void _TopBarOpenPopup(TopBar.EMenuType eType)
    {
        if (TopBar.obj == null)
        {
            // Without a TopBar the list is left open and nothing happens.
            return;
        }
        PageMgr.RemoveTop(PageMoneyList.obj);
        TopBar.obj.OpenPopup((int)eType);
    }
}
