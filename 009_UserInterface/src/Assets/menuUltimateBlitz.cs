/*
 * Holds the single timer-frame image path for the menuUltimateBlitz folder.
 */
namespace UserInterface.Assets{
    public class menuUltimateBlitz{
        public static string frame_timer = "menuUltimateBlitz/frame_timer.png";
    }
}
