/*
 * Defines the response types returned by the social component's requests and the thin wrappers
 * that start those requests. Most response types set Status to Failure in their constructor, so a
 * result reports success only when a request path sets it. Public void methods start a task with
 * World.CancellationToken and do not await it. The matching Task methods await the request, map
 * cancellation to a timeout and other exceptions to Failure, then call the callback. Static
 * methods marked Debug reach the global GameSocialComponent through GameApplication.Instance.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.Resource;
using Ixtarex.Logs;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Game.UI;
using Ixtarex.Sequences;
using Ixtarex.Templates.Game.Timer;
using Game.Tracking;
using Newtonsoft.Json.Linq;
using System.Linq;
using Ixtarex.Engine.Math;
using Ixtarex.Templates.Game.Level;
using Game.DeltaDNA;

namespace Game
{

    public partial class GameSocialComponent : SocialRequestComponent
    {
        public class FriendRequestResponse : UserInterfaceRequestResponse
        {
            private FriendRequestStatus subStatus;
            public FriendRequestStatus SubStatus
            {
                get
                {
                    return subStatus;
                }

                set
                {
                    subStatus = value;
                    // The FriendRequestStatus member with numeric value 0 maps to Success and
                    // every other value maps to Failure. Setting Status directly afterwards does
                    // not change SubStatus.
                    Status = (Convert.ToInt32(subStatus) == 0 ? RequestStatus.Success : RequestStatus.Failure);
                }
            }
        }

        /// <summary>
        /// The constructor starts at Failure; Connection and Restricted stay null until a request
        /// fills them.
        /// </summary>
        public class SocialConnectionListResponse : FriendRequestResponse
        {
            public List<SocialConnection> Connection { get; set; }
            public List<string> Restricted { get; set; }
            public SocialConnectionListResponse()
            {
                this.Status = RequestStatus.Failure;
            }
        }

        /// <summary>
        /// RequestList stays null until a request assigns it.
        /// </summary>
        public class SocialRequestListResponse : FriendRequestResponse
        {
            public List<SocialRequestObject> RequestList { get; set; }
            public SocialRequestListResponse()
            {
                this.Status = RequestStatus.Failure;
            }
        }

        public class SocialRequestResponse : FriendRequestResponse
        {
            public SocialRequestObject Request { get; set; }
            public SocialConnection Connection { get; set; }
            public ExtraSocialData ExtraInfo { get; set; }

            // The server's errors that the connection, alias and extra info calls report.
            public static class ErrorStatus
            {
                public const FriendRequestStatus NotFound = FriendRequestStatus.NotFound;
                public const FriendRequestStatus Connection = FriendRequestStatus.Error;
                public const FriendRequestStatus Conflict = FriendRequestStatus.Conflict;
            }

            public SocialRequestResponse()
            {
                this.Status = RequestStatus.Failure;
            }
        }

        /// <summary>
        /// SuggestedFriends stays null until a request assigns it.
        /// </summary>
        public class SuggestedFriendListResponse : FriendRequestResponse
        {
            public List<ExtraSocialData> SuggestedFriends { get; set; }
            public SuggestedFriendListResponse()
            {
                Status = RequestStatus.Failure;
            }
        }

        public class ValidateRecruitmentCodeResponse : UserInterfaceRequestResponse
        {
            public enum ERROR_CODE { CODE_NOT_EXIST, FAILED_SELF_CODE, VALIDATED, OTHER, LOW_LEVEL };

            public string credentialRecruiter;
            public string recruiterName;
            /// <summary>
            /// errCode starts at CODE_NOT_EXIST, the enum's first member, until a check sets it.
            /// credentialRecruiter and recruiterName are filled only on success.
            /// </summary>
            public ERROR_CODE errCode;
            public ValidateRecruitmentCodeResponse()
            {
                Status = RequestStatus.Failure;
            }
        }

        public class SuggestedNearMeFriendResponse : FriendRequestResponse
        {
            public List<ExtraSocialData> NearMeFriend { get; set; }
            public bool isEmpty = false;
            public SuggestedNearMeFriendResponse()
            {
                Status = RequestStatus.Failure;
            }
        }

        public class ExtraInfoResponse : FriendRequestResponse
        {
            public ExtraInfoResponse()
            {
                Status = RequestStatus.Failure;
            }

            /// <summary>
            /// Holds the raw JSON array text from the batch profile call, which GetExtraInfoAsync
            /// parses later.
            /// </summary>
            public string ExtraInfo { get; set; }
        };

        public class SendGiftResponse : FriendRequestResponse
        {
            public SendGiftResponse()
            {
                this.Status = RequestStatus.Failure;
            }
        }

        public class SendNotificationResponse : FriendRequestResponse
        {
            public SendNotificationResponse()
            {
                this.Status = RequestStatus.Failure;
            }
        }

        public class FriendInteractionEventArgs : EventArgs
        {
            public Credential Cred { get; set; }
            public FriendAction Action { get; set; }

            /// <summary>
            /// Defaults are an empty credential and MISSION_END, so args raised without setting
            /// either report that action.
            /// </summary>
            public FriendInteractionEventArgs()
            {
                Cred = (Credential)"";
                Action = FriendAction.MISSION_END;
            }
        };

        public class UpdateLocationResponse : UserInterfaceRequestResponse
        {
            public UpdateLocationResponse()
            {
                // This type keeps its own UpdateLocationStatus field, separate from the inherited
                // Status, and only that field is defaulted to Failure.
                status = UpdateLocationStatus.Failure;
            }

            public UpdateLocationStatus status;
        }

        /// <summary>
        /// Unlike the other types, this one sets no default Status in a constructor;
        /// GetSocialProfileTask sets Failure only on its error paths.
        /// </summary>
        public class ProfileInfoResponse : UserInterfaceRequestResponse
        {
            public ExtraSocialData ProfileInfo { get; set; }
        }

        [Debug("Friend")]
        public static bool ForceAddFriend { get; set; }

        /// <summary>
        /// Starts as an empty SocialDataList rather than null.
        /// </summary>
        public SocialDataList SocialData { get; set; } = new SocialDataList();

        /// <summary>
        /// Set to the local time at construction; the debug reset below moves it five minutes into
        /// the past.
        /// </summary>
        private DateTime LastRefresh = DateTime.Now;
        private List<Action<UserInterfaceRequestResponse>> BackupCallbacks = new List<Action<UserInterfaceRequestResponse>>();

        /// <summary>
        /// The task is not awaited, so the result reaches the caller only through the callback.
        /// </summary>
        public void GetExtraInfo(Action<ExtraInfoResponse> callback = null) { GetExtraInfoTask(World.CancellationToken, callback).FireAndForgetTask(); }

        public async Task<UserInterfaceRequestResponse> GetExtraInfoTask(CancellationToken ct, Action<ExtraInfoResponse> callback = null)
        {
            return await GetExtraInfoAsync(ct, callback);
        }

        [Remote(permission_on_client: RemoteAttribute.Permission.LoggedIn, permission_on_server: RemoteAttribute.Permission.LoggedOnFederation)]
        public async Task<ExtraInfoResponse> GetExtraInfoRequest(CancellationToken ct, string credentials)
        {
            // RemoteRequest receives the delegate as the local body. The requested field paths
            // cover what GetExtraInfoAsync reads from each entry. Cancellation is rethrown, while
            // any other exception is swallowed, leaving Status at Failure and ExtraInfo null.
            return await this.RemoteRequest(nameof(GetExtraInfoRequest), async delegate
            {
                var response = new ExtraInfoResponse();
                try
                {
                    response.ExtraInfo = await Session.GetService<StorageService>().GetBatchProfiles(credentials,
                    "_dhc.snapshot,_dhc.matchers.isDevelopper,_dhc.ArenaDefense.ArenaScore,_dhc.mobaProfile.EloScore, country, birthdate, _dhc.ArenaDefense.IsArenaUnlock", ct);

                    response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
                }
                catch (OperationCanceledException e)
                {
                    throw e;
                }
                catch (Exception e)
                {

                }
                return response;
            });
        }

        [Remote(permission_on_client: RemoteAttribute.Permission.LoggedIn, permission_on_server: RemoteAttribute.Permission.LoggedOnFederation)]
        private async Task<ExtraSocialData> GetSocialProfileRequest(CancellationToken ct, string fedId)
        {
            // Only the snapshot is requested, and if several entries carry one, the last wins.
            // Every exception, cancellation included, is swallowed and null is returned.
            return await this.RemoteRequest(nameof(GetSocialProfileRequest), async delegate
            {
                ExtraSocialData suggestedFriend = null;
                try
                {
                    var data = await Session.GetService<StorageService>().GetBatchProfiles(fedId, "_dhc.snapshot", ct);

                    if (!string.IsNullOrEmpty(data))
                    {
                        JArray data_array = JArray.Parse(data);

                        if (data_array != null)
                        {

                            foreach (var query_data in data_array)
                            {
                                if (query_data.HasValues && query_data["_dhc"] != null && query_data["_dhc"]["snapshot"] != null)
                                {
                                    suggestedFriend = query_data["_dhc"]["snapshot"].ToObject<ExtraSocialData>();
                                }
                            }
                        }
                    }

                }
                catch (Exception)
                {

                }

                return suggestedFriend;
            });
        }


        public async Task GetSocialProfileTask(CancellationToken ct, string fedId, Action<ProfileInfoResponse> callback)
        {
            var response = new ProfileInfoResponse();
            try
            {
                // A null profile from the request is passed on as is; only the catch branches set
                // Failure.
                response.ProfileInfo = await GetSocialProfileRequest(ct, fedId);
            }
            catch (OperationCanceledException)
            {
                response.SetTimeout(false);
                response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
            }
            catch (Exception)
            {
                response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
            }

            callback?.Invoke(response);
        }

        public void SendGift(Credential targetCredential, Action<SendGiftResponse> callback = null)
        {
            // Builds {body:{message,title,submessage},gifts:[{name:Pvp,value:25}]}. The message
            // embeds the sender's alias, so alias A gives "social_friend_title_message from A".
            // The JSON is compacted before sending.
            var gift = new JObject();
            gift["name"] = "Pvp";
            gift["value"] = 25;

            var gifts = new JArray();
            gifts.Add(gift);

            var body = new JObject();
            body["body"] = new JObject();
            body["body"]["message"] = string.Format("social_friend_title_message from {0}", PlayerProfileSceneExtension.GetProfileComponent(World).Alias);
            body["body"]["title"] = "social_friend_title";
            body["body"]["submessage"] = "social_friend_title_submessage";
            body["gifts"] = gifts;

            SendGiftTask(World.CancellationToken, targetCredential, Json.ToCompactString(body), callback).FireAndForgetTask();
        }

        /// <summary>
        /// Returns false only for an empty recruiter credential and true after the event call,
        /// whatever the response says. Each call sends value 1 under the achievement keyword, with
        /// extraData attached only when given.
        /// </summary>
        public async Task<bool> SendRecruitmentProgress(string recruiterCredential, string achievmentId, Dictionary<string, string> extraData = null)
        {
            if (string.IsNullOrEmpty(recruiterCredential))
            {
                return false;
            }

            var attributes = new Dictionary<string, object>()
            {
                {"keyword", achievmentId},
                {"value", 1},
            };

            if (extraData != null)
                attributes.Add("extraData", extraData);

            EventResponse response =
                await PlatformService.KeywordSearchEvent(recruiterCredential, attributes, World.CancellationToken);

            global::Ixtarex.GLogger.Log(response.ToString());
            return true;
        }

        public void ValidateRecruitmentCode(string recruitmentCode, Action<ValidateRecruitmentCodeResponse> callback = null) { ValidateRecruitmentCodeTask(recruitmentCode, callback).FireAndForgetTask(); }

        /// <summary>
        /// There is no try block, so any exception, cancellation included, ends the task before the
        /// callback runs.
        /// </summary>
        public async Task ValidateRecruitmentCodeTask(string recruitmentCode, Action<ValidateRecruitmentCodeResponse> callback = null)
        {
            Credential currentCredential = FedId;
            string currentAlias = PlayerProfileSceneExtension.GetProfileComponent(World).Alias;

            ValidateRecruitmentCodeResponse response = await ValidateRecruitmentCodeRequest(World.CancellationToken, currentCredential, currentAlias, recruitmentCode);

            callback?.Invoke(response);
        }

        public void ConfirmRecruitment(string recruiterCredential, string recruiterName, Action<UserInterfaceRequestResponse> callback = null)
        {
            // The recruiter string is cast to Credential before the request.
            GiveRecruitmentRewardTask((Credential)recruiterCredential, recruiterName, callback).FireAndForgetTask();
        }

        #region Recruitment

        public async Task GiveRecruitmentRewardTask(Credential recruiterCredential, string recruiterName, Action<UserInterfaceRequestResponse> callback = null)
        {
            Credential currentCredential = FedId;

            // Passes the current FedId as the recruit and hands the response straight to the
            // callback; exceptions escape without invoking it.
            UserInterfaceRequestResponse response = await GiveRecruitmentRewardRequest(World.CancellationToken, currentCredential, recruiterCredential, recruiterName);

            callback?.Invoke(response);
        }

        #endregion

        public async Task SendGiftTask(CancellationToken ct, Credential targetCredential, string message, Action<SendGiftResponse> callback = null)
        {
            var response = new SendGiftResponse();
            try
            {
                // If SendGiftRequest throws, the callback gets the locally created response, still
                // at Failure; cancellation also records a timeout on it.
                response = await SendGiftRequest(ct, targetCredential, message);
            }
            catch (OperationCanceledException)
            {
                response.SetTimeout(false);
            }
            catch (Exception)
            {
                response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
            }

            callback?.Invoke(response);
        }

        public void SendNotification(Credential targetCredential, Action<SendNotificationResponse> callback = null)
        {
            // Always sends the fixed message RefreshFriends to the target.
            SendNotificationTask(World.CancellationToken, targetCredential, "RefreshFriends", null).FireAndForgetTask();
        }

        public async Task SendNotificationTask(CancellationToken ct, Credential targetCredential, string message, Action<SendNotificationResponse> callback = null)
        {
            var response = new SendNotificationResponse();
            try
            {
                // Same shape as SendGiftTask: if the request throws, the callback gets the initial
                // Failure response.
                response = await SendNotificationRequest(ct, targetCredential, message);
            }
            catch (OperationCanceledException)
            {
                response.SetTimeout(false);
            }
            catch (Exception)
            {
                response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
            }

            callback?.Invoke(response);
        }

        [Debug("Journal")]
        public static void DBGJournal()
        {
            // Profile may be null, and the journal getters then receive null.
            var profileComponent = GameApplication.Instance.World.Profile?.GetUserComponent<PlayerProfileComponent>();
            ActivityJournal.GetMainSectionEvent(profileComponent);
            ActivityJournal.GetTodaySectionEvent(profileComponent);
            ActivityJournal.GetAnnouncementSectionEvent(profileComponent);
            ActivityJournal.GetTopArenaFriends(profileComponent);
        }

        [Debug("Friend")]
        public static void ResetFriendRefreshTimer()
        {
            // Moves LastRefresh on the global component to five minutes before now.
            GameApplication.Instance.World.GetGlobalComponent<GameSocialComponent>().LastRefresh = DateTime.Now.AddMinutes(-5);
        }

        [Debug("Recruitment")]
        public static void ResetRecruiter()
        {
            // The reset task is not awaited, so its completion and errors are not observed here.
            GameApplication.Instance.World.GetGlobalComponent<GameSocialComponent>().DebugResetRecruiter().FireAndForgetTask();
        }

        [Debug("Recruitment")]
        public static void ResetRecruits()
        {
            // Like ResetRecruiter, the task is not awaited here.
            GameApplication.Instance.World.GetGlobalComponent<GameSocialComponent>().DebugResetRecruits().FireAndForgetTask();
        }

    }
}
