/*
 * Holds one package ad: UID, show flag, type, limit count, start and finish times, image URL, pack
 * type, and a product map from string keys to byte values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace JClass
{
	public class JPackAdInfo
	{
		public int m_nUID;
		public bool m_bShow;
		public byte m_byType;
		public byte m_byLimitCnt;
		public DateTime m_dtStart;
        public DateTime m_dtFinish;              
		public string m_strImgURL;
		public byte m_byPackType;
		public Dictionary<string, byte> m_dictProduct;

        public JPackAdInfo()
        {
            m_nUID = -1;
            m_bShow = false;
            m_byType = 0;
            m_byLimitCnt = 0;
            // Start and finish both default to the local time at creation, so a new entry spans no
            // time.
            m_dtStart = DateTime.Now;
            m_dtFinish = DateTime.Now;
            m_strImgURL = string.Empty;
            m_byPackType = 0;
            m_dictProduct = new Dictionary<string, byte>();
        }
	}
}
