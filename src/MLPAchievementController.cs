using UnityEngine;
using System;

using UnityEngine.SocialPlatforms;

/// <summary>
/// Base controller whose virtual methods do nothing; each platform subclass overrides only what it
/// supports. The manager creates it as a child GameObject.
/// </summary>
public class MLPAchievementController : MonoBehaviour
{

    #region InspectorFields

    public string leaderboardName;
    public bool isActive;

    //--------------------------------------
    // INTERFACE
    //--------------------------------------

    protected static ILeaderboard m_Leaderboard;

    #endregion

    #region Methods

    /// <summary>
    /// Initializes this isntance
    /// </summary>
    public virtual void Init ()
    {
        // iOS leaderboard name by default; platform subclasses may overwrite it.
        leaderboardName = Singleton<MLPAchievementManager>.Instance.Set.LeaderboardName_IOS;
    }

    /// <summary>
    /// Realizes the login.
    /// </summary>
    public virtual void Login()
    {
       
    }

    /// <summary>
    /// Realizes the log out.
    /// </summary>
    public virtual void Logout()
    {
       
    }

    /// <summary>
    /// Reports score to achievements provider.
    /// </summary>
    /// <param name="score">Score.</param>
    public virtual void ReportScore(long score)
    {
    }

    /// <summary>
    /// Reports the achievement.
    /// </summary>
    /// <param name="achievement">Achievement.</param>
    /// <param name="progress">Progress.</param>
    public virtual void ReportAchievement(MLPAchievementData achievement, double progress)
    {
       
    }

    /// <summary>
    /// Shows the leaderboards.
    /// </summary>
    public virtual void ShowLeaderboards()
    {
       
    }

    /// <summary>
    /// Shows the achievements.
    /// </summary>
    public virtual void ShowAchievements()
    {
       
    }

    #endregion
}
