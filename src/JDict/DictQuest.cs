/*
 * Builds quest definitions from the "xls.Quest" rows, where each row describes one step of a
 * quest. Rows that share a QuestID merge into one JDictQuestInfo, and their steps are keyed by
 * step number. The first row of a quest sets the quest-level fields, and every later row must
 * repeat the daily flag, goal type and progress type. A mismatch, an out-of-range goal type or a
 * repeated step stops loading with success unset, and rows added before that point stay in the
 * tables. Lookups go by quest ID through m_dictQuest.
 */
using System.Collections.Generic;

namespace JDict
{
    /// <summary>
    /// One step of a quest, taken from a single row. Its reward list holds exactly three entries
    /// once loaded.
    /// </summary>
    public class JDictQuestStepInfo
    {
        public byte                 m_byStep;
        public string               m_strQuestName;
        public string               m_strQuestDesc;
        public int                  m_nGoalValue1;
        public int                  m_nGoalValue2;
        public List<JClass.JRewardInfo> m_listRewardInfo;

        public JDictQuestStepInfo()
        {
            m_byStep    = 0;
            m_strQuestName = string.Empty;
            m_strQuestDesc = string.Empty;
            m_nGoalValue1   = 0;
            m_nGoalValue2 = 0;

            m_listRewardInfo    = new List<JClass.JRewardInfo>();
        }
    }

    /// <summary>
    /// Fields shared by all steps of a quest. The constructor defaults mark an unset ID as -1 and a
    /// minimum level of 1.
    /// </summary>
    public class JDictQuestInfo
    {
        public short                            m_sQuestID;
        public bool                             m_bDailyQuest;
        public byte                             m_byGoalType;
        public byte                             m_byProgType;
        public short                            m_sLimitLv;
        public byte                             m_byLimitContentType;
        public Dictionary<byte, JDictQuestStepInfo>  m_dictStep;

        public JDictQuestInfo()
        {
            m_sQuestID  = -1;
            m_bDailyQuest = false;
            m_byGoalType = 0;
            m_byProgType = 0;
            m_byLimitContentType = 0;
            m_sLimitLv = 1;

            m_dictStep  = new Dictionary<byte, JDictQuestStepInfo>();
        }
    }

    public class DictQuest : JDict.Dict
    {
        // 퀘스트정보(QuestID)
        public Dictionary<short, JDictQuestInfo> m_dictQuest = new Dictionary<short, JDictQuestInfo>();
        /// <summary>
        /// Gets the quest appended once per row, so a quest with three steps appears three times
        /// here; GetNumElement therefore counts rows, not quests.
        /// </summary>
        public List<JDictQuestInfo> m_listQuest = new List<JDictQuestInfo>();

        public DictQuest() 
		{
            // Registers the quest text file in m_listTextFileName alongside the "xls.Quest" table.
            m_listTextFileName.Add("Text_Quest_loc_Kor");
		}

        protected override int GetNumElement()
        {
            return m_listQuest.Count;
        }

        protected override System.Collections.IEnumerator LoadData()
        {
            List<List<Dictionary<string, string>>> dicRowData = new List<List<Dictionary<string, string>>>();
            List<string> listFileName = new List<string>();

            listFileName.Add("xls.Quest");

            if( !GetDictRowData(listFileName, ref dicRowData) )
                yield break;

            foreach( var iter in dicRowData[0] )
            {
                short                   sQuestID        = -1;
                JDictQuestInfo          jInfo           = null;        // 퀘스트 정보

                GetData(iter, "QuestID", ref sQuestID);
                JDictQuestInfo jOutValue = null;
                // A later row for an already-seen quest only checks the shared fields; its LimitLv
                // and LimitContentType columns are ignored, and the first row's values stay.
                if (m_dictQuest.TryGetValue(sQuestID, out jOutValue))
                {
                    jInfo = jOutValue;
                   
                    // 공통 부분이 틀리면 강제 배드
                    bool bDailyQuest = false;
                    GetData(iter, "IsDailyQuest", ref bDailyQuest);
                    if( jInfo.m_bDailyQuest != bDailyQuest )
                    {
                        // Ending here leaves success unset and skips all remaining rows.
                        yield break;
                    }

                    byte byGoalType = 0;
                    GetData(iter, "GoalType", ref byGoalType);
                    if( jInfo.m_byGoalType != byGoalType )
                    {
                        yield break;
                    }

                    byte byProgType = 0;
                    GetData(iter, "ProgType", ref byProgType);
                    if( jInfo.m_byProgType != byProgType )
                    {
                        yield break;
                    }
                }
                else
                {
                    jInfo = new JDictQuestInfo();
                    jInfo.m_sQuestID = sQuestID;
                    GetData(iter, "IsDailyQuest", ref jInfo.m_bDailyQuest);
                    GetData(iter, "GoalType", ref jInfo.m_byGoalType);
                    GetData(iter, "ProgType", ref jInfo.m_byProgType);
                    GetData(iter, "LimitLv", ref jInfo.m_sLimitLv);
                    GetData(iter, "LimitContentType", ref jInfo.m_byLimitContentType);
                    // The goal type is range-checked only on the first row; later rows must equal
                    // it, so every stored goal type is below eMax.
                    if( jInfo.m_byGoalType >= (byte)EQuestGoalType.eMax )
                    {
                        // 없는 타입이면 강제 배드
                        yield break;
                    }

                    // The quest is registered before its first step is validated, so a
                    // duplicate-step stop can leave it in m_dictQuest.
                    m_dictQuest.Add(sQuestID, jInfo);
                }

                // 단계 정보 까지 얻어낸다
                byte byStep = 0;
                GetData(iter, "QuestStep", ref byStep);

                // 이미 있는 단계면 나가자
                if( jInfo.m_dictStep.ContainsKey(byStep) )
                {
                    yield break;
                }

                JDictQuestStepInfo      jStepInfo       = new JDictQuestStepInfo();
                jStepInfo.m_byStep = byStep;
                GetData(iter, "QuestName", ref jStepInfo.m_strQuestName,  true);
                GetData(iter, "QuestDesc", ref jStepInfo.m_strQuestDesc,  true);
                GetData(iter, "Value1", ref jStepInfo.m_nGoalValue1);
                GetData(iter, "Value2", ref jStepInfo.m_nGoalValue2);
                
                // Reads reward slots 1 to 3 from suffixed columns such as "RewardType2". Every
                // slot is added even when its columns are empty, which keeps the list at three
                // entries.
                for( byte byIdx = 1; byIdx <= 3; ++byIdx )
                {
                    JClass.JRewardInfo jRewardInfo  = new JClass.JRewardInfo();
                    GetData(iter, "RewardType" + byIdx.ToString(), ref jRewardInfo.m_byRewardType);
                    GetData(iter, "RewardID" + byIdx.ToString(), ref jRewardInfo.m_sRewardID);
                    GetData(iter, "RewardValue" + byIdx.ToString(), ref jRewardInfo.m_nRewardValue);
                    jStepInfo.m_listRewardInfo.Add( jRewardInfo );
                }

                // The step is stored in the shared JDictQuestInfo, so it is visible through
                // m_dictQuest as well as m_listQuest.
                jInfo.m_dictStep.Add( byStep, jStepInfo );
                m_listQuest.Add(jInfo);

                if( YieldTick() ) yield return null;
            }

            success = true;
        }

        /// <summary>
        /// Returns null for an unknown ID.
        /// </summary>
        public JDictQuestInfo GetQuestInfo(short sQuestID)
        {
            JDictQuestInfo       jOutValue      = null;

            // from Dictionary - 정상이라면 완전 탐색 돌 필요 없이 결과 나올여
            m_dictQuest.TryGetValue( sQuestID, out jOutValue );

            return jOutValue;
        }

        /// <summary>
        /// Returns eMax for an unknown ID. Loading rejects goal types of eMax or above, so eMax
        /// never comes from a stored quest.
        /// </summary>
        public EQuestGoalType QuestGoalTypeGet(short sQuestID)
        {
            JDictQuestInfo jOutValue = new JDictQuestInfo();

            if (m_dictQuest.TryGetValue(sQuestID, out jOutValue) == false)
            {
                return EQuestGoalType.eMax;
            }

            return (EQuestGoalType)jOutValue.m_byGoalType;
        }

        /// <summary>
        /// An unknown ID gives false, the same answer as a quest that is not daily.
        /// </summary>
        public bool GetIsDailyQuest(short sQuestID)
        {
            JDictQuestInfo jOutValue;

            // from Dictionary - 정상이라면 완전 탐색 돌 필요 없이 결과 나올여
            if (m_dictQuest.TryGetValue(sQuestID, out jOutValue) == false)
                return false;

            return jOutValue.m_bDailyQuest;
        }
    }
}
