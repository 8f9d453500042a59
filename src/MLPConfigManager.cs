using System;
using System.Collections;

using SimpleJSON;

using UnityEngine;

/// <summary>
/// Downloads the server config and keeps its sections. Each section is a JSON object named after
/// its field; the "Store" object goes to MLPStoreManager. A section the config lacks stays null, but
/// SmartAds, which stays a plain MLPSmartAdsConfig: no ads, no videos, no ad units.
/// </summary>
public class MLPConfigManager : Singleton<MLPConfigManager>
{
	#region Constants
	protected const string NODE_APP_CONFIG = "AppConfig";
	protected const string NODE_SMART_ADS = "SmartAds";
	protected const string NODE_TWEAK_SYSTEM = "TweakSystem";
	protected const string NODE_MAP_REWARD = "MapReward";
	protected const string NODE_STORE = "Store";
	#endregion

	#region Fields
	public MLPAppConfig AppConfig;
	public MLPSmartAdsConfig SmartAds = new MLPSmartAdsConfig();
	public MLPTweakSystemConfig TweakSystem;
	public MLPMapRewardConfig MapReward;
	#endregion

	#region Events
	/// <summary>
	/// Raised when a download ended, also when it failed.
	/// </summary>
	public static event Action<MLPConfigManager> OnConfigLoaded;
	#endregion

	#region Public Methods
	/// <summary>
	/// The sections start empty, SmartAds a plain one, until a config is loaded.
	/// </summary>
	public void Init()
	{
		AppConfig = null;
		SmartAds = new MLPSmartAdsConfig();
		TweakSystem = null;
		MapReward = null;
	}

	/// <summary>
	/// Downloads the config, reads its sections and hands the store's part to MLPStoreManager; then
	/// raises OnConfigLoaded.
	/// </summary>
	public IEnumerator ParseJson(string url)
	{
		WWW www = new WWW(url);
		yield return www;

		if (string.IsNullOrEmpty(www.error))
		{
			Debug.Log("[MLPConfigManager] config loaded from " + url);
			JSONNode root = JSON.Parse(www.text);
			AppConfig = ReadSection<MLPAppConfig>(root, NODE_APP_CONFIG);
			SmartAds = ReadSection<MLPSmartAdsConfig>(root, NODE_SMART_ADS) ?? SmartAds;
			TweakSystem = ReadSection<MLPTweakSystemConfig>(root, NODE_TWEAK_SYSTEM);
			MapReward = ReadSection<MLPMapRewardConfig>(root, NODE_MAP_REWARD);
			Singleton<MLPStoreManager>.Instance.LoadRemoteData(root[NODE_STORE]);
		}
		else
		{
			Debug.Log("[MLPConfigManager] config not loaded: " + www.error);
		}

		if (OnConfigLoaded != null)
		{
			OnConfigLoaded(this);
		}
	}

	/// <summary>
	/// When the config names a newer version than the game's, shows the ConfigLoaded popup and
	/// answers true.
	/// </summary>
	public bool ShowUpdateDialog()
	{
		bool newerVersion = AppConfig != null && !string.IsNullOrEmpty(AppConfig.CurrentVersion) && new Version(AppConfig.CurrentVersion) > new Version(Application.version);
		if (newerVersion)
		{
			Singleton<MLPPopUpManager>.Instance.ShowPopUp(MLPPopUpType.ConfigLoaded);
		}
		return newerVersion;
	}
	#endregion

	#region Protected Methods
	protected T ReadSection<T>(JSONNode root, string name) where T : class
	{
		JSONNode section = root[name];
		return section != null ? JsonUtility.FromJson<T>(section.ToString()) : null;
	}
	#endregion
}
