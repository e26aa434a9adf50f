using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;

namespace Game
{
	/// <summary>
	/// Finds other players for the arena and the social hub by their stored profiles, with the
	/// settings of each kind of search.
	/// </summary>
	public class MatcherComponent : Component
	{
		/// <summary>
		/// The name under which the matcher asks for the clans it reads.
		/// </summary>
		public const string MATCHER_FUNCTIONALITY_NAME = "Matcher";

		public static MatcherConfig SocialMatcherConfig { get; set; } = new MatcherConfig();

		public MatcherConfig ArenaMatcherConfig { get; set; } = new MatcherConfig();

		public MatcherConfig DebugArenaMatcherConfig { get; set; } = new MatcherConfig();

		/// <summary>
		/// The profile fields that a player's card is read from.
		/// </summary>
		public string PlayerProfileSelector { get; set; }

		/// <summary>
		/// The ids of the players that the matcher finds for a search (at most its limit).
		/// </summary>
		public async Task<List<string>> GetMatchesForMacher(CancellationToken ct, Session session, MatcherConfig config)
		{
			var profiles = await GetMatchedProfiles(ct, session, config, config.Limit);
			return profiles.Select(x => new MatcherPlayerProfileItem(x).FedId).Where(x => !string.IsNullOrEmpty(x)).ToList();
		}

		/// <summary>
		/// The profiles (the search's fields) that the matcher finds for a search, as one page;
		/// the first ignoreCount found are passed over, and the search's limit comes after them.
		/// </summary>
		public async Task<List<List<JObject>>> GetMatchesForMatcherWithLimit(CancellationToken ct, Session session, MatcherConfig config, int ignoreCount)
		{
			ignoreCount = System.Math.Max(0, ignoreCount);
			var profiles = await GetMatchedProfiles(ct, session, config, config.Limit + ignoreCount);
			return new List<List<JObject>> { profiles.Skip(ignoreCount).ToList() };
		}

		private async Task<List<JObject>> GetMatchedProfiles(CancellationToken ct, Session session, MatcherConfig config, int limit)
		{
			using (var request = StorageApi.GetMatchesRequest(session, MATCHER_FUNCTIONALITY_NAME, limit, config.Selector))
			{
				var response = await session.JsonRequest(request, ct);
				ct.ThrowIfCancellationRequested();
				return (response.Token as JArray)?.OfType<JObject>().ToList() ?? new List<JObject>();
			}
		}

		/// <summary>
		/// Sends a request to the game portal (e.g. a portal script run by name) through the
		/// server's session; null when there is no session.
		/// </summary>
		public static async Task<ApiResponse> APIRequest(string request, List<APIParamDef> parameters, CancellationToken ct)
		{
			var session = GameApplication.Instance?.World?.Authentication?.Session;
			if (session == null)
				return null;
			var requestParameters = new RequestParameters();
			foreach (var parameter in parameters ?? new List<APIParamDef>())
			{
				requestParameters.TryAdd(parameter.Name, parameter.Value?.ToString());
			}
			try
			{
				var response = await session.GetService<GamePortalService>().SendRequest(request, requestParameters, ct);
				return new ApiResponse { Success = true, Data = response.Token };
			}
			catch (OnlineRequestFailedException)
			{
				return new ApiResponse { Success = false };
			}
		}

		public static bool CheckResponse(ApiResponse response)
		{
			return response != null && response.Success && response.Data != null;
		}

		// What the portal answered.
		public static JToken InterpretResponse(ApiResponse response)
		{
			return response?.Data;
		}

		/// <summary>
		/// A search's settings: how many players it returns and the profile fields it asks for.
		/// </summary>
		public class MatcherConfig
		{
			public int Limit { get; set; }

			public string Selector { get; set; }
		}

		/// <summary>
		/// What another player's profile card shows: identity, level, ratings, ranks, clan, leagues
		/// and defense teams.
		/// </summary>
		public class MatcherPlayerProfileItem
		{
			public string FedId { get; set; }
			public string Avatar { get; set; }
			public int Level { get; set; }
			public string PlayerName { get; set; }
			public int BattleRating { get; set; }
			public int ArenaScore { get; set; }
			public int ArenaRank { get; set; } = -1;
			public int MobaScore { get; set; }
			public int MobaRank { get; set; } = -1;
			public string ClanId { get; set; }
			public PublicClanInfo ClanInfo { get; set; }
			public string ArenaLeagueImagePath { get; set; }
			public string MobaLeagueImagePath { get; set; }
			public List<LoadoutDataSimplified> HeroesDefenseList { get; set; }
			public List<LoadoutDataSimplified> GuildwarDefenseList1 { get; set; }
			public List<LoadoutDataSimplified> GuildwarDefenseList2 { get; set; }

			// Whether the player who reads the card counts the card's player as a friend.
			public bool IsFriend { get; set; }

			public MatcherPlayerProfileItem()
			{
			}

			/// <summary>
			/// The card that a player's profile keeps (its matchers' section), as a batch read of
			/// the profile answers it: the object that holds the card's FedId.
			/// </summary>
			public MatcherPlayerProfileItem(Newtonsoft.Json.Linq.JObject profile)
			{
				var card = profile.DescendantsAndSelf().OfType<Newtonsoft.Json.Linq.JObject>().FirstOrDefault(x => x[nameof(FedId)] != null);
				if (card != null)
					Newtonsoft.Json.JsonConvert.PopulateObject(card.ToString(), this);
			}
		}

		/// <summary>
		/// A player the social hub shows, read from the player's stored profile card.
		/// </summary>
		public class MatcherSocialItem
		{
			public string FedId { get; set; }
			public string PlayerName { get; set; }
			public string Avatar { get; set; }
			// The player's representative hero.
			public string RepId { get; set; }

			public MatcherSocialItem(Newtonsoft.Json.Linq.JObject profile)
			{
				var card = profile.DescendantsAndSelf().OfType<Newtonsoft.Json.Linq.JObject>().FirstOrDefault(x => x[nameof(FedId)] != null);
				if (card != null)
					Newtonsoft.Json.JsonConvert.PopulateObject(card.ToString(), this);
			}
		}

		/// <summary>
		/// What a search found: each string is a batch of profiles (a JSON array).
		/// </summary>
		public class MatcherResult
		{
			public List<string> Result { get; set; } = new List<string>();
		}

		/// <summary>
		/// Who a player of the debug arena search is.
		/// </summary>
		public class MatcherArenaPlayer
		{
			public string PlayerFedID { get; set; }
			public string NickName { get; set; }
		}

		/// <summary>
		/// A player that the debug arena search found: who it is, its arena score (ranking) and
		/// battle rating, its defense team, the crowd's strength and its arena story.
		/// </summary>
		public class MatcherArenaItem
		{
			public MatcherArenaPlayer Player { get; set; }
			public int Ranking { get; set; }
			public int BattleRating { get; set; }
			public List<LoadoutDataSimplified> PlayerDefense { get; set; }
			public int CrowdStrength { get; set; }
			public JObject ArenaDefenseStory { get; set; }

			public MatcherArenaItem(string fedId, string nickName, List<LoadoutDataSimplified> playerDefense, JObject arenaDefenseStory)
			{
				Player = new MatcherArenaPlayer { PlayerFedID = fedId, NickName = nickName };
				PlayerDefense = playerDefense;
				ArenaDefenseStory = arenaDefenseStory;
			}
		}
	}
}
