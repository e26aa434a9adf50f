using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;

namespace Game
{
	// The player's friends as the social service keeps them (pinned, named by the player's own
	// alias) and the players' social info (alias, photo, bio) that others search by alias.
	public partial class GameSocialComponent
	{
		const string FriendConnectionType = "friend";

		/// <summary>
		/// The player's own social info (alias, photo, bio) as the server last accepted it.
		/// </summary>
		public ExtraSocialData ExtraInfo { get; private set; }

		public event EventHandler ExtraInfoRefreshed;

		FedRequestMessage SocialRequest(string path, HttpMethod method)
		{
			return new FedRequestMessage(OnlineService.Social, path, Session, "social") { Method = method };
		}

		static string FriendPath(string fedId, string what)
		{
			string credential = fedId.StartsWith("fed_id:") ? fedId : "fed_id:" + fedId;
			return $"connections/{FriendConnectionType}/{System.Uri.EscapeDataString(credential)}/{what}";
		}

		async Task<SocialConnection> FriendRequest(FedRequestMessage request, CancellationToken ct)
		{
			using (request)
				return (await Session.JsonRequest(request, ct)).Token?.ToObject<SocialConnection>();
		}

		Task<SocialConnection> PinSocialConnection(string fedId, CancellationToken ct)
		{
			return FriendRequest(SocialRequest(FriendPath(fedId, "pin"), HttpMethod.Post), ct);
		}

		Task<SocialConnection> UnpinSocialConnection(string fedId, CancellationToken ct)
		{
			return FriendRequest(SocialRequest(FriendPath(fedId, "pin"), HttpMethod.Delete), ct);
		}

		/// <summary>
		/// Names a friend by an alias of the player's own.
		/// </summary>
		Task<SocialConnection> AddSocialConnectionAlias(string fedId, string alias, CancellationToken ct)
		{
			var request = SocialRequest(FriendPath(fedId, "alias"), HttpMethod.Post);
			request.Parameters.TryAdd("alias", alias);
			return FriendRequest(request, ct);
		}

		/// <summary>
		/// Answers a received request: accepted or rejected, through the social service.
		/// </summary>
		private Task<SocialRequestObject> SetPendingRequestState(string requestId, SocialRequestObject.RequestState state, CancellationToken ct)
		{
			var op = state == SocialRequestObject.RequestState.Accepted ? SocialApi.RequestOperation.Accept : SocialApi.RequestOperation.Reject;
			return MakeChoiceOnPendingRequest(op, requestId, ct);
		}

		/// <summary>
		/// Ends the friendship with fedId on the server and drops its local entries. The service's
		/// delete answers nothing, so no connection comes back.
		/// </summary>
		private async Task<SocialConnection> DeleteSocialConnection(string fedId, CancellationToken ct)
		{
			await GetDeleteConnectionRequests((Credential)fedId, "friend", ct);
			SocialData.RemoveAll(x => x.FedId == fedId);
			return null;
		}

		async Task<ExtraSocialData> SocialInfoRequest(HttpMethod method, string alias, string photoUrl, string bio, CancellationToken ct)
		{
			using (var request = SocialRequest("infos/me", method))
			{
				request.Parameters.TryAdd("alias", alias);
				request.Parameters.TryAdd("avatar", photoUrl);
				request.Parameters.TryAdd("bio", bio);
				return (await Session.JsonRequest(request, ct)).Token?.ToObject<ExtraSocialData>();
			}
		}

		/// <summary>
		/// Gives the player its social info; an alias another player has is refused (conflict).
		/// </summary>
		Task<ExtraSocialData> AddSocialInfo(string alias, string photoUrl, string bio, CancellationToken ct)
		{
			return SocialInfoRequest(HttpMethod.Post, alias, photoUrl, bio, ct);
		}

		Task<ExtraSocialData> ModifySocialInfo(string alias, string photoUrl, string bio, CancellationToken ct)
		{
			return SocialInfoRequest(HttpMethod.Put, alias, photoUrl, bio, ct);
		}

		/// <summary>
		/// The social info of the players whose alias starts with the text (any player's when it is
		/// null), at most limit of them.
		/// </summary>
		async Task<List<ExtraSocialData>> GetSocialDetailList(CancellationToken ct, string alias, int limit)
		{
			using (var request = SocialRequest("infos", HttpMethod.Get))
			{
				request.Parameters.TryAdd("alias", alias);
				request.Parameters.TryAdd("limit", limit.ToString());
				var list = (await Session.JsonRequest(request, ct)).Token as JArray;
				return list?.Select(x => x.ToObject<ExtraSocialData>()).ToList() ?? new List<ExtraSocialData>();
			}
		}
	}
}
