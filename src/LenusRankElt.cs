/*
 * Fills one row of the Lenus ranking list. Awake caches child widgets by path and turns off the
 * unit slot's button; SetInfo then picks a league icon and rank-text colour from the reward table,
 * or a fixed newbie look when the league and rank have no entry, and fills name, rank, score and
 * the leader unit slot.
 */
using UnityEngine;
using UnityEngine.UI;
using JDict;
using JClass;

public class LenusRankElt : MonoBehaviour {
    private Image m_imgIcon;
    private Text m_txtRank;
    private Text m_txtName;
    private DynamicSlot m_slot;
    private GameObject m_objNewbee;

    private Text m_txtLenusPt;

    #region MonoBehaviour

    protected void Awake()
    {
        Smart.BeginSearch(this);

        this.m_imgIcon = Smart.CHILD<Image>("Icon");
        this.m_txtRank = Smart.CHILD<Text>("Icon/Rank");
        this.m_objNewbee = Smart.CHILD("Icon/Newbee").gameObject;
        this.m_txtName = Smart.CHILD<Text>("Name");
        this.m_txtLenusPt = Smart.CHILD<Text>("LenusPt");
        this.m_slot = Smart.CHILD<DynamicSlot>("Slot");

        // The slot is display-only in this row.
        m_slot.SetBtnEnable(false);
    }

    #endregion

    #region Method

    public void SetInfo(JLenusRankInfo infoRank)
    {
        // icon
        JDictLenusLeagueCommon infoLenus = Info.Reward.GetLenusLeague(infoRank.m_byLeague, infoRank.m_nRank);
        // The league entry gives the icon and an RGB triple for the rank number; alpha is always
        // full.
        if (null != infoLenus)
        {
            m_imgIcon.sprite = ContainerSys.TexContainer.single.GetSprite(infoLenus.m_strLeagueIcon);
            m_txtRank.color = new Color32(infoLenus.m_byRGB[0], infoLenus.m_byRGB[1], infoLenus.m_byRGB[2], 255);
            m_objNewbee.SetActive(false);
        }
        else 
        {
            m_imgIcon.sprite = ContainerSys.TexContainer.single.GetSprite("RankNewbee");
            // Fixed colour used for the newbie look, shown together with the newbie marker.
            m_txtRank.color = new Color32(205, 194, 160, 255);
            m_objNewbee.SetActive(true);
        }

        // text
        m_txtName.text = infoRank.GetName();
        m_txtRank.text = infoRank.m_nRank.ToString();
        // The label part is wrapped in a grey rich-text colour tag; the score is formatted through
        // a localized string.
        m_txtLenusPt.text = "<color=#cccccc>" + STR.Get("UI0432") + "</color> " + STR.Get("UI0434", infoRank.m_nScore.ToString());

        // slot
        m_slot.SetUnitID(infoRank.m_sLeaderUnitID);
        // The account level shown on the slot comes from the experience value.
        m_slot.SetAccountLv(infoRank.m_nExp);
        m_slot.Optimize();
    }


    #endregion
}
