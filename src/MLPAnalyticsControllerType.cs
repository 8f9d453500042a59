/// <summary>
/// The tracking services MLPAnalyticsManager keeps one controller for.
/// </summary>
public enum MLPAnalyticsControllerType
{
	Flurry,
	Kochava,
	Facebook,
	DFP,
	Localytics
}
