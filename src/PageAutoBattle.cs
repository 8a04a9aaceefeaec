/*
 * Drives the automatic repeat of battles for arena, Letti arena, Lenus, Heltant defence and raid.
 * RefreshAutoRoutine stops any running routine, cancels once the run counter reaches the requested
 * count, and otherwise starts one coroutine for the current content type. Each coroutine buys a
 * play when none is left, confirms the purchase box and waits for the counter to update. It then
 * opens or enables the matching or party pages and sends the start request. AutoBattleCancel is
 * the single exit: it clears the auto flag, closes that content's pages, shows a message, vibrates
 * and removes this page.
 */
using System.Collections;
using System.Collections.Generic;
using JClass;
using JDefine;
using UnityEngine;
using UnityEngine.UI;

public class PageAutoBattle : Page
{
    const float PING_CHECK_TIMER = 3.0f;
    public static PageAutoBattle obj;

    public GameObject m_objRollFire;
    public Text m_txtCount;

    /// <summary>
    /// Handle of the coroutine that is running, so a refresh or a cancel can stop it before another
    /// one starts.
    /// </summary>
    Coroutine routine = null;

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

    protected override void Start()
    {
        base.Start();

        RefreshAutoRoutine();
    }
        
    /// <summary>
    /// 자동전투에 따른 자동코루틴 생성
    /// </summary>
    public void RefreshAutoRoutine()
    {
        // Stopping the previous routine first keeps two auto sequences from driving the same pages
        // at once.
        if (routine != null)
        {
            StopCoroutine(routine);
            routine = null;
        }

        // 자동체크로 확인
        if (Info.autoBattleInfo.m_nCount == Info.autoBattleInfo.m_nCurCount)
        {
            AutoBattleCancel("UI1817");
            return;
        }
        m_objRollFire.SetActive(true);

        // Shows the runs still to go, for example a count of 10 with 3 done shows 7.
        m_txtCount.text = STR.Get("UI0195") + " : " + (Info.autoBattleInfo.m_nCount - Info.autoBattleInfo.m_nCurCount);
        // A content type with no case here starts no routine, and the page stays open with the
        // counter shown.
        switch (Info.autoBattleInfo.m_eType)
        {
            case EContentType.eArena:
                routine = StartCoroutine(ArenaAutoRoutine());
                break;
            case EContentType.eLettiArena:
                routine = StartCoroutine(LettiAutoRoutine());
                break;
            case EContentType.eLenus:
                routine = StartCoroutine(LenusAutoRoutine());
                break;
            case EContentType.eHeltantDef:
                routine = StartCoroutine(HeltantDefAutoRoutine());
                break;
            case EContentType.eRaid:
                routine = StartCoroutine(RaidAutoRoutine());
                break;
        }
    }

	// 페이지 업데이트, override 페이지에서는 base.UpdateFocus() 호출필요,
	public override void UpdateFocus()
	{
		base.UpdateFocus();

		// The page is switched back on unless both the waiting page and the loading page exist.
		if ((PageWaiting.obj == null) || (PageLoading.obj == null))
		{
			if (!gameObject.activeSelf)
				gameObject.SetActive(true);
		}
	}

    /// <summary>
    /// 자동전투 - 레이드 자동전투 시작
    /// </summary>
    public IEnumerator RaidAutoRoutine()
    {
        yield return new WaitForSeconds(0.5f);

        // 레이드 런명 체크 3회
        if (PageRaid.remainPlayCnt <= 0)
        {
            // 레이드 구입가능 체크
            if (!Info.CheckCountMaxVIPRefresh(JDict.ERefreshBuyType.eBuyRaidPlayCnt))
            {
                AutoBattleCancel(STR.Get("UI1345"), true);
                yield break;
            }

            // 큐빅부족
            int val = Info.GetVIPRefreshPrice(JDict.ERefreshBuyType.eBuyRaidPlayCnt);
            if (Info.jAccountInfo.m_nCubic < val && Info.autoBattleInfo.m_bAuto && obj != null)
            {
                AutoBattleCancel(STR.Get("UI2109"));
            }

            PageRaid.obj.BuyRaidPlayCnt();
            yield return new WaitForSeconds(1.0f);

            // The buy opens a confirmation box, and the routine presses it with a command and then
            // polls each frame until the server's play count rises above zero.
            if (PageMsgBox.obj != null)
            {
                PageMsgBox.obj.ExcuteCommand("finish_buy_raid_play_cnt");
                yield return new WaitForSeconds(1.0f);

                while (PageRaid.remainPlayCnt <= 0)
                {
                    yield return null;
                }
            }
        }

        // After matching starts, the routine waits frame by frame for each matching page to be
        // created before enabling it.
        PageRaid.obj.ExcuteCommand("raid_start_matching");

        while (PageRaidMatching.obj == null)
            yield return null;

        PageRaidMatching.obj.enabled = true;

        while (PageRaidMatchingInfo.obj == null)
            yield return null;

        PageRaidMatchingInfo.obj.enabled = true;
    }

    /// <summary>
    /// 자동전투 - 태고의 은동 자동전투 시작
    /// </summary>
    IEnumerator LenusAutoRoutine()
    {
        yield return new WaitForSeconds(0.5f);

        // 소환수 리스트 제거
        if (PageList.obj != null)
        {
            PageMgr.RemoveTop(PageList.obj);
            yield return new WaitForSeconds(1.0f);
        }
        if (PageArenaBestRecord.obj != null)
        {
            PageMgr.RemoveTop(PageArenaBestRecord.obj);
            yield return new WaitForSeconds(1.0f);
        }

        // 태고의 은둥 구입 체크 3회
        if (Info.lenusPlayRemain <= 0)
        {
            // 태고의 은동 구입 가능회수 체크
            if (!Info.CheckCountMaxVIPRefresh(JDict.ERefreshBuyType.eBuyLenusPlayCnt))
            {
                AutoBattleCancel(STR.Get("UI1345"), true);
                yield break;
            }

            // 큐빅부족
            int val = Info.GetVIPRefreshPrice(JDict.ERefreshBuyType.eBuyLenusPlayCnt);
            if (Info.jAccountInfo.m_nCubic < val && Info.autoBattleInfo.m_bAuto && obj != null)
            {
                obj.EnoughCubicCancle(STR.Get("UI2109"));
            }

            PageLenus.obj.buyLenusPlayCnt();
            yield return new WaitForSeconds(1.0f);

            if (PageMsgBox.obj != null)
            {
                PageMsgBox.obj.ExcuteCommand("finish_buy_lenus_play_cnt");
                yield return new WaitForSeconds(1.0f);

                while (Info.lenusPlayRemain <= 0)
                {
                    yield return null;
                }
            }
        }

        // Keeps trying to connect the P2P client and self-ping every 0.25 seconds until it reports
        // connected.
        while (!FenviDex.JP2PClient.Obj.IsConnected())
        {
            FenviDex.JP2PClient.Obj.Connect();
            PageLenus.obj.ping.SelfPing();
            yield return new WaitForSeconds(0.25f);
        }

        // Waits two ping-check gaps so a ping result exists before matching, since a high ping
        // adds a box that is confirmed below.
        yield return new WaitForSeconds(Ping.GAP_CHECK * 2f);

        PageLenus.obj.ExcuteCommand("lenus_start_matching");
        if (Info.isHighPingPVP)
        {
            yield return new WaitForSeconds(1.5f);

            if (PageMsgBox.obj != null)
            {
                PageMsgBox.obj.ExcuteCommand("finish_lenus_start_matching");
            }
        }

        while (PageLenusMatching.obj == null)
            yield return null;

        PageLenusMatching.obj.enabled = true;

        while (PageLenusPVPUserInfo.obj == null)
            yield return null;

        PageLenusPVPUserInfo.obj.enabled = true;

        // Polls each frame until the party list reports an empty slot, and only then asks the
        // user-info page to pick units automatically.
        while (!Info.partyList.existEmptySlot)
        {
            yield return null;
        }

        PageLenusPVPUserInfo.obj.AutoUnitSelect();
    }

    /// <summary>
    /// 자동전투 - 아레나 자동전투 시작
    /// </summary>
	IEnumerator ArenaAutoRoutine()
	{
        yield return new WaitForSeconds(0.5f);

        // 불멸의성소 일기 리스트창 제거
        if (PageArenaBestRecord.obj != null)
        {
            PageMgr.RemoveTop(PageArenaBestRecord.obj);
            yield return new WaitForSeconds(1.0f);
        }
        
		// Check properties
		if (PageArena.sCurPlayCnt <= 0)
		{
            // 구매 가능 횟수 체크
            if (!Info.CheckCountMaxVIPRefresh(JDict.ERefreshBuyType.eBuyArenaPlayCnt))
            {
                AutoBattleCancel(STR.Get("UI1345"), true);
                yield break;
            }
            
			PageArena.obj.BuyArenaPlayCnt();
            yield return new WaitForSeconds(1.0f);

            if (PageMsgBox.obj != null)
            {
                PageMsgBox.obj.ExcuteCommand("finish_buy_arena_play_cnt");
                yield return new WaitForSeconds(1.0f);

                // 아레나 플레이 카운트 체크
                while (PageArena.sCurPlayCnt <= 0)
                    yield return null;
            }
		}
        
		// 매칭 상대 찾기
		JClass.JArenaOtherInfo high = null;
		JClass.JArenaOtherInfo mid = null;
		JClass.JArenaOtherInfo low = null;
		// Chooses three candidates from the listed opponents, skipping entries whose account UID
		// is -1: high has the top score, mid the score closest to the player's own, and low the
		// bottom score. For example, with an own score of 1000 and opponents at 1200, 950 and 700,
		// high is 1200, mid is 950 and low is 700. Strict comparisons keep the first entry on
		// ties.
		for (int i = 0; i < PageArena.listArenaOtherInfo.Count; i++)
		{
			if (PageArena.listArenaOtherInfo[i].m_nAccountUID == -1)
				continue;

			if (high == null || high.m_nScore < PageArena.listArenaOtherInfo[i].m_nScore)
				high = PageArena.listArenaOtherInfo[i];
            if (mid == null || Mathf.Abs(mid.m_nScore - PageArena.jMyInfo.m_nScore) >
                Mathf.Abs(PageArena.listArenaOtherInfo[i].m_nScore - PageArena.jMyInfo.m_nScore))
                mid = PageArena.listArenaOtherInfo[i];
            if (low == null || low.m_nScore > PageArena.listArenaOtherInfo[i].m_nScore)
                low = PageArena.listArenaOtherInfo[i];
        }
        
        JClass.JArenaOtherInfo enemyInfo = null;
        // A target grade other than 0, 1 or 2 leaves enemyInfo null, which cancels with the
        // no-opponent message.
        switch (Info.autoBattleInfo.m_byTargetGrade)
        {
            case 0:
                enemyInfo = high;
                break;
            case 1:
                enemyInfo = mid;
                break;
            case 2:
                enemyInfo = low;
                break;
        }

		// 찾은 매칭 상대
		if (enemyInfo == null || enemyInfo.m_nAccountUID == -1)
		{
			AutoBattleCancel(STR.Get("UI0800"), true);
			yield break;
		}
		PageArena.obj.StartArena(enemyInfo.m_nAccountUID);
		PageArenaSetParty.obj.enabled = true;
		yield return new WaitForSeconds(1.0f);
        
        // 유닛 확인
        for (int i = 0; i < 2; i++)
        {
            PageArenaSetParty.obj.ToggleNextTeam();
            yield return new WaitForSeconds(1.0f);
        }
        
		// The start request reads the enemy UID from Info.jArenaEnemyInfo, not from the local
		// enemyInfo.
		FenviDex.JNetClient.Obj.ArenaStart_REQ(Info.jArenaEnemyInfo.m_nAccountUID);
	}

    /// <summary>
    /// 자동전투 - 레티시아 시험장 자동전투 시작
    /// </summary>
    IEnumerator LettiAutoRoutine()
    {
        yield return new WaitForSeconds(0.5f);
        
        // 레티시아 시험장 체크 3회
        if (PageLettiArena.remainPlay <= 0)
        {
            // 구입 가능 체크
            if (PageLettiArena.buyPlayCount >= Info.Statics.m_byLettiArenaMaxBuyEnterCount)
            {
                AutoBattleCancel(STR.Get("UI1345"), true);
                yield break;
            }

            PageLettiArena.obj.OnBuyEnterCount();
            yield return new WaitForSeconds(1.0f);
            
            if (PageMsgBox.obj != null)
            {
                PageMsgBox.obj.ExcuteCommand("finish_buy_letti_enter_count");
                yield return new WaitForSeconds(1.0f);

                while (PageLettiArena.remainPlay <= 0)
                {
                    yield return null;
                }
            }
        }
        
        // 파티설정 UI활성화
        PageMgr.Add("PopupSetPartyLettiArena");
        PageSetPartyLettiArena.obj.enabled = true;
        // The two-second pause gives the party popup time to come up before the start request is
        // sent.
        yield return new WaitForSeconds(2.0f);
        
        FenviDex.JNetClient.Obj.LettiArena_Start_REQ();
    }

    /// <summary>
    /// 자동전투 - 헬탄트 수호 자동전투 시작
    /// </summary>
    IEnumerator HeltantDefAutoRoutine()
    {
        yield return new WaitForSeconds(0.5f);
        
        // 자동전투 능한 지역 체크
        PageHeltantDefence.obj.refreshAreaIdxForAuto();
        if (PageHeltantDefence.moveAreaIdx == -1 || PageHeltantDefence.enterZoneIdx == -1)
        {
            AutoBattleCancel(STR.Get("UI1345"), true);
            Debug.LogError("Invalid area idx");
            yield break;
        }

        // 원하는 지역까지 지역이동
        if (PageHeltantDefence.jMyInfo.m_sCurAreaIdx != PageHeltantDefence.moveAreaIdx)
            PageHeltantDefence.obj.StartAutoMove(PageHeltantDefence.moveAreaIdx);
        // Polls once a second until the player is in the target area and no longer moving. This
        // also covers the case where no move was needed.
        while (PageHeltantDefence.jMyInfo.m_sCurAreaIdx != PageHeltantDefence.moveAreaIdx || PageHeltantDefence.obj.CheckMoving())
        {
            yield return new WaitForSeconds(1.0f);
        }

        // 수호지 입장
        HeltantDefZone zone = PageHeltantDefence.obj.FindZoneElt(PageHeltantDefence.enterZoneIdx);
        zone.OnClick();
        yield return new WaitForSeconds(2.0f);
        
        // 런명 체크 3회
        if (PageHeltantDefence.remainPlay <= 0)
        {
            PageHeltantDefence.obj.BuyHeltantDefPlayCnt();
            yield return new WaitForSeconds(1.0f);

            if (PageMsgBox.obj != null)
            {
                PageMsgBox.obj.ExcuteCommand("finish_heltant_def_buy_play_cnt");
                yield return new WaitForSeconds(1.0f);

                while (PageHeltantDefence.remainPlay <= 0)
                {
                    yield return null;
                }
            }
            yield return new WaitForEndOfFrame();
        }

        // 수호지 정보창 제거
        if (PageHeltantDefDunInfo.obj)
            PageMgr.RemoveTop(PageHeltantDefDunInfo.obj);

        // 파티설정 UI활성화
        PageSetParty page = (PageSetParty)PageMgr.Add("PopupSetParty");
        page.SetPartyType(PartyType.HeltantDef);
        PageSetParty.obj.enabled = true;
        yield return new WaitForSeconds(2.0f);

        FenviDex.JNetClient.Obj.HeltantDefStart_REQ(PageHeltantDefence.enterZoneIdx);
    }

    /// <summary>
    /// 일반적인 취소, 재화부족이 아닌경우
    /// </summary>
    public void OnAutoBattleCancel()
    {
        AutoBattleCancel(STR.Get("UI1816")); // 자동전투를 취소하였습니다.
    }

    /// <summary>
    /// 큐빅이 부족해서 취소되는 경우
    /// </summary>
    public void EnoughCubicCancle(string str)
    {
        AutoBattleCancel(str);
    }

    /// <summary>
    /// 자동전투 취소함수
    /// </summary>
    void AutoBattleCancel(string str, bool callInCoroutine = false)
    {
        // A call from inside the running coroutine skips StopCoroutine, and that coroutine ends
        // itself with yield break instead. The routine field is not cleared here.
        if (routine != null && !callInCoroutine)
        {
            StopCoroutine(routine);
        }

        // Clearing the auto flag comes before closing pages and shows that automatic play has
        // ended.
        Info.autoBattleInfo.m_bAuto = false;

        switch (Info.autoBattleInfo.m_eType)
        {
            case EContentType.eArena:
                if (PageArenaAuto.obj != null)
                {
                    PageMgr.RemoveTop(PageArenaAuto.obj);
                }
                if (PageArenaSetParty.obj != null)
                {
                    PageMgr.RemoveTop(PageArenaSetParty.obj);
                }
                break;
            case EContentType.eLettiArena:
                if (PageLettiAuto.obj != null)
                {
                    PageMgr.RemoveTop(PageLettiAuto.obj);
                }
                if (PageSetPartyLettiArena.obj != null)
                {
                    PageMgr.RemoveTop(PageSetPartyLettiArena.obj);
                }
                break;
            case EContentType.eLenus:
                if (PageLenusAuto.obj != null)
                {
                    PageMgr.RemoveTop(PageLenusAuto.obj);
                }
                if (PageSetParty.obj != null)
                {
                    PageMgr.RemoveTop(PageSetParty.obj);
                }
                break;
            case EContentType.eHeltantDef:
                if (null != PageHeltantDefAuto.obj)
                {
                    PageMgr.RemoveTop(PageHeltantDefAuto.obj);
                }
                if (null != PageHeltantDefDunInfo.obj)
                {
                    PageMgr.RemoveTop(PageHeltantDefDunInfo.obj);
                }
                if (null != PageSetParty.obj)
                {
                    PageMgr.RemoveTop(PageSetParty.obj);
                }
                break;
            case EContentType.eRaid:
                // For raids the boss server connection is shut down as well as the matching page
                // removed, so no match in progress carries on.
                if (FenviDex.JBossClient.Obj.IsConnected())
                {
                    FenviDex.JBossClient.Obj.Shutdown();
                }
                if(PageRaidMatching.obj != null)
                {
                    PageMgr.RemoveTop(PageRaidMatching.obj);
                }
                break;
        }
        
        Info.AutoBattleMsgBox(str);

        Info.Vibrate();

        // Removing this page last ends the auto session view after the message box is shown.
        PageMgr.RemoveTop(this);
    }
}
