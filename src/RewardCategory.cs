/// <summary>
/// Kind of one line on the battle result board.
/// </summary>
public enum RewardCategory
{
	None = 0,
	UserExp,
	UnitsExp,
	UnitsHP,
	ChestGold,
	ChestCubic,
	ChestMaterial,
	ChestItem,
	Arena,
	GuildWar,
	LenusScore,
	LenusPoint,
}
