using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game
{
	// The social side of the profile: the refresh of the friends, the gifts sent to them once a
	// day, the friend requests answered or withdrawn, the players found for the social hub and
	// another player's card, the recruits and the achievements a recruit sends its recruiter.
	public partial class PlayerProfileComponent
	{
		// Asks for the queued tracking (recruitment, spendings) to be sent.
		public bool IsTrackingReady { get; set; }

		[SyncReliable, TemplateIgnore(false)]
		public DateTime LastSentFriendGift { get; set; }

		[SyncReliable, TemplateIgnore(false)]
		public List<string> FriendGiftsSent { get; set; } = new List<string>();

		// The recruits that counted for the player as recruiter, by fed id.
		[SyncReliable, TemplateIgnore(false)]
		public List<string> Recruits { get; set; } = new List<string>();

		// One more player recruited by this one: the recruitment achievements hear of it.
		public void RecruitPlayer()
		{
			RecruitedAmount++;
			OnRecruitPlayer?.Invoke(this);
		}

		// The social component refreshed the friends and had no callback to answer.
		public void OnSocialRefreshed()
		{
			SocialRefreshed?.Invoke(this, EventArgs.Empty);
		}

		// One gift a friend each server day.
		public bool CanSendGiftToFriend(Credential friend)
		{
			return LastSentFriendGift != GetServerTime().Date || !FriendGiftsSent.Contains((string)friend);
		}

		public async Task SetFriendGiftSent(Credential friend, CancellationToken ct)
		{
			var today = GetServerTime().Date;
			if (LastSentFriendGift != today)
			{
				FriendGiftsSent.Clear();
				LastSentFriendGift = today;
			}
			FriendGiftsSent.Add((string)friend);
			await PostTransaction(ct, true);
		}

		/// <summary>
		/// Searches the players for the social hub with the config, and hands their profiles (read with the config's selector) to onResult.
		/// </summary>
		public void GetSocialMatches(CancellationToken ct, MatcherComponent.MatcherConfig config, Action<MatcherComponent.MatcherResult> onResult)
		{
			MoreAsync.FireAndForgetTask(GetSocialMatchesAsync(ct, config, onResult));
		}

		private async Task GetSocialMatchesAsync(CancellationToken ct, MatcherComponent.MatcherConfig config, Action<MatcherComponent.MatcherResult> onResult)
		{
			List<string> ids = await GetMatchesIdListWithConfigAsync(ct, config);
			ct.ThrowIfCancellationRequested();
			var result = new MatcherComponent.MatcherResult();
			if (ids.Count > 0)
			{
				result.Result.Add(await Session.GetService<StorageService>().GetBatchProfiles(string.Join(",", ids), config.Selector, ct));
				ct.ThrowIfCancellationRequested();
			}
			onResult(result);
		}

		// The player's friend requests from the social service: those received (PendingRequest) or
		// those sent (SentRequest); null without a social service.
		async Task<List<SocialRequestObject>> AdditionalRequestsGetList(SocialConnectionType type)
		{
			SocialService socialService = Session?.GetService<SocialService>();
			if (socialService == null)
				return null;
			if (type == SocialConnectionType.SentRequest)
				return await socialService.GetSentPendingRequests(RequestObjectType.ConnectionApproval, null, null, CancellationToken);
			return await socialService.GetPendingRequests(RequestObjectType.ConnectionApproval, null, null, CancellationToken);
		}

		// Answers a friend request on the social service: "declinerequest" rejects one received,
		// "cancelrequest" withdraws one sent; "success" once done, else what failed.
		async Task<string> RequestsRequest(CancellationToken ct, string requestId, string operation)
		{
			SocialService socialService = Session?.GetService<SocialService>();
			if (socialService == null)
				return "no social service";
			try
			{
				if (operation == "declinerequest")
				{
					if (await socialService.MakeChoiceOnPendingRequest(SocialApi.RequestOperation.Reject, requestId, ct) == null)
						return "rejecting the request failed";
				}
				else if (operation == "cancelrequest")
					await socialService.CancelSentPendingRequest(requestId, ct);
				else
					return "unknown operation " + operation;
			}
			catch (OnlineRequestFailedException e)
			{
				return e.Message;
			}
			return "success";
		}

		/// <summary>
		/// Another player's profile card (its heroes, ranks, clan), as the matcher reads it.
		/// </summary>
		public class GetPlayerProfileResponse : UserInterfaceRequestResponse
		{
			public MatcherComponent.MatcherPlayerProfileItem PlayerProfile { get; set; }
		}

		public void GetPlayerProfile(string fedId, Action<GetPlayerProfileResponse> callback)
		{
			MoreAsync.FireAndForgetTask(GetPlayerProfileTask(World.CancellationToken, fedId, callback));
		}

		async Task GetPlayerProfileTask(CancellationToken ct, string fedId, Action<GetPlayerProfileResponse> callback)
		{
			GetPlayerProfileResponse response = new GetPlayerProfileResponse();
			try
			{
				response.PlayerProfile = await GetPlayerProfileBasedOnConfigAsync(fedId, ct);
				if (response.PlayerProfile == null)
					response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
			}
			catch (OperationCanceledException)
			{
				response.SetTimeout(false);
			}
			callback?.Invoke(response);
		}

		// Other players' matchmaking cards, by credential, once read.
		Dictionary<string, MatcherComponent.MatcherPlayerProfileItem> MatcherPlayerProfileItemCache = new Dictionary<string, MatcherComponent.MatcherPlayerProfileItem>();

		// A recruit's achievements that its recruiter hears of, each with its data, kept until the
		// server has sent it to the recruiter's inbox (a "RecruitementProgress" message).
		[SyncReliable, TemplateIgnore(false)]
		public List<Dictionary<string, string>> DeferredRecruitAchievements { get; set; } = new List<Dictionary<string, string>>();

		bool sendingRecruitAchievements;

		public void AddDeferredRecruitAchievement(string achievementId, Dictionary<string, string> extraData)
		{
			var data = extraData != null ? new Dictionary<string, string>(extraData) : new Dictionary<string, string>();
			data["type"] = "RecruitementProgress";
			data["achievmentId"] = achievementId;
			DeferredRecruitAchievements.Add(data);
		}

		async Task UpdateDeferredRecruitAchievements()
		{
			if (sendingRecruitAchievements || DeferredRecruitAchievements.Count == 0 || string.IsNullOrEmpty(RecruiterCredential))
				return;
			var transport = World.Messaging?.GetUserComponent<MessagingSessionComponent>(FedId)?.GetTransport(MessagingTransportType.OnlinePlatform);
			if (transport == null)
				return;
			sendingRecruitAchievements = true;
			try
			{
				foreach (var data in DeferredRecruitAchievements.ToList())
				{
					if (!await transport.PostMessage(RecruiterCredential, "", oneWay: true, attachment: data, ct: CancellationToken))
						break;
					DeferredRecruitAchievements.Remove(data);
				}
			}
			finally
			{
				sendingRecruitAchievements = false;
			}
		}

		// The recruiter heard of a recruit's achievement: the achievements that count recruits'
		// progress hear of it in turn.
		public void RecruitAchievement(string achievementId, JObject extraData)
		{
			OnRecruitAchievement?.Invoke(this, achievementId, extraData);
		}
	}
}
