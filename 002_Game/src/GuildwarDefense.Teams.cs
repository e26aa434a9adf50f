using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Game
{
	public partial class GuildwarDefense
	{
		/// <summary>
		/// The skills of the defender's guardian.
		/// </summary>
		[JsonProperty]
		public List<string> DefenseGuardianSkills { get; set; } = new List<string>();

		/// <summary>
		/// The two rounds' defending teams as the fight spawns them: each champion at its star
		/// (one below its tier) and level, with its round's leader trait.
		/// </summary>
		[JsonIgnore]
		public List<LoadoutHeroCollection> HeroCollectionList => new List<LoadoutHeroCollection>
		{
			ToCollection(HeroesDefenseList, LeaderTraitIdxDefense),
			ToCollection(HeroesDefenseList2, LeaderTraitIdxDefense2),
		};

		static LoadoutHeroCollection ToCollection(List<LoadoutDataSimplified> team, int leaderTraitIdx)
		{
			return new LoadoutHeroCollection
			{
				Champions = (team ?? new List<LoadoutDataSimplified>()).Select(x => new LoadoutHero { Hero = new HeroDef { HeroID = x.ChampionID, Star = x.Tier - 1, Level = x.Level } }).ToList(),
				LeaderTraitIdx = leaderTraitIdx,
			};
		}
	}
}
