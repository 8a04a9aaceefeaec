/*
 * Builds a scrolling grid of DynamicSlot items from unit, helper, tower-helper or spirit lists.
 * Each Set method clears the content, creates one slot per entry through CreateSlot, and finishes
 * with _set_list. _set_list pads the grid with EmptySlot prefabs and sizes the content height from
 * the last listed slot. The grid shape lives in cur_column_count and cur_row_count, which
 * RefreshEltCount rewrites on every call. A helper list is 5×2, LettiArena 7×2, Spirit 4×5, and
 * anything else 6×3.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SetPartyInven : MonoBehaviour
{
    #region Members
    private const int COLUMN_COUNT = 6;
    private const int ROW_COUNT = 3;
    private const int COLUMN_COUNT_HELPER = 5;
    private const int ROW_COUNT_HELPER = 2;
    private const int COLUMN_COUNT_LETTI = 7;
    private const int ROW_COUNT_LETTI = 2;
    private const int COLUMN_COUNT_SPIRIT = 4;
    private const int ROW_COUNT_SPIRIT = 5;

    public ScrollRect scrollGroup;
    public RectTransform rtScrollRect;    
    #endregion

    #region Variables
    /// <summary>
    /// Holds only the filled slots that were added here. Padding slots and guild helpers marked in
    /// use are parented to the grid but left out.
    /// </summary>
    [HideInInspector]
    public List<DynamicSlot> listInvenSlot = new List<DynamicSlot>();


    private int cur_column_count = COLUMN_COUNT;
    private int cur_row_count = ROW_COUNT;
    #endregion

    #region Private Methods

    /// <summary>
    /// The helper flag takes priority; for helpers the party type is ignored.
    /// </summary>
    private void RefreshEltCount(bool isHelper, PartyType type)
    {
        if(isHelper)
        {
            cur_column_count = COLUMN_COUNT_HELPER;
            cur_row_count = ROW_COUNT_HELPER;
        }
        else
        {
            int tmp_col_cnt = COLUMN_COUNT;
            int tmp_row_cnt = ROW_COUNT;
            switch(type)
            {
                case PartyType.LettiArena:
                    {
                        tmp_col_cnt = COLUMN_COUNT_LETTI;
                        tmp_row_cnt = ROW_COUNT_LETTI;
                    }
                    break;
                case PartyType.Spirit:
                    {
                        tmp_col_cnt = COLUMN_COUNT_SPIRIT;
                        tmp_row_cnt = ROW_COUNT_SPIRIT;
                    }
                    break;
            }

            cur_column_count = tmp_col_cnt;
            cur_row_count = tmp_row_cnt;
        }
    }


    private void _clear_inven_list()
    {
        listInvenSlot.Clear();

        // Destroy is deferred to the end of the frame, so childCount does not shrink during this
        // loop.
        for (int i = 0; i < rtScrollRect.childCount; ++i )
        {
            Destroy(rtScrollRect.GetChild(i).gameObject);
        }
    }

    public void SetList(PartyType partyType, List<JClass.JUnitInfo> listInven, string slotPrefabName, DynamicSlot.ESlotType eSlotType)
    {
        _clear_inven_list();

        int cursor = 0;

        
        for (int i = 0; i < listInven.Count; ++i)
        {
            DynamicSlot elt = CreateSlot(i, slotPrefabName, false, partyType);
            elt.slotType = eSlotType;
            elt.SetUnitUID(listInven[i].m_nUnitUID);
            elt.SetImmuneInfo(partyType);
            elt.SetTodayHeroText(partyType);
            elt.Optimize();
            listInvenSlot.Add(elt);

            // Tutorial tags go on units not yet in the party, numbered from SelectUnit1. They are
            // given to at most 3 − party count such units: with one member already, only
            // SelectUnit1 and SelectUnit2 are given.
            if (partyType == PartyType.Military && !Info.partyList.IsExist(listInven[i].m_nUnitUID))
            {
                if (cursor < 3 - Info.partyList.GetPartyCount())
                {
                    cursor++;
                    elt.gameObject.AddComponent<TutorialTag>().SetTag("SelectUnit" + cursor);
                }
            }
        }



        _set_list(listInven.Count, false, partyType);
    }

    public void SetGuildHelperList(List<JClass.JHelperUnitInfo> listInven, List<JClass.JHelperUnitInfo> listExcept,string slotPrefabName, DynamicSlot.ESlotType eSlotType)
    {
        _clear_inven_list();

        for (int i = 0; i < listInven.Count; ++i)
        {
            DynamicSlot elt = CreateSlot(i, slotPrefabName, true,PartyType.None);
            elt.slotType = eSlotType;
            elt.SetHelperUnitInfo(listInven[i], listInven[i].m_strNick);
            // A helper found in listExcept is shown as in use (UI0033). The continue skips
            // Optimize and leaves it out of listInvenSlot.
            if (listExcept.Find(delegate(JClass.JHelperUnitInfo obj) { return obj.m_nUnitUID == listInven[i].m_nUnitUID; }) != null)
            {
                elt.ShowOtherIcon(false);
                elt.SetOnUse(true, STR.Get("UI0033"));
                continue;
            }

            elt.Optimize();
            listInvenSlot.Add(elt);
        }

        // Padding counts from the full list size, in-use helpers included, so they keep their grid
        // positions.
        _set_list(listInven.Count,true, PartyType.None);
    }

    public void SetTowerHelperList(List<JClass.JTowerHelperInfo> listInven, string slotPrefabName, DynamicSlot.ESlotType eSlotType)
    {
        _clear_inven_list();

        for (int i = 0; i < listInven.Count; ++i)
        {
            DynamicSlot elt = CreateSlot(i, slotPrefabName, true,PartyType.None);
            elt.slotType = eSlotType;
            elt.SetTowerHelperInfo(listInven[i]);
            elt.SetImmuneInfo(PartyType.TWR_Battle);
            elt.Optimize();
            listInvenSlot.Add(elt);
        }

        _set_list(listInven.Count, true, PartyType.None);
    }

    public void SetAIList(PartyType partyType, List<JClass.JUnitInfo> listInven, string slotPrefabName, DynamicSlot.ESlotType eSlotType)
    {
        _clear_inven_list();

        for (int i = 0; i < listInven.Count; ++i)
        {
            DynamicSlot elt = CreateSlot(i, slotPrefabName, false, partyType);
            elt.slotType = eSlotType;
            elt.SetUnitInfo(listInven[i]);
            elt.SetImmuneInfo(partyType);
            elt.SetTodayHeroText(partyType);
            elt.Optimize();
            listInvenSlot.Add(elt);
        }

        _set_list(listInven.Count, false, partyType);
    }

    private void _set_list(int inven_cnt, bool isHelper, PartyType type)
    {
        RefreshEltCount(isHelper, type);

        // The grid is padded to whole rows and at least rows×columns cells. With 6×3 and 8 items:
        // max(ceil(8/6)·6 = 12, 18) = 18, so 10 empty slots. With 20 items: max(24, 18) = 24.
        int maxinven = Mathf.Max(
            Mathf.CeilToInt((float)inven_cnt / cur_column_count) * (cur_column_count),
            cur_column_count * cur_row_count);
        for (int i = inven_cnt; i < maxinven; ++i)
        {
            CreateSlot(i, "EmptySlot", isHelper,type);
        }
        
        if (listInvenSlot.Count > 0)
        {
            // Slot positions are negative going down, so the content height is the last listed
            // slot's bottom edge, made positive, plus padding. Padding slots are not part of
            // listInvenSlot.
            RectTransform lastSlot = (RectTransform)listInvenSlot[listInvenSlot.Count - 1].transform;
            float lastSlotPositionY = lastSlot.anchoredPosition.y - (lastSlot.rect.height / 2.0f);
            float bottom_padding = isHelper ? 60 : 10;
            rtScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -lastSlotPositionY + bottom_padding);
        }
        else
        {
            rtScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 100); //low limit
        }
    }

    public void ResetScrollGroup()
    {
        ScrollBarPos.Set(scrollGroup, ScrollBarPos.EScrollBarPos.Top);
    }

    /// <summary>
    /// Instantiates a prefab and places it at cell idx of the current grid. The slot width is
    /// derived from the scroll view's width.
    /// </summary>
    private DynamicSlot CreateSlot(int idx, string slotPrefabName, bool isHelper,PartyType type)
    {
        GameObject eltObj = Instantiate(UIContainer.single.Get(slotPrefabName));
        eltObj.name = "Elt" + idx.ToString("000");
        RectTransform rt = (RectTransform)eltObj.transform;

        if (isHelper)
        {
            eltObj.transform.FindChild("FrameOutline").gameObject.SetActive(true);
        }

        // Called per slot so the column count is right before _set_list runs.
        RefreshEltCount(isHelper, type);

        float max_scroll_width = scrollGroup.GetComponent<RectTransform>().rect.width;
        float default_scroll_padding = 28f;

        float helper_padding_ratio = isHelper ? 4.0f : 1.0f;
        // The gap is width/(11·cols+1)/2, multiplied by 4 for helpers. With width 1000 and 6
        // columns: 1000/67/2 ≈ 7.46.
        float interval_x = (max_scroll_width / ((11.0f * cur_column_count) + 1.0f)) / 2.0f * helper_padding_ratio;
        float interval_y = interval_x + (isHelper ? 40.0f : 0.0f);

        // Continuing that example: floor((1000 − 7.46·7 − 28)/6) = floor(153.3) = 153.
        int slot_width = Mathf.FloorToInt((max_scroll_width - interval_x * (cur_column_count + 1) - default_scroll_padding) / cur_column_count);
        // The first column's offset from the centre uses the whole-number half of (cols − 1) gaps.
        // For 6 columns: −(153·2.5 + 7.46·2) ≈ −397.4.
        float start_x = -1f * (slot_width * (cur_column_count - 1)/2f + interval_x * (int)((cur_column_count - 1) / 2));
        float start_y = -interval_x;

        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, slot_width);
        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, slot_width);
        rt.SetParent(rtScrollRect);
        UtilSys.JUtil.InitTransform(rt);
        float posX = start_x + (idx % cur_column_count) * (rt.rect.width + interval_x);
        // The row is idx divided by the column count, using integer division. Each row steps down
        // by the slot height plus interval_y, starting interval_x below the top.
        float posY = start_y - (rt.rect.height / 2.0f) - Mathf.FloorToInt(idx / cur_column_count) * (rt.rect.height + interval_y);
        // The anchor is top-centre, so x is measured from the centre and y downward from the top
        // edge.
        rt.anchorMin = new Vector2(0.5f, 1.0f);
        rt.anchorMax = new Vector2(0.5f, 1.0f);
        rt.anchoredPosition = new Vector2(posX, posY);
        

        return rt.GetComponent<DynamicSlot>();
    }

    //스피릿에서 사용되는 디테일 리스트 세팅.
    public void SetSpiritList(PartyType partyType, List<JClass.JSpiritInfo> listInven, string slotPrefabName, DynamicSlot.ESlotType eSlotType)
    {
        _clear_inven_list();

        for (int i = 0; i < listInven.Count; ++i)
        {
            DynamicSlot elt = CreateSlot(i, slotPrefabName, false, partyType);
            elt.slotType = eSlotType;
            elt.SetSpiritUID(listInven[i].m_nSpiritUID);
            elt.Optimize();
            listInvenSlot.Add(elt);
        }

        _set_list(listInven.Count, false, partyType);
    }
    #endregion
}
