/*
 * Runs the item-composition dialog, which turns pieces into whole items. Start hooks up the scroll
 * bar and calls Init, which reads Info.curSelViewComposeItemID, fills both slots and texts, and
 * caps the count; RefreshInfo reruns Init after a server update. Compose checks one composition's
 * pieces, gold and item cap, then ItemComposeRoutine sends one request per chosen count and waits
 * for sendNext before sending the next. When a guild tribute item is selected in
 * Info.curSelTributeItem, the amounts and the cap follow its need instead of the owned pieces, and
 * Hide clears that selection.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using FenviDex;
using JClass;

public class PageItemCompose : PageTiny
{
    public static PageItemCompose obj = null;

    private Text textPrevItemName = null;
    private Text textPrevItemAmount = null;
    private Text textAfterItemName = null;
    private Text textAfterItemAmount = null;
    private TextFit textCost = null;
    private DynamicSlot prevSlot = null;
    private DynamicSlot afterSlot = null;
    private int nReqAmount = 0;
    private int nCost = 0;

    private GaugeScrollBar scScrollBar = null;
    private Text textComposeCnt = null;

    /// <summary>
    /// Set to true from outside after each compose reply; ItemComposeRoutine polls it so requests
    /// go out one at a time.
    /// </summary>
    public bool sendNext = false;

    public PageItemCompose() { }
    void OnEnable() { obj = this; }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (obj == this) obj = null;
    }

    protected override void Awake()
    {
        base.Awake();

        Smart.BeginSearch(this);

        Smart.IN("Board");
            Smart.IN("ItemInfo");
            textPrevItemName    = Smart.CHILD<Text>("Name");
            textPrevItemAmount  = Smart.CHILD<Text>("Amount");
            prevSlot = Smart.CHILD<DynamicSlot>("DynamicSlot");
            Smart.OUT();

            Smart.IN("ComposeInfo");
            textAfterItemName   = Smart.CHILD<Text>("Name");
            textAfterItemAmount = Smart.CHILD<Text>("Amount");
            afterSlot = Smart.CHILD<DynamicSlot>("DynamicSlot");
            Smart.OUT();

            Smart.IN("ComposeCost");
            textCost            = Smart.CHILD<TextFit>("Cost");
            scScrollBar = Smart.CHILD<GaugeScrollBar>("Count/CountScrollbar");
            textComposeCnt = Smart.CHILD<Text>("ComposeCount");
            Smart.OUT();
        Smart.OUT();
    }

    public override void Hide(bool destroy)
    {
        base.Hide(destroy);
        // Resets the tribute selection on close so a later compose page falls back to owned piece
        // counts.
        if (Info.curSelTributeItem.m_sItemID != -1)
            Info.curSelTributeItem.Init();
    }

    protected override void Start()
    {
        base.Start();
        scScrollBar.callbackValueChange = OnScrValueChanged;
        Init();
    }

    private void Init()
    {
        JDict.JDictItemInfo curItemInfo = Info.Item.GetItem(Info.curSelViewComposeItemID);
        if (null == curItemInfo) { return; }

        nReqAmount = curItemInfo.m_nCompReqPieceCnt;
        nCost = curItemInfo.m_nCompReqGold;

        textPrevItemName.text = (STR.Get("UI0044") + STR.Get(curItemInfo.m_strName));
        // With a tribute item selected, the shown piece count is what the tribute needs (needed
        // items times pieces per item) rather than what the account owns.
        int nPrevAmount = Info.curSelTributeItem.m_sItemID != -1 ? Info.curSelTributeItem.m_nNeedItemCnt * nReqAmount : Info.jAccountInfo.GetAmount(EMoneyType.eItemPiece, curItemInfo.m_sItemID);
        textPrevItemAmount.text = STR.Get("UI0035", nPrevAmount.ToString());

        textAfterItemName.text = curItemInfo.m_strName;
        textAfterItemAmount.text = STR.Get("UI0035", Info.jAccountInfo.GetAmount(EMoneyType.eItem, curItemInfo.m_sItemID).ToString());
        if (PageGuildTribute.obj != null)
        {
            // Appends the tribute's needed count only when the tribute page is open and the
            // inventory page is not.
            if(PageInven.obj == null) textAfterItemAmount.text += " <color='#ffaa00'>(" + STR.Get("UI2042", Info.curSelTributeItem.m_nNeedItemCnt.ToString()) + ")</color>";
        }

        textCost.SetText(curItemInfo.m_nCompReqGold.ToString());

        prevSlot.showPiece = true;
        prevSlot.SetBtnEnable(false);
        prevSlot.SetItemID(curItemInfo.m_sItemID, curItemInfo.m_nCompReqPieceCnt);
        TooltipCreator.Add(prevSlot, false);

        afterSlot.SetBtnEnable(false);
        afterSlot.SetItemID(curItemInfo.m_sItemID, 1);
        TooltipCreator.Add(afterSlot, false);

        // Integer division gives whole compositions, e.g. 25 pieces at 10 per item yield 2; with a
        // tribute selected, items already owned are then subtracted, so needing 3 with 1 owned
        // leaves 2.
        int nMaxValue = Mathf.CeilToInt(nPrevAmount / nReqAmount);
        nMaxValue = Info.curSelTributeItem.m_sItemID != -1 ? nMaxValue - Info.jAccountInfo.GetAmount(EMoneyType.eItem, curItemInfo.m_sItemID) : nMaxValue;
        scScrollBar.SetScrollMaxValue(nMaxValue, 1);
    }

    public void Compose()
    {
        // These checks cover a single composition; the routine rechecks gold before each further
        // request.
        if( nReqAmount > Info.jAccountInfo.GetAmount(EMoneyType.eItemPiece, Info.curSelViewComposeItemID) )
        {
            PageMgr.AddSystemMessage("UI0045", string.Empty, string.Empty, string.Empty);
            return;
        }

        if( nCost > Info.jAccountInfo.m_nGold )
        {
            PageMgr.AddSystemMessage("UI0046", string.Empty, string.Empty, string.Empty);
            return;
        }

        if (Info.CheckMoneyMaxAmount(EMoneyType.eItem, Info.curSelViewComposeItemID, 1))
            return;

        StartCoroutine(ItemComposeRoutine());
    }

    private IEnumerator ItemComposeRoutine()
    {
        PageWaiting pagewaiting = (PageWaiting)PageMgr.Add("PopupWaiting");
        int count = scScrollBar.GetScrollValue();
        // Each pass restarts the waiting popup's timer, sends one request and blocks until
        // sendNext flips, then pauses for a fixed update and half a second; it stops early when
        // gold falls below one composition's cost.
        for (int i = 0; i < count; i++)
        {
            if (nCost > Info.jAccountInfo.m_nGold) { break; }

            pagewaiting.ResetTimeToStart();
            sendNext = false;
            JNetClient.Obj.ItemCompose_REQ(Info.curSelViewComposeItemID);

            while (!sendNext)
                yield return null;

            yield return new WaitForFixedUpdate();
            yield return new WaitForSeconds(0.5f);
        }

        yield return new WaitForSeconds(0.25f);
        if (PageWaiting.obj != null)
            PageMgr.RemoveTop(PageWaiting.obj);

        // Closes this page once the selected tribute item's requirement is met.
        if (Info.curSelTributeItem.m_sItemID != -1 && Info.CheckEnoughTribueteItem(Info.curSelTributeItem, false))
            PageMgr.RemoveTop(this);
    }

    public void RefreshInfo(JClass.JItemPieceInfo jInfo)
    {
        Init();
        // Only updates the inventory list when that page exists.
        if( (bool)PageInven.obj )
        {
            PageInven.obj.RefreshItemList((byte)(int)EMoneyType.eItemPiece, jInfo.m_sItemPieceID, jInfo.m_nItemPieceCnt);
        }
    }

    public void ShowEffect()
    {
        afterSlot.AddEffect("RewardIcon", "Reward", 1f);
    }

    public void OnScrValueChanged(float val)
    {
        int count = scScrollBar.GetScrollValue();
        textComposeCnt.text = STR.Get("UI0487", count.ToString());
        // Cost text shows count times the per-item gold cost, e.g. 4 × 200 = 800.
        textCost.SetText((count * nCost).ToString());
    }
}
