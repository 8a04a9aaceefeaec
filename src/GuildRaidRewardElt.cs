/*
 * Shows one guild raid reward entry and requests its damage list or its reward claim from the
 * server. SetInfo stores the raid UID and then looks up the raid, its level and its boss monster
 * to fill the icon and texts. ViewDetail and GetReward send requests for the stored UID.
 */
using UnityEngine;
using UnityEngine.UI;
using JClass;
using JDict;

public class GuildRaidRewardElt : MonoBehaviour
{
    private Image   imgIcon = null;
    private Text    textLv = null;
    private Text    textName = null;

    /// <summary>
    /// -1 means no entry has been set yet; both request methods do nothing while it holds.
    /// </summary>
    private long    raidUID = -1;

    void Awake()
    {
        Smart.BeginSearch(this);

        imgIcon = Smart.CHILD<Image>("MonIcon/Icon");
        textLv = Smart.CHILD<Text>("Lv");
        textName = Smart.CHILD<Text>("Name");
    }
    /// <summary>
    /// 정보를 설정합니다.
    /// </summary>
    public void SetInfo(JGuildRaidRewardInfo info)
    {
        Info.SetEnableElt(info != null, transform);

        if (info == null)
            return;

        // The UID is kept before the lookups, so if a lookup below fails and the texts stay
        // unfilled, the request methods still use the new entry.
        raidUID = info.m_nGuildRaidUID;

        JDictGuildRaidInfo raidInfo = Info.Raid.GetGuildRaidInfo(info.m_sGuildRaidID);
        if (raidInfo == null)
            return;

        JDictGuildRaidLvInfo raidLvInfo = Info.Raid.GetGuildRaidLvInfo(info.m_sGuildRaidLv);
        if (raidLvInfo == null)
            return;

        DictUnitInfo infoMon = Info.Unit.GetMonster(raidInfo.m_sBossID);
        if (infoMon == null)
            return;

        // The sprite name is the monster's icon name with "_R" appended.
        imgIcon.sprite = ContainerSys.TexContainer.single.GetSprite(infoMon.m_strIcon + "_R");
        textLv.text = raidLvInfo.m_strName;
        textName.text = infoMon.m_strNick;
    }
    /// <summary>
    /// 자세히 보기.
    /// </summary>
    public void ViewDetail()
    {
        if (raidUID == -1)
            return;

        FenviDex.JNetClient.Obj.GuildRaidUserDamageList_REQ(raidUID);
    }
    /// <summary>
    /// 보상 얻기.
    /// </summary>
    public void GetReward()
    {
        if (raidUID == -1)
            return;

        FenviDex.JNetClient.Obj.GuildRaidRewardReceipt_REQ(raidUID);
    }
}
