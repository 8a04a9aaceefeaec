namespace JDefine
{
	/// <summary>
	/// Damage rank of a raid member (JBossUserDmgInfo.m_byRank), counted from 1.
	/// </summary>
	public enum ERankType
	{
		eFirst = 1,
		eSecond,
		eThird,
	}
}
