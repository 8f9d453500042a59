using System;
using UnityEngine;

/// <summary>
/// An element of the map the player can tap.
/// </summary>
public class MLPMapInteractableElement : MonoBehaviour
{
	#region Events
	public static event Action<GameObject> OnActionStarted;
	#endregion

	#region Unity Callbacks
	void OnMouseDown()
	{
		if (OnActionStarted != null)
		{
			OnActionStarted(gameObject);
		}
	}
	#endregion
}
