/*
 * Sets achievement progress to the number of owned heroes that pass the filters. Register applies
 * CountMatch at once for non-Goal types. Each later hero addition rewrites the count for every
 * achievement this matcher feeds, so progress tracks the roster as an absolute value.
 */
namespace Game
{
    using Ixtarex.Engine;
    using System;

    public class OwnHeroAchievement : AchievementMatcher
    {
        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Register(type, achi, profile);
            profile.OnAddHero -= new PlayerProfileComponent.AddHeroDelegate(this.AddHero);
            profile.OnAddHero += new PlayerProfileComponent.AddHeroDelegate(this.AddHero);
            // The pair is still only queued at this point, so the five-argument SetProgress
            // targets this achievement directly. Goal types are left to GoalCompletitionCheck.
            if (type != AchievementType.Goal)
            {
                base.SetProgress(profile, this.CountMatch(profile), achi, type, false);
            }
        }

        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Unregister(type, achi, profile);
            if (base.RegisteredAchievements.Count == 1)
            {
                profile.OnAddHero -= new PlayerProfileComponent.AddHeroDelegate(this.AddHero);
            }
        }

        private void AddHero(PlayerProfileComponent profile, HeroDef hero)
        {
            base.SetProgress(profile, this.CountMatch(profile));
        }

        public Nullable<Element> Element { get; set; }

        public Nullable<int> Count { get; set; }
        public Nullable<int> MinLevel { get; set; }
        public Nullable<int> MinStar { get; set; }
        public string HeroID { get; set; }

        /// <summary>
        /// Unset filters pass. HeroID is compared with the "_awk" suffix removed, so a hero and its
        /// awakened copy both count.
        /// </summary>
        public uint CountMatch(PlayerProfileComponent profile)
        {
            GameDatabase gameDatabase = profile.World.GetGameDatabase();
            uint num = 0;
            foreach (HeroDef hero in profile.Heroes)
            {
                HeroData heroData = gameDatabase.GetHeroData(hero.HeroID);
                if (this.Element.HasValue && (heroData.Element != this.Element.Value))
                {
                    continue;
                }
                if (this.MinLevel.HasValue && (hero.Level < this.MinLevel.Value))
                {
                    continue;
                }
                if (this.MinStar.HasValue && (hero.Star < this.MinStar.Value))
                {
                    continue;
                }
                if (!string.IsNullOrEmpty(this.HeroID) && (heroData.HeroID.Replace("_awk", string.Empty) != this.HeroID))
                {
                    continue;
                }
                num++;
            }
            return num;
        }

        /// <summary>
        /// Adds one step to every registered achievement when at least one owned hero passes
        /// CountMatch, however many match.
        /// </summary>
        protected override void GoalCompletitionCheck(PlayerProfileComponent profile)
        {
            base.GoalCompletitionCheck(profile);
            if (this.CountMatch(profile) > 0)
            {
                base.AddProgress(profile, 1, false);
            }
        }
    }
}
