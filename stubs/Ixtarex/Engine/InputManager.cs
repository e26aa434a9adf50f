// Stand-in for the engine runtime's input manager: the keyboard events the host reports.
namespace Ixtarex.Engine
{
	public static class InputManager
	{
		public static Mouse Mouse { get; set; } = new Mouse();

		public static float GetControllerCursorAxisX() => 0f;

		public static float GetControllerCursorAxisY() => 0f;

		public delegate void KeyboardEventHandler(int screenWidth, int screenHeight, int x, int y, int width, int height);

		public static event KeyboardEventHandler KeyboardWillShow;
		public static event KeyboardEventHandler KeyboardWillHide;

		public static void OnKeyboardWillShow(int screenWidth, int screenHeight, int x, int y, int width, int height)
		{
			if (KeyboardWillShow != null)
				KeyboardWillShow(screenWidth, screenHeight, x, y, width, height);
		}

		public static void OnKeyboardWillHide(int screenWidth, int screenHeight, int x, int y, int width, int height)
		{
			if (KeyboardWillHide != null)
				KeyboardWillHide(screenWidth, screenHeight, x, y, width, height);
		}
	}
}
