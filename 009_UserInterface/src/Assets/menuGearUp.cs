/*
 * Three gear-up image paths under menuGearUp: an ornament, a stats frame and a separation.
 */
namespace UserInterface.Assets
{
    public class menuGearUp
    {
		public static string item_ornament = "menuGearUp/item_ornament.png";

		public static string stats_frame = "menuGearUp/stats_frame.png";

		public static string stats_separation = "menuGearUp/stats_separation.png";
    }
}
