namespace Game
{
	public partial class GameCrmComponent
	{
		/// <summary>
		/// A setting of the social hub's hero replacement (RepId, ExemptRepId, Outfit), for the player's own hero or for the others'; null when the config sets none.
		/// </summary>
		public string GetSocialHubReplacement(bool isPlayer, string key) => GetParameter("SocialHubReplacement", isPlayer ? "Player" : "Others", key, (string)null);
	}
}
