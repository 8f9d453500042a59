/// <summary>
/// The legal advice's link state; the splash clears it on every launch.
/// </summary>
public class MLPLegalAdviceManager : Singleton<MLPLegalAdviceManager>
{
	#region Fields
	/// <summary>
	/// Whether the legal advice's link has been shown.
	/// </summary>
	public bool IsLinkShowed;
	#endregion
}
