namespace UtilSys
{
	/// <summary>
	/// The ProgType column of achievements (JDictAchieveInfo.m_byProgType): 0 a task to do, 1 a
	/// task in progress, 2 a count that builds up (DictAchieve.cs). achieve is the last, whose
	/// progress is the accumulated count over the goal.
	/// </summary>
	public enum EAchieveProgressType
	{
		achieve = 2,
	}
}
