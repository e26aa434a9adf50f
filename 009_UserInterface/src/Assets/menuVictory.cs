/*
 * Maps the victory and defeat screen images to relative paths under menuVictory, each named after
 * its field plus .png.
 */
namespace UserInterface.Assets{
    public class menuVictory{
        public static string defeat_bg = "menuVictory/defeat_bg.png";

        public static string reward_bg = "menuVictory/reward_bg.png";

        public static string reward_bg_stats = "menuVictory/reward_bg_stats.png";

        public static string reward_bottom = "menuVictory/reward_bottom.png";

        public static string reward_glow = "menuVictory/reward_glow.png";

        public static string reward_top = "menuVictory/reward_top.png";

        /// <summary>
        /// This class has victory_bg_02 and victory_bg_03 but no unnumbered victory_bg. Code that
        /// builds a name from a number can only reach 2 and 3.
        /// </summary>
        public static string victory_bg_02 = "menuVictory/victory_bg_02.png";

        public static string victory_bg_03 = "menuVictory/victory_bg_03.png";

        public static string victory_decoration = "menuVictory/victory_decoration.png";

        public static string victory_separator = "menuVictory/victory_separator.png";

        /// <summary>
        /// The XP bar is a pair of empty and full images that are meant to be used together.
        /// </summary>
        public static string victory_xpBar_empty = "menuVictory/victory_xpBar_empty.png";

        public static string victory_xpBar_full = "menuVictory/victory_xpBar_full.png";
    }
}
