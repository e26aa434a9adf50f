/*
 * Defines achievement matchers that each listen to one kind of player, mission or clan event and
 * turn matching events into progress through the base AchievementMatcher's AddProgress and
 * SetProgress. Register subscribes the handler, first removing it so a repeated Register leaves
 * one subscription, and some matchers also seed progress from the profile's current state.
 * Unregister runs the base call first and then detaches the profile-level handler only when
 * RegisteredAchievements.Count is exactly 1. Handlers pass each event through a Matches filter
 * built from the matcher's configured properties, where optional properties left null or empty
 * usually impose no restriction. Clan matchers wait asynchronously for the player's
 * GameClanComponent before subscribing, and MultiAchievement adds progress once every tracked
 * sub-achievement reports completion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;

namespace Game
{
    /// <summary>
    /// Adds one step for each hero that OnAddHero reports, because Matches returns true for every
    /// hero.
    /// </summary>
    public class AddHeroAchievement : AchievementMatcher
    {
        public Element? Element { get; set; }
        public int? MinStar { get; set; }

        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Register(type, achi, profile);

            // Removing before adding keeps exactly one subscription when Register runs again on
            // the same profile, since an event would otherwise call AddHero twice per hero.
            profile.OnAddHero -= AddHero;
            profile.OnAddHero += AddHero;
        }

        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Unregister(type, achi, profile);
            // Detaching depends on RegisteredAchievements.Count being exactly 1 after
            // base.Unregister has run; any other count leaves OnAddHero subscribed.
            if (RegisteredAchievements.Count == 1)
            {
                profile.OnAddHero -= AddHero;
            }
        }

        void AddHero(PlayerProfileComponent profile, HeroDef hero)
        {
            if(Matches(profile, hero))
                AddProgress(profile, 1);
        }

        public bool Matches(PlayerProfileComponent profile, HeroDef hero)
        {
            return true;
        }
    }
    /// <summary>
    /// Adds one step per summon whose hero data passes the Element, MinStar and HeroID filters;
    /// each filter applies only when it is set.
    /// </summary>
    public class SummonAchievement : AchievementMatcher
    {
        public Element? Element { get; set; }
        public int? MinStar { get; set; }
        public string HeroID { get; set; }

        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Register(type, achi, profile);

            profile.OnSummonChampion -= SummonHero;
            profile.OnSummonChampion += SummonHero;
        }

        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Unregister(type, achi, profile);
            if (RegisteredAchievements.Count == 1)
            {
                profile.OnSummonChampion -= SummonHero;
            }
        }

        void SummonHero(PlayerProfileComponent profile, HeroReward reward)
        {
            if(Matches(profile, reward))
                AddProgress(profile, 1);
        }

        public bool Matches(PlayerProfileComponent profile, HeroReward reward)
        {
            var data = profile.World.GetGameDatabase().GetHeroData(reward.Id);
            // A reward whose Id has no hero data in the game database never counts.
            if (data == null) return false;

            if (Element != null && data.Element != Element) return false;
            // MinStar is a lower bound on the hero data's MinStar: data with 3 fails a MinStar of
            // 4 but passes a MinStar of 3.
            if (MinStar != null && data.MinStar < MinStar) return false;

            // Every "_awk" substring is removed from the data's ID before comparing, so HeroID
            // must be configured without it; for example, data ID "x_awk" matches a HeroID of "x".
            if (!string.IsNullOrEmpty(HeroID) && data.HeroID.Replace("_awk", string.Empty) != HeroID) 
                return false;

            return true;
        }
    }
    /// <summary>
    /// Every black market purchase adds one step, because Matches accepts any slot.
    /// </summary>
    public class BuyBlackMarketItemAchievement : AchievementMatcher
    {
        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Register(type, achi, profile);

            profile.OnBuyBlackMarketItem -= BuyBlackMarketItem;
            profile.OnBuyBlackMarketItem += BuyBlackMarketItem;
        }
        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Unregister(type, achi, profile);
            if (RegisteredAchievements.Count == 1)
            {
                profile.OnBuyBlackMarketItem -= BuyBlackMarketItem;
            }
        }

        void BuyBlackMarketItem(PlayerProfileComponent profile, BlackMarketSlot slot)
        {
            if (Matches(profile, slot))
                AddProgress(profile, 1);
        }

        public bool Matches(PlayerProfileComponent profile, BlackMarketSlot slot)
        {
            return true;
        }
    }
    public class BuyItemFromShopAchievement : AchievementMatcher
    {
        /// <summary>
        /// The empty default matters because Matches uses plain equality: an unset TabName matches
        /// only events whose tabName is also empty, and a null tabName never matches it.
        /// </summary>
        public string TabName { get; set; } = string.Empty;

        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Register(type, achi, profile);

            profile.OnBuyItemFromShop -= BuyItemFromShop;
            profile.OnBuyItemFromShop += BuyItemFromShop;
        }
        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Unregister(type, achi, profile);
            if (RegisteredAchievements.Count == 1)
            {
                profile.OnBuyItemFromShop -= BuyItemFromShop;
            }
        }

        void BuyItemFromShop(PlayerProfileComponent profile, string tabName)
        {
            if(Matches(profile, tabName))
                AddProgress(profile, 1);
        }

        public bool Matches(PlayerProfileComponent profile, string tabName)
        {
            return TabName == tabName;
        }
    }
    public class JoinClanAchievement : AchievementMatcher
    {
        /// <summary>
        /// Holds the profile from the most recent Register. The async listener and JoinClan read
        /// it, and each Register overwrites it.
        /// </summary>
        PlayerProfileComponent playerProfile;
        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Register(type, achi, profile);

            playerProfile = profile;
            // Starts the clan subscription without awaiting it, so Register returns before the
            // clan component's handlers are attached.
            ListenOnClanComponentReady(type, achi).FireAndForgetTask();
        }
        async Task ListenOnClanComponentReady(AchievementType type, AchievementData achi)
        {
            // Waits for the player's clan component under the world's cancellation token. A null
            // result ends the method with no clan handlers attached and no progress added.
            var gameClanComponent = await playerProfile.World.Clan.GetUserComponentAsync<GameClanComponent>(playerProfile.FedId, playerProfile.World.CancellationToken);
            if (gameClanComponent == null)
                return;

            gameClanComponent.JoinClanEvent -= JoinClan;
            gameClanComponent.JoinClanEvent += JoinClan;

            gameClanComponent.ClanReloaded += ClanCmp_ClanReloaded;

            // A player who is already in a clan when registration happens gets one step at once,
            // through the AddProgress overload that names achi and type.
            if (gameClanComponent.HasClan)
            {
                AddProgress(playerProfile, 1, achi, type);
            }
        }

        /// <summary>
        /// A reload that delivers a clan counts as a join, and the null data is passed as the event
        /// data that JoinClan ignores. A reload with no clan adds nothing.
        /// </summary>
        void ClanCmp_ClanReloaded(ClanComponent sender, Clan data)
        {
            if (data != null)
            {
                JoinClan(sender, null);
            }
        }

        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Unregister(type, achi, profile);

            // Uses the synchronous lookup; when it returns null, neither clan handler is detached.
            GameClanComponent gameClanComponent = profile.World.Clan.GetUserComponent<GameClanComponent>(profile.FedId);
            if (gameClanComponent != null)
            {
                if (RegisteredAchievements.Count == 1)
                {
                    gameClanComponent.JoinClanEvent -= JoinClan;
                }
                // ClanReloaded is removed whatever the registration count is, unlike JoinClanEvent
                // just above.
                gameClanComponent.ClanReloaded -= ClanCmp_ClanReloaded;
            }
        }

        /// <summary>
        /// Ignores both arguments and credits the stored playerProfile, so nothing is added until
        /// Register has set that field.
        /// </summary>
        void JoinClan(object clanCmp, GameClanComponent.JoinClanEventData data)
        {
            if (playerProfile != null)
                AddProgress(playerProfile, 1);
        }
    }
    public class SendClanGiftAchievement : AchievementMatcher
    {
        PlayerProfileComponent playerProfile;
        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Register(type, achi, profile);

            playerProfile = profile;
            ListenOnClanComponentReady(type, achi).FireAndForgetTask();
        }
        async Task ListenOnClanComponentReady(AchievementType type, AchievementData achi)
        {
            var gameClanComponent = await playerProfile.World.Clan.GetUserComponentAsync<GameClanComponent>(playerProfile.FedId, playerProfile.World.CancellationToken);
            if (gameClanComponent == null)
                return;

            gameClanComponent.SendGiftEvent -= SendGift;
            gameClanComponent.SendGiftEvent += SendGift;

            // LastSentGift must equal the server date with no time part. A gift already sent
            // earlier today therefore credits one step at registration.
            if (playerProfile.LastSentGift == playerProfile.GetServerTime().Date)
            {
                AddProgress(playerProfile, 1, achi, type);
            }
        }
        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Unregister(type, achi, profile);

            GameClanComponent gameClanComponent = profile.World.Clan.GetUserComponent<GameClanComponent>(profile.FedId);
            if (gameClanComponent != null)
            {
                if (RegisteredAchievements.Count == 1)
                {
                    gameClanComponent.SendGiftEvent -= SendGift;
                }
            }
        }
        /// <summary>
        /// Looks up the profile from the sender's FedId instead of using the stored field. A sender
        /// that is not a GameClanComponent, or one with no loaded profile, adds nothing.
        /// </summary>
        void SendGift(object clanCmp, EventArgs args)
        {
            GameClanComponent gameClanComponent = clanCmp as GameClanComponent;
            if (gameClanComponent != null)
            {
                PlayerProfileComponent profile = gameClanComponent.World.GetProfileComponent(gameClanComponent.FedId);
                if (profile != null)
                {
                    AddProgress(profile, 1);
                }
            }
        }
    }
    /// <summary>
    /// Works the same way as SendClanGiftAchievement, driven by CheckInEvent and the profile's
    /// LastClanCheckIn date.
    /// </summary>
    public class CheckInClanAchievement : AchievementMatcher
    {
        PlayerProfileComponent playerProfile;
        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Register(type, achi, profile);

            playerProfile = profile;
            ListenOnClanComponentReady(type, achi).FireAndForgetTask();
        }
        async Task ListenOnClanComponentReady(AchievementType type, AchievementData achi)
        {
            var gameClanComponent = await playerProfile.World.Clan.GetUserComponentAsync<GameClanComponent>(playerProfile.FedId, playerProfile.World.CancellationToken);
            if (gameClanComponent == null)
                return;

            gameClanComponent.CheckInEvent -= CheckIn;
            gameClanComponent.CheckInEvent += CheckIn;

            // A check-in made earlier on the current server day counts once at registration. For
            // that, LastClanCheckIn must hold a date with no time part.
            if (playerProfile.LastClanCheckIn == playerProfile.GetServerTime().Date)
            {
                AddProgress(playerProfile, 1, achi, type);
            }
        }
        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Unregister(type, achi, profile);

            GameClanComponent gameClanComponent = profile.World.Clan.GetUserComponent<GameClanComponent>(profile.FedId);
            if (gameClanComponent != null)
            {
                if (RegisteredAchievements.Count == 1)
                {
                    gameClanComponent.CheckInEvent -= CheckIn;
                }
            }
        }
        /// <summary>
        /// Resolves the profile through the sender's World and FedId. Both the type check and the
        /// profile lookup must succeed before one step is added.
        /// </summary>
        void CheckIn(object clanCmp, EventArgs args)
        {
            GameClanComponent gameClanComponent = clanCmp as GameClanComponent;
            if (gameClanComponent != null)
            {
                PlayerProfileComponent profile = gameClanComponent.World.GetProfileComponent(gameClanComponent.FedId);
                if (profile != null)
                {
                    AddProgress(profile, 1);
                }
            }
        }
    }
    /// <summary>
    /// Counts an ended mission whose ActionAchievements map holds AchievementId with a value equal
    /// to BuffId. The mission's win or loss status plays no part.
    /// </summary>
    public class ActionAchievement : AchievementMatcher
    {
        public string AchievementId { get; set; }
        public string BuffId { get; set; }
        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Register(type, achi, profile);

            profile.OnEndMission -= EndMission;
            profile.OnEndMission += EndMission;
        }
        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Unregister(type, achi, profile);
            if (RegisteredAchievements.Count == 1)
            {
                profile.OnEndMission -= EndMission;
            }
        }

        public void EndMission(PlayerProfileComponent profile, MissionState state, List<LevelRewardData> rewards, MissionResult.Status status, bool useSpeedStone = false)
        {
           // Null ActionAchievements is ruled out before Matches, because Matches reads the map
           // directly. Runs ended with a speed stone never count.
           if (state.ActionAchievements != null && Matches(profile, state) && !useSpeedStone)
            {
                AddProgress(profile, 1);
            }
        }

        public bool Matches(PlayerProfileComponent profile, MissionState state)
        {
            string BuffIdInMission;
            // A missing AchievementId key rejects the mission. When the key is present, the stored
            // value must equal BuffId by string equality, so a null BuffId matches only a null
            // stored value.
            if (!state.ActionAchievements.TryGetValue(AchievementId, out BuffIdInMission))
            {
                return false;
            }

            if(BuffId != BuffIdInMission)
            {
                return false;
            }

            return true;
        }
    }
    /// <summary>
    /// Counts won missions that fit the configured level type, mission, scenario and difficulty,
    /// and optionally a team rule built around HeroID.
    /// </summary>
    public class MissionAchievement : AchievementMatcher
    {
        public LevelType LevelType { get; set; }
        public string Mission { get; set; }
        public string Scenario { get; set; }
        public Difficulty? Difficulty { get; set; }
        public string HeroID { get; set; }
        public int? MaxStarOtherMembers { get; set; }

        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Register(type, achi, profile);

            profile.OnEndMission -= EndMission;
            profile.OnEndMission += EndMission;
            // For Challenge achievements, a mission the profile has already completed credits one
            // step as soon as the achievement is registered.
            if(type == AchievementType.Challenge && AlreadyCompletedMission(profile))
            {
                AddProgress(profile, 1, achi, type);
                return;
            }
        }
        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Unregister(type, achi, profile);
            if (RegisteredAchievements.Count == 1)
            {
                profile.OnEndMission -= EndMission;
            }
        }

        public void EndMission(PlayerProfileComponent profile, MissionState state, List<LevelRewardData> rewards, MissionResult.Status status, bool useSpeedStone = false)
        {
            // Only wins count, and a win ended with a speed stone does not.
            if (state != null && status == MissionResult.Status.Win  && Matches(profile, state) && !useSpeedStone)
            {
                AddProgress(profile, 1);
            }
        }

        /// <summary>
        /// LevelType, Mission and Scenario must all be exactly equal here. A null difficulty
        /// argument accepts any configured Difficulty; otherwise the two must be equal.
        /// </summary>
        void RecruitCompleteMission(PlayerProfileComponent profile, LevelType levelType, string mission, string scenario, Difficulty? difficulty)
        {
            if (this.LevelType == levelType && this.Mission == mission
                && this.Scenario == scenario && (difficulty == null || this.Difficulty == difficulty))
            {
                AddProgress(profile, 1);
            }
        }

        public bool Matches(PlayerProfileComponent profile, MissionState state)
        {
            // LevelType must always match, whereas Mission, Scenario and Difficulty restrict only
            // when they are set.
            if (this.LevelType != state.LevelType) return false;
            if (!string.IsNullOrEmpty(Mission) && Mission != state.Mission) return false;
            if (!string.IsNullOrEmpty(Scenario) && Scenario != state.Scenario) return false;

            if(this.Difficulty != null && this.Difficulty != state.Difficulty) return false;

            // With HeroID set, the win counts only if the team has more than one hero and includes
            // HeroID. Every other member must also be below MaxStarOtherMembers. For
            // example, with MaxStarOtherMembers 3, a team of HeroID plus a 4-star hero is
            // rejected.
            if (!string.IsNullOrEmpty(HeroID))
            {
                var currentTeamInfo = new List<HeroDef>();
                // When the profile has no heroes, the team list stays empty, and the size check
                // below then rejects the mission.
                if(profile.Heroes.Count() > 0)
                {
                    // Each team member ID is resolved to a HeroDef through the profile, in team
                    // order.
                    state.CurrentTeam.ForEach(x => currentTeamInfo.Add(profile.GetHero(x)));
                }

                // If MaxStarOtherMembers is null, the star comparison is always false, so only the
                // team size and a missing HeroID can reject.
                if (currentTeamInfo.Count() <= 1 || (!currentTeamInfo.Any(h => h.HeroID.Replace("_awk", string.Empty) == this.HeroID)
                    || currentTeamInfo.Any(o => {
                        if (o.HeroID.Replace("_awk", string.Empty) != this.HeroID)
                            return o.Star >= MaxStarOtherMembers;
                        else
                            return false;
                    })))
                {
                    return false;
                }
            }
            
            return true;
        }

        /// <summary>
        /// Requires the level type to be unlocked. Dungeon and ChampionEvent also need today's
        /// active scenario list to be non-empty, or to contain Scenario when it is set.
        /// </summary>
        public override bool IsEnable(World world, PlayerProfileComponent profile)
        {
            if (!profile.IsLevelTypeUnlocked(this.LevelType)) return false;
            if(LevelType == LevelType.Dungeon)
            {
                List<int> activeDungeonMissions = world.GetGlobalComponent<MissionComponent>().GetTodayActiveDungeonScenario(profile);
                if(string.IsNullOrEmpty(this.Scenario))
                {
                    return activeDungeonMissions.Count != 0;
                }
                else
                {
                    // Scenario must be a numeric string here, because Convert.ToInt32 throws a
                    // FormatException otherwise. For example, Scenario "7" enables the achievement
                    // only when 7 is in today's list.
                    return activeDungeonMissions.Contains(Convert.ToInt32(Scenario));
                }
            }
            else if(LevelType == LevelType.ChampionEvent)
            {
                List<int> activeChampionMissions = world.GetGlobalComponent<MissionComponent>().GetTodayActiveChampionEventScenario(profile);
                if (string.IsNullOrEmpty(this.Scenario))
                {
                    return activeChampionMissions.Count != 0;
                }
                else
                {
                    return activeChampionMissions.Contains(Convert.ToInt32(Scenario));
                }
            }
            return true;
        }

        bool AlreadyCompletedMission(PlayerProfileComponent profile)
        {
            // When Difficulty is unset, completion is checked on Normal.
            Difficulty difficulty = this.Difficulty != null ? (Difficulty)this.Difficulty : Game.Difficulty.Normal;
            return profile.IsMissionCompleted(this.LevelType, this.Scenario, this.Mission, difficulty);
        }

        /// <summary>
        /// After the base check runs, a mission that is already completed adds one step.
        /// </summary>
        protected override void GoalCompletitionCheck(PlayerProfileComponent profile)
        {
            base.GoalCompletitionCheck(profile);
            if (AlreadyCompletedMission(profile))
            {
                AddProgress(profile, 1);
            }
        }
    }
    /// <summary>
    /// Counts every ended mission, whether won or lost, that fits the level filters and whose team
    /// satisfies the optional Class, leader-skill and Element conditions.
    /// </summary>
    public class MissionAttemptAchievement : AchievementMatcher
    {
        public LevelType LevelType { get; set; }
        public string Mission { get; set; }
        public string Scenario { get; set; }
        public Difficulty? Difficulty { get; set; }

        public string Class { get; set; }
        public bool? HasLeaderSkill { get; set; }
        public Element? Element { get; set; }

        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Register(type, achi, profile);

            profile.OnEndMission -= EndMission;
            profile.OnEndMission += EndMission;
        }
        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Unregister(type, achi, profile);
            if (RegisteredAchievements.Count == 1)
            {
                profile.OnEndMission -= EndMission;
            }
        }

        public void EndMission(PlayerProfileComponent profile, MissionState state, List<LevelRewardData> rewards, MissionResult.Status status, bool useSpeedStone = false)
        {
            // Runs ended with a speed stone are skipped; there is no status check.
            if (Matches(profile, state) && !useSpeedStone)
            {
                AddProgress(profile, 1);
            }
        }

        public bool Matches(PlayerProfileComponent profile, MissionState state)
        {
            if (this.LevelType != state.LevelType) return false;
            if (!string.IsNullOrEmpty(Mission) && Mission != state.Mission) return false;
            if (!string.IsNullOrEmpty(Scenario) && Scenario != state.Scenario) return false;
            if (this.Difficulty != null && this.Difficulty != state.Difficulty) return false;

            var database = profile.World.GetGameDatabase();

            // Starts as not done only when HasLeaderSkill is true, so a false or null value
            // imposes nothing.
            bool leaderSkillDone = !(HasLeaderSkill != null && HasLeaderSkill == true);
            bool classDone = string.IsNullOrEmpty(Class);
            bool elementDone = Element == null;

            // Any team member can satisfy each condition on its own. For example, one hero can
            // supply the Class and another the Element. The loop returns early once all three
            // conditions are satisfied.
            foreach (var heroId in state.CurrentTeam)
            {
                if (leaderSkillDone && classDone && elementDone) return true;

                var hero = profile.GetHero(heroId);
                HeroData heroData = database.GetHeroData(hero?.HeroID);
                // Team members that are missing from the profile or from the database are skipped
                // and satisfy nothing.
                if (heroData == null) continue;
                
                if (!leaderSkillDone)
                {
                    if (heroData.LeaderTraitStat != null) leaderSkillDone = true;
                }
                if (!classDone)
                {
                    // Class is compared with the enum's ToString name, so it must be spelled
                    // exactly like the enum member.
                    if (heroData.CharacterClass.ToString() == Class) classDone = true;
                }
                if (!elementDone)
                {
                    if (heroData.Element == Element) elementDone = true;
                }
            }

            // With an empty team, the result depends only on the starting flags, so it passes only
            // when no hero condition is set.
            return leaderSkillDone && classDone && elementDone;
        }

        /// <summary>
        /// Applies the same unlock and daily-scenario gating as MissionAchievement.IsEnable,
        /// including the requirement that Scenario be numeric.
        /// </summary>
        public override bool IsEnable(World world, PlayerProfileComponent profile)
        {
            if (!profile.IsLevelTypeUnlocked(this.LevelType)) return false;
            if(LevelType == LevelType.Dungeon)
            {
                List<int> activeDungeonMissions = world.GetGlobalComponent<MissionComponent>().GetTodayActiveDungeonScenario(profile);
                if(string.IsNullOrEmpty(this.Scenario))
                {
                    return activeDungeonMissions.Count != 0;
                }
                else
                {
                    return activeDungeonMissions.Contains(Convert.ToInt32(Scenario));
                }
            }
            else if(LevelType == LevelType.ChampionEvent)
            {
                List<int> activeChampionMissions = world.GetGlobalComponent<MissionComponent>().GetTodayActiveChampionEventScenario(profile);
                if (string.IsNullOrEmpty(this.Scenario))
                {
                    return activeChampionMissions.Count != 0;
                }
                else
                {
                    return activeChampionMissions.Contains(Convert.ToInt32(Scenario));
                }
            }
            return true;
        }
    }
    /// <summary>
    /// Progress tracks the player's level as an absolute value instead of counting events.
    /// </summary>
    public class LevelUpAchievement : AchievementMatcher
    {
        public int? TargetLevel { get; set; }

        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Register(type, achi, profile);

            profile.OnPlayerLevelUp -= PlayerLevelUp;
            profile.OnPlayerLevelUp += PlayerLevelUp;

            // Sets progress rather than adding to it, so a level 12 player starts at 12 the moment
            // the achievement is registered.
            SetProgress(profile, (uint)profile.GetPlayerLevel(), achi, type);
        }
        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Unregister(type, achi, profile);
            if (RegisteredAchievements.Count == 1)
            {
                profile.OnPlayerLevelUp -= PlayerLevelUp;
            }
        }

        void PlayerLevelUp(object sender, PlayerLevelUpEventArgs args)
        {
            var profile = (PlayerProfileComponent)sender;
            // Each level-up overwrites progress with the new level. A jump from 5 to 8 therefore
            // sets 8 directly.
            SetProgress(profile, (uint)args.NewLevel);
        }
    }
    public class HeroLevelUpAchievement : AchievementMatcher
    {
        public int? TargetLevel { get; set; }
        public string HeroID { get; set; }

        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Register(type, achi, profile);

            profile.OnHeroLevelUp -= HeroLevelUp;
            profile.OnHeroLevelUp += HeroLevelUp;
        }
        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Unregister(type, achi, profile);
            if (RegisteredAchievements.Count == 1)
            {
                profile.OnHeroLevelUp -= HeroLevelUp;
            }
        }

        /// <summary>
        /// The sender must be the PlayerProfileComponent, because it is cast without a check.
        /// </summary>
        void HeroLevelUp(object sender, HeroLevelUpEventArgs args)
        {
            var profile = (PlayerProfileComponent)sender;
            if (Matches(profile, args.Hero, args.OldLevel, args.NewLevel))
                AddProgress(profile, 1);
        }

        /// <summary>
        /// A null TargetLevel accepts every hero before HeroID is checked. Otherwise the hero
        /// passes once newLevel reaches TargetLevel - 1; for example, TargetLevel 10 accepts
        /// newLevel 9 and above. The oldLevel argument plays no part in the result.
        /// </summary>
        bool Matches(PlayerProfileComponent profile, HeroDef hero, int oldLevel, int newLevel)
        {
            if(TargetLevel == null)
                return true;

            if (!string.IsNullOrEmpty(HeroID) && hero.HeroID.Replace("_awk", string.Empty) != HeroID) return false;

            return ((TargetLevel - 1) <= newLevel);
        }

        /// <summary>
        /// Each hero the profile already has that passes Matches adds one step, with its current
        /// level passed as both old and new level.
        /// </summary>
        protected override void GoalCompletitionCheck(PlayerProfileComponent profile)
        {
            base.GoalCompletitionCheck(profile);
            foreach (var hero in profile.Heroes)
            {
                if (Matches(profile, hero, hero.Level, hero.Level))
                    AddProgress(profile, 1);
            }
        }
    }
    /// <summary>
    /// Completes when every sub-achievement with a state is completed, listening to the sub
    /// matchers' completion events.
    /// </summary>
    public class MultiAchievement : AchievementMatcher
    {
        public List<AchievementData> SubAchievements { get; set; } = new List<AchievementData>();

        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            // Initializes the sub-achievements into the profile's sub section before
            // base.Register. The loop below reads their states through GetAchievement, so the
            // initialization has to come first.
            profile.World.GetGlobalComponent<AchievementComponent>().Initialize(profile, SubAchievements,
                profile.AchievementSection.SubAchievements, AchievementType.Sub);

            base.Register(type, achi, profile);

            foreach (var x in SubAchievements)
            {
                var state = profile.AchievementSection.GetAchievement(AchievementType.Sub, x.Id);
                // Listens only to active sub-achievements that have a matcher. GetAchievement must
                // return a state for every sub Id at this point.
                if (state.Active && x.Matcher != null)
                {
                    x.Matcher.AchievementCompletedEvent -= OnAchievementCompleted;
                    x.Matcher.AchievementCompletedEvent += OnAchievementCompleted;
                }
            }
        }

        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Unregister(type, achi, profile);
            if (RegisteredAchievements.Count == 1)
            {
                ClearListener();
            }
        }

        /// <summary>
        /// Ignores its arguments and re-checks every sub-achievement. A sub with no state does not
        /// block completion. On completion it adds one step and detaches from all subs.
        /// </summary>
        public void OnAchievementCompleted(PlayerProfileComponent profile, AchievementData data, AchievementType type)
        {
            bool completed = true;
            foreach (var x in SubAchievements)
            {
                var subAchievement = profile.AchievementSection.GetAchievement(AchievementType.Sub, x.Id);
                if (subAchievement != null)
                {
                    completed &= subAchievement.Completed;
                }
            }
            if (completed)
            {
                AddProgress(profile, 1);
                ClearListener();
            }
        }

        /// <summary>
        /// Removes OnAchievementCompleted from every sub matcher, active or not. Removing a handler
        /// that was never added has no effect.
        /// </summary>
        void ClearListener()
        {
            foreach (var x in SubAchievements)
            {
                if (x.Matcher != null)
                {
                    x.Matcher.AchievementCompletedEvent -= OnAchievementCompleted;
                }
            }
        }
    }
    /// <summary>
    /// Tracks how many distinct heroes in the collection match Element and MinStar, seeded at
    /// registration and raised as new heroes arrive.
    /// </summary>
    public class CollectionAchievement : AchievementMatcher
    {
        public Element? Element { get; set; }
        public int? MinStar { get; set; }

        public override void Register(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Register(type, achi, profile);

            profile.OnAcquireNewHero -= AcquireNewHero;
            profile.OnAcquireNewHero += AcquireNewHero;

            // Seeds progress with the current match count, so heroes collected before registration
            // are included.
            SetProgress(profile, CountMatch(profile), achi, type);
        }

        public override void Unregister(AchievementType type, AchievementData achi, PlayerProfileComponent profile)
        {
            base.Unregister(type, achi, profile);
            if (RegisteredAchievements.Count == 1)
            {
                profile.OnAcquireNewHero -= AcquireNewHero;
            }
        }

        /// <summary>
        /// Each newly acquired hero that matches adds one step on top of the seeded count.
        /// </summary>
        public void AcquireNewHero(PlayerProfileComponent profile, string heroId)
        {
            if(Matches(profile, heroId))
                AddProgress(profile, 1);
        }

        public uint CountMatch(PlayerProfileComponent profile)
        {
            // With Element null, the whole collection size is returned without applying MinStar. A
            // null profile or collection gives 0. For example, 5 heroes, Element null and MinStar
            // 4 give 5.
            if (Element == null || profile?.HeroCollection == null)
                return (uint)(profile?.HeroCollection?.Count ?? 0);

            uint count = 0;
            foreach(var hero in profile.HeroCollection)
            {
                if(Matches(profile, hero.Key))
                {
                    count++;
                }
            }

            return count;
        }

        public bool Matches(PlayerProfileComponent profile, string heroId)
        {
            var heroDef = profile.World.GetGameDatabase().GetHeroData(heroId);
            // Element must match exactly, and MinStar is a lower bound on the hero data's MinStar.
            if (Element != null && heroDef.Element != Element) return false;
            if (MinStar != null && heroDef.MinStar < MinStar) return false;

            return true;
        }
    }
}
