/*
 * Maps elapsed hours to rest points from the rest sheet and answers the point value for a given
 * hour as a step lookup. LoadData stores one Hour→Point pair per row, and GetRestPoint walks those
 * pairs to find the last threshold that is not above the requested hour.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace JDict
{
    public class DictRest : Dict
    {
        /// <summary>
        /// Keyed by Hour. A duplicate Hour throws on Add.
        /// </summary>
        public Dictionary<int, int> m_dictRestPoint = new Dictionary<int, int>(); // 접속 후 시간 경과에 따른 휴식 포인트

        /// <summary>
        /// 생성자
        /// </summary>
        public DictRest()
        {

        }   

        /// <summary>
        /// 로딩해야할 전체 갯수를 리턴
        /// </summary>
        /// <returns></returns>
        protected override int GetNumElement()
        {
            return m_dictRestPoint.Count;
        }

        /// <summary>
        /// 데이터 로딩
        /// </summary>
        /// <returns></returns>
        protected override IEnumerator LoadData()
        {
            List<List<Dictionary<string, string>>> dicRowData = new List<List<Dictionary<string, string>>>();
            List<string> listFileName = new List<string>();
            listFileName.Add("xls.rest");

            if (false == GetDictRowData(listFileName, ref dicRowData))
            {
                yield break;
            }

            foreach (Dictionary<string, string> dictGuildData in dicRowData[0])
            {
                int nHour = 0, nPoint = 0;

                GetData(dictGuildData, "Hour", ref nHour);
                GetData(dictGuildData, "Point", ref nPoint);

                m_dictRestPoint.Add(nHour, nPoint);

                if (YieldTick())
                    yield return null;
            }

            success = true;
        }

        /// <summary>
        /// Walks the pairs in enumeration order, keeps the point of each Hour not greater than
        /// nHour, and stops at the first larger Hour, so the pairs must come out in ascending Hour
        /// order. For example, with rows 0→0, 2→10 and 5→30, nHour 3 gives 10, nHour 5 gives 30,
        /// and nHour -1 gives 0. An empty table also gives 0.
        /// </summary>
        public int GetRestPoint(int nHour)
        {
            int nPoint = 0;
            foreach(KeyValuePair<int, int> kv in m_dictRestPoint)
            {
                if (nHour < kv.Key) 
                    break;

                nPoint = kv.Value;                
            }

            return nPoint;
        }
    }
}
