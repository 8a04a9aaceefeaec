namespace JDefine
{
	/// <summary>
	/// Achievement types (AchieveType column of the achievement table) that content pages tag.
	/// They are passed as bytes, so they stay below 256.
	/// </summary>
	public static class JAchieveContents
	{
		public enum AchieveType
		{
			GuildWarPvp = 101,
			GuildWarPoint = 102,
		}
	}
}
