/*
 * Loads the help table into lists of help entries grouped by content type, keeping table order
 * within each group, and counts every entry loaded. A content type can have any number of entries,
 * and each entry carries an element type and a description.
 */
using System.Collections;
using System.Collections.Generic;

namespace JDict
{
	public class JDictHelpInfo
	{
		public byte m_byContent;
		public byte m_byEltType;
		public string m_strDesc;

		public JDictHelpInfo()
		{
            m_byContent = 0;
			m_byEltType = 0;
			m_strDesc = string.Empty;
		}

		/// <summary>
		/// Casts the raw byte with no range check, so a byte outside EHelpEltType's named values
		/// still yields an enum value.
		/// </summary>
		public EHelpEltType eltType { get { return (EHelpEltType)m_byEltType; } }
	}
	
	public class DictHelp : Dict
	{
		public Dictionary<byte, List<JDictHelpInfo>> m_dictHelp = new Dictionary<byte, List<JDictHelpInfo>>();	
		/// <summary>
		/// Counts entries across all groups, so GetNumElement reports entries, not content types.
		/// </summary>
		private int m_CntList = 0;

		public DictHelp()
		{
			// Adds a text file name to the base class list, separate from the xls.Help table
			// loaded below.
			m_listTextFileName.Add("Text_Help_loc_Kor");
		}

		protected override int GetNumElement()
		{
			return m_CntList;
		}

		protected override IEnumerator LoadData()
		{
			// CSV로딩
			List<List<Dictionary<string, string>>> dicRowData = new List<List<Dictionary<string, string>>>();
			List<string> listFileName = new List<string>();

			listFileName.Add("xls.Help");			
			if (false == GetDictRowData(listFileName, ref dicRowData))
				yield break;

			// 데이터 추출
			foreach (var row in dicRowData[0])
			{
				JDictHelpInfo Info = new JDictHelpInfo();

				GetData(row, "ContentType", ref Info.m_byContent);
				GetData(row, "EltType", ref Info.m_byEltType);
				GetData(row, "Desc", ref Info.m_strDesc, false);		

				if(!m_dictHelp.ContainsKey(Info.m_byContent))				
					m_dictHelp.Add(Info.m_byContent ,new List<JDictHelpInfo>());
				
				// Entries with the same content type share one list, in row order.
				m_dictHelp[Info.m_byContent].Add(Info);

                m_CntList++;
				if (YieldTick())
					yield return null;
			}     		
				
			success = true;
		}
	}
}
