/*
 * Shows one row of the guild ranking in one of two layouts. The SetInfo overload that takes a rank
 * record shows another guild's rank, server, name, level, mark and summed score, and ShowDetail
 * then opens a detail popup for it. The overload that takes a rank and score shows the local
 * guild's own summary, and ShowDetail requests its detail from the server. _refresh_obj switches
 * the visible widgets for each layout, and ShowDetail tells the layouts apart by whether the
 * detail button is active.
 */
using UnityEngine;
using UnityEngine.UI;
using JClass;
using JDict;

public class GuildRankElt : MonoBehaviour
{
    private Text textRank = null;
    private Text textServer = null;
    private Text textName = null;
    private Text textLevel = null;
    private Text textScore = null;
    private Text textBtnDetail = null;
    private Image imgMark = null;

    private Button btnElt = null;
    private ButtonEffect btnEffElt = null;
    private GameObject objRankDesc = null;
    private GameObject objSelected = null;
    private GameObject objBtnDetail = null;

    /// <summary>
    /// Score from the own-guild layout; zero or less counts as unranked.
    /// </summary>
    private int total_score = 0;
    /// <summary>
    /// Record from the other-guild layout, handed to the detail popup.
    /// </summary>
    private JGuildRankScore jGuildRank = null;
    
    void Awake()
    {
        Smart.BeginSearch(this);

        textRank = Smart.CHILD<Text>("Rank");
        textServer = Smart.CHILD<Text>("Server");
        textName = Smart.CHILD<Text>("Name");
        textScore = Smart.CHILD<Text>("Score");
        imgMark = Smart.CHILD<Image>("Icon");
        textLevel = Smart.CHILD<Text>("Icon/Level");

        btnElt = transform.GetComponent<Button>();
        btnEffElt = transform.GetComponent<ButtonEffect>();

        objRankDesc = Smart.CHILD("RankText").gameObject;
        objSelected = Smart.CHILD("Selected").gameObject;

        textBtnDetail = Smart.CHILD<Text>("BtnDetail/Text");
        objBtnDetail = Smart.CHILD("BtnDetail").gameObject;
    }

    private void _refresh_obj(bool my_guild)
    {
        if (my_guild)
        {
            // Defaults to true when no guild info page is open; the flag chooses between two text
            // keys for the button label.
            bool isHistory = true;
            if (PageGuildInfo.obj)
                isHistory = PageGuildInfo.obj.IsCurSeasonGuildRank();

            textBtnDetail.text = isHistory ? STR.Get("UI1438") : STR.Get("UI0769");
        }

        textServer.gameObject.SetActive(!my_guild);
        textName.gameObject.SetActive(!my_guild);
        imgMark.gameObject.SetActive(!my_guild);

        objRankDesc.gameObject.SetActive(my_guild);
        objBtnDetail.SetActive(my_guild);

        // The own-guild row disables its own button and effect, leaving the detail button to
        // respond; the other-guild row keeps them enabled.
        btnElt.enabled = !my_guild;
        btnEffElt.enabled = !my_guild;

        textRank.gameObject.SetActive(true);
        textScore.gameObject.SetActive(true);

        objSelected.SetActive(false);
    }

    public void SetInfo(JGuildRankScore jRank)
    {
        jGuildRank = jRank;

        _refresh_obj(false);
        
        textRank.text = STR.Get("UI0474", jRank.m_nRank.ToString());
        textServer.text = STR.Get("UI1112", jRank.m_sDBIdx.ToString());
        textName.text = jRank.m_strGuildName;
        textLevel.text = STR.Get("UI0135", jRank.m_byGuildLv.ToString());
        int warScore  = jRank.m_nUnitBattleScore;
        // Each extra score counts only while its content is switched on: a unit battle score of
        // 1000, a guild war score of 200 and the other two contents off show 1200.
        int lank3Score = Info.IsOnContent(ELimitContentType.eGuildWar) ? jRank.m_nGuildWarScore : 0;
        int lank4Score = Info.IsOnContent(ELimitContentType.eLenus) ? jRank.m_nLenusScore : 0;
        int heltScore = Info.IsOnContent(ELimitContentType.eHeltantDef) ? jRank.m_nHelDefScore : 0;
        int nGuessScore = warScore + lank3Score + lank4Score + heltScore;
        textScore.text = STR.Get("UI0434", nGuessScore.ToString());

        JDictGuildLvInfo infoGuild = Info.Guild.GetInfoByGuildLv(jRank.m_byGuildLv);
        if (infoGuild != null)
            imgMark.sprite = ContainerSys.TexContainer.single.GetSprite(infoGuild.m_strGuildMark);


        bool isSelected = false;
        // The row is highlighted only when both the server index matches the selected server and
        // the guild name matches the local guild.
        if (Info._sSelectServerUID == jRank.m_sDBIdx)
        {
            if (Info.myGuild.guildName == jRank.m_strGuildName)
            {
                isSelected = true;
            }
        }
        objSelected.SetActive(isSelected);
    }

    public void SetInfo(int nRank, int nScore)
    {
        _refresh_obj(true);
        
        total_score = nScore;

        string rank_txt = STR.Get("UI0474", nRank.ToString());
        string score_txt = STR.Get("UI0434", nScore.ToString());
        // A score of zero or less replaces the rank with a different text key and blanks the
        // score.
        if (total_score <= 0)
        {
            rank_txt = STR.Get("UI1565");
            score_txt = string.Empty;
        }

        textRank.text = rank_txt;
        textScore.text = score_txt;
    }

    public void ShowDetail()
    {
        // The detail button is active only in the own-guild layout, so this check shows which
        // SetInfo overload ran last.
        if (objBtnDetail.activeSelf)
        {
            // Own-guild detail with no score shows a system message instead of sending a request.
            if (total_score <= 0)
            {
                PageMgr.AddSystemMessage("UI1552");
                return;
            }

            bool isHistory = true;
            if (PageGuildInfo.obj)
                isHistory = PageGuildInfo.obj.IsCurSeasonGuildRank();

            FenviDex.JNetClient.Obj.GuildRankDetail_REQ(isHistory);
            return;
        }
        PageGuildRankDetail page = (PageGuildRankDetail)PageMgr.Add("PopupGuildRankDetail");
        page.SetOtherInfo(jGuildRank);
    }
}
