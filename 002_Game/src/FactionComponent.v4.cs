namespace Game
{
	public partial class FactionComponent
	{
		/// <summary>
		/// Whether this faction fights the player: neither the player's own or allied faction nor a
		/// neutral one (the MOBA HUD marks the damage such a faction takes).
		/// </summary>
		public bool IsEnemyTowardsPlayer() => !IsAllyWithPlayer() && !Neutral;
	}
}
