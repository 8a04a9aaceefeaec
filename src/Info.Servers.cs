/// <summary>
/// 설명       : 서버에서 필요한 정보
/// </summary>
using System;
using System.Collections.Generic;
using UnityEngine;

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
        Guest,          // a sender from outside the guild (guild war chat)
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
        eAdventure = eDun,
    }
    public enum ChatTabType
    {
        None,
        Normal,
        Guild,
        Total,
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

    //------------------------------------------------------------------------------
    // Core file (BundleHelper fetches it before anything else)
    //------------------------------------------------------------------------------
    public static string _strServerListURL = string.Empty;     // web service root (CheckAppState.aspx, recommendserver.aspx), ends with '/'
    public static string _strPathPack = string.Empty;          // pack root; a volume lives under Pack_<vol>/
    public static int _nVolPack = 0;
    public static bool _bRepairServer = false;
    public static string _strLinkweb = string.Empty;           // where an outdated client gets the new one
    public static bool overVersion = false;                    // this client is newer than the released one
    public static bool admin_pass = false;                     // white-listed device (CheckAppState bIsWhite)
    public static string _strPathBookInfo = string.Empty;      // story book page images
    public static List<string> _strBookPages = new List<string>();

    /// <summary>
    /// Reads the core file: plain "Key=Value" lines; blank lines and lines starting with '#'
    /// are skipped, keys are case-sensitive, values are trimmed.
    ///   Version=100                     released client version (APPLICATION_VERSION scale); an
    ///                                   older client must update, a newer one sets overVersion
    ///   LinkWeb=http://host/Game.apk    where the update is (an .apk link is downloaded directly)
    ///   RepairServer=false              true while the servers are under repair
    ///   RepairMsg=...                   text shown during the repair ("\n" for a line break)
    ///   ServerListURL=http://host/      web service root, with the trailing '/'
    ///   PathPack=http://host/Pack/      pack root, with the trailing '/'
    ///   VolPack=1                       pack volume
    ///   PathBookInfo=http://host/Book/  story book images (optional)
    ///   BookPages=p1.png,p2.png         story book image names (optional)
    /// Returns false, with the reason in problem, during a repair, when this client is older
    /// than Version, or when a required key (Version, ServerListURL, PathPack, VolPack) is
    /// missing or malformed.
    /// </summary>
    public static bool InitCore(string text, out string problem)
    {
        problem = string.Empty;
        Dictionary<string, string> dictCore = new Dictionary<string, string>();
        foreach (string rawLine in (text ?? string.Empty).Split('\n'))
        {
            string line = rawLine.Trim();
            int idx = line.IndexOf('=');
            if (line.Length == 0 || line[0] == '#' || idx < 1)
                continue;
            dictCore[line.Substring(0, idx).Trim()] = line.Substring(idx + 1).Trim();
        }

        string val;
        _strLinkweb = dictCore.TryGetValue("LinkWeb", out val) ? val : string.Empty;
        _bRepairServer = dictCore.TryGetValue("RepairServer", out val) && val.ToLower() == "true";
        _strServerListURL = dictCore.TryGetValue("ServerListURL", out val) ? val : string.Empty;
        _strPathPack = dictCore.TryGetValue("PathPack", out val) ? val : string.Empty;
        _strPathBookInfo = dictCore.TryGetValue("PathBookInfo", out val) ? val : string.Empty;
        _strBookPages.Clear();
        if (dictCore.TryGetValue("BookPages", out val))
        {
            foreach (string page in val.Split(','))
                if (page.Trim().Length > 0)
                    _strBookPages.Add(page.Trim());
        }

        if (_bRepairServer)
        {
            problem = dictCore.TryGetValue("RepairMsg", out val) ? val.Replace("\\n", "\n") : string.Empty;
            return false;
        }

        int version;
        if (!dictCore.TryGetValue("Version", out val) || !int.TryParse(val, out version)
         || !dictCore.TryGetValue("VolPack", out val) || !int.TryParse(val, out _nVolPack)
         || _strServerListURL.Length == 0 || _strPathPack.Length == 0)
        {
            problem = BundleHelperStr.GetSTR("UI0222");
            return false;
        }

        overVersion = APPLICATION_VERSION > version;
        if (APPLICATION_VERSION < version)
        {
            problem = BundleHelperStr.GetSTR("UI0221");
            return false;
        }
        return true;
    }

    //------------------------------------------------------------------------------
    // Server list (recommendserver.aspx)
    //------------------------------------------------------------------------------
    // game servers by DBIdx; a server may have several entries (one is picked at random)
    public static Dictionary<short, List<ServerInfo>> _dictServers = new Dictionary<short, List<ServerInfo>>();
    // chat, PVP, guild war and boss addresses by DBIdx
    public static Dictionary<short, DBInfo> _dictDBInfo = new Dictionary<short, DBInfo>();
    public static short _sSelectServerUID = 0;
    public static short _sLastLoginServer = 0;
    public static short _sRecommendServerUID = 0;
    public static short _sMaxServerUID = 0;
    public static short _sTransferServer = 0;

    /// <summary>
    /// Keeps the game server entries by DBIdx, in DBIdx order. A server whose entries are all
    /// inactive is closed (CheckCloseServer); an admin (admin_pass) finds every entry active, so
    /// closed servers stay open to him.
    /// </summary>
    public static void SetServerInfo(List<ServerInfo> listServer)
    {
        List<ServerInfo> sorted = new List<ServerInfo>(listServer);
        sorted.Sort((a, b) => a.DBIdx.CompareTo(b.DBIdx));
        _dictServers.Clear();
        foreach (ServerInfo info in sorted)
        {
            if (admin_pass)
                info.bIsActive = true;
            List<ServerInfo> list;
            if (!_dictServers.TryGetValue(info.DBIdx, out list))
            {
                list = new List<ServerInfo>();
                _dictServers.Add(info.DBIdx, list);
            }
            list.Add(info);
        }
    }

    public static void SetDBInfo(List<DBInfo> listDB)
    {
        _dictDBInfo.Clear();
        foreach (DBInfo info in listDB)
            _dictDBInfo[info.DBIdx] = info;
    }

    /// <summary>
    /// A server is closed when it is unknown, above the highest open server (MaxServer), or has
    /// no active entry.
    /// </summary>
    public static bool CheckCloseServer(short sUID)
    {
        List<ServerInfo> list;
        if (!_dictServers.TryGetValue(sUID, out list) || list.Count == 0)
            return true;
        if (_sMaxServerUID > 0 && sUID > _sMaxServerUID)
            return true;
        return !list.Exists(info => info.bIsActive);
    }

    public static string GetServerName(short sUID)
    {
        // Same naming as the server transfer page: "ServerName0007", server 0 "UI0237".
        string strServerName = (sUID == 0 ? "UI0237" : "ServerName" + sUID.ToString("0000"));
        return STR.Get("UI2215", sUID.ToString(), STR.Get(strServerName));
    }

    public static Color GetServerStatusColor(short sUID)
    {
        if (CheckCloseServer(sUID))
            return Color.grey;
        return (sUID == _sRecommendServerUID) ? new Color(1f, 0.8f, 0.2f) : new Color(0.2f, 0.9f, 0.2f);
    }

    public static string GetServerStatusText(short sUID)
    {
        if (CheckCloseServer(sUID))
            return STR.Get("ServerStatusClose");
        return STR.Get(sUID == _sRecommendServerUID ? "ServerStatusRecommend" : "ServerStatusOpen");
    }

    /// <summary>
    /// Time the current server stops serving (login reply); default(DateTime) = no stop planned.
    /// </summary>
    public static DateTime ServerCloseTime = default(DateTime);

    public static bool IsCurServerClose
    {
        get { return ServerCloseTime != default(DateTime) && DateTime.Now >= ServerCloseTime; }
    }

    //------------------------------------------------------------------------------
    // Sign-in
    //------------------------------------------------------------------------------
    public static JClass.ELoginType eLoginType = JClass.ELoginType.None;
    public static string strLoginMail = string.Empty;
    public static string strAccessToken = string.Empty;
    public static bool recieveExternLogin = false;
    public static bool successExternLogin = false;

    /// <summary>
    /// Signs in with eLoginType and sets recieveExternLogin when the answer is in. A guest is a
    /// local account: its mail is made once and kept in PlayerPrefs "GuestMail". The other kinds
    /// go through their SDK. A failure shows a message, and a saved choice ("LoginType") that
    /// failed is forgotten, so the login type popup asks again.
    /// </summary>
    public static void ExternLogin()
    {
        recieveExternLogin = false;
        successExternLogin = false;

        switch (eLoginType)
        {
            case JClass.ELoginType.eGuest:
                {
                    string mail = PlayerPrefs.GetString("GuestMail", string.Empty);
                    if (mail.Length == 0)
                    {
                        mail = "guest_" + Guid.NewGuid().ToString("N") + "@guest";
                        PlayerPrefs.SetString("GuestMail", mail);
                        PlayerPrefs.Save();
                    }
                    _finish_extern_login(true, mail, string.Empty);
                }
                break;

            case JClass.ELoginType.eFacebook:
                Facebook.Unity.FB.LogInWithReadPermissions(new List<string> { "public_profile", "email" }, (result) =>
                {
                    bool success = result.Error == null && !result.Cancelled && Facebook.Unity.FB.IsLoggedIn;
                    Facebook.Unity.AccessToken token = Facebook.Unity.AccessToken.CurrentAccessToken;
                    _finish_extern_login(success && token != null, success && token != null ? token.UserId : string.Empty, string.Empty);
                });
                break;

            default:
                // Google, Game Center, Amazon: the game service of the phone.
                _finish_extern_login(SA_Singleton<UM_GameServiceManager>.Instance.IsConnected, strLoginMail, strAccessToken);
                break;
        }
    }

    static void _finish_extern_login(bool success, string mail, string token)
    {
        if (success)
        {
            strLoginMail = mail;
            strAccessToken = token;
        }
        else
        {
            if (PlayerPrefs.GetInt("LoginType", 0) == (int)eLoginType)
                PlayerPrefs.DeleteKey("LoginType");
            PageMgr.AddMsgBox().SetConfirm("UI0917");
        }
        successExternLogin = success;
        recieveExternLogin = true;
    }

    /// <summary>
    /// Forgets the sign-in choice; the next start asks for it again.
    /// </summary>
    public static void ExternLogout()
    {
        PlayerPrefs.DeleteKey("LoginType");
        PlayerPrefs.Save();
        strAccessToken = string.Empty;
    }
}
