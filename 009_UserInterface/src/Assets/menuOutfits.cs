/*
 * Holds the relative paths of eight PNG images in the menuOutfits folder as static strings named
 * after their files without the .png extension.
 */
namespace UserInterface.Assets
{
	public class menuOutfits
	{
		public menuOutfits()
		{
		}

		public static string outfit_collectionBook_gradientFrame = "menuOutfits/outfit_collectionBook_gradientFrame.png";

		public static string outfit_collectionBook_separator = "menuOutfits/outfit_collectionBook_separator.png";

		public static string outfit_collectionBook_titleFrame = "menuOutfits/outfit_collectionBook_titleFrame.png";

		public static string outfit_frame_infos = "menuOutfits/outfit_frame_infos.png";

		public static string outfit_frame_infos_separator = "menuOutfits/outfit_frame_infos_separator.png";

		public static string outfit_frame_stats = "menuOutfits/outfit_frame_stats.png";

		/// <summary>
		/// Empty and full slot images form a pair; only the last word of the field name and of the
		/// path differs.
		/// </summary>
		public static string outfit_slot_empty = "menuOutfits/outfit_slot_empty.png";

		public static string outfit_slot_full = "menuOutfits/outfit_slot_full.png";
	}
}
