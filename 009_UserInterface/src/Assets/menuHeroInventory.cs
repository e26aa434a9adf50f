/*
 * Maps each image used by the hero inventory screens to its relative path, one public static
 * string per PNG under the menuHeroInventory folder. Every value is the folder, a slash, the
 * field's own name and .png, so icon_gear holds menuHeroInventory/icon_gear.png. The class has no
 * methods that use these strings. They are set by field initializers when the type initializes and
 * are read directly by name.
 */
using Game;

using UserInterface;

namespace UserInterface.Assets
{
	/// <summary>
	/// Every member is static, so instances of this class carry no data. Because the fields are not
	/// readonly, a runtime assignment to one would redirect every later reader to another path.
	/// </summary>
	public class menuHeroInventory
	{
		/// <summary>
		/// Field names mix camelCase and underscores, as in awakeningMaterialFrame and
		/// awaken_arrow. Each string copies its field name's casing exactly, which matters wherever
		/// file names are compared case by case.
		/// </summary>
		public static string awakeningMaterialFrame = "menuHeroInventory/awakeningMaterialFrame.png";

		public static string awaken_arrow = "menuHeroInventory/awaken_arrow.png";

		public static string awaken_bg = "menuHeroInventory/awaken_bg.png";

		public static string awaken_bg_separator = "menuHeroInventory/awaken_bg_separator.png";

		public static string awaken_separator = "menuHeroInventory/awaken_separator.png";

		public static string awaken_separator_noAwaken = "menuHeroInventory/awaken_separator_noAwaken.png";

		public static string bg_gradient = "menuHeroInventory/bg_gradient.png";

		public static string cooldownIcon = "menuHeroInventory/cooldownIcon.png";

		public static string frame01 = "menuHeroInventory/frame01.png";

		/// <summary>
		/// The fx_ prefix on this name also appears in the file name. Prefixes here are part of the
		/// file name, not a separate folder.
		/// </summary>
		public static string fx_menu_gear_better = "menuHeroInventory/fx_menu_gear_better.png";

		public static string gear_bg = "menuHeroInventory/gear_bg.png";

		public static string gear_bg_character = "menuHeroInventory/gear_bg_character.png";

		public static string gear_bg_frame01 = "menuHeroInventory/gear_bg_frame01.png";

		public static string gear_bg_frame02 = "menuHeroInventory/gear_bg_frame02.png";

		public static string gear_bg_frame02_separator = "menuHeroInventory/gear_bg_frame02_separator.png";

		public static string gear_bg_frame03 = "menuHeroInventory/gear_bg_frame03.png";

		public static string gear_bg_set = "menuHeroInventory/gear_bg_set.png";

		public static string gear_bg_set_border = "menuHeroInventory/gear_bg_set_border.png";

		/// <summary>
		/// gear_bg_set and gear_bg_set_border share a prefix but are distinct files. The border
		/// path is not derived from the set path.
		/// </summary>
		public static string gear_frame_bg = "menuHeroInventory/gear_frame_bg.png";

		public static string gear_icon_back = "menuHeroInventory/gear_icon_back.png";

		public static string gear_icon_quantity = "menuHeroInventory/gear_icon_quantity.png";

		public static string gear_itemSlot = "menuHeroInventory/gear_itemSlot.png";

		public static string gear_itemSlot_selection = "menuHeroInventory/gear_itemSlot_selection.png";

		public static string gear_itemSlot_selection_glow = "menuHeroInventory/gear_itemSlot_selection_glow.png";

		public static string gear_middleFrame = "menuHeroInventory/gear_middleFrame.png";

		public static string gear_popup = "menuHeroInventory/gear_popup.png";

		public static string gear_popup_icon_close = "menuHeroInventory/gear_popup_icon_close.png";

		public static string gear_popup_separator_01 = "menuHeroInventory/gear_popup_separator_01.png";

		public static string gear_popup_separator_02 = "menuHeroInventory/gear_popup_separator_02.png";

		public static string gear_separator = "menuHeroInventory/gear_separator.png";

		public static string gear_snk_logo = "menuHeroInventory/gear_snk_logo.png";

		/// <summary>
		/// The five glow_element fields differ only in the last word: dark, fire, light, nature and
		/// water. No enum or array links them, so adding an element needs a new field.
		/// </summary>
		public static string glow_element_dark = "menuHeroInventory/glow_element_dark.png";

		public static string glow_element_fire = "menuHeroInventory/glow_element_fire.png";

		public static string glow_element_light = "menuHeroInventory/glow_element_light.png";

		public static string glow_element_nature = "menuHeroInventory/glow_element_nature.png";

		public static string glow_element_water = "menuHeroInventory/glow_element_water.png";

		public static string grid_separator = "menuHeroInventory/grid_separator.png";

		public static string icon_arenaChampion = "menuHeroInventory/icon_arenaChampion.png";

		public static string icon_awaken = "menuHeroInventory/icon_awaken.png";

		/// <summary>
		/// Icons with an _off variant, such as icon_awaken and icon_awaken_off, are pairs of files.
		/// Some icons, like icon_lock, have no _off field, so code cannot assume every icon has
		/// both states.
		/// </summary>
		public static string icon_awaken_off = "menuHeroInventory/icon_awaken_off.png";

		public static string icon_btn_evolve = "menuHeroInventory/icon_btn_evolve.png";

		public static string icon_btn_powerup = "menuHeroInventory/icon_btn_powerup.png";

		public static string icon_btn_remove = "menuHeroInventory/icon_btn_remove.png";

		public static string icon_btn_sell = "menuHeroInventory/icon_btn_sell.png";

		public static string icon_btn_skillup = "menuHeroInventory/icon_btn_skillup.png";

		/// <summary>
		/// starsDOWN and starsUP keep their upper-case suffixes in both the field and the file
		/// name.
		/// </summary>
		public static string icon_btn_starsDOWN = "menuHeroInventory/icon_btn_starsDOWN.png";

		public static string icon_btn_starsUP = "menuHeroInventory/icon_btn_starsUP.png";

		public static string icon_gear = "menuHeroInventory/icon_gear.png";

		public static string icon_gearUpgrade = "menuHeroInventory/icon_gearUpgrade.png";

		public static string icon_gearUpgrade_off = "menuHeroInventory/icon_gearUpgrade_off.png";

		public static string icon_gear_off = "menuHeroInventory/icon_gear_off.png";

		public static string icon_guildDefense = "menuHeroInventory/icon_guildDefense.png";

		public static string icon_info = "menuHeroInventory/icon_info.png";

		public static string icon_info_off = "menuHeroInventory/icon_info_off.png";

		public static string icon_lock = "menuHeroInventory/icon_lock.png";

		public static string icon_moba = "menuHeroInventory/icon_moba.png";

		public static string icon_orb = "menuHeroInventory/icon_orb.png";

		public static string icon_orb_off = "menuHeroInventory/icon_orb_off.png";

		public static string icon_outfit = "menuHeroInventory/icon_outfit.png";

		public static string icon_outfit_off = "menuHeroInventory/icon_outfit_off.png";

		public static string icon_powerup = "menuHeroInventory/icon_powerup.png";

		public static string icon_powerup_off = "menuHeroInventory/icon_powerup_off.png";

		public static string icon_rating = "menuHeroInventory/icon_rating.png";

		public static string icon_rating_off = "menuHeroInventory/icon_rating_off.png";

		public static string icon_repChampion = "menuHeroInventory/icon_repChampion.png";

		public static string icon_settings = "menuHeroInventory/icon_settings.png";

		public static string icon_sharedChampion = "menuHeroInventory/icon_sharedChampion.png";

		public static string icon_skill = "menuHeroInventory/icon_skill.png";

		public static string icon_skill_off = "menuHeroInventory/icon_skill_off.png";

		public static string icon_socialHub_champion = "menuHeroInventory/icon_socialHub_champion.png";

		/// <summary>
		/// The sorting icons put _off and _on after the mode name, giving four fields for the
		/// default and grid modes.
		/// </summary>
		public static string icon_sorting_default_off = "menuHeroInventory/icon_sorting_default_off.png";

		public static string icon_sorting_default_on = "menuHeroInventory/icon_sorting_default_on.png";

		public static string icon_sorting_grid_off = "menuHeroInventory/icon_sorting_grid_off.png";

		public static string icon_sorting_grid_on = "menuHeroInventory/icon_sorting_grid_on.png";

		public static string infos_bg = "menuHeroInventory/infos_bg.png";

		public static string infos_bg02 = "menuHeroInventory/infos_bg02.png";

		public static string infos_moba_tab_off = "menuHeroInventory/infos_moba_tab_off.png";

		public static string infos_moba_tab_on = "menuHeroInventory/infos_moba_tab_on.png";

		public static string infos_separator = "menuHeroInventory/infos_separator.png";

		public static string infos_separator02 = "menuHeroInventory/infos_separator02.png";

		/// <summary>
		/// The plain, _empty and _grey star images are three separate files sharing the infos_stars
		/// prefix.
		/// </summary>
		public static string infos_stars = "menuHeroInventory/infos_stars.png";

		public static string infos_stars_empty = "menuHeroInventory/infos_stars_empty.png";

		public static string infos_stars_grey = "menuHeroInventory/infos_stars_grey.png";

		public static string infos_stats_bg = "menuHeroInventory/infos_stats_bg.png";

		public static string logo_snk = "menuHeroInventory/logo_snk.png";

		/// <summary>
		/// Rating bars have one empty image and three coloured fills: green, red and yellow. The
		/// class keeps no mapping from a rating value to a colour.
		/// </summary>
		public static string rating_bar_empty = "menuHeroInventory/rating_bar_empty.png";

		public static string rating_bar_green = "menuHeroInventory/rating_bar_green.png";

		public static string rating_bar_red = "menuHeroInventory/rating_bar_red.png";

		public static string rating_bar_yellow = "menuHeroInventory/rating_bar_yellow.png";

		public static string rating_frame_selected = "menuHeroInventory/rating_frame_selected.png";

		public static string rating_frame_unselected = "menuHeroInventory/rating_frame_unselected.png";

		/// <summary>
		/// The three rating icons, amazing, bad and useful, are independent fields. Nothing here
		/// orders them by value.
		/// </summary>
		public static string rating_icon_amazing = "menuHeroInventory/rating_icon_amazing.png";

		public static string rating_icon_bad = "menuHeroInventory/rating_icon_bad.png";

		public static string rating_icon_useful = "menuHeroInventory/rating_icon_useful.png";

		public static string separator01 = "menuHeroInventory/separator01.png";

		public static string skill_background = "menuHeroInventory/skill_background.png";

		public static string skill_descriptionBg = "menuHeroInventory/skill_descriptionBg.png";

		public static string skill_frame_level = "menuHeroInventory/skill_frame_level.png";

		public static string skill_selection = "menuHeroInventory/skill_selection.png";

		public static string tab_frame = "menuHeroInventory/tab_frame.png";

		public static string tab_frame_selection = "menuHeroInventory/tab_frame_selection.png";

		public static string tab_frame_selection_glow = "menuHeroInventory/tab_frame_selection_glow.png";

		public static string xpBarBackground = "menuHeroInventory/xpBarBackground.png";

		/// <summary>
		/// xpBarFill02 has body and glow companions, each a separate file and field. The plain
		/// xpBarFill has none.
		/// </summary>
		public static string xpBarFill = "menuHeroInventory/xpBarFill.png";

		public static string xpBarFill02 = "menuHeroInventory/xpBarFill02.png";

		public static string xpBarFill02_body = "menuHeroInventory/xpBarFill02_body.png";

		public static string xpBarFill02_glow = "menuHeroInventory/xpBarFill02_glow.png";

		/// <summary>
		/// The name xpBar_stoke is mirrored letter for letter in the file name, so the string must
		/// keep the same letters to match.
		/// </summary>
		public static string xpBar_stoke = "menuHeroInventory/xpBar_stoke.png";

		/// <summary>
		/// The public empty constructor permits instances, but no member is per-instance, so an
		/// object gives access to nothing beyond the static fields.
		/// </summary>
		public menuHeroInventory()
		{
		}
	}
}
