using System.Linq;

using UnityEngine;

/// <summary>
/// Holds the player's data. It is loaded from FileManager and every change is saved back at once.
/// </summary>
public class MLPPlayerManager : Singleton<MLPPlayerManager>
{
	#region Fields
	public MLPPlayerData PlayerData;
	#endregion

	#region Properties
	/// <summary>
	/// How many in-app purchases the player made; setting it saves.
	/// </summary>
	public int PurchasesCounter
	{
		get
		{
			return PlayerData.PurchasesCounter;
		}
		set
		{
			PlayerData.PurchasesCounter = value;
			Save();
		}
	}
	#endregion

	#region Unity Callbacks
	/// <summary>
	/// The data is there from the start, so nothing saves over the file before Init.
	/// </summary>
	void Awake()
	{
		Init();
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Loads the player's data. Without saved data the player is a new one.
	/// </summary>
	public void Init()
	{
		string data = FileManager.LoadData();
		PlayerData = string.IsNullOrEmpty(data) ? null : JsonUtility.FromJson<MLPPlayerData>(data);
		if (PlayerData == null)
		{
			PlayerData = new MLPPlayerData();
		}
	}

	public void Save()
	{
		FileManager.SaveData(JsonUtility.ToJson(PlayerData));
	}

	/// <summary>
	/// The highest adventure level the player completed, or 0 when none.
	/// </summary>
	public int GetLastCompletedLevelId()
	{
		int result = 0;
		foreach (MLPLevelResultData levelResult in PlayerData.LevelResults)
		{
			if (levelResult.Mode == MLPGameMode.Adventure && levelResult.LevelId > result)
			{
				result = levelResult.LevelId;
			}
		}
		return result;
	}

	public int GetNextLevelId()
	{
		return GetLastCompletedLevelId() + 1;
	}

	/// <summary>
	/// The sum of the player's best score on each level of the mode.
	/// </summary>
	public float GetTotalScore(MLPGameMode mode = MLPGameMode.Adventure)
	{
		return PlayerData.LevelResults
			.Where(levelResult => levelResult.Mode == mode)
			.GroupBy(levelResult => levelResult.LevelId)
			.Sum(level => level.Max(levelResult => levelResult.Score));
	}

	public void AddMoney(int amount, bool save)
	{
		PlayerData.Money += amount;
		if (save)
		{
			Save();
		}
	}

	public void SpendMoney(int amount, bool save)
	{
		PlayerData.Money -= amount;
		if (save)
		{
			Save();
		}
	}

	/// <summary>
	/// Adds the item's amount to the player's item of that Id, or a copy of the item when the player
	/// has none.
	/// </summary>
	public void AddItem(MLPItemData item)
	{
		MLPItemData owned = GetItem(item.Id);
		if (owned != null)
		{
			owned.Amount += item.Amount;
		}
		else
		{
			PlayerData.Items.Add(new MLPItemData
			{
				Id = item.Id,
				Amount = item.Amount
			});
		}
		Save();
	}

	/// <summary>
	/// The player's item of that Id, or null.
	/// </summary>
	public MLPItemData GetItem(string id)
	{
		return PlayerData.Items.Find(item => item.Id == id);
	}

	public bool HasStarterPackUnlocked()
	{
		return PlayerData.StarterPackUnlocked;
	}

	public void UnlockStarterPack()
	{
		PlayerData.StarterPackUnlocked = true;
		Save();
	}

	public bool HasMoreLivesUnlocked()
	{
		return PlayerData.MoreLivesUnlocked;
	}

	public void UnlockMoreLives()
	{
		PlayerData.MoreLivesUnlocked = true;
		Save();
	}

	public bool HasPowerUpsUnlocked()
	{
		return PlayerData.PowerUpsUnlocked;
	}

	public void UnlockPowerUps()
	{
		PlayerData.PowerUpsUnlocked = true;
		Save();
	}

	public SystemLanguage GetCurrentSystemLanguage()
	{
		return Application.systemLanguage;
	}
	#endregion
}
