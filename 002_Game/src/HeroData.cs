/*
 * Extends the base hero data with awakening costs, leader trait settings, skills, power-up rules,
 * acquisition flags, strengths, recommended gear and optional MOBA data. GetAwakeningEssences
 * merges two parallel lists into per-essence totals. CanBeUsedToPowerUp decides from class and
 * saga whether this hero may serve as material for another. Its IFastAccess implementation handles
 * its own tokens at level 0 and hands any other level to BaseHeroData with the level reduced by
 * one, so one token number can mean different fields at different levels.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game
{
	public class HeroData : BaseHeroData, IFastAccess
	{
		// Properties
		public bool CanBeAwakened { get; set; }

		public AwakeningBonusType AwakeningBonus { get; set; }
		/// <summary>
		/// Paired by index with AwakeningEssenceAmounts; GetAwakeningEssences reads them together.
		/// </summary>
		public List<string> AwakeningEssenceIDs { get; set; } = new List<string>();
		public List<int> AwakeningEssenceAmounts { get; set; } = new List<int>();
		/// <summary>
		/// Nullable, so a hero may have no leader trait stat at all.
		/// </summary>
		public Stats.Type? LeaderTraitStat { get; set; }
		public float LeaderTraitFlatBoost { get; set; }
		public float LeaderTraitPercentageBoost { get; set; }
		public LeaderTraitCondition LeaderTraitCondition { get; set; }

		/// <summary>
		/// Skills are grouped first by HUD position, then keyed by string within each position.
		/// </summary>
		public Dictionary<SkillComponent.SkillHudPositionId, Dictionary<string, SkillData>> Skills { get; set; } = new Dictionary<SkillComponent.SkillHudPositionId, Dictionary<string, SkillData>>();

		public List<string> AdditionalSkillSets { get; set; } = new List<string>();

		/// <summary>
		/// These two default to true; the other flags here default to false.
		/// </summary>
		public bool CanBeUsedInCombat { get; set; } = true;
		public bool CanBePoweredUp { get; set; } = true;

		public bool GiveSkillUpWhenUsedAsPowerUpMaterial { get; set; }
		public int SkillUpWhenUsedAsPowerUpMaterial { get; set; }

		public bool CanBeUsedAsPowerUpMaterialOnMaxLevelChampion { get; set; }

		public string PowerUpXPTable { get; set; }
		public bool CanBeAcquired { get; set; }
		public bool DebugHero { get; set; }
		public bool CanBeWonInGacha { get; set; }
		public bool IsMythic { get; set; }
		public List<HeroStrength> Strengths { get; set; } = new List<HeroStrength>();
		public List<GearSetData.Type> RecommandedGear { get; set; } = new List<GearSetData.Type>();

		//MOBA
		public MOBAHeroData MOBAData { get; set; }
		/// <summary>
		/// Computed from MOBAData rather than stored, so setting token 21 has no effect.
		/// </summary>
		public bool MOBACompatible { get { return MOBAData != null; } }

		// Methods

		public Dictionary<string, int> GetAwakeningEssences()
		{
			// Walks only as far as the shorter of the two lists and skips null or empty ids.
			// Amounts for a repeated id are summed. For example, ids [a, b, a, ""] with amounts
			// [1, 2, 3, 4, 5] give a=4 and b=2; the fifth amount is never read and "" is skipped.
			Dictionary<string, int> result = new Dictionary<string, int>();
			for (int i = 0; i < GameMath.Min(AwakeningEssenceIDs.Count, AwakeningEssenceAmounts.Count); i++)
			{
				if (!String.IsNullOrEmpty(AwakeningEssenceIDs[i]))
				{
					if (!result.ContainsKey(AwakeningEssenceIDs[i]))
						result.Add(AwakeningEssenceIDs[i], 0);
					result[AwakeningEssenceIDs[i]] += AwakeningEssenceAmounts[i];
				}
			}
			return result;
		}

		public bool CanBeUsedToPowerUp(HeroData heroToPowerUpData)
		{
			// A hero that is not of the Powerup class can always be used. A Powerup hero with no
			// saga can be used on anyone; otherwise the saga must match. heroToPowerUpData is read
			// only in that last check, so a null argument fails only there.
			if (CharacterClass != CharacterComponent.CharClass.Powerup)
			{
				return true;
			}
			Saga saga = Saga;
            if (saga == Saga.None)
			{
				return true;
			}
			if (saga == heroToPowerUpData.Saga)
			{
				return true;
			}
			return false;
		}

		// ~Methods

		#region IFastAccess implementation

		void IFastAccess.SetFastValue (int token, int level, object value)
		{
			// A nonzero level goes to the base class with one subtracted. Token 4 at level 1
			// therefore sets HeroID, while token 4 at level 0 sets AwakeningEssenceAmounts.
			if (level != 0) {
				base.SetFastValue (token, level - 1, value);
				return;
			}
			switch (token) {
				// Token 21 is the computed MOBACompatible, so a write is accepted and dropped
				// instead of throwing.
				case 21:
					break;
				case 1:
					this.CanBeAwakened = (bool)value;
					break;
				case 2:
					this.AwakeningBonus = (AwakeningBonusType)value;
					break;
				case 3:
					this.AwakeningEssenceIDs = (List<string>)value;
					break;
				case 4:
					this.AwakeningEssenceAmounts = (List<int>)value;
					break;
				case 5:
					this.LeaderTraitStat = (Stats.Type?)value;
					break;
				case 6:
					this.LeaderTraitFlatBoost = (float)value;
					break;
				case 7:
					this.LeaderTraitPercentageBoost = (float)value;
					break;
				case 8:
					this.LeaderTraitCondition = (LeaderTraitCondition)value;
					break;
				case 9:
					this.Skills = (Dictionary<SkillComponent.SkillHudPositionId, Dictionary<string, SkillData>>)value;
					break;
				case 10:
					this.AdditionalSkillSets = (List<string>)value;
					break;
				case 11:
					this.CanBeUsedInCombat = (bool)value;
					break;
				case 12:
					this.CanBePoweredUp = (bool)value;
					break;
				case 13:
					this.GiveSkillUpWhenUsedAsPowerUpMaterial = (bool)value;
					break;
				case 14:
					this.SkillUpWhenUsedAsPowerUpMaterial = (int)value;
					break;
				case 15:
					this.CanBeUsedAsPowerUpMaterialOnMaxLevelChampion = (bool)value;
					break;
				case 16:
					this.PowerUpXPTable = (string)value;
					break;
				case 17:
					this.CanBeAcquired = (bool)value;
					break;
				case 18:
					this.DebugHero = (bool)value;
					break;
				case 19:
					this.CanBeWonInGacha = (bool)value;
					break;
				case 20:
					this.MOBAData = (MOBAHeroData)value;
					break;
				case 22:
					this.Strengths = (List<HeroStrength>)value;
					break;
				case 23:
					this.RecommandedGear = (List<GearSetData.Type>)value;
					break;
				default:
					throw new FastAccessException (token);
			}
		}

		object IFastAccess.GetFastValue (int token, int level)
		{
			// Same level handling as the setter. Here token 21 returns the computed MOBACompatible
			// value.
			if (level != 0)
				return base.GetFastValue (token, level - 1);
			switch (token) {
				case 1:
					return this.CanBeAwakened;
				case 2:
					return this.AwakeningBonus;
				case 3:
					return this.AwakeningEssenceIDs;
				case 4:
					return this.AwakeningEssenceAmounts;
				case 5:
					return this.LeaderTraitStat;
				case 6:
					return this.LeaderTraitFlatBoost;
				case 7:
					return this.LeaderTraitPercentageBoost;
				case 8:
					return this.LeaderTraitCondition;
				case 9:
					return this.Skills;
				case 10:
					return this.AdditionalSkillSets;
				case 11:
					return this.CanBeUsedInCombat;
				case 12:
					return this.CanBePoweredUp;
				case 13:
					return this.GiveSkillUpWhenUsedAsPowerUpMaterial;
				case 14:
					return this.SkillUpWhenUsedAsPowerUpMaterial;
				case 15:
					return this.CanBeUsedAsPowerUpMaterialOnMaxLevelChampion;
				case 16:
					return this.PowerUpXPTable;
				case 17:
					return this.CanBeAcquired;
				case 18:
					return this.DebugHero;
				case 19:
					return this.CanBeWonInGacha;
				case 20:
					return this.MOBAData;
				case 21:
					return this.MOBACompatible;
				case 22:
					return this.Strengths;
				case 23:
					return this.RecommandedGear;
				default:
					throw new FastAccessException (token);
			}
		}

		#endregion
	}
}
