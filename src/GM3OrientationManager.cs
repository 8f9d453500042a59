/*
 * Reads whether the screen is wider than tall once in Awake, then every frame in Update; when the
 * reading differs from CurrentOrientation it stores it and raises OnOrientationChanged, so
 * listeners hear only changes.
 */
using System;
using UnityEngine;

/// <summary>
/// Follows how the device is held, from the screen's width and height.
/// </summary>
public class GM3OrientationManager : Singleton<GM3OrientationManager>
{
	#region Fields
	public GM3ScreenOrientation CurrentOrientation;
	#endregion

	#region Events
	public event Action<GM3ScreenOrientation> OnOrientationChanged;
	#endregion

	#region Unity Callbacks
	void Awake()
	{
		CurrentOrientation = ReadOrientation();
	}

	void Update()
	{
		GM3ScreenOrientation orientation = ReadOrientation();
		if (orientation != CurrentOrientation)
		{
			CurrentOrientation = orientation;
			if (OnOrientationChanged != null)
			{
				OnOrientationChanged(orientation);
			}
		}
	}
	#endregion

	#region Protected Methods
	protected static GM3ScreenOrientation ReadOrientation()
	{
		// A square screen, with width equal to height, counts as Portrait.
		return Screen.width > Screen.height ? GM3ScreenOrientation.Landscape : GM3ScreenOrientation.Portrait;
	}
	#endregion
}
