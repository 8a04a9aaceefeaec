/*
 * Builds the shop catalogue from two tables and draws a randomized item list for a shop on
 * renewal. LoadData reads product groups first, then passes each shop row through ShopInfoSet.
 * ShopInfoSet splits rows into fixed and random lists per shop type and expands group rows into
 * one entry per group member. ShopRenewInfoGet takes every fixed entry the account level allows,
 * fills the rest from a shuffled random list, and pads the result to twelve slots.
 * ShopGuildWarUnitPiece reads unit products out of the random list of shop type 9.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UtilSys;

namespace JDict
{
	public class JDictProductGroup
	{
		public short					m_sGroupID				= 0;
		public byte						m_byProductType			= 0;
		public List<short>				m_listProductID			= new List<short>();

		public JDictProductGroup()
		{
			m_sGroupID 				= 0;
			m_byProductType			= 0;
		}
	}

	public class JDictShopInfo
	{
		public byte					m_byShopType			= 0;
		public byte					m_byProductType			= 0;
		public short				m_sProductID			= 0;
		public int					m_nProductCount			= 0;
		public byte					m_byReqValueType		= 0;
		public int					m_nReqValue				= 0;
		public bool					m_bFix					= false;
		public short				m_sReqLevel				= 1;
		public byte					m_byReqVIPStep			= 0;

		public JDictShopInfo()
		{
			m_byShopType			= 0;
			m_byProductType			= 0;
			m_sProductID			= 0;
			m_nProductCount			= 0;
			m_byReqValueType		= 0;
			m_nReqValue				= 0;
			m_bFix					= false;
			m_sReqLevel				= 1;
			m_byReqVIPStep			= 0;
		}
	}

	public class DictShop : Dict
	{
		/// <summary>
		/// Maps each shop type to the number of real entries ShopRenewInfoGet must produce; a type
		/// missing here makes that method return false. Type 7 asks for 12 entries and type 1 for
		/// 3.
		/// </summary>
		public Dictionary<byte, int>								m_dictShopListCnt;
		public Dictionary<short, JDictProductGroup>					m_dictProductGroup;
		public Dictionary<byte, List<JDictShopInfo>>				m_dictShopFix;
		public Dictionary<byte, List<JDictShopInfo>>				m_dictShopRandom;
		
		/// <summary>
		/// Counts the Shop rows processed, not the entries created, since one group row can add
		/// several entries. GetNumElement adds it to the group count.
		/// </summary>
		private	int													m_CntList									= 0;

		//============================================================//
		// Setting
		//============================================================//
		public									DictShop()
		{
			m_dictShopListCnt = new Dictionary<byte, int>
			{
				{(byte)1, 3}, {(byte)2, 8}, {(byte)3, 8}, {(byte)4, 8}, {(byte)5, 8}, {(byte)6, 8},
				{(byte)7, 12}, {(byte)8, 8}, {(byte)9, 10}, {(byte)10, 8}, {(byte)11, 8}, {(byte)12, 8},
			};
			
			m_dictProductGroup			= new Dictionary<short, JDictProductGroup>();
			m_dictShopFix				= new Dictionary<byte, List<JDictShopInfo>>();
			m_dictShopRandom			= new Dictionary<byte, List<JDictShopInfo>>();
		}

		protected override int					GetNumElement()
		{
			return m_dictProductGroup.Count + m_CntList;
		}

		protected override IEnumerator			LoadData()
		{
			List<List<Dictionary<string, string>>> dicRowData = new List<List<Dictionary<string, string>>>();
			
			List<string> listFileName = new List<string>();
			// ProductGroup is listed first because ShopInfoSet looks groups up while Shop rows are
			// read. Indexes 0 and 1 of dicRowData follow this order.
			listFileName.Add("xls.ProductGroup");
			listFileName.Add("xls.Shop");

			if(!GetDictRowData(listFileName, ref dicRowData))
				yield break;

			foreach (Dictionary<string, string> row in dicRowData[0])
			{// 상품그룹을 넣어준다
				JDictProductGroup groupInfo = new JDictProductGroup();
				
				GetData(row, "ProductGroupID",				ref groupInfo.m_sGroupID);
				GetData(row, "ProductType",					ref groupInfo.m_byProductType);
				GetData(row, "ProductID",					ref groupInfo.m_listProductID, 1);
				m_dictProductGroup.Add(groupInfo.m_sGroupID, groupInfo);
			}

			foreach (Dictionary<string, string> row in dicRowData[1])
			{// 상점 정보를 List에 넣어준다
				byte byShopType 			= 1;
					GetData(row, "Type",					ref byShopType);

				List<JDictShopInfo> listFixInfo				= new List<JDictShopInfo>();
				List<JDictShopInfo> listRandomInfo			= new List<JDictShopInfo>();

				// A row naming an unknown group stops loading here. success stays false, and the
				// entries from earlier rows stay merged.
				if(!ShopInfoSet(row, byShopType, ref listFixInfo, ref listRandomInfo))
					yield break;

				// Several rows can share a shop type, so the first row creates the list and later
				// rows append to it.
				if (!m_dictShopFix.ContainsKey(byShopType))
					m_dictShopFix.Add(byShopType, listFixInfo);
				else
					m_dictShopFix[byShopType].AddRange(listFixInfo);

				if (!m_dictShopRandom.ContainsKey(byShopType))
					m_dictShopRandom.Add(byShopType, listRandomInfo);
				else
					m_dictShopRandom[byShopType].AddRange(listRandomInfo);

				m_CntList++;
			}

			success 	= true;
		}

		/// <summary>
		/// Turns one Shop row into entries and appends them to the caller's fixed or random list,
		/// chosen by the row's Fix flag. A product type of 255 without SelectOne is expanded at
		/// load. For a group with three product IDs, three entries are added; each takes the
		/// group's product type and one of its IDs, and keeps the row's count, requirement and
		/// level. Returns false only when the named group does not exist.
		/// </summary>
		protected bool							ShopInfoSet(Dictionary<string, string> row, byte byShopType, ref List<JDictShopInfo> listFixInfo, ref List<JDictShopInfo> listRandomInfo)
		{
			JDictShopInfo info				= new JDictShopInfo();
			bool		  bSelectOne		= false;
				GetData(row, "Fix",						ref info.m_bFix);
				GetData(row, "SelectOne",				ref bSelectOne);
				GetData(row, "ProductType",				ref info.m_byProductType);
				GetData(row, "ProductID",				ref info.m_sProductID);
				GetData(row, "Count",					ref info.m_nProductCount);
				GetData(row, "ReqValueType",			ref info.m_byReqValueType);
				GetData(row, "ReqValue",				ref info.m_nReqValue);
				GetData(row, "ReqLevel",				ref info.m_sReqLevel);
			info.m_byShopType			= byShopType;
			
			if (!bSelectOne && info.m_byProductType == 255)
			{// 상품타입 255는 ProductGroup을 확인 해줘야한다
				JDictProductGroup productInfo			= new JDictProductGroup();

				if(!m_dictProductGroup.TryGetValue(info.m_sProductID, out productInfo))
					return false;

				for(int i=0; i< productInfo.m_listProductID.Count; ++i)
				{// 그룹안에 있는 정보를 나열해줘야한다
					JDictShopInfo addInfo		= new JDictShopInfo();
					addInfo.m_byShopType			= info.m_byShopType;
					addInfo.m_nProductCount			= info.m_nProductCount;
					addInfo.m_byReqValueType		= info.m_byReqValueType;
					addInfo.m_nReqValue				= info.m_nReqValue;

					addInfo.m_byProductType			= productInfo.m_byProductType;
					addInfo.m_sProductID			= productInfo.m_listProductID[i];

					addInfo.m_bFix					= info.m_bFix;
					addInfo.m_sReqLevel				= info.m_sReqLevel;

					if (info.m_bFix)
						listFixInfo.Add(addInfo);
					else
						listRandomInfo.Add(addInfo);
				}
			}
			else
			{
				if (info.m_bFix)
					listFixInfo.Add(info);
				else
					listRandomInfo.Add(info);
			}

			return true;
		}
	
		/// <summary>
		/// Appends a renewal list to listShop and returns true only when the list ends with exactly
		/// twelve entries. Fixed entries come first, skipping any above accountLv. Random entries
		/// come next from a Guid-keyed shuffle, again filtered by level, until the shop type's
		/// target is reached. Blank JDictShopInfo objects fill the rest. Items already in listShop
		/// count toward both checks.
		/// </summary>
		public bool								ShopRenewInfoGet(System.Random ran, byte byShopType, ref List<JDictShopInfo> listShop, int accountLv)
		{
			int listTotalCnt				= 0;
			if (!m_dictShopListCnt.TryGetValue(byShopType, out listTotalCnt))
				return false;

			List<JDictShopInfo> listFix		= new List<JDictShopInfo>();
			if(!m_dictShopFix.TryGetValue(byShopType, out listFix))
				return false;

			foreach(JDictShopInfo nowInfo in listFix)
			{
				if(accountLv < nowInfo.m_sReqLevel)
				{
					continue;
				}

				// The type-255 entries left at this point came from SelectOne rows, which load
				// kept unexpanded. Here one group member is picked with ran.
				if (nowInfo.m_byProductType == 255)
				{// 상품타입 255는 ProductGroup을 확인 해줘야한다
					JDictProductGroup groupInfo = new JDictProductGroup();

					if(!m_dictProductGroup.TryGetValue(nowInfo.m_sProductID, out groupInfo))
						return false;

					// For a group of 4 IDs, a draw of 10 picks index 10 % 4 = 2.
					int randData					= ran.Next() % groupInfo.m_listProductID.Count;
					short	sProductID				= groupInfo.m_listProductID[randData];

					JDictShopInfo addInfo			= new JDictShopInfo();
					addInfo.m_byShopType			= byShopType;
					addInfo.m_nProductCount			= nowInfo.m_nProductCount;
					addInfo.m_byReqValueType		= nowInfo.m_byReqValueType;
					addInfo.m_nReqValue				= nowInfo.m_nReqValue;

					addInfo.m_byProductType			= groupInfo.m_byProductType;
					addInfo.m_sProductID			= sProductID;

					listShop.Add(addInfo);
				}
				else
				{
					listShop.Add(nowInfo);
				}
			}

			// If the fixed entries already exceed the target, this value goes negative. The loop
			// below then adds nothing, and the count check returns false.
			int CntRandom	= listTotalCnt - listShop.Count;
			List<JDictShopInfo> listRandom	= new List<JDictShopInfo>();
			if(!m_dictShopRandom.TryGetValue(byShopType, out listRandom))
				return false;

			// Ordering by fresh Guids shuffles a copy, so the stored random list keeps its order.
			List<JDictShopInfo>	listRewewSet	= listRandom.OrderBy(x => Guid.NewGuid()).ToList();
			foreach(JDictShopInfo info in listRewewSet)
			{//랜덤 숫자만큼 돌려준다
				if(CntRandom <= 0)
					break;

				if(accountLv < info.m_sReqLevel)
				{
					continue;
				}

				if (info.m_byProductType == 255)
				{// 상품타입 255는 ProductGroup을 확인 해줘야한다
					JDictProductGroup groupInfo = new JDictProductGroup();

					if(!m_dictProductGroup.TryGetValue(info.m_sProductID, out groupInfo))
						return false;

					int randData					= ran.Next() % groupInfo.m_listProductID.Count;
					short	sProductID				= groupInfo.m_listProductID[randData];

					JDictShopInfo addInfo			= new JDictShopInfo();
					addInfo.m_byShopType			= byShopType;
					addInfo.m_nProductCount			= info.m_nProductCount;
					addInfo.m_byReqValueType		= info.m_byReqValueType;
					addInfo.m_nReqValue				= info.m_nReqValue;

					addInfo.m_byProductType			= groupInfo.m_byProductType;
					addInfo.m_sProductID			= sProductID;

					listShop.Add(addInfo);
				}
				else
				{
					listShop.Add(info);
				}

				CntRandom--;
			}

			if(listShop.Count != listTotalCnt)
			{//상점갯수를 다 못채워 준것입니다
				return false;
			}

			int nNeedFixCnt = 12;
			// Pads the list up to twelve. Shop type 1, with a target of 3, gets 9 blank entries;
			// type 7, with 12, gets none.
			int FixCnt		= nNeedFixCnt - listTotalCnt;
			for(int i=1; i<=FixCnt; ++i)
			{// 상점정렬을 위해 채울 공간이 부족할경우 빈공간으로 넣어줍니다
				JDictShopInfo info			= new JDictShopInfo();
				listShop.Add(info);
			}

			if(listShop.Count != nNeedFixCnt)
			{//상점갯수를 다 못채워 준것입니다
				return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// Appends the IDs of unit products from shop type 9's random list to listUnitID without
		/// clearing it first. Returns false only if that type has no random list. Entries added by
		/// group expansion count here when the group's product type is UNIT.
		/// </summary>
		public bool								ShopGuildWarUnitPiece(ref List<short> listUnitID)
		{
			List<JDictShopInfo> listInfo	= new List<JDictShopInfo>();
			if(!m_dictShopRandom.TryGetValue(9, out listInfo))
				return false;

			foreach(JDictShopInfo info in listInfo)
			{
				if(info.m_bFix == false && info.m_byProductType == (byte)ProductType.UNIT)
					listUnitID.Add(info.m_sProductID);
			}


			return true;
		}
		

	};
}
