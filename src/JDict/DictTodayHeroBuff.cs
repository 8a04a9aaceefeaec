/*
 * Loads the today-hero-buff table into a dictionary keyed by its byte ID and finds an entry by
 * dungeon type. Loading yields whenever YieldTick says so, and success is set only after every row
 * is stored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace JDict
{
    //------------------------------------------------------------------------------
    public class JDictTodayHeroBuff
    {
        public byte m_byID = 0;
        public byte m_byDunType = 0;
        public string m_strName;
        public short m_sBuffID = 0;
        public string m_strIcon;
    }

    //------------------------------------------------------------------------------
    public class DictTodayHeroBuff : Dict
    {
        /// <summary>
        /// A repeated ID throws on Add during loading.
        /// </summary>
        public Dictionary<byte, JDictTodayHeroBuff> m_dictTodayHeroBuff = new Dictionary<byte, JDictTodayHeroBuff>();

        protected override int GetNumElement()
        {
            return m_dictTodayHeroBuff.Count;
        }

        protected override IEnumerator LoadData()
        {
            var dicRowData = new List<List<Dictionary<string, string>>>();
            {
                var listFileName = new List<string>();
                listFileName.Add("xls.TodayHeroBuff");
                if (GetDictRowData(listFileName, ref dicRowData) == false)
                    yield break;
            }
            foreach (Dictionary<string, string> dicCol in dicRowData[0])
            {
                JDictTodayHeroBuff info = new JDictTodayHeroBuff();

                GetData(dicCol, "ID", ref info.m_byID);
                GetData(dicCol, "DunType", ref info.m_byDunType);
                GetData(dicCol, "Name", ref info.m_strName);
                GetData(dicCol, "MagicID", ref info.m_sBuffID);
                GetData(dicCol, "Icon", ref info.m_strIcon);

                m_dictTodayHeroBuff.Add(info.m_byID, info);

                // In a Unity coroutine, yield return null resumes on the next frame, spreading
                // large tables over several frames.
                if (YieldTick())
                    yield return null;
            }

            success = true;
        }

        /// <summary>
        /// Returns the first entry whose dungeon type matches in dictionary enumeration order, or
        /// null when none does.
        /// </summary>
        public JDictTodayHeroBuff GetTodayHeroBuffByDunType(EDunType dunType)
        {
            JDictTodayHeroBuff info = null;
            byte dunTypeKey = (byte)dunType;
            foreach (JDictTodayHeroBuff temp in m_dictTodayHeroBuff.Values)
            {
                if (temp.m_byDunType == dunTypeKey)
                {
                    info = temp;
                    break;
                }
            }
            return info;
        }
    }
}
