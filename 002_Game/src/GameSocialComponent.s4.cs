using System;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;

namespace Game
{
	public partial class GameSocialComponent
	{
		/// <summary>
		/// The player's own social info (alias, photo, bio) as the server last accepted it.
		/// </summary>
		public ExtraSocialData ExtraInfo { get; private set; }

		public event EventHandler ExtraInfoRefreshed;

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
	}
}
