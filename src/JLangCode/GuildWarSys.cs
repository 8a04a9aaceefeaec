namespace JLangCode
{
	/// <summary>
	/// Guild war user jobs as the team battle reads them: Info is the scout (informant) job of
	/// JDict.EGuildWarJob.
	/// </summary>
	public static class GuildWarSys
	{
		public static class GuildWarManager
		{
			public static class UserData
			{
				public enum EJob
				{
					Info = (int)JDict.EGuildWarJob.eScout,
				}
			}
		}
	}
}
