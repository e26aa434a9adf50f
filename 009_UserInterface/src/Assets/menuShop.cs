/*
 * Maps thirteen PNG images in the menuShop folder to static string paths named after their files
 * without the .png extension.
 */
namespace UserInterface.Assets
{
	public class menuShop
	{
		public menuShop()
		{
		}

		public static string shop_blackMarket_bg = "menuShop/shop_blackMarket_bg.png";

		public static string shop_bundle_itemFrame = "menuShop/shop_bundle_itemFrame.png";

		/// <summary>
		/// Two bundle separators; the first has no numeric suffix and the second ends in _02,
		/// matching its file name.
		/// </summary>
		public static string shop_bundle_separator = "menuShop/shop_bundle_separator.png";

		public static string shop_bundle_separator_02 = "menuShop/shop_bundle_separator_02.png";

		/// <summary>
		/// Frames numbered 01 and 02 use a two-digit suffix, as their file names do.
		/// </summary>
		public static string shop_frame_01 = "menuShop/shop_frame_01.png";

		public static string shop_frame_02 = "menuShop/shop_frame_02.png";

		public static string shop_item_glow = "menuShop/shop_item_glow.png";

		/// <summary>
		/// Four promo images share the shop_promo prefix; shop_promo_textStriked keeps its
		/// camel-case spelling in both the field and the file.
		/// </summary>
		public static string shop_promo_banner = "menuShop/shop_promo_banner.png";

		public static string shop_promo_frame = "menuShop/shop_promo_frame.png";

		public static string shop_promo_glow = "menuShop/shop_promo_glow.png";

		public static string shop_promo_textStriked = "menuShop/shop_promo_textStriked.png";

		public static string shop_refill_bg = "menuShop/shop_refill_bg.png";

		public static string shop_refill_separator = "menuShop/shop_refill_separator.png";
	}
}
