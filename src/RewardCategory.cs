/// <summary>
/// Kind of one line on the battle result board. The chest kinds come first: RewardEltChest
/// indexes its chest art and timings by the value (Gold, Etc = material, Cubic, Item).
/// </summary>
public enum RewardCategory
{
	ChestGold = 0,
	ChestMaterial,
	ChestCubic,
	ChestItem,
	None,
	UserExp,
	UnitsExp,
	UnitsHP,
	Arena,
	GuildWar,
	LenusScore,
	LenusPoint,
}
