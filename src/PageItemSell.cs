/*
 * Runs the sell dialog for an item, item piece, unit piece, spirit stone or consume item.
 * SetItemID fills the slot, reads the unit sell price and the owned amount, and uses that amount
 * as the scroll bar's cap; the value-change callback then keeps the count and gold total current.
 * OnSell opens a confirmation box, and FinishSell removes that box if it is present and sends the
 * sell request with the chosen count.
 */
using UnityEngine;
using UnityEngine.UI;
using JClass;
using FenviDex;

public class PageItemSell : PageTiny
{
    public static PageItemSell  obj = null;
    private short sItemID = -1;

    private Text       textItemName     = null;
    private Text       textItemAmount   = null;
    private Text       textSellCount    = null;
    private TextFit   textResultGold    = null;
    private DynamicSlot slot = null;
    private int nSellPrice;
    private int nMaxAmount;
    private EMoneyType eType;

    public GaugeScrollBar scrSellCount = null;

    public PageItemSell() { }
    void OnEnable() { obj = this; }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Clears the static reference only if it still points here, so a newer enabled page keeps
        // it.
        if (obj == this) obj = null;
    }

    protected override void Awake()
    {
        base.Awake();

        Smart.BeginSearch(this);

        Smart.IN("Board");
        textItemName = Smart.CHILD<Text>("ItemInfo/Name");
        textItemAmount = Smart.CHILD<Text>("ItemInfo/Amount");
        textSellCount = Smart.CHILD<Text>("PerGoldInfo/SellCount");
        textResultGold = Smart.CHILD<TextFit>("PerGoldInfo/ResultGoldInfo/TotalPrice");
        slot = Smart.CHILD<DynamicSlot>("ItemInfo/DynamicSlot");
        Smart.OUT();

        scrSellCount.callbackValueChange = OnScrValueChange;
    }

    protected override void Start()
    {
        base.Start();
    }
    
    public void SetItemID(byte byType, short _sItemID)
    {
        eType = (JClass.EMoneyType)byType;
        sItemID = _sItemID;
        switch (eType)
        {
            case EMoneyType.eConsumeItem:
                slot.SetConsumeItemID(sItemID, 0);
                break;
            case EMoneyType.eItem:       
            case EMoneyType.eItemPiece:  slot.showPiece = (byType == 4); 
                slot.SetItemID(sItemID, 0);
                break;
            case EMoneyType.eUnitPiece:
                slot.showPiece = true;
                slot.SetUnitID(sItemID, 0, 0);   
                break;
            case EMoneyType.eSpiritStone:
                slot.SetSpiritStoneID(sItemID, 0);
                break;
        }
        slot.SetBtnEnable(false);
        TooltipCreator.Add(slot, false);

        // Price and max both come from the type passed in; SetItemID must run before
        // OnScrValueChange or FinishSell so that these and sItemID are set.
        nSellPrice = Info.Dict.GetSellPrice((EMoneyType)byType, sItemID);
        nMaxAmount = Info.jAccountInfo.GetAmount((EMoneyType)byType, sItemID);
        scrSellCount.SetScrollMaxValue(nMaxAmount, 1);

        textItemName.text = slot.GetItemName();
        textItemAmount.text = STR.Get("UI0035", nMaxAmount.ToString());
    }

    #region Param Change
    public void OnScrValueChange(float val)
    {
        int count = scrSellCount.GetScrollValue();
        textSellCount.text = STR.Get("UI0789", count.ToString(), nMaxAmount.ToString());
        // Gold total is count times unit price, e.g. 5 at 30 gives 150.
        textResultGold.SetText((count * nSellPrice).ToString());
    }
    #endregion

    public void OnSell()
    {
        PageMsgBox msgScript = PageMgr.AddMsgBox();
        msgScript.SetTitle("UI0032");
        msgScript.SetText(STR.Get("UI1334", slot.GetItemName(), scrSellCount.GetScrollValue().ToString()));

        // The Yes button only gets the key string; the sell request itself is sent by FinishSell.
        msgScript.SetBtnYes("UI0004", "finish_sell");
        msgScript.SetBtnNo("UI0005", null);
    }
    
    public void FinishSell()
    {
        if ((bool)PageMsgBox.obj)
            PageMgr.RemoveTop(PageMsgBox.obj);

        // The count is read from the scroll bar at send time.
        JNetClient.Obj.ItemSell_REQ(sItemID, (byte)eType, scrSellCount.GetScrollValue());
    }
}
