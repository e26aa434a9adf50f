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
using static Ixtarex.OnlinePlatform.Leaderboard;

namespace Game
{
	// The profile's members that its request pieces (.11-.21, Online*) read: the events' seasons,
	// the arena score and story, the pending state of the online requests.
	public partial class PlayerProfileComponent
	{
		#region Event seasons

		// What a client knows of an event: read from the availability and maintenance that the
		// server synchronizes.
		public enum EventStatus
		{
			Unavailable,
			Available,
			InMaintenance,
		}

		public class EventStatusResponse : UserInterfaceRequestResponse
		{
			public EventStatus EventStatus { get; set; }
		}

		// The seasons of one event type: season n starts at First + n * Length and opens with a
		// maintenance of MaintenanceLength, while the results of season n - 1 are processed.
		public class EventSeasonSchedule
		{
			public DateTime First { get; set; }
			public TimeSpan Length { get; set; }
			public TimeSpan MaintenanceLength { get; set; }
		}

		public static Dictionary<EventType, EventSeasonSchedule> EventSeasons { get; } = new Dictionary<EventType, EventSeasonSchedule>
		{
			{ EventType.Arena, new EventSeasonSchedule { First = towerSeasonStart, Length = TimeSpan.FromDays(14), MaintenanceLength = TimeSpan.FromHours(2) } },
			{ EventType.Moba, new EventSeasonSchedule { First = towerSeasonStart, Length = TimeSpan.FromDays(28), MaintenanceLength = TimeSpan.FromHours(2) } },
			{ EventType.Guildwar, new EventSeasonSchedule { First = towerSeasonStart, Length = TimeSpan.FromDays(14), MaintenanceLength = TimeSpan.FromHours(2) } },
		};

		// The end of each event's current season, by event id, once the server found it available.
		[SyncReliable]
		public Dictionary<string, DateTime> AvailableEvent { get; set; } = new Dictionary<string, DateTime>();

		// The end of the maintenance that opens each event's season, by event id.
		[SyncReliable]
		public Dictionary<string, DateTime> InMaintenanceEvent { get; set; } = new Dictionary<string, DateTime>();

		// Server only: whether each event's key is stored, and when a missing key is read again.
		Dictionary<string, bool> EventKeyServerCache = new Dictionary<string, bool>();
		Dictionary<string, DateTime> EventKeyServerCacheDate = new Dictionary<string, DateTime>();

		public int FirstArenaSeasonIndex { get; set; } = -1;
		public int FirstMobaSeasonIndex { get; set; } = -1;
		public int FirstGuildwarSeasonIndex { get; set; } = -1;

		// By event type: the season of the best result, the last season compared with it, the last
		// season whose personal and clan rewards were given.
		public Dictionary<string, int> BestEventSeason { get; set; } = new Dictionary<string, int>();
		public Dictionary<string, int> LastProceedBestEventSeason { get; set; } = new Dictionary<string, int>();
		public Dictionary<string, string> LastReceivedSeasonReward { get; set; } = new Dictionary<string, string>();
		public Dictionary<string, string> LastReceivedClanSeasonReward { get; set; } = new Dictionary<string, string>();

		// The current season's index, -1 before the first season.
		public int GetCurrentEventIndex(EventType eventType)
		{
			var schedule = EventSeasons[eventType];
			var now = GetServerTime();
			if (now < schedule.First)
				return -1;
			return (int)((now - schedule.First).Ticks / schedule.Length.Ticks);
		}

		public int GetLastEventIndex(EventType eventType)
		{
			int index = GetCurrentEventIndex(eventType);
			return index < 0 ? -1 : index - 1;
		}

		public string CreateEventId(EventType eventType, int seasonIndex)
		{
			return string.Format("{0}_season_{1}", eventType.ToString().ToLower(), seasonIndex);
		}

		public string CreateClanEventId(EventType eventType, int seasonIndex)
		{
			return string.Format("{0}_clan_season_{1}", eventType.ToString().ToLower(), seasonIndex);
		}

		public string CreateLeaderboardId(string eventId)
		{
			return string.IsNullOrEmpty(eventId) ? string.Empty : "lb_" + eventId;
		}

		public string GetCurrentEventId(EventType eventType)
		{
			int index = GetCurrentEventIndex(eventType);
			return index < 0 ? string.Empty : CreateEventId(eventType, index);
		}

		public string GetLastEventId(EventType eventType)
		{
			int index = GetLastEventIndex(eventType);
			return index < 0 ? string.Empty : CreateEventId(eventType, index);
		}

		public string GetCurrentLeaderboardId(EventType eventType)
		{
			return CreateLeaderboardId(GetCurrentEventId(eventType));
		}

		public string GetCurrentClanLeaderboardId(EventType eventType)
		{
			int index = GetCurrentEventIndex(eventType);
			return index < 0 ? string.Empty : CreateLeaderboardId(CreateClanEventId(eventType, index));
		}

		// The start of the season that is offset seasons from the current one.
		public DateTime GetSupposedStartForType(EventType eventType, int offset)
		{
			var schedule = EventSeasons[eventType];
			return schedule.First + TimeSpan.FromTicks(schedule.Length.Ticks * (Math.Max(GetCurrentEventIndex(eventType), 0) + offset));
		}

		public DateTime GetSupposedEndForType(EventType eventType, int offset)
		{
			return GetSupposedStartForType(eventType, offset) + EventSeasons[eventType].Length;
		}

		public DateTime GetSupposedMaintenanceEndForType(EventType eventType, int offset)
		{
			return GetSupposedStartForType(eventType, offset) + EventSeasons[eventType].MaintenanceLength;
		}

		public bool IsCurrentEventInMaintenance(EventType eventType)
		{
			var eventId = GetCurrentEventId(eventType);
			if (string.IsNullOrEmpty(eventId) || !InMaintenanceEvent.TryGetValue(eventId, out var end))
				return true;
			return GetServerTime() < end;
		}

		public bool IsCurrentEventAvailable(EventType eventType)
		{
			var eventId = GetCurrentEventId(eventType);
			return !string.IsNullOrEmpty(eventId) && AvailableEvent.TryGetValue(eventId, out var end)
				&& GetServerTime() < end && !IsCurrentEventInMaintenance(eventType);
		}

		public EventStatus GetCurrentEventStatus(EventType eventType)
		{
			if (IsCurrentEventAvailable(eventType))
				return EventStatus.Available;
			return IsCurrentEventInMaintenance(eventType) ? EventStatus.InMaintenance : EventStatus.Unavailable;
		}

		public async Task GetEventStatusTask(CancellationToken ct, EventType eventType, Action<EventStatusResponse> callback)
		{
			var response = new EventStatusResponse();
			try
			{
				await RefreshEventStatus(ct);
				response.EventStatus = GetCurrentEventStatus(eventType);
			}
			catch (Exception)
			{
				response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
			}
			callback?.Invoke(response);
		}

		// Asks the server side to refresh the events' availability, which the profile synchronizes.
		public async Task RefreshEventStatus(CancellationToken ct)
		{
			var context = MakeRemote(ct, false, nameof(RefreshEventStatus));
			if (context.ShouldInvoke)
			{
				await context.InvokeAsync(ct);
				return;
			}
			await RefreshEventAvailability(ct);
		}

		// The first character of a stored event key; an empty or missing key reads as '0'.
		static char ByteToChar(byte[] data)
		{
			return data == null || data.Length == 0 ? '0' : (char)data[0];
		}

		public bool HasReceivedSeasonReward(EventType eventType, string eventId)
		{
			return LastReceivedSeasonReward.TryGetValue(eventType.ToString(), out var id) && id == eventId;
		}

		public bool HasReceivedClanSeasonReward(EventType eventType, string clanEventId)
		{
			return LastReceivedClanSeasonReward.TryGetValue(eventType.ToString(), out var id) && id == clanEventId;
		}

		public int GetBestEventSeasonIndex(string eventType)
		{
			return BestEventSeason.TryGetValue(eventType, out var index) ? index : -1;
		}

		public int GetLastProceedBestEventSeasonIndex(string eventType)
		{
			return LastProceedBestEventSeason.TryGetValue(eventType, out var index) ? index : -1;
		}

		// A season's rewards are given once its results are out: the event is past the maintenance
		// that opens the next season.
		async Task<bool> CanProcessEventReward(CancellationToken ct, EventType eventType)
		{
			return !await IsEventInMaintenanceServer(ct, eventType);
		}

		public async Task<LeaderboardEntry> GetMyEntryFromArbitraryLeaderboard(string leaderboardId, string entryId)
		{
			return (await GetLeaderboardByEntryId(leaderboardId, entryId, 1))?.myEntry;
		}

		// The player's rank and score in the season's leaderboard give its league, whose rewards for
		// the season are given.
		async Task GiveEventReward(EventType eventType, string eventId, int seasonIndex)
		{
			var entry = await GetMyEntryFromArbitraryLeaderboard(CreateLeaderboardId(eventId), (string)FedId);
			if (entry != null && entry.Rank > 0)
			{
				var table = World.GetGlobalComponent<ArenaTableComponent>();
				var league = table.GetLeagueInfo(this, eventType, entry.Rank, entry.Score);
				var rewards = table.GetRewardListByIndex(this, eventType, seasonIndex, table.GetLeagueDefinitions(this, eventType).IndexOf(league));
				foreach (var reward in rewards ?? new List<LevelRewardData>())
					reward.Give(this);
			}
			LastReceivedSeasonReward[eventType.ToString()] = eventId;
		}

		void SendEventClanReward(List<LevelRewardData> rewards, EventType eventType, int seasonIndex, int rank, int score, int guildPosition)
		{
			foreach (var reward in rewards)
				reward.Give(this);
		}

		bool IsOwnClanMember(ClanMember member)
		{
			return member.FedId == FedId;
		}

		// Compares two seasons' results by the player's rank: positive when the second is better.
		async Task<int> CompareEventResult(string bestEventId, string lastEventId)
		{
			var best = await GetMyEntryFromArbitraryLeaderboard(CreateLeaderboardId(bestEventId), (string)FedId);
			var last = await GetMyEntryFromArbitraryLeaderboard(CreateLeaderboardId(lastEventId), (string)FedId);
			if (last == null || last.Rank <= 0)
				return -1;
			if (best == null || best.Rank <= 0)
				return 1;
			return best.Rank - last.Rank;
		}

		#endregion

		#region Saving and loading

		GameProfileSection gameProfileSection;

		// The game's section of the stored profile; none without a session (offline).
		public GameProfileSection GameProfileSection
		{
			get
			{
				if (gameProfileSection == null && Session != null)
					gameProfileSection = new GameProfileSection(Session.GetService<StorageService>().GetProfile());
				return gameProfileSection;
			}
		}

		MatchersSection matchersProfileSection;

		public MatchersSection MatchersProfileSection
		{
			get
			{
				if (matchersProfileSection == null && Session != null)
					matchersProfileSection = new MatchersSection(Session.GetService<StorageService>().GetProfile());
				return matchersProfileSection;
			}
		}

		// The chats the player keeps, saved in their own section.
		public SavedChatsInfo SavedChatSection { get; set; } = new SavedChatsInfo();

		public event EventHandler ProfileSaved;

		public int TransactionCountSinceLastSave { get; set; }

		bool autoSave;

		// Whether the profile saves itself every AutoSaveIntervalMinutes while it changes.
		public bool AutoSave
		{
			get { return autoSave; }
			set { NotifySet(ref autoSave, value); }
		}

		public uint AutoSaveIntervalMinutes { get; set; } = 5;

		DateTime autoSaveTime;

		void ResetAutoSaveTimer()
		{
			autoSaveTime = GetServerTime().AddMinutes(AutoSaveIntervalMinutes);
		}

		bool ShouldSave => AutoSave && TransactionCountSinceLastSave > 0 && GetServerTime() >= autoSaveTime;

		// The highest version of the game that saved this profile, as major * 100 + minor.
		public int HighestApplicationVersion { get; set; }

		static int GetApplicationVersion()
		{
			var parts = (GameApplication.Instance?.Version ?? string.Empty).Split('.');
			int major, minor;
			int.TryParse(parts[0], out major);
			int.TryParse(parts.Length > 1 ? parts[1] : "0", out minor);
			return major * 100 + minor;
		}

		public bool NeedToRefreshCRM { get; set; }

		async Task RefreshCrm(CancellationToken ct)
		{
			NeedToRefreshCRM = false;
			var crm = World.CRM == null ? null : await World.CRM.GetUserComponentAsync<CRMComponent>(FedId, ct);
			if (crm != null)
				await crm.RefreshCrmConfig(ct, true);
		}

		// Waits, at most WAIT_SYNC_MS, for the profile's session.
		async Task WaitForProfileReady(CancellationToken ct)
		{
			for (int waited = 0; Session == null && waited < WAIT_SYNC_MS && !ct.IsCancellationRequested; waited += 50)
				await Task.Delay(50, ct);
		}

		public Task SaveProfile(CancellationToken ct, bool forceNoEtag)
		{
			return forceNoEtag ? GSForceSaveNoEtag(ct) : DoSaveProfile(ct);
		}

		public Task ForceSaveProfile(CancellationToken ct)
		{
			return DoSaveProfile(ct);
		}

		// Saves what changed since the last save, as when a player leaves the server.
		public async Task SafetySaveProfileAsync(CancellationToken ct)
		{
			if (TransactionCountSinceLastSave > 0)
				await DoSaveProfile(ct);
		}

		public void SafetySaveProfile()
		{
			MoreAsync.FireAndForgetTask(SafetySaveProfileAsync(World.CancellationToken));
		}

		const string LocalProfileKey = "localProfile";

		// A developer's or an offline player's profile is also kept on the device.
		void InnerSaveLocalProfile()
		{
			var storage = World.GetGlobalComponent<LocalStorageComponent>();
			if (storage != null)
			{
				storage.Set(LocalProfileKey, GameProfileSection.ToJson(this));
				storage.Save();
			}
		}

		void SaveLocalProfile()
		{
			if (AutoSaveLocalProfile && IsDeveloper && World.IsServerOrClientOffline())
				InnerSaveLocalProfile();
		}

		void PrepareStandard(StandardProfile standardProfile)
		{
			standardProfile.Level = GetPlayerLevel();
			standardProfile.Xp = XP;
		}

		// The card that other players read of this one.
		void PrepareSnapshot(SnapshotSection snapshot)
		{
			var json = snapshot.JsonProfile;
			json["PlayerName"] = SocialPlayerName;
			json["SearchName"] = SocialPlayerName?.ToLowerInvariant();
			json["Avatar"] = GetHeroRep() == null ? "" : $"heroPortraits/{GetHeroRep().HeroID}.png";
			json["Level"] = GetPlayerLevel();
			json["FedId"] = (string)FedId;
			json["Credential"] = (string)FedId;
			json["BattleRating"] = GetPlayerProfileBattleRating();
			json["LastLogin"] = GetServerTime();
		}

		async Task PrepareMatchers(MatchersSection matchers, CancellationToken ct)
		{
			var item = await GetBaseMatcherPlayerProfileItem(ct);
			matchers.JsonProfile.Merge(JObject.FromObject(item), new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
			matchers.JsonProfile["isRestricted"] = IsUnderLegalRestrictions;
		}

		void PrepareArenaDefenseSection(ArenaDefenseSection section)
		{
			section.JsonProfile["IsArenaUnlock"] = IsArenaUnlock() ? 1 : 0;
			section.JsonProfile["HeroesDefenseList"] = JToken.FromObject(GetSimplifiedLoadoutHero(ArenaDefenseLoadoutName, false));
			section.JsonProfile["ArenaDefenseStory"] = JsonConvert.SerializeObject(ArenaStory);
		}

		void PrepareGuildwarDefenseSection(GuildwarDefenseSection section)
		{
			section.SetProfileString(new GuildwarDefense
			{
				HeroesDefenseList = GetSimplifiedLoadoutHero(GuildwarDefenseLoadoutName, false),
				HeroesDefenseList2 = GetSimplifiedLoadoutHero(GuildwarDefenseLoadoutName2, false),
				IsDeveloper = IsDeveloper,
			}.toJson());
		}

		// The hero the player lends to friends, with its gear.
		void PrepareChampionLending(ChampionLendingSection section)
		{
			var hero = GetHero(HeroLendingInstance);
			if (hero == null)
				return;
			var lending = new ChampionLending();
			lending.Champion.Hero = hero;
			lending.Champion.GearList = hero.GearUIDs.Select(GetGear).Where(x => x != null).ToList();
			section.SetProfileString(lending.toJson());
		}

		void PrepareArenaDefenseLoadout(ArenaDefenseLoadoutSection section)
		{
			Loadout loadout;
			if (LoadoutInfos.TryGetValue(ArenaDefenseLoadoutName, out loadout))
				section.JsonProfile[ArenaDefenseLoadoutName] = JToken.FromObject(loadout);
		}

		void PrepareGuildwarDefenseLoadout(GuildwarDefenseLoadoutSection section)
		{
			foreach (var name in new[] { GuildwarDefenseLoadoutName, GuildwarDefenseLoadoutName2 })
			{
				Loadout loadout;
				if (LoadoutInfos.TryGetValue(name, out loadout))
					section.JsonProfile[name] = JToken.FromObject(loadout);
			}
		}

		void PrepareChatSection(ChatSection section)
		{
			section.SetProfileString(SavedChatSection.toJson());
		}

		void PrepareMobaSection(MobaSection section)
		{
			section.SetProfileString(JsonConvert.SerializeObject(MobaSection));
		}

		#endregion

		#region Server days

		// 0 until decided, then 1 when the scores were reset for the Chinese servers, 2 when the
		// account did not qualify.
		public int ChinaReset { get; set; }

		Timer DailyCalendarTimer;

		// At each UTC midnight the new day is posted and the next midnight waited for.
		void CheckNewServerDay(object state)
		{
			MoreAsync.FireAndForgetTask(ResetUrcDate());
		}

		#endregion

		#region Event setup

		// The first season the player took part in, and what the server knows of the event now.
		async Task InitEvent(CancellationToken ct, EventType eventType)
		{
			await RefreshFirstEventSeasonIndex(ct, eventType);
			ct.ThrowIfCancellationRequested();
			await RefreshEventAvailabilityForEventType(ct, eventType);
			ct.ThrowIfCancellationRequested();
			await RefreshEventMaintenanceForEventType(ct, eventType);
		}

		// The arena defense that other players fight, stored once the arena opens for the player.
		async Task CreateArenaDefenseSection(CancellationToken ct)
		{
			var section = new ArenaDefenseSection(Session.GetService<StorageService>().GetProfile());
			PrepareArenaDefenseSection(section);
			await section.Save(ct);
		}

		async Task CreateGuildwarDefenseSection(CancellationToken ct)
		{
			var section = new GuildwarDefenseSection(Session.GetService<StorageService>().GetProfile());
			PrepareGuildwarDefenseSection(section);
			await section.Save(ct);
		}

		#endregion

		#region Store purchases

		// A store item bought under a limitation: how often since its period began.
		public class ItemLimitation
		{
			public BuyLimitation Limitation { get; set; }
			public int MaxCount { get; set; }
			public int Days { get; set; }
			public DateTime PeriodStart { get; set; }
			public int Bought { get; set; }
		}

		// By item id or name.
		public Dictionary<string, ItemLimitation> ItemsWithLimitations { get; set; } = new Dictionary<string, ItemLimitation>();

		// By cascade id: the index of the offer that the player may buy now; the cascades start
		// again each UTC day.
		public Dictionary<string, int> CascadeItems { get; set; } = new Dictionary<string, int>();
		public DateTime CascadeItemsDay { get; set; }

		public bool IsSubscriptionBought { get; set; }

		// The last in-app purchase delivered, and whether its rewards still wait to be shown.
		public string LastItemId { get; set; }
		public bool HasNewItemsAfterRestartingApp { get; set; }
		public bool HasNewItemsInInboxAfterRestartingApp { get; set; }

		public void ResetHasNewItemsAfterRestartingApp()
		{
			HasNewItemsAfterRestartingApp = false;
			HasNewItemsInInboxAfterRestartingApp = false;
		}

		// The tracking's id of the purchase under way, once the store's tracking tells it.
		public string LastTrackingTransactionID { get; set; }

		async Task<string> GetLastTrackingTransactionID(CancellationToken ct)
		{
			while (LastTrackingTransactionID == null)
				await Task.Delay(50, ct);
			return LastTrackingTransactionID;
		}

		// A purchase redeemed from a Google code, always delivered through the inbox.
		public bool IsGoogleRedeem { get; set; }

		static DateTime LimitationPeriodEnd(ItemLimitation limitation)
		{
			switch (limitation.Limitation)
			{
				case BuyLimitation.PerDay: return limitation.PeriodStart.AddDays(1);
				case BuyLimitation.PerWeek: return limitation.PeriodStart.AddDays(7);
				case BuyLimitation.Per2Weeks: return limitation.PeriodStart.AddDays(14);
				case BuyLimitation.PerMonth: return limitation.PeriodStart.AddMonths(1);
				case BuyLimitation.PerDays: return limitation.PeriodStart.AddDays(limitation.Days);
				default: return DateTime.MaxValue;
			}
		}

		// Drops the limitations whose period is over.
		void RefreshItemsWithLimitations(DateTime now)
		{
			foreach (var key in ItemsWithLimitations.Where(x => now >= LimitationPeriodEnd(x.Value)).Select(x => x.Key).ToList())
				ItemsWithLimitations.Remove(key);
		}

		void RefreshCascadeItems(DateTime now)
		{
			if (now.Date > CascadeItemsDay.Date)
			{
				CascadeItems.Clear();
				CascadeItemsDay = now.Date;
			}
		}

		bool IsOverBuyLimit(string itemId, BuyLimitation limitation, int maxCount, int days)
		{
			if (limitation == BuyLimitation.None)
				return false;
			RefreshItemsWithLimitations(GetServerTime());
			ItemLimitation bought;
			return ItemsWithLimitations.TryGetValue(itemId, out bought) && bought.Bought >= Math.Max(maxCount, 1);
		}

		void UpdateItemsWithLimitations(string itemId, BuyLimitation limitation, int maxCount, int days)
		{
			var now = GetServerTime();
			RefreshItemsWithLimitations(now);
			ItemLimitation bought;
			if (!ItemsWithLimitations.TryGetValue(itemId, out bought))
				ItemsWithLimitations[itemId] = bought = new ItemLimitation { Limitation = limitation, MaxCount = maxCount, Days = days, PeriodStart = now };
			bought.Bought++;
		}

		// An in-app item: its limitation as the CRM sets it.
		void UpdateItemsWithLimitations(string entryId)
		{
			var crm = World.CRM?.GetUserComponent<GameCrmComponent>(FedId);
			var item = crm?.GetItem(entryId);
			if (item != null)
				UpdateItemsWithLimitations(entryId, crm.GetLimitation(item), crm.GetLimitationCount(item), crm.GetLimitationDays(item));
		}

		bool IsCurrentCascadeItem(string cascadeId, int index)
		{
			RefreshCascadeItems(GetServerTime());
			int current;
			return (CascadeItems.TryGetValue(cascadeId, out current) ? current : 0) == index;
		}

		// Buying an offer of a cascade unlocks the next one.
		void SetCurrentCascadeItem(string cascadeId, int boughtIndex)
		{
			RefreshCascadeItems(GetServerTime());
			CascadeItems[cascadeId] = boughtIndex + 1;
		}

		#endregion

		#region Refunds, ads and coupons

		// The refunded purchases already taken back, the refunds still to take back, and those
		// that the tracking has still to tell.
		public List<string> RefundTransactions { get; set; } = new List<string>();
		public List<string> RefundMessages { get; set; } = new List<string>();
		public List<MessageContentForIAPRefundArgs> RefundTracking { get; set; } = new List<MessageContentForIAPRefundArgs>();

		// The rewards the ads gave since the player last saw them, by id.
		public Dictionary<string, int> AdItems { get; set; } = new Dictionary<string, int>();

		// The coupon pools the player redeemed (each pool once).
		public List<string> RedeemedTwitchCouponPools { get; set; } = new List<string>();

		// A developer's switch for the Twitch goods' processing.
		public bool DebugTwitchGoodProcessAny { get; set; }

		#endregion

		#region Gacha

		// By gacha id: the loot table that the next roll uses (0 the main one, then its sub tables
		// in turn).
		public Dictionary<string, int> LootTableIndexes { get; set; } = new Dictionary<string, int>();

		// The gachas the player can roll: the design's in the groups that the gacha component
		// shows, and the events' own.
		public IEnumerable<GachaData> VisibleGachas
		{
			get
			{
				var gachaComponent = World.GetGlobalComponent<GachaComponent>();
				if (gachaComponent == null)
					return Enumerable.Empty<GachaData>();
				return gachaComponent.Gachas.Where(x => (x.Group & gachaComponent.GachaGroupMask) != 0).Concat(gachaComponent.GetCustomGachas(this));
			}
		}

		public int GetLootTableCurrentIndex(GachaData gachaData)
		{
			int index;
			return gachaData != null && LootTableIndexes.TryGetValue(gachaData.Id, out index) ? index : 0;
		}

		// The gacha that a store item (by its game object) rolls.
		string GetGachaIdByGameObjectId(string gameObjectId)
		{
			return VisibleGachas.FirstOrDefault(x => x.GameObject == gameObjectId)?.Id;
		}

		// Pays a gacha's price (one of its payments) and rolls it as many times as the payment
		// buys; the rewards are given.
		public async Task<GachaUserInterfaceRequestResponse> StartGachaRequest(CancellationToken ct, string gachaId, int paymentIdx)
		{
			var context = MakeRemote(ct, true, nameof(StartGachaRequest));
			if (context.ShouldInvoke)
				return (GachaUserInterfaceRequestResponse)await context.InvokeAsync(ct, gachaId, paymentIdx);

			var response = new GachaUserInterfaceRequestResponse { RewardsData = new List<IRewardData>() };
			var gachaData = VisibleGachas.FirstOrDefault(x => x.Id == gachaId);
			var payment = gachaData?.Payments?.ElementAtOrDefault(paymentIdx);
			if (payment == null)
			{
				response.SubStatus = GachaStatus.ServerError;
				return response;
			}
			var price = new Dictionary<string, int> { { payment.PrimaryCurrencyId, payment.PrimaryCurrencyQty } };
			if (!string.IsNullOrEmpty(payment.SecondaryCurrencyId))
				price[payment.SecondaryCurrencyId] = payment.SecondaryCurrencyQty;
			if (!HasEnoughCurrencies(price))
			{
				response.SubStatus = GachaStatus.NotEnoughCurrency;
				return response;
			}
			var rewards = new List<LevelRewardData>();
			for (int i = 0; i < payment.Quantity; i++)
			{
				var roll = await GachaRequest(ct, gachaId);
				if (roll.Status != GachaStatus.Success)
				{
					response.SubStatus = roll.Status;
					return response;
				}
				rewards.AddRange(roll.Rewards);
			}
			SpendCurrencies(price, Tracking.SpendAction.BUY, Tracking.Screen.SUMMON, gachaId, rewards);
			foreach (var reward in rewards)
				reward.Give(this);
			response.RewardsData.AddRange(rewards);
			response.SubStatus = GachaStatus.Success;
			await PostTransaction(ct);
			return response;
		}

		public async Task StartGachaTask(CancellationToken ct, string gachaId, int paymentIdx, Action<GachaUserInterfaceRequestResponse> callback)
		{
			var response = await StartGachaRequest(ct, gachaId, paymentIdx);
			callback?.Invoke(response);
		}

		public void StartGacha(string gachaId, int paymentIdx, Action<GachaUserInterfaceRequestResponse> callback)
		{
			MoreAsync.FireAndForgetTask(StartGachaTask(World.CancellationToken, gachaId, paymentIdx, callback));
		}

		// Rolls a gacha once, the price being paid by the caller; the next roll takes the next
		// loot table.
		async Task<GachaResult> GachaRequest(CancellationToken ct, string gachaId)
		{
			var context = MakeRemote(ct, true, nameof(GachaRequest));
			if (context.ShouldInvoke)
				return (GachaResult)await context.InvokeAsync(ct, gachaId);

			var result = new GachaResult { Status = GachaStatus.ServerError };
			var gachaComponent = World.GetGlobalComponent<GachaComponent>();
			var gachaData = VisibleGachas.FirstOrDefault(x => x.Id == gachaId);
			if (gachaComponent == null || gachaData == null)
				return result;

			int index = GetLootTableCurrentIndex(gachaData);
			var reward = gachaComponent.GetLootTable(gachaData, index)?.GetReward(this, gameDatabase, gearDataComponent);
			if (reward != null)
			{
				result.Rewards.Add(reward);
				result.Status = GachaStatus.Success;
				int count = gachaData.SubLootTables?.Count ?? 0;
				LootTableIndexes[gachaId] = count == 0 ? 0 : (index + 1) % (count + 1);
			}
			return result;
		}

		#endregion

		#region In-app store

		// A purchase that went through: the bought item's bundle is delivered as its items.
		void IapStore_PurchaseCompleted(object sender, IapStoreComponent.PurchaseCompletedArgs e)
		{
			CurrentItemId = e.Item;
			IsGoogleRedeem = false;
			var item = World.CRM?.GetUserComponent<GameCrmComponent>(FedId)?.GetItem(e.Item);
			if (item != null)
				MoreAsync.FireAndForgetTask(_AddItems(item.BundleItems.GroupBy(x => x.Item).ToDictionary(x => x.Key, x => x.Sum(y => y.Quantity)), "menu.inbox_message_shop_purchase"));
		}

		// A code redeemed in the device's store: its items come through the inbox.
		void IapStore_GoogleRedeemCodeClaimed(object sender, EventArgs e)
		{
			IsGoogleRedeem = true;
		}

		#endregion

		#region The UI's forms of the requests

		// Redeems a coupon code and hands the answer to the callback.
		public void UseRedeemCoupon(string coupon, Action<IrisRedeemRequestResponse> callback)
		{
			MoreAsync.FireAndForgetTask(UseRedeemCouponTask(World.CancellationToken, coupon, callback));
		}

		async Task UseRedeemCouponTask(CancellationToken ct, string coupon, Action<IrisRedeemRequestResponse> callback)
		{
			var response = await RedeemCoupon(ct, coupon);
			IrisRedeemTracking?.Invoke(coupon, response);
			callback?.Invoke(response);
		}

		#endregion
	}
}
