/*
 * Shows one pending guild join request and sends the accept or reject for it. Awake caches the
 * child widgets by name, and SetJoinReq fills them and stores the request. OnAccept and OnRefuse
 * send the stored account UID, so they rely on SetJoinReq having run with a non-null request.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildJoinReqElt : MonoBehaviour {
    private JClass.JGuildJoinReqInfo m_infoJoinReq;
    private DynamicSlot m_slot;

    private Text m_txtLevel;
    private Text m_txtName;
    private Text m_txtLastConnect;

    protected void Awake()
    {
        m_slot = Any.CHILD<DynamicSlot>(transform, "Slot");
        m_txtLevel = Any.CHILD<Text>(transform, "Level");
        m_txtName = Any.CHILD<Text>(transform, "Name");
        m_txtLastConnect = Any.CHILD<Text>(transform, "LastConnect");
    }

    public void SetJoinReq(JClass.JGuildJoinReqInfo infoJoin)
    {
        // Reports whether a request exists to Info.SetEnableElt before the null return; a null
        // request leaves the stored one unchanged.
        Info.SetEnableElt(infoJoin != null, transform);
        if (infoJoin == null)
            return;

        m_infoJoinReq = infoJoin;

        m_slot.SetUnitIcon(m_infoJoinReq.m_sUnitID);
        m_slot.SetBtnEnable(false);


        m_txtLevel.text = STR.Get("UI0135", Info.Account.GetAccountLv(infoJoin.m_nAccountExp).ToString());
        m_txtName.text = m_infoJoinReq.m_strNick;
        m_txtLastConnect.text = Info.GetLastConnectStr(m_infoJoinReq.m_sLastConnectTime);
    }

    public void OnAccept()
    {
        // Acceptance is refused locally with a system message once the guild's user count has
        // reached its maximum.
        if(Info.myGuild.userCnt >= Info.myGuild.maxUserCnt)
        {
            PageMgr.AddSystemMessage("eFRET_GUILD_MAX_COUNT");
            return;
        }
        FenviDex.JNetClient.Obj.GuildJoinAccept_REQ(m_infoJoinReq.m_nAccountUID);
    }

    public void OnRefuse()
    {
        FenviDex.JNetClient.Obj.GuildJoinReject_REQ(m_infoJoinReq.m_nAccountUID);
    }
}
