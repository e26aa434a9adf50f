/*
 * Turns a redirection into a pushed menu through three entry points that share the tables below. A
 * live-ops id is split on the live-ops separator; it is either handed to the live-ops bridge or
 * looked up in GotoMenus. An achievement's redirection text is parsed into a RedirectionType and
 * an offer id, then passed on to the third entry point. That one looks the type up in TypeMenus,
 * with ShopTabs supplying a shop tab when none is given. All three end in Push, which brings a
 * menu already on the stack back to the top instead of pushing a second copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using UserInterface.Bridges.LiveOps;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Config;

namespace UserInterface.Managers
{
	/// <summary>
	/// Opens the screen that a redirection names: a live-ops id ("goto:menu_x", "iap:...",
	/// "pointcut:...", "survey:...") or a RedirectionType with its details.
	/// </summary>
	public static class RedirectionManager
	{
		/// <summary>
		/// Several targets share one screen type. Each key must appear only once: the collection
		/// initializer adds every entry, and a repeated key throws when the class is first used.
		/// </summary>
		private static readonly Dictionary<string, Type> GotoMenus = new Dictionary<string, Type>
		{
			{ LiveOpsRedirections.MENU_ACHIEVEMENTS, typeof(UserInterface.Menus.ActivityJournal.Achievements) },
			{ LiveOpsRedirections.MENU_DAILIES, typeof(UserInterface.Menus.ActivityJournal.DailyQuests) },
			{ LiveOpsRedirections.MENU_MISSIONS, typeof(UserInterface.Menus.ActivityJournal.DailyQuests) },
			{ LiveOpsRedirections.MENU_ADVENTURE, typeof(UserInterface.Menus.SOLO.Adventure.Adventure) },
			{ LiveOpsRedirections.MENU_ARENA, typeof(UserInterface.Menus.Arena.Arena) },
			{ LiveOpsRedirections.MENU_RIVALS, typeof(UserInterface.Menus.Arena.Rivals) },
			{ LiveOpsRedirections.MENU_CHAMPIONS, typeof(UserInterface.Menus.Inventory.ChampionInventory) },
			{ LiveOpsRedirections.MENU_CHAMPIONS_AWAKEN, typeof(UserInterface.Menus.Inventory.ChampionInventory) },
			{ LiveOpsRedirections.MENU_CHAMPIONS_GEAR, typeof(UserInterface.Menus.Inventory.ChampionInventory) },
			{ LiveOpsRedirections.MENU_CHAMPIONS_OUTFITS, typeof(UserInterface.Menus.Inventory.ChampionInventory) },
			{ LiveOpsRedirections.MENU_CHAMPIONS_RATING, typeof(UserInterface.Menus.Inventory.ChampionInventory) },
			{ LiveOpsRedirections.MENU_CHAMPIONS_SKILLS, typeof(UserInterface.Menus.Inventory.ChampionInventory) },
			{ LiveOpsRedirections.MENU_COLLECTION_BOOK, typeof(UserInterface.Menus.Inventory.CollectionBook) },
			{ LiveOpsRedirections.MENU_COLLECTION_OUTFITS, typeof(UserInterface.Menus.Inventory.CollectionBook) },
			{ LiveOpsRedirections.MENU_COOP, typeof(UserInterface.Menus.Coop.CoopMain) },
			{ LiveOpsRedirections.MENU_DUNGON, typeof(UserInterface.Menus.BossDungeon.BossDungeon) },
			{ LiveOpsRedirections.MENU_DUNGEON_CHAMPION, typeof(UserInterface.Menus.BossDungeon.BossDungeon) },
			{ LiveOpsRedirections.MENU_ELIXIR_FUSION, typeof(UserInterface.Menus.Inventory.ElixirLab) },
			{ LiveOpsRedirections.MENU_GACHA, typeof(UserInterface.Menus.Gacha.Gacha) },
			{ LiveOpsRedirections.MENU_GACHA_EXOTIC, typeof(UserInterface.Menus.Gacha.Gacha) },
			{ LiveOpsRedirections.MENU_GACHA_SHARDS, typeof(UserInterface.Menus.Gacha.Gacha) },
			{ LiveOpsRedirections.MENU_GACHA_FUSION, typeof(UserInterface.Menus.Gacha.Gacha) },
			{ LiveOpsRedirections.MENU_INBOX, typeof(UserInterface.Menus.Inbox.Inbox) },
			{ LiveOpsRedirections.MENU_MAIN, typeof(UserInterface.Menus.HUD.SocialHub) },
			{ LiveOpsRedirections.MENU_MOBAMODES, typeof(UserInterface.Menus.MOBA.MobaModeSelection) },
			{ LiveOpsRedirections.MENU_MOBA_LOBBY, typeof(UserInterface.Menus.MOBA.MobaLobby) },
			{ LiveOpsRedirections.MENU_NEWS, typeof(UserInterface.Menus.ActivityJournal.JournalToday) },
			{ LiveOpsRedirections.MENU_NEWS_CURRENCY_EVENT, typeof(UserInterface.Menus.ActivityJournal.JournalToday) },
			{ LiveOpsRedirections.MENU_EVENTBINGO, typeof(UserInterface.Menus.ActivityJournal.JournalToday) },
			{ LiveOpsRedirections.MENU_PLAYER_GUIDE, typeof(UserInterface.Menus.ActivityJournal.JournalGuide) },
			{ LiveOpsRedirections.MENU_POWERUP, typeof(UserInterface.Menus.PowerUp.PowerUp) },
			{ LiveOpsRedirections.MENU_PROMOTE, typeof(UserInterface.Menus.PowerUp.PowerUp) },
			{ LiveOpsRedirections.MENU_SHOP, typeof(UserInterface.Menus.Shop.ShopView) },
			{ LiveOpsRedirections.MENU_SHOP_BLACKMARKET, typeof(UserInterface.Menus.Shop.ShopView) },
			{ LiveOpsRedirections.MENU_SHOP_BUNDLES, typeof(UserInterface.Menus.Shop.ShopView) },
			{ LiveOpsRedirections.MENU_SHOP_GUILD, typeof(UserInterface.Menus.Shop.ShopView) },
			{ LiveOpsRedirections.MENU_SHOP_OUTFITS, typeof(UserInterface.Menus.Shop.ShopView) },
			{ LiveOpsRedirections.MENU_SOLOMODES, typeof(UserInterface.Menus.SOLO.SoloModes) },
			{ LiveOpsRedirections.MENU_SOCIAL_RECRUIT, typeof(UserInterface.Menus.Social.Social) },
			{ LiveOpsRedirections.MENU_STARTERPACK, typeof(UserInterface.Menus.Shop.ShopStarterPacks) },
			{ LiveOpsRedirections.MENU_TOWER, typeof(UserInterface.Menus.Tower.Tower) },
			{ LiveOpsRedirections.MENU_GUILDWAR, typeof(UserInterface.Menus.GuildWar.GuildWar) },
			{ LiveOpsRedirections.MENU_LEADERBOARDS, typeof(UserInterface.Menus.Leaderboards.Leaderboards) },
			{ LiveOpsRedirections.MENU_CASCADE_OFFER, typeof(UserInterface.Menus.Shop.Controls.ShopCascadingOfferPopUp) },
			{ LiveOpsRedirections.MENU_MULTIPLE_OFFER, typeof(UserInterface.Menus.Shop.Controls.ShopMultipleOfferPopUp) },
			{ LiveOpsRedirections.MENU_REDEEM_CODE, typeof(UserInterface.Menus.Social.RedeemCodePopUp) },
		};

		/// <summary>
		/// As with GotoMenus, keys must be distinct. A redirection type with no entry here leads to
		/// no screen at all.
		/// </summary>
		private static readonly Dictionary<RedirectionType, Type> TypeMenus = new Dictionary<RedirectionType, Type>
		{
			{ RedirectionType.Moba, typeof(UserInterface.Menus.MOBA.MobaModeSelection) },
			{ RedirectionType.Coop, typeof(UserInterface.Menus.Coop.CoopMain) },
			{ RedirectionType.WorldMap, typeof(UserInterface.Menus.SOLO.Adventure.Adventure) },
			{ RedirectionType.Shop, typeof(UserInterface.Menus.Shop.ShopView) },
			{ RedirectionType.ShopRefill, typeof(UserInterface.Menus.Shop.ShopView) },
			{ RedirectionType.ShopSpecial, typeof(UserInterface.Menus.Shop.ShopView) },
			{ RedirectionType.SpecialShop, typeof(UserInterface.Menus.Shop.ShopView) },
			{ RedirectionType.PVPShop, typeof(UserInterface.Menus.Shop.ShopView) },
			{ RedirectionType.AdShop, typeof(UserInterface.Menus.Shop.ShopView) },
			{ RedirectionType.AdsReplacementShop, typeof(UserInterface.Menus.Shop.ShopView) },
			{ RedirectionType.GuildShop, typeof(UserInterface.Menus.Shop.ShopView) },
			{ RedirectionType.BlackMarket, typeof(UserInterface.Menus.Shop.ShopView) },
			{ RedirectionType.ShopBundle, typeof(UserInterface.Menus.Shop.ShopView) },
			{ RedirectionType.BundleShop, typeof(UserInterface.Menus.Shop.ShopView) },
			{ RedirectionType.ShopCoop, typeof(UserInterface.Menus.Shop.ShopView) },
			{ RedirectionType.ShopOutfits, typeof(UserInterface.Menus.Shop.ShopView) },
			{ RedirectionType.ShopSNK, typeof(UserInterface.Menus.Shop.ShopView) },
			{ RedirectionType.ShopEvent, typeof(UserInterface.Menus.Shop.ShopView) },
			{ RedirectionType.GuildJoin, typeof(UserInterface.Menus.Guild.JoinGuild) },
			{ RedirectionType.GuildCreate, typeof(UserInterface.Menus.Guild.CreateGuild) },
			{ RedirectionType.GuildGift, typeof(UserInterface.Menus.Guild.Guild) },
			{ RedirectionType.GuildCheckin, typeof(UserInterface.Menus.Guild.Guild) },
			{ RedirectionType.GuildInfo, typeof(UserInterface.Menus.Guild.Guild) },
			{ RedirectionType.GuildWar, typeof(UserInterface.Menus.GuildWar.GuildWar) },
			{ RedirectionType.PowerUp, typeof(UserInterface.Menus.PowerUp.PowerUp) },
			{ RedirectionType.PowerUpGear, typeof(UserInterface.Menus.PowerUp.GearPowerUp) },
			{ RedirectionType.Evolve, typeof(UserInterface.Menus.PowerUp.PowerUp) },
			{ RedirectionType.Summon, typeof(UserInterface.Menus.Gacha.Gacha) },
			{ RedirectionType.SummonCommon, typeof(UserInterface.Menus.Gacha.Gacha) },
			{ RedirectionType.SummonRare, typeof(UserInterface.Menus.Gacha.Gacha) },
			{ RedirectionType.SummonChampionShard, typeof(UserInterface.Menus.Gacha.Gacha) },
			{ RedirectionType.RitualSummon, typeof(UserInterface.Menus.Gacha.Gacha) },
			{ RedirectionType.Fusion, typeof(UserInterface.Menus.Gacha.Gacha) },
			{ RedirectionType.Boss, typeof(UserInterface.Menus.BossDungeon.BossDungeon) },
			{ RedirectionType.Dungeon, typeof(UserInterface.Menus.BossDungeon.BossDungeon) },
			{ RedirectionType.Friends, typeof(UserInterface.Menus.Social.Social) },
			{ RedirectionType.UseFriendLending, typeof(UserInterface.Menus.Social.Social) },
			{ RedirectionType.Gear, typeof(UserInterface.Menus.Inventory.ChampionInventory) },
			{ RedirectionType.Awaken, typeof(UserInterface.Menus.Inventory.ChampionInventory) },
			{ RedirectionType.Rivals, typeof(UserInterface.Menus.Arena.Rivals) },
			{ RedirectionType.Tower, typeof(UserInterface.Menus.Tower.Tower) },
			{ RedirectionType.Arena, typeof(UserInterface.Menus.Arena.Arena) },
			{ RedirectionType.Missions, typeof(UserInterface.Menus.ActivityJournal.DailyQuests) },
			{ RedirectionType.ByAchievementData, typeof(UserInterface.Menus.ActivityJournal.Achievements) },
			{ RedirectionType.Leaderboard, typeof(UserInterface.Menus.Leaderboards.Leaderboards) },
			{ RedirectionType.Roadmap, typeof(UserInterface.Menus.ActivityJournal.Roadmap) },
			{ RedirectionType.RoadmapGoal, typeof(UserInterface.Menus.ActivityJournal.Roadmap) },
			{ RedirectionType.NewsFeed, typeof(UserInterface.Menus.ActivityJournal.JournalToday) },
			{ RedirectionType.NewsFeedBingoEvent, typeof(UserInterface.Menus.ActivityJournal.JournalToday) },
			{ RedirectionType.NewsFeedCurrencyEvent, typeof(UserInterface.Menus.ActivityJournal.JournalToday) },
			{ RedirectionType.CascadeOffer, typeof(UserInterface.Menus.Shop.Controls.ShopCascadingOfferPopUp) },
			{ RedirectionType.MultipleOffer, typeof(UserInterface.Menus.Shop.Controls.ShopMultipleOfferPopUp) },
			{ RedirectionType.CustomerCare, typeof(UserInterface.Menus.Setting.CustomerCare) },
			{ RedirectionType.RedeemCode, typeof(UserInterface.Menus.Social.RedeemCodePopUp) },
			{ RedirectionType.Inbox, typeof(UserInterface.Menus.Inbox.Inbox) },
		};

		// The shop's tab that a shop redirection names (as the redirections cached outside the menus name it).
		private static readonly Dictionary<RedirectionType, string> ShopTabs = new Dictionary<RedirectionType, string>
		{
			{ RedirectionType.SpecialShop, UserInterface.Bridges.Shop.ShopBridge.TAB_INDEX_SPECIAL },
			{ RedirectionType.GuildShop, UserInterface.Bridges.Shop.ShopBridge.TAB_INDEX_GUILD },
			{ RedirectionType.PVPShop, UserInterface.Bridges.Shop.ShopBridge.TAB_INDEX_PVP },
		};

		/// <summary>
		/// A live-ops id: "iap:", "survey:" and "pointcut:" go to the live-ops bridge; "goto:target"
		/// pushes the screen registered for target, an offer's pop-up on the cascade that follows
		/// its target. An unknown target does nothing.
		/// </summary>
		public static void Redirect(RootManager root, string redirectionId)
		{
			// A null root or an empty id does nothing.
			if (root == null || string.IsNullOrEmpty(redirectionId))
				return;
			// For an id written like "goto:menu_x", the split gives two parts: parts[0] chooses
			// the action and the last part names the target.
			string[] parts = redirectionId.Split(LiveOpsRedirections.SEPARATOR);
			LiveOpsBridge liveOps = root.GetBridge<LiveOpsBridge>();
			// The prefix is lower-cased before the compare, so the case labels match only as
			// lower-case constants.
			switch (parts[0].ToLower())
			{
				case LiveOpsRedirections.IAP_PURCHASE:
					// The three bridge actions receive the whole id, prefix included; a missing
					// live-ops bridge turns each of them into a no-op.
					liveOps?.PurchaseItem(redirectionId);
					return;
				case LiveOpsRedirections.SURVEY:
					liveOps?.Survey(redirectionId);
					return;
				case LiveOpsRedirections.POINTCUT_TRIGGER:
					liveOps?.TriggerPointcut(redirectionId);
					return;
			}
			// The prefix is not checked here, so any id whose last part is a registered target
			// pushes that screen. Otherwise, an id of three or more parts pushes a pop-up when its
			// second-to-last part names one that is ShopMultipleOfferPopUp or derives from it; the
			// last part becomes the cascade id. Anything else does nothing.
			if (GotoMenus.TryGetValue(parts.Last(), out Type menu))
				Push(root, menu);
			// An offer's pop-up names its cascade after the target ("goto:menu_cascade_offer:cascade_id").
			else if (parts.Length > 2 && GotoMenus.TryGetValue(parts[parts.Length - 2], out menu) && typeof(UserInterface.Menus.Shop.Controls.ShopMultipleOfferPopUp).IsAssignableFrom(menu))
				Push(root, menu, new UserInterface.Menus.Shop.Data.ShopCascadingOfferPopUpParam { CascadeId = parts.Last() });
		}

		/// <summary>
		/// A quest's or challenge's redirection as its design names it: a redirection type, then,
		/// after the separator, the offer it opens ("CascadeOffer:cascade_id"); a quest naming none
		/// takes the given type.
		/// </summary>
		public static void Redirect(RootManager root, AchievementData achievement, RedirectionType type)
		{
			// A null achievement or a null redirection text gives no parts, so the given type
			// stands.
			string[] parts = achievement?.MenuRedirection?.Split(LiveOpsRedirections.SEPARATOR) ?? new string[0];
			// Enum.TryParse is case-sensitive here and also accepts a numeric string; a first part
			// that parses as neither keeps the given type.
			if (parts.Length > 0 && Enum.TryParse(parts[0], out RedirectionType named))
				type = named;
			// The text after the separator becomes the offer id, and ElementAtOrDefault gives null
			// when there is none. For example, "CascadeOffer:abc" gives type CascadeOffer and
			// offer id "abc".
			Redirect(root, type, achievementDefinition: achievement, offerId: parts.ElementAtOrDefault(1));
		}

		/// <summary>
		/// Pushes the screen of a redirection type with the details it names: an offer's pop-up
		/// opens on the offer (its cascade), the shop on the tab given, else on the tab its type names; a
		/// type with no screen does nothing.
		/// </summary>
		public static void Redirect(RootManager root, RedirectionType type, DifficultyVO difficulty = null, AchievementData achievementDefinition = null,
			string championId = null, string gachaId = null, string tabId = null, bool? fromHud = null, string currencyId = null,
			string redirectCategory = null, string remainRedirectionType = null, int stage = 0, int substage = 0, string newsFeedMilestone = null,
			int? LeaderboardEventId = null, string eventId = null, string offerId = null, bool needsCompleted = false, bool shouldSetStates = false,
			bool enableAnimation = true)
		{
			// A null root, or a type not in TypeMenus, does nothing.
			if (root == null || !TypeMenus.TryGetValue(type, out Type menu))
				return;
			// When no tab is passed, ShopTabs supplies one for its three shop types; for any other
			// type the failed lookup leaves tabId null.
			if (string.IsNullOrEmpty(tabId))
				ShopTabs.TryGetValue(type, out tabId);
			// The tab is written to the world's temporary cache under "UI_RedirectionTabIndex"
			// before the push, and only when the screen is the shop.
			if (menu == typeof(UserInterface.Menus.Shop.ShopView) && !string.IsNullOrEmpty(tabId))
				root.Stage.World.TemporaryCache.SetData<string>("UI_RedirectionTabIndex", tabId);
			// Only the two offer types get a parameter, which carries offerId as the cascade id;
			// offerId is null when the caller gave none.
			bool isOffer = type == RedirectionType.CascadeOffer || type == RedirectionType.MultipleOffer;
			Push(root, menu, isOffer ? new UserInterface.Menus.Shop.Data.ShopCascadingOfferPopUpParam { CascadeId = offerId } : null);
		}

		private static void Push(RootManager root, Type menu, object param = null)
		{
			// A menu already on the stack has everything above it popped and does not receive
			// param; any other menu is pushed with param.
			if (root.MenuStack.GetMenuIndexInStack(menu) != Ixtarex.Engine.UI.Controls.MenuStack.INVALID_INDEX)
				root.MenuStack.PopAllAbove(menu);
			else
				root.MenuStack.Push(menu, param);
		}
	}
}
