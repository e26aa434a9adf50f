namespace Game
{
	// The CRM's switches the solo, dungeon and team selection screens read: whether speed stones
	// (the rush of a cleared level) and continuous play (replaying a level on its own) are offered.
	public partial class GameCrmComponent
	{
		public bool AreSpeedStonesActive() => GetParameter(nameof(AreSpeedStonesActive), false);

		public bool IsContinuosPlayActive() => GetParameter(nameof(IsContinuosPlayActive), false);
	}
}
