// Stand-in for the Google Play Games plugin: the client configuration and its builder.
namespace GooglePlayGames.BasicApi
{
	/// <summary>
	/// The client configuration; the game asks for none of its options.
	/// </summary>
	public struct PlayGamesClientConfiguration
	{
		/// <summary>
		/// Builds a default configuration.
		/// </summary>
		public class Builder
		{
			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration();
			}
		}
	}
}
