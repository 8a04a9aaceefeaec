/*
 * Loads the RelationShip sheet into relation entries keyed by ID. Each entry names the units it
 * needs, an effect range and an effect ID. In non-development builds, LoadData keeps only rows
 * whose Release column is true and lowers totalProgress for each skipped row; development builds
 * load every row. Lookups return the stored entries, or null for an unknown ID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace JDict
{
    public class JDictRelationShipInfo
    {
        public short m_sID;                             // 테이블 ID
        public string m_strName;                        // 관계 이름
        public List<short> m_listUnitID;                // 유지 필요 유닛 ID
        public byte m_byEffRange;					    // 효과받을 유닛 범위
        public short m_sEffID;                          // 적용 효과 ID

        /// <summary>
        /// 생성자
        /// </summary>
        public JDictRelationShipInfo()
        {
            m_sID = 0;
            m_strName = string.Empty;
            m_listUnitID = new List<short>();
            m_byEffRange = 0;
            m_sEffID = 0;
        }
    }

    public class DictRelationShip : Dict
    {
        /// <summary>
        /// Created in the constructor. GetRelationShipInfoList hands out this same dictionary, so
        /// changes made through it affect every later lookup.
        /// </summary>
        public Dictionary<short, JDictRelationShipInfo> m_dictRelationInfo = null;

        /// <summary>
        /// 생성자
        /// </summary>
        public DictRelationShip()
        {
            m_dictRelationInfo = new Dictionary<short, JDictRelationShipInfo>();

            m_listTextFileName.Add("Text_RelationShip_loc_Kor");
        }

        /// <summary>
        /// 로딩해야할 전체 갯수를 리턴
        /// </summary>
        /// <returns></returns>
        protected override int GetNumElement()
        {
            // In non-development builds this counts only the released rows that were stored.
            return m_dictRelationInfo.Count;
        }

        protected override IEnumerator LoadData()
        {
            List<List<Dictionary<string, string>>> dicRowData = new List<List<Dictionary<string, string>>>();
            List<string> listFileName = new List<string>();
            listFileName.Add("xls.RelationShip");

            if (false == GetDictRowData(listFileName, ref dicRowData))
            {
                yield break;
            }

            foreach (var row in dicRowData[0])
            {
                // The Release column is checked before any other column is read. A skipped row
                // adds nothing to the dictionary and lowers totalProgress by one.
                if (false == isDevelopmentVersion)
                {
                    bool bRelease = false;
                    GetData(row, "Release", ref bRelease);
                    if (false == bRelease)
                    {
                        --totalProgress;
                        continue;
                    }
                }

                JDictRelationShipInfo info = new JDictRelationShipInfo();

                GetData(row, "ID", ref info.m_sID);
                GetData(row, "Name", ref info.m_strName, true);
                GetData(row, "Unit", ref info.m_listUnitID, 1);
                GetData(row, "EffRange", ref info.m_byEffRange);
                GetData(row, "EffID", ref info.m_sEffID);

                // A duplicate ID among stored rows throws on Add. A skipped unreleased row with
                // the same ID does not.
                m_dictRelationInfo.Add(info.m_sID, info);

                if (YieldTick())
                    yield return null;
            }

            success = true;
        }

        /// <summary>
        /// TryGetValue leaves the result null when the ID is unknown or the row was skipped as
        /// unreleased.
        /// </summary>
        public JDictRelationShipInfo GetRelationShipInfo(short sRelationShipID)
        {
            JDictRelationShipInfo jRelationInfo = null;
            m_dictRelationInfo.TryGetValue(sRelationShipID, out jRelationInfo);

            return jRelationInfo;
        }

        public Dictionary<short, JDictRelationShipInfo> GetRelationShipInfoList()
        {
            return m_dictRelationInfo;
        }
    }
}
