// Stand-in for the match-3 board: the tile colours.
/// <summary>
/// A tile's colour.
/// </summary>
public enum TileColorType
{
	None,
	Red,
	Blue,
	Green,
	Yellow,
	Purple,
	Orange
}
