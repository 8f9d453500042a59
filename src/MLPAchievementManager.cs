/*
 * Loads the achievement set from Resources, keeps per-session copies of its entries for progress,
 * and turns game events into achievement progress and leaderboard scores. Init loads the set,
 * subscribes to the map, trigger and match-3 events, and creates a child controller that the
 * public Login, report and UI methods forward to. Interaction events resolve a GameObject name to
 * an achievement, count progress and unlock it once it reaches Final_Progress. Win events report
 * the player's total score. Reports reach the controller only while IsLogged is true, and
 * IsEnabled reads the AutoLogin value persisted in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.SocialPlatforms;
using SmartLocalization;

/// <summary>
/// Achievement manager. Handles the achievements.
/// </summary>
public class MLPAchievementManager : Singleton<MLPAchievementManager>
{

    #region Constants

    /// <summary>
    /// PlayerPrefs key under which the AutoLogin property stores its enum as an int.
    /// </summary>
    public const string PREF_AUTO_LOGIN = "pref_achievement_auto_login";
    /// <summary>
    /// Achievement ID that gets a custom rule, and the object name that blocks that achievement's
    /// progress once it is acted on.
    /// </summary>
    protected const string customAchievement_TrixieTricksID = "little_magician";
    protected const string customAchievement_TrixieCart = "Map_FX_TrixieCart";

    #endregion

    #region Fields

    /// <summary>
    /// The path of the achievements set.
    /// </summary>
    public string AchievementPath = "Achievements";

    /// <summary>
    /// The set name.
    /// </summary>
    public string SetName = "MLPAchievementsSet";

    /// <summary>
    /// The set.
    /// </summary>
    public MLPAchievementsSet Set;

    /// <summary>
    /// The list of achievements, created from the set.
    /// </summary>
    public List<MLPAchievementData> AchievementsList;

    /// <summary>
    /// The current achievements.
    /// </summary>
    public List<MLPAchievementData> CurrentAchievementsList;

    /// <summary>
    /// Created by InitController. It stays null when IsActive is false, which turns every
    /// forwarding method into a no-op.
    /// </summary>
    protected MLPAchievementController achievementController;
    
    //Data members
    public bool IsLogged = false;

    // Custom achievement checks.
    protected bool canUnlockTrixieTricks = true;

    /// <summary>
    /// Is achievements is enabled in project.
    /// </summary>
	public bool IsActive = true;

    #endregion

    #region Events

    /// <summary>
    /// Raised with true after a successful authentication and with false on logout.
    /// </summary>
    public static event Action<bool> OnUserLogged;

    #endregion

    #region Unity Callbacks

    #endregion

    #region Methods

    /// <summary>
    /// Init this isntance.
    /// </summary>
	public virtual void Init()
	{
        // Without an AppConfig, IsActive keeps its current value, which is true by default.
        if(Singleton<MLPConfigManager>.Instance.AppConfig != null)
        {
            IsActive = Singleton<MLPConfigManager>.Instance.AppConfig.AchievementsEnabled;
        }

        string path = PathUtils.Combine(AchievementPath, SetName);
        // Resources.Load returns null when no asset of that type is at the path; Set is then null
        // and both lists stay unassigned.
        Set = (MLPAchievementsSet)Resources.Load(path, typeof(MLPAchievementsSet));

        if(Set != null && Set.achievements != null && Set.achievements.Length > 0)
        {
            AchievementsList = Set.achievements.ToList<MLPAchievementData>();

            // CheckAchievement counts progress on these new objects, each built from an entry of
            // Set, not on the loaded asset's entries.
            this.CurrentAchievementsList = new List<MLPAchievementData>();
            if(AchievementsList != null)
            {
                foreach(MLPAchievementData data in AchievementsList)
                {
                    MLPAchievementData newData = new MLPAchievementData(data);
                    this.CurrentAchievementsList.Add(newData);
                }
            }
             
        }

        // Events are bound even when IsActive is false, so progress still counts while nothing is
        // reported. Calling Init again subscribes the handlers a second time unless UnbindEvents
        // runs first.
        this.BindEvents();
        this.InitController();
    }

    /// <summary>
    /// Prepares the controller depending on platform.
    /// </summary>
    protected void InitController()
    {
        if(!this.IsActive)
        {
            return;
        }

        // The controller lives on a child GameObject of the manager. GetComponent through the base
        // type returns the MLPAchievementAndroidController just added.
        GameObject controllerGO = new GameObject();
        controllerGO.transform.parent = this.gameObject.transform;
        controllerGO.AddComponent<MLPAchievementAndroidController>();
        this.achievementController = controllerGO.GetComponent<MLPAchievementController>();

        // The controller's Init may log in right away when the stored AutoLogin is Enabled.
        this.achievementController.Init();
    }

    /// <summary>
    /// Bind events
    /// </summary>
    public void BindEvents()
    {
        MLPMapInteractableElement.OnActionStarted                   += HandleOnActionStarted;
        MLPAchievementTrigger.OnGameOnbjectTriggerEnter             += HandleOnGameOnbjectTriggerEnter;
        MLPMapInteractableElementGeneric.OnDestroyedObject          += HandleOnDestroyedObject;

        Match3BoardGameLogic.OnWinFinished                          += HandleOnWinFinished;
        MLPInfiniteModeManager.OnInfiniteModeFinished               += HandleOnInfiniteModeFinished;
    }

    /// <summary>
    /// Unbind events
    /// </summary>
    public void UnbindEvents()
    {
        MLPMapInteractableElement.OnActionStarted                   -= HandleOnActionStarted;
        MLPAchievementTrigger.OnGameOnbjectTriggerEnter             -= HandleOnGameOnbjectTriggerEnter;
        MLPMapInteractableElementGeneric.OnDestroyedObject          -= HandleOnDestroyedObject;

        Match3BoardGameLogic.OnWinFinished                          -= HandleOnWinFinished;
        MLPInfiniteModeManager.OnInfiniteModeFinished               -= HandleOnInfiniteModeFinished;
    }

    /// <summary>
    /// Login by achievements provider.
    /// </summary>
    public void Login()
    {
        if(achievementController != null)
        {
           achievementController.Login();
        }
    }

    /// <summary>
    /// Logout by achievements provider.
    /// </summary>
    public void Logout()
    {
        // Without a controller nothing happens, including the AutoLogin reset.
        if(achievementController != null)
        {
            achievementController.Logout();
            Singleton<MLPAchievementManager>.Instance.AutoLogin = AutoLoginState.Disabled;
        }
    }

    /// <summary>
    /// Raises the on user logged event.
    /// </summary>
    public void RaiseOnUserLogged(bool logged)
    {
        // The null check skips raising the event when nothing is subscribed.
        if(OnUserLogged != null)
        {
            OnUserLogged(logged);
        }
    }

    /// <summary>
    /// Shows the leaderboards.
    /// </summary>
    public void ShowLeaderboards()
    {
        if(achievementController != null)
        {
            achievementController.ShowLeaderboards();
        }
    }

    /// <summary>
    /// Shows the achievements.
    /// </summary>
    public void ShowAchievements()
    {
        if(achievementController != null)
        {
            achievementController.ShowAchievements();
        }
    }

    #endregion

    #region Methods for tracking actions

    private void HandleOnActionStarted(GameObject obj)
    {
        // Instantiated objects carry a "(Clone)" suffix; "Map_FX_TrixieCart(Clone)" becomes
        // "Map_FX_TrixieCart" before the comparison.
        string objName = (obj.name.Contains("(Clone)")) ? obj.name.Replace("(Clone)", string.Empty) : obj.name;

        if(objName == customAchievement_TrixieCart)
        {
            // Acting on the cart blocks further progress on little_magician. Nothing in this class
            // sets the flag back to true.
            canUnlockTrixieTricks = false;
        }

        CheckAchievement(obj);
    }

    private void HandleOnGameOnbjectTriggerEnter(GameObject obj)
    {
        CheckAchievement(obj);
    }

    private void HandleOnDestroyedObject(MLPMapInteractableElementGeneric obj)
    {
        CheckAchievement(obj.gameObject);
    }


    private void HandleOnWinFinished()
    {
        float totalScore = Singleton<MLPPlayerManager>.Instance.GetTotalScore();
        // Convert.ToInt64 rounds to the nearest integer with ties to even, so 1234.5 becomes 1234.
        // ReportScore then casts the value back to long, which changes nothing.
        ReportScore(System.Convert.ToInt64(totalScore));
    }

    private void HandleOnInfiniteModeFinished()
    {
        // Only the infinite-mode total is reported here, with the same rounding.
        float totalScore = Singleton<MLPPlayerManager>.Instance.GetTotalScore(MLPGameMode.Infinite);
        ReportScore(System.Convert.ToInt64(totalScore));
    }

    private void CheckAchievement(GameObject obj)
    {
        Debug.Log("[MLPAchievementManager] Action started over: " + obj.name);

        // Only the first achievement whose GameObjectsNames lists this object's stripped name is
        // advanced.
        MLPAchievementData achievementToProcess = GetAchievement(obj);
        
        // Achievements that are already finished are skipped, so each one unlocks at most once per
        // Init.
        if(achievementToProcess != null && achievementToProcess.Current_Progress < achievementToProcess.Final_Progress)
        {
            string objName = (obj.name.Contains("(Clone)")) ? obj.name.Replace("(Clone)", string.Empty) : obj.name;

            // Achievements of the default type count every event, even repeated ones from the same
            // object. RECOLECT achievements count each distinct object name only once.
            if(achievementToProcess.Type == default(AchievementType) || (achievementToProcess.Type == AchievementType.RECOLECT && !achievementToProcess.Current_GameObjectsNames.Contains(objName)))
            {
                bool isTrixieTricks = achievementToProcess.ID == customAchievement_TrixieTricksID;
                bool trixieTricksAllowed = CanUnlockAchievement(achievementToProcess.ID);

                // Blocks progress only for little_magician, and only while canUnlockTrixieTricks
                // is false.
                if(!isTrixieTricks || (isTrixieTricks && trixieTricksAllowed))
                {
                    achievementToProcess.Current_Progress++;
                    // The stripped name is stored, as the check above reads it, so a clone counts once.
                    achievementToProcess.Current_GameObjectsNames.Add(objName);
                }
            }

            //Check to unlock Achievement
            if(achievementToProcess.Current_Progress >= achievementToProcess.Final_Progress)
            {
                // Example: Final_Progress is 3 and three distinct RECOLECT objects act. The third
                // raises Current_Progress to 3, and the achievement unlocks here in the same call.
                this.UnlockAchievment(achievementToProcess);
            }
        }
    }

    /// <summary>
    /// Determines if can unlock achievement.
    /// </summary>
    protected bool CanUnlockAchievement(string id)
    {
        // Every ID passes except little_magician after the cart has been used.
        bool result = true;

        // Custom rule for Trixie.
        if(id == customAchievement_TrixieTricksID && !this.canUnlockTrixieTricks)
        {
            result = false;
        }

        return result;
    }

    #endregion

    #region Methods for Data

    /// <summary>
    /// Gets the achievement from the achievementID.
    /// </summary>
    /// <returns>The achievement.</returns>
    /// <param name="achievementID">Achievement I.</param>
    public MLPAchievementData GetAchievement(string achievementID)
    {
        MLPAchievementData achievement = null;

        // Returns null for a null ID, a missing list or an empty list. Otherwise the first entry
        // with an equal ID wins.
        if(achievementID != null && this.CurrentAchievementsList != null && this.CurrentAchievementsList.Count > 0)
        {
            int i = 0;
            int iCount = CurrentAchievementsList.Count;
            for(bool found = false; i < iCount && !found; ++i)
            {
                MLPAchievementData currentData = CurrentAchievementsList[i];
                if(currentData.ID != null && currentData.ID.Equals(achievementID))
                {
                    achievement = currentData;
                    found = true;
                }
            }
        }
        return achievement;
    }

    /// <summary>
    /// Gets the achievement data from GO.
    /// </summary>
    /// <returns>The achievement.</returns>
    /// <param name="gameObject">Game object.</param>
    public MLPAchievementData GetAchievement(GameObject gameObject)
    {
        MLPAchievementData achievement = null;

        if(gameObject != null && this.CurrentAchievementsList != null && this.CurrentAchievementsList.Count > 0)
        {
            int i = 0;
            int iCount = CurrentAchievementsList.Count;
            for(bool foundGO = false; i < iCount && !foundGO; ++i)
            {
                MLPAchievementData currentData = CurrentAchievementsList[i];
                // The stripped name is the same for every entry, so each pass compares against the
                // same string.
                string objName = (gameObject.name.Contains("(Clone)")) ? gameObject.name.Replace("(Clone)", string.Empty) : gameObject.name;
                if(currentData.GameObjectsNames != null && currentData.GameObjectsNames.Contains(objName))
                {
                    achievement = currentData;
                    foundGO = true;
                }
            }
        }
        return achievement;
    }

    /// <summary>
    /// Unlock the specified achievement.
    /// </summary>
    /// <param name="achievement">Achievement.</param>
    public bool UnlockAchievment(MLPAchievementData achievement)
    {
        Debug.Log("[MLPAchievementManager] Unlocking Achievement: " + achievement.ID);

        // The report is sent only while logged in; the method returns true either way.
        if(achievementController != null && this.IsLogged)
        {
            achievementController.ReportAchievement(achievement, 100);
        }
        return true;
    }

    /// <summary>
    /// Reports the score to achievements provider.
    /// </summary>
    /// <param name="score">Score.</param>
    public void ReportScore(float score)
    {
        if(achievementController != null && this.IsLogged)
        {
            // The cast truncates, so 99.9 becomes 99.
            achievementController.ReportScore((long)score);
        }
    }

    public virtual bool IsEnabled()
    {
        bool result = false;
        // Only Enabled gives true; Undefined, the value before anything is stored, and Disabled
        // both give false.
        switch (AutoLogin)
        {
            case AutoLoginState.Enabled:
                result = true;
                break;

            case AutoLoginState.Undefined:
            case AutoLoginState.Disabled:
            default:
                result = false;
                break;
        }
        
        return result;
    }

    public string GetName(string achievementID)
    {
        // Matches on ID_Android rather than ID and returns the first matching entry's Name. An
        // unknown ID gives the empty string.
        foreach (var achievement in AchievementsList)
        {
            string achId = achievement.ID_Android;

            if(achievementID == achId)
            {
                return achievement.Name;
            }
        }

       return string.Empty;

    }

    #endregion

    #region Properties

    public AutoLoginState AutoLogin
    {
        get
        {
            // The stored int persists across sessions. When the key is absent, Undefined is
            // returned.
            return (AutoLoginState)PlayerPrefs.GetInt(PREF_AUTO_LOGIN, (int)AutoLoginState.Undefined);
        }

        set
        {
            PlayerPrefs.SetInt(PREF_AUTO_LOGIN, (int)value);
        }
    }

    #endregion

}
