/*
 * Holds the relative image paths for the starter-pack screen. Each value is menuStarterPack/, the
 * field name and .png.
 */
namespace UserInterface.Assets{
    public class menuStarterPack{
        public static string multipack_bg = "menuStarterPack/multipack_bg.png";

        public static string pack01_bg = "menuStarterPack/pack01_bg.png";

        public static string pack01_gemFrame = "menuStarterPack/pack01_gemFrame.png";

        public static string pack01_separator = "menuStarterPack/pack01_separator.png";

        /// <summary>
        /// The pack02_ fields repeat the pack01_ suffixes bg, gemFrame and separator. For example,
        /// pack 2 with gemFrame gives pack02_gemFrame.
        /// </summary>
        public static string pack02_bg = "menuStarterPack/pack02_bg.png";

        public static string pack02_gemFrame = "menuStarterPack/pack02_gemFrame.png";

        public static string pack02_separator = "menuStarterPack/pack02_separator.png";
    }
}
