// Stand-in for the match-3 board: the super combo; raises OnComboRaised when it goes off.
using System;
using UnityEngine;

/// <summary>
/// Two special tiles swapped together.
/// </summary>
public class MLPSuperCombo : MonoBehaviour
{
	public static event Action<DefaultTile> OnComboRaised;

	#region Raisers
	public static void RaiseOnComboRaised(DefaultTile tile)
	{
		if(OnComboRaised != null)
		{
			OnComboRaised.Invoke(tile);
		}
	}
	#endregion
}
