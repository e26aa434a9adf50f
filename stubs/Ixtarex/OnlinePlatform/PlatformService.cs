// Stand-in for the platform SDK's keyword events (a game event, named by a keyword, sent to a player's account): answers with the event sent; nothing reaches the account.
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.OnlinePlatform
{
	public static class PlatformService
	{
		public static Task<EventResponse> KeywordSearchEvent(string credential, Dictionary<string, object> attributes, CancellationToken ct)
		{
			ct.ThrowIfCancellationRequested();
			return Task.FromResult(new EventResponse { Credential = credential, Attributes = new Dictionary<string, object>(attributes) });
		}
	}
}
