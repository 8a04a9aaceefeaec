/*
 * Holds the client's copy of the player's guild, story and tutorial progress, loading-screen
 * backgrounds and tips, and a generated bot opponent. JGuildInterface wraps one JGuildInfo
 * supplied by SetGuildInfo, and most of its getters fall back to defaults while none is set.
 * Changes to the selected guild skill or to skill levels are copied into
 * Info.jAccountInfo.m_jGuildSkillInfo through _sync_guildskill. JStoryHistory keeps tutorial
 * completion as bits in two 64-bit account fields and story progress as a group ID in a third,
 * sending all three to the server after each change. JRandomLoadingTip hands out shuffled entries
 * one at a time and rebuilds its lists when they run out. LenusAIInfo builds unit records for
 * every known unit and scales them from the account level and a step-based rate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using FenviDex;
using JClass;
using JDict;
using JDefine;
using UtilSys;

/// <summary>
/// m_infoGuild stays null until SetGuildInfo runs; members that guard against null return
/// placeholder values, while the rest require a guild to be set.
/// </summary>
public class JGuildInterface
{
    // 길드 정보
    JGuildInfo m_infoGuild = null;
    // 추천 길드 리스트
    List<JGuildRecommendInfo> m_listGuildRecommend = null;

    #region -- 길드 정보 변수 --

    /// <summary>
    /// Returns -1 rather than 0 when no guild is set.
    /// </summary>
    public int guildUID
    { get { return (m_infoGuild != null) ? m_infoGuild.m_nGuildUID : -1; } }

    public string guildName
    { get { return (m_infoGuild != null) ? m_infoGuild.m_strGuildName : string.Empty; } }

    /// <summary>
    /// Grade 1 counts as master and grade 3 as submaster, here and in
    /// possibleGuildOutAuthorityInUser.
    /// </summary>
    public bool isMaster
    { get { return (m_infoGuild != null) ? m_infoGuild.m_byGrade == 1 : false; } }

    public bool isSubmaster
    { get { return (m_infoGuild != null) ? m_infoGuild.m_byGrade == 3 : false; } }

    public byte guildLv
    { get { return (m_infoGuild != null) ? m_infoGuild.m_byGuildLv : (byte)0; } }

    public byte blacksmithLv
    { get { return (m_infoGuild != null) ? m_infoGuild.m_byGongbangLv : (byte)0; } }

    /// <summary>
    /// Returns a fixed 1 whenever a guild is set, without reading any guild field.
    /// </summary>
    public byte shopLv
    { get { return (m_infoGuild != null) ? (byte)1 : (byte)0; } }

    /// <summary>
    /// Assumes m_jSetting is non-null whenever a guild is set.
    /// </summary>
    public byte limitLv
    { get { return (m_infoGuild != null) ? m_infoGuild.m_jSetting.m_byLimitLv : (byte)0; } }

    /// <summary>
    /// Unlike its neighbours this reads m_infoGuild without a null check, so it may only be read
    /// once a guild is set.
    /// </summary>
    public string joinTypeStr
    { get { return (m_infoGuild.m_jSetting.m_bAllJoin) ? STR.Get("UI0234") : STR.Get("UI0235"); } }

    /// <summary>
    /// Falls back to 1, not 0, when no guild is set; the member count is cast to byte.
    /// </summary>
    public byte userCnt
    { get { return (m_infoGuild != null) ? (byte)m_infoGuild.m_dictGuildUserInfo.Count : (byte)1; } }

    public byte maxUserCnt
    { get { return (m_infoGuild != null) ? m_infoGuild.m_byUserMaxCnt : (byte)1; } }

    public string guildNoticeLong
    {
        get { return (m_infoGuild != null) ? m_infoGuild.m_strNoticeLong : string.Empty; }
        set { if (m_infoGuild != null) m_infoGuild.m_strNoticeLong = value; }
    }

    public string guildGreeting
    {
        get { return (m_infoGuild != null) ? m_infoGuild.m_strNotice : string.Empty; }
        set { if (m_infoGuild != null) m_infoGuild.m_strNotice = value; }
    }

    /// <summary>
    /// Returns -1 with no guild, so a point comparison against any non-negative cost fails.
    /// </summary>
    public int guildPt
    {
        get { return (m_infoGuild != null) ? m_infoGuild.m_nDonatePoint : -1; }
        set { if (m_infoGuild != null) m_infoGuild.m_nDonatePoint = value; }
    }

    public int todayDonatePt
    {
        get { return (m_infoGuild != null) ? m_infoGuild.m_nTodayMyDonatePoint : -1; }
        set { if (m_infoGuild != null) m_infoGuild.m_nTodayMyDonatePoint = value; }
    }

    /// <summary>
    /// With no guild the getter returns null even if a list was stored earlier, and the setter
    /// discards the value.
    /// </summary>
    public List<JGuildRecommendInfo> listRecommends
    {
        get { return (m_infoGuild == null) ? null : m_listGuildRecommend; }
        set { if (m_infoGuild != null) m_listGuildRecommend = value; }
    }

    /// <summary>
    /// No null guard: both accessors require a guild to be set.
    /// </summary>
    public JGuildSetting setting
    {
        get
        {
            return m_infoGuild.m_jSetting;
        }
        set
        {
            m_infoGuild.m_jSetting = value;
        }
    }

    public byte joinReqCnt
    {
        get
        {
            return (m_infoGuild != null) ? m_infoGuild.m_byReqCnt : (byte)1;
        }
        set
        {
            if (m_infoGuild != null) m_infoGuild.m_byReqCnt = value;
        }
    }

    public byte giftCnt
    {
        get
        {
            return (m_infoGuild != null) ? m_infoGuild.m_byGiftCnt : (byte)0;
        }
        set
        {
            if (m_infoGuild != null) m_infoGuild.m_byGiftCnt = value;
        }
    }

    public int giftGold
    {
        get
        {
            return (m_infoGuild != null) ? m_infoGuild.m_nGiftGold : 0;
        }
        set
        {
            if (m_infoGuild != null) m_infoGuild.m_nGiftGold = value;
        }
    }

    /// <summary>
    /// With no guild a new empty dictionary is returned on each read, so entries added to it are
    /// not kept.
    /// </summary>
    public Dictionary<int, JGuildUserInfo> dicUser
    { get { return (m_infoGuild != null) ? m_infoGuild.m_dictGuildUserInfo : new Dictionary<int, JGuildUserInfo>(); } }

    public List<byte> skillIdxs
    {
        get
        {
            // Copies the skill indices into a new list, so callers can change the list without
            // touching guild data; requires a guild.
            List<byte> list = new List<byte>();
            list.AddRange(m_infoGuild.m_dictGuildSkillLv.Keys);
            return list;
        }
    }
    public byte GetGuildSkillLv(byte idx)
    {
        byte level = 0;
        // Unknown skill indices report level 0; requires a guild.
        return (m_infoGuild.m_dictGuildSkillLv.TryGetValue(idx, out level)) ? level : (byte)0;
    }

    public byte curSkill
    {
        get { return (m_infoGuild != null) ? m_infoGuild.m_bySelGuildSkillIdx : (byte)0; }
        set
        {
            // Does nothing unless both the guild and the account info exist, so the selection and
            // the account's skill copy stay in step.
            if (m_infoGuild == null || Info.jAccountInfo == null) return;

            m_infoGuild.m_bySelGuildSkillIdx = value;
            _sync_guildskill();
        }
    }

    #endregion

    #region -- 길드 정보 --

    /// <summary>
    /// Checks run in a fixed order and stop at the first failure: rank, max level, workshop below
    /// guild level, then points. With showMsg set, each failure shows its own system message.
    /// </summary>
    public bool CheckGuildLevelup(PageGuildLevelup.EBuildType type, bool showMsg = false)
    {
        if (isMaster == false && isSubmaster == false)
            return false;

        byte level = 0;
        int reqPt = 0;
        // For any other build type, level and reqPt stay 0.
        switch (type)
        {
            case PageGuildLevelup.EBuildType.Lobby:
                level = guildLv;

                reqPt = Info.Guild.GetGuildLvUpPoint(level);
                break;
            case PageGuildLevelup.EBuildType.BlackSmith:
                level = blacksmithLv;

                reqPt = Info.Guild.GetGongbangLvUpPoint(level);
                break;
        }

        if (Info.Guild.isMaxLevel(level) == true)
        {
            if (showMsg)
            {
                PageMgr.AddSystemMessage("UI0293");
            }
            return false;
        }

        // The workshop can only be raised while it is below the guild level: guild 4 with workshop
        // 3 passes, but 4 with 4 fails.
        if (type == PageGuildLevelup.EBuildType.BlackSmith && guildLv <= blacksmithLv)
        {
            if (showMsg)
            {
                PageMgr.AddSystemMessage("UI0294");
                // Replaces any open level-up page with a fresh one switched to the Lobby build.
                if (PageGuildLevelup.obj)
                {
                    PageMgr.RemoveTop(PageGuildLevelup.obj);
                }
                PageMgr.Add("PopupGuildLevelUp");
                PageGuildLevelup.obj.SetInfo(PageGuildLevelup.EBuildType.Lobby);
            }
            return false;
        }

        if (guildPt < reqPt)
        {
            if (showMsg)
            {
                PageMgr.AddSystemMessage("UI1231");
            }
            return false;
        }

        return true;
    }

    /// <summary>
    /// byLevel is the skill's current level; the order of checks matches CheckGuildLevelup, with
    /// the workshop level capping the skill level.
    /// </summary>
    public bool CheckSkillLevelup(byte byLevel, bool showMsg = false)
    {
        if (isMaster == false && isSubmaster == false)
            return false;

        if (Info.Guild.isMaxLevel(byLevel) == true)
        {
            if (showMsg)
            {
                PageMgr.AddSystemMessage("UI0293");
            }
            return false;
        }
        // The skill must stay below the workshop level: workshop 2 with skill 1 passes, but skill
        // 2 fails and, with showMsg, opens the workshop level-up popup.
        if (blacksmithLv <= byLevel)
        {
            if (showMsg)
            {
                PageMgr.AddSystemMessage("UI0343");
                PageMgr.Add("PopupGuildSetting");
                PageMgr.Add("PopupGuildLevelUp");
                PageGuildLevelup.obj.SetInfo(PageGuildLevelup.EBuildType.BlackSmith);
            }
            return false;
        }

        int reqPt = Info.Guild.GetSkillLvUpPoint(byLevel);
        if (guildPt < reqPt)
        {
            if (showMsg)
            {
                PageMgr.AddSystemMessage("UI1231");
            }
            return false;
        }

        return true;
    }

    public JGuildUserInfo GetGuildUserInfo(string nick)
    {
        JGuildUserInfo info = null;
        // Linear search over members; returns the first match by nickname, or null if none
        // matches. Requires a guild.
        foreach (JGuildUserInfo userInfo in m_infoGuild.m_dictGuildUserInfo.Values)
        {
            if (userInfo.m_strNick == nick)
            {
                info = userInfo;
                break;
            }
        }
        return info;
    }

    /// <summary>
    /// Requires a non-null infoGuild and Info.jAccountInfo. Copies the personal donation and guild
    /// war points into the account before refreshing gift flags and the skill copy.
    /// </summary>
    public void SetGuildInfo(JGuildInfo infoGuild)
    {
        m_infoGuild = infoGuild;

        Info.jAccountInfo.m_nUserDonatePoint = infoGuild.m_nMyDonatePoint;
        Info.jAccountInfo.m_nGuildWarPoint = infoGuild.m_nGuildWarPoint;

        // Passing -1 clears every member's gift flag when the gift count is 0; otherwise only a
        // member keyed -1 would be affected.
        SetDisableGift(-1);
        _sync_guildskill();

		VBPlugin.Obj.IgaEvent("JoinFaction");
    }

    /// <summary>
    /// 길드 레벨업 성공
    /// </summary>
    /// <param name="nCurGuildPoint"></param>
    /// <param name="byCurUserMaxCnt"></param>
    public void GuildLevelup(int nCurGuildPoint, byte byCurUserMaxCnt)
    {
        // The level is raised locally, while the point total and member cap are overwritten with
        // the values passed in.
        m_infoGuild.m_byGuildLv++;
        m_infoGuild.m_nDonatePoint = nCurGuildPoint;
        m_infoGuild.m_byUserMaxCnt = byCurUserMaxCnt;
    }

    /// <summary>
    /// 대장간 레벨업 성공
    /// </summary>
    /// <param name="nCurGuildPoint"></param>
    public void GongbangLevelup(int nCurGuildPoint)
    {
        m_infoGuild.m_byGongbangLv++;
        m_infoGuild.m_nDonatePoint = nCurGuildPoint;
    }

    /// <summary>
    /// 스킬 레벨업 성공
    /// </summary>
    /// <param name="bySkillIdx"></param>
    public bool GongbangSkillLvup(byte bySkillIdx)
    {
        byte skillLv = 0;
        // Only skills already present in the dictionary can level up; otherwise false is returned
        // and nothing changes.
        if (m_infoGuild.m_dictGuildSkillLv.TryGetValue(bySkillIdx, out skillLv) == false)
            return false;

        m_infoGuild.m_dictGuildSkillLv[bySkillIdx] = (byte)(skillLv + 1);
        _sync_guildskill();
        return true;
    }

    /// <summary>
    /// 입장한 길드원 정보 추가
    /// </summary>
    /// <param name="jJoinUserInfo"></param>
    public void JoinUser(JGuildUserInfo jJoinUserInfo)
    {
        // Dictionary.Add throws if this account UID is already a member.
        m_infoGuild.m_dictGuildUserInfo.Add(jJoinUserInfo.m_nAccountUID, jJoinUserInfo);
    }

    /// <summary>
    /// 받기 설정 적용
    /// </summary>
    /// <param name="nAccountUID"></param>
    public void SetDisableGift(int nAccountUID)
    {
        // With a gift count of 0, every member's gift flag is cleared; otherwise only the given
        // account's flag is cleared, if that account is a member.
        if (m_infoGuild == null) return;

        if (m_infoGuild.m_byGiftCnt == 0)
        {
            foreach (KeyValuePair<int, JGuildUserInfo> item in m_infoGuild.m_dictGuildUserInfo)
            {
                item.Value.m_bGift = false;
            }
        }
        else
        {
            if (m_infoGuild.m_dictGuildUserInfo.ContainsKey(nAccountUID))
            {
                m_infoGuild.m_dictGuildUserInfo[nAccountUID].m_bGift = false;
            }
        }
    }

    /// <summary>
    /// Keeps the account's guild skill copy in line with the guild: it is reset when no guild is
    /// set, and the level falls back to 0 when the selected index has no entry.
    /// </summary>
    private void _sync_guildskill()
    {
        if (m_infoGuild == null)
        {
            Info.jAccountInfo.m_jGuildSkillInfo.Reset();
            return;
        }

        Info.jAccountInfo.m_jGuildSkillInfo.m_nGuildUID = m_infoGuild.m_nGuildUID;
        Info.jAccountInfo.m_jGuildSkillInfo.m_byGuildSkillIdx = m_infoGuild.m_bySelGuildSkillIdx;
        byte level;
        if (m_infoGuild.m_dictGuildSkillLv.TryGetValue(m_infoGuild.m_bySelGuildSkillIdx, out level))
        {
            Info.jAccountInfo.m_jGuildSkillInfo.m_byGuildSkillLv = level;
        }
        else
        {
            Info.jAccountInfo.m_jGuildSkillInfo.m_byGuildSkillLv = 0;
        }
    }

    #endregion -- 길드 정보 --

    #region 공물

    /// <summary>
    /// 공물 카운트를 반환한다.
    /// </summary>
    public int totalTributeCnt
    {
        // Sums the guild's own tribute count and the help count; both are short fields.
        get { return m_infoGuild != null ? m_infoGuild.m_sTributeCount + m_infoGuild.m_sTributeHelpCount : 0; }
    }

    public int tributeCount
    {
        get { return m_infoGuild != null ? m_infoGuild.m_sTributeCount : 0; }
        // The setter casts to short, so values outside the short range are truncated.
        set { if (m_infoGuild != null) m_infoGuild.m_sTributeCount = (short)value; }
    }

    public int tributeHelpCount
    {
        get { return m_infoGuild != null ? m_infoGuild.m_sTributeHelpCount : 0; }
        set { if (m_infoGuild != null) m_infoGuild.m_sTributeHelpCount = (short)value; }
    }

    /// <summary>
    /// 공물 신청한 유저에대해 가능한지 체크
    /// </summary>
    public bool possibleGuildOutAuthorityInUser(JGuildUserInfo _userInfo)
    {
        // A master may act on any member; a submaster only on members of grade 2. Requires a
        // guild.
        if (m_infoGuild.m_byGrade == 1)
        {
            return true;
        }
        else if (m_infoGuild.m_byGrade == 3
              && _userInfo.m_byGrade == 2)
        {
            return true;
        }
        return false;
    }

    #endregion
}

/// <summary>
/// class JStoryHistory
/// 내 최고 스토리 이력을 알아낸다.
/// </summary>
public class JStoryHistory
{
    public bool IsNewUser()
    {
        // True only when all three progress fields are zero, so any completed tutorial or story
        // group makes the user not new.
        return (Info.jAccountInfo.m_nStoryHistory0 == 0L && Info.jAccountInfo.m_nStoryHistory64 == 0L && Info.jAccountInfo.m_nStoryHistory128 == 0L);
    }

    public void Reset()
    {
        // The server update is sent only when account info exists, but local preferences are
        // cleared in either case.
        if (Info.jAccountInfo != null)
        {
            Info.jAccountInfo.m_nStoryHistory0 = 0L;
            Info.jAccountInfo.m_nStoryHistory64 = 0L;
            Info.jAccountInfo.m_nStoryHistory128 = 0L;
            JNetClient.Obj.Story_Update_REQ(Info.jAccountInfo.m_nStoryHistory0, Info.jAccountInfo.m_nStoryHistory64, Info.jAccountInfo.m_nStoryHistory128);
        }

        // PlayerPrefs (local)
        DeletePlayerPrefs();

        Debug.Log("<color='#ffffff'>Reset Tutorial</color>");
    }

    public void DeletePlayerPrefs()
    {
        // Party preferences are cleared first; the keys below are the per-mode auto settings not
        // covered there.
        Info.partyList.DeleteAllPlayerPrefs();
        // 아래는 PartyList에서 초기화해주지 않는 것들
        PlayerPrefs.DeleteKey("is_auto_normal");
        PlayerPrefs.DeleteKey("is_auto_pvp");
        PlayerPrefs.DeleteKey("is_auto_guildwar_pvp");
        PlayerPrefs.DeleteKey("is_auto_abyss");
        PlayerPrefs.DeleteKey("is_auto_raid");
        PlayerPrefs.DeleteKey("is_auto_tower");
        PlayerPrefs.DeleteKey("is_auto_guild_raid");
        PlayerPrefs.DeleteKey("is_auto_dungeon");
        PlayerPrefs.DeleteKey("is_auto_maze");
    }

    //内部のヒストリー取得
    private long GetTutorialHistory(short id)
    {
        // IDs 0 to 63 map to the first word and 64 to 127 to the second; any other ID is logged
        // with id + 1 and reads as 0.
        if (Info.jAccountInfo == null)
        {
            Debug.Log("<color='#ffff00'>[Warnning]</color> Info.jAccountInfo is null!");
            return 0L;
        }

        if (0 <= id && id < 64)
            return Info.jAccountInfo.m_nStoryHistory0;
        if (64 <= id && id < 128)
            return Info.jAccountInfo.m_nStoryHistory64;

        Debug.LogError("Tutorial Talkbox GroupID is overflow! (<=128) : " + (id + 1));
        return 0;
    }

    //내부 히스토리 set
    private void SetTutorialHistory(short id, long check)
    {
        // Requires Info.jAccountInfo. The bit is ORed in, so earlier completions are kept;
        // out-of-range IDs are logged and skip the server update.
        bool error = false;

        if (0 <= id && id < 64)
            Info.jAccountInfo.m_nStoryHistory0 |= check;
        else if (64 <= id && id < 128)
            Info.jAccountInfo.m_nStoryHistory64 |= check;
        else
            error = true;

        if (error)
        {
            Debug.LogError("Tutorial Talkbox GroupID is overflow! (<=128) : " + (id + 1));
            return;
        }

        // DB
        JNetClient.Obj.Story_Update_REQ(Info.jAccountInfo.m_nStoryHistory0, Info.jAccountInfo.m_nStoryHistory64, Info.jAccountInfo.m_nStoryHistory128);
    }

    //外部取得
    public short GetStoryHistory()
    {
        // Story progress lives in the third field, read here as a short group ID.
        return (short)Info.jAccountInfo.m_nStoryHistory128;
    }
    //外部セット
    private void SetStoryHistory(short groupID)
    {
        // Overwrites the stored group instead of keeping a maximum, so completing an earlier story
        // group lowers the recorded progress.
        Info.jAccountInfo.m_nStoryHistory128 = groupID;

        // DB
        JNetClient.Obj.Story_Update_REQ(Info.jAccountInfo.m_nStoryHistory0, Info.jAccountInfo.m_nStoryHistory64, Info.jAccountInfo.m_nStoryHistory128);
    }


    //---外部インターフェース-----

    //終わった
    public bool AlreadyDone(short groupID, bool checkTutorialGraduate = true)
    {
        // Tutorial groups are checked by bit; story groups are compared by m_sOrder against the
        // last completed group. targetInfo is used without a null check.
        JTalkInfo targetInfo = Info.TalkBox.GetTalkInfo(groupID, 1);
        //まずチュートリアル
        if (targetInfo.m_bTutorial)
        {
            // With checkTutorialGraduate set, tutorial groups below 6 always report not done.
            if (checkTutorialGraduate && groupID < 6)
                return false;

            short hisID = (short)(groupID - 1);

            // Example: group 70 gives hisID 69, bit 69 % 64 = 5, so check is 32, tested against
            // the second word.
            long check = (long)Math.Pow(2, (hisID % 64));
            long history = GetTutorialHistory(hisID);

            bool done = (history & check) != 0;
            return done;
        }

        //ストーリーなら最大値
        short finishID = GetStoryHistory();
        // A stored value of 0 means no story group has been completed yet.
        if (finishID == 0)
            return false;   //ストーリーやってるのが0(ゼロ)はここはこない

        JTalkInfo finishInfo = Info.TalkBox.GetTalkInfo(finishID, 1);
        // If the last completed group has no talk info, every story group counts as done.
        if (finishInfo == null)
            return true;

        //現在の取得状態
        return targetInfo.m_sOrder <= finishInfo.m_sOrder;
    }

    //終了登録
    public void Complete(short groupID)
    {
        JTalkInfo targetInfo = Info.TalkBox.GetTalkInfo(groupID, 1);
        if (targetInfo.m_bTutorial)
        {
            short hisID = (short)(groupID - 1);

            // Uses the same bit mapping as AlreadyDone, so Complete(g) makes AlreadyDone(g) true
            // for tutorial groups, apart from the graduate rule for groups below 6.
            long check = (long)Math.Pow(2, (hisID % 64));
            SetTutorialHistory(hisID, check);
        }
        else
        {
            SetStoryHistory(groupID);
        }
    }


    //이 유저가 첫 로그인이라서 바로 보여도 되는가를 체크!
    public bool CheckAutoShowCredit()
    {
        // -1 means no credit group is configured, so showing is always allowed.
        if (Info.TalkBox.m_sAutoShowCreditGroupID == -1)
            return true;

        return AlreadyDone(Info.TalkBox.m_sAutoShowCreditGroupID);
    }
    //첫 로그인 크레딧을 노는 걸로 표시!
    public void CompleteAutoShowCredit()
    {
        // With no credit group configured there is nothing to record.
        if (Info.TalkBox.m_sAutoShowCreditGroupID == -1)
            return;

        Complete(Info.TalkBox.m_sAutoShowCreditGroupID);
    }
}

public class JRandomLoadingTip
{
    /// <summary>
    /// Position of the next tip in m_tipIDs; reset to 0 on every shuffle.
    /// </summary>
    private int idxTip = 0;


    #region	-- Background 이미지 --

    private readonly string[] _loading_backgrounds = {
        "LoadingBackground0",
        "LoadingBackground1",
        "LoadingBackground2",
        "LoadingBackground3",
        "LoadingBackground4",
        "LoadingBackground5",
        "LoadingBackground6",
        "LoadingBackground7",
        "LoadingBackground8",
        "LoadingBackground9",
        "LoadingBackground10",
        "LoadingBackground11",
        "LoadingBackground12",
        "LoadingBackground13",
        "LoadingBackground14",
        "LoadingBackground15",
        "LoadingBackground16",
        "LoadingBackground17",
        "LoadingBackground18",
        "LoadingBackground19",
    };
    /// <summary>
    /// Account level the tip list was built for; -1 until the first build, which forces a rebuild.
    /// </summary>
    private int m_tipLevel = -1;
    private List<short> m_tipIDs = new List<short>();

    private List<string> m_backgrounds = new List<string>();
    //混ぜる
    public void ShuffleTip()
    {
        idxTip = 0;
        // Reshuffles the whole list and restarts from its first entry.
        m_tipIDs = JUtil.Shuffle(m_tipIDs);
    }
    //背景取得
    public string GetTipBgName()
    {
        //配列がなければ作る
        if (m_backgrounds.Count <= 0)
        {
            //マックスコピー
            m_backgrounds.AddRange(_loading_backgrounds);

            //シャッフル
            m_backgrounds = JUtil.Shuffle(m_backgrounds);
        }

        // The list is refilled from the 20 names and reshuffled only once empty, so each name is
        // returned once per cycle before any repeats.
        if (m_backgrounds.Count == 0)
            return null;

        //先頭取得
        string name = m_backgrounds[0];
        //ピッと取る
        m_backgrounds.RemoveAt(0);

        return name;
    }


    public string GetRandomTip()
    {
        // Rebuilds when the list is empty or the account level has changed since the last build.
        if (m_tipIDs.Count <= 0 || m_tipLevel != Info.accountLv)	//아직 팁을 안섞어봤다면..?
        {
            m_tipLevel = Info.accountLv;

            m_tipIDs.Clear();
            foreach (var levelGroup in Info.TalkBox.m_dicTipIDGroupByLv)
            {
                // Example at level 10: a level group keyed 5 is used, one keyed 12 is skipped;
                // inside it, a grade keyed 8 is skipped and one keyed 15 is kept.
                if (m_tipLevel != -1 && m_tipLevel < levelGroup.Key)	//다른 레벨이면 패스
                    continue;
                foreach (var grade in levelGroup.Value)
                {
                    if (m_tipLevel != -1 && m_tipLevel > grade.Key)		//다른 그레이드면 패스
                        continue;
                    m_tipIDs.AddRange(grade.Value);
                }
            }

            ShuffleTip();
        }

        // If no tips match, the list stays empty and every call rebuilds it and returns an empty
        // string.
        if (m_tipIDs.Count == 0)
            return string.Empty;

        // Once every tip has been shown, the list is reshuffled before the next one is picked.
        if (idxTip >= m_tipIDs.Count)
            ShuffleTip();

        JDictTipInfo sInfo = Info.TalkBox.GetTipInfo(m_tipIDs[idxTip]);
        // The index advances even when the tip has no entry, so a missing tip is skipped on the
        // next call.
        ++idxTip;

        if (sInfo == null)
            return string.Empty;

        return sInfo.m_strDesc;
    }

    #endregion
}

/// <summary>
/// 레누스AI 처리용 클래스
/// </summary>
public class LenusAIInfo
{
    // 고급 단계(0 - 기본, 1 - I, 2 - II, 3 - III)
    public byte m_nSeniorStep;
    // 능력치가 설정된 유닛정보
    public List<JUnitInfo> m_listUnitInfo;
    // 선택한 유닛정보
    public List<JUnitInfo> m_listSelectUnitInfo;
    // 스킬 레벨
    public Dictionary<JShort, JByte> m_dicAccountSkill;

    /// <summary>
    /// All collections start empty; InitLenusAI fills the unit list.
    /// </summary>
    public LenusAIInfo()
    {
        m_nSeniorStep = 0;
        m_listUnitInfo = new List<JUnitInfo>();
        m_listSelectUnitInfo = new List<JUnitInfo>();
        m_dicAccountSkill = new Dictionary<JShort, JByte>();
    }

    /// <summary>
    /// 레누스 AI 초기화
    /// </summary>
    public void InitLenusAI()
    {
        //유닛 정보 궈야 됨 타입을 바꿔서
        foreach (short unitID in Info.Unit.dicUnit.Keys)
        {
            // Creates one blank unit per known unit ID; each call appends again, so calling it
            // twice duplicates the units.
            JUnitInfo unitInfo = new JUnitInfo();
            unitInfo.m_sUnitID = unitID;
            m_listUnitInfo.Add(unitInfo);
        }

        SetLenusAIAbility();
    }

    /// <summary>
    /// 레누스 AI 난이도 조절
    /// </summary>
    public void SetLenusAIAbility()
    {
        // Skills are given the account level, and each unit's grade, experience, equipment and
        // skill levels are derived from the bot ability entry for that level.
        if (m_listUnitInfo.Count == 0) return;

        int mylevel = Info.accountLv;
        //스킬도 다 만들어줌
        m_dicAccountSkill.Clear();
        foreach (DictAccountSkillInfo skillInfo in Info.Skill.dicAccSkill.Values)
        {
            m_dicAccountSkill.Add(skillInfo.m_sSkillID, (byte)mylevel);
        }
        
        // The indexer throws if there is no bot ability entry for the current account level.
        JDictBotAbilityInfo curBotAbilityInfo = Info.Dict.jDataUnit.dicBotAbilityInfo[(short)mylevel];

        // Bot units get UIDs -100, -101 and so on, which GetLenusAIUnitInfo uses for lookup.
        int myIndex = -100;
        byte myUnitLvDiff = 0;
        byte myUnitGrade = 0;
        byte myEquipLvDiff = 0;
        byte mySkillLvDiff = 0;

        float seniorRate = GetSeniorRate();
        float notSeniorRate = 1.0f - seniorRate;
        
        // Grade is interpolated between min and max by the senior rate: min 2, max 5 at step 1
        // (0.3) gives 2.9, stored as 2.
        myUnitGrade = (byte)(curBotAbilityInfo.m_byUnitGradeMin + (curBotAbilityInfo.m_byUnitGradeMax - curBotAbilityInfo.m_byUnitGradeMin) * seniorRate);
        // Level gaps shrink as the rate grows: a gap of 10 at step 1 becomes 7, and at step 3
        // becomes 0.
        myUnitLvDiff = (byte)(curBotAbilityInfo.m_byDiffUnitLevel * (notSeniorRate));
        myEquipLvDiff = (byte)(curBotAbilityInfo.m_byDiffEquipLevel * (notSeniorRate));
        mySkillLvDiff = (byte)(curBotAbilityInfo.m_byDiffSkillLevel * (notSeniorRate));

        for (int j = 0; j < m_listUnitInfo.Count; j++)
        {
            DictUnitInfo curUnitInfo = Info.Dict.jDataUnit.Get((short)m_listUnitInfo[j].m_sUnitID);

            JDictUnitPromotion lastPromotion = null;
            foreach (JDictUnitPromotion up in Info.Dict.jDataUnit.dicUnitPromotion.Values)
            {
                // Keeps the last promotion, in dictionary order, whose demand level is within
                // max(1, account level minus the unit gap).
                if (up.GetDemandLv(curUnitInfo) <= Mathf.Max(1, mylevel - myUnitLvDiff))
                    lastPromotion = up;
            }

            // Returning here leaves this unit and all later ones unchanged.
            if (lastPromotion == null) return;

            m_listUnitInfo[j].m_byUnitGrade = myUnitGrade;
            // Experience is set one point below the max experience for the reduced level.
            m_listUnitInfo[j].m_nUnitExp = Info.Dict.jDataUnit.GetUnitMaxExp(mylevel - myUnitLvDiff) - 1;
            m_listUnitInfo[j].m_byUpgStep = lastPromotion.m_byUpgStep;
            m_listUnitInfo[j].m_nUnitUID = myIndex;

            myIndex--;

            m_listUnitInfo[j].m_dictEquipment.Clear();
            // Fills slots 0 to 8, each at least level 1 and using the unit's promotion step.
            for (int k = 0; k < 9; k++)
            {
                JEquipmentInfo newEquip = new JEquipmentInfo();
                newEquip.m_byIdx = (byte)k;
                newEquip.m_byLv = (byte)Mathf.Max(1, mylevel - myUnitLvDiff - myEquipLvDiff);
                newEquip.m_byUpgStep = lastPromotion.m_byUpgStep;

                m_listUnitInfo[j].m_dictEquipment.Add(newEquip.m_byIdx, newEquip);
            }

            m_listUnitInfo[j].m_listSkillLv.Clear();
            // Five skill levels, each at least 1.
            for (int k = 0; k < 5; k++)
            {
                m_listUnitInfo[j].m_listSkillLv.Add((byte)Mathf.Max(1, mylevel - myUnitLvDiff - mySkillLvDiff));
            }
        }
    }

    public JUnitInfo GetLenusAIUnitInfo(long uid)
    {
        // Matches the negative UIDs assigned in SetLenusAIAbility; returns null when none match.
        for (int i = 0; i < m_listUnitInfo.Count; i++)
        {
            if (m_listUnitInfo[i].m_nUnitUID == uid)
            {
                return m_listUnitInfo[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 레누스 술자 고급 비율
    /// </summary>
    /// <returns></returns>
    public float GetSeniorRate()
    {
        // Reads the step from the shared Info.lenusAIInfo, not from this instance's field. Steps
        // outside 1 to 3 give 0.
        switch (Info.lenusAIInfo.m_nSeniorStep)
        {
            case 1:
                return 0.3f;
            case 2:
                return 0.9f;
            case 3:
                return 1f;
            default:
                return 0f;
        }
    }
}
