using UserInterface.Managers;

namespace UserInterface
{
	/// <summary>The root of the menus (the metagame): every bridge, control and menu of RootManager.</summary>
	public class RootMeta : RootManager
	{
		public RootMeta()
		{
			Environment = EnvironmentTypes.Metagame;
			// The metagame's root screen, the hub (the screens go back to it: PopAllAbove(RootClass)).
			RootClass = typeof(Menus.HUD.SocialHub);
		}

		/// <summary>
		/// Initiates the flow: the menus open on the root screen, the hub.
		/// </summary>
		protected override void InitiateFlow()
		{
			base.InitiateFlow();
			MenuStack.Push(RootClass);
		}
	}
}
