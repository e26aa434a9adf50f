/*
 * Builds requests for the ban tool service, each aimed at a path under BanToolUrl and carrying an
 * HTTP Basic header made from a credential and password passed in by the caller. CreateCampaign
 * posts a JSON body, RetrieveCampaigns sends paged filters by GET, and the other three fetch fixed
 * lists by GET. Every builder also passes the session to FedRequestMessage, but the Authorization
 * header comes only from the credential pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
    public static class BanToolApi
    {
        /// <summary>
        /// A public, writable static, so requests built after it is reassigned use the new base.
        /// Paths like "api/campaign" are resolved against it by Uri, so a base whose path lacks a
        /// trailing slash would have its last segment replaced.
        /// </summary>
        public static Uri BanToolUrl = new Uri("https://bantoolv3.example");
        private static AuthenticationHeaderValue GetBanToolCredentialHeader(string credential, string password)
        {
            // Basic scheme: "credential:password" is encoded as UTF-8, then Base64, e.g. "a" and
            // "b" give "a:b" and the header value "Basic YTpi".
            string credentialString = string.Format("{0}:{1}", credential, password);
            byte[] credentialToBytes = Encoding.UTF8.GetBytes(credentialString);
            return new AuthenticationHeaderValue("Basic", Convert.ToBase64String(credentialToBytes));
        }

        public static FedRequestMessage CreateCampaign(Session session, string credential, string password, string comment, JArray users, JToken actions, BanToolAction action, BanToolReason reason, bool processAllFoundAccounts = false)
        {
            string api_url = "api/campaign";
            FedRequestMessage request = new FedRequestMessage(new Uri(BanToolUrl, api_url), session)
            {
                Parameters =
                {
                    FormatType = RequestParametersSerializationFormat.Json
                }
            };
            request.Parameters.TryAdd("comment", comment);
            request.Parameters.TryAdd("credentials", users);
            request.Parameters.TryAdd("actionParams", actions);
            // Action and reason are sent by their numeric Id; a null action or reason throws here.
            request.Parameters.TryAdd("actionId", (int?)action.Id);
            request.Parameters.TryAdd("reasonId", (int?)reason.Id);
            request.Parameters.TryAdd("processAllFoundAccounts", (bool?)processAllFoundAccounts);
            request.Headers.Authorization = GetBanToolCredentialHeader(credential, password);
            request.Method = HttpMethod.Post;
            return request;
        }

        public static FedRequestMessage RetrieveCampaigns(Session session, string credential, string password, int page, string id = null, string creatorEmailAddress = null, string action = null, DateTime? startDate = null, DateTime? endDate = null, int? pageLimit = null, List<string> campaignAccountsType = null)
        {
            string api_url = "api/campaign";
            FedRequestMessage request = new FedRequestMessage(new Uri(BanToolUrl, api_url), session)
            {
                Parameters =
                {
                    { "page", page.ToString() }
                }
            };
            request.Parameters.TryAdd("id", id);
            request.Parameters.TryAdd("user", creatorEmailAddress);
            request.Parameters.TryAdd("action", action);
            // Dates are passed with the yyyy-MM-dd format, so any time of day is not part of the
            // text.
            request.Parameters.TryAdd("startDate", startDate, "yyyy-MM-dd");
            request.Parameters.TryAdd("endDate", endDate, "yyyy-MM-dd");
            request.Parameters.TryAdd("pageLimit", pageLimit);
            // A null list and an empty list both pass null; otherwise the values are comma-joined,
            // e.g. ["a","b"] gives "a,b".
            request.Parameters.TryAdd("campaignAccountsType", campaignAccountsType?.Count > 0 ? string.Join(",", campaignAccountsType) : null);
            request.Headers.Authorization = GetBanToolCredentialHeader(credential, password);
            request.Method = HttpMethod.Get;
            return request;
        }

        /// <summary>
        /// RetrieveActions, RetrieveAssets and RetrieveReasons differ only in their path; each is a
        /// header-only GET with no parameters.
        /// </summary>
        public static FedRequestMessage RetrieveActions(Session session, string credential, string password)
        {
            string api_url = "api/action";
            return new FedRequestMessage(new Uri(BanToolUrl, api_url), session)
            {
                Headers =
                {
                    Authorization = GetBanToolCredentialHeader(credential, password)
                },
                Method = HttpMethod.Get
            };
        }

        public static FedRequestMessage RetrieveAssets(Session session, string credential, string password)
        {
            string api_url = "api/asset";
            return new FedRequestMessage(new Uri(BanToolUrl, api_url), session)
            {
                Headers =
                {
                    Authorization = GetBanToolCredentialHeader(credential, password)
                },
                Method = HttpMethod.Get
            };
        }

        public static FedRequestMessage RetrieveReasons(Session session, string credential, string password)
        {
            string api_url = "api/reason";
            return new FedRequestMessage(new Uri(BanToolUrl, api_url), session)
            {
                Headers =
                {
                    Authorization = GetBanToolCredentialHeader(credential, password)
                },
                Method = HttpMethod.Get
            };
        }
    }
}
