using Game;
using UserInterface.Managers;

namespace UserInterface
{
	/// <summary>The root shown in game (the action phase): every bridge, control and menu of RootManager.</summary>
	public class RootAction : RootManager
	{
		public RootAction()
		{
			Environment = EnvironmentTypes.Action;
		}

		/// <summary>
		/// Initiates the flow: the game opens on its HUD, the MOBA's own in a MOBA match.
		/// </summary>
		protected override void InitiateFlow()
		{
			base.InitiateFlow();
			// An arena fight's opponent (picked on the menus' root) is the one the profile's mission fights.
			var pvp = GetBridge<Bridges.AsyncPVP.AsyncPVPBridge>();
			if (Profile.PreMissionState?.LevelType == LevelType.Arena)
				pvp.PreSelectedOpponent = pvp.GetSelectedOpponent();
			MenuStack.Push(Stage.World.GetGlobalComponent<GameplayComponent>().GameMode == GameMode.MOBA ? typeof(Menus.HUD.MobaHUD) : typeof(Menus.HUD.HUD));
		}
	}
}
