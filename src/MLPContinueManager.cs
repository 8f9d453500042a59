/*
 * Singleton that decides which continue pack is offered after a failed level and applies it once
 * it is bought. Init picks a pack set from Resources by game mode, loads the last free-continue
 * time from PlayerPrefs and builds the pack list for the current level, dropping a leading free
 * pack when a free continue is not allowed yet. UseCurrentContinuePack asks the store to buy
 * either the pack at ContinueCount or the friend pack. The store's success event then applies the
 * matching pack, advances or resets ContinueCount, records free use and raises
 * OnContinuePackApplied. Friend continues draw from a capped session list of friends who have not
 * been used before.
 */
using UnityEngine;

using System;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Class to handle the Logic for continue Packs
/// </summary>
public class MLPContinueManager : Singleton<MLPContinueManager>
{
	#region Public Properties

	/// <summary>
	/// The level the continue are being handle.
	/// </summary>
	public int CurrentLevel;

	/// <summary>
	/// The list of posible continue packs for this level
	/// </summary>
	public List<MLPContinuePack> ContinuePacks;

	/// <summary>
	/// Index of the pack to offer. Lookups clamp it, so once it passes the last pack, the last pack
	/// is offered again.
	/// </summary>
	public int ContinueCount { get; set; }

	/// <summary>
	/// Minimum gap for a free continue when the last one was yesterday. See DailyFreeContinue.
	/// </summary>
	public double MinHoursBetweenFreeContinues = 6;

	public bool EnableContinueWithFriends = false;

	/// <summary>
	/// Upper limit for SessionAvaiablesFriends, and for SessionUsedFriends when friends are added
	/// through UpdateFriendList.
	/// </summary>
	public int TotalFriendsInSession = 5;

	public List<MLPSocialPlayer> TotalAvaiableFriends;

	/// <summary>
	/// Friends already spent on a friend continue. ResetFriends leaves them out of new sessions,
	/// and only InitContinueFriends empties the list.
	/// </summary>
	public List<MLPSocialPlayer> UsedFriends;

	public List<MLPSocialPlayer> SessionAvaiablesFriends;

	public List<MLPSocialPlayer> SessionUsedFriends;

	/// <summary>
	/// Init does its work only while this is false.
	/// </summary>
	public bool isInitialized = false;
	#endregion

	#region Protected Properties

	protected MLPContinuesSet continuesSet;

	/// <summary>
	/// Kept in LAST_FREE_CONTINUE_TIME_FORMAT, mirrored in PlayerPrefs. It is null only before
	/// LoadLastFreeContinueTime runs.
	/// </summary>
	protected string LastFreeContinueTime = null;
    #endregion

    #region Constants

    protected const string PREF_LAST_FREE_CONTINUE_TIME = "pref_last_free_continue_time";

    /// <summary>
    /// Writing and parsing share this format with the invariant culture. Changing it would make
    /// stored values fail ParseExact, which throws FormatException.
    /// </summary>
    protected const string LAST_FREE_CONTINUE_TIME_FORMAT = "MM/dd/yyyy HH:mm:ss";
    #endregion

    #region Events

    public static event Action<MLPContinueManager, MLPContinuePack> OnContinuePackUsed;

	public static event Action<MLPContinueManager, MLPContinuePack> OnContinuePackApplied;

    /// <summary>
    /// event to update the list of friends that will be used to continue
    /// </summary>
    public static event Action OnUsedFriendUpdated;
    #endregion

	protected MLPContinueManager()
	{
	}

    #region Public Methods

    public void Init(bool enableContinueWithFriends = false, bool infiniteMode = false)
	{
		if (!isInitialized) 
		{
			EnableContinueWithFriends = enableContinueWithFriends;
			ContinueCount = 0;
			// The infinite set is loaded only when infiniteMode is true and the config does not
			// report adventure mode. Every other case loads the standard set.
			if (
				(MLPGameConfig.Instance != null && MLPGameConfig.Instance.IsAdventureMode()) ||
				(!infiniteMode)
			   )
			{
				continuesSet = Resources.Load<MLPContinuesSet>("Continues/MLPContinuesSet");
			}
			else if (
						(MLPGameConfig.Instance != null && MLPGameConfig.Instance.IsInfiniteMode()) ||
						(infiniteMode)
			   )
			{
				continuesSet = Resources.Load<MLPContinuesSet>("Continues/MLPInfiniteModeContinuesSet");
			}
			// Must come before LoadContinuePacks, whose DailyFreeContinue check reads
			// LastFreeContinueTime.
			LoadLastFreeContinueTime();
			LoadContinuePacks();
		}
	}

	private void OnEnable()
	{
		// The store events are static, so they are unbound on disable to keep a disabled manager
		// from applying packs.
		BindEvents();
	}

	private void OnDisable()
	{
		UnbindEvents();
	}

	public void InitContinueFriends()
    {
        // Unlike ResetFriends, this also clears UsedFriends, so every friend becomes eligible
        // again.
        TotalAvaiableFriends = Singleton<MLPSocialManager>.Instance.GetFriends(MLPSocialNetwork.Facebook);
        UsedFriends = new List<MLPSocialPlayer>();
        ResetFriends();
    }

    public void ResetFriends()
    {
        if(TotalAvaiableFriends == null)
        {
            TotalAvaiableFriends = Singleton<MLPSocialManager>.Instance.GetFriends(MLPSocialNetwork.Facebook);
        }

        if (UsedFriends == null)
        {
            UsedFriends = new List<MLPSocialPlayer>();
        }

        // Takes friends in list order, skips any already used and stops at the cap. Example: 8
        // friends, 2 used and a cap of 5 give the first 5 of the remaining 6.
        SessionAvaiablesFriends = new List<MLPSocialPlayer>(TotalFriendsInSession);
        SessionUsedFriends = new List<MLPSocialPlayer>();

        if(TotalAvaiableFriends != null)
        {
            for (int i = 0; i < TotalAvaiableFriends.Count; i++)
            {
                MLPSocialPlayer friend = TotalAvaiableFriends[i];

                if (!UsedFriends.Contains(friend) && SessionAvaiablesFriends.Count < TotalFriendsInSession)
                {
                    SessionAvaiablesFriends.Add(friend);
                }
            }
        }
    }

    /// <summary>
    /// Loads the continue packs.
    /// </summary>
    public void LoadContinuePacks()
	{
		// If continuesSet is null, ContinuePacks keeps its earlier list.
		CurrentLevel = MLPLevelManager.Instance.CurrentLevel;
		if(continuesSet != null)
		{
			ContinuePacks = continuesSet.GetContinuePacks(CurrentLevel);
		}
		
		// When no free continue is due and the first pack is a free store item, it is dropped so
		// the first paid pack moves to index 0.
		if (!DailyFreeContinue()) 
		{
			if (ContinuePacks.Count > 0) 
			{
				 MLPStoreItemData item = Singleton<MLPStoreManager>.Instance.GetItem(ContinuePacks[0].StoreItemId);
				if(item != null && item.isFree)
				{
					ContinuePacks.RemoveAt(0);				
				}
			}
		}
	}

	public bool DailyFreeContinue()
	{
		bool canUseFreeContinue      = false;
		DateTime today               = DateTime.Now;
		DateTime todayDate           = DateTime.Today;
		// Example: the last free continue at 23:00 yesterday and now 06:00 gives 7 hours, which
		// allows it with the default 6. A last free continue earlier today is not yesterday and is
		// under a day, so it is refused.
		DateTime yesterday           = todayDate.AddDays(-1);
		DateTime lastFreeContinue    = GetLastContinueTime();
		TimeSpan hoursBetweenPlays   = today.Subtract(lastFreeContinue);
		
		if(lastFreeContinue.DayOfYear == yesterday.DayOfYear)
		{
			double hr = hoursBetweenPlays.TotalHours;
			canUseFreeContinue = hr >= MinHoursBetweenFreeContinues;
		}
		else
		{	// More than 24 hours
			// The stored default of DateTime.MinValue gives a very large span here, so a player
			// with no record always gets a free continue.
			canUseFreeContinue = hoursBetweenPlays.TotalDays > 1;
		}
		return canUseFreeContinue;
	}

	public DateTime GetLastContinueTime()
	{
		// Null only if LoadLastFreeContinueTime has not run. After that, the stored default parses
		// to MinValue.
		DateTime daytime = DateTime.MinValue;
		if (LastFreeContinueTime != null) 
		{
			daytime = DateTime.ParseExact(LastFreeContinueTime,LAST_FREE_CONTINUE_TIME_FORMAT,CultureInfo.InvariantCulture);			
		}
		return daytime;
	}

	public void SetLastFreeContinueTime (DateTime time)
	{
		LastFreeContinueTime = time.ToString(LAST_FREE_CONTINUE_TIME_FORMAT, CultureInfo.InvariantCulture);
        // Updates memory and PlayerPrefs together so the next session reads the same time.
        PlayerPrefs.SetString(PREF_LAST_FREE_CONTINUE_TIME, LastFreeContinueTime);
	}

	protected void LoadLastFreeContinueTime ()
	{
        LastFreeContinueTime = PlayerPrefs.GetString(PREF_LAST_FREE_CONTINUE_TIME, DateTime.MinValue.ToString(LAST_FREE_CONTINUE_TIME_FORMAT, CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Get the actual Continue pack to show at the UI
    /// Take in account the quantity of continues was used.
    /// </summary>
    /// <returns>The current continue pack.</returns>
    public MLPContinuePack GetCurrentContinuePack()
	{
		// Clamped by FixIndex. It can also reset ContinueCount to 0 when that index holds a friend
		// pack.
		return GetContinuePack(ContinueCount);
	}

	/// <summary>
	/// Gets the next continue pack to show at the UI
	/// Take in account the quantity of continues was used.
	/// </summary>
	/// <returns>The next continue pack.</returns>
	public MLPContinuePack GetNextContinuePack()
	{		
		// Once ContinueCount is on the last pack, this returns that same pack.
		return GetContinuePack(ContinueCount+1);
	}

	/// <summary>
	/// Buys the Current COntinue Pack.
	/// </summary>
	public void UseCurrentContinuePack()
	{        
        // The pack at ContinueCount is bought when friend continues are off, or when they are on
        // but no friend is selected. The friend pack is bought when at least one friend is
        // selected. When friends are on and SessionUsedFriends is null, neither branch runs.
        if (!EnableContinueWithFriends || (SessionUsedFriends != null && SessionUsedFriends.Count == 0))
        {
            UseContinuePack(ContinueCount);
        }
        else if (EnableContinueWithFriends && SessionUsedFriends != null && SessionUsedFriends.Count > 0)
        {
            UseContinueWithFriends();
        }
    }
	#endregion

	#region Protected Methods

	/// <summary>
	/// Gets the continue pack givig the pack index.
	/// </summary>
	/// <returns>The continue pack.</returns>
	/// <param name="packIndex">Pack index.</param>
	protected MLPContinuePack GetContinuePack(int packIndex)
	{
		// Returns null when there are no packs.
		MLPContinuePack result = null;
		if(ContinuePacks != null && ContinuePacks.Count > 0)
		{
			packIndex = FixIndex(packIndex);
			result = ContinuePacks[packIndex];

            // If it is a Friend Continue -> Only if we are at the first 
            if(result.IsFriendContinue() && packIndex > 0)
            {
                // A friend pack is offered only at index 0, so a friend pack at a later index
                // sends the count back to the first pack. Example: packs [A, Friend, B] with index
                // 1 returns A. The recursive call with 0 cannot trigger this again.
                ContinueCount = 0;
                return GetContinuePack(ContinueCount);
            }
		}
		
		return result;
	}


    /// <summary>
    /// Gets the continue pack givig the pack index.
    /// </summary>
    /// <returns>The continue pack.</returns>
    /// <param name="packID">Pack index.</param>
    protected MLPContinuePack GetContinuePack(string packID)
    {
        // Matches on StoreItemId and, as a side effect, moves ContinueCount to the pack's
        // position. When there is no match, the result is null and the count does not change.
        MLPContinuePack result = null;
        if (ContinuePacks != null && ContinuePacks.Count > 0)
        {
            int i = 0;
            foreach (MLPContinuePack p in ContinuePacks)
            {
                if (p.StoreItemId == packID)
                {
                    ContinueCount = i;
                    result = p;
                    break;
                }
                i++;
            }
        }

        return result;
    }

    protected MLPContinuePack UseContinuePack(int packIndex)
	{
		MLPContinuePack result = null;
		if(ContinuePacks != null && ContinuePacks.Count > 0)
		{
			packIndex = FixIndex(packIndex);
			result = ContinuePacks[packIndex];
			// This only asks the store to buy one unit. The pack takes effect in
			// HandleOnStoreItemBuySuccess, not here.
			Singleton<MLPStoreManager>.Instance.BuyItem(
				result.StoreItemId, 
                false,
                MLPAnalyticsData.MLPStoreAnalyticsData.StoreSource.Continue,
                1
            );

			// Raised once BuyItem returns, whatever the purchase outcome.
			if(OnContinuePackUsed != null)
			{
				OnContinuePackUsed.Invoke(this,result);	
			}
		}

		return result;
	}

    protected void UseContinueWithFriends()
    {
        // This lookup also sets ContinueCount to the friend pack's position.
        MLPContinuePack result = GetCurrentContinueFriendsPack();
        if (result != null)
        {
            Singleton<MLPStoreManager>.Instance.BuyItem(
                result.StoreItemId,
                false,
                MLPAnalyticsData.MLPStoreAnalyticsData.StoreSource.Continue,
                1
            );

            if (OnContinuePackUsed != null)
            {
                OnContinuePackUsed.Invoke(this, result);
            }
        }
    }

    public MLPContinuePack GetCurrentContinueFriendsPack()
    {
        MLPContinuePack pack = GetContinuePack(MLPContinuePack.FRIEND_CONTINUE_ID);
        return pack;
    }

	protected void ApplyPack(MLPContinuePack pack)
	{
		if(pack != null)
		{
            if (!pack.IsFriendContinue())
            {
                // Apply() keeps the -1 defaults, so the moves and time come from the store item's
                // CustomData. The count then moves on so the next offer is the next pack.
                pack.Apply();
                ContinueCount++;
            }
            else
            {
                ContinueCount = 0;
                // Counted before Clear, because the number of selected friends becomes the moves
                // granted. Example: 3 friends give Apply(3) and 3 extra moves.
                int sessionFriends = SessionUsedFriends.Count;
                foreach (MLPSocialPlayer friend in SessionUsedFriends)
                {
                    // Make sure the friend is restarted in the list..
                    SessionAvaiablesFriends.Remove(friend);
                    UsedFriends.Add(friend);
                }
                SessionUsedFriends.Clear();
                pack.Apply(sessionFriends);

                MLPAnalyticsManager.DiscordModeTracker.ContinuesUsed(sessionFriends);
            }

            
            Singleton<MLPAnalyticsManager>.Instance.TrackContinue(pack);

            MLPStoreItemData item = Singleton<MLPStoreManager>.Instance.GetItem(pack.StoreItemId);
            if (item != null && item.isFree)
			{
                // Recording the time makes DailyFreeContinue refuse the next free pack until its
                // time rules allow one again.
                SetLastFreeContinueTime(DateTime.Now);
			}
			
			if(OnContinuePackApplied != null)
			{
				OnContinuePackApplied.Invoke(this, pack);
			}
		}
	}

	protected void BindEvents()
	{
		MLPStoreManager.OnStoreItemBuySuccess += HandleOnStoreItemBuySuccess;
		MLPStoreManager.OnStoreItemBuyCancelled += HandleOnStoreItemBuyCancel;
		MLPStoreManager.OnStoreItemBuyFailed += HandleOnStoreItemBuyError;
	}
	
	protected void UnbindEvents()
	{		
		MLPStoreManager.OnStoreItemBuySuccess -= HandleOnStoreItemBuySuccess;
		MLPStoreManager.OnStoreItemBuyCancelled -= HandleOnStoreItemBuyCancel;
		MLPStoreManager.OnStoreItemBuyFailed -= HandleOnStoreItemBuyError;
	}
	
	private void HandleOnStoreItemBuySuccess (string itemId, bool isContinuable, MLPStoreManager.BuyType buyType)
	{
        MLPContinuePack item = null;

        // The ID decides which pack is compared. A regular purchase is matched against the current
        // pack, and the friend ID is matched against the friend pack.
        if (!MLPContinuePack.IsFriendContinueID(itemId))
        {
            item = GetCurrentContinuePack();
        }
        else
        {
            item = GetCurrentContinueFriendsPack();
        }
        
        // Purchases whose ID differs from the expected pack, for example from other store screens,
        // are ignored.
        if (itemId != null && item != null && item.StoreItemId != null && item.StoreItemId.Equals(itemId))
		{
			ApplyPack(item);
		}
	}
	
	private void HandleOnStoreItemBuyCancel (string itemId)
	{
	}
	
	private void HandleOnStoreItemBuyError (string itemId)
	{
	}

	/// <summary>
	/// Fix the index for the value of pack quantity
	/// </summary>
	/// <returns>The index.</returns>
	/// <param name="packIndex">Pack index.</param>
	protected int FixIndex(int packIndex)
	{
        // Clamps to the range 0 to Count-1, or returns 0 with no packs. Example: with 3 packs, 5
        // becomes 2 and -1 becomes 0.
        int result = 0;
        if (ContinuePacks != null && ContinuePacks.Count > 0)
        {
            result = packIndex;
            if (packIndex < 0)
            {
                result = 0;
            }

            if (packIndex >= ContinuePacks.Count)
            {
                result = ContinuePacks.Count - 1;
            }
        }
		return result;
	}
    #endregion

    #region Continue Friends
    public void AddContinueFriend(MLPSocialPlayer friend)
    {
        // Adding twice does not duplicate the friend. This path does not apply the
        // TotalFriendsInSession cap. The event fires even when nothing changed.
        if (!SessionUsedFriends.Contains(friend))
        {
            SessionUsedFriends.Add(friend);
        }

        if (OnUsedFriendUpdated != null)
        {
            OnUsedFriendUpdated.Invoke();
        }
    }

    public void RemoveContinueFriend(MLPSocialPlayer friend)
    {
        if (SessionUsedFriends.Contains(friend))
        {
            SessionUsedFriends.Remove(friend);
        }

        if (OnUsedFriendUpdated != null)
        {
            OnUsedFriendUpdated.Invoke();
        }
    }

    public void UpdateFriendList(bool toAdd)
    {
        // Adding picks the first session friend not yet selected, up to the cap. Removing drops
        // the friend added most recently. The event fires only when the list changed.
        if (toAdd && SessionUsedFriends.Count < TotalFriendsInSession)
        {
            MLPSocialPlayer newFriend = GetFirstAvaiableFriend();
            if (newFriend != null)
            {
                SessionUsedFriends.Add(newFriend);
                if (OnUsedFriendUpdated != null)
                {
                    OnUsedFriendUpdated.Invoke();
                }
            }
        }

        if (!toAdd && SessionUsedFriends.Count > 0)
        {
            SessionUsedFriends.RemoveAt(SessionUsedFriends.Count - 1);
            if (OnUsedFriendUpdated != null)
            {
                OnUsedFriendUpdated.Invoke();
            }
        }
    }

    public MLPSocialPlayer GetFirstAvaiableFriend()
    {
        // Returns the first friend in session order who is not already selected, or null when all
        // are selected or the pool is empty.
        if (SessionAvaiablesFriends != null && SessionAvaiablesFriends.Count > 0)
        {
            foreach (MLPSocialPlayer friend in SessionAvaiablesFriends)
            {
                // If it is not in the list of user then return it...
                if (!SessionUsedFriends.Contains(friend))
                {
                    return friend;
                }
            }
        }

        return null;
    }
    #endregion
}
