/*
 * Shows the reward table for one ranked content, ten rows per page, and highlights the row that
 * holds the player's own rank. SetContentsReward(EContentType) builds m_rankList from that
 * content's reward keys, FindMyRank locates the player's row and page, and RefreshList rebuilds
 * the visible rows and the paging buttons. Lenus works differently: its list mixes rank keys up to
 * a cutline with league group values beyond it, and rows past the cutline are matched by league.
 * NextPage and PrevPage move start_idx by one page and redraw.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;
using JClass;
using FenviDex;
using JDefine;
using JDict;
using UtilSys;
using ContainerSys;

public class PageContentsRewardList:PageTiny
{
    public const int CUTLINE_RANKER=10;
    public const int GROUP_COUNT=10;
    private const int MAX_ROW_COUNT=10;
    public static PageContentsRewardList obj;

    public RectTransform rtBoard;

    public Text txtTitle;
    public Text txtPageIdx;
    public Button btnNextPage;
    public Button btnPrevPage;
    public Button btnShowRank;
    

    public ScrollRect srScrollGroup;
    public RectTransform rtRankList;
    public ContentsRewardElt myRewardElt;

    /// <summary>
    /// Index in m_rankList of the first visible row; FindMyRank and paging keep it at multiples of
    /// MAX_ROW_COUNT.
    /// </summary>
    private int start_idx;
    private EContentType m_eRewardType;
    /// <summary>
    /// Index in m_rankList of the player's row, or -1 when no row matches.
    /// </summary>
    private int selectedIdx=-1;

    /// <summary>
    /// Ordered row keys: for most contents each is the first rank of a reward bracket; for Lenus
    /// each is a rank or a league group value.
    /// </summary>
    private List<int> m_rankList=new List<int>();
    private List<ContentsRewardElt> m_listRewarElt=new List<ContentsRewardElt>();

    void OnEnable()
    {
        obj = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (obj == this)
            obj = null;
    }

    public void SetContentsReward(EContentType type)
    {
        m_eRewardType=type;
        int myRank=-1;
        int myLeague=-1;

        switch(m_eRewardType)
        {
            case EContentType.eTower:
                txtTitle.text=STR.Get("UI1461");
                myRank=PageTower.infoToday.m_jSeasonoinfo.m_nBestRank;
                m_rankList=Info.Reward.m_dictRewardTower.Keys.ToList();
                // A sentinel one past the last bracket's maximum rank lets FindMyRank test the
                // last real bracket with its i+1 check; it is removed again before the rows are
                // built.
                m_rankList.Add(Info.Reward.m_dictRewardTower.Values.Last().m_nRankMax+1);
                break;
            case EContentType.eArena:
                txtTitle.text=STR.Get("UI1635");
                myRank=PageArena.jMyInfo.m_nRank;
                m_rankList=Info.Reward.m_dictRewardArena.Keys.ToList();
                m_rankList.Add(Info.Reward.m_dictRewardArena.Values.Last().m_nRankMax+1);
                break;
            case EContentType.eLettiArena:
                txtTitle.text=STR.Get("UI1648");
                myRank=PageLettiArena.myRank;
                m_rankList=Info.Reward.m_dicRewardLetti.Keys.ToList();
                m_rankList.Add(Info.Reward.m_dicRewardLetti.Values.Last().m_nRankMax+1);
                break;
            case EContentType.eLenus:
                txtTitle.text=STR.Get("UI1068");
                myRank=Info.lenusMyRankInfo.m_nRank;
                myLeague=Info.lenusMyRankInfo.m_byLeague;

                // Lenus keys: group value 1 is added as is; group value 2 expands into single
                // ranks up to CUTLINE_RANKER and then steps of 10 up to the cutline; groups above
                // the cutline add their value once.
                int key=0;
                foreach(KeyValuePair<byte,int> dic in Info.Reward.dicLenusLeagueGroup)
                {
                    if(dic.Value==1)
                    {
                        key=dic.Value;
                        m_rankList.Add(key);
                    }
                    else if(dic.Value==2)
                    {
                        key=dic.Value;
                        // Example: with a cutline of 100, (100 - 10) / 10 is 9, so max is 18 and
                        // the loop adds 2 to 10 and then 11, 21 and so on up to 91.
                        int max=CUTLINE_RANKER + Mathf.CeilToInt((float)((Info.Reward.m_nRewardLenusCutLineRank-CUTLINE_RANKER)/GROUP_COUNT))-1;
                        for(int i=0;i<max;i++)
                        {
                            m_rankList.Add(key);
                            if(key <= CUTLINE_RANKER)
                                key++;
                            else if(key>CUTLINE_RANKER && key < Info.Reward.m_nRewardLenusCutLineRank)
                                key+=10;
                        }
                    }
                    else if(dic.Value>Info.Reward.m_nRewardLenusCutLineRank)
                    {
                        key=dic.Value;
                        m_rankList.Add(key);
                        key++;
                    }
                }
                break;
            case EContentType.eWorldRaid:
                txtTitle.text=STR.Get("UI1915");
                myRank=PageRaid.worldRaidMyRank;
                m_rankList=Info.Reward.m_dicRewardWorldRaid.Keys.ToList();
                m_rankList.Add(Info.Reward.m_dicRewardWorldRaid.Values.Last().m_nRankMax+1);
                break;
            case EContentType.eHeltantDef:
                txtTitle.text=STR.Get("UI2006");
                myRank=PageHeltantDefence.nRank;
                m_rankList=Info.Reward.m_dicRewardHelDef.Keys.ToList();
                m_rankList.Add(Info.Reward.m_dicRewardHelDef.Values.Last().m_nRankMax+1);
                break;
        }


        // The rank button appears only for the tower, where OnShowRank asks for the tower ranking.
        btnShowRank.gameObject.SetActive(m_eRewardType == EContentType.eTower);

        CalcStandardWidth();

        // Runs while the sentinel is still in the list, so the last bracket can be matched.
        FindMyRank(myRank,myLeague);

        if(m_eRewardType != EContentType.eLenus)
            m_rankList.RemoveAt(m_rankList.Count-1);

        RefreshList(true);

        myRewardElt.SetInfo(myRank,m_eRewardType,myLeague);
        RectTransform rtMyReward=myRewardElt.transform as RectTransform;
        // The player's own row is set 40 units narrower than its anchor span.
        rtMyReward.sizeDelta=new Vector2(-40f,rtMyReward.sizeDelta.y);
    }

    /// <summary>
    /// Resets ContentsRewardElt's standard width, then fills one throwaway element for rank 1 with
    /// the current type and destroys it; the width read later through GetRewardEltWidth comes from
    /// ContentsRewardElt.
    /// </summary>
    private void CalcStandardWidth()
    {
        ContentsRewardElt.InitStandardWidth();

        GameObject objInfo=UnityEngine.Object.Instantiate(UIContainer.single.Get("ContentsRewardElt")) as GameObject;
        RectTransform rtInfo=(RectTransform)objInfo.transform;
        rtInfo.SetParent(rtRankList);
        rtInfo.InitTransform();

        ContentsRewardElt script=objInfo.GetComponent<ContentsRewardElt>();
        script.SetInfo(1,m_eRewardType);
        UnityEngine.Object.Destroy(objInfo);
    }

    private void FindMyRank(int rank,int league)
    {
        // A rank of -1 leaves selectedIdx and start_idx as they were.
        if(rank == -1)
            return;

        int maxScore=0;
        for(int i=0;i<m_rankList.Count;i++)
        {
            if(m_eRewardType==EContentType.eLenus)
            {
                // At or below the cutline, the chosen row is the one whose rank info has the
                // highest m_nRank not above the player's rank, so the loop keeps scanning instead
                // of stopping at the first hit.
                if(m_rankList[i]<=Info.Reward.m_nRewardLenusCutLineRank
                    && rank<=Info.Reward.m_nRewardLenusCutLineRank)
                {
                    JDictLenusRankInfo info=null;
                    Info.Reward.m_dictLenusRankInfo.TryGetValue(m_rankList[i],out info);
                    if(info.m_nRank<=rank && info.m_nRank>maxScore)
                    {
                        maxScore=info.m_nRank;
                        // The page start is the row index rounded down to a multiple of
                        // MAX_ROW_COUNT; for example, row 23 gives start 20.
                        if(i >= MAX_ROW_COUNT)
                            start_idx=Mathf.FloorToInt(i/MAX_ROW_COUNT)*MAX_ROW_COUNT;
                        else
                            start_idx=0;
                        selectedIdx=i;
                    }
                }
                else if(m_rankList[i]>Info.Reward.m_nRewardLenusCutLineRank
                   && rank>Info.Reward.m_nRewardLenusCutLineRank)
                {
                    JDictLenusLeagueInfo info=null;
                    // Above the cutline, each row's league is found by matching its value to a
                    // league group, and the first row of the player's league is chosen.
                    foreach(KeyValuePair<byte,int> dic in Info.Reward.dicLenusLeagueGroup)
                    {
                        if(m_rankList[i]==dic.Value)
                        {
                            Info.Reward.m_dictLenusLeagueInfo.TryGetValue(dic.Key,out info);
                            break;
                        }
                    }

                    if(info.m_byLeagueID == league)
                    {
                        if(i >= MAX_ROW_COUNT)
                            start_idx=Mathf.FloorToInt(i/MAX_ROW_COUNT)*MAX_ROW_COUNT;
                        else
                            start_idx=0;
                        selectedIdx=i;
                        break;
                    }
                }
            }
            else
            {
                // For other contents, a row matches when it equals the rank or when the rank lies
                // strictly between it and the next key; for example, keys 1, 2, 3, 11, 21 with
                // rank 15 pick row 3. The sentinel at the end is never chosen.
                if(i < m_rankList.Count-1)
                {
                    if(m_rankList[i]==rank)
                    {
                        start_idx=0;
                        selectedIdx=i;
                    }
                    else if(rank>m_rankList[i] && rank<m_rankList[i+1])
                    {
                        if(i>=MAX_ROW_COUNT)
                            start_idx=Mathf.FloorToInt(i/MAX_ROW_COUNT)*MAX_ROW_COUNT;
                        else
                            start_idx=0;
                        selectedIdx=i;
                    }

                    if(selectedIdx!=-1)
                        break;
                }
            }
        }
    }

    /// <summary>
    /// first is true only for the initial build, when the view scrolls to the player's row.
    /// </summary>
    private void RefreshList(bool first=false)
    {
        SetContentsReward(first);
        RefreshButtonEnable();
    }

    private void SetContentsReward(bool first)
    {
        // Builds up to MAX_ROW_COUNT rows starting at start_idx, after destroying the old ones.
        int maxRow=Mathf.Clamp(m_rankList.Count-start_idx,0,MAX_ROW_COUNT);

        UnityEngine.GameObject objBoard=null;
        for(int i=0;i<rtRankList.childCount;i++)
        {
            objBoard=rtRankList.GetChild(i).gameObject;

            // Destroy takes effect at the end of the frame, so the loop over childCount still
            // reaches every old row.
            if(objBoard!=null)
                UnityEngine.Object.Destroy(objBoard);
        }

        m_listRewarElt.Clear();

        int m_nMoveIndex=0;
        float lastYPos=0;
        for (int i=0;i<maxRow;i++)
        {
            GameObject objInfo=UnityEngine.Object.Instantiate(UIContainer.single.Get("ContentsRewardElt")) as GameObject;
            RectTransform rtInfo=(RectTransform)objInfo.transform;
            rtInfo.SetParent(rtRankList);
            rtInfo.InitTransform();

            // Rows for contents other than Lenus are made 10 units shorter.
            if(m_eRewardType != EContentType.eLenus)
                rtInfo.sizeDelta=new Vector2(rtInfo.sizeDelta.x,rtInfo.sizeDelta.y-10f);

            rtInfo.anchorMin = new Vector2(0.5f, 1f);
            rtInfo.anchorMax = new Vector2(0.5f, 1f);
            // Rows are spaced 1.1 row heights apart from the top; with height 100 they sit at -55,
            // -165 and -275, and lastYPos ends at the last row's bottom edge, -330 for three rows.
            rtInfo.anchoredPosition = new Vector2(0f, -(i+0.5f) * rtInfo.rect.height*1.1f);

            int rank=m_rankList[start_idx + i];
            ContentsRewardElt script=objInfo.GetComponent<ContentsRewardElt>();
            script.SetInfo(rank,m_eRewardType);

            // The selected row is remembered for scrolling only on the first build, so later pages
            // scroll to the top.
            if(first && selectedIdx == (start_idx+i))
                m_nMoveIndex=i;

            if(selectedIdx==(start_idx+i))
                script.m_objSelected.SetActive(true);

            m_listRewarElt.Add(script);
            
            lastYPos = rtInfo.anchoredPosition.y - 0.5f * rtInfo.rect.height*1.1f;
        }

        float eltWidth=m_listRewarElt[0].GetRewardEltWidth();
        // The board width follows the first row's reward width plus 115, and the list height is
        // the depth of the last row's bottom edge.
        this.rtBoard.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, eltWidth + 115f);
        this.rtRankList.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -lastYPos);
        
        // A normalized position of 1 is the top; for example, 10 rows with the player at row 9
        // give 1 - 9/9 = 0, the bottom.
        this.srScrollGroup.verticalNormalizedPosition = maxRow > 1 ? 1f - (float) m_nMoveIndex/(float)(maxRow-1) : 1f;
    }

    private void RefreshButtonEnable()
    {
        // Index of the last visible key; for example, 23 keys with start 20 give 22.
        int endIdx=Mathf.Min(start_idx + 10, m_rankList.Count()) - 1;

        if(m_eRewardType==EContentType.eLenus)
        {
            string stBtn=GetLenusButtonStr(start_idx);
            string edBtn=GetLenusButtonStr(endIdx,true);

            txtPageIdx.text=stBtn+" - "+edBtn;
        }
        else
        {
            int stRank=m_rankList[start_idx];
            // The end label shows the maximum rank of the last visible bracket, taken from
            // GetMaxRankBasedOnType.
            int edRank=Info.Reward.GetMaxRankBasedOnType(m_rankList[endIdx],m_eRewardType);

            txtPageIdx.text = STR.Get("UI0474", stRank.ToString())+" - "+STR.Get("UI0474", edRank.ToString());
        }
        
        // Next is enabled while keys remain past this page, and Prev while this page is not the
        // first.
        Info.SetButtonEnable(btnNextPage, start_idx + MAX_ROW_COUNT < m_rankList.Count, true);
        Info.SetButtonEnable(btnPrevPage, start_idx > 0, true);
    }

    /// <summary>
    /// Above the cutline the label is a league score: normally the minimum score, but a league
    /// whose minimum is 0 shows its maximum unless it is the last entry on the page. At or below
    /// the cutline the label is the rank itself, and an unmatched league returns an empty string.
    /// </summary>
    private string GetLenusButtonStr(int idx,bool last=false)
    {
        int score=0;
        JDictLenusLeagueInfo leagueInfo=null;
        if(m_rankList[idx]>Info.Reward.m_nRewardLenusCutLineRank)
        {
            foreach(KeyValuePair<byte,int> dic in Info.Reward.dicLenusLeagueGroup)
            {
                if(m_rankList[idx]==dic.Value)
                    leagueInfo=Info.Reward.GetLenusLeagueInfo(dic.Key);
            }

            if(leagueInfo==null)
                return string.Empty;

            if(leagueInfo.m_nScoreMin == 0 && !last)
                score=leagueInfo.m_nScoreMax;
            else
                score=leagueInfo.m_nScoreMin;

            return STR.Get("UI0434", score.ToString());
        }
        else
        {
            score=m_rankList[idx];
            return STR.Get("UI0474", score.ToString());
        }
    }

    public void NextPage()
    {
        start_idx += MAX_ROW_COUNT;
        this.RefreshList();
    }

    public void PrevPage()
    {
        // Clamped so the start never goes below 0.
        start_idx = Mathf.Max(0, start_idx - MAX_ROW_COUNT);
        this.RefreshList();
    }

    public void OnShowRank()
    {
        JNetClient.Obj.TowerRank();
    }
}
