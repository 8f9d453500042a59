/// <summary>
/// The achievements auto login choice kept in PlayerPrefs. Undefined is -1, so a key never written
/// reads as Undefined.
/// </summary>
public enum AutoLoginState
{
	Undefined	= -1,
	Enabled		= 1,
	Disabled	= 2
}
