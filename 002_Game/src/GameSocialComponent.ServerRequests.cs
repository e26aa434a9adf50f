/*
 * Serves recruitment, gift and notification requests for one player, plus two debug resets of
 * recruitment state. Each method first asks RemoteRequest whether to forward the call. When
 * ShouldInvoke is set, the arguments go to InvokeAsync and its result is cast and returned.
 * Otherwise the method runs its own body against the profile and messaging components it reaches
 * through World. The gift and recruitment responses start as failures and turn to success only
 * after every step has finished.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Logs;
using Game;
using Game;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform.Api;

namespace Game
{
    public partial class GameSocialComponent : SocialRequestComponent
    {
        /// <summary>
        /// Rewards a recruited player once. It fails when the profile is missing or already has a
        /// recruiter. Otherwise it sends a friend request to the recruiter and gives every recruit
        /// reward through an inbox letter that names the recruiter. It then records the recruiter
        /// and a deferred achievement, and saves the profile with PostTransaction.
        /// </summary>
        public async Task<UserInterfaceRequestResponse> GiveRecruitmentRewardRequest(CancellationToken ct, Credential curCredential, Credential recruiterCredential, string recruiterName)
        {
            RemoteRequestContext remoteRequest = this.RemoteRequest("GiveRecruitmentRewardRequest", "D:\\Projects\\DHC\\Android\\trunk\\Game\\Components\\Meta\\GameSocialComponent.cs", "GiveRecruitmentRewardRequest", 2135);
            if (remoteRequest.ShouldInvoke)
            {
                return (UserInterfaceRequestResponse)await remoteRequest.InvokeAsync(ct, curCredential, recruiterCredential, recruiterName);
            }

            // Failure is the default here; only reaching the end of the try block turns it into
            // success.
            UserInterfaceRequestResponse response = new UserInterfaceRequestResponse();
            response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
            try
            {
                var profileComponent = World.Profile.GetUserComponent<PlayerProfileComponent>(curCredential);
                if (profileComponent == null)
                {
                    response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
                    return response;
                }

                // RecruiterCredential is set further down by this same method, so this check makes
                // the reward a one-time grant per profile.
                if (profileComponent.RecruiterCredential != null)
                {
                    response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
                    return response;
                }

                // A failed friend request doesn't stop the reward. In that case requestId stays
                // null and goes into the achievement data as null.
                SocialRequestResponse socialRequestResponse = await AddFriendRequest(ct, recruiterCredential, "friend", null, true, false);
                string requestId = null;
                if (socialRequestResponse.Status == SocialRequestResponse.RequestStatus.Success)
                {
                    requestId = socialRequestResponse.Request.Id;
                }

                InboxMessage.LocInfo title = new InboxMessage.LocInfo("china.recruitment_inbox_recruit_reward_title");
                InboxMessage.LocInfo subtitle = new InboxMessage.LocInfo("china.recruitment_inbox_recruit_reward_subtitle");
                InboxMessage.LocInfo message = new InboxMessage.LocInfo("china.recruitment_inbox_recruit_reward_message", new object[] { recruiterName });

                // Every reward processed below is passed this same letter.
                InboxMessage inboxMessage = new InboxMessage(InboxMessage.Category.Letter, title, subtitle, message, InboxMessage.Sender.Recruit.ToString(), 7);

                AchievementComponent achievementsComponent = World.GetGlobalComponent<AchievementComponent>();
                if (achievementsComponent != null)
                {
                    // BoostReward entries parse their own Id before they are given; other reward
                    // types go straight to ProcessReward. With no AchievementComponent, no reward
                    // is given, but the recruiter is still recorded and the call succeeds.
                    foreach (LevelRewardData r in achievementsComponent.RecruitRewards)
                    {
                        if (r is BoostReward)
                        {
                            (r as BoostReward).ParseId(r.Id);
                        }

                        profileComponent.ProcessReward(inboxMessage, new KeyValuePair<string, int>(r.Id, r.Amount), Game.Tracking.IncomeSource.RECRUIT, r);
                    }
                }

                profileComponent.IsTrackingReady = true;
                // This is the value the earlier null check reads, so it must be set before
                // PostTransaction for the one-time rule to be saved with the profile.
                profileComponent.RecruiterCredential = (string)recruiterCredential;
                profileComponent.AddDeferredRecruitAchievement("MissionRecruitment", new Dictionary<string, string> { { "recruitName", profileComponent.PlayerName }, { "friendRequestId", requestId }, { "recruitFedId", (string)profileComponent.FedId } });

                await profileComponent.PostTransaction(ct, true);
                profileComponent = null;
            }
            catch (Exception ex)
            {
                // Any exception, including one from PostTransaction, returns failure with its
                // message. Changes made to the profile before the exception are left as they are.
                response.ErrorMessage = ex.Message;
                response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
                return response;
            }

            response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
            return response;
        }

        /// <summary>
        /// Sends a gift message to a friend over the social transport and marks the gift sent. This
        /// happens only when the sender's profile exists and CanSendGiftToFriend allows it;
        /// otherwise the response stays a failure.
        /// </summary>
        public async Task<SendGiftResponse> SendGiftRequest(CancellationToken ct, Credential targetCredential, string message)
        {
            RemoteRequestContext remoteRequest = this.RemoteRequest("SendGiftRequest", "D:\\Projects\\DHC\\Android\\trunk\\Game\\Components\\Meta\\GameSocialComponent.cs", "SendGiftRequest", 2222);
            if (remoteRequest.ShouldInvoke)
            {
                return (SendGiftResponse)await remoteRequest.InvokeAsync(ct, targetCredential, message);
            }

            SendGiftResponse response = new SendGiftResponse();
            response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
            try
            {
                var profile = World.Profile.GetUserComponent<PlayerProfileComponent>(FedId);
                if (profile != null && profile.CanSendGiftToFriend(targetCredential))
                {
                    var msgComponent = await World.Messaging.GetUserComponentAsync<MessagingSessionComponent>(FedId, ct);
                    await msgComponent.GetTransport(MessagingTransportType.SOCIAL)
                        .PostMessage(targetCredential, message, false, true, default(TimeSpan), null, false, false, null, ct);

                    // The gift is marked only after PostMessage returns, so an exception from
                    // posting skips the mark.
                    await profile.SetFriendGiftSent(targetCredential, ct);
                    response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
                }
            }
            catch (Exception ex)
            {
                // Cancellation is rethrown to the caller. Any other exception is dropped, and the
                // failure response is returned.
                if (ex is OperationCanceledException)
                {
                    throw ex;
                }
            }

            return response;
        }

        /// <summary>
        /// Posts a message with an empty body over the online platform transport. The message
        /// argument travels as the value of the "type" entry in its data dictionary.
        /// </summary>
        public async Task<SendNotificationResponse> SendNotificationRequest(CancellationToken ct, Credential targetCredential, string message)
        {
            RemoteRequestContext remoteRequest = this.RemoteRequest("SendNotificationRequest", "D:\\Projects\\DHC\\Android\\trunk\\Game\\Components\\Meta\\GameSocialComponent.cs", "SendNotificationRequest", 2287);
            if (remoteRequest.ShouldInvoke)
            {
                return (SendNotificationResponse)await remoteRequest.InvokeAsync(ct, targetCredential, message);
            }

            // Status keeps its default value unless the post completes.
            SendNotificationResponse response = new SendNotificationResponse();

            try
            {
                var individualMsgComponent = await World.Messaging.GetUserComponentAsync<MessagingSessionComponent>(FedId, ct);
                await individualMsgComponent.GetTransport(MessagingTransportType.ONLINE_PLATFORM)
                    .PostMessage(targetCredential, "", true, false, default(TimeSpan), null, false, false, new Dictionary<string, string>() { { "type", message } }, ct);

                response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
            }
            catch (Exception ex)
            {
                if (ex is OperationCanceledException)
                {
                    throw ex;
                }
            }

            return response;
        }
        /// <summary>
        /// Clears the recruiter on the local profile, so the recruitment reward's one-time check
        /// passes again.
        /// </summary>
        public async Task DebugResetRecruiter()
        {
            RemoteRequestContext remoteRequest = this.RemoteRequest("DebugResetRecruiter", "D:\\Projects\\DHC\\Android\\trunk\\Game\\Components\\Meta\\GameSocialComponent.cs", "DebugResetRecruiter", 2618);
            if (remoteRequest.ShouldInvoke)
            {
                await remoteRequest.InvokeAsync();
            }

            World.Profile.GetUserComponent<PlayerProfileComponent>(FedId).RecruiterCredential = null;
        }

        /// <summary>
        /// Sets RecruitedAmount on the local profile back to zero.
        /// </summary>
        public async Task DebugResetRecruits()
        {
            RemoteRequestContext remoteRequest = this.RemoteRequest("DebugResetRecruits", "D:\\Projects\\DHC\\Android\\trunk\\Game\\Components\\Meta\\GameSocialComponent.cs", "DebugResetRecruits", 2630);
            if (remoteRequest.ShouldInvoke)
            {
                await remoteRequest.InvokeAsync();
            }

            World.Profile.GetUserComponent<PlayerProfileComponent>(FedId).RecruitedAmount = 0;
        }
    };
}
