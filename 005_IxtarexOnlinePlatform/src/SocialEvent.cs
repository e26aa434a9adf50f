/*
 * Parses an event record from JSON into id, name, dates and a revision, plus a leaderboard with
 * sorted reward tiers when a tournament block is present. The JToken constructor does the work,
 * and the string constructor loads an object and hands it over. Each known property fills its own
 * member; every other property is kept raw in Fields. Reward tiers are either rank-interval or
 * percentile tiers, chosen by the tournament type and, for mixed types, by which key each award
 * carries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Ixtarex.Util;

namespace Ixtarex.OnlinePlatform
{
	public class SocialEvent
	{
		public SocialEvent(string roomObj) : this(Json.LoadObject(roomObj))
		{

		}

		public SocialEvent(string id = "", string name = "", DateTime start = new DateTime(), DateTime end = new DateTime())
		{
			Id = id;
			Name = name;
			StartDate = start;
			EndDate = end;

			Fields = new Dictionary<string, JToken>();
		}

		public SocialEvent(JToken eventObj)
		{
			Id = "";
			Name = "";

			Fields = new Dictionary<string, JToken>();

			// A token that is not an object yields an event with empty Id and Name, default dates
			// and an empty Fields. LeaderboardRewards stays null unless a tournament object is
			// read.
			foreach (JProperty p in (eventObj as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
			{
				var pName = p.Name;
				switch (pName)
				{
					case "id":
						Id = p.Value.ToString();
						break;
					case "name":
						Name = p.Value.ToString();
						break;
					case "start_date":
						StartDate = p.Value.ToString().FromISO8601();
						break;
					case "end_date":
						EndDate = p.Value.ToString().FromISO8601();
						break;
					case "tournament":
						{
							// continue moves on to the next property, so a non-object tournament
							// leaves all leaderboard members unset.
							if (!(p.Value is JObject tournamentObj))
								continue;

							LeaderboardId = tournamentObj["leaderboard"]["name"].Value<string>();
							LeaderboardSort = tournamentObj["leaderboard"]["order"].Value<string>();

							// An absent or unknown type maps to None, and the award loop then adds
							// no tiers.
							switch (tournamentObj.Value<string>("type"))
							{
								case "award_by_rank":
									TournamentType = TournamentMethod.Rank;
									break;
								case "award_by_percentile":
									TournamentType = TournamentMethod.Percentile;
									break;
								case "award_by_rank_mixed":
									TournamentType = TournamentMethod.MixedByRank;
									break;
								case "award_by_percentile_mixed":
									TournamentType = TournamentMethod.MixedByPercentile;
									break;
								default:
									TournamentType = TournamentMethod.None;
									break;
							}

							LeaderboardRewards = new List<TournamentRewards>();

							foreach (var r in (tournamentObj.Value<JArray>("awards") ?? new JArray()))
							{
								var gifts = (r.Value<JArray>("gifts") ?? new JArray()).Select(x => new Reward { Item = x.Value<string>("name"), Quantity = x.Value<int>("value") }).ToList();

								var minimumScoreToken = r["minimum_score"];

								// For mixed types, an award with rank_interval becomes a ranked
								// tier; otherwise one with percentile becomes a percentile tier,
								// and one with neither is dropped. A missing minimum_score counts
								// as 1.
								if ((TournamentType == TournamentMethod.Rank || ((TournamentType == TournamentMethod.MixedByRank || TournamentType == TournamentMethod.MixedByPercentile) && r["rank_interval"] != null)))
								{
									LeaderboardRewards.Add(new RankedRewards
									{
										Rewards = gifts,
										RankInterval = r["rank_interval"].Values<int>().ToArray(),
										MinimumScore = minimumScoreToken == null ? 1 : (int)minimumScoreToken
									});
								}
								else if ((TournamentType == TournamentMethod.Percentile || ((TournamentType == TournamentMethod.MixedByRank || TournamentType == TournamentMethod.MixedByPercentile) && r["percentile"] != null)))
								{
									LeaderboardRewards.Add(new PercentileRewards
									{
										Rewards = gifts,
										Percentile = (float)r["percentile"]
									});
								}
							}

							// Tiers are sorted ascending. OrderBy on a bool puts false first, so
							// MixedByRank lists percentile tiers before ranked ones and
							// MixedByPercentile does the reverse. Example for MixedByRank with
							// rank [3,5], percentile 10 and rank [1,2]: the order becomes
							// percentile 10, rank [1,2], rank [3,5].
							switch (TournamentType)
							{
								case TournamentMethod.Rank:
									LeaderboardRewards = LeaderboardRewards.OrderBy(x => (x as RankedRewards).RankInterval[0]).ToList();
									break;
								case TournamentMethod.Percentile:
									LeaderboardRewards = LeaderboardRewards.OrderBy(x => (x as PercentileRewards).Percentile).ToList();
									break;
								case TournamentMethod.MixedByRank:
									LeaderboardRewards = LeaderboardRewards.OrderBy(x => x is RankedRewards).ThenBy(x => x is RankedRewards ? (x as RankedRewards).RankInterval[0] : (x as PercentileRewards).Percentile).ToList();
									break;
								case TournamentMethod.MixedByPercentile:
									LeaderboardRewards = LeaderboardRewards.OrderBy(x => x is PercentileRewards).ThenBy(x => x is RankedRewards ? (x as RankedRewards).RankInterval[0] : (x as PercentileRewards).Percentile).ToList();
									break;

							}

						}
						break;
					case "_version":
						// Parsed with the invariant culture so the number reads the same under any
						// locale.
						Revision = Convert.ToInt32(p.Value.ToString(), System.Globalization.CultureInfo.InvariantCulture);
						break;
					default:
						// Unrecognized properties are kept as raw tokens; a repeated name keeps
						// its last value.
						Fields[p.Name] = p.Value;
						break;
				}
			}
		}

		public string Id { get; private set; }
		public string Name { get; private set; }
		public int Revision { get; private set; }
		public DateTime StartDate { get; private set; }
		public DateTime EndDate { get; private set; }

		public TournamentMethod TournamentType { get; private set; }
		public string LeaderboardId { get; private set; }
		public string LeaderboardSort { get; private set; }

		public List<TournamentRewards> LeaderboardRewards { get; private set; }

		public Dictionary<string, JToken> Fields { get; private set; }

		public enum TournamentMethod
		{
			None,
			Rank,
			Percentile,
			MixedByRank,
			MixedByPercentile
		}

		public class TournamentRewards
		{
			public List<Reward> Rewards { get; set; }
		}

		public class RankedRewards : TournamentRewards
		{
			/// <summary>
			/// Read from rank_interval; its first element is the sort key.
			/// </summary>
			public int[] RankInterval { get; set; }
			public int MinimumScore { get; set; }
		}

		public class PercentileRewards : TournamentRewards
		{
			public float Percentile { get; set; }
		}
	}

	public struct Reward
	{
		public string Item { get; set; }
		public int Quantity { get; set; }
	}
}
