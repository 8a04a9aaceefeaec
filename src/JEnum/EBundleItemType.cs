namespace JEnum
{
	/// <summary>
	/// Reward types of the items a bundle holds, numbered as the reward types (ERandomBoxRewardType)
	/// that DynamicSlot.SetRewardInfo reads.
	/// </summary>
	public enum EBundleItemType
	{
		UNIT_USE = (int)JDict.ERandomBoxRewardType.eUnit,
		UNIT_PIECE = (int)JDict.ERandomBoxRewardType.eUnitPiece,
		ITEM = (int)JDict.ERandomBoxRewardType.eItem,
		PIECE = (int)JDict.ERandomBoxRewardType.eItemPiece,
		USE = (int)JDict.ERandomBoxRewardType.eConsumeItem,
		SPIRIT = (int)JDict.ERandomBoxRewardType.eSpiritStone,
	}
}
