namespace Game
{
	public partial class GameCrmComponent
	{
		/// <summary>
		/// The seconds a result screen counts down before an auto-replay goes on (a CRM game
		/// parameter); -1, no count-down, when the CRM sets none.
		/// </summary>
		public int GetAutoReplaySeconds() => GetParameter(nameof(GetAutoReplaySeconds), -1);

		/// <summary>
		/// The seconds the reward screen stays during an auto-replay before it closes (a CRM game
		/// parameter); -1, no count-down, when the CRM sets none.
		/// </summary>
		public int GetRewardScreenSeconds() => GetParameter(nameof(GetRewardScreenSeconds), -1);
	}
}
