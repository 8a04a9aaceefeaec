/*
 * Shows one received guild gift row. Awake finds the name, gold and time labels and the get and
 * gift buttons under "Board". SetInfo fills them from a gift, or hides the board and dims the row
 * when the gift is null. Get and Send send the receive and send requests. The gift button turns
 * grey when the sender is not found in the guild by nickname or cannot be sent a gift.
 */
using UnityEngine;
using UnityEngine.UI;


public class GetGuildGiftElt : MonoBehaviour
{
    GameObject board;
    Text textName;
    Text textGold;
    Text textTime;
    Button buttonGet;
    Button buttonGift;

    JClass.JGuildGift giftInfo;
    JClass.JGuildUserInfo userInfo;

    void Awake()
    {
        Smart.BeginSearch(this);

        board = Smart.CHILD("Board").gameObject;
        textName = Smart.CHILD<Text>("Board/Name");
        textGold = Smart.CHILD<Text>("Board/Gold/Text");
        textTime = Smart.CHILD<Text>("Board/Time");
        buttonGet = Smart.CHILD<Button>("Board/BtnGet");
        buttonGift = Smart.CHILD<Button>("Board/BtnGift");
    }

    public void SetInfo(JClass.JGuildGift giftInfo)
    {
        // A null gift leaves the earlier giftInfo and userInfo in place, so Get and Send then use
        // those values.
        if (giftInfo == null)
        {
            board.SetActive(false);
            GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
            return;
        }
        this.giftInfo = giftInfo;

        textName.text = giftInfo.m_strNick;
        textGold.text = giftInfo.m_nGiftGold.ToString();
        // The stored time is multiplied by 60 before formatting.
        textTime.text = STR.Get("UI0204", Info.TimeToString(giftInfo.m_sLastRegTime * 60, 1, true));


        userInfo = Info.myGuild.GetGuildUserInfo(giftInfo.m_strNick);

        if (userInfo == null || !userInfo.m_bGift)
        {
            DisableGiftButton();
        }
    }

    public void DisableGetButton()
    {
        Info.ChangeGray(buttonGet.transform);
        Info.ChangeGray(textGold.transform.parent);
        Info.ChangeGray(textTime.transform);
    }

    public void DisableGiftButton()
    {
        Info.ChangeGray(buttonGift.transform);
    }

    public void Get()
    {
        FenviDex.JNetClient.Obj.GuildGiftReceive_REQ( giftInfo.m_nUID );
    }

    public void Send()
    {
        // Needs SetInfo to have found the sender in the guild, since it reads userInfo.
        FenviDex.JNetClient.Obj.GuildGiftSend_REQ( userInfo.m_nAccountUID );
    }
}
