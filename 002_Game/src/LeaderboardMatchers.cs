/*
 * Keeps per-profile leaderboard values current by listening to PlayerProfileComponent events. Each
 * matcher stores its leaderboard id in Register and subscribes its handlers. Some matchers also
 * compute a full starting value at once, while the others only count events that arrive later.
 * Handlers either overwrite the value with a recount (SetValue) or add a delta (AddValue). Both
 * write to the profile's LeaderboardSection and remove the cached Top listing for that
 * leaderboard. Unregister detaches the same handlers.
 */
using System;
using System.Collections.Generic;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;

namespace Game
{
    public class LeaderboardMatcher
    {
        /// <summary>
        /// Every Register override shown here sets this before attaching any handler.
        /// </summary>
        protected string LeaderboardId { get; set; }

        public virtual void Register(PlayerProfileComponent profile, string leaderboardId)
        {
            this.LeaderboardId = leaderboardId;
        }
        public virtual void Unregister(PlayerProfileComponent profile)
        {
        }

        /// <summary>
        /// The base matcher matches nothing; subclasses that filter declare their own Matches.
        /// </summary>
        public virtual bool Matches(PlayerProfileComponent profile)
        {
            return false;
        }

        protected void SetValue(PlayerProfileComponent profile, int value, string suffix="")
        {
            // The stored key appends the suffix to the id, but the cache entry removed below uses
            // the id alone.
            profile.LeaderboardSection.SetValue(LeaderboardId+suffix, value);
            profile.World.GetGlobalComponent<LeaderboardsComponent>().RemoveFromCache(LeaderboardId, LeaderboardsComponent.RequestMethod.Top, profile.IsDeveloper);
        }

        protected void AddValue(PlayerProfileComponent profile, int value, string suffix="")
        {
            profile.LeaderboardSection.AddValue(LeaderboardId + suffix, value);
            profile.World.GetGlobalComponent<LeaderboardsComponent>().RemoveFromCache(LeaderboardId, LeaderboardsComponent.RequestMethod.Top, profile.IsDeveloper);
        }
    }

    /// <summary>
    /// Keeps track of the sum of levels for all heroes
    /// </summary>
    public class HeroLevelLeaderboard : LeaderboardMatcher
    {
        public override void Register(PlayerProfileComponent profile, string leaderboardId)
        {
            this.LeaderboardId = leaderboardId;

            // Removing the handler before adding it keeps a repeated Register from attaching it
            // twice, because removing a handler that is not attached does nothing.
            profile.OnHeroLevelUp -= HeroLevelUp;
            profile.OnHeroLevelUp += HeroLevelUp;

            profile.OnEvolveHero -= EvolveHero;
            profile.OnEvolveHero += EvolveHero;

            // The total is set at once, so progress made before registering is included.
            ComputeLevelValue(profile);
        }

        public override void Unregister(PlayerProfileComponent profile)
        {
            profile.OnHeroLevelUp -= HeroLevelUp;
            profile.OnEvolveHero -= EvolveHero;
        }

        private void EvolveHero(object sender, HeroDef hero, int numSkillUps)
        {
            // An evolution triggers a full recount rather than a delta.
            ComputeLevelValue(sender);
        }

        private void HeroLevelUp(object sender, HeroLevelUpEventArgs args)
        {
            var profile = (PlayerProfileComponent)sender;

            // A level-up adds only the difference: a hero going from level 3 to level 7 adds 4 to
            // the stored total.
            int delta = args.NewLevel - args.OldLevel;

            this.AddValue(profile, delta);
        }

        private void ComputeLevelValue(object sender)
        {
            var profile = (PlayerProfileComponent)sender;

            int levelSum = 0;

            foreach (var hero in profile.Heroes)
            {
                // Each hero contributes Level + 1, so heroes at levels 0 and 4 sum to 1 + 5 = 6.
                levelSum += hero.Level + 1;
            }

            SetValue(profile, levelSum);
        }

        private bool Matches(uint level)
        {
            return true;
        }
    }

    public class HeroStarLeaderboard : LeaderboardMatcher
    {
        /// <summary>
        /// Star values are compared against NeededStar - 1, so the default of 6 matches heroes
        /// whose Star is 5 or more.
        /// </summary>
        public int NeededStar { get; set; } = 6;

        public override void Register(PlayerProfileComponent profile, string leaderboardId)
        {
            LeaderboardId = leaderboardId;

            profile.OnEvolveHero -= EvolveHero;
            profile.OnEvolveHero += EvolveHero;

            profile.OnAddHero -= AddHero;
            profile.OnAddHero += AddHero;

            // Unlike the event handlers, the startup count uses the at-or-above test for every
            // hero the profile already has.
            ComputeLevelValue(profile);
        }

        public override void Unregister(PlayerProfileComponent profile)
        {
            profile.OnAddHero -= AddHero;
            profile.OnEvolveHero -= EvolveHero;
        }

        private void EvolveHero(object sender, HeroDef hero, int numSkillUps)
        {
            var profile = (PlayerProfileComponent) sender;

            // An evolution counts a hero only when its Star equals the threshold exactly. With
            // NeededStar 6, a hero counts once on reaching Star 5 and not again at Star 6.
            if (Matches(hero, false))
            {
                AddValue(profile, 1);
            }
        }

        private void AddHero(object sender, HeroDef hero)
        {
            var profile = (PlayerProfileComponent)sender;

            // A newly added hero counts if it is already at or above the threshold, which is the
            // same test the recount uses.
            if (Matches(hero, true))
            {
                AddValue(profile, 1);
            }
        }

        private void ComputeLevelValue(object sender)
        {
            var profile = (PlayerProfileComponent)sender;

            int count = 0;

            foreach (var hero in profile.Heroes)
            {
                if (Matches(hero, true))
                {
                    count += 1;
                }
            }

            SetValue(profile, count);
        }

        /// <summary>
        /// The added flag selects between the at-or-above test, used for new heroes and recounts,
        /// and the exact test, used for evolutions.
        /// </summary>
        private bool Matches(HeroDef hero, bool added)
        {
            int star = this.NeededStar - 1;

            if (added)
            {
                return hero.Star >= star;
            }

            return hero.Star == star;
        }
    }


    /// <summary>
    /// Keeps track of the sum of levels for all gear pieces
    /// </summary>
    public class GearLevelLeaderboard : LeaderboardMatcher
    {
        public override void Register(PlayerProfileComponent profile, string leaderboardId)
        {
            this.LeaderboardId = leaderboardId;

            profile.OnPowerUpGear -= PowerUp;
            profile.OnPowerUpGear += PowerUp;

            ComputeLevelValue(profile);
        }

        public override void Unregister(PlayerProfileComponent profile)
        {
            profile.OnPowerUpGear -= PowerUp;
        }

        private void PowerUp(object sender, GearInstance gear)
        {
            var profile = (PlayerProfileComponent)sender;

            // Every gear power-up recomputes the full sum instead of adding a delta.
            ComputeLevelValue(sender);
        }

        private void ComputeLevelValue(object sender)
        {
            var profile = (PlayerProfileComponent)sender;

            int levelSum = 0;

            foreach (var gear in profile.Gear)
            {
                // Gear follows the same Level + 1 rule as heroes: pieces at levels 2 and 9 give 3
                // + 10 = 13.
                levelSum += gear.Level + 1;
            }

            SetValue(profile, levelSum);
        }

        private bool Matches(uint level)
        {
            return true;
        }
    }

    public class EnergySpentLeaderboard : LeaderboardMatcher
    {
        public string EnergyType { get; set; } /* null == any type*/

        public override void Register(PlayerProfileComponent profile, string leaderboardId)
        {
            // Unlike the level matchers, Register computes no starting value here, so only
            // spending seen after registration counts.
            this.LeaderboardId = leaderboardId;

            profile.OnEnergySpent -= EnergySpent;
            profile.OnEnergySpent += EnergySpent;
        }
        public override void Unregister(PlayerProfileComponent profile)
        {
            profile.OnEnergySpent -= EnergySpent;
        }

        private void EnergySpent(object sender, EnergyChangedEventArgs args)
        {
            if (Matches(args.ChangedEnergy))
            {
                var profile = (PlayerProfileComponent)sender;
                // The sign of Delta is dropped, so a spend reported as -20 adds 20.
                int spent = Math.Abs(args.Delta);
                this.AddValue(profile, spent);
            }
        }

        private bool Matches(string type)
        {
            return this.EnergyType == null || type == this.EnergyType;
        }
    }
    public class BlackMarketLeaderboard : LeaderboardMatcher
    {
        public override void Register(PlayerProfileComponent profile, string leaderboardId)
        {
            this.LeaderboardId = leaderboardId;

            profile.OnBuyBlackMarketItem -= BuyBlackMarketItem;
            profile.OnBuyBlackMarketItem += BuyBlackMarketItem;
        }
        public override void Unregister(PlayerProfileComponent profile)
        {
            profile.OnBuyBlackMarketItem -= BuyBlackMarketItem;
        }

        private void BuyBlackMarketItem(PlayerProfileComponent profile, BlackMarketSlot slot)
        {
            // Each purchase adds one, whatever the slot.
            this.AddValue(profile, +1);
        }
    }

    public class SummonLeaderboard : LeaderboardMatcher
    {
        public override void Register(PlayerProfileComponent profile, string leaderboardId)
        {
            this.LeaderboardId = leaderboardId;

            profile.OnSummonChampion -= Summon;
            profile.OnSummonChampion += Summon;
        }
        public override void Unregister(PlayerProfileComponent profile)
        {
            profile.OnSummonChampion -= Summon;
        }

        private void Summon(PlayerProfileComponent profile, HeroReward result)
        {
            // Each summon adds one, whatever the reward.
            this.AddValue(profile, +1);
        }

    }

    public class HeroXPLeaderboard : LeaderboardMatcher
    {
        public override void Register(PlayerProfileComponent profile, string leaderboardId)
        {
            this.LeaderboardId = leaderboardId;

            profile.OnHeroAddedXP -= AddedXP;
            profile.OnHeroAddedXP += AddedXP;
        }
        public override void Unregister(PlayerProfileComponent profile)
        {
            profile.OnHeroAddedXP -= AddedXP;
        }

        private void AddedXP(object sender, HeroAddXPEventArgs args)
        {
            var profile = (PlayerProfileComponent)sender;
            // The XP amount from each event is added, so the value totals XP gained since
            // registration.
            this.AddValue(profile, args.AddedXP);
        }
    }
    /// <summary>
    /// Keeps track of the sum of completed achievements 
    /// </summary>
    public class AchievementCompletedLeaderboard : LeaderboardMatcher
    {
        public override void Register(PlayerProfileComponent profile, string leaderboardId)
        {
            this.LeaderboardId = leaderboardId;

            profile.OnCompletedAchievement -= CompletedAchievement;
            profile.OnCompletedAchievement += CompletedAchievement;
        }

        public override void Unregister(PlayerProfileComponent profile)
        {
            profile.OnCompletedAchievement -= CompletedAchievement;
        }

        private void CompletedAchievement(object sender, AchievementArgs args)
        {
            var profile = (PlayerProfileComponent)sender;
            // Each completed achievement adds one.
            AddValue(profile, 1);
        }
    }

    public class CompletedMissionLeaderboard : LeaderboardMatcher
    {
        /// <summary>
        /// LevelType must match exactly, while Scenario and Mission are optional filters.
        /// </summary>
        public LevelType LevelType { get; set; }
        public int? Mission { get; set; }
        public string Scenario { get; set; }

        public override void Register(PlayerProfileComponent profile, string leaderboardId)
        {
            this.LeaderboardId = leaderboardId;

            profile.OnEndMission -= EndMission;
            profile.OnEndMission += EndMission;
        }

        public override void Unregister(PlayerProfileComponent profile)
        {
            profile.OnEndMission -= EndMission;
        }

        public void EndMission(PlayerProfileComponent profile, MissionState state, List<LevelRewardData> rewards, MissionResult.Status status, bool useSpeedStone = false)
        {
            // Each ended mission that matches adds one, whatever its status or rewards.
            if (this.Matches(state))
            {
                AddValue(profile, 1);
            }
        }

        public bool Matches(MissionState state)
        {
            if (state == null)
            {
                return false;
            }

            if (LevelType != state.LevelType)
            {
                return false;
            }

            // A null or empty Scenario accepts any scenario.
            if (!String.IsNullOrEmpty(Scenario) && Scenario != state.Scenario)
            {
                return false;
            }

            if (this.Mission != null)
            {
                // Mission acts as a minimum: with Mission set to 3, a state mission that converts
                // to 5 passes and one that converts to 2 fails.
                if (Convert.ToInt32(state.Mission) < this.Mission.Value)
                {
                    return false;
                }
            }

            return true;
        }
    }

    public class GenericLeaderboard : LeaderboardMatcher
    {
        public String String { get; set; }

        public override void Register(PlayerProfileComponent profile, string leaderboardId)
        {
            this.LeaderboardId = leaderboardId;

            profile.OnGenericAchievement -= Generic;
            profile.OnGenericAchievement += Generic;
        }

        public override void Unregister(PlayerProfileComponent profile)
        {
            profile.OnGenericAchievement -= Generic;
        }

        private void Generic(PlayerProfileComponent profile, String s, uint count=1)
        {
            // Only generic events whose string equals String exactly are counted, and the uint
            // count is cast to int before it is added.
            if (this.String == s)
            {
                this.AddValue(profile, (int)count);
            }
        }
    }

    public class BattleRatingLeaderboard : LeaderboardMatcher
    {
        public override void Register(PlayerProfileComponent profile, string leaderboardId)
        {
            this.LeaderboardId = leaderboardId;
            profile.OnHeroesStatsRefreshed -= PostBattleRatingHandler;
            profile.OnHeroesStatsRefreshed += PostBattleRatingHandler;
        }

        public override void Unregister(PlayerProfileComponent profile)
        {
            profile.OnHeroesStatsRefreshed -= PostBattleRatingHandler;
        }

        private void PostBattleRatingHandler(PlayerProfileComponent profile)
        {
            // The value is overwritten rather than added, so the leaderboard holds the current
            // battle rating; nothing is set until the first stats refresh after Register.
            int value = profile.GetPlayerProfileBattleRating();
            SetValue(profile, value);
        }
    }
}
