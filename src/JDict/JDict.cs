/*
 * Base machinery for loading tab-separated data tables into typed dictionaries, plus one concrete
 * table and two row types. A subclass's LoadData coroutine reads rows through GetDictRowData,
 * fills typed fields with the GetData overloads, and sets success when it finishes. LoadInfo(path)
 * first loads the text files in m_listTextFileName and then runs that coroutine to completion in
 * one call. LoadInfo(owner) runs it across frames, pausing whenever the shared YieldTick budget
 * runs out. GetProgress divides the subclass's loaded count by totalProgress, the row count summed
 * by GetDictRowData.
 */
using System.Collections;
using System.Collections.Generic;
using UtilSys;
using UnityEngine;


namespace JDict
{
	/// XLS ///////////////////////////////////////////////////////////
	public abstract class Dict
	{
		public static bool				isDevelopmentVersion;

		/// <summary>
		/// Set only by a subclass when LoadData finishes; LoadInfo(path) returns it.
		/// </summary>
		protected bool					success;								// 초기화 성공 여부
		public int						totalProgress;							// 전체 행 수
		/// <summary>
		/// Static, so every Dict subclass loading at the same time shares one counter and one
		/// rows-per-frame budget.
		/// </summary>
		static int						read_line = 0;
		protected Strings				m_str = new Strings();					// 텍스트 파일에서 읽어 올 스트링들

		protected List<string>			m_listTextFileName = new List<string>();// Data Directory 아래에 Text 파일 경로
		protected string				m_strTextFilePath = string.Empty;
		
		abstract protected int GetNumElement();									// Progress 지원 함수
		abstract protected IEnumerator LoadData();


		// Load를 끝낼수 있다
		public bool LoadInfo(string path)
		{
			m_strTextFilePath = path;
			for(int i=0 ; i<m_listTextFileName.Count ; i++)
			{
				// Stops at the first text file that fails, returning false before LoadData runs.
				if(m_str.LoadString(m_strTextFilePath, m_listTextFileName[i]) == false)	return false; // 텍스트 파일 로딩 실패
			}
			IEnumerator load = LoadData();
			// Draining the enumerator here runs every step at once; each yield return null just
			// continues, so no frame passes.
			while(load.MoveNext()) {}
			return success;
		}
		// Load를 끝낼수 없다
		public void LoadInfo(MonoBehaviour owner)
		{
			// Returns at once; loading finishes over later frames, and GetProgress can be polled
			// meanwhile.
			owner.StartCoroutine(LoadData());
		}

		// 진척도
		public float GetProgress()
		{
			// Guards against division by zero before any rows are counted; 50 loaded of 200 rows
			// gives 0.25.
			if(totalProgress == 0) return 0f;
			return (float)GetNumElement() / (float)totalProgress;
		}

		protected bool GetDictRowData(
			List<string> listFileName,
			ref List<List<Dictionary<string, string>>> dicRowData
			)
		{		
			// Yields one row list per file, in listFileName order. totalProgress keeps adding
			// across calls and is never reset here.
			if (!JUtil.ReadTabTxt(listFileName, out dicRowData)) return false;
			foreach (var dataList in dicRowData)
			{
				totalProgress += dataList.Count;
			}
			return true;
		}

		
		// 프레임 양보 여부 리턴
		static float HOPE_DELTA = 0.03f;
		static float max_read_line = 1;
		/// <summary>
		/// Returns true once every round(max_read_line)+1 calls, then retunes the budget. Budget 4
		/// yields on the 5th row. A frame under 0.03 s raises it by 0.501 (4 → 4.501, rounded to
		/// 5), and a slower frame lowers it by 1. After the first adjustment, the clamp keeps it
		/// within 4..256.
		/// </summary>
		protected static bool YieldTick()
		{
			read_line++;
			if (read_line > Mathf.RoundToInt(max_read_line))
			{
				// ms / f = ( 1 / fps ) * 1000 = ( 1000 / fps )
				if (Time.unscaledDeltaTime < HOPE_DELTA)
					max_read_line += 0.501f;
				else
					max_read_line--;
				max_read_line = Mathf.Clamp(max_read_line, 4, 256);
				read_line = 0;

				return true;
			}
			return false;
		}
		/// <summary>
		/// A missing column and an empty cell both count as absent, and the caller's ref target
		/// keeps its previous value.
		/// </summary>
		private bool CheckField(Dictionary<string, string> row, string fieldName, ref string val)
		{
			if (!row.TryGetValue(fieldName, out val)) return false;
			if (string.IsNullOrEmpty(val)) return false;
			return true;
		}
		
		protected bool GetData(Dictionary<string, string> row, string fieldName, ref bool data)
		{
			string strVal = string.Empty;
			if (!CheckField(row, fieldName, ref strVal)) return false;
			// bool.Parse accepts only "true" or "false" in any case; "1" throws FormatException.
			data = bool.Parse(strVal);
			return true;
		}
		
		protected bool GetData(Dictionary<string, string> row, string fieldName, ref byte data)
		{
			string strVal = string.Empty;
			if (!CheckField(row, fieldName, ref strVal)) return false;
			// Throws on text that is not a number or is out of range, such as "300" for a byte.
			data = byte.Parse(strVal);
			return true;
		}
		
		protected bool GetData(Dictionary<string, string> row, string fieldName, ref short data)
		{
			string strVal = string.Empty;
			if (!CheckField(row, fieldName, ref strVal)) return false;
			data = System.Convert.ToInt16(strVal);
			return true;
		}
		
		protected bool GetData(Dictionary<string, string> row, string fieldName, ref int data)
		{
			string strVal = string.Empty;
			if (!CheckField(row, fieldName, ref strVal)) return false;
			data = System.Convert.ToInt32(strVal);
			return true;
		}
		
		protected bool GetData(Dictionary<string, string> row, string fieldName, ref float data)
		{
			string strVal = string.Empty;
			if (!CheckField(row, fieldName, ref strVal)) return false;
			// Invariant culture makes "1.5" parse on any device locale; the integer conversions
			// use the current culture.
			data = System.Convert.ToSingle(strVal, System.Globalization.CultureInfo.InvariantCulture);
			return true;
		}

		protected bool GetData(Dictionary<string, string> row, string fieldName, ref long data)
		{
			string strVal = string.Empty;
			if(!CheckField(row, fieldName, ref strVal))	return false;
			data = System.Convert.ToInt64(strVal);
			return true;
		}

		protected bool GetData(Dictionary<string, string> row, string fieldName, ref System.DateTime data)
		{
			string strVal = string.Empty;
			if(!CheckField(row, fieldName, ref strVal))	return false;
			data = System.DateTime.Parse(strVal, System.Globalization.CultureInfo.InvariantCulture);
			return true;
		}

		protected bool GetData(Dictionary<string, string> row, string fieldName, ref ELbyType data)
		{
			string strVal = string.Empty;
			if(!CheckField(row, fieldName, ref strVal))	return false;
			// The byte is cast to the enum without checking that the value is defined.
			data = (ELbyType)byte.Parse(strVal);
			return true;
		}

		protected bool GetData(Dictionary<string, string> row, string fieldName, ref string data, bool isStingID = false)
		{
			string strVal = string.Empty;
			if (!CheckField(row, fieldName, ref strVal)) return false;
			// "-1" also counts as absent; with isStingID the cell is a key, and STR.Get's result
			// is stored instead of the raw text.
			if (strVal == "-1") return false;
			if (isStingID) data = STR.Get(strVal);
			else data = strVal;
			return true;
		}

		protected bool GetData(Dictionary<string, string> row, string fieldName, ref List<string> data, int startIndex = 1)
		{
			// Reads numbered columns from startIndex upward: "Reward" with startIndex 1 reads
			// Reward1, Reward2, and so on, stopping at the first missing, empty or "-1" cell.
			// Values are appended to the existing list, and the result is true even when none are
			// read.
			int i=startIndex;
			while(true)
			{
				string strVal = string.Empty;
				if(!GetData(row, fieldName + i.ToString(), ref strVal))		break;
				if(strVal == "-1") break;
				
				data.Add(strVal);
				i++;
			}
			return true;
		}
		
		protected bool GetData(Dictionary<string, string> row, string fieldName, ref List<short> data, int startIndex = 1)
		{
			int i=startIndex;
			while(true)
			{
				// The same numbered-column scan as above; -1 and an absent column both end the
				// list.
				short sVal = -1;
				if(!GetData(row, fieldName + i.ToString(), ref sVal))		break;
				if(sVal == -1) break;
				
				data.Add(sVal);
				
				i++;
			}
			return true;
		}
		
		protected bool GetData(Dictionary<string, string> row, string fieldName, ref List<JShort> data, int startIndex = 1)
		{
			int i=startIndex;
			while(true)
			{
				short sVal = -1;
				if(!GetData(row, fieldName + i.ToString(), ref sVal))		break;
				if(sVal == -1) break;
				
				data.Add((JShort)sVal);
				
				i++;
			}
			return true;
		}
		
		protected bool GetData(Dictionary<string, string> row, string fieldName, ref EPostTitle data)
		{
			string strVal = string.Empty;
			if (!CheckField(row, fieldName, ref strVal)) return false;
			data = (EPostTitle)byte.Parse(strVal);
			return true;
		}

		protected bool GetData(Dictionary<string, string> row, string fieldName, ref SkillAttrType data)
		{
			string strVal = string.Empty;
			if(!CheckField(row, fieldName, ref strVal))	return false;
			data = (SkillAttrType)byte.Parse(strVal);
			return true;
		}

		protected bool GetData(Dictionary<string, string> row, string fieldName, ref SkillRangeType data)
		{
			string strVal = string.Empty;
			if (!CheckField(row, fieldName, ref strVal)) return false;
			data = (SkillRangeType)byte.Parse(strVal);
			return true;
		}
		
		protected bool GetData(Dictionary<string, string> row, string fieldName, ref JShort data)
		{
			string strVal = string.Empty;
			if (!CheckField(row, fieldName, ref strVal))	return false;
			data = (JShort)short.Parse(strVal);
			return true;
		}
		
		protected bool GetData(Dictionary<string, string> row, string fieldName, ref JInt data)
		{
			string strVal = string.Empty;
			if (!CheckField(row, fieldName, ref strVal))	return false;
			data = (JInt)int.Parse(strVal);
			return true;
		}
		
		protected bool GetData(Dictionary<string, string> row, string fieldName, ref JFloat data)
		{
			string strVal = string.Empty;
			if (!CheckField(row, fieldName, ref strVal))	return false;
			data = (JFloat)float.Parse(strVal, System.Globalization.CultureInfo.InvariantCulture);
			return true;
		}
		
		protected bool GetData(Dictionary<string, string> row, string fieldName, ref JByte data)
		{
			string strVal = string.Empty;
			if (!CheckField(row, fieldName, ref strVal))	return false;
			data = (JByte)byte.Parse(strVal);
			return true;
		}
	}
	// Dict End

	public class JDictAbyssSearchInfo
	{
		public byte m_byStep;
		public int m_nOperMinLv;
		public int m_nOperMaxLv;
	}

	public class DictAbyss : Dict
	{
		/// <summary>
		/// Keyed by Step; two rows with the same step make Add throw.
		/// </summary>
		public Dictionary<byte, JDictAbyssSearchInfo> m_dictAbyssSearchInfo = new Dictionary<byte, JDictAbyssSearchInfo>();
		protected override int GetNumElement() { return m_dictAbyssSearchInfo.Count; }
		protected override IEnumerator LoadData()
		{
			var dicRowData = new List<List<Dictionary<string,string> >>();
			var listFileName = new List<string>();
			listFileName.Add("xls.AbyssSearch");
			// If the rows cannot be read, the coroutine ends with success left false.
			if(!GetDictRowData(listFileName, ref dicRowData)) yield break;
			foreach (var row in dicRowData[0])
			{
				var info = new JDictAbyssSearchInfo();
				// Missing cells leave the fields at 0, so two rows without Step both key on 0.
				GetData(row, "Step", ref info.m_byStep);
				GetData(row, "MinLv", ref info.m_nOperMinLv);
				GetData(row, "MaxLv", ref info.m_nOperMaxLv);
				m_dictAbyssSearchInfo.Add(info.m_byStep, info);
				if (Dict.YieldTick()) yield return null;
			}
			success = true;
			yield break;
		}
		public JDictAbyssSearchInfo AbyssSearchInfoGet(byte byStep)
		{
			JDictAbyssSearchInfo info;
			// Returns null for a step with no row.
			if (!m_dictAbyssSearchInfo.TryGetValue(byStep, out info)) return null;
			return info;
		}
	}

	public class JDictAccountLevel
	{
		public byte m_byLevel;				// 레벨
		public int m_nTotalExp;				// 필요 누적 경험치 (다음 레벨)
		public short m_sMaxSkillEnergy;		// 정비시 최대 수동 스킬 충전량
		public int m_nSkillGold;			// 수동 스킬 충전 비용
		public short m_sBonusGogi;			// 보너스 고블린 기력
		public short m_sMaxGogi;			// 최대 고블린 기력
		public short m_sBonusGoldBuy;		// 보너스 골드 구매.
	}


}
