namespace Game
{
	public partial class TutorialComponent
	{
		/// <summary>
		/// Whether the server has the player's tutorial state (the profile says so once).
		/// </summary>
		public bool IsServerReady { get; private set; }

		public void OnServerReady()
		{
			IsServerReady = true;
		}

		/// <summary>
		/// Whether the profile's tutorial step is one the player is in: the tutorial runs and the
		/// profile names a step.
		/// </summary>
		public bool IsValideStep(string step)
		{
			return IsTutorialEnabled && !string.IsNullOrEmpty(step);
		}
	}
}
