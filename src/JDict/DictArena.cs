/*
 * Loads two lists of bot opponents and keeps the file's row order in each. One comes from
 * xls.ArenaBot, with a three-by-three grid of unit IDs; the other comes from xls.LenusBot, with
 * three units and a league. Each list has its own running m_nIdx starting at 1, and LoadData
 * yields between rows whenever YieldTick returns true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JClass;

namespace JDict
{
	/// <summary>
	/// Bot from the first table; the two digits after each m_sUnitID follow the UnitID_xy column
	/// names.
	/// </summary>
	public class JDictArenaBot
	{
		public int m_nIdx;

		public string m_strNick;
		public short m_sLv;
		public short m_sUnitID11;
		public short m_sUnitID12;
		public short m_sUnitID13;
		public short m_sUnitID21;
		public short m_sUnitID22;
		public short m_sUnitID23;
		public short m_sUnitID31;
		public short m_sUnitID32;
		public short m_sUnitID33;
		public byte  m_byUnitGrade;
		public byte  m_byUnitUpgStep;
		public int 	 m_nScore;
	}

	/// <summary>
	/// Bot from the second table, with three units and a league ID.
	/// </summary>
	public class JDictLenusBot
	{
		public int m_nIdx;
		
		public string m_strNick;
		public short m_sLv;
		public short m_sUnitID1;
		public short m_sUnitID2;
		public short m_sUnitID3;
		public byte  m_byUnitGrade;
		public byte  m_byUnitUpgStep;
		public int 	 m_nScore;
		public byte  m_byLeagueID;
	}

	public class DictArena : Dict
	{
		public List<JDictArenaBot> m_listArenaBot = new List<JDictArenaBot>();
		public List<JDictLenusBot> m_listLenusBot = new List<JDictLenusBot>();

		public DictArena()
		{
		}
		
		/// <summary>
		/// Totals both lists, so progress covers both tables.
		/// </summary>
		protected override int GetNumElement()
		{
			return m_listArenaBot.Count + m_listLenusBot.Count;
		}

		protected override IEnumerator LoadData()
		{
			List<List<Dictionary<string, string>>> dicRowData = new List<List<Dictionary<string, string>>>();
			
			List<string> listFileName = new List<string>()
			{
				"xls.ArenaBot",
				"xls.LenusBot"
			};

			if (!GetDictRowData(listFileName, ref dicRowData))
				yield break;
				
			// m_nIdx is 1-based and equals the row's position in its own table.
			int nIdx = 1;
			foreach (Dictionary<string, string> row in dicRowData[0])
			{
				JDictArenaBot info = new JDictArenaBot();
				info.m_nIdx = nIdx;

				GetData(row, "Nick", ref info.m_strNick,false);
				GetData(row, "Lv", ref info.m_sLv);
				GetData(row, "UnitID_11", ref info.m_sUnitID11);
				GetData(row, "UnitID_12", ref info.m_sUnitID12);
				GetData(row, "UnitID_13", ref info.m_sUnitID13);
				GetData(row, "UnitID_21", ref info.m_sUnitID21);
				GetData(row, "UnitID_22", ref info.m_sUnitID22);
				GetData(row, "UnitID_23", ref info.m_sUnitID23);
				GetData(row, "UnitID_31", ref info.m_sUnitID31);
				GetData(row, "UnitID_32", ref info.m_sUnitID32);
				GetData(row, "UnitID_33", ref info.m_sUnitID33);
				GetData(row, "UnitGrade", ref info.m_byUnitGrade);
				GetData(row, "UnitUpgStep", ref info.m_byUnitUpgStep);
				GetData(row, "Score", ref info.m_nScore);

				// Bots are appended as they are read, so list position matches file order.
				m_listArenaBot.Add(info);
				nIdx++;
				if (YieldTick())
					yield return null;
			}

			// The index restarts for the second table, so an arena bot and a Lenus bot can share
			// the same m_nIdx.
			nIdx = 1;
			foreach (Dictionary<string, string> row in dicRowData[1])
			{
				JDictLenusBot info = new JDictLenusBot();
				info.m_nIdx = nIdx;
				
				GetData(row, "Nick", ref info.m_strNick,false);
				GetData(row, "Lv", ref info.m_sLv);
				GetData(row, "UnitID_1", ref info.m_sUnitID1);
				GetData(row, "UnitID_2", ref info.m_sUnitID2);
				GetData(row, "UnitID_3", ref info.m_sUnitID3);
				GetData(row, "UnitGrade", ref info.m_byUnitGrade);
				GetData(row, "UnitUpgStep", ref info.m_byUnitUpgStep);
				GetData(row, "Score", ref info.m_nScore);
				GetData(row, "League", ref info.m_byLeagueID);
				
				m_listLenusBot.Add(info);
				nIdx++;
				if (YieldTick())
					yield return null;
			}

			success = true;
		}
	}
}
