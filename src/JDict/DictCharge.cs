/*
 * Loads three shop tables, each keyed by product ID string: paid charge products (xls.Charge),
 * consumable item products (xls.RandomboxProduct) and period packages (xls.PeriodPackage).
 * LoadData reads each table in turn without calling YieldTick, so the whole load finishes in one
 * step of the coroutine. The lookup methods then answer by product ID, by the separate store ID,
 * by consumable item ID, or by comparison against a list of bought products.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace JDict
{
	/// <summary>
	/// One consumable product row; several products may point at the same m_sConsumeItemID.
	/// </summary>
	public class JDictConsumeProductInfo
	{
		public string	 m_strProductID;			//ProductID
		public string	 m_strName;				//Name
		public string	 m_strIcon;				//Icon
		public int		 m_nCubicNeed;			//Price
		public short     m_sConsumeItemID;		//ItemID
		public short	 m_nAmount;				//Amount
		public bool		 m_bIsSell;				//IsSell
		public DateTime  m_tStartDate;			//StartDate
		public DateTime  m_tFinishDate;			//FinishDate
		public short	 m_sBuyLimitCount;		//Buylimit
		public byte		 m_bySellType;			//cost type

		/// <summary>
		/// Casts m_bySellType to and from the enum; the setter truncates the value to a byte.
		/// </summary>
		public ERProdSellType m_eSellType { get{	return (ERProdSellType)m_bySellType;  } set { m_bySellType = (byte)value; } }
	}

	/// <summary>
	/// One paid product row. m_fCash and m_fCash_USD hold prices, while the m_n*Cubic fields hold
	/// the amount of currency granted.
	/// </summary>
	public class JDictChargeInfo
	{
		public string 	m_strProductID;	// ProductId
		public byte 	m_byProductType;	// Product Type (CONFIG_PRODUCT_TYPE)
		public string 	m_strName;		// 이름
		public string 	m_strIcon;		// 이미지 파일경롤
		public float 	m_fCash;		// 실제 금액
		public float    m_fCash_USD;    // 스토어 에서 가격확인용(애플) 
		public int 	    m_nPayCubic;	// 결제 금액
		public int      m_nBaseCubic;	// 기본 충전금액
		public int 	    m_nBonusCubic;	// 보너스금액
		public string	m_strOneStoreID;

		public JDictChargeInfo()
		{
			m_strProductID = string.Empty;
			m_byProductType = 0;
			m_strName = string.Empty;
			m_strIcon = string.Empty;
			m_fCash = 0;
			m_nPayCubic = 0;
			m_nBaseCubic = 0;
			m_nBonusCubic = 0;
			m_strOneStoreID = string.Empty;
		}
	}

	/// <summary>
	/// One period-limited package row with up to four rewards. The constructor sets -1 as the
	/// default for the goal, cash and reward ID and value fields, and 0 for the reward types.
	/// </summary>
	public class JDictChargePeriodInfo	// 기간한정 상품(JDictChargeInfo 에서 skip된 데이터만 사용)
	{
		public string	m_strProductID;		//ProductID
		public byte	m_byProductType;		//PackType
		public short	m_sGoalValue;		//GoalValue
		public int		m_nCashCubic;		//CashCubic
		public byte	m_byRewardType1;		//Type1
		public short	m_sRewardID1;		//ID1
		public int		m_nRewardValue1;	//Value1
		public byte	m_byRewardType2;		//Type2
		public short	m_sRewardID2;		//ID2
		public int		m_nRewardValue2;	//Value2
		public byte	m_byRewardType3;		//Type3
		public short	m_sRewardID3;		//ID3
		public int		m_nRewardValue3;	//Value3
		public byte	m_byRewardType4;		//Type4
		public short	m_sRewardID4;		//ID4
		public int		m_nRewardValue4;	//Value4

		public JDictChargePeriodInfo()
		{
			m_strProductID = string.Empty;
			m_byProductType = 0;
			m_sGoalValue = -1;
			m_nCashCubic = -1;
			m_byRewardType1 = 0;
			m_sRewardID1 = -1;
			m_nRewardValue1 = -1;
			m_byRewardType2 = 0;
			m_sRewardID2 = -1;
			m_nRewardValue2 = -1;
			m_byRewardType3 = 0;
			m_sRewardID3 = -1;
			m_nRewardValue3 = -1;
			m_byRewardType4 = 0;
			m_sRewardID4 = -1;
			m_nRewardValue4 = -1;
		}
	}

	public class DictCharge : Dict
	{
		public Dictionary<string, JDictChargeInfo> m_dicChargeInfo = new Dictionary<string, JDictChargeInfo>();
		public Dictionary<string, JDictConsumeProductInfo> m_dicConsumeInfo = new Dictionary<string, JDictConsumeProductInfo>();
		public Dictionary<string, JDictChargePeriodInfo> m_dicChargePeriodInfo = new Dictionary<string, JDictChargePeriodInfo>();
		
		public DictCharge()
		{
			
		}

		protected override int GetNumElement()
		{
			return m_dicChargeInfo.Count + m_dicConsumeInfo.Count + m_dicChargePeriodInfo.Count;
		}

		protected override IEnumerator LoadData()
		{
			List<List<Dictionary<string, string>>> dicRowData = new List<List<Dictionary<string, string>>>();
			
			List<string> listFileName = new List<string>()
			{
				"xls.Charge",
				"xls.RandomboxProduct",
				"xls.PeriodPackage"
			};

			if (!GetDictRowData(listFileName, ref dicRowData))
				yield break;

			foreach (Dictionary<string, string> row in dicRowData[0])
			{
				JDictChargeInfo chargeInfo = new JDictChargeInfo();

				GetData(row, "ProductID", 		ref chargeInfo.m_strProductID, false);
				GetData(row, "OneStoreID", 		ref chargeInfo.m_strOneStoreID, false);
				GetData(row, "ProductType", 	ref chargeInfo.m_byProductType);
				GetData(row, "Name", 			ref chargeInfo.m_strName,true);
				GetData(row, "Icon", 			ref chargeInfo.m_strIcon, false);
				GetData(row, "RequirePrice", 	ref chargeInfo.m_fCash);
				GetData(row, "RequirePrice_USD",ref chargeInfo.m_fCash_USD);
				GetData(row, "ProductVal",		ref chargeInfo.m_nPayCubic);

				// The base amount is the whole ProductVal. m_nBonusCubic is not read from the
				// table and stays 0.
				chargeInfo.m_nBaseCubic = chargeInfo.m_nPayCubic;

				// Product IDs must be unique within each table: Dictionary.Add throws on a
				// duplicate, which stops the load before success is set.
				m_dicChargeInfo.Add(chargeInfo.m_strProductID, chargeInfo);
			}

			foreach (Dictionary<string, string> row in dicRowData[1])	//소비아이템 판매 상품
			{
				JDictConsumeProductInfo consumeInfo = new JDictConsumeProductInfo();
				
				GetData(row, "ProductID", 		ref consumeInfo.m_strProductID, false);
				GetData(row, "Price", 			ref consumeInfo.m_nCubicNeed);
				GetData(row, "Amount", 			ref consumeInfo.m_nAmount);
				GetData(row, "ConsumeItemID", 	ref consumeInfo.m_sConsumeItemID);
				GetData(row, "IsSell", 			ref consumeInfo.m_bIsSell);
				// GetData parses StartDate and FinishDate into DateTime; nothing in this class
				// compares them with the current time.
				GetData(row, "StartDate",		ref consumeInfo.m_tStartDate);
				GetData(row, "FinishDate",		ref consumeInfo.m_tFinishDate);
				GetData(row, "SellLimit",		ref consumeInfo.m_sBuyLimitCount);
				GetData(row, "SellType", 		ref consumeInfo.m_bySellType);

				m_dicConsumeInfo.Add(consumeInfo.m_strProductID, consumeInfo);
			}

			foreach (Dictionary<string, string> row in dicRowData[2])	//기간한정 판매 상품
			{
				JDictChargePeriodInfo ChargePeriodInfo = new JDictChargePeriodInfo();
				
				GetData(row, "ProductID", 		ref ChargePeriodInfo.m_strProductID, false);
				GetData(row, "PackType", 		ref ChargePeriodInfo.m_byProductType);
				GetData(row, "GoalValue", 		ref ChargePeriodInfo.m_sGoalValue);
				GetData(row, "CashCubic", 		ref ChargePeriodInfo.m_nCashCubic);
				GetData(row, "Type1", 			ref ChargePeriodInfo.m_byRewardType1);
				GetData(row, "ID1", 			ref ChargePeriodInfo.m_sRewardID1);
				GetData(row, "Value1", 			ref ChargePeriodInfo.m_nRewardValue1);
				GetData(row, "Type2", 			ref ChargePeriodInfo.m_byRewardType2);
				GetData(row, "ID2", 			ref ChargePeriodInfo.m_sRewardID2);
				GetData(row, "Value2", 			ref ChargePeriodInfo.m_nRewardValue2);
				GetData(row, "Type3", 			ref ChargePeriodInfo.m_byRewardType3);
				GetData(row, "ID3", 			ref ChargePeriodInfo.m_sRewardID3);
				GetData(row, "Value3", 			ref ChargePeriodInfo.m_nRewardValue3);
				GetData(row, "Type4", 			ref ChargePeriodInfo.m_byRewardType4);
				GetData(row, "ID4", 			ref ChargePeriodInfo.m_sRewardID4);
				GetData(row, "Value4", 			ref ChargePeriodInfo.m_nRewardValue4);

				m_dicChargePeriodInfo.Add(ChargePeriodInfo.m_strProductID, ChargePeriodInfo);
			}
			
			success = true;
		}
		
		/// <summary>
		/// Despite the ref parameter, TryGetValue overwrites jInfo, leaving it null on a miss.
		/// </summary>
		public bool GetProductInfo(string strProductID, ref JDictChargeInfo jInfo)
		{
			if(m_dicChargeInfo.TryGetValue(strProductID, out jInfo) == false)
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Does a linear scan over all charge products and returns the first one whose OneStoreID
		/// matches, in dictionary enumeration order. On no match it returns false and leaves
		/// strProductID empty.
		/// </summary>
		public bool GetProductIDByOnestore(string strOneStoreID, out string strProductID)
		{
			strProductID = string.Empty;
			foreach(KeyValuePair<string, JDictChargeInfo> pair in m_dicChargeInfo)
			{
				if(pair.Value.m_strOneStoreID == strOneStoreID)
				{
					strProductID = pair.Key;
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Appends to listNonCharge every charge product ID that is absent from listCharge, without
		/// clearing listNonCharge first; the cost is products times purchases. Example: products A,
		/// B and C with listCharge {B} append A and C.
		/// </summary>
		public void GetNonChargeList(List<string> listCharge, ref List<string> listNonCharge)
		{
			foreach ( string productID in m_dicChargeInfo.Keys)	//딕셔너리 전체
			{
				bool bSame = false;
				foreach ( string buyProductID in listCharge)	//구매내역
				{
					if (productID == buyProductID)
					{
						bSame = true;
						break;
					}
				}
				
				if (bSame == false) //상품없음
				{
					listNonCharge.Add(productID);
				}
			}
		}

		#region consume product

		/// <summary>
		/// Returns one product ID per consumable item among the products on sale: the first such
		/// product in dictionary enumeration order. The seen-item set is filled only after the
		/// IsSell check, so an unsold product does not block a later sold one for the same item.
		/// For example, X1 unsold followed by X2 sold, both for item 5, returns X2.
		/// </summary>
		public List< string > GetConsumeProductOnSell()
		{
			List<string> listRet = new List<string>();

			HashSet< short > set = new HashSet< short > ();

			foreach (JDictConsumeProductInfo infConsumeProduct in m_dicConsumeInfo.Values)
			{
				if(set.Contains(infConsumeProduct.m_sConsumeItemID) == true) 	//이미 넣은 아이템은 넣지 않는다.
					continue;
				if(infConsumeProduct.m_bIsSell == false)						//판매하지 않으면 무시
					continue;
				listRet.Add(infConsumeProduct.m_strProductID);
				set.Add (infConsumeProduct.m_sConsumeItemID);
			}

			return listRet;
		}

		/// <summary>
		/// Unlike GetConsumeProductOnSell, this includes products regardless of their IsSell flag,
		/// and it may return several IDs for one item or an empty list.
		/// </summary>
		public List< string > GetConsumeProduct(short consumeItemID)
		{
			List< string > listRet = new List< string >();
			foreach (JDictConsumeProductInfo infConsumeProduct in m_dicConsumeInfo.Values)
			{
				if(infConsumeProduct.m_sConsumeItemID == consumeItemID)
				{
					listRet.Add(infConsumeProduct.m_strProductID);
				}
			}

			return listRet;
		}


		/// <summary>
		/// As in GetProductInfo, jInfo becomes null on a miss.
		/// </summary>
		public bool GetConsumeProductInfo(string strProductID, ref JDictConsumeProductInfo jInfo)
		{
			if(m_dicConsumeInfo.TryGetValue(strProductID, out jInfo) == false)
			{
				return false;
			}
			return true;
		}

		#endregion

		#region period product

		/// <summary>
		/// Returns null when the ID is not a period package.
		/// </summary>
		public JDictChargePeriodInfo GetPeriodProduct(string strProductID)
		{
			JDictChargePeriodInfo chargePeriodInfo;
			m_dicChargePeriodInfo.TryGetValue(strProductID, out chargePeriodInfo);

			return chargePeriodInfo;
		}
		#endregion
	}
}
