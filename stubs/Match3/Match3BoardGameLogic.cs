// Stand-in for the match-3 board: the level's logic, with its moves and seconds left; raises OnWinFinished.
using System;
using UnityEngine;

/// <summary>
/// The board's game logic. Instance is the live one.
/// </summary>
public class Match3BoardGameLogic : MonoBehaviour
{
	public static Match3BoardGameLogic Instance { get; private set; }

	public int MovesLeft;
	public int TimeLeft;

	public static event Action OnWinFinished;

	#region Unity Methods
	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if(Instance == this)
		{
			Instance = null;
		}
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Adds moves and seconds to the level's; -1 leaves that one alone.
	/// </summary>
	public void UpdateConditions(int moves, int time)
	{
		if(moves != -1)
		{
			MovesLeft += moves;
		}
		if(time != -1)
		{
			TimeLeft += time;
		}
	}
	#endregion

	#region Raisers
	public static void RaiseOnWinFinished()
	{
		if(OnWinFinished != null)
		{
			OnWinFinished.Invoke();
		}
	}
	#endregion
}
