using UserInterface.Bridges.AsyncPVP;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Components;

namespace UserInterface.Menus.Arena
{
	/// <summary>
	/// The arena screen; TeamSelection marks it stale through IsDataUpToDate.
	/// </summary>
	public class Arena : MenuBase
	{
		public Arena()
		{
			Name = "menu_arena";
		}

		/// <summary>
		/// A ranking row's battle button: the opponent goes to the async PvP bridge, then the team
		/// selection opens for the fight, as the attack and revenge rows do.
		/// </summary>
		public void OnActionButtonReleased(AsyncOpponentVO opponentVO)
		{
			AsyncPVPBridge asyncPVPBridge = Root.GetBridge<AsyncPVPBridge>();
			if (asyncPVPBridge != null)
			{
				asyncPVPBridge.PreSelectedOpponent = opponentVO;
			}

			MenuStack.Push(typeof(TeamSelection.TeamSelection));
		}
	}
}
