/*
 * Shows servers ten per page with page tabs. Awake collects the ten server slots and builds the
 * tabs. Start orders the servers with active ones first and opens the page that holds the selected
 * server. RefreshServerList fills the slots for curPageIdx, and SelectPage switches pages. Slots
 * with no server get UID -1.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using JClass;
using JDict;
public class PageServerList : PageTiny
{
    public static PageServerList obj;

    public GameObject objServerPageElt;

    private List<ServerListElt> serverList = new List<ServerListElt>();
    private ServerListElt recentServer;
    private ServerListElt recommendServer;
    private RectTransform rtPageScrollRect;

    private List<ServerPageElt> pageList = new List<ServerPageElt>();
    private int curPageIdx = 0;

    private List<short> serverSort = new List<short>();

    private void OnEnable()
    {
        PageServerList.obj = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (PageServerList.obj == this)
            PageServerList.obj = null;
    }

    protected override void Awake()
    {
        base.Awake();

        Smart.BeginSearch(this);

        this.rtPageScrollRect = (RectTransform)Smart.CHILD("Board/ServerPage/ScrollGroup/ScrollRect");
        this.recentServer = Smart.CHILD<ServerListElt>("Board/RecommendServer/Server1");
        this.recommendServer = Smart.CHILD<ServerListElt>("Board/RecommendServer/Server2");
        for(int i=0; i<10; ++i)
        {
            this.serverList.Add(Smart.CHILD<ServerListElt>("Board/ServerList/Server" + (i + 1).ToString()));
        }
        Smart.OUT();

        this.objServerPageElt.SetActive(false);

        float height = 8.0f;
        // The page count rounds up, so 23 servers give 3 pages. At least six tab objects are made;
        // the extras get index -1 and are left out of pageList.
        int count = Mathf.CeilToInt((Info._dictServers.Count / 10.0f));
        int CREATE_COUNT = Mathf.Max(count, 6);
        for (int i = 0; i < CREATE_COUNT; ++i)
        {
            // Tabs are numbered in reverse: with 3 pages, tabs 0, 1 and 2 show pages 2, 1 and 0.
            int index = count - i - 1;
            if (i >= count)
            {
                index = -1;
            }

            GameObject obj = (GameObject)Instantiate(this.objServerPageElt);
            obj.name = "Page" + i;
            obj.SetActive(true);
            RectTransform rt = (RectTransform)obj.transform;
            rt.SetParent(rtPageScrollRect);
            UtilSys.JUtil.InitTransform(rt);
            // Each tab is stacked below the previous one, with its center at (i + 0.5) heights
            // plus an 8-unit margin.
            rt.anchoredPosition = Vector2.up * -((rt.rect.height * (i + 0.5f)) + 8.0f);
            if (-1 != index)
            {
                // Only real pages add to the content height, which gives 8 + pages * height + 8.
                height += rt.rect.height;
            }

            ServerPageElt spe = obj.GetComponent<ServerPageElt>();
            spe.SetPage(index);

            if(i < count)
            {
                this.pageList.Add(spe);
            }
        }
        this.rtPageScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height + 8.0f);
    }

    protected override void Start()
    {
        base.Start();

        // A last-login UID below 1 means there is no recent server.
        if(Info._sLastLoginServer < 1)
        {
            recentServer.SetNoRecentServer();
        }
        else
        {
            recentServer.SetServerUID(Info._sLastLoginServer);
        }
        recentServer.objSelect.SetActive(false);

        recommendServer.SetServerUID(Info._sRecommendServerUID);
        recommendServer.objSelect.SetActive(false);

        List<short> listActive = new List<short>();
        List<short> listBusy = new List<short>();
        foreach(KeyValuePair<short, List<Info.ServerInfo>> pair in Info._dictServers)
        {
            // Servers with no info entries are left out of the ordering, and activity is judged by
            // the first entry.
            if (0 == pair.Value.Count)
                continue;

            if(pair.Value[0].bIsActive)
            {
                listActive.Add(pair.Key);
            }
            else
            {
                listBusy.Add(pair.Key);
            }
        }

        // Active servers come first, then the rest, each group keeping the dictionary's
        // enumeration order.
        for(int i = 0; i < listActive.Count; ++i)
        {
            this.serverSort.Add(listActive[i]);
        }
        
        for(int i = 0; i < listBusy.Count; ++i)
        {
            this.serverSort.Add(listBusy[i]);
        }

        int saveSelect = Info._sSelectServerUID;
        // saveSelect becomes the selected server's 1-based position, or stays the UID itself if
        // the server is not listed. Position 15 opens page 1.
        for(int i=0; i<this.serverSort.Count; ++i)
        {
            if (Info._sSelectServerUID != serverSort[i])
                continue;

            saveSelect = i + 1;
            break;
        }

        curPageIdx = Mathf.FloorToInt((saveSelect - 1) / 10f);
        RefreshServerList();
    }

    public void SelectPage(int pageIdx)
    {
        curPageIdx = pageIdx;
        RefreshServerList();
    }

    private void RefreshServerList()
    {
        for(int i=0; i<this.pageList.Count; ++i)
        {
            this.pageList[i].RefreshSelect(curPageIdx);
        }

        // The number of servers on this page: 23 servers on page 2 give 3.
        int cnt = Mathf.Min(Info._dictServers.Count - (curPageIdx * 10), 10);

        for(int i=0; i<this.serverList.Count; ++i)
        {
            // Slots are filled in reverse. On page 2 with 3 servers, slot 0 takes position 23 and
            // slot 2 takes 21. Slot 3 gives 20, which belongs to the previous page and is cleared.
            int index = (curPageIdx * 10) + cnt - i;
            short serverUID = -1;
            if(0 < index && index <= serverSort.Count)
            {
                serverUID = serverSort[index - 1];
            }

            // serverSort can be shorter than the dictionary; positions past its end give UID -1
            // and fail the lookup.
            if((curPageIdx * 10) < index && Info._dictServers.ContainsKey(serverUID))
            {
                // While a transfer server is set, only that server keeps its slot.
                if(0 < Info._sTransferServer && Info._sTransferServer != serverUID)
                {
                    this.serverList[i].SetServerUID(-1);
                }
                else
                {
                    this.serverList[i].SetServerUID(serverUID);
                }
            }
            else
            {
                this.serverList[i].SetServerUID(-1);
            }
        }
    }
}
