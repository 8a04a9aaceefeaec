/*
 * Shows the result of a sweep. SetResult closes or flags related pages first, then starts a
 * coroutine that updates account exp and gold, refreshes dungeon and zone pages and lays out up to
 * six bonus consume-item slots. After waiting on doStart, it adds one row per drop to a scroll
 * list, growing the content and scrolling to the bottom with a short animation per row.
 * alreadyClose links SetResult to ExcuteCommand: when it is set, closing this page also calls
 * PageItemUpgrade.obj.ReturnMatListSlot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UtilSys;
using JClass;
using UnityEngine.UI;
using UnitySlot;

public class PageSweepResult : PageTiny
{
    public static PageSweepResult obj;

    //------------------------------------------------------------------------
    ScrollRect scrollRect;
    /// <summary>
    /// Scroll content whose height is grown as each drop row is added.
    /// </summary>
    RectTransform trScrollRect;

    RectTransform trResultGroup;
    /// <summary>
    /// Shown until the first bonus slot is created.
    /// </summary>
    GameObject objResultEmpty;
    //------------------------------------------------------------------------
    bool alreadyClose = false;
    //------------------------------------------------------------------------
    void OnEnable()
    {
        obj = this;
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (obj == this) obj = null;
    }

    protected override void Awake()
    {
        base.Awake();  // tiny게임 오브젝트를 검색 설정함

        //---------------------------------------------------------------------
        Smart.BeginSearch(this);

        scrollRect = Smart.CHILD<ScrollRect>("Board/Inner/ScrollGroup");
        trScrollRect = Smart.CHILD<RectTransform>("Board/Inner/ScrollGroup/ScrollRect");

        trResultGroup = Smart.CHILD<RectTransform>("Board/ResultGroup");

        objResultEmpty = Smart.CHILD("Board/ResultGroup/Empty").gameObject;
        //---------------------------------------------------------------------
    }

    public override void ExcuteCommand(string cmd)
    {
        switch (cmd)
        {
            case "back":
            case "close_page":
                // alreadyClose is set in SetResult when the upgrade page needs no more material.
                if (alreadyClose && PageItemUpgrade.obj)
                    PageItemUpgrade.obj.ReturnMatListSlot();
                break;
        }
        // The base command runs for every command, after the extra step above.
        base.ExcuteCommand(cmd);
    }

    public void SetResult(short sDunID, List<JDropInfo> listDrop
        , int nGold, int nExp, short sUseSweep, List<JClass.JConsumeItemInfo> listConsumeItemAddReward)
    {
        if (PageGuildTribute.obj && Info.curSelTributeItem.m_sItemID != -1
            && Info.CheckEnoughTribueteItem(Info.curSelTributeItem, true)) 
        {
            PageGuildTribute.obj.RemovePage();
        }

        if (PageItemUpgrade.obj && PageItemUpgrade.obj.objPanelGainInfo.activeSelf)
        {
            int nMatCount = Info.GetNeedComposeItemCount(EMoneyType.eItemPiece, Info.curSelEvoItemID, Info.curSelEvoMatItemID);
            // Zero or less material needed: a system message is shown, and closing this page will
            // also reset the upgrade page's material slots.
            if (nMatCount <= 0)
            {
                PageMgr.AddSystemMessage("UI2045", string.Empty, string.Empty, string.Empty);
                alreadyClose = true;
            }
        }
        

        StartCoroutine(SetResult_(sDunID, listDrop, nGold, nExp, sUseSweep, listConsumeItemAddReward));
    }
    IEnumerator SetResult_(short sDunID, List<JDropInfo> listDrop
        , int nGold, int nExp, short sUseSweep, List<JClass.JConsumeItemInfo> listConsumeItemAddReward)
    {
        //---------------------------------------------------------------------
        int nGainExp = nExp - Info.jAccountInfo.m_nExp;
        // nExp and nGold are new totals, so gains are differences from the values still stored;
        // they must be computed before the totals are written below.
        int nGainGold = nGold - Info.jAccountInfo.m_nGold;

        // Per-sweep values use integer division and truncate: a gold gain of 250 over 3 sweeps
        // shows 83 each. sUseSweep must be nonzero.
        int nDivExp = nGainExp / sUseSweep;
        int nDivGold = nGainGold / sUseSweep;

        Info.jAccountInfo.m_nExp = nExp;
        Info.jAccountInfo.m_nGold = nGold;
        //---------------------------------------------------------------------
        if (PageDunInfo.obj && !GainElt.sweepREQ)
            PageDunInfo.obj.RefreshTotSweepCnt();

        if (PageSelectZone.obj)
        {
            JDict.EDunType eDunType = Info.Dungeon.GetDunType(sDunID);
            if (eDunType == JDict.EDunType.eDunElite || eDunType == JDict.EDunType.eDunHell)
                PageSelectZone.obj.UpdateClearCnt(eDunType, sDunID);
        }

        objResultEmpty.SetActive(true);

        // At most six bonus items are shown; an entry with a zero count is skipped but keeps its
        // index, leaving a gap in the row.
        for (int i = 0; i < 6; ++i )
        {
            if (i >= listConsumeItemAddReward.Count)
                break;
            
            short id = listConsumeItemAddReward[i].m_sConsumeItemID;
            int cnt = listConsumeItemAddReward[i].m_nConsumeItemCnt;

            if (cnt <= 0) continue;

            GameObject objElt = (GameObject)GameObject.Instantiate(UIContainer.single.Get("DynamicSlot")) as GameObject;
            objElt.name = "Elt" + listDrop.Count.ToString("000");
            RectTransform rt = (RectTransform)objElt.transform;
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 130);
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 130);
            rt.SetParent(trResultGroup);

            JUtil.InitTransform(rt);

            // Slots sit 138 apart starting at -276: index 0 at -276, index 2 at 0.
            float x = -276.0f + (rt.rect.width + 8.0f) * i;
            rt.anchoredPosition = new Vector2(x, 0.0f);

            DynamicSlot slot = rt.GetComponent<DynamicSlot>();

            slot.SetBtnEnable(false);
            slot.SetConsumeItemID(id, cnt);

            TooltipCreator.Add(slot);
            
            JDict.JDictConsumeItemInfo dictCon = Info.ConsumeItem.GetConsumeItem(id);
            if(dictCon != null && dictCon.m_byType == (int)JConsumeItemClassify.EXP_POTION)
            {
                slot.gameObject.AddComponent<TutorialTag>().SetTag(TutorialTag.ID.ExpPotion);
            }

            objResultEmpty.SetActive(false);
        }

        while (!doStart) yield return null;

        //---------------------------------------------------------------------
        float preScrollPosY = 0.0f, fScrollPosY = 0.0f;

        // Drop rows are added only after the wait on doStart above.
        for (int i = 0; i < listDrop.Count; ++i)
        {
            GameObject objElt = (GameObject)GameObject.Instantiate(UIContainer.single.Get("SweepResultElt")) as GameObject;
            objElt.name = "Elt" + i.ToString("000");
            RectTransform rt = (RectTransform)objElt.transform;
            rt.SetParent(trScrollRect);

            JUtil.InitTransform(rt);

            // Rows stack down from the top, so the bottom edge of row i is -h * (i + 1), which
            // fScrollPosY keeps.
            float y = -(rt.rect.height / 2.0f) - rt.rect.height * i;
            rt.anchorMin = new Vector2(0.5f, 1.0f);
            rt.anchorMax = new Vector2(0.5f, 1.0f);
            rt.anchoredPosition = new Vector2(12.0f, y);

            preScrollPosY = fScrollPosY;
            fScrollPosY = rt.anchoredPosition.y - rt.rect.height / 2.0f;

            SweepResultElt elt = rt.GetComponent<SweepResultElt>();
            elt.SetItemInfo(listDrop[i], i + 1, nDivExp, nDivGold);
            objElt.SetActive(false);

            float curScrollPosY = preScrollPosY;
            // Content height grows from the previous bottom to the new one over about 0.2 seconds
            // while the view stays at the bottom; with a row height of 100, row 1 moves from -100
            // toward -200 and stops within 5 units.
            while (curScrollPosY > fScrollPosY + 5.0f /* offset */)
            {
                curScrollPosY += (fScrollPosY - preScrollPosY) * Time.deltaTime / 0.2f;
                trScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, curScrollPosY * -1.0f);
                scrollRect.verticalNormalizedPosition = 0.0f;
                yield return null;
            }

            // The row appears once growth stops; the height is then set exactly, the view held at
            // the bottom, and the next row waits 0.1 seconds.
            objElt.SetActive(true);
            trScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, fScrollPosY * -1.0f);
            scrollRect.verticalNormalizedPosition = 0.0f;
            yield return new WaitForSeconds(0.1f);
        }
        //---------------------------------------------------------------------
    }
}
