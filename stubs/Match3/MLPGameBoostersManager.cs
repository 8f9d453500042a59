// Stand-in for the match-3 board: the boosters manager, which puts a booster on the board and takes it from the player's items.
using System.Collections.Generic;

/// <summary>
/// Boosters on the board.
/// </summary>
public static class MLPGameBoostersManager
{
	public static List<MLPStoreItemData> BoardBoosters = new List<MLPStoreItemData>();

	#region Public Methods
	/// <summary>
	/// Puts the booster on the board.
	/// </summary>
	public static void SpawnBooster(MLPStoreItemData item)
	{
		BoardBoosters.Add(item);
	}

	/// <summary>
	/// Takes one from the player's item the booster files into (its CustomData, as the store files boosters) and saves.
	/// </summary>
	public static void SubstractBooster(MLPStoreItemData item)
	{
		MLPItemData playerItem = Singleton<MLPPlayerManager>.Instance.GetItem(item.CustomData);
		if(playerItem != null)
		{
			playerItem.Amount -= 1;
			Singleton<MLPPlayerManager>.Instance.Save();
		}
	}
	#endregion
}
