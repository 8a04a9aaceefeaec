/*
 * Drives an inventory page with two modes, a bag view and a crafting view, swapped behind a
 * curtain fade. Awake binds child widgets, then Init builds a sorted cache of owned entries in
 * listSetSlot from account data, and _init_making prepares the crafting panel. The bag view
 * filters that cache by tab into a four-column slot grid, and the first slot fills the detail
 * panel that the sell, buy, use and decompose actions read. The crafting view lists recipes of one
 * category and scales material demand by the chosen count. It reads owned amounts from the same
 * cache, checks shortages and times limits, and confirms through a message box before sending a
 * crafting request.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

using UtilSys;
using JDefine;
using JClass;
using FenviDex;

/// <summary>
/// Page object holding both modes. Crafting fields at the top and bag fields in the lower region
/// share listSetSlot as the source of owned counts.
/// </summary>
public class PageInven : PageTiny
{
    /// <summary>
    /// Set in OnEnable and cleared in OnDestroy only by the instance that still owns it, so other
    /// pages reach the live inventory page through it.
    /// </summary>
    static public PageInven obj = null;

    public enum EInvenType
    {
        eBag,
        eMaking
    }
    /// <summary>
    /// Index into objLeftInfo and objRightInfo in _refresh_obj, so eBag and eMaking must keep the
    /// values 0 and 1 in the order of those arrays.
    /// </summary>
    private EInvenType m_eCurType = EInvenType.eBag;

    /// <summary>
    /// Consume item id of the optional extra material. Its dictionary m_nValue is added per item to
    /// the percent-scale success chance, and the id is sent with every crafting request.
    /// </summary>
    private const short ADD_MAKING_MATERIAL_ITEM_ID = 47;
    public UIColorAnim m_animCurtain_L;
    public UIColorAnim m_animCurtain_R;
    public GameObject[] objLeftInfo;
    public GameObject[] objRightInfo;
    public GameObject objDetailTabGroup;
    public GameObject objEmptyInven;

    public Text textMakingItemName;
    public Text textMakingItemAmount;
    public Text textMakingAddMatItemAmount;
    public Text textMakingAddMatItemCounting;
    public Text textMakingProb;
    public Text textMakingItemLimitDesc;
    public Text textMakingItemLimitCnt;
    public InputField inputFieldMaking;
    public RectTransform trScrollRectMaking;
    public RectTransform trScrollRectMakingMat;
    public Toggle toggleTabConsumeMaking;

    private DynamicSlot slotMakingItem = null;
    private DynamicSlot slotMakingAddMatItem = null;
    /// <summary>
    /// True when any material row in the last rebuilt list has fewer owned than demanded.
    /// MakingItem refuses to craft while it is set.
    /// </summary>
    private bool bOverMakingMatCnt = false;

    /// <summary>
    /// Number of crafts requested. It is kept at 1 or more and reset to 1 whenever a recipe is
    /// selected.
    /// </summary>
    private int makingItemCounting = 1;
    /// <summary>
    /// Extra materials committed to the current recipe. It is clamped to the owned amount in
    /// jMakingAddMaterialItem and passed to Making_REQ.
    /// </summary>
    private int addMakingAddMatItemCounting = 0;

    private float addMakingAddMatItemProb = 0.0f;
    /// <summary>
    /// Success chance in percent including the extra-material bonus. AddMakingMatItemCounting
    /// refuses further additions once it reaches 100.
    /// </summary>
    private float makingItemTotalProb = 0.0f;

    private JDict.JDictMakingInfo curMakingDict = null;
    private JRewardInfo jMakingAddMaterialItem = null;
    private JDict.MakingCategory m_eCurDetailMakingType = JDict.MakingCategory.eNone;
    /// <summary>
    /// Owned amount for each demand row, as type, id and owned count, filled by
    /// _refresh_making_material_item_list. The craft-all path divides these by per-craft demand.
    /// </summary>
    private List<JRewardInfo> listHaveMakingMatItemAmont = new List<JRewardInfo>();
    /// <summary>
    /// Recipe rows currently shown. RefreshMakingItemInfo walks them to move the selection mark.
    /// </summary>
    private List<MakingItemElt> listMakingItemElt = new List<MakingItemElt>();

    /// <summary>
    /// Called once from Awake after slotMakingItem and slotMakingAddMatItem are bound, because it
    /// uses both.
    /// </summary>
    void _init_making()
    {
        // 추가 제작재료 아이템 확률 설정.
        JDict.JDictConsumeItemInfo dictConsumeItem = null;
        // If the dictionary has no entry for the extra material, addMakingAddMatItemProb stays 0
        // and adding extra materials raises nothing.
        if (Info.ConsumeItem.GetValueByConsumeItemID(PageInven.ADD_MAKING_MATERIAL_ITEM_ID, ref dictConsumeItem))
        {
            addMakingAddMatItemProb = dictConsumeItem.m_nValue;
        }

        // Count typed in the field is applied only when editing ends, not on every keystroke.
        inputFieldMaking.onEndEdit.AddListener((string Text) => {
            InputMakingItemCounting(Text);
        });

        slotMakingItem.SetBtnEnable(false);
        slotMakingAddMatItem.SetBtnEnable(false);
        // Loading the owned extra-material count here ensures jMakingAddMaterialItem exists before
        // AddMakingMatItemCounting reads its value as the clamp ceiling.
        RefreshMakingAddMatItemAmount();
    }

    /// <summary>
    /// Instantiates one row per recipe of the current category, stacked from the top, then sizes
    /// the scroll content to fit. The first matching recipe becomes the selection, and if none
    /// match the defaults set by ChangeDetailMakingType stay on screen.
    /// </summary>
    private void _refresh_making_list()
    {
        int count = 0;
        float posY = 0f;
        foreach (JDict.JDictMakingInfo dict in Info.Making.m_dictMakingInfo.Values)
        {
            // 동일한 카테고리만 보여준다.
            if ((byte)m_eCurDetailMakingType != dict.m_byCategory)
                continue;

            // Rows are cloned from the "MakingItemElt" template held by UIContainer.
            GameObject eltContainer = GameObject.Instantiate<GameObject>(UIContainer.single.Get("MakingItemElt"));
            eltContainer.name = "Elt" + count;

            var eltRectTr = (RectTransform)eltContainer.transform;
            eltRectTr.SetParent(trScrollRectMaking);
            JUtil.InitTransform(eltRectTr);
            eltRectTr.anchorMin = new Vector2(0.5f, 1f);
            eltRectTr.anchorMax = new Vector2(0.5f, 1f);
            // Rows touch each other below a 4-unit top margin. With a 100-unit row height, row 0
            // centers at -54 and row 1 at -154.
            eltRectTr.anchoredPosition = new Vector2(0f, -(count + 0.5f) * eltRectTr.rect.height - 4f);

            var eltComp = eltContainer.GetComponent<MakingItemElt>();
            eltComp.SetInfo(dict);
            listMakingItemElt.Add(eltComp);

            if (count == 0)
                RefreshMakingItemInfo(dict);

            // Bottom edge of the row plus another 4-unit margin. For row 1 that gives -154 - 50 -
            // 4 = -208, so the content height becomes 208.
            posY = eltRectTr.anchoredPosition.y - eltRectTr.rect.height * 0.5f - 4f;
            ++count;
        }

        // posY is negative, so its negation is the positive content height. With no matching
        // recipe it stays 0 and the content collapses.
        trScrollRectMaking.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -posY);
    }

    /// <summary>
    /// Switches the recipe category. It is bound by index, and the cast means the int must equal a
    /// JDict.MakingCategory value. Repeating the current category does nothing, which is why
    /// _refresh_obj resets the field to eNone first.
    /// </summary>
    public void ChangeDetailMakingType(int type)
    {
        JDict.MakingCategory eType = (JDict.MakingCategory)type;
        if (m_eCurDetailMakingType == eType)
            return;

        m_eCurDetailMakingType = eType;

        listMakingItemElt.Clear();
        // Destroy takes effect at the end of the frame, so childCount does not shrink while this
        // loop walks the children.
        for (int n = 0; n < trScrollRectMaking.childCount; ++n)
            GameObject.Destroy(trScrollRectMaking.GetChild(n).gameObject);

        for (int n = 0; n < trScrollRectMakingMat.childCount; ++n)
            GameObject.Destroy(trScrollRectMakingMat.GetChild(n).gameObject);

        // Clears the result panel to defaults, so a category with no recipes still shows an empty
        // selection and a zero count.
        slotMakingItem.Init();
        textMakingItemName.text = STR.Get("UI0237");
        textMakingItemAmount.text = STR.Get("UI0035", "0");

        _refresh_making_list();
    }

    /// <summary>
    /// Makes a recipe current and refreshes its selection mark, result slot, owned count, limit
    /// text and success chance. It resets the extra-material counter to 0 and the craft count to 1,
    /// then rebuilds the material list at single-craft demand.
    /// </summary>
    public void RefreshMakingItemInfo(JDict.JDictMakingInfo jDict)
    {
        curMakingDict = jDict;

        for (int n = 0; n < listMakingItemElt.Count; ++n)
        {
            bool bSelected = jDict.m_sMakingUID == listMakingItemElt[n].GetID();
            listMakingItemElt[n].SetSelect(bSelected);
        }

        slotMakingItem.SetRewardInfo(jDict.jResult, true);

        // 아이템 보유개수 구하기.
        int itemCnt = 0;
        // listSetSlot holds only entries with a positive count, so a result the player lacks
        // leaves itemCnt at 0. The first entry whose type and id match wins.
        foreach (var qInfo in listSetSlot)
        {
            JClass.EMoneyType eMoneyType = JClass.EMoneyType.eNone;
            switch (qInfo.eSlotType)
            {
                case DynamicSlot.ESlotType.ItemInven:
                    // Item and item-piece entries share the ItemInven slot type, so the tab stored
                    // with the entry decides which money type it stands for.
                    eMoneyType = (qInfo.eTabType == EInvenTabType.eItem) ? JClass.EMoneyType.eItem : JClass.EMoneyType.eItemPiece;
                    break;
                case DynamicSlot.ESlotType.UnitInven:
                    eMoneyType = JClass.EMoneyType.eUnitPiece;
                    break;
                case DynamicSlot.ESlotType.ConsumeItemInven:
                    eMoneyType = JClass.EMoneyType.eConsumeItem;
                    break;
                case DynamicSlot.ESlotType.SpiritStone:
                    eMoneyType = JClass.EMoneyType.eSpiritStone;
                    break;
            }

            if (jDict.jResult.m_byRewardType != (byte)eMoneyType)
                continue;

            if (qInfo.sID != jDict.jResult.m_sRewardID)
                continue;

            itemCnt = qInfo.nAmount;

            break;
        }

        textMakingItemName.text = slotMakingItem.GetItemName();
        textMakingItemAmount.text = STR.Get("UI0035", itemCnt.ToString());

        // Any limit type other than daily, weekly or monthly, including none, keeps this default
        // key.
        string limitDesc = "UI2167"; // 1회
        switch ((JDict.MakingTimesLimitType)(jDict.m_byTimesLimitType))
        {
            case JDict.MakingTimesLimitType.eDaily:
                limitDesc = "UI2168";
                break;
            case JDict.MakingTimesLimitType.eWeekly:
                limitDesc = "UI2169";
                break;
            case JDict.MakingTimesLimitType.eMonthly:
                limitDesc = "UI2170";
                break;
        }
        textMakingItemLimitDesc.text = STR.Get(limitDesc);

        // The stored per-recipe count is what MakingItem subtracts from m_sTimesLimit, so it is
        // shown as used out of limit.
        int nTimesLimitCnt = 0;
        if (Info.jAccountInfo.m_dictMakingTimesLimitInfo.ContainsKey(jDict.m_sMakingUID))
            nTimesLimitCnt = Info.jAccountInfo.m_dictMakingTimesLimitInfo[jDict.m_sMakingUID];

        // A limit type of 0 shows "-" instead of a count.
        textMakingItemLimitCnt.text = (jDict.m_byTimesLimitType == 0) ? "-" : nTimesLimitCnt + "/" + jDict.m_sTimesLimit;

        // m_fProb is a fraction. 0.755 becomes 75.5 here and is shown as "75%" after truncation.
        makingItemTotalProb = jDict.m_fProb * 100f;
        textMakingProb.text = ((int)makingItemTotalProb).ToString() + "%";

        // 추가재료아이템 증가치 초기화.
        addMakingAddMatItemCounting = 0;
        textMakingAddMatItemCounting.text = addMakingAddMatItemCounting.ToString();

        // 제작개수 초기화.
        makingItemCounting = 1;
        inputFieldMaking.text = makingItemCounting.ToString();

        // 제작소재아이템 표시 갱신.
        _refresh_making_material_item_list(jDict.m_listDemand);
    }

    /// <summary>
    /// Rebuilds the material rows for a demand list, which may already be multiplied by the craft
    /// count. Each row shows owned against needed, in red when short, and the method records owned
    /// amounts and the shortage flag for MakingItem.
    /// </summary>
    private void _refresh_making_material_item_list(List<JRewardInfo> listDemand)
    {
        // The flag and the owned list are rebuilt from scratch, so they always describe the demand
        // list passed in.
        bOverMakingMatCnt = false;

        listHaveMakingMatItemAmont.Clear();
        for (int n = 0; n < trScrollRectMakingMat.childCount; ++n)
            GameObject.Destroy(trScrollRectMakingMat.GetChild(n).gameObject);

        float posY = 0f;
        for (int n = 0; n < listDemand.Count; ++n)
        {
            GameObject eltContainer = GameObject.Instantiate<GameObject>(UIContainer.single.Get("MakingMaterialItemElt"));
            eltContainer.name = "Elt" + n;

            var eltRectTr = (RectTransform)eltContainer.transform;
            eltRectTr.SetParent(trScrollRectMakingMat);
            JUtil.InitTransform(eltRectTr);
            eltRectTr.anchorMin = new Vector2(0.5f, 1f);
            eltRectTr.anchorMax = new Vector2(0.5f, 1f);
            // Same stacking rule as the recipe rows: a 4-unit top margin, then rows touching each
            // other.
            eltRectTr.anchoredPosition = new Vector2(0f, -(n + 0.5f) * eltRectTr.rect.height - 4f);

            var slotComp = eltRectTr.FindChild("DynamicSlot").GetComponent<DynamicSlot>();
            slotComp.SetRewardInfo(listDemand[n], true);
            slotComp.SetBtnEnable(false);

            int curCnt = 0;
            // Reward types strictly between 1 and 7 are looked up in the cached inventory, gold
            // and cubic come from account totals, and any other type counts as 0 owned.
            if (listDemand[n].m_byRewardType > 1 && listDemand[n].m_byRewardType < 7)
            {
                foreach (var qInfo in listSetSlot)
                {
                    JClass.EMoneyType eMoneyType = JClass.EMoneyType.eNone;
                    switch (qInfo.eSlotType)
                    {
                        case DynamicSlot.ESlotType.ItemInven:
                            eMoneyType = (qInfo.eTabType == EInvenTabType.eItem) ? JClass.EMoneyType.eItem : JClass.EMoneyType.eItemPiece;
                            break;
                        case DynamicSlot.ESlotType.UnitInven:
                            eMoneyType = JClass.EMoneyType.eUnitPiece;
                            break;
                        case DynamicSlot.ESlotType.ConsumeItemInven:
                            eMoneyType = JClass.EMoneyType.eConsumeItem;
                            break;
                        case DynamicSlot.ESlotType.SpiritStone:
                            eMoneyType = JClass.EMoneyType.eSpiritStone;
                            break;
                    }

                    if (listDemand[n].m_byRewardType != (byte)eMoneyType)
                        continue;

                    if (qInfo.sID != listDemand[n].m_sRewardID)
                        continue;

                    curCnt = qInfo.nAmount;
                    break;
                }
            }
            else if (listDemand[n].m_byRewardType == (byte)JClass.EMoneyType.eGold)
            {
                curCnt = Info.jAccountInfo.m_nGold;
            }
            else if (listDemand[n].m_byRewardType == (byte)JClass.EMoneyType.eCubic)
            {
                curCnt = Info.jAccountInfo.m_nCubic;
            }

            var amountTxt = eltRectTr.FindChild("Amount").GetComponent<Text>();
            amountTxt.text = slotComp.GetItemName() + " (" + curCnt + "/" + listDemand[n].m_nRewardValue + ")";
            // Example: 3 per craft at a count of 4 needs 12. Owning 10 shows "(10/12)" in red and
            // sets bOverMakingMatCnt.
            amountTxt.color = (curCnt >= listDemand[n].m_nRewardValue) ? Color.white : Color.red;

            if (curCnt < listDemand[n].m_nRewardValue)
                bOverMakingMatCnt = true;

            posY = eltRectTr.anchoredPosition.y - eltRectTr.rect.height * 0.5f - 4f;

            // The owned count is stored rather than the demand, because the craft-all path divides
            // it by the unscaled per-craft demand.
            JRewardInfo tempInfo = new JRewardInfo(listDemand[n].m_byRewardType, listDemand[n].m_sRewardID, curCnt);
            listHaveMakingMatItemAmont.Add(tempInfo);
        }

        trScrollRectMakingMat.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -posY);
    }

    /// <summary>
    /// Finds the owned count of the extra material by taking the first matching consume entry, or
    /// 0, and shows it. The JRewardInfo built here is the ceiling for AddMakingMatItemCounting.
    /// </summary>
    public void RefreshMakingAddMatItemAmount()
    {
        int matItemCount = 0;
        foreach (JClass.JConsumeItemInfo qInfo in Info.jAccountInfo.m_dictComsumeItem.Values)
        {
            if (qInfo.m_sConsumeItemID != PageInven.ADD_MAKING_MATERIAL_ITEM_ID)
                continue;

            matItemCount = qInfo.m_nConsumeItemCnt;
            break;
        }

        jMakingAddMaterialItem = new JRewardInfo(JClass.EMoneyType.eConsumeItem, PageInven.ADD_MAKING_MATERIAL_ITEM_ID, matItemCount);
        slotMakingAddMatItem.SetRewardInfo(jMakingAddMaterialItem, true);

        textMakingAddMatItemAmount.text = STR.Get("UI0035", matItemCount.ToString());
    }

    /// <summary>
    /// Steps the extra-material counter by one and recomputes the chance. The bonus is capped so
    /// base plus bonus never exceeds 100. It needs a selected recipe in curMakingDict.
    /// </summary>
    public void AddMakingMatItemCounting(bool bAdd)
    {
        // Once the chance reaches 100 only removal is allowed. Adding more would raise nothing
        // because of the cap below.
        if (bAdd && makingItemTotalProb >= 100f)
            return;

        int temp = (bAdd) ? addMakingAddMatItemCounting + 1 : addMakingAddMatItemCounting - 1;
        temp = Mathf.Clamp(temp, 0, jMakingAddMaterialItem.m_nRewardValue);

        // The base chance is truncated before the bonus is added. For 0.6 that gives 60.
        float curProb = (curMakingDict.m_fProb * 100f);
        int currProb = (int)curProb;

        float addProb = temp * addMakingAddMatItemProb;
        // Example: base 60 and 15 per item. At 3 items the bonus is 45, capped to 40, so the total
        // is 100. The counter still records 3, and the next add returns at the top.
        if (addProb > 100 - currProb)
            addProb = 100 - currProb;

        makingItemTotalProb = currProb + addProb;
        addMakingAddMatItemCounting = temp;

        textMakingAddMatItemCounting.text = addMakingAddMatItemCounting.ToString();
        textMakingProb.text = currProb.ToString() + "%";
        // The bonus is appended through the UI2160 string only when at least one extra material is
        // committed.
        textMakingProb.text += (addMakingAddMatItemCounting > 0) ? STR.Get("UI2160", addProb.ToString()) : string.Empty;
    }

    /// <summary>
    /// Steps the craft count by one with a floor of 1. The stepping itself has no upper cap. It
    /// then rebuilds the material rows with each demand multiplied by the new count.
    /// </summary>
    public void MakingItemCounting(bool bAdd)
    {
        // The pre-increment already changes the field, and the assignment writes the same value
        // back, so the net change is plus or minus one.
        makingItemCounting = (bAdd) ? ++makingItemCounting : --makingItemCounting;
        if (makingItemCounting < 1)
            makingItemCounting = 1;

        inputFieldMaking.text = makingItemCounting.ToString();

        List<JClass.JRewardInfo> listTempDemand = new List<JRewardInfo>();
        for (int n = 0; n < curMakingDict.m_listDemand.Count; ++n)
        {
            JClass.JRewardInfo jTemp = new JRewardInfo();
            jTemp.m_byRewardType = curMakingDict.m_listDemand[n].m_byRewardType;
            jTemp.m_sRewardID = curMakingDict.m_listDemand[n].m_sRewardID;
            // Example: 5 gold per craft at a count of 3 demands 15 gold, so the
            // owned-versus-needed colouring reflects the whole batch.
            jTemp.m_nRewardValue = (curMakingDict.m_listDemand[n].m_nRewardValue * makingItemCounting);
            listTempDemand.Add(jTemp);
        }

        _refresh_making_material_item_list(listTempDemand);
    }

    /// <summary>
    /// Handles the end of editing in the count field. Empty text keeps the previous count.
    /// </summary>
    public void InputMakingItemCounting(string text)
    {
        if (string.IsNullOrEmpty(text))
            return;

        // Clamps to 1 to 9999 and writes the normalized value back, so "0" becomes "1" and "12000"
        // becomes "9999" in the field.
        makingItemCounting = Mathf.Clamp(int.Parse(text), 1, 9999);
        inputFieldMaking.text = makingItemCounting.ToString();

        List<JClass.JRewardInfo> listTempDemand = new List<JRewardInfo>();
        for (int n = 0; n < curMakingDict.m_listDemand.Count; ++n)
        {
            JClass.JRewardInfo jTemp = new JRewardInfo();
            jTemp.m_byRewardType = curMakingDict.m_listDemand[n].m_byRewardType;
            jTemp.m_sRewardID = curMakingDict.m_listDemand[n].m_sRewardID;
            jTemp.m_nRewardValue = (curMakingDict.m_listDemand[n].m_nRewardValue * makingItemCounting);
            listTempDemand.Add(jTemp);
        }

        _refresh_making_material_item_list(listTempDemand);
    }

    /// <summary>
    /// Validates materials and the times limit, works out how many crafts to make, and opens the
    /// confirmation box. With bAllMaking it crafts as many as materials and the remaining limit
    /// allow, otherwise it crafts the current count. A result of 0 returns without any message.
    /// </summary>
    public void MakingItem(bool bAllMaking)
    {
        // The shortage flag describes the currently displayed count, so it is checked for both
        // single and craft-all requests.
        if (bOverMakingMatCnt)
        {
            PageMgr.AddSystemMessage("UI2166");
            return;
        }

        // Remaining allowance: limit minus the stored used count. A limit of 5 with 3 used leaves
        // 2.
        int maxCnt = curMakingDict.m_sTimesLimit;
        if (Info.jAccountInfo.m_dictMakingTimesLimitInfo.ContainsKey(curMakingDict.m_sMakingUID))
        {
            var dbData = Info.jAccountInfo.m_dictMakingTimesLimitInfo[curMakingDict.m_sMakingUID];
            maxCnt -= dbData;
        }

        int makeItemCnt = makingItemCounting;
        if (curMakingDict.m_byTimesLimitType != (byte)JDict.MakingTimesLimitType.eNone)
        {
            // Craft-all is refused only when nothing remains. A single request is refused when the
            // count exceeds what remains, so a count of 3 with 2 remaining is refused.
            bool bResult = (bAllMaking && maxCnt == 0) || (!bAllMaking && (maxCnt - makeItemCnt) < 0);
            if (bResult)
            {
                PageMgr.AddSystemMessage("eFRET_MAKING_TIMES_LIMIT");
                return;
            }
        }
        
        // 전체제작.
        if (bAllMaking)
        {
            // Each owned entry is matched to its demand entry by type and id. Integer division
            // gives how many crafts that material alone supports, and the smallest value across
            // materials is the answer.
            List<int> listMakingCnt = new List<int>();
            for (int n = 0; n < listHaveMakingMatItemAmont.Count; ++n)
            {
                byte type = listHaveMakingMatItemAmont[n].m_byRewardType;
                short id = listHaveMakingMatItemAmont[n].m_sRewardID;
                int cnt = listHaveMakingMatItemAmont[n].m_nRewardValue;

                for (int t = 0; t < curMakingDict.m_listDemand.Count; ++t)
                {
                    if (type != curMakingDict.m_listDemand[t].m_byRewardType)
                        continue;

                    if (id != curMakingDict.m_listDemand[t].m_sRewardID)
                        continue;

                    // 자원으로 만들수 있는 개수.
                    int makingCnt = cnt / curMakingDict.m_listDemand[t].m_nRewardValue;
                    listMakingCnt.Add(makingCnt);
                    break;
                }
            }

            // Example: 10 owned at 3 per craft gives 3, and 7 owned at 2 per craft gives 3, so the
            // minimum is 3. With no matched materials the sentinel stays int.MaxValue and is
            // turned into 0.
            int minCnt = int.MaxValue;
            for (int n = 0; n < listMakingCnt.Count; ++n)
            {
                if (listMakingCnt[n] < minCnt)
                    minCnt = listMakingCnt[n];
            }

            if (minCnt == int.MaxValue)
                minCnt = 0;

            makeItemCnt = minCnt;
        }

        // With a times limit, crafting all is capped by the remaining allowance as well as the
        // material-based count.
        if (bAllMaking && curMakingDict.m_byTimesLimitType != (byte)JDict.MakingTimesLimitType.eNone)
            makeItemCnt = Mathf.Min(makeItemCnt, maxCnt);

        if (0 == makeItemCnt)
            return;

        _show_confirm_making_msg(makeItemCnt);
    }

    /// <summary>
    /// Builds the confirmation text from the item name and count, adding the UI2162 line for
    /// batches. The Yes button carries the "finish_making_item" command with the count after a
    /// comma, so the count travels with the command.
    /// </summary>
    private void _show_confirm_making_msg(int makeItemCnt)
    {
        string strMsgText = STR.Get("UI2161", slotMakingItem.GetItemName(), makeItemCnt.ToString());
        if (makeItemCnt > 1)
            strMsgText += STR.Get("UI2162");

        var ePopup = PageMgr.AddMsgBox();
        ePopup.SetWidth(800);
        ePopup.SetTitle("UI2145");
        ePopup.SetText(strMsgText);
        ePopup.SetBtnYes("UI0004", "finish_making_item," + makeItemCnt.ToString());
        ePopup.SetBtnNo("UI0005");
    }

    /// <summary>
    /// Closes the confirmation box if it is still open, then sends the crafting request with the
    /// recipe uid, the extra-material id, the committed extra count and the craft count.
    /// </summary>
    public void FinishMakingItem(int makeItemCnt)
    {
        if (PageMsgBox.obj)
            PageMgr.RemoveTop(PageMsgBox.obj);

        JRewardInfo rewardResult = new JRewardInfo(curMakingDict.jResult.m_byRewardType, curMakingDict.jResult.m_sRewardID, makeItemCnt);

        List<JRewardInfo> jResult = new List<JRewardInfo>();
        jResult.Add(rewardResult);
        // The expected result is wrapped as a one-element list. A true return from
        // Info.CheckMoneyMaxAmount stops the request from being sent.
        if(Info.CheckMoneyMaxAmount(jResult))
            return;

        JNetClient.Obj.Making_REQ(curMakingDict.m_sMakingUID, ADD_MAKING_MATERIAL_ITEM_ID, addMakingAddMatItemCounting, makeItemCnt);
    }

    public void ShowMakingHelp()
    {
        PageMgr.AddHelp(JDict.EHelpType.eMakingItem);
    }

    #region --- base ---

    /// <summary>
    /// Registers this instance as the shared page each time it becomes active.
    /// </summary>
    void OnEnable() { obj = this; }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Cleared only when this instance still owns the reference, so another instance registered
        // later is not unset.
        if(obj == this)
            obj = null;
    }

    /// <summary>
    /// Binds child widgets by relative path before anything uses them. Init writes to the bound
    /// texts and _init_making uses the crafting slots, so they run after binding.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // Smart.IN and Smart.OUT nest, and CHILD paths resolve under the current nesting.
        // "MakingItem" is entered after leaving "ItemList" but before leaving "Right".
        Smart.BeginSearch(this);

        Smart.IN("Left/SelectedItem");
        textName = Smart.CHILD<Text>("Info/Name");
        textAmount = Smart.CHILD<Text>("Info/Amount");
        textDesc = Smart.CHILD<Text>("Desc/Text");
        textSellDesc = Smart.CHILD<Text>("Price/PriceText");
        btnUse = Smart.CHILD<Button>("BtnUse");
        btnBuy = Smart.CHILD("BtnBuy").gameObject;
        btnDecompose = Smart.CHILD("BtnDecompose").gameObject;
        textBtnUse = Smart.CHILD<Text>("BtnUse/Text");
        objBtnUseIcon[0] = Smart.CHILD("BtnUse/IconUse").gameObject;
        objBtnUseIcon[1] = Smart.CHILD("BtnUse/IconSource").gameObject;
        objBtnUseIcon[2] = Smart.CHILD("BtnUse/IconCompose").gameObject;
        slotInfo = Smart.CHILD<DynamicSlot>("Info/DynamicSlot");
        objRandomBoxUseAlarm = Smart.CHILD("BtnUse/AlarmIcon").gameObject;
        Smart.OUT();

        Smart.IN("Right");
        Smart.IN("ItemList");
        trScrollRect = Smart.CHILD<RectTransform>("ScrollGroup/ScrollRect");
        scrollRect = Smart.CHILD<ScrollRect>("ScrollGroup");
        objTab[0] = Smart.CHILD("TabGroupInven").gameObject;
        objTab[1] = Smart.CHILD("TabGroupPiece").gameObject;
        toggleTabAll[0] = Smart.CHILD<Toggle>("TabGroupInven/TabAll");
        toggleTabAll[1] = Smart.CHILD<Toggle>("TabGroupPiece/TabAll");
        Smart.OUT();

        Smart.IN("MakingItem");
            slotMakingItem = Smart.CHILD<DynamicSlot>("Info/DynamicSlot");
            slotMakingAddMatItem = Smart.CHILD<DynamicSlot>("AddMaterial/Material/DynamicSlot");
        Smart.OUT();

        Smart.OUT();

        Init();

        _init_making();

        // Curtains start fully clear so the page opens uncovered. _change_type_ani fades them in
        // and out later.
        m_animCurtain_L.ChangeColor(Color.clear, 0f, false, 1f);
        m_animCurtain_R.ChangeColor(Color.clear, 0f, false, 1f);
    }

    /// <summary>
    /// Applies the visibility for the starting mode and forces the normal detail tab. Without the
    /// force flag, the default eNormal would make ChangeDetailType_ return early and no slots would
    /// be built.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        slotInfo.SetBtnEnable(false);
        
        _refresh_obj();
        ChangeDetailType_(0, true);
    }
    #endregion
    #region --- 타입 변경 ---

    public void ChangeType(int type)
    {
        EInvenType etype = (EInvenType)type;
        if (m_eCurType == etype)
            return;

        m_eCurType = etype;
        StartCoroutine(_change_type_ani());
    }

    /// <summary>
    /// Fades both curtains in over 0.2 s and waits 0.4 s so they are covered before the content
    /// swaps. It then swaps the panels and fades the curtains out.
    /// </summary>
    IEnumerator _change_type_ani()
    {
        m_animCurtain_L.FadeIn(0.2f);
        m_animCurtain_R.FadeIn(0.2f);

        yield return new WaitForSeconds(0.4f);

        _refresh_obj();

        m_animCurtain_L.FadeOut(0.2f);
        m_animCurtain_R.FadeOut(0.2f);
    }

    /// <summary>
    /// Shows the panels for the current mode. objRightInfo is indexed with objLeftInfo's length, so
    /// it needs at least as many entries.
    /// </summary>
    void _refresh_obj()
    {
        for (int n = 0; n < objTab.Length; ++n)
            objTab[n].SetActive(m_eCurType == EInvenType.eBag && n == (int)m_eCurDetailType);

        objDetailTabGroup.SetActive(m_eCurType == EInvenType.eBag);

        for (int n = 0; n < objLeftInfo.Length; ++n)
        {
            objLeftInfo[n].SetActive(n == (int)m_eCurType);
            objRightInfo[n].SetActive(n == (int)m_eCurType);
        }

        if (m_eCurType == EInvenType.eMaking)
        {
            toggleTabConsumeMaking.isOn = true;
            // Resetting to eNone defeats the equality guard in ChangeDetailMakingType, so entering
            // crafting mode always rebuilds the category 1 list.
            m_eCurDetailMakingType = JDict.MakingCategory.eNone;
            ChangeDetailMakingType(1);
        }
    }

    // 노말, 파편.
    public void ChangeDetailType(int type)
    {
        ChangeDetailType_(type);
    }

    /// <summary>
    /// Switches between normal and piece tab groups, turns on each group's "TabAll" toggle, and
    /// lists the matching all-tab. The force flag lets Start rebuild even when the type is
    /// unchanged.
    /// </summary>
    void ChangeDetailType_(int type, bool force = false)
    {
        EInvenDetailType ntype = (EInvenDetailType)type;
        if (m_eCurDetailType == ntype && !force)
            return;
        m_eCurDetailType = ntype;

        for (int n = 0; n < objTab.Length; ++n)
            objTab[n].SetActive(n == (int)m_eCurDetailType);
        toggleTabAll[(int)m_eCurDetailType].isOn = true;

        RefreshSlotList(m_eCurDetailType == EInvenDetailType.eNormal
            ? (int)EInvenTabType.eAll
            : (int)EInvenTabType.eAllPiece);
    }
    #endregion

    #region --- new ---
    public enum EInvenDetailType { eNormal, ePiece }
    /// <summary>
    /// RefreshList relies on this order. Values before eAllPiece are normal-tab categories, and
    /// eAllPiece and later ones are piece-tab categories. eNone sits last and so must be excluded
    /// explicitly.
    /// </summary>
    public enum EInvenTabType { eAll, eItem, eConsume, eEtc, eAllPiece, eUnitPiece, eItemPiece, eSpiritStone, eNone }
    EInvenTabType m_eCurTabType = EInvenTabType.eNone;
    EInvenDetailType m_eCurDetailType = EInvenDetailType.eNormal;

    GameObject[] objBtnUseIcon = new GameObject[3];
    GameObject[] objTab = new GameObject[2];
    Toggle[] toggleTabAll = new Toggle[2];

    Text textName;
    Text textAmount;
    Text textDesc;
    Text textSellDesc;
    Text textBtnUse;
    Button btnUse;
    GameObject btnBuy;
    GameObject btnDecompose;
    RectTransform trScrollRect;
    ScrollRect scrollRect;

    /// <summary>
    /// Grid cursor for CreateSlot. idx counts placed slots including padding, fVerticalVal is the
    /// column within the row, and fHorizontalVal is the row.
    /// </summary>
    int idx;
    float fHorizontalVal;
    float fVerticalVal;
    /// <summary>
    /// Columns per row, used for the row wrap in CreateSlot.
    /// </summary>
    float fVerticalCnt = 4;

    DynamicSlot slotInfo;
    /// <summary>
    /// Cached owned entries sorted by weight. It is rebuilt by Init, filtered per tab by
    /// RefreshList, and also read by the crafting panel for owned counts.
    /// </summary>
    List<InfoSetSlot> listSetSlot = new List<InfoSetSlot>();
    /// <summary>
    /// Only filled slots are added here. Padding slots are never added.
    /// </summary>
    List<DynamicSlot> listInvenSlot = new List<DynamicSlot>();
    GameObject objRandomBoxUseAlarm;

    /// <summary>
    /// Resets the detail panel and rebuilds listSetSlot from account data. Entries with a
    /// non-positive count or no dictionary entry are skipped. It then sorts by a weight built from
    /// a category base, a type, grade or class times 1000, and the id.
    /// </summary>
    void Init()
    {
        // Default
        textName.text = STR.Get("UI0237");
        textAmount.text = STR.Get("UI0035", "0");
        textDesc.text = string.Empty;
        textSellDesc.text = "0";

        listSetSlot.Clear();

        // 소모품
        foreach (JConsumeItemInfo qInfo in Info.jAccountInfo.m_dictComsumeItem.Values)
        {
            if (qInfo.m_nConsumeItemCnt <= 0) continue;

            JDict.JDictConsumeItemInfo dictInfo = new JDict.JDictConsumeItemInfo();
            if (!Info.ConsumeItem.GetValueByConsumeItemID(qInfo.m_sConsumeItemID, ref dictInfo))
                continue;

            PageInven.EInvenTabType eTab = PageInven.EInvenTabType.eNone;
            switch ((JDict.EConsumeItemType)(dictInfo.m_byType))
            {
                case JDict.EConsumeItemType.ePotion:
                case JDict.EConsumeItemType.eUnitJokerPiece:
                case JDict.EConsumeItemType.eGoldGacha:
                case JDict.EConsumeItemType.eGoldGacha10:
                case JDict.EConsumeItemType.eCubicGacha:
                case JDict.EConsumeItemType.eCubicGacha10:
                case JDict.EConsumeItemType.eRandomBox:
                case JDict.EConsumeItemType.eUnitLowerJokerPiece:
                case JDict.EConsumeItemType.ePremiumCubicGacha:
                case JDict.EConsumeItemType.ePremiumCubicGacha10:
                case JDict.EConsumeItemType.eFreeTraining:
                case JDict.EConsumeItemType.eSTRBook:
                case JDict.EConsumeItemType.eDEXBook:
                case JDict.EConsumeItemType.eWISBook:
                case JDict.EConsumeItemType.eEquipPromotion:
                case JDict.EConsumeItemType.eAccountLvUp:
                case JDict.EConsumeItemType.eServerTransfer:
                case JDict.EConsumeItemType.eChoiceReward:
                    eTab = PageInven.EInvenTabType.eConsume;
                    break;
                default:
                    eTab = PageInven.EInvenTabType.eEtc;
                    break;
            }

            // Types 10 and 27 get no type offset in the weight. For example, id 12 of type 10
            // weighs 1,000,012, while type 3 with id 12 weighs 1,003,012.
            bool isRandomBox = dictInfo.m_byType == 10 || dictInfo.m_byType == 27;
            InfoSetSlot info = new InfoSetSlot(eTab,
                                    DynamicSlot.ESlotType.ConsumeItemInven,
                                    qInfo.m_sConsumeItemID,
                                    qInfo.m_nConsumeItemCnt,
                                    (1000000
                                    + ((isRandomBox) ? 0 : dictInfo.m_byType * 1000))
                                    + dictInfo.m_sConsumeItemID);
            listSetSlot.Add(info);
        }

        // 아이템
        foreach (JItemInfo qInfo in Info.jAccountInfo.m_dictItem.Values)
        {
            if (qInfo.m_nItemCnt <= 0) continue;
            JDict.JDictItemInfo dictInfo = Info.Item.GetItem(qInfo.m_sItemID);
            if (dictInfo == null) continue;
            InfoSetSlot info = new InfoSetSlot(EInvenTabType.eItem,
                                    DynamicSlot.ESlotType.ItemInven,
                                    qInfo.m_sItemID,
                                    qInfo.m_nItemCnt,
                                    (2000000
                                    + dictInfo.m_byGrade * 1000)
                                    + dictInfo.m_sItemID);
            listSetSlot.Add(info);
        }

        // 합성재료
        foreach (JItemPieceInfo qInfo in Info.jAccountInfo.m_dictItemPiece.Values)
        {
            if (qInfo.m_nItemPieceCnt <= 0) continue;
            JDict.JDictItemInfo dictInfo = Info.Item.GetItem(qInfo.m_sItemPieceID);
            if (dictInfo == null) continue;
            // Pieces whose dictionary entry has m_nCompReqPieceCnt of 0 are left out of the cache.
            if (dictInfo.m_nCompReqPieceCnt == 0) continue;
            InfoSetSlot info = new InfoSetSlot(EInvenTabType.eItemPiece,
                                    DynamicSlot.ESlotType.ItemInven,
                                    qInfo.m_sItemPieceID,
                                    qInfo.m_nItemPieceCnt,
                                    (5000000
                                    + dictInfo.m_byGrade * 1000)
                                    + dictInfo.m_sItemID);
            listSetSlot.Add(info);
        }
        // 유닛파편
        foreach (JUnitPieceInfo qInfo in Info.jAccountInfo.m_dictUnitPiece.Values)
        {
            if (qInfo.m_nUnitPieceCnt <= 0) continue;
            JDict.DictUnitInfo dictInfo = Info.Unit.Get(qInfo.m_sUnitPieceID);
            if (dictInfo == null) continue;
            InfoSetSlot info = new InfoSetSlot(EInvenTabType.eUnitPiece,
                                    DynamicSlot.ESlotType.UnitInven,
                                    qInfo.m_sUnitPieceID,
                                    qInfo.m_nUnitPieceCnt,
                                    (3000000
                                    + (short)dictInfo.m_sUnitID));
            listSetSlot.Add(info);
        }

        foreach (JSpiritStoneInfo qInfo in Info.jAccountInfo.m_dictSpiritStone.Values)
        {
            if (qInfo.m_nSpiritStoneCnt <= 0)
                continue;

            var dictInfo = Info.Spirit.GetSpirit(qInfo.m_sSpiritStoneID);
            if (dictInfo == null)
                continue;

            InfoSetSlot info = new InfoSetSlot(EInvenTabType.eSpiritStone,
                                    DynamicSlot.ESlotType.SpiritStone,
                                    qInfo.m_sSpiritStoneID,
                                    qInfo.m_nSpiritStoneCnt,
                                    (4000000
                                    + dictInfo.m_byClass * 1000)
                                    + (short)dictInfo.m_sSpiritID);
            listSetSlot.Add(info);
        }
        
        // Ascending weight groups consumables (1,000,000 base) first, then items, unit pieces,
        // spirit stones and item pieces (5,000,000 base). List.Sort is unstable, so equal weights
        // keep no guaranteed order.
        listSetSlot.Sort((x, y) =>
        {
            if (x.nWeight > y.nWeight)
                return 1;
            else if (x.nWeight < y.nWeight)
                return -1;
            return 0;
        });
    }

    /// <summary>
    /// Rebuilds the grid for a tab. Asking for the tab already shown does nothing, which is why
    /// RefreshChildPopupClose resets m_eCurTabType first.
    /// </summary>
    void RefreshSlotList(int nType)
    {
        EInvenTabType eType = (EInvenTabType)nType;

        if (m_eCurTabType == eType)
            return;

        m_eCurTabType = eType;

        // The layout cursor must be reset before CreateSlot runs, or new slots would continue
        // below the old positions.
        idx = 0;
        fHorizontalVal = 0;
        fVerticalVal = 0;

        listInvenSlot.Clear();

        for (int i = 0; i < trScrollRect.childCount; ++i)
            GameObject.Destroy(trScrollRect.GetChild(i).gameObject);

        RefreshList(eType);

        ScrollBarPos.Set(scrollRect, ScrollBarPos.EScrollBarPos.Top);
    }

    /// <summary>
    /// Creates slots for the cached entries that pass the tab filter, pads the grid, sizes the
    /// content and toggles the empty-inventory marker.
    /// </summary>
    void RefreshList(EInvenTabType eType)
    {
        foreach (InfoSetSlot Info in listSetSlot)
        {
            if (eType == EInvenTabType.eAll)
            {
                if (Info.eTabType >= EInvenTabType.eAllPiece || Info.eTabType == EInvenTabType.eNone)
                    continue;
            }
            else if (eType == EInvenTabType.eAllPiece)
            {
                if (Info.eTabType < EInvenTabType.eAllPiece || Info.eTabType == EInvenTabType.eNone)
                    continue;
            }
            else if (Info.eTabType != eType)
            {
                continue;
            }
            CreateSlot(Info.eSlotType, Info.sID, Info.nAmount);
        }

        // Pads to a full row and to at least 20 slots. 6 entries round up to 8, then rise to 20,
        // so 14 padding slots are added. 23 entries round to 24, so 1 is added.
        int nMinSlotNum = Mathf.Max(Mathf.CeilToInt(idx / 4f) * 4, 20);

        for (int i = idx; i < nMinSlotNum; ++i)
            CreateSlot(DynamicSlot.ESlotType.None, -1, 0);

        if (listInvenSlot.Count > 0)
        {
            // Height is taken from the bottom edge of the last filled slot plus 16. A slot in row
            // 2 centers at -426, so its edge is -501 and the height is 517.
            var lastSlot = (RectTransform)listInvenSlot[listInvenSlot.Count - 1].transform;
            float posY = lastSlot.anchoredPosition.y - lastSlot.rect.height / 2;
            trScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -posY + 16);
        }
        else
        {
            // With no filled slots the content gets a fixed height of 100, and the empty marker is
            // shown below.
            trScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 100);
        }

        objEmptyInven.SetActive(listInvenSlot.Count == 0);
    }

    /// <summary>
    /// Places one 150-unit slot at the cursor and advances it. Filled slots are configured,
    /// registered and marked. The first slot of a rebuild also fills the detail panel.
    /// </summary>
    void CreateSlot(DynamicSlot.ESlotType eType, short sID, int nAmount)
    {
        string resourceName = (eType == DynamicSlot.ESlotType.None) ? "EmptySlot" : "DynamicSlot";

        var objSlot = GameObject.Instantiate<GameObject>(UIContainer.single.Get(resourceName));
        objSlot.name = "Elt" + idx;

        var tr = (RectTransform)objSlot.transform;
        tr.SetParent(trScrollRect);
        tr.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 150);
        tr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 150);
        JUtil.InitTransform(tr);
        
        // A new row starts at each multiple of 4 after the first row. For example, idx 5 is in row
        // 1, column 1.
        if (idx >= fVerticalCnt && (idx % fVerticalCnt) == 0)
        {
            fHorizontalVal++;
            fVerticalVal = 0;
        }
        // Columns are 168 units apart (150 plus an 18 gap), at x -255, -87, 81 and 249. Rows sit
        // at y -90, -258 and so on.
        float posX = -255f + fVerticalVal * (tr.rect.width + 18);
        float posY = -15f - (tr.rect.height / 2) - fHorizontalVal * (tr.rect.height + 18);
        tr.anchorMin = new Vector2(0.5f, 1f);
        tr.anchorMax = new Vector2(0.5f, 1f);
        tr.anchoredPosition = new Vector2(posX, posY);
        tr.localScale = Vector3.one;

        ++fVerticalVal;

        if (eType != DynamicSlot.ESlotType.None)
        {
            var slotInfo = tr.GetComponent<DynamicSlot>();
            slotInfo.slotType = eType;
            slotInfo.showPiece = m_eCurDetailType == EInvenDetailType.ePiece;

            switch (eType)
            {
                case DynamicSlot.ESlotType.UnitInven:
                    slotInfo.SetUnitID(sID, nAmount);
                    break;
                case DynamicSlot.ESlotType.ConsumeItemInven:
                    slotInfo.SetConsumeItemID(sID, nAmount);
                    break;
                case DynamicSlot.ESlotType.SpiritStone:
                    slotInfo.SetSpiritStoneID(sID, nAmount);
                    break;
                default:
                    slotInfo.SetItemID(sID, nAmount);
                    break;
            }

            listInvenSlot.Add(slotInfo);

            if (idx == 0)
                RefreshInfo(eType, sID, nAmount);

            slotInfo.Optimize();
        } // 빈슬롯이 아니라면

        // Consume entries of type 10 or 27 get a clone of the alarm icon, pinned 15 units inside
        // the slot's top-right corner.
        if(eType == DynamicSlot.ESlotType.ConsumeItemInven)
        {
            var consumeInfo = Info.ConsumeItem.GetConsumeItem(sID);
            if(consumeInfo != null && ((consumeInfo.m_byType == 10) || (consumeInfo.m_byType == 27)))
            {
                GameObject useAlram = GameObject.Instantiate(objRandomBoxUseAlarm) as GameObject;
                useAlram.SetActive(true);
                var rt = (RectTransform)(useAlram.transform);
                rt.SetParent(objSlot.transform);
                JUtil.InitTransform(rt);
                rt.anchorMax = rt.anchorMin = Vector2.one;
                rt.anchoredPosition = new Vector2(-15f, -15f);
            }
        }

        ++idx;
    }

    /// <summary>
    /// Fills the detail panel for one entry, sets which action buttons show, picks the use label
    /// and icon, and looks up the sell price. It then marks the matching grid slot. nAmount is only
    /// displayed, and the detail slot itself is given 0.
    /// </summary>
    public void RefreshInfo(DynamicSlot.ESlotType eType, short sID, int nAmount)
    {
        slotInfo.Init();

        slotInfo.slotType = eType;
        slotInfo.showPiece = m_eCurDetailType == EInvenDetailType.ePiece;

        btnUse.gameObject.SetActive(true);
        btnBuy.SetActive(false);
        btnDecompose.SetActive(true);

        // Defaults apply to types the switch leaves unchanged: use and decompose visible, buy
        // hidden, label UI0034, icon 1 and price 0.
        string useName = "UI0034";
        int iconIndex = 1;
        int price = 0;
        bool randomBox = false;

        switch (eType)
        {
            case DynamicSlot.ESlotType.ItemInven:
                slotInfo.SetItemID(sID, 0);
                // The open piece tab decides whether an item id is priced and labelled as a piece.
                // In that case the compose icon is used.
                if (slotInfo.showPiece)
                {
                    price = Info.Dict.GetSellPrice(JClass.EMoneyType.eItemPiece, sID);
                    useName = "UI0041";
                    iconIndex = 2;
                }
                else
                {
                    price = Info.Dict.GetSellPrice(JClass.EMoneyType.eItem, sID);
                }
                break;
            case DynamicSlot.ESlotType.ConsumeItemInven:
                slotInfo.SetConsumeItemID(sID, 0);
                price = Info.Dict.GetSellPrice(JClass.EMoneyType.eConsumeItem, sID);
                JDict.JDictConsumeItemInfo consumeInfo = Info.ConsumeItem.GetConsumeItem(sID);
                switch ((JDict.EConsumeItemType)consumeInfo.m_byType)
                {
                    case JDict.EConsumeItemType.ePotion:
                    case JDict.EConsumeItemType.eUnitJokerPiece:
                    case JDict.EConsumeItemType.eRandomBox:
                    case JDict.EConsumeItemType.eUnitLowerJokerPiece:
                    case JDict.EConsumeItemType.eFreeTraining:
                    case JDict.EConsumeItemType.eSTRBook:
                    case JDict.EConsumeItemType.eDEXBook:
                    case JDict.EConsumeItemType.eWISBook:
                    case JDict.EConsumeItemType.eEquipPromotion:
                    case JDict.EConsumeItemType.eAccountLvUp:
                        useName = "UI0033";
                        iconIndex = 0;
                        break;
                    case JDict.EConsumeItemType.eGoldGacha:
                    case JDict.EConsumeItemType.eGoldGacha10:
                    case JDict.EConsumeItemType.eCubicGacha:
                    case JDict.EConsumeItemType.eCubicGacha10:
                    case JDict.EConsumeItemType.ePremiumCubicGacha:
                    case JDict.EConsumeItemType.ePremiumCubicGacha10:
                        useName = "UI0033";
                        iconIndex = 0;
                        // 차원소환이 컨텐츠 오픈이 되었는지의 이해
                        btnUse.gameObject.SetActive(Info.IsOnContent(ELimitContentType.eDimention));
                        break;
                    case JDict.EConsumeItemType.eDecompose:
                        btnUse.gameObject.SetActive(false);
                        btnDecompose.SetActive(false);
                        break;
                    case JDict.EConsumeItemType.eServerTransfer:
                    case JDict.EConsumeItemType.eChoiceReward:
                        useName = "UI0033";
                        iconIndex = 0;
                        btnDecompose.SetActive(false);
                        break;
                    default:
                        // Index 3 matches none of the three icons, so RefreshBtnUseIcon hides them
                        // all.
                        iconIndex = 3;
                        btnUse.gameObject.SetActive(false);
                        btnBuy.SetActive(consumeInfo.m_byType == 1); // 상점 판매 아이템.
                        break;
                }
                // Only type 10 lights the panel alarm, while CreateSlot marks grid slots for types
                // 10 and 27.
                randomBox = (consumeInfo.m_byType == 10);
                break;
            case DynamicSlot.ESlotType.UnitInven:
                slotInfo.SetUnitID(sID, 0);
                price = Info.Dict.GetSellPrice(JClass.EMoneyType.eUnitPiece, sID);
                break;
            case DynamicSlot.ESlotType.SpiritStone:
                slotInfo.SetSpiritStoneID(sID, 0);
                price = Info.Dict.GetSellPrice(JClass.EMoneyType.eSpiritStone, sID);
                break;
        }

        textName.text = slotInfo.GetItemName();
        textDesc.text = slotInfo.GetItemDesc(false);
        textAmount.text = STR.Get("UI0035", nAmount.ToString());
        textSellDesc.text = price.ToString();
        textBtnUse.text = STR.Get(useName);

        RefreshBtnUseIcon((int)iconIndex);
        RefreshSlotSelected(eType, sID);

        objRandomBoxUseAlarm.SetActive(randomBox);
    }

    /// <summary>
    /// Ids can repeat across categories, so a slot is selected only when both its id and its
    /// category match the type. Every other slot is deselected.
    /// </summary>
    void RefreshSlotSelected(DynamicSlot.ESlotType eType, short sID)
    {
        foreach (var qSlot in listInvenSlot)
        {
            bool isSelect = false;
            if (qSlot.slotID == sID)
            {
                switch (eType)
                {
                    case DynamicSlot.ESlotType.ItemInven:
                        if (qSlot.slotCategory == DynamicSlot.ESlotCategory.Item)
                            isSelect = true;
                        break;
                    case DynamicSlot.ESlotType.ConsumeItemInven:
                        if (qSlot.slotCategory == DynamicSlot.ESlotCategory.ConsumeItem)
                            isSelect = true;
                        break;
                    case DynamicSlot.ESlotType.UnitInven:
                        if (qSlot.slotCategory == DynamicSlot.ESlotCategory.Unit)
                            isSelect = true;
                        break;
                    case DynamicSlot.ESlotType.SpiritStone:
                        if (qSlot.slotCategory == DynamicSlot.ESlotCategory.SpiritStone)
                            isSelect = true;
                        break;
                }
            }
            qSlot.isSelect = isSelect;
        }
    }

    void RefreshBtnUseIcon(int idx_visible)
    {
        for (int i = 0; i < objBtnUseIcon.Length; ++i)
            objBtnUseIcon[i].SetActive(i == idx_visible);
    }

    /// <summary>
    /// Applies a count change for one owned entry. An id of -1 is ignored. A count of 0 triggers a
    /// full rebuild, because Init drops empty entries. Other counts are updated in place.
    /// </summary>
    public void RefreshItemList(byte byItemType, short sItemID, int nCnt)
    {
        if (sItemID == -1)
            return;

        if (nCnt == 0)
        {
            RefreshChildPopupClose();
            return;
        }

        // 아이템 타입 구하기.
        EInvenTabType eType = EInvenTabType.eNone;
        DynamicSlot.ESlotCategory eCategory = DynamicSlot.ESlotCategory.None;
        DynamicSlot.ESlotType eSlotType = DynamicSlot.ESlotType.None;
        // Money types outside this switch leave every value at None, so no cached entry or slot
        // matches the update.
        switch ((JClass.EMoneyType)byItemType)
        {
            case JClass.EMoneyType.eItem:
                eType = EInvenTabType.eItem;
                eCategory = DynamicSlot.ESlotCategory.Item;
                eSlotType = DynamicSlot.ESlotType.ItemInven;
                break;
            case JClass.EMoneyType.eItemPiece:
                eType = EInvenTabType.eItemPiece;
                eCategory = DynamicSlot.ESlotCategory.Item;
                eSlotType = DynamicSlot.ESlotType.ItemInven;
                break;
            case JClass.EMoneyType.eConsumeItem:
                eType = EInvenTabType.eConsume;
                eCategory = DynamicSlot.ESlotCategory.ConsumeItem;
                eSlotType = DynamicSlot.ESlotType.ConsumeItemInven;
                break;
            case JClass.EMoneyType.eUnitPiece:
                eType = EInvenTabType.eUnitPiece;
                eCategory = DynamicSlot.ESlotCategory.Unit;
                eSlotType = DynamicSlot.ESlotType.UnitInven;
                break;
            case JClass.EMoneyType.eSpiritStone:
                eType = EInvenTabType.eSpiritStone;
                eCategory = DynamicSlot.ESlotCategory.SpiritStone;
                eSlotType = DynamicSlot.ESlotType.SpiritStone;
                break;
        }

        RefreshItemList(eType, eCategory, eSlotType, sItemID, nCnt);
    }

    /// <summary>
    /// Updates every cached entry with the slot type and id, then every visible slot with the
    /// category and id, and refreshes the detail panel with the new count.
    /// </summary>
    void RefreshItemList(EInvenTabType eTabType,
        DynamicSlot.ESlotCategory eCategory,
        DynamicSlot.ESlotType eSlotType,
        short sItemID, int nCnt)
    {
        foreach (InfoSetSlot qInfo in listSetSlot)
        {
            if (qInfo.eSlotType != eSlotType) continue;
            if (qInfo.sID != sItemID) continue;
            // InfoSetSlot is a class, so the foreach variable refers to the cached object and this
            // assignment changes the list.
            qInfo.nAmount = nCnt;
        }

        foreach (DynamicSlot qSlot in listInvenSlot)
        {
            if (qSlot.slotCategory != eCategory) continue;
            if (qSlot.slotID != sItemID) continue;

            switch (eCategory)
            {
                case DynamicSlot.ESlotCategory.ConsumeItem:
                    qSlot.SetConsumeItemID(sItemID, nCnt);
                    break;
                case DynamicSlot.ESlotCategory.Item:
                    qSlot.SetItemID(sItemID, nCnt);
                    break;
                case DynamicSlot.ESlotCategory.Unit:
                    qSlot.SetUnitID(sItemID, nCnt);
                    break;
                case DynamicSlot.ESlotCategory.SpiritStone:
                    qSlot.SetSpiritStoneID(sItemID, nCnt);
                    break;
            }
        }

        RefreshInfo(eSlotType, sItemID, nCnt);
    }

    /// <summary>
    /// Rebuilds the cache from account data and redraws the current tab. Resetting m_eCurTabType
    /// first stops RefreshSlotList from skipping an unchanged tab.
    /// </summary>
    public void RefreshChildPopupClose()
    {
        var idx = (int)m_eCurTabType;
        m_eCurTabType = PageInven.EInvenTabType.eNone;
        Init();

        RefreshSlotList(idx);
    }

    /// <summary>
    /// Sell, buy and decompose all act on the detail slot. An id of -1 or a money type of eNone
    /// returns before any popup opens.
    /// </summary>
    public void SellItem()
    {
        short sItemID = (short)slotInfo.slotID;
        if (sItemID == -1)
            return;

        var eMoneyType = slotInfo.GetItemTypeToMoneyType();
        if (eMoneyType == (byte)JClass.EMoneyType.eNone)
            return;

        // 설정 사용 설정.
        PageItemSell ePopup = PageMgr.Add("PopupItemSell") as PageItemSell;
        ePopup.SetItemID(eMoneyType, sItemID);
    }

    public void BuyItem()
    {
        short sItemID = (short)slotInfo.slotID;
        if (sItemID == -1)
            return;

        var eMoneyType = slotInfo.GetItemTypeToMoneyType();
        if (eMoneyType == (byte)JClass.EMoneyType.eNone)
            return;

        // 설정 사용 설정.
        PageItemBuy ePopup = PageMgr.Add("PopupItemBuy") as PageItemBuy;
        ePopup.SetBuyConsumeItemID(eMoneyType, sItemID);
    }

    /// <summary>
    /// Dispatches the detail slot by consumable type, opening the matching popup or sending a
    /// request. Items on the piece tab open composition, and anything else shows where it can be
    /// obtained.
    /// </summary>
    public void UseItem()
    {
        short sItemID = (short)slotInfo.slotID;

        if (slotInfo.slotCategory == DynamicSlot.ESlotCategory.ConsumeItem)
        {
            JDict.JDictConsumeItemInfo dictInfo = new JDict.JDictConsumeItemInfo();
            if (!Info.ConsumeItem.GetValueByConsumeItemID(sItemID, ref dictInfo))
                return;

            switch ((JDict.EConsumeItemType)dictInfo.m_byType)
            {
                case JDict.EConsumeItemType.ePotion:
                    // Stores the account key of the first consume entry with this id in
                    // Info.curSelPosionUID before the popup opens.
                    foreach (var qInfo in Info.jAccountInfo.m_dictComsumeItem)
                    {
                        if (qInfo.Value.m_sConsumeItemID != sItemID)
                            continue;

                        Info.curSelPosionUID = qInfo.Key;
                        PageMgr.Add("PopupExpUnitList");
                        break;
                    }

                    break;
                case JDict.EConsumeItemType.eRandomBox:
                    // The popup receives the UID of the first inventory entry with this id.
                    PageRandomBoxUse popup = PageMgr.Add("PopupRandomBoxUse") as PageRandomBoxUse;
                    foreach(var qInvenItem in Info.jAccountInfo.m_dictComsumeItem.Values)
                    {
                        if(qInvenItem.m_sConsumeItemID == slotInfo.slotID)
                        {
                            popup.SetRandomBoxID(qInvenItem.m_nConsumeItemUID);
                            break;
                        }
                    }
                    break;
                case JDict.EConsumeItemType.eGoldGacha:
                case JDict.EConsumeItemType.eGoldGacha10:
                case JDict.EConsumeItemType.eCubicGacha:
                case JDict.EConsumeItemType.eCubicGacha10:
                case JDict.EConsumeItemType.ePremiumCubicGacha:
                case JDict.EConsumeItemType.ePremiumCubicGacha10:
                    if (!Info.IsOnContent(ELimitContentType.eDimention))
                    {
                        PageMgr.AddSystemMessage("UI0060");
                        
                        return;
                    }
                    // Without a live PageDimension the list request is sent. Otherwise this page
                    // is removed from the top of the page stack.
                    if (PageDimension.obj == null)
                        JNetClient.Obj.PremDimPullList_REQ(); // 차원소환 인증 후 ...
                    else PageMgr.RemoveTop(PageInven.obj);
                    break;
                case JDict.EConsumeItemType.eUnitJokerPiece:
                case JDict.EConsumeItemType.eUnitLowerJokerPiece:
                case JDict.EConsumeItemType.eFreeTraining:
                case JDict.EConsumeItemType.eSTRBook:
                case JDict.EConsumeItemType.eDEXBook:
                case JDict.EConsumeItemType.eWISBook:
                case JDict.EConsumeItemType.eEquipPromotion:
                    var pageAllMyUnit = PageMgr.Add("PopupAllMyUnit") as PageAllMyUnit;
                    pageAllMyUnit.ConvertConsumeTypeToEType(dictInfo);
                    break;
                case JDict.EConsumeItemType.eAccountLvUp:
                    // When the account level is already at or above the item's m_nValue, a message
                    // is shown instead of sending the request.
                    if (Info.accountLv >= dictInfo.m_nValue)
                    {
                        PageMgr.AddSystemMessage("UI2189", dictInfo.m_nValue.ToString());
                    } else
                    {
                        var accountLvUp_REQ = FenviDex.JNetClient.Obj;
                        accountLvUp_REQ.ConsumeItemAccountLvUp_REQ(dictInfo.m_sConsumeItemID);
                    }
                    break;
                case JDict.EConsumeItemType.eServerTransfer: // 원정대 이주 사용 시 차원 이동.
                    JNetClient.Obj.ServerTransferList_REQ();
                    break;
                case JDict.EConsumeItemType.eChoiceReward: // 마탑 부스터 보상 유닛 선택권 사용.
                    PageMgr.Add("PopupSelectRewardUnit");
                    break;
                default:
                    Info.ShowGainPlace(sItemID, slotInfo.slotCategory);
                    break;
            }
        } else if (slotInfo.slotCategory == DynamicSlot.ESlotCategory.Item && m_eCurDetailType == EInvenDetailType.ePiece)
        {
            Info.curSelViewComposeItemID = (short)slotInfo.slotID;
            PageMgr.Add("PopupItemCompose");
        }
        else Info.ShowGainPlace(sItemID, slotInfo.slotCategory);
    }

    public void DecomposeItem()
    {
        short sItemID = (short)slotInfo.slotID;
        if (sItemID == -1)
            return;

        var eMoneyType = slotInfo.GetItemTypeToMoneyType();
        if (eMoneyType == (byte)JClass.EMoneyType.eNone)
            return;

        PageItemDecompose ePopup = PageMgr.Add("PopupItemDecompose") as PageItemDecompose;
        ePopup.SetItemID(eMoneyType, sItemID);
    }

    // 기타
    class InfoSetSlot
    {
        public EInvenTabType eTabType;
        public DynamicSlot.ESlotType eSlotType;
        public short sID;
        public int nAmount;
        /// <summary>
        /// Sort key only. The category base and grade or class set the order in which entries are
        /// listed.
        /// </summary>
        public int nWeight;

        public InfoSetSlot(EInvenTabType eTab, DynamicSlot.ESlotType eSlot, short id, int cnt, int weight)
        { eTabType = eTab; eSlotType = eSlot; sID = id; nAmount = cnt; nWeight = weight; }
    }

    #endregion 
}
