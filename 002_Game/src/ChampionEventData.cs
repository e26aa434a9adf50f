namespace Game
{
	// A level of a champion event: the event's dungeon by name (its scenario is the event's
	// place among the open ones).
	public class ChampionEventData : LevelData
	{
		public string DungeonName { get; set; }
	}
}
