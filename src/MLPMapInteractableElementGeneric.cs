using System;
using UnityEngine;

/// <summary>
/// An element of the map that tells when it is destroyed.
/// </summary>
public class MLPMapInteractableElementGeneric : MonoBehaviour
{
	#region Events
	public static event Action<MLPMapInteractableElementGeneric> OnDestroyedObject;
	#endregion

	#region Unity Callbacks
	void OnDestroy()
	{
		if (OnDestroyedObject != null)
		{
			OnDestroyedObject(this);
		}
	}
	#endregion
}
