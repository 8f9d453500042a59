/*
 * A continue offer keyed by a store item ID. Apply looks the item up in the store, expands bundle
 * items depth-first into their contents, and hands each plain item to a handler by its type.
 * Boosters are spawned on the board, moves and time go to the board's game logic, and power-ups
 * have no effect. The moves and time come from explicit arguments or, when both are -1, from the
 * item's CustomData.
 */
using UnityEngine;
using System;

[Serializable]
public class MLPContinuePack
{
	#region Public Properties
	/// <summary>
	/// The StoreItemId That will activate the Pack.
	/// </summary>
	public string StoreItemId;

	/// <summary>
	/// -1 means no explicit value, so AddMoves reads the store item's CustomData instead.
	/// </summary>
	protected int MovesToContinue;

	protected int TimeToContinue;
	#endregion

	#region Constants
	/// <summary>
	/// Friend packs are recognised only by comparing StoreItemId with this value.
	/// </summary>
	public static string FRIEND_CONTINUE_ID = "CP_Moves_Friends_Infinite";
	#endregion

	#region Public Methods
    public bool IsFriendContinue()
    {
        return StoreItemId == FRIEND_CONTINUE_ID;
    }

    public static bool IsFriendContinueID(string id)
    {
        return id == FRIEND_CONTINUE_ID;
    }

	public void Apply(int movesToContinue = -1, int timeToContinue = -1)
	{
		MovesToContinue = movesToContinue;
		TimeToContinue = timeToContinue;
		// Sets the two values before applying the item, because AddMoves reads them while the item
		// is being applied.
		ApplyPackStoreItem(StoreItemId);
	}
	#endregion

	#region Protected Methods

	protected void ApplyPackStoreItem(string packItemId)
	{		
		MLPStoreItemData pack = Singleton<MLPStoreManager>.Instance.GetItem(packItemId);
		if(pack != null)
		{
			if(pack.IsPack())
			{
				if(pack.PackItems != null && pack.PackItems.Count > 0)
				{
					foreach(string itemId in pack.PackItems)
					{
						// Each entry is resolved again, so a bundle inside a bundle is expanded in
						// turn.
						ApplyPackStoreItem(itemId);
					}
				}
			}
			else
			{
				ApplyStoreItem(pack);
			}
		}
	}
	
		
	protected void ApplyStoreItem(MLPStoreItemData storeItem)
	{
		if(storeItem != null)
		{
			switch (storeItem.Type) 
			{
				case MLPStoreItemType.Booster:
					AddBoosterToBoard(storeItem);
				break;
				
				case MLPStoreItemType.PowerUp:
					AddPowerUp(storeItem);
					break;
				
				case MLPStoreItemType.Moves:
				// Both item types update the board through AddMoves.
				case MLPStoreItemType.ContinueMovesTime:
					AddMoves(storeItem);
					break;
				
				default:
				break;
				
			}
		}	
	}
	
	protected void AddBoosterToBoard(MLPStoreItemData boosterItem)
	{
		if(boosterItem != null)
		{
			MLPGameBoostersManager.SpawnBooster(boosterItem);
			// The booster is spawned on the board first and then subtracted through
			// MLPGameBoostersManager.
			MLPGameBoostersManager.SubstractBooster(boosterItem);
		}
	}
	
	protected void AddPowerUp(MLPStoreItemData powerUpItem)
	{
		if(powerUpItem != null)
		{
			
		}
	}
	
	protected void AddMoves(MLPStoreItemData movesItem)
	{
		if(movesItem != null)
		{	
			// Check CustomData to get Moves/Time
			// CustomData has to be for example:
			// 10,60
			if(!String.IsNullOrEmpty(movesItem.CustomData) && MovesToContinue == -1 && TimeToContinue == -1) 
			{
				// Example: CustomData "10,60" gives UpdateConditions(10, 60). Int32.Parse throws a
				// FormatException if either part is not a number.
				string[] custom = movesItem.CustomData.Split(',');
				if(custom.Length >= 2)
				{
					Match3BoardGameLogic.Instance.UpdateConditions(Int32.Parse(custom[0]), Int32.Parse(custom[1]));
				}
				else{
					Debug.LogWarningFormat("Warning!! Custom Data for {0} is null or bad formatted", movesItem.Id);
				}
			}
			else if(MovesToContinue != -1 || TimeToContinue != -1)
			{
				// Used when at least one explicit value was passed. Example: a friend continue
				// with 3 friends gives UpdateConditions(3, -1). When CustomData is empty and both
				// values are -1, nothing is updated.
				Match3BoardGameLogic.Instance.UpdateConditions(MovesToContinue, TimeToContinue);
			}
		}
	}
	#endregion
}
