using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game
{
	/// <summary>
	/// The game's reading of a player's CRM config: each setting is an entry of the config's game
	/// parameters under the member's name; a setting the config does not hold keeps its default
	/// (the caller's, where it passes one).
	/// </summary>
	public class GameCrmComponent : CRMComponent
	{
		// The CRM's settings the screens read: the ad's reward multiplier and its opt-out, the shop's
		// subscription, the outfits' purchase states, the
		// live ops' pop-up columns, and the news feed's images (downloaded once into the cache).

		public const int DefaultAdRewardMultiplier = 2;

		// A day.
		public const int DefaultAdRewardMultiplierDisabledTime = 86400;

		const string NewsFeedCacheFolder = "newsfeed";

		readonly Dictionary<string, DownloadableAsset> downloadableAssets = new Dictionary<string, DownloadableAsset>();

		/// <summary>
		/// Whether the CRM's pointcuts (its offers and popups at points of the flow) may show; the
		/// UI's roots turn them off while loading.
		/// </summary>
		public bool PointcutsEnabled { get; private set; } = true;

		IEnumerable<IapStoreItem> IapItems => CrmConfig?.IapStore?.Items ?? Enumerable.Empty<IapStoreItem>();

		IEnumerable<StoreItem> AllItems => IapItems.Cast<StoreItem>().Concat(CrmConfig?.OfflineStore?.Items ?? Enumerable.Empty<OfflineStoreItem>());

		/// <summary>
		/// The live ops' news feed, as the CRM's config lists it.
		/// </summary>
		List<GameNewsFeedItem> NewsFeed => GetParameter(nameof(NewsFeed), new List<GameNewsFeedItem>());

		/// <summary>
		/// The live ops' pop-up: its columns of cards, by the column's index.
		/// </summary>
		Dictionary<int, List<GameNewsFeedItem>> PopupColumns => GetParameter(nameof(PopupColumns), new Dictionary<int, List<GameNewsFeedItem>>());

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

		// How many times a hero may die in a guild war before it counts as dead for the war (the
		// HUD and the guild war result mark it dead from that count on); 1 when the CRM sets none.
		public static int GuildwarHeroMaxDead(UserComponentBase profile) => Get(profile, nameof(GuildwarHeroMaxDead), 1);

		public int GetMaxFriends(int defaultValue) => GetParameter(nameof(GetMaxFriends), defaultValue);

		/// <summary>
		/// A cooldown of the missions that the config sets (in seconds) over the levels' own.
		/// </summary>
		public bool HasMissionCooldown() => CrmConfig?.RawGameParameters?[nameof(GetMissionCooldown)] != null;

		public TimeSpan GetMissionCooldown() => TimeSpan.FromSeconds(GetParameter(nameof(GetMissionCooldown), 0.0));

		public string DeltaDNAEnvironmentKey() => GetParameter<string>(nameof(DeltaDNAEnvironmentKey), null);

		public string GetDeltaDNAUserID() => DDNA.Instance?.UserID ?? string.Empty;

		public float GetEURPerAGems(float defaultValue) => GetParameter(nameof(GetEURPerAGems), defaultValue);

		public int GetMaxOneTimeRewardsForRecruit(int defaultValue) => GetParameter(nameof(GetMaxOneTimeRewardsForRecruit), defaultValue);

		public int GetRecruitMaxLevel(int defaultValue) => GetParameter(nameof(GetRecruitMaxLevel), defaultValue);

		public bool IsAdsReplacementEnabled() => GetParameter(nameof(IsAdsReplacementEnabled), false);

		public int GetAdRewardMultiplier() => GetParameter(nameof(GetAdRewardMultiplier), DefaultAdRewardMultiplier);

		public int GetAdRewardMultiplierDisabledTime() => GetParameter(nameof(GetAdRewardMultiplierDisabledTime), DefaultAdRewardMultiplierDisabledTime);

		public bool IsMobaEnabled() => GetParameter(nameof(IsMobaEnabled), false);

		public bool IsMobaAlwaysActive() => GetParameter(nameof(IsMobaAlwaysActive), false);

		public bool IsEventFailSafeDesactivated() => GetParameter(nameof(IsEventFailSafeDesactivated), false);

		/// <summary>
		/// A special event that the CRM lists for deletion.
		/// </summary>
		public bool IsSEMEventToDelete(string eventId) => GetParameter(nameof(IsSEMEventToDelete), new List<string>()).Contains(eventId);

		public bool IsNoticeEnabled() => GetParameter(nameof(IsNoticeEnabled), false);

		/// <summary>
		/// A setting of the social hub's hero replacement (RepId, ExemptRepId, Outfit), for the player's own hero or for the others'; null when the config sets none.
		/// </summary>
		public string GetSocialHubReplacement(bool isPlayer, string key) => GetParameter("SocialHubReplacement", isPlayer ? "Player" : "Others", key, (string)null);

		/// <summary>
		/// The seconds a result screen counts down before an auto-replay goes on (a CRM game
		/// parameter); -1, no count-down, when the CRM sets none.
		/// </summary>
		public int GetAutoReplaySeconds() => GetParameter(nameof(GetAutoReplaySeconds), -1);

		/// <summary>
		/// The seconds the reward screen stays during an auto-replay before it closes (a CRM game
		/// parameter); -1, no count-down, when the CRM sets none.
		/// </summary>
		public int GetRewardScreenSeconds() => GetParameter(nameof(GetRewardScreenSeconds), -1);

		/// <summary>
		/// The story board (a scenario id) whose Normal level unlocks auto-replay on the team
		/// selection (a CRM game parameter); empty, no such board, when the CRM sets none.
		/// </summary>
		public string GetAutoReplayUnlockBoard() => GetParameter(nameof(GetAutoReplayUnlockBoard), string.Empty);

		// The CRM's switches the solo, dungeon and team selection screens read: whether speed stones
		// (the rush of a cleared level) and continuous play (replaying a level on its own) are offered.
		public bool AreSpeedStonesActive() => GetParameter(nameof(AreSpeedStonesActive), false);

		public bool IsContinuosPlayActive() => GetParameter(nameof(IsContinuosPlayActive), false);

		public void EnablePointcuts(bool isEnabled)
		{
			PointcutsEnabled = isEnabled;
		}

		/// <summary>
		/// A setting of the store item, or null when it has none.
		/// </summary>
		public string FindItemKey(StoreItem item, string key)
		{
			return item?.Keys != null && item.Keys.TryGetValue(key, out string value) ? value : null;
		}

		public string FindItemTab(StoreItem item) => item?.Tab;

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

		/// <summary>
		/// Whether the app store offers a subscription (the MOBA screens' premium button).
		/// </summary>
		public bool IsThereASubscriptionItemInTheShop() => IapItems.Any(IsSubscription);

		public bool IsStarterPack(StoreItem item) => IsKeySet(item, "starter_pack");

		/// <summary>
		/// A starter pack that the player's config marks as bought (the config is the player's own).
		/// </summary>
		public bool IsStarterPackBought(string entryId) => IsKeySet(FindItem(entryId), "bought");

		/// <summary>
		/// Whether the app store offers a starter pack the player has not bought.
		/// </summary>
		public bool HasStarterPacks() => IapItems.Any(x => IsStarterPack(x) && !IsStarterPackBought(x.EntryId));

		/// <summary>
		/// The string id of the starter packs' title for the player's tier, as the CRM's game
		/// parameters set it; null when they set none.
		/// </summary>
		public string GetStarterPackTierLocId() => GetParameter<string>(nameof(GetStarterPackTierLocId), null);

		public bool IsItemUnique(string entryId) => IsKeySet(FindItem(entryId), "unique");

		public BuyLimitation GetLimitation(StoreItem item) => Enum.TryParse(FindItemKey(item, "limitation"), out BuyLimitation limitation) ? limitation : BuyLimitation.None;

		public BuyLimitation GetLimitation(string entryId) => GetLimitation(FindItem(entryId));

		public int GetLimitationCount(StoreItem item) => int.TryParse(FindItemKey(item, "limitation_count"), out int count) ? count : 0;

		public int GetLimitationDays(StoreItem item) => int.TryParse(FindItemKey(item, "limitation_days"), out int days) ? days : 0;

		// What an item of the offline store gives (the ads' rewards read their amounts there).

		// The quantity that the offline store's item gives; 0 when the CRM lists no such item.
		public int GetOfflineQuantity(string entryId)
		{
			return GetOfflineStoreItem(entryId)?.BundleItems.Sum(x => x.Quantity) ?? 0;
		}

		// What the game's tracking reads of the CRM: an offline store item's price, the price and
		// quantity that a discount replaced (the item's settings), and whether ads multiply rewards.

		// The price of the item's first billing method; 0 when the CRM lists no such item.
		public float GetOfflinePrice(string entryId)
		{
			return (float)(GetOfflineStoreItem(entryId)?.BillingMethods.FirstOrDefault()?.ItemPrices.FirstOrDefault()?.Price ?? 0d);
		}

		// The price before the discount, or null when the item replaced none.
		public float? GetOfflineReplacedPrice(string entryId)
		{
			return float.TryParse(FindItemKey(GetOfflineStoreItem(entryId), "replaced_price"), NumberStyles.Float, CultureInfo.InvariantCulture, out float price) ? price : null;
		}

		// The quantity before the bonus, or 0 when the item replaced none.
		public float GetOfflineReplacedQuantity(string entryId)
		{
			return float.TryParse(FindItemKey(GetOfflineStoreItem(entryId), "replaced_quantity"), NumberStyles.Float, CultureInfo.InvariantCulture, out float quantity) ? quantity : 0f;
		}

		public bool IsAdRewardMultiplierActive() => GetParameter(nameof(IsAdRewardMultiplierActive), false);

		/// <summary>
		/// The redeem menu's settings (its coupon pools), or null when the config holds none.
		/// </summary>
		public RedeemMenuInfo GetRedeemMenuInfo() => GetParameter<RedeemMenuInfo>(nameof(RedeemMenuInfo), null);

		public List<OutfitStatus> GetOutfitStatus() => GetParameter(nameof(OutfitStatus), new List<OutfitStatus>());

		/// <summary>
		/// The asset of that name, whose download starts on the first request.
		/// </summary>
		public DownloadableAsset GetDownloadableAssetInfo(string assetName)
		{
			if (string.IsNullOrEmpty(assetName) || Session == null)
				return null;
			if (!downloadableAssets.TryGetValue(assetName, out DownloadableAsset asset))
			{
				downloadableAssets[assetName] = asset = new DownloadableAsset(assetName);
				asset.Download(Session, CancellationToken).FireAndForgetTask();
			}
			return asset;
		}

		/// <summary>
		/// The icon's file when it is downloaded already; otherwise null, and the callback gets the
		/// file once the download ends.
		/// </summary>
		public string GetIconPath(string iconName, Action<DownloadIconUserInterfaceRequestResponse> onComplete)
		{
			DownloadableAsset asset = GetDownloadableAssetInfo(iconName);
			string path = asset?.GetAssetPath(null);
			if (asset != null && path == null && onComplete != null)
				asset.OnSuccess += (sender, e) => onComplete(new DownloadIconUserInterfaceRequestResponse { IconPath = asset.GetAssetPath(null) });
			return path;
		}

		public int GetNewsFeedItemCount() => NewsFeed.Count;

		public GameNewsFeedItem GetNewsFeedItem(int index) => NewsFeed.ElementAtOrDefault(index);

		/// <summary>
		/// The card's place in the feed, -1 when none has this id.
		/// </summary>
		public int GetNewsFeedItemIndexById(string id) => NewsFeed.FindIndex(x => x.Id == id);

		public List<int> GetPopupColumnsIndexes() => PopupColumns.Keys.OrderBy(x => x).ToList();

		public List<GameNewsFeedItem> GetPopupItems(int index)
		{
			return PopupColumns.TryGetValue(index, out List<GameNewsFeedItem> items) && items != null ? items : new List<GameNewsFeedItem>();
		}

		public int GetPopupItemCount(int index) => GetPopupItems(index).Count;

		/// <summary>
		/// The local path of a news feed's image asset: from the cache, else downloaded there
		/// first; the answer fails when the asset can't be had.
		/// </summary>
		public void GetNewsFeedImagePath(string assetName, Action<NewsfeedRequestResponse> callback)
		{
			MoreAsync.FireAndForgetTask(GetNewsFeedImagePathTask(assetName, World.CancellationToken, callback));
		}

		async Task GetNewsFeedImagePathTask(string assetName, CancellationToken ct, Action<NewsfeedRequestResponse> callback)
		{
			NewsfeedRequestResponse response = new NewsfeedRequestResponse { Status = NewsfeedRequestResponse.RequestStatus.Failure };
			try
			{
				string path = await DownloadNewsFeedImage(assetName, ct);
				if (path != null)
				{
					response.Status = NewsfeedRequestResponse.RequestStatus.Success;
					response.Path = path;
				}
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch (Exception)
			{
			}
			callback?.Invoke(response);
		}

		async Task<string> DownloadNewsFeedImage(string assetName, CancellationToken ct)
		{
			if (string.IsNullOrEmpty(assetName))
				return null;
			string cached = Path.Combine(NewsFeedCacheFolder, assetName);
			if (!CacheStream.Exists(cached))
			{
				AssetsService assets = World.Authentication?.Session?.GetService<AssetsService>();
				if (assets == null)
					return null;
				byte[] data = await assets.GetAsset(assetName, null, ct);
				ct.ThrowIfCancellationRequested();
				if (data == null || data.Length == 0)
					return null;
				using (CacheStream stream = CacheStream.OpenWrite(cached))
					stream.Write(data, 0, data.Length);
			}
			return Path.Combine(TalrolinStream.CachePath, cached);
		}

		/// <summary>
		/// Downloads the images of the news feed's and the pop-up's cards ahead of the hub.
		/// </summary>
		public void PreloadNewsFeedIcons()
		{
			IEnumerable<string> images = NewsFeed.Where(x => x.IsIrisAsset).Select(x => x.SmallImage ?? x.Image)
				.Concat(PopupColumns.Values.Where(x => x != null).SelectMany(x => x).Where(x => x.IsIrisAsset).Select(x => x.SmallImage ?? x.Image))
				.Where(x => !string.IsNullOrEmpty(x)).Distinct();
			foreach (string image in images)
				MoreAsync.FireAndForgetTask(PreloadNewsFeedImage(image, World.CancellationToken));
		}

		async Task PreloadNewsFeedImage(string assetName, CancellationToken ct)
		{
			try
			{
				await DownloadNewsFeedImage(assetName, ct);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Developer's: forgets the downloaded news feed images, so the cards fetch them again.
		/// </summary>
		public void DebugNewsfeed()
		{
			string folder = Path.Combine(TalrolinStream.CachePath, NewsFeedCacheFolder);
			if (Directory.Exists(folder))
				Directory.Delete(folder, true);
		}

		/// <summary>
		/// Developer's: fetches the pop-up's card images again.
		/// </summary>
		public void DebugNewsfeedPopup()
		{
			DebugNewsfeed();
			PreloadNewsFeedIcons();
		}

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
		/// What the shop sets on an outfit: its id and its purchase states ("unavailable",
		/// "shopexclusive", ...).
		/// </summary>
		public class OutfitStatus
		{
			public string Id { get; set; }

			public List<string> Status { get; set; } = new List<string>();
		}

		/// <summary>
		/// A card of the live ops' news feed: where it leads, its colour, texts and image (a
		/// downloaded asset when IsIrisAsset).
		/// </summary>
		public class GameNewsFeedItem
		{
			public string Id { get; set; }

			public string Redirection { get; set; }

			public uint Color { get; set; }

			public string Label { get; set; }

			public string Title { get; set; }

			public string ShortDescription { get; set; }

			public string LongDescription { get; set; }

			public string Image { get; set; }

			// The card's small image (its asset's name when IsIrisAsset).
			public string SmallImage { get; set; }

			public bool IsIrisAsset { get; set; }
		}

		/// <summary>
		/// The answer to a news feed card's image request: whether the image came and the local path
		/// it can be loaded from.
		/// </summary>
		public class NewsfeedRequestResponse
		{
			public enum RequestStatus
			{
				Success,
				Failure,
			}

			public RequestStatus Status { get; set; }

			public string Path { get; set; }
		}
	}
}
