/*
 * Runs the in-battle HUD for dungeon, PVP, raid and defence modes on top of the PagePlayAtk base
 * page. It reads live state from World.single and the static Info data and turns it into UI: main
 * HP gauges, small portrait HP and skill-energy fills, an enemy team list, rage-mode frame
 * flashing, ping icons, raid party frames with a damage meter, a two-line name subtitle, a sliding
 * tag panel and a short text log. Animated elements run as coroutines that share per-index flag
 * arrays, so repeated calls update targets instead of starting duplicate animations. Ping lookups
 * only work after InitPingUI has filled its UID map. The raid layout is set up by
 * initRaidUI_After_All_AddUnits once raid users and units are known. The static obj points at the
 * most recently enabled page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine.UI;
using UtilSys;
using ContainerSys;
using JClass;
using FenviDex;
using JDict;

public class PagePlayDungeon : PagePlayAtk {

    /// <summary>
    /// Full pixel width of each main HP gauge: index 0 is the main (friendly) frame and index 1 the
    /// other frame. The displayed rate is the bar's current width divided by this width.
    /// </summary>
    public static float[] HP_GAUGE_WIDTH = new float[] { 368f, 244f };
    /// <summary>
    /// Boss gauge width. The raid layout widens the enemies panel to this plus 90, which is 590.
    /// </summary>
    public static float HP_GAUGE_BOSS = 500f;
    public static float HP_GAUGE_RAID_PARTY = 160f;
    /// <summary>
    /// Width of the main skill-energy bar at rate 1. For example, rate 0.5 gives a width of 169.
    /// </summary>
    public static float ST_GAUGE_WIDTH = 338f;
    public Image[] imgHP;
    public Image[] imgHPBright;
    public Text[] textHP;
    public Image[] imgFrames;
    public Image[] imgEnemyFrames;
    /// <summary>
    /// One slot of the enemy team list. uid starts at -1, meaning unbound. SetEnemyInfo copies a
    /// unit's uid into it, and SetEnemyHP finds slots by that uid.
    /// </summary>
    [System.Serializable]
    public class EenmyTeam {
        public Image imgPortrait;
        public Image imgHP;
        public Image imgHPBright;
        public Text textHP;
        public GameObject obj;
        public GUIMagicEffect gui_eff;

        [HideInInspector]
        public int uid = -1;
    }
    public EenmyTeam[] arrEnemy;

    /// <summary>
    /// Per-gauge animation state, indexed 0 for the main frame and 1 for the other. animatingHP
    /// stops SetHPRate from starting a second AnimateHP for the same gauge while one is still
    /// running.
    /// </summary>
    bool[] animatingHP = new bool[2];
    /// <summary>
    /// Rate the current animation starts from, rate it moves toward, and the unscaled time the
    /// latest change began. AnimateHP reads all three every frame.
    /// </summary>
    float[] rateHPToStart = new float[2];
    float[] rateHPToTarget = new float[2];
    float[] timeHPDropToStart = new float[2];
    /// <summary>
    /// Instance copy of HP_GAUGE_WIDTH, taken when the object is constructed.
    /// </summary>
    float[] hpGaugeWidth = new float[] { HP_GAUGE_WIDTH[0], HP_GAUGE_WIDTH[1] };
    /// <summary>
    /// _show_rage_mode_eff holds the requested on/off state. _animating_rage_mode is true while
    /// _animate_rage_mode is running for that side.
    /// </summary>
    private bool[] _show_rage_mode_eff = new bool[2];
    private bool[] _animating_rage_mode = new bool[2];

    /// <summary>
    /// Maps a network character UID to the Ping widget that shows it. Several UIDs can share one
    /// widget, such as every hero on one side. Dictionary.Add throws if the same UID is added
    /// twice.
    /// </summary>
    private Dictionary<long, Ping> dicPingUI = new Dictionary<long, Ping>();
    /// <summary>
    /// Records the bar's current displayed rate as the new start, sets the target, and restamps the
    /// start time. A running AnimateHP simply picks up the new values on its next frame. The
    /// percentage is rounded up: rate 0.423 shows "43%". Index 0 is always passed on for the
    /// HeltantDef death check.
    /// </summary>
    public void SetHPRate(float rate, bool main_frame = true) {
        int idx = main_frame ? 0 : 1;
        rateHPToStart[idx] = imgHP[idx].rectTransform.sizeDelta.x / hpGaugeWidth[idx];
        rateHPToTarget[idx] = rate;
        timeHPDropToStart[idx] = Time.unscaledTime;
        if (!animatingHP[idx]) {
            StartCoroutine(AnimateHP(idx));
        }
        textHP[idx].text = Mathf.Ceil(rate * 100f).ToString() + "%";

        _refresh_heltant_def_portrait(0, rate);
    }
    static private float RAID_X_TIME = -130f;
    public UIUnitHPFrame uiEnemyHPFrame;
    public UIUnitHPFrame[] uiParty = null;
    public DamageMeter uiDmgMeter;

    /// <summary>
    /// Index 0..2 only. Skips portraits whose holder object is inactive. Plays the hit or heal
    /// effect on the portrait's parent and then refreshes that portrait's small HP fill.
    /// </summary>
    public override void PortraitHpChange(int idx, bool friendly, bool isHeal) {
        base.PortraitHpChange(idx, friendly, isHeal);
        if (idx < 0 || idx >= 3) {
            return;
        }
        Image[] portraits = friendly ? imgPortrait : imgPortraitEnemy;
        if (!portraits[idx].transform.parent.gameObject.activeSelf) {
            return;
        }
        if (idx > portraits.Length-1) {
            Debug.LogError("Out of Portrait idx = " + idx + ", "+portraits.Length+", "+friendly);
            return;
        }
        Transform tr = portraits[idx].transform.parent;
        if (tr == null) {
            return;
        }
        
        AddPortraitEff(tr, idx, friendly, isHeal);
        _update_portrait_hp(idx, friendly);
    }

    /// <summary>
    /// Updates the small HP fill of side portraits 1 and 2. Index 0 returns early because the main
    /// unit uses the big gauge from SetHPRate. The fill is half the HP rate, so rate 0.8 gives
    /// fillAmount 0.4. Enemy indexes are checked against the enemies array first.
    /// </summary>
    private void _update_portrait_hp(int idx, bool friendly) {
        if (idx <= 0 || idx >= 3) {
            return;
        }
        Transform tr = friendly ? imgPortrait[idx].transform.parent : imgPortraitEnemy[idx].transform.parent;
        if (!tr.gameObject.activeSelf) {
            return;
        }
        float rate = 0f;
        if (friendly) {
            rate = World.single.heroes[idx].GetCurHPRate(null, false);            
        }
        else if (World.single.enemies != null && World.single.enemies.Length > idx) {
            rate = World.single.enemies[idx].GetCurHPRate(null, false);
        }
        
        Image img = Any.CHILD<Image>(tr, "HPFrame/Fill");
        if (img) {
            img.fillAmount = rate * 0.5f;   //Skill bar same width size by 50%
        }
        else {
            Debug.Log("<color=#ff0000>cannot found!</color" + idx + " " + friendly);
        }

        // Only friendly portraits are passed on, so only heroes get the HeltantDef camera switch
        // or grey-out on death.
        if (friendly) {
            _refresh_heltant_def_portrait(idx, rate);
        }
    }

    /// <summary>
    /// Does anything only in HeltantDef mode and only when the HP rate is 0 or below. For index 0
    /// it asks World whether the camera target must change for the dead hero. If so, it hands the
    /// camera to the first hero whose HP rate is above 0. Other indexes get their portrait greyed
    /// out.
    /// </summary>
    private void _refresh_heltant_def_portrait(int idx, float hp_rate) {
        if (World.single.m_eWorldType != World.Type.HeltantDef) {
            return;
        }
        if (hp_rate > 0f) {
            return;
        }

        if (idx == 0) {
            bool target_changed = World.single.CheckCamTargetChange(World.single.heroes[idx].uid);
            if (target_changed) {
                for (int i = 0; i < World.single.heroes.Length; i++) {
                    if (World.single.heroes[i].GetCurHPRate(null, false) <= 0f) {
                        continue;
                    }
                    World.single.ChangeHeltantDefCamTarget(World.single.heroes[idx], i);
                    break;
                }
            }

        }
        else {
            // A new grey material is created on each call. White colour keeps the shader output
            // unchanged in tint.
            imgPortrait[idx].material = new Material(Shader.Find("UI/Grey"));
            imgPortrait[idx].color = Color.white;
        }
    }

    /// <summary>
    /// Coroutine that moves gauge idx toward its target. Rising HP grows linearly at 0.5 rate per
    /// scaled second, so a full 0→1 takes 2 s, with the bright overlay hidden. Falling HP eases
    /// over 1/3 s of unscaled time, with the overlay fading as the bar shrinks. For start 0.8,
    /// target 0.5 and 1/6 s elapsed: rate is 0.5, rateHP is cos(-π/4) ≈ 0.707, and fill is
    /// 0.8·0.293 + 0.5·0.707 ≈ 0.588. Equal start and target ends the coroutine at once.
    /// </summary>
    IEnumerator AnimateHP(int idx) {
        animatingHP[idx] = true;
        while (true) {
            if (rateHPToStart[idx] < rateHPToTarget[idx]) {
                float rate = imgHP[idx].rectTransform.sizeDelta.x / hpGaugeWidth[idx];
                // The rate is re-read from the bar width each frame, so growth continues from
                // wherever the bar currently is.
                rate = Mathf.MoveTowards(rate, rateHPToTarget[idx], Time.deltaTime * 0.5f);
                imgHP[idx].rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rate * hpGaugeWidth[idx]);

                imgHPBright[idx].enabled = false;
                // Exact comparison works because MoveTowards returns the target value itself once
                // within one step.
                if (rate == rateHPToTarget[idx]) break;
            }
            else if (rateHPToStart[idx] > rateHPToTarget[idx]) {
                float elapsed = Time.unscaledTime - timeHPDropToStart[idx];
                float rate = Mathf.Clamp(elapsed * 3f, 0f, 1f);
                // Rises from 0 at the start (cos(-π/2)) to 1 at the end (cos 0), so the bar moves
                // fast at first and slows at the end.
                float rateHP = Mathf.Cos(Mathf.PI * (rate - 1f) * 0.5f);
                float rateInvHP = 1f - rateHP;
                float fill = rateHPToStart[idx] * rateInvHP + rateHPToTarget[idx] * rateHP;
                imgHP[idx].rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, fill * hpGaugeWidth[idx]);

                imgHPBright[idx].enabled = true;
                // The overlay alpha is 1 - rateHP, so the bright trail fades out as the drop
                // finishes.
                imgHPBright[idx].color = new Color(1f, 1f, 1f, rateInvHP);
                if (rate >= 1f) break;
            }
            else {
                break;
            }
            yield return null;
        }
        // Cleared so the next SetHPRate can start a fresh coroutine.
        animatingHP[idx] = false;
    }

    /// <summary>
    /// Ignored once overLimitTime is set. Every slot whose uid matches is updated, since the loop
    /// does not stop at the first match. The bar is 210 px at rate 1, so rate 0.5 gives 105 px. The
    /// bright overlay is re-activated, set fully opaque and faded to 0 over 0.2 s ignoring time
    /// scale, so each change flashes once.
    /// </summary>
    public void SetEnemyHP(int uid, float rate, bool byBuff, bool isHeal) {
        if (overLimitTime) {
            return;
        }
        for (int i = 0; i < arrEnemy.Length; i++) {
            if (arrEnemy[i].uid != uid) {
                continue;
            }            
            float sizeX = rate * 210f;
            arrEnemy[i].imgHP.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, sizeX);
            arrEnemy[i].imgHPBright.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, sizeX);
            arrEnemy[i].textHP.text = Mathf.Ceil(rate * 100f).ToString() + "%";
            arrEnemy[i].imgHPBright.gameObject.SetActive(false);
            arrEnemy[i].imgHPBright.gameObject.SetActive(true);
            arrEnemy[i].imgHPBright.color = new Color(1f, 1f, 1f, 1f);
            arrEnemy[i].imgHPBright.CrossFadeAlpha(0f, 0.2f, true);


            // A dead slot is greyed. SetEnemyInfo resets the material to null when the slot is
            // reassigned.
            if (rate <= 0f) {
                arrEnemy[i].imgPortrait.material = new Material(Shader.Find("UI/Grey"));
                arrEnemy[i].imgPortrait.color = Color.white;
            }

            // Buff-driven changes also play the heal or hit effect on the slot's portrait holder,
            // with the slot index.
            if (byBuff) { //Buff is active
                AddPortraitEff(arrEnemy[i].imgPortrait.transform.parent, i, false, isHeal);
            }
        }
    }

    /// <summary>
    /// Only starts the coroutine when turning on and none is running. Turning off just clears the
    /// flag; the running coroutine sees it on its next frame and restores the colours.
    /// </summary>
    public void ShowRageModeEff(bool friendly, bool show) {
        int idx = friendly ? 0 : 1;
        _show_rage_mode_eff[idx] = show;
        if (show && !_animating_rage_mode[idx]) {
            StartCoroutine(_animate_rage_mode(friendly));
        }
    }

    /// <summary>
    /// Pulses every frame image between white and red using |cos(1.5π·t)| on unscaled time, which
    /// gives a cycle of about 0.67 s. It exits as soon as the show flag is cleared.
    /// </summary>
    private IEnumerator _animate_rage_mode(bool friendly) {
        Image[] imgs = friendly ? imgFrames : imgEnemyFrames;
        int _idx = friendly ? 0 : 1;
        _animating_rage_mode[_idx] = true;
        float timer = 0f;
        while (true) {
            if (!_show_rage_mode_eff[_idx]) {
                break;
            }
            timer += Time.unscaledDeltaTime;
            float red = Mathf.Abs(Mathf.Cos(timer * Mathf.PI * 1.5f));
            for (int i = 0; i < imgs.Length; i++) {
                imgs[i].color = new Color(1f, red, red, 1f);
            }
            yield return null;
        }
        // clear color
        for (int i = 0; i < imgs.Length; i++) {
            imgs[i].color = Color.white;
        }
        _animating_rage_mode[_idx] = false;
    }

    /// <summary>
    /// Needs the "Wifi" prefab and returns if it is missing. In PVP, guild-war PVP and raid, an own
    /// ping goes on friendly portrait 0. In bot PVP that ping shows self ping and nothing is
    /// mapped; otherwise every hero's net UID maps to it. In PVP modes an enemy ping goes on enemy
    /// portrait 0 (the bot case shows 0). Raid also adds one ping per party frame, mapped to the
    /// units of the matching heroesEx group.
    /// </summary>
    public void InitPingUI() {
        GameObject objUIPrefab = UIContainer.single.Get("Wifi");
        if (!objUIPrefab) {
            return;
        }

        bool isPVP = (World.single.m_eWorldType == World.Type.PVP || World.single.m_eWorldType == World.Type.GuildWarPVP);
        bool isRaid = (World.single.m_eWorldType == World.Type.Raid);
        bool isMultiPVP = isPVP || isRaid;
        bool isBotPVPMode = (World.single.m_eWorldType == World.Type.PVP && Info.isBotPVP);
        if (isMultiPVP) {
            GameObject objMyPing = GameObject.Instantiate(objUIPrefab);
            objMyPing.name = "Wifi";
            objMyPing.transform.SetParent(imgPortrait[0].transform, false);
            objMyPing.transform.localPosition = new Vector3(70, -30);
            Ping ping = objMyPing.GetComponent<Ping>();
            ping.SetMe();

            if (isBotPVPMode) {
                ping.SelfPing(true);
            }
            else {
                foreach (UnitBattle ubPlayer in World.single.heroes) {
                    if (!ubPlayer) {
                        continue;
                    }
                    dicPingUI.Add(ubPlayer.GetNetCharUID(), ping);
                }
            }
        }

        if (isPVP) {
            GameObject objEnemyPing = GameObject.Instantiate(objUIPrefab);
            objEnemyPing.name = "Wifi";
            objEnemyPing.transform.SetParent(imgPortraitEnemy[0].transform, false);
            objEnemyPing.transform.localPosition = new Vector3(-70, -30);
            Ping ping2 = objEnemyPing.GetComponent<Ping>();
            if (isBotPVPMode) {
                ping2.Refresh(0);
            }
            else {
                foreach (UnitBattle ubEnemy in World.single.enemies) {
                    if (!ubEnemy)
                        continue;
                    dicPingUI.Add(ubEnemy.GetNetCharUID(), ping2);
                }
            }
        }

        if (isRaid) {
            for (int i = 0; i < uiParty.Length; i++) {
                // Stops once the heroesEx groups run out. With 2 groups and 3 frames, only frames
                // 0 and 1 get a ping.
                if (World.single.heroesEx.Count - 1 < i) break;

                GameObject objMyPing = GameObject.Instantiate(objUIPrefab);
                objMyPing.name = "Wifi";
                objMyPing.transform.SetParent(uiParty[i].m_imgChar.transform, false);
                objMyPing.transform.localPosition = new Vector3(45, -30);

                foreach(UnitBattle ub in World.single.heroesEx[i]) {
                    if (!ub)
                        continue;
                    dicPingUI.Add(ub.GetNetCharUID(), objMyPing.GetComponent<Ping>());
                }
            }
        }
    }

    /// <summary>
    /// Updates the widget for this UID. UIDs that were never mapped are ignored.
    /// </summary>
    public void SetPing(long net_uid, byte ping) {
        Ping p;
        if (dicPingUI.TryGetValue(net_uid, out p)) {
            p.Refresh(ping);
        }
    }

    /// <summary>
    /// Stops the widget for this UID. Unknown UIDs are ignored.
    /// </summary>
    public void StopPing(long net_uid) {
        Ping p;
        if (dicPingUI.TryGetValue(net_uid, out p)) {
            p.Stop();
        }
    }

    /// <summary>
    /// Moves the timer to x = RAID_X_TIME and widens the enemies panel for the boss gauge. It then
    /// sets up the boss frame and party frames for the current raid kind.
    /// </summary>
    public void initRaidUI_After_All_AddUnits() {
        RectTransform tr1 = (RectTransform)objTime.transform;
        tr1.anchoredPosition = new Vector2(RAID_X_TIME, 0);
        RectTransform tr2 = (RectTransform)objEnemies.transform;
        tr2.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, HP_GAUGE_BOSS + 90);

        if((UnityEngine.Object)uiEnemyHPFrame != null) {
            switch (World.single.m_eWorldType) {
                // Normal raid: boss from the raid table, party frames 0 and 1 shown, boss HP
                // starts full.
                case World.Type.Raid: {
                        JDictRaidInfo raidInfo = Info.Raid.GetRaidInfo(PageRaid.playRaidID);
                        if (raidInfo != null)
                            uiEnemyHPFrame.SetRaidBoss(raidInfo.m_sBossID);

                        uiParty[0].gameObject.SetActive(true);
                        uiParty[1].gameObject.SetActive(true);

                        uiEnemyHPFrame.SetHPRate(1.0f, EPotEff.None);
                    }
                    break;
                // Guild raid: raidUsers entry i is shown on frame i-1 when that user has units.
                // For example, 3 users with units show frames 0 and 1. Boss HP starts from the
                // stored remaining HP rather than full.
                case World.Type.GuildRaid: {
                        JDictGuildRaidInfo raidInfo = Info.Raid.GetGuildRaidInfo(PageSelectZone.playGuildRaidID);
                        if (raidInfo != null)
                            uiEnemyHPFrame.SetRaidBoss(raidInfo.m_sBossID);

                        for (int i = 0; i < Info.raidUsers.Count; ++i) {
                            if (i == 0) //자신은 뺌
                                continue;
                            if(Info.raidUsers[i].m_listUnitList.Count > 0)
                                uiParty[i - 1].gameObject.SetActive(true);
                        }

                        uiEnemyHPFrame.SetHPRate(PageSelectZone.curGuildRaidRemainHP, EPotEff.None);
                    }
                    break;
                // World raid: the boss is set only when the static boss ID is not -1. Party frames
                // are shown as for guild raid, and boss HP starts full.
                case World.Type.WorldRaid: {
                        if (Info.Statics.m_sWorldRaidBossID != -1)
                            uiEnemyHPFrame.SetRaidBoss(Info.Statics.m_sWorldRaidBossID);

                        for (int i = 0; i < Info.raidUsers.Count; ++i) {
                            if (i == 0) //자신은 뺌
                                continue;
                            if (Info.raidUsers[i].m_listUnitList.Count > 0)
                                uiParty[i - 1].gameObject.SetActive(true);
                        }

                        uiEnemyHPFrame.SetHPRate(1.0f, EPotEff.None);
                    }
                    break;
            }
        }

        // Only the first enemy portrait stays visible for the single boss.
        imgPortraitEnemy[1].transform.parent.gameObject.SetActive(false);
        imgPortraitEnemy[2].transform.parent.gameObject.SetActive(false);

        // cnt advances only when a frame is filled, so party users are packed into frames in list
        // order. Users with no units and the player's own account are skipped, and filling stops
        // once every frame is used. Each filled frame shows its user's first unit and hides its
        // "Out" marker.
        int cnt = 0;
        for (int i = 0; i < Info.raidUsers.Count; ++i) {
            //파티원만 set
            //나는 뺌
            if (cnt >= uiParty.Length || Info.raidUsers[i].m_listUnitList.Count <= 0 || Info.isMyAccount(Info.raidUsers[i]))
                continue;

            uiParty[cnt].frametype = EHPFrame.RaidParty;
            uiParty[cnt].SetUser(Info.raidUsers[i].m_sAccountLv, Info.raidUsers[i].m_strNick);
            uiParty[cnt].SetUnit(Info.raidUsers[i].m_listUnitList[0], Info.raidUsers[i].m_sDBIdx);
            
            Image imgOut = Any.CHILD<Image>(uiParty[cnt].transform, "Out");
            if (imgOut) {
                imgOut.gameObject.SetActive(false);
            }
            cnt++;
        }

        ActiveRaidDmgMeter(true);
    }

    /// <summary>
    /// Every party frame showing the tagged-out character switches to the tagged-in unit and UID.
    /// </summary>
    public void TagPartyUI(long tagOutNetUID, long taginNetUID, short tagInUnitID) {
        foreach (UIUnitHPFrame hpframe in uiParty) {
            if (hpframe.netCharUID == tagOutNetUID) {
                hpframe.SetPortrait(tagInUnitID, taginNetUID);
            }
        }
    }


    /// <summary>
    /// The boss UID updates the boss frame with no effect. Any other UID updates the first party
    /// frame with that UID and passes effType on.
    /// </summary>
    public void SetRaidHPRate(long nNetCharUID, float fHPRate, EPotEff effType) {
        if(World.single != null && nNetCharUID == World.single.raidBoss.GetNetCharUID()) {
            if(uiEnemyHPFrame != null)
                uiEnemyHPFrame.SetHPRate(fHPRate, EPotEff.None);
        }
        else {
            foreach(UIUnitHPFrame hpframe in uiParty) {
                if(hpframe.netCharUID == nNetCharUID) {
                    hpframe.SetHPRate(fHPRate, effType);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Yes sends the "back_scene" command, which ExcuteCommand handles for raid by requesting the
    /// boss list.
    /// </summary>
    public void EscapeRaid() {
        PageMsgBox pm = PageMgr.AddMsgBox();
        pm.SetTitle(STR.Get("UI0000"));
        pm.SetText(STR.Get("UI0002"));
        pm.SetBtnYes(STR.Get("UI0004"), "back_scene");
        pm.SetBtnNo(STR.Get("UI0005"), null);
    }

    /// <summary>
    /// For each party frame showing one of the leaving user's characters: HP is set to 0, the
    /// portrait is cleared, its ping is stopped and the "Out" marker is shown.
    /// </summary>
    public void RaidLeaveUser(JBossUserInfo userLeave) {
        for(int i=0; i<uiParty.Length; ++i) {
            if(uiParty[i] == null) 
                continue;
            if (userLeave.listNetCharUIDs.Contains(uiParty[i].netCharUID)) {
                uiParty[i].SetHPRate(0, EPotEff.None);
                uiParty[i].SetPortrait(-1, 0);

                StopPing(uiParty[i].netCharUID);

                Image imgOut = Any.CHILD<Image>(uiParty[i].transform, "Out");
                if (imgOut) {
                    imgOut.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Resets the meter for raid data and keeps it visible only in raid-type worlds.
    /// </summary>
    public void InitRaidDmgMeter() {
        if(uiDmgMeter == null) 
            return;

        uiDmgMeter.InitRaid();
        if(World.single) uiDmgMeter.gameObject.SetActive(World.single.CheckTypeRaid());
    }

    public void RefreshRaidDmgMeter(long nNetCharUID, float add_dmg) {
        if(uiDmgMeter != null)
            uiDmgMeter.RefreshRaid(nNetCharUID, add_dmg);
    }

    /// <summary>
    /// Returns an empty list without a meter, so callers can iterate without a null check.
    /// </summary>
    public List<JBossUserDmgInfo> GetListRaidDmgInfo() {
        if (uiDmgMeter != null)
            return uiDmgMeter.GetRaidDmgInfo();
        return new List<JBossUserDmgInfo>();
    }

    /// <summary>
    /// Without a meter, a new empty RaidUserUnitInfo is returned.
    /// </summary>
    public DamageMeter.RaidUserUnitInfo GetRaidUserUnitInfo(short sDBIdx, int nAccountUID) {
        if (uiDmgMeter != null)
            return uiDmgMeter.GetRaidUserUnitInfo(sDBIdx, nAccountUID);
        return new DamageMeter.RaidUserUnitInfo();
    }

    public void ActiveRaidDmgMeter(bool bActive) {
        if (uiDmgMeter != null)
            uiDmgMeter.gameObject.SetActive(bActive);
    }

    public override void UpdateFocus() {
        base.UpdateFocus();
    }

    public GameObject objSubtitle;
    public CanvasGroup groupShadow;
    public CanvasGroup groupIcons;
    public Text textNick;
    public Text textName;

    /// <summary>
    /// Subtitle timeline in seconds unless noted. The nick line flows for 2.5 s and the name line
    /// starts 0.2 s later, so the total is 2.7 s. Each line slides 1000 px in during its first 0.3
    /// s and out during its last 0.3 s. Alpha ramps take 0.2 s. The shadow fades out over the last
    /// 0.4 s. SUB_NICK_FLOW and SUB_NAME_FLOW are drift distances in pixels.
    /// </summary>
    static float SUB_GAP = 0.2f;
    static float SUB_REST_TIME = 0.4f;
    static float SUB_HUIK_TIME = 0.3f;
    static float SUB_ALPHA_TIME = 0.2f;
    static float SUB_FLOW_TIME = 2.5f;
    static float SUB_TOTAL_TIME = SUB_GAP + SUB_FLOW_TIME;
    static float SUB_NICK_FLOW = 100;
    static float SUB_NAME_FLOW = -150;
    static float SUB_OUT = 1000;
    static float SUB_FADE_OUT = 0.4f;

    /// <summary>
    /// Incremented by each AnimateSubtitle. An older run sees a different value after its next
    /// frame and stops, leaving the newer one in charge.
    /// </summary>
    int idSubtitle = 0;

    public void StartSubtitle(DictUnitInfo info, float rest_time = -1f) {
        StartSubtitle(info.m_strNick, info.m_strName, rest_time);
    }

    /// <summary>
    /// A rest_time of -1 means use the default 0.4 s delay before the subtitle appears.
    /// </summary>
    public void StartSubtitle(string nick, string name, float rest_time = -1f) {
        textNick.text = nick;
        textName.text = name;
        if (rest_time == -1f) {
            rest_time = SUB_REST_TIME;
        }
        StartCoroutine(AnimateSubtitle(rest_time));
    }

    /// <summary>
    /// Waits rest_time in unscaled time, then shows the subtitle tilted 10° with both texts and the
    /// shadow transparent. The texts' y positions are kept, and only x is animated. The flash sound
    /// plays at once and again when the name line begins.
    /// </summary>
    IEnumerator AnimateSubtitle(float rest_time) {
        idSubtitle++;
        int id = idSubtitle;
        float elapsed = 0f;
        while (elapsed < rest_time) {
            elapsed += Time.unscaledDeltaTime;
            yield return null;
        }
        objSubtitle.transform.localEulerAngles = new Vector3(0f, 0f, 10f);
        objSubtitle.SetActive(true);
        Color colNick = textNick.color;
        colNick.a = 0f;
        textNick.color = colNick;
        Color colName = textName.color;
        colName.a = 0f;
        textName.color = colName;
        float yNick = textNick.rectTransform.anchoredPosition.y;
        float yName = textName.rectTransform.anchoredPosition.y;
        groupShadow.alpha = 0f;
        elapsed = 0f;
        bool soundB = true;
        SoundContainer.single.Play("flash", 1.4f,true);
        while (elapsed < SUB_TOTAL_TIME) {
            elapsed += Time.unscaledDeltaTime;
            if (elapsed > SUB_GAP&&soundB)
            {
                soundB = false;
                SoundContainer.single.Play("flash", 1.4f,true);
            }
            if (elapsed < SUB_FLOW_TIME) {
                // The nick drifts linearly from -200 to 0 (xFlow -100..100, minus 100). xHuik adds
                // a slide from -1000 to 0 over the first 0.3 s and 0 to +1000 over the last 0.3 s.
                // At 0.15 s: xFlow ≈ -88 and xHuik = (sin(π/4) - 1)·1000 ≈ -293, so x ≈ -481.
                float rateNickFlow = Mathf.Min(1f, elapsed / SUB_FLOW_TIME);
                float xFlow = SUB_NICK_FLOW * (rateNickFlow * 2f - 1f);
                float xHuik = 0f;
                if (elapsed > SUB_FLOW_TIME - SUB_HUIK_TIME) {
                    xHuik = (elapsed - SUB_FLOW_TIME + SUB_HUIK_TIME) / SUB_HUIK_TIME;
                    xHuik = Mathf.Sin(xHuik * Mathf.PI * 0.5f);
                    xHuik = xHuik * SUB_OUT;
                }
                else if (elapsed < SUB_HUIK_TIME) {
                    xHuik = elapsed / SUB_HUIK_TIME;
                    xHuik = Mathf.Sin(xHuik * Mathf.PI * 0.5f) - 1f;
                    xHuik = xHuik * SUB_OUT;
                }
                textNick.rectTransform.anchoredPosition = new Vector2(xFlow + xHuik - SUB_NICK_FLOW, yNick);
                // Fades in at elapsed/0.2 at the start and fades from 1 to 0 over the last 0.2 s
                // of the nick's flow.
                float alpha = 1f;
                if (elapsed > SUB_FLOW_TIME - SUB_ALPHA_TIME) {
                    alpha -= (elapsed - (SUB_FLOW_TIME - SUB_ALPHA_TIME)) / SUB_ALPHA_TIME;
                }
                else if (elapsed < SUB_FLOW_TIME) {
                    alpha = elapsed / SUB_ALPHA_TIME;
                }
                colNick.a = alpha;
                textNick.color = colNick;                
            }

            // The name uses the same curves shifted by SUB_GAP. The drift runs from +150 to -150
            // plus a fixed 45 offset, and xHuik is subtracted, so the name enters from the right
            // and leaves to the left.
            float elapsedName = elapsed - SUB_GAP;
            if (elapsedName >= 0f && elapsedName < SUB_FLOW_TIME) {
                float rateNameFlow = Mathf.Min(1f, elapsedName / SUB_FLOW_TIME);
                float xFlow = SUB_NAME_FLOW * (rateNameFlow * 2f - 1f);
                float xHuik = 0f;
                if (elapsedName > SUB_FLOW_TIME - SUB_HUIK_TIME) {
                    xHuik = (elapsedName - SUB_FLOW_TIME + SUB_HUIK_TIME) / SUB_HUIK_TIME;
                    xHuik = Mathf.Sin(xHuik * Mathf.PI * 0.5f);
                    xHuik = xHuik * SUB_OUT;
                }
                else if (elapsedName < SUB_HUIK_TIME) {
                    xHuik = elapsedName / SUB_HUIK_TIME;
                    xHuik = Mathf.Sin(xHuik * Mathf.PI * 0.5f) - 1f;
                    xHuik = xHuik * SUB_OUT;
                }
                textName.rectTransform.anchoredPosition = new Vector2(xFlow - xHuik - SUB_NAME_FLOW * 0.3f, yName);
                float alpha = 1f;
                if (elapsedName > SUB_FLOW_TIME - SUB_ALPHA_TIME) {
                    alpha -= (elapsedName - (SUB_FLOW_TIME - SUB_ALPHA_TIME)) / SUB_ALPHA_TIME;
                }
                else if (elapsedName < SUB_FLOW_TIME) {
                    alpha = elapsed / SUB_ALPHA_TIME;
                }
                colName.a = alpha;
                textName.color = colName;
            }

            // The shadow fades in over the first 0.3 s and out over the last 0.4 s (2.3..2.7 s).
            // The icons group gets the inverse alpha, so icons are hidden while the shadow shows.
            float alphaShadow = 1f;
            if (elapsed < SUB_HUIK_TIME) {
                alphaShadow = elapsed / SUB_HUIK_TIME;
            }
            else if (elapsed > SUB_TOTAL_TIME - SUB_FADE_OUT) {
                alphaShadow = 1f - (elapsed - SUB_TOTAL_TIME + SUB_FADE_OUT) / SUB_FADE_OUT;
            }
            groupShadow.alpha = alphaShadow;
            groupIcons.alpha = 1f - alphaShadow;

            // After the initial 10° tilt, the tilt follows 4° + 6°·progress, reaching 10° at the
            // end.
            float rateRot = elapsed / SUB_TOTAL_TIME;
            objSubtitle.transform.localEulerAngles = new Vector3(0f,0f, 4f+ rateRot*6f);

            yield return null;
            // A newer subtitle has started, so this run hides its texts, shadow and icons and
            // exits. It does not deactivate objSubtitle, which the newer run is using.
            if (id != idSubtitle) {
                colName.a = 0f;
                colNick.a = 0f;
                textName.color = colName;
                textNick.color = colNick;
                groupShadow.alpha = 0f;
                groupIcons.alpha = 0f;
                yield break;
            }
        }
        // A normal finish restores the icons and hides the subtitle.
        groupIcons.alpha = 1f;
        objSubtitle.SetActive(false);
    }

    /// <summary>
    /// Most recently enabled instance. OnDestroy clears it only if it still points at the object
    /// being destroyed, so an older page cannot null out a newer one.
    /// </summary>
    public static PagePlayDungeon obj;

    protected override void OnEnable() {
        base.OnEnable();
        obj = this;
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        if (obj == this) {
            obj = null;
        }
    }

    public Image imgSkillEnergy;
    public Image[] imgPortrait;
    public Image[] imgPortraitSkillEnergy;
    public Image[] imgPortraitEnemy;
    public Text textSkillEnergy;
    public Text textLog;
    public Button btnMenu;
    public GameObject objEnemies;
    public GameObject objEnemiesTeam;
    public GameObject objAuto;
    public GameObject objAutoRevial;
    public GameObject objGetGold;
    public GameObject objGetItem;
    public GameObject objResultStar;
    public Text txtGoldAmount;
    public Text txtItemAmount;
    public Text txtResultStar;
    public Image[] imgStars;
    public GUIMagicEffect guiBuffList;
    public ToggleAuto tggAuto;
    public ToggleAuto tggAutoRevial;
    public GameObject prefab_minimap;
    public CanvasGroup portraitTag;

    /// <summary>
    /// Stores the tag panel's resting position, moves it 300 px left, and blocks clicks until
    /// AnimateTagBtn finishes sliding it back in.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        RectTransform rt = (RectTransform)portraitTag.transform;
        portraitTagOriPos = rt.anchoredPosition;
        rt.anchoredPosition += Vector2.right * -300;
        portraitTag.blocksRaycasts = false;
        _SnapTagBtn();
    }

    private List<string> log = new List<string>();
    
    /// <summary>
    /// One checker per friendly portrait that has a SkillEnergyChecker. RefreshSkillButton tints
    /// them.
    /// </summary>
    private List<SkillEnergyChecker> tagSkillEnergyChecker = new List<SkillEnergyChecker>();
    private Vector2 portraitTagOriPos = Vector2.zero;
    /// <summary>
    /// Each found checker gets the tag energy cost and a 1-based counter that counts only portraits
    /// with a checker. Portrait skill-energy bars are shown only in HeltantDef, and the tag panel
    /// slide-in starts here.
    /// </summary>
    protected override void Start() {
        base.Start();
        int iLog = 1;
        for (int i = 0; i < imgPortrait.Length; i++) {
            SkillEnergyChecker secEnergy = imgPortrait[i].transform.parent.GetComponent<SkillEnergyChecker>();
            if (secEnergy != null) {
                secEnergy.Set(Info.Statics.m_fSkillEnergyTag, iLog);
                tagSkillEnergyChecker.Add(secEnergy);
                iLog++;
            }
        }

        if (imgPortraitSkillEnergy != null) {
            bool on = World.single && World.single.m_eWorldType == World.Type.HeltantDef;
            for (int i=0; i<imgPortraitSkillEnergy.Length; ++i) {
                if (imgPortraitSkillEnergy[i] == null)
                    continue;
                imgPortraitSkillEnergy[i].transform.parent.gameObject.SetActive(on);
            }
        }
        StartCoroutine(AnimateTagBtn());
    }

    /// <summary>
    /// In PVP, returns "nick,league,score" for the player, or the matched opponent's values; the
    /// enemy side is empty when there is no match info. In other modes, only the friendly side gets
    /// the account nick. Everything else returns an empty string.
    /// </summary>
    public string GetUserNick(bool friendly) {
        World.Type type = (World.Type)World.single.m_eWorldType;
        switch (type) {
            case World.Type.PVP: {
                    StringBuilder sb = new StringBuilder();
                    if (friendly) {
                        sb.AppendFormat("{0},{1},{2}", Info.jAccountInfo.m_strNick,
                                                    Info.lenusMyRankInfo.m_byLeague,
                                                    Info.lenusMyRankInfo.m_nScore);
                    }
                    else if (Info.lenusMatchingInfo != null) {
                        sb.AppendFormat("{0},{1},{2}", Info.lenusMatchingInfo.GetName(),
                                                    Info.lenusMatchingInfo.m_byLeague,
                                                    Info.lenusMatchingInfo.m_nScore);
                    }
                    return sb.ToString();
                }
            default:
                if (friendly) {
                    return Info.jAccountInfo.m_strNick;
                }
                break;
        }

        return string.Empty;
    }

    /// <summary>
    /// Chooses which panels are visible for the world type. The enemies panel is shown for PVP-like
    /// modes, raids and Lenus-map replays. The team panel is shown only in EternityForest, and
    /// auto-revive only in Raid. Gold, item and star panels show only in a non-tutorial, non-lobby
    /// Stage.
    /// </summary>
    public void SetButtonActive() {

        objEnemies.SetActive(World.single.m_eWorldType == World.Type.PVP ||
                           World.single.m_eWorldType == World.Type.Abyss ||
                           World.single.m_eWorldType == World.Type.TWR_Abyss ||
                           World.single.m_eWorldType == World.Type.GuildWarPVP ||
                           World.single.m_eWorldType == World.Type.LenusAI ||
                           (World.single.m_eWorldType == World.Type.Replay && (Watcher.replay != null && Watcher.replay.map=="FieldLenus")) ||
                           World.single.CheckTypeRaid());
        if (objEnemiesTeam != null) {
            objEnemiesTeam.SetActive(World.single.m_eWorldType == World.Type.EternityForest);
        }
        if (objAutoRevial) {
            objAutoRevial.SetActive(World.single.m_eWorldType == World.Type.Raid);
        }

        bool toogleStage = !World.single.isLbyBattle && 
                            (int)World.single.m_eWorldType == (int)World.Type.Stage &&
                            !World.single.isTutorial;

        if (objGetGold) {
            objGetGold.SetActive(toogleStage);
        }
        if (objGetItem) {
            objGetItem.SetActive(toogleStage);
        }
        if (objResultStar) {
            objResultStar.SetActive(toogleStage);
        }
        
        // Guild raid before the boss starts: gold and item are hidden, and the star panel is
        // re-centred on the gold panel's slot. For gold x 100, width 120 and star width 160, the
        // star x becomes 80. The buff list then moves right by however far the star panel moved.
        if (World.partyType == PartyType.GuildRaid && !Info.isStartGuildRaidBoss) {
            objGetGold.SetActive(false);
            objGetItem.SetActive(false);

            RectTransform rt1 = (RectTransform)objGetGold.transform;
            RectTransform rt2 = (RectTransform)objResultStar.transform;
            float px = rt2.anchoredPosition.x;
            rt2.anchoredPosition = new Vector2(rt1.anchoredPosition.x - (rt2.rect.width - rt1.rect.width) * 0.5f, rt2.anchoredPosition.y);
            px = Mathf.Abs(px - rt2.anchoredPosition.x);

            RectTransform rt3 = (RectTransform)guiBuffList.transform;
            rt3.anchoredPosition = new Vector2(rt3.anchoredPosition.x + px, rt3.anchoredPosition.y);
        }
        else if (World.partyType == PartyType.HeltantDef && PageHeltantDefence.isAtkDun) {
            objGetGold.SetActive(false);
            objGetItem.SetActive(false);
            objResultStar.SetActive(false);
        }

        // Tutorial escape opens a confirm box whose yes button runs back_scene. Raid escape runs
        // escape_raid.
        if (World.single.isTutorial)
        {
            cmdEscape = "+MsgBox,Title:UI0000,Text:UI1149,BtnYes:UI0004/back_scene,BtnNo:UI0005";
        }else
        if (World.single.CheckTypeRaid()) {
            cmdEscape = "escape_raid";
        }
    }

    /// <summary>
    /// Shows enemy buff icons at the guild raid level, but only before the guild raid boss starts.
    /// </summary>
    public void SetUIEnemyBuff() {
        if (World.partyType == PartyType.GuildRaid && !Info.isStartGuildRaidBoss) {
            guiBuffList.SetUIBuff(World.single.allEnemyBuffID, (int)PageSelectZone.playGuildRaidLv);
        }
    }

    public void ExcuteCmdEscape() {
        ExcuteCommand(cmdEscape);
    }

    /// <summary>
    /// During a lobby battle the only change is remapping "&gt;SelectZone" to "&gt;GreatMazeField"
    /// before the base handles it. Otherwise escape_raid opens the confirm box and is still passed
    /// on to the base. back_scene gets mode-specific handling: PVP, Raid and tutorial return early,
    /// while guild-war PVP and other modes fall through to the base.
    /// </summary>
    public override void ExcuteCommand(string cmd) {
        if (Info.curLbyBattle.isStart) {
            switch (cmd) {
                case ">SelectZone":
                    cmd = ">GreatMazeField";
                    break;
            }
        } else {
            if (cmd == "escape_raid") {
                EscapeRaid();
            }
            else if (cmd == "back_scene") {
                switch (World.single.m_eWorldType) {
                    // PVP: reports a lost finish over P2P if connected, otherwise asks for the
                    // Lenus list. Either way the leave flag is set, and the base handler is
                    // skipped.
                    case World.Type.PVP: {
                            if (JP2PClient.Obj.IsConnected()) {
                                World.single.SendPVPFinishREQ(false);
                            }
                            else {
                                JNetClient.Obj.LenusList_REQ();
                            }
                            Info.leaveLenusBattle = true;
                        }
                        return;
                    // Guild-war PVP: sends each remaining enemy's HP rate keyed by unit UID, then
                    // falls through to the tutorial check and the base handler.
                    case World.Type.GuildWarPVP: {
                            Dictionary<long, float> update_hp = new Dictionary<long, float>();
                            for(int i=0; i<World.single.enemies.Length; ++i) {
                                UnitBattle enemy = World.single.enemies[i];
                                if (enemy == null)
                                    continue;
                                float rate = enemy.GetCurHPRate(null, false);
                                update_hp.Add(enemy.unitInfo.m_nUnitUID, rate);
                            }
                            JGuildClient.Obj.GWarBattlePVPFinish_REQ(update_hp);                           
                            JLog.P2P("[GuildWar P2P] Report Finish(Lose)");
                            break;
                        }
                    // Raid with raid auto-battle on: records a gold entry with id -1 and one entry
                    // per reward of the raid's random box, then counts one more run. The boss list
                    // request follows in every raid case.
                    case World.Type.Raid:
                        if (Info.autoBattleInfo.m_bAuto && Info.autoBattleInfo.m_eType == JClass.EContentType.eRaid) {
                            JDictRaidInfo raidInfo = Info.Raid.GetRaidInfo(PageRaid.playRaidID);
                            JDictRandomBoxInfo randomBoxInfo = new JDictRandomBoxInfo();
                            if (Info.RandomBox.GetRandomBoxInfo(raidInfo.m_sRewardRandomBoxID, ref randomBoxInfo)) {
                                Info.autoBattleInfo.SetReward(EMoneyType.eGold, 0, -1);
                                for (int i = 0; i < randomBoxInfo.m_listRandomBoxRewardInfo.Count; ++i) {
                                    Info.autoBattleInfo.SetReward((EMoneyType)randomBoxInfo.m_listRandomBoxRewardInfo[i].m_byRewardType, 0, randomBoxInfo.m_listRandomBoxRewardInfo[i].m_sRewardID);
                                }
                                Info.autoBattleInfo.m_nCurCount++;
                            }
                        }

                        JNetClient.Obj.BossList_REQ();

                        return;
                }

                // Tutorials report the finish after 0.2 s instead of using the base handler.
                if(World.single.isTutorial) {
                    StartCoroutine(World.single.DelayedReportFinish(true, 0.2f, true));
                    return;
                }
            }
        }
        base.ExcuteCommand(cmd);
    }

    /// <summary>
    /// Index 0 sizes the main energy bar to rate × 338. Indexes 1 and 2 fill the side-portrait bar
    /// i-1 at half the rate. Other indexes and missing bars are ignored.
    /// </summary>
    public void RefreshSkillEnergy(int i,float rate) {
        if (i < 0 || i > 2) {
            return;
        }
        if (i == 0) {
            imgSkillEnergy.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rate * ST_GAUGE_WIDTH);
            return;
        }
        int idx = i - 1;
        if (imgPortraitSkillEnergy == null || 
            idx >= imgPortraitSkillEnergy.Length || 
            imgPortraitSkillEnergy[idx] == null) {
            return;
        }
        imgPortraitSkillEnergy[idx].fillAmount = rate * 0.5f; //Skill bar same width size by 50%
    }

    public void RefreshSkillButton(float curSkillEnergy, float maxSkillEnergy) {

        // Floors both numbers for the label: 37.8 of 100 shows "37 / 100".
        float rateSkillEnergy = curSkillEnergy / maxSkillEnergy;
        RefreshSkillEnergy(0,rateSkillEnergy);

        textSkillEnergy.text = Mathf.FloorToInt(curSkillEnergy).ToString() + " / " + Mathf.FloorToInt(maxSkillEnergy).ToString();

        foreach (SkillButton skillbtn in dicSkillBtn.Values) {
            skillbtn.RefreshButtonColor();
        }

        //Skill Energy tag bar
        if (World.single && World.single.m_eWorldType == World.Type.HeltantDef) {
            return;
        }
        // Outside HeltantDef, each tag portrait's images turn white when its checker passes and
        // grey when it does not.
        for (int i = 0; i < tagSkillEnergyChecker.Count; i++) {
            Color col = tagSkillEnergyChecker[i].Check(true) ? Color.white : Color.grey;
            foreach (Image img in tagSkillEnergyChecker[i].GetComponentsInChildren<Image>()) {
                img.color = col;
            }
        }
    }

    /// <summary>
    /// Points the main buff effect at the main hero, then updates three friendly portrait slots.
    /// Slots beyond the hero count are hidden. The sprite is swapped only when it differs. Side
    /// slots 1 and 2 refresh their HP and energy fills, and a dead hero is greyed with its energy
    /// shown as 0.
    /// </summary>
    public void ChangePortrait() {
        if (World.single) {
            magic_effects[0].owner = World.mainHero;
            RefreshBuffIcon(0);
        }
        for (int i = 0; i < 3; ++i) {
            if (i >= World.single.heroes.Length) {
                imgPortrait[i].transform.parent.gameObject.SetActive(false);
            }
            else {
                UnitBattle ub = World.single.heroes[i];
                DictUnitInfo di = ub.info;
                Sprite sprite = TexContainer.single.GetSprite(di.m_strIcon + "_r");
                if (imgPortrait[i].sprite != sprite) {
                    imgPortrait[i].sprite = sprite;
                }
                if (i > 0) {
                    var img = Any.CHILD<Image>(imgPortrait[i].transform.parent, "HPFrame/Fill");
                    if (img) {
                        img.fillAmount = ub.GetCurHPRate(null, false) * 0.5f;   //Skill bar same width size by 50%
                    }
                    RefreshSkillEnergy(i, ub.GetCurSkillEnergyRate());
                    if (ub.GetCurHPRate(null, false) <= 0f) {
                        imgPortrait[i].material = new Material(Shader.Find("UI/Grey"));
                        imgPortrait[i].color = Color.white;
                        RefreshSkillEnergy(i, 0f);
                    }               
                }
            }
        }
    }

    /// <summary>
    /// Enemy counterpart of ChangePortrait: buff owner is enemy 0, slots beyond the enemy count are
    /// hidden, and side slots refresh only the HP fill.
    /// </summary>
    public void ChangePortraitEnemy() {
        if (World.single) {
            magic_effects[1].owner = World.single.enemies[0];
            RefreshBuffIcon(1);
        }
        for (int i = 0; i < 3; ++i) {
            if (i >= World.single.enemies.Length) {
                imgPortraitEnemy[i].transform.parent.gameObject.SetActive(false);
            }
            else {
                UnitBattle ub = World.single.enemies[i];
                DictUnitInfo di = ub.info;
                Sprite sprite = TexContainer.single.GetSprite(di.m_strIcon + "_r");
                if (imgPortraitEnemy[i].sprite != sprite) {
                    imgPortraitEnemy[i].sprite = sprite;
                }
                if (i > 0) {
                    var img = Any.CHILD<Image>(imgPortraitEnemy[i].transform.parent, "HPFrame/Fill");
                    if (img) {
                        img.fillAmount = ub.GetCurHPRate(null, false) * 0.5f;   //Skill bar same width size by 50%
                    }
                }
            }
        }
    }

    /// <summary>
    /// Binds each enemy-list slot to the enemy at the same index, or hides it if there is none.
    /// Resetting the material clears any grey left from a previous unit. Buff effect slots start at
    /// index 2 because 0 and 1 belong to the main portraits. An enemy with unit ID -1 or no
    /// dictionary info ends the whole method, leaving the later slots untouched.
    /// </summary>
    public void SetEnemyInfo() {
        if( World.single.enemies == null ) {
            return;
        }

        for (int i = 0; i < arrEnemy.Length; ++i) {
            if (i >= World.single.enemies.Length || World.single.enemies[i] == null) {
                arrEnemy[i].obj.SetActive(false);
            }
            else {
                UnitBattle ub = World.single.enemies[i];
                JUnitInfo ji = ub.unitInfo;

                if(ji.m_sUnitID == -1) 
                    return;

                DictUnitInfo di = ub.info;
                if (di == null) {
                    return;
                }

                arrEnemy[i].imgPortrait.sprite = TexContainer.single.GetSprite(di.m_strIcon + "_r");
                arrEnemy[i].imgPortrait.material = null;
                arrEnemy[i].uid = ub.uid;

                int idx = i + 2;
                magic_effects[idx].owner = ub;
                RefreshBuffIcon(idx);
            }
        }

        // Every slot except the first ends up hidden. ShowEnemyPortrait reveals them one at a
        // time.
        for (int i=0; i<arrEnemy.Length; ++i) {
            if (i>0) {
                if (arrEnemy[i].obj.activeSelf) {
                    arrEnemy[i].obj.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Only the upper bound is checked.
    /// </summary>
    public void ShowEnemyPortrait(int idx) {
        if (idx >= arrEnemy.Length) {
            return;
        }
        arrEnemy[idx].obj.SetActive(true);
    }

    public void AddTagEffect() {
    }

    /// <summary>
    /// Hides the four clip groups, the minimap in HeltantDef (GameObject.Find only finds active
    /// objects), and the emoticons. ShowUI re-enables only the four clip groups.
    /// </summary>
    public override void HideUI() {
        base.HideUI();

        transform.FindChild("ClipRU").gameObject.SetActive(false);
        transform.FindChild("ClipLU").gameObject.SetActive(false);
        transform.FindChild("ClipCD").gameObject.SetActive(false);
        transform.FindChild("ClipCU").gameObject.SetActive(false);

        if (World.partyType == PartyType.HeltantDef) {
            GameObject pageMiniMap = GameObject.Find("Minimap");
            if(pageMiniMap)
                pageMiniMap.SetActive(false);
        }

        if (null != Emoticons.obj) {
            (Emoticons.obj).gameObject.SetActive(false);
        }
    }

    public override void ShowUI() {
        base.ShowUI();
        transform.FindChild("ClipRU").gameObject.SetActive(true);
        transform.FindChild("ClipLU").gameObject.SetActive(true);
        transform.FindChild("ClipCD").gameObject.SetActive(true);
        transform.FindChild("ClipCU").gameObject.SetActive(true);
    }

    public void HideAutoBtn() {
        if (objAuto) {
            objAuto.SetActive(false);
        }
    }

    /// <summary>
    /// Snaps the tag panel every frame until rateShowAtkBtn reaches 1, then allows clicks on it and
    /// stops.
    /// </summary>
    IEnumerator AnimateTagBtn() {
        while (true) {
            _SnapTagBtn();
            if (rateShowAtkBtn >= 1f) {
                portraitTag.blocksRaycasts = true;
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Moves the panel a fraction rateShowAtkBtn of the remaining distance to its resting spot, so
    /// repeated calls approach it and rate 1 lands exactly. With a -300 offset and rate 0.5, one
    /// call leaves -150. Alpha follows the rate.
    /// </summary>
    void _SnapTagBtn() {
        RectTransform rt = (RectTransform)portraitTag.transform;
        rt.anchoredPosition += (portraitTagOriPos - rt.anchoredPosition) * rateShowAtkBtn;
        portraitTag.alpha = rateShowAtkBtn;
    }

    private static Dictionary<string, int> apc;
    /// <summary>
    /// Collects the icon names of Active and Buff skills across all non-null heroes, keeping
    /// repeats. Without a world or heroes it returns an empty list.
    /// </summary>
    public List<string> GetMyHeroSkillIconNames() {
        List<string> sprNames = new List<string>();

        if (World.single == null || World.single.heroes == null)
            return sprNames;

        foreach (UnitBattle hero in World.single.heroes) {
            if (hero == null)
                continue;

            foreach (JShort sid in hero.info.m_listSkill) {
                DictSkillInfo skill = Info.Skill.Get((short)sid);
                if (skill == null)
                    continue;

                if (skill.m_eType != JDict.SkillType.Active && skill.m_eType != JDict.SkillType.Buff) {
                    continue;
                }

                sprNames.Add(skill.m_strIcon);
            }
        }

        return sprNames;
    }

    /// <summary>
    /// Trims from the front while more than 10 entries remain, then appends, so the log holds at
    /// most 11 lines. The text shows them oldest first, joined by newlines.
    /// </summary>
    public void AddLog(string text) {
        while (log.Count > 10) {
            log.RemoveAt(0);
        }
        log.Add(text);
        string joined = string.Empty;
        foreach (string logsingle in log) {
            if (joined.Length > 0) {
                joined += "\n";
            }
            joined += logsingle;
        }
        textLog.text = joined;
        textLog.gameObject.SetActive(true);
    }
}
