/*
 * Shows one team slot in a mine-gathering list: three unit slots, output per hour, a fill gauge, a
 * rob amount and buttons that follow the current state. UI references are found once by _init_UI,
 * which Awake or Init run first. Init resets the slot to empty. Either SetGatherInfo overload
 * builds three unit entries for _set_gather_info, which fills the texts and icons and then calls
 * _refresh_get_point for the gauge, background and alarm. The state setter, SetButton and
 * _refresh_get_point share m_state. Harvest and ButtonClick act on the stored m_gatherInfo.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class GatherTeamElt : MonoBehaviour
{
    /// <summary>
    /// eNone is an empty slot, eGathering a team that is gathering, and eRobTarget a team shown as
    /// a target to rob; the state decides which info panel and which of the three buttons is
    /// visible.
    /// </summary>
    public enum EState
    {
        eNone = 0,
        eGathering,
        eRobTarget
    }

    GameObject m_gainInfo;
    GameObject m_robInfo;

    GameObject m_gatherOn;

    GameObject m_gatherOff;
    Image m_imgGatherOff;

    GameObject m_btnGather;
    GameObject m_btnRob;
    GameObject m_btnParty;

    /// <summary>
    /// Holds three DynamicSlot children found in _init_UI; index i matches index i of the
    /// three-entry unit array passed to _set_gather_info.
    /// </summary>
    List<DynamicSlot> m_listUnitSlot = new List<DynamicSlot>();

    /// <summary>
    /// The gauge width read at init is the 100% width; _refresh_get_point scales it by the fill
    /// ratio.
    /// </summary>
    RectTransform m_gauge;
    float m_gauge_width;
    /// <summary>
    /// Four gold and four exp icons: index 0 is the per-hour line, 1 the gauge, 2 the rob amount
    /// and 3 the gather button; _set_gather_info shows only the set that matches the mine type.
    /// </summary>
    Image[] m_iconGold;
    Image[] m_iconExp;
    TextFit m_gainPerHour;
    Text m_gainPercent;

    Text m_battleScore;

    Image m_imgPlus;

    TextFit m_txtRobAmount;
    Text m_txtRobName;

    GameObject m_objAlarmIcon;

    /// <summary>
    /// Only read and written through the index property.
    /// </summary>
    int m_idx = -1;
    /// <summary>
    /// Null until _set_gather_info stores it, and cleared again by Init; mineUID and mineType read
    /// it without a check, so they need info to be set first.
    /// </summary>
    JClass.JMineGatherInfo m_gatherInfo = null;

    EState m_state = EState.eGathering;
    /// <summary>
    /// Lets both Awake and Init run _init_UI without finding the children twice, whichever of them
    /// runs first.
    /// </summary>
    bool init_UI = false;

    // Property
    public int index
    {
        get { return m_idx; }
        set { m_idx = value; }
    }

    /// <summary>
    /// Returns a new empty list when no info is set, so callers never get null.
    /// </summary>
    public List<long> partyUID { get { return m_gatherInfo != null ? m_gatherInfo.m_listUnitUID : new List<long>(); } }

    public EState state
    {
        get { return m_state; }
        set
        {
            // The setter stores the state, switches the rob and gain panels, the buttons and the
            // grey tint of the off background; m_imgGatherOff must already be found, so _init_UI
            // has to have run.
            m_state = value;

            if (m_robInfo != null)
                m_robInfo.SetActive(m_state == EState.eRobTarget);

            if (m_gainInfo != null)
                m_gainInfo.SetActive(m_state == EState.eGathering);

            SetButton(value);

            // 비어있는 상태면 이미지에 회색음영을 입힌다
            m_imgGatherOff.color = (state == EState.eNone) ? new Color(1f, 1f, 1f, 0.5f) : Color.white;
            // An empty slot gets half alpha and the grey UI shader; any other state restores white
            // and the default material.
            m_imgGatherOff.material = (state == EState.eNone) ? new Material(Shader.Find("UI/Grey")) : null;
        }
    }

    public long mineUID { get { return m_gatherInfo.m_nMineUID; } }
    public byte mineType { get { return m_gatherInfo.m_byType; } }

    /// <summary>
    /// Shows exactly one of the party, gather and rob buttons for each state.
    /// </summary>
    void SetButton(EState state)
    {
        m_btnParty.gameObject.SetActive(state == EState.eNone);
        m_btnGather.gameObject.SetActive(state == EState.eGathering);
        m_btnRob.gameObject.SetActive(state == EState.eRobTarget);
    }

    void Awake()
    {
        if (init_UI == false)
            _init_UI();
    }

    void _init_UI()
    {
        Smart.BeginSearch(this);

        for (int i = 0; i < 3; i++)
        {
            m_listUnitSlot.Add(Smart.CHILD<DynamicSlot>("DynamicSlot" + i));
        }

        m_iconGold = new Image[4];
        m_iconExp = new Image[4];

        m_gatherOn = Smart.CHILD("BackImageOn").gameObject;
        m_gatherOff = Smart.CHILD("BackImageOff").gameObject;
        m_imgGatherOff = m_gatherOff.GetComponent<Image>();

        m_gainInfo = Smart.IN("GainInfo").gameObject;
        {
            m_iconExp[0] = Smart.CHILD<Image>("GainPerHour/IconExp");
            m_iconGold[0] = Smart.CHILD<Image>("GainPerHour/IconGold");

            m_gauge = Smart.CHILD("Gauge") as RectTransform;
            // Read before anything resizes the gauge, so it holds the full width.
            m_gauge_width = m_gauge.sizeDelta.x;
            m_iconExp[1] = Smart.CHILD<Image>("Gauge/Exp");
            m_iconGold[1] = Smart.CHILD<Image>("Gauge/Gold");

            m_gainPerHour = Smart.CHILD<TextFit>("GainPerHour");
            m_gainPercent = Smart.CHILD<Text>("GaugeText");
        }
        Smart.OUT();

        m_robInfo = Smart.IN("RobInfo").gameObject;
        {
            m_txtRobAmount = Smart.CHILD<TextFit>("RobAmount");
            m_txtRobName = Smart.CHILD<Text>("RobName");
            m_iconExp[2] = Smart.CHILD<Image>("RobAmount/RobIcon/Exp");
            m_iconGold[2] = Smart.CHILD<Image>("RobAmount/RobIcon/Gold");
        }
        Smart.OUT();

        m_battleScore = Smart.CHILD<Text>("BattleScore");

        m_btnGather = Smart.IN("ButtonGather").gameObject;
        {
            m_iconExp[3] = Smart.CHILD<Image>("Icon/Exp");
            m_iconGold[3] = Smart.CHILD<Image>("Icon/Gold");
        }
        Smart.OUT();

        m_btnRob = Smart.CHILD("ButtonRob").gameObject;
        m_btnParty = Smart.CHILD("ButtonParty").gameObject;

        m_objAlarmIcon = Smart.CHILD("AlarmIcon").gameObject;

        init_UI = true;
    }

    void Start()
    {
        // Start runs after Awake, so the icon arrays are already filled; if the item lookup
        // returns null, the icons keep their existing sprites.
        JDict.JDictConsumeItemInfo consumeItem = Info.ConsumeItem.GetConsumeItem(Info.Statics.m_sMineExpItemID);

        if (consumeItem != null)
        {
            for (int i = 0; i < m_iconExp.Length; i++)
                if (i != 1) // 정보표시가 m_iconExp[1] 을 사용하지 않음
                    m_iconExp[i].sprite = ContainerSys.TexContainer.single.GetSprite(consumeItem.m_strIcon);
        }
    }

    /// <summary>비활성화</summary>
    public void Init()
    {
        // Init clears the info, hides unit slots, the gain panel and the score, shows the off
        // background, and finally sets eNone through the setter so the buttons and grey tint
        // follow.
        if (init_UI == false)
            _init_UI();

        m_gatherInfo = null;

        for (int i = 0; i < m_listUnitSlot.Count; i++)
        {
            m_listUnitSlot[i].gameObject.SetActive(false);
        }

        m_gainInfo.SetActive(false);
        m_battleScore.gameObject.SetActive(false);
        m_gatherOn.SetActive(false);
        m_gatherOff.SetActive(true);
        state = EState.eNone;
    }

    /// <summary>
    /// Fills slot i from listMinUnit[i] and pads the rest with empty units; for example, two units
    /// fill slots 0 and 1 and leave slot 2 empty. Unlike the other overload it leaves the state
    /// unchanged.
    /// </summary>
    public void SetGatherInfo(JClass.JMineGatherInfo Info, List<JClass.JUnitMinInfo> listMinUnit, string name = "")
    {
        JClass.JUnitInfo[] listUnit = new JClass.JUnitInfo[3];

        for (int i = 0; i < listUnit.Length; i++)
        {
            if (i < listMinUnit.Count)      // 채집자 1 ~ 3명
                listUnit[i] = new JClass.JUnitInfo(listMinUnit[i]);
            else                            // 채집자 없음
                listUnit[i] = new JClass.JUnitInfo();
        }

        m_txtRobName.text = name;
        _set_gather_info(Info, listUnit);
    }

    /// <summary>
    /// Resolves each of the three unit UIDs to local unit info. A short UID list logs an error and
    /// pads with empty units, and an unknown UID also gives an empty unit. The state is set to
    /// eGathering before _set_gather_info, because that method reads it when showing panels.
    /// </summary>
    public void SetGatherInfo(JClass.JMineGatherInfo info)
    {
        JClass.JUnitInfo[] listUnit = new JClass.JUnitInfo[3];

        for (int i = 0; i < 3; i++)
        {
            if (i >= info.m_listUnitUID.Count)
            {
                Debug.LogError("Invalid Length! " + info.m_listUnitUID.Count);
                listUnit[i] = new JClass.JUnitInfo();
                continue;
            }

            JClass.JUnitInfo unitInfo = Info.GetUnitInfo(info.m_listUnitUID[i], false);

            if (unitInfo == null)
                listUnit[i] = new JClass.JUnitInfo();
            else
                listUnit[i] = unitInfo;
        }

        state = EState.eGathering;
        _set_gather_info(info, listUnit);
    }

    void _set_gather_info(JClass.JMineGatherInfo info, JClass.JUnitInfo[] listUnit)
    {
        // Both overloads always build three entries, so this guard only stops other array sizes.
        if (listUnit.Length != 3)
        {
            Debug.LogError("Invalid UnitList Array length!");
            return;
        }

        m_gatherInfo = info;

        for (int i = 0; i < m_listUnitSlot.Count; i++)
        {
            m_listUnitSlot[i].SetUnitInfo(listUnit[i]);
            m_listUnitSlot[i].gameObject.SetActive(true);
            m_listUnitSlot[i].SetBtnEnable(false);
        }
        // The score and the gain panel appear only when the team has at least one unit UID.
        m_battleScore.gameObject.SetActive(m_gatherInfo.m_listUnitUID.Count > 0);

        m_gainInfo.gameObject.SetActive(m_gatherInfo.m_listUnitUID.Count > 0 && state == EState.eGathering);
        m_robInfo.gameObject.SetActive(state == EState.eRobTarget);

        // Type 0 shows gold icons and type 1 exp icons; an empty team or any other type hides
        // both.
        for (int i = 0; i < m_iconExp.Length; i++)
        {
            m_iconGold[i].gameObject.SetActive(m_gatherInfo.m_listUnitUID.Count > 0 && m_gatherInfo.m_byType == 0);
            m_iconExp[i].gameObject.SetActive(m_gatherInfo.m_listUnitUID.Count > 0 && m_gatherInfo.m_byType == 1);
        }

        float gainPerHour = Info.Dict.Mine_GainPerHour(m_gatherInfo.m_byType, m_gatherInfo.m_nTotalBattleScore);
        // Type 0 rounds up to a whole number, for example 12.3 gives "13"; other types round up to
        // hundredths, for example 1.234 gives CeilToInt(123.4) = 124, so "1.24".
        string stringEffectByBaby = m_gatherInfo.m_byType == 0 ?
            Mathf.CeilToInt(gainPerHour).ToString() : (Mathf.CeilToInt(gainPerHour * 100) * 0.01f).ToString("0.00");
        m_gainPerHour.SetText(STR.Get("UI0354", stringEffectByBaby));
        m_battleScore.text = STR.Get("UI0111") + " " + m_gatherInfo.m_nTotalBattleScore.ToString();

        // The rob amount is the collected points times the rob rate, rounded up: 255 points at a
        // rate of 0.1 give 25.5, shown as 26.
        m_txtRobAmount.SetText(m_gatherInfo.m_byType == 0 ?
            STR.Get("UI0408", Mathf.CeilToInt(m_gatherInfo.m_nGetPoint * Info.Statics.m_fMineRobRate).ToString())
            : STR.Get("UI0407", Mathf.CeilToInt(m_gatherInfo.m_nGetPoint * Info.Statics.m_fMineRobRate).ToString()));

        _refresh_get_point();
    }

    /// <summary>
    /// The ratio is collected points divided by the maximum gain for the team's score, capped at 1.
    /// It stays 0 when the score or the maximum is 0. The maximum is cut to an int first, so 99.7
    /// counts as 99. For example, 50 of 200 gives 25% and a quarter-width gauge.
    /// </summary>
    public void _refresh_get_point()
    {
        //채집 할 수 있는 최대 비율을 채워놔야하기 때문에 서버에서 실시간으로 반영되는 산출량과 2산출량을 체크해서 표시해줌.
        float ratio = 0f;
        
        if(m_gatherInfo.m_nTotalBattleScore > 0)
        {
            float fMax = (int)Info.Dict.Mine_MaxGain(m_gatherInfo.m_byType, m_gatherInfo.m_nTotalBattleScore);
            if(fMax != 0f)
                ratio = m_gatherInfo.m_nGetPoint / fMax;
        }

        ratio = Mathf.Min(1f, ratio);

        m_gainPercent.text = ((int)(ratio * 100f)).ToString() + "%";
        m_gauge.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, m_gauge_width * ratio);
        int percent = (int)(ratio * 100);

        // With no points, a gathering slot shows the off background and switches m_state to eNone
        // directly. This skips the setter, so the panels and tint stay as they were and only the
        // party button replaces the gather button.
        if (state == EState.eGathering)
        {
            m_gatherOn.SetActive( m_gatherInfo.m_nGetPoint > 0 );
            m_gatherOff.SetActive( m_gatherInfo.m_nGetPoint <= 0 );

            if (m_gatherInfo.m_nGetPoint <= 0)
            {
                m_state = EState.eNone;
                SetButton( EState.eNone );
            }
            else
            {
                SetButton( EState.eGathering );
            }
        }
        else if (state == EState.eRobTarget)
        {
            // percent is truncated, so the on background needs a ratio of at least 0.01.
            m_gatherOn.SetActive(percent > 0);
            m_gatherOff.SetActive(percent <= 0);

            SetButton(state);
        }

        // The alarm shows only for a gathering team with a full gauge; a slot just switched to
        // eNone above never shows it.
        m_objAlarmIcon.SetActive((m_state == EState.eGathering) &&  ratio == 1f);
    }

    /// <summary>
    /// An empty slot accepts any mine. Otherwise the slot matches only the same mine UID, and info
    /// must not be null.
    /// </summary>
    public bool Check( JClass.JMineGatherInfo info )
    {
        if (m_gatherInfo == null) return true;

        return m_gatherInfo.m_nMineUID == info.m_nMineUID;
    }

    /// <summary>
    /// Clears only the local point count; for a gathering slot the refresh then turns it into an
    /// empty-looking slot with the party button.
    /// </summary>
    public void Harvest()
    {
        m_gatherInfo.m_nGetPoint = 0;
        _refresh_get_point();
    }

    public void ButtonClick()
    {
        // Registers this slot as the selected one before branching, so the popups and party page
        // opened below can find it.
        PageDwarvenMine.obj.selectedGatherTeam = this;
        switch(state)
        {
            case EState.eNone:
            case EState.eGathering:
            {
                // Points waiting: ask to harvest, with the mine UID carried in the yes action
                // string. Otherwise it opens the gather type popup, which also covers an empty
                // slot.
                if (m_gatherInfo != null && m_gatherInfo.m_nGetPoint > 0)
                {
                    PageMsgBox msgBox = PageMgr.AddMsgBox();
                    string str = m_gatherInfo.m_byType == 0 ? "UI0352" : "UI0353";

                    msgBox.SetTitle(STR.Get("UI0373"));
                    msgBox.SetText(STR.Get(str, m_gatherInfo.m_nGetPoint.ToString()));
                    msgBox.SetBtnYes("UI0004", "gahter_harvest," + m_gatherInfo.m_nMineUID.ToString());
                    msgBox.SetBtnNo("UI0005", "close_page");
                }
                else
                {
                    PageMgr.Add("PopupGatherType");
                }

                break;
            }
            case EState.eRobTarget:
            {
                //채집권을 사용하지 않았을 땐 약탈을 할 수 없다.
                if (Info.jAccountInfo.m_sCandleCnt < 2)
                {
                    PageMgr.AddSystemMessage("UI0399", 2.ToString());
                    return;
                }

                Info.OpenPageSetParty(PartyType.DwarvenRob);

                break;
            }
            default : break;
        }


    }

    public void ChangeUnit()
    {
        // An empty slot sends -1 as the mine UID, together with the page's selected gather type
        // and the current party.
        long mineUID = -1;

        if (m_gatherInfo != null)
        {
            mineUID = m_gatherInfo.m_nMineUID;
        }

        FenviDex.JNetClient.Obj.MineGatherChangeUnit_REQ(mineUID, PageDwarvenMine.obj.selectedGatherType, Info.partyList.GetPartyAsList(true));
    }

    public bool isShowAlarm()
    {
        // Returns false until _init_UI has found the icon.
        if (m_objAlarmIcon == null)
            return false;

        return m_objAlarmIcon.activeSelf;
    }
}
