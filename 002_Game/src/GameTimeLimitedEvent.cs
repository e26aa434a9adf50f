using System;
using Ixtarex.Engine;
using Newtonsoft.Json.Linq;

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

		/// <summary>
		/// A field of the template by the member's name, in any case: a plain value, or a labelled
		/// one as the calendar's templates hold them.
		/// </summary>
		protected static T Field<T>(JObject template, string name)
		{
			JToken token = template.GetValue(name, StringComparison.OrdinalIgnoreCase);
			if (token == null || token.Type == JTokenType.Null)
				return default(T);
			if (token is JObject labelled && labelled["value"] is JArray)
				return GetLabel<T>(template, ((JProperty)token.Parent).Name);
			return token.ToObject<T>();
		}

		// The event is over for this player: it leaves the profile's events.
		public virtual void CleanOnFinish(PlayerProfileComponent profile)
		{
			profile.CachedGameTimeLimitedEvents.RemoveAll(x => x.Id == Id);
		}
	}
}
