using System.Collections.Generic;
using UtilSys;

namespace JClass
{
	public class JSpiritInfo
	{			
		public long				m_nSpiritUID;					// 영웅 UID	
		public JShort			m_sSpiritID;					// 영혼석 ID
		public JByte			m_bySpiritGrade;				// 영혼석 등급
		public List<JByte>		m_listPassiveLv;				// 영혼석 레벨

		/// <summary>
		/// Grade defaults to 1. The passive level list starts empty.
		/// </summary>
		public JSpiritInfo()
		{
			m_nSpiritUID = -1L;
			m_sSpiritID = -1;
			m_bySpiritGrade = 1;
			m_listPassiveLv = new List<JByte>();
		}
	}
}
