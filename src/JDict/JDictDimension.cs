/*
 * Plain data records with public fields and defaults set in their constructors. One holds a priced
 * entry with two box slots, and the other pairs a day-of-week byte with a list of unit IDs.
 */
using System.Collections.Generic;

namespace JDict
{
	public class JDictDimensionInfo
	{
		public byte m_byIdx;
		public byte m_byMoneyType;
		public int m_nPrice;
		public short m_sBoxID1;
		public byte m_byBoxCount1;
		public short m_sBoxID2;
		public byte m_byBoxCount2;

		public JDictDimensionInfo() 
		{
			m_byIdx = 0;
			m_byMoneyType = (byte)0;
			// Price and both box IDs start at -1 rather than 0, while both box counts start at 0.
			m_nPrice = -1;
			m_sBoxID1 = -1;
			m_byBoxCount1 = (byte)0;
			m_sBoxID2 = -1;
			m_byBoxCount2 = (byte)0;
		}

		public enum Type : int
		{
			eNone = 0,
			eGoldOne,
			eGoldTen,
			eCashOne,
			eCashTen,
			eCashTenFirst,
			eCashPremiumOne,
			eCashPremiumTen,
			eCashPremiumTenFirst,
			eMax
		}
	}


	public class JDictDimensionPremiumInfo
	{
		public byte							m_byDayOfWeek;
		public List<short>					m_listUnitID;		

		public JDictDimensionPremiumInfo() 
		{
			m_byDayOfWeek = 0;
			m_listUnitID = new List<short> ();

		}
	}

}
