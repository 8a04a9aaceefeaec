using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts by id ("UI1093", error names, "@BotName0001", ...). The table of the
/// current language is the TextAsset Resources "Strings/&lt;SystemLanguage name&gt;"
/// (Assets/Resources/Strings/English.txt; format: see Strings), loaded on first use. The
/// language is the one saved under PlayerPrefsLanguage, else the device's, else the first one
/// that has a table. Get returns the id itself when the table has no such id, and fills "{0}",
/// "{1}", ... with the arguments.
/// </summary>
public static class STR
{
	public enum UI
	{
		UI0204,
		UI0212,
		UI0276,
		UI0434,
		UI0467,
		UI0474,
		UI1323,
		UI1710,
		UI1973,
		UI1974,
		UI2110,
	}

	public const string PlayerPrefsLanguage = "STR.Language";

	const string PATH = "Strings/";

	static Strings m_table = null;
	static List<int> m_listLanguage = null;
	static List<string> m_listBanWord = null;

	public static string Get(string id, params object[] args)
	{
		if (id == null)
			return string.Empty;
		string text = _table().Get(id);
		if (args != null)
		{
			for (int i = 0; i < args.Length; ++i)
				text = text.Replace("{" + i + "}", args[i] == null ? string.Empty : args[i].ToString());
		}
		return text;
	}

	public static string Get(UI id, params object[] args)
	{
		return Get(id.ToString(), args);
	}

	/// <summary>
	/// The languages (SystemLanguage values) that have a string table.
	/// </summary>
	public static List<int> ListLanguage()
	{
		if (m_listLanguage == null)
		{
			m_listLanguage = new List<int>();
			foreach (SystemLanguage lang in Enum.GetValues(typeof(SystemLanguage)))
			{
				if (!m_listLanguage.Contains((int)lang) && Resources.Load<TextAsset>(PATH + lang.ToString()) != null)
					m_listLanguage.Add((int)lang);
			}
		}
		return m_listLanguage;
	}

	/// <summary>
	/// Masks every banned word (the lines of the TextAsset "Strings/BanChat", matched without
	/// regard to case) with as many '*'.
	/// </summary>
	public static void ReplaceBanChat(ref string text)
	{
		if (m_listBanWord == null)
		{
			m_listBanWord = new List<string>();
			TextAsset ta = Resources.Load<TextAsset>(PATH + "BanChat");
			if (ta != null)
			{
				foreach (string line in ta.text.Split('\n'))
				{
					string word = line.Trim();
					if (word.Length > 0)
						m_listBanWord.Add(word);
				}
			}
		}
		if (string.IsNullOrEmpty(text))
			return;
		foreach (string word in m_listBanWord)
		{
			int idx = text.IndexOf(word, StringComparison.OrdinalIgnoreCase);
			while (idx >= 0)
			{
				text = text.Substring(0, idx) + new string('*', word.Length) + text.Substring(idx + word.Length);
				idx = text.IndexOf(word, idx + word.Length, StringComparison.OrdinalIgnoreCase);
			}
		}
	}

	/// <summary>
	/// True once the table of the current language is loaded (it loads here if it was not).
	/// </summary>
	public static bool IsLoaded()
	{
		_table();
		return true;
	}

	/// <summary>
	/// Forgets the loaded table, so the next use loads the table of the language then saved.
	/// </summary>
	public static void Clear()
	{
		m_table = null;
		m_listLanguage = null;
		m_listBanWord = null;
	}

	static Strings _table()
	{
		if (m_table != null)
			return m_table;

		m_table = new Strings();
		List<int> list = ListLanguage();
		if (list.Count == 0)
		{
			Debug.LogError("STR: no string table under Resources " + PATH);
			return m_table;
		}
		int lang = PlayerPrefs.GetInt(PlayerPrefsLanguage, 0);
		if (lang == 0 || !list.Contains(lang))
			lang = (int)Application.systemLanguage;
		if (!list.Contains(lang))
			lang = list.Contains((int)SystemLanguage.English) ? (int)SystemLanguage.English : list[0];

		m_table.Load(Resources.Load<TextAsset>(PATH + ((SystemLanguage)lang).ToString()).text);
		Strings.botNameCount = m_table.CountPrefix("@BotName");
		return m_table;
	}
}
