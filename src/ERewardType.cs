/// <summary>
/// Reward kinds as the reward and labyrinth messages name them; they are reward type bytes, so
/// each is the matching JClass.EMoneyType. The elite ticket has no account money.
/// </summary>
public enum ERewardType
{
	eMoney = JClass.EMoneyType.eGold,
	eToken = JClass.EMoneyType.eCubic,
	eConsumeItem = JClass.EMoneyType.eConsumeItem,
	eLabyrinthPoint = JClass.EMoneyType.eLabyrinthPoint,
	RewardArenaPointType = JClass.EMoneyType.eArenaPoint,
	eEliteTicket = JClass.EMoneyType.eMax,
}
