/// <summary>
/// The A/B tests the game runs.
/// </summary>
public enum MLPABTest
{
	/// <summary>
	/// Which price the first coin pack shows: Coins_Pack_01_a, or Coins_Pack_01_b at 1.99.
	/// </summary>
	USER_199
}
