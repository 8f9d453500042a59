/// <summary>
/// How an achievement counts. COUNT, the default, counts every event; RECOLECT counts each distinct
/// object name once.
/// </summary>
public enum AchievementType
{
	COUNT		= 0,
	RECOLECT	= 1
}
