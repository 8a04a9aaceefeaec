/*
 * Reward table rows for several ranking and content modes, each a flat set of public fields that a
 * getter turns into JClass.JRewardInfo objects. Most rows carry m_nRankMin and m_nRankMax plus
 * numbered type, ID and value triples, and GetRewards packs those triples into a fresh list in
 * slot order. The rows share no state, so getters can be called in any order or repeatedly, and
 * each call returns new objects. The world raid rate row instead maps a long damage span to a
 * float rate.
 */
using UnityEngine;
using System.Collections.Generic;

namespace JDict
{
	//====================================================================================
	//	Beginning of TOWER RANKING
	//====================================================================================
	public class JDictRewardTowerInfo
	{	
		/// <summary>
		/// Rank bounds are stored as given; nothing here checks that min is not above max or picks
		/// the row that matches a rank.
		/// </summary>
		public int m_nRankMin;
		public int m_nRankMax;
		public byte m_byRewardType1;
		public short m_sRewardID1;
		public int m_nRewardValue1;	
		public byte m_byRewardType2;
		public short m_sRewardID2;
		public int m_nRewardValue2;
		public byte m_byRewardType3;
		public short m_sRewardID3;
		public int m_nRewardValue3;
		public byte m_byRewardType4;
		public short m_sRewardID4;
		public int m_nRewardValue4;


		/// <summary>
		/// Returns exactly four entries, one per triple in order 1 to 4, even when a slot's fields
		/// are still at their default zeros. Callers that want to skip empty slots must filter them
		/// out themselves.
		/// </summary>
		public List<JClass.JRewardInfo>	GetRewards()
		{
			List<JClass.JRewardInfo> rewards = new List<JClass.JRewardInfo>();
			rewards.Add(new JClass.JRewardInfo(m_byRewardType1, m_sRewardID1, m_nRewardValue1));
			rewards.Add(new JClass.JRewardInfo(m_byRewardType2, m_sRewardID2, m_nRewardValue2));
			rewards.Add(new JClass.JRewardInfo(m_byRewardType3, m_sRewardID3, m_nRewardValue3));
			rewards.Add(new JClass.JRewardInfo(m_byRewardType4, m_sRewardID4, m_nRewardValue4));

			return rewards;
		}
	}






	//====================================================================================
	//	Begin : GUILD WAR REWARD
	//====================================================================================
	public class JDictRewardGuildRankInfo
	{	
		/// <summary>
		/// Uses the same rank-bound pair as the tower row, with two reward triples and four plain
		/// integer benefit values.
		/// </summary>
		public int m_nRankMin;
		public int m_nRankMax;
		public byte m_byRewardType1;
		public short m_sRewardID1;
		public int m_nRewardValue1;	
		public byte m_byRewardType2;
		public short m_sRewardID2;
		public int m_nRewardValue2;
		public int m_nBenefitValue1;
		public int m_nBenefitValue2;
		public int m_nBenefitValue3;
		public int m_nBenefitValue4;
		//=========================
		public List<JClass.JRewardInfo>	GetRewards()
		{
			// Entry 0 comes from slot 1 and entry 1 from slot 2.
			List<JClass.JRewardInfo> rewards = new List<JClass.JRewardInfo>();
			rewards.Add(new JClass.JRewardInfo(m_byRewardType1, m_sRewardID1, m_nRewardValue1));
			rewards.Add(new JClass.JRewardInfo(m_byRewardType2, m_sRewardID2, m_nRewardValue2));

			return rewards;
		}
		//=========================
		public List<int>	GetBenefits()
		{
			// Returns the four benefit values as ints in field order 1 to 4, so index 0 holds
			// m_nBenefitValue1.
			List<int> benefit = new List<int>();
			benefit.Add(m_nBenefitValue1);
			benefit.Add(m_nBenefitValue2);
			benefit.Add(m_nBenefitValue3);
			benefit.Add(m_nBenefitValue4);

			return benefit;
		}

	}
	//====================================================================================
	//	End : GUILD WAR REWARD
	//====================================================================================
	//==========================================================================
	//	Begin : LETTI ARENA REWARD
	//==========================================================================
	public class JDictRewardLettiInfo
	{	
		/// <summary>
		/// Letti rows repeat the tower layout of a rank range and four reward triples.
		/// </summary>
		public int m_nRankMin;
		public int m_nRankMax;
		public byte m_byRewardType1;
		public short m_sRewardID1;
		public int m_nRewardValue1;	
		public byte m_byRewardType2;
		public short m_sRewardID2;
		public int m_nRewardValue2;
		public byte m_byRewardType3;
		public short m_sRewardID3;
		public int m_nRewardValue3;
		public byte m_byRewardType4;
		public short m_sRewardID4;
		public int m_nRewardValue4;


		/// <summary>
		/// Like the tower row, returns four entries in slot order, including unset slots.
		/// </summary>
		public List<JClass.JRewardInfo>	GetRewards()
		{
			List<JClass.JRewardInfo> rewards = new List<JClass.JRewardInfo>();
			rewards.Add(new JClass.JRewardInfo(m_byRewardType1, m_sRewardID1, m_nRewardValue1));
			rewards.Add(new JClass.JRewardInfo(m_byRewardType2, m_sRewardID2, m_nRewardValue2));
			rewards.Add(new JClass.JRewardInfo(m_byRewardType3, m_sRewardID3, m_nRewardValue3));
			rewards.Add(new JClass.JRewardInfo(m_byRewardType4, m_sRewardID4, m_nRewardValue4));

			return rewards;
		}
	}
	//==========================================================================
	//	End : LETTI ARENA REWARD
	//==========================================================================
	//==========================================================================
	//	Begin : WORLD RAID REWARD
	//==========================================================================
	public class JDictRewardWorldRaidInfo
	{	
		public int m_nRankMin;
		public int m_nRankMax;
		public byte m_byRewardType1;
		public short m_sRewardID1;
		public int m_nRewardValue1;	
		public byte m_byRewardType2;
		public short m_sRewardID2;
		public int m_nRewardValue2;
		public byte m_byRewardType3;
		public short m_sRewardID3;
		public int m_nRewardValue3;
		public byte m_byRewardType4;
		public short m_sRewardID4;
		public int m_nRewardValue4;


		/// <summary>
		/// Returns four entries in slot order 1 to 4 in a new list on each call, so changing the
		/// list does not touch this row.
		/// </summary>
		public List<JClass.JRewardInfo>	GetRewards()
		{
			List<JClass.JRewardInfo> rewards = new List<JClass.JRewardInfo>();
			rewards.Add(new JClass.JRewardInfo(m_byRewardType1, m_sRewardID1, m_nRewardValue1));
			rewards.Add(new JClass.JRewardInfo(m_byRewardType2, m_sRewardID2, m_nRewardValue2));
			rewards.Add(new JClass.JRewardInfo(m_byRewardType3, m_sRewardID3, m_nRewardValue3));
			rewards.Add(new JClass.JRewardInfo(m_byRewardType4, m_sRewardID4, m_nRewardValue4));

			return rewards;
		}
	}
	//====================================================================================
	public class JDictRewardWorldRaidRateInfo
	{	
		/// <summary>
		/// Damage bounds are long, so values above the int limit of 2,147,483,647 fit, unlike the
		/// int rank bounds of the other rows.
		/// </summary>
		public long m_nDamageMin;
		public long m_nDamageMax;
		public float m_fRate;

		/// <summary>
		/// All three fields start at zero, and nothing here checks that min is not above max.
		/// </summary>
		public JDictRewardWorldRaidRateInfo() 
		{
			m_nDamageMin = (long)0;
			m_nDamageMax = (long)0;
			m_fRate = (float)0.0f; 
		}
	}
	//==========================================================================
	//	End : WORLD RAID REWARD
	//==========================================================================
	//==========================================================================
	//	Begin : HELL DEFENCE CONQUER REWARD
	//==========================================================================
	public class JDictRewardHelDefConquerInfo
	{	
		/// <summary>
		/// Keyed by area index rather than a rank range, with one personal reward triple and one
		/// triple in the G-prefixed fields that GetGuildReward reads.
		/// </summary>
		public short m_sAreaIdx;
		public byte m_byRewardType;
		public short m_sRewardID;
		public int m_nRewardValue;
		public byte m_byGRewardType;
		public short m_sGRewardID;
		public int m_nGRewardValue;


		/// <summary>
		/// Returns one reward built from the non-G fields, and each call creates a new JRewardInfo.
		/// </summary>
		public JClass.JRewardInfo GetReward()
		{
			return new JClass.JRewardInfo(m_byRewardType, m_sRewardID, m_nRewardValue);
		}
		/// <summary>
		/// Builds its reward from m_byGRewardType, m_sGRewardID and m_nGRewardValue, which are
		/// separate from the fields GetReward uses.
		/// </summary>
		public JClass.JRewardInfo GetGuildReward()
		{
			return new JClass.JRewardInfo(m_byGRewardType, m_sGRewardID, m_nGRewardValue);
		}
	}
	//==========================================================================
	//	End : HELL DEFENCE CONQUER REWARD
	//==========================================================================
	//==========================================================================
	//	Begin : HELL DEFENCE DAILY REWARD
	//==========================================================================
	public class JDictRewardHelDefDailyInfo
	{
		public int m_nRankMin;
		public int m_nRankMax;
		public byte m_byRewardType1;
		public short m_sRewardID1;
		public int m_nRewardValue1;	
		public byte m_byRewardType2;
		public short m_sRewardID2;
		public int m_nRewardValue2;
		public byte m_byRewardType3;
		public short m_sRewardID3;
		public int m_nRewardValue3;
		public byte m_byRewardType4;
		public short m_sRewardID4;
		public int m_nRewardValue4;


		/// <summary>
		/// Returns four entries in slot order 1 to 4, including empty slots, matching the other
		/// rank-range rows.
		/// </summary>
		public List<JClass.JRewardInfo>	GetRewards()
		{
			List<JClass.JRewardInfo> rewards = new List<JClass.JRewardInfo>();
			rewards.Add(new JClass.JRewardInfo(m_byRewardType1, m_sRewardID1, m_nRewardValue1));
			rewards.Add(new JClass.JRewardInfo(m_byRewardType2, m_sRewardID2, m_nRewardValue2));
			rewards.Add(new JClass.JRewardInfo(m_byRewardType3, m_sRewardID3, m_nRewardValue3));
			rewards.Add(new JClass.JRewardInfo(m_byRewardType4, m_sRewardID4, m_nRewardValue4));

			return rewards;
		}
	}
	//==========================================================================
	//	End : HELL DEFENCE DAILY REWARD
	//==========================================================================
	//==========================================================================
	//	Begin : RANKING DAILY REWARD
	//==========================================================================
	public class JDictRewardRankingDailyInfo
	{	
		/// <summary>
		/// A rank range row with a single reward triple instead of numbered slots.
		/// </summary>
		public int m_nRankMin;
		public int m_nRankMax;
		public byte m_byRewardType;
		public short m_sRewardID;
		public int m_nRewardValue;


		/// <summary>
		/// Returns a list of exactly one entry, giving the same return type as the multi-slot rows'
		/// GetRewards.
		/// </summary>
		public List<JClass.JRewardInfo>	GetRewards()
		{
			List<JClass.JRewardInfo> rewards = new List<JClass.JRewardInfo>();
			rewards.Add(new JClass.JRewardInfo(m_byRewardType, m_sRewardID, m_nRewardValue));

			return rewards;
		}
	}
	//==========================================================================
	//	End : RANKING DAILY REWARD
	//==========================================================================
}
