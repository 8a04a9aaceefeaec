/*
 * Loads the dialogue tables into lookup dictionaries and answers queries over them. LoadData reads
 * seven row tables whose list order fixes their dicRowData index. The three talk tables go through
 * _Load_Talkbox into groups keyed by group id and then by index. Speaker units, color-tag words,
 * loading tips and player talk groups follow. Each group's index-1 entry is then filed under its
 * auto-start type. GetTalkInfo, GetTalkList and the next-step queries read these dictionaries, and
 * AddColorTag colors configured words using the longest-first word order built at load.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using Enum_;

namespace JDict
{
    /// <summary>
    /// Sorts longer strings before shorter ones and breaks equal lengths with string.CompareTo. For
    /// example, "fire ball" (9 chars) sorts before "fire" (4), so a phrase comes before any shorter
    /// word it contains.
    /// </summary>
    public class ColorTagComparer : IComparer<string>
    {
        public ColorTagComparer() { }

        /// <summary>
        /// Returns 1 when s1 is shorter so that s1 sorts after s2; a null argument throws on
        /// Length.
        /// </summary>
        public int Compare(string s1, string s2)
        {
            if (s1.Length < s2.Length)
                return 1;
            else if (s1.Length > s2.Length)
                return -1;
            else
                return s1.CompareTo(s2);
        }
    }

    //------------------------------------------------------------------------------
    public class JTalkInfo
    {
        public short m_sGroupID = 0;
        public short m_sPrevGroupID = 0;
        public short m_sIndex = 0;
        public byte m_byLimitLv = 0;
        public byte m_byActionType = 0;
        /// <summary>
        /// On a group's index-1 row this is truncated to int and read as the auto-start type. On an
        /// eSetEmotion row it is compared, as a short, against a unit id.
        /// </summary>
        public float m_fParam = 0.0f;
        public string m_strParam;
        public bool m_bTutorial = false;
        public short m_sOrder = 0;
        public byte m_byEmotion = 0;
        /// <summary>
        /// Set to -1 when the DunID column is empty or "Zone", otherwise parsed as a short.
        /// </summary>
        public short m_sTalkDunID = 0;
        public bool m_bSpecial = false;
    }

    public class JDictTalkBoxUnit
    {
        public short m_sUnitID = 0;
        public string m_strName;
        public string m_strIcon;
        public float m_fFullImageHeight = 0.0f;
        public float m_fPosX = 0.0f;
        public bool m_bUseLoadingTip = false;
    }

    public class JDictTipInfo
    {
        public short m_sID = 0;
        public byte m_byStartLv = 0;
        public byte m_byEndLv = 0;
        public string m_strDesc;
    }

    public class JDictTalkPlayerGroup
    {
        public short m_sGroupID = 0;
        public short m_sDunID = 0;
        public short m_sChapterID = 0;
        public string m_strTitle;

        /// <summary>
        /// Counts every id in the list, including tutorial-range ids and ids of 20000 and above.
        /// </summary>
        public int maxTalkCount => m_listTalkGroupID.Count;

        public List<short> m_listTalkGroupID = new List<short>();

        /// <summary>
        /// Ids below 10000 count when they are at most sCurTalkID. Ids 10000–19999 have 10000
        /// subtracted before the same test, and ids of 20000 and above always count. With
        /// sCurTalkID 50: 30 counts, 60 is skipped, 10040 counts (40 ≤ 50), 10070 is skipped and
        /// 20005 counts.
        /// </summary>
        public int GetEnableTalkCount(short sCurTalkID)
        {
            int nRet = 0;
            foreach (short val in m_listTalkGroupID)
            {
                if (val < 20000)
                {
                    if (val < 10000)
                    {
                        // 일반 대화
                        if (val > sCurTalkID)
                            continue;
                    }
                    else if (val - 10000 > sCurTalkID)
                    {
                        // 튜토리얼 대화
                        continue;
                    }
                }

                ++nRet;
            }
            return nRet;
        }

        /// <summary>
        /// Ids above 10000 are skipped, but exactly 10000 is still checked. Every other id must
        /// appear in listTalkID, so an empty group returns true.
        /// </summary>
        public bool CheckAchieveComplete(List<short> listTalkID)
        {
            for (int i = 0; i < m_listTalkGroupID.Count; i++)
            {
                if (m_listTalkGroupID[i] > 10000)
                    continue;

                if (!listTalkID.Contains(m_listTalkGroupID[i]))
                    return false;
            }

            return true;
        }
    }

    public class JDictTutoTalkBox
    {
        public short m_sGroupId = 0;            //! 목록에 표시될 대화박스의 groupId
        public string m_strTutoTitle;
        public string m_strTutoTitleReal;
    }

    //------------------------------------------------------------------------------
    public class DictTalkBox : Dict
    {
        // 배틀 튜토리얼 수료자 결과 그룹ID
        public const short BATTLE_TUTORIAL_GRADUATE_GROUP_ID = 6;

        // 튜토리얼 보상 그룹ID
        public const short TUTORIAL_REWARD_GROUP_ID = 13;

        /// <summary>
        /// Outer key is the group id and inner key is the entry index; within a group, each index
        /// can appear only once because Add throws on a repeat.
        /// </summary>
        public Dictionary< short, Dictionary<short, JTalkInfo> > m_dicTalkGroup = new Dictionary< short, Dictionary<short, JTalkInfo> >();
        public Dictionary<short, JDictTalkBoxUnit> m_dicTalkUnit = new Dictionary<short, JDictTalkBoxUnit>();
        /// <summary>
        /// Key is a colored word. The value pairs its color with the other colored words found
        /// inside that key, which AddColorTag uses to skip shorter overlapping words.
        /// </summary>
        public Dictionary<string, KeyValuePair<string, List<string>>> m_dicColorTag = new Dictionary<string, KeyValuePair<string, List<string>>>();


        //! 랜덤 팁
        public Dictionary<short, JDictTipInfo> m_dicTipInfo = new Dictionary<short, JDictTipInfo>();
        //! 팁 ID 정렬(입장 가능한 팁, 테이블 순서대로 ID값이 들어감)
        public Dictionary<byte, Dictionary<byte, List<short>>> m_dicTipIDGroupByLv = new Dictionary<byte, Dictionary<byte, List<short>>>();

        //! 정렬된 리스트
        public Dictionary<EAutoStartType, List<short>> m_dicGroupByAutoStartType = new Dictionary<EAutoStartType, List<short>>();
        //! 컨텐츠 해금 체크.
        public Dictionary<int, short> m_dicContChecker = new Dictionary<int, short>();
        //! 플레이어 대화 그룹
        public Dictionary<short, JDictTalkPlayerGroup> m_dicTalkPlayerGroup = new Dictionary<short, JDictTalkPlayerGroup>();
        //! 튜토리얼 퀘스트 이름
        public Dictionary<short, string> m_dicTutoTitle = new Dictionary<short, string>();

        /// <summary>
        /// Stays -1 unless a group's index-1 entry has the eAutoShowCredit parameter; if several
        /// do, the last one loaded wins.
        /// </summary>
        public short m_sAutoShowCreditGroupID = -1;

        public Dictionary<short, JDictTutoTalkBox> m_dicTutoTalkBox = new Dictionary<short, JDictTutoTalkBox>();

        public DictTalkBox()
        {
            m_listTextFileName.Add("Text_TutoTalkBox_loc_Kor");
        }

        /// <summary>
        /// Sums the entries of every talk group plus the color tags, units, tips and player groups;
        /// tutorial titles and content checkers are not counted.
        /// </summary>
        protected override int GetNumElement()
        {
            int sum = 0;
            foreach (Dictionary<short, JTalkInfo> group in m_dicTalkGroup.Values)
            {
                sum += group.Count;
            }
            return sum + m_dicColorTag.Count + m_dicTalkUnit.Count + m_dicTipInfo.Count + m_dicTalkPlayerGroup.Count;
        }

        /// <summary>
        /// If GetDictRowData fails, the coroutine ends without setting success. The body has no
        /// yield return, so parsing runs to completion on its first step.
        /// </summary>
        protected override IEnumerator LoadData()
        {
            var dicRowData = new List<List<Dictionary<string, string>>>();
            {
                var listFileName = new List<string>();
                listFileName.Add("xls.TalkBox");
                listFileName.Add("xls.TalkBoxSub");
                listFileName.Add("xls.TutoTalkBox");
                listFileName.Add("xls.TalkBoxUnit");
                listFileName.Add("xls.ColorTag");
                listFileName.Add("xls.LoadingTip");
                listFileName.Add("xls.TalkBoxReplay");
                if (GetDictRowData(listFileName, ref dicRowData) == false)
                    yield break;
            }

            // Indexes 0–2 all feed the same group dictionary, so a group id and index pair
            // repeated across these tables throws on Add.
            foreach (Dictionary<string, string> dicCol in dicRowData[0])
            {
                _Load_Talkbox(dicCol);
            }
            foreach (Dictionary<string, string> dicCol in dicRowData[1])
            {
                _Load_Talkbox(dicCol);
            }
            foreach (Dictionary<string, string> dicCol in dicRowData[2])
            {
                _Load_Talkbox(dicCol);
            }
            foreach (Dictionary<string, string> dicCol in dicRowData[3])
            {
                JDictTalkBoxUnit info = new JDictTalkBoxUnit();

                GetData(dicCol, "UnitID", ref info.m_sUnitID);
                GetData(dicCol, "Name", ref info.m_strName, true);
                GetData(dicCol, "Icon", ref info.m_strIcon);
                GetData(dicCol, "FullImageHeight", ref info.m_fFullImageHeight);
                GetData(dicCol, "PosX", ref info.m_fPosX);
                GetData(dicCol, "LoadingTip", ref info.m_bUseLoadingTip);

                // A repeated UnitID throws here.
                m_dicTalkUnit.Add(info.m_sUnitID, info);
            }
            {
                // A repeated WordChunk is logged and its first color kept. After the longest-first
                // sort, each word records every other word it contains. With "fire" and "fire
                // ball", the sort gives "fire ball", "fire", and "fire ball" lists "fire" while
                // "fire" lists nothing.
                Dictionary<string, string> colorTagData = new Dictionary<string, string>();
                List<string> wordList = new List<string>();

                foreach (Dictionary<string, string> dicCol in dicRowData[4])
                {
                    string strWordChunk = string.Empty;
                    string strColor = string.Empty;

                    GetData(dicCol, "WordChunk", ref strWordChunk, true);
                    GetData(dicCol, "Color", ref strColor);

                    if (colorTagData.ContainsKey(strWordChunk) == false)
                    {
                        colorTagData.Add(strWordChunk, strColor);
                        wordList.Add(strWordChunk);
                    }
                    else
                    {
                        Debug.LogError("Duplicated Word exist! " + strWordChunk);
                    }
                }

                wordList.Sort(new ColorTagComparer());

                for (int i = 0; i < wordList.Count; i++)
                {
                    string key = wordList[i];
                    string color = colorTagData[wordList[i]];

                    m_dicColorTag.Add(key, new KeyValuePair<string, List<string>>(color, new List<string>()));

                    for (int j = 0; j < wordList.Count; j++)
                    {
                        if (i == j)
                            continue;

                        // This is a plain substring test; distinct words of equal length never
                        // contain each other, because duplicates were dropped above.
                        if (key.Contains(wordList[j]))
                            m_dicColorTag[key].Value.Add(wordList[j]);
                    }
                }
            }

            // Tips are filed by start level, then end level, in table order. A tip with id 5,
            // start 10 and end 20 goes into list [10][20]; a repeated Index throws on Add.
            foreach (Dictionary<string, string> dicCol in dicRowData[5])
            {
                var info = new JDictTipInfo();
                GetData(dicCol, "Index", ref info.m_sID);
                GetData(dicCol, "TipStart", ref info.m_byStartLv);
                GetData(dicCol, "TipEnd", ref info.m_byEndLv);
                GetData(dicCol, "TipDesc", ref info.m_strDesc, true);
                m_dicTipInfo.Add(info.m_sID, info);

                Dictionary<byte, List<short>> dicForTipSorted;
                if (m_dicTipIDGroupByLv.TryGetValue(info.m_byStartLv, out dicForTipSorted) == false)
                {
                    dicForTipSorted = new Dictionary<byte, List<short>>();
                    m_dicTipIDGroupByLv.Add(info.m_byStartLv, dicForTipSorted);
                }

                List<short> listForTipSorted;
                if (dicForTipSorted.TryGetValue(info.m_byEndLv, out listForTipSorted) == false)
                {
                    listForTipSorted = new List<short>();
                    dicForTipSorted.Add(info.m_byEndLv, listForTipSorted);
                }

                listForTipSorted.Add(info.m_sID);
            }

            //-----------------------------------------------
            Dictionary<short, List<short>> groupByDunID = new Dictionary<short, List<short>>();

            foreach (Dictionary<short, JTalkInfo> group in m_dicTalkGroup.Values)
            {
                // Each group must contain index 1, or this lookup throws KeyNotFoundException.
                JTalkInfo infoStartTalkBox = group[1];

                {
                    // The float parameter is truncated to int before becoming the enum, so 3.0
                    // files the group under type 3.
                    EAutoStartType type = (EAutoStartType)(int)infoStartTalkBox.m_fParam;
                    if (m_dicGroupByAutoStartType.ContainsKey(type) == false)
                        m_dicGroupByAutoStartType.Add(type, new List<short>());

                    m_dicGroupByAutoStartType[type].Add(infoStartTalkBox.m_sGroupID);
                }

                // 던전별 대화박스
                {
                    // A group with no dungeon id takes the one from its previous group's first
                    // entry; if the previous group isn't loaded, -1 stays.
                    short sTalkDunID = infoStartTalkBox.m_sTalkDunID;
                    if (sTalkDunID == -1) // 던전 대화그룹이 지정 안된 대화
                    {
                        Dictionary<short, JTalkInfo> infoPrevTalk;
                        if (m_dicTalkGroup.TryGetValue(infoStartTalkBox.m_sPrevGroupID, out infoPrevTalk))
                        {
                            sTalkDunID = infoPrevTalk[1].m_sTalkDunID;
                        }
                    }

                    List<short> groupByDunIDValues;
                    if (groupByDunID.TryGetValue(sTalkDunID, out groupByDunIDValues) == false)
                    {
                        groupByDunIDValues = new List<short>();
                        groupByDunID.Add(sTalkDunID, groupByDunIDValues);
                    }

                    groupByDunIDValues.Add(infoStartTalkBox.m_sGroupID);
                }
            }


            // 플레이어 대화 그룹
            foreach (Dictionary<string, string> dicCol in dicRowData[6])
            {
                var info = new JDictTalkPlayerGroup();

                GetData(dicCol, "GroupID", ref info.m_sGroupID);
                GetData(dicCol, "Dungeon", ref info.m_sDunID);
                GetData(dicCol, "Chapter", ref info.m_sChapterID);
                GetData(dicCol, "Title", ref info.m_strTitle, true);
                // A repeated GroupID throws when the group is added below.
                GetData(dicCol, "StoryID", ref info.m_listTalkGroupID, 1);

                m_dicTalkPlayerGroup.Add(info.m_sGroupID, info);
            }
            // Reached only after all seven tables are parsed.
            success = true;
        }

        /// <summary>
        /// Builds one JTalkInfo from a row, converts its shorthand color markup and files it under
        /// group and index. For index-1 rows it also registers content checkers, the credit group
        /// and tutorial titles.
        /// </summary>
        private void _Load_Talkbox(Dictionary<string, string> dicCol)
        {
            JTalkInfo info = new JTalkInfo();

            GetData(dicCol, "GroupID", ref info.m_sGroupID);
            GetData(dicCol, "PreGroupID", ref info.m_sPrevGroupID);
            GetData(dicCol, "Index", ref info.m_sIndex);
            GetData(dicCol, "Level", ref info.m_byLimitLv);
            GetData(dicCol, "ActionType", ref info.m_byActionType);
            GetData(dicCol, "FloatParam", ref info.m_fParam);
            GetData(dicCol, "StringParam", ref info.m_strParam, true);

            // unity text color tag is open/close pair tag
            if (string.IsNullOrEmpty(info.m_strParam) == false && info.m_strParam.Contains('<'))
            {
                // Replacing ">" first is required, because the later replacements insert ">" of
                // their own that would otherwise become "</color>". For example, "<@Hero>" becomes
                // "<@Hero</color>" and then "<color=#99ccff>Hero</color>".
                info.m_strParam = info.m_strParam.Replace(">", "</color>");
                info.m_strParam = info.m_strParam.Replace("<@", "<color=#99ccff>");
                info.m_strParam = info.m_strParam.Replace("<#", "<color=#ff6600>");
                info.m_strParam = info.m_strParam.Replace("<$", "<color=#ffbb33>");
                info.m_strParam = info.m_strParam.Replace("<!", "<color=#9dff75>");
            }

            GetData(dicCol, "Tutorial", ref info.m_bTutorial);
            GetData(dicCol, "Order", ref info.m_sOrder);
            GetData(dicCol, "Emotion", ref info.m_byEmotion);

            GetData(dicCol, "Special", ref info.m_bSpecial);

            // 던전인덱스
            {
                var hasIndex = string.Empty;
                GetData(dicCol, "DunID", ref hasIndex);
                // Any value other than empty or "Zone" must parse as a short, or short.Parse
                // throws.
                info.m_sTalkDunID = (string.IsNullOrEmpty(hasIndex) == false && hasIndex != "Zone") ? short.Parse(hasIndex) : (short)-1;
            }

            if (!m_dicTalkGroup.ContainsKey(info.m_sGroupID))
            {
                m_dicTalkGroup.Add(info.m_sGroupID,
                    new Dictionary<short, JTalkInfo>());
            }

            m_dicTalkGroup[info.m_sGroupID].Add(info.m_sIndex, info);

            if (info.m_sIndex == 1)
            {
                // This compares the float exactly against the enum value. StringParam must then
                // hold an integer content type, or int.Parse throws, and a repeated content type
                // throws on Add.
                if (info.m_fParam == (int)ETalkBoxAutoStart.eContCheck)
                {
                    m_dicContChecker.Add(int.Parse(info.m_strParam), info.m_sGroupID);
                }
                else if (info.m_fParam == (int)ETalkBoxAutoStart.eAutoShowCredit)
                {
                    m_sAutoShowCreditGroupID = info.m_sGroupID;
                }

                // Only tutorial groups with a non-empty TutoTitle are registered. The title key is
                // kept alongside its text resolved through m_str.
                if (info.m_bTutorial)
                {
                    var hasIndex = string.Empty;
                    GetData(dicCol, "TutoTitle", ref hasIndex);

                    if (string.IsNullOrEmpty(hasIndex) == false)
                    {
                        m_dicTutoTitle.Add(info.m_sGroupID, hasIndex);

                        var jDictTutoTalkBox = new JDictTutoTalkBox();
                        jDictTutoTalkBox.m_sGroupId = info.m_sGroupID;
                        jDictTutoTalkBox.m_strTutoTitle = hasIndex;
                        jDictTutoTalkBox.m_strTutoTitleReal = m_str.Get(hasIndex);

                        m_dicTutoTalkBox.Add(info.m_sGroupID, jDictTutoTalkBox);
                    }
                }
            }
        }

        /// <summary>
        /// Returns -1 when no group registered this content type.
        /// </summary>
        public short GetUnlockedCheckerID(int contType)
        {
            short ret = -1;
            if (!m_dicContChecker.TryGetValue(contType, out ret))
                return -1;
            return ret;
        }

        /// <summary>
        /// Returns null when either the group or the index is missing.
        /// </summary>
        public JTalkInfo GetTalkInfo(short groupID, short index)
        {
            if (!m_dicTalkGroup.ContainsKey(groupID))
                return null;
            if (!m_dicTalkGroup[groupID].ContainsKey(index))
                return null;
            return m_dicTalkGroup[groupID][index];
        }

        /// <summary>
        /// Reads the action of the entry after index, or eNone if none exists. The short cast
        /// wraps, so index 32767 looks up -32768.
        /// </summary>
        public ETalkBoxAction GetNextActionType(short groupID, short index)
        {
            if (!m_dicTalkGroup.ContainsKey(groupID))
                return ETalkBoxAction.eNone;
            if (!m_dicTalkGroup[groupID].ContainsKey((short)(index + 1)))
                return ETalkBoxAction.eNone;
            return (ETalkBoxAction)m_dicTalkGroup[groupID][(short)(index + 1)].m_byActionType;
        }

        /// <summary>
        /// Returns the next entry's emotion only when that entry is an eSetEmotion action whose
        /// parameter, truncated to short, equals unitID. Otherwise it returns 0, the same value as
        /// for a missing entry.
        /// </summary>
        public byte GetNearNextEmotion(short groupID, short index, short unitID)
        {
            if (!m_dicTalkGroup.ContainsKey(groupID))
            {
                return 0;
            }
            if (!m_dicTalkGroup[groupID].ContainsKey((short)(index + 1)))
            {
                return 0;
            }

            JTalkInfo info = m_dicTalkGroup[groupID][(short)(index + 1)];

            if (info.m_byActionType != (byte)ETalkBoxAction.eSetEmotion)
            {
                return 0;
            }

            if ((short)info.m_fParam != unitID)
            {
                return 0;
            }

            return info.m_byEmotion;
        }

        /// <summary>
        /// Candidates are the groups whose first entry had checkType. An empty checkParam or an
        /// exact StringParam match accepts a group. Otherwise StringParam must split on commas into
        /// a first part equal to checkParam plus a second part. That part must equal curDunID for
        /// PageSetParty or PageDunInfo, or dailyQuest for PageQuestList; any other page is
        /// rejected. "PageDunInfo,101" passes with curDunID "101" and is skipped with "102".
        /// </summary>
        public List<JTalkInfo> GetTalkList(EAutoStartType checkType, string checkParam, string curDunID, string dailyQuest)
        {
            List<JTalkInfo> retVal = new List<JTalkInfo>();

            if (m_dicGroupByAutoStartType.ContainsKey(checkType))
            {
                for (int i = 0; i < m_dicGroupByAutoStartType[checkType].Count; i++)
                {
                    // Cannot be null, because every listed group id came from an existing index-1
                    // entry.
                    JTalkInfo info = GetTalkInfo(m_dicGroupByAutoStartType[checkType][i], 1);

                    if (checkParam != string.Empty
                        && info.m_strParam != checkParam)
                    {
                        if (string.IsNullOrEmpty(info.m_strParam))
                            continue;

                        string[] splitParam = info.m_strParam.Split(',');
                        if (splitParam[0] != checkParam)
                            continue;

                        if (splitParam.Length <= 1)
                            continue;

                        bool isContinue = false;

                        switch (splitParam[0])
                        {
                        case "PageSetParty":
                        case "PageDunInfo":
                            isContinue = (splitParam[1] == curDunID);
                            break;

                        case "PageQuestList":
                            isContinue = (splitParam[1] == dailyQuest);
                            break;
                        }

                        if (!isContinue)
                            continue;
                    }

                    retVal.Add(info);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns null when the unit id is unknown.
        /// </summary>
        public JDictTalkBoxUnit GetUnit(short sUnitID)
        {
            JDictTalkBoxUnit info;
            m_dicTalkUnit.TryGetValue(sUnitID, out info);
            return info;
        }

        /// <summary>
        /// Filled on the first AddColorTag call and reused after that.
        /// </summary>
        List<string> seperator = new List<string>();
        /// <summary>
        /// Splits talk on color open and close markers, so odd chunks lie inside existing tags and
        /// are rebuilt with lowercase tags. Even chunks get every configured word wrapped. "a
        /// &lt;color=#f00&gt;b&lt;/color&gt; c" splits into "a ", "f00&gt;b", " c", and the middle
        /// becomes "&lt;color=#f00&gt;b&lt;/color&gt;".
        /// </summary>
        public void AddColorTag(ref string talk)
        {
            if (seperator.Count == 0)
            {
                seperator.Add("<color=#");
                seperator.Add("<Color=#");
                seperator.Add("</color>");
                seperator.Add("</Color>");
            }

            if (string.IsNullOrEmpty(talk))
                return;

            string[] chunks = talk.Split(seperator.ToArray(), StringSplitOptions.None);

            string modified = string.Empty;

            for (int i = 0; i < chunks.Length; i++)
            {
                if (i % 2 == 1)
                {
                    modified += "<color=#" + chunks[i] + "</color>";
                }
                else
                {
                    string target = chunks[i];

                    List<string> alreadyProcessed = new List<string>();

                    foreach (KeyValuePair<string, KeyValuePair<string, List<string>>> data in m_dicColorTag)
                    {
                        if (chunks[i].Contains(data.Key) == false)
                            continue;

                        // A word already covered by a longer word stays uncolored in this chunk.
                        // With "fire ball" and "fire", "fire ball and fire" colors only "fire
                        // ball" and leaves the lone "fire" plain.
                        if (alreadyProcessed.Contains(data.Key))
                            continue;

                        alreadyProcessed.Add(data.Key);
                        alreadyProcessed.AddRange(data.Value.Value);
                        target = target.Replace(data.Key, "<Color=#" + data.Value.Key + ">" + data.Key + "</Color>");
                    }

                    modified += target;
                }
            }

            talk = modified;
        }

        /// <summary>
        /// Returns null when the tip id is unknown.
        /// </summary>
        public JDictTipInfo GetTipInfo(short sTipID)
        {
            JDictTipInfo info;
            if (m_dicTipInfo.TryGetValue(sTipID, out info) == false)
                return null;

            return info;
        }
    }
}
