using System;
using System.Threading.Tasks;
using Ixtarex.Engine;

namespace Game
{
	// How the profile's requests run: on the server's side, with a timeout, as a transaction, and
	// while the profile still takes them.
	public partial class PlayerProfileComponent
	{
		/// <summary>
		/// Runs a task of the server's side on this profile, in its world.
		/// </summary>
		public Task<T> RunServerTask<T>(Func<PlayerProfileComponent, World, Task<T>> task)
		{
			return task(this, World);
		}
	}
}
