/// <summary>
/// The same build indexes as Scenes, as MLPLoadingManager.GetCurrentScene answers them.
/// </summary>
public enum MLPSceneEnum
{
	Landing			= 0,
	Map				= 1,
	LevelSelect		= 2,
	ResourceLoader	= 3,
	GamePlay		= 4
}
