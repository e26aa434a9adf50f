/*
 * Keeps the popup images' paths as static, writable string fields, each made of the folder name, a
 * slash and a file name.
 */
namespace UserInterface.Assets
{
	/// <summary>
	/// Image paths for the popups, under the "menuPopup" folder (the names the screens use).
	/// </summary>
	public class menuPopup
	{
		public static string popup_boonSister = "menuPopup/popup_boonSister.png";

		/// <summary>
		/// The Chinese variant is a separate path, and this class does not choose between the two.
		/// </summary>
		public static string popup_boonSister_chinese = "menuPopup/popup_boonSister_chinese.png";

		public static string popup_bulletPoint = "menuPopup/popup_bulletPoint.png";

		public static string popup_doubleReward_frame = "menuPopup/popup_doubleReward_frame.png";

		public static string popup_doubleReward_frame_currency = "menuPopup/popup_doubleReward_frame_currency.png";

		public static string popup_glow02_legalAge = "menuPopup/popup_glow02_legalAge.png";

		public static string popup_glow_compliancy = "menuPopup/popup_glow_compliancy.png";

		public static string popup_glow_legalAge = "menuPopup/popup_glow_legalAge.png";

		public static string popup_img_moba = "menuPopup/popup_img_moba.png";

		public static string popup_maskGradient = "menuPopup/popup_maskGradient.png";

		public static string popup_mysteriousGacha_frame = "menuPopup/popup_mysteriousGacha_frame.png";

		public static string popup_socialHUB = "menuPopup/popup_socialHUB.png";

		/// <summary>
		/// There are two stretchable backgrounds, the second suffixed _02; PushNotification in this
		/// document uses the first as its background.
		/// </summary>
		public static string popup_strechable = "menuPopup/popup_strechable.png";

		public static string popup_strechable_02 = "menuPopup/popup_strechable_02.png";
	}
}
