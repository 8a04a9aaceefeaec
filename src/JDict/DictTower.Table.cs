////////////////////////////////////////////////////////////////////////////////
//	
//	고대의 탑 관련 던전 데이터 관리 
//	
////////////////////////////////////////////////////////////////////////////////
using System;
using System.Collections;
using System.Collections.Generic;

using JClass;
using UnityEngine;

namespace JDict
{
	/// <summary>
	/// Floor, buff and helper tables for the tower dungeon, plus scalar tower settings, loaded once
	/// by LoadData and then read through the lookup and price methods below.
	/// </summary>
	public class DictTower : Dict 
	{	
		/// <summary>
		/// Season length in seconds, derived from the SeasonDay setting in LoadData.
		/// </summary>
		int			m_nTotalSeasonSec		= 0;
		int			m_nMaxBoxOpenCount		= 0;
		
		/// <summary>
		/// Type/Value pairs from the TowerStatic table. Every scalar setting, score tier, box price
		/// and helper grade threshold is read from here after the table is loaded.
		/// </summary>
		private Dictionary<string, string> dicTemp = new Dictionary<string, string>();
		/// <summary>
		/// Keeps 5 unless LoadData reads a BuyEnterMax value over it.
		/// </summary>
		byte m_byMaxBuyEnter = 5;


		int	 m_nHelperPriceByLv = 0;	 
		 
		int	 m_nHelperPriceByGrade = 0;

		/// <summary>
		/// Minimum unit level to helper grade, filled from the Appear3 to Appear6 settings.
		/// </summary>
		private Dictionary<short,	byte>	m_dictGradePerLv 	= new Dictionary<short,	byte>();

		// MinScore / GetMoneyNum
		public Dictionary<float, short> m_dicRewardMoneyRate	= new Dictionary<float, short>();

		// OpenCount / Price
        public Dictionary<byte, int> m_dictRewardOpenPrice      = new Dictionary<byte, int>();

		// Floor Info
		public Dictionary<byte, JDictTowerFloorInfo>	m_dicFloorInfo		= new Dictionary<byte, JDictTowerFloorInfo>();
		/// <summary>
		/// Highest FloorIdx among the floors that passed the release filter.
		/// </summary>
		protected byte m_byMaxFloor;

		// Buff Info
        public Dictionary<short, JDictTowerBuffInfo>	m_dicBuffInfo		= new Dictionary<short, JDictTowerBuffInfo>();

		public List<JDictTowerHelperInfo> m_listHelper = new List<JDictTowerHelperInfo>();


		
		public	DictTower()
		{
			m_listTextFileName.Add("Text_Tower_loc_Kor");
			m_listTextFileName.Add("Text_TowerBuff_loc_Kor");
		}
		//-------------------------------------------------------
		public int totalSeasonSec
		{
			get{return m_nTotalSeasonSec;}
		}
		//-------------------------------------------------------
		public int maxBoxOpenCount
		{
			get{return m_nMaxBoxOpenCount;}
		}
		//-------------------------------------------------------
		public byte maxBuyEnterCount
		{
			get{return m_byMaxBuyEnter;}
		}
		public int IncresePriceByLv
		{
			get{return m_nHelperPriceByLv;}
		}
		public int IncresePriceByGrade
		{
			get{return m_nHelperPriceByGrade;}
		}

        public byte maxFloor
        {
            get{ return m_byMaxFloor; }
        }
		
		//-------------------------------------------------------
		protected override int GetNumElement()
		{
			// Sums the entry counts of the four collections filled by LoadData.
			return dicTemp.Count + m_dicFloorInfo.Count + m_dicBuffInfo.Count + m_listHelper.Count;
		}
		
       
        
		//-------------------------------------------------------
		protected override IEnumerator LoadData()
		{
			List<List<Dictionary<string,string>>> dicRowData = new List<List<Dictionary<string,string>>>();
			List<string> listFileName = new List<string>();
			
			listFileName.Add("xls.Tower");
			listFileName.Add("xls.TowerBuff");
			listFileName.Add("xls.TowerStatic");
			listFileName.Add("xls.TowerHelper");
			
			// GetDictRowData fills one row list per file in the order added, so dicRowData[0] to
			// [3] below are Tower, TowerBuff, TowerStatic and TowerHelper.
			if( GetDictRowData( listFileName, ref dicRowData ) == false ) yield break;
            
            foreach (Dictionary<string, string> row in dicRowData[0])
            {

                // Outside development builds, floors whose Release column is false are skipped,
                // and totalProgress is lowered so the skipped row is not counted.
                if (Dict.isDevelopmentVersion == false)
                {
                    bool release = false;

                    GetData(row, "Release", ref release);

                    if (release == false)
                    {
                        totalProgress--;
                        continue;
                    }
                }

                JDictTowerFloorInfo info = new JDictTowerFloorInfo();

                GetData(row, "FloorIdx", ref info.m_byFloor);
                GetData(row, "BattleType", ref info.m_byBattleType);
                GetData(row, "MapName", ref info.m_strMapName, false);
                GetData(row, "Name", ref info.m_strFloorName, true);

                GetData(row, "BaseRewardCnt", ref info.m_sBaseRewardCnt);
                GetData(row, "RandomBoxID", ref info.m_sRandomBoxID);
                GetData(row, "AbilityRatio", ref info.m_fAbilityRatio);
                GetData(row, "CooltimeRatio", ref info.m_fCooltimeRatio);
                GetData(row, "EnemyEffect", ref info.m_sEnemyBuffID);
                GetData(row, "FieldEffect1", ref info.m_sFiledEffID1);
                GetData(row, "FieldEffect2", ref info.m_sFiledEffID2);

                info.m_jMaxScoreInfo = new JScoreInfo();
                GetData(row, "BaseScore", ref info.m_jMaxScoreInfo.m_nBaseScore);
                GetData(row, "ClearScore", ref info.m_jMaxScoreInfo.m_nClearScore);
                GetData(row, "HPScoreMax", ref info.m_jMaxScoreInfo.m_nHPScore);
                GetData(row, "TimeScoreMax", ref info.m_jMaxScoreInfo.m_nTimeScore);
                GetData(row, "DamageScoreMax", ref info.m_jMaxScoreInfo.m_nDamageScore);

                GetData(row, "EnemyLevel", ref info.m_sFloorLevel);
                GetData(row, "EnemyGrade", ref info.m_sEnemyGrade);
                GetData(row, "UnitID", ref info.m_listEnemyIDs, 1);
                GetData(row, "BossID", ref info.m_sBossID);

				// Add throws if two released rows share a FloorIdx.
				m_dicFloorInfo.Add((byte)info.m_byFloor, info);                
                m_byMaxFloor = (byte) Math.Max((byte)info.m_byFloor, m_byMaxFloor );
            }

            foreach (Dictionary<string, string> row in dicRowData[1])
            {
                JDictTowerBuffInfo infoBuff = new JDictTowerBuffInfo();

                GetData(row, "ID", ref infoBuff.m_sID);
                GetData(row, "ShopBuff", ref infoBuff.m_bIsShopBuff);
                GetData(row, "HealBuff", ref infoBuff.m_bIsHealBuff);
                GetData(row, "HealRatio", ref infoBuff.m_fHealRatio);

                GetData(row, "Name", ref infoBuff.m_strName, true);
                GetData(row, "MagicEffID", ref infoBuff.m_sMagicEffID);
                GetData(row, "Icon", ref infoBuff.m_strIcon, false);
                GetData(row, "ShopIcon", ref infoBuff.m_strShopIcon, false);
                GetData(row, "Price", ref infoBuff.m_nBasePrice);

                m_dicBuffInfo.Add(infoBuff.m_sID, infoBuff);
            }

            //----------------------------------
            // TowerStatic

			foreach (Dictionary<string, string> row in dicRowData[2])
			{
				// Each row must have Type and Value columns, and a repeated Type makes Add throw.
				dicTemp.Add( row["Type"], row["Value"] );

				if ( YieldTick() ) 
					yield return null;
			}

			int nSeasonDay = 0;
			GetData( dicTemp, "SeasonDay", ref nSeasonDay );

			// Days to seconds, e.g. a SeasonDay of 7 gives 7 * 86400 = 604800.
			m_nTotalSeasonSec = nSeasonDay * 24 * 60 * 60;


			GetData( dicTemp, "MaxBoxOpen", ref m_nMaxBoxOpenCount );
			GetData(dicTemp, "BuyEnterMax", ref m_byMaxBuyEnter);

            GetData(dicTemp, "HelperPriceByLv", ref m_nHelperPriceByLv);
			GetData(dicTemp, "HelperPriceByGrade", ref m_nHelperPriceByGrade);
			

			{
				byte byIdx = 1;
				// Reads five score tiers, MinScoreRate1..5 with GetMoney1..5. The five rates must
				// differ, since a repeated key makes Add throw.
				while ( byIdx <= 5 )
				{
					float fRate = 0.0f;
					short sGetMoney = 0;

					GetData( dicTemp, "MinScoreRate"+byIdx, ref	fRate );
					GetData( dicTemp, "GetMoney"+byIdx, ref sGetMoney );

					m_dicRewardMoneyRate.Add( fRate, sGetMoney );
				
					byIdx++;
				}
			}

			{
				byte byIdx = 1;
				// Reads five box price tiers, BoxOpenCnt1..5 with BoxOpenCubic1..5. The open
				// counts must differ for the same reason.
				while ( byIdx <= 5 ) 
				{
                    byte byOpenCount = 0;
					int  nUseMoney = 0;				

					GetData( dicTemp, "BoxOpenCnt"+byIdx, ref byOpenCount );
					GetData( dicTemp, "BoxOpenCubic"+byIdx, ref nUseMoney );

					m_dictRewardOpenPrice.Add( byOpenCount, nUseMoney );

					byIdx++;
				}
			}

			byte byGrade = 3;
			// Grades 3 through 6 inclusive. Each AppearN level becomes a key, so those levels must
			// be distinct.
			while (byGrade <= 6)
			{
				
				short sLv = -1;
				
				GetData(dicTemp, "Appear" + byGrade, ref sLv);
				
				m_dictGradePerLv.Add(sLv, byGrade);

				byGrade++;
			}

			foreach (Dictionary<string, string> row in dicRowData[3])
			{
				JDictTowerHelperInfo infoHelper = new JDictTowerHelperInfo();


				GetData(row, "UnitID", ref infoHelper.m_sUnitID);
				GetData(row, "UsseEnable", ref infoHelper.m_bIsUseEnable);
                GetData(row, "BasePrice", ref infoHelper.m_nBasePrice);

                m_listHelper.Add(infoHelper);
			}

			success = true;
		}

		//-------------------------------------------------------
		public JDictTowerFloorInfo GetFloorInfo( byte byFloor )
		{
			JDictTowerFloorInfo info;			
			m_dicFloorInfo.TryGetValue( byFloor, out info );
			return info;
		}

		//-------------------------------------------------------
		public JDictTowerBuffInfo GetBuffInfo( short sID )
		{
			JDictTowerBuffInfo info;			
			m_dicBuffInfo.TryGetValue( sID, out info );
			return info;
		}

		//-------------------------------------------------------
		public void GetShopBuffList( System.Random ran, ref List<short> listShopBuff )
		{
			// Appends one random heal shop buff and then two other distinct random shop buffs to
			// listShopBuff, without clearing it first. At least one heal buff and two further shop
			// buffs must exist, or the index into an empty list throws.
			List<short> listHealBuff = new List<short>();
			List<short> listShopBuffPool = new List<short>();

			foreach ( KeyValuePair<short, JDictTowerBuffInfo> pair in m_dicBuffInfo )
			{
				if ( pair.Value.m_bIsShopBuff )
				{
					listShopBuffPool.Add( pair.Value.m_sID );

					if ( pair.Value.m_bIsHealBuff )
						listHealBuff.Add( pair.Value.m_sID );
				}
			}

			int nRandHeal = ran.Next( 0, listHealBuff.Count );
			listShopBuff.Add( listHealBuff[nRandHeal] );

			// Removes the chosen heal buff from the pool so the two later picks cannot repeat it.
			if ( listShopBuffPool.Contains( listHealBuff[nRandHeal] ) )
				listShopBuffPool.Remove( listHealBuff[nRandHeal] );

			for ( int n = 0; n < 2; n++ )
			{
				int nIdx = ran.Next( 0, listShopBuffPool.Count );

				short sBuffID = listShopBuffPool[nIdx];

				listShopBuff.Add( sBuffID );
				// Removing each pick keeps the two extra buffs distinct.
				listShopBuffPool.Remove( sBuffID );
			}
		}

		//-------------------------------------------------------
		public bool CalScore( byte byFloor, 
							  bool bWin, 
							  float fHPRate, 
							  float fRemainTimeRate, 
							  float fBotHPRate, 
							  ref JClass.JScoreInfo jScore )		
		{
			// Returns false for an unknown floor. Otherwise the base score is always set.
			JDictTowerFloorInfo floorInfo = GetFloorInfo( byFloor );
			if ( floorInfo == null ) return false;

			jScore.m_nBaseScore = floorInfo.m_nBaseScore;

			// The other parts are set only on a win. Each is the floor maximum times its rate,
			// clamped at 0 and truncated, e.g. 300 * 0.5 gives 150. On a loss those fields keep
			// their incoming values.
			if ( bWin )
			{
				jScore.m_nClearScore = Math.Max( floorInfo.m_nClearScore, 0 );
				jScore.m_nHPScore = (int)Math.Max( floorInfo.m_nHPScoreMax * fHPRate, 0.0f );
				jScore.m_nTimeScore = (int)Math.Max( floorInfo.m_nTimeScoreMax * fRemainTimeRate, 0.0f );
				jScore.m_nDamageScore = (int)Math.Max( floorInfo.m_nDamageScoreMax * fBotHPRate, 0.0f );
			}

			return true;
		}

		//-------------------------------------------------------
		public short CalGetMoney( byte byFloor, int nGetScore )
		{
			short sMoney = 0;

			JDictTowerFloorInfo floorInfo = GetFloorInfo( byFloor );
			if ( floorInfo == null ) return 0;


			// The earned score as a fraction of the floor's maximum total, e.g. 750 of 1000 gives
			// 0.75. A zero total makes the ratio infinite or NaN, and either way the result is 0.
			float fEnterNum = (float)nGetScore / (float)( floorInfo.m_nBaseScore + floorInfo.m_nClearScore + floorInfo.m_nHPScoreMax + floorInfo.m_nTimeScoreMax + floorInfo.m_nDamageScoreMax );


			if (fEnterNum < 0.0f || fEnterNum > 1.0f) return 0;

			// The last entry in enumeration order whose minimum rate is at or below the ratio
			// wins. With tiers 0.5→10 and 0.7→20, a ratio of 0.75 gives 20, and a ratio below
			// every tier gives 0.
			foreach (KeyValuePair<float, short> rewardInfo in m_dicRewardMoneyRate )
			{
				if (rewardInfo.Key <= fEnterNum)
					sMoney = rewardInfo.Value;
			}

			return sMoney;
		}

		//-------------------------------------------------------
		public int GetBoxOpenPrice(byte byOpenCount)
		{
            int nPrice = 0;
			
            // Same rule as the score tiers. The last entry whose open count is at or below
            // byOpenCount sets the price, and 0 means no tier is reached.
            foreach (KeyValuePair<byte, int> pair in m_dictRewardOpenPrice)
			{
				if (pair.Key <= byOpenCount)
					nPrice = pair.Value;
			}

            return nPrice;
		}

		//-------------------------------------------------------
		public JDictTowerBuffInfo GetBuffInfo( byte byFloor, short sBuffID )
		{
			// byFloor is not used, so the lookup is by buff ID alone and returns null when the ID
			// is absent.
			if(  m_dicBuffInfo.ContainsKey(sBuffID) )
			{
				return m_dicBuffInfo[sBuffID];
			}
			return null;
		}

		//-------------------------------------------------------
		public byte GetHelperGrade(short sLv)
		{
			byte byHelperGrade = 0;
			
			// The last threshold at or below sLv sets the grade. A level under every threshold
			// gives 0.
			foreach (KeyValuePair<short, byte> pair in m_dictGradePerLv)
			{
				if (sLv >= pair.Key )
					byHelperGrade = pair.Value;
			}
			
			return byHelperGrade;
		}

		//-------------------------------------------------------
		public int GetHelperEmployPrice( JTowerHelperInfo jHelperInfo )
		{
			return GetHelperEmployPrice( jHelperInfo.m_sUnitID, jHelperInfo.m_sUnitLv, jHelperInfo.m_byGrade );
		}

		//-------------------------------------------------------
		public int GetHelperEmployPrice( short sUnitID, short sLv, byte byGrade )
		{
            // Only levels above 45 and grades above 3 add cost. For example, base 1000 at level 50
            // and grade 5, with per-level 10 and per-grade 100, gives 1000 + 50 + 200 = 1250.
            int nLevel = sLv - 45;
			int nGrade = byGrade - 3;
			if (nLevel <= 0) nLevel = 0;
			if (nGrade <= 0) nGrade = 0;

			foreach (JDictTowerHelperInfo dictHelper in m_listHelper)
			{
				
				if ( dictHelper.m_sUnitID == sUnitID )
				{
                    return dictHelper.m_nBasePrice + (nLevel * IncresePriceByLv) + ( nGrade * IncresePriceByGrade );
				}
			}


			// -1 means the unit has no helper row.
			return -1;	
		}

		//-------------------------------------------------------
		public bool CheckEmployEnable( short sUnitID )
		{
			// Uses the first helper row with this unit ID, and returns false when none exists.
			foreach (JDictTowerHelperInfo dictHelper in m_listHelper)
			{

				if (dictHelper.m_sUnitID == sUnitID)
				{
                    return dictHelper.m_bIsUseEnable;
				}
			}

            return false;
		}
	}
}
