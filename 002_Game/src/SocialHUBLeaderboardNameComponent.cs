using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The name tag of a leaderboard player's hero in the social hub; shown while the component is enabled.
	/// </summary>
	public class SocialHUBLeaderboardNameComponent : Component
	{
		public SocialHUBLeaderboardNameComponent(string playerName)
		{
			PlayerName = playerName;
		}

		public string PlayerName { get; set; }
	}
}
