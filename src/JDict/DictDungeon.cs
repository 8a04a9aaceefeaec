/*
 * Loads two sheets: dungeon rows go into m_dictDunInfo, keyed by dungeon ID, and chapter rows go
 * into m_dictChapterInfo, keyed by chapter ID. While reading dungeons it also records the largest
 * chapter ID it sees. Each chapter gets three numbered reward slots for each of three
 * difficulties. The queries look up one dungeon or chapter, or scan every dungeon by chapter and
 * type byte. The name helpers build display strings that add chapter and order numbers and text
 * from STR.Get. GetNumElement counts the entries in both tables together.
 */
namespace JDict
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UtilSys;

    public class DictDungeon : Dict
    {
        public Dictionary<JShort, JDictDungeonInfo> m_dictDunInfo = new Dictionary<JShort, JDictDungeonInfo>();
        /// <summary>
        /// Each chapter in this table holds reward dictionaries with keys 1 to 3, filled in
        /// LoadData.
        /// </summary>
        public Dictionary<short, JDictChapterInfo> m_dictChapterInfo = new Dictionary<short, JDictChapterInfo>();
        /// <summary>
        /// Starts at 0 and only grows, to the largest ChapterID found among the loaded dungeons.
        /// </summary>
        public short m_sMaxChapterID = 0;

        public DictDungeon()
        {
            this.m_listTextFileName.Add("Text_Dungeon_loc_Kor");
            this.m_listTextFileName.Add("Text_Chapter_loc_Kor");
        }

        /// <summary>
        /// On a miss, TryGetValue sets jInfo to null, replacing whatever the caller passed in.
        /// </summary>
        public bool GetDictDuneonInfo(short sDunID, ref JDictDungeonInfo jInfo)
        {
            if (!this.m_dictDunInfo.TryGetValue((JShort)sDunID, out jInfo))
            {
                return false;
            }
            return true;
        }

        public EDunType GetDunType(short sDunID)
        {
            JDictDungeonInfo info = new JDictDungeonInfo();
            this.GetDictDuneonInfo(sDunID, ref info);
            return (EDunType)info.m_byDunType;
        }

        /// <summary>
        /// Returns an empty string for an unknown ID. For a dungeon named X in chapter 3 at order
        /// 5, addNumber gives "3-5. X", and an elite dungeon then gets the bracketed UI0021 text in
        /// front: "[...] 3-5. X".
        /// </summary>
        public string GetDungeonName(short dungeonID, bool addNumber = true)
        {
            if (!this.m_dictDunInfo.ContainsKey((JShort)dungeonID))
            {
                return string.Empty;
            }
            JDictDungeonInfo info = this.m_dictDunInfo[(JShort)dungeonID];
            string strDunName = info.m_strDunName;
            if (addNumber)
            {
                strDunName = info.m_sChapterID.ToString() + "-" + info.m_sOrderInChapter.ToString() + ". " + strDunName;
            }
            // Only elite and hell dungeons get a bracketed tag; every other type keeps the name as
            // built above.
            switch (((EDunType)info.m_byDunType))
            {
                case EDunType.eDunElite:
                    strDunName = "[" + STR.Get("UI0021") + "] " + strDunName;
                    break;

                case EDunType.eDunHell:
                    strDunName = "[" + STR.Get("UI1781") + "] " + strDunName;
                    break;
            }
            return strDunName;
        }

        /// <summary>
        /// Copies m_sGogi into nGetAccountExp before testing it, so the out value is overwritten
        /// even when the method returns false because the value is 0 or less.
        /// </summary>
        public bool GetDunAccountExp(short sDunID, ref int nGetAccountExp)
        {
            JDictDungeonInfo info = new JDictDungeonInfo();
            if (!this.m_dictDunInfo.TryGetValue((JShort)sDunID, out info))
            {
                return false;
            }
            nGetAccountExp = info.m_sGogi;
            if (nGetAccountExp <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Compares the raw type byte, so the caller passes the stored numeric type rather than the
        /// enum.
        /// </summary>
        public int GetDunCount(short chapterID, byte byType)
        {
            int num = 0;
            foreach (JDictDungeonInfo info in this.m_dictDunInfo.Values)
            {
                if ((info.m_sChapterID == chapterID) && (info.m_byDunType == byType))
                {
                    num++;
                }
            }
            return num;
        }

        public JDictChapterInfo GetChapterInfo(short chapterID)
        {
            if (!this.m_dictChapterInfo.ContainsKey(chapterID))
            {
                return null;
            }
            return this.m_dictChapterInfo[chapterID];
        }

        /// <summary>
        /// The type byte selects a table: 1 for normal, 2 for elite, 12 for hell. Any other byte,
        /// an unknown chapter or a reward index outside the keys 1 to 3 returns null.
        /// </summary>
        public JClass.JRewardInfo GetChapterRewardInfo(short chapterID, byte byDunType, byte byRewardIndex)
        {
            if (!this.m_dictChapterInfo.ContainsKey(chapterID))
            {
                return null;
            }
            if (byDunType == 1)
            {
                if (!this.m_dictChapterInfo[chapterID].m_dicNormalReward.ContainsKey(byRewardIndex))
                {
                    return null;
                }
                return this.m_dictChapterInfo[chapterID].m_dicNormalReward[byRewardIndex];
            }
            if (byDunType == 2)
            {
                if (!this.m_dictChapterInfo[chapterID].m_dicEliteReward.ContainsKey(byRewardIndex))
                {
                    return null;
                }
                return this.m_dictChapterInfo[chapterID].m_dicEliteReward[byRewardIndex];
            }
            if (byDunType == 12)
            {
                if (!this.m_dictChapterInfo[chapterID].m_dicHellReward.ContainsKey(byRewardIndex))
                {
                    return null;
                }
                return this.m_dictChapterInfo[chapterID].m_dicHellReward[byRewardIndex];
            }
            return null;
        }

        /// <summary>
        /// Returns -1 when the dungeon is unknown, or when its type is not normal, elite or hell.
        /// </summary>
        public short GetChapterID(short sDungeonID)
        {
            JDictDungeonInfo info;
            if (!this.m_dictDunInfo.TryGetValue((JShort)sDungeonID, out info))
            {
                return -1;
            }
            if (((info.m_eDunType != EDunType.eDunElite) && (info.m_eDunType != EDunType.eDunNomal)) && (info.m_eDunType != EDunType.eDunHell))
            {
                return -1;
            }
            return info.m_sChapterID;
        }

        /// <summary>
        /// With addChapterNum, the UI0142 format string receives the chapter number, and ". " plus
        /// the chapter name follows it. An unknown chapter returns an empty string.
        /// </summary>
        public string GetChapterName(short chapterID, bool addChapterNum = true)
        {
            if (!this.m_dictChapterInfo.ContainsKey(chapterID))
            {
                return string.Empty;
            }
            string str = this.m_dictChapterInfo[chapterID].m_strName;
            if (addChapterNum)
            {
                str = STR.Get("UI0142", new object[] { chapterID.ToString() }) + ". " + str;
            }
            return str;
        }

        /// <summary>
        /// Walks the dungeons in enumeration order and keeps the last key of the same type that is
        /// below sDunID, stopping at the first key at or above it. With same-type IDs 101, 102 and
        /// 103, asking for 103 gives 102. If sDunID comes first of its type, the method returns
        /// true and leaves sPreviousDunID as the caller set it.
        /// </summary>
        public bool GetPreviousDunID(short sDunID, ref short sPreviousDunID)
        {
            if (!this.m_dictDunInfo.ContainsKey((JShort)sDunID))
            {
                return false;
            }
            byte num = this.m_dictDunInfo[(JShort)sDunID].m_byDunType;
            foreach (KeyValuePair<JShort, JDictDungeonInfo> pair in this.m_dictDunInfo)
            {
                if (num == pair.Value.m_byDunType)
                {
                    if (((short)pair.Key) >= sDunID)
                    {
                        // Stopping here assumes that dungeons of one type are enumerated in
                        // ascending ID order.
                        break;
                    }
                    sPreviousDunID = (short)pair.Key;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns -1 for an unknown dungeon; otherwise returns the monster group ID converted to
        /// short.
        /// </summary>
        public short GetMonsterGroup(short sDunID)
        {
            JDictDungeonInfo info = new JDictDungeonInfo();
            if (!this.GetDictDuneonInfo(sDunID, ref info))
            {
                return -1;
            }
            return (short)info.m_sMonGroupID;
        }

        /// <summary>
        /// The chapter ID is a byte here and is widened to compare with the stored short chapter
        /// ID; the result follows enumeration order.
        /// </summary>
        public List<short> GetListDunID(byte byChapterID, EDunType eType)
        {
            List<short> list = new List<short>();
            foreach (KeyValuePair<JShort, JDictDungeonInfo> pair in this.m_dictDunInfo)
            {
                if ((pair.Value.m_sChapterID == byChapterID) && (pair.Value.m_byDunType == ((byte)eType)))
                {
                    list.Add((short)pair.Key);
                }
            }
            return list;
        }

        public bool IsEliteDungeon(short sDunID)
        {
            JDictDungeonInfo info = new JDictDungeonInfo();
            this.GetDictDuneonInfo(sDunID, ref info);
            // Type byte 2 counts as elite here, the same byte that GetChapterRewardInfo maps to
            // the elite rewards.
            return (info.m_byDunType == 2);
        }

        public bool IsInChapter(short dunID, short chapterID)
        {
            if (!this.m_dictDunInfo.ContainsKey((JShort)dunID))
            {
                return false;
            }
            return (this.m_dictDunInfo[(JShort)dunID].m_sChapterID == chapterID);
        }

        /// <summary>
        /// The first loop reads index 0 with dungeon columns and the second reads index 1 with
        /// chapter columns, so both sheets have to come back in the order they were added.
        /// </summary>
        protected override IEnumerator LoadData()
        {
            List<List<Dictionary<string, string>>> dicRowData = new List<List<Dictionary<string, string>>>();
            List<string> listFileName = new List<string>();
            listFileName.Add("xls.Dungeon");
            listFileName.Add("xls.Chapter");
            if (!base.GetDictRowData(listFileName, ref dicRowData))
            {
                yield break;
            }
            foreach (Dictionary<string, string> dictionary in dicRowData[0])
            {
                JDictDungeonInfo info = new JDictDungeonInfo();
                base.GetData(dictionary, "DunID", ref info.m_sDunID);
                base.GetData(dictionary, "DunType", ref info.m_byDunType);
                base.GetData(dictionary, "DunName", ref info.m_strDunName, true);
                base.GetData(dictionary, "Background", ref info.m_strBackground, false);
                base.GetData(dictionary, "Gogi", ref info.m_sGogi);
                base.GetData(dictionary, "Gold", ref info.m_nGold);
                base.GetData(dictionary, "RandomBoxID", ref info.m_sRandomBoxID);
                base.GetData(dictionary, "UnitExp", ref info.m_nUnitExp);
                base.GetData(dictionary, "ChapterID", ref info.m_sChapterID);
                base.GetData(dictionary, "OrderInChapter", ref info.m_sOrderInChapter);
                base.GetData(dictionary, "MonGroup", ref info.m_sMonGroupID);
                base.GetData(dictionary, "DunDesc", ref info.m_strDunDesc, true);
                base.GetData(dictionary, "Level", ref info.m_nLv);
                base.GetData(dictionary, "MonsterGrade", ref info.m_byMonsterGrade);
                base.GetData(dictionary, "AbilityRatio", ref info.m_fAbilityRatio);
                base.GetData(dictionary, "CooltimeRatio", ref info.m_fCooltimeRatio);
                base.GetData(dictionary, "abStateRatio", ref info.m_fAbnormalRatio);
                base.GetData(dictionary, "SweepItem", ref info.m_sSweepRewardID);
                base.GetData(dictionary, "SweepCount", ref info.m_fSweepRewardCount);
                base.GetData(dictionary, "FieldEffect", ref info.m_sFieldEffID);
                // A Background of "0" is stored as an empty string.
                if (info.m_strBackground == "0")
                {
                    info.m_strBackground = string.Empty;
                }
                this.m_dictDunInfo.Add(info.m_sDunID, info);
                // Only raises the maximum, so a chapter ID of 0 or below never lowers it.
                if (this.m_sMaxChapterID < info.m_sChapterID)
                {
                    this.m_sMaxChapterID = info.m_sChapterID;
                }
                if (Dict.YieldTick())
                {
                    yield return null;
                }
            }
            foreach (Dictionary<string, string> dictionary2 in dicRowData[1])
            {
                JDictChapterInfo info2 = new JDictChapterInfo();
                base.GetData(dictionary2, "ChapterID", ref info2.m_sChapterID);
                base.GetData(dictionary2, "ReqLevel", ref info2.m_nReqLevel);
                base.GetData(dictionary2, "Name", ref info2.m_strName, true);
                base.GetData(dictionary2, "Desc", ref info2.m_strDesc, true);
                // Reads the columns with suffixes 1 to 3 (for example NorType1, NorID1, NorCnt1).
                // Each index adds one entry to each of the three reward tables, so every chapter
                // ends up with keys 1, 2 and 3 in all of them.
                byte index = 1;
                while (index <= 3)
                {
                    JClass.JRewardInfo info3 = new JClass.JRewardInfo();
                    base.GetData(dictionary2, "NorType" + index, ref info3.m_byRewardType);
                    base.GetData(dictionary2, "NorID" + index, ref info3.m_sRewardID);
                    base.GetData(dictionary2, "NorCnt" + index, ref info3.m_nRewardValue);
                    info2.m_dicNormalReward.Add(index, info3);
                    JClass.JRewardInfo info4 = new JClass.JRewardInfo();
                    base.GetData(dictionary2, "EliteType" + index, ref info4.m_byRewardType);
                    base.GetData(dictionary2, "EliteID" + index, ref info4.m_sRewardID);
                    base.GetData(dictionary2, "EliteCnt" + index, ref info4.m_nRewardValue);
                    info2.m_dicEliteReward.Add(index, info4);
                    JClass.JRewardInfo info5 = new JClass.JRewardInfo();
                    base.GetData(dictionary2, "HellType" + index, ref info5.m_byRewardType);
                    base.GetData(dictionary2, "HellID" + index, ref info5.m_sRewardID);
                    base.GetData(dictionary2, "HellCnt" + index, ref info5.m_nRewardValue);
                    info2.m_dicHellReward.Add(index, info5);
                    index = (byte) (index + 1);
                }
                this.m_dictChapterInfo.Add(info2.m_sChapterID, info2);
                if (Dict.YieldTick())
                {
                    yield return null;
                }
            }
            this.success = true;
        }

        /// <summary>
        /// The total element count for the two sheets together: the dungeon count plus the chapter
        /// count.
        /// </summary>
        protected override int GetNumElement()
        {
            return (this.m_dictDunInfo.Count + this.m_dictChapterInfo.Count);
        }
    }

    public class JDictDungeonInfo
    {
        public JShort m_sDunID;
        public byte m_byDunType;
        public string m_strDunName;
        public string m_strBackground;
        public short m_sGogi;
        public int m_nGold;
        public short m_sRandomBoxID;
        public int m_nUnitExp;
        public short m_sChapterID;
        public short m_sOrderInChapter;
        public JShort m_sMonGroupID;
        public string m_strDunDesc;
        public JInt m_nLv;
        public JByte m_byMonsterGrade;
        public short m_sSweepRewardID;
        public float m_fSweepRewardCount;
        public JFloat m_fAbilityRatio;
        public JFloat m_fCooltimeRatio;
        public JFloat m_fAbnormalRatio;
        public JShort m_sFieldEffID;

        /// <summary>
        /// Sets the defaults a new entry starts from: ID and random box -1, level and monster grade
        /// 1, and the three ratios and the sweep count 1.
        /// </summary>
        public JDictDungeonInfo()
        {
            this.m_sDunID = (JShort)(short)(-1);
            this.m_byDunType = 0;
            this.m_strDunName = string.Empty;
            this.m_strBackground = string.Empty;
            this.m_sGogi = 0;
            this.m_nGold = 0;
            this.m_sRandomBoxID = -1;
            this.m_nUnitExp = 0;
            this.m_sChapterID = 0;
            this.m_sOrderInChapter = 0;
            this.m_sMonGroupID = (JShort)(short)0;
            this.m_strDunDesc = string.Empty;
            this.m_nLv = (JInt)1;
            this.m_byMonsterGrade = (JByte)(byte)1;
            this.m_sSweepRewardID = 0;
            this.m_fSweepRewardCount = 1f;
            this.m_fAbilityRatio = (JFloat)1f;
            this.m_fCooltimeRatio = (JFloat)1f;
            this.m_fAbnormalRatio = (JFloat)1f;
        }

        public EDunType m_eDunType
        {
            get
            {
                return (EDunType)this.m_byDunType;
            }
        }
    }

    public class JDictChapterInfo
    {
        public short m_sChapterID;
        public int m_nReqLevel;
        public string m_strName;
        public string m_strDesc;
        /// <summary>
        /// These three reward tables are indexed by the slot number 1 to 3 that
        /// GetChapterRewardInfo receives.
        /// </summary>
        public Dictionary<byte, JClass.JRewardInfo> m_dicNormalReward = new Dictionary<byte, JClass.JRewardInfo>();
        public Dictionary<byte, JClass.JRewardInfo> m_dicEliteReward = new Dictionary<byte, JClass.JRewardInfo>();
        public Dictionary<byte, JClass.JRewardInfo> m_dicHellReward = new Dictionary<byte, JClass.JRewardInfo>();
    }
}
