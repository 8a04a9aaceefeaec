using System.Collections.Generic;
using System.IO;

/// <summary>
/// A table of texts by id, read from plain text: one entry per line, "id&lt;TAB&gt;text", with
/// "\n" in the text standing for a line break. Lines without a tab are skipped. A missing id
/// reads back as the id itself.
/// </summary>
public class Strings
{
	/// <summary>
	/// How many "@BotName####" ids the game's string table has (set when STR loads it).
	/// </summary>
	public static int botNameCount = 0;

	Dictionary<string, string> m_dicText = new Dictionary<string, string>();

	/// <summary>
	/// Adds the entries of the file fileName (or fileName.txt) under path. False when there is
	/// no such file.
	/// </summary>
	public bool LoadString(string path, string fileName)
	{
		string file = Path.Combine(path, fileName);
		if (!File.Exists(file))
			file += ".txt";
		if (!File.Exists(file))
			return false;
		Load(File.ReadAllText(file));
		return true;
	}

	public void Load(string text)
	{
		foreach (string rawLine in text.Split('\n'))
		{
			string line = rawLine.TrimEnd('\r');
			int tab = line.IndexOf('\t');
			if (tab <= 0)
				continue;
			m_dicText[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n");
		}
	}

	public string Get(string id)
	{
		string text;
		if (id != null && m_dicText.TryGetValue(id, out text))
			return text;
		return id;
	}

	public int CountPrefix(string prefix)
	{
		int count = 0;
		foreach (string id in m_dicText.Keys)
		{
			if (id.StartsWith(prefix, System.StringComparison.Ordinal))
				++count;
		}
		return count;
	}
}
