/*
 * Counts gear actions toward achievements. Register subscribes the matcher to the profile's equip
 * and power-up events. Each event runs Matches against the configured filters and, on success,
 * adds one step to every achievement this matcher feeds. Null or empty filters are not applied. A
 * Goal registration also credits matching pieces the hero already wears, through the Own check in
 * GoalCompletitionCheck.
 */
namespace Game
{
    using Ixtarex.Engine;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class GearAchievement : AchievementMatcher
    {
        /// <summary>
        /// base.Register runs first, so for a Goal achievement the overridden GoalCompletitionCheck
        /// runs before the gear handlers are attached. Each handler is removed before it is added,
        /// so repeated registration leaves one subscription.
        /// </summary>
        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Register(type, achi, profile);
            profile.OnEquipGear -= new PlayerProfileComponent.EquipGearDelegate(this.EquipGear);
            profile.OnPowerUpGear -= new PlayerProfileComponent.PowerUpGearDelegate(this.PowerUpGear);
            profile.OnEquipGear += new PlayerProfileComponent.EquipGearDelegate(this.EquipGear);
            profile.OnPowerUpGear += new PlayerProfileComponent.PowerUpGearDelegate(this.PowerUpGear);
        }

        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Unregister(type, achi, profile);
            // The base only queues the removal, so the count still includes the achievement being
            // removed. The gear handlers are detached only when that count is exactly one.
            if (base.RegisteredAchievements.Count == 1)
            {
                profile.OnEquipGear -= new PlayerProfileComponent.EquipGearDelegate(this.EquipGear);
                profile.OnPowerUpGear -= new PlayerProfileComponent.PowerUpGearDelegate(this.PowerUpGear);
            }
        }

        private void PowerUpGear(PlayerProfileComponent profile, GearInstance gear)
        {
            if (this.Matches(GearAction.PowerUp, profile, gear))
            {
                this.AddProgress(profile, 1, false);
            }
        }

        private void EquipGear(PlayerProfileComponent profile, GearInstance gear)
        {
            if (this.Matches(GearAction.Equip, profile, gear))
            {
                this.AddProgress(profile, 1, false);
            }
        }

        /// <summary>
        /// These filter properties are also read by reflection in GetExtraData and
        /// RecruitAchievement.
        /// </summary>
        public GearAction Action { get; set; }

        public string Class { get; set; }

        public Nullable<int> MinEquip { get; set; }

        public Nullable<int> TargetLevel { get; set; }

        public Nullable<GearSetData.Type> CompleteGearSet { get; set; }

        public Nullable<int> MinStar { get; set; }

        public string HeroID { get; set; }

        public Nullable<Stats.Type> StatType { get; set; }

        public Nullable<float> StatValue { get; set; }

        public bool Matches(GearAction action, PlayerProfileComponent profile, GearInstance gear)
        {
            // An Action of Own accepts every action; any other Action must equal the action passed
            // in.
            if ((this.Action != action) && (this.Action != GearAction.Own))
            {
                return false;
            }
            // Gear not worn by any hero of the profile fails for Equip and Unequip and whenever
            // HeroID is set. Otherwise it reaches only the final TargetLevel test, skipping the
            // class, slot, set, stat and star filters.
            HeroDef heroInstance = profile.GetHero(gear.HeroUniqueID);
            if (heroInstance == null)
            {
                if ((action == GearAction.Equip) || (action == GearAction.Unequip))
                {
                    return false;
                }
                if (!string.IsNullOrEmpty(this.HeroID))
                {
                    return false;
                }
            }
            else
            {
                HeroData heroData = profile.World.GetGameDatabase().GetHeroData(heroInstance.HeroID);
                if (!string.IsNullOrEmpty(this.Class) && (heroData.CharacterClass.ToString() != this.Class))
                {
                    return false;
                }
                // MinEquip alone counts filled slots. With TargetLevel also set, only slots at or
                // above that level count: MinEquip 4, TargetLevel 10, and gear at levels 12, 10
                // and 8 plus one empty slot gives 2, so the check fails.
                if (this.MinEquip.HasValue && (heroInstance.Gear.Count<GearInstance>(x => x != null) < this.MinEquip.Value))
                {
                    return false;
                }
                if (this.MinEquip.HasValue && (this.TargetLevel.HasValue && (heroInstance.Gear.Count<GearInstance>(x => (x != null) && (x.Level >= this.TargetLevel.Value)) < this.MinEquip.Value)))
                {
                    return false;
                }
                // Checked only on Equip. The equipped piece must belong to the set, and the hero's
                // pieces of that set must be a nonzero multiple of the first effect's NumGear.
                // With NumGear 2, two or four pieces pass and three fail; a set with no effects
                // always fails.
                if (this.CompleteGearSet.HasValue && (action == GearAction.Equip))
                {
                    if (gear.GearSetType != this.CompleteGearSet.Value)
                    {
                        return false;
                    }
                    int num = heroInstance.Gear.Count<GearInstance>(x => (x != null) && (x.GearSetType == this.CompleteGearSet.Value));
                    List<GearSetEffect> gearSetEffects = profile.World.GetGlobalComponent<GearDataComponent>().GetGearSetEffects(this.CompleteGearSet.Value);
                    if ((gearSetEffects.Count == 0) || ((num == 0) || ((num % gearSetEffects.First<GearSetEffect>().NumGear) != 0)))
                    {
                        return false;
                    }
                }
                // Compares the hero's pre-combat value for the chosen stat with StatValue. Without
                // a StatValue, or for a stat type not listed, nothing is rejected.
                if (this.StatType.HasValue)
                {
                    switch (this.StatType.Value)
                    {
                        case Stats.Type.Health:
                            if (this.StatValue.HasValue && (heroInstance.PreCombatStats.Health < this.StatValue.GetValueOrDefault()))
                            {
                                return false;
                            }
                            break;

                        case Stats.Type.Attack:
                            if (this.StatValue.HasValue && (heroInstance.PreCombatStats.Attack < this.StatValue.GetValueOrDefault()))
                            {
                                return false;
                            }
                            break;

                        case Stats.Type.Defense:
                            if (this.StatValue.HasValue && (heroInstance.PreCombatStats.Defense < this.StatValue.GetValueOrDefault()))
                            {
                                return false;
                            }
                            break;

                        case Stats.Type.AttackSpeed:
                            if (this.StatValue.HasValue && (heroInstance.PreCombatStats.AttackSpeed < this.StatValue.GetValueOrDefault()))
                            {
                                return false;
                            }
                            break;

                        case Stats.Type.CritRate:
                            if (this.StatValue.HasValue && (heroInstance.PreCombatStats.CritRate < this.StatValue.GetValueOrDefault()))
                            {
                                return false;
                            }
                            break;

                        case Stats.Type.CritDamage:
                            if (this.StatValue.HasValue && (heroInstance.PreCombatStats.CritDamage < this.StatValue.GetValueOrDefault()))
                            {
                                return false;
                            }
                            break;

                        case Stats.Type.Accuracy:
                            if (this.StatValue.HasValue && (heroInstance.PreCombatStats.Accuracy < this.StatValue.GetValueOrDefault()))
                            {
                                return false;
                            }
                            break;

                        case Stats.Type.Resistance:
                            if (this.StatValue.HasValue && (heroInstance.PreCombatStats.Resistance < this.StatValue.GetValueOrDefault()))
                            {
                                return false;
                            }
                            break;

                        case Stats.Type.MoveSpeed:
                            if (this.StatValue.HasValue && (heroInstance.PreCombatStats.MoveSpeed < this.StatValue.GetValueOrDefault()))
                            {
                                return false;
                            }
                            break;

                        case Stats.Type.Range:
                            if (this.StatValue.HasValue && (heroInstance.PreCombatStats.Range < this.StatValue.GetValueOrDefault()))
                            {
                                return false;
                            }
                            break;
                    }
                }
                // Passes when the hero data's MinStar does not exceed this MinStar, so MinStar 3
                // accepts data values up to 3 and rejects 4.
                if (this.MinStar.HasValue && (this.MinStar.GetValueOrDefault() < heroData.MinStar))
                {
                    return false;
                }
                // The "_awk" suffix is stripped, so an awakened hero matches its base HeroID.
                if (!string.IsNullOrEmpty(this.HeroID) && (heroData.HeroID.Replace("_awk", string.Empty) != this.HeroID))
                {
                    return false;
                }
            }
            // TargetLevel is finally tested against the gear piece itself.
            return (!this.TargetLevel.HasValue || (gear.Level >= this.TargetLevel.GetValueOrDefault()));
        }

        /// <summary>
        /// After the base flush, walks the pieces worn by heroes whose id without "_awk" equals
        /// HeroID, adding one step per piece that passes Matches with Own. Matches passes the
        /// action test for Own only when Action is Own, so other matchers add nothing here. A null
        /// HeroID equals no hero id.
        /// </summary>
        protected override void GoalCompletitionCheck(PlayerProfileComponent profile)
        {
            base.GoalCompletitionCheck(profile);
            foreach (HeroDef hero in profile.Heroes)
            {
                if (hero.HeroID.Replace("_awk", string.Empty) == this.HeroID)
                {
                    foreach (GearInstance instance in hero.Gear)
                    {
                        if ((instance != null) && this.Matches(GearAction.Own, profile, instance))
                        {
                            base.AddProgress(profile, 1, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The handlers in this class raise only PowerUp and Equip; Own is used by the goal check.
        /// </summary>
        public enum GearAction
        {
            PowerUp,
            Equip,
            Unequip,
            Sell,
            Feed,
            Own
        }
    }
}
