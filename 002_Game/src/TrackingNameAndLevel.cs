namespace Game
{
	// An item as the tracking names it, with its level, star and how many of it a transaction
	// took.
	public class TrackingNameAndLevel
	{
		public string TrackingName { get; set; }
		public int Level { get; set; }
		public int Star { get; set; }
		public int Amount { get; set; }
	}
}
