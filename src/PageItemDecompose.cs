/*
 * Runs the decomposition dialog. SetItemID shows the chosen item, item piece, unit piece, spirit
 * stone or consume item with its owned count, and _set_gain_item looks up the decompose entry and
 * random box to lay out up to four possible reward slots. Moving the scroll bar scales each
 * reward's min~max range by the count and stores the max in listCheckResult for the cap check in
 * OnDecompose. After confirmation FinishDecompose sends the request; SetResult then rebuilds the
 * panel and starts _show_result, which reveals normal and jackpot rewards in pages of up to eight
 * while isShow keeps the Decompose button disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using JClass;
using FenviDex;
using System.Collections.Generic;

public class PageItemDecompose : PageTiny
{
    /// <summary>
    /// The results page is two rows of four, so one page shows at most eight rewards.
    /// </summary>
    private const int MAX_RESULT_ROW = 2;
    private const int MAX_RESULT_COLUMN = 4;
    private const int MAX_RESULT_SHOW = MAX_RESULT_ROW * MAX_RESULT_COLUMN;

    public static PageItemDecompose obj = null;
    private short sItemID = -1;

    public Text textName = null;
    public Text textAmount = null;
    private DynamicSlot slot = null;
    public Text textDecomposeCnt = null;
    public Button btnDecompose = null;
    private bool isShow = false;

    public GaugeScrollBar scrCnt = null;

    public GameObject objNoResult;
    public RectTransform rtGainList;
    public RectTransform rtResultList;

    /// <summary>
    /// listCheckResult and listResultSlot are filled together and share indices; listResult may
    /// hold more entries than the four slots shown.
    /// </summary>
    List<JClass.JRewardInfo> listCheckResult = new List<JRewardInfo>();
    List<DynamicSlot> listResultSlot = new List<DynamicSlot>();
    List<JDict.JDictRandomBoxRewardInfo> listResult = new List<JDict.JDictRandomBoxRewardInfo>();

    private int nMaxAmount = 0;
    private EMoneyType eType;

    /// <summary>
    /// Index of the first jackpot reward in the current page; _show_result lowers it by each page's
    /// size.
    /// </summary>
    private int nJackpotShowIdx = 0;

    public PageItemDecompose() { }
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
        slot = Smart.CHILD<DynamicSlot>("Left/ItemInfo/DynamicSlot");
        
        Smart.OUT();

        scrCnt.callbackValueChange = OnScrValueChange;
    }

    #region Param Change
    public void OnScrValueChange(float val)
    {
        int count = scrCnt.GetScrollValue();
        textDecomposeCnt.text = STR.Get("UI2135", count.ToString(), nMaxAmount.ToString());

        // The loop stops at the shorter list because at most four slots are created. Example: min
        // 2 and max 5 at count 3 show 6~15, and 15 goes into listCheckResult.
        for (int i = 0; i < listResult.Count && i < listResultSlot.Count; i++ )
        {
            int min = listResult[i].m_nMinCnt * count;
            int max = listResult[i].m_nMaxCnt * count;
            if (min == max)
                listResultSlot[i].SetAmountText(min.ToString());
            else
                listResultSlot[i].SetAmountText(min.ToString() + "~" + max.ToString());

            // Stores the largest possible yield so the cap check considers the worst case.
            listCheckResult[i].m_nRewardValue = max;
        }
    }
    #endregion

    public void SetItemID(byte byType, short _sItemID)
    { 
        eType = (JClass.EMoneyType)byType;
        sItemID = _sItemID;
        switch (eType)
        {
            case EMoneyType.eItem:      
            case EMoneyType.eItemPiece: 
                slot.showPiece = eType == EMoneyType.eItemPiece;
                slot.SetItemID(sItemID, 0);
                break;
            case EMoneyType.eUnitPiece:
                slot.showPiece = true;
                slot.SetUnitID(sItemID, 0, 0);
                break;
            case EMoneyType.eSpiritStone:
                slot.SetSpiritID(sItemID);
                break;
            case EMoneyType.eConsumeItem:
                slot.SetConsumeItemID(sItemID, 0);
                break;
        }
        slot.SetBtnEnable(false);
        TooltipCreator.Add(slot, false);

        // The scroll bar's maximum is the owned amount, so the count cannot exceed what the
        // account has.
        nMaxAmount = Info.jAccountInfo.GetAmount(eType, sItemID);
        scrCnt.SetScrollMaxValue(nMaxAmount, 1);

        textName.text = slot.GetItemName();
        textAmount.text = STR.Get("UI0035", nMaxAmount.ToString());

        _set_gain_item();
    }

    private void _set_gain_item()
    {
        // Grade selects the decompose entry; it stays 0 when the dictionary lookup returns null.
        byte byGrade = 0;
        switch (eType)
        {
            case EMoneyType.eUnitPiece:
                {
                    JDict.DictUnitInfo jInfo = Info.Unit.GetUnit(sItemID);
                    if (null != jInfo)
                        byGrade = 0;   
                }
                break;
            case EMoneyType.eSpiritStone:
                {
                    JDict.DictSpiritInfo jInfo = Info.Spirit.GetSpirit(sItemID);
                    if (null != jInfo)
                        byGrade = jInfo.m_byClass;
                }
                break;
            default:
                {
                    JDict.JDictItemInfo jInfo = Info.Item.GetItem(sItemID);
                    if (null != jInfo)
                        byGrade = jInfo.m_byGrade;
                }
                break;
        }

        JDict.JDictDecomposeInfo tDecomposeInfo = new JDict.JDictDecomposeInfo();
        // If either lookup fails the method returns before clearing the lists, leaving the
        // previous reward data in place.
        if (!Info.Making.GetRandomBoxID((byte)eType, sItemID, byGrade, ref tDecomposeInfo))
            return;

        JDict.JDictRandomBoxInfo tRandomBoxInfo = new JDict.JDictRandomBoxInfo();
        if (!Info.RandomBox.GetRandomBoxInfo(tDecomposeInfo.m_sRandomBoxID, ref tRandomBoxInfo))
            return;

        listCheckResult.Clear();
        listResultSlot.Clear();
        listResult.Clear();

        listResult.AddRange(tRandomBoxInfo.m_listRandomBoxRewardInfo.ToArray());

        // Centres the row on zero: with three rewards the factor starts at -1, so slots sit at
        // -110, 0 and 110.
        float fStartRate = (listResult.Count - 1) * -0.5f;
        for (int i = 0; i < listResult.Count; i++)
        {
            if (i >= MAX_RESULT_COLUMN) break;

            GameObject objSlot = Instantiate(UIContainer.single.Get("DynamicSlot")) as GameObject;
            objSlot.name = "Result_" + i.ToString();
            float size = 110f;
            RectTransform rtSlot = (RectTransform)objSlot.transform;
            rtSlot.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size);
            rtSlot.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size);
            rtSlot.SetParent(rtGainList);
            UtilSys.JUtil.InitTransform(rtSlot);

            rtSlot.anchoredPosition = new Vector2( (fStartRate + i) * rtSlot.rect.width, 0f);

            // Each check entry starts at its max for a single decomposition, matching the amount
            // text shown at count 1.
            JRewardInfo tRewardInfo = new JRewardInfo(listResult[i].m_byRewardType, listResult[i].m_sRewardID, listResult[i].m_nMaxCnt);
            listCheckResult.Add(tRewardInfo);

            DynamicSlot slot = rtSlot.GetComponent<DynamicSlot>();
            slot.SetRewardInfo(tRewardInfo, true, true);
            slot.SetBtnEnable(false);
            if (listResult[i].m_nMinCnt == listResult[i].m_nMaxCnt)
                slot.SetAmountText(listResult[i].m_nMinCnt.ToString());
            else
                slot.SetAmountText(listResult[i].m_nMinCnt.ToString() + "~" + listResult[i].m_nMaxCnt.ToString());

            listResultSlot.Add(slot);
        }
    }

    public void SetResult(JClass.JDropInfo jDrop, JClass.JDropInfo jDropJackpot, bool isAllDecompose)
    {
        // Rerunning SetItemID refreshes the owned count and the gain list after the server's
        // change.
        SetItemID((byte)eType, sItemID);

        List<JClass.JRewardInfo> listResult = new List<JClass.JRewardInfo>();
        foreach (JClass.JConsumeItemInfo jCash in jDrop.m_listConsumeItemInfo)
        {
            JClass.JRewardInfo jItemReward = new JClass.JRewardInfo((byte)EMoneyType.eConsumeItem, jCash.m_sConsumeItemID, jCash.m_nConsumeItemCnt);
            listResult.Add(jItemReward);
        }
        // Normal drops come first, so every index from this point on is a jackpot reward.
        nJackpotShowIdx = listResult.Count;

        foreach (JClass.JConsumeItemInfo jCash in jDropJackpot.m_listConsumeItemInfo)
        {
            JClass.JRewardInfo jItemReward = new JClass.JRewardInfo((byte)EMoneyType.eConsumeItem, jCash.m_sConsumeItemID, jCash.m_nConsumeItemCnt);
            listResult.Add(jItemReward);
        }

        // A result that arrives while a reveal is still running is not shown.
        if (false == isShow)
        {
            StartCoroutine(_show_result(listResult, isAllDecompose));
        }
    }
    
    private IEnumerator _show_result(List<JClass.JRewardInfo> listResult, bool isAllDecompose)
    {
        isShow = true;
        objNoResult.SetActive(false);

        Info.SetButtonEnable(btnDecompose, false, false);

        // Each page clears earlier result slots except the NoResult object, takes up to eight
        // rewards off the front and waits for them to appear. Example: ten normal and three
        // jackpot rewards give a first page of eight with none marked; the index then drops to 2,
        // and the second page marks its items 2 to 4.
        while (listResult.Count > 0)
        {
            for (int i = 0; i < rtResultList.childCount; ++i)
            {
                Transform child = rtResultList.GetChild(i);
                if (child == null) continue;
                if (child.name == "NoResult") continue;
                Destroy(child.gameObject);
            }

            int rangeMax = Mathf.Min(MAX_RESULT_SHOW, listResult.Count);
            List<JRewardInfo> listResultTask = listResult.GetRange(0, rangeMax);
            listResult.RemoveRange(0, rangeMax);

            yield return StartCoroutine(_show_result_task(listResultTask));
            nJackpotShowIdx -= rangeMax;
        }

        // When isAllDecompose is set, the button stays disabled after the reveal.
        if (isAllDecompose == false)
        {
            Info.SetButtonEnable(btnDecompose, true, false);
        }

        isShow = false; 
    }

    private IEnumerator _show_result_task(List<JClass.JRewardInfo> listResultTask)
    {
        int botNum = 0;
        int topNum = Mathf.Min(MAX_RESULT_SHOW, listResultTask.Count);
        listResultTask = listResultTask.GetRange(0, topNum);
        // More than four rewards split into two rows, with the top row taking the odd extra: seven
        // gives four on top and three below.
        if (topNum > MAX_RESULT_COLUMN)
        {
            topNum = listResultTask.Count / 2 + listResultTask.Count % 2;
            botNum = listResultTask.Count / 2;
        }
        float fStartRate = (topNum - 1) * -0.5f;
        float fStartRateBot = (botNum - 1) * -0.5f;

        for (int i = 0; i < listResultTask.Count; i++)
        {
            if (i >= MAX_RESULT_SHOW) break;

            GameObject objSlot = Instantiate(UIContainer.single.Get("DynamicSlot")) as GameObject;
            objSlot.name = "Result_" + i.ToString();
            float size = 120f;
            RectTransform rtSlot = (RectTransform)objSlot.transform;
            rtSlot.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size);
            rtSlot.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size);
            float width = rtSlot.rect.width + 10;
            // Columns step by the 120 slot width plus 10. With eight rewards, i 0 to 3 sit on the
            // top row at y 65 with x from -195 to 195, and i 4 to 7 wrap to the same columns at y
            // -65.
            float posX = botNum > 0 ? (topNum > i ? (fStartRate + (i % topNum)) * width : (fStartRateBot + (i % botNum)) * width) : (fStartRate + i) * width;
            float posY = botNum > 0 ? (topNum > i ? 65f : -65f) : 0f;
            rtSlot.SetParent(rtResultList);
            UtilSys.JUtil.InitTransform(rtSlot);
            rtSlot.anchoredPosition = new Vector2(posX, posY);

            DynamicSlot slot = rtSlot.GetComponent<DynamicSlot>();
            slot.SetRewardInfo(listResultTask[i], true, true);
            slot.slotType = DynamicSlot.ESlotType.RewardShow;
            slot.SetBtnEnable(false);
            // Scales the slot contents to the 120 size relative to 150.
            slot.resizeRate = size / 150f;
            slot.ResizeElt();
            slot.ShowJackpot(i >= nJackpotShowIdx);

            slot.AddEffect("RewardIcon", "Reward", 1f);
            // Waits a tenth of a second between slots so rewards appear one by one.
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void OnDecompose()
    {
        // Ignored while results are being revealed.
        if (isShow)
            return;

        // Stops when CheckMoneyMaxAmount reports true for the max yields gathered in
        // listCheckResult.
        if (Info.CheckMoneyMaxAmount(listCheckResult, true))
            return;

        PageMsgBox msgScript = PageMgr.AddMsgBox();
        msgScript.SetTitle("UI2136");
        msgScript.SetText(STR.Get("UI2137", slot.GetItemName(), scrCnt.GetScrollValue().ToString()));

        msgScript.SetBtnYes("UI0004", "finish_decompose");
        msgScript.SetBtnNo("UI0005", null);
    }

    public void FinishDecompose()
    {
        if ((bool)PageMsgBox.obj)
            PageMgr.RemoveTop(PageMsgBox.obj);

        // The request carries the type, the ID and the scroll bar's current count.
        JClass.JRewardInfo jDecompose = new JRewardInfo(eType, sItemID, scrCnt.GetScrollValue());
        JNetClient.Obj.Decompose_REQ(jDecompose);
    }
}
