/*
 * Loads the labyrinth tables into lookup dictionaries and answers queries about them. LoadData
 * reads five sheets in a fixed order and builds several tables: labyrinth rows keyed by ID, a
 * summary per type, lists of first-floor IDs per type, settings per floor, enemy groups, buffs and
 * buff groups. It also records the highest regular floor in the static m_sMaxFloor. The query
 * methods are plain dictionary lookups, so they return their not-found values (-1, "-1", null,
 * false, eMAX) until loading has filled the tables. JDictLabyrinthInfo.m_sFieldLv reads
 * m_sMaxFloor, so it needs the floor sheet loaded first.
 */
#region Using
using System;
using System.Collections.Generic;
#endregion

namespace JDict
{
	/// <summary>
	/// One row of the labyrinth sheet. Each row is one floor of one labyrinth and has its own ID;
	/// rows that share a type and required level form one labyrinth, as GetNextFloor assumes.
	/// </summary>
	public class JDictLabyrinthInfo
	{
		public ELbyType					m_eLbyType;
		public UtilSys.JShort			m_sLbyID;
		public UtilSys.JShort			m_sReqLevel;
		public string					m_strName;
		public byte						m_byDiff;
		public UtilSys.JShort			m_sEnemyEffID;
		public List<UtilSys.JShort>		m_listFieldEffID;
		public UtilSys.JByte			m_byFloor;
		public UtilSys.JByte			m_byMonGrade;
		public UtilSys.JFloat			m_fAbilityRatio;
		public UtilSys.JFloat			m_fCooltimeRatio;
		public List<short>				m_listRndFields;
		public UtilSys.JShort			m_sDunIDGroup;
		public UtilSys.JShort			m_sMidBossDunID;
		public UtilSys.JShort			m_sBossDunID;
		public string					m_strBuffGroup;
		public short					m_sClearRewardID;
		public int						m_nClearLabyrinthPoint;
		public string					m_strBgResource;
		public string					m_strDesc;
		public string					m_strDescField;

		public JDictLabyrinthInfo()
		{
			m_listFieldEffID			= new List<UtilSys.JShort>();
			m_listRndFields				= new List<short>();
		}

		/// <summary>
		/// Field level is the required level plus the floor wrapped into 1..m_sMaxFloor, minus 3.
		/// For ReqLevel 30, floor 12 and m_sMaxFloor 10: (11 % 10) + 1 = 2, so 30 + 2 - 3 = 29;
		/// floor 1 gives 28.
		/// </summary>
		public short m_sFieldLv
		{
			get { return (short)((short)m_sReqLevel + (((byte)m_byFloor - 1) % DictLabyrinth.m_sMaxFloor + 1) - 3); }
		}

		/// <summary>
		/// Adds two enemies per floor, starting from 3 on floor 2: floor 5 gives 3 + 3 * 2 = 9, and
		/// floor 1 gives 1.
		/// </summary>
		public int m_nEnemyCount
		{
			get { return 3 + ((byte)m_byFloor - 2) * 2; }
		}
	}

	/// <summary>
	/// One row of the enemy sheet: a group ID and the dungeon IDs that belong to it.
	/// </summary>
	public class JDictLbyEnemyGroup
	{
		public UtilSys.JShort 			m_sGroupID;
		public List<UtilSys.JShort>		m_listDunIDList;

		public JDictLbyEnemyGroup()
		{
			m_listDunIDList				= new List<UtilSys.JShort>();
		}
	}

	/// <summary>
	/// Settings for one floor from the static sheet, stored in m_dicLbyFloorInfo under the floor
	/// number. Extra floors are stored too but do not raise m_sMaxFloor.
	/// </summary>
	public class JDictLbyFloorInfo
	{
		public byte						m_byLbyBuffCnt;
		public byte						m_byLbyBuffMaxPos;
		public byte						m_byLbyDunCnt;
		public byte						m_byLbyDunMaxPos;
		public int						m_nLbySweepCost;
		public bool						m_isExtraFloor;
	}

	public class DictLabyrinth : Dict
	{
		#region SingletonPattern
		/// <summary>
		/// Registers the two localized text tables this dictionary uses; the list itself is kept by
		/// the Dict base.
		/// </summary>
		public DictLabyrinth()
		{
			m_listTextFileName.Add("Text_Labyrinth_loc_Kor");
			m_listTextFileName.Add("Text_LabyrinthBuff_loc_Kor");
		}
		#endregion

		#region Member Variable
		public Dictionary<UtilSys.JShort, JDictLabyrinthInfo>	m_dicLabyrinthList		= new Dictionary<UtilSys.JShort, JDictLabyrinthInfo>();
		public Dictionary<UtilSys.JShort, JDictLbyEnemyGroup>	m_dicLbyEnemyGroup		= new Dictionary<UtilSys.JShort, JDictLbyEnemyGroup>();
		public Dictionary<UtilSys.JShort, JDictLbyBuffInfo>		m_dicLbyBuffList		= new Dictionary<UtilSys.JShort, JDictLbyBuffInfo>();
		/// <summary>
		/// Keyed by the raw BuffGroupID cell text, which is not parsed into a number.
		/// </summary>
		public Dictionary<string, List<short> >			m_dicLbyBuffGroup		= new Dictionary<string, List<short> >();
		/// <summary>
		/// One entry per labyrinth type, built from the first row of that type met while loading.
		/// </summary>
		public Dictionary<ELbyType, JDictLbyType>		m_dicLbyTypeInfo		= new Dictionary<ELbyType, JDictLbyType>();
		/// <summary>
		/// IDs of the labyrinth rows whose floor is 1, grouped by type in sheet order;
		/// GetLbyIDByTypeAndIdx indexes into these lists.
		/// </summary>
		public Dictionary<ELbyType, List<short>>		m_dicLbyTypeList		= new Dictionary<ELbyType, List<short>>();
		public Dictionary<short, JDictLbyFloorInfo>		m_dicLbyFloorInfo		= new Dictionary<short, JDictLbyFloorInfo>();

		/// <summary>
		/// Static, so it is shared by every instance and read by JDictLabyrinthInfo.m_sFieldLv.
		/// Only LoadData writes it, keeping the largest non-extra floor number it has seen.
		/// </summary>
		public static short								m_sMaxFloor				= 0;

		public const byte LBY_MIDBOSS_IDX = 10;
		public const byte LBY_BOSS_IDX = 11;
		#endregion

		#region Override Function
		//dict 요소 개수 리턴
		protected override int GetNumElement()
		{
			// Counts five of the seven collections; the type summary and type list dictionaries
			// are left out of the total.
			return m_dicLabyrinthList.Count + m_dicLbyEnemyGroup.Count + m_dicLbyBuffList.Count + m_dicLbyBuffGroup.Count + m_dicLbyFloorInfo.Count;
		}

		protected override System.Collections.IEnumerator LoadData()
		{
			List<List<Dictionary<string, string> > >	dicRowData	= new List<List<Dictionary<string, string>>>();
			List<string>								listFileName	= new List<string>();

			//head 제외한 실제 데이터 리스트
			listFileName.Add("xls.Labyrinth");
			listFileName.Add("xls.LabyrinthStatic");
			listFileName.Add("xls.LabyrinthEnemy");
			listFileName.Add("xls.LabyrinthBuff");
			listFileName.Add("xls.LabyrinthBuffGroup");

			// dicRowData holds one row list per file, in the order the names were added, so
			// indices 0 to 4 below must stay in step with listFileName. If reading fails, the
			// coroutine ends without setting success.
			if (!GetDictRowData(listFileName, ref dicRowData))
				yield break;

			//xls.Labyrinth
			foreach (var pair in dicRowData[0])
			{
				JDictLabyrinthInfo		info								= new JDictLabyrinthInfo();
				GetData(pair, "LbyType", ref info.m_eLbyType);
				GetData(pair, "LbyID", ref info.m_sLbyID);
				GetData(pair, "ReqLevel", ref info.m_sReqLevel);
				GetData(pair, "Name", ref info.m_strName, true);
				GetData(pair, "LbyDiff", ref info.m_byDiff);
				GetData(pair, "EnemyEffID", ref info.m_sEnemyEffID);
				GetData(pair, "FieldEffID", ref info.m_listFieldEffID, 1); 
				GetData(pair, "Floor", ref info.m_byFloor);
				GetData(pair, "MonsterGrade", ref info.m_byMonGrade);
				GetData(pair, "AbilityRatio", ref info.m_fAbilityRatio);
				GetData(pair, "CooltimeRatio", ref info.m_fCooltimeRatio);
				GetData(pair, "RndField", ref info.m_listRndFields, 1);
				GetData(pair, "DunGroup", ref info.m_sDunIDGroup);
				GetData(pair, "MidBoss", ref info.m_sMidBossDunID);
				GetData(pair, "Boss", ref info.m_sBossDunID);
				GetData(pair, "BuffGroup", ref info.m_strBuffGroup, false);
				GetData(pair, "ClearReward", ref info.m_sClearRewardID);
				GetData(pair, "ClearLabyrinthPoint", ref info.m_nClearLabyrinthPoint);
				GetData(pair, "BgResource", ref info.m_strBgResource, false);
				string typeDesc = string.Empty;
				GetData(pair, "TypeDesc", ref typeDesc, true);
				GetData(pair, "Desc", ref info.m_strDesc, true);
				// Collapses doubled quotes in the description text into single ones; DescField
				// gets the same treatment below.
				info.m_strDesc = info.m_strDesc.Replace("\"\"", "\"");
				GetData(pair, "DescField", ref info.m_strDescField, true);
				info.m_strDescField = info.m_strDescField.Replace("\"\"", "\"");

				// Dictionary.Add throws on a duplicate key, so each labyrinth ID must be unique in
				// the sheet. The same holds below for floor numbers, enemy group IDs, buff IDs and
				// buff group IDs.
				m_dicLabyrinthList.Add(info.m_sLbyID, info);

				// Later rows of the same type do not overwrite the summary, so its name, image and
				// TypeDesc come from whichever row of that type appears first.
				if(m_dicLbyTypeInfo.ContainsKey(info.m_eLbyType) == false)
				{
					JDictLbyType typeInfo = new JDictLbyType();
					typeInfo.m_eLbyType = info.m_eLbyType;
					typeInfo.m_strName = info.m_strName;
					typeInfo.m_strImgResource = info.m_strBgResource;
					typeInfo.m_strDesc = typeDesc;

					m_dicLbyTypeInfo.Add(info.m_eLbyType, typeInfo);
				}

				if (info.m_byFloor == 1)
				{
					List<short> listLbyID;
					if(!m_dicLbyTypeList.TryGetValue(info.m_eLbyType, out listLbyID))
					{
						listLbyID = new List<short>();
						m_dicLbyTypeList.Add(info.m_eLbyType, listLbyID);
						listLbyID = m_dicLbyTypeList[info.m_eLbyType];
					}
					listLbyID.Add(info.m_sLbyID);
				}
				
				// YieldTick lets the load spread over several frames; each of the loops below does
				// the same.
				if (YieldTick())
					yield return null;
			}

			//xls.LabyrinthStatic
			foreach (var pair in dicRowData[1])
			{
				JDictLbyFloorInfo		floorInfo							= new JDictLbyFloorInfo();
				short				floor								= 0;
				GetData(pair, "Floor", ref floor);
				GetData(pair, "LbyBuffCnt", ref floorInfo.m_byLbyBuffCnt);
				GetData(pair, "LbyBuffIdx", ref floorInfo.m_byLbyBuffMaxPos);
				GetData(pair, "LbyDunCnt", ref floorInfo.m_byLbyDunCnt);
				GetData(pair, "LbyDunIdx", ref floorInfo.m_byLbyDunMaxPos);
				GetData(pair, "LbySweepCost", ref floorInfo.m_nLbySweepCost);
				GetData(pair, "ExtraFloor", ref floorInfo.m_isExtraFloor);

				// Extra floors are left out, so m_sMaxFloor ends as the top regular floor. It
				// starts at 0 and only grows.
				if (!floorInfo.m_isExtraFloor && m_sMaxFloor < floor)
				{
					m_sMaxFloor = floor;
				}

				m_dicLbyFloorInfo.Add(floor, floorInfo);

				if (YieldTick())
					yield return null;
			}

			//xls.LabyrinthEnemy
			foreach (var pair in dicRowData[2])
			{
				JDictLbyEnemyGroup				info								= new JDictLbyEnemyGroup();
				GetData(pair, "EnemyGroupID", ref info.m_sGroupID);
				GetData(pair, "EnemyDunID", ref info.m_listDunIDList, 1);

				m_dicLbyEnemyGroup.Add(info.m_sGroupID, info);

				if (YieldTick())
					yield return null;
			}

			//xls.LabyrinthBuff
			foreach (var pair in dicRowData[3])
			{
				JDictLbyBuffInfo				info									= new JDictLbyBuffInfo();
				GetData(pair, "LbyBuffID", ref info.m_sLbyBuffID);
				GetData(pair, "MagicEffID", ref info.m_sMagicEffID);
				GetData(pair, "Icon", ref info.m_strIcon, false);
				GetData(pair, "FieldEffect", ref info.m_strFieldEff, false);
				GetData(pair, "GetEffect", ref info.m_strGetEff, false);
	
				m_dicLbyBuffList.Add(info.m_sLbyBuffID, info);

				if (YieldTick())
					yield return null;
			}

			//xls.LabyrinthBuffGroup
			foreach (var pair in dicRowData[4])
			{
				List<short>						listBuffList							= new List<short>();
				GetData(pair, "BuffID", ref listBuffList, 1);
			
				// BuffGroupID is read straight from the row, so a row without that column throws
				// KeyNotFoundException.
				m_dicLbyBuffGroup.Add(pair["BuffGroupID"], listBuffList);

				if (YieldTick())
					yield return null;
			}

			// Set only after all five sheets have been read.
			success = true;
		}
		#endregion

		#region Public Function
		/// <summary>
		/// 필드의 그라운드명을 가져옵니다.
		/// </summary>		
		/// <param name="sLbyID">
		/// A <see cref="System.Int16"/>
		/// 미궁 아이디
		/// </param>
		///<param name="sFieldID">
		///A <see cref="System.Int16"/>
		/// 필드 아이디
		///</param>
		///<returns>
		///A <see cref="System.String"/>
		///그라운드명
		///</returns>
		public string GetFieldName(short sLbyID, short sFieldID)
		{
			// Returns the string "-1" both for the -1 ID and for an unknown labyrinth.
			if (sLbyID == -1)
			{
				return "-1";
			}

			JDictLabyrinthInfo labyrinthInfo;
			if (!m_dicLabyrinthList.TryGetValue(sLbyID, out labyrinthInfo))
				return "-1";

			string groundNameKey = string.Empty;

			switch (labyrinthInfo.m_eLbyType)
			{
				case ELbyType.eA_Type: groundNameKey = "FieldLbyTypeA"; break;
				case ELbyType.eB_Type: groundNameKey = "FieldLbyTypeB"; break;
				case ELbyType.eC_Type: groundNameKey = "FieldLbyTypeC"; break;
			}

			// Folds the field ID into 0-8: 0-2 become 0, 5 becomes 4, and 3, 4 and 6-8 stay as
			// they are. For an A-type labyrinth, field 14 gives 14 % 9 = 5, then 4, so the result
			// is "FieldLbyTypeA4". A type other than A, B or C leaves the prefix empty. A negative
			// ID keeps its negative remainder, matches no case, and passes through unchanged.
			sFieldID = (short)(sFieldID % 9);
			switch (sFieldID)
			{
				case 0:
				case 1:
				case 2:
					sFieldID = 0;
					break;
				case 3:
				case 4:
					break;
				case 5:
					sFieldID = 4;
					break;
				case 6:
				case 7:
				case 8:
					break;
			}

			return groundNameKey + sFieldID.ToString();
		}

		/// <summary>
		/// 다음 미궁ID를 반환합니다.
		/// </summary>
		/// <param name="sLbyID">
		/// A <see cref="System.Int16"/>
		/// 현재 미궁 ID
		/// </param>
		///<returns>
		///A <see cref="System.Int16"/>
		///현재 미궁의 다음 미궁 ID
		///</returns>
		public short GetNextFloor(short sLbyID)
		{
			// Finds the next floor by a linear scan for a row with the same type, the same
			// required level and a floor one higher. The first match in enumeration order wins. It
			// returns -1 when the ID is unknown or no such row exists, as on the last floor.
			JDictLabyrinthInfo	findLabyrinthInfo;
			if (!m_dicLabyrinthList.TryGetValue(sLbyID, out findLabyrinthInfo))
				return -1;

			JDictLabyrinthInfo	candidateInfo;

			foreach (var pair in m_dicLabyrinthList)
			{
				candidateInfo = pair.Value;

				//타입 비교
				if (findLabyrinthInfo.m_eLbyType != candidateInfo.m_eLbyType)
					continue;

				//요구레벨 비교
				if (findLabyrinthInfo.m_sReqLevel != candidateInfo.m_sReqLevel)
					continue;

				//층 비교
				if ((findLabyrinthInfo.m_byFloor + 1) == candidateInfo.m_byFloor)
				{
					return pair.Key;
				}
			}

			return -1;
		}

		/// <summary>
		/// 미궁 타입을 반환합니다.
		/// </summary>
		/// <param name="sID">
		/// A <see cref="System.Int16"/>
		/// 미궁ID
		/// </param>
		///<returns>
		///A <see cref="ELbyType"/>
		///미궁 타입
		///</returns>
		public ELbyType GetType(short sID)
		{
			// Returns ELbyType.eMAX for an unknown ID.
			JDictLabyrinthInfo		findLabyrinthInfo;
			if (!m_dicLabyrinthList.TryGetValue(sID, out findLabyrinthInfo))
				return ELbyType.eMAX;

			return findLabyrinthInfo.m_eLbyType;
		}

		/// <summary>
		/// 미궁의 아이디로 미궁의 구조체를 얻어옵니다.
		/// </summary>
		/// <param name="sLbyID">
		/// A <see cref="System.Int16"/>
		/// 미궁 아이디
		/// </param>
		///<returns>
		///A <see cref="JDictLabyrinthInfo"/>
		///미궁에 관한 구조체
		///</returns>
		public JDictLabyrinthInfo GetLabyrinInfo(short sLbyID)
		{
			JDictLabyrinthInfo		info;
			if (!m_dicLabyrinthList.TryGetValue(sLbyID, out info))
				return null;

			return info;
		}

		/// <summary>
		/// 적 그룹 ID로 적 그룹 구조체를 얻어옵니다.
		/// </summary>
		/// <param name="sGroupID">
		/// A <see cref="System.Int16"/>
		/// 적 그룹의 ID
		/// </param>
		///<returns>
		///A <see cref="JDictLbyEnemyGroup"/>
		///적 그룹에 관한 구조체
		///</returns>
		public JDictLbyEnemyGroup GetLbyEnemyGroup(short sGroupID)
		{
			JDictLbyEnemyGroup		info;
			if (!m_dicLbyEnemyGroup.TryGetValue(sGroupID, out info))
				return null;

			return info;
		}
		
		/// <summary>
		/// 미궁 층별 버프 카운트를 가져옵니다.
		/// </summary>
		/// <param name="byFloor">
		/// <see cref="System.Byte"/>
		/// 미궁 층
		/// </param>
		///<param name="byBuffCnt">
		///<see cref="System.Byte"/>
		///버프 카운트
		///</param>
		///<param name="byBuffMaxPos">
		///<see cref="System.Byte"/>
		///버프 최대 포지션
		///</param>
		///<param name="byDunCnt">
		///<see cref="System.Byte"/>
		///던전 카운트
		///</param>
		///<param name="byDunMaxPos">
		///<see cref="System.Byte"/>
		///던전 최대 포지션
		///</param>
		///<returns>
		///A <see cref="System.Boolean"/>
		///성공 여부
		///</returns>
		public bool GetDunNBuffCount(byte byFloor, out byte byBuffCnt, out byte byBuffMaxPos, out byte byDunCnt, out byte byDunMaxPos)
		{
			// All outputs are zeroed first, so callers see zeros whenever false is returned.
			byBuffCnt		= 0;
			byBuffMaxPos	= 0;
			byDunCnt		= 0;
			byDunMaxPos		= 0;

			// Floor 0 is rejected here. The upper check compares the floor number with the number
			// of floor rows, which assumes floors are numbered 1..Count.
			if (byFloor < 1)
			{
				return false;
			}
			
			short			nFloor		= byFloor;
			JDictLbyFloorInfo		info			= GetLbyFloorInfo(nFloor);
			if (byFloor < 0 || byFloor > m_dicLbyFloorInfo.Count)
			{
				return false;
			}

			byBuffCnt			= info.m_byLbyBuffCnt;
			byBuffMaxPos		= info.m_byLbyBuffMaxPos;
			byDunCnt			= info.m_byLbyDunCnt;
			byDunMaxPos			= info.m_byLbyDunMaxPos;
			return true;
		}

		/// <summary>
		/// 버프그룹에 있는 모든 버프를 가져옵니다.
		/// </summary>
		/// <param name="strBuffGroupID">
		/// A <see cref="System.String"/>
		/// 미궁의 버프 그룹 아이디
		/// </param>
		///<returns>
		///A <see cref="System.Boolean"/>
		///버프 그룹 존재 여부
		///</returns>
		public bool GetBuffGroup(string strBuffGroupID, out List<short> listBuffGroup)
		{
			if (!m_dicLbyBuffGroup.TryGetValue(strBuffGroupID, out listBuffGroup))
				return false;

			return true;
		}

		/// <summary>
		/// 미궁의 레벨을 얻어옵니다.
		/// </summary>
		/// <param name="sID">
		/// A <see cref="System.Int16"/>
		/// 미궁 아이디
		/// </param>
		///<returns>
		///A <see cref="System.Int16"/>
		///요구 레벨
		///</returns>
		public short GetReqLevel(short sID)
		{
			JDictLabyrinthInfo		findLabyrinthInfo;
			if (!m_dicLabyrinthList.TryGetValue(sID, out findLabyrinthInfo))
				return -1;

			return findLabyrinthInfo.m_sReqLevel;
		}

		/// <summary>
		/// Copies the clear reward box ID and labyrinth points of the given labyrinth into the ref
		/// arguments.
		/// </summary>
		public bool GetClearReward(short sLbyID, ref short sRandomBoxID, ref int nLabyrinthPoint)
		{
			JDictLabyrinthInfo		info						= GetLabyrinInfo(sLbyID);
			if (info == null)
				return false;

			sRandomBoxID			= info.m_sClearRewardID;
			nLabyrinthPoint			= info.m_nClearLabyrinthPoint;

			// Both values are already written when false is returned here, so the caller sees a
			// negative box ID or non-positive point value together with the failure.
			if (sRandomBoxID < 0 || nLabyrinthPoint <= 0)
				return false;

			return true;
		}

		public JDictLbyBuffInfo GetLbyBuffInfo(short sLbyBuffID)
		{
			JDictLbyBuffInfo		info;
			// A missing buff leaves info at its default value, which is what gets returned.
			m_dicLbyBuffList.TryGetValue(sLbyBuffID, out info);

			return info;
		}

		/// <summary>
		/// Maps a type and a position to a labyrinth ID through m_dicLbyTypeList. Index 0 is the
		/// first floor-1 labyrinth of that type in sheet order.
		/// </summary>
		public short GetLbyIDByTypeAndIdx(ELbyType eType, int idx)
		{
			List<short>	listLbyID;
			if (!m_dicLbyTypeList.TryGetValue(eType, out listLbyID))
			{
				return -1;
			}

			// An unknown type or an index outside the list gives -1.
			if (idx < 0 || idx >= listLbyID.Count)
			{
				return -1;
			}

			return listLbyID[idx];
		}

		/// <summary>
		/// Looks up the labyrinth's floor number and returns that floor's sweep cost from the
		/// static sheet. It returns -1 for an unknown labyrinth or a floor outside the range.
		/// </summary>
		public int GetSweepCost(short sLbyID)
		{
			JDictLabyrinthInfo		info			= GetLabyrinInfo(sLbyID);

			if (info == null)
			{
				return -1;
			}

			// The check below uses > Count, as GetDunNBuffCount does, so the two treat the last
			// floor the same.
			short			floor			= info.m_byFloor;
			JDictLbyFloorInfo		lbyFloorInfo	= GetLbyFloorInfo(floor);

			if (floor < 0 || floor > m_dicLbyFloorInfo.Count)
			{
				return -1;
			}

			return lbyFloorInfo.m_nLbySweepCost;
		}

		/// <summary>
		/// Returns null when the floor number has no row.
		/// </summary>
		public JDictLbyFloorInfo GetLbyFloorInfo(short sLbyFloor)
		{
			JDictLbyFloorInfo		lbyFloorInfo;
			if(!m_dicLbyFloorInfo.TryGetValue(sLbyFloor, out lbyFloorInfo))
			{
				return null;
			}

			return lbyFloorInfo;
		}
		#endregion
	}
}
