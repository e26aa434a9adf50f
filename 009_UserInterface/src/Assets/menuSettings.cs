/*
 * Keeps the settings screen's image paths as static, writable string fields of the form
 * "menuSettings/" plus a file name, for screens to read by name.
 */
namespace UserInterface.Assets
{
	/// <summary>
	/// Image paths for the settings screen and its customer care tab, under the "menuSettings" folder (the names the screens use).
	/// </summary>
	public class menuSettings
	{
		public static string customareCare_button = "menuSettings/customareCare_button.png";

		public static string customareCare_separator = "menuSettings/customareCare_separator.png";

		/// <summary>
		/// A submitted customer care request has one icon for pending and one for resolved.
		/// </summary>
		public static string customareCare_submit_icon_pending = "menuSettings/customareCare_submit_icon_pending.png";

		public static string customareCare_submit_icon_resolved = "menuSettings/customareCare_submit_icon_resolved.png";

		public static string settings_bg = "menuSettings/settings_bg.png";

		/// <summary>
		/// The service buttons come as off and on pairs, one image per state.
		/// </summary>
		public static string settings_btn_facebook_off = "menuSettings/settings_btn_facebook_off.png";

		public static string settings_btn_facebook_on = "menuSettings/settings_btn_facebook_on.png";

		public static string settings_btn_twitch_off = "menuSettings/settings_btn_twitch_off.png";

		public static string settings_btn_twitch_on = "menuSettings/settings_btn_twitch_on.png";

		/// <summary>
		/// The checkbox states, empty and full, are two separate images.
		/// </summary>
		public static string settings_checkbox_empty = "menuSettings/settings_checkbox_empty.png";

		public static string settings_checkbox_full = "menuSettings/settings_checkbox_full.png";

		public static string settings_icon_facebook = "menuSettings/settings_icon_facebook.png";

		public static string settings_icon_googleplaygames = "menuSettings/settings_icon_googleplaygames.png";

		public static string settings_icon_twitch = "menuSettings/settings_icon_twitch.png";

		/// <summary>
		/// The slider is built from four separate images: empty and full backgrounds, the handle
		/// button and a gradient.
		/// </summary>
		public static string settings_slider_bg_empty = "menuSettings/settings_slider_bg_empty.png";

		public static string settings_slider_bg_full = "menuSettings/settings_slider_bg_full.png";

		public static string settings_slider_button = "menuSettings/settings_slider_button.png";

		public static string settings_slider_gradient = "menuSettings/settings_slider_gradient.png";
	}
}
