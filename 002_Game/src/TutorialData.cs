namespace Game
{
	/// <summary>
	/// One tutorial of the game: its id, the name the tracking reports it under, the tutorial
	/// that follows it (or its failure), its steps and, for a side step, what starts it.
	/// </summary>
	public class TutorialData
	{
		public string Id { get; set; }

		public string TrackingName { get; set; }

		public string NextId { get; set; }

		// The tutorial that follows a failure of this one.
		public string FailureId { get; set; }

		public string DebugName { get; set; }

		// The name of the steps' definition (TutorialDef) that the tutorial runs.
		public string TutorialDefName { get; set; }

		public string Icon { get; set; }

		public string Description { get; set; }

		// A side step's trigger: the screen whose opening starts it (with the menu condition of
		// that name, when one is set), or the level ("type/scenario/mission") whose defeat does.
		public string TriggerMenu { get; set; }

		public string TriggerLevel { get; set; }

		public TutorialDef TutorialDef { get; set; }
	}
}
