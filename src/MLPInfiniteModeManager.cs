/*
 * Holds the current board data, level and chapter for infinite mode. Any code can raise
 * OnInfiniteModeFinished through a static method, which does nothing when there are no
 * subscribers.
 */
using UnityEngine;
using System;

public class MLPInfiniteModeManager : MonoBehaviour {

    #region Public Members
    
	public BoardData CurrentLevelData;

	public int currentLevel;
	public int currentChapter;
    #endregion

	public static event Action OnInfiniteModeFinished;

	public static void RaiseOnInfiniteModeFinished()
	{
		if (OnInfiniteModeFinished != null)
		{
			OnInfiniteModeFinished();
		}
	}

	private void Awake()
	{
	}

	private void Start()
	{
	}
}
