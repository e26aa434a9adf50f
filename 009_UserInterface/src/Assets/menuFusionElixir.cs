/*
 * Four elixir image paths under menuFusionElixir, two frames and two glows, each the field name
 * plus ".png".
 */
namespace UserInterface.Assets
{
    public class menuFusionElixir
    {
		public static string elixir_frame_action = "menuFusionElixir/elixir_frame_action.png";

		public static string elixir_frame_list = "menuFusionElixir/elixir_frame_list.png";

		public static string elixir_resultGlow = "menuFusionElixir/elixir_resultGlow.png";

		public static string elixir_selectionGlow = "menuFusionElixir/elixir_selectionGlow.png";
    }
}
