/*
 * Twenty gacha image paths under menuGacha, read through the type as static writable strings with
 * no order of use.
 */
namespace UserInterface.Assets
{
    public class menuGacha
    {
		public static string gacha_bg_currency = "menuGacha/gacha_bg_currency.png";

		public static string gacha_bg_token = "menuGacha/gacha_bg_token.png";

		public static string gacha_img_border = "menuGacha/gacha_img_border.png";

		/// <summary>
		/// There are twelve gacha_img_ paths. gacha_img_premium_02 has no 01 counterpart; the
		/// unnumbered gacha_img_premium sits beside it.
		/// </summary>
		public static string gacha_img_common = "menuGacha/gacha_img_common.png";

		public static string gacha_img_common_frame = "menuGacha/gacha_img_common_frame.png";

		public static string gacha_img_legendary = "menuGacha/gacha_img_legendary.png";

		public static string gacha_img_legendarylightdark = "menuGacha/gacha_img_legendarylightdark.png";

		public static string gacha_img_lightDark = "menuGacha/gacha_img_lightDark.png";

		public static string gacha_img_premium = "menuGacha/gacha_img_premium.png";

		public static string gacha_img_premium_02 = "menuGacha/gacha_img_premium_02.png";

		public static string gacha_img_rare = "menuGacha/gacha_img_rare.png";

		public static string gacha_img_shards = "menuGacha/gacha_img_shards.png";

		public static string gacha_img_ultimate = "menuGacha/gacha_img_ultimate.png";

		public static string gacha_img_ultimate_chinese = "menuGacha/gacha_img_ultimate_chinese.png";

		public static string gacha_info_bg = "menuGacha/gacha_info_bg.png";

		public static string gacha_notification = "menuGacha/gacha_notification.png";

		/// <summary>
		/// The result stats pair differs only in the _empty and _full suffix.
		/// </summary>
		public static string gacha_result_stats_empty = "menuGacha/gacha_result_stats_empty.png";

		public static string gacha_result_stats_full = "menuGacha/gacha_result_stats_full.png";

		public static string gacha_separator = "menuGacha/gacha_separator.png";

		public static string gacha_timer_banner = "menuGacha/gacha_timer_banner.png";
    }
}
