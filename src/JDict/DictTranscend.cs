////////////////////////////////////////////////////////////////////////////////
//	
//	유닛 초월 관련 데이터 관리 
//	
////////////////////////////////////////////////////////////////////////////////
using System;
using System.Collections;
using System.Collections.Generic;

namespace JDict
{
	/// <summary>
	/// One transcend entry with localized name and description, an icon, and its effects in column
	/// order.
	/// </summary>
	public class JDictTranscendInfo
	{
		public UtilSys.JByte			m_byID;
		public string 					m_strName;
		public string					m_strDesc;
		public string					m_strIcon;
		public List<JDictTranscendEffectInfo>	m_listEffectInfo;

		public JDictTranscendInfo()
		{
			m_byID			= (byte)0;
			m_strName		= string.Empty;
			m_strDesc		= string.Empty;
			m_strIcon		= string.Empty;
			m_listEffectInfo = new List<JDictTranscendEffectInfo>();
		}
	}
	
	/// <summary>
	/// One effect index and value pair for a transcend entry.
	/// </summary>
	public class JDictTranscendEffectInfo
	{
		public UtilSys.JShort	m_sEffectIdx;
		public UtilSys.JFloat	m_fEffectValue;
		
		public JDictTranscendEffectInfo()
		{
			m_sEffectIdx		= (short)0;
			m_fEffectValue		= (float)0.0f;
		}
	}
	
	public class DictTranscend : Dict 
	{
		public Dictionary<UtilSys.JByte, JDictTranscendInfo>	m_dictTranscendInfo	= new Dictionary<UtilSys.JByte, JDictTranscendInfo>();
		
		public	DictTranscend()
		{
		}
		
		//-------------------------------------------------------
		protected override int GetNumElement()
		{
			return m_dictTranscendInfo.Count;
		}
		
		//-------------------------------------------------------
		protected override IEnumerator LoadData()
		{
			List<List<Dictionary<string,string>>> dicRowData = new List<List<Dictionary<string,string>>>();
			List<string> listFileName = new List<string>();
			
			listFileName.Add( "xls.Transcend" );
			
			// A single table, so dicRowData[0] holds all transcend rows.
			if ( GetDictRowData( listFileName, ref dicRowData ) == false ) yield break;
			
			foreach (Dictionary<string, string> row in dicRowData[0])
			{
				JDictTranscendInfo jInfo = new JDictTranscendInfo();
				GetData( row, "ID",				ref jInfo.m_byID);
				GetData( row, "Name",			ref jInfo.m_strName, true);
				GetData( row, "Desc",			ref jInfo.m_strDesc, true);
				// Turns each doubled quote pair in the description into a single quote character.
				jInfo.m_strDesc = jInfo.m_strDesc.Replace( "\"\"", "\"" );
				GetData( row, "Icon",			ref jInfo.m_strIcon, false);
				
				// Reads EffIdx1/EffValue1, EffIdx2/EffValue2 and so on, stopping at the first
				// effect index of 0 or less. Effects after that gap are not loaded.
				int	idx = 1;
				while( true )
				{
					JDictTranscendEffectInfo	effectInfo = new JDictTranscendEffectInfo();
					GetData(row, "EffIdx"+idx.ToString(), ref effectInfo.m_sEffectIdx);
					GetData(row, "EffValue"+idx.ToString(), ref effectInfo.m_fEffectValue);
					
					if( effectInfo.m_sEffectIdx <= 0 )
					{
						break;
					}

					jInfo.m_listEffectInfo.Add(effectInfo);

					idx++;
				}
				
				// A repeated ID makes Add throw.
				m_dictTranscendInfo.Add( jInfo.m_byID, jInfo );
				
				if ( YieldTick() ) yield return null;
			}
			
			success = true;
		}

		//-------------------------------------------------------
		public JDictTranscendInfo GetTranscendInfo( byte byID )
		{
			// Returns null when the ID has no entry.
			JDictTranscendInfo info;
			m_dictTranscendInfo.TryGetValue( byID, out info );
			return info;
		}
	}
}
