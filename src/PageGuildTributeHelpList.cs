/*
 * Lists the tribute help requests of other guild members, with a toggle between all requests and
 * only those the player can currently fill. The request list is static and is replaced by SetInfo,
 * so GetReqItemInfo can look up a member's requested item even when no page instance exists.
 * RefreshList rebuilds the scroll content from that list, and RefreshElt updates one member's row
 * in place. Each rebuild also totals the remaining help count into Info.myGuild and rechecks the
 * alarm icons.
 */
using JClass;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UtilSys;

public class PageGuildTributeHelpList : PageTiny
{
    public enum ESortType
    {
        All,
        Valid
    }

    public static PageGuildTributeHelpList obj;
    static List<JGuildTributeReqInfo> m_listReqList = new List<JGuildTributeReqInfo>();
    ESortType m_eSortType;

    List<GuildTributeHelpElt> m_elts = new List<GuildTributeHelpElt>();

    public Toggle tgShowAll;
    public Toggle tgShowValid;
    public RectTransform rtScrollRect;
    public Text txtEmpty;
    
    void OnEnable() { obj = this; }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (obj == this) obj = null;
    }

    public static JGuildTributeItem GetReqItemInfo(int nAccountUID, byte idx)
    {
        // Matches the first request whose account UID is equal; the result is null when no entry
        // exists for that account.
        var reqInfo = m_listReqList.Find(obj =>
        {
            return obj.m_nAccountUID == nAccountUID;
        });

        if (reqInfo == null)
            return null;

        return reqInfo.GetReqItem(idx);
    }

    public void SetInfo(List<JClass.JGuildTributeReqInfo> listReqs)
    {
        m_listReqList = listReqs;

        RefreshList();
    }

    public void RefreshElt(int nAccountUID)
    {
        // 유효한 것만 보기의 경우에는 전체 리프레시
        if (m_eSortType == ESortType.Valid)
        {
            RefreshList();
            return;
        }

        foreach (var elt in m_elts)
        {
            if (elt.accountUID == nAccountUID)
            {                
                elt.RefreshUI();
                break;
            }
        }        
    }

    public void RefreshList()
    {
        m_elts.Clear();

        // Unity defers Destroy until the end of the frame, so childCount does not shrink while
        // this loop runs.
        for(int i = 0; i < rtScrollRect.childCount; i++)
        {
            var Child = rtScrollRect.GetChild(i);

            if (Child != null)
                Destroy(Child.gameObject);
        }

        int i2 = 0;
        int j = 0;
        float before = 0;

        // j<3 은 기본적으로 3개의 항목을 가질 수 있도록 함
        // i < m_listReqList.Count 는 삭제된 항목을 참조하지 않기 위함
        while (i2 < m_listReqList.Count || j < 3)
        {
            JGuildTributeReqInfo info = null;
            if (i2 < m_listReqList.Count)
            {
                info = m_listReqList[i2];
            }
            // The index moves forward before any continue, so skipped entries do not stall the
            // loop.
            i2++;

            // j == 0 인 경우는 유효한 것만 보기에서 아이템이 없을 경우
            if (info == null && j == 0)
                break;

            if (info != null)
            {
                // 자기 자신은 제외
                if (info.m_nAccountUID == Info.jAccountInfo.m_nAccountUID)
                    continue;

                if (m_eSortType == ESortType.Valid)
                {
                    bool bValid = false;
                    // A request passes when at least one of its items is still in the eRequest
                    // state and the player has enough of that item.
                    foreach(var item in info.m_listReqItems)
                    {
                        if (item.m_eState != JGuildTributeItem.EState.eRequest)
                            continue;

                        if(Info.CheckEnoughTribueteItem((EMoneyType)item.m_jNeedItem.m_byRewardType, item.m_jNeedItem.m_sRewardID, item.m_jNeedItem.m_nRewardValue, true))
                        {
                            bValid = true;
                        }
                    }

                    // 요청하기 버튼이 활성화되지 않으면 건너뜀
                    if (!bValid)
                        continue;
                }
            }

            var obj = Instantiate(UIContainer.single.Get("GuildTributeHelpElt"));
            var rt = obj.transform as RectTransform;
            rt.SetParent(rtScrollRect);
            JUtil.InitTransform(rt);

            // Rows stack downward with a 4-unit gap. With a row height of 60, row 0 sits at -4 and
            // row 1 at -68; after two rows, before is -132, which becomes the content height.
            float posY = -4 - (rt.rect.height + 4) * j; 
            rt.anchoredPosition = new Vector2(0, posY);

            var elt = obj.GetComponent<GuildTributeHelpElt>();
            elt.SetInfo(info);
            m_elts.Add(elt);

            before = posY - (rt.rect.height + 4);

            j++;
        }

        rtScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -before);

        // j counts every row placed, padding rows included, so the empty text shows only when no
        // row was created.
        txtEmpty.gameObject.SetActive(j == 0);

        RefreshTributeHelpCount();
    }

    public void OnToggleChanged()
    {
        m_eSortType = tgShowAll.isOn ? ESortType.All : ESortType.Valid;

        RefreshList();
    }

    void RefreshTributeHelpCount()
    {
        short sCount = 0;
        // The total covers the whole request list, including the player's own entry and entries
        // hidden by the Valid filter.
        for (int i = 0; i < m_listReqList.Count; i++)
        {
            sCount += m_listReqList[i].GetRemainCount();
        }

        Info.myGuild.tributeHelpCount = sCount;
        AlarmIcon.CheckAlarms();
    }
}
