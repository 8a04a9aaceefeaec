/*
 * Shows one Lenus replay: two LenusReplayUser panels, one per side, each with three unit slots,
 * plus share and date controls. SetInfo stores the replay UID and list type, fills both panels,
 * and decides whether to reveal the win or loss result, hiding it for weekly replays the player
 * has not yet watched. OnReplay requests the replay by list type and records its UID as seen, so a
 * later SetInfo for the same replay reveals its result; the share methods use the same UID and
 * type.
 */
using UnityEngine;
using UnityEngine.UI;
using UtilSys;
using JClass;

/// <summary>
/// One side of a replay row; InitSlot must run before SetUser, since SetUser reads the slots array.
/// </summary>
[System.Serializable]
public struct LenusReplayUser
{
    public GameObject obj;
    public Image imgGrade;
    public Text txtNick;
    public Text txtScore;
    public Text txtResult;
    DynamicSlot[] slots;

    public void InitSlot()
    {
        slots = new DynamicSlot[3];
        for (int i = 0; i < 3; i++)
            slots[i] = Any.CHILD<DynamicSlot>(obj.transform, "Slot" + i);
    }

    public void SetUser(JLenusRecordUser infoUser)
    {
        // Icon and score colour are set only when a league entry is found; otherwise the previous
        // values stay.
        JDict.JDictLenusLeagueCommon infoLenus = Info.Reward.GetLenusLeague(infoUser.m_byLenusLeague, 2);
        if (null != infoLenus) {
            imgGrade.sprite = ContainerSys.TexContainer.single.GetSprite(infoLenus.m_strLeagueIcon);
            txtScore.color = new Color32(infoLenus.m_byRGB[0], infoLenus.m_byRGB[1], infoLenus.m_byRGB[2], 255);
        }

        txtNick.text = infoUser.m_strNick;
        txtScore.text = infoUser.m_nLenusScore.ToString();

        // Each slot is reset with Init before it is filled; the loop ends at the first index with
        // no unit in the list.
        for (int i = 0; i < slots.Length; i++) {
            slots[i].Init();

            if (i >= infoUser.m_listUnits.Count)
                break;

            slots[i].SetUnitCompactInfo(infoUser.m_listUnits[i]);
            slots[i].SetBtnEnable(false);
        }
    }

    public void ResultOff() 
    {
        txtResult.gameObject.SetActive(false);
    }

    public void SetResult(string text)
    {
        txtResult.gameObject.SetActive(true);
        txtResult.text = text;
    }
}

public class LenusReplayElt : MonoBehaviour {
    /// <summary>
    /// Rich-text opening tags; every use appends a closing tag.
    /// </summary>
    static string winColor  = "<color=#81c6f0>";
    static string loseColor = "<color=#ff9d00>";

    public enum EType : int {
        WeeklyPlay = 0,
        LastestPlay,
        /// <summary>
        /// An alias with the same value as WeeklyPlay, 0.
        /// </summary>
        LastestWeek = WeeklyPlay,
    }

    public LenusReplayUser userLeft;
    public LenusReplayUser userRight;
    public Button btnShare;
    public Text txtDate;

    EType m_eType;
    /// <summary>
    /// -1 until SetInfo runs.
    /// </summary>
    long  m_nUID = -1;

    public EType eType { set { m_eType = value; } }
    
    #region MonoBehaviour

    protected void Awake()
    {
        userLeft.InitSlot();
        userRight.InitSlot();
    }

    #endregion

    
    #region Method

    void _set_result(long replayUID, byte byResult)
    {
        bool isSeen = true;
        // A result counts as unseen only when its UID is not yet recorded and the row is not a
        // latest-play row, so latest-play results are always revealed.
        if (JReplayUIDChecker.AlreadySeen(replayUID) == false && 
            EType.LastestPlay != m_eType)
            isSeen = false;

        // ResultOff hides the right text; SetResult shows it again when a reused row gets a
        // result.
        if (byResult == 0 || isSeen == false)
        {
            userRight.ResultOff();
            userLeft.SetResult(STR.Get("UI1955"));
        }
        else if (byResult == 1)
        {
            // Result 1 is shown as a left win and 2 as a right win.
            userLeft.SetResult(winColor + STR.Get("UI0202") + "</color>");
            userRight.SetResult(loseColor + STR.Get("UI0203") + "</color>");
        }
        else if (byResult == 2)
        {
            userLeft.SetResult(loseColor + STR.Get("UI0203") + "</color>");
            userRight.SetResult(winColor + STR.Get("UI0202") + "</color>");
        }
        else if (byResult == 3)
        {
            // Result 3 shows a draw label on both sides; any other value falls through to the same
            // text as an unrevealed result.
            userLeft.SetResult("DRAW");
            userRight.SetResult("DRAW");
        }
        else
        {
            userRight.ResultOff();
            userLeft.SetResult(STR.Get("UI1955"));
        }
            
    }
    public void SetInfo(EType eType, JLenusRecordInfo infoReplay)
    {
        m_nUID = infoReplay.m_nUID;
        m_eType = eType;

        userLeft.SetUser(infoReplay.m_jUser1);
        userRight.SetUser(infoReplay.m_jUser2);
        // The share button only appears for latest plays and the date only for weekly plays.
        this.btnShare.gameObject.SetActive(eType == EType.LastestPlay);
        this.txtDate.gameObject.SetActive(eType == EType.WeeklyPlay);

        // The stored value is in minutes and is converted to seconds for formatting: 90 becomes
        // 5400.
        txtDate.text = STR.Get("UI0204", Info.TimeToString(infoReplay.m_sLastArenaMinute * 60, 1, false));
        _set_result(infoReplay.m_nUID, infoReplay.m_byResult);
    }

    #endregion

    #region Event

    public void OnReplay() 
    {
        if (m_eType == EType.WeeklyPlay)
            FenviDex.JNetClient.Obj.LenusThisWeekReplayGet_REQ(m_nUID);
        else if (m_eType == EType.LastestPlay)
            FenviDex.JNetClient.Obj.LenusReplayGet_REQ(m_nUID);

        // The UID is recorded whatever the type, so the next SetInfo for this replay counts it as
        // seen.
        JReplayUIDChecker.AddUID(m_nUID);
    }

    public void OnShare(bool show) 
    {
        PageMgr.Add("PopupReplayShare");
        PageReplayShare.obj.SetReplayInfo(m_nUID, m_eType);
    }

    public void OnShareToChat(int type)
    {
        var listSupported = new JChatMsg.ContentType[]
        { 
            JChatMsg.ContentType.eLinkLenusReplayWeek 
        ,   JChatMsg.ContentType.eLinkLenusReplay
        };

        // Indexed by the enum value: WeeklyPlay (0) maps to the weekly link type and LastestPlay
        // (1) to the plain replay link.
        var reqType = listSupported[(int)m_eType];

        // Type 0 sends the link to general chat and type 1 to guild chat; other values send
        // nothing.
        if (type == 0)
            FenviDex.JChatClient.Obj.ChatLinkREQ((byte)reqType, m_nUID);
        else if (type == 1)
            FenviDex.JChatClient.Obj.ChatGuildLink_REQ((byte)reqType, m_nUID);
    }

    #endregion
}
