/*
 * A ranking category button. It shows a category name and marks the selected one with an arrow. On
 * selection it makes itself current on PageRanking, hides the category list and requests that
 * category's ranking.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingCategoryElt : MonoBehaviour
{
    public Text txtName;
    public GameObject objArrow;
    short m_sID;
    JDict.DictRankingInfo m_rankingInfo;

    public short GetCategory { get { return m_sID; } }
    /// <summary>
    /// Returns -1 until SetCategory has run.
    /// </summary>
    public short GetDesignationID { get { return m_rankingInfo != null ? m_rankingInfo.m_sDesignationID : (short)(-1); } }


    public void SetCategory(JDict.DictRankingInfo info)
    {
        m_rankingInfo = info;
        txtName.text = info.m_strName;
        m_sID = info.m_sRankingID;

        // The arrow shows only when the current selection has the same ranking id; with no
        // selection it stays hidden.
        bool arrow_cond = PageRanking.curCategory.curElt != null
            ? PageRanking.curCategory.curElt.GetCategory == info.m_sRankingID
            : false;
        objArrow.SetActive(arrow_cond);
    }

    public void OnSelect()
    {
        if (PageRanking.obj == null)
            return;

        ContainerSys.SoundContainer.single.Play("BtnClick", 1.6f, true);

        PageRanking.curCategory.ChangeCategory(this);

        GameObject obj = PageRanking.GetCategoryList("RankingCategoryList");
        if (obj.activeSelf)
            obj.SetActive(false);

        FenviDex.JNetClient.Obj.RankingList_REQ(m_sID);
    }
}
