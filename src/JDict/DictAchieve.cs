/*
 * Loads achievement rows from xls.Achievement and indexes them three ways: by achievement ID, by
 * achievement type (both a count and a grouped list), and by distinct category string. LoadData
 * fills all indexes together for each row, so they agree with each other only while nothing edits
 * the public dictionaries afterwards. The getters only read these indexes and return null or 0 on
 * a miss.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using JClass;

namespace JDict
{
	/// <summary>
	/// One achievement row with three reward slots. The m_e properties cast the stored numbers to
	/// enums, and C# casts do not check whether the value is a defined member.
	/// </summary>
	public class JDictAchieveInfo
	{
		public short	m_sAchieveID;
		public short 	m_sAchieveType;			//Type
		public string 	m_strName;				//Name
		public string 	m_strDesc;				//Desc
		public string	m_strCategory;
		public byte		m_byProgType;			//0 해야하는일 1 하는일 2 할수있는일( 누적시 계산됨)
		public int		m_nValue;				//Value
		public byte     m_byLimitContentType;   //LimitContentType
		public short 	m_sLimitLv;				//LimitLv
		public short	m_sStep;
		public byte		m_byRewardType1;					//리워드타입
		public short	m_sRewardID1;
		public int  	m_nRewardValue1;
		public byte		m_byRewardType2;					//리워드타입
		public short	m_sRewardID2;
		public int  	m_nRewardValue2;
		public byte		m_byRewardType3;					//리워드타입
		public short	m_sRewardID3;
		public int  	m_nRewardValue3;

		public EAchieveType m_eAchieveID{get {return (EAchieveType)m_sAchieveID;}}
		public EAchieveProgType m_eAchieveProgType{get {return (EAchieveProgType)m_byProgType;}}
		public EMoneyType m_eRewardType1{get {return (EMoneyType)m_byRewardType1;}}
		public EMoneyType m_eRewardType2{get {return (EMoneyType)m_byRewardType2;}}
		public EMoneyType m_eRewardType3{get {return (EMoneyType)m_byRewardType3;}}

		public JDictAchieveInfo()
		{
			// -1 marks an ID that was not read from a row.
			m_sAchieveID = -1;
			m_sAchieveType = 0;
			m_strName 	= string.Empty;
			m_strDesc	= string.Empty;
			m_strCategory = string.Empty;
			m_byProgType = 0;
			m_nValue = 0;
			m_byLimitContentType= 0;
			m_sLimitLv = 0;
			m_sStep = 0;
		}

		/// <summary>
		/// Always returns three entries, one per reward slot, including slots left at their zero
		/// defaults, so callers see empty slots too.
		/// </summary>
		public List<JRewardInfo> GetRewards()
		{
			List<JRewardInfo> listReward = new List<JRewardInfo>();
			listReward.Add( new JRewardInfo(m_byRewardType1, m_sRewardID1, m_nRewardValue1));
			listReward.Add( new JRewardInfo(m_byRewardType2, m_sRewardID2, m_nRewardValue2));
			listReward.Add( new JRewardInfo(m_byRewardType3, m_sRewardID3, m_nRewardValue3));
			return listReward;
		}
	}
	
	/// <summary>
	/// Groups the achievements of one type. m_byLimitContentType comes from the first row of that
	/// type that LoadData meets.
	/// </summary>
	public class DictAchieveTypeInfo
	{
		public short m_sAchieveType;
		public byte	 m_byLimitContentType;
		public List<JDictAchieveInfo> listAchieveInfo;
		
		public DictAchieveTypeInfo()
		{
			m_sAchieveType = 0;
			listAchieveInfo = new List<JDictAchieveInfo>();
		}
	}
	
	public class DictAchieve : Dict
	{
		public Dictionary<short, JDictAchieveInfo>  m_dictAchieveInfo = new Dictionary<short, JDictAchieveInfo>();
		/// <summary>
		/// Number of achievements per type, counted while loading.
		/// </summary>
		public Dictionary<short, short>				m_dictAchieveTypeIdCount = new Dictionary<short, short>();
		public Dictionary<short, DictAchieveTypeInfo> m_dictAchieveTypeInfo = new Dictionary<short, DictAchieveTypeInfo>();
		public List<string>							m_listCategory = new List<string>();
		
		public DictAchieve()
		{
			m_listTextFileName.Add("Text_Achievement_loc_Kor");
		}

		protected override int GetNumElement()
		{
			return m_dictAchieveInfo.Count;
		}

		protected override IEnumerator LoadData()
		{
			List<List<Dictionary<string, string>>> dicRowData = new List<List<Dictionary<string, string>>>();
			
			List<string> listFileName = new List<string>()
			{
				"xls.Achievement"
			};

			if (!GetDictRowData(listFileName, ref dicRowData))
				yield break;

			foreach (Dictionary<string, string> row in dicRowData[0])
			{
				JDictAchieveInfo info 	= new JDictAchieveInfo();

				GetData(row, "AchievementID", 	ref info.m_sAchieveID);
				GetData(row, "AchievementType", ref info.m_sAchieveType);
				GetData(row, "AchievementName", ref info.m_strName,true);
				GetData(row, "AchievementDesc", 	ref info.m_strDesc,true);

				GetData(row, "Category",		ref info.m_strCategory,true);

				GetData(row, "ProgType",		ref info.m_byProgType);
				GetData(row, "Value",			ref info.m_nValue);
				GetData(row, "Step" ,			ref info.m_sStep);

				GetData(row, "LimitContentType",ref info.m_byLimitContentType);
				GetData(row, "LimitLv", 		ref info.m_sLimitLv);

				GetData(row, "RewardType1",		ref info.m_byRewardType1);
				GetData(row, "RewardID1",		ref info.m_sRewardID1);
				GetData(row, "RewardValue1", 	ref info.m_nRewardValue1);

				GetData(row, "RewardType2",		ref info.m_byRewardType2);
				GetData(row, "RewardID2",		ref info.m_sRewardID2);
				GetData(row, "RewardValue2", 	ref info.m_nRewardValue2);

				GetData(row, "RewardType3",		ref info.m_byRewardType3);
				GetData(row, "RewardID3",		ref info.m_sRewardID3);
				GetData(row, "RewardValue3", 	ref info.m_nRewardValue3);

				// A duplicate AchievementID throws here from Dictionary.Add, before any other
				// index is touched for that row, and the load stops without setting success.
				m_dictAchieveInfo.Add(info.m_sAchieveID, info);
				
				if(m_dictAchieveTypeIdCount.ContainsKey(info.m_sAchieveType))
				{
					m_dictAchieveTypeIdCount[info.m_sAchieveType] ++;
				}
				else
				{
					m_dictAchieveTypeIdCount.Add(info.m_sAchieveType, 1);
				}
				
				DictAchieveTypeInfo typeInfo;
				// The first row of a type creates the group and fixes its LimitContentType; later
				// rows of that type only append to it.
				if(!m_dictAchieveTypeInfo.TryGetValue(info.m_sAchieveType, out typeInfo))
				{
					typeInfo 			= new DictAchieveTypeInfo();
					typeInfo.m_sAchieveType = info.m_sAchieveType;
					typeInfo.m_byLimitContentType =info.m_byLimitContentType;
					typeInfo.listAchieveInfo.Add(info);
					m_dictAchieveTypeInfo.Add(typeInfo.m_sAchieveType, typeInfo);
				}
				else
				{
					typeInfo.m_sAchieveType = info.m_sAchieveType;
					typeInfo.listAchieveInfo.Add(info);
					
					// When a row with ProgType 0 joins an existing group, the whole group is
					// re-sorted ascending by m_nValue; rows of other prog types are appended
					// without sorting. Example: values 30 and 10, then a ProgType 0 row of 20,
					// give 10, 20, 30. List.Sort is unstable, so rows with equal values may swap
					// places.
					if(info.m_byProgType == 0)
						typeInfo.listAchieveInfo.Sort(
							(x,y) => 
							{
								if(x.m_nValue > y.m_nValue)
									return 1;
								else if (y.m_nValue> x.m_nValue)
									return - 1;
								
								return 0;
							});
				}
				
				// Each category is kept once, in first-seen order; Contains does a linear scan.
				if(!m_listCategory.Contains(info.m_strCategory))
				{
					m_listCategory.Add(info.m_strCategory);
				}
				
	 			if (YieldTick())
					yield return null;
			}
			
			success = true;
		}

		/// <summary>
		/// Returns null for an unknown ID.
		/// </summary>
		public JDictAchieveInfo GetAchieveInfo(short sAchieveID)
		{
			JDictAchieveInfo info;
			m_dictAchieveInfo.TryGetValue(sAchieveID, out info);

			return info;
		}

		/// <summary>
		/// An unknown ID returns 0, which callers cannot tell apart from a real type 0.
		/// </summary>
		public short GetAchieveType(short sAchieveID)
		{
			JDictAchieveInfo info;
			if(m_dictAchieveInfo.TryGetValue(sAchieveID, out info))
			{
				return info.m_sAchieveType;
			}
			
			return 0;
		}
		
		/// <summary>
		/// Returns the live dictionary, so any change the caller makes alters the counts held here.
		/// </summary>
		public Dictionary<short, short> GetAchieveTypeCountInfo()
		{
			return m_dictAchieveTypeIdCount;
		}
		
		public DictAchieveTypeInfo GetAchieveTypeInfo(short sType)
		{
			DictAchieveTypeInfo info;
			
			if(!m_dictAchieveTypeInfo.TryGetValue(sType, out info))
			{
				info = null;
			}
			
			return info;
		}
	}
}
