/*
 * Adds a Facebook ID, name and picture URL to the game's friend record and builds a display
 * nickname that combines the game nickname with the Facebook name.
 */
using UnityEngine;
using JClass;

public class FBFriendInfo : JFriend
{
	#region ■变量
    public string strID;
    public string strName;
    public string strPictureURL;
    public bool isLinking;
	#endregion

	#region ■功能
    public long UID
    {
        get
        {
            // long.TryParse overwrites the starting value, so an empty or non-numeric strID yields
            // 0.
            long uid = -1;
            long.TryParse(strID, out uid);
            return uid;
        }
    }

    public FBFriendInfo(string id = "", string name = "", string pictureURL = "")
    {
        isLinking = true;

        strID = id;
        strName = name;
        strPictureURL = pictureURL;
        isLinking = true;
    }

    /// <summary>
    /// Copies only the server-side friend fields from jInfo; strID, strName, strPictureURL and
    /// isLinking keep their current values.
    /// </summary>
    public void SetInfo(JFriend jInfo)
    {
        m_strMail = jInfo.m_strMail;
        m_sDBIdx = jInfo.m_sDBIdx;
        m_nAccountUID = jInfo.m_nAccountUID;
        m_strNick = jInfo.m_strNick;
        m_sLastConnectTime = jInfo.m_sLastConnectTime;

        m_bGiftRecieve = jInfo.m_bGiftRecieve;
        m_nGiftRemainTime = jInfo.m_nGiftRemainTime;
    }

    // 닉네임 반환
    public string GetNick(bool isNextLine = false)
    {
        // For example, nick A and Facebook name B give "A (B)" with the bracketed part colored;
        // when isNextLine is true, a line break replaces the space.
        string nextLineChar = (isNextLine) ? "\n" : " ";
        return m_strNick + nextLineChar + "<color=#0088ff>(" + strName + ")</color>";
    }
	#endregion
}
