/*
 * Shows the live guild war status of both teams in two columns and refreshes it from the server.
 * Awake orders the two guild names by the player's team and caches them as base titles. SetInfo
 * hides the waiting indicators, destroys the old rows, lays out both sorted lists and appends
 * member counts to the cached titles. Update sends a new status request every REFRESH_SEC seconds,
 * timed from Start.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;		// KeyValuePair
using System;							// Comparison

public class PageGuildWarStatusBoard : PageTiny {
    public static PageGuildWarStatusBoard obj;

    public Text[] textName;
    public GameObject[] objWaiting;
    public RectTransform[] rtScrollRect;
    private float timeToStart = 0f;
    private string[] strTitle;
    private int REFRESH_SEC = 15;

    void OnEnable() { obj = this; }
    protected override void OnDestroy() {
        base.OnDestroy();
        if (obj == this)
            obj = null;
    }
	protected override void Awake(){
        base.Awake();

        if (Info.GuildWarManager.ownUser == null)
            return;

        // Team 1 puts the player's own guild in the first column and team 2 puts it in the second;
        // any other team leaves the names as they are.
        if (Info.GuildWarManager.ownUser.m_byTeam == 1) {
            textName[0].text = Info.GuildWarManager.own_guild.name;
            textName[1].text = Info.GuildWarManager.enemy_guild.name;
        } else if (Info.GuildWarManager.ownUser.m_byTeam == 2) {
            textName[0].text = Info.GuildWarManager.enemy_guild.name;
            textName[1].text = Info.GuildWarManager.own_guild.name;
        }

        // Caching the plain names lets each refresh build name plus count again rather than
        // appending to a title that already has a count.
        strTitle = new string[textName.Length];
        for (int iTitle = 0; iTitle < textName.Length; ++iTitle)
            strTitle[iTitle] = textName[iTitle].text;
	}

    protected override void Start() {
        base.Start();
        timeToStart = Time.realtimeSinceStartup;
    }
    //////////////////////////////////////////////////////////////////////////
    public void SetInfo(List<JClass.JGuildWarStatusBoard> listRed, List<JClass.JGuildWarStatusBoard> listBlue) {
        _active_waiting(false);

        _clear_list();

        _set_list(rtScrollRect[0], listRed);
        _set_list(rtScrollRect[1], listBlue);
        string tmp = STR.Get("UI1774", listRed.Count.ToString());
        string str = strTitle[0] + " " + tmp; 
        if(textName[0].text != str)
            textName[0].text = str;

        tmp = STR.Get("UI1774", listBlue.Count.ToString());
        str = strTitle[1] + " " + tmp;
        if (textName[1].text != str)
            textName[1].text = str;
    }

    void _set_list(RectTransform transParent, List<JClass.JGuildWarStatusBoard> listInfo) {
        _sort_list(listInfo);

        float fOffsetY = 4f;
        float fY = 0f;
        for (int idx = 0; idx < listInfo.Count; ++idx) {
            float fOffsetSpace = 10.0f;
            GameObject obj = GameObject.Instantiate(UIContainer.single.Get("GuildWarStatusBoardElt"));
            obj.name = "Elt" + idx.ToString();

			RectTransform rtElt = (RectTransform)obj.transform;
			rtElt.SetParent(transParent);
			UtilSys.JUtil.InitTransform(rtElt);

            // With a 60-unit row and 10 spacing, row 0 is centred at -34 and row 1 at -104; fY
            // ends at -148, making the content 148 tall.
            float fOffsetY_Total = -fOffsetY - idx * (rtElt.rect.height + fOffsetSpace) - rtElt.rect.height / 2;
			rtElt.anchorMin = new Vector2(0.5f, 1.0f);
			rtElt.anchorMax = new Vector2(0.5f, 1.0f);
            rtElt.anchoredPosition = new Vector2(0.0f, fOffsetY_Total);

            GuildWarStatusBoardElt elt = obj.GetComponent<GuildWarStatusBoardElt>();
            elt.SetInfo(listInfo[idx]);

            fY = rtElt.anchoredPosition.y - fOffsetY - rtElt.rect.height / 2 - fOffsetSpace;
        }
        transParent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -fY);
    }

    void _sort_list( List<JClass.JGuildWarStatusBoard> listInfo ) {
        listInfo.Sort(delegate(JClass.JGuildWarStatusBoard x, JClass.JGuildWarStatusBoard y) {
            // Job 3 entries are pushed toward the front.
            if (x.m_byJob == 3 && y.m_byJob != 3)
                return -1;
            if (y.m_byJob == 3 && x.m_byJob != 3)
                return 1;

            // Within the same job group, more battle wins rank first, then more conquest; full
            // ties return 0, and List.Sort may order them either way.
            if (x.m_sBattleWinCnt > y.m_sBattleWinCnt)
                return -1;
            else if (x.m_sBattleWinCnt < y.m_sBattleWinCnt)
                return 1;
            else {
                if (x.m_nConqure > y.m_nConqure)
                    return -1;
                else if (x.m_nConqure < y.m_nConqure)
                    return 1;
            }
            return 0;
        });
    }

    void _clear_list() {
        for (int idx1 = 0; idx1 < rtScrollRect.Length; ++idx1) {
            RectTransform transParent = rtScrollRect[idx1];
            // Destroy takes effect at the end of the frame, so childCount stays the same during
            // this loop and every old row is reached.
            for (int idx2 = 0; idx2 < transParent.childCount; ++idx2) {
                if (transParent.GetChild(idx2) != null)
                    Destroy(transParent.GetChild(idx2).gameObject);
            }
        }
    }

    void _active_waiting(bool bActive) {
        for (int i = 0; i < objWaiting.Length; ++i)
            objWaiting[i].SetActive(bActive);
    }
    //////////////////////////////////////////////////////////////////////////

    void Update() {
        float tt = Time.realtimeSinceStartup - timeToStart;
        // Requests go out at most once per REFRESH_SEC (15) seconds; the timer restarts when the
        // request is sent, not when a reply arrives.
        if (tt < REFRESH_SEC)
            return;
        
        timeToStart = Time.realtimeSinceStartup;
        FenviDex.JGuildClient.Obj.GWarStatusBoard_REQ();
    }
}
