/*
 * Holds one consumable item's table fields and their defaults.
 */
using UnityEngine;

namespace JDict
{
	public class JDictConsumeItemInfo
	{
		public short	m_sConsumeItemID;		//ItemID
		public int		m_nValue;			//Value
		public byte		m_byType;			//ItemType
		public string	m_strName;			//Name
		public string	m_strIcon;			//Icon
		public string   m_strDesc;			//Description
		public byte		m_byGrade;			//Grade
		public int		m_nSellPrice;		//Price
		public int		m_nCubicPrice;		//EtPetWearItemPrice
		public int		m_nCubicBuyReqLevel; //ConsumeItemBuyReqLevel
		
		/// <summary>
		/// Defaults are ID -1, empty strings, m_nCubicPrice -1 and m_nCubicBuyReqLevel 1; all other
		/// numbers start at 0.
		/// </summary>
		public JDictConsumeItemInfo()
		{
			m_sConsumeItemID = -1;
			m_nValue = 0;
			m_byType = 0;
			m_strName = string.Empty;
			m_strIcon = string.Empty;
			m_strDesc = string.Empty;
			m_byGrade = 0;
			m_nSellPrice = 0;
			m_nCubicPrice = -1;
			m_nCubicBuyReqLevel = 1;
			
		}
	}
}
