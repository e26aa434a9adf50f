namespace Game
{
	/// <summary>
	/// One tutorial of the game: its id, the name the tracking reports it under, and the tutorial
	/// that follows it.
	/// </summary>
	public class TutorialData
	{
		public string Id { get; set; }

		public string TrackingName { get; set; }

		public string NextId { get; set; }
	}
}
