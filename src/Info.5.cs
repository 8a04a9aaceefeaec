/// <summary>
/// 설명       : 서버에서 필요한 정보
/// </summary>
using System;
using System.Collections.Generic;

public partial class Info
{
    public enum ChatFrom
    {
        /// <summary>
        /// Because None is -1, Echo is 0 and Max equals the number of real sources, which is 6.
        /// </summary>
        None = -1,
        Echo,           // 에코당한 다이렉트 메시지 
        Others,         // 다른사람에게 보낸 다이렉트 메시지 
        OthersGuild,    // 다른사람에게 보낸 길드 메시지 
        System,         // 시스템 메시지, 정상적인 응답
        SystemError,    // 시스템 메시지, 오류에 대한 응답
        UserNotice,     // 다른사람이 보낸 공지 메시지
        Max,
    }
    public delegate void updatePlayBarProgress();                       // 인게임 진행바 업데이트(업적 진행 관련)
    public enum ERaidStatCalcType
    {
        eAttakRatio = 0,
        eHPRatio,
        eCooltimeRatio,
        eAbStateRatio,
    }

    public class JArenaResult
    {
        /// <summary>
        /// Each count is a byte, so in an unchecked context it wraps to 0 after 255 results for one
        /// side.
        /// </summary>
        Dictionary<bool, byte> m_arenaResult = new Dictionary<bool, byte>();
        public JArenaResult() 
        {

        }


        void _set_result(bool bWin)
        {
            if (m_arenaResult.ContainsKey(bWin) == true)
            {
                ++m_arenaResult[bWin];
            }
            else
            {
                m_arenaResult.Add(bWin, 1);
            }
        }

        int _get_count(bool bWin)
        {
            byte count;

            if (m_arenaResult.TryGetValue(bWin, out count) == false)
            {
                return 0;
            }

            return count;
        }

        //----------------------------------------------------------------------------
        public void Init()
        {
            m_arenaResult.Clear();
        }

        public int winCount
        {
            get
            {
                return _get_count(true);
            }
        }
        public int loseCount
        {
            get
            {
                return _get_count(false);
            }
        }
        public bool isComplete
        {
            get
            {
                // Best of three, so the first side to reach 2 ends the match. For example, 1 win
                // and 2 losses is complete and lost.
                return winCount >= 2 || loseCount >= 2;
            }
        }
        public bool isWin
        {
            get
            {
                // This is false both while the match is undecided and after a loss, so check
                // isComplete first.
                return winCount >= 2;
            }
        }
        public int curRound
        {
            get
            {
                // This is the number of rounds played: 0 before any result, and 2 at 1-1.
                return winCount + loseCount;
            }
        }
        public void AddResult(bool bWin)
        {
            _set_result(bWin);
        }
    }

    public partial class ChatContent
    {
        private void SetStaticStr(string textOri)
        {
            // With eNone, text is left as it was.
            if (contType == JClass.JChatMsg.ContentType.eNone)
            {
                return;
            }

            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            switch (contType)
            {
            case JClass.JChatMsg.ContentType.eLinkLenusReplay:
                sb.Append(STR.Get("UI1958"));
                break;

            case JClass.JChatMsg.ContentType.eLinkLenusReplayWeek:
                sb.Append(STR.Get("UI1957"));
                break;

            case JClass.JChatMsg.ContentType.eVoice:
                sb.Append(STR.Get("UI1991"));
                break;
            }

            // Voice messages keep the original text on the same line after a space, while replay
            // links put it on the next line after CRLF. For example, voice with "hi" gives prefix
            // + " hi", and a replay link gives prefix + "\r\nhi".
            string appendFormat = contType == JClass.JChatMsg.ContentType.eVoice ? " {0}" : "\r\n{0}";


            // A null or empty textOri leaves only the prefix. A non-None type with no case above
            // gets no prefix, so its text starts with the line break.
            if (string.IsNullOrEmpty(textOri) == false)
            {
                sb.AppendFormat(appendFormat, textOri);
            }

            text = sb.ToString();
        }

    }

    public class ChatSimpleInfo
    {
        public bool isGuildChat;
        public byte team;
        public string nick;
        public string msg;

        public ChatSimpleInfo(byte teamTo, string nickTo, string msgTo, bool isGuildChatTo)
        {
            isGuildChat = isGuildChatTo;
            team = teamTo;
            nick = nickTo;
            msg = msgTo;
        }
    }

    public class ServerInfo
    {
        public ServerInfo()
        {
            DBIdx = 0;
            IP = string.Empty;
            Port = 0;
            bIsActive = true;
        }

        /// <summary>
        /// This overload does not set bIsActive, so it stays false, while the parameterless
        /// constructor sets it to true.
        /// </summary>
        public ServerInfo(Int16 sDBIdx, string strIP, UInt16 sPort)
        {
            DBIdx = sDBIdx;
            IP = strIP;
            Port = sPort;  
        }

        public Int16 DBIdx { get; set; }
        public string IP { get; set; }
        public UInt16 Port { get; set; }
        public bool bIsActive { get; set; }
    }

    public class DBInfo
    {
        public DBInfo()
        {
            DBIdx = 0;
            ChatIP = string.Empty;
            ChatPort = 0;
            PVPIP = string.Empty;
            PVPPort = 0;
            GWIP = string.Empty;
            GWPort = 0;
            BossIP = string.Empty;
            BossPort = 0;
            bCheck = false;
        }

        public Int16 DBIdx { get; set; }
        public string ChatIP { get; set; }
        public UInt16 ChatPort { get; set; }
        public string PVPIP { get; set; }
        public UInt16 PVPPort { get; set; }
        public string GWIP { get; set; }
        public UInt16 GWPort { get; set; }
        public string BossIP { get; set; }
        public UInt16 BossPort { get; set; }
        public bool bCheck { get; set; }
    }

    public enum EZoneType
    {
        eDun,
        eAbyss,
        eRaid,
    }
    public enum ChatTabType
    {
        None,
        Normal,
        Guild,
    }


    /// <summary>
    /// 카메라 predisplay에서 스컬미쉬 연출 컨트롤,이제 스테이트 확장해서 연출 컨트롤하자
    /// </summary>
    public enum SkirmishState
    {
        eNone,
        eEnter,
        eShow,
        eShowZoomInEnemy,
        eShowEnemy,
        eHideZoomInEnemy,
        eAutoRotate,
        eBattleFinish,
    }
}
