namespace Game
{
	public partial class GameCrmComponent
	{
		/// <summary>
		/// The story board (a scenario id) whose Normal level unlocks auto-replay on the team
		/// selection (a CRM game parameter); empty, no such board, when the CRM sets none.
		/// </summary>
		public string GetAutoReplayUnlockBoard() => GetParameter(nameof(GetAutoReplayUnlockBoard), string.Empty);
	}
}
