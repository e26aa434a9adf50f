using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
	// The player's champions: what happened to each (received, removed, promoted), a skill raised
	// at random, the tracking's hero options, and their ids.
	public partial class PlayerProfileComponent
	{
		// What happened to the player's champions, oldest first: "+" received, "-" removed,
		// "*" promoted.
		public class ChampionStoryEntry
		{
			public string HeroID { get; set; }
			public int Instance { get; set; }
			public int Star { get; set; }
			public string Tag { get; set; }
			public DateTime Date { get; set; }
		}

		public List<ChampionStoryEntry> ChampionStory { get; set; } = new List<ChampionStoryEntry>();

		public void AddChampionStory(HeroDef hero, string tag)
		{
			if (hero != null)
				ChampionStory.Add(new ChampionStoryEntry { HeroID = hero.HeroID, Instance = hero.Instance, Star = hero.Star, Tag = tag, Date = GetServerTime() });
		}

		/// <summary>
		/// Raises by one the level of one of the hero's skills that can still go up, picked at
		/// random; null when none can.
		/// </summary>
		SkillComponent.SkillHudPositionId? HeroRandomSkillup(HeroDef hero)
		{
			HeroData heroData = gameDatabase.GetHeroData(hero.HeroID);
			var candidates = new List<Tuple<SkillComponent.SkillHudPositionId, SkillInstance>>();
			foreach (var skillup in hero.Skillups)
			{
				SkillComponent.SkillHudPositionId position;
				Dictionary<string, SkillData> variants = null;
				if (!Enum.TryParse(skillup.Key, out position) || heroData == null || !heroData.Skills.TryGetValue(position, out variants))
					continue;
				SkillData skill = variants.GetValueOrDefault("") ?? variants.Values.FirstOrDefault(x => x != null);
				if (skill != null && skillup.Value.Level < gameDatabase.GetMaxSkillUpLevel(skill.SkillID))
					candidates.Add(Tuple.Create(position, skillup.Value));
			}
			if (candidates.Count == 0)
				return null;
			var picked = candidates[GachaRandom.NonDeterministic.Next(0, candidates.Count)];
			picked.Item2.Level++;
			return picked.Item1;
		}

		// A hero's lock, lending or avatar flags were set (the tracking hears of it).
		public event EventHandler<CharacterOptionsEventArgs> CharacterOptionsEvent;

		// The unique ids of the player's heroes, in the heroes' order.
		public List<int> GetHeroesList()
		{
			return Heroes.Select(x => x.GetUniqueID()).ToList();
		}
	}
}
