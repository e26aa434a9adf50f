/*
 * Maps the team-selection screen images to relative paths under menuTeamSelection, each named
 * after its field plus .png.
 */
namespace UserInterface.Assets{
    public class menuTeamSelection{
        public static string bg_winStreak = "menuTeamSelection/bg_winStreak.png";

        public static string frame_portrait_selected = "menuTeamSelection/frame_portrait_selected.png";

        /// <summary>
        /// The leader has two images: icon_btn_leader for the button and icon_leader on its own.
        /// They are separate files under different names.
        /// </summary>
        public static string icon_btn_leader = "menuTeamSelection/icon_btn_leader.png";

        public static string icon_leader = "menuTeamSelection/icon_leader.png";

        public static string icon_lock = "menuTeamSelection/icon_lock.png";

        public static string icon_vs = "menuTeamSelection/icon_vs.png";

        public static string img_bossDeco = "menuTeamSelection/img_bossDeco.png";

        public static string teamSelect_bg = "menuTeamSelection/teamSelect_bg.png";

        /// <summary>
        /// The _02 background sits beside the unnumbered teamSelect_bg with no _01 between them.
        /// Index 1 corresponds to the bare name.
        /// </summary>
        public static string teamSelect_bg_02 = "menuTeamSelection/teamSelect_bg_02.png";

        public static string teamSelect_elementWheel = "menuTeamSelection/teamSelect_elementWheel.png";
    }
}
