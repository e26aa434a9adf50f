/*
 * Wraps calls to a ban tool's HTTP API. Each method logs its call at debug level, builds a request
 * with the stored credential and password, and sends it over the inherited Session. ApplyActions
 * builds its request through BanToolCampaign, and the other methods build theirs through
 * BanToolApi. ApplyActions and RetrieveCampaigns pass errors to Log.ErrorWhen, while the three
 * lookup methods log errors and return null.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Collections;
using Ixtarex.Logs;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	public class BanToolService : Service
	{
		/// <summary>
		/// Read on every call and passed to each request together with BanToolPassword.
		/// </summary>
		public string BanToolCredential { get; set; }
		public string BanToolPassword { get; set; }

		public async Task ApplyActions(CancellationToken ct, List<SuspiciousUser> users, List<BanToolCampaign.SanctionType> actions, string comment)
		{
			Log.Debug($"BanToolService.ApplyActions(users:{users})");

			try
			{
				var banTool = new BanToolCampaign(Session);
				// The campaign response is kept only in a local, so a caller learns of a failure
				// only through an exception.
				var response = await banTool.CreateCampaign(ct, BanToolCredential, BanToolPassword, users, actions, comment);
			}
			catch (Exception ex)
			{
				// The exception reaches the caller only when Log.ErrorWhen returns false;
				// otherwise it ends here after being logged.
				if (!Log.ErrorWhen(true, $"BanToolService.ApplyActions(users:{users})", ex))
				{
					throw;
				}
			}
		}

		public async Task RetrieveCampaigns(CancellationToken ct, int page, string id = null, string creatorEmailAddress = null, string action = null, DateTime? startDate = null, DateTime? endDate = null, int? pageLimit = null, List<string> campaignAccountsType = null)
		{
			Log.Debug($"BanToolService.RetrieveCampaigns(page:{page}, id:{id}, creatorEmailAddress:{creatorEmailAddress}, action:{action}, startDate:{startDate}, endDate:{endDate}, pageLimit:{pageLimit}, campaignAccountsType:{campaignAccountsType})");

			try
			{
				// The using block disposes the request once the awaited JSON response arrives or
				// the call throws.
				using (var request = BanToolApi.RetrieveCampaigns(Session, BanToolCredential, BanToolPassword, page, id, creatorEmailAddress, action, startDate, endDate, pageLimit, campaignAccountsType))
				{
					var response = await Session.JsonRequest(request, ct);
					var j = response.Token as JObject;
					j?.ToString();
				}
			}
			catch (Exception ex)
			{
				if (!Log.ErrorWhen(true, $"BanToolService.RetrieveCampaigns(page:{page}, id:{id}, creatorEmailAddress:{creatorEmailAddress}, action:{action}, startDate:{startDate}, endDate:{endDate}, pageLimit:{pageLimit}, campaignAccountsType:{campaignAccountsType})", ex))
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Yields an empty string on success and null when an exception was caught and logged, so a
		/// caller can test for null.
		/// </summary>
		public async Task<string> RetrieveActions(CancellationToken ct)
		{
			Log.Debug($"BanToolService.RetrieveActions()");

			try
			{
				using (var request = BanToolApi.RetrieveActions(Session, BanToolCredential, BanToolPassword))
				{
					var response = await Session.JsonRequest(request, ct);
					var actions = response.Token as JArray;
					actions?.ToString();
					return "";
				}
			}
			catch (Exception ex)
			{
				Log.Error("BanToolService.RetrieveActions()", ex);
			}

			return null;
		}

		/// <summary>
		/// Follows the RetrieveActions contract: an empty string on success, or null after a logged
		/// error.
		/// </summary>
		public async Task<string> RetrieveAssets(CancellationToken ct)
		{
			Log.Debug($"BanToolService.RetrieveAssets()");

			try
			{
				using (var request = BanToolApi.RetrieveAssets(Session, BanToolCredential, BanToolPassword))
				{
					var response = await Session.JsonRequest(request, ct);
					var actions = response.Token as JArray;
					actions?.ToString();
					return "";
				}
			}
			catch (Exception ex)
			{
				Log.Error("BanToolService.RetrieveAssets()", ex);
			}

			return null;
		}

		/// <summary>
		/// Follows the same empty-string or null contract as RetrieveActions.
		/// </summary>
		public async Task<string> RetrieveReasons(CancellationToken ct)
		{
			Log.Debug("BanToolService.RetrieveReasons()");

			try
			{
				using (var request = BanToolApi.RetrieveReasons(Session, BanToolCredential, BanToolPassword))
				{
					var response = await Session.JsonRequest(request, ct);
					var actions = response.Token as JArray;
					actions?.ToString();
					return "";
				}
			}
			catch (Exception ex)
			{
				Log.Error("BanToolService.RetrieveReasons()", ex);
			}

			return null;
		}
	}
}
