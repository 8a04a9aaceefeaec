namespace Enum_
{
	/// <summary>
	/// FloatParam values of a talk group's first line that are not auto-start types
	/// (EAutoStartType runs 1-11): a content check group and the credit shown on first login.
	/// </summary>
	public enum ETalkBoxAutoStart
	{
		eContCheck = 12,
		eAutoShowCredit = 13,
	}
}
