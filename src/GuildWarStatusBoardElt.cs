/*
 * Fills one row of a guild war status board. Awake looks up the child icon and text fields by name
 * through Smart, and it has to run before SetInfo uses them. SetInfo picks an icon for the
 * member's job and writes the nick, wins, losses and conquest value.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildWarStatusBoardElt : MonoBehaviour
{
    Image imgIcon;

    Text textNick;
    Text textWin;
    Text textLose;
    Text textConqure; //정복도.

    void Awake() {
        Smart.BeginSearch(this);
        imgIcon = Smart.CHILD<Image>("Position");
        textNick = Smart.CHILD<Text>("Nick");
        textWin = Smart.CHILD<Text>("Win");
        textLose = Smart.CHILD<Text>("Lose");
        textConqure = Smart.CHILD<Text>("Conqure");
    }

    public void SetInfo(JClass.JGuildWarStatusBoard info)
    {
        // Any job other than scout or soldier keeps the commander icon.
        string strIconName = "IconMiniCommander";

        switch ((JDict.EGWarJob)info.m_byJob)
        {
            case JDict.EGWarJob.eScout:
                strIconName = "IconMiniScout";
                break;
            case JDict.EGWarJob.eSoldier:
                strIconName = "IconMiniNormal";
                break;
            default:
                break;
        }
        
        imgIcon.sprite = ContainerSys.TexContainer.single.GetSprite(strIconName);
        textNick.text = info.m_strNick;
        textWin.text = info.m_sBattleWinCnt.ToString();
        int sLoseCnt = 0;

        // Commanders always show 0 losses. For others, losses are battles minus wins, e.g. 10
        // battles and 7 wins gives 3.
        if (info.m_byJob != (byte)JDict.EGWarJob.eCommander)
        {
            sLoseCnt = info.m_sBattleCnt - info.m_sBattleWinCnt;
        }
        
        textLose.text = sLoseCnt.ToString();
        textConqure.text = info.m_nConqure.ToString();
    }
}
