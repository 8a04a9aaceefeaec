/*
 * Shows one entry of the arena history list; a null record hides the row. SetInfo keeps the record
 * so OnClickDetail can pass it to the detail popup.
 */
using UnityEngine;
using UnityEngine.UI;
using JClass;

public class LettiArenaHistoryElt : MonoBehaviour {
    public GameObject objWin;
    public GameObject objLose;
    public Text txtTime;
    public Text txtScore;
    public Text txtIndex;

    JLettiHistory m_infoHistory;

    public void SetInfo(JLettiHistory infoHistory, int index)
    {
        // Hides the row when there is no record and shows it otherwise; for null the stored record
        // keeps its previous value.
        Info.SetEnableElt(null != infoHistory, transform);
        if (null == infoHistory)
            return;

        m_infoHistory = infoHistory;
        
        objWin.SetActive(m_infoHistory.isWin);
        objLose.SetActive(!m_infoHistory.isWin);

        // The registration value is cast to short before formatting.
        txtTime.text = Info.GetLastRobHourStr((short)m_infoHistory.m_nLastRegDate);
        txtScore.text = m_infoHistory.m_jScoreInfo.m_nTotalScore.ToString();
        txtIndex.text = STR.Get("UI1675", index.ToString());
    }

    public void OnClickDetail()
    {
        PageMgr.Add("PopupLettiArenaHistoryInfo");
        PageLettiArenaHistoryInfo.obj.SetInfo(m_infoHistory);
    }
}
