/*
 * Protected pass-throughs from a social component to the session's social service; each method
 * hands its arguments on unchanged and returns the service's task. Because these methods are not
 * async, a missing session makes SocialService null and the call throws NullReferenceException at
 * once instead of returning a faulted task.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A player's connections and social requests, through the online platform's social service:
	/// lists, asks for, answers, cancels and ends them.
	/// </summary>
	public class SocialRequestComponent : SocialBaseComponent
	{
		/// <summary>
		/// Null when there is no session.
		/// </summary>
		protected SocialService SocialService => Session?.GetService<SocialService>();

		protected Task<List<SocialConnection>> ListConnections(string connectionType, TimeSpan? timeSinceLastLogin, uint? limit, bool? online, CancellationToken ct)
		{
			return SocialService.ListConnections(connectionType, timeSinceLastLogin, limit, online, ct);
		}

		/// <summary>
		/// The status filter is optional and goes to the service as null when left out.
		/// </summary>
		protected Task<List<SocialRequestObject>> GetPendingRequests(string requestType, uint? limit, uint? offset, CancellationToken ct, string status = null)
		{
			return SocialService.GetPendingRequests(requestType, limit, offset, ct, status);
		}

		protected Task<List<SocialRequestObject>> GetSentPendingRequests(string requestType, uint? limit, uint? offset, CancellationToken ct)
		{
			return SocialService.GetSentPendingRequests(requestType, limit, offset, ct);
		}

		protected Task CancelSentPendingRequests(string requestId, CancellationToken ct)
		{
			return SocialService.CancelSentPendingRequest(requestId, ct);
		}

		/// <summary>
		/// The requester credential is nullable and passed on as given.
		/// </summary>
		protected Task<SocialRequestObject> GetAddConnectionRequest(Credential targetCredential, string connectionType, Credential? requesterCredential, bool requiredApproval, bool alertKairos, CancellationToken ct)
		{
			return SocialService.GetAddConnectionRequest(targetCredential, connectionType, requesterCredential, requiredApproval, alertKairos, ct);
		}

		protected Task GetDeleteConnectionRequests(Credential targetCredential, string connectionType, CancellationToken ct)
		{
			return SocialService.GetDeleteConnectionRequest(targetCredential, connectionType, ct);
		}

		/// <summary>
		/// The operation decides what is done with the pending request; the service's reply is
		/// returned.
		/// </summary>
		protected Task<SocialRequestObject> MakeChoiceOnPendingRequest(SocialApi.RequestOperation op, string requestId, CancellationToken ct)
		{
			return SocialService.MakeChoiceOnPendingRequest(op, requestId, ct);
		}
	}
}
