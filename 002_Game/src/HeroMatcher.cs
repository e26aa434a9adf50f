/*
 * Counts hero additions while the roster meets a threshold. Each hero added to the profile reruns
 * Matches over all owned heroes, and if it holds, every achievement this matcher feeds gains one
 * step.
 */
namespace Game
{
    using Ixtarex.Engine;
    using System;

    public class HeroMatcher : AchievementMatcher
    {
        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Register(type, achi, profile);
            profile.OnAddHero -= new PlayerProfileComponent.AddHeroDelegate(this.AddHero);
            profile.OnAddHero += new PlayerProfileComponent.AddHeroDelegate(this.AddHero);
        }

        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Unregister(type, achi, profile);
            // The base only queues the removal, so the handler is detached when the count that
            // includes the removed achievement is one.
            if (base.RegisteredAchievements.Count == 1)
            {
                profile.OnAddHero -= new PlayerProfileComponent.AddHeroDelegate(this.AddHero);
            }
        }

        private void AddHero(PlayerProfileComponent profile, HeroDef hero)
        {
            if (this.Matches(profile))
            {
                this.AddProgress(profile, 1, false);
            }
        }

        public Nullable<Element> Element { get; set; }

        public Nullable<int> Count { get; set; }

        public Nullable<int> MinLevel { get; set; }

        public Nullable<int> MinStar { get; set; }

        /// <summary>
        /// Counts the heroes that pass every set filter among Element, MinLevel and MinStar. With
        /// Count set, the tally must reach it, so Count 3 needs three matching heroes; without
        /// Count, one matching hero is enough.
        /// </summary>
        public override bool Matches(PlayerProfileComponent profile)
        {
            int num = 0;
            foreach (HeroDef hero in profile.Heroes)
            {
                HeroData heroData = profile.World.GetGameDatabase().GetHeroData(hero.HeroID);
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
                num++;
            }
            return (this.Count.HasValue ? (num >= this.Count.Value) : (num > 0));
        }
    }
}
