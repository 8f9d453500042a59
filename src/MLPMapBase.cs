using UnityEngine;

/// <summary>
/// A level's base on the adventure map.
/// </summary>
public class MLPMapBase : MonoBehaviour
{
	#region Fields
	public int LevelId;
	#endregion

	#region Public Methods
	public void SetLevelID(int levelId)
	{
		LevelId = levelId;
	}
	#endregion
}
