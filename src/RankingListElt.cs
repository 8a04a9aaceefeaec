/*
 * One row of a ranking list, showing rank, unit slot, level and nickname. It also shows a score
 * whose format depends on the ranking type, and a detail button that requests the listed player's
 * unit info.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingListElt : MonoBehaviour
{
    const float ALIGNMENT_XGAP = -20f;
    Text txtRanking;
    DynamicSlot slot;
    Text txtLV;
    Text txtNick;
    Text txtRankingScore;
    Button btnDetailInfo;
    Text textBtnDetail;
    JClass.JAccountRankingInfo m_jaccountRankingInfo;

    void Awake()
    {
        Smart.BeginSearch(this);
        txtRanking = Smart.CHILD<Text>("Ranking");
        slot = Smart.CHILD<DynamicSlot>("Slot");
        txtLV = Smart.CHILD<Text>("Lv");
        txtNick = Smart.CHILD<Text>("Name");
        txtRankingScore = Smart.CHILD<Text>("RankingPoint");
        btnDetailInfo = Smart.CHILD<Button>("BtnDetailInfo");
        textBtnDetail = Any.CHILD<Text>(btnDetailInfo.transform, "Text");
    }

    public void SetRankingInfo(short sType, JClass.JAccountRankingInfo info)
    {
        m_jaccountRankingInfo = info;
        txtRanking.text = STR.Get("UI0474", info.m_nRank.ToString());
        slot.SetUnitID(info.m_sUnitID, 0, 0);// 랭킹정보 중 GradeStep 정보 없음.
        slot.SetBtnEnable(false);

        txtLV.text = STR.Get("UI1141", info.m_sAccountLevel.ToString());
        txtNick.text = info.m_strNick;

        txtRankingScore.text = get_score_deco(sType, info.m_lValue);

        // Types 1 to 27 show the detail button, labelled with the player's open state and enabled
        // unless that state is eClosed. For other types the button is hidden, and the score is
        // right-aligned and moved to x = ALIGNMENT_XGAP.
        bool bShowButtonDetail = sType >= 1 && sType <= 27;
        btnDetailInfo.gameObject.SetActive(bShowButtonDetail);

        if (bShowButtonDetail)
        {
            textBtnDetail.text = Info.GetInfoStateName((JClass.EUnitInfoOpenState)info.m_byUnitInfoOpenState);
            bool bEnable = (info.m_byUnitInfoOpenState != (byte)JClass.EUnitInfoOpenState.eClosed);
            UIEnabler.Set(btnDetailInfo, bEnable, false);
        }
        else
        {
            txtRankingScore.alignment = TextAnchor.MiddleRight;
            RectTransform rect = txtRankingScore.GetComponent<RectTransform>();
            rect.anchoredPosition = new Vector2(ALIGNMENT_XGAP, rect.anchoredPosition.y);
        }
    }

    /// <summary>
    /// Formats the score by ranking type and returns an empty string for types it does not cover.
    /// Branches are checked in order, so a type matched by an earlier range never reaches a later
    /// one.
    /// </summary>
    string get_score_deco(short sType, long value)
    {
        string ret_str = string.Empty;

        if (sType >= 1 && sType <= 27)
        {
            return ret_str = STR.Get("UI0111") + ": " + value.ToString();
        }
        else if (sType >= 28 && sType <= 83)
        {
            // Types 28 to 83 split the value into whole multiples of 60 and a remainder: 135 gives
            // "2" + UI0173 + " 15" + UI0174, and 45 gives "45" + UI0174.
            int min = (int)(value / 60L);
            if (min > 0)
            {
                ret_str = min.ToString() + STR.Get("UI0173") + " " + (value % 60L).ToString() + STR.Get("UI0174");
            }
            else
            {
                ret_str = value.ToString() + STR.Get("UI0174");
            }
            return ret_str;
        }
        else if (sType == (byte)ERankingType.eExp)
        {
            // The n0 format adds group separators for the current culture.
            return ret_str = value.ToString("n0") + " " + STR.Get("UI0101");
        }
        else if (sType >= (byte)ERankingType.eTower && sType <= (byte)ERankingType.eActsTower)
        {
            return ret_str = STR.Get("UI0276", value.ToString("n0"));
        }
        else if (sType == (byte)ERankingType.eArena)
        {
            return ret_str = STR.Get("UI0908", value.ToString());
        }
        else if( sType == (byte)ERankingType.eHeltantDef)
        {
            return ret_str = STR.Get("UI2116", value.ToString("n0"));
        }
        else if (sType == (byte)ERankingType.eWorldRaid || sType == (byte)ERankingType.eEternityForest ||sType == (byte)ERankingType.eHellntDef_Time )
        {
            return ret_str = STR.Get("UI2117", value.ToString("n0"));
        }
        return ret_str;
    }

    public void OnDetailInfo()
    {
        // The designation id comes from the currently selected category, so a category must be
        // selected before this runs.
        Info.anotherInfo.m_strNickName = m_jaccountRankingInfo.m_strNick;
        Info.anotherInfo.m_curSelUnitID = PageRanking.curCategory.curElt.GetDesignationID;
        FenviDex.JNetClient.Obj.AnotherUnitInfo_REQ(m_jaccountRankingInfo.m_nAccountUID, -1);
    }
}
