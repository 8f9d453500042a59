/// <summary>
/// The kinds of store item. JSON keeps the number, so each value stays as it is.
/// </summary>
public enum MLPStoreItemType
{
	Lives = 0,
	PowerUp = 1,
	Coins = 2,
	Booster = 3,
	Pack = 4,
	ContinuePack = 5,
	ContinueMovesTime = 6,
	Moves = 7,
	HoursFreeLives = 8
}
