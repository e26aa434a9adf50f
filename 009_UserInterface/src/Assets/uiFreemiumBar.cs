/*
 * Lists the relative image paths for the top currency and navigation bar under uiFreemiumBar. Each
 * value is the folder, the field name and .png.
 */
namespace UserInterface.Assets{
    public class uiFreemiumBar{
        public static string background_currency = "uiFreemiumBar/background_currency.png";

        /// <summary>
        /// Each icon_ path is its own file for one button: back, gacha, home, menu, settings and
        /// shop.
        /// </summary>
        public static string icon_back = "uiFreemiumBar/icon_back.png";

        public static string icon_gacha = "uiFreemiumBar/icon_gacha.png";

        public static string icon_home = "uiFreemiumBar/icon_home.png";

        public static string icon_menu = "uiFreemiumBar/icon_menu.png";

        public static string icon_settings = "uiFreemiumBar/icon_settings.png";

        public static string icon_shop = "uiFreemiumBar/icon_shop.png";

        public static string main_topBar = "uiFreemiumBar/main_topBar.png";

        /// <summary>
        /// The top bar has a bare name and an _02 version. The bare name is the first one, and
        /// there is no _01.
        /// </summary>
        public static string main_topBar_02 = "uiFreemiumBar/main_topBar_02.png";

        /// <summary>
        /// The XP bar comes as an empty and a full image that are meant to be used together.
        /// </summary>
        public static string main_xpBar_empty = "uiFreemiumBar/main_xpBar_empty.png";

        public static string main_xpBar_full = "uiFreemiumBar/main_xpBar_full.png";

        /// <summary>
        /// There is only portrait_01 here. Numbered names beyond 01 have no field in this class.
        /// </summary>
        public static string portrait_01 = "uiFreemiumBar/portrait_01.png";

        public static string topBar_separator = "uiFreemiumBar/topBar_separator.png";
    }
}
