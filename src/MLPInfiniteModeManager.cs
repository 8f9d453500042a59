using UnityEngine;

/// <summary>
/// Holds board data and the level and chapter for the endless mode.
/// </summary>
public class MLPInfiniteModeManager : MonoBehaviour {

    #region Public Members
    
	public BoardData CurrentLevelData;

	public int currentLevel;
	public int currentChapter;
    #endregion

	private void Awake()
	{
	}

	private void Start()
	{
	}
}
