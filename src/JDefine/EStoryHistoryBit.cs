namespace JDefine
{
	/// <summary>
	/// Talk groups whose completion login checks (JStoryHistory.AlreadyDone): Story1 the first
	/// tutorial talk, Tutorial2 the tutorial's last talk, the first group past the always-replayed
	/// groups 1-5.
	/// </summary>
	public enum EStoryHistoryBit
	{
		Story1 = 1,
		Tutorial2 = 6,
	}
}
