/*
 * Shows one Facebook-linked friend's details on a small page and sends the requests to view that
 * friend's info or start a friendly PVP match. SetInfo must run before OpenInfo or FriendPVP,
 * because both read the stored _info.
 */
using UnityEngine;
using UnityEngine.UI;
using MiniJSON;
using Facebook.Unity;
using JDefine;
using FenviDex;
using JClass;
using JDict;

public class PageFriendDetailInfo : PageTiny
{
#region ■变量

	public static PageFriendDetailInfo obj;

    [SerializeField]
    public Text DBIdx;
    [SerializeField]
    public Text Nick;
    [SerializeField]
    public Text LastConnect;
    [SerializeField]
    public RawImage Icon;

    FBFriendInfo _info;

	#endregion

	#region ■功能

    void OnEnable()
    {
        obj = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Clears the static reference only if it still points at this page, so a newer instance
        // registered in OnEnable is left untouched.
        if (obj == this)
        {
            obj = null;
        }
    }

    public void SetInfo(FBFriendInfo jInfo)
    {
        _info = jInfo;

        DBIdx.text = STR.Get("UI1112", jInfo.m_sDBIdx.ToString());
        Nick.text = jInfo.GetNick(false);
        LastConnect.text = Info.GetLastConnectStr(jInfo.m_sLastConnectTime);
        TextureFromURL.Set(Icon, jInfo.strPictureURL);
    }

    public void OpenInfo()
    {
        Info.anotherInfo.m_strNickName = _info.m_strNick;
        JNetClient.Obj.FriendUnitInfo_REQ(_info.m_sDBIdx, _info.m_nAccountUID, -1);
    }

    public void FriendPVP()
    {
        // A waiting popup stays up while the match request is pending.
        PageMgr.Add("PopupWaiting");
        JChatClient.Obj.PVPFriendMatch_REQ(_info.m_sDBIdx, _info.m_nAccountUID);
    }

    public void FriendRaid()
    {
        PageMgr.AddSystemMessage("UI0060");
    }

    #endregion
}
