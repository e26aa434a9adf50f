namespace Game
{
	public partial class HudComponent
	{
		public partial class ResultScreenEventArgs
		{
			/// <summary>The mission's result as the game keeps it (the HUD tells a cancelled tutorial from an ended event by it).</summary>
			public MissionResult.Status MissionStatus { get; set; }

			/// <summary>The fight's event ended before its result could count.</summary>
			public bool IsEventOver => MissionStatus == MissionResult.Status.EventOver;

			/// <summary>The rounds the player completed (the result screen shows them).</summary>
			public int CompletedRounds { get; set; }
		}
	}
}
