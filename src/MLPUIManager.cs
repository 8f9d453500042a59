using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A popup on screen. MLPPopUpManager shows it; closing plays out over a frame, as the close
/// animation would, and then dismisses it.
/// </summary>
public class MLPUIManager : MonoBehaviour
{
	#region Fields
	public MLPPopUpType PopUpType;

	/// <summary>
	/// Called once the close has played out, just before the popup is dismissed.
	/// </summary>
	public Action<MLPUIManager> AnimationFinishedCallback;
	#endregion

	#region Public Methods
	/// <summary>
	/// Closes the popup: on the next frame AnimationFinishedCallback runs and the popup is
	/// dismissed.
	/// </summary>
	public void ClosePopUp()
	{
		StartCoroutine(PlayClose());
	}

	/// <summary>
	/// Shows the portrait or the landscape popup, whichever fits the device's orientation.
	/// isModal is the caller's mark for a popup that must be answered; this plain view shows every
	/// popup the same way.
	/// </summary>
	public static void ShowCorrectPopUp(MLPPopUpType portrait, MLPPopUpType landscape, bool isModal = false)
	{
		bool isLandscape = Singleton<GM3OrientationManager>.Instance.CurrentOrientation == GM3ScreenOrientation.Landscape;
		Singleton<MLPPopUpManager>.Instance.ShowPopUp(isLandscape ? landscape : portrait);
	}
	#endregion

	#region Protected Methods
	protected IEnumerator PlayClose()
	{
		yield return null;

		if (AnimationFinishedCallback != null)
		{
			AnimationFinishedCallback(this);
		}
		Singleton<MLPPopUpManager>.Instance.DismissPopUp(this);
	}
	#endregion
}
