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

		// The engine runs the profile's threaded post-start (the game's PostStartThreaded, found by its name as the
		// transaction's completion below) once its post-start is over: here at the end of the frame, on the world's context.
		public override void OnPostStart()
		{
			base.OnPostStart();
			var postStart = GetType().GetMethod("PostStartThreaded", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
			if (postStart != null)
				World.Context.Post(_ => Ixtarex.Util.MoreAsync.FireAndForgetTask((Task)postStart.Invoke(this, new object[] { CancellationToken })), null);
		}

		// Posts the profile's changes: the engine completes the transaction on the profile (the game's
		// CompleteTransaction, found by its name as the engine's remoting finds its methods), which counts
		// it toward the profile's next save; the stand-in has no remote side and completes it here.
		public Task PostTransaction(CancellationToken ct = default(CancellationToken), bool trackTransaction = true)
		{
			ct.ThrowIfCancellationRequested();
			var complete = GetType().GetMethod("CompleteTransaction", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
			return complete == null ? Task.CompletedTask : (Task)complete.Invoke(this, new object[] { false, ct });
		}
	}
}
