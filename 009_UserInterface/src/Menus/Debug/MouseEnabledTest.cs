using UserInterface.Components;

namespace UserInterface.Menus.Debug
{
	/// <summary>
	/// A developer screen for checking which children take touches.
	/// </summary>
	public class MouseEnabledTest : MenuBase
	{
		public MouseEnabledTest()
		{
			Name = "menu_mouseEnabledTest";
		}
	}
}
