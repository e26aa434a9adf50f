using UserInterface.Components;

namespace UserInterface.Menus.ActionResult
{
	/// <summary>
	/// The MOBA score screen, pushed with whether the match was won.
	/// </summary>
	public class MobaScore : MenuBase
	{
		public MobaScore()
		{
			Name = "menu_mobaScore";
		}
	}
}
