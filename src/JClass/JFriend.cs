/*
 * Holds one friend entry: mail, DB index, account UID, nickname, last-connect value and gift
 * state; numeric fields start at -1, strings empty and the gift-receive flag false.
 */
namespace JClass
{
    public class JFriend
    {
        public string m_strMail;
        public short m_sDBIdx;
        public int m_nAccountUID;
        public string m_strNick;
        public short m_sLastConnectTime;
        public bool m_bGiftRecieve; //받기 가능여부 판단 bool
        public int m_nGiftRemainTime; // 다음번 선물 보내기 체크 남은시간

        public JFriend()
        {
            m_strMail = string.Empty;
            m_sDBIdx = -1;
            m_nAccountUID = -1;
            m_strNick = string.Empty;
            m_sLastConnectTime = -1;
            m_bGiftRecieve = false; 
            m_nGiftRemainTime = -1;
        }
    }
}
