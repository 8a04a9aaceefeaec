/*
 * Drives the Lenus screen. The left panel switches between the player's league info, a paged
 * ranking and a paged weekly replay list. The right panel switches between ranked PVP, friendly
 * matches with a typed code, and practice against an AI party. Awake resolves the private UI
 * references by walking the hierarchy, Start restores any tabs preselected through Info and fills
 * the panels, and Update retries the P2P connection, runs the opening countdown and refreshes the
 * network quality label. Rank and replay data arrive through SetRankList and SetReplayList, are
 * split into pages of ten and rebuilt from prefabs on each page change, while practice settings
 * are kept in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PageLenus : PageMgr
{
    public const int LENUS_AI_UID = -100;
    /// <summary>
    /// Serves two roles: the top of the practice HP ratio slider, and the page size for splitting
    /// rank and replay lists. The rank range label hard-codes ten rows per page, so changing this
    /// value puts the two out of step.
    /// </summary>
    private const int MAX_HP_RATIO = 10;
    /// <summary>
    /// These three keys keep the practice AI difficulty index, the HP ratio and the raw scrollbar
    /// position in PlayerPrefs between sessions.
    /// </summary>
    private const string PRACTICE_AI_RATESENIOR_KEY = "practice_ai_ratesenior";
    private const string PRACTICE_AI_HP_RATIO_KEY = "practice_ai_hp_ratio";
    private const string PRACTICE_AI_HP_BAR_VALUE_KEY = "practice_ai_hp_bar_value";
    /// <summary>
    /// Picks the PVP footer: Start shows the find panel, Buy shows the panel for buying more plays.
    /// </summary>
    private enum EPlayState
    {
        Start,
        Buy,
    }

    /// <summary>
    /// Left panel tabs. Info.lenusTab can preselect one for the next Start.
    /// </summary>
    public enum ETabType
    {
        Info,
        Rank,
        Replay,
    }

    /// <summary>
    /// Right panel modes. Several places cast this to int and treat 0 as PVP, so PVP must stay the
    /// first member.
    /// </summary>
    public enum ETabPlayType
    {
        PVP,
        Friendly,
        Practice,
    }

    /// <summary>
    /// Points at the live instance from OnEnable until OnDestroy, so other code can reach the page
    /// statically.
    /// </summary>
    public static PageLenus obj;

    [HideInInspector]
    public bool destroy_to_disconnect = true;
    public Ping ping;
    /// <summary>
    /// Ping threshold: ping.ping below this counts as good. At or above it the label turns red and
    /// matchmaking asks for confirmation.
    /// </summary>
    public static byte BAD_PING = 50;
    public Text txtNetworkQuality;
    public Text txtRemainCntInvalide;
    public GameObject objConnecting;
    public CanvasGroup cgNetQuality;

    private Text m_txtRank;
    private Text m_txtStreakWin;
    private TextFit m_txtBestLeague;
    private Image m_iconBestLeague;
    private TextFit m_txtLenusPt;
    private GameObject m_objBtnAuto;
    private Image[] m_iconGrade = new Image[2];
    private Text[] m_txtGrade = new Text[2];
    private Text[] m_txtScore = new Text[2];
    private Text[] m_txtGradeStep = new Text[2];
    private Transform m_trFindInfo;
    private Text m_txtDefaultRewardDesc;
    private Text m_txtRemainCnt;
    private GameObject m_objBtnFind;
    private GameObject m_objBtnClosed;
    private Text m_txtRemainOpenSec;
    private Transform m_trBuyInfo;
    private Text m_txtBuyCubic;
    private Text m_txtRemainBuy;
    private Text m_txtRecord;
    private Text m_txtDesc;
    private InputField m_inputField;
    private Text m_txtInputHolder;
    /// <summary>
    /// Inclusive length range for a friendly code. It is checked in lenus_start_matching and shown
    /// in the description text.
    /// </summary>
    private byte m_byMinFriendlyCode = 2;
    private byte m_byMaxFriendlyCode = 10;
    private Transform m_trLenusInfo;
    private DynamicSlot[] m_lenusParty;
    private Transform m_trRewards;
    private Transform m_trRewardEmpty;
    private DynamicSlot m_defaultReward;
    private Transform m_trRankInfo;
    private Transform m_trScrollRect;
    private Transform m_trRankWaiting;
    private Button m_btnPrevRank;
    private Button m_btnNextRank;
    private Text m_txtRankRange;
    private Text m_txtRankIdx;
    private Transform m_trReplayInfo;
    private Transform m_trScrollRectReplay;
    private Transform m_trReplayWaiting;
    private Button m_btnPrevReplay;
    private Button m_btnNextReplay;
    private Text m_txtReplayIdx;
    private Text m_txtReplayEmpty;
    private Toggle m_toggleInfo;
    private Toggle m_toggleRank;
    private Toggle m_toggleReplay;
    private Image m_togglePVP;
    private Image m_toggleFriendly;
    private Image m_togglePractice;
    /// <summary>
    /// Three practice AI slots, filled from the LenusAI party in RefreshAIPartyInfo.
    /// </summary>
    private DynamicSlot[] m_AIParty = new DynamicSlot[3];
    /// <summary>
    /// One toggle per AI difficulty step. The index of the toggle that is on becomes m_nSeniorStep
    /// and is stored in PlayerPrefs.
    /// </summary>
    private Toggle[] m_tgAI = new Toggle[4];
    private GameObject m_objRankInfo;
    private GameObject m_objFriendlyInfo;
    private GameObject m_objPracticeInfo;
    private Text m_txtHPRatioVal;
    private GaugeScrollBar m_scHPRatio;
    /// <summary>
    /// Set once _load_practice_info has run. The save in OnDestroy checks it, so the slider's
    /// untouched state never overwrites stored values when Practice was not opened.
    /// </summary>
    private bool m_bPracticeLoaded;

    private ETabType m_curTabType;
    private ETabPlayType m_curRightTabType;
    /// <summary>
    /// Current page into m_listLenusRankInfo. It is a byte, so the bounds check in
    /// _refresh_rank_list is what rejects wrapped values.
    /// </summary>
    private byte m_idxListRank;
    /// <summary>
    /// Rank entries split into pages. It is null until SetRankList runs, so the paging methods
    /// depend on that call having happened.
    /// </summary>
    private List<JClass.JLenusRankInfo>[] m_listLenusRankInfo;
    private byte m_idxListReplay;
    /// <summary>
    /// Replay entries split into pages. It is null until SetReplayList runs.
    /// </summary>
    private List<JClass.JLenusRecordInfo>[] m_replayInfos;

    private void OnEnable()
    {
        // The most recently enabled instance takes the static reference.
        obj = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Clears the static reference only if it still points here, so a newer instance's
        // reference is kept.
        if (obj == this)
            obj = null;
        if (destroy_to_disconnect)
        {
            if (FenviDex.JP2PClient.Obj != null)
                FenviDex.JP2PClient.Obj.Shutdown();
        }
        // Runs on every destroy. The method itself returns at once unless practice settings were
        // loaded during this visit.
        _save_pratice_hp_ratio();
    }

    protected override void Awake()
    {
        base.Awake();

        // The IN and OUT calls below pair up like a path stack, and each CHILD lookup resolves
        // under the innermost IN. Every added IN needs a matching OUT at the same depth, or later
        // lookups land under the wrong parent.
        Smart.BeginSearch(this);
        Smart.IN("Board");
        {
            Smart.IN("PanelRight");
            {
                m_togglePVP = Smart.CHILD<Image>("TabPVP/On");
                m_toggleFriendly = Smart.CHILD<Image>("TabFriendly/On");
                m_togglePractice = Smart.CHILD<Image>("TabPractice/On");

                m_objRankInfo = Smart.IN("RankInfo").gameObject;
                m_txtRank = Smart.CHILD<Text>("RankVal");
                m_txtBestLeague = Smart.CHILD<TextFit>("BestLeague");
                m_iconBestLeague = Smart.CHILD<Image>("BestLeague/Icon");
                // Index 0 of each two-element grade and score array belongs to the PVP panel and
                // index 1 to the friendly panel. _refresh_lenus_info writes both from the same
                // league data.
                m_txtScore[0] = Smart.CHILD<Text>("Score");
                m_txtLenusPt = Smart.CHILD<TextFit>("LenusPoint");
                m_objBtnAuto = Smart.CHILD("BtnAuto").gameObject;
                m_iconGrade[0] = Smart.CHILD<Image>("Flag/IconGrade");
                m_txtGrade[0] = Smart.CHILD<Text>("Flag/IconGrade/Grade");
                m_txtGradeStep[0] = Smart.CHILD<Text>("Flag/IconGrade/GradeStep");
                m_txtStreakWin = Smart.CHILD<Text>("Flag/StreakWin");
                Smart.OUT();

                m_objFriendlyInfo = Smart.IN("FriendlyInfo").gameObject;
                m_iconGrade[1] = Smart.CHILD<Image>("IconGrade");
                m_txtGrade[1] = Smart.CHILD<Text>("IconGrade/Text");
                m_txtGradeStep[1] = Smart.CHILD<Text>("IconGrade/Step");
                m_txtScore[1] = Smart.CHILD<Text>("Score");
                m_txtRecord = Smart.CHILD<Text>("Record");
                m_inputField = Smart.CHILD<InputField>("Input");
                m_txtInputHolder = Smart.CHILD<Text>("Input/Holder");
                m_txtDesc = Smart.CHILD<Text>("Desc");
                Smart.OUT();

                m_objPracticeInfo = Smart.IN("PracticeInfo").gameObject;
                // Each AI slot is a SwapElt whose Init result supplies the DynamicSlot. Buttons
                // are disabled so the slots only display units.
                for(int i = 0; i < m_AIParty.Length; i++)
                {
                    var tmp_slot = Smart.CHILD<SwapElt>("TargetInfo/AIPartyGroup/AISlot" + (i + 1));
                    m_AIParty[i] = tmp_slot.Init().GetComponent<DynamicSlot>();
                    m_AIParty[i].SetBtnEnable(false);
                    m_AIParty[i].slotType = DynamicSlot.ESlotType.UnitPartyList;
                }
                for(int i = 0; i < m_tgAI.Length; i++)
                {
                    m_tgAI[i] = Smart.CHILD<Toggle>("TargetInfo/ToggleAI/ToggleAI" + (i + 1));
                }
                m_txtHPRatioVal = Smart.CHILD<Text>("Panel/HPRatioInfo/TextHPRatioVal");
                m_scHPRatio = Smart.CHILD<GaugeScrollBar>("Panel/HPRatioInfo/HPInfo/Scrollbar");
                Smart.OUT();

                m_trFindInfo = Smart.IN("PanelStart");
                m_txtDefaultRewardDesc = Smart.CHILD<Text>("DefaultRewardDesc");
                m_objBtnFind = Smart.CHILD("BtnFind").gameObject;
                m_txtRemainCnt = Smart.CHILD<Text>("BtnFind/Text");
                m_objBtnClosed = Smart.CHILD("BtnClosed").gameObject;
                m_txtRemainOpenSec = Smart.CHILD<Text>("BtnClosed/Text");
                Smart.OUT();

                m_trBuyInfo = Smart.IN("PanelBuy");
                m_txtBuyCubic = Smart.CHILD<Text>("BuyCubic");
                m_txtRemainBuy = Smart.CHILD<Text>("RemainBuy");
                Smart.OUT();
            }
            Smart.OUT();

            Smart.IN("PanelLeft");
            {
                m_toggleInfo = Smart.CHILD<Toggle>("TabInfo");
                m_toggleRank = Smart.CHILD<Toggle>("TabRank");
                m_toggleReplay = Smart.CHILD<Toggle>("TabReplay");

                m_trLenusInfo = Smart.IN("LenusInfo");
                Smart.IN("LenusParty/PartyInfo");
                // Five slots for the Lenus party. _refresh_party_info fills as many of them as the
                // team list holds.
                m_lenusParty = new DynamicSlot[5];
                for (int i = 0; i < m_lenusParty.Length; i++)
                {
                    m_lenusParty[i] = Smart.CHILD<DynamicSlot>("Slot" + (i + 1));
                    m_lenusParty[i].SetBtnEnable(false);
                    m_lenusParty[i].slotType = DynamicSlot.ESlotType.ArenaPartyList;
                }
                Smart.OUT();

                Smart.IN("Reward");
                m_trRewardEmpty = Smart.CHILD("Empty");
                m_trRewards = Smart.CHILD("RewardList");
                m_defaultReward = Smart.CHILD<DynamicSlot>("DefaultReward/Slot");
                Smart.OUT();
                // This second OUT leaves LenusInfo, so RankInfo and ReplayInfo are looked up as
                // its siblings under PanelLeft.
                Smart.OUT();

                m_trRankInfo = Smart.IN("RankInfo");
                m_txtRankRange = Smart.CHILD<Text>("RankRange");
                m_trScrollRect = Smart.CHILD("ScrollGroup/ScrollRect");
                m_trRankWaiting = Smart.CHILD("Waiting");
                m_txtRankIdx = Smart.CHILD<Text>("CurPage");
                m_btnPrevRank = Smart.CHILD<Button>("CurPage/PrevPage");
                m_btnNextRank = Smart.CHILD<Button>("CurPage/NextPage");
                Smart.OUT();

                m_trReplayInfo = Smart.IN("ReplayInfo");
                m_trScrollRectReplay = Smart.CHILD("ScrollGroup/ScrollRect");
                m_txtReplayEmpty = Smart.CHILD<Text>("ScrollGroup/ReplayEmpty");
                m_trReplayWaiting = Smart.CHILD("Waiting");
                m_txtReplayIdx = Smart.CHILD<Text>("CurPage");
                m_btnPrevReplay = Smart.CHILD<Button>("CurPage/PrevPage");
                m_btnNextReplay = Smart.CHILD<Button>("CurPage/NextPage");
                Smart.OUT();
            }
            Smart.OUT();
        }
        Smart.OUT();

        // The rank waiting indicator stays on until SetRankList delivers data.
        m_trRankWaiting.gameObject.SetActive(true);
    }

    protected override void Start()
    {
        base.Start();
        ContainerSys.MusicContainer.single.Play("quantum");

        // Info.lenusTab is a one-shot preselection. It picks the left tab and is reset to Info so
        // later visits open on the info tab.
        if (Info.lenusTab == ETabType.Rank)
        {
            m_toggleRank.isOn = true;
            Info.lenusTab = ETabType.Info;
        }
        else if (Info.lenusTab == ETabType.Replay)
        {
            m_toggleReplay.isOn = true;
            Info.lenusTab = ETabType.Info;
        }
        else
            m_toggleInfo.isOn = true;

        // Fills the left panel and both grade displays before the right tab is chosen. At this
        // point m_curRightTabType still holds its default, PVP, so the reward description starts
        // as the PVP text.
        RefreshLenusInfo();

        // Hooked before ChangeTabPractice may run below, so the callback is in place when practice
        // settings load.
        m_scHPRatio.callbackValueChange = OnHPRatioChange;
        // The AI unit list is built only when empty, so later visits reuse it.
        if (Info.lenusAIInfo.m_listUnitInfo.Count == 0)
            Info.lenusAIInfo.InitLenusAI();

        if (Info.lenusRightTab == ETabPlayType.Friendly)
            ChangeTabFriendly();
        else if (Info.lenusRightTab == ETabPlayType.Practice)
            ChangeTabPractice();
        else
            ChangeTabPVP();
        // Reset like lenusTab, so a Friendly or Practice preselection applies to this visit only.
        Info.lenusRightTab = ETabPlayType.PVP;

        ping.SelfPing(true);

        // The best record popup opens when the top league differs from preLenusTopLeague, or when
        // the top rank is within the reward cut line and differs from preLenusTopRank. Example:
        // with a cut line of 100, a top rank moving from 50 to 20 opens it, while a move from 300
        // to 200 does not.
        if (Info.preLenusTopLeague != Info.lenusMyRankInfo.m_byTopLeague ||
            (Info.lenusMyRankInfo.m_nTopRank <= Info.Reward.m_nRewardLenusCutLineRank && Info.preLenusTopRank != Info.lenusMyRankInfo.m_nTopRank))
        {
            var page = (PageArenaBestRecord)PageMgr.Add("PopupArenaBestRecord");
            page.SetInfo(PageArenaBestRecord.ERecordType.eLenusLeague);
        }

        if(Info.ReservePopupLenusReplay)
        {
            // The flag is cleared before the request, so a reserved replay popup opens once.
            Info.ReservePopupLenusReplay = false;
            OnShowMyRecord();
        }
        
        // If a Lenus auto battle is running, its popup is reopened over the page.
        if(Info.autoBattleInfo.m_bAuto && Info.autoBattleInfo.m_eType == JClass.EContentType.eLenus)
            PageMgr.Add("PopupAutobattle");

        // Runs after the tabs and texts are set, because it may switch to Friendly and start
        // matching at once.
        PlayFriendPVP();
        StartCoroutine(_ShowConnecting());
    }

    private IEnumerator _ShowConnecting()
    {
        // Realtime wait, so the 2.5 seconds pass even when Time.timeScale is zero. After it the
        // connecting indicator hides and the quality label becomes visible.
        yield return new WaitForSecondsRealtime(2.5f);
        objConnecting.SetActive(false);
        cgNetQuality.alpha = 1f;
    }

    public void RefreshLenusInfo()
    {
        _refresh_party_info();
        _refresh_reward_info();

        _refresh_lenus_info();
    }

    /// <summary>
    /// Start and Buy exclude each other: each call shows exactly one of the two footers.
    /// </summary>
    private void _set_play_state(EPlayState state)
    {
        m_trBuyInfo.gameObject.SetActive(state == EPlayState.Buy);
        m_trFindInfo.gameObject.SetActive(state == EPlayState.Start);
    }

    private void _refresh_lenus_info()
    {
        // League data for the current league and rank. A null result means no league yet and falls
        // through to the newbie display below.
        var info = Info.Reward.GetLenusLeague(Info.lenusMyRankInfo.m_byLeague, Info.lenusMyRankInfo.m_nRank);
        if (info != null)
        {
            for (int i = 0; i < m_iconGrade.Length; i++)
            {
                m_iconGrade[i].sprite = ContainerSys.TexContainer.single.GetSprite(info.m_strLeagueIcon);
                m_txtGrade[i].text = info.m_strLeagueName;
                m_txtGrade[i].color = new Color32(info.m_byRGB[0], info.m_byRGB[1], info.m_byRGB[2], 255);
                // Shows the league step when above zero, otherwise the rank minus one. Example:
                // step 0 and rank 3 shows 2.
                m_txtGradeStep[i].text = info.m_byLeagueStep > 0 ? info.m_byLeagueStep.ToString() : (Info.lenusMyRankInfo.m_nRank - 1).ToString();
                m_txtGradeStep[i].color = m_txtGrade[0].color;
            }
            // The league name doubles as the friendly code placeholder, and the placeholder
            // becomes the code when the input is empty. A saved code fills the input only when it
            // differs from that default.
            m_txtInputHolder.text = info.m_strLeagueName;
            if (Info.lenusFriendlyCode.Length > 0 && Info.lenusFriendlyCode != m_txtInputHolder.text)
                m_inputField.text = Info.lenusFriendlyCode;
        }
        else
        {
            for (int i = 0; i < m_iconGrade.Length; i++)
            {
                m_iconGrade[i].sprite = ContainerSys.TexContainer.single.GetSprite("RankNewbee");
                m_txtGrade[i].text = STR.Get("UI0732");
                m_txtGrade[i].color = new Color32(205, 194, 160, 255);
                m_txtGradeStep[i].text = string.Empty;
            }
            // Without a league, the placeholder comes from the league that the current score maps
            // to.
            var league = Info.Reward.GetLeagueIDByPoint(Info.lenusMyRankInfo.m_nScore);
            var league_info = Info.Reward.GetLenusLeague(league, Info.lenusMyRankInfo.m_nRank);
            if (league_info != null)
                m_txtInputHolder.text = league_info.m_strLeagueName;
            if (Info.lenusFriendlyCode.Length > 0 && Info.lenusFriendlyCode != m_txtInputHolder.text)
                m_inputField.text = Info.lenusFriendlyCode;
        }

        // A rank of 0 or below shows a dash.
        m_txtRank.text = STR.Get("UI0431", Info.lenusMyRankInfo.m_nRank > 0 ? Info.lenusMyRankInfo.m_nRank.ToString() : "-");

        RefreshPoint();
        for (int i = 0; i < m_txtScore.Length; i++)
            m_txtScore[i].text = STR.Get("UI0434", Info.lenusMyRankInfo.m_nScore.ToString());
        m_txtStreakWin.text = STR.Get("UI0908", Info.lenusMyRankInfo.m_byStreakWin.ToString());
        // The streak label is hidden when there is no streak.
        m_txtStreakWin.gameObject.SetActive(Info.lenusMyRankInfo.m_byStreakWin > 0);

        var best_info = Info.Reward.GetLenusLeague(Info.lenusMyRankInfo.m_byTopLeague, Info.lenusMyRankInfo.m_nTopRank);
        if (best_info != null)
        {
            var best_str = Info.GetLeagueName(Info.lenusMyRankInfo.m_byTopLeague, Info.lenusMyRankInfo.m_nTopRank, false);
            // For top ranks from 2 up to the reward cut line, the last space-separated word of the
            // league name is dropped. Rank 1 and ranks past the cut line keep the full name.
            if (Info.lenusMyRankInfo.m_nTopRank > 1 && Info.lenusMyRankInfo.m_nTopRank <= Info.Reward.m_nRewardLenusCutLineRank)
            {
                var idx = best_str.LastIndexOf(" ");
                m_txtBestLeague.SetText(best_str.Substring(0, idx));
            }
            else
                m_txtBestLeague.SetText(best_str);
            m_iconBestLeague.sprite = ContainerSys.TexContainer.single.GetSprite(best_info.m_strLeagueIcon);
        }
        else
        {
            m_iconBestLeague.gameObject.SetActive(false);
            m_txtBestLeague.SetText(STR.Get("UI0458"));
        }

        m_txtBuyCubic.text = STR.Get("UI0437", Info.GetVIPRefreshPrice(JDict.ERefreshBuyType.eBuyLenusPlayCnt).ToString());
        // Remaining plays over the per-period total from Statics. The same text is copied to
        // txtRemainCntInvalide.
        m_txtRemainCnt.text = STR.Get("UI0442") + " " + STR.Get("UI0441", Info.lenusPlayRemain.ToString(), Info.Statics.m_sLenusPlay.ToString());
        txtRemainCntInvalide.text = m_txtRemainCnt.text;
        // 0 is PVP. Friendly and Practice get the other reward description.
        m_txtDefaultRewardDesc.text = (int)m_curRightTabType == 0 ? STR.Get("UI1703") : STR.Get("UI1704");

        // Buys left is the VIP allowance minus buys already made. Example: an allowance of 5 with
        // 2 bought shows 3 / 5.
        var remain_buy = (byte)(Info.GetVIPCount(JDict.ERefreshBuyType.eBuyLenusPlayCnt) - Info.jAccountInfo.m_byBuyLenusPlayCnt);
        m_txtRemainBuy.text = remain_buy.ToString() + " / " + Info.GetVIPCount(JDict.ERefreshBuyType.eBuyLenusPlayCnt);

        // A running opening countdown also counts as playable, so the Start footer stays while
        // Update shows the closed button with the countdown.
        if (Info.lenusPlayRemain > 0 || Info.lenusRemainOpenSec > 0)
            _set_play_state(EPlayState.Start);
        else
            _set_play_state(EPlayState.Buy);

        // The total is the sum of the two record entries, and both entries are shown after it.
        var total = Info.lenusRecord[0] + Info.lenusRecord[1];
        m_txtRecord.text = STR.Get("UI1497", total.ToString(), Info.lenusRecord[0].ToString(), Info.lenusRecord[1].ToString());

        m_txtDesc.text = STR.Get("UI1494", m_byMinFriendlyCode.ToString(), m_byMaxFriendlyCode.ToString());

        Info.UpdateGoogleAchieve(JDict.EGSAchieve.eLenusGrade, Info.lenusMyRankInfo.m_nScore, Info.lenusMyRankInfo.m_nRank);
    }

    public void RefreshPoint()
    {
        m_txtLenusPt.SetText(STR.Get("UI0434", Info.jAccountInfo.m_nLenusPoint.ToString()));
    }

    public void RefreshPartyInfo()
    {
        _refresh_party_info();
    }

    /// <summary>
    /// An empty team list is logged and leaves every slot as it was. Otherwise slots past the list
    /// length keep their previous content, because the loop breaks there.
    /// </summary>
    private void _refresh_party_info()
    {
        if (Info.listLenusTeam.Count == 0)
        {
            Debug.LogError("'Info.listLenusTeam.Count' is 0!");
            return;
        }

        for (int i = 0; i < m_lenusParty.Length; i++)
        {
            if (i >= Info.listLenusTeam.Count)
                break;
            m_lenusParty[i].SetUnitUID(Info.listLenusTeam[i]);
            m_lenusParty[i].SetImmuneInfo(PartyType.Lenus);
            m_lenusParty[i].SetTodayHeroText(PartyType.Lenus);
        }
        // Level locks are applied after filling, so they act on the final slot contents.
        Info.CheckLvSlotLock(Info.accountLv, m_lenusParty);
    }

    /// <summary>
    /// Instantiates one DynamicSlot per reward under tr, each sized size by size, and spaces them
    /// centre to centre by 1.1 times the width around x = 0. Existing children of tr are not
    /// removed here.
    /// </summary>
    public static void AddRewards(Transform tr, List<JClass.JRewardInfo> rewards, float size)
    {
        int i = 0;
        foreach (var reward in rewards)
        {
            var obj = GameObject.Instantiate(UIContainer.single.Get("DynamicSlot"));
            obj.name = "Reward_" + i;
            var rtr = (RectTransform)obj.transform;
            rtr.SetParent(tr);
            UtilSys.JUtil.InitTransform(rtr);
            rtr.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size);
            rtr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size);
            var interval = rtr.rect.width * 0.55f;
            // Example: three rewards at size 100 give a width of 100, an interval of 55, and x
            // positions -110, 0 and 110.
            var posx = -interval * (rewards.Count - 1) + interval * 2 * i;
            rtr.anchoredPosition = Vector3.right * posx;

            DynamicSlot slot = rtr.GetComponent<DynamicSlot>();
            slot.SetRewardInfo(reward, true, true);
            slot.SetBtnEnable(false);
            // Slot contents scale against a 150 base, so size 100 gives a rate of about 0.67.
            slot.resizeRate = size / 150f;
            slot.ResizeElt();
            i++;
        }
    }

    private void _refresh_reward_info()
    {
        // Same league lookup as the info display. A null result shows only the empty placeholder.
        var reward_info = Info.Reward.GetLenusLeague(Info.lenusMyRankInfo.m_byLeague, Info.lenusMyRankInfo.m_nRank);

        if (reward_info != null)
        {
            AddRewards(m_trRewards, reward_info.m_listReward, 100f);
            m_defaultReward.SetRewardInfo(reward_info.m_jDefaultReward, true, true);
            m_defaultReward.SetBtnEnable(false);
        }

        m_trRewards.gameObject.SetActive(reward_info != null);
        // Visibility is set on the slot's parent, so the whole default reward group hides with the
        // slot.
        m_defaultReward.transform.parent.gameObject.SetActive(reward_info != null);
        m_trRewardEmpty.gameObject.SetActive(reward_info == null);
    }

    #region Tab

    public void ChangeTabInfo()
    {
        _change_left_tab(ETabType.Info);
    }

    public void ChangeTabRank()
    {
        _change_left_tab(ETabType.Rank);
    }

    public void ChangeTabReplay()
    {
        _change_left_tab(ETabType.Replay);
    }

    public void ChangeTabPVP()
    {
        _change_right_tab(ETabPlayType.PVP);
    }

    public void ChangeTabFriendly()
    {
        _change_right_tab(ETabPlayType.Friendly);
    }

    public void ChangeTabPractice()
    {
        _change_right_tab(ETabPlayType.Practice);
    }

    private void _change_left_tab(ETabType eType)
    {
        m_curTabType = eType;

        // Rank and replay data are requested only when arriving from another tab. An already
        // active panel means the tab was open, so selecting it again sends no request.
        if (eType == ETabType.Rank)
        {
            if (!m_trRankInfo.gameObject.activeSelf)
                FenviDex.JNetClient.Obj.LenusRank_REQ();
        }
        else if (eType == ETabType.Replay)
        {
            if (!m_trReplayInfo.gameObject.activeSelf)
                FenviDex.JNetClient.Obj.LenusThisWeekRecord_REQ();
        }

        m_trLenusInfo.gameObject.SetActive(eType == ETabType.Info);
        m_trRankInfo.gameObject.SetActive(eType == ETabType.Rank);
        m_trReplayInfo.gameObject.SetActive(eType == ETabType.Replay);
    }

    private void _change_right_tab(ETabPlayType eType)
    {
        m_curRightTabType = eType;
        // Each tab's On image is enabled only for the selected mode. Info.isAIPVP is true only for
        // Practice.
        m_togglePVP.enabled = eType == ETabPlayType.PVP;
        m_toggleFriendly.enabled = eType == ETabPlayType.Friendly;
        m_togglePractice.enabled = eType == ETabPlayType.Practice;
        m_objRankInfo.SetActive(eType == ETabPlayType.PVP);
        m_objFriendlyInfo.SetActive(eType == ETabPlayType.Friendly);
        m_objPracticeInfo.SetActive(eType == ETabPlayType.Practice);
        Info.isAIPVP = eType == ETabPlayType.Practice ? true : false;

        if (eType == ETabPlayType.PVP)
        {
            // Same Start or Buy rule as in _refresh_lenus_info.
            if (Info.lenusPlayRemain > 0 || Info.lenusRemainOpenSec > 0)
                _set_play_state(EPlayState.Start);
            else
                _set_play_state(EPlayState.Buy);
        }
        else if (eType == ETabPlayType.Practice)
        {
            // Practice has neither a find nor a buy footer.
            m_trFindInfo.gameObject.SetActive(false);
            m_trBuyInfo.gameObject.SetActive(false);

            // A zero scroll value is taken as an unconfigured slider, which then gets MAX_HP_RATIO
            // as its maximum before saved values load.
            if (m_scHPRatio.GetScrollValue() == 0)
                m_scHPRatio.SetScrollMaxValue(MAX_HP_RATIO, 1);
            // Order matters: saved step and ratio first, then AI ability from the restored step,
            // then the slots that display it.
            _load_practice_info();
            Info.lenusAIInfo.SetLenusAIAbility();
            RefreshAIPartyInfo();
        }
        else
        {
            // Friendly shows the find and auto buttons unconditionally. The opening countdown in
            // Update only runs while PVP is selected.
            m_trBuyInfo.gameObject.SetActive(false);
            m_trFindInfo.gameObject.SetActive(true);
            m_objBtnFind.SetActive(true);
            m_objBtnAuto.SetActive(true);
            m_objBtnClosed.SetActive(false);
        }

        // Play counts only matter for PVP. Other modes show UI0440 instead.
        string remain_play_cnt = (int)eType == 0 ? STR.Get("UI0441", Info.lenusPlayRemain.ToString(), Info.Statics.m_sLenusPlay.ToString()) : STR.Get("UI0440");
        m_txtRemainCnt.text = STR.Get("UI0442") + " " + remain_play_cnt;
        m_txtDefaultRewardDesc.text = (int)m_curRightTabType == 0 ? STR.Get("UI1703") : STR.Get("UI1704");
    }
    #endregion

    public void SetRankList(List<JClass.JLenusRankInfo> listLenusRankInfo)
    {
        // Splits the list into pages of MAX_HP_RATIO entries, restarts at the first page and hides
        // the waiting indicator.
        m_listLenusRankInfo = UtilSys.JUtil.SplitList(listLenusRankInfo, MAX_HP_RATIO);
        m_idxListRank = 0;

        m_trRankWaiting.gameObject.SetActive(false);
        _refresh_rank_list();
    }

    public void PrevRankList()
    {
        // The subtraction runs in int, so 0 - 1 clamps to 0 before the byte cast.
        m_idxListRank = (byte)Mathf.Max(0, m_idxListRank - 1);
        _refresh_rank_list();
    }

    public void NextRankList()
    {
        // With zero pages, Length - 1 is -1, which becomes 255 as a byte. The bounds check in
        // _refresh_rank_list then leaves the list unchanged.
        m_idxListRank = (byte)Mathf.Min(m_listLenusRankInfo.Length - 1, m_idxListRank + 1);
        _refresh_rank_list();
    }

    private void _refresh_rank_list()
    {
        if (m_idxListRank < 0 || m_idxListRank >= m_listLenusRankInfo.Length)
            return;

        var currentTopLeagueInfo = m_listLenusRankInfo[m_idxListRank];

        // Destroy takes effect at the end of the frame, so childCount and indices stay stable
        // during the loop. Old rows vanish after the new ones are added.
        for (int i = 0; i < m_trScrollRect.childCount; i++)
        {
            if (m_trScrollRect.GetChild(i) != null)
                GameObject.Destroy(m_trScrollRect.GetChild(i).gameObject);
        }

        var height = 0f;
        for (int i = 0; i < currentTopLeagueInfo.Count; i++)
        {
            var obj = GameObject.Instantiate(UIContainer.single.Get("LenusRankElt"));
            obj.name = "LenusRankElt" + i;

            var rtr = (RectTransform)obj.transform;
            rtr.SetParent(m_trScrollRect);
            UtilSys.JUtil.InitTransform(rtr);
            rtr.anchorMin = new Vector2(0.5f, 1f);
            rtr.anchorMax = new Vector2(0.5f, 1f);
            // Row i is centred at -(i + 0.5) * h - 4 from the top, and height tracks the bottom
            // edge of the last row minus another 4. Example: h = 80 with three rows gives a last
            // centre of -204, a bottom of -248 and a content height of 248.
            rtr.anchoredPosition = new Vector2(0f, -(i + 0.5f) * rtr.rect.height - 4f);
            height = rtr.anchoredPosition.y - rtr.rect.height * 0.5f - 4f;

            var rankElt = obj.GetComponent<LenusRankElt>();
            rankElt.SetInfo(currentTopLeagueInfo[i]);
        }

        ((RectTransform)m_trScrollRect).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -height);

        // Assumes ten rows per page, so page index 2 reads 21~30 even when the last page is
        // shorter.
        int min = m_idxListRank * 10 + 1;
        int max = m_idxListRank * 10 + 10;
        m_txtRankRange.text = STR.Get("UI0474", min.ToString()) + "~" + STR.Get("UI0474", max.ToString());
        m_txtRankIdx.text = (m_idxListRank + 1).ToString();
        // The paging buttons are disabled at either end of the page list.
        m_btnPrevRank.enabled = m_idxListRank > 0;
        m_btnNextRank.enabled = m_idxListRank < m_listLenusRankInfo.Length - 1;
    }

    public void SetReplayList(List<JClass.JLenusRecordInfo> listLenusReplay)
    {
        // UIDs are updated on the full list before it is split into pages.
        JReplayUIDChecker.UpdateUID(listLenusReplay);

        m_replayInfos = UtilSys.JUtil.SplitList(listLenusReplay, MAX_HP_RATIO);
        m_idxListReplay = 0;

        m_trReplayWaiting.gameObject.SetActive(false);
        _refresh_replay_list();
    }

    public void PrevReplayList()
    {
        m_idxListReplay = (byte)Mathf.Max(0, m_idxListReplay - 1);
        _refresh_replay_list();
    }

    public void NextReplayList()
    {
        m_idxListReplay = (byte)Mathf.Min(m_replayInfos.Length - 1, m_idxListReplay + 1);
        _refresh_replay_list();
    }

    private void _refresh_replay_list()
    {
        // Set before the bounds check, so the empty message shows whenever there are no pages at
        // all.
        m_txtReplayEmpty.gameObject.SetActive(m_replayInfos.Length == 0);
        if (m_idxListReplay < 0 || m_idxListReplay >= m_replayInfos.Length)
            return;

        var currentReplayInfo = m_replayInfos[m_idxListReplay];

        // Deferred Destroy again keeps the loop indices stable while old rows are removed.
        for (int i = 0; i < m_trScrollRectReplay.childCount; i++)
        {
            if (m_trScrollRectReplay.GetChild(i) != null)
                GameObject.Destroy(m_trScrollRectReplay.GetChild(i).gameObject);
        }

        var height = 0f;
        for (int i = 0; i < currentReplayInfo.Count; i++)
        {
            var obj = GameObject.Instantiate(UIContainer.single.Get("LenusReplayElt"));
            obj.name = "LenusReplayElt" + i;

            var rtr = (RectTransform)obj.transform;
            rtr.SetParent(m_trScrollRectReplay);
            UtilSys.JUtil.InitTransform(rtr);
            rtr.anchorMin = new Vector2(0.5f, 1f);
            rtr.anchorMax = new Vector2(0.5f, 1f);
            // Same row layout as the rank list: centre at -(i + 0.5) * h - 4, content height down
            // to the last row's bottom minus 4.
            rtr.anchoredPosition = new Vector2(0f, -(i + 0.5f) * rtr.rect.height - 4f);
            height = rtr.anchoredPosition.y - rtr.rect.height * 0.5f - 4f;

            var eltScript = obj.GetComponent<LenusReplayElt>();
            eltScript.SetInfo(LenusReplayElt.EType.WeeklyPlay, currentReplayInfo[i]);
        }

        ((RectTransform)m_trScrollRectReplay).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -height);

        m_txtReplayIdx.text = (m_idxListReplay + 1).ToString();
        m_btnPrevReplay.enabled = m_idxListReplay > 0;
        // The paging buttons are disabled at either end of the replay page list.
        m_btnNextReplay.enabled = m_idxListReplay < m_replayInfos.Length - 1;
    }

    public float ReplayScrollPosY
    {
        get
        {
            // Current scroll offset of the replay content, read from its anchored y.
            return ((RectTransform)m_trScrollRectReplay).anchoredPosition.y;
        }
    }

    public void buyLenusPlayCnt()
    {
        // Checks run in order. Missing VIP info returns silently, and a zero allowance points the
        // player to the lowest VIP step that has one. The two refresh checks then report why a
        // purchase is refused. Only when all checks pass does a confirmation box appear, with
        // finish_buy_lenus_play_cnt on its Yes button.
        JDict.JDictVIPInfo vipInfo = Info.VIP.GetVIPInfo(Info.jAccountInfo.m_byVIPStep);
        if (vipInfo == null)
            return;

        if (Info.GetVIPCount(JDict.ERefreshBuyType.eBuyLenusPlayCnt) <= 0)
        {
            var leastVIP = Info.GetLeastVIP(JDict.ERefreshBuyType.eBuyLenusPlayCnt);
            PageMgr.AddRoadToVIP(STR.Get("UI0547", leastVIP.ToString()), leastVIP);
            return;
        }

        if (!Info.CheckCountMaxVIPRefresh(JDict.ERefreshBuyType.eBuyLenusPlayCnt))
        {
            PageMgr.AddSystemMessage("UI1345", string.Empty, string.Empty, string.Empty);
            return;
        }
        else if (!Info.CheckCountVIPRefresh(JDict.ERefreshBuyType.eBuyLenusPlayCnt))
        {
            PageMgr.AddRoadToVIP("UI1093", -1);
            return;
        }

        byte remain = Info.jAccountInfo.m_byBuyLenusPlayCnt;
        byte max = vipInfo.m_byBuyLenusPlayCnt;
        var cubic = Info.GetVIPRefreshPrice(JDict.ERefreshBuyType.eBuyLenusPlayCnt).ToString();
        var cnt = Info.Statics.m_sLenusPlay.ToString();
        // The box shows the price, the plays gained per purchase, and buys made over the VIP
        // maximum.
        var strText = STR.Get("UI0206", cubic, cnt, remain.ToString() + "/" + max.ToString());
        ExcuteCommand("+MsgBox,Title:UI0669,Text:" + strText + ",BtnYes:UI0003/finish_buy_lenus_play_cnt,BtnNo:UI0118");
    }

    public void FinishBuyLenusPlayCnt()
    {
        // The cubic balance is checked again on confirm. During auto battle the refusal goes to
        // the auto battle page instead of the not-enough-cubic prompt.
        if (Info.jAccountInfo.m_nCubic < Info.GetVIPRefreshPrice(JDict.ERefreshBuyType.eBuyLenusPlayCnt))
        {
            if (Info.autoBattleInfo.m_bAuto && PageAutoBattle.obj != null)
                PageAutoBattle.obj.EnoughCubicCancle(STR.Get("UI2109"));
            else
                PageMgr.AddNotEnoughCubic();
            return;
        }
        FenviDex.JNetClient.Obj.LenusPlayBuy_REQ();
    }

    public void CallHelpPopup()
    {
        PageMgr.AddHelp(JDict.EHelpType.eLenus);
    }

    /// <summary>
    /// Starts at -8, so the first check passes the 4 second gap at once.
    /// </summary>
    private float timeToTryConnect = -8;
    private void CheckConnect()
    {
        // Reconnects only when this page is the sole root page, the client is disconnected, and at
        // least 4 unscaled seconds have passed since the last attempt.
        if(!PageMgr.onlyRootPage)
            return;
        if (FenviDex.JP2PClient.Obj.IsConnected() == true)
            return;
        if (Time.unscaledTime < timeToTryConnect + 4f)
            return;
        FenviDex.JP2PClient.Obj.Connect();
        timeToTryConnect = Time.unscaledTime;
    }
    protected override void Update()
    {
        base.Update();

        CheckConnect();

        // The opening countdown runs only in PVP. While lenusRemainOpenSec is positive, the closed
        // button replaces the find and auto buttons.
        if (m_objBtnClosed != null && (int)m_curRightTabType == 0)
        {
            if (m_objBtnClosed.activeSelf)
            {
                // Below 10 seconds a fixed text replaces the HH:MM:SS time.
                if (Info.lenusRemainOpenSec > 0)
                    m_txtRemainOpenSec.text = Info.lenusRemainOpenSec < 10 ? STR.Get("UI0829", STR.Get("UI0830")) : STR.Get("UI0829", Info.TimeToString_HHMMSS(Info.lenusRemainOpenSec));
                else
                    m_objBtnClosed.SetActive(false);
            }
            else if (Info.lenusRemainOpenSec > 0)
            {
                m_objBtnClosed.SetActive(true);
                m_txtRemainOpenSec.text = STR.Get("UI0829", Info.TimeToString_HHMMSS(Info.lenusRemainOpenSec));
            }
            m_objBtnFind.SetActive(!m_objBtnClosed.activeSelf);
            m_objBtnAuto.SetActive(!m_objBtnClosed.activeSelf);
        }

        if (!FenviDex.JP2PClient.Obj.IsConnected())
            ping.Refresh(FenviDex.JP2PClient.MAX_PING_MS);
        var isGoodPing = ping.ping < BAD_PING;
        var text = STR.Get(isGoodPing ? "UI1312" : "UI1313");
        // Text and colour are written only when the wording changes, not every frame.
        if (txtNetworkQuality.text != text)
        {
            txtNetworkQuality.text = text;
            txtNetworkQuality.color = isGoodPing ? Color.green : Color.red;
        }
    }

    public void OpenPageSetParty()
    {
        Info.OpenPageSetParty(PartyType.Lenus);
    }

    public override void ExcuteCommand(string cmd)
    {
        switch (cmd)
        {
            case "lenus_start_matching":
                // The party type must be Lenus before counting, because RefreshAIPartyInfo
                // switches the shared party list to LenusAI. Fewer than 3 units stops here.
                Info.partyList.SetCurPartyType(PartyType.Lenus);
                if (Info.partyList.GetPartyCount() < 3)
                {
                    PageMgr.AddSystemMessage(STR.Get("UI1452"), string.Empty, string.Empty, string.Empty);
                    return;
                }

                if (m_curRightTabType == ETabPlayType.Friendly)
                {
                    // An empty input falls back to the placeholder, the league name. The length
                    // must lie within 2 to 10 inclusive, so a 1-character code is refused. The
                    // code is kept in Info for later visits unless a friend PVP invite is being
                    // played.
                    string friendlyCode = m_inputField.text;
                    if (friendlyCode.Length == 0)
                        friendlyCode = m_txtInputHolder.text;
                    if (friendlyCode.Length < m_byMinFriendlyCode || friendlyCode.Length > m_byMaxFriendlyCode)
                    {
                        PageMgr.AddSystemMessage(STR.Get("UI1500", m_byMinFriendlyCode.ToString(), m_byMaxFriendlyCode.ToString()), string.Empty, string.Empty, string.Empty);
                        return;
                    }
                    if (!Info.isGoPlayFriendPVP)
                        Info.lenusFriendlyCode = friendlyCode;
                }

                // High ping asks for confirmation first unless the auto battle page exists. This
                // return and the ones above skip base.ExcuteCommand.
                Info.isHighPingPVP = ping.ping >= BAD_PING;
                if (Info.isHighPingPVP && !PageAutoBattle.obj)
                {
                    var page = PageMgr.AddMsgBox();
                    page.SetWidth(760);
                    page.SetTitle("UI0116");
                    page.SetText(STR.Get("UI2246") + "\n" + STR.Get("UI2247"));
                    page.SetBtnYes("UI0004", "finish_lenus_start_matching");
                    page.SetBtnNo("UI0005", "cancle_lenus_start_matching");
                    return;
                }

                var matching_page = (PageLenusMatching)PageMgr.Add("PopupLenusMatching");
                // For a friend PVP invite, the matching page's friendly code is cleared.
                if(Info.isGoPlayFriendPVP)
                    matching_page.ClearFriendlyCode();
                break;
            case "lenus_start_practice":
                PageMgr.Add("PopupLenusPVPUserInfo");
                break;
        }
        // Every command that does not return early above also reaches the base handler, including
        // the two handled here.
        base.ExcuteCommand(cmd);
    }

    public ETabType GetLenusTabType()
    {
        return m_curTabType;
    }

    public ETabPlayType GetLenusRightTabType()
    {
        return m_curRightTabType;
    }

    #region AI
    public void OpenSetAIParty()
    {
        Info.OpenPageSetParty(PartyType.LenusAI);
    }

    public void OnHPRatioChange(float val)
    {
        // val is ignored. The label reads the slider's own scroll value.
        m_txtHPRatioVal.text = STR.Get("UI1684", m_scHPRatio.GetScrollValue().ToString());
    }

    public void RefreshAIPartyInfo()
    {
        // Switches the shared party list to LenusAI, then rebuilds m_listSelectUnitInfo with one
        // entry per slot in slot order, taken from the party UIDs.
        Info.partyList.SetCurPartyType(PartyType.LenusAI);
        Info.lenusAIInfo.m_listSelectUnitInfo.Clear();
        for (int i = 0; i < m_AIParty.Length; i++)
        {
            m_AIParty[i].slotType = DynamicSlot.ESlotType.UnitPartyList;
            var uid = Info.partyList.GetUnitUID(i);
            var info = Info.lenusAIInfo.GetLenusAIUnitInfo(uid);
            if (m_AIParty[i] != null)
                m_AIParty[i].SetUnitInfo(info);
            else
                m_AIParty[i].Init();
            m_AIParty[i].SetImmuneInfo(PartyType.LenusAI);
            m_AIParty[i].SetTodayHeroText(PartyType.LenusAI);
            Info.lenusAIInfo.m_listSelectUnitInfo.Add(info);
        }
    }
    #endregion

    #region Button Event
    public void OnToggleAIValueChanged(Toggle toggle)
    {
        // Only the toggle turning on acts, so the off event of the previously selected toggle does
        // nothing.
        if (toggle.isOn == true)
        {
            _save_practice_ratesenior();
            Info.lenusAIInfo.SetLenusAIAbility();
            RefreshAIPartyInfo();
        }
    }

    private void _save_practice_ratesenior()
    {
        // Stores the index of the toggle that is on, from 0 to 3.
        for (int i = 0; i < m_tgAI.Length; i++)
        {
            if (m_tgAI[i].isOn == true)
            {
                Info.lenusAIInfo.m_nSeniorStep = (byte)i;
                PlayerPrefs.SetInt(PRACTICE_AI_RATESENIOR_KEY, i);
            }
        }
    }

    /// <summary>
    /// This runs from OnDestroy, so the slider choice is kept across visits. Nothing is saved when
    /// the Practice tab was never opened.
    /// </summary>
    private void _save_pratice_hp_ratio()
    {
        if (!m_bPracticeLoaded)
            return;
        // Both the ratio and the raw bar position are stored. Loading puts the ratio into Info and
        // restores the bar from the position.
        Info.fAIPVPHpRatio = m_scHPRatio.GetScrollValue();
        PlayerPrefs.SetFloat(PRACTICE_AI_HP_RATIO_KEY, m_scHPRatio.GetScrollValue());
        PlayerPrefs.SetFloat(PRACTICE_AI_HP_BAR_VALUE_KEY, m_scHPRatio.GetScrollBarValue());
    }

    private void _load_practice_info()
    {
        // Defaults when no key is saved: step 0, ratio 1, bar position 0. The stored step indexes
        // m_tgAI, so it must stay within 0 to 3.
        int ratesenior = PlayerPrefs.HasKey(PRACTICE_AI_RATESENIOR_KEY) ? PlayerPrefs.GetInt(PRACTICE_AI_RATESENIOR_KEY) : 0;
        float hpRatio = PlayerPrefs.HasKey(PRACTICE_AI_HP_RATIO_KEY) ? PlayerPrefs.GetFloat(PRACTICE_AI_HP_RATIO_KEY) : 1f;
        float hpValue = PlayerPrefs.HasKey(PRACTICE_AI_HP_BAR_VALUE_KEY) ? PlayerPrefs.GetFloat(PRACTICE_AI_HP_BAR_VALUE_KEY) : 0f;
        Info.lenusAIInfo.m_nSeniorStep = (byte)ratesenior;
        Info.fAIPVPHpRatio = hpRatio;
        m_tgAI[ratesenior].isOn = true;
        m_scHPRatio.OnValueChanged(hpValue);
        // From here on OnDestroy saves the slider state.
        m_bPracticeLoaded = true;
    }
    #endregion
    
    public void OnShowReward()
    {
        PageContentsRewardList page = (PageContentsRewardList)PageMgr.Add("PopupContentsRewardList");
        page.SetContentsReward(JClass.EContentType.eLenus);
    }

    public void OnShowMyRecord()
    {
        FenviDex.JNetClient.Obj.LenusRecord_REQ();
    }

    public void OpenLenusAuto()
    {
        // Plays still reachable = buys left * plays per buy + plays remaining. Example: allowance
        // 3, bought 1, 5 plays per buy and 0 remaining gives 10, so the popup opens, while a
        // result of 0 shows a message instead.
        if ((Info.GetVIPCount(JDict.ERefreshBuyType.eBuyLenusPlayCnt) - Info.jAccountInfo.m_byBuyLenusPlayCnt) * Info.Statics.m_sLenusPlay + Info.lenusPlayRemain <= 0)
        {
            PageMgr.AddSystemMessage("UI1203", string.Empty, string.Empty, string.Empty);
            return;
        }
        PageMgr.Add("PopupLenusAuto");
    }

    public void OpenLenusTodayHero()
    {
        // -1 means no today hero is set.
        if (Info.lenusTodayHeroUnitID == -1)
            return;
        PageTodayHero page = (PageTodayHero)PageMgr.Add("PopupTodayHero");
        page.SetTodayHeroByDunType(JDict.EDunType.eLenus);
    }
    
    public void PlayFriendPVP()
    {
        // Acts only when the friend PVP flag is set. It switches to Friendly and clears the input
        // so the placeholder becomes the code, then starts matching.
        if (Info.isGoPlayFriendPVP == false)
            return;

        if (m_curRightTabType != ETabPlayType.Friendly)
            ChangeTabFriendly();

        m_inputField.text = string.Empty;
        ExcuteCommand("lenus_start_matching");
        // Cleared only after ExcuteCommand, because matching reads the flag to skip saving the
        // code and to clear the matching page's code.
        Info.isGoPlayFriendPVP = false;
    }
}
