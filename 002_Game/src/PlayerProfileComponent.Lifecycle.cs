/*
 * Keeps a player profile in step with the world over its lifetime and answers queries about
 * time-limited events, social chests and player boosts. OnCreate caches the global components,
 * OnStart refreshes item and currency limits and recalculates stats, and OnPostStart recomputes
 * gear and hero stats outside the action phase. OnInit does the per-login work: it prunes boosts,
 * fills in null lists, records login times, subscribes to CRM, inbox and IAP events, and on the
 * server applies data migrations and unlocks. OnUpdate and OnConstantUpdate then advance boosts,
 * tower seasons, client energy and due time-limited events each tick. Many branches split on
 * server versus client and offline play.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Threading.Tasks;
using System.Threading;
using System.Runtime.CompilerServices;

using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
    public partial class PlayerProfileComponent : MainProfileComponent
    {
        public static int GW_FakeStatusValue { get; set; }= -1;


        /// <summary>
        /// Falls back to DateTime.MaxValue when no matching event is active, so a caller comparing
        /// the result against the current time treats "no event" as never ending.
        /// </summary>
        public DateTime GetActiveTLEBoostEventEndDate(PlayerStats.Type type, int percent)
        {
            return GetActiveTLEBoostEvent(type, percent)?.EndDate ?? DateTime.MaxValue;
        }

        public bool HasActiveTLESoftCurrencyBoostEvent()
        {
            return GetActiveTLEBoostEvent(Game.PlayerStats.Type.SoftCurrencyBoost) != null;
        }

        /// <summary>
        /// Returns the Id of the active boost event for one of the four supported stat types, or an
        /// empty string for any other type or when none is active. When isGacha is true, the loop
        /// below overwrites that result with the Id of the last in-progress
        /// TimeLimitedExclusiveSummon in enumeration order. The boost Id survives only when no
        /// summon is in progress.
        /// </summary>
        public string GetCurrentTLEBoostActif(PlayerStats.Type type, bool isGacha = false)
        {
            var boostActif = "";
            if (type == Game.PlayerStats.Type.SoftCurrencyBoost && HasActiveTLESoftCurrencyBoostEvent())
            {
                boostActif = GetActiveTLEBoostEvent(Game.PlayerStats.Type.SoftCurrencyBoost).Id;
            }
            else if (type == Game.PlayerStats.Type.XPBoost && HasActiveTLEXPBoostEvent())
            {
                boostActif = GetActiveTLEBoostEvent(Game.PlayerStats.Type.XPBoost).Id;
            }
            else if (type == Game.PlayerStats.Type.PvpBoost && HasActiveTLEPVPBoostEvent())
            {
                boostActif = GetActiveTLEBoostEvent(Game.PlayerStats.Type.PvpBoost).Id;
            }
            else if (type == Game.PlayerStats.Type.ElixirBoost && HasActiveTLEElixirBoostEvent())
            {
                boostActif = GetActiveTLEBoostEvent(Game.PlayerStats.Type.ElixirBoost).Id;
            }
            if (isGacha)
            {
                var summons = GetInProgressEvents<TimeLimitedExclusiveSummon>();
                foreach (var summon in summons)
                {
                    boostActif = summon.Id;
                }
            }
            return boostActif;
        }

        public bool HasActiveTLEXPBoostEvent()
        {
            return GetActiveTLEBoostEvent(Game.PlayerStats.Type.XPBoost) != null;
        }
        public bool HasActiveTLEElixirBoostEvent()
        {
            return GetActiveTLEBoostEvent(Game.PlayerStats.Type.ElixirBoost) != null;
        }
        public bool HasActiveTLEPVPBoostEvent()
        {
            return GetActiveTLEBoostEvent(Game.PlayerStats.Type.PvpBoost) != null;
        }

        /// <summary>
        /// Sums the percentage for this stat across every in-progress boost event, looked up by the
        /// enum's name string. For example, two running events giving XPBoost 10 and 25 return 35,
        /// and no matching events return 0.
        /// </summary>
        public int GetAllActiveTLEBoost(PlayerStats.Type type)
        {
            int boost = 0;

            foreach (var value in this.GameTimeLimitedEvents)
            {
                if (value.Event is TimeLimitedBoostEvent && value.Event.IsInProgress(this.World))
                {
                    TimeLimitedBoostEvent evt = value.Event as TimeLimitedBoostEvent;
                    if (evt.Boosts.ContainsKey(type.ToString()))
                        boost += evt.Boosts[type.ToString()];
                }
            }

            return boost;
        }

        /// <summary>
        /// Uses the same filter as the summing overload but appends each percentage to the caller's
        /// list. The list is not cleared first, so values accumulate across calls.
        /// </summary>
        public void GetAllActiveTLEBoost(List<int> activeTLEBoost, PlayerStats.Type type)
        {
            foreach (var value in this.GameTimeLimitedEvents)
            {
                if (value.Event is TimeLimitedBoostEvent && value.Event.IsInProgress(this.World))
                {
                    TimeLimitedBoostEvent evt = value.Event as TimeLimitedBoostEvent;
                    if (evt.Boosts.ContainsKey(type.ToString()))
                        activeTLEBoost.Add(evt.Boosts[type.ToString()]);
                }
            }
        }

        /// <summary>
        /// Rebuilds the mission component's enabled-dungeon list in a fixed order. First comes the
        /// Boss_MaiKyo event if it is running, then Boss_Dragon and BossBullDemon_Magic, then every
        /// started and unfinished elemental event by ascending Priority, then Boss_Spider and
        /// Boss_Outer. It then makes sure the listed boss dungeon scenarios are unlocked. Nothing
        /// happens when there is no MissionComponent.
        /// </summary>
        public void AddAllActiveTLEElementalDungeon()
        {
            var missionComponent = World.GetGlobalComponent<MissionComponent>();
            if (missionComponent != null)
            {
                // remove all existing dungeons, otherwise some with boss will be "skipped" when regenerating dungeon levels
                // plus we need to sort tle by priority because they are sometimes active at the same time, which overriding of data
                missionComponent.RemoveAllDungeons();
                // OrderBy is a stable sort, so events with equal Priority keep their order from
                // CachedGameTimeLimitedEvents.
                List<GameTimeLimitedEventData> activeTLEElementalDungeons = CachedGameTimeLimitedEvents.Where(x => x.Event is TimeLimitedElementalDungeonEvent).OrderBy(x => x.Event.Priority).ToList();

                // Find returns the lowest-priority running Boss_MaiKyo event. That event also
                // matches the loop below, so its data can be added a second time there.
                var tleMaiKyo = activeTLEElementalDungeons.Find(x => x.Event.IsStarted(this.World) && !x.Event.IsFinished(this.World) && x.Event is TimeLimitedElementalDungeonEvent && (x.Event as TimeLimitedElementalDungeonEvent).Data.Scenario == "Boss_MaiKyo")?.Event as TimeLimitedElementalDungeonEvent;
                if(tleMaiKyo != null)
                {
                    // Stamps the event's Id and Revision onto its dungeon data before handing it
                    // over, so each enabled entry carries the event it came from.
                    tleMaiKyo.Data.SEMId = tleMaiKyo.Id;
                    tleMaiKyo.Data.SEMRevision = tleMaiKyo.Revision;
                    missionComponent.AddDungeonEnabledDayData(tleMaiKyo.Data);
                }
                missionComponent.AddDungeonEnabledDayData(new DungeonEnabledData(DungeonScenario.Boss_Dragon.ToString()));
                missionComponent.AddDungeonEnabledDayData(new DungeonEnabledData(DungeonScenario.BossBullDemon_Magic.ToString()));

                foreach (var value in activeTLEElementalDungeons)
                {
                    if (value.Event.IsStarted(this.World) && !value.Event.IsFinished(this.World))
                    {
                        var tleElementalDungeon = (TimeLimitedElementalDungeonEvent)value.Event;
                        tleElementalDungeon.Data.SEMId = tleElementalDungeon.Id;
                        tleElementalDungeon.Data.SEMRevision = tleElementalDungeon.Revision;
                        missionComponent.AddDungeonEnabledDayData(tleElementalDungeon.Data);
                    }
                }
                missionComponent.AddDungeonEnabledDayData(new DungeonEnabledData(DungeonScenario.Boss_Spider.ToString()));
                missionComponent.AddDungeonEnabledDayData(new DungeonEnabledData(DungeonScenario.Boss_Outer.ToString()));

                var missionComp = World.GetGlobalComponent<MissionComponent>();
                if (missionComp != null)
                {
                    if (Scenarios.ContainsKey(LevelType.Dungeon.ToString()))
                    {
                        AllScenarios dungeonAllScenarios = Scenarios[LevelType.Dungeon.ToString()];
                        List<string> dungeonBosses = new List<string>() { "BossBullDemon_Magic", "BossBullDemon_Light", "BossBullDemon_Dark", "BossBullDemon_Fire", "BossBullDemon_Water", "BossBullDemon_Nature", "Boss_MaiKyo" };
                        // The Boss_Outer scenario is unlocked only on the IsPTRU path.
                        if (IsPTRU)
                        {
                            dungeonBosses.Add("Boss_Outer");
                        }
                        foreach (var dungeonBossScenario in dungeonBosses)
                        {
                            // GetDungeonScenarioIndex yields a 1-based index, while AllScenarios
                            // uses 0-based positions. A scenario index of 3, for example, checks
                            // and unlocks position 2.
                            int unlockIndex = missionComp.GetDungeonScenarioIndex(dungeonBossScenario).Value - 1;
                            if (!dungeonAllScenarios.IsScenarioUnlocked(unlockIndex))
                            {
                                dungeonAllScenarios.UnlockScenario(GetNumMissions(LevelType.Dungeon, unlockIndex), unlockIndex, true, Difficulty.Normal, true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does for champion events what the dungeon method does: it clears the existing entries,
        /// then adds each started and unfinished champion event in ascending Priority, each stamped
        /// with its event Id and Revision.
        /// </summary>
        public void AddAllActiveTLEChampionEvent()
        {
            var missionComponent = World.GetGlobalComponent<MissionComponent>();
            // sort tle by priority because they are sometimes active at the same time, which overriding of data
            if (missionComponent != null)
            {
                missionComponent.RemoveAllChampionEvents();
                List<GameTimeLimitedEventData> activeTLEChampionDungeons = CachedGameTimeLimitedEvents.Where(x => x.Event is TimeLimitedChampionEvent).OrderBy(x => x.Event.Priority).ToList();
                foreach (var value in activeTLEChampionDungeons)
                {
                    if (value.Event.IsStarted(this.World) && !value.Event.IsFinished(this.World))
                    {
                        var tleChampionEvt = (TimeLimitedChampionEvent)value.Event;
                        tleChampionEvt.Data.SEMId = tleChampionEvt.Id;
                        tleChampionEvt.Data.SEMRevision = tleChampionEvt.Revision;
                        missionComponent.AddChampionEventEnabledDayData(tleChampionEvt.Data);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first in-progress co-op boss event in GameTimeLimitedEvents order, or null
        /// when none is running.
        /// </summary>
        public TimeLimitedCOOPBossEvent GetActiveCOOPBossEvent()
        {
            var coopBossEvent = GameTimeLimitedEvents.Where(x => x.Event is TimeLimitedCOOPBossEvent && x.Event.IsInProgress(World)).FirstOrDefault();
            return (coopBossEvent != null) ? coopBossEvent.Event as TimeLimitedCOOPBossEvent : null;
        }

        public bool IsCOOPBossEventActive()
        {
            return GetActiveCOOPBossEvent() != null;
        }

        /// <summary>
        /// Stops at the first hero whose battle rating reaches the threshold. It returns false when
        /// there are no heroes.
        /// </summary>
        public bool HasMinimumBattleRating(int minimumBr)
        {
            foreach (var curHero in Heroes)
            {
                if (GetChampionBattleRating(curHero) >= minimumBr)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Serves callers that do not need the time-until-full value; the local receives it and is
        /// discarded.
        /// </summary>
        public bool IsSocialChestReady(string socialChestID)
        {
            var time = Time.Zero;
            return IsSocialChestReady(socialChestID, ref time);
        }

        /// <summary>
        /// A chest is ready once enough time has passed since LastCollect to accumulate the minimum
        /// collectable amount. For example, with a 3600-second cycle, 60 currency per cycle and a
        /// minimum of 10, it becomes ready 3600/60*10 = 600 seconds after collection and is full at
        /// 3600. The method returns false without touching timeUntilFull when the chest or its data
        /// is missing.
        /// </summary>
        public bool IsSocialChestReady(string socialChestID, ref Time timeUntilFull)
        {
            SocialChest socialChest;
            if (!this.SocialChests.TryGetValue(socialChestID, out socialChest))
            {
                return false;
            }

            SocialChestData data = this.GetSocialChestData(socialChestID);
            if (data == null)
            {
                return false;
            }

            DateTime now = this.GetServerTime();

            // The division is done before the multiplication and before the cast to double.
            DateTime minGoldAccumulated = socialChest.LastCollect + TimeSpan.FromSeconds((double)(data.CycleDurationInSeconds / data.CurrencyAmountPerCycle * data.MinimumCurrencyAmountBeforeCollectAvailable));
            DateTime maxGoldAccumulated = socialChest.LastCollect + TimeSpan.FromSeconds((double)data.CycleDurationInSeconds);

            // This goes negative once the chest has passed full capacity, because it is computed
            // even when the chest is ready.
            timeUntilFull = Time.FromSeconds((float)(maxGoldAccumulated - now).TotalSeconds);
            return now >= minGoldAccumulated;
        }

        /// <summary>
        /// Chest data is keyed first by chest id and then by level. If the chest has a single level
        /// entry, level 1 is used whatever the player's level; otherwise the player's level is
        /// used. The result is null when that level has no entry.
        /// </summary>
        public SocialChestData GetSocialChestData(string socialChestID)
        {
            Dictionary<int, SocialChestData> socialChestData;
            if (!this.gameDatabase.SocialChestsData.TryGetValue(socialChestID, out socialChestData))
            {
                return null;
            }

            SocialChestData socialChestLevelData;
            int level = (socialChestData.Count > 1) ? GetPlayerLevel() : 1;
            socialChestData.TryGetValue(level, out socialChestLevelData);
            return socialChestLevelData;
        }

        private static readonly DateTime towerSeasonStart = new DateTime(2017, 6, 1);

        [DebugAttribute("Online")]
        public static bool AutoSaveLocalProfile { get; set; } = true;

        /// <summary>
        /// Runs once before the first use of the type: it sets the static flags and state versions
        /// and registers the template type resolver for all later template activation.
        /// </summary>
        static PlayerProfileComponent()
        {
            checkItemOverflow = true;
            PlayerProfileComponent.SpendingEventDataStateVersion = 1;
            PlayerProfileComponent.BingoEventDataStateVersion = 1;

            TemplateActivator.AddTypeResolver(new CustomOnlinePlatformTemplateTypeResolver());
        }

        /// <summary>
        /// On a server, profiles other than the main profile have saving disabled. The cached
        /// component fields are filled before base.OnCreate runs. An offline client on the Other
        /// platform type is marked as a developer.
        /// </summary>
        protected override void OnCreate()
        {
            if (World.Ts_IsServer() && !World.TS_IsMainProfile(this))
            {
                DisableSave();
            }
            this.achievementComponent = base.World.GetGlobalComponent<AchievementComponent>();
            this.metaComponent = base.World.GetGlobalComponent<MetaComponent>();
            this.gameDatabase = base.World.GetGameDatabase();
            this.metaDatabase = base.World.GetGlobalComponent<MetaComponent>();
            this.gearDataComponent = base.World.GetGlobalComponent<GearDataComponent>();
            this.mobaDataComponent = base.World.GetGlobalComponent<MOBADataComponent>();
            this.outfitDataComponent = base.World.GetGlobalComponent<OutfitDataComponent>();
            this.guildWarDataComponent = base.World.GetGlobalComponent<GuildWarDataComponent>();

            if (!this.World.IsServer() && this.World.Client.Offline && PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.Other)
            {
                IsDeveloper = true;
            }

            base.OnCreate();
        }

        /// <summary>
        /// base.OnStart runs first. Then limited and cascade items and both currency-limit sets are
        /// refreshed against server time, and the saved stats are handed to PlayerStats and
        /// recalculated. On the server, the profile also subscribes to language changes and makes
        /// sure the first tower scenario has Hell difficulty unlocked.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();

            DateTime dateTime = this.GetServerTime();

            this.RefreshItemsWithLimitations(dateTime);
            this.RefreshCascadeItems(dateTime);

            this.CurrencyLimits = this.RefreshCurrencyLimits(this.CurrencyLimits, dateTime);
            this.MOBACurrencyLimits = this.RefreshCurrencyLimits(this.MOBACurrencyLimits, dateTime);

            PlayerStats.Saved = this.SavedStats;
            PlayerStats.Calc();

            this.inboxComponent = base.World.EnumerateActiveComponents<InboxComponent>().FirstOrDefault<InboxComponent>();

            ResetArenaScoreCache();

            if (this.World.IsServer())
            {
                GameLocalizationComponent gameLocalizationComponent = base.World.EnumerateActiveComponents<GameLocalizationComponent>().FirstOrDefault<GameLocalizationComponent>();
                if (gameLocalizationComponent != null)
                {
                    gameLocalizationComponent.LanguageChangedEvent += new EventHandler(OnLanguageChanged);
                }
                AllScenarios towerScenarios;
                // The first tower scenario is indexed directly once the tower entry exists.
                if (Scenarios.TryGetValue(LevelType.Tower.ToString(), out towerScenarios) && !towerScenarios.Scenarios[0].IsDifficultyUnlocked(Difficulty.Hell))
                {
                    towerScenarios.Scenarios[0].UnlockDifficulty(Difficulty.Hell);
                }

                // Clear winning streak if leave previous battle of arena in progress
                if (PreMissionState != null && PreMissionState.LevelType == LevelType.Arena && !PreMissionState.Cleared)
                {
                    ArenaWinningStreak = 0;
                }
            }
        }

        public override void OnPostStart()
        {
            base.OnPostStart();

            // These two components are fetched here rather than in OnCreate; OnPostStartThreaded
            // and OnConstantUpdate both allow them to be null.
            this.gameplayComponent = base.World.GetGlobalComponent<GameplayComponent>();
            this.fightManager = base.World.GetGlobalComponent<FightManagerComponent>();
            OnPostStartThreaded();
        }

        /// <summary>
        /// Runs synchronously on the caller's thread. Only when there is no gameplay component or
        /// it is outside the action phase does it recompute main stats for owned gear and rolled
        /// black-market gear and refresh hero stats.
        /// </summary>
        private void OnPostStartThreaded()
        {
            if (this.gameplayComponent == null || !this.gameplayComponent.IsActionPhase)
            {
                foreach (GearInstance gear in Gear)
                {
                    SetGearMainStat(gear);
                }
                InitHeroStat();

                foreach (BlackMarketSlot item in BlackMarket.Slots)
                {
                    if (item.Item is RolledGearReward)
                    {
                        SetGearMainStat(((RolledGearReward)item.Item).gearInstance);
                    }
                }
            }
        }

        /// <summary>
        /// For each hero, applies the database stats and assigns default skillups when the hero has
        /// none and its HeroData exists, then raises OnHeroesStatsRefreshed. If any hero throws,
        /// the rest are skipped, the event is not raised, and the exception does not reach the
        /// caller.
        /// </summary>
        public void InitHeroStat()
        {
            try
            {
                foreach (HeroDef heroDef in Heroes)
                {
                    gameDatabase.SetHeroStats(heroDef);

                    if (heroDef.Skillups == null || heroDef.Skillups.Count == 0)
                    {
                        HeroData heroData = gameDatabase.GetHeroData(heroDef.HeroID);
                        if (heroData != null)
                        {
                            SetDefaultSkillups(heroData, heroDef);
                        }
                    }
                }

                OnHeroesStatsRefreshed?.Invoke(this);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Per-login housekeeping. Expired boosts are removed before the remaining ones run their
        /// login check. Null state lists are replaced with empty ones before use.
        /// LastLoginForCalendar captures the previous login before LastLogin is overwritten with
        /// the current time further down.
        /// </summary>
        public void OnInit()
        {
            using (Profiler.NewTimedScope("PlayerProfileComponent.OnInit"))
            {
                // The predicate reads the server time again for each boost.
                PlayerBoosts.RemoveAll(x => x.Expired(this.GetServerTime()));
                PlayerBoosts.ForEach(x => x.LoginCheck(this));

                if (CachedGameTimeLimitedEvents == null)
                {
                    CachedGameTimeLimitedEvents = new List<GameTimeLimitedEventData>();
                }
                if (SpendingEventStates == null)
                {
                    SpendingEventStates = new List<PlayerProfileComponent.SpendingEventDataState>();
                }
                if (BingoEventStates == null)
                {
                    BingoEventStates = new List<PlayerProfileComponent.BingoEventDataState>();
                }
                using (IEnumerator<PlayerProfileComponent.SpendingEventDataState> enumerator = SpendingEventStates.Where(x => !x.Expired).GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        PlayerProfileComponent.SpendingEventDataState ses = enumerator.Current;
                        CachedGameTimeLimitedEvents.Exists(x => x.Id == ses.Id);
                    }
                }
                using (IEnumerator<PlayerProfileComponent.BingoEventDataState> enumerator = BingoEventStates.Where(x => !x.Expired).GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        PlayerProfileComponent.BingoEventDataState bes = enumerator.Current;
                        CachedGameTimeLimitedEvents.Exists(x => x.Id == bes.Id);
                    }
                }
                // Without CRM, or without this user's CRM component, the null-conditional chain
                // yields false and the ads-replacement login check is skipped.
                var crmComponent = (GameCrmComponent)(World.CRM?.GetUserComponent<CRMComponent>(FedId));
                if (crmComponent?.IsAdsReplacementEnabled() ?? false)
                {
                    this.AdsReplacementUserDetails.LoginCheck(this);
                }
                // Gives each gear instance and hero a reference to the World, so their own code
                // can reach it.
                foreach (GearInstance gearInstance in this.Gear)
                {
                    gearInstance.aWorld = this.World;
                }
                foreach (HeroDef heroDef in this.Heroes)
                {
                    heroDef.aWorld = this.World;
                }

                CheckTowerProgress(GetServerTime());

                var now = GetServerTime();

                // A LastLogin on the default minimum date means no login was ever recorded, so
                // this login also becomes the profile's creation time.
                if (LastLogin.Date == DateTime.MinValue.Date)
                {
                    this.CreatedDate = now;
                }

                LastLoginForCalendar = LastLogin;

                if (this.World.CRM != null)
                {
                    // CRM-driven calendar refresh and IAP store subscriptions are set up only when
                    // a CRM service exists. The ads-replacement refresh is added only for China.
                    this.World.CRM.ComponentAdded += CrmRefreshedCalendar;
                    Ixtarex.Util.MoreAsync.FireAndForgetTask(SubscribeIapStoreEvents(CancellationToken));
                    if (this.World.IsChina(false))
                    {
                        this.World.CRM.ComponentAdded += CrmRefreshedAdsReplacement;
                    }
                }
                // The inbox hears the player's messages (gifts among them).
                Ixtarex.Util.MoreAsync.FireAndForgetTask(SubscribeInboxMessagingEvents(CancellationToken));

                this.LastLogin = now;

                if (this.World.Ts_IsServerOrClientOffline())
                {
                    // Rival unlocks are tied to later level-ups, and rivals for the current level
                    // are unlocked right away.
                    this.OnPlayerLevelUp += this.CheckRivalUnlockAtPlayerLevelUp;

                    this.UnlockRivals(this.GetPlayerLevel());

                    foreach (KeyValuePair<string, Dictionary<int, SocialChestData>> chests in gameDatabase.SocialChestsData)
                    {
                        if (!SocialChests.ContainsKey(chests.Key))
                        {
                            // Each chest id in the database that the profile lacks gets a chest
                            // with LastCollect at DateTime.MinValue. Its first readiness check
                            // therefore finds it both ready and full.
                            SocialChests.Add(chests.Key, new SocialChest { LastCollect = DateTime.MinValue });
                        }
                    }
                }

                if (World.IsServer())
                {
                    Ixtarex.Util.MoreAsync.FireAndForgetTask(InitMessagingSessionAsync(CancellationToken), "D:\\Projects\\DHC\\Android\\trunk\\Game\\Components\\Meta\\Profile\\PlayerProfileComponent.cs", "OnInit", 1767);
                    Ixtarex.Util.MoreAsync.FireAndForgetTask(InitGameModes(CancellationToken));
                }

                // The best hero becomes the lending hero on each login unless the player picked
                // one manually.
                if (!IsLendingHeroManuallySet)
                {
                    int bestHeroIntance = this.GetBestHeroInstance();
                    HeroLendingInstance = bestHeroIntance;
                }

                CheckResetChampionLending();
                CheckResetClanRewards();

                if (World.IsServer())
                {
                    if (this.inboxMessages == null)
                    {
                        this.inboxMessages = new List<InboxMessage>();
                    }
                    foreach (InboxMessage im in inboxMessages)
                    {
                        // Rewards carrying this hero id are swapped for an Energy reward of the
                        // same amount, and only the first such reward in each message is swapped.
                        // The hero itself is then removed from the hero list and collection.
                        LevelRewardData rwItem = im.Rewards.Find(x => x.Id == "skillchampion01_fire");
                        if (rwItem != null)
                        {
                            int amount = rwItem.Amount;

                            im.Rewards.Remove(rwItem);
                            im.Rewards.Add(new EnergyReward { Id = "Energy", Amount = amount });
                        }

                    }
                    this._heroes.RemoveAll(x => x.HeroID == "skillchampion01_fire");
                    this.HeroCollection.Remove("skillchampion01_fire");

                    // Co-op unlocks on login once the Boss_Dragon dungeon mission is completed on
                    // Normal; the 1-based scenario index is converted to the 0-based position.
                    if (!this.IsLevelTypeUnlocked(LevelType.Coop))
                    {
                        MissionComponent missionComponent = World.GetGlobalComponent<MissionComponent>();

                        AllScenarios allScenarios;
                        if (this.Scenarios.TryGetValue(LevelType.Dungeon.ToString(), out allScenarios))
                        {
                            int? DungeonBossDragonIndex = missionComponent.GetDungeonScenarioIndex(DungeonScenario.Boss_Dragon.ToString());
                            if (DungeonBossDragonIndex != null && allScenarios.IsMissionCompleted(DungeonBossDragonIndex.Value - 1, Difficulty.Normal, 6))
                            {
                                this.UnlockMode(LevelType.Coop);
                            }
                        }
                    }

                    // Opponents are requested in the background only when the list is empty and
                    // the arena is unlocked.
                    if (this.ArenaOpponentList.Count == 0 && IsArenaUnlock())
                    {
                        Ixtarex.Util.MoreAsync.FireAndForgetTask(this.GetArenaOpponentRequest(CancellationToken, true, true), "D:\\Projects\\DHC\\Android\\trunk\\Game\\Components\\Meta\\Profile\\PlayerProfileComponent.cs", "OnInit", 1816);
                    }
                }
            }
        }

        /// <summary>
        /// Resets tower progress whenever the current month or year differs from TowerSeasonEnd's.
        /// The field then moves to the first day of the current month, so later checks in the same
        /// month do nothing. This runs at login and on every OnUpdate.
        /// </summary>
        private void CheckTowerProgress(DateTime now)
        {
            if (now.Year != this.TowerSeasonEnd.Year || now.Month != this.TowerSeasonEnd.Month)
            {
                //Do the reset
                if (Scenarios.ContainsKey(LevelType.Tower.ToString()))
                {
                    Scenarios[LevelType.Tower.ToString()].ResetTowerProgress();
                }
                TowerSeasonEnd = new DateTime(now.Year, now.Month, 1, 0, 0, 0, DateTimeKind.Utc);   //must save the utc time.
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            // Boost expiry, tower season and limited-item refreshes advance only on the server or
            // on an offline client.
            if (this.World.Ts_IsServerOrClientOffline())
            {
                DateTime dateTime = this.GetServerTime();

                this.PlayerBoosts.RemoveAll(x => x.Expired(dateTime));
                this.PlayerBoosts.ForEach(x => x.Update(this));

                this.CheckTowerProgress(dateTime);
                this.RefreshItemsWithLimitations(dateTime);
                this.RefreshCascadeItems(dateTime);
            }
        }

        /// <summary>
        /// Sends the pending migration gift at most once, because the flag is cleared straight
        /// after. It also records that the server now knows the player's language.
        /// </summary>
        public void OnLanguageChanged(object sender, EventArgs e)
        {
            if (this.NeedToSendMigrateToUpdate6Gift)
            {
                this.SendMigrateToUpdate6Gift();
                this.NeedToSendMigrateToUpdate6Gift = false;
            }

            IsLanguageSetOnServer = true;
        }

        public override void OnConstantUpdate()
        {
            base.OnConstantUpdate();


            if (false == this.World.IsServer)
            {
                // Client energy is tracked outside the action phase, or during it once the fight
                // is over.
                if (this.gameplayComponent == null || (!this.gameplayComponent.IsActionPhase || (this.fightManager != null && this.fightManager.FightOver)))
                {
                    DateTime serverTime = this.GetServerTime();
                    // Compares each energy's amount one constant-update step earlier with its
                    // amount now. When they differ, the new amount is stored with the current
                    // server time and OnEnergyChanged names the energy that changed.
                    DateTime startTime = serverTime.Subtract(TimeSpan.FromMilliseconds(this.World.ConstantDeltaTime.Milliseconds));
                    foreach (KeyValuePair<string, PlayerProfileComponent.EnergyData> kV in this.Energies)
                    {
                        int oldEnergyAmount = this.GetEnergyAmount(kV.Key, startTime);
                        int newEnergyAmount = this.GetEnergyAmount(kV.Key);
                        if (oldEnergyAmount != newEnergyAmount)
                        {
                            kV.Value.Set(newEnergyAmount, serverTime);
                            this.OnEnergyChanged?.Invoke(this, new EnergyChangedEventArgs
                            {
                                ChangedEnergy = kV.Key
                            });
                        }
                    }
                }
            }

            if (this.World.IsServer())
            {
                DateTime serverTime = this.GetServerTime();
                List<string> events = null;
                // Due event ids are collected first and processed afterwards, so the dictionary is
                // not enumerated while UpdateOnce runs. The list is only allocated on ticks when
                // something is due. An id missing from the cache is skipped.
                foreach (KeyValuePair<string, DateTime> item in this.GameTimeLimitedEventsToUpdate)
                {
                    if (serverTime >= item.Value)
                    {
                        if (events == null)
                        {
                            events = new List<string>();
                        }
                        events.Add(item.Key);
                    }
                }
                if (events != null)
                {
                    foreach (var id in events)
                    {
                        this.CachedGameTimeLimitedEvents.Find(x => x.Id == id)?.Event.UpdateOnce(this);
                    }
                }

                Ixtarex.Util.MoreAsync.FireAndForgetTask(this.UpdateDeferredRecruitAchievements(), "D:\\Projects\\DHC\\Android\\trunk\\Game\\Components\\Meta\\Profile\\PlayerProfileComponent.cs", "OnConstantUpdate", 1909);
            }

            // Runs on both server and client on every constant update.
            this.OnUpdateOnline();
        }

        /// <summary>
        /// On the server, IAP set-up starts in the background and the profile listens for resumed
        /// connections. On a client it listens for account linking instead.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            if (World.IsServer())
            {
                Ixtarex.Util.MoreAsync.FireAndForgetTask(InitIapAsync(CancellationToken), "D:\\Projects\\DHC\\Android\\trunk\\Game\\Components\\Meta\\Profile\\PlayerProfileComponent.cs", "Init", 1921);
                World.Server.ResumingServer += PlayerProfile_ResumingServer;
            }

            else
            {
                World.Authentication.WillLinkAccount += Authentication_WillLinkAccount;
            }
        }

        /// <summary>
        /// Hands the link's completion source to an async save, so the linking code waits on that
        /// source.
        /// </summary>
        private void Authentication_WillLinkAccount(object sender, TaskCompletionSource<bool> e)
        {
            Ixtarex.Util.MoreAsync.FireAndForgetTask(OnLinkAccount(e, CancellationToken), "D:\\Projects\\DHC\\Android\\trunk\\Game\\Components\\Meta\\Profile\\PlayerProfileComponent.cs", "Authentication_WillLinkAccount", 1932);
        }

        private async Task OnLinkAccount(TaskCompletionSource<bool> e, CancellationToken ct)
        {
            try
            {
                await ForceSaveProfile(ct);
            }
            catch (Exception ex)
            {
                // If the save throws, the link is completed with that exception.
                e.TrySetException(ex);
                throw;
            }
            // Reached only after a successful save. Try-set leaves an already-completed source
            // unchanged instead of throwing.
            e.TrySetResult(true);
        }

        private void PlayerProfile_ResumingServer(object sender, Connection e)
        {
            // Only the connection belonging to this profile's FedId triggers a reload.
            if (FedId == e.FedId)
            {
                Ixtarex.Util.MoreAsync.FireAndForgetTask(ReloadProfileAsync(CancellationToken), "D:\\Projects\\DHC\\Android\\trunk\\Game\\Components\\Meta\\Profile\\PlayerProfileComponent.cs", "PlayerProfile_ResumingServer", 1944);
            }
        }

        // IAP related
        private async Task InitIapAsync(CancellationToken ct)
        {
            // Looks up the server IAP type by assembly-qualified name without throwing. When that
            // type or its static CreateOnline method is absent, a warning is logged and IAP is
            // unblocked at once.
            System.Type tPGServer = System.Type.GetType("Ixtarex.OnlinePlatform.IAP.GLIapServer, Ixtarex.OnlinePlatform.IAP", false);
            if (null == tPGServer)
            {
                this.LogWarning("Ixtarex.OnlinePlatform.IAP.GLIapServer, Ixtarex.OnlinePlatform.IAP not found on Server platform");
                this.BlockIap = false;
                return;
            }

            MethodInfo miCreateOnline = tPGServer.GetMethod("CreateOnline", BindingFlags.Static | BindingFlags.Public);
            if (null == miCreateOnline)
            {
                this.LogWarning("Ixtarex.OnlinePlatform.IAP.GLIapServer.CreateOnline static method not found on Server platform");
                this.BlockIap = false;
                return;
            }


            try
            {
                // Calls CreateOnline(World, ct, this) and awaits the Task it returns. Cancellation
                // propagates and leaves BlockIap as it was, while any other failure is logged and
                // IAP is still unblocked.
                Task task = (Task)miCreateOnline.Invoke(null, new object[] { this.World, ct, this });
                await task;
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception exc)
            {
                Debug.LogException(exc, "IapServer creator exception");
            }
            this.BlockIap = false;
        }

        // messaging session related
        private async Task InitMessagingSessionAsync(CancellationToken ct)
        {
            // Follows the same reflective pattern as IAP set-up, but it has no flag to release. A
            // missing type or method only logs a warning.
            System.Type tPGServer = System.Type.GetType("Ixtarex.OnlinePlatform.Messaging.GLMessagingSessionServer, Ixtarex.OnlinePlatform.Messaging", false);
            if (null == tPGServer)
            {
                this.LogWarning("GLMessagingSessionServer, Ixtarex.OnlinePlatform.Messaging not found on Client platform");
            }
            else
            {
                MethodInfo miCreateOnline = tPGServer.GetMethod("CreateOnline", BindingFlags.Static | BindingFlags.Public);
                if (null == miCreateOnline)
                {
                    this.LogWarning("GLMessagingSessionServer.CreateOnline static method not found");
                }
                else
                {
                    try
                    {
                        Task task = (Task)miCreateOnline.Invoke(null, new object[] { this.World, ct, this });
                        await task;
                    }
                    catch (OperationCanceledException)
                    {
                        throw;
                    }
                    catch (Exception exc)
                    {
                        Debug.LogException(exc, "GLMessagingSessionServer creator exception");
                    }
                }
            }
        }

        /// <summary>
        /// Keeps at most one stat modifier per stat type by matching the exact runtime type. If one
        /// exists, its expiration is extended by the item's duration, so one hour left plus a
        /// two-hour item leaves three. Otherwise a new modifier is added.
        /// </summary>
        public void AddPlayerStatBoostModifier(PlayerBoostItem item)
        {
            PlayerBoost playerBoost = this.PlayerBoosts.Where(x => x.GetType() == typeof(PlayerStatBoostModifier)).FirstOrDefault(x => ((PlayerStatBoostModifier)x).Type == item.PlayerStatType);
            if (playerBoost == null)
            {
                playerBoost = new PlayerStatBoostModifier(item);
                this.PlayerBoosts.Add(playerBoost);
            }
            else
            {
                playerBoost.Expiration += item.GetDuration();
            }
        }

        /// <summary>
        /// Daily-reward boosts are always appended and never merged, so repeated calls create
        /// separate entries.
        /// </summary>
        public void AddPlayerBoostDailyReward(LevelRewardData item, int durationDays)
        {
            PlayerBoostDailyReward playerBoost = new PlayerBoostDailyReward(item, durationDays);
            this.PlayerBoosts.Add(playerBoost);
        }
    }
}
