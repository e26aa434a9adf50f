using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A live event of the game: what it does to a player's profile when it starts, once while it
	/// runs and when it finishes. The kinds of event override the steps they need.
	/// </summary>
	public class GameTimeLimitedEvent : TimeLimitedEvent
	{
		public virtual bool Validate(PlayerProfileComponent profile)
		{
			return true;
		}

		public virtual void ApplyOnStart(PlayerProfileComponent profile)
		{
		}

		public virtual void UpdateOnce(PlayerProfileComponent profile)
		{
		}

		// The event is over for this player: it leaves the profile's events.
		public virtual void CleanOnFinish(PlayerProfileComponent profile)
		{
			profile.CachedGameTimeLimitedEvents.RemoveAll(x => x.Id == Id);
		}
	}
}
