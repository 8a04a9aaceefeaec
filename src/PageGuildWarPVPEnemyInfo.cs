/*
 * Shows the matched opponent in a guild war duel and counts down five seconds before starting the
 * battle. Start fills the level, name, job icon and party slots from Info.guildwarPVPEnemyInfo,
 * starts the music and sets the deadline. Update then advances the countdown each frame until it
 * reaches zero and calls StartBattle. SetPing can enlarge the board with a ping warning when a
 * high ping is reported.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;		// KeyValuePair

public class PageGuildWarPVPEnemyInfo : PageTiny {
    public static PageGuildWarPVPEnemyInfo obj;

    private Text m_txtLevel;
    private Text m_txtName;
    private Image m_imgPosition;
    private DynamicSlot[] m_partySlot;
    private Text m_txtCountDown;
    private RectTransform rtBorad;
    public Image[] imgsPing;
    public Text textPing;
    public GameObject objErrorDesc;

    private float m_timeStartTo;
    private int m_remainSec = 5;

    void OnEnable() { obj = this; }
    protected override void OnDestroy() {
        base.OnDestroy();
        if (obj == this)
            obj = null;
    }
    protected override void Awake() {
        base.Awake();

        Smart.BeginSearch(this);			// Setup for find child

        rtBorad = (RectTransform)Smart.IN("Board");

        Smart.IN("PVPUserInfo");
        m_txtLevel = Smart.CHILD<Text>("Lv");
        m_txtName = Smart.CHILD<Text>("Name");
        m_imgPosition = Smart.CHILD<Image>("Position");

        Smart.IN("PartyInfo");
        m_partySlot = new DynamicSlot[3];
        for (int idx = 0; idx < m_partySlot.Length; ++idx)
            m_partySlot[idx] = Smart.CHILD<DynamicSlot>("Slot" + (idx+1).ToString());
        Smart.OUT();

        Smart.OUT();

        m_txtCountDown = Smart.CHILD<Text>("CountDown");


        Smart.OUT();

        // An open status board page is removed when this page wakes.
        if (PageGuildWarStatusBoard.obj)
            PageMgr.RemoveTop(PageGuildWarStatusBoard.obj);
    }

	protected override void Start(){
        base.Start();
        // The extra 0.99 keeps the truncated remainder at 5 for nearly the first second: at start
        // it is (int)5.99 = 5, equal to m_remainSec, so nothing changes until the value drops to
        // 4.
        m_timeStartTo = Time.realtimeSinceStartup + m_remainSec + 0.99f;

        m_txtLevel.text = STR.Get("UI0135", Info.guildwarPVPEnemyInfo.m_sAccountLv.ToString());
        m_txtName.text = Info.guildwarPVPEnemyInfo.m_strNick;
        string strIcon = "IconMiniScout";
        // Job 1 shows the normal icon; any other job shows the scout icon.
        if (Info.guildwarPVPEnemyInfo.m_byJob == 1)
            strIcon = "IconMiniNormal";
        m_imgPosition.sprite = ContainerSys.TexContainer.single.GetSprite(strIcon);

        int idx = 0;
        foreach (JClass.JUnitInfo unit in Info.guildwarPVPEnemyInfo.m_listUnitList) {
            m_partySlot[idx].SetUnitInfo(unit);
            m_partySlot[idx].SetBtnEnable(false);
            ++idx;
        }

        ContainerSys.MusicContainer.single.Play("dragon.lands.hybrid");
        ContainerSys.SoundContainer.single.Play("matching", 1.8f, false);
        m_txtCountDown.text = m_remainSec.ToString();
    }

    private void _update_count_down() {
        // Zero means no deadline: before Start sets it and after the countdown finishes, Update
        // does nothing here.
        if (m_timeStartTo <= 0f)
            return;

        int remainSec = (int)(m_timeStartTo - Time.realtimeSinceStartup);
        if (remainSec == m_remainSec)
            return;

        m_remainSec = remainSec;
        string str = m_remainSec.ToString();
        // The count sound plays once for each new second shown.
        if( str != m_txtCountDown.text) {
            ContainerSys.SoundContainer.single.Play("count", 1f, false);
            m_txtCountDown.text = str;
        }
        // StartBattle runs once, since the deadline is cleared here and the countdown switched off.
        if (remainSec <= 0) {
            m_timeStartTo = 0f;
            StartBattle();
            return;
        }
    }

    protected void Update() {
        _update_count_down();
    }

    private void StartBattle() {
        Info.StartBattle(PartyType.GuildWarSelected);

        if (PageChangeScene.obj)
            PageChangeScene.obj.fade_music = false;
    }

    public void SetPing(int ping) {
        if (!FenviDex.JGuildClient.Obj.IsConnected())
            return;

        // Pings below PageLenus.BAD_PING change nothing, and the high-ping flag is only ever set
        // to true here.
        bool bHighPing = ping >= PageLenus.BAD_PING;
        if (!bHighPing)
            return;

        Info.isHighPingPVP = bHighPing;

        textPing.text = ping.ToString();

        // Each of the four indicators turns red when the ping is above its threshold in
        // Ping.ALRET, and green otherwise.
        for (int i=0;i<4;i++)
            imgsPing[i].color = (Ping.ALRET[i] < ping) ? Color.red : Color.green;

        rtBorad.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rtBorad.rect.height + 100);

        objErrorDesc.SetActive(true);
    }
}
