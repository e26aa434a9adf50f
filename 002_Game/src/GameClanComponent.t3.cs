using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Game.Cache;
using Newtonsoft.Json;

namespace Game
{
	// The clan's chat, joining through the clan service, and the clan searches kept in the
	// device's JSON storage.
	public partial class GameClanComponent
	{
		/// <summary>
		/// The player's clan chat, when the social world has made it.
		/// </summary>
		public GameClanChatComponent ClanChat => World.Social?.GetUserComponent<GameClanChatComponent>(FedId);

		/// <summary>
		/// Asks to join a clan: an open clan is joined at once.
		/// </summary>
		async Task<ClanOperationRequestResponse> GameSendInvitation(CancellationToken ct, string clanId)
		{
			return new ClanOperationRequestResponse { ClanOperationResult = await JoinClan(ct, clanId) };
		}

		/// <summary>
		/// Invites a player (by fed id) to the player's clan.
		/// </summary>
		async Task<ClanOperationRequestResponse> GameSendFederatedInvitation(CancellationToken ct, string credential)
		{
			return new ClanOperationRequestResponse { ClanOperationResult = ToGameResult(await InviteMember(ct, credential)) };
		}

		/// <summary>
		/// Edits the player's clan on the clan service: its name, description, membership, avatar
		/// and custom fields (the given ones replace those of the same name; a field left null
		/// stays), then reads the clan again.
		/// </summary>
		async Task<ClanOperationRequestResponse> GameUpdateClanInfo(CancellationToken ct, ClanCreationData updateClan)
		{
			var response = new ClanOperationRequestResponse();
			if (!HasClan)
			{
				response.ClanOperationResult = GameClanOperationResult.NotFound;
				return response;
			}
			var custom = new CustomProperties();
			foreach (KeyValuePair<string, object> property in Clan.CustomProperties)
				custom.AddOrReplace(property.Key, property.Value);
			foreach (KeyValuePair<string, object> property in updateClan.CustomProperties)
				custom.AddOrReplace(property.Key, property.Value);
			var fields = new Dictionary<string, object>
			{
				{ "name", updateClan.Name },
				{ "description", updateClan.Description },
				{ "membership", updateClan.Membership == null ? null : (string)updateClan.Membership },
				{ "avatar", updateClan.Avatar },
				{ "custom", custom },
			};
			bool success = true;
			foreach (KeyValuePair<string, object> field in fields)
			{
				if (field.Value == null)
					continue;
				using (FedRequestMessage request = ClanApi.SetClanField(Session, Clan.Id, field.Key, JsonConvert.SerializeObject(field.Value)))
				{
					HttpResponseMessage result = await Session.Federation.SendRequest(request, ct);
					success &= result != null && result.IsSuccessStatusCode;
				}
			}
			await ReloadClan(ct);
			response.ClanOperationResult = success ? GameClanOperationResult.Success : GameClanOperationResult.Failed;
			return response;
		}

		/// <summary>
		/// The entry kept in the device's JSON storage under a key and sub-key.
		/// </summary>
		CacheEntry CheckCacheStatus(string key, string subKey)
		{
			return Session.GetService<StorageService>().GetJsonStorage().Read(key, subKey);
		}

		/// <summary>
		/// The clans of a JSON list (null when the text holds none).
		/// </summary>
		public static List<Clan> GetClanFromJson(string json)
		{
			return ClanJsonConverter.Read(json);
		}
	}
}
