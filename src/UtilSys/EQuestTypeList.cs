namespace UtilSys
{
	/// <summary>
	/// The three mission lists; eMax stands for none of them.
	/// </summary>
	public enum EQuestTypeList
	{
		eDailyQuestList,
		eQuestList,
		eAchievementList,
		eMax,
	}
}
