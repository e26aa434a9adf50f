/*
 * Relative folder paths as constants, each ending in a slash so that appending a file name yields
 * a full relative path.
 */
namespace UserInterface.Config
{
    public class Paths
    {
        public const string DATA = "./";

        public const string ASSETS = "./Menus/assets/png/";

        /// <summary>
        /// This lies inside ASSETS, adding "_loaded/" to it. CHAMPIONS through SKILLS_DEFAULT below
        /// have no leading "./".
        /// </summary>
        public const string LOADED_ASSETS = "./Menus/assets/png/_loaded/";

        public const string VFX = "3d/VFX/menus/";

        public const string VIDEO = "Menus/video/";

        public const string BITMAP_FONTS = "./../../fonts/bitmapFonts/";

        public const string CHAMPIONS = "heroPortraits/";

        public const string SHOP = "shop/";

        public const string CURRENCIES = "currencies/";

        public const string ENERGIES = "energies/";

        public const string SKILLS = "skills/";

        public const string SKILLS_DEFAULT = "skills/default/";

        public const string TEMP_MOCKUPS = "../../TEMP_mockups_NO_COMMIT/";
    }
}
