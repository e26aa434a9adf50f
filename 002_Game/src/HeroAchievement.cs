/*
 * Counts hero upgrades toward achievements. Power-up, evolve and awaken events from the profile
 * are checked by Matches against the configured action and filters, and a match adds progress to
 * every achievement this matcher feeds. A Goal registration also credits owned awakened copies of
 * HeroID through GoalCompletitionCheck.
 */
namespace Game
{
    using Ixtarex.Engine;
    using System;

    public class HeroAchievement : AchievementMatcher
    {
        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Register(type, achi, profile);
            profile.OnPowerUpHero -= new PlayerProfileComponent.PowerUpHeroDelegate(this.HeroPowerUp);
            profile.OnEvolveHero -= new PlayerProfileComponent.EvolveHeroDelegate(this.HeroEvolve);
            profile.OnAwakenHero -= new PlayerProfileComponent.AwakenHeroDelegate(this.HeroAwaken);
            profile.OnPowerUpHero += new PlayerProfileComponent.PowerUpHeroDelegate(this.HeroPowerUp);
            profile.OnEvolveHero += new PlayerProfileComponent.EvolveHeroDelegate(this.HeroEvolve);
            profile.OnAwakenHero += new PlayerProfileComponent.AwakenHeroDelegate(this.HeroAwaken);
        }

        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Unregister(type, achi, profile);
            // The base only queues the removal, so a count of one means the removed achievement is
            // the last one. Only then are the three handlers detached.
            if (base.RegisteredAchievements.Count == 1)
            {
                profile.OnPowerUpHero -= new PlayerProfileComponent.PowerUpHeroDelegate(this.HeroPowerUp);
                profile.OnEvolveHero -= new PlayerProfileComponent.EvolveHeroDelegate(this.HeroEvolve);
                profile.OnAwakenHero -= new PlayerProfileComponent.AwakenHeroDelegate(this.HeroAwaken);
            }
        }

        private void HeroPowerUp(PlayerProfileComponent profile, HeroDef hero, int numSkillUps, int materialHeroesCount)
        {
            // A SkillUp matcher also counts power-ups that raised at least one skill. Progress
            // grows by one per material hero, so three materials add three steps and zero add
            // none.
            if (this.Matches(HeroAction.PowerUp, profile, hero) || ((numSkillUps != 0) && this.Matches(HeroAction.SkillUp, profile, hero)))
            {
                for (int i = 0; i < materialHeroesCount; i++)
                {
                    this.AddProgress(profile, 1, false);
                }
            }
        }

        private void HeroEvolve(PlayerProfileComponent profile, HeroDef hero, int numSkillUps)
        {
            // An evolve adds a single step and has the same SkillUp alternative.
            if (this.Matches(HeroAction.Evolve, profile, hero) || ((numSkillUps != 0) && this.Matches(HeroAction.SkillUp, profile, hero)))
            {
                this.AddProgress(profile, 1, false);
            }
        }

        private void HeroAwaken(PlayerProfileComponent profile, HeroDef hero)
        {
            if (this.Matches(HeroAction.Awaken, profile, hero))
            {
                this.AddProgress(profile, 1, false);
            }
        }

        /// <summary>
        /// Null or empty filter values are not applied; all of these are also read by reflection in
        /// GetExtraData and RecruitAchievement.
        /// </summary>
        public HeroAction Action { get; set; }

        public Nullable<int> MinStar { get; set; }

        public Nullable<int> NewStar { get; set; }

        public Nullable<Element> Element { get; set; }

        public string Class { get; set; }

        public string HeroID { get; set; }

        /// <summary>
        /// Action must match exactly. MinStar tests the hero data's base star and NewStar the
        /// hero's current star. Class compares the character class name, and HeroID ignores the
        /// "_awk" suffix.
        /// </summary>
        public bool Matches(HeroAction action, PlayerProfileComponent profile, HeroDef hero)
        {
            if (this.Action != action)
            {
                return false;
            }
            HeroData heroData = profile.World.GetGameDatabase().GetHeroData(hero.HeroID);
            if (this.MinStar.HasValue && (heroData.MinStar < this.MinStar.Value))
            {
                return false;
            }
            if (this.NewStar.HasValue && (hero.Star < this.NewStar.Value))
            {
                return false;
            }
            if (this.Element.HasValue && (heroData.Element != this.Element.Value))
            {
                return false;
            }
            if (!string.IsNullOrEmpty(this.Class) && (heroData.CharacterClass.ToString() != this.Class))
            {
                return false;
            }
            if (!string.IsNullOrEmpty(this.HeroID) && (heroData.HeroID.Replace("_awk", string.Empty) != this.HeroID))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// After the base flush, adds one step per owned hero that passes Matches with this
        /// matcher's own Action and whose id is exactly HeroID followed by "_awk", so only awakened
        /// copies count.
        /// </summary>
        protected override void GoalCompletitionCheck(PlayerProfileComponent profile)
        {
            base.GoalCompletitionCheck(profile);
            foreach (HeroDef hero in profile.Heroes)
            {
                if (this.Matches(this.Action, profile, hero) && (hero.HeroID == string.Format("{0}_awk", this.HeroID)))
                {
                    base.AddProgress(profile, 1, false);
                }
            }
        }

        public enum HeroAction
        {
            Evolve,
            PowerUp,
            Awaken,
            SkillUp
        }
    }
}
