/*
 * Holds a Twitch user's id, display name and access token.
 */
namespace Game
{
	public class TwitchUserInfo
	{
		public string UserId { get; set; }
		public string DisplayName { get; set; }
		public string AccessToken { get; set; }
	}
}
