// Part of the Unity engine stand-in: UnityEngine.PlayerPrefs (a text file PlayerPrefs.txt under persistentDataPath).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	// File format: one entry per line, "<i|f|s> TAB <key> TAB <value>", with \\, \t, \n, \r escaped.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;
		static readonly object s_Lock = new object();

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values != null) return s_Values;
				s_Values = new Dictionary<string, object>();
				string path = FilePath;
				if (!File.Exists(path)) return s_Values;
				foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
				{
					string[] f = line.Split('\t');
					if (f.Length != 3) continue;
					string key = Unescape(f[1]), val = Unescape(f[2]);
					int i; float x;
					if (f[0] == "i" && int.TryParse(val, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) s_Values[key] = i;
					else if (f[0] == "f" && float.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out x)) s_Values[key] = x;
					else if (f[0] == "s") s_Values[key] = val;
				}
				return s_Values;
			}
		}

		static T Get<T>(string key, T defaultValue)
		{
			lock (s_Lock)
			{
				object v;
				return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
			}
		}
		static void Set(string key, object value) { lock (s_Lock) Values[key] = value; }

		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static bool HasKey(string key) { lock (s_Lock) return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { lock (s_Lock) Values.Remove(key); }

		/// <summary>
		/// Values reach PlayerPrefs.txt only when Save is called. Nothing in this class writes them
		/// when the application quits, whereas Unity also writes preferences to disk during
		/// OnApplicationQuit.
		/// </summary>
		public static void Save()
		{
			lock (s_Lock)
			{
				if (s_Values == null) return;
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, object> kv in s_Values)
				{
					string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
					string val = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
					sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(val)).Append('\n');
				}
				File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
