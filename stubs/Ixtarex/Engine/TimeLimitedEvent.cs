// Stand-in for the engine runtime's live events: an event of the online platform's calendar, with
// its dates and priority, read from the platform's social event and its template.
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	public class TimeLimitedEvent
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public DateTime StartDate { get; set; }
		public DateTime EndDate { get; set; }
		public int Priority { get; set; }
		public int Revision { get; set; }
		public string LeaderboardId { get; set; }
		public List<SocialEvent.TournamentRewards> LeaderboardRewards { get; set; } = new List<SocialEvent.TournamentRewards>();
		public bool HasLeaderboard => !string.IsNullOrEmpty(LeaderboardId);

		public virtual bool Initialize(SocialEvent osirisEvent, int priority, JObject template)
		{
			Id = osirisEvent.Id;
			Name = osirisEvent.Name;
			StartDate = osirisEvent.StartDate;
			EndDate = osirisEvent.EndDate;
			Priority = priority;
			Revision = osirisEvent.Revision;
			LeaderboardId = osirisEvent.LeaderboardId;
			LeaderboardRewards = osirisEvent.LeaderboardRewards ?? new List<SocialEvent.TournamentRewards>();
			return true;
		}

		public bool IsInProgress(World world)
		{
			DateTime now = world.GetWorldServerTime();
			return now >= StartDate && now < EndDate;
		}

		public bool IsStarted(World world)
		{
			return world.GetWorldServerTime() >= StartDate;
		}

		public bool IsFinished(World world)
		{
			return world.GetWorldServerTime() >= EndDate;
		}

		// A template field holds its value as a list of labelled entries; this reads the first label.
		protected static T GetLabel<T>(JObject template, string key, T defaultValue = default(T))
		{
			JToken label = (template?[key]?["value"] as JArray)?.FirstOrDefault()?["label"];
			return label == null ? defaultValue : label.ToObject<T>();
		}

		// A reward entry of a template: the item's label and its quantity.
		protected static KeyValuePair<string, int> GetReward(JToken reward)
		{
			JObject entry = reward as JObject;
			return new KeyValuePair<string, int>(GetLabel<string>(entry, "item"), entry?["qty"]?.ToObject<int>() ?? 0);
		}
	}
}
