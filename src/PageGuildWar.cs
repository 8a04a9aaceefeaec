/*
 * Drives the guild war screen. Awake walks the UI hierarchy once and caches widgets. Start asks
 * the guild client to log in. Public setters (SetInfo, SetBuffInfo, SetSkirmishInfo,
 * RefreshPositionList and others) then store the war data and redraw from it. Update counts down
 * the times kept in RemainTime and moves eCurState forward: preparation to war, and finished to
 * none. eCurState, the "just before start" flags, bPlaySkirmish and the two donation arrays are
 * shared by most methods. SetInfo has to run before SetSkirmishInfo, and SetBuffInfo before SetMax
 * or RefreshBuffInfo, because the later calls read what the earlier ones stored.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UtilSys;
using FenviDex;
using ContainerSys;

public class PageGuildWar : PageMgr
{
    /// <summary>
    /// Static handle to the live page. OnEnable sets it, and OnDestroy clears it only while it
    /// still points at this instance, so a newer page's handle is not wiped.
    /// </summary>
    public static PageGuildWar obj;

    public ScrollRect scrollRect_record;
    public RectTransform rtScrollRect_record;
    public GameObject objEmptyListDesc;

    public ScrollRect scrollRect_position;
    public RectTransform rtScrollRect_position;
    public GameObject objWaiting_position;

    // 길드 정보 (매칭:전적)
    public Text textMyGuildHistory;
    public Image imgEnemyGuildMark;
    public Text textRemainTime_Matching;
    public Text textRequestPrice;

    // 스키마쉬
    public Text textRemainTime_Skirmish;
    /// <summary>
    /// Taken from the skirmish remaining-time text in Awake. RefreshSkirmishRemainTime recolours
    /// it: black at zero, green while the skirmish runs, red while counting down to its start.
    /// </summary>
    Outline outlineRemainTime_Skirmish;
    public Text textRemainTimeDesc_Skirmish;
    public Button btnSkirmishStart;
    public Button btnSkirmishDetail;
    GameObject objVSInfo;

    // 버프
    private class BuffSkillInfo
    {
        public Transform root;
        public Text textVal;
        public Text textVal_Enemy;
        public RectTransform rtGauge;
        public RectTransform rtGauge_Enemy;
        public Button btnUpgrade;
        public Button btnConfirm;
        public float gaugeWidth;
        public float gaugeWidth_Enemy;
        public Transform trIconBack;
    }
    /// <summary>
    /// Four buff rows. Array index i stands for buff index i + 1 in Info.Guild.GetGuildWarBuff and
    /// in the guild_donate and enemy_donate arrays.
    /// </summary>
    BuffSkillInfo[] buffSkill = new BuffSkillInfo[4];

    // 출전팀 정보
    private class SkirmishTeamInfo
    {
        public Text textName;
        public Text textStarCnt;
        public Text textAttackCnt;
        public RectTransform rtGauge;
        public float gaugeWidth;
    }
    /// <summary>
    /// Index 0 is filled from the "Star" node for the own guild, index 1 from "StarEnemy" for the
    /// opponent.
    /// </summary>
    SkirmishTeamInfo[] skirmishTeam = new SkirmishTeamInfo[2];

    private class SkirmishDefenceInfo
    {
        public DynamicSlot slot0;
        public DynamicSlot slot1;
        public DynamicSlot slot2;
    }
    /// <summary>
    /// Three defence parties. List index i matches dictionary key i + 1 in
    /// RefreshSkirmishDefenceInfo.
    /// </summary>
    List<SkirmishDefenceInfo> listSkirmishDefence = new List<SkirmishDefenceInfo>();


    public TextFit textRemainTime;
    Outline outlinetextRemainTime;
    public Text textJob;
    public Image imgJob;
    public Button btnMatch;
    public Button btnMatchCancel;
    public GameObject objFindEnemy;
    public GameObject objBtnSetParty;

    public Ping ping;
    /// <summary>
    /// A ping.ping of 90 or more blocks the war start with a warning, both in RefreshState and in
    /// GuildWarStart.
    /// </summary>
    const byte BAD_PING = 90;

    /// <summary>
    /// Stays null until SetBuffInfo runs. SetMax, RefreshBuffInfo and popup_buff_upgrade all index
    /// into it, so they depend on that call having happened.
    /// </summary>
    int[] guild_donate;
    int[] enemy_donate;

    public Text[] textEnemyInfo = new Text[3];

    /// <summary>
    /// Highlight images and panels for the left tabs. Position in each array equals the
    /// EGuildWarTabType_Left value.
    /// </summary>
    public Image[] imgTabOn_Left;
    public GameObject[] objTabInfo_Left;

    /// <summary>
    /// Same index-to-enum pairing for the main tabs, by EGuildWarTabType value.
    /// </summary>
    public Image[] imgTabOn;
    public GameObject[] objTabInfo;

    public GameObject objEnemyInfo;
    public GameObject objRequest;
    Dictionary<byte, JClass.JArenaTeamInfo> dictSkirmishTeamInfo = new Dictionary<byte, JClass.JArenaTeamInfo>();

    /// <summary>
    /// Set in SetInfo for guild masters and submasters. It gates the match buttons, the request
    /// toggles, the finish-state countdown in Update, and the own-job refresh in ChangePosition.
    /// </summary>
    bool hasAuthority = false;
    bool bJoinWar = false;
    /// <summary>
    /// Length of the skirmish phase in seconds. The skirmish occupies the last 86400 seconds of the
    /// preparation countdown and ends 600 seconds before the war starts.
    /// </summary>
    int SKIRMISH_PROGRESS_TIME = 86400;
    /// <summary>
    /// Turned on once the war is under 600 seconds away or already running. It blocks buff upgrades
    /// and greys the set-party button. Nothing in this class sets it back to false.
    /// </summary>
    bool bJustBeforeStart = false;
    /// <summary>
    /// Turned on near the skirmish start, while the skirmish runs, or near the war start.
    /// CheckJustBeforeSkirmishStart uses it to refuse defence-team edits.
    /// </summary>
    bool bJustBeforeSkirmishStart = false;
    bool bPlaySkirmish = false;

    JDict.EGWarstate eCurState;

    JClass.JGWarResultInfo jOwnerInfo;
    JClass.JGWarResultInfo jEnemyInfo;
    JClass.JGuildWarSkirmishInfo jSkirmishInfo;

    List<JClass.JGWarRecord> listRecord = new List<JClass.JGWarRecord>();
    List<GuildWarPositionElt> listWarPosition = new List<GuildWarPositionElt>();

    private enum EGuildWarTabType_Left
    {
        eMatching = 0,
        eHistory,

        eMax,
    };
    /// <summary>
    /// Starts at eMax so that the first ChangeTab_Left(0) from Awake is not skipped by the same-tab
    /// check. eCurTab below starts at eMax for the same reason.
    /// </summary>
    EGuildWarTabType_Left eCurTab_Left = EGuildWarTabType_Left.eMax;

    private enum EGuildWarTabType
    {
        eSkirmish = 0,
        eGuildWar,
        ePosition,

        eMax,
    };
    EGuildWarTabType eCurTab = EGuildWarTabType.eMax;

    /// <summary>
    /// Five slots showing the guild war team. RefreshPartyInfo fills them from
    /// Info.listGuildWarTeam.
    /// </summary>
    DynamicSlot[] slotParty = new DynamicSlot[5];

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

    /// <summary>
    /// Smart.IN and Smart.OUT step into and back out of child nodes, and each CHILD path here
    /// resolves under the node most recently entered. Every IN therefore needs a matching OUT, or
    /// every lookup after it will miss. The two final OUTs leave SkirmishInfo and Board/Right.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        Smart.BeginSearch(this);

        Smart.IN("Board/Right");

        Smart.IN("GuildWarInfo");
        for (int i = 0; i < buffSkill.Length; ++i)
        {
            BuffSkillInfo data = new BuffSkillInfo();
            data.root = Smart.IN("Skill" + i.ToString());
            data.textVal = Smart.CHILD<Text>("UpGrade/Val");
            data.rtGauge = Smart.CHILD("UpGrade/Gauge").GetComponent<RectTransform>();

			data.textVal_Enemy = Smart.CHILD<Text>("UpGrade_Enemy/Val");
			data.rtGauge_Enemy = Smart.CHILD("UpGrade_Enemy/Gauge").GetComponent<RectTransform>();

            data.btnUpgrade = Smart.CHILD<Button>("BtnUpgrade");
            data.btnConfirm = Smart.CHILD<Button>("BtnConfirm");
            // The full gauge widths are captured here, before anything resizes the gauges. Later
            // fills scale these saved widths, because the gauge rects themselves get shrunk.
            data.gaugeWidth = data.rtGauge.rect.width;
            data.gaugeWidth_Enemy = data.rtGauge_Enemy.rect.width;
            data.trIconBack = Smart.CHILD("Icon/back").transform;
            Smart.OUT();

            buffSkill[i] = data;
        }

        Smart.IN("PartyInfo");
        for (int i = 0; i < slotParty.Length; ++i)
        {
            slotParty[i] = Smart.CHILD<DynamicSlot>("Slot" + i.ToString());
        }
        Smart.OUT();
        Smart.OUT();

        Smart.IN("SkirmishInfo");

        // 출전 팀 현황
        Smart.IN("PartyInfo/ScrollGroup/ScrollRect");
        for (int i = 0; i < 3; ++i)
        {
            Smart.IN("Party" + i.ToString());
            SkirmishDefenceInfo data = new SkirmishDefenceInfo();
            data.slot0 = Smart.CHILD<DynamicSlot>("Unit1");
            data.slot1 = Smart.CHILD<DynamicSlot>("Unit2");
            data.slot2 = Smart.CHILD<DynamicSlot>("Unit3");
            // Defence slots are display-only, so their buttons are switched off.
            data.slot1.SetBtnEnable(false);
            data.slot0.SetBtnEnable(false);
            data.slot2.SetBtnEnable(false);
            listSkirmishDefence.Add(data);
            Smart.OUT();
        }
        Smart.OUT();

        objVSInfo = Smart.IN("VSInfo").gameObject;
        for (int i = 0; i < 2; ++i)
        {
            SkirmishTeamInfo data = new SkirmishTeamInfo();

            string strPath = i == 0 ? "Star" : "StarEnemy";
            Smart.IN(strPath);
            data.textName = Smart.CHILD<Text>("Name");
            data.textStarCnt = Smart.CHILD<Text>("FrameGauge/Val");
            data.textAttackCnt = Smart.CHILD<Text>("SwardVal");
            data.rtGauge = Smart.CHILD("FrameGauge/Gauge").GetComponent<RectTransform>();
            data.gaugeWidth = data.rtGauge.rect.width;
            Smart.OUT();

            skirmishTeam[i] = data;
        }
        Smart.OUT();

        textRemainTime_Skirmish = Smart.CHILD<Text>("RemainTime/Text");
        textRemainTimeDesc_Skirmish = Smart.CHILD<Text>("RemainTime");

        Smart.OUT();
        Smart.OUT();

        outlineRemainTime_Skirmish = textRemainTime_Skirmish.GetComponent<Outline>();

        outlinetextRemainTime = textRemainTime.GetComponent<Outline>();

        // Opens the matching tab on the left and the skirmish tab on the right. ChangeTab(0) does
        // not request the position list.
        ChangeTab_Left(0);
        ChangeTab(0);

        // The time toggles are built here so that SetInfo can later grey them for members without
        // authority.
        SetRequestList();

        // Global skirmish state is reset each time the page wakes, so a skirmish entry left over
        // from an earlier visit is not carried over.
        Info.skirmishState = Info.SkirmishState.eNone;
        Info.skirmish_final_battle_enemy_uid = -1;
    }

    protected override void Start()
    {
        base.Start();

        MusicContainer.single.Play("the.sorcerer");

        // The selected server UID is passed as the guild DB index for the guild war login request.
        short guild_db_idx = Info._sSelectServerUID;
        FenviDex.JGuildClient.Obj.GWarLogin_REQ(guild_db_idx);

        gameObject.AddComponent<P2PConnectionChecker>().SetClient(FenviDex.JGuildClient.Obj);
    }

    /// <summary>
    /// Pressing back on the root page shuts the guild client down before the base page handles the
    /// command.
    /// </summary>
    public override void ExcuteCommand(string cmd)
    {
        if (cmd == "back")
        {
            if (onlyRootPage)
            {
                if (FenviDex.JGuildClient.Obj != null)
                    FenviDex.JGuildClient.Obj.Shutdown();
            }
        }

        base.ExcuteCommand(cmd);
    }

    /// <summary>
    /// Casts the index to the enum and returns if that tab is already shown. Otherwise it lights
    /// the highlight and shows the panel whose index matches, and hides all the others.
    /// </summary>
    public void ChangeTab_Left(int nType)
    {
        EGuildWarTabType_Left eType = (EGuildWarTabType_Left)nType;
        if (eCurTab_Left == eType)
            return;

        eCurTab_Left = eType;

        for (int i = 0; i < imgTabOn_Left.Length; ++i)
        {
            if (i == nType)
                imgTabOn_Left[i].enabled = true;
            else
                imgTabOn_Left[i].enabled = false;
        }

        for (int i = 0; i < objTabInfo_Left.Length; ++i)
        {
            if (i == nType)
                objTabInfo_Left[i].SetActive(true);
            else
                objTabInfo_Left[i].SetActive(false);
        }
    }

    public void ChangeTab(int nType)
    {
        EGuildWarTabType eType = (EGuildWarTabType)nType;
        if (eCurTab == eType)
            return;

        eCurTab = eType;

        for (int i = 0; i < imgTabOn.Length; ++i)
        {
            if (i == nType)
                imgTabOn[i].enabled = true;
            else
                imgTabOn[i].enabled = false;
        }

        for (int i = 0; i < objTabInfo.Length; ++i)
        {
            if (i == nType)
                objTabInfo[i].SetActive(true);
            else
                objTabInfo[i].SetActive(false);
        }

        // Each switch into the position tab shows a waiting overlay and asks for the job list
        // again. RefreshPositionList hides the overlay when the list arrives.
        if (eCurTab == EGuildWarTabType.ePosition)
        {
            objWaiting_position.SetActive(true);

            JNetClient.Obj.GWarJobList_REQ();
        }
    }

    /// <summary>
    /// Examples of the preparation timing with SKIRMISH_PROGRESS_TIME = 86400. With 50000 seconds
    /// left, 86400 - 50000 = 36400 &gt; 0, so the skirmish is running and its own timer is set to
    /// 49400. With 86700 left, 86700 - 86400 = 300 &lt; 600, so only the near-skirmish flag is set.
    /// With 90000 left, neither applies and the skirmish starts in 3600 seconds.
    /// </summary>
    public void SetInfo(List<JClass.JGWarRecord> listGWarRecord, JClass.JGWarResultInfo jMyGWarResult, JClass.JGWarResultInfo jOtherGWarResult, JDict.EGWarstate byGWarState, int nGWarStartTime, int nGWarRemainTime, byte byJob, bool bJoin)
    {
        if (PageLoading.obj != null)
            PageLoading.obj.CompleteLoading();

        eCurState = byGWarState;

        hasAuthority = Info.myGuild.isMaster || Info.myGuild.isSubmaster;
        bJoinWar = bJoin;

        if (byGWarState == JDict.EGWarstate.ePrepareWar)
        {
            RemainTime.Set(RemainTime.EType.eGuildWarRemainTime, nGWarRemainTime);
            TopBar.prev_guild_war_remain_time = nGWarRemainTime; // TopBar의 Update와 동기화

            int nSkirmishCurTime = SKIRMISH_PROGRESS_TIME - nGWarRemainTime;

            if (nSkirmishCurTime > 0)
            {
                bPlaySkirmish = true;
                bJustBeforeSkirmishStart = true;

                // Because 600 is subtracted, the skirmish timer reaches zero 600 seconds before
                // the war timer does.
                RemainTime.Set(RemainTime.EType.eGuildWarSkirmishRemainTime, nGWarRemainTime - 600); // 뺀 시간 뒤로 10분 뒷 시간으로 간주한다.
            }
            else if (nGWarRemainTime - SKIRMISH_PROGRESS_TIME < 600)
            {
                bJustBeforeSkirmishStart = true;
            }
        }
        else if (byGWarState == JDict.EGWarstate.eFinishWar)
        {
            RemainTime.Set(RemainTime.EType.eGuildWarFinishRemainTime, nGWarRemainTime);
        }

        jOwnerInfo = jMyGWarResult;
        jEnemyInfo = jOtherGWarResult;
        listRecord = listGWarRecord;

        // Both refreshes read listRecord, jOwnerInfo and jEnemyInfo, which are assigned just
        // above. RefreshMatchInfo ends in RefreshState, which needs hasAuthority, also set above.
        RefreshRecordList();
        RefreshMatchInfo();

        _refresh_job(byJob);
        // Runs after RefreshMatchInfo so that the skirmish buttons are enabled from the final
        // eCurState and bPlaySkirmish.
        _refresh_skirmish_state(bPlaySkirmish);

        Info.GuildWarManager.SetBasicInfo(jMyGWarResult, jOtherGWarResult);

        if (eCurState == JDict.EGWarstate.eWar)
        {
            ping.SelfPing(false);
            // During the war the page jumps to the guild war tab (index 1).
            ChangeTab(1);
        }
        else
        {
            Info.isStartGuildWar = false;
        }

        // 권한 처리
        Toggle[] buttons = rtRequestScrollRect.GetComponentsInChildren<Toggle>();
        for (int i = 0; i < buttons.Length; ++i)
        {
            if (hasAuthority == false)
            {
                buttons[i].isOn = false;
                Info.ChangeGray(buttons[i].transform);
            }
        }
    }

    /// <summary>
    /// Fills the donation gauges. Example: 200 donated of a 1000 maximum gives 0.2, remapped to 0.2
    /// * 0.95 + 0.05 = 0.24 of the saved width. Donations above the maximum are capped at 1.0. Zero
    /// stays empty, so any non-zero donation shows at least 5% of the bar.
    /// </summary>
    public void SetBuffInfo(JClass.JGuildWarBuffDonate jMyBuffDonate, JClass.JGuildWarBuffDonate jOtherBuffDonate)
    {
        // 길드 기부금
        guild_donate = new int[] 
        {   
            jMyBuffDonate.m_nBuffDonate1,
            jMyBuffDonate.m_nBuffDonate2,
            jMyBuffDonate.m_nBuffDonate3,
            jMyBuffDonate.m_nBuffDonate4,
        };

        // 상대 기부금
        enemy_donate = new int[]
        {   
            jOtherBuffDonate.m_nBuffDonate1,
            jOtherBuffDonate.m_nBuffDonate2,
            jOtherBuffDonate.m_nBuffDonate3,
            jOtherBuffDonate.m_nBuffDonate4,
        };

        for (int i = 0; i < buffSkill.Length; ++i)
        {
            // Declared inside the loop so that each click handler captures its own buff index, not
            // the last one.
            byte buff_idx = (byte)(i + 1);
            JDict.JDictGuildWarBuffInfo info = Info.Guild.GetGuildWarBuff(buff_idx);
            // A buff with no dictionary entry is skipped entirely: its gauges, text, listeners and
            // tooltip stay as they were.
            if (info != null)
            {
                float width = Mathf.Min((float)guild_donate[i] / (float)info.m_nMaxDonate, 1.0f);
                if ( width != 0.0f)
                {
                    width = width * 0.95f + 0.05f;
                }
                buffSkill[i].rtGauge.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, buffSkill[i].gaugeWidth * width);
                buffSkill[i].textVal.text = guild_donate[i].ToString() + " / " + info.m_nMaxDonate.ToString();

				//상대
				width = Mathf.Min((float)enemy_donate[i] / (float)info.m_nMaxDonate, 1.0f);

				if (width != 0.0f)
				{
					width = width * 0.95f + 0.05f;
				}

				buffSkill[i].rtGauge_Enemy.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, buffSkill[i].gaugeWidth_Enemy * width);
				buffSkill[i].textVal_Enemy.text = enemy_donate[i].ToString() + " / " + info.m_nMaxDonate.ToString();

                // Old listeners are removed before the new one is added, so calling SetBuffInfo
                // again does not stack duplicate popups on one click.
                buffSkill[i].btnConfirm.onClick.RemoveAllListeners();
                buffSkill[i].btnConfirm.onClick.AddListener(() =>
                {
                    popup_buff_confirm(buff_idx);
                });

                buffSkill[i].btnUpgrade.onClick.RemoveAllListeners();
                buffSkill[i].btnUpgrade.onClick.AddListener(() =>
                {
                    popup_buff_upgrade(buff_idx);
                });

                // Buff rows are usable only during preparation or war.
                UIEnabler.Set(buffSkill[i].root.gameObject, (eCurState == JDict.EGWarstate.ePrepareWar || eCurState == JDict.EGWarstate.eWar), false);

                TooltipCreator.Add(info, guild_donate[i], enemy_donate[i], buffSkill[i].root);
            }
        }
    }

    /// <summary>
    /// buffIdx is 1-based. It sets the own donation for that buff to the dictionary maximum and
    /// redraws through RefreshBuffInfo. This needs SetBuffInfo to have created guild_donate first.
    /// </summary>
    public void SetMax(byte buffIdx)
    {
        JDict.JDictGuildWarBuffInfo info = Info.Guild.GetGuildWarBuff(buffIdx);
        guild_donate[buffIdx - 1] = info.m_nMaxDonate;

        RefreshBuffInfo(guild_donate[0], guild_donate[1], guild_donate[2], guild_donate[3]);
    }

    /// <summary>
    /// Overwrites the own donations with the four arguments and redraws only the own gauges and
    /// tooltips. enemy_donate, listeners and enabled states are kept from SetBuffInfo.
    /// showEffectIdx is 1-based, and the default -1 never matches, so no level-up effect plays.
    /// </summary>
    public void RefreshBuffInfo(int nBuffDonate1, int nBuffDonate2, int nBuffDonate3, int nBuffDonate4, int showEffectIdx = -1)
    {
        for (int i = 0; i < guild_donate.Length; ++i)
        {
            int num = 0;
            switch (i)
            {
                case 0: num = nBuffDonate1; break;
                case 1: num = nBuffDonate2; break;
                case 2: num = nBuffDonate3; break;
                case 3: num = nBuffDonate4; break;
            }
            guild_donate[i] = num;
        }

        for (int i = 0; i < buffSkill.Length; ++i)
        {
            byte buff_idx = (byte)(i + 1);
            JDict.JDictGuildWarBuffInfo info = Info.Guild.GetGuildWarBuff(buff_idx);
            if (info == null)
                continue;

            float width = Mathf.Min((float)guild_donate[i] / (float)info.m_nMaxDonate, 1.0f);
            if (width != 0.0f)
            {
                width = width * 0.95f + 0.05f;
            }

            buffSkill[i].rtGauge.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, buffSkill[i].gaugeWidth * width);
            buffSkill[i].textVal.text = guild_donate[i].ToString() + " / " + info.m_nMaxDonate.ToString();

            TooltipCreator.Add(info, guild_donate[i], enemy_donate[i], buffSkill[i].root);

            if (showEffectIdx == buff_idx)
            {
                Any3D.AddGUIEffect(buffSkill[i].trIconBack, "LvUpSkill", "LvUp", 1.0f);
            }
        }
    }

    /// <summary>
    /// Maxima are user count times the per-user limit. Example: 20 users with a 3-star limit and 2
    /// plays give 60 stars and 40 attacks. Outside preparation and war, the enemy name is replaced
    /// and all maxima drop to zero, which leaves both gauges empty. It reads jOwnerInfo and
    /// jEnemyInfo, so SetInfo must run first.
    /// </summary>
    public void SetSkirmishInfo(JClass.JGuildWarSkirmishInfo jInfo, Dictionary<byte, JClass.JArenaTeamInfo> dictTeamInfo)
    {
        jSkirmishInfo = jInfo;
        dictSkirmishTeamInfo = dictTeamInfo;

        string strDesc = STR.Get("UI1646", STR.Get("UI1644"));
        textRemainTimeDesc_Skirmish.text = strDesc;
        textRemainTime_Skirmish.text = "<color=#999999>" + STR.Get("UI1693") + "</color>";
        outlineRemainTime_Skirmish.effectColor = Color.black;

        int nMyStarMax = (int)(jInfo.m_byMyGuildUserCnt * Info.Statics.m_sGuildWarSkirmishMaxStar);
        int nMyAttackMax = (int)(jInfo.m_byMyGuildUserCnt) * Info.Statics.m_byGuildWarSkirmishMaxPlay;

        int nEnemyStarMax = (int)(jInfo.m_byOtherGuildUserCnt * Info.Statics.m_sGuildWarSkirmishMaxStar);
        int nEnemyAttackMax = (int)(jInfo.m_byOtherGuildUserCnt) * Info.Statics.m_byGuildWarSkirmishMaxPlay;

        string strEnemyName = jEnemyInfo.m_strGuildName;

        if (eCurState != JDict.EGWarstate.ePrepareWar && eCurState != JDict.EGWarstate.eWar)
        {
            strEnemyName = STR.Get("UI0743");

            nMyStarMax = nEnemyStarMax = 0;
            nMyAttackMax = nEnemyAttackMax = 0;
        }

        UIEnabler.Set(objVSInfo, (eCurState == JDict.EGWarstate.ePrepareWar || eCurState == JDict.EGWarstate.eWar), false);

        skirmishTeam[0].textName.text = jOwnerInfo.m_strGuildName;
        // The own star total is shown against the enemy's star maximum, and the enemy total
        // against the own maximum. The gauges below use the same pairing.
        skirmishTeam[0].textStarCnt.text = jInfo.m_sMyGuildStar + " / " + nEnemyStarMax.ToString();
        skirmishTeam[0].textAttackCnt.text = jInfo.m_byMyGuildPlayCnt + " / " + nMyAttackMax.ToString();
        float width = 0.0f;
        // Example: an enemy maximum of 45 and 9 own stars gives 9 / 45 = 0.2, remapped to 0.24 of
        // the gauge and capped at 1.0. No stars leaves it at zero.
        if (nMyStarMax != 0 && jInfo.m_sMyGuildStar > 0)
        {
            width = Mathf.Min((float)jInfo.m_sMyGuildStar / nEnemyStarMax * 0.95f + 0.05f, 1.0f);
        }
        skirmishTeam[0].rtGauge.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width * skirmishTeam[0].gaugeWidth);

        skirmishTeam[1].textName.text = strEnemyName;
        skirmishTeam[1].textStarCnt.text = jInfo.m_sOtherGuildStar + " / " + nMyStarMax.ToString();
        skirmishTeam[1].textAttackCnt.text = jInfo.m_byOtherGuildPlayCnt + " / " + nEnemyAttackMax.ToString();
        width = 0.0f;
        if (nEnemyStarMax != 0 && jInfo.m_sOtherGuildStar > 0)
        {
            width = Mathf.Min((float)jInfo.m_sOtherGuildStar / nMyStarMax * 0.95f + 0.05f, 1.0f);
        }
        skirmishTeam[1].rtGauge.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width * skirmishTeam[1].gaugeWidth);

        RefreshSkirmishDefenceInfo(dictSkirmishTeamInfo);
    }

    /// <summary>
    /// When the skirmish is about to start or already running, the check shows a message and
    /// nothing opens. Otherwise the party editor opens for Skirmish_1.
    /// </summary>
    public void SetSkirmishDefenceTeam()
    {
        if (CheckJustBeforeSkirmishStart())
            return;

        PageArenaSetParty.OpenSetParty(PartyType.Skirmish_1, true, false);
    }

    /// <summary>
    /// Parties are looked up by key i + 1. A missing key leaves that party's slots showing whatever
    /// they held before. A unit UID of -1 marks an empty place and resets that slot with Init.
    /// SetTeam takes the 0-based index.
    /// </summary>
    public void RefreshSkirmishDefenceInfo(Dictionary<byte, JClass.JArenaTeamInfo> dictTeam)
    {
        dictSkirmishTeamInfo = dictTeam;

        for (byte i = 0; i < listSkirmishDefence.Count; ++i)
        {
            JClass.JArenaTeamInfo jTarget;
            if (dictTeam.TryGetValue((byte)(i + 1), out jTarget) == false)
                continue;

            if (jTarget.m_nUnitUID1 != -1)
            {
                listSkirmishDefence[(int)i].slot0.SetUnitUID(jTarget.m_nUnitUID1);
                listSkirmishDefence[(int)i].slot0.SetTeam(i);
            }
            else
            {
                listSkirmishDefence[(int)i].slot0.Init();
            }

            if (jTarget.m_nUnitUID2 != -1)
            {
                listSkirmishDefence[(int)i].slot1.SetUnitUID(jTarget.m_nUnitUID2);
                listSkirmishDefence[(int)i].slot1.SetTeam(i);
            }
            else
            {
                listSkirmishDefence[(int)i].slot1.Init();
            }

            if (jTarget.m_nUnitUID3 != -1)
            {
                listSkirmishDefence[(int)i].slot2.SetUnitUID(jTarget.m_nUnitUID3);
                listSkirmishDefence[(int)i].slot2.SetTeam(i);
            }
            else
            {
                listSkirmishDefence[(int)i].slot2.Init();
            }
        }
    }

    /// <summary>
    /// The confirm button only requests the donation list for the given 1-based buff index.
    /// </summary>
    void popup_buff_confirm(byte byBuffIdx)
    {
        JNetClient.Obj.GWarDonateList_REQ(byBuffIdx);
    }

    /// <summary>
    /// The upgrade popup is refused, with a message each time, in this order: the war is about to
    /// start, the guild has not joined, the state is not preparation, or the donation has already
    /// reached the buff's maximum.
    /// </summary>
    void popup_buff_upgrade(byte byBuffIdx)
    {
        if (obj)
        {
            if (obj.CheckJustBeforeStart())
                return;

            if (bJoinWar == false)
            {
                PageMgr.AddSystemMessage("UI1091", string.Empty);
                return;
            }

            if (eCurState != JDict.EGWarstate.ePrepareWar)
            {
                PageMgr.AddSystemMessage("UI1090", string.Empty);
                return;
            }

            JDict.JDictGuildWarBuffInfo info = Info.Guild.GetGuildWarBuff(byBuffIdx);

            if (info != null)
            {
                if (guild_donate[byBuffIdx - 1] >= info.m_nMaxDonate)
                {
                    PageMgr.AddSystemMessage("UI1768", string.Empty);
                    return;
                }
            }
        }

        // The popup is added before PageGuildWarBuffUpgrade.obj is used, and receives the current
        // own donation for the buff.
        Add("PopupGuildWarBuffUpgrade");
        PageGuildWarBuffUpgrade.obj.SetInfo(
            byBuffIdx,
            guild_donate[byBuffIdx - 1],
            1
            );

    }

    /// <summary>
    /// Rebuilds the record rows. An empty list shows the empty notice and creates no rows.
    /// Otherwise at least 4 rows are made, and rows past the data get SetInfo(null) as blank
    /// fillers.
    /// </summary>
    void RefreshRecordList()
    {
        ClearList(rtScrollRect_record);

        objEmptyListDesc.SetActive(listRecord.Count <= 0);

        if (listRecord.Count <= 0)
            return;

        int nCount = Mathf.Max(4, listRecord.Count);
        float pos_y = 0.0f;

        for (int i = 0; i < nCount; ++i)
        {
            GameObject newObj = GameObject.Instantiate(UIContainer.single.Get("GuildWarContributeElt"));
            newObj.name = "Elt" + i.ToString();
            RectTransform rt = (RectTransform)newObj.transform;
            rt.SetParent(rtScrollRect_record);
            JUtil.InitTransform(rt);

            rt.anchorMin = new Vector2(0.5f, 1.0f);
            rt.anchorMax = new Vector2(0.5f, 1.0f);
            // Row i is centred at -(i + 0.5) * height - 4. With a height of 100, row 0 sits at -54
            // and row 3 at -354, so the fourth row's bottom gives pos_y = -354 - 50 - 4 = -408,
            // and the content becomes 408 tall.
            rt.anchoredPosition = new Vector2(0, -((float)i + 0.5f) * rt.rect.height - 4.0f);
            pos_y = rt.anchoredPosition.y - rt.rect.height * 0.5f - 4.0f;

            GuildWarContributeElt warElt = newObj.GetComponent<GuildWarContributeElt>();
            if (i >= listRecord.Count)
            {
                warElt.SetInfo(null);
            }
            else
            {
                JClass.JGWarRecord jInfo = listRecord[i];

                warElt.SetInfo(jInfo);
            }
        }

        rtScrollRect_record.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -pos_y);

        // Scrolls back to the top after a rebuild.
        scrollRect_record.verticalNormalizedPosition = 1.0f;
    }

    /// <summary>
    /// Same row layout as the record list, but with at least 5 rows, and an empty list still yields
    /// 5 blank rows. Only rows with data go into listWarPosition, which FindCommander and
    /// ChangePosition search.
    /// </summary>
    public void RefreshPositionList(List<JClass.JGWarJobInfo> listInfo)
    {
        objWaiting_position.SetActive(false);

        listWarPosition.Clear();
        ClearList(rtScrollRect_position);

        int nCount = Mathf.Max(5, listInfo.Count);
        float pos_y = 0.0f;

        for (int i = 0; i < nCount; ++i)
        {
            GameObject newObj = GameObject.Instantiate(UIContainer.single.Get("GuildWarPositionElt"));
            newObj.name = "Elt" + i.ToString();
            RectTransform rt = (RectTransform)newObj.transform;
            rt.SetParent(rtScrollRect_position);
            JUtil.InitTransform(rt);

            rt.anchorMin = new Vector2(0.5f, 1.0f);
            rt.anchorMax = new Vector2(0.5f, 1.0f);
            rt.anchoredPosition = new Vector2(0, -((float)i + 0.5f) * rt.rect.height - 4.0f);
            pos_y = rt.anchoredPosition.y - rt.rect.height * 0.5f - 4.0f;

            GuildWarPositionElt warElt = newObj.GetComponent<GuildWarPositionElt>();
            if (i >= listInfo.Count)
            {
                warElt.SetInfo(null);
            }
            else
            {
                JClass.JGWarJobInfo jInfo = listInfo[i];

                warElt.SetInfo(jInfo);
                listWarPosition.Add(warElt);
            }
        }

        rtScrollRect_position.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -pos_y);

        scrollRect_position.verticalNormalizedPosition = 1.0f;
    }

    /// <summary>
    /// Unity's Destroy is deferred to the end of the frame, so childCount stays fixed during the
    /// loop and every child is reached. Rows built in the same frame share the parent with the old
    /// ones until then.
    /// </summary>
    void ClearList(RectTransform rt)
    {
        for (int i = 0; i < rt.childCount; ++i)
        {
            Destroy(rt.GetChild(i).gameObject);
        }

        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0.0f);
    }

    /// <summary>
    /// Builds the own record line and, during preparation or war, the enemy record line. It then
    /// refreshes the party slots and the timers for the current state, and finally applies
    /// RefreshState.
    /// </summary>
    void RefreshMatchInfo()
    {
        string strRecord = STR.Get("UI0736", jOwnerInfo.m_sWin.ToString()) + " ";
        strRecord += STR.Get("UI0737", jOwnerInfo.m_sDraw.ToString()) + " ";
        strRecord += STR.Get("UI0738", jOwnerInfo.m_sLose.ToString());

        textMyGuildHistory.text = STR.Get("UI1694", strRecord);

        JDict.JDictGuildLvInfo jGuildLvInfo = Info.Guild.GetInfoByGuildLv(jEnemyInfo.m_byGuildLv);
        if (jGuildLvInfo != null)
            imgEnemyGuildMark.sprite = TexContainer.single.GetSprite(jGuildLvInfo.m_strGuildMark);

        string strEnemyRecord = string.Empty;

        if (eCurState == JDict.EGWarstate.ePrepareWar || eCurState == JDict.EGWarstate.eWar)
        {
            strEnemyRecord = STR.Get("UI0736", jEnemyInfo.m_sWin.ToString()) + " ";
            strEnemyRecord += STR.Get("UI0737", jEnemyInfo.m_sDraw.ToString()) + " ";
            strEnemyRecord += STR.Get("UI0738", jEnemyInfo.m_sLose.ToString());
        }

        textEnemyInfo[0].text = jEnemyInfo.m_strGuildName;
        textEnemyInfo[1].text = strEnemyRecord;
        textEnemyInfo[2].text = Info.GetServerName(jEnemyInfo.m_sDBIdx);
        textEnemyInfo[3].text = STR.Get("UI0135", jEnemyInfo.m_byGuildLv.ToString());

        RefreshPartyInfo();

        if (eCurState == JDict.EGWarstate.ePrepareWar)
        {
            int nRemainTime = RemainTime.Get(RemainTime.EType.eGuildWarRemainTime);

            RefreshRemainTime(nRemainTime);

            if (bPlaySkirmish)
            {
                int nSkirmishRemainTime = RemainTime.Get(RemainTime.EType.eGuildWarSkirmishRemainTime);
                RefreshSkirmishRemainTime(nSkirmishRemainTime);
            }
            else
            {
                // Before the skirmish, its start countdown is the war countdown minus 86400. For
                // example, 90000 left gives 3600.
                int nSkirmishRemainTime = nRemainTime - SKIRMISH_PROGRESS_TIME;
                RefreshSkirmishRemainTime(nSkirmishRemainTime);
            }
        }
        else if (eCurState == JDict.EGWarstate.eFinishWar)
        {
            int remainTime = RemainTime.Get(RemainTime.EType.eGuildWarFinishRemainTime);
            RefreshRemainTime(remainTime);
        }
        else
        {
            // Reaching the war state at load counts as already past both start windows, so
            // war-only edits are blocked from then on.
            if (eCurState == JDict.EGWarstate.eWar && !bJustBeforeStart)
            {
                bJustBeforeStart = true;
                bJustBeforeSkirmishStart = true;
            }

            RefreshRemainTime( 0 );
        }
        RefreshState(eCurState);
    }

    /// <summary>
    /// Only the preparation state changes anything here. Below 600 seconds it raises both start
    /// flags once. The label and its red outline are rewritten only when the formatted text
    /// differs, so an unchanged value skips the text update. In every other state, eFinishWar
    /// included, the call has no effect.
    /// </summary>
    private void RefreshRemainTime(int remain)
    {
        string strRemain = Info.TimeToString(remain, 3);

        strRemain += " " + STR.Get("UI0176"); // 후

        if (eCurState == JDict.EGWarstate.ePrepareWar)
        {
            if (remain < 600 && bJustBeforeStart == false)
            {
                bJustBeforeStart = true; 
                bJustBeforeSkirmishStart = true; 
            }

            if (textRemainTime.GetText() != strRemain)
            {
                textRemainTime.SetText(strRemain);
                outlinetextRemainTime.effectColor = Color.red;
            }
        }
    }

    /// <summary>
    /// Picks the description for running versus upcoming skirmish. Zero or less shows the start
    /// label. Under 600 seconds it raises the near-start flag if the skirmish is not yet running,
    /// and under 60 it switches to a fixed one-unit text. The label is written only when it
    /// changes.
    /// </summary>
    private void RefreshSkirmishRemainTime(int remain)
    {
        if (eCurState != JDict.EGWarstate.ePrepareWar)
            return;

        string strDesc = STR.Get("UI1646", STR.Get("UI1644"));
        if (bPlaySkirmish)
        {
            strDesc = STR.Get("UI1646", STR.Get("UI1645"));
        }

        if (textRemainTimeDesc_Skirmish.text != strDesc)
        {
            textRemainTimeDesc_Skirmish.text = strDesc;
        }

        string strRemain = Info.TimeToString(remain, 3);
        strRemain += " " + STR.Get("UI0176"); // 후

        if (remain <= 0)
        {
            strRemain = STR.Get("UI1693"); // 시작
        }
        else if (remain < 600)
        {
            if (bPlaySkirmish == false && bJustBeforeSkirmishStart == false)
            {
                bJustBeforeSkirmishStart = true;
            }

            if (remain < 60)
            {
                strRemain = STR.Get("UI0175", "1");
            }
        }
        if (textRemainTime_Skirmish.text != strRemain)
        {
            textRemainTime_Skirmish.text = strRemain;

            if (remain <= 0)
            {
                outlineRemainTime_Skirmish.effectColor = Color.black;
            }
            else
            {
                outlineRemainTime_Skirmish.effectColor = bPlaySkirmish ? new Color(0.0f, 0.6f, 0.0f) : Color.red;
            }
        }
    }

    /// <summary>
    /// Spawns the countdown prefab and starts it at 3.
    /// </summary>
    private void ShowCountDown()
    {
        GameObject newObj = GameObject.Instantiate(UIContainer.single.Get("CountDown"));
        CountDown countDown = newObj.GetComponent<CountDown>();
        countDown.SetCount(3, string.Empty);
    }

    /// <summary>
    /// Only the matching state refreshes the matching timer label. Negative remaining times end the
    /// frame's work early, so the checks after them are skipped.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        switch (eCurState)
        {
            case JDict.EGWarstate.eMatching:
                {
                    string strRemain = STR.Get("UI1697", Info.TimeToString(RemainTime.Get(RemainTime.EType.eGuildWarMatchRemainTime), 2));
                    if (textRemainTime_Matching.text != strRemain)
                    {
                        textRemainTime_Matching.text = strRemain;
                    }
                }
                break;
        }

        if (eCurState == JDict.EGWarstate.ePrepareWar)
        {
            int nRemainTime = RemainTime.Get(RemainTime.EType.eGuildWarRemainTime);
            if (nRemainTime < 0)
                return;

            // RefreshState moves eCurState to eWar, so from the next frame this preparation branch
            // is no longer taken.
            if (nRemainTime == 0)
                RefreshState(JDict.EGWarstate.eWar);

            RefreshRemainTime(nRemainTime);

            if (bPlaySkirmish)
            {
                int nSkirmishRemainTime = RemainTime.Get(RemainTime.EType.eGuildWarSkirmishRemainTime);
                if (nSkirmishRemainTime < 0)
                    return;

                RefreshSkirmishRemainTime(nSkirmishRemainTime);

                // A running skirmish that reaches zero is closed: its start button is disabled and
                // its alarm is cleared.
                if (nSkirmishRemainTime == 0)
                    _refresh_skirmish_state(false);
            }
            else
            {
                int nSkirmishRemainTime = nRemainTime - SKIRMISH_PROGRESS_TIME;
                if (nSkirmishRemainTime < 0)
                    return;

                RefreshSkirmishRemainTime(nSkirmishRemainTime);

                // When the start countdown reaches zero, the skirmish opens and its own timer is
                // set to 86400 - 600 = 85800 seconds.
                if (nSkirmishRemainTime == 0)
                {
                    _refresh_skirmish_state(true);
                    RemainTime.Set(RemainTime.EType.eGuildWarSkirmishRemainTime, SKIRMISH_PROGRESS_TIME - 600);
                }
            }
        }
        else if (eCurState == JDict.EGWarstate.eFinishWar)
        {
            int remainTime = RemainTime.Get(RemainTime.EType.eGuildWarFinishRemainTime);
            if (remainTime < 0)
                return;

            // Only members with authority follow the finish countdown, so only they move the page
            // back to eNone when it reaches zero.
            if (!hasAuthority)
                return;

            // Match End
            if (remainTime == 0)
                RefreshState(JDict.EGWarstate.eNone);

            RefreshRemainTime(remainTime);
        }
    }

    /// <summary>
    /// Stores the state and then applies its display. eNone shows the request price for the guild's
    /// level. eWar, for a joined guild, selects the guild war party type and checks for fewer than
    /// 3 parties or a bad ping. The ping warning wins when both apply, because it is assigned
    /// later.
    /// </summary>
    public void RefreshState(JDict.EGWarstate state)
    {
        eCurState = state;

        switch (state)
        {
            case JDict.EGWarstate.eNone:
                {
                    JDict.JDictGuildLvInfo jGuildLvInfo = Info.Guild.GetInfoByGuildLv(Info.myGuild.guildLv);

                    textRequestPrice.text = STR.Get("UI1701", jGuildLvInfo.m_nGuildWarReqPoint.ToString());
                }
                break;
            case JDict.EGWarstate.eWar:
                if (bJoinWar)
                {
                    string notice_cmd = string.Empty;
                    Info.partyList.SetCurPartyType(PartyType.GuildWar);
                    if (Info.partyList.GetPartyCount() < 3)
                    {
                        notice_cmd = "UI1103";
                    }

                    bool bPingWarn = ping.ping >= BAD_PING;
                    if (bPingWarn)
                    {
                        notice_cmd = "UI1339";
                    }

                    if (notice_cmd.Length > 0)
                    {
                        PageMsgBox popup = PageMgr.AddMsgBox();
                        popup.SetTitle("UI0116");
                        popup.SetText(notice_cmd);
                        popup.SetBtnYes("UI0003", ">Guild");
                        // Returning here skips the countdown and all the button and panel updates
                        // below, so they keep their previous state.
                        return;
                    }
                    else
                    {
                        ShowCountDown();
                    }
                }
                textRemainTime.SetText(STR.Get("UI1123"));
                outlinetextRemainTime.effectColor = new Color(0.0f, 0.6f, 0.0f);
                break;
        }

        // States other than preparation and war grey out the main timer label.
        if (state != JDict.EGWarstate.ePrepareWar && state != JDict.EGWarstate.eWar)
        {
            textRemainTime.SetText("<color=#999999>" + STR.Get("UI1693") + "</color>");
            outlinetextRemainTime.effectColor = Color.black;
        }

        btnMatch.gameObject.SetActive(state == JDict.EGWarstate.eNone);
        btnMatchCancel.gameObject.SetActive(state != JDict.EGWarstate.eNone);

        Info.SetButtonEnable(btnMatch, (hasAuthority && state == JDict.EGWarstate.eNone), false);
        Info.SetButtonEnable(btnMatchCancel, (hasAuthority && state == JDict.EGWarstate.eMatching), false);

		// Once the war start is near, the set-party button is greyed. Nothing here restores it.
		if (bJustBeforeStart)
		{
			Info.ChangeGray(objBtnSetParty.transform);
		}

        objEnemyInfo.SetActive(state == JDict.EGWarstate.ePrepareWar || state == JDict.EGWarstate.eWar);

        objFindEnemy.SetActive(state == JDict.EGWarstate.eMatching);
        objRequest.SetActive(state == JDict.EGWarstate.eNone);
    }

    /// <summary>
    /// Stores the running flag. The start button works only while the skirmish runs, and the detail
    /// button during preparation or war. Ending the skirmish also clears its alarm and re-evaluates
    /// the alarm icons.
    /// </summary>
    void _refresh_skirmish_state(bool bPlay)
    {
        bPlaySkirmish = bPlay;

        Info.SetButtonEnable(btnSkirmishStart, bPlay, false);
        Info.SetButtonEnable(btnSkirmishDetail, (eCurState == JDict.EGWarstate.eWar || eCurState == JDict.EGWarstate.ePrepareWar), false);

        if (bPlay == false)
        {
            AlarmIcon.jAlarm.m_bAlramGuildWarSkirmish = false;
            AlarmIcon.CheckAlarms();
        }
    }

    /// <summary>
    /// Returns the first commander found in the filled position rows and writes their UID into
    /// nAccountUID. With no commander it returns an empty string and leaves nAccountUID unchanged.
    /// </summary>
    public string FindCommander(ref int nAccountUID)
    {
        string strNick = string.Empty;
        for (int i = 0; i < listWarPosition.Count; ++i)
        {
            if (listWarPosition[i].IsCommander())
            {
                strNick = listWarPosition[i].GetNick();
                nAccountUID = listWarPosition[i].GetUID();
                break;
            }
        }

        return strNick;
    }

    /// <summary>
    /// Closes the top page, then updates the changed member's row. When nFindCommanderUID is not
    /// -1, that member's row is set back to soldier. The own job label changes only for members
    /// with authority who changed their own position.
    /// </summary>
    public void ChangePosition(int nAccountUID, byte byPosition, int nFindCommanderUID)
    {
        PageMgr.RemoveTop();

        if (hasAuthority && Info.jAccountInfo.m_nAccountUID == nAccountUID)
        {
            _refresh_job(byPosition);
        }

        for (int i = 0; i < listWarPosition.Count; ++i)
        {
            if (listWarPosition[i].GetUID() == nAccountUID)
                listWarPosition[i].RefreshPosition((JDict.EGWarJob)byPosition);

            if (nFindCommanderUID != -1)
            {
                if (listWarPosition[i].GetUID() == nFindCommanderUID)
                {
                    listWarPosition[i].RefreshPosition(JDict.EGWarJob.eSoldier);
                }
            }
        }
    }

    /// <summary>
    /// An empty team list logs an error and leaves the slots untouched. Entries beyond the five
    /// slots are ignored. All slot buttons are then disabled and level locks applied.
    /// </summary>
    public void RefreshPartyInfo()
    {
        if (Info.listGuildWarTeam.Count == 0)
        {
            Debug.LogError("'Info.lenusTeamInfo' is Count = 0!");
            return;
        }

        for (int i = 0; i < Info.listGuildWarTeam.Count; ++i)
        {
            if (i >= slotParty.Length)
                break;

            slotParty[i].SetUnitUID(Info.listGuildWarTeam[i]);
        }

        for (int i = 0; i < slotParty.Length; ++i)
            slotParty[i].SetBtnEnable(false);
        Info.CheckLvSlotLock(Info.accountLv, slotParty);
    }

    /// <summary>
    /// A job of 0 is treated as 1 before the cast. Values matching none of the three cases leave
    /// the icon and text as they were.
    /// </summary>
    void _refresh_job(byte byJob)
    {
		if (byJob == 0)
		{
			byJob = 1;
		}

        switch ((JDict.EGWarJob)byJob)
        {
            case JDict.EGWarJob.eCommander:
                imgJob.sprite = TexContainer.single.GetSprite("IconMiniCommander");
                textJob.text = STR.Get("UI0745");
                break;
            case JDict.EGWarJob.eSoldier:
                imgJob.sprite = TexContainer.single.GetSprite("IconMiniNormal");
                textJob.text = STR.Get("UI0747");
                break;
            case JDict.EGWarJob.eScout:
                imgJob.sprite = TexContainer.single.GetSprite("IconMiniScout");
                textJob.text = STR.Get("UI0746");
                break;
        }
    }

    /// <summary>
    /// Members of a guild that has not joined are refused with a message. Otherwise a waiting popup
    /// falls back to "&gt;Guild" on timeout, the global skirmish state is marked as entering, and
    /// the enemy list for the opponent's DB index and guild UID is requested.
    /// </summary>
    public void SkirmishStart()
    {
        if (bJoinWar == false)
        {
            PageMgr.AddSystemMessage("UI1091", string.Empty);
            return;
        }

        PageWaiting popup = (PageWaiting)PageMgr.Add("PopupWaiting");
        popup.timeout_cmd = ">Guild";

        Info.skirmishState = Info.SkirmishState.eEnter;

        JGuildClient.Obj.GWarSkirmishEnemyList_REQ(jEnemyInfo.m_sDBIdx, jEnemyInfo.m_nGuildUID);
    }

    /// <summary>
    /// A bad ping stops the join with a message box and sends no request. Unlike RefreshState,
    /// there is no party-count check here.
    /// </summary>
    public void GuildWarStart()
    {
        if (ping.ping >= BAD_PING)
        {
            PageMsgBox popup = PageMgr.AddMsgBox() as PageMsgBox;
            popup.SetTitle("UI0116");
            popup.SetText("UI1339");
            popup.SetBtnYes("UI0003", ">Guild");
            return;
        }

        PageWaiting popup1 = (PageWaiting)PageMgr.Add("PopupWaiting");
        popup1.timeout_cmd = ">Guild";

        JGuildClient.Obj.GWarBattleJoin_REQ();
    }

    public void CallHelpPopup(bool matching)
    {
        if (matching)
        {
            PageMgr.AddHelp(JDict.EHelpType.eGuildWar_Matching);
        }
        else
        {
            PageMgr.AddHelp(JDict.EHelpType.eGuildWar);
        }
    }

    /// <summary>
    /// Shows the "about to start" message as a side effect whenever it returns true.
    /// </summary>
    public bool CheckJustBeforeStart()
    {
        if (bJustBeforeStart)
        {
            PageMgr.AddSystemMessage("UI0764", string.Empty);
        }

        return bJustBeforeStart;
    }

    /// <summary>
    /// The message depends on whether the skirmish is running. When the war start is also near, the
    /// war-start message is shown instead.
    /// </summary>
    public bool CheckJustBeforeSkirmishStart()
    {
        if (bJustBeforeSkirmishStart)
        {
            string strMessage = bPlaySkirmish?"UI1658":"UI1657";
            if (bJustBeforeStart) strMessage = "UI0764";

            PageMgr.AddSystemMessage(strMessage, string.Empty);
        }

        return bJustBeforeSkirmishStart;
    }

    /// <summary>
    /// Returns -1 until SetInfo has stored the own guild result.
    /// </summary>
    public int GetOwnerGuildUID()
    {
        if (jOwnerInfo == null)
            return -1;

        return jOwnerInfo.m_nGuildUID;
    }

    public void OpenPageSetParty()
    {
        Info.OpenPageSetParty(PartyType.GuildWar);
    }

    public void OpenDetailSkirmish()
    {
        PageWaiting popup = (PageWaiting)PageMgr.Add("PopupWaiting");
        popup.timeout_cmd = ">Guild";

        JGuildClient.Obj.GWarSkirmishRecord_REQ(jEnemyInfo.m_sDBIdx, jEnemyInfo.m_nGuildUID);
    }

    /// <summary>
    /// Returns a new empty dictionary until SetSkirmishInfo has run. After that it returns the
    /// stored dictionary itself, so changes made by the caller show up here too.
    /// </summary>
    public Dictionary<byte, JClass.JArenaTeamInfo> GetSkirmishDefenceInfo()
    {
        if (jSkirmishInfo == null)
            return new Dictionary<byte, JClass.JArenaTeamInfo>();

        return dictSkirmishTeamInfo;
    }

    public JDict.EGWarstate GetCurState()
    {
        return eCurState;
    }

    public bool IsJoinState()
    {
        return bJoinWar;
    }

    private class TimeInfo
    {
        public Toggle toggle;
        public byte hour;
        public byte minute;
    }
    /// <summary>
    /// One entry per time row, holding its toggle and the start hour and minute read back by
    /// StartMatch.
    /// </summary>
    List<TimeInfo> listToggle = new List<TimeInfo>();
    public RectTransform rtRequestScrollRect;
    public ToggleGroup tgRequest;

    /// <summary>
    /// Builds half-hour start slots, each labelled as a one-hour window. Example: a range of 18 to
    /// 22 gives (22 - 18) * 2 + 1 = 9 rows, from 18:00~19:00 and 18:30~19:30 up to 22:00~23:00. The
    /// minute alternates 0/30 and the hour advances after every second row. Rows use the same
    /// vertical layout as the record list.
    /// </summary>
    private void SetRequestList()
    {
        byte byMin = Info.Statics.m_byGuildwarTimeRangeMin;
        byte byMax = Info.Statics.m_byGuildwarTimeRangeMax;
        int nCount = (byMax - byMin) * 2 + 1;

        int nNowCnt = 0;
        int nHourCnt = 0;
        float pos_y = 0.0f;

        for (int i = 0; i < nCount; ++i)
        {
            GameObject newObj = GameObject.Instantiate(UIContainer.single.Get("RequestGuildWarElt"));
            RectTransform rt = (RectTransform)newObj.transform;
            rt.SetParent(rtRequestScrollRect);
            JUtil.InitTransform(rt);

            TimeInfo tInfo = new TimeInfo();

            Transform temp = rt.FindChild("ChkBtn");
            if (temp)
            {
                Toggle toggle = temp.GetComponent<Toggle>();
                // All toggles share tgRequest so that they act as one selection group.
                toggle.group = tgRequest;
                tInfo.toggle = toggle;
            }

            // The description is looked up under the toggle's node. StartMatch later reads the
            // label back from the toggle's child Text.
            temp = temp.FindChild("Desc");
            if (temp)
            {
                Text text = temp.GetComponent<Text>();
                byte hour1 = (byte)(byMin + nHourCnt);
                byte minute = (byte)((nNowCnt % 2 == 0) ? 0 : 30);

                text.text = hour1.ToString() + STR.Get("UI0172")
                        + " " + minute.ToString("00") + STR.Get("UI0173") // 분
                        + " ~ " + (hour1 + 1).ToString() + STR.Get("UI0172")
                        + " " + minute.ToString("00") + STR.Get("UI0173"); // 분

                tInfo.hour = hour1;
                tInfo.minute = minute;
            }

            listToggle.Add(tInfo);

            rt.anchorMin = new Vector2(0.5f, 1.0f);
            rt.anchorMax = new Vector2(0.5f, 1.0f);
            rt.anchoredPosition = new Vector2(0, -((float)i + 0.5f) * rt.rect.height - 4.0f);
            pos_y = rt.anchoredPosition.y - rt.rect.height * 0.5f - 4;

            ++nNowCnt;

            if (nNowCnt == 2)
            {
                nNowCnt = 0;
                ++nHourCnt;
            }
        }

        rtRequestScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -pos_y);
    }

    /// <summary>
    /// Checks the required guild level, then the guild points for its level, then takes the first
    /// toggle that is on. If none is on, it shows a message. The confirm box's yes command carries
    /// the chosen time, for example "guild_war_match_start,19,30".
    /// </summary>
    public void StartMatch()
    {
        if (Info.Statics.m_byGuildWarReqLevel > Info.myGuild.guildLv)
        {
            PageMgr.AddSystemMessage("UI0838", Info.Statics.m_byGuildWarReqLevel.ToString());
            return;
        }

        JDict.JDictGuildLvInfo jGuildLvInfo = Info.Guild.GetInfoByGuildLv(Info.myGuild.guildLv);
        if (jGuildLvInfo.m_nGuildWarReqPoint > Info.myGuild.guildPt)
        {
            PageMgr.AddSystemMessage("UI0298", jGuildLvInfo.m_nGuildWarReqPoint.ToString());
            return;
        }

        bool bCheck = false;
        byte hour = 0;
        byte minute = 0;
        string strTime = string.Empty;

        for (int i = 0; i < listToggle.Count; ++i)
        {
            if (listToggle[i].toggle.isOn)
            {
                hour = listToggle[i].hour;
                minute = listToggle[i].minute;
                strTime = listToggle[i].toggle.GetComponentInChildren<Text>().text;
                bCheck = true;
                break;
            }
        }

        if (bCheck == false) 
        {
            PageMgr.AddSystemMessage("UI0839", string.Empty);
            return;
        }

        PageMsgBox popup = PageMgr.AddMsgBox();
        popup.SetTitle("UI0116");
        popup.SetText(STR.Get("UI1699", jGuildLvInfo.m_nGuildWarReqPoint.ToString(), strTime, Info.myGuild.guildPt.ToString()));
        popup.SetBtnYes(STR.Get("UI0004"), "guild_war_match_start," + hour.ToString() + "," + minute.ToString());
        popup.SetBtnNo(STR.Get("UI0005"));        
    }

    /// <summary>
    /// Asks for confirmation and sends "guild_war_match_cancel" as the yes command.
    /// </summary>
    public void CancelMatch()
    {
        PageMsgBox popup = PageMgr.AddMsgBox();
        popup.SetTitle("UI0116");
        popup.SetText("UI0801");
        popup.SetBtnYes(STR.Get("UI0004"), "guild_war_match_cancel");
        popup.SetBtnNo(STR.Get("UI0005"));
    }
}
