/*
 * Loads spirit definitions, grade data and passive skill upgrade costs, and links the spirits into
 * a tree through each one's higher-rank ID. LoadData fills dicSpirit first, then builds one
 * SpiritNode per spirit and picks rootNode, and only then reads the grade and cost tables.
 * CheckSpiritEnableCreate and GetNode read the tree, while GetSpiritPassiveLvupinfo combines a
 * spirit's class with a cost row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UtilSys;

namespace JDict
{
	public class DictSpiritInfo
	{
		public JShort						m_sSpiritID			= -1;		// 영혼 고유 id
		public string						m_strName			= string.Empty;	// 영혼명
		public string						m_strIcon			= string.Empty;	// 아이콘
		public JShort						m_sHighRankID		= -1;		// 상위 영혼 id
		public string						m_strDesc			= string.Empty;	// 영혼 설명
		public byte 						m_byClass;							// 영혼 등급
		public byte 						m_byFrameGrade;						// 프레임 등급
		public List<JShort>					m_listSkill			= new List<JShort>();	// 스킬 목록
		public string						m_strResource		= string.Empty;	// 프리팹경로
		public float						m_fWorldGUIDist;					// 월드 팝업 거리
		public float						m_fWorldGUIScale	= 1.0f;			// 월드 팝업 스케일
		public float						m_fWorldGUICamPosY;					// 월드 팝업 카메라 높이
	}

	public class JDictSpiritGrade
	{
		public JByte						m_byGrade;
		public int							m_nReqPieceCnt;
		public int							m_nTotReqPieceCnt;
		public int							m_nReqGold;
		public int							m_nTotReqGold;
		public byte							m_bySkillCnt;
		public JFloat						m_fSkillRatio;
	}

	public class DictSpiritSkillLevelUp
	{
		public int							m_nLevel;
		public List<int>					m_listDemandGold;

		public DictSpiritSkillLevelUp()
		{
			m_nLevel		= -1;
			m_listDemandGold= new List<int>();
		}
	}

	/// <summary>
	/// Tree node for one spirit. m_sParentID is the higher-rank spirit, and m_listChildID lists the
	/// spirits that name this one as their higher rank. m_nChildIdx holds an index that InitChildIx
	/// resets to 0; nothing in this file reads it.
	/// </summary>
	public class SpiritNode
	{
		public short						m_sMyID;
		public byte							m_byMyClass;
		public short						m_sParentID;
		public List<short>					m_listChildID;

		public int							m_nChildIdx;

		public SpiritNode()
		{
			m_sMyID				= -1;
			m_byMyClass			= 0;
			m_sParentID			= -1;
			m_listChildID		= new List<short>();
		}

		public void InitChildIx()
		{
			m_nChildIdx			= 0;
		}
	}

	public class DictSpirit : Dict
	{
		public	Dictionary<JShort, DictSpiritInfo>				dicSpirit			= new Dictionary<JShort, DictSpiritInfo>();
		public Dictionary<JByte, JDictSpiritGrade>				dicSpiritGrade 		= new Dictionary<JByte, JDictSpiritGrade>();
		/// <summary>
		/// Keyed by level. Each entry holds three costs from columns Gold1 to Gold3, and
		/// GetSpiritPassiveLvupinfo chooses one by spirit class.
		/// </summary>
		private Dictionary<int, DictSpiritSkillLevelUp>			dicSkillLevelUp 	= new Dictionary<int, DictSpiritSkillLevelUp>();

		public Dictionary<short, SpiritNode>					dicSpiritNode		= new Dictionary<short, SpiritNode>();
		/// <summary>
		/// Starts as an empty node with class 0 and is replaced during load. It stays that empty
		/// node if no spirit qualifies.
		/// </summary>
		public SpiritNode										rootNode			= new SpiritNode();

		public DictSpirit()
		{
			m_listTextFileName.Add("Text_Spirit_loc_Kor");
		}

		protected override int										GetNumElement()
		{
			return dicSpirit.Count + dicSpiritGrade.Count + dicSkillLevelUp.Count;
		}

		protected override IEnumerator								LoadData()
		{
			List<List<Dictionary<string, string>>> dicRowData		= new List<List<Dictionary<string, string>>>();

			List<string> listFilename = new List<string>();
			listFilename.Add("xls.Spirit");
			listFilename.Add("xls.SpiritGrade");
			listFilename.Add("xls.SpiritSkillLevel");

			if(!GetDictRowData(listFilename, ref dicRowData))
				yield break;

			foreach (Dictionary<string, string> row in dicRowData[0])
			{
				DictSpiritInfo info = new DictSpiritInfo();
				GetData(row, ref info);

				dicSpirit.Add(info.m_sSpiritID, info);
				
				if (YieldTick())
					yield return null;
			}

			// Runs only after every spirit is loaded, because finding children scans the whole
			// dictionary for matching higher-rank IDs. Each spirit is compared with every other,
			// so the work grows with the square of the spirit count.
			foreach (DictSpiritInfo info in dicSpirit.Values)
			{
				SpiritNode node = new SpiritNode();
				node.m_sMyID = info.m_sSpiritID;
				node.m_byMyClass = (byte)info.m_byClass;
				node.m_sParentID = info.m_sHighRankID;

				foreach (DictSpiritInfo childInfo in dicSpirit.Values)
				{
					if (info.m_sSpiritID == childInfo.m_sHighRankID)
					{
						node.m_listChildID.Add(childInfo.m_sSpiritID);
					}
				}

				dicSpiritNode.Add(info.m_sSpiritID, node);

				// The root is a spirit with no higher rank (-1), at least one child, and a class
				// strictly above the current root's. If parentless spirits of class 3 and 5 both
				// have children, the class 5 one wins; on equal classes, the first one enumerated
				// stays.
				if (node.m_sParentID == -1 &&
					node.m_listChildID.Count > 0 &&
					node.m_byMyClass > rootNode.m_byMyClass)
				{
					rootNode = node;
				}
			}

			// If loading stops in the tables below, the tree already built is kept.
			foreach (Dictionary<string, string> row in dicRowData[1])
			{
				JDictSpiritGrade info = new JDictSpiritGrade();

				GetData(row, "Grade",							ref info.m_byGrade);
				GetData(row, "ReqPieceCnt",						ref info.m_nReqPieceCnt);
				GetData(row, "TotReqPieceCnt",					ref info.m_nTotReqPieceCnt);
				GetData(row, "ReqGold",							ref info.m_nReqGold);
				GetData(row, "TotReqGold",						ref info.m_nTotReqGold);
				GetData(row, "SkillCnt",						ref info.m_bySkillCnt);
				GetData(row, "SkillRatio",						ref info.m_fSkillRatio);

				dicSpiritGrade.Add(info.m_byGrade, info);

				if (YieldTick())
					yield return null;
			}

			foreach (Dictionary<string, string> row in dicRowData[2])
			{
				DictSpiritSkillLevelUp info = new DictSpiritSkillLevelUp();

				GetData(row, "Level", ref info.m_nLevel);
				for(int idx=1; idx<=3; ++idx)
				{
					int nDemandGold	=0;
					GetData(row, string.Format("Gold{0}", idx), ref nDemandGold);
					info.m_listDemandGold.Add(nDemandGold);
				}

				if(info.m_listDemandGold.Count != 3)
					yield break;

				dicSkillLevelUp.Add(info.m_nLevel, info);

				if (YieldTick())
					yield return null;
			}

			success = true;
		}

		//============================================================//
		// GetData
		//============================================================//
		private bool												GetData(Dictionary<string, string> row, ref DictSpiritInfo info)
		{
			// Reads every spirit column into info. The overload always returns true, and LoadData
			// ignores the result.
			GetData(row, "SpiritID",							ref info.m_sSpiritID);
			GetData(row, "Name",								ref info.m_strName, true);
			GetData(row, "Icon",								ref info.m_strIcon, false);
			GetData(row, "HighRankSpiritID",					ref info.m_sHighRankID);
			GetData(row, "Resource",							ref info.m_strResource, false);
			GetData(row, "Desc",								ref info.m_strDesc,		true);
			GetData(row, "Class",								ref info.m_byClass);
			GetData(row, "FrameGrade",							ref info.m_byFrameGrade);
			GetData(row, "SkillID",								ref info.m_listSkill,	1);
			GetData(row, "WorldGUIDist",						ref info.m_fWorldGUIDist);
			GetData(row, "WorldGUIScale",						ref info.m_fWorldGUIScale);
			GetData(row, "WorldGUICamPosY",						ref info.m_fWorldGUICamPosY);

			return true;
		}

		//============================================================//
		// Public
		//============================================================//
		public DictSpiritInfo										GetSpirit(short sSpiritID)
		{
			DictSpiritInfo info;

			if(!dicSpirit.TryGetValue(sSpiritID, out info))
				return null;

			return info;
		}
		
		public JDictSpiritGrade										GetSpiritGrade(byte byGrade)
		{
			JDictSpiritGrade info;
			if(!dicSpiritGrade.TryGetValue(byGrade, out info))
				return null;

			return info;
		}
		/************************************************************************/
		/* 영혼 버프 스킬 레벨업 비용                                           */
		/************************************************************************/
		public bool													GetSpiritPassiveLvupinfo(int nLevel, short sSpiritID, ref int nDemandGold)
		{
			DictSpiritInfo info;
			if(!dicSpirit.TryGetValue(sSpiritID, out info))
				return false;
			DictSpiritSkillLevelUp levelupInfo;
			if(!dicSkillLevelUp.TryGetValue(nLevel, out levelupInfo))
				return false;
			// Spirit classes 1 to 3 pick Gold1 to Gold3, so a class 2 spirit at level 4 pays Gold2
			// of the level 4 row. Class 0 becomes -1 and returns false, as do unknown spirits and
			// levels; nDemandGold is left untouched in those cases.
			int nSpiritClass			= info.m_byClass-1;
			if(nSpiritClass < 0 || nSpiritClass >= levelupInfo.m_listDemandGold.Count)
				return false;
			nDemandGold					= levelupInfo.m_listDemandGold[nSpiritClass];
			return true;
		}

		/// <summary>
		/// Returns true when every child of the spirit appears in listSpirit. Only membership is
		/// checked, so one listed copy satisfies each child. A spirit without children returns
		/// true, and an unknown ID returns false.
		/// </summary>
		public bool CheckSpiritEnableCreate(short sSpiritId, List<short> listSpirit)
		{
			SpiritNode node = new SpiritNode();

			if (!dicSpiritNode.ContainsKey(sSpiritId))
				return false;
			
			node = dicSpiritNode[sSpiritId];

			foreach (short item in node.m_listChildID)
			{
				if (!listSpirit.Contains(item))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Returns the grade of the first entry, in dictionary enumeration order, whose skill count
		/// equals skillCount, or 0 if none matches.
		/// </summary>
		public byte GetSkillOpenGrade(int skillCount)
		{
			byte grade = 0;

			foreach (JDictSpiritGrade item in dicSpiritGrade.Values)
			{
				if (item.m_bySkillCnt == skillCount)
				{
					grade = (byte)item.m_byGrade;
					break;
				}
			}

			return grade;
		}

		public SpiritNode GetNode(short sID)
		{
			SpiritNode node;
			if (!dicSpiritNode.TryGetValue(sID, out node))
				return null;

			return node;
		}

		/// <summary>
		/// Resets m_nChildIdx on every node in dicSpiritNode. rootNode is reset as well only when
		/// it is one of those nodes.
		/// </summary>
		public void InitNodeChildIdx()
		{
			foreach (SpiritNode item in dicSpiritNode.Values)
			{
				item.InitChildIx();
			}
		}
	};
}
