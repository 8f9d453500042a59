/*
 * Sets up an adventure map from the zone components under this object. On Start it collects the
 * zones and gives each its level count, because GetCurrentZone adds those counts up. It then works
 * out which zone the player's next level falls in and shows or hides each zone's blocker from that
 * result. After that it loads the bubble and animated-element prefabs from Resources, one per
 * frame, and parents them here. InitBases separately places a map base under each child of the
 * icons prefab and numbers each one with a level ID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MLPAdventureConfiguration : MonoBehaviour 
{
	#region Public Properties
	
	public MLPAdventureZone[] AdventureZones;
	public int CurrentZone;
	
	#region for Instantiate Prefab
	public string FillTextBubblesPrefab;
	public string AnimatedElementsPrefab;
	#endregion
	
	#region Bases
	
	public MLPMapBase MapBasePrefab;
	public Transform BaseIconsPrefab;
	#endregion
	
	/// <summary>
	/// -1 turns this off. Any other value keeps the blockers hidden on zones below this index, even
	/// ahead of the player's progress.
	/// </summary>
	public int InitialAvaiableZones = -1;
	/// <summary>
	/// Level ID given to the first base in InitBases. Later bases count up from it.
	/// </summary>
	public int FirstLevelNumber = 1;
	#endregion
	
	void Start () 
	{
		// GetComponentsInChildren also returns a zone on this object itself, if there is one.
		AdventureZones = GetComponentsInChildren<MLPAdventureZone>();
		InitZones();
		InstantiatePrefabs();
	}
	
	#region Public Methods

    private void InitZones()
    {

        // This pass must come before GetCurrentZone, which sums NumLevels. Without it, every zone
        // would log an error and count zero levels.
        for (int i = 0, count = AdventureZones.Length; i < count; i++)
        {
            AdventureZones[i].InitNumLevels(i);
        }
        // GetCurrentZone returns the zone count when the player is past every zone, so in that
        // case every blocker is hidden.
        CurrentZone = GetCurrentZone();

        for (int i = 0, count = AdventureZones.Length; i < count; ++i)

        {

            // Check if the Blocker has to be visible
            if (i <= CurrentZone || (InitialAvaiableZones != -1 && i < InitialAvaiableZones))
            {
                // Init(false) hides the blocker: the zone is reached or open from the start.
                // Init(true) shows it.
                AdventureZones[i].Init(false, i);
            }
            else
            {
                AdventureZones[i].Init(true, i);
            }
        }
    }

    public int GetCurrentZone()
	{
		// Walks the zones with a running last-level ID that starts just before the first level.
		// The result is the index of the first zone whose last level is at or after the next
		// level. Example: first level 1 and zones of 10 and 15 levels give bounds 10 and 25, so
		// next level 12 gives zone 1.
		int nextLevelId = Singleton<MLPPlayerManager>.Instance.GetNextLevelId();
		int zoneCount =  0;
		if(AdventureZones.Length > 0)
		{
			int i = 0;
			// Every zone's AdventureFirstLevel reads the same chapter, so zone 0 serves as the
			// start for all of them.
			int adventureMaxLevel = AdventureZones[0].AdventureFirstLevel()-1;				
			for (i = 0; i < AdventureZones.Length; i++) 
			{
				
				adventureMaxLevel += AdventureZones[i].NumLevels;
				if(nextLevelId <= adventureMaxLevel)
				{
					return zoneCount;
				}
				zoneCount++;
			}
			
			// The loop only ends here if the next level is past every zone. zoneCount then equals
			// the zone count, one past the last index (next level 30 in the example above gives
			// 2).
			if(nextLevelId >= adventureMaxLevel)
			{
				return zoneCount;
			}
		}
		// Reached only when there are no zones.
		return 0;
	}
	#endregion

	#region Bases
	public void InitBases()
	{
		if(MapBasePrefab != null && BaseIconsPrefab != null)
		{
			Transform basesParent = Instantiate(BaseIconsPrefab);
			basesParent.parent = transform;
			basesParent.localPosition = Vector3.zero;

			// The array starts with basesParent itself, so the loop starts at 1 and covers every
			// descendant in depth-first order.
			Transform[] BaseIconsTransforms = basesParent.GetComponentsInChildren<Transform>();

			for(int i = 1; i < BaseIconsTransforms.Length; ++i)
			{
				Transform pTransform = BaseIconsTransforms[i];
				
				MLPMapBase mapBase = Instantiate(MapBasePrefab);
				mapBase.transform.parent = pTransform;
				mapBase.transform.rotation = pTransform.transform.rotation;
				mapBase.transform.localPosition = Vector3.zero;
				mapBase.transform.localScale = Vector3.one;
				// The first child (i = 1) gets FirstLevelNumber, and each later child gets one
				// more.
				mapBase.SetLevelID(i + FirstLevelNumber - 1);
			}
		}
	}
	#endregion

	#region Prefabs
	protected void InstantiatePrefabs()
	{
		StartCoroutine(LoadPrefabCoroutine(
			new List<string>(){
				"Adventures/FillTextBubbles/"+FillTextBubblesPrefab,
				"Adventures/Animated/"+AnimatedElementsPrefab,
			} 
		));
	}
	
	/// <summary>
	/// Loads the paths one after another, waiting at least one frame between them, and leaves the
	/// prefab instances at local zero under this object.
	/// </summary>
	protected IEnumerator LoadPrefabCoroutine(List<string> prefabPaths)
	{
		// Wait for Other resources to load
		yield return null;
		if(prefabPaths != null && prefabPaths.Count > 0)
		{
			foreach(string prefabPath in prefabPaths)
			{
				if(!string.IsNullOrEmpty(prefabPath))
				{
					ResourceRequest req = Resources.LoadAsync(prefabPath);
					// LoadAsync finishes over later frames, so the coroutine yields until the
					// request is done before it reads the asset.
					while(!req.isDone)
					{
						yield return null;
					}
					
					// An empty name or one naming no resource loads nothing, and is skipped.
					if(req.asset != null)
					{
						// The cast requires the loaded asset to be a GameObject.
						GameObject prefabInstance = (GameObject) Instantiate(req.asset);
						prefabInstance.transform.parent = transform;
						prefabInstance.transform.localPosition = Vector3.zero;
					}
				}
				yield return null;
			}
		}
		yield return null;
	}
	#endregion
	
	#region Sound
	/// <summary>
	/// Registers the sounds.
	/// </summary>
	public virtual void RegisterSounds()
    {}
	
	public virtual void PlaySoundEffect(AudioClip clip)
	{}
	#endregion
}
