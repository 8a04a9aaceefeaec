/*
 * Runs the mine page. It builds one GatherTeamElt per mine slot, fills them from the static
 * dictMine, counts candles up to their maximum using a loop timer, and keeps the page's alarm
 * icons in step. dictMine must be set before Start, because Init and RefreshGatherState read its
 * Count. Update asks the server for gather state whenever the repeat timer set in Start fires.
 * RefreshGatherState, RefreshGatherInfo and OnHarvest apply updates to the elements, and on
 * destroy CheckAllAlarm pushes the combined alarm state to the global AlarmIcon.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PageDwarvenMine : PageMgr {

//----public----
    public static PageDwarvenMine obj = null;
    private void    OnEnable        ()              { obj = this; }

    protected override void OnDestroy() {
        // Runs before base teardown, while the alarm objects and the team list can still be read.
        CheckAllAlarm();
        base.OnDestroy();
        if (obj == this) { obj = null; }
    }
//----Public----

    public const int ROB_CANDLE_COUNT = 2;

    private RectTransform m_rtBoard;
    private RectTransform m_rtContents;
    private Text m_txtCandleCnt;
    private Text m_txtRemainSec;

    private GameObject  m_objAlarmIconAttack;
    private GameObject  m_objAlarmIconAutoAttack;
    private GameObject  m_objAlarmIconHistory;
    private GameObject m_objAlarmIconAllGather;

    public GatherTeamElt selectedGatherTeam;

    public byte selectedGatherType;

    /// <summary>
    /// Read once in Awake; a change to the maximum is not seen until the page is rebuilt.
    /// </summary>
    private short sMaxCandleCnt;

    private List<GatherTeamElt>         m_listGatherTeam       = new List<GatherTeamElt>();
    /// <summary>
    /// Must be non-null before Start, because Init and RefreshGatherState read its Count with no
    /// null check.
    /// </summary>
    public static Dictionary<long, JClass.JMineGatherInfo> dictMine = null;

    // 최초 접속시 받는 것인지에 대한 플래그
    public static bool bGetHistoryReward    = false;

    protected override void Awake()
    {
        base.Awake();
        Smart.BeginSearch(this);
        m_rtBoard                           = (RectTransform)Smart.CHILD("Board");
        m_rtContents                        = (RectTransform)Smart.CHILD("Board/Inner/ScrollRect/Contents");
        m_objAlarmIconAttack                = Smart.CHILD("Board/BtnAttack/AlarmIcon").gameObject;
        m_objAlarmIconAutoAttack            = Smart.CHILD("Board/BtnAutoAttack/AlarmIcon").gameObject;
        m_objAlarmIconHistory               = Smart.CHILD("Board/BtnHistory/AlarmIcon").gameObject;
        m_objAlarmIconAllGather = Smart.CHILD("Board/BtnAllGather/AlarmIcon").gameObject;

        // The lookups between IN and OUT are relative to Board/MoneyFrame.
        Smart.IN("Board/MoneyFrame");
        m_txtCandleCnt                      = Smart.CHILD<Text>("Text");
        m_txtRemainSec                      = Smart.CHILD<Text>("Remain");
        Smart.OUT();

        sMaxCandleCnt                       = Info.GetMaxCandleCount();
    }

    protected override void Start()
    {
        base.Start();

        ContainerSys.MusicContainer.single.Play("quantum");

        Init            ();
        RefreshGatherState();

        // Starts the repeat timer that Update checks to poll gather state.
        RemainTime.Set(RemainTime.EType.eRpeat_MineInfo, 180);

        if (Info.mineRobAutoInfo.m_bAuto == true)
        {
            PageMgr.Add("PopupResearchMineAuto");
        }
    }

    private void Init()
    {
        // Uses the larger of the server's mine count and the account's mine count, so every mine
        // entry gets an element.
        int nTotalCnt       = Mathf.Max(dictMine.Count, (int)Info.GetDwarvenMineCount());
        float fTotalPosX    = 0;
        for (int i = 0; i < nTotalCnt; ++i)
        {
            var go  = GameObject.Instantiate<GameObject>(UIContainer.single.Get("GatherTeamElt"));
            go.name = "Elt" + (i + 1).ToString();
            var rt  = (RectTransform)go.transform;
            rt.SetParent(m_rtContents);
            UtilSys.JUtil.InitTransform(rt);

            // Element centers are spaced one width apart, starting half a width plus 5 from the
            // left. With a width of 400 and 3 elements, the centers are 205, 605 and 1005.
            rt.anchoredPosition =
                new Vector2(rt.rect.width * (i + 0.5f) + 5,
                                                                        16);

            var elt = go.GetComponent<GatherTeamElt>();
            // Every element gets its own position.
            elt.index = i;
            m_listGatherTeam.Add(elt);
            fTotalPosX  = rt.anchoredPosition.x + ((rt.rect.width * 0.5f) + 5);

        }

        // The content width ends 5 past the last element's right edge; for the example above, 1005
        // + 205 = 1210.
        m_rtContents.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, fTotalPosX);
        m_txtCandleCnt.text = Info.jAccountInfo.m_sCandleCnt.ToString() + "/" + sMaxCandleCnt;
    }

    protected override void Update()
    {
        base.Update();

        _update_candle_charge_sec();
        // 3분마다 갱신
        if(RemainTime.Check(RemainTime.EType.eRpeat_MineInfo))
        {
            FenviDex.JNetClient.Obj.MineGatherStateGet_REQ();
        }
    }

    public void RefreshGatherState()
    {
        // Boards with 3 or fewer slots are set to a width of 1325; larger boards keep their layout
        // width.
        int nTotalCnt = Mathf.Max(dictMine.Count, (int)Info.GetDwarvenMineCount());

        if (nTotalCnt <= 3)
        {
            m_rtBoard.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1325);
        }


        int nIndex = 0;
        // Mines fill the elements in dictionary order, so dictMine must not hold more entries than
        // Init built.
        foreach (var mineInfo in dictMine.Values)
        {
            m_listGatherTeam[nIndex].SetGatherInfo(mineInfo);
            ++nIndex;
        }

        for (int i = nIndex; i < m_listGatherTeam.Count; ++i)
        {
            // Elements past the last mine are reset to their empty state.
            m_listGatherTeam[i].Init();
        }

        RefreshHistoryAlarmIcon(bGetHistoryReward);
        RefreshAllGatherAlarm();
    }

    public void RefreshGatherInfo(JClass.JMineGatherInfo info)
    {
        // Only the first element whose Check accepts the info is updated; if none matches, the
        // update is dropped.
        for(int i = 0; i < m_listGatherTeam.Count; ++i)
        {
            if (false == m_listGatherTeam[i].Check(info))
                continue;

            m_listGatherTeam[i].SetGatherInfo(info);
            break;
        }
    }

    public void OnHarvest(long nMineUID, int nGetPoint, JClass.JConsumeItemInfo jConInfo, int nRewardCubic)
    {
        for (int i = 0; i < m_listGatherTeam.Count; ++i)
        {
            if (false == (m_listGatherTeam[i].mineUID == nMineUID))
                continue;

            m_listGatherTeam[i].Harvest();
            break;
        }

        var rewards = new System.Collections.Generic.List<JClass.JRewardInfo>();
        // Gold is awarded only when points are earned and there is no consumable (ID -1). Any
        // consumable replaces the gold, and cubic is added on top. For example, 50 points, ID -1
        // and 3 cubic give gold 50 and cubic 3. If all are empty, the popup still opens with an
        // empty list.
        if(nGetPoint > 0 && jConInfo.m_sConsumeItemID == -1)
        {
            rewards.Add(new JClass.JRewardInfo(JClass.EMoneyType.eGold, -1, nGetPoint));
        }
        else if(jConInfo.m_sConsumeItemID != -1)
        {
            rewards.Add(new JClass.JRewardInfo(JClass.EMoneyType.eConsumeItem, jConInfo.m_sConsumeItemID, jConInfo.m_nConsumeItemCnt));
        }

        if(nRewardCubic > 0)
        {
            rewards.Add(new JClass.JRewardInfo(JClass.EMoneyType.eCubic, -1, nRewardCubic));
        }

        PageMgr.Add("PopupMultipleReward");
        PageMultipleReward.obj.SetReward(rewards);
    }

    public List<long> listDisableUID
    {
        get
        {
            // Builds a new list on each read by joining every element's partyUID; duplicates are
            // kept.
            List<long> listUID = new List<long>();
            foreach (var elt in m_listGatherTeam)
            {
                listUID.AddRange(elt.partyUID);
            }
            return listUID;
        }
    }

    public void CallHelpPopup()
    {
        PageMgr.AddHelp(JDict.EHelpType.eDwarf);
    }

    private void _update_candle_charge_sec()
    {
        string strSec = string.Empty;

        if (Info.jAccountInfo.m_sCandleCnt < sMaxCandleCnt)
        {
            // Adds the count RemainTime.GetLoop returns for the candle loop, then clamps it to the
            // maximum.
            Info.jAccountInfo.m_sCandleCnt += (short)RemainTime.GetLoop(RemainTime.EType.eLoop_MineCandle);

            if (Info.jAccountInfo.m_sCandleCnt > sMaxCandleCnt)
                Info.jAccountInfo.m_sCandleCnt = sMaxCandleCnt;

            m_txtCandleCnt.text = Info.jAccountInfo.m_sCandleCnt.ToString() + "/" + sMaxCandleCnt.ToString();

            int nTime   =   RemainTime.Get(RemainTime.EType.eLoop_MineCandle);
            int nMin    =   (int)(nTime / 60.0f);
            // Formats the time to the next candle, for example 125 seconds as "(02:05)". At the
            // maximum the text stays empty.
            int nSec    =   (nTime % 60);

            strSec      =  "("+ nMin.ToString("00") + ":" + nSec.ToString("00") +")";
        }

        if (m_txtRemainSec.text != strSec)
            m_txtRemainSec.text = strSec;


        // The attack alarms light up only when the candles are full.
        _refresh_attack_alarm_icon(Info.jAccountInfo.m_sCandleCnt >= sMaxCandleCnt);
    }

    public void RefreshCandle()
    {
        m_txtCandleCnt.text = Info.jAccountInfo.m_sCandleCnt.ToString() + "/" + sMaxCandleCnt.ToString();
        _update_candle_charge_sec();
    }

    public void OpenGatherRobInfo()
    {
        // Needs at least 2 candles; the same literal is passed as the message argument.
        if (Info.jAccountInfo.m_sCandleCnt < 2)
        {
            PageMgr.AddSystemMessage("UI0399", 2.ToString(), string.Empty, string.Empty);
            return;
        }

        PageMgr.Add("PopupGatherRobInfo");
    }

    private void _refresh_attack_alarm_icon(bool bActive)
    {
        if (m_objAlarmIconAttack != null)
        {
            // This parses as (activeSelf == false) == bActive, which is true only when the current
            // state differs from bActive, so SetActive is called only on a change.
            if (m_objAlarmIconAttack.activeSelf == false == bActive)
                m_objAlarmIconAttack.SetActive(bActive);
        }

        if (m_objAlarmIconAutoAttack != null)
        {
            if (m_objAlarmIconAutoAttack.activeSelf == false == bActive)
                m_objAlarmIconAutoAttack.SetActive(bActive);
        }
    }

    public void RefreshHistoryAlarmIcon(bool bActive)
    {
        if (m_objAlarmIconHistory == null)
            return;

        m_objAlarmIconHistory.SetActive(bActive);
    }

    public void CheckAllAlarm()
    {
        // Checks the attack, auto and history icons first, then each element's isShowAlarm; a
        // destroyed or missing icon converts to false.
        bool check  = false;
        if(m_objAlarmIconAttack)
        {
            check   = m_objAlarmIconAttack.activeSelf;
        }

        if(check == false)
        {
            if(m_objAlarmIconAutoAttack)
            {
                check   = m_objAlarmIconAutoAttack.activeSelf;
            }
        }

        if (check == false)
        {
            if (m_objAlarmIconHistory)
            {
                check = m_objAlarmIconHistory.activeSelf;
            }
        }

        // 전체 시설에 대한 알람을 체크
        if(check == false)
        {
            for(int i =0; i < m_listGatherTeam.Count; ++i)
            {
                if(m_listGatherTeam[i].isShowAlarm())
                {
                    check   = true;
                    break;
                }
            }
        }

        // The global flag is written, and CheckAlarms is called, only when the value changes.
        if(AlarmIcon.jAlarm.m_bAlramMine != check)
        {
            AlarmIcon.jAlarm.m_bAlramMine   = check;
            AlarmIcon.CheckAlarms();
        }


    }

    public void OpenGatherAuto()
    {
        if(Info.jAccountInfo.m_sCandleCnt < 2)
        {
            PageMgr.AddSystemMessage("UI0399", 2.ToString(), string.Empty, string.Empty);
            return;
        }

        PageMgr.Add("PopupGatherAuto");
    }
    public void GatherAutoMsgBox(string str)
    {
        var msgBox = PageMgr.AddMsgBox();
        msgBox.SetTitle("UI0116");
        msgBox.SetText(str);
        // The yes button sends the gather_auto_reward command.
        msgBox.SetBtnYes("UI0003", "gather_auto_reward");
    }

    /// <summary>
    /// 보상품을  받음
    /// Info.mineRobAutoInfo.Init();를 같이 꼭 넣어준다
    /// </summary>
    public void GetGatherAutoReward()
    {
        if (Info.mineRobAutoInfo.rewardInfo.Count != 0)
        {
            var pageReward = PageMgr.Add("PopupMultipleReward") as PageMultipleReward;
            // Copied because Info.mineRobAutoInfo.Init() runs just below.
            var rewards = new List<JClass.JRewardInfo>(Info.mineRobAutoInfo.rewardInfo);
            pageReward.SetReward(rewards);
        }
        else
        {
            var msgBox  = PageMgr.AddMsgBox();
            msgBox.SetTitle("UI0116");
            msgBox.SetText(STR.Get("UI1607"));
            msgBox.SetBtnYes("UI0003", null);
        }
        Info.mineRobAutoInfo.Init();
    }

    public void RefreshAllGatherAlarm()
    {
        bool check = false;
        for(int i =0; i < m_listGatherTeam.Count; ++i)
        {
            // The all-gather alarm is on when any element is in the gathering state.
            if(m_listGatherTeam[i].state == GatherTeamElt.EState.eGathering)
            {
                check = true;
                break;
            }
        }

        m_objAlarmIconAllGather.gameObject.SetActive(check);
    }

    public void GetAllGather()
    {
        //우선 한개라도 켜져 있는지에 대해 체크한다
        bool check = false;
        for (int i = 0; i < m_listGatherTeam.Count; ++i)
        {
            if (m_listGatherTeam[i].state == GatherTeamElt.EState.eGathering)
            {
                check = true;
                break;
            }
        }

        if (check == false)
        {
            PageMgr.AddSystemMessage("UI2205", string.Empty, string.Empty, string.Empty);
            return;
        }

        var pageAllGather = PageMgr.Add("PopupAllGather") as PageAllGather;
        // The popup receives the live element list itself, not a copy.
        pageAllGather.SetGatherTeamElt(m_listGatherTeam);
    }
}
