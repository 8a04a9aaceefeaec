/*
 * Loads the roulette contents score table into a dictionary keyed by contents ID and answers score
 * lookups from it. LoadData must finish before GetRouletteContentsScore sees any entries; until
 * then every lookup returns 0.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

namespace JDict
{
	public class JDictRouletteContentsScore
	{
		public short m_sContentsID			= -1;
		public short m_sScore				= 0;

		public JDictRouletteContentsScore()
		{
			m_sContentsID	 			= -1;
			m_sScore					= 0;
		}
	}

	public class DictRoulette : Dict
	{
		/// <summary>
		/// Filled only by LoadData. Dictionary.Add throws on a repeated key, so each contents ID
		/// may appear only once in the table.
		/// </summary>
		public Dictionary<short, JDictRouletteContentsScore>		m_dictRouletteContentsScore		= new Dictionary<short, JDictRouletteContentsScore>();

		//============================================================//
		// 생성자
		//============================================================//
		public DictRoulette()
		{
		}

		protected override int GetNumElement()
		{
			return m_dictRouletteContentsScore.Count;
		}

		protected override IEnumerator LoadData()
		{
			List<List<Dictionary<string, string>>> dicRowData = new List<List<Dictionary<string, string>>>();
			
			List<string> listFileName = new List<string>();
			listFileName.Add("xls.RouletteContentsScore");

			if(!GetDictRowData(listFileName, ref dicRowData))
				yield break;

			foreach (Dictionary<string, string> row in dicRowData[0])
			{
				JDictRouletteContentsScore info = new JDictRouletteContentsScore();

				GetData(row, "ContentsID",				ref info.m_sContentsID);
				GetData(row, "Score",					ref info.m_sScore);
				
				m_dictRouletteContentsScore.Add(info.m_sContentsID, info);
				
				if (YieldTick())
					yield return null;
			}

			// success is set only after every row is added; an early yield break leaves it unset.
			success = true;
		}

		//============================================================//
		// public
		//============================================================//
		public short	GetRouletteContentsScore(short sContentsID)
		{
			// An unknown ID and a stored score of 0 both return 0, so the result alone cannot tell
			// them apart.
			JDictRouletteContentsScore dictInfo;

			if(m_dictRouletteContentsScore.TryGetValue(sContentsID, out dictInfo) == true)
			{
				return dictInfo.m_sScore;
			}

			return 0;
		}	
	}
}
