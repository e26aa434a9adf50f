using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.OnlinePlatform;

namespace Game
{
	/// <summary>
	/// The guild war's season on a clan's record: a season opens with registration, then a decoy
	/// period while the clans' defenses are seen, then the war in which matchups run.
	/// </summary>
	public partial class GuildwarInfo
	{
		public static readonly TimeSpan RegistrationLength = TimeSpan.FromDays(2);

		public static readonly TimeSpan DecoyLength = TimeSpan.FromDays(1);

		int CurrentSeason => profile?.GetCurrentEventIndex(PlayerProfileComponent.EventType.Guildwar) ?? -1;

		/// <summary>
		/// Registered for the season under way.
		/// </summary>
		public bool IsSeasonActive() => ActiveIndex == CurrentSeason && CurrentSeason >= 0 && DefBench != null && DefBench.Count > 0;

		public PlayerProfileComponent.GuildwarStatus GetStatus()
		{
			int season = CurrentSeason;
			if (season < 0 || profile == null)
				return PlayerProfileComponent.GuildwarStatus.Unregistration;
			PlayerProfileComponent.EventSeasonSchedule schedule = PlayerProfileComponent.EventSeasons[PlayerProfileComponent.EventType.Guildwar];
			DateTime start = schedule.First + TimeSpan.FromTicks(schedule.Length.Ticks * season) + schedule.MaintenanceLength;
			DateTime now = profile.GetServerTime();
			bool registered = IsSeasonActive();
			if (now < start + RegistrationLength)
				return registered ? PlayerProfileComponent.GuildwarStatus.DecoyPeriod : PlayerProfileComponent.GuildwarStatus.Registration;
			if (!registered)
				return PlayerProfileComponent.GuildwarStatus.Unregistration;
			if (now < start + RegistrationLength + DecoyLength)
				return PlayerProfileComponent.GuildwarStatus.DecoyPeriod;
			return MatchupInfo != null && MatchupInfo.MatchupId != 0 ? PlayerProfileComponent.GuildwarStatus.AfterMatchup : PlayerProfileComponent.GuildwarStatus.MatchmakingStarted;
		}

		/// <summary>
		/// Registers the clan's defenders for the season under way, with a full energy and no
		/// matchup yet.
		/// </summary>
		public void RegisterForSeason(List<string> bench)
		{
			ActiveIndex = CurrentSeason;
			DefBench = new List<string>(bench);
			BenchSeasonSize = bench.Count;
			NextOffBench = null;
			MatchupInfo = null;
			ActiveDefenseLog = null;
			Energy = MaxEnergy;
			Contributions = new Dictionary<string, int>();
		}

		public string GetClanLeaderboardId()
		{
			return profile?.CreateLeaderboardId(profile.CreateClanEventId(PlayerProfileComponent.EventType.Guildwar, ActiveIndex));
		}

		/// <summary>
		/// A clan registered for the season is disqualified when one of its defenders leaves it (or
		/// is the member being removed).
		/// </summary>
		public bool GW_CanBeDisqualified(Clan clan, string removed_fedid)
		{
			if (clan == null || !IsSeasonActive() || IsDisqualified())
				return false;
			return DefBench.Any(x => x == removed_fedid || !clan.Members.Any(m => (string)m.FedId == x));
		}
	}
}
