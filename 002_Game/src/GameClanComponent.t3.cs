using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Game.Cache;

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
