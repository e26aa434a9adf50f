/*
 * Keeps the image paths of the MOBA lobby, party room, queue popup, loading and result screens as
 * static string fields. Each path is the folder name and a file name joined by a slash. Screens
 * read a field by name and pass the string on. The fields are static and not readonly, so an
 * assignment anywhere changes the path that every later reader gets.
 */
namespace UserInterface.Assets
{
	/// <summary>
	/// Image paths for the MOBA lobby, matchmaking and result screens, under the "menuMoba" folder (the names the screens use).
	/// </summary>
	public class menuMoba
	{
		/// <summary>
		/// The blue and red frames come in pairs, here and in the victory frames at the end, and
		/// the paths in each pair differ only by the colour suffix.
		/// </summary>
		public static string Mvp_frame_blue = "menuMoba/Mvp_frame_blue.png";

		public static string Mvp_frame_red = "menuMoba/Mvp_frame_red.png";

		public static string moba_btn_close = "menuMoba/moba_btn_close.png";

		public static string moba_chatFrame = "menuMoba/moba_chatFrame.png";

		public static string moba_frame_friendInvitation = "menuMoba/moba_frame_friendInvitation.png";

		public static string moba_icon_IA = "menuMoba/moba_icon_IA.png";

		public static string moba_loading_bg = "menuMoba/moba_loading_bg.png";

		public static string moba_loading_circle = "menuMoba/moba_loading_circle.png";

		public static string moba_loading_frame = "menuMoba/moba_loading_frame.png";

		public static string moba_partyRoom_bgGlow = "menuMoba/moba_partyRoom_bgGlow.png";

		/// <summary>
		/// An empty party slot uses two separate images, its frame and its icon, so it needs two
		/// paths.
		/// </summary>
		public static string moba_partyRoom_emptyFrame = "menuMoba/moba_partyRoom_emptyFrame.png";

		public static string moba_partyRoom_emptyFrame_icon = "menuMoba/moba_partyRoom_emptyFrame_icon.png";

		public static string moba_partyRoom_friendFrame = "menuMoba/moba_partyRoom_friendFrame.png";

		public static string moba_partyRoom_friendFrame_button = "menuMoba/moba_partyRoom_friendFrame_button.png";

		public static string moba_partyRoom_leftFrame_separator = "menuMoba/moba_partyRoom_leftFrame_separator.png";

		public static string moba_partyRoom_portraitFrame = "menuMoba/moba_partyRoom_portraitFrame.png";

		public static string moba_partyRoom_portrait_bg = "menuMoba/moba_partyRoom_portrait_bg.png";

		/// <summary>
		/// The party room tabs have one image per state, off and on.
		/// </summary>
		public static string moba_partyRoom_tab_off = "menuMoba/moba_partyRoom_tab_off.png";

		public static string moba_partyRoom_tab_on = "menuMoba/moba_partyRoom_tab_on.png";

		public static string moba_queuePopup = "menuMoba/moba_queuePopup.png";

		/// <summary>
		/// The queue popup portraits come as empty and ready paths, one per state.
		/// </summary>
		public static string moba_queuePopup_portrait_empty = "menuMoba/moba_queuePopup_portrait_empty.png";

		public static string moba_queuePopup_portrait_ready = "menuMoba/moba_queuePopup_portrait_ready.png";

		public static string moba_queuePopup_timer = "menuMoba/moba_queuePopup_timer.png";

		public static string moba_queue_separator = "menuMoba/moba_queue_separator.png";

		/// <summary>
		/// The result screen has separate backgrounds for the left and right player columns.
		/// </summary>
		public static string moba_resultScreen_bg_playerLeft = "menuMoba/moba_resultScreen_bg_playerLeft.png";

		public static string moba_resultScreen_bg_playerRight = "menuMoba/moba_resultScreen_bg_playerRight.png";

		public static string moba_resultScreen_button_addFriend = "menuMoba/moba_resultScreen_button_addFriend.png";

		/// <summary>
		/// The victory frames lack the moba_ prefix but sit in the same folder.
		/// </summary>
		public static string victory_screen_frame_blue = "menuMoba/victory_screen_frame_blue.png";

		public static string victory_screen_frame_red = "menuMoba/victory_screen_frame_red.png";
	}
}
