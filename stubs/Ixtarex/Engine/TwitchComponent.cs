// Stand-in for the Twitch SDK's component (a host service that is not here): no Twitch session is
// ever open, so a logout has nothing to close and ends at once.
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
	public class TwitchComponent : Component
	{
		public Task<SnsResult> LogoutFromTwitch(CancellationToken cancellationToken)
		{
			if (cancellationToken.IsCancellationRequested)
				return Task.FromResult(SnsResult.Cancelled);
			return Task.FromResult(SnsResult.Success);
		}
	}
}
