/*
 * Drives a popup for donating to one guild war buff with gold or guild points. SetInfo loads the
 * buff, stores the donation total and active tab, writes the four option labels and shows the
 * manager-only controls. The tab and option handlers then reuse that stored state to refresh the
 * benefit preview. UpgradeBuff checks the chosen option's cost against what the player or guild
 * holds; when it is covered, it opens a waiting popup and sends the donation request.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageGuildWarBuffUpgrade : PageTiny {
    public static PageGuildWarBuffUpgrade obj;

    private Text      textTitle;
    private Text      textDesc;
    private Text      textGuildPoint;
    private int       nCurDonate;
    private byte      byCurTabType = 1;
    private byte      byCurType = 1;
    private int[] get_point_menu = { 50, 100, 300, 500 };
    private JDict.JDictGuildWarBuffInfo buff;
    private Toggle[]  tgType = new Toggle[2];
    private Text[]    textBenefit = new Text[2];
    private Text[]    textUpgrade = new Text[4];

    void OnEnable() { obj = this; }
    protected override void OnDestroy() {
        base.OnDestroy();
        if(obj == this)
            obj = null;
    }
	protected override void Awake(){
        base.Awake();

        Smart.BeginSearch(this);			// Setup for find child

        // Paths passed to Smart.CHILD resolve under the node last entered with Smart.IN, and each
        // Smart.OUT steps back up one level, so the IN and OUT calls must stay paired.
        Smart.IN("Board");
        textTitle = Smart.CHILD<Text>("Title/Text");
        textDesc = Smart.CHILD<Text>("Desc");
        textBenefit[0] = Smart.CHILD<Text>("Benefit/Desc1");
        textBenefit[1] = Smart.CHILD<Text>("Benefit/Desc2");

        textGuildPoint = Smart.CHILD<Text>("GuildPoint");
        tgType[0] = Smart.CHILD<Toggle>("TabGold");
        tgType[1] = Smart.CHILD<Toggle>("TabPoint");

        Smart.IN("UpgradeType");
        for (int idx = 0; idx < textUpgrade.Length; ++idx) {
            textUpgrade[idx] = Smart.CHILD<Text>("ChkUpgrade" + (idx + 1).ToString() + "/Text");
        }
        Smart.OUT();

        Smart.OUT();
	}

    //////////////////////////////////////////////////////////////////////////
    public void SetInfo( byte byBuffIdx, int nDonate, byte tabType = 1 ) {
        buff = Info.Guild.GetGuildWarBuff(byBuffIdx);
        if (null == buff)
            return;

        byCurTabType = tabType;
        nCurDonate = nDonate;

        textTitle.text = buff.m_strName + " " + STR.Get("UI0756");

        // Tab 2 is the point tab; every other value is treated as gold.
        bool bTabPoint = byCurTabType == 2;
        for (int idx = 0; idx < textUpgrade.Length; ++idx) {
            // Option amounts are 50, 100, 300 and 500, times 10 on the point tab, and the cost is
            // the amount times the per-unit price; option 3 on the point tab gives 3000, costing
            // 3000 times m_nGWarDonatePoint.
            int nBonus = get_point_menu[idx] * (bTabPoint ? 10 : 1);
            int nCost = nBonus * (bTabPoint ? Info.Statics.m_nGWarDonatePoint : Info.Statics.m_nGWarDonateGold);
            string key = bTabPoint ? "UI1763" : "UI0758";
            textUpgrade[idx].text = STR.Get(key, nCost.ToString(), nBonus.ToString() );
        }

        RefreshBuffBenefit();

        // Only masters and submasters see the tab toggles and the guild point total; other members
        // see the description text instead.
        bool bManager = Info.myGuild.isMaster || Info.myGuild.isSubmaster;
        textDesc.gameObject.SetActive( !bManager );
        for (int idx = 0; idx < tgType.Length; ++idx)
            tgType[idx].gameObject.SetActive(bManager);
        textGuildPoint.gameObject.SetActive(bManager);

        textGuildPoint.text = STR.Get("UI0239") + " : " + Info.myGuild.guildPt.ToString();
    }

    void RefreshBuffBenefit() {
        byte byBuffIdx = buff.byIdx;
        bool bTabPoint = byCurTabType == 2;
        // byCurType runs from 1 to 4 and picks the option; the preview compares the buff value at
        // the current donation with the value after adding this amount.
        int nDelta = get_point_menu[byCurType - 1] * (bTabPoint ? 10 : 1);
        float fValue = Info.Guild.GetGuildWarBuffCalcVal(byBuffIdx, nCurDonate);
        float fCalcValue = Info.Guild.GetGuildWarBuffCalcVal(byBuffIdx, nCurDonate + nDelta);
        string strContents = "- ";
        if (byBuffIdx == 1)
            strContents = STR.Get("UI0804") + " " + fValue + " % > <color=#ffaa00>" + fCalcValue + " %</color>";
        else
            strContents = STR.Get("UI0805") + " " + fValue + " " + STR.Get("UI0174") + " > <color=#00aa00>" + fCalcValue + " " + STR.Get("UI0174") + "</color>";
        textBenefit[0].text = strContents;

        if (bTabPoint)
            textBenefit[1].text = STR.Get("UI1764");
        else {
            // The contribution bonus is the option's share of the buff's donation cap as a
            // percent, times the contribution rate: 300 against a cap of 3000 gives 10 times
            // m_sContribution_Donate, shown with two decimals.
            float fPercent = (float)nDelta / (float)buff.m_nMaxDonate;
            float fBonusContribute = fPercent * 100 * Info.Statics.m_sContribution_Donate;
            textBenefit[1].text = STR.Get("UI1600", "+" + fBonusContribute.ToString("0.00"));
        }
    }
    
    public void ChangeTap( int nType ) {
        // Rebuilds the whole page for the new tab, since the option labels and costs depend on it.
        SetInfo(buff.byIdx, nCurDonate, (byte)nType);
    }

    public void SetCurType( int nType ) {
        // Only the benefit preview depends on the chosen option, so the labels are left as they
        // are.
        byCurType = (byte)nType;
        RefreshBuffBenefit();
    }

    public void UpgradeBuff() {
        int nIdx = byCurType - 1;
        if (nIdx < 0 || nIdx > 3)
            return;

        bool bTabPoint = byCurTabType == 2;
        int nDelta = get_point_menu[byCurType - 1] * (bTabPoint ? 10 : 1);
        int nCost = nDelta * (bTabPoint ? Info.Statics.m_nGWarDonatePoint : Info.Statics.m_nGWarDonateGold);
        int nHave = bTabPoint ? Info.myGuild.guildPt : Info.jAccountInfo.m_nGold;

        if( nHave < nCost) {
            PageMgr.AddSystemMessage( bTabPoint ? "UI1231" : "UI0046", string.Empty, string.Empty, string.Empty );
            return;
        }

        PageWaiting page = PageMgr.Add( "PopupWaiting" ) as PageWaiting;
        page.timeout_cmd = "nothing";

        // The request carries the donated amount, not the cost, with a flag saying whether points
        // or gold pay for it.
        FenviDex.JGuildClient.Obj.GWarBuffDonate_REQ( buff.byIdx, nDelta, bTabPoint );
    }
    public void SetMax() {
        PageGuildWar.obj.SetMax( buff.byIdx );
    }

}
