/*
 * Assigns units to three teams of three for 3v3 arena-style content, for both attack and defence
 * setup. OpenSetParty creates the page through PageMgr and sets the base party type and the
 * defence and revenge flags; Start reads them to build the sorted inventory, load the teams into
 * m_teamInfo, and refresh the party slots, enemy preview and tab counts. Clicks go through
 * ChangeParty, which checks the move with CheckSlot, edits m_teamInfo through OnInvenClick or
 * OnPartyClick, and then saves attack teams in SavePartyInfo. CheckEmptyAllParty confirms before a
 * start or defence request is sent, and the request depends on which parent page is open.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using JDefine;
using JClass;
using FenviDex;


// 3v3 팀배치 화면. 방어 팀배치와 공유
public class PageArenaSetParty : PageSetPartyCommon
{
    /// <summary>
    /// Points at the instance that was enabled most recently. OnDestroy clears it only while it
    /// still points at this instance, so a newer page's registration is not wiped.
    /// </summary>
    public static PageArenaSetParty obj;
    void OnEnable() { obj = this; }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (obj == this)
            obj = null;
    }

    // ------------------ Inspector Field    ----------------------
    // 팀탭
    public Image[] toggleTab = new Image[3];
    /// <summary>
    /// Holds the Value labels of tabs TabTeam1 to TabTeam3, found in Awake. _refresh_tab_text
    /// rewrites them as hero count over m_nMaxPartyVal.
    /// </summary>
    Text[] textTabVal = new Text[3];

    public SetPartyInven uiInven;
    public GameObject tabHelperGroup;

    public GameObject objBtnBack;
    RectTransform rtBoard;

    Text textEnemyParty;        // 3v3 버튼옆에 출력할 팀정보, 또는 적군팀 몇팀 정보. 방어코스시에는 비공개함
    /// <summary>
    /// Enemy preview slots. Awake disables their buttons and attaches tooltips, and
    /// RefreshEnemySlot fills them for the team that is selected.
    /// </summary>
    DynamicSlot[] listEnemySlot = new DynamicSlot[3];

    Text textAtk;           // 3*3 각 팀 능력치

    Text textNextBtn;
    Text textSetBtn;
    Text textStartBtn;
    Button btnNext;
    GameObject objEnemyPanel;
    GameObject objSetBtn;
    GameObject objStartBtn;

    DynamicSlot[] listPartySlot = new DynamicSlot[3];       // 인스펙터상에 파티 슬롯 3개

    /// <summary>
    /// Gives a 1-based view of m_nCurTeamIdx. Index 2 reads as team ID 3, and assigning ID 1 stores
    /// index 0.
    /// </summary>
    byte m_curTeamID { get { return (byte)(m_nCurTeamIdx + 1); } set { m_nCurTeamIdx = value - 1; } }
    int m_nCurTeamIdx;  // (0부터) 선택된 팀 인덱스         (A = 0, B = 1, C = 2)

    int m_nMaxPartyVal = 3; // 출전 가능한 포지션 최대치

    bool m_bSetDefence;     // 방어코스 설정인 경우
    /// <summary>
    /// Working copy of all three teams. Every refresh reads from it, and ChangeParty edits it.
    /// </summary>
    JArenaTeamInstance m_teamInfo = new JArenaTeamInstance();

    public enum ESetType
    {
        eInven,
        eParty,
    }

    // ----------------    Property       -------------------
    PartyType curPartyType { get { return (PartyType)((int)m_basePartyType + m_nCurTeamIdx); } }

    /// <summary>
    /// curPartyType adds the team index to the base type's integer value, so the three party types
    /// of a mode must be consecutive in PartyType. For example, TWR_Arena_1 at index 2 gives
    /// TWR_Arena_3, which makes this property true.
    /// </summary>
    bool isTowerParty
    {
        get
        {
            return curPartyType == PartyType.TWR_Arena_1 || curPartyType == PartyType.TWR_Arena_2 || curPartyType == PartyType.TWR_Arena_3;
        }
    }

    /// <summary>
    /// Stores the base type, then switches every party and enemy slot between the tower and normal
    /// arena slot types. The helper tab group is shown only for tower. The slot arrays must already
    /// be filled by Awake, or these loops fail.
    /// </summary>
    void _SetBasePartyType(PartyType partyType)
    {
        m_basePartyType = partyType;

        for (int i = 0; i < listPartySlot.Length; ++i)
            listPartySlot[i].slotType = isTowerParty ? 
                DynamicSlot.ESlotType.TWR_ARENA_PARTY : DynamicSlot.ESlotType.ARENA_PARTY;
        for (int i = 0; i < listEnemySlot.Length; ++i)
            listEnemySlot[i].slotType = isTowerParty ? 
                DynamicSlot.ESlotType.TWR_ARENA_ENEMY : DynamicSlot.ESlotType.ARENA_ENEMY;

        if (tabHelperGroup)
            tabHelperGroup.SetActive(isTowerParty);
    }


    /// <summary>
    /// Alias for the inventory's slot list. It is rebuilt whenever the inventory list is set again.
    /// </summary>
    List<DynamicSlot> m_listInvenSlot { get { return uiInven.listInvenSlot; } }
    // -------------     behaviour override    ---------------------
    protected override void Awake()
    {
        base.Awake();

        // The lookups below are scoped by Smart.IN and Smart.OUT pairs, and each CHILD path is
        // resolved under the node most recently entered. Keep the pairs balanced and in order when
        // adding children.
        Smart.BeginSearch(this);
 
        // Board
        rtBoard = (RectTransform)Smart.IN("Board");

        textNextBtn = Smart.CHILD<Text>("BtnNext/Text");
        btnNext = Smart.CHILD<Button>("BtnNext");

        objSetBtn = Smart.CHILD("BtnSet").gameObject;
        textSetBtn = Smart.CHILD<Text>("BtnSet/Text");

        objStartBtn = Smart.CHILD("BtnStart").gameObject;
        textStartBtn = Smart.CHILD<Text>("BtnStart/Text");

        Smart.IN("PartyInfo");
        textAtk = Smart.CHILD<Text>("Atk");
        for (int i = 0; i < listPartySlot.Length; ++i)
            listPartySlot[i] = Smart.CHILD<DynamicSlot>("PartySlot" + i);
        Smart.OUT();

        objEnemyPanel = Smart.IN("EnemyInfo").gameObject;
        textEnemyParty = Smart.CHILD<Text>("Desc");
        for (int i = 0; i < listEnemySlot.Length; ++i)
        {
            listEnemySlot[i] = Smart.CHILD<DynamicSlot>("EnemySlot" + i);
            listEnemySlot[i].SetBtnEnable(false);
            TooltipCreator.Add(listEnemySlot[i], true);
        }
        Smart.OUT();

        

        for (int i = 0; i < 3; ++i)
        {
            Smart.IN("TabTeam" + (i + 1));
            Text txtTitle = Smart.CHILD<Text>("Text");
            // Each tab title is the UI0207 string with the 1-based team number.
            txtTitle.text = STR.Get("UI0207", (i + 1).ToString());
            textTabVal[i] = Smart.CHILD<Text>("Value");
            Smart.OUT();
        }
        _refresh_tab_text();

        Smart.OUT();

        // Sets a default base type. OpenSetParty overwrites it right after the page is added. The
        // back button starts hidden, and only Skirmish attack setup shows it in Start.
        _SetBasePartyType(PartyType.Arena_1);
        objBtnBack.SetActive(false);
    }


    protected override void Start()
    {
        base.Start();

        // Defence setup shows the Set button. Attack setup shows the Next button instead.
        objSetBtn.SetActive(m_bSetDefence);

        btnNext.gameObject.SetActive((!m_bSetDefence));

        SetInvenSlot();

        // Defence mode loads the defence teams. Attack mode loads the teams saved for the base
        // party type.
        if (m_bSetDefence) m_teamInfo.LoadTeam_DEF();
        else m_teamInfo.LoadTeam_ATK(m_basePartyType);

        // The inventory slots were just built by SetInvenSlot. Team marks and party selection can
        // only be applied after that.
        RefreshInvenTeamMark();

        _refresh_party_slot();
        RefreshEnemySlot();
        RefreshNextBtnDesc();

        // The enemy panel appears only in attack setup. It is also hidden for a WorldRaid_1 base
        // and whenever PageArenaAuto is open.
        bool bOnEnemyPanel = !m_bSetDefence;

        if (m_basePartyType == PartyType.WorldRaid_1)
            bOnEnemyPanel = false;

        if (PageArenaAuto.obj != null)
            objEnemyPanel.SetActive(false);
        else
            objEnemyPanel.SetActive(bOnEnemyPanel);

        // Skirmish attack setup shows the back button and lowers the board to y = -20.
        if ((m_basePartyType == PartyType.Skirmish_1) && (!m_bSetDefence))
        {
            objBtnBack.SetActive(true);
            rtBoard.anchoredPosition = new Vector2(rtBoard.anchoredPosition.x, -20.0f);
        }
        
    }

    /// <summary>
    /// After hiding, lets an open PageArenaAuto rebuild its unit list.
    /// </summary>
    public override void Hide(bool destroy)
    {
        base.Hide(destroy);

        if (PageArenaAuto.obj)
            PageArenaAuto.obj.RefreshUnitList();
    }


    bool m_isArenaRevengeMatch = false;

    /// <summary>
    /// Adds the popup through PageMgr, then sets base type, defence flag and revenge flag on it.
    /// Start reads all three.
    /// </summary>
    public static void OpenSetParty(PartyType baseType, bool isDefenseTeam = false, bool isRevenge = false)
    {
        PageArenaSetParty uiSetArena = (PageArenaSetParty)PageMgr.Add("PopupArenaSetParty");
        uiSetArena._SetBasePartyType(baseType);
        uiSetArena.m_bSetDefence = isDefenseTeam;
        uiSetArena.m_isArenaRevengeMatch = isRevenge;
    }


    // ------------- Inven Slot Control   ------------------
    DynamicSlot GetInvenSlot(long unitUID)
    {
        // Returns the first inventory slot whose slotUID matches, or null if none does.
        DynamicSlot slot = m_listInvenSlot.Find(delegate (DynamicSlot obj)
        {
            return (obj.slotUID == unitUID);
        });
        return slot;
    }

    /// <summary>
    /// Copies every account unit and sorts them. The order is level descending, then upgrade step,
    /// unit grade and awaken grade descending, then unit ID ascending. For example, two level 50
    /// units with steps 3 and 2 place the step 3 unit first. The scroll is reset only when
    /// scrollBarPos is set and the list is not empty.
    /// </summary>
    public override void SetInvenSlot(bool scrollBarPos = false)
    {
        base.SetInvenSlot(scrollBarPos);

        // refresh inventory, 레벨 순으로

        List<JUnitInfo> iList = new List<JUnitInfo>();

        foreach (JUnitInfo obj in Info.jAccountInfo.m_dictUnit.Values)
        {
            iList.Add(obj);
        }

        iList.Sort(delegate (JUnitInfo xInfo, JUnitInfo yInfo)
        {
            int x = Info.Unit.GetUnitLv(xInfo.m_nUnitExp);
            int y = Info.Unit.GetUnitLv(yInfo.m_nUnitExp);

            if (x > y)
                return -1;
            if (x < y)
                return 1;

            // 레벨 같으면 각성 단계 비교
            if (xInfo.m_byUpgStep > yInfo.m_byUpgStep)
                return -1;
            if (xInfo.m_byUpgStep < yInfo.m_byUpgStep)
                return 1;

            // 각성랭크 같으면 진급단계 비교
            if (xInfo.m_byUnitGrade > yInfo.m_byUnitGrade)
                return -1;
            if (xInfo.m_byUnitGrade < yInfo.m_byUnitGrade)
                return 1;

            // 그래도 같으면 각성랭크 비교
            if (xInfo.m_byAwakenGrade > yInfo.m_byAwakenGrade)
                return -1;
            if (xInfo.m_byAwakenGrade < yInfo.m_byAwakenGrade)
                return 1;

            // 유닛ID순으로
            if (xInfo.m_sUnitID < yInfo.m_sUnitID)
                return -1;
            if (xInfo.m_sUnitID > yInfo.m_sUnitID)
                return 1;

            return 0;
        });

        uiInven.SetList(curPartyType, iList, slotPrefabName, GetCurSlotType());

        if (uiInven.listInvenSlot.Count > 0 && scrollBarPos)
            uiInven.ResetScrollGroup();


    }

    /// <summary>
    /// Picks the enemy source by which page is open, checked in this order: arena revenge, arena,
    /// tower, skirmish. If none is open it returns an empty list. The callee sets bShow to tell
    /// whether the team may be revealed.
    /// </summary>
    List<JUnitInfo> _get_enemy_team_info(ref bool bShow)
    {
        if (PageArena.obj != null && m_isArenaRevengeMatch)
            return GetRevengeEnemyInfo(m_curTeamID, ref bShow);
        else if (PageArena.obj)
            return PageArena.obj.GetEnemyTeamInfo(Info.jArenaEnemyInfo.m_nAccountUID, m_curTeamID, ref bShow);
        else if (PageTower.obj)
            return Info.GetTowerArenaTeamInfo(m_curTeamID, ref bShow);
        else if (PageSkirmish.obj)
            return PageSkirmish.obj.GetEnemyTeamInfo(Info.jSkirmishEnemyInfo.m_nAccountUID, m_curTeamID, ref bShow);
        else return new List<JUnitInfo>();
    }

    // 적 3인 병력 배치 상황 갱신   3v3 컨텐츠
    void RefreshEnemySlot()
    {
        if (m_bSetDefence)  //방어코스 설정시 적은 없으니 리턴
            return;

        if (PageArenaAuto.obj != null)  // 자동전투 : 코피싸움에선 미리보기 불가
            return;

        // The header names the team that is selected, using its 1-based ID.
        string sPartyOrder = "<color=#ff6600>" + STR.Get("UI0207", m_curTeamID.ToString()) + "</color>";
        textEnemyParty.text = STR.Get("UI0208", sPartyOrder);

        bool bShow = false;
        List<JUnitInfo> infoTeam = _get_enemy_team_info(ref bShow);

        // A null list, as when revenge data is missing, leaves the slots as they were.
        if (infoTeam == null)
            return;

        for (int i = 0; i < listEnemySlot.Length; i++)  // 현재 선택된 적 팀과 3명의 슬롯을 비교
        {
            listEnemySlot[i].Init();
            // When an enemy team has fewer than three units, the extra slots are cleared with
            // null. A hidden team marks every slot unknown. A tooltip is enabled only for a filled
            // slot of a revealed team.
            if (i >= infoTeam.Count)
                listEnemySlot[i].SetUnitInfo(null);
            else
                listEnemySlot[i].SetUnitInfo(infoTeam[i]);
            if (!bShow)
                listEnemySlot[i].isUnknown = true;

            TooltipCreator tooltip = listEnemySlot[i].GetComponent<TooltipCreator>();
            if (tooltip)
                tooltip.enabled = (bShow && i < infoTeam.Count);
        }
    }

    /// <summary>
    /// Each inventory slot gets the team index m_teamInfo reports for its UID. The tab counts are
    /// then updated.
    /// </summary>
    void RefreshInvenTeamMark()
    {
        foreach (DynamicSlot slotInven in m_listInvenSlot)
        {
            int nTeamIdx = m_teamInfo.GetTeamIdx(slotInven.slotUID);

            slotInven.SetTeam(nTeamIdx);
        }

        _refresh_tab_text();
    }

    /// <summary>
    /// Rebuilds the three party slots from the current team and shows the summed battle score. It
    /// marks the matching inventory slots as selected but never deselects others, so ToggleTeam
    /// clears every selection before calling it.
    /// </summary>
    void _refresh_party_slot()
    {
        int nTotalAtk = 0;

        for (int i = 0; i < listPartySlot.Length; ++i)
        {
            listPartySlot[i].Init();

            // A UID of -1 marks an empty position, which stays blank and adds no score.
            long unitUID = m_teamInfo.GetTeam(m_nCurTeamIdx)[i];
            if (unitUID == -1)
                continue;

            JUnitInfo unitInfo = Info.GetUnitInfo(unitUID, isTowerParty);
            if (unitInfo != null)
            {
                nTotalAtk += Info.Dict.GetUnitBattleScore(unitInfo);
            }

            listPartySlot[i].SetUnitInfo(unitInfo);
            // Shows the helper icon on slots whose UID PageTower identifies as a helper.
            listPartySlot[i].ShowOtherIcon(PageTower.IsHelperUID(unitUID));

            DynamicSlot slotInven = m_listInvenSlot.Find(delegate (DynamicSlot obj)
            {
                return (obj.slotUID == unitUID);
            });
            if (slotInven != null)
            {
                slotInven.isSelect = true;
            }
        }

        textAtk.text = STR.Get("UI0052", nTotalAtk.ToString());
    }

    void RefreshNextBtnDesc()
    {
        // The Next label shows the following team's ID. On team 2, for example, it shows team 3.
        byte nNextTeamID = (byte)(m_curTeamID + 1);
        textNextBtn.text = STR.Get("UI0207", nNextTeamID.ToString());
        textSetBtn.text = STR.Get("UI0411", string.Empty);
    }

    void _refresh_tab_text()
    {
        // Each tab reads as heroes in that team out of m_nMaxPartyVal, where i is the 0-based team
        // index.
        for (int i = 0; i < 3; ++i)
            textTabVal[i].text = STR.Get("UI0209", m_teamInfo.GetTeamHeroCount(i).ToString(), m_nMaxPartyVal.ToString());
    }

    // ------------------------ callback event -----------------------

    public void CheckEmptyAllParty()
    {
        // Any team with zero heroes stops here with a message naming the first such team. Teams
        // below m_nMaxPartyVal are collected for a confirm box whose Yes button runs sFinishCmd.
        // If teams 2 and 3 hold 2 and 1 heroes, both names are appended. When every team is full,
        // attack starts at once, while defence still asks for confirmation.
        string sFinishCmd = m_bSetDefence ? "finish_arena_set_defence_party" : "finish_start_arena";
        string sEmptyTeam = string.Empty;

        for (int i = 0; i < 3; ++i)
        {
            if (m_teamInfo.GetTeamHeroCount(i) == 0)
            {
                PageMsgBox uiMsgBox = PageMgr.AddMsgBox();
                uiMsgBox.SetTitle("UI0116");
                uiMsgBox.SetConfirm(STR.Get("UI1347", (i+1).ToString()), null);
                return;
            }
            if (m_nMaxPartyVal > m_teamInfo.GetTeamHeroCount(i))
            {
                sEmptyTeam += " " + STR.Get("UI0207", (i + 1).ToString());
            }
        }

        if (sEmptyTeam.Length > 0)
        {
            string sMsg = STR.Get("UI0210", sEmptyTeam, m_nMaxPartyVal.ToString());
            sMsg += "\n";
            sMsg += STR.Get("UI0410");
            // The message text, title and button commands are packed into one comma-separated
            // command string.
            ExcuteCommand("+MsgBox,Title:UI0116,Text:" + sMsg + ",BtnYes:UI0003/" + sFinishCmd + ",BtnNo:UI0118");
        }
        else
        {
            if (m_bSetDefence == true)
                ExcuteCommand("+MsgBox,Title:UI0116,Text:" + STR.Get("UI0410") + ",BtnYes:UI0003/" + sFinishCmd + ",BtnNo:UI0118");
            else
                FinishStartArena();
        }
    }

    // 다음팀 선택 : 탭 선택
    public void ToggleNextTeam()
    {
        // Turns on the Toggle that is the parent of the next tab's image. The index must stay
        // below 3. In attack mode the Next button is hidden on team 3, and in defence mode it is
        // hidden from Start.
        toggleTab[(m_nCurTeamIdx + 1)].transform.parent.GetComponent<Toggle>().isOn = true;
    }

    // 배치할 팀을 변경  toggle 버튼 이벤트
    public void ToggleTeam(int nSelPartyID)
    {
        // nSelPartyID is the 1-based team ID. Picking the team already shown does nothing.
        if (m_curTeamID == (byte)nSelPartyID) return;

        m_curTeamID = (byte)nSelPartyID;

        // In attack setup, Next shows on teams 1 and 2 and Start only on team 3. Defence setup
        // shows neither.
        if (!m_bSetDefence)
            btnNext.gameObject.SetActive(m_curTeamID != 3);
        objStartBtn.SetActive(m_curTeamID == 3 && !m_bSetDefence);

        if (objStartBtn.activeSelf && PageArenaAuto.obj != null)
        {
            // 자동전투시, 전장 시작 버튼 뭐라고 출력할지?
            textStartBtn.text = STR.Get("UI0412");
        }

        // 모든 인벤슬롯 선택 해지
        foreach (DynamicSlot uiSlot in m_listInvenSlot)
        {
            // Clears every selection first so that _refresh_party_slot reselects only the new
            // team's members.
            uiSlot.isSelect = false;
        }

        _refresh_party_slot();

        RefreshNextBtnDesc();
        RefreshEnemySlot();
        RefreshInvenTeamMark();
    }

    /// <summary>
    /// Updates one inventory slot after a move. It is selected only when its team is the current
    /// team.
    /// </summary>
    void _refresh_inven_slot(long unitUID)
    {
        DynamicSlot slotInven = m_listInvenSlot.Find(delegate (DynamicSlot obj)
        {
            return (obj.slotUID == unitUID);
        });
        if (slotInven != null)
        {
            int nTeamIdx = m_teamInfo.GetTeamIdx(slotInven.slotUID);
            slotInven.isSelect = (m_nCurTeamIdx == nTeamIdx);
            slotInven.SetTeam(nTeamIdx);
        }
    }

    /// <summary>
    /// UID -1 is ignored, and CheckSlot can refuse the move. A successful move is always followed
    /// by SavePartyInfo.
    /// </summary>
    public void ChangeParty(long unitUID, PageArenaSetParty.ESetType eType)
    {
        if (unitUID == -1)
            return;

        if (!CheckSlot(unitUID))
            return;

        switch (eType)
        {
            case ESetType.eInven:   // 인벤 슬롯 -> 지정
                OnInvenClick(unitUID);
                break;
            case ESetType.eParty:  // 지정 -> 인벤 슬롯 
                OnPartyClick(unitUID);
                break;
        }

        SavePartyInfo();
    }

    /// <summary>
    /// Sums battle scores for the current team like _refresh_party_slot, but resolves units with
    /// the one-argument GetUnitInfo.
    /// </summary>
    void _update_battle_score()
    {
        int nTotalAtk = 0;
        long[] unitUIDList = m_teamInfo.GetTeam(m_nCurTeamIdx);

        for (int i = 0; i < unitUIDList.Length; ++i)
        {
            JUnitInfo unitInfo = Info.GetUnitInfo(unitUIDList[i]);
            if (unitInfo != null)
            {
                nTotalAtk += Info.Dict.GetUnitBattleScore(unitInfo);
            }
        }
        textAtk.text = STR.Get("UI0052", nTotalAtk.ToString());
    }

    /// <summary>
    /// Only attack setups are saved here. Each team key (1-based) maps to base type plus key minus
    /// 1; with base Arena_1, key 3 gives Arena_1 + 2. That type is made current in Info.partyList,
    /// given the UIDs and written to PlayerPrefs. The current party type is restored afterwards.
    /// </summary>
    void SavePartyInfo()
    {
        if (!m_bSetDefence)
        {
            foreach (KeyValuePair<byte, long[]> kPair in m_teamInfo.GetAllTeam())
            {
                PartyType type = (PartyType)((int)m_basePartyType + (kPair.Key - 1));
                Info.partyList.SetCurPartyType(type);
                Info.partyList.Set(kPair.Value);
                Info.partyList.SaveToPlayerPrefs();
            }
            Info.partyList.SetCurPartyType(curPartyType);
        }

        _refresh_tab_text();
    }

    /// <summary>
    /// Works from the displayed party slots, not m_teamInfo, so it relies on _refresh_party_slot
    /// being in sync. It returns true if the unit already sits in a slot. It returns false with
    /// UI0984 if another filled slot has the same unit ID. Otherwise it returns true only if a slot
    /// is empty, so a full team refuses new units.
    /// </summary>
    bool CheckSlot(long unitUID)
    {
        JUnitInfo unitInfo = Info.GetUnitInfo(unitUID, isTowerParty);
        short unitID = unitInfo != null ? unitInfo.m_sUnitID : (short)-1;

        if (isTowerParty && m_curTabType == EPartyTabType.eTower_Helper) // 서포터 참가 가능 검사
        {
            if (!PageTower.infoToday.IsHelperEmployed(unitUID))
            {
                // An unemployed helper on the helper tab passes at once. OnInvenClick then opens
                // the employment box instead of adding it.
                return true; // 서포터 고용할 수 있는 경우: 중복 유닛체크를 하지 않는다.
            }
        }

        bool isEmpty = false;
        foreach (DynamicSlot slot in listPartySlot)
        {
            if (slot.slotUID == unitUID)
            {
                return true;
            }
            else if (slot.slotUID != -1)
            {
                if (slot.slotID == unitID)
                {
                    PageMgr.AddSystemMessage("UI0984", string.Empty, string.Empty, string.Empty);
                    return false;
                }
            }
            else
                isEmpty = true;
        }

        return isEmpty;
    }

    /// <summary>
    /// Returns false when the current team in m_teamInfo already holds a unit with the same unit
    /// ID, including the same UID. It returns true when the unit cannot be resolved.
    /// </summary>
    bool _check_duplicate_unitID (long unitUID)
    {
        JUnitInfo unitInfo = Info.GetUnitInfo(unitUID, isTowerParty);
        if (unitInfo != null)
        {
            long[] teamUIDs = m_teamInfo.GetTeam(m_nCurTeamIdx);
            foreach (long uid in teamUIDs)
            {
                JUnitInfo info = Info.GetUnitInfo(uid, isTowerParty);
                if (info != null)
                {
                    if (unitInfo.m_sUnitID == info.m_sUnitID)
                        return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// On the helper tab, an unemployed helper opens the employment box and stops. An employed
    /// helper is refused if the current team already has a helper. Any other unit is removed from
    /// its team and added to the current one. A unit already in the current team is only removed,
    /// so clicking it again toggles it off.
    /// </summary>
    void OnInvenClick(long unitUID)
    {
        // 서포터 처리
        if (m_curTabType == EPartyTabType.eTower_Helper)
        {
            if (PageTower.infoToday != null && PageTower.infoToday.IsHelper(unitUID))
            {
                if (!PageTower.infoToday.IsHelperEmployed(unitUID))
                {   // 서포터 고용
                    PageTower.AddMsgBoxTowerHelperEmploy(unitUID);
                    return;
                }
                else
                {   // 서포터 중복 체크
                    long[] teamUIDs = m_teamInfo.GetTeam(m_nCurTeamIdx);
                    foreach (long uid in teamUIDs)
                    {
                        if (uid == -1)
                            continue;

                        if (PageTower.infoToday.IsHelper(uid))
                        {
                            PageMgr.AddSystemMessage(STR.Get("UI1412"), string.Empty, string.Empty, string.Empty);
                            return;
                        }
                    }
                }
            }
        }

        int nTeamIdx = m_teamInfo.GetTeamIdx(unitUID);
        m_teamInfo.RemoveUIDFromTeam(unitUID, nTeamIdx);

        // 같은 팀에서 추가하는 상황이 아닌 경우에만 해당 팀에 추가함
        if (nTeamIdx != m_nCurTeamIdx)
            m_teamInfo.InsertUIDToTeam(unitUID, m_nCurTeamIdx);

        _refresh_party_slot();

        _refresh_inven_slot(unitUID);

        return;
    }

    void OnPartyClick(long unitUID)
    {
        // Removes the unit from the current team only.
        m_teamInfo.RemoveUIDFromTeam(unitUID, m_nCurTeamIdx);

        _refresh_party_slot();
        _refresh_inven_slot(unitUID);
    }

    /// <summary>
    /// Closes the message box on top, then packs the three team UID arrays under keys 1 to 3. They
    /// are sent to the arena if that page is open, and to guild war unless
    /// CheckJustBeforeSkirmishStart returns true.
    /// </summary>
    public void FinishDefenceTeam()
    {
        PageMgr.RemoveTop(PageMsgBox.obj);

        Dictionary<byte, JArenaTeamInfo> dictTeamUID = new Dictionary<byte, JArenaTeamInfo>();
        dictTeamUID.Add((byte)1, new JArenaTeamInfo(m_teamInfo.team_uid1));
        dictTeamUID.Add((byte)2, new JArenaTeamInfo(m_teamInfo.team_uid2));
        dictTeamUID.Add((byte)3, new JArenaTeamInfo(m_teamInfo.team_uid3));

        if (PageArena.obj)
            JNetClient.Obj.ArenaTeamSet_REQ(dictTeamUID);

        if (PageGuildWar.obj)
        {
            if (PageGuildWar.obj.CheckJustBeforeSkirmishStart())
                return;
            JNetClient.Obj.GuildWarSkirmishTeamSet_REQ(dictTeamUID);
        }
    }

    public void FinishStartArena()
    {
        // Dispatches by the open page in this order: arena, tower (only for a tower party),
        // skirmish, raid. If none matches, only a warning is logged.
        if (PageArena.obj)
        {
            if (PageMsgBox.obj != null)
                PageMgr.RemoveTop(PageMsgBox.obj);

            // 자동전투시 여기서는 리턴. AutoSkip 셋팅의 call back에서 리퀘스트 보냄
            bool isPlayingAutoBattle = PageArenaAuto.obj != null && PageAutoBattle.obj != null;
            if (isPlayingAutoBattle)
                return;

            // A revenge match starts from the selected revenge record. A normal start is sent only
            // when no PageArenaAuto is open.
            if (m_isArenaRevengeMatch)
                JNetClient.Obj.ArenaRevengeStart_REQ(Info.selRevengeRecord.GetRecordUID);
            else if (!PageArenaAuto.obj)
                JNetClient.Obj.ArenaStart_REQ(Info.jArenaEnemyInfo.m_nAccountUID);
            
            PageMgr.RemoveTop(this);
        }
        else if (isTowerParty && PageTower.obj)
        {
            // With no entries left, the purchase flow runs and this page stays open.
            if (PageTower.infoToday.m_sRemainEnterCnt <= 0)
            {
                // 입장횟수 없을때 안내에 따라서 구매액션
                PageTower.obj.OnBuyEnterCount();
                return;
            }
            
            PageMgr.RemoveTop();
            JNetClient.Obj.TowerFloorStart(PageTower.curFloor);
        }
        else if (PageSkirmish.obj)
        {
            PageMgr.RemoveTop();

            // The world ID stays -1 when no enemy guild is known.
            short nWorldID = -1;
            if (Info.GuildWarManager.enemy_guild != null)
                nWorldID = Info.GuildWarManager.enemy_guild.server;

            int nEnemyGuildUID = Info.jSkirmishEnemyInfo.m_nGuildUID;
            int nEnemyAccountUID = Info.jSkirmishEnemyInfo.m_nAccountUID;
            string sEnemyNick = Info.jSkirmishEnemyInfo.m_strNick;
            int nEnemyRank = Info.jSkirmishEnemyInfo.m_nRank;

            // A waiting popup with timeout_cmd "nothing" is shown before the skirmish request is
            // sent.
            PageWaiting uiWaiting = (PageWaiting)PageMgr.Add("PopupWaiting");
            uiWaiting.timeout_cmd = "nothing";

            JGuildClient.Obj.GWarSkirmishStart_REQ(nWorldID, nEnemyGuildUID, nEnemyAccountUID, sEnemyNick, nEnemyRank);
        }
        else if (PageRaid.obj != null)
        {
            PageMgr.RemoveTop();
            JNetClient.Obj.WorldRaidStart_REQ();
        }
        else
        {
            Debug.LogWarning("Invalid PageSetArena Openned!");
        }
    }

    // ------------ TowerHelper   ------------------

    public override void SetTowerHelperInvenSlot()
    {
        // Orders employed helpers first, then by ascending unit ID, before building the helper
        // list and reapplying team marks.
        base.SetTowerHelperInvenSlot();

        if (Info.jAccountInfo == null)
        {
            Debug.LogWarning("Info.jAccountInfo is null!");
            return;
        }

        List<JTowerHelperInfo> helperList = PageTower.infoToday.m_dictHelperInfo.Values.ToList();
        helperList.Sort(delegate (JTowerHelperInfo xInfo, JTowerHelperInfo yInfo)
        {
            if (xInfo.m_bIsEmploy && !yInfo.m_bIsEmploy)
                return -1;
            if (!xInfo.m_bIsEmploy && yInfo.m_bIsEmploy)
                return 1;

            if (xInfo.m_sUnitID < yInfo.m_sUnitID)
                return -1;
            if (xInfo.m_sUnitID > yInfo.m_sUnitID)
                return 1;

            return 0;
        });

        uiInven.SetTowerHelperList(helperList, slotPrefabName, GetCurSlotType());

        RefreshInvenTeamMark();
    }

    public override void ChangeTab(int nTabID)
    {
        // The base tab change rebuilds the inventory, so team marks are applied again to the new
        // slots.
        base.ChangeTab(nTabID);

        RefreshInvenTeamMark();
    }

    // 코피 (3v3) 리벤지 적군 정보
    List<JUnitInfo> GetRevengeEnemyInfo(byte byTeam, ref bool bShow)
    {
        // Returns null, with bShow untouched, when there is no revenge data. Teams numbered above
        // the team count minus revealCnt are shown. With 3 teams and revealCnt 1, only team 3 is
        // shown; with revealCnt 0, none is. A missing team key yields null.
        List<JUnitInfo> iInfo = null;

        if (Info.jArenaRevengeEnemyInfo == null)
            return iInfo;
        
        bShow = false;

        byte revealCnt = PageArena.GetShowEnemyTeamCnt(Info.jArenaRevengeEnemyInfo.m_nScore);  // 몇 팀 정보를 오픈해 줄지 계산
        if (byTeam > (Info.jArenaRevengeEnemyInfo.m_dictUnitInfo.Count - revealCnt) )
            bShow = true;

        Info.jArenaRevengeEnemyInfo.m_dictUnitInfo.TryGetValue(byTeam, out iInfo);
        return iInfo;
    }
}
