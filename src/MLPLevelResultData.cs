using System;

/// <summary>
/// A level the player completed: its score and stars in a game mode.
/// </summary>
[Serializable]
public class MLPLevelResultData
{
	#region Fields
	public int LevelId;
	public float Score;
	public int Stars;
	public MLPGameMode Mode;
	#endregion
}
