/*
 * Gives the reward types the same numbers as ERandomBoxRewardType, so a reward type byte and a
 * random-box reward type compare directly.
 */
namespace JConst
{
	/// <summary>
	/// Reward types (JResultInfo.m_byRewardType), numbered as ERandomBoxRewardType.
	/// </summary>
	public enum RewardType
	{
		eUNIT_PIECE = (int)JDict.ERandomBoxRewardType.eUnitPiece,
		eITEM = (int)JDict.ERandomBoxRewardType.eItem,
		eITEM_PIECE = (int)JDict.ERandomBoxRewardType.eItemPiece,
		eCONSUME_ITEM = (int)JDict.ERandomBoxRewardType.eConsumeItem,
		eSPIRIT_STONE = (int)JDict.ERandomBoxRewardType.eSpiritStone,
	}
}
