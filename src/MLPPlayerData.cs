using System;
using System.Collections.Generic;

/// <summary>
/// What the game keeps of the player (saved by MLPPlayerManager through FileManager).
/// </summary>
[Serializable]
public class MLPPlayerData
{
	#region Fields
	public float Money;
	public MLPSettingsData Settings = new MLPSettingsData();
	public bool LegalAdviceAgreed;

	/// <summary>
	/// The boosters and power-ups the player owns.
	/// </summary>
	public List<MLPItemData> Items = new List<MLPItemData>();

	/// <summary>
	/// The completed levels. A level played again may have more than one result; the best counts.
	/// </summary>
	public List<MLPLevelResultData> LevelResults = new List<MLPLevelResultData>();

	public bool StarterPackUnlocked;
	public bool MoreLivesUnlocked;
	public bool PowerUpsUnlocked;

	/// <summary>
	/// How many in-app purchases the player made.
	/// </summary>
	public int PurchasesCounter;
	#endregion
}
