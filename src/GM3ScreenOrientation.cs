/// <summary>
/// How the device is held, as GM3OrientationManager reads it from the screen.
/// </summary>
public enum GM3ScreenOrientation
{
	Portrait,
	Landscape
}
