/*
 * Fills one row of the receive-all result list with an icon, a title and a running count of rows
 * received for each post title. Set picks a sprite by title, falling back to a sprite named
 * "Post", and builds the title from the reward post string. Only for received rows does it raise
 * the shared static tally and show it in parentheses.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

//===============================
//[PostRecvAll] 스크립트
//===============================
public class PostRecvAllElt : MonoBehaviour
{
    //---------------------------
    //public
    //---------------------------
    public Image imgIcon;
    public TextFit txtTitle;
    public Text txtCount;

    /// <summary>
    /// Counts are static, so they are shared by every row; PagePostList clears them when a
    /// receive-all starts.
    /// </summary>
    public static Dictionary<JDict.EPostTitle, short> dicTitleCount = new Dictionary<JDict.EPostTitle, short>();
    /// <summary>
    /// Each call with _receive true raises the shared tally for that title by one and shows the new
    /// total, so the third received eArena row reads "(3)". A call with _receive false adds a
    /// suffix to the title, leaves the tally unchanged and shows no count.
    /// </summary>
    public void Set(JDict.EPostTitle ePostTitle, bool _receive)
    {       
        string spriteName = "Post";
        switch (ePostTitle)
        {
            case JDict.EPostTitle.eArena:
                spriteName = MoneyInfo.GetIconName(JClass.EMoneyType.eArenaPoint, -1);
                break;

            case JDict.EPostTitle.eLenus:
                spriteName = MoneyInfo.GetIconName(JClass.EMoneyType.eLenusPoint, -1);
                break;

            case JDict.EPostTitle.eLetti:
                spriteName = MoneyInfo.GetIconName(JClass.EMoneyType.eLettiMoney, -1);
                break;


            case JDict.EPostTitle.eWorldRaidRank:
                spriteName = "IconRandomBoxE";
                break;

            case JDict.EPostTitle.eHeltantDefRank:
                spriteName = MoneyInfo.GetIconName(JClass.EMoneyType.eHeltantDefPoint, -1);
                break;

            case JDict.EPostTitle.eGuildRank:
                spriteName = MoneyInfo.GetIconName(JClass.EMoneyType.eGuildDonatePoint, -1);
                break;

            case JDict.EPostTitle.eGuildWar:
                spriteName = MoneyInfo.GetIconName(JClass.EMoneyType.eGuildWarPoint, -1);
               break;

            case JDict.EPostTitle.eDailyRanking:
                spriteName = MoneyInfo.GetIconName(JClass.EMoneyType.eGold, -1);
                break;

        }
        // The result of GetRewardPostString is used without a null check, so every title passed to
        // Set needs an entry there.
        string title = Info.Reward.GetRewardPostString(ePostTitle).m_strTitle;
        if (!_receive)
            title = title + " " + STR.Get("UI2113");

        imgIcon.sprite = ContainerSys.TexContainer.single.GetSprite(spriteName);
        txtTitle.SetText(title);

        short count = 0;
        if (_receive)
        {
            if (dicTitleCount.TryGetValue(ePostTitle, out count))
            {
                ++count;
                dicTitleCount[ePostTitle] = count;
            }
            else
            {
                count = 1;
                dicTitleCount.Add(ePostTitle, count);
            }
        }
        txtCount.text = count>0 && _receive ? "(" +count+ ")" : string.Empty;

    }

}
