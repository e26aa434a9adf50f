/*
 * Six image paths under menuGuide: three guide_ images and three snk_meter_ images that differ in
 * suffix only.
 */
namespace UserInterface.Assets
{
    public class menuGuide
    {
		public static string guide_bg = "menuGuide/guide_bg.png";

		public static string guide_frame_topic = "menuGuide/guide_frame_topic.png";

		public static string guide_frame_topic_selected = "menuGuide/guide_frame_topic_selected.png";

		public static string snk_meter_empty = "menuGuide/snk_meter_empty.png";

		public static string snk_meter_hyperdrive = "menuGuide/snk_meter_hyperdrive.png";

		public static string snk_meter_stock = "menuGuide/snk_meter_stock.png";
    }
}
