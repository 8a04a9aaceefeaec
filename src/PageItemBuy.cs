/*
 * Shows a purchase dialog for one consume item. SetBuyConsumeItemID loads the item's slot, its
 * cubic price and the owned count, and the scroll bar's value-change callback keeps the count and
 * total cost texts current. OnClickBuy opens a confirmation box whose Yes button carries a command
 * string with the item ID and the count. SetBuyConsumeItemID must run before the other two, since
 * they read sItemID and nBuyPrice.
 */
using UnityEngine;
using UnityEngine.UI;
using FenviDex;
using JClass;

public class PageItemBuy : PageTiny
{
    public static PageItemBuy obj = null;
    /// <summary>
    /// Upper bound of the purchase scroll bar; unlike the owned amount, it does not depend on the
    /// account.
    /// </summary>
    private const int nMaxAmount = 100;
    private short sItemID = -1;

    public Text textItemName;
    public Text textItemAmount;
    public Text textBuyCount;
    public TextFit textResultCubic;
    private DynamicSlot slot;
    private int nBuyPrice;
    private JClass.EMoneyType eType;

    public GaugeScrollBar scrBuyCount = null;

    public PageItemBuy() { }
    void OnEnable() { obj = this; }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The static obj is cleared only while it still points at this instance, so a newer
        // enabled page keeps its reference.
        if (obj == this) obj = null;
    }

    protected override void Awake()
    {
        base.Awake();

        Smart.BeginSearch(this);

        Smart.IN("Board");
        slot = Smart.CHILD<DynamicSlot>("ItemInfo/DynamicSlot");
        Smart.OUT();
        
        scrBuyCount.callbackValueChange = OnScrValueChange;
    }

    protected override void Start()
    {
        base.Start();
    }

    public void SetBuyConsumeItemID(byte byType, short _sItemID)
    {
        eType = (JClass.EMoneyType)byType;
        sItemID = _sItemID;
        slot.SetConsumeItemID(sItemID, 0);
        slot.SetBtnEnable(false);
        TooltipCreator.Add(slot, false);

        JDict.JDictConsumeItemInfo jItemInfo = Info.ConsumeItem.GetConsumeItem(sItemID);
        nBuyPrice = jItemInfo.m_nCubicPrice;

        int amount = Info.jAccountInfo.GetAmount(eType, sItemID);
        scrBuyCount.SetScrollMaxValue(nMaxAmount, 1);

        textItemName.text = slot.GetItemName();
        textItemAmount.text = STR.Get("UI0035", amount.ToString());
    }

    public void OnScrValueChange(float val)
    {
        int count = scrBuyCount.GetScrollValue();
        textBuyCount.text = STR.Get("UI0902", count.ToString(), nMaxAmount.ToString());
        // Total cost is count times unit price, e.g. 3 items at 50 give 150.
        textResultCubic.SetText((count * nBuyPrice).ToString());
    }

    public void OnClickBuy()
    {
        PageMsgBox msgScript = PageMgr.AddMsgBox();
        msgScript.SetTitle("UI0178");
        int nCount = scrBuyCount.GetScrollValue();
        int price = nBuyPrice * nCount;
        msgScript.SetText(STR.Get("UI1336", slot.GetItemName(), nCount.ToString(), price.ToString()));

        JDict.JDictConsumeItemInfo item = Info.ConsumeItem.GetConsumeItem( sItemID );
        msgScript.SetBtnYes("UI0003", "finish_buy_consume_item,"+item.m_sConsumeItemID+","+nCount);
        msgScript.SetBtnNo("UI0118", null);
        msgScript.SetBtnX(null);
    }
}
