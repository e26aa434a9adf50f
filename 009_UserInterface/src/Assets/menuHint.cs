/*
 * Holds the image paths for input hints as public static strings under the menuHint folder, each
 * value being the folder, a slash, the field's exact name and .png. Many keys come as a pair where
 * the second name adds _GP, for example Hint_KeyButtonQ and Hint_KeyButtonQ_GP. The class itself
 * never picks between the two.
 */
using Game;

using UserInterface;

namespace UserInterface.Assets
{
	public class menuHint
	{
		public static string Add = "menuHint/Add.png";

		public static string D_PAD_SPRITE_RL = "menuHint/D_PAD_SPRITE_RL.png";

		public static string D_PAD_SPRITE_UPDOWN = "menuHint/D_PAD_SPRITE_UPDOWN.png";

		public static string HINT_controller = "menuHint/HINT_controller.png";

		public static string HINT_highlight = "menuHint/HINT_highlight.png";

		public static string HINT_keyboard = "menuHint/HINT_keyboard.png";

		public static string Hint_KeyButton2 = "menuHint/Hint_KeyButton2.png";

		public static string Hint_KeyButton2_GP = "menuHint/Hint_KeyButton2_GP.png";

		/// <summary>
		/// Hint_KeyButtonA has no _GP partner, unlike the other key buttons here. Code that appends
		/// _GP to a key name would find no field for A.
		/// </summary>
		public static string Hint_KeyButtonA = "menuHint/Hint_KeyButtonA.png";

		public static string Hint_KeyButtonE = "menuHint/Hint_KeyButtonE.png";

		public static string Hint_KeyButtonE_GP = "menuHint/Hint_KeyButtonE_GP.png";

		public static string Hint_KeyButtonQ = "menuHint/Hint_KeyButtonQ.png";

		public static string Hint_KeyButtonQ_GP = "menuHint/Hint_KeyButtonQ_GP.png";

		public static string Hint_KeyButtonT = "menuHint/Hint_KeyButtonT.png";

		public static string Hint_KeyButtonT_GP = "menuHint/Hint_KeyButtonT_GP.png";

		public static string Hint_KeyButtonW = "menuHint/Hint_KeyButtonW.png";

		public static string Hint_KeyButtonW_GP = "menuHint/Hint_KeyButtonW_GP.png";

		public static string Hint_KeyButtonZ = "menuHint/Hint_KeyButtonZ.png";

		public static string Hint_KeyButtonZ_GP = "menuHint/Hint_KeyButtonZ_GP.png";

		/// <summary>
		/// Casing differs between fields, such as HINT_LMB and Hint_Mouse. Each string repeats its
		/// field's casing, so the file names carry the same mix.
		/// </summary>
		public static string HINT_LMB = "menuHint/HINT_LMB.png";

		public static string HINT_LMB_GP = "menuHint/HINT_LMB_GP.png";

		public static string Hint_Mouse = "menuHint/Hint_Mouse.png";

		public static string HINT_RMB = "menuHint/HINT_RMB.png";

		public static string HINT_RMB_GP = "menuHint/HINT_RMB_GP.png";

		public static string HINT_Space = "menuHint/HINT_Space.png";

		public static string HINT_Space_GP = "menuHint/HINT_Space_GP.png";

		public static string HINT_xbox = "menuHint/HINT_xbox.png";

		public static string JOYSTICK_PRESS = "menuHint/JOYSTICK_PRESS.png";

		public static string JOYSTICK_RL = "menuHint/JOYSTICK_RL.png";

		public static string JOYSTICK_TURN = "menuHint/JOYSTICK_TURN.png";

		public static string LT_PRESS = "menuHint/LT_PRESS.png";

		public static string RB_PRESS = "menuHint/RB_PRESS.png";

		public static string RT_PRESS = "menuHint/RT_PRESS.png";

		public static string SELECT_PRESS = "menuHint/SELECT_PRESS.png";

		public static string XBUTTONPRESS = "menuHint/XBUTTONPRESS.png";

		/// <summary>
		/// The empty constructor adds nothing; the paths are reached through the static fields.
		/// </summary>
		public menuHint()
		{
		}
	}
}
