/*
 * Displays one guild member row and opens member-related popups. Awake caches the child widgets,
 * and SetPerson fills them from a member record that it keeps. UpdateDailyPt, OnClick and Gift
 * later read or change that same record. The gift button is shown for every member except the
 * local account, and Gift repeats that check and the gift flag check before opening the send-gift
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildPersonElt : MonoBehaviour {
    private JClass.JGuildUserInfo m_infoPerson;
    private DynamicSlot m_slot;

    private Text m_txtLevel;
    private Text m_txtName;

    private Transform m_trGuildMaster;
    private Transform m_trGuildSubmaster;

    private Text m_txtDailyPt;
    private Text m_txtLastConnect;
    private Button m_btnGift;

    protected void Awake()
    {
        m_slot = Any.CHILD<DynamicSlot>(transform, "Slot");
        m_txtLevel = Any.CHILD<Text>(transform, "Level");
        m_txtName = Any.CHILD<Text>(transform, "Name");
        m_txtLastConnect = Any.CHILD<Text>(transform, "LastConnect");
        m_txtDailyPt = Any.CHILD<Text>(transform, "GuildPoint");
        m_trGuildMaster = transform.FindChild("Master");
        m_trGuildSubmaster = transform.FindChild("Submaster");
        m_btnGift = Any.CHILD<Button>(transform, "btnGift");
    }

    public void SetPerson(JClass.JGuildUserInfo infoPerson)
    {
        Info.SetEnableElt(infoPerson != null, transform);
        if (infoPerson == null)
            return;

        m_infoPerson = infoPerson;

        m_slot.SetUnitIcon(m_infoPerson.m_sUnitID);
        m_slot.SetRank(infoPerson.m_nRank);
        m_slot.SetBtnEnable(false);
        m_slot.Optimize();

        m_txtLevel.text = STR.Get("UI0135", Info.Account.GetAccountLv(infoPerson.m_nAccountExp).ToString());
        m_txtName.text = m_infoPerson.m_strNick;

        // Grade 1 shows the master marker and grade 3 the submaster marker; any other grade shows
        // neither.
        m_trGuildMaster.gameObject.SetActive(m_infoPerson.m_byGrade == 1);
        m_trGuildSubmaster.gameObject.SetActive(m_infoPerson.m_byGrade == 3);

        m_txtDailyPt.text = STR.Get("UI0277", m_infoPerson.m_nTodayDonatePoint.ToString());

        m_txtLastConnect.text = Info.GetLastConnectStr(m_infoPerson.m_sLastConnectTime);

        // The gift button is hidden only on the row whose account UID matches the local account.
        bool active = Info.jAccountInfo.m_nAccountUID != m_infoPerson.m_nAccountUID;
        m_btnGift.gameObject.SetActive(active);
        // When the member's gift flag is false, the button is greyed but kept enabled along with
        // its ButtonEffect, and Gift itself rejects that member with a system message.
        if (!m_infoPerson.m_bGift)
        {
            Info.ChangeGray(m_btnGift.transform);
            m_btnGift.enabled = true;
            ButtonEffect ef_btn = m_btnGift.GetComponent<ButtonEffect>();
            if(ef_btn)
                ef_btn.enabled = true;
        }
    }

    public void UpdateDailyPt(int value)
    {
        // The stored record is updated as well as the label, so a later popup from OnClick
        // receives the new value.
        m_infoPerson.m_nTodayDonatePoint = value;
        m_txtDailyPt.text = STR.Get("UI0277", m_infoPerson.m_nTodayDonatePoint.ToString());
    }

    public void OnClick()
    {
        Page popup = PageMgr.Add("PopupGuildPersonInfo");
        PageGuildPersonInfo page = popup.GetComponent<PageGuildPersonInfo>();

        page.SetInfo(m_infoPerson);
    }

    public void Gift()
    {
        // Gifting to yourself and gifting to a member whose gift flag is false each end with a
        // different system message before any popup opens.
        if (Info.jAccountInfo.m_nAccountUID == m_infoPerson.m_nAccountUID)
        {
            PageMgr.AddSystemMessage("UI1291");
            return;

        }

        if(!m_infoPerson.m_bGift)
        {
            PageMgr.AddSystemMessage("UI1305");
            return;
        }

        Page popup = PageMgr.Add("PopupSendGuildGift");
        PageSendGuildGift page = (PageSendGuildGift)popup;
        page.SetInfo(m_infoPerson.m_nAccountUID, 
                     m_infoPerson.m_sUnitID,
                     m_infoPerson.m_strNick);
    }
	
}
