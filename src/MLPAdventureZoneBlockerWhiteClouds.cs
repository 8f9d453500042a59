/*
 * A zone whose blocker is cleared by an animation. UnlockZone waits offsetToStartOutAnimation,
 * then fires the blocker's animator trigger, and then hides the blocker after timeToDismiss. With
 * the defaults, the blocker disappears 3 seconds after UnlockZone.
 */
using UnityEngine;

public class MLPAdventureZoneBlockerWhiteClouds : MLPAdventureZone 
{
	public float offsetToStartOutAnimation = 1f;
	public float timeToDismiss = 2f;
	#region Overrides
	public override void Init (bool blocker = false, int zoneNumber = -1)
	{
		base.Init (blocker, zoneNumber);
	}
	
    public override void UnlockZone ()
    {
        Invoke ("StartUnlockZoneAnimation", offsetToStartOutAnimation);
    }

    public void StartUnlockZoneAnimation ()
    {
        if(Blocker != null)
        {
            // Only the first Animator found under the blocker is triggered.
            Animator blocker_anim = Blocker.GetComponentInChildren<Animator>();
            if (blocker_anim != null)
            {
                blocker_anim.SetTrigger("ACTION_TRIGGER_1");
				// The dismissal is scheduled only when an Animator exists. Without one, the
				// blocker stays visible.
				Invoke("DismissBlocker", timeToDismiss);
            }
        }
    }
	#endregion
	public void DismissBlocker()
	{
				Blocker.SetActive (false);
	}
}
