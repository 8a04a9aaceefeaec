namespace UnitySlot
{
	/// <summary>
	/// Consume item types (JDictConsumeItemInfo.m_byType) that pages single out: EXP_POTION is the
	/// experience material.
	/// </summary>
	public enum JConsumeItemClassify
	{
		EXP_POTION = (int)JDict.EConsumeItemType.eExp,
	}
}
