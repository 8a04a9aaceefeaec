/*
 * Loads skill tables into three lookups. Unit and monster skills share one dictionary keyed by
 * skill ID, unit skill upgrade costs are keyed by level, and account skills are keyed by their ID.
 * LoadData reads the four tables in the order listed, yields to the caller whenever YieldTick says
 * so, and sets success only after all rows load. The public getters read these dictionaries and
 * return null or false for unknown keys.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using UtilSys;

namespace JDict
{
	public class DictSkillInfo
	{
		/// <summary>
		/// True for rows from the unit skill table and false for rows from the monster skill table.
		/// </summary>
		public bool							isHeroSkill;
		public JShort						m_sID				= (JShort)0;		// 스킬 ID 
		public string						m_strName			= string.Empty;		// 스킬 이름
		public string						m_strDesc			= string.Empty;		// 스킬 설명
		public string						m_strRes_Ani		= string.Empty;		// 이펙트 리소스[Animation]
		public string						m_strRes_Evt		= string.Empty;		// 이펙트 리소스[Event]
		public SkillType					m_eType;								// 스킬 타입
		public SkillAttrType				m_eAttrType;							// 주는 데미지 타입
		public SkillRangeType				m_eRangeType;							// 사용하는 법위 기본타입은 싱글타입
		public bool							m_bNearestAttack	= false;			// 가까운 목표에게 공격
		public JFloat						m_fAddDamage		= 0f;				// 증가 Damage
		public JFloat						m_fAddDamageGrowth	= 0f;				// 레벨에 따른 Damage성장값
		public JFloat						m_fCooltime			= 1f;				// 쿨타임
		public List<JShort>					m_listMagicEffect	= new List<JShort>();// 사용하는 마법 효과

		public JByte						m_byTuff			= 0;				// 어떠한 방해에도 캔슬되지 않는 스킬 유무
		/// <summary>
		/// Derived from m_byTuff, so any nonzero byte counts as true. m_bGod works the same way
		/// from m_byGod.
		/// </summary>
		public bool							m_bTuff { get { return (m_byTuff != 0); } }
		public JByte						m_byGod				= 0;				// 무적 상태
		public bool							m_bGod { get { return (m_byGod != 0); } }
		public bool							m_bConcentrate		= false;			// 집중 스킬
		public short						m_sMissileCount		= -1;				// 물리공격 미사일 출력 갯수

		public string						m_strIcon			= string.Empty;
		public JFloat						m_fDamageRate		= 1f;
		public bool							m_bPressure;
	}

	public class DictUnitSkillLevelUp
	{
		public int							m_nLevel;
		public List<int>					m_listDemandGold;

		public DictUnitSkillLevelUp()
		{
			m_nLevel		= -1;
			m_listDemandGold= new List<int>();
		}
	}

	public class DictAccountSkillInfo
	{
		public JShort 				m_sSkillID				= -1;
		public string				m_strName				= string.Empty;
		public JByte 				m_byType				= 0;
		public JShort				m_sEffectID				= -1;
		public byte					m_byOpenLevel			= 0;
		public string				m_strIcon				= string.Empty;
		public string				m_strDesc				= string.Empty;
	}

	public class DictSkill : Dict
	{
		/// <summary>
		/// Unit and monster skills share these keys, so an ID repeated across the two tables makes
		/// Dictionary.Add throw during load.
		/// </summary>
		private Dictionary<JShort, DictSkillInfo>		dicSkill					= new Dictionary<JShort, DictSkillInfo>();		// 스킬 정보
		/// <summary>
		/// Keyed by level. Each entry holds five costs, read from columns Index1 to Index5.
		/// </summary>
		private Dictionary<int, DictUnitSkillLevelUp>	dicSkillLevelUp			= new Dictionary<int, DictUnitSkillLevelUp>();
		public Dictionary<JShort, DictAccountSkillInfo> dicAccSkill				= new Dictionary<JShort, DictAccountSkillInfo>();

		//============================================================//
		// 생성자
		//============================================================//
		public DictSkill()
		{
			m_listTextFileName.Add("Text_UnitSkill_loc_Kor");
			m_listTextFileName.Add("Text_MonSkill_loc_Kor");
			m_listTextFileName.Add("Text_AccountSkill_loc_Kor");
		}

		protected override int						GetNumElement()
		{
			return dicSkill.Count + dicSkillLevelUp.Count + dicAccSkill.Count;
		}

		protected override IEnumerator				LoadData()
		{
			List<List<Dictionary<string, string>>> dicRowData = new List<List<Dictionary<string, string>>>();
			
			List<string> listFileName = new List<string>();
			listFileName.Add("xls.UnitSkill");
			listFileName.Add("xls.MonSkill");
			listFileName.Add("xls.UnitSkillLevel");
			listFileName.Add("xls.AccountSkill");

			if(!GetDictRowData(listFileName, ref dicRowData))
				yield break;

			// Indexes 0 and 1 of dicRowData are the unit and monster skill tables, and both are
			// read with the same columns.
			for(int i=0; i<2; ++i)
			{
				foreach (Dictionary<string, string> row in dicRowData[i])
				{
					DictSkillInfo info = new DictSkillInfo();
					
					info.isHeroSkill = (i == 0) ? true : false;

					GetData(row, "SkillID",					ref info.m_sID);
					GetData(row, "Name",					ref info.m_strName,	true);
					GetData(row, "Desc",					ref info.m_strDesc,	true);
					// Collapses doubled quotation marks in the description into single ones.
					info.m_strDesc = info.m_strDesc.Replace("\"\"", "\"");
					GetData(row, "Res_Ani",					ref info.m_strRes_Ani, false);
					GetData(row, "Res_Evt",					ref info.m_strRes_Evt, false);
					GetData(row, "AddDamage",				ref info.m_fAddDamage);
					GetData(row, "AddDamageGrowth",			ref info.m_fAddDamageGrowth);
					GetData(row, "Cooltime",				ref info.m_fCooltime);
					GetData(row, "Tuff",					ref info.m_byTuff);
					GetData(row, "God",						ref info.m_byGod);
					GetData(row, "Icon",					ref info.m_strIcon, false);
					GetData(row, "Concentrate",				ref info.m_bConcentrate);
					GetData(row, "MagicEffect",				ref info.m_listMagicEffect,1);
					GetData(row, "MissileCount",			ref info.m_sMissileCount);
					GetData(row, "DamageRate",				ref info.m_fDamageRate);
					GetData(row, "PressureAttack",			ref info.m_bPressure);


					// One byte is reused for the three enum columns and is not reset between
					// reads; each cast runs right after its own read.
					byte type			= 0;
					GetData(row, "Type",					ref type);	info.m_eType			= (SkillType)type;
					GetData(row, "AttrType",				ref type);	info.m_eAttrType		= (SkillAttrType)type; 
					GetData(row, "RangeType",				ref type);	info.m_eRangeType		= (SkillRangeType)type; 
					GetData(row, "NearestAttack",			ref info.m_bNearestAttack);
					
					dicSkill.Add(info.m_sID, info);
					
					if (YieldTick())
						yield return null;
				}
			}

			foreach (Dictionary<string, string> row in dicRowData[2])
			{
				DictUnitSkillLevelUp info = new DictUnitSkillLevelUp();

				GetData(row, "Level",						ref info.m_nLevel);
				// Index1 goes to list position 0, so list position n holds column Index{n+1}.
				for(int idx=1; idx<=5; ++idx)
				{
					int nDemandGold	=0;
					GetData(row, string.Format("Index{0}", idx),	ref nDemandGold);
					info.m_listDemandGold.Add(nDemandGold);
				}
				if(info.m_listDemandGold.Count != 5)
					yield break;

				dicSkillLevelUp.Add(info.m_nLevel, info);
				
				if (YieldTick())
					yield return null;
			}

			// Account skills are keyed by the ID column; GetAccountSkillByType searches them by
			// Type instead.
			foreach (Dictionary<string, string> row in dicRowData[3])
			{
				DictAccountSkillInfo info = new DictAccountSkillInfo();

				GetData(row, "ID",							ref info.m_sSkillID);
				GetData(row, "Name",						ref info.m_strName,	true);
				GetData(row, "Type",						ref info.m_byType);
				GetData(row, "EffectID",					ref info.m_sEffectID);
				GetData(row, "OpenLevel",					ref info.m_byOpenLevel);
				GetData(row, "Icon",						ref info.m_strIcon,	false);
				GetData(row, "Desc",						ref info.m_strDesc,	true);

				dicAccSkill.Add(info.m_sSkillID, info);
				
				if (YieldTick())
					yield return null;
			}

			success = true;
		}

		//============================================================//
		// Public
		//============================================================//
		public DictSkillInfo												Get(short skillID)
		{
			// TryGetValue leaves info null for an unknown ID, so the method returns null in that
			// case.
			DictSkillInfo info;
			dicSkill.TryGetValue(skillID, out info);
			return info;
		}
		public DictAccountSkillInfo											GetAccountSkill(short id)
		{
			DictAccountSkillInfo accSkillInfo = null;
			dicAccSkill.TryGetValue(id, out accSkillInfo);
			return accSkillInfo;
		}
		/// <summary>
		/// Scans all account skills and returns the first whose type matches, in dictionary
		/// enumeration order, or null if none matches.
		/// </summary>
		public DictAccountSkillInfo											GetAccountSkillByType(AccountSkillType type)
		{
			foreach(DictAccountSkillInfo acc in dicAccSkill.Values)
			{
				if(acc.m_byType == (int)type)
					return acc;
			}

			return null;
		}

		/// <summary>
		/// nSkillIdx is zero-based, so 2 returns the cost from column Index3 of the level's row.
		/// Out-of-range indexes and unknown levels return false and leave nDemandGold untouched.
		/// </summary>
		public bool															GetSkillLevelUpInfo(int nLevel, int nSkillIdx, ref int nDemandGold)
		{
			DictUnitSkillLevelUp info;
			if(!dicSkillLevelUp.TryGetValue(nLevel, out info))
				return false;
			if(nSkillIdx < 0 || nSkillIdx >= info.m_listDemandGold.Count)
				return false;
			nDemandGold				= info.m_listDemandGold[nSkillIdx];
			return true;
		}

		/// <summary>
		/// byOpenLevel is written only when the ID exists.
		/// </summary>
		public bool															GetAccountSkillOpenLv(short nSkillId, ref byte byOpenLevel)
		{
			DictAccountSkillInfo info	= new DictAccountSkillInfo();
			if(!dicAccSkill.TryGetValue(nSkillId, out info))
				return false;
			byOpenLevel					= info.m_byOpenLevel;
			return true;
		}

		/// <summary>
		/// Returns the live dictionary, so changes the caller makes affect every later Get.
		/// </summary>
		public Dictionary<JShort, DictSkillInfo>							GetDictSkillInfo()
		{
			return dicSkill;
		}
	}
}
