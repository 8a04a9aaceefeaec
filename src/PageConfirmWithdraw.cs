/*
 * Confirmation popup for withdrawing the account, leaving a guild or disbanding one, where the
 * user must type a given phrase before the request is sent. SetWithdrawInfo picks the phrase and
 * texts for the action key and binds the yes button to OnWithdraw with that same key. OnWithdraw
 * compares the typed text to the phrase and then sends the matching server request.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UtilSys;
using ContainerSys;
using JDict;
using JClass;
using FenviDex;

public class PageConfirmWithdraw : PageTiny 
{
    public static PageConfirmWithdraw obj;

    public Text textTitle;
    public Text textDesc1;
    public Text textDesc2;
    public InputField inputText;

    public Button btnYes;

    /// <summary>
    /// The phrase the typed text must match exactly; SetWithdrawInfo sets it for each action.
    /// </summary>
    private string strConfirm = string.Empty;

    void OnEnable()
    {
        PageConfirmWithdraw.obj = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (PageConfirmWithdraw.obj == this)
            PageConfirmWithdraw.obj = null;
    }

    public void SetWithdrawInfo(string str)
    {
        string text = string.Empty;
        string descText = string.Empty;

        // An unknown key leaves the title and description empty and keeps the previous phrase.
        switch (str)
        {
            case "account_withdraw":
                this.strConfirm = STR.Get("UI1476");
                text = STR.Get("UI1084");
                descText = STR.Get("UI1085");
                break;
            case "guild_withdraw":
                this.strConfirm = STR.Get("UI0246");
                text = STR.Get("UI0246");
                descText = STR.Get("UI0350");
                break;
            case "guild_disperse":
                this.strConfirm = STR.Get("UI0330");
                text = STR.Get("UI0330");
                descText = STR.Get("UI1009");
                break;
        }

        this.textTitle.text = text;
        this.textDesc1.text = descText;
        this.textDesc2.text = STR.Get("UI1477", this.strConfirm);

        // Old listeners are removed first, so a reused popup sends only the latest action.
        this.btnYes.onClick.RemoveAllListeners();
        this.btnYes.onClick.AddListener(() => { this.OnWithdraw(str); });
    }

    public void OnWithdraw(string str)
    {
        // The comparison is exact and case-sensitive; on a mismatch a system message repeats the
        // phrase and nothing is sent.
        if (this.inputText.text != this.strConfirm)
        {
            PageMgr.AddSystemMessage("UI1477", this.strConfirm);
        }
        else
        {
            switch (str)
            {
                case "account_withdraw":
                    JNetClient.Obj.AccountWithdraw_REQ();
                    break;
                case "guild_withdraw":
                    JNetClient.Obj.GuildWithdrawal_REQ();
                    break;
                case "guild_disperse":
                    JNetClient.Obj.GuildDisperse_REQ();
                    break;
            }
        }
    }
}
