/*
 * Singleton that keeps a pool of level numbers for infinite mode and draws from it at random
 * without repeats. ResetLevelsPlayed fills the pool from level 9 up to the last level and empties
 * the played list. GetNewLevel takes a random level out of the pool, marks its level info with a
 * boss ID and records it as played.
 */
using UnityEngine;

using System.Collections.Generic;

public class 	MLPGameModeController : Singleton<MLPGameModeController> 
{
	#region Public Properties

	public List<int> PlayedLevels;

	public List<int> AvaiableLevels;

	#endregion
	#region Singleton
	/// <summary>
	/// Singleton comstructor
	/// </summary>
	protected MLPGameModeController()
	{
		
	}

	#endregion

	#region Public Methods
	
	/// <summary>
	/// Expects AvaiableLevels to exist, which means ResetLevelsPlayed must have run first.
	/// </summary>
	public void AddLevelPlayed(int level)
	{
		if(PlayedLevels == null)
		{
			PlayedLevels = new List<int>();
		}
		
		PlayedLevels.Add(level);
		if (AvaiableLevels.Contains(level))
		{
			AvaiableLevels.Remove(level);
		}
	}
	
	public void GetNewLevel(MLPGameMode gameMode, out int level, out int adventure)
	{
		level = -1;
		adventure = -1;
		// Leaves both outputs at -1 in any other mode, or once the pool is empty.
		if(gameMode == MLPGameMode.Infinite && AvaiableLevels != null && AvaiableLevels.Count > 0)
		{
			// The int overload of Random.Range excludes its upper bound, so every index in the
			// pool can be chosen.
			int levelIndex = UnityEngine.Random.Range(0, AvaiableLevels.Count);
			level = AvaiableLevels[levelIndex];
			
            adventure = MLPLevelManager.Instance.GetAdventureForLevel(level);

            MLPLevelData inflevel = MLPLevelManager.Instance.GetLevelInfo(level);
            inflevel.Boss_ID = "boss_discord";
			// Removes the level from the pool, so it is not drawn again until the next reset.
			AddLevelPlayed(level);
		}
	}

	public void InitLevelsForGameMode(MLPGameMode gameMode)
	{
		// The gameMode argument is not used. The pool is reset the same way for every mode.
		ResetLevelsPlayed();
	}
	
	public void ResetLevelsPlayed()
	{
		if(PlayedLevels == null)
		{
			PlayedLevels = new List<int>();
		}
		
		PlayedLevels.Clear();
		
		if(AvaiableLevels == null)
		{
			AvaiableLevels = new List<int>();
		}
		AvaiableLevels.Clear();
		
		// From 9 becuase we dont wont to play the tutorial again
        for (int i = 9; i < MLPLevelManager.Instance.TotalLevels; i++)
        {
            // Example: TotalLevels of 50 gives a pool of levels 9 to 49, which is 41 levels.
            AvaiableLevels.Add(i);
        }
	}
	
	#endregion
}
