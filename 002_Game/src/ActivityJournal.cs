using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
	/// <summary>
	/// A card of the activity journal: what it shows, until when, and the dungeon it opens (by its
	/// scenario's place among the open ones).
	/// </summary>
	public class ActivityJournalEventInfo
	{
		public ActivityJournalType Type { get; set; }
		public DateTime Expiration { get; set; }
		public int? DailyDungeon { get; set; }
	}

	/// <summary>
	/// What the activity journal shows the player now: the champion event open today (main
	/// section), the dungeon open today (today section), a running exclusive summon
	/// (announcement), and the player's friends by arena score.
	/// </summary>
	public static class ActivityJournal
	{
		// Today's cards last until the server's next day.
		static DateTime EndOfToday(PlayerProfileComponent profile) => profile.GetServerTime().Date.AddDays(1);

		static ActivityJournalEventInfo Today(PlayerProfileComponent profile, ActivityJournalType type, List<int> open)
		{
			if (open == null || open.Count == 0)
				return null;
			return new ActivityJournalEventInfo { Type = type, Expiration = EndOfToday(profile), DailyDungeon = open[0] };
		}

		public static ActivityJournalEventInfo GetMainSectionEvent(PlayerProfileComponent profile)
		{
			MissionComponent missions = profile?.World.GetGlobalComponent<MissionComponent>();
			return missions == null ? null : Today(profile, ActivityJournalType.ChampionEvent, missions.GetTodayActiveChampionEventScenario(profile));
		}

		public static ActivityJournalEventInfo GetTodaySectionEvent(PlayerProfileComponent profile)
		{
			MissionComponent missions = profile?.World.GetGlobalComponent<MissionComponent>();
			return missions == null ? null : Today(profile, ActivityJournalType.DailyElementalDungeon, missions.GetTodayActiveDungeonScenario(profile));
		}

		public static ActivityJournalEventInfo GetAnnouncementSectionEvent(PlayerProfileComponent profile)
		{
			var summon = profile?.CachedGameTimeLimitedEvents
				.Select(x => x.Event)
				.OfType<TimeLimitedExclusiveSummon>()
				.Where(x => x.IsInProgress(profile.World))
				.OrderBy(x => x.Priority)
				.FirstOrDefault();
			return summon == null ? null : new ActivityJournalEventInfo { Type = ActivityJournalType.ExoticSummon, Expiration = summon.EndDate };
		}

		public static List<SocialDataObject> GetTopArenaFriends(PlayerProfileComponent profile)
		{
			GameSocialComponent social = profile?.World.Social?.GetUserComponent<GameSocialComponent>(profile.FedId);
			if (social == null)
				return new List<SocialDataObject>();
			return social.SocialData
				.Where(x => x.Type == SocialConnectionType.Friend && x.ArenaScore.HasValue)
				.OrderByDescending(x => x.ArenaScore.Value)
				.ToList();
		}
	}
}
