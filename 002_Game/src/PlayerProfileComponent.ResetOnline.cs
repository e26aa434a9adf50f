using System.Linq;
using System.Threading;
using System.Threading.Tasks;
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

		// A developer's fresh start (the debug setting): the saved properties take a new profile's
		// values and the stored section is overwritten with them.
		public async Task ResetProfile(CancellationToken ct)
		{
			GameProfileSection.Populate(GameProfileSection.ToJson(new PlayerProfileComponent()), this);
			if (GameProfileSection == null)
				return;
			GameProfileSection.FromGameObject(GameObject);
			await GameProfileSection.Save(false, ct);
		}
	}
}
