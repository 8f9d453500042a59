using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows popups, each as a GameObject named after its type, and dismisses them.
/// </summary>
public class MLPPopUpManager : Singleton<MLPPopUpManager>
{
	#region Fields
	protected List<MLPUIManager> openPopUps = new List<MLPUIManager>();
	#endregion

	#region Events
	/// <summary>
	/// Raised when a popup has closed, before it is destroyed.
	/// </summary>
	public static event Action<MLPUIManager> OnPopUpDismissed;
	#endregion

	#region Public Methods
	public MLPUIManager ShowPopUp(MLPPopUpType type)
	{
		GameObject popUpObject = new GameObject(type.ToString());
		MLPUIManager popUp;
		if (type == MLPPopUpType.LegalAdvice || type == MLPPopUpType.LegalAdviceLandscape)
		{
			popUp = popUpObject.AddComponent<MLPUILegalAdvicePopUp>();
		}
		else
		{
			popUp = popUpObject.AddComponent<MLPUIManager>();
		}
		popUp.PopUpType = type;
		openPopUps.Add(popUp);
		return popUp;
	}

	/// <summary>
	/// The open popup of that type, or null.
	/// </summary>
	public MLPUIManager GetPreviousPopUp(MLPPopUpType type)
	{
		return openPopUps.FindLast(popUp => popUp != null && popUp.PopUpType == type);
	}

	public void DismissPopUp(MLPUIManager popUp)
	{
		openPopUps.Remove(popUp);
		if (OnPopUpDismissed != null)
		{
			OnPopUpDismissed(popUp);
		}
		Destroy(popUp.gameObject);
	}
	#endregion
}
