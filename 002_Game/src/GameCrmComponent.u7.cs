namespace Game
{
	public partial class GameCrmComponent
	{
		/// <summary>
		/// The string id of the starter packs' title for the player's tier, as the CRM's game
		/// parameters set it; null when they set none.
		/// </summary>
		public string GetStarterPackTierLocId() => GetParameter<string>(nameof(GetStarterPackTierLocId), null);
	}
}
