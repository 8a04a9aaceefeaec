using System;
using System.Collections.Generic;

namespace JDict
{
	/// <summary>
	/// Opponent decks plus per-level score, reward and ability tables for the arena.
	/// </summary>
	public class DictLettiArena : Dict
	{
		#region SingletonPattern
		public DictLettiArena()
		{

		}
		#endregion

		#region Member Variable
		/// m_dictLettiArenaDeck [DI] Info
		/// - key : DeckIndex
		/// - list : 레티 아레나 상대 UnitID
		public Dictionary<short, List<short>>			m_dictLettiArenaDeck				= new Dictionary<short, List<short>>();

		public Dictionary<byte, JClass.JScoreInfo>		m_dicScoreList						= new Dictionary<byte, JClass.JScoreInfo>();
		public Dictionary<byte, KeyValuePair<int, int>>	m_dicClearReward					= new Dictionary<byte, KeyValuePair<int, int>>();
		public Dictionary<byte, float>					m_dicAbilityRatio					= new Dictionary<byte, float>();

		#endregion

		#region Override Function	
		//dict 요소 개수 리턴
		protected override int GetNumElement()	
		{ 
			return (m_dictLettiArenaDeck.Count + m_dicScoreList.Count);
		}
		
		protected override System.Collections.IEnumerator LoadData()	
		{
			List<List<Dictionary<string, string>>>  dicRowData = new List<List<Dictionary<string, string>>>();
			List<string> listFileName = new List<string>();

			//head 제외한 실제 데이터 리스트
			listFileName.Add("xls.LettiArenaDeck");
			listFileName.Add("xls.LettiArenaScore");

			if (false == GetDictRowData(listFileName, ref dicRowData))
				yield break;

			//xls.LettiArenaDeck
			foreach (var pair in dicRowData[0])
			{
				short sIndex							= -1;
				GetData(pair, "DeckIndex", ref sIndex);

				List<short> listUnitID					= new List<short>();
				// Each deck always holds 15 slots. A missing UnitID column keeps -1 in its slot.
				for (int idx = 1; idx <= 15; ++idx)
				{
					short sUnitID						= -1;
					GetData(pair, "UnitID" + idx.ToString(), ref sUnitID);

					listUnitID.Add(sUnitID);
				}

				m_dictLettiArenaDeck.Add(sIndex, listUnitID);
			}

			//xls.LettiArenaScore
			foreach (var pair in dicRowData[1])
			{
				//기본정보				
				byte byLevel						= 0;

				GetData(pair, "Level", ref byLevel);

				JClass.JScoreInfo scoreInfo			= new JClass.JScoreInfo();
				GetData(pair, "BaseScore", ref scoreInfo.m_nBaseScore);
				GetData(pair, "ClearScore", ref scoreInfo.m_nClearScore);
				GetData(pair, "HPScore", ref scoreInfo.m_nHPScore);
				GetData(pair, "DamageScore", ref scoreInfo.m_nDamageScore);
				GetData(pair, "TimeScore", ref scoreInfo.m_nTimeScore);

				// The same Level key feeds three tables, so a repeated level throws on the first
				// Add.
				m_dicScoreList.Add(byLevel, scoreInfo);

				int nBaseReward					= 0;
				int nBonusReward				= 0;
				GetData(pair, "RewardBase", ref nBaseReward);
				GetData(pair, "RewardBonus", ref nBonusReward);
				m_dicClearReward.Add(byLevel, new KeyValuePair<int,int>(nBaseReward, nBonusReward));

				float fAbilityRatio				= 0.0f;
				GetData(pair, "AbilityRatio", ref fAbilityRatio);
				m_dicAbilityRatio.Add(byLevel, fAbilityRatio);
			}



			success = true;
		}
		#endregion

		#region Public Function

		/// <summary>
		/// 입력한 레벨의 최고 점수를 반환합니다.
		/// </summary>
		/// <param name="byLevel">
		/// A <see cref="System.Byte"/>
		/// 계정 레벨
		/// </param>
		/// <returns>
		/// A <see cref="JClass.JScoreInfo"/>
		/// 계정 레벨에 따른 최고 점수
		/// </returns>
		public JClass.JScoreInfo GetMaxScore(byte byLevel)
		{
			JClass.JScoreInfo scoreInfo			= null;
			m_dicScoreList.TryGetValue(byLevel, out scoreInfo);

			return scoreInfo;
		}

		/// <summary>
		/// 대전 결과를 통해 점수를 계산합니다.
		/// </summary>
		/// <param name="byAccountLv">
		/// A <see cref="System.Byte"/>
		/// 계정 레벨
		/// </param>
		/// <param name="jScore">
		/// A <see cref="JClass.JScoreInfo"/>
		/// 계산된 점수
		/// </param>
		/// <returns>
		/// A <see cref="System.Boolean"/>
		/// 계산 성공 여부
		/// </returns>
		public bool CalLettiScore(byte byAccountLv, bool bWin, float fHPRate, float fRemainTimeRate, float fBotHPRate, ref JClass.JScoreInfo jScore)
		{
			JClass.JScoreInfo maxScore			= GetMaxScore(byAccountLv);
			if (maxScore == null)
				return false;

			jScore.m_nBaseScore					= maxScore.m_nBaseScore;
			// Each partial score is the level maximum scaled by a rate and kept at zero or above.
			// With HPScore 1000 and a rate of 0.4 the result is 400. Rates above 1 are not capped.
			jScore.m_nHPScore					= (int)Math.Max(maxScore.m_nHPScore * fHPRate, 0);
			jScore.m_nTimeScore					= (int)Math.Max(maxScore.m_nTimeScore * fRemainTimeRate, 0);
			jScore.m_nDamageScore				= (int)Math.Max(maxScore.m_nDamageScore * fBotHPRate, 0);

			// On a loss ClearScore keeps whatever value the caller passed in.
			if(bWin == true)
				jScore.m_nClearScore			= Math.Max(maxScore.m_nClearScore, 0);

			return true;
		}

		/// <summary>
		/// 획득 점수에 따른 보상 수치를 반환합니다.
		/// </summary>
		/// <param name="byLevel">
		/// A <see cref="System.Byte"/>
		/// 계정 레벨
		/// </param>
		/// <param name="nTotScore">
		/// A <see cref="System.Int32"/>
		/// 대전 결과 총 점수
		/// </param>
		/// <returns>
		/// A <see cref="System.Int32"/>
		/// 보상 수치
		/// </returns>
		public int GetClearReward(byte byLevel, int nTotScore)
		{
			JClass.JScoreInfo info				= GetMaxScore(byLevel);
			if (info == null)
				return -1;

			// The ratio of the score to the level maximum. A total of 0 gives infinity or NaN.
			float fClearRate					= ((float)nTotScore/(float)info.m_nTotalScore);

			return GetClearReward(byLevel, fClearRate);
		}

		public int GetClearReward(byte byLevel, float fClearRate)
		{
			KeyValuePair<int, int> baseReward;
			if (!m_dicClearReward.TryGetValue(byLevel, out baseReward))
				return 0;

			// Base reward plus bonus times the rate. With base 100, bonus 50 and a rate of 0.6 the
			// result is 130.
			return baseReward.Key + (int)(baseReward.Value * fClearRate);
		}

		public float GetAbilityRatio(byte byLevel)
		{
			// An unknown level returns 1.0 so stats are left unscaled.
			if (!m_dicAbilityRatio.ContainsKey(byLevel))
				return 1.0f;

			return m_dicAbilityRatio[byLevel];
		}
		#endregion
	}
}
