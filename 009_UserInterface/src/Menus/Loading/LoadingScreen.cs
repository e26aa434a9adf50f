using UserInterface.Components;

namespace UserInterface.Loading
{
	/// <summary>
	/// The loading screen between two levels.
	/// </summary>
	public class LoadingScreen : MenuBase
	{
		public LoadingScreen()
		{
			Name = "menu_loadingScreen";
			ShowFreemiumBar = false;
		}
	}
}
