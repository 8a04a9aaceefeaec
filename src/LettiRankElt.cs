/*
 * Shows one row of the ranking list, hiding it for a null entry. Awake sets its unit slot to
 * icon-only with no button, and SetInfo fills rank, leader unit, nickname, level and best score,
 * highlighting the row that belongs to the current account.
 */
using UnityEngine;
using UnityEngine.UI;
using JClass;

public class LettiRankElt : MonoBehaviour {
    #region prefab
    public Text txtRank;
    DynamicSlot slot;
    public Text txtNick;
    public Text txtLevel;
    public Text txtBestScore;
    public Image imgSelected;
    #endregion

    #region MonoBehaviour
    void Awake()
    {
        slot = Any.CHILD<DynamicSlot>(transform, "Slot");
        slot.slotType = DynamicSlot.ESlotType.UnitIconOnly;
        slot.SetBtnEnable(false);
    }
    #endregion

    #region Interfaces
    public void SetInfo(JLettiRankInfo infoRank)
    {
        Info.SetEnableElt(null != infoRank, transform);
        if (null == infoRank)
            return;

        txtRank.text = STR.Get("UI0474", infoRank.m_nRank.ToString());
        slot.SetUnitID(infoRank.m_sLeaderUnitID);
        txtNick.text = infoRank.m_strNick;
        // The level is derived from the stored account experience, not stored directly.
        txtLevel.text = STR.Get("UI0236", Info.Account.GetAccountLv(infoRank.m_nAccountExp).ToString());
        txtBestScore.text = infoRank.m_nScore.ToString();
        // The highlight is shown only when the row's account UID equals the logged-in account's.
        imgSelected.gameObject.SetActive(infoRank.m_nAccountUID == Info.jAccountInfo.m_nAccountUID);
    }

    #endregion

}
