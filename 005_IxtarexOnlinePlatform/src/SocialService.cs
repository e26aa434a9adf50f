/*
 * Wraps the social API for events, connections and pending requests. Each method builds a request
 * with SocialApi from the Session, sends it and converts the JSON token into model objects; the
 * calls that return nothing use Federation.SendRequest instead and read no reply. List-returning
 * methods give an empty list, not null, when the reply has no entries. Only
 * MakeChoiceOnPendingRequest catches exceptions, and it returns null when the call fails.
 */
namespace Ixtarex.OnlinePlatform
{
    using System.Threading.Tasks;
    using System.Threading;
    using System.Collections.Generic;
    using Ixtarex.Logs;
    using System;
    using Newtonsoft.Json.Linq;

    public class SocialService : Service
    {
        public async Task<SocialEvent> GetEvent(string eventId, string lang, CancellationToken ct)
        {
            using (var request = SocialApi.GetEventRequest(Session, eventId, lang))
            {
                var response = await JsonRequest(request, ct);
                // No cancellation check follows the await here, unlike in the matchmaker calls, so
                // the event is built from whatever token came back.
                return new SocialEvent(response.Token);
            }
        }

        public async Task<List<SocialEvent>> GetEvents(IEnumerable<string> eventIDs, string lang, CancellationToken ct)
        {
            using (var request = SocialApi.GetEventsRequest(Session, eventIDs, lang))
            {
                var response = await JsonRequest(request, ct);

                JToken token = response.Token;

                List<SocialEvent> list = new List<SocialEvent>();

                // HasValues is false for an empty array or object, so [] yields an empty list;
                // otherwise each child token becomes one SocialEvent.
                if (token.HasValues)
                {
                    foreach (var jToken in token.Children())
                    {
                        list.Add(new SocialEvent(jToken));
                    }
                }

                return list;
            }
        }

        /// <summary>
        /// The credential here is a plain string defaulting to "me", unlike the Credential-typed
        /// parameters elsewhere in this class.
        /// </summary>
        public async Task<JToken> GetEventRewards(string eventId, CancellationToken ct, string credential = "me")
        {
            using (var request = SocialApi.GetAwardParticipantsRequest(Session, eventId, credential))
            {
                var response = await JsonRequest(request, ct);
                return response.Token;
            }
        }

        public async Task<JToken> ParticipateEvent(string eventId, CancellationToken ct, string credential = "me")
        {
            using (var request = SocialApi.ParticipateEventRequest(Session, eventId, credential))
            {
                var response = await JsonRequest(request, ct);
                return response.Token;
            }
        }

        public async Task<JToken> UnparticipateEvent(string eventId, CancellationToken ct, string credential = "me")
        {
            using (var request = SocialApi.UnparticipateEventRequest(Session, eventId, credential))
            {
                var response = await JsonRequest(request, ct);
                return response.Token;
            }
        }

        /// <summary>
        /// Sends the add-connection request built by SocialApi and returns the reply deserialized
        /// as a SocialRequestObject.
        /// </summary>
        public async Task<SocialRequestObject> GetAddConnectionRequest(
            Credential targetCredential,
            string connectionType = "friend",
            Credential? requesterCredential = null,
            bool requiredApproval = true,
            bool alertKairos = false,
            CancellationToken ct = default(CancellationToken)
        )
        {
            SocialRequestObject requestObject = null;
            using (var request = SocialApi.GetAddConnectionRequest(Session, targetCredential, connectionType, requesterCredential, requiredApproval, alertKairos))
            {
                var response = await JsonRequest(request, ct);
                requestObject = response.Token?.ToObject<SocialRequestObject>();
            }
            // The fallback means callers never receive null, even when the token is null or
            // deserializes to null.
            return requestObject ?? new SocialRequestObject();
        }

        public async Task<List<SocialConnection>> ListConnections(
            string connectionType = "friend",
            TimeSpan? timeSinceLastLogin = null,
            uint? limit = null,
            bool? online = null,
            CancellationToken ct = default(CancellationToken)
        )
        {
            var list = new List<SocialConnection>();

            using (var request = SocialApi.GetConnectionListRequest(Session, connectionType, timeSinceLastLogin, limit, online))
            {
                var response = await JsonRequest(request, ct);

                JToken token = response.Token;

                // A reply that is not an array gives an empty list. Inside an array, entries that
                // are not JSON objects are skipped, so [{...}, null, {...}] gives two connections.
                if (token is JArray array)
                {
                    foreach (var obj in array)
                    {
                        if (obj is JObject jsonObject)
                        {
                            // Converts obj; jsonObject only serves as the type test.
                            var item = obj.ToObject<SocialConnection>();
                            list.Add(item);
                        }
                    }
                }
            }

            return list;
        }

        public async Task<List<SocialRequestObject>> GetPendingRequests(
            string requestType = null,
            uint? limit = null,
            uint? offset = null,
            CancellationToken ct = default(CancellationToken),
            string status = null
        )
        {
            List<SocialRequestObject> list = null;
            using (var request = SocialApi.GetPendingRequests(Session, requestType, limit, offset, status))
            {
                var response = await JsonRequest(request, ct);
                // A JSON array deserializes into the list. A null token leaves list null, and the
                // return below replaces that with an empty list.
                list = response.Token?.ToObject<List<SocialRequestObject>>();
            }
            return list ?? new List<SocialRequestObject>();
        }

        public async Task<List<SocialRequestObject>> GetSentPendingRequests(
            string requestType = null,
            uint? limit = null,
            uint? offset = null,
            CancellationToken ct = default(CancellationToken)
        )
        {
            List<SocialRequestObject> list = null;
            // Works like GetPendingRequests but lists requests this user sent, and it takes no
            // status filter.
            using (var request = SocialApi.GetSentPendingRequests(Session, requestType, limit, offset))
            {
                var response = await JsonRequest(request, ct);
                list = response.Token?.ToObject<List<SocialRequestObject>>();
            }
            return list ?? new List<SocialRequestObject>();
        }

        public async Task CancelSentPendingRequest(
            string requestId,
            CancellationToken ct
        )
        {
            // The reply is not read; success means only that no exception was thrown.
            using (var request = SocialApi.CancelSentPendingRequest(Session, requestId))
            {
                await Session.Federation.SendRequest(request, ct);
            }
        }

        /// <summary>
        /// Sends the delete-connection request and returns nothing, so failure shows up only as an
        /// exception.
        /// </summary>
        public async Task GetDeleteConnectionRequest(Credential targetCredential, string connectionType = "friend", CancellationToken ct = default(CancellationToken))
        {
            using (var request = SocialApi.GetDeleteConnectionRequest(Session, targetCredential, connectionType))
            {
                await Session.Federation.SendRequest(request, ct);
            }
        }

        public async Task<SocialRequestObject> MakeChoiceOnPendingRequest(
            SocialApi.RequestOperation op,
            string requestId,
            CancellationToken ct
        )
        {
            // Stays null if the call throws or the reply token is null, so callers see null for
            // both cases.
            SocialRequestObject pendingAnswer = null;
            using (var request = SocialApi.MakeChoiceOnPendingRequest(Session, op, requestId))
            {
                try
                {
                    var response = await JsonRequest(request, ct);
                    var json = response.Token;
                    pendingAnswer = json?.ToObject<SocialRequestObject>();
                }
                catch (Exception ex)
                {
                    // The catch also covers OperationCanceledException, so a cancelled choice is
                    // logged and returns null instead of throwing.
                    Log.Error($"{nameof(SocialService)}.{nameof(MakeChoiceOnPendingRequest)}", nameof(SocialService), ex);
                }
            }
            return pendingAnswer;
        }
    }
}
