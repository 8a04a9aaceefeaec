/*
 * Shows per-member guild war results in a red column and, optionally, a blue one. Awake looks up
 * both columns' widgets. SetGuildName sets the column titles and should come before either
 * SetInfo, because SetInfo appends a member count to the title text already there. The one-list
 * SetInfo narrows the board and hides the blue column, while the two-list form fills both. Each
 * list is sorted by contribution and laid out as a stack of rows whose total height becomes the
 * scroll content size.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;							// Comparison

public class PageGuildWarDetailResult : PageTiny {
    public static PageGuildWarDetailResult obj;

    private RectTransform rtBoard;
    private GameObject objBlue;

    private Text[] textName = new Text[2];
    private Text[] textNick = new Text[2];
    private Text[] textContribute = new Text[2];
    private Text[] textConqure = new Text[2];
    private Text[] textBattle = new Text[2];
    private RectTransform[] rtScrollRect = new RectTransform[2];
    private GameObject[] objWaiting = new GameObject[2];

    void OnEnable() { obj = this; }
    protected override void OnDestroy() {
        base.OnDestroy();
        if (obj == this)
            obj = null;
    }
	protected override void Awake(){
        // Layout and shadow-click closing are assigned before base.Awake runs, and only while a
        // PageGuildWar page exists.
        if ((bool)PageGuildWar.obj) {
            layout = Page.Layout.Duplicate;
            click_shadow_to_close = true;
        }
        base.Awake();

        Smart.BeginSearch(this);			// Setup for find child

        // Index 0 of each widget array belongs to the Red column and index 1 to the Blue column.
        rtBoard = (RectTransform)Smart.IN("Board");

        Smart.IN("Red");
        textName[0] = Smart.CHILD<Text>("Title/Name");
        textNick[0] = Smart.CHILD<Text>("Nick");
        textContribute[0] = Smart.CHILD<Text>("Contribute");
        textConqure[0] = Smart.CHILD<Text>("Conqure");
        textBattle[0] = Smart.CHILD<Text>("Battle");
        rtScrollRect[0] = Smart.CHILD<RectTransform>("ScrollGroup/ScrollRect");
        objWaiting[0] = Smart.CHILD("Waiting").gameObject;
        Smart.OUT();

        objBlue = Smart.IN("Blue").gameObject;
        textName[1] = Smart.CHILD<Text>("Title/Name");
        textNick[1] = Smart.CHILD<Text>("Nick");
        textContribute[1] = Smart.CHILD<Text>("Contribute");
        textConqure[1] = Smart.CHILD<Text>("Conqure");
        textBattle[1] = Smart.CHILD<Text>("Battle");
        rtScrollRect[1] = Smart.CHILD<RectTransform>("ScrollGroup/ScrollRect");
        objWaiting[1] = Smart.CHILD("Waiting").gameObject;
        Smart.OUT();

        Smart.OUT();
	}

    //////////////////////////////////////////////////////////////////////////

    public void SetGuildName(string guildRed = "", string guildBlue = "") {
        // An empty argument leaves that title untouched, so one side can be named on its own.
        if (guildRed.Length > 0)
            textName[0].text = guildRed;
        if (guildBlue.Length > 0)
            textName[1].text = guildBlue;
    }
    public void SetInfo( List<JClass.JContributeExtend> listInfo  ) {
        // The single-list view narrows the board to 786 units since only the red column is shown.
        rtBoard.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 786f);
        objBlue.SetActive(false);
        objWaiting[0].SetActive(false);

        _set_list(rtScrollRect[0], listInfo);
        textName[0].text += " " + STR.Get("UI1774", listInfo.Count.ToString());
    }
    public void SetInfo( List<JClass.JContributeExtend> listInfoRed, List<JClass.JContributeExtend> listInfoBlue ) {
        for (int idx = 0; idx < objWaiting.Length; ++idx)
            objWaiting[idx].SetActive(false);

        textName[0].text += " " + STR.Get("UI1774", listInfoRed.Count.ToString());
        textName[0].color = new Color(1.0f, 0.125f, 0);
        textName[1].text += " " + STR.Get("UI1774", listInfoBlue.Count.ToString());
        textName[1].color = new Color(0.328f, 0.718f, 1.0f);

        _set_list(rtScrollRect[0], listInfoRed);
        _set_list(rtScrollRect[1], listInfoBlue);
    }

    void _set_list(RectTransform transParent, List<JClass.JContributeExtend> listInfo) {
        // Sorting happens in place, so the caller's list is reordered too.
        _sort_list(listInfo);

        float fOffsetY = 4.0f;
        float fY = 0f;
        for (int idx = 0; idx < listInfo.Count; ++idx) {
            float fOffsetSpace = 4.0f;
            GameObject obj = GameObject.Instantiate(UIContainer.single.Get("GuildWarDetailResultElt"));
            obj.name = "Elt" + idx.ToString();

			RectTransform rtElt = (RectTransform)obj.transform;
			rtElt.SetParent(transParent);
			UtilSys.JUtil.InitTransform(rtElt);

            Text txtNick = rtElt.FindChild("Nick").GetComponent<Text>();
            if (txtNick != null)
                txtNick.text = listInfo[idx].m_strNick;

            Text txtContri = rtElt.FindChild("Contribute").GetComponent<Text>();
            if (txtContri != null)
                txtContri.text = listInfo[idx].m_nContribute.ToString();

            Text txtConqure = rtElt.FindChild("Conqure").GetComponent<Text>();
            if (txtConqure != null)
                txtConqure.text = listInfo[idx].m_nConqure.ToString();

            Text txtBattle = rtElt.FindChild("Battle").GetComponent<Text>();
            if (txtBattle != null)
                txtBattle.text = listInfo[idx].m_sBattleWinCnt.ToString() + " / " + listInfo[idx].m_sBattleCnt.ToString();

            // With a 40-unit row, row 0 is centred at -24 and row 1 at -68; after that last row fY
            // is -96, so the content is 96 tall. An empty list leaves fY at 0 and the content
            // height at 0.
            float fOffsetY_Total = -fOffsetY - idx * (rtElt.rect.height + fOffsetSpace) - rtElt.rect.height / 2;
			rtElt.anchorMin = new Vector2(0.5f, 1.0f);
			rtElt.anchorMax = new Vector2(0.5f, 1.0f);
            rtElt.anchoredPosition = new Vector2(0.0f, fOffsetY_Total);

            fY = rtElt.anchoredPosition.y - fOffsetY - rtElt.rect.height / 2 - fOffsetSpace;
        }
        transParent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, -fY);
    }

    void _sort_list(List<JClass.JContributeExtend> listInfo) {
        // Highest contribution comes first; List.Sort is not stable, so equal contributions may
        // appear in any order.
        listInfo.Sort(delegate(JClass.JContributeExtend x, JClass.JContributeExtend y) {
            if (x.m_nContribute > y.m_nContribute)
                return -1;
            else if (x.m_nContribute < y.m_nContribute)
                return 1;
            return 0;
        });
    }
}
