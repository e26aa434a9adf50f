/*
 * Gives the relative image paths for the loader animation under uiThrobber. Each value is the
 * folder, the field name and .png.
 */
namespace UserInterface.Assets{
    public class uiThrobber{
        /// <summary>
        /// The names follow loader_ plus all or an element (dark, fire, light, nature, water) plus
        /// _on or _off, which gives twelve paths in six pairs. For example, fire with on gives
        /// loader_fire_on.
        /// </summary>
        public static string loader_all_off = "uiThrobber/loader_all_off.png";

        public static string loader_all_on = "uiThrobber/loader_all_on.png";

        public static string loader_dark_off = "uiThrobber/loader_dark_off.png";

        public static string loader_dark_on = "uiThrobber/loader_dark_on.png";

        public static string loader_fire_off = "uiThrobber/loader_fire_off.png";

        public static string loader_fire_on = "uiThrobber/loader_fire_on.png";

        public static string loader_light_off = "uiThrobber/loader_light_off.png";

        public static string loader_light_on = "uiThrobber/loader_light_on.png";

        public static string loader_nature_off = "uiThrobber/loader_nature_off.png";

        public static string loader_nature_on = "uiThrobber/loader_nature_on.png";

        public static string loader_water_off = "uiThrobber/loader_water_off.png";

        public static string loader_water_on = "uiThrobber/loader_water_on.png";
    }
}
