using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
	public partial class PlayerProfileComponent
	{
		/// <summary>
		/// The QA cheat's account reset: every profile of the game's world takes a new profile's
		/// values and saves them online (ResetProfile).
		/// </summary>
		public static void ResetOnlineProfile()
		{
			World world = GameApplication.Instance.World;
			foreach (PlayerProfileComponent profile in world.Root.AllComponents.OfType<PlayerProfileComponent>().ToList())
				MoreAsync.FireAndForgetTask(profile.ResetProfile(world.CancellationToken));
		}
	}
}
