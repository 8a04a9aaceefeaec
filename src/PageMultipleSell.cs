/*
 * Shows the items returned by Info.GetSellItems as up to 12 slots in one or two rows with their
 * total price, and sells them on request. SellAllItem fetches the sell list again and sends one
 * ItemSell_REQ per entry, waiting after each for sendNext to become true and then for a short gap.
 * This class only sets sendNext to false and only reads gainGold after zeroing it, so the loop
 * moves on only when other code sets the flag, and the final message shows whatever other code has
 * added to gainGold. When all requests are done it closes the waiting popup and this page.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using JClass;
using UtilSys;

public class PageMultipleSell : PageTiny
{
    const float SEND_NEXT_GAP = 0.2f; // 순차적으로 판매 신청을 보낼 간격

    public static PageMultipleSell obj;       //싱글톤 방식으로 선언

    RectTransform m_rtBoard;
    RectTransform m_rtItemList;

    TextFit m_textPrice;

    public int gainGold;      // 판매로 얻은 골드
    public bool sendNext;     // 다음 판매 신청을 보낼 수 있는지 (response받았는지 확인)

    /// <summary>
    /// Two rows of six at most.
    /// </summary>
    static int MAX_REWARD_COUNT = 12;

    void OnEnable()
    {
        obj = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (obj == this) //obj가 본인일때만
            obj = null; //제거
    }

    protected override void Awake()
    {
        base.Awake();

        Smart.BeginSearch(this);
        m_rtBoard = Smart.CHILD<RectTransform>("Board");
        m_rtItemList = Smart.CHILD<RectTransform>("Board/ItemList");
        m_textPrice = Smart.CHILD<TextFit>("Board/ItemList/ResultGoldInfo/TotalPrice");

        // The slot grid is built in Awake, so it is ready before the page is first shown.
        SetSellList();
    }

    void SetSellList()
    {
        List<JRewardInfo> listSellItem = new List<JRewardInfo>();  //보여줘야 하는 리스트
        // The price is the value GetSellItems returns for its whole list, while only the first 12
        // entries get slots.
        int price = Info.GetSellItems(ref listSellItem);   //판매되는 아이템들의 목록 작성(보여줘야 하는 리스트)

        int botNum = 0;
        int topNum = Mathf.Min(MAX_REWARD_COUNT, listSellItem.Count);
        listSellItem = listSellItem.GetRange(0, topNum);

        // More than five items split into two rows with the odd one on top; 9 items give 5 on top
        // and 4 below, board width 90 + 5 * 158 = 880.
        if (topNum > 5)
        {   //창크기 조정
            topNum = listSellItem.Count / 2 + (listSellItem.Count % 2);
            botNum = listSellItem.Count / 2;

            // The current board height is read here and grown by one row of 162.
            m_rtBoard.sizeDelta = new Vector2(90 + (topNum * 158), m_rtBoard.rect.height + (158 + 4));
        }
        else  //그렇지 않으면 원래 사이즈
        {
            m_rtBoard.sizeDelta = new Vector2(90 + Mathf.Max(3, topNum) * 158, m_rtBoard.rect.height);
        }

        // Centres each row as in the reward page: the first slot of a row of 5 sits at -2 slot
        // widths.
        float fStartRate = (topNum - 1) * -0.5f;
        float fStartRateBot = (botNum - 1) * -0.5f;

        for (int i = 0; i < listSellItem.Count; ++i)
        {
            if (i >= MAX_REWARD_COUNT)
                break;

            GameObject objSlot = Instantiate(UIContainer.single.Get("DynamicSlot"));
            objSlot.name = "Reward_" + i;
            RectTransform rtSlot = objSlot.transform as RectTransform;
            float width = rtSlot.rect.width + 8; //각 블럭 사이즈 고려
            float posX = (botNum > 0) ? ((i >= topNum) ? (fStartRateBot + (i % botNum)) * width : (fStartRate + (i % topNum)) * width) : (fStartRate + i) * width;
            float posY = (botNum > 0) ? ((i >= topNum) ? -83 : 83) : 0;

            posY += 36; // 모두 판매하시겠습니까? 가 아래에 붙어있음

            rtSlot.SetParent(m_rtItemList);
            rtSlot.InitTransform();
            rtSlot.anchoredPosition = new Vector2(posX, posY);
            rtSlot.localScale = Vector3.one;

            DynamicSlot slot = rtSlot.GetComponent<DynamicSlot>();
            slot.SetRewardInfo(listSellItem[i], true, true);
            slot.slotType = DynamicSlot.ESlotType.RewardShow;
            slot.SetBtnEnable(false);
        }

        m_textPrice.SetText(price.ToString());
    }

    public void OnSellAllItem()
    {
        StartCoroutine(SellAllItem());
    }

    IEnumerator SellAllItem()
    {
        // 기다림 팝업
        Page pageWating = PageMgr.Add("PopupWaiting");

        // 처음에 0으로 세팅
        gainGold = 0;

        // 팔 아이템 리스트
        List<JRewardInfo> listSellItem = new List<JRewardInfo>();
        // Re-reads the sell list, so every entry returned is sold, not only the 12 shown.
        Info.GetSellItems(ref listSellItem);

        for (int i = 0; i < listSellItem.Count; ++i)
        {
            // Cleared before each request; the loop waits until other code sets it back to true.
            sendNext = false;
            FenviDex.JNetClient.Obj.ItemSell_REQ(listSellItem[i].m_sRewardID, listSellItem[i].m_byRewardType, listSellItem[i].m_nRewardValue);
            while (sendNext == false)
                yield return null;

            // Keeps a fixed gap between one response and the next request.
            yield return new WaitForSeconds(SEND_NEXT_GAP);
        }

        if (pageWating != null)
            PageMgr.RemoveTop(pageWating);

        // 닫기~
        PageMgr.RemoveTop(this);
        PageMgr.AddSystemMessage("UI0503", gainGold.ToString()); // D ??골드를 획득 했습니다..
    }
}
