// Stand-in for the match-3 board: a tile, with its type, colour and the tiles a combo from it reached.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A board tile.
/// </summary>
public class DefaultTile : MonoBehaviour
{
	public TileType TileType;
	public TileColorType TileColor;

	/// <summary>
	/// The tiles the board gave this tile as reached by it.
	/// </summary>
	public List<DefaultTile> AffectedTiles = new List<DefaultTile>();

	public static event Action<DefaultTile, bool> OnStartTileRemove;

	#region Public Methods
	/// <summary>
	/// The tiles this tile reached, as the board gave them.
	/// </summary>
	public virtual List<DefaultTile> GetAffectedTiles(int x)
	{
		return AffectedTiles;
	}
	#endregion

	#region Raisers
	public static void RaiseOnStartTileRemove(DefaultTile tile, bool b)
	{
		if(OnStartTileRemove != null)
		{
			OnStartTileRemove.Invoke(tile, b);
		}
	}
	#endregion
}
