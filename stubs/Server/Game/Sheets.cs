// Stand-in for the game server's data tables: the same sheets the client loads (Assets/Data/xls.<Sheet>.txt), read as rows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Server
{
	/// <summary>
	/// One sheet = its rows in file order, each a column name -> cell text dictionary (the format
	/// JUtil.ReadTabTxt reads: tab-separated, first non-empty line = column names). Sheets are read
	/// once per process from Assets/Data of the checkout ($DATA_ROOT overrides). A missing sheet has
	/// no rows.
	/// </summary>
	public static class Sheets
	{
		static readonly Dictionary<string, List<Dictionary<string, string>>> s_cache = new Dictionary<string, List<Dictionary<string, string>>>(StringComparer.OrdinalIgnoreCase);
		static string s_root;

		public static List<Dictionary<string, string>> Rows(string sheet)
		{
			lock (s_cache)
			{
				List<Dictionary<string, string>> rows;
				if (s_cache.TryGetValue(sheet, out rows))
					return rows;
				rows = new List<Dictionary<string, string>>();
				string file = Path.Combine(Root, "xls." + sheet + ".txt");
				if (File.Exists(file))
				{
					string[] header = null;
					foreach (string raw in File.ReadAllLines(file))
					{
						string line = raw.TrimEnd('\r');
						if (line.Length == 0)
							continue;
						string[] cells = line.Split('\t');
						if (header == null)
						{
							header = cells;
							continue;
						}
						Dictionary<string, string> row = new Dictionary<string, string>();
						for (int i = 0; i < cells.Length && i < header.Length; i++)
							if (header[i].Length > 0 && !row.ContainsKey(header[i]))
								row[header[i]] = cells[i];
						rows.Add(row);
					}
				}
				s_cache[sheet] = rows;
				return rows;
			}
		}

		/// <summary>The first row whose column holds value, else null.</summary>
		public static Dictionary<string, string> Find(string sheet, string column, string value)
		{
			foreach (Dictionary<string, string> row in Rows(sheet))
			{
				string cell;
				if (row.TryGetValue(column, out cell) && cell == value)
					return row;
			}
			return null;
		}

		/// <summary>Every row whose column holds value.</summary>
		public static List<Dictionary<string, string>> FindAll(string sheet, string column, string value)
		{
			List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
			foreach (Dictionary<string, string> row in Rows(sheet))
			{
				string cell;
				if (row.TryGetValue(column, out cell) && cell == value)
					list.Add(row);
			}
			return list;
		}

		/// <summary>The cell as a number (def when missing or empty).</summary>
		public static int Int(this Dictionary<string, string> row, string column, int def = 0)
		{
			string cell;
			int v;
			if (row != null && row.TryGetValue(column, out cell) && int.TryParse(cell, NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
				return v;
			return def;
		}

		public static bool Bool(this Dictionary<string, string> row, string column, bool def = false)
		{
			string cell;
			bool v;
			if (row != null && row.TryGetValue(column, out cell) && bool.TryParse(cell, out v))
				return v;
			return def;
		}

		public static string Str(this Dictionary<string, string> row, string column, string def = "")
		{
			string cell;
			if (row != null && row.TryGetValue(column, out cell) && cell.Length > 0)
				return cell;
			return def;
		}

		static string Root
		{
			get
			{
				if (s_root != null)
					return s_root;
				string env = Environment.GetEnvironmentVariable("DATA_ROOT");
				if (!string.IsNullOrEmpty(env))
					return s_root = env;
				foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
					for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
						if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Data")))
							return s_root = Path.Combine(d.FullName, "Assets", "Data");
				return s_root = Path.Combine(Directory.GetCurrentDirectory(), "Assets", "Data");
			}
		}
	}
}
