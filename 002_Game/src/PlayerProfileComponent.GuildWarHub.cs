using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Util;
using Newtonsoft.Json;

namespace Game
{
	// The profile's requests in the forms the screens call them (with a callback, or as a task):
	// achievements, votes, the daily calendars, another player's profile, the guild war's record,
	// its phases and energy, and the developers' resets.
	public partial class PlayerProfileComponent
	{
		async Task AnswerWithTimeout<T>(Task<T> request, Action<T> callback, Func<T> onTimeout) where T : UserInterfaceRequestResponse
		{
			T response;
			try
			{
				response = await request;
			}
			catch (OperationCanceledException)
			{
				response = onTimeout();
				response.SetTimeout(false);
			}
			callback?.Invoke(response);
		}

		public void PostHeroVote(string heroId, HeroVote vote, Action<VoteResult> callback)
		{
			MoreAsync.FireAndForgetTask(AnswerWithTimeout(HeroVoteRequest(World.CancellationToken, heroId, vote), callback, () => new VoteResult()));
		}

		public Task GetAllNextDailyLoginRewardTask(CancellationToken ct, Action<CalendarResult> callback)
		{
			return AnswerWithTimeout(GetAllNextDailyLoginRewardRequest(ct), callback, () => new CalendarResult());
		}

		/// <summary>
		/// Another player's profile card (its heroes, ranks, clan), as the matcher reads it.
		/// </summary>
		public class GetPlayerProfileResponse : UserInterfaceRequestResponse
		{
			public MatcherComponent.MatcherPlayerProfileItem PlayerProfile { get; set; }
		}

		public void GetPlayerProfile(string fedId, Action<GetPlayerProfileResponse> callback)
		{
			MoreAsync.FireAndForgetTask(GetPlayerProfileTask(World.CancellationToken, fedId, callback));
		}

		async Task GetPlayerProfileTask(CancellationToken ct, string fedId, Action<GetPlayerProfileResponse> callback)
		{
			GetPlayerProfileResponse response = new GetPlayerProfileResponse();
			try
			{
				response.PlayerProfile = await GetPlayerProfileBasedOnConfigAsync(fedId, ct);
				if (response.PlayerProfile == null)
					response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
			}
			catch (OperationCanceledException)
			{
				response.SetTimeout(false);
			}
			callback?.Invoke(response);
		}

		#region Guild war
		/// <summary>
		/// The guild war's record read again from the server; WasGuildwarUpdated when it changed.
		/// </summary>
		public class GetGuildwarDataResponse : UserInterfaceRequestResponse
		{
			public bool WasGuildwarUpdated { get; set; }
		}

		public async Task<GetGuildwarDataResponse> GetGuildwarDataTask()
		{
			GetGuildwarDataResponse response = new GetGuildwarDataResponse();
			try
			{
				string before = JsonConvert.SerializeObject(GuildwarRecord);
				response = await GetGuildwarDataRequest(World.CancellationToken);
				if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
				{
					GW_SetGuildwarDataOutdated(false);
					response.WasGuildwarUpdated = response.WasGuildwarUpdated || before != JsonConvert.SerializeObject(GuildwarRecord);
					if (response.WasGuildwarUpdated)
						OnGuildwarUpdated?.Invoke();
				}
			}
			catch (OperationCanceledException)
			{
				response.SetTimeout(false);
			}
			return response;
		}

		public async Task<GetGuildwarDataResponse> GetGuildwarDataRequest(CancellationToken ct)
		{
			RemoteRequestContext remoteCall = this.RemoteRequest();
			if (remoteCall.ShouldInvoke)
			{
				return (GetGuildwarDataResponse)await remoteCall.InvokeAsync(ct);
			}
			GetGuildwarDataResponse response = new GetGuildwarDataResponse();
			string before = JsonConvert.SerializeObject(GuildwarRecord);
			GuildwarInfo info = await GetGuildwarInfoServer();
			ct.ThrowIfCancellationRequested();
			if (info == null)
				SetGuildwarInfoServer(null);
			response.WasGuildwarUpdated = before != JsonConvert.SerializeObject(GuildwarRecord);
			return response;
		}

		/// <summary>
		/// When the guild war's phase under way ends (registration, the decoy period, the war);
		/// the season's end without one.
		/// </summary>
		public DateTime GuildwarStatusEndDate
		{
			get
			{
				int season = GetCurrentEventIndex(EventType.Guildwar);
				EventSeasonSchedule schedule = EventSeasons[EventType.Guildwar];
				DateTime seasonStart = schedule.First + TimeSpan.FromTicks(schedule.Length.Ticks * Math.Max(0, season));
				DateTime start = seasonStart + schedule.MaintenanceLength;
				switch (GuildwarEventStatus)
				{
					case GuildwarStatus.Registration:
						return start + GuildwarInfo.RegistrationLength;
					case GuildwarStatus.DecoyPeriod:
						return start + GuildwarInfo.RegistrationLength + GuildwarInfo.DecoyLength;
					default:
						return seasonStart + schedule.Length;
				}
			}
		}

		/// <summary>
		/// When the clan's next automatic matchup may start: at the end of the matchup under way,
		/// now without one; never (MinValue) when the automatic matchups are off.
		/// </summary>
		public DateTime GW_GetNextAutomatchupTime()
		{
			GuildwarInfo info = GetGuildwarInfo();
			if (info == null || !info.IsAutoMatchupEnabled())
				return DateTime.MinValue;
			return info.IsMatchupActive() ? info.MatchupInfo.MatchupEndDate : GetServerTime();
		}

		/// <summary>
		/// The disqualification warning shows while the season the clan was disqualified in runs.
		/// </summary>
		public bool GW_ShowDsqWarning() => GW_IsDisqualified() && GuildwarEventStatus != GuildwarStatus.Unregistration;

		// The seconds between two writs of war (the "WritOfWar" energy's refill).
		public int GW_GetEnergyRefillRate() => (int)(GetEnergy("WritOfWar")?.GetRefillIntervalInSeconds() ?? 0);

		/// <summary>
		/// Where the writs' refill counts from: the last time the clan's energy was full or spent.
		/// </summary>
		public DateTime GW_GetEnergyRefillDate() => GetGuildwarInfo()?.EnergyRefillDate ?? GetServerTime();

		/// <summary>
		/// The league row of the guild war's rewards a clan rank falls in (-1 unranked): the first
		/// league whose highest rank the rank reaches, else the last one.
		/// </summary>
		public int GW_GetRewardListIndex(int rank, int totalEntries)
		{
			if (rank <= 0 || totalEntries <= 0)
				return -1;
			List<ArenaTableComponent.LeagueInfo> leagues = World.GetGlobalComponent<ArenaTableComponent>()?.GetLeagueDefinitions(EventType.Guildwar);
			if (leagues == null || leagues.Count == 0)
				return -1;
			int index = leagues.FindIndex(x => x.MinimumRank > 0 && rank <= x.MinimumRank);
			return index >= 0 ? index : leagues.Count - 1;
		}

		/// <summary>
		/// The war tokens the clan won so far this season (all its members' contributions).
		/// </summary>
		public int GW_GetSeasonExpectedReward() => GetGuildwarInfo()?.Contributions?.Values.Sum() ?? 0;

		/// <summary>
		/// Developer's: writs of war for the clan (and the record read again).
		/// </summary>
		public async Task<bool> GW_GiveEnergyCheatTask(int amount)
		{
			bool given = await GW_GiveEnergyCheatRequest(amount);
			if (given)
				GW_SetGuildwarDataOutdated(true);
			return given;
		}

		/// <summary>
		/// Developer's: the player's guild war record in a pop-up of the HUD.
		/// </summary>
		public static void GW_ShowInfoCheat(string title, string text)
		{
			World world = GameApplication.Instance?.World;
			PlayerProfileComponent profile = world?.GetProfile();
			GuildwarInfo info = profile?.GetGuildwarInfo();
			string message = text ?? string.Empty;
			if (info != null)
			{
				message += string.Format("\nstatus: {0}\nenergy: {1}/{2}\nmatchup: {3}\nauto: {4}\ndisqualified: {5}",
					profile.GuildwarEventStatus, info.GetEnergy(), GuildwarInfo.MaxEnergy, info.MatchupInfo?.MatchupId ?? 0, info.IsAutoMatchupEnabled(), info.IsDisqualified());
			}
			world?.GetGlobalComponent<HudComponent>()?.OnShowDebugPopup?.Invoke(title, message, true, null);
		}

		// Developer's: the guardians back to their first levels and no skills.
		public Task<UserInterfaceRequestResponse> DebugResetAttackGuardianTask() => DebugResetGuardianRequest(World.CancellationToken, true);

		public Task<UserInterfaceRequestResponse> DebugResetDefenseGuardianTask() => DebugResetGuardianRequest(World.CancellationToken, false);

		public async Task<UserInterfaceRequestResponse> DebugResetGuardianRequest(CancellationToken ct, bool attack)
		{
			var request = this.RemoteRequest("DebugResetGuardianRequest");
			if (request.ShouldInvoke)
				return (UserInterfaceRequestResponse)await request.InvokeAsync(ct, attack);
			return await DebugChange(ct, () =>
			{
				if (attack)
					GuildWarAttackGuardian = new GuildWarGuardian();
				else
					GuildWarDefenseGuardian = new GuildWarGuardian();
			});
		}
		#endregion

		#region Developers'
		/// <summary>
		/// Developer's: the story starts over (no scenario played, the progression cheat off).
		/// </summary>
		public async Task DebugResetProgressionTask(CancellationToken ct)
		{
			var request = this.RemoteRequest("DebugResetProgressionTask");
			if (request.ShouldInvoke)
			{
				await request.InvokeAsync(ct);
				return;
			}
			await DebugChange(ct, () =>
			{
				Scenarios.Clear();
				DebugProgressionUnlocked = false;
			});
		}

		/// <summary>
		/// Developer's: a hero's level or stars changed, or the hero removed; any other action
		/// fills its experience for its star.
		/// </summary>
		public void Debug_HeroAction(int heroUniqueID, DebugHeroAction action, Action<bool> callback)
		{
			MoreAsync.FireAndForgetTask(DebugAnswer(DebugHeroActionRequest(World.LevelCancellationToken, heroUniqueID, action),
				response => callback?.Invoke(response.Status == UserInterfaceRequestResponse.RequestStatus.Success)));
		}

		public async Task<UserInterfaceRequestResponse> DebugHeroActionRequest(CancellationToken ct, int heroUniqueID, DebugHeroAction action)
		{
			var request = this.RemoteRequest("DebugHeroActionRequest");
			if (request.ShouldInvoke)
				return (UserInterfaceRequestResponse)await request.InvokeAsync(ct, heroUniqueID, action);
			HeroDef hero = GetHero(heroUniqueID);
			if (hero == null)
				return new UserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure };
			bool saga = gameDatabase?.GetHeroData(hero.HeroID)?.Saga != Saga.Normal;
			return await DebugChange(ct, () =>
			{
				switch (action)
				{
					case DebugHeroAction.Remove:
						RemoveHero(hero);
						return;
					case DebugHeroAction.LevelUp:
						hero.Level = Math.Min(hero.Level + 1, hero.MaxLevel);
						break;
					case DebugHeroAction.ResetLevel:
						hero.Level = 0;
						break;
					case DebugHeroAction.MaxLevel:
						hero.Level = hero.MaxLevel;
						break;
					case DebugHeroAction.StarUp:
						hero.Star = Math.Min(hero.Star + 1, HeroDef.MaxStar);
						break;
					case DebugHeroAction.StarUpAndLevelReset:
						hero.Star = Math.Min(hero.Star + 1, HeroDef.MaxStar);
						hero.Level = 0;
						break;
					case DebugHeroAction.StarDown:
						hero.Star = Math.Max(hero.Star - 1, 0);
						hero.Level = Math.Min(hero.Level, hero.MaxLevel);
						break;
					case DebugHeroAction.MaxStar:
						hero.Star = HeroDef.MaxStar;
						break;
					default:
						hero.XP = metaComponent?.GetMaxXPForStar(hero.Star, saga) ?? hero.XP;
						hero.OnHeroDefChanged();
						gameDatabase.SetHeroStats(hero);
						return;
				}
				hero.XP = metaComponent?.GetXPForLevel(hero.Star, hero.Level, saga) ?? hero.XP;
				hero.OnHeroDefChanged();
				gameDatabase.SetHeroStats(hero);
			});
		}

		/// <summary>
		/// Developer's: an outfit unlocked for an element without its price.
		/// </summary>
		public async Task<UserInterfaceRequestResponse> DebugAddOutfit(string outfitID, Element element)
		{
			var request = this.RemoteRequest("DebugAddOutfit");
			if (request.ShouldInvoke)
				return (UserInterfaceRequestResponse)await request.InvokeAsync(outfitID, element);
			if (outfitDataComponent?.GetOutfitData(outfitID) == null)
				return new UserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure };
			return await DebugChange(World.CancellationToken, () =>
			{
				OutfitDef outfitDef = Outfits.FirstOrDefault(x => x.OutfitID == outfitID);
				if (outfitDef == null)
				{
					outfitDef = new OutfitDef { OutfitID = outfitID };
					Outfits.Add(outfitDef);
				}
				outfitDef.SetElement(element);
				outfitDef.AddToUnlocked();
			});
		}
		#endregion
	}
}
