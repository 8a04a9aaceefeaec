/// <summary>
/// Texts of the launcher (BundleHelper), shown before any pack is loaded. They come from the
/// same string table as STR, which ships with the app; bInit is true once that table is loaded.
/// Clear drops it so a restart reads the table of the language then chosen.
/// </summary>
public static class BundleHelperStr
{
	public static bool bInit
	{
		get { return STR.IsLoaded(); }
	}

	public static string GetSTR(string id)
	{
		return STR.Get(id);
	}

	public static void Clear()
	{
		STR.Clear();
	}
}
