/*
 * Applies a leader hero's stat boost to the character this component sits on. It registers itself
 * as a PreCombat stat modifier on create and unregisters on destroy. SetLeader builds or clears
 * LeaderTrait and raises StatModifierChanged, and GetModifiedStats then reports that trait. Its
 * fields are also reachable through integer tokens: cwe maps a type-and-member key to a token, and
 * GetFastValue/SetFastValue switch on that token at level 0.
 */
using System;
namespace Game
{
	[Ixtarex.Engine.ComponentAttribute("Character/Leader Trait", false)]
	internal class LeaderTraitComponent : Ixtarex.Engine.Component, IStatModifier, Ixtarex.Aspects.IFastAccess
	{
		private CharacterComponent character;
		private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
		[Ixtarex.Templates.TemplateIgnoreAttribute(true)]
		public StatValue LeaderTrait
		{
			get;
			private set;
		}
		public event System.EventHandler StatModifierChanged;
		private CharacterComponent Character
		{
			get
			{
				if (character == null)
				{
					// The lookup result is cached; a null result is not, so it is retried on the
					// next access.
					character = GetComponent<CharacterComponent>();
				}
				return character;
			}
		}
		protected override void OnCreate()
		{
			base.OnCreate();
			// Character must resolve here, or the call throws before the modifier is registered.
			Character.Stats.AddStatModifier(CalculatedStatLevel.PreCombat, this);
		}
		protected override void OnDestroy()
		{
			base.OnDestroy();
			Character.Stats.RemoveStatModifier(CalculatedStatLevel.PreCombat, this);
		}
		public void SetLeader(HeroData leaderHeroData)
		{
			if (leaderHeroData != null)
			{
				// Both a stat type and a satisfied condition are needed; otherwise control falls
				// through to clearing the trait.
				if (leaderHeroData.LeaderTraitStat.HasValue && CanBeApplied(leaderHeroData, leaderHeroData.LeaderTraitCondition))
				{
					LeaderTrait = new StatValue
					{
						Type = leaderHeroData.LeaderTraitStat.Value,
						Flat = leaderHeroData.LeaderTraitFlatBoost,
						Percent = leaderHeroData.LeaderTraitPercentageBoost
					};
					if (this.StatModifierChanged != null)
					{
						this.StatModifierChanged(this, EventArgs.Empty);
					}
					return;
				}
			}
			// A null leader, a missing stat or a failed condition all clear the trait, and the
			// event still fires so listeners see the removal.
			LeaderTrait = null;
			if (this.StatModifierChanged != null)
			{
				this.StatModifierChanged(this, EventArgs.Empty);
			}
		}
		private bool CanBeApplied(HeroData leaderHeroData, LeaderTraitCondition condition)
		{
			LeaderTraitCondition leaderTraitCondition = condition;
			if (leaderTraitCondition == LeaderTraitCondition.Any)
			{
				return true;
			}
			if (leaderTraitCondition.IsElementCondition())
			{
				return leaderTraitCondition.ToElement() == Character.Element;
			}
			// Any remaining condition applies only if it is a game-mode condition that matches the
			// current mode of the world's GameplayComponent.
			return leaderTraitCondition.IsGameModeCondition() && leaderTraitCondition.IsCorrespondingGameMode(base.World.GetGlobalComponent<GameplayComponent>().GameMode);
		}
		System.Collections.Generic.Dictionary<Stats.Type, StatValue> IStatModifier.GetModifiedStats(CalculatedStatLevel statLevel)
		{
			if (LeaderTrait == null)
			{
				return null;
			}
			// The result holds a single entry keyed by the trait's stat type; statLevel does not
			// affect it.
			System.Collections.Generic.Dictionary<Stats.Type, StatValue> result = new System.Collections.Generic.Dictionary<Stats.Type, StatValue>();
			result[LeaderTrait.Type] = LeaderTrait;
			return result;
		}
		public LeaderTraitComponent()
		{
		}
		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
			// A nonzero level is passed on with one fewer level, so only level 0 is handled by
			// this switch.
			if (level != 0)
			{
				__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
			}
			else
			{
				int num = token;
				switch (num)
				{
				case 4:
					// Token 4 stands for the read-only Character property, so a write to it
					// changes nothing.
					break;
				case 1:
					this.StatModifierChanged = (System.EventHandler)value;
					break;
				case 2:
					character = (CharacterComponent)value;
					break;
				case 3:
					this.LeaderTrait = ((StatValue)value);
					break;
				default:
					throw new Ixtarex.Aspects.FastAccessException(token);
				}
			}
		}
		object Ixtarex.Aspects.IFastAccess.GetFastValue(int token, int level)
		{
			if (level != 0)
			{
				return __n7e112281d370f3d69a0cd4d1(token, level - 1);
			}
			int num = token;
			switch (num)
			{
			case 1:
				return this.StatModifierChanged;
			case 2:
				return character;
			case 3:
				return this.LeaderTrait;
			case 4:
				return this.Character;
			default:
				throw new Ixtarex.Aspects.FastAccessException(token);
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		protected static int cwe(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
		{
			// The map is built once on first use; Synchronized locks the type, so concurrent first
			// calls cannot interleave.
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>(4)
				{

					{
						new Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.LeaderTraitComponent", "StatModifierChanged"), 
						1
					}, 

					{
						new Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.LeaderTraitComponent", "character"), 
						2
					}, 

					{
						new Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.LeaderTraitComponent", "LeaderTrait"), 
						3
					}, 

					{
						new Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.LeaderTraitComponent", "Character"), 
						4
					}
				};
			}
			int result;
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out result))
			{
				// Unknown keys are passed on to the base Component with level + 1.
				result = Ixtarex.Engine.Component.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
			}
			else
			{
				// The level is packed into the high bits: token 3 at level 1 gives 3 | (1 << 24) =
				// 16777219.
				result |= level << 24;
			}
			return result;
		}
	}
}
