using UserInterface.Components;

namespace UserInterface.Menus.HUD.Controls
{
	/// <summary>
	/// The hub's player button (the hub keeps a field of it).
	/// </summary>
	public class SocialHubUserButton : ContainerBase
	{
	}
}
