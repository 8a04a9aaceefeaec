namespace JDefine
{
	/// <summary>
	/// Guild member grade (m_byGrade): 1 is the master (JGuildInterface.cs, GuildPersonElt.cs).
	/// </summary>
	public enum EGuildGrade
	{
		Normal = 2,
		SubMaster = 3,
	}
}
