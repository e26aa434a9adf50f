namespace Game
{
	/// <summary>
	/// Names a level to start: its kind, scenario, mission and difficulty, and the level file that
	/// the start switches to.
	/// </summary>
	public class LevelDescriptor
	{
		public LevelType LevelType { get; set; }
		public string Scenario { get; set; }
		public string Mission { get; set; }
		public Difficulty Difficulty { get; set; }
		public string LevelPath { get; set; }
	}
}
