// Stand-in for the engine runtime's input: the on-screen keyboard showing or hiding, with the
// screen's size and the keyboard's frame that the host reports.
using System;

namespace Ixtarex.Engine
{
	public class KeyboardEventArgs : EventArgs
	{
		public int ScreenWidth { get; private set; }
		public int ScreenHeight { get; private set; }
		public int X { get; private set; }
		public int Y { get; private set; }
		public int Width { get; private set; }
		public int Height { get; private set; }
		public int KeyboardHeight => Height;

		public KeyboardEventArgs(int screenWidth, int screenHeight, int x, int y, int width, int height)
		{
			ScreenWidth = screenWidth;
			ScreenHeight = screenHeight;
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}
	}
}
