// Stand-in for Google Play Games: configuring and activating the platform leaves
// UnityEngine.Social with its local user, who signs in at once.
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
		}
	}
}

namespace GooglePlayGames
{
	public static class PlayGamesPlatform
	{
		public static void InitializeInstance(PlayGamesClientConfiguration configuration) { }
		public static void Activate() { }
	}
}
