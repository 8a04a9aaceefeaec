/*
 * Lets the player enter a nickname and sends it to the server, using a separate request when an
 * account is being transferred between servers. The page shows the allowed length range from the
 * nickname limit, and it does not resend text that was already sent, showing the last error again
 * instead. The server's error code comes back through ErrorMessage, which builds and stores that
 * message. Cancelling reports a failed login to the home page and then closes this page.
 */
using UnityEngine;
using UnityEngine.UI;
using FenviDex;

public class PageInputNick : PageTiny
{
    public static PageInputNick obj;

    InputField input;
    Text desc;

    /// <summary>
    /// The last sent text and its error work as a pair, so a repeated submit shows the stored
    /// message without a new request.
    /// </summary>
    string lastSend = string.Empty;
    string lastErrorMsg = string.Empty;

#region System
    void OnEnable() { obj = this; }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (obj == this) obj = null;
    }

    protected override void Awake()
    {
        base.Awake();

        input = Any.CHILD<InputField>(transform, "Board/Input");
        desc = Any.CHILD<Text>(transform, "Board/Desc");


        input.characterLimit = Info.Statics.m_sNickNameLimit;
        // The limit is already an integer, so the division truncates before FloorToInt; a limit of
        // 12 shows a range of 6 to 12.
        int min = Mathf.FloorToInt(Info.Statics.m_sNickNameLimit / 2);
        int max = Info.Statics.m_sNickNameLimit;
        desc.text = STR.Get("UI0832", min.ToString(), max.ToString());
    }
#endregion
    
#region UI Event
    public void AcceptNick()
    {
        if (string.IsNullOrEmpty(input.text))
        {
            PageMgr.AddSystemMessage("UI0833");
            return;
        }
        if (lastSend == input.text)
        {
            PageMgr.AddSystemMessage(lastErrorMsg);
            return;
        }

        if (Info._sTransferServer > 0)
        {
            // 계정 이전 시
            JNetClient.Obj.ServerTransferAccountNickCreate_REQ(input.text);
        }
        else
        {
            JNetClient.Obj.AccountNickCreate_REQ(input.text);
        }
        // Set after either request is sent, whether or not the server later rejects the name.
        lastSend = input.text;
    }
#endregion

    public void ErrorMessage(JEvtSys.JError error)
    {
        if (error == JEvtSys.JError.eFRET_FRIEND_SEARCH_WRONG_NICK_LEN)
        {
            int min = Mathf.FloorToInt(Info.Statics.m_sNickNameLimit / 2);
            int max = Info.Statics.m_sNickNameLimit;
            // Names of at most 2 characters get their own message; longer ones get the error's
            // text filled in with the min and max lengths.
            if(lastSend.Length <= 2)
                lastErrorMsg = STR.Get("UI1040");
            else
                lastErrorMsg = STR.Get(error.ToString(), min.ToString(), max.ToString());
        }
        else
        {
            // The enum name of the error is used directly as the string table key.
            lastErrorMsg = STR.Get(error.ToString());
        }
        PageMgr.AddSystemMessage(lastErrorMsg);
    }

    public override void ExcuteCommand(string cmd)
    {
        switch(cmd)
        {
            case "cancel_input_nick":
                if(PageHome.obj != null)
                    PageHome.obj.LoginFail(false, string.Empty);
                // After the home page is told about the failed login, the command is rewritten so
                // that the base handler closes this page.
                cmd = "close_page";
                break;
        }
        base.ExcuteCommand(cmd);
    }
}
