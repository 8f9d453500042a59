/// <summary>
/// Build indexes of the game's scenes, as the ads flow compares them.
/// </summary>
public enum Scenes
{
	SCENE_LANDING			= 0,
	SCENE_MAP				= 1,
	SCENE_LEVEL_SELECT		= 2,
	SCENE_RESOURCE_LOADER	= 3,
	SCENE_GAME				= 4
}
