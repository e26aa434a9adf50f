/*
 * Twelve gear sell image paths under menuGearSell, held as static writable strings.
 */
namespace UserInterface.Assets
{
    public class menuGearSell
    {
		public static string gearSell_bg_items = "menuGearSell/gearSell_bg_items.png";

		public static string gearSell_bg_items_description = "menuGearSell/gearSell_bg_items_description.png";

		public static string gearSell_bg_sellItems = "menuGearSell/gearSell_bg_sellItems.png";

		public static string gearSell_filter_selected = "menuGearSell/gearSell_filter_selected.png";

		public static string gearSell_filter_separator = "menuGearSell/gearSell_filter_separator.png";

		/// <summary>
		/// The six slot icons are numbered 01 to 06 with zero padding, so slot 3 maps to
		/// gearSell_icon_slot_03.
		/// </summary>
		public static string gearSell_icon_slot_01 = "menuGearSell/gearSell_icon_slot_01.png";

		public static string gearSell_icon_slot_02 = "menuGearSell/gearSell_icon_slot_02.png";

		public static string gearSell_icon_slot_03 = "menuGearSell/gearSell_icon_slot_03.png";

		public static string gearSell_icon_slot_04 = "menuGearSell/gearSell_icon_slot_04.png";

		public static string gearSell_icon_slot_05 = "menuGearSell/gearSell_icon_slot_05.png";

		public static string gearSell_icon_slot_06 = "menuGearSell/gearSell_icon_slot_06.png";

		/// <summary>
		/// gearSell_item_selected_01 is the only item_selected path.
		/// </summary>
		public static string gearSell_item_selected_01 = "menuGearSell/gearSell_item_selected_01.png";
    }
}
