/*
 * Drives a popup for buying gold with cubic. A scroll bar picks how many purchases to make, and
 * the page redraws the projected gold and cubic cost from account, VIP and guild data. Buying runs
 * a coroutine that sends one purchase request at a time. It waits for RefreshList to add a result
 * row and set send_next before sending the next one. Once the chosen count is reached, the limits
 * are re-read and the display is refreshed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UtilSys;

public class PageBuyGold : PageTiny {
    /// <summary>
    /// Points at the most recently enabled instance and is cleared on destroy only if it still
    /// refers to this one.
    /// </summary>
    public static PageBuyGold obj;

    private Text textCnt;
    private Text textDailyCnt;
    private TextFit textResultGold;
    private TextFit textReqCubic;

    private GameObject objNoDesc;
    private ScrollRect scrollRect;
    private RectTransform rtScrollRect;

    private GaugeScrollBar scrBuyCount;

    /// <summary>
    /// Stays -1 until the scroll bar first reports a value through OnScrValueChange.
    /// </summary>
    private int nScrollBuyCnt = -1;
    private int nScrollMaxCnt = -1;
    private byte byCurBuyCnt = 0;
    private byte byMaxCnt = 0;

    private int need_cubic = 0;

    public bool send_next = false;
    private float SEND_NEXT_GAP = 0.5f;
    /// <summary>
    /// Counts completed purchases in the current batch and also serves as the index of the next
    /// result row.
    /// </summary>
    private int buy_counting = 0;

    //-----------------------------------------------------
    public PageBuyGold() {
    }

    //-----------------------------------------------------
    void OnEnable() {
        obj = this;
    }

    //-----------------------------------------------------
    protected override void OnDestroy() {
        base.OnDestroy();

        if (obj == this)
            obj = null;
    }

    //-----------------------------------------------------
    protected override void Awake() {
        base.Awake();

        Smart.BeginSearch(this);
        Smart.IN("Board");
        Smart.IN("GoldInfo");
        textCnt = Smart.CHILD<Text>("BuyCount");
        textDailyCnt = Smart.CHILD<Text>("DailyBuyCount");
        textResultGold = Smart.CHILD<TextFit>("ResultGoldInfo/TotalPrice");
        textReqCubic = Smart.CHILD<TextFit>("RequestCubicInfo/TotalPrice");
        scrBuyCount = Smart.CHILD<GaugeScrollBar>("BuyInfo/Scrollbar");
        Smart.OUT();
        objNoDesc = Smart.CHILD("List/ScrollGroup/NoResult").gameObject;
        scrollRect = Smart.CHILD<ScrollRect>("List/ScrollGroup");
        rtScrollRect = Smart.CHILD<RectTransform>("List/ScrollGroup/ScrollRect");
        Smart.OUT();

        // Every scroll bar change re-reads the chosen count and redraws the cost texts.
        scrBuyCount.callbackValueChange = OnScrValueChange;
    }

    //-----------------------------------------------------
    protected override void Start() {
        base.Start();

        _init();
    }

    //-----------------------------------------------------
    void _init() {
        buy_counting = 0;
        byCurBuyCnt = Info.jAccountInfo.m_byBuyGoldCnt;
        byMaxCnt = Info.GetVIPCount(JDict.ERefreshBuyType.eBuyGoldCnt);
        // Caps the selectable count at the remaining daily purchases, never above 20; with a VIP
        // limit of 10 and 3 already bought, the limit is 7.
        nScrollMaxCnt = Mathf.Min(20, byMaxCnt - byCurBuyCnt);
        scrBuyCount.SetScrollMaxValue(nScrollMaxCnt, 1); 
    }

    //-----------------------------------------------------
    void OnScrValueChange(float val) {
        nScrollBuyCnt = scrBuyCount.GetScrollValue();
        _refresh_ui();
    }

    //-----------------------------------------------------
    void _refresh_ui() {
        textCnt.text = STR.Get("UI1333", nScrollBuyCnt.ToString());

        // Daily count the player would reach; with 3 bought and 2 chosen, this is 5.
        byte byRequestBuyCnt = (byte)(byCurBuyCnt + nScrollBuyCnt);
        textDailyCnt.text = STR.Get("UI1031", byRequestBuyCnt.ToString(), byMaxCnt.ToString());

        byte nTimes = (byte)(byRequestBuyCnt - 1);

        int nSumGold = 0;

        int nBefReqGold = Info.Statics.m_nBuyGold + Info.Account.GetBonusGoldBuy((byte)Info.accountLv);

        // Each purchase costs more than the last, with a multiplier of 1 + 0.1 per purchase index,
        // capped at index 15 (2.5x). With a base of 1000, 0 already bought and 2 chosen, the costs
        // are 1000 and 1100, giving 2100.
        for (int i = byCurBuyCnt; i < byRequestBuyCnt; i++) {
            float fProb = 1f + 0.1f * Mathf.Min(i, 15);
            int nReqGold = Mathf.FloorToInt(nBefReqGold * fProb);
            nSumGold += nReqGold;
        }

        string strGold = nSumGold.ToString();

        int gldBenefit = 0;
        if (Info.jAccountInfo.m_nGuildRank > 0) {
            var benefits = Info.Reward.GetGuildRankBenefits(Info.jAccountInfo.m_nGuildRank);
            int nIndex = 2; // gold
            if (benefits.Count > nIndex) {
                // The guild benefit is a flat amount per purchase, multiplied by the chosen count
                // and shown on a smaller second line.
                gldBenefit = benefits[nIndex] * nScrollBuyCnt;
                strGold += "\n<size=24>(+" + gldBenefit.ToString() + ")</size>";

                Text textC = textResultGold.GetComponent<Text>();
                if (textC)
                    textC.fontSize = 30;
            }
        }

        textResultGold.SetText(strGold);
        // When nothing is requested, the VIP price lookup is skipped and the cost is zero.
        if (byRequestBuyCnt == 0)
            need_cubic = 0;
        else
            need_cubic = Info.VIP.GetVIPRefreshTotalPrice((byte)JDict.ERefreshBuyType.eBuyGoldCnt, byCurBuyCnt, (byte)(nTimes));

        textReqCubic.SetText(need_cubic.ToString());
    }

    //-----------------------------------------------------
    public void BuyGold() {
        if (!Info.CheckCountVIPRefresh(JDict.ERefreshBuyType.eBuyGoldCnt, -1)) {
            PageMgr.AddRoadToVIP("UI1093", -1);
            return;
        }

        // Relies on need_cubic from the last _refresh_ui call, so the cost check matches what is
        // displayed.
        if (Info.jAccountInfo.m_nCubic < need_cubic) {
            PageMgr.AddNotEnoughCubic();
            return;
        }

        if (objNoDesc.activeSelf)
            objNoDesc.SetActive(false);

        // Clears the previous batch's result rows, so row indices line up with buy_counting, which
        // _init resets to zero.
        for (int i = 0; i < rtScrollRect.childCount; ++i)
            Destroy(rtScrollRect.GetChild(i).gameObject);

        StartCoroutine(_buy_gold());
    }

    //-----------------------------------------------------
    public void RefreshList(int nDiffCubic, int nGetGold, int rate) {
        int nChild = buy_counting;
        buy_counting++;

        float topGap = 8f;
        float btmGap = -5f;
        float height = 0f;

        // Rows already present are repositioned in place; exactly one new row is created at index
        // nChild, then the loop stops.
        for (int i = 0; i < nScrollMaxCnt; ++i) {
            bool bAdd = false;
            RectTransform rt = null;
            if (i < nChild)
                rt = rtScrollRect.GetChild(i).GetComponent<RectTransform>();
            else {
                bAdd = true;
                GameObject obj = GameObject.Instantiate(UIContainer.single.Get("BuyGoldResultElt"));
                obj.name = "Elt" + i.ToString("000");
                rt = (RectTransform)obj.transform;
                rt.SetParent(rtScrollRect);

                JUtil.InitTransform(rt);

                Text t = rt.FindChild("Count").GetComponent<Text>();
                // buy_counting has already been incremented, so the first row shows 1.
                if (t != null)
                    t.text = STR.Get("UI0723", buy_counting.ToString());

                t = rt.FindChild("JackPot").GetComponent<Text>();
                if (t != null)
                    t.text = rate > 1 ? "x" + rate.ToString() : string.Empty;

                TextFit tf = rt.FindChild("ResultCubic").GetComponent<TextFit>();
                if (tf != null)
                    tf.SetText((-nDiffCubic).ToString());

                tf = rt.FindChild("ResultGold").GetComponent<TextFit>();
                if (tf != null)
                    tf.SetText(nGetGold.ToString());
            }

            // Rows are spaced by height minus 5 below an 8-unit top gap. With 60-high rows, row 2
            // is centered at -8 - 110 - 30 = -148, and the content height becomes 194.
            float nY = -topGap - i * (rt.rect.height + btmGap) - rt.rect.height / 2f;
            rt.anchorMin = new Vector2(0.5f, 1f);
            rt.anchorMax = new Vector2(0.5f, 1f);
            rt.anchoredPosition = new Vector2(0f, nY);
            height = rt.anchoredPosition.y - topGap - rt.rect.height / 2 - topGap;

            if (bAdd)
                break;
        }

        rtScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -height);
        // Scrolls to the bottom so the newest row is visible.
        scrollRect.verticalNormalizedPosition = 0f;

        // Releases the coroutine's wait, allowing the next request to be sent.
        send_next = true;
    }

    //-----------------------------------------------------
    IEnumerator _buy_gold() {
        PageWaiting pageWating = (PageWaiting)PageMgr.Add("PopupWaiting");

        while (true) {
            // Restarts the waiting popup's timer for each request, so a long batch keeps showing
            // it.
            pageWating.ResetTimeToStart();
            send_next = false;
            FenviDex.JNetClient.Obj.GoldBuy_REQ();

            while (send_next == false)
                yield return null;

            // Stops once the number of completed purchases reaches the chosen count.
            if (buy_counting >= nScrollBuyCnt)
                break;

            yield return new WaitForSeconds(SEND_NEXT_GAP);
        }

        // Re-reads the bought count and limits, then redraws the costs for the next purchase.
        _init();
        _refresh_ui();

        if (pageWating != null)
            PageMgr.RemoveTop(pageWating);

        // Refreshes the upgrade page only if one is open.
        if (PageItemUpgrade.obj)
            PageItemUpgrade.obj.RefreshUnitInfo(Info.curSelViewUnitUID);

        Info.CheckRefreshQuestList();
    }
}
