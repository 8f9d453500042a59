/*
 * Holds the in-memory analytics state for the current session in three parts: level progress,
 * store purchases and a next-level counter. Init and ResetData rebuild the level and next-level
 * parts. The store part is only created by ResetBuy, and StartBuy calls ResetBuy. StartLevel and
 * StartBuy each clear their own part before filling it, and the other store setters write into
 * whatever purchase is in progress. The next-level counter is the only part that can be written to
 * JSON and read back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

[Serializable]
public class MLPAnalyticsData
{

	//Class
	public class MLPLevelAnalyticsData
	{
		public MLPLevelData		LevelInfo;

		public float			StartingMoves;
		public int				MovesUsed;
		public int				MovesLeft;
		public int				Continues;
		public float			Score;

		public string			LevelStatus;

		public DateTime			startTime;
		
		/// <summary>
		/// Reset runs first and clears LevelInfo, so the new level info has to be assigned after
		/// it. Reset leaves startTime as it was.
		/// </summary>
		public void StartLevel( MLPLevelData levelInfo )
		{
			Reset( );
			this.LevelInfo = levelInfo;
			
		}

		public void SetStartingMoves( float movesAvailable )
		{
			this.StartingMoves = movesAvailable;	
		}

		public void UseMove( )
		{
			this.MovesUsed++;	
		}

		public void UseContinue( )
		{
			this.Continues++;	
		}

		/// <summary>
		/// This clears counters, level info and status only; startTime is not touched, so any code
		/// that needs a fresh start time must set it separately.
		/// </summary>
		public void Reset( )
		{
			this.LevelInfo				= null;
			this.StartingMoves			= 0;
			this.MovesUsed				= 0;
			this.MovesLeft				= 0;
			this.Continues				= 0;
			this.Score					= 0;
			this.LevelStatus			= string.Empty;
		}

		public void SetStatus( string status )
		{
			this.LevelStatus			= status;
		}
	
	}

	//Class
	public class MLPStoreAnalyticsData
	{
		public List<MLPStoreItemData>					StoreItemInfo;
		public StoreSource								StoreSourceTrack;
		public bool										IsContinuable;
		public MLPStoreManager.BuyType					Type;

		public MLPStoreAnalyticsData()
		{

		}

		/// <summary>
		/// None is pinned to 0 so a newly created MLPStoreAnalyticsData, whose enum field defaults
		/// to 0, already reads as None.
		/// </summary>
		public enum StoreSource
		{
			None =0,		//0
			Continue,		//1
			Booster,		//2
			PowerUp,		//3
			Live,			//4
			Reward			//5	
		}

		/// <summary>
		/// This starts a fresh list holding just this item, so items from any earlier purchase are
		/// dropped; AddBuy appends to this list later.
		/// </summary>
		public void StartBuy(MLPStoreItemData storeItem)
		{
			Reset();
			StoreItemInfo = new List<MLPStoreItemData>();
			StoreItemInfo.Add(storeItem);
		}

		public void AddBuy(MLPStoreItemData storeItem)
		{
			if(StoreItemInfo == null)
			{
				StoreItemInfo = new List<MLPStoreItemData>();
			}

			StoreItemInfo.Add(storeItem);
		}

		public void SetIsContinuable(bool isContinuable)
		{
			IsContinuable = isContinuable;
		}

		public void SetSource(StoreSource source)
		{
			StoreSourceTrack = source;
		}

		/// <summary>
		/// This writes the same field as SetSource, so whichever of the two runs last decides the
		/// recorded source.
		/// </summary>
		public void SetStoreTrack(StoreSource storeTrack)
		{
			StoreSourceTrack = storeTrack;
		}

		/// <summary>
		/// Only the item list and the source are cleared; IsContinuable and Type keep their values
		/// from the previous purchase until they are set again.
		/// </summary>
		public void Reset()
		{
			StoreItemInfo = null;
			StoreSourceTrack = StoreSource.None;
		}
	}

	public class MLPNextLevelAnalyticsData
	{
		public const string NODE_NEXTLEVEL_TIMES_ENTERED = "times_entered";

		public int TimesEntered = 0;

		/// <summary>
		/// A null node returns null rather than an empty object. If the times_entered key is
		/// missing, TimesEntered stays 0. For example, {"times_entered":"3"} gives TimesEntered 3,
		/// because AsInt parses the string value.
		/// </summary>
		public static MLPNextLevelAnalyticsData FromJson(SimpleJSON.JSONNode jsonData)
		{
			MLPNextLevelAnalyticsData result = null;

			if(jsonData != null)
			{
				result = new MLPNextLevelAnalyticsData();

				SimpleJSON.JSONNode nodeTimesEntered = jsonData[NODE_NEXTLEVEL_TIMES_ENTERED];

				if(nodeTimesEntered != null)
				{
					result.TimesEntered = nodeTimesEntered.AsInt;
				}
			}

			return result;
		}

		public string ToJson()
		{
			string result = null;

			SimpleJSON.JSONClass json = new SimpleJSON.JSONClass();

			// The count is stored as a JSON string, for example "3", and FromJson reads it back
			// with AsInt, so the two methods round-trip.
			json[NODE_NEXTLEVEL_TIMES_ENTERED] = this.TimesEntered.ToString();

			result = json.ToString();

			return result;
		}

		public int UpdateTimesEntered()
		{
			this.TimesEntered++;

			return TimesEntered;
		}

	}


	public MLPLevelAnalyticsData	LevelData;
	public MLPStoreAnalyticsData	StoreData;
    public MLPNextLevelAnalyticsData NextLevelData;
    

    #region Public
	public void Init( )
	{
		ResetData( );
	}

	/// <summary>
	/// StoreData is not created here, so it stays null after Init until ResetBuy or StartBuy runs.
	/// </summary>
	public void LoadData()
	{
		this.LevelData                      = new MLPLevelAnalyticsData( );
        NextLevelData                       = new MLPNextLevelAnalyticsData( );
	}

	public void ResetData( )
	{
		LoadData( );
	}

	public void ResetLevelData( )
	{
		if(this.LevelData != null)
		{
			this.LevelData.Reset();
		}
		else
		{
			this.LevelData = new MLPLevelAnalyticsData();
		}
	}

	/// <summary>
	/// Level info is looked up before the reset, and LevelData.StartLevel resets again before it
	/// stores that info. The result is a LevelData with zeroed counters and the new level attached.
	/// </summary>
	public void StartLevel( int levelId )
	{
		// Aqui cargara la info de ese nivel:
		MLPLevelData levelInfo = MLPLevelManager.Instance.GetLevelInfo( levelId );
		ResetLevelData();
		LevelData.StartLevel( levelInfo );
	}

	/// <summary>
	/// ResetBuy creates StoreData if it is missing. This makes StartBuy the call that has to come
	/// before ContinueBuy, SetSource and SetIsContinuable, which all dereference StoreData with no
	/// null check.
	/// </summary>
	public void StartBuy(MLPStoreItemData storeItem)
	{
		ResetBuy();

		this.StoreData.StartBuy(storeItem);

	}

	public void ContinueBuy(MLPStoreItemData storeItem)
	{
		this.StoreData.AddBuy(storeItem);
	}

	public void SetSource(MLPStoreAnalyticsData.StoreSource source)
	{
		this.StoreData.SetSource(source);

	}

	/// <summary>
	/// Only the two continue item types map to a source. An item of any other type sets None, which
	/// overwrites any earlier source. An unknown item ID leaves the source unchanged.
	/// </summary>
	public void SetSource(string storeItemID)
	{
		MLPStoreItemData itemData = Singleton<MLPStoreManager>.Instance.GetItem(storeItemID);

		if(itemData != null)
		{
			MLPStoreAnalyticsData.StoreSource storeSource = MLPStoreAnalyticsData.StoreSource.None;

			switch(itemData.Type)
			{
				case MLPStoreItemType.ContinueMovesTime:
				case MLPStoreItemType.ContinuePack:
					storeSource = MLPStoreAnalyticsData.StoreSource.Continue;
					break;
			}

			SetSource(storeSource);
		}
	}

	public void SetIsContinuable(bool isContinuable)
	{
		this.StoreData.SetIsContinuable(isContinuable);
	}

	public void ResetBuy()
	{
		if(StoreData != null)
		{
			StoreData.Reset();
		}
		else
		{
			StoreData = new MLPStoreAnalyticsData();
		}
	}

	#endregion
}
