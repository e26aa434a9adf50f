/*
 * Lists the collection book images under menuCollectionBook as static writable string fields, read
 * by type name. There is no logic between them. Names group by prefix into backgrounds, buttons,
 * frames, filter icons, slots and tabs.
 */
namespace UserInterface.Assets
{
    public class menuCollectionBook
    {
		public static string collectionBook_bg_filter = "menuCollectionBook/collectionBook_bg_filter.png";

		/// <summary>
		/// The five collectionBook_btn_ paths differ in suffix only: filter, infos, location, lore
		/// and rating.
		/// </summary>
		public static string collectionBook_btn_filter = "menuCollectionBook/collectionBook_btn_filter.png";

		public static string collectionBook_btn_infos = "menuCollectionBook/collectionBook_btn_infos.png";

		public static string collectionBook_btn_location = "menuCollectionBook/collectionBook_btn_location.png";

		public static string collectionBook_btn_lore = "menuCollectionBook/collectionBook_btn_lore.png";

		public static string collectionBook_btn_rating = "menuCollectionBook/collectionBook_btn_rating.png";

		public static string collectionBook_emptySlot = "menuCollectionBook/collectionBook_emptySlot.png";

		public static string collectionBook_frame_lore = "menuCollectionBook/collectionBook_frame_lore.png";

		public static string collectionBook_frame_lore_separator = "menuCollectionBook/collectionBook_frame_lore_separator.png";

		public static string collectionBook_icon = "menuCollectionBook/collectionBook_icon.png";

		/// <summary>
		/// The filter icons are all, plus dark, fire, light, nature and water. Unlike the
		/// commonIcons icon_element_ set there is no neutral entry, so a lookup by that set's names
		/// finds no match for neutral.
		/// </summary>
		public static string collectionBook_icon_filter_all = "menuCollectionBook/collectionBook_icon_filter_all.png";

		public static string collectionBook_icon_filter_dark = "menuCollectionBook/collectionBook_icon_filter_dark.png";

		public static string collectionBook_icon_filter_fire = "menuCollectionBook/collectionBook_icon_filter_fire.png";

		public static string collectionBook_icon_filter_light = "menuCollectionBook/collectionBook_icon_filter_light.png";

		public static string collectionBook_icon_filter_nature = "menuCollectionBook/collectionBook_icon_filter_nature.png";

		public static string collectionBook_icon_filter_water = "menuCollectionBook/collectionBook_icon_filter_water.png";

		public static string collectionBook_leftFrame_separator = "menuCollectionBook/collectionBook_leftFrame_separator.png";

		public static string collectionBook_stats_bg = "menuCollectionBook/collectionBook_stats_bg.png";

		/// <summary>
		/// The tab pair differs only in the _off and _on suffix.
		/// </summary>
		public static string collectionBook_tab_off = "menuCollectionBook/collectionBook_tab_off.png";

		public static string collectionBook_tab_on = "menuCollectionBook/collectionBook_tab_on.png";
    }
}
