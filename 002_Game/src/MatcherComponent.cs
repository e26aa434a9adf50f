using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Finds other players for the arena and the social hub by their stored profiles, with the
	/// settings of each kind of search.
	/// </summary>
	public partial class MatcherComponent : Component
	{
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
	}
}
