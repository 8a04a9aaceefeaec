/*
 * Loads the attendance reward tables. xls.Attend rows are keyed by attendance count, and
 * xls.AttendReturn rows are grouped first by Type, then by attendance count. After LoadData has
 * run, GetAttendInfo and GetReturnAttendInfo look rows up in these maps and report a miss through
 * their bool result.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using JClass;

namespace JDict
{
	/// <summary>
	/// One attendance reward row. The constructor defaults mark an empty reward: eNone type, ID -1
	/// and count 0.
	/// </summary>
	public class JDictAttendInfo
	{
		public byte m_byType;           //Type
		public byte m_byAttCount;       //AttendCnt
		public byte m_byRewardType;     //RewardType
		public short m_sRewardID;       //RewardID
		public int   m_nRewardCnt;      //RewardCnt
		public byte m_byVIP;            //DoubleVip

		public JDictAttendInfo()
		{
			m_byType = 0;
			m_byAttCount = 0;
			m_byRewardType = Convert.ToByte(ERandomBoxRewardType.eNone);
			m_sRewardID = -1;
			m_nRewardCnt = 0;
			m_byVIP = 0;
		}
	}
	
	public class DictAttend : Dict
	{
        private Dictionary<byte, JDictAttendInfo> m_dictAttendInfo = new Dictionary<byte, JDictAttendInfo>();
        /// <summary>
        /// The outer key is the Type column and the inner key is the attendance count.
        /// </summary>
        private Dictionary<byte, Dictionary<byte, JDictAttendInfo>> m_dictAttendReturnInfo = new Dictionary<byte, Dictionary<byte, JDictAttendInfo>>();
		
		public DictAttend()
		{
			
		}


        /// <summary>
        /// Counts every row from both tables, summing the inner maps of the grouped table.
        /// </summary>
        protected override int GetNumElement()
        {
            int nCount = 0;
            foreach (var v in m_dictAttendReturnInfo.Values)
            {
                nCount += v.Count;
            }
			return m_dictAttendInfo.Count + nCount;
		}

		protected override IEnumerator LoadData()
		{
			List<List<Dictionary<string, string>>> dicRowData = new List<List<Dictionary<string, string>>>();
			
			List<string> listFileName = new List<string>()
			{
                "xls.Attend",
                "xls.AttendReturn"
			};

			if (!GetDictRowData(listFileName, ref dicRowData))
            {
                yield break;
            }

			// row[0] = xls.Attend
			foreach (Dictionary<string, string> row in dicRowData[0])
			{
				// xls.Attend rows do not read Type, so m_byType stays 0. A repeated AttendCnt
				// throws from Dictionary.Add.
				JDictAttendInfo info = new JDictAttendInfo();

                GetData(row, "AttendCnt", ref info.m_byAttCount);
                GetData(row, "RewardType", ref info.m_byRewardType);
                GetData(row, "RewardID", ref info.m_sRewardID);
                GetData(row, "RewardCnt", ref info.m_nRewardCnt);
                GetData(row, "DoubleVIP", ref info.m_byVIP);

				m_dictAttendInfo.Add(info.m_byAttCount, info);
				if (YieldTick())
					yield return null;
			}

            // row[1] = xls.AttendReturn
            foreach (Dictionary<string, string> row in dicRowData[1])
            {
                JDictAttendInfo info = new JDictAttendInfo();

                GetData(row, "Type", ref info.m_byType);
                GetData(row, "AttendCnt", ref info.m_byAttCount);
                GetData(row, "RewardType", ref info.m_byRewardType);
                GetData(row, "RewardID", ref info.m_sRewardID);
                GetData(row, "RewardCnt", ref info.m_nRewardCnt);
                GetData(row, "DoubleVIP", ref info.m_byVIP);

                // Creates the inner map the first time a Type appears. A repeated AttendCnt within
                // one Type throws on Add.
                if (!m_dictAttendReturnInfo.ContainsKey(info.m_byType))
                {
                    m_dictAttendReturnInfo.Add(info.m_byType, new Dictionary<byte, JDictAttendInfo>());
                }

                m_dictAttendReturnInfo[info.m_byType].Add(info.m_byAttCount, info);

                if (YieldTick())
                    yield return null;
            }

            success = true;
		}
		
		/// <summary>
		/// On a miss, TryGetValue sets jInfo to null and false is returned.
		/// </summary>
		public bool GetAttendInfo(byte byAttendCount, out JDictAttendInfo jInfo)
		{
            if (!m_dictAttendInfo.TryGetValue(byAttendCount, out jInfo))
            {
                return false;
            }

			return true;
		}

        /// <summary>
        /// An unknown Type yields a fresh default JDictAttendInfo, while a known Type with an
        /// unknown count yields null. Only the bool result reliably marks a miss.
        /// </summary>
        public bool GetReturnAttendInfo(byte byType, byte byAttendCount, out JDictAttendInfo jInfo)
        {
            if (!m_dictAttendReturnInfo.ContainsKey(byType))
            {
                jInfo = new JDictAttendInfo();
                return false;
            }

            if (!m_dictAttendReturnInfo[byType].TryGetValue(byAttendCount, out jInfo))
            {
                return false;
            }

            return true;
        }

	}
}
