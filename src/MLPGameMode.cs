/// <summary>
/// How a level is played: as a step of the adventure, or in the endless mode.
/// </summary>
public enum MLPGameMode
{
	Adventure,
	Infinite
}
