/*
 * Shows one entry of the arena battle history and lets the player ask the server for its replay or
 * for a revenge match. SetInfo fills the row and stores the record's uid and revenge flag. The two
 * click handlers check these before calling JNetClient, and a uid of -1 means no record has been
 * set.
 */
using UnityEngine;
using UnityEngine.UI;
using UtilSys;
using JClass;
using FenviDex;
using ContainerSys;

public class ArenaRecordElt : MonoBehaviour
{
    public Button btnRecord;
    public Button btnRevenge;

    long uid = -1;
    bool revenge;

    Text textNick;
    Text textRecordTime;
    Text textRefreshScore;
    DynamicSlot slot;
    GameObject objWin;
    GameObject objLose;

    void Awake()
    {
        textNick = transform.FindChild("Nick").GetComponent<Text>();
        textRecordTime = transform.FindChild("RecordTime").GetComponent<Text>();
        textRefreshScore = transform.FindChild("RefreshScore").GetComponent<Text>();
        slot = transform.FindChild("DynamicSlot").GetComponent<DynamicSlot>();
        objWin = transform.FindChild("Win").gameObject;
        objLose = transform.FindChild("Lose").gameObject;
        slot.SetBtnEnable(false);
    }

    public long GetRecordUID { get { return uid; } }

    public void SetInfo(JArenaRecordInfo info)
    {
        // A null record hides the row and leaves the stored uid and revenge flag unchanged.
        Info.SetEnableElt(info != null, transform);
        if (info == null) return;

        uid = info.m_nUID;
        textNick.text = info.GetName();
        // The last battle time arrives in minutes and is multiplied by 60 before it is formatted.
        textRecordTime.text = STR.Get(STR.UI.UI0204, Info.TimeToString(info.m_sLastArenaMinute * 60));

        if(!info.m_bWin)
        {
            Color col = new Color(0.9f, 0.2f, 0f);
            textRefreshScore.color = col;
        }

        objWin.SetActive(info.m_bWin);
        objLose.SetActive(!info.m_bWin);

        // The sign comes from the result, so a loss worth 12 points reads "-12"; a value of zero
        // or less shows nothing.
        if (info.m_nGetScore > 0)
        {
            string plus = info.m_bWin ? "+" : "-";
            textRefreshScore.text = plus + info.m_nGetScore.ToString();
        }
        else
        {
            textRefreshScore.text = string.Empty;
        }

        slot.SetUnitID(info.m_sUnitID);
        slot.SetAccountLv(info.m_nAccountExp);
        // With no uid, or with no saved replay, the record button is relabelled and disabled.
        if(info.m_nUID == -1 || info.m_bIsReplay == false)
        {
            Text text = Any.CHILD<Text>(btnRecord, "Text");
            if (text) text.text = STR.Get(STR.UI.UI1323);

            UIEnabler.Set(btnRecord.gameObject, false);
        }

        revenge = info.m_bRevenge;
        UIEnabler.Set(btnRevenge.gameObject, revenge);
    }

    public void OnClickDetail()
    {
        if (JNetClient.Obj == null) return;
        if (uid == -1) return;
        
        JNetClient.Obj.ArenaReplayGet_REQ(uid);
    }

    public void OnRevengeMatch()
    {
        if (JNetClient.Obj == null) return;
        if (uid == -1) return;
        if (revenge == false) return;

        // When no plays remain, a confirm box is shown and no request is sent.
        if (PageArena.sCurPlayCnt <= 0)
        {
            PageMsgBox msg = PageMgr.AddMsgBox();
            msg.SetConfirm(STR.Get(STR.UI.UI0212), null);
            return;
        }
        // The row is stored in Info.selRevengeRecord before the request goes out.
        Info.selRevengeRecord = this;
        JNetClient.Obj.ArenaRevengeInfo_REQ(uid);
    }
}
