using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// A ban tool campaign: the same sanctions applied to a list of users, one campaign per reason.
	/// </summary>
	public class BanToolCampaign
	{
		/// <summary>
		/// A sanction: the action, and its parameters (e.g. what a ban covers).
		/// </summary>
		public class SanctionType
		{
			public SanctionType(BanToolAction action, JObject parameters = null)
			{
				Action = action;
				Parameters = parameters ?? new JObject();
			}

			public BanToolAction Action { get; private set; }
			public JObject Parameters { get; private set; }
		}

		private readonly Session session;

		public BanToolCampaign(Session session)
		{
			this.session = session;
		}

		/// <summary>
		/// Sends one campaign per reason and sanction; the replies are returned in that order.
		/// </summary>
		public async Task<List<JsonResponse>> CreateCampaign(CancellationToken ct, string credential, string password, List<SuspiciousUser> users, List<SanctionType> actions, string comment)
		{
			var responses = new List<JsonResponse>();
			foreach (var byReason in users.GroupBy(x => x.Reason.Id))
			{
				var credentials = new JArray(byReason.Select(x => x.Credential.ToString()));
				foreach (var action in actions)
				{
					using (var request = BanToolApi.CreateCampaign(session, credential, password, comment, credentials, action.Parameters, action.Action, byReason.First().Reason))
					{
						responses.Add(await session.JsonRequest(request, ct));
					}
				}
			}
			return responses;
		}
	}
}
