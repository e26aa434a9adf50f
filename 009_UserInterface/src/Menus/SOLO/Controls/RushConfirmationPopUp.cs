using Game;
using UserInterface.Components;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;

namespace UserInterface.Menus.SOLO.Controls
{
	/// <summary>
	/// Asks before rushing a level. RushCallback takes the game's answer to a rush, whether this
	/// popup asked first or the profile skipped it: a refused rush ends the "RushMission" throbber
	/// and tells the player.
	/// </summary>
	public class RushConfirmationPopUp : PopUpMenu
	{
		public RushConfirmationPopUp()
		{
			Name = "menu_rushConfirmationPopUp";
		}

		public static void RushCallback(StartMissionResult result)
		{
			RootManager root = RootManager.RootInstance;
			if (root == null || (result != null && result.SubStatus == StartMissionStatus.Success))
			{
				return;
			}
			root.GetControl<Throbber>()?.TransactionEnd("RushMission");
			root.UnknownAlert(false, null);
		}
	}
}
