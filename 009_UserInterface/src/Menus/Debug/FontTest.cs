using UserInterface.Components;

namespace UserInterface.Menus.Debug
{
	/// <summary>
	/// A developer screen for checking the fonts.
	/// </summary>
	public class FontTest : MenuBase
	{
		public FontTest()
		{
			Name = "menu_fontTest";
		}
	}
}
