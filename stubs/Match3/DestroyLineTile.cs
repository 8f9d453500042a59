// Stand-in for the match-3 board: a line tile, which clears its line; raises OnComboRaised when it goes off.
using System;

/// <summary>
/// A special tile: a line tile, which clears its line.
/// </summary>
public class DestroyLineTile : DefaultTile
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
