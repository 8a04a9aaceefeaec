/*
 * Drives Lenus matchmaking over the P2P client. Awake picks PVP or friendly mode from the open
 * Lenus tab and adjusts the board. The Matching coroutine connects, sends the matching request for
 * that mode, then polls each frame until matching completes, a failure message arrives or the
 * connection drops. On success it switches music and opens the opponent info popup, whose Awake
 * removes this page. ClearFriendlyCode only takes effect if it is called before the coroutine
 * sends the friendly request.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class PageLenusMatching : PageMatching
{
    public static PageLenusMatching obj;

    public GameObject objBtnCancel;
    /// <summary>
    /// Keeps its default value unless the Lenus page's right tab is Friendly at Awake.
    /// </summary>
    PageLenus.ETabPlayType type;
    bool clearFriendlyCode = false;

    void OnEnable()
    {
        obj = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (obj == this)
            obj = null;
    }

    protected override void Awake()
    {
        base.Awake();

        if (PageLenus.obj && PageLenus.obj.GetLenusRightTabType() == PageLenus.ETabPlayType.Friendly)
        {
            type = PageLenus.ETabPlayType.Friendly;
            // Friendly matches hide the remaining time and shrink the board to 280 high.
            m_showRemain = false;
            ((RectTransform)m_rtBoard).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 280);
        }

        // The remaining-time text shows only for PVP, and the cancel button only for Friendly.
        m_txtRemain.gameObject.SetActive(type == PageLenus.ETabPlayType.PVP);
        objBtnCancel.SetActive(type == PageLenus.ETabPlayType.Friendly);

		PageLenusPVPUserInfo.isElririaMatch = false;
    }

    protected override void SetUIInfoText(UITextType eType)
    {
        base.SetUIInfoText(eType);

        switch (eType)
        {
            case UITextType.Init:       m_txtInfo.SetText(STR.Get("UI0463"));                           break;
            case UITextType.Search:     m_txtInfo.SetText(STR.Get("UI0456"));                           break;
            case UITextType.ExtentSearch: m_txtInfo.SetText(STR.Get("UI0464"));                         break;
            case UITextType.Connect:    m_txtInfo.SetText(STR.Get("UI0465"));                           break;
        }
    }

    protected override IEnumerator Matching()
    {
        JLog.P2P("<color='ffffff'>[P2P] Try Connect server..</color>");

        ContainerSys.MusicContainer.single.Play("universal.oblivion.matching", false);

		// Connects only if not already connected, then yields each frame until the client reports
		// a connection. This wait has no time limit.
		if( !FenviDex.JP2PClient.Obj.IsConnected() )
        	FenviDex.JP2PClient.Obj.Connect();

        while (FenviDex.JP2PClient.Obj.IsConnected() == false)
            yield return null;

        PageLenus.obj.destroy_to_disconnect = false;
        JLog.P2P("<color='ffff00'>[P2P] Try Matching..</color>");
        if ((int)this.type == (int)PageLenus.ETabPlayType.PVP)
        {
            FenviDex.JP2PClient.Obj.PVPMatchStart(Info.partyList.GetPartyAsList(), Info.isHighPingPVP);

            byte league = Info.Reward.GetLeagueIDByPoint(Info.lenusMyRankInfo.m_nScore);
            // PVP limit = min(120, league × 10) + 10 seconds. League 3 gives 40 s, and league 15
            // is capped at 130 s.
            m_limitSec = (short)(Mathf.Min(12 * 10, league * 10) + 10);
            m_timeMatchingStart = Time.realtimeSinceStartup;
        }
        else
        {
            string code = Info.lenusFriendlyCode;
            FenviDex.JP2PClient.Obj.PVPFriendMatchStart(Info.partyList.GetPartyAsList(), code);

            m_limitSec = -1;

            // The code is cleared only after the request has used it, so the current match still
            // sends it.
            if (clearFriendlyCode)
                Info.lenusFriendlyCode = string.Empty;
        }
        SetUIInfoText(UITextType.Search);

        // The failure string is checked before the connection, so a reported failure message is
        // shown instead of the generic disconnect text.
        while (complete_matching == false)
        {
            if (string.IsNullOrEmpty(failed) == false)
            {
                MatchFailed(failed);
                yield break;
            }


            if (FenviDex.JP2PClient.Obj.IsConnected() == false)
            {
                MatchFailed(STR.Get("UI0470"));
                yield break;
            }

            yield return null;
        }

        ContainerSys.MusicContainer.single.Play("dragon.lands.hybrid");
        SetUIInfoText(UITextType.Connect);
        ContainerSys.SoundContainer.single.Play("matching", 1.8f, false);

        // Records whether the measured ping reached BAD_PING; the next PVP request sends this
        // flag.
        if (PageLenus.obj)
            Info.isHighPingPVP = PageLenus.obj.ping.ping >= PageLenus.BAD_PING;

        PageMgr.Add("PopupLenusPVPUserInfo");
    }

    public override void ExcuteCommand(string cmd)
    {
        switch (cmd)
        {
            case "cancel_matching":
                this._on_cancel();
                break;
            default:
                base.ExcuteCommand(cmd);
                break;
        }
    }

    /// <summary>
    /// Shuts down the client only if it is connected, then closes the top page.
    /// </summary>
    void _on_cancel()
    {
        if (FenviDex.JP2PClient.Obj.IsConnected())
            FenviDex.JP2PClient.Obj.Shutdown();

        PageMgr.RemoveTop(true);
    }

    public void ClearFriendlyCode()
    {
        clearFriendlyCode = true;
    }
}
