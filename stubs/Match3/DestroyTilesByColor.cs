// Stand-in for the match-3 board: a colour tile, which clears the tiles of one colour; raises OnComboRaised when it goes off.
using System;

/// <summary>
/// A special tile: a colour tile, which clears the tiles of one colour.
/// </summary>
public class DestroyTilesByColor : DefaultTile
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
