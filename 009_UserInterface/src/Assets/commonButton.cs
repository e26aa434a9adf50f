/*
 * Lists the image paths of the shared button textures as static string fields. Each field points
 * into the commonButton folder under a file name equal to the field name.
 */
namespace UserInterface.Assets 
{
	public class commonButton
	{
		/// <summary>
		/// The instance constructor holds no state because every field is static, so the paths are
		/// read through the class name without creating an instance.
		/// </summary>
		public commonButton(){}
				
		/// <summary>
		/// The fields are mutable statics rather than constants, so assigning one anywhere changes
		/// the path seen by every later reader.
		/// </summary>
		public static string btn_large = "commonButton/btn_large.png";
		public static string btn_large_blue = "commonButton/btn_large_blue.png";
		public static string btn_large_blue2 = "commonButton/btn_large_blue2.png";
		public static string btn_large_grey = "commonButton/btn_large_grey.png";
		public static string btn_large_orange = "commonButton/btn_large_orange.png";
		public static string btn_large_red = "commonButton/btn_large_red.png";
		public static string btn_left_arrow = "commonButton/btn_left_arrow.png";
		public static string btn_notice = "commonButton/btn_notice.png";
		public static string btn_right_arrow = "commonButton/btn_right_arrow.png";
		public static string btn_small = "commonButton/btn_small.png";
		public static string btn_square_orange = "commonButton/btn_square_orange.png";
		public static string btn_square_small = "commonButton/btn_square_small.png";
		public static string btn_square_small_red = "commonButton/btn_square_small_red.png";
		public static string button_back = "commonButton/button_back.png";
		public static string button_close = "commonButton/button_close.png";
		public static string button_copyPaste = "commonButton/button_copyPaste.png";
		public static string button_currency = "commonButton/button_currency.png";
		public static string button_details = "commonButton/button_details.png";
		public static string button_edit = "commonButton/button_edit.png";
		public static string button_help = "commonButton/button_help.png";
		public static string button_leave = "commonButton/button_leave.png";
		public static string fx_menu_collect_button = "commonButton/fx_menu_collect_button.png";
	}
}
