/*
 * Fills a small popup comparing a stored previous best arena or Lenus record with the current one,
 * shows the reward, then copies the current values into the stored previous ones so later popups
 * compare against what was just shown. Awake resolves the text, image and section references once,
 * and SetInfo, which depends on them, chooses between the rank section and the league section for
 * the requested record type. The static obj is set when the popup is enabled and cleared when it
 * is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using ClientCommon;
using JDefine;
using JClass;

//=====================================================================
//=====================================================================
public class PageArenaBestRecord : PageTiny
{
    //=================================================================
    //=================================================================
    public static PageArenaBestRecord obj;

    private Text textTitle;
    private Text textBestRecord;
    private Text textRank;
    private Text textUpRank;
    private Text textReward;
    private Text textClass;
    private Text textBestRecordDesc;
    private Text textRankDesc;

    private RectTransform trLeague;
    private RectTransform trRank;
    private Image imgIcon;

    /// <summary>
    /// Selects what SetInfo shows; eNone matches no case, so it only raises the post flag and
    /// rechecks alarms.
    /// </summary>
    public enum ERecordType
    {
        eNone,
        eArenaRank,
        eArenaScore,
        eLenusRank,
        eLenusLeague
    }

    //=================================================================
    //=================================================================

    //-----------------------------------------------------------------
    //-----------------------------------------------------------------
    void OnEnable()
    {
        obj = this;
    }

    //-----------------------------------------------------------------
    //-----------------------------------------------------------------
    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Cleared only if it still points here, so destroying an older instance after a newer one
        // was enabled keeps the newer reference.
        if (obj == this)
            obj = null;
    }

    //-----------------------------------------------------------------
    //-----------------------------------------------------------------
    protected override void Awake()
    {
        base.Awake();

        Smart.BeginSearch(this);

        //Title
        textTitle = Smart.CHILD<Text>("Board/Title/Text");

        //Record
        Smart.IN("Board/InnerDark");
        // These lookups use paths inside the scope opened by Smart.IN above, which Smart.OUT
        // closes before the search ends.
        trRank = Smart.CHILD("Record") as RectTransform;
        textBestRecordDesc = Smart.CHILD<Text>("Record/BestRecord");
        textBestRecord = Smart.CHILD<Text>("Record/BestRecordVal");
        textRankDesc = Smart.CHILD<Text>("Record/Rank");
        textRank = Smart.CHILD<Text>("Record/RankVal");
        textUpRank = Smart.CHILD<Text>("Record/RankUpVal");

        //PowerLeague
        trLeague = Smart.CHILD("Class") as RectTransform;
        textClass = Smart.CHILD<Text>("Class/Name");
        imgIcon = Smart.CHILD<Image>("Class/Icon");

        //Reward
        textReward = Smart.CHILD<Text>("Reward/RewardVal");

        Smart.OUT();
    }

    //=================================================================
    //=================================================================
    public void SetInfo(ERecordType eType)
    {
        Debug.Log("Arena Best Record( " + eType.ToString() + ")");

        switch (eType)
        {
            case ERecordType.eArenaRank:
                textTitle.text = STR.Get("UI0693");
                trRank.gameObject.SetActive(true);
                trLeague.gameObject.SetActive(false);
                textBestRecord.text = Info.preArenaTopRank.ToString();
                textRank.text = Info.curArenaTopRank.ToString();
                // The gain is previous minus current rank, so a previous 120 and current 95 show
                // (+25).
                textUpRank.text = "(+" + (Info.preArenaTopRank - Info.curArenaTopRank).ToString() + ")";
                textReward.text = Info.rewardArenaTopRank.ToString();

                //갱신
                Info.preArenaTopRank = Info.curArenaTopRank;
                // The score baseline moves together with the rank baseline, so either arena record
                // type resets both.
                Info.preArenaTopScore = Info.curArenaTopScore;
                break;

            case ERecordType.eArenaScore:
                textTitle.text = STR.Get("UI1778");
                textBestRecordDesc.text = STR.Get("UI1779");
                textRankDesc.text = STR.Get("UI1780");
                trRank.gameObject.SetActive(true);
                trLeague.gameObject.SetActive(false);
                textBestRecord.text = Info.preArenaTopScore.ToString();
                textRank.text = Info.curArenaTopScore.ToString();
                // Unlike the rank case, the gain is current minus previous: 1500 after 1420 shows
                // (+80).
                textUpRank.text = "(+" + (Info.curArenaTopScore - Info.preArenaTopScore).ToString() + ")";
                textReward.text = Info.rewardArenaTopRank.ToString();

                //갱신
                Info.preArenaTopRank = Info.curArenaTopRank;
                Info.preArenaTopScore = Info.curArenaTopScore;
                break;

            case ERecordType.eLenusRank:

                textTitle.text = STR.Get("UI0693");
                trRank.gameObject.SetActive(true);
                trLeague.gameObject.SetActive(false);
                textBestRecord.text = Info.preLenusTopRank.ToString();
                textRank.text = Info.lenusMyRankInfo.m_nTopRank.ToString();
                // Same previous-minus-current order as the arena rank, using the top rank from the
                // player's Lenus rank info.
                textUpRank.text = "(+" + (Info.preLenusTopRank - Info.lenusMyRankInfo.m_nTopRank).ToString() + ")";
                textReward.text = Info.GetLenusTopRankReward().ToString();

                //갱신
                Info.preLenusTopRank = Info.lenusMyRankInfo.m_nTopRank;
                // The top league baseline is updated too, even though this case shows only the
                // rank.
                Info.preLenusTopLeague = Info.lenusMyRankInfo.m_byTopLeague;
                break;

            case ERecordType.eLenusLeague:
                textTitle.text = STR.Get("UI0694");
                trRank.gameObject.SetActive(false);
                trLeague.gameObject.SetActive(true);
                var dictLeague = Info.Reward.GetLenusLeague(Info.lenusMyRankInfo.m_byLeague, Info.lenusMyRankInfo.m_nRank);

                // If no league data is found, the icon and class name keep their old contents, but
                // the reward and both baselines are still updated.
                if (dictLeague != null)
                {
                    // With no league change the rank view is shown instead; that call raises the
                    // post flag and rechecks alarms itself, so returning here keeps them from
                    // running twice.
                    if (Info.IsLenusLeagueChanged == false)
                    {
                        SetInfo(ERecordType.eLenusRank);
                        return;
                    }
                    imgIcon.sprite = ContainerSys.TexContainer.single.GetSprite(dictLeague.m_strLeagueIcon);
                    textClass.text = STR.Get("UI0695",
                        Info.GetLeagueName(Info.lenusMyRankInfo.m_byLeague, Info.lenusMyRankInfo.m_nRank));
                }

                textReward.text = Info.GetLenusTopRankReward().ToString();

                //갱신
                Info.preLenusTopRank = Info.lenusMyRankInfo.m_nTopRank;
                Info.preLenusTopLeague = Info.lenusMyRankInfo.m_byTopLeague;
                break;
        }

        // Every path reaching this point raises the post list's new flag and refreshes alarm
        // icons.
        PagePostList.bPostNew = true;
        AlarmIcon.CheckAlarms();
    }
}
