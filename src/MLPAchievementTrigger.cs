/*
 * Raises a static event carrying this trigger's own GameObject, not the collider's, whenever any
 * 2D collider enters it.
 */
using UnityEngine;
using System;

public class MLPAchievementTrigger : MonoBehaviour
{

    #region Events

    public static event Action<GameObject> OnGameOnbjectTriggerEnter;

    #endregion

    #region Unity Callbacks

    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
        if(OnGameOnbjectTriggerEnter != null)
        {
            OnGameOnbjectTriggerEnter(this.gameObject);
        }
    }

    #endregion

}
