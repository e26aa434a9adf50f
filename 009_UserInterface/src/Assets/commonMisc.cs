/*
 * Holds relative paths for shared frames, gradient maps, loader images, tabs and bars, each a
 * public static string under the commonMisc folder. No field reads another. Because the fields are
 * static and writable, one assignment changes the value for every later reader in the process.
 * Each path is "commonMisc/", then the field name, then ".png".
 */
namespace UserInterface.Assets
{
    /// <summary>
    /// There is no constructor or instance member, so access always goes through the type name, as
    /// in commonMisc.loader_bg.
    /// </summary>
    public class commonMisc
    {
		public static string bottom_frame = "commonMisc/bottom_frame.png";

		public static string frame_background01 = "commonMisc/frame_background01.png";

		public static string frame_bossCinematic_bottom = "commonMisc/frame_bossCinematic_bottom.png";

		public static string frame_bossCinematic_top = "commonMisc/frame_bossCinematic_top.png";

		public static string frame_energyTimer = "commonMisc/frame_energyTimer.png";

		public static string frame_gacha_dropRates = "commonMisc/frame_gacha_dropRates.png";

		public static string frame_reward = "commonMisc/frame_reward.png";

		/// <summary>
		/// The four glow paths differ only in their two-digit suffix, 01 to 04. Selecting one by
		/// number means writing the zero-padded form, for example 2 becomes frame_reward_glow02.
		/// </summary>
		public static string frame_reward_glow01 = "commonMisc/frame_reward_glow01.png";

		public static string frame_reward_glow02 = "commonMisc/frame_reward_glow02.png";

		public static string frame_reward_glow03 = "commonMisc/frame_reward_glow03.png";

		public static string frame_reward_glow04 = "commonMisc/frame_reward_glow04.png";

		public static string frame_tooltip = "commonMisc/frame_tooltip.png";

		/// <summary>
		/// There are seven gradientMap_ paths. Dark, fire, light, nature and water match the
		/// commonIcons icon_element_ suffixes, but here none and alpha_50 appear where that set has
		/// neutral.
		/// </summary>
		public static string gradientMap_alpha_50 = "commonMisc/gradientMap_alpha_50.png";

		public static string gradientMap_dark = "commonMisc/gradientMap_dark.png";

		public static string gradientMap_fire = "commonMisc/gradientMap_fire.png";

		public static string gradientMap_light = "commonMisc/gradientMap_light.png";

		public static string gradientMap_nature = "commonMisc/gradientMap_nature.png";

		public static string gradientMap_none = "commonMisc/gradientMap_none.png";

		public static string gradientMap_water = "commonMisc/gradientMap_water.png";

		public static string icon_gearScore = "commonMisc/icon_gearScore.png";

		public static string icon_gearScore_big = "commonMisc/icon_gearScore_big.png";

		public static string line_glow = "commonMisc/line_glow.png";

		public static string line_glow_small = "commonMisc/line_glow_small.png";

		public static string loader_bg = "commonMisc/loader_bg.png";

		public static string loader_logo = "commonMisc/loader_logo.png";

		public static string loader_timer = "commonMisc/loader_timer.png";

		public static string locked_frame = "commonMisc/locked_frame.png";

		public static string scrolling01 = "commonMisc/scrolling01.png";

		public static string scrolling_bg = "commonMisc/scrolling_bg.png";

		/// <summary>
		/// Tab paths come in normal and selected pairs, for tab02_, tab_ and the _orange tab_
		/// variants. Each tab state therefore has its own file.
		/// </summary>
		public static string tab02_normal = "commonMisc/tab02_normal.png";

		public static string tab02_selected = "commonMisc/tab02_selected.png";

		public static string tab_normal = "commonMisc/tab_normal.png";

		public static string tab_normal_orange = "commonMisc/tab_normal_orange.png";

		public static string tab_selected = "commonMisc/tab_selected.png";

		public static string tab_selected_orange = "commonMisc/tab_selected_orange.png";

		public static string tab_separator = "commonMisc/tab_separator.png";

		public static string tab_separator_glow = "commonMisc/tab_separator_glow.png";

		/// <summary>
		/// The two xpbar_big_ paths differ only in the colour suffix, blue or purple.
		/// </summary>
		public static string xpbar_big_blue = "commonMisc/xpbar_big_blue.png";

		public static string xpbar_big_purple = "commonMisc/xpbar_big_purple.png";
    }
}
