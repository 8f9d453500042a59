// Stand-in for the match-3 board: the rescue tile.
/// <summary>
/// A tile the player rescues.
/// </summary>
public class RescueTile : DefaultTile
{
}
