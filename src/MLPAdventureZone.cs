/*
 * A map zone that knows how many levels it holds in the current chapter and can show or hide its
 * blocker object. InitNumLevels must run before NumLevels is read, or the getter logs an error.
 * UnlockZone is an empty hook for subclasses that animate the blocker away.
 */
using UnityEngine;

public class MLPAdventureZone : MonoBehaviour {
	public GameObject Blocker;

    private int numLevels;
    public int NumLevels
    {
        get
        {
            // Still returns the value after logging, so a caller that reads it too early gets
            // zero.
            if (numLevels <= 0)
            {
                Debug.LogError("this level does not have the levels initializated.");
            }
            return numLevels;
        }
        set
        {
            numLevels = value;
        }
    }
    protected int zoneNumber;
    /// <summary>
    /// With the default -1, nothing is stored and the level count stays unset.
    /// </summary>
    public void InitNumLevels(int zoneNumber = -1)
    {
        int currentChapter = Singleton<MLPMapUIManager>.Instance.CurrentChapter;
        if (zoneNumber >= 0)
        {
            this.zoneNumber = zoneNumber;
            this.NumLevels = MLPLevelManager.Instance.GetLevelsCountForZone(currentChapter, zoneNumber);
        }
    }
    /// <summary>
    /// true shows the blocker and false hides it. The zone number is not used here.
    /// </summary>
    public virtual void Init(bool blocker = false, int zoneNumber = -1)
    {
		if(Blocker != null)
		{
			Blocker.SetActive(blocker);
		}
    }
	public virtual void UnlockZone ()
    {
    }
    
    /// <summary>
    /// Depends only on the current chapter, so every zone returns the same value.
    /// </summary>
    public int AdventureFirstLevel()
    {

        int currentChapter = Singleton<MLPMapUIManager>.Instance.CurrentChapter;
        int levelIndex = MLPLevelManager.Instance.GetFirstLevelIndexForAdventure(currentChapter);
        return levelIndex;
    }
}
