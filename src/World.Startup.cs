/*
 * Sets up and tears down a battle field around one World component. Start is a coroutine that
 * waits for the loading screen and the dictionary tables, then additively loads the camera scene
 * and the field scene. Between those loads it resolves mode-specific dungeon, raid, tower or
 * forest info, the enemy abnormal-state ratio and the HP multiplier. After the field loads it
 * applies lighting, runs a mode routine, places the party, picks music, syncs loading with
 * networked peers and switches to the battle frame rate. cur_dungeon_name and the AddUnit
 * overloads read the info fields that Start fills, so they depend on Start having run that far.
 * OnDestroy and OnApplicationPause reset shared static state and shut down network clients.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using JDictSys;
using UtilSys;
using FenviDex;
using ContainerSys;

public partial class World : MonoBehaviour
{
	/// <summary>
	/// 초기화 부분은 이쪽
	/// </summary>
    IEnumerator Start()
	{
        // Each yield return null resumes on the next frame. The loop ends when the loading page is
        // gone or when its CheckWait returns false.
        Debug.Log("Wait Loading screen show..");
        while( PageLoading.obj != null )
        {
            // 로딩 이미지가 나올 동안 기다림
            if( PageLoading.obj.CheckWait() == false )
            {
                // This leaves the loop while the loading page may still exist. The loop near the
                // end of Start waits for it to disappear.
                break;
            }
            yield return null;
        }

        // Frame cap used while loading. It becomes Info.fpsBattle once loading completes and
        // Info.fpsNormal in OnDestroy.
        Application.targetFrameRate = Info.fpsLoading;
        Debug.Log("<color='#ff3300'>Target fps=" + Application.targetFrameRate + "</color>");

        Debug.Log("Request fieldcamera");
        AsyncOperation asyncLoad;
        // The additive load keeps the current scene alive. Yielding the AsyncOperation suspends
        // Start until the camera scene has loaded, so the FindObjectOfType call below can find
        // FieldCamera.
        asyncLoad = SceneManager.LoadSceneAsync("FieldCamera", LoadSceneMode.Additive);
        yield return asyncLoad;
		// This static flag on UnitBattle is cleared at the start of every battle, so a value from
		// an earlier battle is not kept.
		UnitBattle.moving_after_auto = false;

        // cam and saturation come from the scene loaded just above. If no FieldCamera exists, the
        // GetComponent call throws.
        cam = FindObjectOfType<FieldCamera>();
        saturation = cam.GetComponent<Saturation>();

        // 덱패치안했을 때는 기다리고 있는 곳이 없기에 강제로 대기.
        while (DictMgrUnity.single == false)
        {
            yield return null;
        }

        // 사전 기다림
        Debug.Log("Wait dict loading..");
        // The dictionary is polled once per frame. Everything after this reads tables through
        // Info, so this wait must come first.
        while (DictMgrUnity.single.IsCompleteLoad() == false)
        {
            yield return null;
        }

		_ReserveTitle();

        // 월드 레이드 필드
		switch( m_eWorldType )
		{
		// 배틀과 래드는 보유한 AP 체크
		case Type.Battle:
            // Normally the dungeon is the one chosen in Info.curSelectedDunID. A Heltant defence
            // party uses PageHeltantDefence.enterDunID instead.
            short dunID = Info.curSelectedDunID;
            if (partyType == PartyType.HeltantDef)
            {
                dunID = PageHeltantDefence.enterDunID;
            }
            JDict.JDictDungeonInfo infoDun;
            // If the id is not found, m_infoDungeon and m_curDunType keep whatever values they
            // already had.
            if (Info.Dungeon.m_dictDunInfo.TryGetValue((JShort)dunID, out infoDun))
            {
                m_infoDungeon = infoDun;
                m_curDunType = (JDict.EDunType)infoDun.m_byDunType;
                m_abStateRatio_enemy = (float)infoDun.m_fAbnormalRatio;

                // Labyrinth detail is fetched only for a labyrinth dungeon. The same lookup is
                // used by the LabyrinthField case below.
                if (m_curDunType == JDict.EDunType.eDunLabyrinth)
                {
                    // 라비니스 상세정보
                    m_infoLabyrinth = Info.Labyrinth.GetLabyrinInfo(Info.lbyFieldProg.m_sLbyID);
                }
            }

            // 던전 업적 체크
            short sDunNoHitAchieveType = -1;
            short sDunNoUtilAchieveType = -1;
            // Only normal, elite and hell dungeons assign a pair of achievement types. Every other
            // dungeon type leaves both at -1, which skips the block below.
            switch( m_curDunType )
            {
            case JDict.EDunType.eDunNomal:
                sDunNoHitAchieveType = 1009;
                sDunNoUtilAchieveType = 1006;
                break;

            case JDict.EDunType.eDunElite:
                sDunNoHitAchieveType = 1010;
                sDunNoUtilAchieveType = 1007;
                break;

            case JDict.EDunType.eDunHell:
                sDunNoHitAchieveType = 1011;
                sDunNoUtilAchieveType = 1008;
                break;
            }

            if (sDunNoHitAchieveType != -1 || sDunNoUtilAchieveType != -1)
            {
                // The lines below call AchieveTag.obj right after AddComponent, so they count on
                // adding the component to make obj non-null.
                if (AchieveTag.obj == null)
                {
                    this.gameObject.AddComponent<AchieveTag>();
                }

                // Achievement types are tagged only when the current dungeon is the one
                // Info.GetHighLevelDun returns for this dungeon type. A run of any other dungeon
                // of that type adds nothing. This line reads m_infoDungeon without a null check.
                JDict.JDictDungeonInfo dunInfo = Info.GetHighLevelDun(m_curDunType);
                if (Info.GetAchieveTypeComplete(sDunNoHitAchieveType) == false
                    && dunInfo.m_sDunID == m_infoDungeon.m_sDunID)
                {
                    // The flag is true here and for the PVP type 1012, and false for raid 1002 and
                    // PVP 1001.
                    AchieveTag.obj.AddAchieveType(sDunNoHitAchieveType, true);
                }

                if (Info.GetAchieveTypeComplete(sDunNoUtilAchieveType) == false
                    && dunInfo.m_sDunID == m_infoDungeon.m_sDunID)
                {
                    AchieveTag.obj.AddAchieveType(sDunNoUtilAchieveType, true);
                }
            }

			break;

		case Type.LabyrinthField:
            // 라비니스 상세정보
            m_infoLabyrinth = Info.Labyrinth.GetLabyrinInfo(Info.lbyFieldProg.m_sLbyID);
			break;

		// The raid comes from PageRaid.playRaidID. m_fAbStateRatio is read without a null check on
		// the returned info.
		case Type.Raid:
            m_curDunType = JDict.EDunType.eRaid;

            m_infoRaid = Info.Raid.GetRaidInfo(PageRaid.playRaidID);
            m_abStateRatio_enemy = m_infoRaid.m_fAbStateRatio;

            if (Info.GetAchieveTypeComplete(1002) == false )
            {
                if (AchieveTag.obj == null)
                {
                    this.gameObject.AddComponent<AchieveTag>();
                }
                AchieveTag.obj.AddAchieveType(1002, false);
            }
			break;

        // All four tower variants share the eTower type and the floor info for PageTower.curFloor.
        // Today's magic effect is stored in towerEffInfo.
        case Type.TWR_Battle:
        case Type.TWR_Abyss:
        case Type.TWR_MineRob:
        case Type.TWR_Arena:
            m_curDunType = JDict.EDunType.eTower;
            m_infoTower = Info.Tower.GetFloorInfo(PageTower.curFloor);
            this.towerEffInfo = PageTower.GetTodayMagicEffect();
            break;

		case Type.PVP:
		case Type.LenusAI:
			m_curDunType = JDict.EDunType.eLenus;
			break;

		case Type.Arena:
            m_curDunType = JDict.EDunType.eArena;
			break;

		case Type.Abyss:
			m_curDunType = JDict.EDunType.eAbyss;
			break;

		case Type.MineRob:
			m_curDunType = JDict.EDunType.eMineRob;
			break;

		case Type.Skirmish:
			m_curDunType = JDict.EDunType.eSkirmish;
			break;

        case Type.GuildRaid:
            m_curDunType = JDict.EDunType.eGuildRaid;
            break;

        case Type.WorldRaid:
            m_curDunType = JDict.EDunType.eWorldRaid;
            break;

        case Type.HeltantDef:
            m_curDunType = JDict.EDunType.eHeltantDef;
            break;

        case Type.EternityForest:
            m_curDunType = JDict.EDunType.eEternityForest;
            // The forest info is looked up by the grade chosen on PageEternityForest. AddUnit
            // later reads it for enemy ratios.
            m_infoEternityForest = Info.EternityForest.GetEternityForestInfo(PageEternityForest.enterGrade);
            VBPlugin.Obj.IgaActivity("EternityForest");
            break;
		}

        // This checks partyType, not the world type, so for guild raid and Heltant parties it
        // overrides the m_abStateRatio_enemy value set in the switch above.
        if (partyType == PartyType.GuildRaid)
        {
            m_infoGuildRaid = Info.Raid.GetGuildRaidInfo(PageSelectZone.playGuildRaidID);
            m_infoGuildRaidLv = Info.Raid.GetGuildRaidLvInfo(PageSelectZone.playGuildRaidLv);
            m_abStateRatio_enemy = m_infoGuildRaidLv.m_fAbStateRatio;
        }
        else if (partyType == PartyType.HeltantDef)
        {
            m_infoHeltantDefArea = Info.HeltantDef.GetHeltantDefAreaInfo(PageHeltantDefence.enterZoneIdx);
            m_abStateRatio_enemy = m_infoHeltantDefArea.m_fAbStateRatio;
        }


        // Picks the HP multiplier for the mode from Info.Statics, and unlisted modes get 1.0.
        // LenusAI scales the PVP value: a PVP value of 3.0 and fAIPVPHpRatio of 0.5 give 1.5.
        // GetAdditionalHPRatio reads the result.
        switch (m_eWorldType)
        {
        case Type.Arena:
        case Type.TWR_Arena:
        case Type.Skirmish:
            this.battletype_hpRatio = Info.Statics.m_fHP_Arena;
            break;

        case Type.LettiArena:
            this.battletype_hpRatio = Info.Statics.m_fHP_LettiArena;
            break;

        case Type.Abyss:
        case Type.TWR_Abyss:
            this.battletype_hpRatio = Info.Statics.m_fHP_Abyss;
            break;

        case Type.MineRob:
        case Type.TWR_MineRob:
            this.battletype_hpRatio = Info.Statics.m_fHP_DwarvenMine;
            break;

        case Type.PVP:
            this.battletype_hpRatio = Info.Statics.m_fHP_PVP;
            break;

        case Type.GuildWarPVP:
            this.battletype_hpRatio = Info.Statics.m_fHP_GuildWar;
            break;

        case Type.LenusAI:
            this.battletype_hpRatio = (JFloat)((float)Info.Statics.m_fHP_PVP * Info.fAIPVPHpRatio);
            break;

        case Type.HeltantDef:
            this.battletype_hpRatio = Info.Statics.m_fHP_HeltantDef;
            break;

        case Type.EternityForest:
            this.battletype_hpRatio = Info.Statics.m_fHP_EternityForest;
            break;

        default:
            this.battletype_hpRatio = (JFloat)1.0f;
            break;
        }

        // A Unity object tests false when it is null or destroyed, so this skips the UI calls when
        // no dungeon play page exists.
        if (PagePlayDungeon.obj)
        {
            PagePlayDungeon.obj.SetButtonActive();
            PagePlayDungeon.obj.SetUIEnemyBuff();
        }

        InitAutoState();

		// The effect manager is given the camera transform only after cam has been found above.
		EffectSys.EffManager.single.SetCamera( cam.transform );

        // The name comes from mode info filled in above. An empty name ends Start here, so none of
        // the later setup runs, including the loading completion.
        if (string.IsNullOrEmpty(cur_dungeon_name))
        {
            Debug.LogWarning("Invalid Field name '" + cur_dungeon_name + "'");
            yield break;
        }

        Debug.Log("Load field '" + cur_dungeon_name + "'");
        // 지형 로드 끝까지 기다림
        asyncLoadField = SceneManager.LoadSceneAsync(cur_dungeon_name, LoadSceneMode.Additive);
        // Start resumes only after the field scene has fully loaded. After that, the grid and
        // light lookups below can find objects from that scene.
        yield return asyncLoadField;
		
        // grid can be null. The minimap call checks for that, but AddUnit's placement uses grid
        // without a check.
        grid = FindObjectOfType<FieldGrid>();

        if (m_eWorldType == Type.LabyrinthField || m_eWorldType == Type.HeltantDef)
        {
            if (grid != null)
            {
                grid.AwakeMinimap();
            }
        }

        // FieldLight is expected in the field scene. Sky color, main light and skybox are all
        // taken from it.
        FieldLight flt = FindObjectOfType<FieldLight>();
        colSky = flt.sky;
        mainLight = flt.GetComponent<Light>();

        // 기본 광원은 유닛 레이어(8)도 비추도록
        mainLight.cullingMask |= (1 << 8);

        // Shadow strength is fixed here, whatever the field's light had. The sky color is used as
        // the camera's solid background.
        mainLight.shadowStrength = 0.80f;
        cam.GetComponent<Camera>().backgroundColor = colSky;
        // Stores the light intensity as the field scene set it, after the culling mask change.
        powMainLight = mainLight.intensity;

        RenderSettings.skybox = flt.use_sky_box;

        // Both the Flare child and its FieldFlare component are looked up here. A missing
        // component skips activation, but a missing child would throw first.
        this.flare = cam.transform.FindChild("Flare").GetComponent<FieldFlare>();
        if (this.flare)
        {
            this.flare.Activate(flt.flare);
        }

        RenderSettings.ambientLight = flt.ambient;
        // colRim is static on UnitBase, so the field's rim color reaches every unit.
        UnitBase.colRim = flt.rim;

        // The camera clears with the skybox only when the field supplies one. Otherwise its clear
        // flags are left unchanged.
        if (RenderSettings.skybox)
        {
            cam.GetComponent<Camera>().clearFlags = CameraClearFlags.Skybox;
        }

        // Starts the coroutine named by start_routine_name and waits for it to finish before the
        // heroes array is read below.
        yield return StartCoroutine(start_routine_name);
		
        // 캐릭터 배치
        Info.dictUnitHPRatio.Clear();
        // The HP ratio map is rebuilt for this battle. It records each non-null hero's current HP
        // rate under its unit UID before the hero is queued for placement.
        for( int i=0; i<heroes.Length; ++i )
        {
			if (heroes[i] == null)
				continue;
            // 나중에 부활시 체력 반영을 위해 미리 체력을 저장
            Info.dictUnitHPRatio.Add(heroes[i].unitInfo.m_nUnitUID, heroes[i].GetCurHPRate());

            // Each hero is only reserved for placement here. Actual placement waits for
            // CompletePush further down.
            PartyPool.SearchAndPush(heroes[i].transform);
        }
        
        // 앞에서 PartyPool.SearchAndPush를 실행하면 새로운 배치를 예약
        // 여기서 CompletePush를 호출하지 않으면 실제 배치를 시작하지 않음

		if( PagePlayMaze.obj )
		{
			// 라비니스에서는 BGM 재생하지 않음
		}
		else
		{
            // Random music plays outside the labyrinth page, PVP and raid types. Random.Range with
            // int arguments excludes the upper bound, so idx is 0 to 4.
            if (m_eWorldType != Type.PVP
                && CheckTypeRaid() == false)
            {
                const int iBGMmax = 5;
                string[] music_names = new string[iBGMmax] { "universal.oblivion", "clash.of.power", "argonauts", "burning.arrow", "dragon.lands.hybrid" };

                int idx = Random.Range(0, music_names.Length);
                string musicToPlay = music_names[idx];

                // The tutorial replaces the random pick after it is drawn, so the draw still
                // happens.
                if (isTutorial)
                {       // 튜토리얼일 땐 용의 영토로 통일.
                    musicToPlay = "dragon.lands.hybrid";
                }

                // 래드를 제외하고는 무작위로 BGM 변경
                MusicContainer.single.Play(musicToPlay);
            }
		}

        // Placement starts only now, after every hero was pushed and music was chosen.
        PartyPool.CompletePush();

        AdjustQuality();

        yield return null;

        // 전투 타이틀 페이지
        GameObject objForPool = GameObject.Instantiate(UIContainer.single.Get("popupbattletitle"));
        PageBattleTitle pageForDestroy = objForPool.transform.FindChild("PageBattleTitle").GetComponent<PageBattleTitle>();
        if (pageForDestroy)
        {
            Destroy(pageForDestroy);
        }
        objForPool.AddComponent<AutoPooler>();

        if( PagePlayAtk.obj )
        {
			// Each UI step below is followed by a one-frame yield before the next step runs.
			PagePlayAtk.obj.ShowAtkBtnImmediate( false );
            yield return null;
        }

        if (PagePlayDungeon.obj)
        {
            PagePlayDungeon.obj.InitPingUI();
            yield return null;
        };

        // Emoticon registration is paired with Emoticon.Unregister in OnDestroy.
        Emoticon.AutoRegister();
        ClearPreloadUnit();

        // Tag-in effects are initialised before they are checked.
        InitTagInEff();
        CheckTagInEff();

        // AI cooldowns are refreshed for both sides once placement has been started.
        RefreshAICooltime(friendly: true);
        RefreshAICooltime(friendly: false);

		// In PVP a connection checker is attached to the P2P client. A player match reports that
		// loading is finished, then waits frame by frame until every peer has loaded. Bot PVP
		// skips the wait.
		if(m_eWorldType == Type.PVP)
        {
            if ( JP2PClient.Obj != null )
            {
                this.gameObject.AddComponent<P2PConnectionChecker>().SetClient(JP2PClient.Obj);

                if (!Info.isBotPVP)
                {
                    // 유저가 다 로딩할 때까지 기다림
                    // 정상적인 상태라면 타임아웃으로 스테이지를 나갈 수 없음
                    JP2PClient.Obj.LoadingFinish();
                    Debug.Log("Report loading finish");

                    if (PageLoading.obj)
                    {
                        PageLoading.obj.SetText(STR.Get("UI1483"));
                    }

                    while (JP2PClient.Obj.isAllLoading == false)    // 한명이라도 로딩이 안됐으면.
                    {
                        // If the connection drops during the wait, the Lenus scene is loaded and
                        // Start ends without finishing the rest of the setup.
                        if (JP2PClient.Obj.IsConnected() == false)
                        {
                            PageMgr.LoadScene("Lenus");
                            yield break;
                        }

                        yield return null;
                    }
                }
            }

			// Each PVP achievement type is added only while it is not yet complete. The AchieveTag
			// component is created on first use.
			if( Info.GetAchieveTypeComplete( 1012 ) == false )
			{
				if( AchieveTag.obj == null )
				{
					this.gameObject.AddComponent<AchieveTag>();
				}
                AchieveTag.obj.AddAchieveType(1012, true);
			}

			if( Info.GetAchieveTypeComplete( 1001 ) == false )
			{
				if( AchieveTag.obj == null )
				{
					this.gameObject.AddComponent<AchieveTag>();
				}
                AchieveTag.obj.AddAchieveType(1001, false);
			}
		}
        else if (m_eWorldType == Type.GuildWarPVP)
        {
            // Guild war uses the same report-and-wait handshake as PVP. This loop checks only
            // isAllLoading, with no connection check.
            if (JGuildClient.Obj != null)
            {
                this.gameObject.AddComponent<P2PConnectionChecker>().SetClient(JGuildClient.Obj);

                // 유저가 다 로딩할 때까지 기다림
                // 정상적인 상태라면 타임아웃으로 스테이지를 나갈 수 없음
                JGuildClient.Obj.LoadingFinish();
                Debug.Log("Report loading finish");

                if (PageLoading.obj)
                {
                    PageLoading.obj.SetText(STR.Get("UI1483"));
                }

                while (JGuildClient.Obj.isAllLoading == false)    // 한명이라도 로딩이 안됐으면.
                {
                    yield return null;
                }
            }
        }
        else if (m_eWorldType == Type.Raid)
        {
            // Raid repeats the handshake with the boss client. It too waits only on isAllLoading.
            if (JBossClient.Obj != null)
            {
                this.gameObject.AddComponent<P2PConnectionChecker>().SetClient(JBossClient.Obj);

                // 유저가 다 로딩할 때까지 기다림
                // 정상적인 상태라면 타임아웃으로 스테이지를 나갈 수 없음
                JBossClient.Obj.LoadingFinish();
                Debug.Log("Report loading finish");

                if (PageLoading.obj)
                {
                    PageLoading.obj.SetText(STR.Get("UI1483"));
                }

                while (JBossClient.Obj.isAllLoading == false)    // 한명이라도 로딩이 안됐으면.
                {
                    yield return null;
                }
            }
        }

        if (PageLoading.obj)
        {
            // The loading page is told to finish. The loop further down waits until
            // PageLoading.obj is gone.
            PageLoading.obj.CompleteLoading();
        }

        // timeBattleStart is measured from level load and taken after all peers have loaded, so
        // loading time is not part of the battle clock.
        timeBattleStart = Time.timeSinceLevelLoad;
        Application.targetFrameRate = Info.fpsBattle;
        Debug.Log("<color='#ff3300'>Target fps=" + Application.targetFrameRate + "</color>");

		// 래드 시작 멘트
        if (CheckTypeRaid())
        {
            // The raid opening runs as a separate coroutine, and Start carries on without waiting
            // for it.
            StartCoroutine(_raid_first_scene());
        }

        // 캐릭터 등장이 끝난 후 자동 버튼 활성화
        bool bShow_Atk = true;
        // With UI turned off in options, the play UI is hidden and the attack button is not shown
        // later.
        if( PageSystemOption.isOffUI )
        {
            bShow_Atk = false;
            PagePlay.obj.HideUI();
        }


        while( PageLoading.obj != null )
        {
            // 로딩 페이지가 있는 동안 기다림
            yield return null;
        }

        // The attack button appears only after the loading page has gone and only if the UI is not
        // turned off.
        if( PagePlayAtk.obj && bShow_Atk )
        {
            PagePlayAtk.obj.ShowAtkBtn();
        }

        // 길드전 연맹 몬스터인지 체크.
        if (m_eWorldType == Type.GuildWarPVP)
        {
            // Guild war checks whether the PVP match has already finished. PVP instead starts its
            // turn table coroutine.
            Info.GuildWarManager.CheckPVPFinish();
        }
        else if (m_eWorldType == Type.PVP)
        {
            StartCoroutine(_check_pvp_trun_table());
        }

        if (PagePlay.obj)
        {
            // The time limit is started last, after the loading page has gone.
            PagePlay.obj.InitLimitTime();
        }
	}

    /// <summary>
    /// Clears effects, events and cached lists, and sets the static single to null. It also
    /// restores normal frame rate and time scale and resets gold and item totals. Raid leaves the
    /// boss session.
    /// </summary>
    void OnDestroy()
    {
        if( EffectSys.EffManager.single )
        {
            EffectSys.EffManager.single.RemoveAll();
        }

        if( EventContainer.single )
        {
            EventContainer.single.ClearEvents();
        }

        dicMeshInfo.Clear();

        // remove references
        cam = null;

        single = null;
        grid = null;
        mainHero = null;
        mainHeroEx.Clear();
        listUnit.Clear();
        listAllUnit.Clear();
        listRecorded.Clear();

        Emoticon.Unregister();

        Application.targetFrameRate = Info.fpsNormal;

        totalGoldPut = 0;
        totalItemPut = 0;

        Debug.Log("<color='#ff3300'>Target fps=" + Application.targetFrameRate + "</color>");

        // Time.timeScale is global and lasts across scenes, so it is reset to normal speed when
        // the world is destroyed.
        Time.timeScale = 1.0f;

        _destroy_event();

        // 캐릭터 사운드 ON/OFF는 전투하는 필드만 적용
        _save_system_option();

        // destroy watcher record
        if( Watcher.record != null )
        {
            // The static Watcher.record is dropped so no record lasts past this battle.
            Watcher.record = null;
        }

        if (m_eWorldType == Type.Raid && FenviDex.JBossClient.Obj != null)
        {
            // Only a raid with a live boss client sends the leave notice.
            FenviDex.JBossClient.Obj.BossLeave_NOT();
        }

        // These static flags would otherwise carry into the next battle.
        Info.isStartGuildRaidBoss = false;
        Info.isHighPingPVP = false;
    }

    /// <summary>
    /// Pausing during guild war or raid stops coroutines, disables this component, shuts down the
    /// network client and loads ContentsGate. On resume, only the host of a player PVP match calls
    /// HostChange. Every other case does nothing.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if( pause == true )
        {
            switch (m_eWorldType)
            {
            case Type.GuildWarPVP:
            case Type.Raid:

                StopAllCoroutines();
                // A disabled MonoBehaviour gets no more Update calls, so the battle stops
                // advancing before the scene change.
                enabled = false;

                //  일단 바로 끊어 버리자.
                if (m_eWorldType == Type.GuildWarPVP)
                {
                    // 이미 종료 됐을 수 있음
                    if (FenviDex.JGuildClient.Obj != null)
                    {
                        FenviDex.JGuildClient.Obj.Shutdown();
                    }
                }
                else if (m_eWorldType == Type.Raid)
                {
                    // 이미 종료 됐을 수 있음
                    if (FenviDex.JBossClient.Obj != null)
                    {
                        FenviDex.JBossClient.Obj.Shutdown();
                    }
                }

                PageMgr.LoadScene("ContentsGate");
                break;
            }


        }
        else
        {
            switch (m_eWorldType)
            {
            case Type.PVP:
                if (Info.isBotPVP == false)
                {
                    if (JP2PClient.Obj != null && Watcher.isHost == true)
                    {
                        JP2PClient.Obj.HostChange();
                    }
                }
                break;
            }
        }
    }

    /// <summary>
    /// The scene name is recomputed on every read from the mode info set in Start. For Battle with
    /// Heltant area info, a field type "X" with index 0 gives "X" and with index 2 gives "X2".
    /// Types not listed give an empty string, which Start treats as invalid.
    /// </summary>
    public string cur_dungeon_name
    {
        get
        {
            string fieldName = string.Empty;
            switch (m_eWorldType)
            {
            case Type.Battle:
                fieldName = m_infoDungeon != null ? m_infoDungeon.m_strBackground : string.Empty;
                if (m_infoHeltantDefArea != null)
                {
                    fieldName = m_infoHeltantDefArea.m_strFieldType + (m_infoHeltantDefArea.m_byFieldTypeIdx == 0 ? string.Empty : m_infoHeltantDefArea.m_byFieldTypeIdx.ToString());
                }
                break;

            // The HeltantDef type always uses the area's field type with "Def" appended. It reads
            // m_infoHeltantDefArea without a null check.
            case Type.HeltantDef:
                fieldName = m_infoHeltantDefArea.m_strFieldType + "Def";
                break;

            case Type.LabyrinthField:
                fieldName = Info.Labyrinth.GetFieldName(Info.lbyFieldProg.m_sLbyID, Info.lbyFieldProg.m_sCurFieldID);
                break;

            case Type.Raid:
                // A fresh info object is passed by ref for the lookup to fill. If the raid info is
                // missing or the lookup fails, Info.raidDunName is used instead.
                JDict.JDictDungeonInfo raidDunInfo = new JDict.JDictDungeonInfo();
                if (m_infoRaid != null && Info.Dungeon.GetDictDuneonInfo(m_infoRaid.m_sDunID, ref raidDunInfo))
                {
                    fieldName = raidDunInfo.m_strBackground;
                }
                else
                {
                    fieldName = Info.raidDunName;
                }
                break;

            case Type.TWR_Battle:
            case Type.TWR_Abyss:
            case Type.TWR_MineRob:
            case Type.TWR_Arena:
                fieldName = m_infoTower.m_strMapName;
                break;

            case Type.Arena:
                fieldName = "FieldArena";
                break;

            case Type.Abyss:
                fieldName = Info.ABYSS_MAP_NAME;
                break;

            case Type.PVP:
                fieldName = Info.LENUS_MAP_NAME;
                break;

            case Type.GuildWarPVP:
                fieldName = Info.ABYSS_MAP_NAME;
                break;

            case Type.MineRob:
                fieldName = Info.MINE_ROB_MAP_NAME;
                break;

            case Type.Replay:
                // A replay uses the map stored in the replay record, or an empty string if there
                // is none.
                fieldName = Watcher.replay != null ? Watcher.replay.map : string.Empty;
                break;

            case Type.LettiArena:
                fieldName = "FieldArena";
                break;

            case Type.Skirmish:
                fieldName = Info.SKIRMISH_MAP_NAME;
                break;

            case Type.LenusAI:
                fieldName = Info.LENUS_MAP_NAME;
                break;

            case Type.GuildRaid:
                JDict.JDictDungeonInfo guildRaidDunInfo = new JDict.JDictDungeonInfo();
                if (m_infoGuildRaid != null && Info.Dungeon.GetDictDuneonInfo(m_infoGuildRaid.m_sBossDunID, ref guildRaidDunInfo))
                {
                    fieldName = guildRaidDunInfo.m_strBackground;
                }
                else
                {
                    fieldName = Info.raidDunName;
                }
                break;

            case Type.WorldRaid:
                JDict.JDictDungeonInfo worldRaidDunInfo = new JDict.JDictDungeonInfo();
                // World raid always uses the dungeon id in Info.Statics, with the same fallback as
                // the other raid cases.
                if (Info.Dungeon.GetDictDuneonInfo(Info.Statics.m_sWorldRaidDunID, ref worldRaidDunInfo))
                {
                    fieldName = worldRaidDunInfo.m_strBackground;
                }
                else
                {
                    fieldName = Info.raidDunName;
                }
                break;

            case Type.EternityForest:
                fieldName = Info.ETERNITY_FOREST_MAP_NAME;
                break;
            }
            return fieldName;
        }
    }

    public float GetAdditionalHPRatio(bool isHeal)
    {
        // Reads the multiplier chosen in Start for this world type, so results before that point
        // use whatever battletype_hpRatio already held.
        float ratio = (float)battletype_hpRatio;
        // 힐일 때는 늘어난 배율의 절반만 적용
        if (isHeal && ratio > 1.0f)
        {
            // Only the part above 1.0 is halved: a ratio of 2.0 becomes 1.5, and ratios at or
            // below 1.0 are returned unchanged.
            ratio = 1.0f + (ratio - 1.0f) * 0.5f;
        }
        return ratio;
    }

    public bool IsWorldTypeBattle()
    {
        // Only these three types count as dungeon-style battles. GetHeroIndex uses this to skip
        // enemy lookups.
        return m_eWorldType == Type.Battle || m_eWorldType == Type.TWR_Battle || m_eWorldType == Type.HeltantDef;
    }

    public int GetHeroIndex(long unitUID, bool isFriendly)
    {
        // -1 is the "no unit" value both as input and as the not-found result.
        if (unitUID == -1)
        {
            return -1;
        }

        if (!isFriendly)
        {
            // In labyrinth fields and dungeon-style battles, enemies are not looked up by UID, so
            // the result is -1.
            if (m_eWorldType == Type.LabyrinthField || IsWorldTypeBattle())
            {
                return -1;
            }
        }

        UnitBattle[] units = isFriendly ? heroes : enemies;
        if (units == null)
        {
            return -1;
        }

        // This is a linear scan that returns the first slot whose unit UID matches, and it skips
        // null slots.
        for (int i = 0; i < units.Length; ++i)
        {
            if (units[i] != null && units[i].unitInfo.m_nUnitUID == unitUID)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// The main unit factory. It checks both info sources, replaces the given enemy ratios for some
    /// modes, then creates the prefab at the grid position. It sets up the UnitBattle, registers
    /// the UID and records the starting pose. It returns null when either lookup fails.
    /// </summary>
    public UnitBattle AddUnit(short sDBIdx, JClass.JUnitInfo unitInfo, Transform tr, bool friendly, UnitBattle.ControlBy ctrl, JClass.JGuildSkillInfo guildSkillInfo, Dictionary<JShort, JByte> dictAccountSkill, Dictionary<short, float> dictUnitScore, Dictionary<long, JClass.JSpiritInfo> dictSpiritActive, float abilityRatio = 1f, float cooltimeRatio = 1f, float atkRatio = 1f, float maxhpRatio = 1f)
    {
        if (unitInfo == null)
        {
            Debug.LogError("World::AddUnit() - unitInfo is null");
            return null;
        }

        JDict.DictUnitInfo dictUnitInfo = Info.Unit.Get((short)unitInfo.m_sUnitID);
        if (dictUnitInfo == null)
        {
            Debug.LogError("World::AddUnit() - dictUnitInfo is null");
            return null;
        }

        // 적 유닛은 모드별 능력치 배율 적용
        if (!friendly)
        {
            switch (m_eWorldType)
            {
            case Type.TWR_Abyss:
            case Type.TWR_MineRob:
            case Type.TWR_Arena:
                // Only these three tower variants are handled here. TWR_Battle enemies get their
                // tower ratios in the id-based overload instead.
                abilityRatio = (float)m_infoTower.m_fAbilityRatio;
                cooltimeRatio = (float)m_infoTower.m_fCooltimeRatio;
                break;

            case Type.LettiArena:
                // The ability ratio depends on the level computed from the unit's experience, cast
                // to a byte for the lookup.
                abilityRatio = Info.LettiArena.GetAbilityRatio((byte)Info.Unit.GetUnitLv((int)unitInfo.m_nUnitExp));
                break;

            case Type.EternityForest:
                if (m_infoEternityForest != null)
                {
                    cooltimeRatio = m_infoEternityForest.m_fCooltimeRatio;
                    atkRatio = m_infoEternityForest.m_fAtkRatio;
                    maxhpRatio = m_infoEternityForest.m_fMaxHPRatio;
                }
                break;
            }
        }

        GameObject prefab = UnitContainer.single.Get(dictUnitInfo.m_strResource, (byte)unitInfo.m_byUpgStep, (short)unitInfo.m_sCostumeID);
        GameObject unitObj = GameObject.Instantiate(prefab);
        unitObj.name = dictUnitInfo.m_strActionID;
        // The position goes through grid.GetVector3, so grid must already be set. Start does that
        // after the field loads.
        unitObj.transform.localPosition = grid.GetVector3(tr.localPosition);
        unitObj.transform.localRotation = tr.localRotation;

        UnitBattle unit = unitObj.AddComponent<UnitBattle>();
        unit.sDBIdx = sDBIdx;
        unit.info = dictUnitInfo;
        unit.unitInfo = unitInfo;
        unit.friendly = friendly;
        unit.control_by = ctrl;
        // The cooldown rate is the unit's table ratio times the mode ratio. For example, 0.8 ×
        // 1.25 = 1.0.
        unit.cooltimeRate = (JFloat)(dictUnitInfo.m_fCooltimeRatio * cooltimeRatio);
        unit.ablityRatio = (JFloat)abilityRatio;
        unit.atkRatio = (JFloat)atkRatio;
        unit.maxhpRatio = (JFloat)maxhpRatio;
        unit.guildSkillInfo = guildSkillInfo;
        unit.dictAccountSkill = dictAccountSkill;
        unit.dictUnitScore = dictUnitScore;
        unit.dictSpiritActive = dictSpiritActive;

        // Units with UID -1 are not entered in dicCharUID. A clashing key is logged with the
        // unit's name before the Add.
        if (unitInfo.m_nUnitUID != -1)
        {
            if (dicCharUID.ContainsKey(unit.GetNetCharUID()))
            {
                JLog.ERR(unit.GetNetCharUID().ToString() + ", " + unit.info.m_strName);
            }
            dicCharUID.Add(unit.GetNetCharUID(), unit);
        }

        // Unit 레이어(8) 확인
        if (unit.gameObject.layer != 8)
        {
            // A wrong layer is only logged. The unit is still added and returned.
            Debug.LogError(dictUnitInfo.m_strResource + " is not at layer Unit");
        }

        listAllUnit.Add(unit);

        // The pose is captured after placement, so it reflects the grid position and rotation set
        // above.
        unit.baseStartPos = unit.GetPos();
        unit.baseStartPosV3 = unit.GetPosV3();
        unit.baseStartRot = unit.transform.localEulerAngles;
        return unit;
    }

    public UnitBattle AddUnit(short id, Transform tr, bool friendly, UnitBattle.ControlBy ctrl, JClass.JGuildSkillInfo guildSkillInfo, Dictionary<JShort, JByte> dictAccountSkill, Dictionary<short, float> dictUnitScore, Dictionary<long, JClass.JSpiritInfo> dictSpiritActive, bool isHeltantJacco)
    {
        // Defaults to level 1 and ratios of 1. The grade defaults to 1, or to the table's creation
        // grade when the id is found.
        int lv = 1;
        byte grade = 1;
        float abilityRatio = 1f;
        float cooltimeRatio = 1f;
        float atkRatio = 1f;
        float maxhpRatio = 1f;

        JDict.DictUnitInfo dictUnitInfo = Info.Unit.Get(id);
        if (dictUnitInfo != null)
        {
            grade = dictUnitInfo.m_byCreateGrade;
        }

        // Enemies, and in a tutorial friendly units too, take their level, grade and ratios from
        // the current mode's info.
        if (!friendly || isTutorial)
        {
            switch (m_eWorldType)
            {
            case Type.Battle:
                // Labyrinth battles use labyrinth field values. Other battles use the guild raid
                // level when present, or otherwise the dungeon's level and grade. Both
                // non-labyrinth cases take ability and cooldown from m_infoDungeon.
                if (isLbyBattle)
                {
                    if (m_infoLabyrinth != null)
                    {
                        lv = m_infoLabyrinth.m_sFieldLv;
                        grade = (byte)m_infoLabyrinth.m_byMonGrade;
                        abilityRatio = (float)m_infoLabyrinth.m_fAbilityRatio;
                        cooltimeRatio = (float)m_infoLabyrinth.m_fCooltimeRatio;
                    }
                }
                else
                {
                    if (m_infoGuildRaidLv != null)
                    {
                        lv = m_infoGuildRaidLv.m_sLv;
                        grade = Info.Unit.GetRecommendGrade(lv, 4);
                    }
                    else
                    {
                        lv = (int)m_infoDungeon.m_nLv;
                        grade = (byte)m_infoDungeon.m_byMonsterGrade;
                    }
                    abilityRatio = (float)m_infoDungeon.m_fAbilityRatio;
                    cooltimeRatio = (float)m_infoDungeon.m_fCooltimeRatio;
                }
                break;

            case Type.Raid:
                // The raid info is fetched on demand if this runs before Start has set it.
                if (m_infoRaid == null)
                {
                    m_infoRaid = Info.Raid.GetRaidInfo(PageRaid.playRaidID);
                }
                if (m_infoRaid != null)
                {
                    lv = m_infoRaid.m_byRaidLv;
                    grade = Info.Unit.GetRecommendGrade(lv, 4);
                    cooltimeRatio = m_infoRaid.m_fCooltimeRatio;
                    atkRatio = m_infoRaid.m_fAtkRatio;
                    maxhpRatio = m_infoRaid.m_fMaxHPRatio;
                }
                break;

            case Type.TWR_Battle:
                if (m_infoTower != null)
                {
                    lv = (short)m_infoTower.m_sFloorLevel;
                    grade = (byte)m_infoTower.m_sEnemyGrade;
                    abilityRatio = (float)m_infoTower.m_fAbilityRatio;
                    cooltimeRatio = (float)m_infoTower.m_fCooltimeRatio;
                }
                break;

            case Type.GuildRaid:
                // Guild raid level info is also fetched on demand when Start has not filled it
                // yet.
                if (m_infoGuildRaidLv == null)
                {
                    m_infoGuildRaidLv = Info.Raid.GetGuildRaidLvInfo(PageSelectZone.playGuildRaidLv);
                }
                if (m_infoGuildRaidLv != null)
                {
                    lv = m_infoGuildRaidLv.m_sLv;
                    grade = Info.Unit.GetRecommendGrade(lv, 4);
                    cooltimeRatio = m_infoGuildRaidLv.m_fCooltimeRatio;
                    atkRatio = m_infoGuildRaidLv.m_fAtkRatio;
                    maxhpRatio = m_infoGuildRaidLv.m_fMaxHPRatio;
                }
                break;

            case Type.WorldRaid:
                // World raid enemies scale to the account level and use the fixed
                // WORLD_RAID_BOSS_HP_RATIO.
                lv = Info.accountLv;
                grade = Info.Unit.GetRecommendGrade(lv, 4);
                cooltimeRatio = Info.GetWorldRaidStatCalcVal(Info.ERaidStatCalcType.eCooltimeRatio);
                atkRatio = Info.GetWorldRaidStatCalcVal(Info.ERaidStatCalcType.eAttakRatio);
                maxhpRatio = WORLD_RAID_BOSS_HP_RATIO;
                break;
            }

            // For a Heltant party this block runs after the switch and replaces its level, grade
            // and ratios.
            if (partyType == PartyType.HeltantDef)
            {
                lv = Info.accountLv;
                grade = Info.Unit.GetRecommendGrade(lv, 3);
                cooltimeRatio = m_infoHeltantDefArea.m_fCooltimeRatio;
                atkRatio = m_infoHeltantDefArea.m_fAtkRatio;
                maxhpRatio = m_infoHeltantDefArea.m_fMaxHPRatio;

                // Jacco units get the full normal-monster multipliers. Other units in Battle get
                // half of the excess over 1: a stat of 1.6 gives (1.6 − 1) × 0.5 + 1 = 1.3.
                if (isHeltantJacco)
                {
                    atkRatio *= Info.Statics.m_fHelDefNormalMonAtkRatio;
                    maxhpRatio *= Info.Statics.m_fHelDefNormalMonHPRatio;
                }
                else if (m_eWorldType == Type.Battle)
                {
                    // 일반 몬스터 배율의 절반만 적용
                    float halfRatio = 0.5f;
                    atkRatio *= (Info.Statics.m_fHelDefNormalMonAtkRatio - 1f) * halfRatio + 1f;
                    maxhpRatio *= (Info.Statics.m_fHelDefNormalMonHPRatio - 1f) * halfRatio + 1f;
                }
            }
        }

        // A unit record is built for the table unit. Each unit gets the current new_monster_uid,
        // and the counter is then decremented, so later units get different UIDs.
        JClass.JUnitInfo unitInfo = new JClass.JUnitInfo();
        unitInfo.m_sUnitID = (JShort)id;
        unitInfo.m_nUnitUID = new_monster_uid;
        new_monster_uid--;
        // Experience is set to one less than GetUnitMaxExp(lv), and every skill slot gets level
        // lv.
        unitInfo.m_nUnitExp = (JInt)(Info.Unit.GetUnitMaxExp(lv) - 1);
        unitInfo.m_byUnitGrade = (JByte)grade;
        unitInfo.m_byUpgStep = (JByte)Info.Unit.GetMaxUpgStep(lv, id);
        for (int i = 0; i < UnitBattle.MAX_SKILL; ++i)
        {
            unitInfo.m_listSkillLv.Add((JByte)(byte)lv);
        }

        // Forwards with sDBIdx -1 and the ratios worked out here. The main overload may still
        // replace them for tower, LettiArena and EternityForest enemies.
        return AddUnit(-1, unitInfo, tr, friendly, ctrl, guildSkillInfo, dictAccountSkill, dictUnitScore, dictSpiritActive, abilityRatio, cooltimeRatio, atkRatio, maxhpRatio);
    }

    // A unit made from its table id, without the Heltant Jacco rule; the player controls it unless ctrl says otherwise.
    public UnitBattle AddUnit(short id, Transform tr, bool friendly, UnitBattle.ControlBy ctrl = UnitBattle.ControlBy.User, JClass.JGuildSkillInfo guildSkillInfo = null, Dictionary<JShort, JByte> dictAccountSkill = null, Dictionary<short, float> dictUnitScore = null, Dictionary<long, JClass.JSpiritInfo> dictSpiritActive = null)
    {
        return AddUnit(id, tr, friendly, ctrl, guildSkillInfo, dictAccountSkill, dictUnitScore, dictSpiritActive, false);
    }

    public bool IsStarting()
    {
        // On raid grids, the battle counts as starting until the raid opening scene has completed.
        if (grid != null && grid.for_raid)
        {
            return !raid_first_scene_complete;
        }
        // Otherwise this returns true when no battle title is to be shown, or when
        // Info.CheckBattleTitle returns true.
        return !show_battle_title || Info.CheckBattleTitle();
    }
}
