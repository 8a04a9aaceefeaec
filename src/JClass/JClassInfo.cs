/*
 * Plain data holders for guild, abyss, PVP, guild war, event, chat, shop, log and boss-raid
 * records, each exposing public fields that other code fills and reads. Most constructors give
 * each declared field a starting value: commonly -1 for UIDs and IDs, string.Empty for text, and a
 * new empty collection for lists and dictionaries. That lets a fresh object be read without null
 * checks on the collections its default constructor creates. A few types add small helpers:
 * display names through Info.GetBotName, HP rates clamped to 0..1, a donation lookup by buff
 * index, and boss-raid copies with lookups over per-unit net character UIDs.
 */
using UnityEngine;
using System.Collections.Generic;

using UtilSys;

namespace JClass
{
    /// <summary>
    /// Guild state with identity, level, notices, member counts, donation totals, skill levels,
    /// member table and settings. m_nGuildUID is -1 and m_byGuildLv is 1 until real values are
    /// assigned.
    /// </summary>
    public class JGuildInfo
    {
        public int m_nGuildUID;
        public byte m_byGuildLv;
        public string m_strGuildName;
        public string m_strNotice;
        public string m_strNoticeLong;
        /// <summary>
        /// Member counts are bytes, so each is limited to 0..255.
        /// </summary>
        public byte m_byUserCnt;
        public byte m_byUserMaxCnt;
        /// <summary>
        /// Three donation counters kept side by side; nothing in this class derives one from
        /// another.
        /// </summary>
        public int m_nDonatePoint;
        public int m_nTodayMyDonatePoint;
        public int m_nMyDonatePoint;
        public byte m_byGongbangLv;
        public byte m_byGrade;
        /// <summary>
        /// Skill levels keyed by byte, starting empty. Reading a missing key with the indexer
        /// throws KeyNotFoundException, while TryGetValue returns false.
        /// </summary>
        public Dictionary<byte, byte> m_dictGuildSkillLv;
        public byte m_bySelGuildSkillIdx;
        /// <summary>
        /// Member table keyed by int, created empty. Its Count is not linked to m_byUserCnt, which
        /// is set separately.
        /// </summary>
        public Dictionary<int, JGuildUserInfo> m_dictGuildUserInfo;
        /// <summary>
        /// Each guild object gets its own JGuildSetting instance, which JGuildSetting.Set can
        /// update in place.
        /// </summary>
        public JGuildSetting m_jSetting;
        public byte m_byReqCnt;
        public int m_nGuildWarPoint;
        public byte m_byGiftCnt;
        public int m_nGiftGold;
        /// <summary>
        /// Tribute counters are shorts, so each is limited to 32767.
        /// </summary>
        public short m_sTributeCount;
        public short m_sTributeHelpCount;

        public JGuildInfo()
        {
            m_nGuildUID = -1;
            // Guild level and m_byGongbangLv start at 1 rather than 0.
            m_byGuildLv = (byte)1;
            m_strGuildName = string.Empty;
            m_strNotice = string.Empty;
            m_strNoticeLong = string.Empty;
            m_byUserCnt = (byte)0;
            m_byUserMaxCnt = (byte)0;
            m_nDonatePoint = 0;
            m_nTodayMyDonatePoint = 0;
            m_nMyDonatePoint = 0;
            m_byGongbangLv = (byte)1;
            m_byGrade = (byte)0;
            m_dictGuildSkillLv = new Dictionary<byte, byte>();
            m_bySelGuildSkillIdx = (byte)0;
            m_dictGuildUserInfo = new Dictionary<int, JGuildUserInfo>();
            m_jSetting = new JGuildSetting();
            m_byReqCnt = (byte)0;
            m_nGuildWarPoint = 0;
            m_byGiftCnt = (byte)0;
            m_nGiftGold = 0;
            m_sTributeCount = 0;
            m_sTributeHelpCount = 0;
        }
    }

    /// <summary>
    /// Join settings: whether anyone may join freely, and a level limit starting at 1.
    /// </summary>
    public class JGuildSetting
    {
        public bool m_bAllJoin;
        public byte m_byLimitLv;

        public JGuildSetting()
        {
            m_bAllJoin = false;
            m_byLimitLv = (byte)1;
        }

        /// <summary>
        /// Copies both fields from _right into this instance in place, so every holder of this
        /// instance sees the new values while _right stays a separate object. A null _right throws
        /// NullReferenceException before either field changes.
        /// </summary>
        public void Set(JGuildSetting _right)
        {
            m_bAllJoin = _right.m_bAllJoin;
            m_byLimitLv = _right.m_byLimitLv;
        }
    }

    public class JGuildUserInfo
    {
        public int m_nAccountUID;
        public int m_nAccountExp;
        public string m_strNick;
        public short m_sUnitID;
        public byte m_byGrade;
        public short m_sLastConnectTime;
        public int m_nTodayDonatePoint;
        public bool m_bGift;
        public int m_nRank;
        public byte m_byUnitInfoOpenState;

        public JGuildUserInfo()
        {
            m_nAccountUID = -1;
            m_nAccountExp = 0;
            m_strNick = string.Empty;
            m_sUnitID = -1;
            m_byGrade = (byte)0;
            m_sLastConnectTime = (short)0;
            m_nTodayDonatePoint = 0;
            // m_bGift starts true rather than false.
            m_bGift = true;
            m_nRank = 0;
            m_byUnitInfoOpenState = (byte)0;
        }
    }

    /// <summary>
    /// Guild summary for listing, with the same member-count bytes as JGuildInfo and its own
    /// JGuildSetting instance.
    /// </summary>
    public class JGuildRecommendInfo
    {
        public int m_nGuildUID;
        public byte m_byGuildLv;
        public short m_sUnitID;
        public string m_strGuildName;
        public string m_strGuildNotice;
        public byte m_byUserCnt;
        public byte m_byUserMaxCnt;
        public JGuildSetting m_jSetting;

        public JGuildRecommendInfo()
        {
            m_nGuildUID = -1;
            m_byGuildLv = (byte)1;
            m_sUnitID = -1;
            m_strGuildName = string.Empty;
            m_strGuildNotice = string.Empty;
            m_byUserCnt = (byte)0;
            m_byUserMaxCnt = (byte)0;
            m_jSetting = new JGuildSetting();
        }
    }

    /// <summary>
    /// Pending join request; UID and unit ID start at -1 and exp at 0.
    /// </summary>
    public class JGuildJoinReqInfo
    {
        public int m_nAccountUID;
        public int m_nAccountExp;
        public string m_strNick;
        public short m_sUnitID;
        public short m_sLastConnectTime;

        public JGuildJoinReqInfo()
        {
            m_nAccountUID = -1;
            m_nAccountExp = 0;
            m_strNick = string.Empty;
            m_sUnitID = -1;
            m_sLastConnectTime = (short)0;
        }
    }

    /// <summary>
    /// Abyss entry for one account, with its units held in m_listAbyssUnitInfo, which starts empty.
    /// </summary>
    public class JAbyssInfo
    {
        public long m_nAbyssUID;
        public int m_nAccountExp;
        public short m_sLeaderUnitID;
        public string m_strNick;
        public byte m_byStep;
        public bool m_bReward;
        public List<JAbyssUnitInfo> m_listAbyssUnitInfo;

        public JAbyssInfo()
        {
            m_nAbyssUID = -1;
            m_nAccountExp = 0;
            // Leader unit ID defaults to 1 here, not the -1 several other classes use for unit
            // IDs.
            m_sLeaderUnitID = 1;
            m_strNick = string.Empty;
            m_byStep = (byte)0;
            m_bReward = false;
            m_listAbyssUnitInfo = new List<JAbyssUnitInfo>();
        }

        /// <summary>
        /// Returns whatever Info.GetBotName produces for m_strNick; JLenusRankInfo and JPVPUserInfo
        /// build their names through the same call.
        /// </summary>
        public string GetName()
        {
            return Info.GetBotName(m_strNick);
        }
    }

    public class JAbyssUnitInfo
    {
        public float m_fHP;
        public JUnitInfo m_jUnitInfo;

        public JAbyssUnitInfo()
        {
            m_fHP = 0f;
            m_jUnitInfo = new JUnitInfo();
        }

        /// <summary>
        /// Clamps m_fHP into 0..1 with Min, then Max. For example, 1.3 gives 1, -0.2 gives 0, and
        /// 0.45 is returned as is. m_fHP itself is left unchanged.
        /// </summary>
        public float GetHPRate()
        {
            return System.Math.Max(0f, System.Math.Min(1f, m_fHP));
        }
    }

    /// <summary>
    /// JUnitInfo with a float HP added, used by the guild war unit lists in this file.
    /// </summary>
    public class JUnitHPInfo : JUnitInfo
    {
        public float m_fHP;

        public JUnitHPInfo()
        {
            m_fHP = 0f;
        }

        /// <summary>
        /// The base parameterless constructor runs first, then each listed field is overwritten
        /// from _right. m_fHP is not assigned here and keeps 0, and any base field not in the list
        /// keeps what the base constructor gave it. A null _right throws NullReferenceException.
        /// </summary>
        public JUnitHPInfo(JUnitInfo _right)
        {
            m_nUnitUID = _right.m_nUnitUID;
            m_sUnitID = _right.m_sUnitID;
            m_nUnitExp = _right.m_nUnitExp;
            m_byUnitGrade = _right.m_byUnitGrade;
            m_byUpgStep = _right.m_byUpgStep;
            m_byAwakenGrade = _right.m_byAwakenGrade;
            m_dictEquipment = _right.m_dictEquipment;
            m_listSkillLv = _right.m_listSkillLv;
            m_byTrainingStep = _right.m_byTrainingStep;
            m_dictTrainingStatVal = _right.m_dictTrainingStatVal;
            m_listTranscendLv = _right.m_listTranscendLv;
            m_sCostumeID = _right.m_sCostumeID;
            m_listCostumeID = _right.m_listCostumeID;
            m_iBattleScore = _right.m_iBattleScore;
            m_dictAbilityBook = _right.m_dictAbilityBook;
        }

        /// <summary>
        /// Same clamp as JAbyssUnitInfo.GetHPRate: a stored 2.0 reads as 1 and -5 reads as 0.
        /// </summary>
        public float GetHPRate()
        {
            return System.Math.Max(0f, System.Math.Min(1f, m_fHP));
        }
    }

    /// <summary>
    /// Unit data plus a nickname string that starts empty.
    /// </summary>
    public class JHelperUnitInfo : JUnitInfo
    {
        public string m_strNick;

        public JHelperUnitInfo()
        {
            m_strNick = string.Empty;
        }
    }

    /// <summary>
    /// One history row. m_nUID is a long starting at -1, and m_nLastRegTime is a plain int whose
    /// unit or epoch this class does not fix.
    /// </summary>
    public class JMineRobHistory
    {
        public long m_nUID;
        public string m_strNick;
        public short m_sUnitID;
        public byte m_byType;
        public int m_nGetPoint;
        public bool m_bWin;
        public bool m_bIsGetCandle;
        public int m_nLastRegTime;
        public bool m_bIsReplay;

        public JMineRobHistory()
        {
            m_nUID = -1;
            m_strNick = string.Empty;
            m_sUnitID = -1;
            m_byType = (byte)0;
            m_nGetPoint = 0;
            m_bWin = false;
            m_bIsGetCandle = false;
            m_nLastRegTime = 0;
            m_bIsReplay = false;
        }
    }

    /// <summary>
    /// Rank row; league and exp both start at 1, so a default row never reads league 0.
    /// </summary>
    public class JLenusRankInfo
    {
        public int   m_nRank;
        public short m_sLeaderUnitID;
        public string m_strNick;
        public int m_nScore;
        public byte m_byLeague;
        public int m_nExp;

        public JLenusRankInfo()
        {
            m_nRank = 0;
            m_sLeaderUnitID = -1;
            m_strNick = string.Empty;
            m_nScore = 0;
            m_byLeague = 1;
            m_nExp = 1;
        }

        public string GetName()
        {
            return Info.GetBotName(m_strNick);
        }
    }

    /// <summary>
    /// Current and best league and rank side by side. This class never updates m_byTopLeague or
    /// m_nTopRank from m_byLeague or m_nRank.
    /// </summary>
    public class JLenusMyRankInfo
    {
        public int m_nRank;
        public int m_nScore;
        public byte m_byLeague;
        public byte m_byTopLeague;
        public int m_nTopRank;
        public byte m_byStreakWin;      //연승

        public JLenusMyRankInfo()
        {
            m_nRank = 0;
            m_nScore = 0;
            m_byLeague = 1;
            m_byTopLeague = 1;
            m_nTopRank = 0;
            m_byStreakWin = 0;
        }
    }

    /// <summary>
    /// Quest progress; m_sQuestID is -1 until set, and both step counters start at 0.
    /// </summary>
    public class JQuestInfo
    {
        public short m_sQuestID;        //Group ID
        public int   m_nCurValue;
        public byte m_byStep;           
        public byte m_byRewardStep;

        public JQuestInfo()
        {
            m_sQuestID = -1;
            m_nCurValue = 0;
            m_byStep = 0;
            m_byRewardStep = 0;
        }
    }

    /// <summary>
    /// Per-user PVP data: account, league, score, unit list, and the skill, score and spirit tables
    /// used with it. Each collection and the guild skill object is created new.
    /// </summary>
    public class JPVPUserInfo
    {
        public int m_nAccountUID;
        public short m_sAccountLv;
        public byte m_byLeague;
        public int m_nScore;
        public List<JUnitInfo> m_listUnitList;
        public int m_nRoomUID;
        public string m_strNick;
        public byte m_byStreakWin;      //연승
        public JGuildSkillInfo m_jGuildSkillInfo;
        public Dictionary<JShort, JByte> m_dictAccountSkill;
        public short m_sLeaderUnitID;
        /// <summary>
        /// Scores keyed by short, kept apart from m_listUnitList; changing the list does not add or
        /// remove entries here.
        /// </summary>
        public Dictionary<short, float>  m_dictUnitScore;
        public int m_nRank;
        public Dictionary<long, JSpiritInfo> m_dictSpiritActive;

        public JPVPUserInfo()
        {
            m_nAccountUID = -1;
            m_sAccountLv = 0;
            m_byLeague = (byte)0;
            m_nScore = 0;
            m_listUnitList = new List<JUnitInfo>();
            m_nRoomUID = -1;
            m_strNick = string.Empty;
            m_byStreakWin = (byte)0;
            m_jGuildSkillInfo = new JGuildSkillInfo();
            m_dictAccountSkill = new Dictionary<JShort, JByte>();
            m_sLeaderUnitID = 1;
            m_dictUnitScore = new Dictionary<short, float>();
            m_nRank = 0;
            m_dictSpiritActive = new Dictionary<long, JSpiritInfo>();
        }

        public string GetName()
        {
            return Info.GetBotName(m_strNick);
        }

        /// <summary>
        /// Debug text giving the unit count, then the m_nUnitUID of the first three units on the
        /// next three lines. Positions past the end give empty lines. With two units the text ends
        /// with the second UID, a newline and nothing more; units beyond the third are never shown.
        /// </summary>
        public string log
        {
            get
            {
                return "m_listUnitList.Count: " + m_listUnitList.Count
                + "\n" + ((m_listUnitList.Count > 0) ? "" + m_listUnitList[0].m_nUnitUID : "")
                + "\n" + ((m_listUnitList.Count > 1) ? "" + m_listUnitList[1].m_nUnitUID : "")
                + "\n" + ((m_listUnitList.Count > 2) ? "" + m_listUnitList[2].m_nUnitUID : "");
            }
        }
    }

    /// <summary>
    /// Guild war PVP user. Unlike JPVPUserInfo it keeps units as JUnitHPInfo, so each carries HP.
    /// It adds m_byJob and m_nBuffDonate_1 and has no league, score, streak or rank.
    /// </summary>
    public class JGWarPVPUserInfo
    {
        public int m_nAccountUID;
        public short m_sAccountLv;
        public int m_nRoomUID;
        public string m_strNick;
        public byte m_byJob;
        /// <summary>
        /// Starts empty; entries carry their own HP rather than sharing a score table.
        /// </summary>
        public List<JUnitHPInfo> m_listUnitList;
        public JGuildSkillInfo m_jGuildSkillInfo;
        public Dictionary<JShort, JByte> m_dictAccountSkill;
        public int m_nBuffDonate_1;
        public Dictionary<short, float>  m_dictUnitScore;
        public Dictionary<long, JSpiritInfo> m_dictSpiritActive;

        public JGWarPVPUserInfo()
        {
            m_nAccountUID = -1;
            m_sAccountLv = 0;
            m_nRoomUID = -1;
            m_strNick = string.Empty;
            m_byJob = 1;
            m_listUnitList = new List<JUnitHPInfo>();
            m_jGuildSkillInfo = new JGuildSkillInfo();
            m_dictAccountSkill = new Dictionary<JShort, JByte>();
            m_nBuffDonate_1 = 0;
            m_dictUnitScore = new Dictionary<short, float>();
            m_dictSpiritActive = new Dictionary<long, JSpiritInfo>();
        }


    }

    /// <summary>
    /// Attendance state. m_bIsReward starts true, and year and month start at 1, so a default
    /// object names month 1 of year 1 rather than the current date.
    /// </summary>
    public class JAttendInfo
    {
        public byte m_byAttendDay;
        public bool m_bIsReward;
        public short m_sAttendHero;
        public short m_sYear;
        public short m_sMonth;

        public JAttendInfo()
        {
            m_byAttendDay = 0;
            m_bIsReward = true;
            m_sAttendHero = -1;
            m_sYear = 1;
            m_sMonth = 1;
        }
    }

    /// <summary>
    /// One shop entry; every field starts at 0 or false.
    /// </summary>
    public class JShopInfo
    {
        public byte m_byShopType;
        public byte m_byProductType;
        public short m_sProductID;
        public int m_nProductCount;
        public byte m_byReqType;
        /// <summary>
        /// m_byReqType and m_nReqValue are stored side by side; this class does not interpret
        /// either.
        /// </summary>
        public int  m_nReqValue;
        public bool m_bIsBuy;
        public byte m_byReqVIPStep;

        public JShopInfo()
        {
            m_byShopType = 0;
            m_byProductType = 0;
            m_sProductID = 0;
            m_nProductCount = 0;
            m_byReqType = 0;
            m_nReqValue = 0;
            m_bIsBuy = false;
            m_byReqVIPStep = 0;
        }
    }

    /// <summary>
    /// Event notice with title, text and a start and finish time.
    /// </summary>
    public class JEventInfo
    {
        public byte    m_byEventID;
        public string  m_strTitle;
        public string  m_strContent;
        public System.DateTime m_dStart;
        public System.DateTime m_dFinish;

        public JEventInfo()
        {
            m_byEventID = (byte)0;
            m_strTitle = string.Empty;
            m_strContent = string.Empty;
            // Start and finish each read DateTime.Now separately in local time, so m_dFinish can
            // be a tick later than m_dStart.
            m_dStart = System.DateTime.Now;
            m_dFinish = System.DateTime.Now;
        }
    }

	//"이벤트_계정_출석" 등의 실 정보들
    public class JEventBaseInfo
    {
        /// <summary>
        /// -1 until a group ID is assigned.
        /// </summary>
        public short m_sGroupID;
        public byte m_byEventType;
        public byte m_byStep;           //현재 성공값에 몇 단계까지인지
        public int  m_nValue;           //진행도
        public bool m_bAchieve;         //달성여부
        public bool m_bReward;          //보상여부

        /// <summary>
        /// A new row has neither progress, achievement nor reward.
        /// </summary>
        public JEventBaseInfo()
        {
            m_sGroupID = -1;
            m_byEventType = 0;
            m_byStep = 0;
            m_nValue = 0;
            m_bAchieve = false;
            m_bReward = false;
        }
    }

	//계정 출석부 이벤트.
	//출석부 이벤트는 이 곳에 정보가 들어갑니다.
    public class JEventAccountInfo
    {
        /// <summary>
        /// Per-step rows, starting empty; this class does not keep m_byCurStep in line with the
        /// list.
        /// </summary>
        public List<JEventBaseInfo> m_listEventInfo;
        public System.DateTime m_dtStartDate;
        public System.DateTime m_dtFinishDate;
        public int m_nFinishReaminTime;     //남은 종료 시간 업데이트. 이벤트 종료 남은 시간.
        public byte m_byCurStep;
        public bool m_bRead;

        public JEventAccountInfo()
        {
            m_listEventInfo = new List<JEventBaseInfo>();
            m_dtStartDate = System.DateTime.Now;
            m_dtFinishDate = System.DateTime.Now;
            m_nFinishReaminTime = 0;
            m_byCurStep = 0;
            // m_bRead starts true, so a new object reads as read until set false.
            m_bRead = true;
        }
    }

    /// <summary>
    /// Event state whose remaining times are plain ints; this class fixes no unit for them.
    /// </summary>
    public class JEventCarnivalInfo
    {
        public List<JEventBaseInfo> m_listEventInfo;
        public byte m_byLastDay;            //마지막 출석 일자
        public int m_nFinishReaminTime;     //남은 종료 시간
        public int m_nReceiptRemainTime;    //보상 수령시간 남은 시간
        public JEventCarnivalInfo()
        {
            m_listEventInfo = new List<JEventBaseInfo>();
            m_byLastDay = 1;
            m_nFinishReaminTime = 0;
            m_nReceiptRemainTime = 0;
        }
    }

    public class JChatMsg
    {
        public enum Type
        {
            eChannel = 0,           //전체 공통 채팅방.
            eGuild = 1,             //길드
            eNotice,                //공지
            eChangeChannel,         //우측 채팅바에서만 보여지는 채팅방.
            /// <summary>
            /// eChat is an alias of eChannel, both 0, so comparing against either name gives the
            /// same result. eNotice and eChangeChannel take 2 and 3 by counting on from eGuild.
            /// </summary>
            eChat = eChannel,
        }

        public enum ContentType //서버보내는 화면용 데이터
        {
            eText = 0,              //일반 텍스트.
            eLinkLenusReplay = 1,   //피버 자동 전투.
            eLinkLenusReplayWeek = 2, //주간 레누스
            eVoice = 3,             //음성 통화.
            /// <summary>
            /// 255 is the largest byte value, well clear of the sequential codes 0..3.
            /// </summary>
            eNone = 255,            // no content prefix (Info.ChatContent)
        }

        public string m_strNick;
        public short m_sAccountLv;
        public short m_sUnitID;
        public string m_strMsg;
        public System.DateTime m_dTime;
        public Type m_eType;                //채팅 형태.
        public ContentType m_eContType;     //내용형태
        public long m_nGuildChatCnt;        //길드 내에서 채팅을 칠 때마다 카운트가 올라가며, 최초에 정할 때는 카운트가 올라가더라도 0으로 설정됨.
        public long m_nLinkUID;             //LinkType에 따른 UID(현재 리플레이 UID를 담는 중.
        public List<byte> m_listVoiceData;  //음성채팅 데이터.
        /// <summary>
        /// A second byte list created alongside m_listVoiceData; this class does not tie their
        /// lengths together.
        /// </summary>
        public List<byte> m_listVoiceLength;  //음성채팅 데이터.

        public JChatMsg()
        {
            m_strNick = string.Empty;
            m_sAccountLv = -1;
            m_sUnitID = -1;
            m_strMsg = string.Empty;
            // The local construction time, until a real send time is assigned.
            m_dTime = System.DateTime.Now;
            m_eType = Type.eChannel;
            m_eContType = ContentType.eText;
            m_nGuildChatCnt = 0;
            // m_nLinkUID stays -1 until a link UID is assigned, while the content type starts as
            // eText.
            m_nLinkUID = -1;
            m_listVoiceData = new List<byte>();
            m_listVoiceLength = new List<byte>();
        }
    }

    /// <summary>
    /// Chapter reward marker; all three fields start at 0.
    /// </summary>
    public class JChapterRewardinfo
    {
        public short m_sChapter;
        public byte m_byDunType;
        public byte m_byRewardIndex;

        public JChapterRewardinfo()
        {
            m_sChapter = 0;
            m_byDunType = 0;
            m_byRewardIndex = 0;
        }
    }

    /// <summary>
    /// m_nAccountExp starts at 1 here, whereas JGuildUserInfo and JGuildJoinReqInfo start it at 0.
    /// </summary>
    public class JGWarJobInfo
    {
        public int m_nAccountUID;
        public short m_sUnitID;
        public string m_strNick;
        public int m_nAccountExp;
        public byte m_byJob;

        public JGWarJobInfo()
        {
            m_nAccountUID = -1;
            m_sUnitID = -1;
            m_strNick = string.Empty;
            m_nAccountExp = 1;
            m_byJob = (byte)0;
        }
    }

    /// <summary>
    /// Per-user donation counts for four buff slots, read by index through GetValue.
    /// </summary>
    public class JGWarDonateInfo
    {
        public short m_sUnitID;
        public string m_strNick;
        public int m_nAccountExp;
        public int m_nGWarDonate1;
        public int m_nGWarDonate2;
        public int m_nGWarDonate3;
        public int m_nGWarDonate4;

        public JGWarDonateInfo()
        {
            m_sUnitID = -1;
            m_strNick = string.Empty;
            m_nAccountExp = 1;
            m_nGWarDonate1 = 0;
            m_nGWarDonate2 = 0;
            m_nGWarDonate3 = 0;
            m_nGWarDonate4 = 0;
        }

        /// <summary>
        /// Maps a 1-based index to one of the four counters; for example, GetValue(3) returns
        /// m_nGWarDonate3. Index 0 and anything above 4 fall to default and return 0, which cannot
        /// be told apart from a counter that holds 0.
        /// </summary>
        public int GetValue(byte byBuffIdx)
        {
            switch(byBuffIdx)
            {
            case 1: return m_nGWarDonate1;
            case 2: return m_nGWarDonate2;
            case 3: return m_nGWarDonate3;
            case 4: return m_nGWarDonate4;
            default: return 0;
            }
        }
    }

    /// <summary>
    /// One result row against another guild; m_byResult is a raw byte whose codes this class does
    /// not define.
    /// </summary>
    public class JGWarRecord
    {
        public byte m_byResult;
        public string m_strOtherGuildName;
        public byte m_byOtherGuildLv;
        public System.DateTime m_dtRegDate;
        public short m_sOtherDBIdx;
        public int m_nOtherGuildUID;

        public JGWarRecord()
        {
            m_byResult = 0;
            m_strOtherGuildName = string.Empty;
            m_byOtherGuildLv = (byte)1;
            m_dtRegDate = System.DateTime.Now;
            m_sOtherDBIdx = 0;
            m_nOtherGuildUID = -1;
        }
    }

    /// <summary>
    /// Grid coordinates as bytes, so each axis covers 0..255.
    /// </summary>
    public class JGWarPosInfo
    {
        public byte m_byPosX;
        public byte m_byPosY;

        public JGWarPosInfo()
        {
            m_byPosX = 0;
            m_byPosY = 0;
        }
    }

    /// <summary>
    /// Pairs m_jDelPosInfo and m_jNewPosInfo with a team and account UID. Both positions are
    /// created at (0,0), so neither is null on a new object.
    /// </summary>
    public class JGWarUserUpdate
    {
        public byte m_byTeam;
        public int m_nAccountUID;
        public JGWarPosInfo m_jDelPosInfo;
        public JGWarPosInfo m_jNewPosInfo;

        public JGWarUserUpdate()
        {
            m_byTeam = 0;
            m_nAccountUID = -1;
            m_jDelPosInfo = new JGWarPosInfo();
            m_jNewPosInfo = new JGWarPosInfo();
        }
    }

    /// <summary>
    /// Win, draw and lose tallies are shorts, capped at 32767. m_byGuildLv starts at 0 here, not
    /// the 1 used in JGuildInfo and JGWarRecord.
    /// </summary>
    public class JGWarResultInfo
    {
        public int m_nGuildUID;
        public string m_strGuildName;
        public byte m_byGuildLv;
        public short m_sWin;
        public short m_sDraw;
        public short m_sLose;
        public short m_sDBIdx;

        public JGWarResultInfo()
        {
            m_nGuildUID = -1;
            m_strGuildName = string.Empty;
            m_byGuildLv = (byte)0;
            m_sWin = 0;
            m_sDraw = 0;
            m_sLose = 0;
            m_sDBIdx = 0;
        }
    }

    public class JGuildWarEnemyInfo
    {
        public int   m_nEnemyUID;
        public short m_sEnemyUnitID;
        public byte  m_byJob;
        /// <summary>
        /// Floats with no fixed length, starting empty.
        /// </summary>
        public List<float>  m_listHP;
        public int m_nRank;
        public string m_strNick;

        public JGuildWarEnemyInfo()
        {
            m_nEnemyUID = -1;
            m_sEnemyUnitID = -1;
            m_byJob = 0;
            m_listHP = new List<float>();
            m_nRank = 0;
            m_strNick = string.Empty;
        }
    }

    /// <summary>
    /// One guild war map cell, with counts and enemy entries for that position.
    /// </summary>
    public class JGuildWarMapTile
    {
        public byte m_byPosX;
        public byte m_byPosY;
        public short m_sValue;
        public byte m_byTeam;
        public bool m_bBattle;
        public bool m_bMagiceye;
        public byte m_byAllyCount;
        public byte m_byEnemyCount;
        public List<JGuildWarEnemyInfo> m_listEnemyInfo;

        public JGuildWarMapTile()
        {
            // The default tile sits at (1,1), while the three-argument constructor places it at
            // the given position.
            m_byPosX = 1;
            m_byPosY = 1;
            m_sValue = (short)0;
            m_byTeam = 0;
            m_bBattle = false;
            m_bMagiceye = false;
            m_byAllyCount = 0;
            m_byEnemyCount = 0;
            m_listEnemyInfo = new List<JGuildWarEnemyInfo>();
        }

        /// <summary>
        /// m_bMagiceye is not set here but reads false from the field default, so both constructors
        /// leave it false.
        /// </summary>
        public JGuildWarMapTile(byte x, byte y, short val)
        {
            m_byPosX = x;
            m_byPosY = y;
            m_sValue = val;
            m_byTeam = 0;
            m_bBattle = false;
            m_byAllyCount = 0;
            m_byEnemyCount = 0;
            m_listEnemyInfo = new List<JGuildWarEnemyInfo>();
        }
    }

    public class JGuildWarUser
    {
        public int m_nUID;
        public short m_sUnitID;
        public byte m_byJob;
        public byte m_byState;
        public byte m_byTeam;
        public short m_sLv;
        public string m_strNick;
        public byte m_byPosX;
        public byte m_byPosY;
        /// <summary>
        /// Cooldown values are plain ints with no unit fixed here, and all start at 0.
        /// </summary>
        public int m_nCoolTime;
        public int m_nRemainSkillCoolTime1;
        public int m_nRemainSkillCoolTime2;
        public int m_nRemainSkillCoolTime3;
        public byte m_byScoutSkillMoveCnt;
        public int m_nBuffDonate_1;
        /// <summary>
        /// Both lists are created at declaration, before the constructor body runs. They are
        /// separate lists, and nothing here keeps one a subset of the other.
        /// </summary>
        public List<JUnitHPInfo> m_listAllUnitInfo = new List<JUnitHPInfo>();
        public List<JUnitHPInfo> m_listUnitInfo = new List<JUnitHPInfo>();
        public JGuildSkillInfo m_jGuildSkillInfo;
        public Dictionary<JShort, JByte> m_dictAccountSkill;
        public int m_nRank;
        public Dictionary<short, float> m_dictUnitScore;
        public Dictionary<long, JSpiritInfo> m_dictSpiritActive;

        public JGuildWarUser()
        {
            m_nUID = -1;
            // m_sUnitID starts at 1 here rather than -1.
            m_sUnitID = (short)1;
            m_byJob = (byte)1;
            m_byState = (byte)0;
            m_byTeam = (byte)0;
            m_sLv = 1;
            m_strNick = string.Empty;
            m_byPosX = (byte)0;
            m_byPosY = (byte)0;
            m_nCoolTime = 0;
            m_nRemainSkillCoolTime1 = 0;
            m_nRemainSkillCoolTime2 = 0;
            m_nRemainSkillCoolTime3 = 0;
            m_byScoutSkillMoveCnt = (byte)0;
            m_nBuffDonate_1 = 0;
            m_jGuildSkillInfo = new JGuildSkillInfo();
            m_dictAccountSkill = new Dictionary<JShort, JByte>();
            m_dictUnitScore = new Dictionary<short, float>();
            m_nRank = 0;
            m_dictSpiritActive = new Dictionary<long, JSpiritInfo>();
        }
    }

    public class JGuildWarTeam
    {
        public int m_nServerID;
        /// <summary>
        /// Members keyed by int, created at declaration so a new team holds an empty table.
        /// </summary>
        public Dictionary<int, JGuildWarUser> m_dicUsers = new Dictionary<int, JGuildWarUser>();

        public JGuildWarTeam()
        {
            m_nServerID = 0;
        }
    }


    public class JGuildWarMapInfo
    {
        /// <summary>
        /// Tiles are reached by two byte keys, outer then inner, as in m_dicMap[a][b]. Both levels
        /// start empty, so the indexer throws KeyNotFoundException until both entries exist.
        /// </summary>
        public Dictionary<byte, Dictionary<byte, JGuildWarMapTile>> m_dicMap;
        /// <summary>
        /// Teams keyed by byte. This class does not check these keys against any tile's m_byTeam.
        /// </summary>
        public Dictionary<byte, JGuildWarTeam> m_dicTeam;

        public JGuildWarMapInfo()
        {
            m_dicMap = new Dictionary<byte, Dictionary<byte, JGuildWarMapTile>>();
            m_dicTeam = new Dictionary<byte, JGuildWarTeam>();
        }
    }

    /// <summary>
    /// Account fields for logging; m_sDBIdx starts at -1 and m_nLevel at 1.
    /// </summary>
    public class JLogUniversalInfo
    {
        public int m_nAccountUID;
        public string m_strMail;
        public string m_strNick;
        public byte m_byLoginType;
        public int m_nLevel;
        public string m_strModel;
        public short m_sDBIdx;
        public byte m_byMarketType;
        public JLogUniversalInfo()
        {
            m_nAccountUID = -1;
            m_strMail = string.Empty;
            m_strNick = string.Empty;
            m_byLoginType = 0;
            m_nLevel = 1;
            m_strModel = string.Empty;
            m_sDBIdx = -1;
            m_byMarketType = (byte)0;
        }
    }

    public class JLogPayinfo
    {
        public byte m_byPayType;
        public short m_sPayID;
        public int m_nCnt;
        public byte m_byActiveID;

        /// <summary>
        /// m_sPayID and m_nCnt both start at -1 rather than 0.
        /// </summary>
        public JLogPayinfo()
        {
            m_byPayType = 0;
            m_sPayID = -1;
            m_nCnt = -1;
            m_byActiveID = (byte)0;
        }
    }

    /// <summary>
    /// Boss raid participant: identity, DB index, unit list, and the skill, score and spirit tables
    /// used in the fight. Helpers build per-unit net character UIDs and match a user by DB index
    /// plus account UID.
    /// </summary>
    public class JBossUserInfo
    {
        public short m_sDBIdx;
        public int m_nAccountUID;
        public string m_strNickTitle;
        public string m_strNick;
        public short m_sAccountLv;
        public List<JUnitInfo> m_listUnitList;
        public int m_nRoomUID;
        public short m_sBossLv;
        public int m_nAdminHostID;
        public short m_sRevivalCnt;
        public JGuildSkillInfo m_jGuildSkillInfo;
        public Dictionary<JShort, JByte> m_dictAccountSkill;
        public Dictionary<short, float>  m_dictUnitScore;
        public Dictionary<long, JSpiritInfo> m_dictSpiritActive;

        public JBossUserInfo()
        {
            m_sDBIdx = -1;
            m_nAccountUID = -1;
            m_strNickTitle = string.Empty;
            m_strNick = string.Empty;
            m_sAccountLv = 1;
            m_listUnitList = new List<JUnitInfo>();
            m_nRoomUID = -1;
            m_sBossLv = 1;
            m_nAdminHostID = 0;
            m_sRevivalCnt = (short)0;
            m_jGuildSkillInfo = new JGuildSkillInfo();
            m_dictAccountSkill = new Dictionary<JShort,JByte>();
            m_dictUnitScore = new Dictionary<short,float>();
            m_dictSpiritActive = new Dictionary<long, JSpiritInfo>();
        }

        /// <summary>
        /// Makes a new unit list with the same unit objects, and a new JGuildSkillInfo with three
        /// fields copied one by one. m_dictAccountSkill, m_dictUnitScore and m_dictSpiritActive are
        /// new dictionaries holding the source entries, or empty when the source has none.
        /// </summary>
        public JBossUserInfo(JBossUserInfo _right)
        {
            m_sDBIdx = _right.m_sDBIdx;
            m_nAccountUID = _right.m_nAccountUID;
            m_strNickTitle = _right.m_strNickTitle;
            m_strNick = _right.m_strNick;
            m_sAccountLv = _right.m_sAccountLv;
            m_listUnitList = new List<JUnitInfo>();
            // Because the list itself is new, adding or removing entries on one side leaves the
            // other unchanged. A null source list makes AddRange throw ArgumentNullException.
            m_listUnitList.AddRange(_right.m_listUnitList);
            m_nRoomUID = _right.m_nRoomUID;
            m_sBossLv = _right.m_sBossLv;
            m_nAdminHostID = _right.m_nAdminHostID;
            m_sRevivalCnt = _right.m_sRevivalCnt;
            m_jGuildSkillInfo = new JGuildSkillInfo();
            m_jGuildSkillInfo.m_nGuildUID = _right.m_jGuildSkillInfo.m_nGuildUID;
            m_jGuildSkillInfo.m_byGuildSkillIdx = _right.m_jGuildSkillInfo.m_byGuildSkillIdx;
            m_jGuildSkillInfo.m_byGuildSkillLv = _right.m_jGuildSkillInfo.m_byGuildSkillLv;
            // These null checks let a source built by the JAccountInfo or JGuildRaidUserInfo
            // constructors, which can leave these dictionaries null, still yield three non-null
            // dictionaries here.
            m_dictAccountSkill = (_right.m_dictAccountSkill != null) ? new Dictionary<JShort, JByte>(_right.m_dictAccountSkill) : new Dictionary<JShort, JByte>();
            m_dictUnitScore = (_right.m_dictUnitScore != null) ? new Dictionary<short, float>(_right.m_dictUnitScore) : new Dictionary<short, float>();
            m_dictSpiritActive = (_right.m_dictSpiritActive != null) ? new Dictionary<long, JSpiritInfo>(_right.m_dictSpiritActive) : new Dictionary<long, JSpiritInfo>();
        }

        /// <summary>
        /// Sets only four fields and does not chain to the parameterless constructor, so the rest
        /// keep C# defaults. m_sDBIdx is 0 rather than -1, and m_strNickTitle, m_listUnitList,
        /// m_dictUnitScore and m_dictSpiritActive are null. listNetCharUIDs and IsExistNetCharUID
        /// throw until m_listUnitList is assigned. Guild skill info and the account skill table are
        /// assigned directly from the account, not rebuilt.
        /// </summary>
        public JBossUserInfo(JAccountInfo _right)
        {
            m_nAccountUID = _right.m_nAccountUID;
            m_strNick = _right.m_strNick;
            m_jGuildSkillInfo = _right.m_jGuildSkillInfo;
            m_dictAccountSkill = _right.m_dictAccountSkill;
        }

        /// <summary>
        /// Copies the unit list into a new list but assigns guild skill info, account skills and
        /// unit scores directly from the source. Unset fields keep C# defaults, including m_sDBIdx
        /// 0, m_nRoomUID 0, m_sBossLv 0, m_strNickTitle null and m_dictSpiritActive null.
        /// </summary>
        public JBossUserInfo(JGuildRaidUserInfo _right)
        {
            m_nAccountUID = _right.m_nAccountUID;
            m_strNick = _right.m_strNick;
            m_sAccountLv = _right.m_sAccountLv;
            m_listUnitList = new List<JUnitInfo>();
            m_listUnitList.AddRange(_right.m_listUnitList);
            m_jGuildSkillInfo = _right.m_jGuildSkillInfo;
            m_dictAccountSkill = _right.m_dictAccountSkill;
            m_dictUnitScore = _right.m_dictUnitScore;
        }

        /// <summary>
        /// Builds a new list on every read, calling GetNetCharUID with this object's m_sDBIdx for
        /// each unit in list order. The result therefore lines up index for index with
        /// m_listUnitList, and a changed m_sDBIdx affects every value on the next read.
        /// </summary>
        public List<long> listNetCharUIDs
        {
            get
            {
                List<long> m_listNetCharUIDs = new List<long>();
                foreach (JUnitInfo unitinfo in m_listUnitList)
                {
                    m_listNetCharUIDs.Add(unitinfo.GetNetCharUID(m_sDBIdx));
                }
                return m_listNetCharUIDs;
            }
        }

        /// <summary>
        /// Returns true when any net character UID equals nCompareUID, and false for an empty unit
        /// list. The loop reads listNetCharUIDs in both its condition and its body, and each read
        /// rebuilds the list. Scanning continues after a match, which does not change the result.
        /// </summary>
        public bool IsExistNetCharUID(long nCompareUID)
        {
            bool isExist = false;
            for (int i = 0; i < listNetCharUIDs.Count; ++i)
            {
                if (listNetCharUIDs[i] != nCompareUID)
                    continue;

                isExist = true;
            }
            return isExist;
        }

        /// <summary>
        /// Matches only when both DB index and account UID agree. With m_sDBIdx 2 and m_nAccountUID
        /// 500, (2, 500) gives true and (3, 500) gives false, so equal account UIDs under different
        /// DB indexes count as different users.
        /// </summary>
        public bool IsCompareUserInfo(short sDBIdx, int nAccountUID)
        {
            bool is_same = false;
            if (m_sDBIdx == sDBIdx && m_nAccountUID == nAccountUID)
                is_same = true;
            return is_same;
        }
    }

    /// <summary>
    /// Damage ranking row keyed by the same DB index and account UID pair that
    /// JBossUserInfo.IsCompareUserInfo compares.
    /// </summary>
    public class JBossUserDmgInfo
    {
        public short m_sDBIdx;
        public int m_nAccountUID;
        public short m_sAccountLv;
        public string m_strNick;
        public JByte m_byRank;
        public JFloat m_fDmg;
        public JFloat m_fDmgRate;

        public JBossUserDmgInfo()
        {
            m_sDBIdx = -1;
            m_nAccountUID = -1;
            m_sAccountLv = 1;
            m_strNick = string.Empty;
            m_byRank = 0;
            m_fDmg = 0f;
            m_fDmgRate = 0f;
        }
    }

    public class JContribute
    {
        public int m_nContribute;       //공적도
        public int m_nConqure;          //승전보
        public short m_sBattleCnt;      //전투횟수
        public short m_sBattleWinCnt;   //승리횟수
        public int m_nDonateRate;       //기부율
        public short m_sUseScan;        //탐색겟수
        public short m_sUseKnockback;   //넉백횟수
        public short m_sMeteoEnemyKill;  //운석으로 적 처치
        /// <summary>
        /// Play time is split into minute and second fields. This class does not carry seconds into
        /// minutes, so nothing here keeps m_nPlayTimeSec below 60.
        /// </summary>
        public int m_nPlayTimeMin;
        public int m_nPlayTimeSec;
        public short m_sSkirmishStar;

        public JContribute()
        {
            m_nContribute = 0;
            m_nConqure = 0;
            m_sBattleCnt = 0;
            m_sBattleWinCnt = 0;
            m_nDonateRate = 0;
            m_sUseScan = 0;
            m_sUseKnockback = 0;
            m_sMeteoEnemyKill = 0; 
            m_nPlayTimeMin = 0; 
            m_nPlayTimeSec = 0;
            m_sSkirmishStar = 0;
        }
    }

    /// <summary>
    /// Adds identity fields to the contribution stats, which the base constructor zeroes first.
    /// m_sUnitID is not set and stays 0, and m_sDBIdx starts at 0 here rather than the -1 in
    /// JBossUserInfo.
    /// </summary>
    public class JContributeExtend : JContribute
    {
        public int m_nGuildUID;
        public int m_nAccountUID;
        public string m_strNick;
        public short m_sDBIdx;
        public short m_sUnitID;
        public byte m_byTeam;

        public JContributeExtend()
        {
            m_nGuildUID = -1;
            m_nAccountUID = -1;
            m_strNick = string.Empty;
            m_sDBIdx = 0;
            m_byTeam = (byte)0;
        }
    }
}
