namespace JDefine
{
	/// <summary>
	/// A guild war user's state (m_byState). 0, a user's starting state, is none of these.
	/// </summary>
	public enum EGuildWarUserState
	{
		ePreMove = 1,
		eMove,
		eDie,
	}
}
