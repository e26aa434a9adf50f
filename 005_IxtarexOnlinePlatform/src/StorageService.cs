using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Gives the stored profiles, their single fields and the stored data files.
	/// </summary>
	public class StorageService : Service
	{
		public Profile GetProfile()
		{
			return GetProfile(Credential.Me);
		}

		public Profile GetProfile(Credential credential)
		{
			return new Profile(Session, credential);
		}

		/// <summary>
		/// One field of a profile (a dotted path) as the JSON text the service answers.
		/// </summary>
		public async Task<string> GetProfileField(string field, string scope, Credential credential, CancellationToken ct)
		{
			using (var request = StorageApi.GetProfileRequest(Session, credential, scope, field, null))
			using (var response = await Federation.SendRequest(request, ct))
			{
				return await response.GetMessage();
			}
		}

		/// <summary>
		/// One field of the session's own profile, read with the scopes its server sections are
		/// written with.
		/// </summary>
		public Task<string> GetProfileField(string field, CancellationToken ct)
		{
			return GetProfileField(field, "storage storage_restricted", Credential.Me, ct);
		}

		/// <summary>
		/// Writes one field of a profile; the answer holds the field as stored.
		/// </summary>
		public async Task<HttpResponseMessage> SetProfileFieldWithResponse(string field, string value, string scope, Credential credential, EntityTagHeaderValue etag, StorageApi.Operation operation, CancellationToken ct)
		{
			using (var request = StorageApi.SetProfileRequest(Session, credential, scope, value, field, null, operation, etag))
			{
				return await Federation.SendRequest(request, ct);
			}
		}

		public async Task SetProfileField(string field, string value, string scope, Credential credential, EntityTagHeaderValue etag, StorageApi.Operation operation, CancellationToken ct)
		{
			using (await SetProfileFieldWithResponse(field, value, scope, credential, etag, operation, ct))
			{
			}
		}

		public Task SetProfileField(string field, string value, string scope, Credential credential, CancellationToken ct)
		{
			return SetProfileField(field, value, scope, credential, null, StorageApi.Operation.Set, ct);
		}

		/// <summary>
		/// Records in the player's stored profile the last run of a command: when, and its state.
		/// </summary>
		public Task SetCommandLog(CommandLog.Category category, System.DateTime time, int state, CancellationToken ct = default(CancellationToken))
		{
			var entry = new Newtonsoft.Json.Linq.JObject { ["time"] = time, ["state"] = state };
			return SetProfileField("_commandLog." + category, JsonUtils.ToJson(entry), "storage", Credential.Me, null, StorageApi.Operation.Set, ct);
		}

		/// <summary>
		/// Marks the player's stored profile as changed by a command; answers the mark, which the
		/// command's report carries.
		/// </summary>
		public async Task<Newtonsoft.Json.Linq.JObject> AddMetaProfileChangeAsync(CancellationToken ct = default(CancellationToken))
		{
			var change = new Newtonsoft.Json.Linq.JObject { ["time"] = System.DateTime.UtcNow, ["fed_id"] = Session.FedId.ToString() };
			await SetProfileField("_meta.change", JsonUtils.ToJson(change), "storage", Credential.Me, null, StorageApi.Operation.Set, ct);
			return change;
		}

		/// <summary>
		/// A JSON array: for each of the comma-separated credentials, its profile with the given
		/// fields.
		/// </summary>
		public async Task<string> GetBatchProfiles(string credentials, string fields, CancellationToken ct)
		{
			using (var request = StorageApi.GetBatchProfilesRequest(Session, credentials, fields))
			using (var response = await Federation.SendRequest(request, ct))
			{
				return await response.GetMessage();
			}
		}

		public async Task<byte[]> GetData(string key, string scope, Credential credential, CancellationToken ct)
		{
			using (var request = StorageApi.GetDataRequest(Session, credential.ToString(), scope, key))
			using (var response = await Federation.SendRequest(request, ct))
			{
				return await response.Content.ReadAsByteArrayAsync();
			}
		}
	}
}
