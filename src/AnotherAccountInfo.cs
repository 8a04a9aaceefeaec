/*
 * Holds another account's UID, nickname, units and active spirits, and picks which unit to show.
 * The constructor and Init use -1 to mean "none" for the UID and both selection fields.
 * SetAccountInfo stores the given dictionaries and works out m_curSelViewUnitUID from
 * m_curSelUnitID.
 */
using System;
using System.Collections.Generic;

public class AnotherAccountInfo
{
	public		long										m_uid;
	public		string										m_strNickName;
	public		long										m_curSelViewUnitUID;
	public		short										m_curSelUnitID;
	public		Dictionary<long, JClass.JUnitInfo>			m_dictUnitInfo;
	public		Dictionary<long, JClass.JSpiritInfo>		m_dictSpiritActive;
	
	public AnotherAccountInfo()
	{
		m_uid = -1;
		m_strNickName = string.Empty;
		m_curSelViewUnitUID = -1;
		m_curSelUnitID = -1;
		m_dictUnitInfo = new Dictionary<long, JClass.JUnitInfo>();
		m_dictSpiritActive = new Dictionary<long, JClass.JSpiritInfo>();
	}
	
	public	void	Init()
	{
		m_uid = -1;
		m_strNickName = string.Empty;
		m_curSelViewUnitUID = -1;
		m_curSelUnitID = -1;
		m_dictUnitInfo.Clear();
		m_dictSpiritActive.Clear();
	}

	public	void	SetAccountInfo(long accountUID, Dictionary<long, JClass.JUnitInfo> dictUnit, Dictionary<long, JClass.JSpiritInfo> dictSpirit)
	{
		m_uid = accountUID;
		// The caller's dictionaries are kept by reference, so Init's Clear calls also empty the
		// caller's dictionaries.
		m_dictUnitInfo = dictUnit;
		m_dictSpiritActive = dictSpirit;
		// 선택된 유닛이 있으면 세팅하고
		if( m_curSelUnitID != -1 )
		{
			foreach( JClass.JUnitInfo unit in m_dictUnitInfo.Values )
			{
				if( unit.m_sUnitID != m_curSelUnitID )			continue;
				m_curSelViewUnitUID = unit.m_nUnitUID;
				break;
			}
		}
		// 선택된 유닛이 없으면 유저가 가진 유닛 중 첫번째 유닛을 세팅한다
		if(m_curSelViewUnitUID == -1 && dictUnit.Count > 0)
		{
			// Runs only while no view UID is set, and takes the first key in the dictionary's
			// enumeration order.
			long[] tmps = new long[dictUnit.Count];
			dictUnit.Keys.CopyTo(tmps, 0);
			m_curSelViewUnitUID = tmps[0];
		}
	}
}
