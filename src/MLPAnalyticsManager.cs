using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one tracking controller per MLPAnalyticsControllerType, and the data of the level and the
/// purchase being tracked. The trackers send the game's flow, level, store and friends-mode events
/// through the Localytics controller.
/// </summary>
public class MLPAnalyticsManager : Singleton<MLPAnalyticsManager>
{
	#region Constants
	public const string EVENT_FIRST_START_FLOW			= "First_Start_Flow";
	public const string EVENT_ACTIONABLE_INTERACTION	= "Actionable_Interaction";
	public const string EVENT_START_APP					= "Start_app";
	public const string EVENT_STORE_PURCHASE			= "Store_Purchase";
	public const string EVENT_DISCORD_MODE_CONTINUES	= "Discord_Mode_Continues";
	public const string EVENT_ACHIEVEMENT_UNLOCKED		= "Achievement_Unlocked";

	/// <summary>
	/// The launch counter the splash keeps; it reads 1 until the first returning launch.
	/// </summary>
	protected const string TIMES_ENTERED_PREF			= "TIMES_ENTERED";
	#endregion

	#region Fields
	/// <summary>
	/// The level and purchase being tracked. It exists from Awake, so scores and purchases can be
	/// tracked before Init.
	/// </summary>
	public MLPAnalyticsData AnalyticsData;

	protected Dictionary<MLPAnalyticsControllerType, MLPAnalyticsController> controllers = new Dictionary<MLPAnalyticsControllerType, MLPAnalyticsController>();
	#endregion

	#region Unity Callbacks
	void Awake()
	{
		AnalyticsData = new MLPAnalyticsData();
		AnalyticsData.Init();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		MLPAnalyticsController dfpController;
		if (controllers.TryGetValue(MLPAnalyticsControllerType.DFP, out dfpController))
		{
			MLPLoadingManager.OnLoadingScreenFinished -= ((MLPGoogleDFPController)dfpController).HandleOnLoadingScreenFinishedAds;
		}
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Makes every controller and tracks the install through each, then lets the DFP controller show
	/// and preload its ads on each scene change.
	/// </summary>
	public void Init()
	{
		foreach (MLPAnalyticsControllerType type in Enum.GetValues(typeof(MLPAnalyticsControllerType)))
		{
			GetController(type).TrackInstall();
		}

		MLPGoogleDFPController dfpController = (MLPGoogleDFPController)GetController(MLPAnalyticsControllerType.DFP);
		MLPLoadingManager.OnLoadingScreenFinished += dfpController.HandleOnLoadingScreenFinishedAds;
	}

	/// <summary>
	/// Answers the controller of that type. The first request makes it and runs its Init, so the
	/// trackers work before Init too.
	/// </summary>
	public MLPAnalyticsController GetController(MLPAnalyticsControllerType type)
	{
		MLPAnalyticsController controller;
		if (!controllers.TryGetValue(type, out controller))
		{
			controller = CreateController(type);
			controller.Type = type;
			controllers[type] = controller;
			controller.Init();
		}
		return controller;
	}

	/// <summary>
	/// Starts tracking a purchase: the item, whether it continues a level, and where it was bought.
	/// </summary>
	public void StartStoreItemTrack(MLPStoreItemData item, bool continuable, MLPAnalyticsData.MLPStoreAnalyticsData.StoreSource source)
	{
		AnalyticsData.StartBuy(item);
		AnalyticsData.SetIsContinuable(continuable);
		AnalyticsData.SetSource(source);
	}

	/// <summary>
	/// The score of the level being played.
	/// </summary>
	public void TrackScore(float score)
	{
		AnalyticsData.LevelData.Score = score;
	}

	/// <summary>
	/// Counts a continue used on the level being played.
	/// </summary>
	public void TrackContinue(MLPContinuePack pack)
	{
		AnalyticsData.LevelData.UseContinue();
	}

	/// <summary>
	/// An achievement reported to the platform, by its platform id.
	/// </summary>
	public void TrackAchievement(string id)
	{
		Dictionary<string, string> attributes = new Dictionary<string, string>();
		attributes.Add("achievement_id", id);
		TrackLocalytics(EVENT_ACHIEVEMENT_UNLOCKED, attributes);
	}
	#endregion

	#region Protected Methods
	protected static MLPAnalyticsController CreateController(MLPAnalyticsControllerType type)
	{
		switch (type)
		{
			case MLPAnalyticsControllerType.Flurry:
				return new MLPFlurryController();
			case MLPAnalyticsControllerType.Kochava:
				return new MLPKochavaController();
			case MLPAnalyticsControllerType.Facebook:
				return new MLPFacebookAnalyticsController();
			case MLPAnalyticsControllerType.DFP:
				return new MLPGoogleDFPController();
			default:
				return new MLPLocalyticsController();
		}
	}

	protected static void TrackLocalytics(string eventName, Dictionary<string, string> attributes)
	{
		MLPLocalyticsController localytics = (MLPLocalyticsController)Singleton<MLPAnalyticsManager>.Instance.GetController(MLPAnalyticsControllerType.Localytics);
		localytics.TrackEvent(eventName, attributes);
	}
	#endregion

	#region Trackers
	/// <summary>
	/// The first start's steps and the player's taps on the map.
	/// </summary>
	public static class FlowTracker
	{
		public static void FirstStartFlow(string step)
		{
			Dictionary<string, string> attributes = new Dictionary<string, string>();
			attributes.Add("step", step);
			TrackLocalytics(EVENT_FIRST_START_FLOW, attributes);
		}

		public static void ActionableInteraction(string element, string action)
		{
			Dictionary<string, string> attributes = new Dictionary<string, string>();
			attributes.Add("element", element);
			attributes.Add("action", action);
			TrackLocalytics(EVENT_ACTIONABLE_INTERACTION, attributes);
		}
	}

	public static class LevelTracker
	{
		/// <summary>
		/// The first launch's start, counted as the splash counts the later ones.
		/// </summary>
		public static void StartApp()
		{
			Dictionary<string, string> attributes = new Dictionary<string, string>();
			attributes.Add("times_entered", PlayerPrefs.GetInt(TIMES_ENTERED_PREF, 1).ToString());
			TrackLocalytics(EVENT_START_APP, attributes);
		}
	}

	public static class StoreTracker
	{
		public enum PurchaseState
		{
			Success,
			Failed,
			Cancelled,
			ConsumePurchaseFailed
		}

		/// <summary>
		/// How a purchase ended; isVirtual marks one the store did not verify as a real purchase.
		/// </summary>
		public static void TrackBuyLocalytics(string itemId, PurchaseState state, bool isVirtual = false)
		{
			Dictionary<string, string> attributes = new Dictionary<string, string>();
			attributes.Add("item_id", itemId);
			attributes.Add("state", state.ToString());
			attributes.Add("is_virtual", isVirtual.ToString());
			TrackLocalytics(EVENT_STORE_PURCHASE, attributes);
		}
	}

	/// <summary>
	/// The continues with friends.
	/// </summary>
	public static class DiscordModeTracker
	{
		public static void ContinuesUsed(int continuesUsed)
		{
			Dictionary<string, string> attributes = new Dictionary<string, string>();
			attributes.Add("continues_used", continuesUsed.ToString());
			TrackLocalytics(EVENT_DISCORD_MODE_CONTINUES, attributes);
		}
	}
	#endregion
}
