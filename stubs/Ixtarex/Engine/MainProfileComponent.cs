// Stand-in for the engine runtime's main profile component: the base of the game's player profile
// (a profile user component that knows whether its user is a developer and posts its changes).
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
	public class MainProfileComponent : ProfileComponent
	{
		public bool IsDeveloper { get; set; }

		// The profile's steady tick (energies' refills, timers): run on every update.
		public virtual void OnConstantUpdate()
		{
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			OnConstantUpdate();
		}

		// Posts the profile's changes; the host's storage of profiles is not part of this program.
		public Task PostTransaction(CancellationToken ct = default(CancellationToken), bool trackTransaction = true)
		{
			ct.ThrowIfCancellationRequested();
			return Task.CompletedTask;
		}
	}
}
