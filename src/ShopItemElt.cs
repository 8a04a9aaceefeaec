/*
 * Shows one shop item with its price, VIP requirement and sold-out state. Awake records every
 * child graphic's colour so SoldOut can grey the item and later restore it. SetInfo fills the slot
 * and price from a JShopInfo. BuyItem checks the VIP step, affordability and the money cap before
 * opening the purchase popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ShopItemElt : MonoBehaviour
{    
    byte index;
    JClass.JShopInfo shopInfo;

    DynamicSlot slot;
    Text itemName;
    MoneyInfo moneyInfo;    
    GameObject objSoldOut;
    Button buyButton;

    public Image imgVIP;
    public Text txtVIPLevel;

    /// <summary>
    /// Holds the colours as they were in Awake. Graphics added later are not in it.
    /// </summary>
    Dictionary<UnityEngine.UI.MaskableGraphic,Color> dicColor = new Dictionary<UnityEngine.UI.MaskableGraphic,Color>();

    void Awake()
    {
        Smart.BeginSearch(this);
        slot = Smart.CHILD<DynamicSlot>("DynamicSlot");
        itemName = Smart.CHILD<Text>("Name");
        moneyInfo = Smart.CHILD<MoneyInfo>("MoneyInfo");
        objSoldOut = Smart.CHILD("SoldOut").gameObject;
        buyButton = Smart.CHILD<Button>("BuyButton");

        MaskableGraphic[] graphics = GetComponentsInChildren<MaskableGraphic>();
        for (int i = 0; i < graphics.Length; ++i)
        {
            dicColor.Add(graphics[i], graphics[i].color);
        }
    }

    public void SetInfo(byte idx, JClass.JShopInfo info)
    {
        index = idx;
        shopInfo = info;

        slot.Init();
        slot.SetShopInfo(shopInfo);
        slot.SetBtnEnable(false);

        itemName.text = slot.GetItemName();
        moneyInfo.Set((JClass.EMoneyType)shopInfo.m_byReqType,shopInfo.m_nReqValue);
        
        // SoldOut at the end sets the same overlay and button state again.
        objSoldOut.SetActive(info.m_bIsBuy);
        buyButton.enabled = !info.m_bIsBuy;
        buyButton.GetComponent<ButtonEffect>().enabled = !info.m_bIsBuy;

        imgVIP.gameObject.SetActive(info.m_byReqVIPStep > 0);

        if (info.m_byReqVIPStep > 0)
        {
            txtVIPLevel.text = "VIP" + info.m_byReqVIPStep.ToString();
        }

        SoldOut(info.m_bIsBuy);
    }

    public void BuyItem()
    {
        // The purchase is blocked only when a VIP step is required and the account's step is
        // lower.
        if( shopInfo.m_byReqVIPStep > 0 && (shopInfo.m_byReqVIPStep > Info.jAccountInfo.m_byVIPStep ) )
        {
            PageMgr.AddSystemMessage(STR.Get("UI0547", shopInfo.m_byReqVIPStep.ToString()));
            return;
        }

        if (!Info.CheckCanBuy(shopInfo))
        {
            // With the shop page open, it gives the shop's own message for the currency; otherwise
            // a generic not-enough-money message.
            if (PageShop.obj)
            {
                PageShop.obj.ShowCantPurchase((JClass.EMoneyType)shopInfo.m_byReqType);
            }
            else
            {
            PageMgr.AddSystemMessage(STR.Get("eFRET_MONEY_NOT_ENOUGH"));
            }
            return;
        }

        // When CheckMoneyMaxAmount returns true, the purchase stops here without opening the
        // popup.
        if (Info.CheckMoneyMaxAmount((JClass.EMoneyType)shopInfo.m_byProductType, shopInfo.m_sProductID, shopInfo.m_nProductCount)) return;        

        PageShopItemBuy popup = (PageShopItemBuy)PageMgr.Add("PopupShopItemBuy");
        popup.Set(index, shopInfo);
    }

    public void SoldOut(bool bSold = true)
    {
        // Writes through to the shopInfo object given to SetInfo.
        shopInfo.m_bIsBuy = bSold;
        objSoldOut.SetActive(bSold);
        slot.ShowNeedItemAlarmIcon(!bSold);

        MaskableGraphic[] graphics = GetComponentsInChildren<MaskableGraphic>();
        for (int i = 0; i < graphics.Length; ++i)
        {
            // The sold-out overlay and its direct children keep their own colours.
            if (graphics[i].gameObject == objSoldOut || graphics[i].transform.parent.gameObject == objSoldOut) continue;
            // Restoring uses the colour saved in Awake, or white for graphics that were not
            // recorded.
            graphics[i].color = bSold ? Color.grey : dicColor.ContainsKey(graphics[i]) ? dicColor[graphics[i]] : Color.white;
        }        
        buyButton.enabled = !bSold;
        buyButton.GetComponent<ButtonEffect>().enabled = !bSold;        
    }
}
