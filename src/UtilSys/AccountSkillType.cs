namespace UtilSys
{
	/// <summary>
	/// The Type column of account skills (DictAccountSkillInfo.m_byType) for the skills battle
	/// code looks up: the guard shield and the rage buff.
	/// </summary>
	public enum AccountSkillType
	{
		Guard = 1,
		Rage = 2,
	}
}
