/*
 * Runs boss-raid matchmaking as a coroutine. It restarts the JBossClient connection and sends a
 * match request with the raid level, nick title, current party and guild-user flag. It then waits
 * frame by frame until complete_matching is set, failed holds a message, or the connection drops.
 * On success it switches the info text, plays the matching music and sound, and opens
 * PopupRaidMatchingInfo, which removes this page. The cancel command shuts the connection and
 * removes the top page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using JClass;
using JDefine;
using JDict;
using ContainerSys;
using UtilSys;
using FenviDex;

public class PageRaidMatching : PageMatching 
{
    public static PageRaidMatching obj;

    /// <summary>
    /// Shown in m_txtRemain while waiting; Matching sets it to 1 when the request is sent.
    /// </summary>
    public int curPartyNum;

    void OnEnable() { obj = this; }
    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (obj == this)
            obj = null;
    }

    protected override void SetUIInfoText(UITextType eType)
    {
        base.SetUIInfoText(eType);
        // The info text sits at y −130 in the Init state and at −94 in every other state.
        m_txtInfo.transform.GetR().anchoredPosition = (eType == UITextType.Init) ? new Vector2(m_txtInfo.transform.GetR().anchoredPosition.x, -130f) : new Vector2(m_txtInfo.transform.GetR().anchoredPosition.x, -94f);

        bool bGuildUserCheck = false;
        if(PageRaid.obj)
            bGuildUserCheck = PageRaid.obj.CheckGuildUser();

        // The guild-user check is stored globally each time the text changes; while searching, it
        // selects the guild text.
        Info.checkRaidGuildUser = bGuildUserCheck;

        switch (eType)
        {
            case UITextType.Init: m_txtInfo.SetText(STR.Get("UI1208")); break;
            case UITextType.Search: m_txtInfo.SetText(bGuildUserCheck ? STR.Get("UI1276") : STR.Get("UI1209")); break;
            case UITextType.ExtentSearch: m_txtInfo.SetText(bGuildUserCheck ? STR.Get("UI1276") : STR.Get("UI1210")); break;
            case UITextType.Connect: m_txtInfo.SetText(STR.Get("UI1211")); break;
        }

    }

    protected override IEnumerator Matching()
    {
        JLog.P2P("<color='ffffff'>[P2P] Try Connect server..</color>");
        MusicContainer.single.Play("universal.oblivion.matching", false);

        // An open connection is shut first, with a wait of up to 4 real seconds for it to drop
        // before reconnecting.
        if (JBossClient.Obj.IsConnected())
        {
            JBossClient.Obj.Shutdown();

            float time = Time.realtimeSinceStartup;
            while (JBossClient.Obj.IsConnected() && Time.realtimeSinceStartup < time + 4f)
                yield return null;
        }
        JBossClient.Obj.Connect();
        // This wait for the connection has no time limit.
        while (!JBossClient.Obj.IsConnected())
            yield return null;

        // 데이터 보내기
        JDictRaidInfo infoRaid = Info.Raid.GetRaidInfo(PageRaid.playRaidID);
        // An unknown raid ID ends matching with an empty failure message.
        if (infoRaid == null)
        {
            MatchFailed(string.Empty);
            yield break;
        }

        string nickTitle = (PageRaid.obj != null) ? PageRaid.obj.nickTitle : PageRaid.randomNickTitle;

        curPartyNum = 1;
        JLog.P2P("<color='ffff00'>[P2P] Try Matching..</color>");

        bool bGuildUserCheck = false;
        if (PageRaid.obj)
            bGuildUserCheck = PageRaid.obj.CheckGuildUser();

        JBossClient.Obj.BossMatchStart_REQ(infoRaid.m_byRaidLv, nickTitle, Info.partyList.GetPartyAsList(false), bGuildUserCheck);

        m_limitSec = -1;
        SetUIInfoText(UITextType.Search);
        while (complete_matching == false)
        {
            if (m_txtRemain.text != curPartyNum.ToString())
                m_txtRemain.text = curPartyNum.ToString();

            // A failure message is checked before the connection, so a server-reported failure
            // shows its own text.
            if (!string.IsNullOrEmpty(failed))
            {
                MatchFailed(failed);
                yield break;
            }
            
            if (!JBossClient.Obj.IsConnected())
            {
                MatchFailed(STR.Get("UI0470"));
                yield break;
            }

            yield return null;
        }

        MusicContainer.single.Play("dragon.lands.hybrid");
        SetUIInfoText(UITextType.Connect);
        ContainerSys.SoundContainer.single.Play("matching", 1.8f, false);
        PageMgr.Add("PopupRaidMatchingInfo");
    }

    public override void ExcuteCommand(string cmd)
    {
        switch (cmd)
        {
            case "cancel_matching": OnCancel(); break;
            default: base.ExcuteCommand(cmd); break;
        }
    }

    void OnCancel()
    {
        if (JBossClient.Obj.IsConnected() == true)
            JBossClient.Obj.Shutdown();

        PageMgr.RemoveTop(true);
    }
}
