namespace Game
{
	// A level of a dungeon: the dungeon it belongs to by name (its scenario is the dungeon's
	// place among the open ones).
	public class DungeonData : LevelData
	{
		public string DungeonName { get; set; }
	}
}
