/*
 * Loads the RandomBox sheet into a table of boxes keyed by RandomBoxID, where each box holds its
 * list of possible rewards, and looks boxes up by ID. LoadData walks the rows, reads each box's
 * header columns, reads numbered reward column groups until one has reward type 0, and then stores
 * the box. success is set once every row is stored. The two info classes are holders whose
 * constructors start from -1 IDs, zero counts and an empty reward list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace JDict
{    
    /// <summary>
    /// 랜덤박스 보상 정보
    /// </summary>
    public class JDictRandomBoxRewardInfo
    {
        public byte          m_byRewardType;            // 보상 종류
        public short         m_sRewardID;               // 보상 id
        public float         m_fProb;                   // 확률
        public int           m_nMinCnt;                 // 최소 갯수
        public int           m_nMaxCnt;                 // 최대 갯수
        public bool          m_bIsNotify;               // 공지 표시 여부

        public JDictRandomBoxRewardInfo()
        {
            m_byRewardType = Convert.ToByte(ERandomBoxRewardType.eNone);
            m_sRewardID = -1;
            m_fProb = (float)0;
            m_nMinCnt = 0;
            m_nMaxCnt = 0;
            m_bIsNotify = false;
        }
    }

    /// <summary>
    /// 랜덤박스 정보
    /// </summary>
    public class JDictRandomBoxInfo
    {
        public short m_sRandomBoxID;                                               	// RandomBox ID
        public bool m_bProbSumIgnore;                                               // 합계99%강제 여부(RewardProb_1 값이 95 이하라면, 나머지 값을 99%까지 채울지 여부)

        public List<JDictRandomBoxRewardInfo> m_listRandomBoxRewardInfo;            // 랜덤박스 보상 정보

        public JDictRandomBoxInfo()
        {
            m_sRandomBoxID = -1;
            m_bProbSumIgnore = false;
            m_listRandomBoxRewardInfo = new List<JDictRandomBoxRewardInfo>();
        }
    }

    public class DictRandomBox : Dict
    {
        /// <summary>
        /// Keyed by RandomBoxID. Outside this class it is reached only through GetRandomBoxInfo.
        /// </summary>
        private Dictionary<short, JDictRandomBoxInfo> m_dictRandomBox = new Dictionary<short, JDictRandomBoxInfo>();

        /// <summary>
        /// 생성자
        /// </summary>
        public DictRandomBox()
        {

        }

        /// <summary>
        /// 로딩해야할 전체 갯수를 리턴
        /// </summary>
        /// <returns></returns>
        protected override int GetNumElement()
        {
            return m_dictRandomBox.Count;
        }

        /// <summary>
        /// 데이터 로딩
        /// </summary>
        /// <returns></returns>
        protected override IEnumerator LoadData()
        {
            List<List<Dictionary<string, string>>> dicRowData = new List<List<Dictionary<string, string>>>();
            List<string> listFileName = new List<string>();
            listFileName.Add("xls.RandomBox");


            if (false == GetDictRowData(listFileName, ref dicRowData))
            {
                yield break;
            }

            // Index 0 is the RandomBox sheet, the only file requested.
            foreach(Dictionary<string, string> dictRandomBoxData in dicRowData[0])
            {
                JDictRandomBoxInfo  jRandomBoxInfo = new JDictRandomBoxInfo();

                GetData(dictRandomBoxData, "RandomBoxID", ref jRandomBoxInfo.m_sRandomBoxID);
                GetData(dictRandomBoxData, "ProbSumIgnore", ref jRandomBoxInfo.m_bProbSumIgnore);

                // Reward groups use the suffixes _1, _2, and so on, with no upper bound. The loop
                // stops at the first index whose RewardType is 0 after the read, so a gap ends the
                // list: types in _1, _2 and _4 yield only two rewards.
                int nRepeatIndex = 1;
                while(true)
                {
                    JDictRandomBoxRewardInfo jRandomBoxRewardInfo = new JDictRandomBoxRewardInfo();

                    GetData(dictRandomBoxData, "RewardType_" + nRepeatIndex.ToString(), ref jRandomBoxRewardInfo.m_byRewardType);
                    // The type is a byte, so this test is true only for 0. The break also skips
                    // the rest of that group's columns.
                    if(jRandomBoxRewardInfo.m_byRewardType <= 0)
                        break;

                    GetData(dictRandomBoxData, "RewardID_" + nRepeatIndex.ToString(), ref jRandomBoxRewardInfo.m_sRewardID);
                    GetData(dictRandomBoxData, "RewardProb_" + nRepeatIndex.ToString(), ref jRandomBoxRewardInfo.m_fProb);
                    GetData(dictRandomBoxData, "MinCnt_" + nRepeatIndex.ToString(), ref jRandomBoxRewardInfo.m_nMinCnt);
                    GetData(dictRandomBoxData, "MaxCnt_" + nRepeatIndex.ToString(), ref jRandomBoxRewardInfo.m_nMaxCnt);
                    GetData(dictRandomBoxData, "Notify_" + nRepeatIndex.ToString(), ref jRandomBoxRewardInfo.m_bIsNotify);

                    jRandomBoxInfo.m_listRandomBoxRewardInfo.Add(jRandomBoxRewardInfo);

                    ++nRepeatIndex;
                }

                // A duplicate RandomBoxID throws on Add and ends the load before success is set.
                m_dictRandomBox.Add(jRandomBoxInfo.m_sRandomBoxID, jRandomBoxInfo);

                if (YieldTick())
                {
                    yield return null;
                }
            }

            success = true;
        }

        /// <summary>
        /// On a miss, TryGetValue sets jInfo to null and the method returns false. On a hit, jInfo
        /// receives the stored object itself, so changes to it affect the table.
        /// </summary>
        public bool GetRandomBoxInfo(short sRandomBoxID, ref JDictRandomBoxInfo jInfo)
        {
            if (m_dictRandomBox.TryGetValue(sRandomBoxID, out jInfo) == false)
            {
                return false;
            }

            return true;
        }
    }
}
