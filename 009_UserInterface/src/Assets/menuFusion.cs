/*
 * Eight fusion image paths under menuFusion, held as static writable strings.
 */
namespace UserInterface.Assets
{
    public class menuFusion
    {
		/// <summary>
		/// The combinaison path pair differs only in the _off and _on suffix.
		/// </summary>
		public static string fusion_combinaison_path_off = "menuFusion/fusion_combinaison_path_off.png";

		public static string fusion_combinaison_path_on = "menuFusion/fusion_combinaison_path_on.png";

		public static string fusion_frame_add = "menuFusion/fusion_frame_add.png";

		public static string fusion_frame_infos = "menuFusion/fusion_frame_infos.png";

		public static string fusion_frame_separator = "menuFusion/fusion_frame_separator.png";

		/// <summary>
		/// fusion_frame_title_combinaison_separator extends fusion_frame_title_combinaison.
		/// fusion_frame_separator is a different file.
		/// </summary>
		public static string fusion_frame_title_combinaison = "menuFusion/fusion_frame_title_combinaison.png";

		public static string fusion_frame_title_combinaison_separator = "menuFusion/fusion_frame_title_combinaison_separator.png";

		public static string fusion_selectionGlow = "menuFusion/fusion_selectionGlow.png";
    }
}
