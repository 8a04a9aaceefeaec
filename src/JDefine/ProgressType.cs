namespace JDefine
{
	/// <summary>
	/// The ProgType column of quests, numbered as DictAchieve.cs describes it: 0 a one-off task,
	/// 2 a count that builds up to the goal.
	/// </summary>
	public enum ProgressType
	{
		ONE = 0,
		CUMUL = 2,
	}
}
