/*
 * Drives the zone and chapter selection page in three modes chosen by Info.zoneType: adventure
 * dungeons, abyss and guild raid. Awake caches UI children, Start hides the other mode groups and
 * dispatches to StartAdven, StartAbyss or _start_raid. ChangeChapter is the central step: it
 * checks and stores chapter state, shows or hides the sketch map, then SetDunIdToZone places
 * pooled ZoneElt icons over the camera's zone transforms and threads a BezierPath of link points
 * between them. RefreshLinkImageColor then lights those link points from the per-type playable
 * flags. Static fields keep the selected guild raid and its open records across page instances,
 * and the static obj points at the live page for callers outside it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JClass;
using JDict;
using UtilSys;

public class PageSelectZone : PageMgr
{
    /// <summary>
    /// Open guild raid records (one per raid id and level). It is static, so it outlives the page:
    /// OpenGuildRaidInfo appends to it, RefreshRaidRemainInfo edits entries in place, and
    /// initRaidInfo empties it.
    /// </summary>
    public static List<JGuildRaidInfo> listOpenRaidInfo = new List<JGuildRaidInfo>();
    /// <summary>
    /// Selected guild raid level; -1 means none. It stays set after the page closes, and
    /// _start_raid and ChangeChapter read it back to reopen the same level.
    /// </summary>
    private static short select_raid_lv = -1;
    /// <summary>
    /// Whether a raid reward is waiting. RefreshRewardAlarmIcon sets it, and it is kept even when
    /// no page instance exists so that _start_raid can show the alarm later.
    /// </summary>
    private static bool existRaidReward = false;

//=============================================================================================
// 어비스 던젼
//=============================================================================================
    public GameObject objGroupAbyss;
    private Text textAbyssMoneyVal;
    private Text textAbyssResetVal;
    /// <summary>
    /// Abyss dungeon info keyed by 1-based progress number; SetAbyssDun and OpenPopupAbyssDunInfo
    /// look entries up by that key.
    /// </summary>
    private Dictionary<byte, JAbyssInfo> m_dictAbyssInfo = new Dictionary<byte, JAbyssInfo>();

    public Text textRaidRemainCnt;
    public Text textGuildWarRewardPt;
    public Button btnRaidRecord;

    /// <summary>
    /// Opens the abyss map: the selection is cleared and chapter 1 is stored so that Update's
    /// fade-in (which needs m_curChapterID &gt; 0) raises the icons that SetAbyssDun creates at
    /// alpha 0.
    /// </summary>
    private void StartAbyss()
    {
        m_dictAbyssInfo = Info.dictOtherAbyssInfo;
        Info.curSelectedDunID = -1;
        m_curChapterID = 1;

        cam.ChangeZone(1);

        AbyssActiveObj();

        SetAbyssDun();

        RefreshAbyssPt();
        RefreshAbyssResetCnt();

        PageMgr.CheckAutoStartTalkBox(
            EAutoStartType.eEnterAbyss, string.Empty, false);
    }

    /// <summary>
    /// Rebuilds the abyss icons after the data changes. It passes enableIcon true so the icons keep
    /// their alpha instead of fading in again.
    /// </summary>
    public void RefreshAbyssAll()
    {
        m_dictAbyssInfo = Info.dictOtherAbyssInfo;

        SetAbyssDun(true);
        RefreshAbyssPt();
        RefreshAbyssResetCnt();
    }

    public void RefreshAbyssPt()
    {
        textAbyssMoneyVal.text = Info.jAccountInfo.m_nAbyssPoint.ToString();
    }

    /// <summary>
    /// Builds the reset label as "&lt;label&gt; : " followed by the remaining reset count,
    /// formatted through a string table entry and wrapped in white, size-36 rich-text tags.
    /// </summary>
    public void RefreshAbyssResetCnt()
    {
        textAbyssResetVal.text = STR.Get("UI0195") + " : " +
                                 "<color=#ffffff><size='36'>" +
                                  STR.Get("UI0132",
                                 Info.abyssResetCnt.ToString())
                                 + "</size></color>";
                                
    }

    public GameObject objGroupRaid;
    public GameObject objRaidInfo;  
    public CanvasGroup cgBlackPanel;
    public GameObject objBtnRaidOpen;
    public GameObject objAlarmRaidReward;
    public Transform trLockImage;
    public TextFit textDesc;
    public Text textTypeDesc;

    public JGuildRaidLv[] m_raidLv;

    /// <summary>
    /// Three helper-party slots. Awake fills them only in raid mode, so they stay null in the other
    /// modes.
    /// </summary>
    private DynamicSlot[] slotGuildRaidHelper = new DynamicSlot[3];

    /// <summary>
    /// Dictionary entry for the raid currently shown. ChangeChapter sets it, and it is cleared on
    /// returning to the world view or in initRaidInfo. playGuildRaidID reads -1 when it is null.
    /// </summary>
    private static JDictGuildRaidInfo m_jDictRaid = null; 

    /// <summary>
    /// Places one ZoneElt per child of each zone's "normal" point, named Abyss01, Abyss02 and so
    /// on. It gives each one progress i+1 and its info, or null when the dictionary lacks that key.
    /// It then samples a Bezier path through the collected positions and lays link-point icons
    /// along it.
    /// </summary>
    private void SetAbyssDun(bool enableIcon = false)
    {
        textChapterTitle.text = STR.Get("UI0010");

        List<Vector3> listZonePoint = new List<Vector3>();

        List<Transform> listZoneTr = cam.GetListZone();

        foreach (Transform zone_tr in listZoneTr)
        {
            if (zone_tr == null)
            {
                continue;
            }

            // 일반 던젼
            Transform normal_point = zone_tr.FindChild("normal");

            if (normal_point == null)
            {
                continue;
            }

            for (int i = 0; i < normal_point.childCount; ++i)
            {
                Transform t_dun = normal_point.GetChild(i);
                if (t_dun == null)
                {
                    continue;
                }

                // Icon names are the pool keys of GetIconObject, so a repeat build reuses the same
                // objects rather than creating new ones.
                string objName = "Abyss" + (i + 1).ToString("00");
                GameObject objZoneElt = GetIconObject(objName, "ZoneElt", 
                    trZoneIcon, t_dun, false);
                
                JAbyssInfo dunInfo = null;
                m_dictAbyssInfo.TryGetValue((byte)(i + 1), out dunInfo);

                ZoneElt zoneElt = objZoneElt.GetComponent<ZoneElt>();               
                zoneElt.SetAbyssDun((byte)(i + 1), dunInfo);

                // On a first build the icons start transparent and Update fades them in.
                if(enableIcon == false)
                {
                    zoneElt.ChangeAlpha(0.0f);
                }

                listZoneElt.Add(zoneElt);

                listZonePoint.Add(t_dun.position);
            }

            BezierPath bPath = new BezierPath();

            //The higher the radiusPow the more smooth the curving will be.
            bPath.SamplePoints(listZonePoint, 2.75f);

            // Each link point looks back at the previous one, so the chain of markers points along
            // the path; the first has no target.
            List<Vector3> listLinkPoint = bPath.GetDrawingPoints0();
            Transform trPrevPoint = null;
            for (int i = 0; i < listLinkPoint.Count; ++i)
            {
                string objName = "LinkPoint" + (i + 1).ToString("00");
                GameObject objLink = GetIconObject(objName,
                    "ZoneLinkPoint", trZoneLink, listLinkPoint[i], true);
                objLink.SetActive(true);

                TraceWorldPos traceWorld = objLink.GetComponent<TraceWorldPos>();
                traceWorld.SetLookAtTarget(trPrevPoint);

                trPrevPoint = objLink.transform;
            }
        }

        rawSketchMap.texture = ContainerSys.TexContainer.single.GetTex("Sketchmap_avis");

        // The 0.4 s delay lets the chapter animation start before the sketch map fades in over 0.6
        // s.
        changingCoroutine = StartCoroutine(_show_sketch_map(0.6f, 0.4f));
        StartAni("show_chapter");

        ChangeObjActive(true);
    }

    /// <summary>
    /// Resets the fade timer and both canvas groups to 0 and hides the dungeon-type tabs, chapter
    /// arrows and chapter list, none of which the abyss view uses.
    /// </summary>
    private void AbyssActiveObj()
    {
        //  시간 초기화.
        m_timeToAlpha = 0.0f;
        zoneIconGroup.alpha = 0.0f;
        zoneLinkGroup.alpha = 0.0f;

        objGroupAbyss.SetActive(true);
        tabNormal.gameObject.SetActive(false);
        tabElite.gameObject.SetActive(false);
        tabHell.gameObject.SetActive(false);
        rtChapterL.gameObject.SetActive(false);
        rtChapterR.gameObject.SetActive(false);
        cvChapter.gameObject.SetActive(false);
    }

    public void OpenPopupAbyssDunInfo(byte byProgress)
    {
        // TryGetValue already leaves dunInfo null on a miss. The popup is opened either way, with
        // null info for a progress number that has no entry.
        if (m_dictAbyssInfo.TryGetValue(byProgress, out var dunInfo) == false)
        {
            dunInfo = null;
        }

        var page_popup_abyss = (PageAbyssEnemyInfo)PageMgr.Add("PopupAbyssEnemyInfo");
        page_popup_abyss.SetInfo(byProgress, dunInfo);
    }

    public void AbyssHelp()
    {
        PageMgr.AddHelp(EHelpType.eAbyss);
    }

    public void AbyssShop()
    {
        PageShop pageShop = (PageShop)PageMgr.Add("PopupShop");
        pageShop.SetType(EShopType.eShopAbyss);
    }

    /// <summary>
    /// Refuses exploration below the required account level or when the abyss dictionary holds more
    /// than one entry. Otherwise it opens party setup for the abyss explorer party.
    /// </summary>
    public void AbyssExplore()
    {
        // 레벨 체크
        if (Info.accountLv < Info.Statics.m_byReqLevel_AbyssExplore)
        {
            PageMgr.AddSystemMessage(STR.Get("UI0138",
                Info.Statics.m_byReqLevel_AbyssExplore.ToString()), string.Empty, string.Empty, string.Empty);
            return;
        }

        if (m_dictAbyssInfo.Count > 1)
        {
            PageMgr.AddSystemMessage(STR.Get("UI1551"),
                string.Empty, string.Empty, string.Empty);
            return;
        }

        Info.OpenPageSetParty(PartyType.AbyssExplorer);
    }

    /// <summary>
    /// With no resets left it shows a system message. Otherwise it builds a command string for the
    /// base ExcuteCommand: comma-separated key:value pairs, where the yes button carries the
    /// "finish_abyss_reset" command after a slash.
    /// </summary>
    public void AbyssReset()
    {
        if (Info.abyssResetCnt <= 0)
        {
            PageMgr.AddSystemMessage("UI0377", string.Empty, string.Empty, string.Empty);
            return;
        }

        string strMsg = STR.Get("UI0376");

        ExcuteCommand("+MsgBox,Title:" + "UI0116"
            + ",Text:" + strMsg + ",BtnYes:" + "UI0003"
            + "/" + "finish_abyss_reset" + ",BtnNo:" + "UI0118");
    }

    /// <summary>
    /// Confirm step of AbyssReset: it only sends the reset request, and the page refreshes later
    /// through RefreshAbyssAll and the refresh methods.
    /// </summary>
    public void FinishAbyssReset()
    {
        FenviDex.JNetClient.Obj.AbyssReset_REQ();
    }

    /// <summary>
    /// Clears all static raid state, so afterwards playGuildRaidID and playGuildRaidLv are -1 and
    /// no raid records are open.
    /// </summary>
    public static void initRaidInfo()
    {
        select_raid_lv = -1;

        m_jDictRaid = null;
        listOpenRaidInfo.Clear();
    }

    public static short playGuildRaidLv
    {
        get
        {
            return select_raid_lv;
        }
    }

    public static short playGuildRaidID
    {
        get
        {
            if (m_jDictRaid == null)
            {
                return -1;
            }

            return m_jDictRaid.m_sRaidID;
        }
    }

    /// <summary>
    /// Ability-state ratio for the selected level, falling back to 1.0 when no level info exists
    /// (for example, when select_raid_lv is -1).
    /// </summary>
    public static float guildRaidAbstateRatio
    {
        get
        {
            var raid_lv_info = Info.Raid.GetGuildRaidLvInfo(select_raid_lv);
            if (raid_lv_info == null)
            {
                return 1.0f;
            }

            return raid_lv_info.m_fAbStateRatio;
        }
    }

    /// <summary>
    /// Finds the UID of the open record that matches both the selected raid id and level, or -1 if
    /// that level is not open. GetProgressRaidDunIdx, GetRaidDunRemainCnt and the network requests
    /// key on this value.
    /// </summary>
    public static long playGuildRaidUID
    {
        get
        {
            //1) _guild_raid_list 에서 id, level 이 같은 UID 를 찾는다.
            //2) play_guild_raid_ID, play_guild_raid_lv 값을 입력한다.

            long play_raid_uid = -1;

            for (int i = 0; i < listOpenRaidInfo.Count; ++i)
            {
                if (listOpenRaidInfo[i].m_sGuildRaidID != playGuildRaidID)
                {
                    continue;
                }

                if (listOpenRaidInfo[i].m_sGuildRaidLv != playGuildRaidLv)
                {
                    continue;
                }

                play_raid_uid = listOpenRaidInfo[i].m_nGuildRaidUID;
                break;
            }

            return play_raid_uid;
        }
    }

    /// <summary>
    /// Remaining boss HP of the selected open raid as a 0..1 fraction. It is 1 when the level is
    /// not open, and clamped so stray server values stay in range.
    /// </summary>
    public static float curGuildRaidRemainHP
    {
        get
        {
            //1) _guild_raid_list 에서 id, level 이 같은 UID 를 찾는다.
            //2) play_guild_raid_ID, play_guild_raid_lv 값을 입력한다.
            float remain_hp = 1;

            for (int i = 0; i < listOpenRaidInfo.Count; ++i)
            {
                if (listOpenRaidInfo[i].m_sGuildRaidID != playGuildRaidID)
                {
                    continue;
                }

                if (listOpenRaidInfo[i].m_sGuildRaidLv != playGuildRaidLv)
                {
                    continue;
                }

                remain_hp = listOpenRaidInfo[i].m_fRemainHP;
                break;
            }
            return Mathf.Clamp(remain_hp, 0, 1);
        }
    }

    // Without an argument: the ability-state effects, the ones a unit can resist.
    public static List<JShort> GetGuildRaidEffIDs()
    {
        return GetGuildRaidEffIDs(false);
    }

    /// <summary>
    /// Splits field-effect IDs into those whose effect has no abnormal state (returned when enemy
    /// is true) and those with one (returned otherwise). During a boss stage it collects the boss
    /// field effect of the raid, plus, for the parallel pattern, the boss field effect of each
    /// dungeon whose count is non-zero. Outside a boss stage it collects the field effect of the
    /// dungeon matching Info.curSelectedDunID. Effect IDs that resolve to no effect info are
    /// dropped.
    /// </summary>
    public static List<JShort> GetGuildRaidEffIDs(bool enemy)
    {
        //1) 공격/장판에 따라 일반/어빌 List 값을 넘긴다.
        var acts = new List<JShort>();
        var ab_acts = new List<JShort>();

        if (Info.isStartGuildRaidBoss)
        {
            if (m_jDictRaid.m_eRaidPattern == ERaidPattern.eInParallel)
            {
                for (int i = 0; i < m_jDictRaid.m_listDunInfo.Count; ++i)
                {
                    // A dungeon whose count has run out contributes no effect. For example, counts
                    // 2,0,1 put in the boss effects of dungeons 0 and 2 only.
                    if (GetRaidDunRemainCnt(i) == 0)
                    {
                        continue;
                    }

                    var dict_raid_dun_info = m_jDictRaid.m_listDunInfo[i];

                    JDictMagicEffectInfo effInfo = Info.MagicEff.GetEffect(dict_raid_dun_info.m_sBossFieldEffID);

                    if (effInfo == null)
                    {
                        continue;
                    }

                    if (effInfo.m_eAbState == AbnormalState.None)
                    {
                        acts.Add(dict_raid_dun_info.m_sBossFieldEffID);
                    }
                    else
                    {
                        ab_acts.Add(dict_raid_dun_info.m_sBossFieldEffID);
                    }
                }
            }

            //  보스 장판 버프효과 가져오기.
            JDictMagicEffectInfo bossEffInfo = Info.MagicEff.GetEffect(m_jDictRaid.m_sBossFieldEffID);

            if (bossEffInfo != null)
            {
                if (bossEffInfo.m_eAbState == AbnormalState.None)
                {
                    acts.Add(m_jDictRaid.m_sBossFieldEffID);
                }
                else
                {
                    ab_acts.Add(m_jDictRaid.m_sBossFieldEffID);
                }
            }
        }
        else
        {
            if (m_jDictRaid == null)
            {
                return new List<JShort>();
            }

            for (int i = 0; i < m_jDictRaid.m_listDunInfo.Count; ++i)
            {
                var dict_raid_dun_info = m_jDictRaid.m_listDunInfo[i];

                if (Info.curSelectedDunID != dict_raid_dun_info.m_sDunID)
                {
                    continue;
                }

                JDictMagicEffectInfo effInfo = Info.MagicEff.GetEffect(dict_raid_dun_info.m_sFieldEffID);

                if (effInfo == null)
                {
                    continue;
                }

                if (effInfo.m_eAbState == AbnormalState.None)
                {
                    acts.Add(dict_raid_dun_info.m_sFieldEffID);
                }
                else
                {
                    ab_acts.Add(dict_raid_dun_info.m_sFieldEffID);
                }
            }
        }

        return enemy ? acts : ab_acts;
    }

    /// <summary>
    /// Returns the index (0 to 3) of the first dungeon slot with a non-zero clear count in the
    /// selected open raid. For counts 0,0,2,1 the result is 2. When every slot is 0, or the raid is
    /// not open, it returns the dungeon count, which lies past the last index.
    /// </summary>
    public static int GetProgressRaidDunIdx()
    {
        int progress_idx = m_jDictRaid.m_listDunInfo.Count;

        for (int i = 0; i < listOpenRaidInfo.Count; ++i)
        {
            if (listOpenRaidInfo[i].m_nGuildRaidUID != playGuildRaidUID)
            {
                continue;
            }

            for (int idx = 0; idx < 4; ++idx)
            {
                int clear_cnt = 0;
                switch (idx)
                {
                    case 0: clear_cnt = listOpenRaidInfo[i].m_sClearCnt1; break;
                    case 1: clear_cnt = listOpenRaidInfo[i].m_sClearCnt2; break;
                    case 2: clear_cnt = listOpenRaidInfo[i].m_sClearCnt3; break;
                    case 3: clear_cnt = listOpenRaidInfo[i].m_sClearCnt4; break;
                }

                if (clear_cnt == 0)
                {
                    continue;
                }

                progress_idx = idx;
                break;
            }

            break;
        }

        return progress_idx;
    }

    /// <summary>
    /// Reads the clear-count field for slot dun_idx of the selected open raid. It returns 0 when
    /// the raid is not open or dun_idx is outside 0..3, because the inner loop then never matches.
    /// </summary>
    private static short GetRaidDunRemainCnt(int dun_idx)
    {
        short remain_cnt = 0;

        for (int i = 0; i < listOpenRaidInfo.Count; ++i)
        {
            if (listOpenRaidInfo[i].m_nGuildRaidUID != playGuildRaidUID)
            {
                continue;
            }

            for (int idx = 0; idx < 4; ++idx)
            {
                if (idx != dun_idx)
                {
                    continue;
                }

                switch (idx)
                {
                    case 0: remain_cnt = listOpenRaidInfo[i].m_sClearCnt1; break;
                    case 1: remain_cnt = listOpenRaidInfo[i].m_sClearCnt2; break;
                    case 2: remain_cnt = listOpenRaidInfo[i].m_sClearCnt3; break;
                    case 3: remain_cnt = listOpenRaidInfo[i].m_sClearCnt4; break;
                }
                break;
            }

            break;
        }

        return remain_cnt;
    }

    /// <summary>
    /// Static entry point for reward notifications. The flag is always stored. The on-page alarm
    /// icon changes only when change_ui is set, while the global alarm is recomputed whenever a
    /// page instance exists.
    /// </summary>
    public static void RefreshRewardAlarmIcon(bool bReward, bool change_ui = false)
    {
        existRaidReward = bReward;

        if (obj != null)
        {
            if (change_ui == true)
            {
                obj.objAlarmRaidReward.SetActive(bReward);
            }

            obj.CheckProgressGuildRaid();
        }
    }

    /// <summary>
    /// The guild raid alarm is on if any open raid still has plays left or a reward is waiting.
    /// </summary>
    private void CheckProgressGuildRaid()
    {
        bool progress = false;

        for (int i = 0; i < listOpenRaidInfo.Count; ++i)
        {
            if (listOpenRaidInfo[i].m_sPlayCnt == 0)
            {
                continue;
            }

            progress = true;
            break;
        }

        AlarmIcon.jAlarm.m_bAlramGuildRaid = progress || existRaidReward;
        AlarmIcon.CheckAlarms();
    }

    /// <summary>
    /// Sets up the raid mode: it builds the raid list and fills the level widgets in the order of
    /// the level dictionary, which assumes m_raidLv has at least that many entries. It hides the
    /// zone frame and story button and widens both shadows by 50. A raid left selected in the
    /// static state is re-entered with firstChange, so its level is kept; otherwise it shows the
    /// world view.
    /// </summary>
    private void _start_raid()
    {
        Info.curSelectedDunID = -1;

        CheckProgressGuildRaid();

        _set_raid_list();

        int idx = 0;
        foreach (var raid_lv_info in Info.Raid.m_dictGuildRaidLv)
        {
            m_raidLv[idx].SetInfo(raid_lv_info.Value);
            ++idx;
        }

        objFrameZone.SetActive(false);
        objBtnStory.SetActive(false);
        objAlarmRaidReward.SetActive(existRaidReward);

        rtChpterShadow.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rtChpterShadow.rect.width + 50);
        rtTopShadow.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rtTopShadow.rect.width + 50);

        RefreshGuildRaidHelperParty(Info.guildRaidHelperPartyInfo);
        if (playGuildRaidID != -1)
        {
            _enter_raid(playGuildRaidID, true);
        }
        else
        {
            cam.ChangeZone(0);
            StartAni("hide_chapter");
        }
    }

    /// <summary>
    /// Creates one list entry per raid, stopping at the number of camera zones. Entries are stacked
    /// downward at y = -(h+15)*idx - h/2 - 75; with h = 80 the first sits at -115 and the second at
    /// -210. The content height is then set from the accumulated heights plus 100.
    /// </summary>
    private void _set_raid_list()
    {
        float y_alloc = 0.0f;
        List<Transform> listZoneTr = cam.GetListZone();

        int idx = 0;
        foreach (var data in Info.Raid.m_dictGuildRaidList)
        {
            if (idx >= listZoneTr.Count)
            {
                break;
            }

            var tr_elt = (RectTransform)Instantiate(prefabRaidElt).transform;
            tr_elt.name = "Elt" + (idx + 1).ToString("000");
            tr_elt.SetParent(trChapterContents);
            JUtil.InitTransform(tr_elt);

            tr_elt.anchoredPosition = new Vector2(-175,
                -(tr_elt.rect.height + 15) * idx - (tr_elt.rect.height * 0.5f) - 75);

            y_alloc += tr_elt.rect.height + 5;

            DictUnitInfo dict_unit_info = Info.Unit.GetMonster(data.Value.m_sBossID);
            if (dict_unit_info != null)
            {
                Text textName = tr_elt.CHILD<Text>("Name");
                textName.text = STR.Get(dict_unit_info.m_strNick);

                Image imgIcon = tr_elt.CHILD<Image>("ImgInfo/Icon");
                imgIcon.sprite = ContainerSys.TexContainer.single.GetSprite(dict_unit_info.m_strIcon + "_R");
            }

            // The alarm icon is given the raid id as its parameter, and the CheckAlarms call after
            // the loop updates all of them at once.
            AlarmIcon alarmIcon = tr_elt.CHILD<AlarmIcon>("AlarmIconText");
            alarmIcon.param = data.Key;

            // Copying the key into a local gives each button's lambda its own raid id.
            short sRaidId = data.Key;
            Button btn = tr_elt.GetComponent<Button>();
            btn.onClick.AddListener(() =>
            {
                _enter_raid(sRaidId, false);
            });

            ++idx;
        }

        AlarmIcon.CheckAlarms();

        trChapterContents.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, y_alloc + 100);
    }

    void _raid_active_obj()
    {
        objGroupRaid.SetActive(true);
        tabNormal.gameObject.SetActive(false);
        tabElite.gameObject.SetActive(false);
        tabHell.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the raid group, hides the dungeon-type tabs, and then runs the shared chapter change
    /// with the raid id as chapter.
    /// </summary>
    private void _enter_raid(short raidId, bool first_change = false)
    {
        _raid_active_obj();

        ChangeChapter(raidId, first_change);
    }

    /// <summary>
    /// Picks the level to show when entering a raid: the highest open level that still has plays
    /// left. If levels are open but none has plays, it uses the highest open level; if none are
    /// open, the configured start level. For example, with open levels 1 (0 plays), 3 (2 plays) and
    /// 4 (0 plays), it returns 3.
    /// </summary>
    private short _get_raid_first_open_lv(short raidId)
    {
        short last_success_lv = -1; //  맨 처음 도전하지 않은 길드 레이드 레벨.
        short max_cleared_lv = -1; //  가장 높은 단계 클리어 레벨.

        for (int i = 0; i < listOpenRaidInfo.Count; ++i)
        {
            if (listOpenRaidInfo[i].m_sGuildRaidID != raidId)
            {
                continue;
            }

            if (max_cleared_lv < listOpenRaidInfo[i].m_sGuildRaidLv)
            {
                max_cleared_lv = listOpenRaidInfo[i].m_sGuildRaidLv;
            }
        }

        for (int i = 0; i < listOpenRaidInfo.Count; ++i)
        {
            if (listOpenRaidInfo[i].m_sGuildRaidID != raidId)
            {
                continue;
            }

            if (last_success_lv < listOpenRaidInfo[i].m_sGuildRaidLv &&
                listOpenRaidInfo[i].m_sPlayCnt > 0)
            {
                last_success_lv = listOpenRaidInfo[i].m_sGuildRaidLv;
            }
        }

        if (max_cleared_lv == -1)
        {
            last_success_lv = Info.Raid.m_sStartGuildRaidLv;
        }
        else if (last_success_lv == -1)
        {
            last_success_lv = max_cleared_lv;
        }

        return last_success_lv;
    }

    private void _refresh_raid_lv_info(short raidId)
    {
        for (int i = 0; i < m_raidLv.Length; ++i)
        {
            m_raidLv[i].Refresh(raidId);
        }
    }

    /// <summary>
    /// Shows level lv of the current raid. It rebuilds the playable flags of the current dungeon
    /// type from each ZoneElt's RefreshRaidInfo and stores the level statically. It sets the
    /// countdown timers when the level is open and updates the play count, level buttons, title,
    /// reward text and tooltip, and the description and pattern text. m_jDictRaid must already be
    /// set, because its id and boss are read without a null check.
    /// </summary>
    public void RefreshRaidInfo(short lv, bool delay_ani = true, bool pass_ani = false)
    {
        if (dicPlayable.ContainsKey(m_eCurDunType) == false)
        {
            dicPlayable.Add(m_eCurDunType, new Dictionary<int, bool>());
        }
        else
        {
            dicPlayable[m_eCurDunType].Clear();
        }

        select_raid_lv = lv;

        var raid_open_info = GetRaidOpenInfo(m_jDictRaid.m_sRaidID, lv);
        // The shown raid's time left, as the server sent it, counts down for the stage popup.
        if (raid_open_info != null)
        {
            RemainTime.Set(RemainTime.EType.eGuildRaidProgressTime, raid_open_info.m_nInitRemainTime);
            RemainTime.Set(RemainTime.EType.eGuildRaidDunProgressTime1, raid_open_info.m_nInitRemainTime1);
            RemainTime.Set(RemainTime.EType.eGuildRaidDunProgressTime2, raid_open_info.m_nInitRemainTime2);
            RemainTime.Set(RemainTime.EType.eGuildRaidDunProgressTime3, raid_open_info.m_nInitRemainTime3);
            RemainTime.Set(RemainTime.EType.eGuildRaidDunProgressTime4, raid_open_info.m_nInitRemainTime4);
        }

        // When the level is not open yet, the label shows the full daily allowance as the count.
        _refresh_raid_remain_cnt(raid_open_info != null ? raid_open_info.m_sPlayCnt : Info.Statics.m_byGuildRaidDailyPlay);

        if (pass_ani == false)
        {
            // pass_ani skips the black-panel coroutine; OpenGuildRaidInfo uses it so
            // _unlock_showing controls the panel instead.
            StartCoroutine(_change_black_panel(raid_open_info == null, delay_ani));
        }
        

        for (int i = 0; i < listZoneElt.Count; ++i)
        {
            bool bPlayable = listZoneElt[i].RefreshRaidInfo();
            dicPlayable[m_eCurDunType].Add(i, bPlayable);
        }

        for (int i = 0; i < m_raidLv.Length; ++i)
        {
            m_raidLv[i].EnableBtn(lv);
        }

        var raid_lv_info = Info.Raid.GetGuildRaidLvInfo(lv);
        DictUnitInfo dict_info = Info.Unit.Get(m_jDictRaid.m_sBossID);

        if (dict_info != null)
        {
            textChapterTitle.text = dict_info.m_strNick + " (" + raid_lv_info.m_strName + ")";
        }

        int nRaidReward = Info.Raid.GetGuildRaidReward(m_jDictRaid.m_sRaidID, lv);
        textGuildWarRewardPt.text = nRaidReward.ToString();

        TooltipCreator.Add(STR.Get("UI1845"), STR.Get("UI1846", nRaidReward.ToString()),
               textGuildWarRewardPt.transform.parent);

        int openCost = Info.Raid.GetGuildRaidOpenCost(playGuildRaidID, playGuildRaidLv);

        string strDesc = STR.Get("UI0838", "<color=#ffaa00>" + raid_lv_info.m_byLimitGuildLv.ToString() + "</color>");
        // The guild-level line is tinted red when the player's guild is below the level's
        // guild-level limit.
        if (Info.myGuild.guildLv < raid_lv_info.m_byLimitGuildLv)
        {
            strDesc = "<color=#ff4400>" + strDesc + "</color>";
        }

        strDesc += "\n" + STR.Get("UI1842", "<color=#ffaa00>" + playGuildRaidLv.ToString() + "</color>");
        strDesc += "\n" + STR.Get("UI0298", "<color=#ffaa00>" + openCost.ToString() + "</color>");

        textDesc.SetText(strDesc);

        switch (m_jDictRaid.m_eRaidPattern)
        {
            case ERaidPattern.eContinuous:
                textTypeDesc.text = STR.Get("UI1843", m_jDictRaid.m_sDunProgressTime.ToString());
                break;
            case ERaidPattern.eInParallel:
                textTypeDesc.text = STR.Get("UI1844", m_jDictRaid.m_sDunProgressTime.ToString());
                break;

            default:
                textTypeDesc.text = string.Empty;
                break;
        }

        // With delayed animation the links are recoloured later in the chapter change; without it
        // they are recoloured here at once.
        if (delay_ani == false)
        {
            RefreshLinkImageColor(m_eCurDunType);
        }
    }

    /// <summary>
    /// Covers a level that is not open with the black panel. With delay_ani, the panel and its
    /// buttons are hidden for 0.5 s first. After that, the record button and play counter are
    /// enabled only for an open level. The open button is enabled for the master or submaster once
    /// the guild meets the level's limit. The loop copies the sketch map's alpha into the panel
    /// each frame, so the panel fades in with the map until it reaches 1 or is deactivated.
    /// </summary>
    private IEnumerator _change_black_panel(bool active, bool delay_ani)
    {
        if (delay_ani == true)
        {
            cgBlackPanel.gameObject.SetActive(false);
            UIEnabler.Set(btnRaidRecord.gameObject, false, false);
            UIEnabler.Set(textRaidRemainCnt.transform.parent.gameObject, false, false);
            yield return new WaitForSeconds(0.5f);
        }

        UIEnabler.Set(btnRaidRecord.gameObject, !active, false);
        UIEnabler.Set(textRaidRemainCnt.transform.parent.gameObject, !active, false);

        var lvInfo = Info.Raid.GetGuildRaidLvInfo(select_raid_lv);
        UIEnabler.Set(objBtnRaidOpen, (Info.myGuild.isMaster == true || Info.myGuild.isSubmaster == true) &&
            (Info.myGuild.guildLv >= lvInfo.m_byLimitGuildLv), false);

        cgBlackPanel.gameObject.SetActive(active);
        do
        {
            cgBlackPanel.alpha = rawSketchMap.color.a;
            yield return null;
        }
        while (cgBlackPanel.gameObject.activeSelf == true && cgBlackPanel.alpha < 1);
    }

    /// <summary>
    /// Handles a newly opened raid level: the record is appended, the level is shown without the
    /// black-panel animation, the level widgets are refreshed, the unlock effect is played and the
    /// alarm is recomputed.
    /// </summary>
    public void OpenGuildRaidInfo(JClass.JGuildRaidInfo jRaidInfo)
    {
        listOpenRaidInfo.Add(jRaidInfo);

        RefreshRaidInfo(jRaidInfo.m_sGuildRaidLv, false, true);
        _refresh_raid_lv_info(jRaidInfo.m_sGuildRaidID);

        StartCoroutine(_unlock_showing());

        CheckProgressGuildRaid();
    }

    /// <summary>
    /// True while the unlock effect plays; OpenPopupRaidDunInfo ignores clicks while it is set.
    /// </summary>
    bool wait_unlock_show = false;
    /// <summary>
    /// Unlock effect timeline: shake and burst at once, a second sound at 0.8 s, a 0.25 s fade of
    /// the lock image, a third sound, a system message at about 1.225 s, and at about 2.475 s the
    /// black panel is hidden and the record button enabled. The fade is added only when the lock
    /// image has no UIColorAnim yet.
    /// </summary>
    private IEnumerator _unlock_showing()
    {
        Any3D.AddGUIQuake(trLockImage.gameObject, 12f, 1.47f);
        //  lock image 튕겨나가기.
        Any3D.AddGUIEffect(trLockImage, "unlock", string.Empty, 1.0f);
        ContainerSys.SoundContainer.single.Play("Magic06");

        wait_unlock_show = true;

        UIEnabler.Set(objBtnRaidOpen, false, false);

        yield return new WaitForSeconds(0.8f);

        //  튕겨나가면서 화면 출렁.
        ContainerSys.SoundContainer.single.Play("CungBig");

        //  FadeOut 0.25초.
        UIColorAnim un_lock_ani = trLockImage.gameObject.GetComponent<UIColorAnim>();
        if (un_lock_ani == null)
        {
            trLockImage.gameObject.AddComponent<UIColorAnim>().FadeOut(0.25f);
        }

        yield return new WaitForSeconds(0.25f);

        ContainerSys.SoundContainer.single.Play("Reward");

        yield return new WaitForSeconds(0.175f);

        PageMgr.AddSystemMessage(STR.Get("UI1836"), string.Empty, string.Empty, string.Empty);

        yield return new WaitForSeconds(1.25f);

        cgBlackPanel.gameObject.SetActive(false);
        UIEnabler.Set(btnRaidRecord.gameObject, true, false);

        wait_unlock_show = false;
    }

    /// <summary>
    /// Applies new play and buy counts to the record with this UID and refreshes the counter and
    /// level widgets from it. An unknown UID changes nothing.
    /// </summary>
    public void RefreshRaidRemainInfo(long nRaidUID, short sPlayCnt, short sBuyCnt)
    {
        for (int i = 0; i < listOpenRaidInfo.Count; ++i)
        {
            if (listOpenRaidInfo[i].m_nGuildRaidUID != nRaidUID)
            {
                continue;
            }

            listOpenRaidInfo[i].m_sPlayCnt = sPlayCnt;
            listOpenRaidInfo[i].m_sBuyCnt = sBuyCnt;

            _refresh_raid_remain_cnt(sPlayCnt);
            _refresh_raid_lv_info(listOpenRaidInfo[i].m_sGuildRaidID);
            break;
        }
    }

    /// <summary>
    /// Shows the count as "remaining / daily maximum", e.g. "2 / 3".
    /// </summary>
    private void _refresh_raid_remain_cnt(int remainCnt)
    {
        textRaidRemainCnt.text = remainCnt.ToString() + " / " + Info.Statics.m_byGuildRaidDailyPlay.ToString();
    }

    /// <summary>
    /// Fills the three helper slots from the team's unit UIDs. A UID of -1 leaves that slot as it
    /// was instead of clearing it.
    /// </summary>
    public void RefreshGuildRaidHelperParty(JClass.JArenaTeamInfo jTeamInfo)
    {
        for (int i = 0; i < slotGuildRaidHelper.Length; ++i)
        {
            long lUnitUID = -1;

            switch (i)
            {
                case 0: lUnitUID = jTeamInfo.m_nUnitUID1; break;
                case 1: lUnitUID = jTeamInfo.m_nUnitUID2; break;
                case 2: lUnitUID = jTeamInfo.m_nUnitUID3; break;
            }

            if (lUnitUID != -1)
            {
                slotGuildRaidHelper[i].SetUnitUID(lUnitUID);
            }
        }
    }

    /// <summary>
    /// Reports whether any level of raid id is open and adds the play counts of all its open levels
    /// onto playCnt. Because playCnt is passed by ref and only added to, the caller must start it
    /// at 0 to get a plain total.
    /// </summary>
    public bool CheckRaidOpen(short id, ref short playCnt)
    {
        bool open = false;
        for (int i = 0; i < listOpenRaidInfo.Count; ++i)
        {
            if (id != listOpenRaidInfo[i].m_sGuildRaidID)
            {
                continue;
            }

            open = true;
            playCnt += listOpenRaidInfo[i].m_sPlayCnt;
        }

        return open;
    }

    /// <summary>
    /// Closes an open raid dungeon popup first so the confirm box is not stacked above it. The yes
    /// button carries the "init_guild_raid" command.
    /// </summary>
    public void InitRaid(string strMsg)
    {
        //  길드 레이드를 초기화 합니다.
        //  (시작한 각 기수의 보상을 먼저 수령하지 않았다면 보상 받지 않음.)
        //  길드 레이드 초기화 경고 메시지.

        if (PageGuildRaidDunInfo.obj != null)
        {
            PageMgr.RemoveTop(PageGuildRaidDunInfo.obj);
        }

        var pageMsgBox = PageMgr.AddMsgBox();
        pageMsgBox.SetTitle("UI0116");
        pageMsgBox.SetText(strMsg);
        pageMsgBox.SetBtnYes("UI0003", "init_guild_raid");
    }

    /// <summary>
    /// Returns the first open record that matches both id and level, or null when that level is not
    /// open.
    /// </summary>
    public JGuildRaidInfo GetRaidOpenInfo(short id, short lv)
    {
        JGuildRaidInfo ret = null;

        for (int i = 0; i < listOpenRaidInfo.Count; ++i)
        {
            if (id != listOpenRaidInfo[i].m_sGuildRaidID)
            {
                continue;
            }

            if (lv != listOpenRaidInfo[i].m_sGuildRaidLv)
            {
                continue;
            }

            ret = listOpenRaidInfo[i];
            break;
        }

        return ret;
    }

    /// <summary>
    /// Only a guild master or submaster of an existing guild gets past the first check. If guild
    /// points are below the open cost, a message is shown; otherwise a confirm box names the cost,
    /// boss, level and current points, and its yes button carries "finish_guild_raid_open".
    /// </summary>
    public void GuildRaidOpen()
    {
        //  길드 레이드를 개방합니다.
        //  길드 레이드 개방 Pt 팝업창.

        if (Info.myGuild.guildUID == -1 ||
            (Info.myGuild.isMaster == false && Info.myGuild.isSubmaster == false))
        {
            //  혹시 모르니 리턴.
            return;
        }

        int openCost = Info.Raid.GetGuildRaidOpenCost(playGuildRaidID, playGuildRaidLv);

        if (Info.myGuild.guildPt < openCost)
        {
            //  길드 포인트 부족 메시지.
            PageMgr.AddSystemMessage("UI0298", openCost.ToString(), string.Empty, string.Empty);
            return;
        }

        var dict_raid_info = Info.Unit.Get(m_jDictRaid.m_sBossID);
        var raid_lv_info = Info.Raid.GetGuildRaidLvInfo(select_raid_lv);

        string message = STR.Get("UI1788", 
            openCost.ToString(), dict_raid_info.m_strNick, raid_lv_info.m_strName,
            Info.myGuild.guildPt.ToString());

        var pageMsgBox = PageMgr.AddMsgBox();
        pageMsgBox.SetTitle("UI1787");
        pageMsgBox.SetText(message);
        pageMsgBox.SetBtnYes("UI0004", "finish_guild_raid_open");
        pageMsgBox.SetBtnNo("UI0005", "nothing");
    }

    public void FinishGuildRaidOpen()
    {
        FenviDex.JNetClient.Obj.GuildRaidOpen_REQ(playGuildRaidID, playGuildRaidLv);
    }

    /// <summary>
    /// Offers to buy plays only for an open level that has no plays left. The price comes from the
    /// number of plays bought so far, and the yes button carries
    /// "finish_guild_raid_charge_play_cnt".
    /// </summary>
    public void ChargeRaidPlayCnt()
    {
        var jraid_info = GetRaidOpenInfo(playGuildRaidID, playGuildRaidLv);
        if (jraid_info == null)
        {
            //  시스템 메시지 - 현재 구매할 수 없는 보스입니다.
            PageMgr.AddSystemMessage("UI1809", string.Empty, string.Empty, string.Empty);
            return;
        }

        if (jraid_info != null &&
            jraid_info.m_sPlayCnt > 0)
        {
            //  시스템 메시지 - 이미 숙적에게 도전할 수 있습니다.
            PageMgr.AddSystemMessage("UI1806", string.Empty, string.Empty, string.Empty);
            return;
        }

        short sBuyCnt = jraid_info.m_sBuyCnt;
        int buyCost =
            Info.Statics.GetGuildRaidPlayCntBuyCubic(sBuyCnt);

        string strMsg = STR.Get("UI1801", buyCost.ToString(), sBuyCnt.ToString());

        var pageMsgBox = PageMgr.AddMsgBox();
        pageMsgBox.SetTitle("UI0669");
        pageMsgBox.SetText(strMsg);
        pageMsgBox.SetBtnYes("UI0003", "finish_guild_raid_charge_play_cnt");
        pageMsgBox.SetBtnNo("UI0118", "nothing");
    }

    /// <summary>
    /// Repeats the open check at confirm time and then checks the cubic balance against the same
    /// price before sending the buy request for the selected raid UID.
    /// </summary>
    public void FinishGuildRaidChargePlayCnt()
    {
        var jraid_info = GetRaidOpenInfo(playGuildRaidID, playGuildRaidLv);
        if (jraid_info == null)
        {
            //  시스템 메시지 - 현재 구매할 수 없는 보스입니다.
            PageMgr.AddSystemMessage("UI1809", string.Empty, string.Empty, string.Empty);
            return;
        }

        int buyCost =
            Info.Statics.GetGuildRaidPlayCntBuyCubic(jraid_info.m_sBuyCnt);
        if (Info.jAccountInfo.m_nCubic < buyCost)
        {
            //  큐빅부족
            PageMgr.AddNotEnoughCubic();
            return;
        }

        FenviDex.JNetClient.Obj.GuildRaidBuyPlayCnt_REQ(playGuildRaidUID);
    }

    public void GetRaidReward()
    {
        FenviDex.JNetClient.Obj.GuildRaidRewardList_REQ();
    }

    public void GetRaidRecord()
    {
        FenviDex.JNetClient.Obj.GuildRaidUserDamageList_REQ(playGuildRaidUID);
    }

    public void SetRaidHelperParty()
    {
        Info.OpenPageSetParty(PartyType.GuildRaidHelper);
    }

    /// <summary>
    /// Ignored while the unlock effect runs, so the popup cannot open over the animation.
    /// </summary>
    public void OpenPopupRaidDunInfo(short sDunID)
    {
        if (wait_unlock_show == true)
        {
            return;
        }

        var page_popup_guild_raid_dun = (PageGuildRaidDunInfo)PageMgr.Add("PopupGuildRaidDunInfo");
        page_popup_guild_raid_dun.SetInfo(sDunID);
    }

    public void OpenRaidHelp()
    {
        PageMgr.AddHelp(EHelpType.eGuildRaid);
    }

    public JDictGuildRaidInfo GetCurDictRaid()
    {
        return m_jDictRaid;
    }

//=============================================================================================

    //  어비스를 제외한 이름이 같은 UI 중 외부에서 접근하거나
    //  OO사용자 UI처럼 동적으로 사용되는 것들은 PageSelectZone에
    //  모두 구현되도록 한다.


    public static PageSelectZone obj;
    /// <summary>
    /// Each enable makes this instance the static obj that static callers such as
    /// RefreshRewardAlarmIcon reach.
    /// </summary>
    private void OnEnable()
    {
        obj = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Clears obj only when it still points here, so a newer page that has already taken over
        // keeps its reference.
        if (obj == this)
        {
            obj = null;
        }
    }

    public JDict.EDunType dunType { get { return m_eCurDunType; } }
    public int GetCurChapterID()
    {
        return m_curChapterID;
    }

    public GameObject prefabChapterElt;
    public GameObject prefabRaidElt;
    public GameObject objFrameZone;
    public CanvasGroup cvChapter;
    public RectTransform rtChpterShadow;
    public RectTransform rtTopShadow;
    public Toggle tabNormal;
    public Toggle tabElite;
    public Toggle tabHell;
    public Text txtTabNormal;
    public Text txtTabElite;
    public Text txtTabHell;
    public RectTransform rtChapterL;
    public RectTransform rtChapterR;
    public RawImage rawSketchMap;
    public ScrollRect chapterList;
    public GameObject objBtnStory;

    private JDict.EDunType m_eCurDunType = JDict.EDunType.eDunNomal;
    public RectTransform rtTitle;
    public RectTransform trChapterContents;
    /// <summary>
    /// bMoveChapter is set by MoveChapter and cleared when SetDunIdToZone finds the target zone.
    /// </summary>
    private bool bBack = false, bMoveChapter = false;

    /// <summary>
    /// Looks up the CameraZone on the main camera and caches the UI parts through Smart, whose IN
    /// and OUT calls must stay paired because the paths are relative to the current level. Helper
    /// slots are wired only in raid mode and the gauge width is read only in dungeon mode. The
    /// arrow rest positions and normal tab text colour are kept for UpdateFocus and _refresh_tab.
    /// The zone frame starts at alpha 0.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        QualitySettings.shadowDistance = 80.0f;

        cam = Camera.main.GetComponent<CameraZone>();

        if (cam == null)
        {
            Debug.LogError("Not Find CameraZone");
        }

        Smart.BeginSearch(this);

        trZoneIcon = (RectTransform)Smart.IN("FrameZone/ZoneIcon").transform;
        zoneIconGroup = trZoneIcon.GetComponent<CanvasGroup>();
        Smart.OUT();

        trZoneLink = (RectTransform)Smart.IN("FrameZone/ZoneLink").transform;
        zoneLinkGroup = trZoneLink.GetComponent<CanvasGroup>();
        Smart.OUT();

        Smart.IN("FrameZone");
        textChapterTitle = Smart.CHILD<Text>("FrameBox/Title/Text");

        textAbyssMoneyVal = Smart.CHILD<Text>("FrameBox/GroupAbyss/MoneyVal");
        textAbyssResetVal = Smart.CHILD<Text>("FrameBox/GroupAbyss/ResetVal");


        trChapterReward = Smart.CHILD<RectTransform>("FrameBox/ChapterProgress");
        imgProgGauge = Smart.CHILD<Image>("FrameBox/ChapterProgress/FrameGauge/Gauge");

        Smart.OUT();

        if (Info.zoneType == Info.EZoneType.eRaid)
        {
            objRaidInfo.SetActive(true);

            Smart.IN("FrameChapter/RaidInfo/Party/PartyList");
            for (int i = 0; i < slotGuildRaidHelper.Length; ++i)
            {
                DynamicSlot slotParty = Smart.CHILD<DynamicSlot>("Party" + i.ToString());
                slotParty.SetBtnEnable(false);
                slotGuildRaidHelper[i] = slotParty;
            }
            Smart.OUT();
        }

        if (Info.zoneType == Info.EZoneType.eDun)
        {
            m_maxProgGauge = imgProgGauge.rectTransform.rect.width;
        }

        // The chapter star bar exists only for adventure dungeons.
        trChapterReward.gameObject.SetActive(Info.zoneType == Info.EZoneType.eDun);

        m_posArrowL = rtChapterL.anchoredPosition.x;
        m_posArrowR = rtChapterR.anchoredPosition.x;

        tabTextColor = txtTabNormal.color;

        CanvasGroup cgZoneFrame = objFrameZone.GetComponent<CanvasGroup>();
        if (cgZoneFrame)
        {
            cgZoneFrame.alpha = 0;
        }
    }

    protected override void Start()
    {
        base.Start();

        objGroupAbyss.SetActive(Info.zoneType == Info.EZoneType.eAbyss);
        objGroupRaid.SetActive(Info.zoneType == Info.EZoneType.eRaid);

        if (Info.zoneType == Info.EZoneType.eDun)
        {
            StartAdven();
            ContainerSys.MusicContainer.single.Play("aemotive");
        }
        else if (Info.zoneType == Info.EZoneType.eAbyss)
        {
            StartAbyss();
            ContainerSys.MusicContainer.single.Play("seven.seas");
        }
        else if (Info.zoneType == Info.EZoneType.eRaid)
        {
            _start_raid();
            ContainerSys.MusicContainer.single.Play("defcon");
        }
    }

    /// <summary>
    /// Builds one chapter entry per camera zone at y = -(h+5)*i - h/2 - 75; with h = 100 that gives
    /// -125 and -230. The entry marked "Now" is the chapter holding the current dungeon, or the
    /// last level-permitted chapter before it. The code then picks the chapter to open from the
    /// selected, restart or next-start dungeon, or shows the world view when nothing is selected.
    /// </summary>
    private void StartAdven()
    {
        int accountLv = Info.accountLv;
        Int16 sCurrentDunID = Info.GetCurrentDungeon(Info.curAdvDunType);
        RectTransform current = null;
        bool unlock = false;

        float y_alloc = 0.0f;

        List<Transform> listZoneTr = cam.GetListZone();
        for (int i = 0; i < listZoneTr.Count; ++i)
        {
            var tr_elt = (RectTransform)Instantiate(prefabChapterElt).transform;
            tr_elt.name = "Elt" + (i + 1).ToString("000");
            tr_elt.SetParent(trChapterContents);
            JUtil.InitTransform(tr_elt);
            tr_elt.gameObject.AddComponent<TutorialTag>().SetTag("BtnSelectChapter" + (i + 1).ToString());

            tr_elt.anchoredPosition = new Vector2(-175,
                   -(tr_elt.rect.height + 5) * i - (tr_elt.rect.height * 0.5f) - 75);

            y_alloc += tr_elt.rect.height + 5;

            var chapter_info = Info.Dungeon.GetChapterInfo((short)(i + 1));

            Text name = tr_elt.CHILD<Text>("Text");
            name.text = STR.Get("UI0142", chapter_info.m_sChapterID.ToString());

            Text txtLevel = tr_elt.CHILD<Text>("ReqLevel");
            // Chapters above the account level show their required level. Chapters after the one
            // holding the current dungeon get a different red label, and the rest get a white
            // label.
            bool lock_icon = accountLv < chapter_info.m_nReqLevel;

            if (lock_icon == true)
            {
                txtLevel.color = new Color32(164, 78, 82, 255);
                txtLevel.text = STR.Get("UI0135", chapter_info.m_nReqLevel.ToString());
            }
            else if (unlock == true)
            {
                txtLevel.color = new Color32(164, 78, 82, 255);
                txtLevel.text = STR.Get("UI0417");
            }
            else
            {
                txtLevel.color = new Color32(255, 255, 255, 255);
                txtLevel.text = STR.Get("UI0083");
            }

            List<short> aDunInOutInfo = 
                Info.Dungeon.GetListDunID((byte)chapter_info.m_sChapterID, EDunType.eDunNomal);

            // current follows each permitted chapter until the chapter holding the current dungeon
            // is passed, so it stops at that chapter.
            if (unlock == false)
            {
                if (accountLv >= chapter_info.m_nReqLevel)
                {
                    current = tr_elt;
                }
            }

            if (aDunInOutInfo.Contains(sCurrentDunID) == true)
            {
                unlock = true;
            }

            Button selectBtn = tr_elt.GetComponent<Button>();
            selectBtn.onClick.AddListener(() =>
            {
                SelectChapter(chapter_info.m_sChapterID);
            });

            Button enterBtn = tr_elt.CHILD<Button>("ImgInfo");
            enterBtn.gameObject.SetActive(false);
        }

        if (current)
        {
            current.CHILD("Now").gameObject.SetActive(true);
        }

        ShowChapterElt(current);

        trChapterContents.SetSizeWithCurrentAnchors(
            RectTransform.Axis.Vertical, y_alloc + 90);

        int nTargetChapterID = 0;

        // A selected dungeon opens its own chapter. A restart dungeon reopens its popup, and a
        // next-start dungeon switches to its chapter and opens its popup if the level allows; each
        // of these IDs is consumed by setting it to -1.
        if (Info.curSelectedDunID >= 1)
        {
            JDict.JDictDungeonInfo dictDunInfo = new JDict.JDictDungeonInfo();
            if (Info.Dungeon.GetDictDuneonInfo(Info.curSelectedDunID, ref dictDunInfo))
            {
                nTargetChapterID = dictDunInfo.m_sChapterID;
            }

            if (Info.sRestartDunID >= 1)
            {
                OpenPopupDunInfo(Info.sRestartDunID);
                Info.sRestartDunID = -1;
            }
            else if (Info.sNextStartDunID >= 1)
            {
                
                if (Info.Dungeon.GetDictDuneonInfo(Info.sNextStartDunID, ref dictDunInfo))
                {
                    nTargetChapterID = dictDunInfo.m_sChapterID;
                }

                JDict.JDictChapterInfo chap_info = Info.Dungeon.GetChapterInfo((short)nTargetChapterID);
                if (chap_info != null && accountLv >= chap_info.m_nReqLevel)
                {
                    OpenPopupDunInfo(Info.sNextStartDunID);
                }

                Info.sNextStartDunID = -1;
            }
            else
            {
                // With neither a restart nor a next-start dungeon, the selection is dropped, but
                // nTargetChapterID still holds the chapter of the dropped dungeon.
                Info.curSelectedDunID = -1;
            }
        }
        else
        {
            StartAni("hide_chapter");
            objFrameZone.SetActive(false);
        }
        

        ChangeChapter(nTargetChapterID, true);
        _refresh_tab(m_eCurDunType);
        CheckSweepableTuto();
    }


    /// <summary>
    /// Scrolls the chapter list so elt is visible and ignores an element that is not a child of the
    /// list content. The depth of elt's lower edge below the content top, plus 5, is compared with
    /// the viewport height. With a 400 viewport, a 1000 content and an edge at 545, the position is
    /// 1 - 145/600 ≈ 0.76, and an element inside the first screen leaves the list at the top (1).
    /// </summary>
    public void ShowChapterElt(RectTransform elt)
    {
        bool suitableElt = false;
        for (int i = 0; i < trChapterContents.childCount; ++i)
        {
            if (trChapterContents.GetChild(i) == elt.transform)
            {
                suitableElt = true;
                break; 
            }
        }

        if(suitableElt == false)
        {
            return;
        }

        float showRectW = ((RectTransform)chapterList.transform).rect.size.y;
        float eltLocalPos = -elt.anchoredPosition.y - elt.rect.position.y + 5;
        chapterList.verticalNormalizedPosition = 1.0f - Mathf.Max(eltLocalPos - showRectW, 0) / (trChapterContents.rect.size.y - showRectW);
    }

    /// <summary>
    /// Handles "back" while only the root page is open. Inside a chapter it returns to the world
    /// view and then stops, except in abyss mode, where it also hides the frame and falls through
    /// to the base. At the world view it clears the selection, hides the frame and lets the base
    /// handle the back. Every other command goes straight to the base.
    /// </summary>
    public override void ExcuteCommand(string cmd)
    {
        string[] cmdInfo = cmd.Split(',');

        switch (cmdInfo[0])
        {
            case "back":
            {
                if (PageMgr.onlyRootPage)
                {
                    if (m_curChapterID > 0)
                    {
                        ChangeChapter(0, false);
                        if (Info.zoneType == Info.EZoneType.eAbyss)
                            objFrameZone.SetActive(false);
                        else
                            return;
                    }
                    else
                    {
                        Info.curSelectedDunID = -1;
                        objFrameZone.SetActive(false);
                    }
                }  
            }
            break;
        }

        base.ExcuteCommand(cmd);
    }

    /// <summary>
    /// Shown chapter id; 0 is the world view. Update's fade, RefreshLinkImageColor and
    /// SetChapterReward all depend on it being above 0.
    /// </summary>
    private int m_curChapterID;

    /// <summary>
    /// Finds the camera zone whose name ends in "_&lt;chapterID&gt;" and rebuilds the ZoneElt list
    /// from its normal, elite and hell points. int.Parse throws if a zone name does not end in a
    /// number after its last underscore. Chapter ids of 0 or below skip the rebuild but also skip
    /// the recolour.
    /// </summary>
    private void SetDunIdToZone(int chapterID)
    {
        if (chapterID <= 0)
        {
            return;
        }

        List<Transform> listZoneTr = cam.GetListZone();

        foreach (Transform zone_tr in listZoneTr)
        {
            if (zone_tr == null)
            {
                continue;
            }

            int chapterPathIdx = zone_tr.name.LastIndexOf("_") + 1;
            int pathID = int.Parse(zone_tr.name.Substring(chapterPathIdx));
            if (chapterID != pathID)
            {
                continue;
            }

            // The list is cleared only once the matching zone is found, so the elements of the
            // previous chapter stay listed when no zone matches.
            listZoneElt.Clear();

            // 일반 던젼
            Transform normal_point = zone_tr.FindChild("normal");

            if(normal_point)
            {
                SetDunIdToPoint(normal_point, (byte)chapterID, EDunType.eDunNomal);
            }

            // 정예 던젼
            Transform elite_point = zone_tr.FindChild("elite");

            if (elite_point)
            {
                SetDunIdToPoint(elite_point, (byte)chapterID, EDunType.eDunElite);
            }

            // 하드 던젼
            Transform hell_point = zone_tr.FindChild("hell");

            if (hell_point)
            {
                SetDunIdToPoint(hell_point, (byte)chapterID, EDunType.eDunHell);
            }

            if (bMoveChapter == true)
            {
                bMoveChapter = false;
            }

            break;
        }

        RefreshLinkImageColor(m_eCurDunType);
    }

    /// <summary>
    /// Pool of icon objects keyed by name; they are created once and reused across chapters.
    /// </summary>
    private Dictionary<string, GameObject> dicIconList = new Dictionary<string, GameObject>();

    /// <summary>
    /// ZoneElt components of the current chapter, in build order; fades, refreshes and count
    /// updates walk this list.
    /// </summary>
    private List<ZoneElt> listZoneElt = new List<ZoneElt>();

    private GameObject GetIconObject(string objName, string prefabName, Transform parent, Transform traceTarget, bool firstSibling = false)
    {
        GameObject retObj = GetIconObject(objName, prefabName, parent, traceTarget.position, firstSibling);
        return retObj;
    }

    /// <summary>
    /// Returns the pooled object for objName, instantiating the prefab on first use. It reparents
    /// it, resets its transform and sets the world position its TraceWorldPos follows. firstSibling
    /// puts link points behind the dungeon icons.
    /// </summary>
    private GameObject GetIconObject(string objName, string prefabName, Transform parent, Vector3 tracePos, bool firstSibling = false)
    {
        GameObject retObj = null;
        if (dicIconList.ContainsKey(objName))
        {
            retObj = dicIconList[objName];
        }
        else
        {
            retObj = GameObject.Instantiate(UIContainer.single.Get(prefabName));
            dicIconList.Add(objName, retObj);
        }

        retObj.name = objName;
        RectTransform rt = (RectTransform)retObj.transform;
        rt.SetParent(parent);
        JUtil.InitTransform(rt);

        if (firstSibling == true)
        {
            rt.SetAsFirstSibling();
        }

        TraceWorldPos traceWorld = retObj.GetComponent<TraceWorldPos>();
        traceWorld.SetTarget(tracePos);

        return retObj;
    }

    /// <summary>
    /// Binds dungeon IDs of one type to the child points of tr in order, recording each point's
    /// playable flag and world position. Points beyond the dungeon list are skipped. In raid mode
    /// the list comes from the raid instead and the last child is marked as last. Only the normal
    /// type builds the link path.
    /// </summary>
    private void SetDunIdToPoint(Transform tr, byte byChapterID, EDunType eType)
    {
        if (dicPlayable.ContainsKey(eType) == false)
        {
            dicPlayable.Add(eType, new Dictionary<int, bool>());
        }
        else
        {
            dicPlayable[eType].Clear();
        }

        if (bezierPoints.ContainsKey(eType) == false)
        {
            bezierPoints.Add(eType, new List<Vector3>());
        }
        else
        {
            bezierPoints[eType].Clear();
        }

        var dunList = Info.Dungeon.GetListDunID(byChapterID, eType);
        if (Info.zoneType == Info.EZoneType.eRaid)
        {
            dunList = Info.Raid.GetlistRaidDunID(byChapterID);
        }

        for (int i = 0; i < tr.childCount; ++i)
        {
            Transform t_dun = tr.GetChild(i);
            if (t_dun == null)
            {
                continue;
            }

            if (i >= dunList.Count)
            {
                continue;
            }

            short dunID = dunList[i];
            // The first four characters of the enum name are dropped, so eDunElite becomes "Elite"
            // and the third icon is "Elite03"; each type gets its own pool keys.
            string objName = eType.ToString().Substring(4) + (i + 1).ToString("00");
            GameObject objZoneElt = GetIconObject(objName, "ZoneElt", trZoneIcon, t_dun, false);


            ZoneElt zoneElt = objZoneElt.GetComponent<ZoneElt>();
            // Outside the dungeon and raid modes the point counts as playable.
            bool m_bPlayable = true;
            if (Info.zoneType == Info.EZoneType.eDun)
            {
                m_bPlayable = zoneElt.SetDunID(dunID, eType, Info.GetRemainDunClearCnt(dunID));
            }
            else if(Info.zoneType == Info.EZoneType.eRaid)
            {
                m_bPlayable = zoneElt.SetRaidDun(dunID, i == tr.childCount - 1);
            }

            listZoneElt.Add(zoneElt);

            dicPlayable[eType].Add(i, m_bPlayable);

            bezierPoints[eType].Add(t_dun.position);

            // Pooled objects keep their tag, so it is added only the first time.
            if (objZoneElt.GetComponent<TutorialTag>() == null)
            {
                switch (eType)
                {
                    case JDict.EDunType.eDunNomal:
                        objZoneElt.AddComponent<TutorialTag>().SetTag("BtnSelectDun" + (i + 1).ToString());
                        break;
                    case JDict.EDunType.eDunElite:
                        objZoneElt.AddComponent<TutorialTag>().SetTag("BtnSelectEliteDun" + (i + 1).ToString());
                        break;
                    case JDict.EDunType.eDunHell:
                        objZoneElt.AddComponent<TutorialTag>().SetTag("BtnSelectHellDun" + (i + 1).ToString());
                        break;
                }
            }

        }

        // The link path and its image map are rebuilt only for the normal type, and they are
        // shared by all types.
        if (eType == JDict.EDunType.eDunNomal)
        {
            dicLinkImage.Clear();

            // Stays -1 except for the parallel raid pattern, where it is the index of the last
            // dungeon point and is handed to SamplePoints.
            int prallel_spirit_idx = -1; //  고대 500. 길드 레이드 패턴 1~3.

            if (Info.zoneType == Info.EZoneType.eRaid)
            {
                var raid_info = Info.Raid.GetGuildRaidInfo(byChapterID);
                if (raid_info != null && raid_info.m_eRaidPattern == ERaidPattern.eInParallel)
                {
                    prallel_spirit_idx = bezierPoints[eType].Count - 1;
                }
            }

            BezierPath bPath = new BezierPath();

            //The higher the radiusPow the more smooth the curving will be.
            bPath.SamplePoints(bezierPoints[eType], 2.75f, 3, 0.25f, prallel_spirit_idx);

            List<Vector3> listLinkPoint = bPath.GetDrawingPoints0();

            // For the parallel pattern the control points are drawn instead of the sampled curve.
            if(prallel_spirit_idx != -1)
            {
                listLinkPoint = bPath.GetControlPoints();
            }
            
            Transform trPrevPoint = null;
            for (int i = 0; i < listLinkPoint.Count; ++i)
            {
                string objName = "LinkPoint" + (i + 1).ToString("00");
                GameObject objLink = GetIconObject(objName, "ZoneLinkPoint", trZoneLink, listLinkPoint[i], true);
                objLink.SetActive(true);
                var img = objLink.transform.CHILD<Image>("Image");

                // In the parallel pattern, images at the same position as the first point are
                // hidden.
                img.enabled = prallel_spirit_idx == -1 || listLinkPoint[0] != listLinkPoint[i];

                dicLinkImage.Add(img, listLinkPoint[i]);

                // Once the second point exists, the first one is turned to face it and its image
                // tilted 90° on x, because at creation it had no previous point to face.
                if (i == 1)
                {
                    TraceWorldPos traceWorld_dun1 = trPrevPoint.GetComponent<TraceWorldPos>();
                    traceWorld_dun1.SetLookAtTarget(objLink.transform);
                    trPrevPoint.CHILD<RectTransform>("Image").localEulerAngles = Vector3.right * 90;
                }

                TraceWorldPos traceWorld = objLink.GetComponent<TraceWorldPos>();
                traceWorld.SetLookAtTarget(trPrevPoint);

                trPrevPoint = objLink.transform;
            }
        }
    }

    /// <summary>
    /// Refreshes the remaining clear count on the icons for sDunID, but only when that dungeon type
    /// is the one shown.
    /// </summary>
    public void UpdateClearCnt(JDict.EDunType eDunType, Int16 sDunID)
    {

        if(m_eCurDunType != eDunType)
        {
            return;
        }

        for (int i = 0; i < listZoneElt.Count; ++i)
        {
            if(listZoneElt[i].sDunID != sDunID)
            {
                continue;
            }

            listZoneElt[i].SetDunID(sDunID, eDunType, Info.GetRemainDunClearCnt(sDunID));
        }
    }

    /// <summary>
    /// Switches to chapterID, where 0 or less means the world view. It returns false, changing
    /// nothing, when a dungeon chapter is above the account level, when the raid id has no entry,
    /// or when the stored dungeon type is not allowed. After the mode-specific setup it hides every
    /// pooled icon, animates the sketch map, stores the chapter, rebuilds the zone, moves the
    /// camera, sets the arrows and restarts the icon fade.
    /// </summary>
    public bool ChangeChapter(int chapterID, bool firstChange = false)
    {
        if (chapterID > 0)
        {
            if (Info.zoneType == Info.EZoneType.eDun)
            {
                int accountLv = Info.accountLv;

                JDict.JDictChapterInfo chapterInfo = Info.Dungeon.GetChapterInfo((short)chapterID);
                if (accountLv < chapterInfo.m_nReqLevel)
                {
                    PageMgr.AddSystemMessage(STR.Get("UI0138", chapterInfo.m_nReqLevel.ToString()), string.Empty, string.Empty, string.Empty);
                    return false;
                }

                rawSketchMap.texture = ContainerSys.TexContainer.single.GetTex("Sketchmap_Chapter" + chapterID.ToString("00"));
                rawSketchMap.enabled = (rawSketchMap.texture != null);

                textChapterTitle.text = Info.Dungeon.GetChapterName((short)chapterID);

                // The stored type is kept only when its content is on and, for elite and hell, the
                // account level reaches 5 or 50 (the same levels that _ChangeDunType checks);
                // otherwise the page goes back.
                if (Info.curAdvDunType == JDict.EDunType.eDunNomal &&
                    Info.IsOnContent(ELimitContentType.eAdventure_General))
                {
                    Info.curAdvDunType = JDict.EDunType.eDunNomal;
                }
                else if(Info.curAdvDunType == JDict.EDunType.eDunElite &&
                    Info.IsOnContent(ELimitContentType.eAdventure_Elite) &&
                    Info.accountLv >= 5)
                {
                    Info.curAdvDunType = JDict.EDunType.eDunElite;
                }
                else if (Info.curAdvDunType == JDict.EDunType.eDunHell && 
                    Info.IsOnContent(ELimitContentType.eAdventure_Hell) &&
                    Info.accountLv >= 50)
                {
                    Info.curAdvDunType = JDict.EDunType.eDunHell;
                }
                else
                {
                    PageMgr.AddSystemMessage("Must set the correct settings for each Content", string.Empty, string.Empty, string.Empty);
                    PageMgr.Back();
                    return false;
                }
            }
            else if (Info.zoneType == Info.EZoneType.eRaid)
            {
                var raid_info = Info.Raid.GetGuildRaidInfo((short)chapterID);
                if (raid_info == null)
                {
                    return false;
                }

                m_jDictRaid = raid_info;

                rawSketchMap.texture = ContainerSys.TexContainer.single.GetTex("Sketchmap_Raid" + raid_info.m_sRaidID.ToString("00"));

                _refresh_raid_lv_info((short)chapterID);
                short last_success_lv = _get_raid_first_open_lv(raid_info.m_sRaidID);

                // On the first entry the level remembered from a previous visit wins over the
                // computed default.
                if (firstChange == true && playGuildRaidLv != -1)
                {
                    last_success_lv = playGuildRaidLv;
                }

                //  선택된 레벨로 변경.
                RefreshRaidInfo(last_success_lv, true, false);
            }
        } 

        foreach (var objIconEntry in dicIconList.Values)
        {
            objIconEntry.SetActive(false);
        }

        // Three cases: with the camera outside the scene, a chapter is shown with a 0.2 s map
        // delay on first entry or 0.75 s otherwise; the world view hides the map and forgets the
        // raid; and a chapter change inside the scene re-shows the map after 0.3 s.
        if (cam.isSceneOut == true)
        {
            if (chapterID > 0)
            {
                StartAni("show_chapter");

                if (changingCoroutine != null)
                {
                    StopCoroutine(changingCoroutine);
                }

                changingCoroutine = StartCoroutine(_show_sketch_map(0.6f, (firstChange == true ? 0.2f : 0.75f)));
            }

            // Raids always use the normal type. _ChangeDunType returns early when the type is
            // unchanged, so the tabs, rewards and links are then left to the steps below.
            _ChangeDunType((Info.zoneType == Info.EZoneType.eRaid ?
                JDict.EDunType.eDunNomal : Info.curAdvDunType));
        }
        else if (chapterID <= 0)
        {
            _hide_sketchmap();
            StartAni("hide_chapter");

            if(Info.zoneType == Info.EZoneType.eRaid)
            {
                m_jDictRaid = null;
            }
        }
        else
        {
            _hide_sketchmap();

            if (changingCoroutine != null)
            {
                StopCoroutine(changingCoroutine);
            }

            changingCoroutine = StartCoroutine(_show_sketch_map(0.6f, 0.3f));
        }

        // Stored only after _ChangeDunType has run, so the reward refresh at the end is the one
        // that sees the new chapter.
        m_curChapterID = chapterID;

        SetDunIdToZone(chapterID);

        ChangeObjActive(chapterID > 0);

        cam.ChangeZone(chapterID);

        // The left arrow appears from chapter 2 and the right one below the maximum for the mode;
        // in abyss mode the right arrow is left as it was.
        rtChapterL.gameObject.SetActive(chapterID > 1);

        if (Info.zoneType == Info.EZoneType.eDun)
        {
            rtChapterR.gameObject.SetActive(chapterID < Info.Dungeon.m_sMaxChapterID);
        }
        else if (Info.zoneType == Info.EZoneType.eRaid)
        {
            rtChapterR.gameObject.SetActive(chapterID < Info.Raid.m_sMaxGuildRaidID);
        }

        //  투명도 실시간.
        m_timeToAlpha = 0.0f;
        zoneIconGroup.alpha = 0;
        zoneLinkGroup.alpha = 0;
        for (int i = 0; i < listZoneElt.Count; ++i)
        {
            listZoneElt[i].ChangeAlpha(0);
        }

        if (Info.zoneType == Info.EZoneType.eDun)
        {
            SetChapterReward();
        }
        

        return true;
    }

    /// <summary>
    /// After startDelay, it adds a fresh alpha tween that fades the map from 0 to 1 over duration
    /// and applies the blur fading after max(0.01, duration - 0.5) s, which is 0.1 s for 0.6. It
    /// clears changingCoroutine when done, so stop calls on it are skipped afterwards.
    /// </summary>
    IEnumerator _show_sketch_map(float duration, float startDelay = 0)
    {
        yield return new WaitForSeconds(startDelay);

        //  이미지 Alpha 처리.
        rawSketchMap.gameObject.SetActive(true);
        TweenUIAlpha twShowSketchMap = rawSketchMap.gameObject.AddComponent<TweenUIAlpha>();
        twShowSketchMap.alphaFrom = 0;
        twShowSketchMap.alphaTo = 1;
        twShowSketchMap.duration = duration;
        twShowSketchMap.algType = TweenUI.Alg.Slower;
        twShowSketchMap.BeginTween();
        

        yield return new WaitForSeconds(Mathf.Max(0.01f, duration - 0.5f));
        BackgroundCapture.BlurFading(rawSketchMap.gameObject);

        changingCoroutine = null;
    }

    /// <summary>
    /// Stops a pending show, removes its tween so a later show starts from a clean component and
    /// hides the map.
    /// </summary>
    private void _hide_sketchmap()
    {
        if (changingCoroutine != null)
        {
            StopCoroutine(changingCoroutine);
        }

        TweenUIAlpha twHideSketchMap = rawSketchMap.GetComponent<TweenUIAlpha>();
        if (twHideSketchMap)
        {
            Destroy(twHideSketchMap);
        }

        rawSketchMap.gameObject.SetActive(false);
    }

    public void ShowTalkPlayer()
    {
        PageTalkPlayer pageTalkPlayer = (PageTalkPlayer)PageMgr.Add("PopupTalkPlayer");
        pageTalkPlayer.SetChapterList(0);
        BackgroundCapture.BlurFading(pageTalkPlayer);
    }

    /// <summary>
    /// Steps to the next or previous chapter, wrapping at the mode's maximum; with a maximum of 10,
    /// next from 10 gives 1 and previous from 1 gives 10. In abyss mode there is no wrap.
    /// </summary>
    public void MoveChapter(bool bNext)
    {
        int targetChapterID = m_curChapterID;
        bMoveChapter = true;

        if (bNext)
        {
            targetChapterID++;
            if (Info.zoneType == Info.EZoneType.eDun)
            {
                if (targetChapterID > Info.Dungeon.m_sMaxChapterID)
                {
                    targetChapterID = 1;
                }
            }
            else if (Info.zoneType == Info.EZoneType.eRaid)
            {
                if (targetChapterID > Info.Raid.m_sMaxGuildRaidID)
                {
                    targetChapterID = 1;
                }
            }
        }
        else
        {
            targetChapterID--;
            if (Info.zoneType == Info.EZoneType.eDun)
            {
                if (targetChapterID <= 0)
                {
                    targetChapterID = Info.Dungeon.m_sMaxChapterID;
                }
            }
            else if (Info.zoneType == Info.EZoneType.eRaid)
            {
                if (targetChapterID <= 0)
                {
                    targetChapterID = Info.Raid.m_sMaxGuildRaidID;
                }
            }
        }

        ChangeChapter(targetChapterID);
    }

    public void ChangeDunTypeNormal()
    {
        _ChangeDunType(EDunType.eDunNomal);
    }

    public void ChangeDunTypeElite()
    {
        _ChangeDunType(EDunType.eDunElite);
    }

    public void ChangeDunTypeHell()
    {
        _ChangeDunType(EDunType.eDunHell);
    }


    private Color tabTextColor = Color.white;
    /// <summary>
    /// eDunNone stands for the current type. The toggles are set from the type, and inactive tab
    /// labels turn grey while the active one takes the colour saved in Awake.
    /// </summary>
    private void _refresh_tab(EDunType eType)
    {
        if(eType == EDunType.eDunNone)
        {
            eType = m_eCurDunType;
        }

        tabNormal.isOn = eType == EDunType.eDunNomal;
        tabElite.isOn = eType == EDunType.eDunElite;
        tabHell.isOn = eType == EDunType.eDunHell;

        txtTabNormal.color = tabNormal.isOn ? tabTextColor : Color.grey;
        txtTabElite.color = tabElite.isOn ? tabTextColor : Color.grey;
        txtTabHell.color = tabHell.isOn ? tabTextColor : Color.grey;
    }

    /// <summary>
    /// Switches the shown dungeon type. Elite needs account level 5 and hell level 50; on refusal
    /// the tabs are set back because the clicked toggle may already have flipped. On success it
    /// stores the type globally, updates each icon's display and refreshes the rewards and link
    /// colours.
    /// </summary>
    private void _ChangeDunType(EDunType eType)
    {
        if (m_eCurDunType == eType)
        {
            return;
        }

        if(eType == EDunType.eDunElite && Info.accountLv < 5)
        {
            PageMgr.AddSystemMessage(STR.Get("UI0138", 5.ToString()), string.Empty, string.Empty, string.Empty);

            _refresh_tab(m_eCurDunType);
            return;
        }

        if (eType == EDunType.eDunHell && Info.accountLv < 50)
        {
            PageMgr.AddSystemMessage(STR.Get("UI0138", 50.ToString()), string.Empty, string.Empty, string.Empty);

            _refresh_tab(m_eCurDunType);
            return;
        }


        _refresh_tab(eType);

        m_eCurDunType = eType;
        Info.curAdvDunType = m_eCurDunType;


        for (int i = 0; i < listZoneElt.Count; ++i)
        {
            listZoneElt[i].UpdateShowByType();
        }

        SetChapterReward();

        RefreshLinkImageColor(eType);
    }

    /// <summary>
    /// Per dungeon type, point index to playable flag; it is filled in build order by
    /// SetDunIdToPoint and RefreshRaidInfo.
    /// </summary>
    private Dictionary<EDunType, Dictionary<int, bool>> dicPlayable = new Dictionary<EDunType, Dictionary<int, bool>>();
    /// <summary>
    /// Per dungeon type, world positions of the dungeon points in build order, indexed like
    /// dicPlayable.
    /// </summary>
    private Dictionary<EDunType, List<Vector3>> bezierPoints = new Dictionary<EDunType, List<Vector3>>();
    /// <summary>
    /// Link-point images of the normal path mapped to their world positions, in path order.
    /// </summary>
    private Dictionary<Image, Vector3> dicLinkImage = new Dictionary<Image, Vector3>();
    /// <summary>
    /// Colours link images white where the path is playable and dark where it is not, doing nothing
    /// at the world view. Dungeons and link images are paired through the enumeration order of
    /// dicPlayable and dicLinkImage, which SetDunIdToPoint builds in order.
    /// </summary>
    private void RefreshLinkImageColor(EDunType eType)
    {
        if (m_curChapterID == 0)
        {
            return;
        }

        bool bSpirit500 = Info.zoneType == Info.EZoneType.eRaid &&
            m_jDictRaid != null && m_jDictRaid.m_eRaidPattern == ERaidPattern.eInParallel;


        //  불 켜열 지점 - 클리어한 던젼 중 가장 배경점 가까이에 있는 좌표.
        if (bSpirit500 == false)
        {
            //  우선 나의 몇번째 던젼인지 찾는다.
            int nIndex = 0;
            Dictionary<Image, bool> dicPlaySuccess = new Dictionary<Image, bool>();

            //  모든 던젼을 검토.
            foreach(var dun_pair in dicPlayable[eType])
            {
                float minDist = float.MaxValue;
                Image minLinkImage = null;

                foreach (var bPoint in dicLinkImage)
                {
                    float dist = (bezierPoints[eType][nIndex] - bPoint.Value).magnitude;
                    if (minDist > dist)
                    {
                        minDist = dist;
                        minLinkImage = bPoint.Key;
                    }
                }
                dicPlaySuccess.Add(minLinkImage, dun_pair.Value);
                nIndex++;
            }

            //  최종결과로 색칠.
            bool bPlaySuccess = false;
            foreach (var bPoint in dicLinkImage)
            {
                if (dicPlaySuccess.ContainsKey(bPoint.Key))
                {
                    bPlaySuccess = dicPlaySuccess[bPoint.Key];
                }

                bPoint.Key.color = bPlaySuccess ? Color.white : new Color(0.09f, 0.04f, 0.01f, 0.8f);
            }
        }
        else
        {
            var spirit_list = new List<bool>();

            // In the parallel pattern, the links are split evenly between all but the last
            // dungeon. With 4 dungeons and 9 links that gives 3 each, so images 0–2 follow dungeon
            // 0, images 3–5 dungeon 1 and images 6–8 dungeon 2.
            int link_pt_cnt = dicLinkImage.Count / (dicPlayable[eType].Count - 1);

            foreach (var dun_pair in dicPlayable[eType])
            {
                for (int i = 0; i < link_pt_cnt; ++i)
                {
                    spirit_list.Add(dun_pair.Value);
                }
            }

            int idx = 0;
            foreach (var bPoint in dicLinkImage)
            {
                bool bPlaySuccess = spirit_list[idx];
                bPoint.Key.color = bPlaySuccess ? Color.white : new Color(0.09f, 0.04f, 0.01f, 0.8f);

                ++idx;
            }
        }
    }

    public void RefreshEnterCount()
    {
        for (int i = 0; i < listZoneElt.Count; ++i)
        {
            listZoneElt[i].UpdateEnterCount();
        }
    }

    public void OpenPopupDunInfo(Int16 sDunID)
    {
        if (sDunID != -1)
        {
            Info.curSelectedDunID = sDunID;
            Info.isFromGain = false;
            PageMgr.Add("PopupDunInfo");
        }
        else
        {
            Debug.LogError("DunID == -1");
        }
    }

    Dictionary<byte, ChapterRewardElt> m_dicChapterReward = new Dictionary<byte, ChapterRewardElt>();

    /// <summary>
    /// Returns the pooled reward marker for threshold index 1..3, or null for 0. It places the
    /// marker on the gauge at x = 50 + (width - 50) * ceil(stars * index / 3) / stars, where stars
    /// is three per dungeon. With 7 dungeons and a width of 350, the three markers sit at 150, 250
    /// and 350.
    /// </summary>
    private ChapterRewardElt GetChapterRewardElt(byte index)
    {
        if (index == 0)
        {
            return null;
        }

        ChapterRewardElt retReward = null;
        GameObject objReward;
        if (m_dicChapterReward.ContainsKey(index))
        {
            m_dicChapterReward[index].gameObject.SetActive(true);
            retReward = m_dicChapterReward[index];
            objReward = retReward.gameObject;
        }
        else
        {
            objReward = GameObject.Instantiate(UIContainer.single.Get("ChapterRewardElt"));
            objReward.name = "RewardElt" + index.ToString("000");

            retReward = objReward.GetComponent<ChapterRewardElt>();

            m_dicChapterReward.Add(index, retReward);
        }

        RectTransform rt = (RectTransform)objReward.transform;
        rt.SetParent(trChapterReward);
        JUtil.InitTransform(rt);

        //  보상 Bar -> FrameGauge Image
        float maxDunCnt = Info.Dungeon.GetDunCount((short)m_curChapterID, (byte)Info.curAdvDunType) * 3;
        float xPos = 50.0f + (m_maxProgGauge - 50.0f) *
            (Mathf.Ceil(maxDunCnt * (index / 3.0f)) / maxDunCnt);

        rt.anchoredPosition = new Vector2(xPos, 10);

        return retReward;
    }

    /// <summary>
    /// Star count of the shown chapter and type, as last computed by SetChapterReward.
    /// </summary>
    private static int m_curChapterStar;

    public static int curChapterStar { get { return m_curChapterStar; } }

    /// <summary>
    /// Sets the three reward markers at one, two and three thirds of the chapter's maximum stars,
    /// truncated to whole stars, and sizes the gauge in proportion to the stars earned. With 21
    /// possible stars, 14 earned and a width of 350, the gauge is about 233 wide.
    /// </summary>
    private void SetChapterReward()
    {
        if (m_curChapterID == 0)
        {
            return;
        }

        int maxStarCnt = Info.Dungeon.GetDunCount((short)m_curChapterID, (byte)Info.curAdvDunType) * 3;
        m_curChapterStar = Info.GetChapterStar((short)m_curChapterID, Info.curAdvDunType);

        for (byte byTargetStarRate = 1; byTargetStarRate <= 3; ++byTargetStarRate)
        {
            ChapterRewardElt chapterReward = GetChapterRewardElt(byTargetStarRate);
            chapterReward.SetChapterReward((short)m_curChapterID, byTargetStarRate, m_eCurDunType, (int)(maxStarCnt * (byTargetStarRate / 3.0f)));
        }

       imgProgGauge.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, m_maxProgGauge * m_curChapterStar / maxStarCnt);
    }

    /// <summary>
    /// Shows the zone frame when entering a chapter and starts the list fade. A fade already
    /// running is not restarted, because it reads bChapterIn every frame and simply turns around.
    /// </summary>
    private void ChangeObjActive(bool bIn)
    {
        bChapterIn = bIn || bBack;

        if(bChapterIn)
        {
            objFrameZone.SetActive(true);
        }

        if (bEntering)
        {
            return;
        }

        enteringCoroutine = StartCoroutine(Entering());
    }

    /// <summary>
    /// Fades the chapter list at 2 alpha units per second of unscaled time, so a full fade takes
    /// 0.5 s: out and then hidden when inside a chapter, in otherwise. In abyss mode the list is
    /// switched off at the start.
    /// </summary>
    private IEnumerator Entering()
    {
        bEntering = true;
        cvChapter.gameObject.SetActive(Info.zoneType != Info.EZoneType.eAbyss);

        while (bEntering)
        {
            if (bChapterIn)
            {
                cvChapter.alpha = Mathf.Max(0.0f, cvChapter.alpha - Time.unscaledDeltaTime * 2);
                if (cvChapter.alpha == 0.0f)
                {
                    bEntering = false;
                    cvChapter.gameObject.SetActive(false);
                }
            }
            else
            {
                cvChapter.alpha = Mathf.Min(1, cvChapter.alpha + Time.unscaledDeltaTime * 2);

                if (cvChapter.alpha == 1.0f)
                {
                    bEntering = false;
                }
            }

            yield return null;
        }

        enteringCoroutine = null;
    }

    //  Common.
    private bool bChapterIn = false;
    private bool bEntering = false;
    private CameraZone cam;
    private Text textChapterTitle;
    private RectTransform trZoneIcon, trZoneLink;
    private RectTransform trChapterReward;
    private Image imgProgGauge;
    private CanvasGroup zoneIconGroup, zoneLinkGroup;
    private float m_timeToAlpha = 0;
    private float m_rateArrowMove = 0;
    private float m_posArrowL;
    private float m_posArrowR;
    private Coroutine changingCoroutine = null;
    private Coroutine enteringCoroutine = null;
    private float m_maxProgGauge;

    private void SelectChapter(int chapterID)
    {
        ChangeChapter(chapterID);

        PageMgr.CheckAutoStartTalkBox(EAutoStartType.eChapterSelect, chapterID.ToString());
    }

    /// <summary>
    /// Moves the arrows in and out by up to 15 units in opposite directions. The phase grows 1.5
    /// per second and wraps at 2, so one cycle takes about 1.33 s.
    /// </summary>
    public override void UpdateFocus()
    {
        //  Arrow 가변폭 움직이기.
        m_rateArrowMove += Time.unscaledDeltaTime * 1.5f;
        if (m_rateArrowMove > 2)
        {
            m_rateArrowMove -= 2;
        }

        float variableL = Mathf.Sin(m_rateArrowMove * Mathf.PI) * 15.0f;

        rtChapterL.anchoredPosition = new Vector2(
            m_posArrowL - variableL, rtChapterL.anchoredPosition.y);

        rtChapterR.anchoredPosition = new Vector2(
            m_posArrowR + variableL, rtChapterR.anchoredPosition.y);

    }

    protected override void Update()
    {
        base.Update();

        // Fades icons and links in after a chapter change: alpha = clamp(t / 0.5 - 0.25, 0, 1)
        // stays 0 until 0.125 s, is 0.25 at 0.25 s and reaches 1 at 0.625 s; it stops once the
        // icon group is fully opaque.
        if (m_curChapterID > 0 && zoneIconGroup.alpha < 1)
        {
            m_timeToAlpha += Time.unscaledDeltaTime;
            float rgbaPow = Mathf.Clamp((m_timeToAlpha / 0.5f) - 0.25f, 0, 1.0f);

            zoneIconGroup.alpha = rgbaPow;
            zoneLinkGroup.alpha = rgbaPow;

            for (int i = 0; i < listZoneElt.Count; ++i)
            {
                listZoneElt[i].ChangeAlpha(rgbaPow);
            }
        }

        if (Info.jAccountInfo.m_sTopAdvDunID == 10 && m_curChapterID == 1)
        {
            PageMgr.CheckAutoStartTalkBox(EAutoStartType.eEnterEliteDungeon, string.Empty);
        }

        if (Input.GetKeyDown(KeyCode.T))
        {
            StartCoroutine(_unlock_showing());
        }
    }

    public void RefreshChapterReward()
    {
        foreach (var chapterElt in m_dicChapterReward.Values)
        {
            chapterElt.RefreshReward();
        }
    }

    public void ShowArrow(bool show)
    {
        if (rtChapterL)
        {
            rtChapterL.GetComponent<Image>().enabled = show;
        }
        if (rtChapterR)
        {
            rtChapterR.GetComponent<Image>().enabled = show;
        }        
    }

    public float GetCameraRateZoom()
    {
        return cam.GetRateZoom();
    }

    /// <summary>
    /// Starts the sweep talk box only when the top elite dungeon ID is at least 1010, the first
    /// held consumable of type 1 has a count of at least 1, and some dungeon is sweepable.
    /// </summary>
    void CheckSweepableTuto()
    {
        if (Info.jAccountInfo.m_sTopEliteDunID < 1010)
        {
            return;
        }

        int ticketNum = 0;
        foreach (var entry in Info.jAccountInfo.m_dictComsumeItem)
        {
            JDictConsumeItemInfo consumeItemInfo = new JDictConsumeItemInfo();
            if (!Info.ConsumeItem.GetValueByConsumeItemID(entry.Value.m_sConsumeItemID, ref consumeItemInfo))
                continue;

            if (consumeItemInfo.m_byType != 1/*소탕권*/)
                continue;
            
            // Only the first consumable of that type is counted, so other stacks of the same type
            // are not added.
            ticketNum = (int)entry.Value.m_nConsumeItemCnt;
            break;
        }

        if (ticketNum < 1)       // 소탕권이 없다면 리턴
            return;

        short sMaxTargetDun = Info.GetMaxSweepableDun();
        if (sMaxTargetDun <= 0)
        {
            return;
        }

        PageMgr.CheckAutoStartTalkBox(EAutoStartType.eSweepable, string.Empty, false);
    }
}
