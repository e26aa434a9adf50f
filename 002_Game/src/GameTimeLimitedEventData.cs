namespace Game
{
	/// <summary>
	/// A live event as a player's profile keeps it: the event, and whether it was applied to the
	/// profile (an event that has not started yet waits unapplied).
	/// </summary>
	public class GameTimeLimitedEventData
	{
		public GameTimeLimitedEventData()
		{
		}

		public GameTimeLimitedEventData(GameTimeLimitedEvent timeLimitedEvent)
		{
			Id = timeLimitedEvent.Id;
			Event = timeLimitedEvent;
		}

		public string Id { get; set; }
		public GameTimeLimitedEvent Event { get; set; }
		public bool IsProcessed { get; set; }
		// An event that the profile made itself, not one of the live events.
		public bool IsLocal { get; set; }

		public void ApplyOnStart(PlayerProfileComponent profile)
		{
			if (Event.IsInProgress(profile.World))
			{
				Event.ApplyOnStart(profile);
				IsProcessed = true;
			}
		}

		public void CleanOnFinish(PlayerProfileComponent profile)
		{
			Event.CleanOnFinish(profile);
		}
	}
}
