/*
 * Maps the background images to relative paths under uiBackground. Each value is the folder, the
 * field name and .png. The top and bottom stripes are separate files from the default background.
 */
namespace UserInterface.Assets{
    public class uiBackground{
        public static string background_bottomStripe = "uiBackground/background_bottomStripe.png";

        public static string background_default = "uiBackground/background_default.png";

        public static string background_loadingHint = "uiBackground/background_loadingHint.png";

        public static string background_topStripe = "uiBackground/background_topStripe.png";
    }
}
