/*
 * Carries everything needed to spawn one character: the hero, its zero-based star and level, gear,
 * skill levels per HUD slot, leader hero, owner credential and bonus modifiers. The constructors
 * only store their arguments. The gear list and the skill dictionary are kept by reference, so
 * later changes made by the caller show up here.
 */
using System.Collections.Generic;
using Ixtarex.OnlinePlatform;

namespace Game
{
	/// <summary>
	/// What a character is spawned with: the hero (zero-based star and level), its gear, skill
	/// levels, leader, owner and the stat bonuses it brings.
	/// </summary>
	public class CharacterSpawnInfo
	{
		public CharacterSpawnInfo(string heroID, int zeroBasedStar, int zeroBasedLevel, List<GearInstance> gear, Dictionary<SkillComponent.SkillHudPositionId, int> skillups, string leaderHeroID, int skillLockValues, int uniqueID, Credential playerFedId, bool isOnline, ClanBonus clanBonus, OutfitDef outfit = null)
		{
			HeroID = heroID;
			ZeroBasedStar = zeroBasedStar;
			ZeroBasedLevel = zeroBasedLevel;
			Gear = gear;
			Skillups = skillups;
			LeaderHeroID = leaderHeroID;
			SkillLockValues = skillLockValues;
			UniqueID = uniqueID;
			PlayerFedId = playerFedId;
			IsOnline = isOnline;
			ClanBonus = clanBonus;
			Outfit = outfit;
		}

		/// <summary>
		/// Adds the two arena stat modifiers on top of the shorter constructor. An instance built
		/// through any other path leaves both of them null.
		/// </summary>
		public CharacterSpawnInfo(string heroID, int zeroBasedStar, int zeroBasedLevel, List<GearInstance> gear, Dictionary<SkillComponent.SkillHudPositionId, int> skillups, string leaderHeroID, int skillLockValues, int uniqueID, Credential playerFedId, bool isOnline, ClanBonus clanBonus, ArenaWinningStreakStatModifier arenaWinningStreak, ArenaSeasonBonusStatModifier arenaSeasonBonus, OutfitDef outfit = null)
			: this(heroID, zeroBasedStar, zeroBasedLevel, gear, skillups, leaderHeroID, skillLockValues, uniqueID, playerFedId, isOnline, clanBonus, outfit)
		{
			ArenaWinningStreak = arenaWinningStreak;
			ArenaSeasonBonus = arenaSeasonBonus;
		}

		/// <summary>
		/// Factory for the non-arena form, equal to calling the first constructor, so
		/// ArenaWinningStreak and ArenaSeasonBonus stay null.
		/// </summary>
		public static CharacterSpawnInfo CreateSpawnInfo(string heroID, int zeroBasedStar, int zeroBasedLevel, List<GearInstance> gear, Dictionary<SkillComponent.SkillHudPositionId, int> skillups, string leaderHeroID, int skillLockValues, int uniqueID, Credential playerFedId, bool isOnline, ClanBonus clanBonus, OutfitDef outfit = null)
			=> new CharacterSpawnInfo(heroID, zeroBasedStar, zeroBasedLevel, gear, skillups, leaderHeroID, skillLockValues, uniqueID, playerFedId, isOnline, clanBonus, outfit);

		public string HeroID { get; set; }

		/// <summary>
		/// Zero-based, so the first star is 0. The same holds for ZeroBasedLevel.
		/// </summary>
		public int ZeroBasedStar { get; set; }

		public int ZeroBasedLevel { get; set; }

		public List<GearInstance> Gear { get; set; }

		/// <summary>
		/// Skill levels keyed by HUD slot, the same slot ids that FromHudPosition maps to
		/// AffectedSkill flags.
		/// </summary>
		public Dictionary<SkillComponent.SkillHudPositionId, int> Skillups { get; set; }

		public string LeaderHeroID { get; set; }

		public int SkillLockValues { get; set; }

		public int UniqueID { get; set; }

		public Credential PlayerFedId { get; set; }

		public bool IsOnline { get; set; }

		public ClanBonus ClanBonus { get; set; }

		/// <summary>
		/// Null unless an outfit is passed, since the parameter defaults to null.
		/// </summary>
		public OutfitDef Outfit { get; set; }

		public ArenaWinningStreakStatModifier ArenaWinningStreak { get; set; }

		public ArenaSeasonBonusStatModifier ArenaSeasonBonus { get; set; }
	}
}
