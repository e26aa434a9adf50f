using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game
{
	// What a guild war task does to a clan's record: true when it changed it and it is to be saved.
	public delegate Task<bool> GuildwarAction(GuildwarInfo info);

	// The keys of the players' stored snapshot that the guild war reads.
	public static class SnapshotExtentions
	{
		public static string playerNameKey => GameApplication.Instance.GameProfileSelector + ".snapshot.PlayerName";
	}

	public static class GuildwarDefenseExtensions
	{
		// The section the player's guild war defense is saved in.
		public static string gwDefKey => GameApplication.Instance.GameProfileSelector + "." + GuildwarDefenseSection.ProfileKey;
	}

	// Who a clan's push notification goes to: the member, its language and its transports.
	public class GW_RemoteNotificationData
	{
		public string FedId { get; set; }
		public string Language { get; set; }
		public List<string> Transports { get; set; } = new List<string>();
	}

	// The server side of the profile's guild war: the clan records read, changed and saved on the
	// online platform, the missions' battles and rewards, the season's end, the clan's push
	// notifications.
	public partial class PlayerProfileComponent
	{
		public class GuildwarPlayedEventArgs : EventArgs
		{
			public GuildwarPlayedEventArgs(string fedId, List<int> team1, List<int> team2, bool winRound1, bool winRound2, string clanId, string oppClanId, double battleDuration)
			{
				FedId = fedId;
				Team1 = team1;
				Team2 = team2;
				WinRound1 = winRound1;
				WinRound2 = winRound2;
				this.clanId = clanId;
				this.oppClanId = oppClanId;
				this.battleDuration = battleDuration;
			}

			public string FedId { get; set; }
			public List<int> Team1 { get; set; }
			public List<int> Team2 { get; set; }
			public bool WinRound1 { get; set; }
			public bool WinRound2 { get; set; }
			public string clanId { get; set; }
			public string oppClanId { get; set; }
			public double battleDuration { get; set; }
		}

		public event EventHandler<GuildwarPlayedEventArgs> GuildwarPlayedEvent;

		// The opponent's teams and guardian skills of the guild war mission under way.
		public List<LoadoutHeroCollection> GuildWarOpponentSpawnInfoList { get; set; }

		public List<string> GuildWarOpponentDefenseGuardianSkills { get; set; }

		public GuildwarStatus GuildwarEventStatus => GetGuildwarInfo()?.GetStatus() ?? GuildwarStatus.Unregistration;

		async Task<string> GetMyClanIdServer()
		{
			GameClanComponent clan = await World.Clan.GetUserComponentAsync<GameClanComponent>(FedId, World.CancellationToken);
			return clan?.Clan?.Id;
		}

		// The player's clan's record, read again from the platform (a new one when the clan has
		// none and create is set); null without a clan.
		public async Task<GuildwarInfo> GetGuildwarInfoServer(bool create = false, bool internalServerTask = false)
		{
			string clanId = await GetMyClanIdServer();
			if (string.IsNullOrEmpty(clanId))
			{
				GuildwarInfoCache = null;
				return null;
			}
			GuildwarInfo info = await RunGuildwarServerLoadTask(clanId, true);
			if (info.IsNew && !create)
				return null;
			GuildwarInfoCache = info;
			SetGuildwarInfoServer(info);
			return info;
		}

		// Another clan's record, as its clan's data holds it.
		public GuildwarInfo GetOpponentGuildwarInfoServer(Clan clan)
		{
			GuildwarInfo info = null;
			if (clan?.CustomProperties != null && clan.CustomProperties.TryGetValue("_guildwar", out object value) && value != null)
				info = (value as JToken ?? JToken.FromObject(value)).ToObject<GuildwarInfo>();
			if (info == null)
				info = new GuildwarInfo { IsNew = true };
			info.profile = this;
			info.ClanId = clan?.Id;
			info.PostLoad();
			return info;
		}

		// Reads the clan's record, runs the action on it and saves it when the action changed it.
		// Null when there is no record to change or nothing changed.
		async Task<GuildwarInfo> RunGuildwarTask(string clanId, bool isMyClan, bool create, GuildwarAction action)
		{
			if (string.IsNullOrEmpty(clanId))
				return null;
			GuildwarInfo info = await RunGuildwarServerLoadTask(clanId, isMyClan);
			if (info.IsNew && !create)
				return null;
			if (!await action(info))
				return null;
			await PostGuildwarServerSaveTask(info);
			return info;
		}

		public async Task<GuildwarInfo> RunGuildwarServerTask(GuildwarAction action, bool create = false, bool internalServerTask = false)
		{
			return await RunGuildwarTask(await GetMyClanIdServer(), true, create, action);
		}

		public Task<GuildwarInfo> RunGuildwarServerTask(Func<GuildwarInfo, bool> action, bool create = false, bool internalServerTask = false)
		{
			return RunGuildwarServerTask(info => Task.FromResult(action(info)), create, internalServerTask);
		}

		public Task<GuildwarInfo> RunGuildwarOpponentServerTask(string clanId, GuildwarAction action)
		{
			return RunGuildwarTask(clanId, false, false, action);
		}

		public Task<GuildwarInfo> RunGuildwarOpponentServerTask(string clanId, Func<GuildwarInfo, bool> action)
		{
			return RunGuildwarOpponentServerTask(clanId, info => Task.FromResult(action(info)));
		}

		// A test attack in another member's name: the record is the player's clan's.
		public Task<GuildwarInfo> RunGuildwarServerTaskFake(string fakeAttackerFedId, Func<GuildwarInfo, bool> action, bool shouldIncrementScore, GameClanComponent clanComponent)
		{
			return RunGuildwarTask(clanComponent?.Clan?.Id, true, true, info => Task.FromResult(action(info)));
		}

		public Task<GuildwarInfo> RunGuildwarOpponentServerTaskFake(string oppFedId, string clanId, Func<GuildwarInfo, bool> action)
		{
			return RunGuildwarOpponentServerTask(clanId, action);
		}

		Task PostLeaderboardGuildwarServer(GuildwarInfo info, bool is_ghost)
		{
			return EndGuildwarMission_Server(info, is_ghost);
		}

		Task PostLeaderboardGuildwarServerFake(string fakeAttackerFedId, GuildwarInfo info, Clan clan, string leaderboardId)
		{
			return PostLeaderboardGuildwarServer(info, clan, leaderboardId, false);
		}

		// The player's war tokens, given now.
		public LevelRewardData GiveWarTokenServer(int amount)
		{
			var reward = new CurrencyReward("WarToken", amount, Tracking.IncomeSource.GUILD_WAR);
			AddCurrency(reward.Id, amount, Tracking.IncomeSource.GUILD_WAR);
			return reward;
		}

		// The gold for a won matchup: its base mission reward for each opponent of its bench.
		public int GW_GetMatchupWinGoldReward()
		{
			MatchupInfo matchup = GetGuildwarInfo()?.MatchupInfo;
			return matchup == null ? 0 : matchup.EndMissionBaseReward * Math.Max(1, matchup.OpponentSeasonBenchSize);
		}

		// The tokens the player won defending, for the battles whose delay ended since the last check.
		public async Task CheckMatchupDefenseRewards()
		{
			GuildwarInfo info = GetGuildwarInfo() ?? await GetGuildwarInfoServer();
			if (info == null)
				return;
			DateTime now = GetServerTime();
			var logs = info.MatchupLogs.Where(x => x.Defense).Concat(info.ActiveDefenseLog == null ? Enumerable.Empty<MatchupLog>() : new[] { info.ActiveDefenseLog }).Distinct();
			int tokens = logs.SelectMany(x => x.BattleLogs).Where(x => x.DelayDate > GW_LastMatchupRewardCheck && x.DelayDate <= now).Sum(x => x.GetDefenseTokenWon(this));
			GW_IncWarTokenBank(tokens);
		}

		// The battle that the mission under way opens, with both sides' names and teams.
		async Task<List<BattleLog>> GW_GetStartMissionBattleLogs(string attackerFedId, string defenderFedId)
		{
			BattleLog log = await GW_GetDefenseBattleLog(attackerFedId, defenderFedId, null);
			return log == null ? new List<BattleLog>() : new List<BattleLog> { log };
		}

		// Ends the guild war mission under way on the server, where its results are recorded.
		public async Task<MissionResult> EndGuildwarMission(List<bool> combatRoundResults, Dictionary<int, int> champDeadCount)
		{
			var remote = MakeRemote();
			if (remote.ShouldInvoke)
				return (MissionResult)await remote.InvokeAsync(new object[] { combatRoundResults, champDeadCount });
			return await EndGuildwarMissionAsync(combatRoundResults, champDeadCount);
		}

		// Opens the mission's matchup on the record: true while the matchup is on.
		Task<bool> EndGuildwarMissionServerTask(GuildwarInfo info)
		{
			if (info?.MatchupInfo == null || !info.IsMatchupActive())
				return Task.FromResult(false);
			GW_MissionMatchupId = info.MatchupInfo.MatchupId;
			GW_IsMissionDone = 0;
			return Task.FromResult(true);
		}

		// Whether the attacker may attack the defender in the clan's matchup; sets the mission's
		// matchup and the tokens each won round earns.
		Task<GuildWarMissionStatus> ServerSideCanAttackGuildwar(GuildwarInfo info, string attackerFedId, string defenderFedId)
		{
			if (info == null || !info.CanAttack(attackerFedId, defenderFedId, false))
				return Task.FromResult(GuildWarMissionStatus.Failed);
			if (info.IsDisqualified())
				return Task.FromResult(GuildWarMissionStatus.Disqualified);
			GW_MissionMatchupId = info.MatchupInfo.MatchupId;
			GW_MissionWarToken = info.MatchupInfo.EndMissionBaseReward + (info.MatchupInfo.FindOpponent(defenderFedId)?.BonusReward ?? 0);
			return Task.FromResult(GuildWarMissionStatus.Success);
		}

		Task<GetGuildWarOpponentLoadoutResult> GetGuildWarOpponentLoadout(CancellationToken ct, string opponentFedId)
		{
			return HandleSearchGuildWarOpponentRequest(opponentFedId, ct);
		}

		// The defense the opponent saved in its stored snapshot; null when it has none.
		async Task<GuildwarDefense> DownloadGuildwarDefenseLoadoutAsync(CancellationToken ct, string opponentFedId)
		{
			string output = await Session.GetService<StorageService>().GetBatchProfiles(opponentFedId, GuildwarDefenseExtensions.gwDefKey, ct);
			List<JObject> profiles = JsonConvert.DeserializeObject<List<JObject>>(output);
			JToken defense = profiles?.FirstOrDefault()?.SelectToken(GuildwarDefenseExtensions.gwDefKey);
			if (defense == null)
				return null;
			// The section is saved as its JSON text.
			return defense.Type == JTokenType.String ? JsonConvert.DeserializeObject<GuildwarDefense>((string)defense) : defense.ToObject<GuildwarDefense>();
		}

		public delegate void GuildwarDefenseSetHandler(object sender, List<int> team, List<int> team2);

		// Raised once the player's guild war defense is saved.
		public event GuildwarDefenseSetHandler OnGuildwarDefenseSet;

		// The guild war is open to the player and both of its defense teams are set.
		public bool IsGuildwarUnlockAndHaveDefense()
		{
			return IsLevelTypeUnlocked(LevelType.GuildWar)
				&& (GetLoadout(GuildwarDefenseLoadoutName)?.TeamIds?.Count ?? 0) > 0
				&& (GetLoadout(GuildwarDefenseLoadoutName2)?.TeamIds?.Count ?? 0) > 0;
		}

		// Turns the clan's automatic matchups on or off; null leaves them as they are.
		void EnableAutomatchup(GuildwarInfo info, bool? enable)
		{
			if (info == null || enable == null)
				return;
			info.AutoMatchup = enable.Value;
			if (!enable.Value)
				info.AutoMatchupStartedBy = null;
		}

		// An offensive bench must hold distinct members of the clan, no more than the season's
		// bench.
		Task<StartMatchupResponse.StartMatchupStatus> VerifyOffBench(List<string> bench, GuildwarInfo info, GameClanComponent clanCmp)
		{
			if (bench == null || bench.Count == 0 || bench.Distinct().Count() != bench.Count || (info.BenchSeasonSize > 0 && bench.Count > info.BenchSeasonSize))
				return Task.FromResult(StartMatchupResponse.StartMatchupStatus.AutomatchInvalid);
			if (bench.Any(x => clanCmp?.Clan?.Members?.Any(m => (string)m.FedId == x) != true))
				return Task.FromResult(StartMatchupResponse.StartMatchupStatus.NotAClanMember);
			return Task.FromResult(StartMatchupResponse.StartMatchupStatus.Success);
		}

		// Disqualifies the clan for the season: its matchup under way is marked, its leaderboard
		// entry deleted.
		async Task GW_Disqualify(GuildwarInfo info, string removed_fedid)
		{
			info.DisqualifiedSeasonId = info.ActiveIndex;
			info.DisqualifiedTime = GetServerTime();
			if (info.MatchupInfo?.CurrentLog != null && info.MatchupInfo.CurrentLog.EndDate > GetServerTime())
				info.MatchupInfo.CurrentLog.Dsq = true;
			await DeleteLeaderboardGuildwarServer(info.ClanId, info.GetClanLeaderboardId());
		}

		// The opponents' tiers by their arena score, by quarters of the bench (the strongest in
		// Tier4); each tier above the first adds a token to each round won against them.
		void GW_SetOppBonusReward(List<OpponentMatchupInfo> opponents, Clan clan)
		{
			List<OpponentMatchupInfo> sorted = opponents.OrderBy(x => x.ArenaScore).ToList();
			for (int i = 0; i < sorted.Count; i++)
			{
				sorted[i].Tier = (GuildwarOpponentTier)Math.Min(3, i * 4 / Math.Max(1, sorted.Count));
				sorted[i].BonusReward = (int)sorted[i].Tier;
			}
		}

		// The war tokens of each round won in a matchup: 3, and one more for a clan in the upper
		// half of the leaderboard.
		int GW_GetEndMissionBaseReward(int rank, int totalEntries)
		{
			return 3 + (rank >= 0 && totalEntries > 0 && rank < totalEntries / 2 ? 1 : 0);
		}

		// The player has seen the matchup under way.
		public void GW_SetGuildwarMatchupSeen()
		{
			MoreAsync.FireAndForgetTask(SetGuildwarMatchupSeenRequest());
		}

		// Sends the clan's members a guild war event.
		Task<bool> GW_PNEventToClanMembers(Clan clan, ResponseChatInfo message)
		{
			return GW_SendClanNotification(clan, message);
		}

		// A push notification to the member, on the first transport that takes it.
		async Task GW_PNAnyPostMessage(Credential to, string text, CancellationToken ct)
		{
			MessagingSessionComponent messaging = await World.Messaging.GetUserComponentAsync<MessagingSessionComponent>(FedId, ct);
			foreach (MessagingTransportType type in new[] { MessagingTransportType.GCM, MessagingTransportType.APNS, MessagingTransportType.FCM })
			{
				try
				{
					await messaging.GetTransport(type).PostMessage(to, text, false, false, default(TimeSpan), null, false, false, null, ct);
					return;
				}
				catch (Exception)
				{
				}
			}
		}

		// The notification's text with its parameters ("name:value"), in the game's language.
		string GW_GetTranslatedString(ResponseChatInfo message, string language)
		{
			object[] parameters = message.data.Select(x => (object)(x.Contains(':') ? x.Substring(x.IndexOf(':') + 1) : x)).ToArray();
			return World.Localization.FormatString(message.message, parameters);
		}

		/// <summary>
		/// The guild war's rewards at the end of a season: the war tokens still in the bank, which
		/// leave it.
		/// </summary>
		Task<List<LevelRewardData>> GW_GetGuildwarEndRewards()
		{
			var rewards = new List<LevelRewardData>();
			if (GW_WarTokenBank > 0)
			{
				rewards.Add(new CurrencyReward("WarToken", GW_WarTokenBank, Tracking.IncomeSource.GUILD_WAR));
				GW_WarTokenBank = 0;
			}
			return Task.FromResult(rewards);
		}

		/// <summary>
		/// The player joined a clan (server): what it held of another clan's guild war is
		/// dropped, so the joined clan's record is read when next needed.
		/// </summary>
		public void GW_PlayerJoinedClanServer(Clan clan)
		{
			if (GuildwarInfoCache != null && GuildwarInfoCache.ClanId != clan?.Id)
				GuildwarInfoCache = null;
			if (GuildwarRecord != null && GuildwarRecord.ClanId != clan?.Id)
				SetGuildwarInfoServer(null);
		}

		/// <summary>
		/// The part of a leaderboard around an entry that is not a player's (a clan's), at most
		/// limit entries, with that entry as its own.
		/// </summary>
		async Task<Leaderboard.LeaderboardData> GetArbitraryLeaderboardData(string leaderboardId, string entryName, int limit)
		{
			Leaderboard leaderboard = Session.GetService<LeaderboardService>().GetLeaderboard(leaderboardId);
			return await leaderboard.GetArbitraryEntry(entryName, limit, World.CancellationToken);
		}
	}
}
