/// <summary>
/// The social networks MLPSocialManager talks to.
/// </summary>
public enum MLPSocialNetwork
{
	Facebook
}
