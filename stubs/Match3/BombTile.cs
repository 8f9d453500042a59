// Stand-in for the match-3 board: a bomb, which clears the tiles around it; raises OnComboRaised when it goes off.
using System;

/// <summary>
/// A special tile: a bomb, which clears the tiles around it.
/// </summary>
public class BombTile : DefaultTile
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
