/*
 * Holds two sets of public string constants: URLs with web addresses, and ViewRegistry with the
 * names of menus, HUD states and popups. ViewRegistry values use a menu_ prefix for menus and HUD
 * entries, and a ui_ prefix for alerts, dialogs and similar overlays. Neither class has logic; the
 * constants only carry text.
 */
namespace UserInterface.Config
{
	/// <summary>
	/// Every address here is fixed text, except GACHA_DROP_RATES, which is the only one with a
	/// placeholder.
	/// </summary>
	public class URLs
	{
		/// <summary>
		/// The literal {LanguageCode} token is part of the constant and nothing in this class
		/// replaces it, so the string is a template rather than a finished address.
		/// </summary>
		public const string GACHA_DROP_RATES = "https://www.publisher.example/{LanguageCode}/game/dungeon-hunter-champions/gacha/";

		/// <summary>
		/// All seven DHC_ constants share that prefix and each holds the address of one social or
		/// community page.
		/// </summary>
		public const string DHC_FACEBOOK = "https://www.facebook.com/ExampleGamePage/";
		public const string DHC_FORUMS = "https://forum.publisher.example/index.php?f=2274&curpage=flist";
		public const string DHC_TWITTER = "https://twitter.com/ExampleGamePage";
		public const string DHC_YOUTUBE = "https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID";
        /// <summary>
        /// These addresses end in a # fragment, which stays part of the string as written.
        /// </summary>
        public const string DHC_WEIBO = "https://weibo.com/0000000000/profile?profile_ftype=1&is_all=1#_0";
        public const string DHC_BILIBILI = "https://space.bilibili.com/000000000/#/";
        public const string DHC_WECHAT = "http://apps.publisher.example/p/index.php/dhcpr/wechat_qrcode?follow=1";
    }

	/// <summary>
	/// Public const names, so as with the tutorial IDs, assemblies that reference them keep the old
	/// text until they are rebuilt.
	/// </summary>
	public class ViewRegistry
	{
		public const string MENU_HUD = "menu_hud";
		public const string MENU_HUD_SKILLDETAIL = "menu_hud_skillDetail";
		/// <summary>
		/// The menu_hud_action_ entries extend the HUD name with an action, and auto mode gets
		/// separate _on and _off names.
		/// </summary>
		public const string MENU_HUD_ACTION_SKILLCANCEL = "menu_hud_action_skillCancel";
		public const string MENU_HUD_ACTION_SWAP  = "menu_hud_action_swap";
		public const string MENU_HUD_ACTION_AUTOMODE_ON = "menu_hud_action_automode_on";
		public const string MENU_HUD_ACTION_AUTOMODE_OFF = "menu_hud_action_automode_off";
		public const string MENU_ARENA = "menu_arena";
		public const string MENU_RIVALS = "menu_rivals";
		/// <summary>
		/// Values from here on often use camelCase, as in menu_mobaLobby. The case is part of the
		/// name.
		/// </summary>
		public const string MENU_MOBALOBBY = "menu_mobaLobby";
		public const string MENU_COOPMAIN = "menu_coopMain";
		public const string MENU_COOPLOBBY = "menu_coopLobby";
        public const string MENU_COOPLOBBY_GUEST = "menu_coopLobbyGuest";
		public const string MENU_CHAMPIONINVENTORY = "menu_championInventory";		
        /// <summary>
        /// Unlike the others, this value ends in an underscore, so on its own it is a prefix rather
        /// than a complete view name.
        /// </summary>
        public const string MENU_CHAMPIONINVENTORY_TAB = "menu_championInventory_tab_";
		public const string MENU_COLLECTION_BOOK = "menu_collectionBook";
		public const string MENU_CHALLENGE = "menu_challenge";
		public const string MENU_GUIDE = "menu_guide";
		public const string MENU_ROADMAP = "menu_roadmap";
		public const string MENU_GACHA = "menu_gacha";
        /// <summary>
        /// Gacha subviews share the menu_gacha stem. Worldmap, boss dungeon and tower use the same
        /// _opened suffix on their own stems.
        /// </summary>
        public const string MENU_GACHA_OPENED = "menu_gacha_opened";
        public const string MENU_GACHA_ANIMATION = "menu_gacha_animation";
        public const string MENU_GACHA_RESULT = "menu_gacha_result";
		public const string MENU_FUSION = "menu_fusion";
        public const string MENU_HELP = "menu_help";
		public const string MENU_HINTS = "menu_hints";
		public const string MENU_CHANGENAME = "menu_changeName";
		public const string MENU_INBOX = "menu_inbox";
		public const string MENU_MAIN = "menu_main";
		/// <summary>
		/// The value menu_mobaModeSelection does not mirror the constant name.
		/// </summary>
		public const string MENU_MOBAMODES = "menu_mobaModeSelection";
		public const string MENU_SOLOMODES = "menu_soloModes";
		public const string MENU_POWERUP = "menu_powerUp";
		public const string MENU_POWERUP_RESULT = "menu_powerUp_result";
		public const string MENU_POWERUP_GEAR = "menu_powerUp_gear";
		public const string MENU_SHOP = "menu_shop";
		public const string MENU_STARTERPACK = "menu_starterPack";
		public const string MENU_WORLDMAP = "menu_worldMap";
		public const string MENU_WORLDMAP_OPENED = "menu_worldMap_opened";
		public const string MENU_ADVENTURE = "menu_adventure";
		public const string MENU_ADVENTURE_POP_UP = "menu_adventure_pop_up";
        public const string MENU_BOSSDUNGEON = "menu_boss_dungeon";
        public const string MENU_BOSSDUNGEON_OPENED = "menu_boss_dungeon_opened";
		public const string MENU_TOWER = "menu_tower";
        public const string MENU_TEAMSELECTION = "menu_teamSelection";
        public const string MENU_TOWER_OPENED = "menu_tower_opened";
		public const string MENU_WARRIORS_SELECTION = "menu_warriors_selection";

		/// <summary>
		/// Guild war views all share the menu_guild_war stem, with a suffix for each subview.
		/// </summary>
		public const string MENU_GUILD_WAR = "menu_guild_war";
		public const string MENU_GUILD_WAR_HUB = "menu_guild_war_hub";
		public const string MENU_GUILD_WAR_BATTLE = "menu_guild_war_battle";
		public const string MENU_GUILD_WAR_DEFENSE = "menu_guild_war_defense";
		public const string MENU_GUILD_WAR_ATTACK = "menu_guild_war_attack";
		public const string MENU_GUILD_WAR_RESULT = "menu_guild_war_result";
		public const string MENU_GUILD_WAR_DETAILS = "menu_guild_war_details";
        public const string MENU_GUILD_WAR_GUARDIANS = "menu_guild_war_guardians";

		public const string MENU_DEFEAT = "menu_defeat";
		public const string MENU_VICTORY = "menu_victory";
		public const string MENU_VICTORY_COMPLETE = "menu_victory_complete";
		/// <summary>
		/// This value sits under the menu_victory_ stem even though the name says only
		/// REWARD_POPUP. The gacha reward popup below uses menu_gacha_ instead.
		/// </summary>
		public const string MENU_REWARD_POPUP = "menu_victory_rewardPopup";
        public const string MENU_GACHA_REWARD_POPUP = "menu_gacha_rewardPopup";
		public const string MENU_STAT_REPORT = "menu_stat_report";

		public const string MENU_GUILD = "menu_guild";
		public const string MENU_GUILD_HOME = "menu_guild_home";
		public const string MENU_GUILD_MEMBERS = "menu_guild_members";
		public const string MENU_GUILD_STATS = "menu_guild_stats";
		public const string MENU_GUILD_RANKING = "menu_guild_ranking";
		public const string MENU_CREATE_GUILD = "menu_createGuild";
		public const string MENU_JOIN_GUILD = "menu_joinGuild";

		/// <summary>
		/// The ui_ entries run from here through UI_START_WAR, mixing lower-case values with
		/// camelCase ones such as ui_genericAlert.
		/// </summary>
		public const string UI_GENERICALERT = "ui_genericAlert";
		public const string UI_SYSTEMALERT = "ui_systemAlert";
		public const string UI_DEBUGALERT = "ui_debugAlert";
		public const string UI_LEVELUP = "ui_levelup";
		public const string UI_DIALOGS = "ui_dialogs";
		public const string UI_CONNECT_FACEBOOK = "ui_connect_facebook";
        public const string UI_CURRENCY_PREVIEW = "ui_currency_preview";
		public const string UI_START_WAR = "ui_startWar";

		/// <summary>
		/// The two handover-code views are all lower case with underscores, unlike the camelCase
		/// menu names above.
		/// </summary>
		public const string MENU_USE_HANDOVERCODE = "menu_use_handover_code";
		public const string MENU_CREATE_HANDOVERCODE_SUCCESS = "menu_create_handover_code_success";
	}
}
