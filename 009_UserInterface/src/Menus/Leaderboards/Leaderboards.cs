using UserInterface.Components;

namespace UserInterface.Menus.Leaderboards
{
	/// <summary>
	/// The leaderboards screen, pushed with its LeaderboardParams.
	/// </summary>
	public class Leaderboards : MenuBase
	{
		public Leaderboards()
		{
			Name = "menu_leaderboards";
		}
	}
}
