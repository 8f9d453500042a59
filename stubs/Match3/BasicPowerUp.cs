// Stand-in for the match-3 board: a power-up; raises OnUsingAnyPowerUp with the tiles it reached.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A power-up the player uses on the board.
/// </summary>
public class BasicPowerUp : MonoBehaviour
{
	public List<DefaultTile> affectedTiles = new List<DefaultTile>();

	public static event Action<BasicPowerUp> OnUsingAnyPowerUp;

	#region Raisers
	public static void RaiseOnUsingAnyPowerUp(BasicPowerUp powerUp)
	{
		if(OnUsingAnyPowerUp != null)
		{
			OnUsingAnyPowerUp.Invoke(powerUp);
		}
	}
	#endregion
}
