/*
 * Holds a player's guild-war defense: two hero loadout lists with a leader trait index for each,
 * and a developer flag. toJson serializes the whole object with Newtonsoft.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json;

namespace Game
{
	public partial class GuildwarDefense
	{
		/// <summary>
		/// Both lists start empty, so a new object serializes them as empty arrays rather than
		/// null.
		/// </summary>
		[JsonProperty]
		public List<LoadoutDataSimplified> HeroesDefenseList { get; set; } = new List<LoadoutDataSimplified>();

		[JsonProperty]
		public List<LoadoutDataSimplified> HeroesDefenseList2 { get; set; } = new List<LoadoutDataSimplified>();

		[JsonProperty]
		public bool IsDeveloper { get; set; }

		[JsonProperty]
		public int LeaderTraitIdxDefense;	// <---- must be kept here for backwards compatibility

		[JsonProperty]
		public int LeaderTraitIdxDefense2;
		public GuildwarDefense()
		{
		}


		public string toJson()
		{
			return JsonConvert.SerializeObject(this);
		}

	}
}
