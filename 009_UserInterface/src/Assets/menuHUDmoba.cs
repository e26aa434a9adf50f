/*
 * Holds the image paths of the MOBA battle display as static string fields. Each path is the
 * folder name, a slash and a file name, so screens read a field by name instead of spelling out
 * the path. The fields are static and not readonly, so assigning one changes the path for every
 * later reader. Nothing here checks that a file exists.
 */
namespace UserInterface.Assets
{
	/// <summary>
	/// Image paths for the MOBA battle display, under the "menuHUDmoba" folder (the names the screens use).
	/// </summary>
	public class menuHUDmoba
	{
		/// <summary>
		/// Each path is relative, with no leading slash, and every field below keeps the same
		/// folder/name.png form.
		/// </summary>
		public static string hudmoba_bg_commands = "menuHUDmoba/hudmoba_bg_commands.png";

		public static string hudmoba_bg_playerStats = "menuHUDmoba/hudmoba_bg_playerStats.png";

		public static string hudmoba_bg_score = "menuHUDmoba/hudmoba_bg_score.png";

		public static string hudmoba_btn_ping = "menuHUDmoba/hudmoba_btn_ping.png";

		public static string hudmoba_btn_shop = "menuHUDmoba/hudmoba_btn_shop.png";

		public static string hudmoba_btn_skillsMenu = "menuHUDmoba/hudmoba_btn_skillsMenu.png";

		public static string hudmoba_btn_target_buildings = "menuHUDmoba/hudmoba_btn_target_buildings.png";

		public static string hudmoba_btn_target_minions = "menuHUDmoba/hudmoba_btn_target_minions.png";

		public static string hudmoba_frame_skillChoice = "menuHUDmoba/hudmoba_frame_skillChoice.png";

		/// <summary>
		/// The two skill-choice frames differ only by the _selected suffix in their paths.
		/// </summary>
		public static string hudmoba_frame_skillChoice_selected = "menuHUDmoba/hudmoba_frame_skillChoice_selected.png";

		/// <summary>
		/// The empty and full XP frames are separate files; the empty one carries an 02 suffix, and
		/// no 01 path exists among these fields.
		/// </summary>
		public static string hudmoba_hpBar_xpFrame_empty02 = "menuHUDmoba/hudmoba_hpBar_xpFrame_empty02.png";

		public static string hudmoba_hpBar_xpFrame_full = "menuHUDmoba/hudmoba_hpBar_xpFrame_full.png";

		public static string hudmoba_icon_commands_attack = "menuHUDmoba/hudmoba_icon_commands_attack.png";

		public static string hudmoba_icon_commands_chat = "menuHUDmoba/hudmoba_icon_commands_chat.png";

		public static string hudmoba_icon_commands_defend = "menuHUDmoba/hudmoba_icon_commands_defend.png";

		public static string hudmoba_icon_commands_rally = "menuHUDmoba/hudmoba_icon_commands_rally.png";

		public static string hudmoba_icon_ping = "menuHUDmoba/hudmoba_icon_ping.png";

		public static string hudmoba_icon_playerStats_assists = "menuHUDmoba/hudmoba_icon_playerStats_assists.png";

		public static string hudmoba_icon_playerStats_deaths = "menuHUDmoba/hudmoba_icon_playerStats_deaths.png";

		public static string hudmoba_icon_playerStats_kills = "menuHUDmoba/hudmoba_icon_playerStats_kills.png";

		/// <summary>
		/// The three latency icons share one prefix and differ only by their colour suffix; they
		/// are listed alphabetically: green, red, yellow.
		/// </summary>
		public static string hudmoba_icon_settings_latency_green = "menuHUDmoba/hudmoba_icon_settings_latency_green.png";

		public static string hudmoba_icon_settings_latency_red = "menuHUDmoba/hudmoba_icon_settings_latency_red.png";

		public static string hudmoba_icon_settings_latency_yellow = "menuHUDmoba/hudmoba_icon_settings_latency_yellow.png";

		public static string hudmoba_icon_settings_microphone = "menuHUDmoba/hudmoba_icon_settings_microphone.png";

		public static string hudmoba_icon_settings_options = "menuHUDmoba/hudmoba_icon_settings_options.png";

		public static string hudmoba_icon_settings_sounds = "menuHUDmoba/hudmoba_icon_settings_sounds.png";

		public static string hudmoba_icon_shopCurrency = "menuHUDmoba/hudmoba_icon_shopCurrency.png";

		/// <summary>
		/// This is the only field out of alphabetical order; it sits last.
		/// </summary>
		public static string hudmoba_glowBG_generic = "menuHUDmoba/hudmoba_glowBG_generic.png";
	}
}
