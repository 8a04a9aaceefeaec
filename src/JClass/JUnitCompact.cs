/*
 * Packs a unit's ID, level, upgrade step and grade into one int, one byte each, and unpacks them
 * through properties.
 */
using UnityEngine;
using UtilSys;

namespace JClass
{
    public class JUnitCompact
    {
        public int m_nData;

        public JUnitCompact()
        {
            m_nData = 0;
        }

        public JUnitCompact(short sUnitID, byte byLevel, byte byGrade, byte byStep, byte byAwakeGrade)
        {
            _Compress(sUnitID, byLevel, byGrade, byStep, byAwakeGrade);
        }

        /// <summary>
        /// Bytes go from low to high as ID, level, step and grade. At grade 6 the awaken grade is
        /// added, so grade 6 with awaken 2 stores 8.
        /// </summary>
        void _Compress(short sUnitID, byte byLevel, byte byGrade, byte byStep, byte byAwakeGrade)
        {
            byte byFixGrade = (byte)byGrade;
            if (byAwakeGrade > 0 && byGrade == 6)
                byFixGrade = (byte)(byGrade + byAwakeGrade);
            
            m_nData = 0;
            m_nData += (byte)sUnitID;
            m_nData += byLevel << 8;
            m_nData += byStep << 16;
            m_nData += byFixGrade << 24;
            // -1 = 할당 안됨, 0 ~ 5 = 각성 등급, 6 = 플러스 +0 ~ 6(각성등급) = 플러스 등급
        }

        int _Decompress(CompactCode compactCode)
        {
            // Uses the CompactCode value as the bit shift: it masks one byte at that offset, then
            // shifts it down.
            return (m_nData & (0xff << (int)compactCode)) >> (int)compactCode;
        }

        public bool valid
        {
            get { return m_nData > 0; }
        }

        public short unitID
        {
            get { return (short)_Decompress(CompactCode.ID); }
        }

        public byte unitLevel
        {
            get { return (byte)_Decompress(CompactCode.Level); }
        }

        public byte upgStep
        {
            get { return (byte)_Decompress(CompactCode.Step); }
        }

        /// <summary>
        /// Caps the grade at 6, and unitAwakenGrade returns what is above 6, so a stored 8 reads as
        /// grade 6 with awaken 2.
        /// </summary>
        public byte unitGrade
        {
            get { return (byte)Mathf.Min(_Decompress(CompactCode.Grade), 6); }
        }

        // 플러스 등급
        public byte unitAwakenGrade
        {
            get { return (byte)Mathf.Max(_Decompress(CompactCode.Grade) - 6, 0); }
        }
    }
}
