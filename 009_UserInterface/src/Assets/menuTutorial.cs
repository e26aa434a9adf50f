/*
 * Holds the relative image paths for the tutorial screens. Each path is menuTutorial/, the field
 * name and .png.
 */
namespace UserInterface.Assets{
    public class menuTutorial{
        /// <summary>
        /// The gamepad_ images are one file per context: general, layout, pve and pvp.
        /// </summary>
        public static string gamepad_general = "menuTutorial/gamepad_general.png";

        public static string gamepad_layout = "menuTutorial/gamepad_layout.png";

        public static string gamepad_pve = "menuTutorial/gamepad_pve.png";

        public static string gamepad_pvp = "menuTutorial/gamepad_pvp.png";

        public static string hud_hand = "menuTutorial/hud_hand.png";

        public static string tutorial_bark = "menuTutorial/tutorial_bark.png";

        public static string tutorial_boonSister = "menuTutorial/tutorial_boonSister.png";

        /// <summary>
        /// The _chinese path is a separate file next to tutorial_boonSister. Nothing in this class
        /// chooses between the two, so the caller must pick one.
        /// </summary>
        public static string tutorial_boonSister_chinese = "menuTutorial/tutorial_boonSister_chinese.png";

        public static string tutorial_glow = "menuTutorial/tutorial_glow.png";

        public static string tutorial_highlight_corner = "menuTutorial/tutorial_highlight_corner.png";

        public static string tutorial_highlight_rounded = "menuTutorial/tutorial_highlight_rounded.png";
    }
}
