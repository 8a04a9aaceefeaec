using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;
using JDictSys;

namespace UtilSys
{
	/// <summary>
	/// Shared helpers: transform reset, data-sheet reading, the game protocol's cipher, notice
	/// text parsing, list paging and shuffling, and filling a class from a JSON object.
	/// </summary>
	public static class JUtil
	{
		/// <summary>
		/// Resets a transform just placed under a new parent: zero local position, no local
		/// rotation, unit scale.
		/// </summary>
		public static void InitTransform(Transform tr)
		{
			tr.localPosition = Vector3.zero;
			tr.localRotation = Quaternion.identity;
			tr.localScale = Vector3.one;
		}

		/// <summary>
		/// Reads the data sheets named in listFileName (for example "xls.StaticInfo") from the
		/// TextAssets of DictMgrUnity. Each sheet is UTF-8 text, one row per line ("\n" or
		/// "\r\n"), cells separated by tabs; the first line holds the column names. Every later
		/// non-empty line becomes one row: column name to cell text, for the cells the line has.
		/// The result holds one list of rows per sheet, in the order of listFileName. Returns
		/// false when DictMgrUnity is not there or a sheet is missing or empty.
		/// </summary>
		public static bool ReadTabTxt(List<string> listFileName, out List<List<Dictionary<string, string>>> listRowData)
		{
			listRowData = new List<List<Dictionary<string, string>>>();
			if (DictMgrUnity.single == null)
				return false;

			foreach (string strFileName in listFileName)
			{
				string strText = DictMgrUnity.single.GetData(strFileName);
				if (string.IsNullOrEmpty(strText))
					return false;

				List<Dictionary<string, string>> listRow = new List<Dictionary<string, string>>();
				string[] arrLine = strText.Split('\n');
				string[] arrHeader = null;
				foreach (string strRawLine in arrLine)
				{
					string strLine = strRawLine.TrimEnd('\r');
					if (strLine.Length == 0)
						continue;
					string[] arrCell = strLine.Split('\t');
					if (arrHeader == null)
					{
						arrHeader = arrCell;
						continue;
					}
					Dictionary<string, string> dicRow = new Dictionary<string, string>();
					for (int i = 0; i < arrCell.Length && i < arrHeader.Length; ++i)
					{
						if (arrHeader[i].Length == 0 || dicRow.ContainsKey(arrHeader[i]))
							continue;
						dicRow.Add(arrHeader[i], arrCell[i]);
					}
					listRow.Add(dicRow);
				}
				listRowData.Add(listRow);
			}
			return true;
		}

		// Protocol cipher, shared by the client and the stand-in server: each byte is XORed with
		// a key byte chosen by its position, so encrypting and decrypting are the same operation
		// and the length does not change.
		static readonly byte[] CIPHER_KEY = Encoding.ASCII.GetBytes("JEvtSys.JEventBuff");

		static byte[] _Cipher(byte[] arrSrc)
		{
			byte[] arrDst = new byte[arrSrc.Length];
			for (int i = 0; i < arrSrc.Length; ++i)
			{
				arrDst[i] = (byte)(arrSrc[i] ^ CIPHER_KEY[i % CIPHER_KEY.Length] ^ (byte)(i * 31 + 7));
			}
			return arrDst;
		}

		public static byte[] EncryptData(byte[] arrData)
		{
			return _Cipher(arrData);
		}

		public static void DecryptData(byte[] arrData, out byte[] arrResult)
		{
			arrResult = _Cipher(arrData);
		}

		/// <summary>
		/// Takes the text between the first strBegin and the next strEnd after it out of strSrc:
		/// strKeyword gets that text and strSrc keeps only what follows strEnd. For example
		/// "Date<2016.1.2>Title<A>" with "Date<" and ">" gives "2016.1.2" and leaves "Title<A>".
		/// Returns false, with strKeyword empty and strSrc unchanged, when either mark is missing.
		/// </summary>
		public static bool Load_Keyword(ref string strSrc, out string strKeyword, string strBegin, string strEnd)
		{
			strKeyword = string.Empty;
			int nBegin = strSrc.IndexOf(strBegin, StringComparison.Ordinal);
			if (nBegin < 0)
				return false;
			nBegin += strBegin.Length;
			int nEnd = strSrc.IndexOf(strEnd, nBegin, StringComparison.Ordinal);
			if (nEnd < 0)
				return false;
			strKeyword = strSrc.Substring(nBegin, nEnd - nBegin);
			strSrc = strSrc.Substring(nEnd + strEnd.Length);
			return true;
		}

		/// <summary>
		/// Pages of nSize items in list order; the last page holds the rest. An empty list gives
		/// no pages.
		/// </summary>
		public static List<T>[] SplitList<T>(this List<T> list, int nSize)
		{
			int nPage = (list.Count + nSize - 1) / nSize;
			List<T>[] arrPage = new List<T>[nPage];
			for (int i = 0; i < nPage; ++i)
			{
				arrPage[i] = list.GetRange(i * nSize, Mathf.Min(nSize, list.Count - i * nSize));
			}
			return arrPage;
		}

		/// <summary>
		/// A new list with the same items in random order.
		/// </summary>
		public static List<T> Shuffle<T>(List<T> list)
		{
			List<T> listResult = new List<T>(list);
			for (int i = listResult.Count - 1; i > 0; --i)
			{
				int j = UnityEngine.Random.Range(0, i + 1);
				T temp = listResult[i];
				listResult[i] = listResult[j];
				listResult[j] = temp;
			}
			return listResult;
		}

		/// <summary>
		/// Builds a T from a JSON object (MiniJSON's Dictionary&lt;string, object&gt;): each key
		/// sets the public property or field of the same name, converted to its type. Keys with no
		/// such member are skipped.
		/// </summary>
		public static T GetObject<T>(Dictionary<string, object> dict) where T : new()
		{
			T obj = new T();
			Type type = typeof(T);
			foreach (KeyValuePair<string, object> kv in dict)
			{
				PropertyInfo prop = type.GetProperty(kv.Key, BindingFlags.Public | BindingFlags.Instance);
				if (prop != null && prop.CanWrite)
				{
					prop.SetValue(obj, _ConvertValue(kv.Value, prop.PropertyType), null);
					continue;
				}
				FieldInfo field = type.GetField(kv.Key, BindingFlags.Public | BindingFlags.Instance);
				if (field != null)
				{
					field.SetValue(obj, _ConvertValue(kv.Value, field.FieldType));
				}
			}
			return obj;
		}

		static object _ConvertValue(object value, Type type)
		{
			if (value == null)
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type.IsEnum)
				return Enum.ToObject(type, Convert.ChangeType(value, Enum.GetUnderlyingType(type)));
			return Convert.ChangeType(value, type);
		}
	}
}
