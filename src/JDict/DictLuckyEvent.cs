/*
 * Holds the lucky event rows keyed by step and tracks the largest step loaded. RollLuckyEvent
 * draws a random value for a step from one of two square-root curves. A threshold built from the
 * row's minimum, maximum and Probility fields chooses between the curves, and the result is
 * clamped to 1..(max - min).
 */
#region Using
using System;
using System.Collections.Generic;
#endregion

namespace JDict
{
	public class JDictLuckyEventInfo
	{
		public byte		m_byStep;
		public int		m_nCubicMin;
		public int		m_nCubicMax;
		public byte		m_byVIPStep;
		public int		m_nCubicProbility;
		public int		m_nNoticeCubic;
	}

	public class DictLuckyEvent : Dict
	{
		#region Member Variable
		public Dictionary<byte, JDictLuckyEventInfo>	m_dictLuckyEvent		= new Dictionary<byte, JDictLuckyEventInfo>();
		/// <summary>
		/// The largest Step read during LoadData; it stays 0 if the sheet has no rows.
		/// </summary>
		private byte						m_byMaxStep				= 0;
		#endregion
		#region Override Function
		//dict 요소 개수 리턴
		protected override int GetNumElement()
		{
			return m_dictLuckyEvent.Count;
		}
		//dict 요소 할당
		protected override System.Collections.IEnumerator LoadData()
		{
			List<List<Dictionary<string, string>>>	dicRowData			= new List<List<Dictionary<string, string>>>();
			List<string>					listFileName		= new List<string>();

			//head 제외한 실제 데이터 리스트
			listFileName.Add("xls.LuckyEvent");
			if (!GetDictRowData(listFileName, ref dicRowData))
				yield break;

			foreach (var pair in dicRowData[0])
			{
				JDictLuckyEventInfo					info					= new JDictLuckyEventInfo();
				GetData(pair, "Step", ref info.m_byStep);
				GetData(pair, "MinCubic", ref info.m_nCubicMin);
				GetData(pair, "MaxCubic", ref info.m_nCubicMax);
				GetData(pair, "VipStep", ref info.m_byVIPStep);
				GetData(pair, "Probility", ref info.m_nCubicProbility);
				GetData(pair, "NoticeCubic", ref info.m_nNoticeCubic);
				
				// Add throws on a repeated Step value.
				m_dictLuckyEvent.Add(info.m_byStep, info);
				m_byMaxStep = Math.Max(info.m_byStep, m_byMaxStep);
				if (YieldTick())
					yield return null;
			}

			success = true;
		}
		#endregion

		public byte maxStep
		{
			get { return m_byMaxStep; }
		}
		#region Public Function
		public JDictLuckyEventInfo GetEventInfo(byte byStep)
		{
			JDictLuckyEventInfo					info;
			m_dictLuckyEvent.TryGetValue(byStep, out info);
			return info;
		}

		public int RollLuckyEvent(System.Random ran, byte byStep)
		{
			int nArm = -1;
			// An unknown step returns -1 before any random number is drawn.
			if (!m_dictLuckyEvent.ContainsKey(byStep))
				return -1;
			JDictLuckyEventInfo info = new JDictLuckyEventInfo();
			info = m_dictLuckyEvent[byStep];
			float ranValue = System.Convert.ToSingle(ran.NextDouble());
			// The threshold is (max - prob) / (max - min). With min 0, max 100 and prob 50 it is
			// 0.5. A draw of 0.25 takes the first branch: 50 * sqrt(0.25 * 100 / 50) ≈ 35.4, which
			// gives 35. A draw of 0.75 takes the second branch: 101 - 50 * sqrt(0.25 * 100 / 50) ≈
			// 65.6, which gives 65.
			float dividedValue = (float)(info.m_nCubicMax - info.m_nCubicProbility) / (float)(info.m_nCubicMax - info.m_nCubicMin);
			if (ranValue <= dividedValue)
			{
				nArm = (int)((info.m_nCubicProbility - info.m_nCubicMin) * Math.Sqrt((ranValue * (info.m_nCubicMax - info.m_nCubicMin)) / (info.m_nCubicMax - info.m_nCubicProbility)));
			}
			else
			{
				nArm = (int)((info.m_nCubicMax + 1 - info.m_nCubicMin) - (info.m_nCubicMax - info.m_nCubicProbility) * Math.Sqrt(((1 - ranValue) * (info.m_nCubicMax - info.m_nCubicMin)) / (info.m_nCubicProbility - info.m_nCubicMin)));
			}
			// Clamps the result into 1..(max - min); the value is not offset by the minimum.
			if (nArm <= 0)
				nArm = 1;
			if (nArm > (info.m_nCubicMax - info.m_nCubicMin))
				nArm = info.m_nCubicMax - info.m_nCubicMin;

			return nArm;
		}
		#endregion
	}
}
