using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Newtonsoft.Json.Linq;

namespace Game
{
	/// <summary>
	/// The game's reading of a player's CRM config: each setting is an entry of the config's game
	/// parameters under the member's name; a setting the config does not hold keeps its default
	/// (the caller's, where it passes one).
	/// </summary>
	public partial class GameCrmComponent : CRMComponent
	{
		/// <summary>
		/// Raised once this player's CRM component has initialized.
		/// </summary>
		public event EventHandler Initialized;

		protected override async System.Threading.Tasks.Task InitAsync(System.Threading.CancellationToken ct)
		{
			await base.InitAsync(ct);
			Initialized?.Invoke(this, EventArgs.Empty);
		}

		T GetParameter<T>(string name, T defaultValue)
		{
			JToken token = CrmConfig?.RawGameParameters?[name];
			return token == null || token.Type == JTokenType.Null ? defaultValue : token.ToObject<T>();
		}

		/// <summary>
		/// An entry of the object that the setting holds per id (a hero, an upgrade, an event).
		/// </summary>
		T GetParameter<T>(string name, string id, string key, T defaultValue)
		{
			JToken token = (CrmConfig?.RawGameParameters?[name] as JObject)?[id ?? ""];
			if (key != null)
				token = (token as JObject)?[key];
			return token == null || token.Type == JTokenType.Null ? defaultValue : token.ToObject<T>();
		}

		/// <summary>
		/// The CRM component of the component's player.
		/// </summary>
		static GameCrmComponent Of(UserComponentBase component)
		{
			return component?.World?.CRM?.GetUserComponent<GameCrmComponent>(component.FedId);
		}

		static T Get<T>(UserComponentBase component, string name, T defaultValue)
		{
			GameCrmComponent crm = Of(component);
			return crm == null ? defaultValue : crm.GetParameter(name, defaultValue);
		}

		public static bool ArenaNewSeasonAutoPost(UserComponentBase profile) => Get(profile, nameof(ArenaNewSeasonAutoPost), false);

		public static int ArenaPrevOpponentIgnoreCount(UserComponentBase profile) => Get(profile, nameof(ArenaPrevOpponentIgnoreCount), 0);

		// With no limit set, no request is trimmed.
		public static int CleanUpMaxFriendRequests(UserComponentBase profile) => Get(profile, nameof(CleanUpMaxFriendRequests), int.MaxValue);

		public static int CleanUpMaxClanRequests(UserComponentBase profile) => Get(profile, nameof(CleanUpMaxClanRequests), int.MaxValue);

		public static int CleanUpMaxClanInvites(UserComponentBase profile) => Get(profile, nameof(CleanUpMaxClanInvites), int.MaxValue);

		public static bool FriendsDevCheck(UserComponentBase social) => Get(social, nameof(FriendsDevCheck), false);

		public static int GuildSendGiftMinLastLogin(UserComponentBase clan) => Get(clan, nameof(GuildSendGiftMinLastLogin), 0);

		// Chats: a chat the config does not name is on; posts are limited only where it sets a limit.
		public bool IsChatEnabled(string chat) => GetParameter("ChatEnabled", chat, null, true);

		// A login calendar that the CRM switched off (by its calendar id); calendars are on by default.
		public bool IsCalendarDisable(string calendarId) => GetParameter("CalendarDisabled", calendarId, null, false);

		public double GetChatLimitationsTimePeriod() => GetParameter("ChatLimitationsTimePeriod", 0.0);

		public int GetChatLimitationsMaxPosts() => GetParameter("ChatLimitationsMaxPosts", int.MaxValue);

		public static int PrivateChatMaxListeningRooms(UserComponentBase chat) => Get(chat, nameof(PrivateChatMaxListeningRooms), 5);

		public static double GuildMemberFieldsRefreshDelay(UserComponentBase clan) => Get(clan, nameof(GuildMemberFieldsRefreshDelay), 0.0);

		// The hour of the day (UTC) at which the daily quests reset.
		public int DailyQuestHourResetOffset() => GetParameter(nameof(DailyQuestHourResetOffset), 0);

		/// <summary>
		/// The level an upgrade stops at; with none set, the upgrade's table bounds it.
		/// </summary>
		public static int GetUpgradeMaxLevel(UserComponentBase profile, string name)
		{
			GameCrmComponent crm = Of(profile);
			return crm == null ? int.MaxValue : crm.GetParameter(nameof(GetUpgradeMaxLevel), name, null, int.MaxValue);
		}

		/// <summary>
		/// A hero's fusion recipe as the CRM sets it, over its design value.
		/// </summary>
		static T FusionRecipe<T>(UserComponentBase profile, string heroId, string key, T designValue)
		{
			GameCrmComponent crm = Of(profile);
			return crm == null ? designValue : crm.GetParameter("FusionRecipes", heroId, key, designValue);
		}

		public static bool IsFusionRecipesShowCombinations(UserComponentBase profile, string heroId, bool showCombinations) => FusionRecipe(profile, heroId, "ShowCombinations", showCombinations);

		public static bool IsFusionRecipesEnabled(UserComponentBase profile, string heroId, bool enabled) => FusionRecipe(profile, heroId, "Enabled", enabled);

		public static string FusionRecipesCurrencyId(UserComponentBase profile, string heroId, string currencyId) => FusionRecipe(profile, heroId, "CurrencyId", currencyId);

		public static int FusionRecipesCostAmount(UserComponentBase profile, string heroId, int costAmount) => FusionRecipe(profile, heroId, "CostAmount", costAmount);

		public static bool UseGuildwarNotFoundWorkaround(UserComponentBase profile) => Get(profile, nameof(UseGuildwarNotFoundWorkaround), false);

		public static int GuildwarBenchSizeMin(UserComponentBase profile) => Get(profile, nameof(GuildwarBenchSizeMin), 0);

		public static int GuildwarBenchSizeMax(UserComponentBase profile) => Get(profile, nameof(GuildwarBenchSizeMax), int.MaxValue);

		public static int GuildwarMatchesRecentIgnoreSize(UserComponentBase profile) => Get(profile, nameof(GuildwarMatchesRecentIgnoreSize), 0);

		public static int GuildwarMatchesPriorityRank(UserComponentBase profile) => Get(profile, nameof(GuildwarMatchesPriorityRank), 0);

		public static int GuildwarMatchesPriorityScore(UserComponentBase profile) => Get(profile, nameof(GuildwarMatchesPriorityScore), 0);

		public static int GuildwarOffRankPriority(UserComponentBase profile) => Get(profile, nameof(GuildwarOffRankPriority), 0);

		public static int GuildwarAlreadyMatchedPriority(UserComponentBase profile) => Get(profile, nameof(GuildwarAlreadyMatchedPriority), 0);

		public static int GuildwarBadMatchPriority(UserComponentBase profile) => Get(profile, nameof(GuildwarBadMatchPriority), 0);

		public static int GuildwarMatchesProcessSize(UserComponentBase profile) => Get(profile, nameof(GuildwarMatchesProcessSize), int.MaxValue);

		public static int GuildwarMatchupWinGPReward(UserComponentBase profile) => Get(profile, nameof(GuildwarMatchupWinGPReward), 0);

		public static int GuildwarLogsDefeatDelay(UserComponentBase profile) => Get(profile, nameof(GuildwarLogsDefeatDelay), 0);

		public static bool GuildwarPNTryGCMAlways(UserComponentBase profile) => Get(profile, nameof(GuildwarPNTryGCMAlways), false);

		public static bool GuildwarPNTryAPNSAlways(UserComponentBase profile) => Get(profile, nameof(GuildwarPNTryAPNSAlways), false);

		public static bool GuildwarPNTryFCMAlways(UserComponentBase profile) => Get(profile, nameof(GuildwarPNTryFCMAlways), false);

		public static bool GuildwarPNUseAllTransports(UserComponentBase profile) => Get(profile, nameof(GuildwarPNUseAllTransports), false);

		public static int GuildwarMatchesRequestSize(UserComponentBase profile) => Get(profile, nameof(GuildwarMatchesRequestSize), 100);

		public static int GuildwarBenchSizeMaxGap(UserComponentBase profile) => Get(profile, nameof(GuildwarBenchSizeMaxGap), 0);

		public int GetMaxFriends(int defaultValue) => GetParameter(nameof(GetMaxFriends), defaultValue);

		/// <summary>
		/// A cooldown of the missions that the config sets (in seconds) over the levels' own.
		/// </summary>
		public bool HasMissionCooldown() => CrmConfig?.RawGameParameters?[nameof(GetMissionCooldown)] != null;

		public TimeSpan GetMissionCooldown() => TimeSpan.FromSeconds(GetParameter(nameof(GetMissionCooldown), 0.0));

		public string DeltaDNAEnvironmentKey() => GetParameter<string>(nameof(DeltaDNAEnvironmentKey), null);

		public float GetEURPerAGems(float defaultValue) => GetParameter(nameof(GetEURPerAGems), defaultValue);

		public int GetMaxOneTimeRewardsForRecruit(int defaultValue) => GetParameter(nameof(GetMaxOneTimeRewardsForRecruit), defaultValue);

		public int GetRecruitMaxLevel(int defaultValue) => GetParameter(nameof(GetRecruitMaxLevel), defaultValue);

		public bool IsAdsReplacementEnabled() => GetParameter(nameof(IsAdsReplacementEnabled), false);

		public bool IsMobaEnabled() => GetParameter(nameof(IsMobaEnabled), false);

		public bool IsMobaAlwaysActive() => GetParameter(nameof(IsMobaAlwaysActive), false);

		public bool IsEventFailSafeDesactivated() => GetParameter(nameof(IsEventFailSafeDesactivated), false);

		/// <summary>
		/// A special event that the CRM lists for deletion.
		/// </summary>
		public bool IsSEMEventToDelete(string eventId) => GetParameter(nameof(IsSEMEventToDelete), new List<string>()).Contains(eventId);

		public bool IsNoticeEnabled() => GetParameter(nameof(IsNoticeEnabled), false);

		/// <summary>
		/// A setting of the store item, or null when it has none.
		/// </summary>
		public string FindItemKey(StoreItem item, string key)
		{
			return item?.Keys != null && item.Keys.TryGetValue(key, out string value) ? value : null;
		}

		public string FindItemTab(StoreItem item) => item?.Tab;

		IEnumerable<IapStoreItem> IapItems => CrmConfig?.IapStore?.Items ?? Enumerable.Empty<IapStoreItem>();

		IEnumerable<StoreItem> AllItems => IapItems.Cast<StoreItem>().Concat(CrmConfig?.OfflineStore?.Items ?? Enumerable.Empty<OfflineStoreItem>());

		public IapStoreItem GetItem(string entryId) => IapItems.FirstOrDefault(x => x.EntryId == entryId);

		/// <summary>
		/// The app store item whose bundle gives exactly these items.
		/// </summary>
		public IapStoreItem GetItem(IReadOnlyDictionary<string, int> items) => IapItems.FirstOrDefault(x => VerifyItems(x, items));

		/// <summary>
		/// Whether the item's bundle gives exactly these items, in these quantities.
		/// </summary>
		public bool VerifyItems(StoreItem item, IReadOnlyDictionary<string, int> items)
		{
			return item.BundleItems.Count == items.Count && item.BundleItems.All(x => items.TryGetValue(x.Item, out int quantity) && quantity == x.Quantity);
		}

		public OfflineStoreItem GetOfflineStoreItem(string entryId) => CrmConfig?.OfflineStore?.Items.FirstOrDefault(x => x.EntryId == entryId);

		StoreItem FindItem(string entryId) => AllItems.FirstOrDefault(x => x.EntryId == entryId);

		bool IsKeySet(StoreItem item, string key) => bool.TryParse(FindItemKey(item, key), out bool set) && set;

		/// <summary>
		/// An item of a cascade: offers of one cascade id that unlock one after the other, by index.
		/// </summary>
		public bool IsCascadeItem(StoreItem item) => FindItemKey(item, "cascade_id") != null;

		public int GetCascadeIndex(StoreItem item) => int.TryParse(FindItemKey(item, "cascade_index"), out int index) ? index : -1;

		public bool IsSubscription(StoreItem item) => IsKeySet(item, "subscription");

		public bool IsStarterPack(StoreItem item) => IsKeySet(item, "starter_pack");

		/// <summary>
		/// A starter pack that the player's config marks as bought (the config is the player's own).
		/// </summary>
		public bool IsStarterPackBought(string entryId) => IsKeySet(FindItem(entryId), "bought");

		public bool IsItemUnique(string entryId) => IsKeySet(FindItem(entryId), "unique");

		public BuyLimitation GetLimitation(StoreItem item) => Enum.TryParse(FindItemKey(item, "limitation"), out BuyLimitation limitation) ? limitation : BuyLimitation.None;

		public BuyLimitation GetLimitation(string entryId) => GetLimitation(FindItem(entryId));

		public int GetLimitationCount(StoreItem item) => int.TryParse(FindItemKey(item, "limitation_count"), out int count) ? count : 0;

		public int GetLimitationDays(StoreItem item) => int.TryParse(FindItemKey(item, "limitation_days"), out int days) ? days : 0;

		public class CouponPool
		{
			public string PoolId { get; set; }

			public DateTime Expiration { get; set; }

			// What a coupon of the pool gives: amounts by item id.
			public Dictionary<string, int> Rewards { get; set; } = new Dictionary<string, int>();
		}

		public class RedeemMenuInfo
		{
			public List<CouponPool> CouponPools { get; set; } = new List<CouponPool>();

			// The texts of the inbox message that brings a coupon's rewards.
			public string InboxTitleLocId { get; set; }
			public string InboxSubtitleLocId { get; set; }
			public string InboxMessageLocId { get; set; }
		}

		/// <summary>
		/// The redeem menu's settings (its coupon pools), or null when the config holds none.
		/// </summary>
		public RedeemMenuInfo GetRedeemMenuInfo() => GetParameter<RedeemMenuInfo>(nameof(RedeemMenuInfo), null);
	}
}
