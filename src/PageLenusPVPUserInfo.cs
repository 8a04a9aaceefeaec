/*
 * Shows the matched Lenus opponent and runs the pick phase before battle. Awake binds the UI,
 * starts the prepare countdown and removes the matching page. Start fills the enemy and own
 * prepare slots from the AI info or the matching info, then clears the LenusSelected party. The
 * player, the auto-select coroutine or the countdown's end fills the real slots. Bot and AI
 * matches go straight to LenusStartCounting, while P2P matches send the pick to the client.
 * LenusStartCounting sets reset_count and a short second countdown, whose end starts the battle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JDict;
using JClass;
using UnityEngine;
using UnityEngine.UI;

public class PageLenusPVPUserInfo : PagePVPUserInfo
{
	public static PageLenusPVPUserInfo obj;

	public static bool isElririaMatch;
	public static bool isAdwaysMatch;

	private Image m_iconLeague;
	private Text m_txtScore;
	private Text m_txtStreakWin;
	private Text m_txtLevel;
	private Text m_txtName;
	private GameObject m_objEnemyState;
	private GameObject m_objBtnX;
	private GameObject m_objElririaMatch;

	/// <summary>
	/// Five enemy slots, bound in Awake to PartyInfo/Slot1 through Slot5.
	/// </summary>
	private DynamicSlot[] listEnemySlot = new DynamicSlot[ 5 ];

	/// <summary>
	/// Seconds for the pick countdown. RESET_COUNT sets the shorter countdown that runs once the
	/// picks are locked.
	/// </summary>
	private int PREPARE_COUNT = 15;
	private int RESET_COUNT = 3;

	/// <summary>
	/// Marks the second phase. It switches FuncFinishCountDown from locking picks to starting the
	/// battle, and makes ExcuteCommand drop every command.
	/// </summary>
	private bool reset_count = false;
	/// <summary>
	/// Set once the pick has been sent, so the end of the countdown does not send it again.
	/// </summary>
	private bool send_unit_select = false;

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

    protected override void Awake()
    {
        base.Awake();

        Smart.BeginSearch(this);
		m_objElririaMatch = Smart.CHILD("ElririaMatch").gameObject;

        Smart.IN("Board");
        {
			m_objBtnX = Smart.CHILD("BtnX").gameObject;
        }
        Smart.IN("PVPUserInfo");
        {
            m_iconLeague = Smart.CHILD<Image>("LeagueIcon");
            m_txtScore = Smart.CHILD<Text>("Score");
			m_txtStreakWin = Smart.CHILD<Text>("StreakWin");
            m_txtLevel = Smart.CHILD<Text>("Lv");
            m_txtName = Smart.CHILD<Text>("Name");

            for (int i = 0; i < this.listEnemySlot.Length; i++)
            {
                listEnemySlot[i] = Smart.CHILD<DynamicSlot>("PartyInfo/Slot" + (i + 1).ToString());
                listEnemySlot[i].slotType = DynamicSlot.ESlotType.LenusEnemyParty;
                listEnemySlot[i].SetBtnEnable(false);
            }

            m_objEnemyState = Smart.CHILD("State").gameObject;
        }
        Smart.OUT();
        Smart.OUT();

        m_remainSec = PREPARE_COUNT;
        bool isPVP = false;
        // isPVP is true whenever the Lenus page is open on a tab other than PVP. Only then can the
        // page be escaped or closed with the X button.
        if (PageLenus.obj && PageLenus.obj.GetLenusRightTabType() != PageLenus.ETabPlayType.PVP)
            isPVP = true;

		cmdEscape = isPVP ? "close_page" : "nothing";

		m_objBtnX.SetActive(isPVP);

        // The matching page is removed only once this page exists.
        if (PageLenusMatching.obj)
            PageMgr.RemoveTop(PageLenusMatching.obj);

		m_objElririaMatch.SetActive(false);

    }


	protected override void Start()
	{
		base.Start();

        if (Info.isAIPVP)
        {
            SetAIMatchingInfo();
        }
        else
        {
            SetMatchingInfo();
        }
        
	}

    public void AutoUnitSelect()
    {
        StartCoroutine(auto_unit_select());
    }

    /// <summary>
    /// Waits half a second, then sorts the Lenus team's battle scores from high to low, skipping -1
    /// entries. For each real slot it picks the first team unit whose score matches that rank and
    /// is not already in the party, pausing 0.2 s between slots. For scores 900, 700 and 800 with
    /// three real slots, slot 0 gets the 900 unit, slot 1 the 800 unit and slot 2 the 700 unit.
    /// </summary>
    IEnumerator auto_unit_select()
    {
        yield return new WaitForSeconds(0.5f);

        List<int> listBattleScore = new List<int>();
        for (int i = 0; i < Info.listLenusTeam.Count; i++)
        {
            long uid = Info.listLenusTeam[i];
            if (uid == -1)
                continue;

            JUnitInfo jInfo = Info.GetUnitInfo(uid);
            listBattleScore.Add(Info.Dict.GetUnitBattleScore(jInfo));
        }

        listBattleScore.Sort();
        listBattleScore.Reverse();

        for (int slotIdx = 0; slotIdx < listRealSlot.Length; slotIdx++)
        {
            for (int unitIdx = 0; unitIdx < Info.listLenusTeam.Count; unitIdx++)
            {
                long uid = Info.listLenusTeam[unitIdx];
                if (uid == -1)
                    continue;

                JUnitInfo jInfo = Info.GetUnitInfo(uid);
                if (listBattleScore[slotIdx] == Info.Dict.GetUnitBattleScore(jInfo))
                {
                    if (Info.partyList.GetPartyAsList().Contains(uid))
                        continue;

                    // The prepare slot is indexed by team position, matching how SetAIMatchingInfo
                    // fills prepare slots from Info.listLenusTeam.
                    listPrepareSlot[unitIdx].isSelect = true;
                    listRealSlot[slotIdx].SetUnitInfo(jInfo);
                    // Writing the party here is what lets the Contains check skip this unit for
                    // later slots with an equal score.
                    Info.partyList.Set(slotIdx, uid);
                    break;
                }
            }

            yield return new WaitForSeconds(0.2f);
        }

        FinishSetParty();
    }

    void SetMatchingInfo()
    {
        // A league of 0 is filled in from the opponent's score before the league entry is looked
        // up.
        if (Info.lenusMatchingInfo.m_byLeague == 0)
            Info.lenusMatchingInfo.m_byLeague = Info.Reward.GetLeagueIDByPoint(Info.lenusMatchingInfo.m_nScore);

        JDictLenusLeagueCommon jLeague = Info.Reward.GetLenusLeague(Info.lenusMatchingInfo.m_byLeague, Info.lenusMatchingInfo.m_nRank);
        if (jLeague != null)
        {
            m_iconLeague.sprite = ContainerSys.TexContainer.single.GetSprite(jLeague.m_strLeagueIcon);
        }

        m_txtScore.text = STR.Get("UI0432") + " : " + STR.Get("UI0434", Info.lenusMatchingInfo.m_nScore.ToString());
		m_txtStreakWin.text = STR.Get("UI0908", Info.lenusMatchingInfo.m_byStreakWin.ToString() );
		m_txtStreakWin.gameObject.SetActive( Info.lenusMatchingInfo.m_byStreakWin > 0 );
        m_txtLevel.text = STR.Get("UI0135", Info.lenusMatchingInfo.m_sAccountLv.ToString());
        m_txtName.text = Info.lenusMatchingInfo.GetName();

        for (int i = 0; i < this.listEnemySlot.Length; i++)
        {
            if (i >= Info.lenusMatchingInfo.m_listUnitList.Count)
                break;

            JClass.JUnitInfo jUnitInfo = Info.lenusMatchingInfo.m_listUnitList[i];
            listEnemySlot[i].SetUnitInfo(jUnitInfo);
            listEnemySlot[i].SetImmuneInfo(PartyType.Lenus);
			listEnemySlot[i].SetTodayHeroText(PartyType.Lenus);
        }

        // Prepare slots take the player's current party before the party type is switched and
        // cleared below, so they keep the lineup from before the match.
        for (int i = 0; i < this.listPrepareSlot.Length; i++)
        {
            listPrepareSlot[i].SetUnitUID(Info.partyList.GetUnitUID(i));
            listPrepareSlot[i].SetImmuneInfo(PartyType.Lenus);
			listPrepareSlot[i].SetTodayHeroText(PartyType.Lenus);
        }

        // Enemy slots are locked by the opponent's level, and prepare slots by the player's own
        // level.
        Info.CheckLvSlotLock(Info.lenusMatchingInfo.m_sAccountLv, listEnemySlot);
        Info.CheckLvSlotLock(Info.accountLv, listPrepareSlot);

        // Switching to LenusSelected and clearing leaves an empty party, which the real-slot picks
        // then fill.
        Info.partyList.SetCurPartyType(PartyType.LenusSelected);
        Info.partyList.Clear();
    }

    void SetAIMatchingInfo()
    {
        string rankType = STR.Get("UI1240") + " : ";
        // Steps 0 to 3 each append a rank label; any other value leaves only the prefix.
        switch (Info.lenusAIInfo.m_nSeniorStep)
        {
            case 0: rankType += STR.Get("UI1687"); break;
            case 1: rankType += STR.Get("UI1688"); break;
            case 2: rankType += STR.Get("UI1689"); break;
            case 3: rankType += STR.Get("UI1690"); break;
        }

        m_txtScore.text = rankType;
        m_txtScore.fontSize = 30;
        m_iconLeague.sprite = ContainerSys.TexContainer.single.GetSprite("RankNewbee");
        m_txtStreakWin.gameObject.SetActive(false);
        m_txtLevel.text = STR.Get("UI0135", Info.accountLv.ToString());
        m_txtName.text = STR.Get("UI1686");

        for (int i = 0; i < this.listEnemySlot.Length; i++)
        {
            if (i >= Info.lenusAIInfo.m_listSelectUnitInfo.Count)
                break;

            JClass.JUnitInfo jUnitInfo = Info.lenusAIInfo.m_listSelectUnitInfo[i];
            listEnemySlot[i].SetUnitInfo(jUnitInfo);
            listEnemySlot[i].SetImmuneInfo(PartyType.Lenus);
            listEnemySlot[i].SetTodayHeroText(PartyType.Lenus);
        }

        for (int i = 0; i < this.listPrepareSlot.Length; i++)
        {
            listPrepareSlot[i].SetUnitUID(Info.listLenusTeam[i]);
            listPrepareSlot[i].SetImmuneInfo(PartyType.Lenus);
            listPrepareSlot[i].SetTodayHeroText(PartyType.Lenus);
        }

        // Both rows are locked by the player's level, the same value shown as the AI's level
        // above.
        Info.CheckLvSlotLock(Info.accountLv, listEnemySlot);
        Info.CheckLvSlotLock(Info.accountLv, listPrepareSlot);

        Info.partyList.SetCurPartyType(PartyType.LenusSelected);
        Info.partyList.Clear();
    }

	public override void ExcuteCommand(string cmd)
	{
		// Once the picks are locked, every command, including close, is ignored.
		if (reset_count)
			return;

		switch (cmd)
		{
			case "close_page":
				if (FenviDex.JP2PClient.Obj.IsConnected())
					FenviDex.JP2PClient.Obj.Shutdown();
				break;
		}

		base.ExcuteCommand (cmd);
	}

	protected override void FuncFinishCountDown()
	{
		base.FuncFinishCountDown();
		

		// First countdown end: disables picking, fills any empty real slots and locks in the
		// choice.
		if (reset_count == false)
		{
			_all_slot_btn_disable();
			Info.SetButtonDisable(m_btnSetParty);
            List<long> listMyUnitUID = _get_time_out_real_slot();

            if (Info.isBotPVP || Info.isAIPVP)
            {
                Info.listRealEnemyUnitUID.Clear();
                for (int i = 0; i < listEnemySlot.Length; i++)
                {
                    // In bot and AI matches, only the first three enemy slots form the enemy's
                    // real lineup.
                    if (i >= 3)
                        continue;

                    Info.listRealEnemyUnitUID.Add(listEnemySlot[i].slotUID);
                }

				LenusStartCounting( listMyUnitUID, Info.listRealEnemyUnitUID );
            }
            else
            {
                // A pick already sent by FinishSetParty is not sent again; otherwise the timed-out
                // lineup is sent.
                if (!send_unit_select)
                    FenviDex.JP2PClient.Obj.PVPUnitSelect(listMyUnitUID);
            }
				

			
		}
		else
		{
			// Second countdown end: removes any auto-battle page on top, then starts the battle
			// with the LenusSelected party.
			if (PageAutoBattle.obj != null)
				PageMgr.RemoveTop (PageAutoBattle.obj);

			Info.StartBattle(PartyType.LenusSelected);

			if( PageChangeScene.obj )
				PageChangeScene.obj.fade_music = false;
		}
	}

    /// <summary>
    /// Builds the final lineup. Each real slot keeps its unit, and each empty one (UID -1) takes
    /// the first prepare unit not already in any real slot, which is marked selected. With real
    /// slots [A, -1, -1] and prepare slots [A, B, C], the result is [A, B, C]. The lineup replaces
    /// the party and is saved to PlayerPrefs.
    /// </summary>
    List<long> _get_time_out_real_slot()
    {
        List<long> listMyUnitUID = new List<long>();
        int idx = 0;
        foreach (DynamicSlot rs in listRealSlot)
        {
            long rsUID = rs.slotUID;
            if (rsUID == -1)
            {
                foreach (DynamicSlot ps in listPrepareSlot)
                {
                    bool bAdd = false;
                    long psUID = ps.slotUID;

                    foreach (DynamicSlot tRs in listRealSlot)
                    {
                        if (tRs.slotUID == psUID)
                            bAdd = true;
                    }

                    // If every prepare unit is already placed, the real slot stays empty and
                    // nothing is added, so the list can be shorter than the number of real slots.
                    if (bAdd == false)
                    {
                        rs.SetUnitUID(psUID);
                        ps.isSelect = true;
                        listMyUnitUID.Add(psUID);
                        break;
                    }
                }
            }
            else
            {
                listMyUnitUID.Add(rsUID);
            }

            idx++;
        }

		Info.partyList.Clear ();
		Info.partyList.Set (listMyUnitUID.ToArray ());
		Info.partyList.SaveToPlayerPrefs ();

		return listMyUnitUID;
    }

	public void FinishSetParty()
	{
        List<long> listMyUnitUID = new List<long>();
        // Returns without acting when the check reports true. The list passed by ref is the one
        // later counted or sent.
        if (_check_finish_set_party(ref listMyUnitUID))
            return;


        if (Info.isBotPVP || Info.isAIPVP)
        {
            Info.listRealEnemyUnitUID.Clear();
            for (int i = 0; i < listEnemySlot.Length; i++)
            {
                if (i >= 3)
                    continue;

                Info.listRealEnemyUnitUID.Add(listEnemySlot[i].slotUID);
            }

            Info.SetButtonDisable(m_btnSetParty);
            LenusStartCounting(listMyUnitUID, Info.listRealEnemyUnitUID);
        }
        else
        {
            // The flag is set before sending, so the end of the countdown will not resend.
            send_unit_select = true;
			FenviDex.JP2PClient.Obj.PVPUnitSelect(listMyUnitUID);
        }
			
        // The X button is hidden after any pick that gets past the check.
        m_objBtnX.SetActive(false);
	}

	/// <summary>
	/// Copies the lineup into the party by index, disables slot buttons and marks each enemy slot
	/// whose UID is in the enemy list. It then starts the second countdown, with m_timeStartTo set
	/// 0.99 s past RESET_COUNT + 1: 4.99 s from now with the default of 3.
	/// </summary>
	public void LenusStartCounting(List<long> listMyUnitUID, List<long> listEnemyUID)
	{
		for (int i = 0; i < listMyUnitUID.Count; i++)
			Info.partyList.Set(i, listMyUnitUID[i]);

		_all_slot_btn_disable();

		for (int i = 0; i < listEnemyUID.Count; i++)
		{
			var ruid = listEnemyUID[i];
			foreach (DynamicSlot peSlot in listEnemySlot)
			{
				if (peSlot.slotUID == ruid)
				{
					peSlot.isSelect = true;
					break;
				}
			}
		}

		reset_count = true;
		m_remainSec = RESET_COUNT + 1;
		m_timeStartTo = Time.realtimeSinceStartup + m_remainSec + 0.99f;
		m_objEnemyState.SetActive(false);
		
        // Records the Lenus page's right tab in Info, if that page is open.
        if( PageLenus.obj )
            Info.lenusRightTab = PageLenus.obj.GetLenusRightTabType();
	}

}
