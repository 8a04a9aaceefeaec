/*
 * Drives the arena lobby screen. Awake finds its UI elements by path and caches them in row
 * objects. Start fills them from the static jMyInfo and listArenaOtherInfo, which must be assigned
 * before the page starts. The public Refresh methods redraw the player's rank and points, three
 * defence teams, up to three opponents and the remaining play count. Opponent buttons lead to
 * StartArena, which checks the static sCurPlayCnt and stores the chosen opponent in Info before
 * opening party setup; the rank tab pages server-supplied rankings ten at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using UtilSys;
using JClass;

public class PageArena : PageMgr
{
    #region Inner Class

    enum ETabType { eDefence, eRank }
    /// <summary>
    /// UI references for one defence-team row: its label, total battle score text and three unit
    /// slots. listDefence holds one per Party0..Party2 panel, in that order.
    /// </summary>
    class DefenceInfo
    {
        public Text team;
        public Text atk;
        public DynamicSlot slot0;
        public DynamicSlot slot1;
        public DynamicSlot slot2;
    }

    /// <summary>
    /// UI references for one opponent panel. root is the panel transform itself and serves as the
    /// tooltip anchor in RefreshEnemyInfo.
    /// </summary>
    class ArenaEnemyInfo
    {
        public Transform root;
        public DynamicSlot slot;
        public Text nick;
        public Text score;
        public Text atk;
        public Button start;
    }

    #endregion

    /// <summary>
    /// Set in OnEnable and cleared in OnDestroy only while it still points at this instance, so
    /// destroying an older page does not unset a newer one.
    /// </summary>
    public static PageArena obj = null;

    List<DefenceInfo> listDefence = new List<DefenceInfo>();
    List<ArenaEnemyInfo> listEnemy = new List<ArenaEnemyInfo>();

	Text textMyRank;
	Text textMyScore;
	
	TextFit textArenaPt;
    Text textRemainCnt;
    Button btnRefresh;
    Button btnBuy;

    // 중복 플레이 제한을 위해 각 화면(PageWorld, PageArena)별로 플레이 횟수 체크
    public static short sCurPlayCnt;

    /// <summary>
    /// Read in Start without a null check, and also by the static GetShowEnemyTeamCnt and by
    /// PageArenaAuto, so it must be assigned before any of them run.
    /// </summary>
    public static JArenaMyInfo jMyInfo;
    public static List<JArenaOtherInfo> listArenaOtherInfo;
    /// <summary>
    /// The opponent list currently shown, sorted by score, highest first. StartArena and
    /// GetEnemyTeamInfo look opponents up here by account UID.
    /// </summary>
    List<JArenaOtherInfo> listOtherInfo;

    void OnEnable()
    {
        obj = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (obj == (Page)this)
            obj = null;
    }

    protected override void Awake()
    {
        base.Awake();

        Watcher.broken_saved_records = false;
        Watcher.saved_records.Clear();

        // The IN/OUT calls nest in matching pairs and each CHILD path is relative to the innermost
        // IN, so an unbalanced pair would make every later lookup resolve under the wrong parent.
        Smart.BeginSearch(this);

        Smart.IN("Board");
        {
            Smart.IN("DefenceInfo/TeamInfo");
            {
                Smart.IN("RankInfo");
                {
				    // My
				    textMyScore = Smart.CHILD<Text>("Score");
				    textMyRank = Smart.CHILD<Text>("Rank");
				    textArenaPt = Smart.CHILD<TextFit>("ArenaPoint");
                }
                Smart.OUT();

                // Defence
                for (int i = 0; i < 3; ++i)
                {
                    // Party0..Party2 become listDefence[0..2], and RefreshDefenceInfo maps team
                    // key i + 1 onto index i.
                    Smart.IN("Panel/Party" + i);
                    {
                        var info = new DefenceInfo();
                        info.team = Smart.CHILD<Text>("Team");
                        info.atk = Smart.CHILD<Text>("Atk");
                        info.slot0 = Smart.CHILD<DynamicSlot>("Party/Unit0");
                        info.slot1 = Smart.CHILD<DynamicSlot>("Party/Unit1");
                        info.slot2 = Smart.CHILD<DynamicSlot>("Party/Unit2");

                        // These slots are display-only on this page, so their buttons are
                        // disabled.
                        info.slot1.SetBtnEnable(false);
                        info.slot0.SetBtnEnable(false);
                        info.slot2.SetBtnEnable(false);

                        listDefence.Add(info);
                    }
                    Smart.OUT();
                }
            }
            Smart.OUT();

            Smart.IN("EnemyInfo");
            {
                // Enemy
                for (int i = 0; i < 3; ++i)
                {
                    var info = new ArenaEnemyInfo();
                    info.root = Smart.IN("PanelEnemy" + i);

                    info.slot = Smart.CHILD<DynamicSlot>("DynamicSlot");
                    info.slot.SetBtnEnable(false);
                    info.nick = Smart.CHILD<Text>("Nick");
                    info.score = Smart.CHILD<Text>("Score");
                    info.atk = Smart.CHILD<Text>("Attak");
                    info.start = Smart.CHILD<Button>("BtnStart");
                    listEnemy.Add(info);

                    Smart.OUT();
                }

                // RemainCnt, Refresh, Buy
                Smart.IN("Remain");
                {
                    textRemainCnt = Smart.CHILD<Text>("RamainCntVal");
                    btnRefresh = Smart.CHILD<Button>("BtnRefresh");
                    btnBuy = Smart.CHILD<Button>("BtnBuy");
                }
                Smart.OUT();
            }
            Smart.OUT();
        }

        Smart.OUT();

        // Rank data only arrives later through SetList, so the waiting indicator is shown and both
        // paging buttons start disabled.
        _init_rank_list();
    }

    protected override void Start()
    {
        base.Start();

        ContainerSys.MusicContainer.single.Play("the.sorcerer");

        // My Rank & Score
        textMyRank.text = STR.Get("UI0474", jMyInfo.m_nRank.ToString());
        textMyScore.text = STR.Get("UI0434", jMyInfo.m_nScore.ToString());
		textArenaPt.SetText(STR.Get("UI0434", Info.jAccountInfo.m_nArenaPoint.ToString()));

        // Default Reward
        int nDefaultReward = Info.Reward.GetArenaDefaultReward(jMyInfo.m_nRank);
        // The default reward figure depends only on the player's current rank.
        textDefalutRewardVal.text = "x " + nDefaultReward.ToString();

        _refresh_defence_title();

        // Arena Remain
        RefreshArenaPlayCnt();

        // Defence Info
        RefreshDefenceInfo(jMyInfo.m_dictArenaTeam);

        // Enemy Info
        RefreshEnemyInfo(listArenaOtherInfo);

        // At most one best-record popup opens. A new top rank within the reward cut line takes
        // priority over a changed top score, and nothing opens when neither value changed.
        if (Info.curArenaTopRank <= Info.Reward.m_nRewardArenaCutLineRank && Info.preArenaTopRank != Info.curArenaTopRank)
        {
            var popupBestRecord = (PageArenaBestRecord)PageMgr.Add("PopupArenaBestRecord");
            popupBestRecord.SetInfo(PageArenaBestRecord.ERecordType.eArenaRank);
        }
        else if (Info.preArenaTopScore != Info.curArenaTopScore)
        {
            var popupBestRecord = (PageArenaBestRecord)PageMgr.Add("PopupArenaBestRecord");
            popupBestRecord.SetInfo(PageArenaBestRecord.ERecordType.eArenaScore);
        }

        // m_bAuto is set by PageArenaAuto.ArenaAutoStart, so while auto mode is on the auto-battle
        // popup opens again whenever this page starts.
        if (Info.autoBattleInfo.m_bAuto)
        {
            PageMgr.Add("PopupAutoBattle");
        }
    }

    public void RefreshPoint()
    {
        textArenaPt.SetText(STR.Get("UI0434", Info.jAccountInfo.m_nArenaPoint.ToString()));
    }

    /// <summary>
    /// Stores the given teams in jMyInfo.m_dictArenaTeam, so ChangeDefenceTeam later passes the
    /// latest set, then redraws each row. Keys are 1-based, so row 0 reads key 1. A row with no
    /// matching key is skipped and keeps what it showed before.
    /// </summary>
    public void RefreshDefenceInfo(Dictionary<byte, JArenaTeamInfo> dictArenaTeam)
    {
        jMyInfo.m_dictArenaTeam = dictArenaTeam;

        for (byte i = 0; i < listDefence.Count; ++i)
        {
            JArenaTeamInfo refInfo;
            if(dictArenaTeam.TryGetValue((byte)(i + 1), out refInfo) == false)
                continue;
            

            int nTotalAttackPoint = 0;
            // UID -1 marks an empty position: the slot is reset with Init and adds nothing. A unit
            // whose GetUnitInfo is null is shown but adds nothing either. Example: units scoring
            // 1200 and 800 plus an empty third slot give a total of 2000.
            if (refInfo.m_nUnitUID1 != -1)
            {
                listDefence[i].slot0.SetUnitUID(refInfo.m_nUnitUID1);
                // SetTeam receives the 0-based row index, not the 1-based dictionary key.
                listDefence[i].slot0.SetTeam(i);
                JUnitInfo jInfo1 = listDefence[i].slot0.GetUnitInfo();
                if (jInfo1 != null)
                {
                    nTotalAttackPoint += Info.Dict.GetUnitBattleScore(jInfo1);
                }
            }
            else
            {
                listDefence[i].slot0.Init();
            }

            if (refInfo.m_nUnitUID2 != -1)
            {
                listDefence[i].slot1.SetUnitUID(refInfo.m_nUnitUID2);
                listDefence[i].slot1.SetTeam(i);
                JUnitInfo jInfo2 = listDefence[i].slot1.GetUnitInfo();
                if (jInfo2 != null)
                {
                    nTotalAttackPoint += Info.Dict.GetUnitBattleScore(jInfo2);
                }
            }
            else
            {
                listDefence[i].slot1.Init();
            }

            if (refInfo.m_nUnitUID3 != -1)
            {
                listDefence[i].slot2.SetUnitUID(refInfo.m_nUnitUID3);
                listDefence[i].slot2.SetTeam(i);
                JUnitInfo jInfo3 = listDefence[i].slot2.GetUnitInfo();
                if (jInfo3 != null)
                {
                    nTotalAttackPoint += Info.Dict.GetUnitBattleScore(jInfo3);
                }
            }
            else
            {
                listDefence[i].slot2.Init();
            }

            listDefence[i].team.text = STR.Get("UI0207", (i + 1).ToString());
            listDefence[i].atk.text = STR.Get("UI0052", nTotalAttackPoint.ToString());
        }
    }

    void _sort_enemy_list()
    {
        if (listOtherInfo == null) return;

        // Sorts highest score first. List.Sort is not stable, so opponents with equal scores may
        // come in any order.
        listOtherInfo.Sort((x, y) =>
        {
            if (x.m_nScore > y.m_nScore) return -1;
            if (x.m_nScore < y.m_nScore) return 1;
            return 0;
        });
    }

    public void RefreshEnemyInfo(List<JArenaOtherInfo> listInfo)
    {
        // After this assignment listOtherInfo and listInfo are the same list, so the sort reorders
        // listInfo too and index i means the same opponent in both below.
        listOtherInfo = listInfo;
        _sort_enemy_list();

        // 1. 3명이 아닌 경우 비활성화
        for (int i = 0; i < listEnemy.Count; ++i)
        {
            // The slot's parent is its PanelEnemy panel. With only two opponents, panel 2 is
            // hidden and the rest of the loop skips it.
            Info.SetEnableElt(i < listInfo.Count, listEnemy[i].slot.transform.parent);

            if (i >= listInfo.Count)
                continue;

            listEnemy[i].slot.slotType = DynamicSlot.ESlotType.ArenaEnemy;
            listEnemy[i].slot.SetUnitID(listInfo[i].m_sUnitID, 0, 0);
            listEnemy[i].slot.SetAccountLv(listInfo[i].m_nAccountExp);
            listEnemy[i].nick.text = listInfo[i].GetName();
            listEnemy[i].score.text = STR.Get("UI0434", listInfo[i].m_nScore.ToString());

            // 평균 Btb 계산
            int nTotalAtk = 0;
            // Sums the battle scores of every unit in every enemy team, skipping UID -1
            // placeholders.
            foreach (var team in listInfo[i].m_dictUnitInfo)
            {
                foreach (var unit in team.Value)
                {
                    if (unit.m_nUnitUID == -1)
                        continue;

                    nTotalAtk += Info.Dict.GetUnitBattleScore(unit);
                }
            }
            // Average battle score per enemy team, using integer division: 3 teams with 9000 total
            // give "3000". An enemy with no teams shows 0.
            int nTeamCnt = Mathf.CeilToInt(listInfo[i].m_dictUnitInfo.Count);
            int nAtk = nTeamCnt > 0 ? nTotalAtk / nTeamCnt : 0;
            listEnemy[i].atk.text = nAtk.ToString();

            // Listeners are cleared first so repeated refreshes don't stack several StartArena
            // calls on one button. The UID is copied into a per-iteration local so each lambda
            // captures its own opponent.
            listEnemy[i].start.onClick.RemoveAllListeners();
            int enemyUID = listOtherInfo[i].m_nAccountUID;
            listEnemy[i].start.onClick.AddListener(() => { StartArena(enemyUID); });

            // 툴팁
            TooltipCreator.Add(listOtherInfo[i], listEnemy[i].root);
        }
    }

    public void RefreshArenaPlayCnt()
    {
        // Shows remaining plays against Info.Statics.m_sArenaPlay, the same value BuyArenaPlayCnt
        // reports as plays gained per purchase. Exactly one of the refresh and buy buttons is
        // visible, and buy appears only at zero or below.
        textRemainCnt.text = sCurPlayCnt.ToString() + " / " + Info.Statics.m_sArenaPlay.ToString();
        btnRefresh.gameObject.SetActive(sCurPlayCnt > 0);
        btnBuy.gameObject.SetActive(sCurPlayCnt <= 0);
    }

    public void SetDefenceTeam()
    {
        PageArenaSetParty.OpenSetParty(PartyType.Arena_1, true);
    }

    public void StartArena(int nEnemyUID)
    {
        // An enemy UID of -1 is treated as no opponent and ignored.
        if (nEnemyUID == -1)
        {
            return;
        }

        // With no plays left the player gets a message instead of party setup. More plays come
        // through BuyArenaPlayCnt.
        if(sCurPlayCnt <= 0)
        {
            PageMsgBox msg = PageMgr.AddMsgBox();
            msg.SetConfirm(STR.Get("UI0212"), null);
            return;
        }
        
        Info.InitArenaInfo();

        // The first opponent in listOtherInfo with a matching account UID is stored in
        // Info.jArenaEnemyInfo. With no match, nothing is assigned after InitArenaInfo.
        foreach (var info in listOtherInfo)
        {
            if (info.m_nAccountUID == nEnemyUID)
            {
                Info.jArenaEnemyInfo = info;
                break;
            }
        }

        PageArenaSetParty.OpenSetParty(PartyType.Arena_1, false);
    }

	public void ChangeDefenceTeam()
	{
        var changeTeamPopup = (PageArenaChangeTeam)PageMgr.Add("PopupArenaChangeTeam");
        changeTeamPopup.SetInfo(jMyInfo.m_dictArenaTeam);
	}

    #region button callback

    public void OpenHelp()
    {
        PageMgr.AddHelp(JDict.EHelpType.eArena);
    }

    public void OpenRank()
    {
        FenviDex.JNetClient.Obj.ArenaRank_REQ();
    }

    public void OpenRecord()
    {
        FenviDex.JNetClient.Obj.ArenaRecord_REQ();
    }

    public void OpenShop()
    {
        var popup = (PageShop)PageMgr.Add("PopupShop");
        popup.SetType(JDict.EShopType.eShopArena);
    }

    public void RefreshEnemy()
    {
        FenviDex.JNetClient.Obj.ArenaRefresh_REQ();
    }

    public void BuyArenaPlayCnt()
    {
        // Checks run in order. If the current VIP level allows no purchases, the player is pointed
        // to the lowest VIP level that does. If the purchase limit is reached, a message is shown.
        // Only after both checks is the confirmation shown.
        if (Info.GetVIPCount(JDict.ERefreshBuyType.eBuyArenaPlayCnt) <= 0)
        {
            int leastVIP = Info.GetLeastVIP(JDict.ERefreshBuyType.eBuyArenaPlayCnt);
            PageMgr.AddRoadToVIP(STR.Get("UI0547", leastVIP.ToString()), leastVIP);
            return;
        }

        if (Info.CheckCountMaxVIPRefresh(JDict.ERefreshBuyType.eBuyArenaPlayCnt) == false)
        {
            PageMgr.AddSystemMessage("UI1345");
            return;
        }

        byte currCount = Info.jAccountInfo.m_byBuyArenaPlayCnt;
        byte maxCount = Info.GetVIPCount(JDict.ERefreshBuyType.eBuyArenaPlayCnt);

        string Price = Info.GetVIPRefreshPrice(JDict.ERefreshBuyType.eBuyArenaPlayCnt).ToString();
        string refreshCount = Info.Statics.m_sArenaPlay.ToString();
        // The confirmation text carries the price, the plays gained per purchase, and the
        // purchases used against the VIP maximum, for example "2/5".
        string msg = STR.Get("UI0206", Price, refreshCount, currCount.ToString() + "/" + maxCount.ToString());
        // Yes is bound by command name to finish_buy_arena_play_cnt, while No carries no command.
        ExcuteCommand("+MsgBox,Title:UI0669,Text:" + msg + ",BtnYes:UI0003/finish_buy_arena_play_cnt,BtnNo:UI0118");
    }

    public void FinishBuyArenaPlayCnt()
    {
        // Rechecks the purchase allowance just before sending, then compares cubic against the
        // current price. The server request goes out only when both pass.
        if (Info.CheckCountVIPRefresh(JDict.ERefreshBuyType.eBuyArenaPlayCnt) == false)
        {
            PageMgr.AddRoadToVIP("UI1093");
            return;
        }

        // 다른 것은 실제 서버 요청 전에 클라이언트에서 미리 캐쉬를 체크해서 메세지를 띄웠지만
        // 남은 횟수는 요청을 통해 알게 되기 때문에 최대 횟수 도달 메시지는 미리 체크할 수 없다.
        if(Info.jAccountInfo.m_nCubic < Info.GetVIPRefreshPrice(JDict.ERefreshBuyType.eBuyArenaPlayCnt))
        {
            PageMgr.AddNotEnoughCubic();
            return;
        }

        FenviDex.JNetClient.Obj.ArenaPlayBuy_REQ();
    }

    #endregion

    #region Rank related varible, fuctions

    [SerializeField]
    public Text textDefenceTitle;
    [SerializeField]
    public Text textDefalutRewardVal;

    [SerializeField]
    public GameObject[] objTabGroup;     // 0 : 수비 팀, 1 : Rank
    [SerializeField]
    public GameObject objWaitingRank;     // Rank 가져오기 전 대기
    [SerializeField]
    public GameObject objEmptyTextRank;     // Rank 없음

    ETabType curType;

    [SerializeField]
    public ScrollRect scrollRectRank;
    [SerializeField]
    public RectTransform rtScrollRectRank;
    [SerializeField]
    public Text textRankRange;
    [SerializeField]
    public Text textRankPageIdx;
    [SerializeField]
    public Button btnPrevRank;
    [SerializeField]
    public Button btnNextRank;

    /// <summary>
    /// Zero-based page index into m_listRankInfo. Because it is a byte, it depends on the clamping
    /// in PrevRankList and NextRankList.
    /// </summary>
    byte m_idxListRank;
    /// <summary>
    /// Rank pages of up to ten entries each, built by SetList. This is null until the first rank
    /// list arrives, which is why the paging buttons start disabled.
    /// </summary>
    List<JArenaRankInfo>[] m_listRankInfo;

    public void OnShowReward()
    {
        var reward = (PageContentsRewardList)PageMgr.Add("PopupContentsRewardList");
        reward.SetContentsReward(EContentType.eArena);
    }

    void _refresh_defence_title()
    {
        textDefenceTitle.text = STR.Get((curType == ETabType.eRank) ? "UI1629" : "UI1618");
    }

    public void SetList(List<JArenaRankInfo> listInfo)
    {
        // Each new list is split into pages of ten, matching the 10 used for the range labels, and
        // display resets to the first page.
        m_listRankInfo = listInfo.SplitList(10);
        m_idxListRank = 0;

        objWaitingRank.SetActive(false);
        objEmptyTextRank.SetActive(listInfo.Count == 0);

        _refresh_rank_list();
    }

    void _refresh_rank_list()
    {
        // Returns without change when the index is past the last page, which also covers a split
        // that produced no pages.
        if (m_idxListRank < 0 || m_idxListRank >= m_listRankInfo.Length)
            return;

        var listInfo = m_listRankInfo[m_idxListRank];
        _clear_rank_list();

        float posY = 0;
        for (int i = 0; i < listInfo.Count; ++i)
        {
            GameObject go = (GameObject)Instantiate(UIContainer.single.Get("ArenaRankElt"));
            go.name = "Elt" + i;

            var elt = go.GetComponent<ArenaRankElt>();
            elt.SetInfo(listInfo[i]);

            RectTransform rtElt = (RectTransform)go.transform;
            rtElt.SetParent(rtScrollRectRank);
            rtElt.InitTransform();

            var rt = rtElt;
            rt.anchorMin = new Vector2(0.5f, 1);
            rt.anchorMax = new Vector2(0.5f, 1);
            // Rows hang from the top centre with a constant 4-unit offset. With a row height of
            // 100, row 0 sits at -54 and row 1 at -154. posY ends at the last row's bottom edge
            // minus 4, so for two rows it is -208 and the content is sized to 208.
            rt.anchoredPosition = new Vector2(0, -(i + 0.5f) * rt.rect.height - 4);

            posY = rt.anchoredPosition.y - (rt.rect.height * 0.5f) - 4;
        }

        rtScrollRectRank.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -posY);
        // Scrolls back to the top of the new page.
        scrollRectRank.verticalNormalizedPosition = 1;

        // The labels assume full pages: page index 2 shows 21~30 even when that page holds fewer
        // entries.
        int i32StartIndex = m_idxListRank * 10 + 1;
        int i32EndIndex = m_idxListRank * 10 + 10;
        textRankRange.text = STR.Get("UI0474", i32StartIndex.ToString()) + "~" + STR.Get("UI0474", i32EndIndex.ToString());
        textRankPageIdx.text = (m_idxListRank + 1).ToString();
        // Prev is enabled past the first page and Next before the last page, so both stay disabled
        // when there is only one page.
        Info.SetButtonEnable(btnPrevRank, m_idxListRank > 0, true);
        Info.SetButtonEnable(btnNextRank, m_idxListRank < m_listRankInfo.Length - 1, true);
    }

    void _clear_rank_list()
    {
        // Unity's Destroy takes effect at the end of the frame, so childCount and the indices stay
        // the same while this loop walks the children.
        for (int i = 0; i < rtScrollRectRank.childCount; ++i)
        {
            if (rtScrollRectRank.GetChild(i) != null) Destroy(rtScrollRectRank.GetChild(i).gameObject);
        }
    }

    public void PrevRankList()
    {
        // The subtraction is done in int, so at page 0 it yields -1, which Max clamps to 0 before
        // the byte cast; the index never wraps to 255.
        m_idxListRank = (byte)Mathf.Max(0, m_idxListRank - 1);
        _refresh_rank_list();
    }

    public void NextRankList()
    {
        // Clamped to the last page index.
        m_idxListRank = (byte)Mathf.Min(m_listRankInfo.Length - 1, m_idxListRank + 1);
        _refresh_rank_list();
    }
    
    void _init_rank_list()
    {
        objWaitingRank.SetActive(true);
        objEmptyTextRank.SetActive(false);
        Info.SetButtonEnable(btnPrevRank, false, true);
        Info.SetButtonEnable(btnNextRank, false, true);
    }

    // UI Event에서 호출
    public void ChangeTab(int nType)
    {
        // nType comes from the UI event: 0 is the defence tab and 1 the rank tab, matching the
        // objTabGroup indices. curType starts as eDefence, so selecting tab 0 first does nothing.
        ETabType eType = (ETabType)nType;

        if (curType == eType)
            return;

        curType = eType;

        if (curType == ETabType.eRank)
        {
            // Rankings are requested again each time the rank tab is entered.
            FenviDex.JNetClient.Obj.ArenaRank_REQ();
        }

        for (int i = 0; i < objTabGroup.Length; ++i)
        {
            objTabGroup[i].SetActive(i == (int)curType);
        }

        _refresh_defence_title();
    }
    #endregion

    #region Enemy Team List
    /// <summary>
    /// Returns team byTeam of the opponent with nEnemyUID, or null when that opponent or team is
    /// absent. bShow is only written when the opponent is found. Example: three teams and a show
    /// count of 2 give 3 - 2 = 1, so teams 2 and 3 are shown and team 1 is not.
    /// </summary>
    public List<JUnitInfo> GetEnemyTeamInfo(int nEnemyUID, byte byTeam, ref bool bShow)
    {
        List<JUnitInfo> listInfo = null;
        
        for (int i = 0; i < listOtherInfo.Count; ++i)
        {
            if (listOtherInfo[i].m_nAccountUID != nEnemyUID)
                continue;
            
            bShow = false;
            byte byShowCnt = GetShowEnemyTeamCnt(listOtherInfo[i].m_nScore);
            if(byTeam > listOtherInfo[i].m_dictUnitInfo.Count - byShowCnt)
                bShow = true;

            listOtherInfo[i].m_dictUnitInfo.TryGetValue(byTeam, out listInfo);
            break;
        }
        return listInfo;
    }

    /// <summary>
    /// Maps the opponent's score lead over the player to a count of shown teams: 300 or more gives
    /// 3, 0 to 299 gives 2, -300 to -1 gives 1, and anything lower gives 0. Example: player 1500
    /// and opponent 1350 give -150, so 1.
    /// </summary>
    public static byte GetShowEnemyTeamCnt(int nScore)
    {
        byte byShowCnt = 0;
        int nDiffScore = nScore - jMyInfo.m_nScore;
        if (nDiffScore >= 300)
            byShowCnt = 3;
        else if (nDiffScore >= 0)
            byShowCnt = 2;
        else if (nDiffScore >= -300)
            byShowCnt = 1;
        else
            byShowCnt = 0;

        return byShowCnt;
    }
    #endregion

	public void OpenArenaAuto()
	{
        // Remaining plays equal purchases still allowed times plays per purchase, plus the current
        // free plays, the same formula PageArenaAuto.Start uses for its slider maximum. Example: 5
        // allowed, 2 bought, 5 per purchase and 3 left give 3 × 5 + 3 = 18.
        int leftPlayCnt = (Info.GetVIPCount(JDict.ERefreshBuyType.eBuyArenaPlayCnt) - Info.jAccountInfo.m_byBuyArenaPlayCnt) * Info.Statics.m_sArenaPlay + sCurPlayCnt;
        if (leftPlayCnt <= 0)
        {
            PageMgr.AddSystemMessage("UI1203");
            return;
        }
		PageMgr.Add("PopupArenaAuto");
	}
}
