/// <summary>
/// The legal advice popup, which also asks the player's age.
/// </summary>
public class MLPUILegalAdvicePopUp : MLPUIManager
{
	#region Fields
	/// <summary>
	/// Set when the next legal advice popup must ask the age.
	/// </summary>
	public static bool ShowAgeGate;
	#endregion

	#region Public Methods
	/// <summary>
	/// The player agrees and gives an age: the agreement is saved, the age goes to the age gate and
	/// the popup closes.
	/// </summary>
	public void Agree(int age)
	{
		Singleton<MLPPlayerManager>.Instance.PlayerData.LegalAdviceAgreed = true;
		Singleton<MLPPlayerManager>.Instance.Save();
		Singleton<MLPAgeGateManager>.Instance.SubmitAge(age);
		ClosePopUp();
	}
	#endregion
}
