namespace ClientCommon
{
	/// <summary>
	/// Arena team limits: three teams of three units (JArenaTeamInstance).
	/// </summary>
	public static class BasisType
	{
		public const int MAX_ARENA_TEAM_CNT = 3;
		public const int MAX_ARENA_TEAM_UNIT_CNT = 3;
	}
}
