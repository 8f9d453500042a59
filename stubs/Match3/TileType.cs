// Stand-in for the match-3 board: the kinds of tile.
/// <summary>
/// What a tile is.
/// </summary>
public enum TileType
{
	Normal,
	Rescue,
	Bomb,
	Line,
	Color
}
