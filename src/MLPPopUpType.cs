/// <summary>
/// The popups the game shows through MLPPopUpManager.
/// </summary>
public enum MLPPopUpType
{
	Test,
	BuyCoinsPortrait,
	BuyCoinsLandscape,
	LegalAdvice,
	LegalAdviceLandscape,
	ConfigLoaded
}
