/*
 * Holds account-level rows read from the xls.AccountLevel table, keyed by level, and answers
 * lookups on them. LoadData fills m_dicAccountLevel and _max_level once. After that, GetAccountLv
 * binary-searches levels 1 to _max_level by cumulative experience, and the per-level getters
 * return 0 for an unknown level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JClass;

namespace JDict
{
	public class DictAccount : Dict
	{
		/// <summary>
		/// Highest level seen during LoadData. It stays 0 until a row is loaded and is the upper
		/// bound of the search in GetAccountLv.
		/// </summary>
		byte _max_level = 0;

		public Dictionary<byte, JDictAccountLevel> m_dicAccountLevel = new Dictionary<byte, JDictAccountLevel>();

		public DictAccount()
		{
		}

		protected override int GetNumElement()
		{
			return m_dicAccountLevel.Count;
		}

		protected override IEnumerator LoadData()
		{
			List<List<Dictionary<string, string>>> dicRowData = new List<List<Dictionary<string, string>>>();

			List<string> listFileName = new List<string>()
			{
				"xls.AccountLevel"
			};

			if (!GetDictRowData(listFileName, ref dicRowData))
				yield break;
				
			foreach (Dictionary<string, string> row in dicRowData[0])
			{
				// Outside development builds, a row whose Release column is false is dropped and
				// totalProgress is lowered, so load progress can still reach its total.
				if(isDevelopmentVersion==false)
				{
					bool release = false;
					GetData(row,  "Release", ref release);
					if(release==false)
					{
						totalProgress--;
						continue;
					}
				}
				
				JDictAccountLevel info = new JDictAccountLevel();

				GetData(row, "Level", 		 	ref info.m_byLevel);
				GetData(row, "TotalExp", 		ref info.m_nTotalExp);
				GetData(row, "MaxSkillEnergy", 	ref info.m_sMaxSkillEnergy);
				GetData(row, "AccountSkillGold", ref info.m_nSkillGold);
				GetData(row, "BonusGogi", 		ref info.m_sBonusGogi);
				GetData(row, "MaxGogi", 		ref info.m_sMaxGogi);
				GetData(row, "BonusGoldBuy", 	ref info.m_sBonusGoldBuy);

				// Dictionary.Add throws if two loaded rows share a Level.
				m_dicAccountLevel.Add(info.m_byLevel, info);
				if (info.m_byLevel > _max_level)
					_max_level = info.m_byLevel;
				if (YieldTick())
					yield return null;
			}

			success = true;
		}

		/// <summary>
		/// Returns the first level whose TotalExp is above nExp, capped at _max_level; this needs
		/// TotalExp to rise with level. Example with TotalExp 100, 300, 600 for levels 1 to 3 and
		/// nExp 350: s=1, e=3, m=2; since 350 &gt;= 300, s becomes 3, the loop ends and 3 is
		/// returned. A midpoint level missing from the table returns 1.
		/// </summary>
		public int GetAccountLv(int nExp)
		{
			byte s = 1;
			byte e = _max_level;
			while(s != e)
			{
				byte m = (byte)((s + e) * 0.5f);

				if(!m_dicAccountLevel.ContainsKey(m))
					return 1;

				JDictAccountLevel info = m_dicAccountLevel[m];

				if(nExp >= info.m_nTotalExp)
				{
					s = (byte)(m+1);
				}
				else
				{
					e = m;
				}
			}

			return e;
		}

		public int GetAccountMaxExp(byte byLv)
		{
			JDictAccountLevel info;
			if(m_dicAccountLevel.TryGetValue(byLv,out info))
			{
				return info.m_nTotalExp;
			}

			return 0;
		}
		
		public short GetBonusGogi(byte byLv)
		{
			JDictAccountLevel info;
			if(m_dicAccountLevel.TryGetValue(byLv,out info))
			{
				return info.m_sBonusGogi;
			}

			return 0;
		}
		
		public short GetMaxGogi(byte byLv)
		{
			JDictAccountLevel info;
			if(m_dicAccountLevel.TryGetValue(byLv,out info))
			{
				return info.m_sMaxGogi;
			}

			return 0;
		}
		
		public short GetBonusGoldBuy(byte byLv)
		{
			JDictAccountLevel info;
			if(m_dicAccountLevel.TryGetValue(byLv,out info))
			{
				return info.m_sBonusGoldBuy;
			}

			return 0;
		}
		
		public byte maxLevel
		{
			get 
			{
				return _max_level;
			}
		}
		
		public short GetMaxSkillEnergy(byte byLv)
		{
			JDictAccountLevel info;
			if(m_dicAccountLevel.TryGetValue(byLv,out info))
			{
				return info.m_sMaxSkillEnergy;
			}

			return 0;
		}
		
		public int GetAccountSkillLvUpGold(byte byLv, int nSkillIdx)
		{
			JDictAccountLevel info;
			if(m_dicAccountLevel.TryGetValue(byLv,out info))
			{
				return info.m_nSkillGold;
			}

			return 0;
		}
		
		/// <summary>
		/// Counts loaded rows, so it matches maxLevel only when the levels run from 1 to N without
		/// gaps.
		/// </summary>
		public byte GetAccountLvMax()
		{
			return (byte)m_dicAccountLevel.Count;
		}
	}
}
