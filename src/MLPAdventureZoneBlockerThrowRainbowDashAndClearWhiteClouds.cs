/*
 * A white-cloud blocker that also shows extra blocker objects and plays their animators when the
 * zone unlocks. It unlocks on its second OnEnable. The base class's delayed cloud animation and
 * this class's timed chain both start from UnlockZone. Every step is scheduled with Invoke by
 * method name, so renaming StartAnimationList or DismissBlockers would stop the chain.
 */
using UnityEngine;
using System.Collections.Generic;

public class MLPAdventureZoneBlockerThrowRainbowDashAndClearWhiteClouds : MLPAdventureZoneBlockerWhiteClouds {
	public List<GameObject> blokersToActivate;//Esto son los blockers si hay mas de uno en una zona
	public List<Animator> animatorsToPlay;//Esto son los animators para q se reproduzcan las animaciones
	public float offsetToStartOutAnimationList = 1f;
	public float timeToDismissList = 3f;

	/// <summary>
	/// Counts enables. The first OnEnable brings it to 1 and the second to 0, which unlocks. Later
	/// enables take it below zero, so the unlock is not repeated.
	/// </summary>
	private int enablesUntilUnlock = 2;

	public void OnEnable()
	{
		enablesUntilUnlock--;

		if(enablesUntilUnlock == 0)
		{
			UnlockZone();
		}
	}

	#region Overrides
	public override void Init (bool blocker = false, int zoneNumber = -1)
	{
		base.Init (blocker, zoneNumber);
	}
	
    public override void UnlockZone()
    {
		// Also schedules the base cloud animation after offsetToStartOutAnimation.
		base.UnlockZone();

		if (blokersToActivate != null) 
		{
			foreach(GameObject blocker in blokersToActivate)
			{
				if(blocker != null)
				{
					blocker.SetActive(true);
				}
			}
		}

		// With the defaults (1s, then 3s in StartAnimationList), the extra blockers are hidden 4
		// seconds after the unlock.
		Invoke ("StartAnimationList", offsetToStartOutAnimationList);
    }

    public void StartAnimationList ()
    {
		Invoke("DismissBlockers", timeToDismissList);

		if (animatorsToPlay != null) 
		{
			foreach(Animator animator in animatorsToPlay)
			{
				if(animator != null)
				{
					// Uses the same trigger name as the base class's cloud animator.
					animator.SetTrigger("ACTION_TRIGGER_1");
				}
			}
		}
    }

	#endregion
	public void DismissBlockers()
	{
				foreach(GameObject blocker in blokersToActivate)
				{
						if(blocker != null)
						{
							blocker.SetActive(false);
						}
				}
	}
}
