/*
 * Loads the raid, guild raid, guild raid level and world raid buff sheets into lookup tables, then
 * answers reward, cost and scaling queries from them. LoadData reads all four sheets in one
 * GetDictRowData call, indexed by eRaidFileType, and fills m_dictRaidList, m_dictGuildRaidList,
 * m_dictGuildRaidLv and m_jWorldRaidBuffInfo in that order. It sets success only after every sheet
 * has been read. Before that load each dictionary is empty and the buff info is null, so most
 * lookups fall back to null, zero, false or -1. Guild raid queries combine a raid row with a level
 * row: the level supplies a ratio that scales the raid's base count, cost or reward.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace JDict
{
    // 낙원 컨텐츠에 대한 정보
    public class DictRaid : Dict
    {
        /// <summary>
        /// Each WorldRaidBuff row overwrites this field, so it holds the last row read. It stays
        /// null until LoadData reads at least one row, and both buff calculations return 0 while it
        /// is null.
        /// </summary>
        private JDictWorldRaidBuffInfo m_jWorldRaidBuffInfo = null;     // 낙원 시스템 세계의 버프

        /// <summary>
        /// Keyed by RaidID. Dictionary.Add throws on a duplicate ID, which ends LoadData before
        /// success is set.
        /// </summary>
        public Dictionary<short, JDictRaidInfo> m_dictRaidList = new Dictionary<short, JDictRaidInfo>();                        // 낙원 기획서 정보들
        public Dictionary<short, JDictGuildRaidInfo> m_dictGuildRaidList = new Dictionary<short, JDictGuildRaidInfo>();         // 유적토벌 기획서 정보들
        /// <summary>
        /// Keyed by Lv. GetGuildRaidMaxDunCnt, GetGuildRaidOpenCost and GetGuildRaidReward look
        /// levels up here to get their ratios.
        /// </summary>
        public Dictionary<short, JDictGuildRaidLvInfo> m_dictGuildRaidLv = new Dictionary<short, JDictGuildRaidLvInfo>();       // 유적토벌 레벨별 정보들

        // Index of each sheet in dicRowData, in the order LoadData lists them.
        public enum eRaidFileType { Raid, GuildRaid, GuildRaidLevel, WorldRaidBuff }

        /// <summary>
        /// Largest RaidID among GuildRaid rows. It starts at 0, so it stays 0 if every ID is zero
        /// or negative; for example, IDs 3, 7 and 5 leave 7.
        /// </summary>
        public short m_sMaxGuildRaidID = 0;
        /// <summary>
        /// First nonzero Lv in GuildRaidLevel sheet order, not necessarily the smallest. For
        /// example, rows with Lv 0, 4 and 2 give 4.
        /// </summary>
        public short m_sStartGuildRaidLv = 0;

        /// <summary>
        /// 생성자
        /// </summary>
        public DictRaid()
        {
            m_listTextFileName.Add("Text_Raid_loc_Kor");           
        }

        /// <summary>
        /// 로딩해야할 전체 갯수를 리턴
        /// </summary>
        /// <returns></returns>
        protected override int GetNumElement()
        {
            // Counts loaded entries, with the single world buff counted as one when present. For
            // example, 10 raids, 4 guild raids, 20 levels and a buff give 35.
            return m_dictRaidList.Count + m_dictGuildRaidList.Count + m_dictGuildRaidLv.Count + (m_jWorldRaidBuffInfo == null ? 0 : 1);
        }

        /// <summary>
        /// 데이터 로딩
        /// </summary>
        /// <returns></returns>
        protected override IEnumerator LoadData()
        {
            // GetDictRowData fills one row list per file name, in the order of listFileName, so
            // the Add order below must match the eRaidFileType values used to index dicRowData.
            List<List<Dictionary<string, string>>> dicRowData = new List<List<Dictionary<string, string>>>();
            List<string> listFileName = new List<string>();
            listFileName.Add("xls.Raid");
            listFileName.Add("xls.GuildRaid");
            listFileName.Add("xls.GuildRaidLevel");
            listFileName.Add("xls.WorldRaidBuff");

            // If the sheets cannot be read, the coroutine ends here with success still unset and
            // every table empty.
            if (false == GetDictRowData(listFileName, ref dicRowData))
            {
                yield break;
            }

            // Raid

            JDictRaidInfo jRaidInfo = null;
            foreach (Dictionary<string, string> dictRaidData in dicRowData[(int)eRaidFileType.Raid])
            {
                // A new object is made for every row because each one is stored by reference in
                // m_dictRaidList.
                jRaidInfo = new JDictRaidInfo();
                                      
                GetData(dictRaidData, "RaidID", ref jRaidInfo.m_sRaidID);

                GetData(dictRaidData, "RaidLv", ref jRaidInfo.m_byRaidLv);

                GetData(dictRaidData, "RaidGrade", ref jRaidInfo.m_byRaidGrade);

                GetData(dictRaidData, "AttackRatio", ref jRaidInfo.m_fAtkRatio);

                GetData(dictRaidData, "HPRatio", ref jRaidInfo.m_fMaxHPRatio);

                GetData(dictRaidData, "CooltimeRatio", ref jRaidInfo.m_fCooltimeRatio);

                GetData(dictRaidData, "abStateRatio", ref jRaidInfo.m_fAbStateRatio);

                GetData(dictRaidData, "RaidDunID", ref jRaidInfo.m_sDunID);

                GetData(dictRaidData, "RaidBossID", ref jRaidInfo.m_sBossID);

                GetData(dictRaidData, "RewardRandomBoxID", ref jRaidInfo.m_sRewardRandomBoxID);

                GetData(dictRaidData, "RewardGold", ref jRaidInfo.m_nRewardGold);

                GetData(dictRaidData, "BossType", ref jRaidInfo.m_strBossType, true);

                GetData(dictRaidData, "BossHint", ref jRaidInfo.m_strBossHint, true);

                GetData(dictRaidData, "BossFullImage", ref jRaidInfo.m_strBossImage, false);

                GetData(dictRaidData, "MinRaidID", ref jRaidInfo.m_sMinRaidID);

                GetData(dictRaidData, "MaxRaidID", ref jRaidInfo.m_sMaxRaidID);

                GetData(dictRaidData, "GradeName", ref jRaidInfo.m_strGradeName, true);
                

                // A duplicate RaidID throws here and stops the load.
                m_dictRaidList.Add(jRaidInfo.m_sRaidID, jRaidInfo);

                // Whenever YieldTick returns true, the coroutine gives up the frame, which spreads
                // a large sheet over several frames.
                if (YieldTick())
                    yield return null;
            }

            // GuildRaid
            foreach (Dictionary<string, string> dictRaidData in dicRowData[(int)eRaidFileType.GuildRaid])
            {
                // Each GuildRaid row becomes one JDictGuildRaidInfo. BossFieldEff is read here for
                // the boss stage and again per dungeon as BossFieldEff1 to BossFieldEff4 below.
                JDictGuildRaidInfo jGuildRaidInfo = new JDictGuildRaidInfo();

                GetData(dictRaidData, "RaidID", ref jGuildRaidInfo.m_sRaidID);
                GetData(dictRaidData, "Pattern", ref jGuildRaidInfo.m_byRaidPattern);
                GetData(dictRaidData, "DunProgressTime", ref jGuildRaidInfo.m_sDunProgressTime);
                GetData(dictRaidData, "DunContributionPt", ref jGuildRaidInfo.m_nContributionPt_Dun);
                GetData(dictRaidData, "BossContributionPt", ref jGuildRaidInfo.m_nContributionPt_Boss);
                GetData(dictRaidData, "BossID", ref jGuildRaidInfo.m_sBossID);
                GetData(dictRaidData, "BossDunID", ref jGuildRaidInfo.m_sBossDunID);
                GetData(dictRaidData, "BossFieldEff", ref jGuildRaidInfo.m_sBossFieldEffID);

                GetData(dictRaidData, "OpenDonatePt", ref jGuildRaidInfo.m_nOpenDonatePt);
                // The RewardDonatePt column is stored in m_nRewardGuildWarPt, the base value that
                // GetGuildRaidReward scales by level.
                GetData(dictRaidData, "RewardDonatePt", ref jGuildRaidInfo.m_nRewardGuildWarPt);
                GetData(dictRaidData, "Desc", ref jGuildRaidInfo.m_strDesc, true);

                GetData(dictRaidData, "BossType", ref jGuildRaidInfo.m_strBossType, true);
                GetData(dictRaidData, "BossHint", ref jGuildRaidInfo.m_strBossHint, true);
                GetData(dictRaidData, "BossImg", ref jGuildRaidInfo.m_strBossImg, false);

                // Reads the numbered column sets DunID1/PlayCnt1/FieldEff1/BossFieldEff1 through
                // index 4. The loop runs exactly four times with no check for blank columns, so
                // every guild raid row adds four dungeon entries.
                int nRepeatIndex = 1;
                while (true)
                {
                    JDictGuildRaidDunInfo jDunInfo = new JDictGuildRaidDunInfo();

                    GetData(dictRaidData, "DunID" + nRepeatIndex.ToString(), ref jDunInfo.m_sDunID);
                    GetData(dictRaidData, "PlayCnt" + nRepeatIndex.ToString(), ref jDunInfo.m_byPlayCnt);
                    GetData(dictRaidData, "FieldEff" + nRepeatIndex.ToString(), ref jDunInfo.m_sFieldEffID);
                    GetData(dictRaidData, "BossFieldEff" + nRepeatIndex.ToString(), ref jDunInfo.m_sBossFieldEffID);

                    jGuildRaidInfo.m_listDunInfo.Add(jDunInfo);

                    nRepeatIndex++;

                    // max 4개
                    if (nRepeatIndex > 4)
                        break;
                }

                // A duplicate guild RaidID throws here, before m_sMaxGuildRaidID is updated.
                m_dictGuildRaidList.Add(jGuildRaidInfo.m_sRaidID, jGuildRaidInfo);

                if (m_sMaxGuildRaidID < jGuildRaidInfo.m_sRaidID)
                    m_sMaxGuildRaidID = jGuildRaidInfo.m_sRaidID;

                if (YieldTick())
                    yield return null;
            }

            //GuildRaidLevel
            foreach (Dictionary<string, string> dictRaidData in dicRowData[(int)eRaidFileType.GuildRaidLevel])
            {
                JDictGuildRaidLvInfo jGuildRaidLvInfo = new JDictGuildRaidLvInfo();

                GetData(dictRaidData, "Lv", ref jGuildRaidLvInfo.m_sLv);
                GetData(dictRaidData, "Name", ref jGuildRaidLvInfo.m_strName, true);
                GetData(dictRaidData, "AttackRatio", ref jGuildRaidLvInfo.m_fAtkRatio);
                GetData(dictRaidData, "HPRatio", ref jGuildRaidLvInfo.m_fMaxHPRatio);
                GetData(dictRaidData, "CooltimeRatio", ref jGuildRaidLvInfo.m_fCooltimeRatio);
                GetData(dictRaidData, "HPLines", ref jGuildRaidLvInfo.m_nHPLines);
                GetData(dictRaidData, "abStateRatio", ref jGuildRaidLvInfo.m_fAbStateRatio);
                GetData(dictRaidData, "MaxDunCntRatio", ref jGuildRaidLvInfo.m_fMaxDunCntRatio);
                GetData(dictRaidData, "MaxOpenRatio", ref jGuildRaidLvInfo.m_fMaxOpenRatio);
                GetData(dictRaidData, "MaxRewardRatio", ref jGuildRaidLvInfo.m_fMaxRewardRatio);
                GetData(dictRaidData, "LimitGuildLv", ref jGuildRaidLvInfo.m_byLimitGuildLv);
                GetData(dictRaidData, "DunType", ref jGuildRaidLvInfo.m_byDunType);
                GetData(dictRaidData, "OnePlayMaxBossDmgRate", ref jGuildRaidLvInfo.m_fOnePlayMaxBossDmgRate);

                // A duplicate Lv throws on Add.
                m_dictGuildRaidLv.Add(jGuildRaidLvInfo.m_sLv, jGuildRaidLvInfo);

                // Only the first nonzero Lv sets this. If the first row has Lv 0, the next row's
                // Lv is taken instead.
                if (m_sStartGuildRaidLv == 0)
                    m_sStartGuildRaidLv = jGuildRaidLvInfo.m_sLv;

                if (YieldTick())
                    yield return null;
            }

            // Only the last row of the WorldRaidBuff sheet survives, because each iteration
            // replaces m_jWorldRaidBuffInfo.
            foreach (Dictionary<string, string> dictRaidData in dicRowData[(int)eRaidFileType.WorldRaidBuff])
            {
                JDictWorldRaidBuffInfo jWorldRaidBuffInfo = new JDictWorldRaidBuffInfo();

                GetData(dictRaidData, "AddRatio", ref jWorldRaidBuffInfo.m_fAddRatio);
                GetData(dictRaidData, "MaxDonate", ref jWorldRaidBuffInfo.m_nMaxDonate);
                
                GetData(dictRaidData, "Name", ref jWorldRaidBuffInfo.m_strName, true);
                GetData(dictRaidData, "Desc", ref jWorldRaidBuffInfo.m_strDesc, true);
                GetData(dictRaidData, "EffDesc", ref jWorldRaidBuffInfo.m_strEffDesc, true);

                m_jWorldRaidBuffInfo = jWorldRaidBuffInfo;

                if (YieldTick())
                    yield return null;
            }

            // This is reached only when all four sheets have been walked without an exception or
            // early exit.
            success = true;
        }

        /// <summary>
        /// 낙원 컨텐츠 정보 가져오기
        /// </summary>
        /// <param name="sRaidID"></param>
        /// <returns></returns>
        public JDictRaidInfo GetRaidInfo(short sRaidID)
        {
            // TryGetValue leaves jInfo null on a miss, so an unknown ID returns null.
            JDictRaidInfo jInfo = null;
            m_dictRaidList.TryGetValue(sRaidID, out jInfo);
            return jInfo;
        }

        /// <summary>
        /// 낙원 컨텐츠 보상목록 ID 가져오기      
        /// </summary>
        /// <param name="sRaidID"></param>
        /// <returns></returns>
        public short GetRaidRewardID(short sRaidID)
        {
            // Returns -1 rather than a box ID when the raid is unknown.
            JDictRaidInfo jInfo = GetRaidInfo(sRaidID);
            if (jInfo == null)
                return -1;

            return jInfo.m_sRewardRandomBoxID;
        }

        /// <summary>
        /// 보상받을 아이템 갯수, 코인 갯수
        /// </summary>
        /// <param name="sRaidID"></param>
        /// <param name="sRandomBoxID"></param>
        /// <param name="nGetGold"></param>
        /// <returns></returns>
        public bool GetRaidReward(short sRaidID, ref short sRandomBoxID, ref int nGetGold)
        {
            // On false, the ref arguments keep the values the caller passed in.
            JDictRaidInfo jInfo = GetRaidInfo(sRaidID);
            if (jInfo == null)
                return false;

            sRandomBoxID = jInfo.m_sRewardRandomBoxID;
            nGetGold = jInfo.m_nRewardGold;

            return true;
        }

        /// <summary>
        /// 낙원 컨텐츠 정보 가져오기
        /// </summary>
        /// <param name="sRaidID"></param>
        /// <returns></returns>
        public JDictGuildRaidInfo GetGuildRaidInfo(short sRaidID)
        {
            JDictGuildRaidInfo jInfo = null;
            m_dictGuildRaidList.TryGetValue(sRaidID, out jInfo);
            return jInfo;
        }

        /// <summary>
        /// Builds a new list of each dungeon entry's DunID in column order, then appends the boss
        /// dungeon last. An unknown raid gives a new empty list, never null.
        /// </summary>
        public List<short> GetlistRaidDunID(short sRaidID)
        {
            JDictGuildRaidInfo jRaidInfo = GetGuildRaidInfo(sRaidID);
            if (jRaidInfo == null)
                return new List<short>();

            List<short> listRtn = new List<short>();

            for (int i = 0; i < jRaidInfo.m_listDunInfo.Count; ++i)
                listRtn.Add(jRaidInfo.m_listDunInfo[i].m_sDunID);

            listRtn.Add(jRaidInfo.m_sBossDunID);
            return listRtn;
        }

        /// <summary>
        /// 낙원 레벨별 정보 가져오기
        /// </summary>
        /// <param name="sLv"></param>
        /// <returns></returns>
        public JDictGuildRaidLvInfo GetGuildRaidLvInfo(short sLv)
        {
            JDictGuildRaidLvInfo jInfo = null;
            m_dictGuildRaidLv.TryGetValue(sLv, out jInfo);
            return jInfo;
        }

        /// <summary>
        /// Scales the matching dungeon's PlayCnt by the level's MaxDunCntRatio, truncates the
        /// result, and raises a zero to 1. For example, PlayCnt 3 × 0.5 = 1.5 gives 1, and 3 × 0.2
        /// = 0.6 gives 0, then 1. An unknown level leaves the ratio at 0, so a found dungeon still
        /// gives 1. An unknown raid, or a dungeon ID not in its list, gives 0.
        /// </summary>
        public byte GetGuildRaidMaxDunCnt(short sRaidID, short sDunID, short sLv)
        {
            byte byCnt = 0;
            float fRatio = 0f;

            JDictGuildRaidLvInfo jLvInfo = GetGuildRaidLvInfo(sLv);
            if (jLvInfo != null)
                fRatio = jLvInfo.m_fMaxDunCntRatio;

            JDictGuildRaidInfo jRaidInfo = GetGuildRaidInfo(sRaidID);
            if (jRaidInfo == null)
                return byCnt;

            for (int i = 0; i < jRaidInfo.m_listDunInfo.Count; ++i)
            {
                if (jRaidInfo.m_listDunInfo[i].m_sDunID != sDunID)
                    continue;

                byCnt = (byte)(jRaidInfo.m_listDunInfo[i].m_byPlayCnt * fRatio);
                if (byCnt == 0)
                    byCnt = 1;
                break;
            }
            return byCnt;
        }

        /// <summary>
        /// Multiplies the raid's OpenDonatePt by the level's MaxOpenRatio and truncates toward
        /// zero; for example, 1000 × 0.75 gives 750. Returns 0 when either the level or the raid is
        /// unknown.
        /// </summary>
        public int GetGuildRaidOpenCost(short sRaidID, short sLv)
        {
            int nCost = 0;
            float fVal = 0f;

            JDictGuildRaidLvInfo jLvInfo = GetGuildRaidLvInfo(sLv);
            if (jLvInfo == null)
                return nCost;

            fVal = jLvInfo.m_fMaxOpenRatio;

            JDictGuildRaidInfo jRaidInfo = GetGuildRaidInfo(sRaidID);
            if (jRaidInfo == null)
                return nCost;

            nCost = (int)(jRaidInfo.m_nOpenDonatePt * fVal);
            return nCost;
        }

        /// <summary>
        /// Scales the raid's reward points by MaxRewardRatio and rounds up to the next multiple of
        /// 100. For example, 1250 × 1.5 = 1875, divided by 100 is 18.75, the ceiling is 19, and the
        /// result is 1900. Returns 0 when the level or the raid is unknown.
        /// </summary>
        public int GetGuildRaidReward(short sRaidID, short sLv)
        {
            JDictGuildRaidLvInfo jLvInfo = GetGuildRaidLvInfo(sLv);
            if (jLvInfo == null)
                return 0;

            JDictGuildRaidInfo jRaidInfo = GetGuildRaidInfo(sRaidID);
            if (jRaidInfo == null)
                return 0;

            return (int)Math.Ceiling((double)(jRaidInfo.m_nRewardGuildWarPt * jLvInfo.m_fMaxRewardRatio / 100f)) * 100;
        }


        public JDictWorldRaidBuffInfo GetWorldRaidBuffInfo()
        {
            return m_jWorldRaidBuffInfo;
        }


        /// <summary>
        /// Returns the donation as a fraction of MaxDonate, computed in double. For example, 500 of
        /// 1000 gives 0.5. The value is not clamped, so 1500 of 1000 gives 1.5.
        /// </summary>
        public float GetWorldRaidBuffCalcVal(long nDonate)
        {
            if(m_jWorldRaidBuffInfo == null)
            {
                return 0.0f;
            }

            return (float)(((double)nDonate / (double)m_jWorldRaidBuffInfo.m_nMaxDonate));
        }

        /// <summary>
        /// Returns the multiplier 1 + fraction × AddRatio; for example, fraction 0.5 with AddRatio
        /// 0.2 gives 1.1. With no buff row it returns 0, not 1.
        /// </summary>
        public float GetWorldRaidAbilityRatio(long nDonate)
        {
            if(m_jWorldRaidBuffInfo == null)
            {
                return 0.0f;
            }
            return (1.0f + GetWorldRaidBuffCalcVal(nDonate) * m_jWorldRaidBuffInfo.m_fAddRatio);
        }

        public short GetRaidLvInfo(short sRaidID)
        {
            JDictRaidInfo jInfo = null;
            m_dictRaidList.TryGetValue(sRaidID, out jInfo);
            return jInfo.m_byRaidLv;
        }

        public short GetRaidGradeInfo(short sRaidID)
        {
            JDictRaidInfo jInfo = null;
            m_dictRaidList.TryGetValue(sRaidID, out jInfo);
            return jInfo.m_byRaidGrade;
        }
    }
}
