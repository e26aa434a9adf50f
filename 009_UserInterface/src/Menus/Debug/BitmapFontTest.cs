using UserInterface.Components;

namespace UserInterface.Menus.Debug
{
	/// <summary>
	/// A developer screen for checking the bitmap fonts.
	/// </summary>
	public class BitmapFontTest : MenuBase
	{
		public BitmapFontTest()
		{
			Name = "menu_bitmapFontTest";
		}
	}
}
