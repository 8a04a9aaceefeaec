////////////////////////////////////////////////////////////////////////////////
//	
//	유닛 트레이닝 관련 데이터 관리 
//	
////////////////////////////////////////////////////////////////////////////////
using System;
using System.Collections;
using System.Collections.Generic;

namespace JDict
{
	/// <summary>
	/// One training step row. m_MaxType is the highest training type allowed at this step, and
	/// m_fPriceRate scales the type's base costs.
	/// </summary>
	public class JDictTrainingInfo
	{
		public byte		m_byStep;
		public byte		m_byReqUnitLv;
		public short	m_sMaxStatVal;
		public short	m_sReqItemCnt;
		public byte		m_MaxType;
		public short	m_sMonID;
		public float	m_fPriceRate;

		public JDictTrainingInfo()
		{
			m_byStep		= 0;
			m_byReqUnitLv	= 0;
			m_sMaxStatVal	= 0;
			m_sReqItemCnt	= 0;
			m_MaxType		= 0;
			// -1 stands for no monster until the table sets a value.
			m_sMonID		= -1;
			m_fPriceRate	= 0.0f;
		}
	}

	/// <summary>
	/// Base costs and random-range settings for one training type, scaled per step by
	/// GetTrainingCost.
	/// </summary>
	public class JDictTrainingTypeInfo
	{
		public byte		m_byType;
		public int		m_nReqGold;
		public int		m_nReqCash;
		public byte		m_byReqItemCnt;
		public byte		m_byRandMaxAdd;
		public float	m_fRandMinRate;

		public JDictTrainingTypeInfo()
		{
			m_byType		= 0;
			m_nReqGold		= 0;
			m_nReqCash		= 0;
			m_byReqItemCnt	= 0;
			m_byRandMaxAdd	= 0;
			m_fRandMinRate	= 0.0f;
		}
	}
	
	/// <summary>
	/// One achievement effect: a base stat, a goal value, and the effect index and value it grants.
	/// </summary>
	public class JDictTrainingAchEffElt
	{
		public UtilSys.JByte	m_byBaseStat;
		public UtilSys.JShort	m_sGoalVal;
		public UtilSys.JShort	m_sEffectIdx;
		public UtilSys.JFloat	m_fEffectValue;
		
		public JDictTrainingAchEffElt()
		{
			m_byBaseStat	= (byte)0;
			m_sGoalVal		= (short)0;
			m_sEffectIdx	= (short)0;
			m_fEffectValue	= (float)0.0f;
		}
	}
	
	/// <summary>
	/// All achievement effects for one unit, in column order.
	/// </summary>
	public class JDictTrainingAchEffInfo
	{
		public UtilSys.JShort	m_sUnitID;
		public List<JDictTrainingAchEffElt>	m_listElt;

		public JDictTrainingAchEffInfo()
		{
			m_sUnitID		= (short)(-1);
			m_listElt		= new List<JDictTrainingAchEffElt>();
		}		
	}

	public class DictTraining : Dict 
	{
		/// <summary>
		/// Highest Step seen in the Training table, tracked during LoadData.
		/// </summary>
		private byte byMaxStep;
		public Dictionary<byte, JDictTrainingInfo>			m_dictTrainingInfo		= new Dictionary<byte, JDictTrainingInfo>();
		public Dictionary<byte, JDictTrainingTypeInfo>		m_dictTrainingTypeInfo	= new Dictionary<byte, JDictTrainingTypeInfo>();
		public Dictionary<UtilSys.JShort, JDictTrainingAchEffInfo>	m_dictTrainingAchEffInfo= new Dictionary<UtilSys.JShort, JDictTrainingAchEffInfo>();

		
		public	DictTraining()
		{
		}
		//-------------------------------------------------------
		protected override int GetNumElement()
		{
			return (m_dictTrainingInfo.Count + m_dictTrainingTypeInfo.Count + m_dictTrainingAchEffInfo.Count);
		}
		
		//-------------------------------------------------------
		protected override IEnumerator LoadData()
		{
			List<List<Dictionary<string,string>>> dicRowData = new List<List<Dictionary<string,string>>>();
			List<string> listFileName = new List<string>();
			
			listFileName.Add("xls.Training");
			listFileName.Add("xls.TrainingType");
			listFileName.Add("xls.TrainingAchieveEffect");
			
			// Row lists follow the file order: Training, TrainingType, TrainingAchieveEffect.
			if ( GetDictRowData( listFileName, ref dicRowData ) == false ) yield break;
			
			
			foreach (Dictionary<string, string> row in dicRowData[0])
			{
				JDictTrainingInfo jInfo = new JDictTrainingInfo();
				
				GetData(row, "Step",				ref jInfo.m_byStep);
				GetData(row, "ReqUnitLv",		ref jInfo.m_byReqUnitLv);
				GetData(row, "MaxStatVal",		ref jInfo.m_sMaxStatVal);
				GetData(row, "ReqCount",		ref jInfo.m_sReqItemCnt);
				GetData(row, "MaxTrainingType",	ref jInfo.m_MaxType);
				GetData(row, "MonsterID",		ref jInfo.m_sMonID);
				GetData(row, "PriceRate",		ref jInfo.m_fPriceRate);
				
				// A repeated Step makes Add throw.
				m_dictTrainingInfo.Add(jInfo.m_byStep, jInfo);

				if( jInfo.m_byStep > byMaxStep)
				{
					byMaxStep = jInfo.m_byStep;
				}

				if ( YieldTick() ) 
					yield return null;
			}
			
			foreach (Dictionary<string, string> row in dicRowData[1])
			{
				JDictTrainingTypeInfo jInfo = new JDictTrainingTypeInfo();
				
				GetData(row, "Type",		ref jInfo.m_byType);
				GetData(row, "Gold",		ref jInfo.m_nReqGold);
				GetData(row, "Cash",		ref jInfo.m_nReqCash);
				GetData(row, "ItemCount",	ref jInfo.m_byReqItemCnt);
				GetData(row, "RandMaxAdd",	ref jInfo.m_byRandMaxAdd);
				GetData(row, "RandMinRate",	ref jInfo.m_fRandMinRate);
				
				// A repeated Type makes Add throw.
				m_dictTrainingTypeInfo.Add(jInfo.m_byType, jInfo);
				
				if ( YieldTick() ) 
					yield return null;
			}
			
			foreach (Dictionary<string, string> row in dicRowData[2]) 
			{
				JDictTrainingAchEffInfo jInfo = new JDictTrainingAchEffInfo();
				GetData(row, "UnitID", ref jInfo.m_sUnitID);

				// Reads Stat1, GoalVal1, EffIdx1, EffValue1, then the same columns with 2, and so
				// on. It stops at the first index whose stat or effect index is 0 or less, so an
				// entry with a stat but no effect index is dropped and later columns are ignored.
				int	idx = 1;
				while( true )
				{
					JDictTrainingAchEffElt	effElt = new JDictTrainingAchEffElt();

					GetData(row, "Stat"+idx.ToString(), ref effElt.m_byBaseStat);
					if( effElt.m_byBaseStat <= 0 )
					{
						break;
					}
					GetData(row, "GoalVal"+idx.ToString(), ref effElt.m_sGoalVal);
					GetData(row, "EffIdx"+idx.ToString(), ref effElt.m_sEffectIdx);
					if( effElt.m_sEffectIdx <= 0 )
					{
						break;
					}
					GetData(row, "EffValue"+idx.ToString(), ref effElt.m_fEffectValue);
					jInfo.m_listElt.Add(effElt);

					idx++;
				}

				// A repeated UnitID makes Add throw.
				m_dictTrainingAchEffInfo.Add(jInfo.m_sUnitID, jInfo);

				if ( YieldTick() ) yield return null;
			}
			
			success = true;
		}
		//-------------------------------------------------------
		public JDictTrainingInfo GetTrainingInfo( byte byStep )
		{
			JDictTrainingInfo info;			
			m_dictTrainingInfo.TryGetValue( byStep, out info );
			return info;	
		}
		
		//-------------------------------------------------------
		public JDictTrainingTypeInfo GetTrainingTypeInfo( byte byType )
		{
			JDictTrainingTypeInfo info;			
			m_dictTrainingTypeInfo.TryGetValue( byType, out info );
			return info;	
		}
		
		//-------------------------------------------------------
		public JDictTrainingAchEffInfo GetTrainingAchEffInfo( short sUnitID )
		{
			JDictTrainingAchEffInfo info;
			m_dictTrainingAchEffInfo.TryGetValue( sUnitID, out info );
			return info;
		}

		//-------------------------------------------------------
		public byte GetReqStep( byte byTrainingType )
		{
			// Returns the first step in enumeration order whose maximum type equals byTrainingType
			// exactly, or 0 if there is none.
			byte byStep = 0;

			foreach ( JDictTrainingInfo info in m_dictTrainingInfo.Values )
			{
				if ( info.m_MaxType == byTrainingType )
				{
					byStep = info.m_byStep;
					break;
				}
			}

			return byStep;
		}

		//-------------------------------------------------------
		public byte GetMaxStep()
		{
			return byMaxStep;
		}
		
		//-------------------------------------------------------
		public bool GetTrainingCost( byte byStep, byte byType, ref int nUseGold, ref int nUseCubic, ref int nUseItemCnt )
		{
			// Fails when the step is unknown, when the type is above the step's maximum type, or
			// when the type is unknown. In those cases the ref outputs are left unchanged.
			JDictTrainingInfo trainingInfo = GetTrainingInfo( byStep );
			if ( trainingInfo == null )
				return false;
			
			if ( trainingInfo.m_MaxType < byType )
				return false;
			
			JDictTrainingTypeInfo typeInfo = GetTrainingTypeInfo( byType );
			if ( typeInfo == null )
				return false;
			
			// Each base cost is scaled by the step's price rate and rounded up, e.g. 1000 gold at
			// 1.25 gives 1250, and 3 items at 1.5 gives 4.5, rounded up to 5.
			decimal nResultGold = (decimal)( typeInfo.m_nReqGold * trainingInfo.m_fPriceRate );
			decimal nResultCubic = (decimal)( typeInfo.m_nReqCash * trainingInfo.m_fPriceRate );
			decimal nResultItemCnt = (decimal)( typeInfo.m_byReqItemCnt * trainingInfo.m_fPriceRate );
			
			nUseGold = (int)Math.Ceiling( nResultGold );
			nUseCubic = (int)Math.Ceiling( nResultCubic );
			nUseItemCnt = (int)Math.Ceiling( nResultItemCnt );
			
			return true;
		}
	}
}
