/*
 * Shows the matched raid before battle. JRaidUserUI binds a player row's name, level and party
 * slots when its root is assigned, and SetUI fills or hides that row. PageRaidMatchingInfo makes
 * one JRaidUserUI for each eP2PMaxUserCnt position in Awake. In Start it removes the matching
 * page, fills the boss image and names from the raid entry, and fills the rows from
 * Info.raidUsers. When the countdown ends, only a client JBossClient reports as admin sends the
 * start request for PageRaid.roomUID.
 */
using UnityEngine;
using UnityEngine.UI;
using UtilSys;
using JDefine;
using JClass;
using JDict;
using FenviDex;

public class JRaidUserUI
{
    private Transform m_trRoot              = null;
    private Text m_txtName                  = null;
    private Text m_txtLv                    = null;
    DynamicSlot[] m_partySlots              = new DynamicSlot[(int)EBattleN.ePlayerUnitCnt];

    public Transform root
    {
        // Assigning root binds the child widgets at once; a null root leaves the earlier
        // references as they were.
        set 
        {
            m_trRoot = value;
            _initObjects();
        }
        get { return m_trRoot; }
    }

    private void _initObjects()
    {
        if (m_trRoot == null)
            return;

        m_txtName = Any.CHILD<Text>(m_trRoot, "Name");
        m_txtLv = Any.CHILD<Text>(m_trRoot, "Lv");

        for (int i = 0; i < m_partySlots.Length; ++i)
            m_partySlots[i] = Any.CHILD<DynamicSlot>(m_trRoot, "PartyInfo/Slot" + (i + 1));
    }

    /// <summary>
    /// A null user hides the row. Units past the slot count are ignored, and slots past the unit
    /// count keep their earlier content.
    /// </summary>
    public void SetUI(JBossUserInfo infoUser)
    {
        if (infoUser == null)
        {
            Info.SetEnableElt(false, m_trRoot);
            return;
        }

        m_txtLv.text = STR.Get("UI0135", infoUser.m_sAccountLv.ToString());
        m_txtName.text = infoUser.m_strNick;

        for (int i = 0; i < m_partySlots.Length; ++i)
        {
            if (i >= infoUser.m_listUnitList.Count)
                break;

            m_partySlots[i].SetUnitInfo(infoUser.m_listUnitList[i]);
            m_partySlots[i].SetBtnEnable(false);
        }
    }
}

public class PageRaidMatchingInfo : PageTinyCountdown 
{
    public static PageRaidMatchingInfo obj;

    private Image m_imgBoss                 = null;
    private Text m_txtBossName              = null;
    private Text m_txtBossNick              = null;

    private JRaidUserUI[] m_raidUsers       = new JRaidUserUI[(int)EBattleN.eP2PMaxUserCnt];

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (obj == this)
            obj = null;
    }
    void OnEnable() { obj = this; }

	protected override void Awake() 
    {
		base.Awake();

        Smart.BeginSearch(this);
        Smart.IN("Board");

        m_imgBoss = Smart.CHILD<Image>("BossImage");
        m_txtBossName = Smart.CHILD<Text>("nameBg/nameBoss");
        m_txtBossNick = Smart.CHILD<Text>("nameBg/nameBoss/nickBoss");

        for(int i = 0; i < m_raidUsers.Length; ++i)
        {
            m_raidUsers[i] = new JRaidUserUI();
            // Row roots are named UserInfo0 onward under Board.
            m_raidUsers[i].root = Smart.CHILD("UserInfo" + i);
        }

        Smart.OUT();
	}

    protected override void Start()
    {
        base.Start();

        // The matching page is closed once this popup starts.
        PageMgr.RemoveTop(PageRaidMatching.obj);

        _set_raid_info();
        _set_raid_team();
    }

    private void _set_raid_info()
    {
        JDictRaidInfo raidInfo = Info.Raid.GetRaidInfo(PageRaid.playRaidID);
        // If the raid or the boss entry is missing, the boss widgets are left unchanged.
        if (raidInfo == null)
            return;

        DictUnitInfo dUnitInfo = Info.Unit.GetMonster(raidInfo.m_sBossID);
        if (dUnitInfo == null)
            return;

        m_imgBoss.sprite = ContainerSys.TexContainer.single.GetSprite(raidInfo.m_strBossImage);
        m_txtBossName.text = dUnitInfo.m_strName;
        m_txtBossNick.text = dUnitInfo.m_strNick;
    }

    private void _set_raid_team()
    {
        for (int i = 0; i < m_raidUsers.Length; ++i)
        {
            // Every empty position is hidden.
            if (i >= Info.raidUsers.Count)
            {
                m_raidUsers[i].SetUI(null);
                continue;
            }

            m_raidUsers[i].SetUI(Info.raidUsers[i]);
        }
    }

    #region PageTinyCountdown override

    /// <summary>
    /// The admin check means a single client sends the start request for the room.
    /// </summary>
    protected override void FuncFinishCountDown()
    {
        base.FuncFinishCountDown();

        if (FenviDex.JBossClient.Obj != null && FenviDex.JBossClient.Obj.IsAdmin())
            FenviDex.JBossClient.Obj.BossRaidStart_REQ(PageRaid.roomUID);
    }

    #endregion
}
